/*
 * Shows a settings dialog for riser page generation: it loads values from Project.Instance
 * properties and user settings into checkboxes, a page-size list, three number boxes and a
 * checkbox dropdown of wire types, and on Done copies the control states into public fields for
 * the caller. Wire-type choices are held twice, as display rows in wireTypeData and as enum values
 * in IncludedWireTypes, and the dropdown's check event updates both. Done and Cancel set
 * DialogResult and unhook the page-size and lost-focus handlers before closing; only Done fills
 * the fields. The form can be dragged by its background or by the three Max labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.Project;
using DevComponents.DotNetBar.Metro;
using Form = System.Windows.Forms.Form;
using ConnectionWire = IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire;

namespace VisualControls.Dialogs
{
    public partial class frmRiserSettings : MetroForm
    {
        /// <summary>
        /// Result fields read by the caller once the dialog closes. Done overwrites all of them
        /// through SetClosingValues; after Cancel the toggles keep these defaults, while PageSize,
        /// IncludedWireTypes and the Max values may hold what InitializeValues, the page-size
        /// handler or the dropdown put there.
        /// </summary>
        public bool AutoGenerate = false;
        public bool BlackWhite = false;
        public bool GroupLums = false;
        public bool ShowIDs = false;
        public bool ShowPortNums = false;
        public bool IncludeRoomlessRisers = true;
        public bool IncludeSSIRisers = false;
        public bool IncludeUnconnectedSSI = false;
        public string PageSize = null;
        public List<ConnectionWire> IncludedWireTypes = null;
        public int MaxCols = 10;
        public int MaxRows = 10;
        public int MaxNetRows = 16;
        /// <summary>
        /// One row per wire type: display name, checked flag and the ConnectionWire value boxed as
        /// object. It is handed to the dropdown on each open and updated on each check change, so
        /// reopening shows the current choices.
        /// </summary>
        private List<Tuple<string, bool, object>> wireTypeData;
        /// <summary>
        /// The open dropdown, or null when none is open; this null test decides whether a click
        /// opens or hides it.
        /// </summary>
        private DropdownWithCheckboxes drpInclude;

        public frmRiserSettings()
        {
            InitializeComponent();

            Project.Instance.settings.ThemeAllControls(this);
            this.BackColor = Project.Instance.settings.BackGroundColor;

            // The arrow image is drawn at the button's own size in its fore color, so it follows
            // the theme applied above.
            drpIncludeBtn.Image = DropdownWithCheckboxes.GetDropdownImage(drpIncludeBtn.Size.Width, drpIncludeBtn.Size.Height, drpIncludeBtn.ForeColor);
            drpIncludeBtn.BackColor = Project.Instance.settings.ComboNormalBackColor;
            drpIncludeLbl.BackColor = Color.Transparent;
            drpIncludePnl.Style.BackColor1.Color = Project.Instance.settings.ComboNormalBackColor;
            drpIncludePnl.Style.BackColor2.Color = Project.Instance.settings.ComboNormalBackColor;
            drpIncludePnl.Style.BorderColor.Color = Project.Instance.settings.ComboSelectedBorderColor;

            // Runs before the handlers below are attached, so setting chkIncludeSSI.Checked here
            // does not reach chkIncludeSSI_CheckedChanged; InitializeValues sets
            // chkUnconnectedSSI.Enabled itself for that reason.
            InitializeValues();

            this.MouseDown += Form1_MouseDown;
            this.MouseUp += Form1_MouseUp;
            this.MouseMove += Form1_MouseMove;
            
            btnDone.Click += new EventHandler(btnDone_Click);
            btnCancel.Click += new EventHandler(btnCancel_Click);

            // Panel, button and label all route to the same handler, so a click anywhere on the
            // combo-like panel opens or hides the list.
            drpIncludePnl.MouseDown += new MouseEventHandler(drpIncludePnl_MouseDown);
            drpIncludeBtn.MouseDown += new MouseEventHandler(drpIncludePnl_MouseDown);
            drpIncludeLbl.MouseDown += new MouseEventHandler(drpIncludePnl_MouseDown);
            
            lblMaxCols.MouseDown += Form1_MouseDown;
            lblMaxCols.MouseUp += Form1_MouseUp;
            lblMaxCols.MouseMove += Form1_MouseMove;
            lblMaxRows.MouseDown += Form1_MouseDown;
            lblMaxRows.MouseUp += Form1_MouseUp;
            lblMaxRows.MouseMove += Form1_MouseMove;
            lblMaxNetRows.MouseDown += Form1_MouseDown;
            lblMaxNetRows.MouseUp += Form1_MouseUp;
            lblMaxNetRows.MouseMove += Form1_MouseMove;

            // All three number boxes share one key filter and, from InitializeValues, one
            // lost-focus check.
            this.txtMaxCols.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMax_KeyPress);
            this.txtMaxRows.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMax_KeyPress);
            this.txtMaxNetRows.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMax_KeyPress);

            this.chkIncludeSSI.CheckedChanged += chkIncludeSSI_CheckedChanged;
        }

        public void InitializeValues()
        {
            chkAutoGen.Checked = Project.Instance.Properties.AutogenerateRisers;
            chkBlackWhite.Checked = Project.Instance.settings.User.AutoRiserConvertToBlack;
            chkGroupLums.Checked = !Project.Instance.settings.User.AutoRiserExpandLuminaires;
            chkShowIDs.Checked = !Project.Instance.settings.User.HideUniqueIds;
            chkShowPortNums.Checked = Project.Instance.settings.User.ShowNetToNetPortNumsInRisers;
            chkIncludeRoomlessRisers.Checked = Project.Instance.Properties.IncludeRoomlessRisers;
            chkIncludeSSI.Checked = Project.Instance.Properties.IncludeSSIRisers;
            // The unconnected-SSI box is enabled while its stored state is loaded, then its
            // Enabled state is set to follow chkIncludeSSI.
            chkUnconnectedSSI.Enabled = true;
            chkUnconnectedSSI.Checked = Project.Instance.Properties.IncludeUnconnectedSSIRisers;
            chkUnconnectedSSI.Enabled = chkIncludeSSI.Checked;

            // Becomes true when any wire type is stored as selected; only when none is does the
            // loop below preselect CAT5 nLight, CAT5 Ethernet and A4.
            bool includesCAT5nLight = false;
            wireTypeData = new List<Tuple<string, bool, object>>();
            Dictionary<string, Tuple<string, bool, object>> wireTypeDict = new Dictionary<string, Tuple<string, bool, object>>();
            // Every wire type is offered (this ConnectionWire has no None member to leave out).
            List<ConnectionWire> wireTypes = ((ConnectionWire[])Enum.GetValues(typeof(ConnectionWire))).ToList();
            IncludedWireTypes = new List<ConnectionWire>();
            // A null stored list is replaced by an empty one so the Contains test below works;
            // this write to the project properties happens even if the dialog is later cancelled.
            if (Project.Instance.Properties.IncludedRiserWireTypes == null)
            {
                Project.Instance.Properties.IncludedRiserWireTypes = new List<ConnectionWire>();
            }
            foreach (ConnectionWire cw in wireTypes)
            {
                // Display names key the dictionary, so two wire types with the same name would
                // make Add throw.
                string displayName = WireConnectionRule.DisplayFriendlyName(cw);
                if (displayName == "Low Voltage")
                {
                    displayName = "Low Voltage (nLight Air)";
                }
                bool isSelected = Project.Instance.Properties.IncludedRiserWireTypes.Contains(cw);
                wireTypeDict.Add(displayName, new Tuple<string, bool, object>(displayName, isSelected, cw));
                if (isSelected)
                {
                    includesCAT5nLight = true;
                    IncludedWireTypes.Add(cw);
                }
            }
            // Sorted by CompoundStringCompare, then reordered when a CAT5 nLight entry exists; for
            // example [A4, CAT5 Ethernet, CAT5 nLight, User Created, X] becomes [CAT5 Ethernet,
            // CAT5 nLight, A4, X, User Created].
            List<string> keys = wireTypeDict.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList();
            if (keys.Contains("CAT5 nLight"))
            {
                keys.Remove("CAT5 nLight");
                keys.Insert(0, "CAT5 nLight");
            }
            if (keys.Contains("CAT5 nLight"))
            {
                keys.Remove("CAT5 Ethernet");
                keys.Insert(0, "CAT5 Ethernet");
            }
            if (keys.Contains("CAT5 nLight"))
            {
                keys.Remove("User Created");
                keys.Add("User Created");
            }
            foreach (string key in keys)
            {
                // With nothing stored, these three rows are added checked and their values added
                // to IncludedWireTypes, so the label starts at a count of 3 when all exist; every
                // other key keeps its unchecked row.
                if (!includesCAT5nLight)
                {
                    if (key == "CAT5 nLight")
                    {
                        wireTypeData.Add(new Tuple<string, bool, object>(key, true, wireTypeDict[key].Item3));
                        IncludedWireTypes.Add((ConnectionWire)wireTypeDict[key].Item3);
                        continue;
                    }
                    else if (key == "CAT5 Ethernet")
                    {
                        wireTypeData.Add(new Tuple<string, bool, object>(key, true, wireTypeDict[key].Item3));
                        IncludedWireTypes.Add((ConnectionWire)wireTypeDict[key].Item3);
                        continue;
                    }
                    else if (key == "A4")
                    {
                        wireTypeData.Add(new Tuple<string, bool, object>(key, true, wireTypeDict[key].Item3));
                        IncludedWireTypes.Add((ConnectionWire)wireTypeDict[key].Item3);
                        continue;
                    }
                }
                wireTypeData.Add(wireTypeDict[key]);
            }
            drpIncludeLbl.Text = String.Format("Included Wire Types ({0})", IncludedWireTypes.Count);

            // Only the sorted ImperialSizes keys are offered; if none equals the stored
            // RiserPageSize, no item is selected and SelectedItem stays null.
            drpPageSize.Items.Clear();
            List<string> availablePageSize = ApplicationSettings.ImperialSizes.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList();
            for (int i = 0; i < availablePageSize.Count; i++)
            {
                drpPageSize.Items.Add(availablePageSize[i]);
                if (availablePageSize[i] == Project.Instance.Properties.RiserPageSize)
                {
                    drpPageSize.SelectedIndex = i;
                }
            }
            // Attached after the stored selection is made, so loading does not fire the handler
            // and overwrite the stored Max values.
            drpPageSize.SelectedValueChanged += new EventHandler(drpPageSize_SelectedValueChanged);

            // A stored value below 4, such as 0, falls back to a default: 10 columns, and the
            // standard and network row counts from R2Manager.
            MaxCols = Project.Instance.Properties.RiserMaxCols;
            if (MaxCols < 4)
            {
                MaxCols = 10;
            }
            this.txtMaxCols.Text = MaxCols.ToString();

            MaxRows = Project.Instance.Properties.RiserMaxRows;
            if (MaxRows < 4)
            {
                MaxRows = R2Manager.GetMaxRows(R2Identifier.RiserTypes.Standard);
            }
            this.txtMaxRows.Text = MaxRows.ToString();

            MaxNetRows = Project.Instance.Properties.RiserMaxNetRows;
            if (MaxNetRows < 4)
            {
                MaxNetRows = R2Manager.GetMaxRows(R2Identifier.RiserTypes.Network);
            }
            this.txtMaxNetRows.Text = MaxNetRows.ToString();

            // Enforces the minimum of 4 when a box loses focus; the handlers are removed again in
            // DisableEventsBeforeClose.
            this.txtMaxCols.LostFocus += txtMax_LostFocus;
            this.txtMaxRows.LostFocus += txtMax_LostFocus;
            this.txtMaxNetRows.LostFocus += txtMax_LostFocus;
        }

        /// <summary>
        /// Picking a page size resets columns to 10 and both row counts to R2Manager's values for
        /// that size, replacing anything typed; PageSize is also set here, so it changes even when
        /// the dialog is then cancelled.
        /// </summary>
        void drpPageSize_SelectedValueChanged(object sender, EventArgs e)
        {
            this.PageSize = (string)drpPageSize.SelectedItem;
            this.txtMaxCols.Text = "10";
            this.txtMaxRows.Text = R2Manager.GetMaxRows(R2Identifier.RiserTypes.Standard, this.PageSize).ToString();
            this.txtMaxNetRows.Text = R2Manager.GetMaxRows(R2Identifier.RiserTypes.Network, this.PageSize).ToString();
        }
        
        //Close logic
        private void btnDone_Click(object sender, EventArgs e)
        {
            // Handlers are removed before the values are read, so no page-size or focus event
            // changes the boxes afterwards; SetClosingValues reads the boxes exactly as they stand
            // at that moment.
            this.DialogResult = DialogResult.OK;
            DisableEventsBeforeClose();
            SetClosingValues();
            this.Close();
        }


        /// <summary>
        /// Cancel skips SetClosingValues, so the toggle fields are not copied from the controls.
        /// </summary>
        private void btnCancel_Click(Object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            DisableEventsBeforeClose();
            this.Close();
        }

        private void DisableEventsBeforeClose()
        {
            drpPageSize.SelectedValueChanged -= drpPageSize_SelectedValueChanged;
            this.txtMaxCols.LostFocus -= txtMax_LostFocus;
            this.txtMaxRows.LostFocus -= txtMax_LostFocus;
            this.txtMaxNetRows.LostFocus -= txtMax_LostFocus;
        }

        /// <summary>
        /// Escape takes the same path as the Cancel button; returning true stops further handling
        /// of the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Escape))
            {
                btnCancel_Click(null, null);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        //Drop down
        private void drpIncludePnl_MouseDown(object sender, MouseEventArgs e)
        {
            // A click opens a new dropdown only when none exists and
            // DropdownWithCheckboxes.RecentlyClosed is false; a click while one is open hides it
            // instead.
            if (drpInclude == null)
            {
                if (!DropdownWithCheckboxes.RecentlyClosed)
                {
                    drpIncludeLbl.BorderType = eBorderType.SingleLine; 
                    drpIncludeLbl.BackColor = Project.Instance.settings.ComboSelectedBackColor;

                    drpInclude = new DropdownWithCheckboxes();
                    Project.Instance.settings.ThemeAllControls(drpInclude);
                    drpInclude.DropdownClosed += new DropdownWithCheckboxes.DropdownClosedHandler(drpInclude_DropdownClosed);
                    drpInclude.DropdownLabelCheckChanged += new DropdownWithCheckboxes.DropdownLabelCheckChangedHandler(drpInclude_DropdownLabelCheckChanged);

                    Point globalPoint = drpIncludePnl.PointToScreen(new Point(0, 0));
                    // Height is rows times nodeHeight plus two borders, capped at 500; with 12
                    // rows, nodeHeight 20 and border 1 it would be 12 × 20 + 2 = 242.
                    int maxHeight = Math.Min(500, (wireTypeData.Count) * drpInclude.nodeHeight + (2 * drpInclude.BorderThickness));

                    // Placed in screen coordinates directly below the panel, 160 pixels wide.
                    drpInclude.ShowDropdown(globalPoint.X, globalPoint.Y + drpIncludePnl.Height, 160, maxHeight, wireTypeData);
                }
            }
            else
            {
                drpInclude.Hide();
            }
        }

        /// <summary>
        /// The check uses IncludedWireTypes, which the check handler keeps current; with none
        /// selected, Done is disabled and the label turns red until at least one is chosen again.
        /// </summary>
        private void drpInclude_DropdownClosed( List<Tuple<string, bool, object>> values)
        {
            drpIncludeLbl.BorderType = eBorderType.None;
            drpIncludeLbl.BackColor = Project.Instance.settings.ComboNormalBackColor;

            if (IncludedWireTypes.Count <= 0)
            {
                btnDone.Enabled = false;
                btnDone.Tooltip = "You must include at least one wire type.";
                drpIncludeLbl.Text = "Must include at least one.";
                drpIncludeLbl.ForeColor = Color.Red;
            }
            else
            {
                btnDone.Enabled = true;
                btnDone.Tooltip = null;
                drpIncludeLbl.Text = String.Format("Included Wire Types ({0})", IncludedWireTypes.Count);
                drpIncludeLbl.ForeColor = Project.Instance.settings.FontColor;
            }
            // Disposed and cleared so the next click builds a fresh dropdown from the updated
            // wireTypeData.
            drpInclude.Dispose();
            drpInclude = null;
        }

        /// <summary>
        /// tag is the boxed ConnectionWire from a row's Item3. The row match uses == on object, a
        /// reference comparison, so it finds the row only when tag is that same object. Tuples are
        /// immutable, so the row is replaced at its index to keep the order.
        /// </summary>
        private void drpInclude_DropdownLabelCheckChanged(object tag, string text, bool newValue)
        {
            if (newValue)
            {
                IncludedWireTypes.Add((ConnectionWire)tag);
            }
            else
            {
                IncludedWireTypes.Remove((ConnectionWire)tag);
            }
            for (int i = 0; i < wireTypeData.Count; i++)
            {
                if (wireTypeData[i].Item3 == tag)
                {
                    Tuple<string, bool, object> values = wireTypeData[i];
                    wireTypeData.RemoveAt(i);
                    wireTypeData.Insert(i, new Tuple<string, bool, object>(values.Item1, newValue, values.Item3));
                    return;
                }
            }

        }

        /// <summary>
        /// Copies each control's state into the result fields that the caller reads.
        /// </summary>
        private void SetClosingValues()
        {
            //Toggles
            AutoGenerate = chkAutoGen.Checked;
            BlackWhite = chkBlackWhite.Checked;
            GroupLums = chkGroupLums.Checked;
            ShowIDs = chkShowIDs.Checked;
            ShowPortNums = chkShowPortNums.Checked;
            IncludeRoomlessRisers = chkIncludeRoomlessRisers.Checked;
            IncludeSSIRisers = chkIncludeSSI.Checked;
            IncludeUnconnectedSSI = chkUnconnectedSSI.Checked;


            //Page dimensions
            PageSize = (string)drpPageSize.SelectedItem;;
            // TryParse writes 0 when a box cannot be parsed, so an empty box yields 0 here; a
            // typed value below 4 that never lost focus is kept as typed.
            Int32.TryParse(this.txtMaxCols.Text, out MaxCols);
            Int32.TryParse(this.txtMaxRows.Text, out MaxRows);
            Int32.TryParse(this.txtMaxNetRows.Text, out MaxNetRows);
        }

        /// <summary>
        /// Drag state shared by the three mouse handlers on the form and the Max labels.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;

        //Move window
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // The form moves by the cursor's offset from where the press began; with a press
                // at (10,5) and the cursor now at (14,8), it shifts by (4,3). lastLocation stays
                // fixed because e is relative to the control that moves with the form.
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                // Repaints at once so the form follows the cursor without lag.
                this.Update();
            }
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        private void txtMax_KeyPress(object sender, KeyPressEventArgs e)
        {
            DevComponents.DotNetBar.Controls.TextBoxX input = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            // Only the first character of each culture string is used; when StringHelper reports
            // the key should be suppressed, Handled drops it.
            char decimalSep = Project.Instance.CultureNumberDecimalSeprator[0];
            char negativeSign = Project.Instance.CultureNegativeSign[0];
            if (StringHelper.SuppressTextboxKeyPressCheck(input.Text ?? "", e.KeyChar, input.SelectionStart, input.SelectionLength, decimalSep, negativeSign))
            {
                e.Handled = true;
                return;
            }
        }

        private void txtMax_LostFocus(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.Controls.TextBoxX input = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            // Empty or non-numeric text parses to 0 and so becomes "4"; with MaxLength 2 a typed
            // value can be at most 99.
            int value = 0;
            Int32.TryParse(input.Text, out value);
            if (value < 4)
            {
                input.Text = "4";
            }
        }

        private void chkIncludeSSI_CheckedChanged(object sender, EventArgs e)
        {
            // When SSI risers are excluded the unconnected-SSI box is disabled, but its Checked
            // value remains and is still copied on Done.
            chkUnconnectedSSI.Enabled = chkIncludeSSI.Checked;
        }
    }
}
