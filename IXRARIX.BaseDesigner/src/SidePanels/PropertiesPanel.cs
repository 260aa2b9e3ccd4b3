using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using static IXRARIX.BaseDesigner.Information.Product;
using IXRARIX.BaseDesigner.PropertyPanel;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.AdvTree;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.SidePanels
{
    using Project = IXRARIX.Project;
    public class PropertiesPanel : BasePropertiesPanel
    {
        private System.ComponentModel.IContainer components;

        public PropertiesPanel(BaseDesigner myDesigner) : base(myDesigner)
        {
            InitializeComponent();
            designer = myDesigner;
        }

        public PropertiesPanel() : base()
        {
            InitializeComponent();
        }

        public override void SetProperties(object objClass)
        {
            // A new instance is made on every call, so values edited earlier are not carried over.
            CustomClass obj = new CustomClass();
            advPropertyGrid1.SelectedObject = obj;

            // The grid names this row after the Img property of CustomClass. If no row has that
            // text, neither the symbol cells nor the item panel are added.
            DevComponents.AdvTree.Node n = advPropertyGrid1.PropertyTree.FindNodeByCellText("Img");
            if (n != null)
            {
                // The cells are cleared first so the row ends with exactly two cells: the "Symbol"
                // label and the image value.
                n.Cells.Clear();
                n.Cells.Add(new Cell("Symbol"));
                Cell c = new Cell();
                c.Images.Image = IXRARIX.BaseDesigner.Properties.Resources.sesnor;
                c.ImageAlignment = eCellPartAlignment.FarCenter;
                n.Cells.Add(c);

                // Use ItemPanel either directly or within Hosted control
                ItemPanel ipl = new ItemPanel();
                ipl.Width = 60;
                ipl.Height = 128;
                ipl.AutoSize = false;
                ipl.LayoutOrientation = eOrientation.Vertical;
                ipl.Dock = DockStyle.Fill;
                ipl.AutoScroll = true; // Add some items to panel
                List<ButtonItem> symbols = new List<ButtonItem>();
                // This builds 20 entries, each an icon plus two labels, from "Item 0" and "[ 0 ]"
                // up to "Item 19" and "[ 19 ]".
                for (int i = 0; i < 20; i++)
                {
                    ItemContainer ic = new ItemContainer();
                    ButtonItem btnItem = new ButtonItem();
                    btnItem.ImageFixedSize = new Size(18, 18);
                    btnItem.Image = IXRARIX.BaseDesigner.Properties.Resources.sesnor;
                    ic.SubItems.Add(btnItem);
                    ic.Size = new Size(96, 24);
                    ic.ShowSubItems = true;
                    ic.Stretch = true;
                    ic.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
                    ic.Expanded = true;
                    ic.TitleVisible = false;
                    LabelItem li = new LabelItem();
                    li.Text = "Item " + i.ToString();
                    ic.SubItems.Add(li);

                    LabelItem li1 = new LabelItem();
                    li1.Text = "[ " + i.ToString() + " ]";
                    ic.SubItems.Add(li1);

                    ipl.Items.Add(ic);
                }

                Node myNode = new Node();
                myNode.Cells.Clear();
                myNode.Cells.Add(new Cell("Item Panel"));
                Cell c1 = new Cell();
                c1.HostedControl = ipl;
                myNode.Cells.Add(c1);

                // The panel is appended as a new top-level row at the end of the grid's tree,
                // hosted in its second cell.
                advPropertyGrid1.PropertyTree.Nodes.Add(myNode);

            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.advPropertyGrid1 = new DevComponents.DotNetBar.AdvPropertyGrid();
            this.panelBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.advPropertyGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblNoProperties
            // 
            this.lblNoProperties.Size = new System.Drawing.Size(289, 107);
            // 
            // propPanel
            // 
            this.propPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.propPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.propPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.propPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.propPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.propPanel.Style.GradientAngle = 90;
            // 
            // panelBorder
            // 
            this.panelBorder.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelBorder.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelBorder.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelBorder.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelBorder.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelBorder.Style.GradientAngle = 90;
            // 
            // advPropertyGrid1
            // 
            this.advPropertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.advPropertyGrid1.BackColor = System.Drawing.Color.White;
            this.advPropertyGrid1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.advPropertyGrid1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.advPropertyGrid1.GridLinesColor = System.Drawing.Color.Transparent;
            this.advPropertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.advPropertyGrid1.Margin = new System.Windows.Forms.Padding(0);
            this.advPropertyGrid1.Name = "advPropertyGrid1";
            this.advPropertyGrid1.PropertySort = DevComponents.DotNetBar.ePropertySort.None;
            this.advPropertyGrid1.Size = new System.Drawing.Size(289, 405);
            this.advPropertyGrid1.SubPropertiesDefaultSort = DevComponents.DotNetBar.ePropertySort.Categorized;
            this.advPropertyGrid1.TabIndex = 0;
            this.advPropertyGrid1.Text = "advPropertyGrid1";
            // 
            // PropertiesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.advPropertyGrid1);
            this.Name = "PropertiesPanel";
            this.Size = new System.Drawing.Size(289, 405);
            this.Controls.SetChildIndex(this.advPropertyGrid1, 0);
            this.Controls.SetChildIndex(this.lblNoProperties, 0);
            this.Controls.SetChildIndex(this.panelBorder, 0);
            this.panelBorder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.advPropertyGrid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevComponents.DotNetBar.AdvPropertyGrid advPropertyGrid1;
    }
    public class ItmPnl
    {
        private string _Text;
        private string _Name;

        public ItmPnl()
        {
            
        }

        public ItmPnl(string text, string name)
        {
            this._Text = text;
            this._Name = name;
        }

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
    }
    /// <summary>
    /// This is the sample object shown in the properties grid. Attributes on each property pick the
    /// editor used for it.
    /// </summary>
    public class CustomClass : System.ComponentModel.INotifyPropertyChanged
    {
        private System.Drawing.Image img;
        private ObjectType kind;
        private IXRARIX.BaseDesigner.Drawing.Vector3 location;
        private int _IntegerValue = 0;
        private double _DoubleValue = 0;
        private int _SliderEditor = 0;
        private string _MultiStringOption = null;
        private string _MultiSelect = null;

        public CustomClass()
        { }

        public System.Drawing.Image Img
        {
            get
            {
                return img;
            }
            set
            {
                img = value;
            }
        }

        public ObjectType Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Kind"));
            }
        }

        public IXRARIX.BaseDesigner.Drawing.Vector3 Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Location"));
            }
        }

        /// <summary>
        /// The setter stores any value; the 0 to 100 bounds live only in the attribute. DoubleValue
        /// below works the same way.
        /// </summary>
        [PropertyIntegerEditor(0,100)]
        [Description("Uses integer value editor with min and max values defined. Min=0, Max=100")]
        public int IntegerValue
        {
            get
            {
                return _IntegerValue;
            }
            set
            {
                _IntegerValue = value;
            }
        }
        [PropertyDoubleEditor(0,100)]
        [Description("Uses double value editor with min and max values defined. Min=0, Max=100")]
        public double DoubleValue
        {
            get
            {
                return _DoubleValue;
            }
            set
            {
                _DoubleValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DoubleValue"));
            }
        }

        [PropertySliderEditor(-10, 20, true, 40)]
        [Description("Office style slider property editor. Min=-10, Max=20")]
        public int SliderEditor
        {
            get
            {
                return _SliderEditor;
            }
            set
            {
                _SliderEditor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SliderEditor"));
            }
        }

        [PropertyMultiChoiceEditor("Option 1,Option 2,Option 3")]
        public string MultiStringOption
        {
            get
            {
                return _MultiStringOption;
            }
            set
            {
                _MultiStringOption = value;
                OnPropertyChanged(new PropertyChangedEventArgs("MultiStringOption"));
            }
        }
        [PropertyMultiChoiceEditor("Option 1,Option 2,Option 3", true)]
        public string MultiSelect
        {
            get
            {
                return _MultiSelect;
            }
            set
            {
                _MultiSelect = value;
                OnPropertyChanged(new PropertyChangedEventArgs("MultiSelect"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #region helpers (not all are currently used
        /// <summary>
        /// The keys are "X", "Y" and "Z", matching the vector's fields.
        /// </summary>
        protected static System.Collections.Generic.Dictionary<string, double> VectorToProp(IXRARIX.BaseDesigner.Drawing.Vector3 v)
        {
            return new System.Collections.Generic.Dictionary<string, double>() 
            { 
                {"X", v.X},
                {"Y", v.Y},
                {"Z", v.Z}
            };
        }

        protected static IXRARIX.BaseDesigner.Drawing.Vector3 PropToVector(System.Collections.Generic.Dictionary<string, double> d)
        {
            // A dictionary lacking any key read here throws KeyNotFoundException.
            return new IXRARIX.BaseDesigner.Drawing.Vector3(d["X"], d["Y"], d["Z"]);
        }
        #endregion

    }
    /// <summary>
    /// This is a base panel with empty virtual hooks for derived panels to fill in.
    /// </summary>
    public class BaseStatisticsPanel : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private BaseDesigner designer;

        /// <summary>
        /// This constructor leaves designer null.
        /// </summary>
        public BaseStatisticsPanel()
        {
            InitializeComponent();
            this.BackColor = System.Drawing.Color.White;
        }

        //
        //  myDesigner  the BaseDesigner that owns this panel
        //
        public BaseStatisticsPanel(BaseDesigner myDesigner)
        {
            InitializeComponent();
            this.BackColor = System.Drawing.Color.White;
            designer = myDesigner;
        }

        //
        //  Applies new user settings
        //
        public virtual void ApplyUserSettings(IXRARIX.Project.ApplicationSettings settings)
        {
            
        }

        //
        // Updates statitistics based on model's current state
        //
        public virtual void UpdateStatistics()
        {
            
        }





        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseStatisticsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "BaseStatisticsPanel";
            this.Size = new System.Drawing.Size(192, 522);
            this.ResumeLayout(false);
        }
        #endregion
    }
    public class PropertyGroup
    {
        public string GroupCategory;
        public string DisplayName;
        public GroupTypes GroupType;
        public List<BaseProperty> PropList;
        public bool isMisc;

        public ExpandablePanel grpPanel;

        public PropertyGroup(string GroupCategory, string DisplayName, GroupTypes type, BasePropertiesPanel propPanelControl)
        {
            this.GroupCategory = GroupCategory;
            this.DisplayName = DisplayName;
            this.GroupType = type;

            PropList = new List<BaseProperty>();
            grpPanel = new ExpandablePanel();
            // The title gets a leading space and is upper-cased. A null DisplayName throws here.
            grpPanel.TitleText = " " + DisplayName.ToUpper();
            grpPanel.TitleStyle.Alignment = System.Drawing.StringAlignment.Near;
            grpPanel.ButtonImageExpand = IXRARIX.BaseDesigner.Properties.Resources.expand16;
            grpPanel.ButtonImageCollapse = IXRARIX.BaseDesigner.Properties.Resources.collapse16;
            // With both off, the header offers no control to expand or collapse the panel.
            grpPanel.ExpandOnTitleClick = false;
            grpPanel.ExpandButtonVisible = false;
            // Entity headers use the theme's font and panel colours; any other type uses white
            // text on the accent colour. The settings are read once, so later settings changes do
            // not restyle existing groups.
            if (GroupType == GroupTypes.Entity)
            {
                grpPanel.TitlePanel.Style.ForeColor.Color = Project.Project.Instance.settings.FontColor;
                grpPanel.TitlePanel.Style.BackColor1.Color = Project.Project.Instance.settings.PanelBackground;
                grpPanel.TitlePanel.Style.BackColor2.Color = Project.Project.Instance.settings.PanelBackground;
            }
            else
            {
                grpPanel.TitlePanel.Style.ForeColor.Color = System.Drawing.Color.White;
                grpPanel.TitlePanel.Style.BackColor1.Color = Project.Project.Instance.settings.AccentColor;
                grpPanel.TitlePanel.Style.BackColor2.Color = Project.Project.Instance.settings.AccentColor;
            }
            // propPanelControl must not be null. Only its font family is used, with the size fixed
            // at 9 and bold.
            grpPanel.TitlePanel.Font = new System.Drawing.Font(propPanelControl.Font.FontFamily, 9, System.Drawing.FontStyle.Bold);



            int r = 0;
            r = PropList.Count - 1;
            while (r >= 0)
            {
                BaseProperty p = PropList[r];
                grpPanel.Controls.Add(p);
                p.RenderPropertyValue(p.MyProperty.Value, p.AllValuesTheSame);
                r--;
            }
        }

        public enum GroupTypes
        {
            Entity, Command
        }
    }
    /// <summary>
    /// Trees in one sync group mirror their vertical scroll. They can be padded with filler nodes
    /// so every group member shows the same number of visible rows.
    /// </summary>
    public class SyncedAdvTree : DevComponents.AdvTree.AdvTree
    {
        /// <summary>
        /// A set containing all the trees that are synced with this tree.
        /// </summary>
        private HashSet<SyncedAdvTree> SyncedTrees;

        /// <summary>
        /// A set containing the nodes that are acting as fillers. Fillers are 
        /// nodes that are inserted into a tree that only contains a single 
        /// node that represents the command entity, when the command entity 
        /// has multiple visible command steps associated with it.
        /// </summary>
        private HashSet<DevComponents.AdvTree.Node> FillerNodes;

        /// <summary>
        /// Creates a new tree with scroll syncing enabled.
        /// </summary>
        public SyncedAdvTree()
        {
            this.SyncedTrees = new HashSet<SyncedAdvTree>();
            this.FillerNodes = new HashSet<DevComponents.AdvTree.Node>();
            this.AutoScrollPosition = new System.Drawing.Point(0, 0);
            HScrollBarVisible = false;
            this.ScrollEventEnabled = true;
        }

        /// <summary>
        /// Backing field for ScrollEventEnabled. If set to false, then the Scroll action is disabled.
        /// </summary>
        private bool _ScrollEventEnabled;

        /// <summary>
        /// Determines if the scroll event is enabled on this tree.
        /// </summary>
        public bool ScrollEventEnabled
        {
            get
            {
                return _ScrollEventEnabled;
            }
            set
            {
                //
                // If we are enabling and the flag is currently disabled, then enable it
                //
                if (value == true && _ScrollEventEnabled == false)
                {
                    // The backing field starts false, so the constructor's assignment of true
                    // subscribes both handlers. The state checks keep a handler from being
                    // subscribed twice or removed when absent.
                    _ScrollEventEnabled = true;
                    this.Scroll += this.SyncedAdvTree_Scroll;
                    this.MouseWheel += SyncedAdvTree_MouseWheel;
                }
                //
                // Otherwise, if we are disabling and the flag is currently enabled, disable it
                //
                else if (value == false && _ScrollEventEnabled == true)
                {
                    _ScrollEventEnabled = false;
                    this.Scroll -= this.SyncedAdvTree_Scroll;
                    this.MouseWheel -= this.SyncedAdvTree_MouseWheel;
                }
            }
        }

        /// <summary>
        /// Represents the method that will handle the FillerNodesReset event of a SyncedAdvTree.
        /// </summary>
        public delegate void FillerNodesResetHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised for each synced tree after its filler nodes have been reset.
        /// </summary>
        public event FillerNodesResetHandler FillerNodesReset;

        #region Scroll management
        /// <summary>
        /// Import the SendMessage function from user32.dll.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Indicates that we are in the process of updating the tree of a synced scroll
        /// operation so that we don't end up having a snowball effect
        /// </summary>
        private bool isScrolling;

        /// <summary>
        /// Allow the window to trap when depressed/released buttons on scroll bar
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // base.WndProc runs first so this tree's AutoScrollPosition already reflects the
            // scroll before it is copied to the synced trees.
            base.WndProc(ref m);

            //
            // Message 277 is triggered when the vertical scroll bar is used, thus when we get this
            // message, we will want to synchornize the other trees
            //
            // Message 522 is triggered when the mouse wheel is scrolled over the control,
            // thus when we see this message we will want to 
            // syncrhonize the other trees
            if (m.Msg == 277 || m.Msg == 522)
            {
                // A tree that is itself being positioned by a peer has isScrolling set, so the
                // scroll message caused by that update is not broadcast back. Without this guard,
                // synced trees would keep copying positions to each other.
                if (!isScrolling)
                {
                    isScrolling = true;
                    if (SyncedTrees != null)
                    {
                        foreach (SyncedAdvTree tree in SyncedTrees)
                        {
                            // Because we will also receive events for these trees as well, only
                            // update the ones that we weren't already the ones scrolling
                            if (!tree.isScrolling && tree.IsHandleCreated)
                            {
                                // The peer is marked before the assignment so its own WndProc and
                                // Scroll handler do not rebroadcast while its position changes.
                                // The flag is cleared right after, so that tree's later user
                                // scrolls still propagate.
                                tree.isScrolling = true;
                                tree.AutoScrollPosition = this.AutoScrollPosition;
                                tree.isScrolling = false;
                            }                            
                        }
                    }
                    isScrolling = false;
                }                
            }
        }

        /// <summary>
        /// Handler for when this tree is scrolled with the mouse wheel.
        /// </summary>
        private void SyncedAdvTree_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // If a vertical scroll bar is visible, then we do not want to manually scroll this tree (this could 
            // cause confusion and undesirable results)
            if (this.VScrollBarVisible) return;

            // Otherwise, adjust the scroll ourself
            this.isScrolling = true;
            // isScrolling is held across this manual change so that any scroll message it raises
            // is not broadcast from inside the handler.
            if (e.Delta < 0)
            {
                // The mouse is scrolled down so increase the scroll
                // And update the Scroll Value...
                int newScroll = this.AutoScrollPosition.Y - (this.VerticalScroll.LargeChange * 2);
                // This is the lowest allowed offset, built from the control height, the top-level
                // node count and the fixed 19 and 16 terms. For example, Height 200 with 20
                // top-level nodes gives 200 - 380 - 16 = -196, so the offset cannot go below -196.
                // Expanded children are not counted here.
                int floor = this.Height - (19 * this.Nodes.Count) - 16;
                // When the nodes fit in the control the floor would be positive. It is pinned to 0
                // so a downward wheel then leaves the position at 0.
                if (floor > 0)
                {
                    floor = 0;
                }
                if (newScroll < floor)
                {
                    newScroll = floor;
                }
                this.AutoScrollPosition = new System.Drawing.Point(0, newScroll);
            }
            else
            {
                // The mouse is scrolled up so decrease the scroll
                // And update the Scroll Value...
                int newScroll = this.AutoScrollPosition.Y + (this.VerticalScroll.LargeChange * 2);
                // 0 is the top, so upward scrolling is clamped there.
                if (newScroll > 0)
                {
                    newScroll = 0;
                }
                this.AutoScrollPosition = new System.Drawing.Point(0, newScroll);
            }
            this.isScrolling = false;
        }

        /// <summary>
        /// Handler for when this tree is scrolled
        /// </summary>
        private void SyncedAdvTree_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // Only vertical scrolls are mirrored; horizontal position stays per tree.
            if (e.ScrollOrientation == System.Windows.Forms.ScrollOrientation.VerticalScroll)
            {
                isScrolling = true;
                if (SyncedTrees != null)
                {
                    foreach (SyncedAdvTree tree in SyncedTrees)
                    {
                        // Because we will also receive events for these trees as well, only
                        // update the ones that we weren't already the ones scrolling
                        if (!tree.isScrolling && tree.IsHandleCreated)
                        {
                            tree.isScrolling = true;
                            tree.AutoScrollPosition = this.AutoScrollPosition;
                            tree.isScrolling = false;
                        }
                    }
                }
                isScrolling = false;
            }
        }
        #endregion

        #region Fillers & Synchronization
        /// <summary>
        /// Returns a new HasSet representing the nodes that are being used as fillers.
        /// </summary>
        public HashSet<DevComponents.AdvTree.Node> GetFillerNodes()
        {
            if (FillerNodes == null)
            {
                return new HashSet<DevComponents.AdvTree.Node>();
            }
            // A copy is returned, so callers cannot change this tree's set.
            return new HashSet<DevComponents.AdvTree.Node>(FillerNodes);
        }


        /// <summary>
        /// Synchronizes this tree with another tree, so that both trees and all trees already
        /// synced with either of them are synced with each other.
        /// </summary>
        public void SyncWithTree(SyncedAdvTree other)
        {
            // If the tree is being synced is null or lists ourself, then
            // ignore the request. We can't sync a tree with itself.
            if (other == null || other == this) return;

            // The copy is taken before UnionWith changes this.SyncedTrees, so the loop below
            // reaches only trees that were synced with this tree beforehand.
            HashSet<SyncedAdvTree> oldSyncedWithOther = new HashSet<SyncedAdvTree>(this.SyncedTrees);
            this.SyncedTrees.UnionWith(other.SyncedTrees);

            foreach (SyncedAdvTree tree in other.SyncedTrees)
            {
                tree.SyncedTrees.Add(this);
            }

            other.SyncedTrees.UnionWith(oldSyncedWithOther);
            foreach (SyncedAdvTree tree in oldSyncedWithOther)
            {
                tree.SyncedTrees.Add(other);
            }

            // The direct link is added both ways last. HashSets ignore repeats, so syncing the
            // same pair again changes nothing.
            SyncedTrees.Add(other);
            other.SyncedTrees.Add(this);

            // Every member of the joined group is linked to every other member, and no tree
            // keeps itself in its own set.
            HashSet<SyncedAdvTree> group = new HashSet<SyncedAdvTree>(this.SyncedTrees);
            group.Add(this);
            foreach (SyncedAdvTree tree in group)
            {
                tree.SyncedTrees.UnionWith(group);
                tree.SyncedTrees.Remove(tree);
            }
        }

        /// <summary>
        /// Removes all synchornization references to/on this tree.
        /// </summary>
        public void UnsyncTree()
        {
            // Peers keep their links to each other; only this tree leaves their sets.
            foreach (SyncedAdvTree tree in this.SyncedTrees)
            {
                tree.SyncedTrees.Remove(this);
            }
            this.SyncedTrees.Clear();
        }

        /// <summary>
        /// Resets all filler nodes on all trees that are synced with this tree.
        /// </summary>
        public void ResetFillerNodes()
        {
            if (this.SyncedTrees != null)
            {
                HashSet<SyncedAdvTree> allTrees = new HashSet<SyncedAdvTree>();
                allTrees.Add(this);
                allTrees.UnionWith(this.SyncedTrees);

                this.ResetFillerNodesOnAll(allTrees);
            }
            else
            {
                ClearFillerNodes();
            }
            
        }

        /// <summary>
        /// Removes all filler nodes from this tree.
        /// </summary>
        public void ClearFillerNodes()
        {
            if (FillerNodes != null)
            {
                foreach (DevComponents.AdvTree.Node n in this.FillerNodes)
                {
                    // Nodes already removed or now in another tree are left alone. The set is
                    // emptied either way.
                    if (n != null && n.TreeControl == this)
                    {
                        n.Remove();
                    }
                    
                }
                FillerNodes = new HashSet<DevComponents.AdvTree.Node>();
            }
        }

        /// <summary>
        /// Removes all the nodes of this tree.
        /// </summary>
        public void ClearAllNodes()
        {
            this.Nodes.Clear();
            // Nodes.Clear also removes the fillers, so the set is reset to match.
            this.FillerNodes = new HashSet<DevComponents.AdvTree.Node>();
        }

        /// <summary>
        /// Recalculates how many filler nodes are to be inserted into each tree and inserts the filler nodes to make the trees equal in visible steps.
        /// </summary>
        /// <param name="allTrees">The trees whose filler nodes are to be reset.</param>
        private void ResetFillerNodesOnAll(HashSet<SyncedAdvTree> allTrees)
        {
            
                // This is a dictionary of visible counts for each tree.
                Dictionary<SyncedAdvTree, int> visibleNodeCounts = new Dictionary<SyncedAdvTree,int>();
                int maxVisibleCount = 0;

                foreach (SyncedAdvTree tree in allTrees)
                {
                    // Old fillers are removed before counting, so each count covers only real
                    // visible nodes and repeated resets do not pile up fillers.
                    tree.ClearFillerNodes();

                    // if this tree is in an expandable panel, only count its nodes if the expandable panel is expanded
                    ExpandablePanel panel = tree.Parent as ExpandablePanel;
                    // A tree inside a collapsed ExpandablePanel loses its fillers, is left out of
                    // the maximum and gets no FillerNodesReset call.
                    if (panel == null || panel.Expanded)
                    {
                        // allTrees is a HashSet, so no tree appears twice and Add cannot hit a
                        // duplicate key.
                        visibleNodeCounts.Add(tree, tree.GetVisibleNodeCount());
                        if (visibleNodeCounts[tree] > maxVisibleCount)
                        {
                            maxVisibleCount = visibleNodeCounts[tree];
                        }
                    }
                }


                DevComponents.AdvTree.Node fillerNode;

                foreach (SyncedAdvTree tree in visibleNodeCounts.Keys)
                {
                    // Now that we have the dictionary of visible counts and we know the maximum visible count, we
                    // can start inserting fillers into the trees until they all have the same number of visible nodes
                    // as our maximum visible count
                    for (int i = 1; i <= (maxVisibleCount - visibleNodeCounts[tree]); i++)
                    {
                        fillerNode = new DevComponents.AdvTree.Node() ;
                        // Fillers are appended as top-level nodes after all real nodes.
                        // GetFirstVisibleNode and GetLastVisibleNode stop at the first filler they
                        // meet.
                        tree.Nodes.Add(fillerNode);
                        tree.FillerNodes.Add(fillerNode);
                    }


                    if (FillerNodesReset != null)
                    {

                        // This raises this tree's own event once per padded tree, with that tree
                        // as sender and null EventArgs, so handlers must not read e. Handlers
                        // attached to the other trees' events are not called.
                        FillerNodesReset(tree, null);
                    }


                }
            
        }

        /// <summary>
        /// Returns the count of visibile tree nodes on this SyncedTree.
        /// </summary>
        public int GetVisibleNodeCount()
        {
            int count = 0;
            // Fillers are visible nodes and are counted too; ResetFillerNodesOnAll clears them
            // before calling this.
            foreach (Object node in this.Nodes)
            {
                // Count this node and all of its visible descendants
                ExploreVisibleNodes(node as DevComponents.AdvTree.Node, ref count);
            }
            return count;
        }

        /// <summary>
        /// This is a recursive method to aid in the GetVisibleNodeCount.
        /// It traverses the tree in a depth first manner, going only into expanded nodes,
        /// and increments count by 1 for each visible node found.
        /// </summary>
        private void ExploreVisibleNodes(DevComponents.AdvTree.Node node, ref int count)
        {
            //
            // Can't explode a null node, so stop.
            //
            if (node == null || !node.Visible) return;
            
            //
            // Increment the count
            //
            count++;

            //
            // If the node is expanded, then we will look at the children nodes to continue the pre-order traversal
            //
            if (node.Expanded)
            {
                // Children of a collapsed node are not counted even if they are marked visible.
                foreach (Object subNode in node.Nodes)
                {
                    ExploreVisibleNodes(subNode as DevComponents.AdvTree.Node, ref count);
                }
            }
        }

        /// <summary>
        /// Returns the first visible node that this tree has. Recursive trees may or may not be considered.
        /// </summary>
        /// <param name="IncludeFillers"> A flag that determines how recursive trees will be treated. If 
        /// recursive trees are included, then those filler nodes for that tree will be included in the 
        /// count.
        /// </param>
        public DevComponents.AdvTree.Node GetFirstVisibleNode(bool IncludeFillers = false)
        {
            for (int i = 0; i < this.Nodes.Count; i++)
            {
                DevComponents.AdvTree.Node n = this.Nodes[i];
                if (n != null)                                  // if there were no nodes
                {
                    //
                    // If we hit a filler node and IncludeFillers is not true, then since we are at the top-most level
                    // (command entity) that means that this command has no visible steps
                    //
                    if (IsFillerNode(n) && !IncludeFillers)
                    {
                        // Fillers sit after the real nodes, so reaching one with IncludeFillers
                        // false means no earlier top-level node was visible. Null is returned even
                        // though the filler itself is visible.
                        return null;
                    }


                    // Hidden top-level nodes are skipped; children are never examined here.
                    if (n.Visible)
                    {
                        return n;
                    }

                   
                }
            }

            return null;
        }

        /// <summary>
        /// Get the last visible and physical (not dummy) node of this tree.
        /// </summary>
        public DevComponents.AdvTree.Node GetLastVisibleNode(bool IncludeFillers = false)
        {
            DevComponents.AdvTree.Node last = null;
            for (int i = 0; i < this.Nodes.Count; i++) // command entities will be our top-most level
            {
                DevComponents.AdvTree.Node n = this.Nodes[i];
                if (n != null)
                {
                    DevComponents.AdvTree.Node r = ExploreLastVisibleNode(n, IncludeFillers);
                    if (r == null)  // This node is hidden or a filler, so the last visible node found so far is the result
                    {
                        // The scan stops at the first top-level node that is hidden or a filler,
                        // so visible nodes after it are never reached.
                        return last;
                    }
                    else
                    {
                        last = r;
                    }
                }
            }

            return last;
        }

        /// <summary>
        /// A recursive helper for GetLastVisibleNode.
        /// </summary>
        /// <returns>If any of the visible nodes in the most-upper level are also visible, then returns the parent up-most
        /// (lowest level) visible node. If not, then this method returns null.</returns>
        private DevComponents.AdvTree.Node ExploreLastVisibleNode(DevComponents.AdvTree.Node node, bool IncludeFiller)
        {
            if (node == null) // no nodes to traverse so nothing to return
            {
                return null;
            }

            if (!node.IsVisible || 
                (IsFillerNode(node) && !IncludeFiller))  // the node is not visible or we are a recursive tree so we aren't really visible, we aren't going to be the last visible node, somone else will!
            {
                return null;
            }

            DevComponents.AdvTree.Node last = node;

            if (node.Expanded && node.HasChildNodes)    // If the node is expanded, we need to go one more level deep to see if maybe one of the children is visible
            {
                
                foreach (Object c in node.Nodes)    // loop through all the children -- if one is visible return it we need to go deeper!
                {
                    DevComponents.AdvTree.Node chNode = ExploreLastVisibleNode(c as DevComponents.AdvTree.Node, IncludeFiller);
                    if (chNode != null)
                    {
                        // A later visible child overwrites an earlier one, so the result is the
                        // deepest last visible descendant in display order. An expanded node whose
                        // children are all hidden or fillers returns itself.
                        last = chNode;  // return the last visible node we found, so keep looking down this path
                    }
                }
            }

            return last;
        }

        /// <summary>
        /// Returns true if and only if the provided node is a filler node.
        /// </summary>
        public bool IsFillerNode(DevComponents.AdvTree.Node node)
        {
            if (node == null || this.FillerNodes == null)
            {
                return false;
            }

            // Only this tree's own fillers match; a filler belonging to a synced tree returns
            // false.
            if (this.FillerNodes.Contains(node))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Visible Index Helpers
        /// <summary>
        /// Returns the visible index of a specified node on this tree.
        /// </summary>
        public int GetVisibleNodeIndex(DevComponents.AdvTree.Node searchNode)
        {
            // This returns -1 for a null, hidden or foreign node, and for a node not reached under
            // expanded parents.
            if (searchNode != null && searchNode.Visible && searchNode.TreeControl == this)
            {
                // The index counts visible top-level nodes and the children of expanded ones in
                // display order. With A expanded over a1 and a2, then B: A is 0, a1 is 1, a2 is 2
                // and B is 3. With A collapsed, B is 1.
                int currentIndex = 0;
                foreach (Object n in this.Nodes)
                {
                    DevComponents.AdvTree.Node node = n as DevComponents.AdvTree.Node;

                    //
                    // nodes can only have visible children (and be expanded?) if the parent itself is visible...
                    //
                    if (node != null && node.Visible)
                    {
                        // Main-level node matches, so we can just return that main level node (currentIndex)
                        if (node == searchNode)
                        {
                            return currentIndex;
                        }

                        // It wasn't found at the main level, so check it's children
                        if (node.Expanded)
                        {
                            foreach (Object childNode in node.Nodes)
                            {
                                if (FindNode(searchNode, childNode as DevComponents.AdvTree.Node, ref currentIndex))
                                {
                                    return currentIndex;
                                }
                            }
                        }

                        // This moves past the top-level node only after FindNode has already
                        // advanced currentIndex for each of its expanded children.
                        currentIndex++;
                    }
                }

            }
            return -1;
        }

        /// <summary>
        /// A recursive helper for GetVisibleNodeIndex. This method increments curIndex (passed by reference)
        /// by 1 each time a new child node is found and returns if the index in the tree is reached.
        /// </summary>
        /// <returns> False if the index has not been reached. True if the index has been reached. When the index
        /// has been reached, the result can be found in curIndex.</returns>
        private bool FindNode(DevComponents.AdvTree.Node searchNode, DevComponents.AdvTree.Node node, ref int curIndex)
        {
            //
            // cannot explode/search for a non existant node...
            //
            if (node != null)
            {
                // The counter advances before the comparison, so a child's index is one past the
                // node shown before it.
                curIndex++; // adjust the visible index, we found a new visible child node

                // The node was found so return the result to the upper level to be bubbled
                // up to the caller of this method...
                if (searchNode == node)
                {
                    return true;
                }
                
                //
                // children nodes can only have visible children (and be expanded?) if the parent itself is visible...
                //
                if (node.Expanded)
                {
                    foreach (Object childNode in node.Nodes)
                    {
                        if (FindNode(searchNode, childNode as DevComponents.AdvTree.Node, ref curIndex))
                        {
                            return true;
                        }
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Returns the node at the indicated index, but based only on visible nodes in the tree.
        /// </summary>
        /// <param name="index">Index into the tree where only visible nodes are used to count the indices.</param>
        public DevComponents.AdvTree.Node GetNodeFromVisibleIndex(int index)
        {
            // A negative index, or one past the last visible node, returns null. The counting
            // order matches GetVisibleNodeIndex.
            if (index >= 0)
            {
                int curIndex = 0;
                foreach (Object n in this.Nodes)
                {
                    DevComponents.AdvTree.Node node = n as DevComponents.AdvTree.Node;

                    //
                    // We can only check visible nodes, so skip non-visible nodes
                    //
                    if (node != null && node.Visible)
                    {
                        if (curIndex == index)  // found the index so return it
                        {
                            return node;
                        }

                        curIndex++;

                        //
                        // Check any visible expanded children
                        //
                        
                        if (node.Expanded)
                        {
                            foreach (Object childNode in node.Nodes)
                            {
                                DevComponents.AdvTree.Node foundNode = ExploreVisibleNodes(childNode as DevComponents.AdvTree.Node, index, ref curIndex);
                                if (foundNode != null)
                                {
                                    return foundNode;
                                }
                            }
                        }

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A recursive helper for GetNodeFromVisibleIndex. It traverses the tree to the specified visible index
        /// (message passing only visible nodes in the tree) and returns the node at that index.
        /// </summary>
        /// <param name="index">The index in the tree counting visible nodes on which to get the node.</param>
        /// <param name="curIndex">The current visible index in the tree in the counting process.</param>
        private DevComponents.AdvTree.Node ExploreVisibleNodes(DevComponents.AdvTree.Node node, int index, ref int curIndex)
        {
            //
            // Cannot find a node if no node is provided, or the node is not visible
            //
            if (node != null && node.Visible)
            {
                if (index == curIndex)
                {
                    return node;
                }

                curIndex++;

                //
                // Check for expanded visible children
                //
                if (node.Expanded)
                {
                    foreach (Object childNode in node.Nodes)
                    {
                        DevComponents.AdvTree.Node foundNode = ExploreVisibleNodes(childNode as DevComponents.AdvTree.Node, index, ref curIndex);
                        if (foundNode != null)
                        {
                            return foundNode;
                        }

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the next visible node of the specified node in this tree.
        /// </summary>
        public DevComponents.AdvTree.Node GetNextVisibleNode(DevComponents.AdvTree.Node node)
        {
            if (node != null && node.Visible && node.TreeControl == this)
            {
                int curIndex = this.GetVisibleNodeIndex(node);
                if (curIndex >= 0)
                {

                    // Both lookups walk the tree from the top, so each call costs time
                    // proportional to the visible nodes. For the last node, the lookup one past it
                    // returns null.
                    return this.GetNodeFromVisibleIndex(curIndex + 1);

                }
            }
            return null;
        }

        /// <summary>
        /// Gets the previous visible node of the specified node in this tree.
        /// </summary>
        public DevComponents.AdvTree.Node GetPreviousVisibleNode(DevComponents.AdvTree.Node node)
        {
            if (node != null && node.Visible && node.TreeControl == this)
            {
                int curIndex = this.GetVisibleNodeIndex(node);
                // Index 0 has no predecessor, so null is returned.
                if (curIndex > 0)
                {

                    return this.GetNodeFromVisibleIndex(curIndex - 1);

                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Sync the auto scroll position for all trees that this tree is currently syncing with.
        /// </summary>
        public void UpdateAutoScrollPositions()
        {
            if (this.SyncedTrees != null)
            {
                foreach (SyncedAdvTree tree in this.SyncedTrees)
                {
                    // Only differing positions are assigned. isScrolling is not set here.
                    if (tree != null && tree.AutoScrollPosition != this.AutoScrollPosition)
                    {
                        tree.AutoScrollPosition = this.AutoScrollPosition;
                    }
                }
            }
        }
    }
}
