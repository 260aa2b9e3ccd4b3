/*
 * Shows a dialog that collects a panel-schedule group's type, name, row count, max watts and max
 * circuits, and remembers the last entries in static fields so the next instance starts from them.
 * The constructor fills the type combo with "Custom" followed by the keys of
 * AutoGenPanelSchedules.lmpModules in CompoundStringCompare order, restores the previous values,
 * and clamps rows to the schedule's MaxRowsPerGroup. Input handlers are attached through
 * EnableEvents only once the form is shown. Choosing a module type copies that module's values and
 * locks the fields, while choosing Custom resets them. Both OK and Cancel run SaveValues, which
 * parses and clamps the text into the public result fields and the static Previous* fields.
 */
using System.Linq;
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using IXRARIX.BaseDesigner.Information;
using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.Common;
using IXRARIX.Project;


namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmEditPanelGroup : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Static, so every instance shares these values and they outlive the dialog; they seed the
        /// next dialog's fields, starting at 4 rows and type "Custom".
        /// </summary>
        public static string PreviousName = "";
        public static int PreviousRows = 4;
        public static double PreviousMaxWatts = 0;
        public static string PreviousType = "Custom";
        public static int PreviousMaxCircuits = 0;

        /// <summary>
        /// Results for the caller to read after the dialog closes; only SaveValues writes them,
        /// apart from the constructor's initial Rows.
        /// </summary>
        public string GroupType;
        public string GroupName;
        public int Rows;
        /// <summary>
        /// Copy of schedule.MaxRowsPerGroup, used as the upper bound by txtRows_LostFocus and
        /// SaveValues.
        /// </summary>
        public int MaxRows;
        public double MaxWatts;
        public int MaxCircuits;

        /// <summary>
        /// Drag state: mouseDown is true between press and release on a drag handle, and
        /// lastLocation is the press point in the pressed control's coordinates.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;
        public frmEditPanelGroup(PanelSchedule schedule)
        {
            InitializeComponent();

            #region Load Lamp Numbers

            // "Custom" is always item 0; any name that is not a module key is treated as custom by
            // the handlers below.
            cmboType.Items.Add("Custom");
            foreach (string ModuleType in AutoGenPanelSchedules.lmpModules.Keys.OrderBy(x=>x, new CompoundStringCompare()).ToList())
            {
                cmboType.Items.Add(ModuleType);
            }
            #endregion

            AddFormDragEventsWalk(this);

            // If the last type is no longer in the list, "Custom" is selected and PreviousType
            // falls back to "Custom".
            bool found = false;
            foreach(object itm in cmboType.Items)
            {
                if((itm as string) == PreviousType)
                {
                    cmboType.SelectedItem = itm;
                    found=true;
                    break;
                }
            }
            if(!found)
            {
                PreviousType = "Custom";
                cmboType.SelectedItem = "Custom";
            }
            // The upper bound is applied first and the lower bound second, so a MaxRowsPerGroup of
            // 0 or less still yields 1; e.g. PreviousRows 4 with MaxRowsPerGroup 2 gives 2.
            if(PreviousRows>schedule.MaxRowsPerGroup)
            {
                PreviousRows = schedule.MaxRowsPerGroup;
            }
            if(PreviousRows<1)
            {
                PreviousRows = 1;
            }


            Rows = PreviousRows;
            txtRows.Text = Rows.ToString();
            
            txtName.Text = PreviousName;
            txtMaxCircuits.Text = PreviousMaxCircuits.ToString();
            txtMaxWatts.Text = PreviousMaxWatts.ToString();
            MaxRows = schedule.MaxRowsPerGroup;
            llblRows.Text = $"Rows (Max {schedule.MaxRowsPerGroup}):";

            // Handlers are attached in Shown, after SelectedItem was set above, so that first
            // selection does not reach cmboType_SelectedValueChanged and overwrite the restored
            // values.
            this.Shown += frmEditPanelGroup_Shown;
        }

        private bool _EnableEvents = false;
        /// <summary>
        /// Handlers are added or removed only when the state actually changes, so repeated sets to
        /// the same value never subscribe a handler twice.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return this._EnableEvents;
            }
            set
            {
                if (value && !this._EnableEvents)
                {
                    this._EnableEvents = true;

                    this.btnOK.Click += new System.EventHandler(btnOK_Click);
                    this.btnCancel.Click += new System.EventHandler(btnCancel_Click);

                    this.txtRows.KeyPress += txtPositiveInt_KeyPress;
                    this.txtRows.LostFocus += txtRows_LostFocus;

                    this.txtMaxCircuits.KeyPress += txtPositiveInt_KeyPress;
                    this.txtMaxCircuits.LostFocus += txtPositive_LostFocus;

                    this.txtMaxWatts.KeyPress += txtPositiveDouble_KeyPress;
                    this.txtMaxWatts.LostFocus += txtPositive_LostFocus;

                    this.cmboType.SelectedValueChanged += cmboType_SelectedValueChanged;

                }
                else if (!value && this._EnableEvents)
                {
                    this._EnableEvents = false;

                    // Removing with a new delegate instance works because delegates compare equal
                    // when their target and method match.
                    this.btnOK.Click -= new System.EventHandler(btnOK_Click);
                    this.btnCancel.Click -= new System.EventHandler(btnCancel_Click);


                    this.txtRows.KeyPress -= txtPositiveInt_KeyPress;
                    this.txtRows.LostFocus -= txtRows_LostFocus;

                    this.txtMaxCircuits.KeyPress -= txtPositiveInt_KeyPress;
                    this.txtMaxCircuits.LostFocus -= txtPositive_LostFocus;

                    this.txtMaxWatts.KeyPress -= txtPositiveDouble_KeyPress;
                    this.txtMaxWatts.LostFocus -= txtPositive_LostFocus;

                    this.cmboType.SelectedValueChanged -= cmboType_SelectedValueChanged;

                }
            }
        }

        /// <summary>
        /// Panels are re-enabled first so that switching from a module back to Custom unlocks them.
        /// A module key fills the four fields from the module and locks them; any other item resets
        /// them to "", 0, 4 and 0, and the "4" is clamped to MaxRows only later, in
        /// txtRows_LostFocus or SaveValues.
        /// </summary>
        private void cmboType_SelectedValueChanged(object sender, EventArgs e)
        {
            pnlName.Enabled = true;
            pnlRows.Enabled = true;
            pnlMaxWatts.Enabled = true;
            pnlMaxCircuits.Enabled = true;
            SetDimTypesLabel();

            if(AutoGenPanelSchedules.lmpModules.ContainsKey(cmboType.SelectedItem as string))
            {
                var mdl = AutoGenPanelSchedules.lmpModules[cmboType.SelectedItem as string];
                txtName.Text = mdl.Name;
                txtMaxWatts.Text = mdl.MaxWatts.ToString();
                txtRows.Text = mdl.NumChannels.ToString();
                txtMaxCircuits.Text = mdl.MaxCircuits.ToString();
                
                pnlName.Enabled = false;
                pnlRows.Enabled = false;
                pnlMaxWatts.Enabled = false;
                pnlMaxCircuits.Enabled = false;
                
            }
            else
            {
                txtName.Text = "";
                txtMaxWatts.Text = "0";
                txtRows.Text = "4";
                txtMaxCircuits.Text = "0";
            }

        }
        /// <summary>
        /// Resets only text that does not parse as a double to "0"; negative numbers are left here
        /// and clamped to 0 in SaveValues.
        /// </summary>
        private void txtPositive_LostFocus(object sender, EventArgs e)
        {
            var txtBox = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            if(txtBox!=null)
            {
                double val = 0;
                if (!double.TryParse(txtBox.Text, out val))
                {
                    this.EnableEvents = false;
                    txtBox.Text = "0";
                    this.EnableEvents = true;
                }
            }
        }
        /// <summary>
        /// Unparsable text or values below 1 become "1", and values above MaxRows become MaxRows;
        /// e.g. with MaxRows 6, "9" becomes "6" and "0" becomes "1".
        /// </summary>
        private void txtRows_LostFocus(object sender, EventArgs e)
        {
            int val = 0;
            if (!int.TryParse(txtRows.Text, out val))
            {
                this.EnableEvents = false;
                txtRows.Text = "1";
                this.EnableEvents = true;
            }
            else
            {
                if(val>this.MaxRows)
                {
                    this.EnableEvents = false;
                    txtRows.Text = this.MaxRows.ToString();
                    this.EnableEvents = true;
                }
                else if(val<1)
                {
                    this.EnableEvents = false;
                    txtRows.Text = "1";
                    this.EnableEvents = true;
                }
            }


        }


        /// <summary>
        /// Passes the first character of the project's culture decimal separator and negative sign
        /// to StringHelper.SuppressTextboxKeyPressCheck and swallows the key when it returns true.
        /// It differs from txtPositiveDouble_KeyPress only in the last flag.
        /// </summary>
        private void txtPositiveInt_KeyPress(object sender, KeyPressEventArgs e)
        {
            var txtBox = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            if(txtBox!=null)
            {
                char dec = IXRARIX.Project.Project.Instance.CultureNumberDecimalSeprator[0];
                char neg = IXRARIX.Project.Project.Instance.CultureNegativeSign[0];
                if( IXRARIX.Common.StringHelper.SuppressTextboxKeyPressCheck(
                    txtBox.Text ?? "", 
                    e.KeyChar, 
                    txtBox.SelectionStart, 
                    txtBox.SelectionLength,
                    dec,
                    neg, false, false))
                {
                    e.Handled = true;
                }
            }
        }
		private void txtPositiveDouble_KeyPress(object sender, KeyPressEventArgs e)
		{
            var txtBox = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            if(txtBox!=null)
            {
                char dec = IXRARIX.Project.Project.Instance.CultureNumberDecimalSeprator[0];
                char neg = IXRARIX.Project.Project.Instance.CultureNegativeSign[0];
                if( IXRARIX.Common.StringHelper.SuppressTextboxKeyPressCheck(
                    txtBox.Text ?? "", 
                    e.KeyChar, 
                    txtBox.SelectionStart, 
                    txtBox.SelectionLength,
                    dec,
                    neg, false, true))
                {
                    e.Handled = true;
                }
            }
		}

		/// <summary>
		/// Theming, the dimming label and locking run before EnableEvents is set, so none of these
		/// steps reaches the input handlers.
		/// </summary>
		private void frmEditPanelGroup_Shown(object sender, EventArgs e)
        {
            ApplyDesignerSettings(Project.Project.Instance.settings);

            this.SetDimTypesLabel();

            // A restored module type keeps the fields' values that came from the Previous* fields
            // and locks them, leaving focus on the combo; Custom puts focus on the name with its
            // text selected.
            if ((cmboType.SelectedItem as string) != "Custom")
            {
                pnlName.Enabled = false;
                pnlRows.Enabled = false;
                pnlMaxWatts.Enabled = false;
                pnlMaxCircuits.Enabled = false;
                cmboType.Focus();
            }
            else
            {
                txtName.Focus();
                txtName.SelectAll();
            }
            this.EnableEvents = true; 
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // Moves the form by how far the cursor has moved since the press; e.g. pressed at
                // (10,5) and now at (14,8) shifts the form by (4,3), keeping the grabbed point
                // under the cursor.
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);
                this.Update();
            }
        }

        /// <summary>
        /// DialogResult is set before SaveValues and Close. Cancel saves too, so the Previous*
        /// fields keep the last entries either way.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            SaveValues();
            this.Close();
        }
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel; 
            SaveValues();
            this.Close();
        }
        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        /// <summary>
        /// PreviousRows takes the parsed value before clamping, while Rows is clamped; e.g. "12"
        /// with MaxRows 8 stores PreviousRows 12 and Rows 8, and the next constructor clamps 12
        /// again. A failed parse sets the value to 0, which clamps to 1.
        /// </summary>
        private void SaveValues()
        {
            int rows = 1;
            int.TryParse(txtRows.Text, out rows);
            PreviousRows = Rows = rows;
            if (Rows > this.MaxRows)
            {
                Rows = this.MaxRows;
            }
            if(Rows<1)
            {
                Rows = 1;
            }


            GroupName = PreviousName = txtName.Text;
            GroupType = PreviousType = cmboType.SelectedItem as string;
            // Unparsable or negative text gives 0 watts; an empty field likewise stores 0.
            double watts = 0;
            double.TryParse(this.txtMaxWatts.Text, out watts);
            if(watts<0)
            {
                watts = 0;
            }
            MaxWatts = PreviousMaxWatts = watts;

            // int.TryParse fails on text with a decimal part, so such text yields 0 circuits.
            int circuits = 0;
            int.TryParse(this.txtMaxCircuits.Text, out circuits);
            if(circuits<0)
            {
                circuits = 0;
            }
            MaxCircuits = PreviousMaxCircuits = circuits;
        }

        /// <summary>
        /// Joins the selected module's AllowedDimmingTypes with ", ", so two entries X and Y give
        /// "Dimming Types: X, Y". Custom, or a module with a null or empty list, shows "Not
        /// Specified".
        /// </summary>
        private void SetDimTypesLabel()
        {
            string dimLabel = "Not Specified";
            if (AutoGenPanelSchedules.lmpModules.ContainsKey(cmboType.SelectedItem as string))
            {
                var mdl = AutoGenPanelSchedules.lmpModules[cmboType.SelectedItem as string];
                if (mdl.AllowedDimmingTypes != null && mdl.AllowedDimmingTypes.Count > 0)
                {
                    dimLabel = "";
                    foreach(var dt in mdl.AllowedDimmingTypes)
                    {
                        if(dimLabel!="")
                        {
                            dimLabel = dimLabel + ", ";
                        }
                        dimLabel = dimLabel + dt;
                    }
                }
            }
            lblDimTypes.Text = $"Dimming Types: {dimLabel}";
        }

        /// <summary>
        /// ThemeAllControls runs first, then the text boxes get the combo back color and the layout
        /// panels are made transparent so pnlMain's themed background shows through them.
        /// </summary>
        public void ApplyDesignerSettings(ApplicationSettings settings)
        {
            settings.ThemeAllControls(this);
            this.txtName.BackColor = settings.ComboNormalBackColor;
            this.txtRows.BackColor = settings.ComboNormalBackColor;
            this.txtMaxWatts.BackColor = settings.ComboNormalBackColor;
            this.txtMaxCircuits.BackColor = settings.ComboNormalBackColor;

            this.flowMain.BackColor = Color.Transparent;
            this.pnlName.BackColor = Color.Transparent;
            this.pnlRows.BackColor = Color.Transparent;
            this.pnlType.BackColor = Color.Transparent;
            this.pnlMaxWatts.BackColor = Color.Transparent;
            this.pnlMaxCircuits.BackColor = Color.Transparent;
            this.pnlDimTypes.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Walks the control tree recursively and makes forms, labels and panels drag handles,
        /// leaving text boxes, the combo and buttons with their normal mouse behavior. It is called
        /// once from the constructor, so only controls present then are covered and each gets one
        /// subscription.
        /// </summary>
        private void AddFormDragEventsWalk(Control ctrl)
        {
            if (ctrl == null)
                return;

            if (ctrl is Form ||
                ctrl is DevComponents.DotNetBar.Metro.MetroForm ||
                ctrl is DevComponents.DotNetBar.LabelX ||
                ctrl is Label ||
                ctrl is DevComponents.DotNetBar.PanelEx||
                ctrl is Panel||
                ctrl is TableLayoutPanel||
                ctrl is FlowLayoutPanel)
            {
                ctrl.MouseDown += new System.Windows.Forms.MouseEventHandler(Form1_MouseDown);
                ctrl.MouseUp += new System.Windows.Forms.MouseEventHandler(Form1_MouseUp);
                ctrl.MouseMove += new System.Windows.Forms.MouseEventHandler(Form1_MouseMove);
            }
            if (ctrl.Controls != null)
            {
                foreach (Object obj in ctrl.Controls)
                {
                    AddFormDragEventsWalk(obj as Control);

                }
            }
        }

    }

}
