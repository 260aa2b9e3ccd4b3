/*
 * Shows how two sets of product insert records differ, as a grid of label, catalog and signed
 * quantity change. The constructor themes the form, restores the grouping and sorting choices
 * saved in the user settings, fills the grid and only then turns on the event handlers. FillTable
 * groups each set with GetGroups, nets revised quantities against original ones per group, orders
 * the groups with GetGroupsSorted and adds only non-zero differences. Changing either combo box
 * writes the choice back to the user settings and rebuilds the grid, and Export turns the grid
 * rows into a DataTable and writes it as CSV.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.Editors;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.SharedData;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using VisualControls.Class;

namespace VisualControls.Dialogs
{
    public partial class frmCompareResults : MetroForm
    {
        /// <summary>
        /// Original and revised sets compared by FillTable; the constructor replaces a null
        /// argument with an empty set, and closing the form sets both to null.
        /// </summary>
        public ConcurrentHashSet<ProdInsertInfo> origProds;
        public ConcurrentHashSet<ProdInsertInfo> revProds;
        /// <summary>
        /// Backing flag for EnableEvents; it starts false so no handler is wired until the
        /// constructor finishes.
        /// </summary>
        private bool _EnableEvents = false;

        #region Constructors

        /// <summary>
        /// Only builds the controls; being private, callers must use the constructor that takes the
        /// two sets.
        /// </summary>
        private frmCompareResults()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Wires or unwires the OK, Export and both combo handlers and enables or disables both
        /// combos together. Setting the value it already has does nothing, so handlers are never
        /// attached twice; removal with a new EventHandler works because delegates for the same
        /// method on the same instance compare equal.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    btnOK.Click += new EventHandler(btnOK_Click);
                    btnExport.Click += new EventHandler(btnExport_Click);
                    cmboGrouping.Enabled = true;
                    cmboSorting.Enabled = true;
                    cmboGrouping.SelectedValueChanged += new EventHandler(cmboGrouping_SelectedValueChanged);
                    cmboSorting.SelectedValueChanged += new EventHandler(cmboSorting_SelectedValueChanged);
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    btnOK.Click -= new EventHandler(btnOK_Click);
                    btnExport.Click -= new EventHandler(btnExport_Click);
                    cmboGrouping.Enabled = false;
                    cmboSorting.Enabled = false;
                    cmboGrouping.SelectedValueChanged -= new EventHandler(cmboGrouping_SelectedValueChanged);
                    cmboSorting.SelectedValueChanged -= new EventHandler(cmboSorting_SelectedValueChanged);
                }
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Order matters here: the combo selections are made while EnableEvents is still false, so
        /// restoring the saved settings neither fires the change handlers nor writes back to the
        /// settings.
        /// </summary>
        public frmCompareResults(ConcurrentHashSet<ProdInsertInfo> OrigProds, ConcurrentHashSet<ProdInsertInfo> RevProds)
        {
            InitializeComponent();
            this.origProds = OrigProds;
            this.revProds = RevProds;

            if (origProds == null)
                origProds = new ConcurrentHashSet<ProdInsertInfo>();
            if (revProds == null)
                revProds = new ConcurrentHashSet<ProdInsertInfo>();

            // The theme is applied first, then the grid group headers, the form and the top panels
            // are overridden so the layout panels show the form background.
            Project.Instance.settings.ThemeAllControls(this);
            gridResults.PrimaryGrid.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color1 = Project.Instance.settings.BackGroundColor;
            gridResults.PrimaryGrid.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color2 = Project.Instance.settings.BackGroundColor;
            this.BackColor = Project.Instance.settings.BackGroundColor;
            tblTop.BackColor = Color.Transparent;
            pnlGrouping.BackColor = Color.Transparent;
            pnlSorting.BackColor = Color.Transparent;

            btnExport.Image = RibbonXMLReader.IconHelper("ExportCSV", 16);

            // Defaults to None, then selects the item whose Value equals the saved grouping; a
            // saved value with no matching item leaves None selected.
            cmboGrouping.SelectedItem = cmboItmNone;
            foreach (var item in cmboGrouping.Items)
            {
                ComboItem comboItem = item as ComboItem;
                if (comboItem != null && comboItem.Value as string == Project.Instance.settings.User.compareGrouping)
                {
                    cmboGrouping.SelectedItem = comboItem;
                    break;
                }
            }

            // Same lookup for the sorting choice, falling back to Label.
            cmboSorting.SelectedItem = cmboItmLabel;
            foreach (var item in cmboSorting.Items)
            {
                ComboItem comboItem = item as ComboItem;
                if (comboItem != null && comboItem.Value as string == Project.Instance.settings.User.compareSorting)
                {
                    cmboSorting.SelectedItem = comboItem;
                    break;
                }
            }

            FillTable();
            EnableEvents = true;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Rebuilds every grid row from origProds and revProds using the current user grouping and
        /// sorting settings.
        /// </summary>
        private void FillTable()
        {
            // Saves the current state, turns handlers off for the rebuild and restores it at the
            // end, so a call from a combo handler leaves handlers on and the constructor's call
            // leaves them off.
            var enableEvents = EnableEvents;
            EnableEvents = false;
            gridResults.PrimaryGrid.Rows.Clear();

            //Group all our prods
            Dictionary<object, List<ProdInsertInfo>> origGrouped = GetGroups(origProds);
            Dictionary<object, List<ProdInsertInfo>> revGrouped = GetGroups(revProds);

            //Merge our prods (remove if identical)
            Dictionary<string, List<ProdInsertInfo>> removedUnused = new Dictionary<string, List<ProdInsertInfo>>();
            // First pass: each original item enters its group's list with its quantity negated,
            // and further items with the same label and catalog in that group subtract from it.
            // Keys that are not strings are skipped.
            foreach (object key in origGrouped.Keys)
            {
                string groupingKEY = key as string;
                if (groupingKEY != null)
                {
                    if (!removedUnused.ContainsKey(groupingKEY))
                        removedUnused[groupingKEY] = new List<ProdInsertInfo>();

                    foreach (ProdInsertInfo v in origGrouped[key])
                    {
                        ProdInsertInfo existing = removedUnused[groupingKEY].FirstOrDefault(x => x.Label == v.Label && x.Catalog == v.Catalog);
                        if (existing != null)
                            existing.Quantity -= v.Quantity;
                        else
                        {
                            var copy = v.DeepCopy();
                            copy.Quantity = -v.Quantity;
                            removedUnused[groupingKEY].Add(copy);
                        }
                    }
                }
            }
            // Second pass adds revised quantities to the matching label and catalog in the same
            // group, so each entry ends as revised minus original. Example: original 3 and revised
            // 5 gives +2; original 4 with no revised match gives -4; equal totals give 0.
            foreach (object key in revGrouped.Keys)
            {
                string groupingKEY = key as string;
                if (groupingKEY != null)
                {
                    if (!removedUnused.ContainsKey(groupingKEY))
                        removedUnused[groupingKEY] = new List<ProdInsertInfo>();

                    foreach (ProdInsertInfo v in revGrouped[key])
                    {
                        ProdInsertInfo existing = removedUnused[groupingKEY].FirstOrDefault(x => x.Label == v.Label && x.Catalog == v.Catalog);
                        if (existing != null)
                            existing.Quantity += v.Quantity;
                        else
                        {
                            var copy = v.DeepCopy();
                            removedUnused[groupingKEY].Add(copy);
                        }
                    }
                }
            }

            //Add final output to table
            foreach (string fullgroup in GetGroupsSorted(removedUnused.Keys))
            {
                // A blank key, as with grouping None, puts its rows straight into the primary
                // grid; any other key gets an expanded group titled with the key.
                GridGroup group = null;

                if (!string.IsNullOrWhiteSpace(fullgroup))
                {
                    group = new GridGroup();
                    group.Text = fullgroup;
                    group.Tag = fullgroup;
                    group.Expanded = true;
                }

                // Rows within a group are ordered by the property named in the compareSorting
                // setting.
                foreach (var kvp in removedUnused[fullgroup].sortCollectionByProperty(Project.Instance.settings.User.compareSorting))
                {
                    // A zero difference means unchanged, so no row is added.
                    if (kvp.Quantity != 0)
                    {
                        GridRow row = new GridRow();
                        row.Cells.Add(new GridCell(kvp.Label ?? ""));
                        row.Cells.Add(new GridCell(kvp.Catalog ?? ""));

                        // Positive values get a leading plus and green text, negatives red text;
                        // for example 2 shows as "+2" and -3 as "-3".
                        GridCell quantity = new GridCell(string.Format("{0}{1}", kvp.Quantity > 0 ? "+" : "", kvp.Quantity));
                        if (kvp.Quantity > 0)
                            quantity.CellStyles.Default.TextColor = Color.Green;
                        else
                            quantity.CellStyles.Default.TextColor = Color.Red;
                        row.Cells.Add(quantity);

                        if (group == null)
                            gridResults.PrimaryGrid.Rows.Add(row);
                        else
                            group.Rows.Add(row);
                    }
                }

                // A group whose items all netted to zero has no rows and is disposed instead of
                // being shown.
                if (group != null)
                {
                    if (group.Rows.Count > 0)
                        gridResults.PrimaryGrid.Rows.Add(group);
                    else
                        group.Dispose();
                }
            }

            EnableEvents = enableEvents;
        }

        /// <summary>
        /// Splits a set into spares, services and other line items, with spare taking priority over
        /// service. Only the line items are grouped by the compareGrouping setting, or all put
        /// under a blank key for None; Spares and Services are then set to this set's own spare and
        /// service lists.
        /// </summary>
        private Dictionary<object, List<ProdInsertInfo>> GetGroups(ConcurrentHashSet<ProdInsertInfo> ungrouped)
        {
            var SpareProds = new List<ProdInsertInfo>();
            var ServiceProds = new List<ProdInsertInfo>();
            var LineItemProds = new List<ProdInsertInfo>();
            foreach (ProdInsertInfo prod in ungrouped)
            {
                if (prod.isSpare)
                    SpareProds.Add(prod);
                else if (prod.isService)
                    ServiceProds.Add(prod);
                else
                    LineItemProds.Add(prod);
            }

            Dictionary<object, List<ProdInsertInfo>> grouped = null;
            if (Project.Instance.settings.User.compareGrouping == "None")
            {
                grouped = new Dictionary<object, List<ProdInsertInfo>>();
                grouped[""] = LineItemProds;
            }
            else
                grouped = LineItemProds.groupCollectionByProperty(Project.Instance.settings.User.compareGrouping);

            if (!grouped.ContainsKey("Spares"))
                grouped.Add("Spares", new List<ProdInsertInfo>());
            if (!grouped.ContainsKey("Services"))
                grouped.Add("Services", new List<ProdInsertInfo>());

            grouped["Spares"] = SpareProds;
            grouped["Services"] = ServiceProds;

            // Keys are copied to an array so entries can be removed inside the loop; empty groups,
            // including an empty blank-key group, are dropped.
            foreach (object key in grouped.Keys.ToArray())
            {
                if (grouped[key].Count <= 0)
                    grouped.Remove(key);
            }
            return grouped;
        }

        /// <summary>
        /// Orders group keys with CompoundStringCompare, then moves catch-all keys to the end: the
        /// room or phase catch-all first, then Spares, then Services, so when present the list ends
        /// with Spares followed by Services and the rest keep the comparer's order.
        /// </summary>
        private List<string> GetGroupsSorted(ICollection<string> keys)
        {
            var keySorted = keys.OrderBy(x => x, new CompoundStringCompare()).ToList();

            if (Project.Instance.settings.User.compareGrouping == "ByRoom")
            {
                if (keySorted.Contains("Roomless"))
                {
                    keySorted.Remove("Roomless");
                    keySorted.Add("Roomless");
                }
            }
            else if (Project.Instance.settings.User.compareGrouping == "ByPhase")
            {
                if (keySorted.Contains("No Phase"))
                {
                    keySorted.Remove("No Phase");
                    keySorted.Add("No Phase");
                }
            }
            if (keySorted.Contains("Spares"))
            {
                keySorted.Remove("Spares");
                keySorted.Add("Spares");
            }
            if (keySorted.Contains("Services"))
            {
                keySorted.Remove("Services");
                keySorted.Add("Services");
            }
            return keySorted;
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// Handlers are turned off while the save dialog is open and restored in finally, so a
        /// failure while building or writing the file does not leave the combos disabled.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            bool enabledEvents = EnableEvents;
            EnableEvents = false;
            try
            {
                DataTable dt = GetGridValues();
                using (var saveDialog = new SaveFileDialog())
                {
                    saveDialog.Title = "Select CSV...";
                    saveDialog.Filter = "CSV files (*.csv)|*.csv;";
                    saveDialog.FilterIndex = 1;
                    saveDialog.RestoreDirectory = true;

                    // Cancelling the dialog writes nothing.
                    if (saveDialog.ShowDialog() == DialogResult.OK)
                        CSVHelper.DataTableToCSV(dt, saveDialog.FileName);
                }
            }
            finally { EnableEvents = enabledEvents; }
        }

        /// <summary>
        /// Builds one string column for each visible grid column, named by the column's Name, so
        /// the headers read Label, Catalog and Delta.
        /// </summary>
        private DataTable GetGridValues()
        {
            DataTable dataTable = new DataTable();
            foreach (var item in gridResults.PrimaryGrid.Columns)
            {
                GridColumn column = item as GridColumn;
                if(column != null && column.Visible)
                    dataTable.Columns.Add(column.Name, typeof(string));
            }

            foreach (var item in gridResults.PrimaryGrid.Rows)
            {
                GridRow row = item as GridRow;
                if (row != null)
                {
                    // A top-level row gives one value per cell, in column order, each passed
                    // through RemoveLineBreaks.
                    string[] values = row.Cells.Select(x => x.Value.ToString().RemoveLineBreaks()).ToArray();
                    dataTable.Rows.Add(values);
                }
                else
                {
                    GridGroup group = item as GridGroup;
                    if (group != null)
                    {
                        // A group adds one row holding only its text in the first column, followed
                        // by one row for each of its own rows.
                        dataTable.Rows.Add(group.Text);
                        foreach (var leftover in group.Rows)
                        {
                            string[] values = ((GridRow)leftover).Cells.Select(x => x.Value.ToString().RemoveLineBreaks()).ToArray();
                            dataTable.Rows.Add(values);
                        }
                    }
                }
            }

            return dataTable;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cmboSorting_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboItem comboItem = cmboSorting.SelectedItem as ComboItem;
            if (comboItem != null)
            {
                // Stores the chosen value, using Label if the item's value is not a string, then
                // rebuilds; FillTable reads the setting, not the combo.
                Project.Instance.settings.User.compareSorting = comboItem.Value as string ?? "Label";
                FillTable();
            }
        }

        private void cmboGrouping_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboItem comboItem = cmboGrouping.SelectedItem as ComboItem;
            if (comboItem != null)
            {
                // Stores the chosen grouping, using None if the value is not a string, then
                // rebuilds from the setting.
                Project.Instance.settings.User.compareGrouping = comboItem.Value as string ?? "None";
                FillTable();
            }
        }

        /// <summary>
        /// Unwires the handlers and drops the references to both sets once the form has closed.
        /// </summary>
        private void frmCompareResults_FormClosed(object sender, FormClosedEventArgs e)
        {
            EnableEvents = false;
            origProds = null;
            revProds = null;
        }

        #endregion Events
    }
}
