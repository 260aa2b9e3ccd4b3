/*
 * Edits a list of submittal notes as rows in an AdvTree. Each note row hosts a visibility checkbox
 * and a text cell, and the tree always ends with an untagged blank row that hosts an "Add New
 * Note" button. SetDoc binds a document and FillTree rebuilds the rows from note.Notes. Cell
 * clicks, drag-and-drop, the context-menu delete and the checkboxes write back into the note
 * objects and then raise OnDocUpdated. Most of these changes save EnableEvents, switch it off
 * while rows are changed, then restore it. GetNewNoteOrder turns the tree's row order back into
 * the list. When the document has ProjectNotes set, the tree is hidden and only a button that asks
 * the project UI to activate project notes is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.PropertyPanel;
using System.Drawing;
using DevComponents.AdvTree;

namespace IXRARIX.SubmittalGenerator
{
    public partial class NoteEditor : BaseDocEditor
    {
        /// <summary>
        /// The bound document, whose Notes list is the data behind the rows. Handlers that edit
        /// notes check it for null first.
        /// </summary>
        public NoteDoc note;

        /// <summary>
        /// The context menu is built in code by SetupNoteContextMenu. These fields are null until
        /// that runs, which is why EnableEvents checks btnDeleteNoteMenuItem before subscribing to
        /// it.
        /// </summary>
        ButtonItem btnDeleteNoteMenuItem;
        LabelItem lblCantDelete;
        ButtonItem note_ContextMenu;
        ContextMenuBar note_ContextMenuBar;

        /// <summary>
        /// This is set only by the three-argument constructor. With the other constructor it stays
        /// null, so chkAutoselect_CheckValueChanged does nothing.
        /// </summary>
        public SubmittalSettings submittal_settings;

        /// <summary>
        /// Starts false, so the first assignment of true in a constructor performs the initial
        /// subscription.
        /// </summary>
        private bool _EnableEvents = false;
        /// <summary>
        /// Get/Set whether events should be subscribed to
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }
            set
            {
                // Subscriptions change only when the value flips. Assigning true twice never adds
                // handlers twice, so callers can save the value, set false, and restore it whether
                // events were on or off.
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;

                    if (this.treeMain != null)
                    {
                        treeMain.AfterNodeDrop += new TreeDragDropEventHandler(treeMain_AfterNodeDrop);
                        treeMain.NodeClick += new TreeNodeMouseEventHandler(treeMain_NodeClick);
                    }

                    if (this.btnDeleteNoteMenuItem != null)
                    {
                        this.btnDeleteNoteMenuItem.MouseUp += btnDeleteNoteMenuItem_MouseUp;
                    }

                    if (this.chkAutoselect != null)
                    {
                        this.chkAutoselect.CheckValueChanged += chkAutoselect_CheckValueChanged;
                    }
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;

                    if (this.treeMain != null)
                    {
                        // Unsubscribing with a new delegate instance still works, because
                        // delegates compare equal when their target and method match.
                        treeMain.AfterNodeDrop -= new TreeDragDropEventHandler(treeMain_AfterNodeDrop);
                        treeMain.NodeClick -= new TreeNodeMouseEventHandler(treeMain_NodeClick);
                    }

                    if (this.btnDeleteNoteMenuItem != null)
                    {
                        this.btnDeleteNoteMenuItem.MouseUp -= btnDeleteNoteMenuItem_MouseUp;
                    }

                    if (this.chkAutoselect != null)
                    {
                        this.chkAutoselect.CheckValueChanged -= chkAutoselect_CheckValueChanged;
                    }
                }
            }
        }

        /// <summary>
        /// With this constructor chkAutoselect keeps its designer defaults (visible, unchecked),
        /// and submittal_settings stays null. The menu is built before EnableEvents is set to true
        /// so that the delete item's MouseUp gets subscribed.
        /// </summary>
        public NoteEditor(IXRARIX.Project.ApplicationSettings app_settings)
            : base(app_settings)
        {
            InitializeComponent();
            SetupNoteContextMenu();
            ApplyTheme(app_settings);
            EnableEvents = true; 
        }

        /// <summary>
        /// For product notes the checkbox mirrors AutoSelectProductNotes; otherwise it is hidden
        /// and disabled. The value is set before EnableEvents is true, so loading it does not run
        /// chkAutoselect_CheckValueChanged.
        /// </summary>
        public NoteEditor(IXRARIX.Project.ApplicationSettings app_settings, SubmittalSettings sub_settings, bool IsProductNote)
            : base(app_settings)
        {
            InitializeComponent();
            SetupNoteContextMenu();

            submittal_settings = sub_settings;
            if (IsProductNote)
            {
                chkAutoselect.Checked = sub_settings.AutoSelectProductNotes;
            }
            else
            {
                chkAutoselect.Enabled = false;
                chkAutoselect.Visible = false;
            }

            ApplyTheme(app_settings);
            EnableEvents = true;
        }

        /// <summary>
        /// Stores the checkbox state in the settings. When it becomes checked, the notes are
        /// re-evaluated against the project's product schedule. The tree is then rebuilt so AddRow
        /// can disable checkboxes on rule-driven notes. Nothing happens unless both a document and
        /// settings are present.
        /// </summary>
        void chkAutoselect_CheckValueChanged(object sender, EventArgs e)
        {
            if (this.note != null && this.submittal_settings != null)
            {
                this.submittal_settings.AutoSelectProductNotes = this.chkAutoselect.Checked;

                if (chkAutoselect.Checked)
                {
                    this.note.ApplyRulesToNotes(IXRARIX.Project.Project.Instance.ProductSchedule);
                }

                FillTree();
                OnDocUpdated(new SectionUpdatedEventArgs(this.note));
            }
        }

        /// <summary>
        /// A right-click opens the context menu for rows tagged with a note; the blank row has no
        /// tag and gets no menu. A left-click on an editable cell opens a modal text editor
        /// instead.
        /// </summary>
        void treeMain_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (note_ContextMenu != null)
                {
                    NoteDoc.SubmittalNote note = e.Node.Tag as NoteDoc.SubmittalNote;
                    if (note != null)
                    {
                        // Notes with a non-empty CatalogContainsAny show only the "Can't Delete"
                        // label. All other notes show the Delete item.
                        if (!string.IsNullOrWhiteSpace(note.CatalogContainsAny))
                        {
                            lblCantDelete.Visible = true;
                            btnDeleteNoteMenuItem.Visible = false;
                            // The menu is positioned by converting the click point from tree
                            // coordinates to screen coordinates.
                            note_ContextMenu.Popup(this.treeMain.PointToScreen(new Point(e.X, e.Y)));
                        }
                        else
                        {
                            lblCantDelete.Visible = false;
                            btnDeleteNoteMenuItem.Visible = true;
                            note_ContextMenu.Popup(this.treeMain.PointToScreen(new Point(e.X, e.Y)));
                        }
                    }
                }
            }
            else
            {
                //show text editor
                if ((e.Node.SelectedCell != null)
                    && (e.Node.SelectedCell.HostedItem == null)
                    && (e.Node.SelectedCell.Editable))
                {
                    // Only the note text cell qualifies here. AddRow and AddBlankRow mark Cells[0]
                    // as non-editable, and the blank row's cell hosts a button.
                    using (TextEditor editor = new TextEditor())
                    {
                        editor.Value = e.Node.SelectedCell.Text ?? "";
                        editor.Text = "Note:";
                        editor.IncludeFont = false;
                        DialogResult res = editor.ShowDialog();
                        // Nothing is written when the dialog is cancelled or the text is
                        // unchanged, so no update event is raised for a no-op.
                        if (res == DialogResult.OK && editor.Value != e.Node.SelectedCell.Text)
                        {
                            //turn off event handling
                            bool evts = this.EnableEvents;
                            this.EnableEvents = false;

                            NoteDoc.SubmittalNote note_row = e.Node.Tag as NoteDoc.SubmittalNote;
                            if (note_row != null)
                            {
                                e.Node.SelectedCell.Text = editor.Value;
                                // Both the displayed cell and the underlying note are updated,
                                // keeping the tree and the document in step without a full
                                // FillTree.
                                note_row.Content = editor.Value;
                            }

                            //restore evts
                            this.EnableEvents = evts;

                            OnDocUpdated(new SectionUpdatedEventArgs(this.note));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The button is subscribed directly in AddBlankRow rather than through EnableEvents, so
        /// the handler checks the flag itself and ignores clicks while events are off.
        /// </summary>
        void newNoteBtn_Click(object sender, EventArgs e)
        {
            if (!this.EnableEvents)
                return;

            using (TextEditor editor = new TextEditor())
            {
                editor.Value = "";
                editor.Text = "Note:";
                editor.IncludeFont = false;
                DialogResult res = editor.ShowDialog();
                // Empty or whitespace-only text is ignored, as is a click when no document is
                // bound.
                if (res == DialogResult.OK && 
                    !string.IsNullOrWhiteSpace(editor.Value) &&
                    this.note != null)
                {
                    bool evt = this.EnableEvents;
                    this.EnableEvents = false;

                    //add new note
                    NoteDoc.SubmittalNote new_note = new NoteDoc.SubmittalNote();
                    new_note.Content = editor.Value;
                    new_note.Visible = true;
                    this.note.Notes.Add(new_note);

                    //alt colors
                    bool alt_color = (this.treeMain.Nodes.Count % 2) == 0;

                    Node new_row = this.AddRow(new_note, alt_color);
                    // Inserting at Count - 1 places the new row just before the blank row, keeping
                    // the blank row last. This matches the note's position at the end of Notes.
                    treeMain.Nodes.Insert(this.treeMain.Nodes.Count - 1, new_row);

                    this.EnableEvents = evt;

                    OnDocUpdated(new SectionUpdatedEventArgs(this.note));
                }
            }
        }

        /// <summary>
        /// Puts the dragged row back into a valid top-level position and then persists the order. A
        /// dragged blank row (null Tag) is always moved back to the end. A note dropped onto the
        /// blank row goes just before it, and a note dropped onto another note goes right after
        /// that note. A note dropped at top level past the last note is pulled back before the
        /// blank row; otherwise it stays where the tree placed it.
        /// </summary>
        private void treeMain_AfterNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            if (e.Node.Tag == null)
            {
                //set flags so we don't double dispose of the row
                bool evts = EnableEvents;
                EnableEvents = false;

                if (e.NewParentNode != null)
                {
                    // The blank row was dropped as a child, so it is removed from that parent
                    // before being re-added at top level.
                    e.NewParentNode.Nodes.Remove(e.Node);
                }
                else
                {
                    this.treeMain.Nodes.Remove(e.Node);
                }

                // Appending puts the blank row back as the last top-level row. No document update
                // is raised, because the note order is unchanged.
                this.treeMain.Nodes.Add(e.Node);

                //restore flags
                EnableEvents = evts;
            }
            else
            {
                if (e.NewParentNode != null)
                {
                    if (e.NewParentNode.Tag == null)
                    {
                        //was dropped on an item, so need to reorder

                        //set flags so we don't double dispose of the row
                        bool evts = EnableEvents;
                        EnableEvents = false;

                        e.NewParentNode.Nodes.Remove(e.Node);
                        // After the removal, Count - 1 is the blank row's index, so the note lands
                        // immediately before it.
                        this.treeMain.Nodes.Insert(this.treeMain.Nodes.Count - 1, e.Node);
                        GetNewNoteOrder();

                        this.treeMain.SelectedNode = e.Node;
                        UpdateTreeBackColors();

                        //restore flags
                        EnableEvents = evts;

                        OnDocUpdated(new SectionUpdatedEventArgs(this.note));
                    }
                    else
                    {
                        //In between items, so just insert before the parent node

                        //set flags so we don't double dispose of the row
                        bool evts = EnableEvents;
                        EnableEvents = false;

                        Node parent_node = e.NewParentNode;
                        parent_node.Nodes.Remove(e.Node);  // break down the place
                        // The dropped note leaves the child list of the note it landed on and is
                        // placed directly after that note at top level, because GetNewNoteOrder
                        // only reads top-level rows.
                        this.treeMain.Nodes.Insert(this.treeMain.Nodes.IndexOf(parent_node) + 1, e.Node); // recreate the place

                        GetNewNoteOrder();

                        this.treeMain.SelectedNode = e.Node;
                        UpdateTreeBackColors();

                        //restore flags
                        EnableEvents = evts;


                        OnDocUpdated(new SectionUpdatedEventArgs(this.note));
                    }
                }
                else
                {
                    // Example with notes A, B, C and the blank row (Count 4): an InsertPosition of
                    // 3 or more means the drop landed at or after the blank row, so the note is
                    // moved back in front of it.
                    if (e.InsertPosition >= this.treeMain.Nodes.Count - 1)
                    {
                        //set flags so we don't double dispose of the row
                        bool evts = EnableEvents;
                        EnableEvents = false;

                        this.treeMain.Nodes.Remove(e.Node);
                        this.treeMain.Nodes.Insert(this.treeMain.Nodes.Count - 1, e.Node);
                        GetNewNoteOrder();

                        this.treeMain.SelectedNode = e.Node;
                        UpdateTreeBackColors();

                        //restore flags
                        EnableEvents = evts;

                        OnDocUpdated(new SectionUpdatedEventArgs(this.note));
                    }
                    else
                    {
                        //set flags so we don't double dispose of the row
                        bool evts = EnableEvents;
                        EnableEvents = false;

                        // The tree already placed the row in a valid spot, so only the document
                        // order is refreshed.
                        GetNewNoteOrder();

                        this.treeMain.SelectedNode = e.Node;
                        UpdateTreeBackColors();

                        //restore flags
                        EnableEvents = evts;

                        OnDocUpdated(new SectionUpdatedEventArgs(this.note));
                    }
                }
            }
        }

        /// <summary>
        /// Row checkboxes are subscribed per row in AddRow, not through EnableEvents, so this runs
        /// whenever a checkbox changes. It finds the note through the checkbox's Tag, which holds
        /// the row, and then the row's Tag, which holds the note.
        /// </summary>
        private void NoteChkBox_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            var chk = sender as CheckBoxItem;
            if (chk != null)
            {
                var node = chk.Tag as Node;
                if (node != null)
                {
                    NoteDoc.SubmittalNote note = node.Tag as NoteDoc.SubmittalNote;
                    if (note != null)
                    {
                        note.Visible = chk.Checked;
                        OnDocUpdated(new SectionUpdatedEventArgs(this.note));
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected row rather than the right-clicked one. The row is removed before
        /// GetNewNoteOrder so its note drops out of Notes, and its hosted items are disposed only
        /// after it leaves the tree.
        /// </summary>
        private void btnDeleteNoteMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (treeMain.SelectedNode != null)
            {
                //set flags so we don't double dispose of the row
                bool evts = EnableEvents;
                EnableEvents = false;

                Node to_dispose = treeMain.SelectedNode;
                treeMain.Nodes.Remove(treeMain.SelectedNode);
                GetNewNoteOrder();
                treeMain.SelectedNode = null;

                ClearAndDisposeNode(to_dispose);

                UpdateTreeBackColors();

                //restore flags
                EnableEvents = evts;

                OnDocUpdated(new SectionUpdatedEventArgs(this.note));
            }
        }

        /// <summary>
        /// The note field ends up null when doc is not a NoteDoc, which disables the handlers that
        /// edit notes.
        /// </summary>
        public override void SetDoc(BaseSubmittalSection doc)
        {
            base.SetDoc(doc);
            note = null;
            FillTree();
            note = doc as NoteDoc;
        }

        /// <summary>
        /// Runs after general theming so these panel border and background colors replace whatever
        /// ThemeAllControls applied. The colors come from the project instance's settings, not from
        /// app_settings. It needs InitializeComponent to have run first.
        /// </summary>
        public void ApplyTheme(IXRARIX.Project.ApplicationSettings app_settings)
        {
            app_settings.ThemeAllControls(this);

            this.tblMain.BackColor = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
            this.tblHeader.BackColor = IXRARIX.Project.Project.Instance.settings.BackGroundColor;

            this.pnlHead1.Style.BorderColor.Color = IXRARIX.Project.Project.Instance.settings.SOO2GridLineColor;
            this.pnlHead2.Style.BorderColor.Color = IXRARIX.Project.Project.Instance.settings.SOO2GridLineColor;
            this.pnlHead1.Style.BackColor1.Color = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
            this.pnlHead1.Style.BackColor2.Color = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
            this.pnlHead2.Style.BackColor1.Color = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
            this.pnlHead2.Style.BackColor2.Color = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
        }

        #region Build Context Menu

        /// <summary>
        /// note_ContextMenu is the popup container, and NodeClick toggles the visibility of its two
        /// sub-items. The bar that holds it is added to this control's Controls collection.
        /// </summary>
        private void SetupNoteContextMenu()
        {
            btnDeleteNoteMenuItem = new ButtonItem("btnDeleteNoteMenuItem");
            this.btnDeleteNoteMenuItem.Size = new System.Drawing.Size(214, 30);
            this.btnDeleteNoteMenuItem.Text = "Delete Note";
            btnDeleteNoteMenuItem.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("SOORowDelete", 16);

            lblCantDelete = new LabelItem("lblCantDelete");
            this.lblCantDelete.Size = new System.Drawing.Size(214, 30);
            this.lblCantDelete.Text = "Can't Delete";

            note_ContextMenu = new ButtonItem("note_ContextMenu");
            note_ContextMenu.AutoExpandOnClick = true;
            this.note_ContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            btnDeleteNoteMenuItem,
            lblCantDelete});

            note_ContextMenuBar = new ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(note_ContextMenuBar)).BeginInit();
            note_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            note_ContextMenuBar.IsMaximized = false;
            note_ContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            note_ContextMenu});
            note_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            note_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4);
            note_ContextMenuBar.Name = "note_ContextMenuBar";
            note_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            note_ContextMenuBar.Stretch = true;
            note_ContextMenuBar.Style = eDotNetBarStyle.StyleManagerControlled;
            note_ContextMenuBar.TabStop = false;

            this.Controls.Add(note_ContextMenuBar);
        }

        #endregion

        /// <summary>
        /// Has three outcomes. In project-notes mode the tree and header are hidden, only the edit
        /// button shows, and existing rows are left in place. With no document the tree is just
        /// emptied. Otherwise there is one row per note plus the blank row. Every return path must
        /// call EndUpdates and restore EnableEvents to pair with the calls above.
        /// </summary>
        public void FillTree()
        {
            btnEditNotes.Visible = false;
            this.treeMain.Visible = true;
            tblHeader.Visible = true;

            //turn off event handling
            bool evts = this.EnableEvents;
            this.EnableEvents = false;

            IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(treeMain);

            if (note != null && note.ProjectNotes)
            {
                this.treeMain.Visible = false;
                tblHeader.Visible = false;

                btnEditNotes.Visible = true;

                IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(treeMain);

                //restore evts
                this.EnableEvents = evts;

                return;
            }

            //Clear all rows, dispose of hosted items to prevent memory leak
            foreach (var item in treeMain.Nodes)
            {
                var row = item as Node;
                ClearAndDisposeNode(row);
            }
            treeMain.Nodes.Clear();

            if (note == null)
            {
                IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(treeMain);

                //restore evts
                this.EnableEvents = evts;

                return;
            }

            // A null list is replaced with an empty BindingList so later Add and Clear calls in
            // this class have a list to work on.
            if (note.Notes == null)
            {
                note.Notes = new System.ComponentModel.BindingList<NoteDoc.SubmittalNote>();
            }

            bool alt_color = false;
            // alt_color flips after each row, so rows 0 and 2 get the background color and rows 1
            // and 3 get the alternate color.
            foreach (var prod in note.Notes)
            {
                Node row = AddRow(prod, alt_color);
                alt_color = !alt_color;
                treeMain.Nodes.Add(row);
            }

            //Add blank row for adding new items
            AddBlankRow();

            IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(treeMain);

            //restore evts
            this.EnableEvents = evts;
        }

        /// <summary>
        /// Rebuilds Notes to match the top-level rows. The untagged blank row is skipped, and child
        /// rows are not visited, which is why the drop handler moves notes to top level first.
        /// Notes must be non-null when a document is bound.
        /// </summary>
        private void GetNewNoteOrder()
        {
            if (this.note != null)
            {
                //clear it out
                this.note.Notes.Clear();

                //readd
                foreach (var item in this.treeMain.Nodes)
                {
                    Node node = item as Node;
                    if (node != null)
                    {
                        NoteDoc.SubmittalNote cat = node.Tag as NoteDoc.SubmittalNote;
                        if (cat != null)
                        {
                            this.note.Notes.Add(cat);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Disposes depth-first: children are handled first, then hosted items at both the cell and
        /// node level, which are disposed and set to null, and then the node itself. A null node is
        /// ignored.
        /// </summary>
        private void ClearAndDisposeNode(Node node)
        {
            if (node != null)
            {
                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    foreach (var item in node.Nodes)
                    {
                        Node child = item as Node;
                        ClearAndDisposeNode(child);
                    }

                    node.Nodes.Clear();
                }

                if (node.Cells != null)
                {
                    foreach (var item in node.Cells)
                    {
                        Cell cell = item as Cell;
                        if (cell != null)
                        {
                            if (cell.HostedItem != null)
                            {
                                cell.HostedItem.Dispose();
                                cell.HostedItem = null;
                            }

                            if (cell.HostedControl != null)
                            {
                                cell.HostedControl.Dispose();
                                cell.HostedControl = null;
                            }
                        }
                    }
                }

                if (node.HostedItem != null)
                {
                    node.HostedItem.Dispose();
                    node.HostedItem = null;
                }

                if (node.HostedControl != null)
                {
                    node.HostedControl.Dispose();
                    node.HostedControl = null;
                }

                node.Dispose();
            }
        }

        /// <summary>
        /// Builds one row but does not add it; the caller chooses the position. node.Tag holds the
        /// note and the checkbox's Tag holds the node, which gives NoteChkBox_CheckedChanged its
        /// lookup path.
        /// </summary>
        private Node AddRow(NoteDoc.SubmittalNote note, bool colorAlt = false)
        {
            Node node = new Node();
            node.Tag = note;
            node.Style = new ElementStyle();
            node.Style.PaddingTop = 4;
            node.Style.PaddingBottom = 4;

            if (colorAlt)
            {
                node.Style.BackColor =
                node.Style.BackColor2 = IXRARIX.Project.Project.Instance.settings.SOO2GridAlternateRowColor;
            }
            else
            {
                node.Style.BackColor =
                node.Style.BackColor2 = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
            }

            CheckBoxItem chk = new CheckBoxItem();
            // Checked is set before the handler is attached, so building a row does not raise a
            // document update.
            chk.Checked = note.Visible;
            chk.CheckedChanged += new CheckBoxChangeEventHandler(NoteChkBox_CheckedChanged);
            chk.Tag = node;
            node.HostedItem = chk;

            node.Cells[0].Editable = false;

            // A null note content is shown as an empty string. Word wrap together with the maximum
            // height limits the cell to about two lines of text.
            Cell noteCell = new Cell(note.Content ?? "");
            noteCell.StyleNormal = new ElementStyle();
            noteCell.StyleNormal.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            noteCell.StyleNormal.WordWrap = true;
            noteCell.StyleNormal.MaximumHeight = 32;

            node.Cells.Add(noteCell);

            // When auto-select is on, notes with catalog rules get a disabled checkbox, so their
            // visibility is left to ApplyRulesToNotes.
            if (chkAutoselect.Checked)
            {
                if (!string.IsNullOrWhiteSpace(note.CatalogContainsAny))
                {
                    chk.Enabled = false;
                }
            }

            return node;
        }

        /// <summary>
        /// This row's null Tag is how the drop, click, order and color code tell it apart from note
        /// rows. Unlike AddRow, this method adds the row to the tree itself.
        /// </summary>
        private void AddBlankRow()
        {
            //add blank cell
            Node blankRow = new Node();
            blankRow.Style = new ElementStyle();
            blankRow.Style.PaddingTop = 4;
            blankRow.Style.PaddingBottom = 4;

            //turn off editing
            blankRow.Cells[0].Editable = false;

            blankRow.Cells[0].StyleNormal = new ElementStyle();
            blankRow.Cells[0].StyleNormal.MaximumHeight = 32;

            ButtonItem newNoteSignButton = new ButtonItem();
            newNoteSignButton.ButtonStyle = eButtonStyle.ImageAndText;
            newNoteSignButton.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("New", 20);
            newNoteSignButton.Text = "Add New Note";

            newNoteSignButton.Click += new EventHandler(newNoteBtn_Click);
            blankRow.Cells[0].HostedItem = newNoteSignButton;

            treeMain.Nodes.Add(blankRow);
        }

        /// <summary>
        /// Re-applies the alternating colors after a reorder or delete. It counts only tagged rows,
        /// so the blank row neither gets recolored nor shifts the pattern. The first note always
        /// gets the normal background color.
        /// </summary>
        private void UpdateTreeBackColors()
        {
            //turn off event handling
            bool evts = this.EnableEvents;
            this.EnableEvents = false;

            IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(treeMain);

            bool alt_color = false;
            foreach (var item in treeMain.Nodes)
            {
                Node row = item as Node;
                if (row != null
                    && row.Style != null
                    && row.Tag != null)
                {
                    if (alt_color)
                    {
                        row.Style.BackColor =
                        row.Style.BackColor2 = IXRARIX.Project.Project.Instance.settings.SOO2GridAlternateRowColor;

                        alt_color = false;
                    }
                    else
                    {
                        row.Style.BackColor =
                                row.Style.BackColor2 = IXRARIX.Project.Project.Instance.settings.BackGroundColor;

                        alt_color = true;
                    }
                }
            }

            IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(treeMain);

            //restore evts
            this.EnableEvents = evts;
        }

        /// <summary>
        /// This button is visible only in project-notes mode and hands control to the project UI.
        /// </summary>
        private void buttonX1_Click(object sender, EventArgs e)
        {
            IXRARIX.Project.Project.Instance.UI.RaiseActivateProjectNotes();
        }
    }
}
