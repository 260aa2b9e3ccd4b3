/*
 * Automatically networks a whole project. Start collects devices that have no wire yet, or hang
 * off a product that is about to be deleted, plus the ends of existing default-wire runs, per
 * drawing. It deletes previously placed bridges, gateways, LAN clouds and "necyd" products, reads
 * settings from frmNetworkAll and resolves the NECY, bridge, LAN and radio products. It then walks
 * the drawings in order, calling ConnectToNetwork for each device and ConnectToAirNetwork for each
 * room in nLightAirRooms. Those calls share cursor fields (curNECY, curHubBridge, curBridge, port
 * and device counters, currentY), so each call extends the chain the previous one left.
 * ConnectInserts wires backbone products together, NetworkToBridge wires a bridge to a device, and
 * Execute or Cancel end the run through ClearReferences.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PathFinding;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.ProductSelection;

using static IXRARIX.BaseDesigner.Information.Connection;

using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.ControlsDesigner.Commands
{
    using SymbolGroup = IXRARIX.BaseDesigner.Project.SymbolGroup;
    /// <summary>
    /// One instance drives a whole run from Start. Start resets the counters and cursor fields
    /// before any placement, and both Execute and Cancel call ClearReferences afterwards, so
    /// products and cursors from one run don't leak into the next.
    /// </summary>
    [System.ComponentModel.DisplayName("Network All")]
    public class NetworkAll : baseOpenGLCommand
    {
        #region Constructor

        /// <summary>
        /// The layout designer is cast to the OpenGL designer that the base command works with.
        /// OGdesigner is used for scene updates, and designer is used for UI messages and entity
        /// managers.
        /// </summary>
        public NetworkAll(LayoutDesigner designer) : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 1;
            _name = "NetworkAll";
            _shortcutKey = "";

            // This label prefixes every status message that RaiseCommandStatusChanged sends, for
            // example "AUTO NETWORK - Command Started".
            StatusBarName = "AUTO NETWORK";

            CanBeRepeatedWithRightClick = false;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set by GetProduct whenever it adds a product to the schedule from the product database
        /// or from favorites. Start checks it on every exit after product loading and raises
        /// RaiseDesignerPropsChanged so the toolbox shows the new entries.
        /// </summary>
        private bool needToolboxRefresh;
        /// <summary>
        /// These settings are copied from frmNetworkAll in Start. placeLocally is the inverse of
        /// the dialog's createBackbonePage: when true, backbone products go into each device's host
        /// drawing instead of a separate Backbone page.
        /// </summary>
        private bool useLAN;
        private bool noHUBs;
        private bool placeLocally;
        /// <summary>
        /// Clamped to 0..6 in Start. Every port calculation subtracts it from 7, so a bridge or hub
        /// is left with between 7 and 1 usable ports.
        /// </summary>
        private int sparePorts;
        private bool useFavorites;
        private bool preferLower;

        /// <summary>
        /// Resolved through GetProduct and the schedule in Start, and set back to null by
        /// ClearReferences. The three wire types must all be found, or Start cancels before any
        /// change is made.
        /// </summary>
        private Product LANProd, NECYProd, BridgeProd, RadioProd, 
            defaultWireType, ethernetWireType, USBWireType;
        /// <summary>
        /// Every entity this run places, including each insert's BlockReference, grouped by the
        /// entity manager that owns it. At the end of Start each manager gets
        /// CheckProductsForRefreshFlag and a sensor pattern update over exactly these entities.
        /// </summary>
        private Dictionary<EntityManager, List<Entity>> backboneEnts;
        
        /// <summary>
        /// One-based counters appended to hub and bridge names. Each is incremented right after a
        /// placement, so the first hub is "HUB 1" and the first bridge gets the bridge naming
        /// convention followed by 1.
        /// </summary>
        private int hubCount = 1, bridgeCount = 1;
        /// <summary>
        /// The count of bridges chained on the current hub port. When a new bridge is needed and
        /// this count has reached maxBridgesPerHubPort, ConnectToNetwork opens a new hub port
        /// instead of chaining another bridge.
        /// </summary>
        private int bridgesOnCurrentHubPort = 0;
        /// <summary>
        /// A running load on the current NECY. ConnectToNetwork adds each device's run size plus 1
        /// for every hub or bridge it places, and ConnectToAirNetwork adds room device counts. A
        /// new NECY resets it to 0.
        /// </summary>
        private int devicesOnCurrentNECY = 0;

        /// <summary>
        /// Used as the numeric suffix of NECY names and in the modulo-20 test that decides whether
        /// a new NECY wires back to the LAN cloud or to the previous NECY.
        /// </summary>
        private int totalNECYs = 0;
        /// <summary>
        /// The NECY ports left for hubs. Start sets it to 2, a freshly placed NECY sets it to 1
        /// because its first hub uses a port, and each extra hub subtracts 1. At 0 or below, the
        /// next toolbox page forces a new NECY.
        /// </summary>
        private int remainingNECYPorts = 0;
        /// <summary>
        /// Numeric suffix for radio names, incremented once per radio placed by
        /// ConnectToAirNetwork.
        /// </summary>
        private int totalRadios = 0;

        //Key: Design ID
        //Value: Dictionary
        //  Key: Room
        //  Value: Device Count
        private Dictionary<int, Dictionary<Room, int>> nLightAirRooms; 

        //This DrawingEntity is cleared at the beginning of each design so that a combining wire is created from the first element in a space to the wireDesign
        private DrawingEntity curLANCloud = new DrawingEntity(-1, -1);
        /// <summary>
        /// Each cursor holds the most recently placed product of its kind. A DrawingID below 0
        /// means none has been placed yet, which is how the connect methods decide whether to chain
        /// a wire to a previous product or start fresh.
        /// </summary>
        private DrawingEntity curNECY = new DrawingEntity(-1, -1);
        private DrawingEntity curHubBridge = new DrawingEntity(-1, -1);
        private DrawingEntity curBridge = new DrawingEntity(-1, -1);
        private DrawingEntity curRadio = new DrawingEntity(-1, -1);

        /// <summary>
        /// Placement origin per drawing ID. initialX stays fixed once set, while currentY moves up
        /// by 8 for each new NECY, hub or bridge row. Both are filled by SetStartPosition for local
        /// placement, or set to 0,0 for the Backbone page.
        /// </summary>
        private Dictionary<int, double> currentY = new Dictionary<int, double>();
        private Dictionary<int, double> initialX = new Dictionary<int, double>();

        #region x-offsets and such

        /// <summary>
        /// X positions relative to initialX for each column of the backbone layout. With initialX
        /// at 0, the LAN cloud sits at -34, the NECY at -24, the hub or radio at -14 and the first
        /// bridge at 2.
        /// </summary>
        private const int XOffsetLAN = -34;
        private const int xOffsetNECY = -24; //Offsets x by this value
        private const int XOffsetHubBridge = -14; //Offsets x by this value
        private const int XOffsetRadioText = -21;

        private const int XOffsetInitialBridge = 2; //Offsets x by this value
        /// <summary>
        /// In the second-bridge branch of ConnectToNetwork this is added to the previous bridge's
        /// connection X, so chained bridges run left to right on the same row.
        /// </summary>
        private const int XOffsetSpaceBetweenBridges = 10; //Offsets y by this value. Gives space between the bridges for tags

        /// <summary>
        /// The length of the separator polyline drawn 4.5 units under a hub port's drawing-name
        /// label.
        /// </summary>
        private const int XOffsetLineWidth = 100;

        #endregion

        /// <summary>
        /// SetStartPosition adds this to the leftmost extent of a drawing. A drawing whose leftmost
        /// content is at X 10 therefore starts its local backbone at X -118, left of the existing
        /// content.
        /// </summary>
        private const int XOffsetLocalPlacement = -128;
        #region Maximums

        /// <summary>
        /// Replaced in Start by the user's AutoNetworkNECYDeviceLimit, with any value of 0 or less,
        /// or above 750, forced to 750.
        /// </summary>
        private int maxDevicesPerNECY = 750; //Maximum amount of devices allowed on an NECY
        /// <summary>
        /// Replaced in Start by the dialog value.
        /// </summary>
        private int maxBridgesPerHubPort = 3; //Maximum BRIDGES allowed on one HUB port

        #endregion

        /// <summary>
        /// Start resets both to 7 - sparePorts before networking. remainingBridgePorts drops by 1
        /// for each device wired to the current bridge, and remainingHubPorts drops by 1 for each
        /// new bridge row opened on the current hub.
        /// </summary>
        private int remainingHubPorts = 7;
        private int remainingBridgePorts = 7;

        /// <summary>
        /// The drawing (after mapping symbol groups to their host) whose devices feed the current
        /// hub port. A change of drawing forces a new hub port in ConnectToNetwork and a new NECY
        /// in ConnectToAirNetwork, and -1 forces one on the next call.
        /// </summary>
        private int currentHubBridgePortDrawingID = -1;

        #endregion

        #region Overrides

        public override void Start()
        {
            // Every exit path below either calls Cancel, which reports Finished/Canceled, or calls
            // Execute, which reports Finished, so the started status is always paired with an end
            // status.
            RaiseCommandStatusChanged(StatusTypes.Started, $"{StatusBarName} - Command Started");

            // Each returned ProductCount pairs a schedule product with the drawing entities where
            // it is placed. Those entities are the source for both the delete list and the list of
            // unwired devices.
            List<ProductCount> netwkProducts = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, ProductManager.SortingType.ByProduct, true, true, false, false, false, false, false);

            bool projectHasMainNetProducts = false;
            bool projectHasnLightAirProducts = false;
            bool projectHasProductsToDelete = false;

            //Key: DrawingID (of where to delete from, not where it was placed)
            //Value: List<Entity> to delete in that design
            Dictionary<int, List<Entity>> toDelete = new Dictionary<int, List<Entity>>();
            // This counts both unwired inserts and pre-existing runs. After collection it is
            // compared with the bridge ports to decide noHUBs, so a project whose total fits on
            // one bridge gets no hubs.
            int totalNetworkableProducts = 0;
            // Unwired ProductInserts keyed by the drawing they sit in. Start later merges these
            // with preExistingNetwork per drawing in OrderByProximity.
            Dictionary<int, List<ProductInsert>> preNetwork = new Dictionary<int, List<ProductInsert>>();

            #region Compile All Products That Require Networking

            // All three wire types are needed later: default for device and bridge runs, Ethernet
            // for LAN and NECY chains, and USB for NECY-to-radio links. Start checks them before
            // anything else so a missing one cancels without side effects.
            defaultWireType = Project.Project.Instance.ProductSchedule.GetDefaultWireType();
            ethernetWireType = Project.Project.Instance.ProductSchedule.GetEthernetWireType();
            USBWireType = Project.Project.Instance.ProductSchedule.GetUSBWireType();

            if (defaultWireType == null || ethernetWireType == null || USBWireType == null)
            {
                designer.UI.ShowMessageBox("Network All Failed", "Could not find required wire types.  Command Canceled.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                Cancel();
                return;
            }

            // Each product goes either to the delete list or to the networking candidates, never
            // both. Products that ShouldDeleteProduct accepts are never networked themselves.
            foreach (ProductCount pc in netwkProducts)
            {
                if (pc.product == null)
                    continue;

                // Deletions are grouped by the DrawingID of each placement, because erasure later
                // runs once per drawing, with a different path for the active designer.
                if (ShouldDeleteProduct(pc.product))
                {
                    projectHasProductsToDelete = true;

                    if (pc.DrawEnts != null)
                    {
                        foreach (DrawingEntity DE in pc.DrawEnts)
                        {
                            if (!toDelete.ContainsKey(DE.DrawingID))
                            {
                                toDelete.Add(DE.DrawingID, new List<Entity>());
                            }
                            toDelete[DE.DrawingID].Add(DE.Ent);
                        }
                    }
                }
                else if (pc.product.IsnLightEnabled())
                {
                    // A product qualifies only if it has a CAT5 wire connection rule. Products
                    // without connectivity properties are skipped silently rather than reported.
                    ConnectivityProperties connectProps = pc.product.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
                    if (connectProps == null || connectProps.WireConnectionRules == null || !connectProps.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
                        continue; //No connectivity properties or wire connection rules set

                    projectHasMainNetProducts = true;

                    //Add Strong Devices To Network
                    if (pc.DrawEnts != null)
                    {
                        foreach (DrawingEntity ent in pc.DrawEnts)
                        {
                            // With no default-wire node the device is unwired and qualifies. A
                            // node with no children whose parent is a bridge, gateway or LAN cloud
                            // also qualifies, because that parent is on the delete list and the
                            // device would otherwise be left hanging. Any other existing wiring is
                            // handled later through preExistingNetwork.
                            ConnectionNode end = Project.Project.Instance.Connections.FindProductNode(ent.EntityID, ent.DrawingID, defaultWireType.ID);
                            bool okayToNetwork = false;

                            if (end == null)
                            {
                                okayToNetwork = true;
                            }
                            else if (!end.HasChildren && end.Parent != null && end.Parent.Product != null)
                            {
                                Product prodParent = Project.Project.Instance.ProductSchedule.GetProduct(end.Parent.Product.ProductID);

                                if (prodParent != null)
                                {
                                    if (prodParent.IsBridge() || prodParent.IsGateway() || prodParent.IsLANCloud())
                                    {
                                        okayToNetwork = true;
                                    }
                                }
                            }

                            if (okayToNetwork)
                            {
                                // Only ProductInsert entities can be wired by the connect methods,
                                // so other entity kinds attached to the product are skipped
                                // without counting.
                                ProductInsert insert = ent.Ent as ProductInsert;

                                if (insert != null)
                                {
                                    if (!preNetwork.ContainsKey(ent.DrawingID))
                                    {
                                        preNetwork.Add(ent.DrawingID, new List<ProductInsert>());
                                    }

                                    preNetwork[ent.DrawingID].Add(insert);
                                    totalNetworkableProducts += 1;
                                }
                            }
                        }
                    }
                }
            }

            //Check symbol groups
            foreach (SymbolGroup grp in Project.Project.Instance.SymGroupManager.GetAllGroups())
            {
                // Symbol group drawings are scanned only for products to delete, keyed by the
                // group's own drawing ID so they are erased in that drawing rather than the host.
                BaseDesignerData spaceData = Project.Project.Instance.GetDrawingData(grp.InternalDrawID);

                if (spaceData != null && spaceData.EntMgr != null)
                {
                    foreach (ProductInsert insert in spaceData.EntMgr.GetAllProducts())
                    {
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);

                        if (prod == null)
                            continue;

                        if (ShouldDeleteProduct(prod))
                        {
                            if (!toDelete.ContainsKey(spaceData.ID))
                            {
                                toDelete.Add(spaceData.ID, new List<Entity>());
                            }

                            toDelete[spaceData.ID].Add(insert);
                        }
                    }
                }
            }

            // GetNLightAirRooms rebuilds the room dictionary. A project with only air devices and
            // no CAT5 devices still passes the check below and gets radios.
            GetNLightAirRooms();
            projectHasnLightAirProducts = nLightAirRooms.Count > 0;

            // Nothing is changed yet at this point, so cancelling here leaves the project
            // untouched.
            if (!projectHasMainNetProducts && !projectHasnLightAirProducts)
            {
                designer.UI.ShowNotificationBar("There are currently no nLight products in this project that can be networked.", AppUIController.NotificationType.Information, AppUIController.StandardNotificationTime, true);

                Cancel();
                return;
            }

            // The confirmation comes before the settings dialog and before any erasure. Answering
            // anything but Yes cancels with the project unchanged.
            if (projectHasProductsToDelete)
            {
                if (designer.UI.ShowMessageBox("Network All", $"Running this command will cause all NECY, bridges, radios and LAN clouds\nplaced in the project to be deleted.  Would you still like to continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    Cancel();
                    return;
                }
            }

            #endregion

            #region Get Network Settings

            string NECYCat = null;

            sparePorts = 0;
            useLAN = false;

            // The form is disposed by the using block. Its values are copied into fields first
            // because ConnectToNetwork and the wire helpers read them for the rest of the run.
            using (var frmNetworkAll = new frmNetworkAll())
            {
                if (frmNetworkAll.ShowDialog(designer) != DialogResult.OK)
                {
                    Cancel();
                    return;
                }

                NECYCat = frmNetworkAll.NECYCat;
                sparePorts = frmNetworkAll.sparePorts;
                useLAN = frmNetworkAll.useLAN;
                maxBridgesPerHubPort = frmNetworkAll.maxBridgesPerHubPort;
                placeLocally = !frmNetworkAll.createBackbonePage;
                useFavorites = frmNetworkAll.useFavorites;
                preferLower = frmNetworkAll.preferLower;
            }

            // For example, a setting of 0 or -5 becomes 750, 1000 becomes 750, and 300 stays 300.
            // The limit is then at least 1 and at most 750.
            maxDevicesPerNECY = Project.Project.Instance.settings.User.AutoNetworkNECYDeviceLimit;
            
            
            if(maxDevicesPerNECY <= 0)
            {
                maxDevicesPerNECY = 750; // = User value is bleh, use default
            }
            else if(maxDevicesPerNECY > 750)
            {
                maxDevicesPerNECY = 750; // = User value should never be exceeded
            }

            // For example, a dialog value of 9 becomes 6, so 7 - sparePorts is 1 and each bridge
            // gets a single usable port.
            if (sparePorts < 0)
                sparePorts = 0;
            else if (sparePorts > 6)
                sparePorts = 6;

            #endregion

            #region Load Products

            designer.UI.ShowNotificationBar("Loading Products...", AppUIController.NotificationType.Information);
            // The busy indicator and wait cursor set here are turned off by Cancel or Execute, so
            // every exit after this line must go through one of them.
            designer.UI.ShowUIBusy(true, true);
            designer.UseWaitCursor = true;

            RaiseCommandStatusChanged(StatusTypes.Status1, "Loading Products...");

            #region Compile Products

            // Reset before the first GetProduct call so only lookups made in this run can trigger
            // the toolbox refresh.
            needToolboxRefresh = false;

            // The NECY catalog comes from the dialog. Each lookup failure below cancels, and it
            // still raises the toolbox refresh if an earlier lookup in this block already added a
            // product to the schedule.
            NECYProd = GetProduct(NECYCat);
            if (NECYProd == null)
            {
                designer.UI.CancelNotifications();
                designer.UI.ShowNotificationBar("NECY product could not be found.  Command Canceled.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
                Cancel();

                if (needToolboxRefresh && designer.ToolBoxPanel != null)
                {
                    designer.UI.RaiseDesignerPropsChanged(null);
                }
                return;
            }

            // The bridge product is looked up by a fixed catalog string and serves as hub, single
            // bridge and chained bridge alike.
            BridgeProd = GetProduct("NBRG 8 KIT");
            if (BridgeProd == null)
            {
                designer.UI.CancelNotifications();
                designer.UI.ShowNotificationBar("Bridge product could not be found.  Command Canceled.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
                Cancel();

                if (needToolboxRefresh && designer.ToolBoxPanel != null)
                {
                    designer.UI.RaiseDesignerPropsChanged(null);
                }
                return;
            }

            // Cleared first so an earlier value is never used when LAN is off. Placement code only
            // reads LANProd when useLAN is set.
            LANProd = null;
            if (useLAN)
            {
                LANProd = GetProduct("LAN");
                if (LANProd == null)
                {
                    designer.UI.CancelNotifications();
                    designer.UI.ShowNotificationBar("LAN cloud product could not be found.  Command Canceled.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
                    Cancel();

                    if (needToolboxRefresh && designer.ToolBoxPanel != null)
                    {
                        designer.UI.RaiseDesignerPropsChanged(null);
                    }
                    return;
                }
            }

            // The radio is resolved only when air rooms exist, so projects without them don't need
            // the radio product to be available.
            if (projectHasnLightAirProducts)
            {
                RadioProd = GetProduct("NECYD NLTAIR G2");
                if (RadioProd == null)
                {
                    designer.UI.CancelNotifications();
                    designer.UI.ShowNotificationBar("Radio product could not be found.  Command Canceled.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
                    Cancel();

                    if (needToolboxRefresh && designer.ToolBoxPanel != null)
                    {
                        designer.UI.RaiseDesignerPropsChanged(null);
                    }
                    return;
                }
            }

            //Check connectivity settings
            bool hasBadConnectProps = false;

            // The NECY must have at least two CAT5 rules, at least one Ethernet rule when LAN is
            // used, and a USB rule when radios are needed. Every failure only sets the flag, so
            // all products are checked and a single message is shown.
            ConnectivityProperties connectProps_NECY = NECYProd.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
            if (connectProps_NECY == null)
            {
                hasBadConnectProps = true;
            }
            else if (connectProps_NECY.WireConnectionRules == null)
            {
                hasBadConnectProps = true;
            }
            else
            {
                if (!connectProps_NECY.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
                {
                    hasBadConnectProps = true;
                }
                else if (connectProps_NECY.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count < 2)
                {
                    hasBadConnectProps = true;
                }

                if (useLAN && !connectProps_NECY.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5Ethernet))
                {
                    hasBadConnectProps = true;
                }
                else if (useLAN && connectProps_NECY.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5Ethernet].Count < 1)
                {
                    hasBadConnectProps = true;
                }

                if (projectHasnLightAirProducts && !connectProps_NECY.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.USB))
                {
                    hasBadConnectProps = true;
                }
                else if (projectHasnLightAirProducts && connectProps_NECY.WireConnectionRules[WireConnectionRule.ConnectionWire.USB].Count < 0)
                {
                    hasBadConnectProps = true;
                }
            }
            
            // The bridge needs at least 7 CAT5 rules, the same 7 that every port counter starts
            // from before sparePorts is subtracted.
            ConnectivityProperties connectProps_BRG = BridgeProd.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
            if (connectProps_BRG == null)
            {
                hasBadConnectProps = true;
            }
            else if (connectProps_BRG.WireConnectionRules == null)
            {
                hasBadConnectProps = true;
            }
            else if (!connectProps_BRG.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
            {
                hasBadConnectProps = true;
            }
            else if (connectProps_BRG.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count < 7)
            {
                hasBadConnectProps = true;
            }
            
            if(useLAN)
            {
                // The LAN cloud needs at least 20 Ethernet rules, matching the modulo-20 test in
                // which every twentieth NECY starts a new link back to the LAN cloud.
                ConnectivityProperties connectProps_LAN = LANProd.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
                if (connectProps_LAN == null)
                {
                    hasBadConnectProps = true;
                }
                else if (connectProps_LAN.WireConnectionRules == null)
                {
                    hasBadConnectProps = true;
                }
                else if (!connectProps_LAN.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5Ethernet))
                {
                    hasBadConnectProps = true;
                }
                else if (connectProps_LAN.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5Ethernet].Count < 20)
                {
                    hasBadConnectProps = true;
                }
            }

            if (projectHasnLightAirProducts)
            {
                // Each radio is linked to its NECY by one USB wire, so at least one USB rule is
                // required.
                ConnectivityProperties connectProps_Radio = RadioProd.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
                if (connectProps_Radio == null)
                {
                    hasBadConnectProps = true;
                }
                else if (connectProps_Radio.WireConnectionRules == null)
                {
                    hasBadConnectProps = true;
                }
                else if (!connectProps_Radio.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.USB))
                {
                    hasBadConnectProps = true;
                }
                else if (connectProps_Radio.WireConnectionRules[WireConnectionRule.ConnectionWire.USB].Count < 1)
                {
                    hasBadConnectProps = true;
                }
            }

            if (hasBadConnectProps)
            {
                designer.UI.CancelNotifications();
                designer.UI.ShowNotificationBar("Network products do not have proper connectivity properties.  Command Canceled.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime, true);
                Cancel();

                if (needToolboxRefresh && designer.ToolBoxPanel != null)
                {
                    designer.UI.RaiseDesignerPropsChanged(null);
                }
                return;
            }
            #endregion

            // Reached only when all lookups and checks pass. The toolbox refresh runs once here
            // instead of on a failure path.
            if (needToolboxRefresh && designer.ToolBoxPanel != null)
            {
                designer.UI.RaiseDesignerPropsChanged(null);
            }

            #endregion

            #region Update Designs

            designer.UI.ShowNotificationBar("Updating Designs...", AppUIController.NotificationType.Information);
            RaiseCommandStatusChanged(StatusTypes.Status1, "Updating Designs...");

            //Remove duplicate designs
            List<BaseDesignerData> spaceDesignViewsList = Project.Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData();

            List<int> duplicateSpaceDesigns = new List<int>();
            // Any space design named Backbone is collected for removal, such as a page this
            // command created earlier. A new one is created below when placeLocally is off, so
            // only one remains.
            foreach(BaseDesignerData data in spaceDesignViewsList)
            {
                if(data.Name == "Backbone" && data.KindOfDesigner == BaseDesignerData.Kind.SpaceDesign)
                {
                    duplicateSpaceDesigns.Add(data.ID);
                }
            }

            foreach (int dupID in duplicateSpaceDesigns)
            {
                Design dupDesign = Project.Project.Instance.GetSpaceFromDesignerID(dupID);

                if (dupDesign != null)
                {
                    // The active designer can't keep showing a design being removed. It is closed
                    // first, and the first layout design, if any, is activated after removal.
                    if (designer.DesignerID == dupID)
                    {
                        Project.Project.Instance.UI.RaiseCloseActiveDesigner();
                        Project.Project.Instance.RemoveDesign(dupDesign, BaseDesignerData.Kind.SpaceDesign);

                        var openDespace = Project.Project.Instance.GetLayoutDesignerData().FirstOrDefault();
                        if (openDespace != null)
                        {
                            Project.Project.Instance.UI.RaiseActivateDesignerFromData(openDespace);
                        }
                    }
                    else
                    {
                        Project.Project.Instance.RemoveDesign(dupDesign, BaseDesignerData.Kind.SpaceDesign);
                    }

                    // Print pages linked to the removed design go with it so the explorer shows no
                    // orphans.
                    Project.Project.Instance.UI.DeleteLinkedPrintPages(dupID);
                }
            }

            if(duplicateSpaceDesigns.Count > 0)
            {
                Project.Project.Instance.UI.RaiseRefreshProjectExplorer();
            }

            EntityManager backboneEntMgr = null;
            int backboneID = -1;

            // The Backbone page receives every NECY, hub, bridge, radio and LAN cloud when
            // placeLocally is off. Its ID becomes the backbone drawing ID passed to every connect
            // call.
            if (!placeLocally)
            {
                //Create Backbone page
                Design newDesign = Project.Project.Instance.AddDesign("Backbone");
                BaseDesignerData newData = new BaseDesignerData(-1, Guid.NewGuid(), "Backbone", true, BaseDesignerData.Kind.SpaceDesign);
                Project.Project.Instance.RegisterNewDesignerData(newDesign, newData, true);

                backboneEntMgr = newData.EntMgr;
                // Display flags are copied from the current designer so labels and tags on the new
                // page match what the user sees now.
                newData.EntMgr.ShowPID = designer.EntManager.ShowPID;
                newData.EntMgr.ShowProductCatalog = designer.EntManager.ShowProductCatalog;
                newData.EntMgr.ShowProductLabels = designer.EntManager.ShowProductLabels;
                newData.EntMgr.ShowProductTags = designer.EntManager.ShowProductTags;
                newData.EntMgr.ShowProductZoneLabels = designer.EntManager.ShowProductZoneLabels;
                newData.EntMgr.ShowSwitchLabels = designer.EntManager.ShowSwitchLabels;
                newData.EntMgr.ShowLuminaireWattage = designer.EntManager.ShowLuminaireWattage;

                backboneID = newData.ID;

                //This is the initial starting position
                initialX[backboneID] = 0.0;
                currentY[backboneID] = 0.0;

                //Move design to the top of the tree view
                Project.Project.Instance.Designs.Remove(newDesign);
                Project.Project.Instance.Designs.Insert(0, newDesign);

                Project.Project.Instance.UI.RaiseCreateLinkedPrintPages();

                BaseDesignerData backbonePrintPacketData = Project.Project.Instance.UI.GetLinkedPrintPage(newData.ID);
                if (backbonePrintPacketData != null)
                {
                    foreach (Design wDesign in Project.Project.Instance.Designs.Where(x => x.isPrintPacket))
                    {
                        if (wDesign.DesignerDataIDs.Contains(backbonePrintPacketData.ID))
                        {
                            wDesign.DesignerDataIDs.Remove(backbonePrintPacketData.ID);
                            wDesign.DesignerDataIDs.Insert(0, backbonePrintPacketData.ID);
                            break;
                        }
                    }
                }

                Project.Project.Instance.UI.RaiseRefreshProjectExplorer();
            }

            // Erasure runs per drawing. The active drawing goes through an Erase command with
            // WriteUndo off, temporarily made the current command so it can update the scene, and
            // other drawings use QuickEraseOtherDesign.
            foreach(int key in toDelete.Keys)
            {
                if (key == designer.DesignerID)
                {
                    Erase eraseCmd = new Erase(OGdesigner);
                    eraseCmd.WriteUndo = false;
                    eraseCmd.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    OGdesigner.SetCurrentCommand(eraseCmd);
                    
                    // When QuickErase returns true, this command is restored as current and the
                    // next drawing is processed. Otherwise this command is restored and the run is
                    // aborted.
                    if (eraseCmd.QuickErase(toDelete[key]))
                    {
                        OGdesigner.SetCurrentCommand(this);
                        continue;
                    }

                    OGdesigner.SetCurrentCommand(this);

                    designer.UI.CancelNotifications();
                    
                    // Erasures have already been applied with WriteUndo off. The undo history is
                    // cleared on this exit and on every later one, as Execute does on success.
                    designer.UndoRedo.ClearAllHistory();
                    designer.UI.SetUndoUI(false);

                    designer.UI.ShowUIBusy(false);
                    designer.UseWaitCursor = false;
                    Cancel();
                    return;
                }

                try
                {
                    // Erasure in non-active drawings can throw. The error is reported through
                    // HandleError and the run stops with history cleared.
                    Erase.QuickEraseOtherDesign(toDelete[key], key, true);
                }
                catch(Exception ex)
                {
                    designer.UI.CancelNotifications();
                    designer.UI.HandleError("Unable to erase entities", ex, "Network All");

                    designer.UndoRedo.ClearAllHistory();
                    designer.UI.SetUndoUI(false);
                    
                    designer.UI.ShowUIBusy(false);
                    designer.UseWaitCursor = false;
                    Cancel();
                    return;
                }
            }

            #region Sort Products Into Designs

            // Each top-level default-wire run contributes one node, either its start or its far
            // end, keyed by that node's drawing. That device later gets the link to a bridge.
            Dictionary<int, List<ConnectionNode>> preExistingNetwork = new Dictionary<int, List<ConnectionNode>>();

            //Wire Types are always top level
            foreach (ConnectionNode parentNode in Project.Project.Instance.Connections.ConnectionTree)
            {
                // Only runs on the default wire type are considered, and runs for which
                // RunContainsFresco returns true are left as they are.
                if (parentNode.WireTypeID != defaultWireType.ID || RunContainsFresco(parentNode))
                    continue;

                bool crossesDesign = false;
                bool criticalAtStart = false;
                bool criticalAtEnd = false;

                // GetEndNode follows the first child down to the last node and reports through the
                // ref flags whether the run crosses drawings and where critical products sit
                // relative to an isolator.
                ConnectionNode endNode = GetEndNode(parentNode, parentNode.DrawingID, ref crossesDesign, ref criticalAtStart, ref criticalAtEnd);
                // The far end is used when a critical product is before any isolator and none
                // after it, or when the run stays in one drawing and the end is higher in Z
                // (preferLower off) or lower (preferLower on). For example, a start at Z 9 and an
                // end at Z 10 with preferLower off uses the end node. Otherwise the start node is
                // used.
                if(criticalAtStart && !criticalAtEnd || (!crossesDesign && ((endNode.Product.Basepoint.Z > parentNode.Product.Basepoint.Z && !preferLower) || (endNode.Product.Basepoint.Z < parentNode.Product.Basepoint.Z && preferLower))))
                {
                    //ends in the same design
                    if (!preExistingNetwork.ContainsKey(endNode.DrawingID))
                    {
                        preExistingNetwork.Add(endNode.DrawingID, new List<ConnectionNode>());
                    }

                    preExistingNetwork[endNode.DrawingID].Add(endNode);
                    totalNetworkableProducts += 1;
                }
                else
                {
                    if (!preExistingNetwork.ContainsKey(parentNode.DrawingID))
                    {
                        preExistingNetwork.Add(parentNode.DrawingID, new List<ConnectionNode>());
                    }

                    preExistingNetwork[parentNode.DrawingID].Add(parentNode);
                    totalNetworkableProducts += 1;
                }
            }

            // Deletions and a Backbone page may already have happened, so this exit still clears
            // undo history and restores the UI like the other late exits.
            if (preNetwork.Count <= 0 && preExistingNetwork.Count <= 0 && nLightAirRooms.Count <= 0)
            {
                designer.UI.CancelNotifications();
                designer.UI.ShowNotificationBar("There are no products in this project that can be networked.  Command Canceled.", AppUIController.NotificationType.Information, AppUIController.StandardNotificationTime, true);

                designer.UndoRedo.ClearAllHistory();
                designer.UI.SetUndoUI(false);
                
                designer.UI.ShowUIBusy(false);
                designer.UseWaitCursor = false;
                Cancel();
                return;
            }

            #endregion

            #region Network Products

            // The drawings to visit are the union of both lists' keys. The loop below skips any
            // drawing not in this set.
            HashSet<int> dwgIDs = new HashSet<int>();

            foreach (int dID in preNetwork.Keys)
            {
                dwgIDs.Add(dID);
            }

            foreach(int dID in preExistingNetwork.Keys)
            {
                if (!dwgIDs.Contains(dID))
                {
                    dwgIDs.Add(dID);
                }
            }

            //Reset for the first run
            curLANCloud = new DrawingEntity(-1, -1);
            // Every cursor starts empty, so the first ConnectToNetwork or ConnectToAirNetwork call
            // places a new NECY, and the first NECY links to the LAN cloud if one is placed.
            curNECY = new DrawingEntity(-1, -1);
            curHubBridge = new DrawingEntity(-1, -1);
            curBridge = new DrawingEntity(-1, -1);
            curRadio = new DrawingEntity(-1, -1);

            bridgesOnCurrentHubPort = 0;
            devicesOnCurrentNECY = 0;

            totalNECYs = 0;
            // A new NECY starts with 2 hub ports. With sparePorts 2, every hub and bridge starts
            // with 5 usable ports.
            remainingNECYPorts = 2;
            remainingHubPorts = 7 - sparePorts;
            remainingBridgePorts = 7 - sparePorts;

            currentHubBridgePortDrawingID = -1;

            hubCount = 1;
            bridgeCount = 1;
            totalRadios = 0;

            // A fresh map so only this run's placements receive the refresh-flag and
            // sensor-pattern pass at the end.
            backboneEnts = new Dictionary<EntityManager, List<Entity>>();

            //Check if we are using LAN
            if (useLAN)
            {
                // With local placement the LAN cloud goes into the first space design that has
                // anything to network, in project order. If none is found, no LAN cloud is placed
                // and NECYs are not linked to one.
                if (placeLocally)
                {
                    //Default to first design with products
                    BaseDesignerData insertData = null;
                    foreach (BaseDesignerData data in spaceDesignViewsList)
                    {
                        if (data.KindOfDesigner == BaseDesignerData.Kind.SpaceDesign)
                        {
                            if (preExistingNetwork.ContainsKey(data.ID) || preNetwork.ContainsKey(data.ID) || nLightAirRooms.ContainsKey(data.ID))
                            {
                                insertData = data;
                                break;
                            }
                        }
                    }

                    if (insertData != null && insertData.EntMgr != null)
                    {
                        SetStartPosition(insertData);

                        // The LAN cloud is placed at the LAN column of the drawing's origin, at
                        // the mounting height reported by the LAN product.
                        ProductInsert LANEnt = insertData.EntMgr.AddProductLocation(new Vector3(initialX[insertData.ID] + (double)XOffsetLAN, currentY[insertData.ID], LANProd.CalcMountingHeight()), LANProd);
                        LANEnt.refreshSymbol = true;

                        curLANCloud = new DrawingEntity(insertData.ID, LANEnt);

                        if (!backboneEnts.ContainsKey(insertData.EntMgr))
                        {
                            backboneEnts[insertData.EntMgr] = new List<Entity>();
                        }
                        backboneEnts[insertData.EntMgr].Add(LANEnt);
                        // The block reference is tracked with the insert so the refresh-flag pass
                        // at the end sees both.
                        backboneEnts[insertData.EntMgr].Add((LANEnt as BlockInsert).BlockReference);

                        // Only entities in the active designer's drawing are pushed to the OpenGL
                        // scene. Placements in other drawings are added only to their entity
                        // managers.
                        if (insertData.ID == designer.DesignerID)
                        {
                            OGdesigner.SceneAdd(new[] { LANEnt });
                        }
                    }
                }
                else
                {
                    ProductInsert LANEnt = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneID] + (double)XOffsetLAN, currentY[backboneID], LANProd.CalcMountingHeight()), LANProd);
                    LANEnt.refreshSymbol = true;

                    curLANCloud = new DrawingEntity(backboneID, LANEnt);

                    if (!backboneEnts.ContainsKey(backboneEntMgr))
                    {
                        backboneEnts[backboneEntMgr] = new List<Entity>();
                    }
                    backboneEnts[backboneEntMgr].Add(LANEnt);
                    backboneEnts[backboneEntMgr].Add((LANEnt as BlockInsert).BlockReference);

                    if (backboneID == designer.DesignerID)
                    {
                        OGdesigner.SceneAdd(new[] { LANEnt });
                    }
                }
            }

            // When everything fits on one bridge, no hubs are used. For example, with sparePorts 1
            // the bridge has 6 ports: 6 networkable items give noHUBs true and a single bridge,
            // while 7 give hubs.
            noHUBs = totalNetworkableProducts <= remainingBridgePorts;
            bool encounteredAnError = false;

            #region Move symbol groups to the top of the order

            // Symbol group drawings are moved to sit right after the drawing that hosts their
            // insert, so their devices are placed next to the host's devices. ToArray is iterated
            // because the list is changed inside the loop.
            Dictionary<int, BaseDesignerData> symGroupDrawIDsInDrawings = new Dictionary<int, BaseDesignerData>();
            Dictionary<BaseDesignerData, HashSet<BaseDesignerData>> toMove = new Dictionary<BaseDesignerData, HashSet<BaseDesignerData>>();
            foreach (BaseDesignerData currentData in spaceDesignViewsList.ToArray())
            {
                if (currentData.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup)
                {
                    SymbolGroup curGroup = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(currentData.ID);

                    if (curGroup != null)
                    {
                        DrawingEntity? insert = curGroup.GetInsertForDrawingID(currentData.ID);
                        if (insert != null)
                        {
                            BaseDesignerData insertDwg = Project.Project.Instance.GetDrawingData(insert.Value.DrawingID);
                            if (insertDwg != null)
                            {
                                symGroupDrawIDsInDrawings.Add(currentData.ID, insertDwg);

                                if (!toMove.ContainsKey(insertDwg))
                                {
                                    toMove.Add(insertDwg, new HashSet<BaseDesignerData>());
                                }

                                toMove[insertDwg].Add(currentData);
                                spaceDesignViewsList.Remove(currentData);
                            }
                        }
                    }
                }
            }

            foreach (BaseDesignerData keyData in toMove.Keys)
            {
                // Grouped drawings are reinserted right after their host, in set order. If the
                // host is not in the list, IndexOf returns -1 and they go to the front.
                int index = spaceDesignViewsList.IndexOf(keyData);
                index += 1;
                foreach (BaseDesignerData valueData in toMove[keyData])
                {
                    spaceDesignViewsList.Insert(index, valueData);

                    index += 1;
                }
            }
            #endregion

            // The ID of the last drawing in processing order. A device is flagged as the last
            // connection only when it is the final sorted item of that drawing, which lets it use
            // a bridge's last port instead of opening a new bridge.
            int lastID = (spaceDesignViewsList.Last() as BaseDesignerData).ID;
            int lastSuccessID = -1;

            foreach (BaseDesignerData data in spaceDesignViewsList)
            {
                if (!dwgIDs.Contains(data.ID))
                    continue; //Go to the next one

                BaseDesignerData insertData = data;

                // A symbol group drawing uses its host drawing for backbone placement and start
                // position, but its own entity manager for the device wiring.
                if (symGroupDrawIDsInDrawings.ContainsKey(data.ID))
                {
                    insertData = symGroupDrawIDsInDrawings[data.ID];
                }

                // SetStartPosition runs only when the host drawing changes, and it also returns
                // early for a drawing whose initialX is already known, so each drawing's origin is
                // computed once.
                if (placeLocally && insertData.ID != lastSuccessID)
                {
                    SetStartPosition(insertData);
                }
                lastSuccessID = insertData.ID;

                EntityManager insertEntMgr = null;
                // The active designer's manager is used for its own drawing, and other drawings
                // are looked up through the project. A missing one skips the drawing quietly.
                if (data.ID == designer.DesignerID)
                {
                    insertEntMgr = designer.EntManager;
                }
                else
                {
                    BaseDesignerData wData = Project.Project.Instance.GetDrawingData(data.ID);
                    if (wData == null)
                        continue;

                    insertEntMgr = wData.EntMgr;
                }

                if (insertEntMgr == null)
                    continue;

                //Order the inserts in the drawing to create the smallest, fastest wires
                List<object> sortedInserts = OrderByProximity(preExistingNetwork.ContainsKey(data.ID) ? preExistingNetwork[data.ID] : new List<ConnectionNode>(), preNetwork.ContainsKey(data.ID) ? preNetwork[data.ID] : new List<ProductInsert>());

                // Items are either ProductInserts (unwired) or ConnectionNodes (pre-existing
                // runs). A node passes its product along with the node itself so ConnectToNetwork
                // can measure the run's size.
                for (var i = 0; i < sortedInserts.Count; i++)
                {
                    ProductInsert current = sortedInserts[i] as ProductInsert;

                    if (current != null)
                    {
                        //We have inserts in preNetwork
                        bool networkSuccess;

                        if (placeLocally)
                        {
                            // With local placement, backbone products go into the host drawing
                            // (insertData). Otherwise they go into the Backbone page.
                            networkSuccess = ConnectToNetwork(current, insertEntMgr, insertData.EntMgr, data.ID, insertData.ID, null, data.ID == lastID && i == sortedInserts.Count - 1);
                        }
                        else
                        {
                            networkSuccess = ConnectToNetwork(current, insertEntMgr, backboneEntMgr, data.ID, backboneID, null, data.ID == lastID && i == sortedInserts.Count - 1);
                        }

                        // A failed device does not stop the loop. The flag is reported once after
                        // all drawings and rooms are processed.
                        if (!networkSuccess)
                        {
                            encounteredAnError = true;
                        }
                    }
                    else
                    {
                        ConnectionNode cn = sortedInserts[i] as ConnectionNode;

                        if (cn != null)
                        {
                            bool networkSuccess;
                            if (placeLocally)
                            {
                                networkSuccess = ConnectToNetwork(cn.Product, insertEntMgr, insertData.EntMgr, data.ID, insertData.ID, cn, data.ID == lastID && i == sortedInserts.Count - 1);
                            }
                            else
                            {
                                networkSuccess = ConnectToNetwork(cn.Product, insertEntMgr, backboneEntMgr, data.ID, backboneID, cn, data.ID == lastID && i == sortedInserts.Count - 1);
                            }

                            if (!networkSuccess)
                            {
                                encounteredAnError = true;
                            }
                        }
                    }
                }
            }

            // Resetting to -1 makes the first air room start a new NECY, because
            // ConnectToAirNetwork opens one whenever the drawing differs from this value.
            currentHubBridgePortDrawingID = -1;

            //Check Rooms for the Radios
            foreach (BaseDesignerData data in spaceDesignViewsList)
            {
                if (!nLightAirRooms.ContainsKey(data.ID))
                    continue; //Go to the next one

                BaseDesignerData insertData = data;

                if (symGroupDrawIDsInDrawings.ContainsKey(data.ID))
                {
                    insertData = symGroupDrawIDsInDrawings[data.ID];
                }

                if (placeLocally && insertData.ID != lastSuccessID)
                {
                    SetStartPosition(insertData);
                }
                lastSuccessID = insertData.ID;

                // Each room is one call, and all rooms of a drawing share the current NECY and
                // radio until the device limit would be exceeded.
                foreach (Room room in nLightAirRooms[data.ID].Keys)
                {
                    bool networkSuccess;
                    if (placeLocally)
                    {
                        networkSuccess = ConnectToAirNetwork(data.ID, room, nLightAirRooms[data.ID][room], insertData.EntMgr, data.ID);
                    }
                    else
                    {
                        networkSuccess = ConnectToAirNetwork(data.ID, room, nLightAirRooms[data.ID][room], backboneEntMgr, backboneID);
                    }
                    
                    if (!networkSuccess)
                    {
                        encounteredAnError = true;
                    }
                }
            }

            //Clear Protected and Refresh Flag (PR) 
            foreach (EntityManager ent in backboneEnts.Keys)
            {
                // Products placed with refreshSymbol set get their refresh flag handled, and
                // sensor patterns are updated for the tracked entities. Changes are pushed to the
                // scene only for the active designer's drawing.
                EntityChanges netChange = ent.CheckProductsForRefreshFlag();
                netChange.Combine(ent.SensorPatternMgr.UpdatePatterns(backboneEnts[ent]));

                if (ent.ParentDesignerID == designer.DesignerID)
                {
                    OGdesigner.SceneRemove(netChange.CombinedRemovedModified);
                    OGdesigner.SceneAdd(netChange.CombinedModifiedAdded);
                }
            }

            // Placements made before the failure stay in the drawings. Only the warning message
            // and the missing success report differ from a full run.
            if (encounteredAnError)
            {
                designer.UI.CancelNotifications();
                designer.UI.ShowNotificationBar("Not all connections could be made.  The project may not be fully networked.", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);

                designer.UndoRedo.ClearAllHistory();
                designer.UI.SetUndoUI(false);
                
                designer.UI.ShowUIBusy(false);
                designer.UseWaitCursor = false;
                Cancel();
                return;
            }

            #endregion

            #endregion

            // Execute reports success and clears state. Then the view zooms to show local
            // placements, or the Backbone page is activated if it isn't already the active
            // designer.
            Execute();

            if (placeLocally)
            {
                OGdesigner.ZoomAll_Animate();
            }
            else
            {
                if(backboneID != designer.DesignerID)
                {
                    BaseDesignerData backboneData = Project.Project.Instance.GetDrawingData(backboneID);
                    if (backboneData != null)
                    {
                        designer.UI.RaiseActivateDesignerFromData(backboneData);
                    }
                }
            }
        }


        /// <summary>
        /// Used by every failed or declined path: it restores the UI, redraws, drops the product
        /// and cursor references, and refreshes the ribbon.
        /// </summary>
        public override void Cancel()
        {
            designer.UI.ShowUIBusy(false);
            designer.UseWaitCursor = false;

            RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Command Canceled");

            OGdesigner.Draw();
            ClearReferences();
            DesignerClasses.ToolBarUI.UpdateRibbonBar(designer as LayoutDesigner);
        }


        /// <summary>
        /// Always returns true. It clears undo history because the erasures and placements were
        /// made without undo records, then marks the project dirty.
        /// </summary>
        public override bool Execute()
        {
            designer.UI.CancelNotifications();
            designer.UI.ShowNotificationBar(string.Format("Project has been successfully networked."), AppUIController.NotificationType.Information, AppUIController.StandardNotificationTime, true);

            designer.UndoRedo.ClearAllHistory();
            designer.UI.SetUndoUI(false);

            designer.UI.ShowUIBusy(false);
            designer.UseWaitCursor = false;
            OGdesigner.Draw();
            ClearReferences();
            DesignerClasses.ToolBarUI.UpdateRibbonBar(designer as LayoutDesigner);

            Project.Project.Instance.IsDirty = true;
            Project.Project.Instance.UI.SetIsDirty();

            RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Command Finished");

            return true;
        }

        #endregion

        #region Network Methods

        /// <summary>
        /// These are the products the command places itself. The catalog check is a
        /// case-insensitive prefix test, so a "NECYD…" catalog counts.
        /// </summary>
        private bool ShouldDeleteProduct(Product prod)
        {
            return prod.IsBridge() || prod.IsGateway() || prod.IsLANCloud() || prod.Catalog.ToLower().StartsWith("necyd");
        }

        /// <summary>
        /// The run is followed through Children[0] only. The ref flags accumulate as it goes: a
        /// critical product before any isolator sets hasCriticalAtStart, one after an isolator sets
        /// hasCriticalAtEnd, and each isolator clears hasCriticalAtEnd. For example, A(critical) →
        /// B(isolator) → C(critical) → D gives start true and end true.
        /// </summary>
        private ConnectionNode GetEndNode(ConnectionNode node, int initialDrawingID, ref bool hasCrossDesignConnect, ref bool hasCriticalAtStart, ref bool hasCriticalAtEnd, bool isolatorReached = false)
        {
            if (node.DrawingID != initialDrawingID)
            {
                hasCrossDesignConnect = true;
            }

            Product product = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);

            if (product != null)
            {
                if (product.IsCritical)
                {
                    if (!isolatorReached)
                    {
                        hasCriticalAtStart = true;
                    }
                    else
                    {
                        hasCriticalAtEnd = true;
                    }
                }
                else if (product.IsCat5Isolator())
                {
                    isolatorReached = true;
                    hasCriticalAtEnd = false;
                }
            }

            if (node.HasChildren)
            {
                return GetEndNode(node.Children[0], initialDrawingID, ref hasCrossDesignConnect, ref hasCriticalAtStart, ref hasCriticalAtEnd, isolatorReached);
            }

            return node;
        }

        /// <summary>
        /// Walks Parent links to the root of the run. ConnectToNetwork uses it for a leaf node that
        /// has a parent, so the device count covers the whole run.
        /// </summary>
        private ConnectionNode GetTopNode(ConnectionNode node)
        {
            if (node.Parent != null)
            {
                return GetTopNode(node.Parent);
            }
            else
            {
                return node;
            }
        }

        /// <summary>
        /// Evaluates which inserts are best improved using existing network instead of 
        /// a new NECY run.
        /// 
        /// If the (preExisting + preNetwork) / (available bridgePorts) ratio is less than
        /// 1.5, then the quickest network will be that two ports of every bridge is dedicated
        /// to the network runs.
        /// 
        /// Otherwise, a HUB will need to be planned, and there will be preference in 
        /// placement of devices near the HUB, or where there is space for more bridges
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="inserts"></param>
        /// <returns></returns>
        private List<object> OrderByProximity(List<ConnectionNode> nodes, List<ProductInsert> inserts)
        {
            // Nodes come first, then inserts. With sparePorts 0, maxNormalInstalls is 6, so 5
            // items keep this order and 10 go through ShortestPathSort. With sparePorts 5 or 6,
            // maxNormalInstalls is 1 or 0 and the order is never changed.
            List<object> output = new List<object>();

            output.AddRange(nodes);
            output.AddRange(inserts);

            int maxNormalInstalls = ((7 - sparePorts) - 1);

            if(output.Count <= 2 || output.Count <= maxNormalInstalls || maxNormalInstalls <= 1)
            {
                return output;
            }

            output = ShortestPathSort(output);
            
            return output;
        }


        /// <summary>
        /// Both item kinds are reduced to ProductInserts so ShortestPath.FindPath works on one
        /// type, and nodes are restored from insertMap afterwards. If two nodes share a product
        /// insert, the map keeps the later one, so both sorted entries become that node.
        /// </summary>
        private List<object> ShortestPathSort(List<object> remaining)
        {
            #region Initial Setup

            List<ProductInsert> insertsToBeNetworked = new List<ProductInsert>();
            Dictionary<ProductInsert, ConnectionNode> insertMap = new Dictionary<ProductInsert, ConnectionNode>();

            for (var i = 0; i < remaining.Count; i++)
            {
                ProductInsert prodInsert = remaining[i] as ProductInsert;
                if (prodInsert != null)
                {
                    insertsToBeNetworked.Add(prodInsert);
                }
                else
                {
                    ConnectionNode cn = remaining[i] as ConnectionNode;
                    if (cn != null)
                    {
                        insertMap[cn.Product] = cn;
                        insertsToBeNetworked.Add(cn.Product);
                    }
                }
            }

            #endregion

            List<ProductInsert> sortedList = ShortestPath.FindPath(insertsToBeNetworked.ToList());

            List<object> output = new List<object>();
            foreach (ProductInsert insert in sortedList)
            {
                if (insertMap.ContainsKey(insert))
                {
                    output.Add(insertMap[insert]);
                }
                else
                {
                    output.Add(insert);
                }
            }

            return output;
        }

        

        #region Connect to Network Methods

        /// <summary>
        /// Handles all connecting logic of nlight air devices
        /// 
        /// Handles all dynamic network generation, assuming cost
        /// is not a factor
        /// </summary>
        /// <param name="dwgID"></param>
        /// <param name="room"></param>
        /// <param name="deviceCount"></param>
        /// <param name="backboneEntMgr"></param>
        /// <param name="backboneDwgID"></param>
        private bool ConnectToAirNetwork(int dwgID, Room room, int deviceCount, EntityManager backboneEntMgr, int backboneDwgID)
        {
            // When the backbone drawing is the active designer, each placed entity is also pushed
            // to the OpenGL scene.
            bool calculateBackboneOnly = backboneDwgID == designer.DesignerID;
            // For example, with a limit of 750, a current load of 700 and a room of 60 devices,
            // 760 > 750 forces a new NECY. A new NECY is also forced when none exists yet or the
            // room's drawing differs from the last.
            bool generateNewNECY = curNECY.DrawingID < 0 || devicesOnCurrentNECY + deviceCount > maxDevicesPerNECY || currentHubBridgePortDrawingID != dwgID;

            #region NECY Radio Run

            if (!backboneEnts.ContainsKey(backboneEntMgr))
            {
                backboneEnts[backboneEntMgr] = new List<Entity>();
            }

            if (generateNewNECY)
            {
                totalNECYs += 1;

                // A new row is opened 8 units up only when a NECY already exists, so the first
                // NECY sits at the start Y.
                if (curNECY.DrawingID >= 0)
                {
                    currentY[backboneDwgID] += 8; //Offsets y by this value
                }

                currentHubBridgePortDrawingID = dwgID;
                devicesOnCurrentNECY = 0;

                DrawingEntity prevNECY = curNECY;
                ProductInsert necyInsert = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + xOffsetNECY, currentY[backboneDwgID], NECYProd.CalcMountingHeight()), NECYProd);
                curNECY = new DrawingEntity(backboneDwgID, necyInsert);
                necyInsert.Name = $"NECY{totalNECYs}";
                necyInsert.refreshSymbol = true;

                backboneEnts[backboneEntMgr].Add(necyInsert);
                backboneEnts[backboneEntMgr].Add(necyInsert.BlockReference);

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { necyInsert });
                }

                //Wire connect
                if (curLANCloud.DrawingID >= 0)
                {
                    // totalNECYs is already incremented, so NECY 1, 21, 41 and so on wire to the
                    // LAN cloud by Ethernet, and every other NECY wires to the previous one. A
                    // NECY chains to the LAN directly when no previous NECY exists.
                    if (totalNECYs % 20 == 1 || prevNECY.DrawingID < 0)
                    {
                        if (!ConnectInserts(curLANCloud, curNECY, ethernetWireType))
                            return false;
                    }
                    else
                    {
                        if (!ConnectInserts(prevNECY, curNECY, ethernetWireType))
                            return false;
                    }
                }

                // Each new NECY gets exactly one radio on the hub column, linked by USB. Rooms are
                // then attached to that radio until the next NECY is created.
                totalRadios += 1;
                ProductInsert radioInsert = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + XOffsetHubBridge, currentY[backboneDwgID], NECYProd.CalcMountingHeight()), RadioProd);
                curRadio = new DrawingEntity(backboneDwgID, radioInsert);
                radioInsert.Name = $"{Project.Project.Instance.settings.User.RadioNamingConvention}{totalRadios}";
                radioInsert.refreshSymbol = true;

                backboneEnts[backboneEntMgr].Add(radioInsert);
                backboneEnts[backboneEntMgr].Add(radioInsert.BlockReference);

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { radioInsert });
                }

                //Wire connect
                if(!ConnectInserts(curNECY, curRadio, USBWireType))
                {
                    return false;
                }

                // The drawing-name label is written only on the Backbone page. Local placement
                // sits beside the devices, so it has no label.
                if (!placeLocally)
                {
                    BaseDesignerData wData = Project.Project.Instance.GetDrawingData(dwgID);
                    if (wData != null && !string.IsNullOrWhiteSpace(wData.Name))
                    {
                        Text hubBridgeText = backboneEntMgr.CreateText(new Vector3(initialX[backboneDwgID] + XOffsetRadioText, currentY[backboneDwgID] - 2.5, 0), $"{wData.Name} - nLight Air", null, null, -1, EntityManager.Bucket.Other);
                        hubBridgeText.Color = Color.Black;
                        hubBridgeText.Font = new Font("Arial", 1);
                        hubBridgeText.HorizontalAlignment = Text.HAlign.Left;
                        hubBridgeText.VerticalAlignment = Text.VAlign.Bottom;
                        hubBridgeText.IsScreenLocked = false;
                        hubBridgeText.HasWipeout = true;
                        hubBridgeText.Orientation = 0;
                        backboneEnts[backboneEntMgr].Add(hubBridgeText);

                        if (calculateBackboneOnly)
                        {
                            OGdesigner.SceneAdd(new[] { hubBridgeText });
                        }
                    }
                }

                
            }

            #endregion

            //Update Rooms On Radio
            Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(curRadio.EntityID, backboneDwgID, dwgID, new List<Room>() { room }, true);

            // The room's devices count toward the current NECY whether or not a new one was
            // created, which drives the next call's overflow check.
            devicesOnCurrentNECY += deviceCount;

            return true;
        }


        /// <summary>
        /// Handles all the connecting logic of a networkable device
        /// 
        /// If there are spare ports, a backbone run is established as the
        /// preferred installation method as it is more flexible in terms of
        /// cable runs
        /// </summary>
        /// <param name="insert"></param>
        /// <param name="insertEntMgr"></param>
        /// <param name="backboneEntMgr"></param>
        /// <param name="insertDwgID"></param>
        /// <param name="backboneDwgID"></param>
        /// <param name="insertNode"></param>
        /// <param name="lastConnection"></param>
        private bool ConnectToNetwork(ProductInsert insert, EntityManager insertEntMgr, EntityManager backboneEntMgr, int insertDwgID, int backboneDwgID, ConnectionNode insertNode = null, bool lastConnection = false)
        {
            // Returning false here marks the run as not fully networked in Start, without
            // throwing.
            if(insert == null || insertEntMgr == null)
            {
                return false;
            }

            bool calculateBackboneOnly = backboneDwgID == designer.DesignerID;

            if (!backboneEnts.ContainsKey(backboneEntMgr))
            {
                backboneEnts[backboneEntMgr] = new List<Entity>();
            }

            // A leaf node with a parent is a reference into a run, so the count is taken from the
            // run's root. Otherwise it is taken from the node itself. A new insert uses its
            // product's NetworkSize, and a missing product or missing properties fail the call.
            int runDeviceCount = 0;
            if (insertNode != null)
            {
                //If there are children nodes, we don't have to backtrack to the top to find the device count
                //Otherwise, its the same as the product network size
                if (!insertNode.HasChildren && insertNode.Parent != null) //This is a reference node (i.e. a sensor in a group if forward tracking)
                {
                    runDeviceCount = GetRunDeviceCount(GetTopNode(insertNode));
                }
                else
                {
                    runDeviceCount = GetRunDeviceCount(insertNode);
                }
            }
            else
            {
                //For products that aren't part of the existing network, get their product data to check their network size
                Product checkProd = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                if (checkProd == null)
                    return false;

                ConnectivityProperties connectProps = checkProd.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
                if (connectProps == null)
                    return false;

                runDeviceCount = connectProps.NetworkSize;
            }
            
            // Symbol group drawings are mapped to their host drawing, so devices inside a group
            // share the host's hub port rather than forcing a new one.
            int physicalID = insertDwgID;
            SymbolGroup sg = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(insertDwgID);
            if (sg != null)
            {
                DrawingEntity? ent = sg.GetInsertForDrawingID(insertDwgID);
                if (ent != null)
                {
                    BaseDesignerData designData = Project.Project.Instance.GetDrawingData(ent.Value.DrawingID);
                    if (designData != null)
                    {
                        physicalID = designData.ID;
                    }
                }
            }

            // With hubs in use, a new bridge is needed when at most 1 port is left and this is not
            // the last device. The last device may take a bridge's final port. For example, with
            // sparePorts 0 a bridge takes 6 devices, and then a seventh non-last device breaks the
            // line.
            bool breakLine = (!noHUBs && !lastConnection && remainingBridgePorts <= 1) || (lastConnection && remainingBridgePorts <= 0);
            // A new hub port is needed when the drawing changes, or when a new bridge is needed
            // and the port already carries maxBridgesPerHubPort bridges. For example, with a limit
            // of 3, a fourth bridge opens a new port instead.
            bool createNewHub = !noHUBs && (currentHubBridgePortDrawingID != physicalID || ((breakLine) && !(bridgesOnCurrentHubPort < maxBridgesPerHubPort)));
            // A new hub port with none left on the current hub means a whole new hub, which is
            // called the toolbox page here.
            bool createToolboxPage = !noHUBs && (createNewHub && !(remainingHubPorts > 0));
            bool createHubBridge;

            // A new NECY is needed when none exists yet, when the load plus this run plus the
            // equipment about to be placed (2 for a new hub and bridge, 1 for a bridge) exceeds
            // the limit, or when a new hub is needed and the NECY has no ports left. For example,
            // 741 + 8 + 2 = 751 > 750.
            if (curNECY.DrawingID >= 0)
            {
                if (devicesOnCurrentNECY + runDeviceCount + (createToolboxPage ? 2 : (breakLine ? 1 : 0)) <= maxDevicesPerNECY)
                {
                    createHubBridge = createToolboxPage ? remainingNECYPorts <= 0 : false;
                }
                else
                {
                    createHubBridge = true;
                }
            }
            else
            {
                createHubBridge = true;
            }

            bool reusingPort = false;

            #region Generate Toolbox Page

            // Branch 1 places a new NECY, a hub and a first bridge on a fresh row. Forcing the
            // flags true keeps the later branches skipped and makes the label code run.
            if (createHubBridge)
            {
                createNewHub = true;
                breakLine = true;
                createToolboxPage = true;
                totalNECYs += 1;

                if (curNECY.DrawingID >= 0)
                {
                    currentY[backboneDwgID] += 8; //Offsets y by this value
                }

                DrawingEntity prevNECY = curNECY;
                ProductInsert necyInsert = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + xOffsetNECY, currentY[backboneDwgID], NECYProd.CalcMountingHeight()), NECYProd);
                curNECY = new DrawingEntity(backboneDwgID, necyInsert);
                necyInsert.Name = $"{Project.Project.Instance.settings.User.NECYNamingConvention}{totalNECYs}";
                necyInsert.refreshSymbol = true;

                backboneEnts[backboneEntMgr].Add(necyInsert);
                backboneEnts[backboneEntMgr].Add(necyInsert.BlockReference);

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { necyInsert });
                }

                devicesOnCurrentNECY = 0;
                // A fresh NECY keeps one port for a later hub, because the hub placed below uses
                // its first port.
                remainingNECYPorts = 1;

                //Wire connect
                if (curLANCloud.DrawingID >= 0)
                {
                    if (totalNECYs % 20 == 1 || prevNECY.DrawingID < 0)
                    {
                        if (!ConnectInserts(curLANCloud, curNECY, ethernetWireType))
                            return false;
                    }
                    else
                    {
                        if (!ConnectInserts(prevNECY, curNECY, ethernetWireType))
                            return false;
                    }
                }

                ProductInsert insertHubBridge = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + XOffsetHubBridge, currentY[backboneDwgID], BridgeProd.CalcMountingHeight()), BridgeProd);
                curHubBridge = new DrawingEntity(backboneDwgID, insertHubBridge);

                // With noHUBs the hub is the only bridge, so it takes the bridge naming convention
                // (with hubCount as suffix) and devices wire to it directly.
                if (noHUBs)
                {
                    insertHubBridge.Name = $"{Project.Project.Instance.settings.User.BridgeNamingConvention}{hubCount}";
                }
                else
                {
                    insertHubBridge.Name = $"HUB {hubCount}";
                }

                insertHubBridge.refreshSymbol = true;

                backboneEnts[backboneEntMgr].Add(insertHubBridge);
                backboneEnts[backboneEntMgr].Add(insertHubBridge.BlockReference);

                ++hubCount;
                // Each hub and bridge counts as one device on the NECY, which is why the overflow
                // check above reserves room for them.
                devicesOnCurrentNECY += 1;

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { insertHubBridge });
                }

                // The hub port is keyed by the host drawing of a symbol group, matching the
                // comparison at the top. For plain drawings this is the insert's own drawing.
                currentHubBridgePortDrawingID = physicalID;
                bridgesOnCurrentHubPort = 1;
                // One hub port feeds the first bridge placed below, leaving 7 - sparePorts - 1 for
                // later bridge rows.
                remainingHubPorts = 7 - sparePorts - 1;
                remainingBridgePorts = 7 - sparePorts;

                createNewHub = true;
                if (!ConnectInserts(curNECY, curHubBridge, defaultWireType))
                {
                    return false;
                }

                // Without hubs the hub itself is the device bridge. Otherwise a first bridge is
                // placed on the bridge column and wired to the hub.
                if (noHUBs)
                {
                    curBridge = curHubBridge;
                }
                else
                {
                    ProductInsert insertBridge = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + XOffsetInitialBridge, currentY[backboneDwgID], BridgeProd.CalcMountingHeight()), BridgeProd);
                    curBridge = new DrawingEntity(backboneDwgID, insertBridge);
                    insertBridge.Name = $"{Project.Project.Instance.settings.User.BridgeNamingConvention}{bridgeCount}";

                    backboneEnts[backboneEntMgr].Add(insertBridge);
                    backboneEnts[backboneEntMgr].Add(insertBridge.BlockReference);

                    insertBridge.refreshSymbol = true;
                    ++bridgeCount;
                    devicesOnCurrentNECY += 1;

                    if (calculateBackboneOnly)
                    {
                        OGdesigner.SceneAdd(new[] { insertBridge });
                    }

                    //Wire connect
                    if (!ConnectInserts(curHubBridge, curBridge, defaultWireType))
                    {
                        return false;
                    }
                }
            }
            #endregion

            #region Generate a new HUB

            else if (createToolboxPage)
            {
                // Branch 2 places a new hub on the current NECY on a new row, using one of the
                // NECY's hub ports, and then a first bridge under it.
                createNewHub = true;
                breakLine = true;

                currentY[backboneDwgID] += 8; //Offsets y by this value

                ProductInsert insertHubBridge = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + XOffsetHubBridge, currentY[backboneDwgID], BridgeProd.CalcMountingHeight()), BridgeProd);
                curHubBridge = new DrawingEntity(backboneDwgID, insertHubBridge);

                insertHubBridge.Name = $"HUB {hubCount}";

                backboneEnts[backboneEntMgr].Add(insertHubBridge);
                backboneEnts[backboneEntMgr].Add(insertHubBridge.BlockReference);
                insertHubBridge.refreshSymbol = true;

                ++hubCount;
                devicesOnCurrentNECY += 1;

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { insertHubBridge });
                }

                currentHubBridgePortDrawingID = physicalID;
                bridgesOnCurrentHubPort = 1;
                remainingHubPorts = 7 - sparePorts - 1;
                remainingBridgePorts = 7 - sparePorts;
                // This uses the NECY's second port. Once it reaches 0, the next new hub falls into
                // branch 1 and a new NECY.
                remainingNECYPorts -= 1;

                createNewHub = true;
                if (!ConnectInserts(curNECY, curHubBridge, defaultWireType))
                {
                    return false;
                }

                ProductInsert insertBridge = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + XOffsetInitialBridge, currentY[backboneDwgID], BridgeProd.CalcMountingHeight()), BridgeProd);
                curBridge = new DrawingEntity(backboneDwgID, insertBridge);
                insertBridge.Name = $"{Project.Project.Instance.settings.User.BridgeNamingConvention}{bridgeCount}";

                backboneEnts[backboneEntMgr].Add(insertBridge);
                backboneEnts[backboneEntMgr].Add(insertBridge.BlockReference);

                insertBridge.refreshSymbol = true;
                ++bridgeCount;
                devicesOnCurrentNECY += 1;

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { insertBridge });
                }

                //Wire connect
                if (!ConnectInserts(curHubBridge, curBridge, defaultWireType))
                {
                    return false;
                }
            }
            #endregion

            #region Generate New Bridge

            else if (createNewHub)
            {
                // Branch 3 places a new bridge row on a free port of the current hub.
                breakLine = true;
                currentY[backboneDwgID] += 8; //Offsets y by this value

                ProductInsert insertBridge = backboneEntMgr.AddProductLocation(new Vector3(initialX[backboneDwgID] + XOffsetInitialBridge, currentY[backboneDwgID], BridgeProd.CalcMountingHeight()), BridgeProd);
                curBridge = new DrawingEntity(backboneDwgID, insertBridge);
                insertBridge.Name = $"{Project.Project.Instance.settings.User.BridgeNamingConvention}{bridgeCount}";

                backboneEnts[backboneEntMgr].Add(insertBridge);
                backboneEnts[backboneEntMgr].Add(insertBridge.BlockReference);

                insertBridge.refreshSymbol = true;
                ++bridgeCount;
                devicesOnCurrentNECY += 1;

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { insertBridge });
                }

                // A new port for the same host drawing as the last one suppresses the duplicate
                // drawing-name label and separator line below.
                reusingPort = currentHubBridgePortDrawingID == physicalID;
                currentHubBridgePortDrawingID = physicalID;
                bridgesOnCurrentHubPort = 1;
                // One hub port is used by the new bridge row, and the new bridge starts with full
                // ports.
                remainingHubPorts -= 1;
                remainingBridgePorts = 7 - sparePorts;

                createNewHub = true;
                if (!ConnectInserts(curHubBridge, curBridge, defaultWireType))
                {
                    return false;
                }
            }
            #endregion

            #region Generate Second Bridge

            else if (breakLine)
            {
                // Branch 4 chains another bridge on the same row and hub port, 10 units right of
                // the previous bridge's connection point, wired bridge-to-bridge.
                DrawingEntity prevBridge = curBridge;
                ProductInsert prevInsert = prevBridge.Ent as ProductInsert;

                ProductInsert insertBridge = backboneEntMgr.AddProductLocation(new Vector3(prevInsert.GetConnectionLoc().X + XOffsetSpaceBetweenBridges, currentY[backboneDwgID], BridgeProd.CalcMountingHeight()), BridgeProd);
                curBridge = new DrawingEntity(backboneDwgID, insertBridge);
                insertBridge.Name = $"{Project.Project.Instance.settings.User.BridgeNamingConvention}{bridgeCount}";

                backboneEnts[backboneEntMgr].Add(insertBridge);
                backboneEnts[backboneEntMgr].Add(insertBridge.BlockReference);

                insertBridge.refreshSymbol = true;
                ++bridgeCount;
                devicesOnCurrentNECY += 1;

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { insertBridge });
                }

                bridgesOnCurrentHubPort += 1;
                remainingBridgePorts = 7 - sparePorts;

                //Wire connect
                if (!ConnectInserts(prevBridge, curBridge, defaultWireType))
                {
                    return false;
                }
            }
            #endregion

            #region Add Text to Bridge Symbols

            // The drawing-name label and separator line are drawn only on the Backbone page, only
            // with hubs, and only for a new port serving a different drawing. Branch 4 leaves
            // createNewHub false, so chained bridges get no label.
            if (!noHUBs && createNewHub && !reusingPort && !placeLocally)
            {
                BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(insertDwgID);

                if (drawData != null && !string.IsNullOrWhiteSpace(drawData.Name))
                {
                    Text hubBridgeText = backboneEntMgr.CreateText(new Vector3(initialX[backboneDwgID], currentY[backboneDwgID] - 2.5, 0), drawData.Name, null, null, -1, EntityManager.Bucket.Other);
                    hubBridgeText.Color = Color.Black;
                    hubBridgeText.Font = new Font("Arial", 1);
                    hubBridgeText.HorizontalAlignment = Text.HAlign.Left;
                    hubBridgeText.VerticalAlignment = Text.VAlign.Bottom;
                    hubBridgeText.IsScreenLocked = false;
                    hubBridgeText.HasWipeout = true;
                    hubBridgeText.Orientation = 0;
                    backboneEnts[backboneEntMgr].Add(hubBridgeText);

                    if (calculateBackboneOnly)
                    {
                        OGdesigner.SceneAdd(new[] { hubBridgeText });
                    }
                }

                // The separator runs 100 units right from the row's origin, 4.5 below the row,
                // under the text placed 2.5 below it.
                Vector3[] verts = new[] { new Vector3(initialX[backboneDwgID], currentY[backboneDwgID] - 4.5, 0), new Vector3(initialX[backboneDwgID] + XOffsetLineWidth, currentY[backboneDwgID] - 4.5, 0) };
                Polyline toolboxline = backboneEntMgr.CreateLine(verts.ToArray(), null, null, -1);
                backboneEnts[backboneEntMgr].Add(toolboxline);

                if (calculateBackboneOnly)
                {
                    OGdesigner.SceneAdd(new[] { toolboxline });
                }
            }
            #endregion

            // Only a successful bridge link adds the device's run size to the NECY load and uses a
            // bridge port. On failure, both counters are left as they were.
            if (NetworkToBridge(curBridge.Ent as ProductInsert, insert, insertEntMgr, backboneEntMgr, insertDwgID, backboneDwgID))
            {
                devicesOnCurrentNECY += runDeviceCount;
                remainingBridgePorts -= 1;
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// The lookup order is the project schedule, then the online product database (when not
        /// offline and favorites-only is off), then favorites. A blank catalog returns null at
        /// once, and each addition sets needToolboxRefresh.
        /// </summary>
        private Product GetProduct(string catalog)
        {
            if (string.IsNullOrWhiteSpace(catalog))
                return null;

            #region Search Project Schedule
            if (Project.Project.Instance.ProductSchedule != null)
            {
                Product output = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog);
                if (output != null)
                {
                    return output;
                }
            }
            #endregion

            #region Search PDM
            if (!Project.Project.Instance.settings.OfflineMode && !useFavorites)
            {
                // A placeholder custom control is added to the schedule and filled from the
                // database. On failure it is removed again so the schedule keeps no empty entry.
                Product newCustProd = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                newCustProd.Catalog = catalog;

                if (newCustProd != null)
                {
                    var pController = new SelectionController();
                    var progressListener = new Progress<ProductProgress>();
                    progressListener.ProgressChanged += AProgress_ProgressChanged;

                    bool success = pController.RefreshProductFromPDM(newCustProd, progressListener, true, true, true, true, null, false);
                    if (success)
                    {
                        newCustProd.ResetDeviceProperties();
                        Project.Project.Instance.ProductSchedule.RegenerateSymbols(newCustProd);
                        // The label is generated from the manufacturer and catalog against the
                        // current schedule items.
                        newCustProd.Label = ProductManager.ControlLabelFromCatalog(newCustProd.Manufacturer, newCustProd.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());

                        needToolboxRefresh = true;
                        return newCustProd;
                    }
                    else
                    {
                        Project.Project.Instance.ProductSchedule.RemoveItem(newCustProd.ID, false, true, true);
                    }
                }
            }
            #endregion

            #region Search Favorites
            if (Project.Project.Instance.FavManager != null)
            {
                foreach (Product favProd in Project.Project.Instance.FavManager.SearchFavorites(catalog))
                {
                    if (favProd == null)
                        continue;

                    if (string.IsNullOrWhiteSpace(favProd.Catalog))
                        continue;

                    // Favorites match on an exact catalog string compared case-insensitively. The
                    // first match is added to the schedule and returned.
                    if (favProd.Catalog.ToUpperInvariant() == catalog.ToUpperInvariant())
                    {
                        needToolboxRefresh = true;
                        return Project.Project.Instance.ProductSchedule.AddNewScheduleItem(favProd);
                    }
                }
            }
            #endregion

            return null;
        }

        /// <summary>
        /// Forwards database download progress text to the UI status bar while GetProduct refreshes
        /// a product.
        /// </summary>
        private void AProgress_ProgressChanged(object sender, ProductProgress e)
        {
            if (designer != null && designer.UI != null)
            {
                designer.UI.RaiseUpdateUIStatus1(e.Status);
            }
        }

        /// <summary>
        /// Called by both Execute and Cancel. It resets the cursors to the empty -1 entities and
        /// drops product, wire-type and room references.
        /// </summary>
        private void ClearReferences()
        {
            LANProd = null;
            NECYProd = null;
            BridgeProd = null;
            RadioProd = null;

            curLANCloud = new DrawingEntity(-1, -1);
            curNECY = new DrawingEntity(-1, -1);
            curHubBridge = new DrawingEntity(-1, -1);
            curRadio = new DrawingEntity(-1, -1);
            curBridge = new DrawingEntity(-1, -1);
            backboneEnts = null;

            defaultWireType = null;
            ethernetWireType = null;
            USBWireType = null;

            nLightAirRooms = null;
        }

        #region Wire Methods

        /// <summary>
        /// Connect two ProductInserts
        /// </summary>
        /// <param name="DrawEntA"></param>
        /// <param name="DrawEntB"></param>
        /// <param name="wireProduct"></param>
        /// <returns></returns>
        private bool ConnectInserts(DrawingEntity DrawEntA, DrawingEntity DrawEntB, Product wireProduct)
        {
            // Both ends must be ProductInserts and the wire product must have a line style.
            // Otherwise it returns false and the caller stops networking that device.
            ProductInsert insertA = DrawEntA.Ent as ProductInsert;
            ProductInsert insertB = DrawEntB.Ent as ProductInsert;

            if (insertA == null || insertB == null || wireProduct == null)
                return false;

            Polyline wireLine = wireProduct.GetWireLineStyle();
            if (wireLine == null)
            {
                return false;
            }

            // With local placement, default-wire links between backbone products are drawn as
            // bridge tags through NetworkToBridge, with A as the bridge and B as the insert,
            // instead of a spline.
            if(placeLocally && wireProduct.ID == defaultWireType.ID)
            {
                EntityManager curEntMgr = null;
                EntityManager newEntMgr = null;

                if (DrawEntA.DrawingID == designer.DesignerID)
                {
                    curEntMgr = designer.EntManager;
                }
                else
                {
                    curEntMgr = Project.Project.Instance.GetDrawingData(DrawEntA.DrawingID).EntMgr;
                }

                if (DrawEntB.DrawingID == designer.DesignerID)
                {
                    newEntMgr = designer.EntManager;
                }
                else
                {
                    newEntMgr = Project.Project.Instance.GetDrawingData(DrawEntB.DrawingID).EntMgr;
                }
                
                return NetworkToBridge(insertA, insertB, newEntMgr, curEntMgr, DrawEntB.DrawingID, DrawEntA.DrawingID);
            }
            
            EntityManager DE_EntityManagerA = null;
            EntityManager DE_EntityManagerB = null;
            // The active designer's manager is used for its drawing, and other drawings are looked
            // up. B reuses A's manager when both share a drawing.
            if (DrawEntA.DrawingID == designer.DesignerID)
            {
                DE_EntityManagerA = designer.EntManager;
            }
            else
            {
                BaseDesignerData DE_DatabaseA = Project.Project.Instance.GetDrawingData(DrawEntA.DrawingID);
                if (DE_DatabaseA == null)
                    return false;

                DE_EntityManagerA = DE_DatabaseA.EntMgr;
            }

            if (DrawEntA.DrawingID == DrawEntB.DrawingID)
            {
                DE_EntityManagerB = DE_EntityManagerA;
            }
            else if (DrawEntB.DrawingID == designer.DesignerID)
            {
                DE_EntityManagerB = designer.EntManager;
            }
            else
            {
                BaseDesignerData DE_DatabaseB = Project.Project.Instance.GetDrawingData(DrawEntB.DrawingID);
                if (DE_DatabaseB == null)
                    return false;

                DE_EntityManagerB = DE_DatabaseB.EntMgr;
            }

            if (DE_EntityManagerA == null || DE_EntityManagerB == null)
                return false;

            // The wire goes on a child layer of the Wires system layer named after the wire
            // product's label. layerAdded tells the layers panel to refresh.
            int wireLayer = 0;
            bool layerAdded = DetermineWireLayer(wireProduct, ref wireLayer, designer.EntManager);

            // Connect the two inserts
            if (DrawEntA.DrawingID == DrawEntB.DrawingID)
            {
                //Connect to a drawing
                List<Entity> entsToHide = new List<Entity>();
                // Within one drawing, a single spline is drawn between the two connection points
                // with an offset curve from CreateWire, and it is registered as one connection. An
                // exception from AddConnections2 returns false.
                CustomSpline CSpline = new CustomSpline(insertA.GetConnectionLoc(), insertB.GetConnectionLoc(), new List<Vector3>());
                if (CSpline == null)
                    return false;
                
                Spline wire = CreateWire(CSpline, wireLine.Color, wireLine.Style, false, wireLayer, DE_EntityManagerA);
                if (wire == null)
                    return false;

                try
                {
                    Project.Project.Instance.Connections.AddConnections2(new[] { DrawEntA, DrawEntB }, new List<Spline>() { wire }, wireProduct.ID, ref entsToHide, true);
                }
                catch
                {
                    return false;
                }

                #region Wire Labels

                //Wire Labels
                EntityChanges changeList = null;

                // When length labels are shown, the two ends and the wire are synced. Removed or
                // modified labels leave the scene here and are added back with the wire below.
                if (DE_EntityManagerA.WireLengthLabels.ShowWireLabels)
                {
                    changeList = DE_EntityManagerA.WireLengthLabels.SyncLabels(new List<Entity>() { insertA, insertB, wire });
                    if (changeList.HasChanges)
                    {
                        if (DrawEntA.DrawingID == designer.DesignerID)
                        {
                            OGdesigner.SceneRemove(changeList.CombinedRemovedModified);
                        }
                    }
                }
                #endregion

                #region Layers and refresh

                if (layerAdded)
                {
                    OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                }

                // The wire is added once even if the label sync already reported it as added.
                List<Entity> toAdd = new List<Entity>();
                if(changeList != null)
                    toAdd.AddRange(changeList.CombinedModifiedAdded);
                if (!toAdd.Contains(wire))
                    toAdd.Add(wire);
                
                if (DrawEntA.DrawingID == designer.DesignerID)
                {
                    OGdesigner.SceneAdd(toAdd);
                }
                #endregion
            }
            else
            {
                List<ConnectionNode> result = null;
                List<Entity> entsToHide = new List<Entity>();
                try
                {
                    // Across drawings, the connection is recorded as a bridge link and drawn as
                    // tag stubs at each end. Further tags go on symbol group host inserts, so the
                    // link is visible where the group is placed.
                    result = Project.Project.Instance.Connections.AddBridgeConnections2(DrawEntA.DrawingID, DrawEntA.EntityID, insertB, DrawEntB.DrawingID, wireProduct.ID, ref entsToHide);
                }
                catch
                {
                    return false;
                }

                CreateCrossConnectTags(result.FirstOrDefault(), DrawEntA, DrawEntB, wireProduct, wireLayer, wireLine, layerAdded);

                SymbolGroup group0 = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(DrawEntA.DrawingID);
                if(group0 != null)
                {
                    DrawingEntity? symbolInsert = group0.GetInsertForDrawingID(DrawEntA.DrawingID);
                    if(symbolInsert != null)
                    {
                        CreateCrossConnectTags(result.FirstOrDefault(), symbolInsert.Value, DrawEntB, wireProduct, wireLayer, wireLine, layerAdded);
                    }
                }

                SymbolGroup group1 = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(DrawEntB.DrawingID);
                if(group1 != null)
                {
                    DrawingEntity? symbolInsert = group1.GetInsertForDrawingID(DrawEntB.DrawingID);
                    if (symbolInsert != null)
                    {
                        CreateCrossConnectTags(result.FirstOrDefault(), DrawEntA, symbolInsert.Value, wireProduct, wireLayer, wireLine, layerAdded);
                    }
                }
            }

            return true;
        }


        private void CreateCrossConnectTags(ConnectionNode result, DrawingEntity DrawEntA, DrawingEntity DrawEntB, Product wireType, int wireLayer, Polyline wireLineStyle, bool LayerAdded)
        {
            // Both entities are cast directly, so they must hold ProductInserts. Each end gets a
            // text tag and a short stub spline whose position depends on how many same-type
            // connections that end already has.
            ProductInsert insertA = (ProductInsert)DrawEntA.Ent;
            ProductInsert insertB = (ProductInsert)DrawEntB.Ent;

            #region Creating the first wire label

            bool stackUp0 = false;
            bool pushLeft0 = true;

            // Counting same-type connections picks the tag corner: 1 gives lower-left, 2
            // upper-left, 3 upper-right, 4 lower-right, and 5 or more upper-left, where the loop
            // stops. This spreads the tags of a product with several links.
            List<ConnectionNode> foundNodes = Project.Project.Instance.Connections.FindAllProductConnections(DrawEntA.EntityID, DrawEntA.DrawingID);

            int similarProducts = 0;
            foreach (ConnectionNode node in foundNodes)
            {
                if (node.WireTypeID != wireType.ID)
                    continue;

                ++similarProducts;
                if (similarProducts == 2)
                {
                    stackUp0 = true;
                }
                else if (similarProducts == 3)
                {
                    pushLeft0 = false;
                }
                else if (similarProducts == 4)
                {
                    stackUp0 = false;
                }
                else
                {
                    stackUp0 = true;
                    pushLeft0 = true;
                    break;
                }
            }

            // Tags sit 3 feet from the connection point, converted to drawing units.
            double stackUpValue0 = Project.Project.Instance.Units.ConvertFeetTo(3, true);
            double xOffset0 = -stackUpValue0;
            double yOffset0 = stackUpValue0;
            Text.HAlign hAlignment0 = Text.HAlign.Right;
            Text.VAlign vAlignment0 = Text.VAlign.Bottom;

            if (!pushLeft0) // We do not want the text to be pushed left, so we change some parameters
            {
                xOffset0 = stackUpValue0;
                hAlignment0 = Text.HAlign.Left;
            }

            if (!stackUp0) // We do not want the text to stack up, so we change some parameters
            {
                yOffset0 = -stackUpValue0;
                vAlignment0 = Text.VAlign.Top;
            }

            //create the text, create the first half of the drawing connection
            string connectionTagText0 = GetConnectionTagText(DrawEntA, DrawEntB, wireType.ID);
            // The tag text names the other end. Its alignment points away from the connection
            // point so the text doesn't overlap the symbol.
            Text wireHalfText0 = Project.Project.Instance.GetDrawingEntities(DrawEntA.DrawingID).CreateText(new Vector3(insertA.GetConnectionLoc().X, insertA.GetConnectionLoc().Y, 0) + new Vector3(xOffset0, yOffset0, 0),
                        connectionTagText0, wireLineStyle.Color, Project.Project.Instance.GetDrawingEntities(DrawEntA.DrawingID).ProductLabelHeight, hAlignment0, vAlignment0, wireLayer, EntityManager.Bucket.WireText);

            wireHalfText0.HasWipeout = true;
            // The stub runs from the tag back to the connection point. wireDirection is true when
            // exactly one of pushLeft and stackUp is set, which flips the stub's bow to the other
            // side.
            Spline newSpline0 = CreateWire(new CustomSpline(new Vector3(insertA.GetConnectionLoc().X, insertA.GetConnectionLoc().Y, 0) + new Vector3(xOffset0, yOffset0, 0), new Vector3(insertA.GetConnectionLoc().X, insertA.GetConnectionLoc().Y, 0), new List<Vector3>()), wireLineStyle.Color, wireLineStyle.Style, false, wireLayer, Project.Project.Instance.GetDrawingEntities(DrawEntA.DrawingID), !(pushLeft0 == stackUp0));
            newSpline0.StartCap = new LineCap(LineCap.CapStyle.Round);
            

            // The stub and text carry the connection node's ID. The A side sets the wire type on
            // the node's parent and the B side on the node itself, so both ends of the link are
            // typed.
            newSpline0.ConnectionID = result.ID;
            wireHalfText0.ConnectionID = result.ID;

            result.Parent.WireTypeID = wireType.ID;
            
            #endregion
            
            #region Creating the second wire label 

            // do exactly what we did for the first wire, but this time for the second wire
            bool stackUp1 = false;
            bool pushLeft1 = true;
            List<ConnectionNode> foundNodes1 = Project.Project.Instance.Connections.FindAllProductConnections(DrawEntB.EntityID, DrawEntB.DrawingID);

            int similarProducts1 = 0;
            foreach (ConnectionNode node in foundNodes1)
            {
                if (node.WireTypeID != wireType.ID)
                    continue;

                ++similarProducts1;
                if (similarProducts1 == 2)
                {
                    stackUp1 = true;
                }
                else if (similarProducts1 == 3)
                {
                    pushLeft1 = false;
                }
                else if (similarProducts1 == 4)
                {
                    stackUp1 = false;
                }
                else
                {
                    stackUp1 = true;
                    pushLeft1 = true;
                    break;
                }
            }

            // Same placement rules as the first end, counted on B's own connections.
            double stackUpValue1 = Project.Project.Instance.Units.ConvertFeetTo(3, true);
            double xOffset1 = -stackUpValue1;
            double yOffset1 = stackUpValue1; 
            Text.HAlign hAlignment1 = Text.HAlign.Right;
            Text.VAlign vAlignment1 = Text.VAlign.Bottom;

            if (!pushLeft1) // We do not want the text to be pushed left, so we change some parameters
            {
                xOffset1 = stackUpValue1;
                hAlignment1 = Text.HAlign.Left;
            }

            if (!stackUp1) // We do not want the text to stack up, so we change some parameters
            {
                yOffset1 = -stackUpValue1;
                vAlignment1 = Text.VAlign.Top;
            }

            string connectionTagText1 = GetConnectionTagText(DrawEntB, DrawEntA, wireType.ID);
            Text wireHalfText1 = Project.Project.Instance.GetDrawingEntities(DrawEntB.DrawingID).CreateText(new Vector3(insertB.GetConnectionLoc().X, insertB.GetConnectionLoc().Y, 0) + new Vector3(xOffset1, yOffset1, 0), 
                connectionTagText1, wireLineStyle.Color, Project.Project.Instance.GetDrawingEntities(DrawEntB.DrawingID).ProductLabelHeight, hAlignment1, vAlignment1, wireLayer, EntityManager.Bucket.WireText);

            wireHalfText1.HasWipeout = true;
            Spline newSpline1 = CreateWire(new CustomSpline(new Vector3(insertB.GetConnectionLoc().X, insertB.GetConnectionLoc().Y, 0) + new Vector3(xOffset1, yOffset1, 0), new Vector3(insertB.GetConnectionLoc().X, insertB.GetConnectionLoc().Y, 0), new List<Vector3>()), wireLineStyle.Color, wireLineStyle.Style, false, wireLayer, Project.Project.Instance.GetDrawingEntities(DrawEntB.DrawingID), !(pushLeft1 == stackUp1));
            newSpline1.StartCap = new LineCap(LineCap.CapStyle.Round);
            newSpline1.ConnectionID = result.ID;
            wireHalfText1.ConnectionID = result.ID;

            result.WireTypeID = wireType.ID;
            #endregion

            #region layers and refreshes

            // The layers panel is refreshed from the active designer's layers when a wire layer
            // was created.
            if (LayerAdded)
            {
                OGdesigner.LayersPanel.UpdateLayers(Project.Project.Instance.GetDrawingEntities(designer.DesignerID).Layers);
            }


            // Only tags in the active designer's drawing are pushed to the scene.
            if (designer.DesignerID == DrawEntB.DrawingID)
            {
                OGdesigner.SceneAdd(new Entity[] { wireHalfText1, newSpline1 });
            }

            if (designer.DesignerID == DrawEntA.DrawingID)
            {
                OGdesigner.SceneAdd(new Entity[] { wireHalfText0, newSpline0 });
            }
            #endregion
        }

        /// <summary>
        /// Determines and adds product wire labels and returns the layer id to use to the reference.
        /// Returns true if the layer needs to be added; false if it already exists.
        /// </summary>
        /// <param name="wireType"></param>
        /// <param name="wireLayerID"></param>
        /// <returns></returns>
        private bool DetermineWireLayer(Product wireType, ref int wireLayerID, EntityManager backboneEntMgr)
        {
            // The layer is looked up by the wire product's label among the children of the Wires
            // system layer and created when missing. Without a Wires system layer, wireLayerID
            // keeps the caller's value.
            bool layerAdded = false;
            Layer sysLayer = backboneEntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Wires);
            if (sysLayer != null)
            {
                Layer layer = backboneEntMgr.Layers.FindLayer(wireType.Label, sysLayer.GetChildren);
                if (layer == null)
                {

                    layer = backboneEntMgr.Layers.AddConnectionChildLayer(wireType.Label);
                    layerAdded = true;
                }

                wireLayerID = layer.ID;
            }

            return layerAdded;
        }

        /// <summary>
        /// A wire request: two end inserts plus optional route hints. The point-based constructor
        /// wraps the points in ProductInserts with ID -1 so CreateWire can read both ends through
        /// GetConnectionLoc. The hints list is copied.
        /// </summary>
        public class CustomSpline
        {
            public ProductInsert start;
            public ProductInsert end;
            public List<Vector3> hints;

            public Spline Wire = null;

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
        /// Creates a polyline tag, offset perpendicularly from the spline start/end.
        /// Only works for one endpoint at a time.
        /// </summary>
        /// <param name="cs"></param>
        /// <param name="wireColor"></param>
        /// <param name="wireStyle"></param>
        /// <param name="isPreview"></param>
        /// <param name="wireLayerID"></param>
        /// <param name="backboneEntMgr"></param>
        /// <returns></returns>
        private Spline CreateWire(CustomSpline cs, Color wireColor, LineStyle wireStyle, bool isPreview, int wireLayerID, EntityManager backboneEntMgr, bool wireDirection = false)
        {
            // drawingIDsDifferent stays false here, so the perpendicular shift is always
            // wireLength (3 feet in drawing units).
            bool drawingIDsDifferent = false;

            double wireLength = Project.Project.Instance.Units.ConvertFeetTo(3.0, true);

            // With zero or one hint the wire gets the two end points as knots and control points
            // taken from an offset copy of the straight line.
            if (cs.hints.Count <= 1)
            {
                //Perpendicular Offset
                Vector3 difference = cs.end.GetConnectionLoc() - cs.start.GetConnectionLoc();

                if (difference != default(Vector3))
                {
                    difference.Z = 0;
                    double priDistance = difference.Magnitude;
                    if (priDistance > 0)
                    {
                        difference.Normalize();

                        // Rotating the unit direction by 90 degrees gives the left-hand normal,
                        // which is the side the control points are pushed to.
                        Vector3 offsetDirection = new Vector3(-difference.Y, difference.X, 0);

                        Polyline offsetTag = new Polyline(-1, new[] { cs.start.GetConnectionLoc(), cs.end.GetConnectionLoc() });

                        for (var i_1 = 0; i_1 < offsetTag.Vertices.Length; i_1++)
                        {
                            offsetTag.Vertices[i_1].Z = 0;
                        }

                        Vector3 center = offsetTag.Vertices[0] + difference * priDistance / 2;

                        // A single hint flips the bow to its side when the angle between the hint
                        // direction and the normal exceeds 90 degrees.
                        if (cs.hints.Count == 1)
                        {
                            Vector3 hintDirection = cs.hints[0] - center;
                            hintDirection.Z = 0;

                            if (hintDirection.Magnitude > 0)
                            {
                                hintDirection.Normalize();

                                if (Math.Acos(Vector3.DotProduct(hintDirection, offsetDirection)) * (180 / 3.14) > 90)
                                {
                                    offsetDirection *= -1;
                                }
                            }
                        }

                        // For example, ends (0,0) and (4,0) give a normal of (0,1). Scaling by
                        // 0.75 about the midpoint gives (0.5,0)-(3.5,0), which then moves to Y +3
                        // feet, or to Y -3 feet when wireDirection is set.
                        offsetTag.Scale(center, .75, .75);
                        offsetTag.Move(offsetDirection * (drawingIDsDifferent ? priDistance / 4 : wireLength));
                        
                        if(wireDirection)
                        {
                            offsetTag.Move(-2.0 * offsetDirection * (drawingIDsDifferent ? priDistance / 4 : wireLength));
                        }
                        
                        return CreateSpline(isPreview, new[] { cs.start.GetConnectionLoc(), cs.end.GetConnectionLoc() }, offsetTag.Vertices, wireColor, wireStyle, wireLayerID, backboneEntMgr);
                    }
                }
                else
                {
                    //parallel lines
                    Vector3 stackedLines = new Vector3(0, 0.5, 0);

                    return CreateSpline(isPreview, new[] { cs.start.GetConnectionLoc(), cs.end.GetConnectionLoc() },
                        new[] { cs.start.GetConnectionLoc() + stackedLines, cs.end.GetConnectionLoc() + stackedLines }
                        , wireColor, wireStyle, wireLayerID, backboneEntMgr);
                }
                return null;
            }
            else if (cs.hints.Count > 1)
            {
                // With several hints, the wire passes through them in order, and CreateSpline
                // computes the control points because none are supplied.
                List<Vector3> inputs = new List<Vector3>();
                inputs.Add(cs.start.GetConnectionLoc());
                inputs.AddRange(cs.hints);
                inputs.Add(cs.end.GetConnectionLoc());

                Spline output = CreateSpline(isPreview, inputs.ToArray(), null, wireColor, wireStyle, wireLayerID, backboneEntMgr);

                for (var i_1 = 0; i_1 < output.CombinedKnotsCps.Length; i_1++)
                {
                    output.CombinedKnotsCps[i_1].Z = 0;
                }

                return output;
            }

            return null;
        }


        /// <summary>
        /// Common method of creating a spline, whether it is a preview wire or a real one.
        /// If cps is NULL, then it calculates it automatically.
        /// </summary>
        /// <param name="preview"></param>
        /// <param name="v"></param>
        /// <param name="cps"></param>
        /// <param name="c"></param>
        /// <param name="ls"></param>
        /// <param name="wireLayerID"></param>
        /// <returns></returns>
        private Spline CreateSpline(bool preview, Vector3[] v, Vector3[] cps, Color c, LineStyle ls, int wireLayerID, EntityManager backboneEntMgr)
        {
            // Z is zeroed in place, so the caller's knot and control arrays are flattened too.
            Spline output = null;

            for (var i = 0; i < v.Length; i++)
            {
                v[i].Z = 0;
            }

            if (cps != null)
            {
                for (var i = 0; i < cps.Length; i++)
                {
                    cps[i].Z = 0;
                }
            }

            // A preview spline takes a preview ID from the designer and is not added to any entity
            // manager. A real spline is created in the given manager.
            if (preview)
            {
                Spline wSpline0 = new Spline(OGdesigner.PreviewId());
                wSpline0.Knots = v;
                wSpline0.Layer = wireLayerID;

                output = wSpline0;
            }
            else
            {
                output = backboneEntMgr.CreateSpline(v, c, ls, wireLayerID);
            }

            // Supplied control points replace the computed ones, and a null argument keeps what
            // the spline already computed. CreateCombinedKnotsCps must run after that so the
            // combined array matches.
            output.ControlPoints = cps ?? output.ControlPoints;
            output.Color = c;
            output.Style = ls;
            output.CreateCombinedKnotsCps();

            return output;
        }

        /// <summary>
        /// Creates the line from the HUB Panel to the Main Backbone Bridge
        /// </summary>
        /// <returns></returns>
        private bool NetworkToBridge(ProductInsert bridge, ProductInsert insert, EntityManager insertEntMgr, EntityManager backboneEntMgr, int insertDwgID, int backboneDWGID)
        {
            // The bridge layer is looked up in the active designer's layers. If it is missing it
            // is added through insertEntMgr, and layerAdded forces a full refresh at the end.
            Layer bridgeLayer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Bridge);
            bool layerAdded = false;
            if(bridgeLayer == null)
            {
                bridgeLayer = insertEntMgr.Layers.AddBridgeLayer();
                layerAdded = true;
            }

            int bridgeLayerID = bridgeLayer.ID;
            List<Entity> entsPlaced = new List<Entity>();

            List<Entity> entsToHide = new List<Entity>();
            List<ConnectionNode> result0 = null;

            // Existing bridge tags in the active drawing are repositioned before the new
            // connection is added.
            if (insertDwgID == designer.DesignerID)
            {
                EntityChanges updateTagsPositions = Project.Project.Instance.Connections.SyncBridgeTags(insertDwgID);

                if (updateTagsPositions.Modified.Length > 0)
                {
                    OGdesigner.SceneRemove(updateTagsPositions.Modified);
                    OGdesigner.SceneAdd(updateTagsPositions.Modified);
                }
            }

            List<Entity> entsToAdd = new List<Entity>();
            try
            {
                // The link from the bridge in the backbone drawing to the device is recorded on
                // the default wire. A null or empty result, or any exception, returns false.
                result0 = Project.Project.Instance.Connections.AddBridgeConnections2(backboneDWGID, bridge.ID, insert, insertDwgID, defaultWireType.ID, ref entsToHide);
                if (result0 != null && result0.Count > 0)
                {
                    ConnectionNode result = result0.FirstOrDefault();

                    Polyline wireStyle = defaultWireType.GetWireLineStyle();
                    Color color = wireStyle.Color;
                    LineStyle lineStyle = wireStyle.Style;
                    
                    double wireOffset = Project.Project.Instance.Units.ConvertFeetTo(3.0, true);

                    // The tag text is built from the device's node and its parent, the bridge.
                    string connectionTagText = GetConnectionTagText(new DrawingEntity(result.DrawingID, result.Product.ID), new DrawingEntity(result.Parent.DrawingID, result.Parent.Product.ID), defaultWireType.ID);

                    // The tag sits 3 feet up and left of the device's connection point, with a
                    // round-capped stub spline back to it on the bridge layer.
                    Text wireHalfText1 = insertEntMgr.CreateText(insert.GetConnectionLoc() + new Vector3(-wireOffset, wireOffset, 0), connectionTagText, color, insertEntMgr.ProductLabelHeight, Text.HAlign.Right, Text.VAlign.Center, bridgeLayerID, EntityManager.Bucket.WireText);
                    wireHalfText1.HasWipeout = true;

                    Spline newSpline = insertEntMgr.CreateSplineWire(insert.GetConnectionLoc() + new Vector3(-wireOffset, wireOffset, 0), insert.GetConnectionLoc(), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, color, lineStyle, bridgeLayerID);
                    newSpline.StartCap = new LineCap(LineCap.CapStyle.Round);

                    newSpline.ConnectionID = result.ID;
                    wireHalfText1.ConnectionID = result.ID;

                    result.WireTypeID = defaultWireType.ID;
                    // WireBridgeReset adjusts the stub between the tag base point and the
                    // connection point.
                    insertEntMgr.WireBridgeReset(ref newSpline, wireHalfText1.Basepoint, insert.GetConnectionLoc());

                    if (insertDwgID == designer.DesignerID)
                    {
                        entsToAdd.Add(wireHalfText1);
                        entsToAdd.Add(newSpline);
                    }

                    // For a device inside a symbol group, a second tag and stub go on the group's
                    // insert in the host drawing, tied to the same connection ID.
                    SymbolGroup group0 = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(insertDwgID);
                    if(group0 != null)
                    {
                        DrawingEntity? symbolInsert = group0.GetInsertForDrawingID(insertDwgID);
                        if(symbolInsert != null)
                        {
                            ProductInsert symInsert = (ProductInsert)symbolInsert.Value.Ent;
                            BaseDesignerData curData = Project.Project.Instance.GetDrawingData(symbolInsert.Value.DrawingID);

                            wireHalfText1 = curData.EntMgr.CreateText(symInsert.GetConnectionLoc() + new Vector3(-wireOffset, wireOffset, 0), connectionTagText, color, curData.EntMgr.ProductLabelHeight, Text.HAlign.Right, Text.VAlign.Center, bridgeLayerID, EntityManager.Bucket.WireText);
                            wireHalfText1.HasWipeout = true;

                            newSpline = curData.EntMgr.CreateSplineWire(symInsert.GetConnectionLoc() + new Vector3(-wireOffset, wireOffset, 0), symInsert.GetConnectionLoc(), Project.Project.Instance.settings.User.DynamicWireHeight, Project.Project.Instance.settings.User.DefaultWireHeight, color, lineStyle, bridgeLayerID);
                            newSpline.StartCap = new LineCap(LineCap.CapStyle.Round);

                            newSpline.ConnectionID = result.ID;
                            wireHalfText1.ConnectionID = result.ID;

                            result.WireTypeID = defaultWireType.ID;
                            curData.EntMgr.WireBridgeReset(ref newSpline, wireHalfText1.Basepoint, symInsert.GetConnectionLoc());

                            if(symbolInsert.Value.DrawingID == designer.DesignerID)
                            {
                                entsToAdd.Add(wireHalfText1);
                                entsToAdd.Add(newSpline);
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            // Length labels in the device's drawing are synced for the new entities, and the scene
            // is updated only for the active designer.
            if (insertEntMgr.WireLengthLabels.ShowWireLabels)
            {
                //Wire Labels
                EntityChanges changeList = insertEntMgr.WireLengthLabels.SyncLabels(entsToAdd);
                if(insertDwgID == designer.DesignerID && changeList.HasChanges)
                {
                    OGdesigner.SceneRemove(changeList.CombinedRemovedModified);
                    OGdesigner.SceneAdd(changeList.CombinedModifiedAdded);
                }
            }

            // When the bridge layer was just created, the layers panel and the designer are fully
            // refreshed. Otherwise the new entities are only added to the scene.
            if(entsToAdd.Count > 0)
            {
                if (layerAdded)
                {
                    OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                    OGdesigner.RefreshDesigner(entsToAdd.ToArray(), null, null);
                }
                else
                {
                    OGdesigner.SceneAdd(entsToAdd);
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Updates this.nLightAirRooms dictionary:
        /// 
        /// this.nLightAirRooms.Keys represent the Designer IDs
        /// the Dictionary Values represent the Rooms (that have nLight Devices in them) and
        /// the associated count of devices on those Rooms.
        /// </summary>
        private void GetNLightAirRooms()
        {
            // Only layout designs are scanned. For each room, the NetworkSize of every air-capable
            // product not starting with "necyd" is summed, including products inside placed symbol
            // groups. For example, two devices of size 1 and a group holding one of size 3 give 5.
            // Rooms that sum to 0 are left out.
            nLightAirRooms = new Dictionary<int, Dictionary<Room, int>>(); //Empty for repeat runs, if possible

            List<BaseDesignerData> datas = Project.Project.Instance.GetLayoutDesignerData();
            foreach(BaseDesignerData dData in datas)
            {
                Dictionary<Room, List<ProductInsert>> roomInserts;
                if (dData.ID == designer.DesignerID)
                {
                    roomInserts = designer.EntManager.GetProductsGroupedByRoom();
                }
                else
                {
                    roomInserts = dData.EntMgr.GetProductsGroupedByRoom();
                }

                if (roomInserts == null)
                    continue; //Go to the next design

                foreach(Room room in roomInserts.Keys)
                {
                    int nLightAirCount = 0;
                    foreach(ProductInsert insert in roomInserts[room])
                    {
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);

                        if (prod == null)
                            continue;

                        ConnectivityProperties connectProps = prod.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
                        if (connectProps != null && connectProps.IsnLightAir && !prod.Catalog.ToLower().StartsWith("necyd"))
                        {
                            nLightAirCount += connectProps.NetworkSize;
                        }

                        // A symbol group insert adds the devices inside the group's drawing for
                        // that placement to this room's count.
                        if (prod.IsSymbolGroup)
                        {
                            SymbolGroup sg = Project.Project.Instance.SymGroupManager.GetGroup(prod.ID);
                            if (sg != null)
                            {
                                BaseDesignerData sgData = sg.GetDrawDataForInsert(dData.ID, insert.ID);
                                if (sgData != null && sgData.EntMgr != null)
                                {
                                    List<ProductInsert> insertsInRoom = sgData.EntMgr.GetAllProducts().ToList();
                                    foreach (ProductInsert sgInsert in insertsInRoom)
                                    {
                                        prod = Project.Project.Instance.ProductSchedule.GetProduct(sgInsert.ProductID);
                                        if (prod == null)
                                            continue;

                                        connectProps = prod.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
                                        if (connectProps != null && connectProps.IsnLightAir && !prod.Catalog.ToLower().StartsWith("necyd"))
                                        {
                                            nLightAirCount += connectProps.NetworkSize;
                                        }
                                    }
                                }
                            }
                        }

                        //Otherwise, do not count the device
                    }

                    if (nLightAirCount > 0)
                    {
                        if (!nLightAirRooms.ContainsKey(dData.ID))
                        {
                            nLightAirRooms.Add(dData.ID, new Dictionary<Room, int>());
                        }

                        nLightAirRooms[dData.ID][room] = nLightAirCount;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the start position for the drawing with the given ID
        /// </summary>
        /// <param name="drawID"></param>
        private void SetStartPosition(int drawID)
        {
            // Looks up the drawing by ID and defers to the data overload. A null result is ignored
            // there.
            SetStartPosition(Project.Project.Instance.GetDrawingData(drawID));
        }

        /// <summary>
        /// Attempts to find the extents and create an offset to start at that point
        /// 
        /// LAN Clouds are ignored as they actually have a basepoint of 0,0 with a picture that
        /// may or may not be offset from the origin
        /// </summary>
        /// <param name="drawData"></param>
        private void SetStartPosition(BaseDesignerData drawData)
        {
            // Runs once per drawing. The origin is the lowest-left extent of rectangles, shape
            // base points and polyline corners, pushed 128 left. For example, leftmost X 10 and
            // lowest Y 5 give initialX -118 and currentY 5.
            if (drawData != null)
            {
                if(initialX.ContainsKey(drawData.ID))
                {
                    return;
                }

                if (drawData.EntMgr != null)
                {
                    double furthestLeft = double.MaxValue;
                    double furthestDown = double.MaxValue;
                    foreach (Entity entity in drawData.EntMgr.GetAllEntities())
                    {
                        Rectangle rect = entity as Rectangle;
                        if (rect != null)
                        {
                            foreach (Vector3 corner in rect.GetVertices())
                            {
                                if (corner.X < furthestLeft)
                                {
                                    furthestLeft = corner.X;
                                }

                                if (corner.Y < furthestDown)
                                {
                                    furthestDown = corner.Y;
                                }
                            }
                        }
                        else
                        {
                            Shape shape = entity as Shape;
                            if (shape != null)
                            {
                                ProductInsert prod = entity as ProductInsert;
                                if(prod != null)
                                {
                                    Product prodData = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
                                    // LAN clouds and inserts whose product isn't in the schedule
                                    // are left out of the extents, so an earlier LAN cloud placed
                                    // at the origin doesn't pull the start point toward 0.
                                    if (prodData == null || prodData.IsLANCloud())
                                        continue;
                                }
                                
                                if (shape.Basepoint.X < furthestLeft)
                                {
                                    furthestLeft = shape.Basepoint.X;
                                }

                                if (shape.Basepoint.Y < furthestDown)
                                {
                                    furthestDown = shape.Basepoint.Y;
                                }
                            }
                            else
                            {
                                Polyline poly = entity as Polyline;
                                if (poly != null)
                                {
                                    Vector3 corner = poly.FindCorner(false, true);

                                    if (corner.X < furthestLeft)
                                    {
                                        furthestLeft = corner.X;
                                    }

                                    if (corner.Y < furthestDown)
                                    {
                                        furthestDown = corner.Y;
                                    }
                                }
                            }
                        }
                    }


                    // A value still at MaxValue means nothing contributed on that axis, and the
                    // dictionary entry is left unset.
                    if (furthestLeft != double.MaxValue)
                    {
                        initialX[drawData.ID] = furthestLeft + XOffsetLocalPlacement;
                    }

                    if (furthestDown != double.MaxValue)
                    {
                        currentY[drawData.ID] = furthestDown;
                    }
                }
            }
        }

        #endregion
    }
}
