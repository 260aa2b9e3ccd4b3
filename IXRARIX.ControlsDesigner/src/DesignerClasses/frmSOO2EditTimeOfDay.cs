/*
 * Edits one time-of-day value in a small borderless dialog: an hour, minute and AM/PM, or one of
 * two checkboxes for "not set" and dawn/dusk. The caller must call InitializeBeforeShow with a
 * data manager and an entry before showing the form; it fills the fields from the entry and only
 * then hooks the checkbox handlers. Key-press handlers on the hour and minute boxes drop
 * non-numeric keys, keep values in range and move focus from hours to minutes to AM/PM to OK,
 * while LostFocus handlers normalize what is left. OK joins the fields into "hh:mm AM" text,
 * parses it with TimeOfDayEntry.FromString and stores the result in the public timeEntry field;
 * the dawnDusk property tells the caller the dawn/dusk box was chosen. Mouse handlers on the
 * panels and labels let the user drag the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmSOO2EditTimeOfDay : MetroForm
    {
        /// <summary>
        /// Set by InitializeBeforeShow; it is only tested for null, and null makes OK act as
        /// Cancel.
        /// </summary>
        private SOO2DataManager dataManager;
        /// <summary>
        /// Drag state shared by the three mouse handlers: true between MouseDown and MouseUp on a
        /// draggable control.
        /// </summary>
        private bool mouseDown;
        /// <summary>
        /// Press point in the client coordinates of the control that raised MouseDown.
        /// </summary>
        private Point lastLocation;

        public frmSOO2EditTimeOfDay()
        {
            InitializeComponent();
            comboAM_PM.Items.AddRange(new object[] { "AM", "PM" });
            comboAM_PM.Text = "AM";
            // Theming runs after InitializeComponent so it overrides the designer colors, and the
            // container backgrounds are then made transparent so the themed form color shows
            // through.
            IXRARIX.Project.Project.Instance.settings.ThemeAllControls(this);
            this.BackColor = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
            this.FormBorderStyle = FormBorderStyle.None;
            panelEx1.Style.BorderWidth = 1;
            panelEx1.Style.BorderColor.Color = IXRARIX.Project.Project.Instance.settings.AccentColor;
            tblLayoutPanelMain.BackColor = Color.Transparent;
            flowBottomBtns.BackColor = Color.Transparent;
            panelTimeEntry.BackColor = Color.Transparent;

            // Only containers and labels start a drag; text boxes, the combo, checkboxes and
            // buttons keep their normal mouse behavior.
            tblLayoutPanelMain.MouseDown += Form1_MouseDown;
            tblLayoutPanelMain.MouseUp += Form1_MouseUp;
            tblLayoutPanelMain.MouseMove += Form1_MouseMove;
            flowBottomBtns.MouseDown += Form1_MouseDown;
            flowBottomBtns.MouseUp += Form1_MouseUp;
            flowBottomBtns.MouseMove += Form1_MouseMove;
            panelTimeEntry.MouseDown += Form1_MouseDown;
            panelTimeEntry.MouseUp += Form1_MouseUp;
            panelTimeEntry.MouseMove += Form1_MouseMove;
            lblTitle.MouseDown += Form1_MouseDown;
            lblTitle.MouseUp += Form1_MouseUp;
            lblTitle.MouseMove += Form1_MouseMove;
            lblColon.MouseDown += Form1_MouseDown;
            lblColon.MouseUp += Form1_MouseUp;
            lblColon.MouseMove += Form1_MouseMove;

            txtHours.Click += txtHours_Click;
            txtHours.LostFocus += txtHours_LostFocus;
            txtHours.KeyPress += txtHours_KeyPress;
            txtMinutes.Click += txtMinutes_Click;
            txtMinutes.LostFocus += txtMinutes_LostFocus;
            txtMinutes.KeyPress += txtMinutes_KeyPress;
            comboAM_PM.LostFocus += comboAM_PM_LostFocus;
            comboAM_PM.KeyPress += comboAM_PM_KeyPress;
            // Shown, not the constructor, sets initial focus, because focus can only move once the
            // form is visible.
            this.Shown += frmSOO2EditTimeOfDay_Shown;
        }

        /// <summary>Empties and disables the hour, minute and AM/PM fields.</summary>
        private void ClearTimeFields()
        {
            txtHours.Text = "";
            txtHours.Enabled = false;
            txtMinutes.Text = "";
            txtMinutes.Enabled = false;
            comboAM_PM.Text = "";
            comboAM_PM.Enabled = false;
        }

        public void InitializeBeforeShow(SOO2DataManager DataManager, SOO2DataManager.TimeOfDayEntry TimeEntry)
        {
            // With a null manager the method stops here, leaving the designer text "HR" and "MI"
            // and both checkboxes unchecked.
            dataManager = DataManager;
            timeEntry = TimeEntry;
            if (dataManager == null)
            {
                return;
            }
            chkBoxNotSet.Checked = false;
            chkDawnDusk.Checked = false;
            // A blank entry wins over everything else; a text entry counts as dawn/dusk only for
            // "dawn" or "dusk" in any letter case, and any other entry is shown as a clock time.
            if (timeEntry.IsBlank)
            {
                chkBoxNotSet.Checked = true;
                ClearTimeFields();
            }
            else if (timeEntry.IsText && timeEntry.TextVal != null &&
                     (timeEntry.TextVal.ToLower() == "dawn" || timeEntry.TextVal.ToLower() == "dusk"))
            {
                chkDawnDusk.Checked = true;
                ClearTimeFields();
            }
            else
            {
                // Minutes get a leading zero below 10, so 5 shows as "05".
                if (timeEntry.Minutes < 10)
                {
                    txtMinutes.Text = "0" + timeEntry.Minutes.ToString();
                }
                else
                {
                    txtMinutes.Text = timeEntry.Minutes.ToString();
                }
                int hours = timeEntry.Hours;
                // Hours 13 to 23 become 1 to 11 PM, for example 14:05 shows "02", "05", "PM".
                // Hour 12 is noon, shown as 12 PM, and hour 24 is midnight, shown as 12 AM.
                if (timeEntry.Hours >= 12 && timeEntry.Hours < 24)
                {
                    if (hours > 12)
                    {
                        hours -= 12;
                    }
                    comboAM_PM.Text = "PM";
                }
                else
                {
                    if (hours == 24)
                    {
                        hours = 12;
                    }
                    comboAM_PM.Text = "AM";
                }
                if (hours < 10)
                {
                    txtHours.Text = "0" + hours.ToString();
                }
                else
                {
                    txtHours.Text = hours.ToString();
                }
            }
            // The checkbox handlers are attached last so that setting Checked above does not run
            // them and overwrite the fields just filled.
            chkBoxNotSet.CheckValueChanged += chkBoxNotSet_CheckValueChanged;
            chkDawnDusk.CheckValueChanged += chkDawnDusk_CheckValueChanged;
        }

        public void frmSOO2EditTimeOfDay_Shown(object sender, EventArgs e)
        {
            // Focus goes to the hour box only when a clock time is shown; otherwise the time
            // fields are disabled.
            if (!chkBoxNotSet.Checked && !chkDawnDusk.Checked)
            {
                txtHours.Focus();
                txtHours.SelectAll();
            }
        }

        public bool dawnDusk
        {
            get
            {
                return chkDawnDusk != null && chkDawnDusk.Checked;
            }
        }

        /// <summary>
        /// Closes with OK only when a value was accepted; a failed parse leaves the form open with
        /// the fields reset.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (dataManager == null)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
            if (chkBoxNotSet.Checked)
            {
                // Not Set replaces the entry with a fresh blank one.
                timeEntry = new SOO2DataManager.TimeOfDayEntry(true);
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            // Dawn/dusk leaves timeEntry as it was passed in; the caller reads the dawnDusk
            // property to learn the choice.
            if (chkDawnDusk.Checked)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            // For example hours "02", minutes "05" and PM give the text "02:05 PM".
            object parsed = SOO2DataManager.TimeOfDayEntry.FromString(txtHours.Text + ":" + txtMinutes.Text + " " + comboAM_PM.Text);
            if (parsed is SOO2DataManager.TimeOfDayEntry)
            {
                timeEntry = (SOO2DataManager.TimeOfDayEntry)parsed;
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            // When FromString returns anything other than a TimeOfDayEntry, the fields go back to
            // 12:00 AM and the hour is selected for retyping.
            txtHours.Text = "12";
            txtMinutes.Text = "00";
            comboAM_PM.Text = "AM";
            txtHours.Focus();
            txtHours.SelectAll();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void chkBoxNotSet_CheckValueChanged(object sender, EventArgs e)
        {
            if (chkBoxNotSet.Checked)
            {
                // The other box's handler is detached while it is unchecked, because its unchecked
                // branch would re-enable the fields and put 12:00 AM back.
                chkDawnDusk.CheckValueChanged -= chkDawnDusk_CheckValueChanged;
                chkDawnDusk.Checked = false;
                ClearTimeFields();
                btnOK.Focus();
                chkDawnDusk.CheckValueChanged += chkDawnDusk_CheckValueChanged;
                return;
            }
            // Unchecking enables the fields again with 12:00 AM as the starting value.
            txtHours.Text = "12";
            txtHours.Enabled = true;
            txtMinutes.Text = "00";
            txtMinutes.Enabled = true;
            comboAM_PM.Text = "AM";
            comboAM_PM.Enabled = true;
            txtHours.Focus();
            txtHours.SelectAll();
        }

        private void chkDawnDusk_CheckValueChanged(object sender, EventArgs e)
        {
            if (chkDawnDusk.Checked)
            {
                chkBoxNotSet.CheckValueChanged -= chkBoxNotSet_CheckValueChanged;
                chkBoxNotSet.Checked = false;
                ClearTimeFields();
                btnOK.Focus();
                chkBoxNotSet.CheckValueChanged += chkBoxNotSet_CheckValueChanged;
                return;
            }
            txtHours.Text = "12";
            txtHours.Enabled = true;
            txtMinutes.Text = "00";
            txtMinutes.Enabled = true;
            comboAM_PM.Text = "AM";
            comboAM_PM.Enabled = true;
            txtHours.Focus();
            txtHours.SelectAll();
        }

        private void txtHours_Click(object sender, EventArgs e)
        {
            // A click with no selection selects the whole field, so the next digit replaces it; a
            // click inside an existing selection leaves it alone.
            if (txtHours.SelectionLength == 0)
            {
                txtHours.SelectAll();
            }
        }

        private void txtHours_LostFocus(object sender, EventArgs e)
        {
            // TryParse sets 0 when the text is not a number, so empty or non-numeric text, 0 and
            // anything above 12 all become "12".
            int hours = -1;
            int.TryParse(txtHours.Text, out hours);
            if (hours <= 0 || hours > 12)
            {
                txtHours.Text = "12";
            }
        }

        private void MoveFocusToMinutes()
        {
            // LostFocus is detached during this move, so the hour check does not run when focus
            // leaves the hour box from inside key handling.
            txtHours.LostFocus -= txtHours_LostFocus;
            txtMinutes.Focus();
            txtMinutes.SelectAll();
            txtHours.LostFocus += txtHours_LostFocus;
        }

        private void txtHours_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control keys such as Backspace pass through to the text box unchanged.
            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            if (!char.IsNumber(e.KeyChar))
            {
                e.Handled = true;
                return;
            }
            // With two unselected digits already present, the digit is discarded and focus jumps
            // to minutes.
            if (txtHours.Text.Length - txtHours.SelectionLength >= 2)
            {
                e.Handled = true;
                MoveFocusToMinutes();
                return;
            }
            // With both characters selected, the typed digit replaces them; 2 to 9 cannot start a
            // two-digit hour, so focus moves on, while 0 or 1 waits for a second digit.
            if (txtHours.SelectionLength >= 2)
            {
                e.Handled = true;
                txtHours.Text = e.KeyChar.ToString();
                txtHours.SelectionStart = 1;
                if (e.KeyChar >= '2')
                {
                    MoveFocusToMinutes();
                }
                return;
            }

            string kept = "";
            bool insertAtStart = false;
            e.Handled = true;
            // With no selection the whole text is kept, and the key goes before it when the caret
            // is at the start and after it otherwise.
            if (txtHours.SelectionLength == 0)
            {
                kept = txtHours.Text;
                insertAtStart = txtHours.SelectionStart == 0;
            }
            else if (txtHours.SelectionStart > 0)
            {
                kept = txtHours.Text[1].ToString();
            }
            else
            {
                insertAtStart = true;
                if (txtHours.Text.Length >= 2)
                {
                    kept = txtHours.Text[0].ToString();
                }
            }

            string newText = insertAtStart ? e.KeyChar.ToString() + kept : kept + e.KeyChar.ToString();
            // The built text is always digits; the key is swallowed without change when the result
            // is outside 1 to 12, for example "1" followed by "5" gives 15 and is dropped, while
            // "1" followed by "2" gives 12 and is kept.
            int value = 13;
            int.TryParse(newText, out value);
            if (value > 12 || value <= 0)
            {
                return;
            }
            txtHours.Text = newText;
            txtHours.SelectionStart++;
            // A two-character value below 10, such as "05", is stored without its leading zero as
            // "5".
            if (value <= 9 && newText.Length >= 2)
            {
                txtHours.Text = value.ToString();
                txtHours.SelectionStart = 1;
            }
            // Any hour of 2 or more is complete, so focus moves on; 1 waits, since 10, 11 or 12
            // may follow.
            if (value >= 2)
            {
                MoveFocusToMinutes();
            }
        }

        private void txtMinutes_Click(object sender, EventArgs e)
        {
            if (txtMinutes.SelectionLength == 0)
            {
                txtMinutes.SelectAll();
            }
        }

        private void txtMinutes_LostFocus(object sender, EventArgs e)
        {
            int minutes = -1;
            int.TryParse(txtMinutes.Text, out minutes);
            // Non-numeric text, 0 and values above 59 become "00", and 1 to 9 are padded, so "7"
            // becomes "07".
            if (minutes <= 0 || minutes > 59)
            {
                txtMinutes.Text = "00";
                return;
            }
            if (minutes < 10)
            {
                txtMinutes.Text = "0" + minutes.ToString();
            }
        }

        private void MoveFocusToAmPm()
        {
            // Detaching LostFocus here keeps the minute check from running while focus moves to
            // the AM/PM box from inside key handling.
            txtMinutes.LostFocus -= txtMinutes_LostFocus;
            comboAM_PM.Focus();
            txtMinutes.LostFocus += txtMinutes_LostFocus;
        }

        private void txtMinutes_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            if (!char.IsNumber(e.KeyChar))
            {
                e.Handled = true;
                return;
            }
            if (txtMinutes.Text.Length - txtMinutes.SelectionLength >= 2)
            {
                e.Handled = true;
                MoveFocusToAmPm();
                return;
            }
            if (txtMinutes.SelectionLength >= 2)
            {
                e.Handled = true;
                txtMinutes.Text = e.KeyChar.ToString();
                txtMinutes.SelectionStart = 1;
                // A first digit of 6 to 9 cannot start a minute value, so it is padded, for
                // example "7" becomes "07", and focus moves on.
                if (e.KeyChar >= '6')
                {
                    txtMinutes.Text = "0" + txtMinutes.Text;
                    MoveFocusToAmPm();
                }
                return;
            }

            string kept = "";
            bool insertAtStart = false;
            e.Handled = true;
            if (txtMinutes.SelectionLength == 0)
            {
                kept = txtMinutes.Text;
                insertAtStart = txtMinutes.SelectionStart == 0;
            }
            else if (txtMinutes.SelectionStart > 0)
            {
                kept = txtMinutes.Text[1].ToString();
            }
            else
            {
                insertAtStart = true;
                if (txtMinutes.Text.Length >= 2)
                {
                    kept = txtMinutes.Text[0].ToString();
                }
            }

            string newText = insertAtStart ? e.KeyChar.ToString() + kept : kept + e.KeyChar.ToString();
            // Results of 60 or more are dropped, so "6" then "3" gives 63 and the key is ignored.
            int value = 60;
            int.TryParse(newText, out value);
            if (value >= 60 || value < 0)
            {
                return;
            }
            txtMinutes.Text = newText;
            txtMinutes.SelectionStart++;
            // A value of 6 or more is complete; if it is one character it is padded, such as "8"
            // to "08", and focus moves to AM/PM.
            if (value >= 6)
            {
                if (txtMinutes.Text.Length <= 1)
                {
                    txtMinutes.Text = "0" + value.ToString();
                }
                MoveFocusToAmPm();
                return;
            }
            // A two-digit value below 6, such as "05", also completes the field; a single 0 to 5
            // waits for a second digit.
            if (newText.Length >= 2)
            {
                MoveFocusToAmPm();
            }
        }

        private void comboAM_PM_LostFocus(object sender, EventArgs e)
        {
            // Free text typed or left in the combo is reduced to AM or PM: anything containing a
            // "p" becomes PM, everything else, empty text included, becomes AM.
            if (comboAM_PM.Text != "AM" && comboAM_PM.Text != "PM")
            {
                if (comboAM_PM.Text.Contains("p") || comboAM_PM.Text.Contains("P"))
                {
                    comboAM_PM.Text = "PM";
                    return;
                }
                comboAM_PM.Text = "AM";
            }
        }

        private void comboAM_PM_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Every key is swallowed; only a or p in either case changes the value, then focus
            // jumps to OK with LostFocus detached so the value just set is not checked again.
            e.Handled = true;
            if (e.KeyChar == 'a' || e.KeyChar == 'A')
            {
                comboAM_PM.Text = "AM";
                comboAM_PM.LostFocus -= comboAM_PM_LostFocus;
                btnOK.Focus();
                comboAM_PM.LostFocus += comboAM_PM_LostFocus;
                return;
            }
            if (e.KeyChar == 'p' || e.KeyChar == 'P')
            {
                comboAM_PM.Text = "PM";
                comboAM_PM.LostFocus -= comboAM_PM_LostFocus;
                btnOK.Focus();
                comboAM_PM.LostFocus += comboAM_PM_LostFocus;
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
                // The form moves by the pointer's offset from the press point; pressing at (10, 5)
                // and moving to (14, 5) shifts the window 4 pixels right.
                this.Location = new Point(this.Location.X - lastLocation.X + e.X, this.Location.Y - lastLocation.Y + e.Y);
                this.Update();
            }
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }
    }
}
