/*
 * Connects one or more picked controls or luminaires to a bridge product: it records network
 * connection nodes and draws a labelled wire and tag for each link. The bridge is identified by
 * drawing, entity and product IDs, set from the saved properties or parsed from the optional
 * parameter. Start works out the bridge's remaining nLight and Ethernet capacity and either
 * executes at once with a valid starting selection or falls into the pick/repeat steps. When a
 * picked symbol group has no automatically matchable sub-insert, StepCompleted switches to that
 * group's drawing, and DesignerDataChanged starts a sub-insert picker that reports back through
 * SubInsertSelected. Execute then tries each candidate wire type per product, creates the tag and
 * spline entities, and records undo/redo across every drawing it touched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Connect to Bridge")]
    public class ConnectBridge : baseOpenGLCommand, IPickSymGrpCommand
    {
        #region Variables

        /// <summary>
        /// Remaining nLight (CAT5) capacity on the bridge: the bridge's rule maximum minus children
        /// already connected with the nLight wire, decremented again for each link made in Execute.
        /// </summary>
        private int maxNLightConnections;
        /// <summary>
        /// Remaining Ethernet (CAT5Ethernet) capacity, derived the same way as the nLight counter.
        /// </summary>
        private int maxEthernetConnections;
        /// <summary>
        /// Largest Count found among all of the bridge's wire connection rules; it is only raised,
        /// never reduced by existing connections.
        /// </summary>
        private int maxOtherConnections;

        /// <summary>
        /// Layer ID used for new tags and wires; CreateSubInsertTag temporarily repoints it to
        /// another drawing's layer and restores it afterwards.
        /// </summary>
        private int wireLayer;

        protected SelectionStep pick;
        protected RepeatStep repeat;

        /// <summary>
        /// Maps a symbol-group insert in this drawing to the sub-insert (possibly in another
        /// drawing) that the connection actually targets; products without an entry connect
        /// directly.
        /// </summary>
        private Dictionary<ProductInsert, DrawingEntity> subInserts = new Dictionary<ProductInsert, DrawingEntity>();
        /// <summary>
        /// Symbol-group insert waiting for the user to pick a sub-insert; non-null only between
        /// StepCompleted's drawing switch and SubInsertSelected.
        /// </summary>
        private ProductInsert selectedSymbolGroupInsert = null;
        /// <summary>
        /// Set when a bridge or wire layer had to be created, so Execute refreshes the layers panel
        /// and the whole designer instead of just adding entities to the scene.
        /// </summary>
        private bool layerAdded;

        private Product nLightWireType;
        private Product ethernetWireType;
        /// <summary>
        /// Inserts accepted as connection targets, in pick order; Execute processes them in this
        /// order and uses subInserts to redirect symbol groups.
        /// </summary>
        protected List<ProductInsert> SelectedProducts = new List<ProductInsert>();
        #endregion Variables

        #region Constructors

        /// <summary>
        /// Sets the command identity, builds the pick and repeat steps and gives the preview wire a
        /// solid green style; Start later replaces the style with the wire type's own when a
        /// connection succeeds.
        /// </summary>
        public ConnectBridge(OpenGLDesigner designer) : base(designer)
        {
            _id = 1;
            _name = "ConnectBridge";
            _shortcutKey = "wb";
            StatusBarName = "CONNECT NETWORK";

            showEndButton = true;

            DefineSteps();


            LineColor = Color.FromArgb(76, 174, 76);
            LineStyle = new LineStyle(1, LineStyle.openGLStyles.SOLID);//added a new LineStyle using a open gl style. 
        }

        #endregion Constructors

        #region Properties

        [Browsable(false)]
        private LineStyle LineStyle { get; set; }
        [Browsable(false)]
        public Color LineColor { get; set; }
        #endregion Properties

        #region Saved Properties
        [Browsable(false)]
        [Category("SavedIxnotia")]
        public int BridgeDrawingID { get; set; }
        [Browsable(false)]
        [Category("SavedIxnotia")]
        public int BridgeEntID { get; set; }
        [Browsable(false)]
        [Category("SavedIxnotia")]
        public int BridgeProductID { get; set; }
        #endregion Saved Properties

        /// <summary>
        /// The repeat step wraps the pick step, so after the first selection the user keeps adding
        /// controls until a right-click or end finishes the command; window selection is disabled.
        /// </summary>
        protected virtual void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.Input, string.Format("{0} - Left-click to select Control(s) that connects to the Bridge", StatusBarName), "Select") { allowWindowSelect = false };
            repeat = new RepeatStep(pick, this, StatusTypes.Input, string.Format("{0} - Left-click to select additional Controls/Luminaires", StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep> { pick, repeat };
        }

        /// <summary>
        /// Runs after each selection step: it syncs the designer selection, then sorts newly picked
        /// inserts (those not already in SelectedProducts) into direct targets, auto-matched symbol
        /// groups, or symbol groups that need a manual sub-insert pick.
        /// </summary>
        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.PreviewEnd();
            
            // We need to determine if a selected Product is a valid SymbolGroup for us to insert the connection into. If it isn't, we need to prompt the client to select which insert is to be inserted into.
            HashSet<(ProductInsert Insert, BaseDesigner.Project.SymbolGroup Group)> invalidSymbolGroups = [];
            // Entities already accepted are skipped, so re-running after every repeat only
            // classifies the new picks.
            foreach (Entity ent in selectedEntities.Where(x => !SelectedProducts.Contains(x)))
            {
                if (ent is ProductInsert insertGrp)
                {
                    // A non-null group means the insert's product is a symbol group; connections
                    // then go to one of its sub-inserts rather than the group itself.
                    BaseDesigner.Project.SymbolGroup grp = Project.Project.Instance.SymGroupManager.GetGroup(insertGrp.ProductID);
                    if (grp != null)
                    {
                        // this product is SymbolGroup, we need to determine if they need to pick the insert to connect to.
                        DrawingEntity? valid = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, insertGrp, [nLightWireType, ethernetWireType]);
                        if (valid is not null)
                        {
                            subInserts[insertGrp] = (DrawingEntity)valid;
                            SelectedProducts.Add(insertGrp);
                        }
                        else
                        {
                            // No automatic match; the group is kept aside and not yet added to
                            // SelectedProducts.
                            invalidSymbolGroups.Add((insertGrp, grp));
                        }
                    }
                    else
                    {
                        //this product is not a SymbolGroup
                        SelectedProducts.Add(insertGrp);
                    }
                }
            }

            // Only a single unresolved group triggers the manual pick; with zero, or with more
            // than one, the command just redraws and keeps looping, leaving unresolved groups out
            // of SelectedProducts.
            if (invalidSymbolGroups.Count == 1 && invalidSymbolGroups.First() is (ProductInsert first, BaseDesigner.Project.SymbolGroup symbolGroup))
            {
                // We need to prompt the client to select which insert of the symbol group to connect to
                selectedSymbolGroupInsert = first;
                // Opens the group's own drawing for this insert; the resulting designer switch is
                // handled in DesignerDataChanged, which starts the sub-insert picker.
                BaseDesignerData data = symbolGroup.GetDrawDataForInsert(designer.DesignerID, selectedSymbolGroupInsert.ID);
                Project.Project.Instance.UI.RaiseActivateDesignerFromData(data);
            }
            else
            {
                //we can keep looping since we don't need to prompt the client here
                OGdesigner.Draw();
            }

        }

        /// <summary>
        /// A right-click ends the picking loop by running Execute immediately; other buttons go
        /// through the normal step handling.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                bool retBool = Execute();
                return retBool;
            }

            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Points wireLayer at the Bridge system layer of the current drawing, creating that layer
        /// when it is missing and flagging layerAdded for a full refresh in Execute.
        /// </summary>
        private void DetermineWireLayer()
        {
            Layer connLayer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Bridge); //get the bridge layer (if it doesn't exist make one)
            if (connLayer == null)
            {
                //didn't find bridge auto layer, try to add it
                connLayer = designer.EntManager.Layers.AddBridgeLayer(true);

                layerAdded = true;
            }

            wireLayer = connLayer.ID;
        }



        /// <summary>
        /// Builds the ordered list of wire products that could link the insert to the bridge:
        /// nLight first, then Ethernet, then other wires from the bridge's connectivity rules,
        /// finally dropping any the JSON rules forbid for this product/bridge pair. An empty list
        /// means no connection is possible.
        /// </summary>
        public List<Product> GetPossibleWireTypes(ProductInsert insert, int drawingID)
        {
            List<Product> retList = new List<Product>();

            // A null insert yields an empty list, which Execute reports as a failed connection.
            if (insert == null)
                return retList;

            //nlight
            if (maxNLightConnections > 0)
            {
                // nLight is offered only while the bridge has capacity left and the insert itself
                // still has a free port for that wire type in the given drawing.
                if (Project.Project.Instance.Connections.NumberOfAvailablePorts(insert, drawingID, nLightWireType.ID) > 0)
                    retList.Add(nLightWireType);
            }


            //ethernet
            if (maxEthernetConnections > 0)
            {
                if (Project.Project.Instance.Connections.NumberOfAvailablePorts(insert, drawingID, ethernetWireType.ID) > 0)
                    retList.Add(ethernetWireType);
            }

            //other wires defined in connectivity props
            Product bridge = Project.Project.Instance.ProductSchedule.GetProduct(BridgeProductID);
            if (bridge != null)
            {
                ConnectivityProperties connPropMgr = bridge.GetProperty<ConnectivityProperties>();
                if (connPropMgr != null)
                {
                    foreach (KeyValuePair<WireConnectionRule.ConnectionWire, WireConnectionRule> kvp in connPropMgr.WireConnectionRules)
                    {
                        // CAT5 and CAT5Ethernet were already handled above with capacity and port
                        // checks, so they are skipped here to avoid adding them twice or without
                        // those checks.
                        if (kvp.Key == WireConnectionRule.ConnectionWire.CAT5 ||
                            kvp.Key == WireConnectionRule.ConnectionWire.CAT5Ethernet)
                            continue;

                        // Rule keys with no matching wire product in the schedule are ignored.
                        Product wire = Project.Project.Instance.ProductSchedule.GetWire(kvp.Key);
                        if (wire != null)
                        {
                            retList.Add(wire);
                        }
                    }
                }
            }

            //filter out based on JSONrules
            if (Project.Project.Instance.JsonRuleLookup != null && Project.Project.Instance.JsonRuleLookup.smartConnectForbiddenDefaultRules != null)
            {
                //get compatible Wires if insert is a BRIDGE
                Product insertProduct = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID) as Product;
                Product bridgeProduct = Project.Project.Instance.ProductSchedule.GetProduct(BridgeProductID) as Product;

                if (insertProduct != null && bridgeProduct != null)
                {
                    // Iterates backwards so RemoveAt does not shift unvisited entries; for
                    // example, with three wires where index 1 is forbidden, removing it leaves
                    // indices 0 and 2 still to be checked correctly.
                    for (int r = retList.Count - 1; r >= 0; r--)
                    {
                        string wireName = retList[r].Catalog;
                        // The rule is looked up by the insert's and bridge's catalog and
                        // manufacturer plus the wire's catalog name.
                        if (Project.Project.Instance.JsonRuleLookup.SmartConnectConnectionsForbidden(insertProduct.Catalog, insertProduct.Manufacturer, bridgeProduct.Catalog, bridgeProduct.Manufacturer, wireName))
                        {
                            retList.RemoveAt(r);
                        }
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Returns the wire catalog name the JSON rules prefer for this product/bridge pair, or
        /// null when there are no rules or either product cannot be found; Execute uses it only to
        /// reorder candidates.
        /// </summary>
        public string GetDefaultWireFromJSONRules(ProductInsert insert)
        {
            if (insert == null || Project.Project.Instance.JsonRuleLookup == null)
                return null;

            Product insertProduct = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            Product bridgeProduct = Project.Project.Instance.ProductSchedule.GetProduct(BridgeProductID);

            if (insertProduct == null || bridgeProduct == null)
                return null;

            return Project.Project.Instance.JsonRuleLookup.GetSmartConnectWire(insertProduct.Catalog, insertProduct.Manufacturer, bridgeProduct.Catalog, bridgeProduct.Manufacturer);
        }



        #region Run

        /// <summary>
        /// Resolves the default nLight and Ethernet wire types and the bridge layer first, because
        /// capacity counting and GetPossibleWireTypes compare against these wire IDs.
        /// </summary>
        public override void Start()
        {
            this.nLightWireType = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            this.ethernetWireType = Project.Project.Instance.ProductSchedule.GetEthernetWireType(true);

            DetermineWireLayer();


            // The optional parameter must hold at least three comma-separated integers in the
            // order drawing ID, entity ID, product ID; int.Parse throws on anything non-numeric.
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                char[] seperators = { ',' };
                string[] props = this.OptionalParameter.Split(seperators);
                int drawID = int.Parse(props[0]);
                int entID = int.Parse(props[1]);
                int productId = int.Parse(props[2]);

                BridgeDrawingID = drawID;
                BridgeEntID = entID;
                BridgeProductID = productId;
            }

            // The bridge must be fully identified. Otherwise Cancel() is called and Start
            // returns.
            if (BridgeDrawingID <= 0 || BridgeEntID <= 0 || BridgeProductID <= 0)
            {
                Cancel();
                return;
            }


            // Without the bridge product in the schedule, the capacity counters keep their
            // previous values.
            Product bridge = Project.Project.Instance.ProductSchedule.GetProduct(BridgeProductID);
            if (bridge != null)
            {
                ConnectivityProperties connPropMgr = bridge.GetProperty<ConnectivityProperties>();
                if (connPropMgr != null)
                {
                    //wire capacity
                    this.maxNLightConnections = connPropMgr.GetMaxChildrenForWire(WireConnectionRule.ConnectionWire.CAT5);
                    this.maxEthernetConnections = connPropMgr.GetMaxChildrenForWire(WireConnectionRule.ConnectionWire.CAT5Ethernet);

                    //find anything left that has the biggest layer limit
                    foreach (KeyValuePair<WireConnectionRule.ConnectionWire, WireConnectionRule> kvp in connPropMgr.WireConnectionRules)
                    {
                        if (kvp.Value.Count > this.maxOtherConnections)
                            this.maxOtherConnections = kvp.Value.Count;
                    }
                }

                //now try to find how many more connections we can make
                List<ConnectionNode> connections = Project.Project.Instance.Connections.FindAllProductConnections(BridgeEntID, BridgeDrawingID);
                if (connections != null && connections.Count > 0)
                {
                    foreach (ConnectionNode cnode in connections)
                    {
                        if (cnode.WireTypeID == this.nLightWireType.ID)
                        {
                            // Each child of an existing node on the bridge uses one slot of that
                            // wire type's capacity.
                            this.maxNLightConnections -= cnode.Children.Count();
                        }

                        if (cnode.WireTypeID == this.ethernetWireType.ID)
                        {
                            this.maxEthernetConnections -= cnode.Children.Count();
                        }
                    }
                }
            }

            // We need to check if the entity is a valid SymbolGroup.
            foreach (Entity ent in selectedEntities.ToArray())
            {
                if (ent is ProductInsert insert)
                {
                    BaseDesigner.Project.SymbolGroup grp = Project.Project.Instance.SymGroupManager.GetGroup(insert.ProductID);
                    if (grp != null)
                    {
                        // This is a SymbolGroup, we need to check if the entity has a set of sub inserts that can be matched.
                        DrawingEntity? valid = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(designer.DesignerID, insert, [nLightWireType, ethernetWireType]);
                        if(valid is not null)
                        {
                            subInserts[insert] = (DrawingEntity)valid;
                            SelectedProducts.Add(insert);
                        }
                        else
                        {
                            // A symbol group with no matchable sub-insert is dropped from the
                            // starting selection rather than prompting, unlike StepCompleted.
                            selectedEntities.Remove(ent);
                        }
                    }
                    else
                    {
                        //this product is not a SymbolGroup
                        SelectedProducts.Add(insert);
                    }
                }
                else
                {
                    //user selected something that isn't an insert
                    //no use going forward with the starting selection
                    selectedEntities.Remove(ent);
                }
            }


            // With at least one valid preselected product the connection is made straight away and
            // no pick step runs.
            if (SelectedProducts.Count > 0)
            {
                //we already have a valid selection, just continue with that
                this.Execute();
            }
            else
            {
                //run the command with the pick step
                this.currentStep = this.pick;
                // StepCompleted is run once before the pick step begins, syncing the designer
                // selection with what remains of selectedEntities.
                StepCompleted();
                this.currentStep.Begin();
                this.RaiseCommandStatusChanged(default(StatusTypes), string.Format("{0} - Left-click to select Control(s) to connect to Bridge", StatusBarName));
            }

        }


        /// <summary>
        /// Handles the drawing switch that StepCompleted triggers for an unresolved symbol group;
        /// any other designer change falls through to the base behaviour.
        /// </summary>
        public override void DesignerDataChanged(BaseDesignerData currentData, BaseDesigner.BaseDesigner currentDesigner)
        {
            // We need to check if we have processed any sub inserts.
            if(currentDesigner is not null && Project.Project.Instance.PreviousDesignerData is not null && selectedSymbolGroupInsert is not null)
            {
                // We need to prompt the client to select the Sub Insert to directly reference.
                OpenGLDesigner openGLDesigner = (OpenGLDesigner)currentDesigner;
                // The picker receives this command and the previous drawing data, so a chosen
                // sub-insert can be passed back via SubInsertSelected and the original drawing can
                // be returned to.
                PickSymbolGroupSubInsert command = new PickSymbolGroupSubInsert(openGLDesigner);
                command.connectCommand = this;
                command.previousDrawData = Project.Project.Instance.PreviousDesignerData;
                currentDesigner.StartCommand(command, []);
                designer.PropertyPanel.SetCommandProperties(command);
                openGLDesigner.FocusGLControl();
            }
            else
            {
                base.DesignerDataChanged(currentData, currentDesigner);
            }
        }

        #endregion Run

        /// <summary>
        /// Makes the connections for every product in SelectedProducts and always returns true;
        /// failures are reported through the notification bar and status text instead.
        /// </summary>
        public override bool Execute()
        {
            //sync tags
            EntityChanges tagChanges = Project.Project.Instance.Connections.SyncBridgeTags(OGdesigner.DesignerID);
            if (tagChanges.Modified.Length > 0)
            {
                OGdesigner.SceneRemove(tagChanges.Modified);
                OGdesigner.SceneAdd(tagChanges.Modified);
            }

            List<Entity> newEntities = new List<Entity>();

            //selected bridge
            DrawingEntity bridge = new DrawingEntity(this.BridgeDrawingID, this.BridgeEntID);

            //get the products
            List<DrawingEntity> products = new List<DrawingEntity>() { bridge };
            foreach (ProductInsert product in SelectedProducts)
            {
                // Symbol groups resolve to their chosen sub-insert; other products are taken from
                // the current drawing.
                products.Add(subInserts.ContainsKey(product) ? subInserts[product] : new DrawingEntity(designer.DesignerID, product));
            }

            //get the run information
            (List<ConnectionNode> results, List<Entity> entsCreated) = Project.Project.Instance.Connections.GetRunInformationAllWires(products, designer.DesignerID);

            //the initial product is the parent
            undoRedo.CreateUndo(entsCreated).AddNodes(results);
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            HashSet<ConnectionNode> resultsSet = new HashSet<ConnectionNode>();
            Dictionary<int, HashSet<Entity>> designChanges = new Dictionary<int, HashSet<Entity>>();

            // create the connectors
            if (SelectedProducts.Count > 0)
            {
                List<Entity> entsToCreate = new List<Entity>();
                foreach (ProductInsert productInsert in SelectedProducts)
                {
                    // For symbol groups the connection is made to the sub-insert, possibly in
                    // another drawing, but the tag and wire drawn below still sit at the group
                    // insert in this drawing.
                    ProductInsert sInsert = subInserts.ContainsKey(productInsert) ? (subInserts[productInsert].Ent as ProductInsert)! : productInsert;
                    int subInsertDrawingID = subInserts.ContainsKey(productInsert) ? subInserts[productInsert].DrawingID : designer.DesignerID;

                    Product wireType = null;

                    List<Product> availWires = GetPossibleWireTypes(sInsert, subInsertDrawingID);
                    if (availWires.Count == 0)
                    {
                        // When either built-in wire's capacity is used up, the failure is reported
                        // as a shortage of ports; otherwise a generic failure message is shown.
                        if (maxEthernetConnections <= 0 || maxNLightConnections <= 0)
                        {
                            designer.UI.ShowNotificationBar("Not enough ports are available to connect the devices.", AppUIController.NotificationType.Error);
                        }
                        else
                        {
                            designer.UI.ShowNotificationBar("Connection could not be made", AppUIController.NotificationType.Error);
                        }
                    }
                    else if (availWires.Count > 0)
                    {
                        //look to default to a specific wire type
                        string defaultWire = GetDefaultWireFromJSONRules(sInsert);
                        // The JSON default wire is moved to the front so it is tried first; the
                        // comparison ignores case.
                        if (defaultWire != null)
                        {
                            for (int m = 0; m < availWires.Count; m++)
                            {
                                if (availWires[m].Catalog.ToLower() == defaultWire.ToLower())
                                {
                                    // Inserting at 0 shifts the match to m + 1, which is then
                                    // removed; for example, [A, B, C] with C preferred becomes [C,
                                    // A, B, C] and then [C, A, B].
                                    availWires.Insert(0, availWires[m]);
                                    availWires.RemoveAt(m + 1);
                                    break;
                                }
                            }
                        }

                        foreach (Product wire in availWires)
                        {
                            // Only the first wire that yields connection nodes is used; once
                            // wireType is set the remaining candidates are skipped.
                            if (wireType == null)
                            {
                                try
                                {
                                    // newEntities is passed by reference so the connection manager
                                    // can append entities it creates.
                                    List<ConnectionNode> results2 = Project.Project.Instance.Connections.AddBridgeConnections2(this.BridgeDrawingID, this.BridgeEntID, sInsert, subInsertDrawingID, wire.ID, ref newEntities);

                                    if (results2 != null && results2.Count > 0)
                                    {
                                        wireType = wire;

                                        // The wire product's own line style and colour replace the
                                        // current ones and stay in effect for later wires and
                                        // sub-insert tags in this run.
                                        Polyline wireStyle = wireType.GetWireLineStyle();
                                        if (wireStyle != null)
                                        {
                                            LineStyle = wireStyle.Style;
                                            LineColor = wireStyle.Color;
                                        }
                                        //ok, we created connections, make the wire visual
                                        ConnectionNode connNode = results2.FirstOrDefault();

                                        //BRIDGE ID TAG
                                        double offsetX = Project.Project.Instance.Units.ConvertFeetTo(3, true);
                                        string lblStr = Connection.GetConnectionTagText(new DrawingEntity(connNode.DrawingID, connNode.Product.ID), new DrawingEntity(connNode.Parent.DrawingID, connNode.Parent.Product.ID), wire.ID);
                                        Text connectionTag = (Text)designer.EntManager.CreateText(productInsert.GetConnectionLoc() + new Vector3(-offsetX, offsetX, 0), lblStr, LineColor, designer.EntManager.ProductLabelHeight, Text.HAlign.Center, Text.VAlign.Top, wireLayer, BaseDesigner.EntityManager.EntityManager.Bucket.Wire);
                                        connectionTag.HasWipeout = true;

                                        //WIRE
                                        Spline wireSpline = designer.EntManager.CreateSplineWire(productInsert.GetConnectionLoc() + new Vector3(-offsetX, offsetX, 0), productInsert.GetConnectionLoc(),
                                            Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, LineColor, LineStyle, wireLayer);
                                        // An arrow cap marks this end of the wire; sub-insert
                                        // wires in other drawings use a square cap instead.
                                        wireSpline.StartCap = new LineCap(LineCap.CapStyle.ArrowClosed);

                                        // The spline, tag and node share the connection ID and
                                        // wire type, linking the drawn entities to the connection
                                        // record.
                                        wireSpline.ConnectionID = connNode.ID;
                                        connectionTag.ConnectionID = connNode.ID;
                                        connNode.WireTypeID = wireType.ID;

                                        // Changes are grouped by drawing ID; the current drawing
                                        // always gets an entry on success, which is what the
                                        // undo/redo branch below tests.
                                        if (!designChanges.ContainsKey(designer.DesignerID))
                                        {
                                            designChanges.Add(designer.DesignerID, new HashSet<Entity>());
                                        }
                                        (designChanges[designer.DesignerID]).Add(wireSpline);
                                        (designChanges[designer.DesignerID]).Add(connectionTag);

                                        //create tag for sub insert as well
                                        if (subInsertDrawingID != designer.DesignerID)
                                        {
                                            // When the target sub-insert lives in another drawing,
                                            // a matching tag and wire are created there too and
                                            // kept under that drawing's ID for the redo.
                                            Entity[] ents = CreateSubInsertTag(connNode, subInsertDrawingID, sInsert, designer.DesignerID, productInsert, wire);
                                            if (!designChanges.ContainsKey(subInsertDrawingID))
                                            {
                                                designChanges.Add(subInsertDrawingID, new HashSet<Entity>());
                                            }

                                            foreach (Entity ent in ents)
                                            {
                                                (designChanges[subInsertDrawingID]).Add(ent);
                                            }
                                        }

                                        // Only the two built-in wire types consume tracked
                                        // capacity; other wires leave the counters unchanged.
                                        if (wireType.ID == ethernetWireType.ID)
                                            maxEthernetConnections--;

                                        if (wireType.ID == nLightWireType.ID)
                                            maxNLightConnections--;

                                        // reset the wire's length - The wire length should be 0 from the distance of the connection tag to the poi of the selected product
                                        designer.EntManager.WireBridgeReset(ref wireSpline, connectionTag.Basepoint, productInsert.GetConnectionLoc());


                                        // Tag and wire become the new selection and are added to
                                        // the scene after the loop.
                                        entsToCreate.Add(connectionTag);
                                        entsToCreate.Add(wireSpline);

                                        //add to the list of connection nodes for the undo history
                                        foreach (ConnectionNode cNode in results2)
                                        {
                                            if (cNode != null)
                                                resultsSet.Add(cNode);
                                        }
                                    }
                                }
                                catch(Exception)
                                {
                                    // A failed connection attempt is ignored; the next wire type is tried.
                                }
                            }
                        }

                        // Every candidate wire failed or returned no nodes, so this product gets a
                        // failure notice and the loop moves to the next product.
                        if (wireType == null)
                        {
                            designer.UI.ShowNotificationBar("Connection could not be made", AppUIController.NotificationType.Error);
                        }
                    }
                }

                //undo/redo
                if (designChanges.ContainsKey(designer.DesignerID))
                {
                    (List<ConnectionNode> results2, List<Entity> entsCreated2) = Project.Project.Instance.Connections.GetRunInformationAllWires(products, designer.DesignerID);
                    Memento redo = undoRedo.CreateRedo(entsCreated2);

                    redo.AddNodes(results2);
                    foreach (int drawingID in designChanges.Keys)
                    {
                        // The current drawing is covered by the redo entities themselves; only
                        // other drawings need separate design undo entries.
                        if (drawingID != designer.DesignerID)
                        {
                            redo.AdditionalDesignUndo(drawingID, designChanges[drawingID]);
                        }
                    }


                    CreateUndoItem(null);
                }
                else
                {
                    // Nothing was connected in this drawing, so the undo state created before the
                    // loop is dropped.
                    undoRedo.ForgetBefore();
                }

                selectedEntities = entsToCreate.ToHashSet();

                //if they want labels, do this here
                if (designer.EntManager.WireLengthLabels.ShowWireLabels)
                {
                    // Wire length labels are synced only for the newly created tag and wire
                    // entities, and modified or added labels are re-added to the scene.
                    EntityChanges labelSync = designer.EntManager.WireLengthLabels.SyncLabels(entsToCreate);
                    if (labelSync.HasChanges)
                    {
                        OGdesigner.SceneRemove(labelSync.CombinedModifiedAdded);
                        OGdesigner.SceneAdd(labelSync.CombinedModifiedAdded);
                    }
                }

                //redraw and add the entities to the scene, adding the tag creates a layer so use refresh
                if (layerAdded)
                {
                    OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                    OGdesigner.RefreshDesigner(selectedEntities.ToArray(), null, null);
                } 
                else
                {
                    OGdesigner.SceneAdd(selectedEntities);
                }

                RaiseCommandStatusChanged(StatusTypes.Finish, $"{StatusBarName} - Made bridge connection");
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Finish, $"{StatusBarName} - You must select 1 or more products to make connection");
            }

            this.OGdesigner.Draw();



            return true;
        }


        /// <summary>
        /// Builds a tag and wire beside a sub-insert in another drawing, pointing back at the
        /// product in this drawing; the entities are returned rather than added to any scene, and
        /// the caller records them for the redo.
        /// </summary>
        private Entity[] CreateSubInsertTag(ConnectionNode result, int subInsertDrawingID, ProductInsert subInsert, int destInsertDrawingID, ProductInsert destInsert, Product wireType)
        {
            double offsetX = Project.Project.Instance.Units.ConvertFeetTo(3, true);

            // Assumes the drawing data for the sub-insert's drawing exists; its entity manager is
            // used for the layer and label height.
            BaseDesignerData otherDesignerData = Project.Project.Instance.GetDrawingData(subInsertDrawingID);

            // Selects or creates the wire-type layer under the connection-line system layer of the
            // other drawing. The wireLayer field is restored before returning, so later tags in
            // this drawing keep their own layer ID.
            int previousWireLayer = wireLayer;
            DetermineWireLayer(otherDesignerData.EntMgr, wireType);

            string lblStr = Connection.GetConnectionTagText(new DrawingEntity(subInsertDrawingID, subInsert), new DrawingEntity(destInsertDrawingID, destInsert), wireType.ID);
            // The connection point is flattened to z = 0 before offsetting by three feet up-left,
            // and the label is centred vertically, unlike the top-aligned tag in the current
            // drawing.
            Text connectionTag = (Text)Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).CreateText(new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0) + new Vector3(-offsetX, offsetX, 0), lblStr, LineColor, Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).ProductLabelHeight, Text.HAlign.Center, Text.VAlign.Center, wireLayer, BaseDesigner.EntityManager.EntityManager.Bucket.Wire);
            connectionTag.HasWipeout = true;

            // The wire starts one label height right of and below the tag's base point and ends at
            // the flattened connection point.
            Spline wireSpline = Project.Project.Instance.GetDrawingEntities(subInsertDrawingID).CreateSplineWire(connectionTag.Basepoint + new Vector3(otherDesignerData.EntMgr.ProductLabelHeight, -otherDesignerData.EntMgr.ProductLabelHeight, 0),
                new Vector3(subInsert.GetConnectionLoc().X, subInsert.GetConnectionLoc().Y, 0), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, LineColor, LineStyle, wireLayer);
            wireSpline.StartCap = new LineCap(LineCap.CapStyle.Square);

            wireSpline.ConnectionID = result.ID;
            connectionTag.ConnectionID = result.ID;

            // Restores the layer saved above so later tags and wires in the current drawing go
            // back on their own layer.
            wireLayer = previousWireLayer;
            return [connectionTag, wireSpline];
        }

        //finds or creates the wire layer under the connection line system layer of another drawing
        private void DetermineWireLayer(BaseDesigner.EntityManager.EntityManager ents, Product wireType)
        {
            //bridge should exist by the time we get here
            if (ents != null && wireType != null)
            {
                //need the unique wire shows on this one, so get the parent first
                Layer connLayer = ents.Layers.GetSystemLayerByType(LayerManager.SystemLayers.ConnectionLine); //get the wire parent
                if (connLayer != null)
                {
                    //try finding the wire layer under the parent
                    Layer wireLayer = ents.Layers.FindLayer(wireType.Label, connLayer.GetChildren);
                    if (wireLayer == null)
                    {
                        //didn't find the wire layer, try to add it
                        wireLayer = ents.Layers.AddConnectionChildLayer(wireType.Label, true);

                        layerAdded = true;
                    }

                    this.wireLayer = wireLayer.ID;
                }
            }
        }

        /// <summary>
        /// Called with the sub-insert chosen for the pending symbol group; a null pick, or no group
        /// pending, cancels the whole command.
        /// </summary>
        public void SubInsertSelected(DrawingEntity? drawEnt)
        {
            if(drawEnt is not null && selectedSymbolGroupInsert is not null)
            {
                subInserts[this.selectedSymbolGroupInsert] = (DrawingEntity)drawEnt;
                // The group becomes a normal selected product, and clearing the pending field
                // stops DesignerDataChanged from starting the picker again.
                SelectedProducts.Add(this.selectedSymbolGroupInsert);
                selectedSymbolGroupInsert = null;
            }
            else
            {
                this.Cancel();
            }
        }
    }
}
