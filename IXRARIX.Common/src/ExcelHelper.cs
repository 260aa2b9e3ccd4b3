using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using OfficeOpenXml;

namespace IXRARIX.Common
{
    /// <summary>
    /// Reads the first worksheet of an .xlsx file (through EPPlus) as text cells.
    /// </summary>
    public static class ExcelHelper
    {
        /// <summary>
        /// One string column per used sheet column, named from the first row when hasHeader is
        /// set (else "Column 1", "Column 2" ...); null when the file has no worksheet.
        /// </summary>
        public static DataTable GetDataTableFromExcel(string path, bool hasHeader)
        {
            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var package = new ExcelPackage(stream))
            {
                var sheet = package.Workbook.Worksheets.FirstOrDefault();
                if (sheet == null || sheet.Dimension == null)
                    return null;

                var table = new DataTable(sheet.Name);
                int firstRow = sheet.Dimension.Start.Row, lastRow = sheet.Dimension.End.Row;
                int firstCol = sheet.Dimension.Start.Column, lastCol = sheet.Dimension.End.Column;
                for (int c = firstCol; c <= lastCol; c++)
                {
                    string name = hasHeader ? sheet.Cells[firstRow, c].Text : null;
                    if (string.IsNullOrEmpty(name) || table.Columns.Contains(name))
                        name = "Column " + (c - firstCol + 1);
                    table.Columns.Add(name, typeof(string));
                }
                for (int r = hasHeader ? firstRow + 1 : firstRow; r <= lastRow; r++)
                {
                    var row = table.NewRow();
                    for (int c = firstCol; c <= lastCol; c++)
                        row[c - firstCol] = sheet.Cells[r, c].Text;
                    table.Rows.Add(row);
                }
                return table;
            }
        }

        /// <summary>
        /// An encrypted workbook can't be read: its encryption is not reproduced (see
        /// FileObfuscationHelper), so this gives null, as for a missing table.
        /// </summary>
        public static DataTable GetDataTableFromEncryptedExcel(string path, string key, bool hasHeader)
        {
            return null;
        }

        /// <summary>
        /// One object per data row; the first row names the properties, matched without regard
        /// to case. Columns that name no writable property are ignored.
        /// </summary>
        public static List<T> GetObjectsFromExcel<T>(string path) where T : new()
        {
            var result = new List<T>();
            var table = GetDataTableFromExcel(path, true);
            if (table == null)
                return result;
            var properties = typeof(T).GetProperties().Where(p => p.CanWrite).ToList();
            foreach (DataRow row in table.Rows)
            {
                var item = new T();
                foreach (DataColumn column in table.Columns)
                {
                    var property = properties.FirstOrDefault(p => string.Equals(p.Name, column.ColumnName, StringComparison.OrdinalIgnoreCase));
                    string text = row[column] as string;
                    if (property == null || string.IsNullOrEmpty(text))
                        continue;
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(item, type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture));
                }
                result.Add(item);
            }
            return result;
        }
    }
}
