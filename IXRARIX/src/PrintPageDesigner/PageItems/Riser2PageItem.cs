/*
 * Draws one riser from the project's riser manager as a single printable block on a page. Update
 * drops the previous entities and calls GenerateRiser. GenerateRiser fetches the Riser2 by
 * riserIdentity and partNum, optionally re-lays it into Columns columns, has CreateRiser draw
 * every node into a private EntityManager, then wraps the result in a block definition plus one
 * block insert at Basepoint and folds a left-side title into the block. CreateRiser makes one
 * parallel pass over all nodes, placing each on a grid cell and drawing products, link and bridge
 * markers, bus ports, spares and wires through DrawTreeConnection, DrawSpare and
 * DrawLineConnection. Those helpers read cellSpacingX, cellSpacingY, wireHasPortLookup and
 * ddPortProducts, which CreateRiser fills before its node loop, so they are meant to run only
 * inside that loop. Explode turns the item back into loose entities on the standard layer.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using IXRARIX.Common;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.PrintPageDesigner.PageItems
{

    /// <summary>
    /// Page item for one riser part. Equals and GetHashCode use only riserIdentity, so items that
    /// differ only in partNum, Scale or Columns compare equal.
    /// </summary>
    public class Riser2PageItem: BaseDrawingItem
    {
        //Title Heights
        public const double nonNetworktitleHeight = 1.5;
        public const double networktitleHeight = 2.3;

        //Incoming nodes
        const double incomingWireYOffset = 0.2;

        //Outgoing nodes
        const double outgoingWireYOffset = 0.0;

        //Misc constants
        const double incomingLinkLineLength = 1.1;
        /// <summary>
        /// Length of the horizontal run that DrawSpare draws from portNumX to a spare port's end
        /// marker. The link and bridge markers in CreateRiser use incomingLinkLineLength, which has
        /// the same 1.1 length.
        /// </summary>
        const double outgoingLinkLineLength = 1.1;
        /// <summary>
        /// Radius of the two half arcs drawn at the left end of a bridge port reference stub, one
        /// centered above the wire and one below it.
        /// </summary>
        const double bridgeRefArcsRadius = 0.088;
        /// <summary>
        /// Radius of the circle that holds a link's linkRef text, or "?" when the link has none.
        /// Each circle is placed so its edge touches the end of its stub or stem.
        /// </summary>
        const double linkRefCircleRadius = 0.22;
        /// <summary>
        /// General spacing unit. It sets the gap between markers and their text, the drop below a
        /// device's bounds before its bus ports start, offsets of label positions, and the vertical
        /// step between successive spare lines in CreateRiser.
        /// </summary>
        const double smallGapSpace = 0.22;
        /// <summary>
        /// Size of the chevron on link stubs and of the small V drawn for a link in its parent's
        /// column; half of it is the chevron's reach on either side of the stub midpoint.
        /// </summary>
        const double linkRefArrowLineLength = 0.22;
        /// <summary>
        /// Every product insert is placed this far right of its cell's left edge X. Wires into a
        /// device stop gapBetweenProdInsertAndWire short of X + prodInsertXOffset. The value also
        /// appears in the fallback label width cellSpacingX - attributeTextWidthPadding -
        /// prodInsertXOffset.
        /// </summary>
        const double prodInsertXOffset = 0.66;
        /// <summary>
        /// Clearance left between the end of an incoming wire, or its port icon, and the product
        /// insert; e.g. a wire into a child ends at childX + 0.66 - 0.088 = childX + 0.572.
        /// </summary>
        const double gapBetweenProdInsertAndWire = 0.088;
        /// <summary>
        /// The double-reel port icon is two rectangles; "Width" is measured along the wire and
        /// "Height" across it. This larger R1 rectangle spans 0.176 along the wire and 0.088
        /// across. R2 sits next to the device or bus line, and R1 follows on the wire side.
        /// </summary>
        const double portR1Width = 0.176;
        const double portR1Height = 0.088;

        /// <summary>
        /// The smaller R2 rectangle of the double-reel icon spans 0.0176 along the wire and 0.0704
        /// across, so the whole icon takes portR1Width + portR2Width = 0.1936 of wire length.
        /// </summary>
        const double portR2Width = 0.0176;
        const double portR2Height = 0.0704;

        /// <summary>
        /// Horizontal spacing between bus port drop lines when a device has 7 ports or fewer; each
        /// child or spare moves the next line this far left.
        /// </summary>
        const double spaceBetweenTreeBottomConnects = 0.132;

        const double spaceBetweenSpares = 0.22;

        /// <summary>
        /// Grid cell size, set by CreateRiser per riser type: 4.4 by 4.2 for Lower risers, 4.375 by
        /// 4.0 otherwise. A node at grid (x, y) has its cell origin at (x * cellSpacingX, -y *
        /// cellSpacingY), so rows grow downward; e.g. (2, 1) in a Lower riser maps to (8.8, -4.2).
        /// </summary>
        double cellSpacingX;
        double cellSpacingY;

        /// <summary>
        /// Vertical drop below a parent's row. It is used for the horizontal run of same-row Lower
        /// connections in DrawTreeConnection and for the first spare line when no child sits lower.
        /// </summary>
        const double port1Offset = 1.5;
        /// <summary>
        /// Margin subtracted from cellSpacingX when capping the width of the PRODUCT LABEL, LOWER
        /// RISER ATTRIBUTE, RISER UID and Address attribute texts.
        /// </summary>
        const double attributeTextWidthPadding = 0.4;

        /// <summary>
        /// Character cap for device ID lists, address text and room names. Longer ID and address
        /// strings are cut to 61 characters plus "...", while room names go through
        /// TruncateLongString with this limit.
        /// </summary>
        const int maxTagLength = 64;

        /// <summary>
        /// Maps each wire product ID from GetAllWireTypes to true when it is the default, Ethernet,
        /// USB or CAT6 wire type; true selects the double-reel port icon. It is rebuilt at the
        /// start of every CreateRiser and the drawing helpers index it directly, so they expect the
        /// wire's ID to be among the schedule's wire types.
        /// </summary>
        ConcurrentDictionary<int, bool> wireHasPortLookup = null;
        /// <summary>
        /// IDs of schedule products whose IsDCHubPort() is true. CreateRiser fills it at its start
        /// and sets it back to null when it finishes; DrawLineConnection reads it in between to
        /// prefix a port tag.
        /// </summary>
        HashSet<int> ddPortProducts = null;
        /// <summary>
        /// ID of the gray rectangle CreateRiser adds for a Network riser on the Generic wire that
        /// contains an IsnLightAir product. It is -1 when the latest CreateRiser call made no such
        /// rectangle.
        /// </summary>
        public int airRectangleID = -1;

        /// <summary>
        /// Text height for every label, attribute and note created here; it is also handed to the
        /// private EntityManager as ProductLabelHeight.
        /// </summary>
        private const float attributeTextHeight = 0.125f;

        /// <summary>
        /// Stores the riser key and starts at scale 1. ConvertToBlack copies the user's
        /// AutoRiserConvertToBlack only when settings and a user exist; otherwise it stays false.
        /// </summary>
        public Riser2PageItem(PageItemController Controller, R2Identifier RiserIdentity, int PartNumber) : base(Controller)
        {
            this.riserIdentity = RiserIdentity;
            this.partNum = PartNumber;
            this._Scale = 1.0f;
            if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User != null)
            {
                this.ConvertToBlack = Project.Project.Instance.settings.User.AutoRiserConvertToBlack;
            }
        }
        /// <summary>
        /// Leaves every property at its default; _Scale still starts at 1.0 from its initializer
        /// and Columns at 0.
        /// </summary>
        protected Riser2PageItem() { }

        /// <summary>
        /// Together with partNum, this is the key passed to RiserManager.GetRiser each time the
        /// riser is regenerated or navigated to; it is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Riser Identity")]
        public R2Identifier riserIdentity { get; set; }

        /// <summary>
        /// Part of the riser to draw. It selects the riser from RiserManager but plays no part in
        /// Equals or GetHashCode.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Part Number")]
        public int partNum { get; set; }

        /// <summary>
        /// When true, GenerateRiser sets every drawn entity and the block insert to black; when
        /// false, the insert gets Color.Empty and the entities keep their own colors.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Convert To Black")]
        [Category("Riser")]
        public bool ConvertToBlack { get; set; }

        /// <summary>
        /// 0 means keep the riser's own layout. The setter keeps only values of 4 or more: 5 stays
        /// 5, while 3, 0 or -2 all become 0. ResizeRiserForColumns therefore sees either 0 or at
        /// least 4.
        /// </summary>
        int _Columns = 0;
        [Browsable(true)]
        [DisplayName("Columns")]
        [Category("Riser")]
        public int Columns
        {
            get
            {
                return _Columns;
            }
            set
            {
                //ignore what they gave
                if (value > 3)
                {
                    _Columns = value;
                }
                else
                {
                    _Columns = 0;
                }
            }
        }

        /// <summary>
        /// Backing value for Scale. The setter ignores zero and negative values, so the last
        /// positive scale is kept. GenerateRiser applies it as the insert's ShapeScale, and Update
        /// removes the item when it is below 0.00001.
        /// </summary>
        double _Scale = 1.0;
        [Browsable(true)]
        [DisplayName("Scale Factor")]
        [Category("Riser")]
        public override double Scale
        {
            get
            {
                return _Scale;
            }
            set
            {
                if (value > 0.0)
                {
                    _Scale = value;
                }
            }
        }

        /// <summary>
        /// Resolves the navigation target. Lower and Upper risers go to the product insert at the
        /// riser's start insert. Network risers go to the first room, across all layout drawings in
        /// enumeration order, whose Label exactly equals the riser's roomName. A missing riser, an
        /// unmatched room, a missing insert or any other riser type yields DrawingEntity(-1, -1).
        /// </summary>
        [Browsable(true)]
        [DisplayName("Design")]
        [Category("Navigation")]
        [Description("Navigate to the corresponding room or products for this riser")]
        public virtual DrawingEntity GoToDesign
        {
            get
            {
                Riser2 riser = Project.Project.Instance.RiserManager.GetRiser(riserIdentity, partNum);
                if (riser == null)
                {
                    return new DrawingEntity(-1, -1);
                }
                if (riser.identity.riserType == R2Identifier.RiserTypes.Lower || riser.identity.riserType == R2Identifier.RiserTypes.Upper)
                {
                    ProductInsert productInsert = Project.Project.Instance.GetProductInsert(riser.identity.drawingID, riser.identity.startInsertID);
                    if (productInsert != null)
                    {
                        return new DrawingEntity(riser.identity.drawingID, productInsert);
                    }
                }
                else if (riser.identity.riserType == R2Identifier.RiserTypes.Network)
                {
                    foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutDesignerData())
                    {
                        if (data.EntMgr != null)
                        {
                            Entity[] rooms = data.EntMgr.GetAllRooms();

                            if (rooms != null)
                            {
                                foreach (Entity entity in rooms)
                                {
                                    if (entity is Room room)
                                    {
                                        // Exact, case-sensitive string comparison; the first match
                                        // ends the search.
                                        if (room.Label == riser.identity.roomName)
                                        {
                                            return new DrawingEntity(data.ID, room);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return new DrawingEntity(-1, -1);
            }
        }

        /// <summary>
        /// Order matters: base update first, then remember and clear this item's selected entities,
        /// then read the current insert position into Basepoint before removing the old entities,
        /// and only then regenerate. If the scale is negligible or GenerateRiser yields nothing,
        /// the item removes itself from its controller and stops.
        /// </summary>
        public override void Update()
        {
            base.Update();

            //Keep track of selected ents within the riser
            bool wasHighlighted = RemoveSelectedCommandEnts();

            //Remove all the old ents
            if (DrawData != null)
            {
                if (BlockInstance != null)
                {
                    // Taking Basepoint from the live insert keeps any move made to the insert,
                    // because the rebuilt block is inserted at this point.
                    this.Basepoint = BlockInstance.Basepoint;
                }
                // DrawData holds the block definition and insert from the previous GenerateRiser,
                // so both leave the page before new ones are made.
                controller.data.EntMgr.RemoveEntities(DrawData);
            }

            if (Scale < 0.00001)
            {
                //Scale too small to bother with, remove ourselves
                controller.RemovePageItem(this);
                return;
            }

            //Re-make them at the new scale
            DrawData = GenerateRiser();
            // Null when the riser no longer exists in RiserManager, has no start nodes, or
            // CreateRiser draws nothing.
            if (DrawData == null)
            {
                controller.RemovePageItem(this);
                return;
            }

            //Highlight newly drawn ents if it was highlighted before
            if (wasHighlighted)
            {
                AddToSelectedCommandEnts();
            }
        }

        /// <summary>
        /// Returns an empty array when there is no controller, or when DrawData lacks a block
        /// definition or insert. Otherwise the page item is removed first, and the block's contents
        /// are exploded at the insert's basepoint onto the Standard system layer, scaled by Scale,
        /// and returned.
        /// </summary>
        public Entity[] Explode()
        {
            List<Entity> entities = new List<Entity>();
            if (controller == null)
            {
                return entities.ToArray();
            }

            //Existing entities are an array, new Elist to avoid altering the item's array
            entities = DrawData.ToList();

            //Remove the riser
            controller.RemovePageItem(this);

            //Explode the riser
            BlockDefinition targetBlock = null;
            BlockInsert targetBlockInstance = null;
            // Keeps the last BlockDefinition and the last BlockInsert seen; GenerateRiser stores
            // exactly one of each, the block and then its insert.
            foreach (Entity ent in entities)
            {
                if (ent is BlockDefinition)
                {
                    targetBlock = (BlockDefinition)ent;
                }
                else if (ent is BlockInsert)
                {
                    targetBlockInstance = (BlockInsert)ent;
                }
            }

            //Create the output list
            if (targetBlockInstance == null || targetBlock == null)
            {
                return new Entity[0];
            }
            // The block and insert come from the list captured before RemovePageItem, so they are
            // still available to explode even though the item has left the page.
            return controller.data.EntMgr.ExplodeBlockDefinition(targetBlock, targetBlockInstance, targetBlockInstance.Basepoint, false, controller.data.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Standard).ID, this.Scale);
        }

        /// <summary>
        /// True only for another Riser2PageItem whose riserIdentity compares equal with ==; null or
        /// other types give false.
        /// </summary>
        public override bool Equals(object other)
        {
            Riser2PageItem o = other as Riser2PageItem;
            return (o != null && this.riserIdentity == o.riserIdentity);
        }

        /// <summary>
        /// Hashes riserIdentity alone, matching what Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return this.riserIdentity.GetHashCode();
        }

        //BaseDrawingItem interface
        public Entity[] GenerateRiser()
        {
            // GenerateRiser fetches the riser, re-lays it for Columns, draws it with CreateRiser,
            // then replaces the previous Symbol block and BlockInstance, passing their old IDs (or
            // -1) to the entity manager. It then sets colors and ShapeScale, fills a blank Label,
            // DetailNumber or Subtitle from the riser, folds the title into the block, and stores
            // [block, insert] in DrawData. It returns null when the riser is missing or nothing is
            // drawn.
            Riser2 riser = Project.Project.Instance.RiserManager.GetRiser(this.riserIdentity, this.partNum);
            if (riser == null)
            {
                return null;
            }

            //Resize the riser per the columns
            riser = ResizeRiserForColumns(riser);

            //Create riser objects
            Entity[] nodes = CreateRiser(riser);
            // CreateRiser returns null for a missing riser or one without start nodes; either case
            // ends generation here, and Update then removes the item.
            if (nodes == null || nodes.Length == 0)
            {
                return null;
            }

            //Delete any old preview items
            if (this.Symbol != null && controller.data.EntMgr.GetEntity(Symbol.ID) != null)
            {
                // The old block is removed only if it still exists on the page; its ID is still
                // handed to CreateBlock below.
                controller.data.EntMgr.RemoveEntity(Symbol.ID);
            }

            //Create a block out of the nodes
            BlockDefinition block = controller.data.EntMgr.CreateBlock(nodes.ToArray(), true, (Symbol != null) ? Symbol.ID : -1);
            Symbol = block;

            //Create list of ent's that we end up creating so that we can be sure to remove them
            List<Entity> entsCreated = new List<Entity>();

            //Create a new version of the block and store the symbol so that we can cut this entity
            if (this.BlockInstance != null && controller.data.EntMgr.GetEntity(this.BlockInstance.ID) != null)
            {
                controller.data.EntMgr.RemoveEntity(this.BlockInstance.ID);
            }
            // this.BlockInstance still refers to the insert just removed, so its ID can be passed
            // on; the field is replaced with the new insert only further down.
            BlockInsert newSymbol = controller.data.EntMgr.AddBlockLocation(this.Basepoint, block, (this.BlockInstance != null) ? this.BlockInstance.ID : -1);
            // The block symbol is set to the node entities now and replaced again once the title
            // entities are merged in.
            block.Symbol = nodes.ToArray();

            //This scussy thing below is to allow block inserts to flip colors when "Use Original Colors" is toggled when printing
            if (ConvertToBlack)
            {
                foreach (Entity ent in nodes.ToArray())
                {
                    ent.Color = System.Drawing.Color.Black;
                }
                newSymbol.Color = System.Drawing.Color.Black;
            }
            else
            {
                newSymbol.Color = System.Drawing.Color.Empty;
            }

            //Draw along with the label
            entsCreated.Add(block);
            // DrawData ends up holding exactly these two entities: the block definition and its
            // insert.
            entsCreated.Add(newSymbol);

            //We may need to scale it
            newSymbol.ShapeScale = this.Scale;

            //Cache the blockInstance that holds all of our pieces
            this.BlockInstance = newSymbol;

            //Make a title for the riser and add it to the block instance
            Rectangle nodeBounds = block.GetBounds();
            // The title is built only when the block reports bounds.
            if (nodeBounds != null)
            {
                if (string.IsNullOrWhiteSpace(this.Label))
                {
                    // Label, DetailNumber and Subtitle are filled from the riser only when blank,
                    // so values already set survive regeneration. The riser title is truncated to
                    // 96 characters.
                    this.Label = Common.StringHelper.TruncateLongString(riser.title, 96);
                }
                if (string.IsNullOrWhiteSpace(this.DetailNumber))
                {
                    this.DetailNumber = riser.detailNum;
                }
                if (string.IsNullOrWhiteSpace(this.Subtitle))
                {
                    this.Subtitle = riser.subtitle;
                }
                // AddDrawingLabel is inherited; the title entities it returns are moved into the
                // block's local frame below.
                Entity[] titleEnts = AddDrawingLabel(LabelLocation.Left);
                
                if (titleEnts != null)
                {
                    foreach (Entity ent in titleEnts)
                    {
                        // Undoes the insert's scale around Basepoint, shifts by -Basepoint into
                        // block-local coordinates, then drops 1 unit. E.g. with Scale 2 the title
                        // is first halved, and the insert's ShapeScale of 2 restores its drawn
                        // size.
                        ent.Scale(this.Basepoint, 1.0 / this.Scale, 1.0 / this.Scale);
                        ent.Move(this.Basepoint * -1);
                        ent.Move(new Vector3(0, -1, 0));
                    }
                    
                    // The title now lives inside the block symbol, so its standalone copies are
                    // removed from the page's entity manager.
                    controller.data.EntMgr.RemoveEntities(titleEnts);
                    block.Symbol = SensorPatternManager2.CombineSymbols(block.Symbol, titleEnts);
                }
            }

            //Already drawing after the label is added, save this for later maybe
            this.DrawData = entsCreated.ToArray();
            // The caller receives [block, insert]; the title is part of the block's symbol, not a
            // separate entry.
            return this.DrawData;
        }

        /// <summary>
        /// Returns null when the riser is null or has no start nodes. Otherwise it prepares the
        /// per-call lookups and cell sizes and draws every node in parallel into a new
        /// EntityManager. It then applies the deferred link shifts, the single-row left shift and
        /// the optional gray rectangle, and returns all entities of that manager. airRectangleID is
        /// reset before anything else, so an ID from an earlier call does not survive.
        /// </summary>
        Entity[] CreateRiser(Riser2 riser)
        {
            airRectangleID = -1;
            if (riser == null)
            {
                return null;
            }
            if (riser.startNodes == null)
            {
                return null;
            }
            if (riser.startNodes.Count <= 0)
            {
                return null;
            }

            //Find all the products that're supposed to be in porductTableProducts
            ddPortProducts = new HashSet<int>();
            // Products for which IsDCHubPort() is true get a "[PORT n]" prefix on same-row
            // connection tags in DrawLineConnection.
            var ddcGroupFilter = new Func<Product, bool>(x => x.IsDCHubPort());
            foreach (Product product in Project.Project.Instance.ProductSchedule.Items.Where(ddcGroupFilter))
            {
                ddPortProducts.Add(product.ID);
            }

            //Get the X and Y distances that we'll use to move the entities around
            if (riser.identity.riserType == R2Identifier.RiserTypes.Lower)
            {
                // Lower risers use slightly larger cells (4.4 by 4.2) than every other type (4.375
                // by 4.0).
                cellSpacingX = 4.4;
                cellSpacingY = 4.2;
            }
            else
            {
                cellSpacingX = 4.375;
                cellSpacingY = 4.0;
            }

            // A wire counts as having ports only if it matches one of the four designated types;
            // every other wire draws plain lines without the double-reel icon.
            wireHasPortLookup = new ConcurrentDictionary<int, bool>();
            IEnumerable<Product> wires = Project.Project.Instance.ProductSchedule.GetAllWireTypes();
            foreach (Product wire in wires)
            {
                bool hasPort = false;
                // The four designated wire types are looked up once per wire. Any of them may be
                // null, in which case it matches nothing.
                Product defWire = Project.Project.Instance.ProductSchedule.GetDefaultWireType(false);
                if (defWire != null && wire.ID == defWire.ID)
                {
                    hasPort = true;
                }
                Product ethWire = Project.Project.Instance.ProductSchedule.GetEthernetWireType(false);
                if (ethWire != null && wire.ID == ethWire.ID)
                {
                    hasPort = true;
                }
                Product usbWire = Project.Project.Instance.ProductSchedule.GetUSBWireType();
                if (usbWire != null && wire.ID == usbWire.ID)
                {
                    hasPort = true;
                }
                Product cat6Wire = Project.Project.Instance.ProductSchedule.GetCAT6WireType();
                if (cat6Wire != null && wire.ID == cat6Wire.ID)
                {
                    hasPort = true;
                }
                wireHasPortLookup.TryAdd(wire.ID, hasPort);
            }

            //Create the form of the entity
            EntityManager entMgr = new EntityManager();
            // Product symbols are drawn in the WithOutDeviceID variation, with attribute text at
            // attributeTextHeight.
            entMgr.SymbolType = Project.ProductManager.SymbolVariation.WithOutDeviceID;
            entMgr.ProductLabelHeight = attributeTextHeight;

            //Have to do radium stuff here
            HashSet<int> productsToCheck = new HashSet<int>();
            foreach (R2Node node in riser.allNodes)
            {
                if (node is R2ProductNode prodNode)
                {
                    productsToCheck.Add(prodNode.productID);
                }
                else if (node is R2ParasiteNode paraNode)
                {
                    productsToCheck.Add(paraNode.productID);
                }
            }

            //Make sure the display id manager is up to date so we don't build the data several times throughout the thread
            Project.Project.Instance.DisplayIDManager.PrepareLookup();

            //We multithread explicitly because this process is a bit slower and if the riser is in the background then it's better to prioritize UI responsiveness
            //Done on parallel more robust with these tricks like these concurrent collections passed back and forth, lambda functions acting as methods, etc.
            var allNodes = riser.allNodes;
            // isTree decides the connection style for every node: trees get bus ports,
            // DrawTreeConnection and spares, and everything else gets DrawLineConnection.
            bool isTree = riser.isTree();
            // hasNlightAir and leftShiftPortLabel are set inside the parallel loop and read only
            // after it.
            bool hasNlightAir = false;
            double leftShiftPortLabel = 0;
            // A link drawn in its parent's column cannot know its final x until the parent lays
            // out its bus port lines. Its entities and the needed x offset are therefore collected
            // here, keyed by link node, and applied after the loop.
            ConcurrentDictionary<R2RiserLinkNode, double> linksToShiftOffsets = new ConcurrentDictionary<R2RiserLinkNode, double>();
            ConcurrentDictionary<R2RiserLinkNode, HashSet<Entity>> linksToShiftEnts = new ConcurrentDictionary<R2RiserLinkNode, HashSet<Entity>>();
            // Each node draws only its own cell. X and Y are the cell origin: X = node.x *
            // cellSpacingX and Y = -node.y * cellSpacingY.
            Parallel.ForEach<R2Node>(allNodes, (node) =>
            {
                Product product = null;
                ProductInsert prodInsert = null;
                double X = 0;
                double Y = 0;
                X = node.x * cellSpacingX;
                Y = node.y * -cellSpacingY;

                // Link nodes connect this riser to another riser. A link without a parent is drawn
                // as an incoming link, and one with a parent as an outgoing link.
                if (node is R2RiserLinkNode link)
                {
                    //Draw the bulk of the riser link
                    if ((node.parent == null))
                    {
                        //Get the product
                        R2ProductNode childProdNode = GetFirstNonLinkNodeGoingUp(node) as R2ProductNode;
                        // For an incoming link, product is taken from the first non-link node
                        // reached through destination links. It is used later only for bus-port
                        // drawing when the riser is a tree.
                        if (childProdNode != null)
                        {
                            product = Project.Project.Instance.ProductSchedule.GetProduct(childProdNode.productID);
                        }

                        //Get the connected link's ref tag
                        string drawnTag = "Riser Not Drawn";
                        if (link.destinationNode != null)
                        {
                            // The tag names the other riser's detail number and title on two
                            // lines; "Riser Not Drawn" stays when the link has no destination.
                            drawnTag = string.Format("From Riser #{0}:\n\r{1}", link.destinationNode.riser.detailNum, link.destinationNode.riser.title);
                        }

                        // An incoming link is drawn at the right end of its cell: a 1.1 stub
                        // ending at X + cellSpacingX, a right-pointing chevron at the stub's
                        // middle, the ref circle just left of the stub, and the tag right-aligned
                        // left of the circle. E.g. in a Lower riser the tag may use 4.4 - 1.1 -
                        // 0.22 - 0.22 - 0.22 = 2.64 units before it is truncated.
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( X + cellSpacingX - incomingLinkLineLength, Y - incomingWireYOffset, 0),
                            new Vector3( X + cellSpacingX,                           Y - incomingWireYOffset, 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( X + cellSpacingX - incomingLinkLineLength / 2f - 0.5f * linkRefArrowLineLength,  Y - incomingWireYOffset - 0.5f * linkRefArrowLineLength, 0),
                            new Vector3( X + cellSpacingX - incomingLinkLineLength / 2f + 0.5f * linkRefArrowLineLength,  Y - incomingWireYOffset, 0),
                            new Vector3( X + cellSpacingX - incomingLinkLineLength / 2f - 0.5f * linkRefArrowLineLength,  Y - incomingWireYOffset + 0.5f * linkRefArrowLineLength, 0) });
                        entMgr.CreateArc(new Vector3(X + cellSpacingX - incomingLinkLineLength - linkRefCircleRadius, Y - incomingWireYOffset, 0), linkRefCircleRadius, 0, 360);
                        Text linkRef = entMgr.CreateText(new Vector3(X + cellSpacingX - incomingLinkLineLength - linkRefCircleRadius, Y - incomingWireYOffset, 0), (link.linkRef != null) ? link.linkRef : "?");
                        linkRef.HorizontalAlignment = Text.HAlign.Center;
                        linkRef.VerticalAlignment = Text.VAlign.Center;
                        linkRef.Font = new Font("Arial", attributeTextHeight);
                        Text bridgeRef = entMgr.CreateText(new Vector3(X + cellSpacingX - incomingLinkLineLength - smallGapSpace - smallGapSpace - linkRefArrowLineLength, Y - incomingWireYOffset, 0), drawnTag);
                        bridgeRef.HorizontalAlignment = Text.HAlign.Right;
                        bridgeRef.VerticalAlignment = Text.VAlign.Center;
                        bridgeRef.Font = new Font("Arial", attributeTextHeight);
                        bridgeRef.Width = cellSpacingX - incomingLinkLineLength - smallGapSpace - smallGapSpace - linkRefArrowLineLength;
                        Project.Project.Instance.TextBoundsHelper.TruncateTextToWidth(bridgeRef);
                    }
                    else
                    {
                        //Get the connected outlet's ref tag
                        string drawnTag = "Riser Not Drawn";
                        if (link.destinationNode != null)
                        {
                            drawnTag = string.Format("To Riser #{0}:\n\r{1}", link.destinationNode.riser.detailNum, link.destinationNode.riser.title);
                        }

                        // An outgoing link in a different column from its parent is drawn from the
                        // cell's left edge, with the stub, chevron, circle and left-aligned tag
                        // mirrored to the right.
                        if (node.parent.x != node.x)
                        {
                            entMgr.CreateLine(new Vector3[] {
                                     new Vector3( X,                           Y - incomingWireYOffset, 0),
                                     new Vector3( X + incomingLinkLineLength,  Y - incomingWireYOffset, 0) });
                            entMgr.CreateLine(new Vector3[] {
                                     new Vector3( X + incomingLinkLineLength / 2f - 0.5f * linkRefArrowLineLength,  Y - incomingWireYOffset - 0.5f * linkRefArrowLineLength, 0),
                                     new Vector3( X + incomingLinkLineLength / 2f + 0.5f * linkRefArrowLineLength,  Y - incomingWireYOffset, 0),
                                     new Vector3( X + incomingLinkLineLength / 2f - 0.5f * linkRefArrowLineLength,  Y - incomingWireYOffset + 0.5f * linkRefArrowLineLength, 0) });
                            entMgr.CreateArc(new Vector3(X + incomingLinkLineLength + linkRefCircleRadius, Y - incomingWireYOffset, 0), linkRefCircleRadius, 0, 360);
                            Text linkRef = entMgr.CreateText(new Vector3(X + incomingLinkLineLength + linkRefCircleRadius, Y - incomingWireYOffset, 0), (link.linkRef != null) ? link.linkRef : "?");
                            linkRef.HorizontalAlignment = Text.HAlign.Center;
                            linkRef.VerticalAlignment = Text.VAlign.Center;
                            linkRef.Font = new Font("Arial", attributeTextHeight);
                            Text bridgeRef = entMgr.CreateText(new Vector3(X + incomingLinkLineLength + smallGapSpace + smallGapSpace + linkRefArrowLineLength, Y - incomingWireYOffset, 0), drawnTag);
                            bridgeRef.HorizontalAlignment = Text.HAlign.Left;
                            bridgeRef.VerticalAlignment = Text.VAlign.Center;
                            bridgeRef.Font = new Font("Arial", attributeTextHeight);
                            // Same width budget as the incoming tag; TruncateTextToWidth then
                            // shortens the text to fit it.
                            bridgeRef.Width = cellSpacingX - incomingLinkLineLength - smallGapSpace - smallGapSpace - linkRefArrowLineLength;
                            Project.Project.Instance.TextBoundsHelper.TruncateTextToWidth(bridgeRef);
                        }
                        else
                        {
                            //This node was constructed with an X of 0 (it's going to the farthest possible point to the left), which means we'll need to shift it over later
                            linksToShiftEnts.TryAdd(link, new HashSet<Entity>());

                            //Just draw an 'U' shape
                            Polyline uShape = entMgr.CreateLine(new Vector3[] {
                                     new Vector3( X - 0.5f * linkRefArrowLineLength, Y - incomingWireYOffset + smallGapSpace + smallGapSpace + linkRefArrowLineLength / 2.0f, 0),
                                     new Vector3( X,                                 Y - incomingWireYOffset + smallGapSpace + smallGapSpace,                      0),
                                     new Vector3( X + 0.5f * linkRefArrowLineLength, Y - incomingWireYOffset + smallGapSpace + smallGapSpace + linkRefArrowLineLength / 2.0f, 0) });
                            // The V, stem, circle and tag are drawn at the cell's left edge X and
                            // recorded, so that after the loop they can slide right onto the
                            // parent's bus port line. The stem runs from X to X + 0.22 and the
                            // circle is centered at X + 0.44.
                            linksToShiftEnts[link].Add(uShape);
                            
                            Polyline uStem = entMgr.CreateLine(new Vector3[] {
                                     new Vector3( X,                                                        Y - incomingWireYOffset + smallGapSpace,                                                          0),
                                     new Vector3( X + 2.0 * linkRefCircleRadius - smallGapSpace,            Y - incomingWireYOffset + smallGapSpace,                                                          0) });
                            linksToShiftEnts[link].Add(uStem);
                            
                            Arc linkRefCircle = entMgr.CreateArc(new Vector3(X + 2.0 * linkRefCircleRadius, Y - incomingWireYOffset + smallGapSpace, 0), linkRefCircleRadius, 0, 360);
                            linksToShiftEnts[link].Add(linkRefCircle);

                            Text linkRef = entMgr.CreateText(new Vector3(X + 2.0 * linkRefCircleRadius, Y - incomingWireYOffset + smallGapSpace, 0), (link.linkRef != null) ? link.linkRef : "?");
                            linkRef.HorizontalAlignment = Text.HAlign.Center;
                            linkRef.VerticalAlignment = Text.VAlign.Center;
                            linkRef.Font = new Font("Arial", attributeTextHeight);
                            linksToShiftEnts[link].Add(linkRef);
                            
                            Text bridgeRef = entMgr.CreateText(new Vector3(X + 2.0 * linkRefCircleRadius + smallGapSpace + smallGapSpace, Y - incomingWireYOffset + smallGapSpace, 0), drawnTag);
                            bridgeRef.HorizontalAlignment = Text.HAlign.Left;
                            bridgeRef.VerticalAlignment = Text.VAlign.Center;
                            bridgeRef.Font = new Font("Arial", attributeTextHeight);
                            // This tag may use cellSpacingX - 0.22, e.g. 4.18 in a Lower riser,
                            // before truncation.
                            bridgeRef.Width = cellSpacingX - smallGapSpace;
                            Project.Project.Instance.TextBoundsHelper.TruncateTextToWidth(bridgeRef);
                            linksToShiftEnts[link].Add(bridgeRef);
                        }
                    }
                }
                else if (node is R2BridgePortRefNode radPort)
                {
                    //Bridge port refs are all handled pretty much the same (on the right side and no arrows)
                    string label = "";

                    //Get the product insert UID at the bridge/terminal endpoint
                    ProductInsert otherEndProdInsert = Project.Project.Instance.GetProductInsert(radPort.drawingID, radPort.bridgeID);
                    // Label priority is the insert's own name, then the product's catalog, then
                    // its label, and finally "To Unnamed <catalog or Device> Port n". Every form
                    // ends with the port number, and line breaks are stripped from every name.
                    if (otherEndProdInsert != null)
                    {
                        if (!string.IsNullOrWhiteSpace(otherEndProdInsert.Name))
                        {
                            label = "To " + StringHelper.RemoveLineBreaks(otherEndProdInsert.Name) + " Port " + radPort.portNum;
                        }
                        else
                        {
                            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(otherEndProdInsert.ProductID);
                            if (prod != null)
                            {
                                if (!string.IsNullOrWhiteSpace(prod.Catalog))
                                {
                                    label = "To " + StringHelper.RemoveLineBreaks(prod.Catalog) + " Port " + radPort.portNum;
                                }
                                else if (!string.IsNullOrWhiteSpace(prod.Label))
                                {
                                    label = "To " + StringHelper.RemoveLineBreaks(prod.Label) + " Port " + radPort.portNum;
                                }
                            }
                        }
                        if (string.IsNullOrWhiteSpace(label))
                        {
                            string tag = "Device";
                            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(otherEndProdInsert.ProductID);
                            if (prod != null && !string.IsNullOrWhiteSpace(prod.Catalog))
                            {
                                tag = StringHelper.RemoveLineBreaks(prod.Catalog);
                            }
                            label = string.Format("To Unnamed {0} Port {1}", tag, radPort.portNum.ToString());
                        }
                    }
                    else
                    {
                        // The drawing name is still appended below when the drawing exists.
                        label = "Failed to Load Network Device";
                    }

                    //Append the drawing name
                    BaseDesignerData data = Project.Project.Instance.GetDrawingData(radPort.drawingID);
                    if (data != null)
                    {
                        if (!string.IsNullOrWhiteSpace(data.Name))
                        {
                            // The drawing name forms a second line, e.g. "To Hub Port 3\r\nOn
                            // Level 2".
                            label += "\r\nOn " + StringHelper.RemoveLineBreaks(data.Name);
                        }
                    }

                    // Drawn like an incoming link at the right end of the cell, but without
                    // chevron or circle: a 1.1 stub with two half arcs at its left end, and the
                    // label right-aligned 0.22 left of them.
                    entMgr.CreateLine(new Vector3[] {
                            new Vector3( X + cellSpacingX - incomingLinkLineLength, Y - incomingWireYOffset, 0),
                            new Vector3( X + cellSpacingX,                          Y - incomingWireYOffset, 0) });

                    Arc portRefArc1 = entMgr.CreateArc(new Vector3(X + cellSpacingX - incomingLinkLineLength, Y - incomingWireYOffset - bridgeRefArcsRadius, 0), bridgeRefArcsRadius, 90, 270);
                    Arc portRefArc2 = entMgr.CreateArc(new Vector3(X + cellSpacingX - incomingLinkLineLength, Y - incomingWireYOffset + bridgeRefArcsRadius, 0), bridgeRefArcsRadius, 270, 90);

                    Text innerHtml = entMgr.CreateText(new Vector3(X + cellSpacingX - incomingLinkLineLength - smallGapSpace, Y - incomingWireYOffset, 0), label);
                    innerHtml.HorizontalAlignment = Text.HAlign.Right;
                    innerHtml.VerticalAlignment = Text.VAlign.Center;
                    innerHtml.Font = new Font("Arial", attributeTextHeight);
                    innerHtml.Width = cellSpacingX - incomingLinkLineLength - smallGapSpace;
                    Project.Project.Instance.TextBoundsHelper.TruncateTextToWidth(innerHtml);

                    // leftShiftPortLabel is the unused space left of the measured label:
                    // cellSpacingX - textWidth - 1.1 - 0.22. E.g. a 1.5-wide label in a Lower cell
                    // leaves 4.4 - 1.5 - 1.32 = 1.58, the distance a single-row riser is later
                    // shifted left by.
                    Rectangle textBounds = Project.Project.Instance.TextBoundsHelper.GetTextBounds(innerHtml);
                    leftShiftPortLabel = cellSpacingX - textBounds.Width - incomingLinkLineLength - smallGapSpace;
                }
                else
                {
                    //Else whatever else it is it is a product for which to pull properties from and to generate a prodInsert for 
                    if (node is R2ProductNode prodNode)
                    {
                        // A product node places its symbol at X + prodInsertXOffset and then fills
                        // the symbol's attributes. A product missing from the schedule draws
                        // nothing for this node and, on a tree riser, no bus ports either.
                        product = Project.Project.Instance.ProductSchedule.GetProduct(prodNode.productID);
                        if (product != null)
                        {
                            //Let the machine know that nLightAir riser stuff will have to happen
                            if (product.IsnLightAir())
                            {
                                hasNlightAir = true;
                            }

                            //Add our product
                            prodInsert = entMgr.AddProductLocation(new Vector3(X + prodInsertXOffset, Y, 0), product, Project.Project.Instance.RiserManager.GetSpecialCaseBlock(prodNode, product));
                            // Each special-case option symbol is copied into its own new block and
                            // inserted at the same point, so it overlays the product symbol.
                            foreach (BlockDefinition specialCase in Project.Project.Instance.RiserManager.GetSpecialCaseOptions(prodNode, product))
                            {
                                BlockDefinition specialCaseBlock = entMgr.CreateBlock(specialCase.Symbol, false);
                                entMgr.AddBlockLocation(new Vector3(X + prodInsertXOffset, Y, 0), specialCaseBlock);
                            }
                            // The symbol's own "Label" attribute is blanked in the riser.
                            if (prodInsert.Attributes.ContainsKey("Label"))
                            {
                                prodInsert.Attributes["Label"].Value = "";
                            }

                            //Cast the properties of the prod to a new relay instance details tool for access later
                            if (product.HasRelayProperty())
                            {
                                // Only a node that stands for exactly one drawn entity can show
                                // that entity's relay values. Grouped nodes, or an entity that
                                // cannot be found, show the placeholder "LOAD" and an empty
                                // LUMINAIRE TYPE.
                                if (prodNode.drawEnts.Count != 1)
                                {
                                    if (prodInsert.Attributes.ContainsKey("LOAD"))
                                    {
                                        prodInsert.Attributes["LOAD"].Value = "LOAD";
                                    }
                                    if (prodInsert.Attributes.ContainsKey("LUMINAIRE TYPE"))
                                    {
                                        prodInsert.Attributes["LUMINAIRE TYPE"].Value = "";
                                    }
                                }
                                else
                                {
                                    ProductInsert prodToCheck = Project.Project.Instance.GetProductInsert(prodNode.drawEnts.First().DrawingID, prodNode.drawEnts.First().EntityID);
                                    if (prodToCheck == null)
                                    {
                                        if (prodInsert.Attributes.ContainsKey("LOAD"))
                                        {
                                            prodInsert.Attributes["LOAD"].Value = "LOAD";
                                        }
                                        if (prodInsert.Attributes.ContainsKey("LUMINAIRE TYPE"))
                                        {
                                            prodInsert.Attributes["LUMINAIRE TYPE"].Value = "";
                                        }
                                    }
                                    else
                                    {
                                        RelayInstanceInfo relayProp = new RelayInstanceInfo(prodNode.drawEnts.First().DrawingID, prodToCheck, -1);
                                        if (prodInsert.Attributes.ContainsKey("LOAD"))
                                        {
                                            // A blank Load still shows the "LOAD" placeholder.
                                            prodInsert.Attributes["LOAD"].Value = string.IsNullOrWhiteSpace(relayProp.Load) ? "LOAD" : relayProp.Load;
                                        }
                                        if (prodInsert.Attributes.ContainsKey("LUMINAIRE TYPE"))
                                        {
                                            prodInsert.Attributes["LUMINAIRE TYPE"].Value = relayProp.FixtureType;
                                        }
                                    }

                                }
                            }
                            
                            //Add the wall box name if it has one
                            if (!string.IsNullOrWhiteSpace(prodNode.group))
                            {
                                // originalY keeps the Y of a PRODUCT LABEL the symbol already had,
                                // so the group name can reuse that position.
                                double? originalY = null;
                                if (prodInsert.Attributes.ContainsKey("PRODUCT LABEL"))
                                {
                                    originalY = prodInsert.Attributes["PRODUCT LABEL"].Basepoint.Y;
                                }
                                Rectangle prodBoundingRect = null;
                                double boxBaseX = 0;
                                double boxBaseY = 0;
                                prodInsert.AddAttribute("PRODUCT LABEL", prodNode.group, attributeTextHeight);
                                
                                // The label's position comes from one of three bounds, in order:
                                // the product's "Product" layer from ModelRiserLayers when the
                                // block has it, else the block's blue geometry, else the whole
                                // block. Only in the last case is originalY discarded.
                                Layer blueLayer = product.ModelRiserLayers?.FindLayer("Product", null);
                                if (blueLayer != null && prodInsert.BlockReference.HasLayer(blueLayer.ID))
                                {
                                    prodBoundingRect = prodInsert.BlockReference.GetBounds(false, null, blueLayer.ID);
                                    boxBaseX = prodBoundingRect.Basepoint.X;
                                    // Default Y is half the bounds' length above its basepoint
                                    // plus two text heights, e.g. 0.25 more for a 0.125 text
                                    // height.
                                    boxBaseY = prodBoundingRect.Basepoint.Y + prodBoundingRect.Length / 2 + 2.0f * prodInsert.Attributes["PRODUCT LABEL"].TextHeight;
                                }
                                else if (prodInsert.BlockReference.HasColor(Color.Blue))
                                {
                                    prodBoundingRect = prodInsert.BlockReference.GetBounds(false, Color.Blue);
                                    boxBaseX = prodBoundingRect.Basepoint.X;
                                    boxBaseY = prodBoundingRect.Basepoint.Y + prodBoundingRect.Length / 2 + 2.0f * prodInsert.Attributes["PRODUCT LABEL"].TextHeight;
                                }
                                else
                                {
                                    prodBoundingRect = prodInsert.BlockReference.GetBounds(false);
                                    boxBaseX = prodBoundingRect.Basepoint.X;
                                    boxBaseY = prodBoundingRect.Basepoint.Y + prodBoundingRect.Length / 2 + 2.0f * prodInsert.Attributes["PRODUCT LABEL"].TextHeight;
                                    originalY = null;
                                }
                                prodInsert.Attributes["PRODUCT LABEL"].HorizontalAlignment = Text.HAlign.Center;
                                prodInsert.Attributes["PRODUCT LABEL"].VerticalAlignment = Text.VAlign.Bottom;
                                if (originalY != null)
                                {
                                    boxBaseY = originalY.Value;
                                }
                                prodInsert.Attributes["PRODUCT LABEL"].Basepoint = new Vector3(boxBaseX, boxBaseY);
                                // Width cap is cellSpacingX - 0.4 minus the label's X. E.g. in a
                                // Lower cell with X = 0.5 the cap is 4.4 - 0.4 - 0.5 = 3.5; when
                                // the result is zero or negative, the fallback 4.4 - 0.4 - 0.66 =
                                // 3.34 is used instead.
                                double maxWidth = cellSpacingX - attributeTextWidthPadding;
                                double labelWidth = maxWidth - prodInsert.Attributes["PRODUCT LABEL"].Basepoint.X;
                                if (labelWidth <= 0)
                                {
                                    labelWidth = cellSpacingX - attributeTextWidthPadding - prodInsertXOffset;
                                }
                                prodInsert.Attributes["PRODUCT LABEL"].Width = labelWidth;
                            }
                            else if (prodInsert.Attributes.ContainsKey("PRODUCT LABEL"))
                            {
                                // Without a group name, any PRODUCT LABEL the symbol brought along
                                // is emptied.
                                prodInsert.Attributes["PRODUCT LABEL"].Value = "";
                            }

                            //Filter out all the bad nodes from the prodnode to find a proper room name
                            string displayText = "";
                            // Only non-network-level products with at most one child get the
                            // catalog and label text. showRoomName is further limited to nodes
                            // with a non-blank room whose parent is a product node in a different
                            // room, a link, or a bridge port reference.
                            bool isNetworkDevice = !product.IsNetworkLevel() && node.children.Count <= 1;
                            bool hasCatalog = !string.IsNullOrWhiteSpace(product.Catalog);
                            bool hasLabel = !string.IsNullOrWhiteSpace(product.Label);
                            bool showRoomName = false;
                            if (isNetworkDevice)
                            {
                                if (!string.IsNullOrWhiteSpace(prodNode.roomName) && node.parent != null)
                                {
                                    if (node.parent is R2ProductNode parentProdNode)
                                    {
                                        if (parentProdNode.roomName != prodNode.roomName)
                                        {
                                            showRoomName = true;
                                        }
                                    }
                                    else if (node.parent is R2RiserLinkNode || node.parent is R2BridgePortRefNode)
                                    {
                                        showRoomName = true;
                                    }
                                }
                            }

                            // The text has up to two lines. The first is "xN - CATALOG" (count
                            // only when N > 1) or just "xN" without a catalog; the second is
                            // "[Label - Room]", "[Label]" or "[Room]". E.g. three entities,
                            // catalog "ABC", label "L1" and a shown room "Lobby" give "x3 -
                            // ABC\r\n[L1 - Lobby]", while one entity with a catalog only gives
                            // "ABC".
                            if (isNetworkDevice)
                            {
                                //Catalog line
                                if (hasCatalog)
                                {
                                    if (prodNode.drawEnts.Count > 1)
                                    {
                                        displayText += "x" + prodNode.drawEnts.Count.ToString() + " - ";
                                    }
                                    displayText += StringHelper.RemoveLineBreaks(product.Catalog);
                                    if (showRoomName || hasLabel)
                                    {
                                        displayText += "\r\n";
                                    }
                                }
                                else
                                {
                                    displayText += "x" + prodNode.drawEnts.Count.ToString();
                                    if (showRoomName || hasLabel)
                                    {
                                        displayText += "\r\n";
                                    }
                                }

                                //Label and Room Name line
                                if (hasLabel)
                                {
                                    if (showRoomName)
                                    {
                                        displayText += String.Format("[{0} - {1}]", StringHelper.RemoveLineBreaks(product.Label), StringHelper.TruncateLongString(StringHelper.RemoveLineBreaks(prodNode.roomName), maxTagLength));
                                    }
                                    else
                                    {
                                        displayText += String.Format("[{0}]", StringHelper.RemoveLineBreaks(product.Label));
                                    }
                                }
                                else if (showRoomName)
                                {
                                    displayText += String.Format("[{0}]", StringHelper.TruncateLongString(StringHelper.RemoveLineBreaks(prodNode.roomName), maxTagLength));
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(displayText))
                            {
                                // A new attribute is centered and top-aligned below the symbol. An
                                // existing one gets only new text and a tightened width, keeping
                                // its position.
                                if (!prodInsert.Attributes.ContainsKey("LOWER RISER ATTRIBUTE"))
                                {
                                    prodInsert.AddAttribute("LOWER RISER ATTRIBUTE", displayText, attributeTextHeight);
                                    prodInsert.Attributes["LOWER RISER ATTRIBUTE"].HorizontalAlignment = Text.HAlign.Center;
                                    prodInsert.Attributes["LOWER RISER ATTRIBUTE"].VerticalAlignment = Text.VAlign.Top;
                                    double txtBaseX;
                                    double txtBaseY;
                                    Rectangle boundingRect = null;
                                    // With blue geometry the X comes from the blue bounds, while
                                    // the Y always comes from the whole block: half its length
                                    // below its basepoint, less two text heights.
                                    if (prodInsert.BlockReference.HasColor(System.Drawing.Color.Blue))
                                    {
                                        boundingRect = prodInsert.BlockReference.GetBounds(false, Color.Blue);
                                        txtBaseX = boundingRect.Basepoint.X;
                                        boundingRect = prodInsert.BlockReference.GetBounds();
                                        txtBaseY = boundingRect.Basepoint.Y - boundingRect.Length / 2 - 2.0f * prodInsert.Attributes["LOWER RISER ATTRIBUTE"].TextHeight;
                                    }
                                    else
                                    {
                                        boundingRect = prodInsert.BlockReference.GetBounds();
                                        txtBaseX = boundingRect.Basepoint.X;
                                        txtBaseY = boundingRect.Basepoint.Y - boundingRect.Length / 2 - 2.0f * prodInsert.Attributes["LOWER RISER ATTRIBUTE"].TextHeight;
                                    }
                                    prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Basepoint = new Vector3(txtBaseX, txtBaseY);
                                    double maxWidth = cellSpacingX - attributeTextWidthPadding;
                                    double labelWidth = maxWidth - prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Basepoint.X;
                                    if (labelWidth <= 0)
                                    {
                                        labelWidth = cellSpacingX - attributeTextWidthPadding - prodInsertXOffset;
                                    }
                                    prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Width = labelWidth;
                                }
                                else
                                {
                                    prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Value = displayText;
                                    double maxWidth = cellSpacingX - attributeTextWidthPadding;
                                    double labelWidth = maxWidth - prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Basepoint.X;
                                    if (labelWidth <= 0)
                                    {
                                        labelWidth = cellSpacingX - attributeTextWidthPadding - prodInsertXOffset;
                                    }
                                    // An existing width is kept if it is positive and within the
                                    // cap; otherwise it is set to the cap.
                                    if (prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Width > labelWidth || prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Width <= 0)
                                    {
                                        prodInsert.Attributes["LOWER RISER ATTRIBUTE"].Width = labelWidth;
                                    }
                                }
                            }

                            //Don't draw the unique id or anything on networked extension devices
                            if (!Project.Project.Instance.settings.User.HideUniqueIds)
                            {
                                //add the riser ids to the riser entities
                                HashSet<int> drawEntIDs = new HashSet<int>();
                                // Collects the IDs of every drawn entity the node stands for.
                                // Negative results are dropped, duplicates merge, and the rest are
                                // sorted ascending before AddDeviceID formats them.
                                foreach (DrawingEntity entRef in prodNode.drawEnts)
                                {
                                    int id = Project.Project.Instance.DisplayIDManager.GetID(entRef.DrawingID, entRef.EntityID);
                                    if (id >= 0)
                                    {
                                        drawEntIDs.Add(id);
                                    }
                                }
                                List<int> ids = drawEntIDs.ToList();
                                ids.Sort();
                                AddDeviceID(prodInsert, ids, isTree);
                            }

                            //Device addresses
                            if (Project.Project.Instance.RiserManager.ShowDeviceAddress)
                            {
                                List<DeviceAddress> addresses = new List<DeviceAddress>();
                                // Addresses are gathered, in drawEnts order, from each drawn
                                // entity that resolves to a ProductInsert with HasAddress.
                                foreach (DrawingEntity drawEnt in prodNode.drawEnts)
                                {
                                    ProductInsert insert = Project.Project.Instance.GetEntity(drawEnt) as ProductInsert;
                                    if (insert != null)
                                    {
                                        if (insert.HasAddress)
                                        {
                                            addresses.AddRange(insert.GetAddress);
                                        }
                                    }
                                }
                                this.AddDeviceAddress(prodInsert, addresses, isTree);
                            }
                            
                            //NECY REM stuff
                            AddNoteToNECY(prodInsert, product, entMgr, X, Y);
                        }
                    }
                    else if (node is R2ParasiteNode parasiteNode)
                    {
                        // Parasite nodes are drawn like product nodes, but their relay values,
                        // device ID and address all come from the parasite's single connection
                        // node, with no placeholder for a blank Load.
                        product = Project.Project.Instance.ProductSchedule.GetProduct(parasiteNode.productID);
                        if (product != null)
                        {
                            //Let the machine know that nLightAir riser stuff will have to happen
                            if (product.IsnLightAir())
                            {
                                hasNlightAir = true;
                            }

                            //Add our product
                            prodInsert = entMgr.AddProductLocation(new Vector3(X + prodInsertXOffset, Y, 0), product, Project.Project.Instance.RiserManager.GetSpecialCaseBlock(parasiteNode, product));
                            foreach (BlockDefinition specialCase in Project.Project.Instance.RiserManager.GetSpecialCaseOptions(parasiteNode, product))
                            {
                                BlockDefinition specialCaseBlock = entMgr.CreateBlock(specialCase.Symbol, false);
                                entMgr.AddBlockLocation(new Vector3(X + prodInsertXOffset, Y, 0), specialCaseBlock);
                            }
                            if (prodInsert.Attributes.ContainsKey("Label"))
                            {
                                prodInsert.Attributes["Label"].Value = "";
                            }

                            //Cast the properties of the prod to a new relay instance details tool for access later
                            if (product.HasRelayProperty())
                            {
                                RelayInstanceInfo relayProp = new RelayInstanceInfo(parasiteNode.node.DrawingID, parasiteNode.node.Product, -1);
                                if (prodInsert.Attributes.ContainsKey("LOAD"))
                                {
                                    prodInsert.Attributes["LOAD"].Value = relayProp.Load;
                                }
                                if (prodInsert.Attributes.ContainsKey("LUMINAIRE TYPE"))
                                {
                                    prodInsert.Attributes["LUMINAIRE TYPE"].Value = relayProp.FixtureType;
                                }
                            }

                            //Don't add any ids on extension devices
                            if (!Project.Project.Instance.settings.User.HideUniqueIds)
                            {
                                int id = Project.Project.Instance.DisplayIDManager.GetID(parasiteNode.node.DrawingID, parasiteNode.node.Product.ID);
                                // Exactly one ID, taken from the connection node's drawing and
                                // product.
                                AddDeviceID(prodInsert, new List<int>() { id }, isTree);
                            }

                            //Add device address if exists
                            if (Project.Project.Instance.RiserManager.ShowDeviceAddress)
                            {
                                AddDeviceAddress(prodInsert, parasiteNode.node.Product.GetAddress, isTree);
                            }

                            //NECY REM stuff
                            AddNoteToNECY(prodInsert, product, entMgr, X, Y);
                        }
                    }
                }

                //Find any of the horizontal connection lines heading right
                if (isTree)
                {
                    //Draw the bus ports for this attachment
                    if (product != null)
                    {
                        // spareCount stays 0 and maxPortNum 1 unless a non-link node in a Lower
                        // riser sets them below.
                        int spareCount = 0;
                        int maxPortNum = 1;

                        //Figure out how many of the children can be placed on the right side of the device
                        //LANCloud uses a tree but should really just be drawn straight down
                        if (riser.identity.riserType == R2Identifier.RiserTypes.Lower)
                        {
                            if (!(node is R2RiserLinkNode))
                            {
                                ConnectivityProperties lanProperties = product.GetProperty<ConnectivityProperties>();
                                if (lanProperties != null && lanProperties.WireConnectionRules != null)
                                {
                                    if (lanProperties.WireConnectionRules.ContainsKey(riser.identity.primaryWireType))
                                    {
                                        // The port count is the number of wire connection rules
                                        // the product lists for the riser's primary wire type;
                                        // products without such rules keep 1.
                                        maxPortNum = lanProperties.WireConnectionRules[riser.identity.primaryWireType].Count;
                                    }
                                }
                                // Spares are the ports left after one per child, floored at 0;
                                // e.g. 4 ports and 1 child give 3.
                                spareCount = maxPortNum - node.children.Count;
                                if (spareCount < 0)
                                {
                                    spareCount = 0;
                                }
                            }
                        }
                        else
                        {
                            //In the other risers, the node's direct attachments are the bus ports
                            maxPortNum = node.children.Count;
                        }

                        // With no ports, e.g. a non-Lower node without children, nothing is drawn
                        // for bus ports.
                        if (maxPortNum > 0)
                        {
                            //Where the bus port lines start
                            Rectangle bounding = null;
                            // Bus lines start under the product's blue geometry when it has any,
                            // else under the whole block.
                            if (prodInsert != null)
                            {
                                if (prodInsert.BlockReference.HasColor(System.Drawing.Color.Blue))
                                {
                                    bounding = prodInsert.BlockReference.GetBounds(false, Color.Blue);
                                }
                                else
                                {
                                    bounding = prodInsert.BlockReference.GetBounds();
                                }
                            }
                            if (bounding == null)
                            {
                                // Link nodes have no insert, so a fallback rectangle built from
                                // the cell constants stands in for the device bounds.
                                bounding = new Rectangle(-1, new Vector3(cellSpacingX - incomingLinkLineLength - smallGapSpace - linkRefArrowLineLength, -incomingWireYOffset - smallGapSpace, 0), cellSpacingX, -cellSpacingY);
                            }
                            // The bounds offset is added to the cell origin plus prodInsertXOffset
                            // to reach the device's position.
                            double portLineStart = X + bounding.Basepoint.X + prodInsertXOffset;
                            double portLineY;
                            double endpointY = node.y;
                            double portNumX;
                            // Up to 7 ports get one drop line each, 0.132 apart and centered under
                            // the device. The first starts (n - 1) * 0.132 / 2 right of center,
                            // and each child or spare moves the next line left; e.g. 3 ports give
                            // lines at +0.132, 0 and -0.132. These lines start 0.22 below the
                            // device bounds.
                            if (maxPortNum <= 7)
                            {
                                //Center it under the power module
                                portLineStart += ((maxPortNum - 1) * spaceBetweenTreeBottomConnects) * 0.5f;
                                portLineY = (Y + bounding.Basepoint.Y - (bounding.Length / 2.0)) - smallGapSpace;
                            }
                            else
                            {
                                //Start from the top of the cell
                                portLineY = Y - (cellSpacingY / 2.0);

                                //Draw the port number R2 at the bottom where the wall box is
                                double r2Y = Y + bounding.Basepoint.Y - (bounding.Length / 2.0) - smallGapSpace;
                                // More than 7 ports share one line from below the device to
                                // mid-cell, carrying the double-reel icon when the primary wire
                                // has ports, a slash and the port count. The helpers are then told
                                // the shared line is drawn, so they skip their own icons.
                                bool doubleReel = false;
                                var connectWire = Project.Project.Instance.ProductSchedule.GetWire(riser.identity.primaryWireType);
                                if (connectWire != null)
                                {
                                    // The lookup chooses between a single plain line and the
                                    // stacked R2 and R1 rectangles at the top of the shared line.
                                    doubleReel = wireHasPortLookup[connectWire.ID];
                                }
                                double portNumY = Y - (cellSpacingY / 2f);
                                if (doubleReel == false)
                                {
                                    //Draw a single reel for the R2 for non LAN products
                                    entMgr.CreateLine(new Vector3[] {
                                        new Vector3(portLineStart,                                          r2Y,                                                      0),
                                        new Vector3(portLineStart,                                          portNumY,                                                  0) });
                                }
                                else
                                {
                                    //Draw the double R2 port with the other port on top
                                    entMgr.CreateLine(new Vector3[] {
                                        new Vector3(portLineStart - portR2Height / 2f,                 r2Y,                                                         0),
                                        new Vector3(portLineStart + portR2Height / 2f,                 r2Y,                                                          0),
                                        new Vector3(portLineStart + portR2Height / 2f,                 r2Y - portR2Width,                                                    0),
                                        new Vector3(portLineStart - portR2Height / 2f,                 r2Y - portR2Width,                                                    0),
                                        new Vector3(portLineStart - portR2Height / 2f,                 r2Y,                                                          0) });
                                    // R1 hangs directly below R2, and the line continues from R1's
                                    // bottom down to mid-cell.
                                    entMgr.CreateLine(new Vector3[] {
                                        new Vector3(portLineStart - portR1Height / 2f,                 r2Y - portR2Width,                                                    0),
                                        new Vector3(portLineStart + portR1Height / 2f,                 r2Y - portR2Width,                                                    0),
                                        new Vector3(portLineStart + portR1Height / 2f,                 r2Y - portR1Width - portR2Width,                                      0),
                                        new Vector3(portLineStart - portR1Height / 2f,                 r2Y - portR1Width - portR2Width,                                      0),
                                        new Vector3(portLineStart - portR1Height / 2f,                 r2Y - portR2Width,                                                    0) });
                                    entMgr.CreateLine(new Vector3[] {
                                        new Vector3(portLineStart,                                     r2Y - portR1Width - portR2Width,                                      0),
                                        new Vector3(portLineStart,                                     portNumY,                                                             0) });
                                }

                                //Draw the number of ports
                                entMgr.CreateLine(new Vector3[] {
                                    new Vector3( portLineStart - 0.5 * smallGapSpace,   r2Y - portR1Width - portR2Width - 0.5 * smallGapSpace,                  0),
                                    new Vector3( portLineStart + 0.5 * smallGapSpace,   r2Y - portR1Width - portR2Width - 1.5 * smallGapSpace,                  0) });
                                // The slash crosses the shared line just below the icon, and the
                                // count sits to its right with a wipeout.
                                Text numPorts = entMgr.CreateText(new Vector3(portLineStart + 0.75 * smallGapSpace,                                                 r2Y - portR1Width - portR2Width - smallGapSpace, 0), maxPortNum.ToString());
                                numPorts.HorizontalAlignment = Text.HAlign.Left;
                                numPorts.VerticalAlignment = Text.VAlign.Center;
                                numPorts.Font = new Font("Arial", attributeTextHeight);
                                numPorts.HasWipeout = true;

                            }

                            //Port labels start just right of the first bus port line
                            portNumX = portLineStart + smallGapSpace;

                            // Ports start as 1..maxPortNum. Each child removes the port numbers it
                            // uses, and whatever remains is drawn as spares.
                            List<int> unusedPortNums = new List<int>();
                            for (int index = 1; index <= maxPortNum; ++index)
                            {
                                unusedPortNums.Add(index);
                            }
                            foreach (R2Node child in node.children)
                            {
                                List<int> ports = new List<int>();
                                int wireTypeID = -1;
                                // For a link child, the port numbers come from the product nodes
                                // under the link's destination, so ports used across risers count
                                // as used.
                                ExploreForPortNums(child, ref wireTypeID, ref ports);
                                foreach (int num in ports)
                                {
                                    unusedPortNums.Remove(num);
                                }

                                // wireTypeID stays -1 when no product node was found, e.g. a link
                                // whose destination is missing. Nothing is drawn for that child,
                                // but its port line slot is still consumed.
                                if (wireTypeID >= 0)
                                {
                                    // The flag passed as isNetworkRiser is true only for Lower
                                    // risers, and maxCols receives the riser's width.
                                    DrawTreeConnection(node, child, Project.Project.Instance.ProductSchedule.GetProduct(wireTypeID), entMgr, ports, portLineStart, portLineY, maxPortNum > 7, riser.identity.riserType == R2Identifier.RiserTypes.Lower, portNumX, product.IsLANCloud(), riser.width);
                                    if (child is R2RiserLinkNode childLink)
                                    {
                                        if (childLink.x == node.x)
                                        {
                                            // A link in the parent's column is shifted by this
                                            // offset after the loop, which puts its deferred
                                            // entities on the current port line.
                                            linksToShiftOffsets.TryAdd(childLink, (portLineStart - X));
                                        }
                                    }
                                }

                                //Adjust the end Y position for the vertical lan deals to have a clean xmas tree look
                                if (child.y > endpointY)
                                {
                                    // endpointY tracks the lowest child row, so spare lines start
                                    // below every child.
                                    endpointY = child.y;
                                }

                                if (maxPortNum <= 7)
                                {
                                    // Moving left after each child keeps the centered spacing;
                                    // with more than 7 ports all children share the same
                                    // portLineStart.
                                    portLineStart -= spaceBetweenTreeBottomConnects;
                                }
                            }

                            // One spare is drawn per remaining port number, but only when the
                            // spare count is positive and the parent is not IsLANCloud.
                            if (spareCount > 0 && unusedPortNums.Count > 0 && !product.IsLANCloud())
                            {
                                double parentX = X + prodInsertXOffset;
                                double parentY;

                                //Spare lines end and start here
                                if (endpointY > node.y)
                                {
                                    // Spares start below the lowest child row; e.g. a lowest child
                                    // at row 3 in a Lower riser gives 3 * -4.2 - 0.2 - 0.22 =
                                    // -13.02.
                                    parentY = endpointY * -cellSpacingY - incomingWireYOffset - smallGapSpace;
                                }
                                else
                                {
                                    // With no lower child, spares start 1.5 below the node's row,
                                    // plus 0.22 more when it has any children. E.g. a Lower node
                                    // at row 1 with a child gives -4.2 - 1.5 - 0.22 = -5.92.
                                    parentY = Y - port1Offset - (node.children.Count > 0 ? smallGapSpace : 0);
                                }

                                foreach (int portNum in unusedPortNums)
                                {
                                    ConnectionNode parentConn = null;
                                    if (node is R2ProductNode prodNodeForSpares)
                                    {
                                        // DrawSpare needs the parent's ConnectionNode to find what
                                        // is plugged into each port. Without one the spare is
                                        // skipped, but its line slot and vertical step are still
                                        // consumed.
                                        parentConn = prodNodeForSpares.nodes.FirstOrDefault();
                                    }
                                    else if (node is R2RiserLinkNode)
                                    {
                                        R2ProductNode spareFinalProdNode = GetFirstNonLinkNodeGoingUp(node) as R2ProductNode;
                                        if (spareFinalProdNode != null)
                                        {
                                            parentConn = spareFinalProdNode.nodes.FirstOrDefault();
                                        }
                                    }

                                    if (parentConn != null)
                                    {
                                        // Spares on a shared line (more than 7 ports) skip the
                                        // icon at the top of their drop.
                                        DrawSpare(node, product, parentConn, Project.Project.Instance.ProductSchedule.GetWire(riser.identity.primaryWireType), entMgr, portNum, portLineStart, portLineY, parentX, parentY, maxPortNum > 7, portNumX);
                                    }
                                    if (maxPortNum <= 7)
                                    {
                                        portLineStart -= spaceBetweenTreeBottomConnects;
                                    }
                                    // Successive spares stack 0.22 apart, each below the previous
                                    // one.
                                    parentY -= smallGapSpace;
                                }
                            }
                        }
                    }
                }
                else if (node.parent != null)
                {
                    // In non-tree risers each non-parasite node with a parent draws its own
                    // incoming connection, so every line is drawn once, from the child's side.
                    if (!(node is R2ParasiteNode))
                    {
                        Product nodeWireType = null;
                        if (node is R2ProductNode prodNode)
                        {
                            if (prodNode.nodes.Count > 0)
                            {
                                ConnectionNode parentConn = prodNode.nodes.FirstOrDefault();
                                // Product nodes use their first connection's wire type.
                                nodeWireType = Project.Project.Instance.ProductSchedule.GetProduct(parentConn.WireTypeID);
                                int childNum = parentConn.ChildNumber;
                            }
                        }
                        else if (node is R2ParasiteNode paraNode)
                        {
                            if (paraNode.node != null)
                            {
                                nodeWireType = Project.Project.Instance.ProductSchedule.GetProduct(paraNode.node.WireTypeID);
                            }
                        }
                        else if (node is R2RiserLinkNode linkNode)
                        {
                            bool useDefWire = false;
                            if (linkNode.destinationNode != null)
                            {
                                // Links take the wire of the first connection of the destination's
                                // first child when that child is a product node with connections;
                                // otherwise they use the riser's primary wire type.
                                if (linkNode.destinationNode.children.Count > 0)
                                {
                                    if (linkNode.destinationNode.children[0] is R2ProductNode childNode)
                                    {
                                        if (childNode.nodes.Count > 0)
                                        {
                                            ConnectionNode parentConn = childNode.nodes.FirstOrDefault();
                                            nodeWireType = Project.Project.Instance.ProductSchedule.GetProduct(parentConn.WireTypeID);
                                            int childNum = parentConn.ChildNumber;
                                            useDefWire = true;
                                        }
                                    }
                                }
                            }
                            if (!useDefWire)
                            {
                                nodeWireType = Project.Project.Instance.ProductSchedule.GetWire(riser.identity.primaryWireType);
                            }
                        }

                        //Draw the connection
                        if (nodeWireType != null)
                        {
                            // Nothing is drawn when no wire type resolves.
                            DrawLineConnection(node.parent, node, nodeWireType, entMgr, riser.width);
                        }
                    }
                }
            });

            //The links that we had to hold off on moving to the left, now that the riser is drawn we need to shift the links and all the lines to the left so that they're flush against the wall box
            foreach (R2RiserLinkNode link in linksToShiftOffsets.Keys.ToArray())
            {
                // Only links present in both dictionaries move; a link drawn in a different column
                // never enters them.
                if (linksToShiftEnts.ContainsKey(link))
                {
                    foreach (Entity ent in linksToShiftEnts[link])
                    {
                        // The link shares its parent's column, so moving right by the recorded
                        // portLineStart - X lands its V on the parent's port line.
                        ent.Move(new Vector3(linksToShiftOffsets[link], 0, 0));
                    }
                }
            }

            //When $special riser exists, need to move the port labels closer to the wall box or else they'll look out of place
            if (riser.height == 1 && leftShiftPortLabel > 0)
            {
                // Applies only to single-row risers, and moves every entity, not just the labels,
                // by the leftover width recorded from a bridge port reference.
                foreach (Entity ent in entMgr.GetAllEntities())
                {
                    ent.Move(new Vector3(-leftShiftPortLabel, 0, 0));
                }
            }

            //nLight x Air riser has weird colored shadow line that needs to be drawn
            if ((riser.identity.riserType == R2Identifier.RiserTypes.Network && riser.identity.primaryWireType == WireConnectionRule.ConnectionWire.Generic) && hasNlightAir)
            {
                // The rectangle origin comes from the riser size. E.g. width 3 gives 3 / 2 + 1.0 +
                // 0.5 = 2.5 cells across with integer division, and height 2 gives 1 + 0.95 - 0.5
                // = 1.45 cells down.
                Vector3 basepoint = new Vector3((riser.width / 2 + 1.0 + ((riser.width % 2 == 1) ? 0.5 : 0)) * cellSpacingX, (riser.height / 2 + (0.95) - ((riser.height % 2 == 0) ? 0.5 : 0)) * -cellSpacingY, 0);
                // The rectangle spans riser.width + 0.2 cells across and riser.height cells down;
                // its ID is kept in airRectangleID.
                Rectangle rect = entMgr.CreateRectangle(basepoint, (riser.width + incomingWireYOffset) * cellSpacingX, riser.height * cellSpacingY, Color.Gray);
                this.airRectangleID = rect.ID;
            }

            //Done
            ddPortProducts = null;
            // Everything drawn, including any rectangle, goes back to GenerateRiser to become the
            // block.
            return entMgr.GetAllEntities();
        }

        /// <summary>
        /// Joins the IDs as "#id" separated by ", " and writes them into the RISER UID attribute;
        /// e.g. [3, 12] gives "#3, #12". Once the text passes 64 characters it is cut to 61 plus
        /// "..." and no more IDs are added. An empty list adds nothing.
        /// </summary>
        void AddDeviceID(ProductInsert insert, List<int> ids, bool isTree)
        {
            string text = string.Empty;
            foreach (int id in ids)
            {
                if (text.Length > 0)
                {
                    text += ", ";
                }
                text += String.Format("#{0}", id);

                //Stop when too long (good when displaying devices over more than one gateway)
                if (text.Length > maxTagLength)
                {
                    text = text.Substring(0, maxTagLength - 3) + "...";
                    break;
                }
            }

            if (text.Length > 0)
            {
                //Add it to UID
                if (insert.Attributes.ContainsKey("RISER UID"))
                {
                    insert.Attributes["RISER UID"].Value = text;
                    // An existing attribute keeps its position; its width is reset to the cap only
                    // if it is larger or not positive.
                    double UIDWidth = cellSpacingX - attributeTextWidthPadding - insert.Attributes["RISER UID"].Basepoint.X;
                    if (UIDWidth <= 0)
                    {
                        UIDWidth = cellSpacingX - attributeTextWidthPadding - prodInsertXOffset;
                    }
                    if (insert.Attributes["RISER UID"].Width > UIDWidth || insert.Attributes["RISER UID"].Width <= 0)
                    {
                        insert.Attributes["RISER UID"].Width = UIDWidth;
                    }
                }
                else
                {
                    insert.AddAttribute("RISER UID", text, attributeTextHeight);
                    insert.Attributes["RISER UID"].HorizontalAlignment = Text.HAlign.Left;
                    insert.Attributes["RISER UID"].VerticalAlignment = Text.VAlign.Top;
                    // A new attribute is left-aligned at the block bounds' basepoint X minus half
                    // their width. It sits three text heights above the bounds with attributes,
                    // but never higher than cellSpacingY / 2 minus one text height.
                    Rectangle baseBounds = insert.BlockReference.GetBoundsWithAttributes();
                    Rectangle textBounds = insert.BlockReference.GetBounds();
                    double txtBaseX = textBounds.Basepoint.X - textBounds.Width / 2.0;
                    double txtBaseY = baseBounds.Basepoint.Y + baseBounds.Length / 2.0 + 3.0f * insert.Attributes["RISER UID"].TextHeight;
                    double txtMaxY = (cellSpacingY / 2.0) - insert.Attributes["RISER UID"].TextHeight;
                    // Non-tree risers always use that top position; e.g. a Lower cell with 0.125
                    // text places it at 4.2 / 2 - 0.125 = 1.975.
                    if (txtBaseY > txtMaxY || !isTree)
                    {
                        txtBaseY = txtMaxY;
                    }
                    insert.Attributes["RISER UID"].Basepoint = new Vector3(txtBaseX, txtBaseY);
                    double UIDWidth = cellSpacingX - attributeTextWidthPadding - insert.Attributes["RISER UID"].Basepoint.X;
                    if (UIDWidth <= 0)
                    {
                        UIDWidth = cellSpacingX - attributeTextWidthPadding - prodInsertXOffset;
                    }
                    insert.Attributes["RISER UID"].Width = UIDWidth;
                }
            }
        }
        /// <summary>
        /// Same placement as AddDeviceID, but for the "Address" attribute, with its text from
        /// DeviceAddress.GetDisplayString. Text over 64 characters is cut to 61 plus "...", and
        /// empty text adds nothing.
        /// </summary>
        void AddDeviceAddress(ProductInsert insert, List<DeviceAddress> addresses, bool isTree)
        {
            //Let the ProdProp stuff do this which considers whether or not it should show the key words
            string text = "";
            text = DeviceAddress.GetDisplayString(addresses);

            //Stop when too long (good when displaying devices over more than one gateway)
            if (text.Length > maxTagLength)
            {
                text = text.Substring(0, maxTagLength - 3) + "...";
            }

            if (text.Length > 0)
            {
                string addressTag = "Address";
                if (insert.Attributes.ContainsKey(addressTag))
                {
                    insert.Attributes[addressTag].Value = text;
                    double UIDWidth = cellSpacingX - attributeTextWidthPadding - insert.Attributes[addressTag].Basepoint.X;
                    if (UIDWidth <= 0)
                    {
                        UIDWidth = cellSpacingX - attributeTextWidthPadding - prodInsertXOffset;
                    }
                    if (insert.Attributes[addressTag].Width > UIDWidth || insert.Attributes[addressTag].Width <= 0)
                    {
                        insert.Attributes[addressTag].Width = UIDWidth;
                    }
                }
                else
                {
                    insert.AddAttribute(addressTag, text, attributeTextHeight);
                    insert.Attributes[addressTag].HorizontalAlignment = Text.HAlign.Left;
                    insert.Attributes[addressTag].VerticalAlignment = Text.VAlign.Top;
                    Rectangle baseBounds = insert.BlockReference.GetBoundsWithAttributes();
                    Rectangle textBounds = insert.BlockReference.GetBounds();
                    double txtBaseX = textBounds.Basepoint.X - textBounds.Width / 2.0;
                    double txtBaseY = baseBounds.Basepoint.Y + baseBounds.Length / 2.0 + 3.0f * insert.Attributes[addressTag].TextHeight;
                    double txtMaxY = (cellSpacingY / 2.0) - insert.Attributes[addressTag].TextHeight;
                    if (txtBaseY > txtMaxY || !isTree)
                    {
                        txtBaseY = txtMaxY;
                    }
                    if (!Project.Project.Instance.settings.User.HideUniqueIds)
                    {
                        // When unique IDs are shown, the address sits 1.5 text heights lower
                        // (0.1875 at 0.125) so RISER UID keeps the top slot.
                        txtBaseY -= insert.Attributes[addressTag].TextHeight * 1.5f;    //Shift down to make room for the unique ids
                    }
                    insert.Attributes[addressTag].Basepoint = new Vector3(txtBaseX, txtBaseY);
                    double UIDWidth = cellSpacingX - attributeTextWidthPadding - insert.Attributes[addressTag].Basepoint.X;
                    if (UIDWidth <= 0)
                    {
                        UIDWidth = cellSpacingX - attributeTextWidthPadding - prodInsertXOffset;
                    }
                    insert.Attributes[addressTag].Width = UIDWidth;
                }
            }
        }

        /// <summary>
        /// For a product node, records its first connection's wire type and child number and stops.
        /// For a link, recurses into every child of its destination, so a chain through other
        /// risers contributes the ports used there. Other node types add nothing, and with several
        /// product nodes wireTypeID ends as the last one found.
        /// </summary>
        void ExploreForPortNums(R2Node node, ref int wireTypeID, ref List<int> portNums)
        {
            if (node is R2ProductNode prodNode)
            {
                ConnectionNode parentConn = prodNode.nodes.FirstOrDefault();
                wireTypeID = parentConn.WireTypeID;
                portNums.Add(parentConn.ChildNumber);
                return;
            }
            else if (node is R2RiserLinkNode link)
            {
                if (link.destinationNode != null)
                {
                    foreach (R2Node child in link.destinationNode.children)
                    {
                        ExploreForPortNums(child, ref wireTypeID, ref portNums);
                    }
                }
            }
        }
        /// <summary>
        /// Follows a link to its destination's parent, repeating while that parent is a link, and
        /// returns the first non-link node. A link without a destination returns null, and so does
        /// a destination without a parent.
        /// </summary>
        R2Node GetFirstNonLinkNodeGoingUp(R2Node node)
        {
            if (node is R2RiserLinkNode link)
            {
                if (link.destinationNode != null)
                {
                    return GetFirstNonLinkNodeGoingUp(link.destinationNode.parent);
                }
            }
            else
            {
                return node;
            }
            return null;
        }

        /// <summary>
        /// Draws one spare port: a drop from (startX, startY) to endY, then a run right to portNumX
        /// + 1.1 ending in a port marker, a "[PORT n]" tag at portNumX, and a friendly name after
        /// it.
        /// </summary>
        void DrawSpare(R2Node rnode, Product prod, ConnectionNode cnode, Product wire, EntityManager entMgr, int portNum, double startX, double startY, double endX, double endY, bool sharedConnectionAlreadyDrawn, double portNumX)
        {
            // Indexed directly, so the wire must be one of the schedule's wire types.
            bool doubleReel = wireHasPortLookup[wire.ID];

            //Draw the bulk of the line
            if (sharedConnectionAlreadyDrawn || !doubleReel)
            {
                //Port 1 or no double reel connection so one line with no double reel icon (R2)
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( startX,       startY, 0),
                    new Vector3( startX,       endY, 0) });
            }
            else
            {
                //Port 2 w/ a double reel
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( startX - portR2Height / 2f,       startY, 0),
                    new Vector3( startX + portR2Height / 2f,       startY, 0),
                    new Vector3( startX + portR2Height / 2f,       startY - portR2Width, 0),
                    new Vector3( startX - portR2Height / 2f,       startY - portR2Width, 0),
                    new Vector3( startX - portR2Height / 2f,       startY, 0) });
                // The icon at the top of the drop is drawn only when the wire has ports and no
                // shared line already carries one.
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0),
                    new Vector3( startX + portR1Height / 2f,       startY - portR2Width, 0),
                    new Vector3( startX + portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                    new Vector3( startX - portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                    new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0) });
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( startX,       startY - portR1Width - portR2Width, 0),
                    new Vector3( startX,       endY, 0) });
            }

            //Draw nodes
            if (doubleReel)
            {
                // A wire with ports ends in the two-rectangle marker, whose R2 end reaches
                // portNumX + 1.1; other wires just run to that point.
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( startX,                              endY, 0),
                    new Vector3( portNumX + outgoingLinkLineLength - portR1Width - portR2Width,        endY, 0) });
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( portNumX + outgoingLinkLineLength - portR1Width - portR2Width,        endY + portR1Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength - portR1Width - portR2Width,        endY - portR1Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength - portR2Width,        endY - portR1Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength - portR2Width,        endY + portR1Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength - portR1Width - portR2Width,        endY + portR1Height / 2f, 0) });
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( portNumX + outgoingLinkLineLength - portR2Width,        endY + portR2Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength - portR2Width,        endY - portR2Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength ,        endY - portR2Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength ,        endY + portR2Height / 2f, 0),
                    new Vector3( portNumX + outgoingLinkLineLength - portR2Width,        endY + portR2Height / 2f, 0) });
            }
            else
            {
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( startX,                             endY, 0),
                    new Vector3( portNumX + outgoingLinkLineLength,                             endY, 0) });
            }

            //Print the port number
            Text portNumDisplay = entMgr.CreateText(new Vector3(portNumX, endY, 0), "[PORT " + portNum.ToString() + "]");
            portNumDisplay.HorizontalAlignment = Text.HAlign.Left;
            portNumDisplay.VerticalAlignment = Text.VAlign.Center;
            portNumDisplay.Font = new Font("Arial", attributeTextHeight);
            portNumDisplay.HasWipeout = true;

            //Find a product in the id manager if it exists explicitly for the port num
            ConnectionNode connNodeAtPortNum = cnode.Children.FirstOrDefault(x => x.ChildNumber == portNum);
            // If a connection sits on this port number under the parent connection, the port is
            // named after that device's room as "To <room>", which a blank room label leaves as
            // "To ". Without a room the name comes from Connection.GetConnectionTagText. With no
            // connection the port is a "SPARE".
            string portFriendlyName = null;
            if (connNodeAtPortNum == null)
            {
                // Port 3 of a gateway on the default wire type gets the special spare text.
                if (portNum == 3 && prod.IsGateway() && wire.ID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                {
                    portFriendlyName = "SPARE - TOUCH SCREEN ONLY";
                }
                else
                {
                    portFriendlyName = "SPARE";
                }
            }
            else
            {
                //Find the drawing name for the other end (meaning the thing the end is plugging into)
                Room room = Project.Project.Instance.GetDrawingData((int)connNodeAtPortNum.DrawingID).EntMgr.GetProductRoom(connNodeAtPortNum.Product);
                if (room == null)
                {
                    string label = Connection.GetConnectionTagText(new DrawingEntity(cnode.DrawingID, cnode.Product), new DrawingEntity((int)connNodeAtPortNum.DrawingID, connNodeAtPortNum.Product), wire.ID);
                    portFriendlyName = label;
                }
                else
                {
                    portFriendlyName = string.Format("To {0}", !string.IsNullOrWhiteSpace(room.Label) ? StringHelper.RemoveLineBreaks(room.Label) : "");
                }
            }
            Text portFriendlyDisplay = entMgr.CreateText(new Vector3(portNumX + (outgoingLinkLineLength + smallGapSpace), endY, 0), portFriendlyName);
            portFriendlyDisplay.HorizontalAlignment = Text.HAlign.Left;
            portFriendlyDisplay.VerticalAlignment = Text.VAlign.Center;
            portFriendlyDisplay.Font = new Font("Arial", attributeTextHeight);
            portFriendlyDisplay.HasWipeout = true;
            // Width budget is cellSpacingX - 1.1 - 0.66 - 0.66, e.g. 4.4 - 2.42 = 1.98 in a Lower
            // cell; it doubles to 3.96 when the node carries a parasite.
            portFriendlyDisplay.Width = cellSpacingX - (outgoingLinkLineLength + prodInsertXOffset) - prodInsertXOffset;
            if (rnode is R2ProductNode lanProdNode)
            {
                if (lanProdNode.parasite != null)
                {
                    portFriendlyDisplay.Width += portFriendlyDisplay.Width; //Have to convince it there's more room
                }
            }
            Project.Project.Instance.TextBoundsHelper.TruncateTextToWidth(portFriendlyDisplay);
        }

        /// <summary>
        /// Draws the wire from a parent's bus port line at (startX, startY) to a child. Same-row
        /// connections in a Lower riser (isNetworkRiser) drop 1.5 below the row and run across.
        /// Other same-row connections route up half a cell from the parent's input side.
        /// Different-row connections go straight down, down and left, or down and right, depending
        /// on the child's column. Each path ends in a stub into the child, with the port icon when
        /// the wire has ports and the child isn't a link.
        /// </summary>
        void DrawTreeConnection(R2Node parent, R2Node child, Product wire, EntityManager entMgr, List<int> portNums, double startX, double startY, bool sharedConnectionAlreadyDrawn, bool isNetworkRiser, double portNumX, bool isParentLan, int maxCols)
        {
            // Indexed directly, so the wire passed in must be one of the schedule's wire types.
            bool doubleReel = wireHasPortLookup[wire.ID];
            
            double parentX = parent.x * cellSpacingX; double parentY = parent.y * -cellSpacingY;
            double childX  = child.x * cellSpacingX; double childY  = child.y * -cellSpacingY;

            // Parent and child are on the same row.
            if (child.y == parent.y)
            {
                if (isNetworkRiser)
                {
                    //Network riser: drop down from the bus port line and run across to the child
                    if (!(parent is R2RiserLinkNode))
                    {
                        // When the parent isn't a link, the wire leaves the bus port line, with
                        // the icon at its top unless the line is shared. It drops to 1.5 below the
                        // parent's row and runs across to the child's x.
                        if (sharedConnectionAlreadyDrawn || !doubleReel)
                        {
                            entMgr.CreateLine(new Vector3[] {
                                new Vector3( startX,       startY, 0),
                                new Vector3( startX,       parentY - port1Offset, 0) });
                        }
                        else
                        {
                            entMgr.CreateLine(new Vector3[] {
                                new Vector3( startX - portR2Height / 2f,       startY, 0),
                                new Vector3( startX + portR2Height / 2f,       startY, 0),
                                new Vector3( startX + portR2Height / 2f,       startY - portR2Width, 0),
                                new Vector3( startX - portR2Height / 2f,       startY - portR2Width, 0),
                                new Vector3( startX - portR2Height / 2f,       startY, 0) });
                            entMgr.CreateLine(new Vector3[] {
                                new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0),
                                new Vector3( startX + portR1Height / 2f,       startY - portR2Width, 0),
                                new Vector3( startX + portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                                new Vector3( startX - portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                                new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0) });
                            entMgr.CreateLine(new Vector3[] {
                                new Vector3( startX,       startY - portR1Width - portR2Width, 0),
                                new Vector3( startX,       parentY - port1Offset, 0) });
                        }

                        //The horizontal line over to the child
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,       parentY - port1Offset, 0),
                            new Vector3( childX,       parentY - port1Offset, 0) });

                        //Port Nums next to the horizontal line
                        if (isNetworkRiser && !isParentLan)
                        {
                            // Lower risers under a non-IsLANCloud parent label port numbers, shown
                            // only when the user setting allows; every other case labels with the
                            // wire's catalog when it has one.
                            if (Project.Project.Instance.settings.User.ShowNetToNetPortNumsInRisers)
                            {
                                Text portNumDisplay = entMgr.CreateText(new Vector3(portNumX, parentY - port1Offset, 0), "[PORT " + IntListToString(portNums) + "]");
                                portNumDisplay.HorizontalAlignment = Text.HAlign.Left;
                                portNumDisplay.VerticalAlignment = Text.VAlign.Center;
                                portNumDisplay.Font = new Font("Arial", attributeTextHeight);
                                portNumDisplay.HasWipeout = true;
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(wire.Catalog))
                        {
                            Text cableDisplay = entMgr.CreateText(new Vector3(portNumX, parentY - port1Offset, 0), StringHelper.RemoveLineBreaks(wire.Catalog));
                            cableDisplay.HorizontalAlignment = Text.HAlign.Left;
                            cableDisplay.VerticalAlignment = Text.VAlign.Center;
                            cableDisplay.Font = new Font("Arial", attributeTextHeight);
                            cableDisplay.HasWipeout = true;
                        }

                        //The vertical line up into the child
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,       parentY - port1Offset, 0),
                            new Vector3( childX,       childY - incomingWireYOffset, 0) });
                    }
                    else if (isNetworkRiser && !isParentLan)
                    {
                        // A link parent draws no route here, only the label above the child's
                        // wire.
                        if (Project.Project.Instance.settings.User.ShowNetToNetPortNumsInRisers)
                        {
                            Text portNumDisplay = entMgr.CreateText(new Vector3(portNumX, childY - incomingWireYOffset + smallGapSpace + smallGapSpace, 0), "[PORT " + IntListToString(portNums) + "]");
                            portNumDisplay.HorizontalAlignment = Text.HAlign.Left;
                            portNumDisplay.VerticalAlignment = Text.VAlign.Center;
                            portNumDisplay.Font = new Font("Arial", attributeTextHeight);
                            portNumDisplay.HasWipeout = true;
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(wire.Catalog))
                    {
                        Text cableDisplay = entMgr.CreateText(new Vector3(portNumX, childY - incomingWireYOffset + smallGapSpace + smallGapSpace, 0), StringHelper.RemoveLineBreaks(wire.Catalog));
                        cableDisplay.HorizontalAlignment = Text.HAlign.Left;
                        cableDisplay.VerticalAlignment = Text.VAlign.Center;
                        cableDisplay.Font = new Font("Arial", attributeTextHeight);
                        cableDisplay.HasWipeout = true;
                    }

                    // The stub into the child ends 0.088 short of the child's product insert.
                    if (doubleReel && !(child is R2RiserLinkNode))
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,                               parentY - incomingWireYOffset,                                  0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, parentY - incomingWireYOffset,                                 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset + portR1Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset - portR1Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset - portR1Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset + portR1Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset + portR1Height / 2,               0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset + portR2Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset - portR2Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                                parentY - incomingWireYOffset - portR2Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                                parentY - incomingWireYOffset + portR2Height / 2,               0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset + portR2Height / 2,               0) });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,                               parentY - incomingWireYOffset,                                  0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                             parentY - incomingWireYOffset,                                  0) });
                    }
                    return;
                }

                //Parent and child are on the same level so go straight left-right if it's an RNode
                if (parent is R2BridgePortRefNode || parent is R2RiserLinkNode)
                {
                    //Portal is the left side of the device so no port nums to deal with
                    if (doubleReel)
                    {
                        // Bridge or link parents on the same row get only the stub into the child.
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,                                     childY - incomingWireYOffset,                                       0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,     childY - incomingWireYOffset,                                       0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset + portR1Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset - portR1Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset - portR1Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset + portR1Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset + portR1Height / 2f,                   0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset + portR2Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset - portR2Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset - portR2Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset + portR2Height / 2f,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset + portR2Height / 2f,                   0) });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,                                     childY - incomingWireYOffset,                                       0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset,                                       0) });
                    }
                    return;
                }

                //Parent and child are in the same level and the parent's pretty much a Wall Box/Product Insert/Whatever call that thing in the block building list
                if (doubleReel)
                {
                    // A product parent on the same row gets a stub on its input side, from parentX
                    // + 0.22 to the insert. The wire then rises half a cell, runs across to the
                    // child's x, comes down to the child's wire height and enters it with a stub.
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0,                                            0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 + portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 - portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 - portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 + portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 + portR1Height / 2f,                        0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 + portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 - portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - 0 - portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - 0 + portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 + portR2Height / 2f,                        0) });
                }
                else
                {
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - 0,                                            0) });
                }

                //The vertical line connector that goes all the way down into the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                    new Vector3( parentX + smallGapSpace,                              parentY + cellSpacingY / 2,                             0) });

                //The horizontal line that goes directly left-right to the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( parentX + smallGapSpace,                              parentY + cellSpacingY / 2,                             0),
                    new Vector3( child.x * cellSpacingX,                               parentY + cellSpacingY / 2,                             0) });

                //Port Nums line above the same level connectors
                if (isNetworkRiser && !isParentLan)
                {
                    if (Project.Project.Instance.settings.User.ShowNetToNetPortNumsInRisers)
                    {
                        // The label is placed halfway between the parent's riser line and the
                        // child.
                        Text portNumDisplay = entMgr.CreateText(new Vector3(0.5f * (childX - parentX - smallGapSpace) + parentX + smallGapSpace, parentY + cellSpacingY / 2.0f, 0), "[PORT " + IntListToString(portNums) + "]");
                        portNumDisplay.HorizontalAlignment = Text.HAlign.Left;
                        portNumDisplay.VerticalAlignment = Text.VAlign.Center;
                        portNumDisplay.Font = new Font("Arial", attributeTextHeight);
                        portNumDisplay.HasWipeout = true;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(wire.Catalog))
                {
                    Text cableDisplay = entMgr.CreateText(new Vector3(0.5f * (childX - parentX - smallGapSpace) + parentX + smallGapSpace, parentY + cellSpacingY / 2.0f, 0), StringHelper.RemoveLineBreaks(wire.Catalog));
                    cableDisplay.HorizontalAlignment = Text.HAlign.Left;
                    cableDisplay.VerticalAlignment = Text.VAlign.Center;
                    cableDisplay.Font = new Font("Arial", attributeTextHeight);
                    cableDisplay.HasWipeout = true;
                }

                //The vertical line connector from the horizontal one up to the child
                    entMgr.CreateLine(new Vector3[] {
                    new Vector3( childX,                                   parentY + cellSpacingY / 2,                                 0),
                    new Vector3( childX,                                   parentY - incomingWireYOffset,                                  0) });

                if (doubleReel && !(child is R2RiserLinkNode))
                {
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX,                               parentY - incomingWireYOffset,                                  0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, parentY - incomingWireYOffset,                                 0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset + portR1Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset - portR1Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset - portR1Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset + portR1Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset + portR1Height / 2,               0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset + portR2Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset - portR2Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                                parentY - incomingWireYOffset - portR2Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                                parentY - incomingWireYOffset + portR2Height / 2,               0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,                  parentY - incomingWireYOffset + portR2Height / 2,               0) });
                }
                else
                {
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX,                               parentY - incomingWireYOffset,                                  0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                             parentY - incomingWireYOffset,                                  0) });
                }
            }
            else
            {
                //Parent and child are in different levels
                if (parent.x == child.x)
                {
                    //This y-axis connector flows straight up from parent to child 
                    if (sharedConnectionAlreadyDrawn || !doubleReel)
                    {
                        // A child directly below gets one vertical line from the bus port line to
                        // 0.22 above its wire.
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,       startY, 0),
                            new Vector3( startX,       childY - incomingWireYOffset + smallGapSpace, 0) });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX - portR2Height / 2f,       startY, 0),
                            new Vector3( startX + portR2Height / 2f,       startY, 0),
                            new Vector3( startX + portR2Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX - portR2Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX - portR2Height / 2f,       startY, 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX + portR1Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX + portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX - portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX,       childY - incomingWireYOffset + smallGapSpace, 0) });
                    }

                    //Port Nums next to the vertical connectors
                    string numDisplay = null;
                    if (isNetworkRiser && !isParentLan)
                    {
                        if (Project.Project.Instance.settings.User.ShowNetToNetPortNumsInRisers)
                        {
                            numDisplay = "[PORT " + IntListToString(portNums) + "]";
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(wire.Catalog))
                    {
                        numDisplay = StringHelper.RemoveLineBreaks(wire.Catalog);
                    }
                    if (!string.IsNullOrWhiteSpace(numDisplay))
                    {
                        // The text is rotated 270 degrees and right-aligned 0.66 above the child's
                        // wire.
                        Text portDisplay = entMgr.CreateText(new Vector3(startX, childY - incomingWireYOffset + smallGapSpace + 2.0f * smallGapSpace, 0), numDisplay);
                        portDisplay.Orientation = 270;
                        portDisplay.HorizontalAlignment = Text.HAlign.Right;
                        portDisplay.VerticalAlignment = Text.VAlign.Center;
                        portDisplay.Font = new Font("Arial", attributeTextHeight);
                        portDisplay.HasWipeout = true;
                    }
                }
                else if (child.x < parent.x)
                {
                    //2 right angles and the child to the left of the parent
                    if (sharedConnectionAlreadyDrawn || !doubleReel)
                    {
                        // A child to the left gets a drop to 0.22 plus half a cell above its row,
                        // a run left to its x, then a drop to its wire height and a stub into it.
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,       startY, 0),
                            new Vector3( startX,       childY + smallGapSpace + cellSpacingY / 2, 0) });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX - portR2Height / 2f,       startY, 0),
                            new Vector3( startX + portR2Height / 2f,       startY, 0),
                            new Vector3( startX + portR2Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX - portR2Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX - portR2Height / 2f,       startY, 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX + portR1Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX + portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX - portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX,       childY + smallGapSpace + cellSpacingY / 2, 0) });
                    }
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( startX,                               childY + smallGapSpace + cellSpacingY / 2,                       0),
                        new Vector3( child.x * cellSpacingX,               childY + smallGapSpace + cellSpacingY / 2,                       0) });
                    
                    //Port Nums next to the horizontal in-between line on the left part of the line
                    string numDisplay = null;
                    if (isNetworkRiser && !isParentLan)
                    {
                        if (Project.Project.Instance.settings.User.ShowNetToNetPortNumsInRisers)
                        {
                            numDisplay = "[PORT " + IntListToString(portNums) + "]";
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(wire.Catalog))
                    {
                        numDisplay = StringHelper.RemoveLineBreaks(wire.Catalog);
                    }
                    if (!string.IsNullOrWhiteSpace(numDisplay))
                    {
                        // The label sits halfway between the child's column and one column past
                        // maxCols; e.g. maxCols 4 and child.x 1 give (0.5 * 4 + 1) = 3 cells.
                        Text portDisplay = entMgr.CreateText(new Vector3((0.5f * (maxCols + 1 - child.x) + child.x) * cellSpacingX, childY + smallGapSpace + cellSpacingY / 2, 0), numDisplay);
                        portDisplay.HorizontalAlignment = Text.HAlign.Left;
                        portDisplay.VerticalAlignment = Text.VAlign.Center;
                        portDisplay.Font = new Font("Arial", attributeTextHeight);
                        portDisplay.HasWipeout = true;
                    }

                    //Take care of final line to child drawn in parent's vertical space
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( child.x * cellSpacingX,               childY + smallGapSpace + cellSpacingY / 2,                       0),
                        new Vector3( child.x * cellSpacingX,               childY - incomingWireYOffset,                                             0) });
                    if (doubleReel && !(child is R2RiserLinkNode))
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( child.x * cellSpacingX,               childY - incomingWireYOffset,                                             0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, childY - incomingWireYOffset,                                       0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, childY - incomingWireYOffset + portR1Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, childY - incomingWireYOffset - portR1Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width, childY - incomingWireYOffset - portR1Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width, childY - incomingWireYOffset + portR1Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, childY - incomingWireYOffset + portR1Height / 2,                         0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,   childY - incomingWireYOffset + portR2Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,   childY - incomingWireYOffset - portR2Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire,   childY - incomingWireYOffset - portR2Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire,   childY - incomingWireYOffset + portR2Height / 2,                         0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,   childY - incomingWireYOffset + portR2Height / 2,                         0) });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( child.x * cellSpacingX,               childY - incomingWireYOffset,                                             0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset,                                             0) });
                    }
                }
                else
                {
                    //2 right angles and the child to the right of the parent
                    if (sharedConnectionAlreadyDrawn || !doubleReel)
                    {
                        // A child to the right gets a drop straight to its wire height, then a run
                        // directly across into it; the label sits at portNumX on that run.
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,       startY, 0),
                            new Vector3( startX,       childY - incomingWireYOffset, 0) });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX - portR2Height / 2f,       startY, 0),
                            new Vector3( startX + portR2Height / 2f,       startY, 0),
                            new Vector3( startX + portR2Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX - portR2Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX - portR2Height / 2f,       startY, 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX + portR1Height / 2f,       startY - portR2Width, 0),
                            new Vector3( startX + portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX - portR1Height / 2f,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX - portR1Height / 2f,       startY - portR2Width, 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,       startY - portR1Width - portR2Width, 0),
                            new Vector3( startX,       childY - incomingWireYOffset, 0) });
                    }

                    //Port Nums next to the vertical in-between line on the right part of the line
                    string numDisplay = null;
                    if (isNetworkRiser && !isParentLan)
                    {
                        if (Project.Project.Instance.settings.User.ShowNetToNetPortNumsInRisers)
                        {
                            numDisplay = "[PORT " + IntListToString(portNums) + "]";
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(wire.Catalog))
                    {
                        numDisplay = StringHelper.RemoveLineBreaks(wire.Catalog);
                    }
                    if (!string.IsNullOrWhiteSpace(numDisplay))
                    {
                        Text portDisplay = entMgr.CreateText(new Vector3(portNumX, childY - incomingWireYOffset, 0), numDisplay);
                        portDisplay.HorizontalAlignment = Text.HAlign.Left;
                        portDisplay.VerticalAlignment = Text.VAlign.Center;
                        portDisplay.Font = new Font("Arial", attributeTextHeight);
                        portDisplay.HasWipeout = true;
                    }
                    if (doubleReel && !(child is R2RiserLinkNode))
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,               childY - incomingWireYOffset,                                  0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, childY - incomingWireYOffset,                                 0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,                                      childY - incomingWireYOffset + portR1Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,                                      childY - incomingWireYOffset - portR1Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,     childY - incomingWireYOffset - portR1Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,     childY - incomingWireYOffset + portR1Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, childY - incomingWireYOffset + portR1Height / 2,                0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,     childY - incomingWireYOffset + portR2Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,     childY - incomingWireYOffset - portR2Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire,                   childY - incomingWireYOffset - portR2Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire,                   childY - incomingWireYOffset + portR2Height / 2,                0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,     childY - incomingWireYOffset + portR2Height / 2,                0)  });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( startX,               childY - incomingWireYOffset,                                  0),
                            new Vector3( child.x * cellSpacingX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset,                                  0) });
                    }
                }
            }
        }
        /// <summary>
        /// Formats port numbers. Null or empty gives "", and a single entry gives that number
        /// alone. Otherwise a sorted copy is used, in which runs of three or more consecutive
        /// numbers collapse to "a - b". E.g. [5, 1, 2, 3, 7, 8] gives "1 - 3, 5, 7, 8", where 7 and
        /// 8 form a run of only two and stay separate. The caller's list is not reordered.
        /// </summary>
        string IntListToString(List<int> list)
        {
            string ret = "";
            if (list == null)
            {
                return ret;
            }
            if (list.Count <= 0)
            {
                return ret;
            }
            else if (list.Count == 1)
            {
                return list[0].ToString();
            }
            else
            {
                List<int> numbers = new List<int>();
                numbers.AddRange(list);
                numbers.Sort();

                while (numbers.Count > 0)
                {
                    //Start at 0 and keep counting until hit one that's not a consecutive number
                    int numConsecutive = 1;
                    int previousNum = numbers[0];
                    // Counts how many numbers from the front form a run; a duplicate breaks it, so
                    // [2, 2, 3] gives "2, 2, 3".
                    for (int index = 1; index < numbers.Count; ++index)
                    {
                        // previousNum becomes the value the run expects next.
                        previousNum++;

                        int currentNum = numbers[index];
                        if (currentNum != previousNum)
                        {
                            break;
                        }
                        numConsecutive++;
                    }

                    //This was split from the first i.e. a new split-off string so we need to append the first to this at least
                    if (ret.Length > 0)
                    {
                        ret += ", ";
                    }

                    //Build the string out
                    if (numConsecutive > 2)
                    {
                        //Need to elpise this one
                        ret += String.Format("{0} - {1}", numbers[0], numbers[numConsecutive - 1]);
                        // Removes the whole run, so the next pass starts after it.
                        numbers.RemoveRange(0, numConsecutive);
                    }
                    else
                    {
                        //Not consecutive so just tack on a string and a comma
                        ret += numbers[0].ToString();
                        numbers.RemoveAt(0);
                    }
                }
            }
            return ret;
        }

        //Network to network: parent is RNode (outlet, bridge ref, etc) and child is the level up from it
        void DrawLineConnection(R2Node parent, R2Node child, Product wire, EntityManager entMgr, int maxCols)
        {
            // Draws a non-tree connection from parent to child. It returns without drawing on any
            // null argument, or when the parent lies below the child or to its right on the same
            // row. Same-row routes go up half a cell and across. Different-row routes run up,
            // right to one column past maxCols, down beside the riser and back left to the child.
            // Every route ends in a stub into the child.
            if (parent == null) { return; }
            if (child == null) { return; }
            if (entMgr == null) { return; }
            if (wire == null) { return; }

            // Rows grow downward, so parent.y > child.y means the parent is lower on the page.
            if (parent.y > child.y || (parent.y == child.y && parent.x > child.x))
            {
                return;
            }

            bool doubleReel = wireHasPortLookup[wire.ID];
            
            double parentX = parent.x * cellSpacingX; double parentY = parent.y * -cellSpacingY;
            double childX = child.x * cellSpacingX; double childY = child.y * -cellSpacingY;
            if (parent.y == child.y)
            {
                string tempText = null;

                //Parent and child are on the same level son go straight left-right if it's an RNode
                if (parent is R2BridgePortRefNode || parent is R2RiserLinkNode)
                {
                    //Portal is the left side of the device so no port nums to deal with
                    if (doubleReel)
                    {
                        // A bridge or link parent on the same row gets only the stub into the
                        // child, with the port icon when the wire has ports.
                        entMgr.CreateLine(new Vector3[]{
                            new Vector3( childX,                                     childY - incomingWireYOffset,                                       0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,     childY - incomingWireYOffset,                                       0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset + portR1Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset - portR1Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset - portR1Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset + portR1Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset + portR1Height / 2,                   0) });
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset + portR2Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset - portR2Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset - portR2Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset + portR2Height / 2,                   0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    childY - incomingWireYOffset + portR2Height / 2,                   0) });
                    }
                    else
                    {
                        entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,                                     childY - incomingWireYOffset,                                       0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset,                                       0) });
                    }

                    return;
                }

                //Parent and child are on the same level so go straight left-right
                if (doubleReel)
                {
                    // A product parent on the same row gets an input-side stub, then the wire goes
                    // up half a cell, across to the child, and down to its wire height into it.
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0,                                            0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 + portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 - portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 - portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 + portR1Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 + portR1Height / 2f,                        0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 + portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 - portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - 0 - portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - 0 + portR2Height / 2f,                        0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,    parentY - 0 + portR2Height / 2f,                        0) });
                }
                else
                {
                    entMgr.CreateLine(new Vector3[] {
                            new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                            new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - 0,                                            0) });
                }
                
                //The vertical line connector that goes all the way down into the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                    new Vector3( parentX + smallGapSpace,                              parentY + cellSpacingY / 2,                             0) });

                //The horizontal line that goes directly left-right to the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( parentX + smallGapSpace,                              parentY + cellSpacingY / 2,                             0),
                    new Vector3( child.x * cellSpacingX,                               parentY + cellSpacingY / 2,                             0) });

                //Port Nums line above the same level connectors
                if (!string.IsNullOrWhiteSpace(wire.Catalog))
                {
                    tempText = "";
                    R2ProductNode parProd = parent as R2ProductNode;
                    // A DC hub port parent adds a "[PORT n] " prefix, where n is the number
                    // IntFromDirtyString pulls from the name of its first drawn insert; the wire
                    // catalog follows it.
                    if (parProd != null && ddPortProducts.Contains(parProd.productID))
                    {
                        DrawingEntity drawEnt = parProd.drawEnts.First();
                        ProductInsert insert = Project.Project.Instance.GetProductInsert(drawEnt.DrawingID, drawEnt.EntityID);
                        tempText += String.Format("[PORT {0}] ", StringHelper.IntFromDirtyString(insert.Name));
                    }
                    tempText += StringHelper.RemoveLineBreaks(wire.Catalog);

                    // The tag is centered halfway between the parent's riser line and the child.
                    Text networkToNetTag = entMgr.CreateText(new Vector3(0.5f * (childX - parentX - smallGapSpace) + parentX + smallGapSpace, parentY + cellSpacingY / 2.0f, 0), tempText);
                    networkToNetTag.HorizontalAlignment = Text.HAlign.Center;
                    networkToNetTag.VerticalAlignment = Text.VAlign.Center;
                    networkToNetTag.Font = new Font("Arial", attributeTextHeight);
                    networkToNetTag.HasWipeout = true;
                }

                //The vertical line connector from the horizontal one up to the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( childX,                                   parentY + cellSpacingY / 2,                                 0),
                    new Vector3( childX,                                   parentY - incomingWireYOffset,                                  0) });

                if (doubleReel && !(child is R2RiserLinkNode))
                {
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX,                               parentY - incomingWireYOffset,                                  0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, parentY - incomingWireYOffset,                                 0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset + portR1Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset - portR1Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - incomingWireYOffset - portR1Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - incomingWireYOffset + portR1Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - incomingWireYOffset + portR1Height / 2,                0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - incomingWireYOffset + portR2Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - incomingWireYOffset - portR2Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                parentY - incomingWireYOffset - portR2Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                parentY - incomingWireYOffset + portR2Height / 2,                0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - incomingWireYOffset + portR2Height / 2,                0)  });
                }
                else
                {
                    entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,                               parentY - incomingWireYOffset,                                  0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - incomingWireYOffset,                                  0) });
                }
            }
            else
            {
                //Parent and child are in different levels

                if (doubleReel)
                {
                    // Different rows: an input-side stub, then up half a cell, right to x =
                    // (maxCols + 1) * cellSpacingX, down to 0.22 plus half a cell above the
                    // child's row, left to the child, and down into it. E.g. maxCols 4 in a Lower
                    // riser puts the side line at 5 * 4.4 = 22.
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0,                                            0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 + portR1Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 - portR1Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - 0 - portR1Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - 0 + portR1Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    parentY - 0 + portR1Height / 2,                         0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - 0 + portR2Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - 0 - portR2Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,               parentY - 0 - portR2Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,               parentY - 0 + portR2Height / 2,                         0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  parentY - 0 + portR2Height / 2,                         0) });
                }
                else
                {
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                        new Vector3( parentX + prodInsertXOffset - gapBetweenProdInsertAndWire,    parentY - 0,                                            0) });
                }

                //The vertical line connector that goes all the way down into the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( parentX + smallGapSpace,                              parentY - 0,                                            0),
                    new Vector3( parentX + smallGapSpace,                              parentY + cellSpacingY / 2,                             0) });

                //The horizontal line that goes directly left-right to the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( parentX + smallGapSpace,                              parentY + cellSpacingY / 2,                             0),
                    new Vector3((maxCols + 1) * cellSpacingX,                          parentY + cellSpacingY / 2,                             0) });

                //The vertical line that goes down the right side
                entMgr.CreateLine(new Vector3[] {
                    new Vector3((maxCols + 1) * cellSpacingX,                          parentY + cellSpacingY / 2,                             0),
                    new Vector3((maxCols + 1) * cellSpacingX,                          childY + smallGapSpace + cellSpacingY / 2,     0) });

                //The hoirzontal line that emanates to the right from the vertical with the 'childDelta + 1' in it
                entMgr.CreateLine(new Vector3[] {
                    new Vector3((maxCols + 1) * cellSpacingX,                          childY + smallGapSpace + cellSpacingY / 2,     0),
                    new Vector3( childX,                                               childY + smallGapSpace + cellSpacingY / 2,     0) });

                //Port Nums line above the same level connectors
                if (!string.IsNullOrWhiteSpace(wire.Catalog))
                {
                    // The catalog label sits halfway between the child's column and the side line.
                    Text networkToNetTag = entMgr.CreateText(new Vector3((0.5f * (maxCols + 1 - child.x) + child.x) * cellSpacingX, childY + smallGapSpace + cellSpacingY / 2, 0), StringHelper.RemoveLineBreaks(wire.Catalog));
                    networkToNetTag.HorizontalAlignment = Text.HAlign.Center;
                    networkToNetTag.VerticalAlignment = Text.VAlign.Center;
                    networkToNetTag.Font = new Font("Arial", attributeTextHeight);
                    networkToNetTag.HasWipeout = true;
                }

                //The vertical line connector from the horizontal one up to the child
                entMgr.CreateLine(new Vector3[] {
                    new Vector3( childX,                               childY + smallGapSpace + cellSpacingY / 2,                       0),
                    new Vector3( childX,                               childY - incomingWireYOffset,                                             0) });

                if (doubleReel && !(child is R2RiserLinkNode))
                {
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX,                                     childY - incomingWireYOffset,                                       0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width, childY - incomingWireYOffset,                                       0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset + portR1Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset - portR1Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  childY - incomingWireYOffset - portR1Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,  childY - incomingWireYOffset + portR1Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR1Width - portR2Width,    childY - incomingWireYOffset + portR1Height / 2,                         0) });
                    entMgr.CreateLine(new Vector3[] {
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,       childY - incomingWireYOffset + portR2Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,       childY - incomingWireYOffset - portR2Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                    childY - incomingWireYOffset - portR2Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,                    childY - incomingWireYOffset + portR2Height / 2,                         0),
                        new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire - portR2Width,       childY - incomingWireYOffset + portR2Height / 2,                         0) });
                }
                else
                {
                    entMgr.CreateLine(new Vector3[] {
                            new Vector3( childX,                               childY - incomingWireYOffset,                                             0),
                            new Vector3( childX + prodInsertXOffset - gapBetweenProdInsertAndWire,    childY - incomingWireYOffset,                                             0) });
                }
            }
        }

        /// <summary>
        /// Adds a fixed four-line note for products whose IsNecyREM() is true, 0.13 cell left of
        /// and 0.25 cell below the insert's basepoint; e.g. 0.572 left and 1.05 down in a Lower
        /// cell. Other products get nothing.
        /// </summary>
        void AddNoteToNECY(ProductInsert insert, Product prod, EntityManager entMgr, double NX, double NY)
        {
            if (prod.IsNecyREM())
            {
                Text note = entMgr.CreateText(new Vector3(insert.Basepoint.X - cellSpacingX * 0.13, insert.Basepoint.Y - cellSpacingY * 0.25, 0), "*SEE PRODUCT\r\nNOTES & DETAILS\r\nFOR ACCESSORY\r\nMOUNTING");
                note.HorizontalAlignment = Text.HAlign.Left;
                note.VerticalAlignment = Text.VAlign.Center;
                note.Font = new Font("Arial", attributeTextHeight);
                note.HasWipeout = true;
            }
        }

        /// <summary>
        /// Returns the original riser unchanged when Columns is 0, the riser is a tree, it is a
        /// single row already within Columns, or Columns equals the project's RiserMaxCols.
        /// Otherwise it builds a new Riser2 with the same identity, titles, detail and part number,
        /// and lays each start node's chain out left to right, top to bottom, wrapping at Columns.
        /// </summary>
        public Riser2 ResizeRiserForColumns(Riser2 original)
        {
            if (Columns < 4 || original.isTree())
            {
                return original;
            }

            //Don't do anything for $special risers
            if (original.width <= Columns && original.height == 1)
            {
                return original;
            }

            //We may wish to use the inherent default
            if (Columns == Project.Project.Instance.Properties.RiserMaxCols)
            {
                return original;
            }

            //More than four columns so we have to resize it
            Riser2 newRiser = new Riser2();
            newRiser.identity = original.identity;
            newRiser.title = original.title;
            newRiser.subtitle = original.subtitle;
            newRiser.detailNum = original.detailNum;
            newRiser.partNum = original.partNum;

            //Actual work below
            int currentX = 1;
            // Positions are 1-based; column 1 is the leftmost.
            int currentY = 1;
            newRiser.startNodes = new List<R2Node>();
            foreach (R2Node oldNode in original.startNodes)
            {
                // A start node with children begins a new row unless it is already at column 1. So
                // does a childless one whose copied predecessor has children.
                if (oldNode.children.Count > 0 && currentX != 1)
                {
                    //Skip to the next level
                    currentX = 1;
                    currentY++;
                }
                else if (oldNode.children.Count <= 0 && currentX != 1)
                {
                    if (newRiser.startNodes.Count > 0)
                    {
                        if (newRiser.startNodes[newRiser.startNodes.Count - 1].children.Count > 0)
                        {
                            //Skip to the next level
                            currentX = 1;
                            currentY++;
                        }
                    }
                }

                //Clone the data in the node and put it into our new coordinates
                ResizeForColumnsWalk(newRiser, oldNode, currentX, currentY);

                //Keep track of node positioning
                R2Node bottomNode = GetBottomNode(newRiser.startNodes[newRiser.startNodes.Count - 1]);
                // The next chain starts one column right of the previous chain's bottom node, on
                // that node's row; e.g. with Columns 5, a bottom node at column 5 sends the next
                // chain to column 1 of the following row.
                currentX = bottomNode.x + 1;
                currentY = bottomNode.y;
                if (currentX > Columns)
                {
                    currentX = 1;
                    currentY++;
                }
            }

            //DONE do be done
            return newRiser;
        }

        /// <summary>
        /// Follows the first child down to a leaf. A leaf product node with a parasite returns the
        /// parasite, which ResizeForColumnsWalk places right after it.
        /// </summary>
        R2Node GetBottomNode(R2Node node)
        {
            if (node.children.Count > 0)
            {
                return GetBottomNode(node.children[0]);
            }
            else if (node is R2ProductNode prodNode && prodNode.parasite != null)
            {
                return prodNode.parasite;
            }
            return node;
        }

        /// <summary>
        /// Deep-copies node at (X, Y) and hangs it under prevNode, or adds it as a start node. It
        /// then advances one column with wrapping, places any parasite next, and recurses into the
        /// first child only, so each chain is copied as a single line.
        /// </summary>
        void ResizeForColumnsWalk(Riser2 ret, R2Node node, int X, int Y, R2Node prevNode = null)
        {
            //Set up the new copy of the node
            R2Node newNode = node.DeepCopy();
            newNode.x = X;
            newNode.y = Y;
            if (prevNode == null)
            {
                ret.startNodes.Add(newNode);
            }
            else
            {
                newNode.parent = prevNode;
                prevNode.children.Add(newNode);
            }

            //Increment the position
            X++;
            // After column Columns comes column 1 of the next row.
            if (X > Columns)
            {
                X = 1;
                Y++;
            }

            if (newNode is R2ProductNode prodNode)
            {
                if (node is R2ProductNode prodNodeOld)
                {
                    if (prodNodeOld.parasite != null)
                    {
                        prodNode.parasite = prodNodeOld.parasite.DeepCopy() as R2ParasiteNode;
                        // The copied parasite is re-parented to the copied product node.
                        prodNode.parasite.parent = prodNode;

                        //Move X back and Y forward unless parent is the first node on the node
                        if (X == 1)
                        {
                            // If the advance just wrapped, the product itself moves to column 1 of
                            // the new row so its parasite sits beside it. E.g. with Columns 4, a
                            // product at (4, 1) wraps X to 1 on row 2 and moves to (1, 2); the
                            // parasite goes to (2, 2), leaving X at 3.
                            newNode.x = X;
                            newNode.y = Y;
                            X++;
                        }
                        
                        //Add it under its parent
                        prodNode.parasite.x = X;
                        prodNode.parasite.y = Y;
                        X++;

                        //Increment the position again due to ProdInsert
                        if (X > Columns)
                        {
                            X = 1;
                            Y++;
                        }
                    }
                }
            }


            //Walk through the rest of the riser
            if (node.children.Count > 0)
            {
                ResizeForColumnsWalk(ret, node.children[0], X, Y, newNode);
            }
            else if (newNode.parent != null && newNode.x < Columns)
            {
                //Bring up everything to the right of this node upward to make it like an xmas tree and prevent weird topology issues on the riser

                //Get the left hand almost-endcap for the bus
                var prodEndNode = newNode.GetTopNode();

                //From there it's a simple tree walk
                if (prodEndNode.y < newNode.y)
                {
                    // Applies to a leaf that is not a start node and stops short of the last
                    // column, when its chain's top node is on an earlier row. Nodes found on the
                    // leaf's row under that top node shift right by Columns - x; e.g. with Columns
                    // 5, a leaf at column 3 and its row move right by 2.
                    int nodesToRight = Columns - newNode.x;
                    List<R2Node> nodesAtLevel = new List<R2Node>();
                    Riser2.GetAllNodesWalk(prodEndNode, ref nodesAtLevel);
                    foreach (R2Node sideNode in nodesAtLevel)
                    {
                        if (sideNode.y == newNode.y)
                        {
                            sideNode.x = sideNode.x + nodesToRight;
                        }
                    }
                }
            }
        }
    }
}
