/*
 * Handles the project explorer's tool bar and tree context menu: renaming, copying and deleting
 * drawings, pages and zones; moving pages between print packets; adding print pages for layouts or
 * from a template page; importing pages from another project file; and adding detail and DC hub
 * schedule pages. A tool bar button and a menu item with the same job share one method. Most
 * actions work on the selected node, or on currentNode when nothing is selected. They change
 * Project.Instance, set mainForm.isDirty and then call RefreshNodes, which rebuilds the tree from
 * the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;

namespace VisualControls.SidePanels
{
    public partial class ProjectExplorer : UserControl
    {
        #region Tree refresh and selection

        /// <summary>Rebuilds the tree and the design manager nodes from the project.</summary>
        public void RefreshNodes()
        {
            // The project tree is rebuilt before the design manager nodes.
            UpdateProjectExplorer();
            UpdateDesignManager(0, true);
        }

        /// <summary>Selects the node of the given drawing or page; nothing happens when it has none.</summary>
        public void HighlightDesigner(BaseDesignerData data)
        {
            if (data == null)
                return;
            // A drawing with no node in the tree leaves the selection unchanged.
            Node node = GetNodeByID(data.ID);
            if (node != null)
            {
                advTree1.HideSelection = false;
                advTree1.SelectedNode = node;
            }
        }

        /// <summary>
        /// Offers the print template manager only when a template folder exists (common or user).
        /// </summary>
        public void UpdateTemplateUI(bool refresh)
        {
            if (mainForm == null)
                return;
            // The controller is built once and rebuilt on refresh, so a template folder created or
            // removed since the last build is seen.
            if (templates == null || refresh)
                templates = new VisualControls.Dialogs.TemplateController(mainForm);
            // GetTemplateList(false) decides the state: with no templates found, Manage Templates
            // stays disabled.
            btnManageTemplates.Enabled = templates.GetTemplateList(false).Count > 0;
        }

        /// <summary>
        /// The tool bar's item text is dropped when the panel is too narrow to show it, so the
        /// buttons still fit on small screens.
        /// </summary>
        private void panelEx1_Resize(object sender, EventArgs e)
        {
            // For example, a width of 250 shows the default style without text, while 300 shows
            // image and text on every ButtonItem.
            var style = panelEx1.Width < 260 ? eButtonStyle.Default : eButtonStyle.ImageAndText;
            foreach (BaseItem item in sideToolBar.Items)
            {
                ButtonItem button = item as ButtonItem;
                if (button != null)
                    button.ButtonStyle = style;
            }
        }

        #endregion

        #region Tree editing

        /// <summary>
        /// Only nodes that may be renamed (as the tool bar shows for that node) go into edit; the
        /// cell carries the node's object so the edit can be applied when it completes.
        /// </summary>
        private void advTree1_BeforeCellEdit(object sender, CellEditEventArgs e)
        {
            Node node = e.Cell.Parent;
            if (node == null)
            {
                e.Cancel = true;
                return;
            }
            // UpdateToolBarUI sets the tool bar state for this node, and the edit is allowed only
            // when that state leaves mRename enabled.
            UpdateToolBarUI(node, true);
            e.Cancel = !mRename.Enabled;
            if (!e.Cancel)
                e.Cell.Tag = node.Tag;
        }

        /// <summary>
        /// A page dropped on another print packet moves to that packet; any other drop is put back
        /// by rebuilding the tree from the project.
        /// </summary>
        private void advTree1_AfterNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            var page = e.Node?.Tag as PrintDesignerData;
            var target = e.NewParentNode?.Tag as IXRARIX.Project.Design;
            // Only a page dropped under a print packet is moved. If the project finds no design
            // holding the page, neither branch runs and the drop is simply undone by the rebuild.
            if (page != null && target != null && target.isPrintPacket)
            {
                IXRARIX.Project.Design source = Project.Instance.GetSpaceFromDesignerID(page.ID);
                if (source != null && source != target)
                {
                    source.DesignerDataIDs.Remove(page.ID);
                    // The drop position is clamped to the packet's list: with 3 pages, a position
                    // of 7 inserts at 3 (the end) and -1 inserts at 0.
                    int index = Math.Max(0, Math.Min(e.InsertPosition, target.DesignerDataIDs.Count));
                    target.DesignerDataIDs.Insert(index, page.ID);
                    mainForm.isDirty = true;
                }
                else if (source == target)
                {
                    // Within the same packet the page is removed first, so the clamp counts the
                    // list without it and the page is reinserted at its new place.
                    target.DesignerDataIDs.Remove(page.ID);
                    int index = Math.Max(0, Math.Min(e.InsertPosition, target.DesignerDataIDs.Count));
                    target.DesignerDataIDs.Insert(index, page.ID);
                    mainForm.isDirty = true;
                }
            }
            // Always rebuilds the tree, which puts back any drop that was not applied to the
            // project.
            RefreshNodes();
        }

        private void mRename_Click(object sender, EventArgs e)
        {
            RenameSelected();
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            RenameSelected();
        }

        private void RenameSelected()
        {
            // Uses the selected node, or currentNode when nothing is selected.
            Node node = advTree1.SelectedNode ?? currentNode;
            if (node != null)
                node.BeginEdit();
        }

        private void mCopy_Click(object sender, EventArgs e)
        {
            CopySelected();
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            CopySelected();
        }

        private void CopySelected()
        {
            // A node whose Tag is not a drawing or page does nothing.
            var data = (advTree1.SelectedNode ?? currentNode)?.Tag as BaseDesignerData;
            if (data == null)
                return;
            try
            {
                CopySpace(data);
                mainForm.isDirty = true;
            }
            catch (Exception ex)
            {
                // On failure the error is reported and the project is not marked dirty.
                mainForm.UI_HandleError("Unable to copy " + data.Name, ex, "");
            }
        }

        private void mDelete_Click(object sender, EventArgs e)
        {
            // Passes every selected node; DeleteNodes drops those it cannot delete.
            DeleteNodes(advTree1.SelectedNodes.Cast<Node>().ToList());
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteNodes(advTree1.SelectedNodes.Cast<Node>().ToList());
        }

        /// <summary>Removes every unlocked page (and any other drawing) under the selected packet.</summary>
        private void mRemoveAll_Click(object sender, EventArgs e)
        {
            Node packet = advTree1.SelectedNode ?? currentNode;
            if (packet == null || !(packet.Tag is IXRARIX.Project.Design))
                return;
            // Pages that are not unlocked are kept. Children of any other kind pass here and are
            // filtered again by DeleteNodes, so only drawings and zones are deleted.
            var children = packet.Nodes.Cast<Node>()
                .Where(n => !(n.Tag is PrintDesignerData) || ((PrintDesignerData)n.Tag).UnlockedPage)
                .ToList();
            DeleteNodes(children);
        }

        /// <summary>
        /// Deletes the drawings, pages and zones of the given nodes after the user agrees. A layout
        /// takes its design and its linked print pages with it. The last layout is never deleted.
        /// </summary>
        private void DeleteNodes(List<Node> nodes)
        {
            // Only nodes tagged with a drawing, page or zone are deleted; folders and other nodes
            // are dropped. ShouldDelete can still stop the whole delete before the user is asked.
            nodes = nodes.Where(n => n.Tag is BaseDesignerData || n.Tag is IXRARIX.BaseDesigner.Information.Zone).ToList();
            if (nodes.Count == 0 || !ShouldDelete(nodes))
                return;

            // One node is named in quotes, as in Delete "Plan A"?, and three nodes read Delete 3
            // items?. Button2 makes No the default answer.
            string what = nodes.Count == 1 ? "\"" + nodes[0].Text + "\"" : nodes.Count + " items";
            if (mainForm.UI.ShowMessageBox("Delete", "Delete " + what + "?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            foreach (Node node in nodes)
            {
                if (node.Tag is IXRARIX.BaseDesigner.Information.Zone zone)
                {
                    // Zones are removed from the zone manager only, with no designer to close and
                    // no log entry.
                    Project.Instance.ZoneManager.RemoveZone(zone);
                    continue;
                }

                var data = (BaseDesignerData)node.Tag;
                // The open designer is closed before its data is removed, so it is not left
                // showing a deleted drawing.
                if (mainForm.ActiveDesigner != null && mainForm.ActiveDesigner.DesignerID == data.ID)
                    Project.Instance.UI.RaiseCloseActiveDesigner();

                if (data is PrintDesignerData page)
                {
                    // The page is removed from the project, then its page items are cleared.
                    Project.Instance.RemoveDesignerData(page.ID, BaseDesignerData.Kind.Print, true);
                    if (page.PageItems != null)
                        page.PageItems.RemoveAllPageItems();
                }
                else
                {
                    // The layout count is read again for each node. When the project is down to
                    // one layout, that layout is kept with a notice, and the loop goes on with the
                    // other nodes.
                    if (Project.Instance.GetLayoutDesignerData().Count <= 1 && data.KindOfDesigner == BaseDesignerData.Kind.Layout)
                    {
                        mainForm.UI.ShowMessageBox("Delete", "A project keeps at least one layout.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        continue;
                    }
                    // Print pages linked to this drawing go first, so none are left pointing at
                    // it.
                    Project.Instance.UI.DeleteLinkedPrintPages(data.ID);
                    IXRARIX.Project.Design design = Project.Instance.GetSpaceFromDesignerID(data.ID);
                    // A design holding only this drawing is removed whole; otherwise only this
                    // drawing is taken out of it.
                    if (design != null && design.DesignerDataIDs.Count <= 1)
                        Project.Instance.RemoveDesign(design, null, true);
                    else
                        Project.Instance.RemoveDesignerData(data.ID, null, true);
                }
                mainForm.UI_AddLogEntry("", "ProjExplorerDelete", data.Name);
            }

            // Set once after the loop: risers are regenerated and product group lookups refreshed,
            // since deleted drawings may have held their products.
            if (Project.Instance.RiserManager != null)
                Project.Instance.RiserManager.regenerationRequired = true;
            Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
            mainForm.isDirty = true;
            RefreshNodes();
            // When the open designer was closed above, the first remaining layout is opened, so a
            // designer stays open.
            if (mainForm.ActiveDesigner == null)
                ActivateDesignerForData(Project.Instance.GetLayoutDesignerData().FirstOrDefault());
        }

        #endregion

        #region Pages and templates

        /// <summary>
        /// Gives each layout (or only the one given) a print page of its own in the layout print
        /// package, unless a page is linked to it already. The package is made when the project
        /// has none.
        /// </summary>
        public void GenerateLinkedPrintPages(BaseDesignerData layout)
        {
            IEnumerable<BaseDesignerData> layouts = layout != null
                ? new[] { layout }
                : Project.Instance.GetLayoutDesignerData().ToArray();
            bool added = false;
            foreach (BaseDesignerData l in layouts)
            {
                // A layout that already has a linked print page is skipped, so calling this again
                // adds nothing twice.
                if (l == null || Project.Instance.UI.GetLinkedPrintPage(l.ID) != null)
                    continue;
                // A print packet named "Designs" is added when the project has no layout print
                // package, before the page is added.
                if (Project.Instance.GetLayoutPrintPackage() == null)
                {
                    IXRARIX.Project.Design packet = Project.Instance.AddDesign("Designs");
                    packet.isPrintPacket = true;
                }
                AddPrintPage(l);
                added = true;
            }
            // The tree is refreshed only when all layouts were processed and at least one page was
            // added; a single-layout call does not refresh it.
            if (added && layout == null)
                RefreshNodes();
        }

        /// <summary>
        /// Uses the page with a viewport as a template: every layout that no viewport shows gets a
        /// copy of that page, named after the layout, whose viewports show that layout.
        /// </summary>
        private void btnUseAtTemplateForDwgPages_Click(object sender, EventArgs e)
        {
            // The template page comes from the clicked item's Tag, falling back to the menu item's
            // own Tag; a missing page or page items does nothing.
            var template = ((sender as BaseItem)?.Tag ?? btnUseAtTemplateForDwgPages.Tag) as PrintDesignerData;
            if (template == null || template.PageItems == null)
                return;

            // Collects the ID of every layout already shown by a viewport on any print page; those
            // layouts get no new page.
            var shown = new HashSet<int>();
            foreach (PrintDesignerData page in Project.Instance.GetPrintDesignerData().OfType<PrintDesignerData>())
                foreach (var item in page.PageItems.ItemList.OfType<LayoutDrawingPageItem>())
                    shown.Add(item.DrawingID);

            PrintDesignerData last = null;
            foreach (BaseDesignerData layout in Project.Instance.GetLayoutDesignerData().ToArray())
            {
                if (shown.Contains(layout.ID))
                    continue;
                if (Project.Instance.GetLayoutPrintPackage() == null)
                {
                    IXRARIX.Project.Design packet = Project.Instance.AddDesign("Designs");
                    packet.isPrintPacket = true;
                }
                PrintDesignerData page = AddPrintPage(layout);
                // The page items are deep-copied so the new page does not share items with the
                // template. The copied viewports are then pointed at this layout, and the sheet
                // number is taken from the new page's name.
                page.PageItems = template.PageItems.DeepCopy();
                foreach (var item in page.PageItems.ItemList.OfType<LayoutDrawingPageItem>())
                    item.DrawingID = layout.ID;
                page.PageItems.UpdateSheetNumber(page.Name);
                // Print settings are cloned from the template only when both pages have a print
                // controller and the template has settings.
                if (template.PrintController != null && template.PrintController.Settings != null && page.PrintController != null)
                    page.PrintController.UpdateSettings(template.PrintController.Settings.Clone());
                last = page;
            }

            // Nothing is marked dirty or refreshed when every layout was already shown. Otherwise
            // the last page made is opened.
            if (last != null)
            {
                mainForm.isDirty = true;
                RefreshNodes();
                ActivateDesignerForData(last, false);
            }
        }

        private void btnManageTemplates_Click(object sender, EventArgs e)
        {
            // The controller must exist before the manager is shown. It is rebuilt afterwards, so
            // the Manage Templates state reflects any change made in the manager.
            UpdateTemplateUI(false);
            templates.ShowTemplateManager();
            UpdateTemplateUI(true);
        }

        /// <summary>Asks for a template name for the selected page (the print template dialog).</summary>
        private void btnSaveAsTemplate_Click(object sender, EventArgs e)
        {
            UpdateTemplateUI(false);
            // It is rebuilt afterwards for the same reason as after Manage Templates.
            templates.SaveTemplateDialog(null);
            UpdateTemplateUI(true);
        }

        private void mImportPages_Click(object sender, EventArgs e)
        {
            ImportPages((advTree1.SelectedNode ?? currentNode)?.Tag as IXRARIX.Project.Design);
        }

        private void btnImportPages_Click(object sender, EventArgs e)
        {
            ImportPages((advTree1.SelectedNode ?? currentNode)?.Tag as IXRARIX.Project.Design);
        }

        /// <summary>
        /// Imports the print pages of another project file into the given packet (the first print
        /// packet when none is given).
        /// </summary>
        private async void ImportPages(IXRARIX.Project.Design packet)
        {
            // A null or non-packet target falls back to the project's first print packet.
            if (packet == null || !packet.isPrintPacket)
                packet = Project.Instance.GetFirstPrintPacket();
            using (var odf = new OpenFileDialog { Title = "Select Visual Controls File", Filter = "Visual Controls Files (.vsp)|*.vsp;", Multiselect = false })
            {
                if (odf.ShowDialog() != DialogResult.OK)
                    return;
                // Only print pages are imported, and they go into the chosen packet.
                var importer = new ProjectMerge { PrintPagesOnly = true, TargetPacket = packet };
                try
                {
                    mainForm.ShowUIBusy(true, true);
                    // The import runs on a worker thread while the busy indicator shows. Cleanup
                    // and hiding the indicator happen in finally, whether it worked or not.
                    await System.Threading.Tasks.Task.Run(() => importer.ImportProject(odf.FileName));
                }
                catch (Exception ex)
                {
                    mainForm.UI.ShowMessageBox("Unable to import pages", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    importer.Cleanup();
                    mainForm.ShowUIBusy(false, false);
                }
                // Reached after a failed import too, so the project is marked dirty and the tree
                // rebuilt either way.
                mainForm.isDirty = true;
                RefreshNodes();
            }
        }

        #endregion

        #region Details and schedules

        private void btnGenerateCADDetails_Click(object sender, EventArgs e)
        {
            // The type string becomes the title block's drawing type, as in "CAD Details", and the
            // extension chooses how detail files are found.
            GenerateDetails("CAD", ".dwg");
        }

        private void btnGenerateTextDetails_Click(object sender, EventArgs e)
        {
            GenerateDetails("Text", ".txt");
        }

        /// <summary>
        /// One page per DC hub in the layouts, in the supplemental package, named after the hub.
        /// </summary>
        private void btnGenerateDCHUBSchedules_Click(object sender, EventArgs e)
        {
            mainForm.ActiveDesigner.UI.ShowUIBusy(true, true);
            int made = 0, total = 0;
            // Pages go into the supplemental package, or into the first print packet when there is
            // none.
            IXRARIX.Project.Design packet = Project.Instance.GetSupplementalPrintPackage() ?? Project.Instance.GetFirstPrintPacket();
            // Names of existing pages, so running this again adds no duplicates.
            var used = new HashSet<string>(Project.Instance.GetPrintDesignerData().Select(x => x.Name));
            foreach (BaseDesignerData layout in Project.Instance.GetLayoutDesignerData())
            {
                foreach (var hub in layout.EntMgr.GetAllProducts())
                {
                    var product = Project.Instance.ProductSchedule.GetProduct(hub.ProductID);
                    // Only products whose catalog contains "DCHUB", in any case, count as hubs.
                    if (product == null || product.Catalog == null || !product.Catalog.ToUpperInvariant().Contains("DCHUB"))
                        continue;
                    total++;
                    // For a hub with ID 12 the page is "DC Hub Schedule 12". If that name exists,
                    // the hub still counts in total but gets no new page.
                    string name = "DC Hub Schedule " + hub.ID;
                    if (used.Contains(name))
                        continue;
                    used.Add(name);
                    var page = AddPrintPage(packet);
                    page.Name = name;
                    page.PageItems.UpdateSheetNumber(name);
                    made++;
                }
            }
            ShowResult(made, total, 0, "DC Hub");
        }

        /// <summary>
        /// Finds the detail files (in the project's Details folder under the common path, and its
        /// sub folders) whose names match the catalog numbers used in the layouts, and lists them on
        /// "Cad Details" pages of the supplemental package, one page per detail.
        /// </summary>
        private void GenerateDetails(string type, string extension)
        {
            mainForm.ActiveDesigner.UI.ShowUIBusy(true, true);
            var detailPaths = new Dictionary<string, string>();
            string root = Path.Combine(Project.Instance.Properties.CommonApplicationPath, "Details");
            // For .dwg, FindDetails fills the map. For other types, every file with the extension
            // under Details and its sub folders is keyed by its lower-case name without extension,
            // and the first file found for a name is kept.
            if (extension == ".dwg")
                FindDetails(root, ref detailPaths);
            else if (Directory.Exists(root))
                foreach (string f in Directory.GetFiles(root, "*" + extension, SearchOption.AllDirectories))
                    if (!detailPaths.ContainsKey(Path.GetFileNameWithoutExtension(f).ToLowerInvariant()))
                        detailPaths.Add(Path.GetFileNameWithoutExtension(f).ToLowerInvariant(), f);

            // Catalog numbers of every product in every layout, lower-cased so they match the file
            // keys.
            var catalogs = new HashSet<string>();
            foreach (BaseDesignerData layout in Project.Instance.GetLayoutDesignerData())
                foreach (var insert in layout.EntMgr.GetAllProducts())
                {
                    var product = Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                    if (product != null && !string.IsNullOrWhiteSpace(product.Catalog))
                        catalogs.Add(product.Catalog.ToLowerInvariant());
                }

            // A detail matches when some catalog starts with its key: a catalog "abc-123-w"
            // matches a file "ABC-123.dwg". One file gives one page, however many catalogs match
            // it.
            var matches = detailPaths.Where(d => catalogs.Any(c => c.StartsWith(d.Key))).ToList();
            IXRARIX.Project.Design packet = Project.Instance.GetSupplementalPrintPackage() ?? Project.Instance.GetFirstPrintPacket();
            // Existing page names are passed to CreateNewPage together with the sizes of the new
            // page.
            var used = new HashSet<string>(Project.Instance.GetPrintDesignerData().Select(x => x.Name));
            int made = 0, failed = 0;
            foreach (var match in matches)
            {
                try
                {
                    double maxX, maxY;
                    var page = CreateNewPage(packet, used, 11, 8.5, 0.5, 96, out maxX, out maxY);
                    // A page without a title block is still counted as made, but it carries no
                    // drawing type or file path.
                    var titleBlock = page.PageItems.ItemList.OfType<TitleBlockPageItem>().FirstOrDefault();
                    if (titleBlock != null)
                    {
                        titleBlock.drawingType = type + " Details";
                        titleBlock.referencedDWG = match.Value;
                    }
                    made++;
                }
                catch (Exception)
                {
                    // A page that fails is counted, and the loop goes on with the next detail.
                    failed++;
                }
            }
            // The total reported is the number of matching detail files.
            ShowResult(made, matches.Count, failed, type);
        }

        #endregion
    }
}
