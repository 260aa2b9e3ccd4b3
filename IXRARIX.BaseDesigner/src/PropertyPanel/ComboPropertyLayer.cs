/*
 * Lets the user pick a layer for the edited property from a pop-up tree of the designer's layers,
 * inside a property-grid row. RenderPropertyValue reads the property value as an integer layer ID
 * and shows that layer's name in the label. A mouse-down on the panel, label or button sets
 * DropdownDisplayed to true; this builds a borderless form holding an AdvTree of layers, sizes and
 * places it next to the panel, and swaps the mouse-down handlers for tree and form handlers. A
 * mouse-up or Enter on a node sets ValueChanged and calls HasPropertyChanges, which writes the
 * selected node's integer tag to the selected objects, while Escape or deactivation of the form
 * only closes it. Closing starts a 100 ms timer, and a mouse-down during that window is ignored,
 * so the click that closed the pop-up does not reopen it at once.
 */
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// A property editor whose value is a layer ID. The pop-up form and tree are created on the
    /// first opening and reused afterwards, while the tree's nodes are rebuilt on every opening.
    /// </summary>
    public class ComboPropertyLayer : BaseProperty
    {
        /// <summary>
        /// The only source listed here is layers. The constructor stores the chosen value in
        /// DataSource.
        /// </summary>
        public enum dataSources { layers };

        #region Variables

        /// <summary>
        /// Borderless top-level window that hosts DropdownTree. It stays null until
        /// InitializeDropdownPanel runs on the first opening, so every use outside that method
        /// checks it for null.
        /// </summary>
        private Form DropdownForm;
        /// <summary>
        /// Tree of layers shown inside DropdownForm. Each node's Tag holds the layer ID as a boxed
        /// int, which the lookup and save methods depend on.
        /// </summary>
        private AdvTree DropdownTree;

        //Due to the location of the dropdown tree it was throwing off the mouse and cell bounds. This allows the user to click off of the dop down tree to close it.
        private const int DropdownTreeMinWidth = 210;
        /// <summary>
        /// Lower bound on the pop-up height. A tree with one or two nodes (20 or 40 px) is still
        /// shown 60 px tall.
        /// </summary>
        private const int DropdownTreeMinHeight = 60;
        /// <summary>
        /// Upper bound on the pop-up height. A taller tree is clipped to 300 px and gets a vertical
        /// scroll bar.
        /// </summary>
        private const int DropdownTreeMaxHeight = 300;
        /// <summary>
        /// Fixed height assumed for each node, expanded or not, when GetNodeHeights sizes the
        /// pop-up. It is not read back from the tree.
        /// </summary>
        private const int DropdownNodeHeight = 20;

        //Layer Images
        private Image LayerHidden;
        /// <summary>
        /// The icons below are loaded once by LoadImages in the constructor and shared by every
        /// node built later.
        /// </summary>
        private Image LayerLocked;
        private Image ByLayer;
        private Image LayerEditable;
        private Image ColorByEntity;
        /// <summary>
        /// Shown on the node of the designer's active layer, or on the first node when there is no
        /// active layer.
        /// </summary>
        private Image ActiveLayer;
        /// <summary>
        /// Marks the node of the property's current value each time the pop-up opens. It replaces
        /// whatever icon CreateNode gave that node.
        /// </summary>
        private Image CurrentLayer;

        /// <summary>
        /// Backing field for DropdownDisplayed. The setter only acts when the value actually
        /// changes.
        /// </summary>
        private bool _DropdownDisplayed;
        /// <summary>
        /// Layer ID the control treats as current. It is -1 for a null value and 0 when the value
        /// does not parse as an int. HasPropertyChanges overwrites it after a pick.
        /// </summary>
        protected int initialValueAsInt;
        /// <summary>
        /// True for one timer interval after the pop-up closes. While it is true,
        /// PnlDropdown_MouseDown will not reopen the pop-up.
        /// </summary>
        private bool DropdownRecentlyClosed;
        /// <summary>
        /// One-shot timer with a 100 ms interval. Its Elapsed handler stops it and clears
        /// DropdownRecentlyClosed.
        /// </summary>
        private System.Timers.Timer DropdownClosedTimer;
        /// <summary>
        /// Set by the expand and collapse handlers and consumed by the next DropdownTree_MouseUp.
        /// This stops a click on an expand triangle from counting as a selection.
        /// </summary>
        private bool NodeRecentlyExpandedOrCollapsed;

        /// <summary>
        /// Standard designer container. It is disposed in Dispose if anything was added to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlDropdown;
        private DevComponents.DotNetBar.ButtonX btnDropdown;
        private DevComponents.DotNetBar.LabelX lblDropdown;

        #endregion

        /// <summary>
        /// Parameterless constructor for the designer. It builds the controls only, with no images,
        /// theming, timer or layer binding.
        /// </summary>
        public ComboPropertyLayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the row for one property of obj. MyProperty, designer and the label helpers come
        /// from BaseProperty, so the base constructor must run first.
        /// </summary>
        public ComboPropertyLayer(BaseDesigner designer, System.ComponentModel.PropertyDescriptor propDesc, object obj, dataSources source, bool forceReadOnly)
            : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();

            // The layer icons must be loaded before any tree node is built, because CreateNode and
            // SetActiveLayerStyle read these fields.
            LoadImages();

            //Label
            ApplyLabel(MyProperty.Name);

            //Control Colors and Theming
            Project.Project.Instance.settings.ThemeControl(this.pnlDropdown);
            // Theming is applied first; the explicit colors below then override the back color it
            // set on the label and panel.
            Project.Project.Instance.settings.ThemeControl(this.btnDropdown);
            Project.Project.Instance.settings.ThemeControl(this.lblDropdown);

            // The label and panel share the combo background so they read as one text box.
            this.lblDropdown.BackColor =Project.Project.Instance.settings.ComboNormalBackColor;
            this.pnlDropdown.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            // The arrow bitmap is drawn at the button's current size, which InitializeComponent
            // has just set.
            this.btnDropdown.Image = GetDropdownImage();
            // These focus handlers switch between the focused and unfocused looks. The
            // DropdownDisplayed setter detaches them while the pop-up is open.
            this.btnDropdown.GotFocus += new System.EventHandler(BtnDropdown_GotFocus);
            this.btnDropdown.LostFocus += new System.EventHandler(BtnDropdown_LostFocus);


            //Events
            if (MyProperty.ReadOnly == true)
            {
                // InitializeComponent wired these three MouseDown handlers. Removing them leaves a
                // read-only row with no way to open the pop-up. Removal with a new delegate works
                // because delegates with the same target and method compare equal.
                this.btnDropdown.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.BtnDropdown_MouseDown);
                this.lblDropdown.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.LblDropdown_MouseDown);
                this.pnlDropdown.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.PnlDropdown_MouseDown);
            }

            //Timer used to detect when the dropdown panel has been closed. This is to prevent the panel from from immediately opening again
            //when clicking on the dropdown button to close the panel.
            DropdownClosedTimer = new System.Timers.Timer();
            // The interval is set after the handler is attached but before any Start call, so the
            // first closing already uses 100 ms.
            DropdownClosedTimer.Elapsed += new ElapsedEventHandler(DropdownClosedTimer_Elapsed);
            // 100 ms is long enough to cover the mouse-down that follows a close caused by
            // clicking the button.
            DropdownClosedTimer.Interval = 100;

            // Stored only; the dropdown always lists layers.
            this.DataSource = source;
        }

        #region Properties

        /// <summary>
        /// Chosen in the constructor.
        /// </summary>
        public dataSources DataSource { get; set; }  // used to set the dropdown to link to the proper source

        /// <summary>
        /// Opening and closing the pop-up happen only through this property. Its setter shows or
        /// hides the form and swaps the event wiring so that at any time either the row's
        /// mouse-down handlers or the tree and form handlers are live, never both. Setting the
        /// current value again does nothing.
        /// </summary>
        public bool DropdownDisplayed
        {
            // Reports the flag only; it does not check whether the form is actually visible.
            get
            {
                return this._DropdownDisplayed;
            }

            // Two transitions: false to true opens, and true to false closes.
            set
            {
                // Opening path. The row must have its panel, and nothing happens when already
                // open.
                if (value == true && this._DropdownDisplayed == false)
                {
                    if (this.pnlDropdown != null)
                    {
                        if (this.btnDropdown != null)
                        {
                            // The focus handlers are detached before focus moves. Without this,
                            // the LostFocus that follows when the pop-up takes focus would switch
                            // the row back to its unfocused look while the list is still shown.
                            this.btnDropdown.GotFocus -= new System.EventHandler(BtnDropdown_GotFocus);
                            this.btnDropdown.LostFocus -= new System.EventHandler(BtnDropdown_LostFocus);
                            this.btnDropdown.Focus();
                        }

                        // The flag is set before ShowDropdownPanel so that any handler it triggers
                        // already sees the pop-up as open.
                        this._DropdownDisplayed = true;
                        // This call creates DropdownForm and DropdownTree on first use. The tree
                        // and form handlers below can only be attached after it; on the very first
                        // opening both fields are still null before this line.
                        this.ShowDropdownPanel();

                        // A read-only property never gets the tree and form handlers, so a pick
                        // cannot be committed.
                        if (this.MyProperty.ReadOnly == false)
                        {
                            // The row's mouse-down handlers are removed while open. A click on the
                            // row then cannot re-enter this setter.
                            this.pnlDropdown.MouseDown -= new MouseEventHandler(this.PnlDropdown_MouseDown);
                            if (this.lblDropdown != null)
                            {
                                this.lblDropdown.MouseDown -= new MouseEventHandler(this.LblDropdown_MouseDown);
                            }
                            if (this.btnDropdown != null)
                            {
                                this.btnDropdown.MouseDown -= new MouseEventHandler(this.BtnDropdown_MouseDown);
                            }

                            if (this.DropdownTree != null)
                            {
                                // Mouse-up and Enter commit the selection; expand and collapse set
                                // the guard flag; mouse-enter makes the hovered node the
                                // selection.
                                this.DropdownTree.MouseUp += new MouseEventHandler(this.DropdownTree_MouseUp);
                                this.DropdownTree.KeyDown += new KeyEventHandler(this.DropdownTree_KeyDown);
                                this.DropdownTree.AfterCollapse += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.DropdownTree_AfterCollapse);
                                this.DropdownTree.AfterExpand += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.DropdownTree_AfterExapnd);
                                this.DropdownTree.NodeMouseEnter += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.DropdownTree_NodeMouseEnter);
                            }

                            if (this.DropdownForm != null)
                            {
                                // Deactivation closes the pop-up when the user clicks anywhere
                                // outside it.
                                this.DropdownForm.Deactivate += new System.EventHandler(this.DropdownForm_Deactivate);
                            }
                        }
                    }
                }
                else if (value == false && this._DropdownDisplayed == true)
                {

                    // Closing path. The flag is cleared first, so a re-entrant set to false from
                    // Deactivate while the form hides is ignored.
                    this._DropdownDisplayed = false;

                    //Used to detect if the dropdown panel has been closed when the button is clicked to close the forum
                    if (this.DropdownClosedTimer != null && this.DropdownClosedTimer.Enabled == false)
                    {
                        this.DropdownRecentlyClosed = true;
                        this.DropdownClosedTimer.Start();
                    }

                    if (this.MyProperty.ReadOnly == false)
                    {
                        if (this.DropdownTree != null)
                        {
                            // These removals mirror the additions made on opening. Each handler is
                            // therefore attached at most once across repeated open and close
                            // cycles.
                            this.DropdownTree.MouseUp -= new MouseEventHandler(this.DropdownTree_MouseUp);
                            this.DropdownTree.KeyDown -= new KeyEventHandler(this.DropdownTree_KeyDown);
                            this.DropdownTree.AfterCollapse -= new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.DropdownTree_AfterCollapse);
                            this.DropdownTree.AfterExpand -= new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.DropdownTree_AfterExapnd);
                            this.DropdownTree.NodeMouseEnter -= new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.DropdownTree_NodeMouseEnter);
                        }
                        if (this.DropdownForm != null)
                        {
                            this.DropdownForm.Deactivate -= new System.EventHandler(this.DropdownForm_Deactivate);
                        }

                        if (this.pnlDropdown != null)
                        {
                            // The row's mouse-down handlers come back so the next click can reopen
                            // the pop-up. The 100 ms guard still blocks the very click that caused
                            // this close.
                            this.pnlDropdown.MouseDown += new MouseEventHandler(this.PnlDropdown_MouseDown);
                        }
                        if (this.lblDropdown != null)
                        {
                            this.lblDropdown.MouseDown += new MouseEventHandler(this.LblDropdown_MouseDown);
                        }
                        if (this.btnDropdown != null)
                        {
                            this.btnDropdown.MouseDown += new MouseEventHandler(this.BtnDropdown_MouseDown);
                        }
                    }

                    if (this.DropdownForm != null)
                    {
                        // The form is hidden but not disposed, so the next opening reuses it and
                        // its tree.
                        this.DropdownForm.Hide();
                    }

                    if (this.btnDropdown != null)
                    {
                        // Focus returns to the button before the focus handlers are attached
                        // again, which restores the ordinary focus-driven look for later focus
                        // changes.
                        this.btnDropdown.Focus();
                        this.btnDropdown.GotFocus += new System.EventHandler(BtnDropdown_GotFocus);
                        this.btnDropdown.LostFocus += new System.EventHandler(BtnDropdown_LostFocus);
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the value for the current selection of objects. isUpdating is held true throughout
        /// so tree handlers ignore events raised meanwhile, and ValueChanged is cleared at the end
        /// because displaying a value is not an edit.
        /// </summary>
        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            // The base class is assumed to update MyProperty.Value, which is read right after.
            base.RenderPropertyValue(value, allSelectionsTheSame);
            this.isUpdating = true;

            // A null value becomes -1, which is used as the no-layer ID.
            if (this.MyProperty.Value == null)
            {
                initialValueAsInt = -1;
            }
            else
            {
                // Any value whose text is not an integer leaves initialValueAsInt at 0, since
                // TryParse writes 0 on failure.
                int.TryParse(this.MyProperty.Value.ToString(), out initialValueAsInt);
            }

            //If not equal, don't set the display text
            if (allSelectionsTheSame == false)
            {
                // Objects with differing layers show this marker instead of a name.
                this.lblDropdown.Text = "[...]";
            }
            else
            {
                // Looks the ID up among the designer's layers. An unknown ID, including -1, gives
                // an empty label instead of a stale name.
                Layer layer = this.designer.EntManager.Layers.FindLayer(this.initialValueAsInt, null);
                if (layer == null)
                {
                    this.lblDropdown.Text = "";
                }
                else
                {
                    this.lblDropdown.Text = layer.Name;
                }
            }
            ValueChanged = false;
            this.isUpdating = false;
        }

        /// <summary>
        /// Aligns the user selection box with the input/value area of the property control
        /// </summary>
        public override void SetLabelWidth(int lblWidth)
        {
            // Example: with lblWidth 97 and a control 366 wide, the panel starts at x 97 and is
            // 269 minus rightPadding wide, so its right edge lines up with the other rows.
            base.SetLabelWidth(lblWidth);
            if (this.pnlDropdown != null)
            {
                //Set the location and width
                this.pnlDropdown.Location = new System.Drawing.Point(lblWidth, this.pnlDropdown.Location.Y);
                this.pnlDropdown.Width = this.Width - lblWidth - rightPadding;
            }
        }

        /// <summary>
        /// Commits a pending pick. It acts only when ValueChanged is set, which the tree's mouse-up
        /// and Enter handlers do just before calling it.
        /// </summary>
        public override bool HasPropertyChanges()
        {


            if (this.ValueChanged == true)
            {
                // With no tree or no selected node it returns false and leaves ValueChanged set,
                // so a later call can still commit.
                if (this.DropdownTree == null)
                {
                    return false;
                }
                if (this.DropdownTree.SelectedNode == null)
                {
                    return false;
                }

                int dropDownValue = 0;
                // The node Tag holds the layer ID as an int; its text form is parsed back. A tag
                // that does not parse skips the label update and the save, yet the method still
                // returns true below.
                if (int.TryParse(this.DropdownTree.SelectedNode.Tag.ToString(), out dropDownValue))
                {
                    // The new ID becomes the current value, so GetNodeWithTag preselects it the
                    // next time the tree is rebuilt.
                    this.initialValueAsInt = dropDownValue;

                    if (this.lblDropdown != null)
                    {
                        this.lblDropdown.Text = this.DropdownTree.SelectedNode.Text;
                    }

                    // Writes the ID into every selected object through the base class.
                    SaveToSelectedObjects(dropDownValue);
                }

                // Cleared after any attempt so the same pick is not saved twice.
                this.ValueChanged = false;


                return true;
            }
            return false;
        }
        #endregion

        #region EventHandlers

        private void lblLabel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A click on the label behaves like a click on the panel.
        /// </summary>
        private void LblDropdown_MouseDown(object sender, MouseEventArgs e)
        {
            PnlDropdown_MouseDown(sender, e);
        }

        /// <summary>
        /// A click on the arrow button behaves like a click on the panel.
        /// </summary>
        private void BtnDropdown_MouseDown(object sender, MouseEventArgs e)
        {
            PnlDropdown_MouseDown(sender, e);
        }

        /// <summary>
        /// Common opening path for the three row controls. It opens only for editable properties
        /// and only when no close happened in the last 100 ms.
        /// </summary>
        void PnlDropdown_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.pnlDropdown != null && MyProperty.ReadOnly == false && this.DropdownRecentlyClosed == false)
            {
                this.DropdownDisplayed = true;
            }
        }

        private void BtnDropdown_GotFocus(object sender, EventArgs e)
        {
            ChangeToFocusedAppearance();
        }

        private void BtnDropdown_LostFocus(object sender, EventArgs e)
        {
            ChangeToUnfocusedAppearance();
        }

        /// <summary>
        /// Commits the node under the pointer and closes. While RenderPropertyValue is running it
        /// does nothing.
        /// </summary>
        private void DropdownTree_MouseUp(object sender, MouseEventArgs e)
        {
            if (isUpdating) return;

            // A mouse-up that ended an expand or collapse click only clears the flag. The pop-up
            // stays open and nothing is saved.
            if (NodeRecentlyExpandedOrCollapsed == true)
            {
                this.NodeRecentlyExpandedOrCollapsed = false;
                return;
            }

            // The node was made current by the NodeMouseEnter handler. HasPropertyChanges reads it
            // as SelectedNode.
            this.ValueChanged = true;
            HasPropertyChanges();
            this.DropdownDisplayed = false;
        }

        /// <summary>
        /// Used for the DropdownTree_MouseUp method so a value is not chosen when the node is expanded or collapsed due to a mouse click
        /// on the expand/collapse node indicator.
        /// </summary>
        private void DropdownTree_AfterCollapse(object sender, DevComponents.AdvTree.AdvTreeNodeEventArgs e)
        {
            // Consumed by the next DropdownTree_MouseUp.
            this.NodeRecentlyExpandedOrCollapsed = true;
        }

        /// <summary>
        /// Used for the DropdownTree_MouseUp method so a value is not chosen when the node is expanded or collapsed due to a mouse click
        /// on the expand/collapse node indicator.
        /// </summary>
        private void DropdownTree_AfterExapnd(object sender, DevComponents.AdvTree.AdvTreeNodeEventArgs e)
        {
            // Consumed by the next DropdownTree_MouseUp.
            this.NodeRecentlyExpandedOrCollapsed = true;
        }

        /// <summary>
        /// Used for the DropdownTree_MouseUp method to ensure that the correct node is selected as there are occasions that the
        /// mouse pointer stops hovering over a node, and is in fact far from said node, but is still stating that it is selected. 
        /// </summary>
        void DropdownTree_NodeMouseEnter(object sender, TreeNodeMouseEventArgs e)
        {
            // Only nodes of this control's own tree are accepted.
            if (e.Node != null && e.Node.TreeControl == this.DropdownTree)
            {
                if (this.DropdownTree != null)
                {
                    this.DropdownTree.SelectedNode = e.Node;
                }
            }
        }

        /// <summary>
        /// Keyboard control while the tree has focus.
        /// </summary>
        private void DropdownTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                // Escape closes without saving; the value and label stay as they were.
                this.DropdownDisplayed = false;
                return;
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                // Enter follows the same commit path as a mouse-up, including the isUpdating
                // guard.
                if (isUpdating) return;

                ValueChanged = true;
                HasPropertyChanges();
                this.DropdownDisplayed = false;
            }
        }

        private void DropdownForm_Deactivate(object sender, EventArgs e)
        {
            //This will catch the case when there is a click somewhere else on screen so the previous node selected
            //will be used for this dropdown value
            if (this.DropdownDisplayed == false && this.DropdownForm != null)
            {
                this.DropdownForm.Deactivate -= new System.EventHandler(this.DropdownForm_Deactivate);
            }
            // Closes without saving, so a pick is saved only by mouse-up or Enter.
            this.DropdownDisplayed = false;
        }

        /// <summary>
        /// Used to determine if the panel recently was closed by a click on the dropdown button, so when the button is pressed it is not immediately reopened
        /// </summary>
        private void DropdownClosedTimer_Elapsed(object sender, System.EventArgs e)
        {
            // Stopping makes the timer one-shot; without it the flag would be cleared every 100 ms
            // for nothing.
            this.DropdownClosedTimer.Stop();
            this.DropdownRecentlyClosed = false;
        }
        #endregion

        #region Dialog UI
        /// <summary>
        /// Builds and places the pop-up. The form and tree are created if needed, layer nodes are
        /// rebuilt, the size comes from the node count, and the form is placed under the row, moved
        /// left or above when it would leave the screen. Returns early if the project or its
        /// settings are not available, because the form colors come from settings.
        /// </summary>
        public void ShowDropdownPanel()
        {
            if (this.pnlDropdown == null || Project.Project.Instance == null)
            {
                return;
            }

            if (Project.Project.Instance.settings == null)
            {
                return;
            }

            //Clear and call buildtreepopulation
            this.InitializeDropdownPanel();
            // Must run after InitializeDropdownPanel, which creates the tree and the "active"
            // style that SetActiveLayerStyle reads.
            this.SetUpDropdownTree();
            this.ChangeToFocusedAppearance();

            //Show the panel and located so it appears just below the dropdown text box for the property
            Point pnlLocation = this.pnlDropdown.PointToScreen(new Point(0, 0));

            // Example: the panel's top-left on screen is (500, 300) and it is 24 high. The pop-up
            // then starts at (499, 323), one pixel left and overlapping the panel's bottom border.
            int locX = pnlLocation.X - 1;
            int locY = pnlLocation.Y + this.pnlDropdown.Height - 1;

            // Bounds of the screen showing this control. Its Width and Height are compared with
            // the pop-up's screen coordinates below.
            Rectangle displayRectangle = Screen.FromControl(this).Bounds;

            //Ensure minimum width is displayed
            int dropTreeWidth = DropdownTreeMinWidth;
            // A panel at least 210 wide gives its own width to the pop-up. A narrower panel gets
            // 210, which may push the pop-up off the right side of the screen.
            if (this.pnlDropdown.Size.Width >= dropTreeWidth)
            {
                dropTreeWidth = this.pnlDropdown.Size.Width;
            }
            else if (locX + dropTreeWidth > displayRectangle.Width)
            {
                ///Move the dropdown to the left to fit on the screen
                ///this is done to the left not right because of weird issue with SendKeys
                if (locX - (dropTreeWidth - this.pnlDropdown.Size.Width) >= displayRectangle.X)
                {
                    // Example: panel width 150 and pop-up width 210, so the pop-up shifts 60 px
                    // left and its right edge stays level with the panel's. The shift is skipped
                    // if it would cross the screen's left edge.
                    locX = locX - (dropTreeWidth - this.pnlDropdown.Size.Width);
                }
            }

            //Determine the number of nodes to display
            int nodeHeights = 0;
            if (this.DropdownTree.Nodes != null)
            {
                foreach (var node in this.DropdownTree.Nodes)
                {
                    if (node is DevComponents.AdvTree.Node)
                    {
                        // Counts every node and all descendants at 20 px each. Example: 3 layers
                        // with 2 children each gives 9 nodes, which is 180 px.
                        this.GetNodeHeights((DevComponents.AdvTree.Node)node, ref nodeHeights);
                    }
                }
            }

            // Example: 16 nodes is 320 px, clamped to 300 with a scroll bar. 2 nodes is 40 px,
            // raised to 60.
            if (nodeHeights > DropdownTreeMaxHeight)
            {
                nodeHeights = DropdownTreeMaxHeight;
                this.DropdownTree.VScrollBarVisible = true;
            }
            else
            {
                //60 is a workable default size to display some rows before a scroll bar needs to be shown
                this.DropdownTree.VScrollBarVisible = false;
                if (nodeHeights < DropdownTreeMinHeight)
                {
                    nodeHeights = DropdownTreeMinHeight;
                }
            }

            //Show the dropdown above the text box when it does not fit below it but does fit above it
            if (locY + nodeHeights > displayRectangle.Height && locY - (nodeHeights + this.pnlDropdown.Height) >= displayRectangle.Y)
            {
                // Example: locY 1050, height 60 and a screen 1080 high overflow the bottom. The
                // pop-up moves up by 84 (height plus panel) to sit above the row, but only if that
                // stays on the screen.
                locY -= (nodeHeights + this.pnlDropdown.Height);
            }

            //Set the location and show the drop down panel
            this.DropdownForm.Size = new Size(dropTreeWidth, nodeHeights);
            // Minimum and maximum are pinned to the same size, so the form keeps exactly the
            // computed size.
            this.DropdownForm.MinimumSize = new Size(dropTreeWidth, nodeHeights);
            this.DropdownForm.MaximumSize = new Size(dropTreeWidth, nodeHeights);

            this.DropdownForm.Location = new Point(locX, locY);
            this.DropdownForm.Show();

            // collpase all before expanding all when opening dialog as some nodes might not show properly. 
            // specifically they appear to start open, but if not in one of the first positions they appear to be blank children until you click to expand
            // when it will then be normal.
            // Forcing open again forces them to format as expected.
            this.DropdownTree.CollapseAll();
            // ExpandAll leaves every node visible, which the height count above assumed.
            this.DropdownTree.ExpandAll();

            //Set the selected node, to the current value of the property if it exists
            if (this.MyProperty.Value is int)
            {
                // The current value is read again here, so the highlighted node follows the
                // property even if initialValueAsInt differs. Values that are not boxed ints
                // select nothing here.
                int layerId = (int)this.MyProperty.Value;
                Node itemNode = FindNodeForLayerID(layerId);
                if (itemNode != null)
                {
                    this.DropdownTree.SelectedNode = itemNode;
                    // This icon replaces the active-layer or spacer icon on that node. Because
                    // nodes are rebuilt on every opening, it does not carry over.
                    itemNode.Image = this.CurrentLayer;
                }

            }
        }

        /// <summary>
        /// Depth-first search of all top-level nodes. It returns the first node whose Tag equals
        /// the ID, or null when none matches.
        /// </summary>
        Node FindNodeForLayerID(int layerID)
        {
            foreach (var n in this.DropdownTree.Nodes)
            {
                Node match = FindNodeForLayerID(layerID, n as Node);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }
        /// <summary>
        /// Find a node using recursive with the ID and it's tag, then return the node. 
        /// </summary>
        /// <param name="layerID"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        Node FindNodeForLayerID(int layerID, Node node)
        {
            // Entries that are not Node become null through the "as" cast and end that branch.
            if (node == null)
            {
                return null;
            }
            // The tag must be a boxed int; a tag of any other type never matches, even when its
            // text equals the ID.
            if (node.Tag is int id)
            {
                if (id == layerID)
                {
                    return node;
                }
            }
            // Children are searched in tree order, so with duplicate IDs the earliest match in
            // pre-order wins.
            foreach (var n in node.Nodes)
            {
                Node match = FindNodeForLayerID(layerID, n as Node);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the pop-up form and tree once; later calls do nothing. resumeForm pairs each
        /// SuspendLayout on the form with exactly one ResumeLayout at the end.
        /// </summary>
        private void InitializeDropdownPanel()
        {

            bool resumeForm = false;

            //Used to ensure that an extraneous window never appears for the dropdown panel
            if (this.DropdownForm == null)
            {
                resumeForm = true;
                // Settings are read here without a null check; ShowDropdownPanel has already
                // checked them.
                this.DropdownForm = new System.Windows.Forms.Form();
                this.DropdownForm.SuspendLayout();
                this.DropdownForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                this.DropdownForm.ControlBox = false;
                this.DropdownForm.ShowInTaskbar = false;
                this.DropdownForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                this.DropdownForm.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            }


            if (this.DropdownTree == null)
            {
                // When the form already existed, its layout is suspended here while the tree is
                // added.
                if (resumeForm == false)
                {
                    resumeForm = true;
                    this.DropdownForm.SuspendLayout();
                }

                this.DropdownTree = new AdvTree();

                ((System.ComponentModel.ISupportInitialize)(this.DropdownTree)).BeginInit();
                this.DropdownTree.SuspendLayout();
                this.DropdownTree.Name = "DropdownTree";
                this.DropdownTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
                this.DropdownTree.BackgroundStyle.Class = "TreeBorderKey";
                this.DropdownTree.BackgroundStyle.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;

                //
                // DropdownTree Columns
                //

                DevComponents.AdvTree.ColumnHeader columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
                DevComponents.AdvTree.ColumnHeader columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
                DevComponents.AdvTree.ColumnHeader columnHeader3 = new DevComponents.AdvTree.ColumnHeader();
                columnHeader1.CellsBackColor = System.Drawing.Color.White;
                columnHeader1.MinimumWidth = 32;
                columnHeader1.Name = "columnHeader1";
                columnHeader1.StretchToFill = true;
                columnHeader1.Text = "Name";
                // The name column starts at 125 px and stretches to fill; the two icon columns
                // auto-size from 24 px.
                columnHeader1.Width.Absolute = 125;

                columnHeader2.CellsBackColor = System.Drawing.Color.White;
                columnHeader2.MinimumWidth = 24;
                columnHeader2.Name = "columnHeader2";
                columnHeader2.Text = "Editable";
                columnHeader2.Width.Absolute = 24;
                columnHeader2.Width.AutoSize = true;

                columnHeader3.CellsBackColor = System.Drawing.Color.White;
                columnHeader3.MinimumWidth = 24;
                columnHeader3.Name = "columnHeader3";
                columnHeader3.Text = "Color Mode";
                columnHeader3.Width.Absolute = 24;
                columnHeader3.Width.AutoSize = true;

                this.DropdownTree.Columns.Add(columnHeader1);
                this.DropdownTree.Columns.Add(columnHeader2);
                this.DropdownTree.Columns.Add(columnHeader3);


                //
                // DropdownTree Styles
                // 

                DevComponents.DotNetBar.ElementStyle elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
                DevComponents.DotNetBar.ElementStyle elementStyle2 = new DevComponents.DotNetBar.ElementStyle();
                elementStyle1.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
                elementStyle1.Name = "elementStyle1";
                elementStyle1.TextColor = System.Drawing.Color.FromArgb(255, 255, 255);
                elementStyle2.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
                elementStyle2.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
                // This style is added second, so it sits at Styles[1], the index
                // SetActiveLayerStyle uses to make the active layer bold.
                elementStyle2.Name = "active";

                this.DropdownTree.ColumnStyleNormal = elementStyle1;
                this.DropdownTree.NodeStyle = elementStyle1;
                this.DropdownTree.NodeStyleExpanded = elementStyle1;
                this.DropdownTree.Styles.Add(elementStyle1);
                this.DropdownTree.Styles.Add(elementStyle2);

                this.DropdownTree.ColumnsVisible = false;
                // Double-click does not toggle nodes, so only the triangle expands or collapses
                // them. Those are the clicks the expand and collapse guard filters out.
                this.DropdownTree.DoubleClickTogglesNode = false;
                this.DropdownTree.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
                this.DropdownTree.ExpandWidth = 16;
                this.DropdownTree.Font = new System.Drawing.Font("Segoe UI", 9F);
                this.DropdownTree.GridColumnLines = false;
                this.DropdownTree.Indent = 8;
                // Typing does not jump to nodes, leaving keys to the KeyDown handler for Escape
                // and Enter.
                this.DropdownTree.KeyboardSearchEnabled = false;
                this.DropdownTree.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
                this.DropdownTree.Margin = new System.Windows.Forms.Padding(0);
                this.DropdownTree.NodeHorizontalSpacing = 0;
                this.DropdownTree.PathSeparator = ";";
                // The tree draws no selection box; the selection shows only through node styling.
                this.DropdownTree.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.None;
                this.DropdownTree.TabIndex = 0;
                this.DropdownTree.TileGroupLineColor = System.Drawing.Color.White;
                this.DropdownTree.MultiSelect = false;
                this.DropdownTree.HScrollBarVisible = false;

                //
                // Set Add Controls 
                //
                this.DropdownForm.Controls.Add(this.DropdownTree);

                //Formatting
                this.DropdownTree.Dock = System.Windows.Forms.DockStyle.Fill;

                this.DropdownTree.BackgroundStyle.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
                this.DropdownTree.BackgroundStyle.BorderColor = Project.Project.Instance.settings.ComboDropdownFormBorderColor;
                this.DropdownTree.BackgroundStyle.BorderColor2 = Project.Project.Instance.settings.ComboDropdownFormBorderColor;
                this.DropdownTree.ForeColor = Project.Project.Instance.settings.FontColor;
                // Styles[0] is the normal style added above; its fixed white text is replaced by
                // the theme font color.
                this.DropdownTree.Styles[0].TextColor = Project.Project.Instance.settings.FontColor;

                ((System.ComponentModel.ISupportInitialize)(this.DropdownTree)).EndInit();
                this.DropdownTree.ResumeLayout(false);
            }

            if (resumeForm == true)
            {
                // Runs once for each suspend above.
                this.DropdownForm.ResumeLayout();
            }
        }

        /// <summary>
        /// Used to add the objects to the dropdown tree, both the group(s) and the strings
        /// </summary>
        private void SetUpDropdownTree()
        {
            // Any missing link up to the layer list leaves the tree as it was.
            if (this.DropdownTree == null || this.designer == null) return;
            if (this.designer.EntManager == null) return;
            if (this.designer.EntManager.Layers == null) return;

            // Updates are paused so the clear and the rebuild are drawn once.
            IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(this.DropdownTree);

            // Old nodes are disposed, not just removed, before the layers are added again.
            this.DropdownTree.ClearAndDisposeAllNodes();

            // Top-level layers come in the order GetLayers returns; only children are sorted by
            // name, in CreateNode.
            foreach(Layer layer in designer.EntManager.Layers.GetLayers)
            {
                DropdownTree.Nodes.Add(CreateNode(layer));
            }
            if (this.DropdownTree.Nodes.Count > 0)
            {
                if (designer.EntManager.Layers.ActiveLayer == null)
                {
                    // With no active layer, the first top-level node gets the active icon and bold
                    // style instead.
                    SetActiveLayerStyle(this.DropdownTree.Nodes[0]);
                }

                if (this.lblDropdown != null)
                {
                    Node selected = null;
                    // Selects the first node, depth-first, whose ID equals initialValueAsInt.
                    // ShowDropdownPanel may then select again based on MyProperty.Value.
                    foreach (var node in this.DropdownTree.Nodes)
                    {
                        if (node is DevComponents.AdvTree.Node)
                        {
                            selected = GetNodeWithTag((DevComponents.AdvTree.Node)node);
                            if (selected != null)
                            {
                                this.DropdownTree.SelectedNode = selected;
                                break;
                            }
                        }
                    }
                }
            }

            IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(this.DropdownTree);
        }

        /// <summary>
        /// Builds and populates the dropdown tree needed for the view
        /// </summary>
        private DevComponents.AdvTree.Node CreateNode(Layer layer, int level = 0)
        {


            // Builds one node and, recursively, all of its descendants.
            DevComponents.AdvTree.Node nodeWithTag = new DevComponents.AdvTree.Node();

            // The tag stays a boxed int; the lookups test for int and HasPropertyChanges parses
            // its text.
            nodeWithTag.Tag = layer.ID;
            nodeWithTag.Text = layer.Name;
            // The icon cells after the text cell follow the hidden column order: layer mode, then
            // color mode.
            nodeWithTag.Cells.Add(LayerModeCell(layer.Mode, layer.HasChildren, layer.ParentModeLock));
            nodeWithTag.Cells.Add(ColorModeCell(layer.ColorMode,layer.Color, layer.HasChildren, layer.ParentColorLock));
            if (layer.IsSystemLayer)
            {
                nodeWithTag.Editable = false; // Cells do not respect this property. 
            }

            nodeWithTag.DragDropEnabled = false;
            // Reference comparison: only the exact active layer object gets the active style.
            if (layer == this.designer.EntManager.Layers.ActiveLayer)
            {
                SetActiveLayerStyle(nodeWithTag);
            }
            else
            {
                // The spacer keeps names of other nodes level with the active node's text.
                nodeWithTag.Image = IXRARIX.BaseDesigner.Properties.Resources.spacer16;
            }

            if (layer.HasChildren)
            {
                // Children are sorted by name at every depth before being added.
                foreach (Layer child in layer.GetChildren.OrderBy(x => x.Name))
                {
                    nodeWithTag.Nodes.Add(CreateNode(child, level + 1));
                }
                // Expanding here keeps children visible; ShowDropdownPanel later collapses and
                // expands the whole tree anyway.
                nodeWithTag.Expand();
            }
            return nodeWithTag;
        }

        /// <summary>
        /// Icon-only cell for the layer's visibility or edit mode. The Tag string marks which cell
        /// it is.
        /// </summary>
        private Cell LayerModeCell(Layer.Modes mode, bool hasChildren = false, bool isLocked = false)
        {
            Cell iconCell = new Cell
            {
                Tag = "LayerMode",
                Images = { Image = GetLayerModeImage(mode, hasChildren, isLocked) },
                Editable = false
            };

            return iconCell;
        }

        private Image GetLayerModeImage(Layer.Modes mode, bool hasChildren = false, bool isLocked = false)
        {
            // A lock inherited from a parent wins over the layer's own mode.
            if (isLocked)
            {
                return LayerLocked;
            }

            // Any mode not listed, editable or otherwise, shows the edit icon.
            switch (mode)
            {
                case Layer.Modes.Hidden:
                    return LayerHidden;
                case Layer.Modes.Locked:
                    return LayerLocked;
                case Layer.Modes.ByLayer:
                    return ByLayer;
                default:
                    return LayerEditable;
            }
        }

        /// <summary>
        /// Icon-only cell for the layer's color mode.
        /// </summary>
        private Cell ColorModeCell(Layer.ColorModes mode, System.Drawing.Color color, bool hasChildren = false, bool isLocked = false)
        {
            Cell iconCell = new Cell
            {
                Tag = "ColorMode",
                Editable = false,
                Images = { Image = GetColorModeImage(mode, color, hasChildren, isLocked) }
            };
            return iconCell;
        }

        private Image GetColorModeImage(Layer.ColorModes mode, System.Drawing.Color color, bool hasChildren = false, bool isLocked = false)
        {
            // A color lock inherited from a parent shows the lock resource icon.
            if (isLocked)
            {
                return IXRARIX.BaseDesigner.Properties.Resources.lock_16;
            }
            if (mode == Layer.ColorModes.ByLayer)
            {
                // ByLayer colors are shown as a 15 by 15 swatch filled with the layer's color,
                // made new for every node.
                Bitmap image = new Bitmap(15, 15);
                using (Graphics gfx = Graphics.FromImage(image))
                using (SolidBrush brush = new SolidBrush(color))
                {
                    gfx.FillRectangle(brush, 0, 0, image.Width, image.Height);
                }
                return image;
            }
            else if (hasChildren == true) // has child nodes with locked settings, but this layer doesn't lock
            {
                return ByLayer;
            }
            return ColorByEntity;
        }

        private void SetActiveLayerStyle(Node n)
        {
            // Uses Styles[1], the bold "active" style, so InitializeDropdownPanel must have run
            // first.
            n.Image = ActiveLayer;
            n.Style = DropdownTree.Styles[1];
        }

        /// <summary>
        /// Load the new icons
        /// </summary>
        private void LoadImages()
        {
            //Image size (X,Y) - 32 is fine, remains visible at 16px, just a little soft, 12 looks really rough again. 
            int size = 16;

            // Each icon is fetched at 16 px; the names are the icon keys used by IconHelper.
            LayerHidden = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerHidden", size);
            LayerLocked = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerLock", size);
            ByLayer = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Layers", size);
            LayerEditable = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerEdit", size);
            ColorByEntity = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerColorByEntity", size);
            ActiveLayer = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("LayerSelected", size);
            CurrentLayer = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("pressed", size);
        }

        /// <summary>
        /// Used to determine the number of nodes to display in the dropdown tree so the correct height can be used
        /// </summary>
        private void GetNodeHeights(DevComponents.AdvTree.Node node, ref int height)
        {
            // Adds 20 for this node, then recurses into every child whether or not the node is
            // expanded.
            height = height + DropdownNodeHeight;

            if (node.HasChildNodes == true)
            {
                foreach (var childNode in node.Nodes)
                {
                    if (childNode is DevComponents.AdvTree.Node)
                    {
                        // The running total is passed by ref, so every level adds to the same sum.
                        this.GetNodeHeights((DevComponents.AdvTree.Node)childNode, ref height);
                    }
                }
            }
        }

        private DevComponents.AdvTree.Node GetNodeWithTag(DevComponents.AdvTree.Node node)
        {
            // Matches only a tag whose runtime type is exactly Int32 and equals initialValueAsInt.
            // A value of -1 or an unmatched ID selects nothing.
            if (node.Tag != null && node.Tag.GetType() == typeof(System.Int32) && (int)node.Tag == this.initialValueAsInt)
            {
                return node;
            }

            // Depth-first: the node itself is checked before its children, and the first hit ends
            // the search.
            if (node.HasChildNodes == true)
            {
                foreach (var childNode in node.Nodes)
                {
                    if (childNode is DevComponents.AdvTree.Node)
                    {
                        DevComponents.AdvTree.Node foundNode = GetNodeWithTag((DevComponents.AdvTree.Node)childNode);
                        if (foundNode != null)
                        {
                            return foundNode;
                        }
                    }
                }
            }

            //Did not find the node
            return null;
        }

        /// <summary>
        /// Draws the down arrow as a transparent bitmap the size of the button, or returns null
        /// when the button is missing or too small.
        /// </summary>
        private Image GetDropdownImage()
        {

            if (this.btnDropdown != null)
            {
                // Width 5 is the least that holds the 5-pixel top row of the arrow.
                if (this.btnDropdown.Size.Width >= 5)
                {
                    if (this.btnDropdown.Size.Height >= 3)
                    {
                        //Draw Triangle, looks better without all the border lines drawn in
                        int x = (int)Math.Ceiling((this.btnDropdown.Size.Width) / 2.0) - 1;
                        // Example: a 15 by 20 button gives x 7, y 11. The rows are one pixel at y
                        // 11, three at y 10 from x 6 to 8, and five at y 9 from x 5 to 9, a small
                        // downward triangle just below center.
                        int y = (int)Math.Ceiling((this.btnDropdown.Size.Height) / 2.0) + 1;

                        Image image = new Bitmap(this.btnDropdown.Size.Width, this.btnDropdown.Size.Height);
                        using (Graphics gr = Graphics.FromImage(image))
                        {
                            gr.Clear(Color.Transparent);
                            // The arrow uses the button's fore color at the time it is drawn; it
                            // is not redrawn when the theme changes.
                            Pen p = new Pen(this.btnDropdown.ForeColor);
                            gr.DrawLine(p, new Point(x, y), new Point(x, y - 2));
                            gr.DrawLine(p, new Point(x - 1, y - 1), new Point(x + 1, y - 1));
                            gr.DrawLine(p, new Point(x - 2, y - 2), new Point(x + 2, y - 2));
                            p.Dispose();
                        }

                        return image;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Highlights the row as active: a selected background and a single-line border on the
        /// label, and a selected color on the button.
        /// </summary>
        private void ChangeToFocusedAppearance()
        {
            //Change the colors
            if (this.lblDropdown != null)
            {
                // Settings are read without a null check; Project.Project.Instance must be loaded
                // when focus changes.
                this.lblDropdown.BackColor = Project.Project.Instance.settings.ComboSelectedBackColor;
                this.lblDropdown.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            }
            if (this.btnDropdown != null)
            {
                this.btnDropdown.BackColor = Project.Project.Instance.settings.ComboSelectedBtnColor;
            }
        }

        /// <summary>
        /// Restores the resting look: the normal combo background with no border, and the general
        /// background on the button.
        /// </summary>
        private void ChangeToUnfocusedAppearance()
        {
            if (this.lblDropdown != null)
            {
                this.lblDropdown.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
                this.lblDropdown.BorderType = DevComponents.DotNetBar.eBorderType.None;
            }
            if (this.btnDropdown != null)
            {
                this.btnDropdown.BackColor = Project.Project.Instance.settings.BackGroundColor;
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Besides the designer container, this releases the timer and the pop-up form, and
        /// disposing the form also disposes the tree it contains. Both fields are cleared so a
        /// later call finds nothing to use.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                this.DropdownClosedTimer?.Dispose();
                this.DropdownForm?.Dispose();
                this.DropdownForm = null;
                this.DropdownTree = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the row: a bordered panel holding the value label and the arrow button,
        /// anchored so the panel and label stretch with the row while the button stays on the
        /// right. All three MouseDown events go to PnlDropdown_MouseDown. The base label lblLabel
        /// is reordered with SetChildIndex together with the panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlDropdown = new System.Windows.Forms.Panel();
            this.lblDropdown = new DevComponents.DotNetBar.LabelX();
            this.btnDropdown = new DevComponents.DotNetBar.ButtonX();
            this.pnlDropdown.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDropdown
            // 
            this.pnlDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDropdown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDropdown.Controls.Add(this.lblDropdown);
            this.pnlDropdown.Controls.Add(this.btnDropdown);
            this.pnlDropdown.Location = new System.Drawing.Point(97, 2);
            this.pnlDropdown.Name = "pnlDropdown";
            this.pnlDropdown.Size = new System.Drawing.Size(266, 24);
            this.pnlDropdown.TabIndex = 12;
            this.pnlDropdown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PnlDropdown_MouseDown);
            // 
            // lblDropdown
            // 
            this.lblDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDropdown.BackColor = System.Drawing.Color.Transparent;
            this.lblDropdown.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDropdown.Location = new System.Drawing.Point(1, 1);
            this.lblDropdown.Margin = new System.Windows.Forms.Padding(1);
            this.lblDropdown.Name = "lblDropdown";
            this.lblDropdown.Size = new System.Drawing.Size(245, 20);
            this.lblDropdown.TabIndex = 1;
            this.lblDropdown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LblDropdown_MouseDown);
            // 
            // btnDropdown
            // 
            this.btnDropdown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDropdown.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnDropdown.Location = new System.Drawing.Point(248, 1);
            this.btnDropdown.Margin = new System.Windows.Forms.Padding(1);
            this.btnDropdown.Name = "btnDropdown";
            this.btnDropdown.Size = new System.Drawing.Size(15, 20);
            this.btnDropdown.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDropdown.TabIndex = 0;
            this.btnDropdown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BtnDropdown_MouseDown);
            // 
            // ComboPropertyLayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
            this.Controls.Add(this.pnlDropdown);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ComboPropertyLayer";
            this.Size = new System.Drawing.Size(366, 32);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.pnlDropdown, 0);
            this.pnlDropdown.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
