using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.Project;


namespace IXRARIX.PrintPageDesigner.PageItems
{
    /// <summary>
    /// Represents the data that will be needed to place a "Riser" into the print page drawing surface. 
    /// </summary>
    public class RiserPageItem : BaseDrawingItem
    {
        /// <summary>
        /// Zero until assigned; the setter ignores values of zero or below, so a stored count is
        /// never negative.
        /// </summary>
        private int _Columns;
        public HashSet<ConnectionNode> ReferencedNodes;
        /// <summary>
        /// Stays zero until the Scale setter receives a positive value; Update removes the item
        /// while it is below 0.00001.
        /// </summary>
        private double _Scale;

        /// <summary>
        /// Initializes a new instance of the <see cref="RiserPageItem"/> class.
        /// </summary>
        public RiserPageItem( PageItemController controller )
            : base( controller )
        {
            //Initialize default values
            LayoutID = -1;
            // -1 marks an unused selector; GoToDesign and the label code test these against zero
            // before using them.
            RoomID = -1;
            BridgeID = -1;
            PortID = -1;
            WireTypeID = -1;
            ZoneID = -1;
            Subtitle = "NOT TO SCALE";

            //Default detail number
            DetailNumber = controller.GetNextRiserID( ).ToString( );
        }

        public RiserPageItem( PageItemController controller, int layout, int room, int bridge, int port, int wiretype )
            : base( controller )
        {
            LayoutID = layout;
            RoomID = room;
            BridgeID = bridge;
            PortID = port;
            WireTypeID = wiretype;
            ZoneID = -1;
            Subtitle = "NOT TO SCALE";

            //Default detail number
            DetailNumber = controller.GetNextRiserID( ).ToString( );

            // Only this constructor sets a scale; the parameterless controller constructor leaves
            // it at zero, which Update treats as a signal to remove the item.
            Scale = 1;
        }

        /// <summary>
        /// Parameterless constructor with no initialisation, presumably for deserialisation;
        /// property initialisers still give BridgeID, PortID, WireTypeID and ZoneID the value -1.
        /// </summary>
        protected RiserPageItem( ) 
        {
        }

        /// <summary>
        /// Sets the Label property.
        /// </summary>
        public void SetLabel( )
        {
            // Label and Subtitle are both rebuilt from project data, overwriting any text typed by
            // the user.
            Label = GetLabelString( );
            Subtitle = GetDrawingName( );
        }

        /// <summary>
        /// Gets ID of the layout display entity represented.
        /// </summary>
        [Browsable( false ), DisplayName( "Bridge" ), Category( "Riser" )]
        public int BridgeID { get; set; } = -1; 
       
        /// <summary>
        /// Gets the ID of the layout display entity represented.
        /// </summary>
        [Browsable( false ), DisplayName( "Drawing" )]
        public int LayoutID { get; set; }

        /// <summary>
        /// Gets the Room Path Entity ID for the room represented by this riser.
        /// </summary>
        [Browsable( false ), DisplayName( "Room" ), Category( "Riser" )]
        public int RoomID { get; set; }

        /// <summary>
        /// Gets the Sensor ID for the sensor represented by this riser.
        /// </summary>
        [Browsable( false ), DisplayName( "Port" ), Category( "Riser" )]
        public int PortID { get; set; } = -1; 

        /// <summary>
        /// Gets the Wire Type represented by this riser.
        /// </summary>
        [Browsable( false ), DisplayName( "Wire" ), Category( "Riser" )]
        public int WireTypeID { get; set; } = -1;

        /// <summary>
        /// Gets the Zone ID for the zone represented by this riser.
        /// </summary>
        [Browsable( false ), DisplayName( "Zone" ), Category( "Riser" )]
        public int ZoneID { get; set; } = -1;

        /// <summary>
        /// Gets the number of columns of information to fit in a riser
        /// </summary>
        [Browsable( true ), DisplayName( "Columns" ), Category( "Riser" )]
        public int Columns
        {
            get
            {
                return _Columns;
            }
            set
            {
                if( value > 0 )
                {
                    _Columns = value;
                }
            }
        }

        /// <summary>
        /// Gets the do automatic label updates.
        /// </summary>
        [Browsable( false )]
        public bool DoLabelUpdate { get; set; } = true;

        [Browsable(true), DisplayName("Convert To Black"), Category("Riser")]
        public bool ConvertToBlack { get; set; }

        [Browsable(true), DisplayName("Expand Luminaires"), Category("Riser")]
        public bool ExpandLuminaires { get; set; }

        /// <summary>
        /// Refreshes the the contents of the riser.
        /// </summary>
        public override void Update( )
        {
            RefreshLabel( );
            base.Update( );

            // Old entities must be removed before regeneration, or the previous riser stays drawn
            // under the new one.
            RemoveSelectedCommandEnts( );
            //Remove any data associated with the old riser
            if( DrawData != null )
            {
                if (BlockInstance != null)
                {
                    // Keeps the insert's current position so the regenerated riser appears where
                    // the user last moved it.
                    Basepoint = BlockInstance.Basepoint;
                }
                controller.data.EntMgr.RemoveEntities( DrawData );
            }

            // A zero scale means the item was never given a valid size, so it is dropped instead
            // of drawn.
            if (Scale < 0.00001 )
            {
                controller.RemovePageItem( this );
                return;
            }

            //Determine the draw data for the update
            DrawData = GenerateRiser( );
            // An empty riser (no connected products) removes the page item rather than leaving an
            // empty block.
            if( DrawData == null )
            {
                controller.RemovePageItem( this );
                return;
            }
            // The riser is exploded into plain entities right after generation, so the page item
            // itself does not survive the update.
            Explode( );
        }

        [Browsable(true), DisplayName("Scale Factor"), Category("Riser")]
        public override double Scale { get { return _Scale; } set { if (value > 0) { _Scale = value; } } }

        /// <summary>
        /// Gets the DrawingEntity for the corresponding room or products the riser was made for.
        /// </summary>
        /// <returns> The DrawingEntity containing the room or product pointed to by DrawingID and EntityID in the Riser. </returns>
        [Browsable( true )]
        [DisplayName( "Design" )]
        [Category( "Navigation" )]
        [Description( "Navigate to the corresponding room or products for this riser" )]
        public virtual DrawingEntity GoToDesign
        {
            get
            {
                int ID = RoomID;
                int laID = LayoutID;

                // A bridge takes priority over the room; with a port as well, the target becomes
                // the product wired to that port, which can sit on another drawing.
                if( BridgeID >= 0 )
                {
                    //if you have a bridge ID... go to the product
                    ID = BridgeID;
                    if( PortID >= 0 )
                    {
                        //if you have a port number..find the product its connected to
                        ConnectionNode nd = Project.Project.Instance.Connections.FindProductConnection( BridgeID, LayoutID );
                        if( nd != null )
                        {
                            ConnectionNode childnode = nd.Children.Where( x => x.ChildNumber == PortID ).FirstOrDefault( );

                            if( childnode != null && childnode.Product != null )
                            {
                                ID = childnode.Product.ID;
                                laID = childnode.DrawingID;
                            }
                        }
                    }
                }
                // A DrawingEntity of (-1, -1) means there is nowhere to navigate.
                if( ID < 0 || laID < 0 )
                {
                    return new DrawingEntity( -1, -1 );
                }

                BaseDesignerData layout = Project.Project.Instance.GetDrawingData( laID );
                if( layout != null && layout.EntMgr != null )
                {
                    Entity matchEnt = layout.EntMgr.GetEntity( ID );
                    if( matchEnt != null )
                    {
                        return new DrawingEntity( laID, matchEnt );
                    }
                }
                return( new DrawingEntity( -1, -1 ) );
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether or not to generate an etherent riser
        /// </summary>
        [Browsable( false ), DisplayName( "Is Ethernet Riser" ), Category( "Riser" )]
        public bool ethernetRiser { get; set; }

        /// <summary>
        /// Generates a print page drawn riser representing the data stored in the riser item.
        /// </summary>
        /// <returns></returns>
        public virtual Entity[] GenerateRiser( )
        {
            //Create the riser from the riser generation processor given all current project data
            RiserGeneration processor = new RiserGeneration( Project.Project.Instance.ProductSchedule, Project.Project.Instance.Connections, Project.Project.Instance.ZoneManager );
            // Luminaires are combined unless the user asks for them to be expanded.
            processor.CombineLuminaires = !ExpandLuminaires;
            EntityManager mgr = processor.CreateRiser( Columns, LayoutID, RoomID, BridgeID, PortID, WireTypeID, ZoneID, ethernetRiser );
            //If there are no resultant riser ents, don't draw anything here
            if( mgr == null || mgr.GetAllEntities( ).Length == 0 )
            {
                return null;
            }

            //Remove any existing child entities
            if ( Symbol != null && controller.data.EntMgr.GetEntity( Symbol.ID ) != null )
            {
                // Removing the previous symbol before CreateBlock lets its ID be reused, so
                // references to the old ID stay valid.
                controller.data.EntMgr.RemoveEntity( Symbol.ID , true );
            }

            ////Create block for symbol
            BlockDefinition block = controller.data.EntMgr.CreateBlock( mgr.GetAllEntities( ), true, ( Symbol != null ? Symbol.ID : -1 ) );
            this.Symbol = block;
            
            List<Entity> modifiedents = new List<Entity>( );
            ////Remove any existing block instance
            if ( BlockInstance != null && controller.data.EntMgr.GetEntity( BlockInstance.ID ) != null )
            {
                controller.data.EntMgr.RemoveEntity( BlockInstance.ID , true );
            }
            ////Create block inserts in a given location with a scale
            BlockInsert blockInst = controller.data.EntMgr.AddBlockLocation( Basepoint, block, ( BlockInstance != null ? BlockInstance.ID : -1 ) );

            block.Symbol = mgr.GetAllEntities();

			// Colouring every source entity and the insert black gives a monochrome print;
			// Color.Empty lets entities keep their own colours.
			if (ConvertToBlack)
			{
				foreach (var ent in mgr.GetAllEntities())
				{
					ent.Color = System.Drawing.Color.Black;

				}
				blockInst.Color = System.Drawing.Color.Black;
			}
            else
            {
                blockInst.Color = System.Drawing.Color.Empty;
            }


            modifiedents.Add(block);
            modifiedents.Add(blockInst);
            blockInst.ShapeScale = Scale;

            this.BlockInstance = blockInst;

            // The label is only attached when the block has bounds to place it against.
            if (block.GetBounds(false) != null)
            {
                Entity[] ents = AddDrawingLabel(LabelLocation.Left, true);
                if (ents != null)
                {
                    foreach (var x in ents)
                    {

                        // Label entities are scaled by 1/Scale and moved into block-local
                        // coordinates, one unit below the origin. Once the insert applies
                        // ShapeScale, the label returns to its page size. Example: with Scale 2, a
                        // label is halved inside the block and doubled back by the insert.
                        x.Scale(Basepoint, 1/Scale, 1/Scale);
                        x.Move(-Basepoint);
                        x.Move(new Vector3(0, -1, 0));
                    }
                    // The labels are taken out of the page entity manager because they now exist
                    // only inside the block symbol.
                    controller.data.EntMgr.RemoveEntities(ents);
                    block.Symbol = SensorPatternManager2.CombineSymbols(block.Symbol, ents);
                }
            }
            
            //Store the resulting entities, and save location for future update
            DrawData = modifiedents.ToArray( );
            return DrawData;
        }

        /// <summary>
        /// Gets the nodes referenced in the current riser
        /// </summary>
        /// <returns> A unique list of nodes referenced in the last call to the objects GenerateRiser() method. </returns>
        public virtual HashSet<ConnectionNode> GetDrawnNodes()
        {
            // Runs a full generation on its own only to collect nodes, so the result matches the
            // current project data rather than the last drawn riser.
            RiserGeneration gen = new RiserGeneration( Project.Project.Instance.ProductSchedule, Project.Project.Instance.Connections, Project.Project.Instance.ZoneManager );
            gen.CreateRiser( Columns, LayoutID, RoomID, BridgeID, PortID, WireTypeID, ZoneID, ethernetRiser );
            return gen.DrawnNodes;
        }

        public Entity[] Explode()
        {
            List<Entity> outputs = new List<Entity>( );
            if ( controller == null )
                return outputs.ToArray( );

            // Throws if DrawData is null; Update calls this only after a non-null GenerateRiser.
            outputs = DrawData.ToList( );

            // The page item is removed before exploding, so only the exploded entities remain on
            // the page.
            controller.RemovePageItem( this );

            BlockDefinition block = null;
            BlockInsert inst = null;

            foreach ( var x in outputs )
            {
                if( x is BlockDefinition )
                {
                    block = ( BlockDefinition )x;
                }
                else if( x is BlockInsert )
                {
                    inst = ( BlockInsert )x;
                }
            }

            // If either the block or its insert is missing, nothing is exploded, and the item has
            // already been removed.
            if ( inst == null || block == null )
            {
                return( new Entity[ 0 ] );
            }

            // The exploded entities go on the general-purpose system layer, scaled by the riser's
            // Scale.
            return controller.data.EntMgr.ExplodeBlockDefinition( block , inst , inst.Basepoint , false , controller.data.EntMgr.Layers.GetSystemLayerByType( LayerManager.SystemLayers.GeneralPurpose ).ID , Scale );
        }

        public override bool Equals( object other )
        {
            RiserPageItem x = other as RiserPageItem;

            // Equality leaves out ZoneID, so two zone risers that differ only by zone compare as
            // equal.
            return( x != null && PortID == x.PortID && LayoutID == x.LayoutID && BridgeID == x.BridgeID && RoomID == x.RoomID && WireTypeID == x.WireTypeID );
        }

        public override int GetHashCode( )
        {
            // Includes base.GetHashCode, which Equals does not use; hashed collections depend on
            // the two agreeing.
            return ( ( ( ( ( unchecked( -725614300 * -1521134295 ) + base.GetHashCode( ) ) * -1521134295 + LayoutID.GetHashCode( ) ) * -1521134295 + RoomID.GetHashCode( ) ) * -1521134295 + BridgeID.GetHashCode( ) ) * -1521134295 + PortID.GetHashCode( ) ) * -1521134295 + WireTypeID.GetHashCode( );
        }

        /// <summary>
        /// Determines the proper label for the riser based on the current data available, and the page items location in an Entity Manager.
        /// </summary>
        protected virtual void RefreshLabel( )
        {
            if( DoLabelUpdate )
            {
                string label = GetLabelString( );

                // The label is replaced only for port risers whose label still has exactly two
                // hyphens; other labels are left as the user set them.
                if( PortID > 0 && Label != label )
                {
                    if( Label.Count( x => x == '-' ) == 2 )
                    {
                        Label = label;
                    }
                }
            }
        }

        public string GetLabelString()
        {
            return GetDetail();
        }

        /// <summary>
        /// Returns information about which design this riser belongs to 
        /// </summary>
        /// <returns>Returns the name of the design</returns>
        public virtual string GetDrawingName()
        {
            // The IDs are checked with > 0 here, while GoToDesign uses >= 0, so an ID of 0
            // navigates but gets no label or design name.
            if( LayoutID > 0 )
            {
                Design d = Project.Project.Instance.GetSpaceFromDesignerID(LayoutID);
                EntityManager manager = Project.Project.Instance.GetDrawingEntities(LayoutID);

                if ( d != null )
                {
                    string designName = d.Title;
                    //Handle bridge specific label
                    if (BridgeID > 0 )
                    {
                        Entity bridge = manager.GetProductInstance(BridgeID);
                        if (bridge != null && PortID > -1)
                        {
                            ConnectionNode node = Project.Project.Instance.Connections.FindProductConnection(bridge.ID, LayoutID);
                            if (node != null)
                            {
                                foreach (var x in node.Children)
                                {
                                    if (x.ChildNumber == PortID && x.Product != null && x.DrawingID != LayoutID)
                                    {
                                        // When the port feeds a product on another drawing, that
                                        // drawing's name replaces the design title; if several
                                        // children match, the last one wins.
                                        designName = Project.Project.Instance.GetDrawingData(x.DrawingID).Name;
                                    }
                                }
                            }
                        }
                    }
                    return designName;
                }
            }
            return "";
        }

        public virtual string GetDetail()
        {
            //format: [Room name]
            //if Zone riser: [Zone name]
            //if custom: [Product name], [Product Label], Port [#] to [Subtended Room]

            StringBuilder newLabel = new StringBuilder( );

            // DoLabelUpdate false always yields an empty label.
            if (LayoutID > 0 && DoLabelUpdate)
            {
                Design d = Project.Project.Instance.GetSpaceFromDesignerID(LayoutID);
                EntityManager manager = Project.Project.Instance.GetDrawingEntities(LayoutID);

                if (d != null)
                {
                    // Only one selector is used, in the order room, zone, bridge; the wire type is
                    // reached only when the bridge instance is not found.
                    if (RoomID > 0)
                    {
                        //Represents a room display
                        //This should handle the output of multiple room in one riser... 
                        List<string> rooms = Project.Project.Instance.Connections.GetAllRoomsOnRun(LayoutID, RoomID);
                        if (rooms.Count > 0)
                        {
                            for( int i = 0; i < rooms.Count; i++ )
                            {
                                // Each room name is prefixed with a space and separated by a
                                // comma, for example " A, B".
                                newLabel.Append( " " );
                                newLabel.Append( StringHelper.RemoveLineBreaks( rooms[ i ]) );
                                if( i < rooms.Count - 1 )
                                {
                                    newLabel.Append( "," );
                                }
                            }
                        }
                    }
                    else if( ZoneID > 0 )
                    {
                        //Represents a zone display
                        //Needed: Zone
                        Zone z = Project.Project.Instance.ZoneManager.GetZone(ZoneID);
                        if (z != null)
                        {
                            newLabel.Append( z.Label );
                        }
                    }
                    else if( BridgeID > 0 )
                    {
                        //Represents a connection of some sort on a bridge which is on the layout
                        //Needed: Product
                        Entity bridge = manager.GetProductInstance(BridgeID);
                        if (bridge != null)
                        {
                            // This is a direct cast, so it throws if the bridge entity is not a
                            // ProductInsert.
                            ProductInsert pinsert = ( ProductInsert )bridge;
                            Product bProd = Project.Project.Instance.ProductSchedule.GetProduct(pinsert.ProductID);

                            if (bProd != null)
                            {
                                newLabel.Append( StringHelper.RemoveLineBreaks(bProd.Label ) );
                            }
                            if (!string.IsNullOrEmpty(pinsert.Name))
                            {
                                newLabel.Append( " " );
                                newLabel.Append( StringHelper.RemoveLineBreaks(pinsert.Name ) );
                            }
                            if (PortID > -1)
                            {
                                newLabel.Append( string.Format( " Port {0}", PortID ) );
                                ConnectionNode node = Project.Project.Instance.Connections.FindProductConnection(bridge.ID, LayoutID);
                                if (node != null)
                                {
                                    foreach (var x in node.Children)
                                    {
                                        if (x.ChildNumber == PortID && x.Product != null)
                                        {
                                            //Needed: Subtended Room on another layout display
                                            EntityManager m2 = Project.Project.Instance.GetDrawingData(x.DrawingID).EntMgr;
                                            if (m2 != null)
                                            {
                                                Dictionary<int, Room> rMap = m2.GetProductRoomList();
                                                if (rMap.ContainsKey(x.Product.ID))
                                                {
                                                    List<string> otherRooms = Project.Project.Instance.Connections.GetAllRoomsOnRun(x.DrawingID, rMap[x.Product.ID].ID);
                                                    if (otherRooms.Count > 0)
                                                    {
                                                        for (int i = 0; i < otherRooms.Count; i++)
                                                        {
                                                            newLabel.Append(" ");
                                                            newLabel.Append(StringHelper.RemoveLineBreaks(otherRooms[i]));
                                                            if (i < otherRooms.Count - 1)
                                                            {
                                                                newLabel.Append(",");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (WireTypeID > 0)
                        {
                            //Represents Wire input display
                            //Needed: Wire Type
                            Product wire = Project.Project.Instance.ProductSchedule.GetProduct(WireTypeID);
                            if (wire != null)
                            {
                                newLabel.Append( wire.Label );
                            }
                        }
                    }// if its not one of those... Just leave the label empty
                }
            }
            return( newLabel.ToString( ) );
        }
    }
}
