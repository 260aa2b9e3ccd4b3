/*
 * Converts a project's wired control runs to their wireless counterparts by swapping schedule
 * products and drawing inserts. Start gathers the user's options, clones each wired luminaire into
 * a wireless schedule item and maps control products to swap rules. LoadInCatalogs then loads
 * every replacement catalog through AirToWiredProdLoader, whose completion callback runs
 * ConvertToNlightAir. That method groups inserts along Cat5 connection trees, swaps each group and
 * adds power supplies by bus power. It then deletes old inserts and wires, reconnects new inserts
 * and attaches rooms to radios. Execute cleans up unused products and reports groups that could
 * not be swapped.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.Commands
{
    using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
    using SymbolGroup = IXRARIX.BaseDesigner.Project.SymbolGroup;
    /// <summary>
    /// Most state lives in fields that Start and LoadInCatalogs fill and ConvertToNlightAir reads
    /// later, so the steps must run in that order on one instance.
    /// </summary>
    public class nWiredToAir : baseOpenGLCommand
    {
        /// <summary>
        /// Dialog choice; when true, control swap rules come from the battery rule set instead of
        /// the line-powered one.
        /// </summary>
        private bool useBatterySwitches;
        /// <summary>
        /// Maps a source control product ID to the swap rule for its catalog; entries are dropped
        /// in ConvertToNlightAir when a catalog the rule needs fails to load.
        /// </summary>
        private ConcurrentDictionary<int, ProdSwapRule> prodSwapRules;

        //	Luminaires
        private ConcurrentDictionary<int, int> luminaireIDSwap;

        //	Wire
        private Product Cat5Wire;
        /// <summary>
        /// Wire type whose connection nodes FindNECYRadio searches when looking for a radio linked
        /// to a gateway.
        /// </summary>
        private Product USBWire;

        /// <summary>
        /// Product loader that hands control back to the command once the requested catalogs are
        /// loaded; owner must be set before loading starts.
        /// </summary>
        public class AirToWiredProdLoader : ProductLoader
        {
            public nWiredToAir owner;

            /// <summary>
            /// Copies the loader's failed catalogs to the command before conversion, because
            /// ConvertToNlightAir first strips the swap rules that depend on them.
            /// </summary>
            public override void AfterLoadingComplete()
            {
                owner.failedCats = failedCats;
                owner.ConvertToNlightAir();
            }
        }

        /// <summary>
        /// Dialog choice passed straight to the product loader in LoadInCatalogs.
        /// </summary>
        private bool useFavorites;
        /// <summary>
        /// When false, controls whose catalog starts with "nwsx" (any case) get no swap rule, so
        /// any group holding one stays unswapped.
        /// </summary>
        private bool swapNWSX;

        /// <summary>
        /// Drawing ID mapped to the entities (old inserts and their wire segments) to remove in one
        /// pass after all groups are swapped.
        /// </summary>
        private ConcurrentDictionary<int, ConcurrentHashSet<Entity>> toDelete;
        /// <summary>
        /// Product ID mapped to the 2D bounds of its symbol, in symbol coordinates before rotation
        /// and translation.
        /// </summary>
        private ConcurrentDictionary<int, Rectangle> productSymbolBounds;

        /// <summary>
        /// Drawing ID mapped to insert ID mapped to that insert's footprint polygon in drawing
        /// coordinates; PlaceAdjacent adds new inserts here so later placements avoid them, and
        /// entries are not removed for inserts queued for deletion.
        /// </summary>
        private ConcurrentDictionary<int, ConcurrentDictionary<int, Vector3[]>> productInsertVerts;

        /// <summary>
        /// Registers the command's ID, name and status bar text, and keeps it from being repeated
        /// with a right click.
        /// </summary>
        public nWiredToAir(IXRARIX.BaseDesigner.LayoutDesigner designer) : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = "nWiredToAir";
            _shortcutKey = "";
            base.StatusBarName = "nLight Wired to Air";
            CanBeRepeatedWithRightClick = false;
        }

        /// <summary>
        /// Runs the first half of the command: checks, user options and swap rule mapping. Every
        /// early exit resets the status to Ready so the designer is not left busy.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.Idle, "Checking for nLight wired products...");
            // Aborts with a warning when no schedule item is enabled for the wired system without
            // also being an Air product, since there would be nothing to convert.
            if (Project.Project.Instance.ProductSchedule.Items.Where(x => x.IsnLightEnabled() && !x.IsnLightAir()).Count() <= 0)
            {
                designer.UI.ShowNotificationBar("Project does not contain any nLight wired products.", IXRARIX.BaseDesigner.AppUIController.NotificationType.WARNING, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);
                RaiseCommandStatusChanged(StatusTypes.Ready, "");
                return;
            }

            RaiseCommandStatusChanged(StatusTypes.Idle, "Loading Info...");
            // The two swap rule sets are read on demand; if either one is still null after
            // rereading, the command cannot choose rules and stops.
            if (Project.Project.Instance.JsonRuleLookup.nWireToAirBatRules == null || Project.Project.Instance.JsonRuleLookup.nWireToAirLineRules == null)
            {
                Project.Project.Instance.JsonRuleLookup.ReadProductSwapRules();
                if (Project.Project.Instance.JsonRuleLookup.nWireToAirBatRules == null || Project.Project.Instance.JsonRuleLookup.nWireToAirLineRules == null)
                {
                    designer.UI.ShowNotificationBar("Failed to load product swap rules.", IXRARIX.BaseDesigner.AppUIController.NotificationType.ERROR, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);
                    RaiseCommandStatusChanged(StatusTypes.Ready, "");
                    return;
                }
            }

            // Only a Cancel answer aborts; any other answer to the save prompt continues with the
            // swap.
            if (Project.Project.Instance.IsDirty && Project.Project.Instance.UI.RaiseSaveProjectPrompt("Would you like to save before performing the product swap?") == DialogResult.Cancel)
            {
                RaiseCommandStatusChanged(StatusTypes.Ready, "");
                return;
            }
            RaiseCommandStatusChanged(StatusTypes.Idle, "");

            // The dialog supplies the three options read below; closing it with anything other
            // than OK ends the command with no changes made.
            using (frmNWiredToAir frm = new frmNWiredToAir())
            {
                if (frm.ShowDialog(designer) != DialogResult.OK)
                {
                    RaiseCommandStatusChanged(StatusTypes.Ready, "");
                    return;
                }
                useFavorites = frm.UseFavorites;
                useBatterySwitches = frm.BatPoweredSwitches;
                swapNWSX = frm.SwapNWSX;
            }

            // The busy UI and wait cursor stay on through loading and conversion and are only
            // turned off in Execute.
            designer.UI.ShowUIBusy(true, true);
            designer.UseWaitCursor = true;

            // Get settings
            powerSupplyCat = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("NWiredToNAirPowerSupply");
            radioCat = Project.Project.Instance.JsonRuleLookup.GetRecommendedDefault("NWiredToNAirRadio");

            // Products with a negative grouped quantity are flagged here and skipped below, so
            // they get neither a luminaire clone nor a swap rule, and any group holding their
            // inserts is left unswapped.
            Dictionary<int, bool> quantityIsNegDict = new Dictionary<int, bool>();
            Dictionary<string, List<ProductCount>> catProdCounts =
                Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, ProductManager.SortingType.ByProduct, true, true, false, false, false, false, false, false, false, true, false, true, false, false, false, false);
            foreach (string cat in catProdCounts.Keys)
            {
                foreach (var prodCount in catProdCounts[cat])
                {
                    quantityIsNegDict[prodCount.product.ID] = prodCount.Quantity < 0;
                }
            }

            designer.UI.ShowNotificationBar("Determining which products to swap...", IXRARIX.BaseDesigner.AppUIController.NotificationType.INFORMATION, 0, false);
            RaiseCommandStatusChanged(StatusTypes.Idle, "Determining which products to swap...");
            prodSwapRules = new ConcurrentDictionary<int, ProdSwapRule>();
            luminaireIDSwap = new ConcurrentDictionary<int, int>();
            bridgeProdIDs = new ConcurrentHashSet<int>();
            radioProdIDs = new ConcurrentHashSet<int>();
            radiolessNECYProdIDs = new ConcurrentHashSet<int>();

            //	Find valid luminaires/sensors and place into ProdSwapRules directory
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // A product missing from the quantity dictionary is treated as non-negative and
                // processed normally.
                if (quantityIsNegDict.ContainsKey(prod.ID) && quantityIsNegDict[prod.ID]) { continue; }
                else if (prod.Type == Product.ObjectType.Luminaire)
                {
                    // Luminaire and no exceptions
                    if (prod.IsnLightEnabled() && !prod.IsnLightAir())
                    {
                        // The wireless luminaire is a new schedule item built from the wired one.
                        // Its catalog and descriptions are blanked, and its emergency and critical
                        // flags are set from the source.
                        Product newLum = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(prod);
                        newLum.Catalog = "";
                        newLum.ShortDescription = "";
                        newLum.LongDescription = "";
                        newLum.IsEmergency = prod.IsEmergency;
                        newLum.IsCritical = prod.IsCritical;
                        // Remove Cat5 Connection Rules
                        ConnectivityProperties prop = newLum.GetProperty<ConnectivityProperties>();
                        // Marking the connectivity as Air and dropping the CAT5 connection rule
                        // keeps the clone from being wired back into a Cat5 run.
                        if (prop != null)
                        {
                            (prop as ConnectivityProperties).IsnLightAir = true;
                            if ((prop as ConnectivityProperties).WireConnectionRules != null)
                            {
                                (prop as ConnectivityProperties).WireConnectionRules.Remove(WireConnectionRule.ConnectionWire.CAT5);
                            }
                        }
                        // TryAdd keeps the first clone if the same product ID appears twice in the
                        // schedule.
                        luminaireIDSwap.TryAdd(prod.ID, newLum.ID);
                    }
                }
                else if (prod.Type == Product.ObjectType.Control && !string.IsNullOrWhiteSpace(prod.Catalog))
                {
                    // Classification and swap rule lookup are independent, so a bridge, gateway or
                    // radio can also receive a swap rule. A gateway that has a radio enters the
                    // gateway branch and therefore lands in none of the three sets.
                    if (prod.IsBridge()) { bridgeProdIDs.Add(prod.ID); }
                    //	NIO1: No radio, but still needs a swap rule
                    else if (prod.IsGateway())
                    {
                        if (!prod.IsRadio()) { radiolessNECYProdIDs.Add(prod.ID); }
                    }
                    else if (prod.IsRadio())
                    { radioProdIDs.Add(prod.ID); }
                    // Rules are looked up by the control's catalog in whichever rule set the
                    // battery option selected; a null result leaves the product without a rule.
                    ProdSwapRule swapRule;
                    if (useBatterySwitches)
                    {
                        swapRule = Project.Project.Instance.JsonRuleLookup.GetProdSwapRuleForCatalog(prod.Catalog, Project.Project.Instance.JsonRuleLookup.nWireToAirBatRules);
                    }
                    else
                    {
                        swapRule = Project.Project.Instance.JsonRuleLookup.GetProdSwapRuleForCatalog(prod.Catalog, Project.Project.Instance.JsonRuleLookup.nWireToAirLineRules);
                    }
                    if (swapRule != null)
                    {
                        bool skipProd = false;
                        // Example: with swapNWSX false, a catalog "NWSX-A" lowercases to "nwsx-a",
                        // matches the prefix and is skipped.
                        if (!swapNWSX && prod.Catalog.ToLowerInvariant().StartsWith("nwsx"))
                        { skipProd = true; }
                        if (!skipProd)
                        { prodSwapRules.TryAdd(prod.ID, swapRule); }
                    }
                }
            }

            designer.UI.ShowNotificationBar("Loading products...", IXRARIX.BaseDesigner.AppUIController.NotificationType.INFORMATION, 0, false);
            RaiseCommandStatusChanged(StatusTypes.Idle, "Loading products...");
            // Start does no further work after this call; conversion continues from the loader's
            // AfterLoadingComplete callback.
            LoadInCatalogs();
        }

        /// <summary>
        /// Final step, called at the end of ConvertToNlightAir. It removes unneeded loaded
        /// products, resets the UI, and reports how many groups could not be swapped.
        /// </summary>
        public override bool Execute()
        {
            //	Remove loaded products that were never placed
            foreach (string cat in unusedNewCats)
            {
                Product unusedProd = Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false);
                if (unusedProd != null)
                {
                    Project.Project.Instance.ProductSchedule.RemoveItem(unusedProd.ID, false, true, true);
                }
            }

            RaiseCommandStatusChanged(StatusTypes.Idle, "Finishing Up...");
            // Undo history is wiped, so undo cannot step back into the state before the swap.
            designer.UndoRedo.ClearAllHistory();
            designer.UI.SetUndoUI(false, null, false, null);
            Project.Project.Instance.UI.RaiseUpdateViewManagerPanel();
            designer.RefreshDesigner();
            designer.UI.ShowUIBusy(false, false);
            designer.UseWaitCursor = false;
            designer.UI.CancelNotifications();

            int unswappedCount = 0;
            int totalCount = 0;
            ProdSwapResultsPanel resultsPanel = null;
            // Every group counts, including symbol group groups and single unconnected inserts.
            // Example: 10 groups with 2 unswapped gives "2 out of 10".
            foreach (ProdInsertGroup grp in groups)
            {
                if (!grp.SwappedGroup) { unswappedCount++; }
                totalCount++;
            }

            if (unswappedCount <= 0)
            {
                designer.UI.ShowNotificationBar("Product swap completed, all nLight Wired runs have been replaced.", IXRARIX.BaseDesigner.AppUIController.NotificationType.INFORMATION, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);
            }
            else
            {
                designer.UI.ShowNotificationBar(string.Format("Product swap completed, {0} out of {1} nLight Wired runs could not be swapped.", unswappedCount, totalCount), IXRARIX.BaseDesigner.AppUIController.NotificationType.INFORMATION, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime, true);
                // The results panel is only created when something failed; it lists the groups
                // along with the product IDs that blocked each one.
                resultsPanel = designer.UI.AddProductSwapResultsTab() as ProdSwapResultsPanel;
                ConcurrentBag<BaseProdInsertGroup> insertGroups = new ConcurrentBag<BaseProdInsertGroup>();
                groups.ToList().ForEach(item => insertGroups.Add(item));
                resultsPanel.FillTree(insertGroups);
            }

            // Flags dependent data for rebuilding and marks the project dirty, since schedule
            // items and drawings were changed directly.
            Project.Project.Instance.RiserManager.regenerationRequired = true;
            Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
            Project.Project.Instance.IsDirty = true;
            Project.Project.Instance.UI.SetIsDirty();
            designer.UI.RaiseDesignerPropsChanged(null);
            RaiseCommandStatusChanged(StatusTypes.Ready, "");

            // Settings and panel selection are applied only after the status returns to Ready.
            if (resultsPanel != null)
            {
                resultsPanel.ApplySettings();
                designer.UI.RaiseUISelectSidePanel(IXRARIX.BaseDesigner.AppUIController.SidePanelTypes.ProductSwapResults);
            }
            return true;
        }

        /// <summary>
        /// Fills productSymbolBounds in parallel; only luminaires and controls with a 2D model get
        /// an entry, and GetInsertBoundVerts returns an empty array for any product without one.
        /// </summary>
        private void CalculateProductBounds()
        {
            productSymbolBounds = new ConcurrentDictionary<int, Rectangle>();
            Parallel.ForEach(Project.Project.Instance.ProductSchedule.Items, prod =>
            {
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
        /// Builds insert footprints for every layout and symbol group drawing. Each drawing's inner
        /// dictionary is created before its parallel loop so that threads only add to it.
        /// </summary>
        private void CalculateProductInsertVerts()
        {
            productInsertVerts = new ConcurrentDictionary<int, ConcurrentDictionary<int, Vector3[]>>();
            foreach (BaseDesignerData drawData in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                productInsertVerts.TryAdd(drawData.ID, new ConcurrentDictionary<int, Vector3[]>());
                Parallel.ForEach(drawData.EntMgr.Products, insert =>
                {
                    productInsertVerts[drawData.ID].TryAdd(insert.ID, GetInsertBoundVerts(insert));
                });
            }
        }

        //	Requires CalculateProductBounds before calling
        private Vector3[] GetInsertBoundVerts(ProductInsert insert)
        {
            // Example: bounds with corners (-1,-1) and (1,1) and an insert at basepoint (10,5)
            // with orientation 0 give corners from (9,4) to (11,6). A nonzero orientation rotates
            // the corners about the symbol origin before the same translation, and all Z values
            // are flattened to 0.
            List<Vector3> result = new List<Vector3>();
            Rectangle insertBounds = null;
            if (productSymbolBounds.TryGetValue(insert.ProductID, out insertBounds))
            {
                if (insert.Orientation == 0)
                {
                    foreach (Vector3 vert in insertBounds.GetVertices())
                    {
                        result.Add(new Vector3(vert.X + insert.Basepoint.X, vert.Y + insert.Basepoint.Y, 0));
                    }
                }
                else
                {
                    foreach (Vector3 vert in GeometryUtilities.RotatePoints2D(insertBounds.GetVertices(), new Vector3(0, 0, 0), insert.Orientation))
                    {
                        result.Add(new Vector3(vert.X + insert.Basepoint.X, vert.Y + insert.Basepoint.Y, 0));
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Every swap unit found by GetNonNetworkNlightGroups; iterated by SwapGroup, by the air
        /// tree step and by Execute's report.
        /// </summary>
        private ConcurrentBag<ProdInsertGroup> groups;
        /// <summary>
        /// Sets of inserts on one drawing that must be wired together after deletion; each set is
        /// handed to its own SmartConnect run.
        /// </summary>
        private ConcurrentBag<Tuple<BaseDesignerData, HashSet<ProductInsert>>> insertsToConnect;

        /// <summary>
        /// Recommended default catalogs for the power supply and the radio; both are always
        /// requested from the loader, and they must differ because LoadInCatalogs adds each one as
        /// a dictionary key.
        /// </summary>
        private string powerSupplyCat;
        private string radioCat;
        /// <summary>
        /// Catalogs the loader could not load, copied in by AirToWiredProdLoader; each one must be
        /// a key of loadedCatProdIDDict.
        /// </summary>
        private ConcurrentHashSet<string> failedCats;
            /// <summary>
            /// Catalog to load mapped to the source product IDs whose swap rules list it; the power
            /// supply and radio catalogs map to empty sets.
            /// </summary>
            private Dictionary<string, HashSet<int>> loadedCatProdIDDict;

        /// <summary>
        /// Bridge control product IDs; after swapping, bridge inserts whose whole downstream is
        /// removed are deleted too.
        /// </summary>
        private ConcurrentHashSet<int> bridgeProdIDs;
        /// <summary>
        /// Product IDs that count as a radio in FindRadioWalk; ConvertToNlightAir also adds the
        /// radio default product here.
        /// </summary>
        private ConcurrentHashSet<int> radioProdIDs;

        //	Radioless NECY -> Needs to be replaced with NECY Radio
        private ConcurrentHashSet<int> radiolessNECYProdIDs;

        /// <summary>
        /// Requested catalogs that were not already in the schedule; entries are removed as
        /// products get placed, and Execute deletes whatever remains.
        /// </summary>
        private ConcurrentHashSet<string> unusedNewCats;

        /// <summary>
        /// Second half of the command, run from the loader callback. It prunes failed rules,
        /// computes geometry, finds and swaps groups, then deletes, connects and attaches rooms
        /// before calling Execute.
        /// </summary>
        private void ConvertToNlightAir()
        {
            designer.UI.RaiseUpdateUIStatus1("Converting to nLight Air...");

            //	Remove failed swap rules
            foreach (string cat in failedCats)
            {
                // Dropping the rule for every source product that needed a failed catalog makes
                // those products block their groups in SwapGroup instead of causing a placement
                // with a missing product.
                unusedNewCats.Remove(cat);
                foreach (int prodID in loadedCatProdIDDict[cat])
                {
                    prodSwapRules.TryRemove(prodID, out ProdSwapRule dumRule);
                }
            }

            //	Add network level support NECY Radio products
            Product radioProd = GetProduct(radioCat, false);
            // Adding the radio product here lets FindNECYRadio find radios of this catalog already
            // in the drawing, so gateways that already have one are not given a second.
            if (radioProd != null) { radioProdIDs.Add(radioProd.ID); }

            designer.UI.ShowNotificationBar("Swapping Products...", IXRARIX.BaseDesigner.AppUIController.NotificationType.INFORMATION, 0, false);
            designer.UI.RaiseUpdateUIStatus1("Calculating product bounds...");
            // Bounds must exist before insert footprints are computed, because GetInsertBoundVerts
            // reads productSymbolBounds.
            CalculateProductBounds();
            CalculateProductInsertVerts();
            
            // Bus power has to be primed before SwapGroup calls GetBusPower.
            InitializeBusPower();

            // The wire types must be set before GetNonNetworkNlightGroups, which filters
            // connection trees by Cat5Wire.ID.
            Cat5Wire = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            USBWire = Project.Project.Instance.ProductSchedule.GetUSBWireType();

            designer.UI.RaiseUpdateUIStatus1("Finding groups to swap...");
            GetNonNetworkNlightGroups();

            // One delete set is made per drawing, up front. SwapGroup indexes
            // toDelete[drawData.ID] without adding the key itself.
            toDelete = new ConcurrentDictionary<int, ConcurrentHashSet<Entity>>();
            foreach (var drawData in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                toDelete.TryAdd(drawData.ID, new ConcurrentHashSet<Entity>());
            }

            designer.UI.RaiseUpdateUIStatus1("Swapping groups...");
            insertsToConnect = new ConcurrentBag<Tuple<BaseDesignerData, HashSet<ProductInsert>>>();
            // Groups are swapped one at a time, because they share entity managers and the
            // schedule. Each group builds its own connection sets.
            foreach (ProdInsertGroup grp in groups)
            {
                SwapGroup(grp);
            }

            DrawingEntity? powerSupplyProdRadioNode;
            // Runs after every group has been swapped, so toDelete already holds the removed
            // inserts that ShouldDeleteBridge checks. Only layout drawings are scanned here, not
            // symbol group drawings.
            if (bridgeProdIDs.Count > 0 || radiolessNECYProdIDs.Count > 0)
            {
                foreach (var drawData in Project.Project.Instance.GetLayoutDesignerData())
                {
                    foreach (var insert in drawData.EntMgr.Products)
                    {
                        //	nLight Bridge
                        if (bridgeProdIDs.Contains(insert.ProductID))
                        {
                            if (ShouldDeleteBridge(drawData.ID, insert))
                            {
                                toDelete[drawData.ID].Add(insert);
                            }
                        }
                        //	NECY Radio
                        else if (radiolessNECYProdIDs.Contains(insert.ProductID))
                        {
                            //	Doesn't have Radio -> Add
                            powerSupplyProdRadioNode = FindNECYRadio(drawData.ID, insert);
                            // A radioless gateway with no radio reachable over USB gets a new
                            // radio placed next to it. The gateway and the radio are queued as one
                            // connection set, and the radio takes the next radio tag.
                            if (!powerSupplyProdRadioNode.HasValue)
                            {
                                var newRadioProd = GetProduct(radioCat, false);
                                if (newRadioProd != null)
                                {
                                    HashSet<ProductInsert> newCon = new HashSet<ProductInsert>();
                                    newCon.Add(insert);
                                    ProductInsert newRadio = PlaceAdjacent(newRadioProd, insert, drawData);
                                    newRadio.Name = Project.Project.Instance.ProductSchedule.GetNexRadioTag();
                                    newCon.Add(newRadio);
                                    insertsToConnect.Add(new Tuple<BaseDesignerData, HashSet<ProductInsert>>(drawData, newCon));
                                }
                            }
                        }
                    }
                }
            }

            designer.UI.RaiseUpdateUIStatus1("Deleting Inserts...");
            // Deletion happens once for all drawings, after all groups are processed, so the walks
            // and bridge checks above still see the original connections.
            foreach (int drawDataID in toDelete.Keys)
            {
                var drawData = Project.Project.Instance.GetDrawingData(drawDataID);
                if (drawData != null && drawData.EntMgr != null)
                {
                    // deleting the connected wire has to happen first, because if we delete the product first, the wire is set to orphaned
                    Project.Project.Instance.Connections.WireDeleted(toDelete[drawDataID].ToArray(), drawDataID);
                    drawData.EntMgr.RemoveEntities(toDelete[drawDataID]);
                    // Connection end points are refreshed after removal so that remaining wires
                    // reflect the deleted inserts.
                    Project.Project.Instance.Connections.UpdateConnectionEndPoints(drawDataID);

                    if (drawData.EntMgr.WireLengthLabels.ShowWireLabels)
                    {
                        drawData.EntMgr.WireLengthLabels.SyncLabels(selectedEntities);
                    }
                }
            }

            designer.UI.RaiseUpdateUIStatus1("Connecting Inserts...");
            // Connection sets are wired only after the old inserts and wires are gone, with each
            // set used as the SmartConnect selection on its own drawing.
            foreach (Tuple<BaseDesignerData, HashSet<ProductInsert>> tup in insertsToConnect)
            {
                SmartConnect smartConnect = new SmartConnect(tup.Item1);
                smartConnect.cancelIfPreselectConnectFails = true;
                smartConnect.selectedEntities = new HashSet<Entity>();
                foreach (ProductInsert insert in tup.Item2) { smartConnect.selectedEntities.Add(insert); }
                smartConnect.Start();
            }

            bool updateAirTree = false;
            foreach (ProdInsertGroup grp in groups)
            {
                // Only swapped groups whose connection tree was rooted at a network-level device
                // get room assignments. The radio is looked up from that former top device, and
                // each drawing's rooms for the group are added to it.
                if (grp.SwappedGroup && grp.Network)
                {
                    if (grp.FormerTopNetDevice.HasValue && grp.Rooms != null)
                    {
                        if (grp.FormerTopNetDevice.HasValue)
                        {
                            var newTopNetDevice = FindNECYRadio(grp.FormerTopNetDevice.Value.DrawingID, grp.FormerTopNetDevice.Value.Ent as ProductInsert);
                            if (newTopNetDevice.HasValue)
                            {
                                foreach (int drawID in grp.Rooms.Keys)
                                {
                                    Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(newTopNetDevice.Value.EntityID, newTopNetDevice.Value.DrawingID, drawID, grp.Rooms[drawID].ToList(), true, true, true);
                                    updateAirTree = true;
                                }
                            }
                        }
                    }
                }
            }
            // The air tree update is raised once, after all room assignments, rather than once for
            // each group.
            if (updateAirTree)
            {
                Project.Project.Instance.Connections.AirConnectionTree.RaiseAirTreeUpdated();
            }

            foreach (ProdInsertGroup grp in groups)
            {
                // Symbol groups whose internal drawing was changed by a swap are resynced so their
                // placed copies reflect the new inserts.
                if (grp.SwappedGroup && grp.SymGrp != null)
                {
                    grp.SymGrp.ResyncAllInserts();
                }
            }

            designer.UI.RaiseUpdateUIStatus1("");
            Execute();
        }

        //	Get all wires that need to be deleted connected to an insert
        private void GetInsertWiresToDelete(ProductInsert insert, BaseDesignerData drawData)
        {
            // Collects wire segments from every connection node attached to the insert and queues
            // them for deletion; a node with no segments in this drawing is skipped.
            var nodes = Project.Project.Instance.Connections.FindNodeAllWires(insert.ID, drawData.ID);
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    Entity[] wireSegs = drawData.EntMgr.GetEntitiesByConnectionID(node.ID);
                    if (wireSegs == null || wireSegs.Length == 0) { continue; }
                    if (!toDelete.ContainsKey(drawData.ID))
                    {
                        toDelete.TryAdd(drawData.ID, new ConcurrentHashSet<Entity>());
                    }
                    toDelete[drawData.ID].AddRange(wireSegs);
                }
            }
        }

        //	Swap insert group from non-nLight Air to nLight Air
        private void SwapGroup(ProdInsertGroup grp)
        {
            //	Make sure all products in group has a product swap rule
            //		 Do not swap if there is no product swap rule
            bool eligableForSwap = true;
            // A group is all or nothing: a single insert with neither a luminaire clone nor a swap
            // rule leaves the whole group unchanged. Every such product ID is recorded so the
            // results panel can list it.
            foreach (var prodInserts in grp.Inserts.Values)
            {
                foreach (var insert in prodInserts)
                {
                    if (!prodSwapRules.ContainsKey(insert.ProductID) && !luminaireIDSwap.ContainsKey(insert.ProductID))
                    {
                        eligableForSwap = false;
                        grp.UnswappableProdIDs.Add(insert.ProductID);
                    }
                }
            }
            if (!eligableForSwap) { return; }

            // addEmergPS is declared outside the drawing loop, so once any critical insert is seen
            // it stays true for the group's later drawings.
            grp.SwappedGroup = true;
            bool addEmergPS = false;
            foreach (int drawID in grp.Inserts.Keys)
            {
                // This local set shadows the field of the same name; it collects the new inserts
                // for one drawing and is pushed to the field at the end of that drawing.
                HashSet<ProductInsert> insertsToConnect = new HashSet<ProductInsert>();
                BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(drawID);
                if (drawData == null || drawData.EntMgr == null) { continue; }

                double buspower = 0.0;
                double emergBuspower = 0.0;
                foreach (var insert in grp.Inserts[drawID])
                {
                    bool isEmergLum = false;
                    // Criticality is read from the insert's original product, before the luminaire
                    // branch below reassigns ProductID.
                    if (Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID).IsCritical)
                    {
                        addEmergPS = true;
                        isEmergLum = true;
                    }
                    //	Luminaires can already be swapped
                    if (luminaireIDSwap.ContainsKey(insert.ProductID))
                    {
                        // Luminaire inserts keep their position and identity; only their product
                        // is switched to the clone, so they are not queued for deletion, but their
                        // wires still are, further down.
                        insert.ProductID = luminaireIDSwap[insert.ProductID];
                        double bp = GetBusPower(insert.ProductID);
                        buspower += bp;
                        if (isEmergLum || bp < 0) { emergBuspower += bp; }
                    }
                    else
                    {
                        // A control insert is replaced: it is queued for deletion and each catalog
                        // in its rule produces a new insert.
                        toDelete[drawData.ID].Add(insert);

                        ProdSwapRule swapRule = prodSwapRules[insert.ProductID];
                        if (swapRule.NewCatalogs != null)
                        {
                            for (int i = 0; i < swapRule.NewCatalogs.Count; i++)
                            {
                                if (i == 0)
                                {
                                    // The first catalog replaces the control in place: same
                                    // basepoint and orientation, the new product's mounting
                                    // height, the old name and any SwitchZone attribute. It is
                                    // critical only when the original was.
                                    Product newProduct = GetProduct(swapRule.NewCatalogs[i], isEmergLum);
                                    unusedNewCats.Remove(newProduct.Catalog);
                                    ProductInsert newInsert = drawData.EntMgr.AddProductLocation(
                                        new Vector3(insert.Basepoint.X, insert.Basepoint.Y, newProduct.CalcMountingHeight()), newProduct, insert.Orientation, (BlockDefinition)null);
                                    newInsert.Name = insert.Name;
                                    if (insert.Attributes != null && insert.Attributes.ContainsKey("SwitchZone"))
                                    {
                                        if (newInsert.Attributes == null)
                                        {
                                            newInsert.Attributes = new Dictionary<string, BlockAttribute>();
                                        }
                                        newInsert.AddAttribute("SwitchZone", insert.Attributes["SwitchZone"].Value, designer.EntManager.ProductLabelHeight);
                                    }
                                    insertsToConnect.Add(newInsert);

                                    double bp = GetBusPower(newProduct.ID);
                                    buspower += bp;
                                    if (isEmergLum || bp < 0) { emergBuspower += bp; }
                                }
                                else
                                {
                                    // Additional catalogs are always requested as non-critical and
                                    // placed next to the original insert, inside the group's rooms
                                    // on that drawing when any are known.
                                    Product additionalProd = GetProduct(swapRule.NewCatalogs[i], false);
                                    if (grp.Rooms.ContainsKey(drawID))
                                    { insertsToConnect.Add(PlaceAdjacent(additionalProd, insert, drawData, grp.Rooms[drawID])); }
                                    else
                                    { insertsToConnect.Add(PlaceAdjacent(additionalProd, insert, drawData)); }
                                    double bp = GetBusPower(additionalProd.ID);
                                    buspower += bp;
                                    if (isEmergLum || bp <0 ) { emergBuspower += bp; }
                                }
                            }
                        }
                    }
                    GetInsertWiresToDelete(insert, drawData);
                }

                // When the group has critical inserts, only critical inserts and negative
                // contributions count toward the power balance, so the power supplies added below
                // are sized for them.
                if (addEmergPS) { buspower = emergBuspower; }

                if (buspower < 0)
                {
                    Product newPowerSupply = GetProduct(powerSupplyCat, addEmergPS);
                    if (newPowerSupply != null)
                    {
                        double psBusPower = GetBusPower(newPowerSupply.ID);
                        if (psBusPower > 0)
                        {
                            // Example: a balance of -5 with a supply worth 2 places three
                            // supplies: -5 to -3 to -1 to 1. A supply worth 0 or less, or a
                            // missing one, places none.
                            while (buspower < 0)
                            {
                                insertsToConnect.Add(PlaceAdjacent(newPowerSupply, grp.Inserts[drawID].FirstOrDefault(), drawData));
                                buspower += psBusPower;
                            }
                        }
                    }
                }

                // A set with only one insert is not queued, so SmartConnect never runs on a single
                // insert.
                if (insertsToConnect.Count > 1)
                { this.insertsToConnect.Add(new Tuple<BaseDesignerData, HashSet<ProductInsert>>(drawData, insertsToConnect)); }
            }
        }

        /// <summary>
        /// Looks up the catalog with the requested critical state first; failing that, it copies
        /// the item with the opposite state into a new schedule item and converts it. Example:
        /// asking for a critical X when only a normal X exists adds a critical X. It returns null
        /// only when the catalog has neither version.
        /// </summary>
        private Product GetProduct(string catalog, bool isCritical)
        {
            //	Return current product if it exists
            Product newProd = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false, isCritical);
            if (newProd != null) { return newProd; }

            newProd = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false, !isCritical);
            //	Catalog doesn't exist, shouldn't happen
            if (newProd == null) { return null; }
            //	Created and change critical setting to desired

            Product temp = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(newProd);
            if (isCritical)
            {
                ProductManager.MakeCritical(temp);
            }
            else
            {
                ProductManager.MakeNormal(temp);
            }
            return temp;
        }

        /// <summary>
        /// Places a product beside an existing insert. The step sizes are 0.2 plus half of each
        /// product's bounds, using rotated bounds for the adjacent insert, and the first try is one
        /// step to the right.
        /// </summary>
        private ProductInsert PlaceAdjacent(Product toPlace, ProductInsert adjacent, BaseDesignerData drawData, ICollection<Room> Rooms = null)
        {
            unusedNewCats.Remove(toPlace.Catalog);
            ProductInsert newInsert = drawData.EntMgr.AddProductLocation(
                new Vector3(adjacent.Basepoint.X, adjacent.Basepoint.Y, toPlace.CalcMountingHeight()), toPlace, null);

            double deltaX = 0.2;
            double deltaY = 0.2;
            Rectangle boundingRecta = null;
            if (productSymbolBounds.TryGetValue(adjacent.ProductID, out boundingRecta))
            {
                if(adjacent.Orientation != 0) { boundingRecta = GeometryUtilities.GetBounds2D(GeometryUtilities.RotatePoints2D(boundingRecta.GetVertices(), new Vector3(0, 0, 0), adjacent.Orientation)); }
                deltaX += boundingRecta.Width / 2;
                deltaY += boundingRecta.Length / 2;
            }
            if (productSymbolBounds.TryGetValue(toPlace.ID, out boundingRecta))
            {
                deltaX += boundingRecta.Width / 2;
                deltaY += boundingRecta.Length / 2;
            }
            newInsert.Basepoint = new Vector3(adjacent.Basepoint.X + deltaX, adjacent.Basepoint.Y, newInsert.Basepoint.Z);
            productInsertVerts[drawData.ID].TryAdd(newInsert.ID, GetInsertBoundVerts(newInsert));
            // hor and ver are step multiples, tried clockwise around rings. Ring 1 visits (1,0),
            // (1,-1), (0,-1), (-1,-1), (-1,0), (-1,1), (0,1), (1,1), then moves to ring 2 at (2,0)
            // and walks its 16 positions the same way.
            int layerCount = 1;
            int hor = 1;
            int ver = 0;
            // Each new position's footprint replaces the old one in productInsertVerts before the
            // loop checks again, so the overlap test sees where the insert currently stands.
            while (layerCount < 3 && !CanPlaceAdjacentInsert(newInsert, drawData, Rooms))
            {
                if (hor == layerCount)
                {
                    ver -= 1;
                    if (ver == 0)
                    {
                        layerCount += 1;
                        hor += 1;
                    }
                    else if (ver < -layerCount)
                    {
                        ver = -layerCount;
                        hor -= 1;
                    }
                }
                else if (hor == -layerCount)
                {
                    ver += 1;
                    if (ver > layerCount)
                    {
                        ver = layerCount;
                        hor += 1;
                    }
                }
                else if (ver == layerCount)
                {
                    hor += 1;
                    if (hor > layerCount)
                    {
                        hor = layerCount;
                        ver -= 1;
                        if (ver == 0)
                        {
                            layerCount += 1;
                            hor += 1;
                        }
                    }
                }
                else
                {
                    hor -= 1;
                    if (hor < -layerCount)
                    {
                        hor = -layerCount;
                        ver += 1;
                    }
                }
                newInsert.Basepoint = new Vector3(adjacent.Basepoint.X + deltaX * hor, adjacent.Basepoint.Y + deltaY * ver, newInsert.Basepoint.Z);
                productInsertVerts[drawData.ID].TryRemove(newInsert.ID, out Vector3[] dummy);
                productInsertVerts[drawData.ID].TryAdd(newInsert.ID, GetInsertBoundVerts(newInsert));
            }
            // The loop only reaches layer 3 after ring 2 is exhausted. In that case the insert
            // falls back to the first spot, one step to the right, even though that spot
            // overlapped.
            if (layerCount >= 3)
            {
                newInsert.Basepoint = new Vector3(adjacent.Basepoint.X + deltaX, adjacent.Basepoint.Y, newInsert.Basepoint.Z);
                productInsertVerts[drawData.ID].TryAdd(newInsert.ID, GetInsertBoundVerts(newInsert));
            }
            return newInsert;
        }

        //	Return true if insert is within room (if provided) and is not overlapping other product inserts
        private bool CanPlaceAdjacentInsert(ProductInsert insert, BaseDesignerData drawData, ICollection<Room> Rooms)
        {
            //	Check if inside room
            if (Rooms != null && Rooms.Count > 0)
            {
                bool insideRoom = false;
                foreach (Room rm in Rooms)
                {
                    if (PointWithinARoom(insert.Basepoint, Rooms))
                    {
                        insideRoom = true;
                        break;
                    }
                }
                if (!insideRoom) { return false; }
            }

            //	Get intersecting product inserts
            int[] productInsertIDs = productInsertVerts[drawData.ID].Keys.ToArray();
            Vector3[] inspVerts;
            productInsertVerts[drawData.ID].TryGetValue(insert.ID, out inspVerts);
            foreach (int prodInsertID in productInsertIDs)
            {
                if (prodInsertID == insert.ID) { continue; }
                Vector3[] otherProdInsert;
                if (!productInsertVerts[drawData.ID].TryGetValue(prodInsertID, out otherProdInsert)) { continue; }
                if (GeometryUtilities.PolygonsIntersect2D(inspVerts, otherProdInsert)) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Null or empty room lists count as inside; otherwise the point must fall in at least one
        /// room's polygon.
        /// </summary>
        private bool PointWithinARoom(Vector3 point, ICollection<Room> Rooms)
        {
            if (Rooms == null) { return true; }
            if (Rooms.Count <= 0) { return true; }
            foreach (Room rm in Rooms)
            {
                if (GeometryUtilities.IsPointInPolygon(rm.Vertices, point)) { return true; }
            }
            return false;
        }

        //	Must be called before running GetBusPower.
        //		Reads/Caches buspower
        private void InitializeBusPower()
        {
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                if (prod.Type == Product.ObjectType.Luminaire || prod.Type == Product.ObjectType.Control)
                {
                    ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
                    if (prop != null)
                    {
                        prop.GetBusPower(prod, "nLight Air Buspower");
                    }
                }
            }
        }

        //	Caches and grabs the products buspower
        private double GetBusPower(int productID)
        {
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(productID);
            if (prod == null) { return 0; }
            ConnectivityProperties prop = prod.GetProperty<ConnectivityProperties>();
            if (prop != null)
            {
                return prop.GetBusPower(prod, "nLight Air Buspower");
            }
            return 0;
        }

        //	Create grp where non-network nLight base products (sensors + luminaires) reside. These are the
        //	products we need to do our swaps on.
        //	We stop at 'network' capable products as they can stay as is and not be grouped at all
        private void GetNonNetworkNlightGroups()
        {
            // Builds groups three ways: one per symbol group with qualifying inserts, one per
            // non-network starting node on a Cat5 tree, and one per qualifying layout insert that
            // no tree walk reached.
            groups = new ConcurrentBag<ProdInsertGroup>();

            //	Bridge and Gateway (Network's) product IDs that qualify
            //		Gateways with radioNameString cannot be included as nWireToAir requires radio-less gateway (Head-end)
            //		as its start point
            HashSet<int> networkLevel = new HashSet<int>();

            //	Valid starting points for grps (nLight Sensors / Luminaires)
            HashSet<int> startingPoints = new HashSet<int>();

            // Layout drawing ID mapped to qualifying inserts; tree walks remove the inserts they
            // reach, so what remains becomes single-insert groups at the end.
            var IDicts = new Dictionary<int, List<ProductInsert>>();
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // Starting points are wired-enabled, non-Air products; network-level controls are
                // excluded from the insert lists but still let the tree walk pass through them.
                if (prod.IsnLightEnabled() && !prod.IsnLightAir())
                { startingPoints.Add(prod.ID); }
                if (prod.Type == Product.ObjectType.Control && prod.IsnLightEnabled() && prod.IsNetworkLevel())
                { networkLevel.Add(prod.ID); }
            }
            foreach (BaseDesignerData drawData in Project.Project.Instance.GetLayoutDesignerData())
            {
                drawData.EntMgr.InvalidateLookups();
                IDicts.Add(drawData.ID, new List<ProductInsert>());
                foreach (var insert in drawData.EntMgr.GetAllProducts())
                {
                    if (startingPoints.Contains(insert.ProductID) && !networkLevel.Contains(insert.ProductID))
                    { IDicts[drawData.ID].Add(insert); }
                }
            }

            // Create grps from SymbolGroups
            HashSet<int> symGrpDrawIDs = new HashSet<int>();
            // Symbol group drawings and their insert drawings are recorded so the tree walks
            // neither start groups in them nor add their inserts a second time.
            foreach (var symGrp in Project.Project.Instance.SymGroupManager.GetAllGroups())
            {
                symGrpDrawIDs.Add(symGrp.InternalDrawID);
                foreach (int drawID in symGrp.GetInsertDrawDataIDs())
                { symGrpDrawIDs.Add(drawID); }

                // All qualifying inserts in a symbol group's internal drawing form one group,
                // created lazily so a symbol group with none adds no group.
                BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(symGrp.InternalDrawID);
                ProdInsertGroup grp = null;
                drawData.EntMgr.InvalidateLookups();
                foreach (ProductInsert insert in drawData.EntMgr.GetAllProducts())
                {
                    if (startingPoints.Contains(insert.ProductID) && !networkLevel.Contains(insert.ProductID))
                    {
                        if (grp == null)
                        {
                            grp = new ProdInsertGroup();
                            grp.SymGrp = symGrp;
                            grp.Inserts.Add(symGrp.InternalDrawID, new List<ProductInsert>());
                            groups.Add(grp);
                        }
                        grp.Inserts[symGrp.InternalDrawID].Add(insert);
                    }
                }
            }

            //	Walk from starting nodes that are not 'network' level to create the groups that need to be swapped
            foreach (ConnectionNode termPoint in Project.Project.Instance.Connections.ConnectionTree)
            {
                // Trees of other wire types are ignored, so inserts connected only by them fall
                // through to the single-insert groups below.
                if (termPoint.WireTypeID != Cat5Wire.ID) { continue; }
                List<ConnectionNode> startingNodes = new List<ConnectionNode>();
                GetNonNetworkStartingNodesWalk(termPoint, ref startingNodes, ref networkLevel, ref symGrpDrawIDs);
                foreach (ConnectionNode node in startingNodes)
                {
                    ProdInsertGroup grp = new ProdInsertGroup();
                    grp.StartingNode = node;
                    grp.StartingInsert = new DrawingEntity(node.DrawingID, node.Product);
                    groups.Add(grp);
                    // The group is marked as networked when the root of its tree is a
                    // network-level product, and that root is kept so its radio can later receive
                    // the group's rooms.
                    ConnectionNode TopNetNode = GetTopNodeWalk(node);
                    grp.Network = networkLevel.Contains(TopNetNode.Product.ProductID);
                    if (grp.Network)
                    { grp.FormerTopNetDevice = new DrawingEntity(TopNetNode.DrawingID, TopNetNode.Product); }
                    GetNonNetworkNlightGroupsWalk(node, grp, ref IDicts, ref symGrpDrawIDs);
                }
            }

            // Each qualifying insert left over becomes its own group, with its room if it has one,
            // so SwapGroup still handles unconnected devices.
            foreach (int drawID in IDicts.Keys)
            {
                foreach (ProductInsert insert in IDicts[drawID])
                {
                    ProdInsertGroup grp = new ProdInsertGroup();
                    grp.StartingInsert = new DrawingEntity(drawID, insert);
                    groups.Add(grp);
                    if (!grp.Inserts.ContainsKey(drawID)) { grp.Inserts.Add(drawID, new List<ProductInsert>()); }
                    grp.Inserts[drawID].Add(insert);
                    Room rm = GetInsertRoom(drawID, insert);
                    if (rm != null)
                    {
                        if (!grp.Rooms.ContainsKey(drawID)) { grp.Rooms.Add(drawID, new HashSet<Room>()); }
                        grp.Rooms[drawID].Add(rm);
                    }
                }
            }
        }

        //	Search downstream (to children) until hitting nLight level that is not network level
        private void GetNonNetworkNlightGroupsWalk(ConnectionNode node, ProdInsertGroup grp, ref Dictionary<int, List<ProductInsert>> unconnectedInserts, ref HashSet<int> symGrpDrawIDs)
        {
            // Adds every node of the subtree to the group whatever its product type, so any
            // product in the run without a rule or clone blocks the swap. Nodes in symbol group
            // drawings are skipped, but their children are still walked.
            if (node == null || node.Product == null) { return; }
            if (!symGrpDrawIDs.Contains(node.DrawingID))
            {
                if (!grp.Inserts.ContainsKey(node.DrawingID))
                { grp.Inserts.Add(node.DrawingID, new List<ProductInsert>()); }
                grp.Inserts[node.DrawingID].Add(node.Product);
                Room rm = GetInsertRoom(node.DrawingID, node.Product);
                if (rm != null)
                {
                    if (!grp.Rooms.ContainsKey(node.DrawingID))
                    { grp.Rooms.Add(node.DrawingID, new HashSet<Room>()); }
                    grp.Rooms[node.DrawingID].Add(rm);
                }
                if (unconnectedInserts.ContainsKey(node.DrawingID))
                {
                    unconnectedInserts[node.DrawingID].Remove(node.Product);
                }
            }
            foreach (ConnectionNode child in node.Children)
            {
                GetNonNetworkNlightGroupsWalk(child, grp, ref unconnectedInserts, ref symGrpDrawIDs);
            }
        }

        /// <summary>
        /// Follows Parent links to the root; recursion depth equals the node's depth in the tree.
        /// </summary>
        private ConnectionNode GetTopNodeWalk(ConnectionNode node)
        {
            if (node == null) { return null; }
            if (node.Parent == null) { return node; }
            return GetTopNodeWalk(node.Parent);
        }

        //	Return null if insert is not in a room
        private Room GetInsertRoom(int drawID, ProductInsert insert)
        {
            BaseDesignerData drawData = Project.Project.Instance.GetDrawingData(drawID);
            if (drawData != null && insert != null && drawData.EntMgr != null)
            {
                return drawData.EntMgr.GetProductRoom(insert);
            }
            return null;
        }

        //	Search downstream till hitting first non network level nLight product (starting point for group)
        private void GetNonNetworkStartingNodesWalk(ConnectionNode node, ref List<ConnectionNode> startNodes, ref HashSet<int> netProdIDs, ref HashSet<int> symGrpDrawIDs)
        {
            if (node == null || node.Product == null) { return; }
            if (!netProdIDs.Contains(node.Product.ProductID) && !symGrpDrawIDs.Contains(node.DrawingID))
            {
                startNodes.Add(node);
                return;
            }
            foreach (ConnectionNode child in node.Children)
            {
                GetNonNetworkStartingNodesWalk(child, ref startNodes, ref netProdIDs, ref symGrpDrawIDs);
            }
        }

        /// <summary>
        /// Every catalog named by a swap rule is requested, together with the power supply and
        /// radio defaults. Catalogs not already in the schedule are remembered in unusedNewCats so
        /// Execute can remove those that end up unplaced.
        /// </summary>
        private void LoadInCatalogs()
        {
            loadedCatProdIDDict = new Dictionary<string, HashSet<int>>();
            loadedCatProdIDDict.Add(powerSupplyCat, new HashSet<int>());
            loadedCatProdIDDict.Add(radioCat, new HashSet<int>());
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
            unusedNewCats = new ConcurrentHashSet<string>();
            foreach (string cat in loadedCatProdIDDict.Keys)
            { if (Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false) == null)
                { unusedNewCats.Add(cat); } }
            // The loader's completion callback continues the command in ConvertToNlightAir, so
            // owner is set before loading begins.
            var pl = new AirToWiredProdLoader() { owner = this };
            pl.Progress += Pl_Progress;
            pl.LoadInCatalogs(loadedCatProdIDDict.Keys, useFavorites);
        }

        /// <summary>
        /// Forwards non-null loader progress messages to the status bar.
        /// </summary>
        private void Pl_Progress(string msg)
        {
            if (msg != null)
            {
                designer.UI.RaiseUpdateUIStatus1(msg);
            }
        }

        //	Returns true if the insert is a bridge that is not connected to any inserts that are not being swapped
        //
        //	Can be recursive
        private bool ShouldDeleteBridge(int drawID, ProductInsert insert)
        {
            // A bridge with no Cat5 node is deleted. Otherwise every child must be a deletable
            // bridge or an insert already queued in toDelete, which needs a set for the child's
            // drawing; the up-front loop creates one for every layout and symbol group drawing.
            ConnectionNode node = Project.Project.Instance.Connections.FindProductNode(insert.ID, drawID, Cat5Wire.ID);
            if (node == null) { return true; }
            foreach (ConnectionNode child in node.Children)
            {
                if (bridgeProdIDs.Contains(child.Product.ProductID))
                {
                    if (ShouldDeleteBridge(child.DrawingID, child.Product)) { continue; }
                    else { return false; }
                }
                if (!toDelete[child.DrawingID].Contains(child.Product)) { return false; }
            }
            return true;
        }

        //	Returns DrawingEntity of a NECY Radio connected to the insert over USB if it exists
        //	Else returns null
        private DrawingEntity? FindNECYRadio(int drawID, ProductInsert insert)
        {
            // The insert counts as its own radio when its product is a radio. Otherwise the search
            // starts at its USB node, going up through ancestors first and then down through
            // descendants.
            if (insert == null) { return null; }
            var prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            if (prod == null) { return null; }
            if (prod.IsRadio())
            {
                return new DrawingEntity(drawID, insert);
            }
            ConnectionNode startingPoint = Project.Project.Instance.Connections.FindProductNode(insert.ID, drawID, USBWire.ID);
            if (startingPoint == null) { return null; }
            if (startingPoint.Parent != null)
            {
                DrawingEntity? result = FindRadioWalk(startingPoint.Parent, false);
                if (result.HasValue) { return result; }
            }
            foreach (ConnectionNode child in startingPoint.Children)
            {
                DrawingEntity? result = FindRadioWalk(child, true);
                if (result.HasValue) { return result; }
            }
            return null;
        }

        /// <summary>
        /// Going up follows only the parent chain, not siblings; going down is depth first and
        /// returns the first match. Matching uses radioProdIDs, not IsRadio.
        /// </summary>
        private DrawingEntity? FindRadioWalk(ConnectionNode node, bool goingDown)
        {
            if (radioProdIDs.Contains(node.Product.ProductID))
            {
                return new DrawingEntity(node.DrawingID, node.Product);
            }
            if (goingDown)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    DrawingEntity? result = FindRadioWalk(child, true);
                    if (result.HasValue) { return result; }
                }
                return null;
            }
            else
            { if (node.Parent == null) { return null; } return FindRadioWalk(node.Parent, false); }
        }

        /// <summary>
        /// One swap unit: inserts and rooms keyed by drawing ID, plus the symbol group, starting
        /// node, starting insert or former top network device that produced it. SwapGroup sets
        /// SwappedGroup or fills UnswappableProdIDs, and the results panel reads both.
        /// </summary>
        public class ProdInsertGroup : BaseProdInsertGroup
        {
            public bool InRoom = false;
            public bool ReqsADCX = false;
            public bool ReqsLT = false;
            public bool ReqsPC = false;

            private bool _network = false;
            private bool _swappedGroup = false;

            private Dictionary<int, List<ProductInsert>> _inserts = new Dictionary<int, List<ProductInsert>>();
            private Dictionary<int, HashSet<Room>> _rooms = new Dictionary<int, HashSet<Room>>();
            private IXRARIX.BaseDesigner.Project.SymbolGroup _symGrp;
            private DrawingEntity? _formerTopNetDevice;
            private ConnectionNode _startingNode;
            private DrawingEntity _startingInsert;

            private HashSet<int> _unswappableProdIDs = new HashSet<int>();

            public override bool SwappedGroup { get => _swappedGroup; set => _swappedGroup = value; }
            public override Dictionary<int, List<ProductInsert>> Inserts { get => _inserts; set => _inserts = value; }
            public override Dictionary<int, HashSet<Room>> Rooms { get => _rooms; set => _rooms = value; }
            public override SymbolGroup SymGrp { get => _symGrp; set => _symGrp = value; }
            public override DrawingEntity? FormerTopNetDevice { get => _formerTopNetDevice; set => _formerTopNetDevice = value; }
            public override ConnectionNode StartingNode { get => _startingNode; set => _startingNode = value; }
            public override DrawingEntity StartingInsert { get => _startingInsert; set => _startingInsert = value; }
            public override HashSet<int> UnswappableProdIDs { get => _unswappableProdIDs; set => _unswappableProdIDs = value; }
            public override bool Network { get => _network; set => _network = value; }
        }
    }
}
