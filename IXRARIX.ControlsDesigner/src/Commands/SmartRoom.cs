/*
 * Runs an interactive command that gets a room and then walks the user through placing, in order,
 * each product listed in a chosen room-type template, wiring each new product to the one placed
 * before it. The room can be drawn as a polygon or rectangle, picked from existing rooms, or taken
 * from the selection. Start reads room types from a dialog and matches their catalogs against the
 * product schedule; missing control products become placeholders that are refreshed on background
 * tasks, and WaitForProductLoad awaits that work before placement may begin. Mouse and key
 * handlers drive two phases, flagged by drawingRoom and placingProducts, and redraw a preview on
 * every move. Each placement pushes its own undo item and extends cumulative before/after
 * snapshots, so step-wise undo and redo work during the command; Execute and Cancel then restore
 * the undo history backed up in the constructor.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Project.AsyncManager;
using IXRARIX.CADImportExport;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static IXRARIX.OpenGLDesigner.OpenGLDesigner;
using Information = IXRARIX.BaseDesigner.Information;

namespace IXRARIX.ControlsDesigner.Commands
{
    /// <summary>
    /// Command object that lives across many input events: the fields hold the state of both
    /// phases, and the currentProduct and currentWire getters read selectedRoomType.Nodes at
    /// currentNodeIndex, so moving that index forward or back is what moves the user to the next or
    /// previous product in the template.
    /// </summary>
    [DisplayName("Smart Room")]
    public class SmartRoom : IXRARIX.OpenGLDesigner.baseOpenGLCommand
    {
        //variables
        protected double roomArea = -1;
        /// <summary>
        /// Radius used by NearybyProducts to find products whose symbol centers become snap
        /// reference points; the value 20 applies only until NearybyProducts recomputes it from the
        /// view extents.
        /// </summary>
        private double PPsnapUpdateRadius = 20;
        /// <summary>
        /// Room types returned by the dialog; the selectedRoomType getter picks one of them by
        /// roomArea, so which template drives placement changes only when roomArea changes.
        /// </summary>
        private List<Information.ReadJsonRules.SmartRoomData> selectedRoomTypes = null;
        /// <summary>
        /// Control products the template needs, either found in the project schedule or created as
        /// placeholders in Start; WaitForProductLoad later removes placeholders that the selected
        /// room type does not list.
        /// </summary>
        private HashSet<Information.Product> cntrlProducts = null;
        /// <summary>
        /// Wire products from the schedule whose catalogs match the node wire types; Start cancels
        /// if any required wire type has no match, since no placeholders are made for wires.
        /// </summary>
        private HashSet<Information.Product> wireProducts = null;
        /// <summary>
        /// Stays null when every product was already in the schedule, in which case
        /// WaitForProductLoad skips the await and goes straight to placement.
        /// </summary>
        Task<bool> refreshProductsTask = null; //used to hold back switch to product placing steps until all products have been fetched
        
        /// <summary>
        /// Message that Cancel shows as a warning; callers set it just before calling Cancel so the
        /// user learns why the command stopped, and null gives a silent cancel.
        /// </summary>
        private string cancelNotification = null;
        /// <summary>
        /// Set by Cancel and Execute; WaitForProductLoad checks it after its await, because the
        /// command may have ended while products were still loading.
        /// </summary>
        bool commandFinished = false;
        /// <summary>
        /// True while the product refresh started in Start is pending; while it is set, Cancel and
        /// ClearVariables leave cntrlProducts and the placeholder cleanup to WaitForProductLoad.
        /// </summary>
        bool awaitingProducts = false;
        /// <summary>
        /// Set when UndoStep or RedoStep runs while Control is held, so the following Control
        /// key-up is treated as part of that shortcut and does not toggle DoOrient.
        /// </summary>
        bool ZRKeyPressed = false;
        bool ctrlKeyDown = false;
        /// <summary>
        /// Catalogs the template needs that were not found in the schedule; Start removes each
        /// catalog once matched, so afterwards it lists only the placeholders to fetch and, on
        /// cancel, to remove again.
        /// </summary>
        HashSet<string> newProductCatalogs = null;
        /// <summary>
        /// Last snapped pick result; StepCompleted and the left-click handlers read its Point as
        /// the clicked location, and every preview update overwrites it.
        /// </summary>
        protected PickPointData currentPickPoint = null;
        /// <summary>
        /// Last mouse position in screen pixels, kept so undo, redo, key handlers and previews can
        /// re-pick the snapped point without a new mouse event.
        /// </summary>
        private int mousePositionX = 0;
        private int mousePositionY = 0;
        /// <summary>
        /// ID of the preview spline drawn from the last placed product to the cursor; -1 means no
        /// preview wire is shown, and the old one is always deleted before a new one is added.
        /// </summary>
        private int previewWireID = -1;
        /// <summary>
        /// CreateWire shifts the wire's control points sideways by this distance unless
        /// dynamicHeight asks for a quarter of the wire length instead.
        /// </summary>
        private double curveHeight = 3; //height of bezier curve control point
        /// <summary>
        /// Index into selectedRoomType.Nodes of the product to place next; it equals the number of
        /// products placed, rises after each placement and redo and falls on undo, and an index
        /// past the last node makes currentProduct null, which ends placement.
        /// </summary>
        private int currentNodeIndex = 0;
        /// <summary>
        /// BasepointStep used for every click; its ReferencePoints double as snap targets, holding
        /// clicked vertices while drawing and nearby product centers while placing.
        /// </summary>
        private BasepointStep basepoint;
        private RepeatStep repeat;
        /// <summary>
        /// Static, so the chosen drawing mode is shared by every SmartRoom instance and persists
        /// from one run to the next; Start and the mouse handlers branch on it.
        /// </summary>
        public static roomTypes roomType = roomTypes.polygon;
        /// <summary>
        /// Phase flags: drawingRoom while vertices are clicked, placingProducts once
        /// WaitForProductLoad has products ready, isOrienting between the location click and the
        /// angle click when DoOrient is on, and selectingRoom while waiting for an existing room to
        /// be picked.
        /// </summary>
        private bool drawingRoom = false;
        private bool placingProducts = false;
        private bool isOrienting = false;
        private bool selectingRoom = false;
        /// <summary>
        /// Layer for new wire splines; Start sets it to the system connection layer and
        /// DetermineWireLayer may replace it before each real connection.
        /// </summary>
        private int wireLayerID = -1;
        //undo redo trackers
        List<UndoItem> originalUndoList = null; //used to backup original undo list so command can be undone and not break anything
        List<UndoItem> originalRedoList = null; //used to backup original redo list so command can be undone and not break anything
        /// <summary>
        /// Each of the eight snapshot lists holds one entry per placement, and entry i is
        /// cumulative through placement i, so the last entry alone describes the whole command;
        /// UndoStep and RedoStep move last entries between the plain and Redo lists, keeping their
        /// counts equal to previousInserts and redoInserts.
        /// </summary>
        List<List<Entity>> beforeCommandEntities = null; //the total list of entities that will be affected by the undo
        List<List<ConnectionNode>> beforeCommandNodes = null; //the total list of nodes that will be affected by the undo
        List<List<Entity>> afterCommandEntities = null; //the total list of entities that will be affected by the redo
        List<List<ConnectionNode>> afterCommandNodes = null; //the total list of nodes that will be affected by the redo
        List<List<Entity>> beforeCommandEntitiesRedo = null; //the total list of entities that will be affected by the redo, used to store info in case of undo
        List<List<ConnectionNode>> beforeCommandNodesRedo = null; //the total list of nodes that will be affected by the redo, used to store info in case of undo
        List<List<Entity>> afterCommandEntitiesRedo = null; //the total list of entities that will be affected by the undo, used to store info in case of undo
        List<List<ConnectionNode>> afterCommandNodesRedo = null; //the total list of nodes that will be affected by the undo, used to store info in case of undo
        //drawing room vars
        private List<Vector3> roomPoints = null;
        /// <summary>
        /// Vertices removed by UndoStep while drawing, in removal order; RedoStep pops from the
        /// end, and StepCompleted replaces the list so a new click discards them.
        /// </summary>
        private List<Vector3> roomUndonePoints = null;
        /// <summary>
        /// Line style copied from a Room created only to read its default; it styles the drawing
        /// previews and the created room.
        /// </summary>
        private LineStyle roomLineStyle;
        /// <summary>
        /// The room created by this command plus any room labels added with it; it stays null when
        /// an existing room is used, and Cancel rolls back only when it is set.
        /// </summary>
        private List<Entity> createdRoomEnts;
        private Room alreadyExistingRoom = null; //if an existing room is used this will hold the existing ent
        //placing product
        private double roomHeight = Project.Project.Instance.Properties.ProjectCeilingHeight;
        /// <summary>
        /// Preview state for the product being placed: PPpreviewEnts holds the block definition and
        /// a label-carrying insert built by CreatePPpreviewEnts, PPbaseBlock is that geometry added
        /// to the preview once, and PPblockInstanceId is the per-move instance of it at the cursor.
        /// </summary>
        private List<Entity> PPpreviewEnts = null;
        private ProductInsert PPpreviewProductInsert = null;
        private Display.Entities.Block PPbaseBlock = null;
        private BlockDefinition PPblockDef = null;
        private int PPblockInstanceId = 0;
        /// <summary>
        /// Screen position recorded at the location click or a rotation key; while orienting, the
        /// angle follows the cursor only once it is more than 10 pixels away from here.
        /// </summary>
        private Vector3 PPbasepointScreenCoord;
        /// <summary>
        /// Last cursor-snapped insert point, used when a rotation key redraws the preview without a
        /// mouse move.
        /// </summary>
        private Vector3 PPlastPreviewInsertPoint;
        /// <summary>
        /// Location fixed by the first click when orienting; the placed insert and the preview wire
        /// end there instead of at the cursor.
        /// </summary>
        private Vector3 PPselectedInsertBasepoint;
        /// <summary>
        /// Inserts placed by this command, in order; the last one is where the next wire starts,
        /// and UndoStep moves it to redoInserts.
        /// </summary>
        List<ProductInsert> previousInserts = null;
        List<ProductInsert> redoInserts = null;
        /// <summary>
        /// When true, CreateWire bows wires by a quarter of their length instead of by curveHeight.
        /// </summary>
        private bool dynamicHeight = false;
        /// <summary>
        /// Selects which side of the straight line the wire bows toward; the space key toggles it
        /// during placement.
        /// </summary>
        private bool wireDirection = false;
        /// <summary>
        /// currentProduct and currentWire share lastCurrentProductNodeIndex, so whichever getter
        /// first sees a new currentNodeIndex looks up both the product and the wire, and the other
        /// getter then returns its cached value.
        /// </summary>
        private Product lastCurrentProduct = null; //holds last current product to prevent needing to pull from db every single mouse move event, null if last current product came from selected room type
        private Product lastCurrentWire = null; //holds last current wire to prevent needing to pull from db every single mouse move event, null if last current product came from selected room type
        int lastCurrentProductNodeIndex = -1; //holds the index of the node that the current product and current wire are from, -1 if lastCurrentProduct is not from selected room type
        #region Account/Device Properties
        /// <summary>
        /// Values shown and edited in the property panel; their setters refresh the placement
        /// preview where the change affects it.
        /// </summary>
        Color roomLineColor = Color.Black;
        protected string productLabel = null;
        double mountingHeight = 0;
        double orientation = 0;
        bool doOrient = false;
        bool showSensorPattern = false;
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="designer"></param>
        public SmartRoom(IXRARIX.BaseDesigner.LayoutDesigner designer) : base((IXRARIX.OpenGLDesigner.OpenGLDesigner)designer)
        {

            // Steps are defined first; the undo and redo stacks are backed up here, at
            // construction, and Execute and Cancel restore them to drop the per-placement items
            // this command pushes.
            _id = 1;
            _name = "SmartRoom";
            _shortcutKey = "";
            StatusBarName = "SMART ROOM";
            showEndButton = true; //this commands requires the use of the End Button to complete
            DefineSteps();

            originalUndoList = designer.UndoRedo.BackupUndos(designer.DesignerID);
            originalRedoList = designer.UndoRedo.BackupRedos(designer.DesignerID);

            roomPoints = new List<Vector3>();
            // The Room is made only to read its default Style.
            roomLineStyle = new Room(-1, "", null).Style;
            RoomLineColor = Color.Black;
            previousInserts = new List<ProductInsert>();
            redoInserts = new List<ProductInsert>();
            
            beforeCommandEntities = new List<List<Entity>>();
            beforeCommandNodes = new List<List<ConnectionNode>>();
            afterCommandEntities = new List<List<Entity>>();
            afterCommandNodes = new List<List<ConnectionNode>>();
            beforeCommandEntitiesRedo = new List<List<Entity>>();
            beforeCommandNodesRedo = new List<List<ConnectionNode>>();
            afterCommandEntitiesRedo = new List<List<Entity>>();
            afterCommandNodesRedo = new List<List<ConnectionNode>>();
        }

        #region Read-Only Properties

        /// <summary>
        /// retrives the smart room data of the chosen room type that fits the room size
        /// </summary>
        Information.ReadJsonRules.SmartRoomData selectedRoomType
        {
            // Returns the last room type whose size range contains roomArea, where a MinRoomSize
            // or MaxRoomSize of zero or less means no bound, and falls back to the first type when
            // none fits. Example: A with max 200 and B with min 150; area 180 fits both and gives
            // B, 100 gives A, 250 gives B. With ranges 0–100 and 150–300, area 120 fits neither
            // and gives the first.
            get
            {
                // Null until a room exists, because roomArea starts at -1 and is only set once a
                // room is drawn, picked or preselected.
                if (selectedRoomTypes == null || roomArea <= 0)
                {
                    return null;
                }

                Information.ReadJsonRules.SmartRoomData lastSelectedRoom = null;
                foreach(var type in selectedRoomTypes)
                {
                    if (type.MinRoomSize > 0 && roomArea < type.MinRoomSize)
                    {
                        continue;
                    }

                    if (type.MaxRoomSize > 0 && roomArea > type.MaxRoomSize)
                    {
                        continue;
                    }

                    lastSelectedRoom = type;
                }

                if (lastSelectedRoom == null)
                {
                    return selectedRoomTypes[0];
                }

                return lastSelectedRoom;
            }
        }

        /// <summary>
        /// Resolves the template node at currentNodeIndex to a control product by comparing
        /// catalogs without regard to case or surrounding spaces, filling lastCurrentWire from the
        /// node's WireType on the way; returns null and resets the cache when there is no room
        /// type, the product sets are unset or the index is outside the node list.
        /// </summary>
        Information.Product currentProduct
        {
            get
            {
                if (selectedRoomType == null || cntrlProducts == null || wireProducts == null)
                {
                    lastCurrentProduct = null;
                    lastCurrentProductNodeIndex = -1;
                    return null;
                }
                if (selectedRoomType.Nodes == null)
                {
                    lastCurrentProduct = null;
                    lastCurrentProductNodeIndex = -1;
                    return null;
                }
                if (selectedRoomType.Nodes.Count <= 0 || currentNodeIndex >= selectedRoomType.Nodes.Count || currentNodeIndex < 0)
                {
                    lastCurrentProduct = null;
                    lastCurrentProductNodeIndex = -1;
                    return null;
                }

                // Cache hit: this index was already resolved, either by this getter or by
                // currentWire.
                if (lastCurrentProductNodeIndex == currentNodeIndex)
                {
                    return lastCurrentProduct;
                }
                lastCurrentProductNodeIndex = currentNodeIndex;

                string reference = selectedRoomType.Nodes[currentNodeIndex].WireType;
                lastCurrentWire = null;
                if (string.IsNullOrWhiteSpace(reference) == false)
                {
                    foreach (var prod in wireProducts)
                    {
                        // A schedule wire catalogued as cat5e also satisfies a node asking for the
                        // longer cat5e variant name; Start and currentWire accept the same alias.
                        if (prod.Catalog.ToLower().Trim() == reference.ToLower().Trim() || (prod.Catalog.ToLower().Trim() == "cat5e" && reference.ToLower().Trim() == "cat5e nlight"))
                        {
                            lastCurrentWire = prod;
                            break;
                        }
                    }
                }

                reference = selectedRoomType.Nodes[currentNodeIndex].Catalog;
                if (string.IsNullOrWhiteSpace(reference) == false)
                {
                    foreach (var prod in cntrlProducts)
                    {
                        if (prod.Catalog.ToLower().Trim() == reference.ToLower().Trim())
                        {
                            lastCurrentProduct = prod;
                            return prod;
                        }
                    }
                }
                // No matching control product: null is cached for this index, so later reads
                // return null without searching again.
                lastCurrentProduct = null;
                return null;
            }
        }

        /// <summary>
        /// Mirror of currentProduct that returns the wire product for the node at currentNodeIndex,
        /// refreshing lastCurrentProduct on the way so both cached values stay in step with the
        /// shared index; a node with a blank WireType gives null, meaning no wire for that product.
        /// </summary>
        Information.Product currentWire
        {
            get
            {
                if (selectedRoomType == null || cntrlProducts == null || wireProducts == null)
                {
                    lastCurrentProduct = null;
                    lastCurrentProductNodeIndex = -1;
                    return null;
                }
                if (selectedRoomType.Nodes == null)
                {
                    lastCurrentProduct = null;
                    lastCurrentProductNodeIndex = -1;
                    return null;
                }
                if (selectedRoomType.Nodes.Count <= 0 || currentNodeIndex >= selectedRoomType.Nodes.Count || currentNodeIndex < 0)
                {
                    lastCurrentProduct = null;
                    lastCurrentProductNodeIndex = -1;
                    return null;
                }

                if (lastCurrentProductNodeIndex == currentNodeIndex)
                {
                    return lastCurrentWire;
                }
                lastCurrentProductNodeIndex = currentNodeIndex;

                string reference = selectedRoomType.Nodes[currentNodeIndex].Catalog;
                lastCurrentProduct = null;
                if (string.IsNullOrWhiteSpace(reference) == false)
                {
                    foreach (var prod in cntrlProducts)
                    {
                        if (prod.Catalog.ToLower().Trim() == reference.ToLower().Trim())
                        {
                            lastCurrentProduct = prod;
                            break;
                        }
                    }
                }

                reference = selectedRoomType.Nodes[currentNodeIndex].WireType;
                if (string.IsNullOrWhiteSpace(reference) == false)
                {
                    foreach (var prod in wireProducts)
                    {
                        if (prod.Catalog.ToLower().Trim() == reference.ToLower().Trim() || (prod.Catalog.ToLower().Trim() == "cat5e" && reference.ToLower().Trim() == "cat5e nlight"))
                        {
                            lastCurrentWire = prod;
                            return prod;
                        }
                    }
                }
                lastCurrentWire = null;
                return null;
            }
        }

        #endregion

        #region Public Variables
        /// <summary>
        /// Room name passed to EntManager.CreateRoom; Start sets it from the dialog, which proposes
        /// the project's next default room name.
        /// </summary>
        [Browsable(true), DisplayName("Room Name"), Description("Label of room")]
        public string RoomName { get; set; }
        [Browsable(true), DisplayName("Room Color"), Description("Color of room")]
        public Color RoomLineColor
        {
            get { return roomLineColor; }
            set {
                if (roomLineColor != value)
                {
                    roomLineColor = value;
                }
            }
        }
        [Browsable(true), DisplayName("Product Label"), Description("Product Label")]
        public string ProductLabel
        {
            get { return productLabel; }
            set {
                // A new label is written into the current product object itself, so it applies to
                // every insert of that product, not only the preview.
                if (productLabel != value)
                {
                    productLabel = value;
                    if (currentProduct != null)
                    {
                        //update product being placed
                        currentProduct.Label = value;
                        if (placingProducts == true)
                        {
                            UpdatePlacingProductsPreview();
                        }

                        //update already placed products
                        HashSet<ProductInsert> proddispSet = new HashSet<ProductInsert>();
                        // Each placed insert of this product is flagged and taken out of the
                        // scene; CheckProductsForRefreshFlag then rebuilds the flagged symbols,
                        // and the set is added back so the new label shows.
                        foreach (var ent in designer.EntManager.GetAllEntities())
                        {
                            var proddisp = ent as ProductInsert;
                            if (proddisp != null && proddisp.ProductID == currentProduct.ID)
                            {
                                proddisp.refreshSymbol = true;
                                proddispSet.Add(proddisp);
                                OGdesigner.SceneRemove(proddisp.ID);
                            }
                        }
                        designer.EntManager.CheckProductsForRefreshFlag();
                        OGdesigner.SceneAdd(proddispSet.ToArray(), true);
                        OGdesigner.Draw();
                    }
                }
            }
        }
        [Browsable(true), DisplayName("Room Height"), Description("Ceiling Height"), Category("Room")]
        public double RoomHeight
        {
            get
            {
                return roomHeight;
            }
            set
            {
                // Negative heights are ignored and the previous value stays.
                if (value >= 0)
                {
                    roomHeight = value;
                }
            }
        }
        [Browsable(true), DisplayName("Product Mounting Height"), Description("Height of product")]

        public double MountingHeight
        {
            get
            {
                return mountingHeight;
            }
            set
            {
                // The full preview is rebuilt because the block definition is generated with the
                // mounting height as its Z.
                if (mountingHeight != value)
                {
                    mountingHeight = value;
                    if (placingProducts)
                    {
                        UpdatePlacingProductsPreview();
                    }
                }
            }
        }
        [Browsable(true), DisplayName("Product Orientation"), Description("Orientation of product"), Category("SavedIxnotia")]

        public double Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                if (orientation != value)
                {
                    orientation = value;
                    // Normalises into [0, 360): setting -90 stores 270 and 450 stores 90. While
                    // orienting, the caller redraws the preview itself, so only a non-orienting
                    // change refreshes it here.
                    while (orientation >= 360)
                    {
                        orientation -= 360;
                    }
                    while (orientation < 0)
                    {
                        orientation += 360;
                    }
                    if (isOrienting == false && placingProducts)
                    {
                        UpdatePlacingProductsPreview(false);
                    }
                }
            }
        }

        [Browsable(true), DisplayName("Rotate on placement")]

        public bool DoOrient
        {
            get
            {
                return doOrient;
            }
            set
            {
                // Turning orientation off resets the angle to 0 through the field, bypassing the
                // Orientation setter, and abandons any orientation in progress so the next click
                // places at once.
                if (doOrient && value == false)
                {
                    orientation = 0;
                    if (isOrienting)
                    {
                        isOrienting = false;
                        if (placingProducts)
                        {
                            UpdatePlacingProductsPreview(false);
                        }
                    }
                }
                doOrient = value;
            }
        }

        [Browsable(true), DisplayName("Show Sensor Pattern"), Description("Force Display of sensor pattern")]
        public bool ShowSensorPattern
        {
            get
            {
                return showSensorPattern;
            }
            set
            {
                if (showSensorPattern != value)
                {
                    // Rebuilt in full because the preview block is generated with or without the
                    // sensor pattern.
                    showSensorPattern = value;
                    if (placingProducts)
                    {
                        UpdatePlacingProductsPreview();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Start the command
        /// </summary>
        public override void Start()
        {
            // Runs once per command: picks up a preselected room, asks for room types through the
            // dialog, resolves every catalog the template needs, then enters room selection, room
            // drawing or, with a preselected room, product loading; failures after the dialog set
            // cancelNotification before cancelling.
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.START, StatusBarName + " - Command Started");

            //initialize variables
            orientation = 0;
            roomHeight = Project.Project.Instance.Properties.ProjectCeilingHeight;
            // Default layer for wires until DetermineWireLayer chooses one for a real connection.
            wireLayerID = designer.EntManager.Layers.GetSystemLayerByType(BaseDesigner.EntityManager.LayerManager.SystemLayers.CONNECTION).ID;

            alreadyExistingRoom = null;
            // Only the first Room among the preselected entities is used, and every other selected
            // entity is dropped from the selection.
            foreach(var eAny in selectedEntities)
            {
                Room tempRm = eAny as Room;
                if (tempRm != null)
                {
                    alreadyExistingRoom = tempRm;
                    break;
                }
            }
            selectedEntities.Clear();
            if (alreadyExistingRoom != null)
            {
                selectedEntities.Add(alreadyExistingRoom); //for undoing this needs to be selected
            }

            //get data for smart room
            selectedRoomTypes = null;
            // HideRoomButtons is set when a room was preselected; any dialog result other than OK
            // cancels without a message.
            using (frmSmartRoomDialog dlg = new frmSmartRoomDialog(designer))
            {
                dlg.roomName = Project.Project.Instance.GetNextDefaultRoomName();
                dlg.HideRoomButtons = alreadyExistingRoom != null;
                if (dlg.ShowDialog(designer) != DialogResult.OK)
                {
                    Cancel();
                    return; //command canceled during dialog so don't do anything else
                }
                selectedRoomTypes = dlg.selectedRoomTypes;
                RoomName = dlg.roomName;

                //update code type if needed
                if (Project.Project.Instance.Properties.ProjectCodeType == "Not Specified" || string.IsNullOrWhiteSpace(Project.Project.Instance.Properties.ProjectCodeType))
                {
                    if (Project.Project.Instance.Properties.ProjectCodeType != dlg.CodeType)
                    {
                        Project.Project.Instance.Properties.ProjectCodeType = dlg.CodeType;
                        Project.Project.Instance.UI.RaiseUpdateProjectProperties();
                    }
                }
            }
            
            if (selectedRoomTypes == null)
            {
                Cancel();
                return; //command canceled during dialog so don't do anything else
            }

            //start loading products
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Checking products...");
            designer.UI.CancelNotifications();
            cntrlProducts = new HashSet<Information.Product>();
            wireProducts = new HashSet<Information.Product>();
            newProductCatalogs = new HashSet<string>();
            HashSet<string> WireCatalogs = new HashSet<string>(); //contains list of all PLWires required for the room type

            //setup list of products and wire types from selected room type
            bool invalidRoomType = true; //flag used to determine if node array is corrupted (use is being delt with that way)
            // Nodes of every returned room type are pooled, so catalogs for all size variants are
            // resolved up front even though selectedRoomType later uses only one of them.
            List<Information.ReadJsonRules.SmartRoomDataNode> allNodes = new List<Information.ReadJsonRules.SmartRoomDataNode>();
            foreach (var roomtype in selectedRoomTypes)
            {
                if (roomtype.Nodes != null)
                {
                    allNodes.AddRange(roomtype.Nodes);
                }
            }
            // An empty pool, a null node or a node without a Catalog marks the template as
            // corrupted; a blank WireType is allowed and means that node gets no wire.
            if (allNodes.Count > 0)
            {
                invalidRoomType = false;
                foreach (var node in allNodes)
                {
                    if (node == null)
                    {
                        invalidRoomType = true;
                        break;
                    }

                    if (string.IsNullOrWhiteSpace(node.Catalog))
                    {
                        invalidRoomType = true;
                        break;
                    }

                    newProductCatalogs.Add(node.Catalog);

                    if (string.IsNullOrWhiteSpace(node.WireType) == false)
                    {
                        WireCatalogs.Add(node.WireType);
                    }
                }
            }
            if (invalidRoomType)
            {
                cancelNotification = "The selected room type contains corrupted information.  Command could not be completed.";
                Cancel();
                return;
            }

            //look for products in schedule
            foreach (var prod in Project.Project.Instance.ProductSchedule.GetSchedule())
            {
                string roomKeyName = null;
                foreach (var product in newProductCatalogs)
                {
                    if (prod.Catalog.ToLower().Trim() == product.ToLower().Trim() )
                    {
                        cntrlProducts.Add(prod); //copied not added
                        roomKeyName = product;
                    }
                }
                if (roomKeyName != null)
                {
                    //remove already added so as not to worry about it again
                    newProductCatalogs.Remove(roomKeyName);
                    continue;
                }

                // Only products of the Wire type can satisfy wire catalogs, and a product already
                // taken as a control product skips this check through the continue above.
                if (WireCatalogs.Count > 0 && prod.Type == Information.Product.ObjectType.Wire)
                {
                    foreach (var wire in WireCatalogs)
                    {
                        if (prod.Catalog.ToLower().Trim() == wire.ToLower().Trim())
                        {
                            wireProducts.Add(prod); //copied not added
                            roomKeyName = wire;
                        }
                        else if (prod.Catalog.ToLower().Trim() == "cat5e" && wire.ToLower().Trim() == "cat5e nlight")
                        {
                            wireProducts.Add(prod); //copied not added
                            roomKeyName = wire;
                        }
                    }
                    if (roomKeyName != null)
                    {
                        //remove already added so as not to worry about it again
                        WireCatalogs.Remove(roomKeyName);
                        continue;
                    }
                }
            }

            // Missing wires end the command because, unlike control products, no placeholder is
            // created for them.
            if(WireCatalogs.Count > 0) //some wire types are not in the schedule
            {
                cancelNotification = "Not all wire types for this room type could be found, the command could not complete.";
                Cancel();
                return; //command canceled due to missing products
            }

            // Missing control products need a server fetch, which offline mode cannot do.
            if (newProductCatalogs.Count > 0)
            {
                if (Project.Project.Instance.settings.OfflineMode)
                {
                    cancelNotification = "The selected room type contains products that aren't included in the project currently, you must either go online before attempting to insert this room or add the products manually.";
                    Cancel();
                    return; //command canceled due to missing products
                }
                List<Information.Product> productsToFetch = new List<Information.Product>();
                //copy any products needed
                foreach (var name in newProductCatalogs)
                {
                    // Placeholder custom controls carrying only the catalog are added to the
                    // schedule and to cntrlProducts now; RefreshProducts fills them in the
                    // background while the user draws or picks the room.
                    var prod = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                    prod.Catalog = name;
                    productsToFetch.Add(prod);
                    cntrlProducts.Add(prod);
                }

                // Start does not await the task: awaitingProducts marks it pending until
                // WaitForProductLoad has awaited it and pruned unused placeholders.
                awaitingProducts = true;
                refreshProductsTask = RefreshProducts(productsToFetch);
            }

            //notify user
            if (alreadyExistingRoom == null)
            {
                // Existing-room mode: a selection step limited to rooms and its repeat are
                // inserted ahead of the basepoint steps, and Start returns; the left-click handler
                // moves on to product loading once a room is selected.
                if (roomType == roomTypes.existing)
                {
                    designer.UI.ShowNotificationBar("Left-click on a room to use.", AppUIController.NotificationType.INFO);
                    selectingRoom = true;
                    //insert selection and repeat steps before the basepoint step
                    SelectionStep selStep = new SelectionStep(this, BaseCommand.StatusTypes.START, StatusBarName + " - Left-click on a room to use", "Select")
                    {
                        UseGlobalFilters = false,
                        UseLayerFilters = false,
                        allowWindowSelect = false,
                        CmdFilter = new BaseDesigner.EntityManager.EntityManager.SelectionFilter[] { BaseDesigner.EntityManager.EntityManager.SelectionFilter.ROOM }
                    };

                    RepeatStep selRepeat = new RepeatStep(selStep, this, BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click on a room to use", "GetBasepoint", 1);
                    steps.Insert(0, selRepeat);
                    steps.Insert(0, selStep);
                    currentStep = selStep;
                    currentStep.Begin();
                    return;
                }
                else
                {
                    designer.UI.ShowNotificationBar("Left-click boundaries for the room.", AppUIController.NotificationType.INFO);
                    drawingRoom = true;
                    //skip straight to basepoint step
                }
            }
            else
            {
                // With a preselected room there is nothing to draw, so the area is taken now and
                // product loading begins; placement starts as soon as loading finishes.
                roomArea = Project.Project.Instance.Units.ConvertToFeet(alreadyExistingRoom.Area);
                WaitForProductLoad();
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to place Products in the room");
            }
            // Reached in drawing mode and with a preselected room; the basepoint step then
            // collects vertices or product locations.
            currentStep = basepoint;
            currentStep.Begin();
        }

        /// <summary>
        /// Undo the last step
        /// </summary>
        public override void UndoStep()
        {
            // Undo has three meanings here: while drawing it removes the last vertex, while
            // orienting it drops the chosen location, and while placing it takes back the last
            // product and its wire.
            if (ctrlKeyDown)
            {
                ZRKeyPressed = true;
            }
            if (drawingRoom == true)
            {
                //check for undo history
                if (roomPoints == null) //this shouldn't happen
                {
                    HasUndoableSteps = false;
                    cancelNotification = "An error has occured while attempting to undo a step, the smart room command has been canceled.";
                    Cancel(); //but just in case
                    return;
                }

                // Undoing when only the first vertex is left ends the command instead of leaving
                // an empty outline.
                if (roomPoints.Count <= 1)
                {
                    HasUndoableSteps = false;
                    Cancel();
                    return;
                }

                //move the last point added to the undo list in case redone later
                roomUndonePoints.Add(roomPoints[roomPoints.Count - 1]);
                roomPoints.RemoveAt(roomPoints.Count - 1);
                HasRedoableSteps = true;

                //update drawing preview
                OGdesigner.PreviewStart();

                //make user continue using pickpoint function
                currentPickPoint = OGdesigner.PickGetPointData(mousePositionX, mousePositionY, basepoint.ReferencePoints);

                //update values
                PickPointDisplay(currentPickPoint);

                //update display
                if (roomPoints.Count > 0)
                {
                    // Polygon preview: the drawn vertices, then the cursor unless it equals the
                    // last vertex, then the first vertex again to close. Rectangle preview: first
                    // corner (0,0) and cursor (4,3) give (4,3), (4,0), (0,0), (0,3), (4,3); a
                    // cursor sharing X or Y with the corner draws just the segment, and a cursor
                    // on the corner draws nothing.
                    if (roomType == roomTypes.polygon)
                    {
                        List<Vector3> tempVectors = new List<Vector3>(roomPoints);
                        if(tempVectors[tempVectors.Count - 1] == currentPickPoint.Point)
                        {
                            tempVectors.RemoveAt(tempVectors.Count - 1);
                        }
                        tempVectors.Add(currentPickPoint.Point);

                        if (tempVectors[tempVectors.Count - 1] == roomPoints[0])
                        {
                            tempVectors.RemoveAt(tempVectors.Count - 1);
                        }
                        tempVectors.Add(roomPoints[0]);

                        Polyline tempPoly = new Polyline(OGdesigner.PreviewId(), tempVectors.ToArray()) { Color = previewColor, Style = roomLineStyle };
                        OGdesigner.PreviewAdd(tempPoly);
                    }
                    else
                    {
                        Vector3 diff = currentPickPoint.Point - roomPoints[0];
                        if (diff.X != 0 || diff.Y != 0)
                        {
                            var Point1 = new Vector3(currentPickPoint.Point.X, roomPoints[0].Y, 0);
                            var Point3 = new Vector3(roomPoints[0].X, currentPickPoint.Point.Y, 0);
                            var rectangle = new List<Vector3>();
                            if (diff.X == 0 || diff.Y == 0)
                            {
                                rectangle.AddRange(new[]
                               {
                                        currentPickPoint.Point,roomPoints[0]
                                    });
                            }
                            else
                            {
                                rectangle.AddRange(new[]
                                {
                                        currentPickPoint.Point, Point1, roomPoints[0], Point3, currentPickPoint.Point
                                    });
                            }
                            Polyline tempPoly = new Polyline(OGdesigner.PreviewId(), rectangle.ToArray()) { Color = previewColor, Style = roomLineStyle };
                            OGdesigner.PreviewAdd(tempPoly);
                        }
                    }
                }

                OGdesigner.Draw();
                return;
            }

            if (placingProducts)
            {
                // Undo while orienting returns to choosing a location; the snap points are rebuilt
                // because the location click had cleared them.
                if (isOrienting)
                {
                    isOrienting = false;
                    Orientation = 0;
                    NearybyProducts(basepoint.Location); //update basepoint reference points
                    return;
                }
                else
                {
                    //this should never happen but just in case
                    if (previousInserts == null || redoInserts == null || beforeCommandEntities == null || beforeCommandNodes == null || currentNodeIndex <= 0 
                        || beforeCommandEntitiesRedo == null || beforeCommandNodesRedo == null || afterCommandEntitiesRedo == null || afterCommandNodesRedo == null)
                    {
                        HasUndoableSteps = false;
                        cancelNotification = "An error has occured while attempting to undo a step, the smart room command has been canceled.";
                        Cancel(); //but just in case
                        return;
                    }
                    // The forward snapshot lists must hold exactly one entry per placed insert;
                    // any mismatch means the history can no longer be reversed step by step, so
                    // the command cancels.
                    if (previousInserts.Count <= 0 || beforeCommandEntities.Count != previousInserts.Count || beforeCommandNodes.Count != previousInserts.Count)
                    {
                        HasUndoableSteps = false;
                        cancelNotification = "An error has occured while attempting to undo a step, the smart room command has been canceled.";
                        Cancel(); //but just in case
                        return;
                    }

                    //undo repeat by one place
                    currentNodeIndex--;
                    //remove the node for current product, preserve for redo
                    redoInserts.Add(previousInserts[previousInserts.Count - 1]);
                    previousInserts.RemoveAt(previousInserts.Count - 1);

                    //perform a normal undo, but cache the entities impacted for use on redo funtion
                    OGdesigner.UndoRedo.ApplyUndo();
                    // The four snapshot entries of this placement move to the Redo lists in the
                    // same order, so RedoStep can put them back as they were.
                    beforeCommandEntitiesRedo.Add(beforeCommandEntities[beforeCommandEntities.Count - 1]);
                    beforeCommandEntities.RemoveAt(beforeCommandEntities.Count - 1);
                    beforeCommandNodesRedo.Add(beforeCommandNodes[beforeCommandNodes.Count - 1]);
                    beforeCommandNodes.RemoveAt(beforeCommandNodes.Count - 1);
                    afterCommandEntitiesRedo.Add(afterCommandEntities[afterCommandEntities.Count - 1]);
                    afterCommandEntities.RemoveAt(afterCommandEntities.Count - 1);
                    afterCommandNodesRedo.Add(afterCommandNodes[afterCommandNodes.Count - 1]);
                    afterCommandNodes.RemoveAt(afterCommandNodes.Count - 1);

                    //update command
                    HasRedoableSteps = true;
                    if (previousInserts.Count <= 0)
                    {
                        HasUndoableSteps = false;
                    }
                    // The notification, property panel and preview now describe the product at the
                    // restored index.
                    UpdatePPNotificationBar();
                    if (designer.ToolBoxPanel != null)
                    {
                        designer.UI.RaiseDesignerPropsChanged(designer);
                    }

                    UpdatePlacingProductsPreview();
                }
            }
        }

        /// <summary>
        /// Redo the last step
        /// </summary>
        public override void RedoStep()
        {
            // Mirror of UndoStep: while drawing it re-appends the last undone vertex; while
            // placing it re-applies the last undone placement and moves its snapshots and insert
            // back to the forward lists.
            if (ctrlKeyDown)
            {
                ZRKeyPressed = true;
            }
            if (drawingRoom == true)
            {
                // With no undone vertices, redo does nothing instead of cancelling.
                if (roomUndonePoints == null)
                {
                    HasRedoableSteps = false;
                    return;
                }

                if (roomUndonePoints.Count <= 0)
                {
                    HasRedoableSteps = false;
                    return;
                }

                //move point
                roomPoints.Add(roomUndonePoints[roomUndonePoints.Count - 1]);
                roomUndonePoints.RemoveAt(roomUndonePoints.Count - 1);

                //update values
                if (roomUndonePoints.Count <= 0)
                {
                    HasRedoableSteps = false;
                }
                HasUndoableSteps = true;

                //update drawing preview
                OGdesigner.PreviewStart();

                //make user continue using pickpoint function
                currentPickPoint = OGdesigner.PickGetPointData(mousePositionX, mousePositionY, basepoint.ReferencePoints);

                //update values
                PickPointDisplay(currentPickPoint);

                //update display
                if (roomPoints.Count > 0)
                {
                    if (roomType == roomTypes.polygon)
                    {
                        List<Vector3> tempVectors = new List<Vector3>(roomPoints);
                        if (tempVectors[tempVectors.Count - 1] == currentPickPoint.Point)
                        {
                            tempVectors.RemoveAt(tempVectors.Count - 1);
                        }
                        tempVectors.Add(currentPickPoint.Point);

                        if (tempVectors[tempVectors.Count - 1] == roomPoints[0])
                        {
                            tempVectors.RemoveAt(tempVectors.Count - 1);
                        }
                        tempVectors.Add(roomPoints[0]);

                        Polyline tempPoly = new Polyline(OGdesigner.PreviewId(), tempVectors.ToArray()) { Color = previewColor, Style = roomLineStyle };
                        OGdesigner.PreviewAdd(tempPoly);
                    }
                    else
                    {
                        Vector3 diff = currentPickPoint.Point - roomPoints[0];
                        if (diff.X != 0 || diff.Y != 0)
                        {
                            var Point1 = new Vector3(currentPickPoint.Point.X, roomPoints[0].Y, 0);
                            var Point3 = new Vector3(roomPoints[0].X, currentPickPoint.Point.Y, 0);
                            var rectangle = new List<Vector3>();
                            if (diff.X == 0 || diff.Y == 0)
                            {
                                rectangle.AddRange(new[]
                               {
                                        currentPickPoint.Point,roomPoints[0]
                                    });
                            }
                            else
                            {
                                rectangle.AddRange(new[]
                                {
                                        currentPickPoint.Point, Point1, roomPoints[0], Point3, currentPickPoint.Point
                                    });
                            }
                            Polyline tempPoly = new Polyline(OGdesigner.PreviewId(), rectangle.ToArray()) { Color = previewColor, Style = roomLineStyle };
                            OGdesigner.PreviewAdd(tempPoly);
                        }
                    }
                }

                OGdesigner.Draw();
                return;
            }

            if (placingProducts)
            {
                //this should never happen but just in case
                if (previousInserts == null || redoInserts == null || beforeCommandEntities == null || beforeCommandNodes == null
                        || beforeCommandEntitiesRedo == null || beforeCommandNodesRedo == null || afterCommandEntitiesRedo == null || afterCommandNodesRedo == null)
                {
                    HasRedoableSteps = false;
                    cancelNotification = "An error has occured while attempting to redo a step, the smart room command has been canceled.";
                    Cancel(); //but just in case
                    return;
                }
                // The Redo lists must match redoInserts one to one, the same rule UndoStep
                // enforces for the forward lists.
                if (redoInserts.Count <= 0 || beforeCommandEntitiesRedo.Count != redoInserts.Count || beforeCommandNodesRedo.Count != redoInserts.Count)
                {
                    HasRedoableSteps = false;
                    cancelNotification = "An error has occured while attempting to redo a step, the smart room command has been canceled.";
                    Cancel(); //but just in case
                    return;
                }

                //redo repeat by one place
                currentNodeIndex++;
                //replace node for current product
                previousInserts.Add(redoInserts[redoInserts.Count - 1]);
                redoInserts.RemoveAt(redoInserts.Count - 1);
                //reload entities and nodes for redo
                OGdesigner.UndoRedo.ApplyRedo();
                beforeCommandEntities.Add(beforeCommandEntitiesRedo[beforeCommandEntitiesRedo.Count - 1]);
                beforeCommandEntitiesRedo.RemoveAt(beforeCommandEntitiesRedo.Count - 1);
                beforeCommandNodes.Add(beforeCommandNodesRedo[beforeCommandNodesRedo.Count - 1]);
                beforeCommandNodesRedo.RemoveAt(beforeCommandNodesRedo.Count - 1);
                afterCommandEntities.Add(afterCommandEntitiesRedo[afterCommandEntitiesRedo.Count - 1]);
                afterCommandEntitiesRedo.RemoveAt(afterCommandEntitiesRedo.Count - 1);
                afterCommandNodes.Add(afterCommandNodesRedo[afterCommandNodesRedo.Count - 1]);
                afterCommandNodesRedo.RemoveAt(afterCommandNodesRedo.Count - 1);

                //update command
                HasUndoableSteps = true;
                if (redoInserts.Count <= 0)
                {
                    HasRedoableSteps = false;
                }
                UpdatePPNotificationBar();
                if (designer.ToolBoxPanel != null)
                {
                    designer.UI.RaiseDesignerPropsChanged(designer);
                }

                UpdatePlacingProductsPreview();
            }
        }

        /// <summary>
        /// First Step has been completed
        /// </summary>
        protected override void StepCompleted()
        {
            // Records the clicked vertex while drawing: the pick point is appended unless it
            // repeats the last vertex, and any new vertex throws away both the vertex redo list
            // and the placement redo data.
            if (drawingRoom == true)
            {
                // Picks now if no mouse move has produced a pick point yet.
                if (currentPickPoint == null)
                {
                    currentPickPoint = OGdesigner.PickGetPointData(mousePositionX, mousePositionY, basepoint.ReferencePoints);
                }

                if (roomPoints.Count > 0)
                {
                    if (roomPoints.Last() != currentPickPoint.Point)
                    {
                        roomPoints.Add(currentPickPoint.Point);
                    }
                }
                else
                {
                    roomPoints.Add(currentPickPoint.Point);
                }
                ClearRedoInfo();

                HasUndoableSteps = true;
                //empty undone points
                roomUndonePoints = new List<Vector3>();
            }
        }

        /// <summary>
        /// Handle MouseMove events ran when the command is running, and returns whether the event should be rerouted to the OpenGLDesigner or not
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // Remembers the cursor for later re-picks; during room selection the base class
            // handles the move, otherwise the command consumes it and redraws whichever preview
            // its phase needs.
            mousePositionX = e.X;
            mousePositionY = e.Y;

            if (selectingRoom)
            {
                return base.HandleMouseMove(e);
            }

            if (drawingRoom == true)
            {
                UpdateDrawingRoomPreview();
            }
            else if (placingProducts == true)
            {
                UpdatePlacingProductsPreview(false);
            }
            return true;
        }

        /// <summary>
        /// Handle MouseUp events ran when the command is running, and returns whether the event should be rerouted to the OpenGLDesigner or not
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            mousePositionX = e.X;
            mousePositionY = e.Y;

            // The current step handles the click first, and its result is what this method returns
            // in every branch.
            bool retVal = currentStep.HandleMouseUp(e);

            if (e.Button == MouseButtons.Right) //user hit done at last vertex, so let them be done
            {
                if (drawingRoom == true)
                {
                    if (roomPoints == null)
                    {
                        Cancel();
                        return retVal;
                    }
                    // Right-click finishes only a polygon; in rectangle mode, or with fewer than
                    // three vertices, it cancels the command.
                    if (roomPoints.Count < 3 || roomType == roomTypes.rectangle)
                    {
                        Cancel();
                        return retVal;
                    }

                    // Drawing history ends here; from now on undo and redo act on placements.
                    HasRedoableSteps = false;
                    HasUndoableSteps = false;
                    roomUndonePoints = null;
                    //reset drawing preview
                    OGdesigner.PreviewStart();
                    OGdesigner.Draw();

                    //check to make sure point is not same as start point and if it is remove it
                    if (roomPoints[0] == roomPoints[roomPoints.Count - 1])
                    {
                        roomPoints.RemoveAt(roomPoints.Count - 1);
                    }
                    //set shape to close
                    roomPoints.Add(roomPoints[0]);

                    //create room
                    Room newRoom = designer.EntManager.CreateRoom(roomPoints.ToArray(), RoomName);
                    createdRoomEnts = new List<Entity>();
                    createdRoomEnts.Add(newRoom);
                    newRoom.Color = RoomLineColor;
                    newRoom.Style = roomLineStyle;

                    //show newly created room
                    OGdesigner.SceneAdd(new Entity[] { newRoom }, true);

                    //check if generating room names
                    selectedEntities.Clear();
                    // The new room and its labels are selected so the UpdatePatterns call below
                    // covers them.
                    selectedEntities.Add(newRoom);
                    if (designer.EntManager.RoomLabels.ShowRoomNames)
                    {
                        EntityChanges roomLabelChanges = designer.EntManager.RoomLabels.SyncLabels(null);
                        OGdesigner.SceneRemove(roomLabelChanges.CombinedRemovedModified);
                        OGdesigner.SceneAdd(roomLabelChanges.CombinedModifiedAdded, true);
                        foreach (var ent in roomLabelChanges.CombinedModifiedAdded)
                        {
                            selectedEntities.Add(ent);
                        }
                        // Only newly added labels join createdRoomEnts, which feeds the final
                        // after snapshot in Execute and Cancel.
                        createdRoomEnts.AddRange(roomLabelChanges.Added);
                    }
                    //check if generating sensor pattern
                    if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                    {
                        EntityChanges sensorPatterns = designer.EntManager.SensorPatternMgr.UpdatePatterns(selectedEntities);
                        OGdesigner.SceneRemove(sensorPatterns.CombinedRemovedModified);
                        OGdesigner.SceneAdd(sensorPatterns.CombinedModifiedAdded, true);
                    }

                    // roomArea is what lets selectedRoomType return a type, so it must be set
                    // before WaitForProductLoad.
                    roomArea = Project.Project.Instance.Units.ConvertToFeet(newRoom.Area);

                    //show sensor patterns so that trigger widths are clear
                    if (designer.EntManager.SensorPatternMgr.PatternsVisible == false)
                    {
                        designer.EntManager.SensorPatternMgr.PatternsVisible = true;
                        designer.EntManager.SensorPatternMgr.UseRings = true;
                        designer.EntManager.SensorPatternMgr.UseBeams = true;
                        EntityChanges patterns = OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products);
                        OGdesigner.SceneRemove(patterns.CombinedRemovedModified);
                        OGdesigner.SceneAdd(patterns.CombinedModifiedAdded, true);
                    }

                    OGdesigner.Draw();

                    //switch command to placing products, also switch to waiting for products
                    drawingRoom = false;
                    // Product placement starts only inside WaitForProductLoad, after any pending
                    // fetch completes.
                    WaitForProductLoad();
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to place Products in the room");
                    return retVal;
                }
                else if (placingProducts)
                {
                    // Right-click during placement accepts what has been placed so far, even if
                    // template nodes remain.
                    Execute();
                    return retVal;
                }
                // A right-click in any other state, including room selection, cancels the command.
                Cancel();
                return retVal;
            }
            else if (e.Button == MouseButtons.Left)
            {
                // The selection step put the picked entity in selectedEntities; anything that is
                // not a Room is discarded and the user picks again.
                if (selectingRoom && selectedEntities != null && selectedEntities.Count > 0)
                {
                    Entity ent = selectedEntities.First();
                    Room rm = ent as Room;
                    if (rm == null)
                    {
                        selectedEntities.Clear();
                        return retVal;
                    }
                    
                    alreadyExistingRoom = rm;
                    selectingRoom = false;

                    roomArea = Project.Project.Instance.Units.ConvertToFeet(alreadyExistingRoom.Area);
                    WaitForProductLoad();
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to place Products in the room");

                    //reset through step function
                    stepID = 2;
                    currentStep = basepoint;
                    currentStep.Begin();
                    return retVal;
                }
                else if (drawingRoom)
                {
                    // Polygon left-click: the vertex becomes a snap reference for later vertices,
                    // and the screen position is kept; StepCompleted records the vertex itself.
                    if (roomType == roomTypes.polygon)
                    {
                        if (currentPickPoint == null)
                        {
                            currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints);
                        }

                        basepoint.ReferencePoints.Add(currentPickPoint.Point);
                        PPbasepointScreenCoord = new Vector3(e.X, e.Y, 0);
                    }
                    else if (roomPoints != null)
                    {
                        // Rectangle mode finishes on the second recorded corner. Corners (0,0) and
                        // (10,5) become (0,0), (0,5), (10,5), (10,0), without repeating the first
                        // corner; two corners with equal X and Y cancel, since they span no area.
                        if (roomPoints.Count >= 2)
                        {
                            if (roomPoints[0].X == roomPoints[1].X && roomPoints[0].Y == roomPoints[1].Y)
                            {
                                Cancel();
                                return retVal;
                            }

                            HasRedoableSteps = false;
                            HasUndoableSteps = false;
                            roomUndonePoints = null;
                            //reset drawing preview
                            OGdesigner.PreviewStart();
                            OGdesigner.Draw();

                            //modify room to be a rectangle
                            Vector3 Point1 = new Vector3(roomPoints[0].X, roomPoints[1].Y, 0);
                            Vector3 Point3 = new Vector3(roomPoints[1].X, roomPoints[0].Y, 0);
                            roomPoints = new List<Vector3>() { roomPoints[0], Point1, roomPoints[1], Point3 };

                            //create room
                            Room newRoom = designer.EntManager.CreateRoom(roomPoints.ToArray(), RoomName);
                            createdRoomEnts = new List<Entity>();
                            createdRoomEnts.Add(newRoom);
                            newRoom.Color = RoomLineColor;
                            newRoom.Style = roomLineStyle;

                            //show newly created room
                            OGdesigner.SceneAdd(new Entity[] { newRoom }, true);
                            //check if generating room names
                            selectedEntities.Clear();
                            selectedEntities.Add(newRoom);
                            if (designer.EntManager.RoomLabels.ShowRoomNames)
                            {
                                EntityChanges roomLabelChanges = designer.EntManager.RoomLabels.SyncLabels(null);
                                OGdesigner.SceneRemove(roomLabelChanges.CombinedRemovedModified);
                                OGdesigner.SceneAdd(roomLabelChanges.CombinedModifiedAdded, true);
                                foreach (var ent in roomLabelChanges.CombinedModifiedAdded)
                                {
                                    selectedEntities.Add(ent);
                                }
                                createdRoomEnts.AddRange(roomLabelChanges.Added);
                            }
                            //check if generating sensor pattern
                            if (designer.EntManager.SensorPatternMgr.SomePatternsVisible)
                            {
                                EntityChanges sensorPatterns = designer.EntManager.SensorPatternMgr.UpdatePatterns(selectedEntities);
                                OGdesigner.SceneRemove(sensorPatterns.CombinedRemovedModified);
                                OGdesigner.SceneAdd(sensorPatterns.CombinedModifiedAdded, true);
                            }

                            roomArea = Project.Project.Instance.Units.ConvertToFeet(newRoom.Area);
                            OGdesigner.Draw();

                            //switch command to placing products, also switch to waiting for products
                            drawingRoom = false;
                            WaitForProductLoad();
                            RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to place Products in the room");
                            return retVal;
                        }
                        else //store the point in case the user wants to undo it, or redo this button
                        {
                            if (currentPickPoint == null)
                            {
                                currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints);
                            }

                            basepoint.ReferencePoints.Add(currentPickPoint.Point);
                            PPbasepointScreenCoord = new Vector3(e.X, e.Y, 0);
                        }
                    }
                }
                else if (placingProducts)
                {
                    // With DoOrient on, placing takes two clicks: this first one fixes the
                    // location, which UpdatePreviewInsert stores in PPselectedInsertBasepoint, and
                    // the next one sets the angle and places the product.
                    if (isOrienting == false && DoOrient)
                    {
                        isOrienting = true;
                        //clear all reference points for future placements
                        basepoint.ReferencePoints.Clear();
                        ClearRedoInfo();
                    }
                    else
                    {
                        // The preview insert is built by CreatePPpreviewEnts; without it there is
                        // no product symbol to place.
                        if (PPpreviewProductInsert == null)
                        {
                            cancelNotification = "An error has occured, smart connect command has been canceled.";
                            Cancel();
                            return retVal;
                        }

                        List<ConnectionNode> wireNodes = new List<ConnectionNode>();
                        List<Entity> wireEntities = new List<Entity>();
                        (List<ConnectionNode>, List<Entity>) connData = (null, null);
                        //connect wire
                        if (previousInserts != null && previousInserts.Count > 0 && currentWire != null)
                        {
                            List<DrawingEntity> lastIn = new List<DrawingEntity>() { new DrawingEntity(designer.DesignerID, previousInserts[previousInserts.Count-1]) };
                            connData = Project.Project.Instance.Connections.GetRunInformation(lastIn, currentWire.ID, designer.DesignerID);
                            wireEntities.AddRange(connData.Item2);
                            wireNodes.AddRange(connData.Item1);
                        }

                        //create undo about to happen
                        var curBefore = base.undoRedo.CreateUndo(wireEntities);
                        curBefore.AddNodes(wireNodes);

                        //prepre before command entities - making sure to not repeat entities already discovered
                        if (beforeCommandEntities.Count <= 0)
                        {
                            beforeCommandEntities.Add(new List<Entity>());
                        }
                        else
                        {
                            beforeCommandEntities.Add(new List<Entity>(beforeCommandEntities[beforeCommandEntities.Count - 1]));
                        }
                        foreach (var ent in curBefore.Ents)
                        {
                            bool foundEntityBefore = false;
                            foreach(var e2 in beforeCommandEntities[beforeCommandEntities.Count - 1])
                            {
                                if (ent.ID == e2.ID)
                                {
                                    foundEntityBefore = true;
                                }
                            }
                            if (foundEntityBefore == false)
                            {
                                //check if its from a previous redo that has no undone
                                if (afterCommandEntities.Count > 0)
                                {
                                    foreach (var e2 in afterCommandEntities[afterCommandEntities.Count - 1])
                                    {
                                        if (ent.ID == e2.ID)
                                        {
                                            foundEntityBefore = true;
                                        }
                                    }
                                }
                                //finally add entity
                                if (foundEntityBefore == false)
                                {
                                    beforeCommandEntities[beforeCommandEntities.Count - 1].Add(ent);
                                }
                            }

                        }

                        if (beforeCommandNodes.Count <= 0)
                        {
                            beforeCommandNodes.Add(new List<ConnectionNode>());
                        }
                        else
                        {
                            beforeCommandNodes.Add(new List<ConnectionNode>(beforeCommandNodes[beforeCommandNodes.Count - 1]));
                        }
                        if (curBefore.Nodes != null)
                        {
                            foreach (var node in curBefore.Nodes)
                            {
                                bool foundNodeBefore = false;
                                foreach (var n in beforeCommandNodes[beforeCommandNodes.Count - 1])
                                {
                                    if (node.ID == n.ID)
                                    {
                                        foundNodeBefore = true;
                                    }
                                }
                                if (foundNodeBefore == false)
                                {
                                    //check if its from a previous redo that has no undone
                                    if (afterCommandNodes.Count > 0)
                                    {
                                        foreach (var n in afterCommandNodes[afterCommandNodes.Count - 1])
                                        {
                                            if (node.ID == n.ID)
                                            {
                                                foundNodeBefore = true;
                                            }
                                        }
                                    }
                                    //finally add entity
                                    if (foundNodeBefore == false)
                                    {
                                        beforeCommandNodes[beforeCommandNodes.Count - 1].Add(node);
                                    }
                                }
                            }
                        }

                        //save block def count for making sure not to double add it
                        int blockCntBefore = designer.EntManager.GetProductSymbols().Count();

                        //place product
                        Vector3 point = basepoint.Location;
                        // When orienting, the location fixed by the first click is used instead of
                        // the basepoint of this second click.
                        if (isOrienting)
                        {
                            point = PPselectedInsertBasepoint;
                        }
                        ProductInsert newInsert = designer.EntManager.AddProductLocation(new Vector3(point.X, point.Y, MountingHeight), currentProduct, Orientation);
                        List<Entity> insertEnts = new List<Entity>() { newInsert };
                        BlockDefinition blockDef = null;

                        //pretty situational, but this prevents issues like the wiring not working due to the symbol not being created yet
                        previousInserts.Add(newInsert);

                        //add block def if needed
                        if (blockCntBefore != designer.EntManager.GetProductSymbols().Count())
                        {
                            blockDef = newInsert.BlockReference;
                            insertEnts.Add(blockDef);
                        }

                        //set product tag
                        if (currentProduct.IsBridge())
                        {
                            newInsert.Name = Project.Project.Instance.ProductSchedule.GetNextBridgeTag();
                            if (designer.EntManager.ShowProductTags)
                            {
                                newInsert.refreshSymbol = true;
                                designer.EntManager.CheckProductsForRefreshFlag();
                            }
                        }
                        else if (currentProduct.IsGateway())
                        {
                            newInsert.Name = Project.Project.Instance.ProductSchedule.GetNextGatewayTag();
                            if (designer.EntManager.ShowProductTags)
                            {
                                newInsert.refreshSymbol = true;
                                designer.EntManager.CheckProductsForRefreshFlag();
                            }
                        }
                        else if (currentProduct.IsRadio())
                        {
                            newInsert.Name = Project.Project.Instance.ProductSchedule.GetNexRadioTag();
                            if (designer.EntManager.ShowProductTags)
                            {
                                newInsert.refreshSymbol = true;
                                designer.EntManager.CheckProductsForRefreshFlag();
                            }
                        }

                        //update patterns
                        EntityChanges patterns = designer.EntManager.SensorPatternMgr.UpdatePatterns(insertEnts);
                        // Pattern entities added for the new insert travel with it into the scene
                        // and the undo data, and removed ones are dropped from that list.
                        foreach (var ent in patterns.Added)
                        {
                            insertEnts.Add(ent);
                        }
                        foreach (var ent in patterns.Removed)
                        {
                            insertEnts.Remove(ent);
                        }

                        //remove drawn wire preview, now that the wire is real
                        if (previewWireID > 0)
                        {
                            OGdesigner.PreviewDelete(previewWireID);
                            previewWireID = -1;
                        }

                        //connect wire
                        List<Entity> lineEnts = null;
                        bool connectionFail = false;
                        // previousInserts already contains newInsert, so Count - 2 is the insert
                        // placed before it; the first product placed therefore gets no wire.
                        if (previousInserts != null && previousInserts.Count > 1 && currentWire != null)
                        {
                            lineEnts = ConnectInserts(newInsert, previousInserts[previousInserts.Count - 2], ref connectionFail);
                            if (connectionFail)
                            {
                                //big issue, fail out
                                lineEnts = null;
                                cancelNotification = "Unable to connect products, smart room command canceled.";
                            }
                        }

                        //update openGL scene
                        if (connectionFail == false)
                        {
                            OGdesigner.SceneAdd(insertEnts, true);

                            if (lineEnts != null)
                            {
                                OGdesigner.SceneAdd(lineEnts, true);
                            }
                        }

                        //update undo info - ordering of functions is important here
                        List<Entity> totalWireEntCombined = new List<Entity>(insertEnts);
                        // The after snapshot covers the new insert, its block and patterns, the
                        // whole wire run now reachable from it and the new wire with its labels,
                        // each entity once.
                        if (currentWire != null)
                        {
                            List<DrawingEntity> lastIn = new List<DrawingEntity>() { new DrawingEntity(designer.DesignerID, newInsert) };
                            connData = Project.Project.Instance.Connections.GetRunInformation(lastIn, currentWire.ID, designer.DesignerID);
                            foreach (var ent in connData.Item2)
                            {
                                if (totalWireEntCombined.Contains(ent) == false)
                                {
                                    totalWireEntCombined.Add(ent);
                                }
                            }
                        }

                        if (lineEnts != null)
                        {
                            foreach (var ent in lineEnts)
                            {
                                if (totalWireEntCombined.Contains(ent) == false)
                                {
                                    totalWireEntCombined.Add(ent);
                                }
                            }
                        }

                        var curAfter = base.undoRedo.CreateRedo(totalWireEntCombined);
                        curAfter.AddNodes(connData.Item1);

                        //prepre after command entities - making sure to not repeat entities already discovered
                        if (afterCommandEntities.Count <= 0)
                        {
                            afterCommandEntities.Add(new List<Entity>());
                        }
                        else
                        {
                            afterCommandEntities.Add(new List<Entity>(afterCommandEntities[afterCommandEntities.Count - 1]));
                        }
                        foreach (var ent in curAfter.Ents)
                        {
                            //since we're making an iterated undo we need to remove wires if there are any that are a part of two different smart room inserts
                            if (afterCommandEntities.Count > 1)
                            {
                                foreach (var e2 in afterCommandEntities[afterCommandEntities.Count - 2])
                                {
                                    if (ent.ID == e2.ID)
                                    {
                                        afterCommandEntities[afterCommandEntities.Count - 1].Remove(e2);
                                    }
                                }
                            }
                            //then add entity
                            afterCommandEntities[afterCommandEntities.Count - 1].Add(ent);
                        }

                        if (afterCommandNodes.Count <= 0)
                        {
                            afterCommandNodes.Add(new List<ConnectionNode>());
                        }
                        else
                        {
                            afterCommandNodes.Add(new List<ConnectionNode>(afterCommandNodes[afterCommandNodes.Count - 1]));
                        }
                        if (curAfter.Nodes != null)
                        {
                            foreach (var node in curAfter.Nodes)
                            {
                                if (afterCommandNodes.Count > 1)
                                {
                                    foreach (var n in afterCommandNodes[afterCommandNodes.Count - 2])
                                    {
                                        if (node.ID == n.ID)
                                        {
                                            afterCommandNodes[afterCommandNodes.Count - 1].Remove(n);
                                        }
                                    }
                                }
                                afterCommandNodes[afterCommandNodes.Count - 1].Add(node);
                            }
                        }

                        // CreateUndoItem pushes this placement as its own undo item, and a new
                        // placement discards anything that could have been redone.
                        CreateUndoItem();
                        ClearRedoInfo();
                        HasUndoableSteps = true;

                        //prep for next product
                        currentNodeIndex++;
                        if (connectionFail)
                        {
                            Cancel();
                            return retVal;
                        }
                        //grab new scheduled product if it was custom setup by smart room, do this before changing anything else
                        if (currentProduct != null)
                        {
                            // Mounting height follows the next product's own default.
                            mountingHeight = currentProduct.CalcMountingHeight();
                        }
                        isOrienting = false;
                        if (DoOrient)
                        {
                            orientation = 0;
                        }
                        UpdatePPNotificationBar();
                        if (designer.ToolBoxPanel != null)
                        {
                            designer.UI.RaiseDesignerPropsChanged(designer);
                        }
                        //check if all finished
                        if (currentProduct == null)
                        {
                            Execute();
                            return retVal;
                        }
                        else
                        {
                            //update product preview
                            UpdatePlacingProductsPreview();
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Handle KeyDown events ran when the command is running, and returns whether the event should be rerouted to the OpenGLDesigner or not
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleKeyDown(KeyEventArgs e)
        {
            // Control is only tracked here; its action happens on key-up, so a Control press that
            // was part of an undo or redo can be told apart from a lone press.
            if (e.KeyCode == Keys.ControlKey)
            {
                ctrlKeyDown = true;
            }
            else if(e.KeyCode == Keys.Space)//spin bend wire left or right
            {
                if (placingProducts)
                {
                    // Flips the side toward which the preview wire bows; only the preview is
                    // moved, not rebuilt.
                    wireDirection = !wireDirection;
                    UpdatePlacingProductsPreview(false);
                }
            }
            return base.HandleKeyDown(e);
        }


        /// <summary>
        /// Handle KeyUp events ran when the command is running, and returns whether the event should be rerouted to the OpenGLDesigner or not
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
            {
                // A lone Control press toggles DoOrient during placement and refreshes the
                // property panel; after an undo or redo with Control held, the flag is only reset.
                if (ZRKeyPressed == false)
                {
                    //toggle orientation
                    if (placingProducts)
                    {
                        DoOrient = !DoOrient;
                        designer.PropertyPanel.SetCommandProperties(this);
                    }
                }
                else
                {
                    ZRKeyPressed = false;
                }

                ctrlKeyDown = false;
            }
            if (placingProducts && isOrienting == false)
            {
                // Rotation keys snap to the multiple of 90 at or below the current angle and step
                // 90 from it: at 135, [ or Left gives 180 and ] or Right gives 0; at 0, ] gives
                // -90, which the setter stores as 270.
                if (e.KeyCode == Keys.OemOpenBrackets || e.KeyCode == Keys.Left)
                {
                    //rotate ccw
                    int nearestOrtho = NearestOrtho(Orientation);
                    Orientation = nearestOrtho + 90;
                    UpdatePreviewInsert(isOrienting ? basepoint.Location : PPlastPreviewInsertPoint);
                    PPbasepointScreenCoord = new Vector3(mousePositionX, mousePositionY, 0);
                    designer.PropertyPanel.SetCommandProperties(this);
                }
                else if (e.KeyCode == Keys.OemCloseBrackets || e.KeyCode == Keys.Right)
                {
                    //rotate cw
                    int nearestOrtho = NearestOrtho(Orientation);
                    Orientation = nearestOrtho - 90;
                    UpdatePreviewInsert(isOrienting ? basepoint.Location : PPlastPreviewInsertPoint);
                    PPbasepointScreenCoord = new Vector3(mousePositionX, mousePositionY, 0);
                    designer.PropertyPanel.SetCommandProperties(this);
                }

                // The status text is rewritten on every key-up during placement, not only after
                // rotation keys.
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to select orientation: " + Orientation.ToString() + " or right-click to use current orientation");
            }
            return base.HandleKeyUp(e);
        }

        /// <summary>
        /// Stop the commnand
        /// </summary>
        public override void Cancel()
        {
            // Ends the command from any state: clears previews and selection, shows
            // cancelNotification if set, handles a drawn room in the block below, restores the
            // backed-up undo history, and removes placeholder products unless they are still
            // loading.
            commandFinished = true;
            designer.UI.ShowUIBusy(false);
            designer.UseWaitCursor = false;
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            designer.UI.CancelNotifications();
            if (string.IsNullOrWhiteSpace(cancelNotification) == false)
            {
                designer.UI.ShowNotificationBar(cancelNotification, AppUIController.NotificationType.WARNING, AppUIController.StandardNotificationTime, true);
            }

            // When the command drew a room, what it drew or placed is rolled back: the changes are
            // recorded as one undo item, and the drawing is then put back to the before snapshots.
            if (createdRoomEnts != null)
            {
                // Empty snapshots are added so the code below always finds a last entry to read.
                if (beforeCommandEntities.Count <= 0)
                {
                    beforeCommandEntities.Add(new List<Entity>());
                }
                if (afterCommandEntities.Count <= 0)
                {
                    afterCommandEntities.Add(new List<Entity>());
                }

                List<Entity> curBeforeEnts = null;
                if (beforeCommandEntities.Count > 0)
                {
                    curBeforeEnts = beforeCommandEntities[beforeCommandEntities.Count - 1];
                }
                else
                {
                    curBeforeEnts = new List<Entity>();
                }
                List<ConnectionNode> curBeforeNodes = null;
                if (beforeCommandNodes.Count > 0)
                {
                    curBeforeNodes = beforeCommandNodes[beforeCommandNodes.Count - 1];
                }
                else
                {
                    curBeforeNodes = new List<ConnectionNode>();
                }

                //save canceled (but possibly changed) changes to undo stack
                var curBefore = base.undoRedo.CreateUndo(curBeforeEnts);
                curBefore.AddNodes(curBeforeNodes);

                List<Entity> curAfterEnts = null;
                if (afterCommandEntities.Count > 0)
                {
                    curAfterEnts = afterCommandEntities[afterCommandEntities.Count - 1];
                }
                else
                {
                    curAfterEnts = new List<Entity>();
                }
                List<ConnectionNode> curAfterNodes = null;
                if (afterCommandNodes.Count > 0)
                {
                    curAfterNodes = afterCommandNodes[afterCommandNodes.Count - 1];
                }
                else
                {
                    curAfterNodes = new List<ConnectionNode>();
                }

                // The created room and its labels join the after state passed to CreateRedo.
                curAfterEnts.AddRange(createdRoomEnts);

                var curAfter = base.undoRedo.CreateRedo(curAfterEnts);
                curAfter.AddNodes(curAfterNodes);

                CreateUndoItem();

                designer.ApplyMemento(curBefore, curAfter);
                base.undoRedo.ForgetBefore();
                base.undoRedo.ForgetAfter();
            }
            // Restoring the backups drops the per-placement items and the item pushed above, so the
            // history is left as it was before the command.
            OGdesigner.UndoRedo.RestoreUndoBackup(designer.DesignerID, originalUndoList);
            OGdesigner.UndoRedo.RestoreRedoBackup(designer.DesignerID, originalRedoList);
            // While products are still loading, the placeholders are left alone;
            // WaitForProductLoad sees commandFinished and removes them after its await.
            if (awaitingProducts == false)
            {
                if (newProductCatalogs != null && cntrlProducts != null)
                {
                    //remove products that were added during this command that ended up not being used
                    foreach (var nameEntry in newProductCatalogs)
                    {
                        if (nameEntry == null)
                        { continue; }
                        string trimName = nameEntry.ToLower().Trim();
                        // For each leftover catalog, the first product with a matching catalog,
                        // ignoring case and surrounding spaces, is removed from the schedule.
                        foreach (var product in cntrlProducts)
                        {
                            if (product != null)
                            {

                                if (product.Catalog != null && product.Catalog.ToLower().Trim() == trimName)
                                {
                                    Project.Project.Instance.ProductSchedule.RemoveProductFromSchedule(product);
                                    break;
                                }
                            }
                        }
                    }
                }
                if (designer.ToolBoxPanel != null)
                {
                    designer.UI.RaiseDesignerPropsChanged(designer);
                }
            }
            // ClearVariables keeps cntrlProducts while products are still loading, because
            // WaitForProductLoad still reads it.
            ClearVariables();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.STOP, StatusBarName + " - Command Canceled");

            selectedEntities.Clear();
            OGdesigner.Draw();
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        public override bool Execute()
        {
            // Finishes the command: the per-placement history is replaced by one undo item from
            // the last before snapshot to the last after snapshot, and the room is given an SOO
            // configuration from RoomSOOGeneration.
            commandFinished = true;
            designer.UI.ShowUIBusy(false);
            designer.UseWaitCursor = false;
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            designer.UI.CancelNotifications();

            // Restoring the backups first drops every undo item pushed during placement, so the
            // item created below is the only history entry for the command.
            OGdesigner.UndoRedo.RestoreUndoBackup(designer.DesignerID, originalUndoList);
            OGdesigner.UndoRedo.RestoreRedoBackup(designer.DesignerID, originalRedoList);
            List<Entity> curBeforeEnts = null;
            if (beforeCommandEntities.Count > 0)
            {
                curBeforeEnts = beforeCommandEntities[beforeCommandEntities.Count - 1];
            }
            else
            {
                curBeforeEnts = new List<Entity>();
            }
            List<ConnectionNode> curBeforeNodes = null;
            if (beforeCommandNodes.Count > 0)
            {
                curBeforeNodes = beforeCommandNodes[beforeCommandNodes.Count - 1];
            }
            else
            {
                curBeforeNodes = new List<ConnectionNode>();
            }

            //create just one undo history that encompases all events
            base.undoRedo.CreateUndo(curBeforeEnts).AddNodes(curBeforeNodes);

            //applying an APPLY to the room
            int newRoomCnt = 0;
            Room tempRoom = null;
            // The target room is the existing room, or else the Room inside createdRoomEnts.
            if (alreadyExistingRoom != null)
            {
                tempRoom = alreadyExistingRoom;
            }
            else
            {
                foreach (var ent in createdRoomEnts)
                {
                    if (ent is Room)
                    {
                        tempRoom = ent as Room;
                        break;
                    }
                }
            }
            if (tempRoom != null)
            {
                var soochng = Project.RoomSOOGeneration.GenerateRoomSOOConfig(designer.DesignerID, tempRoom.ID, Project.Project.Instance.SOO2Manager, true, ref newRoomCnt, true);
                // A blank generated configuration is deleted; otherwise a configuration
                // SOO2Manager does not hold yet is added and named after the selected room type,
                // and the room is assigned to the configuration in either case.
                if (Project.Project.Instance.SOO2Manager.IsBlankConfiguration(soochng))
                {
                    soochng.DeleteConfiguration();
                }
                else
                {
                    if (!Project.Project.Instance.SOO2Manager.HasConfiguration(soochng))
                    {
                        Project.Project.Instance.SOO2Manager.AddConfiguration(soochng);
                        if (soochng.RenameConfiguration(selectedRoomType.RoomType) == false)
                        {
                            // If the room type name is taken, numbered names are tried from 1
                            // upward: with Office and Office (1) taken, the configuration becomes
                            // Office (2).
                            for (newRoomCnt = 1; soochng.RenameConfiguration(selectedRoomType.RoomType + " (" + newRoomCnt + ")") == false; newRoomCnt++)
                            {

                            }
                        }
                    }
                    Project.Project.Instance.SOO2Manager.AssignRoomToConfiguration(soochng, tempRoom, designer.DesignerID);
                }
            }

            //add after info to history
            List<Entity> curAfterEnts = null;
            if (afterCommandEntities.Count > 0)
            {
                curAfterEnts = afterCommandEntities[afterCommandEntities.Count - 1];
            }
            else
            {
                curAfterEnts = new List<Entity>();
            }
            List<ConnectionNode> curAfterNodes = null;
            if (afterCommandNodes.Count > 0)
            {
                curAfterNodes = afterCommandNodes[afterCommandNodes.Count - 1];
            }
            else
            {
                curAfterNodes = new List<ConnectionNode>();
            }

            // createdRoomEnts is null when an existing room was used.
            if (createdRoomEnts != null)
            {
                curAfterEnts.AddRange(createdRoomEnts);
            }

            base.undoRedo.CreateRedo(curAfterEnts).AddNodes(curAfterNodes);

            CreateUndoItem();

            ClearVariables();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.STOP, StatusBarName + " - Command Finished");

            selectedEntities.Clear();
            OGdesigner.Draw();
            return true;
        }

        /// <summary>
        /// The RepeatStep wraps basepoint with the target "GetBasepoint"; Start may insert
        /// selection steps ahead of both, and WaitForProductLoad later swaps their hints for
        /// placement text. Virtual, so a derived command can define other steps.
        /// </summary>
        protected virtual void DefineSteps()
        {
            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click first vertex of Room", "GetBasepoint");

            repeat = new RepeatStep(basepoint, this, BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click next vertex or right-click to continue", "GetBasepoint", 1);
            
            steps = new List<BaseDesigner.Commands.OperationStep> { basepoint, repeat };
        }

        /// <summary>
        /// Clear all information that in only used in the case of a redo, such as after this step the user will not be able to redo the previous step
        /// </summary>
        public void ClearRedoInfo()
        {
            // Called whenever new input is recorded (a vertex, a location click or a placement),
            // because redo data describes a branch that no longer follows from the current state.
            HasRedoableSteps = false;
            redoInserts = new List<ProductInsert>();
            beforeCommandEntitiesRedo = new List<List<Entity>>();
            beforeCommandNodesRedo = new List<List<ConnectionNode>>();
            afterCommandEntitiesRedo = new List<List<Entity>>();
            afterCommandNodesRedo = new List<List<ConnectionNode>>();
        }

        /// <summary>
        /// Truncates to an int, then to a multiple of 90 toward zero: 135.7 gives 90, 270 gives
        /// 270, -45 gives 0; since Orientation stays in [0, 360), the result is the multiple of 90
        /// at or below it.
        /// </summary>
        private int NearestOrtho(double Orientation)
        {
            return (((int)Orientation / 90) * 90);
        }

        /// <summary>
        /// Redraws the outline while drawing: re-picks the snapped cursor, shows it, previews the
        /// polygon or rectangle and puts the displacement in the status bar.
        /// </summary>
        private void UpdateDrawingRoomPreview()
        {
            //update drawing preview
            OGdesigner.PreviewStart();

            //make user continue using pickpoint function
            currentPickPoint = OGdesigner.PickGetPointData(mousePositionX, mousePositionY, basepoint.ReferencePoints);

            //update values
            PickPointDisplay(currentPickPoint);

            //build poly
            if (roomType == roomTypes.polygon)
            {
                if (roomPoints.Count > 0)
                {
                    Vector3 diff = currentPickPoint.Point - roomPoints[0];

                    List<Vector3> tempVectors = new List<Vector3>();
                    tempVectors.AddRange(roomPoints);

                    // The cursor is not added as a vertex when it sits on the first or last
                    // vertex, which keeps zero-length segments out of the preview; the outline is
                    // still closed back to the first vertex.
                    bool updatePreview = true;
                    if (diff.X == 0 && diff.Y == 0)
                    {
                        updatePreview = false;
                    }

                    // The status shows displacement from the last vertex: last (2,2) and cursor
                    // (5,6) give 3 and 4, formatted with three decimals.
                    diff = currentPickPoint.Point - roomPoints[roomPoints.Count - 1];
                    if (diff.X == 0 && diff.Y == 0)
                    {
                        updatePreview = false;
                    }

                    if (updatePreview)
                    {
                        if (tempVectors[tempVectors.Count - 1] == currentPickPoint.Point)
                        {
                            tempVectors.RemoveAt(tempVectors.Count - 1);
                        }
                        tempVectors.Add(currentPickPoint.Point);
                    }

                    if (tempVectors[tempVectors.Count - 1] == roomPoints[0])
                    {
                        tempVectors.RemoveAt(tempVectors.Count - 1);
                    }
                    tempVectors.Add(roomPoints[0]);

                    Polyline tempPoly = new Polyline(OGdesigner.PreviewId(), tempVectors.ToArray()) { Color = previewColor, Style = roomLineStyle };
                    OGdesigner.PreviewAdd(tempPoly);

                    //update notificationbar
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to select vertex or right-click to continue - Displacement: " + diff.X.ToString("N3") + ", " + diff.Y.ToString("N3"));
                }
            }
            //build rect
            else
            {
                if (roomPoints.Count > 0)
                {
                    // Rectangle displacement is measured from the first corner, and nothing is
                    // drawn or reported while the cursor sits on it.
                    Vector3 diff = currentPickPoint.Point - roomPoints[0];
                    if (diff.X != 0 || diff.Y != 0)
                    {
                        var Point1 = new Vector3(currentPickPoint.Point.X, roomPoints[0].Y, 0);
                        var Point3 = new Vector3(roomPoints[0].X, currentPickPoint.Point.Y, 0);
                        var rectangle = new List<Vector3>();
                        if (diff.X == 0 || diff.Y == 0)
                        {
                            rectangle.AddRange(new[]
                           {
                                currentPickPoint.Point,roomPoints[0]
                            });
                        }
                        else
                        {
                            rectangle.AddRange(new[]
                            {
                                currentPickPoint.Point, Point1, roomPoints[0], Point3, currentPickPoint.Point
                            });
                        }
                        Polyline tempPoly = new Polyline(OGdesigner.PreviewId(), rectangle.ToArray()) { Color = previewColor, Style = roomLineStyle };
                        OGdesigner.PreviewAdd(tempPoly);

                        //update notificationbar
                        RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to select vertex or right-click to continue - Displacement: " + diff.X.ToString("N3") + ", " + diff.Y.ToString("N3"));
                    }
                }
            }

            OGdesigner.Draw();
        }

        /// <summary>
        /// Redraws the placement preview on mouse moves and after changes to product, label or
        /// options. true rebuilds the product block and snap points; false only moves the existing
        /// preview, follows the cursor angle while orienting and redraws the wire from the last
        /// placed product.
        /// </summary>
        private void UpdatePlacingProductsPreview(bool remakePreviewEnts = true)
        {
            //update drawing preview
            OGdesigner.PreviewStartFrame();

            //starting with creating needed entities for preview
            if (PPpreviewEnts == null|| remakePreviewEnts)
            {
                // Clearing PPblockDef makes CreatePPpreviewEnts regenerate the block, which also
                // clears PPbaseBlock so the display block below is rebuilt.
                PPblockDef = null;
                CreatePPpreviewEnts();
                NearybyProducts(basepoint.Location);
            }
            
            //convert preview ents into display ents
            if (PPpreviewEnts != null && PPbaseBlock == null)
            {
                List<Display.Entities.Entity> dispEnts = new List<Display.Entities.Entity>();
                for (int i = 0; i < PPpreviewEnts.Count; i++)
                {
                    dispEnts.AddRange(EntityConvert.toDispEntity(PPpreviewEnts[i], PPpreviewEnts[i].Color, OGdesigner.showAttributePoints));
                }
                PPbaseBlock = new Display.Entities.Block(OGdesigner.PreviewId(), dispEnts);
                OGdesigner.PreviewAdd(PPbaseBlock);
            }

            //make user continue using pickpoint function
            if (isOrienting)
            {
                // While orienting, the only snap target is the fixed location, so nearby products
                // no longer pull the cursor.
                currentPickPoint = OGdesigner.PickGetPointData(mousePositionX, mousePositionY, new List<Vector3>() { basepoint.Location });
            }
            else
            {
                currentPickPoint = OGdesigner.PickGetPointData(mousePositionX, mousePositionY, basepoint.ReferencePoints);
            }

            //update displayed position
            PickPointDisplay(currentPickPoint);

            if (isOrienting)
            {
                // The angle follows the cursor only once it is more than 10 pixels from where the
                // location was clicked; closer than that, the previous angle stays.
                if (Vector3.Distance(PPbasepointScreenCoord, new Vector3(mousePositionX, mousePositionY, 0)) > 10)
                {
                    Orientation = GetAngle(currentPickPoint.Point, basepoint.Location);
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.INPUT, StatusBarName + " - Left-click to select orientation: " + Orientation.ToString() + ", right-click to use current orientation" + " or use [ ] keys to rotate 90 degree increments");
                    
                    OGdesigner.PickPointAdd(new List<PickPointData>());  //force update control to stop flashing
                }
            }

            //update symbol on mousepointer
            UpdatePreviewInsert(currentPickPoint.Point);
            PPlastPreviewInsertPoint = currentPickPoint.Point;

            //update preview wire
            bool wirePreviewDrawn = false;
            // The preview wire runs from the last placed insert to the cursor, or to the fixed
            // location while orienting; with no previous insert or no wire for this node, an old
            // preview wire is deleted below.
            if (previousInserts != null && previousInserts.Count > 0 && currentWire != null)
            {
                Vector3 wireEndPoint = currentPickPoint.Point;
                if (isOrienting)
                {
                    wireEndPoint = PPselectedInsertBasepoint;
                }
                Polyline curWireProperties = currentWire.GetWireLineStyle();
                CustomSpline entSpline = new CustomSpline(previousInserts[previousInserts.Count-1].Basepoint, wireEndPoint, new List<Vector3>());
                Spline wire = CreateWire(entSpline, previewColor, curWireProperties.Style, true);
                wirePreviewDrawn = true;
                if (previewWireID > 0)
                {
                    OGdesigner.PreviewDelete(previewWireID);
                    previewWireID = -1;
                }
                if (wire != null)
                {
                    previewWireID = wire.ID;
                    OGdesigner.PreviewAdd(wire);
                }
            }
            if (wirePreviewDrawn == false && previewWireID > 0) //wasn't drawn AND previously was drawn
            {
                OGdesigner.PreviewDelete(previewWireID);
                previewWireID = -1;
            }

            OGdesigner.Draw();
        }

        /// <summary>
        /// Creates a wire based on the inputed vectors and returns it, or null if a wire is unable to be created
        /// </summary>
        /// <param name="cs"></param>
        /// <param name="wireColor"></param>
        /// <param name="wireStyle"></param>
        /// <param name="isPreview"></param>
        /// <returns></returns>
        private Spline CreateWire(CustomSpline cs, Color wireColor, LineStyle wireStyle, bool isPreview)
        {
            // With at most one hint, the wire curves through control points made by shrinking the
            // straight start–end segment to 75% about its midpoint and shifting it sideways.
            // Example: start (0,0), end (8,0) give direction (1,0), side vector (0,1), shrunk
            // segment (1,0)–(7,0) and, with curveHeight 3, control points (1,3), (7,3); with
            // wireDirection set they become (1,-3), (7,-3).
            if (cs.hints.Count <= 1) //line or bezier curve
            {
                //get direction from start to end point
                Vector3 direction = cs.end.Basepoint - cs.start.Basepoint;
                if (direction != new Vector3(0, 0, 0))
                {
                    // Z is dropped so only plan distance counts; ends that differ only in Z give
                    // distance 0, and the method returns null.
                    direction.Z = 0;
                    double distance = direction.Magnitude;
                    if (distance > 0)
                    {
                        //normalize
                        direction.Normalize();

                        //define vector that is orthogonal to both startpoints, normalized
                        Vector3 towards_curve = new Vector3(-direction.Y, direction.X, 0);

                        //final goal is to get points then make a spline from p1 - dir + towardscurve - towardscurve - dir + p2
                        //so the vector towards_curve will form the curve then being lengthened to just past the products

                        //default hints are ((p1 - p2)/2) + dir + towardscurve, towardscurve + dir
                        //so the only time you'd like to add to the vectors curveheight is if the dynamicheight bool is selected

                        //Polyline will only be used to get distance of the connection
                        Polyline connection = new Polyline(-1, new Vector3[] { cs.start.Basepoint, cs.end.Basepoint });

                        //make sure all new points have 0 z coord
                        for (int i = 0; i < connection.Vertices.Length; i++)
                        {
                            connection.Vertices[i].Z = 0;
                        }
                        // scaleCenterPoint is the segment midpoint; a single hint on the other
                        // side of the line from the counter-clockwise normal flips the normal, so
                        // the wire bows toward the hint.
                        Vector3 scaleCenterPoint = connection.Vertices[0] + direction * distance / 2;
                        if (cs.hints.Count == 1)
                        {
                            Vector3 hintdir = cs.hints[0] - scaleCenterPoint;
                            hintdir.Z = 0;
                            if (hintdir.Magnitude > 0)
                            {
                                hintdir.Normalize();
                                if (Math.Acos(Vector3.DotProduct(hintdir, towards_curve)) * 180 / 3.14 > 90)
                                {
                                    towards_curve *= -1;//if hint is angled away from our general direction then we need to flip the curve around
                                }
                            }
                        }

                        //scale down connection by a quarter for the sake of bezier curve, scale towards the center
                        connection.Scale(scaleCenterPoint, 0.75, 0.75);

                        //move it in the towards_curve vector to make the curve
                        connection.Move(towards_curve * (dynamicHeight ? distance / 4 : curveHeight));
                        // Moving back by twice the offset puts the curve the same distance on the
                        // opposite side.
                        if (wireDirection)
                        {
                            connection.Move(-2 * towards_curve * (dynamicHeight ? distance / 4 : curveHeight));
                        }

                        //vertices of connection poly are our control points
                        return CreateSpline(isPreview, new Vector3[] { cs.start.Basepoint, cs.end.Basepoint }, connection.Vertices, wireColor, wireStyle);
                    }
                }
                else
                {
                    // Coincident ends still get a small loop: both control points sit 0.5 above
                    // the shared point in Y.
                    Vector3 height = new Vector3(0, 0.5, 0);
                    return CreateSpline(isPreview, new Vector3[] { cs.start.Basepoint, cs.end.Basepoint }, new Vector3[] { cs.start.Basepoint + height, cs.end.Basepoint + height }, wireColor, wireStyle);
                }
                return null;
            }
            else if (cs.hints.Count > 1) //complicated multipoint spline
            {
                // Two or more hints: start, hints and end become the knots of the spline, with Z
                // flattened.
                List<Vector3> allPoints = new List<Vector3>();
                allPoints.Add(cs.start.Basepoint);
                allPoints.AddRange(cs.hints);
                allPoints.Add(cs.end.Basepoint);

                var wire = CreateSpline(isPreview, allPoints.ToArray(), null, wireColor, wireStyle);
                for (int i = 0; i < wire.CombinedKnotsCps.Length; i++)
                {
                    wire.CombinedKnotsCps[i].Z = 0;
                }
                return wire;
            }
            return null;
        }

        /// <summary>
        /// This function creates a spline and sets it to the layer specified, and sets the color and linestyle specified
        /// </summary>
        /// <param name="preview"></param>
        /// <param name="v"></param>
        /// <param name="cps"></param>
        /// <param name="c"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        private Spline CreateSpline(bool preview, Vector3[] v, Vector3[] cps, Color? c = null, LineStyle? ls = null)
        {
            // Flattens knots and control points to Z 0 in place, so the caller's arrays change
            // too; preview splines are only constructed here with a preview ID, while real ones
            // come from EntManager.CreateSpline on wireLayerID. A missing color falls back to
            // black and a missing style to width 1.
            Spline spln = null;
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
                spln = new Spline(OGdesigner.PreviewId()) { Knots = v, Layer = this.wireLayerID };
            }
            else
            {
                spln = designer.EntManager.CreateSpline(v, c, ls, this.wireLayerID);
            }
            // Control points given by the caller replace whatever the spline was created with;
            // null keeps them.
            spln.ControlPoints = cps ?? spln.ControlPoints;
            spln.Color = c ?? Color.Black;
            spln.Style = ls ?? new LineStyle(1, default(LineStyle.openGLStyles));
            spln.CreateCombinedKnotsCps();
            return spln;
        }

        /// <summary>
        /// Shows the product symbol at location: the symbol geometry is added to the preview once
        /// as PPbaseBlock, and each call replaces only a block instance that places it with the
        /// current orientation and mounting height.
        /// </summary>
        private void UpdatePreviewInsert(Vector3 location)
        {
            //large preview stuff to work around the u32Bit vertex limitations
            if (previewEntities != null && PPblockDef != null && PPblockDef.Symbol != null && PPbaseBlock == null)
            {
                List<Display.Entities.Entity> dispEnts = new List<Display.Entities.Entity>();
                for (int i = 0; i < PPblockDef.Symbol.Length; i++)
                {
                    dispEnts.AddRange(EntityConvert.toDispEntity(PPblockDef.Symbol[i], PPblockDef.Symbol[i].Color, OGdesigner.showAttributePoints));
                }
                PPbaseBlock = new Display.Entities.Block(OGdesigner.PreviewId(), dispEnts);
                OGdesigner.PreviewAdd(PPbaseBlock);
            }
            if (PPbaseBlock != null)
            {
                if (PPblockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(PPblockInstanceId);
                }

                //create preview insert
                Vector3 point = new Vector3(location.X, location.Y, MountingHeight);
                // While orienting, the symbol stays at the fixed location, and that location is
                // recorded for the placement click.
                if (isOrienting)
                {
                    point = basepoint.Location;
                    PPselectedInsertBasepoint = basepoint.Location;
                }

                PPpreviewProductInsert.Orientation = Orientation; //necessary for rotating properly
                PPblockInstanceId = OGdesigner.PreviewId();
                var insert = new Display.Entities.BlockInstance(PPblockInstanceId, EntityConvert.toPlane(point, PPpreviewProductInsert.RotationMaxtrix), PPbaseBlock.AppId);
                OGdesigner.PreviewAdd(insert);
            }
            OGdesigner.Draw();

        }

        /// <summary>
        /// Angle in whole degrees from center to location, counter-clockwise from +X. Atan2 of
        /// center minus location points the other way, so 180 is added: location (10,0) around the
        /// origin gives 360, which the Orientation setter stores as 0, and location (0,10) gives
        /// 90.
        /// </summary>
        public override double GetAngle(Vector3 location, Vector3 center)
        { 
            Vector3 dir = center - location;
            return (int)(Math.Atan2(dir.Y, dir.X) * 180 / Math.PI + 180.0);
        }

        /// <summary>
        /// Replaces the snap reference points with the symbol centers of up to ten products near
        /// point. The radius is half the view extents clamped to 5..30 while the render window is
        /// live: extents 100 give 30, 40 give 20, 4 give 5; otherwise the last radius stays.
        /// </summary>
        private void NearybyProducts(Vector3 point)
        {
            if (OGdesigner.RenderWindow != null && !OGdesigner.IsDisposed)
            { 
                this.PPsnapUpdateRadius = Math.Min(Math.Max(5, 0.5 * OGdesigner.lastExtents), 30);
            }
            var prodsNear = designer.EntManager.FindProductsInRadius(point, PPsnapUpdateRadius, true);
            if (prodsNear.Length > 10)
            {//limit number of reference points drawn for processing
                prodsNear = prodsNear.Take(10).ToArray();
            }

            //doing this instead of just setting it will allow for the basepoint to match up properly with polylines
            basepoint.ReferencePoints.Clear();
            foreach(var prod in prodsNear)
            {
                basepoint.ReferencePoints.Add(prod.SymbolCenter(designer.EntManager.GetProductBlock(prod.ProductID)));
            }
        }

        /// <summary>
        /// This private function takes only PPpreviewProductInsert, currentProduct, mountingHeight and Orientation to produce a basic preview inteded as a starting point for a products symbol
        /// </summary>
        private void CreatePPpreviewEnts()
        {
            // Builds the preview for the current product: a block definition from
            // SensorPatternMgr, with or without its sensor pattern, and an insert at the origin
            // that carries a label attribute where labels apply. The list stays empty when there
            // is no product, and the command cancels if no block can be made.
            PPpreviewEnts = new List<Entity>();

            if (currentProduct != null)
            {
                //update label incase its changed
                productLabel = currentProduct.Label;
                designer.PropertyPanel.SetCommandProperties(this);

                //generate block if needed
                if (PPblockDef == null)
                {
                    bool disregardBlockDefSave = false;
                    PPbaseBlock = null;
                    ProductInsert prodIns1 = new ProductInsert(-1, currentProduct.ID, new Vector3(0, 0, MountingHeight), new BlockDefinition(-1));
                    BlockDefinition ppblockDef1 = designer.EntManager.SensorPatternMgr.GetBlock(currentProduct, prodIns1, out disregardBlockDefSave, ShowSensorPattern, false); //need Z value in preview position to properly orient and position symbol center, otherwise its rotated around 0,0 along xy plane
                    if (ppblockDef1 == null)
                    {
                        cancelNotification = "An error has occured while attempting to draw the preview, the smart connect command has been canceled.";
                        Cancel();
                        return;
                    }
                    if (ppblockDef1 != null)
                    {
                        ppblockDef1.Color = previewColor;
                        //if patterns are turned on then zero out z
                        if (ShowSensorPattern)
                        {
                            // A deep copy is flattened, leaving ppblockDef1 untouched; only
                            // polylines and unfilled arcs are moved to Z 0.
                            var patternSemiCopy = (BlockDefinition)ppblockDef1.DeepCopy();
                            foreach (var ent in patternSemiCopy.Symbol)
                            {
                                var pl = ent as Polyline;
                                if (pl != null)
                                {
                                    for (int i = 0; i < pl.Vertices.Length; i++)
                                    {
                                        pl.Vertices[i].Z = 0;
                                    }
                                }
                                else
                                {
                                    var arc = ent as Arc;
                                    if (arc != null && arc.Fill.hasFill == false)
                                    {
                                        arc.Basepoint = new Vector3(arc.Basepoint.X, arc.Basepoint.Y, 0);
                                    }
                                }
                            }
                            PPblockDef = patternSemiCopy;
                        }
                        else
                        {
                            PPblockDef = ppblockDef1;
                        }
                    }
                }

                //convert into display entities
                if (PPblockDef != null)
                {
                    // The preview insert uses a preview ID and PPblockDef; UpdatePreviewInsert
                    // later reads its rotation matrix after setting its Orientation.
                    ProductInsert prodIns = new ProductInsert(OGdesigner.PreviewId(), currentProduct.ID, new Vector3(), PPblockDef);
                    // Labels are added when labels are shown globally, for luminaires, or for
                    // symbol groups that are not DC hubs.
                    if (designer.EntManager.ShowProductLabels || currentProduct.Type == Information.Product.ObjectType.Luminaire || (currentProduct.IsSymbolGroup && currentProduct.IsDCHub() == false))
                    {
                        designer.EntManager.AddLabelAttribute(prodIns, currentProduct);
                        // The label shows ProductLabel, which the user may have edited in the
                        // property panel.
                        prodIns.Attributes["Label"].Value = ProductLabel;
                        prodIns.ResetLableLocation("Label", BlockAttribute.Position.Bottom, OGdesigner.EntManager.SensorPatternMgr.GetProductBlockForCenteringLabel(currentProduct.ID));
                    }
                    prodIns.Color = previewColor;
                    prodIns.Layer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.PRODUCT).ID;
                    PPpreviewEnts.Add(PPblockDef);
                    PPpreviewEnts.Add(prodIns);
                    PPpreviewProductInsert = prodIns;
                }
            }
        }

        /// <summary>
        /// Takes product inserts and tries to connect them together with a wire of the current wire type, the function returns the resulting entities or null if the connection failed, and sets connectionFailed to true on a connection error
        /// The wire is added straight to the entity manager rather than making a new preview enttity, so when undo and redo are used spline + its connections are both handled
        /// </summary>
        /// <param name="newInsert"></param>
        /// <param name="oldInsert"></param>
        /// <param name="connectionFailed"></param>
        /// <returns></returns>
        private List<Entity> ConnectInserts(ProductInsert newInsert, ProductInsert oldInsert, ref bool connectionFailed)
        {
            #region Error Checking
            // Each early return gives null without setting connectionFailed, which the caller
            // treats as placing the product without a wire.
            if (newInsert == null || oldInsert == null || currentWire == null)
            {
                return null;
            }

            Polyline wireLineStyle = currentWire.GetWireLineStyle();
            if (wireLineStyle == null)
            {
                return null;
            }
            #endregion
            List<Entity> ents = new List<Entity>();

            #region Create Spline instance
            CustomSpline newWire = new CustomSpline(oldInsert.Basepoint, newInsert.Basepoint, new List<Vector3> { });
            if (newWire == null)
            {
                return null;
            }
            #endregion

            #region Find Layer
            // The layer is chosen before the spline is made because DetermineWireLayer sets
            // wireLayerID, which CreateSpline assigns to the new wire; a true result means the
            // layer set changed, and the layers panel is refreshed below.
            bool isSpecLayer = DetermineWireLayer(currentWire, oldInsert.ProductID, newInsert.ProductID);
            #endregion

            #region Create spline
            Spline temp = CreateWire(newWire, wireLineStyle.Color, wireLineStyle.Style, false);
            if (temp == null)
            {
                return null;
            }
            #endregion

            #region Add Connection to wire manager
            // Only an exception from AddConnections2 counts as a failed connection.
            try
            {
                DrawingEntity de1 = new DrawingEntity(designer.DesignerID, oldInsert);
                DrawingEntity de2 = new DrawingEntity(designer.DesignerID, newInsert);

                Project.Project.Instance.Connections.AddConnections2(new DrawingEntity[] { de1, de2 }, new List<Spline>() { temp }, currentWire.ID, ref ents);
            }
            catch
            {
                connectionFailed = true;
                return null;
            }
            #endregion

            #region Wire Length Labels and Total Wire Length in Load Order
            EntityChanges wireLabelChanges = null;
            // Wire length labels around the two inserts and the new wire are resynchronised;
            // removed or modified labels leave the scene here, and the added or modified ones are
            // returned for the caller to add.
            if (designer.EntManager.WireLengthLabels.ShowWireLabels)
            {
                wireLabelChanges = designer.EntManager.WireLengthLabels.SyncLabels(new List<Entity>() { oldInsert, newInsert, temp });
                if (wireLabelChanges.HasChanges)
                {
                    OGdesigner.SceneRemove(wireLabelChanges.CombinedRemovedModified);
                }
            }
            #endregion

            #region Layers Form Updating
            //checks if the spec layer was used to update the layers form
            if (isSpecLayer)
            {
                ((IXRARIX.BaseDesigner.BaseDesigner)OGdesigner).LayersPanel.UpdateLayers(designer.EntManager.Layers);
            }
            #endregion
            List<Entity> retVal = new List<Entity>();
            if (wireLabelChanges != null)
            {
                retVal.AddRange(wireLabelChanges.CombinedModifiedAdded);
            }
            // The spline is added unless the label changes already listed it.
            if (retVal.Contains(temp) == false)
            {
                retVal.Add(temp);
            }
            return retVal;
        }

        /// <summary>
        /// Asks the layer manager for the connection layer of this wire type between the two
        /// products, stores its ID in wireLayerID for the next splines, and returns the hasChanges
        /// flag it reports.
        /// </summary>
        private bool DetermineWireLayer(Information.Product wireType, int prodAID, int prodBID)
        {
            bool hasChanges;
            wireLayerID = designer.EntManager.Layers.DetermineConnectionLayer(wireType.ID, false, out hasChanges, prodAID, prodBID).ID;

            return hasChanges;
        }


        /// <summary>
        /// Relays progress messages from the product refresh to the status bar; Progress&lt;T&gt;
        /// runs this handler on the context captured when the Progress object was created.
        /// </summary>
        private void AProgress_ProgressChanged(object sender, ProductSelection.ProductProgress e)
        {
            if (designer != null && designer.UI != null)
            {
                designer.UI.RaiseUpdateUIStatus1(e.Status);
            }
        }

        /// <summary>
        /// Refreshes the given products from the server and returns true if all products were fetched successfully.
        /// </summary>
        /// <param name="toRefreshFromServer"></param>
        /// <returns></returns>
        private async Task<bool> RefreshProducts(List<Information.Product> toRefreshFromServer)
        {
            //needed for return buffering
            if (toRefreshFromServer == null)
            {
                // Returns false at once for a null or empty list, and also when AsyncManager does
                // not register the task.
                return false;
            }
            if (toRefreshFromServer.Count <= 0)
            {
                return false;
            }

            //begin task
            AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("RefreshProducts");
            if (token == null)
            {
                return false; //task canceled
            }

            try
            {
                ProductSelection.SelectionController sc = new ProductSelection.SelectionController();

                //places all of the product refresh calls onto seperate threads, NOTE that PDF update is done synchronously
                List<Task> allTasks = new List<Task>();
                Progress<ProductSelection.ProductProgress> progress = new Progress<ProductSelection.ProductProgress>();
                progress.ProgressChanged += AProgress_ProgressChanged;
                System.Collections.Concurrent.ConcurrentDictionary<Information.Product, Task<bool>> updateLog = new System.Collections.Concurrent.ConcurrentDictionary<Information.Product, Task<bool>>(); //in case one fails
                // Each refresh starts at once and gets a continuation that reapplies schedule
                // attributes; awaiting the continuations means every refresh has completed before
                // symbols are regenerated.
                foreach (var product in toRefreshFromServer)
                {
                    //call refresh task
                    var refTask = sc.RefreshProductsFromPDMAsync(product, progress, true, true, false, true); //unblocking 1, this contains its own async await "unimportant" so that we can then continue
                    updateLog[product] = refTask;
                    var t1 = refTask.ContinueWith((x) =>
                    {
                        //update product attributes
                        Project.Project.Instance.ProductSchedule.PdmAttributes?.SetProductAttributes(product);
                    });

                    if (t1 != null)
                    { allTasks.Add(t1); }
                }

                // RegenerateProductSymbols runs once after all refreshes and again after the
                // synchronous PDF refresh.
                await Task.WhenAll(allTasks.ToArray()).ContinueWith(t => RegenerateProductSymbols(Project.Project.Instance.ProductSchedule, toRefreshFromServer)).Unwrap();

                //refresh product pdfs synchronously
                sc.RefreshPDFsTask(toRefreshFromServer);

                await RegenerateProductSymbols(Project.Project.Instance.ProductSchedule, toRefreshFromServer);


                //check if any failed
                bool retVal = true;
                // Results are read only after the awaits, so Result does not block; each failed
                // product is removed from the schedule and the method returns false, which makes
                // WaitForProductLoad cancel the command.
                foreach (var update in updateLog)
                {
                    if (update.Value.Result == false)
                    {
                        Project.Project.Instance.ProductSchedule.RemoveItem(update.Key.ID, false, true, true);
                        retVal = false;
                    }
                }

                return retVal;
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token); //task complete
            }
        }

        /// <summary>
        /// Products sharing a Model2DFile value with another product in the set are regenerated one
        /// after another, and the rest run in parallel on the thread pool. Example: A and B share a
        /// file and C has its own, so A and B regenerate in turn, then C runs as a task that is
        /// awaited. Each product's device properties are reset first.
        /// </summary>
        private async Task RegenerateProductSymbols(ProductManager aSchedule, IEnumerable<Information.Product> toRefreshFromServer)
        {
            //begin task
            AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("RegenerateProductSymbols");
            if (token == null)
            {
                return; //task canceled
            }

            try
            {
                List<Information.Product> toRefreshFromServer2 = null;
                designer.UI.RaiseUpdateUIStatus1(StatusBarName + " - Generating synchronous symbols...");
                //this will run through & remove all products that have duplicate 2d model files, and generate those symbols synchronously immediately
                List<Information.Product> prodsWithDuplicate2dModelFiles = new List<Information.Product>();
                foreach(var prod in toRefreshFromServer)
                {
                    var model2dFile = prod.Model2DFile;
                    if(model2dFile != null)
                    {
                        foreach(var otherProd in toRefreshFromServer)
                        {
                            //see if any of the products match that 2dModelFile
                            if (otherProd != prod && otherProd.Model2DFile == model2dFile)
                            {
                                prodsWithDuplicate2dModelFiles.Add(prod); //these two will need to be generated synchronously to prevent block definition id issue
                                break;
                            }
                        }
                    }
                    //reset device properties for each product
                    prod.ResetDeviceProperties();
                }
                toRefreshFromServer2 = new List<Information.Product>(toRefreshFromServer.Except(prodsWithDuplicate2dModelFiles));

                foreach (var prodToSync in prodsWithDuplicate2dModelFiles)
                {
                    aSchedule.RegenerateSymbols(prodToSync, false);
                }

                //run remaining symbol regeneration in parallel
                designer.UI.RaiseUpdateUIStatus1(StatusBarName + " - Generating parallel symbols...");
                List<Task> tasks = new List<Task>();
                foreach (var product in toRefreshFromServer2)
                {
                    //do any Products that have a 2d model generate their already existing 2d block
                    var asyncTask = Task.Run(() => aSchedule.RegenerateSymbols(product, false));
                    if (asyncTask != null)
                    {
                        tasks.Add(asyncTask);
                    }
                }
                if (tasks.Count > 0)
                {
                    await Task.WhenAll(tasks);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token); //task complete
            }
        }

        /// <summary>
        /// to be called on a new thread while we continue this thread
        /// </summary>
        private async void WaitForProductLoad()
        {
            // Being async void, the callers return at once and exceptions are reported here
            // through HandleError. After any pending fetch it prunes placeholders, then either
            // cleans up for a command that has already ended, cancels on a failed fetch, or
            // switches the command into product placement.
            AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("WaitForProductLoad");
            if (token == null)
            {
                return; //task canceled
            }

            try
            {
                //wait for product refresh (which will regenerate product symbols as well)
                if (refreshProductsTask != null)
                {
                    designer.UI.ShowNotificationBar("Loading Products...", AppUIController.NotificationType.INFO);
                    designer.UI.ShowUIBusy(true, true);
                    designer.UseWaitCursor = true;

                    await refreshProductsTask;
                }

                //remove any products from cntrlProds that we don't need
                List<Information.Product> toRemove = new List<Information.Product>();
                // Only placeholders created in Start, whose catalogs are in newProductCatalogs,
                // are checked; one whose catalog the selected room type does not list is removed
                // from cntrlProducts and the schedule, and a kept one gets a label derived from
                // its manufacturer and catalog.
                foreach (var prod in cntrlProducts)
                {
                    //make sure its one we just added
                    bool foundInNewProducts = false;
                    foreach (var newProd in newProductCatalogs)
                    {
                        if (newProd.ToLower().Trim() == prod.Catalog.ToLower().Trim())
                        {
                            foundInNewProducts = true;
                            break;
                        }
                    }
                    if (foundInNewProducts == false)
                    {
                        continue;
                    }

                    // roomArea is set before every call, so selectedRoomType reflects the real
                    // room size here.
                    if (selectedRoomType != null)
                    {
                        bool foundInRoomType = false;
                        if(prod.Catalog == null)
                        {
                            toRemove.Add(prod);
                        }
                        else
                        { 
                            string prodKey = prod.Catalog.ToLower().Trim();
                            foreach(var node in selectedRoomType.Nodes)
                            {
                                if (node == null || node.Catalog == null)
                                {
                                    continue;
                                }

                                if (node.Catalog.ToLower().Trim() == prodKey)
                                {
                                    foundInRoomType = true;
                                    break;
                                }
                            }
                            if (foundInRoomType)
                            {
                                //update label
                                prod.Label = ProductManager.ControlLabelFromCatalog(prod.Manufacturer, prod.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());
                            }
                            else
                            {
                                toRemove.Add(prod);
                            }
                        }
                    }
                }
                foreach (var remProd in toRemove)
                {
                    cntrlProducts.Remove(remProd);
                    Project.Project.Instance.ProductSchedule.RemoveProductFromSchedule(remProd);
                }

                //stop waiting for products
                awaitingProducts = false;

                //if command is finished --> revert changes
                if (commandFinished) //return command aside from cleaning up new products we're not using
                {
                    //delete unused products
                    if (newProductCatalogs != null && cntrlProducts != null)
                    {
                        //remove products that were added during this command that ended up not being used
                        foreach (var nameEntry in newProductCatalogs)
                        {
                            if (nameEntry == null)
                            { continue; }
                            string trimName = nameEntry.ToLower().Trim();
                            foreach (var product in cntrlProducts)
                            {
                                if (product != null)
                                {

                                    if (product.Catalog != null && product.Catalog.ToLower().Trim() == trimName)
                                    {
                                        Project.Project.Instance.ProductSchedule.RemoveProductFromSchedule(product);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    //clean up variables
                    if (designer.ToolBoxPanel != null)
                    {
                        designer.UI.RaiseDesignerPropsChanged(designer);
                    }

                    cntrlProducts = null;

                    designer.UseWaitCursor = false;
                    return;
                }

                //cancel command due to product load failure
                if (refreshProductsTask != null && refreshProductsTask.Result == false)
                {
                    designer.UI.ShowUIBusy(false);
                    designer.UseWaitCursor = false;
                    cancelNotification = "Not all products could be loaded from the database for this room type, the command could not complete.";
                    awaitingProducts = false;
                    Cancel();
                    return;
                }

                if (designer.ToolBoxPanel != null)
                {
                    designer.UI.RaiseDesignerPropsChanged(designer);
                }

                designer.UI.ShowUIBusy(false);
                designer.UseWaitCursor = false;

                // Cancels if no room type is selected or the first node resolves to no product.
                if (selectedRoomType == null || currentProduct == null)
                {
                    Cancel(); //room type not selected, or first product could not be fetched for some reason, either way command can't execute
                    return;
                }
                //start placing products
                placingProducts = true;
                HasRedoableSteps = false;
                HasUndoableSteps = false;

                //update stuff necessary for starting to place products
                basepoint.hint = StatusBarName + " - Left-click to place Products in the room";
                repeat.hint = StatusBarName + " - Left-click to place Products in the room";
                //grab new scheduled product if it was custom setup by smart room, do this before changing anything else
                if (currentProduct != null)
                {
                    mountingHeight = currentProduct.CalcMountingHeight();
                }
                UpdatePlacingProductsPreview(true);
                designer.PropertyPanel.SetCommandProperties(this);
                UpdatePPNotificationBar();
            }
            catch (Exception e)
            {
                designer.UI.HandleError("Unable to load product for smart room", e, "");
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token); //task complete
            }
        }

        /// <summary>
        /// Shows the category of the next product and its position in the template: index 2 in a
        /// five-node room type reads 3 of 5.
        /// </summary>
        private void UpdatePPNotificationBar()
        {
            if (placingProducts && currentProduct != null && selectedRoomType != null && selectedRoomType.Nodes != null)
            {
                designer.UI.ShowNotificationBar("Place " + currentProduct.Category + " (" + (currentNodeIndex + 1) + " of " + selectedRoomType.Nodes.Count + " products to place)", AppUIController.NotificationType.INFO);
            }
        }

        /// <summary>
        /// Drops the state of a finished or cancelled command; cntrlProducts survives while
        /// awaitingProducts is set, so WaitForProductLoad can still prune it.
        /// </summary>
        private void ClearVariables()
        {
            if (HasUndoableSteps)
            {
                HasUndoableSteps = false;
            }
            if (HasRedoableSteps)
            {
                HasRedoableSteps = false;
            }

            basepoint.ReferencePoints.Clear();

            selectedRoomTypes = null;
            wireProducts = null;
            refreshProductsTask = null;

            roomPoints = null;
            roomUndonePoints = null;

            createdRoomEnts = null;
            alreadyExistingRoom = null;

            PPpreviewEnts = null;
            PPpreviewProductInsert = null;
            PPbaseBlock = null;
            PPblockDef = null;

            previousInserts = null;
            redoInserts = null;

            lastCurrentProduct = null;
            lastCurrentWire = null;

            originalUndoList = null; //used to backup original undo list so command can be undone and not break anything
            originalRedoList = null; //used to backup original redo list so command can be undone and not break anything
            beforeCommandEntities = null; //the total list of entities that will be affected by the undo
            beforeCommandNodes = null; //the total list of nodes that will be affected by the undo
            afterCommandEntities = null; //the total list of entities that will be affected by the redo
            afterCommandNodes = null; //the total list of nodes that will be affected by the redo
            beforeCommandEntitiesRedo = null; //the total list of entities that will be affected by the redo, used to store info in case of undo
            beforeCommandNodesRedo = null; //the total list of nodes that will be affected by the redo, used to store info in case of undo
            afterCommandEntitiesRedo = null; //the total list of entities that will be affected by the undo, used to store info in case of undo
            afterCommandNodesRedo = null; //the total list of nodes that will be affected by the undo, used to store info in case of undo
            if (awaitingProducts == false)
            {
                cntrlProducts = null;
            }
        }

        /// <summary>
        /// Input to CreateWire: start and end inserts whose Basepoint gives the wire ends, plus
        /// optional hint points; the Vector3 constructor wraps bare points in inserts with ID -1,
        /// and hints are always copied into a new list.
        /// </summary>
        public class CustomSpline
        {
            public ProductInsert start;
            public ProductInsert end;
            public List<Vector3> hints;
            public Spline Wire;

            public CustomSpline(ProductInsert start, ProductInsert end, List<Vector3> hints)
            {
                this.start = start;
                this.end = end;
                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }
            public CustomSpline(Vector3 start, Vector3 end, List<Vector3> hints)
            {
                this.start = new ProductInsert(-1, -1, start, new BlockDefinition(-1));
                this.end = new ProductInsert(-1, -1, end, new BlockDefinition(-1));
                this.hints = new List<Vector3>();
                this.hints.AddRange(hints);
            }
        }
        /// <summary>
        /// Modes held in the static roomType: polygon and rectangle draw a new room, and existing
        /// asks the user to pick one.
        /// </summary>
        public enum roomTypes
        {
            polygon,
            rectangle,
            existing
        }
    }
}
