namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class SmartRoomSubDefine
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
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.cmboRoomType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblLums = new DevComponents.DotNetBar.LabelX();
            this.radioNormal = new IXRARIX.Common.WindowsControls.RadioButton();
            this.radioEmbedded = new IXRARIX.Common.WindowsControls.RadioButton();
            this.lblCode = new DevComponents.DotNetBar.LabelX();
            this.lblSolutionType = new DevComponents.DotNetBar.LabelX();
            this.lblRoomType = new DevComponents.DotNetBar.LabelX();
            this.flowLums = new System.Windows.Forms.FlowLayoutPanel();
            this.drpCodes = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.flowSolutions = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLums.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.Location = new System.Drawing.Point(0, 255);
            this.lblName.Margin = new System.Windows.Forms.Padding(1);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(72, 18);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Room Name:";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.BackColor = System.Drawing.Color.White;
            this.txtName.Border.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.txtName.Border.Class = "TextBoxBorder";
            this.txtName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtName.DisabledBackColor = System.Drawing.Color.White;
            this.txtName.ForeColor = System.Drawing.Color.Black;
            this.txtName.Location = new System.Drawing.Point(0, 281);
            this.txtName.Margin = new System.Windows.Forms.Padding(1);
            this.txtName.Name = "txtName";
            this.txtName.PreventEnterBeep = true;
            this.txtName.Size = new System.Drawing.Size(334, 23);
            this.txtName.TabIndex = 1;
            // 
            // cmboRoomType
            // 
            this.cmboRoomType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboRoomType.DisplayMember = "Text";
            this.cmboRoomType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboRoomType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboRoomType.ForeColor = System.Drawing.Color.Black;
            this.cmboRoomType.FormattingEnabled = true;
            this.cmboRoomType.ItemHeight = 18;
            this.cmboRoomType.Location = new System.Drawing.Point(0, 225);
            this.cmboRoomType.Margin = new System.Windows.Forms.Padding(1);
            this.cmboRoomType.Name = "cmboRoomType";
            this.cmboRoomType.Size = new System.Drawing.Size(334, 24);
            this.cmboRoomType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboRoomType.TabIndex = 12;
            // 
            // lblLums
            // 
            this.lblLums.AutoSize = true;
            this.lblLums.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLums.Location = new System.Drawing.Point(0, 127);
            this.lblLums.Margin = new System.Windows.Forms.Padding(1);
            this.lblLums.Name = "lblLums";
            this.lblLums.Size = new System.Drawing.Size(62, 18);
            this.lblLums.TabIndex = 16;
            this.lblLums.Text = "Luminaires:";
            // 
            // radioNormal
            // 
            this.radioNormal.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.radioNormal.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.radioNormal.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioNormal.Location = new System.Drawing.Point(3, 3);
            this.radioNormal.Name = "radioNormal";
            this.radioNormal.Pressed = true;
            this.radioNormal.Size = new System.Drawing.Size(104, 24);
            this.radioNormal.TabIndex = 7;
            this.radioNormal.Text = "Standard";
            this.radioNormal.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // radioEmbedded
            // 
            this.radioEmbedded.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.radioEmbedded.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.radioEmbedded.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioEmbedded.Location = new System.Drawing.Point(3, 33);
            this.radioEmbedded.Name = "radioEmbedded";
            this.radioEmbedded.Pressed = false;
            this.radioEmbedded.Size = new System.Drawing.Size(104, 24);
            this.radioEmbedded.TabIndex = 8;
            this.radioEmbedded.Text = "Embedded";
            this.radioEmbedded.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // lblCode
            // 
            this.lblCode.AutoSize = true;
            this.lblCode.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCode.Location = new System.Drawing.Point(0, 3);
            this.lblCode.Margin = new System.Windows.Forms.Padding(1);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(73, 18);
            this.lblCode.TabIndex = 21;
            this.lblCode.Text = "Project Code:";
            // 
            // lblSolutionType
            // 
            this.lblSolutionType.AutoSize = true;
            this.lblSolutionType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSolutionType.Location = new System.Drawing.Point(0, 56);
            this.lblSolutionType.Margin = new System.Windows.Forms.Padding(1);
            this.lblSolutionType.Name = "lblSolutionType";
            this.lblSolutionType.Size = new System.Drawing.Size(78, 18);
            this.lblSolutionType.TabIndex = 21;
            this.lblSolutionType.Text = "Solution Type:";
            // 
            // lblRoomType
            // 
            this.lblRoomType.AutoSize = true;
            this.lblRoomType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblRoomType.Location = new System.Drawing.Point(0, 201);
            this.lblRoomType.Margin = new System.Windows.Forms.Padding(1);
            this.lblRoomType.Name = "lblRoomType";
            this.lblRoomType.Size = new System.Drawing.Size(65, 18);
            this.lblRoomType.TabIndex = 11;
            this.lblRoomType.Text = "Room Type:";
            // 
            // flowLums
            // 
            this.flowLums.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLums.AutoSize = true;
            this.flowLums.Controls.Add(this.radioNormal);
            this.flowLums.Controls.Add(this.radioEmbedded);
            this.flowLums.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLums.Location = new System.Drawing.Point(0, 151);
            this.flowLums.Margin = new System.Windows.Forms.Padding(1);
            this.flowLums.Name = "flowLums";
            this.flowLums.Size = new System.Drawing.Size(260, 60);
            this.flowLums.TabIndex = 22;
            // 
            // drpCodes
            // 
            this.drpCodes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.drpCodes.DisplayMember = "Text";
            this.drpCodes.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpCodes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpCodes.ForeColor = System.Drawing.Color.Black;
            this.drpCodes.FormattingEnabled = true;
            this.drpCodes.ItemHeight = 18;
            this.drpCodes.Location = new System.Drawing.Point(0, 23);
            this.drpCodes.Margin = new System.Windows.Forms.Padding(1);
            this.drpCodes.Name = "drpCodes";
            this.drpCodes.Size = new System.Drawing.Size(334, 24);
            this.drpCodes.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpCodes.TabIndex = 23;
            // 
            // flowSolutions
            // 
            this.flowSolutions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowSolutions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowSolutions.Location = new System.Drawing.Point(0, 80);
            this.flowSolutions.Margin = new System.Windows.Forms.Padding(1);
            this.flowSolutions.Name = "flowSolutions";
            this.flowSolutions.Size = new System.Drawing.Size(334, 30);
            this.flowSolutions.TabIndex = 21;
            // 
            // SmartRoomSubDefine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.drpCodes);
            this.Controls.Add(this.flowLums);
            this.Controls.Add(this.lblSolutionType);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.flowSolutions);
            this.Controls.Add(this.lblLums);
            this.Controls.Add(this.cmboRoomType);
            this.Controls.Add(this.lblRoomType);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblName);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SmartRoomSubDefine";
            this.Size = new System.Drawing.Size(335, 492);
            this.Resize += new System.EventHandler(this.smartRoomSubDefine_Resize);
            this.flowLums.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevComponents.DotNetBar.LabelX lblName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtName;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboRoomType;
        private DevComponents.DotNetBar.LabelX lblLums;
        private IXRARIX.Common.WindowsControls.RadioButton radioNormal;
        private IXRARIX.Common.WindowsControls.RadioButton radioEmbedded;
        private DevComponents.DotNetBar.LabelX lblCode;
        private DevComponents.DotNetBar.LabelX lblSolutionType;
        private DevComponents.DotNetBar.LabelX lblRoomType;
        private System.Windows.Forms.FlowLayoutPanel flowLums;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpCodes;
        private System.Windows.Forms.FlowLayoutPanel flowSolutions;
    }
}
