namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    partial class FMComboInput
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.cmboInput = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.tblMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.Location = new System.Drawing.Point(3, 3);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(96, 18);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            this.lblName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // tblMain
            // 
            this.tblMain.BackColor = System.Drawing.Color.Transparent;
            this.tblMain.ColumnCount = 2;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.lblName, 0, 0);
            this.tblMain.Controls.Add(this.cmboInput, 1, 0);
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 1;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Size = new System.Drawing.Size(342, 29);
            this.tblMain.TabIndex = 1;
            // 
            // cmboInput
            // 
            this.cmboInput.DisplayMember = "Text";
            this.cmboInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmboInput.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboInput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboInput.ForeColor = System.Drawing.Color.Black;
            this.cmboInput.FormattingEnabled = true;
            this.cmboInput.ItemHeight = 18;
            this.cmboInput.Location = new System.Drawing.Point(105, 3);
            this.cmboInput.Name = "cmboInput";
            this.cmboInput.Size = new System.Drawing.Size(234, 24);
            this.cmboInput.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboInput.TabIndex = 1;
            // 
            // FMComboInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tblMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Name = "FMComboInput";
            this.Size = new System.Drawing.Size(342, 29);
            this.tblMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblName;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboInput;
    }
}
