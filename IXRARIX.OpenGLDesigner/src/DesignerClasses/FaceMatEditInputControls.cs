/*
 * A dropdown control for choosing a property's value from a list of strings, and a three-slider
 * control with text boxes for editing a Color or a Vector3. Each constructor takes the owning
 * frmFaceMatEdit, the property descriptor and an initial value, fills its controls, and, only if
 * the property allows editing, turns on the event handlers that send each change back through
 * owner.UpdateValue(prop, value). The EnableEvents setter attaches or detaches those handlers only
 * when the flag actually changes, so calling it twice never doubles them. Deref turns the handlers
 * off and clears owner and prop, and every handler checks prop for null before reporting.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using IXRARIX.Common;
using DevComponents.DotNetBar;
using IXRARIX.Project;
using Display.Math;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// A combobox input form for strings or a selection of known values.
    /// </summary>
    public partial class FMComboInput : UserControl, IFMPropInput
    {
        public frmFaceMatEdit owner = null;
        public FMProp prop = null;

        /// <summary>
        /// Runs only InitializeComponent; the public constructor chains here with : this() so the
        /// child controls exist before they are filled.
        /// </summary>
        private FMComboInput()
        {
            InitializeComponent();
        }
        public FMComboInput(frmFaceMatEdit Owner, FMComboProp Prop, object InitialValue) : this()
        {
            this.prop = Prop;
            this.owner = Owner;

            // A null name falls back to "Name", so the label reads "Name:"; a name of "Shade"
            // gives "Shade:".
            this.lblName.Text = (Prop.name == null ? "Name" : Prop.name) + ":";

            // Events are still off here, so selecting the initial entry during the fill does not
            // call UpdateValue.
            if (Prop.values != null && Prop.values.Count > 0)
            {
                for (int i = 0; i < Prop.values.Count; i++)
                {
                    string text = Prop.values[i];

                    cmboInput.Items.Add(text);

                    // InitialValue is cast to string, so it must be a string or null. With no
                    // match nothing is selected; with duplicate matches the later index wins,
                    // because each match overwrites SelectedIndex.
                    if (Prop.values[i] == (string)InitialValue)
                    {
                        cmboInput.SelectedIndex = i;
                    }
                }
            }

            // A read-only property gets a disabled combobox and never has its handler attached.
            if (Prop.allowEdit == true)
            {
                this.EnableEvents = true;
            }
            else
            {
                cmboInput.Enabled = false;
            }
        }

        public bool _EnableEvents = false;
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    cmboInput.SelectedValueChanged += cmboInput_SelectedValueChanged;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    cmboInput.SelectedValueChanged -= cmboInput_SelectedValueChanged;
                }
            }
        }

        public void Deref()
        {
            this.EnableEvents = false;
            this.owner = null;
            this.prop = null;
        }

        /// <summary>
        /// Every item added is a string, so str is the chosen entry, or null when nothing is
        /// selected.
        /// </summary>
        private void cmboInput_SelectedValueChanged(object sender, EventArgs e)
        {
            if (prop != null)
            {
                string str = cmboInput.SelectedItem as string;
                owner.UpdateValue(prop, str);
            }
        }

    }

    /// <summary>
    /// A slider controlled input field used for Vector3 or Color input.
    /// </summary>
    public partial class FM3SliderInput : UserControl, IFMPropInput
    {
        public frmFaceMatEdit owner = null;
        public FMProp prop = null;
        public bool _EnableEvents = false;
        
        private FM3SliderInput() 
        {
            InitializeComponent();
        }
        /// <summary>
        /// The designer gives each slider a Maximum of 255, which fits the Color channels copied in
        /// directly. For a Vector3 the maximum drops to 100. Each text box shows the exact
        /// component, and its slider shows the rounded value clamped to the slider's range.
        /// </summary>
        public FM3SliderInput(frmFaceMatEdit Owner, FMProp Prop, object InitialValue)
            : this()
        {
            this.prop = Prop;
            this.owner = Owner;

            this.lblName.Text = (Prop.name == null ? "Name" : Prop.name) + ":";

            if (Prop.type == typeof(System.Drawing.Color))
            {
                System.Drawing.Color color = (System.Drawing.Color)InitialValue;
                sldrR.Value = color.R;
                sldrG.Value = color.G;
                sldrB.Value = color.B;
                txtR.Text = color.R.ToString();
                txtG.Text = color.G.ToString();
                txtB.Text = color.B.ToString();
            }
            if (Prop.type == typeof(Vector3))
            {
                sldrR.Maximum = 100;
                sldrG.Maximum = 100;
                sldrB.Maximum = 100;

                lblR.Text = "X:";
                lblG.Text = "Y:";
                lblB.Text = "Z:";

                sldrR.Text = "X:";
                sldrG.Text = "Y:";
                sldrB.Text = "Z:";

                Vector3 vector = (Vector3)InitialValue;
                txtR.Text = vector.X.ToString();
                // Math.Round rounds halves to even by default, so 2.5 becomes 2. X = 142.7 shows
                // "142.7" in the text box, rounds to 143, and the slider is clamped to 100.
                int rVal = (int)Math.Round(vector.X);
                if (rVal > sldrR.Maximum) rVal = sldrR.Maximum;
                else if (rVal < sldrR.Minimum) rVal = sldrR.Minimum;
                sldrR.Value = rVal;
                txtG.Text = vector.Y.ToString();
                int gVal = (int)Math.Round(vector.Y);
                if (gVal > sldrG.Maximum) gVal = sldrG.Maximum;
                else if (gVal < sldrG.Minimum) gVal = sldrG.Minimum;
                sldrG.Value = gVal;
                txtB.Text = vector.Z.ToString();
                int bVal = (int)Math.Round(vector.Z);
                if (bVal > sldrB.Maximum) bVal = sldrB.Maximum;
                else if (bVal < sldrB.Minimum) bVal = sldrB.Minimum;
                sldrB.Value = bVal;
            }

            // Handlers are attached only after the initial values are in place, so the setup
            // itself reports nothing. Color boxes accept integers only; Vector3 boxes also accept
            // a decimal separator.
            if (Prop.allowEdit == true)
            {
                this.EnableEvents = true;
                if (Prop.type == typeof(System.Drawing.Color))
                {
                    txtR.KeyPress += new KeyPressEventHandler(txtInput_Int_KeyPress);
                    txtG.KeyPress += new KeyPressEventHandler(txtInput_Int_KeyPress);
                    txtB.KeyPress += new KeyPressEventHandler(txtInput_Int_KeyPress);
                }
                else
                {
                    txtR.KeyPress += txtInput_Float_KeyPress;
                    txtG.KeyPress += txtInput_Float_KeyPress;
                    txtB.KeyPress += txtInput_Float_KeyPress;
                }
            }
            else
            {
                sldrR.Enabled = false;
            }
        }
        /// <summary>
        /// The three text boxes share one LostFocus handler and the three sliders share one
        /// ValueChanged handler, so each handler rereads all three channels, not just the one that
        /// changed.
        /// </summary>
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    txtR.LostFocus += txt_LostFocus;
                    txtG.LostFocus += txt_LostFocus;
                    txtB.LostFocus += txt_LostFocus;
                    sldrR.ValueChanged += sldr_ValueChanged;
                    sldrG.ValueChanged += sldr_ValueChanged;
                    sldrB.ValueChanged += sldr_ValueChanged;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    txtR.LostFocus -= txt_LostFocus;
                    txtG.LostFocus -= txt_LostFocus;
                    txtB.LostFocus -= txt_LostFocus;
                    sldrR.ValueChanged -= sldr_ValueChanged;
                    sldrG.ValueChanged -= sldr_ValueChanged;
                    sldrB.ValueChanged -= sldr_ValueChanged;
                }
            }
        }

        public void Deref()
        {
            this.EnableEvents = false;
            this.owner = null;
            this.prop = null;
        }

        /// <summary>
        /// Reads all three text boxes, moves the sliders to match, then reports the new value to
        /// the owner.
        /// </summary>
        private void txt_LostFocus(object sender, EventArgs e)
        {
            if (prop != null)
            {
                // Handlers are detached while the sliders are moved, so sldr_ValueChanged does not
                // run and overwrite the typed text with rounded integers or report the value a
                // second time.
                this.EnableEvents = false;

                float rF = 0;
                // If parsing fails, TryParse leaves the value at 0, so an empty or unreadable box
                // becomes 0.
                float.TryParse(txtR.Text, out rF);
                int rVal = (int)Math.Round(rF);
                if (rVal > sldrR.Maximum) rVal = sldrR.Maximum;
                else if (rVal < sldrR.Minimum) rVal = sldrR.Minimum;
                sldrR.Value = rVal;
                float gF = 0;
                float.TryParse(txtG.Text, out gF);
                int gVal = (int)Math.Round(gF);
                if (gVal > sldrG.Maximum) gVal = sldrG.Maximum;
                else if (gVal < sldrG.Minimum) gVal = sldrG.Minimum;
                sldrG.Value = gVal;
                float bF = 0;
                float.TryParse(txtB.Text, out bF);
                int bVal = (int)Math.Round(bF);
                if (bVal > sldrB.Maximum) bVal = sldrB.Maximum;
                else if (bVal < sldrB.Minimum) bVal = sldrB.Minimum;
                sldrB.Value = bVal;

                this.EnableEvents = true;
                // A Color is built from the clamped integers, so typing 300 reports 255. A Vector3
                // uses the raw parsed floats, so 142.7 is reported as 142.7 even though its slider
                // stops at 100.
                if(prop.type == typeof(System.Drawing.Color))
                {
                    owner.UpdateValue(prop, System.Drawing.Color.FromArgb(rVal, gVal, bVal));
                }
                else if(prop.type == typeof(Vector3))
                {
                    owner.UpdateValue(prop, new Vector3(rF,gF,bF));
                }
            }
        }
        /// <summary>
        /// Copies the integer slider positions into the text boxes with handlers detached, then
        /// reports the value.
        /// </summary>
        private void sldr_ValueChanged(object sender, EventArgs e)
        {
            if (prop != null)
            {
                this.EnableEvents = false;

                txtR.Text = sldrR.Value.ToString();
                txtG.Text = sldrG.Value.ToString();
                txtB.Text = sldrB.Value.ToString();

                this.EnableEvents = true;
                if (prop.type == typeof(System.Drawing.Color))
                {
                    owner.UpdateValue(prop, System.Drawing.Color.FromArgb(sldrR.Value, sldrG.Value, sldrB.Value));
                }
                else if (prop.type == typeof(Vector3))
                {
                    // Sliders hold only integers, so a Vector3 reported here has whole-number
                    // components. Dragging X to 42 reports 42 even if the text box held 41.6 just
                    // before.
                    owner.UpdateValue(prop, new Vector3(sldrR.Value, sldrG.Value, sldrB.Value));
                }
            }
        }
        /// <summary>
        /// Passes the current text, the typed key, the caret position and the selection length to
        /// StringHelper.SuppressTextboxKeyPressCheck. A true result sets e.Handled, so the
        /// character is not entered.
        /// </summary>
        private void txtInput_Int_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBoxX textBox = (sender as TextBoxX);

            // The decimal separator and minus sign are the first character of the project's
            // culture strings.
            char decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            char negSep = Project.Project.Instance.CultureNegativeSign[0];

            if (StringHelper.SuppressTextboxKeyPressCheck(textBox.Text ?? "", //Current text in the textbox
                e.KeyChar, //New character that was input
                textBox.SelectionStart, //index where the new character was placed (Just pass it the location of where the cuser is currently typing)
                textBox.SelectionLength, //Length of the selected text
                decSep, //Character used as a decimal seperator in the current culture.
                negSep, //Character used as the negative sign in the current culture.
                false,//Flag for if the textbox is a decimal only textbox (Expects only positive Base10 values)
                false//Flag for if the textbox accepts decimals (Is this an integer only textbox?  Are decimals allowed?)
                ))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Same check as txtInput_Int_KeyPress, except that the last argument is true, so decimal
        /// input is allowed for Vector3 components.
        /// </summary>
        private void txtInput_Float_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBoxX textBox = (sender as TextBoxX);

            char decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            char negSep = Project.Project.Instance.CultureNegativeSign[0];

            if (StringHelper.SuppressTextboxKeyPressCheck(textBox.Text ?? "", //Current text in the textbox
                e.KeyChar, //New character that was input
                textBox.SelectionStart, //index where the new character was placed (Just pass it the location of where the cuser is currently typing)
                textBox.SelectionLength, //Length of the selected text
                decSep, //Character used as a decimal seperator in the current culture.
                negSep, //Character used as the negative sign in the current culture.
                false,//Flag for if the textbox is a decimal only textbox (Expects only positive Base10 values)
                true//Flag for if the textbox accepts decimals (Is this an integer only textbox?  Are decimals allowed?)
                ))
            {
                e.Handled = true;
            }
        }
    }
}
