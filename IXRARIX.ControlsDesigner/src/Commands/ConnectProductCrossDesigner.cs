/*
 * Runs an interactive command that wires a product insert in one drawing design to a product
 * insert in another. The first pick is stored, the user switches designs, DesignerDataChanged
 * re-attaches the command to the newly active designer, and the second pick triggers Execute.
 * Symbol-group products resolve to a sub-insert, either automatically or through a
 * PickSymbolGroupSubInsert command that is handed this command and whose choice arrives through
 * SubInsertSelected. Execute asks the connection manager for a bridge connection. CreateTags then
 * places a label and curved lead at each end, files the new objects for undo in every affected
 * design and commits one undo point per side.
 */
namespace IXRARIX.ControlsDesigner.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Drawing;
    using IXRARIX.BaseDesigner;
    using IXRARIX.BaseDesigner.Commands;
    using IXRARIX.BaseDesigner.Drawing;
    using IXRARIX.BaseDesigner.Information;
    using IXRARIX.OpenGLDesigner;
    using IXRARIX.OpenGLDesigner.Commands;
    using IXRARIX.BaseDesigner.EntityManager;
    using IXRARIX.Project;
    using IXRARIX.BaseDesigner.Project;

    [System.ComponentModel.DisplayName("Connect Designs")]
    public class ConnectProductCrossDesigner : baseOpenGLCommand, IPickSymGrpCommand
    {
        /// <summary>
        /// pick collects one clicked product; repeat wraps it so the same step runs again for the
        /// second product after a design switch.
        /// </summary>
        protected SelectionStep pick;
        protected RepeatStep repeat;
        /// <summary>
        /// Maps a picked symbol-group insert to the sub-insert that the wire actually attaches to.
        /// When an entry exists, Execute and CreateTags use the sub-insert's drawing and entity in
        /// place of the picked insert.
        /// </summary>
        public Dictionary<ProductInsert, DrawingEntity> subInserts = new Dictionary<ProductInsert, DrawingEntity>();
        private LineStyle LineStyle { get; set; }
        /// <summary>
        /// Offset, in project units, from an insert's connection point to its tag label; the
        /// constructor sets it to three feet converted to the project's units.
        /// </summary>
        private double CurveHeight { get; set; }

        public ConnectProductCrossDesigner(LayoutDesigner designer) : base((OpenGLDesigner)designer)
        {
            this._id = 1;
            this._name = "ConnectProductCrossDesigner";
            this._shortcutKey = "wx";
            StatusBarName = "CROSS CONNECT";
            this.showEndButton = true;
            this.DefineSteps();
            // Order matters here. The WireType setter may overwrite both colour and style from the
            // wire's line style. The Model2D block then overwrites LineStyle again, so the style
            // finally comes from that polyline whenever the default wire has a 2D model.
            LineColor = Color.FromArgb(76, 174, 76);
            LineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);
            // The null-conditional leaves WireType null when the project has no product schedule;
            // the style block is then skipped and the defaults above stay.
            WireType = Project.Instance.ProductSchedule?.GetDefaultWireType(true);
            if (WireType != null && WireType.Model2D != null)
            {
                // The wire's 2D model is expected to hold a Polyline as its first symbol; that
                // polyline's style and the wire's label become the command's defaults.
                var wirepl = (Polyline)WireType.Model2D.Symbol[0];
                LineStyle = wirepl.Style;
                WireName = WireType.Label;
            }
            CurveHeight = Project.Instance.Units.ConvertFeetTo(3, true);
        }

        /// <summary>
        /// Yields zero, one or two inserts, with first before last; Execute treats a count above
        /// one as both picks done.
        /// </summary>
        protected List<ProductInsert> SelectedProducts
        {
            get
            {
                List<ProductInsert> retVal = new List<ProductInsert>();
                if (this.first != null)
                    retVal.Add(this.first);
                if (this.last != null)
                    retVal.Add(this.last);
                return retVal;
            }
        }

        /// <summary>
        /// Zero means unset. Start fills it with the starting designer's ID only in that case, so
        /// the value survives the command being re-attached to other designers.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("InitialDesignerID")]
        public int InitialDesignerID { get; set; }

        /// <summary>
        /// Resolved from InitialDesignerID on every read. Execute uses its ParentDesignerID as the
        /// drawing that holds the first pick.
        /// </summary>
        private EntityManager InitialDesigner
        {
            get
            {
                return Project.Instance.GetDrawingEntities(InitialDesignerID);
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Type")]
        [System.ComponentModel.Category("Product")]
        [System.ComponentModel.Editor("combo", "products")]
        public int ProductID
        {
            get
            {
                // Falls back to the schedule's default wire type when none is set, so the combo
                // has an ID to show before a wire is chosen.
                return WireType != null ? WireType.ID : Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
            }
            set
            {
                // Only wire products are accepted; an unknown ID or a non-wire product leaves
                // WireType unchanged.
                Product selnProd = Project.Instance.ProductSchedule.GetProduct(value);
                if (selnProd != null && selnProd.Type == Product.ObjectType.Wire)
                    WireType = selnProd;
            }
        }

        Product wireType;
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Type")]
        [System.ComponentModel.Description("Type of wire between products")]
        [System.ComponentModel.Editor("combo", "products")]
        public Product WireType
        {
            get
            {
                return wireType;
            }
            set
            {
                // Assigning a wire also resets the command's drawing defaults: colour and style
                // are copied from the wire's line style when it has one, otherwise the previous
                // values stay.
                wireType = value;
                if (wireType != null)
                {
                    var wireStyle = wireType.GetWireLineStyle();
                    if (wireStyle != null)
                    {
                        LineColor = wireStyle.Color;
                        LineStyle = wireStyle.Style;
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Label")]
        [System.ComponentModel.Description("Type of wire between products")]
        public string WireName { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Color")]
        public Color LineColor { get; set;}

        /// <summary>
        /// Window selection and the global filters are turned off so that the pick returns single
        /// clicked entities. CmdFilter is a one-element array left at its default element.
        /// </summary>
        protected virtual void DefineSteps()
        {
            this.pick = new SelectionStep((baseOpenGLCommand)this, BaseCommand.StatusTypes.PROMPT_GET, string.Format("{0} - Left-click to select a Product in this Design", StatusBarName), 
                "Select")
            {
                allowWindowSelect = false,
                UseGlobalFilters = false,
                CmdFilter = new EntityManager.SelectionFilter[1]
            };
            // The repeat step re-runs pick, so the second product is collected by the same
            // selection logic.
            this.repeat = new RepeatStep((baseOpenGLOperationStep)this.pick, (baseOpenGLCommand)this, BaseCommand.StatusTypes.PROMPT_GET, "", "GetBasepoint");
            this.steps = new List<OperationStep>() {
                (OperationStep)this.pick,
                (OperationStep)this.repeat
            };
        }

        /// <summary>
        /// first is the insert picked in the starting design and last is the one picked after
        /// switching; CreateTags clears both once the tags exist.
        /// </summary>
        ProductInsert first;
        ProductInsert last;

        /// <summary>
        /// Runs after each pick. It mirrors the selection into the designer's highlight set and
        /// drops any preview, then fills first on the first pick or last on a later one. A pick
        /// that is not a ProductInsert returns early and leaves that slot null, so the user simply
        /// picks again.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.PreviewEnd();
            if (selectedEntities.Count > 0 && first == null)
            {
                first = selectedEntities.First() as ProductInsert;
                if (first == null)
                    return;
                // Cleared so the repeat step starts the next pick with an empty selection.
                selectedEntities.Clear();
                Product prod = Project.Instance.ProductSchedule.GetProduct(first.ProductID);
                // A symbol group is not wired directly. A sub-insert matching WireType is looked
                // up; if none is found, the group's own drawing is opened so the user can choose
                // one.
                if (prod.IsSymbolGroup)
                {
                    DrawingEntity? connectInsert = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, first, new List<Product> { WireType });
                    if (connectInsert != null)
                    {
                        subInserts[first] = connectInsert.Value;
                    }
                    else
                    {
                        // Remembering the group insert makes DesignerDataChanged start the
                        // sub-insert picker instead of re-attaching this command. A
                        // storedPreviousDrawID of 0 tells SubInsertSelected not to restore
                        // PreviousDesignerData for a first pick.
                        selectedSymbolGroupInsert = first;
                        BaseDesignerData data = Project.Instance.SymGroupManager.GetGroup(prod.ID).GetDrawDataForInsert(designer.DesignerID, first.ID);
                        storedPreviousDrawID = 0;
                        // Returning here skips the preview and hint; work resumes in
                        // DesignerDataChanged once the group drawing is active.
                        Project.Instance.UI.RaiseActivateDesignerFromData(data);
                        return;
                    }
                }
                // Previews depth numbers for the existing connection tree in this design, to help
                // choose where to connect.
                OGdesigner.PreviewAdd(NumberNodes());
                // The format puts StatusBarName into slot 1 and the fixed count 1 into slot 0,
                // e.g. "CROSS CONNECT - 1 Products selected, now change to end point Design".
                this.pick.hint = this.repeat.hint = string.Format("{1} - {0} Products selected, now change to end point Design", 1, StatusBarName);
            }
            else if (selectedEntities.Count > 0 && first != null)
            {
                // Second product: it gets the same symbol-group handling as the first, and then
                // the connection is built straight away.
                last = selectedEntities.First() as ProductInsert;
                if (last == null)
                    return;
                selectedEntities.Clear();
                Product prod = Project.Instance.ProductSchedule.GetProduct(last.ProductID);
                if (prod.IsSymbolGroup)
                {
                    DrawingEntity? connectInsert = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, last, new List<Product> { WireType });
                    if (connectInsert != null)
                    {
                        subInserts[last] = connectInsert.Value;
                    }
                    else
                    {
                        selectedSymbolGroupInsert = last;
                        BaseDesignerData data = Project.Instance.SymGroupManager.GetGroup(prod.ID).GetDrawDataForInsert(designer.DesignerID, last.ID);
                        storedPreviousDrawID = Project.Instance.PreviousDesignerData.ID;   //store current so can determine when coming back, Auto find sub insert just didn't work
                        Project.Instance.UI.RaiseActivateDesignerFromData(data);
                        return;
                    }
                }
                RaiseCommandStatusChanged(StatusTypes.PROMPT_GET, string.Format("{0} - Creating cross-design connection", StatusBarName));
                // Execute runs immediately after the second pick; there is no confirmation step.
                Execute();
            }
            // Redraws after either branch, and also when nothing usable was picked.
            OGdesigner.Draw();
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Set when the command is re-attached to a new designer, so the switch prompt shows
            // once, on the first mouse move there.
            if (initialSwitchMsg)
            {
                RaiseCommandStatusChanged(StatusTypes.PROMPT_GET, string.Format("{0} - Switched Designers, Left-click to select Product to connect to", StatusBarName));
                initialSwitchMsg = false;
            }
            return base.HandleMouseMove(e);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click finishes the command through Execute, which only connects when both
            // picks are present.
            if (e.Button == MouseButtons.Right)
                return Execute();
            return base.HandleMouseUp(e);
        }


        /// <summary>
        /// Called when the active design changes. A pending symbol-group insert starts the
        /// sub-insert picker in the new designer. A switch between two drawings moves this command
        /// onto the new designer. Any other switch with a previous design, such as to a non-drawing
        /// design, cancels.
        /// </summary>
        public override void DesignerDataChanged(BaseDesignerData currentData, BaseDesigner currentDesigner)
        {
            if (currentDesigner != null && Project.Instance.PreviousDesignerData != null)
            {
                if (selectedSymbolGroupInsert != null)
                {
                    OpenGLDesigner openGLDesigner = (OpenGLDesigner)currentDesigner;
                    PickSymbolGroupSubInsert symCMD = new PickSymbolGroupSubInsert(openGLDesigner);
                    symCMD.connectCommand = this;
                    symCMD.previousDrawData = Project.Instance.PreviousDesignerData;
                    // The picker becomes the current command. This command stays referenced
                    // through connectCommand with first, last and subInserts intact.
                    currentDesigner.StartCommand(symCMD, new List<Entity>());
                    designer.PropertyPanel.SetCommandProperties(symCMD);
                    openGLDesigner.FocusGLControl();
                    return;
                }
                if (currentData.KindOfDesigner == BaseDesignerData.Kind.DRAWING && Project.Instance.PreviousDesignerData.KindOfDesigner == BaseDesignerData.Kind.DRAWING)
                {
                    OpenGLDesigner openGLDesigner = (OpenGLDesigner)currentDesigner;
                    openGLDesigner.SetCurrentCommand(this);
                    // Later picks, tags and undo records use designer, so it must point at the new
                    // designer before the next pick.
                    designer = openGLDesigner;
                    initialSwitchMsg = true;
                    // A fresh lastStack keeps pick state from the previous designer from carrying
                    // over.
                    pick.lastStack = new List<int>();
                    openGLDesigner.PropertyPanel.SetCommandProperties(this);
                    return;
                }
                Cancel();
            }
        }

        /// <summary>
        /// Stores the chosen layer in wireLayer and whether a layer was created in LayerAdded. Both
        /// reflect only the most recent call; a null manager or wire type leaves them untouched.
        /// </summary>
        private void DetermineWireLayer(EntityManager ents, int prodAID, int prodBID)
        {
            if (ents != null && wireType != null)
            {
                wireLayer = ents.Layers.DetermineConnectionLayer(wireType.ID, true, out LayerAdded, prodAID, prodBID).ID;
            }
        }

        /// <summary>
        /// Builds the visible ends of a new connection. In each of designers A and B it places a
        /// wipeout label whose tag text names the other insert, plus a spline lead from the label
        /// to the insert. Sub-inserts get their own tags in their drawings. Objects are grouped per
        /// designer so each undo record can include what was placed in the other designs.
        /// </summary>
        private void CreateTags(ConnectionNode result, ProductInsert a, ProductInsert b, int DesignerA, int DesignerB, UndoRedo AUndo, UndoRedo BUndo)
        {
            // Keyed by designer ID; when A and B are the same design, only one set exists and both
            // ends share it.
            Dictionary<int, HashSet<Entity>> createdObs = new Dictionary<int, HashSet<Entity>>();
            createdObs.Add(DesignerA, new HashSet<Entity>());
            if(DesignerA != DesignerB)
                createdObs.Add(DesignerB, new HashSet<Entity>());
            Product prodA = Project.Instance.ProductSchedule.GetProduct(a.ProductID);
            Product prodB = Project.Instance.ProductSchedule.GetProduct(b.ProductID);
            BaseDesignerData DrawDataA = Project.Instance.GetDrawingData(DesignerA);
            BaseDesignerData DrawDataB = Project.Instance.GetDrawingData(DesignerB);
            if (prodA != null && prodB != null && DrawDataA != null && DrawDataB != null)
            {
                DetermineWireLayer(DrawDataA.EntMgr, a.ProductID, b.ProductID);
                string lblText = Connection.GetConnectionTagText(new DrawingEntity(DesignerA, a), new DrawingEntity(DesignerB, b), WireType.ID);
                EntityManager ems = Project.Instance.GetDrawingEntities(DesignerA);
                // Example: with CurveHeight 3 and the connection point at (10, 20), the label's
                // top-left corner sits at (7, 23).
                var lbl = ems.CreateText(new Vector3(a.GetConnectionLoc().X, a.GetConnectionLoc().Y, 0) + new Vector3(-CurveHeight, CurveHeight, 0),
                    lblText,
                    LineColor, Project.Instance.GetDrawingEntities(DesignerA).ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Top, wireLayer);
                lbl.HasWipeout = true;
                EntityManager em = Project.Instance.GetDrawingEntities(DesignerA);
                // The lead starts one label height right and one label height down from the label
                // basepoint. For example, height 1 and basepoint (7, 23) give (8, 22). The lead
                // runs to the connection point with a round cap at the label end.
                Vector3 endCurveStart = lbl.Basepoint + new Vector3(DrawDataA.EntMgr.ProductLabelHeight, -DrawDataA.EntMgr.ProductLabelHeight, 0);
                Spline curve = em.CreateSplineWire(endCurveStart, new Vector3(a.GetConnectionLoc().X, a.GetConnectionLoc().Y, 0),
                    Project.Instance.settings.User.DynamicWireHeight, Project.Instance.settings.User.DefaultWireHeight, LineColor, LineStyle, wireLayer);
                curve.StartCap = new LineCap(LineCap.CapStyle.Round);
                curve.ConnectionID = result.ID;
                lbl.ConnectionID = result.ID;
                result.Parent.WireTypeID = WireType.ID;
                createdObs[DesignerA].Add(lbl);
                createdObs[DesignerA].Add(curve);

                // The layer is recomputed for B's manager before B's label, so wireLayer now
                // refers to B's layers.
                DetermineWireLayer(DrawDataB.EntMgr, a.ProductID, b.ProductID);
                lblText = Connection.GetConnectionTagText(new DrawingEntity(DesignerB, b), new DrawingEntity(DesignerA, a), WireType.ID);
                EntityManager ems1 = Project.Instance.GetDrawingEntities(DesignerB);
                var lbl1 = ems1.CreateText(new Vector3(b.GetConnectionLoc().X, b.GetConnectionLoc().Y, 0) + new Vector3(-CurveHeight, CurveHeight, 0),
                    lblText,
                    LineColor, Project.Instance.GetDrawingEntities(DesignerB).ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Top, wireLayer);
                lbl1.HasWipeout = true;
                EntityManager em1 = Project.Instance.GetDrawingEntities(DesignerB);
                Vector3 endCurveStart1 = lbl1.Basepoint + new Vector3(DrawDataB.EntMgr.ProductLabelHeight, -DrawDataB.EntMgr.ProductLabelHeight, 0);
                Spline curve1 = em1.CreateSplineWire(endCurveStart1, new Vector3(b.GetConnectionLoc().X, b.GetConnectionLoc().Y, 0),
                    Project.Instance.settings.User.DynamicWireHeight, Project.Instance.settings.User.DefaultWireHeight, LineColor, LineStyle, wireLayer);
                curve1.StartCap = new LineCap(LineCap.CapStyle.Round);
                curve1.ConnectionID = result.ID;
                lbl1.ConnectionID = result.ID;
                result.WireTypeID = WireType.ID;
                createdObs[DesignerB].Add(lbl1);
                createdObs[DesignerB].Add(curve1);

                // LayerAdded reflects only the last DetermineWireLayer call, and only the current
                // designer's layer panel is refreshed.
                if (LayerAdded)
                    ((BaseDesigner)OGdesigner).LayersPanel.UpdateLayers(Project.Instance.GetDrawingEntities(designer.DesignerID).Layers);

                // Each side's far-end reference prefers the sub-insert, so a sub-insert's tag
                // names the other side's sub-insert when there is one.
                DrawingEntity subInsertRef = subInserts.ContainsKey(a) ? subInserts[a] : new DrawingEntity(DesignerA, a);
                DrawingEntity subDestInserRef = subInserts.ContainsKey(b) ? subInserts[b] : new DrawingEntity(DesignerB, b);

                if (subInserts.ContainsKey(a))
                {
                    Entity[] twoEnts = CreateSubInsertTag(result, subInserts[a].DrawingID, subInserts[a].Ent as ProductInsert, subDestInserRef.DrawingID, subDestInserRef.Ent as ProductInsert);
                    if (!createdObs.ContainsKey(subInserts[a].DrawingID))
                        createdObs.Add(subInserts[a].DrawingID, new HashSet<Entity>());
                    foreach (Entity e in twoEnts)
                        createdObs[subInserts[a].DrawingID].Add(e);
                }
                if (subInserts.ContainsKey(b))
                {
                    Entity[] twoEnts = CreateSubInsertTag(result, subInserts[b].DrawingID, subInserts[b].Ent as ProductInsert, subInsertRef.DrawingID, subInsertRef.Ent as ProductInsert);
                    if (!createdObs.ContainsKey(subInserts[b].DrawingID))
                        createdObs.Add(subInserts[b].DrawingID, new HashSet<Entity>());
                    foreach (Entity e in twoEnts)
                        createdObs[subInserts[b].DrawingID].Add(e);
                }

                // Only objects belonging to the active designer are pushed into its scene here.
                if (createdObs.ContainsKey(designer.DesignerID))
                    OGdesigner.SceneAdd(createdObs[designer.DesignerID].ToArray(), true);

                // The picks are reset before undo recording, leaving the command ready for a new
                // connection.
                selectedEntities.Clear();
                first = null;
                last = null;
                (var buSortRes, var buRemovedPLs) = Project.Instance.Connections.GetRunInformation(new List<DrawingEntity>() { subDestInserRef }, WireType.ID, subDestInserRef.DrawingID);
                EntityManager buEM = Project.Instance.GetDrawingEntities(DesignerB);
                // Each side's redo record takes that designer's wires and the objects created in
                // every other design. It also gets the run nodes computed for that side's
                // reference before both undo points are committed.
                var buB4 = BUndo.CreateRedo(designer, buEM.GetAllWires());
                foreach (var key in createdObs.Keys)
                {
                    if (key != DesignerB)
                        buB4.AdditionalDesignUndo(key, createdObs[key]);
                }
                (var asBuSortRes, var asBuRemovedPLs) = Project.Instance.Connections.GetRunInformation(new List<DrawingEntity>() { subInsertRef }, WireType.ID, subInsertRef.DrawingID);
                EntityManager asBuEM = Project.Instance.GetDrawingEntities(DesignerA);
                var asBuB4 = AUndo.CreateRedo(designer, asBuEM.GetAllWires());
                foreach (var key in createdObs.Keys)
                {
                    if (key != DesignerA)
                        asBuB4.AdditionalDesignUndo(key, createdObs[key]);
                }
                buB4.AddNodes(buSortRes);
                asBuB4.AddNodes(asBuSortRes);
                designer.UndoRedo.CommitUndoPoint("Cross Designer Connect", AUndo, DesignerA);
                designer.UndoRedo.CommitUndoPoint("Cross Designer Connect", BUndo, DesignerB);
            }
        }

        /// <summary>
        /// Places the same label and lead as each side in CreateTags, but in the sub-insert's
        /// drawing, with tag text pointing at destInsert. It returns the label and curve for the
        /// caller to file for undo and does not add them to any scene.
        /// </summary>
        private Entity[] CreateSubInsertTag(ConnectionNode result, int subInsertDrawingID, ProductInsert subInsert, int destInsertDrawingID, ProductInsert destInsert)
        {
            BaseDesignerData DrawData = Project.Instance.GetDrawingData(subInsertDrawingID);

            DetermineWireLayer(DrawData.EntMgr, subInsert.ProductID, destInsert.ProductID);
            string lblText = Connection.GetConnectionTagText(new DrawingEntity(subInsertDrawingID, subInsert), new DrawingEntity(destInsertDrawingID, destInsert), WireType.ID);
            EntityManager ems = Project.Instance.GetDrawingEntities(subInsertDrawingID);
            var lbl = ems.CreateText(new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0) + new Vector3(-CurveHeight, CurveHeight, 0),
                lblText,
                LineColor, Project.Instance.GetDrawingEntities(subInsertDrawingID).ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Top, wireLayer);
            lbl.HasWipeout = true;
            EntityManager em = Project.Instance.GetDrawingEntities(subInsertDrawingID);
            Vector3 endCurveStart = lbl.Basepoint + new Vector3(DrawData.EntMgr.ProductLabelHeight, -DrawData.EntMgr.ProductLabelHeight, 0);
            Spline curve = em.CreateSplineWire(endCurveStart, new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0),
                Project.Instance.settings.User.DynamicWireHeight, Project.Instance.settings.User.DefaultWireHeight, LineColor, LineStyle, wireLayer);
            curve.StartCap = new LineCap(LineCap.CapStyle.Round);
            curve.ConnectionID = result.ID;
            lbl.ConnectionID = result.ID;
            return new Entity[] { lbl, curve };
        }

        int wireLayer;
        bool LayerAdded;

        /// <summary>
        /// Builds preview labels that number each connection node by depth: roots get 1, children 2
        /// and grandchildren 3, starting again at 1 for every root.
        /// </summary>
        private Entity[] NumberNodes()
        {
            List<Entity> lbls = new List<Entity>();
            foreach (ConnectionNode item in Project.Instance.Connections.ConnectionTree)
            {
                WalkTree(1, item, lbls);
            }
            return lbls.ToArray();
        }

        private void WalkTree(int currentCount, ConnectionNode node, List<Entity> lbls)
        {
            AddLbl(node, currentCount, lbls);
            // Incremented once before the loop, so all siblings share the same number.
            currentCount++;
            foreach (var item in node.Children)
            {
                WalkTree(currentCount, item, lbls);
            }
        }

        private void AddLbl(ConnectionNode node, int lvl, List<Entity> lbls)
        {
            // Only nodes with a product in the current designer get a label; the others still pass
            // their depth on to their children.
            if (node != null && node.Product != null && node.DrawingID == designer.DesignerID)
            {
                // Built with a preview ID and previewColor, and centred on the node's connection
                // point.
                var lbl = new Text(OGdesigner.PreviewId())
                {
                    Content = lvl.ToString(),
                    Font = new Font(FontFamily.GenericSansSerif, 2)
                };
                lbl.Color = previewColor;
                lbl.HorizontalAlignment = Text.HAlign.Center;
                lbl.VerticalAlignment = Text.VAlign.Center;
                lbl.Basepoint = node.Product.GetConnectionLoc();
                lbls.Add(lbl);
            }
        }
        
        /// <summary>
        /// Prompts for the first pick and records the starting designer. If a ProductInsert is
        /// already selected, it becomes first and the user is asked to switch design. Otherwise
        /// StepCompleted runs on the current selection, which records nothing when no ProductInsert
        /// is present, and the pick step begins.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.PROMPT, string.Format("{0} - Left-click to select a Product in this Design", StatusBarName));
            if (InitialDesignerID == 0)
                InitialDesignerID = designer.DesignerID;
            if (selectedEntities.Count >= 1)
            {
                // With several selected entities, the last ProductInsert in the selection list is
                // used.
                var prod1 = selectedEntities.LastOrDefault(x => x is ProductInsert);
                if (prod1 == null)
                {
                    currentStep = pick;
                    StepCompleted();
                    currentStep.Begin();
                    return;
                }
                else
                {
                    first = (ProductInsert)prod1;
                    selectedEntities.Clear();
                    currentStep = pick;
                    pick.hint = string.Format("{0} - Switch to end point Design", StatusBarName);
                    OGdesigner.SelectedClear();
                    OGdesigner.SelectedAdd(new Entity[] { prod1 });
                    OGdesigner.Draw();
                    currentStep.Begin();
                    return;
                }
            }
            else
            {
                currentStep = pick;
                StepCompleted();
                currentStep.Begin();
            }
        }

        /// <summary>
        /// Cancelling goes through Execute. With two picks on different designs the connection is
        /// still made; otherwise only the error status is raised.
        /// </summary>
        public override void Cancel()
        {
            Execute();
        }

        bool initialSwitchMsg;

        /// <summary>
        /// Connects only when both picks exist and the current designer differs from
        /// InitialDesigner's ParentDesignerID. Each end resolves to its sub-insert if one was
        /// chosen. Undo snapshots are taken before AddBridgeConnections2; if that call throws, it
        /// is retried with the ends swapped and fresh snapshots. Failures become a notification,
        /// and the command then hands over to the select command.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();

            OGdesigner.SelectedClear();
            List<ProductInsert> prods = SelectedProducts;
            selectedEntities.Clear();
            bool stopSettingCurrentDesigner = false;
            List<Entity> idsToHide = new List<Entity>();
            // Example: first picked in design 5 (ParentDesignerID 5) and last picked in design 8
            // connects, while both picks in design 5 fall through to the warning below.
            if (prods.Count > 1 && InitialDesigner.ParentDesignerID != designer.DesignerID)
            {
                try
                {
                    // The first pick is addressed through InitialDesigner.ParentDesignerID and the
                    // last through the current designer.
                    DrawingEntity SubInsertBDE = subInserts.ContainsKey(first) ? subInserts[first] : new DrawingEntity(InitialDesigner.ParentDesignerID, first);
                    DrawingEntity DestSubInsertBDE = subInserts.ContainsKey(last) ? subInserts[last] : new DrawingEntity(designer.DesignerID, last);
                    List<DrawingEntity> destInserts = new List<DrawingEntity>
                    {
                        SubInsertBDE,
                        DestSubInsertBDE
                    };
                    int AprodID = Project.Instance.GetProductInsert(SubInsertBDE.DrawingID, SubInsertBDE.EntityID).ProductID;
                    int BprodID = Project.Instance.GetProductInsert(DestSubInsertBDE.DrawingID, DestSubInsertBDE.EntityID).ProductID;
                    DetermineWireLayer(designer.EntManager, AprodID, BprodID);
                    DetermineWireLayer(InitialDesigner, AprodID, BprodID);
                    List<ConnectionNode> result = null;
                    // AUndo1 snapshots the current designer's wires and BUndo1 snapshots
                    // InitialDesigner's. They reach CreateTags in swapped positions, so the
                    // current designer's snapshot is the one committed for DesignerB, which is the
                    // current designer.
                    UndoRedo AUndo1 = new UndoRedo(designer);
                    UndoRedo BUndo1 = new UndoRedo(designer);

                    (var sortRes, var removedPLs) = Project.Instance.Connections.GetRunInformation(destInserts, WireType.ID, DestSubInsertBDE.DrawingID);
                    AUndo1.CreateUndo(designer, designer.EntManager.GetAllWires());
                    (var asUserSortResults, var asUserRemovedPLs) = Project.Instance.Connections.GetRunInformation(destInserts, WireType.ID, SubInsertBDE.DrawingID);
                    BUndo1.CreateUndo(designer, InitialDesigner.GetAllWires());
                    // Run nodes computed before the change are added to each before-snapshot.
                    AUndo1.GetBefore.AddNodes(sortRes);
                    BUndo1.GetBefore.AddNodes(asUserSortResults);
                    try
                    {
                        // Bridges from the first end to the last; idsToHide is filled through the
                        // ref argument.
                        result = Project.Instance.Connections.AddBridgeConnections2(SubInsertBDE.DrawingID, SubInsertBDE.EntityID, DestSubInsertBDE.Ent as ProductInsert, DestSubInsertBDE.DrawingID, WireType.ID, ref idsToHide);
                    }
                    catch
                    {
                        // The failed attempt's snapshots are discarded and the roles flip: BUndo1
                        // now holds the current designer's wires and AUndo1 holds
                        // InitialDesigner's, matching the reversed call.
                        AUndo1 = new UndoRedo(designer);
                        BUndo1 = new UndoRedo(designer);
                        (var sortRes1, var removedPLs1) = Project.Instance.Connections.GetRunInformation(destInserts, WireType.ID, SubInsertBDE.DrawingID);
                        BUndo1.CreateUndo(designer, designer.EntManager.GetAllWires());
                        (var asUserSortResults1, var asUserRemovedPLs1) = Project.Instance.Connections.GetRunInformation(destInserts, WireType.ID, DestSubInsertBDE.DrawingID);
                        AUndo1.CreateUndo(designer, InitialDesigner.GetAllWires());
                        AUndo1.GetBefore.AddNodes(sortRes1);
                        BUndo1.GetBefore.AddNodes(asUserSortResults1);
                        idsToHide = new List<Entity>();
                        // If this reversed attempt also throws, the outer catch reports it.
                        result = Project.Instance.Connections.AddBridgeConnections2(DestSubInsertBDE.DrawingID, DestSubInsertBDE.EntityID, SubInsertBDE.Ent as ProductInsert, SubInsertBDE.DrawingID, WireType.ID, ref idsToHide);
                        if (result != null)
                        {
                            // Tags are built with last as side A in the current designer. The flag
                            // keeps the normal CreateTags call below from running a second time.
                            CreateTags(result.FirstOrDefault(), last, first, designer.DesignerID, Project.Instance.PreviousDesignerData.ID, BUndo1, AUndo1);
                            stopSettingCurrentDesigner = true;
                        }
                    }
                    // Only the first node of the result is tagged.
                    if (result != null && !stopSettingCurrentDesigner)
                        CreateTags(result.FirstOrDefault(), first, last, Project.Instance.PreviousDesignerData.ID, designer.DesignerID, BUndo1, AUndo1);
                }
                catch (Exception ex)
                {
                    designer.UI.ShowNotificationBar("Connection could not be made: " + ex.Message, AppUIController.NotificationType.Error);
                }
                // Wire length labels are resynced for both picks even when the connection failed,
                // and changed labels are swapped in the scene.
                if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                {
                    WireLabelManager lbls = designer.EntManager.WireLengthLabels;
                    EntityChanges lblChanges = lbls.SyncLabels(prods.ToArray());
                    if (lblChanges.HasChanges)
                    {
                        OGdesigner.SceneRemove(lblChanges.CombinedRemovedModified);
                        OGdesigner.SceneAdd(lblChanges.CombinedModifiedAdded, true);
                    }
                }
                RaiseCommandStatusChanged(StatusTypes.INITIAL, string.Format("{0} - Command Finished", StatusBarName));
                // Ends the command by making the select command current.
                OGdesigner.SetCurrentCommand(((BaseDesigner)OGdesigner).CMDController.GetCMDByName("select"));
            }
            else if (prods.Count > 1)
            {
                // Both picks exist but lie in the same design.
                designer.UI.ShowNotificationBar("Must select product locations on different designs to make a cross design connection", AppUIController.NotificationType.Warning, 4000);
                RaiseCommandStatusChanged(StatusTypes.ERROR, string.Format("{0} - You must select 2 different designs", StatusBarName));
            }
            else
                RaiseCommandStatusChanged(StatusTypes.ERROR, string.Format("{0} - You must select 2 or more Products to make connection", StatusBarName));
            // Returns true on every path, including the error ones.
            return true;
        }

        /// <summary>
        /// Symbol-group insert waiting for a sub-insert choice; while it is non-null,
        /// DesignerDataChanged routes to the picker.
        /// </summary>
        ProductInsert selectedSymbolGroupInsert = null;
        /// <summary>
        /// Draw ID to restore as PreviousDesignerData after a sub-insert is chosen for the second
        /// pick; 0 means nothing to restore.
        /// </summary>
        int storedPreviousDrawID = 0;

        /// <summary>
        /// Receives the sub-insert chosen for the pending symbol-group insert. A null choice, or no
        /// pending insert, cancels the command, which runs Execute. Otherwise the choice is stored
        /// in subInserts and PreviousDesignerData is restored when a draw ID was stored. If last is
        /// already set, the connection is made at once.
        /// </summary>
        public void SubInsertSelected(DrawingEntity? drawEnt)
        {
            if (drawEnt != null && selectedSymbolGroupInsert != null)
            {
                subInserts[selectedSymbolGroupInsert] = drawEnt.Value;
                selectedSymbolGroupInsert = null;
                if (storedPreviousDrawID > 0)
                {
                    BaseDesignerData prevDraw = Project.Instance.GetDrawingData(storedPreviousDrawID);
                    if (prevDraw != null)
                    {
                        Project.Instance.PreviousDesignerData = prevDraw;
                    }
                }
                // When last is still null, the method ends without executing and the command waits
                // for the second pick.
                if (last != null)
                {
                    Execute();
                    return;
                }
            }
            else
                Cancel();
        }
    }
}
