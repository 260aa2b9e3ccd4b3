using IXRARIX.ControlsDesigner.DesignerClasses;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class frmNetworkAll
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
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.chkMaxNECYLimit = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblNECYLimit = new DevComponents.DotNetBar.LabelX();
            this.txtNECYLimit = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.radWall = new System.Windows.Forms.RadioButton();
            this.radCeiling = new System.Windows.Forms.RadioButton();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.chkUseFavorites = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkCreateBackbonePage = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.txtMaxHubPortBridges = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblMaxHubPortBridges = new DevComponents.DotNetBar.LabelX();
            this.chkIncludeLAN = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cmboBridgeSpares = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblBridgeSpares = new DevComponents.DotNetBar.LabelX();
            this.cmboNECYCat = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblNECYCat = new DevComponents.DotNetBar.LabelX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.chkMaxNECYLimit);
            this.panelEx1.Controls.Add(this.lblNECYLimit);
            this.panelEx1.Controls.Add(this.txtNECYLimit);
            this.panelEx1.Controls.Add(this.radWall);
            this.panelEx1.Controls.Add(this.radCeiling);
            this.panelEx1.Controls.Add(this.labelX1);
            this.panelEx1.Controls.Add(this.chkUseFavorites);
            this.panelEx1.Controls.Add(this.chkCreateBackbonePage);
            this.panelEx1.Controls.Add(this.txtMaxHubPortBridges);
            this.panelEx1.Controls.Add(this.lblMaxHubPortBridges);
            this.panelEx1.Controls.Add(this.chkIncludeLAN);
            this.panelEx1.Controls.Add(this.cmboBridgeSpares);
            this.panelEx1.Controls.Add(this.lblBridgeSpares);
            this.panelEx1.Controls.Add(this.cmboNECYCat);
            this.panelEx1.Controls.Add(this.lblNECYCat);
            this.panelEx1.Controls.Add(this.btnCancel);
            this.panelEx1.Controls.Add(this.btnOK);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(2);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(339, 259);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // chkMaxNECYLimit
            // 
            this.chkMaxNECYLimit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkMaxNECYLimit.Location = new System.Drawing.Point(187, 123);
            this.chkMaxNECYLimit.Name = "chkMaxNECYLimit";
            this.chkMaxNECYLimit.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkMaxNECYLimit.Size = new System.Drawing.Size(46, 19);
            this.chkMaxNECYLimit.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkMaxNECYLimit.TabIndex = 32;
            this.chkMaxNECYLimit.Text = "Max";
            // 
            // lblNECYLimit
            // 
            this.lblNECYLimit.AutoSize = true;
            // 
            // 
            // 
            this.lblNECYLimit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNECYLimit.Location = new System.Drawing.Point(9, 119);
            this.lblNECYLimit.Name = "lblNECYLimit";
            this.lblNECYLimit.Size = new System.Drawing.Size(99, 18);
            this.lblNECYLimit.TabIndex = 31;
            this.lblNECYLimit.Text = "Devices per NECY:";
            // 
            // txtNECYLimit
            // 
            this.txtNECYLimit.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtNECYLimit.Border.Class = "TextBoxBorder";
            this.txtNECYLimit.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNECYLimit.DisabledBackColor = System.Drawing.Color.White;
            this.txtNECYLimit.ForeColor = System.Drawing.Color.Black;
            this.txtNECYLimit.Location = new System.Drawing.Point(253, 119);
            this.txtNECYLimit.Name = "txtNECYLimit";
            this.txtNECYLimit.PreventEnterBeep = true;
            this.txtNECYLimit.Size = new System.Drawing.Size(85, 23);
            this.txtNECYLimit.TabIndex = 30;
            this.txtNECYLimit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtInt_KeyPress);
            // 
            // radWall
            // 
            this.radWall.AutoSize = true;
            this.radWall.Location = new System.Drawing.Point(15, 202);
            this.radWall.Margin = new System.Windows.Forms.Padding(2);
            this.radWall.Name = "radWall";
            this.radWall.Size = new System.Drawing.Size(87, 19);
            this.radWall.TabIndex = 29;
            this.radWall.Text = "Wall station";
            this.radWall.UseVisualStyleBackColor = true;
            // 
            // radCeiling
            // 
            this.radCeiling.AutoSize = true;
            this.radCeiling.Checked = true;
            this.radCeiling.Location = new System.Drawing.Point(15, 179);
            this.radCeiling.Margin = new System.Windows.Forms.Padding(2);
            this.radCeiling.Name = "radCeiling";
            this.radCeiling.Size = new System.Drawing.Size(62, 19);
            this.radCeiling.TabIndex = 28;
            this.radCeiling.TabStop = true;
            this.radCeiling.Text = "Ceiling";
            this.radCeiling.UseVisualStyleBackColor = true;
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(9, 155);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(131, 18);
            this.labelX1.TabIndex = 27;
            this.labelX1.Text = "Default bridge run from:";
            // 
            // chkUseFavorites
            // 
            this.chkUseFavorites.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkUseFavorites.Location = new System.Drawing.Point(201, 202);
            this.chkUseFavorites.Name = "chkUseFavorites";
            this.chkUseFavorites.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkUseFavorites.Size = new System.Drawing.Size(137, 17);
            this.chkUseFavorites.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkUseFavorites.TabIndex = 25;
            this.chkUseFavorites.Text = "Use Favorites";
            // 
            // chkCreateBackbonePage
            // 
            this.chkCreateBackbonePage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkCreateBackbonePage.Location = new System.Drawing.Point(187, 155);
            this.chkCreateBackbonePage.Name = "chkCreateBackbonePage";
            this.chkCreateBackbonePage.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkCreateBackbonePage.Size = new System.Drawing.Size(152, 17);
            this.chkCreateBackbonePage.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkCreateBackbonePage.TabIndex = 24;
            this.chkCreateBackbonePage.Text = "Create Backbone Page";
            // 
            // txtMaxHubPortBridges
            // 
            this.txtMaxHubPortBridges.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMaxHubPortBridges.Border.Class = "TextBoxBorder";
            this.txtMaxHubPortBridges.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxHubPortBridges.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxHubPortBridges.ForeColor = System.Drawing.Color.Black;
            this.txtMaxHubPortBridges.Location = new System.Drawing.Point(253, 84);
            this.txtMaxHubPortBridges.Name = "txtMaxHubPortBridges";
            this.txtMaxHubPortBridges.PreventEnterBeep = true;
            this.txtMaxHubPortBridges.Size = new System.Drawing.Size(85, 23);
            this.txtMaxHubPortBridges.TabIndex = 23;
            this.txtMaxHubPortBridges.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtInt_KeyPress);
            // 
            // lblMaxHubPortBridges
            // 
            this.lblMaxHubPortBridges.AutoSize = true;
            // 
            // 
            // 
            this.lblMaxHubPortBridges.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxHubPortBridges.Location = new System.Drawing.Point(9, 84);
            this.lblMaxHubPortBridges.Name = "lblMaxHubPortBridges";
            this.lblMaxHubPortBridges.Size = new System.Drawing.Size(142, 18);
            this.lblMaxHubPortBridges.TabIndex = 22;
            this.lblMaxHubPortBridges.Text = "Max Bridges Per Hub Port:";
            // 
            // chkIncludeLAN
            // 
            this.chkIncludeLAN.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkIncludeLAN.Location = new System.Drawing.Point(201, 179);
            this.chkIncludeLAN.Name = "chkIncludeLAN";
            this.chkIncludeLAN.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkIncludeLAN.Size = new System.Drawing.Size(137, 17);
            this.chkIncludeLAN.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkIncludeLAN.TabIndex = 21;
            this.chkIncludeLAN.Text = "Include LAN";
            // 
            // cmboBridgeSpares
            // 
            this.cmboBridgeSpares.DisplayMember = "Text";
            this.cmboBridgeSpares.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboBridgeSpares.ForeColor = System.Drawing.Color.Black;
            this.cmboBridgeSpares.FormattingEnabled = true;
            this.cmboBridgeSpares.ItemHeight = 18;
            this.cmboBridgeSpares.Location = new System.Drawing.Point(253, 49);
            this.cmboBridgeSpares.Name = "cmboBridgeSpares";
            this.cmboBridgeSpares.Size = new System.Drawing.Size(87, 24);
            this.cmboBridgeSpares.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboBridgeSpares.TabIndex = 19;
            // 
            // lblBridgeSpares
            // 
            this.lblBridgeSpares.AutoSize = true;
            // 
            // 
            // 
            this.lblBridgeSpares.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBridgeSpares.Location = new System.Drawing.Point(9, 49);
            this.lblBridgeSpares.Name = "lblBridgeSpares";
            this.lblBridgeSpares.Size = new System.Drawing.Size(124, 18);
            this.lblBridgeSpares.TabIndex = 18;
            this.lblBridgeSpares.Text = "Spare Ports Per Bridge:";
            // 
            // cmboNECYCat
            // 
            this.cmboNECYCat.DisplayMember = "Text";
            this.cmboNECYCat.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboNECYCat.ForeColor = System.Drawing.Color.Black;
            this.cmboNECYCat.FormattingEnabled = true;
            this.cmboNECYCat.ItemHeight = 18;
            this.cmboNECYCat.Location = new System.Drawing.Point(97, 14);
            this.cmboNECYCat.Name = "cmboNECYCat";
            this.cmboNECYCat.Size = new System.Drawing.Size(243, 24);
            this.cmboNECYCat.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboNECYCat.TabIndex = 17;
            // 
            // lblNECYCat
            // 
            // 
            // 
            // 
            this.lblNECYCat.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNECYCat.Location = new System.Drawing.Point(9, 14);
            this.lblNECYCat.Name = "lblNECYCat";
            this.lblNECYCat.Size = new System.Drawing.Size(78, 17);
            this.lblNECYCat.TabIndex = 16;
            this.lblNECYCat.Text = "NECY Catalog:";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(277, 230);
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
            this.btnOK.Location = new System.Drawing.Point(215, 230);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // frmNetworkAll
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(339, 259);
            this.ControlBox = false;
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmNetworkAll";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Network All";
            this.Shown += new System.EventHandler(this.frmNetworkAll_Shown);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkIncludeLAN;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboBridgeSpares;
        private DevComponents.DotNetBar.LabelX lblBridgeSpares;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboNECYCat;
        private DevComponents.DotNetBar.LabelX lblNECYCat;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxHubPortBridges;
        private DevComponents.DotNetBar.LabelX lblMaxHubPortBridges;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkCreateBackbonePage;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkUseFavorites;
        private DevComponents.DotNetBar.LabelX labelX1;
        private System.Windows.Forms.RadioButton radWall;
        private System.Windows.Forms.RadioButton radCeiling;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkMaxNECYLimit;
        private DevComponents.DotNetBar.LabelX lblNECYLimit;
        private DevComponents.DotNetBar.Controls.TextBoxX txtNECYLimit;
    }
}
