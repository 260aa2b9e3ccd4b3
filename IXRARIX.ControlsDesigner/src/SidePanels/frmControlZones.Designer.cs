namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class frmControlZone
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
            this.btnNo = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btnYes = new IXRARIX.Common.WindowsControls.RadioButton();
            this.lblDaylight = new DevComponents.DotNetBar.LabelX();
            this.btnMLV = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btn3W = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btn2W = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btnELV120 = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btn010V = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btnNoDim = new IXRARIX.Common.WindowsControls.RadioButton();
            this.lblDimming = new DevComponents.DotNetBar.LabelX();
            this.btnCritical = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btnEmergency = new IXRARIX.Common.WindowsControls.RadioButton();
            this.btnNormal = new IXRARIX.Common.WindowsControls.RadioButton();
            this.lblPower = new DevComponents.DotNetBar.LabelX();
            this.txtSwitchLeg = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblSwitchLeg = new DevComponents.DotNetBar.LabelX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlMain.Controls.Add(this.btnNo);
            this.pnlMain.Controls.Add(this.btnYes);
            this.pnlMain.Controls.Add(this.lblDaylight);
            this.pnlMain.Controls.Add(this.btnMLV);
            this.pnlMain.Controls.Add(this.btn3W);
            this.pnlMain.Controls.Add(this.btn2W);
            this.pnlMain.Controls.Add(this.btnELV120);
            this.pnlMain.Controls.Add(this.btn010V);
            this.pnlMain.Controls.Add(this.btnNoDim);
            this.pnlMain.Controls.Add(this.lblDimming);
            this.pnlMain.Controls.Add(this.btnCritical);
            this.pnlMain.Controls.Add(this.btnEmergency);
            this.pnlMain.Controls.Add(this.btnNormal);
            this.pnlMain.Controls.Add(this.lblPower);
            this.pnlMain.Controls.Add(this.txtSwitchLeg);
            this.pnlMain.Controls.Add(this.lblSwitchLeg);
            this.pnlMain.Controls.Add(this.btnCancel);
            this.pnlMain.Controls.Add(this.btnOK);
            this.pnlMain.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(357, 221);
            this.pnlMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMain.Style.GradientAngle = 90;
            this.pnlMain.TabIndex = 0;
            // 
            // btnNo
            // 
            this.btnNo.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNo.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNo.Location = new System.Drawing.Point(80, 67);
            this.btnNo.Name = "btnNo";
            this.btnNo.Pressed = false;
            this.btnNo.Size = new System.Drawing.Size(85, 23);
            this.btnNo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNo.TabIndex = 5;
            this.btnNo.Text = "No";
            this.btnNo.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btnYes
            // 
            this.btnYes.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnYes.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnYes.Location = new System.Drawing.Point(171, 67);
            this.btnYes.Name = "btnYes";
            this.btnYes.Pressed = false;
            this.btnYes.Size = new System.Drawing.Size(85, 23);
            this.btnYes.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnYes.TabIndex = 6;
            this.btnYes.Text = "Yes";
            this.btnYes.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // lblDaylight
            // 
            this.lblDaylight.AutoSize = true;
            this.lblDaylight.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDaylight.Location = new System.Drawing.Point(12, 67);
            this.lblDaylight.Name = "lblDaylight";
            this.lblDaylight.Size = new System.Drawing.Size(49, 18);
            this.lblDaylight.TabIndex = 29;
            this.lblDaylight.Text = "Daylight:";
            // 
            // btnMLV
            // 
            this.btnMLV.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnMLV.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnMLV.Location = new System.Drawing.Point(264, 125);
            this.btnMLV.Name = "btnMLV";
            this.btnMLV.Pressed = false;
            this.btnMLV.Size = new System.Drawing.Size(85, 23);
            this.btnMLV.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnMLV.TabIndex = 12;
            this.btnMLV.Text = "MLV";
            this.btnMLV.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btn3W
            // 
            this.btn3W.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btn3W.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btn3W.Location = new System.Drawing.Point(172, 125);
            this.btn3W.Name = "btn3W";
            this.btn3W.Pressed = false;
            this.btn3W.Size = new System.Drawing.Size(85, 23);
            this.btn3W.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btn3W.TabIndex = 11;
            this.btn3W.Text = "3W";
            this.btn3W.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btn2W
            // 
            this.btn2W.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btn2W.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btn2W.Location = new System.Drawing.Point(80, 125);
            this.btn2W.Name = "btn2W";
            this.btn2W.Pressed = false;
            this.btn2W.Size = new System.Drawing.Size(85, 23);
            this.btn2W.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btn2W.TabIndex = 10;
            this.btn2W.Text = "2W";
            this.btn2W.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btnELV120
            // 
            this.btnELV120.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnELV120.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnELV120.Location = new System.Drawing.Point(264, 96);
            this.btnELV120.Name = "btnELV120";
            this.btnELV120.Pressed = false;
            this.btnELV120.Size = new System.Drawing.Size(85, 23);
            this.btnELV120.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnELV120.TabIndex = 9;
            this.btnELV120.Text = "ELV 120";
            this.btnELV120.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btn010V
            // 
            this.btn010V.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btn010V.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btn010V.Location = new System.Drawing.Point(172, 96);
            this.btn010V.Name = "btn010V";
            this.btn010V.Pressed = false;
            this.btn010V.Size = new System.Drawing.Size(85, 23);
            this.btn010V.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btn010V.TabIndex = 8;
            this.btn010V.Text = "0-10V";
            this.btn010V.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btnNoDim
            // 
            this.btnNoDim.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNoDim.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNoDim.Location = new System.Drawing.Point(80, 96);
            this.btnNoDim.Name = "btnNoDim";
            this.btnNoDim.Pressed = false;
            this.btnNoDim.Size = new System.Drawing.Size(85, 23);
            this.btnNoDim.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNoDim.TabIndex = 7;
            this.btnNoDim.Text = "None";
            this.btnNoDim.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // lblDimming
            // 
            this.lblDimming.AutoSize = true;
            this.lblDimming.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDimming.Location = new System.Drawing.Point(12, 96);
            this.lblDimming.Name = "lblDimming";
            this.lblDimming.Size = new System.Drawing.Size(54, 18);
            this.lblDimming.TabIndex = 22;
            this.lblDimming.Text = "Dimming:";
            // 
            // btnCritical
            // 
            this.btnCritical.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCritical.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnCritical.Location = new System.Drawing.Point(264, 38);
            this.btnCritical.Name = "btnCritical";
            this.btnCritical.Pressed = false;
            this.btnCritical.Size = new System.Drawing.Size(85, 23);
            this.btnCritical.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCritical.TabIndex = 4;
            this.btnCritical.Text = "Critical";
            this.btnCritical.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btnEmergency
            // 
            this.btnEmergency.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEmergency.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnEmergency.Location = new System.Drawing.Point(172, 38);
            this.btnEmergency.Name = "btnEmergency";
            this.btnEmergency.Pressed = false;
            this.btnEmergency.Size = new System.Drawing.Size(85, 23);
            this.btnEmergency.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnEmergency.TabIndex = 3;
            this.btnEmergency.Text = "Emergency";
            this.btnEmergency.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // btnNormal
            // 
            this.btnNormal.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNormal.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnNormal.Location = new System.Drawing.Point(80, 38);
            this.btnNormal.Name = "btnNormal";
            this.btnNormal.Pressed = false;
            this.btnNormal.Size = new System.Drawing.Size(85, 23);
            this.btnNormal.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNormal.TabIndex = 2;
            this.btnNormal.Text = "Normal";
            this.btnNormal.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // lblPower
            // 
            this.lblPower.AutoSize = true;
            this.lblPower.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPower.Location = new System.Drawing.Point(12, 38);
            this.lblPower.Name = "lblPower";
            this.lblPower.Size = new System.Drawing.Size(38, 18);
            this.lblPower.TabIndex = 18;
            this.lblPower.Text = "Power:";
            // 
            // txtSwitchLeg
            // 
            this.txtSwitchLeg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSwitchLeg.BackColor = System.Drawing.Color.White;
            this.txtSwitchLeg.Border.Class = "TextBoxBorder";
            this.txtSwitchLeg.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSwitchLeg.DisabledBackColor = System.Drawing.Color.White;
            this.txtSwitchLeg.ForeColor = System.Drawing.Color.Black;
            this.txtSwitchLeg.Location = new System.Drawing.Point(80, 9);
            this.txtSwitchLeg.Name = "txtSwitchLeg";
            this.txtSwitchLeg.PreventEnterBeep = true;
            this.txtSwitchLeg.Size = new System.Drawing.Size(268, 23);
            this.txtSwitchLeg.TabIndex = 1;
            // 
            // lblSwitchLeg
            // 
            this.lblSwitchLeg.AutoSize = true;
            this.lblSwitchLeg.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSwitchLeg.Location = new System.Drawing.Point(12, 9);
            this.lblSwitchLeg.Name = "lblSwitchLeg";
            this.lblSwitchLeg.Size = new System.Drawing.Size(62, 18);
            this.lblSwitchLeg.TabIndex = 16;
            this.lblSwitchLeg.Text = "Switch Leg:";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 194);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(57, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOK.Location = new System.Drawing.Point(236, 194);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "OK";
            // 
            // frmControlZone
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(357, 221);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmControlZone";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmRoomAssign";
            this.TitleText = "Control Zone";
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlMain;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.LabelX lblSwitchLeg;
        private IXRARIX.Common.WindowsControls.RadioButton btnCritical;
        private IXRARIX.Common.WindowsControls.RadioButton btnEmergency;
        private IXRARIX.Common.WindowsControls.RadioButton btnNormal;
        private DevComponents.DotNetBar.LabelX lblPower;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSwitchLeg;
        private IXRARIX.Common.WindowsControls.RadioButton btnNo;
        private IXRARIX.Common.WindowsControls.RadioButton btnYes;
        private DevComponents.DotNetBar.LabelX lblDaylight;
        private IXRARIX.Common.WindowsControls.RadioButton btnMLV;
        private IXRARIX.Common.WindowsControls.RadioButton btn3W;
        private IXRARIX.Common.WindowsControls.RadioButton btn2W;
        private IXRARIX.Common.WindowsControls.RadioButton btnELV120;
        private IXRARIX.Common.WindowsControls.RadioButton btn010V;
        private IXRARIX.Common.WindowsControls.RadioButton btnNoDim;
        private DevComponents.DotNetBar.LabelX lblDimming;
    }
}
