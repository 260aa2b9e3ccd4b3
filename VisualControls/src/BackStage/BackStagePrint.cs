/*
 * Runs the print backstage panel of the main form. It fills a checkbox list with a leading
 * select-all row plus one row per print page, previews the selected page, keeps a page-size
 * dropdown in step with page settings, and exports the checked pages to one PDF. The constructor
 * configures the list and wires handlers. UpdateUI binds the dropdown, lays out the panel and
 * rebuilds the list, which picks a page and renders it. Handlers are detached and reattached
 * around programmatic changes so those changes do not re-enter them, and the isUpdating flag makes
 * SetPreview skip rendering during such updates.
 */
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Print;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.Project;
using IXRARIX.SubmittalGenerator;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VisualControls.BackStage
{
    public class BackStagePrint
    {
        /// <summary>
        /// Every method reads and writes the form's controls through this reference.
        /// </summary>
        private frmMain mainForm;
        /// <summary>
        /// CreatePageList compares each listed page against this to choose the first previewed row;
        /// when nothing matches, the first real page is used instead.
        /// </summary>
        private BaseDesignerData currentPage;
        /// <summary>
        /// Rebuilt on each export from the rows that are checked and have a non-null Tag, so the
        /// select-all row is never included.
        /// </summary>
        private List<PrintDesignerData> pageList;
        protected string myFileName;
        /// <summary>
        /// DrpPageSize_SelectedIndexChanged writes the chosen paper size into this document's
        /// printer settings, and SaveSettings reads orientation, paper and margins back from its
        /// default page settings.
        /// </summary>
        public PrintDocument printDoc = new PrintDocument();
        public StandardPrintController PrintController1 = new StandardPrintController();
        /// <summary>
        /// The page whose preview is showing. The selection handler skips re-rendering when the new
        /// selection is this same page, so it is set to null whenever a re-render must be forced.
        /// </summary>
        private BaseDesignerData lastDesigner = null;
        /// <summary>
        /// True while UpdateUI or the ItemCheck handler is running; SetPreview returns at once
        /// while it is set.
        /// </summary>
        private bool isUpdating = false;
        /// <summary>
        /// Chooses the preview path in SetPreview: false draws through DrawPDF, true asks the
        /// page's print controller for an image.
        /// </summary>
        private bool useGDI = false;

        /// <summary>
        /// Stays false until the constructor has configured the list and wired handlers; before
        /// that the selection handler does nothing and newly checked rows are not focused.
        /// </summary>
        bool uiReady = false;

        /// <summary>
        /// Prepares the list as a single-column details view with checkboxes, no header and single
        /// selection, then wires handlers and lays out the panel. Rows are added later by UpdateUI
        /// through CreatePageList.
        /// </summary>
        public BackStagePrint(frmMain myMainForm)
        {
            mainForm = myMainForm;
            // SaveSettings dereferences these defaults without a null check, so they are created
            // here if absent.
            if (Project.Instance.settings.DefaultPrintSettings == null)
            {
                Project.Instance.settings.DefaultPrintSettings = new PrintSettings();
            }
            SetProgress("Loading Print UI...", true);
            //Set up the page list
            var pComponent = mainForm.listPrintPages;
            pComponent.View = View.Details;
            pComponent.FullRowSelect = false;
            pComponent.HideSelection = false;
            pComponent.GridLines = false;
            pComponent.CheckBoxes = true;
            pComponent.MultiSelect = false;
            pComponent.BorderStyle = BorderStyle.None;
            pComponent.Items.Clear();
            pComponent.Columns.Clear();
            // One 240 pixel column with an empty caption; the header row itself is hidden just
            // below.
            pComponent.Columns.Add("", 240, HorizontalAlignment.Left);
            pComponent.HeaderStyle = ColumnHeaderStyle.None;
            WireEvents();
            uiReady = true;
            this.Resize();
        }

        /// <summary>
        /// Must stay paired with DeWireEvents. Calling it twice attaches each handler twice, so
        /// each event would then run its handler twice.
        /// </summary>
        public void WireEvents()
        {
            mainForm.listPrintPages.SelectedIndexChanged += new System.EventHandler(this.listPrintPages_SelectedIndexChanged);
            mainForm.listPrintPages.ItemCheck +=new ItemCheckEventHandler(this.listPrintPages_ItemCheck);
            mainForm.btnPrintNow.Click += new System.EventHandler(this.btnPrintNow_Click);
            mainForm.chkOpenAfterPrint.CheckedChanged += new System.EventHandler(this.chkOpenAfterPrint_CheckedChanged);
        }
        /// <summary>
        /// Removing with fresh delegate instances works because delegates compare equal when their
        /// target and method match.
        /// </summary>
        public void DeWireEvents()
        {
            mainForm.listPrintPages.SelectedIndexChanged -= new System.EventHandler(this.listPrintPages_SelectedIndexChanged);
            mainForm.listPrintPages.ItemCheck -=new ItemCheckEventHandler(this.listPrintPages_ItemCheck);
            mainForm.btnPrintNow.Click -= new System.EventHandler(this.btnPrintNow_Click);
            mainForm.chkOpenAfterPrint.CheckedChanged -= new System.EventHandler(this.chkOpenAfterPrint_CheckedChanged);
        }

        /// <summary>
        /// Refreshes colours, the open-after-print box and the size dropdown, then lays out the
        /// panel and rebuilds the page list.
        /// </summary>
        public void UpdateUI(bool isDirty)
        {
            isUpdating = true;
            mainForm.pnlPreviewContainer.BackgroundImageLayout = ImageLayout.Zoom;
            mainForm.lblPrintProgress.ForeColor = mainForm.settings.AccentColor;
            mainForm.pnlPreviewContainer.BackColor = mainForm.settings.BackGroundColor;

            if (mainForm.settings != null && mainForm.settings.User != null)
            {
                // Detached while Checked is loaded from the user setting; otherwise the assignment
                // would run the handler and save the same value straight back.
                mainForm.chkOpenAfterPrint.CheckedChanged -= chkOpenAfterPrint_CheckedChanged;
                mainForm.chkOpenAfterPrint.Checked = mainForm.settings.User.OpenPDFsAfterPrint;
                mainForm.chkOpenAfterPrint.CheckedChanged += chkOpenAfterPrint_CheckedChanged;
            }

            SetupDropBox();
            mainForm.ProgressBarX1.Visible = false;
            Resize();
            // Cleared before CreatePageList so the preview it requests is not skipped by
            // SetPreview.
            isUpdating = false;
            CreatePageList();
            SetProgress("", false);
        }

        /// <summary>
        /// The preview panel extends to 20 px short of the tab's right and bottom edges. For
        /// example, a 1000 px wide tab with the panel at left 300 gives a width of 1000 − 320 =
        /// 680. The label is centred in the panel, and the progress bar uses the label's x and sits
        /// 25 px below it.
        /// </summary>
        public void Resize()
        {
            mainForm.pnlPreviewContainer.Width = mainForm.tabPnlPrint.Width - (mainForm.pnlPreviewContainer.Left + 20);
            mainForm.pnlPreviewContainer.Height = mainForm.tabPnlPrint.Height - (mainForm.pnlPreviewContainer.Top + 20);
            mainForm.lblPrintProgress.Location = new System.Drawing.Point((mainForm.pnlPreviewContainer.Width - mainForm.lblPrintProgress.Width) / 2, (mainForm.pnlPreviewContainer.Height - mainForm.lblPrintProgress.Height) / 2);
            mainForm.ProgressBarX1.Location = new System.Drawing.Point((mainForm.pnlPreviewContainer.Width - mainForm.lblPrintProgress.Width) / 2, ((mainForm.pnlPreviewContainer.Height - mainForm.lblPrintProgress.Height) / 2) + 25);
        }

        /// <summary>
        /// Shows a message in the preview label and switches the form's busy state; an empty
        /// message with false clears both.
        /// </summary>
        private void SetProgress(string msg, bool waiting)
        {
            mainForm.lblPrintProgress.Text = msg;
            mainForm.ShowUIBusy(waiting, false);
        }

        /// <summary>
        /// Copies orientation, paper name, size and margins from printDoc into the project
        /// defaults. It then passes the result of Clone() on those defaults to every designer that
        /// has a print controller.
        /// </summary>
        private void SaveSettings()
        {
            var x1 = printDoc.DefaultPageSettings.PrinterSettings.DefaultPageSettings;
            Project.Instance.settings.DefaultPrintSettings.LandScape = printDoc.DefaultPageSettings.Landscape;
            Project.Instance.settings.DefaultPrintSettings.PaperName = printDoc.DefaultPageSettings.PaperSize.PaperName;
            Project.Instance.settings.DefaultPrintSettings.PageWidth = printDoc.DefaultPageSettings.PaperSize.Width;
            Project.Instance.settings.DefaultPrintSettings.PageHeight = printDoc.DefaultPageSettings.PaperSize.Height;
            Project.Instance.settings.DefaultPrintSettings.MarginLeft = printDoc.DefaultPageSettings.Margins.Left;
            Project.Instance.settings.DefaultPrintSettings.MarginRight = printDoc.DefaultPageSettings.Margins.Right;
            Project.Instance.settings.DefaultPrintSettings.MarginTop = printDoc.DefaultPageSettings.Margins.Top;
            Project.Instance.settings.DefaultPrintSettings.MarginBottom = printDoc.DefaultPageSettings.Margins.Bottom;
            //update the print settings on all the designers
            foreach (var designer in Project.Instance.ListOfAllDesigners())
            {
                if (designer.PrintController != null)
                {
                    designer.PrintController.UpdateSettings(Project.Instance.settings.DefaultPrintSettings.Clone());
                }
            }

        }

        /// <summary>
        /// Copies the sender's checked state to every row; the sender must be a CheckBox or the
        /// cast throws.
        /// </summary>
        private void chkPrintSelectAll_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (object item in mainForm.listPrintPages.Items)
                ((ListViewItem)item).Checked = ((CheckBox)sender).Checked;
        }

        /// <summary>
        /// ItemCheck fires before the new state is applied, so e.NewValue rather than the row's
        /// Checked property gives the state being set. The row with a null Tag is the select-all
        /// row, which CreatePageList always places at index 0.
        /// </summary>
        void listPrintPages_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            isUpdating = true;
            //This means it is the select all item.
            if (mainForm.listPrintPages.Items[e.Index].Tag == null)
            {
                // Detached while every other row copies the new state; otherwise each assignment
                // would re-enter here as a page row and, when unchecking, touch row 0 again.
                mainForm.listPrintPages.ItemCheck -= listPrintPages_ItemCheck;
                for (int i = 0; i <= mainForm.listPrintPages.Items.Count - 1; i++)
                {
                    if (i != e.Index)
                    {
                        var b = e.NewValue == CheckState.Checked;
                        mainForm.listPrintPages.Items[i].Checked = b;
                    }
                }
                mainForm.listPrintPages.ItemCheck += listPrintPages_ItemCheck;

            }
            else
            {
                // A newly checked page row also becomes the focused and selected row, but only
                // after construction has finished.
                if (uiReady && e.NewValue == CheckState.Checked)
                {
                    ((ListView)sender).Items[e.Index].Focused = true;
                    ((ListView)sender).Items[e.Index].Selected = true;
                }
                if (e.NewValue == CheckState.Unchecked)
                {
                    //we need to stop triggering this from happening over and over...
                    mainForm.listPrintPages.ItemCheck -= listPrintPages_ItemCheck;
                    // Unchecking any single page clears select-all without unchecking the other
                    // pages. Without the detach, this change would come back here as the
                    // select-all row and uncheck every row.
                    mainForm.listPrintPages.Items[0].Checked = false;
                    mainForm.listPrintPages.ItemCheck += listPrintPages_ItemCheck;
                }
            }
            isUpdating = false;
        }


        /// <summary>
        /// Previews the selected page and sets the dropdown text to its size. Any exception from
        /// this work is caught and dropped.
        /// </summary>
        void listPrintPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (uiReady)
            {
                try
                {
                    if (mainForm.listPrintPages.SelectedItems.Count > 0)
                    {
                        var designer = (PrintDesignerData)mainForm.listPrintPages.SelectedItems[0].Tag;
                        // Selecting the select-all row yields a null Tag, so the first real page
                        // at Items[1] is used instead. With only the select-all row present,
                        // Items[0] is used and its Tag is still null.
                        if (designer == null && mainForm.listPrintPages.Items.Count > 0)
                        {
                            designer = (PrintDesignerData)mainForm.listPrintPages.Items[mainForm.listPrintPages.Items.Count > 1 ? 1 : 0].Tag;
                        }
                        if (designer != lastDesigner)
                        {
                            SetPreview(designer);
                        }

                        lastDesigner = designer;
                        mainForm.listPrintPages.MultiSelect = false;
                        // Detached while Text is set, so matching the dropdown to this page does
                        // not rewrite every page's size.
                        mainForm.drpPageSize.SelectedIndexChanged -= DrpPageSize_SelectedIndexChanged;
                        // Each entry maps a size name to an int array holding width at [0] and
                        // height at [1]. The first entry whose pair equals the page's size exactly
                        // sets the text; if none matches, the text is left unchanged.
                        var sizes = ApplicationSettings.ImperialSizes;
                        if (lastDesigner != null)
                        {
                            foreach (string key in sizes.Keys)
                            {
                                if (lastDesigner.PrintController.Settings.PageWidth == sizes[key][0] && lastDesigner.PrintController.Settings.PageHeight == sizes[key][1])
                                {
                                    mainForm.drpPageSize.Text = key;
                                    break;
                                }
                            }
                        }
                        mainForm.drpPageSize.SelectedIndexChanged += DrpPageSize_SelectedIndexChanged;
                    }

                }
                catch (Exception)
                {
                    //ignore it
                }
            }
        }

        /// <summary>
        /// Printing goes through the PDF export, which does not use its sender or arguments.
        /// </summary>
        private void btnPrintNow_Click(object sender, EventArgs e)
        {
            btnPDFNow_Click(null, null);
        }

        /// <summary>
        /// Clearing busy also blanks the status line and preview label and hides the progress bar.
        /// </summary>
        void ShowBuzy(bool b)
        {
            mainForm.ShowUIBusy(b, true);

            if (!b)
            {
                mainForm.UpdateStatus1("");
                mainForm.lblPrintProgress.Text = "";
                mainForm.ProgressBarX1.Visible = false;
            }
        }






        /// <summary>
        /// Rebuilds the rows from the project's print pages and previews one of them. Any failure
        /// is rethrown as a new Exception whose text carries only the original message.
        /// </summary>
        private void CreatePageList()
        {
            try
            {

                // Detached while rows are cleared, added and the select-all row is selected, so
                // none of that triggers previews; the preview is chosen explicitly below.
                mainForm.listPrintPages.SelectedIndexChanged -= new System.EventHandler(this.listPrintPages_SelectedIndexChanged);

                SetProgress("Loading Pages...", true);
                mainForm.listPrintPages.Items.Clear();
                int sel = 0;
                int j = 0;

                //Add a Select All Item
                var lv = new ListViewItem();
                lv.Text = ("Select All");
                lv.Tag = null;
                mainForm.listPrintPages.Items.Add(lv);
                // Risers are regenerated first when the manager flags it, before the page list is
                // read.
                if(Project.Instance.RiserManager!=null && Project.Instance.RiserManager.regenerationRequired)
                {
                    Project.Instance.RiserManager.GenerateAllRisers();
                }

                // Only pages with a print controller get a row. Each starts checked, and its text
                // becomes "Space title - Page name" when the page belongs to a space.
                foreach (var designer in Project.Instance.GetPrintDesignerData())
                {
                    if (designer.PrintController != null)
                    {
                        var item = new ListViewItem();
                        item.Text = designer.Name;
                        var space = Project.Instance.GetSpaceFromDesignerID(designer.ID);
                        if (space != null)
                        {
                            item.Text = String.Format("{0} - {1}", space.Title, designer.Name);
                        }
                        item.Tag = designer;
                        item.Checked = true;
                        mainForm.listPrintPages.Items.Add(item);
                        if (designer == currentPage)
                        {
                            // j counts only the page rows, but Items also holds the select-all row
                            // at index 0. So sel is j + 1 to index Items.
                            sel = j + 1;
                        }
                        j += 1;
                    }
                }

                // Cleared first so an old image does not stay up when nothing renders.
                mainForm.pnlPreviewContainer.BackgroundImage = null;
                if (mainForm.listPrintPages.Items.Count > 0)
                {
                    // If no page matched (sel 0), the preview defaults to Items[1], the first
                    // real page, and never to the select-all row.
                    if (sel == 0 && j >= 1)
                    {
                        sel = 1;
                    }
                    // When no page rows exist, sel stays 0, so the select-all row is passed on and
                    // SetPreview receives null.
                    mainForm.listPrintPages.Items[sel].Checked = true;
                    var settings = (PrintDesignerData)mainForm.listPrintPages.Items[sel].Tag;
                    SetPreview(settings);
                }

                // The select-all row ends checked, selected and focused. The selection handler is
                // reattached only afterwards, so this selection does not replace the preview
                // chosen above.
                lv.Checked = true;
                lv.Selected = true;
                lv.Focused = true;

                mainForm.listPrintPages.SelectedIndexChanged += new System.EventHandler(this.listPrintPages_SelectedIndexChanged);

            }
            catch (Exception ex)
            {
                throw new Exception("Cannot CreatePageList. " + ex.Message);
            }
        }

        /// <summary>
        /// A null page clears the preview. Otherwise rendering runs on the thread pool, but .Result
        /// makes the UI thread wait until the bitmap is ready, and a null result from a failed
        /// render leaves the panel empty.
        /// </summary>
        private void SetPreviewFromPDF(PrintDesignerData design)
        {
            if (design == null)
            {
                mainForm.pnlPreviewContainer.BackgroundImage = null;
                return;
            }

            SetProgress("Rendering " + design.Name + "...", true);
            mainForm.pnlPreviewContainer.BackgroundImage = Task.Run(() => GetPDFPreview(design)).Result;
            SetProgress("", false);
        }

        /// <summary>
        /// Activates the page for printing and draws it through DrawPDF into a bitmap as wide as
        /// the panel and proportioned like the page. Errors go to the form's error handler and the
        /// method returns null.
        /// </summary>
        private Image GetPDFPreview(PrintDesignerData design)
        {
            try
            {
                design.ActivateForPrint();
                var pdf = new DrawPDF();
                // ratio is width over height, and the bitmap height is panel width ÷ ratio. For
                // example, an 850 × 1100 page in a 500 px panel gives a height of about 647 px.
                double ratio = (double)design.PrintController.Settings.PageWidth / (double)design.PrintController.Settings.PageHeight;
                // A zero page height makes the ratio infinite and the bitmap height 0. The Bitmap
                // constructor then throws, and the catch below reports it.
                var bmp = new Bitmap(mainForm.pnlPreviewContainer.Width, (int)(mainForm.pnlPreviewContainer.Width / ratio));
                // The Graphics object is disposed after drawing; the bitmap itself is returned and
                // kept by the caller as the panel background.
                using (var g = Graphics.FromImage(bmp))
                {
                    pdf.DrawOnImage(g, new Size(bmp.Width, bmp.Height), design, false);
                }
                return bmp;
            }
            catch (Exception ex)
            {
                mainForm.UI.HandleError("Error Creating Print Preview", ex, "");
            }
            return null;
        }


        /// <summary>
        /// Does nothing while isUpdating is set. A null page skips rendering but still clears the
        /// busy state at the end.
        /// </summary>
        private void SetPreview(PrintDesignerData design)
        {
            if (isUpdating) return;
            if(design != null)
            {
                if (!useGDI)
                {
                    SetPreviewFromPDF(design);
                }
                else
                {
                    var settings = design.PrintController.Settings;
                    SetProgress("Rendering " + design.Name + "...", true);

                    // Loads the page's copy count and limits the spinner to 1 through 10.
                    mainForm.numPrintCopies.Value = settings.Copies;
                    mainForm.numPrintCopies.MinValue = 1;
                    mainForm.numPrintCopies.MaxValue = 10;

                    double imageWidth = mainForm.pnlPreviewContainer.Width;
                    double imageHeight = mainForm.pnlPreviewContainer.Height;

                    string size = "";
                    string orientation = "Portait";
                    if (settings.LandScape)
                    {
                        orientation = "Landscape";
                    }
                    size = settings.PaperName + ", " + orientation;
                    // The button reads "Page Setup: " followed by the paper name, a comma and the
                    // orientation, and the same text is stored in its Tag.
                    mainForm.btnPrintSetup.Text = String.Format("Page Setup: {0}", size);
                    mainForm.btnPrintSetup.Tag = mainForm.btnPrintSetup.Text;
                    mainForm.btnPrintSetup.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;

                    try
                    {
                        //Design it.
                        var image = design.PrintController.GetPreviewImage(new SizeF((int)imageWidth, (int)(imageHeight)));
                        if (image != null)
                        {
                            var border = 5;
                            // Fits the image to the panel width, or to the panel height less a 5
                            // px border on each side when it would be too tall. For example, an
                            // 850×1100 image in a 600×400 panel gives a height of 776, above 390,
                            // so the height becomes 390 and the width round(390 × 850 / 1100) =
                            // 301.
                            double imageScale = (double)image.Height / (double)image.Width;
                            imageHeight = imageWidth * imageScale;
                            if (imageHeight > mainForm.pnlPreviewContainer.Height - (border * 2))
                            {
                                imageHeight = mainForm.pnlPreviewContainer.Height - (border * 2);
                                imageWidth = Math.Round(imageHeight * ((double)image.Width / (double)image.Height));
                            }
                            Image drawImage = ImageHelper.ResizeImage(image, (int)imageWidth, (int)(imageHeight));
                            Bitmap outlineImage = new Bitmap((int)imageWidth, (int)(imageHeight));
                            //Add a little border
                            using (Graphics g = Graphics.FromImage(outlineImage))
                            {
                                g.PageUnit = GraphicsUnit.Pixel;
                                g.DrawImage(drawImage, 0, 0);
                                // Inset by 2 px so the one-pixel outline's right and bottom edges
                                // fall inside the bitmap.
                                Rectangle rect = new Rectangle(0, 0, drawImage.Width - 2, drawImage.Height - 2);
                                g.DrawRectangle(new Pen(Color.FromArgb(106, 106, 106)), rect);
                            }
                            mainForm.pnlPreviewContainer.BackgroundImage = outlineImage;
                        }

                        //Warnings
                        if(!String.IsNullOrEmpty(design.PrintController.PrintErrorMessage))
                        {
                            mainForm.UI.ShowMessageBox("Print Warning", design.PrintController.PrintErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }

                        SetProgress("", false);
                    }
                    catch (Exception ex)
                    {
                        mainForm.lblPrintProgress.Text = "Cannot preview. " + ex.Message;
                    }
                }
            }
            ShowBuzy(false);
        }


        /// <summary>
        /// Exports the checked pages to one PDF file chosen by the user. The finally block releases
        /// the task token on every path after registration, including the early returns for a
        /// cancelled dialog and an empty selection.
        /// </summary>
        private async void btnPDFNow_Click(object sender, EventArgs e)
        {
            var token = Project.Instance.AsyncManager.RegisterTask("btnPDFNow_Click");
            // A null token ends the click without doing anything.
            if(token == null)
            {
                return;
            }

            try
            {
                //check for required fields
                if (string.IsNullOrWhiteSpace(Project.Instance.Properties.Title) || string.IsNullOrWhiteSpace(Project.Instance.Properties.CreatedBy))
                {
                    using (frmSubmittalRequiredInfo frmSubmittalRequiredInfo = new frmSubmittalRequiredInfo())
                    {
                        if(frmSubmittalRequiredInfo.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }


                pageList = new List<PrintDesignerData>();
                foreach (ListViewItem item in mainForm.listPrintPages.Items)
                {
                    if (item.Checked && item.Tag != null)
                    {
                        var item2 = (PrintDesignerData)item.Tag;
                        pageList.Add(item2);
                    }
                }
                // With no page checked, the progress bar is reset and nothing is written.
                if (pageList.Count < 1)
                {
                    mainForm.UpdateProgressBar(false, 0, 1);
                    return;
                }

                string filename = null;
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Title = "Select File Location...";
                    dlg.Filter = "PDF Files (.PDF)|*.PDF;";
                    // Templates start the save dialog on the desktop; otherwise it opens in the
                    // folder of the last opened file.
                    if (mainForm.OpenSave.isTemplate)
                    {
                        dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    }
                    else
                    {
                        dlg.InitialDirectory = System.IO.Path.GetDirectoryName(mainForm.OpenSave.LastOpenFile);
                    }
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // The extension is forced to .pdf whatever the user typed.
                        filename = FileIO.ForceExtension(dlg.FileName, ".pdf");
                    }
                }

                if (!String.IsNullOrEmpty(filename))
                {
                    var submittalSettings = new SubmittalSettings();
                    submittalSettings.Sections = new List<BaseSubmittalSection>();
                    mainForm.btnPrintNow.Text = "Working...";
                    // All chosen page IDs, in list order, go into one section; the awaited
                    // PrintPages writes the file and collects problems in the section's Errors
                    // text.
                    var printPages = new PrintPageDoc("", true, PrintPageDoc.PageFilter.All);
                    var pageIDs = new List<int>();
                    foreach (var p in pageList)
                    {
                        pageIDs.Add(p.ID);
                    }
                    printPages.PrintPageDesignerIDs = pageIDs;
                    submittalSettings.Sections.Add(printPages);

                    await submittalSettings.PrintPages(filename);

                    if (!String.IsNullOrEmpty(printPages.Errors))
                    {
                        mainForm.UI.ShowMessageBox("Not all entities printed", printPages.Errors, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }

                    //log it
                    mainForm.UI_AddLogEntry("", "PrintNow", Project.Instance.ActiveTime.TotalActiveTime.ToString());

                    mainForm.btnPrintNow.Text = "To PDF";
                    // The file is opened only if it exists and the user's open-after-print setting
                    // is on.
                    if (mainForm.settings != null && File.Exists(filename) && mainForm.settings.User != null && mainForm.settings.User.OpenPDFsAfterPrint)
                    {
                        IXRARIX.Common.WebConnect.OpenLink(filename);
                    }
                }
            }
            catch (Exception)
            {
                // The rethrow keeps the original stack, and the finally block still runs.
                throw;
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(token);
            }
        }


        /// <summary>
        /// Saves the new open-after-print choice at once. It only acts when the sender is a
        /// CheckBoxX and user settings exist.
        /// </summary>
        private void chkOpenAfterPrint_CheckedChanged(object sender, EventArgs e)
        {
            if(mainForm.settings != null)
            {
                var cx = sender as CheckBoxX;
                if(cx != null && mainForm.settings.User != null)
                {
                    mainForm.settings.User.OpenPDFsAfterPrint = cx.Checked;
                    mainForm.SaveSettings();
                }
            }
        }

        /// <summary>
        /// Binds the dropdown to the imperial size table through a BindingSource, so each item is a
        /// KeyValuePair shown by its Key. It then selects the entry matching the project's default
        /// page size.
        /// </summary>
        private void SetupDropBox()
        {
            // Detached during binding and the Text match, so those programmatic selections do not
            // push a size to every page.
            mainForm.drpPageSize.SelectedIndexChanged -= DrpPageSize_SelectedIndexChanged;

            var sizes = ApplicationSettings.ImperialSizes;
            mainForm.drpPageSize.DisplayMember = "Key";
            mainForm.drpPageSize.ValueMember = "Value";
            mainForm.drpPageSize.DataSource = new BindingSource(sizes, null);

            bool found = false;
            if (Project.Instance.settings.DefaultPrintSettings != null)
            {
                var ix = 0;
                foreach (string key in sizes.Keys)
                {
                    if(Project.Instance.settings.DefaultPrintSettings.PageWidth == sizes[key][0] && Project.Instance.settings.DefaultPrintSettings.PageHeight == sizes[key][1])
                    {
                        mainForm.drpPageSize.Text = key;
                        found = true;
                        break;
                    }
                    ix++;
                }
            }

            // Reattached before the fallback below, so selecting index 4 does run the size handler
            // and applies that size to all pages. The fallback needs at least five table entries.
            mainForm.drpPageSize.SelectedIndexChanged += DrpPageSize_SelectedIndexChanged;
            if (!found)
            {
                mainForm.drpPageSize.SelectedIndex = 4; 
            }
        }


        /// <summary>
        /// Makes the chosen size the project default and applies it to every page. It then sets the
        /// printer's paper to a size of the same width and height, or to a new "Custom" size when
        /// the printer has none that matches.
        /// </summary>
        private void DrpPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mainForm.drpPageSize.SelectedItem != null && mainForm.drpPageSize.SelectedItem is KeyValuePair<string, int[]>)
            {
                KeyValuePair<string, int[]> sp = (KeyValuePair<string, int[]>)mainForm.drpPageSize.SelectedItem;
                var dim = sp.Value;
                IXRARIX.Project.Project.Instance.settings.SetDefaultPageSize("", dim[0], dim[1], "Custom");
                IXRARIX.Project.Project.Instance.settings.SetAllPageSizesToDefault();
                var found = false;
                foreach (PaperSize paperSize in this.printDoc.PrinterSettings.PaperSizes)
                {
                    // PaperSize measures in hundredths of an inch, and the match requires the
                    // table's width and height to equal the printer's values exactly.
                    if(paperSize.Width == dim[0] && paperSize.Height == dim[1])
                    {

                        this.printDoc.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
                        found = true;
                        break;
                    }
                }
                if(!found)
                {
                    this.printDoc.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize("Custom", dim[0], dim[1]);
                }

                this.mainForm.UI_AddLogEntry("", "ChangePaperSize", "");
                // Clearing lastDesigner and calling the selection handler directly forces a
                // re-render at the new size, even though the selected row has not changed.
                lastDesigner = null;
                listPrintPages_SelectedIndexChanged(sender, e);
            }
        }



    }
}
