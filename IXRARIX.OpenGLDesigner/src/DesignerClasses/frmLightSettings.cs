/*
 * Edits a set of lighting settings held in static auto-properties and pushes each change to the
 * active OpenGL designer's renderer. The constructor lays out the controls, then
 * InitializeInputControls uses reflection to match each control in pnlMid to a property through
 * its Tag and copies the stored value into the control. Slider, checkbox and focus-loss handlers
 * write the control's value back into that property and call UpdateOpenGL with the same name,
 * which applies the setting and redraws. Because the settings are static, they outlive the form
 * and reappear when it is opened again. The borderless form can be dragged by pressing the mouse
 * on its background panels.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using Display.Entities.Data;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using Math = System.Math;
using Point = System.Drawing.Point;
using Display.Math;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    public partial class frmLightSettings : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// Backing flag for EnableEvents; the setter compares against it to decide whether the Done
        /// click handler needs adding or removing.
        /// </summary>
        public bool _EnableEvents = false;
        /// <summary>
        /// Each property name must equal the Tag string of its control, since the lookup finds the
        /// compiler backing field "&lt;Tag&gt;k__BackingField".
        /// </summary>
        private static bool advRendering { get; set; } = false;
        private static bool faceMaterial { get; set; } = true;
        private static bool ambientLight { get; set; } = true;
        private static int ambientLevel { get; set; } = 40;
        private static bool SSAO { get; set; } = false;
        private static double SSAOBias { get; set; } = 0.025;
        private static int SSAOKernalSize { get; set; } = 64;
        private static double SSAORadius { get; set; } = 2.0;
        private static int SSAONoiseTextureSize { get; set; } = 4;
        private static bool sunLight { get; set; } = true;
        private static int sunLightLevel { get; set; } = 80;
        private static int sunLightAngleXAxis { get; set; } = 102;
        /// <summary>
        /// This default is applied over the slider's designer value, so the Y slider opens at 102
        /// rather than 78.
        /// </summary>
        private static int sunLightAngleYAxis { get; set; } = 102;

        /// <summary>
        /// Drag state: whether the button is held, and the grab point in the coordinates of the
        /// control that was pressed.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;

        public frmLightSettings()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it reads the Tags of the controls that
            // call creates.
            InitializeInputControls();

            // The same three drag handlers are attached to the form and each background container,
            // so pressing on any of them moves the window.
            this.MouseDown += new MouseEventHandler(Form1_MouseDown);
            this.MouseMove += new MouseEventHandler(Form1_MouseMove);
            this.MouseUp += new MouseEventHandler(Form1_MouseUp);

            tblMain.MouseDown += new MouseEventHandler(Form1_MouseDown);
            tblMain.MouseMove += new MouseEventHandler(Form1_MouseMove);
            tblMain.MouseUp += new MouseEventHandler(Form1_MouseUp);

            lblTitle.MouseDown += new MouseEventHandler(Form1_MouseDown);
            lblTitle.MouseMove += new MouseEventHandler(Form1_MouseMove);
            lblTitle.MouseUp += new MouseEventHandler(Form1_MouseUp);

            panelEx1.MouseDown += new MouseEventHandler(Form1_MouseDown);
            panelEx1.MouseMove += new MouseEventHandler(Form1_MouseMove);
            panelEx1.MouseUp += new MouseEventHandler(Form1_MouseUp);

            pnlMid.MouseDown += new MouseEventHandler(Form1_MouseDown);
            pnlMid.MouseMove += new MouseEventHandler(Form1_MouseMove);
            pnlMid.MouseUp += new MouseEventHandler(Form1_MouseUp);

            this.FormClosing += frmLightSettings_FormClosing;
            this.Shown += frmLightSettings_Shown;

            // Set last, which subscribes the Done click handler once the form is fully built.
            EnableEvents = true;
        }

        /// <summary>
        /// Gates the value handlers and owns the Done button subscription, so the handler is added
        /// or removed only on a real change of state.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Acting only on a state change keeps repeated true assignments from attaching
                // btnDone_Click twice.
                if (value && _EnableEvents == false)
                {
                    _EnableEvents = true;
                    this.btnDone.Click += new EventHandler(this.btnDone_Click);
                }
                else if (!value && _EnableEvents == true)
                {
                    _EnableEvents = false;
                    this.btnDone.Click -= new EventHandler(this.btnDone_Click);
                }
            }
        }

        /// <summary>
        /// Shared by every instance and filled on first construction; the value handlers do nothing
        /// while it is null.
        /// </summary>
        private static FieldInfo[] fields = null;
        void InitializeInputControls()
        {
            // NonPublic | Static is what returns the private static backing fields of the
            // auto-properties.
            var f = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Static);
            fields = f;
            foreach (var control in pnlMid.Controls)
            {
                var uiControl = control as Control;
                if (uiControl == null || uiControl.Tag == null)
                    continue;
                string fieldName = null;
                {
                    string cast = uiControl.Tag as string;
                    if (cast != null)
                    {
                        fieldName = cast;
                    }
                }
                if (fieldName == null)
                    continue;
                // A Tag that matches no property skips the control, leaving its designer value in
                // place and attaching no handlers.
                var field = f.FirstOrDefault(x => { return x.Name == string.Format("<{0}>k__BackingField", fieldName); });
                if (field == default(FieldInfo))
                    continue;
                {
                    var uiNumControlInt = uiControl as DevComponents.DotNetBar.Controls.TextBoxX;
                    if (uiNumControlInt != null)
                    {
                        var val = field.GetValue(null);
                        // The text shows the stored value through ToString, so a double such as
                        // 0.025 appears in the current culture's format.
                        uiNumControlInt.Text = val.ToString();

                        // The key filter is chosen by field type; a text box backed by any other
                        // type gets no filter but still commits on focus loss.
                        if (field.FieldType == typeof(System.Int32))
                        {
                            if (val is int)
                            {
                                uiNumControlInt.KeyPress += new KeyPressEventHandler(txtInput_Int_KeyPress);
                            }
                        }
                        else if (field.FieldType == typeof(System.Double))
                        {
                            if (val is double)
                            {
                                uiNumControlInt.KeyPress += new KeyPressEventHandler(txtInput_Double_KeyPress);
                            }
                        }

                        // Text boxes commit only when focus leaves them, not on each keystroke.
                        uiNumControlInt.LostFocus += new EventHandler(Txt_LostFocus);
                    }
                    else
                    {
                        var uiControlSldr = uiControl as DevComponents.DotNetBar.Controls.Slider;
                        if (uiControlSldr != null)
                        {
                            var value = field.GetValue(null);
                            // The unboxing cast requires the tagged property to be an int; any
                            // other type throws here.
                            var uiIntValue = (int)value;
                            uiControlSldr.Value = uiIntValue;

                            // The handler is attached after Value is set, so loading the stored
                            // value does not write it back or redraw.
                            uiControlSldr.ValueChanged += new EventHandler(Sldr_ValueChanged);
                        }
                        else
                        {
                            var uiControlChk = uiControl as DevComponents.DotNetBar.Controls.CheckBoxX;
                            if (uiControlChk != null)
                            {
                                var value = field.GetValue(null);
                                // Likewise, a checkbox's tagged property must be a bool for this
                                // cast.
                                var uiIntValue = (bool)value;
                                uiControlChk.Checked = uiIntValue;

                                uiControlChk.CheckValueChanged += new EventHandler(Chk_CheckValueChanged);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on Shown; beyond the project-wide theming, it recolors only UserControl children of
        /// pnlMid and their direct TableLayoutPanel children.
        /// </summary>
        private void ApplyTheme()
        {
            Project.Project.Instance.settings.ThemeAllControls(this);
            this.BackColor = Project.Project.Instance.settings.BackGroundColor;
            tblMain.BackColor = Project.Project.Instance.settings.BackGroundColor;
            pnlMid.BackColor = Project.Project.Instance.settings.BackGroundColor;

            foreach (var control in pnlMid.Controls)
            {
                var uiControl = control as System.Windows.Forms.UserControl;
                if (uiControl != null)
                {
                    uiControl.BackColor = Project.Project.Instance.settings.BackGroundColor;
                    foreach (var child in uiControl.Controls)
                    {
                        var childBoolName = child as TableLayoutPanel;
                        if (childBoolName != null)
                        {
                            childBoolName.BackColor = Project.Project.Instance.settings.BackGroundColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies one named setting to the active designer's lighting and then redraws; an
        /// unmatched name still triggers the redraw.
        /// </summary>
        public void UpdateOpenGL(string fieldUpdated)
        {
            var designer = Project.Project.Instance.ActiveDesigner as OpenGLDesigner;
            // With no active OpenGL designer, the change stays in the static property and nothing
            // is drawn.
            if (designer == null)
                return;
            switch (fieldUpdated)
            {
                case "advRendering":
                    designer.RenderWindow.Lighting.AdvancedRendering(advRendering);
                    break;
                case "faceMaterial":
                    designer.RenderWindow.Lighting.FaceMaterial_On(faceMaterial);
                    break;
                case "ambientLight":
                    designer.RenderWindow.Lighting.Ambient_On(ambientLight);
                    break;
                case "ambientLevel":
                    // Slider percent to a fraction, for example 40 becomes 0.4.
                    designer.RenderWindow.Lighting.Ambient_Level((double)ambientLevel / 100.0);
                    break;
                case "SSAO":
                    designer.RenderWindow.Lighting.Ambient_SSAO_On(SSAO);
                    break;
                case "SSAOBias":
                    designer.RenderWindow.Lighting.Ambient_SSAO_Bias(SSAOBias);
                    break;
                case "SSAOKernalSize":
                    designer.RenderWindow.Lighting.Ambient_SSAO_KernelSize(SSAOKernalSize);
                    break;
                case "SSAORadius":
                    designer.RenderWindow.Lighting.Ambient_SSAO_Radius(SSAORadius);
                    break;
                case "SSAONoiseTextureSize":
                    designer.RenderWindow.Lighting.Ambient_SSAO_NoiseTextureSize(SSAONoiseTextureSize);
                    break;
                case "sunLight":
                    designer.RenderWindow.Lighting.SunLight_On(sunLight);
                    break;
                case "sunLightLevel":
                    {
                        // The level becomes a grey color, for example 80 gives (0.8, 0.8, 0.8).
                        float l = (float)sunLightLevel / 100.0f;
                        designer.RenderWindow.Lighting.SunLight_Color(new ColorRGBA(l, l, l));
                    }
                    break;
                case "sunLightAngleXAxis":
                // Either angle recomputes the full direction from both, so the two cases share one
                // block.
                case "sunLightAngleYAxis":
                    {
                        // X acts as the azimuth and Y minus 90 as the tilt, which gives a unit
                        // vector. For X = 102 and Y = 102 the tilt is 12°, so the direction is
                        // about (-0.043, 0.203, -0.978). Y = 90 gives (0, 0, -1).
                        double dirX = Math.Cos(sunLightAngleXAxis * (Math.PI / 180.0)) * Math.Sin((float)(sunLightAngleYAxis - 90) * (Math.PI / 180.0));
                        double dirY = Math.Sin(sunLightAngleXAxis * (Math.PI / 180.0)) * Math.Sin((float)(sunLightAngleYAxis - 90) * (Math.PI / 180.0));
                        double dirZ = -Math.Cos((float)(sunLightAngleYAxis - 90) * (Math.PI / 180.0));
                        designer.RenderWindow.Lighting.SunLight_Direction(new Vector3(dirX, dirY, dirZ));
                    }
                    break;
            }
            // Redraws after every call, including unmatched names.
            designer.Draw();
        }

        /// <summary>
        /// The theme is applied on Shown rather than in the constructor, after the form and its
        /// controls exist.
        /// </summary>
        void frmLightSettings_Shown(object sender, EventArgs e)
        {
            ApplyTheme();
        }

        void btnDone_Click(object sender, EventArgs e)
        {
            Close();
        }

        void frmLightSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaches the Done handler and makes the value handlers ignore any events raised
            // while the form tears down.
            EnableEvents = false;
            this.SuspendLayout();
            // Clears the open-form reference held by DebugLightSettings.
            DebugLightSettings.activeFrm = null;
        }

        /// <summary>
        /// Filters keys for integer text boxes; setting Handled drops the key before it reaches the
        /// text.
        /// </summary>
        private void txtInput_Int_KeyPress(object sender, KeyPressEventArgs e)
        {
            var txtBoxName = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            // The first character of the culture's decimal separator and negative sign is passed
            // so the check follows the project culture.
            var decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            var negSep = Project.Project.Instance.CultureNegativeSign[0];
            if (StringHelper.SuppressTextboxKeyPressCheck(txtBoxName.Text ?? "", e.KeyChar, txtBoxName.SelectionStart, txtBoxName.SelectionLength, decSep, negSep, false, false))
                e.Handled = true;
        }

        /// <summary>
        /// Same as the integer filter except for the final argument, which is true for double
        /// fields.
        /// </summary>
        private void txtInput_Double_KeyPress(object sender, KeyPressEventArgs e)
        {
            var txtBoxName = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            var decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            var negSep = Project.Project.Instance.CultureNegativeSign[0];
            if (StringHelper.SuppressTextboxKeyPressCheck(txtBoxName.Text ?? "", e.KeyChar, txtBoxName.SelectionStart, txtBoxName.SelectionLength, decSep, negSep, false, true))
                e.Handled = true;
        }

        void Sldr_ValueChanged(object sender, EventArgs e)
        {
            // Ignores changes while events are disabled or before the field list is built.
            if (!EnableEvents || fields == null)
                return;
            var uiControl = sender as DevComponents.DotNetBar.Controls.Slider;
            if (uiControl != null)
            {
                var tag = uiControl.Tag;
                string fieldName = tag as string;
                if (fieldName != null)
                {
                    var field = fields.FirstOrDefault(x => { return x.Name == string.Format("<{0}>k__BackingField", fieldName); });
                    if (field == default(FieldInfo))
                        return;
                    // Only int properties are written, which matches the slider's int Value.
                    if (field.FieldType == typeof(System.Int32))
                    {
                        field.SetValue(null, uiControl.Value);
                        UpdateOpenGL(fieldName);
                    }
                }
            }
        }

        /// <summary>
        /// Commits a text box's value when it loses focus and applies it even if unchanged.
        /// </summary>
        void Txt_LostFocus(object sender, EventArgs e)
        {
            if (!EnableEvents || fields == null)
                return;
            var uiControl = sender as DevComponents.DotNetBar.Controls.TextBoxX;
            if (uiControl != null)
            {
                var tag = uiControl.Tag;
                string fieldName = tag as string;
                if (fieldName != null)
                {
                    var field = fields.FirstOrDefault(x => { return x.Name == string.Format("<{0}>k__BackingField", fieldName); });
                    if (field == default(FieldInfo))
                        return;
                    if (field.FieldType == typeof(System.Int32))
                    {
                        int l = 0;
                        // A failed parse leaves l at 0, so empty or invalid text such as "abc"
                        // stores 0. Parsing uses the current culture.
                        int.TryParse(uiControl.Text, out l);
                        field.SetValue(null, l);
                    }
                    else if (field.FieldType == typeof(System.Double))
                    {
                        double l = 0;
                        double.TryParse(uiControl.Text, out l);
                        field.SetValue(null, l);
                    }
                    else if (field.FieldType == typeof(System.String))
                    {
                        field.SetValue(null, uiControl.Text);
                    }
                    // Called for any matched field type, after the property is updated.
                    UpdateOpenGL(fieldName);
                }
            }
        }

        /// <summary>
        /// Writes the checkbox state into its property and applies it.
        /// </summary>
        void Chk_CheckValueChanged(object sender, EventArgs e)
        {
            if (!EnableEvents || fields == null)
                return;
            var uiControl = sender as DevComponents.DotNetBar.Controls.CheckBoxX;
            if (uiControl != null)
            {
                var tag = uiControl.Tag;
                string fieldName = tag as string;
                if (fieldName != null)
                {
                    var field = fields.FirstOrDefault(x => { return x.Name == string.Format("<{0}>k__BackingField", fieldName); });
                    if (field == default(FieldInfo))
                        return;
                    // The property must be a bool; SetValue rejects a value of another type.
                    field.SetValue(null, uiControl.Checked);
                    UpdateOpenGL(fieldName);
                }
            }
        }

        /// <summary>
        /// Records the grab point relative to whichever registered control raised the event.
        /// </summary>
        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastLocation = e.Location;
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // Shifts the form by the cursor's movement since the grab point. For example, a
                // grab at (10,5) and a move to (15,7) moves the window by (5,2). Since the sender
                // moves with the form, the grab point stays under the cursor.
                this.Location = new Point((this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);
                // Update repaints immediately so the window follows the drag without lag.
                this.Update();
            }
        }

        /// <summary>
        /// Ends the drag; later moves leave the form where it is.
        /// </summary>
        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }
    }
}
