/*
 * Edits a fill style in a property-panel row, using a colour picker for RGB and a combo box for
 * opacity in steps of 10 percent. RenderPropertyValue loads a value into the controls while
 * isUpdating is set, so the change events it raises save nothing. A colour pick, a combo selection
 * or the combo losing focus each lead to HasPropertyChanges. That method builds a new FillStyle
 * from the picker's RGB and the combo's percentage, saves it when it differs, and adds newly
 * picked colours to the recent-colours list. initialValue holds the last rendered or saved value
 * and is the baseline for each comparison.
 */
namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    using Point = System.Drawing.Point;
    using DevComponents.DotNetBar.Controls;
    using Drawing;
    using IXRARIX.Common;
    using IXRARIX.Project;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class FillstyleProperty : BaseProperty
    {
        private IContainer components;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbWeight;
        protected IXRARIX.BaseDesigner.Drawing.FillStyle initialValue;
        protected bool isMultipleValues;
        private Panel panel1;
        private DevComponents.DotNetBar.ColorPickerButton colorPickerButton1;
        private ToolTip toolTip1;

        protected List<int> valueList;

        public FillstyleProperty()
        {
            this.InitializeComponent();
        }

        public FillstyleProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            this.InitializeComponent();
            this.panel1.BackColor = Project.Project.Instance.settings.PanelBackground;
            // Command-type properties use the accent colour on both the panel and the picker
            // instead of the panel background.
            if (this.PropertyType == BaseProperty.PropertyTypes.Command)
            {
                this.panel1.BackColor = Project.Project.Instance.settings.AccentColor;
            }
            else
            {
                this.panel1.BackColor = Project.Project.Instance.settings.PanelBackground;
            }

            this.colorPickerButton1.BackColor = Project.Project.Instance.settings.PanelBackground;
            this.colorPickerButton1.ForeColor = Project.Project.Instance.settings.FontColor;
            if (this.PropertyType == BaseProperty.PropertyTypes.Command)
            {
                this.colorPickerButton1.BackColor = Project.Project.Instance.settings.AccentColor;
            }
            this.colorPickerButton1.SelectedColorChanged += new System.EventHandler(ColorPickerButton1_SelectedColorChanged);
            
            Project.Project.Instance.settings.ThemeControl(cmbWeight);
            this.ApplyLabel(this.MyProperty.Name);
            this.Update(this.MyProperty.Value);
            this.toolTip1.SetToolTip(this.cmbWeight, "Opacity");

            // Adds eleven items, from 0% to 100% in steps of 10, so an item's index is its percent
            // divided by 10; RenderPropertyValue selects items by that index.
            for (int i = 0; i <= 100; i += 10)
            {
                cmbWeight.Items.Add(i.ToString() + "%");
            }

            this.colorPickerButton1.Enabled = !this.MyProperty.ReadOnly;
            this.cmbWeight.Enabled = !this.MyProperty.ReadOnly;
            this.cmbWeight.Top = 0;

            this.colorPickerButton1.Top = 0;
            this.colorPickerButton1.Left = 0;

            this.SizeChanged += NumericProperty_SizeChanged;

            // Both a selection and leaving the box run the change check, so a percentage typed by
            // hand is picked up on focus loss.
            this.cmbWeight.SelectedIndexChanged += CmbWeight_LostFocus;
            this.cmbWeight.LostFocus += CmbWeight_LostFocus;

            Common.ColorHelper.SetRecentColors(this.colorPickerButton1);
        }

        public void SetColorText()
        {
            string dir = "";
            Color c = colorPickerButton1.SelectedColor;
            // AllValuesTheSame comes from the base class; a mixed selection shows "[...]" on the
            // button, while the tooltip always shows the picked colour's RGB.
            if (!AllValuesTheSame)
            {
                dir = "[...]";
            }
            this.colorPickerButton1.Text = dir;
            this.colorPickerButton1.Tooltip = string.Format("RGB: {0}, {1}, {2}", c.R, c.G, c.B);
        }

        /// <summary>
        /// Returns the name of the first non-system known colour with the same ARGB value, or null
        /// when none matches.
        /// </summary>
        private string GetColorName(Color c)
        {
            string name = null;                 
            foreach (KnownColor knownColor in Enum.GetValues(typeof(KnownColor)))
            {
                Color clr = Color.FromKnownColor(knownColor);
                if (c.ToArgb() == clr.ToArgb()
                    && !clr.IsSystemColor)
                {
                    name = clr.Name;
                    break;
                }
            }
            if (c == Color.Black) name = "Black";
            return name;
        }

        private void CmbWeight_LostFocus(object sender, EventArgs e)
        {
            this.HasPropertyChanges();
        }

        private double GetOpacity()
        {
            // Converts alpha to a fraction rounded to two places, e.g. A=64 gives 0.25098, then
            // 25, then 0.25.
            return Math.Round((initialValue.Solid.A / 255.0) * 100) / 100.0;
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);

            // isUpdating makes HasPropertyChanges return at once while the controls below are
            // being set.
            isUpdating = true;
            isMultipleValues = !allSelectionsTheSame;

            this.valueList = new List<int>();
            try
            {
                this.initialValue = (IXRARIX.BaseDesigner.Drawing.FillStyle)value;
                if (allSelectionsTheSame)
                {
                    // The picker holds only RGB; alpha is represented by the opacity combo.
                    colorPickerButton1.SelectedColor = Color.FromArgb(initialValue.Solid.R, initialValue.Solid.G, initialValue.Solid.B);
                    var opacity = GetOpacity();
                    // A whole multiple of 10 selects the matching item, e.g. 0.5 gives index 5
                    // ("50%"); other values are written as text, e.g. 0.25 gives "25%".
                    if (100 * opacity % 10 == 0)
                    {
                        try
                        {
                            cmbWeight.SelectedIndex = (int)(100 * opacity) / 10;
                        }
                        catch (Exception)
                        {
                            // Used when the computed index is not in the list; the number is
                            // written as text instead.
                            cmbWeight.Text = ((int)(100 * opacity)).ToString();
                        }
                        
                    }
                    else
                    
                        cmbWeight.Text = String.Format("{0}%", ((int)Math.Round(100*opacity)).ToString());
                }

                this.SetColorText();
            }
            catch (Exception e)
            {
                // Any failure, such as a value that is not a FillStyle, is reported through the
                // designer UI and not rethrown.
                designer.UI.HandleError("Cannot set property", e, "");
            }

            // Clearing ValueChanged makes the value just rendered count as unchanged.
            this.ValueChanged = false;
            this.isUpdating = false;
        }

        private void txtValue_LostFocus(object sender, EventArgs e)
        {
            this.HasPropertyChanges();
        }

        private void ColorPickerButton1_SelectedColorChanged(object sender, EventArgs e)
        {
            this.ValueChanged = true;
            this.HasPropertyChanges();
        }

        public override bool HasPropertyChanges()
        {
            if (isUpdating)
            {
                return false;
            }

            int result = 0;
            // Unparseable text falls back to the current opacity, and the result is then clamped
            // to the range 0 to 100.
            if (!int.TryParse(cmbWeight.Text.Replace("%", ""), out result))
            {
                result = (int)Math.Round(GetOpacity() * 100);
            }

            if (result > 100)
            {
                result = 100;
            }

            if (result < 0)
            {
                result = 0;
            }
            bool hasFill = true;

            // Percent to alpha truncates, e.g. 50 gives 127.5, stored as 127, and 25 gives 63.
            int alpha = (int)((result / 100.0) * 255);

            var tempColor = Color.FromArgb(alpha, colorPickerButton1.SelectedColor.R, colorPickerButton1.SelectedColor.G, colorPickerButton1.SelectedColor.B);

            bool fillChanged = false;

            // Zero opacity is saved as no fill, while Solid keeps the picked RGB with alpha 0.
            if(result ==0 || tempColor == Color.Empty)
            {
                hasFill = false;
            }
            else
            {
                // Only RGB is compared here, so a change of opacity alone adds no recent colour.
                fillChanged = !(initialValue.Solid.R == tempColor.R && initialValue.Solid.G == tempColor.G && initialValue.Solid.B == tempColor.B);
            }

            var newValue = new IXRARIX.BaseDesigner.Drawing.FillStyle() { hasFill = hasFill, Solid = tempColor };
            // The full ARGB and the fill flag are compared, so re-rendering an unchanged value
            // writes nothing; a colour picked on a mixed selection is written even when it equals
            // the shown value. initialValue then tracks what was saved.
            if (newValue.hasFill != initialValue.hasFill || newValue.Solid != initialValue.Solid || (isMultipleValues && this.ValueChanged))
            {
                this.SaveToSelectedObjects(newValue);

                this.initialValue = newValue;

                this.ValueChanged = false;
            }

            this.SetColorText();

            
            if(fillChanged)
            {
                // Stores the new colour and refreshes the picker's recent list so it shows at
                // once.
                Common.ColorHelper.AddRecentColor(tempColor);
                Common.ColorHelper.SetRecentColors(this.colorPickerButton1);
            }
            
            
            return false;
        }

        /// <summary>
        /// The picker takes the panel width minus the combo, the inset and 4 more pixels; the combo
        /// sits just after it. For example, a 210-pixel panel with a 72-pixel combo gives a
        /// 129-pixel picker and a combo left edge of 134.
        /// </summary>
        private void NumericProperty_SizeChanged(object sender, EventArgs e)
        {
            int inset = 5;

            this.dpiScale = 1f;

            this.colorPickerButton1.Width = (int)((panel1.Width / this.dpiScale) - (this.cmbWeight.Width + inset + 4));

            this.cmbWeight.Left = this.colorPickerButton1.Width + inset;

        }

        /// <summary>
        /// The value panel starts where the label ends and fills the rest of the row.
        /// </summary>
        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);

            this.panel1.Location = new Point(lblWidth, this.panel1.Location.Y);
            this.panel1.Width = this.Width - lblWidth;
        }

        /// <summary>
        /// The tooltip is created inside components, so it is freed here along with the container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FillstyleProperty));
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbWeight = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.colorPickerButton1 = new DevComponents.DotNetBar.ColorPickerButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // panel1
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.colorPickerButton1);
            this.panel1.Controls.Add(this.cmbWeight);
            this.panel1.Location = new System.Drawing.Point(192, 4);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(210, 42);
            this.panel1.TabIndex = 10;
            // cmbWeight
            this.cmbWeight.DisplayMember = "Text";
            this.cmbWeight.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbWeight.ForeColor = System.Drawing.Color.Black;
            this.cmbWeight.FormattingEnabled = true;
            this.cmbWeight.ItemHeight = 26;
            this.cmbWeight.Location = new System.Drawing.Point(134, 4);
            this.cmbWeight.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cmbWeight.Name = "cmbWeight";
            this.cmbWeight.Size = new System.Drawing.Size(72, 32);
            this.cmbWeight.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.cmbWeight.TabIndex = 1;
            // colorPickerButton1
            this.colorPickerButton1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colorPickerButton1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.colorPickerButton1.AutoExpandOnClick = true;
            this.colorPickerButton1.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.colorPickerButton1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colorPickerButton1.Image = ((System.Drawing.Image)(resources.GetObject("colorPickerButton1.Image")));
            this.colorPickerButton1.Location = new System.Drawing.Point(10, 4);
            this.colorPickerButton1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.colorPickerButton1.Name = "colorPickerButton1";
            this.colorPickerButton1.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.colorPickerButton1.Size = new System.Drawing.Size(116, 34);
            this.colorPickerButton1.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.colorPickerButton1.TabIndex = 12;
            this.colorPickerButton1.Text = "Color";
            this.colorPickerButton1.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // fillstyleProperty
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Name = "fillstyleProperty";
            this.Size = new System.Drawing.Size(402, 48);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
