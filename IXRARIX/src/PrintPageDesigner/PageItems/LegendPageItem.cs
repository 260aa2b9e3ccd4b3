/*
 * Builds a product legend table as a page item on a print page. Update gathers product quantities
 * from the linked drawings, or from the whole project when none is linked, optionally filtered to
 * chosen phases. CreateLegend then sorts the products and builds one grid row per product through
 * CreateProductRow, recursing once for symbol-group members. It sizes the columns and rows, stacks
 * the rows into side-by-side columns of at most MaxRows, and adds the border, title bar and
 * optional logo. Update then wraps the result in a block placed at Basepoint. colWidths must be
 * set before rows are built and rowHeights after, and CornerDragged resizes Width during grab
 * edits, bounded by MinWidth.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using SymbolGroup = IXRARIX.BaseDesigner.Project.SymbolGroup;
using IXRARIX.PrintPageDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class LegendPageItem : BasePageItem, GrabEditInterface
    {
        /// <summary>
        /// The chosen field is the sort key in CreateLegend and the first line of each description
        /// cell, and CreateProductRow then leaves it out of the other detail lines so it is not
        /// printed twice.
        /// </summary>
        public enum OrderBy
        {
            Label = 0,
            Category = 1,
            Manufacturer = 2,
            Catalog = 3,
        }

        /// <summary>
        /// Each size maps to a symbol scale in the Symbols setter (0.125, 0.25, 0.33) and to a
        /// maximum symbol extent in GetMaxSize (1.5, 2.0, 2.5).
        /// </summary>
        public enum SymbolSize
        {
            Small = 0,
            Medium = 1,
            Large = 2,
        }

        #region Properties

        /// <summary>
        /// Rebuilt on every Update from the controller's linked layout IDs; IDs of zero or less are
        /// ignored, and if none is positive the legend covers the project.
        /// </summary>
        [Browsable(false), DisplayName("Source Drawings")]
        public List<int> DrawingIDs { get; set; } = new List<int>();
        /// <summary>
        /// Set by Update and printed in the title bar under the fixed heading, with any selected
        /// phase names appended.
        /// </summary>
        [Browsable(true), DisplayName("Drawings"), ReadOnly(true), Category("Header")]
        public string DrawingName { get; set; } = "";

        /// <summary>
        /// Product counts from the last Update; while null, CreateLegend builds no table.
        /// </summary>
        private List<ProductCount> Products { get; set; }

        /// <summary>
        /// Multiplier applied to every symbol in CreateProductRow unless GetMaxSize caps it, and
        /// also the base for the custom image area (1.92 times this value).
        /// </summary>
        internal double SymbolScale { get; set; } = 0.25;

        /// <summary>
        /// Copied from the first layout designer's entity manager in Update; when false, only
        /// control products get their label text drawn on the symbol.
        /// </summary>
        bool SymbolLabels = true;

        /// <summary>
        /// Border rectangles sit at this Z and row contents one unit above it, so cell contents
        /// draw over a filled background.
        /// </summary>
        protected double ZBoost = 15d;

        [Browsable(true), DisplayName("Include Controls"), Category("Legend")]
        public bool IncludeControls { get; set; } = true;

        [Browsable(true), DisplayName("Include Luminaires"), Category("Legend")]
        public bool IncludeLuminaires { get; set; } = true;

        [Browsable(true), DisplayName("Draw Borders"), Category("Legend")]
        public bool DrawBorders { get; set; } = true;

        [Browsable(true), DisplayName("Draw Logo"), Category("Header")]
        public bool DrawLogo { get; set; } = true;
        /// <summary>
        /// Rows per legend column before the layout wraps to a new column; the MaxRows setter
        /// rejects values of zero or less.
        /// </summary>
        private int maxRows = 60;


        [Browsable(true), DisplayName("Show Quantities"), Category("Details")]
        public bool ShowQuantities { get; set; } = true;
        [Browsable(true), DisplayName("Show Labels"), Category("Details")]
        public bool ShowLabels { get; set; } = true;
        [Browsable(true), DisplayName("Show Catalog"), Category("Details")]
        public bool ShowCatalog { get; set; } = true;
        [Browsable(true), DisplayName("Show Description"), Category("Details")]
        public bool ShowDescription { get; set; } = true;

        /// <summary>
        /// Backing field for Symbols; Update re-derives it from SymbolScale at the end of each run.
        /// </summary>
        private SymbolSize symbolSize = SymbolSize.Medium;

        /// <summary>
        /// When non-empty, quantities are fetched grouped and only groups whose key equals a phase
        /// Name are kept; the names are also appended to the title.
        /// </summary>
        [Browsable(true), DisplayName("Phases"), Category("Legend")]
        public List<Phase> Phases { get; set; } = new List<Phase>();

        /// <summary>
        /// Row index in grid order to row height, rebuilt by SetRowHeight; CreateLegend lays out
        /// from it and CornerDragged checks its count.
        /// </summary>
        protected Dictionary<int, double> rowHeights;
        /// <summary>
        /// Column index to column width, rebuilt by SetColumnWidth at the start of each legend
        /// build; CreateProductRow can only widen the symbol column.
        /// </summary>
        protected Dictionary<int, double> colWidths;
        private Color lineColor;

        [Browsable(false), DisplayName("Color"), Description("Color of line"), Category("Legend")]
        public new Color LineColor
        {
            get { return lineColor; }
            set
            {
                if (lineColor != value)
                {
                    lineColor = value;
                }
            }
        }

        private LineStyle lineStyle;

        [Browsable(false), DisplayName("Style"), Description("Thickness and pattern"), Category("Legend")]
        public new LineStyle LineStyle
        {
            get
            {
                return lineStyle;
            }
            set
            {
                // The value is stored only when the style or thickness differs; any other
                // difference in the incoming value is not kept.
                if (lineStyle.Style != value.Style ||
                    lineStyle.Thickness != value.Thickness)
                {
                    lineStyle = value;
                }
            }
        }

        [Browsable(false), DisplayName("Source Drawing")]
        public int DrawingID { get; set; }

        protected float textHeight;
        [Browsable(true), DisplayName("Text Height"), Category("Legend")]
        public float TextHeight
        {
            get
            {
                return textHeight;
            }
            set
            {
                // Zero or negative heights are ignored. A new height also resets Width to 40 times
                // the height, so 0.125 gives 5.0 and any width set by the user is replaced.
                if (value > 0)
                {
                    textHeight = value;
                    Width = 40 * textHeight;
                }
            }
        }

        [Browsable(true), DisplayName("Max Rows"), Category("Legend")]
        public int MaxRows
        {
            get
            {
                return maxRows;
            }
            set
            {
                if (value > 0)
                {
                    maxRows = value;
                }
            }
        }

        /// <summary>
        /// Property-grid view of Width clamped to at least 18 times the text height; with height
        /// 0.125 any value below 2.25 becomes 2.25.
        /// </summary>
        [Browsable(true), DisplayName("Width"), Category("Legend")]
        public double UserWidth
        {
            get
            {
                return Width;
            }
            set
            {
                if (value > (18 * textHeight))
                {
                    Width = value;
                }
                else
                {
                    Width = (18 * textHeight);
                }
            }
        }

        [Browsable(true), DisplayName("Show Custom Images"), Category("Legend")]
        public bool ShowCustomImages { get; set; }

        [Browsable(true), DisplayName("Ordering"), Category("Details")]
        public OrderBy Order { get; set; }

        [Browsable(true), DisplayName("Show Category"), Category("Details")]
        public bool ShowCategory { get; set; }

        [Browsable(true), DisplayName("Show Manufacturer"), Category("Details")]
        public bool ShowManufacturer { get; set; }

        [Browsable(true), DisplayName("Symbol Size"), Category("Legend")]
        public SymbolSize Symbols
        {
            get
            {
                return symbolSize;
            }

            set
            {
                symbolSize = value;
                // Small and any value outside the enum both map to 0.125; Update maps SymbolScale
                // back to the enum.
                switch (value)
                {
                    case SymbolSize.Medium:
                        SymbolScale = 0.25;
                        break;
                    case SymbolSize.Large:
                        SymbolScale = 0.33;
                        break;
                    case SymbolSize.Small:
                    default:
                        SymbolScale = 0.125;
                        break;
                }
            }
        }

        [Browsable(true), DisplayName("Wipeout"), Description("Wipeout behind legend"), Category("Legend")]
        public bool Wipeout { get; set; }

        #endregion // Properties

        #region ColumnController

        /// <summary>
        /// Cell positions inside each four-slot row array: quantity at 0 and symbol at 1. With
        /// custom images shown, the image takes 2 and the description moves to 3; otherwise the
        /// description uses 2 and slot 3 stays null.
        /// </summary>
        private int qtyColIndex { get { return 0; } }
        private int symbolColIndex { get { return 1; } }
        private int descriptionColIndex
        {
            get
            {
                if (!ShowCustomImages) { return 2; }
                return 3;
            }
        }
        private int customImgColIndex { get { return 2; } }

        #endregion // ColumnController


        #region Initialization

        /// <summary>
        /// Starts with a black line, text height 0.125 and width 5.0. When the user setting for
        /// CAD-style blocks is on, labels are hidden and rows sort by catalog instead.
        /// </summary>
        public LegendPageItem(PageItemController controller) : base(controller)
        {
            LineStyle = new LineStyle();
            LineColor = Color.Black;
            textHeight = 0.125f;
            Width = 40 * textHeight;
            if (Project.Project.Instance != null && Project.Project.Instance.settings != null && Project.Project.Instance.settings.User.UseCADStyleBlocks)
            {
                ShowLabels = false;
                Order = OrderBy.Catalog;
            }
        }

        /// <summary>
        /// Sets none of the text or line fields, so textHeight stays 0 until assigned.
        /// </summary>
        protected LegendPageItem() : base() { }

        #endregion // Initialization

        /// <summary>
        /// Rebuilds the legend from current project data and swaps the drawn block; property
        /// changes only show after this runs.
        /// </summary>
        public override void Update()
        {
            base.Update();
            // Recreated rather than appended to, so layouts that are no longer linked drop out.
            DrawingIDs = new List<int>();
            if (controller.data.LinkedLayoutIDs != null)
            {
                DrawingIDs.AddRange(controller.data.LinkedLayoutIDs);
            }
            // First() throws if there is no layout designer data, which stops the whole update.
            BaseDesignerData data = Project.Project.Instance.GetLayoutDesignerData().First();
            SymbolLabels = data.EntMgr.ShowProductLabels;

            bool selected;
            // A drawing counts only when both its entity manager and its design are found; others
            // are skipped without a message.
            if (DrawingIDs.Count > 0 && DrawingIDs.Any(x => x > 0))
            {
                Products = new List<ProductCount>();
                List<string> designNames = new List<string>();
                List<Design> spaces = new List<Design>();
                foreach (int id in DrawingIDs)
                {
                    if (id > 0)
                    {
                        EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(id);
                        Design space = Project.Project.Instance.GetSpaceFromDesignerID(id);
                        if ((entMgr != null) && (space != null))
                        {
                            designNames.Add(space.Title);
                            spaces.Add(space);
                        }
                    }
                }
                // Titles are sorted and comma-joined, so the heading does not depend on link
                // order.
                DrawingName = CombineDesignNames(designNames);
                // Phase-filtered path: quantities come back grouped in a dictionary, and the
                // groups not named in Phases are dropped.
                if (Phases != null && Phases.Count > 0)
                {
                    var dict = Project.Project.Instance.ProductSchedule.GetDesignQuantitiesGrouped(spaces, ProductManager.SortingType.ByProduct,
                        IncludeControls, IncludeLuminaires, false, false, false,
                        false, false, true, false, true, true, true,
                        true, false, false, false);

                    // Keys are copied to an array first, because removing from a Dictionary while
                    // enumerating its Keys throws.
                    var toremove = dict.Keys.ToArray();
                    for (int i = 0; i < toremove.Length; i++)
                    {
                        var grpName = toremove[i];
                        if (Phases.FirstOrDefault(x => x.Name == grpName) == null)
                        {
                            dict.Remove(grpName);
                        }
                    }

                    // The remaining phase groups are flattened into one sorted product list by the
                    // schedule generator.
                    Products = ScheduleGenerator.MergeProductCountList(
                        ScheduleGenerator.GetProductCountsSorted(
                        dict, 0, null, false));
                }
                else
                {
                    Products = Project.Project.Instance.ProductSchedule.GetDesignQuantities(spaces, ProductManager.SortingType.ByProduct,
                        IncludeControls, IncludeLuminaires, false, false, false,
                        false, false, true, false, true, true, true,
                        false, false);
                }
            }
            else
            {
                // With no positive drawing ID, null is passed in place of a design list and the
                // heading uses the project title.
                if (Phases != null && Phases.Count > 0)
                {
                    var dict = Project.Project.Instance.ProductSchedule
                        .GetDesignQuantitiesGrouped(null, ProductManager.SortingType.ByProduct,
                        IncludeControls, IncludeLuminaires, false, false, false,
                        false, false, true, false, false, true, true,
                        false, false, false, false);

                    var toremove = dict.Keys.ToArray();
                    for (int i = 0; i < toremove.Length; i++)
                    {
                        var grpName = toremove[i];
                        if (Phases.FirstOrDefault(x => x.Name == grpName) == null)
                        {
                            dict.Remove(grpName);
                        }
                    }

                    Products = ScheduleGenerator.MergeProductCountList(
                        ScheduleGenerator.GetProductCountsSorted(
                        dict, 0, null, false));
                }
                else
                {
                    Products = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null,
                        ProductManager.SortingType.ByProduct, IncludeControls, IncludeLuminaires,
                        false, false, false, false, false, true, false, true, true,
                        false, false, false);
                }
                DrawingName = Project.Project.Instance.Properties.Title;
            }
            // Phase names follow a dash, comma-separated, e.g. a project titled "Tower" with
            // phases A and B gives "Tower - A, B".
            if (Phases != null && Phases.Count > 0)
            {
                DrawingName += " - ";
                bool first = true;
                foreach (var phase in Phases)
                {
                    if (!first)
                    {
                        DrawingName = DrawingName + ", " + phase.Name;
                    }
                    else
                    {
                        first = false;
                        DrawingName += phase.Name;
                    }
                }
            }

            // Selection state is read before the old entities go, so the new block instance can be
            // re-selected afterwards.
            selected = RemoveSelectedCommandEnts();
            // The previous block and instance are removed, and Basepoint is taken from the old
            // instance so a legend moved on the page keeps its position.
            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null) { Basepoint = BlockInstance.Basepoint; }
            }
            BlockDefinition block = controller.data.EntMgr.CreateBlock(CreateLegend(Products));
            // An instance is placed only when the legend produced at least one entity.
            if (block != null && block.Symbol != null && block.Symbol.Count() > 0)
            {
                BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, block);
                DrawData = new Entity[] { block, BlockInstance };
                if (selected) { if (selected) { AddToSelectedCommandEnts(); } }
            }

            // Re-syncs the enum with SymbolScale, which internal code can set directly. The
            // comparison is exact, so only 0.25 and 0.33 map to Medium and Large and any other
            // scale reads as Small.
            switch (this.SymbolScale)
            {
                case 0.25:
                    symbolSize = SymbolSize.Medium;
                    break;
                case 0.33:
                    symbolSize = SymbolSize.Large;
                    break;
                default:
                    symbolSize = SymbolSize.Small;
                    break;
            }
        }

        /// <summary>
        /// Sorts the products, builds the grid, positions every cell, and adds the frame, title and
        /// logo. Coordinates end with the title bar's top-left corner at the origin. All collected
        /// entities go to RemoveEntities, and its result is what Update turns into a block.
        /// </summary>
        protected virtual Entity[] CreateLegend(List<ProductCount> Products)
        {
            List<Entity> legendEnts = new List<Entity>();

            try
            {
                if (Products != null)
                {
                    // LINQ OrderBy is stable, so ties keep their incoming order; Category and
                    // Manufacturer also break ties by Label, while Catalog and Label have no
                    // tie-break.
                    switch (this.Order)
                    {
                        case OrderBy.Category:
                            Products = Products.OrderBy(x => x.Category).ThenBy(x => x.Label).ToList();
                            break;
                        case OrderBy.Manufacturer:
                            Products = Products.OrderBy(x => x.Manufacturer).ThenBy(x => x.Label).ToList();
                            break;
                        case OrderBy.Catalog:
                            Products = Products.OrderBy(x => x.Catalog).ToList();
                            break;
                        case OrderBy.Label:
                            Products = Products.OrderBy(x => x.Label).ToList();
                            break;
                        default:
                            break;
                    }
                    // When both kinds are included, controls move to the end in their existing
                    // order; i-- re-checks the index that RemoveAt just shifted down.
                    if (IncludeControls && IncludeLuminaires)
                    {
                        if (Products.Count >= 2)
                        {
                            List<ProductCount> controllers = new List<ProductCount>();
                            for (int i = 0; i < Products.Count; i++)
                            {
                                if (Products[i].product.Type == Product.ObjectType.Control)
                                {
                                    controllers.Add(Products[i]);
                                    Products.RemoveAt(i--);
                                }
                            }
                            Products.AddRange(controllers);
                        }
                    }
                    // Widths must exist before any row is built, because CreateProductRow reads
                    // them for text wrapping and widens the symbol column in place.
                    this.SetColumnWidth();

                    List<Entity[][]> grid = new List<Entity[][]>();
                    if (Products != null && Products.Count > 0)
                    {
                        foreach (ProductCount prod in Products)
                        {
                            CreateProductRow(prod, ref grid);
                        }
                    }
                    // Heights are measured after all rows exist, so each row fits its tallest
                    // cell.
                    this.SetRowHeight(grid);
                    double height = 0, y;
                    Vector3 pt = new Vector3(Width, 0, 0);
                    y = 0;
                    for (int i = 0; i < rowHeights.Keys.Count; i++)
                    {
                        double x = 0;
                        // From row MaxRows on, x starts (i / MaxRows) legend widths times 1.25 to
                        // the right, and height resets at each multiple. With MaxRows 60 and Width
                        // 5, row 60 starts at x 6.25 at the top and row 125 at x 12.5.
                        if (i > this.MaxRows - 1 && this.MaxRows > 0) //MOVE ROW OVER
                        {
                            x += (i / MaxRows) * Width * 1.25;
                            if (i % MaxRows == 0 && i > 0)
                            {
                                height = 0; //RESET HEIGHT FOR LAST ROW FOR NEXT
                            }
                        }
                        height += this.rowHeights[i];
                        for (int j = 0; j < colWidths.Keys.Count; j++)
                        {
                            Entity[] ents = grid[i][j];
                            for (int k = 0; k < ents.Length; k++)
                            {
                                Entity ent = ents[k];
                                // height already includes this row, so -height + rowHeight/2 is
                                // the row's vertical middle, matching the centred vertical
                                // alignment of the cells; Z is lifted above the frame.
                                ent.Move(new Vector3(x, -height + (this.rowHeights[i]) / 2, this.ZBoost + 1));
                                legendEnts.Add(ent);
                            }
                            // Columns advance by colWidths, which hold the widest symbol seen over
                            // all rows, so symbol cells line up across rows.
                            x += (this.colWidths[j]);
                        }
                        // y keeps the tallest column stack, and pt ends as the last row's right
                        // edge and that height, which then sizes the frame.
                        if (height > y) { y = height; }
                        pt = new Vector3(x, y, 0);
                    }
                    pt.X *= 1;
                    pt.Y *= 1;

                    // Background rectangle centred at (pt.X/2, -pt.Y/2), so it spans from the
                    // origin down by pt.Y and across pt.X plus one unit.
                    var back = controller.data.EntMgr.CreateRectangle(new Vector3(pt.X / 2, pt.Y / 2 - pt.Y, ZBoost),
                    pt.X + 1, pt.Y, null, null);
                    if (this.Wipeout)
                    {
                        back.Fill = new FillStyle(true, Color.White, true);
                    }
                    // Title bar is 4 text heights tall and sits directly on top of the background:
                    // its centre is half the background length plus 2 text heights above the
                    // background centre.
                    var titleBar = controller.data.EntMgr.CreateRectangle(back.Basepoint + new Vector3(0, (back.Length / 2) + (4 * TextHeight / 2), 0), back.Width, 4 * TextHeight, null, null);
                    if (this.Wipeout)
                    {
                        titleBar.Fill = new FillStyle(true, Color.White, true);
                    }
                    // Heading text spans the bar width and is centred on the bar.
                    Text title = (Text)CreateText("PRODUCT LEGEND" + Environment.NewLine + DrawingName, titleBar.Width);
                    title.HorizontalAlignment = Text.HAlign.Center;
                    title.Basepoint = titleBar.Basepoint;
                    legendEnts.Add(title);
                    // Without borders or wipeout, both rectangles leave the entity manager and the
                    // table. With wipeout only, they stay for the white fill, but their outlines
                    // turn white.
                    if (!this.DrawBorders && !this.Wipeout)
                    {
                        controller.data.EntMgr.RemoveEntity(back.ID);
                        controller.data.EntMgr.RemoveEntity(titleBar.ID);
                    }
                    else
                    {
                        if (!this.DrawBorders)
                        {
                            titleBar.Color = back.Color = Color.White;
                        }
                        legendEnts.Add(back);
                        legendEnts.Add(titleBar);
                    }

                    //MOVE EVERYTHING BACK INTO THE ORIGINAL, TO FIX THE PROBLEM OF MOVING ELEMENTS INTO A VOID
                    foreach (var e in legendEnts)
                    {
                        // Shifts everything by the title bar's top-left corner (centre X minus
                        // half width, centre Y plus half length), making that corner the block
                        // origin that sits at Basepoint.
                        e.Move(-new Vector3(titleBar.Basepoint.X - titleBar.Width / 2,
                            titleBar.Basepoint.Y + titleBar.Length / 2, 0));
                    }

                    // Logo is drawn only when the file exists and both stored dimensions are
                    // positive. It is 42 text heights wide with its aspect ratio kept, centred
                    // over the bar with its bottom edge on the bar's top. Height 0.125 and a
                    // 200x100 logo give 5.25 by 2.625.
                    if (this.DrawLogo && File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
                    {
                        if (Project.Project.Instance.Properties.LogoImageSize.Height > 0)
                        {
                            if (Project.Project.Instance.Properties.LogoImageSize.Width > 0)
                            {
                                double ratio = (double)Project.Project.Instance.Properties.LogoImageSize.Height / Project.Project.Instance.Properties.LogoImageSize.Width;
                                float img_width = 42 * textHeight;
                                double img_height = img_width * ratio;
                                var frame = controller.data.EntMgr.CreateImageFrame(new Vector3(titleBar.Width / 2, 0.5 * img_height, ZBoost + 1),
                                img_width, img_height,
                                Project.Project.Instance.Properties.ProjectLogoPath);

                                legendEnts.Add(frame);
                            }
                        }
                    }
                }

                return controller.data.EntMgr.RemoveEntities(legendEnts.ToArray());
            }
            catch
            {
                // On any exception, whatever entities were gathered so far are returned, so Update
                // still gets a possibly partial legend instead of an error.
                return controller.data.EntMgr.RemoveEntities(legendEnts.ToArray());
            }
        }

        /// <summary>
        /// Builds one four-slot row and appends it to grid. For a symbol group that is not a DC
        /// hub, each member is appended right after it as an indented sub-row. Sub-rows do not
        /// recurse, so nesting stops at one level.
        /// </summary>
        protected virtual void CreateProductRow(ProductCount prod, ref List<Entity[][]> grid, bool isSubRow = false)
        {
            Entity[][] row = new Entity[4][];
            // The quantity cell is always filled, as empty text when hidden, so layout finds a
            // cell in column 0.
            row[qtyColIndex] = new Entity[] { CreateText(ShowQuantities ? prod.Quantity.ToString() : "", colWidths[qtyColIndex]) };
            var productEnts = controller.data.EntMgr.CopyEntsForModel(prod.Model2D);
            Color color = DetermineProductColor(prod);
            List<Entity> prodEnts = new List<Entity>();
            // Temporary block with ID -1 wraps the copied symbol so a wipeout can be attached and
            // bounds measured.
            BlockDefinition prodBlk = new BlockDefinition(-1, productEnts);
            if (prod.product.UseWipeoutPlan)
            {
                EntityManager.AddWipeOut(prodBlk, prod.product.PlanWipeoutStyle);
            }
            prodEnts.AddRange(productEnts);
            // Entities that AddWipeOut placed in the block, beyond the original copy, are copied
            // in as well.
            foreach (Entity e in prodBlk.Symbol)
            {
                if (!productEnts.Contains(e))
                {
                    var edrawn = controller.data.EntMgr.CopyEntsForModel(new[] { e });
                    prodEnts.AddRange(edrawn);
                }
            }

            //done post taking bounds because this increases bounds size
            var bnds = prodBlk.GetBounds();
            // Label text of height 0.5 goes at the symbol bounds' basepoint; controls always get
            // it, other products only when SymbolLabels is on.
            if (SymbolLabels || prod.product.Type == Product.ObjectType.Control)
            {
                var label = controller.data.EntMgr.CreateText(bnds.Basepoint, prod.Label, Color.Black, 0.5f, Text.HAlign.Center, Text.VAlign.Center);
                prodEnts.Add(label);
            }
            if (Project.Project.Instance.settings.User.ShowWifiArcs && prodEnts.Count > 0)
            {
                // The highest ID among the row's entities is passed along with the product ID.
                var arcs = Project.Project.Instance.ProductSchedule.GetWirelessArcs(prod.product.ID,
                    prodEnts.Select(x => x.ID).ToArray().Max());
                if (arcs != null)
                {
                    var arcEnts = controller.data.EntMgr.CopyEntsForModel(arcs);
                    prodEnts.AddRange(arcEnts);
                }
            }

            // Scale is capped so neither scaled side exceeds GetMaxSize. Medium (0.25, max 2.0)
            // with a 10 by 4 symbol gives 2.5, so finalScale becomes min(0.2, 0.5) = 0.2 and the
            // width is exactly 2.0. Bounds are from before the label and arcs were added.
            double finalScale = this.SymbolScale;
            double maxLength = GetMaxSize();
            if (bnds.Width * SymbolScale > maxLength || bnds.Length * SymbolScale > maxLength)
            {
                finalScale = Math.Min(maxLength / bnds.Width, maxLength / bnds.Length);
            }

            foreach (var e in prodEnts)
            {
                // Shifts X so the bounds basepoint lands on 0 and lifts Z. When the basepoint is
                // already the origin, neither shift happens.
                if (bnds != null && bnds.Basepoint != new Vector3())
                {
                    e.Move(new Vector3(-bnds.Basepoint.X, 0, this.ZBoost + 1));
                }

                // Scales about the origin, and applies the layer color only when
                // DetermineProductColor found one.
                e.Scale(new Vector3(), finalScale, finalScale);

                if (color != Color.Empty)
                {
                    e.Color = color;
                }


            }

            // The final scaled row content is re-measured, and the shared symbol column only
            // grows, so it ends as wide as the widest symbol in the legend.
            prodBlk = new BlockDefinition(-1, prodEnts.ToArray());
            bnds = prodBlk.GetBounds(false);
            if (colWidths[symbolColIndex] < bnds.Width)
            {
                colWidths[symbolColIndex] = bnds.Width;
            }
            row[symbolColIndex] = prodEnts.ToArray();

            var labelSB = new StringBuilder();
            // The first description line is the sort field; AppendLine with a null value still
            // adds an empty line, which Trim later strips at the ends.
            switch (this.Order)
            {
                case OrderBy.Category:
                    labelSB.AppendLine(prod.Category);
                    break;
                case OrderBy.Manufacturer:
                    labelSB.AppendLine(prod.Manufacturer);
                    break;
                case OrderBy.Catalog:
                    labelSB.AppendLine(prod.Catalog);
                    break;
                case OrderBy.Label:
                    labelSB.AppendLine(prod.Label);
                    break;
            }
            // The image is fitted by its longer side into a square of 1.92 times SymbolScale.
            // Medium gives 0.48, so a 400x200 image becomes 0.48 by 0.24, and a square image fills
            // 0.48 by 0.48.
            if (ShowCustomImages)
            {
                if (prod.product.CustomLegendImageFile != null)
                {
                    Size imgSize = ImageHelper.GetDimensions(prod.product.CustomLegendImageFullFilePath);
                    double areaSize = 1.92 * this.SymbolScale;
                    double imgW = areaSize;
                    double imgH = areaSize;
                    if (imgSize.Width > imgSize.Height)
                    {
                        double imgWScale = areaSize / imgSize.Width;
                        imgH = imgSize.Height * imgWScale;
                    }
                    else if (imgSize.Height > imgSize.Width)
                    {
                        double imgHScale = areaSize / imgSize.Height;
                        imgW = imgSize.Width * imgHScale;
                    }
                    row[customImgColIndex] = new Entity[]
                    {
                        controller.data.EntMgr.CreateImageFrame(
                            new Vector3(0, 0, 0), imgW, imgH, prod.product.CustomLegendImageFullFilePath)
                    };
                }
                else
                {
                    // Without an image file, an empty text keeps the column occupied so every row
                    // has a cell there.
                    row[customImgColIndex] = new Entity[] { CreateText("", colWidths[customImgColIndex]) };
                }
            }
            // Each detail line is skipped when it is empty or already printed first as the sort
            // field.
            if (this.ShowLabels && Order != OrderBy.Label && !String.IsNullOrEmpty(prod.Label))
            {
                labelSB.AppendLine(prod.Label);
            }

            //product does not have a catalog number if it's a group
            string catalog = prod.product.IsSymbolGroup && !prod.product.IsDCHub() ? "Group" : prod.Catalog;
            if (this.ShowCatalog && Order != OrderBy.Catalog && !String.IsNullOrEmpty(catalog))
            {
                labelSB.AppendLine(catalog);
            }
            if (this.ShowCategory && Order != OrderBy.Category && !String.IsNullOrEmpty(prod.Category))
            {
                labelSB.AppendLine(prod.Category);
            }
            if (this.ShowManufacturer && Order != OrderBy.Manufacturer && !String.IsNullOrEmpty(prod.Manufacturer))
            {
                labelSB.AppendLine(prod.Manufacturer);
            }
            if (this.ShowDescription && !String.IsNullOrEmpty(prod.Description))
            {
                // The description is flattened to one line before being appended.
                labelSB.AppendLine(prod.Description.RemoveLineBreaks());
            }
            // Sub-rows get a description narrower by 0.25, and below every cell is shifted right
            // by the same 0.25 to show nesting.
            double leftSpace = isSubRow ? 0.25 : 0;
            row[descriptionColIndex] = new Entity[]
            {
                CreateText(labelSB.ToString().Trim(), colWidths[descriptionColIndex] - leftSpace)
            };

            grid.Add(row);
            if (isSubRow)
            {
                for (int n = 0; n < row.Length; n++)
                {
                    if (row[n] != null)
                    {
                        for (int j = 0; j < row[n].Length; j++)
                        {
                            row[n][j].Move(new Vector3(leftSpace, 0, 0));
                        }
                    }
                }
            }
            else
            {
                if (prod.product.IsSymbolGroup && !prod.product.IsDCHub())
                {
                    // Members are looked up by the parent's ProductID; if no group is found, no
                    // sub-rows are added.
                    SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroup(prod.ProductID);
                    if (group != null)
                    {
                        //product row
                        var groupRows = group.GetProductCountsForGroup();
                        foreach (var groupRow in groupRows)
                        {
                            CreateProductRow(groupRow, ref grid, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a text entity at the origin, in Arial sized to textHeight, left-aligned and
        /// vertically centred. A width of zero or less leaves the text width unset.
        /// </summary>
        protected Entity CreateText(string msg, double width)
        {
            Text text = controller.data.EntMgr.CreateText(new Vector3(), msg);
            text.Font = new Font("Arial", textHeight);

            text.IsScreenLocked = false;
            text.HorizontalAlignment = Text.HAlign.Left;
            text.VerticalAlignment = Text.VAlign.Center;
            if (width > 0) text.Width = width;
            return text;
        }

        /// <summary>
        /// Upper bound on a symbol's scaled width or length, read from the symbolSize field;
        /// unknown values use the Medium bound.
        /// </summary>
        private double GetMaxSize()
        {
            switch (symbolSize)
            {
                case SymbolSize.Small:
                    return 1.5;
                case SymbolSize.Large:
                    return 2.5;
                case SymbolSize.Medium:
                default:
                    return 2.0;
            }
        }

        /// <summary>
        /// Sorts the caller's list in place with the default string comparer before joining.
        /// </summary>
        private string CombineDesignNames(List<string> names)
        {
            names.Sort();
            return String.Join(", ", names);
        }

        #region Accuracy Methods

        /// <summary>
        /// Quantity, symbol and image columns start at 6 text heights each, and the description
        /// takes the rest of Width. Width 5 with height 0.125 gives 0.75 per fixed column and a
        /// description of 3.5, or 2.75 with images.
        /// </summary>
        protected void SetColumnWidth()
        {
            Dictionary<int, double> widths = new Dictionary<int, double>();
            widths[qtyColIndex] = 6 * textHeight;
            widths[symbolColIndex] = 6 * textHeight;
            if (ShowCustomImages)
            {
                widths[customImgColIndex] = 6 * textHeight;
                widths[descriptionColIndex] = Width - widths[2] - widths[1] - widths[0];
            }
            else
            {
                widths[descriptionColIndex] = Width - widths[1] - widths[0];
            }
            this.colWidths = widths;
        }

        /// <summary>
        /// Each row's height is its tallest cell (description text, symbol bounds or custom image)
        /// plus 2 text heights of padding. A 0.5-tall symbol beside 0.3 of text at height 0.125
        /// gives 0.75. Rows with one slot or fewer get only the padding.
        /// </summary>
        protected void SetRowHeight(List<Entity[][]> cells)
        {
            rowHeights = new Dictionary<int, double>();
            for (int i = 0; i < cells.Count; i++)
            {
                double bigLength = 0;

                if (cells[i].Length > 1)
                {
                    if (cells[i][descriptionColIndex] != null &&
                        cells[i][descriptionColIndex][0] is Text)
                    {
                        double len = MeasureTextHeight((Text)cells[i][descriptionColIndex][0]);
                        if (len > bigLength) { bigLength = len; }
                    }
                    if (cells[i][symbolColIndex] != null)
                    {
                        var block = new BlockDefinition(-1, cells[i][symbolColIndex]);
                        var bnds = block.GetBounds(false);
                        if (bnds.Length > bigLength) { bigLength = bnds.Length; }
                    }
                    if (ShowCustomImages)
                    {
                        if (cells[i][customImgColIndex] != null)
                        {
                            if (cells[i][customImgColIndex][0] is Text)
                            {
                                double len = MeasureTextHeight((Text)cells[i][descriptionColIndex][0]);
                                if (len > bigLength) { bigLength = len; }
                            }
                            else
                            {
                                ImageFrame ent = cells[i][customImgColIndex][0] as ImageFrame;
                                if (ent != null)
                                {
                                    if (ent.Length > bigLength) { bigLength = ent.Length; }
                                }
                            }
                        }
                    }
                }
                this.rowHeights[i] = bigLength + textHeight * 2;
            }
        }

        /// <summary>
        /// Finds the color a product's symbols should take, or Color.Empty to leave them as drawn.
        /// It first checks layout drawing items on this page for one of the product's inserts, then
        /// the first insert's own drawing, then symbol-group drawings. A layer color counts only in
        /// ByLayer mode.
        /// </summary>
        protected Color DetermineProductColor(ProductCount pc)
        {
            Layer layer = null;
            if (controller != null && controller.ItemList != null)
            {
                foreach (LayoutDrawingPageItem item in controller.ItemList.OfType<LayoutDrawingPageItem>())
                {
                    if (item.MergedLayers != null)
                    {
                        DrawingEntity de = pc.DrawEnts.FirstOrDefault(x => (x.DrawingID == item.DrawingID) && (x.Ent as ProductInsert) is ProductInsert p && p.ProductID == pc.ProductID);
                        ProductInsert pi = de.Ent as ProductInsert;
                        if (pi != null)
                        {
                            // In a non-default scene, the view manager's display copy decides the
                            // color and the layer is not consulted.
                            if (item.Scene != Scenes.Default && item.viewManager != null)
                            {
                                Entity[] alteredEnts = item.viewManager.PrepareForDisplay(new List<Entity>() { pi });
                                if (alteredEnts != null && alteredEnts.Length >= 1 && alteredEnts[0] != null)
                                {
                                    return alteredEnts[0].Color;
                                }
                            }

                            layer = item.MergedLayers.GetLayer(pi.Layer);
                            // Stops at the first page item whose drawing holds an insert of this
                            // product.
                            break;
                        }
                    }
                }
            }

            if (layer == null)
            {
                if (pc.DrawEnts.Any())
                {
                    DrawingEntity cmdEnt = pc.DrawEnts.First(); //All Ents share same layer
                    BaseDesignerData data = Project.Project.Instance.GetDrawingData(cmdEnt.DrawingID);
                    if (data != null)
                    {
                        ProductInsert pi = cmdEnt.Ent as ProductInsert;
                        if (pi != null)
                        {
                            layer = data.EntMgr.Layers.GetLayer(pi.Layer);
                        }
                    }
                }
                else if (Project.Project.Instance.SymGroupManager != null)
                {
                    // Products without drawing entities, such as symbol-group members, take the
                    // layer of the first group drawing that holds an insert with the same
                    // ProductID.
                    foreach (SymbolGroup group in Project.Project.Instance.SymGroupManager.GetAllGroups())
                    {
                        BaseDesignerData data = Project.Project.Instance.GetDrawingData(group.InternalDrawID);
                        if (data != null && data.EntMgr != null && data.EntMgr.Layers != null)
                        {
                            ProductInsert prodSym = data.EntMgr.Products.FirstOrDefault(x => x.ProductID == pc.ProductID);
                            if (prodSym != null)
                            {
                                layer = data.EntMgr.Layers.GetLayer(prodSym.Layer);
                                break;
                            }
                        }
                    }
                }
            }

            if (layer != null && layer.ColorMode == Layer.ColorModes.ByLayer)
            {
                return layer.Color;
            }
            return Color.Empty;
        }

        /// <summary>
        /// Changes Width as a side corner is dragged and returns true when it changed. A wrapped
        /// legend with more rows than MaxRows refuses. Corners 0 and 3 are the left side. D is the
        /// gap between Width and the command's corner span: Width 5 with a span of 5.2 gives D
        /// -0.2, so a right drag to x 8 from a left corner at 2 gives 5.8.
        /// </summary>
        public bool CornerDragged(PageItemEdit command, MouseEventArgs e, OpenGLDesigner.OpenGLDesigner OGdesigner)
        {
            if (this.rowHeights != null && this.rowHeights.Keys.Count > this.MaxRows) { return false; } //utilizze buffer zone
            Vector3 pointerLocation = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
            bool usingLeft = (command.selectedCorner == 0 || command.selectedCorner == 3) ? true : false;
            double tempWidth = 0;
            double tempX = this.X;
            double D = this.Width - (command.Corners[1].X - command.Corners[0].X);
            if (usingLeft)
            {
                tempWidth = command.Corners[1].X + D - pointerLocation.X;
                tempX = pointerLocation.X;
            }
            else
            {
                tempWidth = pointerLocation.X + D - command.Corners[0].X;
            }
            // Clamped to MinWidth; on a left drag X is pinned so the right edge stays where it
            // was.
            if (tempWidth < MinWidth())
            {
                if (usingLeft)
                {
                    tempX = command.Corners[1].X + D - MinWidth();
                }
                tempWidth = MinWidth();
            }


            if (tempWidth != this.Width)
            {
                this.Width = tempWidth;
                if (usingLeft)
                {
                    // A left drag moves X and the block instance by the same offset, so the right
                    // edge stays fixed while the left follows the pointer.
                    var dif = tempX - X;
                    X = tempX;
                    if (BlockInstance != null)
                    {
                        BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X + dif, BlockInstance.Basepoint.Y, BlockInstance.Basepoint.Z);
                    }
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Smallest width a corner drag allows: 20 text heights, or 26 with custom images, so
        /// height 0.125 gives 2.5 or 3.25.
        /// </summary>
        public virtual double MinWidth()
        {
            if (ShowCustomImages) { return 26 * Convert.ToDouble(this.TextHeight); }
            return 20 * Convert.ToDouble(this.TextHeight);
        }

        /// <summary>
        /// Runs the full Update; there is no lighter refresh path.
        /// </summary>
        public void QuickUpdate()
        {
            this.Update();
        }

        #endregion //Accuracy Methods
    }
}
