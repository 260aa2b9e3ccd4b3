/*
 * Implements an interactive designer command that chains selected products with wires in
 * nearest-neighbour order, keeping existing wired runs intact. The user picks products,
 * right-clicks, optionally picks a start product, then can add jump overrides before finishing
 * with a right-click, Enter or Space. StepCompleted and HandleMouseUp move between the steps and
 * edit the shared state (finalSelection, UserStartOverride, UserJumpOverride, UserCutOffProducts).
 * OrderPreSelectByClosest turns that state into an ordered list, and Updatepreview draws numbered
 * labels and arced wires for it. Execute recomputes the same order and asks SmartConnect to
 * connect each consecutive pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.EntityManager;
using static IXRARIX.OpenGLDesigner.Commands.ConnectProduct2;


namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Command shown as "Auto-connect". It runs a fixed six-step sequence; the step fields below
    /// are compared by reference to decide what a click means.
    /// </summary>
    [System.ComponentModel.DisplayName("Auto-connect")]
    public class ConnectNearestNeighbor : baseOpenGLCommand
    {
        #region Members
        /// <summary>
        /// Selection/repeat step pairs in the order they are placed in the steps list; index 3
        /// (RepeatStartProductStep) is checked through steps[3].Complete before the command may
        /// leave the start-product step.
        /// </summary>
        SelectionStep ProductsStep;
        RepeatStep RepeatProductStep;
        SelectionStep StartProductStep;
        RepeatStep RepeatStartProductStep;
        SelectionStep EditStartStep;
        RepeatStep RepeatEditStart;

        /// <summary>
        /// Backing field for wireType; DetermineWireLayer reads its Label, so it must be set before
        /// any preview is drawn.
        /// </summary>
        private Product _wiretype;
        /// <summary>
        /// Layer ID chosen by DetermineWireLayer and given to every spline CreateSpline builds.
        /// </summary>
        private int wireLayer;
        /// <summary>
        /// Maps a product to the product that must follow it in the order. A null value marks an
        /// override whose source has been picked but whose target has not.
        /// </summary>
        private Dictionary<ProductInsert, ProductInsert> UserJumpOverride = new Dictionary<ProductInsert, ProductInsert>();
        /// <summary>
        /// True between the first pick of an override (its source) and the acceptance of its target
        /// in EditStartStep.
        /// </summary>
        private bool overrideStartSelected;
        /// <summary>
        /// Products left unordered when OrderPreSelectByClosest stopped early; reset to null at
        /// each ordering, and the only products accepted as override targets.
        /// </summary>
        private List<ProductInsert> UserCutOffProducts = null;
        /// <summary>
        /// Start product the user picked; OrderPreSelectByClosest ignores it if it is not in the
        /// list or if ForceStart finds a start.
        /// </summary>
        private ProductInsert UserStartOverride = null;

        /// <summary>
        /// Consecutive pairs that need a new wire, rebuilt by each Updatepreview call.
        /// </summary>
        List<CustomSpline> WireHints = new List<CustomSpline>();
        /// <summary>
        /// Snapshot of the products chosen in the first step, taken on the right-click that leaves
        /// ProductsStep; later steps order only these.
        /// </summary>
        List<ProductInsert> finalSelection = null;
        /// <summary>
        /// Collects every product passed through Updatepreview.
        /// </summary>
        HashSet<ProductInsert> usedInsertsEndPoints = new HashSet<ProductInsert>();
        /// <summary>
        /// Stays false while the wire layer already exists, because DetermineWireLayer returns true
        /// only when it creates one; DetermineWireLayer therefore runs again on later previews
        /// until a call creates the layer.
        /// </summary>
        private bool LayerAdded;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// Sets the command identity and shortcut, builds the steps, and seeds the preview colour,
        /// line style and arc settings from user settings.
        /// </summary>
        public ConnectNearestNeighbor(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 1;
            _name = "ConnectNearestNeighbor";
            _shortcutKey = "q";
            StatusBarName = "AUTO CONNECT";
            showEndButton = true;

            DefineSteps();

            LineColor = Color.FromArgb(76, 174, 76);
            lineStyle = new LineStyle(1, 0);
            // The default wire height from user settings is in feet and is converted to drawing
            // units here.
            CurveHeight = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(IXRARIX.Project.Project.Instance.settings.User.DefaultWireHeight, true);
            DynamicHeight = IXRARIX.Project.Project.Instance.settings.User.DynamicWireHeight;
        }
        #endregion

        #region Methods
        protected LineStyle lineStyle { get; set; }
        /// <summary>
        /// Recomputed from selectedEntities on every access, keeping only ProductInserts without
        /// duplicates in selection order, so [0] and [1] are the first and second picks.
        /// </summary>
        protected List<ProductInsert> SelectedProducts
        {
            get
            {
                List<ProductInsert> objects = new List<ProductInsert>();
                foreach (Entity ent in selectedEntities)
                {
                    if (ent is ProductInsert && !objects.Contains(ent))
                    {
                        objects.Add((ProductInsert)ent);
                    }
                }
                return objects;
            }
        }

        [System.ComponentModel.Browsable(false),
        System.ComponentModel.DisplayName("Type"),
        System.ComponentModel.Description("Type of wire between products"),
        System.ComponentModel.Editor("combo", "products")]
        public Product wireType
        {
            get { return _wiretype; }
            set
            {
                _wiretype = value;
                if (_wiretype != null)
                {
                    var res = _wiretype.GetWireLineStyle();
                    if (res != null)
                    {
                        LineColor = res.Color;
                        lineStyle = res.Style;
                    }
                }
            }
        }
        [System.ComponentModel.Browsable(true),
        System.ComponentModel.DisplayName("Dynamic Height")]
        public bool DynamicHeight { get; set; }
        [System.ComponentModel.Browsable(true),
        System.ComponentModel.DisplayName("Arc Height")]
        public double CurveHeight { get; set; }
        [System.ComponentModel.Browsable(true),
        System.ComponentModel.DisplayName("Type"),
        System.ComponentModel.Category("Product"),
        System.ComponentModel.Editor("combo", "products")]
        public int ProductID
        {
            get
            {
                if (wireType != null)
                    return wireType.ID;
                else
                    return IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
            }
            set
            {
                Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(value);
                if (p != null && p.Type == Product.ObjectType.Wire)
                    wireType = p;
            }
        }
        [System.ComponentModel.Browsable(false),
        System.ComponentModel.DisplayName("Label"),
        System.ComponentModel.Description("Type of wire between products")]
        public string WireName { get; set; }
        [System.ComponentModel.Browsable(false),
        System.ComponentModel.DisplayName("Color")]
        public Color LineColor { get; set; }

        /// <summary>
        /// The list order matters: HandleMouseUp jumps by setting stepID and currentStep, and it
        /// reads steps[3] by index.
        /// </summary>
        protected virtual void DefineSteps()
        {
            ProductsStep = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select Products", StatusBarName), "Select");
            ProductsStep.allowWindowSelect = true;
            RepeatProductStep = new RepeatStep(ProductsStep, this, StatusTypes.Prompt, string.Format("{0} - Left-click to select additional Controls/Luminaires or right-click to continue - Press Control + left-click to deselect an object", StatusBarName), "GetBasepoint", 1);
            StartProductStep = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select start Product", StatusBarName), "Select");
            RepeatStartProductStep = new RepeatStep(StartProductStep, this, StatusTypes.Prompt, string.Format("{0} - Left-click to change start Product, press Enter to complete, or right-click to override jumps", StatusBarName), "GetBasepoint", 1);
            EditStartStep = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click Product to override connection order or right-click to complete", StatusBarName), "Select");
            RepeatEditStart = new RepeatStep(EditStartStep, this, StatusTypes.Prompt, string.Format("{0} - Left-click to select override end Product, repeat overrides as necessary, then right-click to complete", StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep> { ProductsStep, RepeatProductStep, StartProductStep, RepeatStartProductStep, EditStartStep, RepeatEditStart };
        }

        /// <summary>
        /// Mirrors the command's selection into the designer, then handles a start-product pick or
        /// an override pick depending on the current step.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);

            if (currentStep == StartProductStep)
            {
                designer.UI.ShowNotificationBar("Left-click to select new start Product, press Enter to complete, or right-click to override jumps");

                // Only the first selected ProductInsert is considered, and it must belong to
                // finalSelection; any other pick is discarded.
                ProductInsert ins = selectedEntities.Where(x => { return x is ProductInsert; }).FirstOrDefault() as ProductInsert;
                if (ins != null && finalSelection != null && finalSelection.Contains(ins))
                {
                    UserStartOverride = ins;
                    // The preview is redrawn from the new start, and the selection is cleared so
                    // another start can be picked.
                    Updatepreview(OrderPreSelectByClosest(finalSelection, ins));
                    selectedEntities.Clear();
                }
                else
                {
                    OGdesigner.SelectedClear();
                    selectedEntities.Clear();
                }
            }
            else if (currentStep == EditStartStep)
            {
                // Ordering again here also refreshes UserCutOffProducts, which the two-pick branch
                // below depends on.
                List<ProductInsert> orderedPreJump = OrderPreSelectByClosest(finalSelection, UserStartOverride); ;
                // A single selected product is the source of a new override.
                if (SelectedProducts.Count == 1)
                {
                    // Once a source is pending, a single selection only refreshes the preview and
                    // leaves the selection in place for the target pick.
                    if (overrideStartSelected)
                    {
                        Updatepreview(orderedPreJump);
                        return;
                    }


                    // The product that currently ends the order is rejected as a source, and the
                    // selection is cleared.
                    if (orderedPreJump.Count > 0 && SelectedProducts.First() == orderedPreJump.Last())
                    {
                        OGdesigner.SelectedClear();
                        selectedEntities.Clear();
                        return;
                    }
                    // A null target makes OrderPreSelectByClosest stop right after this product,
                    // so the products after it become UserCutOffProducts and are highlighted as
                    // possible targets.
                    UserJumpOverride[SelectedProducts[0]] = null;
                    overrideStartSelected = true;
                }
                else if (SelectedProducts.Count == 2)
                {
                    if (UserCutOffProducts != null)
                    {
                        if (UserCutOffProducts.Contains(SelectedProducts[1]))
                        {
                            // Collects overrides to drop: every entry after the first that repeats
                            // a value (including repeated pending nulls), and every entry already
                            // pointing at the new target, so the target ends with one incoming
                            // jump.
                            HashSet<ProductInsert> vals = new HashSet<ProductInsert>();
                            HashSet<ProductInsert> keys = new HashSet<ProductInsert>();
                            foreach (var v in UserJumpOverride)
                            {
                                if (!vals.Contains(v.Value))
                                {
                                    vals.Add(v.Value);
                                }
                                else
                                {
                                    keys.Add(v.Key);
                                }
                                if (v.Value == SelectedProducts[1])
                                {
                                    keys.Add(v.Key);
                                }
                            }
                            // An override leaving the target is dropped as well.
                            foreach (var v in UserJumpOverride)
                            {
                                if (v.Key == SelectedProducts[1])
                                {
                                    keys.Add(v.Key);
                                }
                            }
                            foreach (var k in keys)
                            {
                                UserJumpOverride.Remove(k);
                            }
                            // Completes the first pending entry with the target. For example,
                            // {A→null} with target B becomes {A→B}; the loop breaks at once after
                            // the dictionary is changed.
                            foreach (var v in UserJumpOverride)
                            {
                                if (v.Value == null)
                                {
                                    UserJumpOverride[v.Key] = SelectedProducts[1];
                                    if (UserJumpOverride.ContainsKey(SelectedProducts[1]))
                                    {
                                        UserJumpOverride.Remove(SelectedProducts[1]);
                                    }
                                    selectedEntities.Clear();
                                    OGdesigner.SelectedClear();
                                    overrideStartSelected = false;

                                    break;
                                }
                            }

                        }
                        else
                        {
                            selectedEntities.Remove(SelectedProducts[1]);

                        }
                    }
                    else
                    {
                        selectedEntities.Remove(SelectedProducts[1]);
                    }
                }
                else
                {
                    OGdesigner.SelectedClear();
                    selectedEntities.Clear();
                }
                // Every branch ends by re-ordering and redrawing the preview, so the labels show
                // the effect of the edit.
                Updatepreview(OrderPreSelectByClosest(finalSelection, UserStartOverride));
            }
        }

        /// <summary>
        /// Right-click advances the command. From ProductsStep it snapshots the selection and moves
        /// to StartProductStep. From StartProductStep it moves to EditStartStep only once the
        /// repeat step is complete. From EditStartStep it executes. The base handler always runs
        /// afterwards.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (currentStep == ProductsStep)
                {
                    finalSelection = new List<ProductInsert>();
                    finalSelection.AddRange(SelectedProducts);
                    selectedEntities.Clear();
                    stepID = 2;
                    currentStep = StartProductStep;
                    designer.UI.ShowNotificationBar("Left-click to select start Product");
                    currentStep.Begin();
                }
                else if (currentStep == StartProductStep && steps[3].Complete)
                {
                    selectedEntities.Clear();
                    stepID += 2;
                    currentStep = EditStartStep;
                    OGdesigner.SelectedClear();
                    OGdesigner.Draw();
                    currentStep.Begin();
                    designer.UI.CancelNotifications();
                }
                else if (currentStep == EditStartStep)
                {
                    Execute();
                }
            }
            return base.HandleMouseUp(e);
        }
        /// <summary>
        /// Enter or Space finish at once, except on the start-product step before its repeat step
        /// completes. StepCompleted runs first so a pending pick is applied before Execute.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
            {
                if (currentStep != StartProductStep || (steps[3].Complete))
                {
                    StepCompleted();
                    designer.UI.CancelNotifications();
                    Execute();
                }
            }
            return base.HandleKeyDown(e);
        }
        #region Helpers
        /// <summary>
        /// Adds a preview label showing the 1-based position, centred 2 units above the given point
        /// in Y.
        /// </summary>
        private void AddLbl(int number, Vector3 basepoint, ref List<Entity> lbls)
        {
            Text num = new Text(OGdesigner.PreviewId()) { Content = number.ToString(), Font = new Font(FontFamily.GenericSansSerif, 2) };
            num.Color = previewColor;
            num.HorizontalAlignment = Text.HAlign.Center;
            num.VerticalAlignment = Text.VAlign.Center;
            num.Basepoint = basepoint + new Vector3(0, 2, 0);
            lbls.Add(num);
        }
        /// <summary>
        /// Follows single-child links from the node while they stay on this drawing, recording each
        /// parent→child pair as a jump override; it stops at a leaf, a branch or another drawing.
        /// </summary>
        private void BuildDownstreamJumps(ConnectionNode start)
        {
            if (start.DrawingID == designer.DesignerID)
            {
                if (start.HasChildren)
                {
                    if (start.Children.Count == 1)
                    {
                        UserJumpOverride[start.Product] = start.Children[0].Product;
                        BuildDownstreamJumps(start.Children[0]);
                    }
                }
            }
        }
        /// <summary>
        /// Given the node of an already wired product, appends that product's existing run to
        /// arranged in a suitable direction and removes those products from remaining. It returns
        /// false only when the run is judged complete and the product is not found in remaining; a
        /// false result makes the caller stop ordering and mark the rest as cut off.
        /// </summary>
        private bool CheckIfOnRun(ConnectionNode connected, ref List<ProductInsert> remaining, ref List<ProductInsert> arranged)
        {
            if (connected != null)
            {
                bool completeRun = false;
                ConnectionNode EndofRun = FindEndOfRun(connected);
                ConnectionNode StartofRun = FindStartOfRun(connected);
                // The node sits mid-run (it has a parent and children). When both run ends are
                // known, the walk starts from the end nearer the last arranged product. Example:
                // last at (0,0), end at (3,4) gives 5 and start at (10,0) gives 10, so the walk
                // goes up from the end.
                if (connected.HasChildren && connected.Parent != null)
                {
                    if (EndofRun != null && StartofRun != null)
                    {
                        if (arranged.Count > 0)
                        {
                            double distEnd = Vector3.Distance(arranged.Last().GetConnectionLoc(), EndofRun.Product.GetConnectionLoc());
                            double distStrt = Vector3.Distance(arranged.Last().GetConnectionLoc(), StartofRun.Product.GetConnectionLoc());
                            // A zero distance means the last arranged product sits on a run end,
                            // so the run is treated as already placed.
                            if (distEnd == 0 || distStrt == 0)
                            {
                                completeRun = true;
                            }
                            else if (distEnd < distStrt)
                            {
                                WalkUpRun(EndofRun, ref remaining, ref arranged);
                            }
                            else
                            {
                                WalkRun(StartofRun, ref remaining, ref arranged);
                            }
                        }
                        else
                        {
                            WalkRun(StartofRun, ref remaining, ref arranged);
                        }
                    }
                    else if (StartofRun == null && arranged.Count == 0)
                    {
                        WalkRun(connected, ref remaining, ref arranged);
                    }
                    else
                    {
                        completeRun = true;
                    }

                }
                else if (connected.Parent == null)
                {
                    if (connected == StartofRun)
                    {
                        WalkRun(connected, ref remaining, ref arranged);
                    }
                    else if (IXRARIX.Project.Project.Instance.Connections.GetProductMaxChildren(connected.Product , connected.WireTypeID) > connected.Children.Count)
                    {
                        WalkRun(connected, ref remaining, ref arranged);
                    }
                    else
                    {
                        completeRun = true;
                    }
                }
                else if (connected == EndofRun && StartofRun != null)
                {
                    WalkUpRun(connected, ref remaining, ref arranged);
                }
                else if (connected == EndofRun && StartofRun == null)
                {
                    WalkRun(connected, ref remaining, ref arranged);
                }
                else
                {
                    completeRun = true;
                }
                if (completeRun)
                {
                    // The match uses the insert ID rather than the object reference.
                    var initPoint = remaining.Where(x => { return x.ID == connected.Product.ID; }).FirstOrDefault();
                    return initPoint != null && remaining.Remove(initPoint);
                }

            }
            return true;
        }
        /// <summary>
        /// Returns the connection node for this insert on this drawing with the current wire type.
        /// For a symbol group without its own node, the group's connectable sub-insert is used, but
        /// only if its parent or a child lies on this drawing. Returns null for a null insert or no
        /// match; wireType must be set.
        /// </summary>
        private ConnectionNode CheckForConnection(ProductInsert insert)
        {
            if (insert != null)
            {
                ConnectionNode test = IXRARIX.Project.Project.Instance.Connections.FindProductNode(insert.ID, designer.DesignerID, wireType.ID);
                if (test != null)
                {
                    return test;
                }
                else if (IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(insert.ProductID) != null)
                {
                    var autoInsert = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, insert, new List<Product>() { wireType });
                    if (autoInsert == null)
                        return null;
                    var subcheck = IXRARIX.Project.Project.Instance.Connections.FindProductNode(autoInsert.Value.EntityID, autoInsert.Value.DrawingID, wireType.ID);
                    if (subcheck != null)
                    {
                        if (subcheck.Parent != null && subcheck.Parent.DrawingID == designer.DesignerID)
                            return subcheck;
                        foreach (ConnectionNode node in subcheck.Children)
                        {
                            if (node.DrawingID == designer.DesignerID)
                                return subcheck;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Picks the option with the smallest distance between connection points; the strict
        /// comparison keeps the earliest on ties, which is the smallest X because remaining is
        /// sorted by X. Returns null for an empty list.
        /// </summary>
        private ProductInsert Closest(ProductInsert last, List<ProductInsert> options)
        {
            double dist = double.MaxValue;
            ProductInsert insert = null;
            foreach (ProductInsert ins in options)
            {
                double tempDist = Vector3.Distance(last.GetConnectionLoc(), ins.GetConnectionLoc());
                if (tempDist < dist)
                {
                    insert = ins;
                    dist = tempDist;

                }
            }
            return insert;
        }
        /// <summary>
        /// Flattens knots and control points to Z = 0 in the caller's arrays. Preview splines get a
        /// preview ID, while others are created through the entity manager. Colour and style then
        /// fall back to black and LineStyle(1, 0) when not given.
        /// </summary>
        protected Spline CreateSpline(bool preview, Vector3[] v, Vector3[] cps, Color? c = null, LineStyle? ls = null)
        {
            Spline spl = null;
            for (int i = 0; i < v.Length; i++)
            {
                v[i].Z = 0;
            }
            if (cps != null)
            {
                for (int i = 0; i < cps.Length; i++)
                {
                    cps[i].Z = 0;
                }
            }
            if (preview)
            {
                spl = new Spline(OGdesigner.PreviewId()) { Knots = v, Layer = wireLayer };
            }
            else
            {
                spl = (Spline)designer.EntManager.CreateSpline(v, LineColor, lineStyle, wireLayer);
            }
            spl.ControlPoints = cps ?? spl.ControlPoints;
            spl.Color = c ?? Color.Black;
            spl.Style = ls ?? new LineStyle(1, 0);
            spl.CreateCombinedKnotsCps();
            return spl;
        }
        /// <summary>
        /// Builds one arced spline per hint that has at most one hint point. The control points are
        /// the straight segment scaled to 0.75 about its midpoint and shifted along the left-hand
        /// normal. Example: (0,0)→(8,0) with DynamicHeight gives an offset of 8/4 = 2, so the
        /// control points are (1,2) and (7,2).
        /// </summary>
        protected List<Spline> CreateWires(IList<CustomSpline> splines, bool isPreview)
        {
            List<Spline> newSplines = new List<Spline>();
            foreach (var sp in splines)
            {
                if (sp.hints.Count > 1)
                {
                    continue;
                }
                Vector3 t = sp.end.GetConnectionLoc() - sp.start.GetConnectionLoc();
                // Identical endpoints, or endpoints differing only in Z, give no direction, so no
                // wire is drawn for them.
                if (t == default)
                {
                    continue;
                }
                t.Z = 0;
                double dist = t.Magnitude;
                if (dist <= 0)
                {
                    continue;
                }
                t.Normalize();
                Vector3 n = new Vector3(-t.Y, t.X, 0);
                Polyline line = new Polyline(-1, new Vector3[] { sp.start.GetConnectionLoc(), sp.end.GetConnectionLoc() });
                for (int i = 0; i < line.Vertices.Length; i++)
                {
                    line.Vertices[i].Z = 0;
                }
                var middle = line.Vertices[0] + t * dist / 2;
                line.Scale(middle, .75, .75);
                line.Move(n * (DynamicHeight ? dist / 4 : CurveHeight));
                var appendedWire = CreateSpline(isPreview, new Vector3[] { sp.start.GetConnectionLoc(), sp.end.GetConnectionLoc() }, line.Vertices, LineColor, lineStyle);
                if (newSplines.Count > 0)
                {
                    // If the new arc crosses the previous one, it is removed and rebuilt on the
                    // opposite side; moving by twice the offset backwards mirrors it across the
                    // straight line.
                    if (VisualMath.SplinesIntersect(appendedWire, newSplines.Last(), 10))
                    {
                        designer.EntManager.RemoveEntity(appendedWire.ID);
                        line.Move(-2 * n * (DynamicHeight ? dist / 4 : CurveHeight));
                       appendedWire = CreateSpline(isPreview, new Vector3[] { sp.start.GetConnectionLoc(), sp.end.GetConnectionLoc() }, line.Vertices, LineColor, lineStyle);
                    }
                } 
                sp.Wire = appendedWire;
                newSplines.Add(appendedWire);
            }
            return newSplines;
        }

        /// <summary>
        /// Finds or creates a child layer named after the wire label under the Service system
        /// layer, and stores its ID in wireLayer. A layer whose colour mode is not ByLayer dictates
        /// LineColor. Returns true only when a layer was created; without a Service layer nothing
        /// changes.
        /// </summary>
        private bool DetermineWireLayer()
        {
            bool newLayer = false;
            Layer serviceLayer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Service);
            if (serviceLayer != null)
            {
                Layer lr = designer.EntManager.Layers.FindLayer(_wiretype.Label, serviceLayer.GetChildren);
                if (lr == null)
                {
                    lr = designer.EntManager.Layers.AddConnectionChildLayer(_wiretype.Label, true);
                    newLayer = true;
                }
                wireLayer = lr.ID;
                if (lr.ColorMode != Layer.ColorModes.ByLayer)
                {
                    LineColor = lr.Color;
                }
            }
            return newLayer;
        }
        /// <summary>
        /// Follows single children downward to the leaf of the run. It returns null when a node
        /// allows more than one child, branches, or lies on another drawing.
        /// </summary>
        private ConnectionNode FindEndOfRun(ConnectionNode start)
        {
            if (start.DrawingID == designer.DesignerID)
            {
                if (IXRARIX.Project.Project.Instance.Connections.GetProductMaxChildren(start.Product, start.WireTypeID) > 1)
                {
                    return null;
                }
                if (start.HasChildren)
                {
                    if (start.Children.Count == 1)
                    {
                        return FindEndOfRun(start.Children[0]);
                    }
                    else
                    {
                        return null;
                    }
                    
                }
                else
                {
                    return start;
                }
            }
            return null;
        }
        /// <summary>
        /// Climbs parents until it reaches one that allows more than one child, and returns the
        /// node directly below it. It returns null at a root or on leaving this drawing.
        /// </summary>
        private ConnectionNode FindProductBelowBridge(ConnectionNode start)
        {
            if (start.DrawingID != designer.DesignerID)
                return null;
            if (start.Parent != null)
            {
                if (IXRARIX.Project.Project.Instance.Connections.GetProductMaxChildren(start.Parent.Product, start.Parent.WireTypeID) > 1)
                {
                    return start;
                }
                else
                {
                    return FindProductBelowBridge(start.Parent);
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Climbs to the root of the run. It returns null if any node on the way allows more than
        /// one child or lies on another drawing.
        /// </summary>
        private ConnectionNode FindStartOfRun(ConnectionNode start)
        {
            if (start.DrawingID != designer.DesignerID)
                return null;
            if (IXRARIX.Project.Project.Instance.Connections.GetProductMaxChildren(start.Product, start.WireTypeID) > 1)
            {
                return null;
            }
            if (start.Parent != null)
            {
                    return FindStartOfRun(start.Parent);

            }

            else
            {
                return start;
            }
        }
        /// <summary>
        /// The first pass returns the first product that is a network control, or whose connectable
        /// symbol-group sub-insert is one. Otherwise the second pass returns the product just below
        /// a multi-child node for the first wired single-output product found. This result
        /// overrides the user's start.
        /// </summary>
        private ProductInsert ForceStart(List<ProductInsert> products)
        {
            foreach (var ins in products)
            {
                bool isController = false;
                if (IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(ins.ProductID) != null)
                {
                    var autoInsert = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, ins, new List<Product>() { wireType });
                    if (autoInsert == null)
                        continue;
                    var subRes = autoInsert.Value.Ent as ProductInsert;
                    if (subRes != null && IXRARIX.Project.Project.Instance.ProductSchedule.IsNetworkControl(subRes.ProductID))
                    {
                        isController = true;
                    }
                    else
                        continue;
                }
                else if (IXRARIX.Project.Project.Instance.ProductSchedule.IsNetworkControl(ins.ProductID))
                    isController = true;
                if (isController)
                    return ins;
            }
            foreach (var ins in products)
            {
                var check = CheckForConnection(ins);
                if (check != null)
                {
                    if (IXRARIX.Project.Project.Instance.Connections.GetProductMaxChildren(check.Product, check.WireTypeID) <= 1)
                    {
                        var res = FindProductBelowBridge(check);
                        if (res != null)
                        {
                            return res.Product;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Builds the connection order. remaining starts sorted by X, and the start is ForceStart's
        /// result, else the user's start if listed, else the leftmost product. Each step takes the
        /// jump override for the last product, or else the closest remaining one. A wired product
        /// pulls in its whole run. Ordering stops, highlighting the rest as cut off, when no next
        /// product exists or a run check fails. An empty input is returned unchanged.
        /// </summary>
        protected List<ProductInsert> OrderPreSelectByClosest(List<ProductInsert> products, ProductInsert start)
        {

            if (products == null) products = SelectedProducts;
            if (products.Count > 0)
            {
                UserCutOffProducts = null;
                List<ProductInsert> remaining = products.OrderBy(x => x.GetConnectionLoc().X).ToList();
                List<ProductInsert> arranged = new List<ProductInsert>();

                if (start != null && !remaining.Contains(start))
                    start = null;
                ProductInsert forced = ForceStart(products);
                if (forced != null)
                    start = forced;
                if (start == null)
                    start = remaining[0];

                var resStart = CheckForConnection(start);
                if (resStart != null)
                {
                    if (!CheckIfOnRun(resStart, ref remaining, ref arranged))
                    {
                        OGdesigner.SelectedAdd(remaining.ToArray());
                        UserCutOffProducts = remaining;
                    }
                }
                else
                {
                    arranged.Add(start);
                    remaining.Remove(start);
                }
                int originalCount = remaining.Count() + arranged.Count();
                while (remaining.Count > 0 && arranged.Count > 0)
                {
                    ProductInsert insert = null;
                    if (UserJumpOverride.ContainsKey(arranged.Last()))
                    {
                        // A pending override holds null, so insert becomes null and the loop ends
                        // through the cut-off branch below; this is how a picked source exposes
                        // the candidate targets.
                        insert = UserJumpOverride[arranged.Last()];
                    }
                    else
                    {
                        insert = Closest(arranged.Last(), remaining);
                    }
                    var testinsert = CheckForConnection(insert);
                    if (testinsert != null)
                    {
                        if (CheckIfOnRun(testinsert, ref remaining, ref arranged))
                            continue;

                        OGdesigner.SelectedAdd(remaining.ToArray());
                        UserCutOffProducts = remaining;
                        break;
                    }
                    if (insert != null)
                    {
                        arranged.Add(insert);
                        remaining.Remove(insert);

                    }
                    else
                    {
                        OGdesigner.SelectedAdd(remaining.ToArray());
                        UserCutOffProducts = remaining;
                        break;
                    }
                    // Guards against appending more products than the input held, for example
                    // through overrides that revisit products.
                    if (arranged.Count > originalCount)
                    {
                        break;
                    }
                }
                return arranged;
            }
            return products;
        }

        /// <summary>
        /// Ensures the wire layer, then adds a wire hint for each consecutive pair where at least
        /// one product is not yet connected; a pair that is already wired on both ends gets no
        /// wire. Labels and drawing happen only in preview mode.
        /// </summary>
        private void Updatepreview(List<ProductInsert> ordered, bool ispreview = true)
        {
            if (!LayerAdded)
                LayerAdded = DetermineWireLayer();
            OGdesigner.PreviewStart();
            WireHints = new List<CustomSpline>();
            List<Entity> PreviewTxt = new List<Entity>();
            for (int i = 0; i < ordered.Count; i++)
            {
                usedInsertsEndPoints.Add(ordered[i]);
                if (i < ordered.Count - 1)
                {
                    if (CheckForConnection(ordered[i]) == null || CheckForConnection(ordered[i + 1]) == null)
                    {
                        WireHints.Add(new CustomSpline(ordered[i], ordered[i + 1], new List<Vector3>()));
                    }
                }
                if (ispreview)
                    AddLbl(i + 1, ordered[i].GetConnectionLoc(), ref PreviewTxt);
            }
            List<Spline> self = CreateWires(WireHints, ispreview);
            if (ispreview)
            {
                OGdesigner.PreviewAdd(self.ToArray());
                OGdesigner.PreviewAdd(PreviewTxt.ToArray());
                OGdesigner.Draw();
            }
        }
        /// <summary>
        /// Appends the node's product and descends to its first child only when the node's child
        /// count equals its maximum for this wire type. It stops at a node on another drawing
        /// without adding it.
        /// </summary>
        private void WalkRun(ConnectionNode start, ref List<ProductInsert> remaining, ref List<ProductInsert> arranged)
        {
            if (start.DrawingID == designer.DesignerID)
            {
                var p = remaining.Where(x => { return x.ID == start.Product.ID; }).FirstOrDefault();
                if (p != null)
                {
                    remaining.Remove(p);
                }
                arranged.Add(start.Product);
                if (start.HasChildren)
                {
                    if (IXRARIX.Project.Project.Instance.Connections.GetProductMaxChildren(start.Product, start.WireTypeID) == start.Children.Count)
                    {
                        WalkRun(start.Children[0], ref remaining, ref arranged);
                    }
                }
            }
        }
        /// <summary>
        /// Appends the node and then each parent up to the root, returning the root's product. It
        /// returns null as soon as a node lies on another drawing.
        /// </summary>
        private ProductInsert WalkUpRun(ConnectionNode start, ref List<ProductInsert> remaining, ref List<ProductInsert> arranged)
        {
            if (start.DrawingID == designer.DesignerID)
            {
                var p = remaining.Where(x => { return x.ID == start.Product.ID; }).FirstOrDefault();
                if (p != null)
                {
                    remaining.Remove(p);
                }
                arranged.Add(start.Product);
                if (start.Parent != null)
                {
                    return WalkUpRun(start.Parent, ref remaining, ref arranged);
                }
                else
                {
                    return start.Product;
                }
            }
            return null;
        }
        /// <summary>
        /// Starting reuses Cancel to clear any preview, selection and notifications.
        /// </summary>
        public override void Start()
        {
            this.Cancel();
        }
        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
            RaiseCommandStatusChanged(StatusTypes.Warning, string.Format("{0} - Command Canceled", StatusBarName));
            designer.UI.CancelNotifications();
        }
        /// <summary>
        /// Recomputes the order from the saved state and needs at least two products. Consecutive
        /// pairs are queued with QuickConnect and committed through one s.Execute call, but only if
        /// at least one queued connection succeeded. Partial failure shows a warning, and the
        /// method always returns true.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            designer.UI.CancelNotifications();
            if (finalSelection != null && wireType != null && IXRARIX.Project.Project.Instance.Connections != null && designer.EntManager != null)
            {

                var ordered = OrderPreSelectByClosest(finalSelection, UserStartOverride);
                if (ordered.Count < 2)
                {
                    OGdesigner.Draw();
                    RaiseCommandStatusChanged(StatusTypes.Info, string.Format("{0} - Command Finished", StatusBarName));
                    designer.UI.ShowNotificationBar("Not enough products to connect", NotificationType.Error, StandardNotificationTime, true);
                    return true;
                }
                //create pairs of consecutive products to connect
                List<(ProductInsert, ProductInsert)> pairs = new List<(ProductInsert, ProductInsert)>();
                // n ordered products give n−1 pairs; for example, 4 products give (0,1), (1,2) and
                // (2,3).
                for (int i = 0; i <= ordered.Count - 2; i++)
                {
                    pairs.Add((ordered[i], ordered[i + 1]));
                }
                SmartConnect s = new SmartConnect((OpenGLDesigner)designer);
                int failed = 0;
                foreach (var pair in pairs)
                {
                    if (!s.QuickConnect(pair.Item1, pair.Item2, wireType, true, false))
                    {
                        failed++;
                    }
                }
                if (failed < pairs.Count)
                    s.Execute();
                if (failed > 0)
                    designer.UI.ShowNotificationBar("Not all connections could be made", NotificationType.Warning, StandardNotificationTime, true);
            }
            OGdesigner.Draw();
            RaiseCommandStatusChanged(StatusTypes.Info, string.Format("{0} - Command Finished", StatusBarName));
            return true;
        }
        #endregion
        #endregion
    }
}
