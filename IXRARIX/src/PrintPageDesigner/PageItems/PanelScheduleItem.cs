/*
 * Lays out an electrical panel schedule as print-page drawing entities and keeps it rebuildable
 * and resizable on the page. Update looks up the schedule from the project's panel manager,
 * discards the entities built last time and calls CreatePanel. CreatePanel sizes the grid columns
 * once through SetColWidths and then stacks a heading, header fields, one or two grid tables and
 * optional summaries downward from y = 0. The result is wrapped in a block definition and a block
 * instance placed at the saved base point. CornerDragged changes only Width and the horizontal
 * position, and QuickUpdate then rebuilds everything from the new Width.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.Commands;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    /// <summary>
    /// A page item showing one panel's schedule, identified by PanelDrawingID and PanelEntityID. It
    /// implements corner-drag editing so the user can widen or narrow the table.
    /// </summary>
    public class PanelScheduleItem : BasePageItem, GrabEditInterface
    {
        #region Member Vars
        /// <summary>
        /// Width of one side's grid, set by SetColWidths. It gives the length of every row
        /// separator line and the x offset of the right grid.
        /// </summary>
        private double TotalColumnWidth;

        /// <summary>
        /// Schedule data last fetched in Update. It keeps its previous value when the IDs are not
        /// both positive.
        /// </summary>
        private BaseDesigner.Information.PanelSchedule PnlSched;
        Color lineColor;
        BaseDesigner.Drawing.LineStyle lineStyle;
        Font font;
        float textHeight;

        /// <summary>
        /// Overall width the columns need before any spare width is shared out, including both
        /// sides and the gap for a double panel.
        /// </summary>
        double minimumWidth;
        /// <summary>
        /// Horizontal gap between the left and right grids, always three text heights.
        /// </summary>
        double SpaceBetweenSides;

        /// <summary>
        /// Column widths keyed by column index, measured from the left grid only. The right grid is
        /// drawn with the same keys, so its visible columns need matching indices or the lookup
        /// throws.
        /// </summary>
        Dictionary<uint, double> ColumnWidths;
        #endregion


        /// <summary>
        /// Defaults to a dark gray line and a text height of 0.125. The starting Width of 42 text
        /// heights (5.25) is the same value MinWidth returns.
        /// </summary>
        public PanelScheduleItem(PageItemController controller) :
            base(controller)
        {
            LineStyle = new BaseDesigner.Drawing.LineStyle();
            LineColor = Color.DarkGray;
            textHeight = 0.125f;
            Width = 42 * textHeight;

        }

        /// <summary>
        /// Leaves textHeight at zero and the line style unset, so the item must be given values
        /// before it is laid out.
        /// </summary>
        protected PanelScheduleItem() : base() { }

        #region Properties
        /// <summary>
        /// Both this property and PanelSchedule build the same drawing/entity pair from the two
        /// IDs.
        /// </summary>
        [Browsable(true), ReadOnly(true), Category("Panel"), DisplayName("Panel Location")]
        public BaseDesigner.Drawing.DrawingEntity PanelLocation
        {
            get
            {
                return new BaseDesigner.Drawing.DrawingEntity(PanelDrawingID, PanelEntityID);
            }
        }

        [Browsable(true), ReadOnly(true), Category("Panel"), DisplayName("Panel Schedule")]
        public BaseDesigner.Drawing.DrawingEntity PanelSchedule
        {
            get
            {
                return new BaseDesigner.Drawing.DrawingEntity(PanelDrawingID, PanelEntityID);
            }
        }

        [Browsable(false), DisplayName("Color"), Description("Color of line"), Category("Panel Schedule")]
        public Color LineColor
        {
            get { return lineColor; }
            set { if (lineColor != value) lineColor = value; }
        }

        [Browsable(false), DisplayName("Style"), Description("Thickness and pattern"), Category("Panel Schedule")]
        public BaseDesigner.Drawing.LineStyle LineStyle
        {
            get { return lineStyle; }
            // Replaces the stored style only when the pattern or the thickness differs, so an
            // equal style keeps the existing instance.
            set { if (!lineStyle.Style.Equals(value.Style) || !lineStyle.Thickness.Equals(value.Thickness)) lineStyle = value; }
        }

        [Browsable(false), DisplayName("Source Drawing")]
        public int PanelDrawingID { get; set; }

        [Browsable(false), DisplayName("Source Entity")]
        public int PanelEntityID { get; set; }

        [Browsable(false), DisplayName("Font")]
        public Font Font
        {
            get { return font; }
            // Fonts with a size of zero or less are ignored and the current font stays.
            set { if (value.Size > 0) font = value; }
        }

        [Browsable(true), DisplayName("Text Height"), Category("Panel Schedule")]
        public double TextHeight
        {
            get { return textHeight; }
            // Values of zero or less are ignored, and the value is stored as float. Every spacing,
            // column width and font size in the layout scales from this value.
            set { if (value > 0) textHeight = (float)value; }
        }

        [Browsable(true), DisplayName("Min Width"), Category("Panel Schedule")]
        public double UserWidth
        {
            // Another name for Width. SetColWidths treats it as the width the grid must fill once
            // its columns fit.
            get {return Width;}
            set { if (value > 0) Width = value;  }
        }

        [Browsable(false)]
        public double MinimumOverallWidth
        {
            // Only meaningful after SetColWidths has run during a rebuild.
            get { return minimumWidth;}
        }
        #endregion //Properties

        /// <summary>
        /// Rebuilds the whole drawing. It records selection, removes the old entities, builds new
        /// ones and restores selection, in that order.
        /// </summary>
        public override void Update()
        {
            if (controller != null)
            {
                // Nothing happens without a controller, because each entity is created through the
                // controller's entity manager.
                base.Update();

                if (PanelDrawingID > 0 && PanelEntityID > 0)
                    PnlSched = Project.Project.Instance.ProductSchedule.PanelMgr.GetPanelSchedule(PanelDrawingID, PanelEntityID);

                // Records whether the item was part of the active command selection before its
                // entities are replaced, so selection can be restored on the new block.
                bool cmdsel = RemoveSelectedCommandEnts();

                //remove existing entities generated
                if (DrawData != null)
                {
                    // The old block definition and instance are removed first. The instance's base
                    // point is saved so the rebuilt block lands where the user last placed it.
                    controller.data.EntMgr.RemoveEntities(DrawData);
                    if (BlockInstance != null)
                        Basepoint = ((Shape)BlockInstance).Basepoint;
                }

                //create new blockdef for panel and send to Instance
                if (PnlSched != null)
                {
                    Entity[] panel = CreatePanel();
                    if (panel != null)
                    {
                        // The panel entities become a block definition, and one instance of it is
                        // placed at Basepoint. DrawData keeps both so the next Update can remove
                        // them.
                        BlockDefinition blockDef = controller.data.EntMgr.CreateBlock(panel, true);
                        BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, blockDef);

                        DrawData = new Entity[] { blockDef, BlockInstance };

                        // Selection is restored only when a new block was built. If CreatePanel
                        // returned null, the item stays unselected.
                        if (cmdsel) AddToSelectedCommandEnts();
                    }
                }
            }
        }

        /// <summary>
        /// Builds every entity of the schedule in block-local coordinates. The heading sits above y
        /// = 0 and everything else descends from there, so later sections are placed below the
        /// measured height of earlier ones.
        /// </summary>
        protected virtual Entity[] CreatePanel()
        {
            List<Entity> added = new List<Entity>();

            BaseDesigner.Information.Product pnlProd = Project.Project.Instance.ProductSchedule.PanelMgr.GetPanelEntityProductDefinition(PanelDrawingID, PanelEntityID);
            // If the panel's product definition cannot be found, the page item removes itself and
            // returns null, so Update creates no block.
            if (pnlProd == null)
            {
                controller.RemovePageItem(this); //this isn't so cool.  but its safe, what happened to the panel schedule?
                return null;
            }

            // Column widths must exist before any grid row or header is created, because those
            // look up ColumnWidths by column index.
            ColumnWidths = SetColWidths();

            //pieces for add
            Text heading = CreateText(string.Format("Panel Schedule"), new Vector3(0, textHeight * 2, 0), 0);
            heading.Font = new Font("Arial", textHeight * 2);
            added.Add(heading);

            // The model name stays empty unless the panel entity is a ProductInsert, in which case
            // its Name is appended after the product label.
            string model = "";
            BaseDesignerData bdata = Project.Project.Instance.GetDrawingData(PanelDrawingID);
            if (bdata != null)
            {
                Entity panelEnt = bdata.EntMgr.GetEntity(PanelEntityID);
                if (panelEnt != null)
                {
                    if (panelEnt is BaseDesigner.Drawing.ProductInsert)
                    {
                        model = (panelEnt as BaseDesigner.Drawing.ProductInsert).Name;
                    }
                }
            }

            //title line
            double y = 0;
            // With textHeight 0.125, YSpacing is 0.25. The left fields then fall at y = -0.25,
            // -0.5 and -0.75, and the label-to-value gap is 6 text heights (0.75).
            double YSpacing = textHeight * 2;
            double textCol1Width = 12 * textHeight;
            double lastXpos = 0;
            List<Text> Col1Texts = new List<Text>();
            string locationFromTitle = Project.Project.Instance.DeterminePanelLocation(PanelDrawingID, PanelEntityID);
            Col1Texts.AddRange(CreateText2Col("Location:", locationFromTitle, new Vector3(0, y -= YSpacing), textCol1Width / 2));
            Col1Texts.AddRange(CreateText2Col("Catalog:", pnlProd.Catalog, new Vector3(0, y -= YSpacing), textCol1Width / 2));
            Col1Texts.AddRange(CreateText2Col("Name:", string.Format("{0} {1}", pnlProd.Label, model), new Vector3(0, y -= YSpacing), textCol1Width/2));
            added.AddRange(Col1Texts);
            // Finds the rightmost edge reached by any left-column text, so the second field column
            // starts 0.25 past the widest entry whatever the field lengths are.
            foreach (Text txt in Col1Texts)
            {
                Rectangle rect = txt.GetBounds();
                if (rect != null)
                {
                    if (rect.Basepoint.X + rect.Width > lastXpos)
                        lastXpos = rect.Basepoint.X + rect.Width;
                }
            }

            // The second field column starts again from the top and uses a full 12-text-height gap
            // between label and value. After its four rows y is -4 YSpacing, and two more spacings
            // put the grid top at -6 YSpacing.
            y = 0;
            double col2Pagepos = lastXpos + 0.25;
            added.AddRange(CreateText2Col("Supply Circuit:", PnlSched.SupplyCircuit, new Vector3(col2Pagepos, y -= YSpacing), textCol1Width));
            added.AddRange(CreateText2Col("Voltage:", PnlSched.Voltage, new Vector3(col2Pagepos, y -= YSpacing), textCol1Width));
            added.AddRange(CreateText2Col("Enclosure Dims:", PnlSched.EnclosureDims, new Vector3(col2Pagepos, y -= YSpacing), textCol1Width));
            added.AddRange(CreateText2Col("Mounting:", PnlSched.Mounting, new Vector3(col2Pagepos, y -= YSpacing), textCol1Width));

            //spacing
            y -= YSpacing * 2;

            //Left Grid
            CreateGridTable(new Vector3(0, y, 0), PnlSched.LGrid, ref added);

            // The right grid is drawn whenever RGrid exists, offset by one side's width plus the
            // gap, and it shares the left grid's top edge.
            if (PnlSched.RGrid != null)
                CreateGridTable(new Vector3(TotalColumnWidth + SpaceBetweenSides, y, 0), PnlSched.RGrid, ref added);

            //resize spacing based on longest grid.
            y = -new BlockDefinition(-1, added.ToArray()).GetBounds().Length;
            y -= YSpacing;

            // Relay counts are shown only for panels that are not group panels. Each summary block
            // ends with an extra text height of space.
            if (!PnlSched.GroupPanel)
            {
                textCol1Width = 10 * textHeight;
                //summation
                added.Add(CreateText("Relay Summary", new Vector3(0, y -= YSpacing)));
                added.AddRange(CreateText2Col("Active:", PnlSched.ActiveRelays.ToString(), new Vector3(0, y -= YSpacing), textCol1Width));
                added.AddRange(CreateText2Col("Spare:", PnlSched.SpareRelays.ToString(), new Vector3(0, y -= YSpacing), textCol1Width));
                added.AddRange(CreateText2Col("Spaces:", PnlSched.SpaceAvailable.ToString(), new Vector3(0, y -= YSpacing), textCol1Width));
                y -= textHeight;
            }

            // Phase totals are integers from VATotalPhase for phases 1 to 3, and the Total row is
            // their plain sum.
            if (PnlSched.HasVAValues())
            {
                int p1, p2, p3;
                p1 = PnlSched.VATotalPhase(1);
                p2 = PnlSched.VATotalPhase(2);
                p3 = PnlSched.VATotalPhase(3);

                textCol1Width = 10 * textHeight;
                added.Add(CreateText("Phase Summary", new Vector3(0, y -= YSpacing)));
                added.AddRange(CreateText2Col("Phase 1:", p1.ToString(), new Vector3(0, y -= YSpacing), textCol1Width));
                added.AddRange(CreateText2Col("Phase 2:", p2.ToString(), new Vector3(0, y -= YSpacing), textCol1Width));
                added.AddRange(CreateText2Col("Phase 3:", p3.ToString(), new Vector3(0, y -= YSpacing), textCol1Width));
                added.AddRange(CreateText2Col("Total:", (p1 + p2 + p3).ToString(), new Vector3(0, y -= YSpacing), textCol1Width));
                y -= textHeight;
            }

            if (!string.IsNullOrEmpty(PnlSched.Comments))
            {
                //comments
                added.Add(CreateText("Comments", new Vector3(0, y -= YSpacing)));
                // Comment text is the only block given a width (the item's Width), while the other
                // texts keep width 0.
                added.Add(CreateText(PnlSched.Comments, new Vector3(0, y -= YSpacing), Width));
            }

            // The entities are detached from the entity manager, and the array RemoveEntities
            // returns is what Update turns into the block definition.
            return controller.data.EntMgr.RemoveEntities(added.ToArray());
        }

        /// <summary>
        /// Sizes the visible left-grid columns in page units, with each width unit scaled by 0.11 ×
        /// textHeight. Fixed columns use manualWidth and auto columns start at minWidth. Any Width
        /// beyond the natural total is shared equally by the auto columns. Example (textHeight
        /// 0.125, Width 5.25): a manual 40 column gives 0.55 and an auto min 20 column gives 0.275,
        /// for a total of 0.825. Single panel: the auto column grows by 4.425 to 4.7.
        /// </summary>
        private Dictionary<uint, double> SetColWidths()
        {
            Dictionary<uint, double> columnWidths = new Dictionary<uint, double>();

            SpaceBetweenSides = textHeight * 3;
            double continuousWidth = 0;
            double autoCols = 0;

            HashSet<uint> autoSizedCols = new HashSet<uint>();

            //first loop determine all continuous widths
            foreach (BaseDesigner.Grid.ColInfo col in PnlSched.LGrid.GetAllColumns())
            {
                if (col.visible)
                {
                    if (col.sizeMode == BaseDesigner.Grid.EGrid.sizeModes.manual)
                    {
                        double userCol = col.manualWidth * 0.11 * textHeight;
                        columnWidths.Add(col.colIndex, userCol);
                        continuousWidth += userCol;
                    }
                    else
                    {
                        autoSizedCols.Add(col.colIndex);
                        autoCols += 1;
                        double minWidth = col.minWidth * 0.11 * textHeight;
                        columnWidths.Add(col.colIndex, minWidth);
                        continuousWidth += minWidth;
                    }
                }
            }
            TotalColumnWidth = continuousWidth;

            //update widths for two panel area
            if (PnlSched.DoublePanel)
            {
                // A double panel needs both sides plus the gap, and both sides' auto columns share
                // the spare width. In the example the total becomes 0.825 × 2 + 0.375 = 2.025, and
                // each auto column gains (5.25 - 2.025) / 2 = 1.6125.
                continuousWidth += continuousWidth + SpaceBetweenSides;
                autoCols += autoCols;
            }

            minimumWidth = continuousWidth;

            // When the columns already fill or exceed Width, they keep their natural sizes, and
            // TotalColumnWidth stays the single-side natural sum.
            if (continuousWidth >= UserWidth) return columnWidths; //no room left there, default

            //adjust auto cols
            double autoColWidth = (UserWidth - continuousWidth) / autoCols;

            foreach(uint autocol in autoSizedCols)
            {
                columnWidths[autocol] = columnWidths[autocol] + autoColWidth;
            }

            if (PnlSched.DoublePanel)
            {

                // Each side gets half of what remains after the gap. In the example that is 0.5 ×
                // (5.25 - 0.375) = 2.4375, which matches 0.55 + 1.8875.
                TotalColumnWidth = 0.5 * ( UserWidth - SpaceBetweenSides);
            }
            else
            {
                TotalColumnWidth = UserWidth;
            }
            return columnWidths;
        }

        /// <summary>
        /// Draws one grid, header row first, then its rows downward from start. Separator lines
        /// span TotalColumnWidth, so SetColWidths must have run first.
        /// </summary>
        protected void CreateGridTable(Vector3 start, BaseDesigner.Grid.EGrid eg, ref List<Entity> added)
        {
            if (PnlSched != null)
            {
                double sx = start.X;
                double sy = start.Y;
                double rowSpacing = 2 * textHeight;
                added.AddRange( CreateHeaders(eg, new Vector3(sx, sy)));
                sy -= rowSpacing;
                added.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(sx, sy), new Vector3(sx + TotalColumnWidth, sy) }));
                // Group tracking starts at 0, so rows in group 0 get no group title. A title and a
                // gray line are inserted each time the group ID changes from one row to the next.
                uint group = 0;

                foreach (BaseDesigner.Grid.RowInfo row in eg.GetAllRows())
                {
                    //case 37595
                    if (BaseDesigner.Information.PanelSchedule.RowIsVB(eg, row.rowIndex)) continue;

                    if (row.groupID != group)
                    {
                        group = row.groupID;
                        BaseDesigner.Grid.GroupInfo gi = eg.GetGroup(row.groupID);
                        if (gi != null)
                        {
                            added.Add(CreateText(gi.name != null ? gi.name : "", new Vector3(sx, sy)));
                            sy -= rowSpacing;
                            added.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(sx, sy), new Vector3(sx + TotalColumnWidth, sy) }, Color.Gray));
                        }
                    }
                    List<Entity> rowDefs = CreateRow(eg, row, new Vector3(sx, sy));
                    added.AddRange(rowDefs);

                    //bump down the space on length of row alone
                    Rectangle rowBnds = new BaseDesigner.Drawing.BlockDefinition(-1, rowDefs.ToArray()).GetBounds();
                    // Row height follows its tallest content plus 10%, but never drops below two
                    // text heights. Wrapped cell text therefore pushes the following rows down.
                    if (rowBnds.Length * 1.1 > rowSpacing)
                        sy -= rowBnds.Length * 1.1;
                    else
                        sy -= rowSpacing;

                    // When the next row is one the loop skips, the row is closed with a black line
                    // of thickness 2 instead of the usual light gray one.
                    if(BaseDesigner.Information.PanelSchedule.RowIsVB(eg, row.rowIndex + 1))
                    {
                        added.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(sx, sy), new Vector3(sx + TotalColumnWidth, sy) }, Color.Black, new LineStyle(2, LineStyle.openGLStyles.SOLID))); 
                    }
                    else
                        added.Add(controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(sx, sy), new Vector3(sx + TotalColumnWidth, sy) }, Color.LightGray));
                }
            }
        }

        /// <summary>
        /// Lays out one row's cells left to right. X advances by the column width even for empty
        /// cells so every cell stays under its header.
        /// </summary>
        protected List<Entity> CreateRow(BaseDesigner.Grid.EGrid eg, BaseDesigner.Grid.RowInfo row, Vector3 start)
        {
            List<Entity> ents = new List<Entity>();

            foreach(BaseDesigner.Grid.ColInfo col in eg.GetAllColumns())
            {
                if (!col.visible) continue;
                string cellText = "";
                
                BaseDesigner.Grid.CellInfo info = eg.GetCell(col.colIndex, row.rowIndex);
                if (info != null)
                {
                    // Pole-dependent columns show text only on rows with a pole number above zero.
                    // All other columns show their text whenever the cell exists.
                    if (!BaseDesigner.Information.PanelSchedule.ColumnIsPoleDependant(eg, col.colIndex) ||
                        BaseDesigner.Information.PanelSchedule.DetermineRowPoleNumber(eg, row.rowIndex) > 0)    //if is not pole dependant, or has a pole number
                    {
                        cellText = info.DisplayedText() != null ? info.DisplayedText() : "";
                    }
                }

                if (cellText != "")
                {
                    // Boolean columns are drawn as a checkbox. The box is ticked only when the
                    // displayed text is exactly "True".
                    if (col.dataType == typeof(bool))
                    {
                        //do square
                        ents.AddRange(CreateCheckbox(cellText == "True", start, ColumnWidths[col.colIndex]));
                    }
                    else
                        ents.Add(CreateText(cellText, start, ColumnWidths[col.colIndex]));
                }
                start.X += ColumnWidths[col.colIndex];
            }
            return ents;
        }

        /// <summary>
        /// Header texts use the same visible-column order and widths as CreateRow, which keeps
        /// headers and cells aligned.
        /// </summary>
        protected List<Entity> CreateHeaders(BaseDesigner.Grid.EGrid eg, Vector3 start)
        {
            List<Entity> row = new List<Entity>();
            foreach (BaseDesigner.Grid.ColInfo col in eg.GetAllColumns())
            {
                if (!col.visible) continue;
                row.Add(CreateText(col.headerText, start, ColumnWidths[col.colIndex]));
                start.X += ColumnWidths[col.colIndex];
            }
            return row;
        }

        /// <summary>
        /// Line breaks are stripped so each field stays on one line. The value starts col1Width to
        /// the right of the label.
        /// </summary>
        protected Text[] CreateText2Col(string col1, string col2, Vector3 location, double col1Width)
        {
            return new Text[]
            {
                CreateText(col1.RemoveLineBreaks(), location),
                CreateText(col2.RemoveLineBreaks(), new Vector3(location.X + col1Width, location.Y))
            };
        }

        /// <summary>
        /// Every schedule text uses Arial at textHeight, is anchored at its bottom-left corner and
        /// is not screen-locked, so it scales with the page.
        /// </summary>
        protected Text CreateText(string msg, Vector3 location, double width = 0.0)
        {
            Text retval = controller.data.EntMgr.CreateText(location, msg);
            retval.Font = new Font("Arial", textHeight);
            retval.IsScreenLocked = false;
            retval.HorizontalAlignment = Text.HAlign.Left;
            retval.VerticalAlignment = Text.VAlign.Bottom;
            retval.Width = width;
            return retval;
        }

        /// <summary>
        /// Draws a 0.2-unit square whose center is 0.14 right of the cell origin and one text
        /// height below it. A three-point tick is added inside when value is true. These offsets
        /// are fixed and do not scale with textHeight.
        /// </summary>
        protected List<Entity> CreateCheckbox(bool value, Vector3 location, double colWidth)
        {
            List<Entity> ents = new List<Entity>();
           
            Vector3 center = new Vector3(location.X + .1 + .04, location.Y - TextHeight, location.Z);

            Polyline cball = controller.data.EntMgr.CreateLine(new Vector3[] {new Vector3(center.X - .1, center.Y - .1, location.Z),
                                                                  new Vector3(center.X + .1, center.Y - .1, location.Z),
                                                                  new Vector3(center.X + .1, center.Y + .1, location.Z),
                                                                  new Vector3(center.X - .1, center.Y + .1, location.Z),
                                                                  new Vector3(center.X - .1, center.Y - .1, location.Z)});
            ents.Add(cball);

            if (value)
            {
                Polyline check = controller.data.EntMgr.CreateLine(new Vector3[] {new Vector3(center.X - .1 + .01, center.Y - .01, location.Z),
                                                                        new Vector3(center.X - .01, center.Y - .1 + .01, location.Z),
                                                                        new Vector3(center.X + .1 - .01, center.Y + .1 - .01, location.Z)},
                                                                        null,
                                                                        new LineStyle(3));
                ents.Add(check);
            }
            return ents;
        }

        #region GrabEditInterface
        /// <summary>
        /// Corners 0 and 3 are on the left edge, and dragging them moves X while the right edge
        /// stays fixed. The other corners change only the width. cornersLen is the difference
        /// between Width and the span of the selected corners. Example: Width 5.25 with corners at
        /// x = 1 and 6 gives cornersLen 0.25. Dragging the right corner to 7 then gives a new Width
        /// of 7 + 0.25 - 1 = 6.25.
        /// </summary>
        public bool CornerDragged(PageItemEdit command, MouseEventArgs e, OpenGLDesigner.OpenGLDesigner OGdesigner)
        {
            BaseDesigner.Drawing.Vector3 mloc = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
            bool isfirst = command.selectedCorner == 0 || command.selectedCorner == 3;
            double newWidth=0, newX = X;
            double cornersLen = Width - (command.Corners[1].X - command.Corners[0].X);
            if (isfirst)
            {
                newWidth = (command.Corners[1].X + cornersLen) - mloc.X;
                newX = mloc.X;
            }
            else
            {
                newWidth = (mloc.X + cornersLen) - command.Corners[0].X;  
            }

            // The width is clamped to MinWidth. For a left drag, X is recomputed so the right edge
            // does not move. Dragging the left corner to 5 in the example yields 1.25, which is
            // clamped to 5.25 with X back at 1, so nothing changes and false is returned.
            if (newWidth < MinWidth())
            {
                if (isfirst)
                    newX = (command.Corners[1].X + cornersLen) - MinWidth();

                newWidth = MinWidth();
            }

            if (newWidth != Width)
            {
                Width = newWidth;
                if (isfirst)
                {
                    double dx = (newX -X);
                    X = newX;
                    // The block instance is shifted by the same dx so the drawing follows the new
                    // X before the next rebuild.
                    if (BlockInstance != null)
                        ((Shape)BlockInstance).Basepoint = new Vector3((((Shape)BlockInstance).Basepoint.X + dx), ((Shape)BlockInstance).Basepoint.Y, ((Shape)BlockInstance).Basepoint.Z);

                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Forty-two text heights, the same default width the constructor sets.
        /// </summary>
        public double MinWidth()
        {
            return 42 * Convert.ToDouble(TextHeight);
        }

        /// <summary>
        /// Performs the same full rebuild as Update, since the layout depends on Width throughout.
        /// </summary>
        public void QuickUpdate() {  Update(); }
        #endregion
    }
}
