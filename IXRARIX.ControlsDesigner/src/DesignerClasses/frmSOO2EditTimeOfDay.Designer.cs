using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class frmSOO2EditTimeOfDay
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.LabelX lblTitle;
        private System.Windows.Forms.FlowLayoutPanel flowBottomBtns;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboAM_PM;
        private DevComponents.DotNetBar.Controls.TextBoxX txtHours;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMinutes;
        private DevComponents.DotNetBar.LabelX lblColon;
        private System.Windows.Forms.TableLayoutPanel tblLayoutPanelMain;
        private System.Windows.Forms.Panel panelTimeEntry;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkBoxNotSet;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDawnDusk;

        public SOO2DataManager.TimeOfDayEntry timeEntry = new SOO2DataManager.TimeOfDayEntry(true);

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
            this.tblLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle = new DevComponents.DotNetBar.LabelX();
            this.panelTimeEntry = new System.Windows.Forms.Panel();
            this.chkDawnDusk = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.comboAM_PM = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.txtMinutes = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblColon = new DevComponents.DotNetBar.LabelX();
            this.chkBoxNotSet = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.txtHours = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.flowBottomBtns = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.panelEx1.SuspendLayout();
            this.tblLayoutPanelMain.SuspendLayout();
            this.panelTimeEntry.SuspendLayout();
            this.flowBottomBtns.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VisualStudio2012Light;
            this.panelEx1.Controls.Add(this.tblLayoutPanelMain);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(2);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(165, 118);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // tblLayoutPanelMain
            // 
            this.tblLayoutPanelMain.ColumnCount = 1;
            this.tblLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutPanelMain.Controls.Add(this.lblTitle, 0, 0);
            this.tblLayoutPanelMain.Controls.Add(this.panelTimeEntry, 0, 1);
            this.tblLayoutPanelMain.Controls.Add(this.flowBottomBtns, 0, 2);
            this.tblLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutPanelMain.Name = "tblLayoutPanelMain";
            this.tblLayoutPanelMain.RowCount = 3;
            this.tblLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tblLayoutPanelMain.Size = new System.Drawing.Size(165, 118);
            this.tblLayoutPanelMain.TabIndex = 11;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblTitle.AutoSize = true;
            // 
            // 
            // 
            this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTitle.Location = new System.Drawing.Point(51, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(62, 15);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.Text = "Time of Day";
            this.lblTitle.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // panelTimeEntry
            // 
            this.panelTimeEntry.Controls.Add(this.chkDawnDusk);
            this.panelTimeEntry.Controls.Add(this.comboAM_PM);
            this.panelTimeEntry.Controls.Add(this.txtMinutes);
            this.panelTimeEntry.Controls.Add(this.lblColon);
            this.panelTimeEntry.Controls.Add(this.chkBoxNotSet);
            this.panelTimeEntry.Controls.Add(this.txtHours);
            this.panelTimeEntry.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTimeEntry.Location = new System.Drawing.Point(3, 26);
            this.panelTimeEntry.Name = "panelTimeEntry";
            this.panelTimeEntry.Size = new System.Drawing.Size(159, 53);
            this.panelTimeEntry.TabIndex = 13;
            // 
            // chkDawnDusk
            // 
            this.chkDawnDusk.AutoSize = true;
            // 
            // 
            // 
            this.chkDawnDusk.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDawnDusk.Location = new System.Drawing.Point(3, 31);
            this.chkDawnDusk.Name = "chkDawnDusk";
            this.chkDawnDusk.Size = new System.Drawing.Size(85, 15);
            this.chkDawnDusk.Style = DevComponents.DotNetBar.eDotNetBarStyle.VisualStudio2012Light;
            this.chkDawnDusk.TabIndex = 8;
            this.chkDawnDusk.Text = "Dusk / Dawn";
            // 
            // comboAM_PM
            // 
            this.comboAM_PM.DisplayMember = "Text";
            this.comboAM_PM.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboAM_PM.ForeColor = System.Drawing.Color.Black;
            this.comboAM_PM.FormattingEnabled = true;
            this.comboAM_PM.ItemHeight = 14;
            this.comboAM_PM.Location = new System.Drawing.Point(93, 4);
            this.comboAM_PM.Name = "comboAM_PM";
            this.comboAM_PM.Size = new System.Drawing.Size(44, 20);
            this.comboAM_PM.Style = DevComponents.DotNetBar.eDotNetBarStyle.VisualStudio2012Light;
            this.comboAM_PM.TabIndex = 3;
            // 
            // txtMinutes
            // 
            this.txtMinutes.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtMinutes.Border.Class = "TextBoxBorder";
            this.txtMinutes.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMinutes.DisabledBackColor = System.Drawing.Color.White;
            this.txtMinutes.ForeColor = System.Drawing.Color.Black;
            this.txtMinutes.Location = new System.Drawing.Point(62, 4);
            this.txtMinutes.Name = "txtMinutes";
            this.txtMinutes.PreventEnterBeep = true;
            this.txtMinutes.Size = new System.Drawing.Size(25, 20);
            this.txtMinutes.TabIndex = 2;
            this.txtMinutes.Text = "MI";
            this.txtMinutes.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lblColon
            // 
            // 
            // 
            // 
            this.lblColon.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblColon.Location = new System.Drawing.Point(52, 3);
            this.lblColon.Name = "lblColon";
            this.lblColon.Size = new System.Drawing.Size(10, 20);
            this.lblColon.TabIndex = 7;
            this.lblColon.Text = ":";
            this.lblColon.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // chkBoxNotSet
            // 
            this.chkBoxNotSet.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.chkBoxNotSet.AutoSize = true;
            // 
            // 
            // 
            this.chkBoxNotSet.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkBoxNotSet.Location = new System.Drawing.Point(91, 31);
            this.chkBoxNotSet.Name = "chkBoxNotSet";
            this.chkBoxNotSet.Size = new System.Drawing.Size(59, 15);
            this.chkBoxNotSet.Style = DevComponents.DotNetBar.eDotNetBarStyle.VisualStudio2012Light;
            this.chkBoxNotSet.TabIndex = 4;
            this.chkBoxNotSet.Text = "Not Set";
            // 
            // txtHours
            // 
            this.txtHours.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtHours.Border.Class = "TextBoxBorder";
            this.txtHours.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtHours.DisabledBackColor = System.Drawing.Color.White;
            this.txtHours.ForeColor = System.Drawing.Color.Black;
            this.txtHours.Location = new System.Drawing.Point(25, 4);
            this.txtHours.Name = "txtHours";
            this.txtHours.PreventEnterBeep = true;
            this.txtHours.Size = new System.Drawing.Size(25, 20);
            this.txtHours.TabIndex = 1;
            this.txtHours.Text = "HR";
            this.txtHours.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // flowBottomBtns
            // 
            this.flowBottomBtns.AutoSize = true;
            this.flowBottomBtns.Controls.Add(this.btnCancel);
            this.flowBottomBtns.Controls.Add(this.btnOK);
            this.flowBottomBtns.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowBottomBtns.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowBottomBtns.Location = new System.Drawing.Point(3, 85);
            this.flowBottomBtns.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
            this.flowBottomBtns.Name = "flowBottomBtns";
            this.flowBottomBtns.Size = new System.Drawing.Size(159, 27);
            this.flowBottomBtns.TabIndex = 10;
            this.flowBottomBtns.WrapContents = false;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(100, 2);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(57, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.VisualStudio2012Light;
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(39, 2);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.VisualStudio2012Light;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmSOO2EditTimeOfDay
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(165, 118);
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmSOO2EditTimeOfDay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmRoomAssign";
            this.panelEx1.ResumeLayout(false);
            this.tblLayoutPanelMain.ResumeLayout(false);
            this.tblLayoutPanelMain.PerformLayout();
            this.panelTimeEntry.ResumeLayout(false);
            this.panelTimeEntry.PerformLayout();
            this.flowBottomBtns.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
