/*
 * Edits a boolean property with a check box placed after the label. RenderPropertyValue shows the
 * value and records it as initialValue. Each CheckedChanged then goes through HasPropertyChanges,
 * which writes the new state to all selected objects through SaveToSelectedObjects only when it
 * differs from initialValue.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using Point = System.Drawing.Point;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    /// <summary>
    /// Summary description for BoolProperty.
    /// </summary>
    public class BoolProperty : BaseProperty
    {
        #region Declarations
        /// <summary>
        /// Last value shown or saved; each toggle is compared against it.
        /// </summary>
        private bool initialValue;
        #endregion

        #region Constructors
        public BoolProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The check box is disabled for read-only properties. The handler is attached after setup,
        /// so only later changes to Checked reach HasPropertyChanges, and the row height is fixed
        /// at 28.
        /// </summary>
        public BoolProperty(BaseDesigner designer, System.ComponentModel.PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();

            this.chkBox.Enabled = !this.MyProperty.ReadOnly;

            this.ApplyLabel(this.MyProperty.Name);

            this.chkBox.TextColor = this.lblLabel.ForeColor;
            this.Update(this.MyProperty.Value);

            this.chkBox.CheckedChanged += new EventHandler(ChkBox_CheckedChanged);            

            this.Height = 28;
        }
        #endregion

        private void ChkBox_CheckedChanged(object sender, EventArgs e)
        {
            this.HasPropertyChanges();
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);

            // initialValue is set before Checked so that the CheckedChanged raised by this
            // assignment finds no difference and saves nothing. A null value converts to false.
            this.initialValue = Convert.ToBoolean(value);
            this.chkBox.Checked = this.initialValue;

            if (allSelectionsTheSame)
            {
                this.chkBox.ThreeState = false;
            }
            else
            {
                // Mixed selection: the box becomes three-state, and any later toggle is compared
                // against the shown value.
                this.initialValue = this.chkBox.Checked;
                this.chkBox.ThreeState = true;
            }
        }

        #region Methods
        /// <summary>
        /// Keeps the check box's vertical position and moves it to start where the label ends.
        /// </summary>
        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            this.chkBox.Location = new Point(lblWidth, this.chkBox.Location.Y);
        }

        /// <summary>
        /// initialValue takes the new state even when SaveToSelectedObjects rolls back, so a
        /// rejected toggle is not saved again until the box changes. Returns true whenever a save
        /// was attempted.
        /// </summary>
        public override bool HasPropertyChanges()
        {
            bool val =  this.chkBox.Checked;
            if (val != this.initialValue)
            {
                this.SaveToSelectedObjects(val);
                this.initialValue = val;
                return true;
            }
            return false;          
        }
        #endregion

        #region Destroy
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkBox;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // 
            // chkBox
            // 
            this.chkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            // 
            // 
            // 
            this.chkBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkBox.Location = new System.Drawing.Point(128, 4);
            this.chkBox.Name = "chkBox";
            this.chkBox.Size = new System.Drawing.Size(158, 21);
            this.chkBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.chkBox.TabIndex = 7;
            // 
            // BoolProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.chkBox);
            this.Name = "BoolProperty";
            this.Size = new System.Drawing.Size(289, 27);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.chkBox, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
