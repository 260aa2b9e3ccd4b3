using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class frmReplaceBackground
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitMain;
        private SuperGridControl gridMain;
        private CheckBoxX chkPerformCloud;
        private ButtonX btnBrowse;
        private ButtonX btnCancel;
        private ButtonX btnOK;
        private GridColumn colDesign;
        private GridColumn colReplacement;
        private GridCell gridCell2;
        private GridCell gridCell3;
        private GridCell gridCell5;
        private GridCell gridCell6;
        private CheckBoxX chkAutoPickReplace;
        private ButtonX btnPreviewNext;
        private ButtonX btnPreviewBack;
        private LabelX lblPreviewStatus;
        private System.Windows.Forms.PictureBox picPreview;
        private ComboBoxEx drpReferenceType;
        private LabelX labelX1;
        private ButtonX btnRotate;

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
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.gridMain = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.colDesign = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.colReplacement = new DevComponents.DotNetBar.SuperGrid.GridColumn();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.lblPreviewStatus = new DevComponents.DotNetBar.LabelX();
            this.chkAutoPickReplace = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkPerformCloud = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
            this.btnPreviewNext = new DevComponents.DotNetBar.ButtonX();
            this.btnPreviewBack = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.gridCell2 = new DevComponents.DotNetBar.SuperGrid.GridCell();
            this.gridCell3 = new DevComponents.DotNetBar.SuperGrid.GridCell();
            this.gridCell5 = new DevComponents.DotNetBar.SuperGrid.GridCell();
            this.gridCell6 = new DevComponents.DotNetBar.SuperGrid.GridCell();
            this.drpReferenceType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.btnRotate = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            this.splitMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitMain.BackColor = System.Drawing.Color.White;
            this.splitMain.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Location = new System.Drawing.Point(1, 61);
            this.splitMain.Margin = new System.Windows.Forms.Padding(1);
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.splitMain.Panel1.Controls.Add(this.gridMain);
            this.splitMain.Panel1.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Panel1MinSize = 200;
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.splitMain.Panel2.Controls.Add(this.picPreview);
            this.splitMain.Panel2.Controls.Add(this.lblPreviewStatus);
            this.splitMain.Panel2.ForeColor = System.Drawing.Color.Black;
            this.splitMain.Panel2MinSize = 200;
            this.splitMain.Size = new System.Drawing.Size(1412, 695);
            this.splitMain.SplitterDistance = 457;
            this.splitMain.SplitterWidth = 7;
            this.splitMain.TabIndex = 11;
            // 
            // gridMain
            // 
            this.gridMain.BackColor = System.Drawing.Color.White;
            this.gridMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridMain.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridMain.ForeColor = System.Drawing.Color.Black;
            this.gridMain.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.gridMain.Location = new System.Drawing.Point(0, 0);
            this.gridMain.Margin = new System.Windows.Forms.Padding(0);
            this.gridMain.Name = "gridMain";
            this.gridMain.Padding = new System.Windows.Forms.Padding(2);
            this.gridMain.PrimaryGrid.ColumnGroupHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            this.gridMain.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            this.gridMain.PrimaryGrid.Columns.Add(this.colDesign);
            this.gridMain.PrimaryGrid.Columns.Add(this.colReplacement);
            this.gridMain.PrimaryGrid.MultiSelect = false;
            this.gridMain.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridMain.PrimaryGrid.ShowRowHeaders = false;
            this.gridMain.Size = new System.Drawing.Size(457, 695);
            this.gridMain.TabIndex = 4;
            this.gridMain.Text = "superGridControl1";
            this.gridMain.EditorValueChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridEditEventArgs>(this.gridMain_EditorValueChanged);
            // 
            // colDesign
            // 
            this.colDesign.AllowEdit = false;
            this.colDesign.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.Fill;
            this.colDesign.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
            this.colDesign.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colDesign.Name = "Design";
            // 
            // colReplacement
            // 
            this.colReplacement.AllowEdit = false;
            this.colReplacement.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.DisplayedCells;
            this.colReplacement.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridComboBoxExEditControl);
            this.colReplacement.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.colReplacement.Name = "Replacement Page";
            // 
            // picPreview
            // 
            this.picPreview.BackColor = System.Drawing.Color.White;
            this.picPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picPreview.ForeColor = System.Drawing.Color.Black;
            this.picPreview.Location = new System.Drawing.Point(0, 35);
            this.picPreview.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(948, 660);
            this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picPreview.TabIndex = 15;
            this.picPreview.TabStop = false;
            // 
            // lblPreviewStatus
            // 
            this.lblPreviewStatus.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.lblPreviewStatus.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPreviewStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPreviewStatus.ForeColor = System.Drawing.Color.Black;
            this.lblPreviewStatus.Location = new System.Drawing.Point(0, 0);
            this.lblPreviewStatus.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.lblPreviewStatus.Name = "lblPreviewStatus";
            this.lblPreviewStatus.Size = new System.Drawing.Size(948, 35);
            this.lblPreviewStatus.TabIndex = 12;
            this.lblPreviewStatus.Text = "No Preview";
            this.lblPreviewStatus.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // chkAutoPickReplace
            // 
            this.chkAutoPickReplace.AutoSize = true;
            this.chkAutoPickReplace.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.chkAutoPickReplace.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAutoPickReplace.Checked = true;
            this.chkAutoPickReplace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoPickReplace.CheckValue = "Y";
            this.chkAutoPickReplace.ForeColor = System.Drawing.Color.Black;
            this.chkAutoPickReplace.Location = new System.Drawing.Point(100, 28);
            this.chkAutoPickReplace.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.chkAutoPickReplace.Name = "chkAutoPickReplace";
            this.chkAutoPickReplace.Size = new System.Drawing.Size(229, 26);
            this.chkAutoPickReplace.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkAutoPickReplace.TabIndex = 5;
            this.chkAutoPickReplace.Text = "Auto Select Replacements";
            // 
            // chkPerformCloud
            // 
            this.chkPerformCloud.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkPerformCloud.AutoSize = true;
            this.chkPerformCloud.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.chkPerformCloud.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkPerformCloud.Checked = true;
            this.chkPerformCloud.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPerformCloud.CheckValue = "Y";
            this.chkPerformCloud.ForeColor = System.Drawing.Color.Black;
            this.chkPerformCloud.Location = new System.Drawing.Point(1076, 767);
            this.chkPerformCloud.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.chkPerformCloud.Name = "chkPerformCloud";
            this.chkPerformCloud.Size = new System.Drawing.Size(163, 26);
            this.chkPerformCloud.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkPerformCloud.TabIndex = 3;
            this.chkPerformCloud.Text = "Cloud Differences";
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowse.Location = new System.Drawing.Point(2, 18);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(90, 32);
            this.btnBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse";
            // 
            // btnPreviewNext
            // 
            this.btnPreviewNext.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPreviewNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreviewNext.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnPreviewNext.Location = new System.Drawing.Point(1317, 18);
            this.btnPreviewNext.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnPreviewNext.Name = "btnPreviewNext";
            this.btnPreviewNext.Size = new System.Drawing.Size(96, 32);
            this.btnPreviewNext.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPreviewNext.TabIndex = 14;
            this.btnPreviewNext.Text = "Next";
            this.btnPreviewNext.Visible = false;
            // 
            // btnPreviewBack
            // 
            this.btnPreviewBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPreviewBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreviewBack.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnPreviewBack.Location = new System.Drawing.Point(1215, 18);
            this.btnPreviewBack.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnPreviewBack.Name = "btnPreviewBack";
            this.btnPreviewBack.Size = new System.Drawing.Size(96, 32);
            this.btnPreviewBack.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPreviewBack.TabIndex = 13;
            this.btnPreviewBack.Text = "Previous";
            this.btnPreviewBack.Visible = false;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(1317, 761);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 32);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(1215, 761);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 32);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            // 
            // gridCell2
            // 
            this.gridCell2.Value = "Design 1";
            // 
            // gridCell3
            // 
            this.gridCell3.Value = "Page 12";
            // 
            // gridCell5
            // 
            this.gridCell5.Value = "Design 2";
            // 
            // gridCell6
            // 
            this.gridCell6.Value = "Page 13";
            // 
            // drpReferenceType
            // 
            this.drpReferenceType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.drpReferenceType.DisplayMember = "Text";
            this.drpReferenceType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpReferenceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpReferenceType.ForeColor = System.Drawing.Color.Black;
            this.drpReferenceType.FormattingEnabled = true;
            this.drpReferenceType.ItemHeight = 26;
            this.drpReferenceType.Location = new System.Drawing.Point(915, 765);
            this.drpReferenceType.Name = "drpReferenceType";
            this.drpReferenceType.Size = new System.Drawing.Size(140, 32);
            this.drpReferenceType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpReferenceType.TabIndex = 15;
            // 
            // labelX1
            // 
            this.labelX1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(845, 765);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(64, 24);
            this.labelX1.TabIndex = 16;
            this.labelX1.Text = "Plan Type";
            // 
            // btnRotate
            // 
            this.btnRotate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRotate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRotate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRotate.Location = new System.Drawing.Point(1111, 18);
            this.btnRotate.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnRotate.Name = "btnRotate";
            this.btnRotate.Size = new System.Drawing.Size(96, 32);
            this.btnRotate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRotate.TabIndex = 17;
            this.btnRotate.Text = "Rotate";
            this.btnRotate.Click += new System.EventHandler(this.btnRotate_Click);
            // 
            // frmReplaceBackground
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1414, 793);
            this.Controls.Add(this.btnRotate);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.drpReferenceType);
            this.Controls.Add(this.chkAutoPickReplace);
            this.Controls.Add(this.btnPreviewNext);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.btnPreviewBack);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.chkPerformCloud);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnBrowse);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(750, 385);
            this.Name = "frmReplaceBackground";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TitleText = "Replace Backgrounds";
            this.Shown += new System.EventHandler(this.frmReplaceBackground_Shown);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
