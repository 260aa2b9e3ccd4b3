/*
 * Handles riser-related events for the main form. After risers are regenerated it deletes riser
 * print pages whose UnlockedPage flag is false. If auto-generation is on it lays out fresh pages
 * and remaps submittal riser sections from the old page IDs to the new ones by page name. It then
 * refreshes the explorer and, if needed, picks another designer to show. It also works out which
 * riser an entity belongs to, zooms to an entity, carries room renames into risers and page items,
 * and finds a DC hub's schedule block. All of it reads and changes the shared
 * Project.Project.Instance singleton, and the form's reselectRiserPage and isDirty fields.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using IXRARIX.SubmittalGenerator;
using System;
using System.Collections.Generic;
using System.Linq;
using VisualControls.SidePanels;
using Project = IXRARIX.Project;
using PrintPageDesigner = IXRARIX.PrintPageDesigner;

namespace VisualControls
{
    public partial class frmMain : DevComponents.DotNetBar.RibbonForm
    {
        /// <summary>
        /// Runs after the riser manager has rebuilt its risers. Steps go in this order: sort
        /// existing riser pages into kept and removed, delete the removed ones while recording
        /// their names, optionally auto-lay out new pages, remap submittal sections using the
        /// recorded names, refresh the UI, and finally move off an active print designer whose page
        /// no longer exists.
        /// </summary>
        void UI_AfterRisersRegenerated()
        {
            var removedPageIDsList = new List<int>();
            var layouts = new List<PrintPageDesigner.PageItems.RiserPageItem>();
            var riserPageIDs = Project.Project.Instance.GetRiserPrintPackage().DesignerDataIDs;

            // Names of the riser pages that stay (those with UnlockedPage true). They are passed
            // to PlaceRisersOnPages together with the riser list.
            var finalPages = new List<string>();
            foreach (var pageID in riserPageIDs)
            {
                // An ID with no data, or with data that is not PrintDesignerData, falls through
                // both branches. Such a page is neither kept nor removed.
                var printData = Project.Project.Instance.GetDrawingData(pageID) as PrintDesignerData;
                if (printData != null)
                {
                    if (printData.UnlockedPage)
                    {
                        foreach (var item in printData.PageItems.ItemList)
                        {
                            var riserPageItem = item as PrintPageDesigner.PageItems.RiserPageItem;
                            if (riserPageItem != null)
                            {
                                layouts.Add(riserPageItem);
                            }
                        }
                        finalPages.Add(printData.Name);
                    }
                    else
                    {
                        removedPageIDsList.Add(pageID);
                    }
                }
            }

            // Maps each removed page's ID to its name, with a null name stored as "". The later
            // remap turns an old ID into a new page ID through this name.
            var flippedPrintPageToPageItem = new Dictionary<int, string>();
            foreach (var pageID in removedPageIDsList)
            {
                var printData = Project.Project.Instance.GetDrawingData(pageID) as PrintDesignerData;
                if (printData != null)
                {
                    flippedPrintPageToPageItem.Add(printData.ID, printData.Name != null ? printData.Name : "");
                    // The page's items are cleared before its designer data is removed from the
                    // project.
                    printData.PageItems.RemoveAllPageItems();
                }
                // Removal is attempted even when the ID had no print data in the second lookup.
                Project.Project.Instance.RemoveDesignerData(pageID, BaseDesignerData.Kind.Print, true);
            }
            // Stays empty when auto-generation is off. In that case the submittal remap below
            // gives riser sections either an empty list or no surviving IDs.
            var pageItemToPrintPage = new Dictionary<string, int>();

            if (Project.Project.Instance.Properties.AutogenerateRisers)
            {
                // Fallback page size in the units of ImperialSizes. It is replaced only when
                // settings and User exist and the project's RiserPageSize is a key there; entry
                // [0] is the width and [1] the height.
                double pageWidth = 3600;
                double pageHeight = 4800;
                if (Project.Project.Instance.settings != null &&
                    Project.Project.Instance.settings.User != null &&
                    Project.Project.Instance.Properties.RiserPageSize != null &&
                    ApplicationSettings.ImperialSizes.ContainsKey(Project.Project.Instance.Properties.RiserPageSize))
                {
                    pageWidth = ApplicationSettings.ImperialSizes[Project.Project.Instance.Properties.RiserPageSize][0];
                    pageHeight = ApplicationSettings.ImperialSizes[Project.Project.Instance.Properties.RiserPageSize][1];
                }

                Project.Project.Instance.RiserManager.printSettings.LandScape = true;
                // Sizes are rounded up to whole units, so a width of 3600.4 becomes 3601.
                Project.Project.Instance.RiserManager.printSettings.PageWidth = (int)Math.Ceiling(pageWidth);
                Project.Project.Instance.RiserManager.printSettings.PageHeight = (int)Math.Ceiling(pageHeight);
                Project.Project.Instance.RiserManager.printSettings.MarginBottom = 25;
                Project.Project.Instance.RiserManager.printSettings.MarginTop = 25;
                Project.Project.Instance.RiserManager.printSettings.MarginLeft = 25;
                Project.Project.Instance.RiserManager.printSettings.MarginRight = 25;

                // When settings or User is null, standard page names are used, the setting's default.
                var standardRiserNames = Project.Project.Instance.settings != null && Project.Project.Instance.settings.User != null
                    ? Project.Project.Instance.settings.User.RiserStandardPageNames
                    : true;
                // Places every riser from the riser manager onto print pages using the print
                // settings just set, and returns the new page data.
                var riserPages = Riser2AutoLayout.PlaceRisersOnPages(Project.Project.Instance.RiserManager.allRisers,
                                                                     Project.Project.Instance.RiserManager.printSettings,
                                                                     finalPages,
                                                                     standardRiserNames);
                // Keys the new pages by name, with null names as "". ToDictionary throws if two
                // new pages share a name, so the layout must return unique names.
                pageItemToPrintPage = riserPages.ToDictionary(x => x.Name != null ? x.Name : "", x => x.ID);

                UI_AddLogEntry("", "AutoLayoutRisers", "");
            }

            //We removed all old generated pages ABOVE, so now we must update our VisualSolutions print package page ids 
            if (SubmittalStageController != null && SubmittalStageController.settings != null && SubmittalStageController.settings.Sections != null)
            {
                foreach (var page in SubmittalStageController.settings.Sections)
                {
                    var printpageprint = page as PrintPageDoc;
                    if (printpageprint != null)
                    {
                        if (printpageprint.Filter == PrintPageDoc.PageFilter.Riser)
                        {
                            if (printpageprint.PrintPageDesignerIDs != null)
                            {
                                // When a riser section lists at least as many IDs as pages were
                                // removed, its list is replaced wholesale by every new page ID.
                                // For example, with 3 removed pages and a section holding 3 IDs,
                                // the section gets all new IDs in dictionary order.
                                if (printpageprint.PrintPageDesignerIDs.Count >= flippedPrintPageToPageItem.Keys.Count)
                                {
                                    printpageprint.PrintPageDesignerIDs = pageItemToPrintPage.Values.ToList();
                                }
                                else
                                {
                                    // Otherwise each old ID is translated one by one, for example
                                    // 12 → "Riser 1" → the new ID of the page named "Riser 1". IDs
                                    // that were not removed, or whose name has no new page, are
                                    // dropped from the section.
                                    var updatedPrintPack = new List<int>();
                                    foreach (var pageID in printpageprint.PrintPageDesignerIDs)
                                    {
                                        if (flippedPrintPageToPageItem.ContainsKey(pageID))
                                        {
                                            if (pageItemToPrintPage.ContainsKey(flippedPrintPageToPageItem[pageID]))
                                            {
                                                updatedPrintPack.Add(pageItemToPrintPage[flippedPrintPageToPageItem[pageID]]);
                                            }
                                        }
                                    }
                                    printpageprint.PrintPageDesignerIDs = updatedPrintPack;
                                }
                            }
                        }
                    }
                }
            }

            // Project data has changed, so the project is flagged unsaved and the explorer, design
            // manager and tabs are rebuilt before any designer is reselected.
            isDirty = true;
            projectExplorer1.UpdateProjectExplorer();
            projectExplorer1.UpdateDesignManager(0, true);
            OrganizeTabs(false);

            //Since we cant rename page items in the Print package right now, we must re-open the riser page that has been affected by the change, since we removed it above
            if (ActiveDesigner != null)
            {
                var pd = ActiveDesigner as PrintDesigner;
                // A print designer whose ID is no longer in DesignerData was showing one of the
                // pages deleted above.
                if (pd != null && !Project.Project.Instance.DesignerData.ContainsKey(ActiveDesigner.DesignerID))
                {
                    // Set while the replacement designer is chosen. Every path out of this block
                    // clears it again, including the early returns.
                    reselectRiserPage = true;
                    // If the orphaned designer's tab is the selected one, it is closed by raising
                    // the close event. Otherwise a replacement is activated directly.
                    if (tabStrip1.SelectedTab.Tag == ActiveDesigner)
                    {
                        ActiveDesigner.UI.RaiseCloseActiveDesigner();
                    }
                    else
                    {
                        // Only a page whose UnlockedPage is false is matched against the
                        // regenerated pages. An unlocked page skips straight to the last-tab
                        // fallback.
                        if (pd.PrintData != null && 
                            !pd.PrintData.UnlockedPage)
                        {
                            var pageData = Project.Project.Instance.GetPrintDesignerData();
                            var unlockedPages = new List<PrintDesignerData>();
                            foreach (var page in pageData)
                            {
                                var pdd = page as PrintDesignerData;
                                // Only pages with UnlockedPage false are considered. Despite the
                                // name, unlockedPages collects exactly these pages.
                                if (pdd != null && !pdd.UnlockedPage)
                                {
                                    // The first page bearing the old page's name is activated, and
                                    // the method ends here.
                                    if (pdd.Name == pd.PrintData.Name)
                                    {
                                        projectExplorer1.ActivateDesignerForData(pdd, false);
                                        projectExplorer1.SelectActiveDesignerNode();
                                        reselectRiserPage = false;
                                        return;
                                    }
                                    unlockedPages.Add(pdd);
                                }
                            }

                            // With no same-name page, the last collected page in
                            // GetPrintDesignerData order is shown instead.
                            if (unlockedPages.Count > 0)
                            {
                                projectExplorer1.ActivateDesignerForData(unlockedPages.Last(), false);
                                projectExplorer1.SelectActiveDesignerNode();
                                reselectRiserPage = false;
                                return;
                            }
                        }

                        // Falls back to the tab selected before, if it still has a tab, and
                        // consumes that tag. Otherwise it falls back to the first layout drawing,
                        // which may be null when the project has none.
                        if (HasTabForThing(projectExplorer1.lastSelectedTabTag))
                        {
                            projectExplorer1.ActivateDesignerForData(projectExplorer1.lastSelectedTabTag, false);
                            projectExplorer1.lastSelectedTabTag = null;
                        }
                        else
                        {
                            projectExplorer1.ActivateDesignerForData(Project.Project.Instance.GetLayoutDesignerData().FirstOrDefault(), false);
                        }
                        projectExplorer1.SelectActiveDesignerNode();
                    }
                    reselectRiserPage = false;
                }
            }
        }

        /// <summary>
        /// Returns the identity of the riser an entity belongs to, or null. A room gives a CAT5
        /// room riser named by its label. A network-level product gives a network riser rooted at
        /// the top of its connection chain. Any other product gives a device or room riser, found
        /// from one chosen connection and its parent chain.
        /// </summary>
        R2Identifier? UI_FindRiserIDForEnt(int drawingID, int entID)
        {
            var designData = Project.Project.Instance.GetDrawingData(drawingID);
            if (designData == null || designData.EntMgr == null)
                return null;
            var ent = designData.EntMgr.GetEntity(entID);
            if (ent == null)
                return null;

            var room = ent as Room;
            if (room != null)
            {
                return new R2Identifier(R2Identifier.RiserTypes.room, IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5, room.Label);
            }

            var place = ent as ProductInsert;
            if (place != null)
            {
                if (Project.Project.Instance.ProductSchedule != null && Project.Project.Instance.Connections != null)
                {
                    var insertProd = Project.Project.Instance.ProductSchedule.GetProduct(place.ProductID);
                    if (insertProd != null)
                    {
                        ConnectionNode node = null;
                        // Network-level products are keyed by the root of their connection tree.
                        // If the product has no connection, it is keyed by its own drawing and
                        // entity ID.
                        if (insertProd.IsNetworkLevel())
                        {
                            node = Project.Project.Instance.Connections.FindProductConnection(entID, drawingID);
                            if (node == null)
                                return new R2Identifier(R2Identifier.RiserTypes.network, IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5, drawingID, entID);
                            while (node.Parent != null)
                                node = node.Parent;
                            return new R2Identifier(R2Identifier.RiserTypes.network, IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5, node.DrawingID, node.Product.ID);
                        }

                        node = null;
                        // Picks one connection by wire priority: default wire, Ethernet, A4,
                        // low-voltage, then the first connection of any allowed type. A null
                        // allowedWireTypes allows every type. Each tier checks the enum against
                        // the allowed set but matches connections by the schedule's wire type ID.
                        var availableConnections = Project.Project.Instance.Connections.FindAllProductConnections(entID, drawingID);
                        if (availableConnections.Count > 0)
                        {
                            if (Project.Project.Instance.RiserManager.allowedWireTypes == null || Project.Project.Instance.RiserManager.allowedWireTypes.Contains(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5))
                            {
                                node = availableConnections.FirstOrDefault(x => x.WireTypeID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);
                            }
                            if (node == null)
                            {
                                if (Project.Project.Instance.RiserManager.allowedWireTypes == null || Project.Project.Instance.RiserManager.allowedWireTypes.Contains(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5Ethernet))
                                {
                                    node = availableConnections.FirstOrDefault(x => x.WireTypeID == Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID);
                                }
                                if (node == null)
                                {
                                    if (Project.Project.Instance.RiserManager.allowedWireTypes == null || Project.Project.Instance.RiserManager.allowedWireTypes.Contains(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.WS485))
                                    {
                                        node = availableConnections.FirstOrDefault(x => x.WireTypeID == Project.Project.Instance.ProductSchedule.GetA4WireType().ID);
                                    }
                                    if (node == null)
                                    {
                                        if (Project.Project.Instance.RiserManager.allowedWireTypes == null || Project.Project.Instance.RiserManager.allowedWireTypes.Contains(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.LowVoltage))
                                        {
                                            node = availableConnections.FirstOrDefault(x => x.WireTypeID == Project.Project.Instance.ProductSchedule.GetLVWireType().ID);
                                        }
                                        if (node == null)
                                        {
                                            // Last resort, taking the first connection in list
                                            // order whose wire type, as resolved through
                                            // Connections, is allowed.
                                            foreach (var subnode in availableConnections)
                                            {
                                                if (Project.Project.Instance.RiserManager.allowedWireTypes == null)
                                                {
                                                    node = subnode;
                                                    break;
                                                }
                                                else
                                                {
                                                    var type = Project.Project.Instance.Connections.GetWireType(subnode.WireTypeID);
                                                    if (Project.Project.Instance.RiserManager.allowedWireTypes.Contains(type))
                                                    {
                                                        node = subnode;
                                                        break;
                                                    }
                                                }

                                            }

                                        }
                                    }
                                }
                            }
                        }
                        // The product has no usable connection. It appears only if the riser
                        // manager includes unconnected inserts of this product. It then goes into
                        // a room riser keyed by its room label, or by "<drawing name> - Roomless
                        // Standalone" when it has no room.
                        if (node == null)
                        {
                            if (Project.Project.Instance.RiserManager.IncludeUnconnectedInsertsInRoomRisers(insertProd))
                            {
                                var roomplace = designData.EntMgr.GetProductRoom(place);
                                if (roomplace != null)
                                    return new R2Identifier(R2Identifier.RiserTypes.room, Project.Project.Instance.RiserManager.GetWireGroupForUnconnectedProducts(insertProd), roomplace.Label);
                                else
                                    return new R2Identifier(R2Identifier.RiserTypes.room, Project.Project.Instance.RiserManager.GetWireGroupForUnconnectedProducts(insertProd), designData.Name + " - Roomless Standalone");
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            // The wire type of the chosen starting connection is kept for every
                            // identity returned below, even after walking up to parents.
                            var wireType = Project.Project.Instance.Connections.GetWireType(node.WireTypeID);
                            // Walks toward the root. The first link on the default wire whose
                            // parent product is network-level yields a device riser for that
                            // link's own product, meaning the device directly under the network
                            // product. For example, in chain keypad → hub → switch, where hub's
                            // link to switch uses the default wire and switch is network-level,
                            // the result identifies hub.
                            while (node.Parent != null)
                            {
                                if (node.WireTypeID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                                {
                                    var parentProd = Project.Project.Instance.ProductSchedule.GetProduct(node.Parent.Product.ProductID);
                                    if (parentProd != null)
                                    {
                                        if (parentProd.IsNetworkLevel())
                                        {
                                            return new R2Identifier(R2Identifier.RiserTypes.device, wireType, node.DrawingID, node.Product.ID);
                                        }
                                    }
                                }
                                node = node.Parent;
                            }
                            // No such link exists, so the root product's room decides the room
                            // riser. The room is looked up through the starting drawing's entity
                            // manager.
                            var theroom = designData.EntMgr.GetProductRoom(node.Product);
                            if (theroom != null)
                            {
                                return new R2Identifier(R2Identifier.RiserTypes.room, wireType, theroom.Label);
                            }
                            else
                            {
                                // Without a room, the root's own drawing supplies the name. If
                                // that drawing is missing, control reaches the final return null.
                                designData = Project.Project.Instance.GetDrawingData(node.DrawingID);
                                if (designData != null)
                                {
                                    return new R2Identifier(R2Identifier.RiserTypes.room, wireType, designData.Name + " - Roomless Standalone");
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Requires an active designer. It switches designers only when the entity lives in a
        /// different drawing, then filters the view to the entity. Non-positive IDs or a missing
        /// entity do nothing.
        /// </summary>
        void UI_ZoomToEntity(Guid entityID)
        {
            var entry = Project.Project.Instance.GetEntity(entityID);
            if (entry.EntityID > 0 && entry.DrawingID > 0 && entry.Ent != null)
            {
                if (ActiveDesigner.DesignerID != entry.DrawingID)
                {
                    UI_ActivateDesignerFromData(Project.Project.Instance.GetDrawingData(entry.DrawingID));
                }
                ActiveDesigner.ApplyObjectFilter(entry.Ent);
            }
        }

        /// <summary>
        /// Renames a room in two places: standalone room risers, whose titles and subtitles are
        /// rebuilt, and room-type Riser2PageItem identities on pages with UnlockedPage true, whose
        /// labels are refreshed from the riser's title.
        /// </summary>
        void UI_UpdateRisersForRoomRenamed(string oldName, string newName)
        {
            var needsRegeneration = false;
            if (Project.Project.Instance.RiserManager != null)
            {
                foreach (var riser in Project.Project.Instance.RiserManager.standaloneRoomRisers)
                {
                    if (riser.identity.roomName == oldName)
                    {
                        needsRegeneration = true;
                        // The identity is rebuilt with the same riser type and wire type but the
                        // new name, since only the name changes.
                        riser.identity = new R2Identifier(riser.identity.riserType, riser.identity.primaryWireType, newName);
                        riser.GenerateTitle();
                        riser.GenerateSubTitle();
                    }
                }
            }

            var printPackage = Project.Project.Instance.GetPrintDesignerData();
            foreach (var pack in printPackage)
            {
                var printData = pack as PrintPageDesigner.DesignerClasses.PrintDesignerData;
                if (printData != null && printData.PageItems != null && printData.UnlockedPage)
                {
                    foreach (var item in printData.PageItems.ItemList)
                    {
                        var riserPageItem = item as PrintPageDesigner.PageItems.Riser2PageItem;
                        if (riserPageItem != null)
                        {
                            if (riserPageItem.riserIdentity.riserType == R2Identifier.RiserTypes.room)
                            {
                                if (riserPageItem.riserIdentity.roomName == oldName)
                                {
                                    riserPageItem.riserIdentity = new R2Identifier(riserPageItem.riserIdentity.riserType, riserPageItem.riserIdentity.primaryWireType, newName);
                                    if (Project.Project.Instance.RiserManager != null)
                                    {
                                        // Looked up with the new identity and the item's part
                                        // number. If no riser matches, the item keeps its old
                                        // label.
                                        var risertemp = Project.Project.Instance.RiserManager.GetRiser(riserPageItem.riserIdentity, riserPageItem.partNum);
                                        if (risertemp != null)
                                            riserPageItem.Label = risertemp.title;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Full regeneration runs only when auto-generation is on and a standalone room riser
            // actually matched. Page item identities are updated either way.
            if (Project.Project.Instance.Properties.AutogenerateRisers && needsRegeneration)
            {
                UI_AfterRisersRegenerated();
            }
        }

        /// <summary>
        /// Passes the save request through to the form's own SaveSettings.
        /// </summary>
        void UI_UISaveSettings()
        {
            this.SaveSettings();
        }

        /// <summary>
        /// Finds the first DC hub schedule on any print page whose hub matches the given drawing
        /// and entity IDs. It returns that page's ID with the schedule's block, building the block
        /// via Update if it has none yet. Returns null when no schedule matches.
        /// </summary>
        DrawingEntity? UIFindDCHUBSchedule(int drawingID, int entityID)
        {
            var projDesigns = Project.Project.Instance.GetPrintDesignerData();
            foreach (var data in projDesigns)
            {
                var print = data as PrintDesignerData;
                if (print != null && print.EntMgr != null && print.PageItems != null)
                {
                    foreach (var item in print.PageItems.ItemList)
                    {
                        var sched = item as DCHubSchedule;
                        if (sched != null)
                        {
                            if (sched.DCHub.DrawingID == drawingID && sched.DCHub.EntityID == entityID)
                            {
                                if (sched.BlockInstance == null)
                                    sched.Update();
                                return new DrawingEntity(print.ID, sched.BlockInstance);
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
