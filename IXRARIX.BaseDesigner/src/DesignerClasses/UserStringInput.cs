/*
 * Edits one string in a modal dialog: Load copies Value into the text box, OK copies the text back
 * and closes with DialogResult.OK, and Cancel closes without touching Value.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    /// <summary>
    /// Modal dialog for one text value. The caller sets Value and Label, shows the dialog, and
    /// reads Value back only when the result is OK.
    /// </summary>
    public class UserStringInput : MetroForm
    {
        private System.ComponentModel.IContainer components = null;
        private ButtonX btnOK;
        private ButtonX btnCancel;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;

        public UserStringInput()
        {
            this.InitializeComponent();
        }



        public string Value { get; set; }   // The Value that was sent in or that was edited and returned

        /// <summary>
        /// Write-only; the value becomes the form's caption rather than text in a label control.
        /// </summary>
        public string Label
        {
            set
            {
                this.Text = value;
            }
        }


        private void UserStringInput_Load(object sender, EventArgs e)
        {
            // The incoming value is selected so that typing replaces it, and focus starts in the
            // box.
            textBoxX1.Text = this.Value;
            textBoxX1.SelectAll();

            this.ActiveControl = textBoxX1;
        }



        private void btnOK_Click(object sender, EventArgs e)
        {
            // Value is overwritten only here, so on Cancel or Escape it still holds what the
            // caller passed in.
            this.Value = textBoxX1.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The designer sets this button's DialogResult to Cancel, so a modal caller receives
        /// Cancel, and CancelButton routes Escape here too.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e) => this.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }




        #region --------------------------- Designer Stuff --------------------------------------------

        /// <summary>
        /// ControlBox is off, so the caption bar has no close button; AcceptButton and CancelButton
        /// map Enter and Escape to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Location = new System.Drawing.Point(107, 29);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(50, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(163, 29);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(51, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // textBoxX1
            // 
            this.textBoxX1.BackColor = System.Drawing.Color.White;
            this.textBoxX1.Border.Class = "TextBoxBorder";
            this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxX1.DisabledBackColor = System.Drawing.Color.White;
            this.textBoxX1.ForeColor = System.Drawing.Color.Black;
            this.textBoxX1.Location = new System.Drawing.Point(8, 1);
            this.textBoxX1.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.PreventEnterBeep = true;
            this.textBoxX1.Size = new System.Drawing.Size(206, 20);
            this.textBoxX1.TabIndex = 3;
            // 
            // UserStringInput
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(219, 52);
            this.ControlBox = false;
            this.Controls.Add(this.textBoxX1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "UserStringInput";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "UserStringInput";
            this.Load += new System.EventHandler(this.UserStringInput_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
