namespace IXRARIX.BaseDesigner.PropertyPanel
{
	partial class RelayZoneProperty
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
			this.pnlMain = new System.Windows.Forms.Panel();
			this.cmboPoles = new DevComponents.DotNetBar.Controls.ComboBoxEx();
			this.lblPoles = new DevComponents.DotNetBar.LabelX();
			this.chkEmergency = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.cmboDimming = new DevComponents.DotNetBar.Controls.ComboBoxEx();
			this.lblDimming = new DevComponents.DotNetBar.LabelX();
			this.txtFeed = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.lblFeed = new DevComponents.DotNetBar.LabelX();
			this.txtLine = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.lblLine = new DevComponents.DotNetBar.LabelX();
			this.chkRelayZone = new DevComponents.DotNetBar.Controls.CheckBoxX();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblLabel
			// 
			this.lblLabel.Location = new System.Drawing.Point(158, 12);
			this.lblLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
			this.lblLabel.Visible = false;
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.cmboPoles);
			this.pnlMain.Controls.Add(this.lblPoles);
			this.pnlMain.Controls.Add(this.chkEmergency);
			this.pnlMain.Controls.Add(this.cmboDimming);
			this.pnlMain.Controls.Add(this.lblDimming);
			this.pnlMain.Controls.Add(this.txtFeed);
			this.pnlMain.Controls.Add(this.lblFeed);
			this.pnlMain.Controls.Add(this.txtLine);
			this.pnlMain.Controls.Add(this.lblLine);
			this.pnlMain.Controls.Add(this.chkRelayZone);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Margin = new System.Windows.Forms.Padding(4);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(430, 267);
			this.pnlMain.TabIndex = 10;
			// 
			// cmboPoles
			// 
			this.cmboPoles.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cmboPoles.DisplayMember = "Text";
			this.cmboPoles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmboPoles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmboPoles.ForeColor = System.Drawing.Color.Black;
			this.cmboPoles.FormattingEnabled = true;
			this.cmboPoles.ItemHeight = 26;
			this.cmboPoles.Location = new System.Drawing.Point(134, 177);
			this.cmboPoles.Margin = new System.Windows.Forms.Padding(4);
			this.cmboPoles.Name = "cmboPoles";
			this.cmboPoles.Size = new System.Drawing.Size(282, 32);
			this.cmboPoles.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cmboPoles.TabIndex = 12;
			// 
			// lblPoles
			// 
			this.lblPoles.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblPoles.Location = new System.Drawing.Point(32, 177);
			this.lblPoles.Margin = new System.Windows.Forms.Padding(4);
			this.lblPoles.Name = "lblPoles";
			this.lblPoles.Size = new System.Drawing.Size(80, 34);
			this.lblPoles.TabIndex = 11;
			this.lblPoles.Text = "Poles:";
			// 
			// chkEmergency
			// 
			this.chkEmergency.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.chkEmergency.Location = new System.Drawing.Point(26, 220);
			this.chkEmergency.Margin = new System.Windows.Forms.Padding(4);
			this.chkEmergency.Name = "chkEmergency";
			this.chkEmergency.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.chkEmergency.Size = new System.Drawing.Size(121, 34);
			this.chkEmergency.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.chkEmergency.TabIndex = 10;
			this.chkEmergency.Text = "Emergency";
			// 
			// cmboDimming
			// 
			this.cmboDimming.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cmboDimming.DisplayMember = "Text";
			this.cmboDimming.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmboDimming.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmboDimming.ForeColor = System.Drawing.Color.Black;
			this.cmboDimming.FormattingEnabled = true;
			this.cmboDimming.ItemHeight = 26;
			this.cmboDimming.Location = new System.Drawing.Point(134, 132);
			this.cmboDimming.Margin = new System.Windows.Forms.Padding(4);
			this.cmboDimming.Name = "cmboDimming";
			this.cmboDimming.Size = new System.Drawing.Size(282, 32);
			this.cmboDimming.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.cmboDimming.TabIndex = 9;
			// 
			// lblDimming
			// 
			this.lblDimming.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblDimming.Location = new System.Drawing.Point(32, 132);
			this.lblDimming.Margin = new System.Windows.Forms.Padding(4);
			this.lblDimming.Name = "lblDimming";
			this.lblDimming.Size = new System.Drawing.Size(80, 34);
			this.lblDimming.TabIndex = 7;
			this.lblDimming.Text = "Type:";
			// 
			// txtFeed
			// 
			this.txtFeed.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtFeed.BackColor = System.Drawing.Color.White;
			this.txtFeed.Border.Class = "TextBoxBorder";
			this.txtFeed.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.txtFeed.DisabledBackColor = System.Drawing.Color.White;
			this.txtFeed.ForeColor = System.Drawing.Color.Black;
			this.txtFeed.Location = new System.Drawing.Point(134, 88);
			this.txtFeed.Margin = new System.Windows.Forms.Padding(4);
			this.txtFeed.Name = "txtFeed";
			this.txtFeed.PreventEnterBeep = true;
			this.txtFeed.Size = new System.Drawing.Size(284, 31);
			this.txtFeed.TabIndex = 6;
			// 
			// lblFeed
			// 
			this.lblFeed.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblFeed.Location = new System.Drawing.Point(32, 88);
			this.lblFeed.Margin = new System.Windows.Forms.Padding(4);
			this.lblFeed.Name = "lblFeed";
			this.lblFeed.Size = new System.Drawing.Size(80, 34);
			this.lblFeed.TabIndex = 5;
			this.lblFeed.Text = "Feed:";
			// 
			// txtLine
			// 
			this.txtLine.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtLine.BackColor = System.Drawing.Color.White;
			this.txtLine.Border.Class = "TextBoxBorder";
			this.txtLine.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.txtLine.DisabledBackColor = System.Drawing.Color.White;
			this.txtLine.ForeColor = System.Drawing.Color.Black;
			this.txtLine.Location = new System.Drawing.Point(134, 45);
			this.txtLine.Margin = new System.Windows.Forms.Padding(4);
			this.txtLine.Name = "txtLine";
			this.txtLine.PreventEnterBeep = true;
			this.txtLine.Size = new System.Drawing.Size(284, 31);
			this.txtLine.TabIndex = 4;
			// 
			// lblLine
			// 
			this.lblLine.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.lblLine.Location = new System.Drawing.Point(32, 45);
			this.lblLine.Margin = new System.Windows.Forms.Padding(4);
			this.lblLine.Name = "lblLine";
			this.lblLine.Size = new System.Drawing.Size(80, 34);
			this.lblLine.TabIndex = 3;
			this.lblLine.Text = "Line:";
			// 
			// chkRelayZone
			// 
			this.chkRelayZone.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			this.chkRelayZone.Location = new System.Drawing.Point(3, 6);
			this.chkRelayZone.Margin = new System.Windows.Forms.Padding(4);
			this.chkRelayZone.Name = "chkRelayZone";
			this.chkRelayZone.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.chkRelayZone.Size = new System.Drawing.Size(136, 34);
			this.chkRelayZone.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.chkRelayZone.TabIndex = 0;
			this.chkRelayZone.Text = "Is Relay Zone";
			// 
			// RelayZoneProperty
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.pnlMain);
			this.Margin = new System.Windows.Forms.Padding(6);
			this.Name = "RelayZoneProperty";
			this.Size = new System.Drawing.Size(430, 267);
			this.Controls.SetChildIndex(this.pnlMain, 0);
			this.Controls.SetChildIndex(this.lblLabel, 0);
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Panel pnlMain;
		private DevComponents.DotNetBar.Controls.CheckBoxX chkEmergency;
		private DevComponents.DotNetBar.Controls.ComboBoxEx cmboDimming;
		private DevComponents.DotNetBar.LabelX lblDimming;
		private DevComponents.DotNetBar.Controls.TextBoxX txtFeed;
		private DevComponents.DotNetBar.LabelX lblFeed;
		private DevComponents.DotNetBar.Controls.TextBoxX txtLine;
		private DevComponents.DotNetBar.LabelX lblLine;
		private DevComponents.DotNetBar.Controls.CheckBoxX chkRelayZone;
		private DevComponents.DotNetBar.Controls.ComboBoxEx cmboPoles;
		private DevComponents.DotNetBar.LabelX lblPoles;
	}
}
