using System.Linq;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    public partial class PickWireDialog : System.Windows.Forms.Form
    {
        private PickWireDialog()
        {
            InitializeComponent();
        }

        private static PickWireDialog _Instance;
        public static PickWireDialog Instance
        {
            get
            {
                if ((_Instance == null))
                {
                    _Instance = new PickWireDialog();
                }
                return _Instance;
            }
        }

        private bool _EnableEvents;

        public int MaxNumberOfNodesToDisplay = 10;

        private IXRARIX.BaseDesigner.Information.Product _SelectedProduct;
        public System.Drawing.Color BorderColor
        {
            get { return BackColor; }
            set
            {
                BackColor = value;
            }
        }

        public System.Drawing.Color BackgroundColor
        {
            get
            {
                if (tblMain != null)
                {
                    return tblMain.BackColor;
                }
                return System.Drawing.Color.Empty;
            }
            set
            {
                if (tblMain != null)
                {
                    tblMain.BackColor = value;
                }
            }
        }

        public System.Drawing.Color TreeBackgroundColor
        {
            get
            {
                if (WireTypesTree != null)
                {
                    return WireTypesTree.BackColor;
                }
                return System.Drawing.Color.Empty;
            }
            set
            {
                if (WireTypesTree != null)
                {
                    WireTypesTree.BackColor = value;
                }
            }
        }

        public System.Drawing.Color FontColor
        {
            get
            {
                if (chkRemember != null)
                {
                    return chkRemember.ForeColor;
                }
                return System.Drawing.Color.Empty;
            }
            set
            {
                if (chkRemember != null)
                {
                    chkRemember.ForeColor = value;
                }
                if (WireTypesTree != null)
                {
                    WireTypesTree.NodeStyle.TextColor = value;
                }
            }
        }

        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                if (!_EnableEvents && value)
                {
                    _EnableEvents = true;
                }
                else if (_EnableEvents && !value)
                {
                    _EnableEvents = false;
                }
            }
        }

        public IXRARIX.BaseDesigner.Information.Product SelectedProduct
        {
            get { return _SelectedProduct; }
        }

        public bool RememberChoice
        {
            get
            {
                return chkRemember != null && chkRemember.Checked;
            }
        }

        private void Node_NodeMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DevComponents.AdvTree.Node n = sender as DevComponents.AdvTree.Node;
            if (n == null || !EnableEvents)
                return;

            _SelectedProduct = n.Tag as IXRARIX.BaseDesigner.Information.Product;

            OnDeactivate(null);
        }

        private void Node_NodeMouseEnter(object sender, System.EventArgs e)
        {
            DevComponents.AdvTree.Node n = sender as DevComponents.AdvTree.Node;
            if (n == null || !EnableEvents)
                return;

            if (n.TreeControl != null)
            {
                System.Drawing.Point scrollPos = n.TreeControl.AutoScrollPosition;
                n.TreeControl.SelectedNode = n;
                if (n.TreeControl.AutoScrollPosition != scrollPos)
                    n.TreeControl.AutoScrollPosition = scrollPos;
            }
        }

        private void Node_NodeMouseLeave(object sender, System.EventArgs e)
        {
            DevComponents.AdvTree.Node n = sender as DevComponents.AdvTree.Node;
            if (n == null || !EnableEvents)
                return;

            if (n.TreeControl != null)
            {
                n.TreeControl.SelectedNode = null;
            }
        }

        public void ApplyDesignerSettings(IXRARIX.Project.ApplicationSettings settings)
        {
            if ((settings != null))
            {
                BackgroundColor = settings.BackGroundColor;
                FontColor = settings.FontColor;
                TreeBackgroundColor = settings.ComboNormalBackColor;
            }
        }

        public void UpdateDialog(System.Collections.Generic.List<IXRARIX.BaseDesigner.Information.Product> wires)
        {
            _SelectedProduct = null;

            if (WireTypesTree != null)
            {
                WireTypesTree.ClearAndDisposeAllNodes();
            }

            wires = wires.OrderBy(x => x.Catalog).ToList();
            foreach (IXRARIX.BaseDesigner.Information.Product wire in wires)
            {
                DevComponents.AdvTree.Node n = new DevComponents.AdvTree.Node(wire.Catalog);
                n.Tag = wire;
                n.NodeMouseDown += this.Node_NodeMouseDown;
                n.NodeMouseEnter += this.Node_NodeMouseEnter;
                n.NodeMouseLeave += this.Node_NodeMouseLeave;
                WireTypesTree.Nodes.Add(n);
            }

            int nodesToDisplay = (WireTypesTree.Nodes.Count > MaxNumberOfNodesToDisplay)
                ? MaxNumberOfNodesToDisplay
                : WireTypesTree.Nodes.Count;
            if (nodesToDisplay < 2) nodesToDisplay = 2;
            this.Size = new System.Drawing.Size(this.Size.Width,
                (2 + (int)System.Math.Ceiling(tblMain.RowStyles[1].Height) + nodesToDisplay * 17));
        }

        public void ForceClose()
        {
            if (EnableEvents)
            {
                EnableEvents = false;
                OnDeactivate(null);
            }
            else
            {
                EnableEvents = false;
            }
            this.Hide();
        }

        public void ResetCheckbox()
        {
            if (chkRemember != null)
            {
                chkRemember.Checked = false;
            }
        }
    }
}
