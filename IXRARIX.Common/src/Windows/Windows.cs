/*
 * Makes an Icon from an image by copying it to a 72-dpi bitmap and wrapping the HICON that the
 * bitmap creates.
 */
using System.Drawing;
using System.Security.Principal;
using System.Drawing.Imaging;

namespace IXRARIX.Common.Windows
{
  public class Windows
  {
    public static Icon SetFormIcon(Image img)
    {
      Bitmap bmp = new Bitmap(img);
      bmp.SetResolution(72, 72);

      Icon icon = Icon.FromHandle(bmp.GetHicon());
      return icon;
    }
  }
}
