/*
 * Converts the nLight Air devices in a project to nLight wired equivalents as a designer command.
 * Start checks that Air products exist, loads the four swap rule tables and reads the user's
 * options. It then records a swap rule for each Air control, makes a wired copy of each Air
 * luminaire, and hands every catalog it needs to AirToWiredProdLoader. When loading completes, the
 * loader calls ConvertToNlightWired. That method drops rules tied to failed catalogs, caches
 * symbol bounds and insert outlines, groups the Air inserts by room name and by symbol group, and
 * swaps each group in turn. It then deletes the replaced inserts and wires, smart-connects the new
 * devices and calls Execute, which removes loaded products that were never placed and reports the
 * results.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.ProductSelection;

namespace IXRARIX.ControlsDesigner.Commands
{
    using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
    using SymbolGroup = IXRARIX.BaseDesigner.Project.SymbolGroup;
    /// <summary>
    /// Command whose whole run state lives in instance fields. Start fills the rule tables,
    /// LoadInCatalogs fills the catalog maps, ConvertToNlightWired fills the caches and groups, and
    /// Execute reads the groups to report results. One instance therefore carries one swap from
    /// Start to Execute.
    /// </summary>
    public class nAirToWired : baseOpenGLCommand
    {
        /// <summary>
        /// Loader subclass that links the product load back to the command that asked for it. The
        /// owner field must be set before LoadInCatalogs is called on the loader, and the command's
        /// own LoadInCatalogs does this.
        /// </summary>
        public class AirToWiredProdLoader : ProductLoader
        {
            public nAirToWired owner;

            /// <summary>
            /// failedCats is copied to the owner before the call because ConvertToNlightWired
            /// iterates owner.failedCats straight away to drop rules that depend on catalogs that
            /// could not be loaded.
            /// </summary>
            public override void AfterLoadingComplete()
            {
                owner.failedCats = this.failedCats;
                owner.ConvertToNlightWired();
            }
        }
        /// <summary>
        /// Per-run state for one room name or one symbol group. It holds the group's Air inserts
        /// keyed by drawing ID, the rooms that new devices must stay within, the requirement flags
        /// that choose a rule table, and whether the swap happened. Each overridden property only
        /// reads and writes its backing field.
        /// </summary>
        public class ProdInsertGroup : BaseProdInsertGroup
        {
            //this should be all the product inserts in a single room.
            private Dictionary<int, List<ProductInsert>> _inserts = new Dictionary<int, List<ProductInsert>>();
            /// <summary>
            /// When a drawing ID has no entry, GetGroupRooms returns null, and PlaceAdjacent and
            /// CanPlaceAdjacentInsert then apply no room limit for that drawing.
            /// </summary>
            private Dictionary<int, HashSet<Room>> _rooms = new Dictionary<int, HashSet<Room>>();
            /// <summary>
            /// Collects the product IDs of inserts that have no entry in the group's rule table and
            /// no wired luminaire copy. If this set is non-empty, SwapGroup leaves the whole group
            /// unchanged.
            /// </summary>
            private HashSet<int> _unswappableProdIDs = new HashSet<int>();
            /// <summary>
            /// True for a group built from a room name that matched at least one room, and for
            /// every symbol group. Only such groups add new inserts to the connect sets and receive
            /// power supplies.
            /// </summary>
            public bool InRoom;
            /// <summary>
            /// ReqsADCX and ReqsLT together choose one of the four rule tables. ADCX selects the
            /// "Day" tables and LT selects the low-temperature tables; for example, true/true
            /// selects prodSwapDayLTRules.
            /// </summary>
            public bool ReqsADCX;
            public bool ReqsLT;
            /// <summary>
            /// When this is set, SwapGroup places one daylight switching sensor per drawing of the
            /// group.
            /// </summary>
            public bool ReqsPC;
            private bool _network = false;
            /// <summary>
            /// SwapGroup sets this only after every insert in the group has passed the rule check.
            /// Execute counts the groups where it is still false as failed runs.
            /// </summary>
            private bool _swappedGroup = false;
            private SymbolGroup _symGrp;
            private DrawingEntity? _formerTopNetDevice;
            private ConnectionNode _startingNode;
            private DrawingEntity _startingInsert;

            public override bool SwappedGroup { get { return _swappedGroup; } set { _swappedGroup = value; } }
            public override Dictionary<int, List<ProductInsert>> Inserts { get { return _inserts; } set { _inserts = value; } }
            public override Dictionary<int, HashSet<Room>> Rooms { get { return _rooms; } set { _rooms = value; } } //dictionary of drawID to a HashSet of allowed rooms
            public override SymbolGroup SymGrp { get { return _symGrp; } set { _symGrp = value; } }
            public override DrawingEntity? FormerTopNetDevice { get { return _formerTopNetDevice; } set { _formerTopNetDevice = value; } }
            public override ConnectionNode StartingNode { get { return _startingNode; } set { _startingNode = value; } }
            public override DrawingEntity StartingInsert { get { return _startingInsert; } set { _startingInsert = value; } }
            public override HashSet<int> UnswappableProdIDs { get { return _unswappableProdIDs; } set { _unswappableProdIDs = value; } }
            public override bool Network { get { return _network; } set { _network = value; } }


        }

        /// <summary>
        /// These options are copied from the dialog in Start. When ADCXOnlyInRoom or LTOnlyInRoom
        /// is false, every group is forced to require dedicated-line dimming or low-temperature
        /// devices respectively.
        /// </summary>
        bool ADCXOnlyInRoom = false;
        bool LTOnlyInRoom = false;
        bool useFavorites = false;
        bool networkAll = false;
        /// <summary>
        /// These five catalogs come from recommended defaults: the isolator, the two power supplies
        /// and the two daylight switching sensors. LoadInCatalogs always requests them, and
        /// SwapGroup places them when a group needs them.
        /// </summary>
        string cat5IsoCat;
        string powerSupplyCat;
        string powerSupplyLTCat;
        string daySwitchSensorCat;
        string daySwitchSensorLTCat;
        /// <summary>
        /// The four rule tables are keyed by the old Air control product ID: standard,
        /// dedicated-line dimming ("Day"), low temperature ("LT"), and both. SwapGroup reads
        /// exactly one table per group.
        /// </summary>
        ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule> prodSwapRules;
        ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule> prodSwapDayRules;
        ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule> prodSwapLTRules;
        ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule> prodSwapDayLTRules;
        /// <summary>
        /// Inserts of these luminaires are not replaced. Their ProductID is switched to the wired
        /// copy's ID in place.
        /// </summary>
        ConcurrentDictionary<int, int> luminaireIDSwap;
        /// <summary>
        /// Filled by the loader in AfterLoadingComplete. Each catalog in it removes the rules of
        /// every product that depends on it.
        /// </summary>
        Common.ConcurrentHashSet<string> failedCats;
        /// <summary>
        /// The five default catalogs start with empty sets, so a failure in one of them removes no
        /// product rule.
        /// </summary>
        Dictionary<string, HashSet<int>> loadedCatProdIDDict; //new cat to oldID that uses it
        ConcurrentBag<ProdInsertGroup> groups;
        /// <summary>
        /// Holds catalogs that were not in the schedule before loading. SwapGroup and PlaceAdjacent
        /// remove a catalog when they place one of its products, and ConvertToNlightWired removes
        /// failed catalogs. Whatever remains is removed from the schedule in Execute.
        /// </summary>
        Common.ConcurrentHashSet<string> unusedNewCats;

        /// <summary>
        /// Maps a product ID to its 2D symbol bounds, attributes included. It covers only
        /// luminaires and controls that have a 2D model; for any other product the spacing and
        /// outline code finds no entry.
        /// </summary>
        ConcurrentDictionary<int, Rectangle> productSymbolBounds;
        /// <summary>
        /// Maps a drawing ID to a map from insert entity ID to that insert's outline in drawing
        /// coordinates. CanPlaceAdjacentInsert tests overlaps against it, and PlaceAdjacent keeps
        /// the entry for each new insert current.
        /// </summary>
        ConcurrentDictionary<int, ConcurrentDictionary<int, Vector3[]>> productInsertVerts;
        /// <summary>
        /// Replaced control inserts are added here as well as wires, so one deletion pass per
        /// drawing removes both.
        /// </summary>
        ConcurrentDictionary<int, Common.ConcurrentHashSet<Entity>> toDelete;//drawID to wire in that drawing that should be deleted
        /// <summary>
        /// Each tuple is one drawing's set of inserts to smart-connect. They are processed only
        /// after all deletions have been done.
        /// </summary>
        ConcurrentBag<Tuple<BaseDesignerData, HashSet<ProductInsert>>> insertsToConnect;
        Product Cat5Wire;



        /// <summary>
        /// The designer is cast to OpenGLDesigner for the base command. Repeat on right-click is
        /// turned off because a run rewrites products across the whole project.
        /// </summary>
        public nAirToWired(BaseDesigner.LayoutDesigner designer) : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = "nAirToWired";
            _shortcutKey = "";
            StatusBarName = "nLight Air to Wired";

            this.CanBeRepeatedWithRightClick = false;
        }

        /// <summary>
        /// Every early exit sets the status back to Ready. Once the UI is made busy, Start has no
        /// further exits. It ends by calling LoadInCatalogs, and the swap itself continues from the
        /// loader callback rather than in this method.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.Busy, "Checking for nLight air products...");
            //cancel if there are no nLight air products.
            if (Project.Project.Instance.ProductSchedule.Items.Where(x => x.IsnLightAir()).Count() <= 0)
            {
                // The project is only converted when at least one schedule item reports
                // IsnLightAir.
                designer.UI.ShowNotificationBar("Project does not contain any nLight air products.", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime);
                RaiseCommandStatusChanged(StatusTypes.Ready, "");
                return;
            }

            RaiseCommandStatusChanged(StatusTypes.Busy, "Loading Info...");
            //Load in the product swap rules if they haven't been loaded in yet
            if (Project.Project.Instance.JsonRuleLookup.nAirToWiredRules == null
                || Project.Project.Instance.JsonRuleLookup.nAirToWiredDayRules == null
                || Project.Project.Instance.JsonRuleLookup.nAirToWiredLTRules == null
                || Project.Project.Instance.JsonRuleLookup.nAirToWiredDayLTRules == null)
            {
                // ReadProductSwapRules loads the tables, and all four are checked again
                // afterwards. A single table that is still null aborts the run before any change
                // is made.
                Project.Project.Instance.JsonRuleLookup.ReadProductSwapRules();
                if (Project.Project.Instance.JsonRuleLookup.nAirToWiredRules == null
                    || Project.Project.Instance.JsonRuleLookup.nAirToWiredDayRules == null
                    || Project.Project.Instance.JsonRuleLookup.nAirToWiredLTRules == null
                    || Project.Project.Instance.JsonRuleLookup.nAirToWiredDayLTRules == null)
                {
                    designer.UI.ShowNotificationBar("Failed to load product swap rules.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime);
                    RaiseCommandStatusChanged(StatusTypes.Ready, "");
                    return;
                }
            }

            //inform the user that they should create a backup before proceeding
            if (Project.Project.Instance.IsDirty)
            {
                // Only Cancel stops the command. Any other answer to the save prompt lets the swap
                // continue.
                if (Project.Project.Instance.UI.RaiseSaveProjectPrompt("Would you like to save before performing the product swap?") == System.Windows.Forms.DialogResult.Cancel)
                {
                    RaiseCommandStatusChanged(StatusTypes.Ready, "");
                    return;
                }
            }
            

            RaiseCommandStatusChanged(StatusTypes.Busy, "");
            // The dialog options are copied into fields inside the using block, before the dialog
            // is disposed.
            using (frmNAirToWired dlg = new frmNAirToWired())
            {
                if (dlg.ShowDialog(designer) != System.Windows.Forms.DialogResult.OK)
                {
                    RaiseCommandStatusChanged(StatusTypes.Ready, "");
                    return;
                }
                ADCXOnlyInRoom = dlg.ADCXOnlyInRoom;
                LTOnlyInRoom = dlg.LTOnlyInRoom;
                useFavorites = dlg.UseFavorites;
                networkAll = dlg.NetworkAll;
            }

            // The busy UI and wait cursor stay on across loading and swapping, and are turned off
            // again only in Execute.
            designer.UI.ShowUIBusy();
            designer.UseWaitCursor = true;

            // GetRecommendedDefault resolves each default catalog from its key. LoadInCatalogs
            // uses all five as dictionary keys with Add, which requires them to be distinct and
            // non-null.
            cat5IsoCat = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("NAirToNWiredIsolator");
            powerSupplyCat = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("NWiredToNAirPowerSupply");
            powerSupplyLTCat = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("NAirToNWiredPowerSupplyLT");
            daySwitchSensorCat = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("NAirToNWiredSwitchingDLSensor");
            daySwitchSensorLTCat = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("NAirToNWiredSwitchingDLSensorLT");

            //find any hidden nLight air products so they can be ignored for the swap.
            Dictionary<int, bool> prodHidden = new Dictionary<int, bool>();
            var quants = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(
                null, ProductManager.SortingType.ByProduct, true, true, false, false, false, false, false, false, false, true, false, true);
            foreach (string grp in quants.Keys)
            {
                foreach (ProductCount pc in quants[grp])
                {
                    // A product is marked hidden when its grouped quantity is negative. For
                    // example, a quantity of -3 gives true and a quantity of 0 gives false. A
                    // later entry for the same ID overwrites an earlier one.
                    prodHidden[pc.product.ID] = pc.Quantity < 0;
                }
            }

            //get cat5 wire to get a cat5 exterior that way there is a oupling in case a light needs it anyway.
            Cat5Wire = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

            // This flag starts true only when the dialog limits ADCX to rooms. It turns false as
            // soon as any SOO2 configuration with dl_dimming set to true is assigned to at least
            // one room. Without the option it stays false.
            bool anyADCXinRoom = false;
            if (ADCXOnlyInRoom)
            {
                anyADCXinRoom = true;
                //look in the room data, if a room has requirement of adcx, it's whole network must be this way
                if (Project.Project.Instance.SOO2Manager != null)
                {
                    foreach (SOO2Configuration soo in Project.Project.Instance.SOO2Manager.GetAllConfigurations())
                    {
                        object bvalue = soo.GetCellValue("dl_dimming");
                        if (bvalue is bool)
                        {
                            bool dedicatedLine = (bool)bvalue;
                            if (dedicatedLine && Project.Project.Instance.SOO2Manager.GetAssignedRooms(soo).Count > 0)
                            {
                                anyADCXinRoom = false;
                                break;
                            }

                        }
                    }
                }
            }
            // Same scheme for low temperature. The flag starts true under LTOnlyInRoom and turns
            // false when any assigned configuration is marked as an exterior or wet location. Both
            // cells must hold bool values for the test to apply.
            bool anyLTinRoom = false;
            if (LTOnlyInRoom)
            {
                anyLTinRoom = true;
                //look in the room data, if a room has requirement of low temp, it's whole network must be this way
                if (Project.Project.Instance.SOO2Manager != null)
                {
                    foreach (SOO2Configuration soo in Project.Project.Instance.SOO2Manager.GetAllConfigurations())
                    {
                        object bvalue = soo.GetCellValue("exterior_location");
                        if (bvalue is bool)
                        {
                            bool exterior = (bool)bvalue;
                            bvalue = soo.GetCellValue("wet_location");
                            if (bvalue is bool)
                            {
                                bool wet = (bool)bvalue;
                                if ((exterior || wet) && Project.Project.Instance.SOO2Manager.GetAssignedRooms(soo).Count > 0)
                                {
                                    anyLTinRoom = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }


            designer.UI.ShowNotificationBar("Determining which products to swap...", AppUIController.NotificationType.Notification);
            RaiseCommandStatusChanged(StatusTypes.Busy, "Determining which products to swap...");
            //wire material is good, start replacing nLight air devices with nlight wired ones
            prodSwapRules = new ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule>(); //prodID to rules to follow
            prodSwapDayRules = new ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule>(); //prodID to rules to follow
            prodSwapLTRules = new ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule>(); //prodID to rules to follow (lowtemp)
            prodSwapDayLTRules = new ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule>(); //prodID to rules to follow (daylite, lowtemp)
            luminaireIDSwap = new ConcurrentDictionary<int, int>(); //old prod ID to it's corisponding luminaire wired ID

            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // A hidden product gets no wired copy and no rule. Any group that contains one of
                // its inserts therefore fails the rule check in SwapGroup.
                if (prodHidden.ContainsKey(prod.ID) && prodHidden[prod.ID])
                {
                    continue;
                }
                if (prod.Type == Product.ObjectType.Luminaire)
                {
                    if (prod.IsnLightAir())
                    {
                        // The Air luminaire is copied into a new schedule item. Its catalog and
                        // descriptions are blanked, and its emergency and critical flags are
                        // carried over. Connectivity is switched to wired nLight with exactly one
                        // CAT5 bus connection, either by updating an existing CAT5 rule or by
                        // adding one.
                        Product newprod = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(prod);

                        newprod.Catalog = "";
                        newprod.ShortDescription = "";
                        newprod.LongDescription = "";
                        newprod.IsEmergency = prod.IsEmergency;
                        newprod.IsCritical = prod.IsCritical;
                        //Old product is Air, new product needs to be wired with buscount of 1 (cat5)
                        ConnectivityProperties cprop = newprod.GetProperty<ConnectivityProperties>();
                        if (cprop != null)
                        {
                            cprop.IsnLightAir = false;
                            cprop.IsnLight = true;
                            if (cprop.WireConnectionRules == null)
                            {
                                cprop.WireConnectionRules = new System.Collections.Generic.Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();
                            }
                            if (cprop.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
                            {
                                cprop.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count = 1;
                            }
                            else
                            {
                                cprop.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.CAT5, new WireConnectionRule(1));
                            }
                        }
                        luminaireIDSwap.TryAdd(prod.ID, newprod.ID);
                    }
                    
                    // Luminaires never get control rules, whether or not they were Air.
                    continue;
                }
                // Only control products that have a catalog can receive swap rules.
                if (prod.Type != Product.ObjectType.Control || string.IsNullOrWhiteSpace(prod.Catalog))
                {
                    continue;
                }
                //get the rules for swapping the current product;

                ReadJsonRules.ProdSwapRule rule = null; //standard
                ReadJsonRules.ProdSwapRule ruleDay = null; //dimming dedicated line
                ReadJsonRules.ProdSwapRule ruleLT = null; //low temp
                ReadJsonRules.ProdSwapRule ruleDayLT = null; //low temp and dimming dedicated line
                // Which tables get filled depends on the options. With both options off, only the
                // DayLT rule is fetched, which matches GetNAirGroups forcing ReqsADCX and ReqsLT
                // to true. With both options on and no assigned configuration requiring dimming,
                // exterior or wet, both flags stay true and only the standard rule is fetched.
                if (ADCXOnlyInRoom && LTOnlyInRoom)
                {
                    rule = Project.Project.Instance.JsonRuleLookup.GetProdSwapRuleForCatalog(prod.Catalog, Project.Project.Instance.JsonRuleLookup.nAirToWiredRules);
                }
                if (!anyADCXinRoom && LTOnlyInRoom)
                {
                    ruleDay = Project.Project.Instance.JsonRuleLookup.GetProdSwapRuleForCatalog(prod.Catalog, Project.Project.Instance.JsonRuleLookup.nAirToWiredDayRules);
                    // The fallback is the standard rule, which is non-null only when both options
                    // are on.
                    if (ruleDay == null)
                    {
                        ruleDay = rule;
                    }
                }
                if (!anyLTinRoom && ADCXOnlyInRoom)
                {
                    ruleLT = Project.Project.Instance.JsonRuleLookup.GetProdSwapRuleForCatalog(prod.Catalog, Project.Project.Instance.JsonRuleLookup.nAirToWiredLTRules);
                    if (ruleLT == null)
                    {
                        ruleLT = rule;
                    }
                }
                if (!anyADCXinRoom && !anyLTinRoom)
                {
                    ruleDayLT = Project.Project.Instance.JsonRuleLookup.GetProdSwapRuleForCatalog(prod.Catalog, Project.Project.Instance.JsonRuleLookup.nAirToWiredDayLTRules);
                    if (ruleDayLT == null)
                    {
                        // The fallback chain is DayLT, then Day, then standard, so a product
                        // without a dedicated DayLT entry can still be swapped.
                        ruleDayLT = ruleDay;
                    }
                }
                // TryAdd never replaces an entry, and each product is visited only once, so each
                // table holds at most one rule per product ID.
                if (rule != null)
                {
                    prodSwapRules.TryAdd(prod.ID, rule);
                }
                if (ruleDay != null)
                {
                    prodSwapDayRules.TryAdd(prod.ID, ruleDay);
                }
                if (ruleLT != null)
                {
                    prodSwapLTRules.TryAdd(prod.ID, ruleLT);
                }
                if (ruleDayLT != null)
                {
                    prodSwapDayLTRules.TryAdd(prod.ID, ruleDayLT);
                }
            }

            designer.UI.ShowNotificationBar("Loading products...", AppUIController.NotificationType.Notification);
            RaiseCommandStatusChanged(StatusTypes.Busy, "Loading products...");


            
            //once rules are retrieved, then figure out what unique catalogs will be used for them and load all those products into memory.
            LoadInCatalogs();
        }

        /// <summary>
        /// Reached from ConvertToNlightWired once all groups have been swapped, cleaned up and
        /// connected. It removes products that were loaded but never placed, clears undo history,
        /// restores the UI, reports failed runs, and marks the project dirty. If the user asked for
        /// it, it then starts NetworkAll.
        /// </summary>
        public override bool Execute()
        {
            //delete no longer used products
            foreach (string cat in unusedNewCats)
            {
                // Only catalogs that were absent before loading and were never placed reach this
                // point, so products the project already had are kept.
                Product ToRemove = Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false);
                if (ToRemove != null)
                {
                    Project.Project.Instance.ProductSchedule.RemoveItem(ToRemove.ID, false, true, true);
                }
            }

            RaiseCommandStatusChanged(StatusTypes.Busy, "Finishing Up...");

            // Undo history is cleared, so the swap cannot be stepped back through the designer's
            // undo stack.
            designer.UndoRedo.ClearAllHistory();
            designer.UI.SetUndoUI(false, null, false, null);
            Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();

            designer.RefreshDesigner();
            designer.UI.ShowUIBusy(false, false);
            designer.UseWaitCursor = false;
            designer.UI.CancelNotifications();

            // Every group counts as a run, and each group whose SwappedGroup is still false counts
            // as failed. For example, 5 groups with 2 unswapped produce "2 out of 5".
            int failedRunCount = 0;
            int runCount = 0;
            ProdSwapResultsPanel swapResults = null;
            foreach (ProdInsertGroup grp in groups)
            {
                if (!grp.SwappedGroup)
                {
                    ++failedRunCount;
                }
                ++runCount;
            }
            
            if (failedRunCount == 0)
            {
                designer.UI.ShowNotificationBar(string.Format("Product swap completed, all nLight Air runs have been replaced.", failedRunCount, runCount), AppUIController.NotificationType.Notification, AppUIController.StandardNotificationTime);

            }
            else
            {
                designer.UI.ShowNotificationBar(string.Format("Product swap completed, {0} out of {1} nLight Air runs could not be swapped.", failedRunCount, runCount), AppUIController.NotificationType.Notification, AppUIController.StandardNotificationTime);
                // The results panel shows all groups, both swapped and failed. They are copied
                // into a bag of the base group type because FillTree takes BaseProdInsertGroup.
                swapResults = designer.UI.AddProductSwapResultsTab() as ProdSwapResultsPanel;
                ConcurrentBag<BaseProdInsertGroup> insertGroups = new ConcurrentBag<BaseProdInsertGroup>();
                groups.ToList().ForEach(item => insertGroups.Add(item));
                swapResults.FillTree(insertGroups);
            }

            

            // These flags make risers and product group lookups rebuild from the changed schedule
            // and drawings.
            Project.Project.Instance.RiserManager.regenerationRequired = true;
            Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
            Project.Project.Instance.IsDirty = true;
            Project.Project.Instance.UI.SetIsDirty();

            designer.UI.RaiseDesignerPropsChanged(null);
            RaiseCommandStatusChanged(StatusTypes.Ready, "");

            if (swapResults != null)
            {
                // Panel settings are applied and the panel is selected only after the status
                // returns to Ready.
                swapResults.ApplySettings();
                designer.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.ProdSwapResults);
            }

            if (networkAll)
            {
                // Networking every device is started as a separate command after this command has
                // finished its own work.
                NetworkAll nwt = new NetworkAll(designer as BaseDesigner.LayoutDesigner);
                designer.StartCommand(nwt);
            }

            return true;
        }

        /// <summary>
        /// Follows Parent links recursively until it reaches a node with no parent, and returns
        /// that root. A null node returns null.
        /// </summary>
        private ConnectionNode GetTopNodeWalk(ConnectionNode node)
        {
            if (node == null)
            {
                return null;
            }
            if (node.Parent == null)
            {
                return node;
            }
            return GetTopNodeWalk(node.Parent);
        }

        /// <summary>
        /// Asks the drawing's entity manager which room holds the insert. It returns null when the
        /// drawing data, the insert or the entity manager is missing.
        /// </summary>
        private Room GetInsertRoom(int drawID, ProductInsert insert)
        {
            BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(drawID);
            if (drawData != null && insert != null && drawData.EntMgr != null)
            {
                return drawData.EntMgr.GetProductRoom(insert);
            }

            return null;
        }

        /// <summary>
        /// Depth-first walk that records the first node on each branch whose product ID is not in
        /// netProdIDs and whose drawing ID is not in symGrpDrawIDs. It does not descend below a
        /// recorded node. Nodes with a null product end their branch without being recorded.
        /// </summary>
        private void GetNonNetworkStartingNodesWalk(ConnectionNode node, ref List<ConnectionNode> startNodes, ref HashSet<int> netProdIDs, ref HashSet<int> symGrpDrawIDs)
        {
            if (node != null && node.Product != null)
            {
                if (!netProdIDs.Contains(node.Product.ProductID) && !symGrpDrawIDs.Contains(node.DrawingID))
                {
                    //this node is the top network device, it'll be skipped for the actual swap though
                    startNodes.Add(node);
                    return;
                }
                foreach (ConnectionNode child in node.Children)
                {
                    GetNonNetworkStartingNodesWalk(child, ref startNodes, ref netProdIDs, ref symGrpDrawIDs);
                }
            }
        }

        /// <summary>
        /// Builds loadedCatProdIDDict from the five defaults plus every new catalog in the four
        /// rule tables. It then records which of those catalogs are not yet in the schedule, and
        /// finally starts the loader, which calls back into ConvertToNlightWired.
        /// </summary>
        private void LoadInCatalogs()
        {
            loadedCatProdIDDict = new Dictionary<string, HashSet<int>>();
            loadedCatProdIDDict.Add(cat5IsoCat, new HashSet<int>());
            loadedCatProdIDDict.Add(powerSupplyCat, new HashSet<int>());
            loadedCatProdIDDict.Add(powerSupplyLTCat, new HashSet<int>());
            loadedCatProdIDDict.Add(daySwitchSensorCat, new HashSet<int>());
            loadedCatProdIDDict.Add(daySwitchSensorLTCat, new HashSet<int>());
            // The same pattern repeats for all four tables. A catalog listed by several rules
            // collects every product that uses it; for example, products 12 and 40 that both list
            // catalog X give X mapped to {12, 40}.
            foreach (int prodID in prodSwapRules.Keys)
            {
                if (prodSwapRules[prodID].NewCatalogs != null)
                {
                    foreach (string cat in prodSwapRules[prodID].NewCatalogs)
                    {
                        if (!loadedCatProdIDDict.ContainsKey(cat))
                        {
                            loadedCatProdIDDict.Add(cat, new HashSet<int>());
                        }
                        loadedCatProdIDDict[cat].Add(prodID);
                    }
                }
            }
            foreach (int prodID in prodSwapDayRules.Keys)
            {
                if (prodSwapDayRules[prodID].NewCatalogs != null)
                {
                    foreach (string cat in prodSwapDayRules[prodID].NewCatalogs)
                    {
                        if (!loadedCatProdIDDict.ContainsKey(cat))
                        {
                            loadedCatProdIDDict.Add(cat, new HashSet<int>());
                        }
                        loadedCatProdIDDict[cat].Add(prodID);
                    }
                }
            }
            foreach (int prodID in prodSwapLTRules.Keys)
            {
                if (prodSwapLTRules[prodID].NewCatalogs != null)
                {
                    foreach (string cat in prodSwapLTRules[prodID].NewCatalogs)
                    {
                        if (!loadedCatProdIDDict.ContainsKey(cat))
                        {
                            loadedCatProdIDDict.Add(cat, new HashSet<int>());
                        }
                        loadedCatProdIDDict[cat].Add(prodID);
                    }
                }
            }
            foreach (int prodID in prodSwapDayLTRules.Keys)
            {
                if (prodSwapDayLTRules[prodID].NewCatalogs != null)
                {
                    foreach (string cat in prodSwapDayLTRules[prodID].NewCatalogs)
                    {
                        if (!loadedCatProdIDDict.ContainsKey(cat))
                        {
                            loadedCatProdIDDict.Add(cat, new HashSet<int>());
                        }
                        loadedCatProdIDDict[cat].Add(prodID);
                    }
                }
            }

            // This set is computed before loading, so a catalog that was already in the schedule
            // is never removed by Execute.
            unusedNewCats = new Common.ConcurrentHashSet<string>();
            foreach (string cat in loadedCatProdIDDict.Keys)
            {
                //go ahead and find the currently unused new cats in advance so we don't delete them in the case of a excess 
                if (Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false) == null)
                {
                    unusedNewCats.Add(cat);
                }
            }
            AirToWiredProdLoader prodload = new AirToWiredProdLoader();
            // The owner must be set before LoadInCatalogs, because AfterLoadingComplete uses it to
            // continue the swap.
            prodload.owner = this;
            prodload.LoadInCatalogs(loadedCatProdIDDict.Keys, useFavorites);
        }

        private void ConvertToNlightWired()
        {
            
            //ensure that we are not reading from the product lists, since on added products, they are not thread safe, but adding to product schedule 
            //is, so we may first have to add them, and then retreive thier ID

            //go back through and remove catalogs from new product lists, if they are in there
            foreach (string cat in failedCats)
            {
                // A failed catalog can no longer be deleted as unused. Every product that listed
                // it loses its rule in all four tables, including tables whose rule did not use
                // that catalog. Groups containing such products then fail the check in SwapGroup.
                // For example, if catalog X fails and maps to {12}, product 12 has no rule left
                // anywhere.
                unusedNewCats.Remove(cat);
                
                foreach (int prodID in loadedCatProdIDDict[cat])
                {
                    ReadJsonRules.ProdSwapRule rule;
                    prodSwapRules.TryRemove(prodID, out rule);
                    prodSwapDayRules.TryRemove(prodID, out rule);
                    prodSwapLTRules.TryRemove(prodID, out rule);
                    prodSwapDayLTRules.TryRemove(prodID, out rule);
                }
            }

            designer.UI.ShowNotificationBar("Swapping Products...", AppUIController.NotificationType.Notification);
            RaiseCommandStatusChanged(StatusTypes.Busy, "Calculating product bounds...");

            //calculate product bounds and line vertices of each product, to be used for attaching nlight wired inserts directly to a main product if needed.
            CalculateProductBounds();
            // This call must follow CalculateProductBounds, because insert outlines are built from
            // the cached symbol bounds.
            CalculateProductInsertVerts();
            //get buspower for all the new nlight wired products
            InitializeBusPower();

            //potentially this would be rather parrallel if we didn't need to use product schedule instance which is not threadsafe,
            //as long as the ProductID is in the prodSwapRules Dictionary, the functions are all threadsafe. luminaireIDSwap is also threadsafe 

            GetNAirGroups();

            // One set of entities to delete per layout or symbol drawing. Deletion is deferred
            // until all groups are swapped.
            toDelete = new ConcurrentDictionary<int, Common.ConcurrentHashSet<Entity>>();
            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                toDelete.TryAdd(data.ID, new Common.ConcurrentHashSet<Entity>());
            }

            RaiseCommandStatusChanged(StatusTypes.Busy, "Swapping groups...");
            // Connect sets are collected during the swap and used only after the deferred
            // deletion, so SmartConnect never sees the old inserts and wires.
            insertsToConnect = new ConcurrentBag<Tuple<BaseDesignerData, HashSet<ProductInsert>>>();
            // Groups are swapped one at a time, because they share entity managers and the
            // schedule.
            foreach (ProdInsertGroup grp in groups)
            {
                SwapGroup(grp);
            }

            RaiseCommandStatusChanged(StatusTypes.Busy, "Deleting Inserts...");
            foreach (int drawID in toDelete.Keys)
            {
                // For each drawing, the connection model is told about the deleted wires before
                // the entities are removed. Connection end points are updated afterwards, and wire
                // length labels are synced only when they are shown.
                BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(drawID);
                if (drawData != null && drawData.EntMgr != null)
                {
                    Project.Project.Instance.Connections.WireDeleted(toDelete[drawID].ToArray(), drawID);
                    drawData.EntMgr.RemoveEntities(toDelete[drawID]);
                    Project.Project.Instance.Connections.UpdateConnectionEndPoints(drawID, null);
                    if (drawData.EntMgr.WireLengthLabels.ShowWireLabels)
                    {
                        drawData.EntMgr.WireLengthLabels.SyncLabels(this.selectedEntities);
                    }
                }
            }
            RaiseCommandStatusChanged(StatusTypes.Busy, "Connecting Inserts...");
            foreach (Tuple<BaseDesignerData, HashSet<ProductInsert>> grp in insertsToConnect)
            {
                // One SmartConnect runs per queued set, preselected with exactly that set's
                // inserts. cancelIfPreselectConnectFails is set so a failed preselection cancels
                // that connect.
                SmartConnect cnct = new SmartConnect(grp.Item1);
                cnct.cancelIfPreselectConnectFails = true;
                cnct.selectedEntities = new HashSet<Entity>();
                foreach (ProductInsert insert in grp.Item2)
                {
                    cnct.selectedEntities.Add(insert);
                }
                cnct.Start();
            }

            foreach (ProdInsertGroup grp in groups)
            {
                // ResyncAllInserts is called only for swapped symbol groups, after their internal
                // drawing has been edited and connected.
                if (grp.SwappedGroup && grp.SymGrp != null)
                {
                    grp.SymGrp.ResyncAllInserts();
                }
            }

            Execute();
        }

        /// <summary>
        /// Works in two passes. The first pass checks that every insert has a rule in the group's
        /// table or a luminaire copy, and stops if any does not. The second pass goes drawing by
        /// drawing: it replaces controls, re-points luminaires, places extra devices, balances bus
        /// power with power supplies, and queues the connect set.
        /// </summary>
        private void SwapGroup(ProdInsertGroup grp)
        {
            bool skip = true;
            // Example: ReqsADCX true and ReqsLT false selects prodSwapDayRules. The same table is
            // used again for each rule lookup in the second pass.
            ConcurrentDictionary<int, ReadJsonRules.ProdSwapRule> reqRules = grp.ReqsADCX ? (grp.ReqsLT ? prodSwapDayLTRules : prodSwapDayRules) : (grp.ReqsLT ? prodSwapLTRules : prodSwapRules);
            foreach (List<ProductInsert> inserts in grp.Inserts.Values)
            {
                foreach(ProductInsert insert in inserts)
                {
                    // The loop keeps going after a miss so that every unswappable product ID in
                    // the group is recorded for the results panel.
                    if (!reqRules.ContainsKey(insert.ProductID) && !luminaireIDSwap.ContainsKey(insert.ProductID))
                    {
                        skip = false;
                        grp.UnswappableProdIDs.Add(insert.ProductID);
                    }
                }
            }
            // skip is false when any insert lacked a rule. In that case nothing in the group has
            // been changed and SwappedGroup stays false.
            if (!skip)
            {
                return;
            }
            grp.SwappedGroup = true;

            // These two sets and emergencyGroup are created once per group, not once per drawing,
            // so their contents carry across the group's drawings.
            HashSet<ProductInsert> forConnect = new HashSet<ProductInsert>();
            HashSet<ProductInsert> forConnectEmergency = new HashSet<ProductInsert>();
            bool emergencyGroup = false;
            foreach (int drawingID in grp.Inserts.Keys)
            {
                BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(drawingID);
                if (drawData == null || drawData.EntMgr == null)
                {
                    continue;
                }
                // Bus power totals are kept per drawing. In this code negative values are treated
                // as draw and positive values as supply.
                double busPowerUsage = 0;
                double unManagedPower = 0;
                foreach (ProductInsert insert in grp.Inserts[drawingID])
                {
                    bool isCritical = false;
                    bool isEmergency = false;
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                    // A critical product marks the whole group as an emergency group. Otherwise, a
                    // non-emergency control with an electrical or relay property is flagged
                    // isEmergency, which routes its replacements into forConnectEmergency.
                    if (prod.IsCritical)
                    {
                        emergencyGroup = true;
                        isCritical = true;

                    }
                    else if (prod.Type == Product.ObjectType.Control && !prod.IsEmergency)
                    {
                        if (prod.HasElectricalProperty() || prod.HasRelayProperty())
                        {
                            isEmergency = true;
                        }
                    }
                    
                    // Luminaire inserts keep their entity; only the product ID changes to the
                    // wired copy. Critical or emergency luminaires go to forConnect and the rest
                    // to forConnectEmergency. Their old wires are queued for deletion.
                    if (luminaireIDSwap.ContainsKey(insert.ProductID))
                    {
                        insert.ProductID = luminaireIDSwap[insert.ProductID];
                        double power = GetBusPower(insert.ProductID);
                        busPowerUsage += power;
                        if (isCritical || power < 0)
                        {
                            unManagedPower += power;
                        }
                        if (grp.InRoom)
                        {
                            if (isCritical || prod.IsEmergency)
                            {
                                forConnect.Add(insert);
                            }
                            else
                            {
                                forConnectEmergency.Add(insert);
                            }
                        }
                        GetInsertWiresToDelete(insert, drawData);
                        continue;
                    }

                    // The old control insert is queued for deletion and replaced by one insert per
                    // new catalog in its rule.
                    toDelete[drawData.ID].Add(insert);
                    //go ahead and add the new nlight products using the nlight product swap rule jsons
                    ReadJsonRules.ProdSwapRule rule;
                    // The group check above ensures the rule set chosen for this group has an
                    // entry for the product.
                    if (grp.ReqsADCX)
                    {
                        if (grp.ReqsLT)
                        {
                            rule = prodSwapDayLTRules[insert.ProductID];
                        }
                        else
                        {
                            rule = prodSwapDayRules[insert.ProductID];
                        }
                    }
                    else
                    {
                        if (grp.ReqsLT)
                        {
                            rule = prodSwapLTRules[insert.ProductID];
                        }
                        else
                        {
                            rule = prodSwapRules[insert.ProductID];
                        }
                    }
                    // With NewCatalogs null, the control is deleted and nothing replaces it. Its
                    // wires are still removed further down.
                    if (rule.NewCatalogs != null)
                    {
                        for (int i = 0; i < rule.NewCatalogs.Count; ++i)
                        {
                            //first entry will be placed where the original prod was, skipping any new catalogs if it's null
                            if (i == 0)
                            {
                                // The first new catalog takes the old insert's position,
                                // orientation and name. It is placed at its own mounting height
                                // and matched to the old product's criticality through GetProduct.
                                Product prod2 = GetProduct(rule.NewCatalogs[i], isCritical);
                                unusedNewCats.Remove(prod2.Catalog);

                                ProductInsert insert2 = drawData.EntMgr.AddProductLocation(new Vector3(insert.Basepoint.X, insert.Basepoint.Y, prod2.CalcMountingHeight()), prod2, insert.Orientation);
                                insert2.Name = insert.Name;
                                // The SwitchZone attribute value is carried over to the
                                // replacement, labelled at the designer's product label height.
                                if (insert.Attributes != null && insert.Attributes.ContainsKey("SwitchZone"))
                                {
                                    if (insert2.Attributes == null)
                                    {
                                        insert2.Attributes = new Dictionary<string, BlockAttribute>();
                                    }
                                    insert2.AddAttribute("SwitchZone", insert.Attributes["SwitchZone"].Value, designer.EntManager.ProductLabelHeight);
                                }
                                if (grp.InRoom)
                                {
                                    if (isEmergency)
                                    {
                                        forConnectEmergency.Add(insert2);
                                    }
                                    else
                                    {
                                        forConnect.Add(insert2);
                                    }
                                }
                                //add product power
                                double power = GetBusPower(prod2.ID);
                                busPowerUsage += power;
                                if (isCritical || power < 0)
                                {
                                    unManagedPower += power;
                                }

                            }
                            //subsequent entries will be placed adjacent to the first insert, skipping any new catalogs if it's null.
                            else
                            {
                                // Each further catalog is placed as non-critical beside the old
                                // insert. Placement stays inside the group's rooms for this
                                // drawing when it has any.
                                Product prod2 = GetProduct(rule.NewCatalogs[i], false);
                                ProductInsert insert2 = PlaceAdjacent(prod2, insert, drawData, GetGroupRooms(grp, drawData.ID));
                                if (grp.InRoom)
                                {
                                    if (isEmergency)
                                    {
                                        forConnectEmergency.Add(insert2);
                                    }
                                    else
                                    {
                                        forConnect.Add(insert2);
                                    }
                                }
                                double power = GetBusPower(prod2.ID);
                                busPowerUsage += power;
                                if (isCritical || power < 0)
                                {
                                    unManagedPower += power;
                                }

                            }
                        }
                        
                    }
                    GetInsertWiresToDelete(insert, drawData);
                    
                }

                if (grp.ReqsPC)
                {
                    //the old product had a parameter stating that it required a photocell, this isn't part of the wired system, but
                    //we can mark it as such in our group by adding a product we know does this.
                    Product prod = null;
                    if (grp.ReqsLT)
                    {
                        prod = GetProduct(daySwitchSensorLTCat, false);
                    }
                    else
                    {
                        prod = GetProduct(daySwitchSensorCat, false);
                    }
                        
                    if (prod != null)
                    {
                        // The sensor is placed beside the first insert in this drawing's list, and
                        // the LT variant is used when ReqsLT is set. Its power is counted, but it
                        // is added to neither connect set.
                        ProductInsert insert = PlaceAdjacent(prod, grp.Inserts[drawingID].FirstOrDefault(), drawData, GetGroupRooms(grp, drawData.ID));
                        //add product power
                        double power = GetBusPower(prod.ID);
                        busPowerUsage += power;
                        if (emergencyGroup)
                        {
                            unManagedPower += power;
                        }
                    }
                }


                // Example: a critical luminaire at -2, a normal luminaire at -3 and a normal
                // supply at +4 give a usage of -1 and unmanaged power of -5. Because the group is
                // an emergency group, the usage becomes -5.
                if (emergencyGroup)
                {
                    //move on with usage calcs, so effecively removing emergency prods from non-emergency calcs.
                    busPowerUsage = unManagedPower;
                }

                //add the buspower to the new insert group.
                if (busPowerUsage < 0 && grp.InRoom)
                {
                    // Power supplies are added only for in-room groups whose usage is negative.
                    // The LT supply is used when ReqsLT is set, and the supply's criticality
                    // follows emergencyGroup.
                    Product prod = null;
                    if (grp.ReqsLT)
                    {
                        prod = GetProduct(powerSupplyLTCat, emergencyGroup);
                    }
                    else
                    {
                        prod = GetProduct(powerSupplyCat, emergencyGroup);
                    }
                    if (prod != null)
                    {
                        //a power supply was added, make sure it was the correct, positive amount for providing power.
                        double buspower = GetBusPower(prod.ID);
                        // Only a positive supply is used, because with zero or negative bus power
                        // the loop below could never bring the usage up to zero. For example, a
                        // usage of -7 with a 4-unit supply places two supplies: -7 becomes -3,
                        // then 1.
                        if (buspower > 0)
                        {
                            //keep trying to place power supplies until power is 0
                            while (busPowerUsage < 0)
                            {
                                forConnect.Add(PlaceAdjacent(prod, grp.Inserts[drawingID].FirstOrDefault(), drawData, GetGroupRooms(grp, drawData.ID)));
                                busPowerUsage += buspower;
                            }
                            
                        }
                    }
                    
                }

                // In a non-emergency group both sets are merged into one. The set is queued only
                // if it holds at least two inserts, since there is nothing to connect otherwise.
                if (!emergencyGroup)
                {
                    foreach (ProductInsert insert in forConnectEmergency)
                    {
                        forConnect.Add(insert);
                    }
                    if (forConnect.Count > 1)
                    {
                        insertsToConnect.Add(new Tuple<BaseDesignerData, HashSet<ProductInsert>>(drawData, forConnect));
                    }
                }
                else
                {
                    if (forConnectEmergency.Count > 0)
                    {
                        // In an emergency group with routed devices, a CAT5 isolator is placed
                        // beside the first of them. Everything is merged into one queued set.
                        // Without such devices, forConnect is queued as it is, whatever its size.
                        Product prod = GetProduct(cat5IsoCat, false);
                        ProductInsert insert = PlaceAdjacent(prod, forConnectEmergency.FirstOrDefault(), drawData, GetGroupRooms(grp, drawData.ID));
                        forConnect.Add(insert);
                        foreach (ProductInsert ins in forConnectEmergency)
                        {
                            forConnect.Add(ins);
                        }
                        forConnectEmergency.Add(insert);
                        insertsToConnect.Add(new Tuple<BaseDesignerData, HashSet<ProductInsert>>(drawData, forConnect));
                    }
                    else
                    {
                        //no extra isolator to add, connect the other devices
                        insertsToConnect.Add(new Tuple<BaseDesignerData, HashSet<ProductInsert>>(drawData, forConnect));
                    }
                }
                

            }


        }

        /// <summary>
        /// Finds the connection nodes of every wire attached to the insert and queues the entities
        /// drawn for each node for deletion. The drawing's set is created first if it is missing.
        /// </summary>
        private void GetInsertWiresToDelete(ProductInsert insert, BaseDesignerData drawData)
        {
            List<ConnectionNode> nodes = Project.Project.Instance.Connections.FindNodeAllWires(insert.ID, drawData.ID);
            if (nodes != null)
            {
                foreach (ConnectionNode node in nodes)
                {
                    Entity[] ents = drawData.EntMgr.GetEntitiesByConnectionID(node.ID);
                    if (ents != null && ents.Length > 0)
                    {
                        if (!toDelete.ContainsKey(drawData.ID))
                        {
                            toDelete.TryAdd(drawData.ID, new Common.ConcurrentHashSet<Entity>());
                        }
                        toDelete[drawData.ID].AddRange(ents);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the group has no room entry for the drawing, which is the case for
        /// symbol groups and for room names with no matching room in that drawing.
        /// </summary>
        private HashSet<Room> GetGroupRooms(ProdInsertGroup grp, int drawID)
        {
            HashSet<Room> rooms;
            grp.Rooms.TryGetValue(drawID, out rooms);
            return rooms;
        }

        /// <summary>
        /// Adds the product at the adjacent insert's position, then looks for a spot that does not
        /// overlap any cached outline. Each candidate's outline is kept in productInsertVerts, so
        /// later placements avoid earlier ones. If all candidates fail, the insert ends one step to
        /// the right.
        /// </summary>
        private ProductInsert PlaceAdjacent(Product toPlace, ProductInsert adjacent, BaseDesignerData drawData, ICollection<Room> rooms = null)
        {
            unusedNewCats.Remove(toPlace.Catalog);

            ProductInsert nwd = drawData.EntMgr.AddProductLocation(new Vector3(adjacent.Basepoint.X, adjacent.Basepoint.Y, toPlace.CalcMountingHeight()), toPlace);
            // Spacing is 0.2 plus half of each product's bounds. For example, an adjacent symbol
            // 1.0 wide and 0.6 long with a new symbol 0.4 by 0.4 gives xoffset 0.2+0.5+0.2=0.9 and
            // yoffset 0.2+0.3+0.2=0.7.
            double xoffset = 0.2;
            double yoffset = 0.2;
            Rectangle rect = null;
            if (productSymbolBounds.TryGetValue(adjacent.ProductID, out rect))
            {
                if (adjacent.Orientation != 0)
                {
                    // The adjacent symbol's bounds are rotated about the origin by its
                    // orientation, and the axis-aligned box around the rotated corners is used for
                    // spacing.
                    rect = GeometryUtilities.GetBounds2D(GeometryUtilities.RotatePoints2D(rect.GetVertices(), new Vector3(0, 0, 0), adjacent.Orientation));
                }
                xoffset += rect.Width / 2;
                yoffset += rect.Length / 2;
            }

            Rectangle rect2 = null;
            if (productSymbolBounds.TryGetValue(toPlace.ID, out rect2))
            {
                xoffset += rect2.Width / 2;
                yoffset += rect2.Length / 2;
            }

            // The first candidate is one x step to the right of the adjacent insert, at column 1
            // and depth 0.
            nwd.Basepoint = new Vector3(adjacent.Basepoint.X + xoffset, adjacent.Basepoint.Y, nwd.Basepoint.Z);
            productInsertVerts[drawData.ID].TryAdd(nwd.ID, GetInsertBoundVerts(nwd)); 
            //logic here to ensure not doubling objects on the first attempt, and then for any subsequent attempts.
            int insertRow = 1;
            int insertColumn = 1;
            int insertDepth = 0;
            // The search walks rings around the adjacent insert in steps of xoffset and yoffset.
            // Ring 1 goes (1,-1), (0,-1), (-1,-1), (-1,0), (-1,1), (0,1), (1,1), then moves on to
            // (2,0) and ring 2. When the row reaches 3, the loop ends without testing that
            // position.
            while (insertRow < 3 && !CanPlaceAdjacentInsert(nwd, drawData, rooms))
            {
                if (insertColumn == insertRow)
                {
                    insertDepth -= 1;
                    if (insertDepth == 0)
                    {
                        insertRow++;
                        insertColumn++;
                    }
                    else if (insertDepth < -insertRow)
                    {
                        insertDepth = -insertRow;
                        --insertColumn;
                    }
                }
                else if (insertColumn == -insertRow)
                {
                    insertDepth += 1;
                    if (insertDepth > insertRow)
                    {
                        insertDepth = insertRow;
                        ++insertColumn;
                    }
                }
                else if (insertDepth == insertRow)
                {
                    insertColumn += 1;
                    if (insertColumn > insertRow)
                    {
                        insertColumn = insertRow;
                        insertDepth -= 1;
                        if (insertDepth == 0)
                        {
                            insertRow++;
                            insertColumn++;
                        }
                    }

                }
                else
                {
                    insertColumn -= 1;
                    if (insertColumn < -insertRow)
                    {
                        insertColumn = -insertRow;
                        insertDepth += 1;
                    }
                }
                nwd.Basepoint = new Vector3(adjacent.Basepoint.X + xoffset * insertColumn, adjacent.Basepoint.Y + yoffset * insertDepth, adjacent.Basepoint.Z);
                Vector3[] discarded;
                productInsertVerts[drawData.ID].TryRemove(nwd.ID, out discarded);
                productInsertVerts[drawData.ID].TryAdd(nwd.ID, GetInsertBoundVerts(nwd));
            }
            // No free spot was found within two rings, so the insert goes back to column 1, depth
            // 0, and its outline entry is refreshed.
            if (insertRow >= 3)
            {
                //got to the end of the search, return it back to original place.
                nwd.Basepoint = new Vector3(adjacent.Basepoint.X + xoffset, adjacent.Basepoint.Y, adjacent.Basepoint.Z);
                Vector3[] previousVerts;
                productInsertVerts[drawData.ID].TryRemove(nwd.ID, out previousVerts);
                productInsertVerts[drawData.ID].TryAdd(nwd.ID, GetInsertBoundVerts(nwd));
            }

            return nwd;
        }

        /// <summary>
        /// A candidate passes only if it lies in one of the rooms (when rooms are given) and its
        /// outline intersects no other insert's cached outline in the same drawing.
        /// </summary>
        private bool CanPlaceAdjacentInsert(ProductInsert insert, BaseDesignerData drawData, ICollection<Room> rooms)
        {
            //Ensure the insert is both within a room, and not overlapping any other inserts.
            if (rooms != null && rooms.Count > 0)
            {
                bool pass = false;
                foreach (Room room in rooms)
                {
                    if (PointWithinARoom(insert.Basepoint, rooms))
                    {
                        pass = true;
                        break;
                    }
                }
                if (!pass)
                {
                    return false;
                }
            }

            // The keys are copied to an array before the loop so the overlap test walks a fixed
            // list.
            int[] ids = productInsertVerts[drawData.ID].Keys.ToArray();
            Vector3[] verts;
            productInsertVerts[drawData.ID].TryGetValue(insert.ID, out verts);
            foreach (int id in ids)
            {
                if (id == insert.ID)
                {
                    continue;
                }
                Vector3[] verts2;
                if (productInsertVerts[drawData.ID].TryGetValue(id, out verts2))
                {
                    if (GeometryUtilities.PolygonsIntersect2D(verts, verts2))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determine whether the specified point is located inside one of the supplied rooms.
        /// </summary>
        private bool PointWithinARoom(Vector3 point, ICollection<Room> rooms)
        {
            // A null or empty room set applies no limit and accepts any point.
            if (rooms == null) { return true; }
            if (rooms.Count <= 0) { return true; }

            foreach (Room room in rooms)
            {
                if (GeometryUtilities.IsPointInPolygon(room.Vertices, point))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prefers a schedule product with the catalog and the requested criticality. Failing that,
        /// it copies one with the opposite criticality into a new schedule item and makes it
        /// critical or normal. It returns null when the catalog is not in the schedule at all.
        /// </summary>
        private Product GetProduct(string catalog, bool isCritical)
        {
            //Get any product with catalog that matches the criticality given.
            Product prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false, isCritical);
            if (prod != null)
            {
                return prod;
            }
            //no product with the catalog exists at the type required, so we're forced to add one, and then modify it's schedule item as needed
            prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false, !isCritical);
            if (prod == null)
            {
                //we also cannot find a same catalog product to add in, so the group swap will fail. this should never happen.
                return null;
            }
            Product newprod = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(prod);
            if (isCritical)
            {
                ProductManager.MakeCritical(newprod);
            }
            else
            {
                ProductManager.MakeNormal(newprod);
            }
            return newprod;
        }

        /// <summary>
        /// Removes network-level devices, Air radios and NECYDEXT150 products from the schedule,
        /// then collects the Air product IDs plus PS150. It builds one group per room-name key that
        /// holds Air inserts, and one group per symbol group whose internal drawing holds Air
        /// inserts.
        /// </summary>
        private void GetNAirGroups()
        {
            groups = new ConcurrentBag<ProdInsertGroup>();
            //first separate out nlight air products based on room name

            //remove nLight Bridges and other network level devices, as they are no longer used in nlight Wired
            HashSet<int> prodAirIDs = new HashSet<int>();
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                if (prod.IsNetworkLevel() || (prod.IsRadio() && prod.IsnLightAir()) || prod.IsNECYDEXT150())
                {
                    Project.Project.Instance.ProductSchedule.RemoveItem(prod.ID, false, true, true);
                }
                // The ID is recorded even for a product removed just above. PS150 products are
                // grouped and swapped along with the Air devices.
                if (prod.IsnLightAir())
                {
                    prodAirIDs.Add(prod.ID);
                }
                else if (prod.IsPS150())
                {
                    prodAirIDs.Add(prod.ID);
                }
            }

            

            Dictionary<string, List<ProductCount>> allRooms = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(
                null,ProductManager.SortingType.ByRoom, true, true, false, false, false, false, false, false, false, true, false, true, true);
            foreach (string roomName in allRooms.Keys)
            {
                // Each room-name key yields at most one group. It is created only when the first
                // Air insert is found, so rooms without Air devices produce no group.
                ProdInsertGroup grp = null;
                foreach (ProductCount pc in allRooms[roomName])
                {
                    foreach (DrawingEntity ent in pc.DrawEnts)
                    {
                        //get all the inserts for this groupp
                        ProductInsert insert = Project.Project.Instance.GetProductInsert(ent.DrawingID, ent.EntityID);
                        if (insert != null && prodAirIDs.Contains(insert.ProductID))
                        {
                            //we only care about nLight air devices
                            if (grp == null)
                            {
                                grp = new ProdInsertGroup();
                                groups.Add(grp);
                                // The "Not In Room" key, and any name with no matching room, leave
                                // InRoom false. Such groups get no room limits, no connect set
                                // entries and no power supplies.
                                if (roomName != "Not In Room")
                                {
                                    Dictionary<int, HashSet<Room>> rooms = GetRoomsWithName(roomName);
                                    if (rooms.Count > 0)
                                    {
                                        grp.InRoom = true;
                                        grp.Rooms = rooms;
                                        // The requirement flags come from the SOO2 configuration
                                        // of the first matching room in the first drawing. Other
                                        // rooms with the same name do not change them.
                                        int drawingID = rooms.Keys.First();
                                        Room room = rooms[drawingID].First();
                                        SOO2Configuration soo2 = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(room.ID, drawingID);
                                        if (soo2 != null)
                                        {
                                            object bvalue = soo2.GetCellValue("dl_dimming");
                                            if (bvalue is bool)
                                            {
                                                bool dedicatedLine = (bool)bvalue;
                                                grp.ReqsADCX = dedicatedLine;
                                            }
                                            bvalue = soo2.GetCellValue("dl_switching");
                                            if (bvalue is bool)
                                            {
                                                bool dedicatedLine = (bool)bvalue;
                                                grp.ReqsPC = dedicatedLine;
                                            }
                                            bvalue = soo2.GetCellValue("exterior_location");
                                            if (bvalue is bool)
                                            {
                                                bool lowtemp = (bool)bvalue;
                                                grp.ReqsLT = lowtemp;
                                            }
                                            // Low temperature is set from the exterior location
                                            // cell and, only when that leaves it false, from the
                                            // wet location cell.
                                            if (!grp.ReqsLT)
                                            {
                                                bvalue = soo2.GetCellValue("wet_location");
                                                if (bvalue is bool)
                                                {
                                                    bool lowtemp = (bool)bvalue;
                                                    grp.ReqsLT = lowtemp;
                                                }
                                            }
                                        }
                                    }
                                    
                                }
                                // When the dialog did not limit these requirements to rooms, the
                                // flags are forced to true after the room reading and override it.
                                if (!ADCXOnlyInRoom)
                                {
                                    //set any product in this group to have requirement of ADCX, if the entire network in this project must be dimmable.
                                    grp.ReqsADCX = true;
                                }
                                if (!LTOnlyInRoom)
                                {
                                    //set any product in this group to have requirement of LT, if the entire network in this project must be low temp.
                                    grp.ReqsLT = true;
                                }
                            }
                            if (!grp.Inserts.ContainsKey(ent.DrawingID))
                            {
                                grp.Inserts.Add(ent.DrawingID, new List<ProductInsert>());
                            }
                            if (prodAirIDs.Contains(insert.ProductID))
                            {
                                grp.Inserts[ent.DrawingID].Add(insert);
                            }
                        }

                        
                    }
                }
                
            }

            foreach (SymbolGroup grp in Project.Project.Instance.SymGroupManager.GetAllGroups())
            {
                BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(grp.InternalDrawID);
                ProdInsertGroup symGrp = null;

                // Symbol groups are always treated as InRoom, but they have no Rooms entry, so
                // their placements use no room limit.
                foreach (var insert in drawData.EntMgr.GetAllProducts())
                {
                    // Every Air insert in the symbol group's internal drawing joins one group
                    // keyed by that drawing ID. The group is created on the first match.
                    if (prodAirIDs.Contains(insert.ProductID))
                    {
                        if (symGrp == null)
                        {
                            symGrp = new ProdInsertGroup();
                            symGrp.SymGrp = grp;
                            symGrp.InRoom = true;

                            symGrp.Inserts.Add(grp.InternalDrawID, new List<ProductInsert>());
                            if (!ADCXOnlyInRoom)
                            {
                                //set any product in this group to have requirement of ADCX, if the entire network in this project must be dimmable.
                                symGrp.ReqsADCX = true;
                            }
                            if (!LTOnlyInRoom)
                            {
                                //set any product in this group to have requirement of LT, if the entire network in this project must be low temp.
                                symGrp.ReqsLT = true;
                            }
                            groups.Add(symGrp);
                        }
                        symGrp.Inserts[grp.InternalDrawID].Add(insert);
                    }
                }
            
            }
        }

        /// <summary>
        /// Calls GetBusPower once on every switch and luminaire before the swap and ignores the
        /// results, so the values are ready before groups are swapped.
        /// </summary>
        private void InitializeBusPower()
        {
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // Only controls and luminaires that have connectivity properties are primed.
                if (prod.Type == Product.ObjectType.Control || prod.Type == Product.ObjectType.Luminaire)
                {
                    ConnectivityProperties connectProp = prod.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
                    if (connectProp != null)
                    {
                        connectProp.GetBusPower(prod, "nLight Buspower");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the product's nLight bus power from its connectivity properties. It returns 0
        /// when the product is not in the schedule or has no such properties.
        /// </summary>
        private double GetBusPower(int productID)
        {
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(productID);
            if (prod == null)
            {
                return 0;
            }
            ConnectivityProperties connectProp = prod.GetProperty<ConnectivityProperties>() as ConnectivityProperties;
            if (connectProp != null)
            {
                return connectProp.GetBusPower(prod, "nLight Buspower");
            }
            return 0;
        }

        /// <summary>
        /// Runs across schedule items in parallel, writing into a concurrent dictionary. Products
        /// added to the schedule after this point have no bounds entry.
        /// </summary>
        private void CalculateProductBounds()
        {
            productSymbolBounds = new ConcurrentDictionary<int, Rectangle>();

            Parallel.ForEach(Project.Project.Instance.ProductSchedule.Items, prod => {
                if (prod.Type == Product.ObjectType.Luminaire || prod.Type == Product.ObjectType.Control)
                {
                    if (prod.Model2D != null)
                    {
                        productSymbolBounds.TryAdd(prod.ID, prod.Model2D.GetBoundsWithAttributes());
                    }
                }
            });
        }

        /// <summary>
        /// Builds one outline map per layout or symbol group drawing, filling each map in parallel
        /// from that drawing's product inserts.
        /// </summary>
        private void CalculateProductInsertVerts()
        {
            productInsertVerts = new ConcurrentDictionary<int, ConcurrentDictionary<int, Vector3[]>>();
            //we will end up iterating some of the entities twice, but not bothering with threading the product schedule items.
            foreach (BaseDesignerData drawData in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                productInsertVerts.TryAdd(drawData.ID, new ConcurrentDictionary<int, Vector3[]>());
                //get all product inserts (ignoring other entity types), and add them to this dictionary with thw bound verts, so we don't have to redo this constantly.
                Parallel.ForEach(drawData.EntMgr.Products, insert => {
                    productInsertVerts[drawData.ID].TryAdd(insert.ID, GetInsertBoundVerts(insert));
                });
            }
        }

        /// <summary>
        /// The symbol bounds corners are rotated about the origin when the insert has an
        /// orientation, then shifted to the insert's base point with Z set to 0. A product without
        /// cached bounds yields an empty array.
        /// </summary>
        private Vector3[] GetInsertBoundVerts(ProductInsert insert)
        {
            List<Vector3> verts = new List<Vector3>();
            Rectangle rect = null;
            if (productSymbolBounds.TryGetValue(insert.ProductID, out rect))
            {
                if (insert.Orientation == 0)
                {
                    foreach (Vector3 pt in rect.GetVertices())
                    {
                        verts.Add(new Vector3(pt.X + insert.Basepoint.X, pt.Y + insert.Basepoint.Y, 0));
                    }
                }
                else
                {
                    foreach (Vector3 pt in GeometryUtilities.RotatePoints2D(rect.GetVertices(), new Vector3(0, 0, 0), insert.Orientation))
                    {
                        verts.Add(new Vector3(pt.X + insert.Basepoint.X, pt.Y + insert.Basepoint.Y, 0));
                    }
                }
            }
            return verts.ToArray();
        }

        /// <summary>
        /// Searches layout drawings only and matches rooms whose label equals the name exactly. The
        /// result maps each drawing ID to its matching rooms, and drawings with no match are left
        /// out.
        /// </summary>
        private Dictionary<int, HashSet<Room>> GetRoomsWithName(string roomName)
        {
            Dictionary<int, HashSet<Room>> roomDict = new Dictionary<int, HashSet<Room>>();
            foreach (BaseDesignerData drawData in Project.Project.Instance.GetLayoutDesignerData())
            {
                if (drawData.EntMgr != null)
                {
                    foreach (Entity ent in drawData.EntMgr.GetAllRooms())
                    {
                        Room room = ent as Room;
                        if (room != null && room.Label == roomName)
                        {
                            if (!roomDict.ContainsKey(drawData.ID))
                            {
                                roomDict.Add(drawData.ID, new HashSet<Room>());
                            }
                            roomDict[drawData.ID].Add(room);
                        }
                    }
                }
            }
            return roomDict;
        }
    }
}
