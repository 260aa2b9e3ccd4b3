/*
 * Draws a product lookup legend as one block on a print page. Update collects product quantities
 * grouped by the current sort, either for the design spaces behind the item's drawing IDs or
 * without a design list, and CreateLegend turns them into rows and places them. Each group gives a
 * header row, and each placed product entity gives a row of display ID, label and catalog.
 * SetColumnWidth must run before rows are built, because CreateProductRow reads colWidths, and
 * SetRowHeight must run before layout, because the row loop is driven by rowHeights. Each Update
 * replaces the previous block and keeps its base point.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.Project;
using static IXRARIX.Project.ProductManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class ProductLookupPageItem : LegendPageItem
    {
        /// <summary>
        /// Hidden from the property grid; the display name and category only matter where the
        /// property is shown.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [DisplayName("Draw Borders")]
        [System.ComponentModel.Category("Legend")]
        public bool DrawBorders { get; set; } = true;

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Draw Logo")]
        [System.ComponentModel.Category("Header")]
        public bool DrawLogo { get; set; } = true;

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Show Quantities")]
        [System.ComponentModel.Category("Details")]
        public bool ShowQuantities { get; set; } = true;

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Show Labels")]
        [System.ComponentModel.Category("Details")]
        public bool ShowLabels { get; set; } = true;

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Show Catalog")]
        [System.ComponentModel.Category("Details")]
        public bool ShowCatalog { get; set; } = true;

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Show Description")]
        [System.ComponentModel.Category("Details")]
        public bool ShowDescription { get; set; } = true;

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Phases")]
        [System.ComponentModel.Category("Legend")]
        public List<BaseDesigner.Products.Phase> Phases { get; set; } = [];

        /// <summary>
        /// Starts with a text height of 0.125, giving a default width of 30 × 0.125 = 3.75, the
        /// same 30-to-1 ratio MinWidth uses.
        /// </summary>
        public ProductLookupPageItem(PageItemController controller) : base(controller)
        {
            textHeight = 0.125f;
            Width = 30 * textHeight;
        }

        protected ProductLookupPageItem() { }


        [System.ComponentModel.Browsable(false)]
        [DisplayName("Source Drawing")]
        public int layoutID { get; set; }

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Grouping")]
        public SortingType sort { get; set; }

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Ordering")]
        [System.ComponentModel.Category("Details")]
        public OrderBy Order { get; set; }

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Show Category")]
        [System.ComponentModel.Category("Details")]
        public bool ShowCategory { get; set; }

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Show Manufacturer")]
        [System.ComponentModel.Category("Details")]
        public bool ShowManufacturer { get; set; }

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Drawing")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("Header")]
        public string DrawingName { get; set; }

        [System.ComponentModel.Browsable(false)]
        public LegendPageItem.SymbolSize Symbols { get; set; }

        [System.ComponentModel.Browsable(false)]
        [DisplayName("Show Custom Images")]
        [System.ComponentModel.Category("Legend")]
        public bool ShowCustomImages { get; set; }

        /// <summary>
        /// Maps a group name to the product counts in that group. Update fills it and CreateLegend
        /// reads it; a null or empty dictionary makes the legend show only its title and rule.
        /// </summary>
        private Dictionary<string, List<ProductCount>> ProductCounts { get; set; }

        public override void Update()
        {
            base.Update();

            // Falling back to the item's own DrawingID means the list is never empty below, so the
            // Count > 0 check always passes.
            if (DrawingIDs.Count == 0) // Check if the drawing has any associated drawingIDs.
            {
                DrawingIDs.Add(DrawingID);
            }

            if (DrawingIDs.Count > 0)
            {
                // Only IDs greater than zero are resolved to design spaces, and IDs that return no
                // space are dropped. If none resolve, ProductCounts keeps the value an earlier
                // Update gave it.
                if (DrawingIDs.Any(x => x > 0)) // If there are ID's associated with the drawing, grab all Design information.
                {
                    List<Design> designSpaces = [];
                    foreach (var id in DrawingIDs)
                    {
                        var space = Project.Project.Instance.GetSpaceFromDesignerID(id);
                        if (space != null)
                        {
                            designSpaces.Add(space);
                        }
                    }
                    if (designSpaces.Count > 0)
                    {
                        ProductCounts = Project.Project.Instance.ProductSchedule.GetDesignQuantitiesGrouped(designSpaces,
                            sort, IncludeControls, IncludeLuminaires, ignoreNonLabeled: false);
                    }
                }
                else // Drawing was NOT associated with a layout.
                {
                    // With no positive ID, the quantities are asked for without a design list,
                    // grouped by the same sort and filters.
                    ProductCounts = Project.Project.Instance.ProductSchedule.GetDesignQuantitiesGrouped(
                        sortType: sort, includeControls: IncludeControls, includeLuminaires: IncludeLuminaires,
                        ignoreNonLabeled: false);
                }
            }

            //A basic table will have a row for the headers, each entry will have its own row.
            //Each row will have the entity for each column headers

            var selected = this.RemoveSelectedCommandEnts();

            // The selection state is taken off before the old entities are removed and restored at
            // the end. The old block's base point is copied back so that a moved block is rebuilt
            // where it now sits.
            if (this.DrawData != null)
            {
                this.controller.data.EntMgr.RemoveEntities(this.DrawData);
                
                if(this.BlockInstance != null)
                {
                    this.Basepoint = this.BlockInstance.Basepoint;
                }
            }

            // The laid-out entities from CreateLegend become the block definition, and the block
            // is placed at Basepoint.
            BlockDefinition block = 
                this.controller.data.EntMgr.CreateBlock(CreateLegend(ProductCounts), true, -1);
           
            BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, block);

            // DrawData records the block and its instance only when both exist, so the next Update
            // removes these.
            if (block is not null && BlockInstance is not null)
                DrawData = [block, BlockInstance];
            else
                DrawData = [];
            
            if (selected)
                this.AddToSelectedCommandEnts();
        }

        /// <summary>
        /// Builds a grid of cells, each cell an array of entities, then moves every entity into
        /// place. Example with MaxRows 20: rows 0 to 19 stack from the top; row 20 resets the
        /// vertical position to 0, and rows 20 to 39 get an extra x offset of 20 / 20 × Width ×
        /// 1.25, so a new column starts to the right.
        /// </summary>
        protected virtual Entity[] CreateLegend(Dictionary<string, List<ProductCount>> Products)
        {
            //Group Header
            List<Entity> ents = [];

            SetColumnWidth();

            List<Entity[][]> cells = [];

            if (Products != null && Products.Count() > 0)
            {
                var sortedKeys = ScheduleGenerator.SortGroupNames(Products.Keys.ToList(), this.sort);
                foreach (var key in sortedKeys)
                {
                    cells.Add(CreateGroupRow(key));
                    var list = Products[key];
                    foreach (var prod in list)
                    {
                        // Rows inside a product are ordered by each placed entity's display ID.
                        // One row is added per placed entity, not per product, and a product the
                        // schedule cannot find adds no rows.
                        var sortedDrawEnts = prod.DrawEnts.OrderBy(x => Project.Project.Instance.DisplayIDManager.GetID(x.DrawingID, x.EntityID));
                        foreach (var drawEnt in sortedDrawEnts)
                        {
                            var product = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
                            if (product is not null)
                            {
                                cells.Add(CreateProductRow(product, drawEnt));
                            }
                        }
                    }
                }
            }
            else
            {
                // With no products, a title and a gray rule are added straight to ents rather than
                // to cells, so no rows are laid out below.
                ents.Add(CreateText("Product Lookup", Width));
                ents.Add(controller.data.EntMgr.CreateLine([new(0, -textHeight / 2), new(Width, -textHeight / 2)], Color.Gray));
            }

            SetRowHeight(cells);

            double curX = 0;
            var curMax = new Vector3(Width, 0, 0);
            var maxY = 0d;

            // curX is the running vertical depth. Each row first adds its height, then its
            // entities move down by curX minus half the row height, which centers them in the row.
            // With 0.5-high rows, row 0 centers at y = -0.25 and row 1 at -0.75.
            for (int row = 0; row < rowHeights.Keys.Count; row++) // Row Creation
            {
                double columnOffset = 0;

                // Integer division picks the wrapped column; when MaxRows is 0 or less, no
                // wrapping happens.
                if (row > MaxRows - 1 && MaxRows > 0)
                {
                    columnOffset += row / MaxRows * Width * 1.25;

                    if (row % MaxRows == 0 && row > 0)
                    {
                        curX = 0;
                    }
                }

                curX += rowHeights[row];
                for (int col = 0; col < colWidths.Keys.Count; col++)//Column Creation
                {
                    // Group rows fill only their first cell, so the null checks skip the two empty
                    // cells.
                    if (cells[row][col] != null)
                    {
                        foreach (var ent in cells[row][col])
                        {
                            if (ent != null)
                            {
                                ent.Move(new Vector3(columnOffset, -curX + rowHeights[row] / 2));
                                ents.Add(ent);
                            }
                        }
                    }
                    // Each column adds its width after its entities are moved, so the cells of a
                    // row sit side by side.
                    columnOffset += colWidths[col];
                }

                if (curX > maxY)
                {
                    maxY = curX;
                }

                curMax = new Vector3(columnOffset, maxY, 0);
            }

            curMax.X *= 1;
            curMax.Y *= 1;
            // The entities go through the entity manager's RemoveEntities, and its returned array
            // is what Update builds the block from.
            return controller.data.EntMgr.RemoveEntities(ents.ToArray());
        }

        /// <summary>
        /// When grouping by product, the group key is a product ID. It is shown as "Label -
        /// Catalog" if the product exists; otherwise the raw key is shown. The title spans the
        /// whole Width, with a gray rule half a text height below it.
        /// </summary>
        protected virtual Entity[][] CreateGroupRow(string key)
        {
            int id = -1;

            if (sort == SortingType.ByProduct && Int32.TryParse(key, out id))
            {
                var prod = Project.Project.Instance.ProductSchedule.GetProduct(id);
                if (prod != null)
                {
                    key = string.Format("{0} - {1}", prod.Label, prod.Catalog);
                }
            }

            Entity[][] row = new Entity[3][];
            row[0] = [CreateText(key, Width), controller.data.EntMgr.CreateLine([new(0, -textHeight / 2), new(Width, -textHeight / 2)], Color.Gray)];
            return row;
        }

        /// <summary>
        /// Each product row holds three single-text cells: the placed entity's display ID, the
        /// product label and the catalog, each limited to its column width from colWidths.
        /// </summary>
        protected virtual Entity[][] CreateProductRow(Product prod, DrawingEntity drawEnt)
        {
            Entity[][] row = new Entity[3][];

            string itemIdString = Project.Project.Instance.DisplayIDManager.GetIDString(drawEnt.DrawingID, drawEnt.EntityID);

            row[0] = [CreateText(itemIdString, colWidths[0])];
            row[1] = [CreateText(prod.Label, colWidths[1])];
            row[2] = [CreateText(prod.Catalog, colWidths[2])];
            return row;
        }

        /// <summary>
        /// The first two columns are fixed at 10 text heights, and the third takes the rest of
        /// Width. With textHeight 0.125 and Width 3.75, all three are 1.25; below 20 text heights
        /// of Width, the third width is negative.
        /// </summary>
        protected void SetColumnWidth()
        {
            Dictionary<int, double> widths = [];
            widths[0] = (10 * textHeight);
            widths[1] = 10 * textHeight;
            widths[2] = Width - widths[1] - widths[0];
            colWidths = widths;
        }

        /// <summary>
        /// Every row gets a fixed height of 0.5, whatever textHeight is. The count set here decides
        /// how many rows CreateLegend lays out.
        /// </summary>
        protected void SetRowHeight(List<Entity[][]> cells)
        {
            rowHeights = [];
            for (int row = 0; row < cells.Count; row++)
            {
                rowHeights[row] = 0.5;
            }
        }

        /// <summary>
        /// Matches the constructor's default width of 30 text heights.
        /// </summary>
        public override double MinWidth()
        {
            return 30 * Convert.ToDouble(this.TextHeight);
        }
    }
}
