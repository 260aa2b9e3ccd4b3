/*
 * Edits a LineStyle property in the property panel with two combo boxes in one panel. One lists
 * the line-style enum values; the other offers weights 1 to 5 but also accepts typed numbers.
 * RenderPropertyValue refills the style list, selects the current style and weight, and shows a
 * "[...]" style entry when the selected objects differ. Any change in either combo, or the weight
 * box losing focus, runs HasPropertyChanges. That method builds a new LineStyle and saves it only
 * when the style or thickness differs from initialValue. isUpdating keeps rendering from
 * triggering a save.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.Project;
using static IXRARIX.BaseDesigner.PropertyPanel.LinestyleProperty;
using Point = System.Drawing.Point;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public class LinestyleProperty : BaseProperty
    {
        /// <summary>
        /// Index 0..n-1 for each style entry, rebuilt on every render.
        /// </summary>
        protected List<int> valueList;
        protected bool isMultipleValues;
        /// <summary>
        /// Last rendered or saved style; it is the baseline for change detection and the fallback
        /// for invalid input.
        /// </summary>
        protected LineStyle initialValue;
        /// <summary>
        /// The style enum value, used directly as the combo index. This relies on the enum values
        /// running 0, 1, 2… in the order Enum.GetValues lists them.
        /// </summary>
        int initialindex;
        private System.ComponentModel.IContainer components;
        public LinestyleProperty()
            : base()
        {
            InitializeComponent();
        }

        public LinestyleProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly)
            : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();

            panel1.BackColor = Project.Project.Instance.settings.PanelBackground;
            // Command-type properties get the accent color as the panel background.
            if (PropertyType == PropertyTypes.Command)
            {
                panel1.BackColor = Project.Project.Instance.settings.AccentColor;
            }
            else
                panel1.BackColor = Project.Project.Instance.settings.PanelBackground;

            Project.Project.Instance.settings.ThemeControl(cmbStyle);
            Project.Project.Instance.settings.ThemeControl(cmbWeight);

            ApplyLabel(MyProperty.Name);
            Update(MyProperty.Value);

            cmbStyle.Enabled = (!this.MyProperty.ReadOnly);
            cmbWeight.Enabled = (!this.MyProperty.ReadOnly);

            cmbWeight.Top = 0;
            cmbStyle.Top = 0;
            cmbStyle.Left = 0;

            toolTip1.SetToolTip(this.cmbStyle, "Select line style");
            toolTip1.SetToolTip(this.cmbWeight, "Select line weight");

            // Only weights 1 to 5 are listed; HasPropertyChanges accepts typed values up to 10.
            cmbWeight.Items.Add("1");
            cmbWeight.Items.Add("2");
            cmbWeight.Items.Add("3");
            cmbWeight.Items.Add("4");
            cmbWeight.Items.Add("5");

            this.SizeChanged += new EventHandler(NumericProperty_SizeChanged);
            // Handlers are attached after the weight items are added, so filling the list raises
            // no commit.
            cmbStyle.SelectedIndexChanged += new EventHandler(CmbWeight_LostFocus);
            cmbWeight.SelectedIndexChanged += new EventHandler(CmbWeight_LostFocus);
            cmbWeight.LostFocus += new EventHandler(CmbWeight_LostFocus);
        }

        private void CmbWeight_LostFocus(object sender, EventArgs e)
        {
            HasPropertyChanges();
        }

        /// <summary>
        /// Sizes the style box to fill the panel beside the weight box. Example: with a panel 210
        /// wide, a weight box 72 wide and padding 5, the style width is 210 − 81 = 129 and the
        /// weight box's left edge is 134.
        /// </summary>
        private void NumericProperty_SizeChanged(object sender, EventArgs e)
        {
            int padding = 5;
            dpiScale = 1;
            cmbStyle.Width = (int)(((panel1.Width) / (dpiScale)) - (cmbWeight.Width + padding + 4));
            cmbWeight.Left = (cmbStyle.Width + padding);
        }

        /// <summary>
        /// The panel starts after the label and fills the rest of the control's width.
        /// </summary>
        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            panel1.Location = new Point(lblWidth, panel1.Location.Y);
            panel1.Width = this.Width - lblWidth;
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);
            isUpdating = true;
            isMultipleValues = !allSelectionsTheSame;
            string mulText = "[...]";

            int count = 0;
            valueList = new List<int>();
            cmbStyle.Items.Clear();
            foreach (Enum item in Enum.GetValues(typeof(LineStyle.openGLStyles)))
            {
                cmbStyle.Items.Add(item);
                valueList.Add(count);
                count++;
            }

            try
            {
                if (allSelectionsTheSame)
                {
                    initialValue = (LineStyle)value;
                    // A thickness of 0 is shown as weight 1.
                    if (initialValue.Thickness == 0)
                        initialValue.Thickness = 1;

                    // Weight n selects list index n−1. A thickness outside 1 to 5, e.g. 7, throws
                    // on the index and is shown as the typed text "7" instead.
                    try
                    {
                        cmbWeight.SelectedIndex = initialValue.Thickness - 1;
                    }
                    catch (Exception ex)
                    {
                        cmbWeight.Text = initialValue.Thickness.ToString();
                    }
                    initialindex = (int)initialValue.Style;
                    if (cmbStyle.Items[0].ToString() == mulText)
                    {
                        cmbStyle.Items.RemoveAt(0);
                    }
                    cmbStyle.SelectedIndex = initialindex;
                }
                else
                {
                    // Mixed selections add the placeholder as the first entry and select it;
                    // isUpdating keeps that selection from being saved.
                    if (cmbStyle.Items[0].ToString() != mulText)
                    {
                        cmbStyle.Items.Insert(0, mulText);
                    }
                    cmbStyle.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // A value that is not a LineStyle, or a style index out of range, ends up here and
                // is reported through the designer UI.
                designer.UI.HandleError("Cannot set property", ex, "");
            }

            isUpdating = false;
        }

        private void txtValue_LostFocus(object sender, EventArgs e)
        {
            HasPropertyChanges();
        }

        /// <summary>
        /// Builds a LineStyle from both combos. Weight text that is not a number, or is 0 or below,
        /// reverts to initialValue's thickness and the box text is restored. A weight above 10 is
        /// stored as 10, while the text is left as typed. Style text is parsed by enum name, so the
        /// "[...]" placeholder falls back to initialValue's style. Returns false on every path.
        /// </summary>
        public override bool HasPropertyChanges()
        {
            if (isUpdating)
            {
                return false;
            }
            int intValue = 1;
            if (Int32.TryParse(cmbWeight.Text, out intValue))
            {
                if (intValue <= 0)
                {
                    intValue = initialValue.Thickness;
                    cmbWeight.Text = initialValue.Thickness.ToString();
                }
            }
            else
            {
                intValue = initialValue.Thickness;
                cmbWeight.Text = initialValue.Thickness.ToString();
            }
            if (intValue > 10)
            {
                intValue = 10;
            }
            int intStyle;
            try
            {
                intStyle = (int)Enum.Parse(typeof(LineStyle.openGLStyles), cmbStyle.Text);
            }
            catch (Exception ex)
            {
                intStyle = (int)initialValue.Style;
            }

            LineStyle stored = new LineStyle(intValue, ((IXRARIX.BaseDesigner.Drawing.LineStyle.openGLStyles)intStyle));

            if (stored.Style != initialValue.Style || stored.Thickness != initialValue.Thickness)
            {
                SaveToSelectedObjects(stored);
                // Updating the baseline keeps repeated events with the same selection from saving
                // again.
                initialValue = stored;
                ValueChanged = false;
            }
            return false;
        }

        /// <summary>
        /// components owns the tooltip created in InitializeComponent.
        /// </summary>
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbWeight = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cmbStyle = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.cmbWeight);
            this.panel1.Controls.Add(this.cmbStyle);
            this.panel1.Location = new System.Drawing.Point(192, 4);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(210, 42);
            this.panel1.TabIndex = 10;
            // 
            // cmbWeight
            // 
            this.cmbWeight.DisplayMember = "Text";
            this.cmbWeight.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbWeight.ForeColor = System.Drawing.Color.Black;
            this.cmbWeight.FormattingEnabled = true;
            this.cmbWeight.ItemHeight = 26;
            this.cmbWeight.Location = new System.Drawing.Point(88, 4);
            this.cmbWeight.Margin = new System.Windows.Forms.Padding(4, 4, 2, 4);
            this.cmbWeight.Name = "cmbWeight";
            this.cmbWeight.Size = new System.Drawing.Size(72, 32);
            this.cmbWeight.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbWeight.TabIndex = 1;
            // 
            // cmbStyle
            // 
            this.cmbStyle.DisplayMember = "Text";
            this.cmbStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStyle.ForeColor = System.Drawing.Color.Black;
            this.cmbStyle.FormattingEnabled = true;
            this.cmbStyle.ItemHeight = 26;
            this.cmbStyle.Location = new System.Drawing.Point(4, 4);
            this.cmbStyle.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.cmbStyle.Name = "cmbStyle";
            this.cmbStyle.Size = new System.Drawing.Size(61, 32);
            this.cmbStyle.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbStyle.TabIndex = 0;
            // 
            // LinestyleProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Name = "LinestyleProperty";
            this.Size = new System.Drawing.Size(402, 48);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Hosts both combo boxes; SetLabelWidth positions it, and its width drives the combo
        /// layout.
        /// </summary>
        private Panel panel1;
        private ComboBoxEx cmbStyle;
        private ComboBoxEx cmbWeight;
        private ToolTip toolTip1;
    }
}
