using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner.Commands;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Printing;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    /// <summary>
    /// Page item that shows one room of a drawing, with its products, the wires connected to them
    /// and attached text, as a block instance clipped to the item's bounds.
    /// </summary>
    public class RoomLayoutItem : LayoutDrawingPageItem
        {
        public RoomLayoutItem(PageItemController controller) : base (controller)
            {
            Label = "Drawing Name";
            Subtitle = "";
            DetailNumber = "A";

            LayerMgr = new LayerManager();
            LayerMgr.CreateSampleLayers();
            }

        public RoomLayoutItem()
            {

            }

        public int RoomID { get; set; }

        /// <summary>
        /// Pulls room data, removes unrelated wires from pulled data, pulls related 
        /// texts that have a relationship with an entity from entitymanager
        /// adds the final room and entities to entity ent array, returns entity manager.
        /// </summary>
        /// <param name="ents"></param>
        /// <returns></returns>
        public EntityManager PrepareDwgData(ref Entity[] ents)
            {
            // With no drawing for DrawingID the method returns null and leaves ents untouched, so
            // Update clears DrawData.
            var dwg = Project.Project.Instance.GetDrawingData(DrawingID);

            if (dwg != null)
                {
                //Need to call sensor pattern mgr to update SensorRange and BeamPattern
                var map = dwg.EntMgr.SensorPatternMgr.GetProductBaseSymbols();
                // DrawData is cleared before the view is rebuilt, so a failure below leaves no
                // stale geometry attached to the item.
                DrawData = null;

                // Be sure to use the DeepCopy here or changes to layer colors will affect 
                // the underlying project static object.
                var priorLayers = dwg.EntMgr.Layers;
                var layers = dwg.EntMgr.Layers.DeepCopy();

                //Make copy of proper LayerManager to use for rendering visibility/color overrides.
                _layers = layers;

                // Snapshot of the drawing's display flags, taken before the overrides below change
                // them, so ResetDisplayFlags can restore them after the entities are pulled.
                var flags = new AllDisplayFlags(dwg.EntMgr);

                viewManager = new ViewManager(dwg);
                // The grayscale path recolors a second copy, so _layers keeps the original colors.
                viewManager.OverrideLayerMgr(GrayscaleOverride ? GrayscaleLayerMgr(layers.DeepCopy()) : layers);

                viewManager.SetScene(Scene);
                dwg.EntMgr.ShowPID = ProductIDs;

                dwg.EntMgr.SensorPatternMgr.UseBeams = CoverageBeams;
                dwg.EntMgr.SensorPatternMgr.UseRings = CoverageRings;
                dwg.EntMgr.SensorPatternMgr.PatternsVisible = CoverageRings || CoverageBeams;
                dwg.EntMgr.SensorPatternMgr.RadioRangeVisible = false;

                // Always show room names in the as-built and wire views even if that is
                // not the setting chosen by the user for this view. Sensor, Occupancy, etc
                if (Scene == Scenes.Default || Scene == Scenes.Connections)
                    {
                    // This writes back to the item's own RoomLabels setting, so these scenes keep
                    // room names on for later updates too.
                    RoomLabels = true;
                    }
                dwg.EntMgr.RoomLabels.ShowRoomNames = RoomLabels;
                dwg.EntMgr.WireLengthLabels.ShowWireLabels = WireLabels;
                //Set UI Label visibility state
                if (dwg.EntMgr.WireLengthLabels.ShownWireLabelProductIDs == null)
                    {
                    dwg.EntMgr.WireLengthLabels.ShownWireLabelProductIDs = new HashSet<int>();
                    }
                //If no products are selected and wire labels are to be shown, show all types whenever possible
                if (dwg.EntMgr.WireLengthLabels.ShownWireLabelProductIDs.Count <= 0 && WireLabels)
                    {
                    // With wire labels on and no wire types chosen, the default wire type is used;
                    // if there is none, labels are switched off on both the item and the drawing.
                    var defWireProd = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
                    if (defWireProd != null)
                        {
                        dwg.EntMgr.WireLengthLabels.ShownWireLabelProductIDs.Add(defWireProd.ID);
                        }
                    else
                        {
                        //If none, uncheck show labels
                        WireLabels = false;
                        dwg.EntMgr.WireLengthLabels.ShowWireLabels = false;
                        }
                    }

                // Labels are synced only after every visibility flag above is set, so they reflect
                // the new state.
                dwg.EntMgr.WireLengthLabels.SyncLabels();
                dwg.EntMgr.RoomLabels.SyncLabels();

                //resolve and update sensor patterns that may be missed if EX mounted and matching element is on another drawing
                dwg.EntMgr.SensorPatternMgr.UpdatePatterns(dwg.EntMgr.Products);
                // Patterns, attributes and bridge tags are refreshed before GetAllViewEntities so
                // the pulled entities carry current data.
                dwg.EntMgr.SyncAttributesOnRefreshFlag(false);
                Project.Project.Instance.Connections.SyncBridgeTags(DrawingID);

                // Get Display Data here
                // This will include text, and any other items that were excluded for the binary print file.
                ents = viewManager.GetAllViewEntities(false, true, false);
                
                //Reset the display overrides to its values prior to calling GetAllViewEntities.
                dwg.EntMgr.ResetDisplayFlags(flags);

                //reset the drawing's layer manager to its prior values.
                dwg.EntMgr.Layers = priorLayers;
                // The drawing's live EntityManager is returned, not a copy, so PartialUpdate reads
                // the real products and connections.
                return dwg.EntMgr;
                }
            return null;
            }
        /// <summary>
        /// Partial update removes related floating entities and removes selected entities and Block
        /// instances before passing in array of entities as block objects, adds new block to block instance array
        /// and updates bounds.
        /// </summary>
        /// <param name="entMgr"></param>
        /// <param name="ents"></param>
        public void PartialUpdate(EntityManager entMgr, Entity[] ents)
            {
            //Limit to showing only related stuff.
            if (ents == null || ents.Length == 0 ||
                ents.All(e => e.GetType() == typeof(BlockDefinition)))
                {
                //Create a rectangle and apply the scale factor
                Vector3 p1;
                // Only two corner orders are recognised: BoundsPt1 top-left with BoundsPt2
                // bottom-right, or the reverse. Any other pair, including a zero-width or
                // zero-height box, falls back to the origin for both points.
                Vector3 p2;
                //what if bounded pts are line?
                if (BoundsPt1.X < BoundsPt2.X && BoundsPt1.Y > BoundsPt2.Y)
                    {
                    p1 = BoundsPt1;
                    p2 = BoundsPt2;
                    }
                else if (BoundsPt1.X > BoundsPt2.X && BoundsPt1.Y < BoundsPt2.Y)
                    {
                    p1 = BoundsPt2;
                    p2 = BoundsPt1;
                    }
                else
                    {
                    p1 = new Vector3();
                    p2 = new Vector3();
                    }
                // Despite the names, y holds the width and x holds the height. For corners (0,10)
                // and (20,0), y is 20, x is 10 and basePt is (10,5) before scaling.
                double y = p2.X - p1.X;
                double x = p1.Y - p2.Y;
                Vector3 basePt = new Vector3(p1.X + y / 2, p2.Y + x / 2, 0);
                basePt *= Scale;
                Vector3 dynamicBasePt = new Vector3((BoundsPt1.X + BoundsPt2.X) / 2, (BoundsPt1.Y + BoundsPt2.Y) / 2, 0);
                // X and Y are set so the scaled center of the bounds lands on the unscaled center.
                // With Scale 2 and center (10,5), the offset is (-10,-5).
                X = dynamicBasePt.X - basePt.X;
                Y = dynamicBasePt.Y - basePt.Y;

                // The placeholder rectangle is removed from the page's manager straight away; it
                // is needed only as content for the block.
                Rectangle rect = controller.data.EntMgr.CreateRectangle(dynamicBasePt, y / Scale, x / Scale);
                controller.data.EntMgr.RemoveEntity(rect.ID, true);

                ents = new List<Entity>() { rect }.ToArray();
                }

            var room = entMgr.GetEntity(RoomID) as Room;
            if (room == null)
                {
                DrawData = null;
                return;
                }
            var room_bounds = room.GetBounds();
            // Room bounds are enlarged by 10% so products on the wall are not clipped at the edge.
            room_bounds.ShapeScale = 1.1;
            new Polyline(-1, room_bounds.GetVertices());

            var room_products = entMgr.GetRoomProducts(RoomID);
            //remove room unrelated objects from ent array, pull all non room entities to data array
            var other = entMgr.GetAllProducts().Except(room_products).Select(x => x.ID);
            // Products belonging to other rooms are dropped. Entities that are not products stay,
            // and the wire filter below handles them.
            ents = ents.Where(x => !other.Contains(x.ID)).ToArray();

            var conns = new HashSet<ConnectionNode>();
            foreach (ProductInsert p in room_products)
                {
                var connections = Project.Project.Instance.Connections.FindAllProductConnections(p.ID, this.DrawingID);
                if (connections != null && connections.Count > 0)
                    {
                    // Connections are collected per product on this drawing; the HashSet removes
                    // nodes that several products share.
                    conns.UnionWith(connections);
                    }
                }

            var conIDS = new HashSet<int>();
            conIDS.UnionWith(conns.Select(x => x.ID));
            foreach (ConnectionNode node in conns)
                {
                if (node.Children != null)
                    {
                    foreach (var child in node.Children)
                        {
                        // Child node IDs are included so wire segments under a room product's
                        // connection are kept.
                        conIDS.Add(child.ID);
                        }
                    }
                }

            var unrelatedWires = new List<int>();
            var texts = new List<Entity>();
            foreach (var ent in ents)
                {
                IConnectable wire = ent as IConnectable;
                // Only IConnectable entities are tested; anything else passes through the filter.
                if (wire != null && !conIDS.Contains(wire.ConnectionID))
                    {
                    unrelatedWires.Add(ent.ID);
                    }
                }
            //removed text based wire length label and rooms should be ok since depending on their shown flags there are separate entity managers that govern their displays
            ents = ents.Where(x => !unrelatedWires.Contains(x.ID)).ToArray();

            //The data with products may not be the same data as what we get from
            //the entity manager so we look here to find anything that might be bound to an ent with a matching conn id. In particular
            //Text that is attached to, for example, a cat ext.
            foreach (int id in conIDS)
                {
                // Text is looked up in the drawing's own manager, since labels bound to a
                // connection may not be present in the pulled view entities.
                foreach (var ent in entMgr.GetEntitiesByConnectionID(id))
                    {
                    var text = ent as Text;
                    if (text != null)
                        {
                        texts.Add(text);
                        }
                    }
                }

            ////If the text collection is not empty, create a blockdef that is scaled slightly larger
            ////and add to the collection
            if (texts.Count > 0)
                {
                // When there is attached text, the room outline is combined with it and the result
                // grown by 10%, so the fitted area includes labels outside the room.
                texts.Add(room_bounds);
                var extendedBounds = new BlockDefinition(-1, texts.ToArray()).GetBounds();
                extendedBounds.Scale(extendedBounds.Basepoint, 1.1, 1.1);
                room_bounds = extendedBounds;
                new Polyline(-1, room_bounds.GetVertices());
                }

            var entDataArr = new List<Entity>();

            // The old block and instance are removed first and their IDs reused, so the item keeps
            // stable entity IDs across updates.
            if (Symbol != null && controller.data.EntMgr.GetEntity(Symbol.ID) != null)
                controller.data.EntMgr.RemoveEntity(Symbol.ID, true);
            BlockDefinition blockObj = controller.data.EntMgr.CreateBlock(ents, true, Symbol != null ? Symbol.ID : -1);
            Symbol = blockObj;
            if (BlockInstance != null && controller.data.EntMgr.GetEntity(BlockInstance.ID) != null)
                controller.data.EntMgr.RemoveEntity(BlockInstance.ID, true);
            BlockInsert instance = controller.data.EntMgr.AddBlockLocation(Basepoint, blockObj, BlockInstance != null ? BlockInstance.ID : -1);
            List<Vector3> bnds = new List<Vector3>();
            Vector3 pad = new Vector3(0, 0, 0);
            // Default clip is the item's own rectangle, closed by repeating the first corner; it
            // is replaced below when a scale is found.
            bnds.Add(BoundsPt1 + pad);
            bnds.Add(new Vector3(BoundsPt1.X, BoundsPt2.Y, 0) + pad);
            bnds.Add(BoundsPt2 + pad);
            bnds.Add(new Vector3(BoundsPt2.X, BoundsPt1.Y, 0) + pad);
            bnds.Add(BoundsPt1 + pad);
            instance.ClippingPath = new Polyline(-1, bnds.ToArray());

            Rectangle roomBounds = room_bounds;
            double roomWidthDwg = Math.Abs(BoundsPt2.X - BoundsPt1.X);
            double roomHeightDwg = Math.Abs(BoundsPt2.Y - BoundsPt1.Y);
            //Determine room's actual dimensions on the print page in inches.
            if (roomBounds.Width > 0 && roomBounds.Length > 0)
                {
                // Min of the two ratios fits the whole room inside the bounds without distortion.
                // For a 20x10 page box and a 40x40 room, Scale is 0.25.
                Scale = Math.Min(roomWidthDwg / roomBounds.Width, roomHeightDwg / roomBounds.Length);
                }
            if (Scale > 0)
                {
                // The unit factor is applied before ShapeScale is set from Scale just below, so
                // that assignment overwrites it in this method.
                if (Project.Project.Instance.Units.LayoutUnits != Units.Length.Inches)
                    {
                    //we are top down and need to consider that the scale factor,
                    // calculated above is rooted in Inches regardless
                    instance.ShapeScale *= LayoutToPrintScale;
                    }
                Rectangle adjustedRoomBounds = new Rectangle(-1);
                adjustedRoomBounds.Length = roomHeightDwg;
                // The clip keeps the page box's height and takes its width from the room's aspect
                // ratio, centered on the midpoint of the bounds.
                adjustedRoomBounds.Width = (roomBounds.Width / roomBounds.Length) * roomHeightDwg;
                adjustedRoomBounds.Basepoint = VisualMath.MidPointOfLine(BoundsPt1, BoundsPt2);
                instance.ClippingPath = new Polyline(-1, adjustedRoomBounds.GetVertices());
                instance.ShapeScale = Scale;
                // Moves the room's basepoint, scaled, to the instance origin so the room is
                // centered on the item.
                instance.Move(Scale * -room_bounds.GetBasepoint());
            }

            entDataArr.Add(blockObj);
            BlockInstance = instance;
            entDataArr.Add(instance);

            // A clipping path assigned to the item overrides the computed clip.
            if (ClippingPath != null)
                {
                BlockInstance.ClippingPath = ClippingPath;
                }
            DrawData = entDataArr.ToArray();
            }

        /// <summary>
        /// Same fitting as PartialUpdate, but for a caller-supplied boundary and entity set, with
        /// no room or wire filtering.
        /// </summary>
        public void EntityPreview(Rectangle boundary, Entity[] ents)
            {
            if (ents == null || ents.Length == 0 ||
                ents.All(e => e.GetType() == typeof(BlockDefinition)))
                {
                //Create a rectangle and apply the scale factor
                Vector3 p1;
                Vector3 p2;
                //what if bounded pts are line?
                if (BoundsPt1.X < BoundsPt2.X && BoundsPt1.Y > BoundsPt2.Y)
                    {
                    p1 = BoundsPt1;
                    p2 = BoundsPt2;
                    }
                else if (BoundsPt1.X > BoundsPt2.X && BoundsPt1.Y < BoundsPt2.Y)
                    {
                    p1 = BoundsPt2;
                    p2 = BoundsPt1;
                    }
                else
                    {
                    p1 = new Vector3();
                    p2 = new Vector3();
                    }
                double y = p2.X - p1.X;
                double x = p1.Y - p2.Y;
                Vector3 basePt = new Vector3(p1.X + y / 2, p2.Y + x / 2, 0);
                basePt *= Scale;
                Vector3 dynamicBasePt = new Vector3((BoundsPt1.X + BoundsPt2.X) / 2, (BoundsPt1.Y + BoundsPt2.Y) / 2, 0);
                X = dynamicBasePt.X - basePt.X;
                Y = dynamicBasePt.Y - basePt.Y;
                }

            // Boundary is grown by 10% before fitting, as with the room bounds.
            boundary.ShapeScale = 1.1;
            new Polyline(-1, boundary.GetVertices());

            var entDataArr = new List<Entity>();

            if (Symbol != null && controller.data.EntMgr.GetEntity(Symbol.ID) != null)
                controller.data.EntMgr.RemoveEntity(Symbol.ID, true);
            BlockDefinition blockObj = controller.data.EntMgr.CreateBlock(ents, true, Symbol != null ? Symbol.ID : -1);
            Symbol = blockObj;
            if (BlockInstance != null && controller.data.EntMgr.GetEntity(BlockInstance.ID) != null)
                controller.data.EntMgr.RemoveEntity(BlockInstance.ID, true);
            BlockInsert instance = controller.data.EntMgr.AddBlockLocation(Basepoint, blockObj, BlockInstance != null ? BlockInstance.ID : -1);
            List<Vector3> bnds = new List<Vector3>();
            Vector3 pad = new Vector3(0, 0, 0);
            bnds.Add(BoundsPt1 + pad);
            bnds.Add(new Vector3(BoundsPt1.X, BoundsPt2.Y, 0) + pad);
            bnds.Add(BoundsPt2 + pad);
            bnds.Add(new Vector3(BoundsPt2.X, BoundsPt1.Y, 0) + pad);
            bnds.Add(BoundsPt1 + pad);
            instance.ClippingPath = new Polyline(-1, bnds.ToArray());

            Rectangle roomBounds = boundary;
            double roomWidthDwg = Math.Abs(BoundsPt2.X - BoundsPt1.X);
            double roomHeightDwg = Math.Abs(BoundsPt2.Y - BoundsPt1.Y);
            //Determine room's actual dimensions on the print page in inches.
            if (roomBounds.Width > 0 && roomBounds.Length > 0)
                {
                Scale = Math.Min(roomWidthDwg / roomBounds.Width, roomHeightDwg / roomBounds.Length);
                }
            if (Scale > 0)
                {
                Rectangle adjustedRoomBounds = new Rectangle(-1);
                adjustedRoomBounds.Length = roomHeightDwg;
                adjustedRoomBounds.Width = (roomBounds.Width / roomBounds.Length) * roomHeightDwg;
                adjustedRoomBounds.Basepoint = VisualMath.MidPointOfLine(BoundsPt1, BoundsPt2);
                instance.ClippingPath = new Polyline(-1, adjustedRoomBounds.GetVertices());
                instance.ShapeScale = Scale;
                instance.Move(Scale * -boundary.GetBasepoint());

                // Here the unit factor is applied after ShapeScale is set, so it does take effect,
                // unlike in PartialUpdate.
                if (Project.Project.Instance.Units.LayoutUnits != Units.Length.Inches)
                    {
                    //we are top down and need to consider that the scale factor,
                    // calculated above is rooted in Inches regardless
                    instance.ShapeScale *= LayoutToPrintScale;
                    }
                }

            entDataArr.Add(blockObj);
            BlockInstance = instance;
            entDataArr.Add(instance);

            if (ClippingPath != null)
                {
                BlockInstance.ClippingPath = ClippingPath;
                }
            DrawData = entDataArr.ToArray();
            }

        /// <summary>
        /// Order matters: the old page entities are removed and the instance position saved before
        /// regeneration, so a moved item keeps its place.
        /// </summary>
        public override void Update()
            {
            base.Update();
            var flag = RemoveSelectedCommandEnts();
            if (DrawData != null)
                {
                controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null)
                    Basepoint = BlockInstance.Basepoint;
                }
            Entity[] ents = null;
            EntityManager em = PrepareDwgData(ref ents);
            //Update DrawData
            if (ents != null)
                {
                // When the command selection held this item, it is reselected after the rebuild,
                // because the old entities were removed.
                PartialUpdate(em, ents);
                if (flag)
                    AddToSelectedCommandEnts();
                }
            else
                {
                DrawData = null;
                }
            }
        }
}
