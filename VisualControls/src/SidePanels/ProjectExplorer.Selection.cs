/*
 * Supports the project explorer side panel. It builds new landscape print pages with unique names
 * and reports how many details were generated. It collects .dwg files from a folder tree and
 * applies a multi-node tree selection as a designer filter. It also handles the filter text box,
 * tracks Shift/Ctrl presses and finds tree nodes by tag or by identity. CreateNewPage adds each
 * name it picks to the caller's set, so repeated calls that share the set get distinct names.
 */
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.ControlsDesigner;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Common;
using IXRARIX.SharedData;

namespace VisualControls.SidePanels
{
    public partial class ProjectExplorer : UserControl
    {
        /// <summary>
        /// Builds and registers one print page and returns it. Through maxX/maxY it also returns
        /// where the title block sits, or -1 for both when the page has no title block.
        /// </summary>
        private PrintDesignerData CreateNewPage(
            IXRARIX.Project.Design printPacket,
            HashSet<string> usedNames,
            double pgWidth, double pgHeight, double pgMargin, double pgDPI,
            out double maxX, out double maxY)
        {
            // --- create unique name ---
            string name;
            int idx = 1;
            // Tries "Cad Details 1", then 2, and so on. If 1 and 2 are already in usedNames, idx
            // goes 1, 2, 3 and the name is "Cad Details 3".
            do
            {
                name = $"Cad Details {idx++}";
            }
            while (usedNames.Contains(name));

            // Adding the name here stops later calls that share the same set from picking it
            // again.
            usedNames.Add(name);

            // --- create new PDD ---
            var newPDD = new PrintDesignerData(-1, Guid.NewGuid(), name, true);

            // Layout
            newPDD.PrintController.Settings.LandScape = true;
            // Note: Width <- Height, Height <- Width
            newPDD.PrintController.Settings.PageHeight = (int)Math.Ceiling(pgWidth);
            // Both sizes are rounded up. For example, pgWidth 1100.2 and pgHeight 850 give
            // PageHeight 1101 and PageWidth 850.
            newPDD.PrintController.Settings.PageWidth = (int)Math.Ceiling(pgHeight);

            // The margin is multiplied by the DPI and rounded up. For example, 0.3 at 96 DPI is
            // 28.8, which becomes 29, and that value is used for all four margins.
            int marginPx = (int)Math.Ceiling(pgMargin * pgDPI);
            newPDD.PrintController.Settings.MarginTop = marginPx;
            newPDD.PrintController.Settings.MarginBottom = marginPx;
            newPDD.PrintController.Settings.MarginLeft = marginPx;
            newPDD.PrintController.Settings.MarginRight = marginPx;

            // The page is registered with the project before its default page items are created
            // and searched.
            Project.Instance.RegisterNewDesignerData(printPacket, newPDD, true);
            newPDD.PageItems.CreateDefaultPageItems();

            // Only the first title block is used if there are several.
            var newTitleBlock = newPDD.PageItems.ItemList
                .OfType<TitleBlockPageItem>()
                .FirstOrDefault();

            // -1 tells the caller that no title block was found.
            maxX = -1;
            maxY = -1;
            if (newTitleBlock != null)
            {
                // maxX is the title block's right edge minus 8 and maxY is its top. For example, X
                // 500 and Width 300 give maxX 792.
                maxX = newTitleBlock.X + newTitleBlock.Width - 8;
                maxY = newTitleBlock.Y;

                newTitleBlock.sheetNumber = name;
                newTitleBlock.drawingType = "Details";
                newTitleBlock.referencedDWG = "";
            }

            return newPDD;
        }

        /// <summary>
        /// Ends a generation run. It clears the busy state, sets the status text and cancels older
        /// notifications before showing a warning or an information bar. It then refreshes the
        /// explorer and the design manager. The succeeded value is shown as passed in and is not
        /// derived from total and failed.
        /// </summary>
        private void ShowResult(int succeeded, int total, int failed, string type)
        {
            mainForm.ActiveDesigner.UI.ShowUIBusy(false, false);
            mainForm.ActiveDesigner.UI.RaiseUpdateUIStatus1($"{type} Details Generated");
            mainForm.ActiveDesigner.UI.CancelNotifications();
            // For example, succeeded 8, total 10, failed 2 and type "Wall" give "Generated 8 out
            // of 10 Wall Details. Some files failed."
            if (failed > 0)
            {
                mainForm.ActiveDesigner.UI.ShowNotificationBar(
                    $"Generated {succeeded} out of {total} {type} Details. Some files failed.",
                    AppUIController.NotificationType.Warning,
                    7000,
                    true);
            }
            else
            {
                mainForm.ActiveDesigner.UI.ShowNotificationBar(
                    $"Generated {succeeded} {type} Details.",
                    AppUIController.NotificationType.Information,
                    7000,
                    true);
            }
            UpdateProjectExplorer();
            UpdateDesignManager(0, true);
        }

        /// <summary>
        /// Walks depth first, listing a folder's files before its subfolders. A folder that does
        /// not exist adds nothing. Each of the two steps has its own catch, so a folder whose files
        /// cannot be listed still has its subfolders searched.
        /// </summary>
        private void FindDetails(string folderPath, ref Dictionary<string, string> detailPaths)
        {
            if (Directory.Exists(folderPath))
            {
                try
                {
                    // add details in this folder
                    string[] filePaths = Directory.GetFiles(folderPath);
                    foreach (string filePath in filePaths)
                    {
                        // EndsWith here is case-sensitive, so a file ending in ".DWG" is not
                        // picked up.
                        if (!string.IsNullOrWhiteSpace(filePath) && filePath.EndsWith(".dwg") && filePath.Length > 4)
                        {
                            string fileName = Path.GetFileNameWithoutExtension(filePath).ToLowerInvariant();
                            // Keys are lower-cased names without the extension, and the first path
                            // found wins. For example, a\Detail1.dwg and a\b\detail1.dwg both map
                            // to "detail1", and only a\Detail1.dwg is kept.
                            if (!detailPaths.ContainsKey(fileName))
                            {
                                detailPaths.Add(fileName, filePath);
                            }
                        }
                    }

                }
                catch
                { }

                try
                {
                    // recursive call to subfolders
                    string[] subFolders = Directory.GetDirectories(folderPath);
                    foreach (string subFolder in subFolders)
                    {
                        if (!string.IsNullOrWhiteSpace(subFolder))
                        {
                            FindDetails(subFolder, ref detailPaths);
                        }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Only a selection of more than one node triggers a filter, and a single selection does
        /// nothing here. The handler is detached while it runs, so selection changes made inside it
        /// do not call it again.
        /// </summary>
        private void advTree1_SelectionChanged(object sender, EventArgs e)
        {
            // clear any existing handler
            advTree1.SelectionChanged -= new EventHandler(advTree1_SelectionChanged);
            isUpdating = false;

            if (advTree1.SelectedNode != null && advTree1.SelectedNodes.Count > 1)
            {
                var nodeTagList = new List<object>();
                foreach (Node node in advTree1.SelectedNodes)
                {
                    // Nodes without a tag are left out, so the filter list can be shorter than the
                    // selection.
                    if (node.Tag != null)
                    {
                        nodeTagList.Add(node.Tag);
                    }
                }
                mainForm.ActiveDesigner.ApplyObjectFilter(nodeTagList);
            }

            // restore handler
            advTree1.SelectionChanged += new EventHandler(advTree1_SelectionChanged);
        }

        /// <summary>
        /// Non-empty text shows the clear button and, if nodes were skipped before, rebuilds the
        /// design manager and clears that flag first. Empty text hides the button, clears the
        /// filter and forgets the stored collapse state. ApplyFilter runs in both cases.
        /// </summary>
        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFilter2.Text))
            {
                btnFilter2.Visible = true;
                if (NodesSkipped)
                {
                    UpdateDesignManager(0, false);
                    NodesSkipped = false;
                }
            }
            else
            {
                btnFilter2.Visible = false;
                ClearFilter();
                wereCollapsed = null;
            }
            ApplyFilter();
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            if (mainForm.ActiveDesigner != null)
            {
                // Logging happens before the text is emptied, so the entry records the filter that
                // was cleared.
                mainForm.ActiveDesigner.UI.AddLogEntry("FilterCleared", "", txtFilter2.Text);
                mainForm.ActiveDesigner.UI.AppCenterAddLogEntry("FilterCleared", "Project Explorer");
            }
            txtFilter2.Text = string.Empty;
        }

        /// <summary>
        /// Reacts to escape key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFilter2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // SuppressKeyPress keeps the Escape key from also raising a KeyPress event on the
                // text box.
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtFilter2.Text = string.Empty;
                // Focus moves back to the tree after the filter is cleared.
                advTree1.Select();
            }
        }

        private void advTree1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey)
            {
                // The flag stays set until a Shift or Ctrl key-up arrives in advTree1_KeyUp.
                ShiftOrCtrlPressed = true;
            }
        }

        private void advTree1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey)
            {
                ShiftOrCtrlPressed = false;
            }
        }

        /// <summary>
        /// Determines the active designer
        /// and highlights the associated Project Explorer node
        /// </summary>
        public void SelectActiveDesignerNode()
        {
            // Clearing the selection first means nothing stays selected when there is no active
            // designer or no matching node.
            advTree1.SelectedNode = null;
            if (mainForm.ActiveDesigner == null)
            {
                return;
            }

            // The designer data found here is matched against node tags by reference.
            BaseDesignerData designer = Project.Instance.GetDrawingData(mainForm.ActiveDesigner.DesignerID);
            if (designer == null)
            {
                return;
            }

            Node node = null;
            // Root nodes are searched in order, and the first depth-first match wins.
            foreach (var item in advTree1.Nodes)
            {
                node = FindNodeWalk(item as Node, designer);
                if (node != null)
                {
                    break;
                }
            }

            if (node != null)
            {
                advTree1.SelectedNode = node;
                NavigateFilter(node);
            }
        }

        /// <summary>
        /// Finds a node in a tree based on its tag object
        /// </summary>
        /// <param name="node">current node</param>
        /// <param name="tag">tag to search for</param>
        /// <returns>the found node or null</returns>
        public Node FindNodeWalk(Node node, object tag)
        {
            // Searches in pre-order. Because both operands are typed object, == compares
            // references. A child that is not a Node becomes null through as, and the search skips
            // it.
            if (node == null)
            {
                return null;
            }
            if (node.Tag == tag)
            {
                return node;
            }

            foreach (var item in node.Nodes)
            {
                Node result = FindNodeWalk(item as Node, tag);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Reports whether this exact node instance is anywhere in advTree1. A null target returns
        /// false.
        /// </summary>
        public bool HasNode(Node target)
        {
            if (target == null)
            {
                return false;
            }

            foreach (var item in this.advTree1.Nodes)
            {
                if (HasNodeWalk(item as Node, target))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same pre-order walk as FindNodeWalk, but compares nodes instead of tags.
        /// </summary>
        private bool HasNodeWalk(Node node, Node target)
        {
            if (node == null)
            {
                return false;
            }
            if (node == target)
            {
                return true;
            }

            foreach (var item in node.Nodes)
            {
                if (HasNodeWalk(item as Node, target))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose. The base class
            // still runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
