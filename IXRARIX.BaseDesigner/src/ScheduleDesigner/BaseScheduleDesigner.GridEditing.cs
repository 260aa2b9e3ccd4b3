/*
 * Handles in-place editing of the schedule grid: it locks cells of rows nested under a product
 * group, commits spec sheet and catalog edits, and applies per-column value changes to the
 * schedule's products and their drawings. BeginEdit and CellActivated let rows under a product
 * group be edited only in the Spec Sheet column or an unnamed column. BeginEdit also hooks the
 * spec sheet combo's SelectedIndexChanged and, for the default wire's Catalog cell, the grid's
 * EndEdit. Choosing "Select File" opens a PDF picker, copies the file through
 * schedule.SetManualSpecSheet, and UpdateSpecSheetRecursively writes the name into the rows of
 * that product. CellValueChanged writes the new value to the product, detaching itself while it
 * rewrites sibling cells, then flags that product's drawing entities for refresh and marks the
 * project dirty.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using System.Windows.Forms;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    public partial class BaseScheduleDesigner : BaseDesigner
    {
        /// <summary>
        /// Runs before a cell editor opens and decides whether the edit may proceed. It also
        /// attaches the handlers that later commit spec sheet and default-wire catalog edits. Any
        /// exception cancels the edit instead of letting it reach the grid.
        /// </summary>
        private void SuperGridControl1_BeginEdit(object sender, GridEditEventArgs e)
        {
            try
            {
                // The lock applies only to rows that carry a ProductCount and whose parent row is
                // a product group. Top-level rows and the group row itself stay fully editable.
                if (e.GridCell?.GridRow?.Tag is ProductCount)
                {
                    // The cast to GridElement gives access to Parent. A row directly under the
                    // panel has no GridRow parent, so the pattern match fails and no lock is
                    // applied.
                    if (((GridElement)e.GridCell.GridRow).Parent is GridRow gridRow
                        && gridRow.Tag is ProductCount productCount && productCount.product.IsProductGroup)
                    {
                        string columnName = e.GridCell.GridColumn.Name;
                        // Inside a product group, only the Spec Sheet column and a column with an
                        // empty name are editable. For example, editing Label on a member row is
                        // cancelled here, while Spec Sheet continues on.
                        if (!string.Equals(columnName, "Spec Sheet", StringComparison.OrdinalIgnoreCase)
                            && !string.Equals(columnName, "", StringComparison.OrdinalIgnoreCase))
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                if (e.GridCell.GridColumn.Name == "Spec Sheet")
                {
                    if (e.EditControl is GridComboBoxExEditControl combo)
                    {
                        // Removing the handler before adding it keeps at most one subscription on
                        // this combo, even when BeginEdit runs again for the same edit control.
                        // Without it, one "Select File" pick could open the file dialog several
                        // times.
                        combo.SelectedIndexChanged -= this.SpecSheetCombo_SelectedIndexChanged;
                        combo.SelectedIndexChanged += this.SpecSheetCombo_SelectedIndexChanged;
                    }
                }

                // The hidden ID column links the row to a schedule product. A missing or non-int
                // value throws, and the catch then cancels the edit.
                int id = (int)e.GridCell.GridRow.Cells[colID.ColumnIndex].Value;
                Product product = schedule.GetProduct(id);

                // Only the schedule's default wire type, and only when CanEdit allows it, gets
                // special Catalog handling. Every other product edits Catalog through
                // CellValueChanged.
                if ((product != null) && (product.Type == Product.ObjectType.Wire) && (CanEdit(product)) && (id == schedule.GetDefaultWireType(true).ID))
                {
                    if (e.GridCell.GridColumn.Name == "Catalog")
                    {
                        // EndEdit is attached only for this case, and SuperGridControl1_EndEdit
                        // detaches it again after committing the default wire's catalog.
                        superGridControl1.EndEdit += new EventHandler<GridEditEventArgs>(this.SuperGridControl1_EndEdit);
                        // Seeds the editor with the stored catalog rather than the cell's
                        // displayed text.
                        e.EditControl.EditorValue = product.Catalog;
                    }
                }

            }
            catch
            {
                e.Cancel = true;
            }

        }

        /// <summary>
        /// Reacts only when the combo shows "Select File", compared case-insensitively after
        /// trimming. It lets the user pick a PDF for the product in the active row. Whatever the
        /// result, it ends by setting the combo text back to the product's stored spec sheet.
        /// </summary>
        private void SpecSheetCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var combo = sender as GridComboBoxExEditControl;
            if (combo == null) return;

            string current = (combo.Text ?? "").Trim();
            if (!string.Equals(current, "Select File", StringComparison.OrdinalIgnoreCase))
                return;

            // The file goes to the product of the grid's active cell, not to anything carried by
            // the combo itself. Without an active row or a ProductCount tag, nothing happens, and
            // the combo keeps its "Select File" text.
            var activeCell = superGridControl1.PrimaryGrid.ActiveCell;
            if (activeCell == null || activeCell.GridRow == null) return;

            if (!(activeCell.GridRow.Tag is ProductCount pc) || pc.product == null)
                return;

            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Select Specsheet PDF File";
                dlg.Multiselect = false;
                dlg.Filter = "PDF Files (*.pdf)|*.pdf";

                // The pick is used only if the dialog returns OK and the chosen file also passes
                // VerifyFileFilter.
                if (dlg.ShowDialog() == DialogResult.OK && DesignerClasses.OpenFileDialogResultVerification.VerifyFileFilter(dlg))
                {
                    // SetManualSpecSheet reports success as a bool. On false, a warning is shown
                    // and this handler changes neither the product nor the cell.
                    if (!schedule.SetManualSpecSheet(pc.product, dlg.FileName))
                    {
                        UI.ShowMessageBox(
                            "Spec Sheet Not Copied",
                            "Unable to set Spec Sheet. Product may not support custom specsheets",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        // Only the bare file name is stored and displayed. For example, a full
                        // path ending in "lamp.pdf" becomes "lamp.pdf".
                        string fileNameOnly = Path.GetFileName(dlg.FileName);
                        pc.product.SpecSheetFile = fileNameOnly;
                        UpdateSpecSheetDropdown(pc.product);

                        // The handler is detached while the selection is set in code so that the
                        // assignment does not run this handler again.
                        combo.SelectedIndexChanged -= this.SpecSheetCombo_SelectedIndexChanged;
                        combo.SelectedItem = fileNameOnly;
                        combo.SelectedIndexChanged += this.SpecSheetCombo_SelectedIndexChanged;

                        activeCell.Value = fileNameOnly;
                        // Restores the normal font colour, since an unset spec sheet is shown in
                        // red by SuperGridControl1_EndEdit.
                        activeCell.CellStyles.Default.TextColor = IXRARIX.Project.Project.Instance.settings.FontColor;
                        // Copies the new name to the other rows that show the same product ID, so
                        // duplicate rows and nested rows stay in step.
                        UpdateSpecSheetRecursively(
                            superGridControl1.PrimaryGrid,
                            pc.ProductID,
                            fileNameOnly
                        );
                        UI.SetIsDirtyTrue();
                    }
                }
            }

            // This runs after a cancelled dialog, a failed copy and a success alike. The combo
            // therefore never stays on "Select File": it shows the stored file name, or "Not
            // Selected" when SpecSheetFile is null.
            combo.SelectedIndexChanged -= this.SpecSheetCombo_SelectedIndexChanged;
            combo.Text = pc.product.SpecSheetFile ?? "Not Selected";
            combo.SelectedIndexChanged += this.SpecSheetCombo_SelectedIndexChanged;
        }

        /// <summary>
        /// Applies the product-group lock when a cell gains focus as well as when it is edited.
        /// Clearing the active cell leaves no cell selected in a locked column of a member row.
        /// </summary>
        private void SuperGridControl1_CellActivated(object sender, GridCellActivatedEventArgs e)
        {
            if (e.NewActiveCell?.GridRow?.Tag is ProductCount)
            {
                if (e.NewActiveCell.GridRow.Parent is GridRow parentRow
                    && parentRow.Tag is ProductCount parentProductCount
                    && parentProductCount.product.IsProductGroup)
                {
                    string columnName = e.NewActiveCell.GridColumn.Name;

                    if (!string.Equals(columnName, "Spec Sheet", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(columnName, "", StringComparison.OrdinalIgnoreCase))
                    {
                        superGridControl1.PrimaryGrid.SetActiveCell(null);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Commits an edit when the editor closes. Spec Sheet edits are handled for every product,
        /// and Catalog edits only for the default wire. Errors are shown in a message box rather
        /// than thrown.
        /// </summary>
        private void SuperGridControl1_EndEdit(object sender, GridEditEventArgs e)
        {
            try
            {
                if (e.GridCell == null || e.GridCell.GridRow == null)
                    return;

                // The product is found again from the hidden ID column. Rows without a known
                // product are ignored.
                var id = (int)e.GridCell.GridRow.Cells[colID.ColumnIndex].Value;
                var product = schedule.GetProduct(id);
                if (product == null)
                    return;

                if (e.GridCell.GridColumn.Name == "Spec Sheet")
                {
                    string newSpecSheetFile = null;

                    if (e.EditControl != null)
                    {
                        // The editor's type varies, so EditorValue and then Text are read by
                        // reflection. If neither yields text, the cell's current value is used,
                        // and a null there becomes an empty string.
                        newSpecSheetFile = e.EditControl.GetType().GetProperty("EditorValue")?.GetValue(e.EditControl)?.ToString();
                        if (string.IsNullOrEmpty(newSpecSheetFile))
                            newSpecSheetFile = e.EditControl.GetType().GetProperty("Text")?.GetValue(e.EditControl)?.ToString();
                    }

                    if (string.IsNullOrWhiteSpace(newSpecSheetFile))
                        newSpecSheetFile = e.GridCell.Value?.ToString() ?? "";

                    newSpecSheetFile = newSpecSheetFile.Trim();

                    // An empty value, or anything starting with "Not Selected" (which includes the
                    // "Not Selected!" placeholder), clears the spec sheet instead of storing it as
                    // a file name.
                    if (string.IsNullOrEmpty(newSpecSheetFile) ||
                        newSpecSheetFile.StartsWith("Not Selected", StringComparison.OrdinalIgnoreCase))
                    {
                        // The product from the schedule is updated along with the one found above,
                        // so both hold the same value even if they are different objects.
                        var p = schedule.GetProduct(product.ID);
                        if (p != null) p.SpecSheetFile = "";

                        product.SpecSheetFile = "";
                        // The CellValueChanged handler is detached while the placeholder is
                        // written, so that "Not Selected!" is not processed as a chosen spec sheet
                        // name.
                        superGridControl1.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                        e.GridCell.Value = "Not Selected!";
                        superGridControl1.CellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                        // Red marks a product with no spec sheet. The other branch and the combo
                        // handler restore the settings font colour.
                        e.GridCell.CellStyles.Default.TextColor = Color.Red;
                    }
                    else
                    {
                        product.SpecSheetFile = newSpecSheetFile;

                        var p = schedule.GetProduct(product.ID);
                        if (p != null) p.SpecSheetFile = newSpecSheetFile;

                        e.GridCell.Value = newSpecSheetFile;
                        e.GridCell.CellStyles.Default.TextColor = IXRARIX.Project.Project.Instance.settings.FontColor;

                        // Pushes the new name to the rows of the same product across the whole
                        // grid.
                        UpdateSpecSheetRecursively(superGridControl1.PrimaryGrid, product.ID, newSpecSheetFile);
                    }

                    UI.SetIsDirtyTrue();
                    // Forces the grid to re-lay out so that the new text and colour show at once.
                    superGridControl1.PrimaryGrid.InvalidateLayout();
                    return;
                }
                else if ((product.Type == Product.ObjectType.Wire) && (CanEdit(product)) &&
                        (id == schedule.GetDefaultWireType(true).ID) &&
                        (e.GridCell.GridColumn.Name == "Catalog"))
                {
                    // A null EditorValue keeps the old catalog. A trailing length suffix is then
                    // stripped: "12-2 100FT" ends with "FT" and contains a space, so it becomes
                    // "12-2".
                    product.Catalog = (string)e.EditControl.GetType().GetProperty("EditorValue")?.GetValue(e.EditControl) ?? product.Catalog;
                    if (product.Catalog.EndsWith("FT") && product.Catalog.Contains(" "))
                        product.Catalog = product.Catalog.Split(' ').First();

                    if (product.ID == schedule.GetDefaultWireType(true).ID)
                    {
                        // Detaches the EndEdit handler attached in BeginEdit before FillTable
                        // rebuilds the grid, so each later edit of this cell attaches it once
                        // more.
                        superGridControl1.EndEdit -= new EventHandler<GridEditEventArgs>(this.SuperGridControl1_EndEdit);
                        FillTable();
                    }
                }

            }
            catch (Exception ex)
            {
                UI.ShowMessageBox("Spec Sheet Commit Error",
                    "Error committing Spec Sheet: " + ex.Message,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Writes one edited cell back to its product and to drawings. The column name picks the
        /// property. Some columns also update sibling cells, and those writes are made with this
        /// handler detached so they do not re-enter it.
        /// </summary>
        private void superGridControl1_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            var prodID = (int)e.GridCell.GridRow.Cells[colID.ColumnIndex].Value;
            var refreshNeeded = false;

            var product = schedule.GetProduct(prodID);
            if (product != null)
            {
                // For a product group, one entry is added per member of the matching
                // identical-groups set, and each entry is that member's group product.
                var affectedProducts = new List<Product>(); ;
                if (product.IsProductGroup)
                {
                    // Searches the identical-group sets for the one that contains this group
                    // product. If no set matches, affectedProducts stays empty, and the EM and
                    // Crit loops then change no product.
                    var prodGroup = IXRARIX.Project.Project.Instance.ProdGroupManager
                                        .GetIdenticalGroups()
                                        .FirstOrDefault(l => l.FirstOrDefault(g => g.GroupProdID == prodID) != null);

                    if (prodGroup != null)
                        foreach (var e2 in prodGroup)
                            affectedProducts.Add(schedule.GetProduct(e2.GroupProdID));
                    
                }
                else
                {
                    affectedProducts.Add(product);
                }

                SuperGridControl grid = sender as SuperGridControl;

                string columnName = e.GridCell.GridColumn.Name;
                switch (columnName)
                {
                    // Label is assigned only when CanEdit allows it. The refresh flag, the removal
                    // from layoutImgs and the symbol redraw run in either case.
                    case "Label":
                        if (CanEdit(product))
                            product.Label = (string)e.NewValue;
                        SetRefreshFlag(product);
                        layoutImgs.Remove(product.ID);
                        refreshNeeded = true;

                        grid.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                        // The symbol image is rebuilt with the label applied and written with this
                        // handler detached, so the write is not handled as an edit of the Symbol
                        // column.
                        e.GridCell.GridRow.Cells[this.colSymbol.ColumnIndex].Value = ProductSymbolImage(product, true, imageSize);
                        grid.CellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);

                        // The default wire type is shown elsewhere in the table, so the whole
                        // table is refilled rather than just this row.
                        if (product.ID == schedule.GetDefaultWireType(true).ID)
                        {
                            FillTable();
                        }

                        IXRARIX.Project.Project.Instance.DisplayIDManager.ResetGoogleIds();

                        break;
                    case "Catalog":
                        // Wire products follow the same suffix stripping as the default-wire
                        // EndEdit path. Only the default wire type refills the table.
                        if ((product.Type == Product.ObjectType.Wire) && (CanEdit(product)))
                        {
                            product.Catalog = (string)e.NewValue;
                            if (product.Catalog.EndsWith("FT") && product.Catalog.Contains(" "))
                                product.Catalog = product.Catalog.Split(' ').First();
                            if (product.ID == schedule.GetDefaultWireType(true).ID)
                                FillTable();
                        }
                        else
                        {
                            product.Catalog = (string)e.NewValue;
                            if (product.IsProductGroup)
                            {
                                // For a product group, the catalog also goes to the first boundary
                                // of that group and to its text entity in the drawing. The loop
                                // stops after the first matching boundary.
                                var prodGroup = IXRARIX.Project.Project.Instance.ProdGroupManager.ProductGroups.Values.FirstOrDefault(x => x.GroupProdID == product.ID);
                                if (prodGroup != null)
                                {
                                    foreach (var boundary in IXRARIX.Project.Project.Instance.ProdGroupManager.Boundaries)
                                    {
                                        if (boundary.GroupID == prodGroup.ID)
                                        {
                                            boundary.Catalog = product.Catalog;
                                            var designerData = IXRARIX.Project.Project.Instance.GetDrawingData(boundary.DrawID);
                                            if (designerData != null && designerData.EntMgr != null)
                                            {
                                                var text = designerData.EntMgr.GetEntity(boundary.TextEntID) as IXRARIX.BaseDesigner.Drawing.Text;
                                                if (text != null)
                                                {
                                                    text.Content = boundary.Catalog;
                                                }    
                                            }    
                                            break;
                                        }    
                                    }    
                                }    

                            }    
                        }
                        break;
                    case "Description":
                        product.ShortDescription = (string)e.NewValue;
                        break;
                    // Emergency and critical exclude each other. Checking EM clears IsCritical
                    // before ProductManager applies the state. Unchecking it calls MakeCritical if
                    // IsCritical is still set, and MakeNormal otherwise.
                    case "EM":
                        grid.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                        foreach (Product p in affectedProducts)
                        {
                            p.IsEmergency = (bool)e.NewValue;
                            if (p.IsEmergency) p.IsCritical = false;
                            if (p.IsEmergency)
                            {
                                ProductManager.MakeEmergency(p);
                            }
                            else
                            {
                                if (p.IsCritical) ProductManager.MakeCritical(p);
                                else ProductManager.MakeNormal(p);
                            }


                            SetRefreshFlag(p);
                        }
                        // The Description, Symbol and Crit cells of the edited row are rewritten
                        // with the handler still detached. For example, after EM is checked, Crit
                        // in this row is set to false to match the cleared flag.
                        e.GridCell.GridRow.Cells[this.colDescription.ColumnIndex].Value = product.ShortDescription;
                        layoutImgs.Remove(product.ID);
                        refreshNeeded = true;
                        e.GridCell.GridRow.Cells[this.colSymbol.ColumnIndex].Value = ProductSymbolImage(product, true, imageSize);
                        e.GridCell.GridRow.Cells[this.colCrit.ColumnIndex].Value = false;
                        grid.CellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                        break;
                    // Mirror of the EM case. Checking Crit clears IsEmergency, and the EM cell in
                    // the row is set to false.
                    case "Crit":
                        grid.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                        foreach (Product p in affectedProducts)
                        {
                            p.IsCritical = (bool)e.NewValue;
                            if (p.IsCritical) p.IsEmergency = false;
                            if (p.IsEmergency)
                            {
                                ProductManager.MakeEmergency(p);
                            }
                            else
                            {
                                if (p.IsCritical) ProductManager.MakeCritical(p);
                                else ProductManager.MakeNormal(p);
                            }

                            SetRefreshFlag(p);
                        }
                        e.GridCell.GridRow.Cells[this.colDescription.ColumnIndex].Value = product.ShortDescription;
                        layoutImgs.Remove(product.ID);
                        refreshNeeded = true;
                        e.GridCell.GridRow.Cells[this.colSymbol.ColumnIndex].Value = ProductSymbolImage(product, true, imageSize);
                        e.GridCell.GridRow.Cells[this.colEM.ColumnIndex].Value = false;
                        grid.CellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);

                        break;
                    case "Manufacturer":
                        product.Manufacturer = (string)e.NewValue;
                        break;
                    case "Division":
                        product.AgileDivision = (string)e.NewValue;
                        break;
                    case "Voltage":
                        // The cast assumes the Voltage column yields a double. Wattage below also
                        // asks for a symbol refresh, and Voltage does not.
                        product.Voltage = (double)e.NewValue;
                        break;
                    case "Wattage":
                        product.Wattage = (double)e.NewValue;
                        SetRefreshFlag(product);
                        refreshNeeded = true;
                        break;
                    case "Category":
                        product.Category = (string)e.NewValue;
                        refreshNeeded = true;
                        // Refreshes the category dropdown list after the assignment.
                        UpdateCategoryDropdown();
                        break;
                    case "Qty":
                        // Quantity is stored only for service products that have
                        // ServiceProperties. A value of zero or less, or missing properties, puts
                        // the old value back in the cell. For example, entering 0 reverts the cell
                        // to 3 if it was 3.
                        if (product.Type == Product.ObjectType.Service)
                        {
                            bool clearChanged = true;
                            if ((int)e.NewValue > 0)
                            {
                                var properties = product.GetProperty<ServiceProperties>();
                                if (properties != null)
                                {
                                    properties.Quantity = (int)e.NewValue;
                                    clearChanged = false;
                                }
                            }
                            if (clearChanged)
                            {
                                grid.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                                e.GridCell.Value = e.OldValue;
                                grid.CellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
                            }
                        }
                        break;
                    case "Spec Sheet":
                        // The new text is handled in one of three ways. A real file name is set as
                        // the manual spec sheet and pushed to matching rows. A "Select File"
                        // choice opens a picker when the product has a DataPath. Any other value
                        // is matched against the product's linked web documents.
                        string fileName = e.NewValue?.ToString();
                        if (product != null && !string.IsNullOrEmpty(fileName) && !fileName.Equals("Select File", StringComparison.OrdinalIgnoreCase))
                        {
                            schedule.SetManualSpecSheet(product, fileName);
                            // Each top-level row or group is walked, so nested rows showing this
                            // product are updated too.
                            foreach (GridElement rowOrGroup in superGridControl1.PrimaryGrid.Rows)
                            {
                                UpdateSpecSheetRecursively(rowOrGroup, product.ID, fileName);
                            }

                        }
                        else if (fileName != null && fileName.ToLowerInvariant().Contains("select file") && !string.IsNullOrEmpty(product.DataPath))
                        {
                            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
                            {
                                dialog.Title = "Select Specsheet PDF File";
                                dialog.Multiselect = false;
                                dialog.Filter = "PDF Files (.PDF)|*.PDF;";
                                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && DesignerClasses.OpenFileDialogResultVerification.VerifyFileFilter(dialog))
                                {
                                    if (!schedule.SetManualSpecSheet(product, dialog.FileName))
                                        UI.ShowMessageBox("Spec Sheet Not Copied", "Unable to set Spec Sheet. Product may not support custom specsheets",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                }
                            }
                            // Refreshes the cell text after the picker closes, whether or not a
                            // file was set.
                            UpdateSpecSheetCellText(product, e.GridCell);
                        }
                        else if (product.LinkedSpecSheetFiles != null)
                        {
                            // Shows "downloading..." first, then applies the first linked document
                            // whose Filename equals the new value to each affected product, and
                            // refreshes the cell.
                            UpdateSpecSheetCellText(product, e.GridCell, "downloading...");
                            foreach (ProductWebDocument doc in product.LinkedSpecSheetFiles)
                            {
                                if (doc.Filename == (string)e.NewValue)
                                {
                                    foreach (var affectedProduct in affectedProducts)
                                        UpdateProductValue(affectedProduct, e.GridCell.GridColumn.Name, doc);
                                    UpdateCell(product, e.GridCell);
                                    break;
                                }
                            }
                        }

                        EnableSelectionUI(true);

                        break;
                    default:
                        break;
                }

            }

            // For each layout or symbol-group drawing, the entities of this product get their
            // refresh flag set and their Label attribute re-centred. The entity manager then
            // processes those flags.
            if (refreshNeeded && product != null)
            {
                foreach (var drawingData in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                {
                    var entities = drawingData.EntMgr.GetProductsByProductID(product.ID);

                    for (int j = 0; j < entities.Length; j++)
                    {
                        var item = entities[j];
                        item.refreshSymbol = true;
                        item.ResetLableLocation("Label", BlockAttribute.Position.Center);
                    }

                    drawingData.EntMgr.CheckProductsForRefreshFlag();
                }
            }
            // The project is marked dirty after every change event, including unknown columns and
            // unmatched products.
            UI.SetIsDirtyTrue();


        }

        /// <summary>
        /// Walks panels, groups and rows, and writes the spec sheet name to each row whose
        /// ProductCount has the given product ID, to its product and to the schedule's product. A
        /// blank value or "Select File" stops the walk at once. Rows without a ProductCount tag are
        /// not searched further, while matching and non-matching product rows both have their child
        /// rows walked.
        /// </summary>
        private void UpdateSpecSheetRecursively(GridElement element, int productId, string newSpec)
        {
            if (string.IsNullOrWhiteSpace(newSpec) || newSpec.Equals("Select File", StringComparison.OrdinalIgnoreCase))
                return;


            if (element is GridPanel panel)
            {
                foreach (GridElement child in panel.Rows)
                    UpdateSpecSheetRecursively(child, productId, newSpec);
                return;
            }

            if (element is GridGroup group)
            {
                foreach (GridElement child in group.Rows)
                    UpdateSpecSheetRecursively(child, productId, newSpec);
                return;
            }

            if (element is GridRow row)
            {
                if (row.Tag is ProductCount pc)
                {
                    if (pc.ProductID == productId)
                    {
                        pc.product.SpecSheetFile = newSpec;

                        var backingProduct = schedule.GetProduct(pc.ProductID);
                        if (backingProduct != null)
                            backingProduct.SpecSheetFile = newSpec;

                        // Only the Spec Sheet cell of the row is changed. Other cells and the text
                        // colour are left as they are.
                        var specSheetCell = row.Cells[colSpecSheet.ColumnIndex];
                        if (specSheetCell != null)
                            specSheetCell.Value = string.IsNullOrEmpty(newSpec) ? "Not Selected!" : newSpec;
                    }
                    foreach (GridElement child in row.Rows)
                        UpdateSpecSheetRecursively(child, productId, newSpec);
                }
            }
        }
    }
}
