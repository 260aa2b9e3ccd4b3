/*
 * A WinForms user control that shows product search results in three side-by-side tree columns and
 * keeps its width, scroll bar and column titles in step with which columns are open. The
 * constructor builds the designer panels, adds a tree to each, themes them and seeds the
 * per-column collapse record, with the expand handler left detached. A user toggle then runs
 * through ExpandablePanel_ExpandedChanged, while code calls SetPanelExpanded with events paused;
 * both resize the control, may update the collapse record and reassign the scroll bar. Titles are
 * rebuilt from tree node counts, and neighbour lookups walk PanelsFromLeftToRight with
 * wrap-around.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.AdvTree;

namespace IXRARIX.BaseDesigner.SidePanels {
    using Project = IXRARIX.Project;
    /// <summary>
    /// Side panel with three collapsible result columns: Project, Database and Favorites, left to
    /// right. Opening or closing a column grows or shrinks the control by 220 px. Only the
    /// rightmost open column shows a vertical scroll bar.
    /// </summary>
    public class ProductSearchResultsPanel : UserControl {
        /// <summary>
        /// Created by SetupSyncedTrees, not by InitializeComponent, so these stay null until it
        /// runs; most methods below check for null and skip a missing tree.
        /// </summary>
        private SyncedAdvTree advTreeProject;
        private SyncedAdvTree advTreeDatabase;
        private SyncedAdvTree advTreeFavorites;

        /// <summary>
        /// The expand handler stays detached until EnableEvents is set to true. Toggles before that
        /// neither resize the control nor update titles.
        /// </summary>
        private bool _EnableEvents = false;
        /// <summary>
        /// One flag per DataType, true when the column's last recorded state was collapsed. The
        /// expand handler writes it on every toggle it sees, while SetPanelExpanded writes it only
        /// when byUser is true.
        /// </summary>
        public Dictionary<DataType, bool> wasPanelCollapsedByUser;
        /// <summary>
        /// Column order read by GetLeftmostExpandedTree, GetTreeToRight and GetTreeToLeft. Those
        /// lookups follow this list, not the panels' real positions on screen, so reordering it
        /// changes their answers.
        /// </summary>
        public List<DataType> PanelsFromLeftToRight;

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the three panels; SetScrollBarForOnlyRightmostColumn finds the trees by walking
        /// its children and theirs.
        /// </summary>
        private Panel pnlMain;
        private ExpandablePanel epnlProject;
        private ExpandablePanel epnlFavorites;
        private ExpandablePanel epnlDatabase;

        /// <summary>
        /// Names the three columns. Each value maps to one panel and one tree through
        /// GetPanelFromDataType and GetAdvTreeFromDataType, and back through GetDataTypeFromPanel
        /// and GetDataTypeFromTree.
        /// </summary>
        public enum DataType {
            Project,
            Database,
            Favorites
        }

        public ProductSearchResultsPanel(IXRARIX.Project.ApplicationSettings settings) {
            // Has to come first: the title alignment below and SetupSyncedTrees both need the
            // three panels it creates, and SetupSyncedTrees does nothing if any of them is null.
            InitializeComponent();

            // InitializeComponent centers each panel's Style but not its TitleStyle, so the title
            // alignment is set here.
            this.epnlProject.TitleStyle.Alignment = StringAlignment.Center;
            this.epnlDatabase.TitleStyle.Alignment = StringAlignment.Center;
            this.epnlFavorites.TitleStyle.Alignment = StringAlignment.Center;

            // The panel starts hidden; showing it is left to the caller.
            this.Visible = false;

            // Trees must exist before ApplySettings runs. ApplySettings skips null trees, so
            // calling it first would leave the trees without theme colors.
            SetupSyncedTrees();
            // A null settings object skips all theming, including ThemeAllControls.
            ApplySettings(settings);

            wasPanelCollapsedByUser = new Dictionary<DataType, bool>();
            // Every DataType starts as not collapsed by the user.
            foreach (DataType data in Enum.GetValues(typeof(DataType))) {
                wasPanelCollapsedByUser.Add(data, false);
            }

            // This order has to match the column positions set in InitializeComponent (Project at
            // x 0, Database at 250, Favorites at 500). GetLeftmostExpandedTree, GetTreeToRight and
            // GetTreeToLeft all rely on it.
            PanelsFromLeftToRight = new List<DataType>();
            PanelsFromLeftToRight.Add(DataType.Project);
            PanelsFromLeftToRight.Add(DataType.Database);
            PanelsFromLeftToRight.Add(DataType.Favorites);
        }

        /// <summary>
        /// SetPanelExpanded reads this, switches it off around its own change and then writes the
        /// saved value back, so whatever a caller set here survives programmatic toggles.
        /// </summary>
        public bool EnableEvents {
            get {
                return _EnableEvents;
            }

            set {
                // The setter acts only on a real change, so the handler is never attached twice or
                // removed when it was not attached.
                if (value == true && _EnableEvents == false) {
                    _EnableEvents = true;
                    // Each panel is checked for null on its own, so a missing panel does not stop
                    // the others from getting the handler.
                    if (epnlProject != null) epnlProject.ExpandedChanged += ExpandablePanel_ExpandedChanged;
                    if (epnlDatabase != null) epnlDatabase.ExpandedChanged += ExpandablePanel_ExpandedChanged;
                    if (epnlFavorites != null) epnlFavorites.ExpandedChanged += ExpandablePanel_ExpandedChanged;
                } else if (value == false && _EnableEvents == true) {
                    _EnableEvents = false;
                    if (epnlProject != null) epnlProject.ExpandedChanged -= ExpandablePanel_ExpandedChanged;
                    if (epnlDatabase != null) epnlDatabase.ExpandedChanged -= ExpandablePanel_ExpandedChanged;
                    if (epnlFavorites != null) epnlFavorites.ExpandedChanged -= ExpandablePanel_ExpandedChanged;
                }
            }
        }

        /// <summary>
        /// Runs only for toggles made while EnableEvents is true; a sender that is not an
        /// ExpandablePanel is ignored. The steps go in order: width, collapse record, scroll bar,
        /// then titles.
        /// </summary>
        private void ExpandablePanel_ExpandedChanged(object sender, ExpandedChangeEventArgs e) {
            ExpandablePanel panel = sender as ExpandablePanel;
            if (panel != null) {
                // pnlMain is anchored on all four sides, so the width change here stretches or
                // shrinks it by the same amount.
                if (panel.Expanded == true) {
                    // Each open or close moves the width by 220 px. With all three open the
                    // control is 752 wide; one close makes it 532, and a second makes it 312.
                    Size = new Size(Size.Width + 220, Size.Height);
                } else {
                    Size = new Size(Size.Width - 220, Size.Height);
                }

                if (panel == epnlProject) {
                    // Every toggle that reaches this handler is recorded as a user action. The
                    // handler is attached only while EnableEvents is true.
                    wasPanelCollapsedByUser[DataType.Project] = !panel.Expanded;
                } else if (panel == epnlDatabase) {
                    wasPanelCollapsedByUser[DataType.Database] = !panel.Expanded;
                } else if (panel == epnlFavorites) {
                    wasPanelCollapsedByUser[DataType.Favorites] = !panel.Expanded;
                }

                // Besides moving the scroll bar, this also resets the filler nodes through the
                // Project tree before the titles are rebuilt.
                SetScrollBarForOnlyRightmostColumn();
                UpdatePanelText();
            }
        }

        /// <summary>
        /// Builds the three trees, places each inside its panel, and links the Database and
        /// Favorites trees to the Project tree.
        /// </summary>
        public void SetupSyncedTrees() {
            // This runs only once, and only when the three panels exist and no tree has been
            // created yet. Later calls do nothing.
            if (advTreeProject == null && advTreeDatabase == null && advTreeFavorites == null &&
                epnlProject != null && epnlDatabase != null && epnlFavorites != null) {
                // Three separate but identical styles, one per tree. Each is set as its tree's
                // NodeStyle and added to that tree's Styles, so changing one column's node look
                // leaves the other two alone.
                ElementStyle elementStyle1 = new ElementStyle();
                elementStyle1.BorderBottom = eStyleBorderType.Solid;
                elementStyle1.BorderBottomWidth = 2;
                elementStyle1.BorderLeft = eStyleBorderType.Solid;
                elementStyle1.BorderLeftWidth = 2;
                elementStyle1.BorderRight = eStyleBorderType.Solid;
                elementStyle1.BorderRightWidth = 2;
                elementStyle1.BorderTop = eStyleBorderType.Solid;
                elementStyle1.BorderTopWidth = 2;
                elementStyle1.CornerType = eCornerType.Square;
                elementStyle1.Name = "elementStyle1";
                elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;

                ElementStyle elementStyle2 = new ElementStyle();
                elementStyle2.BorderBottom = eStyleBorderType.Solid;
                elementStyle2.BorderBottomWidth = 2;
                elementStyle2.BorderLeft = eStyleBorderType.Solid;
                elementStyle2.BorderLeftWidth = 2;
                elementStyle2.BorderRight = eStyleBorderType.Solid;
                elementStyle2.BorderRightWidth = 2;
                elementStyle2.BorderTop = eStyleBorderType.Solid;
                elementStyle2.BorderTopWidth = 2;
                elementStyle2.CornerType = eCornerType.Square;
                elementStyle2.Name = "elementStyle2";
                elementStyle2.TextColor = System.Drawing.SystemColors.ControlText;

                ElementStyle elementStyle3 = new ElementStyle();
                elementStyle3.BorderBottom = eStyleBorderType.Solid;
                elementStyle3.BorderBottomWidth = 2;
                elementStyle3.BorderLeft = eStyleBorderType.Solid;
                elementStyle3.BorderLeftWidth = 2;
                elementStyle3.BorderRight = eStyleBorderType.Solid;
                elementStyle3.BorderRightWidth = 2;
                elementStyle3.BorderTop = eStyleBorderType.Solid;
                elementStyle3.BorderTopWidth = 2;
                elementStyle3.CornerType = eCornerType.Square;
                elementStyle3.Name = "elementStyle3";
                elementStyle3.TextColor = System.Drawing.SystemColors.ControlText;

                // 
                // advTreeProject
                // 
                advTreeProject = new SyncedAdvTree();
                // Each tree is added to its expandable panel before being docked to fill it.
                epnlProject.Controls.Add(advTreeProject);
                advTreeProject.Dock = DockStyle.Fill;
                // The three tree blocks differ only in the tree, its parent panel, its name and
                // its style object; a change to one column's look has to be repeated in the other
                // two to keep the columns alike.
                advTreeProject.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
                advTreeProject.BackColor = System.Drawing.SystemColors.Window;
                this.advTreeProject.BackgroundStyle.Class = "TreeBorderKey";
                this.advTreeProject.BackgroundStyle.CornerType = eCornerType.Square;
                this.advTreeProject.Dock = System.Windows.Forms.DockStyle.Fill;
                this.advTreeProject.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
                this.advTreeProject.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
                this.advTreeProject.Location = new System.Drawing.Point(0, 26);
                this.advTreeProject.Margin = new System.Windows.Forms.Padding(0);
                this.advTreeProject.Name = "advTreeProject";
                this.advTreeProject.NodesConnector = null;
                this.advTreeProject.NodeStyle = elementStyle1;
                this.advTreeProject.PathSeparator = ";";
                this.advTreeProject.Size = new System.Drawing.Size(250, 374);
                this.advTreeProject.Styles.Add(elementStyle1);
                this.advTreeProject.TabStop = false;
                // In each tree a double-click does not expand or collapse a node, and every form
                // of drag and drop is turned off.
                this.advTreeProject.DoubleClickTogglesNode = false;
                this.advTreeProject.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
                this.advTreeProject.ExpandWidth = 16;
                this.advTreeProject.Indent = 8;
                this.advTreeProject.NodeHorizontalSpacing = 0;
                this.advTreeProject.DragDropEnabled = false;
                this.advTreeProject.MultiNodeDragDropAllowed = false;
                this.advTreeProject.DragDropNodeCopyEnabled = false;

                // 
                // advTreeDatabase
                // 
                advTreeDatabase = new SyncedAdvTree();
                epnlDatabase.Controls.Add(advTreeDatabase);
                advTreeDatabase.Dock = DockStyle.Fill;
                advTreeDatabase.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
                advTreeDatabase.BackColor = System.Drawing.SystemColors.Window;
                this.advTreeDatabase.BackgroundStyle.Class = "TreeBorderKey";
                this.advTreeDatabase.BackgroundStyle.CornerType = eCornerType.Square;
                this.advTreeDatabase.Dock = System.Windows.Forms.DockStyle.Fill;
                this.advTreeDatabase.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
                this.advTreeDatabase.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
                this.advTreeDatabase.Location = new System.Drawing.Point(0, 26);
                this.advTreeDatabase.Margin = new System.Windows.Forms.Padding(0);
                this.advTreeDatabase.Name = "advTreeDatabase";
                this.advTreeDatabase.NodesConnector = null;
                this.advTreeDatabase.NodeStyle = elementStyle2;
                this.advTreeDatabase.PathSeparator = ";";
                this.advTreeDatabase.Size = new System.Drawing.Size(250, 374);
                this.advTreeDatabase.Styles.Add(elementStyle2);
                this.advTreeDatabase.TabStop = false;
                this.advTreeDatabase.DoubleClickTogglesNode = false;
                this.advTreeDatabase.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
                this.advTreeDatabase.ExpandWidth = 16;
                this.advTreeDatabase.Indent = 8;
                this.advTreeDatabase.NodeHorizontalSpacing = 0;
                this.advTreeDatabase.DragDropEnabled = false;
                this.advTreeDatabase.MultiNodeDragDropAllowed = false;
                this.advTreeDatabase.DragDropNodeCopyEnabled = false;

                // 
                // advTreeFavorites
                // 
                advTreeFavorites = new SyncedAdvTree();
                epnlFavorites.Controls.Add(advTreeFavorites);
                advTreeFavorites.Dock = DockStyle.Fill;
                advTreeFavorites.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
                advTreeFavorites.BackColor = System.Drawing.SystemColors.Window;
                this.advTreeFavorites.BackgroundStyle.Class = "TreeBorderKey";
                this.advTreeFavorites.BackgroundStyle.CornerType = eCornerType.Square;
                this.advTreeFavorites.Dock = System.Windows.Forms.DockStyle.Fill;
                this.advTreeFavorites.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
                this.advTreeFavorites.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
                this.advTreeFavorites.Location = new System.Drawing.Point(0, 26);
                this.advTreeFavorites.Margin = new System.Windows.Forms.Padding(0);
                this.advTreeFavorites.Name = "advTreeFavorites";
                this.advTreeFavorites.NodesConnector = null;
                this.advTreeFavorites.NodeStyle = elementStyle3;
                this.advTreeFavorites.PathSeparator = ";";
                this.advTreeFavorites.Size = new System.Drawing.Size(250, 374);
                this.advTreeFavorites.Styles.Add(elementStyle3);
                this.advTreeFavorites.TabStop = false;
                this.advTreeFavorites.DoubleClickTogglesNode = false;
                this.advTreeFavorites.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
                this.advTreeFavorites.ExpandWidth = 16;
                this.advTreeFavorites.Indent = 8;
                this.advTreeFavorites.NodeHorizontalSpacing = 0;
                this.advTreeFavorites.DragDropEnabled = false;
                this.advTreeFavorites.MultiNodeDragDropAllowed = false;
                this.advTreeFavorites.DragDropNodeCopyEnabled = false;

                // advTreeProject is the tree the other two are synced with. ResetFillerNodes below
                // goes through it alone.
                advTreeProject.SyncWithTree(advTreeDatabase);
                advTreeProject.SyncWithTree(advTreeFavorites);
            }
        }

        /// <summary>
        /// Theming happens in two steps: ThemeAllControls on the whole control, then the tree
        /// border and background colors. The tree colors are written last, so they win wherever
        /// both steps touch the same property. Each color is written to both gradient ends of the
        /// style, giving a flat fill.
        /// </summary>
        public void ApplySettings(IXRARIX.Project.ApplicationSettings settings) {
            if (settings != null) {
                settings.ThemeAllControls(this);

                if (advTreeProject != null) {
                    advTreeProject.BackgroundStyle.BorderColor = settings.ProductSearchResultsBorderColor;
                    advTreeProject.BackgroundStyle.BorderColor2 = settings.ProductSearchResultsBorderColor;
                    advTreeProject.BackgroundStyle.BackColor = settings.ProductSearchResultsPanelBackColor;
                    advTreeProject.BackgroundStyle.BackColor2 = settings.ProductSearchResultsPanelBackColor;
                }

                if (advTreeDatabase != null) {
                    advTreeDatabase.BackgroundStyle.BorderColor = settings.ProductSearchResultsBorderColor;
                    advTreeDatabase.BackgroundStyle.BorderColor2 = settings.ProductSearchResultsBorderColor;
                    advTreeDatabase.BackgroundStyle.BackColor = settings.ProductSearchResultsPanelBackColor;
                    advTreeDatabase.BackgroundStyle.BackColor2 = settings.ProductSearchResultsPanelBackColor;
                }

                if (advTreeFavorites != null) {
                    advTreeFavorites.BackgroundStyle.BorderColor = settings.ProductSearchResultsBorderColor;
                    advTreeFavorites.BackgroundStyle.BorderColor2 = settings.ProductSearchResultsBorderColor;
                    advTreeFavorites.BackgroundStyle.BackColor = settings.ProductSearchResultsPanelBackColor;
                    advTreeFavorites.BackgroundStyle.BackColor2 = settings.ProductSearchResultsPanelBackColor;
                }
            }
        }

        /// <summary>
        /// Replaces each tree's content with a single "Update in Progress..." node. That node has
        /// no Tag and no children, so a collapsed column later titled by UpdatePanelText counts it
        /// as no result. This method does not refresh the titles itself.
        /// </summary>
        public void UpdateInProgressAppearance() {
            if (advTreeProject != null) {
                advTreeProject.ClearAllNodes();
                Node node1 = new Node();
                node1.Text = "Update in Progress...";
                advTreeProject.Nodes.Add(node1);
            }

            // In offline mode the Database tree keeps its current content instead of showing the
            // progress placeholder.
            if (advTreeDatabase != null && (Project.Project.Instance.settings.OfflineMode == false)) {
                advTreeDatabase.ClearAllNodes();
                Node node2 = new Node();
                node2.Text = "Update in Progress...";
                advTreeDatabase.Nodes.Add(node2);
            }

            // The Favorites placeholder is skipped only when a favorites manager exists and has no
            // groups. A null manager still gets the placeholder.
            bool doUpdateFavorites = true;
            if (Project.Project.Instance.FavManager != null &&
                Project.Project.Instance.FavManager.GetGroups().Length == 0) {
                doUpdateFavorites = false;
            }

            // ClearAllNodes runs only together with adding the placeholder, so a skipped column
            // keeps the nodes it already had.
            if (advTreeFavorites != null && doUpdateFavorites) {
                advTreeFavorites.ClearAllNodes();
                Node node3 = new Node();
                node3.Text = "Update in Progress...";
                advTreeFavorites.Nodes.Add(node3);
            }
        }

        /// <summary>
        /// Filler nodes are reset before the scroll bars are reassigned.
        /// </summary>
        public void SetScrollBarForOnlyRightmostColumn() {
            ResetFillerNodes();

            // Only trees sitting directly inside an ExpandablePanel that is itself a child of
            // pnlMain are visited; any other control is skipped. maxRight starts at int.MinValue
            // so the first expanded panel always qualifies.
            if (pnlMain != null) {
                AdvTree rightmostTree = null;
                int maxRight = int.MinValue;
                // All trees lose their scroll bar first. Only the one in the expanded panel with
                // the largest Right gets it back.
                foreach (var ctrl1 in pnlMain.Controls) {
                    ExpandablePanel panel = ctrl1 as ExpandablePanel;
                    if (panel != null) {
                        foreach (var ctrl2 in panel.Controls) {
                            AdvTree tree = ctrl2 as AdvTree;
                            if (tree != null) {
                                var origColor = tree.BackgroundStyle.BackColor;

                                // The back color is made fully transparent while the scroll bar is
                                // toggled, then restored at once. This keeps the colors set by
                                // ApplySettings.
                                tree.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                                tree.VScrollBarVisible = false;
                                tree.BackgroundStyle.BackColor = origColor;

                                // Only expanded panels compete. With ">=", a tie goes to the panel
                                // visited later. If all columns are collapsed, no tree gets a
                                // scroll bar.
                                if (panel.Expanded == true && panel.Right >= maxRight) {
                                    rightmostTree = tree;
                                    maxRight = panel.Right;
                                }
                            }
                        }
                    }
                }

                // Example: with Project and Database open and Favorites collapsed, Database has
                // the larger Right of the two open panels and gets the only scroll bar.
                if (rightmostTree != null) {
                    // Same transparent-color step as in the loop above, here when turning the
                    // scroll bar on.
                    var origColor = rightmostTree.BackgroundStyle.BackColor;

                    rightmostTree.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
                    rightmostTree.VScrollBarVisible = true;
                    rightmostTree.BackgroundStyle.BackColor = origColor;
                }
            }
        }

        /// <summary>
        /// Returns null for every type until SetupSyncedTrees has created the trees.
        /// </summary>
        public SyncedAdvTree GetAdvTreeFromDataType(DataType type) {
            switch (type) {
                // Unreachable for the three named values. Any other cast integer gets null.
                default: return null;
                case DataType.Project: return advTreeProject;
                case DataType.Database: return advTreeDatabase;
                case DataType.Favorites: return advTreeFavorites;
            }
        }

        /// <summary>
        /// Same mapping for the panels; the default branch is unreachable for the three named
        /// values and returns null for any other cast integer.
        /// </summary>
        public ExpandablePanel GetPanelFromDataType(DataType type) {
            switch (type) {
                default: return null;
                case DataType.Project: return epnlProject;
                case DataType.Database: return epnlDatabase;
                case DataType.Favorites: return epnlFavorites;
            }
        }

        /// <summary>
        /// Compares by reference, so only the exact tree objects held by this control are
        /// recognised.
        /// </summary>
        public DataType GetDataTypeFromTree(SyncedAdvTree tree) {
            if (tree != null) {
                if (tree == advTreeProject) {
                    return DataType.Project;
                } else if (tree == advTreeDatabase) {
                    return DataType.Database;
                } else if (tree == advTreeFavorites) {
                    return DataType.Favorites;
                }
            }
            // An unknown or null tree maps to Project, so callers cannot tell it apart from the
            // real Project tree.
            return DataType.Project; // Defaulting to Project...
        }

        public DataType GetDataTypeFromPanel(ExpandablePanel panel) {
            if (panel != null) {
                if (panel == epnlProject) {
                    return DataType.Project;
                } else if (panel == epnlDatabase) {
                    return DataType.Database;
                } else if (panel == epnlFavorites) {
                    return DataType.Favorites;
                }
            }
            // As with trees, an unknown or null panel maps to Project.
            return DataType.Project; // Defaulting to Project...
        }

        /// <summary>
        /// Does nothing when the panel is already in the requested state. byUser only controls
        /// whether wasPanelCollapsedByUser is updated.
        /// </summary>
        public void SetPanelExpanded(DataType type, bool expanded, bool byUser = false) {
            bool changed = false;
            // The caller's EnableEvents setting is saved here so the last step can restore it.
            bool enableEvents = EnableEvents;
            ExpandablePanel panel = GetPanelFromDataType(type);
            if (panel != null) {
                if (panel.Expanded != expanded) {
                    changed = true;
                    // Events go off before Expanded changes, so ExpandablePanel_ExpandedChanged
                    // does not run for this toggle. Otherwise the width would change twice, by 440
                    // px in all, and a programmatic toggle would be recorded as a user collapse.
                    EnableEvents = false;
                    panel.Expanded = expanded;
                }
            }

            // Events are switched off while resizing and moving the scroll bar, then set back to
            // their earlier state, whatever it was.
            if (changed == true) {
                EnableEvents = false;

                if (expanded == true) {
                    Size = new Size(Size.Width + 220, Size.Height);
                } else {
                    Size = new Size(Size.Width - 220, Size.Height);
                }

                // Programmatic changes leave the user's collapse record as it was.
                if (byUser == true) {
                    wasPanelCollapsedByUser[type] = !expanded;
                }
                // Unlike the expand handler, this path does not call UpdatePanelText, so the
                // column titles keep their old text until that runs.
                SetScrollBarForOnlyRightmostColumn();
                // When the panel was already in the requested state this block is skipped and
                // EnableEvents is never touched.
                EnableEvents = enableEvents;
            }
        }

        /// <summary>
        /// Goes through the Project tree only; nothing happens before SetupSyncedTrees has run.
        /// </summary>
        public void ResetFillerNodes() {
            if (advTreeProject != null) advTreeProject.ResetFillerNodes();
        }

        /// <summary>
        /// Uses the PanelsFromLeftToRight order. Returns null when every column is collapsed.
        /// </summary>
        public SyncedAdvTree GetLeftmostExpandedTree() {
            // Example: with Project collapsed and Database open, index 0 is skipped and the
            // Database tree at index 1 is returned.
            for (int i = 0; i < PanelsFromLeftToRight.Count; i++) {
                ExpandablePanel panel = GetPanelFromDataType(PanelsFromLeftToRight[i]);
                if (panel != null && panel.Expanded == true) {
                    return GetAdvTreeFromDataType(PanelsFromLeftToRight[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// Example: from Project with Database collapsed and Favorites open, i goes 1 then 2 and
        /// the Favorites tree is returned.
        /// </summary>
        public SyncedAdvTree GetTreeToRight(SyncedAdvTree tree) {
            if (tree == null) {
                return null;
            }

            // A tree that is none of the three maps to Project, so the search then starts just
            // after Project.
            DataType type = GetDataTypeFromTree(tree);
            int startPos = PanelsFromLeftToRight.IndexOf(type);

            // Walks right from the tree's position and wraps to the start, stopping before it
            // reaches the tree again. From Favorites (index 2) it checks 0, then 1. It never
            // returns the passed tree, and returns null when no other column is open. The tree's
            // type must be in PanelsFromLeftToRight.
            for (int i = (startPos + 1) % PanelsFromLeftToRight.Count; i != startPos; i = (i + 1) % PanelsFromLeftToRight.Count) {
                if (i >= PanelsFromLeftToRight.Count) {
                    i = 0;
                }
                ExpandablePanel panel = GetPanelFromDataType(PanelsFromLeftToRight[i]);
                if (panel != null && panel.Expanded == true) {
                    return GetAdvTreeFromDataType(PanelsFromLeftToRight[i]);
                }
            }
            return null;
        }
        /// <summary>
        /// Example: from Database with Project collapsed and Favorites open, i goes 0 then 2,
        /// wrapping past the left edge, and the Favorites tree is returned.
        /// </summary>
        public SyncedAdvTree GetTreeToLeft(SyncedAdvTree tree) {
            if (tree == null) {
                return null;
            }

            // As in GetTreeToRight, an unrecognised tree is treated as Project.
            DataType type = GetDataTypeFromTree(tree);
            int startPos = PanelsFromLeftToRight.IndexOf(type);

            // Mirror of GetTreeToRight. From Project (index 0), i wraps to 2, then 1,
            // and stops at 0. It returns null when no other column is open.
            for (int i = (startPos - 1 + PanelsFromLeftToRight.Count) % PanelsFromLeftToRight.Count; i != startPos; i = (i - 1 + PanelsFromLeftToRight.Count) % PanelsFromLeftToRight.Count) {
                if (i < 0) {
                    i = PanelsFromLeftToRight.Count - 1;
                }
                ExpandablePanel panel = GetPanelFromDataType(PanelsFromLeftToRight[i]);
                if (panel != null && panel.Expanded == true) {
                    return GetAdvTreeFromDataType(PanelsFromLeftToRight[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// Expanded columns show just their name. Collapsed ones show a result count or the reason
        /// there is none.
        /// </summary>
        public void UpdatePanelText() {
            // Within this control only the expand handler calls this. Each column is skipped when
            // its panel or tree is missing. The expanded titles drop the two leading spaces that
            // InitializeComponent puts in the starting titles.
            if (epnlProject != null && advTreeProject != null) {
                if (epnlProject.Expanded) {
                    epnlProject.TitleText = "PROJECT";
                } else {
                    // Get the number of child nodes for the top level tree item
                    int foundCount = advTreeProject.Nodes.Count;
                    // A single top-level node with a null Tag counts as no results. The "Update in
                    // Progress..." placeholder added in UpdateInProgressAppearance has no Tag.
                    if (foundCount == 1) {
                        Node node = advTreeProject.Nodes[0];
                        if (node != null) {
                            if (node.Tag == null) {
                                foundCount = 0;
                            }
                        } else {
                            foundCount = 0;
                        }
                    }
                    if (foundCount == 0) {
                        epnlProject.TitleText = "PROJECT      (NO SEARCH RESULTS)";
                    } else {
                        // The plural "S" is dropped only for exactly one: 1 gives "1 SEARCH
                        // RESULT", 3 gives "3 SEARCH RESULTS".
                        epnlProject.TitleText = "PROJECT      (" + foundCount + " SEARCH RESULT" + (foundCount == 1 ? "" : "S") + ")";
                    }
                }
            }

            // Database uses the same top-level count and null-Tag rule as Project.
            if (epnlDatabase != null && advTreeDatabase != null) {
                if (epnlDatabase.Expanded) {
                    epnlDatabase.TitleText = "DATABASE";

                    // The offline title on an open Database column needs both OfflineMode and
                    // UseLocalProductCache to be true.
                    if (Project.Project.Instance.settings.OfflineMode == true && Project.Project.Instance.settings.User.UseLocalProductCache == true) {
                        epnlDatabase.TitleText = "DATABASE (OFFLINE)";
                    }
                } else {
                    // Get the number of child nodes for the top level tree item
                    int foundCount = advTreeDatabase.Nodes.Count;
                    if (foundCount == 1) {
                        Node node = advTreeDatabase.Nodes[0];
                        if (node != null) {
                            if (node.Tag == null) {
                                foundCount = 0;
                            }
                        } else {
                            foundCount = 0;
                        }
                    }
                    if (foundCount == 0) {
                        // Missing settings are treated as offline, so the title says searching is
                        // unavailable rather than that nothing was found.
                        bool offlineMode = true;
                        if (Project.Project.Instance.settings != null) {
                            offlineMode = Project.Project.Instance.settings.OfflineMode;
                        }
                        // Example: a collapsed Database column holding only the progress
                        // placeholder reads "DATABASE      (NO SEARCH RESULTS)" when online and
                        // the offline message otherwise.
                        if (offlineMode == true) {
                            epnlDatabase.TitleText = "DATABASE      (CAN'T SEARCH WHILE OFFLINE)";
                        } else {
                            epnlDatabase.TitleText = "DATABASE      (NO SEARCH RESULTS)";
                        }
                    } else {
                        epnlDatabase.TitleText = "DATABASE      (" + foundCount + " SEARCH RESULT" + (foundCount == 1 ? "" : "S") + ")";
                    }
                }
            }

            if (epnlFavorites != null && advTreeFavorites != null) {
                if (epnlFavorites.Expanded) {
                    epnlFavorites.TitleText = "FAVORITES";
                } else {
                    // Favorites counts the children of each top-level node, not the top-level
                    // nodes themselves. Two groups holding 3 and 2 products give "5 SEARCH
                    // RESULTS".
                    int foundCount = 0;
                    // Top-level entries that are not Node objects add nothing to the count.
                    foreach (object obj in advTreeFavorites.Nodes) {
                        Node node = obj as Node;
                        if (node != null) {
                            foundCount += node.Nodes.Count;
                        }
                    }
                    if (foundCount == 0) {
                        // A missing favorites manager is treated as no favorites saved.
                        bool noFavesSavedYet = true;
                        if (Project.Project.Instance.FavManager != null) {
                            noFavesSavedYet = Project.Project.Instance.FavManager.UserFavorties.Count <= 0;
                        }
                        // With saved favorites but no nodes in the tree the title reports no
                        // search results; with none saved it reports that instead.
                        if (noFavesSavedYet == true) {
                            epnlFavorites.TitleText = "FAVORITES      (NO FAVORITES SAVED)";
                        } else {
                            epnlFavorites.TitleText = "FAVORITES      (NO SEARCH RESULTS)";
                        }
                    } else {
                        epnlFavorites.TitleText = "FAVORITES      (" + foundCount + " SEARCH RESULT" + (foundCount == 1 ? "" : "S") + ")";
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing; base.Dispose then releases the child
        /// controls, including pnlMain and the panels and trees inside it.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds pnlMain and the three panels; the trees are added later by SetupSyncedTrees.
        /// pnlMain sits at (1, 1) with size 750 x 400 inside a 752 x 402 control, so a 1 px strip
        /// of the control's own BackColor frames it. The panels are added as Favorites, Database,
        /// Project; with all three docked Left, WinForms docks the last-added one first, so Project
        /// lands leftmost and Favorites rightmost, matching x 0, 250 and 500. AnimationTime 0 makes
        /// each expand or collapse take effect at once.
        /// </summary>
        private void InitializeComponent() {
            this.pnlMain = new Panel();
            this.epnlFavorites = new ExpandablePanel();
            this.epnlDatabase = new ExpandablePanel();
            this.epnlProject = new ExpandablePanel();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();

            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.pnlMain.BackColor = System.Drawing.SystemColors.Control;
            this.pnlMain.Controls.Add(this.epnlFavorites);
            this.pnlMain.Controls.Add(this.epnlDatabase);
            this.pnlMain.Controls.Add(this.epnlProject);
            this.pnlMain.Location = new Point(1, 1);
            this.pnlMain.Margin = new Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new Size(750, 400);
            this.pnlMain.TabIndex = 32;

            // 
            // epnlFavorites
            // 
            this.epnlFavorites.AnimationTime = 0;
            // 
            // this.epnlFavorites.CanvasColor
            // 
            this.epnlFavorites.CanvasColor = System.Drawing.SystemColors.Control;
            this.epnlFavorites.CollapseDirection = DevComponents.DotNetBar.eCollapseDirection.LeftToRight;
            this.epnlFavorites.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.epnlFavorites.DisabledBackColor = System.Drawing.Color.Empty;
            this.epnlFavorites.Dock = DockStyle.Left; // Important!
            this.epnlFavorites.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.epnlFavorites.HideControlsWhenCollapsed = true;
            this.epnlFavorites.Location = new System.Drawing.Point(500, 0);
            this.epnlFavorites.Margin = new Padding(0);
            this.epnlFavorites.Name = "epnlFavorites";
            this.epnlFavorites.Size = new System.Drawing.Size(250, 400);
            // 
            // 
            // 
            this.epnlFavorites.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.epnlFavorites.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.epnlFavorites.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            this.epnlFavorites.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.epnlFavorites.Style.BorderColor.ColorSchemePart = eColorSchemePart.BarDockedBorder;
            this.epnlFavorites.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
            this.epnlFavorites.Style.GradientAngle = 90;
            this.epnlFavorites.TabIndex = 11;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlFavorites)).TitleStyle.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlFavorites)).TitleStyle.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlFavorites)).TitleStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlFavorites)).TitleStyle.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlFavorites)).TitleStyle.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlFavorites)).TitleStyle.GradientAngle = 90;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlFavorites)).TitleText = "  FAVORITES";

            // 
            // epnlDatabase
            // 
            this.epnlDatabase.AnimationTime = 0;
            // 
            // this.epnlDatabase.CanvasColor
            // 
            this.epnlDatabase.CanvasColor = System.Drawing.SystemColors.Control;
            this.epnlDatabase.CollapseDirection = DevComponents.DotNetBar.eCollapseDirection.LeftToRight;
            this.epnlDatabase.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.epnlDatabase.DisabledBackColor = System.Drawing.Color.Empty;
            this.epnlDatabase.Dock = DockStyle.Left; // Important!
            this.epnlDatabase.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.epnlDatabase.HideControlsWhenCollapsed = true;
            this.epnlDatabase.Location = new System.Drawing.Point(250, 0);
            this.epnlDatabase.Margin = new Padding(0);
            this.epnlDatabase.Name = "epnlDatabase";
            this.epnlDatabase.Size = new System.Drawing.Size(250, 400);
            // 
            // 
            // 
            this.epnlDatabase.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.epnlDatabase.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.epnlDatabase.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            this.epnlDatabase.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.epnlDatabase.Style.BorderColor.ColorSchemePart = eColorSchemePart.BarDockedBorder;
            this.epnlDatabase.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
            this.epnlDatabase.Style.GradientAngle = 90;
            this.epnlDatabase.TabIndex = 7;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlDatabase)).TitleStyle.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlDatabase)).TitleStyle.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlDatabase)).TitleStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlDatabase)).TitleStyle.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlDatabase)).TitleStyle.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlDatabase)).TitleStyle.GradientAngle = 90;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlDatabase)).TitleText = "  DATABASE";

            // 
            // epnlProject
            // 
            this.epnlProject.AnimationTime = 0;
            // 
            // this.epnlProject.CanvasColor
            // 
            this.epnlProject.CanvasColor = System.Drawing.SystemColors.Control;
            this.epnlProject.CollapseDirection = DevComponents.DotNetBar.eCollapseDirection.LeftToRight;
            this.epnlProject.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.epnlProject.DisabledBackColor = System.Drawing.Color.Empty;
            this.epnlProject.Dock = DockStyle.Left; // Important!
            this.epnlProject.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.epnlProject.HideControlsWhenCollapsed = true;
            this.epnlProject.Location = new System.Drawing.Point(0, 0);
            this.epnlProject.Margin = new Padding(0);
            this.epnlProject.Name = "epnlProject";
            this.epnlProject.Size = new System.Drawing.Size(250, 400);
            // 
            // 
            // 
            this.epnlProject.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.epnlProject.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.epnlProject.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            this.epnlProject.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.epnlProject.Style.BorderColor.ColorSchemePart = eColorSchemePart.BarDockedBorder;
            this.epnlProject.Style.ForeColor.ColorSchemePart = eColorSchemePart.ItemText;
            this.epnlProject.Style.GradientAngle = 90;
            this.epnlProject.TabIndex = 0;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlProject)).TitleStyle.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlProject)).TitleStyle.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlProject)).TitleStyle.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlProject)).TitleStyle.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlProject)).TitleStyle.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlProject)).TitleStyle.GradientAngle = 90;
            ((DevComponents.DotNetBar.ExpandablePanel)(this.epnlProject)).TitleText = "  PROJECT";
            // 
            // ProductSearchResultsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(0, 120, 215);
            this.Controls.Add(this.pnlMain);
            this.Margin = new Padding(0);
            this.Name = "ProductSearchResultsPanel";
            this.Size = new System.Drawing.Size(752, 402);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
