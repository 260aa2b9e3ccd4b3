/*
 * Runs a dialog that collects a control zone's switch leg text, power type, daylight yes/no and
 * dimming type, and remembers the last power, daylight and dimming choices in static fields shared
 * by every instance. The constructor wires up dragging and groups the radio buttons into three
 * sets. It then restores the remembered choices onto the buttons through LoadPreviousSettings, and
 * only after that attaches the click handlers through EnableEvents. Each click writes a string or
 * bool into the public fields. OK or Cancel copies the text box into SwitchLeg, saves the choices
 * to the statics and closes with the matching DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common.WindowsControls;
using RadioButton = IXRARIX.Common.WindowsControls.RadioButton;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    /// <summary>
    /// Form for adding a control zone
    /// </summary>
    public partial class frmControlZone : MetroForm
    {
        /// <summary>
        /// The click handlers write these fields. SwitchLeg is read in the Shown handler to prefill
        /// the text box, and is overwritten from it on close.
        /// </summary>
        public string SwitchLeg;
        public string Power;
        public bool Daylight;
        public string Dimming;
        /// <summary>
        /// These are static, so every instance of the form shares them. They seed a new form's
        /// choices in LoadPreviousSettings and are overwritten on both OK and Cancel. Before any
        /// form has closed, a new form starts at Normal power, no daylight and dimming "No", which
        /// maps to the None button.
        /// </summary>
        public static string previousPower = "Normal";
        public static bool previousDaylight = false;
        public static string previousDimming = "No";
        /// <summary>
        /// Backing flag for EnableEvents. It starts false, so the first assignment of true in the
        /// constructor attaches the click handlers.
        /// </summary>
        private bool _EnableEvents;
        /// <summary>
        /// Drag state. mouseDown is true between a press and a release, and lastLocation is the
        /// press point in the pressed control's own client coordinates.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;
        private Image pressed;
        private Image open;
        #region Constructor

        /// <summary>
        /// Constructor for Form
        /// </summary>
        public frmControlZone()
        {
            InitializeComponent();

            //can't set location in the designer it overrides this stuff.
            StartPosition = FormStartPosition.Manual;

            // The same three handlers go on the form, the panel and all four labels, so the dialog
            // can be dragged by pressing on any of them. The radio buttons, OK, Cancel and the
            // text box are not wired, so pressing them does not move the form.
            this.MouseDown += Form1_MouseDown;
            this.MouseUp += Form1_MouseUp;
            this.MouseMove += Form1_MouseMove;
            pnlMain.MouseDown += Form1_MouseDown;
            pnlMain.MouseUp += Form1_MouseUp;
            pnlMain.MouseMove += Form1_MouseMove;
            lblSwitchLeg.MouseDown += Form1_MouseDown;
            lblSwitchLeg.MouseUp += Form1_MouseUp;
            lblSwitchLeg.MouseMove += Form1_MouseMove;
            lblPower.MouseDown += Form1_MouseDown;
            lblPower.MouseUp += Form1_MouseUp;
            lblPower.MouseMove += Form1_MouseMove;
            lblDaylight.MouseDown += Form1_MouseDown;
            lblDaylight.MouseUp += Form1_MouseUp;
            lblDaylight.MouseMove += Form1_MouseMove;
            lblDimming.MouseDown += Form1_MouseDown;
            lblDimming.MouseUp += Form1_MouseUp;
            lblDimming.MouseMove += Form1_MouseMove;
            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;
            this.Shown += frmControlZone_Shown;
            // Both images must exist before LoadPreviousSettings runs below, because it hands them
            // to each radio button.
            open = RibbonXMLReader.IconHelper("open", 16);
            pressed = RibbonXMLReader.IconHelper("pressed", 16);

            // Each button's Group lists the other members of its own set and never itself: three
            // power buttons, two daylight buttons and six dimming buttons. A button added to a set
            // must also be added to the Group of every other member.
            btnEmergency.Group = new List<RadioButton> { btnCritical, btnNormal };
            btnCritical.Group = new List<RadioButton> { btnEmergency, btnNormal };
            btnNormal.Group = new List<RadioButton> { btnCritical, btnEmergency };

            btnYes.Group = new List<RadioButton> { btnNo };
            btnNo.Group = new List<RadioButton> { btnYes };

            btnMLV.Group = new List<RadioButton> { btnNoDim, btn010V, btn2W, btn3W, btnELV120 };
            btnNoDim.Group = new List<RadioButton> { btnMLV, btn010V, btn2W, btn3W, btnELV120 };
            btn010V.Group = new List<RadioButton> { btnNoDim, btnMLV, btn2W, btn3W, btnELV120 };
            btn2W.Group = new List<RadioButton> { btnNoDim, btn010V, btnMLV, btn3W, btnELV120 };
            btn3W.Group = new List<RadioButton> { btnNoDim, btn010V, btn2W, btnMLV, btnELV120 };
            btnELV120.Group = new List<RadioButton> { btnNoDim, btn010V, btn2W, btn3W, btnMLV };
            // The remembered choices are restored while the radio click handlers are still
            // detached; EnableEvents attaches them only on the next line.
            LoadPreviousSettings();
            EnableEvents = true;
        }

        #endregion
        #region EnableEvents

        /// <summary>
        /// When false, it'll disable events for each radio button.
        /// </summary>

        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Handlers are attached only on a change from false to true and detached only on a
                // change from true to false. Setting the same value again does nothing, so this
                // property never stacks a second subscription of the radio handlers.
                if ((value) && (!(_EnableEvents)))
                {
                    _EnableEvents = true;
                    btnNormal.Click += btnNormal_Click;
                    btnEmergency.Click += btnEmergency_Click;
                    btnCritical.Click += btnCritical_Click;
                    btnYes.Click += btnYes_Click;
                    btnNo.Click += btnNo_Click;
                    btnNoDim.Click += btnNoDim_Click;
                    btn010V.Click += btn010V_Click;
                    btnELV120.Click += btnELV120_Click;
                    btn2W.Click += btn2W_Click;
                    btn3W.Click += btn3W_Click;
                    btnMLV.Click += btnMLV_Click;
                    btnOK.Click += btnOK_Click;
                    btnCancel.Click += btnCancel_Click;
                }
                else
                {
                    if ((!(value)) && (_EnableEvents))
                    {
                        _EnableEvents = false;

                        btnNormal.Click -= btnNormal_Click;
                        btnEmergency.Click -= btnEmergency_Click;
                        btnCritical.Click -= btnCritical_Click;
                        btnYes.Click -= btnYes_Click;
                        btnNo.Click -= btnNo_Click;
                        btnNoDim.Click -= btnNoDim_Click;
                        btn010V.Click -= btn010V_Click;
                        btnELV120.Click -= btnELV120_Click;
                        btn2W.Click -= btn2W_Click;
                        btn3W.Click -= btn3W_Click;
                        btnMLV.Click -= btnMLV_Click;
                        btnOK.Click -= btnOK_Click;
                        btnCancel.Click -= btnCancel_Click;
                    }
                }
            }
        }

        #endregion
        #region Methods

        #region Private

        /// <summary>
        /// Prefills the text box from SwitchLeg as it stands when the form first shows, with null
        /// becoming empty. Selecting all of it means typing replaces the old value.
        /// </summary>
        private void frmControlZone_Shown(object sender, EventArgs e)
        {
            txtSwitchLeg.Text = SwitchLeg ?? "";
            txtSwitchLeg.Focus();
            txtSwitchLeg.SelectAll();
        }

        /// <summary>
        /// Records the press point relative to the control that was pressed.
        /// </summary>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        /// <summary>
        /// Moves the form by how far the pointer has moved since the press. With lastLocation (10,
        /// 5) and the pointer now at (15, 7), the form shifts 5 right and 2 down. The pressed
        /// control moves with the form, so the pointer returns to lastLocation relative to it, and
        /// each move measures from the same point. Update repaints at once so the form follows the
        /// pointer.
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                Location = new Point(Location.X - lastLocation.X + e.X, Location.Y - lastLocation.Y + e.Y);
                Update();
            }
        }

        /// <summary>
        /// Each dimming and daylight handler saves EnableEvents, switches it off, writes its field
        /// and restores the saved value. The None button stores "No", not its caption, and
        /// LoadPreviousSettings matches on "No".
        /// </summary>
        private void btnMLV_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Dimming = "MLV"; EnableEvents = enableEvents; }
        private void btn3W_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Dimming = "3W"; EnableEvents = enableEvents; }
        private void btn2W_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Dimming = "2W"; EnableEvents = enableEvents; }
        private void btnELV120_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Dimming = "ELV 120"; EnableEvents = enableEvents; }
        private void btn010V_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Dimming = "0-10V"; EnableEvents = enableEvents; }
        private void btnNoDim_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Dimming = "No"; EnableEvents = enableEvents; }

        private void btnNo_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Daylight = false; EnableEvents = enableEvents; }
        private void btnYes_Click(object sender, EventArgs e) { bool enableEvents = EnableEvents; EnableEvents = false; Daylight = true; EnableEvents = enableEvents; }

        /// <summary>
        /// Turns the other two power buttons off and this one on while no radio handler is
        /// attached. The saved EnableEvents value is restored rather than forced to true, so a
        /// caller that had events off keeps them off.
        /// </summary>
        private void btnCritical_Click(object sender, EventArgs e)
        {
            bool enableEvents = EnableEvents;
            EnableEvents = false;
            btnNormal.Checked = false;
            btnEmergency.Checked = false;
            btnCritical.Checked = true;
            Power = "Critical";
            EnableEvents = enableEvents;
        }

        private void btnEmergency_Click(object sender, EventArgs e)
        {
            bool enableEvents = EnableEvents;
            EnableEvents = false;
            btnNormal.Checked = false;
            btnEmergency.Checked = true;
            btnCritical.Checked = false;
            Power = "Emergency";
            EnableEvents = enableEvents;
        }

        private void btnNormal_Click(object sender, EventArgs e)
        {
            bool enableEvents = EnableEvents;
            EnableEvents = false;
            btnNormal.Checked = true;
            btnEmergency.Checked = false;
            btnCritical.Checked = false;
            Power = "Normal";
            EnableEvents = enableEvents;
        }

        /// <summary>
        /// OK and Cancel both save the choices through CleanupBeforeClose before setting
        /// DialogResult. A cancelled dialog therefore still updates the remembered statics, and
        /// only DialogResult tells the two apart.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            CleanupBeforeClose();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            CleanupBeforeClose();
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Ends the drag, so MouseMove does nothing until the next press.
        /// </summary>
        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        /// <summary>
        /// Copies the shared statics into the instance fields and presses the button whose value
        /// matches. A power or dimming string with no matching case leaves every button in that set
        /// unpressed, while the field keeps the unmatched string. Daylight drives only
        /// btnYes.Pressed.
        /// </summary>
        private void LoadPreviousSettings()
        {
            Power = previousPower;
            Daylight = previousDaylight;
            Dimming = previousDimming;

            switch (Power)
            {
                case "Normal":
                    btnNormal.Pressed = true;
                    break;
                case "Critical":
                    btnCritical.Pressed = true;
                    break;
                case "Emergency":
                    btnEmergency.Pressed = true;
                    break;
            }

            btnYes.Pressed = Daylight;

            switch (Dimming)
            {
                case "No":
                    btnNoDim.Pressed = true;
                    break;
                case "0-10V":
                    btn010V.Pressed = true;
                    break;
                case "ELV 120":
                    btnELV120.Pressed = true;
                    break;
                case "2W":
                    btn2W.Pressed = true;
                    break;
                case "3W":
                    btn3W.Pressed = true;
                    break;
                case "MLV":
                    btnMLV.Pressed = true;
                    break;
            }

            // All eleven radio buttons get the same two images.
            btnNormal.RadioOpen = open;
            btnCritical.RadioOpen = open;
            btnEmergency.RadioOpen = open;
            btnYes.RadioOpen = open;
            btnNo.RadioOpen = open;
            btnNoDim.RadioOpen = open;
            btn010V.RadioOpen = open;
            btnELV120.RadioOpen = open;
            btn2W.RadioOpen = open;
            btn3W.RadioOpen = open;
            btnMLV.RadioOpen = open;
            btnNormal.RadioFilled = pressed;
            btnCritical.RadioFilled = pressed;
            btnEmergency.RadioFilled = pressed;
            btnYes.RadioFilled = pressed;
            btnNo.RadioFilled = pressed;
            btnNoDim.RadioFilled = pressed;
            btn010V.RadioFilled = pressed;
            btnELV120.RadioFilled = pressed;
            btn2W.RadioFilled = pressed;
            btn3W.RadioFilled = pressed;
            btnMLV.RadioFilled = pressed;
        }

        /// <summary>
        /// Detaches the click handlers first, so no radio handler can change Power, Daylight or
        /// Dimming while they are copied to the statics. A null text becomes an empty SwitchLeg.
        /// </summary>
        private void CleanupBeforeClose()
        {
            EnableEvents = false;
            SwitchLeg = txtSwitchLeg.Text ?? "";
            previousPower = Power;
            previousDaylight = Daylight;
            previousDimming = Dimming;
        }

        /// <summary>
        /// Hides and disables ELV 120, 2W, 3W and MLV, leaving None and 0-10V. The fallback reads
        /// the Pressed state that LoadPreviousSettings set in the constructor, and it changes
        /// Dimming only when neither remaining button is pressed.
        /// </summary>
        public void DisableNonstandardDimming()
        {
            this.btnELV120.Enabled = false;
            this.btnELV120.Visible = false;
            this.btnELV120.Tooltip = "Not available for current product family.";
            this.btn2W.Enabled = false;
            this.btn2W.Visible = false;
            this.btn2W.Tooltip = "Not available for current product family.";
            this.btn3W.Enabled = false;
            this.btn3W.Visible = false;
            this.btn3W.Tooltip = "Not available for current product family.";
            this.btnMLV.Enabled = false;
            this.btnMLV.Visible = false;
            this.btnMLV.Tooltip = "Not available for current product family.";
            // If the remembered dimming was one of the four types just hidden, the dialog falls
            // back to "None" so that no hidden option stays selected. The Dimming field is set to
            // "No" as well, so it matches the button shown as selected.
            if (!this.btnNoDim.Pressed && !this.btn010V.Pressed)
            {
                this.btnNoDim.Pressed = true;
                Dimming = "No";
            }
        }
        #endregion
        #endregion
    }
}
