/*
 * Connects two product inserts with a jump: rather than one continuous wire, each end gets a short
 * curved wire stub and a text tag that names the other end, all tied to a single connection node.
 * The user picks a start and an end product. StepCompleted stores them in first and last. When a
 * picked product is a symbol group, the code first tries to find a matching sub insert
 * automatically. If none is found, it switches to the group's own drawing and waits for
 * PickSymbolGroupSubInsert to call back through SubInsertSelected. Execute builds the bridge
 * connection, retrying with the ends reversed if the first attempt throws. CreateTags then turns
 * it into a jump, draws the tags and stubs in every affected drawing and records undo/redo state.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Drawing = IXRARIX.BaseDesigner.Drawing;
using EntityManager = IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.ControlsDesigner.Commands
{
    /// <summary>
    /// Implementing IPickSymGrpCommand lets PickSymbolGroupSubInsert hand the chosen sub insert
    /// back to this command through SubInsertSelected.
    /// </summary>
    [DisplayName("Jump Connect Products")]
    public class ConnectProductJump : baseOpenGLCommand, IPickSymGrpCommand
    {
        /// <summary>
        /// A single selection step serves both ends. StepCompleted tells the first pick from the
        /// second only by whether first is already set.
        /// </summary>
        protected SelectionStep pick;
        protected RepeatStep repeat;

        /// <summary>
        /// Set it through WireType rather than directly, so that LineColor and LineStyle follow the
        /// wire's line style.
        /// </summary>
        private Product wireType;
        /// <summary>
        /// Every DetermineWireLayer call overwrites wireLayer and LayerAdded, and they are read
        /// right afterwards by the tag and wire creation that follows. A later call for another
        /// drawing replaces the values of the earlier one.
        /// </summary>
        private int wireLayer;
        private bool LayerAdded;

        private LineStyle LineStyle { get; set; }
        /// <summary>
        /// Offset used to place each tag up and to the left of its product's connection point. The
        /// constructor sets it to 3 feet converted to project units.
        /// </summary>
        private double CurveHeight { get; set; }
        private ProductInsert first;
        private ProductInsert last;
        /// <summary>
        /// Non-null only while the user is choosing a sub insert inside a symbol group's drawing.
        /// DesignerDataChanged checks it to launch the pick command, and SubInsertSelected clears
        /// it.
        /// </summary>
        private ProductInsert selectedSymbolGroupInsert;
        /// <summary>
        /// Maps a top-level symbol group insert to the sub insert (drawing plus entity) that the
        /// connection actually attaches to. A product with no entry stands for itself in the
        /// current designer's drawing.
        /// </summary>
        private Dictionary<ProductInsert, DrawingEntity> subInserts = new Dictionary<ProductInsert, DrawingEntity>();

        /// <summary>
        /// Returns a new list of 0, 1 or 2 inserts each time. Execute treats a count above one as
        /// "both ends picked".
        /// </summary>
        protected List<ProductInsert> SelectedProducts
        {
            get
            {
                List<ProductInsert> selectedPIs = new List<ProductInsert>();
                if (first != null)
                    selectedPIs.Add(first);
                if (last != null)
                    selectedPIs.Add(last);
                return selectedPIs;
            }
        }

        [Browsable(true)]
        [DisplayName("Type")]
        [Category("Product")]
        [Editor("combo", "products")]
        public int ProductID
        {
            get
            {
                // When no wire type is set, this reports the project's default wire type ID
                // without storing it.
                return (WireType != null) ? WireType.ID : Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
            }
            set
            {
                // Values that do not resolve to a product of type Wire are ignored, so the
                // previous wire type stays in effect.
                Product prod = Project.Project.Instance.ProductSchedule.GetProduct(value);
                if (prod != null && prod.Type == Product.ObjectType.Wire)
                {
                    WireType = prod;
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Type")]
        [Description("Type of wire between products")]
        [Editor("combo", "products")]
        public Product WireType
        {
            get
            {
                return this.wireType;
            }
            set
            {
                // Setting null, or a wire with no line style, leaves LineColor and LineStyle
                // unchanged.
                this.wireType = value;
                if (this.wireType != null)
                {
                    Polyline wireInfo = this.wireType.GetWireLineStyle();
                    if (wireInfo != null)
                    {
                        LineColor = wireInfo.Color;
                        LineStyle = wireInfo.Style;
                    }
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Label")]
        [Description("Type of wire between products")]
        public string WireName
        {
            get;
            set;
        }

        [Browsable(false)]
        [DisplayName("Color")]
        public Color LineColor
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters here. DefineSteps runs first. The green default color and solid style are
        /// then set, and the WireType setter may override them. Finally, when the wire has a 2D
        /// model, its first symbol's style and the wire label override them again.
        /// </summary>
        public ConnectProductJump(LayoutDesigner designer) : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            this._id = 1;
            this._name = "ConnectProductJump";
            this._shortcutKey = "wx";
            this.StatusBarName = "JUMP CONNECT";

            showEndButton = true;
            DefineSteps();

            LineColor = Color.FromArgb(76, 174, 76);
            LineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);
            WireType = Project.Project.Instance.ProductSchedule?.GetDefaultWireType(true);

            if (WireType != null && WireType.Model2D != null)
            {
                // The first symbol of the wire's 2D model must be a Polyline; the cast throws
                // otherwise.
                Polyline polyline = (Polyline)WireType.Model2D.Symbol[0];
                LineStyle = polyline.Style;
                WireName = WireType.Label;
            }

            this.CurveHeight = Project.Project.Instance.Units.ConvertFeetTo(3,true);
        }

        protected virtual void DefineSteps()
        {
            // Window selection and the global filters are turned off, so one click yields the
            // single entity under the cursor.
            pick = new SelectionStep(this, BaseCommand.StatusTypes.SELECT, StatusBarName + " - Left-click to select a start Product", "Select") {
                allowWindowSelect = false,
                UseGlobalFilters = false,
                CmdFilter = new EntityManager.EntityManager.SelectionFilter[1]
            };
            
            // Wraps the pick step so that selection repeats for the second end. StepCompleted
            // later sets the hint on both steps so they show the same message.
            repeat = new RepeatStep(this.pick, this, BaseCommand.StatusTypes.SELECT, "", "GetBasepoint", 1);

            steps = new List<OperationStep>
            {
                this.pick,
                this.repeat
            };
        }

        /// <summary>
        /// StepCompleted sets selectedSymbolGroupInsert just before it raises activation of a
        /// symbol group's drawing. When that drawing becomes active, this starts
        /// PickSymbolGroupSubInsert in the new designer, with this command as the callback target
        /// and the previous drawing data. All other designer changes fall back to the base
        /// behaviour.
        /// </summary>
        public override void DesignerDataChanged(BaseDesignerData currentData, BaseDesigner.BaseDesigner currentDesigner)
        {
            if (currentDesigner != null && Project.Project.Instance.PreviousDesignerData != null && selectedSymbolGroupInsert != null)
            {
                OpenGLDesigner.OpenGLDesigner ogDesigner = (OpenGLDesigner.OpenGLDesigner)currentDesigner;

                PickSymbolGroupSubInsert pickSubInsert = new PickSymbolGroupSubInsert(ogDesigner)
                {
                    connectCommand = this,
                    previousDrawData = Project.Project.Instance.PreviousDesignerData
                };

                currentDesigner.StartCommand(pickSubInsert, new List<Entity>());
                designer.PropertyPanel.SetCommandProperties(pickSubInsert);
                ogDesigner.FocusGLControl();
            }
            else
            {
                base.DesignerDataChanged(currentData, currentDesigner);
            }
        }

        /// <summary>
        /// Runs after each selection. The first usable pick fills first; a later pick fills last
        /// and then executes. The selection highlight is rebuilt inside a fresh preview each time.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.PreviewStart();
            OGdesigner.SelectedAdd(selectedEntities);
            if(selectedEntities.Count > 0)
            {
                if (first == null)
                {
                    // A picked entity that is not a ProductInsert leaves first null, so the next
                    // click is treated as the start pick again.
                    first = selectedEntities.First() as ProductInsert;

                    if(first == null)
                    {
                        return;
                    }

                    // Argument {1} is the status bar name and {0} the count, giving for example
                    // "JUMP CONNECT - 1 Product selected, now select other end".
                    pick.hint = repeat.hint = string.Format("{1} - {0} Product selected, now select other end", selectedEntities.Count(), StatusBarName);

                    //Look for mult-level symbol group
                    Product firstProd = Project.Project.Instance.ProductSchedule.GetProduct(first.ProductID);
                    // For a symbol group, the code first tries an automatic match for this wire
                    // type. If none is found, it opens the group's drawing and returns. The flow
                    // then resumes through DesignerDataChanged and SubInsertSelected.
                    if(firstProd.IsSymbolGroup)
                    {
                        DrawingEntity? firstEnt = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, first, new List<Product>() { WireType });

                        if (firstEnt != null)
                        {
                            subInserts[first] = firstEnt.Value;
                        }
                        else
                        {
                            selectedSymbolGroupInsert = first;
                            BaseDesignerData data = Project.Project.Instance.SymGroupManager.GetGroup(firstProd.ID).GetDrawDataForInsert(designer.DesignerID, first.ID);
                            Project.Project.Instance.UI.RaiseActivateDesignerFromData(data);

                            return; //We just want the base command continuing on mouse up of selection after we finish 
                        }
                    }
                }
                else
                {
                    // Skips the entity already chosen as first by ID, so clicking the start
                    // product again does not connect it to itself. If no other insert is picked,
                    // last stays null and the command keeps waiting.
                    last = selectedEntities.FirstOrDefault(x => x.ID != first.ID) as ProductInsert;

                    if (last == null)
                    {
                        return;
                    }

                    //Look for mult-level symbol group
                    Product lastProd = Project.Project.Instance.ProductSchedule.GetProduct(last.ProductID);
                    // Same handling as for the first end. Because last is already set here,
                    // SubInsertSelected will call Execute once the user chooses the sub insert.
                    if (lastProd.IsSymbolGroup)
                    {
                        DrawingEntity? lastEnt = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, last, new List<Product>() { WireType });

                        if (lastEnt != null)
                        {
                            subInserts[last] = lastEnt.Value;
                        }
                        else
                        {
                            selectedSymbolGroupInsert = last;
                            BaseDesignerData data = Project.Project.Instance.SymGroupManager.GetGroup(lastProd.ID).GetDrawDataForInsert(designer.DesignerID, last.ID);
                            Project.Project.Instance.UI.RaiseActivateDesignerFromData(data);

                            return; //We just want the base command continuing on mouse up of selection after we finish 
                        }
                    }

                    // Both ends are resolved at this point, either directly or through subInserts,
                    // so the jump is built without waiting for a right-click.
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.SELECT, StatusBarName + " - Creating jump connection");
                    Execute();
                }
            }
            // Reached only when no early return occurred above.
            OGdesigner.Draw();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click finishes at once. With fewer than two products, Execute only reports a
            // cancel status.
            if (e.Button == MouseButtons.Right)
            {
                return Execute();
            }
            else
            {
                return base.HandleMouseUp(e);
            }
        }

        /// <summary>
        /// Looks up, or creates (reported through LayerAdded), the connection layer for the current
        /// wire type and the two product IDs. wireType must be non-null.
        /// </summary>
        private void DetermineWireLayer(EntityManager.EntityManager ents, int prodAID, int prodBID)
        {
            wireLayer = ents.Layers.DetermineConnectionLayer(wireType.ID, false, out LayerAdded, prodAID, prodBID).ID;
        }

        /// <summary>
        /// Takes the first node returned by AddBridgeConnections2. In the current drawing it draws
        /// a tag and a stub wire at each end and converts the connection into a jump node that
        /// records those four entities. It then adds tag and stub pairs in any symbol group
        /// drawings and updates connection end points per drawing. Finally it shows the new
        /// entities and records redo data. Nothing happens if either product or the drawing data
        /// cannot be found.
        /// </summary>
        private void CreateTags(ConnectionNode result, ProductInsert a, ProductInsert b, int designerID)
        {
            Product bProd = Project.Project.Instance.ProductSchedule.GetProduct(b.ProductID);
            Product aProd = Project.Project.Instance.ProductSchedule.GetProduct(a.ProductID);
            BaseDesignerData designData = Project.Project.Instance.GetDrawingData(designerID);

            if (aProd != null && bProd != null && designData != null)
            {
                Dictionary<int, HashSet<Entity>> designEntities = new Dictionary<int, HashSet<Entity>>();

                DetermineWireLayer(designData.EntMgr, a.ProductID, b.ProductID);

                // The start tag describes a toward b; the end tag below uses the reversed order,
                // so each tag names its far end.
                string jumpTag = Connection.GetConnectionTagText(new DrawingEntity(designerID, a), new DrawingEntity(designerID, b), WireType.ID);
                EntityManager.EntityManager ents = designData.EntMgr;
                // The tag's basepoint is the connection point moved left and up by CurveHeight,
                // with right/bottom alignment so the text sits up-left of the product. For
                // example, a point at (10,5) with CurveHeight 3 gives (7,8).
                Drawing.Text startTag = ents.CreateText(new Vector3(a.GetConnectionLoc().X, a.GetConnectionLoc().Y, 0) + new Vector3(-CurveHeight, CurveHeight, 0), jumpTag, LineColor, designData.EntMgr.ProductLabelHeight, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Bottom, wireLayer, EntityManager.EntityManager.Bucket.Connection);
                startTag.HasWipeout = true;
                EntityManager.EntityManager ents1 = designData.EntMgr;
                // The stub starts one label height right of and below the tag's basepoint and
                // curves to the connection point. For example, a basepoint of (7,8) with label
                // height 1 starts the stub at (8,7).
                Vector3 point = startTag.Basepoint + new Vector3((double)designData.EntMgr.ProductLabelHeight, (double)-designData.EntMgr.ProductLabelHeight, 0);
                Vector3 connectionLoc = a.GetConnectionLoc();
                double x = connectionLoc.X;
                connectionLoc = a.GetConnectionLoc();
                double y = connectionLoc.Y;
                Drawing.Spline startWire = ents1.CreateSplineWire(point, new Vector3(x, y, 0), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, new Color?(LineColor), new LineStyle?(LineStyle), wireLayer);
                // The round cap is on the tag end of the stub. Setting ConnectionID on both the
                // stub and the tag ties them to the connection node.
                startWire.StartCap = new Drawing.LineCap(Drawing.LineCap.CapStyle.ROUND);
                startWire.ConnectionID = result.ID;
                startTag.ConnectionID = result.ID;
                result.Parent.WireTypeID = WireType.ID;

                string endJumpTag = Connection.GetConnectionTagText(new DrawingEntity(designerID, b), new DrawingEntity(designerID, a), WireType.ID);
                Drawing.Text endTag = ents.CreateText(new Vector3(b.GetConnectionLoc().X, b.GetConnectionLoc().Y, 0) + new Vector3(-CurveHeight, CurveHeight, 0), endJumpTag, LineColor, designData.EntMgr.ProductLabelHeight, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Bottom, wireLayer, EntityManager.EntityManager.Bucket.Connection);
                endTag.HasWipeout = true;
                EntityManager.EntityManager ents2 = designData.EntMgr;
                point = endTag.Basepoint + new Vector3((double)designData.EntMgr.ProductLabelHeight, (double)-designData.EntMgr.ProductLabelHeight, 0);
                connectionLoc = b.GetConnectionLoc();
                double x1 = connectionLoc.X;
                connectionLoc = b.GetConnectionLoc();
                double y1 = connectionLoc.Y;
                Drawing.Spline endWire = ents2.CreateSplineWire(point, new Vector3(x1, y1, 0), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, new Color?(LineColor), new LineStyle?(LineStyle), wireLayer);
                endWire.StartCap = new Drawing.LineCap(Drawing.LineCap.CapStyle.ROUND);
                endWire.ConnectionID = result.ID;
                endTag.ConnectionID = result.ID;

                result.WireTypeID = WireType.ID;

                if (LayerAdded)
                {
                    OGdesigner.LayersPanel.UpdateLayers(designData.EntMgr.Layers);
                }

                // Empties the command's selection now that the connection entities exist.
                selectedEntities.Clear();

                // Each end resolves to its symbol group sub insert when one was recorded, and
                // otherwise to the insert itself in this drawing.
                DrawingEntity aDrawEnt = subInserts.ContainsKey(a) ? subInserts[a] : new DrawingEntity(designerID, a);
                DrawingEntity bDrawEnt = subInserts.ContainsKey(b) ? subInserts[b] : new DrawingEntity(designerID, b);

                // The jump node stores drawing and entity references for both tags and both stubs,
                // so they can be found through the connection later.
                ConnectionNodeJump conNJ = Project.Project.Instance.Connections.ConvertConnectionToJump(result.Parent, result);

                conNJ.StartTextID = new DrawingEntity(designerID, startTag.ID);
                conNJ.StartWireID = new DrawingEntity(designerID, startWire.ID);
                conNJ.EndTextID = new DrawingEntity(designerID, endTag.ID);
                conNJ.EndWireID = new DrawingEntity(designerID, endWire.ID);

                // Groups the new entities by drawing ID. This drawing gets four, and each sub
                // insert drawing gets its own tag and stub. UpdateConnectionEndPoints then runs
                // once per drawing.
                designEntities.Add(designerID, new HashSet<Entity>());
                designEntities[designerID].Add(startWire);
                designEntities[designerID].Add(endWire);
                designEntities[designerID].Add(startTag);
                designEntities[designerID].Add(endTag);

                //Symbol group stuff
                if (subInserts.ContainsKey(a))
                {
                    // The tag in a's group drawing names b's resolved end, which is b's sub insert
                    // when b is also a symbol group.
                    Entity[] newEnts = CreateSubInsertTag(result, subInserts[a].DrawingID, subInserts[a].Ent as ProductInsert, bDrawEnt.DrawingID, bDrawEnt.Ent as ProductInsert);
                    if(!designEntities.ContainsKey(subInserts[a].DrawingID))
                    {
                        designEntities.Add(subInserts[a].DrawingID, new HashSet<Entity>());
                    }
                    foreach(Entity newEnt in newEnts)
                    {
                        designEntities[subInserts[a].DrawingID].Add(newEnt);
                    }
                }

                if (subInserts.ContainsKey(b))
                {
                    Entity[] newEnts = CreateSubInsertTag(result, subInserts[b].DrawingID, subInserts[b].Ent as ProductInsert, aDrawEnt.DrawingID, aDrawEnt.Ent as ProductInsert);
                    if (!designEntities.ContainsKey(subInserts[b].DrawingID))
                    {
                        designEntities.Add(subInserts[b].DrawingID, new HashSet<Entity>());
                    }
                    foreach (Entity newEnt in newEnts)
                    {
                        designEntities[subInserts[b].DrawingID].Add(newEnt);
                    }
                }

                foreach (int id in designEntities.Keys)
                {
                    Project.Project.Instance.Connections.UpdateConnectionEndPoints(id, designEntities[id]);
                }
                // The scene add covers only the four entities of the current drawing. Entities in
                // other drawings go through the end-point update and the undo data.
                OGdesigner.SceneAdd(new Entity[] { startTag, startWire, endTag, endWire }, true);


                (List<ConnectionNode> nodes, List<Entity> runEnts) = Project.Project.Instance.Connections.GetRunInformation(new List<DrawingEntity>() { bDrawEnt, aDrawEnt }, WireType.ID, designerID);

                // The redo snapshot captures the run after the change and pairs with the undo
                // snapshot Execute took beforehand. The current drawing is skipped in the loop
                // because its entities come through runEnts.
                var memento = undoRedo.CreateRedo(runEnts.ToArray());
                memento.AddNodes(nodes);

                foreach (int drawid in designEntities.Keys)
                {
                    if (drawid != designerID)
                    {
                        memento.AdditionalDesignUndo(drawid, designEntities[drawid]);
                    }
                }

                CreateUndoItem();
            }
        }

        /// <summary>
        /// Mirrors the start half of CreateTags, but inside the sub insert's own drawing. It
        /// recalculates wireLayer and LayerAdded for that drawing, then returns the tag and stub so
        /// the caller can register them.
        /// </summary>
        private Entity[] CreateSubInsertTag(ConnectionNode result, int subInsertDrawingID, ProductInsert subInsert, int destInsertDrawingID, ProductInsert destInsert)
        {
            BaseDesignerData designData = Project.Project.Instance.GetDrawingData(subInsertDrawingID);

            DetermineWireLayer(designData.EntMgr, subInsert.ProductID, destInsert.ProductID);

            string jumpTag = Connection.GetConnectionTagText(new DrawingEntity(subInsertDrawingID, subInsert), new DrawingEntity(destInsertDrawingID, destInsert), WireType.ID);
            Drawing.Text startTag = Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).CreateText(new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0) + new Vector3(-CurveHeight, CurveHeight, 0), jumpTag, LineColor, Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).ProductLabelHeight, Drawing.Text.HAlign.Right, Drawing.Text.VAlign.Bottom, wireLayer, EntityManager.EntityManager.Bucket.Connection);
            startTag.HasWipeout = true;
            Drawing.Spline startWire = Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).CreateSplineWire(startTag.Basepoint + new Vector3((double) designData.EntMgr.ProductLabelHeight, (double) -designData.EntMgr.ProductLabelHeight, 0), new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, new Color?(LineColor), new LineStyle?(LineStyle), wireLayer);

            startWire.StartCap = new Drawing.LineCap(Drawing.LineCap.CapStyle.ROUND);
            startWire.ConnectionID = result.ID;
            startTag.ConnectionID = result.ID;

            return new Entity[] { startTag, startWire };
        }

        /// <summary>
        /// Depth-first numbering. Each node is labelled with its depth offset by the starting
        /// count: root 0, children 1, grandchildren 2. Because currentCount is passed by value,
        /// siblings share the same number.
        /// </summary>
        private void WalkTree(int currentCount, ConnectionNode node, List<Entity> lbls)
        {
            AddLbl(node, currentCount, lbls);
            currentCount++;
            foreach (ConnectionNode childNode in node.Children)
            {
                WalkTree(currentCount, childNode, lbls);
            }
        }

        /// <summary>
        /// Adds a preview text showing the level at the product's connection point. This happens
        /// only for nodes that have a product and belong to the current designer's drawing.
        /// </summary>
        private void AddLbl(ConnectionNode node, int lvl, List<Entity> lbls)
        {
            if (node != null && node.Product != null && node.DrawingID == designer.DesignerID)
            {
                var txt = new Drawing.Text(OGdesigner.PreviewId())
                {
                    Content = lvl.ToString(),
                    Font = new Font(FontFamily.GenericSansSerif, 2),
                    Color = previewColor,
                    HorizontalAlignment = Drawing.Text.HAlign.Center,
                    VerticalAlignment = Drawing.Text.VAlign.Center,
                    Basepoint = node.Product.GetConnectionLoc()
                };

                lbls.Add(txt);
            }
        }

        /// <summary>
        /// Resets both ends, then scans the existing selection for a usable start. A plain product
        /// is taken as is. A symbol group is taken only if a sub insert is found automatically,
        /// with no wire type filter. Otherwise the scan moves on to the next entity.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.START, StatusBarName + " - Left-click to select a Product");

            first = null;
            last = null;

            //Look for symbol groups that are already selected
            foreach (Entity ent in selectedEntities)
            {
                ProductInsert pi = ent as ProductInsert;
                if (pi != null)
                {
                    if (Project.Project.Instance.SymGroupManager.GetGroup(pi.ProductID) != null)
                    {
                        DrawingEntity? drawingEnt = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, pi, null);
                        if (drawingEnt.HasValue)
                        {
                            first = pi;
                            subInserts[pi] = drawingEnt.Value;
                            break;
                        }
                    }
                    else
                    {
                        first = pi;
                        break;
                    }
                }
            }

            selectedEntities.Clear();
            // StepCompleted sees first already set and takes its second-end branch. With only
            // first in the selection, last stays null and it returns early, so the hint set here
            // is the one shown.
            if (first != null)
            {
                selectedEntities.Add(first);
                currentStep = pick;
                pick.hint = StatusBarName + " - Select other end of jump";
                currentStep.Begin();
                StepCompleted();
            }
            else
            {
                // With nothing preselected, StepCompleted finds an empty selection and only resets
                // the preview and redraws before the pick step begins.
                currentStep = pick;
                StepCompleted();
                currentStep.Begin();
            }
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            selectedEntities.Clear();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.CANCEL, StatusBarName + " - You must select 2 or more Products to make connection");
        }

        /// <summary>
        /// Rebuilds the selection from first and last and needs both. Each end resolves through
        /// subInserts and the wire layer is set from both product IDs. The code records an undo
        /// snapshot of the affected run, then tries to build the bridge from first to last. Errors
        /// anywhere in this block are reported in the notification bar. Afterwards the command
        /// syncs wire length labels and hands control to the select command. It returns true in
        /// every case.
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            List<ProductInsert> selectedPIs = SelectedProducts;
            selectedEntities.Clear();
            foreach (ProductInsert pi in selectedPIs)
            {
                selectedEntities.Add(pi);
            }
            var selectedES = new List<Entity>();

            if (selectedPIs.Count > 1)
            {
                try
                {
                    DrawingEntity firstEnt = subInserts.ContainsKey(first) ? subInserts[first] : new DrawingEntity(designer.DesignerID, first);
                    DrawingEntity lastEnt = subInserts.ContainsKey(last) ? subInserts[last] : new DrawingEntity(designer.DesignerID, last);

                    List<DrawingEntity> ents = new List<DrawingEntity>() { firstEnt, lastEnt };
                    List<ConnectionNode> results = null;

                    int prodAID = Project.Project.Instance.GetProductInsert(firstEnt.DrawingID, firstEnt.EntityID).ProductID;
                    int prodBID = Project.Project.Instance.GetProductInsert(lastEnt.DrawingID, lastEnt.EntityID).ProductID;

                    DetermineWireLayer(designer.EntManager, prodAID, prodBID);

                    (List<ConnectionNode> nodes, List<Entity> ees) = Project.Project.Instance.Connections.GetRunInformation(ents, WireType.ID, designer.DesignerID);
                    // Captured before the connection is added, so undo can restore the run as it
                    // was.
                    var memento = undoRedo.CreateUndo(designer, ees.ToArray());

                    memento.AddNodes(nodes);

                    // When the reversed attempt is used, swap makes CreateTags receive the ends in
                    // the same order the connection was built.
                    bool swap = false;
                    try
                    {
                        results = Project.Project.Instance.Connections.AddBridgeConnections2(firstEnt.DrawingID, firstEnt.EntityID, lastEnt.Ent as ProductInsert, lastEnt.DrawingID, this.WireType.ID, ref selectedES);
                    }
                    catch
                    {
                        swap = true;
                        (nodes, _) = Project.Project.Instance.Connections.GetRunInformation(ents, WireType.ID, designer.DesignerID);
                        // Starts a fresh list so entities gathered by the failed attempt are not
                        // passed to the retry.
                        selectedES = new List<Entity>();
                        results = Project.Project.Instance.Connections.AddBridgeConnections2(lastEnt.DrawingID, lastEnt.EntityID, firstEnt.Ent as ProductInsert, firstEnt.DrawingID, this.WireType.ID, ref selectedES);
                    }

                    if (results != null)
                    {
                        ConnectionNode firstNode = results.FirstOrDefault();
                        CreateTags(firstNode, swap ? last : first, swap ? first : last, designer.DesignerID);
                    }
                }
                catch (Exception ex )
                {
                    designer.UI.ShowNotificationBar("Connection could not be made: " + ex.Message, AppUIController.NotificationType.ERROR);
                }

                // When length labels are shown, this syncs them for the two picked products.
                // Removed or modified entities leave the scene before modified or added ones are
                // put back.
                if(designer.EntManager.WireLengthLabels.ShowWireLabels)
                {
                    EntityManager.WireLabelManager wlManager = designer.EntManager.WireLengthLabels;
                    Entity[] array = selectedPIs.ToArray();
                    EntityChanges changes = wlManager.SyncLabels(array);
                    if (changes.HasChanges)
                    {
                        OGdesigner.SceneRemove(changes.CombinedRemovedModified);
                        OGdesigner.SceneAdd(changes.CombinedModifiedAdded);
                    }
                }

                RaiseCommandStatusChanged(BaseCommand.StatusTypes.FINISH, StatusBarName + " - Command Finished");

                // Control returns to the select command once the two products were picked, whether
                // or not the connection succeeded.
                OGdesigner.SetCurrentCommand(((BaseDesigner.BaseDesigner)OGdesigner).CMDController.GetCMDByName("select"));
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.CANCEL, StatusBarName + " - You must select 2 or more Products to make connection");
            }
            return true;
        }

        /// <summary>
        /// Callback from PickSymbolGroupSubInsert. It stores the chosen sub insert for the pending
        /// group insert. If the group was the second end, it executes right away; if it was the
        /// first, the command waits for the other end. A missing value, or no pending group,
        /// cancels the command.
        /// </summary>
        public void SubInsertSelected(DrawingEntity? drawEnt)
        {
            if(drawEnt.HasValue && selectedSymbolGroupInsert != null)
            {
                subInserts[selectedSymbolGroupInsert] = drawEnt.Value;
                selectedSymbolGroupInsert = null;

                if(last != null)
                {
                    Execute();
                }
            }
            else
            {
                Cancel();
            }
        }
    }
}
