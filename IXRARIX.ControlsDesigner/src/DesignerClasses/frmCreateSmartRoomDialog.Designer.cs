namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class frmCreateSmartRoomDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.lblMax = new DevComponents.DotNetBar.LabelX();
            this.txtMax = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblMin = new DevComponents.DotNetBar.LabelX();
            this.txtMin = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblDimming = new DevComponents.DotNetBar.LabelX();
            this.comboDimming = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblFamily = new DevComponents.DotNetBar.LabelX();
            this.lblCode = new DevComponents.DotNetBar.LabelX();
            this.comboFamily = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboCode = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.txtRoomName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.lblTitle = new DevComponents.DotNetBar.LabelX();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(213, 202);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(66, 27);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(142, 202);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(66, 27);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.pnlMain.Controls.Add(this.lblMax);
            this.pnlMain.Controls.Add(this.txtMax);
            this.pnlMain.Controls.Add(this.lblMin);
            this.pnlMain.Controls.Add(this.txtMin);
            this.pnlMain.Controls.Add(this.lblDimming);
            this.pnlMain.Controls.Add(this.comboDimming);
            this.pnlMain.Controls.Add(this.lblFamily);
            this.pnlMain.Controls.Add(this.lblCode);
            this.pnlMain.Controls.Add(this.comboFamily);
            this.pnlMain.Controls.Add(this.comboCode);
            this.pnlMain.Controls.Add(this.txtRoomName);
            this.pnlMain.Controls.Add(this.lblName);
            this.pnlMain.Controls.Add(this.lblTitle);
            this.pnlMain.Controls.Add(this.btnOK);
            this.pnlMain.Controls.Add(this.btnCancel);
            this.pnlMain.ForeColor = System.Drawing.Color.Black;
            this.pnlMain.Location = new System.Drawing.Point(1, 1);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(287, 233);
            this.pnlMain.TabIndex = 7;
            // 
            // lblMax
            // 
            this.lblMax.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblMax.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMax.ForeColor = System.Drawing.Color.Black;
            this.lblMax.Location = new System.Drawing.Point(148, 160);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(57, 27);
            this.lblMax.TabIndex = 21;
            this.lblMax.Text = "Max:";
            this.lblMax.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // txtMax
            // 
            this.txtMax.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMax.Border.Class = "TextBoxBorder";
            this.txtMax.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMax.DisabledBackColor = System.Drawing.Color.White;
            this.txtMax.ForeColor = System.Drawing.Color.Black;
            this.txtMax.Location = new System.Drawing.Point(212, 164);
            this.txtMax.Name = "txtMax";
            this.txtMax.PreventEnterBeep = true;
            this.txtMax.Size = new System.Drawing.Size(69, 23);
            this.txtMax.TabIndex = 20;
            this.txtMax.Text = "None";
            // 
            // lblMin
            // 
            this.lblMin.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblMin.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMin.ForeColor = System.Drawing.Color.Black;
            this.lblMin.Location = new System.Drawing.Point(7, 159);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(57, 27);
            this.lblMin.TabIndex = 19;
            this.lblMin.Text = "Min:";
            this.lblMin.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // txtMin
            // 
            this.txtMin.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMin.Border.Class = "TextBoxBorder";
            this.txtMin.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMin.DisabledBackColor = System.Drawing.Color.White;
            this.txtMin.ForeColor = System.Drawing.Color.Black;
            this.txtMin.Location = new System.Drawing.Point(71, 163);
            this.txtMin.Name = "txtMin";
            this.txtMin.PreventEnterBeep = true;
            this.txtMin.Size = new System.Drawing.Size(69, 23);
            this.txtMin.TabIndex = 18;
            this.txtMin.Text = "None";
            // 
            // lblDimming
            // 
            this.lblDimming.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblDimming.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDimming.ForeColor = System.Drawing.Color.Black;
            this.lblDimming.Location = new System.Drawing.Point(7, 129);
            this.lblDimming.Name = "lblDimming";
            this.lblDimming.Size = new System.Drawing.Size(57, 27);
            this.lblDimming.TabIndex = 17;
            this.lblDimming.Text = "Dimming:";
            this.lblDimming.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // comboDimming
            // 
            this.comboDimming.DisplayMember = "Text";
            this.comboDimming.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboDimming.ForeColor = System.Drawing.Color.Black;
            this.comboDimming.FormattingEnabled = true;
            this.comboDimming.ItemHeight = 18;
            this.comboDimming.Location = new System.Drawing.Point(71, 133);
            this.comboDimming.Name = "comboDimming";
            this.comboDimming.Size = new System.Drawing.Size(209, 24);
            this.comboDimming.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboDimming.TabIndex = 16;
            // 
            // lblFamily
            // 
            this.lblFamily.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblFamily.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblFamily.ForeColor = System.Drawing.Color.Black;
            this.lblFamily.Location = new System.Drawing.Point(7, 99);
            this.lblFamily.Name = "lblFamily";
            this.lblFamily.Size = new System.Drawing.Size(57, 27);
            this.lblFamily.TabIndex = 15;
            this.lblFamily.Text = "Family:";
            this.lblFamily.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblCode
            // 
            this.lblCode.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblCode.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCode.ForeColor = System.Drawing.Color.Black;
            this.lblCode.Location = new System.Drawing.Point(7, 73);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(57, 27);
            this.lblCode.TabIndex = 14;
            this.lblCode.Text = "Code:";
            this.lblCode.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // comboFamily
            // 
            this.comboFamily.DisplayMember = "Text";
            this.comboFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboFamily.ForeColor = System.Drawing.Color.Black;
            this.comboFamily.FormattingEnabled = true;
            this.comboFamily.ItemHeight = 18;
            this.comboFamily.Location = new System.Drawing.Point(71, 103);
            this.comboFamily.Name = "comboFamily";
            this.comboFamily.Size = new System.Drawing.Size(209, 24);
            this.comboFamily.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboFamily.TabIndex = 13;
            // 
            // comboCode
            // 
            this.comboCode.DisplayMember = "Text";
            this.comboCode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboCode.ForeColor = System.Drawing.Color.Black;
            this.comboCode.FormattingEnabled = true;
            this.comboCode.ItemHeight = 18;
            this.comboCode.Location = new System.Drawing.Point(71, 73);
            this.comboCode.Name = "comboCode";
            this.comboCode.Size = new System.Drawing.Size(209, 24);
            this.comboCode.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboCode.TabIndex = 12;
            // 
            // txtRoomName
            // 
            this.txtRoomName.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtRoomName.Border.Class = "TextBoxBorder";
            this.txtRoomName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtRoomName.DisabledBackColor = System.Drawing.Color.White;
            this.txtRoomName.ForeColor = System.Drawing.Color.Black;
            this.txtRoomName.Location = new System.Drawing.Point(71, 43);
            this.txtRoomName.Name = "txtRoomName";
            this.txtRoomName.PreventEnterBeep = true;
            this.txtRoomName.Size = new System.Drawing.Size(210, 23);
            this.txtRoomName.TabIndex = 11;
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.ForeColor = System.Drawing.Color.Black;
            this.lblName.Location = new System.Drawing.Point(7, 39);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(57, 27);
            this.lblName.TabIndex = 10;
            this.lblName.Text = "Name:";
            this.lblName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PaddingTop = 8;
            this.lblTitle.Size = new System.Drawing.Size(287, 29);
            this.lblTitle.TabIndex = 7;
            this.lblTitle.Text = "Enter Smart Room Information";
            this.lblTitle.TextAlignment = System.Drawing.StringAlignment.Center;
            this.lblTitle.TextLineAlignment = System.Drawing.StringAlignment.Near;
            // 
            // frmCreateSmartRoomDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(289, 236);
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimizeBox = false;
            this.Name = "frmCreateSmartRoomDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private System.Windows.Forms.Panel pnlMain;
        private DevComponents.DotNetBar.LabelX lblTitle;
        private DevComponents.DotNetBar.LabelX lblDimming;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboDimming;
        private DevComponents.DotNetBar.LabelX lblFamily;
        private DevComponents.DotNetBar.LabelX lblCode;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboFamily;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboCode;
        private DevComponents.DotNetBar.Controls.TextBoxX txtRoomName;
        private DevComponents.DotNetBar.LabelX lblName;
        private DevComponents.DotNetBar.LabelX lblMax;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMax;
        private DevComponents.DotNetBar.LabelX lblMin;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMin;
    }
}
