using System.Globalization;
using Display.zRoot;

namespace Display.Entities.Data
{
    /// <summary>
    /// Pixels the renderer drew: tightly packed 24-bit rows, top row first. The static helpers
    /// build an image macro, the list of effects an image is drawn with.
    /// </summary>
    public class Pixels : PixelDataRoot
    {
        internal unsafe Pixels(SelmeVex.AB_PixelData.PixelData* instance) : base(instance)
        {
        }

        public unsafe byte[] ToArray()
        {
            return (byte[])m_Instance->Bytes.Clone();
        }

        public static string MacroAdd_Fade(string macro, double fade)
        {
            return macro + "Fade(" + fade.ToString(CultureInfo.InvariantCulture) + ");";
        }

        public static string MacroAdd_Ghost(string macro)
        {
            return macro + "Ghost;";
        }

        public static string MacroAdd_Invert(string macro)
        {
            return macro + "Invert;";
        }
    }
}
