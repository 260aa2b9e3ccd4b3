using VisualControls.Class;

namespace VisualControls.BackStage
{
    #region References
    using DevComponents.AdvTree;
    using DevComponents.DotNetBar;
    using DevComponents.DotNetBar.Controls;
    using IXRARIX.BaseDesigner;
    using IXRARIX.BaseDesigner.DesignerClasses;
    using IXRARIX.BaseDesigner.Project;
    using IXRARIX.Common.WindowsControls;
    using IXRARIX.PrintPageDesigner;
    using IXRARIX.Project;
    using IXRARIX.SharedData;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using ButtonItem = DevComponents.DotNetBar.ButtonItem;
    using Path = System.IO.Path;
    #endregion

    /// <summary>
    /// Backstage export page: keeps a checkbox tree of designs and print pages and writes each
    /// checked one as a DWG file into a chosen folder.
    /// </summary>
    public class BackStageExport
    {
        #region Private Variables
        private frmMain mainForm;
        /// <summary>
        /// Guards the CheckedChanged handler against reentry, since that handler and FillExportTree
        /// set other checkboxes and would otherwise trigger it again.
        /// </summary>
        private bool EnableCheckChanged = true;
        #endregion

#region Construction
        public BackStageExport(frmMain myMainForm)
        {
            this.mainForm = myMainForm;
            this.WireEvents();
        }

        public void WireEvents()
        {
            this.mainForm.btnExportNow.Click  += this.BtnExportNow_Click;
        }

        public void DeWireEvents()
        {
            this.mainForm.btnExportNow.Click  -= this.BtnExportNow_Click;
        }

        /// <summary>
        /// Syncs product files and then rebuilds the tree; the rebuild keeps earlier check states
        /// by node path.
        /// </summary>
        public void UpdateUI()
        {
            Project.Instance.ProductSchedule.SyncProductFilesToProject("*.pdf");

            this.mainForm.btnExportNow.Text = "Export";
           
            this.FillExportTree();
        }
        #endregion

        /// <summary>
        /// The click event that populates the DWG's to the selected directory
        /// </summary>
        /// <param name="sender">The Object Sending the Event</param>
        /// <param name="e">The Event</param>
        private async void BtnExportNow_Click(object sender, EventArgs e)
        {
            // Set a duplicatable task for making sure this is not redone in the middle
            AsyncManager.AsyncTaskToken token = Project.Instance.AsyncManager.RegisterTask("BtnExportNow_Click");
            // A null token means an export with the same task name is already running, so a second
            // click does nothing.
            if (token == null)
                return;

            try
            {
                // ensure we have company name
                if (string.IsNullOrWhiteSpace(Project.Instance.Properties.Title)
                    || string.IsNullOrWhiteSpace(Project.Instance.Properties.CreatedBy))
                {
                    using (IXRARIX.BaseDesigner.DesignerClasses.frmSubmittalRequiredInfo submittalForm = new IXRARIX.BaseDesigner.DesignerClasses.frmSubmittalRequiredInfo())
                    {
                        // Cancelling the required-info dialog ends the export before any folder is
                        // chosen; the finally block still releases the token.
                        if (submittalForm.ShowDialog() != DialogResult.OK)
                            return;
                    }
                }

                using (FolderBrowserDialog fbd = new FolderBrowserDialog())
                {
                    fbd.RootFolder = Environment.SpecialFolder.Desktop;
                    DialogResult result = fbd.ShowDialog();

                    int layoutCount = 0;

                    List<string> failed = new List<string>();


                    // Cancel or an empty path skips the export, but the log entry below is still
                    // written.
                    if (result == DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                    {
                        var designer = this.mainForm.ActiveDesigner;

                        this.mainForm.btnExportNow.Text = "Exporting...";

                        this.mainForm.btnExportNow.Enabled = false;
                        this.mainForm.treeExport.Enabled = false;

                        // Ensure that all data is activated before export (Designers can lose their data while in another designer)
                        foreach (var item in this.GetData())
                        {
                            // Data must be active before export; the data list is fetched again
                            // afterwards because activation may change what GetDrawingData
                            // returns.
                            item.ActivateForExport();
                        }

                        // This was a long function but dramatically sped up exporting because now it doesn't have to look for the layout designer if we're not exporting a layout
                        var orderedData = this.GetData();
                        // Designers are resolved here on the UI thread before the background task
                        // starts. Items whose designer has no ExportController are left out, and
                        // ExportData counts them as failed.
                        var designerCache = new Dictionary<object, BaseDesigner>();
                        foreach (var d in orderedData)
                        {
                            var designer1 = this.GetDesignerForData(d);
                            if (designer1?.ExportController != null)
                            {
                                designerCache[d] = designer1;
                            }
                        }

                        // The export runs off the UI thread. The ref counters are assigned inside
                        // the lambda and are read only after the await.
                        await Task.Run(() =>
                        {
                            this.ExportData(fbd.SelectedPath, ref layoutCount, ref failed, designerCache);
                        });

                        if (failed.Count > 0)
                        {
                            this.mainForm.ActiveDesigner.UI.ShowMessageBox("Export Failed ", "Unable to export all files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }


                        // The toast shows only the successful count; with failures it appears
                        // after the error box.
                        designer.UI.ShowToastNote($"Exported {layoutCount} Pages");
                       
                        this.mainForm.btnExportNow.Enabled = true;
                        this.mainForm.btnExportNow.Text = "Export";
                        this.mainForm.treeExport.Enabled = true;
                      

                    }
                }

                this.mainForm.UI_AddLogEntry("", "ExportCADPrintPages", Project.Instance.ActiveTime.TotalActiveTime.ToString());
               
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace, and in an async void handler
                // the exception reaches the synchronization context.
                throw ex;
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// ExportData exports the CAD pages and files, updating the main form's export button as it goes
        /// </summary>
        /// <param name="selectedPath">Where the CAD will be exported to</param>
        /// <param name="layoutCount">the count of the pages exported</param>
        /// <param name="failed">a list of the failed CAD pages if there are some</param>

        private void ExportData(string selectedPath, ref int layoutCount, ref List<string> failed, Dictionary<object, BaseDesigner> designerCache)
        {
            try
            {
                // The list is fetched again from the current tree state; the tree stays disabled
                // during the export, so it matches the keys in designerCache.
                List<BaseDesignerData> allData = this.GetData();

                foreach (var d in allData)
                {
                    // The 1-based position of the current item counts both successes and failures.
                    // For example, 2 done and 1 failed shows "Exporting 4 of N".
                    int currentCount = failed.Count + (layoutCount + 1);                  
                    // Show what page we're exporting
                    this.mainForm.Invoke(new Action(() => { this.mainForm.btnExportNow.Text = $"Exporting {currentCount} of {allData.Count()}"; }));
                    // Create Full File Path
                    FileInfo dwgPath = new FileInfo(Path.Combine(selectedPath, IXRARIX.Common.FileIO.GetValidFileName(d.Name) + ".dwg"));
                    string path = dwgPath.FullName;
                    // Avoid Duplicate Paths. If there is anything in the directory with the same file name, append it with a number. (Example FileName-001)
                    if (File.Exists(path))
                    {
                        // An existing file is never overwritten; a free duplicate name in the same
                        // folder is used instead.
                        path = Path.Combine(dwgPath.DirectoryName, IXRARIX.Common.FileIO.FindAvailableDuplicateFileName(dwgPath));
                    }

                    // Get corresponding designer and export the file
                    BaseDesigner designer = null;
                    designerCache.TryGetValue(d, out designer);
                    if (designer?.ExportController == null)
                    {
                        failed.Add(d.Name);
                        continue;
                    }
                    else if (!designer.ExportController.ExportCADFile(path, d.EntMgr, designer))
                    {
                        failed.Add(d.Name);
                        continue;
                    }

                    // Successful export
                    layoutCount++;
                }
            }
            catch (Exception ex)
            {
                // An exception ends the whole loop; items that were not reached are counted
                // neither as exported nor as failed.
                this.mainForm.UI.HandleError("Export CAD Error", ex);
            }
        }

        /// <summary>
        /// Returns null for null data. Layouts and symbols share the layout designer, and any other
        /// kind falls back to the active designer.
        /// </summary>
        private BaseDesigner GetDesignerForData(BaseDesignerData data)
        {
            if (data == null)
                return null;

            switch (data.KindOfDesigner)
            {
                case BaseDesignerData.Kind.Layout:
                    return this.mainForm.layoutForm;
                case BaseDesignerData.Kind.PrintPage:
                    // Print designers create controls, so they must be built on the UI thread even
                    // when this is called from a worker.
                    if (this.mainForm.InvokeRequired)
                    {
                        BaseDesigner designer = null;
                        this.mainForm.Invoke(new Action(() => { designer = this.GetOrCreatePrintDesigner(data); }));
                        return designer;
                    }
                    else
                    {
                        return this.GetOrCreatePrintDesigner(data);
                    }
                case BaseDesignerData.Kind.Symbol:
                    return this.mainForm.layoutForm;
                default:
                    return this.mainForm.ActiveDesigner;
            }
        }

        private BaseDesigner GetOrCreatePrintDesigner(BaseDesignerData data)
        {
            // Reuses the open print page designer only when its DesignerID matches; otherwise a
            // new PrintDesigner is built for this data.
            if (this.mainForm.printPageForm?.DesignerID == data.ID)
            {
                // current printpage designer is the right one
                return this.mainForm.printPageForm;
            }
            else
            {
                var printDesigner = new IXRARIX.PrintPageDesigner.PrintDesigner("Page", "", data.ID);
                printDesigner.SetDesignerData(data);
                return printDesigner;
            }
        }

        /// <summary>
        /// Returns a List of BaseDesignerData for all the included pages in the exporter
        /// </summary>

        private List<BaseDesignerData> GetData()
        {
            // IDs that no longer resolve to drawing data are skipped quietly. Order follows the
            // tree walk, which visits a parent before its children.
            List<BaseDesignerData> exportData = new List<BaseDesignerData>();
            foreach (var id in this.GetIncludedDesignIDs())
            {
                var data = Project.Instance.GetDrawingData(id);
                if (data != null)
                    exportData.Add(data);
            }
            return exportData;
        }

        #region Support Methods and Functions


        /// <summary>
        /// Everytime a checkbox is clicked, this function is run to decide which checkboxes
        /// should be checked or not depending on the hierarchy.
        ///    For Example, check a child page and all its parents are checked, 
        ///                 unckeck a parent and all the children are unchecked
        /// </summary>

        private void ExportChkBox_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            // Nested changes made below raise this event again; the flag turns them into no-ops.
            if (!this.EnableCheckChanged) return;
            this.EnableCheckChanged = false;

            var checkboxItem = sender as CheckBoxItem;
            if (checkboxItem != null)
            {
                var node = checkboxItem.Tag as DevComponents.AdvTree.Node;
                if (node != null)
                {
                    // Special Check, Check to see if this node is the select all node
                    // if so check all child nodes in the header node.
                    if (node.Tag as string == "SelectAll")
                    {

                        foreach (Node n in this.mainForm.treeExport.Nodes)
                        {
                            this.SetAllCheckboxes(n, checkboxItem.Checked);
                        }
                    }
                    // If this a regular node, then check all the child nodes and check/uncheck parent nodes as necessary
                    else
                    {
                        // Check/uncheck children of the this checkbox (this is bidirectional)
                        foreach (Node n in node.Nodes)
                        {
                            this.SetAllCheckboxes(n, checkboxItem.Checked);
                        }

                        // If we did check-off this checkbox, we need to uncheck everything
                        if (checkboxItem.Checked == false)
                        {
                            // Uncheck parents
                            this.SetAllCheckboxes(node.Parent, false, false);

                            // Uncheck select all node
                            foreach (Node n in this.mainForm.treeExport.Nodes)
                            {
                                if (n is Node)
                                {
                                    var tag = n.Tag as string;
                                    if (tag != null)
                                    {
                                        var item = n.HostedItem as CheckBoxItem;
                                        if (item != null && tag == "SelectAll")
                                        {
                                            item.Checked = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Otherwise if this checkbox was checked. See if we need to check the parent nodes
                        else
                        {
                            var n = node.Parent;
                            // This flag is never reset inside the loop, so one ancestor with an
                            // unchecked child also stops every ancestor above it.
                            bool allChildrenChecked = true;
                            // Check parents
                            while (n != null)
                            {
                                var item = n.HostedItem as CheckBoxItem;
                                if (item != null)
                                {
                                    if (item.Checked == false)
                                    {
                                        // loop through child nodes and make sure they are ALL checked, if so check the parent
                                        foreach (Node childNode in n.Nodes)
                                        {
                                            if (childNode is Node)
                                            {
                                                var childItem = childNode.HostedItem as CheckBoxItem;
                                                if (childItem != null && childItem.Checked == false)
                                                {
                                                    // If any one of them are unchecked then don't do anything
                                                    allChildrenChecked = false;
                                                    break;
                                                }
                                            }
                                        }

                                        // If all children are checked, check this item and continue through the parents
                                        if (allChildrenChecked == true)
                                        {
                                            item.Checked = true;
                                            n = n.Parent;
                                        }
                                        else
                                        {
                                            // Dont blindly go through parents if one's children arent checked
                                            n = null;
                                        }
                                    }
                                    else
                                    {
                                        // Nothing sense our parent is checked, our higher up parents should be too
                                        n = null;
                                    }
                                }
                                else
                                {
                                    n = null;
                                }
                            }

                            // Check if all children are checked. If they are check the select all BOX
                            allChildrenChecked = true;
                            CheckBoxItem selectAllNodeCheckbox = null;
                            foreach (Node topNode in this.mainForm.treeExport.Nodes)
                            {
                                if (topNode is Node)
                                {
                                    var tag = topNode.Tag as string;
                                    if (tag != null)
                                    {
                                        var item = topNode.HostedItem as CheckBoxItem;
                                        if (item != null)
                                        {
                                            if (tag == "SelectAll")
                                            {
                                                // This is a special node used for the select all, do this after
                                                selectAllNodeCheckbox = item;
                                            }
                                            else if (item.Checked == false)
                                            {                                               
                                                allChildrenChecked = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (allChildrenChecked == true && selectAllNodeCheckbox != null)
                            {
                                selectAllNodeCheckbox.Checked = true;
                            }
                        }
                    }
                }
            }

            // The flag is cleared before any work, and an exception on the way would leave the
            // handler disabled.
            this.EnableCheckChanged = true;
        }


        /// <summary>
        /// Same as the ExportChkBox_CheckedChanged, sets all checkboxes in the node based upon value
        /// </summary>
        /// <param name="node"></param>
        /// <param name="value"></param>
        /// <param name="goingDown"></param>
        private void SetAllCheckboxes(DevComponents.AdvTree.Node node, bool value, bool goingDown = true)
        {
            // A node without a CheckBoxItem is skipped itself, but the recursion still goes
            // through its children or parent.
            if (node != null)
            {
                var item = node.HostedItem as CheckBoxItem;
                if (item != null)
                {
                    item.Checked = value;
                }
                  
                if (goingDown == true)
                {
                    foreach (Node n in node.Nodes)
                    {
                        SetAllCheckboxes(n, value, true);
                    }
                }
                else
                {
                    SetAllCheckboxes(node.Parent, value, false);
                }

            }
        }

        /// <summary>
        /// Returns a List Ids of all the included Pages in our TreeList.
        /// </summary>

        private List<int> GetIncludedDesignIDs()
        {
            List<int> ids = new List<int>();
            foreach (Node n in this.mainForm.treeExport.Nodes)
            {
                this.GetIncludedDesignIDsWalk(n, ref ids);
            }

            return ids;
        }

        #endregion

        #region Walk and Filling Tree
        /// <summary>
        /// This function walks the tree of pages in our exporter and appends to a list of IDS 
        /// only if the design checkbox is checked.
        /// </summary>
        /// <param name="node">The current node</param>
        /// <param name="ids">The list of ids that is being appended</param>
        private void GetIncludedDesignIDsWalk(DevComponents.AdvTree.Node node, ref List<int> ids)
        {
            if (node != null)
            {
                var item = node.HostedItem as CheckBoxItem;
                // Only nodes tagged with an int design ID count; folder and Select All nodes carry
                // string tags.
                if (item != null && item.Checked == true)
                {
                    object val = node.Tag;
                    if (val is int)
                    {
                        int id = (int)val;
                        ids.Add(id);
                    }
                }

                // Look for child design nodes to increment
                foreach (Node n in node.Nodes)
                {
                    GetIncludedDesignIDsWalk(n, ref ids);
                }
            }
        }

        /// <summary>
        /// Adds a checkbox to the node, gives appropriate default value, tags it with its node, and wires the item to the export checkbox checked changed event
        /// </summary>
        private void AddCheckboxToNode(DevComponents.AdvTree.Node node, bool value = true)
        {
            CheckBoxItem chk = new CheckBoxItem();
            chk.Checked = value;
            // The checkbox keeps a reference to its node so the handler can walk the tree from the
            // sender.
            chk.Tag = node;
            node.HostedItem = chk;
            chk.CheckedChanged += this.ExportChkBox_CheckedChanged;
        }

        /// <summary>
        /// Addes two columns to a node to make room for our checkboxes 
        /// </summary>
        /// <param name="node">the node to set the properties on</param>
        private void AddColumnsToNode(DevComponents.AdvTree.Node node)
        {
            node.NodesColumnsHeaderVisible = false;

            node.NodesColumns.Clear();

            // This column is for the checkbox
            DevComponents.AdvTree.ColumnHeader columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            columnHeader2.Name = "columnHeader2";
            columnHeader2.Text = "Column";
            // The 20-pixel fixed column holds the checkbox; the text column stretches to fill the
            // rest of the row.
            columnHeader2.Width.Absolute = 20;
            columnHeader2.StretchToFill = false;
            node.NodesColumns.Add(columnHeader2);

            // This column is for the node text
            DevComponents.AdvTree.ColumnHeader columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            columnHeader1.MinimumWidth = 30;
            columnHeader1.Width.Absolute = 30;
            columnHeader1.Name = "columnHeader1";
            columnHeader1.StretchToFill = true;
            columnHeader1.Text = "Column";
            node.NodesColumns.Add(columnHeader1);

        }

        /// <summary>
        /// This function will fill a dictionary with the tree information. This mostly is a record of wether the checkbox was checked 
        /// or unchecked whenever the exporter window was closed. Ensures that if reopened your checks ststay in the same place
        /// </summary>
        /// <param name="node">The node being filled</param>
        /// <param name="vals">The dictionary of oldvalues being filled</param>
        private void GetOldValsWalk(DevComponents.AdvTree.Node node, ref Dictionary<string, bool> vals)
        {
            if (node != null)
            {
                var chkItem = node.HostedItem as CheckBoxItem;
                if (chkItem != null)
                {
                    // Keys are name paths, not IDs, so two siblings with the same name share one
                    // saved value.
                    string key = this.GetNodeString(node);
                    vals[key] = chkItem.Checked;
                }

                foreach (Node n in node.Nodes)
                {
                    this.GetOldValsWalk(n, ref vals);
                }
            }
        }

        /// <summary>
        /// Walks the tree going from child node to parents while getting the names of theserThis is in order to 
        /// allow correct naming of pages
        /// 
        /// Example: child and parent node being walked: Design 1\Page 1
        /// </summary>
        /// <param name="node">The current node being walked (will be appended with names before recurisvely called)</param>
        /// <returns></returns>
        private string GetNodeString(DevComponents.AdvTree.Node node)
        {
            string str = "";
            if (node != null)
            {
                // Text is read from cell 1 because cell 0 holds the hosted checkbox. Nodes with
                // fewer cells give an empty key.
                if (node.Cells.Count > 1)
                {
                    str = node.Cells[1].Text;
                    if (node.Parent != null)
                    {
                        this.GetNodeStringWalk(node.Parent, ref str);
                    }
                }
            }

            return str;
        }

        private void GetNodeStringWalk(DevComponents.AdvTree.Node node, ref string str)
        {
            if (node != null)
            {
                if (node.Cells.Count > 1)
                {
                    // Parent names are prepended; for example "Page 1" under "Designs" becomes
                    // "Designs\Page 1".
                    str = string.Format("{0}\\{1}", node.Cells[1].Text, str);

                    if (node.Parent != null)
                    {
                        this.GetNodeStringWalk(node.Parent, ref str);
                    }
                }
            }
        }

        /// <summary>
        /// Walks our new exporter tree while restoring the old values. Not this uses the dictionary 
        /// so it happens in O(n)
        /// </summary>
        /// <param name="node">The node being walked</param>
        /// <param name="oldVals">The dictionary holding the old values that were stored when the exporter was closed</param>
        private void RestoreValuesWalk(DevComponents.AdvTree.Node node, ref Dictionary<string, bool> oldVals)
        {
            if (node != null)
            {
                var chkItem = node.HostedItem as CheckBoxItem;
                if (chkItem != null)
                {
                    string key = this.GetNodeString(node);
                    // New nodes with no saved entry keep their default checked state.
                    if (oldVals.ContainsKey(key))
                    {
                        chkItem.Checked = oldVals[key];
                    }
                }

                foreach (Node n in node.Nodes)
                {
                    this.RestoreValuesWalk(n, ref oldVals);
                }
            }
        }

        /// <summary>
        /// Fills the export tree with the project structure, First getting the old values
        /// then resetting all controls and then filling the tree with the correct options
        /// and values
        /// </summary>
        private void FillExportTree()
        {
            ControlHelper.BegingUpdates(this.mainForm.treeExport);
            // Change handling is switched off during the rebuild so that setting default and
            // restored values does not cascade.
            this.EnableCheckChanged = false;

            // Step 1 Get Old Values
            Dictionary<string, bool> oldVals = new Dictionary<string, bool>();
            foreach (Node n in this.mainForm.treeExport.Nodes)
            {
                this.GetOldValsWalk(n, ref oldVals);
            }

            // Step 2 Clear And Dispose All Nodes
            this.mainForm.treeExport.ClearAndDisposeAllNodes();

            // Select All Node
            DevComponents.AdvTree.Node rootSelectAllNode = new DevComponents.AdvTree.Node();

            // We tag with string here so we can inform from here so our checkbox_checked changed event knows this node is special (it can then be informed)
            rootSelectAllNode.Tag = "SelectAll";
            this.AddCheckboxToNode(rootSelectAllNode, true);
            rootSelectAllNode.Cells.Add(new Cell("Select All"));
            // The Select All node gets no columns, so it has only the cell added here.
            this.mainForm.treeExport.Nodes.Add(rootSelectAllNode);

            // The Main Header Node
            var rootNode = new DevComponents.AdvTree.Node();
            rootNode.Tag = "Folder";
            this.AddCheckboxToNode(rootNode, true);
            this.AddColumnsToNode(rootNode);
            rootNode.Cells.Add(new Cell("Designs"));
            this.mainForm.treeExport.Nodes.Add(rootNode);

            // Layouts            
            var currentProject = Project.Instance;

            foreach (var d in currentProject.GetLayoutOrSymbolGroupDesignerData())
            {
                var designNode = new DevComponents.AdvTree.Node();
                designNode.Tag = d.ID;
                this.AddCheckboxToNode(designNode, true);
                this.AddColumnsToNode(designNode);
                designNode.Cells.Add(new Cell(d.Name));
                rootNode.Nodes.Add(designNode);

            }

            rootNode.ExpandAll();

            // Print Packets - Create The Folder Heirarchy
            var printPagesNode = new DevComponents.AdvTree.Node();
            printPagesNode.Tag = "Folder";
            this.AddCheckboxToNode(printPagesNode, true);
            this.AddColumnsToNode(printPagesNode);
            printPagesNode.Cells.Add(new Cell("Print Pages"));
            this.mainForm.treeExport.Nodes.Add(printPagesNode);

            var nodePrintPacketSupplementalPages = new DevComponents.AdvTree.Node();
            nodePrintPacketSupplementalPages.Tag = "Folder";
            this.AddCheckboxToNode(nodePrintPacketSupplementalPages, true);
            this.AddColumnsToNode(nodePrintPacketSupplementalPages);
            nodePrintPacketSupplementalPages.Cells.Add(new Cell("Supplemental"));
            printPagesNode.Nodes.Add(nodePrintPacketSupplementalPages);

            var nodePrintPacketDesignPages = new DevComponents.AdvTree.Node();
            nodePrintPacketDesignPages.Tag = "Folder";
            this.AddCheckboxToNode(nodePrintPacketDesignPages, true);
            this.AddColumnsToNode(nodePrintPacketDesignPages);
            nodePrintPacketDesignPages.Cells.Add(new Cell("Designs"));
            printPagesNode.Nodes.Add(nodePrintPacketDesignPages);

            var nodePrintPacketRiserPages = new DevComponents.AdvTree.Node();
            nodePrintPacketRiserPages.Tag = "Folder";
            this.AddCheckboxToNode(nodePrintPacketRiserPages, true);
            this.AddColumnsToNode(nodePrintPacketRiserPages);
            nodePrintPacketRiserPages.Cells.Add(new Cell("Risers"));
            printPagesNode.Nodes.Add(nodePrintPacketRiserPages);


            // Print Packets - Add the actual print pages
            foreach (Design d in Project.Instance.Designs.Where(x => x.isPrintPacket))
            {
                // First, determine which print packet node this page belongs to
                DevComponents.AdvTree.Node currentPrintPacketNode = null;
                // Pages are grouped by title keyword: "supplemental" takes priority over "riser",
                // and every other page goes to Designs. Matching is case-insensitive.
                if (d.Title.ToLower().Contains("supplemental"))
                {
                    currentPrintPacketNode = nodePrintPacketSupplementalPages;
                }
                else if (d.Title.ToLower().Contains("riser"))
                {
                    currentPrintPacketNode = nodePrintPacketRiserPages;
                }
                else
                {
                    currentPrintPacketNode = nodePrintPacketDesignPages;
                }

                // Now, go through all the designerdata for this print packet, and add it to the appropriate print packet node
                foreach (var designerDataID in d.DesignerDataIDs)
                {
                    var designerData = Project.Instance.GetDrawingData(designerDataID);
                    if (designerData != null)
                    {
                        var designNode = new DevComponents.AdvTree.Node();
                        designNode.Tag = designerDataID;
                        this.AddCheckboxToNode(designNode, true);
                        this.AddColumnsToNode(designNode);
                        designNode.Cells.Add(new Cell(designerData.Name));
                        currentPrintPacketNode.Nodes.Add(designNode);
                    }
                }
            }
            printPagesNode.ExpandAll();

            // Step 3 Restore Old Values
            foreach (Node n in this.mainForm.treeExport.Nodes)
            {
                // Restoring happens after all nodes exist, so parent and child states come back as
                // saved, without the cascade logic.
                RestoreValuesWalk(n, ref oldVals);
            }

            this.EnableCheckChanged = true;
            ControlHelper.EndUpdates(this.mainForm.treeExport);
        }
        #endregion
    }
}
