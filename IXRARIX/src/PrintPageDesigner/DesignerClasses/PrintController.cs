/*
 * Renders a print page designer's entities onto a Graphics, either for a preview bitmap or for a
 * real printed page. GetPreviewImage sizes a white bitmap from the page settings, swapping width
 * and height in landscape, and scales it by the project DPI. Print draws straight onto the printer
 * graphics at scale 100. Both paths go through PrintToGraphics, which activates the data for
 * printing and draws each visible entity with ToGDI. Any failure message from ToGDI ends up in
 * PrintErrorMessage.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using System.Drawing.Printing;
using IXRARIX.PrintPageDesigner.Commands;

namespace IXRARIX.PrintPageDesigner.DesignerClasses
{
    public class PrintController : BaseDesigner.Print.PrintController
    {
        public PrintDesignerData printData { get; set; }

        public PrintController(PrintDesignerData designer, bool newPrintSettings = true):base(designer, newPrintSettings)
        {
            printData = designer;
        }

        public struct imageTile
        {
            public System.Drawing.Image tile;
            public int X;
            public int Y;
        }

        public override System.Drawing.Image GetPreviewImage(System.Drawing.SizeF maxSize)
        {
            // Clears the message so an error from an earlier render does not carry into this one.
            PrintErrorMessage = null;
            var paperBounds = printData.PageItems.GetPaperBounds();
            int width = Settings.PageWidth;
            int height = Settings.PageHeight;
            if (Settings.LandScape)
            {
                width = Settings.PageHeight;
                height = Settings.PageWidth;
            }
            float dpi = Project.Project.Instance.settings.DPI;
            float baseDPI = 1f;
            // For example, a width of 850 at DPI 150 gives 850 × 1.5 = 1275 pixels. baseDPI is 1,
            // so it leaves the result unchanged.
            width = (int)(((float)width * (dpi / 100f))*baseDPI);
            height = (int)(((float)height * (dpi / 100f))*baseDPI);

            System.Drawing.Bitmap preview = new System.Drawing.Bitmap(width, height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(preview);
            g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            g.Clear(System.Drawing.Color.White);

            PrintToGraphics(g, dpi);
            return preview;
        }

        public override void Print(PrintPageEventArgs e)
        {
            PrintToGraphics(e.Graphics, 100);
        }

        public void PrintToGraphics(System.Drawing.Graphics g, float scale)
        {

            printData.ActivateForPrint();
            ToGDI togdi = new ToGDI();
            // The value used here is PageHeight in portrait and PageWidth in landscape. It only
            // feeds the text DPI below.
            int width = Settings.PageHeight;
            if (Settings.LandScape)
            {
                width = Settings.PageWidth;
            }
            foreach (Entity ent in printData.EntMgr.GetAllEntities())
            {
                if(ent.Visible)
                {
                    // The DPI is truncated to an int before the math. For example, width 1100 with
                    // DpiY 96 gives 1100 × 96 / 100 = 1056.
                    int textdpi = width * (int)g.DpiY / 100;
                    togdi.EntityToGraphics(g, ent, scale, textdpi);
                }
            }

            if (togdi.HasErrors)
            {
                PrintErrorMessage = togdi.FailedEntityMsg();
            }

            togdi = null;

        }
    }
}
