using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using OfficeOpenXml;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    /// <summary>
    /// The schedule's export menu: Excel (with or without images), Agile CSV and a folder of spec sheets.
    /// </summary>
    public partial class BaseScheduleDesigner
    {
        private readonly HashSet<GridRow> exportedRows = new HashSet<GridRow>();

        private static readonly string[] imageColumns = { "Symbol", "Riser", "Image" };

        /// <summary>
        /// The Agile XML export; the controls schedule designer overrides it.
        /// </summary>
        protected virtual void btnExportToAGILE_Click(object sender, EventArgs e)
        {
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            string file = AskExportFile("Excel Workbook (*.xlsx)|*.xlsx", ".xlsx");
            if (file != null)
                ExportToExcel(file, false);
        }

        private void btnExcelImgs_Click(object sender, EventArgs e)
        {
            string file = AskExportFile("Excel Workbook (*.xlsx)|*.xlsx", ".xlsx");
            if (file != null)
                ExportToExcel(file, true);
        }

        private void btnAgileCSVExport_Click(object sender, EventArgs e)
        {
            string file = AskExportFile("CSV files (*.csv)|*.csv", ".csv");
            if (file != null)
                ExportAgileCSV(file);
        }

        private void btnExportPdfs_Click_1(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog { Description = "Folder for the spec sheets" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                int copied = ExportSpecSheets(dlg.SelectedPath);
                UI.ShowToastNote(string.Format("{0} spec sheets exported.", copied), false);
            }
        }

        private string AskExportFile(string filter, string extension)
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = filter, Title = "Export Schedule" })
            {
                return dlg.ShowDialog(this) == DialogResult.OK ? FileIO.ForceExtension(dlg.FileName, extension) : null;
            }
        }

        /// <summary>
        /// The schedule as a "BOM" sheet: the grid's visible columns, one line per group header and
        /// per product, in the order and with the filters the grid shows.
        /// </summary>
        public void ExportToExcel(string fileName, bool showImages)
        {
            ExcelExportGenerator gen = new ExcelExportGenerator(this, showImages, fileName);
            GenerateForExport(gen);
        }

        public void ExportAgileCSV(string fileName)
        {
            GenerateForExport(new AgileCSVScheduleGenerator(fileName, this));
        }

        private void GenerateForExport(ScheduleGenerator gen)
        {
            GridColumn sortColumn = returnSortedColum();
            string sortBy = sortColumn?.Tag as string;
            bool descending = sortBy != null && sortColumn.SortDirection == SortDirection.Descending;
            gen.GenerateSchedule(IXRARIX.Project.Project.Instance.ProductSchedule, includedGroups, btnControls.Checked, btnLuminaires.Checked, btnWiring.Checked, btnServices.Checked,
                IXRARIX.Project.Project.Instance.settings.User.scheduleSortType, sortBy, descending);
        }

        /// <summary>
        /// Copies the spec sheet of each product the grid shows into the folder, once per file,
        /// named after the product's label. Returns how many were copied.
        /// </summary>
        public int ExportSpecSheets(string folder)
        {
            var props = IXRARIX.Project.Project.Instance.Properties;
            HashSet<string> done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int copied = 0;
            foreach (Product product in superGridControl1.PrimaryGrid.AllRows().Select(r => (r.Tag as ProductCount)?.product).Where(p => p != null))
            {
                if (string.IsNullOrEmpty(product.SpecSheetFile))
                    continue;
                string source = new[] { props.ProjectProductsPath, props.CommonProductsPath }
                    .Where(root => !string.IsNullOrEmpty(root))
                    .Select(root => Path.Combine(root, product.DataPath ?? "", product.SpecSheetFile))
                    .FirstOrDefault(File.Exists);
                if (source == null || !done.Add(source))
                    continue;
                string name = string.Concat((product.Label ?? "").Split(Path.GetInvalidFileNameChars())).Trim();
                File.Copy(source, Path.Combine(folder, (name.Length > 0 ? name + "_" : "") + Path.GetFileName(source)), true);
                copied++;
            }
            return copied;
        }

        /// <summary>
        /// Header line of the Excel export: the visible grid columns, image columns only with images.
        /// </summary>
        public void WriteColumnHeaders(ExcelWorksheet sheet, bool showImages, ref int row)
        {
            exportedRows.Clear();
            int col = 1;
            foreach (GridColumn column in ExportColumns(showImages))
            {
                sheet.Cells[row, col++].Value = column.HeaderText;
            }
            sheet.Row(row).Style.Font.Bold = true;
            row++;
        }

        /// <summary>
        /// One product line: the cells of the product's grid row (the next one not yet written, so
        /// a product shown on several lines is written once per line). A cable line with a length
        /// gets the length as its quantity. Images are placed over their cells.
        /// </summary>
        public void WriteExcelForRow(ExcelWorksheet sheet, bool showImages, ProductCount pc, ref int row, ref int descriptionCol, double length, bool firstCat5Row)
        {
            GridRow gridRow = superGridControl1.PrimaryGrid.AllRows()
                .FirstOrDefault(r => !exportedRows.Contains(r) && r.Tag is ProductCount shown && shown.ProductID == pc.ProductID);
            if (gridRow != null)
                exportedRows.Add(gridRow);

            int col = 1;
            foreach (GridColumn column in ExportColumns(showImages))
            {
                object value = gridRow?.Cells[column.ColumnIndex].Value;
                if (value == null)
                {
                    switch (column.Name)
                    {
                        case "Qty": value = length >= 0 ? (object)Math.Round(length, 1) : pc.TotalQuantity; break;
                        case "Type": value = pc.Label; break;
                        case "Catalog": value = pc.Catalog; break;
                        case "Description": value = pc.Description; break;
                    }
                }
                if (column.Name == "Description")
                    descriptionCol = col;

                if (value is Image image)
                {
                    try
                    {
                        // Under Mono an image made in memory reports 0 dpi, and EPPlus sizes the
                        // picture by dividing by it (its column walk never ends): it gets 96 dpi.
                        if (image.HorizontalResolution <= 0 && image is Bitmap bitmap)
                            bitmap.SetResolution(96, 96);
                        var picture = sheet.Drawings.AddPicture("img" + row + "_" + col, image);
                        picture.SetPosition(row - 1, 2, col - 1, 2);
                        sheet.Row(row).Height = Math.Max(sheet.Row(row).Height, image.Height * 0.75 + 4);
                    }
                    catch (Exception)
                    {
                        failedToExportExcelImgs = true;
                    }
                }
                else if (value != null)
                {
                    sheet.Cells[row, col].Value = value is string || value is int || value is double ? value : value.ToString();
                }
                col++;
            }
            row++;
        }

        private IEnumerable<GridColumn> ExportColumns(bool showImages)
        {
            return superGridControl1.PrimaryGrid.Columns.Cast<GridColumn>()
                .Where(c => c.Visible && (showImages || !imageColumns.Contains(c.Name)))
                .OrderBy(c => c.DisplayIndex);
        }
    }
}
