/*
 * Renders a string as a QR code bitmap through QRCoder, disposing the generator and intermediate
 * data before returning.
 */
using System.Drawing;
using QRCoder;

namespace IXRARIX.Common
{
    public static class QrCode
    {
        public static System.Drawing.Image CreateQRCode(string msg, int level = 1, int pixelsPerModule = 20)
        {
            // The int is cast directly to ECCLevel, where 0 to 3 are L, M, Q and H, so the default
            // 1 means M.
            var lvl = (QRCodeGenerator.ECCLevel)level;
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            {
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(msg, lvl))
                {
                    using (QRCode qrCode = new QRCode(qrCodeData))
                    {
                        return qrCode.GetGraphic(pixelsPerModule);
                    }
                }
            }
        }
    }
}
