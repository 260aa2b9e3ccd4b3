/*
 * Handles in-place renaming in the project tree and rebuilds that tree from the project data.
 * AdvTree1_AfterCellEditComplete picks a branch by the type of the edited cell's Tag: designer
 * data, zone or room. It validates the new name, carries it into linked print pages, title blocks
 * and labels, then marks the project dirty and refreshes the views. UpdateProjectExplorer(frmMain)
 * clears the tree and rebuilds it in this order: fixed entries, one node per layout with five
 * category children, then a Pages header holding print packets and their pages. Expansion state is
 * saved by node text, and the scroll position is saved, before the clear and restored afterwards.
 * The rename handler calls the rebuild while the handler itself is unsubscribed, and isUpdating
 * and isRefreshing carry state between rebuilds.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.PrintPageDesigner.PageItems;
using DevComponents.DotNetBar;
using System.Drawing;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.ProductSelection;
using IXRARIX.Project;
using IXRARIX.Common.Extensions;
using Point = System.Drawing.Point;

#endregion Using Directives
namespace VisualControls.SidePanels
{
    public partial class ProjectExplorer : UserControl
    {
        #region AdvTree event handling

        /// <summary>
        /// The handler unsubscribes itself on entry and the finally block subscribes it again on
        /// every exit path, including the early returns and the catch. Edit-complete events raised
        /// while it rewrites cell text or rebuilds the tree therefore do not re-enter it.
        /// </summary>
        private void AdvTree1_AfterCellEditComplete(object sender, CellEditEventArgs e)
        {
            try
            {
                advTree1.AfterCellEditComplete -= AdvTree1_AfterCellEditComplete;
                // cancel if not a valid name
                bool cancel = false;
                // flag for changed riser page name
                bool riserPageNameChanged = false;
                // flag for if the renamed drawing is the active designer, to force a refresh
                bool refreshActiveDesigner = false;
                #region BaseDesignerData
                // Only print pages are checked for a lock: a locked page (UnlockedPage false)
                // cancels the rename. Any unlocked print page sets riserPageNameChanged, which is
                // used at the end to regenerate risers.
                if (e.Cell.Tag is BaseDesignerData)
                {
                    PrintDesignerData page = e.Cell.Tag as PrintDesignerData;
                    if (page != null)
                    {
                        if (!page.UnlockedPage)
                        {
                            cancel = true;
                        }
                        else
                        {
                            riserPageNameChanged = true;
                        }
                    }
                    if (cancel == false)
                    {
                        BaseDesignerData d = (BaseDesignerData)e.Cell.Tag;
                        // Names need at least three characters. For example, "L1" (length 2) falls
                        // to the else branch, which reverts the text and warns, while "L12"
                        // passes.
                        if (e.NewText.Length > 2)
                        {
                            bool foundAlreadyUsed = false;
                            // Uniqueness is checked only among designers of the same
                            // KindOfDesigner, so a layout and a print page may share a name. The
                            // ID test excludes the designer being renamed, so entering its current
                            // name again is accepted.
                            foreach (BaseDesignerData rd in Project.Instance.DesignerData.Values)
                            {
                                if (rd.KindOfDesigner == d.KindOfDesigner && e.NewText == rd.Name && rd.ID != d.ID)
                                {
                                    foundAlreadyUsed = true;
                                    break;
                                }
                            }

                            // On a duplicate, the old name is put back into both the event text
                            // and the cell, and the method returns at once without reaching the
                            // final cancel check.
                            if (foundAlreadyUsed)
                            {
                                e.NewText = d.Name;
                                e.Cell.Text = d.Name;
                                mainForm.ActiveDesigner.UI.ShowMessageBox("Invalid Name - Already Used", "Each layout/page must have a unique name", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                cancel = true;
                                return;
                            }

                            // oldName is kept so that title-block sheet numbers and viewport
                            // labels are updated only where their text equals the old name
                            // exactly. Labels holding any other text are left as they are.
                            string oldName = d.Name;
                            d.Name = e.NewText;
                            if (d.KindOfDesigner == BaseDesignerData.Kind.Layout)
                            {
                                // A layout's owning Design takes the new name as its title.
                                Design space = Project.Instance.GetSpaceFromDesignerID(d.ID);
                                if (space != null)
                                {
                                    space.Title = d.Name;
                                }
                                // Walks the pages of the layout print package. A page linked to
                                // exactly this one layout takes the layout's name and updates both
                                // its title-block sheet number and its viewport labels. A page
                                // linked to several layouts keeps its own name and only relabels
                                // viewports of this layout.
                                Design printDesign = Project.Instance.GetLayoutPrintPackage();
                                if (printDesign != null)
                                {
                                    foreach (int designerDataID in printDesign.DesignerDataIDs)
                                    {
                                        if (Project.Instance.GetDrawingData(designerDataID) is PrintDesignerData pd)
                                        {
                                            // Example: renaming layout 7 renames a page whose
                                            // LinkedLayoutIDs is [7]. A page with [7, 9] goes to
                                            // the else branch instead and keeps its name.
                                            if (pd.LinkedLayoutIDs != null && pd.LinkedLayoutIDs.Count() == 1 && pd.LinkedLayoutIDs[0] == d.ID)
                                            {
                                                pd.Name = d.Name;
                                                // The redraw is deferred through
                                                // refreshActiveDesigner until every linked page has
                                                // been updated.
                                                if (Project.Instance.ActiveDesigner != null && Project.Instance.ActiveDesigner.DesignerID == pd.ID)
                                                {
                                                    refreshActiveDesigner = true;
                                                }

                                                if (pd.PageItems != null)
                                                {
                                                    foreach (BasePageItem basePageItem in pd.PageItems.ItemList)
                                                    {
                                                        if (basePageItem is TitleBlockPageItem titleblockPageItem)
                                                        {
                                                            if (titleblockPageItem.sheetNumber == oldName)
                                                            {
                                                                titleblockPageItem.sheetNumber = d.Name;
                                                            }
                                                        }
                                                        else if (basePageItem is LayoutDrawingPageItem layoutDrawingPageItem)
                                                        {
                                                            if (layoutDrawingPageItem.DrawingID == d.ID && layoutDrawingPageItem.Label == oldName)
                                                            {
                                                                layoutDrawingPageItem.Label = d.Name;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (pd.LinkedLayoutIDs != null && pd.LinkedLayoutIDs.Contains(d.ID))
                                            {
                                                if (Project.Instance.ActiveDesigner != null && Project.Instance.ActiveDesigner.DesignerID == pd.ID)
                                                {
                                                    refreshActiveDesigner = true;
                                                }
                                                if (pd.PageItems != null)
                                                {
                                                    foreach (BasePageItem basePageItem in pd.PageItems.ItemList)
                                                    {
                                                        if (basePageItem is LayoutDrawingPageItem layoutDrawingPageItem)
                                                        {
                                                            if (layoutDrawingPageItem.DrawingID == d.ID && layoutDrawingPageItem.Label == oldName)
                                                            {
                                                                layoutDrawingPageItem.Label = d.Name;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For a non-layout designer, only its own title-block sheet
                                // numbers follow the rename. A designer that is not a print page,
                                // or has no PageItems, just keeps the new Name.
                                PrintDesignerData pd = d as PrintDesignerData;
                                if (pd != null && pd.PageItems != null)
                                {
                                    if (Project.Instance.ActiveDesigner != null && Project.Instance.ActiveDesigner.DesignerID == pd.ID)
                                    {
                                        refreshActiveDesigner = true;
                                    }
                                    foreach (BasePageItem basePageItem in pd.PageItems.ItemList)
                                    {
                                        if (basePageItem is TitleBlockPageItem TitleBlockPageItem)
                                        {
                                            if (TitleBlockPageItem.sheetNumber == oldName)
                                            {
                                                TitleBlockPageItem.sheetNumber = d.Name;
                                            }
                                        }
                                    }
                                }
                            }
                            // Names feed the risers and the product-group lookup, so both are
                            // flagged for regeneration. The project is then marked dirty, and the
                            // tree and design manager are rebuilt to show the new name.
                            if (Project.Instance.RiserManager != null)
                            {
                                Project.Instance.RiserManager.regenerationRequired = true;
                            }
                            Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                            mainForm.isDirty = true;
                            UpdateProjectExplorer();
                            UpdateDesignManager(0, true);
                            if (mainForm.ActiveDesigner != null && mainForm.ActiveDesigner.AuditCorrectPanel != null)
                            {
                                mainForm.ActiveDesigner.AuditCorrectPanel.RefreshCorrections();
                            }
                            mainForm.RefreshTabsText();
                            mainForm.UI_AddLogEntry("", "ProjExploreDesignRename", "");
                            // Risers are regenerated immediately only when an unlocked print page
                            // was renamed and the project autogenerates risers. In every other
                            // case the regenerationRequired flag set above defers the work.
                            if (riserPageNameChanged && Project.Instance.Properties != null && Project.Instance.RiserManager != null && Project.Instance.Properties.AutogenerateRisers)
                            {
                                Project.Instance.RiserManager.GenerateAllRisers();
                            }
                            // This reads Project.Instance.ActiveDesigner, the same object whose
                            // DesignerID was compared when the flag was set.
                            if (refreshActiveDesigner)
                            {
                                Project.Instance.ActiveDesigner.RefreshDesigner();
                            }
                        }
                        else
                        {
                            // Too-short path: the name is reverted and cancel is set, so e.Cancel
                            // is raised at the end of the method.
                            e.NewText = d.Name;
                            e.Cell.Text = d.Name;
                            cancel = true;
                            mainForm.ActiveDesigner.UI.ShowMessageBox("Invalid Name - Too Short", "New layout name must be longer than 2 characters", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
                #endregion BaseDesignerData
                #region Zone
                else if (e.Cell.Tag is Zone)
                {
                    // A zone rename needs entities for the zone's drawing and a name that is not
                    // blank after trimming; for example "   " cancels. The untrimmed text is what
                    // gets stored in Label.
                    Zone z = (Zone)e.Cell.Tag;

                    if (Project.Instance.GetDrawingEntities(z.DrawingID) != null && e.NewText.Trim() != "")
                    {
                        z.Label = e.NewText;
                        // The zone's label entity, when it has one, mirrors the new label. It is
                        // redrawn only if the active designer shows the zone's drawing.
                        if (z.LabelText != null)
                        {
                            z.LabelText.Content = z.Label;
                            if (mainForm.ActiveDesigner.DesignerID == z.DrawingID)
                            {
                                mainForm.ActiveDesigner.RefreshDesigner(null, new Entity[] { z.LabelText }, null);
                            }
                        }
                        if (mainForm.ActiveDesigner.DesignerID == z.DrawingID)
                        {
                            // Product labels that follow zone names are resynced for the active
                            // drawing. The added, modified and removed entity sets that come back
                            // are passed straight to the redraw.
                            IXRARIX.BaseDesigner.EntityManager.EntityChanges changedLabels = Project.Instance.ZoneManager.SyncZonesProductLabels(mainForm.ActiveDesigner.DesignerID);
                            mainForm.ActiveDesigner.RefreshDesigner(changedLabels.Added, changedLabels.Modified, changedLabels.Removed);
                        }
                        if (Project.Instance.RiserManager != null)
                        {
                            Project.Instance.RiserManager.regenerationRequired = true;
                        }
                        UpdateDesignManager(0, true);
                        mainForm.UI_AddLogEntry("", "ProjExplorerZoneRename", "");
                        mainForm.isDirty = true;
                    }
                    else
                    {
                        cancel = true;
                    }
                }
                #endregion Zone
                #region Rooms (layouts)
                else if (e.Cell.Tag is Room)
                {
                    // A room being renamed must sit in the tree as room node, then its parent,
                    // then a node tagged with designer data two levels up. This is the layout's
                    // "Rooms" category layout; any other placement cancels the rename.
                    Room r = (Room)e.Cell.Tag;
                    // Check that the parent node of the renamed room is a layout (not a dimming zone/room set for SOO)
                    if (e.Cell.Parent != null && e.Cell.Parent.Parent != null && e.Cell.Parent.Parent.Parent != null && e.Cell.Parent.Parent.Parent.Tag is BaseDesignerData)
                    {
                        BaseDesignerData layout = (BaseDesignerData)e.Cell.Parent.Parent.Parent.Tag;
                        // An empty name changes nothing in the room and leaves cancel false, so
                        // the edit itself is not cancelled.
                        if (!String.IsNullOrEmpty(e.NewText))
                        {
                            r.Label = e.NewText;
                            // needed to restore cursor to the right place on project explorer when designer updates designermanager
                            int offset = advTree1.AutoScrollPosition.Y;
                            // Update room label text in the designer if necessary
                            if (mainForm.ActiveDesigner.DesignerID == layout.ID)
                            {
                                mainForm.ActiveDesigner.RefreshDesigner(null, new Entity[1] { r }, null);
                            }
                            if (Project.Instance.RiserManager != null)
                            {
                                Project.Instance.RiserManager.regenerationRequired = true;
                            }
                            UpdateDesignManager(0, true);
                            mainForm.UI_AddLogEntry("", "ProjExplorerRoomRename", "");
                            mainForm.isDirty = true;
                            // Puts the scroll position back if the design-manager refresh moved
                            // it.
                            if (offset != advTree1.AutoScrollPosition.Y)
                            {
                                advTree1.AutoScrollPosition = new Point(0, offset);
                            }
                        }
                    }
                    else
                    {
                        cancel = true;
                    }
                }
                #endregion Rooms (layouts)
                // don't rename, revert back to original name, cancel renaming
                if (cancel)
                {
                    // Setting e.Cancel makes the tree discard the edit. This covers locked pages,
                    // too-short names, blank or drawing-less zones, and rooms outside a layout.
                    e.Cancel = true;
                }
                return;
            }
            catch (Exception)
            {
                // An exception ends the handler here, with e.Cancel unchanged and any data updates
                // already made left in place.
                return;
            }
            finally
            {
                advTree1.AfterCellEditComplete += AdvTree1_AfterCellEditComplete;
            }
        }

        #endregion AdvTree event handling
        #region Constructor and helper methods

        /// <summary>
        /// Rebuilds the tree for the current mainForm, then creates a TemplateController on each
        /// call made while activated is false.
        /// </summary>
        public void UpdateProjectExplorer()
        {
            UpdateProjectExplorer(mainForm);

            if (!activated)
            {
                templates = new VisualControls.Dialogs.TemplateController(mainForm);
                activated = false;
            }
        }

        public void RefreshIconSet()
        {
            ProjectImg = null;
            SetImages();
        }

        /// <summary>
        /// The filter is cleared first because the rebuild saves and restores expansion state only
        /// when the filter text is empty.
        /// </summary>
        public void OpenProjectExplorer(frmMain main)
        {
            txtFilter2.Text = string.Empty;
            UpdateProjectExplorer(main);
        }

        public void UpdateProjectExplorer(frmMain main)
        {
            // isUpdating stays true for the whole rebuild, which stops AddDesignerNode from
            // recording lastNode. It is cleared near the end, after every node has been added.
            isUpdating = true;
            mainForm = main;
            SetImages();
            ApplyUserSettings(main.settings);
            // Buttons that act on a selected node start disabled for the new tree.
            btnNewWindow.Enabled = false;
            // this feature was lacking in testing - disable newly-published copy button
            btnCopy.Visible = tglFeatureCopy;
            btnCopy.Enabled = false;
            btnDelete.Enabled = false;
            btnRename.Enabled = false;
            advTree1.NodeHorizontalSpacing = 0;
            advTree1.CellHorizontalSpacing = 0;
            advTree1.AllowDrop = true;
            advTree1.DragDropEnabled = true;
            advTree1.TabStop = false;
            pnlFilter.Visible = true;
            advTree1.BeginUpdate();

            // Expansion is remembered by node Text, for the top two levels only. Because every
            // layout has a "Rooms" child, expanding "Rooms" under one layout re-expands "Rooms"
            // under every restored layout, and a node whose text changed loses its state.
            List<string> expandedHandles = new List<string>();

            // The vertical scroll offset is saved here and applied again after the rebuild.
            var offset = advTree1.AutoScrollPosition.Y;
            if (String.IsNullOrEmpty(txtFilter2.Text))
            {
                foreach (Node parentNode in advTree1.Nodes)
                {
                    if (parentNode.Expanded)
                    {
                        expandedHandles.Add(parentNode.Text);
                        foreach (Node childNode in parentNode.Nodes)
                        {
                            if (childNode.Expanded)
                            {
                                expandedHandles.Add(childNode.Text);
                            }
                        }
                    }
                }
            }

            advTree1.DisposeAndClear();

            // The conflicts node appears only when the client reports more than zero conflicts. A
            // null client makes the comparison false through the null-conditional access.
            if (mainForm.nIAClient?.ConflictCount > 0)
            {
                Node conflictNode = new DevComponents.AdvTree.Node("Sync Conflicts");
                conflictNode.Image = ConflictsIcon;
                conflictNode.Tag = "conflicts";
                conflictNode.DataKey = -1;
                conflictNode.Editable = false;
                conflictNode.DragDropEnabled = false;
                advTree1.Nodes.Add(conflictNode);
            }

            // The fixed entries share one pattern: DataKey -1, not editable, not draggable. Their
            // Tag is either a project object or a string marker.
            Node ScheduleNode = new DevComponents.AdvTree.Node("Schedule");
            ScheduleNode.Image = ScheduleImg;
            ScheduleNode.Tag = Project.Instance.ProductSchedule;
            ScheduleNode.DataKey = -1;
            ScheduleNode.Editable = false;
            ScheduleNode.DragDropEnabled = false;
            advTree1.Nodes.Add(ScheduleNode);
            Node SOOTable = new DevComponents.AdvTree.Node("SOO Table");
            SOOTable.Image = SOO;
            SOOTable.Tag = Project.Instance.SOO2Manager;
            SOOTable.DataKey = -1;
            SOOTable.Editable = false;
            SOOTable.DragDropEnabled = false;
            advTree1.Nodes.Add(SOOTable);
            Node SOOAssignment = new DevComponents.AdvTree.Node("SOO Assignment");
            SOOAssignment.Image = RoomAssign;
            SOOAssignment.Tag = "SOO Assignment";
            SOOAssignment.DataKey = -1;
            SOOAssignment.Editable = false;
            SOOAssignment.DragDropEnabled = false;
            advTree1.Nodes.Add(SOOAssignment);
            Node Keynotes = new DevComponents.AdvTree.Node("Keynotes");
            Keynotes.Image = keyNotes;
            Keynotes.Tag = "Keynotes";
            Keynotes.DataKey = -1;
            Keynotes.Editable = false;
            Keynotes.DragDropEnabled = false;
            advTree1.Nodes.Add(Keynotes);
            Node ProjectNotes = new DevComponents.AdvTree.Node("Project Notes");
            ProjectNotes.Image = projectNotes;
            ProjectNotes.Tag = "ProjectNotes";
            ProjectNotes.DataKey = -1;
            ProjectNotes.Editable = false;
            ProjectNotes.DragDropEnabled = false;
            advTree1.Nodes.Add(ProjectNotes);
            // Each layout node is keyed by the layout ID and gets five category children built by
            // createDMNode, each tagged with a category string and that ID.
            List<BaseDesignerData> layouts = Project.Instance.GetLayoutDesignerData();
            foreach (BaseDesignerData layout in layouts)
            {
                Node singledesign = new DevComponents.AdvTree.Node(layout.Name);
                singledesign.Image = Design;
                singledesign.Tag = layout;
                singledesign.DataKey = layout.ID;
                singledesign.Nodes.Add(createDMNode("Controls", null, "controls", layout.ID));
                singledesign.Nodes.Add(createDMNode("Luminaires", null, "luminaires", layout.ID));
                singledesign.Nodes.Add(createDMNode("Rooms", null, "rooms", layout.ID));
                singledesign.Nodes.Add(createDMNode("Zones", null, "zones", layout.ID));
                singledesign.Nodes.Add(createDMNode("Phases", null, "phases", layout.ID));
                singledesign.DragDropEnabled = true;

                // don't autoexpand if the list is big
                if (layouts.Count < 3)
                {
                    // With one or two layouts each starts expanded; with three or more they start
                    // collapsed unless the saved state below expands them.
                    singledesign.Expand();
                }

                advTree1.Nodes.Add(singledesign);
            }

            //add print pages
            Node pagesHeader = new Node("Pages");
            pagesHeader.DragDropEnabled = false;
            pagesHeader.Editable = false;
            advTree1.Nodes.Add(pagesHeader);

            pagesHeader.Image = PrintPage;

            // Print packets are the Designs flagged isPrintPacket. The Replace writes "Print
            // Pages" into the Design's own Title, not only into the node text.
            foreach (Design space in Project.Instance.Designs.Where(x => x.isPrintPacket))
            {
                space.Title = space.Title.Replace("Print Packet", "Print Pages");
                Node singlePrintPacket = new Node(space.Title);
                singlePrintPacket.DragDropEnabled = false;
                singlePrintPacket.Tag = space;
                singlePrintPacket.DataKey = space.DesignID;
                singlePrintPacket.Editable = false;

                // The packet's extra button is chosen from its title, ignoring case. A title
                // containing "supplemental" gets the generate button, otherwise one containing
                // "riser" gets riser settings, otherwise one starting with "design" gets the
                // automate button. So "Supplemental Riser Pages" takes the first branch.
                // btnGenerateSupplemental and btnRiserSettings are single instances whose Tag ends
                // up on the last matching packet.
                if (space.Title.ToLower().Contains("supplemental"))
                {
                    Cell btnCell = new DevComponents.AdvTree.Cell();
                    btnCell.Editable = false;
                    btnCell.HostedItem = btnGenerateSupplemental;
                    btnGenerateSupplemental.Tag = singlePrintPacket;
                    singlePrintPacket.Cells.Add(btnCell);
                }
                else if (space.Title.ToLower().Contains("riser"))
                {
                    Cell btnCell = new DevComponents.AdvTree.Cell();
                    btnCell.Editable = false;
                    btnCell.HostedItem = btnRiserSettings;

                    btnRiserSettings.Tag = singlePrintPacket;
                    singlePrintPacket.Cells.Add(btnCell);
                }
                else if (space.Title.ToLower().StartsWith("design"))
                {
                    // The layout pages' packet offers to make a page for each layout from a page
                    // with a viewport.
                    AddAutomateLayoutBtn(singlePrintPacket);
                }
                // Page IDs with no drawing data are skipped, so no node is made for them.
                foreach (int DesignerID in space.DesignerDataIDs)
                {
                    BaseDesignerData printPage = Project.Instance.GetDrawingData(DesignerID);
                    if (printPage != null)
                    {
                        Node singleprintDesign = AddDesignerNode(printPage, space);
                        singlePrintPacket.Nodes.Add(singleprintDesign);
                    }
                }
                pagesHeader.Nodes.Add(singlePrintPacket);
            }
            // The Pages header and all its packets are expanded on every rebuild, whatever the
            // saved state.
            pagesHeader.ExpandAll();

            // This has to be before updating the active designer's caption
            if (isRefreshing)
            {
                // Captions of open designer forms are refreshed only on rebuilds after the first,
                // since isRefreshing becomes true just below.
                foreach (Form form in Application.OpenForms)
                {
                    if (form is BaseDesigner)
                    {
                        ((BaseDesigner)form).UpdateCaption();
                    }
                }
            }
            isRefreshing = true;
            isUpdating = false;
            // Restores the saved expansion by matching node text, again only with an empty filter,
            // which mirrors the capture step.
            if (String.IsNullOrEmpty(txtFilter2.Text))
            {
                foreach (Node parentNode in advTree1.Nodes)
                {
                    if (expandedHandles.Contains(parentNode.Text))
                    {
                        parentNode.Expand();
                        foreach (Node childNode in parentNode.Nodes)
                        {
                            if (expandedHandles.Contains(childNode.Text))
                            {
                                childNode.Expand();
                            }
                        }
                    }
                }
            }

            // Applies the scroll offset saved before the tree was cleared.
            advTree1.AutoScrollPosition = new Point(0, offset);

            advTree1.EndUpdate();

            this.UseWaitCursor = false;
            this.Cursor = this.DefaultCursor;
        }

        /// <summary>
        /// The automate button starts disabled with no Tag. AutomateLayouts_MouseEnter enables it
        /// and sets its Tag to a template page on hover, and the click handler reads that state.
        /// </summary>
        private ButtonItem AddAutomateLayoutBtn(Node node)
        {
            var btnUseATemplateItem = new ButtonItem();
            btnUseATemplateItem.Image = AutoLayouts;
            btnUseATemplateItem.Tooltip = "Create page with viewport to automate layout page creation";
            btnUseATemplateItem.Enabled = false;
            btnUseATemplateItem.Tag = null;
            btnUseATemplateItem.Click += btnUseAtTemplateForDwgPages_Click;

            var btnCell = new DevComponents.AdvTree.Cell();
            btnCell.Editable = false;
            btnCell.HostedItem = btnUseATemplateItem;
            node.Cells.Add(btnCell);
            btnUseATemplateItem.MouseEnter += AutomateLayouts_MouseEnter;
            return btnUseATemplateItem;
        }

        /// <summary>
        /// Starts from every layout ID and removes each one that a LayoutDrawingPageItem on any
        /// print page points at; the result is true when none remain. For example, layouts [3, 5]
        /// with one viewport of 3 leave [5], so the result is false. No layouts at all gives true.
        /// </summary>
        private bool AllLayoutsHaveViewports()
        {
            var ids = IXRARIX.Project.Project.Instance.GetLayoutDesignerData().Select(x => x.ID).ToList();
            foreach (var designData in IXRARIX.Project.Project.Instance.GetPrintDesignerData())
            {
                var prDesignData = designData as PrintDesignerData;
                if (prDesignData == null)
                    continue;
                foreach (var item in prDesignData.PageItems.ItemList)
                {
                    var layoutItem = item as LayoutDrawingPageItem;
                    if (layoutItem != null)
                        ids.Remove(layoutItem.DrawingID);
                }
            }

            if (ids.Count == 0)
                return true;

            return false;
        }

        /// <summary>
        /// On hover, when there is more than one layout, the first print page whose items contain a
        /// viewport becomes the template: the tooltip names it, the button is enabled and its Tag
        /// holds that page. In any other case, including a single layout, the button is reset to
        /// disabled with its default tooltip.
        /// </summary>
        private void AutomateLayouts_MouseEnter(object sender, EventArgs e)
        {
            ButtonItem btn = sender as ButtonItem;
            if (btn != null)
            {
                if (Project.Instance.GetLayoutDesignerData().Count > 1)
                {
                    foreach (var designerData in Project.Instance.GetPrintDesignerData())
                    {
                        var pageDesignerData = designerData as PrintDesignerData;
                        if (pageDesignerData != null && pageDesignerData.PageItems != null)
                        {
                            if (pageDesignerData.PageItems.HasViewport())
                            {
                                btn.Tooltip = "Automate layout page creation based on " + pageDesignerData.Name;
                                btn.Enabled = true;
                                btn.Tag = pageDesignerData;
                                return;
                            }
                        }
                    }
                }
                btn.Tooltip = "Create page with viewport to automate layout page creation";
                btn.Enabled = false;
            }
        }

        /// <summary>
        /// Selects the node that GetNodeByID returns for the given ID.
        /// </summary>
        private void UpdateSelections(int nodeID)
        {
            advTree1.SelectedNode = GetNodeByID(nodeID);
        }

        /// <summary>
        /// The Replace rewrites the designer's stored Name, so "Print Page 3" becomes "Page 3" in
        /// the project data. Pages locked by the riser wizard get a lock icon and tooltip and
        /// cannot be edited or dragged. The node is recorded in lastNode only when it is created
        /// outside a full rebuild.
        /// </summary>
        private Node AddDesignerNode(BaseDesignerData designer, IXRARIX.Project.Design space)
        {
            designer.Name = designer.Name.Replace("Print Page", "Page");
            Node node = new Node(designer.Name);

            node.Editable = true;

            var page = designer as PrintDesignerData;

            if (page != null && page.UnlockedPage == false)
            {
                node.ImageAlignment = eCellPartAlignment.NearCenter;
                node.Image = LockedRiserPage;
                node.Tooltip = "This page is controlled by the auto-riser wizard";
                node.Editable = false;
                node.DragDropEnabled = false;
            }
            node.Tag = designer;
            node.DataKey = designer.ID;
            if (isUpdating == false)
            {
                lastNode = node;
            }
            return node;
        }
        #endregion Constructor and helper methods
    }
}
