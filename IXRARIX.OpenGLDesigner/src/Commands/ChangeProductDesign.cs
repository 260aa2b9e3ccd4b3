/*
 * Moves the selected product inserts from the previously active drawing into a newly opened
 * elevation drawing, together with their connection annotations. The user picks objects through a
 * selection step and a repeat step, and a right-click runs Execute to finish. When the active
 * drawing changes, DesignerDataChanged recreates each ProductInsert in the new drawing under its
 * old Guid and re-points its connection nodes to the new drawing and insert. It then moves the
 * existing tag text and spline wire for each node, or builds new ones through CreateTags.
 * CreateTags stores the wire colour and style in static fields that CreateSubInsertTag reads
 * afterwards, so CreateTags must run first.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ChangeProductDesign : baseOpenGLCommand
    {
        /// <summary>
        /// First operation step; it collects the entities the command will act on.
        /// </summary>
        private SelectionStep select;
        /// <summary>
        /// Loops back to the selection step so more entities can be added before the right-click.
        /// </summary>
        private RepeatStep repeat;
        /// <summary>
        /// Offset of a connection tag from the insert's connection point, applied left on X and up
        /// on Y. With a connection point at (10,20), the tag is placed at (7,23).
        /// </summary>
        private static double CurveHeight { get; set; } = 3;
        /// <summary>
        /// Wire colour for the current tag pair; CreateTags sets it from the wire type and
        /// CreateSubInsertTag reads it.
        /// </summary>
        private static Color LineColor;
        /// <summary>
        /// Wire line style, set and read the same way as LineColor.
        /// </summary>
        private static LineStyle LineStyle { get; set; }
        #region "Constructors"

        public ChangeProductDesign(OpenGLDesigner designer) : base(designer)
        {
            _name = "ChangeProductDesign";
            _shortcutKey = "";
            _canOverride = true;

            StatusBarName = "CHANGE DESIGN";
            showEndButton = true;

            DefineSteps();
        }
        #endregion
        /// <summary>
        /// True as soon as one selected entity is a ProductInsert; false when selectedEntities is
        /// null or empty.
        /// </summary>
        private bool hasProductInserts
        {
            get
            {
                if (selectedEntities != null)
                {
                    foreach (Entity e in selectedEntities)
                    {
                        if (e is ProductInsert)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        #region "Methods"

        /// <summary>
        /// The step list runs in order, select then repeat, and currentStep starts on the selection
        /// step.
        /// </summary>
        private void DefineSteps()
        {

            //Selection steps
            this.select = new SelectionStep(this, StatusTypes.Started, String.Format("{0} - Left-click to select objects to copy", StatusBarName), "Select" );
            // The repeat step is built around the select step it sends the user back to.
            this.repeat = new RepeatStep(this.select, this, StatusTypes.Selecting, String.Format("{0} - Select more objects or right-click to continue", StatusBarName), "GetBasepoint", 1); //repeat this step to select more entities

            //Configure the steps
            this.steps = new List<OperationStep>() { this.select, this.repeat };
            this.currentStep = this.select;
        }

        /// <summary>
        /// Entities chosen before the command started are put back into the designer's selection
        /// and drawn before the current step begins.
        /// </summary>
        public override void Start()
        {
            this.RaiseCommandStatusChanged(StatusTypes.Started, String.Format("{0} - Command Started", StatusBarName));

            this.OGdesigner.SelectedAdd(this.selectedEntities);
            this.OGdesigner.Draw();
            //Move to the first operation step
            this.currentStep = this.steps[stepID];
            this.currentStep.Begin();
        }

        public override bool HandleMouseDown(MouseEventArgs e)
        {

            return base.HandleMouseDown(e);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click finishes the command through Execute before the base class handles the
            // release.
            if (e.Button == MouseButtons.Right)
            {
                this.Execute();
            }

            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Narrows the designer's highlighted selection to the product inserts only; other entities
        /// stay in selectedEntities but are no longer highlighted.
        /// </summary>
        protected override void StepCompleted()
        {

             OGdesigner.SelectedClear();
            foreach (Entity ent in this.selectedEntities)
            {
                if(ent is ProductInsert prd) OGdesigner.SelectedAdd(ent);
                
            }

        }

        public override void DesignerDataChanged(BaseDesignerData currentData, BaseDesigner.BaseDesigner currentDesigner)
        {
            
            // Runs only when there is a designer and a previous drawing, the new drawing is an
            // elevation, and its ID differs from the previous one. Otherwise nothing moves, but
            // the command is still cancelled at the end.
            if (currentDesigner != null && Project.Project.Instance.PreviousDesignerData != null && currentData.KindOfDesigner == BaseDesignerData.Kind.Elevation && currentData.ID!= Project.Project.Instance.PreviousDesignerData.ID)
            {
                var source = Project.Project.Instance.PreviousDesignerData;
                // Maps each insert in the source drawing to its copy in the current drawing; the
                // keys are removed from the source and the values are shown in the scene.
                Dictionary<DrawingEntity, DrawingEntity> movedEnts = new Dictionary<DrawingEntity, DrawingEntity>();
                foreach (Entity ent in selectedEntities)
                {
                    if (ent is ProductInsert p)
                    {
                        // The copy keeps the basepoint, takes its product from the schedule by
                        // ProductID, and copies name, orientation and attributes.
                        ProductInsert Pi = (ProductInsert)currentData.EntMgr.AddProductLocation(p.Basepoint, Project.Project.Instance.ProductSchedule.GetProduct(p.ProductID));
                        Pi.Name = p.Name;
                        Pi.Orientation = p.Orientation;
                        Pi.Attributes = p.Attributes;
                        // The new insert is given the original's Guid so it carries the same
                        // identity in the new drawing.
                        currentData.EntMgr.ReGuidEntity(Pi.ID, p.Guid);
                        movedEnts[new DrawingEntity(source.ID, p)] = new DrawingEntity(currentData.ID, Pi);

                        // Nodes are looked up by the old insert's ID and the source drawing. Each
                        // one is re-pointed before the drawing logic runs, because
                        // NodeDrawingLogic uses node.DrawingID as the destination and CreateTags
                        // reads node.Product.
                        List<ConnectionNode> nodes= Project.Project.Instance.Connections.FindAllProductConnections(p.ID, source.ID);
                        foreach (ConnectionNode n in nodes)
                        {
                            n.DrawingID = currentData.ID;
                            n.Product=Pi;
                            OpenGLDesigner glDesigner = currentDesigner as OpenGLDesigner;
                            // If the designer is not an OpenGL designer, the nodes are still
                            // re-pointed but their tags and wires are left alone.
                            if (glDesigner == null)
                            {
                                continue;
                            }
                            NodeDrawingLogic(n, glDesigner, source);
                            // Each child node's annotations live in the child's own drawing, so
                            // that drawing is passed as the source.
                            foreach (ConnectionNode child in n.Children )
                            {
                                BaseDesignerData d = Project.Project.Instance.GetDrawingData(child.DrawingID);
                                ChildDrawingLogic(child, glDesigner, d);
                            }
                        }

                        // Takes every insert moved so far out of the source drawing's entity
                        // manager.
                        source.EntMgr.RemoveEntities( movedEnts.Keys.Select(x=>x.Ent).ToArray());
                    }
                }
                // The new inserts are added to the scene, drawn and selected in the newly active
                // designer.
                OpenGLDesigner d2 = currentDesigner as OpenGLDesigner;
                if (d2 != null)
                {
                    Entity[] ents = movedEnts.Values.Select(x => x.Ent).ToArray();
                    d2.SceneAdd(ents, true);
                    d2.Draw();
                    d2.SelectedAdd(ents);
                }
                

            }
            // The command ends here whether or not anything was moved.
            Cancel();
        }
        /// <summary>
        /// Looks up the source-drawing entities that carry this node's connection ID. With one
        /// entity, it is deleted and a fresh tag and wire pair is built between the parent's
        /// product and this node's product. With two, the text and spline are recreated in the
        /// destination drawing and the originals are removed. Any other count changes nothing.
        /// </summary>
        private static void NodeDrawingLogic(ConnectionNode node,OpenGLDesigner currentDesigner, BaseDesignerData sourceData )
        {
            Dictionary<DrawingEntity, DrawingEntity> movedEnts = new Dictionary<DrawingEntity, DrawingEntity>();

            BaseDesignerData destinationData = Project.Project.Instance.GetDrawingData(node.DrawingID);
            Entity[] ents = sourceData.EntMgr.GetEntitiesByConnectionID(node.ID);
            Product wireType = Project.Project.Instance.ProductSchedule.GetProduct(node.WireTypeID);
            if (ents.Count() == 1)
            {
                sourceData.EntMgr.RemoveEntities(ents);
                // node.Parent must be set, because the parent's product and drawing form the other
                // end of the new tags.
                CreateTags( node,node.Parent.Product, node.Product, wireType, node.Parent.DrawingID, node.DrawingID,currentDesigner);
            }
            else if (ents.Count()==2)
            {
                // Only Text and Spline entities are carried over; any other type in the pair is
                // neither copied nor removed.
                foreach (Entity ent in ents)
                {
                    
                    if (ent is Text t)
                    {
                        Text newText = MoveText(destinationData, t);
                        movedEnts[new DrawingEntity(sourceData.ID, t)] = new DrawingEntity(destinationData.ID, newText);
                    }
                    else if (ent is Spline s)
                    {
                        Spline newSpline = MoveSpline(destinationData,s);
                        movedEnts[new DrawingEntity(sourceData.ID, s)] = new DrawingEntity(destinationData.ID, newSpline);
                    }

                }
            }
            sourceData.EntMgr.RemoveEntities(movedEnts.Keys.Select(x=>x.Ent).ToArray());
            Entity[] newEnts = movedEnts.Values.Select(x => x.Ent).ToArray();
            // The scene is updated only when something was copied, and the view is zoomed to fit
            // afterwards.
            if (newEnts.Length > 0)
            {
                currentDesigner.SceneAdd(newEnts, true);
                currentDesigner.Draw();
                currentDesigner.SelectedAdd(newEnts);
                currentDesigner.ZoomAll();
            }


        }
        /// <summary>
        /// Handles a child node the same way as the single-entity case of NodeDrawingLogic: a lone
        /// annotation is deleted and regenerated through CreateTags.
        /// </summary>
        private static void ChildDrawingLogic(ConnectionNode node, OpenGLDesigner currentDesigner, BaseDesignerData sourceData)
        {
            Dictionary<DrawingEntity, DrawingEntity> movedEnts = new Dictionary<DrawingEntity, DrawingEntity>();

            BaseDesignerData destinationData = Project.Project.Instance.GetDrawingData(node.DrawingID);
            Entity[] ents = sourceData.EntMgr.GetEntitiesByConnectionID(node.ID);
            Product wireType = Project.Project.Instance.ProductSchedule.GetProduct(node.WireTypeID);
            if (ents.Count() == 1)
            {
                sourceData.EntMgr.RemoveEntities(ents);
                CreateTags(node, node.Parent.Product, node.Product, wireType, node.Parent.DrawingID, node.DrawingID, currentDesigner);
            }
            sourceData.EntMgr.RemoveEntities(movedEnts.Keys.Select(x => x.Ent).ToArray());
            Entity[] newEnts = movedEnts.Values.Select(x => x.Ent).ToArray();
            if (newEnts.Length > 0)
            {
                currentDesigner.SceneAdd(newEnts, true);
                currentDesigner.Draw();
                currentDesigner.SelectedAdd(newEnts);
                currentDesigner.ZoomAll();
            }
        }

        /// <summary>
        /// Recreates the text in the destination's Connection bucket with the same position,
        /// content, colour, font size, alignment and layer. It then copies the ConnectionID and the
        /// original Guid.
        /// </summary>
        private static Text MoveText(BaseDesignerData destination, Text txt)
        {
            Text moved = destination.EntMgr.CreateText(txt.Basepoint, txt.Content, txt.Color, txt.Font.Size, txt.HorizontalAlignment, txt.VerticalAlignment, txt.Layer, BaseDesigner.EntityManager.EntityManager.Bucket.Connection);
            moved.ConnectionID = txt.ConnectionID;
            destination.EntMgr.ReGuidEntity(moved.ID,txt.Guid);
            return moved;
        }
        /// <summary>
        /// Rebuilds the spline from its combined knots and control points, colour and style. It
        /// then copies both end caps, the ConnectionID and the Guid.
        /// </summary>
        private static Spline MoveSpline(BaseDesignerData destination, Spline sp)
        {
            
            Spline s = destination.EntMgr.CreateSplinePtsAndCps(sp.CombinedKnotsCps, sp.Color, sp.Style);
            s.ConnectionID = sp.ConnectionID;
            s.StartCap = sp.StartCap;
            s.EndCap = sp.EndCap;
            destination.EntMgr.ReGuidEntity(s.ID,sp.Guid);
            return s;
        }
        public override bool Execute()
        {
            // The selection is cleared and Finished is raised before the base class runs its own
            // Execute.
            this.OGdesigner.SelectedClear();

           var hasInserts = hasProductInserts;
            this.RaiseCommandStatusChanged(StatusTypes.Finished, "");
            
            return base.Execute();
        }
        
        
        /// <summary>
        /// Builds one tag text and one curved wire for each end of a connection, each in that end's
        /// drawing. Only the entities that belong to the active designer's drawing are added to its
        /// scene.
        /// </summary>
        private static void CreateTags(ConnectionNode result,ProductInsert a, ProductInsert b, Product WireType,int DesignerA, int DesignerB,OpenGLDesigner active)
        {
            // The wire type's line style decides the colour and style of every tag and wire built
            // here and later in CreateSubInsertTag.
            Polyline WireLineStyle = WireType.GetWireLineStyle();
            LineColor = WireLineStyle.Color;
            LineStyle = WireLineStyle.Style;
            Dictionary<ProductInsert, DrawingEntity> updatedSubInserts = new Dictionary<ProductInsert, DrawingEntity>();

            // Holds new entities grouped by drawing ID. The second key is added only when the two
            // drawings differ, since Dictionary.Add throws on a duplicate key.
            Dictionary<int, HashSet<Entity>> newEnts = new Dictionary<int, HashSet<Entity>>();

                newEnts.Add(DesignerA, new HashSet<Entity>());
            

            if (DesignerA != DesignerB)
                {
                    newEnts.Add(DesignerB, new HashSet<Entity>());

                }

            
            
            Product productB = Project.Project.Instance.ProductSchedule.GetProduct(b.ProductID);
            Product productA = Project.Project.Instance.ProductSchedule.GetProduct(a.ProductID);

            BaseDesignerData aData = Project.Project.Instance.GetDrawingData(DesignerA);
            BaseDesignerData bData = Project.Project.Instance.GetDrawingData(DesignerB);
            // If either product or either drawing cannot be found, no tags are created.
            if (productA != null && productB != null&&aData!=null&&bData!=null)
            {
                int wireALayer = DetermineWireLayer(aData.EntMgr, WireType, a.ProductID, b.ProductID);
                string wireATag = Connection.GetConnectionTagText(new DrawingEntity(DesignerA, a), new DrawingEntity(DesignerB, b), WireType.ID);
                // The tag is left and top aligned at the CurveHeight offset, uses the drawing's
                // label height, and gets a wipeout behind it.
                Text tag1 = Project.Project.Instance.GetDrawingEntities(DesignerA).CreateText(new Vector3(a.GetConnectionLoc().X - CurveHeight, a.GetConnectionLoc().Y + CurveHeight, 0), wireATag, LineColor, Project.Project.Instance.GetDrawingEntities(DesignerA).ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Top, wireALayer, BaseDesigner.EntityManager.EntityManager.Bucket.Connection);
                tag1.HasWipeout = true;
                // The wire runs from a point one label height right of and below the tag's
                // basepoint to the connection point. With the tag at (7,23) and a label height of
                // 2, it runs from (9,21) to (10,20). The round start cap sits at the tag end.
                Spline curveLine = Project.Project.Instance.GetDrawingEntities(DesignerA).CreateSplineWire(tag1.Basepoint + new Vector3(aData.EntMgr.ProductLabelHeight, -aData.EntMgr.ProductLabelHeight, 0), new Vector3(a.GetConnectionLoc().X, a.GetConnectionLoc().Y, 0), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, LineColor,  LineStyle, wireALayer);
                curveLine.StartCap = new LineCap(LineCap.CapStyle.Round);

                curveLine.ConnectionID = result.ID;
                tag1.ConnectionID=result.ID;
                // The A side records the wire type on the parent node, and the B side records it
                // on the node itself.
                result.Parent.WireTypeID= WireType.ID;
                 newEnts[DesignerA].Add(tag1);
                 newEnts[DesignerA].Add(curveLine);


                 // The B side mirrors the A side with the two ends swapped in the tag text. The
                 // layer lookup keeps the order a then b.
                 int wireBLayer = DetermineWireLayer(bData.EntMgr, WireType, a.ProductID, b.ProductID);
                 string wireBTag = Connection.GetConnectionTagText(new DrawingEntity(DesignerB, b), new DrawingEntity(DesignerA, a), WireType.ID);
                 Text tag2 = Project.Project.Instance.GetDrawingEntities(DesignerB).CreateText(new Vector3(b.GetConnectionLoc().X - CurveHeight, b.GetConnectionLoc().Y + CurveHeight, 0), wireBTag, LineColor, Project.Project.Instance.GetDrawingEntities(DesignerB).ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Top, wireBLayer, BaseDesigner.EntityManager.EntityManager.Bucket.Connection);
                 tag2.HasWipeout = true;
                 Spline curveLine2 = Project.Project.Instance.GetDrawingEntities(DesignerB).CreateSplineWire(tag2.Basepoint + new Vector3(bData.EntMgr.ProductLabelHeight, -bData.EntMgr.ProductLabelHeight, 0), new Vector3(b.GetConnectionLoc().X, b.GetConnectionLoc().Y, 0), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, LineColor, LineStyle, wireBLayer);
                 curveLine2.StartCap = new LineCap(LineCap.CapStyle.Round);

                 curveLine2.ConnectionID = result.ID;
                tag2.ConnectionID = result.ID;
                result.WireTypeID = WireType.ID;
                newEnts[DesignerB].Add(tag2);
                 newEnts[DesignerB].Add(curveLine2);

                // Each end uses its sub-insert entry if one exists, otherwise the insert in its
                // own drawing.
                DrawingEntity rta = updatedSubInserts.ContainsKey(a) ? updatedSubInserts[a] : new DrawingEntity(DesignerA,a);
                DrawingEntity rtb = updatedSubInserts.ContainsKey(b) ? updatedSubInserts[b] : new DrawingEntity(DesignerB,b);
                // When an end has a sub-insert entry, an extra tag and wire are built at that
                // sub-insert, pointing at the opposite end, and grouped under the sub-insert's
                // drawing.
                if (updatedSubInserts.ContainsKey(a))
                {
                    var tags = CreateSubInsertTag(result, updatedSubInserts[a].DrawingID, updatedSubInserts[a].Ent as ProductInsert, rtb.DrawingID, rtb.Ent as ProductInsert, WireType);
                    if (!newEnts.ContainsKey(updatedSubInserts[a].DrawingID))
                    {
                        newEnts.Add(updatedSubInserts[a].DrawingID, new HashSet<Entity>());

                    }
                    foreach(Entity t in tags)
                    {
                        newEnts[updatedSubInserts[a].DrawingID].Add(t);

                    }
                }

                if (updatedSubInserts.ContainsKey(b))
                {
                    var tags =CreateSubInsertTag(result, updatedSubInserts[b].DrawingID, updatedSubInserts[b].Ent as ProductInsert, rta.DrawingID, rta.Ent as ProductInsert, WireType);
                    if (!newEnts.ContainsKey(updatedSubInserts[b].DrawingID))
                    {
                        newEnts.Add(updatedSubInserts[b].DrawingID, new HashSet<Entity>());

                    }
                    foreach (Entity t in tags)
                    {
                        newEnts[updatedSubInserts[b].DrawingID].Add(t);

                    }

                }

                // Entities for other drawings remain only in their entity managers and are not
                // added to this scene.
                if (newEnts.ContainsKey(active.DesignerID))
                {
                    active.SceneAdd(newEnts[active.DesignerID].ToArray(), true);
                    active.Draw();
                }
                // Run information is requested for each end with the wire type and that end's own
                // drawing ID.
                List<DrawingEntity> points = new List<DrawingEntity>() { rtb };
                Project.Project.Instance.Connections.GetRunInformation(points, WireType.ID, rtb.DrawingID);
                BaseDesigner.EntityManager.EntityManager bEnts = Project.Project.Instance.GetDrawingEntities(DesignerB);
                List<DrawingEntity> points2 = new List<DrawingEntity>() { rta };
                Project.Project.Instance.Connections.GetRunInformation(points2, WireType.ID, rta.DrawingID);
                BaseDesigner.EntityManager.EntityManager aEnts = Project.Project.Instance.GetDrawingEntities(DesignerA);
            }

        }


        /// <summary>
        /// Builds the same tag and wire geometry as the A side of CreateTags, but for a sub-insert,
        /// and returns them as a tag, wire pair for the caller to group. It relies on LineColor and
        /// LineStyle having been set by CreateTags.
        /// </summary>
        private static Entity[] CreateSubInsertTag(ConnectionNode result, int subInsertDrawingID, ProductInsert subInsert, int destInsertDrawingID, ProductInsert destInsert, Product WireType)
        {
            BaseDesignerData sourceData = Project.Project.Instance.GetDrawingData(subInsertDrawingID);
            int wireALayer = DetermineWireLayer(sourceData.EntMgr, WireType, subInsert.ProductID, destInsert.ProductID);
            string wireATag = Connection.GetConnectionTagText(new DrawingEntity(subInsertDrawingID, subInsert), new DrawingEntity(destInsertDrawingID, destInsert), WireType.ID);
            Text tag1 = Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).CreateText(new Vector3(subInsert.GetConnectionLoc().X - CurveHeight, subInsert.GetConnectionLoc().Y + CurveHeight, 0), wireATag, LineColor, Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Top, wireALayer, BaseDesigner.EntityManager.EntityManager.Bucket.Connection);
            tag1.HasWipeout = true;
            Spline curveLine = Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).CreateSplineWire(tag1.Basepoint + new Vector3(sourceData.EntMgr.ProductLabelHeight, -sourceData.EntMgr.ProductLabelHeight, 0), new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, LineColor, LineStyle, wireALayer);
            curveLine.StartCap = new LineCap(LineCap.CapStyle.Round);

            curveLine.ConnectionID = result.ID;
            tag1.ConnectionID = result.ID;
            return new Entity[]{ tag1, curveLine};
        }

        /// <summary>
        /// Picks the connection layer for this wire type and product pair; returns layer 0 when the
        /// entity manager or wire type is null.
        /// </summary>
        private static int DetermineWireLayer(BaseDesigner.EntityManager.EntityManager ents, Product wireType, int prodAID, int prodBID)
        {
            if (ents != null && wireType != null)
            {
                bool isNew;
                return ents.Layers.DetermineConnectionLayer(wireType.ID, false, out isNew, prodAID, prodBID).ID;
            }
            return 0;
        }

        #endregion

    }
}
