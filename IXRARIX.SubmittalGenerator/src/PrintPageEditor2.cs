/*
 * Shows the print pages chosen by a PrintPageDoc's filter as a checkable tree and keeps the doc's
 * PrintPageDesignerIDs and selectedPage in step with it. SetDoc stores the doc and builds the
 * tree. Every check change, drop, menu command or Select All toggle rewrites the ID list, raises
 * DocUpdated and rebuilds the tree from the doc. Selecting a node sets selectedPage, which the
 * check-all and uncheck-all commands clear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using IXRARIX.Common.Extensions;
using IXRARIX.Print;
using IXRARIX.Project;

namespace IXRARIX.SubmittalGenerator
{
    [ToolboxItem(false)]
    public partial class PrintPageEditor2 : BaseDocEditor
    {
        
        /// <summary>
        /// The same object as Doc, seen as a PrintPageDoc; null if the doc given to SetDoc is of
        /// another type.
        /// </summary>
        public PrintPageDoc printDoc;
       

        public PrintPageEditor2(ApplicationSettings settings) : base(settings)
        {
            InitializeComponent();
            settings.ThemeAllControls(this);
        }

        /// <summary>
        /// The doc must be a PrintPageDoc, since SetupList reads printDoc right away.
        /// </summary>
        public override void SetDoc(BaseSubmittalSection doc)
        {
            base.SetDoc(doc);
            this.printDoc = doc as PrintPageDoc;
            SetupList();
        }

        /// <summary>
        /// Rebuilds the tree from scratch on each call, so every node's check state comes from
        /// PrintPageDesignerIDs and none is carried over from earlier nodes.
        /// </summary>
        private void SetupList()
        {
            advTree1.DisposeAndClear();
            advTree1.Dock = DockStyle.Fill;

            if (printDoc.PrintPageDesignerIDs == null)
            {
                // A missing list is replaced by an empty one so that Contains and later edits
                // work.
                printDoc.PrintPageDesignerIDs = new List<int>();
            }

            // We need to collapse the checkall item if all items are checked
            bool allChecked = true;

            // Add filtered pages
            List<int> pages = printDoc.GetFilteredPages();
            // allChecked stays true when the filter yields no pages, so Select All then shows as
            // checked.
            foreach (int p in pages)
            {
                var page = IXRARIX.Project.Project.Instance.GetDrawingData(p);
                // CreateNode skips IDs that have no drawing data, but such IDs still count toward
                // allChecked.
                CreateNode(page);

                if (!printDoc.PrintPageDesignerIDs.Contains(p))
                {
                    allChecked = false;
                }
            }

            // The handler is detached while Checked is set; otherwise the change would run the
            // check-all or uncheck-all command and rewrite the ID list.
            checkBoxItem1.CheckedChanged -= checkBoxItem1_CheckedChanged;
            checkBoxItem1.Checked = allChecked;
            checkBoxItem1.CheckedChanged += checkBoxItem1_CheckedChanged;

        }

        public void UpdateLists()
        {
            SetupList();
        }

        private void CreateNode(IXRARIX.BaseDesigner.Project.BaseDesignerData page)
        {
            if (page != null)
            {
                Node newNode = new Node(page.Name);

                var space = Project.Project.Instance.GetSpaceFromDesignerID(page.ID);
                if (space != null)
                {
                    // A node reads "Title - Name" when its page belongs to a space, and just the
                    // page name otherwise: space A with page P gives "A - P".
                    newNode.Text = string.Format("{0} - {1}", space.Title, page.Name);
                }

                newNode.Tag = page;
                newNode.Editable = false;
                newNode.CheckBoxVisible = true;
                newNode.DragDropEnabled = false;
                // Check the nodes that are already selected
                newNode.Checked = printDoc.PrintPageDesignerIDs.Contains(page.ID);

                advTree1.Nodes.Add(newNode);
            }
        }

        /// <summary>
        /// Collects, in tree order, the IDs of checked nodes whose Tag is drawing data. Only
        /// top-level nodes and their direct children are read; deeper levels are not.
        /// </summary>
        private List<int> BuildListFromNodes(AdvTree tree)
        {
            List<int> ids = new List<int>();
            // Check if it is a modifed page
            foreach (Node n in tree.Nodes)
            {
                if (n.Tag != null && n.Tag is IXRARIX.BaseDesigner.Project.BaseDesignerData)
                {
                    var page = n.Tag as IXRARIX.BaseDesigner.Project.BaseDesignerData;
                    if (page != null && n.Checked)
                    {
                        ids.Add(page.ID);
                    }
                }
                // Check child nodes
                if (n.HasChildNodes)
                {
                    foreach (Node child in n.Nodes)
                    {
                        var page = child.Tag as IXRARIX.BaseDesigner.Project.BaseDesignerData;
                        if (page != null && child.Checked)
                        {
                            ids.Add(page.ID);
                        }
                    }
                }
            }
            return ids;
        }

        private void AfterClick()
        {
            // The list is rebuilt only from nodes in the tree, so IDs outside the current filter
            // are dropped from PrintPageDesignerIDs.
            var ids = BuildListFromNodes(advTree1);
            this.printDoc.PrintPageDesignerIDs = ids;
            OnDocUpdated(new SectionUpdatedEventArgs(printDoc));
            // The tree is rebuilt after listeners have been told, so the Select All box matches
            // the new list.
            SetupList();
        }

        private void advTree1_AfterCheck(object sender, AdvTreeCellEventArgs e)
        {
            AfterClick();
        }

        private void advTree1_AfterNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            AfterClick();
        }

        private void advTree1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ShowPopUp(e);
            }
        }

        private void ShowPopUp(MouseEventArgs e)
        {
            var item = advTree1.GetNodeAt(e.X, e.Y);
            // The menu opens at the mouse point converted to screen coordinates.
            contextMenu1.Popup(this.advTree1.PointToScreen(e.Location));
        }

        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            // Existing IDs are cleared first, so the list ends up holding exactly the filtered
            // pages, each once.
            printDoc.PrintPageDesignerIDs.Clear();
            printDoc.selectedPage = null;

            List<int> pages = printDoc.GetFilteredPages();
            foreach (int p in pages)
            {
                printDoc.PrintPageDesignerIDs.Add(p);
            }

            SetupList();

            this.OnDocUpdated(new SectionUpdatedEventArgs(this.printDoc));

        }

        private void btnUncheckAll_Click(object sender, EventArgs e)
        {
            printDoc.PrintPageDesignerIDs.Clear();
            printDoc.selectedPage = null;

            SetupList();
            OnDocUpdated(new SectionUpdatedEventArgs(printDoc));
        }

        private void checkBoxItem1_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            if (checkBoxItem1.Checked)
            {
                // Both commands ignore their arguments, so null is passed.
                btnCheckAll_Click(null, null);
            }
            else
            {
                btnUncheckAll_Click(null, null);
            }
        }

        private void advTree1_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            if (this.printDoc == null)
            {
                return;
            }

            
            // Selecting no node clears selectedPage and raises DocUpdated only if a page was
            // selected.
            if (e.Node == null)
            {
                // They clicked off to nothing, clear the whole value 
                if (this.printDoc.selectedPage != null)
                {
                    printDoc.selectedPage = null;
                    OnDocUpdated(new SectionUpdatedEventArgs(printDoc));
                }
                return;
            }

            IXRARIX.BaseDesigner.Project.BaseDesignerData t = e.Node.Tag as IXRARIX.BaseDesigner.Project.BaseDesignerData;

            if (t != null)
            {
                // Reselecting the page that is already selected raises no event.
                if (this.printDoc.selectedPage != t)
                {
                    printDoc.selectedPage = t;
                    OnDocUpdated(new SectionUpdatedEventArgs(printDoc));
                }
            }
            else
            {
                // A node whose Tag is not drawing data clears the selection and raises DocUpdated
                // even when nothing was selected.
                printDoc.selectedPage = null;
                OnDocUpdated(new SectionUpdatedEventArgs(printDoc));
            }
        }

    }
}
