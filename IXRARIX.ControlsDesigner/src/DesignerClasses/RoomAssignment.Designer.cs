namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class RoomAssignment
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

        private void InitializeComponent()
        {
            this.lblRoomName = new DevComponents.DotNetBar.LabelX();
            this.txtRoomName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblSOOType = new DevComponents.DotNetBar.LabelX();
            this.drpSooType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // lblRoomName
            // 
            this.lblRoomName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblRoomName.Location = new System.Drawing.Point(14, 12);
            this.lblRoomName.Name = "lblRoomName";
            this.lblRoomName.Size = new System.Drawing.Size(124, 23);
            this.lblRoomName.TabIndex = 0;
            this.lblRoomName.Text = "Room Name";
            // 
            // txtRoomName
            // 
            this.txtRoomName.Border.Class = "TextBoxBorder";
            this.txtRoomName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtRoomName.Location = new System.Drawing.Point(14, 41);
            this.txtRoomName.Name = "txtRoomName";
            this.txtRoomName.PreventEnterBeep = true;
            this.txtRoomName.Size = new System.Drawing.Size(259, 26);
            this.txtRoomName.TabIndex = 1;
            // 
            // lblSOOType
            // 
            this.lblSOOType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSOOType.Location = new System.Drawing.Point(14, 77);
            this.lblSOOType.Name = "lblSOOType";
            this.lblSOOType.Size = new System.Drawing.Size(124, 23);
            this.lblSOOType.TabIndex = 2;
            this.lblSOOType.Text = "S.O.O. Type";
            // 
            // drpSooType
            // 
            this.drpSooType.DisplayMember = "Text";
            this.drpSooType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpSooType.FormattingEnabled = true;
            this.drpSooType.ItemHeight = 20;
            this.drpSooType.Location = new System.Drawing.Point(14, 106);
            this.drpSooType.Name = "drpSooType";
            this.drpSooType.Size = new System.Drawing.Size(259, 26);
            this.drpSooType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpSooType.TabIndex = 3;
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonX1.Location = new System.Drawing.Point(198, 171);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(75, 23);
            this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonX1.TabIndex = 4;
            this.buttonX1.Text = "OK";
            this.buttonX1.Click += new System.EventHandler(this.buttonX1_Click);
            // 
            // RoomAssignment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonX1);
            this.Controls.Add(this.drpSooType);
            this.Controls.Add(this.lblSOOType);
            this.Controls.Add(this.txtRoomName);
            this.Controls.Add(this.lblRoomName);
            this.Name = "RoomAssignment";
            this.Size = new System.Drawing.Size(287, 203);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblRoomName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtRoomName;
        private DevComponents.DotNetBar.LabelX lblSOOType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpSooType;
        private DevComponents.DotNetBar.ButtonX buttonX1;
    }
}
