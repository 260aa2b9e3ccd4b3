/*
 * Places a chosen layout drawing onto a print page as a LayoutDrawingPageItem, sized by a
 * two-corner drag. Start reads the drawing id from OptionalParameter, which measures the bounds of
 * the drawing's visible entities and builds a table of snap widths. Each mouse move or key event
 * then redraws an OpenGL preview rectangle anchored at the first corner. The rectangle is either
 * snapped to a preset scale (architectural in imperial projects, a 1:N ratio in metric ones) or,
 * while Shift alone is held, stretched freely to the cursor and labelled not to scale. Each
 * preview caches its lower-left corner, scale and scale text in fields. Execute, reached here on a
 * right-button release, hands those cached values to CreateLayoutPageItem once both corner steps
 * are complete, then adds the item's draw data to the scene between undo and redo snapshots.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.ControlsDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    #region Place Drawing

    /// <summary>
    /// This command places a layout drawing on to the page at a chosen scale.  It can then be scaled in the UI.
    /// </summary>
    [DisplayName("Place Drawing")]
    public class PlaceDrawing : basePrintCommand
    {
        #region Fields & Variables
        /// <summary>
        /// The first basepoint defined by the user
        /// </summary>
        protected BasepointStep pt1;
        /// <summary>
        /// The second basepoint defined by the user
        /// </summary>
        protected BasepointStep pt2;

        /// <summary>
        /// The ID of the drawing we are placing on the page layout
        /// </summary>
        private int layoutID;

        /// <summary>
        /// If true the device colors on the drawing will be converted to black ink.
        /// </summary>
        private bool convertToBlack;

        /// <summary>
        /// Last cursor pixel position from HandleMouseMove; UpdatePreview reuses it, so key events
        /// and property changes redraw the preview at the same spot without a mouse move.
        /// </summary>
        private int lastMouseX, lastMouseY;
        /// <summary>
        /// Minimum X and Y of the last preview rectangle, i.e. its lower-left corner; Execute
        /// passes these as the placement point.
        /// </summary>
        private double lastX, lastY;
        /// <summary>
        /// Scale picked by the last preview; its meaning depends on the branch: the dragged width
        /// over the block width with Shift, the architectural decimal over ScaleFrom in imperial,
        /// or the ratio denominator (100 for 1:100) in metric. CreateLayoutPageItem reads it the
        /// same way.
        /// </summary>
        private double lastScale;
        /// <summary>
        /// Snap label of the last imperial preview; set to null in Shift mode so
        /// CreateLayoutPageItem skips the architectural parse.
        /// </summary>
        private string lastStringScale;
        /// <summary>
        /// Feet on the right-hand side of an architectural scale; the setter keeps it positive,
        /// which keeps the division by ScaleFrom in the imperial preview nonzero.
        /// </summary>
        private int _ScaleFrom = 1;
        /// <summary>
        /// True after a Shift-held preview, or after CreateLayoutPageItem fails to parse the
        /// architectural scale; it makes the page item take the free scale with useScale off.
        /// </summary>
        private bool NotToScale;

        /// <summary>
        /// Contains the corner snap values for the drawing the user is trying to place.
        /// Value is width:height ratio
        /// </summary>
        private Dictionary<double, string> CornerDragSnapValues;

        /// <summary>
        /// A value of -1 marks the size as not measured yet; GetBlockDimensions writes 0 or the
        /// real bounds, so the lazy "&lt; 0" checks measure only once per drawing.
        /// </summary>
        private double blockWidth = -1, blockHeight = -1;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new Place Drawing Command and adds it to the designer
        /// </summary>
        /// <param name="designer">reference to the designer we are executing with</param>
        /// <remarks>the steps for placing the drawing are generated here</remarks>
        public PlaceDrawing(PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = 4;
            _name = "PlaceDrawing";
            _shortcutKey = "pd";

            // Must be set before DefineSteps, because the step prompts are formatted from
            // StatusBarName.
            this.StatusBarName = "PLACE DRAWING";

            DefineSteps();
            convertToBlack = false;
        }
        #endregion

        #region Properties
        [Browsable(false)]
        [DisplayName("Layout")]
        [Description("Select Drawing")]
        public int LayoutID
        {
            get { return layoutID; }
            set
            {
                // Changing the drawing invalidates both the measured bounds and the snap table,
                // since both are computed from layoutID.
                layoutID = value;
                GetBlockDimensions();
                GetSnapValues();                
            }
        }

        [Browsable(true)]
        [DisplayName("Grayscale")]
        [Description("Convert all line color to grayscale")]
        public bool ConvertToBlack
        {
            get { return convertToBlack; }
            set
            {
                // Grayscale is applied only when the page item is created; the redraw just
                // refreshes the preview.
                convertToBlack = value;
                UpdatePreview();
            }
        }

        [Browsable(true)]
        [DisplayName("From Scale")]
        [Description("Number of feet to scale from")]
        public int ScaleFrom
        {
            get { return _ScaleFrom; }
            set
            {
                // Zero or negative values are ignored silently. The snap table is rebuilt because
                // CalculateCornerDragSnapValues takes _ScaleFrom.
                if (value > 0)
                {
                    _ScaleFrom = value;
                    GetSnapValues();
                    UpdatePreview();
                }
            }
        }
        #endregion

        /// <summary>
        /// Handle the steps the user needs to go through to operate the place drawing command
        /// </summary>
        /// <remarks>
        /// This is called from the command to setup all the steps
        /// </remarks>
        private void DefineSteps()
        {
            // pt1 anchors the preview; pt2's location does not size the item, because Execute only
            // checks pt2.Complete and uses the values cached by the last preview.
            pt1 = new BasepointStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.properties, string.Format("{0} - Left-click first corner", StatusBarName), "GetBasepoint");
            pt2 = new BasepointStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.properties, string.Format("{0} - Left-click second corner", StatusBarName), "GetBasepoint");

            // Start begins steps[stepID], so the list order sets the prompt order.
            this.steps = new List<BaseDesigner.Commands.OperationStep>
            {
                pt1,
                pt2
            };
        }

        /// <summary>
        /// Nothing happens between steps; all preview state is refreshed by the mouse and key
        /// handlers instead.
        /// </summary>
        protected override void StepCompleted()
        {
        }


        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-button release finishes the command with whatever corners are complete;
            // Execute reports a cancel when either is missing, and the base handler still sees the
            // event.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                Execute();
            }


            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // The position is cached before redrawing so later redraws triggered by keys use the
            // same point.
            this.lastMouseX = e.X;
            this.lastMouseY = e.Y;
            UpdatePreview();

            return true;
        }

        #region Preview Functions

        /// <summary>
        /// Rebuilds the whole preview from the cached mouse position. Before the first corner it
        /// only shows pick feedback and a prompt; afterwards it draws a sized rectangle with a red
        /// scale label and stores lastX, lastY, lastScale and lastStringScale for Execute.
        /// </summary>
        private void UpdatePreview()
        {
            OGdesigner.PreviewStart();

            // Converts the cursor from pixels to page coordinates, which all the rectangle math
            // below uses.
            Vector3 p = OGdesigner.ConvertPixelLocTo3D(this.lastMouseX, this.lastMouseY);

            IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData pickData = OGdesigner.PickGetPointData(this.lastMouseX, this.lastMouseY);
            base.PickPointDisplay(pickData);


            // The drawing is measured lazily if it has not been measured since construction.
            if (blockWidth < 0 || blockHeight < 0)
            {
                GetBlockDimensions();
            }

            // Direction of the cursor from the first corner; it decides which way the rectangle
            // grows and is only used once pt1 is complete.
            bool left = (p.X <= this.pt1.Location.X);
            bool up = (p.Y >= this.pt1.Location.Y);

            // Only the horizontal distance sets the size; height follows the block's aspect ratio.
            // For example, pt1.X = 2 with the cursor at X = 5 or at X = -1 both give dWidth = 3.
            double dWidth = 0;

            if (left)
            {
                dWidth = (this.pt1.Location.X - p.X);
            }
            else
            {
                dWidth = (p.X - this.pt1.Location.X);
            }

            if(pt1.Complete)
            {
                // Exact equality means Shift alone; Shift together with Ctrl falls through to
                // snapping. HandleKeyDown and HandleKeyUp redraw, so pressing Shift switches mode
                // without moving the mouse.
                if(Control.ModifierKeys == Keys.Shift)
                {
                    NotToScale = true;
                    lastStringScale = null;

                    // A zero block width is replaced by 1 to avoid division by zero. For example,
                    // a 40-wide, 30-tall block dragged 8 wide gives scale 0.2 and height 6.
                    lastScale = dWidth / (this.blockWidth <= 0 ? 1 : this.blockWidth);
                    double dHeight = this.blockHeight * lastScale;

                    // A closed five-point outline that starts and ends at pt1; the width reaches
                    // the cursor's X and the height goes up or down according to `up`.
                    List<Vector3> p2 = new List<Vector3>()
                    {
                        pt1.Location, 
                        new Vector3(p.X, pt1.Location.Y, 0), 
                        new Vector3(p.X, pt1.Location.Y + (up ? dHeight : -dHeight), 0),
                        new Vector3(pt1.Location.X, pt1.Location.Y + (up ? dHeight : -dHeight), 0),
                        pt1.Location
                    };

                    Polyline polyline = new Polyline(OGdesigner.PreviewId(), p2.ToArray())
                    {
                        Color = this.previewColor
                    };
                    OGdesigner.PreviewAdd(polyline);

                    // Starts from int.MaxValue and keeps the smallest coordinates. For pt1
                    // (10,10), cursor X 4 and height 3 going up, the corners give lastX = 4 and
                    // lastY = 10.
                    lastX = int.MaxValue; lastY = int.MaxValue;
                    foreach (Vector3 point in p2)
                    {
                        if (point.X < lastX)
                        {
                            lastX = point.X;
                        }
                        if (point.Y < lastY)
                        {
                            lastY = point.Y;
                        }
                    }

                    string toScale = "Not To Scale";
                    Text ts = new Text(OGdesigner.PreviewId(), toScale)
                    {
                        Basepoint = new Vector3(lastX + (dWidth / 2), lastY + (dHeight / 2), 0),
                        HorizontalAlignment = Text.HAlign.Center,
                        VerticalAlignment = Text.VAlign.Center
                    };
                    // The font scales with the drag width (1/15 of it) and is clamped to 0.01,
                    // because System.Drawing.Font rejects a size of zero, which a zero-width drag
                    // would produce.
                    ts.Font = new System.Drawing.Font(ts.Font.FontFamily.Name, Math.Max(0.01f, (float)dWidth / 15.0f));
                    ts.Color = Color.Red;

                    OGdesigner.PreviewAdd(ts);
                }
                else
                {
                    // Snapped mode: the rectangle size comes from a preset scale, not from the
                    // cursor.
                    NotToScale = false;

                    if(this.CornerDragSnapValues == null)
                    {
                        GetSnapValues();
                    }

                    // With no snap values (no entity manager or no visible entities), only the
                    // status line is updated; the method returns before adding a rectangle or
                    // calling Draw.
                    if (this.CornerDragSnapValues.Count < 1)
                    {
                        RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.properties, string.Format("{1} - Left-click second corner - Displacement: {0:N2}", (p - this.pt1.Location), StatusBarName));
                        return;
                    }


                    if (IXRARIX.Project.Project.Instance.Units.IsImperial)
                    {
                        // Keys are sorted ascending, and the loop keeps the largest key not above
                        // dWidth, falling back to the smallest. For keys 2, 4 and 8: dWidth 5
                        // picks 4, and dWidth 1 picks 2.
                        List<double> keys = this.CornerDragSnapValues.Keys.ToList();
                        keys.Sort();

                        double key = keys[0];
                        for (int i = 1; i < keys.Count; i++)
                        {
                            if (dWidth < keys[i])
                            {
                                break;
                            }

                            key = keys[i];
                        }

                        int ArchNum = -1, ArchDenom = -1;
                        lastStringScale = this.CornerDragSnapValues[key];
                        // The parsed architectural value is divided by ScaleFrom; for example, if
                        // the parse returns 0.25 and ScaleFrom is 2, lastScale is 0.125.
                        lastScale = BaseDrawingItem.ParseArchScale(this.CornerDragSnapValues[key], out ArchNum, out ArchDenom) / this.ScaleFrom;

                        // If the snap string does not parse to a positive numerator, no rectangle
                        // is added, but Draw and the status update below still run.
                        if (ArchNum > 0)
                        {
                            // The snapped size is the block size times the scale, so the rectangle
                            // may stop short of or past the cursor; `left` and `up` only choose
                            // the direction.
                            double dW = this.blockWidth * lastScale;
                            double dH = this.blockHeight * lastScale;

                            List<Vector3> p2 = new List<Vector3>()
                            { 
                                pt1.Location, 
                                new Vector3((left ? pt1.Location.X - dW : pt1.Location.X + dW), pt1.Location.Y, 0),
                                new Vector3((left ? pt1.Location.X - dW : pt1.Location.X + dW), pt1.Location.Y + (up ? dH : -dH), 0),
                                new Vector3(pt1.Location.X, pt1.Location.Y + (up ? dH : -dH), 0),
                                pt1.Location
                            };



                            Polyline polyline = new Polyline(OGdesigner.PreviewId(), p2.ToArray())
                            {
                                Color = this.previewColor
                            };
                            OGdesigner.PreviewAdd(polyline);

                            lastX = int.MaxValue; lastY = int.MaxValue;
                            foreach (Vector3 point in p2)
                            {
                                if (point.X < lastX)
                                {
                                    lastX = point.X;
                                }
                                if (point.Y < lastY)
                                {
                                    lastY = point.Y;
                                }
                            }

                            // The label is the snap string with an inch mark, then "=", then
                            // ScaleFrom with a foot mark.
                            string toScale = string.Format("{0}\" = {1}'", this.lastStringScale, this.ScaleFrom);
                            Text ts = new Text(OGdesigner.PreviewId(), toScale)
                            {
                                Basepoint = new Vector3(lastX + (dW / 2), lastY + (dH / 2), 0),
                                HorizontalAlignment = Text.HAlign.Center,
                                VerticalAlignment = Text.VAlign.Center
                            };
                            ts.Font = new System.Drawing.Font(ts.Font.FontFamily.Name, (float)dW / 15.0f);
                            ts.Color = Color.Red;

                            OGdesigner.PreviewAdd(ts);
                        }
                    }
                    else
                    {
                        List<double> keys = this.CornerDragSnapValues.Keys.ToList();
                        // The keys are reversed from the dictionary's enumeration order rather
                        // than sorted. The pick loop below treats them as ascending, so this
                        // assumes CalculateCornerDragSnapValues inserts them in descending order.
                        keys.Reverse();

                        double key = keys[0];
                        for (int i = 1; i < keys.Count; i++)
                        {
                            if (dWidth < keys[i])
                            {
                                break;
                            }

                            key = keys[i];
                        }

                        // The snap value is the ratio denominator, parsed with the current
                        // culture's number format; a value of 100 means 1:100.
                        lastScale = double.Parse(this.CornerDragSnapValues[key]);

                        // The size is the block size divided by the ratio, then converted from
                        // layout units to page units. For example, a block 5000 wide at 1:100
                        // gives 50 layout units times the conversion factor.
                        double dW = this.blockWidth * (1.0 / lastScale) * BaseDesigner.Project.Units.ConvertTo(1, Project.Project.Instance.Units.LayoutUnits, Project.Project.Instance.Units.PageUnits);
                        double dH = this.blockHeight * (1.0 / lastScale) * BaseDesigner.Project.Units.ConvertTo(1, Project.Project.Instance.Units.LayoutUnits, Project.Project.Instance.Units.PageUnits);

                        List<Vector3> p2 = new List<Vector3>()
                        { 
                            pt1.Location, 
                            new Vector3((left ? pt1.Location.X - dW : pt1.Location.X + dW), pt1.Location.Y, 0),
                            new Vector3((left ? pt1.Location.X - dW : pt1.Location.X + dW), pt1.Location.Y + (up ? dH : -dH), 0),
                            new Vector3(pt1.Location.X, pt1.Location.Y + (up ? dH : -dH), 0),
                            pt1.Location
                        };



                        Polyline polyline = new Polyline(OGdesigner.PreviewId(), p2.ToArray())
                        {
                            Color = this.previewColor
                        };
                        OGdesigner.PreviewAdd(polyline);

                        lastX = int.MaxValue; lastY = int.MaxValue;
                        foreach (Vector3 point in p2)
                        {
                            if (point.X < lastX)
                            {
                                lastX = point.X;
                            }
                            if (point.Y < lastY)
                            {
                                lastY = point.Y;
                            }
                        }

                        // The label shows the ratio, such as "1 : 100".
                        string toScale = string.Format("1 : {0}", lastScale);
                        Text ts = new Text(OGdesigner.PreviewId(), toScale)
                        {
                            Basepoint = new Vector3(lastX + (dW / 2), lastY + (dH / 2), 0),
                            HorizontalAlignment = Text.HAlign.Center,
                            VerticalAlignment = Text.VAlign.Center
                        };
                        ts.Font = new System.Drawing.Font(ts.Font.FontFamily.Name, (float)dW / 15.0f);
                        ts.Color = Color.Red;

                        OGdesigner.PreviewAdd(ts);
                    }
                }
                // Both modes end here with a redraw and a status line that shows the displacement
                // from the first corner.
                OGdesigner.Draw();
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.properties, string.Format("{1} - Left-click second corner, hold shift to not use set scale values - Displacement: {0:N2}", (p - pt1.Location), StatusBarName));
            }
            else
            {
                // Before the first corner, only the pick feedback is drawn and the user is
                // prompted for a corner.
                OGdesigner.Draw();
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.properties, string.Format("{0} - Left-click a corner", StatusBarName));
            }
        }

        #endregion

        #region Drawing Creation

        /// <summary>
        /// Builds a page item for layoutID at (X, Y), copies the drawing's display settings onto
        /// it, resolves its Scale from the mode, adds it to the page's item list and returns its
        /// draw data. It returns null for a nonpositive scale or a missing entity manager.
        /// </summary>
        private IXRARIX.BaseDesigner.Drawing.Entity[] CreateLayoutPageItem(double X, double Y, double scale, string toScale = null, string fromScale = null)
        {
            // If Execute runs before any sized preview, lastScale is still 0, so nothing is
            // created.
            if (scale <= 0)
            {
                return null;
            }

            if (blockWidth < 0 || blockHeight < 0)
            {
                GetBlockDimensions();
            }

            EntityManager mgr = Project.Project.Instance.GetDrawingEntities(layoutID);
            if (mgr != null)
            {

                LayoutDrawingPageItem pageItem = new LayoutDrawingPageItem(this.PrintDesigner.PageItems)
                {
                    DrawingID = this.layoutID,
                    LayerMgr = mgr.Layers
                };
                // The label is set before the grayscale recolouring and the display flags are
                // applied.
                pageItem.SetLabel();
                if (this.convertToBlack)
                {
                    pageItem.GrayscaleOverride = true;
                    pageItem.LayerMgr.SetLayerColorsForGrayScalePrint(null);
                }

                // The overlay settings are copied from the drawing's entity manager so the placed
                // item shows the same labels, product IDs and coverage.
                pageItem.ProductIDs = mgr.ShowPID;
                if (mgr.SensorPatternMgr.PatternsVisible)
                {
                    pageItem.CoverageBeams = mgr.SensorPatternMgr.UseBeams;
                    pageItem.CoverageRings = mgr.SensorPatternMgr.UseRings;

                    // If patterns are visible but neither beams nor rings is selected, both are
                    // enabled.
                    if (!pageItem.CoverageBeams && !pageItem.CoverageRings)
                    {
                        pageItem.CoverageBeams = pageItem.CoverageRings = true;//default to true for both when they are turned on but don't have them in the process of being turned on/off
                    }
                }
                pageItem.WireLabels = mgr.WireLengthLabels.ShowWireLabels;
                pageItem.RoomLabels = mgr.RoomLabels.ShowRoomNames;
                pageItem.ShowNPS = mgr.ShowNPS;
                pageItem.ShowLuminaireWattage = mgr.ShowLuminaireWattage;

                double scaleToUse = scale;

                if (Project.Project.Instance.Units.IsImperial)
                {
                    // Only imperial snapped placements reach the architectural parse; a null
                    // toScale from Shift mode skips it and leaves NotToScale set.
                    if (toScale != null && fromScale != null)
                    {
                        int ArchNum = 0;
                        int ArchDenom = 0;
                        BaseDrawingItem.ParseArchScale(toScale, out ArchNum, out ArchDenom);
                        int ScaleFrom = 0;

                        if (ArchNum > 0 && int.TryParse(fromScale, out ScaleFrom))
                        {
                            pageItem.useScale = true;
                            pageItem.ArchNum = ArchNum;
                            pageItem.ArchDenom = ArchDenom;
                            pageItem.ScaleFromValue = ScaleFrom;
                            // The scale is recomputed from the parsed numerator and denominator
                            // rather than taken from the incoming value. The item also keeps the
                            // raw numerator, denominator and feet.
                            scaleToUse = BaseDrawingItem.DecimalFromArch(ArchNum, ArchDenom) / ScaleFrom;//base this on whatever block width/height were set to.
                            pageItem.Scale = scaleToUse;
                        }
                        else
                        {
                            // An unparseable scale string or feet value downgrades the item to a
                            // free-scale placement using the incoming scale.
                            this.NotToScale = true;
                        }
                    }
                }
                else
                {
                    pageItem.useScale = !this.NotToScale;
                    // The metric ratio is inverted, so 100 becomes Scale 0.01; the Shift case
                    // overwrites this below.
                    pageItem.Scale = 1.0 / scale;
                }

                if (this.NotToScale)
                {
                    pageItem.useScale = !this.NotToScale;
                    if (Project.Project.Instance.Units.IsImperial)
                    {
                        pageItem.Scale = scale;
                    }
                    else
                    {
                        // The free metric scale already includes the page-unit conversion, so it
                        // is divided out. That puts Scale in the same form as 1/ratio, where the
                        // preview multiplied by the conversion factor.
                        pageItem.Scale = scale / BaseDesigner.Project.Units.ConvertTo(1, Project.Project.Instance.Units.LayoutUnits, Project.Project.Instance.Units.PageUnits);
                    }
                }

                BaseDesigner.Drawing.Entity[] ents = mgr.GetAllVisibileEnts(null);
                if (ents != null && ents.Length > 0)
                {
                    // The bounds basepoint of the visible entities is scaled like the drawing. It
                    // is then subtracted so the drawing's extent, not its origin, lines up with
                    // the placement point.
                    Vector3 xLocation = (new BlockDefinition(0, ents)).GetBounds(false).Basepoint;
                    xLocation *= pageItem.Scale;

                    // The scaled sizes are converted to inches, with the second argument true for
                    // metric projects, so they can be combined with the inch-based offsets below.
                    double BlockWidth = Project.Project.Instance.Units.ConvertToInches(this.blockWidth * pageItem.Scale, !Project.Project.Instance.Units.IsImperial);
                    double BlockHeight = Project.Project.Instance.Units.ConvertToInches(this.blockHeight * pageItem.Scale, !Project.Project.Instance.Units.IsImperial);

                    // For example, X = 2 with a scaled width of 6 inches gives offset.X = 5; a
                    // scaled basepoint X of 1 then gives item X = 4.
                    Vector3 offset = new Vector3(X + (BlockWidth / 2), Y + (BlockHeight / 2), 0);

                    pageItem.X = -Project.Project.Instance.Units.ConvertToInches(xLocation.X, !Project.Project.Instance.Units.IsImperial) + offset.X;
                    pageItem.Y = -Project.Project.Instance.Units.ConvertToInches(xLocation.Y, !Project.Project.Instance.Units.IsImperial) + offset.Y;
                }
                else
                {
                    // With no visible entities there are no bounds to offset, so the raw placement
                    // point is used.
                    pageItem.X = X;
                    pageItem.Y = Y;
                }

                // The bounds span from the placement point by the block size times Scale, without
                // the inch conversion used for X and Y.
                pageItem.BoundsPt1 = new BaseDesigner.Drawing.Vector3(X, Y, 0);
                pageItem.BoundsPt2 = new BaseDesigner.Drawing.Vector3(X + (this.blockWidth * pageItem.Scale), Y + (this.blockHeight * pageItem.Scale), 0);

                // The item is added to the list before Update, and the returned draw data is what
                // Execute puts into the scene.
                this.PrintDesigner.PageItems.ItemList.Add(pageItem);
                pageItem.Update();
                return pageItem.DrawData;
            }

            return null;
        }

        /// <summary>
        /// Returns the entry of values closest to scale, keeping the first one on ties. It returns
        /// scale itself when values is empty; for example, 7 against {4, 8, 16} gives 8.
        /// </summary>
        private int GetNearestInt(int scale, int[] values)
        {
            int lastArch = int.MaxValue;
            int nearest = scale;
            foreach (int value in values)
            {
                if (Math.Abs(scale - value) < lastArch)
                {
                    lastArch = Math.Abs(scale - value);
                    nearest = value;
                }
            }

            return nearest;
        }

        private void DetermineAutoScale(BaseDesigner.BaseDesigner drawing)
        {
            //Determine the size of the block

            BaseDesigner.Drawing.Entity[] visible = drawing.EntManager.GetAllVisibileEnts(null);

            BaseDesigner.Drawing.Rectangle block = (new BaseDesigner.Drawing.BlockDefinition(0, visible)).GetBounds(false);
            double blockWidth = block.Width;
            double blockLength = block.Length;
            BaseDesigner.Drawing.Vector3 blockDimensions = new BaseDesigner.Drawing.Vector3(block.Basepoint.X, block.Basepoint.Y, 0);

            //Determine the Mouse location

            double mx = Math.Abs(pt1.Location.X - pt2.Location.X);
            double my = Math.Abs(pt1.Location.Y - pt2.Location.Y);

            //Determine a scale value

            double scaleX = mx / blockWidth;
            double scaleY = my / blockLength;
            // The smaller of the two ratios keeps the block inside both dimensions; corners 10
            // wide and 4 tall over a 20 by 4 block give 0.5 and 1, so 0.5.
            double newScale = Math.Min(scaleX, scaleY);


            //scale the location by the scaling value
            BaseDesigner.Drawing.Vector3 dimensionScaled = blockDimensions * newScale;
        }
        private void GetSnapValues()
        {
            // get scale factored block of print block print elements for showing scale
            EntityManager mgr = Project.Project.Instance.GetDrawingEntities(layoutID);
            // An empty dictionary rather than null lets UpdatePreview distinguish "no snaps" from
            // "not built yet".
            if (mgr == null)
            {
                CornerDragSnapValues = new Dictionary<double, string>();
                return;
            }

            BaseDesigner.Drawing.Entity[] ents = mgr.GetAllVisibileEnts(null);
            if (ents == null || ents.Length == 0)
            {
                CornerDragSnapValues = new Dictionary<double, string>();
                return;
            }
            else
            {
                BlockDefinition def = new BlockDefinition(0, ents);
                // The snap table is built from a block of the visible entities and the current
                // _ScaleFrom; its keys are compared against drag widths in UpdatePreview.
                this.CornerDragSnapValues = LayoutDrawingPageItem.CalculateCornerDragSnapValues(this._ScaleFrom, def, 1, null);
            }
        }

        private void GetBlockDimensions()
        {
            // Resetting to 0 first means a missing manager or an empty drawing leaves 0 rather
            // than -1, so the lazy checks do not keep re-measuring.
            this.blockWidth = 0;
            this.blockHeight = 0;

            EntityManager mgr = Project.Project.Instance.GetDrawingEntities(layoutID);
            if (mgr == null)
            {
                return;
            }

            BaseDesigner.Drawing.Entity[] ents = mgr.GetAllVisibileEnts(null);
            if (ents == null || ents.Length == 0)
            {
                return;
            }
            else
            {
                BaseDesigner.Drawing.Rectangle rect = (new BaseDesigner.Drawing.BlockDefinition(0, ents)).GetBounds(false);
                // The bounds rectangle's Length is used as the drawing's height.
                this.blockWidth = rect.Width;
                this.blockHeight = rect.Length;
            }
        }

        #endregion

        #region Event handling

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            bool b = base.HandleKeyDown(e);

            // Redrawing after the base handler makes pressing or releasing Shift switch the
            // preview mode immediately at the last mouse position.
            UpdatePreview();

            return b;
        }

        public override bool HandleKeyUp(KeyEventArgs e)
        {
            bool b = base.HandleKeyUp(e);

            UpdatePreview();

            return b;
        }

        #endregion

        #region Command functions

        public override void Start()
        {
            int id = 0;
            // OptionalParameter must hold the drawing id. Setting LayoutID also measures the
            // drawing and builds the snap table before the checks below.
            if(int.TryParse(this.OptionalParameter, out id))
            {
                this.LayoutID = id;
                EntityManager mgr = Project.Project.Instance.GetDrawingEntities(this.layoutID);
                if (mgr == null)
                {
                    // Each failure path shows a notification and cancels before any step begins.
                    designer.UI.ShowNotificationBar("Cannot place drawing, failed to get entities.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime);
                    this.Cancel();
                    return;
                }
                else
                {
                    BaseDesigner.Drawing.Entity[] ents = mgr.GetAllVisibileEnts(null);
                    if (ents == null || ents.Length == 0)
                    {
                        designer.UI.ShowNotificationBar("Cannot place drawing, no visible entities on the drawing.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime);
                        this.Cancel();

                        return;
                    }
                }
            }
            else
            {
                designer.UI.ShowNotificationBar("Cannot place drawing, invalid id.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime);
                this.Cancel();

                return;
            }

            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Begin, string.Format("{0} - Command Started", StatusBarName));
            // The first step only begins once the drawing has been validated.
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override bool Execute()
        {
            // The preview is ended first, so the canceled path also clears the rectangle.
            OGdesigner.PreviewEnd();

            if (pt1.Complete && pt2.Complete)
            {
                // These are in this order to create the correct undo action stack for now 

                undoRedo.CreateUndo(null);

                // The placement uses the values cached by the last preview rather than pt2's
                // location. ScaleFrom is passed as text and parsed again in CreateLayoutPageItem.
                Entity[] ents = this.CreateLayoutPageItem(this.lastX, this.lastY, this.lastScale, this.lastStringScale, this.ScaleFrom.ToString());

                // A null result (nonpositive scale or no manager) skips the scene add and the redo
                // and undo items, but still reports the command as finished.
                if (ents != null)
                {
                    this.selectedEntities.Clear();

                    OGdesigner.SceneAdd(ents, true);

                    undoRedo.CreateRedo(null);
                    CreateUndoItem();
                }
                
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.End, string.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                // A missing corner ends the command as canceled without creating anything.
                RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.End, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();
            // True is returned in every case, including when nothing was placed.
            return true;
        }

        public override void Cancel()
        {
            // Cancelling only reports the end, removes the preview and redraws; no page item or
            // undo entry is created.
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.End, string.Format("{0} - Command Canceled", StatusBarName));
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
        }
        #endregion
    }
    #endregion
}
