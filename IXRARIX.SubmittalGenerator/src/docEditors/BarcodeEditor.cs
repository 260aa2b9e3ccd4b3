/*
 * Lets the user edit a BarcodeDoc: its sort mode, which groups it includes, which columns it
 * shows, landscape printing, and Excel export. SetDoc loads the document into the controls while
 * events are switched off through EnableEvents. After that, the event handlers write each change
 * back to barcodeDoc and raise OnDocUpdated. Groups are picked in a checkbox popup whose first row
 * is an "All" row with a null tag. In barcodeDoc.includedGroups, null means every group, an empty
 * list means none, and any other list names the chosen groups. A sort-mode change updates the
 * group choices at once, then a 300 ms timer runs UIChanged once after a burst of value changes.
 */
using DevComponents.Editors;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator.docEditors
{
    /// <summary>
    /// Each handler that raises OnDocUpdated passes barcodeDoc, except when nothing at all is
    /// selected, where ApplySelection passes null.
    /// </summary>
    public class BarcodeEditor : BaseDocEditor
    {
        /// <summary>
        /// Checkbox popup for the include list. It is built on first use in SetCheckBoxesBox or
        /// ShowIncludeDropdown, and built again if it has been disposed.
        /// </summary>
        private DropdownWithCheckboxes drpIncludeDropdown;
        /// <summary>
        /// Editor-side copy of the group selection. SetCheckBoxesBox copies it from the document,
        /// and IncludeDropdownPopup_DropdownClosed rebuilds it and writes it back.
        /// </summary>
        private List<string> includedGroups;
        /// <summary>
        /// Sort type last resolved from the sort combo's text or value. ShowIncludeDropdown,
        /// UpdateIncludeDropdown and DrpSortMode_SelectedIndexChanged all set it.
        /// </summary>
        private ProductManager.SortingType selectedSortType;

        public BarcodeEditor(ApplicationSettings settings) : base(settings)
        {
            // The controls must exist before they are themed below. Setting EnableEvents to true
            // then attaches every handler, because _EnableEvents starts false.
            InitializeComponent();

            settings.ThemeAllControls(this);
            flowLayoutPanel1.BackColor = settings.BackGroundColor;
            line1.ForeColor = settings.FontColor;
            line1.BackColor = settings.BackGroundColor;

            EnableEvents = true;

            // Both combos ignore the mouse wheel while closed, so scrolling the panel can't change
            // the sort mode or the include text by accident.
            drpSortMode.MouseWheel += Cmbo_MouseWheel;
            drpInclude.MouseWheel += Cmbo_MouseWheel;
            // Debounce timer for sort-mode value changes. Each change restarts it, and its tick
            // runs UIChanged, which stops it again.
            drpTimer = new Timer();
            drpTimer.Tick += DrpTimer_Tick;
            drpTimer.Interval = 300;
        }
        /// <summary>
        /// Marks the wheel event handled only while the combo is closed, so an open list still
        /// scrolls. Events that are not HandledMouseEventArgs pass through untouched.
        /// </summary>
        private void Cmbo_MouseWheel(object sender, MouseEventArgs e)
        {
            var cmbo = sender as DevComponents.DotNetBar.Controls.ComboBoxEx;
            if (cmbo != null)
            {
                var hme = e as HandledMouseEventArgs;
                if (hme != null && !cmbo.DroppedDown)
                {
                    // Disable mouse-wheel scrolling altering the value unless the combo has been clicked and is dropped-down.
                    hme.Handled = true;
                }
            }
        }
        private void DrpInclude_Click(object sender, EventArgs e)
        {
            // Takes the display text of the chosen sort item, such as "Sort By Room". With no
            // selection this is null, and ShowIncludeDropdown returns without doing anything.
            string selectedSort = ((drpSortMode.SelectedItem as DevComponents.Editors.ComboItem)?.Text as string);
            ShowIncludeDropdown(selectedSort);
        }
        /// <summary>
        /// Picks the mode from a case-sensitive substring of the combo text, testing Design, then
        /// Phase, Room and Bridge. It builds one row per group and opens the popup under
        /// drpInclude. A text that matches none of the four still opens the popup, but with no
        /// rows.
        /// </summary>
        private void ShowIncludeDropdown(string selectedSort)
        {
            if (string.IsNullOrEmpty(selectedSort))
                return;

            // Only a newly created popup gets handlers, so reopening it never subscribes twice.
            if (this.drpIncludeDropdown == null || this.drpIncludeDropdown.IsDisposed)
            {
                this.drpIncludeDropdown = new DropdownWithCheckboxes();
                this.drpIncludeDropdown.DropdownClosed += this.IncludeDropdownPopup_DropdownClosed;
                this.drpIncludeDropdown.DropdownLabelCheckChanged += this.IncludeDropdownPopup_LabelCheckChanged;
                this.drpIncludeDropdown.MouseWheel += this.Dropdown_MouseWheel;
            }

            // Each row holds its label, its initial checked state, and a tag: null for the All
            // row, otherwise the group name string.
            List<Tuple<string, bool, object>> items = new List<Tuple<string, bool, object>>();

            // Every row starts checked when the saved list is null or empty.
            bool selectAll = this.barcodeDoc.includedGroups == null || this.barcodeDoc.includedGroups.Count == 0;

            if (selectedSort.Contains("Design"))
            {
                // Row 0 is always the All row with a null tag.
                // IncludeDropdownPopup_LabelCheckChanged finds it by that null tag and by index 0,
                // and ApplySelection by the null tag.
                items.Add(new Tuple<string, bool, object>("All Designs", selectAll, null));

                // Collects the titles of designs that are not print packets, trims them and sorts
                // them with CompoundStringCompare.
                List<string> designItems = IXRARIX.Project.Project.Instance.Designs
                    .Where(d => !d.isPrintPacket)
                    .Select(d => d.Title.Trim())
                    .OrderBy(t => t, new CompoundStringCompare())
                    .ToList();

                foreach (string title in designItems)
                {
                    // List.Contains is an exact, case-sensitive match, so a saved "lobby" would
                    // not tick a row titled "Lobby".
                    bool check = selectAll || this.barcodeDoc.includedGroups.Contains(title);
                    items.Add(new Tuple<string, bool, object>(title, check, title));
                }
                this.selectedSortType = ProductManager.SortingType.ByDesign;
            }
            else if (selectedSort.Contains("Phase"))
            {
                items.Add(new Tuple<string, bool, object>("All Phases", selectAll, null));

                // Phase keys come from the project quantities grouped by phase. Blank keys are
                // dropped and the rest trimmed. UpdateIncludeDropdown passes the same flag
                // arguments, so both methods see the same key set.
                List<string> groupItems = Project.Project.Instance.ProductSchedule
                    .GetProjectQuantitiesGrouped(null, ProductManager.SortingType.ByPhase, true, true, false,
                        false, false, false, false, true, false, true, false, true, false, false, false, false)
                    .Keys.Where(k => !string.IsNullOrWhiteSpace(k))
                    .Select(k => k.Trim())
                    .OrderBy(t => t, new CompoundStringCompare())
                    .ToList();

                foreach (string k in groupItems)
                {
                    bool check = selectAll || this.barcodeDoc.includedGroups.Contains(k);
                    items.Add(new Tuple<string, bool, object>(k, check, k));
                }
                this.selectedSortType = ProductManager.SortingType.ByPhase;
            }
            else if (selectedSort.Contains("Room"))
            {
                items.Add(new Tuple<string, bool, object>("All Rooms", selectAll, null));

                // The three fixed room names are compared before trimming, so a key with extra
                // spaces around one of them would not be filtered.
                List<string> roomItems = Project.Project.Instance.ProductSchedule
                    .GetProjectQuantitiesGrouped(null, ProductManager.SortingType.ByRoom, true, true, false,
                        false, false, false, false, true, false, true, false, true, false, false, false, false)
                    .Keys.Where(k => !string.IsNullOrWhiteSpace(k) && k != "Not In Room" && k != "Services" && k != "Spares")
                    .Select(k => k.Trim())
                    .OrderBy(t => t, new CompoundStringCompare())
                    .ToList();

                foreach (string k in roomItems)
                {
                    bool check = selectAll || this.barcodeDoc.includedGroups.Contains(k);
                    items.Add(new Tuple<string, bool, object>(k, check, k));
                }
                this.selectedSortType = ProductManager.SortingType.ByRoom;
            }
            else if (selectedSort.Contains("Bridge"))
            {
                // Bridge mode has no group choice. The combo is disabled and shows "N/A", the
                // change is announced, and no popup opens.
                drpInclude.Enabled = false;
                drpInclude.Text = "N/A";
                OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
                return;
            }

            drpIncludeDropdown.BackColor = this.BackColor;
            drpIncludeDropdown.ForeColor = this.ForeColor;

            // The popup's left edge lines up with the combo, and its top sits 2 px above the
            // combo's bottom. Its height is the row count times nodeHeight plus both borders,
            // capped at 400. For example, with nodeHeight 20 and border 1, 12 rows give 242, while
            // 30 rows give 602, which is cut to 400.
            Point screenLoc = drpInclude.PointToScreen(Point.Empty);
            int vy = screenLoc.Y + drpInclude.Height - 2;
            int visibleHeight = Math.Min(400, items.Count * drpIncludeDropdown.nodeHeight + (2 * drpIncludeDropdown.BorderThickness));
            drpIncludeDropdown.ShowDropdown(screenLoc.X, vy, drpInclude.Width, visibleHeight, items);
            // The label and the event reflect barcodeDoc.includedGroups as it stands here. Ticks
            // made in the popup are written by IncludeDropdownPopup_LabelCheckChanged and
            // IncludeDropdownPopup_DropdownClosed.
            drpInclude.Text = GetIncludedGroupsText();
            OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
        }
        public override void SetDoc(BaseSubmittalSection doc)
        {
            // The `as` cast yields null for any other section type. SetCheckBoxesBox then returns
            // early and leaves the controls as they were.
            barcodeDoc = doc as BarcodeDoc;
            SetCheckBoxesBox();
        }

        /// <summary>
        /// Loads every control from barcodeDoc with events off, then restores the previous
        /// EnableEvents value. Saving and restoring the old value, rather than forcing it to true,
        /// leaves events off for a caller that had already switched them off.
        /// </summary>
        private void SetCheckBoxesBox()
        {
            void AddSortItem(string text, ProductManager.SortingType value)
            {
                var ci = new DevComponents.Editors.ComboItem { Text = text, Value = value };
                drpSortMode.Items.Add(ci);
            }

            if (barcodeDoc == null)
                return;

            var hold = this.EnableEvents;
            this.EnableEvents = false;

            // 1. Populate sort mode dropdown ONLY if empty
            if (drpSortMode.Items.Count <= 0)
            {
                AddSortItem("Sort By Design", ProductManager.SortingType.ByDesign);
                AddSortItem("Sort By Room", ProductManager.SortingType.ByRoom);
                AddSortItem("Sort By Phase", ProductManager.SortingType.ByPhase);
                AddSortItem("Sort By Bridge", ProductManager.SortingType.ByBridge);
            }

            // 2. Select saved sort mode
            foreach (var item in drpSortMode.Items)
            {
                if (item is DevComponents.Editors.ComboItem ci &&
                    ci.Value is ProductManager.SortingType sortVal &&
                    sortVal == barcodeDoc.sortMode)
                {
                    drpSortMode.SelectedItem = item;
                    break;
                }
            }
            // 3. Attach event handlers ONCE
            drpSortMode.SelectedIndexChanged -= DrpSortMode_SelectedIndexChanged;
            drpSortMode.SelectedIndexChanged += DrpSortMode_SelectedIndexChanged;

            // 4. Initialize multiselect dropdown
            if (this.drpIncludeDropdown == null || this.drpIncludeDropdown.IsDisposed)
            {
                this.drpIncludeDropdown = new DropdownWithCheckboxes();
                this.drpIncludeDropdown.DropdownClosed += this.IncludeDropdownPopup_DropdownClosed;
                this.drpIncludeDropdown.DropdownLabelCheckChanged += this.IncludeDropdownPopup_LabelCheckChanged;
            }
            this.drpInclude.Click -= this.DrpInclude_Click;
            this.drpInclude.Click += this.DrpInclude_Click;

            // 5. Refresh include dropdown based on saved data + current sort mode
            string selectedSort = ((drpSortMode.SelectedItem as DevComponents.Editors.ComboItem)?.Text as string);
            if (barcodeDoc.includedGroups == null)
            {
                this.includedGroups = new List<string>();
            }
            else
            {
                this.includedGroups = new List<string>(barcodeDoc.includedGroups);
            }
            // This may trim, de-duplicate or null out the document's saved groups against the keys
            // the project has now, before the text below is computed.
            UpdateIncludeDropdown(selectedSort);

            // 6. Checkboxes
            if (barcodeDoc.includedGroups == null || barcodeDoc.includedGroups.Count == 0)
            {
                drpInclude.Text = "All";
            }
            else
            {
                drpInclude.Text = string.Join(", ", barcodeDoc.includedGroups.Take(3)) +
                                  (barcodeDoc.includedGroups.Count > 3 ? "..." : "");
            }
            chkLandscape.Checked = barcodeDoc.useLandscape;
            chkDesign.Checked = barcodeDoc.includeDesignColumn;
            chkTag.Checked = barcodeDoc.includeTagColumn;
            chkSwitchZone.Checked = barcodeDoc.includeSwitchLegColumn;
            chkLabel.Checked = barcodeDoc.includeLabelColumn;
            chkIcon.Checked = barcodeDoc.includeIconColumn;
            chkImage.Checked = barcodeDoc.includeImageColumn;
            chkID.Checked = barcodeDoc.includeIDColumn;
            chkCatalog.Checked = barcodeDoc.includeCatalogColumn;
            chkRoom.Checked = barcodeDoc.includeRoomColumn;
            chkZone.Checked = barcodeDoc.includeZoneColumn;
            chkBridge.Checked = barcodeDoc.includeBridgeColumn;

            // Hides the column checkbox that matches the grouping: Design hides the design column,
            // Room the room column, Phase the zone column, Bridge the bridge column. A hidden box
            // keeps its Checked value.
            chkDesign.Enabled = chkDesign.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByDesign);
            chkRoom.Enabled = chkRoom.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByRoom);
            chkZone.Enabled = chkZone.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByPhase);
            chkBridge.Enabled = chkBridge.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByBridge);
            this.EnableEvents = hold;
        }

        /// <summary>
        /// Keeps the All row in step with the real rows, then always runs ApplySelection. Toggling
        /// All ticks or clears every row. Otherwise, if every real row is now ticked and All is
        /// not, All is ticked. If All is ticked but some real row is not, All is cleared. For
        /// example, with rows All, A and B where only A is ticked, ticking B turns All on.
        /// </summary>
        private void IncludeDropdownPopup_LabelCheckChanged(object tag, string text, bool newValue)
        {
            if (tag == null)
            {
                // "All" selected -> auto check or uncheck all
                if (newValue)
                    this.drpIncludeDropdown.CheckAll();
                else
                    this.drpIncludeDropdown.UncheckAll();
            }
            else
            {
                // A non-null tag means a real row was clicked. Row 0 is always the All row, so
                // values[0] exists here.
                var values = this.drpIncludeDropdown.GetAllValues();

                // Skip(1) leaves out the All row, so these checks look only at the group rows.
                bool allChecked = values.Skip(1).All(v => v.Item2);  // all real items checked
                bool someUnchecked = values.Skip(1).Any(v => !v.Item2);

                //  CASE 1: A real item was checked and EVERYTHING becomes checked -> auto check "All"
                if (allChecked && !values[0].Item2)
                {
                    this.drpIncludeDropdown.ToggleCheckbox(0);
                }

                //  CASE 2: A real item was UNCHECKED while "All" is currently checked
                else if (values[0].Item2 && someUnchecked)
                {
                    this.drpIncludeDropdown.ToggleCheckbox(0);
                }
            }

            ApplySelection();
        }
        /// <summary>
        /// Turns the popup's checked rows into barcodeDoc.includedGroups and raises the update. An
        /// empty popup leaves the document unchanged.
        /// </summary>
        private void ApplySelection()
        {
            var values = this.drpIncludeDropdown.GetAllValues();
            if (values.Count == 0)
                return;

            // A checked All row, the one with a null tag, counts as select-all, whatever the
            // other rows show.
            bool isAllChecked = values.Any(v => v.Item3 == null && v.Item2);

            // -------------------------
            //  CASE 1: "All" is checked
            // -------------------------
            if (isAllChecked)
            {
                barcodeDoc.includedGroups = null;   // null = include all
            }
            else
            {
                // The `is string` test drops the All row, whose tag is null. The names keep the
                // popup's row order.
                var selected = values
                    .Where(v => v.Item2 && v.Item3 is string)
                    .Select(v => v.Item3.ToString())
                    .ToList();

                // -------------------------
                // CASE 2: Everything unchecked
                // -------------------------
                if (selected.Count == 0)
                {
                    barcodeDoc.includedGroups = new List<string>();  // empty list = exclude all
                    drpInclude.Text = "None";                        // update dropdown label
                    OnDocUpdated(new SectionUpdatedEventArgs(null));
                    return;
                }

                // -------------------------
                // CASE 3: Only some items checked
                // -------------------------
                barcodeDoc.includedGroups = selected;
            }

            drpInclude.Text = GetIncludedGroupsText();
            OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
        }
        /// <summary>
        /// Turns the saved selection into label text. Null gives "All" and an empty list gives
        /// "None". Two names give "A, B", and five give "5 selected".
        /// </summary>
        private string GetIncludedGroupsText()
        {
            if (barcodeDoc.includedGroups == null)
                return "All";

            if (barcodeDoc.includedGroups.Count == 0)
                return "None";

            if (barcodeDoc.includedGroups.Count <= 3)
                return string.Join(", ", barcodeDoc.includedGroups);

            return $"{barcodeDoc.includedGroups.Count} selected";
        }
        /// <summary>
        /// Reads the All state from row 0, not from the null tag. With no rows, the current
        /// includedGroups is kept and written back unchanged. No OnDocUpdated is raised here.
        /// </summary>
        private void IncludeDropdownPopup_DropdownClosed(List<Tuple<string, bool, object>> values)
        {
            if (values.Count > 0)
            {
                if (values[0].Item2)
                {
                    // "All" is checked
                    this.includedGroups = null;
                }
                else
                {
                    this.includedGroups = values
                        .Where(v => v.Item2 && v.Item3 is string)
                        .Select(v => v.Item3.ToString())
                        .ToList();
                }
            }

            drpInclude.Text = GetIncludedGroupsText();
            // From here on, the editor's field and the document refer to the same list instance.
            barcodeDoc.includedGroups = includedGroups;
        }

        /// <summary>
        /// Attaches or detaches handlers only when the value actually changes, so setting the same
        /// value twice never subscribes twice. It covers the sort combo's value change, every
        /// checkbox, Select All and export. The sort combo's SelectedIndexChanged and
        /// drpInclude.Click are handled in SetCheckBoxesBox instead.
        /// </summary>
        public bool EnableEvents
        {
            get => _EnableEvents;
            set
            {
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    this.drpSortMode.SelectedValueChanged += this.DrpSortMode_SelectedValueChanged;
                    this.chkLandscape.CheckedChanged += this.UIChanged;
                    this.chkDesign.CheckedChanged += this.UIChanged;
                    this.chkTag.CheckedChanged += this.UIChanged;
                    this.chkSwitchZone.CheckedChanged += this.UIChanged;
                    this.chkLabel.CheckedChanged += this.UIChanged;
                    this.chkIcon.CheckedChanged += this.UIChanged;
                    this.chkImage.CheckedChanged += this.UIChanged;
                    this.chkID.CheckedChanged += this.UIChanged;
                    this.chkCatalog.CheckedChanged += this.UIChanged;
                    this.chkRoom.CheckedChanged += this.UIChanged;
                    this.chkZone.CheckedChanged += this.UIChanged;
                    this.chkBridge.CheckedChanged += this.UIChanged;
                    chkSelectAll.CheckedChanged += chkSelectAll_CheckedChanged;
                    this.btnExportExcel.Click += this.btnExportExcel_Click;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    this.drpSortMode.SelectedValueChanged -= this.DrpSortMode_SelectedValueChanged;
                    this.chkLandscape.CheckedChanged -= this.UIChanged;
                    this.chkDesign.CheckedChanged -= this.UIChanged;
                    this.chkTag.CheckedChanged -= this.UIChanged;
                    this.chkSwitchZone.CheckedChanged -= this.UIChanged;
                    this.chkLabel.CheckedChanged -= this.UIChanged;
                    this.chkIcon.CheckedChanged -= this.UIChanged;
                    this.chkImage.CheckedChanged -= this.UIChanged;
                    this.chkID.CheckedChanged -= this.UIChanged;
                    this.chkCatalog.CheckedChanged -= this.UIChanged;
                    this.chkRoom.CheckedChanged -= this.UIChanged;
                    this.chkZone.CheckedChanged -= this.UIChanged;
                    this.chkBridge.CheckedChanged -= this.UIChanged;
                    chkSelectAll.CheckedChanged -= chkSelectAll_CheckedChanged;
                    this.btnExportExcel.Click -= this.btnExportExcel_Click;
                }
            }
        }
        /// <summary>
        /// UIChanged stops the timer, so each burst of changes produces one tick.
        /// </summary>
        private void DrpTimer_Tick(object sender, EventArgs e)
        {
            UIChanged(sender, e);
        }
        /// <summary>
        /// Restarting on each change means a run of changes less than 300 ms apart reaches
        /// UIChanged only once, 300 ms after the last of them.
        /// </summary>
        private void DrpSortMode_SelectedValueChanged(object sender, EventArgs e)
        {
            drpTimer.Stop();
            drpTimer.Start();
        }
        /// <summary>
        /// Events are switched off so that setting eleven checkboxes doesn't run UIChanged eleven
        /// times. Each box and its document field are set together, and one update is raised. The
        /// landscape box is left alone.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            var hold = this.EnableEvents;
            this.EnableEvents = false;

            if (chkSelectAll.Checked)
            {
                chkDesign.Checked = barcodeDoc.includeDesignColumn = true;
                chkTag.Checked = barcodeDoc.includeTagColumn = true;
                chkSwitchZone.Checked = barcodeDoc.includeSwitchLegColumn = true;
                chkLabel.Checked = barcodeDoc.includeLabelColumn = true;
                chkIcon.Checked = barcodeDoc.includeIconColumn = true;
                chkImage.Checked = barcodeDoc.includeImageColumn = true;
                chkID.Checked = barcodeDoc.includeIDColumn = true;
                chkCatalog.Checked = barcodeDoc.includeCatalogColumn = true;
                chkRoom.Checked = barcodeDoc.includeRoomColumn = true;
                chkZone.Checked = barcodeDoc.includeZoneColumn = true;
                chkBridge.Checked = barcodeDoc.includeBridgeColumn = true;
            }
            else
            {
                chkDesign.Checked = barcodeDoc.includeDesignColumn = false;
                chkTag.Checked = barcodeDoc.includeTagColumn = false;
                chkSwitchZone.Checked = barcodeDoc.includeSwitchLegColumn = false;
                chkLabel.Checked = barcodeDoc.includeLabelColumn = false;
                chkIcon.Checked = barcodeDoc.includeIconColumn = false;
                chkImage.Checked = barcodeDoc.includeImageColumn = false;
                chkID.Checked = barcodeDoc.includeIDColumn = false;
                chkCatalog.Checked = barcodeDoc.includeCatalogColumn = false;
                chkRoom.Checked = barcodeDoc.includeRoomColumn = false;
                chkZone.Checked = barcodeDoc.includeZoneColumn = false;
                chkBridge.Checked = barcodeDoc.includeBridgeColumn = false;
            }
            OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
            this.EnableEvents = hold;
        }
        /// <summary>
        /// Reacts to a sort change at once. The same user change also fires SelectedValueChanged,
        /// which runs UIChanged through the timer 300 ms later.
        /// </summary>
        private void DrpSortMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (barcodeDoc == null)
                return;
            if (!(drpSortMode.SelectedItem is DevComponents.Editors.ComboItem selectedItem))
                return;

            string selectedSort = selectedItem.Text ?? string.Empty;

            // The cast throws if Value is not a SortingType. Every item AddSortItem creates
            // carries one.
            selectedSortType = (ProductManager.SortingType)selectedItem.Value;
            barcodeDoc.sortMode = selectedSortType;
            // Clearing _pdfFilePath on each sort change drops the PDF path the document had
            // stored.
            barcodeDoc._pdfFilePath = null;
            if (selectedSortType == ProductManager.SortingType.ByBridge)
                barcodeDoc.includedGroups = null;

            if (selectedSortType == ProductManager.SortingType.ByBridge)
            {
                drpInclude.Enabled = false;
                drpInclude.Text = "N/A";
                OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
                return;
            }

            drpInclude.Enabled = true;

            // Saved groups are checked against the new mode's keys. For example, saved ["Kitchen"]
            // from Room mode, switched to Design with no design titled Kitchen, cleans down to
            // nothing, becomes null and shows "All".
            UpdateIncludeDropdown(selectedSort);

            drpInclude.Text = GetIncludedGroupsText();
            OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
        }
        /// <summary>
        /// Resolves the mode from a case-insensitive substring of the text. If no name matches,
        /// selectedSortType keeps its previous value. It prunes the saved groups but raises no
        /// update itself; its callers do that.
        /// </summary>
        private void UpdateIncludeDropdown(string selectedSort)
        {
            if (string.IsNullOrEmpty(selectedSort))
                return;

            if (selectedSort.IndexOf("Design", StringComparison.OrdinalIgnoreCase) >= 0)
                selectedSortType = ProductManager.SortingType.ByDesign;
            else if (selectedSort.IndexOf("Phase", StringComparison.OrdinalIgnoreCase) >= 0)
                selectedSortType = ProductManager.SortingType.ByPhase;
            else if (selectedSort.IndexOf("Room", StringComparison.OrdinalIgnoreCase) >= 0)
                selectedSortType = ProductManager.SortingType.ByRoom;
            else if (selectedSort.IndexOf("Bridge", StringComparison.OrdinalIgnoreCase) >= 0)
                selectedSortType = ProductManager.SortingType.ByBridge;

            if (selectedSortType == ProductManager.SortingType.ByBridge)
            {
                drpInclude.Enabled = false;
                drpInclude.Text = "N/A";
                return;
            }

            // -------------------------------------------------------------
            // STEP 1 — Build the AVAILABLE keys for the selected sort mode.
            // -------------------------------------------------------------
            HashSet<string> availableKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            if (selectedSortType == ProductManager.SortingType.ByDesign)
            {
                foreach (var d in Project.Project.Instance.Designs)
                    if (!d.isPrintPacket && !string.IsNullOrWhiteSpace(d.Title))
                        availableKeys.Add(d.Title.Trim());
            }
            else if (selectedSortType == ProductManager.SortingType.ByPhase)
            {
                foreach (var k in Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(
                    null, ProductManager.SortingType.ByPhase,
                    true, true, false, false, false, false, false, true,
                    false, true, false, true, false, false, false, false).Keys)
                {
                    if (!string.IsNullOrWhiteSpace(k))
                        availableKeys.Add(k.Trim());
                }
            }
            else if (selectedSortType == ProductManager.SortingType.ByRoom)
            {
                foreach (var k in Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(
                    null, ProductManager.SortingType.ByRoom,
                    true, true, false, false, false, false, false, true,
                    false, true, false, true, false, false, false, false).Keys)
                {
                    if (!string.IsNullOrWhiteSpace(k) &&
                        k != "Not In Room" && k != "Services" && k != "Spares")
                    {
                        availableKeys.Add(k.Trim());
                    }
                }
            }

            // -------------------------------------------------------------
            // STEP 2 — Validate previously saved selections.
            // -------------------------------------------------------------
            if (barcodeDoc.includedGroups != null && barcodeDoc.includedGroups.Count > 0)
            {
                // Trims, drops blank or unknown names, and removes duplicates ignoring case,
                // keeping the first spelling. For example, [" Lobby ", "lobby", "Gone"] with keys
                // {Lobby} gives ["Lobby"].
                var cleaned = barcodeDoc.includedGroups
                    .Select(g => g?.Trim())
                    .Where(g => !string.IsNullOrEmpty(g) && availableKeys.Contains(g))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();

                // If none matched -> means everything is available again
                barcodeDoc.includedGroups = (cleaned.Count > 0 ? cleaned : null);
            }

            // -------------------------------------------------------------
            // STEP 3 — Update UI
            // -------------------------------------------------------------
            drpInclude.Enabled = true;
            drpInclude.Text = GetIncludedGroupsText();
        }
        private void DrpInclude_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (drpInclude.SelectedItem == null)
                return;

            string selectedItemText = drpInclude.SelectedItem.ToString();

            if (selectedItemText.StartsWith("All"))
                barcodeDoc.includedGroups = null;
            else
                barcodeDoc.includedGroups = new List<string> { selectedItemText };

            barcodeDoc.sortMode = selectedSortType;

            OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
        }
        /// <summary>
        /// Runs on any column checkbox change and on the timer tick. It first writes the sort mode
        /// from the combo, using a pattern check so a missing or odd item leaves the mode as it is.
        /// It then refreshes which boxes are visible and copies every box into the document, hidden
        /// boxes included.
        /// </summary>
        private void UIChanged(object sender, EventArgs e)
        {
            var hold = this.EnableEvents;
            this.EnableEvents = false;
            drpTimer.Stop();
            if (barcodeDoc != null)
            {
                if (drpSortMode.SelectedItem is DevComponents.Editors.ComboItem comboItem &&
                    comboItem.Value is ProductManager.SortingType)
                {
                    barcodeDoc.sortMode = (ProductManager.SortingType)comboItem.Value;
                }
                chkDesign.Enabled = (barcodeDoc.sortMode != ProductManager.SortingType.ByDesign);
                chkDesign.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByDesign);
                chkRoom.Enabled = (barcodeDoc.sortMode != ProductManager.SortingType.ByRoom);
                chkRoom.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByRoom);
                chkZone.Enabled = (barcodeDoc.sortMode != ProductManager.SortingType.ByPhase);
                chkZone.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByPhase);
                chkBridge.Enabled = (barcodeDoc.sortMode != ProductManager.SortingType.ByBridge);
                chkBridge.Visible = (barcodeDoc.sortMode != ProductManager.SortingType.ByBridge);

                barcodeDoc.useLandscape = chkLandscape.Checked;
                barcodeDoc.includeDesignColumn = chkDesign.Checked;
                barcodeDoc.includeTagColumn = chkTag.Checked;
                barcodeDoc.includeSwitchLegColumn = chkSwitchZone.Checked;
                barcodeDoc.includeLabelColumn = chkLabel.Checked;
                barcodeDoc.includeIconColumn = chkIcon.Checked;
                barcodeDoc.includeImageColumn = chkImage.Checked;
                barcodeDoc.includeIDColumn = chkID.Checked;
                barcodeDoc.includeCatalogColumn = chkCatalog.Checked;
                barcodeDoc.includeRoomColumn = chkRoom.Checked;
                barcodeDoc.includeZoneColumn = chkZone.Checked;
                barcodeDoc.includeBridgeColumn = chkBridge.Checked;

                if (chkSelectAll.Checked)
                {
                    if (!chkDesign.Checked || !chkTag.Checked || !chkSwitchZone.Checked || !chkLabel.Checked ||
                        !chkIcon.Checked || !chkImage.Checked || !chkID.Checked || !chkCatalog.Checked ||
                        !chkRoom.Checked || !chkZone.Checked || !chkBridge.Checked)
                    {
                        // Events are off here, so clearing Select All doesn't run
                        // chkSelectAll_CheckedChanged, which would clear every column.
                        chkSelectAll.Checked = false; // manual change -> reset Select All
                    }
                }

                OnDocUpdated(new SectionUpdatedEventArgs(barcodeDoc));
            }
            this.EnableEvents = hold;
        }

        /// <summary>
        /// Shows a modal save dialog. A cancel or a blank file name ends the method. The export
        /// runs on the UI thread, and the button is disabled while it does.
        /// </summary>
        private void btnExportExcel_Click(object sender, EventArgs e)
        {
            if (barcodeDoc == null)
                return;

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Export to Excel";
                dialog.Filter = "XLSX Files (.xlsx)|*.xlsx;";

                if (dialog.ShowDialog() != DialogResult.OK || string.IsNullOrWhiteSpace(dialog.FileName))
                    return;

                // Disable button & show progress
                this.btnExportExcel.Enabled = false;
                this.btnExportExcel.Text = "Exporting...";

                // Call the data exporter
                barcodeDoc.ExportExcel(dialog.FileName);

                // Re-enable button & reset text
                this.btnExportExcel.Enabled = true;
                this.btnExportExcel.Text = "Export Excel";

                Project.Project.Instance.UI.AddLogEntry("", "BarcodeToExcel", "");
            }
        }

        /// <summary>
        /// Marks every wheel event on the popup handled, whether or not it is open. This differs
        /// from Cmbo_MouseWheel.
        /// </summary>
        private void Dropdown_MouseWheel(object sender, MouseEventArgs e)
        {
            // Cast to HandledMouseEventArgs so we can suppress the event
            if (e is HandledMouseEventArgs hme)
            {
                hme.Handled = true;
            }
        }
        /// <summary>
        /// Disposes the designer container when there is one, then lets the base control release
        /// the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Inside flowLayoutPanel1 the top-down flow places controls in
        /// Controls.Add order, so that order sets the on-screen order, not the Location values.
        /// Both combos display ComboItem.Text through DisplayMember.
        /// </summary>
        private void InitializeComponent()
        {
            drpSortMode = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            chkLabel = new CheckBox();
            chkIcon = new CheckBox();
            chkID = new CheckBox();
            chkCatalog = new CheckBox();
            chkDesign = new CheckBox();
            chkRoom = new CheckBox();
            chkZone = new CheckBox();
            chkBridge = new CheckBox();
            flowLayoutPanel1 = new FlowLayoutPanel();
            chkLandscape = new CheckBox();
            line1 = new DevComponents.DotNetBar.Controls.Line();
            chkSelectAll = new CheckBox();
            chkImage = new CheckBox();
            chkTag = new CheckBox();
            chkSwitchZone = new CheckBox();
            line2 = new DevComponents.DotNetBar.Controls.Line();
            btnExportExcel = new DevComponents.DotNetBar.ButtonX();
            lblInclude = new DevComponents.DotNetBar.LabelX();
            drpInclude = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // drpSortMode
            // 
            drpSortMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            drpSortMode.DisplayMember = "Text";
            drpSortMode.DrawMode = DrawMode.OwnerDrawFixed;
            drpSortMode.FlatStyle = FlatStyle.Flat;
            drpSortMode.ForeColor = Color.Black;
            drpSortMode.FormattingEnabled = true;
            drpSortMode.ItemHeight = 14;
            drpSortMode.Location = new Point(8, 8);
            drpSortMode.Name = "drpSortMode";
            drpSortMode.Size = new Size(337, 20);
            drpSortMode.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            drpSortMode.TabIndex = 0;
            // 
            // chkLabel
            // 
            chkLabel.AutoSize = true;
            chkLabel.Location = new Point(4, 147);
            chkLabel.Margin = new Padding(4, 5, 4, 5);
            chkLabel.Name = "chkLabel";
            chkLabel.Size = new Size(208, 29);
            chkLabel.TabIndex = 1;
            chkLabel.Text = "Include Label Column";
            chkLabel.UseVisualStyleBackColor = true;
            // 
            // chkIcon
            // 
            chkIcon.AutoSize = true;
            chkIcon.Location = new Point(4, 186);
            chkIcon.Margin = new Padding(4, 5, 4, 5);
            chkIcon.Name = "chkIcon";
            chkIcon.Size = new Size(201, 29);
            chkIcon.TabIndex = 2;
            chkIcon.Text = "Include Icon Column";
            chkIcon.UseVisualStyleBackColor = true;
            // 
            // chkID
            // 
            chkID.AutoSize = true;
            chkID.Location = new Point(4, 264);
            chkID.Margin = new Padding(4, 5, 4, 5);
            chkID.Name = "chkID";
            chkID.Size = new Size(185, 29);
            chkID.TabIndex = 3;
            chkID.Text = "Include ID Column";
            chkID.UseVisualStyleBackColor = true;
            // 
            // chkCatalog
            // 
            chkCatalog.AutoSize = true;
            chkCatalog.Location = new Point(4, 381);
            chkCatalog.Margin = new Padding(4, 5, 4, 5);
            chkCatalog.Name = "chkCatalog";
            chkCatalog.Size = new Size(228, 29);
            chkCatalog.TabIndex = 4;
            chkCatalog.Text = "Include Catalog Column";
            chkCatalog.UseVisualStyleBackColor = true;
            // 
            // chkDesign
            // 
            chkDesign.AutoSize = true;
            chkDesign.Location = new Point(4, 108);
            chkDesign.Margin = new Padding(4, 5, 4, 5);
            chkDesign.Name = "chkDesign";
            chkDesign.Size = new Size(222, 29);
            chkDesign.TabIndex = 6;
            chkDesign.Text = "Include Design Column";
            chkDesign.UseVisualStyleBackColor = true;
            // 
            // chkRoom
            // 
            chkRoom.AutoSize = true;
            chkRoom.Location = new Point(4, 420);
            chkRoom.Margin = new Padding(4, 5, 4, 5);
            chkRoom.Name = "chkRoom";
            chkRoom.Size = new Size(215, 29);
            chkRoom.TabIndex = 7;
            chkRoom.Text = "Include Room Column";
            chkRoom.UseVisualStyleBackColor = true;
            // 
            // chkZone
            // 
            chkZone.AutoSize = true;
            chkZone.Location = new Point(4, 459);
            chkZone.Margin = new Padding(4, 5, 4, 5);
            chkZone.Name = "chkZone";
            chkZone.Size = new Size(207, 29);
            chkZone.TabIndex = 8;
            chkZone.Text = "Include Zone Column";
            chkZone.UseVisualStyleBackColor = true;
            // 
            // chkBridge
            // 
            chkBridge.AutoSize = true;
            chkBridge.Location = new Point(4, 498);
            chkBridge.Margin = new Padding(4, 5, 4, 5);
            chkBridge.Name = "chkBridge";
            chkBridge.Size = new Size(218, 29);
            chkBridge.TabIndex = 9;
            chkBridge.Text = "Include Bridge Column";
            chkBridge.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            flowLayoutPanel1.Controls.Add(chkLandscape);
            flowLayoutPanel1.Controls.Add(line1);
            flowLayoutPanel1.Controls.Add(chkSelectAll);
            flowLayoutPanel1.Controls.Add(chkDesign);
            flowLayoutPanel1.Controls.Add(chkLabel);
            flowLayoutPanel1.Controls.Add(chkIcon);
            flowLayoutPanel1.Controls.Add(chkImage);
            flowLayoutPanel1.Controls.Add(chkID);
            flowLayoutPanel1.Controls.Add(chkTag);
            flowLayoutPanel1.Controls.Add(chkSwitchZone);
            flowLayoutPanel1.Controls.Add(chkCatalog);
            flowLayoutPanel1.Controls.Add(chkRoom);
            flowLayoutPanel1.Controls.Add(chkZone);
            flowLayoutPanel1.Controls.Add(chkBridge);
            flowLayoutPanel1.Controls.Add(line2);
            flowLayoutPanel1.Controls.Add(btnExportExcel);
            flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanel1.Font = new Font("Segoe UI", 9F);
            flowLayoutPanel1.Location = new Point(3, 106);
            flowLayoutPanel1.Margin = new Padding(4, 5, 4, 5);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(339, 611);
            flowLayoutPanel1.TabIndex = 10;
            flowLayoutPanel1.WrapContents = false;
            // 
            // chkLandscape
            // 
            chkLandscape.AutoSize = true;
            chkLandscape.Location = new Point(4, 5);
            chkLandscape.Margin = new Padding(4, 5, 4, 5);
            chkLandscape.Name = "chkLandscape";
            chkLandscape.Size = new Size(162, 29);
            chkLandscape.TabIndex = 11;
            chkLandscape.Text = "Print Landscape";
            chkLandscape.UseVisualStyleBackColor = true;
            // 
            // line1
            // 
            line1.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            line1.Location = new Point(4, 44);
            line1.Margin = new Padding(4, 5, 4, 5);
            line1.Name = "line1";
            line1.Size = new Size(334, 15);
            line1.TabIndex = 12;
            // 
            // chkSelectAll
            // 
            chkSelectAll.AutoSize = true;
            chkSelectAll.Location = new Point(4, 69);
            chkSelectAll.Margin = new Padding(4, 5, 4, 5);
            chkSelectAll.Name = "chkSelectAll";
            chkSelectAll.Size = new Size(109, 29);
            chkSelectAll.TabIndex = 15;
            chkSelectAll.Text = "Select All";
            chkSelectAll.UseVisualStyleBackColor = true;
            // 
            // chkImage
            // 
            chkImage.AutoSize = true;
            chkImage.Location = new Point(4, 225);
            chkImage.Margin = new Padding(4, 5, 4, 5);
            chkImage.Name = "chkImage";
            chkImage.Size = new Size(217, 29);
            chkImage.TabIndex = 11;
            chkImage.Text = "Include Image Column";
            chkImage.UseVisualStyleBackColor = true;
            // 
            // chkTag
            // 
            chkTag.AutoSize = true;
            chkTag.Location = new Point(4, 303);
            chkTag.Margin = new Padding(4, 5, 4, 5);
            chkTag.Name = "chkTag";
            chkTag.Size = new Size(194, 29);
            chkTag.TabIndex = 10;
            chkTag.Text = "Include Tag Column";
            chkTag.UseVisualStyleBackColor = true;
            // 
            // chkSwitchZone
            // 
            chkSwitchZone.AutoSize = true;
            chkSwitchZone.Location = new Point(4, 342);
            chkSwitchZone.Margin = new Padding(4, 5, 4, 5);
            chkSwitchZone.Name = "chkSwitchZone";
            chkSwitchZone.Size = new Size(196, 29);
            chkSwitchZone.TabIndex = 16;
            chkSwitchZone.Text = "Include Switch Zone";
            chkSwitchZone.UseVisualStyleBackColor = true;
            // 
            // line2
            // 
            line2.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            line2.Location = new Point(4, 537);
            line2.Margin = new Padding(4, 5, 4, 5);
            line2.Name = "line2";
            line2.Size = new Size(334, 15);
            line2.TabIndex = 13;
            // 
            // btnExportExcel
            // 
            btnExportExcel.AccessibleRole = AccessibleRole.PushButton;
            btnExportExcel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnExportExcel.Location = new Point(4, 562);
            btnExportExcel.Margin = new Padding(4, 5, 4, 5);
            btnExportExcel.Name = "btnExportExcel";
            btnExportExcel.Size = new Size(112, 35);
            btnExportExcel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnExportExcel.TabIndex = 14;
            btnExportExcel.Text = "Export Excel";
            // 
            // lblInclude
            // 
            lblInclude.AutoSize = true;
            // 
            // 
            // 
            lblInclude.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblInclude.ForeColor = Color.White;
            lblInclude.Location = new Point(8, 35);
            lblInclude.Name = "lblInclude";
            lblInclude.Size = new Size(60, 21);
            lblInclude.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            lblInclude.TabIndex = 0;
            lblInclude.Text = "Include:";
            // 
            // drpInclude
            // 
            drpInclude.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            drpInclude.DisplayMember = "Text";
            drpInclude.DrawMode = DrawMode.OwnerDrawFixed;
            drpInclude.FlatStyle = FlatStyle.Flat;
            drpInclude.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, 0);
            drpInclude.ForeColor = Color.Black;
            drpInclude.FormattingEnabled = true;
            drpInclude.ItemHeight = 21;
            drpInclude.Location = new Point(8, 59);
            drpInclude.Name = "drpInclude";
            drpInclude.Size = new Size(337, 27);
            drpInclude.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            drpInclude.TabIndex = 0;
            // 
            // BarcodeEditor
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(flowLayoutPanel1);
            Controls.Add(drpSortMode);
            Controls.Add(lblInclude);
            Controls.Add(drpInclude);
            Name = "BarcodeEditor";
            Size = new Size(354, 722);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private DevComponents.DotNetBar.Controls.ComboBoxEx drpSortMode;
        private CheckBox chkLabel;
        private CheckBox chkIcon;
        private CheckBox chkID;
        private CheckBox chkCatalog;
        /// <summary>
        /// Created in the constructor with a 300 ms interval. DrpTimer_Tick is its only handler.
        /// </summary>
        private Timer drpTimer;
        /// <summary>
        /// Backing field for EnableEvents. False means the handlers listed there are detached.
        /// </summary>
        private bool _EnableEvents;
        private CheckBox chkDesign;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Null until SetDoc receives a BarcodeDoc. The handlers that check it return early while
        /// it is null.
        /// </summary>
        private BarcodeDoc barcodeDoc = null;
        private CheckBox chkRoom;
        private CheckBox chkZone;
        private CheckBox chkBridge;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox chkTag;
        private CheckBox chkLandscape;
        private DevComponents.DotNetBar.Controls.Line line1;
        private CheckBox chkImage;
        private DevComponents.DotNetBar.Controls.Line line2;
        private DevComponents.DotNetBar.ButtonX btnExportExcel;
        private CheckBox chkSelectAll;
        private CheckBox chkSwitchZone;
        private DevComponents.DotNetBar.LabelX lblInclude;
        /// <summary>
        /// Shows the include summary ("All", "None", "N/A", names or a count). Clicking it opens
        /// the checkbox popup just below it.
        /// </summary>
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpInclude;
    }
}
