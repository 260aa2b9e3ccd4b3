namespace IXRARIX.SubmittalGenerator
{
    partial class NoteEditor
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
            this.treeMain = new DevComponents.AdvTree.AdvTree();
            this.colInclude = new DevComponents.AdvTree.ColumnHeader();
            this.colNote = new DevComponents.AdvTree.ColumnHeader();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.chkAutoselect = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.tblHeader = new System.Windows.Forms.TableLayoutPanel();
            this.pnlHead2 = new DevComponents.DotNetBar.PanelEx();
            this.lblHeader = new DevComponents.DotNetBar.LabelX();
            this.pnlHead1 = new DevComponents.DotNetBar.PanelEx();
            this.btnEditNotes = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).BeginInit();
            this.tblMain.SuspendLayout();
            this.tblHeader.SuspendLayout();
            this.pnlHead2.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeMain
            // 
            this.treeMain.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.treeMain.AllowExternalDrop = false;
            this.treeMain.AllowUserToResizeColumns = false;
            this.treeMain.BackColor = System.Drawing.SystemColors.Window;
            this.treeMain.BackgroundStyle.Class = "TreeBorderKey";
            this.treeMain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.treeMain.Columns.Add(this.colInclude);
            this.treeMain.Columns.Add(this.colNote);
            this.treeMain.ColumnsVisible = false;
            this.treeMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeMain.DoubleClickTogglesNode = false;
            this.treeMain.DragDropNodeCopyEnabled = false;
            this.treeMain.DropAsChildOffset = 1024;
            this.treeMain.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.treeMain.ExpandWidth = 0;
            this.treeMain.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.treeMain.GridColumnLines = false;
            this.treeMain.HScrollBarVisible = false;
            this.treeMain.Indent = 0;
            this.treeMain.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.treeMain.Location = new System.Drawing.Point(0, 91);
            this.treeMain.Margin = new System.Windows.Forms.Padding(0);
            this.treeMain.Name = "treeMain";
            this.treeMain.NodesConnector = this.nodeConnector1;
            this.treeMain.NodeSpacing = 0;
            this.treeMain.NodeStyle = this.elementStyle1;
            this.treeMain.PathSeparator = ";";
            this.treeMain.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
            this.treeMain.Size = new System.Drawing.Size(524, 100);
            this.treeMain.Styles.Add(this.elementStyle1);
            this.treeMain.TabIndex = 0;
            this.treeMain.Text = "advTree1";
            // 
            // colInclude
            // 
            this.colInclude.DoubleClickAutoSize = false;
            this.colInclude.Name = "colInclude";
            this.colInclude.SortingEnabled = false;
            this.colInclude.Width.Absolute = 24;
            // 
            // colNote
            // 
            this.colNote.DoubleClickAutoSize = false;
            this.colNote.Name = "colNote";
            this.colNote.SortingEnabled = false;
            this.colNote.StretchToFill = true;
            this.colNote.Text = "Note";
            this.colNote.Width.Absolute = 150;
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.treeMain, 0, 3);
            this.tblMain.Controls.Add(this.chkAutoselect, 0, 1);
            this.tblMain.Controls.Add(this.tblHeader, 0, 2);
            this.tblMain.Controls.Add(this.btnEditNotes, 0, 0);
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Margin = new System.Windows.Forms.Padding(0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 4;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Size = new System.Drawing.Size(524, 191);
            this.tblMain.TabIndex = 1;
            // 
            // chkAutoselect
            // 
            this.chkAutoselect.AutoSize = true;
            // 
            // 
            // 
            this.chkAutoselect.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAutoselect.Location = new System.Drawing.Point(4, 34);
            this.chkAutoselect.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkAutoselect.Name = "chkAutoselect";
            this.chkAutoselect.Size = new System.Drawing.Size(272, 21);
            this.chkAutoselect.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkAutoselect.TabIndex = 1;
            this.chkAutoselect.Text = "Automatically Select Product Notes";
            // 
            // tblHeader
            // 
            this.tblHeader.ColumnCount = 2;
            this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblHeader.Controls.Add(this.pnlHead2, 0, 0);
            this.tblHeader.Controls.Add(this.pnlHead1, 0, 0);
            this.tblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblHeader.Location = new System.Drawing.Point(0, 60);
            this.tblHeader.Margin = new System.Windows.Forms.Padding(0);
            this.tblHeader.Name = "tblHeader";
            this.tblHeader.RowCount = 1;
            this.tblHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblHeader.Size = new System.Drawing.Size(524, 31);
            this.tblHeader.TabIndex = 2;
            // 
            // pnlHead2
            // 
            this.pnlHead2.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlHead2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlHead2.Controls.Add(this.lblHeader);
            this.pnlHead2.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlHead2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHead2.Location = new System.Drawing.Point(30, 0);
            this.pnlHead2.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHead2.Name = "pnlHead2";
            this.pnlHead2.Size = new System.Drawing.Size(494, 31);
            this.pnlHead2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlHead2.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlHead2.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlHead2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlHead2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlHead2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlHead2.Style.GradientAngle = 90;
            this.pnlHead2.TabIndex = 2;
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            // 
            // 
            // 
            this.lblHeader.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHeader.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.lblHeader.Location = new System.Drawing.Point(9, 3);
            this.lblHeader.Margin = new System.Windows.Forms.Padding(0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(66, 26);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "Content";
            // 
            // pnlHead1
            // 
            this.pnlHead1.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlHead1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlHead1.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlHead1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHead1.Location = new System.Drawing.Point(0, 0);
            this.pnlHead1.Margin = new System.Windows.Forms.Padding(0);
            this.pnlHead1.Name = "pnlHead1";
            this.pnlHead1.Size = new System.Drawing.Size(30, 31);
            this.pnlHead1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlHead1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlHead1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlHead1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlHead1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlHead1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlHead1.Style.GradientAngle = 90;
            this.pnlHead1.TabIndex = 1;
            // 
            // btnEditNotes
            // 
            this.btnEditNotes.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnEditNotes.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnEditNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnEditNotes.Location = new System.Drawing.Point(3, 3);
            this.btnEditNotes.Name = "btnEditNotes";
            this.btnEditNotes.Size = new System.Drawing.Size(518, 23);
            this.btnEditNotes.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnEditNotes.TabIndex = 3;
            this.btnEditNotes.Text = "Edit Project Notes";
            this.btnEditNotes.Click += new System.EventHandler(this.buttonX1_Click);
            // 
            // NoteEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tblMain);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "NoteEditor";
            this.Size = new System.Drawing.Size(524, 191);
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).EndInit();
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            this.tblHeader.ResumeLayout(false);
            this.pnlHead2.ResumeLayout(false);
            this.pnlHead2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.AdvTree.AdvTree treeMain;
        private DevComponents.AdvTree.ColumnHeader colInclude;
        private DevComponents.AdvTree.ColumnHeader colNote;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkAutoselect;
        private System.Windows.Forms.TableLayoutPanel tblHeader;
        private DevComponents.DotNetBar.PanelEx pnlHead2;
        private DevComponents.DotNetBar.LabelX lblHeader;
        private DevComponents.DotNetBar.PanelEx pnlHead1;
        private DevComponents.DotNetBar.ButtonX btnEditNotes;
    }
}
