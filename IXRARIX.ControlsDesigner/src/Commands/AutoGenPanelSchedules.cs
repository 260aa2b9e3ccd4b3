/*
 * Generates relay panel schedules and panel products for a project. Start gathers relay zones,
 * merges those with the same label and matching relay settings, rejects unsupported pole, dimming
 * and voltage combinations, and assigns each zone to a matching circuit on a panel location,
 * adding a catch-all location for unmatched zones. Per location GeneratePanelSchedules builds
 * grouped module and row-based schedules, and Start derives a catalog for each and loads missing
 * products. Loading ends in ProductsFinishedLoading, which resolves a product per schedule, places
 * tagged inserts and calls Execute to show the Results collected throughout; instance fields carry
 * state between these steps, so Start must run first.
 */
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.Commands
{
    /// <summary>
    /// A designer command whose run begins in Start and ends in either Cancel, on any abort, or
    /// Execute, after panels are placed; Execute clears undo history, so a finished generation
    /// cannot be stepped back.
    /// </summary>
    [DisplayName("Auto Generate Relay Panels")]
    public class AutoGenPanelSchedules : baseOpenGLCommand
    {
        /// <summary>
        /// Name given to generated designs. Start deletes every existing design with this name and
        /// also skips zones whose drawing carries it, so zones on a previous run's catch-all design
        /// never feed the next run.
        /// </summary>
        public const string PanelDesignerName = "Relay Panels";

        /// <summary>
        /// Findings for the results panel, one set per result type. Start creates a set for every
        /// enum value up front, so later code can index by type without checking for the key first.
        /// </summary>
        public Dictionary<PanelGenResult.ResultTypes, HashSet<PanelGenResult>> Results;
        /// <summary>
        /// Catalogs the loader could not fetch, handed over by the loader's completion callback and
        /// reported as failures. Start assigns an empty set first, so the path that skips loading
        /// still finds a usable set.
        /// </summary>
        private ConcurrentHashSet<string> failedCats;
        /// <summary>
        /// Reset to false at each Start and overwritten from the loader when loading completes.
        /// </summary>
        private bool needToolboxRefresh;
        /// <summary>
        /// Product chosen for each generated schedule; ProductsFinishedLoading fills it, and only
        /// schedules with an entry here are placed in a drawing.
        /// </summary>
        private Dictionary<PanelSchedule, Product> prodsPerSchedule;
        /// <summary>
        /// Maps a requested ARP catalog to its shorter base catalog ending in NLT, which is loaded
        /// alongside so a renamed copy can be used when the full catalog is not available.
        /// </summary>
        private Dictionary<string, string> fallbackCatsToLoad;
        /// <summary>
        /// Catalogs already in the product schedule before this run; their labels are kept and
        /// their products are never removed by the cleanup in ProductsFinishedLoading.
        /// </summary>
        private HashSet<string> preExistingPanelCats;
        /// <summary>
        /// Catalog derived for each schedule. A schedule that was skipped has no entry here and
        /// therefore never gets a product.
        /// </summary>
        private Dictionary<PanelSchedule, string> catsBySchedule;
        /// <summary>
        /// Schedules produced for each panel location, keyed by drawing ID and location entity;
        /// placement walks this map.
        /// </summary>
        private Dictionary<DrawingEntity, List<PanelSchedule>> schedsByPanelLoc;
        /// <summary>
        /// Panel tags already in use, consulted and extended by NewPanelTag so generated names do
        /// not collide with surviving panels or with each other.
        /// </summary>
        private HashSet<string> usedPanelTags;

        /// <summary>
        /// Casts the layout designer to the OpenGL designer the base command requires; the values
        /// set below give the command its identity and status bar text.
        /// </summary>
        public AutoGenPanelSchedules(LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 1;
            _name = "AutoGenPanelSchedules";
            _shortcutKey = "";
            StatusBarName = "AUTO GENERATE RELAY PANELS";

            CanBeRepeatedWithRightClick = false;
        }

        /// <summary>
        /// Runs the first phase synchronously: collects and checks relay zones, asks the user for
        /// options, removes earlier output, builds schedules and catalogs, then starts product
        /// loading. Every early exit goes through Cancel so the busy UI state is reset.
        /// </summary>
        public override void Start()
        {
            RaiseCommandStatusChanged(StatusTypes.Running, StatusBarName + " - Command Started");
            Results = new Dictionary<PanelGenResult.ResultTypes, HashSet<PanelGenResult>> { };
            foreach (PanelGenResult.ResultTypes rtype in Enum.GetValues(typeof(PanelGenResult.ResultTypes)))
            {
                Results.Add(rtype, new HashSet<PanelGenResult> { });
            }

            // Starts empty on every run and is only filled with surviving tags when the user
            // chooses to keep existing panels.
            usedPanelTags = new HashSet<string> { };
            needToolboxRefresh = false;

            HashSet<BaseDesigner.Information.Zone> relayZones = new HashSet<BaseDesigner.Information.Zone> { };
            // Wattage per representative zone ID. Zones merged into a representative add their
            // load here, so the relay row later reports the combined figure.
            Dictionary<int, double> relayUsableWattage = new Dictionary<int, double> { };
            foreach (BaseDesigner.Information.Zone zone in Project.Project.Instance.ZoneManager.Zones.Values)
            {
                if (zone.RelayInfo != null)
                {
                    BaseDesignerData design = Project.Project.Instance.GetDrawingData(zone.DrawingID);
                    // Only zones on layout designs of this kind are considered, and never those on
                    // a previously generated relay panel design.
                    if (design != null && design.KindOfDesigner == BaseDesignerData.Kind.AcuityFixtures && design.Name != PanelDesignerName)
                    {
                        bool found = false;
                        foreach (BaseDesigner.Information.Zone other in relayZones)
                        {
                            // Zones with the same label and matching relay settings act as one
                            // relay. Example: two zones labelled A, one at 300 W and one with a
                            // 150 W override, give a single entry of 450 W under the first zone's
                            // ID, and only that first zone is scheduled.
                            if (zone.Label == other.Label && RelayZoneInfo.Matches(zone.RelayInfo, other.RelayInfo))
                            {
                                found = true;

                                relayUsableWattage[other.ID] += zone.UserLoadOverride > 0 ? zone.UserLoadOverride : zone.TotalWattage;
                                break;
                            }
                        }

                        if (!found)
                        {
                            relayZones.Add(zone);
                            // A positive UserLoadOverride replaces the computed TotalWattage; zero
                            // or a negative override falls back to TotalWattage.
                            relayUsableWattage.Add(zone.ID, zone.UserLoadOverride > 0 ? zone.UserLoadOverride : zone.TotalWattage);
                        }
                    }
                }
            }

            // Cancel runs before the notification because Cancel clears notifications, which would
            // otherwise remove this warning straight away.
            if (relayZones.Count <= 0)
            {
                Cancel();
                designer.UI.ShowNotificationBar(String.Format("Project does not contain any relay zones. Place zones and assign relay properties before attempting to auto generate."), AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);
                return;
            }

            // The run deletes designs and products and clears undo history, so the user is offered
            // a save first; choosing Cancel in the prompt aborts before anything is changed.
            if (Project.Project.Instance.IsDirty)
            {
                if (Project.Project.Instance.UI.RaiseSaveProjectPrompt("Would you like to save before auto generating relay panels?\r\nThis cannot be undone.") == DialogResult.Cancel)
                {
                    Cancel();
                    return;
                }
            }

            // Defaults for the dialog options; they only take effect if the dialog is accepted,
            // since a cancelled dialog returns at once.
            bool allSelfContained = false;
            bool allCNDV = false;
            bool removeExistingPanels = true;
            bool preferSCoverHLK = false;
            bool preferFMoverSM = false;
            bool useFavs = false;
            bool includeDTC = false;
            bool allARP = false;
            string preferredVoltage = "MVOLT";

            using (frmAutoGenPanelSchedules frm = new frmAutoGenPanelSchedules())
            {
                // The chosen options are read afterwards from static members of the dialog class,
                // not from the disposed instance.
                if (frm.ShowDialog(designer) == DialogResult.Cancel)
                {
                    Cancel();
                    return;
                }

                object prefPanel = frmAutoGenPanelSchedules.PreferredPanel;
                removeExistingPanels = frmAutoGenPanelSchedules.DeletePreExisting;
                if (!removeExistingPanels)
                {
                    // Keep the tags of panels that stay in place
                    CollectExistingPanelTags();
                }
                preferSCoverHLK = frmAutoGenPanelSchedules.PreferSC;
                preferFMoverSM = frmAutoGenPanelSchedules.PreferFM;
                useFavs = frmAutoGenPanelSchedules.UseFavs;
                includeDTC = frmAutoGenPanelSchedules.IncludeDTC;
                allCNDV = frmAutoGenPanelSchedules.PreferredVoltage != null && frmAutoGenPanelSchedules.PreferredVoltage.Equals("CNDV", StringComparison.InvariantCultureIgnoreCase);
                // Trace: null or empty gives MVOLT, CNDV in any letter case gives 347V, and any
                // other text passes through unchanged; allCNDV separately records the CNDV choice
                // for the ARP catalog builder.
                preferredVoltage = String.IsNullOrEmpty(frmAutoGenPanelSchedules.PreferredVoltage) ? "MVOLT" : frmAutoGenPanelSchedules.PreferredVoltage.Equals("CNDV", StringComparison.InvariantCultureIgnoreCase) ? "347V" : frmAutoGenPanelSchedules.PreferredVoltage;
                // PreferredPanel is either a bool, meaning every zone goes to self-contained LMP
                // modules, or a string, where only PWSNAP turns on allARP; any other value leaves
                // both flags off.
                if (prefPanel is bool selfContainedBool)
                {
                    allSelfContained = selfContainedBool;
                }
                else if (prefPanel is string prefStr)
                {
                    if (prefStr.Equals("PWSNAP", StringComparison.InvariantCultureIgnoreCase))
                    {
                        allARP = true;
                    }
                }
            }

            // The loading notification, busy UI and wait cursor stay on until Cancel or Execute,
            // because the run may only finish later in ProductsFinishedLoading.
            designer.UI.ShowNotificationBar("Generating Schedules...", AppUIController.NotificationType.Loading, 0, false);
            designer.UI.ShowUIBusy(true, true);
            designer.UseWaitCursor = true;

            // Remove all the Relay Panels designs and replace them with new ones
            HashSet<int> relayDesignIDs = new HashSet<int> { };
            // IDs are gathered first and designs removed in a second loop, so nothing is removed
            // while the design list is being enumerated.
            foreach (var layoutData in Project.Project.Instance.GetLayoutDesignerData())
            {
                if (layoutData.Name == PanelDesignerName && layoutData.KindOfDesigner == BaseDesignerData.Kind.AcuityFixtures)
                {
                    relayDesignIDs.Add(layoutData.ID);
                }
            }
            foreach (int id in relayDesignIDs)
            {
                Design space = Project.Project.Instance.GetSpaceFromDesignerID(id);
                if (space != null)
                {
                    // When the active designer is itself a relay design, its tab is closed before
                    // removal and the first remaining layout design is activated in its place.
                    if (designer.DesignerID == id)
                    {
                        // Remove the current tab, don't really bother with Undo/Redo
                        Project.Project.Instance.UI.RaiseCloseActiveDesigner();
                        Project.Project.Instance.RemoveDesign(space, BaseDesignerData.Kind.AcuityFixtures, true);

                        // Open one of the other tabs, if it's AF
                        BaseDesignerData anAFDesignData = Project.Project.Instance.GetLayoutDesignerData().FirstOrDefault();
                        if (anAFDesignData != null)
                        {
                            Project.Project.Instance.UI.RaiseActivateDesignerFromData(anAFDesignData);
                        }
                    }
                    else
                    {
                        // Just remove the deisgn
                        Project.Project.Instance.RemoveDesign(space, BaseDesignerData.Kind.AcuityFixtures, true);
                    }
                    // Print pages linked to the removed design ID are deleted in both the active
                    // and inactive cases.
                    Project.Project.Instance.UI.DeleteLinkedPrintPages(id);
                }
            }
            // The project explorer is refreshed once after all removals rather than once per
            // design.
            if (relayDesignIDs.Count > 0)
            {
                Project.Project.Instance.UI.RaiseRefreshProjectExplorer();
            }

            // Create error results for multi-pole zones with an unsupported dimming type
            BaseDesigner.Information.Zone[] zoneArray = relayZones.ToArray();
            // Iterates a copied array because rejected zones are removed from relayZones inside
            // the loop.
            for (int i = 0; i < zoneArray.Length; ++i)
            {
                BaseDesigner.Information.Zone z = zoneArray[i];
                // Multi-pole zones fail unless their dimming is Non-Dimming, Plug Load or 0-10V;
                // the failure points at the zone outline when one exists, and the zone is dropped
                // from every later step.
                if (z.RelayInfo.Poles > 1 && !IsNonDimmingOrPlug(z.RelayInfo.Dimming) && z.RelayInfo.Dimming != "0-10V")
                {
                    DrawingEntity? outlineEnt = GetZoneOutline(z);
                    List<DrawingEntity> working = new List<DrawingEntity> { };
                    if (outlineEnt != null)
                    {
                        working.Add(outlineEnt.Value);
                    }
                    PanelGenResult res = new PanelGenResult(PanelGenResult.ResultTypes.Failed, "Multi-Pole Dimming", "Brightvale does not support multi-pole zones for any dimming type other than 0-10V.", working);
                    Results[PanelGenResult.ResultTypes.Failed].Add(res);
                    relayZones.Remove(z);
                }
            }

            // Get all relay zones grouped by line
            Dictionary<PanelCircuitInfo, HashSet<BaseDesigner.Information.Zone>> zonesByLine = new Dictionary<PanelCircuitInfo, HashSet<BaseDesigner.Information.Zone>> { };

            // Create list of all panel locations
            Dictionary<int, HashSet<PanelLoc>> allPanelLocs = new Dictionary<int, HashSet<PanelLoc>> { };

            // Create dict by line so can check for duplicate lines
            Dictionary<string, HashSet<DrawingEntity>> drawingEntsByLine = new Dictionary<string, HashSet<DrawingEntity>> { };

            // One pass over every layout design collects panel locations, warns about locations
            // with no circuits, indexes circuits by normalised line for duplicate detection, and
            // assigns relay zones to matching circuits.
            foreach (BaseDesignerData drawing in Project.Project.Instance.GetLayoutDesignerData())
            {
                // Collect all panel locations
                foreach (Entity backEnt in drawing.EntMgr.BackgroundEntities)
                {
                    if ((backEnt as PanelLoc) is PanelLoc panLoc)
                    {
                        if (!allPanelLocs.ContainsKey(drawing.ID))
                        {
                            allPanelLocs.Add(drawing.ID, new HashSet<PanelLoc> { });
                        }
                        allPanelLocs[drawing.ID].Add(panLoc);

                        if (panLoc.Circuits.Count <= 0)
                        {
                            List<DrawingEntity> working = new List<DrawingEntity> { };
                            working.Add(new DrawingEntity(drawing.ID, panLoc));
                            PanelGenResult resLoc = new PanelGenResult(PanelGenResult.ResultTypes.Warning, "No Assigned Circuits", "Panel location has no assigned circuits.", working);
                            Results[PanelGenResult.ResultTypes.Warning].Add(resLoc);
                        }

                        foreach (PanelCircuitInfo circ in panLoc.Circuits)
                        {
                            // Lines are lowercased and whitespace-trimmed, so L1 and l1 count as
                            // one line; blank lines are left out of the duplicate index.
                            string cLine = circ.Line.ToLowerInvariant().TrimWhitespace();
                            if (!String.IsNullOrWhiteSpace(cLine))
                            {
                                if (!drawingEntsByLine.ContainsKey(cLine))
                                {
                                    drawingEntsByLine.Add(cLine, new HashSet<DrawingEntity> { });
                                }
                                drawingEntsByLine[cLine].Add(new DrawingEntity(drawing.ID, panLoc));
                            }

                            // Iterates a snapshot since matched zones are removed from relayZones;
                            // each zone therefore goes to the first matching circuit met, and a
                            // duplicate circuit found later receives none of its zones.
                            foreach (BaseDesigner.Information.Zone z in relayZones.ToArray())
                            {
                                if (ZoneBelongsOnCircuit(z, circ))
                                {
                                    relayZones.Remove(z);

                                    // Voltage is parsed from free text; a result of zero or less
                                    // skips every voltage check, so such zones are accepted as
                                    // they are.
                                    int circVolt = StringHelper.IntFromDirtyString(circ.Voltage);
                                    string problem = null;
                                    string prob = null;
                                    if (circVolt > 0)
                                    {
                                        // Rules per voltage: 480 needs exactly two poles and an
                                        // allowed dimming type, 347 allows only Non-Dimming, Plug
                                        // Load or 0-10V, 120 and 277 accept any zone, and any
                                        // other positive voltage fails.
                                        switch (circVolt)
                                        {
                                            case 480:
                                                if (z.RelayInfo.Poles != 2)
                                                {
                                                    prob = "480V Requires 2-Pole";
                                                    problem = "Brightvale requires 480V zones be 2-pole.";
                                                }
                                                else if (!IsNonDimmingOrPlug(z.RelayInfo.Dimming) && z.RelayInfo.Dimming != "0-10V" && z.RelayInfo.Dimming != "Non-")
                                                {
                                                    prob = "Dim Type Not Supported For Voltage";
                                                    problem = "Brightvale does not support zones of this dimming type except if they are on 120V or 277V circuits.";
                                                }
                                                break;
                                            case 347:
                                                if (!IsNonDimmingOrPlug(z.RelayInfo.Dimming) && z.RelayInfo.Dimming != "0-10V")
                                                {
                                                    prob = "Dim Type Not Supported For Voltage";
                                                    problem = "Brightvale does not support zones of this dimming type except if they are on 120V or 277V circuits.";
                                                }
                                                break;
                                            case 120:
                                            case 277:
                                                break;
                                            default:
                                                prob = "Voltage Not Supported";
                                                problem = $"Brightvale does not support zones with a voltage of {circVolt}V.";
                                                break;
                                        }
                                    }

                                    // Rejected zones become failures and are not scheduled;
                                    // accepted zones are grouped under the circuit object they
                                    // matched.
                                    if (problem != null)
                                    {
                                        DrawingEntity? outlineEnt = GetZoneOutline(z);
                                        List<DrawingEntity> working = new List<DrawingEntity> { };
                                        if (outlineEnt != null)
                                        {
                                            working.Add(outlineEnt.Value);
                                        }
                                        PanelGenResult res = new PanelGenResult(PanelGenResult.ResultTypes.Failed, prob, problem, working);
                                        Results[PanelGenResult.ResultTypes.Failed].Add(res);
                                    }
                                    else
                                    {
                                        if (!zonesByLine.ContainsKey(circ))
                                        {
                                            zonesByLine.Add(circ, new HashSet<BaseDesigner.Information.Zone> { });
                                        }
                                        zonesByLine[circ].Add(z);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Duplicate circuits warnings
            foreach (string cLine in drawingEntsByLine.Keys)
            {
                // A line seen on more than one location produces a single warning listing every
                // such location, with the line shown upper-cased.
                if (drawingEntsByLine[cLine].Count > 1)
                {
                    PanelGenResult resLoc = new PanelGenResult(PanelGenResult.ResultTypes.Warning, "Duplicate Circuits", $"Same circuit \"{cLine.ToUpperInvariant()}\" appears on multiple panel locations.", drawingEntsByLine[cLine].ToList());
                    Results[PanelGenResult.ResultTypes.Warning].Add(resLoc);
                }
            }

            // Determine for each panel location whether all of its zones can be driven by controllers
            Dictionary<PanelLoc, bool> panelIsAllController = new Dictionary<PanelLoc, bool> { };
            // Only computed in PWSNAP mode: a location counts as all-controller when every zone on
            // its circuits has dimming containing non or 0-10; a location with no matched zones is
            // judged by the zones still unassigned.
            if (allARP)
            {
                foreach (var kvp in allPanelLocs)
                {
                    foreach (PanelLoc pl in kvp.Value)
                    {
                        bool isController = true;
                        List<BaseDesigner.Information.Zone> plZones = zonesByLine.Where(z => z.Value.Any(zone => pl.Circuits.Any(cxx => ZoneBelongsOnCircuit(zone, cxx)))).SelectMany(z => z.Value).Distinct().ToList();
                        if (plZones.Count == 0)
                        {
                            plZones.AddRange(relayZones);
                        }
                        foreach (BaseDesigner.Information.Zone zone in plZones)
                        {
                            string dimming = zone.RelayInfo.Dimming?.ToLowerInvariant() ?? "";
                            if (!dimming.Contains("non") && !dimming.Contains("0-10"))
                            {
                                isController = false;
                                break;
                            }
                        }
                        panelIsAllController[pl] = isController;
                    }
                }
            }

            // Add remaining relay zones to panel
            BaseDesignerData relayDesign = null;
            // Zones still in relayZones matched no circuit anywhere; they are moved to a fresh
            // Relay Panels design with one catch-all location at the origin.
            PanelLoc catchAll = null;
            if (relayZones.Count > 0)
            {
                Design newDesign = Project.Project.Instance.AddDesign(PanelDesignerName, 0);
                BaseDesignerData newDesignerData = new BaseDesignerData(-1, Guid.NewGuid(), PanelDesignerName, true, default(BaseDesignerData.Kind?));
                Project.Project.Instance.RegisterNewDesignerData(newDesign, newDesignerData, true);
                relayDesign = newDesignerData;
                // Display toggles are copied from the current designer so the new design shows the
                // same labels, tags and wattage.
                newDesignerData.EntMgr.ShowPID = designer.EntManager.ShowPID;
                newDesignerData.EntMgr.ShowProductCatalog = designer.EntManager.ShowProductCatalog;
                newDesignerData.EntMgr.ShowProductLabels = designer.EntManager.ShowProductLabels;
                newDesignerData.EntMgr.ShowProductTags = designer.EntManager.ShowProductTags;
                newDesignerData.EntMgr.ShowProductZoneLabels = designer.EntManager.ShowProductZoneLabels;
                newDesignerData.EntMgr.ShowLuminaireWattage = designer.EntManager.ShowLuminaireWattage;

                Project.Project.Instance.UI.RaiseCreateLinkedPrintPages();
                Project.Project.Instance.UI.RaiseRefreshProjectExplorer();

                // The catch-all location is registered in allPanelLocs like any found location, so
                // it takes part in schedule generation below.
                catchAll = newDesignerData.EntMgr.AddPanelLocation(new Vector3(0, 0, 0));
                allPanelLocs.Add(relayDesign.ID, new HashSet<PanelLoc> { });
                allPanelLocs[relayDesign.ID].Add(catchAll);

                // Create warning results for the catchall circuits
                foreach (BaseDesigner.Information.Zone z in relayZones)
                {
                    DrawingEntity? outlineEnt = GetZoneOutline(z);
                    List<DrawingEntity> working = new List<DrawingEntity> { };
                    if (outlineEnt != null)
                    {
                        working.Add(outlineEnt.Value);
                    }
                    PanelGenResult resLoc = new PanelGenResult(PanelGenResult.ResultTypes.Warning, "No Panel Location", "Could not find panel location that contains circuit for zone, had to generate new location.", working);
                    Results[PanelGenResult.ResultTypes.Warning].Add(resLoc);

                    // Catch-all circuits are made on demand, one per distinct line and emergency
                    // pair: two unmatched zones on L1 share one circuit, while an emergency zone
                    // on L1 gets its own.
                    bool found = false;
                    foreach (PanelCircuitInfo circ in catchAll.Circuits)
                    {
                        if (ZoneBelongsOnCircuit(z, circ))
                        {
                            found = true;
                            zonesByLine[circ].Add(z);
                        }
                    }
                    if (!found)
                    {
                        PanelCircuitInfo circ = new PanelCircuitInfo();
                        circ.Line = z.RelayInfo.Line;
                        circ.Emergency = z.RelayInfo.Emergency;
                        catchAll.Circuits.Add(circ);
                        zonesByLine.Add(circ, new HashSet<BaseDesigner.Information.Zone> { });
                        zonesByLine[circ].Add(z);
                    }
                }
            }

            // Delete the products
            Dictionary<int, HashSet<Entity>> entsToDelete = new Dictionary<int, HashSet<Entity>>();
            // Existing products with a panel property are gathered per design only when the user
            // chose deletion; deleting also frees their tags so those names can be reused.
            foreach (var data in Project.Project.Instance.GetLayoutDesignerData())
            {
                foreach (ProductInsert prod in data.EntMgr.GetAllProducts())
                {
                    Product product = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
                    if (product != null && product.HasPanelProperty())
                    {
                        if (removeExistingPanels)
                        {
                            if (!entsToDelete.ContainsKey(data.ID)) { entsToDelete.Add(data.ID, new HashSet<Entity> { }); }
                            entsToDelete[data.ID].Add(prod);
                            if (!String.IsNullOrWhiteSpace(prod.Name)) { usedPanelTags.Remove(prod.Name); }
                        }
                    }
                }
            }
            foreach (int designID in entsToDelete.Keys)
            {
                // For the active design the Erase command is made current without writing undo,
                // then this command is restored; a failed erase clears history and aborts, since
                // designs were already removed.
                if (designID == designer.DesignerID)
                {
                    Erase eraser = new Erase(OGdesigner) { WriteUndo = false };
                    eraser.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                    OGdesigner.SetCurrentCommand(eraser);
                    bool clear = eraser.QuickErase(entsToDelete[designID]);
                    OGdesigner.SetCurrentCommand(this);
                    if (!clear)
                    {
                        designer.UndoRedo.ClearAllHistory();
                        Cancel();
                        return;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    // Other designs are erased directly; an exception is reported and the run
                    // stops the same way as a failed erase.
                    try { Erase.QuickEraseOtherDesign(entsToDelete[designID], designID, true, false); }
                    catch (Exception ex)
                    {
                        designer.UI.HandleError("Unable to erase entities", ex, "Network All");
                        designer.UndoRedo.ClearAllHistory();
                        Cancel();
                        return;
                    }
                }
            }

            HashSet<string> productsToGet = new HashSet<string> { };

            catsBySchedule = new Dictionary<PanelSchedule, string>();
            schedsByPanelLoc = new Dictionary<DrawingEntity, List<PanelSchedule>>();
            // For each location the relays on its circuits are split into two sets, built into
            // schedules, and each schedule receives a catalog string.
            foreach (int designID in allPanelLocs.Keys)
            {
                foreach (PanelLoc pl in allPanelLocs[designID])
                {
                    HashSet<RelayInfo> LMPOnlyRelays = new HashSet<RelayInfo> { };
                    HashSet<RelayInfo> otherRelays = new HashSet<RelayInfo> { };

                    foreach (PanelCircuitInfo circ in pl.Circuits)
                    {
                        if (zonesByLine.ContainsKey(circ))
                        {
                            foreach (BaseDesigner.Information.Zone z in zonesByLine[circ])
                            {
                                // A relay goes to the LMP-only set when allSelfContained is set or
                                // its dimming is anything other than Non-Dimming, Plug Load or
                                // 0-10V; the rest may use either panel style.
                                if (allSelfContained || (!IsNonDimmingOrPlug(z.RelayInfo.Dimming) && z.RelayInfo.Dimming != "0-10V"))
                                {
                                    // Wattage comes from the merged total; every zone reaching
                                    // here is a representative, so its ID is always present in
                                    // relayUsableWattage.
                                    LMPOnlyRelays.Add(new RelayInfo(z, circ, relayUsableWattage[z.ID]));
                                }
                                else
                                {
                                    otherRelays.Add(new RelayInfo(z, circ, relayUsableWattage[z.ID]));
                                }
                            }
                        }
                    }
                    if (LMPOnlyRelays.Count > 0 || otherRelays.Count > 0)
                    {
                        List<PanelSchedule> panelSchedules = GeneratePanelSchedules(pl, LMPOnlyRelays, otherRelays);
                        if (panelSchedules.Count > 0)
                        {
                            schedsByPanelLoc.Add(new DrawingEntity(designID, pl), panelSchedules);
                            foreach (PanelSchedule panSched in panelSchedules)
                            {
                                string cat = null;
                                // Grouped schedules take their LMP size from the module count: up
                                // to 3 groups gives LMPS, 4 to 6 gives LMPM, 7 or more gives LMPL,
                                // and MaxGroups is lowered to match.
                                if (panSched.GroupPanel)
                                {
                                    if (panSched.LGrid.GroupsCount() <= 3)
                                    {
                                        cat = "LMPS"; panSched.MaxGroups = 3;
                                    }
                                    else if (panSched.LGrid.GroupsCount() <= 6)
                                    {
                                        cat = "LMPM"; panSched.MaxGroups = 6;
                                    }
                                    else
                                    {
                                        cat = "LMPL"; panSched.MaxGroups = 9;
                                    }
                                    productsToGet.Add(cat);
                                    catsBySchedule[panSched] = cat;
                                }
                                else
                                {
                                    // Row-based schedules are measured over both grids, counting
                                    // VB rows and other rows and noting any multi-pole or 347V
                                    // row.
                                    int numRelays = 0;
                                    int numVBs = 0;
                                    bool hasMultiPole = false;
                                    bool has347V = false;

                                    AnalyseGrid(panSched.LGrid, ref numRelays, ref numVBs, ref hasMultiPole, ref has347V);
                                    AnalyseGrid(panSched.RGrid, ref numRelays, ref numVBs, ref hasMultiPole, ref has347V);

                                    string scOrHlk = preferSCoverHLK ? "SC" : "HLK";
                                    string fmOrSm = preferFMoverSM ? "FM" : "SM";
                                    // The enclosure rating rounds the relay count up to 8, 16, 32
                                    // or 48: 10 relays give 16, and 33 or more give 48.
                                    int encRating = numRelays <= 8 ? 8 : numRelays <= 16 ? 16 : numRelays <= 32 ? 32 : 48;
                                    string vbStr = numVBs > 0 ? $"{numVBs}VB" : "NOVB";

                                    if (allARP)
                                    {
                                        bool allControllers = true;

                                        // Only the left grid is checked; any row with a zone whose
                                        // load text lacks spare, non, 0-10 and plug disqualifies
                                        // the schedule.
                                        foreach (RowInfo row in panSched.LGrid.GetAllRows())
                                        {
                                            var zone = panSched.LGrid.GetCell("Zone", row.rowIndex)?.value as string;
                                            if (zone != null) { zone = zone.Trim(); }

                                            var dim = panSched.LGrid.GetCell("Load", row.rowIndex)?.value as string;
                                            dim = dim?.Trim().ToLowerInvariant() ?? "";

                                            if (!String.IsNullOrWhiteSpace(zone) && !dim.Contains("spare") && !dim.Contains("non") && !dim.Contains("0-10") && !dim.Contains("plug"))
                                            {
                                                allControllers = false;
                                                break;
                                            }
                                        }
                                        if (allControllers)
                                        {
                                            string volt = String.Equals(preferredVoltage, "347V", StringComparison.InvariantCultureIgnoreCase) ? "347V" : "MVOLT";
                                            // Example: 6 relays, no VBs and default options give
                                            // PWSNAP ENC08 SM HLK MVOLT NOVB; the D2 format pads
                                            // the rating to two digits.
                                            cat = $"PWSNAP ENC{encRating:D2} {fmOrSm} {scOrHlk} {volt} {vbStr}";
                                            panSched.Voltage = volt.Replace("V", "");
                                        }
                                        else
                                        {
                                            // A disqualified schedule gets a warning and skips the
                                            // catalog step via continue, so it has no
                                            // catsBySchedule entry and is never placed.
                                            designer.UI.ShowNotificationBar("Skipped generating PWSNAP panel — invalid dimming type detected", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);
                                            if (!Results.ContainsKey(PanelGenResult.ResultTypes.Warning) || Results[PanelGenResult.ResultTypes.Warning] == null)
                                            {
                                                Results[PanelGenResult.ResultTypes.Warning] = new HashSet<PanelGenResult>();
                                            }
                                            List<DrawingEntity> working = new List<DrawingEntity> { };
                                            working.Add(new DrawingEntity(designID, pl));
                                            PanelGenResult resLoc = new PanelGenResult(PanelGenResult.ResultTypes.Warning, "Invalid Dimming Type", "Skipped generating PWSNAP panel — only Non-Dimming or 0-10V loads are supported.", working);
                                            Results[PanelGenResult.ResultTypes.Warning].Add(resLoc);
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Outside PWSNAP mode the ARP catalog is assembled by
                                        // BuildARPCatalogFallback from the grid figures and the
                                        // chosen options.
                                        cat = BuildARPCatalogFallback(numRelays, numVBs, hasMultiPole, has347V, preferSCoverHLK, preferFMoverSM, allCNDV, includeDTC);
                                    }
                                }

                                if (!String.IsNullOrWhiteSpace(cat))
                                {
                                    productsToGet.Add(cat);
                                    catsBySchedule[panSched] = cat;
                                }
                            }
                        }
                    }
                }
            }

            designer.UI.ShowNotificationBar("Loading Products...", AppUIController.NotificationType.Loading, 0, false);
            prodsPerSchedule = new Dictionary<PanelSchedule, Product>();
            fallbackCatsToLoad = new Dictionary<string, string> { };
            preExistingPanelCats = new HashSet<string> { };
            HashSet<string> catsToLoad = new HashSet<string> { };
            failedCats = new ConcurrentHashSet<string>();
            // Each catalog is first looked up without loading; a found one is marked pre-existing,
            // the others are queued for the loader.
            foreach (string cat in productsToGet)
            {
                Product prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false);
                if (prod != null)
                {
                    preExistingPanelCats.Add(cat);
                    foreach (PanelSchedule sched in catsBySchedule.Keys) { prodsPerSchedule[sched] = prod; }
                    continue;
                }
                else if (cat.StartsWith("ARP") && cat.Length > 4)
                {
                    int quotaIndex = cat.IndexOf(" ", 4);
                    if (quotaIndex > 0)
                    {
                        string fallbackCat = cat;
                        fallbackCat = cat.Substring(0, quotaIndex) + " NLT";
                        catsToLoad.Add(fallbackCat);
                        fallbackCatsToLoad.Add(cat, fallbackCat);
                        if (Project.Project.Instance.ProductSchedule.GetProductByCatalog(fallbackCat, false) != null) { preExistingPanelCats.Add(fallbackCat); }
                    }
                }
                catsToLoad.Add(cat);
            }

            // The run continues in ProductsFinishedLoading, either straight away when nothing
            // needs loading or from the loader's AfterLoadingComplete; Start returns with the busy
            // state still on.
            if (catsToLoad.Count > 0)
            {
                AutoGenPanelSchedulesProductLoader loader = new AutoGenPanelSchedulesProductLoader
                {
                    owner = this
                };
                loader.LoadInCatalogs(catsToLoad, useFavs);
            }
            else
            {
                ProductsFinishedLoading();
            }
        }

        /// <summary>
        /// Adds the tag of every placed product with a panel property; blank names are ignored and
        /// the set is only added to here, never cleared.
        /// </summary>
        private void CollectExistingPanelTags()
        {
            foreach (var data in Project.Project.Instance.GetLayoutDesignerData())
            {
                foreach (ProductInsert prod in data.EntMgr.GetAllProducts())
                {
                    Product product = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
                    if (product != null && product.HasPanelProperty())
                    {
                        if (!String.IsNullOrWhiteSpace(prod.Name))
                        {
                            usedPanelTags.Add(prod.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an ARP catalog. Example: 10 relays, 2 VBs, no multi-pole, no 347V, SC preferred,
        /// FM not preferred, no CNDV and no DTC return ARP INTENC16 NLT 16SPR MVOLT 2VB SC SM.
        /// </summary>
        private string BuildARPCatalogFallback(int numRelays, int numVBs, bool hasMultiPole, bool has347V, bool preferSCoverHLK, bool preferFMoverSM, bool onlyCNDV, bool includeDTC)
        {
            string cat;
            int encRating = numRelays <= 8 ? 8 : numRelays <= 16 ? 16 : numRelays <= 32 ? 32 : 48;
            cat = $"ARP INTENC{encRating} NLT";
            // Multi-pole or 347V relays select the FCR option, otherwise SPR, each prefixed with
            // the enclosure rating.
            if (hasMultiPole || has347V)
            {
                cat += $" {encRating}FCR";
            }
            else
            {
                cat += $" {encRating}SPR";
            }
            // CNDV is used when any row is 347V or the user chose CNDV, otherwise MVOLT; the VB
            // part is left out when there are none.
            cat += (has347V || onlyCNDV) ? " CNDV" : " MVOLT";
            if (numVBs > 0)
            {
                cat += $" {numVBs}VB";
            }
            // Above 16 relays the SC and FM preferences are ignored and HLK and SM are always
            // used.
            cat += (numRelays > 16 || !preferSCoverHLK) ? " HLK" : " SC";
            cat += (numRelays > 16 || !preferFMoverSM) ? " SM" : " FM";
            if (includeDTC)
            {
                cat += " DTC";
            }

            return cat;
        }

        /// <summary>
        /// Ends the command without publishing results: resets the busy UI and wait cursor, redraws
        /// and refreshes the ribbon, but restores nothing that was already removed.
        /// </summary>
        public override void Cancel()
        {
            designer.UI.CancelNotifications();
            designer.UI.ShowUIBusy(false, false);
            designer.UseWaitCursor = false;

            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finished, StatusBarName + " - Command Canceled");

            OGdesigner.Draw();
            ToolBarUI.UpdateRibbonBar(designer as LayoutDesigner);
        }

        /// <summary>
        /// Publishes a finished run: clears undo history and the undo UI, resets the busy state,
        /// shows the results tab, marks the project dirty and selects the results side panel; it
        /// returns true in every case.
        /// </summary>
        public override bool Execute()
        {
            designer.UI.CancelNotifications();

            designer.UndoRedo.ClearAllHistory();
            designer.UI.SetUndoUI(false, null, false, null);
            designer.UI.ShowUIBusy(false, false);
            designer.UseWaitCursor = false;
            designer.RefreshDesigner();

            ToolBarUI.UpdateRibbonBar(designer as LayoutDesigner);

            PanelGenResultsPanel resultsPanel = designer.UI.AddPanelGenResultsTab(Results) as PanelGenResultsPanel;
            if (resultsPanel != null)
            {
                resultsPanel.ApplySettings();
            }

            Project.Project.Instance.IsDirty = true;
            Project.Project.Instance.UI.SetIsDirty();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Finished, StatusBarName + " - Command Finished");
            designer.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.PanelGenResults);
            return true;
        }

        /// <summary>
        /// Decides whether a row's load is acceptable: VB, spare and space rows pass, a blank load
        /// fails, and otherwise the dimming type is found as the whole load or its ", type" suffix,
        /// the format AddRows writes. Office, 0-10V passes; a load naming no listed type fails.
        /// </summary>
        private bool RowLoadHasAllowedDimming(EGrid grid, RowInfo row)
        {
            if (PanelSchedule.RowIsVB(grid, row.rowIndex))
            {
                return true;
            }
            else if (PanelSchedule.RowIsSpare(grid, row.rowIndex) || PanelSchedule.RowIsSpace(grid, row.rowIndex))
            {
                return true;
            }
            else
            {
                var load = grid.GetCell("Load", row.rowIndex)?.value as string;
                if (String.IsNullOrWhiteSpace(load))
                {
                    return false;
                }
                else
                {
                    string dim = null;
                    foreach (string dimming in RelayZoneInfo.DimmingTypes)
                    {
                        if (load.EndsWith(", " + dimming, StringComparison.InvariantCultureIgnoreCase) || String.Equals(load, dimming, StringComparison.InvariantCultureIgnoreCase))
                        {
                            dim = dimming;
                            break;
                        }
                    }
                    if (dim == null)
                    {
                        return false;
                    }
                    else
                    {
                        return IsNonDimmingOrPlug(dim) || String.Equals(dim, "0-10V", StringComparison.InvariantCultureIgnoreCase);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first outline ID that resolves to a polyline in the zone's drawing, paired
        /// with that drawing's ID; null when the zone, its outline list, drawing or entity manager
        /// is missing or no ID resolves, so results may carry no entity.
        /// </summary>
        public DrawingEntity? GetZoneOutline(BaseDesigner.Information.Zone zone)
        {
            if (zone == null)
            {
                return null;
            }
            if (zone.OutlineIDs == null)
            {
                return null;
            }

            var design = Project.Project.Instance.GetDrawingData(zone.DrawingID);
            if (design == null)
            {
                return null;
            }

            var mgr = design.EntMgr;
            if (mgr == null)
            {
                return null;
            }

            foreach (int id in zone.OutlineIDs)
            {
                var ent = mgr.GetEntity(id) as Polyline;
                if (ent != null)
                {
                    return new DrawingEntity(zone.DrawingID, ent);
                }
            }

            return null;
        }

        /// <summary>
        /// A zone matches a circuit when the lowercased, trimmed lines are equal and the emergency
        /// flags agree, so a normal zone on L1 never lands on an emergency L1 circuit.
        /// </summary>
        public bool ZoneBelongsOnCircuit(BaseDesigner.Information.Zone zone, PanelCircuitInfo circ)
        {
            if (zone == null || circ == null)
            {
                return false;
            }
            if (zone.RelayInfo == null)
            {
                return false;
            }
            string cLine = zone.RelayInfo.Line.ToLowerInvariant().TrimWhitespace();
            string zLine = circ.Line.ToLowerInvariant().TrimWhitespace();
            return cLine == zLine && zone.RelayInfo.Emergency == circ.Emergency;
        }

        /// <summary>
        /// Builds schedules for one location in two phases. Phase one places LMP-only relays into
        /// module groups on grouped schedules and then lets leftover relays fill the last schedule
        /// while it has room. Phase two puts the remaining leftovers on row-based schedules. Empty
        /// input sets yield an empty list.
        /// </summary>
        public List<PanelSchedule> GeneratePanelSchedules(PanelLoc pl, HashSet<RelayInfo> LMPOnlyRelays, HashSet<RelayInfo> otherRelays)
        {
            List<PanelSchedule> outScheds = new List<PanelSchedule> { };

            List<RelayInfo> LMPRelaysOnly = GetOrderedRelayInfo(LMPOnlyRelays);
            List<RelayInfo> leftOverRelays = GetOrderedRelayInfo(otherRelays);

            // The Description column is added to every schedule of this location when any relay in
            // either set has a description, so all its schedules share the same columns.
            bool addDescColumn = leftOverRelays.FirstOrDefault(r => !String.IsNullOrWhiteSpace(r.Description)) != null || LMPRelaysOnly.FirstOrDefault(r => !String.IsNullOrWhiteSpace(r.Description)) != null;

            PanelSchedule sched = null;

            // LMP-only XPCs into "a" modules
            if (LMPRelaysOnly.Count > 0)
            {
                // currMod is the module being filled, rowNum the running row number, and
                // numLGLGSpaces the number of modules opened on the current schedule.
                ModuleInfo currMod = null;
                int rowNum = 1;

                int numLGLGSpaces = 0;
                // LMP-only relays are taken first; once they run out, leftover relays are pulled
                // into the current schedule's spare module capacity.
                while (LMPRelaysOnly.Count > 0 || leftOverRelays.Count > 0)
                {
                    RelayInfo relay = null;
                    bool isOnlyLMP = false;
                    if (LMPRelaysOnly.Count > 0)
                    {
                        relay = LMPRelaysOnly.First();
                        LMPRelaysOnly.RemoveAt(0);
                        isOnlyLMP = true;
                    }
                    else
                    {
                        relay = leftOverRelays.First();
                        leftOverRelays.RemoveAt(0);
                    }

                    bool needsNewPanel = false;
                    bool needsNewModule = false;

                    if (sched == null)
                    {
                        needsNewPanel = true;
                    }
                    else
                    {
                        // A full module forces a new one, and a full module when nine are open
                        // forces a new schedule; a module with room is still replaced when
                        // CanSupportRelay rejects the relay's dimming or circuit.
                        if (currMod.UsedChannels >= currMod.NumChannels)
                        {
                            needsNewModule = true;
                            if (numLGLGSpaces >= 9)
                            {
                                needsNewPanel = true;
                            }
                        }
                        else if (currMod != null)
                        {
                            if (!currMod.CanSupportRelay(relay))
                            {
                                needsNewModule = true;
                            }
                        }
                    }

                    if (needsNewPanel)
                    {
                        if (sched != null && currMod != null)
                        {
                            FinishCurrentModule(sched, currMod, ref rowNum);
                        }

                        // A leftover relay never opens a new grouped schedule: it is put back and
                        // the loop stops, leaving it for phase two. The module was already
                        // finished above, and clearing sched keeps it from being finished twice
                        // after the loop.
                        if (LMPRelaysOnly.Count <= 0 && !isOnlyLMP)
                        {
                            leftOverRelays.Insert(0, relay);
                            sched = null;
                            currMod = null;
                            break;
                        }

                        // A new grouped schedule allows up to 9 groups of 4 rows; Start lowers
                        // MaxGroups later once the LMP size is chosen.
                        sched = new PanelSchedule();
                        sched.LGrid = new EGrid();
                        sched.CreateDefaultColumns(sched.LGrid, addDescColumn);
                        outScheds.Add(sched);

                        currMod = null;
                        needsNewModule = true;
                        numLGLGSpaces = 0;
                        rowNum = 1;
                        sched.GroupPanel = true;
                        sched.MaxGroups = 9;
                        sched.MaxRowsPerGroup = 4;
                    }

                    if (needsNewModule)
                    {
                        if (currMod != null)
                        {
                            FinishCurrentModule(sched, currMod, ref rowNum);
                        }

                        // The module type follows the relay that opens it, and the count of
                        // modules on this schedule grows by one.
                        currMod = GetNewModule(relay);
                        currMod.UsedChannels = 0;
                        numLGLGSpaces += 1;
                    }

                    // Each relay takes one channel, however many rows AddRows creates for its
                    // poles.
                    List<RowInfo> relayRows = AddRows(sched.LGrid, relay, ref rowNum, addDescColumn);

                    if (!String.IsNullOrWhiteSpace(relay.Line))
                    {
                        currMod.SupplyCircuits.Add(relay.Line);
                    }

                    // The first row of the module's first relay anchors the group that
                    // FinishCurrentModule creates.
                    if (!currMod.SetStartingRowIndex)
                    {
                        currMod.StartingRowIndex = relayRows.First().rowIndex;
                        currMod.SetStartingRowIndex = true;
                    }

                    currMod.UsedChannels += 1;
                }

                if (sched != null && currMod != null)
                {
                    FinishCurrentModule(sched, currMod, ref rowNum);
                }
            }

            if (leftOverRelays.Count > 0)
            {
                int numSections = 1;
                int num9RowSections = 0;

                RelayInfo prevRelay = null;

                sched = null;
                // Leftovers are ordered by EM; OrderBy is stable, so the earlier voltage and line
                // ordering holds within each EM group.
                leftOverRelays = leftOverRelays.OrderBy(x => x.EM).ToList();
                while (leftOverRelays.Count > 0)
                {
                    RelayInfo relay = leftOverRelays.First();
                    leftOverRelays.RemoveAt(0);

                    bool needNewSection = false;
                    bool needNewGroup = false;

                    if (sched == null)
                    {
                        needNewSection = true;
                    }
                    else if (numSections + relay.Poles > 48)
                    {
                        needNewSection = true;
                    }
                    else if (prevRelay != null)
                    {
                        // A change of EM flag, or of voltage compared case-insensitively, between
                        // consecutive relays inserts a barrier row between them.
                        if (prevRelay.EM != relay.EM || prevRelay.Voltage.ToLowerInvariant() != relay.Voltage.ToLowerInvariant())
                        {
                            needNewGroup = true;
                            if (num9RowSections >= 4)
                            {
                                needNewSection = true;
                            }
                        }
                    }

                    // Opening a schedule finishes the previous one with spares and resets the
                    // counters; no barrier is placed at the top of a new schedule.
                    if (needNewSection)
                    {
                        needNewGroup = false;
                        if (sched != null)
                        {
                            FinishGeneratingARPPanel(sched);
                        }
                        sched = new PanelSchedule();
                        sched.LGrid = new EGrid();
                        sched.CreateDefaultColumns(sched.LGrid, addDescColumn);
                        outScheds.Add(sched);

                        num9RowSections = 0;
                        numSections = 1;
                        prevRelay = null;
                    }

                    if (needNewGroup)
                    {
                        string grpName;
                        // The barrier is one merged cell spanning all columns, read-only and
                        // tagged Voltage Barrier; it gets no row number, so it does not advance
                        // numSections.
                        RowInfo newRow = sched.LGrid.CreateRow();
                        var newCell = sched.LGrid.GetCell(0, newRow.rowIndex);
                        newCell.value = "";
                        sched.LGrid.MergeCell(newCell, (uint)sched.LGrid.ColumnsCount(), 1, out grpName, true, true);
                        newRow.additionalInfo.Add("Voltage Barrier", true);
                        newRow.readOnly = true;
                    }
                    AddRows(sched.LGrid, relay, ref numSections, addDescColumn);
                    prevRelay = relay;
                }

                if (sched != null)
                {
                    FinishGeneratingARPPanel(sched);
                }
            }

            return outScheds;
        }

        /// <summary>
        /// Case-insensitive test for the two load kinds that need no dimming; a null kind returns
        /// false.
        /// </summary>
        private bool IsNonDimmingOrPlug(string kind)
        {
            if (String.Equals(kind, "Non-Dimming", StringComparison.InvariantCultureIgnoreCase) || String.Equals(kind, "Plug Load", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hands the property names to the sort helper in priority order, Voltage first and Dimming
        /// last, so relays sharing voltage and line sit next to each other.
        /// </summary>
        public List<RelayInfo> GetOrderedRelayInfo(ICollection<RelayInfo> unsorted)
        {
            return unsorted.sortCollectionByProperties(new List<string> { "Voltage", "Line", "EM", "Feed", "Load", "Dimming" });
        }

        /// <summary>
        /// Adds one row per pole and returns them in order. Row numbers come from rowNumber, which
        /// keeps counting across calls. Only the first row carries voltage, wattage, EM, load, zone
        /// and description; later rows get number, line and feed.
        /// </summary>
        public List<RowInfo> AddRows(EGrid grid, RelayInfo relay, ref int rowNumber, bool includeDesc)
        {
            List<string> feeds = new List<string> { };
            if (String.IsNullOrWhiteSpace(relay.Feed))
            {
                feeds.Add("");
            }
            else
            {
                // Feeds are split on commas only when there is one per pole: A,B on a 2-pole relay
                // gives A then B, while A,B,C on 2 poles puts the whole trimmed text on both rows.
                string[] splitFeeds = relay.Feed.Split(',');
                if (relay.Poles > 1 && splitFeeds.Length == relay.Poles)
                {
                    foreach (string feed in splitFeeds) { feeds.Add(feed.Trim()); }
                }
                else
                {
                    feeds.Add(relay.Feed.Trim());
                }
            }

            List<RowInfo> outRows = new List<RowInfo> { };

            RowInfo firstRow = null;
            for (int i = 0; i < relay.Poles; i++)
            {
                RowInfo newRow = grid.CreateRow();
                outRows.Add(newRow);
                if (firstRow == null) { firstRow = newRow; }

                grid.SetCellValue("Row", newRow.rowIndex, rowNumber.ToString(), true);
                rowNumber += 1;
                grid.SetCellValue("Line", newRow.rowIndex, relay.Line, false);
                grid.SetCellValue("Feed", newRow.rowIndex, feeds.Count == 1 ? feeds[0] : feeds[i], false);
                if (i == 0)
                {
                    grid.SetCellValue("Voltage", newRow.rowIndex, relay.Voltage, false);
                    grid.SetCellValue("Wattage", newRow.rowIndex, $"{relay.Wattage} W", false);
                    grid.SetCellValue("EM", newRow.rowIndex, relay.EM, false);

                    // Load text joins description and dimming as Load, Dimming, for example
                    // Office, 0-10V; when one is blank only the other is used.
                    // RowLoadHasAllowedDimming and the PWSNAP check both read this format.
                    string load = "";
                    if (String.IsNullOrWhiteSpace(relay.Load))
                    {
                        if (!String.IsNullOrWhiteSpace(relay.Dimming))
                        {
                            load = relay.Dimming;
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrWhiteSpace(relay.Dimming))
                        {
                            load = $"{relay.Load}, {relay.Dimming}";
                        }
                        else
                        {
                            load = relay.Load;
                        }
                    }
                    grid.SetCellValue("Load", newRow.rowIndex, load, false);
                    grid.SetCellValue("Zone", newRow.rowIndex, relay.Zone, false);

                    if (includeDesc)
                    {
                        grid.SetCellValue("Description", newRow.rowIndex, relay.Description, false);
                    }
                }
            }

            // The pole count is written on the first row only when above one; AnalyseGrid reads
            // this cell to detect multi-pole relays.
            if (firstRow != null && relay.Poles > 1)
            {
                grid.SetCellValue("Poles", firstRow.rowIndex, relay.Poles, false);
            }

            return outRows;
        }

        /// <summary>
        /// Pads a row-based schedule with spares and converts it to a double panel when large.
        /// Traces: 20 non-VB rows give 16 spares and a double panel; 10 rows with 1 VB give 16
        /// spares on a single panel; 5 rows with 3 VBs give 16 spares and a double panel; otherwise
        /// 8 spares.
        /// </summary>
        public void FinishGeneratingARPPanel(PanelSchedule sched)
        {
            int numNonVBRows = PanelSchedule.NumberNonVBRows(sched.LGrid);
            // Every row that NumberNonVBRows does not count is treated as a VB here.
            int numVBs = sched.LGrid.RowsCount() - numNonVBRows;
            int numSpares = 8;
            if (numNonVBRows > 16)
            {
                numSpares = numNonVBRows > 32 ? 24 : 16;
                sched.ConvertToDouble(numSpares);
            }
            else
            {
                if (numVBs > 2)
                {
                    numSpares = 16;
                    sched.ConvertToDouble(numSpares);
                }
                else
                {
                    if (numNonVBRows > 8)
                    {
                        numSpares = 16;
                    }
                }
            }

            // Spares go on the right grid too when the panel is double, and are then moved above
            // the voltage barrier in each grid with its own arguments.
            PanelSchedule.AddSpareRows(sched.LGrid, numSpares, true, sched.DoublePanel);
            if (sched.DoublePanel)
            {
                PanelSchedule.AddSpareRows(sched.RGrid, numSpares, false, sched.DoublePanel);
            }

            if (sched.DoublePanel)
            {
                PanelSchedule.MoveSparesAboveVoltageBarrier(sched.LGrid, 1, 2);
                PanelSchedule.MoveSparesAboveVoltageBarrier(sched.RGrid, 2, 2);
            }
            else
            {
                PanelSchedule.MoveSparesAboveVoltageBarrier(sched.LGrid, 1, 1);
            }
        }
        /// <summary>
        /// Applies the same spare and double-panel rules as FinishGeneratingARPPanel.
        /// </summary>
        public void FinishGeneratingPWSNAPPanel(PanelSchedule sched)
        {
            int numNonVBRows = PanelSchedule.NumberNonVBRows(sched.LGrid);
            int numVBs = sched.LGrid.RowsCount() - numNonVBRows;
            int numSpares = 8;
            if (numNonVBRows > 16)
            {
                numSpares = numNonVBRows > 32 ? 24 : 16;
                sched.ConvertToDouble(numSpares);
            }
            else
            {
                if (numVBs > 2)
                {
                    numSpares = 16;
                    sched.ConvertToDouble(numSpares);
                }
                else
                {
                    if (numNonVBRows > 8)
                    {
                        numSpares = 16;
                    }
                }
            }

            PanelSchedule.AddSpareRows(sched.LGrid, numSpares, true, sched.DoublePanel);
            if (sched.DoublePanel)
            {
                PanelSchedule.AddSpareRows(sched.RGrid, numSpares, false, sched.DoublePanel);
            }

            if (sched.DoublePanel)
            {
                PanelSchedule.MoveSparesAboveVoltageBarrier(sched.LGrid, 1, 2);
                PanelSchedule.MoveSparesAboveVoltageBarrier(sched.RGrid, 2, 2);
            }
            else
            {
                PanelSchedule.MoveSparesAboveVoltageBarrier(sched.LGrid, 1, 1);
            }
        }

        /// <summary>
        /// Static table of LMP module types indexed by name, each holding channel count, maximum
        /// circuits, maximum watts and allowed dimming types, in that constructor order.
        /// </summary>
        public static Dictionary<string, ModuleInfo> lmpModules = new Dictionary<string, ModuleInfo>
        {
            { "LM4L", new ModuleInfo("LM4L", 4, 4, 1662, new HashSet<string> { "Non-Dimming", "0-10V", "Plug Load" }) },
            { "LM2B", new ModuleInfo("LM2B", 2, 1, 1992, new HashSet<string> { "DALI" }) },
            { "LM4A", new ModuleInfo("LM4A", 4, 1, 1992, new HashSet<string> { "Non-Dimming", "Plug Load", "ELV", "MLV", "2-Wire", "3-Wire", "Incandescent" }) },
            { "LM4D", new ModuleInfo("LM4D", 4, 1, 1992, new HashSet<string> { "Non-Dimming", "Plug Load", "ELV", "2-Wire", "Incandescent" }) },
            { "LM4R", new ModuleInfo("LM4R", 4, 4, 1662, new HashSet<string> { "Non-Dimming", "Plug Load" }) },
        };

        /// <summary>
        /// Flat snapshot of one scheduled relay, built from a zone's relay settings, its circuit's
        /// voltage and the merged wattage; null strings become empty so row text and comparisons
        /// never see null.
        /// </summary>
        public class RelayInfo
        {
            public string Line { get; set; }
            public string Voltage { get; set; }
            public double Wattage { get; set; }
            public string Feed { get; set; }
            public bool EM { get; set; }
            public int Poles { get; set; }
            public string Dimming { get; set; }
            public string Load { get; set; }
            public string Description { get; set; }
            public string Zone { get; set; }

            public RelayInfo(BaseDesigner.Information.Zone zone, PanelCircuitInfo circ, double watts)
            {
                Zone = zone.Label ?? "";
                Load = zone.UserLoadDescription ?? "";
                Line = zone.RelayInfo.Line ?? "";
                Feed = zone.RelayInfo.Feed ?? "";
                EM = zone.RelayInfo.Emergency;
                Poles = zone.RelayInfo.Poles;
                Dimming = zone.RelayInfo.Dimming ?? "";
                Voltage = circ.Voltage ?? "";
                Wattage = watts;
                Description = zone.Description ?? "";
            }
        }

        /// <summary>
        /// Tracks one module while it is filled: channels used, circuits feeding it and where its
        /// rows begin; the limits come from GetNewModule.
        /// </summary>
        public class ModuleInfo
        {
            public HashSet<string> SupplyCircuits { get; set; } = new HashSet<string> { };
            public HashSet<string> AllowedDimmingTypes { get; set; } = new HashSet<string> { };

            /// <summary>
            /// Set once StartingRowIndex has been recorded; before that StartingRowIndex holds no
            /// meaningful row.
            /// </summary>
            public bool SetStartingRowIndex;
            public int UsedChannels;

            public ModuleInfo() { }
            public ModuleInfo(string name, int numChannels, int maxCircuits, double maxWatts, HashSet<string> allowedDimmingTypes)
            {
                Name = name;
                NumChannels = numChannels;
                MaxCircuits = maxCircuits;
                MaxWatts = maxWatts;
                AllowedDimmingTypes = allowedDimmingTypes;
            }

            public string Name { get; set; }
            public int NumChannels { get; set; }
            public double MaxWatts { get; set; }
            public int MaxCircuits { get; set; }
            public uint StartingRowIndex { get; set; }

            /// <summary>
            /// Accepts a relay only if its dimming type is allowed and either its line already
            /// feeds the module or another circuit still fits. An LM4A module with MaxCircuits 1
            /// fed by L1 takes another L1 relay but rejects one on L2.
            /// </summary>
            public bool CanSupportRelay(RelayInfo relay)
            {
                if (!AllowedDimmingTypes.Contains(relay.Dimming))
                {
                    return false;
                }
                else if (SupplyCircuits.Contains(relay.Line))
                {
                    return true;
                }
                else
                {
                    if (SupplyCircuits.Count < MaxCircuits)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Loader subclass that hands its failed catalogs and toolbox flag back to the command
        /// before resuming it; owner must be set before loading starts.
        /// </summary>
        public class AutoGenPanelSchedulesProductLoader : ProductSelection.ProductLoader
        {
            public AutoGenPanelSchedules owner;

            public override void AfterLoadingComplete()
            {
                owner.failedCats = failedCats;

                owner.needToolboxRefresh = needToolboxRefresh;
                owner.ProductsFinishedLoading();
            }
        }

        // Products finished loading, place panels and strings
        public void ProductsFinishedLoading()
        {
            #region Create Product For Missing Categories and Set Labels

            // Second phase, reached after product loading: reports failed catalogs, resolves a
            // product for each schedule, places and tags the panels, then calls Execute.
            foreach (string failedCat in failedCats)
            {
                PanelGenResult resLoc = new PanelGenResult(PanelGenResult.ResultTypes.Failed, "Failed Product Load", "Failed to load catalog: " + failedCat, new List<DrawingEntity>());
                if (!Results.ContainsKey(PanelGenResult.ResultTypes.Failed))
                {
                    Results.Add(PanelGenResult.ResultTypes.Failed, new HashSet<PanelGenResult>());
                }
                Results[PanelGenResult.ResultTypes.Failed].Add(resLoc);
            }

            foreach (PanelSchedule sched in catsBySchedule.Keys)
            {
                string cat = catsBySchedule[sched];
                // Resolution order: the catalog itself, then a copy of its NLT fallback renamed to
                // the catalog, then a new custom control with panel properties; labels of new
                // products are blanked so they can be assigned below.
                Product prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false);

                if (prod == null)
                {
                    if (fallbackCatsToLoad.ContainsKey(cat) && fallbackCatsToLoad[cat] != cat)
                    {
                        prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(fallbackCatsToLoad[cat], false);
                        if (prod != null)
                        {
                            prod = Project.Project.Instance.ProductSchedule.CopyProduct(prod);
                            prod.Catalog = cat;
                            prod.Label = "";
                        }
                    }

                    if (prod == null)
                    {
                        prod = Project.Project.Instance.ProductSchedule.AddNewCustomControl(new PanelProperties(), true);
                        prod.Catalog = cat;
                        prod.Label = "";
                    }
                }
                else
                {
                    // A loaded product that was not in the schedule before also loses its label;
                    // products that were already there keep theirs.
                    if (!preExistingPanelCats.Contains(cat))
                    {
                        prod.Label = "";
                    }
                }

                // Every chosen product gets a panel property, which is how later scans, including
                // a future run's deletion pass, recognise panels.
                if (!prod.HasPanelProperty()) { prod.Properties.Add(new PanelProperties()); }
                prodsPerSchedule[sched] = prod;
            }

            // Fallback products loaded only to be copied are removed again unless they were
            // already in the schedule before the run.
            foreach (string cat in fallbackCatsToLoad.Values)
            {
                Product prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false);
                if (prod != null && !preExistingPanelCats.Contains(cat))
                {
                    Project.Project.Instance.ProductSchedule.RemoveItem(prod.ID, false, true, true);
                }
            }

            // New catalogs are labelled in compound string order with PL control labels, so label
            // numbering follows catalog order rather than load order.
            foreach (string cat in catsBySchedule.Values.Where(x => !preExistingPanelCats.Contains(x)).OrderBy(x => x, new CompoundStringCompare()).ToHashSet())
            {
                Product prod = Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false);
                if (prod != null)
                {
                    prod.Label = Project.Project.Instance.ProductSchedule.ControlLabelFromCatalog(prod.Catalog, "PL", true, "");
                }
            }
            #endregion

            // Place the panels at primary relay panel locations and add the tags
            HashSet<EntityManager> mgrs = new HashSet<EntityManager> { };
            designer.UI.ShowNotificationBar("Placing Products...", AppUIController.NotificationType.Loading, 0, false);
            // When the tag set is empty or every tag is LCP followed by an integer, it is rebuilt
            // from panels still in the drawings, so numbering restarts from the lowest free LCP
            // number; any custom tag keeps the collected set as is.
            bool startFresh = ShouldStartFreshNumbering();
            if (startFresh) { usedPanelTags.Clear(); CollectExistingPanelTags(); }

            foreach (DrawingEntity de in schedsByPanelLoc.Keys)
            {
                PanelLoc pl = de.Ent as PanelLoc;
                // Panels are placed 0.1 above the location's base point, and each further panel
                // for the same location is shifted along X by 2.5 times the block scale.
                Vector3 pos = new Vector3(pl.Basepoint.X, pl.Basepoint.Y, pl.Basepoint.Z + 0.1);
                List<PanelSchedule> scheds = schedsByPanelLoc[de];
                string initial = null;
                foreach (PanelSchedule sched in scheds)
                {
                    // Schedules without a product, such as skipped PWSNAP ones, are never placed.
                    if (prodsPerSchedule.ContainsKey(sched))
                    {
                        Product prod = prodsPerSchedule[sched];
                        var design = Project.Project.Instance.GetDrawingData(de.DrawingID);
                        ProductInsert pi = design.EntMgr.AddProductLocation(pos, prod, pl.Orientation, null, true);
                        // initial stays null here, so tags come out as LCP1, LCP2 and so on,
                        // skipping those already taken.
                        pi.Name = NewPanelTag(initial);
                        pi.refreshSymbol = true;
                        mgrs.Add(design.EntMgr);

                        // Links the schedule to the new insert so the panel manager can find it by
                        // drawing and insert ID.
                        Project.Project.Instance.ProductSchedule.PanelMgr.AddOrSetPanelSchedule(de.DrawingID, pi.ID, sched);

                        List<DrawingEntity> working = new List<DrawingEntity> { };
                        working.Add(new DrawingEntity(de.DrawingID, pi));
                        string desc = "Panel: ";
                        if (!String.IsNullOrWhiteSpace(pi.Name))
                        {
                            desc += pi.Name;
                        }
                        else
                        {
                            desc += "Unnamed";
                        }
                        PanelGenResult res = new PanelGenResult(PanelGenResult.ResultTypes.Succeeded, desc, desc, working);
                        Results[PanelGenResult.ResultTypes.Succeeded].Add(res);
                        double spacing = 2.5 * design.EntMgr.SensorPatternMgr.BaseBlkDefScale;
                        pos = new Vector3(pos.X + spacing, pos.Y, pos.Z);
                    }
                }
            }

            // Each touched entity manager handles the refreshSymbol flags once, after every insert
            // has been added.
            foreach (EntityManager mgr in mgrs)
            {
                mgr.CheckProductsForRefreshFlag();
            }


            Execute();
        }

        /// <summary>
        /// Returns a tag not yet in usedPanelTags and records it. With no initial it counts from
        /// LCP1; a free initial is returned unchanged; a taken initial is split into a prefix and
        /// its trailing number, and counting continues from that number.
        /// </summary>
        private string NewPanelTag(string initial = null)
        {
            string prefix = "LCP";
            int numSuffix = 1;

            string rtrnVal;
            if (!String.IsNullOrWhiteSpace(initial))
            {
                if (!usedPanelTags.Contains(initial))
                {
                    usedPanelTags.Add(initial);
                    return initial;
                }

                int prefixIndex = StringHelper.GetEndingNumberStartsAt(initial);
                if (prefixIndex >= 0)
                {
                    numSuffix = StringHelper.GetEndingNumber(initial);

                    if (prefixIndex > 0)
                    {
                        prefix = initial.Substring(0, prefixIndex);
                    }
                    else
                    {
                        prefix = "";
                    }
                }
                else
                {
                    prefix = initial;
                }
            }

            // Example: with LCP1 and LCP2 taken and no initial, the loop tries LCP1 and LCP2 and
            // returns LCP3.
            do
            {
                rtrnVal = prefix + numSuffix.ToString();
                numSuffix += 1;

            } while (usedPanelTags.Contains(rtrnVal));

            usedPanelTags.Add(rtrnVal);

            return rtrnVal;
        }

        /// <summary>
        /// True when there are no tags or every tag is LCP followed by a parsable integer, such as
        /// LCP12; one tag like MAIN or LCPX makes it false.
        /// </summary>
        private bool ShouldStartFreshNumbering()
        {
            if (usedPanelTags.Count == 0) { return true; }
            var lcpTags = usedPanelTags.Where(tag => tag.StartsWith("LCP") && tag.Length > 3 && int.TryParse(tag.Substring(3), out _)).ToList();
            return lcpTags.Count == usedPanelTags.Count;
        }

        /// <summary>
        /// Picks the module type from the opening relay's dimming: Non-Dimming, Plug Load or 0-10V
        /// give LM4L with 4 channels and up to 4 circuits, DALI gives LM2B with 2 channels and 1
        /// circuit, anything else gives LM4A with 4 channels and 1 circuit.
        /// </summary>
        public ModuleInfo GetNewModule(RelayInfo relay)
        {
            ModuleInfo group = new ModuleInfo();
            if (IsNonDimmingOrPlug(relay.Dimming) || relay.Dimming == "0-10V")
            {
                group.Name = "LM4L";
                group.MaxCircuits = 4;
                group.AllowedDimmingTypes.Add("Non-Dimming");
                group.AllowedDimmingTypes.Add("0-10V");
                group.AllowedDimmingTypes.Add("Plug Load");
                group.NumChannels = 4;
            }
            else if (relay.Dimming == "DALI")
            {
                group.Name = "LM2B";
                group.MaxCircuits = 1;
                group.AllowedDimmingTypes.Add("DALI");
                group.NumChannels = 2;
            }
            else
            {
                group.Name = "LM4A";
                group.MaxCircuits = 1;
                group.AllowedDimmingTypes.Add("Non-Dimming");
                group.AllowedDimmingTypes.Add("Plug Load");
                group.AllowedDimmingTypes.Add("ELV");
                group.AllowedDimmingTypes.Add("MLV");
                group.AllowedDimmingTypes.Add("2-Wire");
                group.AllowedDimmingTypes.Add("3-Wire");
                group.AllowedDimmingTypes.Add("Incandescent");
                group.NumChannels = 4;
            }

            return group;
        }

        /// <summary>
        /// Pads a module with numbered empty rows up to its channel count, then groups that many
        /// rows from its starting row into a PanelGroupInfo named after the module. An LM4L with 3
        /// channels used gets one filler row; a module with no used channels is left alone.
        /// </summary>
        public void FinishCurrentModule(PanelSchedule sched, ModuleInfo mod, ref int rowNum)
        {
            if (mod.UsedChannels == 0) { return; }
            while (mod.UsedChannels < mod.NumChannels)
            {
                RowInfo extroRow = sched.LGrid.CreateRow();
                sched.LGrid.SetCellValue("Row", extroRow.rowIndex, rowNum.ToString(), true);
                rowNum += 1;
                mod.UsedChannels += 1;
            }

            string grpName;
            PanelGroupInfo lmGroup = sched.LGrid.GroupRows(mod.StartingRowIndex, (uint)mod.NumChannels, out grpName, typeof(PanelGroupInfo)) as PanelGroupInfo;
            lmGroup.name = mod.Name;
            lmGroup.groupType = mod.Name;
            lmGroup.maxWatts = mod.MaxWatts;
            lmGroup.maxCircuits = mod.MaxCircuits;
        }

        /// <summary>
        /// Adds to the caller's running totals instead of resetting them, so calls for both grids
        /// accumulate; a null grid adds nothing.
        /// </summary>
        public void AnalyseGrid(EGrid grid, ref int numRelays, ref int numVBs, ref bool hasMultiPole, ref bool has347V)
        {
            if (grid == null)
            {
                return;
            }
            foreach (RowInfo row in grid.GetAllRows())
            {
                if (PanelSchedule.RowIsVB(row))
                {
                    numVBs++;
                }
                else
                {
                    numRelays++;
                    // Poles count only when the cell holds a uint; a row counts as 347V when its
                    // voltage text parses to 347.
                    object rawPoles = grid.GetCell("Poles", row.rowIndex).value;
                    if (rawPoles is uint poles)
                    {
                        if (poles > 1) { hasMultiPole = true; }
                    }

                    string volt = grid.GetCell("Voltage", row.rowIndex).value as string;
                    if (volt != null)
                    {
                        if (StringHelper.IntFromDirtyString(volt) == 347) { has347V = true; }
                    }
                }
            }
        }
    }
}
