/*
 * Edits a numeric property through either a plain TextBox or a spin-button IntegerInput;
 * DisplayType picks which one on the first uniform render. Every value ends up in txtValue's text.
 * HasPropertyChanges parses that text by the property's type (int, float, or anything else as
 * double), compares it with initialValue and writes it to the selected objects; if the write
 * reports failure, it restores lastValue's text. Commits come from Enter, focus changes, a
 * restartable timer after keystrokes, Clear, and, for a property named Angle, every valid text
 * change. isUpdating guards the handlers while code sets the text.
 */
using DevComponents.Editors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
	public class NumericProperty : BaseProperty
	{
		#region Properties
		/// <summary>
		/// Read only on the first render with a uniform selection, so later changes have no effect
		/// on the layout.
		/// </summary>
		public displayTypes DisplayType { get; set; }
		public int DecimalPlaces { get; set; }
		public int MinValue { get; set; }
		/// <summary>
		/// Min and max apply only to the spin editor; a MaxValue of 0 or less leaves the editor's
		/// maximum untouched.
		/// </summary>
		public int MaxValue { get; set; }
		public int Increment { get; set; }

		#endregion

		/// <summary>
		/// Value last loaded or saved, which parsed input is compared against; it is
		/// double.MinValue while a mixed selection is shown.
		/// </summary>
		protected double initialValue;
		protected bool isInteger;
		protected bool isFloat;
		protected bool isMultipleValues;
		protected bool entered = false;
		/// <summary>
		/// Set when the spin editor changes; every HasPropertyChanges call clears it.
		/// </summary>
		protected bool forceUpdate = false;
		protected bool initialized;
		public enum displayTypes { TextBox, NumericUpDown };

		protected TextHelper textHelper1;
		private System.Windows.Forms.Timer inputTimer;
		/// <summary>
		/// Value written back into the text box when input can't be parsed or a save reports
		/// failure.
		/// </summary>
		private double lastValue;
		private IContainer components;
        private ToolTip toolTip1;
        private Panel panel1;
        private TextBox txtValue;
        private IntegerInput numericTextbox;

        public NumericProperty()
		{
			InitializeComponent();
		}

		public NumericProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly)
			: base(designer, propDesc, obj, forceReadOnly)
		{
			InitializeComponent();
			ApplyLabel(MyProperty.Name);
			// Non-integer values are rounded to this many places when loaded.
			DecimalPlaces = 2;

			Update(MyProperty.Value);

			txtValue.Left = 0;
			txtValue.Top = 1;
			numericTextbox.Left = 0;
			numericTextbox.Top = 0;
			// These two flags pick the parse path in HasPropertyChanges; any other property type
			// is handled as double.
			isInteger = propDesc.PropertyType == typeof(int);
			isFloat = propDesc.PropertyType == typeof(float);

			txtValue.Enabled = !MyProperty.ReadOnly;
			numericTextbox.Enabled = !MyProperty.ReadOnly;
			toolTip1.SetToolTip(txtValue, MyProperty.ToolTip);

			textHelper1 = new TextHelper(txtValue, true);

			txtValue.LostFocus += txtValue_LostFocus;
			txtValue.TextChanged += TxtValue_TextChanged;
			this.SizeChanged += NumericProperty_SizeChanged;
			// Debounce: each keystroke stops and restarts the timer, so a commit fires once typing
			// pauses for TimerInterval.
			inputTimer = new System.Windows.Forms.Timer();
			inputTimer.Interval = TimerInterval;
			inputTimer.Tick += InputTimer_Tick;
		}

		private void InputTimer_Tick(object sender, EventArgs e)
		{
			inputTimer.Stop();
			HasPropertyChanges();
		}

		public override void SetLabelWidth(int lblWidth)
		{
			base.SetLabelWidth(lblWidth);			
			panel1.Location = new Point(lblWidth, panel1.Location.Y);
			panel1.Width = Width - lblWidth - rightPadding;
			// The resize handler ignores its arguments, so it is called directly to refit both
			// editors to the new panel width.
			NumericProperty_SizeChanged(null, null);
		}

		private void NumericProperty_SizeChanged(object sender, EventArgs e)
		{
			txtValue.Width = panel1.Width;
			// The spin editor is kept one pixel narrower than the panel.
			numericTextbox.Width = panel1.Width - 1;
		}

		public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
		{
			base.RenderPropertyValue(value, allSelectionsTheSame);
			isUpdating = true;

			isMultipleValues = !allSelectionsTheSame;
			if (allSelectionsTheSame)
			{
				initialValue = Convert.ToDouble(value);

				// For example, with DecimalPlaces at 2, 1.23456 loads as 1.23.
				if (!isInteger) initialValue = Math.Round(initialValue, DecimalPlaces);

				lastValue = initialValue;
				SetValueUI(initialValue.ToString());

				//setup display type and controls for min/max, etc.
				if (!initialized)
				{
					// This setup runs once, and a render with a mixed selection skips it, so it
					// waits for the first uniform render.
					if (DisplayType == displayTypes.NumericUpDown)
					{
						numericTextbox.BackgroundStyle.BackColor = this.BackColor;
						numericTextbox.BackgroundStyle.BackColor2 = this.BackColor;

						numericTextbox.Increment = Increment;
						numericTextbox.MinValue = MinValue;
						if (MaxValue > 0)
						{
							numericTextbox.MaxValue = MaxValue;
							// The tooltip reads e.g. "Size from 0 to 100" and is only set when a
							// maximum is applied.
							toolTip1.SetToolTip(numericTextbox, string.Format("{0} from {1} to {2}", MyProperty.Name, MinValue.ToString(), MaxValue.ToString()));
						}
					}
					else Project.Project.Instance.settings.ThemeControl(txtValue);

					// Only the editor matching DisplayType stays visible.
					numericTextbox.Visible = DisplayType == displayTypes.NumericUpDown;
					txtValue.Visible = DisplayType == displayTypes.TextBox;
					initialized = true;
				}
			}
			else
			{
				// With double.MinValue as the baseline, any parsed number differs, so whatever is
				// typed over "[...]" gets saved.
				initialValue = double.MinValue;
				SetValueUI("[...]");
			}
			isUpdating = false;
		}

		private void SetValueUI(string value)
		{
			isUpdating = true;
			txtValue.Text = value;
			// In TextBox mode the spin editor is hidden each time the text is set.
			if (DisplayType == displayTypes.NumericUpDown)
				numericTextbox.Text = value;
			else
				numericTextbox.Visible = false;

			isUpdating = false;
		}

		private void txtValue_LostFocus(object sender, EventArgs e)
		{
			HasPropertyChanges();
			entered = false;
		}

		private void TxtValue_TextChanged(object sender, EventArgs e)
		{
			if (isUpdating)
				return;

			// Partial entries such as "-" or "." count as valid so typing can go on. An unchanged
			// number leaves IsValid as it was.
			if (string.IsNullOrEmpty(txtValue.Text) || txtValue.Text == "-" || txtValue.Text == ".")
				IsValid = true;
			else
			{
				double result = 0;
				if (double.TryParse(txtValue.Text, out result))
				{
					if (result != initialValue || forceUpdate)
					{
						ValueChanged = true;
						IsValid = true;
					}
				}
				else
				{
					IsValid = false;
				}
			}
			double angleValue;
			// A property named Angle commits on every valid keystroke instead of waiting for the
			// timer or Enter.
			if (IsValid && MyProperty.Name == "Angle" && double.TryParse(txtValue.Text, out angleValue))
				HasPropertyChanges();
		}

		public override bool HasPropertyChanges()
		{
			double result = 0;
			int resultInt = 0;
			float resultFloat = 0;

			// For an int property, the float test below fails and the double branch is skipped, so
			// control always reaches the final else, which rewrites the box from lastValue. After
			// a successful save that is the new value; input such as "2.5" reverts to the old one.
			if (isInteger && int.TryParse(txtValue.Text, out resultInt))
			{
				if (resultInt != initialValue)
				{
					if (SaveToSelectedObjects(resultInt))
					{
						initialValue = resultInt;
						lastValue = resultInt;
						ValueChanged = false;
					}
					else
					{
						if (!isMultipleValues) txtValue.Text = lastValue.ToString();
					}
				}
			}

			if (isFloat && float.TryParse(txtValue.Text, out resultFloat))
			{
				// Values are compared at 3 decimals: 1.2341 typed over a baseline of 1.2344 rounds
				// to 1.234 on both sides, so nothing is saved.
				if (Math.Round(resultFloat, 3) != Math.Round(initialValue, 3))
				{
					if (SaveToSelectedObjects(resultFloat))
					{
						initialValue = resultFloat;
						lastValue = resultFloat;
						ValueChanged = false;
					}
					else
					{
						if (!isMultipleValues) txtValue.Text = lastValue.ToString();
					}
				}
			}
			else if (!isInteger && !isFloat && double.TryParse(txtValue.Text, out result))
			{
				// Angle is saved even when the value is unchanged.
				if (result != initialValue || MyProperty.Name == "Angle")
				{
					if (SaveToSelectedObjects(result))
					{
						initialValue = result;
						lastValue = result;
						ValueChanged = false;
					}
					else
					{
						if (!isMultipleValues) txtValue.Text = lastValue.ToString();
					}
				}
			}
			else
			{
				if (!isMultipleValues)
				{
					// Unparseable input reverts to the last good value; with multiple selections
					// the text is kept as typed.
					if (isFloat) txtValue.Text = Math.Round(lastValue, 3).ToString();
					else txtValue.Text = lastValue.ToString();
				}
			}
			forceUpdate = false;
			IsValid = true;
			// Always returns false and leaves IsValid true; saving is done as a side effect.
			return false;
		}

		private void numericTextbox_ValueChanged_1(object sender, EventArgs e)
		{
			if (isUpdating)
				return;
			// SetValueUI raises isUpdating, so TxtValue_TextChanged ignores this write. The
			// spinner value lands in txtValue, the only text HasPropertyChanges reads.
			SetValueUI(this.numericTextbox.Value.ToString());
			forceUpdate = true;
		}

		/// <summary>
		/// Wired to both Leave and GotFocus of the spin editor, so it commits on entering as well
		/// as on leaving.
		/// </summary>
		private void numericTextbox_Leave_1(object sender, EventArgs e)
		{
			HasPropertyChanges();
		}

		private void numericTextbox_MouseUp(object sender, MouseEventArgs e)
		{

		}

		private void numericTextbox_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter commits at once; any other key restarts the debounce timer, but only while the
			// current input is valid.
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
			{
				HasPropertyChanges();
				return;
			}



			inputTimer.Stop();
			if (IsValid)
				inputTimer.Start();
		}

		private void txtValue_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
			{
				HasPropertyChanges();
				return;
			}
			else if (e.KeyCode == Keys.Left)
			{
				// Arrow keys move the caret by hand and return early, so they never restart the
				// timer.
				if (txtValue.SelectionLength > 0)
				{
					// cancel selection
					txtValue.SelectionLength = 0;
				}
				else if (txtValue.SelectionStart > 0)
				{
					// move caret to the left
					txtValue.SelectionStart--;
				}
				return;
			}
			else if (e.KeyCode == Keys.Right)
			{
				if (txtValue.SelectionLength > 0)
				{
					// cancel selection
					txtValue.SelectionStart = txtValue.SelectionStart + txtValue.SelectionLength;
					txtValue.SelectionLength = 0;
				}
				else
				{
					txtValue.SelectionStart++;
				}
				return;
			}

			inputTimer.Stop();
			if (IsValid)
				inputTimer.Start();
		}

		public void Select_txtValue()
		{
			// Focuses the text box and selects all its text so that typing replaces the value.
			if (txtValue != null)
			{
				txtValue.Focus();
				txtValue.SelectAll();
			}
		}

		public override void Clear()
		{
			// A pending timed commit is flushed now instead of being dropped.
			if (inputTimer.Enabled)
			{
				inputTimer.Stop();
				InputTimer_Tick(null, null);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.numericTextbox = new DevComponents.Editors.IntegerInput();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericTextbox)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.numericTextbox);
			this.panel1.Controls.Add(this.txtValue);
			this.panel1.Location = new System.Drawing.Point(128, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(183, 28);
			this.panel1.TabIndex = 9;
			// 
			// numericTextbox
			// 
			// 
			// 
			// 
            this.numericTextbox.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numericTextbox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.numericTextbox.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.numericTextbox.InputHorizontalAlignment = DevComponents.Editors.eHorizontalAlignment.Left;
            this.numericTextbox.Location = new System.Drawing.Point(52, 4);
            this.numericTextbox.Name = "numericTextbox";
            this.numericTextbox.ShowUpDown = true;
            this.numericTextbox.Size = new System.Drawing.Size(80, 23);
            this.numericTextbox.TabIndex = 10;
            this.numericTextbox.Value = 1;
            this.numericTextbox.ValueChanged += new System.EventHandler(this.numericTextbox_ValueChanged_1);
            this.numericTextbox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.numericTextbox_KeyDown);
            this.numericTextbox.Leave += new System.EventHandler(this.numericTextbox_Leave_1);
            this.numericTextbox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericTextbox_MouseUp);
            this.numericTextbox.GotFocus += new System.EventHandler(this.numericTextbox_Leave_1);
            // 
            // txtValue
            // 
            this.txtValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtValue.ForeColor = System.Drawing.Color.White;
            this.txtValue.Location = new System.Drawing.Point(3, 3);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(43, 23);
            this.txtValue.TabIndex = 8;
            this.txtValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtValue_KeyDown);
            // 
            // NumericProperty
            //             
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.Name = "NumericProperty";
            this.Size = new System.Drawing.Size(314, 30);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericTextbox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
