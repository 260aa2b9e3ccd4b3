/*
 * Shows a small dialog that asks how to lay out a new panel schedule (one column, two columns, or
 * grouped with a maximum group count and rows per group) and remembers the last answers in static
 * fields, so the next instance opens with them. The constructor copies those static values into
 * the controls and hooks Shown. Shown applies the theme and only then switches on the button, key
 * and radio handlers through EnableEvents. OK and Cancel both call SaveValues, which reads the
 * controls back into the public fields and the statics before closing. Mouse handlers on the form
 * and its passive containers let the user drag the window by its background.
 */
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmCreatePanel : DevComponents.DotNetBar.Metro.MetroForm
    {
        public enum PanelTypes { SingleCol, DoubleCol, Group }
        /// <summary>
        /// The caller reads these public fields after the dialog closes. They hold the loaded
        /// defaults until SaveValues overwrites them.
        /// </summary>
        public PanelTypes PanelType = PanelTypes.SingleCol;
        public int MaxGroups = 9;
        public int MaxRowsPerGroup = 4;

        /// <summary>
        /// Drag state. lastLocation is the cursor position, in the pressed control's client
        /// coordinates, at the moment the button went down.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;

        /// <summary>
        /// These statics are shared by every instance, so choices carry over from one dialog to the
        /// next within the process.
        /// </summary>
        public static PanelTypes PreviousPanelType = PanelTypes.SingleCol;
        public static int PreviousMaxGroups = 9;
        public static int PreviousMaxRowsPerGroup = 4;

        /// <summary>
        /// Tracks whether the handlers are attached, so they are never subscribed twice.
        /// </summary>
        private bool _EnableEvents = false;

        public frmCreatePanel()
        {
            InitializeComponent();

            // Hooks dragging on the form and its nested containers and labels before any values
            // are loaded.
            AddFormDragEventsWalk(this);

            // Ready for Window Shown
            PanelType = PreviousPanelType;
            MaxGroups = PreviousMaxGroups;
            MaxRowsPerGroup = PreviousMaxRowsPerGroup;
            txtMaxGroups.Text = PreviousMaxGroups.ToString();
            txtMaxRowsPerGroup.Text = PreviousMaxRowsPerGroup.ToString();
            if (PreviousPanelType == PanelTypes.SingleCol)
            {
                rd1Col.Checked = true;
            }
            else if (PreviousPanelType == PanelTypes.DoubleCol)
            {
                rd2Col.Checked = true;
            }
            else
            {
                rdGroup.Checked = true;
            }

            // The two limit rows only apply to the Group type, so they are disabled otherwise.
            pnlMaxRowsPerGroup.Enabled = rdGroup.Checked;
            pnlMaxGroups.Enabled = rdGroup.Checked;

            // Handlers
            this.Shown += frmCreatePanel_Shown;
        }

        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Handlers are attached or detached only when the state actually changes. Setting
                // true twice therefore leaves exactly one subscription per event.
                if (value && _EnableEvents == false)
                {
                    _EnableEvents = true;

                    this.btnOK.Click += btnOK_Click;
                    this.btnCancel.Click += btnCancel_Click;
                    txtMaxGroups.KeyPress += txtMax_KeyPress;
                    txtMaxRowsPerGroup.KeyPress += txtMax_KeyPress;
                    rdGroup.CheckedChanged += rdGroup_CheckedChanged;
                }
                else if (!value && _EnableEvents == true)
                {
                    _EnableEvents = false;

                    this.btnOK.Click -= btnOK_Click;
                    this.btnCancel.Click -= btnCancel_Click;
                    txtMaxGroups.KeyPress -= txtMax_KeyPress;
                    txtMaxRowsPerGroup.KeyPress -= txtMax_KeyPress;
                    rdGroup.CheckedChanged -= rdGroup_CheckedChanged;
                }
            }
        }

        #region Sub Routines

        private void frmCreatePanel_Shown(object sender, EventArgs e)
        {
            // Theming runs before the handlers exist, so control changes made while theming
            // trigger none of them.
            ApplyDesignerSettings(Project.Project.Instance.settings);
            this.EnableEvents = true;
        }

        private void rdGroup_CheckedChanged(object sender, EventArgs e)
        {
            pnlMaxRowsPerGroup.Enabled = rdGroup.Checked;
            pnlMaxGroups.Enabled = rdGroup.Checked;
        }

        private void txtMax_KeyPress(object sender, KeyPressEventArgs e)
        {
            DevComponents.DotNetBar.Controls.TextBoxX box = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            if (box != null)
            {
                char sep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
                char neg = Project.Project.Instance.CultureNegativeSign[0];

                // When the helper returns true, setting Handled drops the keystroke, so the
                // character never reaches the box.
                if (StringHelper.SuppressTextboxKeyPressCheck(box.Text ?? "", e.KeyChar, box.SelectionStart, box.SelectionLength, sep, neg, false, false))
                {
                    e.Handled = true;
                }
            }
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
                // Moves the form by the cursor's offset from where it was pressed. Example: form
                // at (100,100), press at (10,5), move to (15,8) gives (105,103).
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                // Repaints at once so the window follows the cursor without lag.
                this.Update();
            }
        }

        #region Form Button Events

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            SaveValues();
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            // Cancel also saves, so the values on screen are remembered even when the dialog is
            // dismissed.
            SaveValues();
            this.Close();
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        #endregion

        private void SaveValues()
        {
            if (rd1Col.Checked)
            {
                this.PanelType = PanelTypes.SingleCol;
            }
            else if (rd2Col.Checked)
            {
                this.PanelType = PanelTypes.DoubleCol;
            }
            else
            {
                this.PanelType = PanelTypes.Group;
            }

            // Text that is not a number, including one too large for int, resets the value to the
            // default of 4. A number of zero or less keeps the value loaded in the constructor, so
            // "0" leaves the previous setting in place.
            int value;
            if (int.TryParse(txtMaxRowsPerGroup.Text, out value))
            {
                if (value > 0)
                {
                    this.MaxRowsPerGroup = value;
                }
            }
            else
            {
                this.MaxRowsPerGroup = 4;
            }

            // Same rule as above, with a default of 9.
            if (int.TryParse(txtMaxGroups.Text, out value))
            {
                if (value > 0)
                {
                    this.MaxGroups = value;
                }
            }
            else
            {
                this.MaxGroups = 9;
            }

            PreviousPanelType = this.PanelType;
            PreviousMaxGroups = this.MaxGroups;
            PreviousMaxRowsPerGroup = this.MaxRowsPerGroup;
        }

        public void ApplyDesignerSettings(ApplicationSettings settings)
        {
            // Both panels are enabled while the theme is applied, then set back to the group-only
            // state at the end of the method.
            pnlMaxRowsPerGroup.Enabled = true;
            pnlMaxGroups.Enabled = true;

            settings.ThemeAllControls(this);

            // After theming, the text boxes are given the combo background colour explicitly.
            txtMaxGroups.BackColor = settings.ComboNormalBackColor;
            txtMaxRowsPerGroup.BackColor = settings.ComboNormalBackColor;

            // The containers are made transparent so the themed main panel background shows
            // through them.
            flowMain.BackColor = Color.Transparent;
            pnlMaxGroups.BackColor = Color.Transparent;
            pnlMaxRowsPerGroup.BackColor = Color.Transparent;
            pnlType.BackColor = Color.Transparent;

            pnlMaxRowsPerGroup.Enabled = rdGroup.Checked;
            pnlMaxGroups.Enabled = rdGroup.Checked;
        }

        private void AddFormDragEventsWalk(Control ctrl)
        {
            if (ctrl == null)
                return;

            // Only the form, labels and plain containers get drag handlers. Buttons, radio buttons
            // and text boxes keep their normal mouse behaviour. The recursion below visits every
            // descendant.
            if (ctrl is Form || ctrl is DevComponents.DotNetBar.Metro.MetroForm || ctrl is DevComponents.DotNetBar.LabelX || ctrl is System.Windows.Forms.Label || ctrl is DevComponents.DotNetBar.PanelEx || ctrl is System.Windows.Forms.Panel || ctrl is System.Windows.Forms.TableLayoutPanel || ctrl is System.Windows.Forms.FlowLayoutPanel)
            {
                ctrl.MouseDown += new MouseEventHandler(Form1_MouseDown);
                ctrl.MouseUp += new MouseEventHandler(Form1_MouseUp);
                ctrl.MouseMove += new MouseEventHandler(Form1_MouseMove);
            }

            if (ctrl.Controls != null)
            {
                foreach (Control c in ctrl.Controls)
                    AddFormDragEventsWalk(c);
            }
        }
        #endregion
    }
}
