/*
 * Runs the purge tab of the main form. Six checkboxes each pick a group of project files, and the
 * purge button is enabled only while at least one checkbox on the tab is checked.
 * CheckPurgeSavings collects the candidate files from product folders, the products tree and
 * designer resource folders. It appends a size summary to each checkbox label and returns the
 * files of the checked groups. DoPurge recomputes that list, confirms, asks for a new file name,
 * edits the schedule and designers, deletes the files and saves the project under the new name.
 * zeroQty is filled by CheckPurgeSavings and read by DoPurge.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.Project;
using DevComponents.DotNetBar.Controls;
using IXRARIX.Common;

namespace VisualControls.BackStage
{
    public class Purge
    {
        private frmMain mainForm;
        /// <summary>
        /// Label texts are captured once in the constructor so each summary is appended to the base
        /// text rather than stacking on earlier summaries.
        /// </summary>
        private string unusedProds;
        private string productImgs;
        private string unreferencedCuts;
        private string pdfOriginals;
        private string allImages;
        private string allCuts;
        /// <summary>
        /// Products with zero quantity found by the last CheckPurgeSavings run; DoPurge removes
        /// them from the schedule.
        /// </summary>
        private List<Product> zeroQty;

        public Purge(frmMain form)
        {
            mainForm = form;
            unusedProds = mainForm.chkUnusedProducts.Text;
            unreferencedCuts = mainForm.chkUnreferencedCuts.Text;
            allImages = mainForm.chkAllImages.Text;
            allCuts = mainForm.chkAllCuts.Text;
            productImgs = mainForm.chkProductImages.Text;
            pdfOriginals = mainForm.chkPDFOriginals.Text;
            WireEvents();
            // Stays disabled until a checkbox change finds one checked.
            mainForm.btnDoPurge.Enabled = false;
        }

        /// <summary>
        /// Every checkbox shares one handler. Each call adds another subscription, so calls should
        /// pair with DeWireEvents.
        /// </summary>
        public void WireEvents()
        {
            mainForm.btnDoPurge.Click += BtnDoPurge_Click;
            mainForm.chkUnusedProducts.CheckedChanged += ChkAllCuts_CheckedChanged;
            mainForm.chkUnreferencedCuts.CheckedChanged += ChkAllCuts_CheckedChanged;
            mainForm.chkAllImages.CheckedChanged += ChkAllCuts_CheckedChanged;
            mainForm.chkAllCuts.CheckedChanged += ChkAllCuts_CheckedChanged;
            mainForm.chkProductImages.CheckedChanged += ChkAllCuts_CheckedChanged;
            mainForm.chkPDFOriginals.CheckedChanged += ChkAllCuts_CheckedChanged;
        }

        public void DeWireEvents()
        {
            mainForm.btnDoPurge.Click -= BtnDoPurge_Click;
            mainForm.chkUnusedProducts.CheckedChanged -= ChkAllCuts_CheckedChanged;
            mainForm.chkUnreferencedCuts.CheckedChanged -= ChkAllCuts_CheckedChanged;
            mainForm.chkAllImages.CheckedChanged -= ChkAllCuts_CheckedChanged;
            mainForm.chkAllCuts.CheckedChanged -= ChkAllCuts_CheckedChanged;
            mainForm.chkProductImages.CheckedChanged -= ChkAllCuts_CheckedChanged;
            mainForm.chkPDFOriginals.CheckedChanged -= ChkAllCuts_CheckedChanged;
        }

        /// <summary>
        /// Disables the button, then re-enables it as soon as any checked CheckBoxX is found among
        /// all controls on the purge tab, not just the six wired here.
        /// </summary>
        private void ChkAllCuts_CheckedChanged(object sender, EventArgs e)
        {
            mainForm.btnDoPurge.Enabled = false;
            foreach (Control ctrl in mainForm.tabPurge.AttachedControl.Controls)
            {
                if ((ctrl as CheckBoxX) is CheckBoxX chk && chk.Checked)
                {
                    mainForm.btnDoPurge.Enabled = true;
                    return;
                }
            }
        }

        private void BtnDoPurge_Click(object sender, EventArgs e)
        {
            // The last opened file is used as the starting directory of the save dialog. The log
            // entry is written whether the purge ran, was declined or was cancelled.
            DoPurge(mainForm.OpenSave.LastOpenFile);
            mainForm.UI.AddLogEntry("", "FilePurge", "");
        }

        /// <summary>
        /// Gets the files to be deleted
        /// </summary>
        public List<FileInfo> CheckPurgeSavings()
        {
            // Re-themes the tab's controls on every call.
            Project.Instance.settings.ThemeAllControls(mainForm.tabPurge.AttachedControl);

            List<FileInfo> fileInfo = new List<FileInfo>();
            List<ProductCount> BRProductCounts = Project.Instance.ProductSchedule.GetDesignQuantities(null, ProductManager.SortingType.ByDesign, true, true, false, false, true, false, true, true, true, false, true, false, false, false);//just have to track all designs
            zeroQty = new List<Product>();
            List<FileInfo> UnusedProducts = new List<FileInfo>();
            List<FileInfo> deletePDFs = new List<FileInfo>();                // originals
            List<FileInfo> deleteImages = new List<FileInfo>();              // products
            List<FileInfo> allSpecSheets = new List<FileInfo>();             // to compare cuts to
            List<FileInfo> extraCuts = new List<FileInfo>();                 // delete list
            List<FileInfo> AllCuts = new List<FileInfo>();                   // to show in purge stats
            List<FileInfo> AllOriginals = new List<FileInfo>();              // to update UI
            foreach (ProductCount pc in BRProductCounts)
            {
                DirectoryInfo dirinf = new DirectoryInfo(Project.Instance.Properties.ProjectProductsPath + pc.product.DataPath);

                // A product with zero quantity puts every file in its folder on the unused list. A
                // used product contributes each PDF whose name differs from its SpecSheetFile as
                // an extra cut, and its spec sheet to allSpecSheets.
                if (pc.Quantity == 0)  // don't count a product not in the project, do count everything in that dir
                {
                    zeroQty.Add(pc.product);
                    if (dirinf.Exists)
                        UnusedProducts.AddRange(dirinf.GetFiles()); 
                }
                else  // count all extra pdfs
                {
                    if (dirinf.Exists)
                        foreach (FileInfo info in dirinf.GetFiles("*.pdf"))
                            if (info.Name != pc.product.SpecSheetFile)
                                extraCuts.Add(info);
                            else
                                allSpecSheets.Add(info);
                }
            }

            // Images and PDFs are gathered from the whole products tree, including subfolders,
            // whether or not their product is used.
            if (Directory.Exists(Project.Instance.Properties.ProjectProductsPath))
            {
                DirectoryInfo di = new DirectoryInfo(Project.Instance.Properties.ProjectProductsPath);
                FileInfo[] con = di.GetFiles("*.png", SearchOption.AllDirectories);
                deleteImages.AddRange(con);
                con = di.GetFiles("*.jpg", SearchOption.AllDirectories);
                deleteImages.AddRange(con);
                con = di.GetFiles("*.bmp", SearchOption.AllDirectories);
                deleteImages.AddRange(con);
                FileInfo[] con2 = di.GetFiles("*.pdf", SearchOption.AllDirectories);
                AllCuts.AddRange(con2);
            }

            extraCuts = extraCuts.Except(allSpecSheets).ToList(); //don't delete the specsheets
            extraCuts = extraCuts.Distinct().ToList();            //in case one image file
            foreach (BaseDesignerData bdd in Project.Instance.DesignerData.Values)  //delete all designer originals
            {
                // Each designer's resource subfolder gives its PDFs to deletePDFs and all its
                // files to AllOriginals.
                DirectoryInfo dir = new DirectoryInfo(bdd.DataPath + @"resource\");
                if (dir.Exists)
                {
                    FileInfo[] pdfFiles = dir.GetFiles("*.pdf");
                    deletePDFs.AddRange(pdfFiles);
                    AllOriginals.AddRange(dir.GetFiles("*"));
                }
            }


            // A group's label reads ": None" when it has no files.
            mainForm.chkUnusedProducts.Text = unusedProds + FileInfoSummary(UnusedProducts);
            mainForm.chkProductImages.Text = productImgs + FileInfoSummary(deleteImages);
            mainForm.chkUnreferencedCuts.Text = unreferencedCuts + FileInfoSummary(extraCuts);
            mainForm.chkAllCuts.Text = allCuts + FileInfoSummary(AllCuts);
            mainForm.chkPDFOriginals.Text = pdfOriginals + FileInfoSummary(deletePDFs);
            mainForm.chkAllImages.Text = allImages + FileInfoSummary(AllOriginals);

            // Checking all images also checks chkPDFOriginals, which raises its CheckedChanged
            // handler. Because AllOriginals already holds those PDFs, the returned list can name a
            // file more than once.
            if (mainForm.chkAllImages.Checked) //all images includes that option
            {
                mainForm.chkPDFOriginals.Checked = true;
                fileInfo.AddRange(AllOriginals);
            }
            if (mainForm.chkPDFOriginals.Checked) //disabled if allimages is checked
                fileInfo.AddRange(deletePDFs);
            if (mainForm.chkUnusedProducts.Checked)
                fileInfo.AddRange(UnusedProducts);
            if (mainForm.chkProductImages.Checked)
                fileInfo.AddRange(deleteImages);
            // Checking all cuts also checks unreferenced cuts, so extraCuts is added on top of
            // AllCuts.
            if (mainForm.chkAllCuts.Checked)
            {
                mainForm.chkUnreferencedCuts.Checked = true; //all cuts includes that option
                fileInfo.AddRange(AllCuts);
            }
            if (mainForm.chkUnreferencedCuts.Checked)
                fileInfo.AddRange(extraCuts);

            return fileInfo;
        }

        /// <summary>
        /// Sums the file lengths and reports megabytes to at most two decimals. For example, files
        /// of 1,048,576 and 524,288 bytes give ": 1.5mb (2 files)".
        /// </summary>
        private string FileInfoSummary(List<FileInfo> files)
        {
            if (files.Count == 0)
                return ": None";

            double bytes = 0;
            foreach (FileInfo fileInfo in files)
                bytes += fileInfo.Length;
            return string.Format(": {0:0.##}mb ({1} files)", bytes / (1024d * 1024d), files.Count());
        }

        /// <summary>
        /// Runs only on Yes and a non-empty file name; an empty name means the save dialog was
        /// cancelled. The steps run in order: schedule removal, image-frame replacement, file
        /// deletion, save under the new name, recent-file list, settings. Any exception stops the
        /// remaining steps and is passed to HandleError.
        /// </summary>
        private void DoPurge(string initialDirectory)
        {
            // Rebuilds the list and zeroQty from the current checkbox state, so the purge matches
            // what the labels show now.
            List<FileInfo> fileInfo = CheckPurgeSavings(); //get most updated copy

            DialogResult result = mainForm.UI.ShowMessageBox("Ready to Purge?", "\r\n You will be prompted to enter a " +
                "new file name and the current file will close.",
            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                string ProjectFilename = mainForm.GetNewFilename(initialDirectory, "Save Project As...", "purge");

                // Save current project with new name if not cancelled
                if (!string.IsNullOrEmpty(ProjectFilename))
                {
                    try
                    {
                        if (mainForm.chkUnusedProducts.Checked && zeroQty != null)
                            foreach (var item in zeroQty)
                                Project.Instance.ProductSchedule.RemoveProductFromSchedule(item);

                        if (mainForm.chkAllImages.Checked)
                        {
                            //need to delete them from the designers or some of them may be missing in existing things
                            //this won't make their tag/product reference undead
                            foreach (var data in Project.Instance.DesignerData.Values)
                                foreach (var item in data.EntMgr.GetAllType<IXRARIX.BaseDesigner.Drawing.ImageFrame>())
                                {
                                    // Each image frame is replaced by a rectangle with the same
                                    // base point, size, color and layer before the frame is
                                    // removed.
                                    data.EntMgr.CreateRectangle(item.Basepoint, item.Width, item.Length, item.Color, default(IXRARIX.BaseDesigner.Drawing.LineStyle?), item.Layer);
                                    data.EntMgr.RemoveEntity(item, true);
                                }
                        }
                        // Deletion happens before the save, so the project is written under the
                        // new name without the purged files.
                        foreach (FileInfo file in fileInfo)
                            FileIO.DeleteFile(file.FullName);//delete image

                        //All of this below may appear to be unnecessary steps, but as of this 
                        //writing, this is the only way to get product images to refresh.
                        mainForm.OpenSave.SaveProjectFile(ProjectFilename, mainForm, false, Project.Instance.Properties.ProjectDataPath, false, false);
                        RecentFilesAndPlaces.AddFileToMRU(ProjectFilename, mainForm);
                        mainForm.SaveSettings();
                    }
                    catch (Exception ex)
                    {
                        mainForm.UI.HandleError("Unable to complete purge", ex, "doPurge");
                    }
                }
            }
        }
    }
}
