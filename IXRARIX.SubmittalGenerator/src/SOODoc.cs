/*
 * Lays out a landscape PDF table of the project's space configurations. In that table each "true"
 * value becomes an X, each "false" value is left blank, and a final Notes column marks
 * configurations that have notes. CreatePage chooses between two layouts. The plain one is built
 * by AddTableHeaderRow and CreateConfigurationRows. The rooms one, used when colRoomsVisible is
 * set, is a larger page of room assignments with optional Design, Room and SOO Type key columns.
 * In both layouts the header builder sizes the columns using MaxCharsInCol on the configuration
 * table, and the row builder then fills cells in that same column order. CreatePDFDoc renders the
 * Document returned by CreatePDF to a new file in the project submittal folder.
 */
using IXRARIX.BaseDesigner;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using IXRARIX.Project;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Orientation = MigraDocCore.DocumentObjectModel.Orientation;
using TabAlignment = MigraDocCore.DocumentObjectModel.TabAlignment;

namespace IXRARIX.SubmittalGenerator
{
    public class SOODoc : BaseRenderedPDF
    {
        /// <summary>
        /// Only read by the rooms layout; CreatePage switches it back on when both it and
        /// colRoomsVisible are false, and that change stays in the property.
        /// </summary>
        public bool colSooTypeVisible { get; set; } = true;

        public SOODoc(string name, bool include)
            : base(name, include)
        {
        }

        private SOODoc() { }

        /// <summary>
        /// Always reports the document as complete; no state is checked.
        /// </summary>
        public override bool isComplete()
        {
            return true;
        }

        /// <summary>
        /// Selects the rooms layout in CreatePage: an 11 by 17 inch page, rows from the room
        /// assignment table, and a Room key column.
        /// </summary>
        public bool colRoomsVisible { get; set; }

        /// <summary>
        /// Only used in the rooms layout. There CreatePage overwrites it from the layout designer
        /// data, so a value set beforehand does not survive that path.
        /// </summary>
        public bool colDesignVisible { get; set; }

        /// <summary>
        /// Every style except Date carries the styleID suffix, and all of them inherit from the
        /// styleID base style, which is Normal with its font set to FontName.
        /// </summary>
        internal override void DefineStyles(Document document)
        {
            document.Styles.AddStyle(styleID, "Normal").Font.Name = FontName;

            Style tableStyle = document.Styles.AddStyle("Table" + styleID, styleID);
            tableStyle.Font.Size = 11;
            tableStyle.ParagraphFormat.SpaceBefore = ".05in";
            tableStyle.ParagraphFormat.SpaceAfter = ".05in";

            Style references = document.Styles.AddStyle("Reference" + styleID, styleID);
            references.ParagraphFormat.SpaceBefore = ".2in";
            references.ParagraphFormat.SpaceAfter = ".2in";
            // A right-aligned tab stop 16 cm from the left lets text after a tab end flush at that
            // point.
            references.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            Style heading1Style = document.Styles.AddStyle("Heading1" + styleID, styleID);
            heading1Style.Font.Size = 16;
            heading1Style.Font.Bold = true;
            heading1Style.Font.Color = Colors.Black;
            heading1Style.ParagraphFormat.SpaceAfter = 6;
            heading1Style.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style heading1StyleRed = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
            heading1StyleRed.Font.Size = 14;
            heading1StyleRed.Font.Bold = true;
            heading1StyleRed.Font.Color = Colors.Red;
            heading1StyleRed.ParagraphFormat.SpaceAfter = 6;
            heading1StyleRed.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style heading2Style = document.Styles.AddStyle("Heading2" + styleID, styleID);
            heading2Style.Font.Size = 12;
            heading2Style.Font.Bold = true;
            heading2Style.ParagraphFormat.PageBreakBefore = false;
            heading2Style.ParagraphFormat.SpaceBefore = 6;
            heading2Style.ParagraphFormat.SpaceAfter = 6;

            // Identical to Heading2 except for half an inch of space after it.
            Style heading2StyleLast = document.Styles.AddStyle("Heading2Last" + styleID, styleID);
            heading2StyleLast.Font.Size = 12;
            heading2StyleLast.Font.Bold = true;
            heading2StyleLast.ParagraphFormat.PageBreakBefore = false;
            heading2StyleLast.ParagraphFormat.SpaceBefore = 6;
            heading2StyleLast.ParagraphFormat.SpaceAfter = ".5in";

            Style date = document.Styles.AddStyle("Date", styleID);
            date.Font.Size = 8;
            date.Font.Color = Colors.Black;
            date.ParagraphFormat.SpaceBefore = 4;
            date.ParagraphFormat.SpaceAfter = 4;
            date.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        internal override void CreatePage(Document document)
        {
            // When neither SOO Type nor Room is requested, the SOO Type column is turned on, so at
            // least one of the two flags is set.
            if (!colSooTypeVisible && !colRoomsVisible)
            {
                colSooTypeVisible = true;
            }

            Section pageSetup = document.AddSection();
            // Works on a copy so that the changes below leave document.DefaultPageSetup untouched.
            pageSetup.PageSetup = document.DefaultPageSetup.Clone();

            pageSetup.PageSetup.Orientation = Orientation.Landscape;
            pageSetup.PageSetup.BottomMargin = ".5in";
            pageSetup.PageSetup.LeftMargin = ".5in";
            pageSetup.PageSetup.RightMargin = ".5in";
            // The 8.5 by 11 inch size is combined with landscape orientation; the rooms layout
            // replaces it with 11 by 17.
            pageSetup.PageSetup.PageWidth = "8.5in";
            pageSetup.PageSetup.PageHeight = "11in";

            if (colRoomsVisible)
            {
                pageSetup.PageSetup.PageWidth = "11in";
                pageSetup.PageSetup.PageHeight = "17in";
            }

            pageSetup.PageSetup.TopMargin = "1in";

            // Add header
            Paragraph header = pageSetup.Headers.Primary.AddParagraph();
            // The primary header carries the document Name in the centered Heading1 style.
            header.Style = "Heading1" + styleID;
            header.AddText(Name);

            Table pageTable = pageSetup.AddTable();
            pageTable.Style = "Table" + styleID;
            pageTable.Borders.Visible = true;
            pageTable.Borders.Color = Colors.LightGray;

            if (colRoomsVisible)
            {
                // The Design column is shown only when GetLayoutDesignerData returns more than one
                // entry.
                colDesignVisible = Project.Project.Instance.GetLayoutDesignerData().Count > 1;
                // Column widths are measured on the space configuration table, whereas the rows
                // below are filled from the room assignment table.
                AddTableHeaderRowRooms(Project.Project.Instance.SOOManager.GetSpaceConfigurationColumns(), Project.Project.Instance.SOOManager.GetSpaceConfigurationsDataTable(), ref pageTable);
                CreateConfigurationRowRooms(Project.Project.Instance.SOOManager.GetRoomSOOAssignmentsDataTable(), ref pageTable);
            }
            else
            {
                AddTableHeaderRow(Project.Project.Instance.SOOManager.GetSpaceConfigurationColumns(), Project.Project.Instance.SOOManager.GetSpaceConfigurationsDataTable(), ref pageTable);
                CreateConfigurationRows(Project.Project.Instance.SOOManager.GetSpaceConfigurationsDataTable(), ref pageTable);
            }


        }

        /// <summary>
        /// Grid column 0 is left out and column 1 becomes a 1.25 inch name column. Every later
        /// column gets a width from its data or header, and a Notes column is appended. Table
        /// column k therefore matches grid column k + 1, and the data table is read with the grid's
        /// column indices.
        /// </summary>
        private void AddTableHeaderRow(DataGridViewColumn[] columns, DataTable dataTable, ref Table table)
        {
            var widths = new System.Collections.Generic.List<double>();

            for (int i = 1; i < columns.Length; i++)
            {
                // If the longest value is over 4 characters the width is 0.75 in; otherwise a
                // header over 45 characters gives 0.66, over 25 gives 0.4, and anything else 0.25.
                // Boolean columns measure 0 in MaxCharsInCol, so their width follows the header
                // length.
                if (i == 1) widths.Add(1.25);
                else if (MaxCharsInCol(i, dataTable) > 4) widths.Add(0.75);
                else if (columns[i].HeaderText.Length > 45) widths.Add(0.66);
                else if (columns[i].HeaderText.Length > 25) widths.Add(0.4);
                else widths.Add(0.25);
            }
            widths.Add(0.25); //Notes

            double fixup_width = 0;
            // Leftover space up to 10 inches is split evenly. For example, widths 1.25, 0.25,
            // 0.25, 0.25 plus Notes 0.25 sum to 2.25, so each of the 5 columns gains (10 − 2.25) /
            // 5 = 1.55 in. Totals of 10 or more are kept unchanged.
            if (widths.Count > 0 && widths.Sum() < 10)
            {
                fixup_width = (10 - widths.Sum()) / widths.Count();
            }

            foreach (double width in widths)
            {
                table.AddColumn(Unit.FromInch(width + fixup_width));
            }

            Row header = table.AddRow();
            header.HeadingFormat = true;

            // Runs one past the last grid column so that the pass with i == columns.Length writes
            // Notes into the last table column. The pass with i == 1 does nothing, which leaves
            // the name column's header cell empty.
            for (int i = 1; i < columns.Length + 1; i++)
            {
                if (i > 1)
                {
                    // Headers are rotated upward in a 1.75 inch tall frame as wide as their
                    // column.
                    TextFrame frame = header.Cells[i - 1].AddTextFrame();
                    frame.Orientation = TextOrientation.Upward;
                    frame.WrapFormat.Style = WrapStyle.None;
                    frame.Width = header.Cells[i - 1].Column.Width;
                    frame.Height = "1.75in";
                    frame.MarginBottom = ".02in";
                    frame.Left = ShapePosition.Left;
                    if (i < columns.Length)
                        frame.AddParagraph(columns[i].HeaderText ?? "");
                    else
                        frame.AddParagraph("Notes");
                }
            }
        }

        /// <summary>
        /// Adds one table row per data row, writing data column j into cell j - 1. Every value must
        /// be a string, because each one is cast to string.
        /// </summary>
        private void CreateConfigurationRows(DataTable dataTable, ref Table table)
        {
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                Row row = table.AddRow();

                DataRow dataRow = dataTable.Rows[i];

                for (int j = 1; j < dataRow.ItemArray.Length; j++)
                {
                    // "true" and "false" are matched in any case and become "X" and an empty cell;
                    // any other text is copied unchanged.
                    string value = ((string)dataRow[j]).ToLower() == "true" ? "X" : ((string)dataRow[j]).ToLower() == "false" ? "" : dataRow[j].ToString();
                    row.Cells[j - 1].AddParagraph(value);
                    if (j > 1)
                    {
                        row.Cells[j - 1].Format.Alignment = ParagraphAlignment.Center;
                    }
                }

                // The Id column holds the id as text; int.Parse throws if that text is not a whole
                // number.
                int id = int.Parse((string)dataRow["Id"]);
                string notes = string.IsNullOrEmpty(Project.Project.Instance.SOOManager.GetSpaceConfigurationNotesById(id)) ? "" : "X";

                // This index is the Notes cell when the data table has as many columns as the
                // grid. An X marks a configuration whose notes are non-empty.
                row.Cells[dataRow.ItemArray.Length - 1].AddParagraph(notes);
            }
        }

        /// <summary>
        /// Optional Design, Room and SOO Type key columns of 1.75 in each come first. One column
        /// follows for each grid column from index 2, sized by the same rule as the plain layout,
        /// and then Notes; the total is stretched to at least 16 inches.
        /// </summary>
        private void AddTableHeaderRowRooms(DataGridViewColumn[] columns, DataTable dataTable, ref Table table)
        {
            //Widths of some columns should be fixed
            var widths = new System.Collections.Generic.List<double>();

            if (colDesignVisible) widths.Add(1.75);
            if (colRoomsVisible) widths.Add(1.75);

            for (int i = 0; i < columns.Length; i++)
            {
                if (i == 0) continue; // column 0 is an Id

                if (i == 1)
                {
                    // With SOO Type hidden, grid column 1 adds no width at all.
                    if (colSooTypeVisible) widths.Add(1.75); //name
                }
                else if (MaxCharsInCol(i, dataTable) > 4) widths.Add(0.75);
                else if (columns[i].HeaderText.Length > 45) widths.Add(0.66);
                else if (columns[i].HeaderText.Length > 25) widths.Add(0.4);
                else widths.Add(0.25);
            }
            widths.Add(0.25); //Notes

            double fixup_width = 0;
            if (widths.Count > 0 && widths.Sum() < 16)
            {
                // For example, Design, Room and Name at 1.75 each, three flag columns at 0.25 and
                // Notes at 0.25 total 6.25. The 9.75 inch gap spread over 7 columns adds about
                // 1.39 in to each.
                fixup_width = (16 - widths.Sum()) / widths.Count();
            }

            foreach (double width in widths)
            {
                table.AddColumn(Unit.FromInch(width + fixup_width));
            }

            Row header = table.AddRow();
            header.HeadingFormat = true;
            // col is the next free header cell, moving past whichever key columns are shown.
            int col = 0;

            if (colDesignVisible)
            {
                header.Cells[col].AddParagraph("Design");
                header.Cells[col].VerticalAlignment = VerticalAlignment.Bottom;
                col++;
            }

            if (colRoomsVisible)
            {
                header.Cells[col].AddParagraph("Room");
                header.Cells[col].VerticalAlignment = VerticalAlignment.Bottom;
                col++;
            }

            if (colSooTypeVisible)
            {
                header.Cells[col].AddParagraph("SOO Type");
                header.Cells[col].VerticalAlignment = VerticalAlignment.Bottom;
                col++;
            }

            // Starts at grid column 2 because the key headers above cover columns 0 and 1; the
            // pass with i == columns.Length writes Notes.
            for (int i = 2; i < columns.Length + 1; i++)
            {
                TextFrame frame = header.Cells[col].AddTextFrame();
                frame.Orientation = TextOrientation.Upward;
                frame.WrapFormat.Style = WrapStyle.None;
                frame.Width = header.Cells[col].Column.Width;
                frame.Height = "1.75in";
                frame.MarginBottom = ".02in";
                frame.Left = ShapePosition.Left;
                if (i < columns.Length)
                    frame.AddParagraph(columns[i].HeaderText ?? "");
                else
                    frame.AddParagraph("Notes");

                col++;
            }
        }

        /// <summary>
        /// Hidden key columns are removed from the passed DataTable itself. A copy sorted by the
        /// shown keys then replaces the local reference.
        /// </summary>
        private void CreateConfigurationRowRooms(DataTable dataTable, ref Table table)
        {
            System.Collections.Generic.List<string> columnProperties = new System.Collections.Generic.List<string>();
            if (colDesignVisible) columnProperties.Add("Design");
            else dataTable.Columns.Remove("Design");

            if (colRoomsVisible) columnProperties.Add("Room");
            else dataTable.Columns.Remove("Room");

            if (colSooTypeVisible) columnProperties.Add("Name");
            else dataTable.Columns.Remove("Name");

            // Joins the shown keys in display order, e.g. "Design, Room, Name", so rows group by
            // design, then room, then type.
            string sortString = "";
            for (int i = 0; i < columnProperties.Count; i++)
            {
                if (i > 0) sortString += ", ";
                sortString += columnProperties[i];
            }

            dataTable.DefaultView.Sort = sortString;
            // ToTable returns a new table in the view's sorted order; only the local parameter now
            // points to it.
            dataTable = dataTable.DefaultView.ToTable();

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                Row row = table.AddRow();

                DataRow dataRow = dataTable.Rows[i];

                int shift = 0;
                // maxShifts is the number of kept Design and Room columns (0 to 2) and is the
                // source index that gets skipped; each later column moves one cell left. For
                // example, with Design hidden and Room shown, maxShifts is 1: column 0 goes to
                // cell 0, column 1 is skipped and column 2 goes to cell 1.
                int maxShifts = 2;
                if (!colDesignVisible) maxShifts--;
                if (!colRoomsVisible) maxShifts--;

                for (int j = 0; j < dataRow.ItemArray.Length; j++)
                {
                    if (j == maxShifts)
                    {
                        shift = -1;
                        continue;
                    }
                    string value = ((string)dataRow[j]).ToLower() == "true" ? "X" : ((string)dataRow[j]).ToLower() == "false" ? "" : dataRow[j].ToString();
                    row.Cells[j + shift].AddParagraph(value);
                    // Centering depends on the source index j, not on the target cell.
                    if (j > 3)
                    {
                        row.Cells[j + shift].Format.Alignment = ParagraphAlignment.Center;
                    }
                }

                // The Id column survives the reshaping, so it can still be read by name.
                int id = int.Parse((string)dataRow["Id"]);
                string notes = string.IsNullOrEmpty(Project.Project.Instance.SOOManager.GetSpaceConfigurationNotesById(id)) ? "" : "X";

                // Because one source column is skipped, ItemArray.Length - 1 is the first cell
                // after the data, which is the Notes column.
                row.Cells[dataRow.ItemArray.Length - 1].AddParagraph(notes);
            }
        }

        /// <summary>
        /// Returns the length of the longest value in column col, ignoring "true" and "false" in
        /// any case. The result is 0 for an empty table or for a column holding only booleans, and
        /// every value must be a string.
        /// </summary>
        private int MaxCharsInCol(int col, DataTable dataTable)
        {
            int count = 0;

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow dataRow = dataTable.Rows[i];

                if (((string)dataRow[col]).ToLower() == "true" || ((string)dataRow[col]).ToLower() == "false")
                    continue;

                int value = ((string)dataRow[col]).Length;

                if (value > count) count = value;
            }

            return count;
        }

        /// <summary>
        /// Returns null when CreatePDF yields nothing, the folder cannot be created, or rendering
        /// or saving throws. Otherwise it returns a PDFDoc pointing at the saved file.
        /// </summary>
        public PDFDoc CreatePDFDoc()
        {
            Document document = CreatePDF();
            if (document == null) return null;
            string file = "Old SOO Matrix Doc.pdf";

            int i = 1;
            // Uses the first free name: "Old SOO Matrix Doc.pdf", then "Old SOO Matrix Doc1.pdf",
            // "Old SOO Matrix Doc2.pdf" and so on.
            while (File.Exists(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, file)))
            {
                file = "Old SOO Matrix Doc" + i.ToString() + ".pdf"; // Can't overwrite an existing file because it might be open
                i++;
            }

            // This check runs after the name search. When the folder is missing, no file can exist
            // in it, so the first name is kept.
            if (!Directory.Exists(Project.Project.Instance.Properties.ProjectSubmittalPath))
            {
                try
                {
                    Directory.CreateDirectory(Project.Project.Instance.Properties.ProjectSubmittalPath);
                }
                catch
                {
                    return null;
                }
            }

            try
            {
                PdfDocumentRenderer render = new PdfDocumentRenderer()
                {
                    Document = document
                };
                // Layout and rendering happen here; the result is saved to the chosen path and the
                // PDF object is then closed and disposed.
                render.RenderDocument();
                render.PdfDocument.Save(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, file));
                render.PdfDocument.Close();
                render.PdfDocument.Dispose();
            }
            catch
            {
                return null;
            }

            return new PDFDoc("Old Sequence of Operations Matrix", true, Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, file), false);
        }
    }
}
