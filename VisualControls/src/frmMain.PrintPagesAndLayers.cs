/*
 * Helpers on the main form that find and maintain print-page content tied to layouts. They find
 * riser diagram blocks, copy Background layer modes and revision layer renames into print
 * viewports, delete print pages linked to a layout, resync symbol group instance drawings and
 * close side-bar tabs for deleted products. Most methods reach shared state through
 * Project.Instance, walking its print designer data, its layout or symbol group designer data and
 * each print page's item list. Viewport page items carry their own layer managers, so a layer
 * change made on a layout has to be copied into each viewport as well. The remaining members are
 * thin wrappers that forward to a dialog, the right tab side bar, the layout form or the submittal
 * stage controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Riser = IXRARIX.BaseDesigner.Riser;
using Products = IXRARIX.BaseDesigner.Products;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;

using IXRARIX.ControlsDesigner.SidePanels;

using IXRARIX.OpenGLDesigner.Commands;

using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;

using IXRARIX.Project;
using IXRARIX.SubmittalGenerator;

using VisualControls.Dialogs;

namespace VisualControls
{
    public partial class frmMain : DevComponents.DotNetBar.RibbonForm
    {
        //----------------------------------------------------------------
        //      Wire Routing
        //----------------------------------------------------------------

        #region Wire Routing

        private DrawingEntity? UI_FindRiserPageItem(Riser.R2Identifier riserID, int partNum, bool checkForOtherWireTypes)
        {
            // Router candidates in the same room whose identity differs from riserID. They are
            // kept as tuples so the owning page's data, and with it its ID, travels with each
            // item. Tuple equality is by value, so the same pair added twice is stored once.
            var preferred = new HashSet<Tuple<BaseDesignerData, Riser2PageItem>>();
            // Every Whip riser item found on any page, whatever riserID is; these are only
            // consulted later for a Router riser with a Generic primary wire.
            var fallback = new HashSet<Tuple<BaseDesignerData, Riser2PageItem>>();

            var data = Project.Instance.GetPrintDesignerData();
            foreach (var pdfData in data)
            {
                var printData = pdfData as PrintDesignerData;
                if (printData == null)
                {
                    continue;
                }
                // Pages without an entity manager or an item list cannot hold a usable riser block
                // and are skipped.
                if (printData.EntMgr == null || printData.PageItems == null)
                {
                    continue;
                }

                foreach (var pageItem in printData.PageItems.ItemList)
                {
                    var riserPageItem = pageItem as Riser2PageItem;
                    if (riserPageItem == null)
                    {
                        continue;
                    }

                    // An exact identity and part number match returns at once, ahead of any
                    // candidate collected before or after it.
                    if (riserPageItem.riserIdentity == riserID && riserPageItem.partNum == partNum)
                    {
                        // The block instance may not be built yet, so Update is asked to build it;
                        // if it is still null, the scan moves on to other items instead of
                        // returning.
                        if (riserPageItem.BlockInstance == null)
                        {
                            riserPageItem.Update();
                        }

                        if (riserPageItem.BlockInstance != null)
                        {
                            return new DrawingEntity(printData.ID, riserPageItem.BlockInstance);
                        }
                    }
                    else if (checkForOtherWireTypes && riserID.riserType == Riser.R2Identifier.RiserTypes.Router)
                    {
                        // Only reached when the identity differs from riserID, so this collects
                        // items of the same riser type and part number; the room name check below
                        // narrows them further.
                        if (riserPageItem.riserIdentity.riserType == riserID.riserType && riserPageItem.partNum == partNum)
                        {
                            if (riserID.roomName == riserPageItem.riserIdentity.roomName)
                            {
                                preferred.Add(new Tuple<BaseDesignerData, Riser2PageItem>(pdfData, riserPageItem));
                            }
                        }
                    }
                    // This runs for every riser item, independent of the match tests above.
                    if (riserPageItem.riserIdentity.riserType == Riser.R2Identifier.RiserTypes.Whip)
                    {
                        fallback.Add(new Tuple<BaseDesignerData, Riser2PageItem>(pdfData, riserPageItem));
                    }
                }
            }

            // Second pass, for a Generic Router only: for every product in the router's room, the
            // Whip identity is built and looked up among the collected whips. Example: a room
            // matching riserID.roomName holds products 5 and 9 on layer 2, so Whip identities for
            // (2,5) and then (2,9) are tried, and the first one whose block builds is returned.
            if (riserID.riserType == Riser.R2Identifier.RiserTypes.Router && riserID.primaryWireType == Products.WireConnectionRule.ConnectionWire.Generic && fallback.Count > 0)
            {
                var layoutData = Project.Instance.GetLayoutDesignerData();
                foreach (var layer in layoutData)
                {
                    if (layer.EntMgr == null)
                    {
                        continue;
                    }

                    layer.EntMgr.GetAllRooms();
                    // Rooms are matched to the riser by comparing their Label text with the riser
                    // identity's room name.
                    var prodRooms = layer.EntMgr.GetProductsGroupedByRoom();
                    foreach (var room in prodRooms.Keys)
                    {
                        if (room.Label == riserID.roomName)
                        {
                            foreach (var prod in prodRooms[room])
                            {
                                var whipRID = new Riser.R2Identifier(Riser.R2Identifier.RiserTypes.Whip, Products.WireConnectionRule.ConnectionWire.Generic, layer.ID, prod.ID);

                                foreach (var whipRiserPageItemTuple in fallback)
                                {
                                    if (whipRiserPageItemTuple.Item2.riserIdentity == whipRID)
                                    {
                                        if (whipRiserPageItemTuple.Item2.BlockInstance == null)
                                        {
                                            whipRiserPageItemTuple.Item2.Update();
                                        }

                                        if (whipRiserPageItemTuple.Item2.BlockInstance != null)
                                        {
                                            return new DrawingEntity(whipRiserPageItemTuple.Item1.ID, whipRiserPageItemTuple.Item2.BlockInstance);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Last resort among the same-room Router candidates: a Generic primary wire is
            // preferred, then CAT5, then any candidate at all.
            if (checkForOtherWireTypes && preferred.Count > 0)
            {
                var pageItem = preferred.FirstOrDefault(x => x.Item2.riserIdentity.primaryWireType == Products.WireConnectionRule.ConnectionWire.Generic)
                               ?? preferred.FirstOrDefault(x => x.Item2.riserIdentity.primaryWireType == Products.WireConnectionRule.ConnectionWire.CAT5)
                               ?? preferred.FirstOrDefault(x => x.Item2.riserIdentity.primaryWireType == Products.WireConnectionRule.ConnectionWire.CAT5)
                               ?? preferred.FirstOrDefault(x => x.Item2.riserIdentity.primaryWireType == Products.WireConnectionRule.ConnectionWire.Generic)
                               ?? preferred.FirstOrDefault();

                if (pageItem != null)
                {
                    if (pageItem.Item2.BlockInstance == null)
                    {
                        pageItem.Item2.Update();
                    }

                    if (pageItem.Item2.BlockInstance != null)
                    {
                        return new DrawingEntity(pageItem.Item1.ID, pageItem.Item2.BlockInstance);
                    }
                }
            }

            // Null when no exact match, whip fallback or candidate yields a built block instance.
            return null;
        }

        #endregion

        //----------------------------------------------------------------
        //      Main Form
        //----------------------------------------------------------------

        #region Main Form

        private void UI_DebugPrintSmartRoomData()
        {
            PrintSmartRoomData.PrintData();
        }

        private DialogResult UI_SavePrompt(string overrideMsg)
        {
            return SaveProjectPrompt(overrideMsg);
        }

        #endregion

        //----------------------------------------------------------------
        //      Riser Diagrams
        //----------------------------------------------------------------

        #region Riser Diagrams

        private void UI_ShowRiserSettingsDialog()
        {
            // The using block disposes the dialog on every exit path.
            using (var dlg = new frmRiserSettings())
            {
                dlg.StartPosition = FormStartPosition.CenterParent;
                // On Cancel, project properties and user settings stay untouched and risers are
                // not regenerated.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Project.Instance.Properties.AutogenerateRisers = dlg.AutoGenerate;

                    Project.Instance.settings.User.AutoRiserConvertToBlack = dlg.BlackWhite;
                    // The dialog reports grouping and showing, while the settings store the
                    // opposite sense, hence the negation here and on the hidden-ID line.
                    Project.Instance.settings.User.AutoRiserExpandLuminaires = !dlg.GroupLums;
                    Project.Instance.settings.User.HideUniqueIds = !dlg.ShowIDs;
                    Project.Instance.Properties.IncludedRiserWireTypes = dlg.IncludedWireTypes;
                    Project.Instance.settings.User.ShowNetToNetPortNumsInRisers = dlg.ShowPortNums;
                    Project.Instance.Properties.RiserPageSize = dlg.PageSize;
                    Project.Instance.Properties.RiserMaxCols = dlg.MaxCols;
                    Project.Instance.Properties.RiserMaxRows = dlg.MaxRows;
                    Project.Instance.Properties.RiserMaxNetRows = dlg.MaxNetRows;
                    Project.Instance.Properties.IncludeSSIRisers = dlg.IncludeSSIRisers;
                    Project.Instance.Properties.IncludeUnconnectedSSIRisers = dlg.IncludeUnconnectedSSI;
                    // Settings are saved first, and then every riser is regenerated with the new
                    // values.
                    SaveSettings();

                    Project.Instance.RiserManager.GenerateAllRisers();
                }
            }
        }

        #endregion

        //----------------------------------------------------------------
        //      Side Panels
        //----------------------------------------------------------------

        #region Side Panels

        private object AddProductSwapResultsTab()
        {
            var result = new ProdSwapResultsPanel();
            // Any existing Results tab is removed first, so the new panel replaces the previous
            // one. The panel is handed back untyped as object.
            rightTabSideBar.RemoveTab("Results", true);
            rightTabSideBar.AddTab("Results", result);
            return result;
        }

        private object AddPanelGenResultsTab(Dictionary<IXRARIX.BaseDesigner.Information.PanelGenResult.ResultTypes, HashSet<IXRARIX.BaseDesigner.Information.PanelGenResult>> results)
        {
            // Same replace-then-add order as the product swap results tab, here showing the panel
            // generation results grouped by result type.
            var result = new PanelGenResultsPanel(results);
            rightTabSideBar.RemoveTab("Results", true);
            rightTabSideBar.AddTab("Results", result);
            return result;
        }

        private void RemoveResultsTab()
        {
            rightTabSideBar.RemoveTab("Results", true);
        }

        #endregion

        //----------------------------------------------------------------
        //      Symbol Group Reload Helpers
        //----------------------------------------------------------------

        #region Symbol Group Reload Helpers

        private void ResyncSymbolGroupInstance(int grpDrawID, int instanceGrpDrawID)
        {
            // Both the symbol group drawing and its instance drawing must exist and have entity
            // managers; otherwise nothing changes.
            var grpData = Project.Instance.GetDrawingData(grpDrawID);
            var iGrpData = Project.Instance.GetDrawingData(instanceGrpDrawID);

            if (grpData == null || iGrpData == null)
            {
                return;
            }

            if (grpData.EntMgr == null || iGrpData.EntMgr == null)
            {
                return;
            }

            // View properties are brought in line with the group before the entities are replaced.
            iGrpData.EntMgr.SyncViewProperties(grpData.EntMgr);

            // The instance is emptied before the copy so its old entities do not remain alongside
            // the new ones. The zero vector places the copies at the group's own coordinates.
            Erase.QuickEraseOtherDesign(iGrpData.EntMgr.GetAllEntities(), instanceGrpDrawID, false, true);
            Copy.QuickCopy3(grpData.EntMgr.GetAllEntities(), grpDrawID, instanceGrpDrawID, new Vector3(0, 0, 0), false, true);
        }

        #endregion

        //----------------------------------------------------------------
        //      Layout Designer
        //----------------------------------------------------------------

        #region Layout Designer

        private void ReloadLayoutRibbonbar()
        {
            layoutForm.ReloadRibbonBar();
        }

        #endregion

        //----------------------------------------------------------------
        //      Print Packet Simple Print Pages
        //----------------------------------------------------------------

        #region Print Packet Simple Print Pages

        private BaseDesignerData GetLinkedPrintPage(int layoutID)
        {
            // Only print packet designs whose title contains "design", compared in lower case, are
            // searched. The first page whose linked layout list holds layoutID is returned, or
            // null if none does.
            foreach (var design in Project.Instance.Designs.Where(x => x.isPrintPacket))
            {
                if (!design.Title.ToLowerInvariant().Contains("design"))
                {
                    continue;
                }

                foreach (var designID in design.DesignerDataIDs)
                {
                    var prntData = Project.Instance.GetDrawingData(designID) as PrintDesignerData;
                    if (prntData == null || prntData.LinkedLayoutIDs == null)
                    {
                        continue;
                    }

                    if (prntData.LinkedLayoutIDs.Contains(layoutID))
                    {
                        return prntData;
                    }
                }
            }

            return null;
        }

        private void DeleteLinkedPrintPages(int layoutID)
        {
            // ToArray snapshots the designs and their page IDs, so the loops do not walk
            // collections that the removal below may alter.
            foreach (var design in Project.Instance.Designs.Where(x => x.isPrintPacket).ToArray())
            {
                if (!design.Title.ToLowerInvariant().Contains("design"))
                {
                    continue;
                }

                foreach (var designID in design.DesignerDataIDs.ToArray())
                {
                    var prntData = Project.Instance.GetDrawingData(designID) as PrintDesignerData;
                    if (prntData == null || prntData.LinkedLayoutIDs == null)
                    {
                        continue;
                    }

                    if (prntData.LinkedLayoutIDs.Contains(layoutID))
                    {
                        // Unlike GetLinkedPrintPage, this removes every linked page, not only the
                        // first one found.
                        bool isCurrentPrintDesigner = false;
                        if (Project.Instance.ActiveDesigner != null)
                        {
                            // The page being deleted is open, so it is closed before its data is
                            // removed from the project.
                            if (Project.Instance.ActiveDesigner.DesignerID == prntData.ID)
                            {
                                Project.Instance.UI.RaiseCloseActiveDesigner();
                                isCurrentPrintDesigner = true;
                            }
                        }

                        Project.Instance.RemoveDesignerData(prntData.ID, BaseDesignerData.Kind.Print, true);
                        if (prntData.PageItems != null)
                        {
                            // Page items are cleared after the page's data has been removed from
                            // the project.
                            prntData.PageItems.RemoveAllPageItems();
                        }

                        if (isCurrentPrintDesigner)
                        {
                            // After closing the open page, the first layout designer, if there is
                            // one, is activated in its place.
                            var fallback = Project.Instance.GetLayoutDesignerData().FirstOrDefault();
                            if (fallback != null)
                            {
                                Project.Instance.UI.RaiseActivateDesignerFromData(fallback);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        //----------------------------------------------------------------
        //      Widget Functions
        //----------------------------------------------------------------

        #region Widget Functions

        private BaseDesigner GetMainLayoutDesigner()
        {
            return layoutForm;
        }

        #endregion

        //----------------------------------------------------------------
        //      Submittal Stages
        //----------------------------------------------------------------

        #region Submittal Stages

        private void CheckSubmittalCreateButtonEnabled()
        {
            // Without a submittal stage controller there is nothing to check.
            if (SubmittalStageController != null)
            {
                SubmittalStageController.CheckIfCreateShouldBeDisabled();
            }
        }

        #endregion

        //----------------------------------------------------------------
        //      Layout/Print Improvements
        //----------------------------------------------------------------

        #region Layout/Print Improvements

        private void SyncViewportBackgroundLayers(int layoutID)
        {
            // The display Mode of the layout's own Background layer and of its direct children is
            // copied onto the matching layers in every print viewport that shows this layout.
            // Nothing happens if the layout, its layers or its Background layer is missing.
            var data = Project.Instance.GetDrawingData(layoutID);
            if (data == null)
            {
                return;
            }

            if (data.EntMgr == null)
            {
                return;
            }

            if (data.EntMgr.Layers == null)
            {
                return;
            }

            // do the layout's background layers list
            var backgroundLayer = data.EntMgr.Layers.GetLayers.FirstOrDefault(x =>
            {
                // The Background layer must be a non-system layer whose GlobalID is not above
                // zero. This skips a system layer or a layer with a positive GlobalID that has the
                // same name.
                return x.Name == "Background" && !x.IsSystemLayer && !(x.GlobalID > 0);
            });
            if (backgroundLayer == null)
            {
                return;
            }

            if (backgroundLayer.GetChildren == null)
            {
                return;
            }
            // do the pages

            var itr = Project.Instance.GetPrintDesignerData();
            foreach (var pageData in itr)
            {
                var printData = pageData as PrintDesignerData;
                if (printData == null)
                {
                    continue;
                }

                if (printData.PageItems == null)
                {
                    continue;
                }

                foreach (var pageItem in printData.PageItems.ItemList)
                {
                    var viewport = pageItem as LayoutDrawingPageItem;
                    if (viewport == null)
                    {
                        continue;
                    }

                    if (viewport.LayerMgr == null)
                    {
                        continue;
                    }

                    // Only viewports that show this layout are changed.
                    if (viewport.DrawingID != layoutID)
                    {
                        continue;
                    }

                    var viewportBackgroundLayer = viewport.LayerMgr.GetLayers.FirstOrDefault(x =>
                    {
                        // The same Background criteria as for the layout, applied to the
                        // viewport's own layer manager.
                        return x.Name == "Background" && !x.IsSystemLayer && !(x.GlobalID > 0);
                    });
                    if (viewportBackgroundLayer == null)
                    {
                        continue;
                    }

                    // Set Mode to match
                    viewportBackgroundLayer.Mode = backgroundLayer.Mode;

                    var sublayers = viewportBackgroundLayer.GetChildren;
                    if (sublayers == null)
                    {
                        continue;
                    }

                    // Children are matched by FullName and system flag. Viewport children with no
                    // counterpart keep their Mode, and only one level of children is visited.
                    foreach (var sub in sublayers)
                    {
                        // Find the matching layer (by full name) in the layout's layer
                        var correspondingSub = backgroundLayer.GetChildren.FirstOrDefault(x => x.FullName == sub.FullName && x.IsSystemLayer == sub.IsSystemLayer);
                        if (correspondingSub != null)
                        {
                            sub.Mode = correspondingSub.Mode;
                        }
                    }
                }
            }
        }

        #endregion

        //----------------------------------------------------------------
        //      Revision Management
        //----------------------------------------------------------------

        #region Revision Management

        private void UI_UpdateRevisionLayers(string oldName, string newNameAndDate)
        {
            // Revision renames are applied in three places: the project's global System Layers,
            // the correction and revision group layers of each layout or symbol group, and each
            // viewport's layer manager.
            var systemLayersLayer = Project.Instance.GlobalLayers.GetAllTopLayers().FirstOrDefault(x => x.IsSystemLayer && x.Name == "System Layers");
            if (systemLayersLayer != null && systemLayersLayer.HasChildren)
            {
                var correctionsLayer = systemLayersLayer.GetChildren.FirstOrDefault(x => x.Name == "Corrections" && x.IsSystemLayer);
                var revisionsLayer = systemLayersLayer.GetChildren.FirstOrDefault(x => x.Name == "Revisions" && x.IsSystemLayer);

                UpdateRevisionLayers(correctionsLayer, revisionsLayer, oldName, newNameAndDate);
            }

            // now layout(s)
            var data = Project.Instance.GetLayoutOrSymbolGroupDesignerData();
            foreach (var layoutData in data)
            {
                if (layoutData.EntMgr == null)
                {
                    continue;
                }

                var correctionsGrpLayer = layoutData.EntMgr.GetCorrectionGroupLayer(false);
                var revisionsGrpLayer = layoutData.EntMgr.GetRevisionGroupLayer(false);
                // Either group layer may be null; UpdateRevisionLayers skips a null group.
                UpdateRevisionLayers(correctionsGrpLayer, revisionsGrpLayer, oldName, newNameAndDate);
            }

            // now print page layout viewport(s)
            var printData = Project.Instance.GetPrintDesignerData();
            foreach (var pdfData in printData)
            {
                var printPacket = pdfData as PrintDesignerData;
                if (printPacket == null || printPacket.PageItems == null)
                {
                    continue;
                }

                foreach (var pageItem in printPacket.PageItems.ItemList)
                {
                    var viewport = pageItem as LayoutDrawingPageItem;
                    if (viewport == null || viewport.LayerMgr == null)
                    {
                        continue;
                    }

                    // Viewports hold their own copies of the layers, so they are renamed
                    // separately from the layouts.
                    var sysLayersLayer = viewport.LayerMgr.GetAllTopLayers().FirstOrDefault(x => x.IsSystemLayer && x.Name == "System Layers");
                    if (sysLayersLayer != null)
                    {
                        var correctionsLayer = sysLayersLayer.GetChildren.FirstOrDefault(x => x.Name == "Corrections" && x.IsSystemLayer);
                        var revisionsLayer = sysLayersLayer.GetChildren.FirstOrDefault(x => x.Name == "Revisions" && x.IsSystemLayer);

                        UpdateRevisionLayers(correctionsLayer, revisionsLayer, oldName, newNameAndDate);
                    }
                }
            }
        }

        /// <summary>
        /// In each group layer, this finds the first child named "Rev &lt;name&gt; ..." whose
        /// &lt;name&gt; equals oldName and replaces the whole child name with newNameAndDate.
        /// </summary>
        private void UpdateRevisionLayers(Layer corGrpLayer, Layer revGrpLayer, string oldName, string newNameAndDate)
        {
            if (corGrpLayer != null)
            {
                if (corGrpLayer.HasChildren)
                {
                    Layer toReplace = null;

                    foreach (var rev in corGrpLayer.GetChildren)
                    {
                        // Example: "Rev 3 issued" gives ix 5 and n "3". A name with no space after
                        // position 4, such as "Rev 3", gives ix -1, and "Rev  3" gives ix 4; both
                        // are skipped.
                        if (rev.Name != null && rev.Name.StartsWith("Rev ") && rev.Name.Length > 4)
                        {
                            var ix = rev.Name.IndexOf(' ', 4);
                            if (ix > 4)
                            {
                                var n = rev.Name.Substring(4, ix - 4);
                                if (oldName == n)
                                {
                                    toReplace = rev;
                                    // Only the first match in each group layer is renamed.
                                    break;
                                }
                            }
                        }
                    }

                    if (toReplace != null)
                    {
                        toReplace.Name = newNameAndDate;
                    }
                }
            }

            // The same matching rule as for the corrections group, applied to the revisions group.
            if (revGrpLayer != null)
            {
                if (revGrpLayer.HasChildren)
                {
                    Layer toReplace = null;

                    foreach (var rev in revGrpLayer.GetChildren)
                    {
                        if (rev.Name != null && rev.Name.StartsWith("Rev ") && rev.Name.Length > 4)
                        {
                            var ix = rev.Name.IndexOf(' ', 4);
                            if (ix > 4)
                            {
                                var n = rev.Name.Substring(4, ix - 4);
                                if (oldName == n)
                                {
                                    toReplace = rev;
                                    break;
                                }
                            }
                        }
                    }

                    if (toReplace != null)
                    {
                        toReplace.Name = newNameAndDate;
                    }
                }
            }
        }
        #endregion

        //----------------------------------------------------------------
        //      TabSideBar Helpers
        //----------------------------------------------------------------

        #region TabSideBar Helpers

        public void RemoveTabsForDeletedEntities(int drawingID, ICollection<Entity> deleted)
        {
            // Nothing is done without deleted entities or a product schedule.
            if (deleted == null || Project.Instance.ProductSchedule == null)
            {
                return;
            }

            if (deleted.Count <= 0)
            {
                return;
            }

            // Schedule product IDs are split into Control products with a panel property and
            // symbol groups. Because of the else-if, a product in the first set is never also
            // checked as a group.
            var panelProductIDs = new HashSet<int>();
            var symbolGroupProductIDs = new HashSet<int>();
            foreach (var prod in Project.Instance.ProductSchedule.Items)
            {
                if (prod.HasPanelProperty() && prod.Type == Product.ObjectType.Control)
                {
                    panelProductIDs.Add(prod.ID);
                }
                else if (prod.IsSymbolGroup)
                {
                    symbolGroupProductIDs.Add(prod.ID);
                }
            }

            if (panelProductIDs.Count <= 0 && symbolGroupProductIDs.Count <= 0)
            {
                return;
            }

            // For each deleted product insert, ProductID names the schedule product and ID the
            // insert itself. Panel inserts lose their panel schedule tab, and symbol group inserts
            // lose the tab of the drawing data the group keeps for that insert.
            foreach (var ent in deleted)
            {
                var prod = ent as ProductInsert;
                if (prod != null)
                {
                    if (panelProductIDs.Contains(prod.ProductID))
                    {
                        RemoveTabForPanelSchedule(drawingID, prod.ID);
                    }
                    else if (symbolGroupProductIDs.Contains(prod.ProductID) && Project.Instance.SymGroupManager != null)
                    {
                        var group = Project.Instance.SymGroupManager.GetGroup(prod.ProductID);
                        if (group != null)
                        {
                            var data = group.GetDrawDataForInsert(drawingID, prod.ID);
                            if (data != null)
                            {
                                RemoveTabForDrawingID(data.ID);
                            }
                        }
                    }
                }
            }
        }

        private void RemoveTabsForDeletedProduct(Product product)
        {
            // The tabs tied to a deleted schedule product are closed: its symbol designer tab, the
            // panel schedule tabs of its instances and its symbol group drawing tabs.
            if (product == null)
            {
                return;
            }

            RemoveTabForSymbolDesigner(product.ID);
            // Here any product with a panel property qualifies, without the Control type test used
            // for deleted entities, and instances in symbol group drawings are included.
            if (product.HasPanelProperty())
            {
                var datas = Project.Instance.GetLayoutOrSymbolGroupDesignerData();
                foreach (var designerData in datas)
                {
                    if (designerData.EntMgr == null)
                    {
                        continue;
                    }

                    foreach (var inst in designerData.EntMgr.Products)
                    {
                        if (inst.ProductID == product.ID)
                        {
                            RemoveTabForPanelSchedule(designerData.ID, inst.ID);
                        }
                    }
                }
            }

            if (product.IsSymbolGroup && Project.Instance.SymGroupManager != null)
            {
                var group = Project.Instance.SymGroupManager.GetGroup(product.ID);
                if (group != null)
                {
                    // The group's internal drawing tab is closed first, then the drawings kept for
                    // each insert, which are searched across layout designer data only.
                    RemoveTabForDrawingID(group.InternalDrawID);

                    var datas = Project.Instance.GetLayoutDesignerData();
                    foreach (var designerData in datas)
                    {
                        if (designerData.EntMgr == null)
                        {
                            continue;
                        }

                        foreach (var inst in designerData.EntMgr.Products)
                        {
                            if (inst.ProductID == product.ID)
                            {
                                var data = group.GetDrawDataForInsert(designerData.ID, inst.ID);
                                if (data != null)
                                {
                                    RemoveTabForDrawingID(data.ID);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
