/*
 * Lays out a landscape PDF page that shows the project's SOO2 data as a grid, followed by a
 * two-column list of notes. DefineStyles registers styles whose names end in styleID; CreatePage
 * and DrawTable then refer to those styles by the same names. CreatePage sets up the section and
 * the title header, calls DrawTable to build the main table when a SOO2 manager exists, and then
 * adds the notes table. DrawTable first works out every column width and adds all the columns,
 * then adds two header rows, then adds the data rows. The column widths must exist before the
 * header and data rows, because the text frames and wrapped text read `Column.Width`. The
 * visibility flags are shared state: CreatePage and DrawTable both rewrite them before any columns
 * are laid out. Every row is filled by moving a `curCol` index from left to right, and
 * AddCellToRow advances that index once for each value.
 */
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.SubmittalGenerator
{
    /// <summary>
    /// Renders the SOO2 page; all of its data is read through `Project.Project.Instance` and its
    /// SOO2 manager.
    /// </summary>
    public class SOO2Doc : BaseRenderedPDF
    {
        /// <summary>
        /// Converts the group and column `minWidth` values into inches. For example, a `minWidth`
        /// of 100 gives 1.2 in.
        /// </summary>
        public const double ScaleFactor = 0.012;
        /// <summary>
        /// Base width in inches of each of the SOO, DESIGN and ROOM columns. Each one is later
        /// widened by an equal share of the leftover page width.
        /// </summary>
        public const double minNameColumnSize = 1.5;
        /// <summary>
        /// Starting width in inches of the notes column when it is shown, before it is widened to
        /// fit the longest measured note.
        /// </summary>
        public const double minNotesColumnSize = 0.3;
        /// <summary>
        /// Upper limit in inches on the notes column, so that a long note cannot take over the
        /// table width.
        /// </summary>
        public const double maxNotesColumnSize = 1.0;
        /// <summary>
        /// Fixed width in inches of the label column. It is also added as padding to each measured
        /// note width.
        /// </summary>
        public const double lblColumnSize = 0.2;

        /// <summary>
        /// Defaults to on. CreatePage and DrawTable both switch it back on whenever the room column
        /// is off, so the table always has at least one name column.
        /// </summary>
        public bool colSooTypeVisible { get; set; } = true;

        public SOO2Doc(string name, bool include) : base(name, include)
        {
        }

        private SOO2Doc() 
        { 
            // Stops the constuctor from being used with empty parameters
        }

        /// <summary>
        /// Returns null when there is no project instance. CreatePage tests this before it calls
        /// DrawTable, so DrawTable can use `Project.Project.Instance` without checking it again.
        /// </summary>
        private SOO2DataManager sooMgr
        {
            get { return Project.Project.Instance == null ? null : Project.Project.Instance.SOO2Manager; }
        }

            #region Public Methods

        /// <summary>
        /// Always reports the page as complete; no data is checked.
        /// </summary>
        public override bool isComplete()
        {
            return true;
        }

        #endregion

        public bool colRoomsVisible { get; set; }
        /// <summary>
        /// DrawTable recomputes this from the designer count and `colRoomsVisible`. Whatever a
        /// caller sets is replaced whenever the table is drawn.
        /// </summary>
        public bool colDesignVisible { get; set; }

        /// <summary>
        /// Registers a base style built on "Normal" with `FontName`, then derived styles whose
        /// names are a prefix plus `styleID`. This class looks them up with the same suffix, for
        /// example "Heading1" + styleID for the title and "Table" + styleID for both tables.
        /// </summary>
        internal override void DefineStyles(Document document)
        {
            Style style = document.Styles.AddStyle(styleID, "Normal");
            style.Font.Name = FontName;

            // The style both tables use: 11 pt text with .05in of space above and below each
            // paragraph.
            Style NormalStyle = document.Styles.AddStyle("Table" + styleID, styleID);
            NormalStyle.Font.Size = 11;
            NormalStyle.ParagraphFormat.SpaceBefore = ".05in";
            NormalStyle.ParagraphFormat.SpaceAfter = ".05in";

            Style RefStyle = document.Styles.AddStyle("Reference" + styleID, styleID);
            RefStyle.ParagraphFormat.SpaceBefore = ".2in";
            RefStyle.ParagraphFormat.SpaceAfter = ".2in";
            // A right-aligned tab stop at 16 cm in the "Reference" style.
            RefStyle.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            Style Heading1Style = document.Styles.AddStyle("Heading1" + styleID, styleID);
            Heading1Style.Font.Size = 16;
            Heading1Style.Font.Bold = true;
            Heading1Style.Font.Color = Colors.Black;
            Heading1Style.ParagraphFormat.SpaceAfter = 6;
            Heading1Style.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;

            Style Heading1RedStyle = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
            Heading1RedStyle.Font.Size = 14;
            Heading1RedStyle.Font.Bold = true;
            Heading1RedStyle.Font.Color = Colors.Red;
            Heading1RedStyle.ParagraphFormat.SpaceAfter = 6;
            Heading1RedStyle.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;

            Style Heading2Style = document.Styles.AddStyle("Heading2" + styleID, styleID);
            Heading2Style.Font.Size = 12;
            Heading2Style.Font.Bold = true;
            Heading2Style.ParagraphFormat.PageBreakBefore = false;
            Heading2Style.ParagraphFormat.SpaceBefore = 6;
            Heading2Style.ParagraphFormat.SpaceAfter = 6;

            // Matches Heading2 except for the .5in of space after.
            Style Heading2StyleLast = document.Styles.AddStyle("Heading2Last" + styleID, styleID);
            Heading2StyleLast.Font.Size = 12;
            Heading2StyleLast.Font.Bold = true;
            Heading2StyleLast.ParagraphFormat.PageBreakBefore = false;
            Heading2StyleLast.ParagraphFormat.SpaceBefore = 6;
            Heading2StyleLast.ParagraphFormat.SpaceAfter = ".5in";

            // Unlike the other styles, this one is named "Date" with no `styleID` suffix. It still
            // inherits from the base style.
            Style DateStyle = document.Styles.AddStyle("Date", styleID);
            DateStyle.Font.Size = 8;
            DateStyle.Font.Color = Colors.Black;
            DateStyle.ParagraphFormat.SpaceBefore = 4;
            DateStyle.ParagraphFormat.SpaceAfter = 4;
            DateStyle.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        /// <summary>
        /// Builds the whole page: page setup, a title in the header, the SOO table when a manager
        /// exists, and then the notes table.
        /// </summary>
        internal override void CreatePage(MigraDocCore.DocumentObjectModel.Document document)
        {
            // Keeps at least one name column on. Without it, DrawTable could give the shared width
            // to no fixed column.
            if (!colSooTypeVisible && !colRoomsVisible) {
                colSooTypeVisible = true;
            }

            MigraDocCore.DocumentObjectModel.Section section = document.AddSection();

            // Clones the default setup so that the landscape and size changes below stay in this
            // section.
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.Orientation = MigraDocCore.DocumentObjectModel.Orientation.Landscape;

            section.PageSetup.BottomMargin = ".5in";
            section.PageSetup.LeftMargin = ".5in";
            section.PageSetup.RightMargin = ".5in";
            // An 11x17 sheet turned to landscape. After the two 0.5in side margins, this leaves
            // the 16 in of width that DrawTable divides among the columns.
            section.PageSetup.PageWidth = "11in";
            section.PageSetup.PageHeight = "17in";
            section.PageSetup.TopMargin = "1in";

            MigraDocCore.DocumentObjectModel.Paragraph paragraph;

            // The title goes in the primary header, so it repeats on every page the table spans.
            paragraph = section.Headers.Primary.AddParagraph();
            paragraph.Style = "Heading1" + styleID;
            paragraph.AddText(Name);

            Table t = null;

            // The table is created here but left empty: DrawTable adds all of its columns and rows
            // through the reference.
            if (sooMgr != null) {
                t = section.AddTable();
                t.Style = "Table" + styleID;
                t.Borders.Visible = true;
                t.Borders.Color = Colors.LightGray;

                DrawTable(ref t);
            }

            // A borderless table with a 1in key column and a 15in text column (16 in in total). It
            // is added even when there is no manager or no notes; in that case it gets no rows.
            t = section.AddTable();
            t.Style = "Table" + styleID;
            t.Borders.Visible = false;
            t.AddColumn("1in").Format.Alignment = ParagraphAlignment.Left;
            t.AddColumn("15in").Format.Alignment = ParagraphAlignment.Left;

            if (sooMgr != null) {
                //See if there are any notes to add
                Dictionary<string, string> notes = sooMgr.GetAllNotes();
                // An empty first row adds a gap below the main table. The "Notes:" row is marked
                // as a heading, so it repeats if the notes break across pages.
                if (notes != null && notes.Count > 0) {
                    t.AddRow();
                    Row headingRow = t.AddRow();
                    headingRow.Cells[0].AddParagraph("Notes:");
                    headingRow.Cells[0].Format.Alignment = ParagraphAlignment.Left;
                    headingRow.HeadingFormat = true;
                    headingRow.Format.Alignment = ParagraphAlignment.Center;
                    headingRow.Format.Font.Bold = true;

                    // Keys are sorted with the default string ordering, so the notes always print
                    // in the same order whatever order the dictionary holds.
                    List<string> sortedNoteKeys = notes.Keys.ToList();
                    sortedNoteKeys.Sort();
                    
                    foreach (string noteKey in sortedNoteKeys) {
                        Row r = t.AddRow();

                        // Both cells are wrapped with `GetWrappedText` before they are added. The
                        // key uses a width argument of 100 and the note text uses 1500, the same
                        // ratio as the 1in and 15in columns.
                        string text = GetWrappedText(noteKey, 100, 10, 10, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                        r.Cells[0].AddParagraph(text);
                        r.Cells[0].Format.Alignment = ParagraphAlignment.Left;
                        
                        text = GetWrappedText(notes[noteKey], 1500, 10, 10, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                        r.Cells[1].AddParagraph(text);
                        r.Cells[1].Format.Alignment = ParagraphAlignment.Left;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the column widths across the 16 in page width and adds the columns in this
        /// order: label, SOO, design, room, each visible group's columns, notes. It then adds two
        /// header rows and one data row per configuration or per assigned room.
        /// </summary>
        private void DrawTable(ref Table table) 
        {
            // The DESIGN column appears only when rooms are shown and the project has more than
            // one layout designer.
            colDesignVisible = Project.Project.Instance.GetLayoutDesignerData().Count > 1
                && colRoomsVisible;

            // When rooms are hidden, the SOO column is forced on. The "not printing rooms" branch
            // below relies on this and always writes the label and SOO cells.
            colSooTypeVisible = colSooTypeVisible || !colRoomsVisible;

            double remaining = 16;
            double notesWidth = 0;
            if (sooMgr.columnNotesVisible) {
                notesWidth = minNotesColumnSize;
                //Find the length of the longest note in inches. Cap it at a max size so it doesn't cover the whole table
                foreach (SOO2Configuration cfg in sooMgr.GetAllConfigurations()) {
                    if (!string.IsNullOrWhiteSpace(cfg.configurationNote)) {
                        var sz = Project.Project.Instance.TextBoundsHelper.GetTextBounds(new IXRARIX.BaseDesigner.Drawing.Text(-1, cfg.configurationNote) { Font = new System.Drawing.Font("Tahoma", 11) });

                        double noteWidth = Math.Round(sz.Width / 8.51 + lblColumnSize, 2);
                        if (noteWidth > notesWidth) {
                            notesWidth = noteWidth;
                        }
                    }
                }
            }
            // Caps the notes width at 1.0 in. When notes are hidden, `notesWidth` stays 0, so all
            // 16 in remain for the other columns.
            notesWidth = Math.Min(maxNotesColumnSize, notesWidth);
            remaining = 16 - notesWidth;

            // Counts the fixed name columns that will share the leftover width. The label column
            // is counted here, although only the SOO, design and room columns receive the share
            // when the columns are added.
            double fixedColumnCount = 0;
            List<double> colSizes = new List<double>();

            //Account for any columns that are NOT the "dynanmic" columns, such as name, room, rm dataset
            if (colSooTypeVisible) {
                remaining -= minNameColumnSize;
                fixedColumnCount++;
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                    remaining -= lblColumnSize;
                    fixedColumnCount++;
                }
            }

            if (colDesignVisible) {
                remaining -= minNameColumnSize;
                fixedColumnCount++;
            }

            if (colRoomsVisible) {
                remaining -= minNameColumnSize;
                fixedColumnCount++;
            }

            #region Add columns for those groups that are visible
            List<Project.SOO2ColumnGroup> sortedVisibleGroups = new List<Project.SOO2ColumnGroup>();

            List<int> groupIDs = sooMgr.GetColumnGroupIDsInDisplayedOrder();
            List<Project.SOO2Column> sortedVisibleColumns = new List<Project.SOO2Column>();

            // Keeps the groups in displayed order and drops any group that is null or has no
            // visible columns. Empty groups would otherwise get a header cell but no columns.
            foreach (int groupID in groupIDs) {
                Project.SOO2ColumnGroup group = sooMgr.GetColumnGroup(groupID);
                if (group != null && group.visbleColumnCount > 0) {
                    sortedVisibleGroups.Add(group);
                }
            }

            foreach (Project.SOO2ColumnGroup group in sortedVisibleGroups) {
                double minSize = 0;
                double extraSize = 0;
                // A group's total width is the larger of its own `minWidth` and the sum of its
                // visible columns' minimums. When the group minimum wins, the difference is split
                // evenly as `extraSize`. For example, a group `minWidth` of 200 with visible
                // columns of 50 and 70 gives an `extraSize` of 40. The columns become 1.08 in and
                // 1.32 in, which add up to the group's 2.4 in.
                if (group.visibleColumnMinWidthSum > group.minWidth) {
                    minSize = group.visibleColumnMinWidthSum * ScaleFactor;
                }
                else {
                    minSize = group.minWidth * ScaleFactor;
                    // extraSize is kept unscaled, and the per-column width below applies
                    // ScaleFactor once, so the columns sum to minSize. Changing one of these lines
                    // without the other changes every column width.
                    extraSize = (group.minWidth - group.visibleColumnMinWidthSum) / (double)group.visbleColumnCount;
                }

                foreach (Project.SOO2Column column in group.GetAllVisibleColumns()) {
                    // `colSizes` and `sortedVisibleColumns` are filled together, so index i in one
                    // matches index i in the other when the columns are added.
                    colSizes.Add(Math.Round(((column.minWidth) + extraSize) * ScaleFactor, 2));
                    sortedVisibleColumns.Add(column);
                }
                remaining -= minSize;
            }
            #endregion

            // The leftover width is split evenly across the fixed columns, rounded to hundredths.
            // If the groups use up all 16 in, the name columns get no extra width. For example: 16
            // − 1.5 (SOO) − 1.5 (room) − 2.4 (groups) = 10.6, which gives 5.3 in each. The divisor
            // cannot be zero here, because either the SOO or the room column is always on.
            if (remaining <= 0) {
                remaining = 0;
            }
            else {
                remaining = Math.Round(remaining / fixedColumnCount, 2);
            }

            // The columns must be added in the same order that `curCol` later walks them in the
            // header and data rows.
            if (colSooTypeVisible) {
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                    table.AddColumn(Unit.FromInch(lblColumnSize));
                }
                table.AddColumn(Unit.FromInch(minNameColumnSize + remaining));
            }

            if (colDesignVisible) {
                table.AddColumn(Unit.FromInch(minNameColumnSize + remaining));
            }

            if (colRoomsVisible) {
                table.AddColumn(Unit.FromInch(minNameColumnSize + remaining));
            }

            for (int i = 0; i < sortedVisibleColumns.Count; i++) {
                table.AddColumn(Unit.FromInch(colSizes[i]));
            }

            if (sooMgr.columnNotesVisible) {
                table.AddColumn(Unit.FromInch(notesWidth));
            }

            #region Add headers
            // The first header row repeats on each page. The fixed columns and the notes column
            // merge down into the second row, which is why the second row skips their indexes.
            Row firstHeader = table.AddRow();
            firstHeader.HeadingFormat = true;
            int curCol = 0;

            if (colSooTypeVisible)
            {
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                    firstHeader.Cells[curCol].AddParagraph("");
                    firstHeader.Cells[curCol].VerticalAlignment = VerticalAlignment.Bottom;
                    firstHeader.Cells[curCol].MergeDown = 1;
                    curCol++; 
                }
                firstHeader.Cells[curCol].AddParagraph("SOO");
                firstHeader.Cells[curCol].VerticalAlignment = VerticalAlignment.Bottom;
                firstHeader.Cells[curCol].MergeDown = 1;
                curCol++;
            }

            if (colDesignVisible) {
                firstHeader.Cells[curCol].AddParagraph("DESIGN");
                firstHeader.Cells[curCol].VerticalAlignment = VerticalAlignment.Bottom;
                firstHeader.Cells[curCol].MergeDown = 1;
                curCol++;
            }

            if (colRoomsVisible) {
                firstHeader.Cells[curCol].AddParagraph("ROOM");
                firstHeader.Cells[curCol].VerticalAlignment = VerticalAlignment.Bottom;
                firstHeader.Cells[curCol].MergeDown = 1;
                curCol++;
            }

            // Each group title spans all of its visible columns through `MergeRight = count - 1`.
            // `curCol` jumps the same count, so the next group starts on its own first column.
            foreach (Project.SOO2ColumnGroup group in sortedVisibleGroups)
            {
                firstHeader.Cells[curCol].AddParagraph(group.displayText);
                firstHeader.Cells[curCol].VerticalAlignment = VerticalAlignment.Bottom;
                firstHeader.Cells[curCol].MergeRight = group.visbleColumnCount - 1;
                firstHeader.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                curCol += group.visbleColumnCount;
            }

            if (sooMgr.columnNotesVisible) {
                firstHeader.Cells[curCol].MergeDown = 1;

                var textFrame = firstHeader.Cells[curCol].AddTextFrame();
                textFrame.Orientation = TextOrientation.Downward;
                textFrame.WrapFormat.Style = WrapStyle.None;
                // The rotated "NOTES" frame takes the notes column's width, which was set above.
                // This is why all columns are added before any header cell.
                textFrame.Width = firstHeader.Cells[curCol].Column.Width;
                textFrame.Height = "2.25in";
                textFrame.MarginBottom = ".02in";
                textFrame.Left = ShapePosition.Center;
                curCol++;

                textFrame.AddParagraph("NOTES");
            }

            Row secondHeader = table.AddRow();
            secondHeader.HeadingFormat = true;
            curCol = 0;

            // Skips the cells that were merged down from the first header, so that the column
            // names line up under their groups.
            if (colSooTypeVisible) {
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                    curCol++;
                }
                curCol++;
            }
            if (colDesignVisible) {
                curCol++;
            }
            if (colRoomsVisible) {
                curCol++;
            }
            //Add the column display names and merge them with groups

            foreach (Project.SOO2Column c in sortedVisibleColumns)
            {
                // Each column name is drawn as downward-rotated text in a 1.75in-high frame, the
                // same width as its column.
                var textFrame = secondHeader.Cells[curCol].AddTextFrame();
                textFrame.Orientation = TextOrientation.Downward;
                textFrame.WrapFormat.Style = WrapStyle.None;
                textFrame.Width = secondHeader.Cells[curCol].Column.Width;
                textFrame.Height = "1.75in";
                textFrame.MarginBottom = ".02in";
                textFrame.Left = ShapePosition.Center;
                curCol++;

                textFrame.AddParagraph(c.displayText);
            }
            #endregion

            #region Add rows
            // Sorts by "label" when the label column is shown, otherwise by "displayText". The
            // result is cast to `List`, so `sortCollectionByProperty` must return a `List` for
            // this cast to succeed.
            List<Project.SOO2Configuration> sortedConfigs = null;
            if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                sortedConfigs = (List<Project.SOO2Configuration>)Common.StringHelper.sortCollectionByProperty<Project.SOO2Configuration>(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "label", false, true);
            }
            else {
                sortedConfigs = (List<Project.SOO2Configuration>)Common.StringHelper.sortCollectionByProperty<Project.SOO2Configuration>(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "displayText", false, false);
            }

            foreach (SOO2Configuration cfg in sortedConfigs) {
                //If no rooms are visible, don't print the assignments, even if they exist.  Assume for this view
                //that user just wants the complete list of SOOs for the whole section.
                if (colRoomsVisible) {

                    if (colDesignVisible) {
                        var roomsPerDesigner = sooMgr.GetAssignedRoomsAndDesigners(cfg);
                        if (roomsPerDesigner.Count > 0) {
                            // Designers are ordered by `Name` and their rooms by `Label`. Each
                            // pair of designer and room gets its own row, repeating the
                            // configuration's label and SOO text.
                            foreach (var designer in new List<BaseDesigner.Project.BaseDesignerData>(roomsPerDesigner.Keys.ToList().OrderBy(x => x.Name))) {
                                foreach(Room room in new List<Room>(roomsPerDesigner[designer].OrderBy(x=> x.Label))) { 
                                    curCol = 0;
                                    Row row = table.AddRow();
                                    string text = "";

                                    if (colSooTypeVisible) {
                                        if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                                            // The column width in inches times 100 is passed as
                                            // the wrap width. This ties the wrapping to the width
                                            // computed earlier.
                                            text = GetWrappedText(cfg.label, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                                            row.Cells[curCol].AddParagraph(text);
                                            row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                            curCol++;
                                        }

                                        text = GetWrappedText(cfg.displayText, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                                        row.Cells[curCol].AddParagraph(text);
                                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                        curCol++; 
                                    }
                                    text = GetWrappedText(designer.Name, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                                    row.Cells[curCol].AddParagraph(text);
                                    row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                    curCol++;

                                    text = GetWrappedText(room.Label, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                                    row.Cells[curCol].AddParagraph(text);
                                    row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                    curCol++;

                                    foreach (Project.SOO2Column c in sortedVisibleColumns) {
                                        // Each call fills one cell and moves `curCol` forward by
                                        // one, so after the loop `curCol` points at the notes
                                        // column when it exists.
                                        AddCellToRow(row, sooMgr.GetCellValue(cfg, c), ref curCol);
                                    }

                                    // A note is written only when the notes column exists.
                                    // Otherwise `curCol` would be past the last column.
                                    if (!string.IsNullOrWhiteSpace(cfg.configurationNote) && sooMgr.columnNotesVisible) {
                                        row.Cells[curCol].AddParagraph(cfg.configurationNote);
                                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                                    }
                                }
                            }
                        }
                    }
                    else {
                        // The same row layout as above but without the DESIGN cell, one row per
                        // assigned room ordered by `Label`.
                        foreach (Room room in new List<Room>(sooMgr.GetAssignedRooms(cfg).OrderBy(x => x.Label))) {
                            curCol = 0;
                            Row row = table.AddRow();
                            string text = "";

                            if (colSooTypeVisible) {
                                if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                                    text = GetWrappedText(cfg.label, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                                    row.Cells[curCol].AddParagraph(text);
                                    row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                    curCol++;
                                }

                                text = GetWrappedText(cfg.displayText, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                                row.Cells[curCol].AddParagraph(text);
                                row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                curCol++;
                            }

                            text = GetWrappedText(room.Label, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                            row.Cells[curCol].AddParagraph(text);
                            row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                            curCol++;

                            foreach (Project.SOO2Column c in sortedVisibleColumns) {
                                AddCellToRow(row, sooMgr.GetCellValue(cfg, c), ref curCol);
                            }

                            if (!string.IsNullOrWhiteSpace(cfg.configurationNote) && sooMgr.columnNotesVisible) {
                                row.Cells[curCol].AddParagraph(cfg.configurationNote);
                                row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                                row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                            }
                        }
                    }
                }
                else {
                    #region Not printing rooms
                    // One row per configuration. No SOO-type check is needed here, because
                    // DrawTable forces the SOO column on whenever rooms are hidden.
                    curCol = 0;
                    Row row = table.AddRow();
                    string cellText = "";

                    if (Project.Project.Instance.SOO2Manager.columnLabelVisible) {
                        cellText = GetWrappedText(cfg.label, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                        row.Cells[curCol].AddParagraph(cellText);
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        curCol++;
                    }

                    cellText = GetWrappedText(cfg.displayText, table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                    row.Cells[curCol].AddParagraph(cellText);
                    row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                    curCol++;

                    foreach (Project.SOO2Column c in sortedVisibleColumns) {
                        AddCellToRow(row, sooMgr.GetCellValue(cfg, c), ref curCol);
                    }

                    if (!string.IsNullOrWhiteSpace(cfg.configurationNote) && sooMgr.columnNotesVisible) {
                        row.Cells[curCol].AddParagraph(cfg.configurationNote);
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                    }
                    #endregion
                }
            }

            #endregion
        }

        /// <summary>
        /// Writes one value into cell `curCol` and then always advances `curCol`, even for null or
        /// blank values, so the following cells stay lined up with their columns. Type checks use
        /// exact runtime types, so a value that is not exactly `bool`, `int`, `double` or an
        /// `SOOColor` falls through to its `ToString` text.
        /// </summary>
        private void AddCellToRow(Row row, object val, ref int curCol) {
            if (val != null) {
                if (val.GetType() == typeof(bool)) {
                    // A true `bool` prints a centred "X". A false `bool` leaves the cell empty.
                    if ((bool)val) {
                        row.Cells[curCol].AddParagraph("X");
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                    }
                }
                else if (val.GetType() == typeof(int)) {
                    // A numeric zero shows as an empty cell instead of "0". Any other number is
                    // wrapped to the column width and centred.
                    if ((int)val == 0) {
                        row.Cells[curCol].AddParagraph("");
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                    }
                    else {
                        string text = GetWrappedText(val.ToString(), row.Table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                        row.Cells[curCol].AddParagraph(text);
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                    }
                }
                else if (val.GetType() == typeof(double)) {
                    if ((double)val == 0) {
                        row.Cells[curCol].AddParagraph("");
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                    }
                    else {
                        string text = GetWrappedText(val.ToString(), row.Table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                        row.Cells[curCol].AddParagraph(text);
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                    }
                }
                else if (val is SOO2DataManager.SOOColor) {
                    SOO2DataManager.SOOColor color = (SOO2DataManager.SOOColor)val;
                    if (color.IsBlank) {
                        row.Cells[curCol].AddParagraph("");
                        row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                        row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                    }
                    else {
                        // A colour that is not blank shades the whole cell with its alpha, red,
                        // green and blue values, and adds no text.
                        row.Cells[curCol].Shading.Color = new Color(color.Color.A, color.Color.R, color.Color.G, color.Color.B);
                    }
                }
                else {
                    string text = GetWrappedText(val.ToString(), row.Table.Columns[curCol].Width.Inch * 100, 5, 5, "Tahoma", 11, System.Drawing.FontStyle.Regular, true, true);
                    row.Cells[curCol].AddParagraph(text);
                    row.Cells[curCol].VerticalAlignment = VerticalAlignment.Center;
                    row.Cells[curCol].Format.Alignment = ParagraphAlignment.Center;
                }
            }
            // Runs for every value, including null, so every visible column uses up exactly one
            // cell.
            curCol++;
        }
    }
}
