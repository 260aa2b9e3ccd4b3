/*
 * Builds a PDF barcode schedule with one table per group under sortMode, listing each placed
 * product instance for which IsnLightEnabled or IsnLightAir is true, and can write the same
 * listing to an Excel workbook. GetColumns turns the include flags and sortMode into an ordered
 * column set with widths. AddTableHeaderRow and the row loops in CreatePage and ExportExcel all
 * walk that same order, so cell indexes stay aligned with table columns. For each instance
 * GetColumnValue produces the text for one column from the project singleton, and GetIcon renders
 * and caches a symbol picture for the Icon column. CreatePage refers by name to the styles that
 * DefineStyles registers, and AddRowForLumWithSensor decides when an instance gets an extra sensor
 * row.
 */
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;

//Added in v1.8.0.36
using IXRARIX.BaseDesigner.ScheduleDesigner;
using Microsoft.Office.Interop.Excel;
using IXRARIX.Common;

using Style = MigraDocCore.DocumentObjectModel.Style;
using Image = MigraDocCore.DocumentObjectModel.Shapes.Image;
using Color = System.Drawing.Color;

namespace IXRARIX.SubmittalGenerator
{
    /// <summary>
    /// Callers set the include flags and sortMode as public fields before rendering. GetColumns
    /// reads them on every call, so they must not change between building a table's header and its
    /// rows.
    /// </summary>
    public class BarcodeDoc : BaseRenderedPDF
    {
        public BarcodeDoc(string name, bool include) : base(name, include)
        {
            Settings = new ScheduleSettings();
            Settings.Grouping = ProductManager.SortingType.ByRoom; // Group by room
        }

        private BarcodeDoc()
        {
            Settings = new ScheduleSettings();
            Settings.Grouping = ProductManager.SortingType.ByRoom; // Group by room
        }

        private ScheduleSettings Settings;

        //Added in v1.9.0.6
        private Dictionary<int, string> IconLookup;

        #region Fields

        //Added in v1.8.0.36
        public bool useLandscape;

        /// <summary>
        /// Optional column flags default to false. Regardless of these flags, GetColumns turns Room
        /// and Zone off when sortMode is ByRoom, and turns Design off when sortMode is ByDesign.
        /// </summary>
        public bool includeDesignColumn;
        public bool includeTagColumn;
        public bool includeSwitchLegColumn;
        public bool includeLabelColumn;
        public bool includeImageColumn;
        public bool includeRoomColumn;
        public bool includeZoneColumn;

        /// <summary>
        /// When null or empty, every group is printed; otherwise CreatePage keeps only groups whose
        /// name is in this list by exact string match. ExportExcel does not read this list.
        /// </summary>
        public List<string> includedGroups;
        public bool includeIconColumn = true;
        public bool includeIDColumn = true;
        public bool includeCatalogColumn = true;
        public bool includeBridgeColumn = true;
        /// <summary>
        /// Drives the grouping passed to GetProjectQuantitiesGrouped and SortGroupNames, and also
        /// which columns GetColumns suppresses; ByBridge hides the Bridge column.
        /// </summary>
        public ProductManager.SortingType sortMode = ProductManager.SortingType.ByRoom;

        #endregion Fields

        /// <summary>
        /// One output column: its header text, its width as a MigraDoc unit string such as ".75in",
        /// and whether it is emitted. Excluded columns stay in the array, so every loop must test
        /// Included before advancing its cell index.
        /// </summary>
        private struct BomCol
        {
            public string Name;
            public string Width;
            public bool Included;

            /// <summary>
            /// Included defaults to true; the Barcode column is built this way, so it is present in
            /// every layout.
            /// </summary>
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

        public override bool isComplete()
        {
            return true;
        }

        //Modified in v1.8.0.36
        private BomCol[] GetColumns()
        {
            //w = usable width for the columns dependent on which direction the paper is set
            double w = this.useLandscape ? 10.0 : 7.5;

            //Adjust the size of the label based on if other columns are included
            var numColumns = (includeCatalogColumn ? 1 : 0) +
                (sortMode == ProductManager.SortingType.ByRoom ? 0 : (includeRoomColumn ? 1 : 0)) +
                (sortMode == ProductManager.SortingType.ByRoom ? 0 : (includeZoneColumn ? 1 : 0)) +
                (sortMode == ProductManager.SortingType.ByDesign ? 0 : (includeDesignColumn ? 1 : 0)); //Added in v1.8.5.14 //Bugfix in v1.9.14

            // Starts from the usable width minus the 1.5in Barcode column and subtracts each
            // fixed-width column that is on; what remains is shared by the variable columns
            // counted in numColumns (Catalog, Design, Room, Zone). With the defaults, portrait
            // paper and ByRoom: 7.5 - 1.5 - .75 Icon - .75 ID = 4.5, minus 1 for Bridge gives 3.5,
            // and with only Catalog counted it becomes "3.5in", so all columns add up to 7.5in.
            var labelWid = (w - 1.5) - (includeTagColumn ? 0.75 : 0) - (includeSwitchLegColumn ? 0.75 : 0) - (includeLabelColumn ? 1 : 0) - 
                (includeIconColumn ? 0.75 : 0) - (includeImageColumn ? 0.75 : 0) - (includeIDColumn ? 0.75 : 0); //Modified in v1.8.1.18

            // The 1in Bridge width is subtracted only under the same condition that makes the
            // Bridge column Included below.
            labelWid = (labelWid - ((sortMode == ProductManager.SortingType.ByBridge || !includeBridgeColumn) ? 0 : 1)); //Bugfix in v1.9.14
            // With no variable column, the leftover is not divided, and no column uses it, because
            // each column given numberColumnWidth is then excluded by the same conditions
            // numColumns counts.
            if (numColumns > 0) labelWid = labelWid / numColumns;
            // Floor of 0.7in. Portrait, ByDesign, every flag on: 7.5 - 1.5 - 4.75 - 1 = 0.25,
            // split over Catalog, Room and Zone gives about 0.083, which is raised to 0.7, so the
            // columns then add up to 9.35in.
            if (labelWid < 0.7) labelWid = 0.7;
            // The invariant culture keeps the unit string the same under any system culture, e.g.
            // "3.5in". The array below gives the left-to-right column order used by every table
            // and worksheet.
            string numberColumnWidth = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}in", labelWid);

            //Adjust the size of the other columns
            return new BomCol[]
            {
                new BomCol("Design", numberColumnWidth, sortMode != ProductManager.SortingType.ByDesign && includeDesignColumn), //Added in v1.8.5.14
                new BomCol("Label", "1in", includeLabelColumn), //Modified in v1.8.0.36
                new BomCol("Icon", ".75in", includeIconColumn), //Modified in v1.8.0.36
                new BomCol("Image", ".75in", includeImageColumn), //Modified in v1.8.0.36
                new BomCol("ID", ".75in", includeIDColumn), //Modified in v1.8.0.21
                new BomCol("Tag", ".75in", includeTagColumn),
                new BomCol("Switch",".75in", includeSwitchLegColumn),
                new BomCol("Catalog", numberColumnWidth, includeCatalogColumn), //Modified in v1.8.0.36
                new BomCol("Room", numberColumnWidth, sortMode == ProductManager.SortingType.ByRoom ? false : includeRoomColumn),
                new BomCol("Zone", numberColumnWidth, sortMode == ProductManager.SortingType.ByRoom ? false : includeZoneColumn),
                new BomCol("Bridge", "1in", sortMode == ProductManager.SortingType.ByBridge ? false : includeBridgeColumn),
                new BomCol("Barcode", "1.5in")
            };
        }

        /// <summary>
        /// True when a luminaire should get a second "[Sensor]" row. It needs connectivity with
        /// IsnLight true and IsnLightAir false, plus either NetworkSize above 1 or a coverage
        /// pattern.
        /// </summary>
        private bool AddRowForLumWithSensor(Product prodDef)
        {
            if (prodDef.Type == Product.ObjectType.Luminaire)
            {
                var connectivity = prodDef.GetProperty<ConnectivityProperties>();
                if (connectivity != null)
                {
                    if (connectivity.NetworkSize > 1)
                    {
                        if (connectivity.IsnLight)
                        {
                            if(!connectivity.IsnLightAir)
                            {
                                return true;
                            }
                        }
                    }
                    // Reached only when the first test did not return, so for an IsnLight, non-Air
                    // product this branch matters when NetworkSize is 1 or less. It sets
                    // NetworkSize to 2 on the connectivity object before answering, so the call is
                    // not read-only.
                    if (prodDef.HasCoveragePattern()) //has sensor built in
                    {
                        if (connectivity.IsnLight)
                        {
                            if (!connectivity.IsnLightAir)
                            {
                                connectivity.NetworkSize = 2;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        //Modified in v1.8.0.36
        internal override void DefineStyles(Document document)
        {
            // Every style except Date is named with styleID as a suffix and based on the style
            // called styleID. CreatePage and AddTableHeaderRow must build the same suffixed names
            // to use them.
            document.Styles.AddStyle(this.styleID, "Normal").Font.Name = FontName;

            Style style = document.Styles.AddStyle("Table" + this.styleID, this.styleID);
            style.Font.Name = FontName;
            style.Font.Size = 12;
            style.ParagraphFormat.SpaceBefore = ".05in";
            style.ParagraphFormat.SpaceAfter = ".05in";

            // Some more styles.
            var referenceStyle = document.Styles.AddStyle("Reference" + this.styleID, this.styleID);
            referenceStyle.ParagraphFormat.SpaceBefore = "0.2in";
            referenceStyle.ParagraphFormat.SpaceAfter = "0.2in";
            referenceStyle.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            Style heading1Style = document.Styles.AddStyle("Heading1" + this.styleID, this.styleID);
            heading1Style.Font.Name = FontName;
            heading1Style.Font.Size = 16;
            heading1Style.Font.Bold = true;
            heading1Style.Font.Color = Colors.Black;
            heading1Style.ParagraphFormat.SpaceAfter = 6;
            heading1Style.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style heading1RedStyle = document.Styles.AddStyle("HeadingRed" + this.styleID, this.styleID);
            heading1RedStyle.Font.Name = FontName;
            heading1RedStyle.Font.Size = 14;
            heading1RedStyle.Font.Bold = true;
            heading1RedStyle.Font.Color = Colors.Red;
            heading1RedStyle.ParagraphFormat.SpaceAfter = 6;
            heading1RedStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style heading2Style = document.Styles.AddStyle("Heading2" + this.styleID, this.styleID);
            heading2Style.Font.Size = 12;
            heading2Style.Font.Bold = true;
            heading2Style.ParagraphFormat.PageBreakBefore = false;
            heading2Style.ParagraphFormat.SpaceBefore = 6;
            heading2Style.ParagraphFormat.SpaceAfter = 6;

            // Same as Heading2 except for half an inch of space after. CreatePage gives it to the
            // last project line, so the first table starts below a gap.
            Style heading2LastStyle = document.Styles.AddStyle("Heading2Last" + this.styleID, this.styleID);
            heading2LastStyle.Font.Size = 12;
            heading2LastStyle.Font.Bold = true;
            heading2LastStyle.ParagraphFormat.PageBreakBefore = false;
            heading2LastStyle.ParagraphFormat.SpaceBefore = 6;
            heading2LastStyle.ParagraphFormat.SpaceAfter = ".5in"; //Modified in v1.8.0.36

            // Date is registered without the styleID suffix, so its name is the same for every
            // instance.
            Style styleDate = document.Styles.AddStyle("Date", this.styleID);
            styleDate.Font.Size = 8;
            styleDate.Font.Color = Colors.Black;
            styleDate.ParagraphFormat.SpaceBefore = 4;
            styleDate.ParagraphFormat.SpaceAfter = 4;
            styleDate.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        //Modified in v1.8.0.36
        internal override void CreatePage(Document document)
        {
            // A fresh icon cache is created on each page build. GetIcon reads and fills it, so
            // GetIcon must not run before this line.
            IconLookup = new Dictionary<int, string>();

            Section section = document.AddSection();
            // Cloning the default setup keeps the orientation, margin and size changes on this
            // section only.
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.Orientation = this.useLandscape ? MigraDocCore.DocumentObjectModel.Orientation.Landscape : MigraDocCore.DocumentObjectModel.Orientation.Portrait;

            section.PageSetup.TopMargin = "1in";
            section.PageSetup.BottomMargin = "0.5in"; //Modified in v1.8.0.36
            section.PageSetup.LeftMargin = "0.5in";
            section.PageSetup.RightMargin = "0.5in";

            section.PageSetup.PageWidth = "8.5in";  //This forces the page to be letter size (remove this line to revert to default size
            section.PageSetup.PageHeight = "11in";  //This forces the page to be letter size (remove this line to revert to default size

            // The logo is optional; if the file is missing, the header is left without it.
            if (File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
            {
                Image img = section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
                img.Height = "0.33in";
                img.LockAspectRatio = true;
                // Positioned from the line and the left margin with TopBottom wrap, so header
                // content is placed above or below the image, not beside it.
                img.RelativeVertical = RelativeVertical.Line;
                img.RelativeHorizontal = RelativeHorizontal.Margin;
                img.Top = ShapePosition.Top;
                img.Left = ShapePosition.Left;
                img.WrapFormat.Style = WrapStyle.TopBottom; //Added in v1.8.0.36
            }

            // The title, print date and three project lines come before any table; only the last
            // of them uses Heading2Last.
            var pb0 = section.AddParagraph();
            pb0.Style = "Heading1" + this.styleID;
            pb0.AddText(this.Name);

            //Adding Date/Time of Printing
            var pb1 = section.AddParagraph();
            pb1.Style = "Date";
            pb1.AddText(this.DateString);

            var pb2 = section.AddParagraph();
            pb2.Style = "Heading2" + this.styleID;
            pb2.AddText(string.Format("Project Name: {0}", Project.Project.Instance.Properties.Title));

            var pb3 = section.AddParagraph();
            pb3.Style = "Heading2" + this.styleID;
            pb3.AddText(string.Format("Project #: {0}", Project.Project.Instance.Properties.ProjectNumber));

            var pb4 = section.AddParagraph();
            pb4.Style = "Heading2Last" + this.styleID;
            pb4.AddText(string.Format("Location: {0}", Project.Project.Instance.Properties.FullAddress));

            MigraDocCore.DocumentObjectModel.Tables.Table table = null;
            // Instances arrive bundled per product count under each group name; the loop below
            // flattens each group's counts into one list of drawing entities.
            var productQuantities = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, this.sortMode, true, true);
            // The filtered pairs are rebuilt into a dictionary; group order is decided later by
            // SortGroupNames, not by this dictionary.
            if (includedGroups != null && includedGroups.Count > 0) productQuantities = productQuantities.Where(kvp => includedGroups.Contains(kvp.Key)).ToDictionary(kvp=> kvp.Key, kvp=> kvp.Value);
            var entDict = new Dictionary<string, List<BaseDesigner.Drawing.DrawingEntity>>();
            foreach (string groupName in productQuantities.Keys)
            {
                entDict.Add(groupName, new List<BaseDesigner.Drawing.DrawingEntity>());
                foreach (BaseDesigner.Information.ProductCount pq in productQuantities[groupName])
                {
                    entDict[groupName].AddRange(pq.DrawEnts);
                }
            }
            // Columns are fetched here and again inside AddTableHeaderRow from the same fields, so
            // the cell indexes used below line up with the table's columns.
            var columns = GetColumns();
            foreach (string group in ScheduleGenerator.SortGroupNames(entDict.Keys.ToList(), this.sortMode))
            {
                // Each group gets its own table, so column widths and heading rows are set up
                // again for every group.
                table = section.AddTable();
                table.Style = "Table" + this.styleID;
                table.Borders.Visible = true;
                table.Borders.Color = Colors.LightGray; //Modified in v1.8.0.36

                // Columns must be added before any AddRow, since MigraDoc creates a row's cells
                // from the columns already defined.
                AddTableHeaderRow(ref table, group);

                //Group here and add each product instance
                foreach (BaseDesigner.Drawing.DrawingEntity drawingEntity in SortInstances(entDict[group].ToList()))
                {
                    // Instances come from SortInstances, which keeps only products where
                    // IsnLightEnabled or IsnLightAir is true; each one kept becomes one row.
                    Row row = table.AddRow();
                    // With Exactly, the row keeps the height set after the column loop whatever
                    // its content, so that height must cover the tallest wrapped cell.
                    row.HeightRule = MigraDocCore.DocumentObjectModel.Tables.RowHeightRule.Exactly; //Modified in v1.8.0.36
                    int colIndex = 0;

                    // Every entity is cast to ProductInsert here. Its ProductID fetches the
                    // product definition shared by every column of the row.
                    var pDef = Project.Project.Instance.ProductSchedule.GetProduct(((BaseDesigner.Drawing.ProductInsert)drawingEntity.Ent).ProductID);
                    // Two lines is the minimum row height, even when every cell holds a single
                    // line.
                    double lines = 2;
                    //Loop Through Columns
                    foreach (BomCol col in columns)
                    {
                        if (col.Included)
                        {
                            if (col.Name == "Icon") //Modified in v1.8.1.18
                            {
                                // GetIcon returns the picture as a "base64:" string, which
                                // MigraDoc's AddImage accepts in place of a file path; it is drawn
                                // 0.4in square.
                                var img = row.Cells[colIndex].AddImage(GetColumnValue(col.Name, drawingEntity, pDef));
                                img.Width = "0.4in";
                                img.Height = "0.4in";
                            }
                            else if(col.Name == "Image") //Added in v1.8.10.11
                            {
                                var image = GetColumnValue(col.Name, drawingEntity, pDef);
                                // The product image is optional. A blank path or a missing file
                                // leaves the cell empty, and the empty catch swallows any load
                                // error with the same result.
                                if (!string.IsNullOrWhiteSpace(image) && File.Exists(image))
                                {
                                    try
                                    {
                                        var img = row.Cells[colIndex].AddImage(image);
                                        img.Width = "0.4in";
                                        img.Height = "0.4in";
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                // Text is pre-wrapped to fit the column, whose width is passed in
                                // hundredths of an inch: a .75in column gives 75 and a 3.5in
                                // column gives 350. The font and 12pt size match the Table style.
                                string text = GetWrappedText(GetColumnValue(col.Name, drawingEntity, pDef), table.Columns[colIndex].Width.Inch * 100, 5, 5, this.FontName, 12, System.Drawing.FontStyle.Regular);
                                row.Cells[colIndex].AddParagraph(text);
                                row.Cells[colIndex].Format.Alignment = ParagraphAlignment.Left;

                                // Lines are counted from newlines in the wrapped text; a text with
                                // two newlines counts as 3 and raises lines to 3.
                                int lineCount = text.Count(x => x == '\n') + 1;
                                if (lineCount > lines) lines = lineCount;
                            }

                            // colIndex moves only for included columns, matching the columns
                            // actually added to the table.
                            colIndex++;
                        }
                    }

                    //Calculate Height rule for this row/instance
                    row.Height = Unit.FromInch(lines * 0.2025 + 0.1);

                    //Add an extra Row for Lumens with Sensor
                    if (AddRowForLumWithSensor(pDef))
                    {
                        // The sensor row follows its instance directly and reuses the same exact
                        // height. For example, lines = 2 gives 2 × 0.2025 + 0.1 = 0.505in, and
                        // lines = 3 gives 0.7075in.
                        row = table.AddRow();
                        row.HeightRule = MigraDocCore.DocumentObjectModel.Tables.RowHeightRule.Exactly; //Modified in v1.8.0.36
                        row.Height = Unit.FromInch(lines * 0.2025 + 0.1);
                        colIndex = 0;

                        //Loop Through Columns
                        foreach (BomCol col in columns)
                        {
                            if (col.Included)
                            {
                                // Only the Catalog cell is filled, so the other cells stay empty;
                                // with Catalog excluded, the whole row is blank.
                                if (col.Name == "Catalog")
                                {
                                    row.Cells[colIndex].AddParagraph("[Sensor]");
                                }
                                colIndex++;
                            }
                        }
                    }
                }//end foreach Instance
            }//end foreach Definition

            return;
        }

        private List<BaseDesigner.Drawing.DrawingEntity> SortInstances(List<BaseDesigner.Drawing.DrawingEntity> items)
        {
            // With the ID column on, instances are ordered by display ID, ascending; otherwise
            // they are ordered by product Catalog. On either path, instances whose product has
            // neither IsnLightEnabled nor IsnLightAir are dropped, so they never reach a table or
            // worksheet.
            if(includeIDColumn)
            {
                var listOfIDs = new List<BaseDesigner.Drawing.DrawingEntity>();
                var dictOfIDs = new Dictionary<int, BaseDesigner.Drawing.DrawingEntity>();
                foreach(var ent in items)
                {
                    // On this path, entities that are not a ProductInsert are skipped.
                    var pi = ent.Ent as BaseDesigner.Drawing.ProductInsert;
                    if(pi != null)
                    {
                        var prod = Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);
                        if (prod.IsnLightEnabled() || prod.IsnLightAir())
                        {
                            var id = Project.Project.Instance.DisplayIDManager.GetID(ent.DrawingID, ent.EntityID);
                            // Keyed by display ID, so entities that share an ID keep only the
                            // later one. For example, IDs 7, 3, 7 give two entries, ordered 3 then
                            // 7.
                            dictOfIDs[id] = ent;
                        }
                    }
                }
                var listInt = dictOfIDs.Keys.ToList();
                listInt.Sort();
                foreach(var i in listInt)
                {
                    listOfIDs.Add(dictOfIDs[i]);
                }
                return listOfIDs;
            }
            else
            {
                var dict = new Dictionary<BaseDesigner.Information.Product, List<BaseDesigner.Drawing.DrawingEntity>>();
                // Groups by ProductID with a direct cast, and each product keeps its instances in
                // their incoming order.
                foreach (var g in items.GroupBy(x => ((BaseDesigner.Drawing.ProductInsert)x.Ent).ProductID))
                {
                    var pc = Project.Project.Instance.ProductSchedule.GetProduct(g.Key);
                    if(pc.IsnLightEnabled() || pc.IsnLightAir())
                    {
                        dict[pc] = g.ToList();
                    }
                }
                // Products are ordered by Catalog with the default string comparer, and their
                // instance lists are joined in that order.
                var sorted = dict.Keys.OrderBy(x => x.Catalog).ToList();

                var item1 = new List<BaseDesigner.Drawing.DrawingEntity>();
                foreach (var k in sorted)
                {
                    item1.AddRange(dict[k]);
                }
                return item1;
            }
        }

        //Modified in v1.8.0.36
        private void AddTableHeaderRow(ref MigraDocCore.DocumentObjectModel.Tables.Table table, string grouppLabel)
        {
            // Sets up the column definitions, an optional group title row and a column-name row.
            // Both rows have HeadingFormat set, so MigraDoc repeats them at the top of each page
            // the table spans.
            table.Style = "Table" + this.styleID;
            table.Borders.Visible = true;
            table.Borders.Color = Colors.LightGray;

            var columns = GetColumns();

            //Add Columns
            foreach (BomCol bc in columns)
            {
                // Only included columns are added, in GetColumns order, each with its unit-string
                // width.
                if (bc.Included) table.AddColumn(bc.Width).Format.Alignment = ParagraphAlignment.Left;
            }

            //Add group name
            if (!string.IsNullOrEmpty(grouppLabel))
            {
                // For an empty group name this block is skipped, leaving only the column-name row.
                Row gr = table.AddRow();
                gr.HeadingFormat = true;

                gr.Cells[0].Style = "Heading2" + this.styleID;
                gr.Cells[0].AddParagraph(grouppLabel);
                // MergeRight counts the extra cells, so with 5 columns it is 4 and the title spans
                // the whole table.
                gr.Cells[0].MergeRight = table.Columns.Count - 1;
                // With its left, right and top borders hidden, the title reads as a caption above
                // the grid rather than as a cell.
                gr.Cells[0].Borders.Left.Visible = false;
                gr.Cells[0].Borders.Right.Visible = false;
                gr.Cells[0].Borders.Top.Visible = false;
                gr.Borders.Right.Visible = false;
            }

            //Add Headers
            var row = table.AddRow();
            row.HeadingFormat = true;
            // Column names use the heading style; colIndex moves only for included columns, the
            // same as in the data rows.
            row.Style = "Heading2" + this.styleID;

            int colIndex = 0;
            //Loop Through Columns
            foreach (BomCol bc in columns)
            {
                if (bc.Included)
                {
                    row.Cells[colIndex].AddParagraph(bc.Name);
                    row.Cells[colIndex].Format.Alignment = ParagraphAlignment.Left;
                    colIndex++;
                }
            }
        }

        //Modified in v1.8.0.36
        private string GetColumnValue(string Column, BaseDesigner.Drawing.DrawingEntity insert, Product pc)
        {
            // Returns the text for one named column of one instance, or an empty string when data
            // is missing; any name without a case also returns an empty string. The entity is cast
            // to ProductInsert, and its bridge node is looked up on every call, whatever the
            // column.
            var pi = (BaseDesigner.Drawing.ProductInsert)insert.Ent;
            ConnectionNode connectionNode = Project.Project.Instance.Connections.FindProductBridgeNode(pi.ID, insert.DrawingID);
            switch (Column)
            {
                case "Design":
                    // Design is the name of the drawing that holds the instance.
                    var dd = Project.Project.Instance.GetDrawingData(insert.DrawingID);
                    if (dd != null) return dd.Name;
                    return "";
                case "Tag":
                    return pi.Name ?? "";
                case "Switch":
                    // Switch reads the SwitchZone attribute, if the insert has one.
                    if (pi.Attributes.ContainsKey("SwitchZone")) return pi.Attributes["SwitchZone"].Value ?? "";
                    return "";
                case "Label":
                    // Line breaks are removed from the label, so the wrapper alone decides where
                    // it breaks.
                    return StringHelper.RemoveLineBreaks(pc.Label) ?? "";
                case "Category":
                    return pc.Category ?? "";
                case "Catalog":
                    return pc.Catalog ?? ""; //Added in v1.8.0.16
                case "ID":
                    // The same display ID that SortInstances sorts by.
                    return Project.Project.Instance.DisplayIDManager.GetID(insert.DrawingID, insert.EntityID).ToString();
                case "Icon":
                    return GetIcon(pc); //Added in v1.8.1.18
                case "Image": //Added in v1.8.10.11
                    return pc.ImageFullFilePath;
                case "Room":
                    // Walks the drawing's products grouped by room and returns the label of the
                    // first room holding an entity with this EntityID; if none is found, the
                    // result is empty.
                    var loadedDD = Project.Project.Instance.GetDrawingData(insert.DrawingID);
                    if (loadedDD != null && loadedDD.EntMgr != null)
                    {
                        var d = loadedDD.EntMgr.GetProductsGroupedByRoom();
                        if (d != null)
                        {
                            foreach (var k in d.Keys)
                            {
                                foreach (var v in d[k])
                                {
                                    if (v.ID == insert.EntityID)
                                    {
                                        return k.Label;
                                    }
                                }
                            }
                        }
                    }
                    return "";
                case "Zone":
                    // Joins every zone label for the insert with ", ", e.g. "Z1, Z2"; no zones
                    // gives an empty string.
                    var z = "";
                    var zones = Project.Project.Instance.ZoneManager.GetProductZone(pi, insert.DrawingID);
                    if (zones != null)
                    {
                        foreach (var zz in zones)
                        {
                            if (z.Length > 0) z += ", ";
                            z += zz.Label;
                        }
                    }
                    return z;
                case "Bridge":
                    // A bridge connection wins: the parent product name, then the port on a second
                    // line, such as "B1\nPORT 3", which counts as two lines in CreatePage.
                    if (connectionNode != null && connectionNode.Parent != null && connectionNode.Parent.Product != null && connectionNode.Parent.Product.Name != null)
                    {
                        return $"{connectionNode.Parent.Product.Name}\nPORT {connectionNode.ChildNumber.ToString()}";
                    }
                    else if(pc.IsnLightAir()) //Added in Tweak 18 to show which radio is controlling an Air Care Device
                    {
                        // Without a bridge, an IsnLightAir product shows the radio assigned to its
                        // room. The lookup goes from drawing to room to that room's radio ID to
                        // the entity, giving "Radio <name>"; if any link is missing, the result is
                        // empty.
                        var dData = Project.Project.Instance.GetDrawingData(insert.DrawingID); //Added in v1.8.5.12 - fixed crash
                        if (dData != null && dData.EntMgr != null)
                        {
                            var room = dData.EntMgr.GetProductRoom(pi);
                            if (room != null)
                            {
                                var radio = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, insert.DrawingID);
                                if (radio != null)
                                {
                                    var inst = Project.Project.Instance.GetEntity(radio.Value);
                                    if (inst != null)
                                    {
                                        var p1 = inst as BaseDesigner.Drawing.ProductInsert;
                                        if (p1 != null)
                                        {
                                            return $"Radio {p1.Name}";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return "";
                case "Barcode":
                    // Order matters. An existing insert reads "Existing" even if it has an
                    // address. Otherwise, products that are neither IsnLightAir nor
                    // IsnLightEnabled read "Not Applicable", and the rest show their address, or
                    // an empty string when none is set.
                    if (Project.Project.Instance.PhaseManager != null && Project.Project.Instance.PhaseManager.IsInsertExisting(insert.DrawingID, insert.EntityID))  //Added in v1.8.0.1
                        return "Existing";
                    else if ((!pc.IsnLightAir()) && (!pc.IsnLightEnabled()))
                    {
                        return "Not Applicable"; //Added in v1.8.0.30
                    }
                    else
                    {
                        if (pi.HasAddress)
                        {
                            return pi.GetAddressDisplayString(true);
                        }
                        return "";
                    }
                default:
                    return "";
            }
        }

        private string GetIcon(BaseDesigner.Information.Product p) //Added in v1.8.1.18
        {
            // Builds the Icon column picture and caches it by product ID in IconLookup, which
            // CreatePage resets. A null product, or one without a 2D symbol, gets an empty string
            // and is not cached.
            if (p != null)
            {
                if (IconLookup.ContainsKey(p.ID))
                {
                    return IconLookup[p.ID];
                }

                if (p.Model2D != null && p.Model2D.Symbol != null)
                {
                    // The symbol entities are copied into a new list, so the added text and arcs
                    // do not go into the product's own symbol collection.
                    var ents = new List<BaseDesigner.Drawing.Entity>();
                    ents.AddRange(p.Model2D.Symbol);

                    //Modified in v1.8.1.18
                    var hasText = ents.Where(x => x.GetType() == typeof(BaseDesigner.Drawing.Text)).FirstOrDefault();
                    // The check matches the exact type, so subclasses of Text do not count. A
                    // symbol without one gets the product label centred on its bounds' basepoint,
                    // or on the origin when there are no bounds.
                    if (hasText == null)
                    {
                        var b = p.Model2D.GetBounds(false, null, null, false);
                        var t = new BaseDesigner.Drawing.Text(10000);
                        t.Basepoint = new BaseDesigner.Drawing.Vector3((b != null) ? b.Basepoint.X : 0, (b != null) ? b.Basepoint.Y : 0, 10);
                        t.Content = p.Label;
                        t.HorizontalAlignment = BaseDesigner.Drawing.Text.HAlign.Center;
                        t.VerticalAlignment = BaseDesigner.Drawing.Text.VAlign.Center;
                        t.Font = new System.Drawing.Font("Arial", 0.66f);
                        ents.Add(t);
                    }

                    // The cache is keyed by product alone, so the arc setting's value when a
                    // product is first drawn applies to that product for the rest of the page
                    // build.
                    if (Project.Project.Instance.settings.User.ShowWifiArcs) //Added in v1.8.1.18
                    {
                        var arcArr = Project.Project.Instance.ProductSchedule.GetWirelessArcs(p.ID, 1, 1); //Renamed in v1.8.4.12
                        if (arcArr != null) ents.AddRange(arcArr);
                    }

                    // Rendered at 128 on a white background, saved as BMP bytes and prefixed with
                    // "base64:", so the string can go straight to MigraDoc's AddImage.
                    IconLookup[p.ID] = "base64:" + Convert.ToBase64String(imageToByteArray(BaseDesigner.Drawing.ToGDIimageHelper.CreateEntityImage(ents.ToArray(), 128, Color.White)));
                    return IconLookup[p.ID];
                }
            }
            return "";
        }

        //Added in v1.9.0.6
        public static byte[] imageToByteArray(System.Drawing.Image image)
        {
            // Writes the image into memory as BMP and returns the bytes; the image itself is not
            // disposed here.
            using (var ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
        }

        //Added in v1.8.5.25 - Replaced by BomDoc
        public void ExportExcel(string fileName)
        {
            // Writes the grouped listing to a new workbook through Excel interop, which needs
            // Excel installed. Icon and Image are left out, since only text is written, and
            // includedGroups is not applied. Excel cells are 1-based, row 1 holds the headers, and
            // colNum counts worksheet rows from the data loop on.
            Microsoft.Office.Interop.Excel.Application appExcel = new Microsoft.Office.Interop.Excel.Application();
            Microsoft.Office.Interop.Excel.Workbook workBook = appExcel.Workbooks.Add();

            Microsoft.Office.Interop.Excel.Worksheet workSheet = workBook.Sheets[1];

            // Now we'll write the column names: 
            BomCol[] columns = GetColumns();

            // colNumEx counts the exported columns and becomes the last column of every bordered
            // range.
            int colNum = 1, colNumEx = 0;
            foreach (BomCol bc in columns)
            {
                if (bc.Included && bc.Name != "Icon" && bc.Name != "Image")
                {
                    workSheet.Cells[1, colNum] = bc.Name;
                    workSheet.Cells[1, colNum].Font.Bold = true;
                    workSheet.Cells[1, colNum].Interior.Color = ColorTranslator.ToOle(Color.LightGray);
                    // Widths are in Excel's character units; columns not listed here keep the
                    // default width.
                    switch (bc.Name)
                    {
                        case "Catalog":
                        case "Design":
                        case "Room":
                            workSheet.Cells[1, colNum].ColumnWidth = 25.29;
                            break;
                        case "Zone":
                        case "Barcode":
                            workSheet.Cells[1, colNum].ColumnWidth = 16.86;
                            break;
                    }

                    colNum++;
                    colNumEx++;
                }
            }

            // With no exportable column, nothing below runs, so no file is saved.
            if (colNumEx > 0)
            {
                workSheet.Rows.WrapText = true;
                var fullRange = workSheet.Range[workSheet.Cells[1, 1], workSheet.Cells[1, colNumEx]];
                fullRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                fullRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                fullRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                fullRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDouble;
                fullRange.Borders.Color = ColorTranslator.ToOle(Color.Black);

                var productQuantities = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, this.sortMode, true, true);
                var entDict = new Dictionary<string, List<BaseDesigner.Drawing.DrawingEntity>>();
                foreach (string groupName in productQuantities.Keys)
                {
                    entDict.Add(groupName, new List<BaseDesigner.Drawing.DrawingEntity>());
                    foreach (BaseDesigner.Information.ProductCount pq in productQuantities[groupName])
                    {
                        entDict[groupName].AddRange(pq.DrawEnts);
                    }
                }

                var sortedGroupNames = BaseDesigner.ScheduleDesigner.ScheduleGenerator.SortGroupNames(entDict.Keys.ToList(), this.sortMode);

                // colNum now tracks the next free row, starting just under the header row.
                colNum = 2;
                foreach (string group in sortedGroupNames)
                {
                    // A group title row is merged across all exported columns; with a single
                    // column there is nothing to merge, so only that cell's borders are set.
                    if (colNumEx > 1)
                    {
                        var fullRow = workSheet.Range[workSheet.Cells[colNum, 1], workSheet.Cells[colNum, colNumEx]];
                        fullRow.Merge();
                        fullRow.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                        fullRow.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        fullRow.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                        fullRow.Borders.Color = ColorTranslator.ToOle(Color.Black);
                    }
                    else
                    {
                        workSheet.Cells[colNum, 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                        workSheet.Cells[colNum, 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        workSheet.Cells[colNum, 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                        workSheet.Cells[colNum, 1].Borders.Color = ColorTranslator.ToOle(Color.Black);
                    }

                    workSheet.Cells[colNum, 1] = group;
                    workSheet.Cells[colNum, 1].Font.Bold = true;
                    colNum++;

                    //Group here and add each product instance
                    foreach (BaseDesigner.Drawing.DrawingEntity drawingEntity in SortInstances(entDict[group].ToList()))
                    {
                        // colNum2 walks the exported columns for this instance, skipping Icon and
                        // Image exactly as the header loop did.
                        int colNum2 = 1;
                        if (colNumEx > 1)
                        {
                            var instanceRow = workSheet.Range[workSheet.Cells[colNum, 1], workSheet.Cells[colNum, colNumEx]];
                            instanceRow.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                            instanceRow.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                            instanceRow.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                            instanceRow.Borders.Color = ColorTranslator.ToOle(Color.Black);
                        }
                        else
                        {
                            workSheet.Cells[colNum, 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                            workSheet.Cells[colNum, 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                            workSheet.Cells[colNum, 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                            workSheet.Cells[colNum, 1].Borders.Color = ColorTranslator.ToOle(Color.Black);
                        }

                        var pDef = Project.Project.Instance.ProductSchedule.GetProduct(((BaseDesigner.Drawing.ProductInsert)drawingEntity.Ent).ProductID);
                        foreach (BomCol bc in columns)
                        {
                            if (bc.Included && bc.Name != "Icon" && bc.Name != "Image")
                            {
                                string value = GetColumnValue(bc.Name, drawingEntity, pDef);
                                // A null value leaves the cell blank.
                                if (value != null)
                                    workSheet.Cells[colNum, colNum2] = value;
                                colNum2++;
                            }
                        }

                        // For the sensor case, an extra row of empty cells is written; colNum
                        // moves once for it and once more below for the next instance.
                        if (AddRowForLumWithSensor(pDef))
                        {
                            colNum++;
                            colNum2 = 1;
                            foreach (BomCol bc in columns)
                            {
                                if (bc.Included && bc.Name != "Icon" && bc.Name != "Image")
                                {
                                    workSheet.Cells[colNum, colNum2] = string.Empty;
                                    colNum2++;
                                }
                            }
                        }

                        colNum++;
                    }//end Instance
                }

                var path = fileName;
                // If the target file is locked, a free name is found by adding "_1", "_2" and so
                // on before the extension, for example "sched.xlsx" becoming "sched_1.xlsx". Dots
                // in folder names or earlier in the file name do not affect the search.
                // If the file is not locked, the old file is removed and the same name is reused.
                var file = new FileInfo(fileName);
                if (FileIO.IsFileLocked(file))
                {
                    // The new name is joined back to the original folder, so the copy lands beside
                    // the locked file.
                    path = Path.Combine(file.DirectoryName, FileIO.FindAvailableDuplicateFileName(file, "{0}_{1}{2}"));
                }
                else
                {
                    FileIO.DeleteFile(fileName);
                }

                // Saved in the Open XML workbook format whatever extension fileName has; the
                // workbook is then closed and Excel is asked to quit.
                workBook.SaveAs(path, XlFileFormat.xlOpenXMLWorkbook, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                workBook.Close(true, Missing.Value, Missing.Value);
                appExcel.Quit();
            }//end excel file exists
        }
    }
}//end namespace
