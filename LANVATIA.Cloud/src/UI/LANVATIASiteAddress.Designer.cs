namespace LANVATIA.Cloud.UI
{
    partial class LANVATIASiteAddress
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
            this.btnSelectSite = new DevComponents.DotNetBar.ButtonX();
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtCity = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblCity = new DevComponents.DotNetBar.LabelX();
            this.lblState = new DevComponents.DotNetBar.LabelX();
            this.lblCountry = new DevComponents.DotNetBar.LabelX();
            this.txtAddress = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblStreet1 = new DevComponents.DotNetBar.LabelX();
            this.txtAddress2 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.txtZip = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblZip = new DevComponents.DotNetBar.LabelX();
            this.drpState = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.drpCountry = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.SuspendLayout();
            // 
            // btnSelectSite
            // 
            this.btnSelectSite.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSelectSite.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectSite.Location = new System.Drawing.Point(8, 421);
            this.btnSelectSite.Margin = new System.Windows.Forms.Padding(4);
            this.btnSelectSite.Name = "btnSelectSite";
            this.btnSelectSite.Size = new System.Drawing.Size(396, 32);
            this.btnSelectSite.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSelectSite.TabIndex = 0;
            this.btnSelectSite.Text = "Continue";
            this.btnSelectSite.Click += new System.EventHandler(this.btnSelectSite_Click);
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.Color.White;
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.ForeColor = System.Drawing.Color.Black;
            this.lblName.Location = new System.Drawing.Point(8, 2);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(75, 25);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.BackColor = System.Drawing.Color.White;
            this.txtName.Border.Class = "TextBoxBorder";
            this.txtName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtName.DisabledBackColor = System.Drawing.Color.White;
            this.txtName.ForeColor = System.Drawing.Color.Black;
            this.txtName.Location = new System.Drawing.Point(8, 27);
            this.txtName.Name = "txtName";
            this.txtName.PreventEnterBeep = true;
            this.txtName.Size = new System.Drawing.Size(392, 25);
            this.txtName.TabIndex = 1;
            // 
            // txtCity
            // 
            this.txtCity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCity.BackColor = System.Drawing.Color.White;
            this.txtCity.Border.Class = "TextBoxBorder";
            this.txtCity.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtCity.DisabledBackColor = System.Drawing.Color.White;
            this.txtCity.ForeColor = System.Drawing.Color.Black;
            this.txtCity.Location = new System.Drawing.Point(8, 201);
            this.txtCity.Name = "txtCity";
            this.txtCity.PreventEnterBeep = true;
            this.txtCity.Size = new System.Drawing.Size(392, 25);
            this.txtCity.TabIndex = 4;
            // 
            // lblCity
            // 
            this.lblCity.BackColor = System.Drawing.Color.White;
            this.lblCity.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCity.ForeColor = System.Drawing.Color.Black;
            this.lblCity.Location = new System.Drawing.Point(8, 176);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(75, 25);
            this.lblCity.TabIndex = 3;
            this.lblCity.Text = "City";
            // 
            // lblState
            // 
            this.lblState.BackColor = System.Drawing.Color.White;
            this.lblState.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblState.ForeColor = System.Drawing.Color.Black;
            this.lblState.Location = new System.Drawing.Point(8, 234);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(219, 25);
            this.lblState.TabIndex = 5;
            this.lblState.Text = "State, Province";
            // 
            // lblCountry
            // 
            this.lblCountry.BackColor = System.Drawing.Color.White;
            this.lblCountry.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCountry.ForeColor = System.Drawing.Color.Black;
            this.lblCountry.Location = new System.Drawing.Point(8, 292);
            this.lblCountry.Name = "lblCountry";
            this.lblCountry.Size = new System.Drawing.Size(75, 25);
            this.lblCountry.TabIndex = 7;
            this.lblCountry.Text = "Country";
            // 
            // txtAddress
            // 
            this.txtAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAddress.BackColor = System.Drawing.Color.White;
            this.txtAddress.Border.Class = "TextBoxBorder";
            this.txtAddress.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAddress.DisabledBackColor = System.Drawing.Color.White;
            this.txtAddress.ForeColor = System.Drawing.Color.Black;
            this.txtAddress.Location = new System.Drawing.Point(8, 85);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.PreventEnterBeep = true;
            this.txtAddress.Size = new System.Drawing.Size(392, 25);
            this.txtAddress.TabIndex = 2;
            // 
            // lblStreet1
            // 
            this.lblStreet1.BackColor = System.Drawing.Color.White;
            this.lblStreet1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStreet1.ForeColor = System.Drawing.Color.Black;
            this.lblStreet1.Location = new System.Drawing.Point(8, 60);
            this.lblStreet1.Name = "lblStreet1";
            this.lblStreet1.Size = new System.Drawing.Size(75, 25);
            this.lblStreet1.TabIndex = 9;
            this.lblStreet1.Text = "Address";
            // 
            // txtAddress2
            // 
            this.txtAddress2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAddress2.BackColor = System.Drawing.Color.White;
            this.txtAddress2.Border.Class = "TextBoxBorder";
            this.txtAddress2.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAddress2.DisabledBackColor = System.Drawing.Color.White;
            this.txtAddress2.ForeColor = System.Drawing.Color.Black;
            this.txtAddress2.Location = new System.Drawing.Point(8, 143);
            this.txtAddress2.Name = "txtAddress2";
            this.txtAddress2.PreventEnterBeep = true;
            this.txtAddress2.Size = new System.Drawing.Size(392, 25);
            this.txtAddress2.TabIndex = 3;
            // 
            // labelX6
            // 
            this.labelX6.BackColor = System.Drawing.Color.White;
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.ForeColor = System.Drawing.Color.Black;
            this.labelX6.Location = new System.Drawing.Point(8, 118);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(213, 25);
            this.labelX6.TabIndex = 11;
            this.labelX6.Text = "Apt, Suite, ect. ";
            // 
            // txtZip
            // 
            this.txtZip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtZip.BackColor = System.Drawing.Color.White;
            this.txtZip.Border.Class = "TextBoxBorder";
            this.txtZip.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtZip.DisabledBackColor = System.Drawing.Color.White;
            this.txtZip.ForeColor = System.Drawing.Color.Black;
            this.txtZip.Location = new System.Drawing.Point(8, 376);
            this.txtZip.Name = "txtZip";
            this.txtZip.PreventEnterBeep = true;
            this.txtZip.Size = new System.Drawing.Size(392, 25);
            this.txtZip.TabIndex = 7;
            // 
            // lblZip
            // 
            this.lblZip.BackColor = System.Drawing.Color.White;
            this.lblZip.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblZip.ForeColor = System.Drawing.Color.Black;
            this.lblZip.Location = new System.Drawing.Point(8, 350);
            this.lblZip.Name = "lblZip";
            this.lblZip.Size = new System.Drawing.Size(105, 25);
            this.lblZip.TabIndex = 13;
            this.lblZip.Text = "ZIP Code";
            // 
            // drpState
            // 
            this.drpState.DisplayMember = "Text";
            this.drpState.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpState.ForeColor = System.Drawing.Color.Black;
            this.drpState.FormattingEnabled = true;
            this.drpState.ItemHeight = 20;
            this.drpState.Location = new System.Drawing.Point(8, 259);
            this.drpState.Name = "drpState";
            this.drpState.Size = new System.Drawing.Size(392, 26);
            this.drpState.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpState.TabIndex = 14;
            // 
            // drpCountry
            // 
            this.drpCountry.DisplayMember = "Text";
            this.drpCountry.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpCountry.ForeColor = System.Drawing.Color.Black;
            this.drpCountry.FormattingEnabled = true;
            this.drpCountry.ItemHeight = 20;
            this.drpCountry.Location = new System.Drawing.Point(8, 317);
            this.drpCountry.Name = "drpCountry";
            this.drpCountry.Size = new System.Drawing.Size(392, 26);
            this.drpCountry.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpCountry.TabIndex = 15;
            this.drpCountry.SelectedIndexChanged += new System.EventHandler(this.drpCountry_SelectedIndexChanged);
            // 
            // LANVATIASiteAddress
            // 
            this.AcceptButton = this.btnSelectSite;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(408, 462);
            this.Controls.Add(this.drpCountry);
            this.Controls.Add(this.drpState);
            this.Controls.Add(this.txtZip);
            this.Controls.Add(this.lblZip);
            this.Controls.Add(this.txtAddress2);
            this.Controls.Add(this.labelX6);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lblStreet1);
            this.Controls.Add(this.lblCountry);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.txtCity);
            this.Controls.Add(this.lblCity);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.btnSelectSite);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LANVATIASiteAddress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Upload Project: Site Information";
            this.Shown += new System.EventHandler(this.LANVATIASiteAddress_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnSelectSite;
        private DevComponents.DotNetBar.LabelX lblName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCity;
        private DevComponents.DotNetBar.LabelX lblCity;
        private DevComponents.DotNetBar.LabelX lblState;
        private DevComponents.DotNetBar.LabelX lblCountry;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAddress;
        private DevComponents.DotNetBar.LabelX lblStreet1;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAddress2;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.Controls.TextBoxX txtZip;
        private DevComponents.DotNetBar.LabelX lblZip;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpState;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpCountry;
    }
}
