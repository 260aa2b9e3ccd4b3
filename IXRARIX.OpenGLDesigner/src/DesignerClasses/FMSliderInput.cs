/*
 * Lets the user edit one numeric face-material property through a slider and a textbox that mirror
 * each other, clamped to the range of its min/max property subclass. The constructor copies the
 * range and starting value onto the slider, attaches key filters for editable properties and then
 * turns on the change handlers through EnableEvents. Moving the slider writes its integer into the
 * textbox and passes it to the owner form's UpdateValue. Leaving the textbox parses and clamps the
 * text, moves the slider and passes the parsed value. Inside the handlers, programmatic writes are
 * wrapped in EnableEvents false/true so they do not set off the other handler.
 */
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses {
    /// <summary>
    /// Control that allows a slider to be used to input a value for an FMFloatProp - since they are a fixed range.
    /// Also allows a textbox to be used, but the textbox validation only works against the range entered.
    /// </summary>
    public class FMSliderInput : UserControl, IFMPropInput {
        /// <summary>
        /// Form whose UpdateValue receives each committed value; cleared by Deref.
        /// </summary>
        public frmFaceMatEdit owner;
        /// <summary>
        /// Property being edited: its type picks the parse branch and its min/max subclass supplies
        /// the range. It is null after Deref, which turns both change handlers into no-ops.
        /// </summary>
        public FMProp prop;
        /// <summary>
        /// Records whether the LostFocus and ValueChanged handlers are attached; change it through
        /// EnableEvents so the flag and the subscriptions stay in step.
        /// </summary>
        public bool _EnableEvents;
        private IContainer components;
        private DevComponents.DotNetBar.LabelX lblName;
        private TableLayoutPanel tblMain;
        private DevComponents.DotNetBar.Controls.TextBoxX txtInput;
        private DevComponents.DotNetBar.Controls.Slider sldrInput;

        private FMSliderInput() {
            InitializeComponent();
        }

        public FMSliderInput(frmFaceMatEdit Owner, FMProp Prop, object InitialValue) {
            InitializeComponent();

            prop = Prop;
            owner = Owner;

            lblName.Text = (Prop.name ?? "Name") + ":";

            // The slider holds only integers, so float and double bounds go through Math.Round,
            // which rounds halves to even: a min of 0.5 becomes 0 and a max of 9.5 becomes 10.
            // InitialValue must box exactly the property's numeric type, because each cast here is
            // an unbox.
            if(Prop is FMFloatMinMaxProp flProp) {
                sldrInput.Minimum = (int)Math.Round(flProp.min);
                sldrInput.Maximum = (int)Math.Round(flProp.max);
                sldrInput.Value = (int)Math.Round((float)InitialValue);
            }else if(Prop is FMDoubleMinMaxProp dblProp) {
                sldrInput.Minimum = (int)Math.Round(dblProp.min);
                sldrInput.Maximum = (int)Math.Round(dblProp.max);
                sldrInput.Value = (int)Math.Round((double)InitialValue);
            }else
            if(Prop is FMIntMinMaxProp intProp) {
                sldrInput.Minimum = intProp.min;
                sldrInput.Maximum = intProp.max;
                sldrInput.Value = (int)InitialValue;
            }

            // Key filters are attached only for an editable property with a non-null InitialValue
            // and an int, float or double type, and they stay attached whatever EnableEvents is
            // set to.
            if (Prop.allowEdit) {
                if (InitialValue != null) {
                    txtInput.Text = InitialValue.ToString();

                    if(prop.type == typeof(int)) {
                        txtInput.KeyPress += txtInput_Int_KeyPress;
                    } else if(prop.type == typeof(float) || prop.type == typeof(double)) {
                        txtInput.KeyPress += txtInput_Float_KeyPress;
                    }
                }
                // Handlers are attached only after the slider and textbox already hold their
                // starting values, so filling them in above sends nothing to the owner.
                EnableEvents = true;
            } else {
                txtInput.ReadOnly = true;
                sldrInput.Enabled = false;
            }
        }

        #region Events

        /// <summary>
        /// Setting the value it already has does nothing, so a repeated true cannot subscribe the
        /// handlers twice and a repeated false cannot unsubscribe handlers that are not attached.
        /// </summary>
        public bool EnableEvents {
            get {
                return _EnableEvents;
            }
            set {
                if(value && (!_EnableEvents)) {
                    _EnableEvents = true;

                    txtInput.LostFocus += txtInput_LostFocus;
                    sldrInput.ValueChanged += sldrInput_ValueChanged;
                } else if(!value && _EnableEvents) {
                    _EnableEvents = false;

                    txtInput.LostFocus -= txtInput_LostFocus;
                    sldrInput.ValueChanged -= sldrInput_ValueChanged;
                }
            }
        }

        /// <summary>
        /// Detaches both handlers and drops the owner and property references; any event that
        /// arrives later finds prop null and returns.
        /// </summary>
        public void Deref() {
            EnableEvents = false;
            owner = null;
            prop = null;
        }

        /// <summary>
        /// The owner always receives the slider's integer, even for float and double properties, so
        /// it gets 3 rather than 3.0f.
        /// </summary>
        private void sldrInput_ValueChanged(object sender, EventArgs e) {
            if(prop != null) {
                EnableEvents = false;
                txtInput.Text = sldrInput.Value.ToString();
                EnableEvents = true;

                owner.UpdateValue(prop, sldrInput.Value);
            }
        }

        /// <summary>
        /// A failed parse leaves val at 0, which is then clamped like any other value. With a range
        /// of 5..10, empty text becomes 5 and is written back, while in-range text stays exactly as
        /// typed.
        /// </summary>
        private void txtInput_LostFocus(object sender, EventArgs e) {
            if(prop != null) {
                bool isTooSmallOrLarge = false;
                if(prop.type == typeof(float)) {
                    float val = 0f;
                    float.TryParse(txtInput.Text, out val);

                    if(prop is FMFloatMinMaxProp flProp) {
                        if(val < flProp.min) {
                            val = flProp.min;
                            isTooSmallOrLarge = true;
                        } else if(val > flProp.max) {
                            val = flProp.max;
                            isTooSmallOrLarge = true;
                        }

                        // Events are off while the slider moves, because ValueChanged would
                        // otherwise overwrite the text with the rounded integer and send that
                        // integer on. Without this, typing 2.6 would store 3 instead of 2.6.
                        EnableEvents = false;
                        sldrInput.Value = (int)Math.Round(val);
                        if (isTooSmallOrLarge) {
                            txtInput.Text = val.ToString();
                        }
                        EnableEvents = true;
                    }
                    // Sent even when prop has no float min/max subclass; in that case there is no
                    // clamping and the slider is not moved.
                    owner.UpdateValue(prop, val);
                } else if(prop.type == typeof(double)) {
                    double val = 0f;
                    double.TryParse(txtInput.Text, out val);

                    if(prop is FMDoubleMinMaxProp dblProp) {
                        if(val < dblProp.min) {
                            val = dblProp.min;
                            isTooSmallOrLarge = true;
                        } else if(val > dblProp.max) {
                            val = dblProp.max;
                            isTooSmallOrLarge = true;
                        }

                        EnableEvents = false;
                        sldrInput.Value = (int)Math.Round(val);
                        if (isTooSmallOrLarge) {
                            txtInput.Text = val.ToString();
                        }
                        EnableEvents = true;
                    }
                    owner.UpdateValue(prop, val);
                } else if(prop.type == typeof(int)) {
                    int val = 0;
                    int.TryParse(txtInput.Text, out val);

                    if(prop is FMIntMinMaxProp intProp) {
                        if(val < intProp.min) {
                            val = intProp.min;
                            isTooSmallOrLarge = true;
                        } else if(val > intProp.max) {
                            val = intProp.max;
                            isTooSmallOrLarge = true;
                        }

                        EnableEvents = false;
                        // An int needs no rounding, so the clamped value goes straight onto the
                        // slider.
                        sldrInput.Value = val;
                        if (isTooSmallOrLarge) {
                            txtInput.Text = val.ToString();
                        }
                        EnableEvents = true;
                    }
                    owner.UpdateValue(prop, val);
                }
            }
        }

        /// <summary>
        /// Makes sure the input character is a number or is the negative, region or decimal character.<br/>
        /// Also, won't allow the negative key if there is already one at the front of the text or if this textbox does not allow negatives.<br/>
        /// The region is not checked for floats. <br/>
        /// </summary>
        private void txtInput_Int_KeyPress(object sender, KeyPressEventArgs e) {
            // Only the first character of the project's decimal-separator and negative-sign
            // strings is passed to the helper.
            char regionSeparator = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            char negSign = Project.Project.Instance.CultureNegativeSign[0];

            // Setting Handled stops the character from reaching the textbox. The final false
            // argument is the only difference from the float handler.
            if(StringHelper.SuppressTextboxKeyPressCheck(txtInput.Text ?? "", e.KeyChar, txtInput.SelectionStart, txtInput.SelectionLength, regionSeparator, negSign, AllowNegatives(), false)){
                e.Handled = true;
            }
        }

        /// <summary>
        /// Makes sure the input character is a number or is the negative, region or decimal character.<br/>
        /// Also, won't allow the negative key if there is already one at the front of the text or if this textbox does not allow negatives.
        /// </summary>
        private void txtInput_Float_KeyPress(object sender, KeyPressEventArgs e) {
            char regionSeparator = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            char negSign = Project.Project.Instance.CultureNegativeSign[0];

            if(StringHelper.SuppressTextboxKeyPressCheck(txtInput.Text ?? "", e.KeyChar, txtInput.SelectionStart, txtInput.SelectionLength, regionSeparator, negSign, AllowNegatives(), true)) {
                e.Handled = true;
            }
        }


        /// <summary>
        /// The negative sign is allowed only when the range minimum is below zero, so a min of 0
        /// gives false. A property without a min/max subclass, or a null prop after Deref, allows
        /// negatives.
        /// </summary>
        private bool AllowNegatives() {
            if(prop is FMFloatMinMaxProp flProp) {
                return flProp.min < 0f;
            }else if(prop is FMIntMinMaxProp intProp){
                return intProp.min < 0;
            }else if(prop is FMDoubleMinMaxProp dblProp) {
                return dblProp.min < 0;
            }

            return true;
        }
        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The slider sits outside the table at y=32, below the label and textbox row, which is why
        /// the control is 64 high instead of 29.
        /// </summary>
        private void InitializeComponent() {
            lblName = new global::DevComponents.DotNetBar.LabelX();
            tblMain = new TableLayoutPanel();
            txtInput = new global::DevComponents.DotNetBar.Controls.TextBoxX();
            sldrInput = new DevComponents.DotNetBar.Controls.Slider();
            tblMain.SuspendLayout();
            SuspendLayout();
            // 
            // lblName
            // 
            lblName.BackgroundStyle.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
            lblName.Location = new System.Drawing.Point(3, 3);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(96, 18);
            lblName.TabIndex = 0;
            lblName.Text = "Name:";
            lblName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // tblMain
            // 
            tblMain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tblMain.BackColor = System.Drawing.Color.Transparent;
            tblMain.ColumnCount = 2;
            tblMain.ColumnStyles.Add(new ColumnStyle());
            tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblMain.Controls.Add(lblName, 0, 0);
            tblMain.Controls.Add(txtInput, 1, 0);
            tblMain.Location = new System.Drawing.Point(0, 0);
            tblMain.Name = "tblMain";
            tblMain.RowCount = 1;
            tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            tblMain.Size = new System.Drawing.Size(342, 29);
            tblMain.TabIndex = 1;
            // 
            // txtInput
            // 
            txtInput.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            txtInput.Border.Class = "TextBoxBorder";
            txtInput.Border.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
            txtInput.DisabledBackColor = System.Drawing.Color.White;
            txtInput.Dock = DockStyle.Fill;
            txtInput.ForeColor = System.Drawing.Color.Black;
            txtInput.Location = new System.Drawing.Point(105, 3);
            txtInput.Name = "txtInput";
            txtInput.PreventEnterBeep = true;
            txtInput.Size = new System.Drawing.Size(234, 23);
            txtInput.TabIndex = 1;
            // 
            // sldrInput
            // 
            sldrInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            sldrInput.BackgroundStyle.CornerType = global::DevComponents.DotNetBar.eCornerType.Square;
            sldrInput.LabelPosition = global::DevComponents.DotNetBar.eSliderLabelPosition.Right;
            sldrInput.LabelVisible = false;
            sldrInput.Location = new System.Drawing.Point(3, 32);
            sldrInput.Name = "sldrInput";
            sldrInput.Size = new System.Drawing.Size(336, 28);
            sldrInput.Style = global::DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            sldrInput.TabIndex = 3;
            sldrInput.Value = 0;
            // 
            // FMSliderInput
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(sldrInput);
            Controls.Add(tblMain);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            Name = "FMSliderInput";
            Size = new System.Drawing.Size(342, 64);
            tblMain.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
