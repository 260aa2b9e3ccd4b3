/*
 * Lets the user pick a PDF and map each layout design, shown one per grid row, to a page of that
 * PDF whose image will replace the design's background. The constructor builds the rows and
 * columns. Choosing a file through Browse reads its page count, fills the replacement dropdown
 * with "Page n" entries and starts a preview. Edits to a replacement cell are checked against the
 * page count and can auto-fill the other rows. OK turns the grid into a design-id to zero-based
 * page-index map for the caller. Most state-changing methods detach the event handlers through
 * EnableEvents and restore the previous state afterwards, so programmatic changes don't feed back
 * into the handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner.DesignerClasses;
using static IXRARIX.BaseDesigner.Drawing.ImageFrame;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.ProductSelection;
using IXRARIX.Project;
using Size = System.Drawing.Size;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmReplaceBackground : MetroForm
    {

        /// <summary>
        /// Column positions in gridMain: the design name is column 0 and the chosen replacement
        /// page is column 1.
        /// </summary>
        private const int designColIndex = 0;
        private const int replaceColIndex = 1;

        /// <summary>
        /// These statics keep the last checkbox states across instances of the form for the life of
        /// the process. Both OK and Cancel write them back.
        /// </summary>
        private static bool defaultPerformCloudValue = true;
        private static bool defaultAutoPickValue = true;
        /// <summary>
        /// Drag state for moving the borderless window: whether a button is held and where,
        /// relative to the control, it was pressed.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;
        private string _selectedFilePath;
        private int selectedFilePageCount;

        /// <summary>
        /// Preview state machine. previewInProgress guards against re-entry, restartPreview asks
        /// for another render once the current one ends, and abortPreview, once set on close, stops
        /// all further preview work.
        /// </summary>
        private bool previewInProgress;
        private bool restartPreview;
        private bool abortPreview;
        /// <summary>
        /// Rendered pages are cached by zero-based page index, while previewPageNum is one-based.
        /// Page 1 is therefore stored under key 0.
        /// </summary>
        private Dictionary<int, Image> scratchImages;
        private int previewPageNum = 1;

        private bool _EnableEvents;
        private int rotation;

        /// <summary>
        /// Filled only by OK. It maps each design id from a row's Tag to the zero-based index of
        /// its chosen PDF page.
        /// </summary>
        public Dictionary<int, int> DesignsToReplacePageNumbers;

        public bool CloudDifferences;

        /// <summary>
        /// The order matters. The dropdown, columns and rows must exist before theming and before
        /// the handlers are attached at the end by EnableEvents.
        /// </summary>
        public frmReplaceBackground()
        {
            InitializeComponent();
            SetupDropdown();
            InitializeColumns();
            InitializeRows();

            // The same three drag handlers go on the form and on the controls that cover it. The
            // window can then be dragged from the label, either split panel or the preview
            // picture.
            Project.Project.Instance.settings.ThemeRoomAssignmentSuperGrid(this.gridMain);

            // handle the form move actions
            MouseDown += Form1_MouseDown;
            MouseUp += Form1_MouseUp;
            MouseMove += Form1_MouseMove;
            lblPreviewStatus.MouseDown += Form1_MouseDown;
            lblPreviewStatus.MouseUp += Form1_MouseUp;
            lblPreviewStatus.MouseMove += Form1_MouseMove;
            splitMain.Panel1.MouseDown += Form1_MouseDown;
            splitMain.Panel1.MouseUp += Form1_MouseUp;
            splitMain.Panel1.MouseMove += Form1_MouseMove;
            splitMain.Panel2.MouseDown += Form1_MouseDown;
            splitMain.Panel2.MouseUp += Form1_MouseUp;
            splitMain.Panel2.MouseMove += Form1_MouseMove;
            picPreview.MouseDown += Form1_MouseDown;
            picPreview.MouseUp += Form1_MouseUp;
            picPreview.MouseMove += Form1_MouseMove;

            // OK stays disabled until at least one replacement cell holds a page (see
            // SetBtnOKEnabled).
            chkPerformCloud.Checked = defaultPerformCloudValue;
            chkAutoPickReplace.Checked = defaultAutoPickValue;
            btnOK.Enabled = false;
            EnableEvents = true;
        }


        public string selectedFilePath => _selectedFilePath;

        /// <summary>
        /// Attaches or detaches all interactive handlers at once. Only a real change of state does
        /// anything, so setting the current value again never adds a handler twice or removes one
        /// that is absent. Callers save the old value, set false, and restore it.
        /// </summary>
        public bool EnableEvents
        {
            get => _EnableEvents;
            set
            {
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    btnOK.Click += btnOK_Click;
                    btnCancel.Click += btnCancel_Click;
                    btnBrowse.Click += btnBrowse_Click;
                    chkAutoPickReplace.CheckedChanged += chkAutoPickReplace_CheckedChanged;
                    btnPreviewBack.Click += btnPreviewBack_Click;
                    btnPreviewNext.Click += btnPreviewNext_Click;
                    gridMain.EditorValueChanged += gridMain_EditorValueChanged;
                    gridMain.CellClick += gridMain_CellClick;
                    
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    btnOK.Click -= btnOK_Click;
                    btnCancel.Click -= btnCancel_Click;
                    btnBrowse.Click -= btnBrowse_Click;
                    chkAutoPickReplace.CheckedChanged -= chkAutoPickReplace_CheckedChanged;
                    btnPreviewBack.Click -= btnPreviewBack_Click;
                    btnPreviewNext.Click -= btnPreviewNext_Click;
                    gridMain.EditorValueChanged -= gridMain_EditorValueChanged;
                    gridMain.CellClick -= gridMain_CellClick;
                    

                }
            }
        }

        /// <summary>
        /// Only multiples of 90 are kept, and anything else becomes 0. A value above 270 is wrapped
        /// down by 360. For example, 270 plus 90 gives 360, which is stored as 0, while 45 is
        /// stored as 0 and -90 stays -90.
        /// </summary>
        public int Rotation
        {
            get => rotation;
            set
            {
                rotation = value;
                if (rotation % 90 != 0)
                {
                    rotation = 0;
                }

                if (rotation > 270)
                {
                    rotation -= 360;
                }
            }
        }

        /// <summary>
        /// Parses the dropdown's text back into the enum. The dropdown holds the enum values
        /// themselves, so its text is normally an enum name.
        /// </summary>
        public ReferenceType ImageType
        {
            get
            {
                var enumType = ReferenceType.Lighting;
                    // If the text does not parse, TryParse leaves enumType at its default value,
                    // not at Lighting.
                    Enum.TryParse(drpReferenceType.Text, out enumType);
                return enumType;
            }
        }

        /// <summary>
        /// Builds the result before closing. A row is included only if its Tag is an int and its
        /// replacement text parses to a page within the current page count. Blank or out-of-range
        /// rows are left out, and a repeated design id keeps the last row's page.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            EnableEvents = false;
            DesignsToReplacePageNumbers = new Dictionary<int, int>();
            foreach (var element in gridMain.PrimaryGrid.Rows)
            {
                GridRow row = element as GridRow;
                if (row == null)
                {
                    continue;
                }

                int designId;
                var tag = row.Tag;
                if (tag is int)
                {
                    designId = (int)tag;
                    if (row.Cells != null && row.Cells.Count > replaceColIndex)
                    {
                        var po = row.Cells[replaceColIndex].Value as string;
                        if (po != null)
                        {
                            var pageNum = GetPageNum(po);
                            if (pageNum > 0 && pageNum <= selectedFilePageCount)
                            {
                                // For example, "Page 3" becomes 2.
                                DesignsToReplacePageNumbers[designId] = pageNum - 1; // convert from page number to a zero index (array)
                            }
                        }
                    }
                }
            }
            
            CloudDifferences = chkPerformCloud.Checked;
            DialogResult = DialogResult.OK;
            // Setting abortPreview before disposing stops any later preview call from rendering
            // into a form that is closing.
            abortPreview = true;
            DisposePreviewImages();
            defaultPerformCloudValue = chkPerformCloud.Checked;
            defaultAutoPickValue = chkAutoPickReplace.Checked;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            EnableEvents = false;
            DialogResult = DialogResult.Cancel;
            abortPreview = true;
            DisposePreviewImages();
            defaultPerformCloudValue = chkPerformCloud.Checked;
            defaultAutoPickValue = chkAutoPickReplace.Checked;
            Close();
        }

        /// <summary>
        /// The handlers are detached while the modal dialog is open. The file is taken only when
        /// the dialog returns OK and the filter check passes, so cancelling leaves the current file
        /// and grid untouched.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            var old = EnableEvents;
            EnableEvents = false;
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = "Select PDF...";
                dialog.Filter = "PDF files (*.pdf)|*.pdf;";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;
                dialog.Multiselect = false;

                if (dialog.ShowDialog(this) == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(dialog) == true)
                {
                    SelectFile(dialog.FileName);
                }
            }

            EnableEvents = old;
        }

        /// <summary>
        /// Navigation is ignored while a render is running, after close, or when nothing has been
        /// rendered. The page number is clamped to 1..selectedFilePageCount.
        /// </summary>
        private void btnPreviewBack_Click(object sender, EventArgs e)
        {
            if (previewInProgress || abortPreview || scratchImages == null)
            {
                return;
            }
            if (previewPageNum > 1)
            {
                previewPageNum--;
                UpdateCurrentPreviewPage();
            }
        }

        private void btnPreviewNext_Click(object sender, EventArgs e)
        {
            if (previewInProgress || abortPreview || scratchImages == null)
            {
                return;
            }
            if (previewPageNum < selectedFilePageCount)
            {
                previewPageNum++;
                UpdateCurrentPreviewPage();
            }
        }

        /// <summary>
        /// Clear any proposed replacements if the user don't want them anymore.
        /// </summary>
        private void chkAutoPickReplace_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAutoPickReplace.Checked == false)
            {
                ClearRows();
            }
        }

        /// <summary>
        /// A single click opens the dropdown editor at once, but only in the replacement column and
        /// only after SelectFile has made that column editable.
        /// </summary>
        private void gridMain_CellClick(object sender, GridCellClickEventArgs e) 
        {
            if (e.GridCell.ColumnIndex == replaceColIndex && gridMain.PrimaryGrid.Columns[replaceColIndex].AllowEdit)
            {
                e.GridCell.BeginEdit(true);
            }
        }

        /// <summary>
        /// Validate and format the user entered replacement input.
        /// </summary>
        private void gridMain_EditorValueChanged(object sender, GridEditEventArgs e)
        {
            // A non-empty value is kept only if GetPageNum yields a page from 1 to the page count,
            // and it is rewritten in the canonical "Page n" form. Any other value is blanked.
            if (e.GridCell.ColumnIndex == replaceColIndex)
            {
                bool clearText = true;
                if (e.EditControl.EditorValue != null && !string.IsNullOrEmpty(e.EditControl.EditorValue.ToString()))
                {
                    var enteredText = e.EditControl.EditorValue.ToString();
                    var pageNum = GetPageNum(enteredText);
                    if (pageNum > 0 && pageNum <= selectedFilePageCount)
                    {
                        clearText = false;
                        // The cell is set before OnlyOneNonBlankRow runs, so that check passes
                        // exactly when this is the only filled row.
                        e.GridCell.Value = $"Page {pageNum}";

                        // if the first page is selected, assume all pages below are also selected unless they have a manually entered value
                        if (chkAutoPickReplace.Checked && gridMain.PrimaryGrid.Rows.Count > 1 && OnlyOneNonBlankRow())
                        {
                            var old = EnableEvents;
                            EnableEvents = false;
                            var firstRow = e.GridCell.RowIndex;
                            // page starts at the value that row 0 would get, so each row i
                            // receives pageNum - RowIndex + i. For example, choosing Page 5 on row
                            // 2 of a 6-page file gives row 0 page 3, row 1 page 4 and row 3 page
                            // 6. Row 4 would get 7, so it is blanked.
                            var page = pageNum - e.GridCell.RowIndex;
                            for (int i = 0; i < gridMain.PrimaryGrid.Rows.Count; i++)
                            {
                                if (i != firstRow)
                                {
                                    var row = gridMain.PrimaryGrid.Rows[i] as GridRow;
                                    if (row != null && row.Cells != null && row.Cells.Count > replaceColIndex)
                                    {
                                        if (page < 1 || page > selectedFilePageCount)
                                        {
                                            row.Cells[replaceColIndex].Value = @"";
                                        }
                                        else
                                        {
                                            row.Cells[replaceColIndex].Value = $"Page {page}";
                                        }
                                    }
                                }

                                // The counter still advances on the edited row, which keeps later
                                // rows in step with it.
                                page++;
                            }

                            EnableEvents = old;
                        }
                    }
                }

                if (clearText)
                {
                    e.GridCell.Value = "";
                }

                // Runs after every edit in this column, including blanking, so OK tracks whether
                // any mapping exists.
                SetBtnOKEnabled();
            }
        }

        #region form move actions

        /// <summary>
        /// Stores the press point in the coordinates of the control that raised the event.
        /// MouseMove on that same control measures its delta in the same space.
        /// </summary>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // The window is shifted by the pointer's movement since the press. Press at
                // (10,10) and move to (15,12), and the form moves right by 5 and down by 2.
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                this.Update();
            }
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        #endregion

        /// <summary>
        /// Enable/disable the OK button based on if there are more replacements to process. Allows
        /// the user to cancel instead of having to either make another replacement or explicitly have to
        /// clear the replacement.
        /// </summary>
        private void SetBtnOKEnabled()
        {
            // OK is enabled as soon as any row's replacement text is non-blank. Validity is
            // enforced earlier by the editor handler and again by OK.
            if (gridMain.PrimaryGrid.Rows == null)
            {
                btnOK.Enabled = false;
                return;
            }

            foreach (var element in gridMain.PrimaryGrid.Rows)
            {
                var row = element as GridRow;
                if (row != null && row.Cells != null && row.Cells.Count > replaceColIndex)
                {
                    var text = row.Cells[replaceColIndex].Value as string;
                    if (text != null && !string.IsNullOrWhiteSpace(text))
                    {
                        btnOK.Enabled = true;
                        return;
                    }
                }
            }

            btnOK.Enabled = false;
        }

        /// <summary>
        /// Determines if there is one and only one replacement clause 
        /// </summary>
        private bool OnlyOneNonBlankRow()
        {
            // Returns false when there are no rows. The scan stops with false at the second filled
            // row, so true means exactly one replacement is set.
            if (gridMain.PrimaryGrid.Rows == null || gridMain.PrimaryGrid.Columns == null)
            {
                return false;
            }

            if (gridMain.PrimaryGrid.Rows.Count <= 0 || gridMain.PrimaryGrid.Columns.Count < replaceColIndex)
            {
                return false;
            }

            bool found = false;
            foreach (var element in gridMain.PrimaryGrid.Rows)
            {
                var row = element as GridRow;
                if (row != null && row.Cells != null && row.Cells.Count > replaceColIndex)
                {
                    var text = row.Cells[replaceColIndex].Value as string;
                    if (text != null && !string.IsNullOrWhiteSpace(text))
                    {
                        if (found)
                        {
                            return false;
                        }

                        found = true;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Extract the page number from a string in the form "Page nn"
        /// </summary>
        private int GetPageNum(string value)
        {
            // Returns -1 for blank text or text that doesn't begin with "page" in any case.
            // Otherwise it returns the parsed digits, and a failed parse gives 0 because TryParse
            // writes 0. Callers reject both values with their pageNum > 0 check.
            if (string.IsNullOrWhiteSpace(value))
            {
                return -1;
            }

            if (value.ToLower().StartsWith("page"))
            {
                int temp = -1;
                int.TryParse(StringHelper.NumbersOnly(value, false), out temp);
                return temp;
            }

            return -1;
        }

        /// <summary>
        /// The replacement column uses ReplaceComboBox, and EditorParams supplies its constructor
        /// argument. Until a PDF is loaded, the list holds only one empty entry.
        /// </summary>
        private void InitializeColumns()
        {
            gridMain.PrimaryGrid.Columns[replaceColIndex].EditorType = typeof(ReplaceComboBox);
            string[] emptyPlaceholder = { "" };
            gridMain.PrimaryGrid.Columns[replaceColIndex].EditorParams = new object[] { emptyPlaceholder };
        }

        /// <summary>
        /// Adds one row per layout design. The design id is kept in Tag for OK, a null name shows
        /// as empty, and the replacement cell starts blank.
        /// </summary>
        private void InitializeRows()
        {
            foreach (var designerData in Project.Project.Instance.GetLayoutDesignerData())
            {
                GridRow row = new GridRow();
                row.Tag = designerData.ID;
                GridCell designCell = new GridCell();
                designCell.Value = designerData.Name == null ? "" : designerData.Name;
                GridCell replaceCell = new GridCell();
                replaceCell.Value = "";
                row.Cells.Add(designCell);
                row.Cells.Add(replaceCell);
                gridMain.PrimaryGrid.Rows.Add(row);
            }
        }

        private void SetupDropdown()
        {
            // Each enum value is added as an item, and the Lighting entry is selected by using its
            // numeric value as the list index.
            foreach (var refType in Enum.GetValues(typeof(ReferenceType)))
            {
                this.drpReferenceType.Items.Add(refType);
                if ((ReferenceType)refType == ReferenceType.Lighting)
                {
                    this.drpReferenceType.SelectedIndex = (int)refType;
                }
            }
        }

        /// <summary>
        /// Clear user selected replacement page from the grid
        /// </summary>
        private void ClearRows()
        {
            // Blanks every replacement cell with the handlers detached. It also disables OK
            // directly, since no mapping remains and SetBtnOKEnabled is not triggered.
            var old = EnableEvents;
            EnableEvents = false;
            btnOK.Enabled = false;

            foreach (var rowIteration in gridMain.PrimaryGrid.Rows)
            {
                var row = rowIteration as GridRow;
                if (row != null && row.Cells != null && row.Cells.Count > replaceColIndex)
                {
                    var cell = row.Cells[replaceColIndex];
                    if (cell != null)
                    {
                        cell.Value = "";
                    }
                }
            }

            EnableEvents = old;
        }

        /// <summary>
        /// Allow the user to select a new PDF.
        /// </summary>
        private void SelectFile(string filePath)
        {
            var old = EnableEvents;
            EnableEvents = false;
            // A blank path, an existing file and a missing file are handled separately. Only an
            // existing file makes the replacement column editable and puts its file name in the
            // title. The other two reset the path and title.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                _selectedFilePath = "";
                this.TitleText = "Replace Backgrounds";
                UpdatePreview();
                if (gridMain.PrimaryGrid.Columns != null && gridMain.PrimaryGrid.Columns.Count > replaceColIndex)
                {
                    gridMain.PrimaryGrid.Columns[replaceColIndex].AllowEdit = false;
                }
            }
            else if (File.Exists(filePath))
            {
                _selectedFilePath = filePath;
                this.TitleText = "Replace Backgrounds - " + Path.GetFileName(filePath);
                if (gridMain.PrimaryGrid.Columns != null && gridMain.PrimaryGrid.Columns.Count >= replaceColIndex + 1)
                {
                    gridMain.PrimaryGrid.Columns[replaceColIndex].AllowEdit = true;
                }
            }
            else
            {
                _selectedFilePath = "";
                this.TitleText = "Replace Backgrounds";
                if (gridMain.PrimaryGrid.Columns != null && gridMain.PrimaryGrid.Columns.Count >= replaceColIndex + 1)
                {
                    gridMain.PrimaryGrid.Columns[replaceColIndex].AllowEdit = false;
                }
            }
            // The page list is always rebuilt, and this clears existing choices, because page
            // numbers chosen for a previous file do not apply to the new one.
            GetComboReplaceValues();

            UpdatePreview();
            // move the keyboard focus to the grid to aviod text entry into other ui
            gridMain.Focus();
            EnableEvents = old;
        }

        /// <summary>
        /// This is basically combo box's DataSource, update as the user selects new a
        /// replacement document.
        /// </summary>
        private void GetComboReplaceValues()
        {
            // The page count is reset to 0 first, so if reading the PDF throws, the error is only
            // logged and the column falls back to the empty list.
            ClearRows();
            selectedFilePageCount = 0;
            if (gridMain.PrimaryGrid.Columns != null && gridMain.PrimaryGrid.Columns.Count > replaceColIndex)
            {
                try
                {
                    this.selectedFilePageCount = File.Exists(selectedFilePath) ? IronPdfHelper.GetPageCount(selectedFilePath) : 0;
                }
                catch (Exception ex)
                {
                    var fileName = Path.GetFileName(selectedFilePath);
                    Project.Project.Instance.UI?.SilentlyLogError("Unable to load PDF", ex, "LoadPages", fileName);
                }

                if (this.selectedFilePageCount > 0)
                {
                    // The list is one longer than the page count, with a blank first entry so a
                    // row can be cleared. For 3 pages it is "", "Page 1", "Page 2", "Page 3".
                    string[] pageEntries = new string[this.selectedFilePageCount + 1];
                    pageEntries[0] = "";
                    for (int i = 1; i <= this.selectedFilePageCount; ++i)
                    {
                        pageEntries[i] = $"Page {i}";
                    }
                    gridMain.PrimaryGrid.Columns[replaceColIndex].EditorParams = new object[] { pageEntries };
                }
                else
                {
                    string[] emptyPlaceholder = { "" };
                    gridMain.PrimaryGrid.Columns[replaceColIndex].EditorParams = new object[] { emptyPlaceholder };
                }
            }
        }

        /// <summary>
        /// For rendering previews. This is the entry point.
        /// </summary>
        private void UpdatePreview()
        {
            // After close, nothing is done. A call made while a render is running only sets
            // restartPreview, and FinishPreview then runs the preview again for the latest file.
            if (abortPreview)
            {
                return;
            }

            if (previewInProgress)
            {
                restartPreview = true;
                return;
            }

            // With no file, the preview is reset to its empty state and the cached images are
            // released.
            if (string.IsNullOrWhiteSpace(selectedFilePath))
            {
                lblPreviewStatus.Text = "No Preview";
                previewPageNum = 1;
                btnPreviewBack.Visible = false;
                btnPreviewNext.Visible = false;
                btnRotate.Visible = false;
                DisposePreviewImages();
                return;
            }

            var old = EnableEvents;
            EnableEvents = false;
            // previewInProgress is set before CreatePreview, so any UpdatePreview call during
            // rendering is turned into a restart request.
            previewInProgress = true;
            previewPageNum = 1;
            lblPreviewStatus.Text = "Rendering...";
            btnPreviewBack.Visible = false;
            btnPreviewNext.Visible = false;
            btnRotate.Visible = false;
            DisposePreviewImages();

            CreatePreview(selectedFilePath);

            EnableEvents = old;
        }

        /// <summary>
        /// Renders under a task token from the project's AsyncManager, and the token is released in
        /// finally even when rendering throws. A failed render discards the cache. FinishPreview
        /// then decides whether to restart, abort or show the result.
        /// </summary>
        private void CreatePreview(string path)
        {
            var token = Project.Project.Instance.AsyncManager.RegisterTask("CreatePreview");
            if (token is null)
            {
                return;
            }
            try
            {
                GetPreviewImages(path);
            }
            catch
            {
                DisposePreviewImages();
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }

            FinishPreview();
        }

        /// <summary>
        /// Only the first page is rendered here, at the preview box's width and the current
        /// Rotation, into key 0. Other pages are rendered on demand by UpdateCurrentPreviewPage.
        /// </summary>
        private Image[] GetPreviewImages(string path)
        {
            if (scratchImages == null)
            {
                scratchImages = new Dictionary<int, Image>();
            }

            if (File.Exists(path))
            {
                try
                {
                    scratchImages[0] = IronPdfHelper.PDFPageToFixedWidthImage(selectedFilePath, 0, picPreview.Width, this.Rotation);
                }
                catch
                {
                    // A page that fails to render is stored as a placeholder image with a message,
                    // so it is not retried on every visit.
                    scratchImages[0] = SetImageText("Unable to load PDF");
                }
            }

            return null;
        }

        /// <summary>
        /// Draws centered text on a bitmap the size of the preview box. It returns null if drawing
        /// throws, and that null is then cached and displayed as an empty picture.
        /// </summary>
        private Image SetImageText(string text)
        {
            try
            {
                var image = new Bitmap(picPreview.Size.Width, picPreview.Size.Height);
                using (var graphics = Graphics.FromImage(image))
                {
                    graphics.Clear(this.BackColor);
                    using (var font = new Font("Segoe ui", 12))
                    {
                        using (Brush brush = new SolidBrush(Project.Project.Instance.settings.FontColor))
                        {
                            graphics.DrawString(text, font, brush, image.Width / 2, image.Height / 2, new StringFormat { Alignment = StringAlignment.Center });
                        }
                    }
                }
                return image;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Update the preview display to look at the specified page
        /// </summary>
        private void UpdateCurrentPreviewPage()
        {
            // Shows nothing while a render is running or after close, so the picture box never
            // holds an image that is being replaced.
            if (abortPreview)
            {
                picPreview.Image = null;
                return;
            }
            if (previewInProgress)
            {
                picPreview.Image = null;
                return;
            }

            if (scratchImages == null)
            {
                scratchImages = new Dictionary<int, Image>();
            }

            picPreview.SizeMode = PictureBoxSizeMode.Zoom;
            // Pages are rendered lazily on the first visit and reused afterwards. The status
            // briefly reads "Rendering..." before the image and the "n of total" text are shown.
            if (!scratchImages.ContainsKey(previewPageNum - 1))
            {
                lblPreviewStatus.Text = "Rendering..."; // in case the system is slow, so the user knows it is working
                try
                {
                    scratchImages[previewPageNum - 1] = IronPdfHelper.PDFPageToFixedWidthImage(selectedFilePath,
                        previewPageNum - 1, picPreview.Width, this.Rotation);
                }
                catch
                {
                    scratchImages[previewPageNum - 1] = SetImageText("Unable to load PDF");
                }
            }
            
            if (scratchImages.ContainsKey(previewPageNum - 1))
            {
                picPreview.Image = scratchImages[previewPageNum - 1];
                lblPreviewStatus.Text = $@"{previewPageNum} of {selectedFilePageCount}";
            }
            else
            {
                picPreview.Image = null;
                lblPreviewStatus.Text = @"No preview";
            }
        }

        private void FinishPreview()
        {
            // Checked in this order: abort wins over restart, and restart clears previewInProgress
            // before calling UpdatePreview, because UpdatePreview would otherwise only queue
            // another restart.
            if (abortPreview)
            {
                previewInProgress = false;
                DisposePreviewImages();
                return;
            }

            if (restartPreview)
            {
                restartPreview = false;
                previewInProgress = false;
                UpdatePreview();
                return;
            }
            
            if (scratchImages != null)
            {
                // Back and Next appear only for files with more than one page. Rotate appears once
                // any page is cached.
                if (selectedFilePageCount > 1)
                {
                    lblPreviewStatus.Text = $"1 of {selectedFilePageCount}";
                    btnPreviewBack.Visible = true;
                    btnPreviewNext.Visible = true;
                }
                if (scratchImages.Count > 0)
                {
                    btnRotate.Visible = true;
                }
            }

            // previewInProgress must be cleared before UpdateCurrentPreviewPage, which shows
            // nothing while it is set.
            previewInProgress = false;
            UpdateCurrentPreviewPage();
        }

        /// <summary>
        /// When the preview image is replaced or cleared, clean up the image
        /// </summary>
        private void DisposePreviewImages()
        {
            // The picture box is emptied first so it never paints a disposed image. The cache is
            // kept while a render is running, because that render is still writing into it.
            picPreview.Image = null;
            if (!previewInProgress && scratchImages != null)
            {
                foreach (Image image in scratchImages.Values)
                {
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
                
                this.scratchImages = null;
            }
        }


        /// <summary>
        /// The split panels take the form's themed back color, and the file dialog opens as soon as
        /// the form is shown.
        /// </summary>
        private void frmReplaceBackground_Shown(object sender, EventArgs e)
        {
            splitMain.Panel1.BackColor = this.BackColor;
            splitMain.Panel2.BackColor = this.BackColor;
            btnBrowse_Click(null, null);
        }

        private void btnRotate_Click(object sender, EventArgs e)
        {
            // Only the page on screen is rotated in memory. Every other cached page is dropped
            // because it was rendered at the old angle, and it is re-rendered at the new Rotation
            // when visited.
            this.Rotation += 90;
            if (scratchImages.ContainsKey(previewPageNum - 1))
            {
                var img = scratchImages[previewPageNum - 1];
                img = ImageHelper.RotateImage90Increment(img, 90);
                scratchImages.Clear();
                scratchImages[previewPageNum - 1] = img;
            }
            else
            {
                scratchImages.Clear();
            }
            UpdateCurrentPreviewPage();

            // The tooltip shows the stored angle after wrapping: 0, 90, 180 or 270.
            btnRotate.Tooltip = String.Format("Current: {0}", this.Rotation);
        }

        /// <summary>
        /// The grid builds this editor from the column's EditorParams, so the page list set in
        /// GetComboReplaceValues arrives here as the dropdown's data source.
        /// </summary>
        private class ReplaceComboBox : GridComboBoxExEditControl
        {
            public ReplaceComboBox(System.Collections.IEnumerable values)
            {
                this.DataSource=values;
            }
        }


    }
}
