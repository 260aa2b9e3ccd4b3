/*
 * Collects preferences for auto-generating relay panels and keeps them in public static fields, so
 * they carry over between openings of the form and remain readable after it closes. Attributes tie
 * each static field to a control by its Name. Private static dictionaries map combo display text
 * to stored values. Reflection over these attributes fills the combos, restores the controls from
 * the fields on construction, and writes the controls back to the fields when OK or Cancel is
 * clicked. The selected panel family decides which option rows are visible and which voltages are
 * offered.
 */
using DevComponents.DotNetBar.Controls;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmAutoGenPanelSchedules : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// The order matters: InitializeValues selects combo items by their text, and that only
        /// works once InitializeCombos has added the items. The drag handlers are attached to
        /// controls that already exist. The button handlers wait for Shown.
        /// </summary>
        public frmAutoGenPanelSchedules()
        {
            InitializeComponent();

            AddFormDragEventsWalk(this);
            InitializeCombos();
            InitializeValues();

            this.Shown += frmEditPanelGroup_Shown;
        }

        /// <summary>
        /// Drag state shared by the three mouse handlers. lastLocation is in the client coordinates
        /// of whichever control received MouseDown.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;

        private bool _EnableEvents = false;
        /// <summary>
        /// The setter acts only on a real change of state. Setting true twice therefore never
        /// attaches the handlers twice, which would run SaveValues and Close twice per click.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }
            set
            {
                if(value && !_EnableEvents)
                {
                    _EnableEvents = true;

                    btnOK.Click += btnOK_Click;
                    btnCancel.Click += btnCancel_Click;
                }
                else if(!value && _EnableEvents)
                {
                    _EnableEvents = false;

                    btnOK.Click -= btnOK_Click;
                    btnCancel.Click -= btnCancel_Click;
                }
            }
        }




        /// <summary>
        /// Themes the form first, then attaches the button handlers. Until then OK does nothing
        /// when clicked. Cancel can still close a modal dialog through its designer DialogResult,
        /// but it does not save.
        /// </summary>
        private void frmEditPanelGroup_Shown(object sender, EventArgs e)
        {
            ApplyDesignerSettings(IXRARIX.Project.Project.Instance.settings);

            EnableEvents = true;
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        /// <summary>
        /// Keeps the grabbed point under the cursor. Example: form at (100,100), grabbed at
        /// (10,10), mouse now at (15,12) gives (100-10+15, 100-10+12) = (105,102).
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                // Forces an immediate repaint, so the form redraws at each step of the drag.
                this.Update();
            }
        }

        /// <summary>
        /// DialogResult is set before Close so a ShowDialog caller sees OK. The static fields are
        /// updated before the form goes away.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;

            SaveValues();

            this.Close();
        }

        /// <summary>
        /// Cancel also writes the current selections into the static fields before closing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            SaveValues();

            this.Close();
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }


        #region Memory

        /// <summary>
        /// Names the control, by exact Name, that a static field is bound to. That Name is the key
        /// used by FindControls, GetComboDictionaries and GetStoredValues.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public class LinkedControl : System.Attribute
        {
            readonly string controlName;
            public string ControlName
            {
                get { return this.controlName; }
            }

            public LinkedControl(string controlName)
            {
                this.controlName = controlName;
            }
        }

        /// <summary>
        /// Marks a public static field to restore into and save from its linked control.
        /// GetStoredValues and SaveValues only scan public static fields.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public class StoredValue : System.Attribute
        {
            public StoredValue() : base() { }
        }

        /// <summary>
        /// Marks a private static display-text-to-value dictionary. GetComboDictionaries only scans
        /// non-public static fields.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public class ComboValues : System.Attribute
        {
            public ComboValues() : base() { }
        }

        #region Saved Values

        /// <summary>
        /// These are static, so every instance shares them for the life of the process, and the
        /// initializers are the first-opening defaults. A field's value must equal, by ToString,
        /// some value in its linked dictionary for the combo selection to be restored.
        /// </summary>
        [LinkedControl("chkDelPreExist")]
        [StoredValue]
        public static bool DeletePreExisting = true;
        [LinkedControl("chkUseFavs")]
        [StoredValue]
        public static bool UseFavs = false;
        [LinkedControl("cmboDoorType")]
        [StoredValue]
        public static bool PreferSC = false;
        [LinkedControl("cmboMounting")]
        [StoredValue]
        public static bool PreferFM = false;
        [LinkedControl("cmboDTC")]
        [StoredValue]
        public static bool IncludeDTC = false;
        /// <summary>
        /// Holds whichever PanelComboOptions value was chosen: false, true or the string "PWSNAP",
        /// hence the object type.
        /// </summary>
        [LinkedControl("cmboPanels")]
        [StoredValue]
        public static object PreferredPanel = false;
        [LinkedControl("cmboVoltage")]
        [StoredValue]
        public static string PreferredVoltage = "MVOLT";

        #endregion //Saved Values

        #region Dictionaries

        /// <summary>
        /// Keys become the combo's items, and values are written into the linked field. Each value
        /// must be assignable to that field's type, or FieldInfo.SetValue throws in SaveValues.
        /// </summary>
        [LinkedControl("cmboPanels")]
        [ComboValues]
        private static Dictionary<string, object> PanelComboOptions = new Dictionary<string, object>
        {
            { "ARP, nLight (When Possible)", false },
            { "LMP, Fresco (Always)", true },
            { "PWSNAP, SNAP+ (When Possible)", "PWSNAP" },
        };

        /// <summary>
        /// These keys are also added as literals by cmboPanels_SelectedIndexChanged. The two must
        /// match, or SaveValues cannot map the selection back.
        /// </summary>
        [LinkedControl("cmboVoltage")]
        [ComboValues]
        private static Dictionary<string, object> VoltageComboOptions = new Dictionary<string, object>
        {
            { "MVOLT, 120-277V (When Possible)", "MVOLT" },
            { "CNDV, 120/277/347V (Always)", "CNDV" },
            { "347V (Always)", "347V" },
        };

        [LinkedControl("cmboDoorType")]
        [ComboValues]
        private static Dictionary<string, object> DoorTypeComboOptions = new Dictionary<string, object>
        {
            { "SC, Screw Cover (When Possible)", true },
            { "HLK, Hinge Locking (Always)", false },
        };

        [LinkedControl("cmboMounting")]
        [ComboValues]
        private static Dictionary<string, object> MountingComboOptions = new Dictionary<string, object>
        {
            { "SM, Surface Mount (Always)", false },
            { "FM, Flush Mount (When Possible)" , true },
        };

        [LinkedControl("cmboDTC")]
        [ComboValues]
        private static Dictionary<string, object> DTCComboOptions = new Dictionary<string, object>
        {
            { "No, Internal Digital Time Clock (Always)", false },
            { "Yes, Internal Digital Time Clock (Always)", true },
        };

        /// <summary>
        /// Names of rows under flowMain that the panel-change handler shows or hides as a group.
        /// </summary>
        private static HashSet<string> ARPOnlyControls = new HashSet<string>
        {
            "pnlRelays",
            "pnlVoltage",
            "pnlDoorType",
            "pnlMounting",
            "pnlDTC",
        };

        #endregion //Dictionaries

        #endregion //Memory

        #region Methods

        #region Combo Management

        /// <summary>
        /// Adds each dictionary's display strings to the ComboBoxEx with the linked Name.
        /// Dictionaries whose control is not found are ignored.
        /// </summary>
        private void InitializeCombos()
        {
            Dictionary<string, ComboBoxEx> Combos = FindControls<ComboBoxEx>(this);

            var dictionaries = GetComboDictionaries();

            foreach(string comboKey in dictionaries.Keys)
            {
                if(Combos.ContainsKey(comboKey))
                {
                    Combos[comboKey].Items.AddRange(dictionaries[comboKey].Keys.ToArray());
                }
            }
        }

        /// <summary>
        /// Builds a map from control Name to that control's option dictionary. A second dictionary
        /// linked to the same control would make Add throw.
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> GetComboDictionaries()
        {
            Dictionary<string, Dictionary<string,object>> dictionaries = new Dictionary<string, Dictionary<string,object>>();

            var fields = typeof(frmAutoGenPanelSchedules).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            foreach(var field in fields)
            {
                LinkedControl attributeControl = field.GetCustomAttribute(typeof(LinkedControl)) as LinkedControl;

                if (attributeControl != null && field.GetCustomAttribute(typeof(ComboValues)) != null)
                {
                    // GetValue on a static field ignores the instance argument.
                    Dictionary<string, object> dictionary = field.GetValue(this) as Dictionary<string, object>;
                    dictionaries.Add(attributeControl.ControlName, dictionary);
                }
            }

            return dictionaries;
        }

        #endregion //Combo Management

        #region Saved Value Management

        /// <summary>
        /// Gets all the static fields tagged by attributes
        /// </summary>
        /// <returns>Field values, keyed by the linked field's control name</returns>
        private Dictionary<string, object> GetStoredValues()
        {
            // Reads the current static values keyed by linked control Name. Two stored fields
            // linked to one control would make Add throw.
            Dictionary<string, object> values = new Dictionary<string, object>();

            var fields = typeof(frmAutoGenPanelSchedules).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach(var field in fields)
            {
                LinkedControl attributeControl = field.GetCustomAttribute(typeof(LinkedControl)) as LinkedControl;

                if(attributeControl != null && field.GetCustomAttribute(typeof(StoredValue)) != null)
                {
                    values.Add(attributeControl.ControlName, field.GetValue(this));
                }
            }

            return values;
        }

        #endregion //Saved Value Management

        #region UI Controls

        /// <summary>
        /// Gets all the controls under the starting control that is the same as T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="starting"></param>
        /// <returns>Key is the control's name, value are the controls</returns>
        private Dictionary<string, T> FindControls<T>(Control starting) where T : Control
        {
            // Depth-first search that includes the starting control itself. Because results are
            // keyed by Name, two matching controls with the same Name make Add throw.
            Dictionary<string, T> found = new Dictionary<string, T>();
            FindControlsWalk(starting, ref found);
            return found;
        }

        private void FindControlsWalk<T>(Control current, ref Dictionary<string, T> found) where T : Control
        {
            if (current == null) { return; }

            if(current is T)
            {
                found.Add(current.Name, current as T);
            }

            if(current.Controls != null)
            {
                foreach(var obj in current.Controls)
                {
                    Control ctrl = obj as Control;

                    if (ctrl != null)
                    {
                        FindControlsWalk(ctrl, ref found);
                    }
                }
            }
        }

        #endregion //UI Controls

        #region Initialize & Save UI

        /// <summary>
        /// Restores the controls from the static fields. Combos use a reverse lookup from stored
        /// value to display text, and check boxes take bool values directly.
        /// </summary>
        private void InitializeValues()
        {
            var controls = FindControls<ComboBoxEx>(this);
            var checkboxes = FindControls<CheckBoxX>(this);

            var dictionaryTypes = GetComboDictionaries();

            var savedVals = GetStoredValues();

            foreach(string attributeKey in savedVals.Keys)
            {
                if(controls.ContainsKey(attributeKey))
                {
                    if (dictionaryTypes.ContainsKey(attributeKey))
                    {
                        string comboVal = null;

                        foreach (var kvp in dictionaryTypes[attributeKey])
                        {
                            // Values are compared as strings, so the boxed bool false matches as
                            // "False". Example: PreferSC = false selects "HLK, Hinge Locking
                            // (Always)". PreferredVoltage "MVOLT" selects "MVOLT, 120-277V (When
                            // Possible)". The first matching entry wins.
                            if (kvp.Value.ToString() == savedVals[attributeKey].ToString())
                            {
                                comboVal = kvp.Key;
                                break;
                            }
                        }

                        // With no matching value the combo keeps no selection. SaveValues then
                        // skips that field, and the field keeps its value.
                        if (comboVal != null)
                        {
                            controls[attributeKey].SelectedItem = comboVal;
                        }
                    }
                }
                else if(checkboxes.ContainsKey(attributeKey))
                {
                    bool val;

                    object obj = savedVals[attributeKey];
                    // Non-bool values are ignored and the box keeps its designer state.
                    if(obj is bool)
                    {
                        val = (bool)obj;
                        checkboxes[attributeKey].Checked = val;
                    }
                }
            }

            // This is called once by hand so the visible rows match the restored panel selection.
            // The handler is attached afterwards so the restore itself does not raise it.
            // The handler rebuilds the voltage list, so the restored voltage is selected again
            // when the rebuilt list still offers it.
            object restoredVoltage = cmboVoltage.SelectedItem;
            // The handler reads nothing from its arguments, so null EventArgs is passed.
            cmboPanels_SelectedIndexChanged(cmboPanels, null);
            if (restoredVoltage != null && cmboVoltage.Items.Contains(restoredVoltage))
            {
                cmboVoltage.SelectedItem = restoredVoltage;
            }
            cmboPanels.SelectedIndexChanged += cmboPanels_SelectedIndexChanged;
        }

        /// <summary>
        /// Shows or hides the ARP-only rows and rebuilds the voltage list for the selected panel
        /// family. Branches are tested in order. Example: "PWSNAP, SNAP+ (When Possible)" neither
        /// starts with ARP or LMP nor contains NLIGHT or FRESCO, so it reaches the PWSNAP branch.
        /// </summary>
        private void cmboPanels_SelectedIndexChanged(object sender, EventArgs e)
        {
            IXRARIX.Common.WindowsControls.ControlHelper.BegingUpdates(this);

            var panels = FindControls<Control>(flowMain);

            // No selection becomes an empty string, which falls through to the final branch.
            string SelectedPanel = (cmboPanels.SelectedItem ?? "").ToString().ToUpperInvariant();
            if(SelectedPanel.StartsWith("ARP") || SelectedPanel.Contains("NLIGHT"))
            {
                foreach(string key in panels.Keys)
                {
                    if(ARPOnlyControls.Contains(key))
                    {
                        panels[key].Visible = true;
                    }
                }

                cmboVoltage.Enabled = true;
                // Clearing the items drops the current voltage selection. SelectedIndex = 0 then
                // picks MVOLT, and InitializeValues re-applies the restored voltage afterwards.
                // These literals must equal VoltageComboOptions keys.
                cmboVoltage.Items.Clear();
                cmboVoltage.Items.Add("MVOLT, 120-277V (When Possible)");
                cmboVoltage.Items.Add("CNDV, 120/277/347V (Always)");
                cmboVoltage.SelectedIndex = 0;

                cmboDTC.Enabled = true;
                cmboDTC.Visible = true;
            }
            else if(SelectedPanel.StartsWith("LMP") || SelectedPanel.Contains("FRESCO"))
            {
                // The rows are only hidden here; their combos stay enabled, so SaveValues still
                // saves whatever they hold.
                foreach (string key in panels.Keys)
                {
                    if (ARPOnlyControls.Contains(key))
                    {
                        panels[key].Visible = false;
                    }
                }

                cmboVoltage.Enabled = true;
                cmboVoltage.Items.Clear();
                cmboVoltage.Items.Add("MVOLT, 120-277V (When Possible)");
                cmboVoltage.SelectedIndex = 0;

                cmboDTC.Enabled = true;
                cmboDTC.Visible = true;
            }
            else if(SelectedPanel.Contains("PWSNAP"))
            {
                foreach (string key in panels.Keys)
                {
                    if (ARPOnlyControls.Contains(key))
                    {
                        panels[key].Visible = true;
                    }
                }

                cmboVoltage.Enabled = true;
                cmboVoltage.Items.Clear();
                cmboVoltage.Items.Add("MVOLT, 120-277V (When Possible)");
                cmboVoltage.Items.Add("347V (Always)");
                cmboVoltage.SelectedIndex = 0;

                // A disabled combo is skipped by SaveValues, so IncludeDTC keeps its previous
                // value while a PWSNAP panel is chosen.
                cmboDTC.Enabled = false;
                cmboDTC.Visible = false;
            }
            else
            {
                // The voltage items are left as they were.
                foreach (string key in panels.Keys)
                {
                    if (ARPOnlyControls.Contains(key))
                    {
                        panels[key].Visible = false;
                    }
                }

                cmboVoltage.Enabled = true;
                cmboDTC.Enabled = true;
                cmboDTC.Visible = true;
            }

            IXRARIX.Common.WindowsControls.ControlHelper.EndUpdates(this);
        }

        /// <summary>
        /// Writes each StoredValue field from its linked control: combos through their dictionary,
        /// check boxes through Checked.
        /// </summary>
        private void SaveValues()
        {
            Dictionary<string, ComboBoxEx> cmboboxes = FindControls<ComboBoxEx>(this);
            Dictionary<string, CheckBoxX> checkboxes = FindControls<CheckBoxX>(this);

            Dictionary<string, Dictionary<string, object>> dictionaryTypes = GetComboDictionaries();

            var fields = typeof(frmAutoGenPanelSchedules).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (var field in fields)
            {
                LinkedControl attributeControl = field.GetCustomAttribute(typeof(LinkedControl)) as LinkedControl;

                if (attributeControl != null && field.GetCustomAttribute(typeof(StoredValue)) != null)
                {
                    if (cmboboxes.ContainsKey(attributeControl.ControlName))
                    {
                        var combo = cmboboxes[attributeControl.ControlName];

                        Dictionary<string, object> dictionary;

                        // Disabled combos, and combos without a dictionary, leave their field
                        // unchanged.
                        if (   combo.Enabled
                            && dictionaryTypes.TryGetValue(attributeControl.ControlName, out dictionary)
                            && dictionary != null)
                        {

                            object selectedobj = combo.SelectedItem;

                            string selected;

                            selected = selectedobj as string;
                            if(!String.IsNullOrWhiteSpace(selected))
                            {
                                // Falls back to a trimmed, case-insensitive key match. Example: "
                                // mvolt, 120-277v (when possible)" resolves to the MVOLT key.
                                if (!dictionary.ContainsKey(selected)) 
                                {
                                    string list  = dictionary.Keys.FirstOrDefault(k => string.Equals(k?.Trim(), selected.Trim(), StringComparison.InvariantCultureIgnoreCase));
                                    if(list == null)
                                    {
                                        // No key matched, so this field is skipped and keeps its
                                        // old value.
                                        continue;
                                    }
                                    else
                                    {
                                        selected = list;
                                    }
                                }

                                object value = dictionary[selected];

                                // Throws if the dictionary value is not assignable to the field's
                                // type.
                                field.SetValue(this, value);
                            }
                        }
                    }
                    else if(checkboxes.ContainsKey(attributeControl.ControlName))
                    {
                        // Stores the box's state as a bool, so a check box may only be linked to a
                        // bool field.
                        field.SetValue(this, checkboxes[attributeControl.ControlName].Checked);
                    }
                }
            }
        }

        #endregion //Initialize & Save UI

        #region Designer Theme

        /// <summary>
        /// FixThemeWalk runs after ThemeAllControls, so its background colors are the ones left in
        /// effect.
        /// </summary>
        public void ApplyDesignerSettings(ApplicationSettings settings)
        {
            settings.ThemeAllControls(this);

            FixThemeWalk(this, settings);
        }

        /// <summary>
        /// Recursively makes container, label and check box backgrounds transparent, and gives
        /// TextBoxX the settings' combo background color. FlowLayoutPanel is tested before Panel
        /// because it derives from Panel.
        /// </summary>
        private void FixThemeWalk(Control current, ApplicationSettings settings)
        {
            if (current == null) { return; }

            if (current is FlowLayoutPanel)
            {
                (current as FlowLayoutPanel).BackColor = Color.Transparent;
            }
            else if (current is Panel)
            {
                (current as Panel).BackColor = Color.Transparent;
            }
            else if (current is DevComponents.DotNetBar.PanelEx)
            {
                (current as DevComponents.DotNetBar.PanelEx).BackColor = Color.Transparent;
                (current as DevComponents.DotNetBar.PanelEx).Style.BackColor1.Color = Color.Transparent;
                (current as DevComponents.DotNetBar.PanelEx).Style.BackColor2.Color = Color.Transparent;
            }
            else if (current is TableLayoutPanel)
            {
                (current as TableLayoutPanel).BackColor = Color.Transparent;
            }
            else if (current is DevComponents.DotNetBar.LabelX)
            {
                (current as DevComponents.DotNetBar.LabelX).BackColor = Color.Transparent;
            }
            else if (current is DevComponents.DotNetBar.Controls.CheckBoxX)
            {
                (current as DevComponents.DotNetBar.Controls.CheckBoxX).BackColor = Color.Transparent;
            }
            else if (current is DevComponents.DotNetBar.Controls.TextBoxX)
            {
                (current as DevComponents.DotNetBar.Controls.TextBoxX).BackColor = settings.ComboNormalBackColor;
            }

            if (current.Controls != null)
            {
                foreach (var obj in current.Controls)
                {
                    Control ctrl = obj as Control;

                    if (ctrl != null)
                    {
                        FixThemeWalk(ctrl, settings);
                    }
                }
            }
        }

        #endregion //Designer Theme

        #region Misc. Helper Code

        /// <summary>
        /// Recursively attaches the drag handlers to the form, labels and panels, so dragging any
        /// of them moves the form. Combos, check boxes and buttons are not matched and keep their
        /// normal mouse behavior. Each call adds handlers again, so the walk is run once, from the
        /// constructor.
        /// </summary>
        private void AddFormDragEventsWalk(Control ctrl)
        {
            if (ctrl == null) { return; }

            if (ctrl is System.Windows.Forms.Form
                || ctrl is DevComponents.DotNetBar.Metro.MetroForm
                || ctrl is DevComponents.DotNetBar.LabelX
                || ctrl is Label
                || ctrl is DevComponents.DotNetBar.PanelEx
                || ctrl is Panel
                || ctrl is TableLayoutPanel
                || ctrl is FlowLayoutPanel)
            {
                ctrl.MouseDown += Form1_MouseDown;
                ctrl.MouseUp += Form1_MouseUp;
                ctrl.MouseMove += Form1_MouseMove;
            }

            if (ctrl.Controls != null)
            {
                foreach (var obj in ctrl.Controls)
                {
                    AddFormDragEventsWalk(obj as Control);
                }
            }
        }

        #endregion //Misc. Helper Code

        #endregion //Methods
    }
}
