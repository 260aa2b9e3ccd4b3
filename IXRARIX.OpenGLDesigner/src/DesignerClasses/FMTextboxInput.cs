/*
 * Lets the user edit one string or numeric face-material property in a single textbox and passes
 * the result to the owner form's UpdateValue when the box loses focus. The constructor fills in
 * the text and, for editable properties, attaches numeric key filters and turns on the focus
 * handler through EnableEvents; otherwise it makes the box read-only. On focus loss, strings pass
 * through unchanged, while numbers are parsed, clamped to the range of their min/max subclass and
 * written back only if clamped. Deref detaches the handler and clears the references.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses {
    /// <summary>
    /// Gets different kinds of text from the user depending on the property type
    /// </summary>
    public class FMTextboxInput : UserControl, IFMPropInput {
        /// <summary>
        /// Form whose UpdateValue receives each committed value; null after Deref.
        /// </summary>
        public frmFaceMatEdit owner;
        /// <summary>
        /// Property being edited, whose type selects the parse branch. Once it is null, the
        /// LostFocus handler does nothing.
        /// </summary>
        public FMProp prop;
        /// <summary>
        /// Records whether the LostFocus handler is attached; change it through EnableEvents.
        /// </summary>
        public bool _EnableEvents;
        private IContainer components;
        private DevComponents.DotNetBar.LabelX lblName;
        private TableLayoutPanel tblMain;
        private DevComponents.DotNetBar.Controls.TextBoxX txtInput;

        private FMTextboxInput() {
            InitializeComponent();
        }
        public FMTextboxInput(frmFaceMatEdit Owner, FMProp Prop, object InitialValue) {
            InitializeComponent();

            prop = Prop;
            owner = Owner;

            lblName.Text = (Prop.name ?? "Name") + ":";

            // Key filters are attached only with a non-null InitialValue and an int, float or
            // double type, so string properties get none.
            if(Prop.allowEdit) {
                if(InitialValue != null) {
                    txtInput.Text = InitialValue.ToString();

                    if(prop.type == typeof(int)) {
                        txtInput.KeyPress += txtInput_Int_KeyPress;
                    } else if(prop.type == typeof(float) || prop.type == typeof(double)) {
                        txtInput.KeyPress += txtInput_Float_KeyPress;
                    }
                }
                EnableEvents = true;
            } else {
                // A null InitialValue shows as empty text in the read-only box.
                txtInput.Text = InitialValue?.ToString() ?? "";
                txtInput.ReadOnly = true;
            }
        }

        #region Events

        /// <summary>
        /// Does nothing when the value already matches, which keeps LostFocus from being subscribed
        /// twice.
        /// </summary>
        public bool EnableEvents {
            get {
                return _EnableEvents;
            }
            set {
                if(value && (!_EnableEvents)) {
                    _EnableEvents = true;
                    txtInput.LostFocus += txtInput_LostFocus;
                } else if(!value && _EnableEvents) {
                    _EnableEvents = false;
                    txtInput.LostFocus -= txtInput_LostFocus;
                }
            }
        }

        /// <summary>
        /// Detaches the handler and drops the references; any later event finds prop null and
        /// returns.
        /// </summary>
        public void Deref() {
            EnableEvents = false;
            owner = null;
            prop = null;
        }

        /// <summary>
        /// String values are sent as typed. For numbers, a failed parse leaves 0, which is then
        /// clamped: with a range of 1..100, the text abc becomes 1 and is written back. In-range
        /// text such as 007 stays as typed while 7 is sent.
        /// </summary>
        private void txtInput_LostFocus(object sender, EventArgs e) {
            if(prop != null) {
                bool isTooSmallOrLarge = false;
                if(prop.type == typeof(string)) {
                    owner.UpdateValue(prop, txtInput.Text);
                } else if(prop.type == typeof(float)) {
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

                        // The text is written back only when clamping changed the value, so the
                        // user's in-range formatting is kept.
                        if(isTooSmallOrLarge) {
                            EnableEvents = false;
                            txtInput.Text = val.ToString();
                            EnableEvents = true;
                        }
                    }
                    // Sent even without a float min/max subclass, in which case the value is not
                    // clamped.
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
                        if(isTooSmallOrLarge) {
                            EnableEvents = false;
                            txtInput.Text = val.ToString();
                            EnableEvents = true;
                        }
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
                        if(isTooSmallOrLarge) {
                            EnableEvents = false;
                            txtInput.Text = val.ToString();
                            EnableEvents = true;
                        }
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
            // Only the first character of each project culture string is passed to the helper.
            char regionSeparator = Project.Project.Instance.CultureNumberDecimalSeprator[0];
            char negSign = Project.Project.Instance.CultureNegativeSign[0];

            // Setting Handled stops the keystroke. This handler differs from the float one only in
            // the final false argument.
            if(Common.StringHelper.SuppressTextboxKeyPressCheck(txtInput.Text ?? "", e.KeyChar, txtInput.SelectionStart, txtInput.SelectionLength, regionSeparator, negSign, AllowNegatives(), false)) {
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

            if(Common.StringHelper.SuppressTextboxKeyPressCheck(txtInput.Text ?? "", e.KeyChar, txtInput.SelectionStart, txtInput.SelectionLength, regionSeparator, negSign, AllowNegatives(), true)) {
                e.Handled = true;
            }
        }


        /// <summary>
        /// Negatives are allowed only when the minimum is below zero. A property without a min/max
        /// subclass, or a null prop, allows them.
        /// </summary>
        private bool AllowNegatives() {
            if(prop is FMFloatMinMaxProp flProp) {
                return flProp.min < 0f;
            } else if(prop is FMIntMinMaxProp intProp) {
                return intProp.min < 0;
            } else if(prop is FMDoubleMinMaxProp dblProp) {
                return dblProp.min < 0;
            }

            return true;
        }
        #endregion

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table docks to fill the control and has a single row, so the whole control is one
        /// textbox high at 29 pixels.
        /// </summary>
        private void InitializeComponent() {
            lblName = new global::DevComponents.DotNetBar.LabelX();
            tblMain = new TableLayoutPanel();
            txtInput = new global::DevComponents.DotNetBar.Controls.TextBoxX();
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
            tblMain.BackColor = System.Drawing.Color.Transparent;
            tblMain.ColumnCount = 2;
            tblMain.ColumnStyles.Add(new ColumnStyle());
            tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblMain.Controls.Add(lblName, 0, 0);
            tblMain.Controls.Add(txtInput, 1, 0);
            tblMain.Dock = DockStyle.Fill;
            tblMain.Location = new System.Drawing.Point(0, 0);
            tblMain.Name = "tblMain";
            tblMain.RowCount = 1;
            tblMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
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
            // FMTextboxInput
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tblMain);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            Name = "FMTextboxInput";
            Size = new System.Drawing.Size(342, 29);
            tblMain.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
