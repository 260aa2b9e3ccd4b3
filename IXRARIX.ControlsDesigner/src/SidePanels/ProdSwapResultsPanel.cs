using DevComponents.AdvTree;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    /// <summary>
    /// Side panel for displaying the results of a product swap.
    /// </summary>
    public partial class ProdSwapResultsPanel : UserControl
    {
        /// <summary>
        /// Gets/sets whether the form and its controls should be able to raise events.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Each branch runs only on a real change of state, so setting the same value twice
                // never subscribes or unsubscribes the handlers twice.
                if (value && (!_EnableEvents))
                {
                    _EnableEvents = true;
                    this.btnClose.Click += btnClose_Click;
                    this.treeMain.NodeClick += treeMain_NodeClick;
                }
                else if((!value) && _EnableEvents)
                {
                    _EnableEvents = false;
                    this.btnClose.Click -= btnClose_Click;
                    this.treeMain.NodeClick -= treeMain_NodeClick;
                }
            }
        }

        private bool _EnableEvents;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProdSwapResultsPanel()
        {
            InitializeComponent();

            // _EnableEvents starts false, so this assignment is what attaches the click handlers.
            this.EnableEvents = true;
        }

        /// <summary>
        /// Reskins the control based on the active design theme.
        /// </summary>
        public void ApplySettings()
        {
            var settings = Project.Project.Instance.settings;
            settings.ThemeAllControls(this);

            // Theming runs first, so these tree colours override whatever ThemeAllControls set.
            this.treeMain.BackgroundStyle.BackColor = settings.ComboNormalBackColor;
            this.treeMain.BackgroundStyle.BackColor2 = settings.ComboNormalBackColor;
            this.treeMain.BackgroundStyle.BorderColor = settings.ComboDropdownFormBorderColor;
            this.treeMain.BackgroundStyle.BorderColor2 = settings.ComboDropdownFormBorderColor;
            this.treeMain.ForeColor = settings.FontColor;
            // Styles[0] is elementStyle1, the only style added in InitializeComponent and also the
            // tree's NodeStyle.
            this.treeMain.Styles[0].TextColor = settings.FontColor;

            this.btnClose.BackColor = settings.AccentColor;
            this.lblTitle.BackColor = Color.Transparent;
        }

        //fill the tree with product schedule groups
        public void FillTree(ConcurrentBag<BaseProdInsertGroup> groups)
        {
            this.treeMain.Nodes.Clear();

            HashSet<DevComponents.AdvTree.Node> nodes = new HashSet<DevComponents.AdvTree.Node>();

            foreach (BaseProdInsertGroup grp in groups)
            {
                //skip the swapped groups because we just want to demonstrate what could not be swapped.
                if (grp.SwappedGroup)
                {
                    continue;
                }

                nodes.Add(GenerateNodeForGroup(grp));
            }

            
            // Groups are listed alphabetically by their display text, not in the bag's order,
            // which is not deterministic. An empty bag, or one holding only swapped groups, leaves
            // the tree empty.
            foreach (DevComponents.AdvTree.Node n in nodes.sortCollectionByProperty("Text"))
            {
                this.treeMain.Nodes.Add(n);
            }

            this.treeMain.ExpandAll();
        }

        /// <summary>
        /// Generates a Node object for the provided swapped group.
        /// </summary>
        /// <param name="grp">The current swapped group.</param>
        /// <returns>A node containing the information for the provided group.</returns>
        public DevComponents.AdvTree.Node GenerateNodeForGroup(BaseProdInsertGroup grp)
        {
            var node = new DevComponents.AdvTree.Node();

            //gather information abotu the drawings this group appeared on.
            string drawingNames = "";

            // Drawing names follow the order of the layout list and are comma-joined. A group on
            // no listed drawing gets an empty name, and its text then starts with " - ".
            foreach (BaseDesignerData draw in Project.Project.Instance.GetLayoutDesignerData())
            {
                if (grp.Inserts.Keys.Contains(draw.ID))
                {
                    if(drawingNames.Length > 0)
                    {
                        drawingNames += ", ";
                    }

                    drawingNames += draw.Name;
                }
            }

            //Get the starting node information.
            string networkingStartingNode = null;

            if (grp.StartingNode != null && grp.StartingNode.Parent != null)
            {
                if (!string.IsNullOrWhiteSpace(grp.StartingNode.Parent.Product.Name))
                {
                    networkingStartingNode = grp.StartingNode.Parent.Product.Name;
                }
                else
                {
                    var netProd = Project.Project.Instance.ProductSchedule.GetProduct(grp.StartingNode.Parent.Product.ProductID);

                    if (netProd != null)
                    {
                        networkingStartingNode = netProd.Catalog ?? "Unknown Network Device";
                    }
                    else
                    {
                        networkingStartingNode = "Unknown Network Device";
                    }
                }

                // The port number is added to whichever name was found, so the result looks like
                // "Switch A P3".
                networkingStartingNode += " P" + grp.StartingNode.ChildNumber;
            }


            //Get the room information.
            HashSet<string> rmNames = new HashSet<string>();

            // Room labels from all drawings are deduplicated, and blank labels are dropped before
            // sorting.
            foreach (var rms in grp.Rooms.Values)
            {
                foreach (Room r in rms)
                {
                    if (!string.IsNullOrWhiteSpace(r.Label))
                    {
                        rmNames.Add(r.Label);
                    }
                }
            }

            string roomText = null;

            if (rmNames.Count > 0)
            {
                var sortedRms = rmNames.OrderBy(x => x, new CompoundStringCompare()).ToList();

                for (int i = 0; i < sortedRms.Count; ++i)
                {
                    if (i > 0)
                    {
                        roomText += ", ";
                    }

                    roomText += sortedRms[i];
                }
            }

            // The text is "drawings - start - rooms", for example "L1, L2 - Switch A P3 - 101,
            // 102". Missing parts become "Standalone" or "Roomless".
            node.Text = node.Tooltip = string.Format("{0} - {1} - {2}", drawingNames, networkingStartingNode ?? "Standalone", roomText ?? "Roomless");

            var unswappable = new HashSet<string>();

            //fill the unswappable children.
            foreach (int unswappableID in grp.UnswappableProdIDs)
            {
                // IDs missing from the schedule, or with a blank catalog, are skipped. Repeated
                // catalogs show only once.
                var unswappableProd = Project.Project.Instance.ProductSchedule.GetProduct(unswappableID);

                if (unswappableProd != null && !string.IsNullOrWhiteSpace(unswappableProd.Catalog))
                {
                    unswappable.Add(unswappableProd.Catalog);
                }
            }

            if (unswappable.Count > 0)
            {
                foreach (var catalog in unswappable.OrderBy(x => x, new CompoundStringCompare()))
                {
                    DevComponents.AdvTree.Node c = new DevComponents.AdvTree.Node();
                    c.Text = catalog;
                    c.Tooltip = "Could not convert this product.";

                    node.Nodes.Add(c);
                }
            }

            //build the node information.
            NodeInfo nInfo = new NodeInfo();
            node.Tag = nInfo;
            // The node zooms within the starting insert's drawing, even when the group spans other
            // drawings.
            nInfo.DrawingID = grp.StartingInsert.DrawingID;

            //build the zoom rectangle information so the user can quickly zoom in on each location in the drawing that is affected.

            ProductInsert sInsert = grp.StartingInsert.Ent as ProductInsert;

            //If the swapped group contains entities from its starting drawing, then calculate that starting drawing's zoom rectangle.
            if (grp.Inserts.ContainsKey(nInfo.DrawingID))
            {
                Double xMin = sInsert.Basepoint.X;
                Double xMax = sInsert.Basepoint.X;

                Double yMin = sInsert.Basepoint.Y;
                Double yMax = sInsert.Basepoint.Y;

                foreach (ProductInsert pInsert in grp.Inserts[nInfo.DrawingID])
                {
                    if (pInsert.Basepoint.X < xMin)
                    {
                        xMin = pInsert.Basepoint.X;
                    }

                    if (pInsert.Basepoint.X > xMax)
                    {
                        xMax = pInsert.Basepoint.X;
                    }

                    if (pInsert.Basepoint.Y < yMin)
                    {
                        yMin = pInsert.Basepoint.Y;
                    }

                    if (pInsert.Basepoint.Y > yMax)
                    {
                        yMax = pInsert.Basepoint.Y;
                    }
                }

                //doing 20.8 instead of 20 to account for the fact that the zoom function works-off-center and I don't want to be operating on any of the entities being modified
                nInfo.ZoomRect = new Rectangle(-1, new Vector3(xMin + 0.5 * (xMax-xMin), yMin + 0.5 * (yMax - yMin), 0), (Math.Max(Math.Abs((xMax - xMin)+0),20.8)), (Math.Max(Math.Abs((yMax-yMin)+0),20.8)));
            }
            else
            {
                //doing 20.8 instead of 20 to account for the fact that the zoom function works-off-center and I don't want to be operating on any of the entities being modified
                nInfo.ZoomRect = new Rectangle(-1, sInsert.Basepoint, 20.8, 20.8);
            }

            return node;
        }

        private void treeMain_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {
            NodeInfo nInfo = null;

            NodeInfo tag0;

            if ((tag0 = e.Node.Tag as NodeInfo) != null)
            {
                nInfo = tag0;
            }
            else if(e.Node.Parent != null)
            {
                NodeInfo tag1;

                if ((tag1 = e.Node.Parent.Tag as NodeInfo) != null)
                {
                    nInfo = tag1;
                }
            }

            if(nInfo == null)
            {
                return;
            }

            //if the user clicked on this node to activate its drawing, do that.
            if (nInfo.DrawingID != Project.Project.Instance.ActiveDesigner.DesignerID)
            {
                BaseDesignerData bdd = Project.Project.Instance.GetDrawingData(nInfo.DrawingID);

                // If the drawing cannot be found, nothing is activated and no zoom happens.
                if (bdd != null)
                {
                    Project.Project.Instance.UI.RaiseActivateDesignerFromData(bdd);
                    Project.Project.Instance.UI.RaiseUISelectSidePanel(SidePanelTypes.Results);
                    // The clicked node is selected again after the drawing and the Results panel
                    // are activated.
                    this.treeMain.SelectedNode = e.Node;
                }
                else
                {
                    return;
                }
            }

            //after activating the drawing, zoom to the correct location.
            var glDesigner = Project.Project.Instance.ActiveDesigner as IXRARIX.OpenGLDesigner.OpenGLDesigner;

            // Zoom applies only when the active designer is an OpenGLDesigner. Otherwise, the
            // click only switches drawings.
            if (glDesigner != null)
            {
                glDesigner.ZoomRectangle(nInfo.ZoomRect);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Handlers are detached before the tab is removed, so clicks during or after removal
            // do nothing.
            this.EnableEvents = false;
            Project.Project.Instance.UI.RemoveResultsTab();
        }

        /// <summary>
        /// Class for holding the information for a given node.
        /// </summary>
        private class NodeInfo
        {
            public Int32 DrawingID;
            public Rectangle ZoomRect;
        }
    }
}
