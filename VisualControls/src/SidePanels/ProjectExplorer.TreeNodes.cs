namespace VisualControls.SidePanels {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevComponents.AdvTree;
    using DevComponents.DotNetBar;
    using DevComponents.DotNetBar.Controls;
    using IXRARIX.BaseDesigner;
    using IXRARIX.BaseDesigner.Drawing;
    using IXRARIX.BaseDesigner.Information;
    using IXRARIX.BaseDesigner.Project;
    using IXRARIX.ControlsDesigner;
    using IXRARIX.ControlsDesigner.Schedule;
    using IXRARIX.Common.WindowsControls;
    using IXRARIX.Project;
    using IXRARIX.PrintPageDesigner;
    using VisualControls.Properties;
    using Point = System.Drawing.Point;

    public partial class ProjectExplorer : UserControl {

        #region Project Explorer Methods

        /// <summary>
        /// Updates the Design Manager
        /// </summary>
        /// <param name="designerID">The designer that should not be skipped if it is collapsed. Passes 0 for all nodes</param>
        public void UpdateDesignManager(int designerID, bool SkipCollapsed = true) {
            // Zero or a negative ID means refresh every design node; a positive ID refreshes only
            // the design node whose data has that ID.
            bool UpdateAll = designerID <= 0;
            // Running total of visible rows. It starts at the number of top-level nodes, and each
            // refreshed design adds the rows it now shows. The total is compared with the last
            // stored size to decide whether to scroll back to the top.
            int newSizeCount = advTree1.Nodes.Count;

            this.advTree1.BeginUpdate();
            foreach (DevComponents.AdvTree.Node node in advTree1.Nodes) {
                if (node.Tag is IXRARIX.BaseDesigner.Project.BaseDesignerData) {
                    IXRARIX.BaseDesigner.Project.BaseDesignerData data = (IXRARIX.BaseDesigner.Project.BaseDesignerData)node.Tag;
                    if (UpdateAll || data.ID == designerID) {
                        // A collapsed design is left as it is when SkipCollapsed is set.
                        // NodesSkipped records that at least one design was not refreshed on this
                        // pass. The non-short-circuit '&' evaluates both sides, but the result is
                        // the same as with '&&'.
                        if (!node.Expanded & SkipCollapsed) { NodesSkipped = true; continue; }
                        // Grabs the appropriate nodes
                        Node controlsNode = getDMNode("controls", node);
                        Node luminairesNode = getDMNode("luminaires", node);
                        Node roomsNode = getDMNode("rooms", node);
                        Node zonesNode = getDMNode("zones", node);
                        Node phaseNode = getDMNode("phases", node);
                        // Expansion state is captured before the children are cleared so each
                        // category can be expanded again once it has been rebuilt.
                        bool isControlExpanded = controlsNode.Expanded;
                        bool isLuminaireExpanded = luminairesNode.Expanded;
                        bool isRoomExpanded = roomsNode.Expanded;
                        bool isZoneExpanded = zonesNode.Expanded;
                        bool isPhaseExpanded = phaseNode.Expanded;

                        // Clears nodes
                        controlsNode.Nodes.Clear();
                        luminairesNode.Nodes.Clear();
                        roomsNode.Nodes.Clear();
                        zonesNode.Nodes.Clear();
                        phaseNode.Nodes.Clear();

                        int controls = 0;   // keeps a count of the number of total controls for the design
                        int lums = 0; // keeps a count of the number of total luminares for the design

                        // The product list is built for this one design only. It is then sorted
                        // again by catalog below, so the displayed order does not depend on the
                        // order the call returns.
                        List<ProductCount> prodsList = Project.Instance.ProductSchedule.GetProjectQuantities(new List<BaseDesignerData> { data }, IXRARIX.Project.ProductManager.SortingType.ByProduct, true, true, false, false, false, false, false, true);

                        foreach (ProductCount prod in prodsList.OrderBy(x => x.Catalog)) {
                            Node pNode = new Node();
                            // Uses the catalog number when there is one and falls back to the
                            // label otherwise. For example, catalog "LX-4" with quantity 12 shows
                            // as "LX-4 (12)".
                            pNode.Text = string.Format("{0} ({1})", string.IsNullOrEmpty(prod.Catalog) ? prod.Label : prod.Catalog, prod.Quantity.ToString()); //sets name and quantity
                            pNode.Tooltip = prod.Description;
                            // DataKey holds the designer ID as a string here, while room, zone and
                            // phase nodes store the int. NavigateFilter parses DataKey.ToString(),
                            // so both forms resolve to the same ID.
                            pNode.DataKey = data.ID.ToString(); //links node to the drawing file
                            pNode.Tag = prod.product;
                            pNode.Editable = false;
                            pNode.DragDropEnabled = false;
                            //add to controls or lums nodes
                            if (prod.product.Type == Product.ObjectType.Control) {
                                controlsNode.Nodes.Add(pNode);
                                // The category total sums product quantities rather than counting
                                // rows. For example, two control products with quantities 3 and 5
                                // show as "Controls (8)" even though there are two rows.
                                controls += prod.Quantity;
                            }
                            else if (prod.product.Type == Product.ObjectType.Luminaire) {
                                luminairesNode.Nodes.Add(pNode);
                                lums += prod.Quantity;
                            }

                            //add product inserts
                            foreach (ProductInsert pins in data.EntMgr.GetProductsByProductID(prod.ProductID)) {
                                // One child node per placed insert of this product in the drawing,
                                // so the quantity in the parent row and the number of child rows
                                // can differ.
                                Node p2Node = new Node();
                                //set name
                                if (String.IsNullOrEmpty(pins.Name))
                                    p2Node.Text = prod.Label.Replace("\n", "");
                                else
                                    p2Node.Text = prod.Label.Replace("\n", "") + " - " + pins.Name.Replace("\n", "");
                                //set other values
                                p2Node.Tooltip = prod.Catalog;
                                p2Node.Tag = pins;
                                p2Node.DataKey = data.ID.ToString();
                                p2Node.Editable = false;
                                p2Node.DragDropEnabled = false;
                                //add to products node
                                pNode.Nodes.Add(p2Node);
                            }
                        }

                        // Update controls and lighting node if previously expanded
                        if (isLuminaireExpanded) {
                            luminairesNode.Expand();
                            if (node.Expanded) {
                                // CountNodes adds the category row plus every row visible beneath
                                // it. Rows are counted only while the design node itself is open.
                                CountNodes(ref newSizeCount, luminairesNode);
                            }
                        }
                        else
                            newSizeCount += (node.Expanded ? 1 : 0);
                        // Controls are handled after luminaires here. Only the running total
                        // depends on this order, and it is a plain sum.
                        if (isControlExpanded) { 
                            controlsNode.Expand(); 
                            if (node.Expanded) {
                                CountNodes(ref newSizeCount, controlsNode);
                            }
                        }
                        else
                            newSizeCount += (node.Expanded ? 1 : 0);

                        //evaluate and add rooms to rooms node
                        foreach (Room r in data.EntMgr.GetRooms()) {
                            Node rNode = new Node(r.Label);
                            rNode.Image = Resources.selection;
                            rNode.Tag = r;
                            rNode.DataKey = data.ID;
                            // Room and zone nodes are editable, unlike product nodes, so their
                            // labels can be renamed in place.
                            rNode.Editable = true;
                            rNode.DragDropEnabled = false;
                            //add to rooms nodes
                            roomsNode.Nodes.Add(rNode);
                        }
                        //resets rooms node if previously expanded
                        if (isRoomExpanded) {
                            roomsNode.Expand();
                            if (node.Expanded) {
                                CountNodes(ref newSizeCount, roomsNode);
                            }
                        }
                        else
                            newSizeCount += (roomsNode.Parent.Expanded ? 1 : 0);

                        //updates zones
                        List<IXRARIX.BaseDesigner.Information.Zone> zons = Project.Instance.ZoneManager.GetZonesByDrawing(data.ID);
                        foreach (IXRARIX.BaseDesigner.Information.Zone z in zons) {
                            Node zNode = new Node(z.Label);
                            zNode.Image = Resources.selection;
                            zNode.Tag = z;
                            zNode.DataKey = data.ID;
                            zNode.Editable = true;
                            zNode.DragDropEnabled = false;
                            zonesNode.Nodes.Add(zNode);
                        }

                        if (isZoneExpanded) {
                            zonesNode.Expand();
                            if (node.Expanded) {
                                CountNodes(ref newSizeCount, zonesNode);
                            }
                        }
                        else
                            newSizeCount += (zonesNode.Parent.Expanded ? 1 : 0);

                        //updates phases
                        List<(IXRARIX.BaseDesigner.Products.Phase Phase, IXRARIX.BaseDesigner.Drawing.LabeledLine Line)> phases = Project.Instance.PhaseManager.GetPhasesForProjExplorer(data.ID);
                        foreach (var p in phases) {
                            Node proNode = new Node(p.Phase.Name);
                            proNode.Image = Resources.selection;
                            // The tag is the labeled line rather than the phase. That line is what
                            // NavigateFilter hands to the designer's object filter.
                            proNode.Tag = p.Line;
                            proNode.DataKey = data.ID;
                            proNode.Editable = false;
                            proNode.DragDropEnabled = false;
                            phaseNode.Nodes.Add(proNode);
                        }

                        if (isPhaseExpanded) {
                            phaseNode.Expand();
                            if (node.Expanded) {
                                CountNodes(ref newSizeCount, phaseNode);
                            }
                        }
                        else
                            newSizeCount += (phaseNode.Parent.Expanded ? 1 : 0);

                        // update node text
                        UpdateDMNode(controlsNode, "Controls", controls);
                        UpdateDMNode(luminairesNode, "Luminaires", lums);
                        UpdateDMNode(roomsNode, "Rooms", roomsNode.Nodes.Count);
                        UpdateDMNode(zonesNode, "Zones", zonesNode.Nodes.Count);
                        UpdateDMNode(phaseNode, "Phases", phaseNode.Nodes.Count);
                    }
                }
            }

            // Layout is recalculated before EndUpdate. The template UI is refreshed only on a full
            // update with ID 0, not when a negative ID is passed.
            this.advTree1.RecalcLayout();
            if (designerID == 0)
                this.UpdateTemplateUI(true);
            this.advTree1.EndUpdate();

            //auto-scroll back to the top if the node count decreased since the last time they were updated.
            if (newSizeCount < advTree1SizeOfLastUpdate) {
                advTree1.AutoScrollPosition = new Point(advTree1.AutoScrollPosition.X, 0);
            }
            advTree1SizeOfLastUpdate = newSizeCount;
            // The filter is applied again on every refresh because the rebuilt child nodes start
            // out visible and unfiltered.
            ApplyFilter();
            // This clears the busy flag set by ActivatePage, even when this refresh was not
            // started from there.
            isUpdating = false;
        }

        private void ApplyFilter() {
            advTree1.BeginUpdate();
            // wereCollapsed lists the nodes that filtering expanded so ClearFilter can collapse
            // them again. It is matched by node text, so two nodes with the same text are restored
            // together.
            if (wereCollapsed == null) {
                wereCollapsed = new System.Collections.Generic.List<string>();
            }
            string filter = txtFilter2.Text.Trim();
            // Both the filter and the node text are lowercased, which makes matching
            // case-insensitive. Leading and trailing spaces in the filter are ignored.
            filter = filter.ToLower();

            //There is a filter, apply it
            if (!string.IsNullOrEmpty(filter)) {
                int headerMatches = 0; //for detecting if a match is found at all
                //start at the top and work down (recursively)
                foreach (DevComponents.AdvTree.Node node in advTree1.Nodes) { //nodes
                    // Top-level nodes with no children are never tested, so they stay visible
                    // whatever the filter is.
                    if (node.HasChildNodes) {
                        this.ApplyFilterWorker(node, filter, ref headerMatches);
                    }
                }
                // The count includes matches among child rows as well as top-level nodes. The
                // message appears only when nothing anywhere matched.
                if (headerMatches == 0)
                    mainForm.ActiveDesigner.UI.RaiseUpdateUIStatus1("Filter found no matches");
            }
            advTree1.EndUpdate();
        }

        private void ApplyFilterWorker(DevComponents.AdvTree.Node node, string filter, ref int matches) {
            //check for match only if there are characters found
            if (!string.IsNullOrEmpty(node.Text)) {
                if (NodeIsMatch(node, filter)) {
                    matches++;
                    //Expand all the way up and ensure visibility
                    FilterParentVisibilityWorker(node, true);
                }
                else {
                    // A non-matching parent is hidden here. It can still be made visible again if
                    // a descendant matches later, because FilterParentVisibilityWorker walks up
                    // through every ancestor.
                    node.Visible = false;
                }
            }

            //this recursive step is separate from above so ALL children are checked (even if the parents don't match)
            //If we didn't do it this way, a parent node could hide children and children would never get checked
            var children = new List<Node>();
            foreach (DevComponents.AdvTree.Node child in node.Nodes) {
                children.Add(child);
            }
            foreach (Node child in children) {
                this.ApplyFilterWorker(child, filter, ref matches);
            }
        }

        private bool NodeIsMatch(Node node, string filter) {
            if (node.Text.ToLower().Contains(filter))
                return true;

            //guid entry, only works in debug mode
            if (mainForm.settings.User.DebugEnabled && filter.StartsWith("{") && filter.Length > 1) {
                // Substring(1, Length - 1) takes everything after the opening brace.
                string val = filter.Substring(1, filter.Length - 1);

                if (node.Tag is IXRARIX.BaseDesigner.Drawing.Entity entity) {
                    if (entity.Guid.ToString().StartsWith(val))
                        return true;
                }
                else if (node.Tag is BaseDesignerData designerData) {
                    if (designerData.Guid.ToString().StartsWith(val))
                        return true;
                }
            }

            return false;
        }

        private void FilterParentVisibilityWorker(DevComponents.AdvTree.Node node, bool visible) {
            if (node != null) {
                node.Visible = visible;
                // Each ancestor this walk expands is recorded so that clearing the filter can
                // restore its collapsed state.
                if (!node.Expanded) { 
                    node.Expand();
                    wereCollapsed.Add(node.Text);
                }
                if (node.Parent != null) {
                    FilterParentVisibilityWorker(node.Parent, visible);
                }
            }
        }

        /// <summary>
        ///  Clears a filter from all nodes (except if they are already visible). Try to touch as few nodes as possible because this can really slow down a large tree.
        /// </summary>
        private void ClearFilter() {
            // Redraw is suspended in two ways, through the helper and through BeginUpdate, because
            // a large tree repaints slowly while every node's visibility changes.
            ControlHelper.BegingUpdates(this.advTree1);
            this.advTree1.BeginUpdate();
            mainForm.ActiveDesigner.UI.RaiseUpdateUIStatus1("");
            //start at the top and work down (recursively)
            foreach (DevComponents.AdvTree.Node node in advTree1.Nodes) { //nodes
                if (node.HasChildNodes) {
                    this.ClearFilterWorker(node);
                }
            }
            advTree1.EndUpdate();
            ControlHelper.EndUpdates(this.advTree1);
        }

        private void ClearFilterWorker(DevComponents.AdvTree.Node node) {
            // Names recorded by ApplyFilter are collapsed again. The list is never emptied here,
            // so names stay recorded until something else resets it.
            if (wereCollapsed != null && wereCollapsed.Contains(node.Text)) {
                node.Collapse();
            }
            // Every node is made visible again, whether or not it was hidden.
            node.Visible = true;

            foreach (DevComponents.AdvTree.Node child in node.Nodes) {
                ClearFilterWorker(child);
            }
        }

        /// <summary>
        ///  Counts a node, its children, sub-children, etc...
        /// </summary>
        /// <param name="count">The location of the counting integer</param>
        /// <param name="parent">The parent node to examine</param>
        private void CountNodes(ref int count, DevComponents.AdvTree.Node parent) {
            // The node itself counts as one row. Its children are counted only when it is
            // expanded, which matches what the tree shows.
            count++;
            if (parent.Nodes != null && parent.Nodes.Count > 0 && parent.Expanded)
                foreach (object child in parent.Nodes) {
                    // Children that are not exactly a Node count as a single row each, with no
                    // descent into them.
                    if (child.GetType() == typeof(DevComponents.AdvTree.Node))
                        CountNodes(ref count, (DevComponents.AdvTree.Node)child);
                    else {
                        if (child != null)
                            count++;
                    }
                }
        }

        /// <summary>
        /// Returns the desired node from the specified parent node.
        /// </summary>
        /// <param name="tagString">TagString of desired node</param>
        /// <param name="parent">Parent node to search</param>
        /// <returns>Child node that contains the specified TagString</returns>
        public Node getDMNode(string tagString, Node parent) {//returns the specified child node
            foreach (Node n in parent.Nodes) {
                // Tag strings are compared exactly and case-sensitively. The first match is
                // returned, and null is returned when there is none.
                if (n.TagString == tagString) { return n; }
            }
            return null;
        }

        /// <summary>
        /// Returns a node of specified information
        /// </summary>
        /// <param name="text">Text to be displayed on node</param>
        /// <param name="tag">Tag of node; can be Type</param>
        /// <param name="tagString">Additional tag for item. Used for root nodes instead of Data</param>
        /// <param name="designerID">DesignerID the node belongs to.</param>
        /// <returns></returns>
        public Node createDMNode(string text, Object tag, string tagString, int designerID) {//returns a node of specified Tag and Text with a linked DesignerID
            Node n = new Node(text);
            n.Tag = tag;
            n.TagString = tagString;
            // The designer ID is stored as a string, which GetNodeByID and NavigateFilter rely on
            // when looking a node up by data key.
            n.DataKey = designerID.ToString();
            n.Editable = false;
            n.DragDropEnabled = false;
            return n;
        }

        /// <summary>
        /// Updates an existing node in the PM with the new text. Usually adds item count.
        /// </summary>
        /// <param name="node">Node to be updated</param>
        /// <param name="text">Text written to the node</param>
        /// <param name="count">Item count for the node. Number is placed in parentheses.</param>
        public void UpdateDMNode(Node node, string text, int count) {//updates a node and sets its text
            if (node == null) { return; }
            node.Editable = false;

            // Pass -1 or lower to show the bare TagString without a count.
            if (count > -1) {
                node.Text = string.Format("{0} ({1})", text, count.ToString());
                // A category with no child rows is shown in gray markup. For example, "Zones (0)"
                // becomes "<font color='gray'>Zones (0)</font>".
                if (node.Nodes.Count <= 0) {
                    node.Text = string.Format("<font color='gray'>{0}</font>", node.Text);
                }
                return;
            }

            //no know count, just use the tag
            node.Text = node.TagString;
        }

        private System.Drawing.Icon SetFormIcon(System.Drawing.Image img) {
            return IXRARIX.Common.Windows.Windows.SetFormIcon(img);
        }

        #endregion Project Explorer Methods

        #region Control Events

        private void advTree1_NodeClick(object sender, TreeNodeMouseEventArgs e) {
            // A single left click with no modifier opens the page. Multi-select, Shift/Ctrl clicks
            // and right clicks only change the selection.
            if (advTree1.SelectedNode != null && this.advTree1.SelectedNodes.Count == 1 && !ShiftOrCtrlPressed && e.Button != MouseButtons.Right) {
                ActivatePage(advTree1.SelectedNode, false);
            }

        }

        private void advTree1_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e) {
            tempNode = e.Node;
            UpdateToolBarUI(e.Node, false);

        }

        private void advTree1_BeforeNodeSelect(object sender, AdvTreeNodeCancelEventArgs e) {
            // Products, rooms, print pages and designs keep the current multi-selection. Selecting
            // any other kind of node clears it first.
            if (advTree1.SelectedNodes.Count > 0) {
                if (e.Node != null && e.Node.Tag != null && e.Node.Tag is IXRARIX.BaseDesigner.Information.Product) { return; }
                if (e.Node != null && e.Node.Tag != null && e.Node.Tag is IXRARIX.BaseDesigner.Drawing.Room) { return; }
                if (e.Node != null && e.Node.Tag != null && e.Node.Tag is IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData) { return; }
                if (e.Node != null && e.Node.Tag != null && e.Node.Tag is BaseDesignerData) { return; }

                advTree1.SelectedNodes.Clear();
            }
        }

        private void advTree1_MouseDown(object sender, MouseEventArgs e) {
            //Nodes are updated on this click
            tempNode = advTree1.GetNodeAt(e.X, e.Y);
        }

        private void advTree1_MouseUp(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                UpdateToolBarUI(tempNode, true);
                // The node captured on press is used for the menu, then cleared so a later menu
                // cannot act on a stale node.
                contextMenu1.Popup(advTree1.PointToScreen(e.Location));
                tempNode = null;
            }
        }

        private void advTree1_AfterCollapse(object sender, AdvTreeNodeEventArgs e) {
            //Get the tree size and store it so the tree can be moved to the top after updates if the size of the tree is less than it was
            advTree1SizeOfLastUpdate = 0;
            foreach (object child in advTree1.Nodes)
                if (child.GetType() == typeof(DevComponents.AdvTree.Node))
                    CountNodes(ref advTree1SizeOfLastUpdate, (DevComponents.AdvTree.Node)child);
                else {
                    if (child != null)
                        advTree1SizeOfLastUpdate++;
                }
        }

        private void advTree1_AfterExpand(object sender, AdvTreeNodeEventArgs e) {

            if (e != null) {
                if (e.Node.Expanded) {
                    // Expanding a design always forces that design to be rebuilt. After this call
                    // only that design is refreshed, and collapsed designs are still skipped.
                    if (e.Node.Tag is BaseDesignerData designerData) {
                        // there is a bug that happens sometimes after templating the project data and the control and luminaire nodes don't show products
                        // we want to make sure that any time a project node is expanded or collapsed that it is updated so that if there are any products we will show them.
                        this.UpdateDesignManager(designerData.ID);
                    }
                }
            }

            //Get the tree size and store it so the tree can be moved to the top after updates if the size of the tree is less than it was
            advTree1SizeOfLastUpdate = 0;
            foreach (object child in advTree1.Nodes)
                if (child.GetType() == typeof(DevComponents.AdvTree.Node))
                    CountNodes(ref advTree1SizeOfLastUpdate, (DevComponents.AdvTree.Node)child);
                else {
                    if (child != null)
                        advTree1SizeOfLastUpdate++;
                }
        }

        #endregion Control Events

        #region ChangeDesignerMethods

        public Node GetNodeByID(int id) {
            return this.advTree1.FindNodeByDataKey(id);
        }

        public void ActivatePage(BaseDesigner designer) {
            //**** Styles are triggered in open designer,.
            //**** ActivateDesigner, and in AddDesignerTab events.
            if (designer.MdiParent == null) {
                // Setup is done only once, on the first activation, which is the point where the
                // form has no MDI parent yet.
                designer.MdiParent = mainForm;

                if (designer.DesignerIcon16 != null)
                    designer.Icon = SetFormIcon(designer.DesignerIcon16);

                designer.UpdateCaption();

                designer.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            }

            //**** Some Designers do not start Visible...this takes care of that.
            designer.Show();
            // Show() does not bring an MDI child that is already open to the front.
            designer.Activate();

            //**** UI update already occurred at an upper level
            this.mainForm.ShowMdiChild(designer);
        }

        public void ActivatePage(int pageID, bool newWindow, bool dontActivate) {
            Node node = GetNodeByID(pageID);
            if (node != null) {
                // The node is auto-shown and not opened in a new window. dontActivate is passed
                // straight through.
                ActivatePage(node, newWindow, true, dontActivate);
            }

        }

        public void ActivatePage(DevComponents.AdvTree.Node node, bool openNewWindow) {
            ActivatePage(node, openNewWindow, true, false);
        }
        public void ActivatePage(DevComponents.AdvTree.Node node, bool openNewWindow, bool autoShowNewWindow, bool dontActivate) {
            // The busy flag stays set for the whole activation and is cleared on every path out of
            // this method.
            isUpdating = true; //prevents activating other design sub-managers when pages load (e.g., activation of green-status bar upon load, switching to symbol editor, etc...)
            // Design folder nodes only update the property panel and filter. No designer page is
            // opened for them.
            if (node.Tag is IXRARIX.Project.Design) {
                //**** dont change left / right menus based upon a folder
                mainForm.SetPropertyPanel(node.Tag);
                NavigateFilter(node);
            }
            else if (!this.ActivateDesignerForData(node.Tag, dontActivate)) {
                NavigateFilter(node);
            }
            else {
                NavigateFilter(node);
                isUpdating = false;
                return;
            }
            btnNewWindow.Enabled = true;
            isUpdating = false;
        }

        public bool ActivateDesignerForData(object thing, bool dontActivate = false) {

            //**** before changing designers record drawing id if it is used by a symbol group
            int id = -1;
            // The ID is recorded before switching away, because a drawing inserted into a symbol
            // group has its tab removed after the new designer is shown.
            if (Project.Instance.ActiveDesigner != null) {
                if (Project.Instance.SymGroupManager != null) {
                    if (Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(Project.Instance.ActiveDesigner.DesignerID))
                        id = Project.Instance.ActiveDesigner.DesignerID;
                }
            }

            //**** perform a quick symbol group check when changing tabs
            if (Project.Instance.ActiveDesigner is LayoutDesigner) {
                (Project.Instance.ActiveDesigner as LayoutDesigner).CheckForSymbolGroupUpdate();
            }

            //***************** select a designer and set data reference ************************
            BaseDesigner designer = null;
            if (thing is IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData) {
                IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData designData = (IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData)thing;
                mainForm.printPageForm.SetDesignerData(designData, false);
                designer = mainForm.printPageForm;
            }
            else if (thing is BaseDesignerData) {
                //change to drawing form when a design(or subform) node is selected
                BaseDesignerData designData = (BaseDesignerData)thing;
                mainForm.layoutForm.SetDesignerData(designData, false);
                designer = mainForm.layoutForm;
            }
            else if (thing is IXRARIX.Project.ProductManager) {
                //change to schedule form when product node is selected
                designer = mainForm.scheduleForm;
            }
            else if (thing is IXRARIX.Project.SOO2DataManager) {
                //change to SOO2 form when product node is selected
                designer = mainForm.aSOO2Form;
            }
            else if (thing is string) {
                // Ordinal comparisons are used for "SOO Assignment", "Customize Home" and
                // "conflicts". Keynotes and project notes are matched without regard to case.
                if ((string)thing == "SOO Assignment") {
                    //change to room assignment form at soo node selected
                    designer = mainForm.aRoomAssignmentForm;
                }
                else if ((string)thing == "Customize Home") {
                    //change ribbon customization when node is selected
                    designer = mainForm.aCustomizeRibbonForm;
                }
                else if (string.Equals(thing as string, "keynotes", StringComparison.CurrentCultureIgnoreCase)) {
                    // Each notes form is created on first use and reused afterwards.
                    if (mainForm.notesForm == null)
                        mainForm.notesForm = new KeyNotesDesigner(String.Format("Keynotes"), "", 90000000, null, true);
                    designer = mainForm.notesForm;
                }
                else if (string.Equals(thing as string, "projectnotes", StringComparison.CurrentCultureIgnoreCase)) {
                    if (mainForm.projectNotesForm == null)
                        mainForm.projectNotesForm = new KeyNotesDesigner(String.Format("Project Notes"), "", 90000000, null, false);
                    designer = mainForm.projectNotesForm;
                }
                else if ((string)thing == "conflicts") {
                    //this now only checks for sync status conflicts (e.g., design hand off)
                    mainForm.CheckForSyncStatus();
                    // Conflicts only run a sync check and open no page, but this still reports
                    // success.
                    return true;

                }
            }
            else if (thing is SymbolDesigner) {
                //select Symbol Designer
                designer = (SymbolDesigner)thing;
            }
            else if (thing is FavoritesEditor) {
                //Get the selected favorite collection when a favorite collection in the Favorites UI is clicked
                FavoritesEditor fav = thing as FavoritesEditor;
                designer = fav;
            }
            else if (thing is PanelDesigner) {
                //select Panel Designer
                designer = (PanelDesigner)thing;
            }
            else if (thing is SwitchDesigner) {

                //***** was a new designer instance
                if (mainForm.switchForm == null)
                    mainForm.switchForm = new SwitchDesigner("Switch Schedule", "", 90000000, null);

                // The switch schedule form is created if needed but not shown. Returning true
                // keeps the caller from running its fallback path.
                return true;
            }
            //***********************************************************************************

            if (designer != null) {

                //***** update the designer to the app ***** //Project.Instance.settings; designer.ApplyDesignerSettings (styles)
                designer.ApplyDesignerSettings(Project.Instance.settings);


                if (designer.DesignerIcon16 != null)
                    designer.Icon = SetFormIcon(designer.DesignerIcon16);

                //***** show the designer page
                ActivatePage(designer, false, true, dontActivate);


                // If the designer did not finish activating, the tab bookkeeping below is skipped
                // and false is returned.
                if (!designer.HasActivated)
                    return false;

                // The previous tab tag is kept so that returning later can restore the tab that
                // was active before.
                lastSelectedTabTag = currentSelectedTabTag;  // store the last tab we were on so coming back later, we are going to put back the tab that we were in
                currentSelectedTabTag = thing;


                // add tab does a RefreshDesignTabs.  RefreshDesignTabs removes all tabs first and then readds all of them.  Removing the tabs in the below
                //         was causing a flicker.  Cleaned this up by only call RefreshDesignTabs for the IDs that are on now the notification from temporal drawing
                //         id is done.
                mainForm.AddTabForDesigner(thing, designer);  // this calls RefreshDesignTabs which will clear all the tabs and add them again.

                // If there is a drawing associated with this designer, (sometimes there won't be i.e. favorites),
                //  we added a draw the ID of the drawing name was changed (Updating to a new drw->dwg version.)
                //  so we should remove the tab for the drawing name that was changed. We will always remove a tab but
                //  it there was no drawing ID, then we will remove the tab for drawing ID -1 because that doesn't exist
                //  and nothing will happen in the mainform.RemoveTabForDrawingID function.
                mainForm.RefreshTabsText();  // refresh all the tabs again because we removed the tab we want

                // Only a positive recorded ID removes a tab. The default of -1 does nothing.
                if (id > 0) {
                    mainForm.RemoveTabForDrawingID(id);
                }


                //**** Add a history event
                if (mainForm.UI != null)
                    mainForm.UI.AddLogEntry("", "ChangeDesigner", designer.Name);

                return true;
            }

            return false;
        }

        public void PopOutDesigner(BaseDesigner doc) {

            //Note the doc is disposed/closed in this eventting
            RibbonForm popoutForm = null;
            popoutForm = new RibbonForm();
            popoutForm.Size = mainForm.ActiveDesigner.Size;
            mainForm.PopOutOpened(doc, popoutForm);

            //Connect the popout worker
            popoutForm.HostDesigner(doc, mainForm);
            popoutForm.Show();
            
        }

        public void ActivatePage(BaseDesigner doc, bool openNewWindow, bool autoShowNewWindow, bool dontActivate) {
            // A designer that is already popped out is left alone and is not docked back into the
            // main window.
            if (doc.canPopOut && mainForm.IsPoppedOut(doc)) {  // this has already been popped out, activate it
                return;
            }
            else if (doc.canPopOut && doc.isPoppedOut) {  // This should be popped out and it wasn't.  Someone created a designer that can be popped out but doesn't do the right things.
                PopOutDesigner(doc);
                return;
            }

            //*** suspend recoding for the ribbon while the page is being activated
            //   recording would occur for any commands being other called
            //   as the page is being manipulated
            mainForm.LockWindow(true);
            mainForm.TrackRibbonChanges = false;

            //**** MdiParent is null when page is being activated for
            //**** the 1st time. This MdiParent != null test is placed
            //**** here, because a NULL able module threw an exception with 'doc'
            //**** in response to printpagedesigner.pagelayout notification
            if (doc != null && !doc.IsDisposed) {

                //**** UI update already occurred at an upper level
                doc.MdiParent = mainForm;
                doc.UpdateCaption();

                if (doc.DesignerIcon16 != null)
                    doc.Icon = SetFormIcon(doc.DesignerIcon16);

                mainForm.WireMDIChildEvents(doc, true);

                //**** Shown Document is always maximized
                doc.WindowState = System.Windows.Forms.FormWindowState.Maximized;

                //**** Some Designer(Drw) do not start Visible...this takes care of that.
                doc.Show(); //frmMain_MdiChildActivate

                mainForm.RefreshRibbon();  //Clear the Style Gallery

                //**** Only do this when not creating new window. Occasionaly new windows will pass true for dontActivate
                if (!dontActivate) {
                    // Activation is skipped for windows opened with dontActivate set.
                    doc.Activate();
                    doc.ActivateDesigner();
                    // Ribbon tracking and the window are restored before this early return.
                    if (!doc.HasActivated) {
                        mainForm.TrackRibbonChanges = true;
                        mainForm.LockWindow(false);
                        return;
                    }
                    mainForm.frmMain_MdiChildActivate(null, null);
                }

                //***** show the designer page
                mainForm.ShowMdiChild(doc); //Does Ribbon UI update x2

                doc.Focus();
            }
            //**** Start recording on ribbon changes again ****
            mainForm.TrackRibbonChanges = true;
            mainForm.LockWindow(false);
        }

        public void NavigateFilter(DevComponents.AdvTree.Node node) {
            // This guard stops re-entry, because changing the selection at the end raises events
            // that can call back into here.
            if (isFilterUpdating)
                return;
            if (node.DataKey == null)
                return;
            isFilterUpdating = true;
            advTree1.HideSelection = false;
            var shouldHighlight = false;

            try {
                //Activate node' designer page (must be called BEFORE the filtering code below)
                var nodeId = 0;
                // DataKey can be a string or an int. Keys that do not parse, or parse to zero or
                // less, never switch designers.
                if (Int32.TryParse(node.DataKey.ToString(), out nodeId)) {
                    // The designer is switched only when the node belongs to a drawing other than
                    // the active one, and only then does the node get selected afterwards.
                    if (nodeId > 0 && mainForm.ActiveDesigner.DesignerID != nodeId) {
                        shouldHighlight = true; // will set value at end of function if not overriden
                        ActivatePage(nodeId, false, false);//this seems to speed up performance
                    }
                }

                // A tagged node filters on its own object. An untagged category filters on the
                // tags of its direct children.
                if (node.Tag != null) {
                    mainForm.ActiveDesigner.ApplyObjectFilter(node.Tag); // Must be updated to <object> so it doesn't break when selecting schedule
                }
                else if (node.Nodes.Count > 0) {
                    var childList = new List<object>();
                    foreach (Node child in node.Nodes) {
                        if (child.Tag != null)
                            childList.Add(child.Tag);
                    }
                    mainForm.ActiveDesigner.ApplyObjectFilter(childList);
                }

                // The node is selected only if it is still in the tree, because the activation
                // above can rebuild the tree.
                if (shouldHighlight && HasNode(node))
                    advTree1.SelectedNode = node;  //triggers AdvTree_SelectionChanged
            }
            catch (Exception ex) {
                mainForm.ActiveDesigner.UI.HandleError("Navigation Error", ex, "NavigateFilter()");
            }
            // The flag is reset after the catch, so an error does not leave navigation permanently
            // blocked.
            isFilterUpdating = false;
        }
        #endregion ChangeDesignerMethods

    }
}
