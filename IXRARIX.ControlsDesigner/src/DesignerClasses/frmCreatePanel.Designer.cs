namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class frmCreatePanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pnlMain = new DevComponents.DotNetBar.PanelEx();
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlType = new System.Windows.Forms.Panel();
            this.rd2Col = new System.Windows.Forms.RadioButton();
            this.rdGroup = new System.Windows.Forms.RadioButton();
            this.rd1Col = new System.Windows.Forms.RadioButton();
            this.lblType = new DevComponents.DotNetBar.LabelX();
            this.pnlMaxGroups = new System.Windows.Forms.Panel();
            this.lblMaxGroups = new DevComponents.DotNetBar.LabelX();
            this.txtMaxGroups = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlMaxRowsPerGroup = new System.Windows.Forms.Panel();
            this.lblMaxRowsPerGroup = new DevComponents.DotNetBar.LabelX();
            this.txtMaxRowsPerGroup = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.pnlMain.SuspendLayout();
            this.flowMain.SuspendLayout();
            this.pnlType.SuspendLayout();
            this.pnlMaxGroups.SuspendLayout();
            this.pnlMaxRowsPerGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlMain.Controls.Add(this.flowMain);
            this.pnlMain.Controls.Add(this.btnCancel);
            this.pnlMain.Controls.Add(this.btnOK);
            this.pnlMain.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(283, 155);
            this.pnlMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMain.Style.GradientAngle = 90;
            this.pnlMain.TabIndex = 0;
            // 
            // flowMain
            // 
            this.flowMain.Controls.Add(this.pnlType);
            this.flowMain.Controls.Add(this.pnlMaxGroups);
            this.flowMain.Controls.Add(this.pnlMaxRowsPerGroup);
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.ForeColor = System.Drawing.Color.Black;
            this.flowMain.Location = new System.Drawing.Point(0, 1);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(283, 126);
            this.flowMain.TabIndex = 28;
            this.flowMain.WrapContents = false;
            // 
            // pnlType
            // 
            this.pnlType.Controls.Add(this.rd2Col);
            this.pnlType.Controls.Add(this.rdGroup);
            this.pnlType.Controls.Add(this.rd1Col);
            this.pnlType.Controls.Add(this.lblType);
            this.pnlType.ForeColor = System.Drawing.Color.Black;
            this.pnlType.Location = new System.Drawing.Point(2, 2);
            this.pnlType.Margin = new System.Windows.Forms.Padding(2);
            this.pnlType.Name = "pnlType";
            this.pnlType.Size = new System.Drawing.Size(279, 54);
            this.pnlType.TabIndex = 32;
            // 
            // rd2Col
            // 
            this.rd2Col.AutoSize = true;
            this.rd2Col.ForeColor = System.Drawing.Color.Black;
            this.rd2Col.Location = new System.Drawing.Point(170, 3);
            this.rd2Col.Name = "rd2Col";
            this.rd2Col.Size = new System.Drawing.Size(77, 19);
            this.rd2Col.TabIndex = 27;
            this.rd2Col.TabStop = true;
            this.rd2Col.Text = "2 Column";
            this.rd2Col.UseVisualStyleBackColor = true;
            // 
            // rdGroup
            // 
            this.rdGroup.AutoSize = true;
            this.rdGroup.ForeColor = System.Drawing.Color.Black;
            this.rdGroup.Location = new System.Drawing.Point(72, 28);
            this.rdGroup.Name = "rdGroup";
            this.rdGroup.Size = new System.Drawing.Size(93, 19);
            this.rdGroup.TabIndex = 25;
            this.rdGroup.TabStop = true;
            this.rdGroup.Text = "Group (LMP)";
            this.rdGroup.UseVisualStyleBackColor = true;
            // 
            // rd1Col
            // 
            this.rd1Col.AutoSize = true;
            this.rd1Col.ForeColor = System.Drawing.Color.Black;
            this.rd1Col.Location = new System.Drawing.Point(72, 3);
            this.rd1Col.Name = "rd1Col";
            this.rd1Col.Size = new System.Drawing.Size(77, 19);
            this.rd1Col.TabIndex = 17;
            this.rd1Col.TabStop = true;
            this.rd1Col.Text = "1 Column";
            this.rd1Col.UseVisualStyleBackColor = true;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblType.ForeColor = System.Drawing.Color.Black;
            this.lblType.Location = new System.Drawing.Point(9, 6);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(31, 18);
            this.lblType.TabIndex = 16;
            this.lblType.Text = "Type:";
            // 
            // pnlMaxGroups
            // 
            this.pnlMaxGroups.Controls.Add(this.lblMaxGroups);
            this.pnlMaxGroups.Controls.Add(this.txtMaxGroups);
            this.pnlMaxGroups.ForeColor = System.Drawing.Color.Black;
            this.pnlMaxGroups.Location = new System.Drawing.Point(2, 60);
            this.pnlMaxGroups.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMaxGroups.Name = "pnlMaxGroups";
            this.pnlMaxGroups.Size = new System.Drawing.Size(279, 29);
            this.pnlMaxGroups.TabIndex = 33;
            // 
            // lblMaxGroups
            // 
            this.lblMaxGroups.AutoSize = true;
            this.lblMaxGroups.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxGroups.ForeColor = System.Drawing.Color.Black;
            this.lblMaxGroups.Location = new System.Drawing.Point(9, 6);
            this.lblMaxGroups.Name = "lblMaxGroups";
            this.lblMaxGroups.Size = new System.Drawing.Size(69, 18);
            this.lblMaxGroups.TabIndex = 16;
            this.lblMaxGroups.Text = "Max Groups:";
            // 
            // txtMaxGroups
            // 
            this.txtMaxGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMaxGroups.BackColor = System.Drawing.Color.White;
            this.txtMaxGroups.Border.Class = "TextBoxBorder";
            this.txtMaxGroups.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxGroups.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxGroups.ForeColor = System.Drawing.Color.Black;
            this.txtMaxGroups.Location = new System.Drawing.Point(220, 3);
            this.txtMaxGroups.Name = "txtMaxGroups";
            this.txtMaxGroups.PreventEnterBeep = true;
            this.txtMaxGroups.Size = new System.Drawing.Size(56, 23);
            this.txtMaxGroups.TabIndex = 23;
            this.txtMaxGroups.Text = "9";
            // 
            // pnlMaxRowsPerGroup
            // 
            this.pnlMaxRowsPerGroup.Controls.Add(this.lblMaxRowsPerGroup);
            this.pnlMaxRowsPerGroup.Controls.Add(this.txtMaxRowsPerGroup);
            this.pnlMaxRowsPerGroup.ForeColor = System.Drawing.Color.Black;
            this.pnlMaxRowsPerGroup.Location = new System.Drawing.Point(2, 93);
            this.pnlMaxRowsPerGroup.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMaxRowsPerGroup.Name = "pnlMaxRowsPerGroup";
            this.pnlMaxRowsPerGroup.Size = new System.Drawing.Size(279, 29);
            this.pnlMaxRowsPerGroup.TabIndex = 29;
            // 
            // lblMaxRowsPerGroup
            // 
            this.lblMaxRowsPerGroup.AutoSize = true;
            this.lblMaxRowsPerGroup.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxRowsPerGroup.ForeColor = System.Drawing.Color.Black;
            this.lblMaxRowsPerGroup.Location = new System.Drawing.Point(9, 6);
            this.lblMaxRowsPerGroup.Name = "lblMaxRowsPerGroup";
            this.lblMaxRowsPerGroup.Size = new System.Drawing.Size(116, 18);
            this.lblMaxRowsPerGroup.TabIndex = 16;
            this.lblMaxRowsPerGroup.Text = "Max Rows Per Group:";
            // 
            // txtMaxRowsPerGroup
            // 
            this.txtMaxRowsPerGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMaxRowsPerGroup.BackColor = System.Drawing.Color.White;
            this.txtMaxRowsPerGroup.Border.Class = "TextBoxBorder";
            this.txtMaxRowsPerGroup.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxRowsPerGroup.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxRowsPerGroup.ForeColor = System.Drawing.Color.Black;
            this.txtMaxRowsPerGroup.Location = new System.Drawing.Point(220, 3);
            this.txtMaxRowsPerGroup.Name = "txtMaxRowsPerGroup";
            this.txtMaxRowsPerGroup.PreventEnterBeep = true;
            this.txtMaxRowsPerGroup.Size = new System.Drawing.Size(56, 23);
            this.txtMaxRowsPerGroup.TabIndex = 23;
            this.txtMaxRowsPerGroup.Text = "4";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(222, 130);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(57, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(161, 130);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // frmCreatePanel
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(283, 155);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmCreatePanel";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Panel Schedule";
            this.pnlMain.ResumeLayout(false);
            this.flowMain.ResumeLayout(false);
            this.pnlType.ResumeLayout(false);
            this.pnlType.PerformLayout();
            this.pnlMaxGroups.ResumeLayout(false);
            this.pnlMaxGroups.PerformLayout();
            this.pnlMaxRowsPerGroup.ResumeLayout(false);
            this.pnlMaxRowsPerGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlMain;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.LabelX lblMaxRowsPerGroup;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxRowsPerGroup;
        private System.Windows.Forms.FlowLayoutPanel flowMain;
        private System.Windows.Forms.Panel pnlMaxRowsPerGroup;
        private System.Windows.Forms.Panel pnlType;
        private System.Windows.Forms.RadioButton rdGroup;
        private System.Windows.Forms.RadioButton rd1Col;
        private DevComponents.DotNetBar.LabelX lblType;
        private System.Windows.Forms.RadioButton rd2Col;
        private System.Windows.Forms.Panel pnlMaxGroups;
        private DevComponents.DotNetBar.LabelX lblMaxGroups;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxGroups;
    }
}
