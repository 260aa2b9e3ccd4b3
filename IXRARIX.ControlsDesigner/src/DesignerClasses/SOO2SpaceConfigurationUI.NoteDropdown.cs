/*
 * Builds and runs a pop-up form that lists every project note reference as a checkable label, so
 * one grid cell can be set to a comma-separated list of references. InitializeNoteDropdownPanel
 * creates the form and flow panel, and the other methods rely on it having run.
 * SetupNoteDropdownPanel fills the panel from all note references and records each one's checked
 * state in NoteDropdownCheckBoxDictionary, which ToggleNoteDropdownLbl then flips.
 * HideNoteDropdown joins the checked keys and commits them to NoteDropdownCell through
 * ChangeCellValue, keeping undo state and restoring the old value if the change is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.Project;
using IXRARIX.ControlsDesigner;

using dnb = DevComponents.DotNetBar;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    using UndoRedo = IXRARIX.BaseDesigner.UndoRedo;
    using Padding = System.Windows.Forms.Padding;
    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        #region Private Struct

        /// <summary>
        /// Immutable pair of text and color whose equality, hash and string form all use both
        /// fields, so it can serve as a dictionary or set key.
        /// </summary>
        private struct HeaderImageKey
        {
            private readonly string _text;
            private readonly Color _color;

            public HeaderImageKey(string txt, Color clr)
            {
                this._text = txt;
                this._color = clr;
            }

            public string text
            {
                get { return this._text; }
            }

            public Color color
            {
                get { return this._color; }
            }

            /// <summary>
            /// Anything that is not a boxed HeaderImageKey, null included, compares unequal;
            /// otherwise the == operator decides.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is HeaderImageKey))
                    return false;

                return (this == (HeaderImageKey)obj);
            }

            /// <summary>
            /// Hashes the same two fields that == compares, so keys that compare equal also hash
            /// equal.
            /// </summary>
            public override int GetHashCode()
            {
                return Tuple.Create(this.text, this.color).GetHashCode();
            }

            /// <summary>
            /// Color equality also compares how the color was made, so a named color such as
            /// Color.Red and Color.FromArgb(255, 0, 0) give unequal keys even though they draw the
            /// same.
            /// </summary>
            public static bool operator == (HeaderImageKey x, HeaderImageKey y)
            {
                return (x.text == y.text && x.color == y.color);
            }

            public static bool operator != (HeaderImageKey x, HeaderImageKey y)
            {
                return (x.text != y.text || x.color != y.color);
            }

            /// <summary>
            /// Joins the text with Color.ToString() and no separator; for example, text "A" with
            /// Color.Red gives "AColor [Red]".
            /// </summary>
            public override string ToString()
            {
                return (this.text + this.color.ToString());
            }
        }

        #endregion

        #region Static & Private Fields

        /// <summary>
        /// Static, so one value is shared by every instance of this control; it starts at -1.
        /// </summary>
        private static int initialNotesSplitterDist = -1;

        #endregion

        #region Private Struct

        /// <summary>
        /// Immutable record of one cell: its x and y, its text, a row id, and either a note flag or
        /// a column name.
        /// </summary>
        private struct CellCopyInfo
        {
            private readonly int _x;
            private readonly int _y;
            private readonly bool _isNote;
            private readonly string _colName;
            private readonly int _rowID;
            private readonly string _value;

            public CellCopyInfo(int X, int Y, string CellValue, bool IsConfigurationNote, int RowID, string ColumnName = null)
            {
                this._x = X;
                this._y = Y;
                this._value = CellValue;
                this._rowID = RowID;

                // For a configuration note, any ColumnName passed in is discarded and colName
                // stays null, so two note records never differ by column name.
                if (IsConfigurationNote)
                {
                    this._isNote = true;
                    this._colName = null;
                }
                else
                {
                    this._isNote = false;

                    this._colName = ColumnName;
                }
            }

            public int x
            {
                get { return this._x; }
            }

            public int y
            {
                get { return this._y; }
            }

            public bool isNote
            {
                get { return this._isNote; }
            }

            public string colName
            {
                get { return this._colName; }
            }

            public int rowID
            {
                get { return this._rowID; }
            }

            public string value
            {
                get { return this._value; }
            }

            public override bool Equals(object obj)
            {
                if (!(obj is CellCopyInfo))
                    return false;

                return (this == (CellCopyInfo)obj);
            }

            public override int GetHashCode()
            {
                // Hashes all six fields that == compares, keeping hash and equality consistent.
                return Tuple.Create(this.x, this.y, this.value, this.isNote, this.colName, this.rowID).GetHashCode();
            }

            public static bool operator == (CellCopyInfo a, CellCopyInfo b)
            {
                return (a.x == b.x && a.y == b.y && a.value == b.value &&
                        a.isNote == b.isNote && a.colName == b.colName && a.rowID == b.rowID);
            }

            public static bool operator != (CellCopyInfo a, CellCopyInfo b)
            {
                return (a.x != b.x || a.y != b.y || a.value != b.value ||
                        a.isNote != b.isNote || a.colName != b.colName || a.rowID != b.rowID);
            }

            /// <summary>
            /// Nulls print as empty text. A note gives three parts, e.g. x 2, y 5, value "N1" gives
            /// "2,5,N1"; any other cell adds column name and row id, e.g. "2,5,abc,Width,7".
            /// </summary>
            public override string ToString()
            {
                string txt;

                if (this.isNote)
                {
                    txt = (this.value == null ? "" : this.value);
                    return (string.Format("{0},{1},{2}", this.x, this.y, txt));
                }
                else
                {
                    string txt1 = (this.value == null ? "" : this.value);
                    string txt2 = (this.colName == null ? "" : this.colName);
                    return (string.Format("{0},{1},{2},{3},{4}", this.x, this.y, txt1, txt2, this.rowID));
                    
                }
            }
        }

        #endregion

        #region Public Events

        #endregion

        #region Notes Panel

        #region Private Methods

        #region NoteDropdownPanel

        /// <summary>
        /// Hides the note dropdown from view
        /// </summary>
        public void HideNoteDropdown()
        {
            // Enabled serves as the open flag: it is cleared below, so a second call does nothing
            // until the dropdown is enabled again.
            if (NoteDropdownForm.Enabled)
            {
                // Events stay off while the cell value changes, and the earlier setting is put
                // back at the end rather than forced on.
                bool oldEnable = EnableEvents;
                EnableEvents = false;

                // Unhooked before the form is disabled and hidden, so losing activation during the
                // commit cannot run this handler again.
                NoteDropdownForm.Deactivate -= NoteDropdownForm_Deactivate;
                NoteDropdownForm.Enabled = false;

                if (NoteDropdownCell != null && NoteDropdownCheckBoxDictionary != null)
                {
                    ClearCopyCellSelection();

                    // The undo snapshot is taken before the cell is touched; AfterChange is called
                    // only when the change succeeds.
                    UndoRedo undoProps = BeforeChange();
                    object oldVal = NoteDropdownCell.Value;
                    string newVal = "";

                    // Builds the value from checked keys only, e.g. A and C checked with B
                    // unchecked gives "A,C"; nothing checked gives an empty string.
                    foreach (string key in NoteDropdownCheckBoxDictionary.Keys)
                    {
                        if (NoteDropdownCheckBoxDictionary[key])
                        {
                            newVal += (newVal.Length > 0 ? "," : "") + key;
                        }
                    }

                    // Passed by ref; this default is shown unless ChangeCellValue puts its own
                    // text in.
                    string err = "Could not change the cell to this value.";
                    // The cell holds the new text while ChangeCellValue runs; a refusal puts
                    // oldVal back before the message box appears.
                    NoteDropdownCell.Value = newVal;
                    if (ChangeCellValue(NoteDropdownCell, oldVal, newVal, ref err))
                    {
                        //  Need to record the change
                        AfterChange(undoProps);
                    }
                    else
                    {
                        NoteDropdownCell.Value = oldVal;
                        appUi.ShowMessageBox("Change Value Failed", err, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                // The cell reference and the labels are released even when nothing was committed,
                // so the next opening starts from a fresh setup.
                NoteDropdownCell = null;
                CleanupNoteDropdownFlowPanel();

                NoteDropdownForm.Hide();
                EnableEvents = oldEnable;
            }
        }

        /// <summary>
        /// Toggles the appearance and state of the note dropdown label
        /// </summary>
        /// <param name="lbl"></param>
        private void ToggleNoteDropdownLbl(dnb.LabelX lbl)
        {
            // A label whose tag is missing or not a known reference is ignored; otherwise its flag
            // flips and its image changes to match.
            if (lbl == null || NoteDropdownCheckBoxDictionary == null)
                return;

            string tag = lbl.Tag as string;
            if (tag != null && NoteDropdownCheckBoxDictionary.ContainsKey(tag))
            {
                NoteDropdownCheckBoxDictionary[tag] = !NoteDropdownCheckBoxDictionary[tag];
                lbl.Image = (NoteDropdownCheckBoxDictionary[tag] ? NoteDropdownCheckedImage : NoteDropdownUncheckedImage);
            }
        }

        /// <summary>
        /// Sets up note dropdown panel
        /// </summary>
        /// <param name="config"></param>
        private void SetupNoteDropdownPanel(SOO2Configuration config)
        {
            if (NoteDropdownFlowPanel != null && config != null)
            {
                // A new dictionary each time discards checked states from any earlier opening, and
                // the selected label is reset with it.
                NoteDropdownCheckBoxDictionary = new Dictionary<string, bool>();
                CurrentlySelectedNoteDropdownLabel = null;

                CleanupNoteDropdownFlowPanel();

                // The labels list every reference in the project, but only those already in this
                // configuration start checked.
                List<string> allNoteRefs = Project.Project.Instance.SOO2Manager.GetAllNoteReferences();
                List<string> configNoteRefs = config.GetNoteRefs();

                // Sorting with the default string comparer puts the labels in alphabetical order
                // down the panel.
                allNoteRefs.Sort();
                foreach (string refName in allNoteRefs)
                {
                    dnb.LabelX lbl = new dnb.LabelX();
                    lbl.Text = refName;
                    lbl.Tag = refName;

                    lbl.AutoSize = false;
                    lbl.Margin = new Padding(0);
                    // AutoSize is off, so the height is fixed at rowHeight; the width is only 10
                    // when the label is created.
                    lbl.Size = new Size(10, rowHeight);
                    lbl.BackColor = Color.Transparent;
                    lbl.ForeColor = Project.Project.Instance.settings.FontColor;

                    bool isChecked = configNoteRefs.Contains(refName);
                    // Dictionary.Add throws if the same reference name appears twice in the list.
                    NoteDropdownCheckBoxDictionary.Add(refName, isChecked);
                    lbl.Image = isChecked? NoteDropdownCheckedImage : NoteDropdownUncheckedImage;

                    lbl.MouseEnter += NoteDropdownLbl_MouseEnter;
                    lbl.MouseUp += NoteDropdownLbl_MouseUp;
                    NoteDropdownFlowPanel.Controls.Add(lbl);
                }
            }
        }

        /// <summary>
        /// Cleans the flow panel back to its initial state
        /// </summary>
        private void CleanupNoteDropdownFlowPanel()
        {
            if (NoteDropdownFlowPanel != null)
            {
                // Works on a copied list because disposing a control removes it from its parent's
                // Controls collection, which would break a live enumeration.
                foreach (object obj in NoteDropdownFlowPanel.Controls.Cast<object>().ToList())
                {
                    Control ctrl = obj as Control;
                    if (ctrl != null)
                    {
                        dnb.LabelX lbl = ctrl as dnb.LabelX;
                        if (lbl != null)
                        {
                            // Handlers are detached before disposal so the disposed labels keep no
                            // link back to this control.
                            lbl.MouseEnter -= NoteDropdownLbl_MouseEnter;
                            lbl.MouseUp -= NoteDropdownLbl_MouseUp;
                        }

                        ctrl.Dispose();
                    }
                }
                NoteDropdownFlowPanel.Controls.Clear();
            }
        }

        /// <summary>
        /// Selects the note dropdown label
        /// </summary>
        /// <param name="lbl"></param>
        private void SelectNoteDropdownLabel(dnb.LabelX lbl)
        {
            if (NoteDropdownFlowPanel == null)
                return;

            // Selecting the label that is already selected changes nothing.
            if ((lbl.Tag as string) == CurrentlySelectedNoteDropdownLabel)
                return;

            // Must run before the new tag is stored, because the old label is found by the tag
            // still held in CurrentlySelectedNoteDropdownLabel.
            DeselectOldNoteDropdownLabel();

            CurrentlySelectedNoteDropdownLabel = lbl.Tag as string;
            ChangeLblToSelectedAppearance(lbl);
        }

        /// <summary>
        /// Deselects the old note dropdown label (and its appearance), if any
        /// </summary>
        private void DeselectOldNoteDropdownLabel()
        {
            if (CurrentlySelectedNoteDropdownLabel != null && NoteDropdownFlowPanel != null)
            {
                foreach (object obj in NoteDropdownFlowPanel.Controls)
                {
                    dnb.LabelX lbl = obj as dnb.LabelX;
                    // Labels are matched by tag, and the search stops at the first match.
                    if (lbl != null && (lbl.Tag as string) == CurrentlySelectedNoteDropdownLabel)
                    {
                        ChangeLblToUnselectedAppearance(lbl);
                        break;
                    }
                }
            }
            // Cleared even when no label matched, for example after the panel has been rebuilt.
            CurrentlySelectedNoteDropdownLabel = null;
        }

        /// <summary>
        /// Changes the label's appearance to the unselected appearance
        /// </summary>
        /// <param name="lbl"></param>
        private void ChangeLblToUnselectedAppearance(dnb.LabelX lbl)
        {
            if (lbl != null)
            {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.None;
                lbl.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            }
        }

        /// <summary>
        /// Changes the label's appearance to the selected appearance
        /// </summary>
        /// <param name="lbl"></param>
        private void ChangeLblToSelectedAppearance(dnb.LabelX lbl)
        {
            if (lbl != null)
            {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
                lbl.BackColor = Project.Project.Instance.settings.ComboSelectedBackColor;
            }
        }

        /// <summary>
        /// Generates an image like:
        /// ___________
        /// |          |
        /// |       /  |
        /// |      /   |
        /// |  \  /    |
        /// |   \/     |
        /// |__________|
        /// </summary>
        /// <param name="clr"></param>
        /// <returns></returns>
        private Image GetCheckedImage(Color clr)
        {
            // 19 by 20 pixels. The four border lines stop one pixel short of each corner, leaving
            // the corner pixels transparent. Each stroke of the tick is drawn twice, one pixel
            // apart, to make it two pixels wide. The caller owns the returned bitmap and must
            // dispose it.
            Bitmap img = new Bitmap(19, 20);
            using (Graphics g = Graphics.FromImage(img))
            {
                g.Clear(Color.Transparent);

                Pen penA = new Pen(Project.Project.Instance.settings.ComboDropdownFormBorderColor);

                g.DrawLine(penA, new Point(0, 1), new Point(0, 18));
                g.DrawLine(penA, new Point(1, 0), new Point(17, 0));
                g.DrawLine(penA, new Point(18, 1), new Point(18, 18));
                g.DrawLine(penA, new Point(1, 19), new Point(17, 19));
                penA.Dispose();

                Pen penB = new Pen(clr);

                g.DrawLine(penB, new Point(6, 10), new Point(8, 12));
                g.DrawLine(penB, new Point(7, 10), new Point(9, 12));
                g.DrawLine(penB, new Point(9, 11), new Point(12, 8));
                g.DrawLine(penB, new Point(10, 11), new Point(13, 8));
                penB.Dispose();
            }

            return img;
        }

        private void InitializeNoteDropdownPanel()
        {
            // A borderless form with no taskbar entry and manual positioning, so it can sit over a
            // cell like a combo box list.
            this.NoteDropdownForm = new Form();
            this.NoteDropdownForm.SuspendLayout();
            this.NoteDropdownForm.FormBorderStyle = FormBorderStyle.None;
            this.NoteDropdownForm.ControlBox = false;
            this.NoteDropdownForm.ShowInTaskbar = false;
            this.NoteDropdownForm.StartPosition = FormStartPosition.Manual;
            this.NoteDropdownForm.BackColor = Project.Project.Instance.settings.ComboDropdownFormBorderColor;
            // Created disabled, which HideNoteDropdown reads as the closed state.
            this.NoteDropdownForm.Enabled = false;

            this.NoteDropdownFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.NoteDropdownFlowPanel.SuspendLayout();
            this.NoteDropdownFlowPanel.BorderStyle = BorderStyle.None;
            // Top-down with wrapping off puts one label per line, and AutoScroll adds a scroll bar
            // when the list is longer than the panel.
            this.NoteDropdownFlowPanel.FlowDirection = FlowDirection.TopDown;
            this.NoteDropdownFlowPanel.AutoScroll = true;
            this.NoteDropdownFlowPanel.WrapContents = false;
            this.NoteDropdownForm.Controls.Add(this.NoteDropdownFlowPanel);

            this.NoteDropdownForm.Location = new Point(1, 1);


            this.NoteDropdownFlowPanel.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            this.NoteDropdownFlowPanel.ResumeLayout(false);
            this.NoteDropdownForm.ResumeLayout();
        }
        #endregion
        #endregion
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when called from Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sooContainer = new System.Windows.Forms.Panel();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.mainGrid = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.notesGrid = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colReference = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colNote = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.sooContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.SuspendLayout();			
			
			DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            DevComponents.DotNetBar.SuperGrid.Style.Background background3 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            // 
            // mainGrid
            // 
            this.mainGrid.BackColor = System.Drawing.Color.White;
            background1.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(185)))), ((int)(((byte)(199)))));
            this.mainGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background = background1;
            background2.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(210)))), ((int)(((byte)(211)))));
            this.mainGrid.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background = background2;
            background3.Color1 = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(194)))), ((int)(((byte)(255)))));
            this.mainGrid.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background = background3;
            this.mainGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainGrid.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.mainGrid.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainGrid.ForeColor = System.Drawing.Color.Black;
            this.mainGrid.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.mainGrid.Location = new System.Drawing.Point(0, 0);
            this.mainGrid.Name = "mainGrid";
            this.mainGrid.PrimaryGrid.AllowEdit = false;
            this.mainGrid.PrimaryGrid.ColumnGroupHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.SortAndReorder;
            this.mainGrid.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.SortAndReorder;
            this.mainGrid.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.None;
            this.mainGrid.PrimaryGrid.KeyboardEditMode = DevComponents.DotNetBar.SuperGrid.KeyboardEditMode.EditOnEnter;
            this.mainGrid.PrimaryGrid.ShowRowDirtyMarker = false;
            this.mainGrid.PrimaryGrid.ShowRowHeaders = false;
            this.mainGrid.PrimaryGrid.UseAlternateRowStyle = true;
            this.mainGrid.Size = new System.Drawing.Size(960, 540);
            this.mainGrid.TabIndex = 2;
            this.mainGrid.Text = "superGridControl1";
            // 
            // sooContainer
            // 
            this.sooContainer.Controls.Add(this.splitMain);
            this.sooContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sooContainer.Location = new System.Drawing.Point(0, 0);
            this.sooContainer.Margin = new System.Windows.Forms.Padding(0);
            this.sooContainer.Name = "sooContainer";
            this.sooContainer.Size = new System.Drawing.Size(960, 540);
            this.sooContainer.TabIndex = 12;
            //
            // splitMain
            //
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Location = new System.Drawing.Point(0, 0);
            this.splitMain.Name = "splitMain";
            this.splitMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitMain.Panel1.Controls.Add(this.mainGrid);
            this.splitMain.Panel2.Controls.Add(this.notesGrid);
            this.splitMain.Panel2Collapsed = true;
            this.splitMain.Size = new System.Drawing.Size(960, 540);
            this.splitMain.SplitterDistance = 270;
            this.splitMain.TabIndex = 3;
            // 
            // notesGrid
            // 
            this.notesGrid.BackColor = System.Drawing.Color.White;
            this.notesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.notesGrid.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.notesGrid.ForeColor = System.Drawing.Color.Black;
            this.notesGrid.HScrollBarVisible = false;
            this.notesGrid.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.notesGrid.Location = new System.Drawing.Point(0, 0);
            this.notesGrid.Name = "notesGrid";
            // 
            // notesGrid.PrimaryGrid
            // 
            this.notesGrid.PrimaryGrid.AllowEdit = false;
            this.notesGrid.PrimaryGrid.Columns.Add(this.colReference);
            this.notesGrid.PrimaryGrid.Columns.Add(this.colNote);
            this.notesGrid.PrimaryGrid.DefaultRowHeight = 0;
            this.notesGrid.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.None;
            this.notesGrid.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.notesGrid.PrimaryGrid.MultiSelect = false;
            this.notesGrid.PrimaryGrid.ShowRowDirtyMarker = false;
            this.notesGrid.PrimaryGrid.ShowRowHeaders = false;
            this.notesGrid.PrimaryGrid.UseAlternateRowStyle = true;
            this.notesGrid.Size = new System.Drawing.Size(150, 46);
            this.notesGrid.TabIndex = 0;
            this.notesGrid.Text = "superGridControl1";
            // 
            // colReference
            // 
            this.colReference.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.DisplayedCells;
            this.colReference.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colReference.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
            this.colReference.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.False;
            this.colReference.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
            this.colReference.Name = "Reference";
            // 
            // colNote
            // 
            this.colNote.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.colNote.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
            this.colNote.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopRight;
            this.colNote.CellStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colNote.CellStyles.Default.AllowWrap = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
            this.colNote.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
            this.colNote.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopRight;
            this.colNote.Name = "Note";
            // 
            // SOO2SpaceConfigurationUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sooContainer);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "SOO2SpaceConfigurationUI";
            this.Size = new System.Drawing.Size(960, 540);
            this.sooContainer.ResumeLayout(false);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
