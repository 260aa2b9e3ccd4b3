/*
 * Lets the user join product inserts with wires drawn as splines. The user can click products in
 * order, optionally clicking points between them, or pass a preselected or supplied list. Each
 * completed click step pairs the two most recent products into a CustomSpline hint, draws a
 * preview wire for it and records both inserts in usedInsertsEndPoints, while mouse moves redraw a
 * rubber-band preview from the last product to the cursor. Execute turns every collected hint into
 * real splines through CreateWires, registers them as project connections, records undo/redo and
 * adds them to the scene. CreateWires shares PreviewSplineID, idfaker, wireLayer, LineColor and
 * CompletedSplines with the step handlers, and calls DetermineWireLayer first, which can replace
 * LineColor. A separate path walks the project connection tree and labels products of the current
 * wire type with their depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using System.IO;
using static IXRARIX.BaseDesigner.Commands.OperationStep;
using static IXRARIX.BaseDesigner.Information.Product;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Connect")]
    public class ConnectProduct2 : baseOpenGLCommand
    {
        /// <summary>
        /// Hybrid step that collects product clicks and free points; its Locations list holds the
        /// points clicked between two products, which are copied into each new hint and then
        /// cleared.
        /// </summary>
        private HybridStep pick;
        /// <summary>
        /// Wraps pick so that selection continues after the first product until a right-click or
        /// commit.
        /// </summary>
        private RepeatStep repeat;
        /// <summary>
        /// Layer ID given to every spline CreateSpline makes; set by DetermineWireLayer before each
        /// wire build.
        /// </summary>
        int wireLayer = 0;


        /// <summary>
        /// ID of the most recent preview spline made by CreateSpline in preview mode; only values
        /// above 0 are treated as a live preview to delete.
        /// </summary>
        int PreviewSplineID = -1;

        /// <summary>
        /// One requested wire from a start insert to an end insert, with the ordered points it
        /// should pass through.
        /// </summary>
        public class CustomSpline
        {
            public ProductInsert start;
            public ProductInsert end;
            public List<Vector3> hints;
            public Spline Wire;


            /// <summary>
            /// The hints are copied into a new list, so clearing pick.Locations after building a
            /// hint (as StepCompleted does) does not empty this one.
            /// </summary>
            public CustomSpline(ProductInsert start, ProductInsert end, List<Vector3> hints)
            {
                this.start = start;
                this.end = end;

                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }

            /// <summary>
            /// Bare positions are wrapped in placeholder inserts with -1 IDs and an empty block
            /// definition, so that CreateWires can read GetConnectionLoc on them like real
            /// products; used for the cursor-following preview.
            /// </summary>
            public CustomSpline(Vector3 start, Vector3 end, List<Vector3> hints)
            {
                this.start = new ProductInsert(-1, -1, start, new BlockDefinition(-1));
                this.end = new ProductInsert(-1, -1, end, new BlockDefinition(-1));
                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }
        }


        /// <summary>
        /// Preview labels currently shown by RefreshNodeNumbers, kept so that they can be deleted
        /// before the next redraw.
        /// </summary>
        private Entity[] nodeNumbers;
        /// <summary>
        /// Cached result of CreatePreview; built on the first call and returned unchanged by later
        /// calls on the same instance.
        /// </summary>
        private List<Spline> previewWires;

        /// <summary>
        /// Controls Hints For Connection Path
        /// </summary>
        protected List<CustomSpline> WireHints = new List<CustomSpline>();

        /// <summary>
        /// Offset added to PreviewId in CreateSpline so that preview splines kept from earlier
        /// steps and new ones get distinct IDs; incremented after each completed step.
        /// </summary>
        int idfaker = 0;

        /// <summary>
        /// Inserts already used as an end of some hint. Execute needs at least two of them, and
        /// picking one of them again in StepCompleted commits the command; being a set, re-adding
        /// an insert has no effect.
        /// </summary>
        protected HashSet<ProductInsert> usedInsertsEndPoints = new HashSet<ProductInsert>();
        /// <summary>
        /// Selection count at the last processed step, so a step callback with an unchanged
        /// selection adds no second hint for the same pair.
        /// </summary>
        int lastCount = 0;

        [Browsable(false)]
        public bool WriteUndo { get; set; } = true;

        /// <summary>
        /// When set, the next step that adds a hint commits at once and clears the flag.
        /// </summary>
        public bool ExecuteAfterStepComplete = false;
        /// <summary>
        /// Preview splines from finished steps; UndoStep removes the last one, and CreateWires
        /// tests the first new arc of a batch against the last one for crossing.
        /// </summary>
        List<Spline> CompletedSplines = new List<Spline>();
        List<Entity> NodeNumbers = new List<Entity>();
        /// <summary>
        /// Holds the flag returned by DetermineWireLayer; Execute refreshes the layers panel when
        /// it is true.
        /// </summary>
        bool LayerAdded = false;
        /// <summary>
        /// The default arc height is stored in feet in user settings and converted to project units
        /// here; DefineSteps runs before the colour and style are set.
        /// </summary>
        public ConnectProduct2(OpenGLDesigner designer) : base(designer)
        {
            _id = 1;
            _name = "wire2";
            _shortcutKey = "w2";
            StatusBarName = "CONNECT";
            showEndButton = true;
            DefineSteps();
            LineColor = Color.FromArgb(76, 174, 76);
            LineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);

            CurveHeight = Project.Project.Instance.Units.ConvertFeetTo(Project.Project.Instance.settings.User.DefaultWireHeight, true);
            DynamicHeight = Project.Project.Instance.settings.User.DynamicWireHeight;
        }

        /// <summary>
        /// Linestyle used when creating a wire (copies from wire type)
        /// </summary>
        protected LineStyle LineStyle { get; set; }

        /// <summary>
        /// Static, so it is shared by every instance: when set, the next Start or QuickConnect
        /// re-reads the height settings and clears it.
        /// </summary>
        public static bool RefreshWireSettings = false;

        /// <summary>
        /// Each access allocates a new list by filtering selectedEntities down to ProductInsert
        /// items, so code that reads it repeatedly, such as StepCompleted, rescans the selection
        /// every time; callers treat its last two items as the most recent picks.
        /// </summary>
        public List<ProductInsert> SelectedProducts
        {
            get
            {
                List<ProductInsert> ret = new List<ProductInsert>();

                foreach (var item in selectedEntities)
                {
                    if (item is ProductInsert)
                        ret.Add((ProductInsert)item);
                }

                return ret;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether preselected products are ordered by proximity
        /// </summary>
        [Browsable(true)]
        [DisplayName("Order Preselect")]
        [Description("Uses insert order if you select products before command")]
        public bool UseInsertionOrder { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to dynamically build wires
        /// </summary>
        [Browsable(true)]
        [DisplayName("Dynamic Height")]
        public bool DynamicHeight { get; set; }

        /// <summary>
        /// Backing field for WireType; null until Start, QuickConnect or a property setter assigns
        /// a type.
        /// </summary>
        private Product wireType;

        /// <summary>
        /// Gets or sets the arc height to generate wires with
        /// </summary>
        [Browsable(true)]
        [DisplayName("Arc Height")]
        public double CurveHeight { get; set; }

        /// <summary>
        /// Gets or sets the product ID of the wire type
        /// </summary>
        [Browsable(true)]
        [DisplayName("Type")]
        [Category("Product")]
        [Editor("combo", "products")]
        public int ProductID
        {
            // With no type chosen yet, the ID of the project's default wire type is reported.
            get
            {
                if (WireType != null)
                    return WireType.ID;
                return Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
            }
            // Products that are not of type Wire, or IDs that are not found, are ignored; a valid
            // type redraws node numbers, since labels are shown only for nodes of the chosen wire
            // type.
            set
            {
                Product p = Project.Project.Instance.ProductSchedule.GetProduct(value);
                if (p != null && p.Type == ObjectType.Wire)
                {
                    WireType = p;
                    RefreshNodeNumbers();
                }
            }
        }
        /// <summary>
        /// Gets or sets the wire type to use
        /// </summary>
        [Browsable(false)]
        [DisplayName("Type")]
        [Description("Type of wire between products")]
        [Editor("combo", "products")]
        public Product WireType
        {
            get
            {
                return wireType;
            }
            // Colour and style are copied from the type's wire polyline when it has one; assigning
            // null or a type without one keeps the previous colour and style.
            set
            {
                wireType = value;
                if (wireType != null)
                {
                    Polyline line = wireType.GetWireLineStyle();
                    if (line != null)
                    {
                        LineColor = line.Color;
                        LineStyle = line.Style;
                    }
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Label")]
        [Description("Type of wire between products")]
        public string wireName { get; set; }

        /// <summary>
        /// Gets or sets the line color
        /// </summary>
        [Browsable(false)]
        [DisplayName("Color")]
        public Color LineColor { get; set; }

        /// <summary>
        /// Sets the steps for the command
        /// </summary>
        protected virtual void DefineSteps()
        {
            pick = new HybridStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select Controls/Luminaires in order", StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(pick, this, StatusTypes.Prompt, string.Format("{0} - Left-click to select additional Controls/Luminaires or right-click to complete", StatusBarName), "GetBasepoint", 1);
            // Pick runs first, and repeat then drives the later selections.
            steps = new List<OperationStep>() { pick, repeat };
        }

        /// <summary>
        /// Runs after each step. It needs two or more selected products and a changed count. If the
        /// newest product is not yet an end, it builds a hint from the previous product to the
        /// newest using the clicked in-between points, previews that wire and records the ends.
        /// Example: picking A then B adds hint A→B and ends {A, B}; picking C then adds B→C and C.
        /// Picking a product already in the set commits instead.
        /// </summary>
        protected override void StepCompleted()
        {
            // Re-syncs the designer highlight to only the selected products.
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(SelectedProducts.ToArray());
            if (selectedEntities.Count > 1 && lastCount != selectedEntities.Count)
            {


                if (!usedInsertsEndPoints.Contains(SelectedProducts[SelectedProducts.Count - 1]))
                {
                    // Only the first hint adds its start insert, because every later start is the
                    // previous hint's end and is already in the set.
                    bool firstAdd = WireHints.Count() == 0;
                    CustomSpline sp = new CustomSpline(SelectedProducts[SelectedProducts.Count - 2], SelectedProducts[SelectedProducts.Count - 1], pick.Locations);

                    WireHints.Add(sp);
                    // The hint holds its own copy, so clearing here starts the next segment with
                    // no in-between points.
                    pick.Locations.Clear();

                    lastCount = selectedEntities.Count();
                    pick.hint = repeat.hint = $"{StatusBarName} - {selectedEntities.Count()} product(s) selected, select another Product, left-click a point in between to create a spline, or right-click to complete";
                    if (firstAdd)
                    {
                        usedInsertsEndPoints.Add(SelectedProducts[SelectedProducts.Count - 2]);

                    }
                    usedInsertsEndPoints.Add(SelectedProducts[SelectedProducts.Count - 1]);

                    // Removes the rubber-band preview before the step's wire is added in its
                    // place.
                    OGdesigner.PreviewDelete(PreviewSplineID);

                    // The two product IDs are passed so that DetermineWireLayer can choose the
                    // layer for this pair.
                    var wires = CreateWires(new CustomSpline[] { sp }, true, SelectedProducts[SelectedProducts.Count - 2].ProductID, SelectedProducts[SelectedProducts.Count - 1].ProductID);
                    OGdesigner.PreviewAdd(wires.ToArray());
                    OGdesigner.Draw();
                    CompletedSplines.AddRange(wires);
                    // CreateSpline set PreviewSplineID to this step's wire; resetting it keeps
                    // HandleMouseMove from deleting a wire that is now kept in CompletedSplines.
                    PreviewSplineID = -1;
                    // Shifts later preview IDs past the one just kept.
                    idfaker++;
                    HasUndoableSteps = true;
                    if (ExecuteAfterStepComplete)
                    {

                        ExecuteAfterStepComplete = false;

                        Execute();
                    }
                }
                else
                {
                    Execute();
                }
            }
        }

        /// <summary>
        /// Undoes the latest hint: its end leaves the used set and the selection, its preview wire
        /// is deleted and lastCount goes back by one. When no hints remain, Cancel is called, which
        /// runs Execute; with a single used end left, that only reports that two products are
        /// needed.
        /// </summary>
        public override void UndoStep()
        {
            if (WireHints != null && WireHints.Count() >= 1)
            {
                var last = WireHints.Last(); // last item in WireHints for auto drawn but not commited wires                    

                //remove the end point so there can be a new wire to it
                usedInsertsEndPoints.Remove(last.end);       // remove end

                // Once the end is out of the selection, the previous end is again the last
                // selected product, so the next pick links from it.
                selectedEntities.Remove(last.end);

                //remove last hint
                WireHints.Remove(last);

                //last completed spline
                Spline curSpline = CompletedSplines.Last();
                if (curSpline != null)
                {
                    CompletedSplines.Remove(curSpline); // remove from internal list
                    OGdesigner.PreviewDelete(curSpline.ID); // remove from designer
                }

                //remove from important counting variables
                lastCount--;

                //clean up preview spline if one is active
                if (PreviewSplineID > 0)
                {
                    OGdesigner.PreviewDelete(PreviewSplineID);
                }
                OGdesigner.SelectedClear();
                OGdesigner.SelectedAdd(SelectedProducts.ToArray());
                OGdesigner.Draw();
            }


            if (WireHints != null && WireHints.Count() >= 1)
            {
                HasUndoableSteps = true;
            }
            else
            {
                // if we no longer have any completed steps we want to cancel
                HasUndoableSteps = false;
                Cancel();
            }
        }
        /// <summary>
        /// Right-click commits everything collected so far; other buttons go to the base handling.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }

            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// On every move, the previous rubber-band spline is deleted. When at least one product is
        /// picked, a preview runs from the last product's connection point to the cursor, or to the
        /// connection point of a product under the cursor. The clicked in-between points are
        /// included.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            if (PreviewSplineID > 0)
            {
                OGdesigner.PreviewDelete(PreviewSplineID);
            }

            base.HandleMouseMove(e);

            // Update preview spline
            if (SelectedProducts.Count > 0)
            {
                var pt = OGdesigner.PickGetPointData(e.X, e.Y, new EntityManager.SelectionFilter[1], null);
                var cSpline = new CustomSpline(SelectedProducts.LastOrDefault().GetConnectionLoc(), pt.Point, pick.Locations)
                {
                };


                var ids = OGdesigner.PickGetEntityIds(e.X, e.Y);

                // Only a positive ID that resolves to a ProductInsert snaps the end; otherwise the
                // picked point is used.
                if (ids.Count > 0 && ids[0] > 0)
                {
                    var wireEnd = designer.EntManager.GetProductInstance((int)ids[0]) as ProductInsert;
                    if (wireEnd != null)
                    {
                        //if the end point is valid (product insert) link to that directly 
                        cSpline = new CustomSpline(SelectedProducts.LastOrDefault().GetConnectionLoc(), wireEnd.GetConnectionLoc(), pick.Locations);
                    }
                }
                // -1 product IDs are passed because this preview is not tied to a product pair.
                OGdesigner.PreviewAdd(CreateWires(new CustomSpline[] { cSpline }, true, -1, -1).ToArray());
            }

            OGdesigner.Draw();

            return true;
        }

        /// <summary>
        /// Connects the given inserts without user picks: adds them to the selection, sets the wire
        /// type, chains neighbouring products into hints and commits. Fewer than two products
        /// returns without any change to hints.
        /// </summary>
        public void QuickConnect(List<ProductInsert> toConnect, int wireID)
        {
            // A pending settings refresh reads the default height with the feet conversion used
            // in the constructor.
            if (RefreshWireSettings)
            {
                RefreshWireSettings = false;
                CurveHeight = Project.Project.Instance.Units.ConvertFeetTo(Project.Project.Instance.settings.User.DefaultWireHeight, true);
                DynamicHeight = Project.Project.Instance.settings.User.DynamicWireHeight;
            }


            foreach (var prod in toConnect)
            {
                selectedEntities.Add(prod);
            }

            WireType = Project.Project.Instance.ProductSchedule.GetProduct(wireID);


            if (SelectedProducts.Count <= 1)
            {
                // cant wire 0 or one 
                return;
            }


            //build using hints (pick.locations)
            var prods = SelectedProducts;
            // Every product becomes a used end, and each neighbouring pair becomes a hint: for A,
            // B, C this gives A→B and B→C. The current contents of pick.Locations are shared by
            // every pair.
            for (int i = 0; i < prods.Count; i++)
            {
                usedInsertsEndPoints.Add(prods[i]);
                if (i < prods.Count - 1)
                {
                    WireHints.Add(new CustomSpline(prods[i], prods[i + 1], pick.Locations));
                }
            }
            Execute();
        }

        /// <summary>
        /// Builds the same chain as QuickConnect but returns preview entities without committing,
        /// or null for fewer than two products. Because CreatePreview caches its wires, a second
        /// call on the same instance returns the first result.
        /// </summary>
        public Entity[] QuickConnectPreview(List<ProductInsert> toConnect, int wireID)
        {
            foreach (var prod in toConnect)
            {
                selectedEntities.Add(prod);
            }

            WireType = Project.Project.Instance.ProductSchedule.GetProduct(wireID);


            if (SelectedProducts.Count <= 1)
            {
                // cant wire 0 or one 
                return null;
            }


            //build using hints (pick.locations)
            var prods = SelectedProducts;
            var Customs = new List<CustomSpline>();
            for (int i = 0; i < prods.Count; i++)
            {
                usedInsertsEndPoints.Add(prods[i]);
                if (i < prods.Count - 1)
                {
                    Customs.Add(new CustomSpline(prods[i], prods[i + 1], pick.Locations));
                }
            }
            return CreatePreview(Customs);
        }

        /// <summary>
        /// Adds a text label showing lvl at the product's connection point, but only for nodes that
        /// have a product, belong to this drawing and use the current wire type.
        /// </summary>
        private void AddLbl(ConnectionNode node, int lvl, List<Entity> lbls)
        {
            //associated text
            if (node != null && node.Product != null && node.DrawingID == designer.DesignerID && node.WireTypeID == WireType.ID)
            {
                Text t = new Text(OGdesigner.PreviewId())
                {
                    Content = lvl.ToString(),
                    Font = new Font(FontFamily.GenericSansSerif, 1)
                };
                t.Color = previewColor;
                t.HorizontalAlignment = Text.HAlign.Center;
                t.VerticalAlignment = Text.VAlign.Bottom;
                t.HasWipeout = true;

                t.Basepoint = node.Product.GetConnectionLoc();

                //Justify label to product bounds
                if (node.Product is BlockInsert && (node.Product as BlockInsert).BlockReference != null)
                {
                    // The block's bounds are rotated by the product's orientation and moved to its
                    // connection point, so the label can sit above the shape as drawn.
                    var bounds = (node.Product as BlockInsert).BlockReference.GetBounds();
                    if (bounds != null)
                    {
                        bounds.Rotate(bounds.Basepoint, node.Product.Orientation);
                        bounds.Basepoint = node.Product.GetConnectionLoc();


                        var maxY = bounds.GetVertices().Select(x => x.Y).ToList().Max();

                        // The gap is 1/8; with a visible Tag it becomes space + space + tag
                        // height, for example 0.125 + 0.125 + 0.25 = 0.5, so the number clears the
                        // tag text.
                        var space = 1.0 / 8;
                        if (node.Product.Attributes.ContainsKey("Tag") && node.Product.Attributes["Tag"].Visible)
                        {
                            space += space + node.Product.Attributes["Tag"].TextHeight;
                        }
                        if (bounds != null)
                            t.Basepoint = new Vector3(t.Basepoint.X, maxY + space, t.Basepoint.Z + 1);


                    }
                }



                lbls.Add(t);
            }
        }

        /// <summary>
        /// Returns the option whose connection point is nearest to that of last. The comparison is
        /// strict, so ties keep the earlier option, and an empty list gives null.
        /// </summary>
        private ProductInsert Closest(ProductInsert last, List<ProductInsert> options)
        {
            double dist = double.MaxValue;
            ProductInsert closest = null;

            foreach (var item in options)
            {
                var newDist = Vector3.Distance(last.GetConnectionLoc(), item.GetConnectionLoc());
                if (newDist < dist)
                {
                    closest = item;
                    dist = newDist;
                }
            }

            return closest;
        }

        /// <summary>
        /// The first call builds the preview wires and sets idfaker to their count; later calls
        /// reuse the cache, whatever splines are passed.
        /// </summary>
        private Entity[] CreatePreview(IList<CustomSpline> splines)
        {
            List<Entity> ents = new List<Entity>();

            if (previewWires == null)
            {
                previewWires = CreateWires(splines, true, -1, -1);
                idfaker = previewWires.Count();
            }
            ents.AddRange(previewWires);


            return ents.ToArray();
        }

        /// <summary>
        /// Zeroes Z on every entry of the passed arrays in place, so the caller's arrays are
        /// changed. In preview mode it makes a spline with ID PreviewId() + idfaker and records it
        /// in PreviewSplineID; otherwise the entity manager creates a real spline.
        /// </summary>
        protected Spline CreateSpline(bool preview, Vector3[] v, Vector3[] cps, Color? c = null, LineStyle? ls = null)
        {
            Spline spline = null;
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
                spline = new Spline(OGdesigner.PreviewId() + idfaker) { Knots = v, Layer = wireLayer };
                PreviewSplineID = spline.ID;

            }
            else
            {
                spline = designer.EntManager.CreateSpline(v, LineColor, LineStyle, wireLayer);
            }

            // Without control points, the spline keeps its own control points, as in the path with
            // several hints.
            spline.ControlPoints = cps ?? spline.ControlPoints;
            // A missing colour falls back to black and a missing style to solid width 1, even for
            // real splines.
            spline.Color = c ?? Color.Black;
            spline.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);
            // Built after the control points are final, so the combined array matches them.
            spline.CreateCombinedKnotsCps();
            return spline;
        }



        /// <summary>
        /// Builds one spline per hint. A hint with at most one point becomes an arc. Its control
        /// points are the start–end segment scaled to 0.75 about its midpoint and shifted sideways
        /// by mag/4 when DynamicHeight is set, or by CurveHeight otherwise. Example: start (0,0),
        /// end (8,0) gives dir (1,0), mag 8, side (0,1), midway (4,0); the scaled segment is
        /// (1,0)–(7,0), and a dynamic offset of 2 gives control points (1,2) and (7,2). More hints
        /// give a spline through them.
        /// </summary>
        protected List<Spline> CreateWires(IList<CustomSpline> splines, bool isPreview, int prodAID, int prodBID)
        {
            //the magic happens here
            List<Spline> ret = new List<Spline>();

            // The layer is worked out once per call, before any spline is made.
            LayerAdded = DetermineWireLayer(prodAID, prodBID);

            foreach (var item in splines)
            {
                if (item.hints.Count <= 1)
                {
                    //at most we have 1 hint, build 1 segment
                    var dir = (item.end.GetConnectionLoc() - item.start.GetConnectionLoc());

                    // Coincident ends give a zero direction that cannot be normalized, so the
                    // control points are simply raised 0.5 in Y.
                    if(dir == default)
                    {
                        var cps = new Vector3(0, 0.5, 0);
                        var nspline = CreateSpline(isPreview, new Vector3[] { item.start.GetConnectionLoc(), item.end.GetConnectionLoc() }, new Vector3[] { item.start.GetConnectionLoc() + cps, item.end.GetConnectionLoc() + cps }, LineColor, LineStyle);
                        ret.Add(nspline);
                        continue;
                    }

                    dir.Z = 0;

                    var mag = dir.Magnitude; //needed for later on
                    // When the ends differ only in Z, mag is 0 after flattening and no spline is
                    // produced for that hint.
                    if (mag > 0)
                    {
                        dir.Normalize();
                        // The direction rotated 90° anticlockwise, which is the default side the
                        // arc bows toward.
                        var side = new Vector3(-dir.Y, dir.X, 0);

                        //Step 1, determing up/down by evaluating hint1

                        var line = new Polyline(-1, new Vector3[] { item.start.GetConnectionLoc(), item.end.GetConnectionLoc() });
                        for (int i = 0; i < line.Vertices.Length; i++) line.Vertices[i].Z = 0;
                        var midway = line.Vertices[0] + (dir * mag / 2);
                        // A single hint chooses the side. If the angle between the unit hint
                        // direction and side is above 90°, side flips. Example: with the ends
                        // above and hint (4,-3), hintdir is (0,-1) and its dot with (0,1) is -1,
                        // about 180°, so the arc bows down toward the hint.
                        if (item.hints.Count == 1)
                        {
                            var hintdir = (item.hints[0] - midway);
                            hintdir.Z = 0;

                            //Step 1, determine up/down by hint1
                            if (hintdir.Magnitude > 0)
                            {
                                hintdir.Normalize();
                                double ang = (Vector3.DotProduct(hintdir, side));
                                var degrees = System.Math.Acos(ang) * (180 / 3.14);
                                if (degrees > 90)
                                {
                                    side = side * -1;
                                }
                            }
                        }

                        line.Scale(midway, .75, .75);
                        line.Move(side * (DynamicHeight ? (mag / 4) : CurveHeight));
                        Spline spline = CreateSpline(isPreview, new Vector3[] { item.start.GetConnectionLoc(), item.end.GetConnectionLoc() }, line.Vertices, LineColor, LineStyle);


                        //Step 2 Make sure that wire doesnt cross-over each other, if so step 1 must be redone
                        //Check against current under construction
                        if (item.hints.Count == 0 && ret.Count > 0 && VisualMath.SplinesIntersect(spline, ret.Last(), 10))
                        {
                            if (!isPreview)
                            {
                                // A real spline was already added to the entity manager, so it
                                // must be removed before the replacement is made.
                                designer.EntManager.RemoveEntity(spline.ID, true);
                            }

                            line.Move(-2 * side * (DynamicHeight ? (mag / 4) : CurveHeight));
                            spline = CreateSpline(isPreview, new Vector3[] { item.start.GetConnectionLoc(), item.end.GetConnectionLoc() }, line.Vertices, LineColor, LineStyle);
                        }

                        //Check against already completed                        
                        else if (ret.Count == 0 && CompletedSplines.Count > 1 && VisualMath.SplinesIntersect(spline, CompletedSplines.Last(), 10))
                        {
                            if (!isPreview)
                            {
                                designer.EntManager.RemoveEntity(spline.ID, true);
                            }



                            line.Move(-2 * side * (DynamicHeight ? (mag / 4) : CurveHeight));
                            spline = CreateSpline(isPreview, new Vector3[] { item.start.GetConnectionLoc(), item.end.GetConnectionLoc() }, line.Vertices, LineColor, LineStyle);
                        }

                        ret.Add(spline);
                    }
                }
                else if (item.hints.Count > 1)
                {
                    //else we have more than 1 hint, do hint approach
                    List<Vector3> verts = new List<Vector3>();
                    verts.Add(item.start.GetConnectionLoc());
                    verts.AddRange(item.hints);
                    verts.Add(item.end.GetConnectionLoc());

                    var spline = CreateSpline(isPreview, verts.ToArray(), null, LineColor, LineStyle);
                    for (int i = 0; i < spline.CombinedKnotsCps.Length; i++)
                    {
                        spline.CombinedKnotsCps[i].Z = 0;
                    }
                    ret.Add(spline);
                }

            }

            return ret;

        }

        /// <summary>
        /// Asks the layer manager for the layer for this wire type and product pair, then stores
        /// its ID for new splines. When the returned flag is set, the layers panel is refreshed. A
        /// layer with a non-zero ColorMode supplies LineColor. The flag is returned.
        /// </summary>
        private bool DetermineWireLayer(int prodAID, int prodBID)
        {
            var layer = designer.EntManager.Layers.DetermineConnectionLayer(wireType.ID, false, out bool let, prodAID, prodBID);
            wireLayer = layer.ID;

            //update layer panel
            if (let)
            {
                OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
            }

            if (layer.ColorMode != 0)
            {
                LineColor = layer.Color;
            }


            return let;
        }

        /// <summary>
        /// Returns the Connection.MidPointOnSymbolBounds result for the same side value on both
        /// inserts.
        /// </summary>
        private Vector3[] EndPoints(int side, ProductInsert start, ProductInsert end)
        {
            Vector3[] ret = new Vector3[2];

            ret[0] = Connection.MidPointOnSymbolBounds(side, start);
            ret[1] = Connection.MidPointOnSymbolBounds(side, end);

            return ret;
        }

        /// <summary>
        /// Deletes the previously shown labels before building and showing a fresh set, so repeated
        /// refreshes do not stack labels.
        /// </summary>
        private void RefreshNodeNumbers()
        {
            if (nodeNumbers != null)
            {
                foreach (var item in nodeNumbers)
                {
                    OGdesigner.PreviewDelete(item.ID);
                }
            }
            OGdesigner.PreviewStart();
            nodeNumbers = NumberNodes();
            OGdesigner.PreviewAdd(nodeNumbers.ToArray());
            OGdesigner.Draw();
        }

        /// <summary>
        /// Each root of the project connection tree starts numbering at 1.
        /// </summary>
        private Entity[] NumberNodes()
        {
            List<Entity> lbls = new List<Entity>();
            foreach (var item in Project.Project.Instance.Connections.ConnectionTree)
            {
                WalkTree(1, item, lbls);
            }

            return lbls.ToArray();
        }

        /// <summary>
        /// Collects the entities of a node, then recurses only into children with the same wire
        /// type, so a change of type stops the walk on that branch; the set drops duplicates.
        /// </summary>
        private void GetNodeEntities(ConnectionNode node, ref HashSet<Entity> wires)
        {
            var nodeEnts = designer.EntManager.GetEntitiesByConnectionID(node.ID);
            if (nodeEnts != null)
            {
                foreach (var item in nodeEnts)
                {
                    wires.Add(item);
                }
            }

            foreach (var item2 in node.Children)
            {
                if (item2.WireTypeID == node.WireTypeID)
                {
                    GetNodeEntities(item2, ref wires);
                }
            }
        }

        /// <summary>
        /// Walk connection tree
        /// </summary>
        /// <param name="currentCount">Ordinal position of node in children</param>
        /// <param name="node"></param>
        /// <param name="lbls"></param>
        private void WalkTree(int currentCount, ConnectionNode node, List<Entity> lbls)
        {
            AddLbl(node, currentCount, lbls);
            currentCount++;
            foreach (var item in node.Children)
            {
                WalkTree(currentCount, item, lbls);
            }
        }

        /// <summary>
        /// Orders products into a greedy nearest-neighbour chain. It sorts by X, starts from start
        /// or the smallest-X product, then keeps appending the closest remaining one. Example: X
        /// positions 0, 10, 3 with no start give 0, 3, 10. An empty list is returned as passed.
        /// </summary>
        protected List<ProductInsert> OrderPreSelectByClosest(List<ProductInsert> products, ProductInsert start)
        {
            if (products.Count > 0)
            {

                List<ProductInsert> inOrder = products.OrderBy(x => x.GetConnectionLoc().X).ToList();

                //now step through and order in a line
                List<ProductInsert> ret = new List<ProductInsert>();

                if (start == null)
                {
                    //try first item (sorted by product starting spot
                    start = inOrder[0];
                }

                ret.Add(start);
                // When start is not in the list, nothing is removed and it only leads the result.
                inOrder.Remove(start);

                // The loop ends when every product is placed; the null check covers Closest
                // finding nothing.
                while (inOrder.Count > 0)
                {
                    var loc = Closest(ret.Last(), inOrder);
                    if (loc == null)
                        break;
                    ret.Add(loc);
                    inOrder.Remove(loc);
                }

                return ret;
            }
            return products;
        }

        /// <summary>
        /// Re-reads pending settings and makes sure a wire type exists, cancelling when there is no
        /// product schedule. With two or more preselected products it chains them and commits at
        /// once; otherwise it clears the selection and begins interactive picking.
        /// </summary>
        public override void Start()
        {
            //maybe we are dynamically generated, and only need to restart using same parameters that being selected products
            if (RefreshWireSettings)
            {
                RefreshWireSettings = false;
                CurveHeight = Project.Project.Instance.Units.ConvertFeetTo(Project.Project.Instance.settings.User.DefaultWireHeight, true);
                DynamicHeight = Project.Project.Instance.settings.User.DynamicWireHeight;
            }

            if (wireType == null)
            {
                if (Project.Project.Instance.ProductSchedule == null)
                {
                    Cancel();
                    return;
                }

                WireType = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
                if (WireType != null && WireType.Model2D != null)
                {
                    // The first symbol of the type's 2D model is cast to Polyline to take its line
                    // style.
                    var line = (Polyline)WireType.Model2D.Symbol[0];
                    LineStyle = line.Style;
                    wireName = WireType.Label;
                }
            }

            if (SelectedProducts.Count > 1)
            {


                var prods = SelectedProducts;
                // When UseInsertionOrder is true, the preselection is reordered by proximity;
                // otherwise selection order is kept.
                if (UseInsertionOrder)
                {
                    prods = OrderPreSelectByClosest(SelectedProducts, null);
                }



                //build using hints (pick.locations)

                for (int i = 0; i < prods.Count; i++)
                {
                    usedInsertsEndPoints.Add(prods[i]);
                    if (i < prods.Count - 1)
                    {
                        WireHints.Add(new CustomSpline(prods[i], prods[i + 1], pick.Locations));
                    }
                }
                Execute();
            }
            else
            {


                // StepCompleted with an empty selection only re-syncs the highlight, since its
                // two-product check adds no hint.
                selectedEntities.Clear();
                currentStep = pick;
                StepCompleted();
                currentStep.Begin();
                RefreshNodeNumbers();
                RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{0} - Left-click to select Controls/Luminaires in order", StatusBarName));
            }
        }

        /// <summary>
        /// Cancel commits whatever has been collected, through Execute, instead of discarding it.
        /// </summary>
        public override void Cancel()
        {
            Execute();
        }

        /// <summary>
        /// Commits the command. With two or more used ends, it records undo, builds real wires from
        /// every hint, registers them as connections, updates labels and the scene, and selects the
        /// result. Otherwise it only reports that more products are needed. The preview is always
        /// ended and the view redrawn.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            var ends = usedInsertsEndPoints.ToList();
            if (ends.Count > 1)
            {

                // set up connections between ends of spline 
                List<Entity> toDelete = new List<Entity>();

                List<DrawingEntity> prodDE = new List<DrawingEntity>();

                // prodAID takes the first enumerated end and prodBID the last, so both are set
                // once there are at least two.
                int prodAID = -1;
                int prodBID = -1;
                foreach (var item in ends)
                {
                    prodDE.Add(new DrawingEntity(designer.DesignerID, item));

                    if (prodAID < 0)
                    {
                        prodAID = item.ProductID;
                    }
                    else
                    {
                        prodBID = item.ProductID;
                    }
                }

                if (!LayerAdded)
                {
                    LayerAdded = DetermineWireLayer(prodAID, prodBID);
                }

                // The run information is captured before any wire is created, so the undo record
                // holds the run as it was.
                if (WriteUndo)
                {
                    var nodesInformation = Project.Project.Instance.Connections.GetRunInformation(prodDE, WireType.ID, designer.DesignerID);
                    undoRedo.CreateUndo(nodesInformation.Item2).AddNodes(nodesInformation.Item1);
                }

                // CreateWires calls DetermineWireLayer again with the same IDs and overwrites
                // LayerAdded.
                var wires = CreateWires(WireHints, false, prodAID, prodBID);

                List<int> wireIDs = new List<int>();
                foreach (var item in wires)
                {
                    wireIDs.Add(item.ID);
                }

                try
                {
                    // The wire IDs are captured first; if registering throws, any ID no longer
                    // found in wires afterwards has its entity removed, and the user sees an error
                    // bar.
                    Project.Project.Instance.Connections.AddConnections2(prodDE.ToArray(), wires, WireType.ID, ref toDelete, true);


                }
                catch (Exception ex)
                {
                    for (int i = 0; i < wireIDs.Count; i++)
                    {
                        bool found = false;
                        foreach (var item in wires)
                        {
                            if (item.ID == wireIDs[i])
                            {
                                found = true;
                            }
                        }
                        if (!found)
                        {
                            designer.EntManager.RemoveEntity(wireIDs[i], true);
                        }
                    }
                    designer.UI.ShowNotificationBar("Not all connections could be made: " + ex.Message, AppUIController.NotificationType.Error, 0, true);
                }

                if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                {
                    EntityChanges labelChanges = designer.EntManager.WireLengthLabels.SyncLabels(selectedEntities);
                    if (labelChanges.HasChanges)
                    {
                        OGdesigner.SceneRemove(labelChanges.CombinedRemovedModified);
                        OGdesigner.SceneAdd(labelChanges.CombinedModifiedAdded, true);
                    }
                }

                if (LayerAdded)
                {
                    OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                    OGdesigner.SceneAdd(wires.ToArray(), true);
                }
                else
                {
                    OGdesigner.SceneAdd(wires.ToArray(), true);
                }

                // The selection becomes the new wires plus the current versions of entities in
                // toDelete that still exist.
                selectedEntities = wires.ToHashSet<Entity>();

                foreach (var item in toDelete)
                {
                    var newItem = designer.EntManager.GetEntity(item.ID);
                    if (newItem != null)
                        selectedEntities.Add(newItem);
                }

                // Redo needs the run information after the change, so it is read again to take in
                // all linked wires, and its entities replace those of the redo record.
                if (WriteUndo)
                {
                    foreach (var item in toDelete)
                    {
                        selectedEntities.Add(item);

                    }
                    var redo = undoRedo.CreateRedo(selectedEntities);
                    {
                        //need to create to changes for undo/redo (to get all linked wires in all rooms)
                        //causes inefficency (but no other way)
                        var nodeInformation = Project.Project.Instance.Connections.GetRunInformation(prodDE, WireType.ID, designer.DesignerID);
                        redo.Ents = nodeInformation.Item2.ToArray();
                        redo.AddNodes(nodeInformation.Item1);
                        CreateUndoItem(null);
                    }
                }

                // Reports the number of wires built, which equals the number of hints that
                // produced a spline.
                RaiseCommandStatusChanged(StatusTypes.Done, $"{StatusBarName} - Wire created between {wires.Count} Products");
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Done, $"{StatusBarName} - You must select 2 or more Products to make connection");
            }
            OGdesigner.Draw();
            return true;
        }
    }
}
