// The images of IXRARIX.ProductSelection's resource file, which is not in the tree: blank placeholders of the sizes the
// names give (96 pixels, 16-pixel tree icons).
namespace IXRARIX.ProductSelection.Properties
{
    internal static class Resources
    {
        internal static System.Drawing.Bitmap empty96 => new System.Drawing.Bitmap(96, 96);

        internal static System.Drawing.Bitmap folder_horizontal => new System.Drawing.Bitmap(16, 16);

        internal static System.Drawing.Bitmap folder_horizontal_open => new System.Drawing.Bitmap(16, 16);

        internal static System.Drawing.Bitmap funnel_none => new System.Drawing.Bitmap(16, 16);
    }
}
