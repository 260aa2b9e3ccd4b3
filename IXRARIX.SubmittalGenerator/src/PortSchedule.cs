/*
 * Builds a PDF port schedule. After a heading block with the project name, number and address, it
 * emits one titled table per network-level device placed in each layout or symbol group design,
 * with one row for every port from 1 to the device's generic-wire port count. CreatePage collects
 * the IDs of network-level products, groups matching inserts by name within each design, sorts the
 * names with CompoundStringCompare and hands each insert to AddGroupForNetworkDevice. That method
 * finds the device's connection node, adds the header row through AddTableHeaderRow and fills one
 * row per port through AddRow. The column list from GetColumns drives both the header and the cell
 * index in every row, and the style names registered in DefineStyles must match the strings used
 * when styles are assigned.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;

namespace IXRARIX.SubmittalGenerator
{
    public class PortSchedule : BaseRenderedPDF
    {
        public PortSchedule(string name, bool include) : base(name, include)
        {
        }

        private PortSchedule()
        {
        }

        /// <summary>
        /// Has no precondition to check, so the schedule is always reported as ready to render.
        /// </summary>
        public override bool isComplete()
        {
            return true;
        }

        /// <summary>
        /// Registers a base style named styleID, derived from Normal, and then named variants
        /// derived from it. Each variant name is a prefix plus styleID, and the same strings are
        /// used later (for example "Heading2" + styleID), so the prefixes here and in CreatePage,
        /// AddGroupForNetworkDevice and AddTableHeaderRow must stay identical.
        /// </summary>
        internal override void DefineStyles(Document document)
        {
            // Get the predefined style Normal.
            Style style = document.Styles.AddStyle(styleID, StyleNames.Normal);
            // Because all styles are derived from Normal, the next line changes the 
            // font of the whole document. Or, more exactly, it changes the font of
            // all styles and paragraphs that do not redefine the font.
            style.Font.Name = FontName;

            // Heading1 to Heading9 are predefined styles with an outline level. An outline level
            // other than OutlineLevel.BodyText automatically creates the outline (or bookmarks) 
            // in PDF.
            Style mySSGStandard = document.Styles.AddStyle("Table" + styleID, styleID);
            // Table style, assigned to every port table and re-assigned in AddTableHeaderRow.
            mySSGStandard.Font.Size = 11;
            mySSGStandard.ParagraphFormat.SpaceBefore = ".05in";
            mySSGStandard.ParagraphFormat.SpaceAfter = ".05in";

            Style mySSGReference = document.Styles.AddStyle("Reference" + styleID, styleID);
            mySSGReference.ParagraphFormat.SpaceBefore = ".2in";
            mySSGReference.ParagraphFormat.SpaceAfter = ".2in";
            mySSGReference.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            Style mySSG = document.Styles.AddStyle("Heading1" + styleID, styleID);
            mySSG.Font.Size = 16;
            mySSG.Font.Bold = true;
            mySSG.Font.Color = Colors.Black;
            mySSG.ParagraphFormat.SpaceAfter = 6;
            mySSG.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style mySSGRed = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
            mySSGRed.Font.Size = 14;
            mySSGRed.Font.Bold = true;
            mySSGRed.Font.Color = Colors.Red;
            mySSGRed.ParagraphFormat.SpaceAfter = 6;
            mySSGRed.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style2 = document.Styles.AddStyle("Heading2" + styleID, styleID);
            style2.Font.Size = 12;
            style2.Font.Bold = true;
            style2.ParagraphFormat.PageBreakBefore = false;
            style2.ParagraphFormat.SpaceBefore = 6;
            style2.ParagraphFormat.SpaceAfter = 6;

            // Same as Heading2 but with half an inch after it; it is used for the Location line,
            // the last line of the heading block, to separate it from the first device table.
            Style mySSG2Last = document.Styles.AddStyle("Heading2Last" + styleID, styleID);
            mySSG2Last.Font.Size = 12;
            mySSG2Last.Font.Bold = true;
            mySSG2Last.ParagraphFormat.PageBreakBefore = false;
            mySSG2Last.ParagraphFormat.SpaceBefore = 6;
            mySSG2Last.ParagraphFormat.SpaceAfter = ".5in";

            // Date is registered without the styleID suffix, so CreatePage refers to it by the
            // bare name "Date".
            Style mySSGDate = document.Styles.AddStyle("Date", styleID);
            mySSGDate.Font.Size = 8;
            mySSGDate.Font.Color = Colors.Black;
            mySSGDate.ParagraphFormat.SpaceBefore = 4;
            mySSGDate.ParagraphFormat.SpaceAfter = 4;
            mySSGDate.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        /// <summary>
        /// Builds the whole schedule in one new section: page setup and optional logo, the heading
        /// block, then device tables in design order and, within a design, in sorted insert-name
        /// order.
        /// </summary>
        internal override void CreatePage(Document document)
        {
            Section section = document.AddSection();
            // Cloning gives the section its own page setup, so the size and margin changes below
            // stay with this section and leave the document default unchanged.
            section.PageSetup = document.DefaultPageSetup.Clone();

            section.PageSetup.Orientation = Orientation.Portrait;
            section.PageSetup.BottomMargin = ".5in";
            section.PageSetup.LeftMargin = ".5in";
            section.PageSetup.RightMargin = ".5in";
            section.PageSetup.TopMargin = "1in";
            section.PageSetup.PageWidth = "8.5in";
            section.PageSetup.PageHeight = "11in";
            // The logo is optional: it is added to the primary header only when the configured
            // path points to an existing file, otherwise the header stays empty.
            if (System.IO.File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
            {
                MigraDocCore.DocumentObjectModel.Shapes.Image logo = section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
                logo.Height = ".33in";
                logo.LockAspectRatio = true;
                logo.RelativeVertical = RelativeVertical.Line;
                logo.RelativeHorizontal = RelativeHorizontal.Margin;
                logo.Top = ShapePosition.Top;
                logo.Left = ShapePosition.Left;
                logo.WrapFormat.Style = WrapStyle.TopBottom;
            }

            Paragraph paragraph = section.AddParagraph();
            paragraph.Style = "Heading1" + styleID;
            paragraph.AddText(Name);

            Paragraph paragraph44 = section.AddParagraph();
            paragraph44.Style = "Date";
            paragraph44.AddText(DateString);

            Paragraph paragraph2 = section.AddParagraph();
            paragraph2.Style = "Heading2" + styleID;
            paragraph2.AddText($"Project Name: {Project.Project.Instance.Properties.Title}");

            Paragraph paragraph3 = section.AddParagraph();
            paragraph3.Style = "Heading2" + styleID;
            paragraph3.AddText($"Project #: {Project.Project.Instance.Properties.ProjectNumber}");

            Paragraph paragraph4 = section.AddParagraph();
            paragraph4.Style = "Heading2Last" + styleID;
            paragraph4.AddText($"Location: {Project.Project.Instance.Properties.FullAddress}");


            // Holds the product IDs of network-level products from the project schedule. The set
            // keeps the per-insert membership test below cheap and ignores repeated IDs.
            HashSet<int> networkDevices = new HashSet<int>();
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                if (prod.IsNetworkLevel())
                {
                    networkDevices.Add(prod.ID);
                }
            }

            // Grouping and sorting restart for every design, so tables appear design by design and
            // names are ordered only within one design.
            foreach (BaseDesignerData drawData in Project.Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData())
            {
                Dictionary<string, List<ProductInsert>> insertsByName = new Dictionary<string, List<ProductInsert>>();
                List<ProductInsert> inserts = drawData.EntMgr.GetAllProducts().ToList();
                foreach (ProductInsert insert in inserts)
                {
                    if (networkDevices.Contains(insert.ProductID))
                    {
                        // A null insert name is stored under the empty-string key, so all unnamed
                        // devices of a design share one group. Each group keeps its inserts in the
                        // order GetAllProducts returned them.
                        if (!insertsByName.ContainsKey(insert.Name ?? ""))
                        {
                            insertsByName.Add(insert.Name ?? "", new List<ProductInsert>());
                        }

                        insertsByName[insert.Name ?? ""].Add(insert);
                    }
                }

                // Names are ordered with CompoundStringCompare rather than default string order,
                // and inserts that share a name are emitted together as one run of tables.
                List<string> sorted = insertsByName.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList();
                foreach (string key in sorted)
                {
                    List<ProductInsert> val = insertsByName[key];
                    foreach (ProductInsert insert in val)
                    {
                        AddGroupForNetworkDevice(insert, drawData, ref section);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a port table for the specified network device.
        /// </summary>
        /// <param name="insert">The network device to display</param>
        /// <param name="drawData">The design holding the device</param>
        /// <param name="section">The document section</param>
        public void AddGroupForNetworkDevice(ProductInsert insert, BaseDesignerData drawData,
            ref Section section)
        {
            // The project's default wire type identifies which connection tree the ports are read
            // from. Without one no table can be built, so the method returns.
            Product sponsoringWireProduct = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

            if (drawData == null)
            {
                return;
            }

            if (sponsoringWireProduct == null)
            {
                return;
            }

            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            if (prod == null)
            {
                return;
            }

            ConnectivityProperties conn = prod.GetProperty<ConnectivityProperties>();
            if (conn == null)
            {
                return;
            }

            // The port count is the maximum number of generic-wire children the product allows.
            // Zero or a negative value returns before any heading is written, so such devices are
            // left out of the schedule entirely.
            int numPorts = conn.GetMaxChildrenForWire(WireConnectionRule.ConnectionWire.Generic);
            if (numPorts <= 0)
            {
                return;
            }

            // Title example: an insert named "SW1" with 3 gateway devices in design "Floor 2",
            // placed in room "IDF", gives "SW1 (3 devices) - Floor 2 - IDF". An unnamed insert
            // whose product catalog is null starts with "Unnamed Device".
            int numConnected =
                IXRARIX.BaseDesigner.Information.Connection.GetGatewayDeviceCount(insert.ID, drawData.ID);

            string title = null;
            if (string.IsNullOrWhiteSpace(insert.Name))
            {
                title = "Unnamed " + (prod.Catalog ?? "Device");
                title = $"{title} ({numConnected} devices) - {drawData.Name}";
            }
            else
            {
                title = $"{insert.Name} ({numConnected} devices) - {drawData.Name}";
            }

            Room baseRoom = drawData.EntMgr.GetProductRoom(insert);
            // The room suffix is appended only when the room exists and its label is not blank.
            if (baseRoom != null && !string.IsNullOrWhiteSpace(baseRoom.Label))
            {
                title += " - " + baseRoom.Label;
            }

            Paragraph paragraph = section.AddParagraph();
            paragraph.Style = "Heading2" + styleID;
            paragraph.AddText(title);

            Table table = section.AddTable();
            table.Style = "Table" + styleID;
            table.Borders.Visible = true;
            table.Borders.Color = Colors.LightGray;

            // Columns must exist before any data row is added, since AddRow writes into cells by
            // column index.
            AddTableHeaderRow(ref table);

            // Maps port number to child node. If two children share a ChildNumber, the later one
            // overwrites the earlier.
            Dictionary<int, ConnectionNode> nodes = new Dictionary<int, ConnectionNode>();
            ConnectionNode node = Project.Project.Instance.Connections.FindProductNode(insert.ID, drawData.ID,
                sponsoringWireProduct.ID);
            // When no node is found the map stays empty, and every port is reported as spare.
            if (node != null)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    nodes[child.ChildNumber] = child;
                }
            }

            PortSchedCol[] cols = GetColumns();
            // Ports run from 1 through numPorts. Children whose ChildNumber falls outside that
            // range never appear, and ports without a child get a null node and become SPARE rows.
            for (int i = 1; i <= numPorts; i++)
            {
                if (nodes.ContainsKey(i))
                {
                    AddRow(i, ref table, ref cols, nodes[i]);
                }
                else
                {
                    AddRow(i, ref table, ref cols, null);
                }
            }
        }

        /// <summary>
        /// Fills one row for a port by walking the columns in GetColumns order, so idx is both the
        /// cell index and the column index. The column name selects what goes into each cell.
        /// </summary>
        private void AddRow(int portNum, ref Table table, ref PortSchedCol[] cols, ConnectionNode node)
        {
            // Passed twice to GetWrappedText for every wrapped cell in the row.
            const int margin = 5;

            Row row = table.AddRow();

            BaseDesignerData drawData = null;
            if (node != null)
            {
                // The connected device may sit in a different design than the network device, so
                // its drawing is looked up from the node's DrawingID.
                drawData = Project.Project.Instance.GetDrawingData(node.DrawingID);
            }

            int idx = 0;
            foreach (PortSchedCol col in cols)
            {
                switch (col.Name)
                {
                    case "Port":
                        row.Cells[idx].AddParagraph(portNum.ToString());
                        break;
                    case "Design":
                        if (node == null)
                        {
                            row.Cells[idx].AddParagraph("");
                        }
                        else if (drawData == null)
                        {
                            row.Cells[idx].AddParagraph("");
                        }
                        else
                        {
                            // The width is passed in hundredths of an inch: the 3.25in Design
                            // column gives 325.
                            row.Cells[idx].AddParagraph(GetWrappedText(drawData.Name ?? "",
                                table.Columns[idx].Width.Inch * 100, margin, margin, FontName, 12, FontStyle.Regular,
                                true, true));
                        }

                        break;
                    case "Room or Device":
                        if (node == null)
                        {
                            // A port with no connected child is labelled SPARE.
                            row.Cells[idx].AddParagraph(GetWrappedText("SPARE", table.Columns[idx].Width.Inch * 100,
                                margin, margin, FontName, 12, FontStyle.Regular, true, true));
                        }
                        else
                        {
                            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                            if (prod == null)
                            {
                                // When the connected product is missing from the schedule,
                                // continue moves straight to the next column. This leaves the cell
                                // empty, since Room or Device is the last column.
                                continue;
                            }

                            // A port feeding another network device shows that device's own name.
                            // An end device is shown by the room it is placed in.
                            if (prod.IsNetworkLevel())
                            {
                                string name = node.Product.Name;
                                if (string.IsNullOrWhiteSpace(name))
                                {
                                    name = "Unnamed " + prod.Catalog;
                                }

                                row.Cells[idx].AddParagraph(GetWrappedText(name, table.Columns[idx].Width.Inch * 100,
                                    margin, margin, FontName, 12, FontStyle.Regular, true, true));
                            }
                            else
                            {
                                if (drawData == null || drawData.EntMgr == null)
                                {
                                    row.Cells[idx].AddParagraph("");
                                }
                                else
                                {
                                    Room room = drawData.EntMgr.GetProductRoom(node.Product);
                                    // Without a room, the device name is used instead, with the
                                    // same "Unnamed " plus catalog fallback.
                                    if (room == null)
                                    {
                                        string name = node.Product.Name;
                                        if (string.IsNullOrWhiteSpace(name))
                                        {
                                            name = "Unnamed " + prod.Catalog;
                                        }

                                        row.Cells[idx].AddParagraph(GetWrappedText(name,
                                            table.Columns[idx].Width.Inch * 100, margin, margin, FontName, 12,
                                            FontStyle.Regular, true, true));
                                    }
                                    else
                                    {
                                        string stuff = room.Label;
                                        // Only a null label falls back to "Unnamed Room"; an empty
                                        // or blank label is printed as it is.
                                        if (stuff == null)
                                        {
                                            stuff = "Unnamed Room";
                                        }

                                        row.Cells[idx].AddParagraph(GetWrappedText(stuff,
                                            table.Columns[idx].Width.Inch * 100, margin, margin, FontName, 12,
                                            FontStyle.Regular, true, true));
                                    }
                                }
                            }
                        }

                        break;
                    default:
                        break;
                }

                idx++;
            }
        }

        /// <summary>
        /// Defines the table's columns from GetColumns and adds one heading row holding the column
        /// names. It re-applies the same style and borders that AddGroupForNetworkDevice already
        /// set.
        /// </summary>
        private void AddTableHeaderRow(ref Table table)
        {
            table.Style = "Table" + styleID;
            table.Borders.Visible = true;
            table.Borders.Color = Colors.LightGray;

            PortSchedCol[] cols = GetColumns();

            foreach (PortSchedCol col in cols)
            {
                Column column = table.AddColumn(col.Width);
                column.Format.Alignment = ParagraphAlignment.Left;
            }

            Row row = table.AddRow();
            // MigraDoc repeats a heading-format row at the top of each page the table spans.
            row.HeadingFormat = true;
            row.Style = "Heading2" + styleID;
            int idx = 0;
            foreach (PortSchedCol col in cols)
            {
                row.Cells[idx].AddParagraph(col.Name);
                row.Cells[idx].Format.Alignment = ParagraphAlignment.Left;
                idx++;
            }
        }

        /// <summary>
        /// Name is both the header text and the switch key in AddRow, so renaming a column here
        /// also changes which cell logic applies. Width is a MigraDoc unit string.
        /// </summary>
        public struct PortSchedCol
        {
            public string Name;
            public string Width;

            public PortSchedCol(string name, string width)
            {
                this.Name = name;
                this.Width = width;
            }
        }

        /// <summary>
        /// The widths total 7in, inside the 7.5in left between the half-inch side margins of an
        /// 8.5in page. A new array is returned on each call, and the header and the rows stay
        /// aligned only because both read this same order.
        /// </summary>
        private PortSchedCol[] GetColumns()
        {
            return new PortSchedCol[]
            {
                new PortSchedCol("Port", ".5in"),
                new PortSchedCol("Design", "3.25in"),
                new PortSchedCol("Room or Device", "3.25in")
            };
        }
    }
}
