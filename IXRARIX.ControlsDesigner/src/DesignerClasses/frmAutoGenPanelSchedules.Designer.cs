namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class frmAutoGenPanelSchedules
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

        private void InitializeComponent()
        {
            this.pnlMain = new DevComponents.DotNetBar.PanelEx();
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.chkDelPreExist = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkUseFavs = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.pnlPanels = new System.Windows.Forms.Panel();
            this.lblPanels = new DevComponents.DotNetBar.LabelX();
            this.cmboPanels = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.pnlVoltage = new System.Windows.Forms.Panel();
            this.lblVoltage = new DevComponents.DotNetBar.LabelX();
            this.cmboVoltage = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.pnlDoorType = new System.Windows.Forms.Panel();
            this.lblDoorType = new DevComponents.DotNetBar.LabelX();
            this.cmboDoorType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.pnlMounting = new System.Windows.Forms.Panel();
            this.lblMounting = new DevComponents.DotNetBar.LabelX();
            this.cmboMounting = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.pnlDTC = new System.Windows.Forms.Panel();
            this.lblDTC = new DevComponents.DotNetBar.LabelX();
            this.cmboDTC = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.pnlMain.SuspendLayout();
            this.flowMain.SuspendLayout();
            this.pnlPanels.SuspendLayout();
            this.pnlVoltage.SuspendLayout();
            this.pnlDoorType.SuspendLayout();
            this.pnlMounting.SuspendLayout();
            this.pnlDTC.SuspendLayout();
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
            this.pnlMain.Size = new System.Drawing.Size(492, 221);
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
            this.flowMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowMain.Controls.Add(this.chkDelPreExist);
            this.flowMain.Controls.Add(this.chkUseFavs);
            this.flowMain.Controls.Add(this.pnlPanels);
            this.flowMain.Controls.Add(this.pnlVoltage);
            this.flowMain.Controls.Add(this.pnlDoorType);
            this.flowMain.Controls.Add(this.pnlMounting);
            this.flowMain.Controls.Add(this.pnlDTC);
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.ForeColor = System.Drawing.Color.Black;
            this.flowMain.Location = new System.Drawing.Point(0, 1);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(492, 190);
            this.flowMain.TabIndex = 29;
            // 
            // chkDelPreExist
            // 
            this.chkDelPreExist.AutoSize = true;
            this.chkDelPreExist.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDelPreExist.CheckBoxPosition = DevComponents.DotNetBar.eCheckBoxPosition.Right;
            this.chkDelPreExist.ForeColor = System.Drawing.Color.Black;
            this.chkDelPreExist.Location = new System.Drawing.Point(3, 3);
            this.chkDelPreExist.Name = "chkDelPreExist";
            this.chkDelPreExist.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkDelPreExist.Size = new System.Drawing.Size(160, 18);
            this.chkDelPreExist.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDelPreExist.TabIndex = 30;
            this.chkDelPreExist.Text = "Delete Pre-Existing Panels";
            // 
            // chkUseFavs
            // 
            this.chkUseFavs.AutoSize = true;
            this.chkUseFavs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkUseFavs.CheckBoxPosition = DevComponents.DotNetBar.eCheckBoxPosition.Right;
            this.chkUseFavs.ForeColor = System.Drawing.Color.Black;
            this.chkUseFavs.Location = new System.Drawing.Point(3, 27);
            this.chkUseFavs.Name = "chkUseFavs";
            this.chkUseFavs.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkUseFavs.Size = new System.Drawing.Size(93, 18);
            this.chkUseFavs.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkUseFavs.TabIndex = 31;
            this.chkUseFavs.Text = "Use Favorites";
            // 
            // pnlPanels
            // 
            this.pnlPanels.Controls.Add(this.lblPanels);
            this.pnlPanels.Controls.Add(this.cmboPanels);
            this.pnlPanels.ForeColor = System.Drawing.Color.Black;
            this.pnlPanels.Location = new System.Drawing.Point(3, 48);
            this.pnlPanels.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.pnlPanels.Name = "pnlPanels";
            this.pnlPanels.Size = new System.Drawing.Size(494, 28);
            this.pnlPanels.TabIndex = 6;
            // 
            // lblPanels
            // 
            this.lblPanels.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPanels.ForeColor = System.Drawing.Color.Black;
            this.lblPanels.Location = new System.Drawing.Point(3, 3);
            this.lblPanels.Name = "lblPanels";
            this.lblPanels.Size = new System.Drawing.Size(110, 23);
            this.lblPanels.TabIndex = 1;
            this.lblPanels.Text = "Preferred Panels:";
            // 
            // cmboPanels
            // 
            this.cmboPanels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboPanels.DisplayMember = "Text";
            this.cmboPanels.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboPanels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboPanels.ForeColor = System.Drawing.Color.Black;
            this.cmboPanels.FormattingEnabled = true;
            this.cmboPanels.ItemHeight = 18;
            this.cmboPanels.Location = new System.Drawing.Point(119, 2);
            this.cmboPanels.Name = "cmboPanels";
            this.cmboPanels.Size = new System.Drawing.Size(366, 24);
            this.cmboPanels.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboPanels.TabIndex = 0;
            // 
            // pnlVoltage
            // 
            this.pnlVoltage.Controls.Add(this.lblVoltage);
            this.pnlVoltage.Controls.Add(this.cmboVoltage);
            this.pnlVoltage.ForeColor = System.Drawing.Color.Black;
            this.pnlVoltage.Location = new System.Drawing.Point(3, 76);
            this.pnlVoltage.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.pnlVoltage.Name = "pnlVoltage";
            this.pnlVoltage.Size = new System.Drawing.Size(494, 28);
            this.pnlVoltage.TabIndex = 3;
            this.pnlVoltage.Tag = "\"ARP\"";
            // 
            // lblVoltage
            // 
            this.lblVoltage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblVoltage.ForeColor = System.Drawing.Color.Black;
            this.lblVoltage.Location = new System.Drawing.Point(3, 3);
            this.lblVoltage.Name = "lblVoltage";
            this.lblVoltage.Size = new System.Drawing.Size(110, 23);
            this.lblVoltage.TabIndex = 1;
            this.lblVoltage.Text = "Preferred Voltage:";
            // 
            // cmboVoltage
            // 
            this.cmboVoltage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboVoltage.DisplayMember = "Text";
            this.cmboVoltage.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboVoltage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboVoltage.ForeColor = System.Drawing.Color.Black;
            this.cmboVoltage.FormattingEnabled = true;
            this.cmboVoltage.ItemHeight = 18;
            this.cmboVoltage.Location = new System.Drawing.Point(119, 2);
            this.cmboVoltage.Name = "cmboVoltage";
            this.cmboVoltage.Size = new System.Drawing.Size(366, 24);
            this.cmboVoltage.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboVoltage.TabIndex = 0;
            // 
            // pnlDoorType
            // 
            this.pnlDoorType.Controls.Add(this.lblDoorType);
            this.pnlDoorType.Controls.Add(this.cmboDoorType);
            this.pnlDoorType.ForeColor = System.Drawing.Color.Black;
            this.pnlDoorType.Location = new System.Drawing.Point(3, 104);
            this.pnlDoorType.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.pnlDoorType.Name = "pnlDoorType";
            this.pnlDoorType.Size = new System.Drawing.Size(494, 28);
            this.pnlDoorType.TabIndex = 1;
            this.pnlDoorType.Tag = "\"ARP\"";
            // 
            // lblDoorType
            // 
            this.lblDoorType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDoorType.ForeColor = System.Drawing.Color.Black;
            this.lblDoorType.Location = new System.Drawing.Point(3, 3);
            this.lblDoorType.Name = "lblDoorType";
            this.lblDoorType.Size = new System.Drawing.Size(110, 23);
            this.lblDoorType.TabIndex = 1;
            this.lblDoorType.Text = "Preferred Door Type:";
            // 
            // cmboDoorType
            // 
            this.cmboDoorType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboDoorType.DisplayMember = "Text";
            this.cmboDoorType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboDoorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboDoorType.ForeColor = System.Drawing.Color.Black;
            this.cmboDoorType.FormattingEnabled = true;
            this.cmboDoorType.ItemHeight = 18;
            this.cmboDoorType.Location = new System.Drawing.Point(119, 2);
            this.cmboDoorType.Name = "cmboDoorType";
            this.cmboDoorType.Size = new System.Drawing.Size(366, 24);
            this.cmboDoorType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboDoorType.TabIndex = 0;
            // 
            // pnlMounting
            // 
            this.pnlMounting.Controls.Add(this.lblMounting);
            this.pnlMounting.Controls.Add(this.cmboMounting);
            this.pnlMounting.ForeColor = System.Drawing.Color.Black;
            this.pnlMounting.Location = new System.Drawing.Point(3, 132);
            this.pnlMounting.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.pnlMounting.Name = "pnlMounting";
            this.pnlMounting.Size = new System.Drawing.Size(494, 28);
            this.pnlMounting.TabIndex = 2;
            this.pnlMounting.Tag = "\"ARP\"";
            // 
            // lblMounting
            // 
            this.lblMounting.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMounting.ForeColor = System.Drawing.Color.Black;
            this.lblMounting.Location = new System.Drawing.Point(3, 3);
            this.lblMounting.Name = "lblMounting";
            this.lblMounting.Size = new System.Drawing.Size(110, 23);
            this.lblMounting.TabIndex = 1;
            this.lblMounting.Text = "Preferred Mounting:";
            // 
            // cmboMounting
            // 
            this.cmboMounting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboMounting.DisplayMember = "Text";
            this.cmboMounting.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboMounting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboMounting.ForeColor = System.Drawing.Color.Black;
            this.cmboMounting.FormattingEnabled = true;
            this.cmboMounting.ItemHeight = 18;
            this.cmboMounting.Location = new System.Drawing.Point(119, 2);
            this.cmboMounting.Name = "cmboMounting";
            this.cmboMounting.Size = new System.Drawing.Size(366, 24);
            this.cmboMounting.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboMounting.TabIndex = 0;
            // 
            // pnlDTC
            // 
            this.pnlDTC.Controls.Add(this.lblDTC);
            this.pnlDTC.Controls.Add(this.cmboDTC);
            this.pnlDTC.ForeColor = System.Drawing.Color.Black;
            this.pnlDTC.Location = new System.Drawing.Point(3, 160);
            this.pnlDTC.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.pnlDTC.Name = "pnlDTC";
            this.pnlDTC.Size = new System.Drawing.Size(494, 28);
            this.pnlDTC.TabIndex = 5;
            this.pnlDTC.Tag = "\"ARP\"";
            // 
            // lblDTC
            // 
            this.lblDTC.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDTC.ForeColor = System.Drawing.Color.Black;
            this.lblDTC.Location = new System.Drawing.Point(3, 3);
            this.lblDTC.Name = "lblDTC";
            this.lblDTC.Size = new System.Drawing.Size(110, 23);
            this.lblDTC.TabIndex = 1;
            this.lblDTC.Text = "Include DTC:";
            // 
            // cmboDTC
            // 
            this.cmboDTC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboDTC.DisplayMember = "Text";
            this.cmboDTC.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboDTC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboDTC.ForeColor = System.Drawing.Color.Black;
            this.cmboDTC.FormattingEnabled = true;
            this.cmboDTC.ItemHeight = 18;
            this.cmboDTC.Location = new System.Drawing.Point(119, 2);
            this.cmboDTC.Name = "cmboDTC";
            this.cmboDTC.Size = new System.Drawing.Size(366, 24);
            this.cmboDTC.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboDTC.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.MagentaWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(430, 194);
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
            this.btnOK.Location = new System.Drawing.Point(369, 194);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // frmAutoGenPanelSchedules
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(492, 221);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmAutoGenPanelSchedules";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Auto Generate Relay Panels";
            this.pnlMain.ResumeLayout(false);
            this.flowMain.ResumeLayout(false);
            this.flowMain.PerformLayout();
            this.pnlPanels.ResumeLayout(false);
            this.pnlVoltage.ResumeLayout(false);
            this.pnlDoorType.ResumeLayout(false);
            this.pnlMounting.ResumeLayout(false);
            this.pnlDTC.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlMain;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDelPreExist;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkUseFavs;
        private System.Windows.Forms.FlowLayoutPanel flowMain;
        private System.Windows.Forms.Panel pnlDoorType;
        private DevComponents.DotNetBar.LabelX lblDoorType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboDoorType;
        private System.Windows.Forms.Panel pnlPanels;
        private DevComponents.DotNetBar.LabelX lblPanels;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboPanels;
        private System.Windows.Forms.Panel pnlVoltage;
        private DevComponents.DotNetBar.LabelX lblVoltage;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboVoltage;
        private System.Windows.Forms.Panel pnlMounting;
        private DevComponents.DotNetBar.LabelX lblMounting;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboMounting;
        private System.Windows.Forms.Panel pnlDTC;
        private DevComponents.DotNetBar.LabelX lblDTC;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboDTC;
    }
}
