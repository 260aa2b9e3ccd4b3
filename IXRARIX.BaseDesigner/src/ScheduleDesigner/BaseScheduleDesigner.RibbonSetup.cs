/*
 * Drives the product schedule designer's ribbon and grid. It copies the ribbon toggles into the
 * shared user settings on Project.Project.Instance, builds the favorites and CAT5 length
 * dropdowns, and enables or disables ribbon buttons based on what is selected in
 * superGridControl1. FillTable is the central refresh: it regenerates the schedule from the toggle
 * states and the saved sort settings. RefreshDesigner calls it, and so does a change to the
 * preferred cable lengths. The sorting helpers order product counts and group names, and the find
 * and select helpers walk the grid's nested groups to locate rows by product.
 */
#define CAP

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Drawing;

using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Project;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    using Project = IXRARIX.Project;
    public partial class BaseScheduleDesigner: BaseDesigner
    {
        /// <summary>
        /// Copies each ribbon toggle into the matching user setting, so the next schedule build
        /// uses the same choices. The hide-zero toggle is stored inverted: a checked btnHideZero
        /// saves scheduleIncludeZeros as false.
        /// </summary>
        public void SetSettingsToButtonValues()
        {
            Project.Project.Instance.settings.User.scheduleIncludeControls = btnControls.Checked;
            Project.Project.Instance.settings.User.scheduleIncludeLuminaires = btnLuminaires.Checked;
            Project.Project.Instance.settings.User.scheduleIncludeWires = btnWiring.Checked;
            Project.Project.Instance.settings.User.scheduleIncludeServices = btnServices.Checked;
            Project.Project.Instance.settings.User.scheduleIncludeNonCat5 = btnNonCat5.Checked;
            Project.Project.Instance.settings.User.scheduleIncludeZeros = !btnHideZero.Checked;
            Project.Project.Instance.settings.User.scheduleShowSymbolGroups = btnSymbolGroups.Checked;
        }

        #region Methods
        /// <summary>
        /// Empties the grid and disposes the cached layout and riser images. Both dictionaries are
        /// then set to null, so later code must treat null as nothing cached rather than reach the
        /// disposed images.
        /// </summary>
        public void ClearSavedImages()
        {
            {
                // PurgeDeletedRows follows DeleteAll so the deleted rows are removed from the
                // grid, not only marked as deleted.
                superGridControl1.PrimaryGrid.DeleteAll();
                superGridControl1.PrimaryGrid.PurgeDeletedRows();

                if (layoutImgs != null)
                {
                    // Null entries are skipped, since a dictionary value may hold no image.
                    foreach (Image i in layoutImgs.Values)
                        if (i != null)
                            i.Dispose();
                }
                if (riserImgs != null)
                {
                    foreach (Image i in riserImgs.Values)
                        if (i != null)
                            i.Dispose();
                }
            }

            layoutImgs = null;
            riserImgs = null;
        }
        /// <summary>
        /// Fills favBtn's dropdown with one entry per favorites folder, flattened from the tree
        /// that FavManager returns, and wires each entry's click to favBtnEvent. An empty tree
        /// disables the button, and when there is no FavManager the button is left untouched. This
        /// method only appends, so the callers clear SubItems first.
        /// </summary>
        void SetupFavBtn(ButtonItem favBtn, EventHandler favBtnEvent)
        {
            if (Project.Project.Instance.FavManager != null)
            {
                //setup favorites dropdown from the favorites tree
                Dictionary<string, object> Favorites = Project.Project.Instance.FavManager.GetFavoritesTree();

                if (Favorites.Count > 0)
                {
                    favBtn.Enabled = true;
                    foreach (var kvpFolder in Favorites)
                    {
                        CreateBtnForFavBranch(favBtn, kvpFolder.Key, kvpFolder.Value, favBtnEvent);
                    }

                }
                else
                {
                    favBtn.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Adds one dropdown entry for branchName, then recurses depth first into each named child,
        /// so a folder's subfolders follow it directly in the flat list. The entry's first
        /// constructor argument is the full backslash-separated path. Its display text is only the
        /// last segment, indented three spaces for each level below the top. For example,
        /// "Lighting\Office\Open" splits into 3 parts, which gives two indents (six spaces) before
        /// "Open".
        /// </summary>
        private void CreateBtnForFavBranch(ButtonItem favBtn, string branchName, object branch, EventHandler favBtnEvent)
        {
            //determine indent level
            string[] branchNames = branchName.Split('\\');
            string indent = "";
            for (int indentCount = 1; indentCount < branchNames.Length; indentCount++) 
            {
                indent += "   ";
            }
            string btnName = indent + branchNames.Last();

            //create the btn
            ButtonItem subItem = new ButtonItem(branchName, btnName);
            subItem.Click += new EventHandler(favBtnEvent);
            favBtn.SubItems.Add(subItem);

            //now check to see if branch has children
            Dictionary<string, object> asSubTree = branch as Dictionary<string, object>;
            if (asSubTree != null)
            {
                if (asSubTree.Count > 1) //1 because empty favorites still create an empty '' key
                {
                    foreach (var item in asSubTree)
                    {
                        if (item.Key != "")
                        { 
                            // The child's path is built from the parent's full path, so the indent
                            // computed on the recursive call grows by one level.
                            CreateBtnForFavBranch(favBtn, branchName + "\\" + item.Key, item.Value, favBtnEvent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing before refilling keeps repeated setups from duplicating entries; the same
        /// applies to the update-favorite dropdown below.
        /// </summary>
        private void SetupAddFavBtn()
        {
            btnAddFavorite.SubItems.Clear();
            SetupFavBtn(btnAddFavorite, new EventHandler(this.AddFav_Click));
        }

        private void SetupUpdateFavBtn()
        {
            btnUpdateFavorite.SubItems.Clear();
            SetupFavBtn(btnUpdateFavorite, new EventHandler(this.UpdateFav_Click));
        }

        /// <summary>
        /// Builds the replace-with-favorite dropdown as an "All Favorites" entry followed by the
        /// flattened favorites tree. Both are routed to ReplaceWFav_click. Without a FavManager,
        /// the existing entries are kept and only the enabled state below is recomputed.
        /// </summary>
        private void SetupReplWFavBtn()
        {
            if (Project.Project.Instance.FavManager != null)
            {
                var favGroups = Project.Project.Instance.FavManager.GetGroups();

                btnReplaceWFav.SubItems.Clear();
                ButtonItem allFavBtn = new ButtonItem("All Favorites", "All Favorites");
                allFavBtn.Click += new EventHandler(ReplaceWFav_click);
                btnReplaceWFav.SubItems.Add(allFavBtn);

                //Favorites
                SetupFavBtn(btnReplaceWFav, new EventHandler(this.ReplaceWFav_click));
            }

            //enable replace w/ favorite if product selected and >1 subitems (e.g. 'Favorites' with contents)
            btnReplaceWFav.Enabled = superGridControl1.PrimaryGrid.Rows.Count > 0 && btnReplaceWFav.SubItems.Count > 1;
        }

        /// <summary>
        /// Adds a "CAT5 Lengths" submenu at the top of the wiring button's dropdown, with one
        /// checkable entry per length in Connection.CableLengths. The entries stay open when
        /// clicked, so several can be toggled before the submenu closes and Lengths_ExpandChange
        /// saves the result.
        /// </summary>
        private void SetupWireLengths()
        {
            ButtonItem btnLengths = new ButtonItem() { Text = "CAT5 Lengths" };

            foreach (double d in Connection.CableLengths)
            {
                // The length itself is kept in Tag so Lengths_ExpandChange can cast it back to
                // double. The format drops a trailing zero, so 10 shows as "10 ft" and 7.5 as "7.5
                // ft".
                ButtonItem btnLength = new ButtonItem() { Text = string.Format("{0:0.#} ft", d), AutoCheckOnClick = true, AutoCollapseOnClick = false, Tag = d };
                // With no saved preference (a null or empty array), every length starts checked;
                // otherwise only the saved lengths are checked.
                if (Project.Project.Instance.settings.User.PreferredCAT5Lengths != null && Project.Project.Instance.settings.User.PreferredCAT5Lengths.Length > 0)
                {
                    if (Project.Project.Instance.settings.User.PreferredCAT5Lengths.Contains(d))
                        btnLength.Checked = true;
                }
                else
                    btnLength.Checked = true;

                btnLengths.SubItems.Add(btnLength);
            }

            btnLengths.ExpandChange += new EventHandler(Lengths_ExpandChange);
            btnWiring.SubItems.Insert(0, btnLengths);
        }

        /// <summary>
        /// Runs when the lengths submenu opens or closes, but acts only on closing.
        /// </summary>
        private void Lengths_ExpandChange(object sender, EventArgs e)
        {
            ButtonItem btn = sender as ButtonItem;
            if (btn != null && !btn.Expanded)
            {
                List<double> lengths = new List<double>();
                // Lengths are gathered in menu order, which follows Connection.CableLengths, so
                // the comparison below is positional.
                foreach (var lenBtn in btn.SubItems)
                {
                    ButtonItem lenItem = lenBtn as ButtonItem;
                    if (lenItem != null && lenItem.Checked)
                        lengths.Add((double)lenItem.Tag);
                }

                // The selection counts as changed when nothing was saved, when the count differs,
                // or when any position differs. Saved [10, 25] against checked [10, 25, 50] fails
                // on count; saved [10, 25] against [10, 50] fails at index 1.
                bool IsDirty = false;
                if (Project.Project.Instance.settings.User.PreferredCAT5Lengths == null)
                    IsDirty = true;
                else if (Project.Project.Instance.settings.User.PreferredCAT5Lengths.Length == lengths.Count)
                {
                    for (int i = 0; i < Project.Project.Instance.settings.User.PreferredCAT5Lengths.Length; i++)
                    {
                        if (Project.Project.Instance.settings.User.PreferredCAT5Lengths[i] != lengths[i])
                        {
                            IsDirty = true;
                            break;
                        }
                    }
                }
                else
                    IsDirty = true;

                // The list is saved and the table refilled on every close, even when nothing
                // changed. The log entries, label resync and project dirty flag below happen only
                // for a real change.
                Project.Project.Instance.settings.User.PreferredCAT5Lengths = lengths.ToArray();

                FillTable();

                if (IsDirty)
                {
                    UI.AddLogEntry(string.Empty, "ChangeWireLengths", "");
                    UI.AppCenterAddLogEntry("Change Wire Lengths", "User Settings");

                    // Wire length labels are resynced only in designers that currently display
                    // them.
                    foreach (BaseDesignerData d in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                    {

                        if (d.EntMgr.WireLengthLabels.ShowWireLabels)
                            d.EntMgr.WireLengthLabels.SyncLabels(null);
                    }
                    UI.SetIsDirtyTrue();                    
                }
            }
        }

        #endregion

        #region ISchedulerCommandTarget Members

        /// <summary>
        /// Rebuilds the schedule grid from the current toggles and saved sort settings.
        /// </summary>
        public override void RefreshDesigner()
        {
            FillTable();
        }
        public override void UnloadDesigner()
        {
        }
        public override bool ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }
        #endregion

        #region UI Management

        /// <summary>
        /// Sets the ribbon button states from the grid selection, then switches the ribbon to the
        /// product schedule tab when enabled is true and to the home tab when it is false. Only the
        /// first selectable selected row supplies the product for tags such as the website URL,
        /// spec sheet path and delete ID. The symbol group, DC hub and control checks look across
        /// every selectable selected row.
        /// </summary>
        protected void EnableSelectionUI(bool enabled)
        {
            if (enabled)
            {
                // Rows with AllowSelection false are excluded here; a selection made only of such
                // rows is handled by the later branch for non-selectable rows.
                List<GridElement> selectedRows = superGridControl1
                  .GetSelectedRows()
                  .Where(x => x.AllowSelection)
                  .ToList();

                if (selectedRows != null && selectedRows.Count > 0)
                {
                    ProductCount pc = (ProductCount)selectedRows[0].Tag;

                    if (pc != null)
                    {
                        // Without settings the designer behaves as offline, which keeps the
                        // website and refresh-from-PDM buttons disabled.
                        bool offline = true;
                        if (Project.Project.Instance.settings != null)
                        {
                            offline = Project.Project.Instance.settings.OfflineMode;
                        }
                        btnWebsite.Tag = pc.product.ProductPageURL;
                        // A DC hub is not counted as a symbol group here; it is tracked separately
                        // by hasDCHub.
                        bool hasSymbolGroup = selectedRows.FirstOrDefault(x =>
                        x.Tag is ProductCount && ((ProductCount)x.Tag).product.IsSymbolGroup && !((ProductCount)x.Tag).product.IsDCHub()
                        ) != null;
                        bool hasDCHub = selectedRows.FirstOrDefault(x =>
                            x.Tag is ProductCount && ((ProductCount)x.Tag).product.IsDCHub()
                        ) != null;

                        // Any symbol group in the selection turns off the spec sheet, website and
                        // PDM refresh buttons together.
                        if (hasSymbolGroup)
                        {
                            btnSpecSheet.Enabled = false;
                            btnWebsite.Enabled = false;
                            btnRefreshFromPDM.Enabled = false;
                        }
                        else
                        {
                            string productSpecSheetFile = "";
                            if (!string.IsNullOrWhiteSpace(pc.product.DataPath) &&
                    !string.IsNullOrWhiteSpace(pc.product.SpecSheetFile))
                            {
                                productSpecSheetFile = Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, pc.product.DataPath, pc.product.SpecSheetFile);
                            }

                            btnSpecSheet.Tag = productSpecSheetFile;
                            // When DataPath or SpecSheetFile is blank, the path stays empty,
                            // File.Exists returns false for it, and the button is disabled.
                            btnSpecSheet.Enabled = File.Exists(productSpecSheetFile);
                            btnWebsite.Enabled = !string.IsNullOrEmpty(pc.product.ProductPageURL) && !offline;

                            // Refresh from PDM is offered only online, and only when at least one
                            // selected product is a control.
                            bool hasControlSensors = selectedRows.Select(x => ((ProductCount)x.Tag).product).Any(x => x.Type == Product.ObjectType.Control);

                            btnRefreshFromPDM.Enabled = enabled
                                && !offline && hasControlSensors;
                        }



                        btnDelete.Tag = pc.ProductID;
                        btnConnectionSettings.Tag = pc;
                        // Connection settings are unavailable for wires and for any selection
                        // containing a DC hub or symbol group.
                        btnConnectionSettings.Enabled = pc.product.Type != Product.ObjectType.Wire && !hasDCHub && !hasSymbolGroup;
                        btnServiceProps.Tag = pc;
                        // Service properties need both a service product and a user flagged as an
                        // agent or employee.
                        btnServiceProps.Enabled = Project.Project.Instance.isUserAgentOrEmployee && pc.product.Type == Product.ObjectType.Service;
                        // The symbol, fill and text color buttons, copy, delete and load sensor
                        // pattern are enabled here only when the schedule is sorted by product. In
                        // other groupings the tooltips explain why copy and delete are off.
                        if (Project.Project.Instance.settings.User.scheduleSortType == Project.ProductManager.SortingType.ByProduct)
                        {
                            btnSymbolColorPicker.Enabled = true;
                            btnFillColor.Enabled = true;
                            // Text color is offered only while the schedule still shows text on
                            // symbols.
                            btnTextColor.Enabled = !Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols;
                            btnCopy.Enabled = true;
                            btnDelete.Enabled = true;
                            btnDelete.Tooltip = "Remove product from schedule and all designs";
                            btnCopy.Tooltip = "Duplicate a product definition";

                            // The favorite buttons also need at least one dropdown entry, which
                            // SetupAddFavBtn and SetupUpdateFavBtn provide.
                            btnAddFavorite.Enabled = enabled && !hasDCHub && !hasSymbolGroup && btnAddFavorite.SubItems.Count > 0;
                            btnUpdateFavorite.Enabled = enabled && !hasDCHub && !hasSymbolGroup && btnUpdateFavorite.SubItems.Count > 0;

                            if (pc.product.Type == Product.ObjectType.Luminaire)
                            {
                                btnLoadSensorPattern.Enabled = true;
                            }
                            else
                            {
                                btnLoadSensorPattern.Enabled = false;
                            }
                        }
                        else
                        {
                            btnAddFavorite.Enabled = enabled && !hasDCHub && !hasSymbolGroup && btnAddFavorite.SubItems.Count > 0;
                            btnUpdateFavorite.Enabled = enabled && !hasDCHub && !hasSymbolGroup && btnUpdateFavorite.SubItems.Count > 0;

                            btnCopy.Enabled = false;
                            btnDelete.Enabled = false;
                            btnDelete.Tooltip = "Products can only be deleted when schedule is sorted by product";
                            btnCopy.Tooltip = "Products can only be copied when schedule is sorted by product";
                        }

                        SetupSymbolEditBtn(selectedRows);
                    }
                    else
                    {
                        // A first row whose Tag is not a product count leaves nothing to act on,
                        // so every product action is turned off and the symbol edit button is
                        // hidden.
                        btnSymbolEdit.Visible = false;
                        btnRefreshFromPDM.Enabled = false;
                        btnWebsite.Enabled = false;
                        btnConnectionSettings.Enabled = false;
                        btnServiceProps.Enabled = false;
                        btnLoadSensorPattern.Enabled = false;
                        btnSymbolColorPicker.Enabled = false;
                        btnFillColor.Enabled = false;
                        btnTextColor.Enabled = false;
                        btnAddFavorite.Enabled = false;
                        btnUpdateFavorite.Enabled = false;
                        btnCopy.Enabled = false;
                        btnDelete.Enabled = false;
                    }
                }
                else if (superGridControl1.GetSelectedRows().Count > 0)
                {
                    // Reached when rows are selected but none of them allows selection. Only the
                    // spec sheet, symbol color, delete and symbol edit actions stay available,
                    // based on the first such row's product.
                    ProductCount pc = superGridControl1.GetSelectedRows()[0].Tag as ProductCount;
                    if (pc != null)
                    {
                        // As in the branch above, this path is only built when both parts are
                        // present.
                        string productSpecSheetFile = "";
                        if (!string.IsNullOrWhiteSpace(pc.product.DataPath) &&
                    !string.IsNullOrWhiteSpace(pc.product.SpecSheetFile))
                        {
                            productSpecSheetFile = Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, pc.product.DataPath, pc.product.SpecSheetFile);
                        }

                        btnSpecSheet.Tag = productSpecSheetFile;
                        btnSpecSheet.Enabled = File.Exists(productSpecSheetFile);

                        btnDelete.Tag = pc.ProductID;

                        btnRefreshFromPDM.Enabled = false;
                        btnWebsite.Enabled = false;
                        btnConnectionSettings.Enabled = false;
                        btnServiceProps.Enabled = false;
                        btnLoadSensorPattern.Enabled = false;
                        btnSymbolColorPicker.Enabled = true;
                        btnTextColor.Enabled = false;
                        btnFillColor.Enabled = false;
                        btnAddFavorite.Enabled = false;
                        btnUpdateFavorite.Enabled = false;
                        btnCopy.Enabled = false;
                        btnDelete.Enabled = true;
                        btnSymbolEdit.Visible = true;
                    }
                }
            }
            else
            {
                btnRefreshFromPDM.Enabled = false;
                btnWebsite.Enabled = false;
                btnConnectionSettings.Enabled = false;
                btnServiceProps.Enabled = false;
                btnLoadSensorPattern.Enabled = false;

                btnSymbolColorPicker.Enabled = false;
                btnFillColor.Enabled = false;
                btnTextColor.Enabled = false;
                btnAddFavorite.Enabled = false;
                btnUpdateFavorite.Enabled = false;
                btnCopy.Enabled = false;
                btnDelete.Enabled = false;
                btnSymbolEdit.Visible = false;
            }

            // The tab switch runs on every call, after all button states are set.
            UI.RaiseUISelectRibbonTab((int)(enabled == true ? BaseToolBoxPanel.ETabs.ProductSchedule : BaseToolBoxPanel.ETabs.Home));
        }

        #endregion

        #region Data Management

        /// <summary>
        /// Regenerates the schedule through FillTableGenerator from the ribbon toggles and saved
        /// sort settings, refreshes the category dropdown, and then redraws the column sort arrow.
        /// </summary>
        protected void FillTable()
        {
            FillTableGenerator filler = new FillTableGenerator(this);
            // When no sort column is saved, it falls back to "Label" if the project's product
            // sorting is by label and to "Catalog" otherwise. The non-CAT5 and hide-zero toggles
            // are both passed negated.
            filler.GenerateSchedule(schedule, includedGroups, btnControls.Checked, btnLuminaires.Checked, btnWiring.Checked,
                btnServices.Checked, Project.Project.Instance.settings.User.scheduleSortType,
                Project.Project.Instance.settings.User.scheduleSortingColumn
                    ?? (Project.Project.Instance.settings.User.ProjectProductSorting == BaseToolBoxPanel.Sorting.Label ? "Label" : "Catalog"),
                Project.Project.Instance.settings.User.scheduleSortingDirection, !btnNonCat5.Checked, !btnHideZero.Checked,
                true, true, false, false, false, Project.Project.Instance.settings.User.scheduleShowSymbolGroups,
                true);
            UpdateCategoryDropdown();

            //Clear the old header graphic
            if (Project.Project.Instance.settings.User.scheduleSortType == ProductManager.SortingType.ByProduct && !string.IsNullOrEmpty(Project.Project.Instance.settings.User.scheduleSortingColumn))
            {
                // Every column's arrow is cleared first, so only the saved column shows one. A
                // saved name that matches no column leaves all arrows cleared, and a direction of
                // true draws Ascending.
                foreach (GridColumn col in superGridControl1.PrimaryGrid.Columns)
                {
                    col.SortIndicator = SortIndicator.None;
                }

                GridColumn gc = superGridControl1.PrimaryGrid.Columns[Project.Project.Instance.settings.User.scheduleSortingColumn];
                if (gc != null)
                {
                    gc.SortIndicator = Project.Project.Instance.settings.User.scheduleSortingDirection ? SortIndicator.Ascending : SortIndicator.Descending;
                }
            }
        }

        /// <summary>
        /// Selects the first grid row, searching inside nested groups, whose product count has the
        /// given ID. Nothing changes when no row matches.
        /// </summary>
        public void SelectProductRow(int productID)
        {
            GridRow cRow = FindProductRow(productID, superGridControl1.PrimaryGrid.Rows);
            if (cRow != null)
            {
                superGridControl1.PrimaryGrid.Select(cRow);
            }
        }
        /// <summary>
        /// Searches depth first in display order: each group is searched fully before the elements
        /// after it, and a group with no match lets the search continue. A null collection, or no
        /// match anywhere, returns null.
        /// </summary>
        private GridRow FindProductRow(int productID, GridItemsCollection grp)
        {
            if (grp == null)
                return null;
            foreach (GridElement grge in grp)
            {
                GridGroup grg = grge as GridGroup;
                if (grg != null)
                {
                    GridRow retrow = FindProductRow(productID, grg.Rows);
                    if (retrow == null)
                    {
                        continue;
                    }
                    return retrow;
                }

                GridRow grr = grge as GridRow;
                if (grr != null)
                {
                    ProductCount pc = grr.Tag as ProductCount;
                    if (pc != null && pc.ProductID == productID)
                    {
                        return grr;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Returns non-wire products first and wires last, each part ordered by ProductCount's own
        /// comparison, with the project's default wire type moved to the front of the wires.
        /// </summary>
        public List<ProductCount> SortProductCounts(List<ProductCount> unsorted)
        {
            List<ProductCount> wires = new List<ProductCount>();
            List<ProductCount> notWires = new List<ProductCount>();

            foreach (ProductCount item in unsorted)
            {
                if (item.product.Type == Product.ObjectType.Wire)
                    wires.Add(item);
                else
                    notWires.Add(item);
            }

            wires.Sort();
            notWires.Sort();
            //Move the default wire type to the front (if in schedule)
            if (wires.Count > 1)
            {
                int type = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
                // Index 0 is skipped because a default wire that is already first needs no move.
                // For example, wires [A, B, D] with D as the default become [D, A, B].
                for (int i = 1; i < wires.Count; i++)//Skip i=0
                {
                    if (wires[i].ProductID == type)
                    {
                        //push to front
                        ProductCount pc = wires[i];
                        wires.RemoveAt(i);
                        wires.Insert(0, pc);
                    }
                }
            }


            List<ProductCount> sorted = new List<ProductCount>();
            sorted.AddRange(notWires);
            sorted.AddRange(wires);

            return sorted;
        }

        /// <summary>
        /// Orders group names with CompoundStringCompare and, for any sort other than by product,
        /// moves the catch-all groups to the end.
        /// </summary>
        public List<string> SortGroupNames(List<string> unsorted, ProductManager.SortingType SortType)
        {

            List<string> sorted = unsorted.OrderBy(x => x, new Common.CompoundStringCompare()).ToList();
            // A single name needs no reordering, and by-product grouping keeps the plain compared
            // order.
            if (sorted.Count > 1 && SortType != ProductManager.SortingType.ByProduct)
            {
                if (SortType == ProductManager.SortingType.ByRoom)
                {
                    // Walking backwards means a name moved to the end sits above the current index
                    // and is not visited again; every matching entry is moved.
                    for (int i = sorted.Count - 1; i >= 0; i--)
                    {
                        if (sorted[i] == "Not In Room")
                        {
                            sorted.RemoveAt(i);
                            sorted.Add("Not In Room");
                        }
                    }
                }
                else if (SortType == ProductManager.SortingType.ByPhase)
                {
                    for (int i = sorted.Count - 1; i >= 0; i--)
                    {
                        if (sorted[i] == "Not Phased")
                        {
                            sorted.RemoveAt(i);
                            sorted.Add("Not Phased");
                        }
                    }
                }

                // Spares ends up after the room or phase catch-all. If the comparer yields [Bath,
                // Kitchen, Not In Room, Patio, Spares], the room step gives [Bath, Kitchen, Patio,
                // Spares, Not In Room], and this step gives [Bath, Kitchen, Patio, Not In Room,
                // Spares].
                for (int i = sorted.Count - 1; i >= 0; i--)
                {
                    if (sorted[i] == "Spares")
                    {
                        sorted.RemoveAt(i);
                        sorted.Add("Spares");
                    }
                }
            }

            return sorted;
        }

        /// <summary>
        /// Hands each top-level grid element to SelectProductsWalk with the product list. It
        /// returns early for a null or empty list, or for a grid whose primary grid or rows are not
        /// set.
        /// </summary>
        protected void SelectProducts(List<Product> products)
        {
            if (products == null || superGridControl1 == null)
                return;
            if (superGridControl1.PrimaryGrid == null || products.Count <= 0)
                return;
            if (superGridControl1.PrimaryGrid.Rows == null)
                return;
            foreach (GridElement gr in superGridControl1.PrimaryGrid.Rows)
                SelectProductsWalk(gr, products);
        }
        #endregion
    }
}
