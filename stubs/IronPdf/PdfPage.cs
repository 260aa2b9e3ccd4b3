// Stand-in for IronPdf's page description: the page's /Rotate flag and its size in points as
// displayed (width and height swapped for a page turned a quarter).
namespace IronPdf.Rendering
{
    public enum PdfPageRotation
    {
        None = 0,
        Clockwise90 = 90,
        Clockwise180 = 180,
        Clockwise270 = 270,
    }
}

namespace IronPdf.Pages
{
    using IronPdf.Rendering;

    public class PdfPage
    {
        internal PdfPage(PdfPageRotation rotation, double width, double height)
        {
            PageRotation = rotation;
            PrintWidth = width;
            PrintHeight = height;
        }

        public PdfPageRotation PageRotation { get; }

        public double PrintWidth { get; }

        public double PrintHeight { get; }
    }
}
