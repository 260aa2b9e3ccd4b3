/*
 * Drives two grids on the main form: the Smart Connect grid, which lists rules pairing two
 * categories with a default wire type, and the column layout of the Smart Room grid.
 * FillSmartConnectGrid loads rules from the project's shared JSON rule lookup into
 * currentSmartConnectRules and shows one row per usable rule, plus a blank row at the end. Picking
 * a wire type goes through SCShowWireTypeDropdown. It builds a borderless popup form with a tree
 * through SCInitializeDropdownPanel, fills the tree from SCWireTypes through SCSetUpDropdownTree,
 * and places the popup on screen. SCHideDropdown writes the chosen node back to the cell and
 * detaches the handlers. SCDropdownCell, SCDropdownForm and SCDropdownTree hold the shared popup
 * state, and both methods treat a non-null SCDropdownCell as a sign that the popup is open.
 */
using IXRARIX.Common.WindowsControls;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VisualControls
{
    public partial class frmMain : RibbonForm
    {
        #region Smart Connect methods
        /// <summary>
        /// Method that populates the Smart Connect Grid
        /// </summary>
        void FillSmartConnectGrid(bool readJSON = true)
        {
            if (gridSmartConnect == null) return;
            // Saves the event flag and turns it off so that clearing and refilling rows does not
            // run the Smart Connect change handlers; the saved value is put back after EndUpdates.
            bool boolEnableSmartConnectEvents = EnableSmartConnectEvents;
            EnableSmartConnectEvents = false;
            GridPanel panel = gridSmartConnect.PrimaryGrid;
            ControlHelper.BegingUpdates(gridSmartConnect);
            // Rows are cleared even when readJSON is false; the grid is then rebuilt from whatever
            // currentSmartConnectRules already holds.
            panel.Rows.Clear();
            if (readJSON)
            {
                // The rule lookup lives on the project singleton and is built only once; later
                // calls reuse it.
                if (IXRARIX.Project.Project.Instance.JsonRuleLookup == null)
                {
                    IXRARIX.Project.Project.Instance.JsonRuleLookup = new IXRARIX.BaseDesigner.Information.ReadJsonRules();
                    IXRARIX.Project.Project.Instance.JsonRuleLookup.ReadAllRules();
                }

                // User default rules are loaded lazily, with the default rules read before the
                // user default rules.
                if (IXRARIX.Project.Project.Instance.JsonRuleLookup.smartConnectUserDefaultRules == null)
                {
                    IXRARIX.Project.Project.Instance.JsonRuleLookup.ReadSmartConnectDefaultRules();
                    IXRARIX.Project.Project.Instance.JsonRuleLookup.ReadSmartConnectUserDefaultRules();
                }
                // A new list is made so that adding or removing entries in
                // currentSmartConnectRules does not change the lookup's list; the rule objects
                // themselves are shared by both lists.
                currentSmartConnectRules = new List<SmartConnectRow>(IXRARIX.Project.Project.Instance.JsonRuleLookup.smartConnectUserDefaultRules);
                // Sorted by first category with the default string comparer, which puts null
                // first; such rules are then skipped in the loop below.
                currentSmartConnectRules = currentSmartConnectRules.OrderBy(x => x.P1_CatEquals).ToList();
            }

            foreach (SmartConnectRow rule in currentSmartConnectRules)
            {
                // Rules missing any of the three strings are not shown, but they stay in
                // currentSmartConnectRules.
                if (rule == null || rule.P1_CatEquals == null || rule.P2_CatEquals == null || rule.DefaultWireType == null) continue;
                GridRow r = new GridRow();
                // Keeping the rule on Tag links each displayed row to its entry in
                // currentSmartConnectRules; the blank row added below has no Tag.
                r.Tag = rule;

                // Cells show upper-cased text, so displayed values can differ in case from the
                // stored rule; AlreadyHasSmartConnectRule compares without regard to case.
                GridCell c1 = new GridCell(rule.P1_CatEquals.ToUpper());
                r.Cells.Add(c1);
                GridCell c2 = new GridCell(rule.P2_CatEquals.ToUpper());
                r.Cells.Add(c2);
                GridCell c3 = new GridCell(rule.DefaultWireType.ToUpper());
                r.Cells.Add(c3);
                panel.Rows.Add(r);
            }
            // A blank three-cell row is always added after every rule row, even when there are no
            // rules.
            GridRow emptyRow = new GridRow();
            GridCell c4 = new GridCell("");
            GridCell c5 = new GridCell("");
            GridCell c6 = new GridCell("");
            emptyRow.Cells.AddRange(new GridCell[] { c4, c5, c6 });
            panel.Rows.Add(emptyRow);
            ControlHelper.EndUpdates(gridSmartConnect);
            EnableSmartConnectEvents = boolEnableSmartConnectEvents;
        }

        /// <summary>
        /// Method that hides the Smart Connect dropdown tree
        /// </summary>
        void SCHideDropdown()
        {
            // With no bound cell there is nothing open, so repeated calls do nothing.
            if (SCDropdownCell == null) return;
            if (SCDropdownTree != null)
            {
                // Handlers are detached on each hide and attached again on each show, which keeps
                // them from being added twice to the reused tree.
                SCDropdownTree.MouseUp -= SCDropdownTree_MouseUp;
                SCDropdownTree.KeyDown -= SCDropdownTree_KeyDown;
                SCDropdownTree.NodeMouseEnter -= SCDropdownTree_NodeMouseEnter;

                // The selected node's Tag, a wire-type string set in SCCreateNode, becomes the
                // cell value; with no selection the cell keeps its value.
                if (SCDropdownTree.SelectedNode != null)
                {
                    SCDropdownCell.Value = SCDropdownTree.SelectedNode.Tag as string;
                }
            }

            if (SCDropdownForm != null)
            {
                SCDropdownForm.Deactivate -= SCDropdownForm_Deactivate;
                // The form is hidden, not disposed, so SCInitializeDropdownPanel reuses it next
                // time.
                SCDropdownForm.Hide();
            }

            // Clearing the bound cell marks the popup as closed.
            SCDropdownCell = null;
        }

        /// <summary>
        /// Method that checks to see if there is another rule with the same P1 and P2 categories
        /// </summary>
        bool AlreadyHasSmartConnectRule(string P1, string P2, SmartConnectRow currentRule)
        {
            // A missing list or a null category counts as no duplicate.
            if (currentSmartConnectRules == null || P1 == null || P2 == null) return false;
            foreach (SmartConnectRow rule in currentSmartConnectRules)
            {
                // Reference comparison skips the rule being edited so that it is not reported as a
                // duplicate of itself.
                if (rule == currentRule) continue;
                if (rule == null || rule.P1_CatEquals == null || rule.P2_CatEquals == null) continue;
                // Matching ignores both order and case: a rule with P1 "A" and P2 "B" matches a
                // query of ("b", "a").
                if ((rule.P1_CatEquals.ToLower() == P1.ToLower() && rule.P2_CatEquals.ToLower() == P2.ToLower())
                    || (rule.P1_CatEquals.ToLower() == P2.ToLower() && rule.P2_CatEquals.ToLower() == P1.ToLower()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Method that shows the Smart Connect dropdown tree
        /// </summary>
        public void SCShowWireTypeDropdown(GridCell cell)
        {
            // The popup colors come from settings in SCInitializeDropdownPanel, so nothing is
            // shown without them.
            if (IXRARIX.Project.Project.Instance.settings == null) return;
            if (SCDropdownCell != null)
            {
                // Cell has changed, cleanup existing dropdown
                if (SCDropdownTree != null)
                {
                    // Clearing the selection first means SCHideDropdown leaves the previous cell's
                    // value unchanged.
                    SCDropdownTree.SelectedNode = null;
                }
                SCHideDropdown(); // It will consume the undesired event MouseUp
            }

            SCDropdownCell = cell;

            // Creates the form and tree on first use; the handlers below are attached after this
            // call so that both objects exist.
            SCInitializeDropdownPanel();

            SCDropdownForm.Deactivate += SCDropdownForm_Deactivate;
            SCDropdownTree.MouseUp += SCDropdownTree_MouseUp;
            SCDropdownTree.KeyDown += SCDropdownTree_KeyDown;
            SCDropdownTree.NodeMouseEnter += SCDropdownTree_NodeMouseEnter;

            // Nodes are filled before sizing because the popup height is computed from the node
            // count.
            SCSetUpDropdownTree(cell);

            // Screen position of the cell's lower-left corner: the grid's screen origin plus the
            // cell offset, minus the scroll offsets, plus the cell height in y so that the popup
            // opens just below the cell.
            Point p = gridSmartConnect.PointToScreen(new Point(0, 0));
            int x = p.X + cell.LocationRelative.X - gridSmartConnect.HScrollOffset;
            int y = p.Y + cell.LocationRelative.Y + cell.Size.Height - gridSmartConnect.VScrollOffset;
            Rectangle screenBounds = Screen.FromControl(this).Bounds;
            // Width is at least SCDropdownTreeMinWidth, and a wider cell widens the popup to
            // match. If a narrower popup would pass the screen width, it is shifted left so its
            // right edge lines up with the cell's right edge, but only if it stays on screen.
            // Example: x 1800, cell width 80, minimum 200, screen width 1920: 2000 > 1920, so x
            // becomes 1800 - 120 = 1680.
            int width = SCDropdownTreeMinWidth;

            if (cell.Size.Width >= width)
            {
                width = cell.Size.Width;
            }
            else if (x + width > screenBounds.Width)
            {
                if (x - width + cell.Size.Width >= screenBounds.X)
                {
                    x -= (width - cell.Size.Width);
                }
            }

            // Height is one SCDropdownNodeHeight per top-level Node, capped at
            // SCDropdownTreeMaxHeight with a vertical scroll bar, or raised to
            // SCDropdownTreeMinHeight. Example: 12 nodes at 20 pixels give 240; with a maximum of
            // 200, the height is 200 and the scroll bar shows.
            int height = 0;
            if (SCDropdownTree.Nodes != null)
            {
                foreach (object o in SCDropdownTree.Nodes)
                {
                    if (o is Node)
                    {
                        height += SCDropdownNodeHeight;
                    }
                }
            }
            if (height > SCDropdownTreeMaxHeight)
            {
                height = SCDropdownTreeMaxHeight;
                SCDropdownTree.VScrollBarVisible = true;
            }
            else
            {
                SCDropdownTree.VScrollBarVisible = false;
                if (height < SCDropdownTreeMinHeight)
                {
                    height = SCDropdownTreeMinHeight;
                }
            }

            // If the popup would pass the bottom of the screen, it flips above the cell by moving
            // up by its own height plus the cell height, but only when its top stays on screen.
            if (y + height > screenBounds.Height)
            {
                if (y - height - cell.Size.Height >= screenBounds.Y)
                {
                    y -= (height + cell.Size.Height);
                }
            }

            // Setting size, minimum and maximum to the same value fixes the popup at the computed
            // size.
            SCDropdownForm.Size = new Size(width, height);
            SCDropdownForm.MinimumSize = new Size(width, height);
            SCDropdownForm.MaximumSize = new Size(width, height);
            SCDropdownForm.Location = new Point(x, y);
            SCDropdownForm.Show();

            SCDropdownTree.CollapseAll();
            SCDropdownTree.ExpandAll();
        }

        /// <summary>
        /// Method that sets up the Smart Connect dropdown tree
        /// </summary>
        void SCInitializeDropdownPanel()
        {
            // wasSuspened records whether this call suspended the form's layout, so ResumeLayout
            // runs once and only when needed.
            bool wasSuspened = false;
            // The popup is a plain borderless form with manual placement, kept out of the taskbar;
            // it is created once and reused.
            if (SCDropdownForm == null)
            {
                wasSuspened = true;
                SCDropdownForm = new Form();
                SCDropdownForm.SuspendLayout();
                SCDropdownForm.FormBorderStyle = FormBorderStyle.None;
                SCDropdownForm.ControlBox = false;
                SCDropdownForm.ShowInTaskbar = false;
                SCDropdownForm.StartPosition = FormStartPosition.Manual;
                SCDropdownForm.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
            }

            // The tree is built once and docked to fill the form; its colors come from the project
            // settings.
            if (SCDropdownTree == null)
            {
                // If the form already existed, its layout is suspended now so that adding the tree
                // happens in one layout pass.
                if (!wasSuspened)
                {
                    wasSuspened = true;
                    SCDropdownForm.SuspendLayout();
                }
                SCDropdownTree = new AdvTree();
                ((System.ComponentModel.ISupportInitialize)SCDropdownTree).BeginInit();
                // Setup is bracketed by BeginInit/EndInit and SuspendLayout/ResumeLayout so that
                // the tree applies all these settings together.
                SCDropdownTree.SuspendLayout();
                SCDropdownTree.Name = "SCDropdownTree";
                SCDropdownTree.AccessibleRole = AccessibleRole.Outline;
                SCDropdownTree.BackgroundStyle.Class = "TreeBorderKey";
                SCDropdownTree.BackgroundStyle.CornerType = eCornerType.Square;
                // elementStyle1 is the normal node and column style and is added first to Styles,
                // which the later Styles[0] color update relies on; elementStyle2 is added under
                // the name "active".
                ElementStyle elementStyle1 = new ElementStyle();
                ElementStyle elementStyle2 = new ElementStyle();
                elementStyle1.CornerType = eCornerType.Square;
                elementStyle1.Name = "elementStyle1";
                elementStyle1.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
                elementStyle2.CornerType = eCornerType.Square;
                elementStyle2.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                elementStyle2.Name = "active";
                SCDropdownTree.ColumnStyleNormal = elementStyle1;
                SCDropdownTree.NodeStyle = elementStyle1;
                SCDropdownTree.NodeStyleExpanded = elementStyle1;
                SCDropdownTree.Styles.Add(elementStyle1);
                SCDropdownTree.Styles.Add(elementStyle2);
                SCDropdownTree.ColumnsVisible = false;
                SCDropdownTree.DoubleClickTogglesNode = false;
                SCDropdownTree.ExpandButtonType = eExpandButtonType.Triangle;
                SCDropdownTree.ExpandWidth = 16;
                SCDropdownTree.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                SCDropdownTree.GridColumnLines = false;
                SCDropdownTree.Indent = 8;
                SCDropdownTree.KeyboardSearchEnabled = false;
                SCDropdownTree.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
                SCDropdownTree.Margin = new System.Windows.Forms.Padding(0);
                SCDropdownTree.NodeHorizontalSpacing = 0;
                SCDropdownTree.PathSeparator = ";";
                SCDropdownTree.SelectionBoxStyle = eSelectionStyle.None;
                SCDropdownTree.TabIndex = 0;
                SCDropdownTree.TileGroupLineColor = System.Drawing.Color.White;
                SCDropdownTree.MultiSelect = false;
                SCDropdownTree.HScrollBarVisible = false;
                // The tree is added to the form and docked to fill it, so it takes the fixed size
                // that SCShowWireTypeDropdown gives the popup.
                SCDropdownForm.Controls.Add(SCDropdownTree);
                SCDropdownTree.Dock = DockStyle.Fill;
                SCDropdownTree.BackgroundStyle.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
                SCDropdownTree.BackgroundStyle.BorderColor = IXRARIX.Project.Project.Instance.settings.ComboDropdownFormBorderColor;
                SCDropdownTree.BackgroundStyle.BorderColor2 = IXRARIX.Project.Project.Instance.settings.ComboDropdownFormBorderColor;
                SCDropdownTree.ForeColor = IXRARIX.Project.Project.Instance.settings.FontColor;
                // Styles[0] is elementStyle1, so this replaces the white text color set above with
                // the settings font color.
                SCDropdownTree.Styles[0].TextColor = IXRARIX.Project.Project.Instance.settings.FontColor;
                ((System.ComponentModel.ISupportInitialize)SCDropdownTree).EndInit();
                SCDropdownTree.ResumeLayout(false);
            }

            if (wasSuspened)
            {
                SCDropdownForm.ResumeLayout();
            }
        }

        /// <summary>
        /// Collects the distinct rows touched by a selection, whether whole rows or single cells
        /// are selected; the HashSet drops a row reached both ways. Returns an empty array for a
        /// null control or grid, and the order follows the HashSet rather than the grid.
        /// </summary>
        GridRow[] GetAllRowsWithSelectedCells(SuperGridControl sgc)
        {
            HashSet<GridRow> all = new HashSet<GridRow>();

            if (sgc == null) return all.ToArray();
            if (sgc.PrimaryGrid == null) return all.ToArray();

            foreach (object o in sgc.PrimaryGrid.SelectedRows)
            {
                GridRow row = o as GridRow;
                if (row != null) all.Add(row);
            }

            foreach (object o in sgc.PrimaryGrid.SelectedCells)
            {
                GridCell cell = o as GridCell;
                if (cell != null)
                {
                    GridRow row = cell.GridRow;
                    if (row != null)
                        all.Add(row);
                }
            }

            return all.ToArray();
        }

        /// <summary>
        /// Method that fills the Smart Connect dropdown tree with available options
        /// </summary>
        void SCSetUpDropdownTree(GridCell cell)
        {
            if (SCDropdownTree == null || cell == null) return;
            ControlHelper.BegingUpdates( SCDropdownTree );
            // Old nodes are cleared and disposed before refilling, since the same tree is reused
            // across cells.
            SCDropdownTree.ClearAndDisposeAllNodes();

            // One node per entry in SCWireTypes, in that order. The node whose text equals the
            // cell's current string value is preselected; with no match, or a non-string value,
            // nothing is selected.
            foreach (string item in SCWireTypes)
            {
                Node cellNode = SCCreateNode(item);

                if (cell.Value as string == item)
                {
                    SCDropdownTree.SelectedNode = cellNode;
                }

                SCDropdownTree.Nodes.Add(cellNode);
            }
            ControlHelper.EndUpdates(SCDropdownTree);
        }

        /// <summary>
        /// Method that creates a node for the Smart Connect dropdown tree
        /// </summary>
        Node SCCreateNode(string str)
        {
            // Tag holds the same string as Text, and SCHideDropdown reads Tag to set the cell
            // value. Editing and drag-drop are off so that the list cannot be changed from the
            // popup.
            return new Node()
            {
                Text = str,
                Tag = str,
                Editable = false,
                DragDropEnabled = false
            };
        }



        #endregion

        #region Smart Room methods

        /// <summary>
        /// Method used to set up the columns on the Smart Room tab
        /// </summary>
        void InitializeSmartRoomColumns()
        {
            // Rebuilds the Smart Room grid's four columns from scratch, clears its rows, and first
            // closes any open Smart Connect dropdown.
            if (gridSmartRoom == null) return;
            GridPanel panel = gridSmartRoom.PrimaryGrid;
            ControlHelper.BegingUpdates( gridSmartRoom );
            SCHideDropdown();
            panel.Columns.Clear();
            panel.Rows.Clear();
            // One margin object is shared by the header and cell styles of every column.
            DevComponents.DotNetBar.SuperGrid.Style.Padding margin = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
            margin.Bottom = 0;
            margin.Left = 2;
            margin.Right = 2;
            margin.Top = 2;

            #region Column: room
            // Each column gets fixed resizing, no sorting and single-line bottom-left headers,
            // with cells aligned middle-left; AutoSizeMode is left as Fill.
            GridColumn C_ROOM = new GridColumn("Room");
            C_ROOM.Tag = null;
            C_ROOM.DisplayIndex = 0;
            C_ROOM.ColumnSortMode = ColumnSortMode.None;
            C_ROOM.AutoSizeMode = ColumnAutoSizeMode.None;
            C_ROOM.ResizeMode = ColumnResizeMode.Fixed;
            C_ROOM.HeaderStyles.Default.Margin = margin; //set the margin
            C_ROOM.CellStyles.Default.Margin = margin; //set the margin
            C_ROOM.HeaderStyles.Default.AllowMultiLine = Tbool.No;
            C_ROOM.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            C_ROOM.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            C_ROOM.AutoSizeMode = ColumnAutoSizeMode.Fill;
            panel.Columns.Add(C_ROOM);
            #endregion

            #region Column: code
            GridColumn C_CODE = new GridColumn("Code");
            C_CODE.Tag = null;
            C_CODE.DisplayIndex = 0;
            C_CODE.ColumnSortMode = ColumnSortMode.None;
            C_CODE.AutoSizeMode = ColumnAutoSizeMode.None;
            C_CODE.ResizeMode = ColumnResizeMode.Fixed;
            C_CODE.HeaderStyles.Default.Margin = margin; //set the margin
            C_CODE.CellStyles.Default.Margin = margin; //set the margin
            C_CODE.HeaderStyles.Default.AllowMultiLine = Tbool.No;
            C_CODE.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            C_CODE.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            C_CODE.AutoSizeMode = ColumnAutoSizeMode.Fill;
            panel.Columns.Add(C_CODE);
            #endregion

            #region Column: family
            GridColumn C_FAMILY = new GridColumn("Family");
            C_FAMILY.Tag = null;
            C_FAMILY.DisplayIndex = 0;
            C_FAMILY.ColumnSortMode = ColumnSortMode.None;
            C_FAMILY.AutoSizeMode = ColumnAutoSizeMode.None;
            C_FAMILY.ResizeMode = ColumnResizeMode.Fixed;
            C_FAMILY.HeaderStyles.Default.Margin = margin; //set the margin
            C_FAMILY.CellStyles.Default.Margin = margin; //set the margin
            C_FAMILY.HeaderStyles.Default.AllowMultiLine = Tbool.No;
            C_FAMILY.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            C_FAMILY.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            C_FAMILY.AutoSizeMode = ColumnAutoSizeMode.Fill;
            panel.Columns.Add(C_FAMILY);
            #endregion

            #region Column: dimming
            GridColumn C_DIMMING = new GridColumn("Dimming");
            C_DIMMING.Tag = null;
            C_DIMMING.DisplayIndex = 0;
            C_DIMMING.ColumnSortMode = ColumnSortMode.None;
            C_DIMMING.AutoSizeMode = ColumnAutoSizeMode.None;
            C_DIMMING.ResizeMode = ColumnResizeMode.Fixed;
            C_DIMMING.HeaderStyles.Default.Margin = margin; //set the margin
            C_DIMMING.CellStyles.Default.Margin = margin; //set the margin
            C_DIMMING.HeaderStyles.Default.AllowMultiLine = Tbool.No;
            C_DIMMING.HeaderStyles.Default.Alignment = Alignment.BottomLeft;
            C_DIMMING.CellStyles.Default.Alignment = Alignment.MiddleLeft;
            C_DIMMING.AutoSizeMode = ColumnAutoSizeMode.Fill;
            panel.Columns.Add(C_DIMMING);
            #endregion

            ControlHelper.EndUpdates(gridSmartRoom);
        }
        #endregion
    }
}
