/*
 * Drives the submittal back-stage page of the main form, where the user builds a PDF submittal
 * from a list of sections. OpenSubmittal loads the SubmittalSettings, and UpdateUI then fills
 * column one with an AdvPackageEditor over settings.Sections. Choosing a section fills column two
 * or three with an editor for that section type, or with a second package list when the section is
 * a PackageDoc. Edits, reorders and page changes raise events that refresh the page count, mark
 * the form dirty and regenerate the preview pane. BtnCreateReport_Click asks for a file name and
 * prints every page through settings.PrintPages while the panels are disabled.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.SubmittalGenerator;
using IXRARIX.SubmittalGenerator.docEditors;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Panel = System.Windows.Forms.Panel;

namespace VisualControls.BackStage
{
    using Project = IXRARIX.Project;
    public class BackStageSubmittal
    {
        /// <summary>
        /// Owning form; every panel, label, button and the date box used here belong to it.
        /// </summary>
        private frmMain mainForm;
        /// <summary>
        /// Null until OpenSubmittal runs; the date handlers, the reset and create buttons and
        /// UpdatePageCount read it without a null check, so OpenSubmittal must come first.
        /// </summary>
        public SubmittalSettings settings;
        /// <summary>
        /// List in column one over the top-level sections, rebuilt by each UpdateUI call.
        /// </summary>
        AdvPackageEditor MainPageSelect;
        /// <summary>
        /// List in column two showing the pages of the PackageDoc selected in column one.
        /// </summary>
        AdvPackageEditor OtherPackageEditor;
        docPreview PreviewPane;
        /// <summary>
        /// True while a report is being printed, so CheckIfCreateShouldBeDisabled leaves the create
        /// button alone until printing ends.
        /// </summary>
        bool creatingReport = false;
        /// <summary>
        /// The PackageDoc whose pages OtherPackageEditor lists; set to null whenever a new section
        /// is chosen in column one, so a reorder with no package open changes nothing.
        /// </summary>
        PackageDoc SecondaryPackage;
        /// <summary>
        /// The last section editor created by either selection handler, kept so its DocUpdated
        /// handlers can be detached before the next editor replaces it.
        /// </summary>
        BaseDocEditor editor;

        /// <summary>
        /// Binds to the form's preview control, themes the columns and hooks the buttons and the
        /// date box; the date box starts at today's date.
        /// </summary>
        public BackStageSubmittal(frmMain myMainForm)
        {
            this.mainForm = myMainForm;
            this.PreviewPane = mainForm.docPreview1;


            ApplyTheme();
            WireEvents();

            mainForm.txtSubmittalDate.Text = DateTime.Now.ToShortDateString();
            mainForm.txtSubmittalDate.KeyDown += TxtSubmittalDate_KeyDown;
            mainForm.txtSubmittalDate.LostFocus += TxtSubmittalDate_LostFocus;
        }

        #region -    Date Selection    -
        /// <summary>
        /// Pressing Enter in the date box commits the date the same way as leaving the box.
        /// </summary>
        private void TxtSubmittalDate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) TxtSubmittalDate_LostFocus(null,null);
        }
        /// <summary>
        /// Commits the typed date to settings.Date and regenerates the preview. If parsing fails,
        /// for example "31/31/2020", settings.Date keeps its old value and the box is rewritten
        /// with it, so bad input reverts. Nothing happens while the box is disabled, which UpdateUI
        /// uses while a revision date is shown.
        /// </summary>
        private async void TxtSubmittalDate_LostFocus(object sender, EventArgs e)
        {
            if (mainForm.txtSubmittalDate.Enabled)
            {
                DateTime newDate = DateTime.Now;
                if (DateTime.TryParse(mainForm.txtSubmittalDate.Text, out newDate))
                {
                    settings.Date = newDate;
                }
                mainForm.txtSubmittalDate.Text = settings.Date.ToShortDateString();
                await UpdatePreview();
            }
        }
        /// <summary>
        /// Copies the submittal date onto the section last shown in the preview before regenerating
        /// it, so the preview shows the new date.
        /// </summary>
        private async Task UpdatePreview()
        {
            if (PreviewPane != null)
            {
                if (PreviewPane.LastSection != null) PreviewPane.LastSection.Date = this.settings.Date;
                await PreviewPane.RegeneratePreview();
            }
        }
        #endregion

        #region -    Wire Events    -
        /// <summary>
        /// Subscribes the create and reset buttons; pair with DeWireEvents to avoid double
        /// subscription if it is called again.
        /// </summary>
        public void WireEvents()
        {
            mainForm.btnCreateReport.Click += BtnCreateReport_Click;
            mainForm.btnReset.Click += BtnReset_Click;
        }
        public void DeWireEvents()
        {
            mainForm.btnCreateReport.Click -= new EventHandler(BtnCreateReport_Click);
            mainForm.btnReset.Click -= BtnReset_Click;
        }
        #endregion

        #region -    Toolbar Buttons    -
        private void BtnReset_Click(object sender, EventArgs e)
        {
            MainPageSelect_ResetClicked(sender);
        }
        /// <summary>
        /// Shared by the toolbar reset button and the list's own reset link. Only after the user
        /// answers Yes are all sections reset, the columns rebuilt through UpdateUI, a log entry
        /// written and the project marked dirty.
        /// </summary>
        private async void MainPageSelect_ResetClicked(object sender)
        {
            if (mainForm.UI.ShowMessageBox("Reset Submittal?", "Reset all submittal documents? This cannot be undone!",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                settings.ResetAllSections();
                await UpdateUI();
                mainForm.UI_AddLogEntry("", "SubmittalResetPages", "");
                mainForm.isDirty = true;
            }
        }
        /// <summary>
        /// Enables the create button only when at least one section is included and has one or more
        /// selected pages; for example, one included section with zero selected pages and one
        /// excluded section with five leave it disabled. During printing it returns early so the
        /// button stays as BtnCreateReport_Click set it.
        /// </summary>
        public void CheckIfCreateShouldBeDisabled()
        {
            if (creatingReport) return;
            if (settings != null)
            {
                foreach (BaseSubmittalSection section in settings.Sections)
                {
                    if (section.Included && section.SelectedPageCount() > 0)
                    {
                        mainForm.btnCreateReport.Enabled = true;
                        return;
                    }
                }
            }
            mainForm.btnCreateReport.Enabled = false;
        }
        /// <summary>
        /// Builds the PDF submittal. A blank project title or creator first opens a dialog that
        /// must end with OK. The task is then registered with the async manager; a null token means
        /// registration was refused and nothing happens.
        /// </summary>
        private async void BtnCreateReport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Project.Project.Instance.Properties.Title) || string.IsNullOrWhiteSpace(Project.Project.Instance.Properties.CreatedBy))
            {
                using (frmSubmittalRequiredInfo dlg = new frmSubmittalRequiredInfo())
                {
                    if (dlg.ShowDialog() != DialogResult.OK) return;
                }
            }

            IXRARIX.BaseDesigner.Project.AsyncManager.AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("BtnCreateReport_Click");
            if (token == null) return;

            // Set before any await so CheckIfCreateShouldBeDisabled does not re-enable the button
            // mid-print; the finally block clears it again.
            creatingReport = true;

            try
            {
                string filename = null;
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Title = "Select File Location...";
                    dlg.Filter = "PDF Files (.PDF)|*.PDF;";
                    // Templates have no meaningful file location, so the dialog starts in the
                    // user's documents folder; otherwise it starts beside the last opened project
                    // file.
                    if (mainForm.OpenSave.isTemplate)
                        dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    else
                        dlg.InitialDirectory = Path.GetDirectoryName(mainForm.OpenSave.LastOpenFile);

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        filename = FileIO.ForceExtension(dlg.FileName, ".pdf");
                    }
                }
                // An empty name means the save dialog was cancelled, and no report is printed.
                if (!string.IsNullOrEmpty(filename))
                {
                    // The button and all three columns are disabled so sections cannot be changed
                    // while PrintPages is running.
                    mainForm.btnCreateReport.Enabled = false;
                    mainForm.pnlSubmittalCol1.Enabled = false;
                    mainForm.pnlSubmittalCol2.Enabled = false;
                    mainForm.pnlSubmittalCol3.Enabled = false;

                    // Pagination is read from the checkbox at print time, not stored while
                    // editing.
                    settings.Paginate = mainForm.chkSubmittalPaginate.Checked;
                    await settings.PrintPages(filename);

                    // Shows the creation report as a warning when it has text, or a short toast
                    // when it is empty.
                    AlertStatus();

                    mainForm.btnCreateReport.Enabled = true;
                    mainForm.pnlSubmittalCol1.Enabled = true;
                    mainForm.pnlSubmittalCol2.Enabled = true;
                    mainForm.pnlSubmittalCol3.Enabled = true;
                    // Status messages rewrite the button text during printing through SetBtnText,
                    // so its caption is restored here.
                    mainForm.btnCreateReport.Text = "Create";
                    mainForm.UI_AddLogEntry("", "SubmittalCreateReport", Project.Project.Instance.ActiveTime.TotalActiveTime.ToString());

                    // The finished PDF opens only when the file exists and the user's
                    // OpenPDFsAfterPrint setting is on; any missing settings object skips it.
                    if (Project.Project.Instance.settings != null && System.IO.File.Exists(filename)
                        && Project.Project.Instance.settings.User != null && Project.Project.Instance.settings.User.OpenPDFsAfterPrint)
                    {
                        IXRARIX.Common.WebConnect.OpenLink(filename);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the same controls are re-enabled and the caption restored as on
                // success, so the page is usable again after the error is shown.
                mainForm.UI_HandleError("Unable to create submittal", ex, "btnCreateReport");
                mainForm.btnCreateReport.Enabled = true;
                mainForm.pnlSubmittalCol1.Enabled = true;
                mainForm.pnlSubmittalCol2.Enabled = true;
                mainForm.pnlSubmittalCol3.Enabled = true;
                mainForm.btnCreateReport.Text = "Create";
                creatingReport = false;
            }
            finally
            {
                // Runs on every path after registration, including cancelled dialogs, so the async
                // task is always released.
                Project.Project.Instance.AsyncManager.TaskComplete(token);
                creatingReport = false;
            }
        }
        private void AlertStatus()
        {
            if (!string.IsNullOrWhiteSpace(settings.CreationReport))
            {
                mainForm.UI.ShowMessageBox("Submittal May Not Be Complete", settings.CreationReport, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            else
            {
                mainForm.ShowToastNote("Report Created!", false);
            }
        }
        #endregion
        /// <summary>
        /// Loads and cleans the submittal settings and subscribes to its status messages. The date
        /// box is disabled while its text is set to today and then enabled again.
        /// </summary>
        public void OpenSubmittal()
        {
            this.settings = SubmittalSettings.Open();
            this.settings.CleanupSubmittal();
            mainForm.txtSubmittalDate.Enabled = false;
            mainForm.txtSubmittalDate.Text = DateTime.Now.ToShortDateString();
            mainForm.txtSubmittalDate.Enabled = true;

            this.settings.SubmittalStatusUpdate += Settings_SubmittalStatusUpdate;
        }
        /// <summary>
        /// Writes the submittal settings into the given scratch folder.
        /// </summary>
        public void SaveSubmittal(string scratchDir)
        {
            settings.Save(scratchDir);
        }
        /// <summary>
        /// Rebuilds the whole page from settings. The preview is cleared, column one emptied and
        /// columns two and three hidden, and pending messages are pumped so the cleared panels
        /// repaint before the slower rebuild. If a revision exists, its date is shown and the date
        /// box is locked.
        /// </summary>
        public async Task UpdateUI()
        {
            if (PreviewPane != null)
            {
               await PreviewPane.CreatePreview(null);
            }
            mainForm.pnlSubmittalCol1.Controls.Clear();
            HideCol3();
            HideCol2();
            Application.DoEvents();

            ApplyTheme();

            var currRev = Project.Project.Instance.History.GetCurrentRevisionItem();
            if (currRev != null)
            {
                mainForm.txtSubmittalDate.Enabled = false;
                mainForm.txtSubmittalDate.Text = currRev.Date.ToShortDateString();
            }
            else
            {
                mainForm.txtSubmittalDate.Enabled = true;
            }

            // Nothing is built when settings have not been opened or the project has no
            // properties; the columns stay empty.
            if (settings != null && Project.Project.Instance.Properties != null)
            {
                // IESDEV-5729 - generate all riser pages before creating the submittal
                if (Project.Project.Instance.RiserManager != null && Project.Project.Instance.RiserManager.regenerationRequired)
                {
                    // Risers are regenerated first so the page lists built below include current
                    // riser pages.
                    Project.Project.Instance.RiserManager.GenerateAllRisers();
                }

                bool hasReport = false;
                // Null Sections means the saved settings could not be read; the user is told and
                // default pages replace them so the loop below has a list.
                if (settings.Sections == null)
                {
                    Project.Project.Instance.UI.ShowMessageBox("Failed to Read Submittal Settings",
                        "The submittal settings saved to this project could not be read properly,\r\nNew settings will be generated.",
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    settings.CreateDefaultPages();
                }
                // A Report package anywhere among the top-level sections switches the list to grid
                // lines with drag handles; otherwise it has no grid lines.
                foreach (BaseSubmittalSection section in settings.Sections)
                {
                    PackageDoc package = section as PackageDoc;
                    if (package != null && package.Kind == PackageDoc.PackageKind.Report)
                    {
                        hasReport = true;
                        break;
                    }
                }

                // Product pages are refreshed before the list is filled so SetPages sees them.
                settings.UpdateProductPages();

                MainPageSelect = new AdvPackageEditor(Project.Project.Instance.settings);
                if (hasReport)
                {
                    MainPageSelect.ShowCheckBoxes = true;
                    MainPageSelect.ShowGridLines = true;
                    MainPageSelect.AllowDrag = true;
                    MainPageSelect.ShowDetailText = true;
                    MainPageSelect.ShowDragHandle = true;
                }
                else
                {
                    MainPageSelect.ShowCheckBoxes = true;
                    MainPageSelect.ShowGridLines = false;
                    MainPageSelect.AllowDrag = true;
                    MainPageSelect.ShowDetailText = true;
                }
                mainForm.pnlSubmittalCol1.Controls.Add(MainPageSelect);
                MainPageSelect.ShowReset = true;
                // Removing before adding keeps exactly one reset subscription on the list.
                MainPageSelect.ResetClicked -= new AdvPackageEditor.ResetSubmittalHandler(MainPageSelect_ResetClicked);
                MainPageSelect.ResetClicked += new AdvPackageEditor.ResetSubmittalHandler(MainPageSelect_ResetClicked);
                MainPageSelect.SetPages(settings.Sections, Project.Project.Instance.Properties);
                MainPageSelect.SectionSelected += MainPageSelect_SectionSelected;
                MainPageSelect.PageOrderChanged += MainPageSelect_PageOrderChanged;
                MainPageSelect.PagesChanged += MainPageSelect_PagesChanged;
                MainPageSelect.Dock = DockStyle.Fill;
                UpdatePageCount();

                // Removing first prevents a second subscription when OpenSubmittal has already
                // added this handler, which would set the button text twice per message.
                settings.SubmittalStatusUpdate -= Settings_SubmittalStatusUpdate;
                settings.SubmittalStatusUpdate += Settings_SubmittalStatusUpdate;
            }
        }
        /// <summary>
        /// Adding or removing pages in column one only changes the total shown in the header.
        /// </summary>
        private void MainPageSelect_PagesChanged(object sender)
        {
            this.UpdatePageCount();
        }
        /// <summary>
        /// Applies the user's theme colours to the three columns, their labels and the header
        /// labels, themes the paginate box, create button and page size list, and sets a 32-pixel
        /// icon on the create button. The preview takes the form's own background colour.
        /// </summary>
        void ApplyTheme()
        {
            mainForm.pnlSubmittalCol1.BackColor = mainForm.settings.BackGroundColor;
            mainForm.pnlSubmittalCol1.ForeColor = mainForm.settings.FontColor;
            mainForm.pnlSubmittalCol2.BackColor = mainForm.settings.BackGroundColor;
            mainForm.pnlSubmittalCol2.ForeColor = mainForm.settings.FontColor;
            mainForm.pnlSubmittalCol3.BackColor = mainForm.settings.BackGroundColor;
            mainForm.pnlSubmittalCol3.ForeColor = mainForm.settings.FontColor;

            mainForm.lblSubmittalCol1.ForeColor = mainForm.settings.FontColor;
            mainForm.lblSubmittalCol2.ForeColor = mainForm.settings.FontColor;
            mainForm.lblSubmittalCol3.ForeColor = mainForm.settings.FontColor;
            mainForm.lblSubmittal.ForeColor = mainForm.settings.FontColor;
            mainForm.lblPreview.ForeColor = mainForm.settings.FontColor;
            mainForm.docPreview1.BackColor = mainForm.BackColor;

            mainForm.settings.ThemeControl(mainForm.chkSubmittalPaginate);
            mainForm.settings.ThemeControl(mainForm.btnCreateReport);
            mainForm.settings.ThemeControl(mainForm.drpPageSize);

            mainForm.btnCreateReport.Image = mainForm.IconHelper("ImportPDF",32);
        }
        /// <summary>
        /// A drag in column one replaces settings.Sections with the reordered list. Column three is
        /// cleared because its editor may belong to a moved section; the project is marked dirty
        /// and the preview cleared.
        /// </summary>
        private async void MainPageSelect_PageOrderChanged(object sender, AdvPackageEditor.PageOrderChangedEventArgs e)
        {
            this.settings.Sections = e.Pages;
            HideCol3();
            mainForm.isDirty = true;

            if (PreviewPane != null)
            {
                await PreviewPane.CreatePreview(null);
            }
        }
        /// <summary>
        /// Status text from the settings is shown on the create button.
        /// </summary>
        private void Settings_SubmittalStatusUpdate(string msg)
        {
            SetBtnText(msg);
        }
        /// <summary>
        /// Events from SubmittalSettings may arrive off the UI thread, so the call is re-sent
        /// through Invoke on the form and the text is set only on the UI thread.
        /// </summary>
        private void SetBtnText(string text)
        {
            if (mainForm.btnCreateReport.InvokeRequired)
            {
                SubmittalSettings.SubmittalStatusUpdateHandler h = new SubmittalSettings.SubmittalStatusUpdateHandler(SetBtnText);
                mainForm.Invoke(h, text);
            }
            else
            {
                mainForm.btnCreateReport.Text = text;
            }
        }
        /// <summary>
        /// Opens an editor for the section chosen in column one. Columns two and three are cleared
        /// first and the open package forgotten, so nothing from the previous choice remains. The
        /// section's date is set from the submittal date before editing or previewing.
        /// </summary>
        private async void MainPageSelect_SectionSelected(object sender, AdvPackageEditor.SectionSelectedEventArgs e)
        {
            HideCol3();
            HideCol2();
            SecondaryPackage = null;

            if (e.Section != null)
            {
                e.Section.Date = settings.Date;

                // The old editor may have been wired by either selection handler, so both handlers
                // are removed before a new editor replaces it.
                if (editor != null) //always disconnect event handlers
                {
                    editor.DocUpdated -= MainPageSelect_DocUpdated;
                    editor.DocUpdated -= OtherPageSelect_DocUpdated;
                }

                // A package opens a second list in column two over its own pages. Its selection
                // opens editors in column three through Package_SectionSelected, and its page
                // changes refresh column one's list.
                if (e.Section is PackageDoc)
                {
                    mainForm.pnlSubmittalCol2.Visible = true;

                    OtherPackageEditor = new AdvPackageEditor(Project.Project.Instance.settings);
                    mainForm.pnlSubmittalCol2.Controls.Add(OtherPackageEditor);
                    OtherPackageEditor.ShowGridLines = false;
                    OtherPackageEditor.ShowDragHandle = true;
                    OtherPackageEditor.PagesChanged += OtherPackageEditor_PagesChanged;
                    OtherPackageEditor.SectionSelected += Package_SectionSelected;
                    OtherPackageEditor.PageOrderChanged += OtherPackageEditor_PageOrderChanged;
                    OtherPackageEditor.Dock = DockStyle.Fill;
                    OtherPackageEditor.SetPages(e.Section.Pages, Project.Project.Instance.Properties);

                    SecondaryPackage = e.Section as PackageDoc;

                    mainForm.lblSubmittalCol2.Visible = true;
                    mainForm.lblSubmittalCol2.Text = e.Section.Name;
                }
                else if (e.Section is PDFDoc)
                {
                    editor = new FileSelector(Project.Project.Instance.Properties, Project.Project.Instance.settings);
                    editor.DocUpdated += MainPageSelect_DocUpdated;

                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    editor?.ShowPreview();
                }
                else if (e.Section is PrintPageDoc)
                {
                    editor = new PrintPageEditor2(Project.Project.Instance.settings);
                    editor.DocUpdated += MainPageSelect_DocUpdated;

                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    editor?.ShowPreview();
                }
                else if (e.Section is NoteDoc)
                {
                    // Note editors always go in column three. The third argument is true only for
                    // a section named exactly "Product Notes", and FillTree runs after SetEditor
                    // has given the editor its section.
                    editor = new NoteEditor(Project.Project.Instance.settings, settings, e.Section.Name == "Product Notes");
                    editor.DocUpdated += MainPageSelect_DocUpdated;
                    
                    SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);

                    NoteDoc note = (NoteDoc)e.Section;

                    (editor as NoteEditor).FillTree();

                    editor?.ShowPreview();
                }
                else if (e.Section is MainCover)
                {
                    // The cover editor gets no DocUpdated handler, so cover edits do not refresh
                    // the list or preview through this class.
                    editor = new CoverEditor(Project.Project.Instance.settings);
                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    editor?.ShowPreview();
                }
                else if (e.Section is BOMDoc)
                {
                    editor = new BOMDocEditor(Project.Project.Instance.settings, Project.Project.Instance.Designs);
                    editor.SetDoc(e.Section);
                    editor.DocUpdated += MainPageSelect_DocUpdated;
                    
                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    editor?.ShowPreview();
                }
                else if (e.Section is CutsheetDoc)
                {
                    editor = new CutsheetEditor(Project.Project.Instance.settings);
                    editor.SetDoc(e.Section);
                    editor.DocUpdated += MainPageSelect_DocUpdated;

                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    editor?.ShowPreview();
                }
                else if (e.Section is SOO2Doc)
                {
                    editor = new RoomAssignEditor(Project.Project.Instance.settings);
                    editor.SetDoc(e.Section);
                    editor.DocUpdated += MainPageSelect_DocUpdated;

                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    editor?.ShowPreview();
                }
                else if (e.Section is BarcodeDoc)
                {
                    editor = new BarcodeEditor(Project.Project.Instance.settings);
                    editor.SetDoc(e.Section);
                    editor.DocUpdated += MainPageSelect_DocUpdated;

                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                        
                    }
                    editor?.ShowPreview();
                }
                else if (e.Section is RoomSummaryDoc)
                {
                    editor = new RoomSummaryEditor(Project.Project.Instance.settings);
                    editor.SetDoc(e.Section);
                    editor.DocUpdated += MainPageSelect_DocUpdated;

                    if (mainForm.pnlSubmittalCol2.Controls.Count == 0)
                        SetEditor(mainForm.pnlSubmittalCol2, mainForm.lblSubmittalCol2, editor, e.Section);
                    else
                    {
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    editor?.ShowPreview();
                }
                // Only reached with a null editor when no editor has yet been created in this
                // session.
                if (editor == null)
                {
                    ShowPreviewPane();
                }
            }
            // Runs for null selections as well, then previews the chosen section, or clears the
            // preview when it is null.
            UpdatePageCount();

            if (PreviewPane != null)
            {
                await PreviewPane.CreatePreview(e.Section);
            }
        }
        /// <summary>
        /// Page changes inside a package change the totals, so the count is updated and column one
        /// refilled to show the package's new page count.
        /// </summary>
        private void OtherPackageEditor_PagesChanged(object sender)
        {
            UpdatePageCount();
            MainPageSelect.SetPages(settings.Sections, Project.Project.Instance.Properties);
        }
        /// <summary>
        /// A reorder in column two is written back to the open package's Pages. Column three is
        /// cleared because its editor may refer to a moved page; the project is marked dirty and
        /// the preview cleared.
        /// </summary>
        private async void OtherPackageEditor_PageOrderChanged(object sender, AdvPackageEditor.PageOrderChangedEventArgs e)
        {
            if (SecondaryPackage != null)
            {
                SecondaryPackage.Pages = e.Pages;
                HideCol3();
                mainForm.isDirty = true;

                if (PreviewPane != null)
                {
                    await PreviewPane.CreatePreview(null);
                }
            }
        }

        private void ShowPreviewPane()
        {
        }

        /// <summary>
        /// Hides column three's label and removes its editor control; the editor field itself is
        /// kept.
        /// </summary>
        private void HideCol3()
        {
            mainForm.lblSubmittalCol3.Visible = false;
            mainForm.pnlSubmittalCol3.Controls.Clear();

            ShowPreviewPane();
        }
        private void HideCol2()
        {
            mainForm.lblSubmittalCol2.Visible = false;
            mainForm.pnlSubmittalCol2.Controls.Clear();
        }
        /// <summary>
        /// Header for column one, for example "Pages (12)" when settings.TotalPages returns 12.
        /// </summary>
        private void UpdatePageCount()
        {
            mainForm.lblSubmittalCol1.Text = string.Format("Pages ({0})", settings.TotalPages());
        }
        /// <summary>
        /// An editor opened from column one changed its section. The column one list is rebuilt to
        /// show the change, the count and dirty flag are updated, and the changed section is
        /// re-previewed with the current submittal date.
        /// </summary>
        private async void MainPageSelect_DocUpdated(object sender, BaseDocEditor.SectionUpdatedEventArgs e)
        {
            if (MainPageSelect != null)
            {
                MainPageSelect.SetupList();
            }
            UpdatePageCount();
            mainForm.isDirty = true;
            if (PreviewPane != null)
            {
                if (e.Section != null) e.Section.Date = settings.Date;
                await PreviewPane.CreatePreview(e?.Section);
            }
        }
        /// <summary>
        /// Same as MainPageSelect_DocUpdated, but rebuilds the package list in column two, since
        /// these editors were opened from it.
        /// </summary>
        private async void OtherPageSelect_DocUpdated(object sender, BaseDocEditor.SectionUpdatedEventArgs e)
        {
            if (OtherPackageEditor != null)
            {
                OtherPackageEditor.SetupList();
            }
            UpdatePageCount();
            mainForm.isDirty = true;
            if (PreviewPane != null)
            {
                if (e.Section != null) e.Section.Date = settings.Date;
                await PreviewPane.CreatePreview(e?.Section);
            }
        }
        /// <summary>
        /// Opens an editor in column three for a page chosen inside the open package. Calls from
        /// another thread are re-sent through Invoke and handled there. Column three is always
        /// cleared first.
        /// </summary>
        private async void Package_SectionSelected(object sender, AdvPackageEditor.SectionSelectedEventArgs e)
        {
            if (mainForm.pnlSubmittalCol3.InvokeRequired)
            {
                AdvPackageEditor.SectionSelectedEventHandler h = new AdvPackageEditor.SectionSelectedEventHandler(Package_SectionSelected);
                mainForm.Invoke(h, sender, e);
            }
            else
            {
                mainForm.pnlSubmittalCol3.Controls.Clear();
                mainForm.lblSubmittalCol3.Visible = false;

                if (e.Section != null)
                {
                    e.Section.Date = settings.Date;

                    // Detaches whichever handler the previous editor had, since it may have come
                    // from column one or from this list.
                    if (editor != null) //always disconnect event handlers!
                    {
                        editor.DocUpdated -= MainPageSelect_DocUpdated;
                        editor.DocUpdated -= OtherPageSelect_DocUpdated;
                    }

                    // Editors opened here report changes to OtherPageSelect_DocUpdated so the
                    // package list in column two is rebuilt rather than column one.
                    if (e.Section is PDFDoc)
                    {
                        editor = new FileSelector(Project.Project.Instance.Properties, Project.Project.Instance.settings);
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    else if (e.Section is PrintPageDoc)
                    {
                        editor = new PrintPageEditor2(Project.Project.Instance.settings);
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    else if (e.Section is NoteDoc)
                    {
                        // As in column one, the note editor flag is true only for a section named
                        // "Product Notes", and FillTree runs after SetEditor.
                        editor = new NoteEditor(Project.Project.Instance.settings,settings, e.Section.Name == "Product Notes");
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);

                        NoteDoc note = (NoteDoc)e.Section;

                        (editor as NoteEditor).FillTree();
                    }
                    else if (e.Section is MainCover)
                    {
                        editor = new CoverEditor(Project.Project.Instance.settings);
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    else if (e.Section is BOMDoc)
                    {
                        editor = new BOMDocEditor(Project.Project.Instance.settings, Project.Project.Instance.Designs);
                        editor.SetDoc(e.Section);
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    else if (e.Section is CutsheetDoc)
                    {
                        editor = new CutsheetEditor(Project.Project.Instance.settings);
                        editor.SetDoc(e.Section);
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    else if (e.Section is SOO2Doc)
                    {
                        editor = new RoomAssignEditor(Project.Project.Instance.settings);
                        editor.SetDoc(e.Section);
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    else if (e.Section is BarcodeDoc)
                    {
                        editor = new BarcodeEditor(Project.Project.Instance.settings);
                        editor.SetDoc(e.Section);
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                    else if (e.Section is RoomSummaryDoc)
                    {
                        editor = new RoomSummaryEditor(Project.Project.Instance.settings);
                        editor.SetDoc(e.Section);
                        editor.DocUpdated += OtherPageSelect_DocUpdated;
                        SetEditor(mainForm.pnlSubmittalCol3, mainForm.lblSubmittalCol3, editor, e.Section);
                    }
                }
                // The count is refreshed and the chosen page previewed even when no editor type
                // matched it.
                UpdatePageCount();
                if (PreviewPane != null)
                {
                    await PreviewPane.CreatePreview(e.Section);
                }
            }
        }
        /// <summary>
        /// Puts one editor in a column. The panel is emptied, then the editor is added and given
        /// its section before docking to fill the panel. The column label is shown with the
        /// section's name.
        /// </summary>
        private void SetEditor(Panel pnl, LabelX lbl, BaseDocEditor editor, BaseSubmittalSection doc)
        {
            pnl.Controls.Clear();
            pnl.Controls.Add(editor);
            editor.SetDoc(doc);
            editor.Dock = DockStyle.Fill;

            lbl.Visible = true;
            lbl.Text = doc.Name;

        }
    }
}
