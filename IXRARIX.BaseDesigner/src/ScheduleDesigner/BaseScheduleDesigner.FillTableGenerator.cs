/*
 * Fills the schedule designer's SuperGrid with one row per product count, grouped and nested as
 * the schedule requires. FillTableGenerator is driven through its ScheduleGenerator overrides:
 * InitializeGeneration clears the grid and sets column visibility and widths, then AddGroup,
 * AddRow, AddCat5FirstRow and AddCat5SubRow add rows, and FinalizeGeneration applies what was
 * learned along the way. The currentGroup and needToShowFirstCol fields carry state between these
 * calls, so each group's rows must be added right after its AddGroup call. Product group and
 * symbol group rows get child rows, built by counting the product inserts placed in the project.
 * returnSortedColum finds the grid column that matches the user's saved sort column.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Project;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using System.Xml.Linq;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;
    public partial class BaseScheduleDesigner : BaseDesigner
    {
        /// <summary>
        /// Picks the sort column name from the user's scheduleSortingColumn; when that is null it
        /// uses "Label" if ProjectProductSorting is Label and "Catalog" otherwise. The name is
        /// matched against each column's Tag, not its header text, and the first match is returned.
        /// For example, with no saved column and catalog sorting, the column tagged "Catalog" is
        /// returned, or null if no column has that tag.
        /// </summary>
        public GridColumn returnSortedColum()
        {
            string sortedColumnHeaderName = Project.Project.Instance.settings.User.scheduleSortingColumn ?? (Project.Project.Instance.settings.User.ProjectProductSorting == BaseToolBoxPanel.Sorting.Label
                    ? "Label"
                    : "Catalog");
            foreach (GridColumn column in superGridControl1.PrimaryGrid.Columns)
            {
                // The as cast gives null for a Tag that is not a string, so such columns never
                // match.
                if (column.Tag as string == sortedColumnHeaderName)
                    return column;
            }
            return null;
        }

        public partial class FillTableGenerator : ScheduleGenerator
        {
            /// <summary>
            /// The owning designer; every method writes into its grid, columns and helpers.
            /// </summary>
            public BaseScheduleDesigner designer;
            /// <summary>
            /// Receives the rows added by AddRow and the Cat5 methods. When it is null those rows
            /// go straight into the primary grid. AddGroup sets it.
            /// </summary>
            public GridGroup currentGroup;
            /// <summary>
            /// Set by AddRow when a product group row or a symbol group row is added.
            /// FinalizeGeneration copies it onto colFirst's visibility.
            /// </summary>
            public bool needToShowFirstCol;

            public FillTableGenerator(BaseScheduleDesigner Designer)
            {
                designer = Designer;
            }

            /// <summary>
            /// Must run before any rows are added, because it clears the grid and resets the
            /// per-run state.
            /// </summary>
            public override void InitializeGeneration()
            {
                // Reset so that only the rows of this run decide whether colFirst is shown.
                needToShowFirstCol = false;



                // Calls the designer's resize handler with null sender and event arguments to redo
                // the layout before filling.
                designer.superGridControl1_Resize(null, null);

                // Drops every group and row left from the previous run.
                designer.superGridControl1.PrimaryGrid.Rows.Clear();
                designer.superGridControl1.PrimaryGrid.ShowRowHeaders = false;
                designer.superGridControl1.PrimaryGrid.ShowGroupUnderline = false;
                designer.superGridControl1.PrimaryGrid.UseAlternateRowStyle = false;

                // The Qty and spares columns are shown in gray, and the spares column cannot be
                // edited.
                designer.superGridControl1.PrimaryGrid.Columns["Qty"].CellStyles.Default.TextColor = designer.superGridControl1.DefaultVisualStyles.CellStyles.Default.TextColor;
                designer.superGridControl1.PrimaryGrid.Columns["Qty"].CellStyles.Default.TextColor = Color.Gray;
                designer.superGridControl1.PrimaryGrid.Columns[SparesGroupName].CellStyles.Default.TextColor = Color.Gray;
                designer.superGridControl1.PrimaryGrid.Columns[SparesGroupName].AllowEdit = false;

                // Padding added to the image size for the three image column widths. For example,
                // an imageSize of 32 gives a width of 52.
                const int extraMargin = 20;

                // Every branch ends at the ByDesign case, which sets the image column widths.
                // Sorting by room hides the Rooms column and sorting by phase hides the Phase
                // column. Each hidden column is also removed from the user's saved list of visible
                // columns.
                switch (Project.Project.Instance.settings.User.scheduleSortType)
                {
                    case ProductManager.SortingType.ByRoom:
                        designer.superGridControl1.PrimaryGrid.Columns["Rooms"].Visible = false;
                        Project.Project.Instance.settings.User.scheduleVisibleColumns.Remove("Rooms");
                        goto case ProductManager.SortingType.ByDesign;
                    case ProductManager.SortingType.ByPhase:
                        designer.superGridControl1.PrimaryGrid.Columns["Phase"].Visible = false;
                        Project.Project.Instance.settings.User.scheduleVisibleColumns.Remove("Phase");
                        goto case ProductManager.SortingType.ByDesign;
                    // Reached by any sort type other than ByRoom, ByPhase and ByDesign. The spares
                    // column takes the project font color. If that column is already visible, the
                    // scan below is skipped.
                    default:
                        designer.superGridControl1.PrimaryGrid.Columns[SparesGroupName].AllowEdit = false;
                        designer.superGridControl1.PrimaryGrid.Columns[SparesGroupName].CellStyles.Default.TextColor = Project.Project.Instance.settings.FontColor;
                        if (designer.superGridControl1.PrimaryGrid.Columns[SparesGroupName].Visible)
                            goto case ProductManager.SortingType.ByDesign;

                        // The first list that holds a count with Spares above zero makes the
                        // spares column visible and adds it to the saved visible columns. If no
                        // count has spares, the column's visibility stays as it was.
                        foreach (List<ProductCount> pcList in productCounts.Values)
                        {
                            if (pcList.FirstOrDefault(x => x.Spares > 0) != null)
                            {
                                designer.superGridControl1.PrimaryGrid.Columns[SparesGroupName].Visible = true;
                                Project.Project.Instance.settings.User.scheduleVisibleColumns.Add(SparesGroupName);
                                goto case ProductManager.SortingType.ByDesign;
                            }
                        }
                        goto case ProductManager.SortingType.ByDesign;
                    // The shared tail for all sort types. The Symbol, Riser and Image columns are
                    // sized to fit images of designer.imageSize.
                    case ProductManager.SortingType.ByDesign:

                        designer.superGridControl1.PrimaryGrid.Columns["Symbol"].Width = designer.imageSize + extraMargin;
                        designer.superGridControl1.PrimaryGrid.Columns["Riser"].Width = designer.imageSize + extraMargin;
                        designer.superGridControl1.PrimaryGrid.Columns["Image"].Width = designer.imageSize + extraMargin;
                        break;
                }
            }

            /// <summary>
            /// Runs after all rows are added. colFirst is shown only if this run added a product
            /// group or symbol group row.
            /// </summary>
            public override void FinalizeGeneration()
            {
                designer.colFirst.Visible = needToShowFirstCol;

                // Row sorting is turned off, selection UI is disabled, and the designer then
                // restyles the PDF column cells and sets up its replace-with-favorite button.
                designer.superGridControl1.PrimaryGrid.KeepRowsSorted = false;
                designer.EnableSelectionUI(false);
                designer.SetPDFColCellStyles();
                designer.SetupReplWFavBtn();
            }

            /// <summary>
            /// When sorting by design, the controls group gets no group row. currentGroup is set to
            /// null, so the rows that follow go to the top level of the grid. Any other name
            /// creates an expanded group that becomes the target for later rows.
            /// </summary>
            public override void AddGroup(string GroupName)
            {
                if (Project.Project.Instance.settings.User.scheduleSortType == ProductManager.SortingType.ByDesign && GroupName == ControlsGroupName)
                {
                    currentGroup = null;
                    return;
                }
                currentGroup = MakeGridGroup(GroupName);
                designer.superGridControl1.PrimaryGrid.Rows.Add(currentGroup);
            }

            /// <summary>
            /// The GridRow values follow the column order. They are: a blank first cell, the ID and
            /// the label, the symbol image built with the flag true and then false, the product
            /// image resized to a square of imageSize, then quantity, spares and the other product
            /// fields. The Tag keeps the ProductCount. After the row is placed, its child rows
            /// depend on its kind: a product group, a symbol group that is not a DC hub, or a plain
            /// product with sub-products.
            /// </summary>
            public override void AddRow(ProductCount pc)
            {
                Image customLegendImage = GetCustomLegendImage(pc);
                GridRow comparingRow = new GridRow("", pc.ProductID, pc.Label, designer.ProductSymbolImage(pc.product, true, designer.imageSize, false), designer.ProductSymbolImage(pc.product, false, designer.imageSize, false), ResizeImage(pc.Image, designer.imageSize, designer.imageSize),
                                                   pc.Quantity, pc.Spares, pc.Category, pc.Catalog, pc.Description, pc.product.IsEmergency, pc.product.IsCritical, pc.Manufacturer, pc.product.AgileDivision, pc.product.Voltage, pc.product.Wattage, designer.PDFColText(pc.product), "", customLegendImage, pc.RoomNames, pc.PhaseNames)
                {
                    Tag = pc
                };
                // Quantity comes from the counts, so its cell is read-only.
                comparingRow.Cells[designer.colQty.ColumnIndex].AllowEdit = false;
                designer.SetCustomLegendImageCellPadding(comparingRow, customLegendImage);
                // The row goes into the current group, or into the grid itself when no group is
                // open.
                if (currentGroup == null)
                    designer.superGridControl1.PrimaryGrid.Rows.Add(comparingRow);
                else
                    currentGroup.Rows.Add(comparingRow);
                // A product group row is fully read-only. Its child rows list the products placed
                // inside that group.
                if (pc.product.IsProductGroup)
                {
                    needToShowFirstCol = true;
                    comparingRow.AllowEdit = false;
                    foreach (GridCell gridCell in comparingRow.Cells)
                        gridCell.AllowEdit = false;
                    comparingRow.Cells[designer.colEM.ColumnIndex].AllowEdit = false;
                    comparingRow.Cells[designer.colCrit.ColumnIndex].AllowEdit = false;
                    comparingRow.Cells[designer.gridColumn13.ColumnIndex].AllowEdit = false;
                    comparingRow.Cells[designer.colCustomLegendImg.ColumnIndex].AllowEdit = false;
                    comparingRow.Cells[designer.colVoltage.ColumnIndex].AllowEdit = false;
                    comparingRow.Cells[designer.colWattage.ColumnIndex].AllowEdit = false;

                    // Finds the group whose GroupProdID equals this row's product ID. If there is
                    // none, the row gets no child rows.
                    ProductGroupManager.ProductGroup pg = Project.Project.Instance.ProdGroupManager.ProductGroups.Values.FirstOrDefault(x => x.GroupProdID == pc.ProductID);
                    if (pg != null)
                    {
                        // Holds one count per distinct product ID. Duplicates are found by the
                        // linear search on ProductID, not by the set's own equality. For example,
                        // three inserts of product A and one of B give A a quantity of 3 and B a
                        // quantity of 1.
                        HashSet<ProductCount> pgCounts = new HashSet<ProductCount>();

                        // ProdInsertLookup lists, for each group ID, the drawing entities placed
                        // for that group.
                        if (Project.Project.Instance.ProdGroupManager.ProdInsertLookup.ContainsKey(pg.ID))
                        {
                            foreach (DrawingEntity drawingEntity in Project.Project.Instance.ProdGroupManager.ProdInsertLookup[pg.ID])
                            {
                                // Each entity is resolved to its product insert through the
                                // drawing ID and the entity ID. Entities with no insert are
                                // skipped.
                                ProductInsert prodIns = Project.Project.Instance.GetProductInsert(drawingEntity.DrawingID, drawingEntity.EntityID);
                                if (prodIns != null)
                                {
                                    ProductCount foundcount = pgCounts.FirstOrDefault(x => x.ProductID == prodIns.ProductID);
                                    if (foundcount != null)
                                        foundcount.Quantity++;
                                    else
                                    {
                                        // A product ID that the schedule does not know is skipped.
                                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(prodIns.ProductID);
                                        if (prod == null)
                                            continue;
                                        // A symbol group nested in the product group is expanded
                                        // one level. Each product pair in its insert is counted by
                                        // product ID, so the symbol group gets no child row of its
                                        // own.
                                        if (prod.IsSymbolGroup && !prod.IsDCHub())
                                        {
                                            if (Project.Project.Instance.SymGroupManager.GetGroup(prod.ID) is SymbolGroup sg)
                                            {
                                                //symbol group inside product group, go one level deeper
                                                foreach (var pair in sg.GetInsertProductPairsForGroupInsert(drawingEntity.DrawingID, prodIns.ID))
                                                {
                                                    foundcount = pgCounts.FirstOrDefault(x => x.ProductID == pair.Item1.ID);
                                                    if (foundcount != null)
                                                        foundcount.Quantity++;
                                                    else
                                                    {
                                                        foundcount = new ProductCount(pair.Item1, 1);
                                                        pgCounts.Add(foundcount);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            foundcount = new ProductCount(prod, 1);
                                            pgCounts.Add(foundcount);

                                        }
                                    }
                                }
                            }
                        }

                        // Child rows are built in Label order through StringHelper. If no inserts
                        // were counted, the row is collapsed and its children are cleared instead.
                        if (pgCounts.Count > 0)
                        {
                            foreach (ProductCount pgCount in StringHelper.sortCollectionByProperty(pgCounts, "Label"))
                            {
                                Image pgImage = GetCustomLegendImage(pc);
                                // The manufacturer is cut to 50 characters, and the designer is
                                // warned each time this happens. For example, a 62-character name
                                // keeps its first 50 characters.
                                string pgManufacturer = pgCount.Manufacturer ?? string.Empty;
                                if (pgManufacturer.Length > 50)
                                {
                                    pgManufacturer = pgManufacturer.Substring(0, 50);
                                    designer.WarnManufacturerTruncated();
                                }
                                // The Tag keeps the child count. The emergency flag comes from the
                                // parent product, not from the child.
                                GridRow pgRow = new GridRow("", pgCount.ProductID, pgCount.Label, designer.ProductSymbolImage(pgCount.product, true, designer.imageSize, false), designer.ProductSymbolImage(pgCount.product, false, designer.imageSize, false),
                                                            ResizeImage(pgCount.Image, designer.imageSize, designer.imageSize),
                                                            pgCount.Quantity, pgCount.Spares, pgCount.Category, pgCount.Catalog, pgCount.Description, pc.product.IsEmergency, pgCount.product.IsCritical, pgManufacturer,
                                                            pgCount.product.AgileDivision, pgCount.product.Voltage, pgCount.product.Wattage, designer.PDFColText(pgCount.product), "", customLegendImage, pgCount.RoomNames, pgCount.PhaseNames)
                                {
                                    Tag = pgCount
                                };
                                // Child rows use the alternate row color for both background
                                // colors. All their cells are read-only except the spec sheet
                                // cell.
                                pgRow.CellStyles.Default.Background.Color1 = Project.Project.Instance.settings.SOO2GridAlternateRowColor;
                                pgRow.CellStyles.Default.Background.Color2 = Project.Project.Instance.settings.SOO2GridAlternateRowColor;
                                pgRow.AllowSelection = true;
                                foreach (GridCell gridCell in pgRow.Cells)
                                    gridCell.AllowEdit = false;
                                pgRow.Cells[designer.colSpecSheet.ColumnIndex].AllowEdit = true;
                                designer.SetCustomLegendImageCellPadding(pgRow, pgImage);
                                comparingRow.Rows.Add(pgRow);
                            }
                            // Tree buttons are turned on for the whole grid so that expanded
                            // children can be collapsed.
                            designer.superGridControl1.PrimaryGrid.ShowTreeButtons = true;
                            comparingRow.Expanded = true;
                        }
                        else
                        {
                            // No inserts were counted, so the group row is left collapsed and with
                            // no child rows.
                            comparingRow.Expanded = false;
                            comparingRow.Rows.Clear();
                        }
                    }
                }
                else if (pc.product.IsSymbolGroup && !pc.product.IsDCHub())
                {
                    needToShowFirstCol = true;
                    for (int index = 0; index < comparingRow.Cells.Count; ++index)
                    {
                        if (index != designer.colSymbol.ColumnIndex && index != designer.colLabel.ColumnIndex)
                            comparingRow.Cells[index].AllowEdit = false;
                    }
                    // The counts come from the group's internal drawing. Every product insert held
                    // by that drawing's entity manager is tallied by product ID. Null entries and
                    // products unknown to the schedule are skipped, and nested groups are not
                    // expanded.
                    SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroup(pc.ProductID);
                    if (group != null)
                    {
                        HashSet<ProductCount> pgCounts = new HashSet<ProductCount>();
                        BaseDesignerData data = Project.Project.Instance.GetDrawingData(group.InternalDrawID);
                        if (data != null && data.EntMgr != null)
                        {
                            ProductInsert[] productInsertArray = data.EntMgr.GetAllProducts();
                            for (int index = 0; index < productInsertArray.Length; ++index)
                            {
                                ProductInsert prod = productInsertArray[index];
                                if (prod != null)
                                {
                                    ProductCount count = pgCounts.FirstOrDefault(x => x.ProductID == prod.ProductID);
                                    if (count != null)
                                        ++count.Quantity;
                                    else if (Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID) is Product prod1)
                                    {
                                        count = new ProductCount(prod1, 1);
                                        pgCounts.Add(count);
                                    }
                                }
                            }
                        }
                        // Child rows are built as in the product group branch. When nothing is
                        // counted, the row is left without children and its expansion is
                        // unchanged.
                        if (pgCounts.Count > 0)
                        {
                            foreach (ProductCount pgCount in StringHelper.sortCollectionByProperty<ProductCount>(pgCounts, "Label"))
                            {
                                Image pgImage = GetCustomLegendImage(pc);
                                string pgManufacturer = pgCount.Manufacturer ?? string.Empty;
                                if (pgManufacturer.Length > 50)
                                {
                                    pgManufacturer = pgManufacturer.Substring(0, 50);
                                    designer.WarnManufacturerTruncated();
                                }
                                GridRow pcRow = new GridRow("", pgCount.ProductID, pgCount.Label, designer.ProductSymbolImage(pgCount.product, true, designer.imageSize, false), designer.ProductSymbolImage(pgCount.product, false, designer.imageSize, false),
                                                            ResizeImage(pgCount.Image, designer.imageSize, designer.imageSize),
                                                            pgCount.Quantity, pgCount.Spares, pgCount.Category, pgCount.Catalog, pgCount.Description, pc.product.IsEmergency, pgCount.product.IsCritical, pgManufacturer,
                                                            pgCount.product.AgileDivision, pgCount.product.Voltage, pgCount.product.Wattage, designer.PDFColText(pgCount.product), "", customLegendImage, pgCount.RoomNames, pgCount.PhaseNames)
                                {
                                    Tag = pgCount
                                };
                                pcRow.CellStyles.Default.Background.Color1 = Project.Project.Instance.settings.SOO2GridAlternateRowColor;
                                pcRow.CellStyles.Default.Background.Color2 = Project.Project.Instance.settings.SOO2GridAlternateRowColor;
                                pcRow.AllowSelection = true;
                                foreach (GridCell gridCell in pcRow.Cells)
                                    gridCell.AllowEdit = false;
                                pcRow.Cells[designer.colSpecSheet.ColumnIndex].AllowEdit = true;
                                designer.SetCustomLegendImageCellPadding(pcRow, pgImage);
                                comparingRow.Rows.Add(pcRow);
                            }
                            designer.superGridControl1.PrimaryGrid.ShowTreeButtons = true;
                            comparingRow.Expanded = true;
                        }
                    }
                }
                else
                {
                    // A plain product gets child rows only from its subProducts. When that list is
                    // null or empty, the method returns with the row already added.
                    if (pc.subProducts == null || pc.subProducts.Count <= 0)
                        return;

                    // Sub-product rows have no second symbol image, no product image, no PDF text
                    // and no legend image. Their manufacturer is not shortened, and they can be
                    // neither edited nor selected.
                    foreach (ProductCount pgCount in pc.subProducts)
                    {
                        GridRow pcRow = new GridRow("", pgCount.ProductID, pgCount.Label, designer.ProductSymbolImage(pgCount.product, true, designer.imageSize, true), null, null,
                                                    pgCount.Quantity, pgCount.Spares, pgCount.Category, pgCount.Catalog, pgCount.Description, pc.product.IsEmergency, pgCount.product.IsCritical, pgCount.Manufacturer, pgCount.product.AgileDivision, pgCount.product.Voltage, pgCount.product.Wattage, "", "", null, pgCount.RoomNames, pgCount.PhaseNames)
                        {
                            Tag = pgCount
                        };
                        pcRow.CellStyles.Default.Background.Color1 = Project.Project.Instance.settings.SOO2GridAlternateRowColor;
                        pcRow.CellStyles.Default.Background.Color2 = Project.Project.Instance.settings.SOO2GridAlternateRowColor;
                        pcRow.AllowEdit = false;
                        pcRow.AllowSelection = false;
                        comparingRow.Rows.Add(pcRow);
                    }
                    comparingRow.Expanded = true;
                }
            }

            /// <summary>
            /// Adds the main row for one entry of pc.QuantityDetail, looked up by the cable length.
            /// The quantity is rounded up to a whole number, so 12.2 becomes 13. The emergency and
            /// critical flags are false, the manufacturer is blank, and the room and phase read
            /// "NA".
            /// </summary>
            public override void AddCat5FirstRow(ProductCount pc, double length)
            {
                Image customLegendImage = GetCustomLegendImage(pc);
                GridRow comparingRow1 = new GridRow("", pc.ProductID, pc.Label, designer.ProductSymbolImage(pc.product, true, designer.imageSize, false), designer.ProductSymbolImage(pc.product, false, designer.imageSize, false),
                                                    ResizeImage(pc.Image, designer.imageSize, designer.imageSize), (int)Math.Ceiling(pc.QuantityDetail[length].Quantity), pc.QuantityDetail[length].Spares, pc.Category,
                                                    pc.QuantityDetail[length].Catalog, pc.QuantityDetail[length].Description, false, false, "", pc.product.AgileDivision, pc.product.Voltage, pc.product.Wattage, designer.PDFColText(pc.product), "", customLegendImage, "NA", "NA")
                {
                    Tag = pc
                };
                comparingRow1.Cells[designer.colQty.ColumnIndex].AllowEdit = false;
                // The spares cell keeps the length key in its Tag, so it can be tied back to its
                // QuantityDetail entry.
                comparingRow1.Cells[designer.colSpares.ColumnIndex].Tag = length;
                // The row is made tall enough for the symbol images. Like AddRow, it goes into
                // currentGroup when one is open.
                comparingRow1.RowHeight = 64;
                designer.SetCustomLegendImageCellPadding(comparingRow1, customLegendImage);
                if (currentGroup == null)
                    designer.superGridControl1.PrimaryGrid.Rows.Add(comparingRow1);
                else
                    currentGroup.Rows.Add(comparingRow1);
            }

            /// <summary>
            /// Builds the same length-based row without the symbol images or PDF text, and at a
            /// smaller height of 24. The spares cell again keeps the length in its Tag.
            /// </summary>
            public override void AddCat5SubRow(ProductCount pc, double length)
            {
                Image customLegendImage = GetCustomLegendImage(pc);
                GridRow comparingRow1 = new GridRow("", pc.ProductID, pc.Label, null, null, ResizeImage(pc.Image, designer.imageSize, designer.imageSize),
                                                    (int)Math.Ceiling(pc.QuantityDetail[length].Quantity), pc.QuantityDetail[length].Spares, pc.Category, pc.QuantityDetail[length].Catalog,
                                                    pc.QuantityDetail[length].Description, false, false, "", pc.product.AgileDivision, pc.product.Voltage, pc.product.Wattage, "", "", customLegendImage, "NA", "NA")
                {
                    Tag = pc,
                    RowHeight = 24
                };
                comparingRow1.Cells[designer.colQty.ColumnIndex].AllowEdit = false;
                comparingRow1.Cells[designer.colSpares.ColumnIndex].Tag = length;
                designer.SetCustomLegendImageCellPadding(comparingRow1, customLegendImage);
                if (currentGroup == null)
                    designer.superGridControl1.PrimaryGrid.Rows.Add(comparingRow1);
                else
                    currentGroup.Rows.Add(comparingRow1);
            }

            /// <summary>
            /// Group rows start expanded, and their text is indented by three leading spaces.
            /// </summary>
            private GridGroup MakeGridGroup(string s)
            {
                GridGroup gridGroup = new GridGroup
                {
                    Expanded = true,
                    Text = "   " + s
                };
                return gridGroup;
            }
        }
    }
}
