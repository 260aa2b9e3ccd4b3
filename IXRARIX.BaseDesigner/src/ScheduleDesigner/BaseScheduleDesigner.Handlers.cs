/*
 * Handles the schedule designer's ribbon, drop-down and grid events by writing each user choice
 * into the shared project's user settings or connection settings. Where project data changed, a
 * handler marks the project dirty, and then it calls FillTable to rebuild the product grid. Every
 * include toggle, including the checkbox drop-down, goes through IncludeChanged, and the wire
 * length boxes share ReadLength and WireLengthsChanged. Symbol images are cached per product ID in
 * layoutImgs and riserImgs, and a size or colour change clears those entries before the table is
 * refilled. Notes live in schedule.Notes, mirrored by the notes grid with one trailing blank row
 * that becomes a new note once edited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;

    /// <summary>
    /// The schedule designer's ribbon and grid handlers: what to include, columns and image
    /// size, wire length rules, notes, favourites, symbol images and the spec-sheet column.
    /// </summary>
    public partial class BaseScheduleDesigner
    {
        /// <summary>
        /// Pixel sizes offered by SetImageSizeDropDown. An item is ticked only when its size equals
        /// imageSize, so a current size outside this list shows no tick.
        /// </summary>
        private static readonly int[] ImageSizes = { 16, 32, 48, 64, 96 };

        #region Include / grouping
        /// <summary>
        /// Every include toggle ends here: the button states are copied into the user settings
        /// first, so anything FillTable reads from those settings is already current.
        /// </summary>
        private void IncludeChanged()
        {
            var user = Project.Project.Instance.settings.User;
            user.scheduleIncludeControls = btnControls.Checked;
            user.scheduleIncludeLuminaires = btnLuminaires.Checked;
            user.scheduleIncludeWires = btnWiring.Checked;
            user.scheduleIncludeServices = btnServices.Checked;
            user.scheduleIncludeNonCat5 = btnNonCat5.Checked;
            // Stored inverted: ticking Hide Zero saves scheduleIncludeZeros as false, and
            // unticking it saves true.
            user.scheduleIncludeZeros = !btnHideZero.Checked;
            // The label lists only the four product groups; the NonCat5 and zero settings never
            // appear in it.
            drpIncludeLbl.Text = GetIncludedGroupsText();
            FillTable();
        }

        /// <summary>
        /// These six handlers only route into IncludeChanged. The controls and luminaires ones are
        /// virtual, so a derived designer may override them.
        /// </summary>
        protected virtual void btnControls_Click(object sender, EventArgs e) { IncludeChanged(); }
        protected virtual void btnLuminaires_Click(object sender, EventArgs e) { IncludeChanged(); }
        private void btnWiring_Click(object sender, EventArgs e) { IncludeChanged(); }
        private void btnServices_Click(object sender, EventArgs e) { IncludeChanged(); }
        private void btnHideZero_Click(object sender, EventArgs e) { IncludeChanged(); }
        private void btnNonCat5_CheckedChanged(object sender, EventArgs e) { IncludeChanged(); }

        /// <summary>The included product groups, as the include drop-down shows them.</summary>
        private string GetIncludedGroupsText()
        {
            // The order is fixed whatever order the ticks were made in: Controls and Wiring ticked
            // gives "Controls, Wiring", and nothing ticked gives "None".
            var parts = new List<string>();
            if (btnControls.Checked) parts.Add("Controls");
            if (btnLuminaires.Checked) parts.Add("Luminaires");
            if (btnWiring.Checked) parts.Add("Wiring");
            if (btnServices.Checked) parts.Add("Services");
            return parts.Count == 0 ? "None" : string.Join(", ", parts);
        }

        /// <summary>Drops the include list down under the include box; closing it applies the ticks.</summary>
        private void drpIncludePnl_MouseDown(object sender, MouseEventArgs e)
        {
            // A click that just closed the list must not open it again.
            if (DropdownWithCheckboxes.RecentlyClosed) return;
            // The drop-down is built once and reused, and rebuilt only after disposal. The
            // DropdownClosed handler is therefore attached once per instance, and IncludeChanged
            // runs once per close.
            if (drpInclude == null || drpInclude.IsDisposed)
            {
                drpInclude = new DropdownWithCheckboxes();
                drpInclude.DropdownClosed += values =>
                {
                    // Item3 is the ribbon button supplied in the list below and Item2 its new
                    // tick. Writing the ticks back into the buttons keeps the buttons as the one
                    // source IncludeChanged reads.
                    foreach (var v in values)
                    {
                        if (v.Item3 is ButtonItem btn) btn.Checked = v.Item2;
                    }
                    IncludeChanged();
                };
            }
            // Each tuple holds the label, the current tick and the button itself, so the close
            // handler knows which button each tick belongs to.
            var items = new List<Tuple<string, bool, object>>
            {
                Tuple.Create("Controls", btnControls.Checked, (object)btnControls),
                Tuple.Create("Luminaires", btnLuminaires.Checked, (object)btnLuminaires),
                Tuple.Create("Wiring", btnWiring.Checked, (object)btnWiring),
                Tuple.Create("Services", btnServices.Checked, (object)btnServices),
            };
            // Screen point at the panel's bottom-left corner. The list gets 24 px per item plus 4,
            // so four items give a 100 px high list as wide as the panel.
            var at = drpIncludePnl.PointToScreen(new System.Drawing.Point(0, drpIncludePnl.Height));
            drpInclude.ShowDropdown(at.X, at.Y, drpIncludePnl.Width, 24 * items.Count + 4, items);
        }

        private void drpGrouping_SelectedIndexChanged(object sender, EventArgs e)
        {
            var item = drpGrouping.SelectedItem as DevComponents.Editors.ComboItem;
            ProductManager.SortingType sort;
            // The combo item's Value must be a string naming a SortingType member; otherwise the
            // stored sort type is left as it was, but the button state and the table still
            // refresh.
            if (item != null && item.Value is string s && Enum.TryParse(s, out sort))
            {
                Project.Project.Instance.settings.User.scheduleSortType = sort;
            }
            // Symbol groups are offered only while the saved sort type is ByProduct, whether or
            // not this selection parsed.
            btnSymbolGroups.Enabled = Project.Project.Instance.settings.User.scheduleSortType == ProductManager.SortingType.ByProduct;
            FillTable();
        }
        #endregion

        #region Columns and image size
        /// <summary>One check item per grid column under the Columns button; checking shows the column.</summary>
        protected void SetColumnDropDown()
        {
            // The list is cleared and rebuilt on every call, so calling it again after the columns
            // change adds no duplicates.
            btnColumns.SubItems.Clear();
            foreach (var element in superGridControl1.PrimaryGrid.Columns)
            {
                GridColumn col = element as GridColumn;
                // The open-spec-sheet column gets no entry because it follows the spec-sheet
                // column's tick. Unnamed columns are skipped because the item is named after the
                // column.
                if (col == null || col == colOpenSpecSheet || string.IsNullOrEmpty(col.Name)) continue;
                // The header text is shown, falling back to the column name when the header is
                // empty, and the tick starts from the column's current visibility.
                var item = new CheckBoxItem(col.Name, string.IsNullOrEmpty(col.HeaderText) ? col.Name : col.HeaderText) { Checked = col.Visible, Tag = col };
                // The handler captures this iteration's column and item, so each check item
                // toggles only its own column.
                item.CheckedChanged += (s, e) =>
                {
                    col.Visible = item.Checked;
                    if (col == colSpecSheet) colOpenSpecSheet.Visible = item.Checked;
                    // Visibilities are saved after every single toggle, not when the menu closes.
                    SaveColumnVisibilities();
                };
                btnColumns.SubItems.Add(item);
            }
        }

        private void SaveColumnVisibilities()
        {
            // The settings list is emptied and refilled in place with the names of the visible
            // columns in grid order. The open-spec-sheet column is left out because its visibility
            // is derived.
            var visible = Project.Project.Instance.settings.User.scheduleVisibleColumns;
            visible.Clear();
            foreach (var element in superGridControl1.PrimaryGrid.Columns)
            {
                if (element is GridColumn gc && gc.Visible && gc != colOpenSpecSheet)
                    visible.Add(gc.Name);
            }
        }

        /// <summary>The symbol image sizes to choose from; the chosen one redraws the table.</summary>
        protected void SetImageSizeDropDown()
        {
            btnImageSize.SubItems.Clear();
            foreach (int size in ImageSizes)
            {
                // The Tag holds the size as a boxed int, which the click handler unboxes.
                var item = new ButtonItem("imgSize" + size, size + " px") { Checked = size == imageSize, Tag = size };
                item.Click += (s, e) =>
                {
                    imageSize = (int)item.Tag;
                    // Cached images were drawn at the old size, so they are dropped before
                    // FillTable. The menu is rebuilt to move the tick to the new size.
                    ClearSavedImages();
                    SetImageSizeDropDown();
                    FillTable();
                };
                btnImageSize.SubItems.Add(item);
            }
        }

        private void superGridControl1_Resize(object sender, EventArgs e)
        {
            // Invalidating forces a repaint at the new size. The designer's own resize forwards
            // here too.
            superGridControl1.Invalidate();
        }

        private void superGridControl1_Scroll(object sender, GridScrollEventArgs e) { }

        private void BaseScheduleDesigner_Resize(object sender, EventArgs e)
        {
            superGridControl1_Resize(sender, e);
        }

        private void autoResetPrevRowSelectionTmr_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer fire only once per start.
            autoResetPrevRowSelectionTmr.Stop();
        }
        #endregion

        #region Wire lengths
        private void SetWireMultiplierField()
        {
            // Shows the value formatted with the current culture, the same culture ReadLength
            // parses with.
            txtWireLengthMultiplier.Text = Project.Project.Instance.Connections.WireLengthMultiplier.ToString();
        }

        /// <summary>
        /// Returns true only when the text parses as a non-negative number that differs from
        /// current, and only then calls set. With current 1.5: text "2" calls set(2) and returns
        /// true; "1.5" returns false and changes nothing; "-1" or "abc" puts "1.5" back into the
        /// box and returns false.
        /// </summary>
        private static bool ReadLength(TextBoxItem box, Action<double> set, double current)
        {
            double v;
            if (double.TryParse(box.Text, out v) && v >= 0)
            {
                if (v != current) { set(v); return true; }
                return false;
            }
            box.Text = current.ToString();
            return false;
        }

        private void WireLengthsChanged()
        {
            // Called only when a value really changed, so losing focus without an edit neither
            // dirties the project nor refills the table.
            Project.Project.Instance.IsDirty = true;
            FillTable();
        }

        private void txtWireLengthMultiplier_LostFocus(object sender, EventArgs e)
        {
            var c = Project.Project.Instance.Connections;
            // The setter lambda writes through c, which lets ReadLength serve all four length
            // settings unchanged.
            if (ReadLength(txtWireLengthMultiplier, v => c.WireLengthMultiplier = v, c.WireLengthMultiplier)) WireLengthsChanged();
        }

        private void txtBetweenNetwork_LostFocus(object sender, EventArgs e)
        {
            var c = Project.Project.Instance.Connections;
            if (ReadLength(txtBetweenNetwork, v => c.MinimumBridgeToBridgeLength = v, c.MinimumBridgeToBridgeLength)) WireLengthsChanged();
        }

        private void txtBridgeAndRun_LostFocus(object sender, EventArgs e)
        {
            var c = Project.Project.Instance.Connections;
            if (ReadLength(txtBridgeAndRun, v => c.MinimumBridgeToRunLength = v, c.MinimumBridgeToRunLength)) WireLengthsChanged();
        }

        private void txtCrossDesign_LostFocus(object sender, EventArgs e)
        {
            var c = Project.Project.Instance.Connections;
            if (ReadLength(txtCrossDesign, v => c.MinimumCrossDesignLength = v, c.MinimumCrossDesignLength)) WireLengthsChanged();
        }

        private void btnApplyMinimumLengths_CheckedChanged(object sender, EventArgs e)
        {
            // Unlike the text boxes, the toggle is stored and the table refreshed every time its
            // checked state changes.
            Project.Project.Instance.Connections.ApplyMinimumLengths = btnApplyMinimumLengths.Checked;
            WireLengthsChanged();
        }
        #endregion

        #region Notes
        /// <summary>Fills the notes grid from the schedule's notes, with an empty row for a new note.</summary>
        protected void SetupNotes()
        {
            // With no schedule the notes grid is left as it is. A null list is replaced by an
            // empty one so later Add and Remove calls always have a list.
            if (schedule == null) return;
            if (schedule.Notes == null) schedule.Notes = new List<BOMNote>();
            gridNotes.PrimaryGrid.Rows.Clear();
            foreach (var note in schedule.Notes)
            {
                // The row Tag links a row to its BOMNote; the two cells hold the Print flag and
                // the text.
                gridNotes.PrimaryGrid.Rows.Add(new GridRow(note.Print, note.Text) { Tag = note });
            }
            // The trailing row has no Tag, starts with Print ticked, and is where a new note is
            // typed.
            gridNotes.PrimaryGrid.Rows.Add(new GridRow(true, ""));
        }

        /// <summary>Commits a note still being typed, so exports see it.</summary>
        protected void FinishNoteEdit()
        {
            var cell = gridNotes.PrimaryGrid.ActiveCell;
            if (cell != null) cell.EndEdit();
        }

        private void gridNotes_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            GridRow row = e.GridCell.GridRow;
            BOMNote note = row.Tag as BOMNote;
            // An untagged row is the blank new-note row. A note is appended and the row tagged,
            // and another blank row is added so there is always one to type into.
            if (note == null)
            {
                note = new BOMNote();
                schedule.Notes.Add(note);
                row.Tag = note;
                gridNotes.PrimaryGrid.Rows.Add(new GridRow(true, ""));
            }
            // A Print cell that does not hold a bool leaves note.Print unchanged, and a null text
            // value is stored as an empty string.
            note.Print = row.Cells[0].Value is bool b ? b : note.Print;
            note.Text = Convert.ToString(row.Cells[1].Value) ?? "";
            UI.SetIsDirtyTrue();
        }

        private ContextMenuStrip notesMenu;

        private void SetupGrideNotesContextMenu()
        {
            // The menu is built once. The row to act on reaches the click handler through
            // notesMenu.Tag, which gridNotes_MouseDown sets.
            notesMenu = new ContextMenuStrip();
            var remove = new ToolStripMenuItem("Delete Note");
            remove.Click += (s, e) =>
            {
                var row = notesMenu.Tag as GridRow;
                if (row?.Tag is BOMNote note)
                {
                    schedule.Notes.Remove(note);
                    UI.SetIsDirtyTrue();
                    // The notes grid is rebuilt from the list after removal, so tags and the
                    // single trailing blank row stay consistent.
                    SetupNotes();
                }
            };
            notesMenu.Items.Add(remove);
        }

        private void gridNotes_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || notesMenu == null) return;
            // Uses the active cell's row, not the row under the pointer. The menu opens only for
            // rows that already hold a note, so the blank row can't be deleted.
            var row = gridNotes.PrimaryGrid.ActiveCell?.GridRow;
            if (row?.Tag is BOMNote)
            {
                notesMenu.Tag = row;
                notesMenu.Show(gridNotes, e.Location);
            }
        }

        private void btnShowNotes_Click(object sender, EventArgs e)
        {
            // Reads btnNotes rather than the sender: the notes panel is collapsed whenever
            // btnNotes is unchecked.
            splitContainer1.Panel2Collapsed = !btnNotes.Checked;
        }
        #endregion

        #region Products
        /// <summary>Products the user may edit: not the ones that come from the product data.</summary>
        protected bool CanEdit(Product product)
        {
            // False for null and for symbol groups; everything else counts as editable.
            return product != null && !product.IsSymbolGroup;
        }

        private IEnumerable<Product> SelectedProducts()
        {
            // Only rows tagged with a ProductCount that has a product are yielded. The query is
            // lazy and reads the selection again each time it is enumerated.
            return superGridControl1.GetSelectedRows().OfType<GridRow>().Select(r => (r.Tag as ProductCount)?.product).Where(p => p != null);
        }

        private void AddFav_Click(object sender, EventArgs e)
        {
            var btn = sender as ButtonItem;
            if (btn == null) return;
            // The button's Name is the favourites list name. Count calls AddFavorite once per
            // selected product and counts only those that returned true; favourites are saved once
            // after all of them.
            int added = SelectedProducts().Count(p => Project.Project.Instance.FavManager.AddFavorite(btn.Name, p));
            Project.Project.Instance.FavManager.SaveFavorites();
            UI.ShowToastNote(string.Format("{0} product(s) added to {1}", added, btn.Name));
        }

        private void UpdateFav_Click(object sender, EventArgs e)
        {
            var btn = sender as ButtonItem;
            if (btn == null) return;
            int updated = SelectedProducts().Count(p => Project.Project.Instance.FavManager.UpdateFavorite(btn.Name, p));
            Project.Project.Instance.FavManager.SaveFavorites();
            UI.ShowToastNote(string.Format("{0} favorite(s) updated in {1}", updated, btn.Name));
        }

        private void SelectProductsWalk(GridElement element, List<Product> products)
        {
            GridRow row = element as GridRow;
            if (row == null) return;
            // Products are matched by ID, not by reference, and the walk recurses into child rows
            // whether or not the parent matched.
            if (row.Tag is ProductCount pc && products.Any(p => p.ID == pc.ProductID))
            {
                row.IsSelected = true;
            }
            foreach (GridElement child in row.Rows)
            {
                SelectProductsWalk(child, products);
            }
        }

        protected virtual void btnAddControl_Click(object sender, EventArgs e) { }
        protected virtual void btnAddLuminaire_Click(object sender, EventArgs e) { }
        protected virtual void btnRefreshFromPDM_Click(object sender, EventArgs e) { }
        protected virtual void ShowLuminaireEditor(Product product) { }

        /// <summary>Remembers which designer the symbol editor reports back to.</summary>
        protected virtual void ShowSymbolEditor(Product product, ProductManager.SymbolVariation type, BaseDesigner schedule)
        {
            UI.AddLogEntry("Symbol editor", product?.Label ?? "");
        }

        /// <summary>
        /// All four new-item buttons share the virtual add-control handler and pass their own
        /// sender on to it.
        /// </summary>
        private void btnNewSwitch_Click(object sender, EventArgs e) { btnAddControl_Click(sender, e); }
        private void btnNewRelay_Click(object sender, EventArgs e) { btnAddControl_Click(sender, e); }
        private void btnNewSensor_Click(object sender, EventArgs e) { btnAddControl_Click(sender, e); }
        private void btnJBox_Click(object sender, EventArgs e) { btnAddControl_Click(sender, e); }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            var copies = new List<Product>();
            // The selection is copied into a list before the loop adds new schedule items.
            foreach (var p in SelectedProducts().ToList())
            {
                Product copy = Product.CopyProduct(-1, p);
                copy.Label = p.Label + " COPY";
                // The object returned by AddNewScheduleItem replaces the local copy, and that
                // returned object is the one later selected.
                copy = schedule.AddNewScheduleItem(copy);
                copies.Add(copy);
            }
            // With nothing selected, the project is not dirtied and the table is not refilled.
            if (copies.Count == 0) return;
            UI.SetIsDirtyTrue();
            FillTable();
            // Selection runs after FillTable so that the new rows already exist to be selected.
            SelectProducts(copies);
        }

        private void btnSymbolEdit_Click(object sender, EventArgs e)
        {
            var product = SelectedProducts().FirstOrDefault();
            // Only the first selected product is edited, as a plan symbol, with this designer
            // passed along.
            if (product != null) ShowSymbolEditor(product, ProductManager.SymbolVariation.Plan, this);
        }

        private void SetupSymbolEditBtn(IEnumerable<GridElement> selectedRows)
        {
            // The button is visible whenever a selected row carries a product, but enabled only
            // when CanEdit allows that product.
            var product = selectedRows?.OfType<GridRow>().Select(r => (r.Tag as ProductCount)?.product).FirstOrDefault(p => p != null);
            btnSymbolEdit.Visible = product != null;
            btnSymbolEdit.Enabled = product != null && CanEdit(product);
        }

        private void btnSymbolColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            // The symbol's lines and fills take the colour; its text keeps the text colour.
            foreach (var p in SelectedProducts().ToList())
            {
                if (p.Model2D?.Symbol != null)
                {
                    foreach (Entity ent in p.Model2D.Symbol)
                    {
                        // Every entity except text takes the new colour, so labels keep their own
                        // colour.
                        if (!(ent is Drawing.Text)) ent.Color = btnSymbolColorPicker.SelectedColor;
                    }
                }
                // The thumbnail and both cached symbol images for the product are dropped, so the
                // next ProductSymbolImage call redraws in the new colour.
                schedule.ClearThumbnail(p.ID);
                layoutImgs?.Remove(p.ID);
                riserImgs?.Remove(p.ID);
            }
            UI.SetIsDirtyTrue();
            FillTable();
        }

        private void SwitchColorBtn_Click(object sender, EventArgs e)
        {
            var btn = sender as ButtonItem;
            // Preset colour buttons carry their Color in Tag. After setting the picker, the change
            // handler is called directly to recolour the selection.
            if (btn?.Tag is Color color)
            {
                btnSymbolColorPicker.SelectedColor = color;
                btnSymbolColorPicker_SelectedColorChanged(btnSymbolColorPicker, e);
            }
        }

        private void btnConnectionSettings_Click(object sender, EventArgs e)
        {
            PropertyPanel?.SetProperties(Project.Project.Instance.Connections);
        }

        private void btnServiceProps_Click(object sender, EventArgs e)
        {
            // Only the first selected service is shown in the property panel; non-service
            // selections do nothing.
            var service = SelectedProducts().FirstOrDefault(p => p.Type == Product.ObjectType.Service);
            if (service != null) PropertyPanel?.SetProperties(service);
        }

        private void LoadSensorPatternUI()
        {
            // Enabled while at least one selected product is a control.
            btnLoadSensorPattern.Enabled = SelectedProducts().Any(p => p.Type == Product.ObjectType.Control);
        }

        private void btnPartialXMLExport_Click(object sender, EventArgs e)
        {
            var products = SelectedProducts().ToList();
            if (products.Count == 0) return;
            // The dialog is disposed by the using block; cancelling writes nothing.
            using (var dlg = new SaveFileDialog { Filter = "Product XML (*.xml)|*.xml", FileName = "products.xml" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                // Builds a Products root with one child per selected product's CreateXML, in
                // selection order.
                var doc = new System.Xml.Linq.XElement("Products", products.Select(p => p.CreateXML()));
                doc.Save(dlg.FileName);
            }
        }

        private void superGridControl1_CellClick(object sender, GridCellClickEventArgs e)
        {
            // Clicks in any other column are ignored here.
            if (e.GridCell != null && e.GridCell.GridColumn == colOpenSpecSheet)
            {
                OpenSpecSheet(e.GridCell.GridRow);
            }
        }

        /// <summary>Double-clicking a product row opens its editor.</summary>
        private void superGridControl1_CellDoubleClick_1(object sender, GridCellDoubleClickEventArgs e)
        {
            var product = (e.GridCell?.GridRow?.Tag as ProductCount)?.product;
            // Only a double-click in the symbol column on an editable product opens the editor.
            if (product != null && CanEdit(product) && e.GridCell.GridColumn == colSymbol)
            {
                ShowLuminaireEditor(product);
            }
        }

        /// <summary>Sorting by a column header is remembered as the schedule's sort column.</summary>
        private void superGridControl1_ColumnHeaderClick(object sender, GridColumnHeaderClickEventArgs e)
        {
            if (e.GridColumn != null)
            {
                // Only the clicked column's name is stored; the grid itself does the sorting.
                Project.Project.Instance.settings.User.scheduleSortingColumn = e.GridColumn.Name;
            }
        }

        private void superGridControl1_SelectionChanged(object sender, GridEventArgs e)
        {
            // Selection-dependent buttons are enabled while any row is selected. The
            // sensor-pattern button is then checked separately, based on product type.
            EnableSelectionUI(superGridControl1.GetSelectedRows().Count > 0);
            LoadSensorPatternUI();
        }

        /// <summary>Group header rows can't be selected.</summary>
        private void superGridControl1_SelectionChanging(object sender, GridSelectionChangingEventArgs e)
        {
            // Cancelling keeps group headers out of the selection, so GetSelectedRows returns
            // product rows only.
            if (e.Element is GridGroup) e.Cancel = true;
        }

        protected virtual void btnClose_Click(object sender, EventArgs e)
        {
            UI.RaiseCloseActiveDesigner();
        }
        #endregion

        #region Symbol images
        /// <summary>
        /// The product's plan symbol (layout) or schematic symbol as an image of size pixels,
        /// kept in the designer's cache unless regenerate is set.
        /// </summary>
        public Image ProductSymbolImage(Product product, bool layout, int size, bool regenerate = false)
        {
            if (product == null) return null;
            // Both caches are created lazily, and layout chooses the plan cache over the schematic
            // one.
            if (layoutImgs == null) layoutImgs = new Dictionary<int, Image>();
            if (riserImgs == null) riserImgs = new Dictionary<int, Image>();
            var cache = layout ? layoutImgs : riserImgs;
            Image img;
            // The cache is keyed by product ID only, not by size. For example, product 7 cached at
            // 32 px is returned again for a 64 px request unless regenerate is set, which is why
            // changing the size clears the caches. A cached null is not reused and is tried again.
            if (!regenerate && cache.TryGetValue(product.ID, out img) && img != null) return img;
            BlockDefinition symbol = schedule?.GetProductSymbol(product.ID, layout ? ProductManager.SymbolVariation.Plan : ProductManager.SymbolVariation.Schematic);
            // The symbol is rendered in black; with no schedule or no symbol, null is cached and
            // returned.
            img = symbol == null ? null : ToGDIimageHelper.CreateEntityImage(new Entity[] { symbol }, size, Color.Black);
            cache[product.ID] = img;
            return img;
        }

        public static Image ResizeImage(Image image, int width, int height)
        {
            // A null image or a width or height of zero or less returns null instead of reaching
            // the helper.
            if (image == null || width <= 0 || height <= 0) return null;
            return IXRARIX.Common.ImageHelper.ResizeImage(image, width, height);
        }
        #endregion

        #region Spec sheets
        /// <summary>What the spec-sheet column shows for the product.</summary>
        public string PDFColText(Product product)
        {
            if (product == null) return "";
            // Four outcomes: empty for a null product; "Not Set" when no sheet is selected; "Set"
            // when selected but with no file name; otherwise only the file name, so
            // "sheets/lamp.pdf" shows "lamp.pdf".
            if (!schedule.ProductHasSpecSheetSelected(product)) return "Not Set";
            return string.IsNullOrEmpty(product.SpecSheetFile) ? "Set" : Path.GetFileName(product.SpecSheetFile);
        }

        /// <summary>Colours the spec-sheet cells: red where none is set.</summary>
        public void SetPDFColCellStyles()
        {
            foreach (var row in AllRows(superGridControl1.PrimaryGrid.Rows))
            {
                var pc = row.Tag as ProductCount;
                // Skips rows without a product, and rows with too few cells to reach the
                // spec-sheet column.
                if (pc?.product == null || colSpecSheet.ColumnIndex >= row.Cells.Count) continue;
                row.Cells[colSpecSheet.ColumnIndex].CellStyles.Default.TextColor =
                    schedule.ProductHasSpecSheetSelected(pc.product) ? Color.Black : Color.Red;
            }
        }

        /// <summary>
        /// Depth-first: each row comes before its children, and groups contribute only their rows.
        /// Elements that are neither rows nor groups are skipped along with anything under them.
        /// </summary>
        private static IEnumerable<GridRow> AllRows(GridItemsCollection rows)
        {
            foreach (var element in rows)
            {
                if (element is GridRow row)
                {
                    yield return row;
                    foreach (var child in AllRows(row.Rows)) yield return child;
                }
                else if (element is GridGroup group)
                {
                    foreach (var child in AllRows(group.Rows)) yield return child;
                }
            }
        }

        /// <summary>The spec-sheet export is possible once any product has a spec sheet.</summary>
        private void UpdatePDFExportBtn()
        {
            if (schedule == null) return;
            // Checks every schedule item, not only the rows the grid currently shows.
            btnExportPdfs.Enabled = schedule.Items.Any(p => schedule.ProductHasSpecSheetSelected(p));
        }

        /// <summary>Opens the spec sheet of the row's product in the system viewer.</summary>
        public void OpenSpecSheet(GridRow row)
        {
            var product = (row?.Tag as ProductCount)?.product;
            if (product == null || string.IsNullOrEmpty(product.SpecSheetFile)) return;
            string file = product.SpecSheetFile;
            // When the stored path doesn't exist, it is retried under the project's products
            // folder as ProjectProductsPath, DataPath, SpecSheetFile. Path.Combine keeps
            // SpecSheetFile unchanged if it is itself rooted.
            if (!File.Exists(file) && !string.IsNullOrEmpty(product.DataPath))
                file = Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, product.DataPath, product.SpecSheetFile);
            // A file missing at both paths is a silent no-op; a failure while opening is reported
            // through UI.HandleError.
            if (File.Exists(file))
            {
                try { IXRARIX.Common.WebConnect.OpenLink(file); }
                catch (Exception ex) { UI.HandleError("Cannot open the spec sheet.", ex); }
            }
        }
        #endregion
    }
}
