/*
 * Builds schedule exports from product counts: a helper that scales legend images, an Excel
 * generator that writes a single "BOM" worksheet, a CSV generator that builds a table of catalog
 * rows and prices service lines, and a grid button that opens spec sheets. Each generator relies
 * on InitializeGeneration running first, because it creates the workbook or cell table that the
 * add methods write into. AddGroup, AddRow and the Cat5 methods then append rows while advancing a
 * shared row counter. FinalizeGeneration runs last and saves the file, choosing a numbered name
 * when the target is locked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using System.Reflection;
using IXRARIX.BaseDesigner.DesignerClasses;
using System.Drawing.Printing;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using JsonDiffPatchDotNet.Formatters.JsonPatch;
using Newtonsoft.Json;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    /// <summary>
    /// Base class for schedule designers, this provides the majority of functionality and interface and relies on the derriving classes for some abstract/virtual functions that generate the sheet columns etc.
    /// </summary>
    public partial class BaseScheduleDesigner : BaseDesigner
    {
        #region ScheduleGenerators

        #region FillTable
        public partial class FillTableGenerator : ScheduleGenerator
        {
            #region Private helper functions
            /// <summary>
            /// Gets a scaled custom legend image if one exists
            /// </summary>
            /// <returns></returns>
            private System.Drawing.Image GetCustomLegendImage(ProductCount pc)
            {
                // A null custom image is returned unchanged, so callers must handle a null result.
                System.Drawing.Image image = pc.CustomLegendImage;

                if (image != null)
                {
                    //scale to fit the image size
                    int width = designer.imageSize;
                    // Both sides start at the target size, so a square image is resized to exactly
                    // imageSize by imageSize.
                    int height = designer.imageSize;
                    // Only the shorter side is scaled, which keeps the aspect ratio. For example,
                    // a 200x100 image with imageSize 64 gives a scale of 0.32, so the result is 64
                    // wide and 32 high.
                    if (image.Width > image.Height)
                    {
                        float scale = designer.imageSize / (float)image.Width;
                        height = Convert.ToInt32(image.Height * scale);
                    }
                    else if (image.Height > image.Width)
                    {
                        float scale = designer.imageSize / (float)image.Height;
                        width = Convert.ToInt32(image.Width * scale);
                    }
                    // The returned image is the resized one, not the product's own
                    // CustomLegendImage.
                    image = BaseScheduleDesigner.ResizeImage(image, width, height);
                }
                
                return image;
            }
            #endregion
        }
        #endregion

        #region Excel
        /// <summary>
        /// Writes the export into an EPPlus package in memory, then saves it to fileName when
        /// generation finishes.
        /// </summary>
        public class ExcelExportGenerator : ScheduleGenerator
        {
            /// <summary>
            /// Row formatting and column headers are delegated to this designer's
            /// WriteColumnHeaders and WriteExcelForRow.
            /// </summary>
            public BaseScheduleDesigner designer; //used to get column collection
            public bool showImages;
            public string fileName;

            public ExcelPackage excel;
            public ExcelWorkbook xlWorkBook;
            public ExcelWorksheet xlWorkSheet;
            
            /// <summary>
            /// EPPlus rows are 1-based, so this starts at 1. Every write that is passed this
            /// counter by ref advances it past the rows it used.
            /// </summary>
            public int count = 1; //used per row in the methods
            /// <summary>
            /// Starts at -1 and is passed by ref to every row write, so a value set by one row call
            /// carries over to later rows.
            /// </summary>
            public int descriptionCol = -1;

            public ExcelExportGenerator(BaseScheduleDesigner Designer, bool ShowImages, string Filename)
            {
                designer = Designer;
                showImages = ShowImages;
                fileName = Filename;
            }

            #region Base overrides

            public override void InitializeGeneration()
            {
                // Cleared at the start of each export.
                designer.failedToExportExcelImgs = false;
                // The package and sheet are created only when there are products.
                // FinalizeGeneration tests the same condition, so it only touches them after they
                // exist.
                if (productCounts.Count > 0)
                {
                    excel = new ExcelPackage();
                    xlWorkSheet = excel.Workbook.Worksheets.Add("BOM");
                }
            }

            public override void FinalizeGeneration()
            {
                if (productCounts.Count > 0)
                {
                    // Columns are auto-fitted once, after all rows are written, so widths account
                    // for every cell.
                    xlWorkSheet.Cells[xlWorkSheet.Dimension.Address].AutoFitColumns();
                    string useName = fileName;
                    // If the target file is locked, a numbered name is tried instead, so
                    // "out.xlsx" becomes "out_1.xlsx", then "out_2.xlsx", until the name does not
                    // exist. Only the file name's last extension is kept after the number, so dots
                    // in folder names or earlier in the file name do not affect the search.
                    FileInfo file = new FileInfo(fileName);
                    if (FileIO.IsFileLocked(file))
                    {
                        useName = Path.Combine(file.DirectoryName, FileIO.FindAvailableDuplicateFileName(file, "{0}_{1}{2}"));
                    }
                    else
                    {
                        // When the file is not locked, the existing file is deleted and the
                        // original name is reused.
                        FileIO.DeleteFile(fileName);
                    }

                    // File.Create makes or truncates the target and closes it straight away, so
                    // the following WriteAllBytes is not blocked by an open handle.
                    File.Create(useName).Close();

                    File.WriteAllBytes(useName, excel.GetAsByteArray());

                    // The package is disposed after saving, so this generator must be initialized
                    // again before it can be reused.
                    excel.Dispose();

                }
                else
                {
                    designer.UI.ShowMessageBox("Nothing Exported", "No file created as there were no products to export", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }

            public override void AddGroup(string GroupName)
            {
                // Under ByDesign sorting, the controls group gets no header row. Every other group
                // does.
                if (sortType != IXRARIX.Project.ProductManager.SortingType.ByDesign || GroupName != ControlsGroupName)
                {
                    // Column headers are written only here, while the counter is still at its
                    // starting value 1. That means they appear above the first group header, and a
                    // row added before any group gets no headers.
                    if (count == 1)
                    {
                        designer.WriteColumnHeaders(xlWorkSheet, showImages, ref count);
                    }

                    xlWorkSheet.Cells[count, 1].Value = GroupName;
                    count++;
                }
            }

            public override void AddRow(ProductCount pc)
            {
                // A length of -1 and a false flag mark an ordinary product row, as opposed to a
                // cable-length row.
                designer.WriteExcelForRow(xlWorkSheet, showImages, pc, ref count, ref descriptionCol, -1d, false);
            }

            public override void AddCat5FirstRow(ProductCount pc, double length)
            {                
                // The first row of a Cat5 block passes true. Its sub rows pass the same length
                // with false.
                designer.WriteExcelForRow(xlWorkSheet, showImages, pc, ref count, ref descriptionCol, length, true);
            }

            public override void AddCat5SubRow(ProductCount pc, double length)
            {                
                designer.WriteExcelForRow(xlWorkSheet, showImages, pc, ref count, ref descriptionCol, length, false);
            }

            #endregion

        }

        /// <summary>
        /// Grid cell editor button with a PDF icon. Clicking it asks the owning designer to open
        /// the spec sheet for the row that holds the edited cell.
        /// </summary>
        private class OpenSpecSheetBtn: GridButtonXEditControl
        {
            BaseScheduleDesigner Owner = null;

            public OpenSpecSheetBtn(BaseScheduleDesigner owner)
            {
                Owner = owner;
                this.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("PDF", 16);
                this.Tooltip = "Click to open the PDF for the selected spec sheet.";
                this.Click += new EventHandler(OpenSpecSheetBtn_Click);
            }

            void OpenSpecSheetBtn_Click(object sender, EventArgs e)
            {
                // EditorCell.GridRow identifies which row's product the click refers to.
                Owner.OpenSpecSheet(this.EditorCell.GridRow);
            }
        }

        #endregion

        #region AgileCSV
        /// <summary>
        /// Builds CSV cells in memory through CSVHelper.AddCell, where the first argument is the
        /// column and the second is the row. Columns 0 to 4 are category, quantity, catalog,
        /// comments and type, and column 5 holds a computed service price that has no header cell.
        /// </summary>
        public class AgileCSVScheduleGenerator : ScheduleGenerator
        {
            private string filename;
            private BaseScheduleDesigner designer;
            private DataTable priceTbl;
            private bool priceWarning;
            /// <summary>
            /// Sparse cell table filled by CSVHelper.AddCell and written out in FinalizeGeneration.
            /// </summary>
            private Dictionary<int, Dictionary<int, string>> values;
            /// <summary>
            /// Reset to 0 in InitializeGeneration, which writes the header at row 0 and leaves the
            /// counter at 1.
            /// </summary>
            private int count = 1;
            private double candaianMultiplier = 1d;

            public AgileCSVScheduleGenerator(string Filename, BaseScheduleDesigner Designer)
            {
                filename = Filename;
                designer = Designer;
            }

            public override void InitializeGeneration()
            {
                values = new Dictionary<int, Dictionary<int, string>>();
                // Rows here are 0-based, unlike the Excel generator.
                count = 0;
                CSVHelper.AddCell(0, count, "Line Category", ref values);
                CSVHelper.AddCell(1, count, "Qty", ref values);
                CSVHelper.AddCell(2, count, "Catalog #", ref values);
                CSVHelper.AddCell(3, count, "Line Comments", ref values);
                CSVHelper.AddCell(4, count, "Type", ref values);
                count++;

                string pricingFilename = Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath, "Products\\Services\\pricing.enc");
                // The price table is loaded only when services are included and the pricing file
                // exists. Otherwise it stays null, and service rows get no price cell.
                if (includeServices && File.Exists(pricingFilename))
                {
                    priceTbl = ExcelHelper.GetDataTableFromEncryptedExcel(pricingFilename, FileObfuscationHelper.pricingKey, true);
                }

                if (priceTbl != null)
                {
                    // Column 0 holds an item name and column 1 holds its price text. Rows whose
                    // cells are not strings are skipped.
                    foreach (var o in priceTbl.Rows)
                    {
                        DataRow row = o as DataRow;
                        if (row != null)
                        {
                            string name = row[0] as string;
                            if (name != null)
                            {
                                string priceString = row[1] as string;
                                if (priceString != null)
                                {
                                    if (name.Equals("canada multiplier", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Only the first "canada multiplier" row is read. A failed
                                        // parse leaves the value at 0.
                                        double.TryParse(priceString, out candaianMultiplier);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.User != null)
                {
                    // With keynotes at the top, the notes are written here, before any product
                    // rows. Otherwise FinalizeGeneration writes them after the rows. When settings
                    // or User is null, neither place writes them.
                    if (IXRARIX.Project.Project.Instance.settings.User.ProjectKeynotesAtTop)
                    {
                        if (IXRARIX.Project.Project.Instance.settings.User.IncludeProjectNotes)
                        {
                            WriteNotes(IXRARIX.Project.Project.Instance.KeyNoteManager.GetProjectNotes(), "***PROJECT NOTES***");
                        }

                        if (IXRARIX.Project.Project.Instance.settings.User.IncludeKeyNotes)
                        {
                            WriteNotes(IXRARIX.Project.Project.Instance.KeyNoteManager.GetPrintableKeyNotes(), "***KEYNOTES***");
                        }
                    }
                }
            }

            public override void FinalizeGeneration()
            {
                if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.User != null && !IXRARIX.Project.Project.Instance.settings.User.ProjectKeynotesAtTop)
                {
                    if (IXRARIX.Project.Project.Instance.settings.User.IncludeProjectNotes)
                    {
                        WriteNotes(IXRARIX.Project.Project.Instance.KeyNoteManager.GetProjectNotes(), "***PROJECT NOTES***");
                    }

                    if (IXRARIX.Project.Project.Instance.settings.User.IncludeKeyNotes)
                    {
                        WriteNotes(IXRARIX.Project.Project.Instance.KeyNoteManager.GetPrintableKeyNotes(), "***KEYNOTES***");
                    }
                }

                // Schedule notes always come last, after any keynotes written at the end.
                WriteBOMNotes(schedule.GetPrintableBOMNotes());

                // InitializeGeneration leaves count at 1 or more, so this check passes whenever
                // initialization has run.
                if (count > 0)
                {
                    string useName = filename;
                    // Same naming rule as the Excel export: a locked file leads to "name_1.ext",
                    // "name_2.ext" and so on; dots in folder names or earlier in the file name do
                    // not affect the search.
                    FileInfo file = new FileInfo(filename);
                    if (FileIO.IsFileLocked(file))
                    {
                        useName = Path.Combine(file.DirectoryName, FileIO.FindAvailableDuplicateFileName(file, "{0}_{1}{2}"));
                    }
                    else
                    {
                        // An unlocked target is deleted first, so the new file replaces it under
                        // the same name.
                        FileIO.DeleteFile(filename);
                    }

                    string errors = null;
                    // CSVHelper reports problems through the errors string. Non-blank text is
                    // shown as a warning after the file is written.
                    CSVHelper.WriteCSVFile(useName, values, ref errors);
                    if (!String.IsNullOrWhiteSpace(errors))
                    {
                        designer.UI.ShowNotificationBar(errors, AppUIController.NotificationType.Warning, AppUIController.LongNotificationTime, true);
                    }

                    // Set by AddRow whenever a day-priced service could not be matched to a
                    // positive price.
                    if (priceWarning)
                    {
                        designer.UI.ShowNotificationBar("Pricing info could not be found for all services in the schedule, please verify all prices (DSPEACH column) are correct for services in the exported file.", AppUIController.NotificationType.Warning, AppUIController.LongNotificationTime, true);
                    }
                }
                else
                {
                    designer.UI.ShowMessageBox("Nothing Exported", "No file created as there were no products to export", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }

            public override void AddGroup(string GroupName)
            {
                // Same rule as the Excel export: under ByDesign sorting the controls group is
                // omitted. A group is written as a "Group Header" row with the name in the catalog
                // column.
                if (sortType != IXRARIX.Project.ProductManager.SortingType.ByDesign || GroupName != ControlsGroupName)
                {
                    CSVHelper.AddCell(0, count, "Group Header", ref values);
                    CSVHelper.AddCell(2, count, GroupName, ref values);
                    count++;
                }
            }

            public override void AddRow(ProductCount pc)
            {
                // A product with sub products writes one row per sub product in place of its own
                // row, and none of these rows get service pricing.
                if (pc.subProducts != null && pc.subProducts.Count > 0)
                {
                    foreach (ProductCount subPc in pc.subProducts)
                    {
                        CSVHelper.AddCell(0, count, "", ref values);
                        CSVHelper.AddCell(1, count, subPc.TotalQuantity.ToString(), ref values);
                        CSVHelper.AddCell(2, count, LimitString(subPc.Catalog, 240), ref values);
                        CSVHelper.AddCell(3, count, LimitString(subPc.Description, 500), ref values);
                        CSVHelper.AddCell(4, count, LimitString(subPc.Label.RemoveLineBreaks(), 20), ref values);
                        count++;
                    }
                }
                else
                {
                    if (pc.product.Type == Product.ObjectType.Service)
                    {
                        CSVHelper.AddCell(0, count, "Service", ref values);

                        var serviceProperties = pc.product.GetProperty<ServiceProperties>();

                        if (serviceProperties != null && !String.IsNullOrWhiteSpace(pc.product.Catalog))
                        {
                            // The floor plan service is priced by device count. Every other
                            // service is priced by days.
                            if (pc.product.Catalog.ToLowerInvariant() == "nfloorplan service") // priced by device count
                            {
                                // These defaults apply when the price table is missing or has no
                                // matching rows. The loop below does not stop early, so the last
                                // matching row wins, and a price that fails to parse becomes 0.
                                double per201 = 4.25, baseInstall = 1545;
                                if (priceTbl != null)
                                {
                                    foreach (var o in priceTbl.Rows)
                                    {
                                        DataRow row = o as DataRow;
                                        if (row != null)
                                        {
                                            string name = row[0] as string;
                                            if (name != null)
                                            {
                                                string priceString = row[1] as string;
                                                if (priceString != null)
                                                {
                                                    if (name.ToLower() == "nfloorplan multiplier") // Cost per device
                                                    {
                                                        double.TryParse(priceString.Replace("$", ""), out per201);
                                                    }
                                                    else if (name.ToLower() == "nfloorplan base") // Base programming cost
                                                    {
                                                        double.TryParse(priceString.Replace("$", ""), out baseInstall);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                int devices = IXRARIX.Project.Project.Instance.ProductSchedule.GetNumberOfDevicesNetworkedVsStandalone(true).Item1;
                                // The device count is rounded up to a multiple of 200 with a floor
                                // of 400. For example, 450 devices give 600, so the cost is 600 *
                                // 4.25 + 1545 = 4095. Zero devices are charged as 400.
                                devices = (int)Math.Ceiling(devices / 200d) * 200;
                                if (devices < 400)
                                {
                                    devices = 400;
                                }

                                double cost = (devices * per201) + baseInstall;

                                CSVHelper.AddCell(5, count, cost.ToString(), ref values);
                            }
                            else if (serviceProperties.Days > 0)
                            {
                                // Day pricing needs a table with exactly two columns and at least
                                // one row. Any other table sets the price warning.
                                if (priceTbl != null && priceTbl.Columns.Count == 2 && priceTbl.Rows.Count > 0)
                                {
                                    string searchTerm = "";
                                    string englishSrchTerm = pc.product.Catalog.ToLowerInvariant();

                                    // A blank location searches by the plain catalog name. Any
                                    // other location, including "United States", searches for
                                    // "catalog (location)" in lower case.
                                    if (String.IsNullOrWhiteSpace(serviceProperties.Location) && serviceProperties.Location != "United States")
                                    {
                                        searchTerm = englishSrchTerm;
                                    }
                                    else
                                    {
                                        searchTerm = String.Format("{0} ({1})", pc.product.Catalog.ToLowerInvariant(), serviceProperties.Location.ToLowerInvariant());
                                    }

                                    // The loop stops at the first location match whose price
                                    // parses. Matches on the plain catalog name are kept as a
                                    // fallback, after removing "$" and accent characters from the
                                    // price text.
                                    double price = -1d, englishPrice = -1d;
                                    foreach (var o in priceTbl.Rows)
                                    {
                                        DataRow row = o as DataRow;
                                        if (row != null)
                                        {
                                            string name = row[0] as string;
                                            if (name != null)
                                            {
                                                string priceString = row[1] as string;
                                                if (priceString != null)
                                                {
                                                    if (name.ToLowerInvariant() == searchTerm)
                                                    {
                                                        if (double.TryParse(priceString.Replace("$", ""), out price))
                                                        {
                                                            break;
                                                        }
                                                    }
                                                    else if (name.ToLowerInvariant() == englishSrchTerm)
                                                    {
                                                        double.TryParse(priceString.Replace("$", "").RemoveAccentCharacters(), out englishPrice);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Price times days, preferring the location price. For
                                    // example, "$800" for a 3-day service gives 2400. A zero or
                                    // unparsed price falls back to the plain-name price, and if
                                    // that is also missing the warning is set.
                                    if (price > 0)
                                    {
                                        double cost = price * serviceProperties.Days;
                                        CSVHelper.AddCell(5, count, cost.ToString(), ref values);
                                    }
                                    else if (englishPrice > 0)
                                    {
                                        double cost = englishPrice * serviceProperties.Days;
                                        CSVHelper.AddCell(5, count, cost.ToString(), ref values);
                                    }
                                    else
                                    {
                                        priceWarning = true;
                                    }
                                }
                                else
                                {
                                    priceWarning = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-service rows leave the category column blank. Services with Days of
                        // 0 or less, missing service properties or a blank catalog get "Service"
                        // but no price cell and no warning.
                        CSVHelper.AddCell(0, count, "", ref values);
                    }

                    // Limits applied: catalog 240, comments 500, type 20 characters. Line breaks
                    // are removed from the label before it is cut.
                    CSVHelper.AddCell(1, count, pc.TotalQuantity.ToString(), ref values);
                    CSVHelper.AddCell(2, count, LimitString(pc.Catalog, 240), ref values);
                    CSVHelper.AddCell(3, count, LimitString(pc.Description, 500), ref values);
                    CSVHelper.AddCell(4, count, LimitString(pc.Label.RemoveLineBreaks(), 20), ref values);
                    count++;
                }
            }

            /// <summary>
            /// Quantity and catalog come from the QuantityDetail entry for this length, while
            /// description and label come from the parent product count.
            /// </summary>
            public override void AddCat5FirstRow(ProductCount pc, double length)
            {
                CSVHelper.AddCell(0, count, "", ref values);
                CSVHelper.AddCell(1, count, pc.QuantityDetail[length].TotalQuantity.ToString(), ref values);
                CSVHelper.AddCell(2, count, LimitString(pc.QuantityDetail[length].Catalog, 240), ref values);
                CSVHelper.AddCell(3, count, LimitString(pc.Description, 500), ref values);
                CSVHelper.AddCell(4, count, LimitString(pc.Label.RemoveLineBreaks(), 20), ref values);
                count++;
            }

            public override void AddCat5SubRow(ProductCount pc, double length)
            {
                // In the CSV, a sub row is written exactly like the first row of a Cat5 block.
                AddCat5FirstRow(pc, length);
            }

            /// <summary>
            /// Null becomes an empty string. Longer text keeps maxCharacters - 3 characters plus
            /// "...", so the result is exactly the limit: 250 characters with a limit of 240 become
            /// 237 + 3 = 240.
            /// </summary>
            private string LimitString(string text, int maxCharacters)
            {
                if (text == null)
                    return "";
                if (text.Length > maxCharacters)
                    return text.Substring(0, (maxCharacters - 3)) + "...";
                return text;
            }

            private void WriteBOMNotes(IEnumerable<BOMNote> notes)
            {
                // The title row is written whenever the collection has any notes, even if none of
                // them pass the print and blank-text filter below.
                if (notes != null && notes.Any())
                {
                    CSVHelper.AddCell(0, count, "Group Header", ref values);
                    CSVHelper.AddCell(2, count, "***SCHEDULE NOTES***", ref values);
                    count++;

                    foreach (var note in notes)
                    {
                        // Only printable, non-blank notes are written, each as a "Group Header"
                        // row with its text in the catalog column.
                        if (note.Print && !String.IsNullOrWhiteSpace(note.Text))
                        {
                            CSVHelper.AddCell(0, count, "Group Header", ref values);
                            CSVHelper.AddCell(2, count, note.Text, ref values);
                            count++;
                        }
                    }
                }
            }

            /// <summary>
            /// Same layout as WriteBOMNotes, but keynotes are filtered by Visible and Content, and
            /// the caller supplies the title.
            /// </summary>
            private void WriteNotes(IEnumerable<KeyNoteManager.KeyNote> notes, string title)
            {
                if (notes != null && notes.Any())
                {
                    CSVHelper.AddCell(0, count, "Group Header", ref values);
                    CSVHelper.AddCell(2, count, title, ref values);
                    count++;

                    foreach (var note in notes)
                    {
                        if (note.Visible && !String.IsNullOrWhiteSpace(note.Content))
                        {
                            CSVHelper.AddCell(0, count, "Group Header", ref values);
                            CSVHelper.AddCell(2, count, note.Content, ref values);
                            count++;
                        }
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
