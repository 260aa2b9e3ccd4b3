/*
 * Keeps an editable grid as four maps keyed by index: columns, rows, anchor cells (column then
 * row) and row groups. It offers the operations that create, copy, move, delete, merge and group
 * rows and columns while keeping those maps in step. Structural edits renumber both the row or
 * column objects and the cells they hold, so each key matches its object's own index.
 * GetAllColumns, GetAllRows, CreateRow and CreateColumn rely on that numbering. A merged cell is
 * stored only at its top-left key and covered positions have no entry, which is how GetCell,
 * MergeCell and the delete methods tell them apart. Clipboard methods turn cell rectangles into
 * tab-separated text and read Excel XML or plain text back into cell sets that PasteFromClipboard
 * maps onto a selection, and a protobuf-net model with three callbacks stores other values as
 * type-name and text pairs and empties loaded grids whose keys are inconsistent.
 */
using IXRARIX.BaseDesigner.EntityManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using static IXRARIX.BaseDesigner.Grid.EGrid;

namespace IXRARIX.BaseDesigner.Grid
{
    /// <summary>
    /// Flexible grid used by assemblies designer to access and manipulate data.
    /// </summary>
    public class EGrid
    {
        /// <summary>
        /// Vertical text alignments.
        /// </summary>
        public enum VerticalAlignments
        {
            /// <summary>
            /// NotSet (0) marks an unset level: DetermineTrueVAlign passes over it to the column,
            /// then the grid, then Bottom. The member numbers are what protobuf-net writes for the
            /// vAlign fields mapped below, so reordering members changes how saved grids load.
            /// </summary>
            NotSet = 0,
            Bottom,
            Middle,
            Top,
            // Other names callers use for the members above.
            Center = Middle, MIDDLE = Middle,
            TOP = Top
        }

        /// <summary>
        /// Horizontal text alignments.
        /// </summary>
        public enum HorizontalAlignments
        {
            /// <summary>
            /// As with vertical alignment, NotSet (0) tells DetermineTrueHAlign to consult the
            /// column, the grid and finally Left; the numeric values are what the serialization
            /// model stores.
            /// </summary>
            NotSet = 0,
            Left,
            Center,
            Right,
            // Other names callers use for the members above.
            CENTER = Center,
            RIGHT = Right
        }
        /// <summary>
        /// Enum representing visual size modes.
        /// </summary>
        public enum sizeModes
        {
            /// <summary>
            /// Manually sets absolute size.
            /// </summary>
            Manual,
            /// <summary>
            /// Fills available size.
            /// </summary>
            Fill,
            /// <summary>
            /// Fits content size.
            /// </summary>
            Auto,
            /// <summary>
            /// Fits content size of header(usually wider than a cell).
            /// </summary>
            AutoHeader,
            // Other names callers use for the members above.
            SizeModeFixed = Manual, manual = Manual,
            SizeModeFill = Fill,
            /// <summary>
            /// AUTOSIZE_ADAPT is an alias of Fill, not Auto. Since each alias shares its value with
            /// a named member, Enum.ToString on such a value can return either name, so compare
            /// values rather than text.
            /// </summary>
            SizeModeAutoSize = Auto, AUTOSIZE_ALL = Auto, AUTOSIZE_ADAPT = Fill,
            AUTOSIZE_HEADER = AutoHeader
        }
        /// <summary>
        /// Columns keyed by colIndex. Each key must equal the column's own colIndex and keys must
        /// run 0..Count-1 without a gap; GetAllColumns, CreateColumn and CopyColumn count on that,
        /// and OnDeserialized empties the grid when it does not hold.
        /// </summary>
        private ConcurrentDictionary<uint, ColInfo> columns;
        /// <summary>
        /// Rows keyed by rowIndex under the same rule as columns: each key equals the row's
        /// rowIndex and the keys are dense from 0, which CreateRow, GetAllRows and MoveRow rely on.
        /// </summary>
        private ConcurrentDictionary<uint, RowInfo> rows;
        /// <summary>
        /// Cells in two levels: the outer key is the column index, the inner key the row index.
        /// Only a cell's top-left anchor has an entry; positions covered by a merged cell have
        /// none, so a null from GetCell inside the grid means the spot is covered. RemoveCell drops
        /// an inner map once it is empty.
        /// </summary>
        private ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>> cells;
        /// <summary>
        /// Groups keyed by their id. Id 0 is reserved for rows and cells that belong to no group,
        /// which is why GetGroup returns null for it.
        /// </summary>
        private ConcurrentDictionary<uint, GroupInfo> groups;
        /// <summary>
        /// Supplies new group ids in GroupRows. OnDeserialized replaces it with one seeded from the
        /// highest loaded group id.
        /// </summary>
        private IDManager groupIDManager;

        /// <summary>
        /// Default vertical alignment for cells.
        /// </summary>
        public VerticalAlignments defaultVAlign { get; set; } = VerticalAlignments.Bottom;

        /// <summary>
        /// Default horizontal alignment for cells.
        /// </summary>
        public HorizontalAlignments defaultHAlign { get; set; } = HorizontalAlignments.Left;

        /// <summary>
        /// Default text font for cells.
        /// </summary>
        public Font defaultFont { get; set; } = new Font("Segoe UI", 11);

        /// <summary>
        /// Default header text vertical alignment.
        /// </summary>
        public VerticalAlignments defaultHeaderVAlign { get; set; } = VerticalAlignments.Bottom;

        /// <summary>
        /// Default header text horizontal alignment.
        /// </summary>
        public HorizontalAlignments defaultHeaderHAlign { get; set; } = HorizontalAlignments.Center;

        /// <summary>
        /// Default header text font.
        /// </summary>
        public Font defaultHeaderFont { get; set; } = new Font("Segoe UI", 11);

        /// <summary>
        /// Default EGrid constructor. Sets up initial objects.
        /// </summary>
        public EGrid()
        {
            // The four maps start empty; every later operation assumes they are non-null, and
            // OnDeserialized recreates any that loading left null.
            columns = new ConcurrentDictionary<uint, ColInfo>();
            rows = new ConcurrentDictionary<uint, RowInfo>();
            cells = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>>();
            groups = new ConcurrentDictionary<uint, GroupInfo>();
            // Seed 0 for the group id source; the other constructor takes the seed from the
            // caller.
            groupIDManager = new IDManager(0);
        }

        /// <summary>
        /// An EGrid constructor allowing you to specify the initial ID manager seed. Sets up initial objects.
        /// </summary>
        /// <param name="seed">ID manager's starting seed.</param>
        public EGrid(int seed)
        {
            columns = new ConcurrentDictionary<uint, ColInfo>();
            rows = new ConcurrentDictionary<uint, RowInfo>();
            cells = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>>();
            groups = new ConcurrentDictionary<uint, GroupInfo>();
            // Same setup as the parameterless constructor, except that the group id source starts
            // from the given seed, which DeepCopy uses to pass on its own Seed value.
            groupIDManager = new IDManager(seed);
        }

        /// <summary>
        /// If the grid is read-only.
        /// </summary>
        public bool readOnly { get; set; } = false;

        /// <summary>
        /// Copies this instance(along with all of its columns, rows, cells and groups) to a new instance.
        /// </summary>
        /// <returns></returns>
        public EGrid DeepCopy()
        {
            // The copy's id source is built from this grid's Seed value rather than from 0.
            EGrid newGrid = new EGrid(groupIDManager.Seed);
            //deep copying data
            PropertyInfo[] props = GetType().GetProperties();

            // Each column, row, cell and group is duplicated through its own DeepCopy and stored
            // under the same key, so the copy's indexes and group ids match the original's.
            foreach (uint key in columns.Keys)
            {
                newGrid.columns.TryAdd(key, columns[key].DeepCopy());
            }

            foreach (uint key in rows.Keys)
            {
                newGrid.rows.TryAdd(key, rows[key].DeepCopy());
            }

            // Cells go through AddCell rather than a direct map copy, which rebuilds the nested
            // column-then-row structure from each copied cell's own colIndex and rowIndex.
            foreach (CellInfo cell in GetAllCells())
            {
                newGrid.AddCell(cell.DeepCopy());
            }

            foreach (uint key in groups.Keys)
            {
                newGrid.groups.TryAdd(key, groups[key].DeepCopy());
            }

            //deep copying everything else
            string[] excludes = new string[] { "columns", "rows", "cells", "groups", "groupIDManager" };
            // Copies every public read-write property, such as readOnly and the default alignments
            // and fonts. Values are assigned as they are, so reference types like the default Font
            // objects end up shared between the two grids.
            foreach (PropertyInfo pI in props)
            {
                if (pI.CanRead && pI.CanWrite && !excludes.Contains(pI.Name))
                {
                    pI.SetValue(newGrid, pI.GetValue(this));
                }
            }

            return newGrid;
        }

        /// <summary>
        /// Sets columns for the grid by clearing existing rows and cells and adding new columns. Doesn't support merged cells. 
        /// </summary>
        /// <param name="cols">The desired columns/</param>
        public void SetColumns(ICollection<ColInfo> cols)
        {
            // Rows, cells and groups are dropped first, even when cols is null; in that case the
            // old columns stay while all rows are gone.
            ClearRows();
            if (cols == null) { return; }
            columns = new ConcurrentDictionary<uint, ColInfo>();
            foreach (ColInfo col in cols)
            {
                // Each column is stored under its own colIndex; a later column whose colIndex is
                // already used is ignored, and null entries are skipped. The caller must supply
                // indexes 0..n-1 for GetAllColumns and CreateColumn to see a consistent set.
                if (col != null) { columns.TryAdd(col.colIndex, col); }
            }
        }

        /// <summary>
        /// Gets data from the clipboard thats supported by igs. Supports data from Excel, Google Sheets, and regular text. 
        /// </summary>
        /// <param name="copyStyles">If to read cell styles from spreadsheet data.</param>
        /// <returns></returns>
        public static HashSet<CellInfo> GetClipboardData(bool copyStyles = true)
        {
            // Returns cells positioned relative to (0,0) of the pasted block, preferring Excel XML
            // data over plain text when both are present. An empty clipboard, unreadable XML or a
            // missing Workbook, Worksheet or Table gives an empty set rather than an exception.
            HashSet<CellInfo> output = new HashSet<CellInfo>();
            DataObject data = (DataObject)Clipboard.GetDataObject();
            if (data != null)
            {
                // Excel's XML Spreadsheet format carries merges and styles that the tab-separated
                // text form of the same data would lose.
                if (data.GetDataPresent("XML Spreadsheet"))
                {
                    //Excell
                    string in_xml_string;
                    XmlDocument document;
                    try
                    {
                        // If the data is not a MemoryStream the cast yields null, the StreamReader
                        // constructor throws, and the catch below returns the empty set.
                        MemoryStream data_stream = Clipboard.GetData("XML Spreadsheet") as MemoryStream;
                        StreamReader reader = new StreamReader(data_stream);
                        //For some reason there will often be an extra character at the end of the string. 
                        //This removes it from the source string.
                        reader.BaseStream.SetLength(reader.BaseStream.Length - 1);
                        in_xml_string = reader.ReadToEnd();
                        reader.Dispose();
                        data_stream.Dispose();
                        document = new System.Xml.XmlDocument();
                        document.LoadXml(in_xml_string);
                    }
                    catch
                    {
                        // Any failure while reading or parsing the XML abandons the whole paste
                        // with no cells.
                        return output;
                    }

                    //Getting document
                    XmlNode workbook = FindFirstChild(document.ChildNodes, "Workbook");
                    if (workbook == null) { return output; }

                    //Getting styles/formats
                    Dictionary<string, CellStyleInfo> styles = new Dictionary<string, CellStyleInfo>();
                    // Style ids map to parsed alignment and font so that cells can look them up by
                    // their ss:StyleID. With copyStyles false this map stays empty, and the style
                    // branches further down never match.
                    if (copyStyles)
                    {
                        XmlNode style_root = FindFirstChild(workbook.ChildNodes, "Styles");
                        if (style_root != null)
                        {
                            // Only direct Style children of Styles are read; a Style without an
                            // ss:ID attribute adds nothing, because the loop below acts only on
                            // that attribute.
                            List<XmlNode> all_styles = FindAllChildren(style_root.ChildNodes, "Style");
                            foreach (XmlNode style in all_styles)
                            {
                                if (style.Attributes != null)
                                {
                                    foreach (XmlAttribute attribute in style.Attributes)
                                    {
                                        // Once the ss:ID attribute is found, the style is parsed,
                                        // and the break below stops scanning this style's other
                                        // attributes.
                                        if (attribute.Name == "ss:ID")
                                        {
                                            CellStyleInfo styleInfo = new CellStyleInfo();

                                            XmlNode alignment_root = FindFirstChild(style.ChildNodes, "Alignment");
                                            if (alignment_root != null)
                                            {
                                                foreach (XmlAttribute align in alignment_root.Attributes)
                                                {
                                                    // Excel's horizontal value Center maps to Center and
                                                    // Right to Right; any other value becomes Left.
                                                    if (align.Name == "ss:Horizontal")
                                                    {
                                                        switch (align.Value)
                                                        {
                                                            case "Center":
                                                                styleInfo.hAlign = HorizontalAlignments.Center;
                                                                break;
                                                            case "Right":
                                                                styleInfo.hAlign = HorizontalAlignments.Right;
                                                                break;
                                                            default:
                                                                styleInfo.hAlign = HorizontalAlignments.Left;
                                                                break;
                                                        }
                                                    }
                                                    else if (align.Name == "ss:Vertical")
                                                    {
                                                        // Excel's vertical value Center maps to Middle and
                                                        // Top to Top; anything else, Bottom included,
                                                        // becomes Bottom. A style without an Alignment child
                                                        // leaves both alignments at NotSet, so the grid's
                                                        // fallbacks apply.
                                                        switch (align.Value)
                                                        {
                                                            case "Center":
                                                                styleInfo.vAlign = VerticalAlignments.Middle;
                                                                break;
                                                            case "Top":
                                                                styleInfo.vAlign = VerticalAlignments.Top;
                                                                break;
                                                            default:
                                                                styleInfo.vAlign = VerticalAlignments.Bottom;
                                                                break;
                                                        }
                                                    }
                                                }
                                            }

                                            // Family and size default to Segoe UI at 11 when the
                                            // attributes are absent; a size that fails to parse or
                                            // is not above 0 keeps 11. A style with no Font child
                                            // leaves font null.
                                            XmlNode font_root = FindFirstChild(style.ChildNodes, "Font");
                                            if (font_root != null)
                                            {
                                                string family = "Segoe UI";
                                                float size = 11;
                                                foreach (XmlAttribute align in font_root.Attributes)
                                                {
                                                    if (align.Name == "ss:FontName")
                                                    {
                                                        family = align.Value ?? "Segoe UI";
                                                    }
                                                    else if (align.Name == "ss:Size")
                                                    {
                                                        if (float.TryParse(align.Value, out float result) && result > 0)
                                                        {
                                                            size = result;
                                                        }
                                                    }
                                                }
                                                styleInfo.font = new Font(family, size);
                                            }
                                            // If two styles share an ss:ID, the first one read is
                                            // kept.
                                            if (!styles.ContainsKey(attribute.Value))
                                            {
                                                styles.Add(attribute.Value, styleInfo);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Getting worksheet
                    XmlNode worksheet = FindFirstChild(workbook.ChildNodes, "Worksheet");
                    if (worksheet == null) { return output; }

                    //Getting table
                    XmlNode table = FindFirstChild(worksheet.ChildNodes, "Table");
                    if (table == null) { return output; }

                    //Getting rows
                    List<XmlNode> all_rows = FindAllChildren(table.ChildNodes, "Row");

                    // x and y are the target column and row in the output. y follows Row elements,
                    // and x restarts at 0 for each row, then skips any position still occupied by
                    // a vertical merge from an earlier row.
                    if (all_rows.Count > 0)
                    {
                        uint x = 0;
                        uint y = 0;

                        // Holds positions below a merged cell's first row that the merge covers.
                        // Excel leaves covered cells out of later rows, so these positions are
                        // skipped when placing the next Cell of those rows.
                        HashSet<(uint, uint)> blockedPositions = new HashSet<(uint, uint)>();

                        foreach (XmlNode row in all_rows)
                        {
                            List<XmlNode> cells = FindAllChildren(row.ChildNodes, "Cell");
                            if (cells.Count > 0)
                            {
                                x = 0;
                                foreach (XmlNode cell in cells)
                                {
                                    // Example: a cell at (0,0) with MergeDown=1 blocks (0,1), so
                                    // the first Cell of the next row is placed at x = 1.
                                    while (blockedPositions.Contains((x, y)))
                                    {
                                        x++;
                                    }
                                    // The text of the Data child becomes the value; a Cell with no
                                    // Data child gets an empty string.
                                    string displayedText = FindFirstChild(cell.ChildNodes, "Data")?.InnerText ?? "";

                                    CellInfo cellInfo = new CellInfo
                                    {
                                        colIndex = x,
                                        rowIndex = y,
                                        value = displayedText
                                    };

                                    if (cell.Attributes != null)
                                    {
                                        //Determining width and height in merged cells
                                        bool styled = false;
                                        foreach (XmlAttribute attribute in cell.Attributes)
                                        {
                                            // MergeAcross counts extra columns, so MergeAcross=2
                                            // gives width 3. A value that fails to parse leaves 0
                                            // and thus width 1; MergeDown is read the same way for
                                            // height.
                                            if (attribute.Name == "ss:MergeAcross")
                                            {
                                                uint.TryParse(attribute.Value, out uint width);
                                                cellInfo.width = width + 1;
                                            }
                                            else if (attribute.Name == "ss:MergeDown")
                                            {
                                                uint.TryParse(attribute.Value, out uint height);
                                                cellInfo.height = height + 1;
                                            }
                                            else if (attribute.Name == "ss:StyleID" && copyStyles && styles.ContainsKey(attribute.Value))
                                            {
                                                // Marks the cell as styled so that the Default style
                                                // is not applied over its own.
                                                styled = true;

                                                cellInfo.font = styles[attribute.Value].font;
                                                cellInfo.hAlign = styles[attribute.Value].hAlign;
                                                cellInfo.vAlign = styles[attribute.Value].vAlign;
                                            }
                                        }

                                        // Cells without a matching StyleID take Excel's Default
                                        // style when one was read; with copyStyles false nothing
                                        // is applied and the grid's fallbacks decide.
                                        if (!styled && copyStyles && styles.ContainsKey("Default"))
                                        {
                                            cellInfo.font = styles["Default"].font;
                                            cellInfo.hAlign = styles["Default"].hAlign;
                                            cellInfo.vAlign = styles["Default"].vAlign;
                                        }

                                        // Blocks every column of the merge on the rows below its
                                        // first one (j starts at 1). Same-row columns need no
                                        // blocking because x jumps past them once the cell is
                                        // added. Example: width 2, height 3 at (1,0) blocks (1,1),
                                        // (2,1), (1,2) and (2,2).
                                        for (uint i = 0; i < cellInfo.width; i++)
                                        {
                                            for (uint j = 1; j < cellInfo.height; j++)
                                            {
                                                if (!(i == 0 && j == 0))
                                                {
                                                    blockedPositions.Add((cellInfo.colIndex + i, cellInfo.rowIndex + j));
                                                }
                                            }
                                        }
                                    }
                                    output.Add(cellInfo);
                                    // Skipping the full width places the next Cell after the
                                    // columns this one covers; for width 3 at x = 0 the next Cell
                                    // lands at x = 3.
                                    x = x + cellInfo.width;
                                }
                            }
                            // Every Row element advances y, including rows without any Cell elements.
                            y++;
                        }
                    }
                }
                else if (data.GetDataPresent(System.Windows.DataFormats.Text))
                {
                    //regular text or tsv
                    string text = data.GetData(System.Windows.DataFormats.Text) as string;
                    // Text data that is not a string is treated as empty text, which produces one
                    // cell with an empty value.
                    if (text == null) { text = ""; }
                    // Any tab or newline means spreadsheet-style text; otherwise the whole string
                    // is a single value.
                    if (text.Contains('\t') || text.Contains('\n'))
                    {
                        //tsv
                        uint rowIndex = 0;
                        uint colIndex = 0;

                        // Carriage returns are stripped so CRLF and LF endings split alike.
                        // Example: a, tab, b, CR, LF, c gives a at (0,0), b at (1,0) and c at
                        // (0,1). A trailing newline yields one more row holding a single empty
                        // cell, and rows may hold different numbers of cells.
                        foreach (string row in System.Text.RegularExpressions.Regex.Replace(text, @"(\r)", "").Split('\n'))
                        {
                            string[] entries = row.Split('\t');
                            colIndex = 0;
                            foreach (string entry in entries)
                            {
                                CellInfo newCell = new CellInfo();
                                newCell.colIndex = colIndex;
                                newCell.rowIndex = rowIndex;
                                newCell.value = entry;
                                output.Add(newCell);
                                colIndex++;
                            }
                            rowIndex++;
                        }
                    }
                    else
                    {
                        //non-tsv text
                        CellInfo newCell = new CellInfo();
                        // Plain text with no separators becomes one cell at (0,0) holding the
                        // whole string.
                        newCell.colIndex = 0;
                        newCell.rowIndex = 0;
                        newCell.value = text;
                        output.Add(newCell);
                    }
                }
            }
            return output;
        }
        /// <summary>
        /// Gets the first node within a node list with the given node name. Note: Case sensitive.
        /// </summary>
        /// <param name="children">Collection of nodes.</param>
        /// <param name="childName">Desired node name.</param>
        /// <returns></returns>
        private static XmlNode FindFirstChild(XmlNodeList children, string childName)
        {
            // Matches XmlNode.Name, the qualified name, with an exact comparison, so an element
            // written as ss:Row would not match Row. Returns the first match in document order, or
            // null.
            foreach (object obj in children)
            {
                if (obj is XmlNode node && node.Name == childName)
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// Gets all nodes within a node list with the given node name. Note: Case sensitive.
        /// </summary>
        /// <param name="children">Collection of nodes.</param>
        /// <param name="childName">Desired node name.</param>
        /// <returns></returns>
        private static List<XmlNode> FindAllChildren(XmlNodeList children, string childName)
        {
            // Same name rule as FindFirstChild; returns every match in document order, or an empty
            // list, never null, so callers can test Count.
            List<XmlNode> foundNodes = new List<XmlNode>();
            foreach (object obj in children)
            {
                if (obj is XmlNode node && node.Name == childName)
                {
                    foundNodes.Add(node);
                }
            }
            return foundNodes;
        }
        /// <summary>
        /// Converts a value to a specified type. Supports converting "1" and "0" to booleans.
        /// </summary>
        /// <param name="val">Input value.</param>
        /// <param name="type">Desired type.</param>
        /// <param name="converted">Converted value.</param>
        /// <returns></returns>
        public static bool ConvertToType(object val, Type type, out object converted)
        {
            // Null input always fails with converted set to null, even when the target type could
            // hold null.
            if (val == null)
            {
                converted = null;
                return false;
            }
            // An exact type match returns the value itself; values of a subclass of type do not
            // take this path and go through Convert.ChangeType.
            if (val.GetType() == type)
            {
                converted = val;
                return true;
            }
            // For bool targets, the strings 1, 0, true and false are accepted in any letter case
            // once lower-cased and passed through TrimWhitespace; other strings fall through to
            // Convert.ChangeType.
            if (val is string s && type == typeof(bool))
            {
                string lower = s.ToLowerInvariant();
                lower = IXRARIX.Common.StringHelper.TrimWhitespace(lower);
                if (lower == "1" || lower == "true")
                {
                    converted = true;
                    return true;
                }
                else if (lower == "0" || lower == "false")
                {
                    converted = false;
                    return true;
                }
            }
            // Convert.ChangeType throws on a null type, a value that is not IConvertible, bad
            // format or overflow; each failure is caught and reported as false. Example: "12" to
            // int gives 12, while "abc" to int returns false.
            try
            {
                object ret = Convert.ChangeType(val, type);
                if (ret != null)
                {
                    converted = ret;
                    return true;
                }
            }
            catch
            {
                //do nothing
            }
            converted = null;
            return false;
        }
        /// <summary>
        /// Returns the bounds of a collection of cells. Only returns selected values if the bounds are a perfect rectangle(thus the name).
        /// </summary>
        /// <param name="cells"></param>
        /// <returns></returns>
        public static SelectedCellsInfo GatherSelectedCellsInfo(ICollection<CellInfo> cells)
        {
            // Bounds come from the anchors' smallest and largest colIndex and rowIndex;
            // isRectangle is set only when every position in those bounds is covered by some
            // cell's span. X, Y, width and height are filled even when the shape is not a
            // rectangle, and null or empty input returns the defaults.
            SelectedCellsInfo info = new SelectedCellsInfo();
            if (cells == null) { return info; }
            if (cells.Count() < 1) { return info; }
            // A single cell is always a rectangle and reports its own merged size; multipleGroups
            // stays false.
            if (cells.Count() == 1)
            {
                info.isRectangle = true;
                CellInfo singleCell = cells.First();
                info.X = singleCell.colIndex;
                info.Y = singleCell.rowIndex;
                info.width = singleCell.width;
                info.height = singleCell.height;
                return info;
            }

            // Maps each column to the set of rows covered by any cell, merged spans included, for
            // the completeness check at the end.
            Dictionary<uint, HashSet<uint>> positions = new Dictionary<uint, HashSet<uint>>();
            uint maxX = 0;
            uint maxY = 0;
            // Minimums start at uint.MaxValue so the first cell lowers them; maximums start at 0.
            info.X = uint.MaxValue;
            info.Y = uint.MaxValue;

            bool hasFirstGroup = false;
            uint firstGroupID = 0;

            foreach (CellInfo cell in cells)
            {
                // The first cell's groupID is the reference; any cell with a different id,
                // including 0 against a real group, sets multipleGroups.
                if (!hasFirstGroup) { firstGroupID = cell.groupID; hasFirstGroup = true; }
                else
                {
                    if (firstGroupID != cell.groupID)
                    {
                        info.multipleGroups = true;
                    }
                }

                if (cell.colIndex < info.X) { info.X = cell.colIndex; }
                if (cell.rowIndex < info.Y) { info.Y = cell.rowIndex; }
                if (cell.colIndex > maxX) { maxX = cell.colIndex; }
                if (cell.rowIndex > maxY) { maxY = cell.rowIndex; }

                // Marks every position a cell covers, so a 2-wide merged anchor at (0,0) also
                // fills (1,0) and passes the gap check below.
                for (uint c = cell.colIndex; c < cell.colIndex + cell.width; c++)
                {
                    if (!positions.ContainsKey(c))
                    {
                        positions.Add(c, new HashSet<uint>());
                    }

                    for (uint r = cell.rowIndex; r < cell.rowIndex + cell.height; r++)
                    {
                        positions[c].Add(r);
                    }
                }
            }

            // Example: anchors at (0,0), (1,0), (0,1) and (1,1) give X=0, Y=0, width 2, height 2.
            // Width and height use anchor positions only, so a merged span beyond the last anchor
            // does not widen them.
            info.width = (maxX - info.X) + 1;
            info.height = (maxY - info.Y) + 1;

            // Returns at the first uncovered position, leaving isRectangle false. With (1,1) left
            // out of the example above, column 1 lacks row 1 and the result is not a rectangle.
            for (uint x = info.X; x < info.X + info.width; x++)
            {
                if (!positions.ContainsKey(x)) { return info; }
                for (uint y = info.Y; y < info.Y + info.height; y++)
                {
                    if (!positions[x].Contains(y)) { return info; }
                }
            }

            info.isRectangle = true;
            return info;
        }
        /// <summary>
        /// Gets a column by specified index. Returns null if doesn't exist.
        /// </summary>
        /// <param name="colIndex">The column's index</param>
        /// <returns></returns>
        public ColInfo GetColumn(uint colIndex)
        {
            ColInfo output = null;
            columns.TryGetValue(colIndex, out output);
            return output;
        }
        /// <summary>
        /// Gets a row by specified by index. Returns null if doesn't exist.
        /// </summary>
        /// <param name="rowIndex">The row's index.</param>
        /// <returns></returns>
        public RowInfo GetRow(uint rowIndex)
        {
            RowInfo output = null;
            rows.TryGetValue(rowIndex, out output);
            return output;
        }

        /// <summary>
        /// Gets a cell at the specified column and row index. Returns null if doesn't exist.
        /// </summary>
        /// <param name="colIndex">The cell's column index.</param>
        /// <param name="rowIndex">The cell's row index.</param>
        /// <returns></returns>
        public CellInfo GetCell(uint colIndex, uint rowIndex)
        {
            ConcurrentDictionary<uint, CellInfo> row = null;
            // Outer lookup by column, inner by row. Null comes back for positions outside the grid
            // and for positions covered by a merge, since only anchors are stored.
            if (cells.TryGetValue(colIndex, out row))
            {
                if (row == null) { return null; }
                CellInfo output = null;

                row.TryGetValue(rowIndex, out output);
                return output;
            }
            return null;
        }
        /// <summary>
        /// Gets a cell at the specified column name and row index. Returns null if doesn't exist.
        /// </summary>
        /// <param name="colName">The cell's column header name.</param>
        /// <param name="rowIndex">The cell's row index.</param>
        public CellInfo GetCell(string colName, uint rowIndex)
        {
            // The name goes through FindColumn, so the match is case-insensitive and the
            // lowest-index column with that header is used.
            ColInfo col = FindColumn(colName);
            if (col == null) { return null; }
            return GetCell(col.colIndex, rowIndex);
        }
        /// <summary>
        /// Gets a group with a specified ID. Returns null if doesn't exist.
        /// </summary>
        /// <param name="groupID"></param>
        /// <returns></returns>
        public GroupInfo GetGroup(uint groupID)
        {
            // 0 means no group, so it never resolves even if something were stored under that key.
            if (groupID == 0) { return null; }
            GroupInfo output = null;

            groups.TryGetValue(groupID, out output);
            return output;
        }
        /// <summary>
        /// Returns all columns in order in their current state.
        /// </summary>
        /// <returns></returns>
        public List<ColInfo> GetAllColumns()
        {
            List<ColInfo> output = new List<ColInfo>();
            // Walks indexes 0..Count-1, so results come in column order; a gap in the keys hides
            // columns at or above Count. Example: keys 0, 1 and 3 return only columns 0 and 1.
            for (uint i = 0; i < ColumnsCount(); i++)
            {
                ColInfo col = GetColumn(i);
                if (col != null) { output.Add(col); }
            }
            return output;
        }
        /// <summary>
        /// Returns all rows in their order in their current state.
        /// </summary>
        /// <returns></returns>
        public List<RowInfo> GetAllRows()
        {
            List<RowInfo> output = new List<RowInfo>();
            // Same dense-index walk as GetAllColumns, giving rows in index order.
            for (uint i = 0; i < RowsCount(); i++)
            {
                RowInfo r = GetRow(i);
                if (r != null) { output.Add(r); }
            }
            return output;
        }
        /// <summary>
        /// Returns all cells(unordered) in their current state.
        /// </summary>
        /// <returns></returns>
        public HashSet<CellInfo> GetAllCells()
        {
            // Reads every inner map; the set has no order, and each merged cell appears once, at
            // its anchor.
            HashSet<CellInfo> output = new HashSet<CellInfo>();
            foreach (uint c in cells.Keys)
            {
                ConcurrentDictionary<uint, CellInfo> row = null;
                cells.TryGetValue(c, out row);
                if (row != null)
                {
                    foreach (uint r in row.Keys)
                    {
                        CellInfo cellInfo = null;
                        row.TryGetValue(r, out cellInfo);
                        if (cellInfo != null)
                        {
                            output.Add(cellInfo);
                        }
                    }
                }
            }
            return output;
        }
        /// <summary>
        /// Returns all groups(unordered) in their current state.
        /// </summary>
        /// <returns></returns>
        public List<GroupInfo> GetAllGroups()
        {
            List<GroupInfo> output = new List<GroupInfo>();
            HashSet<uint> groupIDs = new HashSet<uint>();
            // Groups are found through rows in index order, so each appears once, in order of its
            // first row; a group that no row points at is not returned even if it is still in the
            // groups map.
            foreach (RowInfo row in GetAllRows())
            {
                if (row.groupID > 0 && !groupIDs.Contains(row.groupID))
                {
                    groupIDs.Add(row.groupID);
                    GroupInfo grpInfo = GetGroup(row.groupID);
                    if (grpInfo != null) { output.Add(grpInfo); }
                }
            }
            return output;
        }
        /// <summary>
        /// Returns all rows inside of a group in order.
        /// </summary>
        /// <param name="grp"></param>
        /// <returns></returns>
        public List<RowInfo> GetGroupRows(GroupInfo grp)
        {
            List<RowInfo> output = new List<RowInfo>();
            if (grp == null) { return output; }
            // Covers startingRow through startingRow + height - 1, skipping missing rows instead
            // of failing. Example: start 2 and height 3 return rows 2, 3 and 4.
            for (uint i = grp.startingRow; i < grp.startingRow + grp.height; i++)
            {
                RowInfo row = GetRow(i);
                if (row != null) { output.Add(row); }
            }
            return output;
        }
        /// <summary>
        /// returns all cells in a column by its specified index. Returns an empty collection if doesn't exist.
        /// </summary>
        /// <param name="colIndex">The column's index.</param>
        /// <returns></returns>
        public HashSet<CellInfo> GetColumnCells(uint colIndex)
        {
            // Returns only cells anchored in this column; a merge from a column to the left that
            // covers it is not included.
            HashSet<CellInfo> output = new HashSet<CellInfo>();
            ConcurrentDictionary<uint, CellInfo> row = null;
            cells.TryGetValue(colIndex, out row);
            if (row != null)
            {
                foreach (uint r in row.Keys)
                {
                    CellInfo cellInfo = null;
                    row.TryGetValue(r, out cellInfo);
                    if (cellInfo != null) { output.Add(cellInfo); }
                }
            }
            return output;
        }
        /// <summary>
        /// returns all cells in a column. Returns an empty collection if doesn't exist.
        /// </summary>
        /// <param name="col">The column.</param>
        /// <returns></returns>
        public HashSet<CellInfo> GetColumnCells(ColInfo col)
        {
            if (col == null) { return new HashSet<CellInfo>(); }
            return GetColumnCells(col.colIndex);
        }
        /// <summary>
        /// Returns all cells in a row by its specified index.Returns an empty collection if doesn't exist.
        /// </summary>
        /// <param name="rowIndex">The row's index.</param>
        /// <returns></returns>
        public HashSet<CellInfo> GetRowCells(uint rowIndex)
        {
            HashSet<CellInfo> output = new HashSet<CellInfo>();
            // Scans every column for a cell anchored at rowIndex; cells merged down from an
            // earlier row are not returned.
            foreach (uint c in cells.Keys)
            {
                ConcurrentDictionary<uint, CellInfo> row = null;
                cells.TryGetValue(c, out row);
                if (row != null)
                {
                    CellInfo cellInfo = null;
                    row.TryGetValue(rowIndex, out cellInfo);
                    if (cellInfo != null) { output.Add(cellInfo); }
                }
            }
            return output;
        }
        /// <summary>
        /// Returns all cells in a row. Returns an empty collection if doesn't exist.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public HashSet<CellInfo> GetRowCells(RowInfo row)
        {
            if (row == null) { return new HashSet<CellInfo>(); }
            return GetRowCells(row.rowIndex);
        }

        /// <summary>
        /// Attempts to add a given cell to the grid. Doesn't ensure proper hAlign, vAlign and column type.
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public bool AddCell(CellInfo cell)
        {
            // Places the cell at its own colIndex and rowIndex without checking columns, rows or
            // overlap with merged cells, so callers must keep positions valid.
            if (cell == null) { return false; }

            ConcurrentDictionary<uint, CellInfo> row = null;
            cells.TryGetValue(cell.colIndex, out row);
            if (row == null)
            {
                row = new ConcurrentDictionary<uint, CellInfo>();
                // Creates the column's inner map on first use; if another thread added one in
                // between, TryAdd fails and so does the whole call.
                if (!cells.TryAdd(cell.colIndex, row)) { return false; }
            }
            // Returns false when a cell is already anchored at that position; the existing cell
            // stays.
            return row.TryAdd(cell.rowIndex, cell);
        }
        /// <summary>
        /// Copies a column by its specified index, supports merged cells, adds new column as last column.
        /// </summary>
        /// <param name="colIndex">The column's index.</param>
        /// <returns></returns>
        public bool CopyColumn(uint colIndex)
        {
            return CopyColumn(GetColumn(colIndex));
        }
        /// <summary>
        /// Copies a column, supports merged cells, adds new column as last column.
        /// </summary>
        /// <param name="col">The column.</param>
        /// <returns></returns>
        public bool CopyColumn(ColInfo col)
        {
            if (col == null) { return false; }
            // The copy gets index ColumnsCount(), the next free key under the dense-index rule,
            // and then one cell per row is created from the copied column.
            ColInfo copy = col.DeepCopy();
            copy.colIndex = (uint)ColumnsCount();
            if (!columns.TryAdd(copy.colIndex, copy)) { return false; }

            // Cells come from the copy's CreateDefaultCell and take the original's value directly,
            // bypassing column value handling and read-only flags. Positions where the original is
            // covered by a merge keep the default cell.
            for (uint r = 0; r < rows.Count; r++)
            {
                CellInfo copyCell = copy.CreateDefaultCell(r, this);
                AddCell(copyCell);
                CellInfo originalCell = GetCell(col.colIndex, r);
                if (originalCell != null)
                {
                    copyCell.value = originalCell.value;
                }
            }

            return true;
        }
        /// <summary>
        /// Copies a row by its specified index, supports merged cells, adds a new row as last row.
        /// </summary>
        /// <param name="rowIndex">The row's index</param>
        /// <returns></returns>
        public bool CopyRow(uint rowIndex)
        {
            return CopyRow(GetRow(rowIndex));
        }
        /// <summary>
        /// Copies a row, supports merged cells, adds a new row as last row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public bool CopyRow(RowInfo row)
        {
            if (row == null) { return false; }
            // The row copy takes index RowsCount(), and each column creates a cell for it whose
            // value is set through that column's SetCellValue.
            RowInfo copy = row.DeepCopy();
            copy.rowIndex = (uint)RowsCount();
            if (!rows.TryAdd(copy.rowIndex, copy)) { return false; }
            for (uint c = 0; c < columns.Count; c++)
            {
                ColInfo col = GetColumn(c);
                CellInfo copyCell = col.CreateDefaultCell(copy.rowIndex, this);
                AddCell(copyCell);
                CellInfo originalCell = GetCell(col.colIndex, row.rowIndex);
                if (originalCell != null)
                {
                    col.SetCellValue(copyCell, originalCell.value, this);
                }
            }

            // On the new row, only merges that stay within the source row (height 1, width above
            // 1) are repeated, with read-only flags ignored; vertical merges are not reproduced.
            foreach (CellInfo cell in GetRowCells(row))
            {
                if (cell.height == 1 && cell.width > 1)
                {
                    CellInfo copyCell = GetCell(cell.colIndex, copy.rowIndex);
                    if (copyCell != null)
                    {
                        MergeCell(copyCell, cell.width, 1, out _, true, true);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Removes a cell at the given column and row index within the grid.
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public bool RemoveCell(CellInfo cell)
        {
            if (cell == null) { return false; }
            return RemoveCell(cell.colIndex, cell.rowIndex);
        }
        /// <summary>
        /// Removes a cell at the given column and row index within the grid.
        /// </summary>
        /// <param name="colIndex">The cell's column index.</param>
        /// <param name="rowIndex">The cell's row index.</param>
        /// <returns></returns>
        public bool RemoveCell(uint colIndex, uint rowIndex)
        {
            // Removes by position, so removing through a CellInfo uses its current indexes, not
            // the object's identity.
            ConcurrentDictionary<uint, CellInfo> row = null;
            cells.TryGetValue(colIndex, out row);
            if (row == null) { return false; }
            if (row.TryRemove(rowIndex, out CellInfo removed))
            {
                // An emptied column map is dropped, so cells holds only columns with at least one
                // anchor.
                if (row.Count <= 0) { cells.TryRemove(colIndex, out row); }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a new row with its initial cells. Adds it as the last row. Required for grid consistancy. Doesn't support grouping.
        /// </summary>
        /// <returns></returns>
        public RowInfo CreateRow()
        {
            // New rows belong to no group. The index is the current count, which is the next key
            // when rows are dense 0..Count-1.
            RowInfo row = new RowInfo();

            row.rowIndex = (uint)rows.Count;
            rows.TryAdd(row.rowIndex, row);

            // Adds one default cell per existing column; an index with no column is skipped.
            for (uint c = 0; c < columns.Count; c++)
            {
                ColInfo col = GetColumn(c);
                if (col != null)
                {
                    CellInfo cell = col.CreateDefaultCell(row.rowIndex, this);
                    AddCell(cell);
                }
            }

            return row;
        }
        /// <summary>
        /// Creates a new colunn with its initial cells. Adds it as the last column.Required for grid consistancy. Doesn't support grouping.
        /// </summary>
        /// <param name="colType">Specified ColInfo type of the column. Use ColInfo.cs's subclasses for more support and flexibility.</param>
        /// <param name="dataType">The type of data the column will display. Data can be other colInfo subclasses, or primitive types.</param>
        /// <param name="defaultVal">The default value for all cells in this column.</param>
        /// <returns></returns>
        public ColInfo CreateColumn(Type colType, Type dataType, object defaultVal = null)
        {
            // Any type that is neither ColInfo nor derived from it is rejected with null before
            // anything is added.
            if (colType != typeof(ColInfo) && !colType.IsSubclassOf(typeof(ColInfo))) { return null; }

            // The type needs a public parameterless constructor for Activator.CreateInstance.
            ColInfo col = Activator.CreateInstance(colType) as ColInfo;
            col.colIndex = (uint)columns.Count;
            columns.TryAdd(col.colIndex, col);

            col.dataType = dataType;
            // Without a given default the column starts from its data type's own empty value.
            col.defaultValue = defaultVal ?? (dataType == typeof(string) ? "" : dataType.IsValueType ? Activator.CreateInstance(dataType) : null);

            // Fills the new column with a default cell for every existing row, keeping one anchor
            // per row and column.
            for (uint r = 0; r < rows.Count; r++)
            {
                CellInfo cell = col.CreateDefaultCell(r, this);
                AddCell(cell);
            }

            return col;
        }
        /// <summary>
        /// Attempts to set a given new value to a cell at the specified column and row index.
        /// </summary>
        /// <param name="colIndex">The cell's column index.</param>
        /// <param name="rowIndex">The cell's row index.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when updating values.</param>
        /// <returns></returns>
        public bool SetCellValue(uint colIndex, uint rowIndex, object newValue, bool ignoreReadOnly = false)
        {
            // Checks run grid, cell, column, then row and group. Any read-only level refuses the
            // write unless ignoreReadOnly is set, and a missing cell or column fails regardless.
            // Within this class only this method, and the methods that call it, read the grid's
            // readOnly flag.
            if (readOnly && !ignoreReadOnly)
            {
                return false;
            }
            CellInfo cell = GetCell(colIndex, rowIndex);
            if (cell == null) { return false; }
            if (cell.readOnly && !ignoreReadOnly)
            {
                return false;
            }
            ColInfo col = GetColumn(colIndex);
            if (col == null) { return false; }
            if (col.readOnly && !ignoreReadOnly)
            {
                return false;
            }
            // Row and group are looked up only when read-only flags matter, so with ignoreReadOnly
            // a missing row does not block the write.
            if (!ignoreReadOnly)
            {
                RowInfo row = GetRow(rowIndex);
                if (row == null) { return false; }
                if (row.readOnly)
                {
                    return false;
                }
                GroupInfo grpInfo = GetGroup(cell.groupID);
                if (grpInfo != null)
                {
                    if (grpInfo.readOnly)
                    {
                        return false;
                    }
                }
            }
            // The column performs the actual conversion and store, and its result is returned.
            return col.SetCellValue(cell, newValue, this);
        }
        /// <summary>
        /// Attempts to set a given new value to a cell at the specified column name and row index.
        /// </summary>
        /// <param name="colName">The cell's column header name.</param>
        /// <param name="rowIndex">The cell's row index.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when updating values.</param>
        /// <returns></returns>
        public bool SetCellValue(string colName, uint rowIndex, object newValue, bool ignoreReadOnly = false)
        {
            ColInfo col = FindColumn(colName);
            if (col == null) { return false; }
            return SetCellValue(col.colIndex, rowIndex, newValue, ignoreReadOnly);
        }
        /// <summary>
        /// Attempts to find a column with the given header name.
        /// </summary>
        /// <param name="colName"></param>
        /// <returns></returns>
        public ColInfo FindColumn(string colName)
        {
            // Compares lower-cased header text, so "Name" finds a column headed "NAME"; the first
            // match in index order wins.
            if (columns == null || colName == null) { return null; }
            foreach (ColInfo col in GetAllColumns())
            {
                if (col.headerText.ToLowerInvariant() == colName.ToLowerInvariant())
                {
                    return col;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears cell value at the specified column and row index. Sets its value to default as specified in the cell's column.
        /// </summary>
        /// <param name="colIndex">The cell's column index.</param>
        /// <param name="rowIndex">The cell's row index.</param>
        /// <param name="replaceDefaultWithNA">Text columns get "N/A" instead of their default.</param>
        /// <returns></returns>
        public bool ClearCellValue(uint colIndex, uint rowIndex, bool ignoreReadOnly = false, bool replaceDefaultWithNA = true)
        {
            ColInfo col = GetColumn(colIndex);
            if (col == null) { return false; }
            if (col.readOnly && !ignoreReadOnly)
            {
                return false;
            }
            // Example: for a string column with the flag on, the value becomes "N/A"; for an int
            // column it becomes the column's defaultValue. The value then goes through
            // SetCellValue and all of its read-only checks.
            object cleared = replaceDefaultWithNA && col.dataType == typeof(string) ? "N/A" : col.defaultValue;
            return SetCellValue(colIndex, rowIndex, cleared, ignoreReadOnly);
        }
        /// <summary>
        /// Attempts to merge a cell with cells below and to the right of it using the specified width and height parameters.
        /// </summary>
        /// <param name="topleft">The cell to merge.</param>
        /// <param name="width">The desired cell width.</param>
        /// <param name="height">The desired cell height.</param>
        /// <param name="msg">Message regarding success.</param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when merging cells.</param>
        /// <param name="ignoreColType">If to ignore column type consistancy restrictions when merging cells.</param>
        /// <returns></returns>
        public bool MergeCell(CellInfo topleft, uint width, uint height, out string msg, bool ignoreReadOnly = false, bool ignoreColType = true)
        {
            // Validates everything before changing anything: only when every position in the
            // target rectangle passes are covered cells removed and the anchor resized. msg
            // carries a short reason for the outcome.
            if (topleft == null) { msg = "Bad cell"; return false; }
            // width and height are unsigned, so this only rejects 0.
            if (width <= 0 || height <= 0) { msg = "Bad cell"; return false; }
            // Asking for the cell's current size succeeds without changes, so re-merging a cell to
            // the size it already has, as the rollbacks may do, returns true.
            if (width == topleft.width && height == topleft.height) { msg = "Success"; return true; }
            // A 1x1 request on a merged cell is refused here; UnmergeCell is the way back to
            // single size.
            if (width == 1 && height == 1) { msg = "Cannot merge to width and height of 1"; return false; }
            if (topleft.readOnly && !ignoreReadOnly) { msg = "Cannot merge read only cell"; return false; }
            ColInfo col = GetColumn(topleft.colIndex);
            if (col == null) { msg = "Failed to find cell's column"; return false; }
            RowInfo row = GetRow(topleft.rowIndex);
            if (row == null) { msg = "Failed to find cell's row"; return false; }
            if (!ignoreReadOnly)
            {
                if (col.readOnly) { msg = "Cannot merge read only column"; return false; }
                if (row.readOnly) { msg = "Cannot merge read only row"; return false; }

                GroupInfo grpInfo = GetGroup(topleft.groupID);
                if (grpInfo != null)
                {
                    if (grpInfo.readOnly) { msg = "Cannot merge read only group"; return false; }
                }
            }

            // Visits the whole target rectangle, topleft included, so an already merged topleft
            // fails the size check below unless its size matched the request above.
            HashSet<CellInfo> toRemove = new HashSet<CellInfo>();
            for (uint i = topleft.colIndex; i < topleft.colIndex + width; i++)
            {
                for (uint j = topleft.rowIndex; j < topleft.rowIndex + height; j++)
                {
                    CellInfo cell = GetCell(i, j);
                    // No anchor at a position means it is covered by another merge or lies outside
                    // the grid.
                    if (cell == null) { msg = "Cannot merge already merged cells"; return false; }
                    if (!ignoreReadOnly && cell.readOnly)
                    { msg = "Cannot merge read only cell"; return false; }
                    // Only single cells can be absorbed, so merges never nest or overlap.
                    if (cell.width != 1 || cell.height != 1) { msg = "Cannot merge already merged cells"; return false; }
                    ColInfo colInfo = GetColumn(cell.colIndex);
                    if (colInfo == null) { msg = "Cannot merge already merged cells"; return false; }
                    RowInfo rowInfo = GetRow(cell.rowIndex);
                    if (rowInfo == null) { msg = "Cannot merge already merged cells"; return false; }
                    if (!ignoreReadOnly)
                    {
                        if (colInfo.readOnly)
                        {
                            msg = "Cannot merge read only column"; return false;
                        }
                        if (rowInfo.readOnly)
                        {
                            msg = "Cannot merge read only row"; return false;
                        }
                    }
                    // All absorbed cells must share the anchor's group, so a merge never crosses a
                    // group edge.
                    if (cell.groupID != topleft.groupID)
                    {
                        msg = "Cannot merge cells in different groups"; return false;
                    }
                    // With ignoreColType false, every column in the span must match the anchor's
                    // column by IsSameType.
                    if (!ignoreColType && !col.IsSameType(colInfo))
                    {
                        msg = "Cannot merge cells with different column types"; return false;
                    }
                    if (cell != topleft)
                    {
                        toRemove.Add(cell);
                    }
                }
            }
            // Covered cells are removed only after the whole rectangle has passed; their values
            // are dropped and the anchor keeps its own.
            foreach (CellInfo c in toRemove)
            {
                RemoveCell(c);
            }
            topleft.width = width;
            topleft.height = height;
            msg = "Success";
            return true;
        }
        /// <summary>
        /// Unmerges a given cell.
        /// </summary>
        /// <param name="cell">The cell to unmerge.</param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when unmerging cells.</param>
        /// <returns></returns>
        public bool UnmergeCell(CellInfo cell, bool ignoreReadOnly = false)
        {
            // Cells that are already 1x1 are refused. The checks mirror MergeCell: cell, group,
            // column and row read-only flags are skipped with ignoreReadOnly, but a missing column
            // fails either way.
            if (cell == null) { return false; }
            if ((!ignoreReadOnly && cell.readOnly) || (cell.width <= 1 && cell.height <= 1)) { return false; }
            // Read before the loops so that recreated cells can inherit the merged cell's group.
            GroupInfo grpInfo = GetGroup(cell.groupID);

            ColInfo col = GetColumn(cell.colIndex);
            if (col == null) { return false; }

            if (!ignoreReadOnly)
            {
                if (grpInfo != null)
                {
                    if (grpInfo.readOnly)
                    {
                        return false;
                    }
                }

                if (col.readOnly)
                {
                    return false;
                }

                RowInfo row = GetRow(cell.rowIndex);
                if (row == null) { return false; }
                if (row.readOnly)
                {
                    return false;
                }
            }
            // The loops count down with unsigned indexes. The break statements at colIndex and
            // rowIndex end the loops before c or r would wrap below colIndex or rowIndex. For
            // example, a 2x2 cell at (0,0) recreates (1,1), (1,0) and (0,1), then stops.
            for (uint c = cell.colIndex + cell.width - 1; c >= cell.colIndex; c--)
            {
                for (uint r = cell.rowIndex + cell.height - 1; r >= cell.rowIndex; r--)
                {
                    if (c == cell.colIndex && r == cell.rowIndex) { break; }

                    CellInfo newCell = GetColumn(c).CreateDefaultCell(r, this);
                    AddCell(newCell);
                    if (grpInfo != null)
                    {
                        newCell.groupID = cell.groupID;
                    }
                    if (r == cell.rowIndex) { break; }
                }
                if (c == cell.colIndex) { break; }
            }
            // The anchor keeps its value; recreated positions get the column's default cells.
            cell.width = 1;
            cell.height = 1;
            return true;
        }
        /// <summary>
        /// Attempts to unmerge all cells in the given collection. Reverts cells if unsuccessful.
        /// </summary>
        /// <param name="cells">The cells that will be unmerged.</param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when unmerging cells.</param>
        /// <returns></returns>
        public bool UnmergeCells(ICollection<CellInfo> cells, bool ignoreReadOnly = false)
        {
            // Only merged, non-null cells are processed, and 1x1 cells are passed over. On the
            // first failure, every cell unmerged so far is merged back to its recorded size with
            // read-only flags ignored, and false is returned.
            if (cells == null) { return false; }
            HashSet<System.ValueTuple<CellInfo, uint, uint>> originalValues = new HashSet<ValueTuple<CellInfo, uint, uint>>();
            foreach (CellInfo cell in cells)
            {
                if (cell != null && (cell.width > 1 || cell.height > 1))
                {
                    System.ValueTuple<CellInfo, uint, uint> tuple = new System.ValueTuple<CellInfo, uint, uint>(cell, cell.width, cell.height);
                    if (UnmergeCell(cell, ignoreReadOnly))
                    {
                        originalValues.Add(tuple);
                    }
                    else
                    {
                        // MergeCell with ignoreReadOnly removes the default cells that UnmergeCell
                        // recreated, restoring the earlier layout.
                        foreach (System.ValueTuple<CellInfo, uint, uint> origVals in originalValues)
                        {
                            MergeCell(origVals.Item1, origVals.Item2, origVals.Item3, out _, true, true);
                        }
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Clears all rows(and groups) from view.
        /// </summary>
        public void ClearRows()
        {
            // Replaces rows, groups and cells with new empty maps; columns survive, so CreateRow
            // can rebuild rows against them.
            rows = new ConcurrentDictionary<uint, RowInfo>();
            groups = new ConcurrentDictionary<uint, GroupInfo>();
            cells = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>>();
        }
        /// <summary>
        /// Clears all rows and columns(and subsequently deletes cells and groups) from view.
        /// </summary>
        public void ClearGrid()
        {
            // Empties all four maps, leaving readOnly, the defaults and the group id source as
            // they were.
            columns = new ConcurrentDictionary<uint, ColInfo>();
            rows = new ConcurrentDictionary<uint, RowInfo>();
            groups = new ConcurrentDictionary<uint, GroupInfo>();
            cells = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>>();
        }
        /// <summary>
        /// Deletes a row at the specified index.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when deleting rows.</param>
        /// <returns></returns>
        public bool DeleteRow(RowInfo row, bool ignoreReadOnly = false)
        {
            // Runs in stages: it unmerges merges from earlier rows that reach into this row,
            // removes this row's cells, adjusts groups, then shifts every later row and its cells
            // up by one. A failure in the first two stages undoes what was done so far and returns
            // false.
            if (row == null) { return false; }
            if (!ignoreReadOnly && row.readOnly) { return false; }
            GroupInfo grpInfo = GetGroup(row.groupID);
            if (grpInfo != null && !ignoreReadOnly && grpInfo.readOnly) { return false; }

            HashSet<CellInfo> allCells = GetAllCells();
            HashSet<System.ValueTuple<CellInfo, uint, uint>> originalValues = new HashSet<ValueTuple<CellInfo, uint, uint>>();
            // Example: a cell at row 1 with height 3 covers rows 1 to 3, so deleting row 2 first
            // unmerges it; otherwise the merge would still span a row that no longer exists.
            foreach (CellInfo c in allCells)
            {
                if (c.rowIndex < row.rowIndex && c.rowIndex + c.height - 1 >= row.rowIndex)
                {
                    uint width = c.width;
                    uint height = c.height;
                    if (UnmergeCell(c, ignoreReadOnly))
                    {
                        originalValues.Add(new System.ValueTuple<CellInfo, uint, uint>(c, width, height));
                    }
                    else
                    {
                        foreach (System.ValueTuple<CellInfo, uint, uint> origVals in originalValues)
                        {
                            MergeCell(origVals.Item1, origVals.Item2, origVals.Item3, out _, true, true);
                        }
                        return false;
                    }
                }
            }
            HashSet<CellInfo> rowCells = GetRowCells(row);
            Stack<CellInfo> removedCells = new Stack<CellInfo>();
            // Cells anchored on this row and merged downward are unmerged before removal, so the
            // rows below get their own cells back. Each removed cell is pushed so that a later
            // failure can put it back.
            foreach (CellInfo c in rowCells)
            {
                if (c.height > 1)
                {
                    uint width = c.width;
                    uint height = c.height;
                    if (UnmergeCell(c, ignoreReadOnly))
                    {
                        originalValues.Add(new System.ValueTuple<CellInfo, uint, uint>(c, width, height));
                    }
                    else
                    {
                        foreach (System.ValueTuple<CellInfo, uint, uint> origVals in originalValues)
                        {
                            MergeCell(origVals.Item1, origVals.Item2, origVals.Item3, out _, true, true);
                        }
                        // The rollback re-merges the earlier unmerges, then re-adds removed cells
                        // in reverse order of removal.
                        while (removedCells.Count > 0)
                        {
                            AddCell(removedCells.Pop());
                        }
                        return false;
                    }
                }
                removedCells.Push(c);
                RemoveCell(c);
            }

            // The row's own group shrinks by one, and if the row was its first the start moves
            // down one; a group left with height 0 is removed.
            if (grpInfo != null)
            {
                grpInfo.height--;
                if (grpInfo.startingRow == row.rowIndex)
                {
                    grpInfo.startingRow++;
                }
                if (grpInfo.height <= 0)
                {
                    groups.TryRemove(grpInfo.id, out _);
                }
            }

            // Shifts the start of every group below the deleted row. The row is still in rows
            // here, so its own group is included: with start 3 and height 3, deleting row 3 gives
            // start 4 above and 3 again here, now spanning old rows 4 and 5.
            foreach (GroupInfo g in GetAllGroups())
            {
                if (g.startingRow > row.rowIndex)
                {
                    g.startingRow--;
                }
            }

            // Only now is the row removed; the loop below moves each later row and its cells to
            // index minus one so the keys stay dense.
            rows.TryRemove(row.rowIndex, out _);
            // The indexes are copied into an array first because the loop removes and re-adds keys
            // of the same map.
            uint[] otherRowIndexes = rows.Keys.Where(x => x > row.rowIndex).ToArray();
            foreach (uint i in otherRowIndexes)
            {
                RowInfo r = GetRow(i);

                HashSet<CellInfo> rCells = GetRowCells(i);
                if (r != null)
                {
                    rows.TryRemove(i, out _);
                    r.rowIndex--;
                    rows.TryAdd(r.rowIndex, r);
                }
                foreach (CellInfo c in rCells)
                {
                    RemoveCell(c);
                    c.rowIndex--;
                    AddCell(c);
                }
            }
            return true;
        }
        /// <summary>
        /// Deletes a row at the specified index.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when deleting rows.</param>
        /// <returns></returns>
        public bool DeleteRow(uint rowIndex, bool ignoreReadOnly = false)
        {
            return DeleteRow(GetRow(rowIndex), ignoreReadOnly);
        }
        /// <summary>
        ///  Deletes a column at the specified index.
        /// </summary>
        /// <param name="col"></param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when deleting columns.</param>
        /// <returns></returns>
        public bool DeleteColumn(ColInfo col, bool ignoreReadOnly = false)
        {
            // Same stages as DeleteRow, mirrored for columns: it unmerges spans reaching in from
            // the left, unmerges and removes this column's cells, then shifts later columns and
            // their cells left. Groups are row-based, so there is no group bookkeeping.
            if (col == null) { return false; }
            if (!ignoreReadOnly && col.readOnly) { return false; }
            HashSet<CellInfo> allCells = GetAllCells();
            HashSet<System.ValueTuple<CellInfo, uint, uint>> originalValues = new HashSet<ValueTuple<CellInfo, uint, uint>>();
            foreach (CellInfo c in allCells)
            {
                // Example: a cell at column 0 with width 3 covers columns 0 to 2, so deleting
                // column 1 unmerges it first.
                if (c.colIndex < col.colIndex && c.colIndex + c.width - 1 >= col.colIndex)
                {
                    uint width = c.width;
                    uint height = c.height;
                    if (UnmergeCell(c, ignoreReadOnly))
                    {
                        originalValues.Add(new System.ValueTuple<CellInfo, uint, uint>(c, width, height));
                    }
                    else
                    {
                        foreach (System.ValueTuple<CellInfo, uint, uint> origVals in originalValues)
                        {
                            MergeCell(origVals.Item1, origVals.Item2, origVals.Item3, out _, true, true);
                        }
                        return false;
                    }
                }
            }
            HashSet<CellInfo> colCells = GetColumnCells(col);
            Stack<CellInfo> removedCells = new Stack<CellInfo>();
            // Cells anchored here that extend to the right are unmerged first, so the columns to
            // the right get their own cells back; removed cells are stacked for rollback.
            foreach (CellInfo c in colCells)
            {
                if (c.width > 1)
                {
                    uint width = c.width;
                    uint height = c.height;
                    if (UnmergeCell(c, ignoreReadOnly))
                    {
                        originalValues.Add(new System.ValueTuple<CellInfo, uint, uint>(c, width, height));
                    }
                    else
                    {
                        foreach (System.ValueTuple<CellInfo, uint, uint> origVals in originalValues)
                        {
                            MergeCell(origVals.Item1, origVals.Item2, origVals.Item3, out _, true, true);
                        }
                        while (removedCells.Count > 0)
                        {
                            AddCell(removedCells.Pop());
                        }
                        return false;
                    }
                }
                removedCells.Push(c);
                RemoveCell(c);
            }

            // The column is removed before renumbering, and the later keys are copied into an
            // array once so that removals and re-adds in the loop do not disturb the walk.
            columns.TryRemove(col.colIndex, out _);
            uint[] otherColIndexes = columns.Keys.Where(x => x > col.colIndex).ToArray();
            foreach (uint i in otherColIndexes)
            {
                ColInfo c = GetColumn(i);

                HashSet<CellInfo> cCells = GetColumnCells(i);
                if (c != null)
                {
                    columns.TryRemove(i, out _);
                    c.colIndex--;
                    columns.TryAdd(c.colIndex, c);
                }
                foreach (CellInfo cell in cCells)
                {
                    RemoveCell(cell);
                    cell.colIndex--;
                    AddCell(cell);
                }
            }
            return true;
        }
        /// <summary>
        ///  Deletes a column at the specified index.
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when deleting columns.</param>
        /// <returns></returns>
        public bool DeleteColumn(uint colIndex, bool ignoreReadOnly = false)
        {
            return DeleteColumn(GetColumn(colIndex), ignoreReadOnly);
        }
        /// <summary>
        /// Attempts to form a group from a collection of rows.
        /// </summary>
        /// <param name="startingRowIndex">The row from which the group will start from.</param>
        /// <param name="height">How many rows this group will encompass.</param>
        /// <param name="msg">Explanation for success or failure.</param>
        /// <param name="groupType">The group type. Use groupInfo.cs's subclasses for more flexibility and specificity.</param>
        /// <returns></returns>
        public GroupInfo GroupRows(uint startingRowIndex, uint height, out string msg, Type groupType = null)
        {
            // Requires at least one row and a start inside the grid; a height reaching past the
            // last row is caught below as missing rows.
            if (height == 0 || startingRowIndex >= RowsCount()) { msg = "Bad height preventing formation of new group"; return null; }
            // Merges starting in earlier rows that reach into the group's rows would straddle
            // the group, so they block grouping.
            for (uint r = 0; r < startingRowIndex; r++)
            {
                foreach (CellInfo cellInfo in GetRowCells(r))
                {
                    // Example: a cell at row 1 with height 3 reaches row 3, so grouping from row 2
                    // fails because 1 + 3 > 2.
                    if (cellInfo.rowIndex + cellInfo.height > startingRowIndex)
                    {
                        msg = "Merged cells preventing formation of new group";
                        return null;
                    }
                }
            }

            HashSet<RowInfo> rowInfos = new HashSet<RowInfo>();
            HashSet<CellInfo> cellInfos = new HashSet<CellInfo>();
            // Each row in the range must exist and be ungrouped, and no cell anchored inside may
            // extend past the range. Example: start 2 and height 2 reject a cell at row 3 with
            // height 2, since 3 + 2 > 4.
            for (uint r = startingRowIndex; r < startingRowIndex + height; r++)
            {
                RowInfo row = GetRow(r);
                if (row == null) { msg = "Missing rows preventing formation of new group"; return null; }
                if (row.groupID != 0) { msg = "Rows in pre-existing group preventing formation of new group"; return null; }
                foreach (CellInfo cellInfo in GetRowCells(r))
                {
                    if (cellInfo.rowIndex + cellInfo.height > startingRowIndex + height)
                    {
                        msg = "Merged cells preventing formation of new group";
                        return null;
                    }
                    cellInfos.Add(cellInfo);
                }
                rowInfos.Add(row);
            }

            GroupInfo grpInfo = null;

            if (groupType == null)
            {
                grpInfo = new GroupInfo();
            }
            else
            {
                // groupType must be GroupInfo or a subclass with a parameterless constructor.
                grpInfo = Activator.CreateInstance(groupType) as GroupInfo;
            }
            // Every validation return happens before this point, so a refused call leaves the grid
            // and the id source untouched; the group is stored before rows and cells are tagged.
            grpInfo.id = (uint)groupIDManager.GetNewID();
            groups.TryAdd(grpInfo.id, grpInfo);

            grpInfo.startingRow = startingRowIndex;
            grpInfo.height = height;

            // Only rows and anchored cells in the range receive the id; covered positions have no
            // cell to tag.
            foreach (RowInfo row in rowInfos)
            {
                row.groupID = grpInfo.id;
            }
            foreach (CellInfo cell in cellInfos)
            {
                cell.groupID = grpInfo.id;
            }
            msg = "Success";
            return grpInfo;
        }
        /// <summary>
        /// Attempts to update a group. Both old and new group must have the same id, starting row and height.
        /// </summary>
        /// <param name="oldGroup"></param>
        /// <param name="newGroup"></param>
        /// <returns></returns>
        public bool UpdateGroup(GroupInfo oldGroup, GroupInfo newGroup)
        {
            // Replaces the stored group object only when both describe the same id and row span,
            // so row and cell groupIDs remain valid; other fields such as name or readOnly may
            // differ.
            if (oldGroup == null || newGroup == null) { return false; }
            if(oldGroup.id != newGroup.id || oldGroup.startingRow != newGroup.startingRow || oldGroup.height != newGroup.height) { return false; }
            if (!groups.TryRemove(oldGroup.id, out _)) { return false; }
            return groups.TryAdd(newGroup.id, newGroup);
        }
        /// <summary>
        /// Ungroups a given group.
        /// </summary>
        /// <param name="grp"></param>
        public void Ungroup(GroupInfo grp)
        {
            // Removes the group entry, then clears groupID on each row in its span and on the
            // cells anchored on those rows; rows and values are kept.
            if (grp == null) { return; }
            groups.TryRemove(grp.id, out _);
            for (uint r = grp.startingRow; r < grp.startingRow + grp.height; r++)
            {
                RowInfo row = GetRow(r);
                if (row != null)
                {
                    row.groupID = 0;
                    foreach (CellInfo cell in GetRowCells(row))
                    {
                        cell.groupID = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Ungroups a given group at the specified group ID.
        /// </summary>
        /// <param name="grpID"></param>
        public void Ungroup(uint grpID)
        {
            Ungroup(GetGroup(grpID));
        }
        /// <summary>
        ///  Deletes a group.
        /// </summary>
        /// <param name="grp"></param>
        public void DeleteGroup(GroupInfo grp, bool ignoreReadOnly = false)
        {
            // Deletes rows from the last one up, so deleting a row never shifts the indexes of
            // rows still to be visited.
            if (grp == null) { return; }
            // With startingRow 0, r wraps to uint.MaxValue after row 0, and the second condition
            // stops the loop there.
            for (uint r = grp.startingRow + grp.height - 1; r >= grp.startingRow && r != uint.MaxValue; r--)
            {
                if (!DeleteRow(r, ignoreReadOnly))
                {
                    // A row that DeleteRow refuses, such as a read-only one, stays in the grid
                    // with its groupID cleared.
                    GetRow(r).groupID = 0;
                }
            }
            // The group entry is dropped at the end, however many of its rows were deleted.
            groups.TryRemove(grp.id, out _);
        }
        /// <summary>
        ///  Deletes a group.
        /// </summary>
        /// <param name="grpID"></param>
        public void DeleteGroup(uint grpID, bool ignoreReadOnly = false)
        {
            DeleteGroup(GetGroup(grpID), ignoreReadOnly);
        }
        /// <summary>
        /// Attempts to move a row to a destination index.
        /// </summary>
        /// <param name="row">The row to move.</param>
        /// <param name="newRowIndex">The new index.</param>
        /// <returns></returns>
        public bool MoveRow(RowInfo row, uint newRowIndex)
        {
            // newRowIndex must be an existing index; moving a row to its current index succeeds
            // without changes.
            if (row == null || newRowIndex >= rows.Count) { return false; }
            if (row.rowIndex == newRowIndex) { return true; }
            HashSet<CellInfo> allCells = GetAllCells();
            // The move is refused when any vertical merge covers the source or destination row,
            // since shifting rows would split it.
            foreach (CellInfo c in allCells)
            {
                if (c.height > 1)
                {
                    if (c.rowIndex <= row.rowIndex && c.rowIndex + c.height - 1 >= row.rowIndex) { return false; }
                    if (c.rowIndex <= newRowIndex && c.rowIndex + c.height - 1 >= newRowIndex) { return false; }
                }
            }

            uint groupID = 0;

            //row removed from grp
            GroupInfo grpInfo = GetGroup(row.groupID);
            // The row leaves its group first, and a group shrunk to 0 is removed.
            if (grpInfo != null)
            {
                grpInfo.height--;
                row.groupID = 0;
                if (grpInfo.height <= 0)
                {
                    groups.TryRemove(grpInfo.id, out _);
                }
            }

            //row move to grp
            RowInfo rowAtNew = GetRow(newRowIndex);
            // The row joins the group of the row currently at the destination, taking its id and
            // growing that group by one.
            if (rowAtNew != null && rowAtNew.groupID != 0)
            {
                groupID = rowAtNew.groupID;
                row.groupID = groupID;
                grpInfo = GetGroup(groupID);
                grpInfo.height++;
            }


            // cells is rebuilt from the snapshot taken above, with an inner map for each column,
            // so cells can be re-added at their new rows without clashing with old keys.
            cells = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>>();
            foreach (ColInfo col in GetAllColumns())
            {
                cells.TryAdd(col.colIndex, new ConcurrentDictionary<uint, CellInfo>());
            }

            // Example with rows 0 to 4, moving row 1 to 3: cells of row 1 go to 3, and rows 2 and
            // 3 shift to 1 and 2. Moving 3 to 1 instead sends row 3 to 1 and shifts rows 1 and 2
            // to 2 and 3.
            foreach (CellInfo c in allCells)
            {
                if (c.rowIndex == row.rowIndex)
                {
                    c.groupID = groupID;
                    c.rowIndex = newRowIndex;
                }
                else if (newRowIndex < row.rowIndex && c.rowIndex >= newRowIndex && c.rowIndex < row.rowIndex)
                {
                    c.rowIndex++;
                }
                else if (newRowIndex > row.rowIndex && c.rowIndex <= newRowIndex && c.rowIndex > row.rowIndex)
                {
                    c.rowIndex--;
                }

                cells[c.colIndex].TryAdd(c.rowIndex, c);
            }

            // Rows are read in index order before the map is replaced, then renumbered by the same
            // rule as the cells.
            List<RowInfo> allRows = GetAllRows();
            rows = new ConcurrentDictionary<uint, RowInfo>();

            // The original index is saved before the loop, because the moved row's rowIndex
            // changes inside it while the comparisons still need the old value.
            uint oglIndex = row.rowIndex;

            Dictionary<uint, uint> groupStarts = new Dictionary<uint, uint>();
            foreach (RowInfo r in allRows)
            {
                if (r == row)
                {
                    r.rowIndex = newRowIndex;
                }
                else if (newRowIndex < oglIndex && r.rowIndex >= newRowIndex && r.rowIndex < oglIndex)
                {
                    r.rowIndex++;
                }
                else if (newRowIndex > oglIndex && r.rowIndex <= newRowIndex && r.rowIndex > oglIndex)
                {
                    r.rowIndex--;
                }
                // Tracks each group's smallest new row index, which becomes its startingRow after
                // the move.
                if (r.groupID > 0)
                {
                    if (!groupStarts.ContainsKey(r.groupID))
                    {
                        groupStarts.Add(r.groupID, r.rowIndex);
                    }
                    else
                    {
                        if (groupStarts[r.groupID] > r.rowIndex)
                        {
                            groupStarts[r.groupID] = r.rowIndex;
                        }
                    }
                }
                rows.TryAdd(r.rowIndex, r);
            }

            // Every group that still has rows gets its start reset; heights were already adjusted
            // when the row left and joined groups.
            foreach (uint i in groupStarts.Keys)
            {
                GroupInfo group = GetGroup(i);
                group.startingRow = groupStarts[i];
            }
            return true;
        }
        /// <summary>
        /// Attempts to move a row to a destination index.
        /// </summary>
        /// <param name="rowIndex">The row's index.</param>
        /// <param name="newRowIndex">The new index.</param>
        /// <returns></returns>
        public bool MoveRow(uint rowIndex, uint newRowIndex)
        {
            return MoveRow(GetRow(rowIndex), newRowIndex);
        }
        /// <summary>
        /// Attempts to move a column to a destination index.
        /// </summary>
        /// <param name="col">The column to move.</param>
        /// <param name="newColIndex">The new index.</param>
        /// <returns></returns>
        public bool MoveColumn(ColInfo col, uint newColIndex)
        {
            // Column counterpart of MoveRow, without group handling: refused when a horizontal
            // merge covers the source or destination column, otherwise cells and columns are
            // renumbered by the same shift rule.
            if (col == null || newColIndex >= columns.Count) { return false; }
            if (col.colIndex == newColIndex) { return true; }
            HashSet<CellInfo> allCells = GetAllCells();
            foreach (CellInfo c in allCells)
            {
                if (c.width > 1)
                {
                    if (c.colIndex <= col.colIndex && c.colIndex + c.width - 1 >= col.colIndex) { return false; }
                    if (c.colIndex <= newColIndex && c.colIndex + c.width - 1 >= newColIndex) { return false; }
                }
            }

            // Inner maps are created on demand below, so columns without cells get no entry.
            cells = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>>();

            foreach (CellInfo c in allCells)
            {
                if (c.colIndex == col.colIndex)
                {
                    c.colIndex = newColIndex;
                }
                else if (newColIndex < col.colIndex && c.colIndex >= newColIndex && c.colIndex < col.colIndex)
                {
                    c.colIndex++;
                }
                else if (newColIndex > col.colIndex && c.colIndex <= newColIndex && c.colIndex > col.colIndex)
                {
                    c.colIndex--;
                }

                if (!cells.ContainsKey(c.colIndex))
                {
                    cells.TryAdd(c.colIndex, new ConcurrentDictionary<uint, CellInfo>());
                }
                cells[c.colIndex].TryAdd(c.rowIndex, c);
            }

            // Columns are read in index order before the map is replaced.
            List<ColInfo> allColumns = GetAllColumns();
            columns = new ConcurrentDictionary<uint, ColInfo>();

            // Saved before the loop, because col's own colIndex is overwritten when the loop
            // reaches it.
            uint oglIndex = col.colIndex;
            foreach (ColInfo c in allColumns)
            {
                if (c == col)
                {
                    c.colIndex = newColIndex;
                }
                else if (newColIndex < oglIndex && c.colIndex >= newColIndex && c.colIndex < oglIndex)
                {
                    c.colIndex++;
                }
                else if (newColIndex > oglIndex && c.colIndex <= newColIndex && c.colIndex > oglIndex)
                {
                    c.colIndex--;
                }
                columns.TryAdd(c.colIndex, c);
            }

            return true;
        }
        /// <summary>
        /// Attempts to move a column to a destination index.
        /// </summary>
        /// <param name="colIndex">The column's index.</param>
        /// <param name="newColIndex">The new index</param>
        /// <returns></returns>
        public bool MoveColumn(uint colIndex, uint newColIndex)
        {
            return MoveColumn(GetColumn(colIndex), newColIndex);
        }
        /// <summary>
        /// Gets the determined horizontal alignment of a cell by going from lowest to highest importance(in regards to which alignment is specified): 
        /// Cell, Column, Grid, Default
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        public HorizontalAlignments DetermineTrueHAlign(CellInfo cell)
        {
            // The first value that is set wins among cell, column and grid; if all are NotSet the
            // result is Left. A null cell gives NotSet.
            if (cell == null) { return HorizontalAlignments.NotSet; }
            HorizontalAlignments hAlign = cell.hAlign;
            if (hAlign == HorizontalAlignments.NotSet)
            {
                ColInfo colInfo = GetColumn(cell.colIndex);
                if (colInfo != null) { hAlign = colInfo.defaultHAlign; }
                if (hAlign == HorizontalAlignments.NotSet)
                {
                    hAlign = defaultHAlign;
                    if (hAlign == HorizontalAlignments.NotSet) { hAlign = HorizontalAlignments.Left; }
                }
            }
            return hAlign;
        }
        /// <summary>
        /// Gets the determined vertical alignment of a cell by going from lowest to highest importance(in regards to which alignment is specified):
        /// Cell, Column, Grid, Default
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public VerticalAlignments DetermineTrueVAlign(CellInfo cell)
        {
            // Same cascade as DetermineTrueHAlign, with Bottom as the final value.
            if (cell == null) { return VerticalAlignments.NotSet; }
            VerticalAlignments vAlign = cell.vAlign;
            if (vAlign == VerticalAlignments.NotSet)
            {
                ColInfo colInfo = GetColumn(cell.colIndex);
                if (colInfo != null) { vAlign = colInfo.defaultVAlign; }
                if (vAlign == VerticalAlignments.NotSet)
                {
                    vAlign = defaultVAlign;
                    if (vAlign == VerticalAlignments.NotSet) { vAlign = VerticalAlignments.Bottom; }
                }
            }
            return vAlign;
        }
        /// <summary>
        /// Gets the determined font of a cell by going from lowest to highest importance(in regards to which alignment is specified):
        /// Cell, Column, Grid, Default
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        public Font DetermineTrueFont(CellInfo cell)
        {
            // Same cascade, using null as unset; the final fallback builds a new Segoe UI 11 Font
            // on each call.
            if (cell == null) { return null; }
            Font font = cell.font;
            if (font == null)
            {
                ColInfo colInfo = GetColumn(cell.colIndex);
                if (colInfo != null) { font = colInfo.defaultFont; }
                if (font == null)
                {
                    font = defaultFont;
                    if (font == null) { font = new Font("Segoe UI", 11); }
                }
            }
            return font;
        }
        /// <summary>
        /// Converts a given collection of cells to text and copies it to the clipboard. May not load correctly for some spreadsheets.
        /// </summary>
        /// <param name="cells"></param>
        /// <returns></returns>
        public bool CopyCellsToClipboard(ICollection<CellInfo> cells)
        {
            // One cell is copied as plain text; several cells must form a rectangle within one
            // group and become tab-separated rows. Tabs, CR and LF inside values become spaces so
            // they cannot break the layout.
            if (cells == null) { return false; }
            if (cells.Count < 1) { return false; }
            if (cells.Count == 1)
            {
                CellInfo cell = cells.First();
                if (cell == null) { return false; }
                string cellValue = System.Text.RegularExpressions.Regex.Replace(cell.DisplayedText(), "(\\t|\\r|\\n)", " ");
                if (string.IsNullOrEmpty(cellValue))
                {
                    // A single cell with empty displayed text clears the clipboard instead of
                    // placing an empty string on it.
                    Clipboard.Clear();
                }
                else
                {
                    DataObject info0 = new DataObject();
                    info0.SetText(cellValue);
                    Clipboard.SetDataObject(info0);
                }
                return true;
            }

            // Non-rectangular selections and selections across groups return false and leave the
            // clipboard untouched.
            SelectedCellsInfo info = GatherSelectedCellsInfo(cells);
            if (!info.isRectangle || info.multipleGroups) { return false; }
            string clipboardText = "";
            for (uint r = info.Y; r < info.Y + info.height; r++)
            {
                for (uint c = info.X; c < info.X + info.width; c++)
                {
                    // Covered positions still emit a tab so that columns line up. Example: A at
                    // (0,0) merged over two columns, with B and C below, gives A, tab, tab, CRLF,
                    // B, tab, C.
                    CellInfo cell = GetCell(c, r);
                    if (cell == null)
                    {
                        clipboardText += "\t";
                        continue;
                    }
                    string cellValue = System.Text.RegularExpressions.Regex.Replace(cell.DisplayedText(), "(\\t|\\r|\\n)", " ");
                    clipboardText += cellValue;
                    if (c != info.X + info.width - 1)
                    {
                        clipboardText += "\t";
                    }
                }
                if (r != info.Y + info.height - 1)
                {
                    clipboardText += "\r\n";
                }
            }
            // The multi-cell text goes through the WPF clipboard with copy set to true, which
            // keeps the data available after the application exits.
            DataObject info1 = new DataObject();
            info1.SetData(System.Windows.DataFormats.Text, true, clipboardText);
            System.Windows.Clipboard.SetDataObject(info1, true);
            return true;
        }
        /// <summary>
        ///  Attempts to paste clipboard data into the given collection of cells, and outputs which cells were updated.
        /// </summary>
        /// <param name="dest">Destination of the paste.</param>
        /// <param name="updated">Resulting cells after the paste.</param>
        /// <param name="ignoreReadOnly">If to ignore read-only flags when pasting data.</param>
        /// <param name="overrideMerge">If to allow merging cells when pasting data.</param>
        /// <returns></returns>
        public bool PasteFromClipboard(ICollection<CellInfo> dest, out HashSet<CellInfo> updated, bool ignoreReadOnly = false, bool overrideMerge = false, bool copyStyles = false)
        {
            // Reads the clipboard into a source rectangle, checks that the destination is a
            // single-group rectangle, then picks a fill rule by comparing the two sizes. updated
            // lists only cells whose SetCellValue succeeded, so true can come back with an empty
            // set when every write was refused.
            updated = new HashSet<CellInfo>();
            if (dest == null) { return false; }
            if (dest.Count <= 0) { return false; }
            CellInfo[] clipboardCells = GetClipboardData(copyStyles).ToArray();
            if (clipboardCells.Length == 0) { return false; }
            // The source must form a full rectangle, so tab-separated text with rows of differing
            // lengths fails here.
            SelectedCellsInfo sourceInfo = GatherSelectedCellsInfo(clipboardCells);
            if (!sourceInfo.isRectangle) { return false; }
            SelectedCellsInfo destInfo = GatherSelectedCellsInfo(dest);
            if (!destInfo.isRectangle || destInfo.multipleGroups) { return false; }

            // Example: one destination cell at (2,5) and a 3x2 source widen the destination to
            // every cell anchored in columns 2 to 4 and rows 5 to 6; that area must itself be a
            // single-group rectangle of the same size.
            if (destInfo.width == 1 && destInfo.height == 1 && (sourceInfo.width != 1 || sourceInfo.height != 1))
            {
                //if we're pasting single element to a cell that isn't of 1,1 size, instead of attempting to paste at specified 1,1 size we'll instead 
                //paste at the bounds of source cells cast at destination
                dest = new HashSet<CellInfo>();
                foreach (CellInfo c in GetAllCells())
                {
                    if (c.colIndex >= destInfo.X && c.colIndex < destInfo.X + sourceInfo.width
                        && c.rowIndex >= destInfo.Y && c.rowIndex < destInfo.Y + sourceInfo.height)
                    {
                        dest.Add(c);
                    }
                }
                destInfo = GatherSelectedCellsInfo(dest);
                if (!destInfo.isRectangle || destInfo.multipleGroups || destInfo.width != sourceInfo.width || destInfo.height != sourceInfo.height)
                { return false; }
            }

            // sameMerge holds when every merged source cell has a destination cell at the same
            // offset with the same width and height. Without overrideMerge, a paste with differing
            // merges is refused.
            bool sameMerge = true;
            foreach (CellInfo sourceCell in clipboardCells.Where(x => x.width > 1 || x.height > 1))
            {
                if (dest.FirstOrDefault(x => x.colIndex - destInfo.X == sourceCell.colIndex - sourceInfo.X
                && x.rowIndex - destInfo.Y == sourceCell.rowIndex - sourceInfo.Y
                && x.width == sourceCell.width && x.height == sourceCell.height) == null)
                {
                    sameMerge = false;
                }
            }

            if (!overrideMerge && !sameMerge)
            {
                return false;
            }

            // OrderBy is stable, so sorting by column and then by row leaves both arrays in
            // row-major order.
            clipboardCells = clipboardCells.OrderBy(x => x.colIndex).OrderBy(x => x.rowIndex).ToArray();
            dest = dest.OrderBy(x => x.colIndex).OrderBy(x => x.rowIndex).ToArray();
            // A single source value is written to every destination cell, after the destination is
            // unmerged if its merges differ.
            if (sourceInfo.width == 1 && sourceInfo.height == 1)
            {
                if (!sameMerge && !UnmergeCells(dest, ignoreReadOnly))
                {
                    return false;
                }
                foreach (CellInfo cell in dest)
                {
                    if (SetCellValue(cell.colIndex, cell.rowIndex, clipboardCells.First().value, ignoreReadOnly))
                    {
                        updated.Add(cell);
                    }
                }
                return true;
            }
            else if (sourceInfo.width == destInfo.width && sourceInfo.height == destInfo.height)
            {
                // Equal sizes: each destination cell takes the source cell at the same offset from
                // the top-left; with overrideMerge, cells are first merged to the source cell's
                // size.
                if (!sameMerge && !UnmergeCells(dest, ignoreReadOnly))
                {
                    return false;
                }
                foreach (CellInfo cell in dest)
                {
                    CellInfo sourceCell = clipboardCells.FirstOrDefault(x => x.colIndex - sourceInfo.X == cell.colIndex - destInfo.X && x.rowIndex - sourceInfo.Y == cell.rowIndex - destInfo.Y);
                    if (sourceCell != null)
                    {
                        if (overrideMerge)
                        {
                            if (sourceCell.width != cell.width || sourceCell.height != cell.height)
                            {
                                MergeCell(cell, sourceCell.width, sourceCell.height, out _, ignoreReadOnly, true);
                            }
                        }
                        if (SetCellValue(cell.colIndex, cell.rowIndex, sourceCell.value, ignoreReadOnly))
                        {
                            updated.Add(cell);
                        }
                    }
                }
                return true;
            }
            else if (sourceInfo.width == 1 && sourceInfo.height == destInfo.height)
            {
                if (!sameMerge && !UnmergeCells(dest, ignoreReadOnly))
                {
                    return false;
                }
                // One source column spread across a destination of the same height: every cell on
                // a destination row takes the source value from the matching row.
                foreach (CellInfo cell in dest)
                {
                    //should be left with n rows worth of cells
                    CellInfo sourceCell = clipboardCells.FirstOrDefault(x => x.rowIndex - sourceInfo.Y == cell.rowIndex - destInfo.Y);
                    if (sourceCell != null)
                    {
                        if (overrideMerge)
                        {
                            if (sourceCell.width != cell.width || sourceCell.height != cell.height)
                            {
                                MergeCell(cell, sourceCell.width, sourceCell.height, out _, ignoreReadOnly, true);
                            }
                        }
                        if (SetCellValue(cell.colIndex, cell.rowIndex, sourceCell.value, ignoreReadOnly))
                        {
                            updated.Add(cell);
                        }
                    }
                }
                return true;
            }
            else if (sourceInfo.height == 1 && sourceInfo.width == destInfo.width)
            {
                if (!sameMerge && !UnmergeCells(dest, ignoreReadOnly))
                {
                    return false;
                }
                // One source row spread down a destination of the same width: each destination
                // cell takes the source value from the matching column.
                foreach (CellInfo cell in dest)
                {
                    CellInfo sourceCell = clipboardCells.FirstOrDefault(x => x.colIndex - sourceInfo.X == cell.colIndex - destInfo.X);
                    if (sourceCell != null)
                    {
                        if (overrideMerge)
                        {
                            if (sourceCell.width != cell.width || sourceCell.height != cell.height)
                            {
                                MergeCell(cell, sourceCell.width, sourceCell.height, out _, ignoreReadOnly, true);
                            }
                        }
                        if (SetCellValue(cell.colIndex, cell.rowIndex, sourceCell.value, ignoreReadOnly))
                        {
                            updated.Add(cell);
                        }
                    }
                }
                return true;
            }
            else
            {
                // Sizes that fit none of the rules above write only where a destination cell sits
                // at the same offset with the same size as the source cell, and other source cells
                // are dropped. Example: a 2x2 source pasted into a 3x3 selection fills its
                // top-left 2x2 block.
                foreach (CellInfo cell in clipboardCells)
                {
                    uint xOff = cell.colIndex - sourceInfo.X;
                    uint yOff = cell.rowIndex - sourceInfo.Y;
                    CellInfo destCell = dest.FirstOrDefault(x => x.colIndex == destInfo.X + xOff && x.rowIndex == destInfo.Y + yOff && x.width == cell.width && x.height == cell.height);
                    if (destCell != null)
                    {
                        if (SetCellValue(destCell.colIndex, destCell.rowIndex, cell.value, ignoreReadOnly))
                        {
                            updated.Add(destCell);
                        }
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Returns the available columns count.
        /// </summary>
        /// <returns></returns>
        public int ColumnsCount()
        {
            // The count doubles as the next free index for new columns under the dense-index rule.
            if (columns == null) { return 0; }
            return columns.Count;
        }
        /// <summary>
        /// Returns the available rows count.
        /// </summary>
        /// <returns></returns>
        public int RowsCount()
        {
            // Also the next free row index, which CopyRow uses for the new row.
            if (rows == null) { return 0; }
            return rows.Count;
        }
        /// <summary>
        /// Returns the available groups count.
        /// </summary>
        /// <returns></returns>
        public int GroupsCount()
        {
            if (groups == null) { return 0; }
            return groups.Count;
        }

        /// <summary>
        /// Result of GatherSelectedCellsInfo: the top-left anchor position, the span between
        /// anchors, and flags for shape and group mix.
        /// </summary>
        public class SelectedCellsInfo
        {
            /// <summary>
            /// True only when every position inside the bounds is covered by some cell.
            /// </summary>
            public bool isRectangle = false;
            public bool multipleGroups = false;
            /// <summary>
            /// Top-left anchor position; for non-empty input the first cell always lowers the
            /// uint.MaxValue start values.
            /// </summary>
            public uint X = 0;
            public uint Y = 0;
            /// <summary>
            /// The defaults of 1 are what null or empty input reports.
            /// </summary>
            public uint width = 1;
            public uint height = 1;
        }
        /// <summary>
        /// Alignment and font parsed from one Excel Style element, looked up by ss:ID while pasted
        /// cells are read.
        /// </summary>
        private class CellStyleInfo
        {
            public HorizontalAlignments hAlign { get; set; }
            public VerticalAlignments vAlign { get; set; }
            public Font font { get; set; }

            /// <summary>
            /// Equality walks the public read-write properties by reflection, so adding a property
            /// adds it to the comparison.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is CellStyleInfo other)
                {
                    PropertyInfo[] props = GetType().GetProperties();
                    foreach (PropertyInfo pI in props)
                    {
                        if (pI.CanRead && pI.CanWrite && pI.GetValue(this) != pI.GetValue(other))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Joins the property values into a comma-separated string and hashes it, covering the
            /// same properties as Equals.
            /// </summary>
            public override int GetHashCode()
            {
                PropertyInfo[] props = GetType().GetProperties();
                string str = "";
                foreach (PropertyInfo pI in props)
                {
                    if (pI.CanRead && pI.CanWrite)
                    {
                        if (str != null) { str += ","; }
                        str += pI.GetValue(this).ToString();
                    }
                }
                return str.GetHashCode();
            }

            /// <summary>
            /// Both operators delegate to Equals on the left operand.
            /// </summary>
            public static bool operator ==(CellStyleInfo x, CellStyleInfo y)
            {
                return x.Equals(y);
            }

            public static bool operator !=(CellStyleInfo x, CellStyleInfo y)
            {
                return !x.Equals(y);
            }
        }
        #region Serialization
        /// <summary>
        /// Current assembly designer grid's save version.
        /// </summary>
        public const int CurrentVersion = 1;
        /// <summary>
        /// Defines data models for protobuf serialization.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="Version"></param>
        /// <returns></returns>
        public static RuntimeTypeModel DefineProductMetaInfo(RuntimeTypeModel model, int Version)
        {
            // A null model means protobuf-net's shared RuntimeTypeModel.Default, so the mapping
            // then applies to all default serialization in the process.
            model = model ?? RuntimeTypeModel.Default;

            model = MetaInfoVersion1(model);

            return model;
        }
        /// <summary>
        /// Defines data models for protobuf serialization version 1.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // Field numbers identify members in stored data, so changing or reusing one breaks
            // reading grids saved earlier. Each type is registered only if not yet defined, so
            // calling this again on the same model adds nothing.
            if (!model.IsDefined(typeof(EGrid)))
            {
                // With applyDefaultBehaviour false, protobuf-net infers nothing from attributes,
                // so only the members listed here are saved, the private map fields included.
                MetaType meta = model.Add(typeof(EGrid), false);
                meta.Add(1, "columns");
                meta.Add(2, "rows");
                meta.Add(3, "cells");
                meta.Add(4, "groups");
                meta.Add(5, "readOnly");
                meta.Add(6, "defaultVAlign");
                meta.Add(7, "defaultHAlign");
                meta.Add(8, "defaultFont");
                meta.Add(9, "defaultHeaderVAlign");
                meta.Add(10, "defaultHeaderHAlign");
                meta.Add(11, "defaultHeaderFont");

                // BeforeSerialize fills the text copies of values protobuf cannot store,
                // ClearSerializableData drops them after writing, and OnDeserialized rebuilds
                // typed values after reading.
                meta.SetCallbacks("BeforeSerialize", "ClearSerializableData", null, "OnDeserialized");
            }
            #region ColInfoTypes
            if (!model.IsDefined(typeof(ColInfo)))
            {
                MetaType meta0 = model.Add(typeof(ColInfo), false);
                meta0.Add(1, "colIndex");
                meta0.Add(2, "serializableDataType");
                meta0.Add(3, "serializableDefaultCellType");
                meta0.Add(4, "serializableDefaultValue");
                meta0.Add(5, "readOnly");
                meta0.Add(6, "headerText");
                meta0.Add(7, "visible");
                meta0.Add(8, "sizeMode");
                meta0.Add(9, "userCanResize");
                meta0.Add(10, "userCanMove");
                meta0.Add(11, "manualWidth");
                meta0.Add(12, "minWidth");
                meta0.Add(13, "multilineCells");
                meta0.Add(14, "multilineHeader");
                meta0.Add(15, "defaultVAlign");
                meta0.Add(16, "defaultHAlign");
                meta0.Add(17, "defaultFont");
                meta0.Add(18, "headerVAlign");
                meta0.Add(19, "headerHAlign");
                meta0.Add(20, "headerFont");
                meta0.Add(21, "serializableAdditionalInfo");

                // Sub-type tags share the number space of this type's fields, hence the start at
                // 100, clear of fields 1 to 21.
                meta0.AddSubType(100, typeof(MinMaxColInfo));
                meta0.AddSubType(101, typeof(ComboColInfo));

                MetaType meta1 = model.Add(typeof(MinMaxColInfo), false);
                meta1.Add(1, "serializableMin");
                meta1.Add(2, "serializableMax");

                MetaType meta2 = model.Add(typeof(ComboColInfo), false);
                meta2.Add(1, "serializableComboValues");

                meta2.AddSubType(100, typeof(PolesColInfo));

                // PolesColInfo maps no members of its own; its data travels through the
                // ComboColInfo and ColInfo fields.
                MetaType meta3 = model.Add(typeof(PolesColInfo), false);
            }
            #endregion
            #region RowInfoTypes
            if (!model.IsDefined(typeof(RowInfo)))
            {
                MetaType meta = model.Add(typeof(RowInfo), false);
                meta.Add(1, "rowIndex");
                meta.Add(2, "groupID");
                meta.Add(3, "readOnly");
                meta.Add(4, "visible");
                meta.Add(5, "serializableAdditionalInfo");
            }                                                               
            #endregion
            #region CellInfoTypes
            if (!model.IsDefined(typeof(CellInfo)))
            {
                MetaType meta = model.Add(typeof(CellInfo), false);
                meta.Add(1, "serializableValue");
                meta.Add(2, "colIndex");
                meta.Add(3, "rowIndex");
                meta.Add(4, "groupID");
                meta.Add(5, "width");
                meta.Add(6, "height");
                meta.Add(7, "readOnly");
                meta.Add(8, "vAlign");
                meta.Add(9, "hAlign");
                meta.Add(10, "font");
                meta.Add(11, "serializableAdditionalInfo");

                // ComboCellInfo adds only displayText; all other cell data uses the CellInfo
                // fields above.
                meta.AddSubType(100, typeof(ComboCellInfo));

                MetaType meta0 = model.Add(typeof(ComboCellInfo), false);
                meta0.Add(1, "displayText");
            }
            #endregion
            #region GroupInfoTypes
            if (!model.IsDefined(typeof(GroupInfo)))
            {
                MetaType meta = model.Add(typeof(GroupInfo), false);
                meta.Add(1, "id");
                meta.Add(2, "name");
                meta.Add(3, "startingRow");
                meta.Add(4, "height");
                meta.Add(5, "readOnly");
            }
            #endregion
            return model;
        }
        /// <summary>
        /// Saving stuff to allow serialization of the grid.
        /// </summary>
        public void BeforeSerialize()
        {
            // Stores types as FullName and values as ToString text, which OnDeserialized later
            // resolves and parses back. On loading, a default value whose text fails ConvertToType
            // is left unchanged, and such additional or combo values are dropped.
            foreach (ColInfo c in GetAllColumns())
            {
                c.serializableDataType = c.dataType == null ? "" : c.dataType.FullName;
                c.serializableDefaultCellType = c.dataType == null ? "" : c.defaultCellType.FullName;
                // A null default becomes an empty string, which on loading converts back only for
                // string columns.
                c.serializableDefaultValue = c.defaultValue == null ? "" : c.defaultValue.ToString();

                // Each additional value is stored as its runtime type's FullName paired with its
                // text.
                if (c.additionalInfo != null)
                {
                    c.serializableAdditionalInfo = new Dictionary<string, System.Collections.Generic.KeyValuePair<string, string>>();
                    foreach (string key in c.additionalInfo.Keys)
                    {
                        c.serializableAdditionalInfo.Add(key,
                            new KeyValuePair<string, string>(c.additionalInfo[key].GetType().FullName, c.additionalInfo[key].ToString()));
                    }
                }

                if (c is MinMaxColInfo m0)
                {
                    m0.serializableMin = m0.min.ToString();
                    m0.serializableMax = m0.max.ToString();
                }
                else if (c is ComboColInfo c2 && c2.comboValues != null)
                {
                    c2.serializableComboValues = new List<KeyValuePair<string, System.Collections.Generic.KeyValuePair<string, string>>>();
                    // Combo entries keep their label as the key and store the value as type name
                    // plus text.
                    foreach (System.ValueTuple<string, object> value in c2.comboValues)
                    {
                        c2.serializableComboValues.Add(new KeyValuePair<string, System.Collections.Generic.KeyValuePair<string, string>>
                            (value.Item1, new KeyValuePair<string, string>(value.Item2.GetType().FullName, value.Item2.ToString())));
                    }
                }
            }
            foreach (RowInfo r in GetAllRows())
            {
                if (r.additionalInfo != null)
                {
                    r.serializableAdditionalInfo = new Dictionary<string, System.Collections.Generic.KeyValuePair<string, string>>();
                    foreach (string key in r.additionalInfo.Keys)
                    {
                        r.serializableAdditionalInfo.Add(key,
                            new KeyValuePair<string, string>(r.additionalInfo[key].GetType().FullName, r.additionalInfo[key].ToString()));
                    }
                }
            }
            foreach (CellInfo c in GetAllCells())
            {
                // Cell values are stored as text and converted back with their column's dataType
                // when loading.
                c.serializableValue = c.value == null ? "" : c.value.ToString();

                if (c.additionalInfo != null)
                {
                    c.serializableAdditionalInfo = new Dictionary<string, System.Collections.Generic.KeyValuePair<string, string>>();
                    foreach (string key in c.additionalInfo.Keys)
                    {
                        c.serializableAdditionalInfo.Add(key,
                            new KeyValuePair<string, string>(c.additionalInfo[key].GetType().FullName, c.additionalInfo[key].ToString()));
                    }
                }
            }
        }
        /// <summary>
        /// Clear serializable data after saving the grid.
        /// </summary>
        public void ClearSerializableData()
        {
            // Resets every text copy to null so the in-memory grid does not keep
            // serialization-only data; it also runs at the end of OnDeserialized.
            foreach (ColInfo c in GetAllColumns())
            {
                c.serializableDataType = null;
                c.serializableDefaultCellType = null;
                c.serializableDefaultValue = null;
                c.serializableAdditionalInfo = null;
                if (c is MinMaxColInfo m0)
                {
                    m0.serializableMin = null;
                    m0.serializableMax = null;
                }
                else if (c is ComboColInfo c2)
                {
                    c2.serializableComboValues = null;
                }
            }
            foreach (RowInfo r in GetAllRows())
            {
                r.serializableAdditionalInfo = null;
            }
            foreach (CellInfo c in GetAllCells())
            {
                c.serializableValue = null;
                c.serializableAdditionalInfo = null;
            }
        }
        /// <summary>
        /// Rebuilding grid after loading it.
        /// </summary>
        public void OnDeserialized()
        {
            // Any map that loading left null is recreated so the lookups and checks below can run.
            if (columns == null) { columns = new ConcurrentDictionary<uint, ColInfo>(); }
            if (rows == null) { rows = new ConcurrentDictionary<uint, RowInfo>(); }
            if (cells == null) { cells = new ConcurrentDictionary<uint, ConcurrentDictionary<uint, CellInfo>>(); }
            if (groups == null) { groups = new ConcurrentDictionary<uint, GroupInfo>(); }

            // The id source is seeded from the highest stored group id, or from 0 when there are
            // no groups.
            int highestID = 0;
            foreach (GroupInfo g in groups.Values)
            {
                if (g.id > highestID) { highestID = (int)g.id; }
            }
            groupIDManager = new IDManager(highestID);

            foreach (ColInfo col in GetAllColumns())
            {
                // Types are resolved by FullName across every loaded assembly; the first assembly
                // that defines the name wins, and an unresolved name leaves dataType as it was.
                Assembly assemblyForColData = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetType(col.serializableDataType) != null);
                if (assemblyForColData != null)
                {
                    col.dataType = assemblyForColData.GetType(col.serializableDataType);
                }
                Assembly assemblyForDefaultCellData = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetType(col.serializableDefaultCellType) != null);
                if (assemblyForDefaultCellData != null)
                {
                    col.defaultCellType = assemblyForDefaultCellData.GetType(col.serializableDefaultCellType);
                }

                object converted = null;
                // The stored text becomes a value of the column's dataType through ConvertToType;
                // when that fails, defaultValue keeps whatever it held after loading.
                if (ConvertToType(col.serializableDefaultValue, col.dataType, out converted))
                {
                    col.defaultValue = converted;
                }
                if (col.serializableAdditionalInfo != null)
                {
                    col.additionalInfo = new Dictionary<string, object>();
                    foreach (string key in col.serializableAdditionalInfo.Keys)
                    {
                        Assembly assemblyForVal = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetType(col.serializableAdditionalInfo[key].Key) != null);
                        if (assemblyForVal != null)
                        {
                            Type type = assemblyForVal.GetType(col.serializableAdditionalInfo[key].Key);
                            if (ConvertToType(col.serializableAdditionalInfo[key].Value, type, out converted))
                            {
                                col.additionalInfo.Add(key, converted);
                            }
                        }
                    }
                }
                // Min and max are parsed with the column's dataType too, and a failed conversion
                // leaves the old value.
                if (col is MinMaxColInfo m0)
                {
                    if (ConvertToType(m0.serializableMin, col.dataType, out converted))
                    {
                        m0.min = converted;
                    }
                    if (ConvertToType(m0.serializableMax, col.dataType, out converted))
                    {
                        m0.max = converted;
                    }
                }
                else if (col is ComboColInfo c2 && c2.serializableComboValues != null)
                {
                    c2.comboValues = new List<(string, object)>();
                    foreach (KeyValuePair<string, System.Collections.Generic.KeyValuePair<string, string>> kp in c2.serializableComboValues)
                    {
                        Assembly assemblyForVal = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetType(kp.Value.Key) != null);
                        if (assemblyForVal != null)
                        {
                            Type type = assemblyForVal.GetType(kp.Value.Key);
                            if (ConvertToType(kp.Value.Value, type, out converted))
                            {
                                c2.comboValues.Add((kp.Key, converted));
                            }
                        }
                    }
                }
            }

            foreach (RowInfo row in GetAllRows())
            {
                object converted = null;
                if (row.serializableAdditionalInfo != null)
                {
                    row.additionalInfo = new Dictionary<string, object>();
                    foreach (string key in row.serializableAdditionalInfo.Keys)
                    {
                        Assembly assemblyForVal = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetType(row.serializableAdditionalInfo[key].Key) != null);
                        if (assemblyForVal != null)
                        {
                            Type type = assemblyForVal.GetType(row.serializableAdditionalInfo[key].Key);
                            if (ConvertToType(row.serializableAdditionalInfo[key].Value, type, out converted))
                            {
                                row.additionalInfo.Add(key, converted);
                            }
                        }
                    }
                }
            }

            foreach (CellInfo cell in GetAllCells())
            {
                object converted = null;

                ColInfo col = GetColumn(cell.colIndex);
                if (col != null)
                {
                    // Cell text is converted with its column's dataType; a cell whose column is
                    // missing or whose text does not convert keeps its value as loaded.
                    if (ConvertToType(cell.serializableValue, col.dataType, out converted))
                    {
                        cell.value = converted;
                    }
                }
                if (cell.serializableAdditionalInfo != null)
                {
                    cell.additionalInfo = new Dictionary<string, object>();
                    foreach (string key in cell.serializableAdditionalInfo.Keys)
                    {
                        Assembly assemblyForVal = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetType(cell.serializableAdditionalInfo[key].Key) != null);
                        if (assemblyForVal != null)
                        {
                            Type type = assemblyForVal.GetType(cell.serializableAdditionalInfo[key].Key);
                            if (ConvertToType(cell.serializableAdditionalInfo[key].Value, type, out converted))
                            {
                                cell.additionalInfo.Add(key, converted);
                            }
                        }
                    }
                }
            }

            // The text copies are no longer needed once every typed value is rebuilt.
            ClearSerializableData();

            // From here the loaded structure is checked, and any failure empties the whole grid
            // through ClearGrid and stops. First, each column and row must sit under its own
            // index.
            foreach (uint c in columns.Keys)
            {
                if (columns[c].colIndex != c)
                {
                    ClearGrid();
                    return;
                }
            }
            foreach (uint r in rows.Keys)
            {
                if (rows[r].rowIndex != r)
                {
                    ClearGrid();
                    return;
                }
            }
            // Row keys must be dense from 0; keys 0, 1 and 3 fail because 2 is missing.
            for (uint r = 0; r < rows.Count; r++)
            {
                if (!rows.ContainsKey(r))
                {
                    ClearGrid();
                    return;
                }
            }
            // Every cell key must lie inside the column and row counts and match the cell's own
            // indexes.
            foreach (uint c in cells.Keys)
            {
                if (c >= columns.Count) { ClearGrid(); return; }
                foreach (uint r in cells[c].Keys)
                {
                    if (r >= rows.Count) { ClearGrid(); return; }
                    CellInfo cell = GetCell(c, r);
                    if (cell != null)
                    {
                        if (cell.colIndex != c || cell.rowIndex != r)
                        {
                            ClearGrid();
                            return;
                        }
                    }
                }
            }
            // Column keys must also be dense from 0, the rule that GetAllColumns and CreateColumn
            // depend on.
            for (uint c = 0; c < columns.Count; c++)
            {
                if (!columns.ContainsKey(c))
                {
                    ClearGrid();
                    return;
                }
            }
        }
        #endregion
    }
}
