/*
 * Presents a dialog for managing note files on disk as a tree. Depending on the controller's file
 * type, these are XML notes whose text is edited in place, or DWG details shown as a preview
 * image. The tree merges a read-only common folder with an editable user folder. Each add, rename,
 * copy, move and delete acts on the file system before the tree is changed, and the tree is then
 * re-sorted with folders above notes. Most methods that change the tree in code turn EnableEvents
 * off, later restore its earlier value, and then call treeMain_SelectionChanged directly to
 * refresh the right-hand panel and buttons. DWG previews are built in the background by
 * PreviewImportHandler objects tracked in importPreviewDict and cached as PNG files beside each
 * drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.DesignerClasses;
using DevComponents.DotNetBar;
using DevComponents.AdvTree;
using IXRARIX.Common.WindowsControls;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using System.Drawing;

namespace IXRARIX.PrintPageDesigner.DesignerClasses
{
    //======================================================================================================================================================
    //                                                                                                                             frmNotes class
    //======================================================================================================================================================
    public class frmNotes : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Icons loaded once in the constructor and reused for every folder node, editable note
        /// node and read-only note node the form creates.
        /// </summary>
        private System.Drawing.Image directoryImg;
        private System.Drawing.Image lockedImg;
        private System.Drawing.Image noteImg;
        /// <summary>
        /// The tree's right-click menu is built in SetupTreeContextMenu rather than the designer,
        /// so these items must exist before EnableEvents first attaches handlers to them.
        /// </summary>
        private DevComponents.DotNetBar.ContextMenuBar tree_ContextMenuBar;
        private DevComponents.DotNetBar.ButtonItem tree_ContextMenu;
        private DevComponents.DotNetBar.ButtonItem btnAddNoteMenuItem;
        private DevComponents.DotNetBar.ButtonItem btnAddGroupMenuItem;
        private DevComponents.DotNetBar.ButtonItem btnRenameMenuItem;
        private DevComponents.DotNetBar.ButtonItem btnCopyMenuItem;
        private DevComponents.DotNetBar.ButtonItem btnDeleteMenuItem;
        /// <summary>
        /// Backing field for EnableEvents; true exactly while the handlers listed in that setter
        /// are attached.
        /// </summary>
        private bool _EnableEvents;

        /// <summary>
        /// Static, so the size is shared by every instance; FormClosing writes the current size
        /// back and the next dialog opens at that size.
        /// </summary>
        private static System.Drawing.Size defaultSize = new System.Drawing.Size(800, 400);
        /// <summary>
        /// Splitter position remembered across instances in the same way; 327 matches the designer
        /// value used on the first open.
        /// </summary>
        private static int defaultSplitterDist = 327;

        //initialize variables and form
        #region Initial
        private frmNotes() //base parameter-less constructor can not be used
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Requires a controller: its FileType picks between note mode and detail mode, and its two
        /// paths are where the tree is loaded from and written to.
        /// </summary>
        public frmNotes(NoteController controller)
        {
            InitializeComponent();
            SetupTreeContextMenu();
            this.controller = controller;
            this.Text = controller.FileType == NoteController.fileType.xml ? "Manage Notes" : "Manage Details";
            // The same prompt strings are written again by UpdateNoNoteSelected whenever the
            // selection is cleared.
            lblNoteTitle.Text = controller.FileType == NoteController.fileType.xml ? "Select a Note" : "Select a Detail";

            //apply style to controls
            IXRARIX.Project.Project.Instance.settings.ThemeAllControls(this);

            //setup controls
            txtNote.Enabled = false;

            //set button images
            btnAdd.Image = RibbonXMLReader.IconHelper("Add", 16);
            btnCopy.Image = RibbonXMLReader.IconHelper("Copy", 16);
            btnDelete.Image = RibbonXMLReader.IconHelper("DeleteProduct", 16);
            // The chained assignment stores the same image in the field and on the menu button, so
            // new note nodes show the button's icon.
            this.noteImg = btnAddNote.Image = RibbonXMLReader.IconHelper("Note", 16);
            this.directoryImg = btnAddGroup.Image = RibbonXMLReader.IconHelper("Folder", 16);
            // The lock icon is only used for notes loaded from the common folder, which cannot be
            // edited.
            this.lockedImg = RibbonXMLReader.IconHelper("Lock", 16);

            //setup controls depending on fileMode
            if (controller.FileType == NoteController.fileType.xml)
            {
                this.Text = "Manage Notes";

                // Note mode has no preview, so the picture box and its loading label stay hidden
                // and the text box shows the note body.
                picPreview.Visible = false;
                picPreview.Enabled = false;
                lblLoadingPreview.Visible = false;

                txtNote.Visible = true;

                btnAddNote.Text = "Note";
            }
            else
            {
                this.Text = "Manage Details";

                // Detail mode shows a picture instead of text; the text box is hidden and stays
                // disabled so it never takes focus.
                txtNote.Visible = false;
                txtNote.Enabled = false;
                picPreview.Visible = true;

                btnAddNote.Text = "Detail";
            }

            // Place stays disabled until treeMain_SelectionChanged sees exactly one note selected.
            this.btnPlace.Enabled = false;

            //set form size and splitter position to default
            this.Size = frmNotes.defaultSize;
            // Restores the distance remembered at the last close, or 327 on the first open.
            this.splitMain.SplitterDistance = frmNotes.defaultSplitterDist;

            //load in notes and make the stage
            LoadNotes();
            // Handlers are attached only after LoadNotes, so building the tree fires no selection,
            // drop or edit handlers; _EnableEvents was false until now.
            EnableEvents = true;
        }
        #endregion

        /// <summary>
        /// Escape anywhere this handler receives it closes the dialog with Cancel, so the caller
        /// ignores selectedNote.
        /// </summary>
        private void frmNotes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// On the Close button, Enter also means cancel, matching the button's designer
        /// DialogResult.
        /// </summary>
        private void btnClose_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// Enter on Place closes with OK; the caller then reads selectedNote, which FormClosing
        /// fills from the selected tree node.
        /// </summary>
        private void btnPlace_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else if (e.KeyCode == Keys.Return)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Attaches or detaches all interactive handlers at once. The guards make repeated sets
        /// harmless, so callers save the current value, set false, and restore the saved value.
        /// Example: AddNote sets false and calls ClearSelectedNodes, which saves false, sets false
        /// and restores false; only AddNote's final restore reattaches the handlers.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Only a real change from off to on subscribes, so a handler is never attached
                // twice and never fires twice per event.
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    treeMain.SelectionChanged += treeMain_SelectionChanged;
                    treeMain.AfterNodeDrop += treeMain_AfterNodeDrop;
                    treeMain.AfterCellEdit += treeMain_AfterCellEdit;
                    treeMain.KeyDown += treeMain_KeyDown;
                    treeMain.NodeClick += treeMain_NodeClick;
                    txtNote.LostFocus += txtNote_LostFocus;
                    picPreview.Click += picPreview_Click;
                    picPreview.MouseEnter += picPreview_MouseEnter;
                    picPreview.MouseLeave += picPreview_MouseLeave;
                    btnAddNote.Click += btnAddNote_Click;
                    btnAddNoteMenuItem.Click += btnAddNote_Click;
                    btnAddGroup.Click += btnAddGroup_Click;
                    btnAddGroupMenuItem.Click += btnAddGroup_Click;
                    btnDelete.Click += btnDelete_Click;
                    btnDeleteMenuItem.Click += btnDelete_Click;
                    btnCopy.Click += btnCopy_Click;
                    btnCopyMenuItem.Click += btnCopy_Click;
                    btnRenameMenuItem.Click += btnRenameMenuItem_Click;
                    // The form and button key handlers are included, so keyboard closing is paused
                    // along with the tree handlers.
                    this.KeyDown += frmNotes_KeyDown;
                    btnClose.KeyDown += btnClose_KeyDown;
                    btnPlace.KeyDown += btnPlace_KeyDown;
                }
                else if (!value && _EnableEvents)
                {
                    // Mirror of the attach list; any handler added above must also be removed
                    // here, or it would keep firing while events are meant to be off.
                    _EnableEvents = false;
                    treeMain.SelectionChanged -= treeMain_SelectionChanged;
                    treeMain.AfterNodeDrop -= treeMain_AfterNodeDrop;
                    treeMain.AfterCellEdit -= treeMain_AfterCellEdit;
                    treeMain.KeyDown -= treeMain_KeyDown;
                    treeMain.NodeClick -= treeMain_NodeClick;
                    txtNote.LostFocus -= txtNote_LostFocus;
                    picPreview.Click -= picPreview_Click;
                    picPreview.MouseEnter -= picPreview_MouseEnter;
                    picPreview.MouseLeave -= picPreview_MouseLeave;
                    btnAddNote.Click -= btnAddNote_Click;
                    btnAddNoteMenuItem.Click -= btnAddNote_Click;
                    btnAddGroup.Click -= btnAddGroup_Click;
                    btnAddGroupMenuItem.Click -= btnAddGroup_Click;
                    btnDelete.Click -= btnDelete_Click;
                    btnDeleteMenuItem.Click -= btnDelete_Click;
                    btnCopy.Click -= btnCopy_Click;
                    btnCopyMenuItem.Click -= btnCopy_Click;
                    btnRenameMenuItem.Click -= btnRenameMenuItem_Click;
                    this.KeyDown -= frmNotes_KeyDown;
                    btnClose.KeyDown -= btnClose_KeyDown;
                    btnPlace.KeyDown -= btnPlace_KeyDown;
                }
            }
        }

        #region Events
        //form events
        private void picPreview_MouseLeave(object sender, EventArgs e)
        {
            // The border shown on hover is removed when the pointer leaves.
            picPreview.BorderStyle = BorderStyle.None;
        }

        private void picPreview_MouseEnter(object sender, EventArgs e)
        {
            // A single border while hovering marks the preview as clickable.
            picPreview.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Lets the user replace the drawing behind an editable detail. The chosen file is copied
        /// over the detail's own path, the old preview is thrown away in memory and on disk, and a
        /// new one is started. Read-only details and clicks with no detail shown do nothing.
        /// </summary>
        private async void picPreview_Click(object sender, EventArgs e)
        {
            //duplicate button behavior
            DWGNote note = picPreview.Tag as DWGNote;
            if (note != null && note.canEdit)
            {
                // Handlers are paused while the modal file dialog is open and restored to their
                // earlier state afterwards.
                bool enabled = EnableEvents;
                EnableEvents = false;

                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = "DWG Files (*.dwg)|*.dwg";
                    dialog.Title = "Select DWG File...";
                    if (dialog.ShowDialog(IXRARIX.Project.Project.Instance.ActiveDesigner) == DialogResult.OK)
                    {
                        // The cached preview must be deleted after the copy; otherwise
                        // UpdateNoteselected would reuse the old PNG image for the new drawing.
                        IXRARIX.Common.FileIO.CopyFile(dialog.FileName, note.filepath);
                        note.DeletePreview();
                        // Returns once the background preview load has started, not when the image
                        // is ready.
                        await UpdateNoteselected(note);
                    }
                }

                EnableEvents = enabled;
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            CopySelectedNodes();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedNodes();
        }

        /// <summary>
        /// Only right clicks are handled. Rename and Delete are shown and enabled exactly when
        /// btnDelete is enabled, which the selection handler sets when any selected node is
        /// editable. Read-only selections therefore get a menu without those two items, while Add
        /// and Copy always appear.
        /// </summary>
        private void treeMain_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {
            //context menu
            if (e.Button == MouseButtons.Right)
            {
                btnRenameMenuItem.Enabled = btnRenameMenuItem.Visible = btnDelete.Enabled;
                btnDeleteMenuItem.Enabled = btnDeleteMenuItem.Visible = btnDelete.Enabled;
                // The click position arrives in tree coordinates and is converted to screen
                // coordinates for the popup.
                this.tree_ContextMenu.Popup(treeMain.PointToScreen(new System.Drawing.Point(e.X, e.Y)));
            }
        }

        /// <summary>
        /// Starts in-place editing on an editable node; the new name is applied by
        /// treeMain_AfterCellEdit when editing ends.
        /// </summary>
        private void btnRenameMenuItem_Click(object sender, EventArgs e)
        {
            if (treeMain.SelectedNode != null && treeMain.SelectedNode.Editable)
            {
                treeMain.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Escape closes the dialog as Cancel and Delete removes the selection after confirmation.
        /// </summary>
        private void treeMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else if (e.KeyCode == Keys.Delete)
                DeleteSelectedNodes();
        }
        /// <summary>
        /// Applies an in-place rename to the file system. It cleans the typed name, rejects empty
        /// names and sibling clashes, renames the file or folder, and then updates the tree and the
        /// tagged object. Setting e.Cancel leaves the node text as it was before editing.
        /// </summary>
        private void treeMain_AfterCellEdit(object sender, CellEditEventArgs e)
        {
            // e.Cell.Parent is the node being edited; blank or whitespace-only names are refused
            // outright.
            if ((e.Cell.Parent == null) || string.IsNullOrWhiteSpace(e.NewText))
            {
                e.Cancel = true;
                return;
            }
            //remove any invalid characters from the file name
            string newName = "";
            // Drops invalid path characters and every dot, so the name can carry no extension of
            // its own and the original extension is re-added below. Example: "Wall|Detail.A"
            // becomes "WallDetailA".
            char[] invalidChars = System.IO.Path.GetInvalidPathChars();
            foreach (char c in e.NewText)
            {
                if ((!invalidChars.Contains(c)) && (c != '.'))
                    newName += c;
            }
            // A name made only of removed characters, such as "...", ends up blank and is refused.
            if (string.IsNullOrWhiteSpace(newName))
            {
                e.Cancel = true;
                return;
            }
            // Names are compared case-insensitively because two files differing only in case
            // collide on Windows.
            string compareNewName = newName.ToLowerInvariant();

            //check node list for nodes with same name
            NodeCollection compareList = e.Cell.Parent.Parent == null ? treeMain.Nodes : e.Cell.Parent.Parent.Nodes;
            foreach (Object o in compareList)
            {
                Node n = o as Node;
                if (n == null)
                    continue;
                // The edited node is skipped, so changing only the case of its own name, such as
                // "Foo" to "foo", is allowed.
                if (n.Text.ToLowerInvariant() == compareNewName && n != e.Cell.Parent)
                {
                    e.Cancel = true;
                    IXRARIX.Project.Project.Instance.ActiveDesigner.UI.ShowMessageBox("Rename Failed", string.Format("A {0} with this name already exists in the current folder.\r\nYou cannot have {0}s with the same names in the same folder.", this.controller.FileType == NoteController.fileType.dwg ? "detail" : "note"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }
            }

            // Notes and folders take different paths; the node's Tag decides which.
            Note note = e.Cell.Parent.Tag as Note;
            if (note != null)
            {
                // An unchanged cleaned name returns without cancelling, so the typed text is kept.
                if (newName == note.name)
                    return;

                try
                {
                    //rename file
                    System.IO.DirectoryInfo info = new DirectoryInfo(note.filepath);
                    string filepath = info.Parent.FullName + @"\" + newName + info.Extension;
                    // If the move throws, for example because the target exists, the catch below
                    // cancels the edit and the note keeps its old name and path.
                    System.IO.File.Move(info.FullName, filepath);

                    DWGNote dwgNote = note as DWGNote;
                    if (dwgNote != null)
                    {
                        // A background preview still running for this detail is told to abort and
                        // forgotten, because its note's name and path are about to change.
                        if (importPreviewDict.ContainsKey(dwgNote))
                        {
                            importPreviewDict[dwgNote].abort = true;
                            importPreviewDict.Remove(dwgNote);
                        }
                        // The cached PNG is named after the note, so it is moved to the new name.
                        // It is built from note.name before that field is updated further down. If
                        // there is no cache file or the move fails, the preview is discarded and
                        // rebuilt on the next selection.
                        if (dwgNote.preview != null)
                        {
                            //delete old preview and create new one
                            string oldCache = info.Parent.FullName + @"\" + note.name + ".png";
                            if (File.Exists(oldCache))
                            {
                                string newCache = info.Parent.FullName + @"\" + newName + ".png";
                                if (!FileIO.MoveFile(oldCache, newCache, true))
                                {
                                    dwgNote.DeletePreview();
                                }
                            }
                            else
                            {
                                dwgNote.DeletePreview();
                            }
                        }
                    }

                    // The tree edits below change the selection, so handlers are paused until the
                    // note's fields are updated.
                    bool enabled = EnableEvents;
                    EnableEvents = false;
                    //update ui
                    ClearSelectedNodes();
                    e.Cell.Parent.Text = e.NewText;
                    // Only the renamed node's siblings are re-sorted; their children keep their
                    // order.
                    SortNotesAlphabetically(e.Cell.Parent.Parent, false);
                    treeMain.SelectedNode = e.Cell.Parent;
                    note.name = newName;
                    note.filepath = filepath;
                    // Called directly because handlers are detached; it refreshes the panel and
                    // buttons for the renamed node.
                    treeMain_SelectionChanged(null, null);

                    // The XML file stores the note name as its title, so it is rewritten after a
                    // rename.
                    XMLNote xmlNote = note as XMLNote;
                    if (xmlNote != null)
                        SaveXMLNote(xmlNote);
                    EnableEvents = enabled;
                }
                catch
                {
                    e.Cancel = true;
                }
            }
            else
            {
                // Folder rename uses the same steps, moving the whole directory instead of one
                // file.
                NoteDirectory directory = e.Cell.Parent.Tag as NoteDirectory;
                if (directory != null)
                {
                    if (newName == directory.name)
                        return;

                    try
                    {
                        //rename directory
                        System.IO.DirectoryInfo dirInfo = new DirectoryInfo(directory.filepath);
                        // Folder paths end with a backslash, matching how NoteDirectory paths are
                        // built elsewhere in this form.
                        string newPath = dirInfo.Parent.FullName + @"\" + newName + @"\";
                        FileIO.MoveDirectory(dirInfo.FullName, newPath);

                        bool enabled = EnableEvents;
                        EnableEvents = false;
                        //update ui
                        ClearSelectedNodes();
                        e.Cell.Parent.Text = e.NewText;
                        SortNotesAlphabetically(e.Cell.Parent.Parent, false);
                        treeMain.SelectedNode = e.Cell.Parent;
                        directory.name = newName;
                        directory.filepath = newPath;
                        treeMain_SelectionChanged(null, null);
                        EnableEvents = enabled;
                    }
                    catch
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the selection only as a location hint; AddGroup creates the folder inside a
        /// selected folder or beside a selected note.
        /// </summary>
        private void btnAddGroup_Click(object sender, EventArgs e)
        {
            AddGroup(treeMain.SelectedNode);
        }

        /// <summary>
        /// AddNote picks the target folder from the selection and, in detail mode, first asks for a
        /// DWG file.
        /// </summary>
        private async void btnAddNote_Click(object sender, EventArgs e)
        {
            await AddNote(treeMain.SelectedNode);
        }
        //if a node is dragged into a group it can not be in
        //revert back to the parent group
        private void CancelNodeDrop(Node node, Node oldParent)
        {
            // Undoes the control's own move by detaching the node from wherever the drag left it
            // and re-adding it under its old parent, or to the root when that is null.
            bool enabled = EnableEvents;
            EnableEvents = false;
            if (node.Parent != null)
                node.Parent.Nodes.Remove(node);
            else
                treeMain.Nodes.Remove(node);
            if (oldParent == null)
                treeMain.Nodes.Add(node);
            else
                oldParent.Nodes.Add(node);

            // Re-sorting the old parent puts the node back into its sorted slot instead of at the
            // end.
            SortNotesAlphabetically(oldParent, false);
            ClearSelectedNodes();
            treeMain.SelectedNode = node;
            EnableEvents = enabled;
        }

        /// <summary>
        /// Validates a completed drag, then moves the file or folder on disk and re-parents the
        /// node by hand. e.Cancel is set on every path, so the control never applies its own move,
        /// and the tree changes only after the disk move succeeds.
        /// </summary>
        private void treeMain_AfterNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            // True only for notes; dragged folders are NoteDirectory and may be dropped at the
            // root.
            bool isNode = e.Node.Tag is Note;
            Node newParent = e.NewParentNode;
            // Dropping onto a note is treated as dropping into that note's folder.
            if (newParent != null && newParent.Tag is Note)
                newParent = e.NewParentNode.Parent;

            //don't allow nodes to become parent of the root of the tree
            if (newParent == null && isNode)
            {
                // Notes may not sit at the root; this matches LoadNotesFromDirectory, which never
                // shows a file lying directly in a base folder.
                e.Cancel = true;
                CancelNodeDrop(e.Node, e.OldParentNode);
                treeMain_SelectionChanged(null, null);
                return;
            }

            //items may only be dragged into group nodes
            if (newParent != null && !(newParent.Tag is NoteDirectory))
            {
                e.Cancel = true;
                CancelNodeDrop(e.Node, e.OldParentNode);
                treeMain_SelectionChanged(null, null);
                return;
            }

            //cancel drop if nodes with the same name already exist in the new parent directory
            string compareNewName = e.Node.Text.ToLowerInvariant();
            // A case-insensitive name clash with any other child of the target cancels the drop.
            foreach (Object o in (newParent == null ? treeMain.Nodes : newParent.Nodes))
            {
                Node n = o as Node;
                if (n == null)
                    continue;
                if (n.Text.ToLowerInvariant() == compareNewName && n != e.Node)
                {
                    e.Cancel = true;
                    CancelNodeDrop(e.Node, e.OldParentNode);
                    treeMain_SelectionChanged(null, null);
                    return;
                }
            }

            //check to see if the node actually belongs to a different group
            string oldParentFilepath = null;
            // A node coming from the root, or from a parent that is not a folder, leaves the old
            // path empty.
            bool oldParentIsEditable = false;
            if (e.OldParentNode != null)
            {
                NoteDirectory oldParentDir = e.OldParentNode.Tag as NoteDirectory;
                if (oldParentDir != null)
                {
                    oldParentFilepath = oldParentDir.filepath;
                    oldParentIsEditable = oldParentDir.canEdit;
                }
            }

            //determine new and old node paths
            List<string> newParentPath = new List<string>();
            List<string> oldParentPath = new List<string>();
            // GetGroupsInOrder fills the list leaf-first with folder names relative to the user or
            // common base, so paths from either base can be compared.
            GetGroupsInOrder(oldParentFilepath, oldParentIsEditable, ref oldParentPath);
            if (newParent != null)
            {
                NoteDirectory newParentDir = newParent.Tag as NoteDirectory;
                if (newParentDir != null)
                {
                    GetGroupsInOrder(newParentDir.filepath, newParentDir.canEdit, ref newParentPath);
                }
            }
            //comparing the count of each path should be reduant.  It will only happen if a name change was missed somewhere
            bool pathMatches = false;
            // Equal lists mean the same relative folder, for example dropping onto a note in the
            // node's own folder, so there is nothing to move. Lists of different lengths never
            // match.
            if (newParentPath.Count == oldParentPath.Count)
            {
                pathMatches = true;
                for (int i = 0; i < newParentPath.Count; ++i)
                {
                    if (newParentPath[i] != oldParentPath[i])
                    {
                        pathMatches = false;
                        break;
                    }
                }
            }
            // An unchanged path is cancelled without touching the disk.
            if (pathMatches)
            {
                //node drop will result in no path change, cancel drop and abort file system changes
                e.Cancel = true;
                CancelNodeDrop(e.Node, e.OldParentNode);
                treeMain_SelectionChanged(null, null);
                return;
            }
            // The leaf-first list is reversed onto the user path, so moves always land under the
            // user folder even when the target node came from the common folder. Example:
            // ["B","A"] gives UserNotePath + "A\B\".
            string newPath = controller.UserNotePath;
            for (int i = newParentPath.Count - 1; i >= 0; i--)
                newPath += newParentPath[i] + @"\";

            // Cancelled before any disk work, so the node moves only through the code below.
            e.Cancel = true;
            bool enabled = EnableEvents;
            EnableEvents = false;

            Note note = e.Node.Tag as Note;
            if (note != null)
            {
                try
                {
                    // The target may exist only on the common side, so the user-side folder is
                    // created before moving into it.
                    FileIO.CreateAndValidateDirectory(newPath);
                    // The extension follows the note type rather than the old file name.
                    string newFilepath = newPath + note.name + (note is XMLNote ? ".xml": ".dwg");
                    // When the move reports failure, the node goes back to its old parent and
                    // nothing else changes.
                    if (!FileIO.MoveFile(note.filepath, newFilepath, true))
                    {
                        CancelNodeDrop(e.Node, e.OldParentNode);
                        EnableEvents = enabled;
                        treeMain_SelectionChanged(null, null);
                        return;
                    }
                    // The stored path is updated only after the file has been moved.
                    note.filepath = newFilepath;

                    Node node = e.Node;
                    if (node.Parent != null)
                        node.Parent.Nodes.Remove(node);
                    else
                        treeMain.Nodes.Remove(node);
                    if (newParent == null)
                        treeMain.Nodes.Add(node);
                    else
                        newParent.Nodes.Add(node);

                    // Selection is cleared before re-sorting so the moved node can be selected on
                    // its own afterwards.
                    ClearSelectedNodes();
                    SortNotesAlphabetically(newParent, false);
                    treeMain.SelectedNode = node;
                }
                catch
                {
                    CancelNodeDrop(e.Node, e.OldParentNode);
                }
            }
            else
            {
                // Dragged folders move as a whole directory under the new parent's user-side path.
                NoteDirectory directory = e.Node.Tag as NoteDirectory;
                if (directory != null)
                {
                    try
                    {
                        FileIO.CreateAndValidateDirectory(newPath);
                        string newFilepath = newPath + directory.name + @"\";
                        FileIO.MoveDirectory(directory.filepath, newFilepath);
                        directory.filepath = newFilepath;

                        Node node = e.Node;
                        if (node.Parent != null)
                            node.Parent.Nodes.Remove(node);
                        else
                            treeMain.Nodes.Remove(node);
                        if (newParent == null)
                            treeMain.Nodes.Add(node);
                        else
                            newParent.Nodes.Add(node);

                        ClearSelectedNodes();
                        SortNotesAlphabetically(newParent, false);
                        treeMain.SelectedNode = node;
                    }
                    catch
                    {
                        CancelNodeDrop(e.Node, e.OldParentNode);
                    }
                }
            }
            // Handlers are restored and the panel is refreshed whichever branch ran.
            EnableEvents = enabled;
            treeMain_SelectionChanged(null, null);
        }

        /// <summary>
        /// Leaving the note text box writes any changed body to its XML file.
        /// </summary>
        private void txtNote_LostFocus(object sender, EventArgs e)
        {
            CheckXMLNoteTextUpdate();
        }

        /// <summary>
        /// Matches container backgrounds to the themed form colour and gives the tree the project's
        /// combo box colours and border.
        /// </summary>
        private void frmNotes_Load(object sender, EventArgs e)
        {
            tblTopLeft.BackColor = this.BackColor;
            splitMain.BackColor = this.BackColor;
            splitMain.Panel1.BackColor = this.BackColor;
            splitMain.Panel2.BackColor = this.BackColor;

            treeMain.BackgroundStyle.BackColor = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
            treeMain.BackgroundStyle.BackColor2 = IXRARIX.Project.Project.Instance.settings.ComboNormalBackColor;
            treeMain.BackgroundStyle.Border = DevComponents.DotNetBar.eStyleBorderType.Solid;
            treeMain.BackgroundStyle.BorderColor = IXRARIX.Project.Project.Instance.settings.ComboSelectedBorderColor;
            treeMain.BackgroundStyle.BorderColor2 = IXRARIX.Project.Project.Instance.settings.ComboSelectedBorderColor;
        }

        /// <summary>
        /// Focus starts in the filter box with its text selected, so typing replaces any filter at
        /// once.
        /// </summary>
        private void frmNotes_Shown(object sender, EventArgs e)
        {
            txtFilter2.Focus();
            txtFilter2.SelectAll();
        }

        /// <summary>
        /// Saves size and splitter position in the statics for the next instance. selectedNote is
        /// reset and set only when the selected node is a note, so a selected folder yields null.
        /// Empty folders under the user path are then removed.
        /// </summary>
        private void frmNotes_FormClosing(object sender, FormClosingEventArgs e)
        {
            frmNotes.defaultSize = this.Size;
            frmNotes.defaultSplitterDist = this.splitMain.SplitterDistance;
            this.selectedNote = null;
            if (treeMain.SelectedNode != null)
            {
                Note note = treeMain.SelectedNode.Tag as Note;
                if (note != null)
                    this.selectedNote = note;
            }
            DeleteEmptyDirectories();
        }

        /// <summary>
        /// Refreshes the preview panel and the Delete, Copy and Place buttons from the current
        /// selection. Other methods also call it directly with null arguments after changing the
        /// tree in code.
        /// </summary>
        private async void treeMain_SelectionChanged(object sender, EventArgs e)
        {
            //reset preview
            lblLoadingPreview.Visible = false;

            // Without a controller the mode is unknown, so only the loading label is reset.
            if (controller == null)
                return;

            //prevent events from wiping an update the note being edited
            //since the note could be rebuilt while being edited the edit session could retain the old invalid note
            //instead such edit sessions will be made first so the element update from the event will overwrite these changes
            bool enabled = EnableEvents;
            EnableEvents = false;

            if (treeMain.SelectedNode == null)
            {
                //wipe out preview
                UpdateNoNoteSelected();
                //update buttons to match status
                btnDelete.Enabled = false;
                btnCopy.Enabled = false;
                btnPlace.Enabled = false;
            }
            else
            {
                // Delete is offered when at least one selected node is editable;
                // DeleteSelectedNodes later skips the read-only ones.
                bool canDelete = false;
                foreach (Object o in treeMain.SelectedNodes)
                {
                    Node node = o as Node;
                    if (node != null && node.Editable)
                    {
                        canDelete = true;
                        break;
                    }
                }
                // Only a single selection shows a preview. Place is enabled only for a single
                // note, never for a folder or a multiple selection.
                if (treeMain.SelectedNodes.Count == 1)
                {
                    //update preview
                    await UpdateNoteselected(treeMain.SelectedNode.Tag as Note);
                    //update buttons to match status
                    btnDelete.Enabled = canDelete;
                    btnCopy.Enabled = true;
                    btnPlace.Enabled = treeMain.SelectedNode.Tag is Note;
                }
                else
                {
                    //wipe out preview
                    UpdateNoNoteSelected();
                    //update buttons to match status
                    btnDelete.Enabled = canDelete;
                    btnCopy.Enabled = true;
                    btnPlace.Enabled = false;
                }
            }

            //restore events
            EnableEvents = enabled;
        }

        /// <summary>
        /// Typing shows the clear button; an empty box hides it and makes every node visible again.
        /// ApplyFilter then does nothing for the empty text.
        /// </summary>
        private void txtFilter2_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtFilter2.Text))
            {
                btnFilter2.Visible = true;
            }
            else
            {
                btnFilter2.Visible = false;
                ClearFilter();
            }
            ApplyFilter();
        }

        /// <summary>
        /// Emptying the text triggers txtFilter2_TextChanged, which clears the filter.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            txtFilter2.Text = string.Empty;
        }

        /// <summary>
        /// Escape clears the filter and moves focus to the tree. The key is consumed so it goes no
        /// further.
        /// </summary>
        private void txtFilter2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                txtFilter2.Text = string.Empty;
                treeMain.Select();
            }
        }
        /// <summary>
        /// Hides tree nodes whose text does not contain the filter, case-insensitively, while
        /// keeping matches and their ancestors visible. Only root nodes that have children are
        /// walked, so childless root nodes keep their current visibility.
        /// </summary>
        private void ApplyFilter()
        {
            treeMain.BeginUpdate();

            // The filter is trimmed and lower-cased once; each node's text is lower-cased in
            // ApplyFilterWorker before comparing.
            string filter = txtFilter2.Text.Trim();
            filter = filter.ToLower();
            if (!string.IsNullOrEmpty(filter))
            {
                int matches = 0;
                foreach (Node node in treeMain.Nodes)
                {
                    if (node.HasChildNodes)
                        ApplyFilterWorker(node, filter, ref matches);
                }
            }
            treeMain.EndUpdate();
        }
        /// <summary>
        /// Parents are processed before their children, so a parent hidden here is shown again when
        /// a descendant matches. Example: with filter "wall", folder "User" is hidden, then its
        /// child "Wall Detail" matches and the walk up makes "User" visible and expanded.
        /// </summary>
        private void ApplyFilterWorker(Node node, string filter, ref int matches)
        {
            if (!string.IsNullOrEmpty(node.Text))
            {
                if (node.Text.ToLower().Contains(filter))
                {
                    ++matches;
                    FilterParentVisibilityWorker(node, true);
                }
                else
                {
                    node.Visible = false;
                }
            }
            //check and apply filter to all childnodes regardless of the match, so children would be visible even when the parent is not
            foreach (Node child in node.Nodes)
            {
                ApplyFilterWorker(child, filter, ref matches);
            }
        }
        /// <summary>
        /// Walks from a matching node up to the root, setting each node's visibility and expanding
        /// it so the match can be seen.
        /// </summary>
        private void FilterParentVisibilityWorker(Node node, bool visible)
        {
            if (node == null)
                return;
            node.Visible = visible;
            if (!node.Expanded)
                node.Expand();
            if (node.Parent != null)
                FilterParentVisibilityWorker(node.Parent, visible);
        }
        /// <summary>
        /// Makes every node under the root folders visible again, inside both the helper's update
        /// bracket and the tree's own.
        /// </summary>
        private void ClearFilter()
        {
            //attempt to make filter operation smooth but it really doesn't
            ControlHelper.BegingUpdates(treeMain);
            treeMain.BeginUpdate();
            foreach (Node node in treeMain.Nodes)
            {
                if (node.HasChildNodes)
                    ClearFilterWorker(node);
            }
            treeMain.EndUpdate();
            ControlHelper.EndUpdates(treeMain);
        }
        /// <summary>
        /// Recursive reset of visibility for a node and all its descendants.
        /// </summary>
        private void ClearFilterWorker(Node node)
        {
            node.Visible = true;
            foreach (Node child in node.Nodes)
            {
                ClearFilterWorker(child);
            }
        }

        /// <summary>
        /// Builds the five right-click items and their container in code. The items are left
        /// without handlers; EnableEvents wires them to the same methods as the toolbar buttons.
        /// The Add Note item keeps the label "Add Note" in both modes.
        /// </summary>
        private void SetupTreeContextMenu()
        {
            btnAddNoteMenuItem = new DevComponents.DotNetBar.ButtonItem("btnAddNoteMenuItem");
            btnAddNoteMenuItem.Size = new System.Drawing.Size(214, 30);
            btnAddNoteMenuItem.Text = "Add Note";
            btnAddNoteMenuItem.Image = RibbonXMLReader.IconHelper("Note", 16);

            btnAddGroupMenuItem = new DevComponents.DotNetBar.ButtonItem("btnAddGroupMenuItem");
            btnAddGroupMenuItem.Size = new System.Drawing.Size(214, 30);
            btnAddGroupMenuItem.Text = "Add Group";
            btnAddGroupMenuItem.Image = RibbonXMLReader.IconHelper("Folder", 16);

            btnRenameMenuItem = new DevComponents.DotNetBar.ButtonItem("btnRenameMenuItem");
            btnRenameMenuItem.Size = new System.Drawing.Size(214, 30);
            btnRenameMenuItem.Text = "Rename";
            btnRenameMenuItem.Image = RibbonXMLReader.IconHelper("RenameSelected", 16);

            btnCopyMenuItem = new DevComponents.DotNetBar.ButtonItem("btnCopyMenuItem");
            btnCopyMenuItem.Size = new System.Drawing.Size(214, 30);
            btnCopyMenuItem.Text = "Copy";
            btnCopyMenuItem.Image = RibbonXMLReader.IconHelper("Copy", 16);

            btnDeleteMenuItem = new DevComponents.DotNetBar.ButtonItem("btnDeleteMenuItem");
            btnDeleteMenuItem.Size = new System.Drawing.Size(214, 30);
            btnDeleteMenuItem.Text = "Delete";
            btnDeleteMenuItem.Image = RibbonXMLReader.IconHelper("DeleteProduct", 16);

            tree_ContextMenu = new DevComponents.DotNetBar.ButtonItem("cell_ContextMenu");
            tree_ContextMenu.AutoExpandOnClick = true;

            tree_ContextMenu.SubItems.AddRange(new BaseItem[] { btnAddNoteMenuItem, btnAddGroupMenuItem, btnRenameMenuItem, btnCopyMenuItem, btnDeleteMenuItem });

            this.tree_ContextMenuBar = new DevComponents.DotNetBar.ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.tree_ContextMenuBar)).BeginInit();
            // cell_ContextMenuBar
            this.tree_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree_ContextMenuBar.IsMaximized = false;
            // The popup item is hosted on a context menu bar added to the form's controls;
            // NodeClick pops it up.
            this.tree_ContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] { this.tree_ContextMenu });
            this.tree_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.tree_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4);
            this.tree_ContextMenuBar.Name = "cell_ContextMenuBar";
            this.tree_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.tree_ContextMenuBar.Stretch = true;
            this.tree_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.tree_ContextMenuBar.TabStop = false;
            this.Controls.Add(this.tree_ContextMenuBar);
        }

        /// <summary>
        /// Only the user folder is pruned; the common folder is never touched here.
        /// </summary>
        private void DeleteEmptyDirectories()
        {
            if (controller != null)
                DeleteEmptyDirectoryWalk(new DirectoryInfo(controller.UserNotePath));
        }
        /// <summary>
        /// Post-order walk that deletes folders containing neither files nor folders, children
        /// first. Example: if "User\A\B" is empty, B is deleted, then A is checked again and
        /// deleted if empty. This reaches the base user folder itself when it ends up empty. Any
        /// exception stops the walk at that level silently.
        /// </summary>
        private void DeleteEmptyDirectoryWalk(DirectoryInfo dir)
        {
            try
            {
                if (dir == null || !dir.Exists)
                    return;

                string path = dir.FullName;

                //first recurse into child directories
                DirectoryInfo[] children = dir.GetDirectories();
                if (children.Length > 0)
                {
                    foreach (var child in children)
                    {
                        DeleteEmptyDirectoryWalk(child);
                    }
                }
                //recurse back into the base directory once all child directories are gone and check for any files
                //refreshing the directory after recursion will allow child directories to be deleted
                DirectoryInfo refreshedDir = new DirectoryInfo(path);
                if (refreshedDir.GetDirectories().Length == 0 &&
                    refreshedDir.GetFiles().Length == 0)
                {
                    string name = null;
                    FileIO.DeleteEntireDirectory(path, true, ref name, true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Duplicates each selected note file or folder beside its source under a free " (n)" name,
        /// adds tree nodes for the copies, then selects them. A single copy is put straight into
        /// rename mode. Copies always land under the user folder and are editable, even when the
        /// source is read-only.
        /// </summary>
        private void CopySelectedNodes()
        {
            if (treeMain.SelectedNodes.Count <= 0)
                return;

            bool enabled = EnableEvents;
            EnableEvents = false;

            List<Node> newCopies = new List<Node>();
            // The selection is copied into a list first, because adding nodes and changing the
            // selection below would alter the collection being read.
            List<Node> copiesSource = new List<Node>();
            foreach (Object o in treeMain.SelectedNodes)
            {
                Node node = o as Node;
                if (node == null)
                    continue;
                copiesSource.Add(node);
            }
            foreach (Node origNode in copiesSource)
            {
                // The new name is checked against the source's own siblings, where the copy will
                // be added.
                string newName = GetNewCopyName(origNode.Text, origNode.Parent);
                Note note = origNode.Tag as Note;
                if (note != null)
                {
                    try
                    {
                        System.IO.FileInfo sourceInfo = new FileInfo(note.filepath);
                        List<string> path = new List<string>();
                        // The disk folder is rebuilt from the ancestor node texts onto the user
                        // path. Example: source "Base" in "Std" > "Walls" gives path
                        // ["Walls","Std"], reversed to UserNotePath + "Std\Walls\Base (1).xml".
                        Node parentPath = origNode.Parent;
                        while (parentPath != null)
                        {
                            path.Add(parentPath.Text);
                            parentPath = parentPath.Parent;
                        }
                        string dir = this.controller.UserNotePath;
                        for (int i = path.Count - 1; i >= 0; i--)
                            dir += path[i] + @"\";
                        string destination = dir + newName + sourceInfo.Extension;
                        // A failed copy adds no node; any exception in this block skips the node
                        // silently.
                        if (FileIO.CopyFile(note.filepath, destination))
                        {
                            Node newNode = new DevComponents.AdvTree.Node(newName);
                            newNode.Image = noteImg;
                            newCopies.Add(newNode);
                            if (origNode.Parent == null)
                                treeMain.Nodes.Add(newNode);
                            else
                                origNode.Parent.Nodes.Add(newNode);

                            XMLNote xml = note as XMLNote;
                            if (xml != null)
                            {
                                // The copy takes the source's body and size under the new name and
                                // path.
                                newNode.Tag = new XMLNote(newName, destination, true, xml.content, xml.width, xml.height);
                                newNode.Editable = true;
                                newNode.DragDropEnabled = true;
                            }
                            else
                            {
                                DWGNote dwg = note as DWGNote;
                                if (dwg != null)
                                {
                                    newNode.Tag = new DWGNote(newName, destination, true, dwg.preview);
                                    newNode.Editable = true;
                                    newNode.DragDropEnabled = true;
                                }
                            }
                        }
                    }
                    catch { }
                }
                else
                {
                    NoteDirectory directory = origNode.Tag as NoteDirectory;
                    if (directory != null)
                    {
                        try
                        {
                            System.IO.DirectoryInfo sourceInfo = new DirectoryInfo(directory.filepath);
                            List<string> path = new List<string>();
                            Node parentPath = origNode.Parent;
                            while (parentPath != null)
                            {
                                path.Add(parentPath.Text);
                                parentPath = parentPath.Parent;
                            }
                            string dir = this.controller.UserNotePath;
                            for (int i = path.Count - 1; i >= 0; i--)
                                dir += path[i] + @"\";
                            // A copied folder path ends with a backslash, like other NoteDirectory
                            // paths.
                            string destination = dir + newName + @"\";
                            FileIO.CopyDirectory(directory.filepath, destination);
                            // A read-only folder node stands for both the common folder and any
                            // user folder with the same relative path, so the user-side files are
                            // merged into the copy as well.
                            if (!directory.canEdit)
                            {
                                //bring over any files from the matching user directory
                                string commonPath = this.controller.UserNotePath;
                                for (int i = path.Count - 1; i >= 0; i--)
                                    commonPath += path[i] + @"\";
                                commonPath += origNode.Text + @"\";
                                if (System.IO.Directory.Exists(commonPath))
                                {
                                    FileIO.CopyDirectory(commonPath, destination);
                                }
                            }

                            Node newNode = new DevComponents.AdvTree.Node(newName);
                            newNode.Editable = true;
                            newNode.DragDropEnabled = true;
                            newNode.Tag = new NoteDirectory(newName, destination, true);
                            newNode.Image = directoryImg;
                            newCopies.Add(newNode);
                            if (origNode.Parent == null)
                                treeMain.Nodes.Add(newNode);
                            else
                                origNode.Parent.Nodes.Add(newNode);

                            // The copied folder's files are read with the same loader used at
                            // startup, as editable notes.
                            LoadNotesFromDirectory(destination, true);
                        }
                        catch { }
                    }
                }
            }
            // Only the first copy's parent is re-sorted, recursively.
            ClearSelectedNodes();
            if (newCopies.Count > 0)
            {
                SortNotesAlphabetically(newCopies[0].Parent, true);
                if (newCopies.Count == 1)
                {
                    treeMain.SelectedNode = newCopies[0];
                    // A single copy is selected and opened for renaming at once; several copies
                    // are selected together and fully expanded.
                    newCopies[0].BeginEdit();
                }
                else
                {
                    foreach (Node node in newCopies)
                    {
                        treeMain.SelectedNodes.Add(node);
                        node.ExpandAll();
                    }
                }
            }
            // Called directly because handlers are still detached.
            treeMain_SelectionChanged(null, null);
            EnableEvents = enabled;
        }

        /// <summary>
        /// Builds a sibling-unique copy name. A trailing parenthesised suffix and one space before
        /// it are removed, then " (1)", " (2)" and so on are tried until no sibling matches
        /// case-insensitively. Example: "Wall (3)" gives base "Wall" and then "Wall (1)" if free.
        /// "(2)" leaves an empty base, which becomes "Copy (1)".
        /// </summary>
        private string GetNewCopyName(string original, Node parent)
        {
            NodeCollection ParentGroup = parent == null ? treeMain.Nodes : parent.Nodes;
            string copyName = "";
            string baseName = "";
            int copyCount = 1;
            if (original.EndsWith(")") && original.Contains('('))
            {
                // The loop finds the last '(' so only the final suffix is removed. Example: "A (b)
                // (2)" keeps the base "A (b)".
                int lastParenIndex = original.IndexOf('(');
                while (original.IndexOf('(', lastParenIndex + 1) >= 0)
                    lastParenIndex = original.IndexOf('(', lastParenIndex + 1);
                baseName = original.Substring(0, lastParenIndex);
                if (baseName.EndsWith(" ") && baseName.Length > 1)
                    baseName = baseName.Substring(0, baseName.Length - 1);
            }
            else
            {
                baseName = original;
            }

            if (string.IsNullOrWhiteSpace(baseName))
                baseName = "Copy";

            // The count starts at 1 for every call, so copying "Wall (3)" can produce "Wall (1)".
            bool foundMatch = false;
            do
            {
                foundMatch = false;
                copyName = baseName + " (" + copyCount.ToString() + ")";
                string compareNewName = copyName.ToLowerInvariant();
                copyCount++;

                //check node list for nodes with same name
                foreach (Object o in ParentGroup)
                {
                    Node n = o as Node;
                    if (n == null)
                        continue;
                    if (n.Text.ToLowerInvariant() == compareNewName)
                    {
                        foundMatch = true;
                        break;
                    }
                }
            } while (foundMatch);
            return copyName;
        }

        /// <summary>
        /// Deletes the editable nodes of the selection after one confirmation, removing files and
        /// folders from disk. Read-only nodes are skipped without notice. With no editable node
        /// selected, the selection is simply cleared. Answering No leaves the selection as it was.
        /// </summary>
        private void DeleteSelectedNodes()
        {
            List<Node> deleteNodes = new List<Node>();
            bool hasFilledDirectory = false;
            //first onvert the selected nodes into a list so the collection doesn't change while being deleted
            //also check for nodes with children attached.  Additional warning will be displayed before deleting
            foreach (Object o in treeMain.SelectedNodes)
            {
                Node node = o as Node;
                if (node == null)
                    continue;
                if (!node.Editable)
                    continue;
                deleteNodes.Add(node);
                // Any selected folder with children switches to the stronger folder warning.
                if (node.Tag is NoteDirectory)
                {
                    if (node.HasChildNodes)
                        hasFilledDirectory = true;
                }
            }
            if (deleteNodes.Count <= 0)
            {
                ClearSelectedNodes();
                return;
            }
            //if selected nodes contain any filled directories display an extra warning
            if (hasFilledDirectory)
            {
                if(IXRARIX.Project.Project.Instance.ActiveDesigner.UI.ShowMessageBox("Delete Folder?", string.Format("Deleting a folder will delete all {0} within the folder, would you like to continue?", this.controller.FileType == NoteController.fileType.dwg ? "details" : "notes"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    return;
            }
            else
            {
                if (IXRARIX.Project.Project.Instance.ActiveDesigner.UI.ShowMessageBox(string.Format("Delete {0}?", this.controller.FileType == NoteController.fileType.dwg ? "Details" : "Notes"), string.Format("Are you sure you would like to delete the selected {0}?", this.controller.FileType == NoteController.fileType.dwg ? "details" : "notes"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    return;
            }
            bool enabled = EnableEvents;
            EnableEvents = false;
            foreach (Node node in deleteNodes)
            {
                // Each node is removed bottom-up; any file or folder that cannot be deleted is
                // still removed from the tree.
                DeleteNodeWalk(node);
            }
            ClearSelectedNodes();
            EnableEvents = enabled;
        }
        /// <summary>
        /// Recursively removes a node: children first from a snapshot list, because removing them
        /// changes node.Nodes. A note's file is deleted, and any running preview load is told to
        /// abort. A folder's directory is deleted. Errors from either are ignored, and the node is
        /// then removed from the tree and disposed.
        /// </summary>
        private void DeleteNodeWalk(Node node)
        {
            if (node == null)
                return;
            //first recurse into child nodes so they are deleted from the bottom up
            if (node.HasChildNodes)
            {
                List<Node> children = new List<Node>();
                foreach (Object o in node.Nodes)
                {
                    children.Add((Node)o);
                }
                foreach (Node child in children)
                {
                    DeleteNodeWalk(child);
                }
            }
            Note note = node.Tag as Note;
            if (note != null)
            {
                try
                {
                    //delete file
                    FileIO.DeleteFile(note.filepath);
                }
                catch { }
                DWGNote dwgNote = node.Tag as DWGNote;
                if (dwgNote != null)
                {
                    PreviewImportHandler handler;
                    if (importPreviewDict.ContainsKey(dwgNote))
                    {
                        handler = importPreviewDict[dwgNote];
                        handler.abort = true;
                        importPreviewDict.Remove(dwgNote);
                    }
                }
            }
            else
            {
                NoteDirectory directory = node.Tag as NoteDirectory;
                if (directory != null)
                {
                    try
                    {
                        string path = null;
                        FileIO.DeleteEntireDirectory(directory.filepath, true, ref path, true);
                    }
                    catch { }
                }
            }
            //delete node
            if (node.Parent == null)
                treeMain.Nodes.Remove(node);
            else
                node.Parent.Nodes.Remove(node);
            node.Dispose();
        }

        /// <summary>
        /// Creates a new note file and selects its node in rename mode, returning that node or null
        /// on any failure. Detail mode first asks for a DWG file to copy; cancelling or a file
        /// failing the filter check returns before anything changes. The target folder is the
        /// selected folder, or the folder of a selected note.
        /// </summary>
        private async Task<Node> AddNote(Node parent)
        {
            if (controller == null)
                return null;

            string fileToCopy = null;
            if (controller.FileType == NoteController.fileType.dwg)
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = "DWG Files (*.dwg)|*.dwg";
                    dialog.Title = "Select DWG File...";
                    if (dialog.ShowDialog(IXRARIX.Project.Project.Instance.ActiveDesigner) == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(dialog))
                    {
                        fileToCopy = dialog.FileName;
                    }
                    else
                        return null;
                }
            }

            bool enabled = EnableEvents;
            EnableEvents = false;

            ClearSelectedNodes();
            Node group = parent;
            // A selected note means its parent folder is used.
            if (parent != null && !(parent.Tag is NoteDirectory))
                group = parent.Parent;
            // Notes may not sit at the root, so with no folder chosen a root folder named "User"
            // (in any case) is used, or created with AddGroup.
            if (group == null)
            {
                foreach (Object o in treeMain.Nodes)
                {
                    Node node = o as Node;
                    if (node == null)
                        continue;
                    if (node.Text != null && node.Text.ToLowerInvariant() == "user")
                    {
                        group = node;
                        break;
                    }
                }
                if (group == null)
                {
                    group = AddGroup(null, "User");
                    if (group == null)
                    {
                        EnableEvents = enabled;
                        return null;//something went wrong making directory
                    }
                }
            }

            // The relative folder path is appended to the user path, so a note added inside a
            // common folder is written to the user side.
            string newFilepath = this.controller.UserNotePath;
            if (group != null)
            {
                NoteDirectory directory = group.Tag as NoteDirectory;
                if (directory != null)
                {
                    List<string> path = new List<string>();
                    GetGroupsInOrder(directory.filepath, directory.canEdit, ref path);
                    for (int i = path.Count - 1; i >= 0; i--)
                        newFilepath += path[i] + @"\";
                }
            }
            string newName = string.Format("New {0}", controller.FileType == NoteController.fileType.xml ? "Note" : "Detail");
            //check for name clash
            HashSet<string> cache = new HashSet<string>();
            if (group == null)
            {
                foreach (Object o in treeMain.Nodes)
                {
                    Node node = o as Node;
                    if (node == null)
                        continue;
                    cache.Add(node.Text.ToLowerInvariant());
                }
            }
            else
            {
                foreach (Object o in group.Nodes)
                {
                    Node node = o as Node;
                    if (node == null)
                        continue;
                    cache.Add(node.Text.ToLowerInvariant());
                }
            }
            int copyCount = 1;
            bool hasClash = false;
            // Example: with "New Note" and "New Note (1)" present, the first pass clashes and
            // tries "(1)", which clashes and gives "(2)", which is free.
            do
            {
                hasClash = false;
                string compareNewName = newName.ToLowerInvariant();
                foreach (string compare in cache)
                {
                    if (compare == compareNewName)
                    {
                        newName = string.Format("New {0} ({1})", controller.FileType == NoteController.fileType.xml ? "Note" : "Detail", copyCount);
                        copyCount++;
                        hasClash = true;
                        break;
                    }
                }
            }
            while (hasClash);
            newFilepath += newName + (controller.FileType == NoteController.fileType.xml ? ".xml" : ".dwg");
            //do file write and creation
            Note note = null;
            if (controller.FileType == NoteController.fileType.xml)
            {
                // A new XML note starts with an empty body and zero width and height, and is
                // written to disk at once.
                note = new XMLNote(newName, newFilepath, true, "", 0, 0);
                if (!SaveXMLNote(note as XMLNote))
                {
                    EnableEvents = enabled;
                    return null;
                }
            }
            else
            {
                // A new detail has no preview yet; UpdateNoteselected below starts building it.
                note = new DWGNote(newName, newFilepath, true, null);
                if (!FileIO.CopyFile(fileToCopy, newFilepath))
                {
                    EnableEvents = enabled;
                    return null;
                }
            }
            //do node creation
            Node newNode = new DevComponents.AdvTree.Node(newName);
            newNode.Editable = true;
            newNode.DragDropEnabled = true;
            newNode.Tag = note;
            newNode.Image = noteImg;
            if (group != null)
                group.Nodes.Add(newNode);
            else
                treeMain.Nodes.Add(newNode);
            // Only the target folder is re-sorted.
            SortNotesAlphabetically(group, false);
            await this.UpdateNoteselected(note);
            btnDelete.Enabled = true;
            btnCopy.Enabled = true;
            btnPlace.Enabled = true;
            treeMain.SelectedNode = newNode;
            newNode.BeginEdit();
            EnableEvents = enabled;
            return newNode;
        }

        /// <summary>
        /// Creates a folder under the user path inside the selected folder, or beside a selected
        /// note, or at the root when nothing is selected. It is named Name, or "Name (n)" on a
        /// clash. Returns the new node in rename mode, or null when the directory cannot be
        /// created.
        /// </summary>
        private Node AddGroup(Node parent, string Name = "New Group")
        {
            bool enabled = EnableEvents;
            EnableEvents = false;
            ClearSelectedNodes();
            Node group = parent;
            if (parent != null && !(parent.Tag is NoteDirectory))
                group = parent.Parent;
            string newFilepath = this.controller.UserNotePath;
            if (group != null)
            {
                NoteDirectory directory = group.Tag as NoteDirectory;
                if (directory != null)
                {
                    List<string> path = new List<string>();
                    GetGroupsInOrder(directory.filepath, directory.canEdit, ref path);
                    for (int i = path.Count - 1; i >= 0; i--)
                        newFilepath += path[i] + @"\";
                }
            }
            string newName = Name;
            //check for name clash
            HashSet<string> cache = new HashSet<string>();
            if (group == null)
            {
                foreach (Object o in treeMain.Nodes)
                {
                    Node node = o as Node;
                    if (node == null)
                        continue;
                    cache.Add(node.Text.ToLowerInvariant());
                }
            }
            else
            {
                foreach (Object o in group.Nodes)
                {
                    Node node = o as Node;
                    if (node == null)
                        continue;
                    cache.Add(node.Text.ToLowerInvariant());
                }
            }
            int copyCount = 1;
            bool hasClash = false;
            do
            {
                hasClash = false;
                string compareNewName = newName.ToLowerInvariant();
                foreach (string compare in cache)
                {
                    if (compare == compareNewName)
                    {
                        // The suffix is always built from the original Name, so suffixes never
                        // pile up: "New Group (1)", then "New Group (2)".
                        newName = string.Format("{0} ({1})", Name, copyCount);
                        copyCount++;
                        hasClash = true;
                        break;
                    }
                }
            }
            while (hasClash);
            newFilepath += newName + @"\";
            //do file write and creation
            try
            {
                FileIO.CreateAndValidateDirectory(newFilepath);
            }
            catch
            {
                EnableEvents = enabled;
                return null;
            }
            //do node creation
            Node newNode = new DevComponents.AdvTree.Node(newName);
            newNode.Editable = true;
            newNode.DragDropEnabled = true;
            newNode.Tag = new NoteDirectory(newName, newFilepath, true);
            newNode.Image = directoryImg;
            if (group != null)
                group.Nodes.Add(newNode);
            else
                treeMain.Nodes.Add(newNode);
            this.SortNotesAlphabetically(group, false);
            // Creating a folder leaves the preview panel empty; Place stays as ClearSelectedNodes
            // left it.
            this.UpdateNoNoteSelected();
            this.btnDelete.Enabled = true;
            this.btnCopy.Enabled = true;
            newNode.BeginEdit();
            EnableEvents = enabled;
            return newNode;
        }

        /// <summary>
        /// UpdateNoNoteSelected runs before the selection is cleared, so unsaved note text is
        /// written while txtNote.Tag still points at its note. Both the multi-selection and the
        /// single selection are cleared, and all three action buttons are disabled.
        /// </summary>
        private void ClearSelectedNodes()
        {
            bool enabled = EnableEvents;
            EnableEvents = false;
            UpdateNoNoteSelected();

            treeMain.SelectedNodes.Clear();
            treeMain.SelectedNode = null;
            btnDelete.Enabled = false;
            btnCopy.Enabled = false;
            btnPlace.Enabled = false;
            EnableEvents = enabled;
        }

        /// <summary>
        /// Set by the public constructor; most methods read its FileType and paths without checking
        /// for null.
        /// </summary>
        public NoteController controller;

        //get the path of an XML note by returning any parent groups in a list
        private void GetGroupsInOrder(string filepath, bool canEdit, ref List<string> groups)
        {
            if (filepath == null || controller == null)
                return;
            // canEdit decides which base the path is measured against.
            string userPath = canEdit ? this.controller.UserNotePath : this.controller.CommonNotePath;
            if (userPath == null || filepath.Length < userPath.Length)
                return;
            if (filepath != userPath)
            {
                try
                {
                    System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(filepath);
                    groups.Add(info.Name);
                    GetGroupsInOrder(info.Parent.FullName, canEdit, ref groups);
                }
                catch { }
            }
        }

        //utility functions
        #region Utility
        private void CheckXMLNoteTextUpdate()
        {
            //if note is enabled for editing check for changes and write them out
            if (txtNote.Enabled && !txtNote.ReadOnly)
            {
                XMLNote prevNote = txtNote.Tag as XMLNote;
                if (prevNote != null && prevNote.canEdit && prevNote.content != txtNote.Text)
                {
                    bool enabled = EnableEvents;
                    EnableEvents = false;
                    string oldContent = prevNote.content;
                    prevNote.content = txtNote.Text;
                    if (!SaveXMLNote(prevNote))
                    {
                        prevNote.content = oldContent;
                    }
                    EnableEvents = enabled;
                }
            }
        }

        /// <summary>
        /// Resets the right-hand panel for the current mode. In note mode, pending text is saved
        /// before the text box loses its note.
        /// </summary>
        private void UpdateNoNoteSelected()
        {
            if (controller.FileType == NoteController.fileType.xml)
            {
                //save any changes to the previous note first
                if (txtNote.Tag != null)
                    CheckXMLNoteTextUpdate();
                lblNoteTitle.Text = "Select a Note";
                this.txtNote.Text = "";
                txtNote.Enabled = false;
                txtNote.Tag = null;
            }
            else
            {
                lblNoteTitle.Text = "Select a Detail";
                picPreview.Image = null;
                picPreview.Tag = null;
                picPreview.Enabled = false;
                lblLoadingPreview.Visible = false;
            }
        }
        /// <summary>
        /// Starting the background preview before returning keeps callers from enabling buttons
        /// before it has started.
        /// </summary>
        private async Task UpdateNoteselected(Note note)
        {
            // Null, for example a folder's Tag, clears the panel.
            if (note == null)
            {
                UpdateNoNoteSelected();
                return;
            }
            if (controller.FileType == NoteController.fileType.xml)
            {
                XMLNote xmlNote = note as XMLNote;
                if (xmlNote != null)
                {
                    //save any changes to the previous note first
                    if (txtNote.Tag != null)
                        CheckXMLNoteTextUpdate();

                    // Notes from the common folder are titled with a "[READ-ONLY] " prefix, and
                    // their text box becomes read-only.
                    lblNoteTitle.Text = string.Format("{0}{1}", xmlNote.canEdit ? "" : "[READ-ONLY] ", xmlNote.name);
                    txtNote.Text = xmlNote.content;
                    txtNote.Tag = xmlNote;
                    txtNote.ReadOnly = !xmlNote.canEdit;
                    txtNote.Enabled = true;
                    return;
                }
            }
            if (controller.FileType == NoteController.fileType.dwg)
            {
                DWGNote dwgNote = note as DWGNote;
                if (dwgNote != null)
                {
                    lblNoteTitle.Text = string.Format("{0}{1}", dwgNote.canEdit ? "" : "[READ-ONLY] ", dwgNote.name);
                    picPreview.Tag = dwgNote;
                    // The preview is taken from memory, then from a cached PNG file, and only then
                    // built in the background.
                    if (dwgNote.preview == null)
                    {
                        if (dwgNote.LoadPreviewImageFromFile())
                        {
                            picPreview.Image = dwgNote.preview;
                            picPreview.Enabled = true;
                        }
                        else
                        {
                            //load preview image in the background
                            // Stays disabled until the handler sets the image and enables it.
                            picPreview.Enabled = false;
                            // Not awaited. It runs synchronously up to its first await, which
                            // shows the loading label and registers the handler; the rest
                            // continues later on the UI thread.
                            Task loadTask = LoadPreviewImage(dwgNote);
                        }
                    }
                    else
                    {
                        picPreview.Image = dwgNote.preview;
                        picPreview.Enabled = true;
                    }
                    return;
                }
            }
            // A note whose type does not match the mode clears the panel.
            UpdateNoNoteSelected();
        }
        //load notes into the tree
        private void LoadNotes()
        {
            bool enabled = EnableEvents;
            EnableEvents = false;
            //first wipe out the tree
            ClearAndDisposeNodes();
            //load any notes directly into common folder
            LoadNotesFromDirectory(this.controller.CommonNotePath, false);
            //load any user notes into the user folder
            LoadNotesFromDirectory(this.controller.UserNotePath, true);
            this.SortNotesAlphabetically();
            this.treeMain.CollapseAll();
            EnableEvents = enabled;
        }
        /// <summary>
        /// Adds a node for each note file FileIO.GetDirectoryFiles returns for the mode's extension
        /// under dir, creating folder nodes for its parent folders as needed. Files lying directly
        /// in the base folder, or outside it, get no node. Any exception for a file skips just that
        /// file.
        /// </summary>
        private void LoadNotesFromDirectory(string dir, bool canEdit)
        {
            string basePath = canEdit ? this.controller.UserNotePath : this.controller.CommonNotePath;
            List<System.IO.FileInfo> noteList = FileIO.GetDirectoryFiles(dir, true, this.controller.FileType == NoteController.fileType.dwg ? ".dwg" : ".xml");
            if (noteList.Count > 0)
            {
                foreach (var noteInfo in noteList)
                {
                    try
                    {
                        //find all parent folders for this detail and break them up into file structure
                        List<Tuple<string, string>> parentFolders = new List<Tuple<string, string>>();
                        System.IO.DirectoryInfo info = System.IO.Directory.GetParent(noteInfo.FullName);
                        // The walk stops when a parent plus a trailing backslash equals the base
                        // path. Example: for "...\User\A\B\x.xml", "B" and then "A" are collected;
                        // "...\User\" ends the walk.
                        while (info != null && info.FullName + @"\" != basePath)
                        {
                            parentFolders.Add(new Tuple<string, string>(info.Name, info.FullName + @"\"));
                            info = System.IO.Directory.GetParent(info.FullName);
                        }

                        //create directory structure
                        if (info != null && parentFolders.Count > 0)
                        {
                            Node parentNode = null;
                            for (int i = parentFolders.Count - 1; i >= 0; i--)
                            {
                                if (parentNode == null)//add parent node to stage
                                {
                                    foreach (Object o in treeMain.Nodes)
                                    {
                                        Node node = o as Node;
                                        // Only nodes that already have children are reused. Every
                                        // folder node made here gets its note before the next file
                                        // is read, so later files find it.
                                        if (node != null && node.Text == parentFolders[i].Item1 && node.HasChildNodes)
                                        {
                                            parentNode = node;
                                            break;
                                        }
                                    }
                                    if (parentNode == null)
                                    {
                                        parentNode = new DevComponents.AdvTree.Node(parentFolders[i].Item1);
                                        parentNode.Tag = new NoteDirectory(parentFolders[i].Item1, parentFolders[i].Item2, canEdit);
                                        parentNode.Image = directoryImg;
                                        //if canEdit is false then it will still be false, since a note in Common will never be able to edit
                                        parentNode.Editable = canEdit;
                                        parentNode.DragDropEnabled = canEdit;
                                        treeMain.Nodes.Add(parentNode);
                                    }
                                }
                                else//add sub nodes to their parents
                                {
                                    Node nextParentNode = null;
                                    foreach (Object o in parentNode.Nodes)
                                    {
                                        Node node = o as Node;
                                        if (node != null && node.Text == parentFolders[i].Item1 && node.HasChildNodes)
                                        {
                                            nextParentNode = node;
                                            //if we are currently scanning common notes and this folder already exists, mark it read only
                                            if (!canEdit)
                                            {
                                                NoteDirectory nodeDir = node.Tag as NoteDirectory;
                                                if (nodeDir != null)
                                                    nodeDir.canEdit = false;
                                            }
                                            break;
                                        }
                                    }
                                    if (nextParentNode == null)
                                    {
                                        nextParentNode = new DevComponents.AdvTree.Node(parentFolders[i].Item1);
                                        nextParentNode.Tag = new NoteDirectory(parentFolders[i].Item1, parentFolders[i].Item2, canEdit);
                                        nextParentNode.Image = directoryImg;
                                        nextParentNode.Editable = canEdit;
                                        nextParentNode.DragDropEnabled = canEdit;
                                        parentNode.Nodes.Add(nextParentNode);
                                    }
                                    parentNode = nextParentNode;
                                }
                            }

                            //add note
                            Node newNode = new DevComponents.AdvTree.Node(System.IO.Path.GetFileNameWithoutExtension(noteInfo.Name));
                            newNode.Editable = canEdit;
                            newNode.DragDropEnabled = canEdit;
                            if (canEdit)
                                newNode.Image = noteImg;
                            else
                                newNode.Image = lockedImg;
                            if (controller.FileType == NoteController.fileType.xml)
                            {
                                //read note contents from the file
                                string body = "";
                                string title = newNode.Text;
                                double width = 0;
                                double height = 0;
                                try
                                {
                                    XmlDocument doc = new XmlDocument();
                                    doc.Load(noteInfo.FullName);
                                    // Values read before an exception are kept; the rest keep
                                    // their defaults of the file name, an empty body and zero
                                    // sizes.
                                    XmlElement root = (XmlElement)doc.SelectSingleNode("//notepageitem");
                                    title = Common.XMLHelper.GetStringFromChildNode(root, "title");
                                    body = Common.XMLHelper.GetStringFromChildNode(root, "body");
                                    width = Common.XMLHelper.GetDoubleFromChildNode(root, "width", 0);
                                    height = Common.XMLHelper.GetDoubleFromChildNode(root, "height", 0);
                                }
                                catch (Exception) { }
                                newNode.Tag = new XMLNote(title, noteInfo.FullName, canEdit, body, width, height);
                            }
                            else
                            {
                                newNode.Tag = new DWGNote(newNode.Text, noteInfo.FullName, canEdit, null);
                            }
                            // parentNode is set here, because the branch only runs when at least
                            // one parent folder was found.
                            parentNode.Nodes.Add(newNode);
                        }
                    }
                    catch { }
                }
            }
        }

        //this.Nodes.Sort comparator does a horrible job so it is better to simply sort alphabetically due to a lack of visual feedback
        //additionally this will keep groups above notes
        private void SortNotesAlphabetically(Node parent = null, bool sortChildren = true)
        {
            NodeCollection nodes = parent == null ? treeMain.Nodes : parent.Nodes;
            Dictionary<string, Node> noteCache = new Dictionary<string, Node>();
            Dictionary<string, Node> groupCache = new Dictionary<string, Node>();
            //sort notes and groups seperately since groups will always go above them
            foreach (Object o in nodes)
            {
                Node node = o as Node;
                if (node == null)
                    continue;
                // With sortChildren the whole subtree is sorted depth-first; the other callers
                // pass false to sort one level.
                if (sortChildren)
                    SortNotesAlphabetically(node);
                // Any node whose Tag is not a Note is placed with the folders.
                if (node.Tag is Note)
                    noteCache[node.Text] = node;
                else
                    groupCache[node.Text] = node;
            }
            List<string> noteNames = noteCache.Keys.OrderBy(x => x, new Common.CompoundStringCompare()).ToList();
            List<string> groupNames = groupCache.Keys.OrderBy(x => x, new Common.CompoundStringCompare()).ToList();
            //now push them back into the source node collections in their correct order
            if (parent == null)
            {
                // The collection is emptied and refilled in the new order; the same node objects
                // are re-added.
                treeMain.Nodes.Clear();
                foreach (string name in groupNames)
                {
                    treeMain.Nodes.Add(groupCache[name]);
                }
                foreach (string name in noteNames)
                {
                    treeMain.Nodes.Add(noteCache[name]);
                }
            }
            else
            {
                parent.Nodes.Clear();
                foreach (string name in groupNames)
                {
                    parent.Nodes.Add(groupCache[name]);
                }
                foreach (string name in noteNames)
                {
                    parent.Nodes.Add(noteCache[name]);
                }
            }
        }
        /// <summary>
        /// Disposes every node depth-first, then empties each collection, starting from the root
        /// when no parent is given.
        /// </summary>
        private void ClearAndDisposeNodes(Node parent = null)
        {
            foreach (Object o in (parent == null ? treeMain.Nodes : parent.Nodes))
            {
                Node node = o as Node;
                if (node != null)
                {
                    ClearAndDisposeNodes(node);
                    node.Dispose();
                }
            }
            if (parent == null)
                treeMain.Nodes.Clear();
            else
                parent.Nodes.Clear();
        }

        /// <summary>
        /// Rewrites a note's XML file from scratch: any existing file is deleted, the folder is
        /// created if missing, and a notepageitem element is written with title, body, width,
        /// height and fixed border and colour values. Returns false after reporting the error when
        /// any step throws.
        /// </summary>
        private bool SaveXMLNote(XMLNote note)
        {
            try
            {
                if (System.IO.File.Exists(note.filepath))
                    System.IO.File.Delete(note.filepath);
                FileIO.CreateAndValidateDirectory(System.IO.Path.GetDirectoryName(note.filepath));
                using (XmlWriter WriteXML = XmlWriter.Create(note.filepath))
                {
                    WriteXML.WriteStartDocument();
                    WriteXML.WriteStartElement("notepageitem");
                    WriteXML.WriteElementString("title", (note.name));
                    WriteXML.WriteElementString("body", (note.content));
                    WriteXML.WriteElementString("width", note.width.ToString());
                    WriteXML.WriteElementString("height", note.height.ToString());
                    WriteXML.WriteElementString("borderwidth", "1");
                    WriteXML.WriteElementString("bordercolor", Common.XMLHelper.ColorToString(System.Drawing.Color.Black));
                    WriteXML.WriteElementString("backcolor", Common.XMLHelper.ColorToString(System.Drawing.Color.White));
                    WriteXML.WriteElementString("textcolor", Common.XMLHelper.ColorToString(System.Drawing.Color.Black));
                    // WriteEndDocument closes the still-open notepageitem element.
                    WriteXML.WriteEndDocument();

                    return true;
                }
            }
            catch (Exception ex)
            {
                IXRARIX.Project.Project.Instance.ActiveDesigner.UI.HandleError("Cannot save note.", ex, "");
            }
            return false;
        }

        //start loading a preview image for a detail in the background
        private async Task LoadPreviewImage(DWGNote note)
        {
            if (note == null)
                return;

            lblLoadingPreview.Text = "Loading Preview...";
            lblLoadingPreview.Visible = true;
            if (importPreviewDict.ContainsKey(note))
                return;

            PreviewImportHandler handler = new PreviewImportHandler(note, this);
            importPreviewDict[note] = handler;
            await handler.LoadPreviewImage();
        }

        /// <summary>
        /// Filled in FormClosing: the note selected when the dialog closed, or null.
        /// </summary>
        public Note selectedNote;

        /// <summary>
        /// Passed to the image builder as the preview size for every detail.
        /// </summary>
        private static int dwgPreviewImageSize = 1024;

        //used for managing import objects 
        public class PreviewImportHandler
        {
            public DWGNote note;
            public frmNotes parent;
            public bool abort = false;
            public PreviewImportHandler(DWGNote Note, frmNotes Parent)
            {
                note = Note;
                parent = Parent;
            }
            public async Task LoadPreviewImage()
            {
                // The project's async manager registers the job; a null token means no load is
                // done. TaskComplete in finally reports the end on every other path.
                IXRARIX.BaseDesigner.Project.AsyncManager.AsyncTaskToken token = IXRARIX.Project.Project.Instance.AsyncManager.RegisterTask("LoadPreviewImage");
                if (token == null)
                    return;
                try
                {
                    //this shouldn't be called
                    if (string.IsNullOrWhiteSpace(note.filepath))
                    {
                        // The identity check keeps a newer handler for the same note from being
                        // removed.
                        if (parent.importPreviewDict.ContainsKey(note) && parent.importPreviewDict[note] == this)
                            parent.importPreviewDict.Remove(note);
                        // The failure text is shown only while the preview still displays this
                        // note.
                        if (parent.picPreview.Visible && parent.picPreview.Tag == note)
                            parent.lblLoadingPreview.Text = "Failed to Load Preview";
                        note = null;
                        parent = null;
                        return;
                    }

                    //import drawing
                    IXRARIX.BaseDesigner.EntityManager.EntityManager model = null;
                    // The import runs on the thread pool; the code after the await resumes in the
                    // caller's context, where the form's controls are touched.
                    await Task.Run(() =>
                    {
                        model = IXRARIX.Project.Project.Instance.CADController.ImportCADFile(note.filepath,
                                                                IXRARIX.Project.Project.Instance.Properties.ProjectTempPath,
                                                                1, BaseDesigner.Project.Units.Length.meter,
                                                                true, true, -1);
                    });

                    // An abort, a failed import or a drawing with no entities all end as a failed
                    // preview.
                    if (abort || model == null || model.GetAllEntities().Count() <= 0)
                    {
                        if (parent.importPreviewDict.ContainsKey(note) && parent.importPreviewDict[note] == this)
                            parent.importPreviewDict.Remove(note);
                        if (parent.picPreview.Visible && parent.picPreview.Tag == note)
                            parent.lblLoadingPreview.Text = "Failed to Load Preview";
                        note = null;
                        parent = null;
                        return;
                    }

                    //build image in controller memory
                    Bitmap img = null;
                    await Task.Run(() =>
                    {
                        // Rendering also runs off the UI thread, on a white background.
                        img = ToGDIimageHelper.CreateEntityImage(model.GetAllEntities(), dwgPreviewImageSize, System.Drawing.Color.White, 1, null);
                    });
                    if (abort || img == null)
                    {
                        if (parent.importPreviewDict.ContainsKey(note) && parent.importPreviewDict[note] == this)
                            parent.importPreviewDict.Remove(note);
                        if (parent.picPreview.Visible && parent.picPreview.Tag == note)
                            parent.lblLoadingPreview.Text = "Failed to Load Preview";
                        note = null;
                        parent = null;
                        return;
                    }

                    //send image back to the main thread
                    note.preview = img;
                    note.SavePreviewImage();
                    // The picture box is updated only if it is visible and still tagged with this
                    // note.
                    if (parent.picPreview.Visible && parent.picPreview.Tag == note)
                    {
                        bool enabled = parent.EnableEvents;
                        parent.EnableEvents = false;
                        parent.picPreview.Image = img;
                        parent.picPreview.Enabled = true;

                        //double check that it is still visible after setting the image
                        //it could have been hidden by a select event or something else
                        parent.lblLoadingPreview.Visible = false;
                        parent.EnableEvents = enabled;
                    }
                    if (parent.importPreviewDict.ContainsKey(note) && parent.importPreviewDict[note] == this)
                        parent.importPreviewDict.Remove(note);
                    note = null;
                    parent = null;
                }
                catch (Exception ex)
                {
                    // Exceptions go back to the awaiting caller; the finally block still reports
                    // the task as complete.
                    throw ex;
                }
                finally
                {
                    IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
                }
            }
        }


        /// <summary>
        /// Running preview loads keyed by the DWGNote object; rename and delete look them up here
        /// to set abort.
        /// </summary>
        public Dictionary<DWGNote, PreviewImportHandler> importPreviewDict = new Dictionary<DWGNote, PreviewImportHandler>();

        #endregion
        #endregion

        //Classes
        #region Classes

        //group directory
        public class NoteDirectory
        {
            public string name, filepath;
            public bool canEdit;
            public NoteDirectory(string Name, string Filepath, bool CanEdit)
            {
                name = Name;
                filepath = Filepath;
                canEdit = CanEdit;
            }
        }

        //Note base class
        public class Note
        {
            public string name, filepath;
            public bool canEdit;
        }

        /// <summary>
        /// Note-mode data: the body text plus width and height, which SaveXMLNote writes into the
        /// file.
        /// </summary>
        public class XMLNote : Note
        {
            public string content;
            public double width, height;
            public XMLNote(string Name, string Filepath, bool CanEdit, string Content, double Width, double Height)
            {
                name = Name;
                filepath = Filepath;
                canEdit = CanEdit;
                content = Content;
                width = Width;
                height = Height;
            }
        }

        /// <summary>
        /// Detail-mode data: the preview image, cached on disk as "&lt;name&gt;.png" in the DWG
        /// file's folder.
        /// </summary>
        public class DWGNote : Note
        {
            public System.Drawing.Image preview;
            public DWGNote(string Name, string Filepath, bool CanEdit, System.Drawing.Image Preview)
            {
                name = Name;
                filepath = Filepath;
                canEdit = CanEdit;
                preview = Preview;
            }
            /// <summary>
            /// Replaces the cached PNG with the current preview; returns false with no preview, no
            /// path or on any error.
            /// </summary>
            public bool SavePreviewImage()
            {
                if (preview == null || string.IsNullOrWhiteSpace(filepath))
                    return false;

                try
                {
                    System.IO.FileInfo info = new FileInfo(filepath);
                    string savepath = System.IO.Path.Combine(info.Directory.FullName, name + ".png");
                    if (System.IO.File.Exists(savepath))
                        FileIO.DeleteFile(savepath);
                    preview.Save(savepath, System.Drawing.Imaging.ImageFormat.Png);
                }
                catch
                {
                    return false;
                }
                return true;
            }

            //returns true if image was able to be loaded successfully
            public bool LoadPreviewImageFromFile()
            {
                if (string.IsNullOrWhiteSpace(filepath))
                    return false;

                try
                {
                    System.IO.FileInfo info = new FileInfo(filepath);
                    string imagepath = System.IO.Path.Combine(info.Directory.FullName, name + ".png");
                    if (System.IO.File.Exists(imagepath))
                    {
                        System.IO.FileInfo imageinfo = new FileInfo(imagepath);
                        //make sure parent file hasn't been changed since the image was last written
                        if (imageinfo.LastWriteTime <= info.LastWriteTime)
                            return false;
                        preview = IXRARIX.Common.ImageHelper.LoadImageSafe(imagepath);
                        return preview != null;
                    }
                }
                catch { }
                return false;
            }

            /// <summary>
            /// Disposes the in-memory preview and deletes the cached PNG; errors while deleting are
            /// ignored.
            /// </summary>
            public void DeletePreview()
            {
                if (preview != null)
                {
                    preview.Dispose();
                    preview = null;
                }
                if (string.IsNullOrWhiteSpace(filepath))
                    return;

                try
                {
                    System.IO.FileInfo info = new FileInfo(filepath);
                    string savepath = System.IO.Path.Combine(info.Directory.FullName, name + ".png");
                    if (System.IO.File.Exists(savepath))
                        FileIO.DeleteFile(savepath);
                }
                catch { }
            }
        }
        #endregion

        #region Designer
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Only the filter box, its clear button and the form's Load, Shown and
        /// FormClosing events are wired here; every other handler is attached through EnableEvents.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.btnPlace = new DevComponents.DotNetBar.ButtonX();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.btnFilter2 = new DevComponents.DotNetBar.ButtonX();
            this.treeMain = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.txtFilter2 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.tblTopLeft = new System.Windows.Forms.TableLayoutPanel();
            this.btnDelete = new DevComponents.DotNetBar.ButtonX();
            this.btnCopy = new DevComponents.DotNetBar.ButtonX();
            this.btnAdd = new DevComponents.DotNetBar.ButtonX();
            this.btnAddNote = new DevComponents.DotNetBar.ButtonItem();
            this.btnAddGroup = new DevComponents.DotNetBar.ButtonItem();
            this.lblLoadingPreview = new DevComponents.DotNetBar.LabelX();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.lblNoteTitle = new DevComponents.DotNetBar.LabelX();
            this.txtNote = new DevComponents.DotNetBar.Controls.TextBoxX();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).BeginInit();
            this.tblTopLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new System.Drawing.Point(599, 328);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(85, 31);
            this.btnClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnClose.TabIndex = 26;
            this.btnClose.Text = "Close";
            // 
            // btnPlace
            // 
            this.btnPlace.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPlace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPlace.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnPlace.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPlace.Location = new System.Drawing.Point(508, 328);
            this.btnPlace.Name = "btnPlace";
            this.btnPlace.Size = new System.Drawing.Size(85, 31);
            this.btnPlace.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPlace.TabIndex = 27;
            this.btnPlace.Text = "Place";
            // 
            // splitMain
            // 
            this.splitMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitMain.BackColor = System.Drawing.Color.White;
            this.splitMain.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Location = new System.Drawing.Point(3, 1);
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.splitMain.Panel1.Controls.Add(this.btnFilter2);
            this.splitMain.Panel1.Controls.Add(this.treeMain);
            this.splitMain.Panel1.Controls.Add(this.txtFilter2);
            this.splitMain.Panel1.Controls.Add(this.tblTopLeft);
            this.splitMain.Panel1.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Panel1MinSize = 200;
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.splitMain.Panel2.Controls.Add(this.lblLoadingPreview);
            this.splitMain.Panel2.Controls.Add(this.picPreview);
            this.splitMain.Panel2.Controls.Add(this.lblNoteTitle);
            this.splitMain.Panel2.Controls.Add(this.txtNote);
            this.splitMain.Panel2.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Panel2MinSize = 100;
            this.splitMain.Size = new System.Drawing.Size(678, 324);
            this.splitMain.SplitterDistance = 327;
            this.splitMain.TabIndex = 31;
            // 
            // btnFilter2
            // 
            this.btnFilter2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnFilter2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFilter2.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnFilter2.Location = new System.Drawing.Point(305, 32);
            this.btnFilter2.Name = "btnFilter2";
            this.btnFilter2.Size = new System.Drawing.Size(20, 20);
            this.btnFilter2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnFilter2.Symbol = "\uF00D";
            this.btnFilter2.SymbolSize = 12F;
            this.btnFilter2.TabIndex = 33;
            this.btnFilter2.Visible = false;
            this.btnFilter2.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // treeMain
            // 
            this.treeMain.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.treeMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeMain.BackColor = System.Drawing.Color.White;
            this.treeMain.BackgroundStyle.Class = "TreeBorderKey";
            this.treeMain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.treeMain.DragDropNodeCopyEnabled = false;
            this.treeMain.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.treeMain.ExpandWidth = 16;
            this.treeMain.ForeColor = System.Drawing.Color.Black;
            this.treeMain.LicenseKey = "<LICENSE-KEY>";
            this.treeMain.Location = new System.Drawing.Point(0, 53);
            this.treeMain.Margin = new System.Windows.Forms.Padding(0);
            this.treeMain.MultiNodeDragDropAllowed = false;
            this.treeMain.MultiSelect = true;
            this.treeMain.Name = "treeMain";
            this.treeMain.NodesConnector = this.nodeConnector1;
            this.treeMain.NodeStyle = this.elementStyle1;
            this.treeMain.PathSeparator = ";";
            this.treeMain.Size = new System.Drawing.Size(327, 270);
            this.treeMain.Styles.Add(this.elementStyle1);
            this.treeMain.TabIndex = 2;
            this.treeMain.Text = "advTree1";
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.nodeConnector1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(135)))), ((int)(((byte)(135)))));
            this.nodeConnector1.LineWidth = 0;
            // 
            // elementStyle1
            // 
            this.elementStyle1.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.elementStyle1.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.elementStyle1.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.elementStyle1.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.Color.Black;
            // 
            // txtFilter2
            // 
            this.txtFilter2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilter2.BackColor = System.Drawing.Color.White;
            this.txtFilter2.Border.Class = "TextBoxBorder";
            this.txtFilter2.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFilter2.DisabledBackColor = System.Drawing.Color.White;
            this.txtFilter2.ForeColor = System.Drawing.Color.Black;
            this.txtFilter2.Location = new System.Drawing.Point(0, 30);
            this.txtFilter2.Margin = new System.Windows.Forms.Padding(0);
            this.txtFilter2.Name = "txtFilter2";
            this.txtFilter2.PreventEnterBeep = true;
            this.txtFilter2.Size = new System.Drawing.Size(327, 23);
            this.txtFilter2.TabIndex = 32;
            this.txtFilter2.WatermarkText = "Filter";
            this.txtFilter2.TextChanged += new System.EventHandler(this.txtFilter2_TextChanged);
            this.txtFilter2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFilter2_KeyDown);
            // 
            // tblTopLeft
            // 
            this.tblTopLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tblTopLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.tblTopLeft.ColumnCount = 3;
            this.tblTopLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblTopLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblTopLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblTopLeft.Controls.Add(this.btnDelete, 2, 0);
            this.tblTopLeft.Controls.Add(this.btnCopy, 1, 0);
            this.tblTopLeft.Controls.Add(this.btnAdd, 0, 0);
            this.tblTopLeft.ForeColor = System.Drawing.Color.Black;
            this.tblTopLeft.Location = new System.Drawing.Point(0, 0);
            this.tblTopLeft.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tblTopLeft.Name = "tblTopLeft";
            this.tblTopLeft.RowCount = 1;
            this.tblTopLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblTopLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tblTopLeft.Size = new System.Drawing.Size(327, 29);
            this.tblTopLeft.TabIndex = 1;
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDelete.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(221, 3);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(106, 23);
            this.btnDelete.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Delete";
            // 
            // btnCopy
            // 
            this.btnCopy.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCopy.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCopy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCopy.Enabled = false;
            this.btnCopy.Location = new System.Drawing.Point(112, 3);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(103, 23);
            this.btnCopy.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCopy.TabIndex = 2;
            this.btnCopy.Text = "Copy";
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdd.AutoExpandOnClick = true;
            this.btnAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAdd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnAdd.Location = new System.Drawing.Point(0, 3);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(106, 23);
            this.btnAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAdd.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddNote,
            this.btnAddGroup});
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add";
            // 
            // btnAddNote
            // 
            this.btnAddNote.GlobalItem = false;
            this.btnAddNote.Name = "btnAddNote";
            this.btnAddNote.Text = "Note";
            // 
            // btnAddGroup
            // 
            this.btnAddGroup.GlobalItem = false;
            this.btnAddGroup.Name = "btnAddGroup";
            this.btnAddGroup.Text = "Group";
            // 
            // lblLoadingPreview
            // 
            this.lblLoadingPreview.BackColor = System.Drawing.Color.White;
            this.lblLoadingPreview.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLoadingPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLoadingPreview.ForeColor = System.Drawing.Color.Black;
            this.lblLoadingPreview.Location = new System.Drawing.Point(0, 30);
            this.lblLoadingPreview.Margin = new System.Windows.Forms.Padding(0);
            this.lblLoadingPreview.Name = "lblLoadingPreview";
            this.lblLoadingPreview.Size = new System.Drawing.Size(347, 294);
            this.lblLoadingPreview.TabIndex = 32;
            this.lblLoadingPreview.Text = "Loading Preview...";
            this.lblLoadingPreview.TextAlignment = System.Drawing.StringAlignment.Center;
            this.lblLoadingPreview.Visible = false;
            // 
            // picPreview
            // 
            this.picPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.picPreview.BackColor = System.Drawing.Color.White;
            this.picPreview.ForeColor = System.Drawing.Color.Black;
            this.picPreview.Location = new System.Drawing.Point(0, 33);
            this.picPreview.Margin = new System.Windows.Forms.Padding(0);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(347, 291);
            this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picPreview.TabIndex = 2;
            this.picPreview.TabStop = false;
            this.picPreview.Visible = false;
            // 
            // lblNoteTitle
            // 
            this.lblNoteTitle.BackColor = System.Drawing.Color.White;
            this.lblNoteTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNoteTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblNoteTitle.ForeColor = System.Drawing.Color.Black;
            this.lblNoteTitle.Location = new System.Drawing.Point(0, 0);
            this.lblNoteTitle.Name = "lblNoteTitle";
            this.lblNoteTitle.PaddingTop = 8;
            this.lblNoteTitle.Size = new System.Drawing.Size(347, 30);
            this.lblNoteTitle.TabIndex = 1;
            this.lblNoteTitle.Text = "Select a Note";
            this.lblNoteTitle.TextAlignment = System.Drawing.StringAlignment.Center;
            this.lblNoteTitle.UseMnemonic = false;
            // 
            // txtNote
            // 
            this.txtNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNote.BackColor = System.Drawing.Color.White;
            this.txtNote.Border.Class = "TextBoxBorder";
            this.txtNote.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNote.DisabledBackColor = System.Drawing.Color.White;
            this.txtNote.ForeColor = System.Drawing.Color.Black;
            this.txtNote.Location = new System.Drawing.Point(0, 33);
            this.txtNote.Margin = new System.Windows.Forms.Padding(0);
            this.txtNote.Multiline = true;
            this.txtNote.Name = "txtNote";
            this.txtNote.PreventEnterBeep = true;
            this.txtNote.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNote.Size = new System.Drawing.Size(347, 291);
            this.txtNote.TabIndex = 0;
            // 
            // frmNotes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.btnPlace);
            this.Controls.Add(this.btnClose);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(512, 256);
            this.Name = "frmNotes";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage Notes";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmNotes_FormClosing);
            this.Load += new System.EventHandler(this.frmNotes_Load);
            this.Shown += new System.EventHandler(this.frmNotes_Shown);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).EndInit();
            this.tblTopLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.ButtonX btnClose;
        private DevComponents.DotNetBar.ButtonX btnPlace;
        private System.Windows.Forms.SplitContainer splitMain;
        /// <summary>
        /// Multi-select is on but multi-node drag-drop is off, so AfterNodeDrop handles one node at
        /// a time.
        /// </summary>
        private DevComponents.AdvTree.AdvTree treeMain;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private System.Windows.Forms.TableLayoutPanel tblTopLeft;
        private DevComponents.DotNetBar.ButtonX btnDelete;
        private DevComponents.DotNetBar.ButtonX btnCopy;
        private DevComponents.DotNetBar.ButtonX btnAdd;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNote;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.LabelX lblNoteTitle;
        private System.Windows.Forms.PictureBox picPreview;
        private DevComponents.DotNetBar.ButtonItem btnAddNote;
        private DevComponents.DotNetBar.ButtonItem btnAddGroup;
        private DevComponents.DotNetBar.LabelX lblLoadingPreview;
        private DevComponents.DotNetBar.ButtonX btnFilter2;
        private DevComponents.DotNetBar.Controls.TextBoxX txtFilter2;
        #endregion
    }
}
