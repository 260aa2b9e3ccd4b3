/*
 * Edits a Font-valued property with a drop-down button that hosts a FontPanel, plus a text box for
 * the point size. RenderPropertyValue loads the value into both initialFont and currentFont. Edits
 * from the panel or the size box replace currentFont, and HasPropertyChanges compares it with
 * initialFont. When any part differs, it writes the font to the selected objects and makes it the
 * new baseline. The button caption shows the font name clipped to fit, or "[...]" when the
 * selection holds different values.
 */
using DevComponents.DotNetBar;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
	public class FontProperty : BaseProperty
	{
		/// <summary>
		/// Baseline for change detection; it is replaced by currentFont after each save and is null
		/// while no value is shown.
		/// </summary>
		protected System.Drawing.Font initialFont;
		protected System.Drawing.Font currentFont;
		public FontPanel fontPanel;

		protected TextHelper textHelper1;
		private System.ComponentModel.IContainer components;
		private DevComponents.DotNetBar.ButtonX btnFont;
		private DevComponents.DotNetBar.ControlContainerItem controlContainerItem1;
		private DevComponents.DotNetBar.Controls.TextBoxX txtSize;
		private Panel panel1;
		/// <summary>
		/// Set by RenderPropertyValue; CheckFontName uses it to choose between showing the name and
		/// showing "[...]".
		/// </summary>
		private bool allSelectionsTheSame = true;

		public FontProperty()
		{
			InitializeComponent();
		}

		public FontProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly)
			: base(designer, propDesc, obj, forceReadOnly)
		{
			InitializeComponent();

			// The panel goes inside the button's container item, so it opens as the button's
			// drop-down.
			fontPanel = new FontPanel(Project.Project.Instance.settings);
			controlContainerItem1.Control = fontPanel;
			textHelper1 = new TextHelper(txtSize, true);
			// Size limits given to the helper for the size box: 0.001 to 100.
			textHelper1.MinValue = 0.001f;
			textHelper1.MaxValue = 100;

			ApplyLabel(MyProperty.Name);

			fontPanel.FontPanelChanged += FontPanel_FontPanelChanged;
			txtSize.LostFocus += TxtSize_LostFocus;
			// Re-clipping the caption on every layout pass keeps the name fitting the button's
			// current width.
			btnFont.Layout += btnFont_SizeChanged;
		}

		private void TxtSize_LostFocus(object sender, EventArgs e)
		{
			isUpdating = true;
			float newSize = currentFont.Size;
			// If parsing fails, TryParse sets newSize to 0. The Font constructor then throws for a
			// non-positive size, and the catch puts the old size back in the box.
			float.TryParse(txtSize.Text, out newSize);
			try
			{
				currentFont = new Font(currentFont.FontFamily, (float)newSize, currentFont.Style);
			}
			catch
			{
				txtSize.Text = currentFont.Size.ToString();
			}
			// Saves only when the rebuilt font differs from initialFont; the panel is then synced
			// so it shows the new size.
			HasPropertyChanges();
			fontPanel.SetFontToPanel(currentFont);
			isUpdating = false;
		}

		public override void SetLabelWidth(int lblWidth)
		{
			base.SetLabelWidth(lblWidth);
			// The panel starts right after the label and stretches to the control's right edge
			// less rightPadding.
			panel1.Location = new Point(lblWidth, panel1.Location.Y);
			panel1.Width = Width - lblWidth - rightPadding;
		}

		private void FontPanel_FontPanelChanged(Font fnt)
		{
			isUpdating = true;
			// Takes the panel's font as it is, refreshes the caption and commits at once.
			currentFont = fnt;
			CheckFontName();
			HasPropertyChanges();
			isUpdating = false;
		}

		public override void Update(object obj)
		{
			Font fntTemp = (Font)obj;
			fontPanel.SetFontToPanel(fntTemp);
		}

		public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
		{
			if (value != null)
			{
				base.RenderPropertyValue(value, allSelectionsTheSame);
				initialFont = (Font)MyProperty.Value;
				currentFont = (Font)MyProperty.Value;
				// Bold and italic buttons show as pressed only for a uniform selection whose font
				// has that style.
				fontPanel.UpdateButtons(allSelectionsTheSame && initialFont.Bold, allSelectionsTheSame && initialFont.Italic);
				this.allSelectionsTheSame = allSelectionsTheSame;

				fontPanel.Enabled = true;
				txtSize.Enabled = true;

				if (allSelectionsTheSame)
				{
					txtSize.Text = initialFont.Size.ToString();
				}
				else
				{
					// The flag is raised around clearing the size box so that handlers checking
					// isUpdating ignore this change.
					isUpdating = true;
					txtSize.Text = "";
					isUpdating = false;
				}

				Update(MyProperty.Value);
			}
			else
			{
				// A null value disables both editors and clears their contents.
				initialFont = null;
				currentFont = null;
				fontPanel.Enabled = false;
				txtSize.Enabled = false;
				fontPanel.UpdateButtons(false, false);
				txtSize.Text = "";
			}
		}


		public override bool HasPropertyChanges()
		{
			// Any difference in family, size, bold or style triggers a save. Afterwards
			// currentFont becomes the baseline, so a second call with no edit saves nothing.
			if (!currentFont.FontFamily.Equals(initialFont.FontFamily) || !currentFont.Size.Equals(initialFont.Size) || !currentFont.Bold.Equals(initialFont.Bold) || !currentFont.Style.Equals(initialFont.Style))
			{
				SaveToSelectedObjects(currentFont);
				ValueChanged = false;
				initialFont = currentFont;

				txtSize.Text = currentFont.Size.ToString();
			}
			IsValid = true;
			// Always reports no pending changes, since any save has already happened above.
			return false;
		}

		private void cmbSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isUpdating)
				return;

			try
			{
				// The rebuilt font is always Regular. Text that won't parse makes float.Parse
				// throw, and the box is reset to "2".
				System.Drawing.FontStyle newStyle = System.Drawing.FontStyle.Regular;
				System.Drawing.Font fnt = new Font(currentFont.FontFamily, float.Parse(txtSize.Text), newStyle);
				currentFont = fnt;
				fontPanel.SetFontToPanel(fnt);
				HasPropertyChanges();
			}
			catch (Exception)
			{
				txtSize.Text = "2";
			}
		}

		public void CheckFontName()
		{
			string value;
			if (currentFont != null)
			{
				if (allSelectionsTheSame)
				{
					using (Graphics grfx = btnFont.CreateGraphics())
					{
						value = currentFont.Name; //Name

						float size = grfx.MeasureString(value, btnFont.Font).Width;
						// Drops one trailing character per pass until the measured width fits
						// within the button's display width less 12 pixels. For example, with a
						// 120-pixel display area the name loses characters until it measures 108
						// or less; below two characters the caption is left blank.
						while (size > btnFont.DisplayRectangle.Width - 12)
						{
							value = value.Substring(0, value.Length - 1);
							size = grfx.MeasureString(value, btnFont.Font).Width;
							if (value.Length < 2)
							{
								value = "";
								break;
							}
						}
						btnFont.Text = value;
					}
				}
				else
				{
					btnFont.Text = "[...]";
				}
			}
		}

		private void btnFont_SizeChanged(object sender, EventArgs e)
		{
			CheckFontName();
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
            this.btnFont = new DevComponents.DotNetBar.ButtonX();
            this.controlContainerItem1 = new DevComponents.DotNetBar.ControlContainerItem();
            this.txtSize = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnFont
            // 
            this.btnFont.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnFont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.btnFont.AutoExpandOnClick = true;
            this.btnFont.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnFont.Location = new System.Drawing.Point(0, 2);
            this.btnFont.MinimumSize = new System.Drawing.Size(11, 11);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(120, 23);
            this.btnFont.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnFont.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.controlContainerItem1});
            this.btnFont.TabIndex = 0;
            this.btnFont.Text = "Font";
            // 
            // controlContainerItem1
            // 
            this.controlContainerItem1.AllowItemResize = false;
            this.controlContainerItem1.GlobalItem = false;
            this.controlContainerItem1.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.controlContainerItem1.Name = "controlContainerItem1";
            // 
            // txtSize
            // 
            this.txtSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSize.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtSize.Border.Class = "TextBoxBorder";
            this.txtSize.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSize.DisabledBackColor = System.Drawing.Color.White;
            this.txtSize.ForeColor = System.Drawing.Color.Black;
            this.txtSize.Location = new System.Drawing.Point(125, 2);
            this.txtSize.Name = "txtSize";
            this.txtSize.PreventEnterBeep = true;
            this.txtSize.Size = new System.Drawing.Size(40, 23);
            this.txtSize.TabIndex = 9;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.txtSize);
            this.panel1.Controls.Add(this.btnFont);
            this.panel1.Location = new System.Drawing.Point(128, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(166, 28);
            this.panel1.TabIndex = 10;
            // 
            // FontProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FontProperty";
            this.Size = new System.Drawing.Size(297, 32);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
