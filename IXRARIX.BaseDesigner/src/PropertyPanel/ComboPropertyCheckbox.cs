/*
 * Shows a property-panel row as a closed combo box whose dropdown is a borderless pop-up Form
 * listing either the zones of the current drawing or the project phases, each row with a drawn
 * check image. A mouse-down on the box sets DropdownDisplayed, which builds the rows, records each
 * row's checked state in CheckBoxDictionary by row position and shows the form under the box.
 * Clicking rows only flips those entries and the summary text. When the form deactivates, the
 * close path hides it and, if anything was toggled, HasPropertyChanges writes the checked items to
 * the selected objects between undo and redo snapshots, before the rows are disposed.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Edits MyProperty across all of its PropertyObjects; the first entry supplies the checked
    /// state seeded into the rows when the list opens.
    /// </summary>
    public class ComboPropertyCheckbox : BaseProperty
    {
        /// <summary>
        /// Pop-up window that hosts the rows; created once by InitializeDropdownPanel, hidden
        /// rather than closed on each close so it is reused, and disposed only in Dispose.
        /// </summary>
        private Form DropdownForm;
        /// <summary>
        /// Smallest dropdown width in pixels; a box narrower than this gets a 64-pixel list that
        /// may be shifted left to stay on screen.
        /// </summary>
        private const int DropdownMinWidth = 64;
        /// <summary>
        /// Height floor; one row already gives 1 * 22 + 2 = 24, and a list with no rows is never
        /// shown.
        /// </summary>
        private const int DropdownMinHeight = 24;
        /// <summary>
        /// Height cap: rows take 22 pixels plus 2 for the border, so (222 - 2) / 22 = 10 rows fit
        /// before the flow panel scrolls.
        /// </summary>
        private const int DropdownMaxHeight = 222;
        private const int DropdownNodeHeight = 22;
        /// <summary>
        /// Backing field for DropdownDisplayed; both branches of its setter test it, so assigning
        /// the value it already has does nothing.
        /// </summary>
        private bool _DropdownDisplayed;
        /// <summary>
        /// Position of the row highlighted by hover, or -1 for none; reset when the list opens and
        /// by DeselectOldLabel.
        /// </summary>
        private int CurrentSelectedIndex = -1;

        /// <summary>
        /// Set by ToggleDropdownLbl and cleared when the list opens; decides whether closing
        /// commits the checks.
        /// </summary>
        private bool ChangeMade;
        /// <summary>
        /// Key is a row's position in DropdownFlowPanel.Controls, value is its checked state;
        /// rebuilt on each open, and HasPropertyChanges and DetermineStringFromDropdownLbls index
        /// the rows with these keys, so both must keep the same order.
        /// </summary>
        Dictionary<int, bool> CheckBoxDictionary;
        FlowLayoutPanel DropdownFlowPanel;

        /// <summary>
        /// True for about 100 ms after each close; PnlDropdown_MouseDown refuses to open while it
        /// is set, so a click on the box that also deactivates the pop-up does not reopen it
        /// straight away. DropdownClosedTimer clears it.
        /// </summary>
        bool DropdownRecentlyClosed;
        System.Timers.Timer DropdownClosedTimer;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlDropdown;
        private DevComponents.DotNetBar.ButtonX btnDropdown;
        private DevComponents.DotNetBar.LabelX lblDropdown;

        /// <summary>
        /// Chooses both where the rows come from (ZoneManager or PhaseManager) and how checked rows
        /// are saved.
        /// </summary>
        public enum dataSources { zones, phases };

        public dataSources DataSource { get; set; }

        /// <summary>
        /// Builds the child controls only; no theme, arrow image or close timer are set up, so the
        /// null checks on DropdownClosedTimer in the close path matter for instances made this way.
        /// </summary>
        public ComboPropertyCheckbox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the editor to one property: applies the theme, draws the arrow and, for read-only
        /// properties, removes the MouseDown handlers that InitializeComponent attached, so the
        /// list can never open.
        /// </summary>
        public ComboPropertyCheckbox(BaseDesigner designer, System.ComponentModel.PropertyDescriptor propDesc, object obj, dataSources source, bool forceReadOnly)
            : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();
            ApplyLabel(this.MyProperty.Name);

            // Theme colors come from the project settings; the label and panel then get the normal
            // combo back color so the closed box has the unfocused look.
            Project.Project.Instance.settings.ThemeControl(this.pnlDropdown);
            Project.Project.Instance.settings.ThemeControl(this.btnDropdown);
            Project.Project.Instance.settings.ThemeControl(this.lblDropdown);
            this.lblDropdown.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            this.pnlDropdown.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            // The arrow is drawn to the button's own size, 15 by 20 in InitializeComponent, in its
            // fore color.
            btnDropdown.Image = GetDropdownImage(btnDropdown.Size.Width, btnDropdown.Size.Height, btnDropdown.ForeColor);
            this.btnDropdown.GotFocus += BtnDropdown_GotFocus;
            this.btnDropdown.LostFocus += BtnDropdown_LostFocus;

            // The DropdownDisplayed setter skips its MouseDown swaps for read-only properties, so
            // these stay detached for the life of the control.
            if (this.MyProperty.ReadOnly)
            {
                this.btnDropdown.MouseDown -= BtnDropdown_MouseDown;
                this.lblDropdown.MouseDown -= LblDropdown_MouseDown;
                this.pnlDropdown.MouseDown -= this.PnlDropdown_MouseDown;
            }
            // Not started here; the close branch of DropdownDisplayed starts it, and its Elapsed
            // handler stops it after one 100 ms interval.
            DropdownClosedTimer = new System.Timers.Timer();
            DropdownClosedTimer.Elapsed += DropdownClosedTimer_Elapsed;
            DropdownClosedTimer.Interval = 100;

            this.DataSource = source;
        }

        /// <summary>
        /// Setting true opens the list and false closes it.
        /// </summary>
        public bool DropdownDisplayed
        {
            get
            {
                return _DropdownDisplayed;
            }
            set
            {
                // While the list is open, focus events are unhooked so the focused look set by
                // ShowDropdownPanel stays. MouseDown is also unhooked so a click cannot reopen the
                // list. Closing is left to the form's Deactivate event, or happens at once when no
                // form is shown. The close branch below reverses every one of these steps.
                if (value && !_DropdownDisplayed)
                {
                    // Without the box nothing opens and the flag stays false.
                    if (this.pnlDropdown != null)
                    {
                        if (this.btnDropdown != null)
                        {
                            this.btnDropdown.GotFocus -= BtnDropdown_GotFocus;
                            this.btnDropdown.LostFocus -= BtnDropdown_LostFocus;
                            // Focus is taken while the focus handlers are detached, so it does not
                            // run ChangeToFocusedAppearance; ShowDropdownPanel applies that look
                            // itself when it has rows.
                            this.btnDropdown.Focus();
                        }
                        // The flag is set before the rows are built so that the nested close at
                        // the end of this branch passes the close branch's check and restores
                        // every handler.
                        _DropdownDisplayed = true;
                        ChangeMade = false;
                        ShowDropdownPanel();
                        if (!this.MyProperty.ReadOnly)
                        {
                            this.pnlDropdown.MouseDown -= PnlDropdown_MouseDown;
                            if (this.lblDropdown != null)
                                this.lblDropdown.MouseDown -= LblDropdown_MouseDown;
                            if (this.btnDropdown != null)
                                this.btnDropdown.MouseDown -= BtnDropdown_MouseDown;
                            // Subscribed on every open; the close branch unsubscribes, so handlers
                            // do not stack up across openings.
                            if (this.DropdownForm != null)
                                this.DropdownForm.Deactivate += DropdownForm_Deactivate;
                        }
                        // ShowDropdownPanel shows the form only when it produced at least one row;
                        // with, for example, a drawing that has no zones the form stays hidden,
                        // and this recursive set runs the close branch at once, reattaching the
                        // handlers and starting the reopen delay.
                        if (this.DropdownForm == null || !this.DropdownForm.Visible)
                            this.DropdownDisplayed = false;
                    }
                }
                else if (!value && _DropdownDisplayed)
                {
                    _DropdownDisplayed = false;
                    // The timer is only started when not already running, so a second close within
                    // 100 ms does not extend the delay.
                    if (this.DropdownClosedTimer != null && !this.DropdownClosedTimer.Enabled)
                    {
                        DropdownRecentlyClosed = true;
                        DropdownClosedTimer.Start();
                    }
                    // Read-only properties never had these swapped on open, so they are not
                    // reattached here either, which keeps them from being subscribed twice.
                    if (!this.MyProperty.ReadOnly)
                    {
                        if (this.DropdownForm != null)
                            this.DropdownForm.Deactivate -= DropdownForm_Deactivate;
                        if (this.pnlDropdown != null)
                            this.pnlDropdown.MouseDown += PnlDropdown_MouseDown;
                        if (this.lblDropdown != null)
                            this.lblDropdown.MouseDown += LblDropdown_MouseDown;
                        if (this.btnDropdown != null)
                            this.btnDropdown.MouseDown += BtnDropdown_MouseDown;
                    }
                    // Hide keeps the form for the next opening.
                    if (this.DropdownForm != null)
                        this.DropdownForm.Hide();
                    if (this.btnDropdown != null)
                    {
                        // Focus returns to the button before GotFocus and LostFocus are
                        // reattached; the focused look set while the list was open stays until the
                        // next LostFocus.
                        this.btnDropdown.Focus();
                        this.btnDropdown.GotFocus += BtnDropdown_GotFocus;
                        this.btnDropdown.LostFocus += BtnDropdown_LostFocus;
                    }

                    // Saving reads CheckBoxDictionary against the rows still in DropdownFlowPanel,
                    // so it must run before those rows are disposed below.
                    if (this.ChangeMade)
                    {
                        HasPropertyChanges();
                    }

                    if (DropdownFlowPanel != null)
                    {
                        // A snapshot list is enumerated because disposing a child control removes
                        // it from its parent's Controls collection.
                        foreach (var c in DropdownFlowPanel.Controls.Cast<object>().ToList())
                        {
                            if (c is Control control)
                            {
                                control.Dispose();
                            }
                        }
                        DropdownFlowPanel.Controls.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the summary text for the current value and clears ValueChanged; isUpdating is held
        /// true meanwhile and reset on every return path. Zone text is read from the selected
        /// objects, phase text from the value argument.
        /// </summary>
        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);

            this.isUpdating = true;

            if (this.DataSource == dataSources.zones)
            {
                // For zones the caller's flag is replaced: selections count as the same only if
                // the InstanceInfo objects have identical Zones strings, so "A, B", "A, B", "C"
                // gives false and the box shows [...].
                allSelectionsTheSame = true;
                if (this.MyProperty.PropertyObjects.Count > 0)
                {
                    int i = 0;
                    string lastZone = "";
                    foreach (var propObj in this.MyProperty.PropertyObjects)
                    {
                        if (propObj.ParentClass is InstanceInfo thisObj)
                        {
                            if (i > 0)
                            {
                                if (lastZone != thisObj.Zones)
                                {
                                    allSelectionsTheSame = false;
                                    break;
                                }
                            }
                            lastZone = thisObj.Zones;
                        }
                        // i counts every property object, including ones that are not
                        // InstanceInfo.
                        i++;
                    }
                }
            }

            // With no property objects the box text is left as it was.
            if (this.MyProperty.PropertyObjects.Count > 0)
            {
                if (allSelectionsTheSame)
                {
                    if (this.DataSource == dataSources.zones)
                    {
                        if (this.MyProperty.PropertyObjects[0].ParentClass is InstanceInfo thisInst)
                        {
                            // Without a designer or a zone manager there is nothing to list, so
                            // the box reads None.
                            if (this.designer == null || Project.Project.Instance.ZoneManager == null)
                            {
                                if (this.lblDropdown != null)
                                {
                                    this.lblDropdown.Text = "None";
                                }
                                this.ValueChanged = false;
                                this.isUpdating = false;
                                return;
                            }
                            // Only zones of this designer's drawing are listed, in the order
                            // GetZonesByDrawing returns them, matched by ID. If the drawing has
                            // zones Z1, Z2, Z3 and the object is in Z3 and Z1, the text is "Z1,
                            // Z3", built from each zone's Label.
                            List<Zone> zonesinDrawing = Project.Project.Instance.ZoneManager.GetZonesByDrawing(designer.DesignerID);
                            string stringToSet = "";

                            foreach (Zone z in zonesinDrawing)
                            {
                                foreach (Zone iz in thisInst.InZones)
                                {
                                    if (z.ID == iz.ID)
                                    {
                                        if (stringToSet.Length > 0)
                                            stringToSet += ", ";
                                        stringToSet += z.Label;
                                        // Stops at the first match so a zone repeated in InZones
                                        // is listed once.
                                        break;
                                    }
                                }
                            }

                            // An object in no zone of this drawing, even if it belongs to zones of
                            // other drawings, shows None.
                            if (stringToSet == "")
                                stringToSet = "None";
                            if (this.lblDropdown != null)
                                this.lblDropdown.Text = stringToSet;
                        }
                        else
                        {
                            if (this.lblDropdown != null)
                            {
                                this.lblDropdown.Text = "None";
                            }
                            this.ValueChanged = false;
                            this.isUpdating = false;
                            return;
                        }
                    }
                    else if (this.DataSource == dataSources.phases)
                    {
                        // A Phase whose name equals "Not Phased" ignoring case is held back and
                        // shown first with that exact casing; the rest are sorted with
                        // CompoundStringCompare. A list holding only that phase reads "Not
                        // Phased", and an empty list reads All Devices.
                        if (value is List<Phase> valuesToSet)
                        {
                            List<string> names = new List<string>();
                            bool notPhased = false;
                            foreach (Phase phase in valuesToSet)
                            {
                                if (phase.Name.ToLowerInvariant() != "Not Phased".ToLowerInvariant())
                                {
                                    names.Add(phase.Name);
                                }
                                else
                                {
                                    notPhased = true;
                                }
                            }
                            names = names.OrderBy(x => x, new IXRARIX.Common.CompoundStringCompare()).ToList();
                            if (notPhased)
                            {
                                names.Insert(0, "Not Phased");
                            }
                            string stringToSet = "";
                            for (int i = 0; i < names.Count; i++)
                            {
                                if (i != 0)
                                {
                                    stringToSet += ", ";
                                }
                                stringToSet += names[i];
                            }
                            if (stringToSet == "")
                                this.lblDropdown.Text = "All Devices";
                            else
                                this.lblDropdown.Text = stringToSet;
                        }
                        else
                        {
                            // A value that is not a List<Phase>, including null, also reads All
                            // Devices.
                            if (this.lblDropdown != null)
                            {
                                this.lblDropdown.Text = "All Devices";
                            }
                            this.ValueChanged = false;
                            this.isUpdating = false;
                            return;
                        }
                    }
                    else
                    {
                        if (this.lblDropdown != null)
                        {
                            this.lblDropdown.Text = "None";
                        }
                        this.ValueChanged = false;
                        this.isUpdating = false;
                        return;
                    }
                }
                else
                {
                    // SetUpDropdownZones and SetUpDropdownPhases test for this exact text and
                    // leave every row unchecked when they see it.
                    this.lblDropdown.Text = "[...]";
                }
            }
            this.ValueChanged = false;
            this.isUpdating = false;
        }

        /// <summary>
        /// Places the box just right of the label and stretches it to the control's right edge less
        /// rightPadding; with Width 366, lblWidth 100 and rightPadding 4 the box starts at x 100
        /// and is 262 wide.
        /// </summary>
        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            if (pnlDropdown != null)
            {
                this.pnlDropdown.Location = new Point(lblWidth, this.pnlDropdown.Location.Y);
                this.pnlDropdown.Width = this.Width - lblWidth - this.rightPadding;
            }
        }

        /// <summary>
        /// Turns the checked rows into a value and saves it through SaveToSelectedObjects; the
        /// close branch of DropdownDisplayed calls it only when ChangeMade is set. The return value
        /// is false on every path.
        /// </summary>
        public override bool HasPropertyChanges()
        {
            if (this.DataSource == dataSources.zones)
            {
                // selectedZones becomes the saved property value; zonesToUpdate carries every
                // row's zone with its checked state so membership is also added or removed.
                List<Zone> selectedZones = new List<Zone>();
                Dictionary<Zone, bool> zonesToUpdate = new Dictionary<Zone, bool>();

                if (this.CheckBoxDictionary != null && DropdownFlowPanel != null)
                {
                    foreach (int i in this.CheckBoxDictionary.Keys)
                    {
                        // Keys outside the current rows are skipped.
                        if (i >= 0 && i < DropdownFlowPanel.Controls.Count)
                        {
                            if (DropdownFlowPanel.Controls[i] is DevComponents.DotNetBar.LabelX dropdownLbl)
                            {
                                if (dropdownLbl.Tag is Zone thisZone)
                                {
                                    zonesToUpdate.Add(thisZone, this.CheckBoxDictionary[i]);

                                    if (this.CheckBoxDictionary[i])
                                        selectedZones.Add(thisZone);
                                }
                            }
                        }
                    }
                }

                // Zones pass both the checked list and every row's state.
                SaveToSelectedObjects(selectedZones, zonesToUpdate);
            }
            else if (this.DataSource == dataSources.phases)
            {
                List<Phase> selectedPhases = new List<Phase>();
                Dictionary<Phase, bool> phasesToUpdate = new Dictionary<Phase, bool>();

                if (this.CheckBoxDictionary != null && DropdownFlowPanel != null)
                {
                    foreach (int i in this.CheckBoxDictionary.Keys)
                    {
                        if (i >= 0 && i < DropdownFlowPanel.Controls.Count)
                        {
                            if (DropdownFlowPanel.Controls[i] is DevComponents.DotNetBar.LabelX dropdownLbl)
                            {
                                if (dropdownLbl.Tag is Phase thisPhase)
                                {
                                    phasesToUpdate.Add(thisPhase, this.CheckBoxDictionary[i]);

                                    if (this.CheckBoxDictionary[i])
                                        selectedPhases.Add(thisPhase);
                                }
                                else
                                {
                                    // The Not Phased row is tagged with a string, not a Phase, so
                                    // it is saved as a new Phase with ID -1 carrying that name.
                                    if (dropdownLbl.Tag is string notPhasedStr)
                                    {
                                        Phase thisPhase2 = new Phase(-1, notPhasedStr);
                                        phasesToUpdate.Add(thisPhase2, this.CheckBoxDictionary[i]);
                                        if (this.CheckBoxDictionary[i])
                                            selectedPhases.Add(thisPhase2);
                                    }
                                }
                            }
                        }
                    }
                }

                // Phases pass no membership dictionary, so only the property value is set.
                SaveToSelectedObjects(selectedPhases, null);
            }

            return false;
        }

        private void lblLabel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shared entry point for the three MouseDown handlers; opens the list unless the property
        /// is read-only or a close happened within the last 100 ms.
        /// </summary>
        private void PnlDropdown_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.pnlDropdown != null && !this.MyProperty.ReadOnly && !DropdownRecentlyClosed)
            {
                this.DropdownDisplayed = true;
            }
        }

        private void LblDropdown_MouseDown(object sender, MouseEventArgs e)
        {
            this.PnlDropdown_MouseDown(sender, e);
        }

        private void BtnDropdown_MouseDown(object sender, MouseEventArgs e)
        {
            this.PnlDropdown_MouseDown(sender, e);
        }

        /// <summary>
        /// Attached only while the list is closed; the DropdownDisplayed setter detaches both focus
        /// handlers while it is open.
        /// </summary>
        private void BtnDropdown_GotFocus(object sender, EventArgs e)
        {
            this.ChangeToFocusedAppearance();
        }

        private void BtnDropdown_LostFocus(object sender, EventArgs e)
        {
            this.ChangeToUnfocusedAppearance();
        }

        /// <summary>
        /// Hover highlights one row at a time through SelectLabel.
        /// </summary>
        private void DropdownLbl_MouseEnter(object sender, EventArgs e)
        {
            if (sender is DevComponents.DotNetBar.LabelX lblEntered)
            {
                SelectLabel(lblEntered);
            }
        }

        /// <summary>
        /// A click commits nothing yet; the toggled state is saved when the list closes. A sender
        /// that is not a LabelX becomes null, and ToggleDropdownLbl then returns at once.
        /// </summary>
        private void DropdownLbl_MouseUp(object sender, MouseEventArgs e)
        {
            ToggleDropdownLbl(sender as DevComponents.DotNetBar.LabelX);
        }

        /// <summary>
        /// Raised when the pop-up loses activation, such as on a click elsewhere; the close branch
        /// also detaches this handler, and setting false when already closed does nothing.
        /// </summary>
        private void DropdownForm_Deactivate(object sender, EventArgs e)
        {
            if (!this.DropdownDisplayed && this.DropdownForm != null)
                this.DropdownForm.Deactivate -= DropdownForm_Deactivate;
            this.DropdownDisplayed = false;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no SynchronizingObject
        /// is set, as here; this handler only stops the timer and clears the flag, so the delay
        /// lasts one interval.
        /// </summary>
        private void DropdownClosedTimer_Elapsed(object sender, EventArgs e)
        {
            DropdownClosedTimer.Stop();
            DropdownRecentlyClosed = false;
        }

        /// <summary>
        /// Writes value to every property object between an undo snapshot and a redo snapshot of
        /// the selected entities, then records an undo item. Returns true when every object took
        /// the value.
        /// </summary>
        protected bool SaveToSelectedObjects(object value, Dictionary<Zone, bool> zonesToUpdate)
        {
            //Turn these into lists of entities so we can create undo/redo actions
            UndoRedoHelper.CreateUndo(PullEntsFromInstanceInfo(this.designer.PropertyPanel.SelectedEntities));
            bool hasError = false;
            Dictionary<PropertyObject, object> badValues = new Dictionary<PropertyObject, object>();

            // Zone membership is changed first and outside the try block, so the rollback below
            // restores only the property values, not membership.
            if (zonesToUpdate != null)
            {
                foreach (Zone thisZone in zonesToUpdate.Keys)
                {
                    UpdateZoneProperties(thisZone, zonesToUpdate[thisZone]);
                }
            }

            try
            {
                foreach (PropertyObject thisPropObj in this.MyProperty.PropertyObjects)
                {
                    // The old value is recorded before any change so a failure can restore it.
                    badValues.Add(thisPropObj, thisPropObj.propDesc.GetValue(thisPropObj.ParentClass));
                    // List<T> does not override Equals, so a newly built list is compared by
                    // reference and differs from the stored one even with the same items; the set
                    // therefore runs for each object.
                    if (!object.Equals(value, thisPropObj.propDesc.GetValue(thisPropObj.ParentClass)))
                    {
                        thisPropObj.defaultValue = value;
                        thisPropObj.propDesc.SetValue(thisPropObj.ParentClass, value);

                        // If reading back still gives the old value, the setter did not accept the
                        // new one and the whole batch is treated as failed.
                        if (object.Equals(badValues[thisPropObj], thisPropObj.propDesc.GetValue(thisPropObj.ParentClass)))
                        {
                            // The set wasn't good enough to actually set it
                            hasError = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop; objects after the failing one were never recorded
                // or changed.
                this.designer.UI.HandleError("Cannot set property.", ex, "SaveToSelectedObjects");
                hasError = true;
            }
            if (hasError)
            {
                //Reset all on error
                foreach (PropertyObject thisPropObj in badValues.Keys)
                {
                    // Every object recorded in badValues, changed or not, gets its old value set
                    // again.
                    thisPropObj.defaultValue = badValues[thisPropObj];
                    thisPropObj.propDesc.SetValue(thisPropObj.ParentClass, badValues[thisPropObj]);
                }
            }
            else
            {
                // Change notification is raised only on success.
                this.FirePropertyChanged(value);
            }
            // The redo snapshot and the undo item are recorded on both the success and the
            // rollback paths.
            UndoRedoHelper.CreateRedo(PullEntsFromInstanceInfo(this.designer.PropertyPanel.SelectedEntities));
            this.CreateUndoItem(null);
            return !hasError;
        }

        /// <summary>
        /// Brings each selected object's membership of one zone into line with isInZone: added when
        /// the row is checked and it is not yet a member, removed when unchecked and it is one,
        /// left alone otherwise. For zone Z checked, with A already in Z and B not, only B's entity
        /// is added.
        /// </summary>
        private void UpdateZoneProperties(Zone thisZone, bool isInZone)
        {
            foreach (PropertyObject thisPropObj in this.MyProperty.PropertyObjects)
            {
                // Every ParentClass must be an InstanceInfo; the cast throws otherwise.
                InstanceInfo thisInfo = (InstanceInfo)thisPropObj.ParentClass;
                // noGoodRaw becomes true when InZones already holds a zone with this zone's ID.
                bool noGoodRaw = false;
                foreach (Zone z in thisInfo.InZones)
                {
                    if (z.ID == thisZone.ID)
                    {
                        noGoodRaw = true;
                        break;
                    }
                }
                if (isInZone)
                {
                    if (!noGoodRaw)
                    {
                        thisZone.AddToZone(thisInfo.Ent);
                    }
                }
                else
                {
                    if (noGoodRaw)
                    {
                        thisZone.RemoveFromZone(thisInfo.Ent.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows and, if there is at least one, sizes and places the pop-up against the
        /// box and shows it; with no rows the form stays hidden, which the DropdownDisplayed setter
        /// detects.
        /// </summary>
        public void ShowDropdownPanel()
        {
            if (pnlDropdown == null || Project.Project.Instance == null || Project.Project.Instance.settings == null)
            {
                return;
            }

            // A fresh dictionary and no highlighted row on each opening, since every row is
            // rebuilt.
            CheckBoxDictionary = new Dictionary<int, bool>();
            CurrentSelectedIndex = -1;

            InitializeDropdownPanel();
            if (this.DataSource == dataSources.zones)
                SetUpDropdownZones();
            else if (this.DataSource == dataSources.phases)
                SetUpDropdownPhases();

            if (DropdownFlowPanel.Controls.Count > 0)
            {
                ChangeToFocusedAppearance();
                Point ddLocation = this.pnlDropdown.PointToScreen(new Point(0, 0));
                // The list starts one pixel left of the box and one pixel above its bottom edge so
                // the borders overlap.
                int ddX = ddLocation.X - 1;
                int ddY = ddLocation.Y + this.pnlDropdown.Height - 1;
                Rectangle myScreenBounds = Screen.FromControl(this)
                .Bounds;
                // The list matches the box width unless the box is under 64 pixels. A 40-pixel box
                // whose left is at 1900 gives ddX 1899 on a 1920-wide screen; a 64-pixel list
                // would end at 1963, so it shifts left by 24 to 1875, provided that stays at or
                // right of the screen's left edge.
                int ddWidth = DropdownMinWidth;
                if (pnlDropdown.Size.Width >= ddWidth)
                {
                    ddWidth = pnlDropdown.Size.Width;
                }
                else
                {
                    if (ddX + ddWidth > myScreenBounds.Width)
                    {
                        if (ddX - ddWidth + pnlDropdown.Size.Width >= myScreenBounds.X)
                            ddX -= ddWidth - pnlDropdown.Size.Width;
                    }
                }
                // Height is 22 per row plus 2 for the border, clamped to 24..222: 3 rows give 68,
                // while 15 rows give 332 and are cut to 222 with scrolling.
                int ddHeight = DropdownFlowPanel.Controls.Count * DropdownNodeHeight + 2;
                if (ddHeight > DropdownMaxHeight)
                {
                    ddHeight = DropdownMaxHeight;
                }
                else if (ddHeight < DropdownMinHeight)
                {
                    ddHeight = DropdownMinHeight;
                }
                // If the list would pass the screen's bottom and there is room above, it flips
                // above the box. A 24-high box whose bottom is at 1000 gives ddY 999; with 5 rows
                // (112) on a 1080-high screen the list moves to 999 - 136 = 863 and ends at 975,
                // just above the box top at 976.
                if (ddY + ddHeight > myScreenBounds.Height)
                {
                    if (ddY - ddHeight - pnlDropdown.Height >= myScreenBounds.Y)
                        ddY -= ddHeight + pnlDropdown.Height;
                }

                // Equal minimum and maximum sizes pin the form at exactly these dimensions.
                DropdownForm.Size = new Size(ddWidth, ddHeight);
                DropdownForm.MinimumSize = new Size(ddWidth, ddHeight);
                DropdownForm.MaximumSize = new Size(ddWidth, ddHeight);
                // The flow panel sits one pixel inside the form, so the form's BackColor, the
                // dropdown border color, shows as a one-pixel frame.
                DropdownFlowPanel.Size = new Size(ddWidth - 2, ddHeight - 2);
                DropdownFlowPanel.Location = new Point(1, 1);

                foreach (var c in DropdownFlowPanel.Controls)
                {
                    if (c is Control cp)
                    {
                        // Rows are created 10 pixels wide and stretched here to the panel's inner
                        // width.
                        cp.Size = new Size(DropdownForm.Size.Width - 2, cp.Size.Height);
                    }
                }

                DropdownForm.Location = new Point(ddX, ddY);
                DropdownForm.Show();
            }
        }

        /// <summary>
        /// Creates the pop-up form and its flow panel the first time only; later calls change
        /// nothing. resume records whether SuspendLayout was called on the form so ResumeLayout is
        /// called once to match.
        /// </summary>
        private void InitializeDropdownPanel()
        {
            bool resume = false;
            if (this.DropdownForm == null)
            {
                resume = true;
                this.DropdownForm = new Form();
                this.DropdownForm.SuspendLayout();
                this.DropdownForm.FormBorderStyle = FormBorderStyle.None;
                this.DropdownForm.ControlBox = false;
                this.DropdownForm.ShowInTaskbar = false;
                this.DropdownForm.StartPosition = FormStartPosition.Manual;
                this.DropdownForm.BackColor = Project.Project.Instance.settings.ComboDropdownFormBorderColor;
            }
            if (this.DropdownFlowPanel == null)
            {
                if (!resume)
                {
                    resume = true;
                    this.DropdownForm.SuspendLayout();
                }
                this.DropdownFlowPanel = new FlowLayoutPanel();
                this.DropdownFlowPanel.SuspendLayout();
                this.DropdownFlowPanel.BorderStyle = BorderStyle.None;
                this.DropdownFlowPanel.FlowDirection = FlowDirection.TopDown;
                this.DropdownFlowPanel.AutoScroll = true;
                this.DropdownFlowPanel.WrapContents = false;

                this.DropdownForm.Controls.Add(this.DropdownFlowPanel);

                // ShowDropdownPanel overwrites this location before each Show.
                this.DropdownForm.Location = new Point(1, 1);
                this.DropdownFlowPanel.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;

                this.DropdownFlowPanel.ResumeLayout(false);
            }
            if (resume)
            {
                this.DropdownForm.ResumeLayout();
            }
        }

        /// <summary>
        /// Draws a down-pointing arrow five pixels wide and three tall near the center of a
        /// transparent bitmap of the given size; sizes under 5 by 3 return null. For the 15 by 20
        /// button, centerX = floor(16 / 2) - 1 = 7 and centerY = floor(20 / 2) + 1 = 11, giving x
        /// 5..9 at y 9, x 6..8 at y 10 and x 7 at y 11. The caller owns the bitmap.
        /// </summary>
        public static Image GetDropdownImage(int width, int height, Color color)
        {
            if (width >= 5 && height >= 3)
            {
                int centerX = (int)Math.Floor(((double)width + (double)(width % 2)) / 2) - 1;
                int centerY = (int)Math.Floor(((double)height + (double)(height % 2)) / 2) + 1;

                Bitmap imgDropdown = new Bitmap(width, height);
                using (Graphics g = Graphics.FromImage(imgDropdown))
                {
                    g.Clear(Color.Transparent);
                    //Create dropdown arrow below
                    Pen p = new Pen(color);
                    g.DrawLine(p, new Point(centerX, centerY), new Point(centerX, centerY - 2));
                    g.DrawLine(p, new Point(centerX - 1, centerY - 1), new Point(centerX + 1, centerY - 1));
                    g.DrawLine(p, new Point(centerX - 2, centerY - 2), new Point(centerX + 2, centerY - 2));
                    p.Dispose();
                }
                return imgDropdown;
            }
            return null;
        }

        /// <summary>
        /// Returns a new 19 by 20 bitmap for a row's image: fully transparent when unchecked, and
        /// when checked a box outline with open corners in the dropdown border color plus a
        /// two-pixel-thick check mark in the button's fore color.
        /// </summary>
        private Image GetCheckedImage(bool isChecked = false)
        {
            Bitmap imgChecked = new Bitmap(19, 20);
            using (Graphics g = Graphics.FromImage(imgChecked))
            {
                g.Clear(Color.Transparent);
                if (isChecked)
                {
                    Pen p = new Pen(Project.Project.Instance.settings.ComboDropdownFormBorderColor);
                    g.DrawLine(p, new Point(0, 1), new Point(0, 18));
                    g.DrawLine(p, new Point(1, 0), new Point(17, 0));
                    g.DrawLine(p, new Point(18, 1), new Point(18, 18));
                    g.DrawLine(p, new Point(1, 19), new Point(17, 19));
                    p.Dispose();
                    p = new Pen(btnDropdown.ForeColor);
                    g.DrawLine(p, new Point(6, 10), new Point(8, 12));
                    g.DrawLine(p, new Point(7, 10), new Point(9, 12));
                    g.DrawLine(p, new Point(9, 11), new Point(12, 8));
                    g.DrawLine(p, new Point(10, 11), new Point(13, 8));
                    p.Dispose();
                }
            }
            return imgChecked;
        }

        /// <summary>
        /// Fills the list for phases: a Not Phased row first, then one row per Phase, grouped under
        /// their distinct names in CompoundStringCompare order, so two phases sharing a name get
        /// two adjacent rows. Each row's position i is also its CheckBoxDictionary key. Checked
        /// state comes from the first property object's defaultValue list, matched by ID for phases
        /// and by name for Not Phased.
        /// </summary>
        private void SetUpDropdownPhases()
        {
            if (this.DropdownFlowPanel == null || Project.Project.Instance.PhaseManager == null || this.CheckBoxDictionary == null)
            {
                return;
            }

            // Rows of a previous opening are disposed before new ones are added; disposing removes
            // each from the panel, hence the snapshot list.
            foreach (var c in DropdownFlowPanel.Controls.Cast<object>().ToList())
            {
                if (c is Control cp)
                {
                    cp.Dispose();
                }
            }
            DropdownFlowPanel.Controls.Clear();
            List<Phase> allPhases = Project.Project.Instance.PhaseManager.GetAllPhases();
            HashSet<string> names = new HashSet<string>();
            foreach (Phase phase in allPhases)
            {
                names.Add(phase.Name);
            }
            List<string> names2 = names.OrderBy(x => x, new IXRARIX.Common.CompoundStringCompare()).ToList();
            names2.Insert(0, "Not Phased");
            // defaultValue holds what SaveToSelectedObjects last wrote; anything other than a
            // List<Phase> counts as no phases selected.
            List<Phase> selectedPhases = this.MyProperty.PropertyObjects[0].defaultValue as List<Phase>;
            if (selectedPhases == null)
            {
                selectedPhases = new List<Phase>();
            }
            int i = 0;
            foreach (string name in names2)
            {
                if (name == "Not Phased")
                {
                    DevComponents.DotNetBar.LabelX lblDropdownValue = new DevComponents.DotNetBar.LabelX();
                    lblDropdownValue.Text = "Not Phased";
                    lblDropdownValue.Tag = "Not Phased";
                    lblDropdownValue.AutoSize = false;
                    lblDropdownValue.Margin = new Padding(0);
                    lblDropdownValue.Size = new Size(10, DropdownNodeHeight);
                    lblDropdownValue.BackColor = Color.Transparent;
                    lblDropdownValue.ForeColor = Project.Project.Instance.settings.FontColor;
                    bool isChecked = false;
                    // When the selected objects disagree and the box shows [...], every row starts
                    // unchecked.
                    if (this.lblDropdown.Text != "[...]")
                    {
                        if (selectedPhases.FirstOrDefault(x => x.Name == "Not Phased") != null)
                            isChecked = true;
                    }
                    this.CheckBoxDictionary.Add(i, isChecked);
                    lblDropdownValue.Image = GetCheckedImage(isChecked);
                    if (!this.MyProperty.ReadOnly)
                    {
                        lblDropdownValue.MouseEnter += this.DropdownLbl_MouseEnter;
                        lblDropdownValue.MouseUp += this.DropdownLbl_MouseUp;
                    }
                    this.DropdownFlowPanel.Controls.Add(lblDropdownValue);
                    i++;
                }
                else
                {
                    foreach (Phase phase in allPhases.Where(x => x.Name == name))
                    {
                        DevComponents.DotNetBar.LabelX lblDropdownValue = new DevComponents.DotNetBar.LabelX();
                        lblDropdownValue.Text = phase.Name;
                        lblDropdownValue.Tag = phase;
                        lblDropdownValue.AutoSize = false;
                        lblDropdownValue.Margin = new Padding(0);
                        lblDropdownValue.Size = new Size(10, DropdownNodeHeight);
                        lblDropdownValue.BackColor = Color.Transparent;
                        lblDropdownValue.ForeColor = Project.Project.Instance.settings.FontColor;
                        bool isChecked = false;
                        if (this.lblDropdown.Text != "[...]" && selectedPhases.FirstOrDefault(x => x.ID == phase.ID) != null)
                        {
                            isChecked = true;
                        }
                        this.CheckBoxDictionary.Add(i, isChecked);
                        lblDropdownValue.Image = GetCheckedImage(isChecked);
                        if (!this.MyProperty.ReadOnly)
                        {
                            lblDropdownValue.MouseEnter += this.DropdownLbl_MouseEnter;
                            lblDropdownValue.MouseUp += this.DropdownLbl_MouseUp;
                        }
                        this.DropdownFlowPanel.Controls.Add(lblDropdownValue);
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the list with one row per zone of the current drawing, checked when the first
        /// selected object's InZones holds a zone with the same ID. If that object is not an
        /// InstanceInfo no rows are added, so the dropdown closes at once.
        /// </summary>
        private void SetUpDropdownZones()
        {
            if (this.DropdownFlowPanel == null || Project.Project.Instance.ZoneManager == null || this.CheckBoxDictionary == null)
            {
                return;
            }

            InstanceInfo currentDets = this.MyProperty.PropertyObjects[0].ParentClass as InstanceInfo;
            if (currentDets == null)
            {
                return;
            }

            foreach (var c in DropdownFlowPanel.Controls.Cast<object>().ToList())
            {
                if (c is Control control)
                {
                    control.Dispose();
                }
            }
            DropdownFlowPanel.Controls.Clear();
            // Uses the same designer ID as RenderPropertyValue, so the rows and the box text draw
            // on the same zones.
            List<Zone> currentZones = Project.Project.Instance.ZoneManager.GetZonesByDrawing(this.designer.DesignerID);
            int i = 0;
            foreach (Zone thisZone in currentZones)
            {
                DevComponents.DotNetBar.LabelX lblDropdownValue = new DevComponents.DotNetBar.LabelX();
                lblDropdownValue.Text = thisZone.Label;
                lblDropdownValue.Tag = thisZone;
                lblDropdownValue.AutoSize = false;
                lblDropdownValue.Margin = new Padding(0);
                lblDropdownValue.Size = new Size(10, DropdownNodeHeight);
                lblDropdownValue.BackColor = Color.Transparent;
                lblDropdownValue.ForeColor = Project.Project.Instance.settings.FontColor;

                bool isChecked = false;
                if (this.lblDropdown.Text != "[...]")
                {
                    foreach (Zone thisIZone in currentDets.InZones)
                    {
                        if (thisZone.ID == thisIZone.ID)
                        {
                            isChecked = true;
                            break;
                        }
                    }
                }
                this.CheckBoxDictionary.Add(i, isChecked);
                lblDropdownValue.Image = GetCheckedImage(isChecked);
                if (!this.MyProperty.ReadOnly)
                {
                    lblDropdownValue.MouseEnter += this.DropdownLbl_MouseEnter;
                    lblDropdownValue.MouseUp += this.DropdownLbl_MouseUp;
                }
                this.DropdownFlowPanel.Controls.Add(lblDropdownValue);
                i++;
            }
        }

        /// <summary>
        /// Look used while the button has focus or the list is open; ChangeToUnfocusedAppearance
        /// resets the same three settings.
        /// </summary>
        private void ChangeToFocusedAppearance()
        {
            if (this.lblDropdown != null)
            {
                this.lblDropdown.BackColor = Project.Project.Instance.settings.ComboSelectedBackColor;
                this.lblDropdown.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            }
            if (this.btnDropdown != null)
            {
                this.btnDropdown.BackColor = Project.Project.Instance.settings.ComboSelectedBtnColor;
            }
        }

        private void ChangeToUnfocusedAppearance()
        {
            if (this.lblDropdown != null)
            {
                this.lblDropdown.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
                this.lblDropdown.BorderType = DevComponents.DotNetBar.eBorderType.None;
            }
            if (this.btnDropdown != null)
            {
                this.btnDropdown.BackColor = Project.Project.Instance.settings.BackGroundColor;
            }
        }

        /// <summary>
        /// Finds a row by comparing Tag references rather than the label itself, returning the
        /// first match or -1; a row's Tag is its Zone, its Phase or the Not Phased string.
        /// </summary>
        private int GetDropdownIndex(DevComponents.DotNetBar.LabelX lbl)
        {
            if (lbl == null || this.DropdownFlowPanel == null)
            {
                return -1;
            }
            for (int i = 0; i < this.DropdownFlowPanel.Controls.Count; i++)
            {
                if (this.DropdownFlowPanel.Controls[i] is DevComponents.DotNetBar.LabelX lblThis)
                {
                    if (lblThis.Tag == lbl.Tag)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        private DevComponents.DotNetBar.LabelX GetDropdownLabel(int index)
        {
            if (this.DropdownFlowPanel == null)
            {
                return null;
            }
            if (index < 0 || index >= this.DropdownFlowPanel.Controls.Count)
            {
                return null;
            }
            return this.DropdownFlowPanel.Controls[index] as DevComponents.DotNetBar.LabelX;
        }

        /// <summary>
        /// Always leaves CurrentSelectedIndex at -1, restoring the old row's look only when that
        /// index still points inside the list.
        /// </summary>
        private void DeselectOldLabel()
        {
            if (this.CurrentSelectedIndex < 0 || this.DropdownFlowPanel == null)
            {
                this.CurrentSelectedIndex = -1;
                return;
            }
            if (this.CurrentSelectedIndex >= this.DropdownFlowPanel.Controls.Count)
            {
                this.CurrentSelectedIndex = -1;
                return;
            }
            ChangeLblToUnselectedAppearance(GetDropdownLabel(this.CurrentSelectedIndex));
            this.CurrentSelectedIndex = -1;
        }

        /// <summary>
        /// Moves the highlight to lbl; if lbl is not found among the rows, nothing stays
        /// highlighted.
        /// </summary>
        private void SelectLabel(DevComponents.DotNetBar.LabelX lbl)
        {
            DeselectOldLabel();
            if (this.DropdownFlowPanel == null)
            {
                return;
            }
            this.CurrentSelectedIndex = this.GetDropdownIndex(lbl);
            if (this.CurrentSelectedIndex < 0)
            {
                return;
            }
            this.ChangeLblToSelectedAppearance(this.GetDropdownLabel(this.CurrentSelectedIndex));
        }

        private void ChangeLblToUnselectedAppearance(DevComponents.DotNetBar.LabelX lbl)
        {
            if (lbl != null)
            {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.None;
                lbl.BackColor = Project.Project.Instance.settings.ComboNormalBackColor;
            }
        }

        private void ChangeLblToSelectedAppearance(DevComponents.DotNetBar.LabelX lbl)
        {
            if (lbl != null)
            {
                lbl.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
                lbl.BackColor = Project.Project.Instance.settings.ComboSelectedBackColor;
            }
        }

        /// <summary>
        /// Flips the row's entry in CheckBoxDictionary, redraws its check image, refreshes the box
        /// text from all checked rows and sets ChangeMade; rows not found are ignored. Nothing is
        /// saved until the list closes.
        /// </summary>
        private void ToggleDropdownLbl(DevComponents.DotNetBar.LabelX lbl)
        {
            int lblIndex = this.GetDropdownIndex(lbl);
            if (lblIndex < 0)
            {
                return;
            }
            if (this.CheckBoxDictionary == null)
            {
                return;
            }
            if (!this.CheckBoxDictionary.Keys.Contains(lblIndex))
            {
                return;
            }
            this.ChangeMade = true;
            if (this.CheckBoxDictionary[lblIndex])
            {
                this.CheckBoxDictionary[lblIndex] = false;
                lbl.Image = GetCheckedImage(false);
                if (this.lblDropdown != null)
                {
                    this.lblDropdown.Text = this.DetermineStringFromDropdownLbls();
                }
            }
            else
            {
                this.CheckBoxDictionary[lblIndex] = true;
                lbl.Image = GetCheckedImage(true);
                if (this.lblDropdown != null)
                {
                    this.lblDropdown.Text = this.DetermineStringFromDropdownLbls();
                }
            }
        }

        /// <summary>
        /// Builds the box text while the list is open by joining, with ", ", the labels of checked
        /// rows: zone Label, phase Name, or the Not Phased string. With nothing checked, or no
        /// rows, it returns None for zones and All Devices for phases, matching
        /// RenderPropertyValue.
        /// </summary>
        private string DetermineStringFromDropdownLbls()
        {
            if (this.DropdownFlowPanel == null || this.CheckBoxDictionary == null)
            {
                if (this.DataSource != dataSources.phases)
                    return "None";
                return "All Devices";
            }
            string lblRawText = "";
            foreach (int i in this.CheckBoxDictionary.Keys)
            {
                if (i >= 0 && i < this.DropdownFlowPanel.Controls.Count && this.CheckBoxDictionary[i])
                {
                    if (this.DropdownFlowPanel.Controls[i] is DevComponents.DotNetBar.LabelX lblDropdownValue)
                    {
                        if (lblDropdownValue.Tag is Zone thisZone)
                        {
                            if (lblRawText.Length <= 0)
                            {
                                lblRawText += thisZone.Label;
                            }
                            else
                            {
                                lblRawText += ", " + thisZone.Label;
                            }
                        }
                        else if (lblDropdownValue.Tag is Phase thisPhase)
                        {
                            if (lblRawText.Length <= 0)
                            {
                                lblRawText += thisPhase.Name;
                            }
                            else
                            {
                                lblRawText += ", " + thisPhase.Name;
                            }
                        }
                        else
                        {
                            string notPhasedStr = lblDropdownValue.Tag as string;
                            if (notPhasedStr != null)
                            {
                                if (lblRawText.Length <= 0)
                                {
                                    lblRawText += notPhasedStr;
                                }
                                else
                                {
                                    lblRawText += ", " + notPhasedStr;
                                }
                            }
                        }
                    }
                }
            }
            if (lblRawText.Length <= 0)
            {
                if (this.DataSource != dataSources.phases)
                    return "None";
                return "All Devices";
            }
            return lblRawText;
        }
        #region IDisposable Support

        /// <summary>
        /// Disposes the close timer and the pop-up form, which as parent takes its flow panel and
        /// rows with it, then clears both references.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            if (disposing)
            {
                this.DropdownClosedTimer?.Dispose();
                this.DropdownForm?.Dispose();
                this.DropdownForm = null;
                this.DropdownFlowPanel = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlDropdown = new System.Windows.Forms.Panel();
            this.lblDropdown = new DevComponents.DotNetBar.LabelX();
            this.btnDropdown = new DevComponents.DotNetBar.ButtonX();
            this.pnlDropdown.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDropdown
            // 
            this.pnlDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDropdown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDropdown.Controls.Add(this.lblDropdown);
            this.pnlDropdown.Controls.Add(this.btnDropdown);
            this.pnlDropdown.Location = new System.Drawing.Point(97, 2);
            this.pnlDropdown.Name = "pnlDropdown";
            this.pnlDropdown.Size = new System.Drawing.Size(266, 24);
            this.pnlDropdown.TabIndex = 12;
            this.pnlDropdown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PnlDropdown_MouseDown);
            // 
            // lblDropdown
            // 
            this.lblDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDropdown.BackColor = System.Drawing.Color.Transparent;
            this.lblDropdown.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDropdown.Location = new System.Drawing.Point(1, 1);
            this.lblDropdown.Margin = new System.Windows.Forms.Padding(1);
            this.lblDropdown.Name = "lblDropdown";
            this.lblDropdown.Size = new System.Drawing.Size(245, 20);
            this.lblDropdown.TabIndex = 1;
            this.lblDropdown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LblDropdown_MouseDown);
            // 
            // btnDropdown
            // 
            this.btnDropdown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDropdown.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDropdown.Location = new System.Drawing.Point(248, 1);
            this.btnDropdown.Margin = new System.Windows.Forms.Padding(1);
            this.btnDropdown.Name = "btnDropdown";
            this.btnDropdown.Size = new System.Drawing.Size(15, 20);
            this.btnDropdown.Style = DevComponents.DotNetBar.eDotNetBarStyle.Docking;
            this.btnDropdown.TabIndex = 0;
            this.btnDropdown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BtnDropdown_MouseDown);
            // 
            // ComboPropertyCheckbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.Controls.Add(this.pnlDropdown);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ComboPropertyCheckbox";
            this.Size = new System.Drawing.Size(366, 32);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.pnlDropdown, 0);
            this.pnlDropdown.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
