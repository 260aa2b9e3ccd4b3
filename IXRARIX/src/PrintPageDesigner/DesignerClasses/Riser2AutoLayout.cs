/*
 * Lays risers out in rows, spreading them over as many new print pages as needed.
 * PlaceRisersOnPages walks the risers in order and tracks the horizontal space left (xLocation),
 * the current row top (yLocation) and the tallest riser in the row. A riser too wide for the space
 * left starts a new row lower down. A riser too tall for the space left starts a new page from
 * CreateRiserPage. That method picks an unused name, registers the page in the project's riser
 * print package and fills in its title block. Riser sizes are estimates from the riser's
 * dimensions and title text, scaled by R2Manager.autoRiserScale.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.Print;
using IXRARIX.Project;
using IXRARIX.PrintPageDesigner.PageItems;

using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.PrintPageDesigner.DesignerClasses
{
    public static class Riser2AutoLayout
    {
        public static List<PrintDesignerData> PlaceRisersOnPages(IEnumerable<Riser2> risers, PrintSettings settings, List<string> usedNames, bool standardNames)
        {
            List<PrintDesignerData> pages = new List<PrintDesignerData>();
            // Standard names start numbering at 1 ("Riser 1"), other names at 0 ("LC 2.0").
            int pagecount = standardNames ? 1 : 0;
            PrintDesignerData currentPage = null;
            double yLocation = 0;
            double xLocation = 0;
            double riserY = -1d * 3.5;
            double rowHeight = 0;
            double width = settings.PageWidth;
            double height = settings.PageHeight;

            foreach (Riser2 riser in risers)
            {
                width = GetRiserWidth(riser);
                height = GetRiserHeight(riser);
                // On a row break, the row's height is taken off the top. The horizontal position
                // resets only if the riser still fits vertically; otherwise the next block opens a
                // page.
                if (currentPage != null && width > xLocation)
                {
                    yLocation -= rowHeight;
                    rowHeight = 0;
                    if (height <= yLocation)
                    {
                        riserY = -1 * 3.5 * R2Manager.autoRiserScale;
                        xLocation = GetUseableWidthOfPage(currentPage.PrintController.Settings);
                    }
                }

                // The first riser, or any riser taller than the space left, gets a new page. The
                // start height is the page height less the top and bottom margins, divided by 100.
                // For example, 1100 with margins of 50 and 50 gives 10. In landscape the page
                // width is used instead.
                if (currentPage == null || height > yLocation)
                {
                    currentPage = CreateRiserPage(standardNames, ref pagecount, ref usedNames);
                    pages.Add(currentPage);
                    riserY = -1 * 3.5 * R2Manager.autoRiserScale;
                    rowHeight = 0;
                    if (settings.LandScape == false)
                        yLocation = (settings.PageHeight - settings.MarginTop - settings.MarginBottom) / 100 - 0 * R2Manager.autoRiserScale;
                    else
                        yLocation = (settings.PageWidth - settings.MarginTop - settings.MarginBottom) / 100 - 0 * R2Manager.autoRiserScale;
                    xLocation = GetUseableWidthOfPage(settings);

                }

                Riser2PageItem pageitem = new Riser2PageItem(currentPage.PageItems, riser.identity, riser.partNum);
                // The item is placed at the current horizontal offset and 2 scale units above the
                // current row top.
                pageitem.Basepoint = new IXRARIX.BaseDesigner.Drawing.Vector3(riserY, yLocation + 2 * R2Manager.autoRiserScale, 0);
                pageitem.Scale = R2Manager.autoRiserScale;
                currentPage.PageItems.AddPageItemToController(pageitem);

                if (height > rowHeight)
                {
                    rowHeight = height;
                }

                // Each riser takes its width plus a gap of one scale unit. For example, at scale 1
                // a riser 3 wide moves riserY right by 4 and shrinks xLocation by 4.
                double space = width + 1 * R2Manager.autoRiserScale;
                riserY += space;
                xLocation -= space;
            }
            return pages;
        }

        /// <summary>
        /// Drop risers use 4.2 per height unit plus 2.3; all others use 4 plus 1.5. For example,
        /// height 2 at scale 1 on a non-drop riser gives 9.5.
        /// </summary>
        private static double GetRiserHeight(Riser2 riser)
        {
            if (riser.identity.riserType == R2Identifier.RiserTypes.Drop)
                return (riser.height * 4.2d + 2.3d) * R2Manager.autoRiserScale;
            else
                return (riser.height * 4d + 1.5d) * R2Manager.autoRiserScale;
        }

        /// <summary>
        /// The result is the larger of the scaled riser width and the title width plus 1. The title
        /// is measured in 0.25-size Arial, so a long title widens the slot.
        /// </summary>
        private static double GetRiserWidth(Riser2 riser)
        {
            double width;
            if (riser.identity.riserType == R2Identifier.RiserTypes.Drop)
                width = riser.width * 4.4 * R2Manager.autoRiserScale;
            else
                width = riser.width * 4.375 * R2Manager.autoRiserScale;

            double titleWidth = 1d;
            if (!string.IsNullOrWhiteSpace(riser.title))
            {
                Text t = new Text(-1, riser.title) { Font = new System.Drawing.Font("Arial", 0.25f) };
                var bounds = Project.Project.Instance.TextBoundsHelper.GetTextBounds(t);
                titleWidth += bounds.Width;
            }

            if (width >= titleWidth)
                return width;
            return titleWidth; 
        }

        private static PrintDesignerData CreateRiserPage(bool standardNames, ref int pagecount, ref List<string> usedNames)
        {
            string steadyName = standardNames ? "Riser " : "LC 2.";
            string name = string.Format("{0}{1}", steadyName, pagecount);
            // pagecount is advanced past every name already in usedNames, then advanced once more
            // for the next page. For example, if "Riser 1" and "Riser 2" are used and pagecount is
            // 1, the name becomes "Riser 3" and pagecount ends at 4.
            while (usedNames.Contains(name))
            {
                pagecount++;
                name = string.Format("{0}{1}", steadyName, pagecount);
            }

            pagecount++;
            PrintDesignerData pdd = new PrintDesignerData(-1, System.Guid.NewGuid(), name, false);
            Design riserPackage = Project.Project.Instance.GetRiserPrintPackage();
            Project.Project.Instance.RegisterNewDesignerData(riserPackage, pdd);


            pdd.PageItems.CreateDefaultPageItems();
            pdd.UnlockedPage = false;
            // Only the first title block among the default items is filled in. A page without one
            // is returned unchanged.
            TitleBlockPageItem titleBlock = pdd.PageItems.ItemList.OfType<TitleBlockPageItem>().FirstOrDefault();
            if (titleBlock != null)
            {
                titleBlock.sheetNumber = name;
                titleBlock.drawingType = "Riser";
                titleBlock.referencedDWG = "";
            }
            return pdd;
        }

        /// <summary>
        /// The usable width is the portrait page width, or the landscape page height, less the top
        /// and bottom margins, divided by 100, less 2.
        /// </summary>
        private static double GetUseableWidthOfPage(PrintSettings settings)
        {
            if (settings.LandScape)
                return (settings.PageHeight - settings.MarginTop - settings.MarginBottom) / 100 - 2;
            return (settings.PageWidth - settings.MarginTop - settings.MarginBottom) / 100 - 2;
        }
    }
}
