namespace VisualControls.Dialogs
{
    partial class frmActivation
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

        private void InitializeComponent()
        {
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.lblPrompt = new DevComponents.DotNetBar.LabelX();
            this.txtSerialNum = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtActivationCode = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.bOK = new DevComponents.DotNetBar.ButtonX();
            this.bCancel = new DevComponents.DotNetBar.ButtonX();
            this.lblError = new DevComponents.DotNetBar.LabelX();
            this.lnkAccountPage = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelX3
            // 
            this.labelX3.BackColor = System.Drawing.Color.White;
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.ForeColor = System.Drawing.Color.Black;
            this.labelX3.Location = new System.Drawing.Point(16, 218);
            this.labelX3.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(216, 42);
            this.labelX3.TabIndex = 40;
            this.labelX3.Text = "Activation Code:";
            this.labelX3.WordWrap = true;
            // 
            // labelX1
            // 
            this.labelX1.BackColor = System.Drawing.Color.White;
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.ForeColor = System.Drawing.Color.Black;
            this.labelX1.Location = new System.Drawing.Point(14, 144);
            this.labelX1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(166, 42);
            this.labelX1.TabIndex = 39;
            this.labelX1.Text = "Serial Number:";
            this.labelX1.WordWrap = true;
            // 
            // lblPrompt
            // 
            this.lblPrompt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPrompt.BackColor = System.Drawing.Color.White;
            this.lblPrompt.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPrompt.ForeColor = System.Drawing.Color.Black;
            this.lblPrompt.Location = new System.Drawing.Point(14, 12);
            this.lblPrompt.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(694, 120);
            this.lblPrompt.TabIndex = 37;
            this.lblPrompt.Text = "Enter your Visual Activation code to continue. ";
            this.lblPrompt.WordWrap = true;
            // 
            // txtSerialNum
            // 
            this.txtSerialNum.BackColor = System.Drawing.Color.White;
            this.txtSerialNum.Border.Class = "TextBoxBorder";
            this.txtSerialNum.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSerialNum.DisabledBackColor = System.Drawing.Color.White;
            this.txtSerialNum.Enabled = false;
            this.txtSerialNum.ForeColor = System.Drawing.Color.Black;
            this.txtSerialNum.Location = new System.Drawing.Point(210, 148);
            this.txtSerialNum.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtSerialNum.Name = "txtSerialNum";
            this.txtSerialNum.PreventEnterBeep = true;
            this.txtSerialNum.Size = new System.Drawing.Size(416, 39);
            this.txtSerialNum.TabIndex = 33;
            // 
            // txtActivationCode
            // 
            this.txtActivationCode.BackColor = System.Drawing.Color.White;
            this.txtActivationCode.Border.Class = "TextBoxBorder";
            this.txtActivationCode.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtActivationCode.DisabledBackColor = System.Drawing.Color.White;
            this.txtActivationCode.FocusHighlightEnabled = true;
            this.txtActivationCode.ForeColor = System.Drawing.Color.Black;
            this.txtActivationCode.Location = new System.Drawing.Point(210, 220);
            this.txtActivationCode.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.txtActivationCode.Name = "txtActivationCode";
            this.txtActivationCode.PreventEnterBeep = true;
            this.txtActivationCode.Size = new System.Drawing.Size(416, 39);
            this.txtActivationCode.TabIndex = 34;
            // 
            // bOK
            // 
            this.bOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bOK.Location = new System.Drawing.Point(346, 432);
            this.bOK.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(188, 62);
            this.bOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bOK.TabIndex = 35;
            this.bOK.Text = "&Activate";
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bCancel.Location = new System.Drawing.Point(544, 432);
            this.bCancel.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(188, 62);
            this.bCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bCancel.TabIndex = 36;
            this.bCancel.Text = "&Cancel";
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // lblError
            // 
            this.lblError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblError.BackColor = System.Drawing.Color.White;
            this.lblError.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblError.ForeColor = System.Drawing.Color.Black;
            this.lblError.Location = new System.Drawing.Point(14, 326);
            this.lblError.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(716, 94);
            this.lblError.TabIndex = 38;
            this.lblError.Text = "error...";
            this.lblError.WordWrap = true;
            // 
            // lnkAccountPage
            // 
            this.lnkAccountPage.AutoSize = true;
            this.lnkAccountPage.BackColor = System.Drawing.Color.White;
            this.lnkAccountPage.ForeColor = System.Drawing.Color.Black;
            this.lnkAccountPage.Location = new System.Drawing.Point(408, 272);
            this.lnkAccountPage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkAccountPage.Name = "lnkAccountPage";
            this.lnkAccountPage.Size = new System.Drawing.Size(221, 32);
            this.lnkAccountPage.TabIndex = 41;
            this.lnkAccountPage.TabStop = true;
            this.lnkAccountPage.Text = "Get activation code";
            this.lnkAccountPage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAccountPage_LinkClicked);
            // 
            // frmActivation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(746, 508);
            this.Controls.Add(this.lnkAccountPage);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.txtSerialNum);
            this.Controls.Add(this.txtActivationCode);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.labelX3);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmActivation";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Activation";
            this.Activated += new System.EventHandler(this.FrmActivation_Activated);
            this.Load += new System.EventHandler(this.frmActivation_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX lblPrompt;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSerialNum;
        private DevComponents.DotNetBar.Controls.TextBoxX txtActivationCode;
        private DevComponents.DotNetBar.ButtonX bOK;
        private DevComponents.DotNetBar.ButtonX bCancel;
        private DevComponents.DotNetBar.LabelX lblError;
        private System.Windows.Forms.LinkLabel lnkAccountPage;
    }
}
