namespace IXRARIX.SubmittalGenerator.docEditors
{
    partial class BOMDocEditor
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
            this.chkControls = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkLuminaires = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkWires = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.drpGrouping = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboItem1 = new DevComponents.Editors.ComboItem();
            this.comboItem2 = new DevComponents.Editors.ComboItem();
            this.comboItem3 = new DevComponents.Editors.ComboItem();
            this.listBoxAdv1 = new DevComponents.DotNetBar.ListBoxAdv();
            this.chkServices = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.SuspendLayout();
            // 
            // chkControls
            // 
            this.chkControls.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkControls.Location = new System.Drawing.Point(5, 34);
            this.chkControls.Margin = new System.Windows.Forms.Padding(2);
            this.chkControls.Name = "chkControls";
            this.chkControls.Size = new System.Drawing.Size(67, 15);
            this.chkControls.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkControls.TabIndex = 0;
            this.chkControls.Text = "Controls";
            // 
            // chkLuminaires
            // 
            this.chkLuminaires.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkLuminaires.Location = new System.Drawing.Point(89, 34);
            this.chkLuminaires.Margin = new System.Windows.Forms.Padding(2);
            this.chkLuminaires.Name = "chkLuminaires";
            this.chkLuminaires.Size = new System.Drawing.Size(79, 15);
            this.chkLuminaires.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkLuminaires.TabIndex = 2;
            this.chkLuminaires.Text = "Luminaires";
            // 
            // chkWires
            // 
            this.chkWires.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkWires.Location = new System.Drawing.Point(245, 34);
            this.chkWires.Margin = new System.Windows.Forms.Padding(2);
            this.chkWires.Name = "chkWires";
            this.chkWires.Size = new System.Drawing.Size(59, 15);
            this.chkWires.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkWires.TabIndex = 3;
            this.chkWires.Text = "Wiring";
            // 
            // drpGrouping
            // 
            this.drpGrouping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.drpGrouping.DisplayMember = "Text";
            this.drpGrouping.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpGrouping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpGrouping.ForeColor = System.Drawing.Color.Black;
            this.drpGrouping.FormattingEnabled = true;
            this.drpGrouping.ItemHeight = 15;
            this.drpGrouping.Items.AddRange(new object[] {
            this.comboItem1,
            this.comboItem2,
            this.comboItem3});
            this.drpGrouping.Location = new System.Drawing.Point(5, 5);
            this.drpGrouping.Margin = new System.Windows.Forms.Padding(2);
            this.drpGrouping.Name = "drpGrouping";
            this.drpGrouping.Size = new System.Drawing.Size(317, 21);
            this.drpGrouping.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpGrouping.TabIndex = 4;
            // 
            // comboItem1
            // 
            this.comboItem1.Text = "Group By Product";
            this.comboItem1.Value = "0";
            // 
            // comboItem2
            // 
            this.comboItem2.Text = "Group By Design";
            this.comboItem2.Value = "3";
            // 
            // comboItem3
            // 
            this.comboItem3.Text = "Group By Phase";
            this.comboItem3.Value = "2";
            // 
            // listBoxAdv1
            // 
            this.listBoxAdv1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxAdv1.AutoScroll = true;
            this.listBoxAdv1.BackgroundStyle.Class = "ListBoxAdv";
            this.listBoxAdv1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.listBoxAdv1.CheckBoxesVisible = true;
            this.listBoxAdv1.CheckStateMember = null;
            this.listBoxAdv1.ContainerControlProcessDialogKey = true;
            this.listBoxAdv1.DragDropSupport = true;
            this.listBoxAdv1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.listBoxAdv1.Location = new System.Drawing.Point(5, 61);
            this.listBoxAdv1.Margin = new System.Windows.Forms.Padding(2);
            this.listBoxAdv1.Name = "listBoxAdv1";
            this.listBoxAdv1.SelectionMode = DevComponents.DotNetBar.eSelectionMode.None;
            this.listBoxAdv1.Size = new System.Drawing.Size(316, 270);
            this.listBoxAdv1.TabIndex = 5;
            this.listBoxAdv1.Text = "listBoxAdv1";
            // 
            // chkServices
            // 
            this.chkServices.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkServices.Location = new System.Drawing.Point(172, 34);
            this.chkServices.Margin = new System.Windows.Forms.Padding(2);
            this.chkServices.Name = "chkServices";
            this.chkServices.Size = new System.Drawing.Size(59, 15);
            this.chkServices.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkServices.TabIndex = 6;
            this.chkServices.Text = "Services";
            // 
            // BOMDocEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkServices);
            this.Controls.Add(this.listBoxAdv1);
            this.Controls.Add(this.drpGrouping);
            this.Controls.Add(this.chkWires);
            this.Controls.Add(this.chkLuminaires);
            this.Controls.Add(this.chkControls);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "BOMDocEditor";
            this.Size = new System.Drawing.Size(327, 339);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.Controls.CheckBoxX chkControls;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkLuminaires;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkWires;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpGrouping;
        private DevComponents.DotNetBar.ListBoxAdv listBoxAdv1;
        private DevComponents.Editors.ComboItem comboItem1;
        private DevComponents.Editors.ComboItem comboItem2;
        private DevComponents.Editors.ComboItem comboItem3;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkServices;
    }
}
