using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IXRARIX.ControlsDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;


namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmEditPanelGroup : DevComponents.DotNetBar.Metro.MetroForm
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
            this.pnlMain = new DevComponents.DotNetBar.PanelEx();
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlType = new System.Windows.Forms.Panel();
            this.lblType = new DevComponents.DotNetBar.LabelX();
            this.cmboType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.pnlName = new System.Windows.Forms.Panel();
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlRows = new System.Windows.Forms.Panel();
            this.llblRows = new DevComponents.DotNetBar.LabelX();
            this.txtRows = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlMaxWatts = new System.Windows.Forms.Panel();
            this.lblMaxWatts = new DevComponents.DotNetBar.LabelX();
            this.txtMaxWatts = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlMaxCircuits = new System.Windows.Forms.Panel();
            this.lblMaxCircuits = new DevComponents.DotNetBar.LabelX();
            this.txtMaxCircuits = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlDimTypes = new System.Windows.Forms.Panel();
            this.lblDimTypes = new DevComponents.DotNetBar.LabelX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.pnlMain.SuspendLayout();
            this.flowMain.SuspendLayout();
            this.pnlType.SuspendLayout();
            this.pnlName.SuspendLayout();
            this.pnlRows.SuspendLayout();
            this.pnlMaxWatts.SuspendLayout();
            this.pnlMaxCircuits.SuspendLayout();
            this.pnlDimTypes.SuspendLayout();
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
            this.pnlMain.Size = new System.Drawing.Size(276, 254);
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
            this.flowMain.Controls.Add(this.pnlType);
            this.flowMain.Controls.Add(this.pnlName);
            this.flowMain.Controls.Add(this.pnlRows);
            this.flowMain.Controls.Add(this.pnlMaxWatts);
            this.flowMain.Controls.Add(this.pnlMaxCircuits);
            this.flowMain.Controls.Add(this.pnlDimTypes);
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.ForeColor = System.Drawing.Color.Black;
            this.flowMain.Location = new System.Drawing.Point(0, 1);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(283, 225);
            this.flowMain.TabIndex = 28;
            this.flowMain.WrapContents = false;
            // 
            // pnlType
            // 
            this.pnlType.Controls.Add(this.lblType);
            this.pnlType.Controls.Add(this.cmboType);
            this.pnlType.ForeColor = System.Drawing.Color.Black;
            this.pnlType.Location = new System.Drawing.Point(2, 2);
            this.pnlType.Margin = new System.Windows.Forms.Padding(2);
            this.pnlType.Name = "pnlType";
            this.pnlType.Size = new System.Drawing.Size(279, 29);
            this.pnlType.TabIndex = 31;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblType.ForeColor = System.Drawing.Color.Black;
            this.lblType.Location = new System.Drawing.Point(9, 6);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(31, 18);
            this.lblType.TabIndex = 16;
            this.lblType.Text = "Type:";
            // 
            // cmboType
            // 
            this.cmboType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboType.DisplayMember = "Text";
            this.cmboType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboType.ForeColor = System.Drawing.Color.Black;
            this.cmboType.FormattingEnabled = true;
            this.cmboType.ItemHeight = 18;
            this.cmboType.Location = new System.Drawing.Point(91, 3);
            this.cmboType.Name = "cmboType";
            this.cmboType.Size = new System.Drawing.Size(178, 24);
            this.cmboType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboType.TabIndex = 32;
            // 
            // pnlName
            // 
            this.pnlName.Controls.Add(this.lblName);
            this.pnlName.Controls.Add(this.txtName);
            this.pnlName.ForeColor = System.Drawing.Color.Black;
            this.pnlName.Location = new System.Drawing.Point(2, 35);
            this.pnlName.Margin = new System.Windows.Forms.Padding(2);
            this.pnlName.Name = "pnlName";
            this.pnlName.Size = new System.Drawing.Size(279, 29);
            this.pnlName.TabIndex = 29;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.ForeColor = System.Drawing.Color.Black;
            this.lblName.Location = new System.Drawing.Point(9, 6);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(37, 18);
            this.lblName.TabIndex = 16;
            this.lblName.Text = "Name:";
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
            this.txtName.Location = new System.Drawing.Point(91, 3);
            this.txtName.Name = "txtName";
            this.txtName.PreventEnterBeep = true;
            this.txtName.Size = new System.Drawing.Size(178, 23);
            this.txtName.TabIndex = 23;
            // 
            // pnlRows
            // 
            this.pnlRows.Controls.Add(this.llblRows);
            this.pnlRows.Controls.Add(this.txtRows);
            this.pnlRows.ForeColor = System.Drawing.Color.Black;
            this.pnlRows.Location = new System.Drawing.Point(2, 68);
            this.pnlRows.Margin = new System.Windows.Forms.Padding(2);
            this.pnlRows.Name = "pnlRows";
            this.pnlRows.Size = new System.Drawing.Size(279, 29);
            this.pnlRows.TabIndex = 30;
            // 
            // llblRows
            // 
            this.llblRows.AutoSize = true;
            this.llblRows.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.llblRows.ForeColor = System.Drawing.Color.Black;
            this.llblRows.Location = new System.Drawing.Point(9, 6);
            this.llblRows.Name = "llblRows";
            this.llblRows.Size = new System.Drawing.Size(76, 18);
            this.llblRows.TabIndex = 16;
            this.llblRows.Text = "Rows (Max X):";
            // 
            // txtRows
            // 
            this.txtRows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRows.BackColor = System.Drawing.Color.White;
            this.txtRows.Border.Class = "TextBoxBorder";
            this.txtRows.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtRows.DisabledBackColor = System.Drawing.Color.White;
            this.txtRows.ForeColor = System.Drawing.Color.Black;
            this.txtRows.Location = new System.Drawing.Point(91, 3);
            this.txtRows.Name = "txtRows";
            this.txtRows.PreventEnterBeep = true;
            this.txtRows.Size = new System.Drawing.Size(178, 23);
            this.txtRows.TabIndex = 23;
            // 
            // pnlMaxWatts
            // 
            this.pnlMaxWatts.Controls.Add(this.lblMaxWatts);
            this.pnlMaxWatts.Controls.Add(this.txtMaxWatts);
            this.pnlMaxWatts.ForeColor = System.Drawing.Color.Black;
            this.pnlMaxWatts.Location = new System.Drawing.Point(2, 101);
            this.pnlMaxWatts.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMaxWatts.Name = "pnlMaxWatts";
            this.pnlMaxWatts.Size = new System.Drawing.Size(279, 29);
            this.pnlMaxWatts.TabIndex = 32;
            // 
            // lblMaxWatts
            // 
            this.lblMaxWatts.AutoSize = true;
            this.lblMaxWatts.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxWatts.ForeColor = System.Drawing.Color.Black;
            this.lblMaxWatts.Location = new System.Drawing.Point(9, 6);
            this.lblMaxWatts.Name = "lblMaxWatts";
            this.lblMaxWatts.Size = new System.Drawing.Size(61, 18);
            this.lblMaxWatts.TabIndex = 16;
            this.lblMaxWatts.Text = "Max Watts:";
            // 
            // txtMaxWatts
            // 
            this.txtMaxWatts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMaxWatts.BackColor = System.Drawing.Color.White;
            this.txtMaxWatts.Border.Class = "TextBoxBorder";
            this.txtMaxWatts.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxWatts.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxWatts.ForeColor = System.Drawing.Color.Black;
            this.txtMaxWatts.Location = new System.Drawing.Point(91, 3);
            this.txtMaxWatts.Name = "txtMaxWatts";
            this.txtMaxWatts.PreventEnterBeep = true;
            this.txtMaxWatts.Size = new System.Drawing.Size(178, 23);
            this.txtMaxWatts.TabIndex = 23;
            // 
            // pnlMaxCircuits
            // 
            this.pnlMaxCircuits.Controls.Add(this.lblMaxCircuits);
            this.pnlMaxCircuits.Controls.Add(this.txtMaxCircuits);
            this.pnlMaxCircuits.ForeColor = System.Drawing.Color.Black;
            this.pnlMaxCircuits.Location = new System.Drawing.Point(2, 134);
            this.pnlMaxCircuits.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMaxCircuits.Name = "pnlMaxCircuits";
            this.pnlMaxCircuits.Size = new System.Drawing.Size(279, 29);
            this.pnlMaxCircuits.TabIndex = 33;
            // 
            // lblMaxCircuits
            // 
            this.lblMaxCircuits.AutoSize = true;
            this.lblMaxCircuits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxCircuits.ForeColor = System.Drawing.Color.Black;
            this.lblMaxCircuits.Location = new System.Drawing.Point(9, 6);
            this.lblMaxCircuits.Name = "lblMaxCircuits";
            this.lblMaxCircuits.Size = new System.Drawing.Size(70, 18);
            this.lblMaxCircuits.TabIndex = 16;
            this.lblMaxCircuits.Text = "Max Circuits:";
            // 
            // txtMaxCircuits
            // 
            this.txtMaxCircuits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMaxCircuits.BackColor = System.Drawing.Color.White;
            this.txtMaxCircuits.Border.Class = "TextBoxBorder";
            this.txtMaxCircuits.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxCircuits.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxCircuits.ForeColor = System.Drawing.Color.Black;
            this.txtMaxCircuits.Location = new System.Drawing.Point(91, 3);
            this.txtMaxCircuits.Name = "txtMaxCircuits";
            this.txtMaxCircuits.PreventEnterBeep = true;
            this.txtMaxCircuits.Size = new System.Drawing.Size(178, 23);
            this.txtMaxCircuits.TabIndex = 23;
            // 
            // pnlDimTypes
            // 
            this.pnlDimTypes.Controls.Add(this.lblDimTypes);
            this.pnlDimTypes.ForeColor = System.Drawing.Color.Black;
            this.pnlDimTypes.Location = new System.Drawing.Point(2, 167);
            this.pnlDimTypes.Margin = new System.Windows.Forms.Padding(2);
            this.pnlDimTypes.Name = "pnlDimTypes";
            this.pnlDimTypes.Size = new System.Drawing.Size(279, 56);
            this.pnlDimTypes.TabIndex = 33;
            // 
            // lblDimTypes
            // 
            this.lblDimTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDimTypes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDimTypes.ForeColor = System.Drawing.Color.Black;
            this.lblDimTypes.Location = new System.Drawing.Point(9, 6);
            this.lblDimTypes.Name = "lblDimTypes";
            this.lblDimTypes.Size = new System.Drawing.Size(260, 47);
            this.lblDimTypes.TabIndex = 16;
            this.lblDimTypes.Text = "Dimming Types:";
            this.lblDimTypes.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblDimTypes.WordWrap = true;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(216, 228);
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
            this.btnOK.Location = new System.Drawing.Point(155, 228);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // frmEditPanelGroup
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(276, 254);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmEditPanelGroup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Group";
            this.pnlMain.ResumeLayout(false);
            this.flowMain.ResumeLayout(false);
            this.pnlType.ResumeLayout(false);
            this.pnlType.PerformLayout();
            this.pnlName.ResumeLayout(false);
            this.pnlName.PerformLayout();
            this.pnlRows.ResumeLayout(false);
            this.pnlRows.PerformLayout();
            this.pnlMaxWatts.ResumeLayout(false);
            this.pnlMaxWatts.PerformLayout();
            this.pnlMaxCircuits.ResumeLayout(false);
            this.pnlMaxCircuits.PerformLayout();
            this.pnlDimTypes.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private DevComponents.DotNetBar.PanelEx pnlMain;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.LabelX lblName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtName;
        private FlowLayoutPanel flowMain;
        private Panel pnlName;
        private Panel pnlRows;
        private DevComponents.DotNetBar.LabelX llblRows;
        private DevComponents.DotNetBar.Controls.TextBoxX txtRows;
        private Panel pnlType;
        private DevComponents.DotNetBar.LabelX lblType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboType;
        private Panel pnlMaxWatts;
        private DevComponents.DotNetBar.LabelX lblMaxWatts;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxWatts;
        private Panel pnlDimTypes;
        private DevComponents.DotNetBar.LabelX lblDimTypes;
        private Panel pnlMaxCircuits;
        private DevComponents.DotNetBar.LabelX lblMaxCircuits;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxCircuits;
    }
}
