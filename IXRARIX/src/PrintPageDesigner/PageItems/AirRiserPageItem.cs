/*
 * Draws an air riser detail on a print page, built either from a list of rooms (with an optional
 * radio) or from a single air bridge entity. Update refreshes the label, removes the previously
 * drawn entities and calls GenerateRiser. GenerateRiser builds the riser through RiserGeneration,
 * wraps the result in a block definition plus a block insert at Basepoint, and merges the drawing
 * label into that block. If nothing drawable comes back, the item removes itself from its
 * controller. GetDrawingName and GetDetail build the label text by matching rooms to layout
 * drawings by label and by looking up the radio's tag or the bridge's product.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.Project;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class AirRiserPageItem : RiserPageItem
    {

        [Browsable(false)]
        public DrawingEntity Radio { get; set; }
        [Browsable(false)]
        public List<DrawingEntity> Rooms { get; set; }

        [Browsable(true)]
        [DisplayName("Design")]
        [Category("Navigation")]
        [Description("Navigate to the corresponding room or products for this riser")]
        public override DrawingEntity GoToDesign
        {
            get
            {
                // A null Rooms gives the (-1,-1) marker. An empty list gives the default
                // DrawingEntity from FirstOrDefault instead.
                if (Rooms != null)
                {
                    return Rooms.FirstOrDefault();
                }
                return new DrawingEntity(-1, -1);
            }
        }

        [Browsable(false)]
        public DrawingEntity AirBridge { get; set; } = new DrawingEntity(-1, -1);

        public AirRiserPageItem(PageItemController controller) : base(controller)
        {
            Subtitle = "NOT TO SCALE";
            // Every constructor takes the controller's next riser ID as the detail number. This
            // constructor leaves Scale at the base default, while the others set it to 1.
            DetailNumber = controller.GetNextRiserID().ToString();
        }

        public AirRiserPageItem(PageItemController controller, DrawingEntity Radio, List<DrawingEntity> Rooms) : base(controller)
        {
            this.Radio = Radio;
            this.Rooms = Rooms;
            Subtitle = "NOT TO SCALE";
            DetailNumber = controller.GetNextRiserID().ToString();
            Scale = 1;
        }

        public AirRiserPageItem(PageItemController controller, List<DrawingEntity> Rooms) : base(controller)
        {
            this.Rooms = Rooms;
            Subtitle = "NOT TO SCALE";
            DetailNumber = controller.GetNextRiserID().ToString();
            Scale = 1;
        }

        public AirRiserPageItem(PageItemController controller, DrawingEntity bridge) : base(controller)
        {
            this.AirBridge = bridge;
            Subtitle = "NOT TO SCALE";
            DetailNumber = controller.GetNextRiserID().ToString();
            Scale = 1;
        }

        private AirRiserPageItem()
        {

        }

        /// <summary>
        /// The result is the distinct layout drawing names that contain a room labelled like any of
        /// the Rooms, joined with ", ". For example, if room A is in "Level 1" and "Level 2" and
        /// room B is in "Level 1", the result is "Level 1, Level 2". It is empty when there are no
        /// rooms or no matches.
        /// </summary>
        public override string GetDrawingName()
        {
            string name = "";
            if (Rooms != null && Rooms.Count > 0)
            {
                List<string> drawingNames = new List<string>();
                foreach (DrawingEntity roomEnt in Rooms)
                {
                    Room room = Project.Project.Instance.GetEntity(roomEnt) as Room;
                    if (room != null)
                    {
                        GetDrawingNamesForRoom(room, ref drawingNames);
                    }
                }

                if (drawingNames.Count > 0)
                {
                    for (int i = 0; i < drawingNames.Count; i++)
                    {
                        name += drawingNames[i];
                        if (i < drawingNames.Count - 1)
                        {
                            name += ", ";
                        }
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// In the room branch the text is an optional radio prefix, a space, the room labels, and "
        /// (STANDALONE)" when the first room has no radio. For example, tag R1 with rooms 101 and
        /// 102 gives "Radio R1- 101, 102". The else branch runs when there are no rooms or
        /// DoLabelUpdate is off, and uses the bridge's product label. It stays empty if no product
        /// insert or product is found.
        /// </summary>
        public override string GetDetail()
        {
            string name = "";
            if (Rooms != null && Rooms.Count > 0 && DoLabelUpdate)
            {
                bool atEnd = false;

                // The radio prefix is only looked up when one of the Rooms is among the rooms with
                // air end points in the first room's drawing.
                if (Rooms.Count > 0 && Project.Project.Instance.Connections.AirConnectionTree.GetRoomsWithAirEndPoints(Rooms[0].DrawingID).Intersect(Rooms).Any())
                {
                    DrawingEntity? ent = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(Rooms[0].EntityID, Rooms[0].DrawingID);
                    // A radio entity of (0,0) is treated the same as no radio.
                    if (!ent.HasValue || (ent.Value.DrawingID == 0 && ent.Value.EntityID == 0))
                    {
                        atEnd = true;
                    }
                    else if (ent.HasValue)
                    {
                        ProductInsert pi = Project.Project.Instance.GetEntity(ent.Value) as ProductInsert;

                        // A non-null "Tag" attribute takes precedence; the product catalog is the
                        // fallback.
                        if (pi != null && pi.Attributes != null && pi.Attributes.ContainsKey("Tag") && pi.Attributes["Tag"] != null)
                        {
                            name += $"Radio {pi.Attributes["Tag"].Value}-";
                        }
                        else if (pi != null)
                        {
                            Product product = Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                            if (product != null)
                            {
                                name += product.Catalog + "-";
                            }
                        }
                    }
                }

                // This space is added even without a prefix, so the text then starts with a space.
                name += " ";

                List<Room> rooms = new List<Room>();

                foreach (DrawingEntity drawingEnt in Rooms)
                {
                    Room room = Project.Project.Instance.GetEntity(drawingEnt) as Room;
                    if (room != null)
                    {
                        rooms.Add(room);
                    }
                }

                if (rooms.Count > 0)
                {
                    for (int i = 0; i < rooms.Count; i++)
                    {
                        name += rooms[i].Label;
                        if (i < rooms.Count - 1)
                        {
                            name += ", ";
                        }
                    }
                }

                if (atEnd)
                {
                    name += " (STANDALONE)";
                }
            }
            else
            {
                ProductInsert pi = Project.Project.Instance.GetEntity(AirBridge) as ProductInsert;
                if (pi != null)
                {
                    Product product = Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                    if (product != null)
                    {
                        name = product.Label;
                    }
                }
            }

            return name;
        }

        private void GetDrawingNamesForRoom(Room room, ref List<string> drawingNames)
        {
            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutDesignerData())
            {
                // The Contains check keeps each drawing name once, and the break stops scanning a
                // drawing at its first matching room.
                if (data != null && data.EntMgr != null && !drawingNames.Contains(data.Name))
                {
                    foreach (Room layoutRoom in data.EntMgr.GetRooms())
                    {
                        if (room.Label == layoutRoom.Label)
                        {
                            drawingNames.Add(data.Name);
                            break;
                        }
                    }
                }
            }
        }

        protected override void RefreshLabel()
        {
            // When label updates are off, Label keeps its current value.
            if (DoLabelUpdate)
            {
                Label = GetLabelString();
            }
        }

        public override void Update()
        {
            // Null entries are removed from the air connection lookup before RefreshLabel queries
            // AirConnectionTree through GetDetail.
            Project.Project.Instance.Connections.AirConnectionTree.RemoveNullsInLookup();

            RefreshLabel();
            base.Update();

            // Selection membership is captured before the old entities are removed, and is
            // reapplied to the new ones at the end.
            bool selectedCommand = RemoveSelectedCommandEnts();

            if(DrawData != null)
            {
                if(BlockInstance != null)
                {
                    // The current insert position is copied so that the regenerated block is
                    // placed where the existing instance sits.
                    Basepoint = BlockInstance.Basepoint;
                }
                // The old symbol and insert are removed before regeneration so they are not drawn
                // twice.
                controller.data.EntMgr.RemoveEntities(DrawData);
            }

            DrawData = GenerateRiser();

            if(DrawData == null)
            {
                // A null result means nothing drawable was produced. The item deletes itself, and
                // the early return skips reselection.
                controller.RemovePageItem(this);
                return; 
            }

            if(selectedCommand)
            {
                AddToSelectedCommandEnts();
            }
        }

        public override Entity[] GenerateRiser()
        {
            RiserGeneration gen = new RiserGeneration(Project.Project.Instance.ProductSchedule, Project.Project.Instance.Connections, Project.Project.Instance.ZoneManager);
            // Luminaires are combined unless ExpandLuminaires is set.
            gen.CombineLuminaires = !ExpandLuminaires;

            EntityManager entMgr = null;
            Room room = null;
            // Only the first room's label is matched against every room in every layout drawing.
            // Exactly one match uses the single-room overload; zero or several matches use the
            // list overload.
            if (Rooms != null && Rooms.Count > 0)
            {
                room = Project.Project.Instance.GetEntity(Rooms.FirstOrDefault()) as Room;
                List<DrawingEntity> foundRooms = new List<DrawingEntity>();

                if (room != null)
                {
                    foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutDesignerData())
                    {
                        if (data != null && data.EntMgr != null)
                        {
                            foreach (Room layoutRoom in data.EntMgr.GetRooms())
                            {
                                if (room.Label == layoutRoom.Label)
                                {
                                    foundRooms.Add(new DrawingEntity(data.ID, layoutRoom));
                                }
                            }
                        }
                    }
                }

                if (foundRooms.Count == 1)
                {
                    entMgr = gen.CreateNAirRiser(Columns, Radio, foundRooms[0], true);
                }
                else
                {
                    entMgr = gen.CreateNAirRiser(Columns, Radio, foundRooms);
                }
            }
            else
            {
                DrawingEntity bridge = AirBridge;
                // The bridge variant is drawn only when a real bridge was given; otherwise entMgr
                // stays null.
                if (bridge.EntityID != -1)
                {
                    entMgr = gen.CreateNAirRiser(Columns, AirBridge, false);
                }
            }

            // Fewer than two generated entities count as nothing drawn, which makes Update remove
            // the item.
            if (entMgr == null || entMgr.GetAllEntities().Length < 2)
            {
                return null;
            }

            if (Symbol != null && controller.data.EntMgr.GetEntity(Symbol.ID) != null)
            {
                controller.data.EntMgr.RemoveEntity(Symbol.ID, true);
            }

            // The old symbol's ID is passed back so the new block reuses it; -1 requests a new ID.
            // The insert below follows the same pattern with BlockInstance.
            BlockDefinition symbol = controller.data.EntMgr.CreateBlock(entMgr.GetAllEntities(), true, Symbol != null ? Symbol.ID : -1);

            Symbol = symbol;

            List<Entity> ents = new List<Entity>();

            if (BlockInstance != null && controller.data.EntMgr.GetEntity(BlockInstance.ID) != null)
            {
                controller.data.EntMgr.RemoveEntity(BlockInstance.ID, true);
            }

            BlockInsert loc = controller.data.EntMgr.AddBlockLocation(Basepoint, symbol, BlockInstance != null ? BlockInstance.ID : -1);
            symbol.Symbol = entMgr.GetAllEntities();

            if (ConvertToBlack)
            {
                foreach (Entity ent in entMgr.GetAllEntities())
                {
                    ent.Color = Color.Black;
                }

                loc.Color = Color.Black;
            }
            else
            {
                // Color.Empty leaves the insert without an override colour, so the generated
                // entity colours show.
                loc.Color = Color.Empty;
            }

            ents.Add(symbol);
            ents.Add(loc);
            loc.ShapeScale = Scale;
            BlockInstance = loc;

            Rectangle bounds = symbol.GetBounds();
            if (bounds != null)
            {
                bounds.Scale(new Vector3(), Scale, Scale);
                // The label is created on the page, then moved into the block's local space. It is
                // scaled by 1/Scale about Basepoint to offset the insert's ShapeScale; for
                // example, at Scale 2 it is halved. It is then shifted so Basepoint becomes the
                // origin, and lowered one unit.
                Entity[] temp = AddDrawingLabel(LabelLocation.Left, false);
                if (temp != null)
                {
                    foreach (Entity temp2 in temp)
                    {
                        temp2.Scale(Basepoint, 1 / Scale, 1 / Scale);
                        //move it to the basepoint
                        temp2.Move(-Basepoint);
                        //then move it down a pixel to sit better
                        temp2.Move(new Vector3(0, -1, 0));
                    }

                    // The label entities are removed from the page and merged into the symbol, so
                    // they move and scale with the insert.
                    controller.data.EntMgr.RemoveEntities(temp);

                    symbol.Symbol = SensorPatternManager2.CombineSymbols(symbol.Symbol, temp);
                }
            }

            // DrawData holds only the symbol and the insert, because the label now lives inside
            // the symbol.
            DrawData = ents.ToArray();
            return DrawData;
        }

        public override HashSet<ConnectionNode> GetDrawnNodes()
        {
            RiserGeneration gen = new RiserGeneration(Project.Project.Instance.ProductSchedule, Project.Project.Instance.Connections, Project.Project.Instance.ZoneManager);
            // This runs a generation pass with Radio and the stored Rooms directly, not the
            // label-matched rooms used for drawing, only to collect the nodes it visits. The
            // returned entity manager is discarded.
            gen.CreateNAirRiser(Columns, Radio, Rooms);

            return gen.DrawnNodes;
        }
    }
}
