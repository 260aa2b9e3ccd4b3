/*
 * Builds a wire legend page item. Update gathers product counts grouped by room from the linked
 * layout drawings, or from the whole project when no positive drawing ID is linked. It then drops
 * the internal modulus wire and rebuilds the drawn block. CreateLegend lays products out as a
 * two-column grid, with a symbol cell and a text cell per product row, sized by SetColumnWidth and
 * SetRowHeight. It adds a border and a title box holding "WIRE LEGEND" and the drawing names, then
 * shifts everything so the title box's top-left corner sits at the origin. Symbol colors come from
 * the layer manager chosen by GetSisterViewportLayerMgr, and products with subproducts are
 * expanded into one row per subproduct.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class WireLegendPageItem : LegendPageItem
    {
        /// <summary>
        /// Layer manager used to color symbols. It is reset on every CreateLegend call and may
        /// remain null.
        /// </summary>
        private LayerManager viewLayers;

        /// <summary>
        /// Product counts from the last Update. When the list is non-empty, the internal modulus
        /// wire is filtered out.
        /// </summary>
        private List<ProductCount> Products { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Include Controls")]
        [System.ComponentModel.Category("Wire Legend")]
        public bool IncludeControls { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Include Luminaires")]
        [System.ComponentModel.Category("Wire Legend")]
        public bool IncludeLuminaires { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Show Quantities")]
        [System.ComponentModel.Category("Details")]
        public bool ShowQuantities { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Show Category")]
        [System.ComponentModel.Category("Details")]
        public bool ShowCategory { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Show Custom Images")]
        [System.ComponentModel.Category("Legend")]
        public bool ShowCustomImages { get; set; }

        /// <summary>
        /// Together with Wipeout, decides whether the border and title rectangles are kept and in
        /// what color.
        /// </summary>
        public bool DrawBorders { get; set; } = true;

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Draw Logo")]
        public bool DrawLogo { get; set; } = true;

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Show CAT5 Lengths")]
        [System.ComponentModel.Category("Details")]
        public bool ShowQuantityDetail { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Phases")]
        [System.ComponentModel.Category("Legend")]
        public List<Phase> Phases { get; set; } = new List<Phase>();

        public WireLegendPageItem(PageItemController controller) : base(controller)
        {
        }

        private WireLegendPageItem()
        {
        }

        public override void Update()
        {
            List<ProductCount> count = new List<ProductCount>();
            // Rebuilt on every Update from the controller's linked layouts, so earlier IDs are
            // discarded.
            DrawingIDs = new List<int>();
            if (controller.data.LinkedLayoutIDs != null)
            {
                DrawingIDs.AddRange(controller.data.LinkedLayoutIDs);
            }

            // The per-drawing path runs only when at least one ID is positive. Otherwise the whole
            // project is counted with a null drawing list and the name "Project".
            if (DrawingIDs.Count > 0 && DrawingIDs.Any(x => x > 0))
            {
                List<string> spNames = new List<string>();
                List<BaseDesignerData> dr = new List<BaseDesignerData>();
                DrawingName = "";
                foreach (int i in DrawingIDs)
                {
                    // IDs without drawing data are skipped. A drawing without a matching space
                    // still contributes counts but adds no name.
                    BaseDesignerData d = Project.Project.Instance.GetDrawingData(i);
                    if (d != null)
                    {
                        dr.Add(d);
                        Design sp = Project.Project.Instance.GetSpaceFromDesignerID(i);
                        if (sp != null)
                        {
                            spNames.Add(sp.Title);
                        }
                    }
                }

                // The room grouping is flattened into one list; the group keys are discarded.
                Dictionary<string, List<ProductCount>> projData = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(dr, ProductManager.SortingType.ByRoom, false, false, true, false, false, false, false, true, false, false, false, true, false, false, false, true);
                foreach (KeyValuePair<string, List<ProductCount>> kvp in projData)
                {
                    count.AddRange(kvp.Value);
                }

                // Names are sorted and comma-joined, e.g. "Kitchen, Lobby".
                DrawingName = CombineDesignNames(spNames);
            }
            else
            {
                Dictionary<string, List<ProductCount>> projData = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, ProductManager.SortingType.ByRoom, false, false, true, false, false, false, false, true, false, false, false, true, false, false, false, true);
                foreach (KeyValuePair<string, List<ProductCount>> kvp in projData)
                {
                    count.AddRange(kvp.Value);
                }

                DrawingName = "Project";
            }

            Products = count;

            if (count != null && count.Count > 0)
            {
                //get the internal modulus wire id
                int internalModulusWireID = 0;
                // If no internal modulus wire product exists, the ID stays 0, and the filter then
                // drops only products whose ID is 0.
                Product iModWire = Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.InternalModulus);
                if (iModWire != null)
                {
                    internalModulusWireID = iModWire.ID;
                }

                count.OrderBy(x => x.product.Catalog);

                //gets rid of internal modulus
                Products = count.Where(x => x.ProductID != internalModulusWireID).ToList();
            }

            // Remembers selection membership so it can be restored after the block is rebuilt.
            bool commandEnts = RemoveSelectedCommandEnts();

            // remove any existing drawing entities
            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null)
                {
                    // Preserves any move made to the old insert.
                    Basepoint = BlockInstance.Basepoint;
                }
            }

            Entity[] legEnts = CreateLegend(Products);
            // A new block and insert are made only when CreateLegend returns at least one entity.
            if (legEnts != null && legEnts.Length > 0)
            {
                BlockDefinition block = controller.data.EntMgr.CreateBlock(legEnts, true);
                this.BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, block);
                this.DrawData = new Entity[] { block, this.BlockInstance };
                if (commandEnts)
                {
                    AddToSelectedCommandEnts();
                }
            }
        }

        protected override Entity[] CreateLegend(List<ProductCount> Products)
        {
            List<Entity> localTempData = new List<Entity>();
            // Starts at (Width, 0). When Products is null it keeps that value, giving a border
            // Width + 1 wide and 0 tall.
            Vector3 LegOffset = new Vector3(Width, 0, 0);
            double totalHeight = 0;

            if (Products != null)
            {
                // Must run before the rows are built, because CreateProductRow wraps text to
                // colWidths[1].
                SetColumnWidth();

                // Must run before the rows are built, because CreateProductRow reads viewLayers.
                GetSisterViewportLayerMgr();

                List<Entity[][]> cells = new List<Entity[][]>();

                if (Products != null && Products.Count > 0)
                {
                    // Rows follow label order. Subproduct rows take their parent's place in that
                    // order.
                    List<ProductCount> sortedProds = Products.OrderBy(x => x.Label).ToList();
                    foreach (ProductCount prod in sortedProds)
                    {
                        CreateProductRow(prod, ref cells);
                    }
                }

                SetColumnWidth();
                SetRowHeight(cells);

                double yOffset = 0;
                // Row r's entities are shifted right by the widths of the preceding columns and
                // centered vertically in the row, one unit above ZBoost. For example, row heights
                // 1.0 and 0.8 put row 0 at y -0.5 and row 1 at y -1.4.
                for (int r = 0; r < rowHeights.Keys.Count; r++)
                {
                    double xOffset = 0;
                    yOffset += rowHeights[r];
                    for (int c = 0; c < colWidths.Keys.Count; c++)
                    {
                        foreach (Entity e in cells[r][c])
                        {
                            e.Move(new Vector3(xOffset, -yOffset + rowHeights[r] / 2, ZBoost + 1));
                            localTempData.Add(e);
                        }

                        xOffset += colWidths[c];
                    }

                    if (yOffset > totalHeight)
                    {
                        totalHeight = yOffset;
                    }

                    // Ends as the summed column widths and the total row height.
                    LegOffset = new Vector3(xOffset, totalHeight, 0);
                }

                LegOffset.X = LegOffset.X * 1;
                LegOffset.Y = LegOffset.Y * 1;
            }

            // Centered at (X/2, -Y/2), so the border hangs below the x axis from y 0 to -Y. For
            // example, X 6 and Y 1.8 give a 7 by 1.8 box centered at (3, -0.9).
            Rectangle legBorder = controller.data.EntMgr.CreateRectangle(new Vector3(LegOffset.X / 2, LegOffset.Y / 2 - LegOffset.Y, ZBoost), LegOffset.X + 1, LegOffset.Y);
            if (Wipeout)
            {
                legBorder.Fill = new FillStyle(true, Color.White, true);
            }

            localTempData.Add(legBorder);

            // Four text heights tall and centered two text heights above the border's top edge, so
            // its bottom edge meets the border's top.
            Rectangle titleRect = controller.data.EntMgr.CreateRectangle(legBorder.Basepoint + new Vector3(0, legBorder.Length / 2 + TextHeight * 2, 0), legBorder.Width, TextHeight * 4);
            if (Wipeout)
            {
                titleRect.Fill = new FillStyle(true, Color.White, true);
            }

            localTempData.Add(titleRect);
            foreach (Entity e in localTempData)
            {
                // Moves everything so the title box's top-left corner sits at the origin. The
                // header is created afterward, so it uses the moved title center.
                e.Move(-(new Vector3(titleRect.Basepoint.X - titleRect.Width / 2, titleRect.Basepoint.Y + titleRect.Length / 2, 0)));
            }

            Text headerText = (Text)CreateText("WIRE LEGEND" + Environment.NewLine + DrawingName, titleRect.Width);
            headerText.HorizontalAlignment = Text.HAlign.Center;
            headerText.Basepoint = titleRect.Basepoint;
            localTempData.Add(headerText);

            // With neither borders nor wipeout, both rectangles are deleted from the entity
            // manager.
            if (!DrawBorders && !Wipeout)
            {
                controller.data.EntMgr.RemoveEntity(legBorder.ID);
                controller.data.EntMgr.RemoveEntity(titleRect.ID);
            }
            else
            {
                if (!DrawBorders) //there is a wipeout but no borders, so titleRect and legBorder are drawn white
                {
                    titleRect.Color = legBorder.Color = Color.White;
                }

                localTempData.Add(legBorder);
                localTempData.Add(titleRect);
            }

            return controller.data.EntMgr.RemoveEntities(localTempData.ToArray());
        }

        /// <summary>
        /// Uses the first LayoutDrawingPageItem whose SyncLayersToDesign is false. Failing that, it
        /// uses the layers of the first linked drawing; otherwise viewLayers stays null and symbols
        /// keep their own colors.
        /// </summary>
        private void GetSisterViewportLayerMgr()
        {
            viewLayers = null;
            if (controller != null && controller.ItemList != null && //valid controller, itemlist
                controller.ItemList.Where(x => x.GetType() == typeof(LayoutDrawingPageItem)) is IEnumerable<BasePageItem> viewItems) //gets all layout drawing views
            {
                foreach (BasePageItem pi in viewItems)
                {
                    if (pi is LayoutDrawingPageItem view && view != null && view.SyncLayersToDesign == false) //if the view is the one that isnt the pdf
                    {
                        viewLayers = view.LayerMgr;
                        return;
                    }
                }
            }

            //if it gets here then no sister Viewports are found
            if (DrawingIDs != null && DrawingIDs.Count > 0 && Project.Project.Instance.GetDrawingData(DrawingIDs.First()) is BaseDesignerData bDrawing && bDrawing.EntMgr != null)
            {
                viewLayers = bDrawing.EntMgr.Layers;
            }
        }

        protected override void CreateProductRow(ProductCount prod, ref List<Entity[][]> grid, bool isSubRow = false)
        {
            if (prod.subProducts != null && prod.subProducts.Count > 0) {//if there are subproducts this gets called recursively on each of them
                foreach (ProductCount subProduct in prod.subProducts) {
                    // Subproduct recursion passes isSubRow through unchanged.
                    CreateProductRow(subProduct, ref grid, isSubRow);
                }
                return; //so that the subproducts get rows and the parent wire doesn't get its own row
            }
            Entity[][] rowData = new Entity[2][]; //is always a row of two (first is always visual and the other is always text)

            //Copying the product through the copy method in entityManager so that the PageItems isn't a pointer prevents moving all the ones of the symbol
            Entity[] visEnts = controller.data.EntMgr.CopyEntsForModel(prod.Model2D);

            Rectangle visBounds = prod.Model2DBounds;
            Color vizLayerColor = Color.Empty;
            if (viewLayers != null) {
                Layer sysLayer = viewLayers.GetSystemLayerByType(LayerManager.SystemLayers.Symbols);
                if (sysLayer != null) {
                    Layer productLayer = viewLayers.FindLayer(prod.Label, sysLayer.GetChildren);
                    // A color is applied only when a layer named after the product label exists
                    // under the Symbols system layer and uses ByLayer color. Otherwise Color.Empty
                    // leaves the entity colors untouched.
                    if (productLayer != null && productLayer.ColorMode == Layer.ColorModes.ByLayer) {
                        vizLayerColor = productLayer.Color;
                    }
                }
            }

            foreach (Entity e in visEnts) {

                if (e is ILineStylable lined) {
                    // Doubles line thickness and keeps the line style.
                    lined.Style = new LineStyle(lined.Style.Thickness * 2, lined.Style.Style);
                }

                // Moves the bounds basepoint to the origin first, so the following scale about the
                // origin does not shift the symbol away.
                if (visBounds != null && visBounds.Basepoint != new Vector3()) {
                    e.Move(new Vector3() - visBounds.Basepoint);
                }

                // Scale factor is 0.375 plus SymbolScale, e.g. SymbolScale 0.125 gives 0.5.
                e.Scale(new Vector3(), .375 + SymbolScale, .375 + SymbolScale);
                if (vizLayerColor != Color.Empty) {
                    e.Color = vizLayerColor;
                }
            }

            rowData[0] = visEnts;

            // Label, catalog and description are each optional. A newline follows the label and
            // the catalog, but not the description.
            string rowText = "";
            if (ShowLabels)
            {
                rowText += prod.Label + Environment.NewLine;
            }

            if (ShowCatalog)
            {
                rowText += prod.Catalog + Environment.NewLine;
            }

            if (ShowDescription)
                rowText += prod.Description;

            if (ShowQuantityDetail) {
                if (prod.QuantityDetail != null && prod.QuantityDetail.Count > 0) {
                    StringBuilder qtyDetail = new StringBuilder();
                    qtyDetail.AppendLine("***Estimates Only***");
                    // Detail lines are sorted by their length key and written as "quantity -
                    // catalog" below the estimate header.
                    foreach (double detailLen in prod.QuantityDetail.Keys.OrderBy(x => x)) {
                        qtyDetail.AppendLine(string.Format("{0} - {1}", prod.QuantityDetail[detailLen].Quantity, prod.QuantityDetail[detailLen].Catalog));
                    }
                    rowText += Environment.NewLine + qtyDetail.ToString();
                }
            }

            // Text is wrapped to the second column's width.
            rowData[1] = new Entity[1] { CreateText(rowText, colWidths[1]) };

            grid.Add(rowData);
        }


        private string CombineDesignNames(List<string> names)
        {
            names.Sort();
            return String.Join(", ", names);
        }

        /// <summary>
        /// Column 0 is 9 text heights and column 1 takes the rest of Width. For example, Width 6
        /// with TextHeight 0.125 gives 1.125 and 4.875.
        /// </summary>
        private void SetColumnWidth()
        {
            Dictionary<int, double> columnWidths = new Dictionary<int, double>();
            columnWidths[0] = 9 * TextHeight;
            columnWidths[1] = Width - columnWidths[0];
            colWidths = columnWidths;
        }

        /// <summary>
        /// Each row's height is its tallest text plus 3 text heights; symbols are not measured. For
        /// example, text 0.5 tall with TextHeight 0.125 gives a row height of 0.875.
        /// </summary>
        private void SetRowHeight(List<Entity[][]> cells)
        {
            rowHeights = new Dictionary<int, double>();
            for (int r = 0; r < cells.Count; r++)
            {
                double height = 0;
                foreach (Entity[] row in cells[r])
                {
                    foreach (Entity e in row)
                    {
                        if (e is Text t)
                        {
                            double h = MeasureTextHeight(t);
                            if (h > height)
                            {
                                height = h;
                            }
                        }
                    }
                }

                rowHeights[r] = height + TextHeight * 3;
            }
        }
    }
}
