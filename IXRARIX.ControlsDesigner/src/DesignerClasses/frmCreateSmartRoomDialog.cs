/*
 * Collects the name, code, family, dimming and optional min/max room size for a new smart room
 * type in a borderless dialog. The caller fills the three combo boxes through the Setup*Combo
 * methods and sets EnableEvents to true. That step attaches the OK click handler, the drag
 * handlers and the min/max focus handlers. When OK is pressed, btnOK_Click checks every field and
 * compares the size range with the smart room types in Project.Instance.JsonRuleLookup that share
 * the same name, code, family and dimming. Failures show warnings through the designer's UI and
 * turn the offending labels red. Only a clean pass closes the dialog with DialogResult.OK, and the
 * caller then reads the entered values from the public properties.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmCreateSmartRoomDialog : MetroForm
    {
        /// <summary>
        /// Used only to reach designer.UI, which shows the warning bars raised by btnOK_Click.
        /// </summary>
        BaseDesigner.BaseDesigner designer;

        /// <summary>
        /// Backing flag for EnableEvents. The setter compares against it, so handlers are only
        /// attached or detached when the value actually changes.
        /// </summary>
        bool _EnableEvents;

        /// <summary>
        /// Drag state shared by the three mouse handlers. It is true from a press until the
        /// release.
        /// </summary>
        bool mouseDown;
        /// <summary>
        /// The press point, in the client coordinates of whichever control received the MouseDown.
        /// </summary>
        private Point lastLocation;

        /// <summary>
        /// Controls flagged by the most recent OK attempt. Each btnOK_Click clears it first, and
        /// RefreshFontColors paints every member red, so a field that has been corrected loses its
        /// red on the next attempt.
        /// </summary>
        public HashSet<Control> redControls;

        /// <summary>
        /// If Project.Instance.settings or its User is null, debug is treated as off, so the
        /// min/max fields are hidden.
        /// </summary>
        public frmCreateSmartRoomDialog(BaseDesigner.BaseDesigner Designer)
        {
            InitializeComponent();
            designer = Designer;

            redControls = new HashSet<Control>();

            bool debugEnabled = false;
            if(Project.Project.Instance.settings != null && Project.Project.Instance.settings.User != null)
            {
                debugEnabled = Project.Project.Instance.settings.User.DebugEnabled;
            }

            // The min/max fields are only shown when debugging is enabled.
            if (!debugEnabled)
            {
                // The min/max boxes are disabled as well as hidden. While they still hold the
                // designer's "None" text, minSize and maxSize read back as -1, meaning no bound.
                lblMin.Visible = false;
                txtMin.Visible = false;
                txtMin.Enabled = false;
                lblMax.Visible = false;
                txtMax.Visible = false;
                txtMax.Enabled = false;
                // Shrinks the form by 23 pixels, but never below a height of 16, so a height of
                // 250 becomes 227 while 30 becomes 16. pnlMain is anchored on all sides and the
                // buttons to the bottom, so the panel shrinks and the buttons move up with it.
                this.Size = new Size(this.Size.Width, this.Size.Height - 23 > 16 ? this.Size.Height - 23 : 16);
            }

            // Theming runs on Shown, so any BackgroundColor set before the dialog appears is
            // replaced by the project settings colour.
            this.Shown += Form1_Shown;
        }

        /// <summary>
        /// Setting true subscribes the handlers and setting false removes exactly the same set;
        /// repeating either value does nothing. The form, the panel and every label share the drag
        /// handlers, so pressing on any of them moves the window. Text boxes and combo boxes are
        /// left out and keep their normal mouse behaviour.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return _EnableEvents;
            }
            set
            {
                if (!_EnableEvents && value)
                {
                    _EnableEvents = true;
                    this.MouseDown += Form1_MouseDown;
                    this.MouseUp += Form1_MouseUp;
                    this.MouseMove += Form1_MouseMove;

                    if(pnlMain != null)
                    {
                        pnlMain.MouseDown += Form1_MouseDown;
                        pnlMain.MouseUp += Form1_MouseUp;
                        pnlMain.MouseMove += Form1_MouseMove;
                    }

                    if (lblTitle != null)
                    {
                        lblTitle.MouseDown += Form1_MouseDown;
                        lblTitle.MouseUp += Form1_MouseUp;
                        lblTitle.MouseMove += Form1_MouseMove;
                    }

                    if (lblName != null)
                    {
                        lblName.MouseDown += Form1_MouseDown;
                        lblName.MouseUp += Form1_MouseUp;
                        lblName.MouseMove += Form1_MouseMove;
                    }

                    if (lblMin != null)
                    {
                        lblMin.MouseDown += Form1_MouseDown;
                        lblMin.MouseUp += Form1_MouseUp;
                        lblMin.MouseMove += Form1_MouseMove;
                    }

                    if(lblMax != null)
                    {
                        lblMax.MouseDown += Form1_MouseDown;
                        lblMax.MouseUp += Form1_MouseUp;
                        lblMax.MouseMove += Form1_MouseMove;
                    }

                    if(lblFamily != null)
                    {
                        lblFamily.MouseDown += Form1_MouseDown;
                        lblFamily.MouseUp += Form1_MouseUp;
                        lblFamily.MouseMove += Form1_MouseMove;
                    }

                    if (lblDimming != null)
                    {
                        lblDimming.MouseDown += Form1_MouseDown;
                        lblDimming.MouseUp += Form1_MouseUp;
                        lblDimming.MouseMove += Form1_MouseMove;
                    }

                    if(lblCode != null)
                    {
                        lblCode.MouseDown += Form1_MouseDown;
                        lblCode.MouseUp += Form1_MouseUp;
                        lblCode.MouseMove += Form1_MouseMove;
                    }

                    // btnOK has no DialogResult in the designer, so without this subscription
                    // pressing OK does nothing.
                    if(btnOK != null)
                    {
                        btnOK.Click += btnOK_Click;
                    }

                    if (btnCancel != null)
                    {
                        btnCancel.Click += btnCancel_Click;
                    }

                    // Leaving a min or max box with text that is not a positive integer resets it
                    // to "None".
                    if (txtMin != null)
                    {
                        txtMin.LostFocus += TxtMin_LostFocus;
                    }

                    if (txtMax != null)
                    {
                        txtMax.LostFocus += TxtMax_LostFocus;
                    }
                }
                else if (_EnableEvents && !value)
                {
                    // Mirrors the attach branch one for one. A control added to one branch must be
                    // added to the other, or its handlers stay attached after events are disabled.
                    _EnableEvents = false;
                    this.MouseDown -= Form1_MouseDown;
                    this.MouseUp -= Form1_MouseUp;
                    this.MouseMove -= Form1_MouseMove;

                    if (pnlMain != null)
                    {
                        pnlMain.MouseDown -= Form1_MouseDown;
                        pnlMain.MouseUp -= Form1_MouseUp;
                        pnlMain.MouseMove -= Form1_MouseMove;
                    }

                    if (lblTitle != null)
                    {
                        lblTitle.MouseDown -= Form1_MouseDown;
                        lblTitle.MouseUp -= Form1_MouseUp;
                        lblTitle.MouseMove -= Form1_MouseMove;
                    }

                    if (lblName != null)
                    {
                        lblName.MouseDown -= Form1_MouseDown;
                        lblName.MouseUp -= Form1_MouseUp;
                        lblName.MouseMove -= Form1_MouseMove;
                    }

                    if (lblMin != null)
                    {
                        lblMin.MouseDown -= Form1_MouseDown;
                        lblMin.MouseUp -= Form1_MouseUp;
                        lblMin.MouseMove -= Form1_MouseMove;
                    }

                    if (lblMax != null)
                    {
                        lblMax.MouseDown -= Form1_MouseDown;
                        lblMax.MouseUp -= Form1_MouseUp;
                        lblMax.MouseMove -= Form1_MouseMove;
                    }

                    if (lblFamily != null)
                    {
                        lblFamily.MouseDown -= Form1_MouseDown;
                        lblFamily.MouseUp -= Form1_MouseUp;
                        lblFamily.MouseMove -= Form1_MouseMove;
                    }

                    if (lblDimming != null)
                    {
                        lblDimming.MouseDown -= Form1_MouseDown;
                        lblDimming.MouseUp -= Form1_MouseUp;
                        lblDimming.MouseMove -= Form1_MouseMove;
                    }

                    if (lblCode != null)
                    {
                        lblCode.MouseDown -= Form1_MouseDown;
                        lblCode.MouseUp -= Form1_MouseUp;
                        lblCode.MouseMove -= Form1_MouseMove;
                    }

                    if (btnOK != null)
                    {
                        btnOK.Click -= btnOK_Click;
                    }

                    if (btnCancel != null)
                    {
                        btnCancel.Click -= btnCancel_Click;
                    }

                    if (txtMin != null)
                    {
                        txtMin.LostFocus -= TxtMin_LostFocus;
                    }

                    if (txtMax != null)
                    {
                        txtMax.LostFocus -= TxtMax_LostFocus;
                    }
                }
            }
        }

        /// <summary>
        /// The form's own BackColor shows only around the edges of pnlMain. The panel sits at (1,1)
        /// and measures 287x233 inside a 289x236 client area, so this colour acts as a thin frame.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return BackColor;
            }
            set
            {
                BackColor = value;
            }
        }

        /// <summary>
        /// Returns Color.Empty and ignores writes when pnlMain does not exist.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                if(pnlMain != null)
                    return pnlMain.BackColor;

                return Color.Empty;
            }
            set
            {
                if (pnlMain != null)
                    pnlMain.BackColor = value;
            }
        }

        /// <summary>
        /// Reads the title label's colour. Writing goes through RefreshFontColors, which also
        /// repaints flagged controls red.
        /// </summary>
        public Color FontColor
        {
            get
            {
                if (lblTitle != null)
                    return lblTitle.ForeColor;

                return Color.Empty;
            }
            set
            {
                RefreshFontColors(value);
            }
        }

        /// <summary>
        /// Returns the raw, untrimmed text. The result is null only when the text box does not
        /// exist.
        /// </summary>
        public string roomName
        {
            get
            {
                if (txtRoomName != null)
                    return txtRoomName.Text;

                return null;
            }
            set
            {
                if(txtRoomName != null)
                {
                    txtRoomName.Text = value;
                }
            }
        }

        /// <summary>
        /// Uses the combo's Text rather than its selected item, so a value typed in and not in the
        /// list is accepted too.
        /// </summary>
        public string codeType
        {
            get
            {
                if (comboCode != null)
                    return comboCode.Text;

                return null;
            }
            set
            {
                if (comboCode != null)
                {
                    comboCode.Text = value;
                }
            }
        }

        public string familyType
        {
            get
            {
                if (comboFamily != null)
                    return comboFamily.Text;

                return null;
            }
            set
            {
                if (comboFamily != null)
                {
                    comboFamily.Text = value;
                }
            }
        }

        public string dimmingType
        {
            get
            {
                if (comboDimming != null)
                    return comboDimming.Text;

                return null;
            }
            set
            {
                if (comboDimming != null)
                {
                    comboDimming.Text = value;
                }
            }
        }

        /// <summary>
        /// Any text that does not parse to a positive integer reads as -1. For example, "None"
        /// fails TryParse and leaves 0, which becomes -1; "-5" also gives -1, while "12" gives 12.
        /// Writing zero or a negative number shows "None".
        /// </summary>
        public int minSize
        {
            get
            {
                if (txtMin != null)
                {
                    int min = -1;
                    int.TryParse(txtMin.Text, out min);
                    if (min <= 0) { min = -1; }
                    return min;
                }

                return -1;
            }
            set
            {
                if(value <= 0)
                {
                    txtMin.Text = "None";
                }
                else
                {
                    txtMin.Text = value.ToString();
                }
            }
        }

        /// <summary>
        /// Same parsing as minSize: "None", "0" and non-numeric text all read as -1. The setter
        /// writes "None" for non-positive values.
        /// </summary>
        public int maxSize
        {
            get
            {
                if (txtMax != null)
                {
                    int max = -1;
                    int.TryParse(txtMax.Text, out max);
                    if (max <= 0) { max = -1; }
                    return max;
                }

                return -1;
            }
            set
            {
                if (txtMax != null)
                {
                    if (value <= 0)
                    {
                        txtMax.Text = "None";
                    }
                    else
                    {
                        txtMax.Text = value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the project-wide theme to every control and then sets the panel background from
        /// the project settings.
        /// </summary>
        private void Form1_Shown(object sender, System.EventArgs e)
        {
            IXRARIX.Project.Project.Instance.settings.ThemeAllControls(this);

            BackgroundColor = IXRARIX.Project.Project.Instance.settings.BackGroundColor;
        }

        /// <summary>
        /// Uses the parsed minSize, so "abc", "0" and "-3" are all shown as "None" once focus
        /// leaves the box.
        /// </summary>
        private void TxtMin_LostFocus(object sender, EventArgs e)
        {
            if (minSize <= 0)
            {
                txtMin.Text = "None";
            }
        }
        private void TxtMax_LostFocus(object sender, EventArgs e)
        {
            if (maxSize <= 0)
            {
                txtMax.Text = "None";
            }
        }

        /// <summary>
        /// Starts a drag. The point is relative to the control that was pressed, not to the form.
        /// </summary>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        /// <summary>
        /// Moves the form by the distance the pointer has moved since the press. For example,
        /// pressing at (10,5) and moving to (14,8) shifts the form by (+4,+3). Because the control
        /// moves with the form, the pointer ends up at (10,5) again, so lastLocation never needs
        /// updating. Update repaints immediately so the dialog does not leave trails while it is
        /// dragged.
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                this.Location = new Point(
                    (this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);

                this.Update();
            }
        }

        /// <summary>
        /// Ends the drag; later moves are ignored until the next press.
        /// </summary>
        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so one click can raise
        /// several warnings and flag several labels. A field holding a reserved value is also
        /// cleared. Any failure leaves the dialog open with the flagged labels recoloured;
        /// otherwise it closes with OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool actionNeeded = false;
            // Clears last time's flags before checking, so only the current failures are painted
            // red.
            redControls.Clear();

            string roomNameString = null;
            string codeString = null;
            string familyString = null;
            string dimmingString = null;

            if (string.IsNullOrWhiteSpace(codeType))
            {
                designer.UI.ShowNotificationBar("You must enter a code type for this new type of smart room.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                actionNeeded = true;
                redControls.Add(lblCode);
            }
            else
            {
                // The comparison ignores case and surrounding spaces, so " Not Specified" is
                // rejected just like "not specified".
                codeString = codeType.ToLower().Trim();
                if(codeString == "not specified")
                {
                    designer.UI.ShowNotificationBar("You cannot use \"Not Specified\" for the code type.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                    actionNeeded = true;
                    // Clears the reserved value so the user has to pick a real code before trying
                    // again.
                    codeType = "";
                    redControls.Add(lblCode);
                }
            }

            if (string.IsNullOrWhiteSpace(familyType))
            {
                designer.UI.ShowNotificationBar("You must enter a family type for this new type of smart room.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                actionNeeded = true;
                redControls.Add(lblFamily);
            }
            else
            {
                familyString = familyType.ToLower().Trim();
                if(familyString == "any")
                {
                    designer.UI.ShowNotificationBar("You cannot use \"Any\" for the family type.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                    actionNeeded = true;
                    // Clears the reserved "Any" so a real family must be chosen.
                    familyType = "";
                    redControls.Add(lblFamily);
                }
            }

            if (string.IsNullOrWhiteSpace(dimmingType))
            {
                designer.UI.ShowNotificationBar("You must enter a dimming type for this new type of smart room.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                actionNeeded = true;
                redControls.Add(lblDimming);
            }
            else
            {
                dimmingString = dimmingType.ToLower().Trim();
                if (dimmingString == "any")
                {
                    designer.UI.ShowNotificationBar("You cannot use \"Any\" for the dimming type.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                    actionNeeded = true;
                    // Clears the reserved "Any" so a real dimming type must be chosen.
                    dimmingType = "";
                    redControls.Add(lblDimming);
                }
            }

            // The range and overlap checks run only when a name is present. A code, family or
            // dimming that was blank leaves its string null, so no existing type can match on this
            // pass.
            if (string.IsNullOrWhiteSpace(roomName))
            {
                designer.UI.ShowNotificationBar("You must enter a name for this new type of smart room.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                redControls.Add(lblName);
                actionNeeded = true;
            }
            else
            {
                roomNameString = roomName.ToLower().Trim();

                // Rejects a min that is equal to or greater than a positive max: 20-20 and 30-10
                // both fail. A max of -1 (none) skips this check, so 30 with no max moves on to
                // the overlap test.
                if(minSize >= maxSize && maxSize > 0)
                {
                    actionNeeded = true;
                    // Resetting both sizes writes "None" into both boxes.
                    minSize = -1;
                    maxSize = -1;
                    redControls.Add(lblMin);
                    redControls.Add(lblMax);
                    designer.UI.ShowNotificationBar("The min value cannot be greater than the max value.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.StandardNotificationTime, true);
                }
                else //(valid)
                {
                    // -1 means no bound found yet among the matching existing types.
                    int min = -1;
                    int max = -1;
                    bool found = false;
                    bool minOpen = false;
                    bool maxOpen = false;

                    // Only existing types that match the new name, code, family and dimming
                    // (lowercased and trimmed) take part. Their sizes are merged into one span
                    // from the smallest positive min to the largest positive max, and an open end
                    // on any of them leaves that end of the span open. For example,
                    // ranges 10-20 and 40-60 give min 10 and max 60, so a new range of 25-30 is
                    // still treated as overlapping.
                    foreach (IXRARIX.BaseDesigner.Information.ReadJsonRules.SmartRoomData existingRoom in IXRARIX.Project.Project.Instance.JsonRuleLookup.smartRoomTypes)
                    {
                        if (existingRoom.RoomType.ToLower().Trim() == roomNameString &&
                            existingRoom.CodeType.ToLower().Trim() == codeString &&
                             existingRoom.FamilyType.ToLower().Trim() == familyString &&
                             existingRoom.DimmingType.ToLower().Trim() == dimmingString)
                        {
                            found = true;
                            if (existingRoom.MinRoomSize > 0)
                            {
                                // The test min <= 0 takes the first positive value seen; after
                                // that, only a smaller value replaces it.
                                if (min <= 0 || existingRoom.MinRoomSize < min)
                                {
                                    min = existingRoom.MinRoomSize;
                                }
                            }
                            else
                            {
                                minOpen = true;
                            }

                            if (existingRoom.MaxRoomSize > 0)
                            {
                                // The first positive max seen is taken, and after that only a
                                // larger value replaces it.
                                if (max <= 0 || existingRoom.MaxRoomSize > max)
                                {
                                    max = existingRoom.MaxRoomSize;
                                }
                            }
                            else
                            {
                                maxOpen = true;
                            }
                        }
                    }

                    // An open end on any one match overrides the others. For example, existing
                    // mins of 0 and 10 give a min of -1.
                    if (minOpen) { min = -1; }
                    if (maxOpen) { max = -1; }

                    // When no existing type matches, any range is accepted, including none at all.
                    if (found)
                    {
                        // Overlap if..
                        bool overlap = false;

                        // No Min/Max for this new room
                        if (minSize <= 0 && maxSize <= 0)
                        {
                            // A new type with neither bound covers every size, so it always
                            // clashes with any matching type.
                            overlap = true;
                        }
                        // No Max for existing room
                        else if (max <= 0)
                        {
                            // No Min for existing room - overlap
                            if (min <= 0)
                            {
                                overlap = true;
                            }
                            // No Max for new room - overlap
                            else if (maxSize <= 0)
                            {
                                overlap = true;
                            }
                            // New Max > existing Min - overlap
                            else if (maxSize >= min)
                            {
                                // Touching ends count as overlap. With an existing span of 50 and
                                // up, a new 10-50 or 10-60 overlaps, while 10-40 is accepted.
                                overlap = true;
                            }
                        }
                        // No Min for existing room
                        else if (min <= 0)
                        {
                            // Min size for new room is not present - overlap
                            if (minSize <= 0)
                            {
                                overlap = true;
                            }
                            // Min size for new room is less than max size for existing room - overlap
                            else if (minSize <= max)
                            {
                                // With an existing span of up to 30, a new min of 30 overlaps,
                                // while 31 is accepted.
                                overlap = true;
                            }
                        }

                        // Everything is valid
                        else if (minSize >= min && minSize <= max || min >= minSize && (maxSize <= 0 || min <= maxSize))
                        {
                            // Both spans are bounded here. With an existing span of 10-60, a new
                            // 25-30 overlaps by the first test, a new max of 15 with no min
                            // overlaps by the second, and 70-80 or 1-5 are accepted.
                            overlap = true;
                        }

                        if (overlap)
                        {
                            actionNeeded = true;
                            // Clears both sizes, flags both labels and uses the long display time
                            // for this warning.
                            minSize = -1;
                            maxSize = -1;
                            redControls.Add(lblMin);
                            redControls.Add(lblMax);

                            designer.UI.ShowNotificationBar("The min/max values overlap with a pre-existing room type of same name, code, family and dimming type.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.LongNotificationTime, true);
                        }
                    }
                }
            }

            // The dialog stays open. Recolouring restores the normal colour to the main labels and
            // inputs, then marks the flagged labels red.
            if (actionNeeded)
            {
                RefreshFontColors(FontColor);
                return;
            }

            // On OK the caller reads roomName, codeType, familyType, dimmingType, minSize and
            // maxSize. A size of -1 means no bound.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel also has DialogResult.Cancel in the designer, so it closes a modal dialog
            // even before EnableEvents attaches this handler.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// codeTypes must not be null, because ToList throws on null before SetupCombo's own null
        /// check is reached. The combo starts blank and is then preset to the project's code type,
        /// when one is set.
        /// </summary>
        public void SetupCodeCombo(HashSet<string> codeTypes)
        {
            SetupCombo(comboCode, codeTypes.ToList());

            // For code type...the default value will be whatever matches the existing code.
            if (!string.IsNullOrWhiteSpace(Project.Project.Instance.Properties.ProjectCodeType))
            {
                comboCode.Text = Project.Project.Instance.Properties.ProjectCodeType;
            }
        }

        /// <summary>
        /// Replaces the family list with a sorted copy of familyTypes and leaves the selection
        /// blank.
        /// </summary>
        public void SetupFamilyCombo(HashSet<string> familyTypes)
        {
            SetupCombo(comboFamily, familyTypes.ToList());
        }

        /// <summary>
        /// Replaces the dimming list with a sorted copy of dimTypes and leaves the selection blank.
        /// </summary>
        public void SetupDimmingCombo(HashSet<string> dimTypes)
        {
            SetupCombo(comboDimming, dimTypes.ToList());
        }

        /// <summary>
        /// Clears the list before adding, so repeated calls replace the list instead of appending
        /// to it. A null list leaves the combo empty. The sort uses the default string comparer,
        /// and the blank Text means no value is preselected.
        /// </summary>
        private void SetupCombo(ComboBoxEx combo, List<string> items)
        {
            if (combo == null) { return; }

            combo.Items.Clear();
            if (items == null) { return; }

            items.Sort();

            combo.Items.AddRange(items.ToArray());
            combo.Text = "";
        }

        /// <summary>
        /// Recolours the title, the name, code, family and dimming labels, and their inputs. The
        /// min/max labels and boxes are not in this list, so their colour changes only when they
        /// are flagged.
        /// </summary>
        private void RefreshFontColors(Color value)
        {
            lblTitle.ForeColor = value;

            lblName.ForeColor = value;
            lblCode.ForeColor = value;
            lblFamily.ForeColor = value;
            lblDimming.ForeColor = value;

            txtRoomName.ForeColor = value;

            comboCode.ForeColor = value;
            comboFamily.ForeColor = value;
            comboDimming.ForeColor = value;

            // Only LabelX, TextBoxX and ComboBoxEx members are painted red; validation adds only
            // labels to the set.
            if (redControls != null)
            {
                foreach (Control c in redControls)
                {
                    if (c is LabelX)
                    {
                        (c as LabelX).ForeColor = Color.Red;
                    }
                    if (c is TextBoxX)
                    {
                        (c as TextBoxX).ForeColor = Color.Red;
                    }
                    if (c is ComboBoxEx)
                    {
                        (c as ComboBoxEx).ForeColor = Color.Red;
                    }
                }
            }
        }
    }
}
