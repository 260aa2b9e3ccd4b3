using System.Drawing;

namespace VisualSolutions.Properties
{
    /// <summary>
    /// The save button's images before the icon set is loaded; the art is not in the tree, so
    /// both are blank placeholders.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap save => new Bitmap(16, 16);

        internal static Bitmap save_color => new Bitmap(16, 16);
    }
}
