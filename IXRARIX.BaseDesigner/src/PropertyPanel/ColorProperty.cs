/*
 * A property-panel row that edits one Color property of the selected objects with a color picker
 * button. The designer constructor styles the button from project settings, labels it, disables it
 * for read-only properties and hooks its change event. RenderPropertyValue loads the current
 * colour and clears ValueChanged. A pick sets ValueChanged and calls HasPropertyChanges, which
 * saves the colour to the selected objects, adds it to the recent colours and refreshes the
 * button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
	public class ColorProperty : BaseProperty
	{
		/// <summary>
		/// Last colour rendered or saved; HasPropertyChanges compares the picker against it to tell
		/// a real change from a repeat pick.
		/// </summary>
		protected Color initialValue;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private DevComponents.DotNetBar.ColorPickerButton colorPickerButton1;

		public ColorProperty() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public ColorProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer,propDesc,obj, forceReadOnly)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.colorPickerButton1.BackColor = IXRARIX.Project.Project.Instance.settings.PanelBackground;
			this.colorPickerButton1.ForeColor = IXRARIX.Project.Project.Instance.settings.FontColor;
			ApplyLabel(MyProperty.Name);
			this.colorPickerButton1.Enabled = !MyProperty.ReadOnly;
			// Command properties get the accent background, replacing the panel background set
			// above.
			if ( PropertyType == PropertyTypes.Command )
			{
				this.colorPickerButton1.BackColor = IXRARIX.Project.Project.Instance.settings.AccentColor;
			}
			this.colorPickerButton1.SelectedColorChanged += new EventHandler(this.ColorPickerButton1_SelectedColorChanged);
			Common.ColorHelper.SetRecentColors(this.colorPickerButton1);
		}

		public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
		{
			base.RenderPropertyValue(value, allSelectionsTheSame);
			// The stored colour comes from MyProperty.Value, not the value argument. With a mixed
			// selection the picker keeps its previous colour.
			this.initialValue = (Color)MyProperty.Value;
			if ( allSelectionsTheSame )
			{
				this.colorPickerButton1.SelectedColor = this.initialValue;
			}
			this.ValueChanged = false;
			this.SetColorText();
		}
		public void SetColorText()
		{
			string s = "";
			Color c = this.colorPickerButton1.SelectedColor;
			// A mixed selection shows "[...]"; otherwise the text is empty so only the swatch
			// shows. The tooltip always gives the picker's RGB, e.g. (255,128,0) gives "RGB: 255,
			// 128, 0".
			if ( false == this.AllValuesTheSame )
			{
				s = "[...]";
			}
            this.colorPickerButton1.Text = s;
            this.colorPickerButton1.Tooltip = String.Format("RGB: {0}, {1}, {2}", c.R, c.G, c.B);
        }

		public override void SetLabelWidth(int lblWidth)
		{
            base.SetLabelWidth(lblWidth);
            this.colorPickerButton1.Location = new System.Drawing.Point(lblWidth, this.colorPickerButton1.Location.Y);
			// Width is tied to height to make a near-square swatch, e.g. height 34 gives width 35.
			this.colorPickerButton1.Width = this.colorPickerButton1.Height + 1;
			this.colorPickerButton1.ShowSubItems = false;
		}

        /// <summary>
        /// Returns the name of the first non-system known colour with the same ARGB, else null.
        /// Black is set by name after the loop.
        /// </summary>
        private string GetColorName(Color c)
		{
			string r = null;
			Color knownColor;

			foreach (KnownColor kWC in (System.Enum.GetValues(typeof(KnownColor))))
			{
				knownColor = Color.FromKnownColor((KnownColor) kWC);
				if ( c.ToArgb() == knownColor.ToArgb() && !knownColor.IsSystemColor )
				{
					r = knownColor.Name ;
					break;
				}
			}
			if ( c == Color.Black )
			{
                r = "Black";
            }

			return r;
		}
	
        private void ColorPickerButton1_SelectedColorChanged(object sender, EventArgs e)
		{
			this.ValueChanged = true;
			this.HasPropertyChanges();
		}

        public override bool HasPropertyChanges()
		{
			Color selectedColor = this.colorPickerButton1.SelectedColor;

			// Both checks are needed: rendering resets ValueChanged, and picking the colour
			// already shown writes nothing unless the selection is mixed.
			if ( ( selectedColor != this.initialValue || false == this.AllValuesTheSame ) && this.ValueChanged )
			{
				// Rebuilding from the ARGB parts gives an unnamed colour, so later comparisons
				// depend only on the channel values.
				Color c = Color.FromArgb(selectedColor.A,selectedColor.R,selectedColor.G,selectedColor.B);
				this.SaveToSelectedObjects(c);
				this.initialValue = c;
				this.ValueChanged = false;
				this.SetColorText();
                Common.ColorHelper.AddRecentColor(c);
                Common.ColorHelper.SetRecentColors(this.colorPickerButton1);
                return true;
			}
			return false;

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorProperty));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.colorPickerButton1 = new DevComponents.DotNetBar.ColorPickerButton();
            this.SuspendLayout();
            // colorPickerButton1
            this.colorPickerButton1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colorPickerButton1.AutoExpandOnClick = true;
            this.colorPickerButton1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.colorPickerButton1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.colorPickerButton1.Image = ((System.Drawing.Image)(resources.GetObject("colorPickerButton1.Image")));
            this.colorPickerButton1.Location = new System.Drawing.Point(192, 4);
            this.colorPickerButton1.Margin = new System.Windows.Forms.Padding(4);
            this.colorPickerButton1.Name = "colorPickerButton1";
            this.colorPickerButton1.SelectedColorImageRectangle = new System.Drawing.Rectangle(1, 1, 14, 14);
            this.colorPickerButton1.Size = new System.Drawing.Size(190, 34);
            this.colorPickerButton1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.colorPickerButton1.TabIndex = 11;
            this.colorPickerButton1.Text = "Color";
            this.colorPickerButton1.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // ColorProperty
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.colorPickerButton1);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "ColorProperty";
            this.Size = new System.Drawing.Size(387, 48);
            this.Controls.SetChildIndex(this.colorPickerButton1, 0);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

	}
}
