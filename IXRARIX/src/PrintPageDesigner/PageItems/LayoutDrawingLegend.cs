/*
 * Builds a page legend that lists colour swatches and labels for one display scene, collected from
 * the matching layout drawings on the page or from every design in the project. Update rebuilds
 * the drawing: CreateLegend gathers label/colour pairs from each design's view modifier,
 * SetColumnWidth and CreateLegendRow build a symbol cell and a text cell per entry, SetRowHeight
 * measures the rows, and the rows are stacked into columns of at most MaxRows before a border box
 * and title block are added. The finished entities become a block definition placed at Basepoint.
 * The shared fill percentage, colWidths and rowHeights are set during this pass and read by later
 * steps, so their order matters. CornerDragged lets the user resize the legend width by dragging a
 * corner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.ControlsDesigner;
using System.ComponentModel;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common.Extensions;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class LayoutDrawingLegend : BasePageItem, GrabEditInterface
    {
        /// <summary>
        /// Height of each legend row keyed by row index, rebuilt by SetRowHeight on every
        /// CreateLegend and also read by CornerDragged to tell whether the legend has spilled into
        /// extra columns.
        /// </summary>
        protected Dictionary<int, double> rowHeights;
        /// <summary>
        /// Width of each cell column keyed by column index (0 is the swatch, 1 is the description),
        /// rebuilt by SetColumnWidth before any row is created because CreateLegendRow reads the
        /// description width.
        /// </summary>
        protected Dictionary<int, double> colWidths;
        public enum SymbolSize { Small, Medium, Large}
        private int maxRows = 60;
        internal double SymbolScale { get; set; } = 2.0;
        /// <summary>
        /// Z offset applied to the swatch rectangles, the border rectangles and to every cell's
        /// entities when rows are placed.
        /// </summary>
        protected double ZBoost = 15.0;
        public ViewManager viewManager;
        private int selectedScene;
        private SymbolSize symbolSize = SymbolSize.Medium;
        private Color lineColor;
        private LineStyle lineStyle;
        protected float textHeight;

        [Browsable(true), DisplayName("Draw Borders"), Category("Legend")]
        public bool DrawBorders { get; set; } = true;

        /// <summary>
        /// Swatch opacity as a percentage, overwritten while legend entries are collected and read
        /// afterwards by CreateLegendRow and OpacityColor; 100 means the swatch gets no translucent
        /// fill.
        /// </summary>
        private int fill = 100;

        protected LayoutDrawingLegend(): base()
        {
        }

        public LayoutDrawingLegend(PageItemController controller) : base(controller)
        {
            LineStyle = new LineStyle();
            LineColor = Color.Black;
            textHeight = 0.125f;
            // With the default text height of 0.125 this starts the legend 2.5 units wide.
            Width = 20 * textHeight;
        }

        [Browsable(true), DisplayName("Display"), Category("Legend")]
        [Editor("views", "combo")]
        public Scenes Scene
        {
            get
            {
                // A stored value outside the Scenes enum is reset to 0 so the getter always
                // returns a defined member.
                if (!Enum.IsDefined(typeof(Scenes), selectedScene))
                    selectedScene = 0;
                return (Scenes)selectedScene;
            }
            set
            {
                selectedScene = (int)value;
                // Choosing a scene replaces any custom Title with that scene's name.
                Title = value.ToName();
            }
        }

        [Browsable(true), DisplayName("All Designs"), Description("Include all deigns in legend"), Category("Legend")]
        public bool ProjectWide { get; set; }

        [Browsable(false), DisplayName("Color"), Description("Color of line"), Category("Legend")]
        public Color LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                if (lineColor != value)
                {
                    lineColor = value;
                }
            }
        }

        [Browsable(false), DisplayName("Style"), Description("Thickness and pattern"), Category("Legend")]
        public LineStyle LineStyle
        {
            get
            {
                return lineStyle;
            }
            set
            {
                // Only Style and Thickness are compared, so a value that differs in nothing else
                // is not stored.
                if(lineStyle.Style != value.Style || lineStyle.Thickness != value.Thickness)
                {
                    lineStyle = value;
                }
            }
        }

        [Browsable(true), DisplayName("Text Height"), Category("Legend")]
        public float TextHeight
        {
            get
            {
                return textHeight;
            }
            set
            {
                // Zero or negative heights are ignored; an accepted height also resets the width
                // to 40 text heights, e.g. 0.2 gives a width of 8.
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
                // Values of zero or less are ignored, so MaxRows stays positive and the
                // column-wrapping division in CreateLegend cannot divide by zero.
                if(value > 0)
                {
                    maxRows = value;
                }
            }
        }

        [Browsable(true), DisplayName("Width"), Category("Legend")]
        public double UserWidth
        {
            get
            {
                return this.Width;
            }
            set
            {
                // The width never drops below 18 text heights, e.g. 2.25 units at the default
                // 0.125.
                if (value > 18 * textHeight)
                {
                    this.Width = value;
                }
                else
                {
                    this.Width = 18 * textHeight;
                }
            }
        }

        [Browsable(true), DisplayName("Symbol Size"), Category("Legend")]
        public SymbolSize Symbols
        {
            get { return symbolSize; }
            set
            {
                symbolSize = value;
                // Small maps to 1.5, Medium to 2 and Large to 3; Update maps SymbolScale back to a
                // size after each rebuild.
                switch (value)
                {
                    case SymbolSize.Medium:
                        SymbolScale = 2.0;
                        break;
                    case SymbolSize.Large:
                        SymbolScale = 3.0;
                        break;
                    default:
                        SymbolScale = 1.5;
                        break;
                }
            }
        }

        [Browsable(true), DisplayName("Wipeout"), Description("Wipeout behind legend"), Category("Legend")]
        public bool Wipeout { get; set; }


        [Browsable(true), DisplayName("Title"), Category("Label")]
        public string Title { get; set; }

        [Browsable(true), DisplayName("Subtitle (Designs)"), Description("Override for design"), Category("Label")]
        public string Subtitle { get; set; }

        /// <summary>
        /// Fixed cell positions inside each row array built by CreateLegendRow.
        /// </summary>
        private int symbolColIndex => 0;
        private int descriptionColIndex => 1;

        /// <summary>
        /// Rebuilds the legend block: removes the previous drawing, keeps the earlier block
        /// instance's position, creates a new block from CreateLegend, and restores the selection
        /// if the old drawing was selected.
        /// </summary>
        public override void Update()
        {
            base.Update();
            bool wasSelected = RemoveSelectedCommandEnts();
            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                if(BlockInstance != null)
                {
                    // Taking the basepoint from the old instance keeps the legend where the user
                    // last moved it.
                    Basepoint = BlockInstance.Basepoint;
                }
            }
            BlockDefinition def = controller.data.EntMgr.CreateBlock(CreateLegend());
            if (def != null)
            {
                // An instance is placed only when the definition holds at least one symbol;
                // otherwise no new instance is added.
                if (def.Symbol != null && def.Symbol.Count() > 0)
                {
                    BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, def);
                    DrawData = new Entity[] { def, BlockInstance };
                    if (wasSelected)
                    {
                        AddToSelectedCommandEnts();
                    }
                }
            }
            // Keeps symbolSize in step with SymbolScale, which can be set directly; any scale
            // other than 2.0 or 3.0 is reported as Small.
            switch (this.SymbolScale)
            {
                case 2.0: this.symbolSize = SymbolSize.Medium; break;
                case 3.0: this.symbolSize = SymbolSize.Large; break;
                default: this.symbolSize = SymbolSize.Small; break;
            }
        }


        /// <summary>
        /// Returns the entities of the whole legend, laid out with the title block's top-left
        /// corner at the origin. Any exception returns whatever entities were collected before the
        /// failure, so a partial legend is drawn instead of none.
        /// </summary>
        protected virtual Entity[] CreateLegend()
        {
            List<Entity> ents = new List<Entity>();

            try
            {
                //Spaces or All Designs
                SortedDictionary<string, Color> uniqueDefinitions = new SortedDictionary<string, Color>();
                // Titles of the spaces behind the drawings, joined into the subtitle line under
                // the title.
                List<string> allDesigns = new List<string>();
                // Project-wide mode reads every layout design in the project; otherwise only
                // layout drawings on this page showing the same scene are used.
                if(ProjectWide)
                {

                    List<BaseDesignerData> modelPlans = IXRARIX.Project.Project.Instance.GetLayoutDesignerData();
                    foreach (BaseDesignerData modelPlan in modelPlans)
                    {
                        // A new ViewManager is built for each design's data so its scene modifiers
                        // can be asked for their legend.
                        ViewManager vm = new ViewManager(modelPlan);
                        BaseViewModifier viewModifier = null;
                        // Scenes without a case here leave viewModifier null and add no entries.
                        switch (this.Scene)
                        {
                            case Scenes.SOO:
                                viewModifier = vm.GetModifier<SOOModifier>();
                                break;
                            case Scenes.Connections:
                                viewModifier = vm.GetModifier<WiringModifier>();
                                break;
                            case Scenes.ProductCategory:
                                viewModifier = vm.GetModifier<ProductModifier>();
                                break;
                            case Scenes.nLightAir:
                                viewModifier = vm.GetModifier<WirelessModifier>();
                                break;
                            case Scenes.SensorCoverage:
                                viewModifier = vm.GetModifier<DCModifier>();
                                break;
                            default:
                                break;
                        }
                        if (viewModifier != null)
                        {

                            var dict = viewModifier.GetLegend();
                            // The sorted dictionary merges entries from several designs: a
                            // repeated label keeps one row and the last colour seen for it.
                            foreach (KeyValuePair<string, Color> item in dict)
                            {
                                if (this.Scene == Scenes.SOO)
                                {
                                    var labelS = IXRARIX.Project.Project.Instance.SOO2Manager.GetLabelFromDisplayName(item.Key);
                                    // SOO entries get their label prefixed, e.g. label "A" with
                                    // key "Occ" gives "A - Occ"; when no label is found the key is
                                    // used alone.
                                    labelS = !string.IsNullOrEmpty(labelS) ? $"{labelS} - {item.Key}" : item.Key;
                                    if (labelS == "Unassigned")
                                    {
                                        // The combined text "Unassigned" is always drawn in black
                                        // whatever the modifier reports.
                                        uniqueDefinitions[labelS] = Color.Black;
                                    }
                                    else
                                    {
                                        uniqueDefinitions[labelS] = item.Value;
                                    }

                                }
                                else
                                {
                                    uniqueDefinitions[item.Key] = item.Value;
                                }
                                if (this.Scene == Scenes.Connections || this.Scene == Scenes.ProductCategory || this.Scene == Scenes.SensorCoverage)
                                {
                                    // For these three scenes swatches stay fully opaque; for the
                                    // others the last processed modifier's Fill decides the
                                    // opacity of every swatch.
                                    fill = 100;
                                }
                                else
                                {
                                    fill = viewModifier.Fill;
                                }
                            }
                        }
                       
                    }
                }

                else
                {
                    // Only page items of type LayoutDrawingPageItem whose Scene equals this
                    // legend's scene are returned.
                    List<LayoutDrawingPageItem> corrLayoutDrawingArray = GetCorrespondingLayoutDrawings(Scene);
                    
                    foreach (var layoutDrawing in corrLayoutDrawingArray)
                    {
                        // A drawing whose designer ID resolves to no space still contributes
                        // legend entries but no design name.
                        var space = IXRARIX.Project.Project.Instance.GetSpaceFromDesignerID(layoutDrawing.DrawingID);
                        if (space != null)
                        {
                            allDesigns.Add(space.Title);
                        }


                        if (layoutDrawing.viewManager != null)
                        {
                            BaseViewModifier viewModifier = null;
                            switch (Scene)
                            {
                                case Scenes.SOO:
                                    viewModifier = layoutDrawing.viewManager.GetModifier<SOOModifier>();
                                    break;
                                case Scenes.Connections:
                                    viewModifier = layoutDrawing.viewManager.GetModifier<WiringModifier>();
                                    break;
                                case Scenes.ProductCategory:
                                    viewModifier = layoutDrawing.viewManager.GetModifier<ProductModifier>();
                                    break;
                                case Scenes.nLightAir:
                                    viewModifier = layoutDrawing.viewManager.GetModifier<WirelessModifier>();
                                    break;
                                case Scenes.SensorCoverage:
                                    viewModifier = layoutDrawing.viewManager.GetModifier<DCModifier>();
                                    break;
                                default:
                                    break;              
                            }
                            if (viewModifier != null)
                            {

                                var dict = viewModifier.GetLegend();
                                foreach (KeyValuePair<string, Color> item in dict)
                                {
                                    if (this.Scene == Scenes.SOO)
                                    {
                                        var labelS = IXRARIX.Project.Project.Instance.SOO2Manager.GetLabelFromDisplayName(item.Key);
                                        labelS = !string.IsNullOrEmpty(labelS) ? $"{labelS} - {item.Key}" : item.Key;
                                        if (labelS == "Unassigned")
                                        {
                                            uniqueDefinitions[labelS] = Color.Black;
                                        }
                                        else
                                        {
                                            uniqueDefinitions[labelS] = item.Value;
                                        }

                                    }
                                    else
                                    {
                                        uniqueDefinitions[item.Key] = item.Value;
                                    }
                                    if (this.Scene == Scenes.Connections || this.Scene == Scenes.ProductCategory || this.Scene == Scenes.SensorCoverage)
                                    {
                                        fill = 100;
                                    }
                                    else
                                    {
                                        fill = viewModifier.Fill;
                                    }
                                }
                            }
                        }
                    }
                }

                // A non-empty Subtitle replaces the collected design names entirely.
                if (!string.IsNullOrEmpty(Subtitle))
                {
                    allDesigns = new List<string> { Subtitle };
                }
                // With no design names and no subtitle, the project title is shown instead.
                if(allDesigns.Count == 0)
                {
                    allDesigns.Add(IXRARIX.Project.Project.Instance.Properties.Title);
                }

                // Column widths must exist before rows are created, since CreateLegendRow sizes
                // the description text by colWidths.
                SetColumnWidth();

                List<Entity[][]> combined = new List<Entity[][]>();
                foreach (var keyValPair in uniqueDefinitions)
                {
                    combined.Add(CreateLegendRow(keyValPair.Key, keyValPair.Value));
                }

                // Row heights come from the built cells, so they are measured after every row
                // exists.
                SetRowHeight(combined);

                double totalHeight = 0, xBoost = 0, maxHeight = 0;
                Vector3 totalLenghts = new Vector3(Width, 0, 0);

                // One row per unique legend entry, in sorted label order.
                int numrows = rowHeights.Keys.Count();

                for (int r = 0; r < numrows; r++)
                {
                    xBoost = 0;
                    // Rows past MaxRows wrap into further column blocks. Integer division picks
                    // the block: with MaxRows 60, rows 0 to 59 stay at x 0 and row 65 gives 65 /
                    // 60 = 1, shifting it right by 1.25 legend widths.
                    if (r > MaxRows - 1 && MaxRows > 0)
                    {
                        xBoost += r / MaxRows * Width * 1.25;
                        // The first row of each new column block restarts the vertical stacking at
                        // the top.
                        if (r % MaxRows == 0 && r > 0)
                        {
                            totalHeight = 0;
                        }
                    }

                    // totalHeight is the bottom of the current row, so the offset below puts each
                    // cell at the row's vertical centre, e.g. the first row of height 0.5 is
                    // centred at y -0.25.
                    totalHeight += rowHeights[r];

                    for (int c = 0; c < colWidths.Keys.Count(); c++)
                    {
                        var celldata = combined[r][c];
                        foreach (Entity item in celldata)
                        {
                            item.Move(new Vector3(xBoost, -totalHeight + rowHeights[r] / 2.0, ZBoost));
                            ents.Add(item);
                        }

                        // xBoost ends each row at the right edge of its column block, which
                        // becomes the legend's overall width.
                        xBoost += colWidths[c];
                    }

                    if (totalHeight > maxHeight)
                    {
                        maxHeight = totalHeight;
                    }

                    // Overall extent: the right edge of the last column block and the tallest
                    // column's height.
                    totalLenghts = new Vector3(xBoost, maxHeight, 0);
                }

                // The border box spans x 0 to the overall width plus one unit and y from 0 down to
                // the overall height, the same area the rows were placed in.
                IXRARIX.BaseDesigner.Drawing.Rectangle symbolBox = controller.data.EntMgr.CreateRectangle(new Vector3(totalLenghts.X / 2.0, totalLenghts.Y / 2.0 - totalLenghts.Y, ZBoost), totalLenghts.X + 1, totalLenghts.Y);

                if (this.Wipeout)
                {
                    symbolBox.Fill = new FillStyle(true, Color.White, true);
                }

                // The title box sits directly above the border box: its centre is 2 text heights
                // above the top edge and it is 4 text heights tall.
                IXRARIX.BaseDesigner.Drawing.Rectangle title = controller.data.EntMgr.CreateRectangle(symbolBox.Basepoint + new Vector3(0, symbolBox.Length / 2.0 + TextHeight * 2, 0), symbolBox.Width, 4 * TextHeight);
                if (this.Wipeout)
                {
                    title.Fill = new FillStyle(true, Color.White, true);
                }

                IXRARIX.BaseDesigner.Drawing.Text text = (IXRARIX.BaseDesigner.Drawing.Text)CreateText(Title + Environment.NewLine + CombineDesignNames(allDesigns), title.Width);
                text.Basepoint = title.Basepoint;
                text.HorizontalAlignment = IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center;

                ents.Add(text);

                // Without borders or wipeout the two rectangles are removed from the entity
                // manager and left out of the legend; wipeout without borders keeps them but
                // colours their outlines white.
                if (!DrawBorders && !this.Wipeout)
                {
                    controller.data.EntMgr.RemoveEntity(symbolBox.ID);
                    controller.data.EntMgr.RemoveEntity(title.ID);
                }
                else
                {
                    if (!DrawBorders)
                    {
                        title.Color = symbolBox.Color = Color.White;
                    }
                    ents.Add(symbolBox);
                    ents.Add(title);
                }
                foreach (var ent in ents)
                {
                    // Shifts everything so the title box's top-left corner lands at the origin,
                    // which becomes the block's insertion point.
                    ent.Move(-new Vector3(title.Basepoint.X - title.Width / 2.0, title.Basepoint.Y + title.Length / 2.0, 0));
                }

                // The entities are handed back through RemoveEntities before Update passes them to
                // CreateBlock.
                return controller.data.EntMgr.RemoveEntities(ents.ToArray());
            }
            catch (Exception)
            {
                return controller.data.EntMgr.RemoveEntities(ents.ToArray());
            }
        }

        /// <summary>
        /// Maps the fill percentage to an alpha value, e.g. fill 50 gives (int)(0.5 * 255) = 127,
        /// keeping the colour's RGB.
        /// </summary>
        private Color OpacityColor(Color color)
        {
            var alpha = (int)((fill / 100.0) * 255);
            return Color.FromArgb(alpha, color.R, color.G, color.B);
        }
        /// <summary>
        /// Builds one legend row as two cells: a square swatch in the entry colour, outlined with
        /// LineStyle(3) and scaled by SymbolScale, and the label text wrapped to the description
        /// column width. SetColumnWidth must run first.
        /// </summary>
        protected virtual Entity[][] CreateLegendRow(string text, Color color)
        {
            Entity[][] arr = new Entity[2][];

            IXRARIX.BaseDesigner.Drawing.Rectangle symbolCell = controller.data.EntMgr.CreateRectangle(new Vector3(0, 0, ZBoost), TextHeight, TextHeight, color);

            // A translucent fill is added only when fill is below or above 100; at 100 the swatch
            // keeps only its coloured outline.
            if (fill != 100)
            {
                symbolCell.Fill = new FillStyle(true, OpacityColor(color));
            }
            symbolCell.Style = new LineStyle(3);
            // At the default text height 0.125 and Medium size the swatch grows from 0.125 to 0.25
            // units square.
            symbolCell.Scale(new Vector3(), SymbolScale, SymbolScale);

            arr[symbolColIndex] = new Entity[] { symbolCell };
            arr[descriptionColIndex] = new Entity[] { CreateText(text, colWidths[descriptionColIndex]) };

            return arr;
        }

        /// <summary>
        /// Returns null rather than an empty list when there is no controller or item list.
        /// </summary>
        protected List<LayoutDrawingPageItem> GetCorrespondingLayoutDrawings(Scenes scene)
        {
            List<LayoutDrawingPageItem> itemListLayoutDwgList = new List<LayoutDrawingPageItem>();

            if (controller == null)
                return null;

            if (controller.ItemList == null)
                return null;

            foreach (BasePageItem pageItem in controller.ItemList)
            {
                if (pageItem != null)
                {
                    var layoutDrawing = pageItem as LayoutDrawingPageItem;

                    if (layoutDrawing != null)
                    {
                        if (layoutDrawing.Scene == scene)
                        {
                            itemListLayoutDwgList.Add(layoutDrawing);
                        }
                    }
                }
            }

            return itemListLayoutDwgList;
        }
        /// <summary>
        /// Creates left-aligned, vertically centred text at the origin using the legend text
        /// height; a width of zero or less leaves the text's width unset.
        /// </summary>
        protected Entity CreateText(string msg, double width)
        {
            IXRARIX.BaseDesigner.Drawing.Text text = controller.data.EntMgr.CreateText(new Vector3(), msg);
            text.Font = new Font("Arial", textHeight);
            text.IsScreenLocked = false;
            text.HorizontalAlignment = IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left;
            text.VerticalAlignment = IXRARIX.BaseDesigner.Drawing.Text.VAlign.Center;
            if (width > 0)
            {
                text.Width = width;
            }
            return text;
        }

        /// <summary>
        /// Gives 1.5 for Small, 2.5 for Large and 2 for any other size.
        /// </summary>
        private double GetMaxSize()
        {
            switch (symbolSize)
            {
                case SymbolSize.Small:
                    return 1.5;
                case SymbolSize.Large:
                    return 2.5;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Sorts the list in place, then joins it, e.g. ["B", "A"] becomes "A, B".
        /// </summary>
        private string CombineDesignNames(List<string> names)
        {
            names.Sort();
            return string.Join(", ", names);
        }
        /// <summary>
        /// The swatch column is six text heights wide and the description column takes the rest,
        /// e.g. width 2.5 and text height 0.125 give 0.75 and 1.75.
        /// </summary>
        protected void SetColumnWidth()
        {
            colWidths = new Dictionary<int, double>
            {
                [symbolColIndex] = TextHeight * 6f
            };
            colWidths[descriptionColIndex] = Width - colWidths[symbolColIndex];
        }
        /// <summary>
        /// Each row is as tall as the larger of its measured text height and its swatch's bounding
        /// height, plus one text height of padding above and below; e.g. a 0.25 swatch beside
        /// shorter text gives 0.5.
        /// </summary>
        protected void SetRowHeight(List<Entity[][]> cells)
        {
            rowHeights = new Dictionary<int, double>();
            for (int r = 0; r < cells.Count; r++)
            {
                double height = 0;
                if (cells[r].Length > 1)
                {
                    if (cells[r][descriptionColIndex] != null && cells[r][descriptionColIndex][0] is IXRARIX.BaseDesigner.Drawing.Text)
                    {
                        double h = MeasureTextHeight((IXRARIX.BaseDesigner.Drawing.Text)cells[r][descriptionColIndex][0]);
                        if (h > height)
                        {
                            height = h;
                        }
                    }

                    if (cells[r][symbolColIndex] != null)
                    {
                        // Wrapping the swatch in a temporary block definition is how its bounds,
                        // including the scale, are measured here.
                        var def = new IXRARIX.BaseDesigner.Drawing.BlockDefinition(-1, cells[r][symbolColIndex]);
                        IXRARIX.BaseDesigner.Drawing.Rectangle q = def.GetBounds(false);
                        if (q.Length > height)
                        {
                            height = q.Length;
                        }
                    }
                }
                rowHeights[r] = height + TextHeight * 2;
            }
        }

        /// <summary>
        /// Resizes the legend horizontally while a corner is dragged and returns true only when the
        /// width actually changed. Dragging is refused once the legend has more rows than MaxRows,
        /// i.e. once it has wrapped into extra column blocks.
        /// </summary>
        public bool CornerDragged(PageItemEdit command, System.Windows.Forms.MouseEventArgs e, IXRARIX.OpenGLDesigner.OpenGLDesigner OGdesigner)
        {
            if (rowHeights != null && rowHeights.Keys.Count > MaxRows)
            {
                return false;
            }

            Vector3 newloc = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
            // Corners 0 and 3 move the left edge; the others move the right edge.
            bool isleft = command.selectedCorner == 0 || command.selectedCorner == 3;

            double newWidth = 0, newLeft = X;
            // Preserves the difference between the legend's width and the grab rectangle's width;
            // e.g. width 3 with corners at x 0 and 2.8 gives 0.2, so dragging the right corner to
            // x 4 yields a width of 4.2.
            double relativeWidth = Width - (command.Corners[1].X - command.Corners[0].X);

            if (isleft)
            {
                newWidth = command.Corners[1].X + relativeWidth - newloc.X;
                newLeft = newloc.X;
            }
            else
            {
                newWidth = newloc.X + relativeWidth - command.Corners[0].X;
            }

            // A width below the minimum is clamped, and for a left drag the left edge is
            // recomputed so the right edge stays fixed.
            if (newWidth < MinWidth())
            {
                if (isleft) newLeft = command.Corners[1].X + relativeWidth - MinWidth();
                newWidth = MinWidth();
            }

            if (newWidth != Width)
            {
                Width = newWidth;
                // Moving the left edge shifts both X and the existing block instance by the same
                // amount so the drawing follows without waiting for a rebuild.
                if (isleft)
                {
                    double wDelta = newLeft - X;
                    X = newLeft;
                    if (BlockInstance != null)
                    {
                        BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X + wDelta, BlockInstance.Basepoint.Y, BlockInstance.Basepoint.Z);
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Minimum width of 20 text heights, 2.5 units at the default 0.125.
        /// </summary>
        public virtual double MinWidth() { return 20 * Convert.ToDouble(TextHeight); }

        public void QuickUpdate()
        {
            Update();
        }
    }
}
