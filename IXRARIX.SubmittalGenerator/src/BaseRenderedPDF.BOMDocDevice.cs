/*
 * Renders a bill-of-materials schedule for the current project into a MigraDoc document.
 * DefineStyles registers the paragraph and table styles, and CreatePage hands the project's
 * product schedule, this document's Settings and the user's sort preferences to a BOMDocGenerator.
 * The generator builds the page through callbacks that share state. InitializeGeneration creates
 * the section and loads the column list, AddGroup starts a new table, and AddRow and the Cat5 row
 * methods append rows to the current table. Rows can only be added after InitializeGeneration and
 * AddGroup have assigned section, cols and table. The header and every row take their columns from
 * GetColumns, so cell indexes always line up.
 */
using System;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using System.IO;
using MigraDocCore.DocumentObjectModel.Tables;
using IXRARIX.BaseDesigner.Information;
using System.Drawing;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.SubmittalGenerator
{
    public class BOMDoc : BaseRenderedPDF
    {
        /// <summary>
        /// Selects which product categories and groups the schedule includes. The private
        /// parameterless constructor leaves this field unassigned.
        /// </summary>
        public ScheduleSettings Settings;
        public BOMDoc(string name, bool include)
            : base(name, include)
        {
            Settings = new ScheduleSettings();
        }
        private BOMDoc() : base()
        {
        }

        /// <summary>
        /// The document counts as complete when controls, luminaires or wires are included;
        /// IncludeServices alone does not make it complete.
        /// </summary>
        public override bool isComplete()
        {
            if (Settings.IncludeControls || Settings.IncludeLuminaires || Settings.IncludeWires)
                return true;

            return false;
        }

        /// <summary>
        /// Each style name except "Date" gets the styleID suffix and is based on the styleID style,
        /// which is based on "Normal". Styles that don't set a font name, such as Heading2, inherit
        /// FontName from that base style.
        /// </summary>
        internal override void DefineStyles(Document document)
        {
            Style style = document.Styles.AddStyle(styleID, "Normal");
            style.Font.Name = FontName;

            Style tableStyle = document.Styles.AddStyle("Table" + styleID, styleID);
            tableStyle.Font.Name = FontName;
            tableStyle.Font.Size = 12;
            tableStyle.ParagraphFormat.SpaceBefore = ".05in";
            tableStyle.ParagraphFormat.SpaceAfter = ".05in";

            Style referenceStyle = document.Styles.AddStyle("Reference" + styleID, styleID);
            referenceStyle.ParagraphFormat.SpaceBefore = ".2in";
            referenceStyle.ParagraphFormat.SpaceAfter = ".2in";
            // A right-aligned tab stop 16cm from the left edge of the text area.
            referenceStyle.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            Style heading1Style = document.Styles.AddStyle("Heading1" + styleID, styleID);
            heading1Style.Font.Name = FontName;
            heading1Style.Font.Size = 16;
            heading1Style.Font.Bold = true;
            heading1Style.Font.Color = Colors.Black;
            // A bare number here is taken as points, so this is 6pt, while quoted strings such as
            // ".05in" carry their own unit.
            heading1Style.ParagraphFormat.SpaceAfter = 6;
            heading1Style.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style headingRedStyle = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
            headingRedStyle.Font.Name = FontName;
            headingRedStyle.Font.Size = 14;
            headingRedStyle.Font.Bold = true;
            headingRedStyle.Font.Color = Colors.Red;
            headingRedStyle.ParagraphFormat.SpaceAfter = 6;
            headingRedStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style heading2Style = document.Styles.AddStyle("Heading2" + styleID, styleID);
            heading2Style.Font.Size = 12;
            heading2Style.Font.Bold = true;
            heading2Style.ParagraphFormat.PageBreakBefore = false;
            heading2Style.ParagraphFormat.SpaceBefore = 6;
            heading2Style.ParagraphFormat.SpaceAfter = 6;

            // Same as Heading2 but with a quarter inch after it, so the project header block ends
            // with a larger gap before the first group.
            Style heading2LastStyle = document.Styles.AddStyle("Heading2Last" + styleID, styleID);
            heading2LastStyle.Font.Size = 12;
            heading2LastStyle.Font.Bold = true;
            heading2LastStyle.ParagraphFormat.PageBreakBefore = false;
            heading2LastStyle.ParagraphFormat.SpaceBefore = 6;
            heading2LastStyle.ParagraphFormat.SpaceAfter = ".25in";

            // Registered under the fixed name "Date" rather than with the styleID suffix.
            Style dateStyle = document.Styles.AddStyle("Date", styleID);
            dateStyle.Font.Size = 8;
            dateStyle.Font.Color = Colors.Black;
            dateStyle.ParagraphFormat.SpaceBefore = 4;
            dateStyle.ParagraphFormat.SpaceAfter = 4;
            dateStyle.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        internal override void CreatePage(Document document)
        {
            // The generator keeps this document as its owner. As a nested class it can call the
            // private column and header helpers.
            BOMDocGenerator gen = new BOMDocGenerator(this, document);

            // Sorting comes from the user settings on the project instance, not from this
            // document's Settings.
            string SortingColumn = Project.Project.Instance.settings.User.scheduleSortingColumn;
            bool SortingDirection = Project.Project.Instance.settings.User.scheduleSortingDirection;

            // The nine trailing boolean literals are fixed for this document type and are not
            // taken from Settings.
            gen.GenerateSchedule(Project.Project.Instance.ProductSchedule, Settings.IncludedGroups, Settings.IncludeControls,
                Settings.IncludeLuminaires, Settings.IncludeWires, Settings.IncludeServices, Settings.Grouping,
                SortingColumn, SortingDirection, true, false, true, true, true, false, false, false, true);
        }
        /// <summary>
        /// Describes one schedule column: its header text, a MigraDoc width string, and whether it
        /// is rendered. The two-argument constructor marks the column as included.
        /// </summary>
        public struct BomCol
        {
            public string Name;
            public string Width;
            public bool Included;
            public BomCol(string name, string width)
            {
                this.Name = name;
                this.Width = width;
                this.Included = true;
            }
            public BomCol(string name, string width, bool include)
            {
                this.Name = name;
                this.Width = width;
                this.Included = include;
            }
        }
        /// <summary>
        /// Adds one table column for each included BomCol, then a single header row. HeadingFormat
        /// makes MigraDoc repeat that row at the top of every page the table spans. The counter i
        /// advances only on included columns, so header cell i matches added column i. With Icon
        /// excluded, "Label" lands in cell 0.
        /// </summary>
        private void AddTableHeaderRow(ref Table table)
        {
            // Create the header of the table
            table.Style = "Table" + styleID;
            table.Borders.Visible = true;
            table.Borders.Color = Colors.LightGray;
            BomCol[] Cols = GetColumns();
            foreach (BomCol col in Cols)
            {
                if (col.Included)
                {
                    Column column = table.AddColumn(col.Width);
                    column.Format.Alignment = ParagraphAlignment.Left;
                }
            }
            Row row = table.AddRow();
            row.HeadingFormat = true;
            row.Style = "Heading2" + styleID;
            int i = 0;
            foreach (BomCol col in Cols)
            {
                if (col.Included)
                {
                    row.Cells[i].AddParagraph(col.Name);
                    row.Cells[i].Format.Alignment = ParagraphAlignment.Left;
                    i++;
                }
            }
        }
        /// <summary>
        /// Maps a column name to the display text for one product, and turns a null field into "".
        /// Quantity uses N0 formatting, so 1500 becomes "1,500" with the current culture's
        /// separator. When Quantity is 0 and Spares is positive, the spares count is shown instead:
        /// Quantity 0 with Spares 3 gives "3". Names with no case, including "Icon", return "".
        /// </summary>
        private string GetColumnValue(string Column, ProductCount pc)
        {
            switch (Column)
            {
                case "Label":
                    if (pc.Label != null)
                    {
                        return StringHelper.RemoveLineBreaks(pc.Label) ?? "";
                    }
                    else
                    {
                        return "";
                    }
                case "Quantity":
                    if (pc.Quantity == 0 && pc.Spares > 0)
                    {
                        return String.Format("{0:N0}", pc.Spares);
                    }
                    return String.Format("{0:N0}", pc.Quantity);
                case "Category":
                    if (pc.Category != null)
                    {
                        return pc.Category;
                    }
                    else
                    {
                        return "";
                    }
                case "Catalog":
                    if (pc.Catalog != null)
                    {
                        return pc.Catalog;
                    }
                    else
                    {
                        return "";
                    }
                case "Description":
                    if (pc.Description != null)
                    {
                        return pc.Description;
                    }
                    else
                    {
                        return "";
                    }
                case "Brand":
                    if (pc.Manufacturer != null)
                    {
                        return pc.Manufacturer;
                    }
                    else
                    {
                        return "";
                    }
                default:
                    return "";
            }
        }

        /// <summary>
        /// Used for Cat5 rows. Quantity, Catalog and Description come from the QuantityDetail entry
        /// keyed by aKey, which is the length passed by the Cat5 row methods. The other columns
        /// behave as in GetColumnValue. Catalog and Description are returned as stored, with no
        /// null-to-empty substitution.
        /// </summary>
        private string GetColumnValueDetail(string Column, ProductCount pc, double aKey)
        {
            switch (Column)
            {
                case "Label":
                    if (pc.Label != null)
                    {
                        return StringHelper.RemoveLineBreaks(pc.Label) ?? "";
                    }
                    else
                    {
                        return "";
                    }
                case "Quantity":
                    return String.Format("{0:N0}", pc.QuantityDetail[aKey].Quantity);
                case "Category":
                    if (pc.Category != null)
                    {
                        return pc.Category;
                    }
                    else
                    {
                        return "";
                    }
                case "Catalog":
                    return pc.QuantityDetail[aKey].Catalog;
                case "Description":
                    return pc.QuantityDetail[aKey].Description;

                case "Brand":
                    if (pc.Manufacturer != null)
                    {
                        return pc.Manufacturer;
                    }
                    else
                    {
                        return "";
                    }
                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds a new array on each call, and array order is the left-to-right column order. Icon
        /// is excluded, so the included widths total 1+1+2+1.5+3.5+1 = 10in. That equals the 11in
        /// page side less the two .5in side margins set in InitializeGeneration.
        /// </summary>
        private BomCol[] GetColumns()
        {
            BomCol[] cols = {
                new BomCol("Icon", ".75in", false),
                new BomCol("Label", "1in"),
                new BomCol("Quantity", "1in"),
                new BomCol("Catalog", "2in"),
                new BomCol("Category", "1.5in"),
                new BomCol("Description", "3.5in"),
                new BomCol("Brand", "1in")
            };
            return cols;
        }

        /// <summary>
        /// Receives the schedule callbacks and writes them into the owner's document. The section,
        /// table and cols fields carry state from one callback to the next.
        /// </summary>
        public class BOMDocGenerator : ScheduleGenerator
        {
            public BOMDoc owner;
            public Document document;
            public Section section;
            public Table table;

            public BomCol[] cols;

            public BOMDocGenerator(BOMDoc Owner, Document Doc)
            {
                owner = Owner;
                document = Doc;
            }

            /// <summary>
            /// Cloning the default page setup lets this section change orientation and margins
            /// without altering the document default. The section header is then built in order:
            /// optional logo, title, date, project name, project number and location.
            /// </summary>
            public override void InitializeGeneration()
            {
                section = document.AddSection();
                section.PageSetup = document.DefaultPageSetup.Clone();
                section.PageSetup.Orientation = Orientation.Landscape;
                section.PageSetup.BottomMargin = ".5in";
                section.PageSetup.LeftMargin = ".5in";
                section.PageSetup.RightMargin = ".5in";
                section.PageSetup.TopMargin = "1in";
                section.PageSetup.PageWidth = "8.5in";
                section.PageSetup.PageHeight = "11in";

                // File.Exists returns false for a null, empty or missing path, so without a logo
                // the header simply has no image.
                if (File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
                {
                    MigraDocCore.DocumentObjectModel.Shapes.Image image = this.section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
                    image.Height = ".33in";
                    image.LockAspectRatio = true;
                    image.RelativeVertical = RelativeVertical.Line;
                    image.RelativeHorizontal = RelativeHorizontal.Margin;
                    image.Top = ShapePosition.Top;
                    image.Left = ShapePosition.Left;
                    image.WrapFormat.Style = WrapStyle.TopBottom;
                }

                Paragraph paragraph = section.AddParagraph();
                paragraph.Style = "Heading1" + owner.styleID;
                paragraph.AddText(owner.Name);

                Paragraph paragraphDate = section.AddParagraph();
                paragraphDate.Style = "Date";
                paragraphDate.AddText(owner.DateString);
                
                Paragraph paragraph2 = section.AddParagraph();
                paragraph2.Style = "Heading2" + owner.styleID;
                paragraph2.AddText(String.Format("Project Name: {0}", Project.Project.Instance.Properties.Title));

                Paragraph paragraph3 = section.AddParagraph();
                paragraph3.Style = "Heading2" + owner.styleID;
                paragraph3.AddText(String.Format("Project #: {0}", Project.Project.Instance.Properties.ProjectNumber));

                Paragraph paragraph4 = section.AddParagraph();
                paragraph4.Style = "Heading2Last" + owner.styleID;
                paragraph4.AddText(String.Format("Location: {0}", Project.Project.Instance.Properties.FullAddress));

                // The same array is used by AddRow, so the row cells follow the header's column
                // order.
                cols = owner.GetColumns();
            }

            /// <summary>
            /// Makes two passes over the notes. The first pass checks that at least one note is
            /// marked Print and has non-blank text, so a "Notes" heading is never emitted alone.
            /// The second pass writes each such note as its own paragraph prefixed with " *  ".
            /// Blank or unprinted notes are skipped in both passes.
            /// </summary>
            public override void FinalizeGeneration()
            {
                if (Project.Project.Instance.ProductSchedule.Notes != null && Project.Project.Instance.ProductSchedule.Notes.Count > 0)
                {
                    bool addNotes = false;

                    foreach(IXRARIX.BaseDesigner.Project.BOMNote n in Project.Project.Instance.ProductSchedule.Notes)
                    {
                        if(n.Print && !String.IsNullOrWhiteSpace(n.Text))
                        {
                            addNotes = true;
                            break;
                        }
                    }

                    if(addNotes)
                    {
                        Paragraph paragraphNotes = section.AddParagraph();
                        paragraphNotes.Style = "Heading2" + owner.styleID;
                        paragraphNotes.AddText("Notes");

                        foreach (IXRARIX.BaseDesigner.Project.BOMNote n in Project.Project.Instance.ProductSchedule.Notes)
                        {
                            if (n.Print && !string.IsNullOrWhiteSpace(n.Text))
                            {
                                Paragraph paragraphNoteData = section.AddParagraph();
                                paragraphNoteData.Style = "Table" + owner.styleID;
                                paragraphNoteData.AddText(" *  " + n.Text);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Every group starts a new table with its own header row. When sorting by product, the
            /// "Controls" group gets no heading paragraph. Every other group name is written as a
            /// Heading2 paragraph before its table.
            /// </summary>
            public override void AddGroup(string GroupName)
            {
                if (sortType != ProductManager.SortingType.ByProduct || GroupName != "Controls")
                {
                    Paragraph paragraph = section.AddParagraph();
                    paragraph.Style = "Heading2" + owner.styleID;
                    paragraph.AddText(GroupName);

                    table = section.AddTable();
                    table.Style = "Table" + owner.styleID;
                    table.Borders.Visible = true;
                    table.Borders.Color = Colors.LightGray;

                    owner.AddTableHeaderRow(ref table);
                }
                else
                {
                    table = section.AddTable();
                    table.Style = "Table" + owner.styleID;
                    table.Borders.Visible = true;
                    table.Borders.Color = Colors.LightGray;
                    owner.AddTableHeaderRow(ref table);
                }
            }
            /// <summary>
            /// Rows whose catalog is "lan", compared case-insensitively, are dropped. The same
            /// check applies to nested sub-products because they pass back through this method.
            /// </summary>
            public override void AddRow(ProductCount pc)
            {
                if (pc.Catalog != null && pc.Catalog.ToLower() == "lan") { return; }
                Row row = table.AddRow();
                int j = 0;
                foreach (BomCol col in cols)
                {
                    if (col.Included)
                    {
                        if (col.Name == "Icon")
                        {
                            // Only reached if Icon is marked included in GetColumns; the cell then
                            // gets the product image instead of text.
                            row.Cells[j].AddImage(pc.product.ImageFile);
                        }
                        else
                        {
                            // The wrap width is the column width in hundredths of an inch, so the
                            // 2in Catalog column passes 200.
                            string text = owner.GetWrappedText(owner.GetColumnValue(col.Name, pc), table.Columns[j].Width.Inch * 100, 5, 5, owner.FontName, 12, FontStyle.Regular, true, true);
                            row.Cells[j].AddParagraph(text);
                            row.Cells[j].Format.Alignment = ParagraphAlignment.Left;
                        }
                        j++;
                    }
                }

                // Sub-products are written recursively as further rows of the same table, directly
                // beneath their parent and in list order, with one level of recursion per level of
                // nesting.
                if (pc.subProducts != null && pc.subProducts.Count > 0)
                {
                    foreach (ProductCount subPC in pc.subProducts)
                    {
                        this.AddRow(subPC);
                    }
                }
            }
            /// <summary>
            /// Writes one row for the Cat5 entry at the given length, with every included column
            /// filled as text through GetColumnValueDetail. Unlike AddRow, this method has no Icon
            /// branch, no "lan" filter and no sub-product recursion.
            /// </summary>
            public override void AddCat5FirstRow(ProductCount pc, double length)
            {
                Row row = table.AddRow();
                int j = 0;
                foreach (BomCol col in cols)
                {
                    if (col.Included)
                    {
                        string text = owner.GetWrappedText(owner.GetColumnValueDetail(col.Name, pc, length), table.Columns[j].Width.Inch * 100, 5, 5, owner.FontName, 12, FontStyle.Regular, true, true);
                        row.Cells[j].AddParagraph(text);
                        row.Cells[j].Format.Alignment = ParagraphAlignment.Left;
                        j++;
                    }
                }
            }
            /// <summary>
            /// Sub rows are rendered the same way as the first row, so nothing distinguishes them
            /// in the table.
            /// </summary>
            public override void AddCat5SubRow(ProductCount pc, double length)
            {
                AddCat5FirstRow(pc, length);
            }
        }
    }
}
