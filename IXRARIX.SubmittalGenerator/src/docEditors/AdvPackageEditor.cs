/*
 * Shows a list of submittal sections as a checkable, reorderable tree and keeps that list in step
 * with user edits. SetPages stores the section list and calls SetupList, which rebuilds every node
 * from the sections; almost every later change to the list or to a section ends with another full
 * SetupList call. Checking, check-all and uncheck-all set Included on sections and raise
 * PagesChanged; dragging, adding and removing change the order or membership and raise
 * PageOrderChanged with the current list. SectionSelected reports the clicked section, and
 * lastSelected lets a rebuild restore the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.Common.Extensions;
using IXRARIX.BaseDesigner.DesignerClasses;
using DevComponents.AdvTree;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.SubmittalGenerator.docEditors {
    public partial class AdvPackageEditor : BaseDocEditor {

        private IProjectFolders folders;

        /// <summary>
        /// Loaded once in the constructor and shared by the extra cell of every node built while
        /// ShowDragHandle is true.
        /// </summary>
        private Image dragHandle;

        /// <summary>
        /// Set only by OnSectionSelected; SetupList compares each section to it by reference to
        /// reselect the matching node after a rebuild.
        /// </summary>
        private BaseSubmittalSection lastSelected;

        /// <summary>
        /// SetPages stores the caller's list itself, so check, add and remove change that list in
        /// place; a drag-drop replaces it with a newly built list.
        /// </summary>
        public List<BaseSubmittalSection> pages;

        /// <summary>
        /// Determines if the user can drag and drop items
        /// </summary>
        public bool AllowDrag { get; set; } = true;

        /// <summary>
        /// Determines if the checkbox should appear
        /// </summary>
        public bool ShowCheckBoxes { get; set; } = true;

        public AdvPackageEditor(ApplicationSettings settings)
            : base(settings) {
            InitializeComponent();
            // Theming has to follow InitializeComponent so that the controls it themes already
            // exist.
            settings.ThemeAllControls(this);

            dragHandle = RibbonXMLReader.IconHelper("dragHandle", 16);
        }

        /// <summary>
        /// Sets the submittal pages shown in the editor
        /// </summary>
        /// <param name="doc">The master list of submittal pages</param>
        /// <param name="folders">Folder structure used for referenced files</param>
        public void SetPages(List<BaseSubmittalSection> doc, IProjectFolders folders) {
            // AllowDrag, ShowCheckBoxes, ShowDetailText and ShowDragHandle are read only while
            // nodes are built, so set them before this call or call SetupList again.
            this.pages = doc;
            this.folders = folders;

            this.checkBoxItem1.Visible = ShowCheckBoxes;

            SetupList();
        }

        /// <summary>
        /// Shows or hides the gridline row
        /// </summary>
        public bool ShowGridLines {
            // Write-only; it goes straight to the tree and is not stored here.
            set { advTree1.GridRowLines = value; }
        }

        public bool ShowReset { get; set; }

        public bool ShowDetailText { get; set; }

        public bool ShowDragHandle { get; set; }

        /// <summary>
        /// Populates the tree with all of our choices
        /// </summary>
        public void SetupList() {
            // Every call starts from an empty tree and rebuilds one top-level node per section, in
            // list order.
            advTree1.DisposeAndClear();

            advTree1.Dock = DockStyle.Fill;

            if (pages != null) {
                foreach (var pg in pages) {
                    var pgc = pg as PrintPageDoc;
                    // Riser print pages drop missing pages before their node is built, so the
                    // detail text and completeness status reflect the pruned set.
                    if (pgc != null && pgc.Filter == PrintPageDoc.PageFilter.Risers) {
                        pgc.RemoveMissingPages();
                    }

                    var n = BuildNode(pg);
                    advTree1.Nodes.Add(n);

                    if (lastSelected != null && lastSelected == pg) {
                        advTree1.SelectedNode = n;
                    }
                }
            }

            // Lets the project UI, when one exists, update its create button after any change of
            // the list.
            if (Project.Project.Instance.UI != null)
                Project.Project.Instance.UI.CheckSubmittalCreateButtonEnabled();
        }

        private void SetNodeText(Node node) {
            var pg = node.Tag as BaseSubmittalSection;

            if (pg != null) {
                if (!ShowDetailText) {
                    node.Text = pg.Name;
                }
                else {
                    // A named fore color such as Color.Red gives "Red"; a color made from RGB
                    // values is not named and falls back to "Black".
                    string fc = this.ForeColor.IsNamedColor ? this.ForeColor.Name.ToString() : "Black";
                    // The detail view is markup: the name on the first line and the included-pages
                    // message in gray below it, which is why BeforeCellEdit swaps in the plain
                    // name before editing.
                    node.Text = $"<font color=\"{fc}\">{pg.Name}</font><br/><font color=\"Gray\">{pg.IncludedPagesMessage()}</font>";
                }
            }
        }

        private Node BuildNode(BaseSubmittalSection pg) {
            var complete = pg.isComplete();
            var n = new Node();

            n.Tag = pg;

            SetNodeText(n);

            // Only PDF sections can be renamed in place.
            n.Editable = (pg as PDFDoc) != null;

            n.CheckBoxVisible = ShowCheckBoxes;
            n.Checked   = pg.Included;
            n.DragDropEnabled = AllowDrag;

            // Excluded sections get no icon; included ones get the yellow icon when incomplete or
            // when they carry a warning.
            if (pg.Included) {
                if (!complete) {
                    n.Image = RibbonXMLReader.IconHelper("NotificationErrorYellow", 16);
                }
                else if (pg.HasWarning()) {
                    n.Image = RibbonXMLReader.IconHelper("NotificationErrorYellow", 16);
                }
            }

            // The handle sits in a second cell, and the node image moves to the top to line up
            // with the two-line detail text.
            if (ShowDragHandle) {
                n.ImageAlignment = eCellPartAlignment.CenterTop;
                var cell = new Cell();
                cell.Images.Image = dragHandle;
                n.Cells.Add(cell);
            }
            else {
                n.ImageAlignment = eCellPartAlignment.NearCenter;
            }
            

            string notReadyText = "Ready!";

            // Priority runs excluded, then incomplete, then warning, otherwise "Ready!".
            if (!pg.Included)
                notReadyText = "Not part of packet";
            else if (pg.Included && !complete)
                notReadyText = "Needs more information to be included";
            else if (pg.HasWarning())
                notReadyText = pg.WarningMsg();

            n.Tooltip = notReadyText;

            return n;
        }
        #region " Events "


        public event SectionSelectedEventHandler SectionSelected;
        public delegate void SectionSelectedEventHandler(object sender, SectionSelectedEventArgs e);
        public class SectionSelectedEventArgs : EventArgs {
            public BaseSubmittalSection Section { get; set; }

            public SectionSelectedEventArgs(BaseSubmittalSection section) {
                this.Section = section;
            }
        }
        protected void OnSectionSelected(SectionSelectedEventArgs e) {
            // Fires only on a change of section, so repeated clicks on the same section raise
            // nothing; lastSelected is updated even with no subscribers.
            if (e != null && e.Section != lastSelected) {
                if (SectionSelected != null)
                    SectionSelected.Invoke(this, e);

                lastSelected = e.Section;
            }
        }


        public event SectionPageCountChangedHandler PagesChanged;
        public delegate void SectionPageCountChangedHandler(object sender);

        public event ResetSubmittalHandler ResetClicked;
        public delegate void ResetSubmittalHandler(object sender);

        #endregion


        #region " Private Methods and Event Handlers "

        public event PageOrderChangedEventHandler PageOrderChanged;
        public delegate void PageOrderChangedEventHandler(object sender, PageOrderChangedEventArgs e);
        public class PageOrderChangedEventArgs : EventArgs {
            public List<BaseSubmittalSection> Pages { get; set; }

            public PageOrderChangedEventArgs(List<BaseSubmittalSection> pages) {
                this.Pages = pages;
            }

        }

        protected void OnPageOrderChanged(PageOrderChangedEventArgs e) {
            if (PageOrderChanged != null)
                PageOrderChanged.Invoke(this, e);
        }
        #endregion


        private void advTree1_AfterCheck(object sender, AdvTreeCellEventArgs e) {
            if (e.Cell.Parent != null && e.Cell.Parent.Tag != null) {
                ((BaseSubmittalSection)e.Cell.Parent.Tag).Included = (e.Cell.Parent.CheckState == CheckState.Checked);
                SetupList();

                if (PagesChanged != null)
                    PagesChanged.Invoke(this);
            }
        }

        private void advTree1_MouseClick(object sender, MouseEventArgs e) {
            // With checkboxes shown, selection is reported here from any cell click; without them
            // NodeClick reports it instead.
            if (this.ShowCheckBoxes) {
                var cell = advTree1.GetCellAt(e.X, e.Y);
                if (cell != null && cell.Parent != null && cell.Parent.Tag != null) {
                    var pg = (cell.Parent.Tag as BaseSubmittalSection);
                    if (pg != null) {
                        OnSectionSelected(new SectionSelectedEventArgs(pg));

                    }
                }
            }
        }

        private void advTree1_AfterNodeDrop(object sender, TreeDragDropEventArgs e) {
            // Reads the order back from the tree after the drop, because the tree, not the list,
            // holds the dragged order at this point.
            var newPgs= BuildListFromNodes();
            pages = newPgs;
            SetupList();

            OnPageOrderChanged(new PageOrderChangedEventArgs(pages));
        }

        private void advTree1_AfterCellEditComplete(object sender, CellEditEventArgs e) {
            // A blank or whitespace name, or a cell whose node has no tag, cancels the edit and
            // keeps the old name.
            if (e.Cell.Parent != null && e.Cell.Parent.Tag != null && !string.IsNullOrWhiteSpace(e.NewText)) {
                var pg = (e.Cell.Parent.Tag as BaseSubmittalSection);

                if (pg != null) {
                    pg.Name = e.NewText;
                    // Rewrites the node text, restoring the detail markup around the new name when
                    // detail text is on.
                    SetNodeText(e.Cell.Parent);
                }
            }
            else {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Flattens the tree into top-level nodes, each followed by its direct children, so a node
        /// dropped onto another is kept after that one; deeper levels are not read.
        /// </summary>
        private List<BaseSubmittalSection> BuildListFromNodes() {
            var newPages = new List<BaseSubmittalSection>();

            foreach (Node n in advTree1.Nodes) {
                if (n.Tag != null && n.Tag is BaseSubmittalSection) {
                    newPages.Add((BaseSubmittalSection)n.Tag);
                }

                if (n.HasChildNodes) {
                    foreach (Node subN in n.Nodes) {
                        if (subN.Tag != null && subN.Tag is BaseSubmittalSection) {
                            newPages.Add((BaseSubmittalSection)subN.Tag);
                        }
                    }
                }
            }
            return newPages;
        }

        private void advTree1_MouseUp(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right)
                ShowPopUp(e);
        }

        private void ShowPopUp(MouseEventArgs e) {
            var node = advTree1.GetNodeAt(e.X, e.Y);

            // Rename and remove are hidden by default and shown only for a PDF section that allows
            // deletion.
            mDelete.Visible = false;
            mRename.Visible = false;
            if (node != null && node.Tag != null && (node.Tag is BaseSubmittalSection)) {
                // The section under the pointer is kept on the menu items for the click handlers;
                // rename gets the Node itself because it starts the edit on the node.
                mAddPDF.Tag = node.Tag;
                var pdf = node.Tag as PDFDoc;
                if (pdf != null && pdf.AllowDelete) {
                    mDelete.Visible = true;
                    mDelete.Tag = node.Tag;
                    mRename.Visible = true;
                    mRename.Tag = node;
                }
            }

            btnCheckAll.Visible = this.ShowCheckBoxes;
            btnUncheckAll.Visible = this.ShowCheckBoxes;

            contextMenu1.Popup(advTree1.PointToScreen(e.Location));
        }

        private void mRename_Click(object sender, EventArgs e) {
            var node = mRename.Tag as Node;
            if (node != null && node.Editable && (node.Tag is BaseSubmittalSection)) {
                node.BeginEdit();
            }
        }

        private void advTree1_BeforeCellEdit(object sender, CellEditEventArgs e) {
            // Swaps the markup text for the plain name so the user edits only the name.
            var pg = e.Cell.Parent.Tag as BaseSubmittalSection;

            if (pg != null && e.Cell.Parent.Editable) {
                e.Cell.Parent.Text = pg.Name;
            }
        }

        private void mAddPDF_Click(object sender, EventArgs e) {
            // New sections are marked as non-standard PDFs and start with the name "New PDF".
            var newPg = new PDFDoc("New PDF", true, "", true);
            newPg.StandardPDF = false;
            var inserted = false;

            if (mAddPDF.Tag != null && mAddPDF.Tag is BaseSubmittalSection) {
                var cur = pages.IndexOf((BaseSubmittalSection)mAddPDF.Tag);
                // Inserts just after the right-clicked section unless it is the last one; with
                // three sections, a click on index 1 inserts at index 2, while index 2 or an
                // unknown section appends at the end.
                if (cur > -1 && ((cur+1) < pages.Count())) {
                    pages.Insert(cur+1, newPg);
                    inserted = true;
                }
            }

            if (!inserted)
                pages.Add(newPg);

            SetupList();
            OnPageOrderChanged(new PageOrderChangedEventArgs(pages));
        }

        private void mDelete_Click(object sender, EventArgs e) {
            if (mDelete.Tag != null && mDelete.Tag is BaseSubmittalSection) {
                // Drops the right-clicked section from the list, rebuilds the tree, and reports
                // the shorter list.
                pages.Remove((BaseSubmittalSection)mAddPDF.Tag);
                SetupList();
                OnPageOrderChanged(new PageOrderChangedEventArgs(pages));
            }
        }


        private void btnCheckAll_Click(object sender, EventArgs e) {
            // Includes every section, rebuilds, and raises both the order and page-count events.
            foreach (var pg in pages)
                pg.Included = true;

            SetupList();
            OnPageOrderChanged(new PageOrderChangedEventArgs(pages));

            if (PagesChanged != null)
                PagesChanged.Invoke(this);
        }

        private void btnUncheckAll_Click(object sender, EventArgs e) {
            // Excludes every section, rebuilds, and raises both the order and page-count events.
            foreach (var pg in pages)
                pg.Included = false;

            SetupList();
            OnPageOrderChanged(new PageOrderChangedEventArgs(pages));

            if (PagesChanged != null)
                PagesChanged.Invoke(this);
        }

        private void btnReset_Click(object sender, EventArgs e) {
            if (ResetClicked != null)
                ResetClicked.Invoke(sender);
        }

        private void checkBoxItem1_CheckedChanged(object sender, DevComponents.DotNetBar.CheckBoxChangeEventArgs e) {
            // The Select All box drives the same paths as the menu's check-all and uncheck-all
            // items.
            if (checkBoxItem1.Checked) {
                btnCheckAll_Click(null, null);
            }
            else {
                btnUncheckAll_Click(null, null);
            }
        }

        private void advTree1_NodeDragStart(object sender, EventArgs e) {
            // Reports a null section when a drag starts, which also resets lastSelected, so a
            // click on the same section afterwards raises SectionSelected again.
            this.OnSectionSelected(new SectionSelectedEventArgs(null));
        }

        private void advTree1_NodeClick(object sender, TreeNodeMouseEventArgs e) {
            if (!ShowCheckBoxes) {
                if (e.Node != null && e.Node.Tag != null) {
                    var pg = e.Node.Tag as BaseSubmittalSection;
                    if (pg != null) {
                        OnSectionSelected(new SectionSelectedEventArgs(pg));
                    }
                }
            }
        }
    }
}
