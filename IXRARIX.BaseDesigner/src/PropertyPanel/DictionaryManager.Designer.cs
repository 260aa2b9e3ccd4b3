namespace IXRARIX.BaseDesigner.PropertyPanel
{
    partial class DictionaryManager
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DictionaryManager));
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.btnDelete = new DevComponents.DotNetBar.ButtonX();
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.lstWords = new System.Windows.Forms.ListBox();
            this.btnInsertWord = new DevComponents.DotNetBar.ButtonX();
            this.txtSearch = new DevComponents.DotNetBar.Controls.MaskedTextBoxAdv();
            this.btnAddWord = new DevComponents.DotNetBar.ButtonX();
            this.lblCount = new DevComponents.DotNetBar.LabelX();
            this.btnImport = new DevComponents.DotNetBar.ButtonX();
            this.btnExport = new DevComponents.DotNetBar.ButtonX();
            this.footerPanel = new DevComponents.DotNetBar.PanelEx();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnRestoreDefaults = new DevComponents.DotNetBar.ButtonX();
            this.pnlAlphabetFilter = new DevComponents.DotNetBar.PanelEx();
            this.headerPanel = new DevComponents.DotNetBar.PanelEx();
            this.lblSearch = new DevComponents.DotNetBar.LabelX();
            this.btnClearSearch = new DevComponents.DotNetBar.ButtonX();
            this.btnRefresh = new DevComponents.DotNetBar.ButtonX();
            this.footerPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.ForeColor = System.Drawing.Color.White;
            this.labelX1.Location = new System.Drawing.Point(13, 10);
            this.labelX1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(0, 0);
            this.labelX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "User Dictionary Words";
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDelete.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnDelete.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnDelete.ImageTextSpacing = 1;
            this.btnDelete.Location = new System.Drawing.Point(161, 7);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.btnDelete.Size = new System.Drawing.Size(73, 20);
            this.btnDelete.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDelete.SymbolColor = System.Drawing.Color.White;
            this.btnDelete.TabIndex = 0;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(832, 390);
            this.btnClose.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(0, 0);
            this.btnClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lstWords
            // 
            this.lstWords.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstWords.BackColor = System.Drawing.Color.White;
            this.lstWords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstWords.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lstWords.ForeColor = System.Drawing.Color.Black;
            this.lstWords.FormattingEnabled = true;
            this.lstWords.ItemHeight = 25;
            this.lstWords.Location = new System.Drawing.Point(0, 73);
            this.lstWords.Margin = new System.Windows.Forms.Padding(0);
            this.lstWords.Name = "lstWords";
            this.lstWords.Size = new System.Drawing.Size(1283, 302);
            this.lstWords.Sorted = true;
            this.lstWords.TabIndex = 0;
            this.lstWords.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstWords_DrawItem);
            // 
            // btnInsertWord
            // 
            this.btnInsertWord.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnInsertWord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnInsertWord.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnInsertWord.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnInsertWord.ImageTextSpacing = 2;
            this.btnInsertWord.Location = new System.Drawing.Point(82, 7);
            this.btnInsertWord.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.btnInsertWord.Name = "btnInsertWord";
            this.btnInsertWord.Size = new System.Drawing.Size(73, 20);
            this.btnInsertWord.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnInsertWord.SymbolColor = System.Drawing.Color.White;
            this.btnInsertWord.TabIndex = 0;
            this.btnInsertWord.Text = "Insert";
            this.btnInsertWord.Click += new System.EventHandler(this.btnInsertWord_Click);
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.BackColor = System.Drawing.Color.White;
            this.txtSearch.BackgroundStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.txtSearch.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.txtSearch.BackgroundStyle.BorderColor = System.Drawing.Color.White;
            this.txtSearch.BackgroundStyle.Class = "TextBoxBorder";
            this.txtSearch.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSearch.BeepOnError = true;
            this.txtSearch.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSearch.ForeColor = System.Drawing.Color.White;
            this.txtSearch.Location = new System.Drawing.Point(53, 7);
            this.txtSearch.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(1177, 20);
            this.txtSearch.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.txtSearch.TabIndex = 0;
            this.txtSearch.Text = "";
            this.txtSearch.WatermarkColor = System.Drawing.Color.LightGray;
            this.txtSearch.WatermarkText = "Type to search...";
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // btnAddWord
            // 
            this.btnAddWord.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddWord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddWord.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddWord.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnAddWord.Location = new System.Drawing.Point(3, 7);
            this.btnAddWord.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.btnAddWord.Name = "btnAddWord";
            this.btnAddWord.Size = new System.Drawing.Size(73, 20);
            this.btnAddWord.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddWord.SymbolColor = System.Drawing.Color.White;
            this.btnAddWord.TabIndex = 0;
            this.btnAddWord.Text = "Add";
            this.btnAddWord.Click += new System.EventHandler(this.btnAddWord_Click);
            // 
            // lblCount
            // 
            this.lblCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCount.AutoSize = true;
            this.lblCount.BackColor = System.Drawing.Color.Transparent;
            this.lblCount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCount.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCount.ForeColor = System.Drawing.Color.White;
            this.lblCount.Location = new System.Drawing.Point(1139, 4);
            this.lblCount.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(79, 18);
            this.lblCount.TabIndex = 0;
            this.lblCount.Text = "Total Words: 0";
            // 
            // btnImport
            // 
            this.btnImport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnImport.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnImport.ImageTextSpacing = 2;
            this.btnImport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnImport.Location = new System.Drawing.Point(240, 7);
            this.btnImport.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(73, 20);
            this.btnImport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnImport.SymbolColor = System.Drawing.Color.White;
            this.btnImport.TabIndex = 0;
            this.btnImport.Text = "Import";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExport
            // 
            this.btnExport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExport.Location = new System.Drawing.Point(319, 7);
            this.btnExport.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(73, 20);
            this.btnExport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnExport.SymbolColor = System.Drawing.Color.White;
            this.btnExport.TabIndex = 0;
            this.btnExport.Text = "Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.lblCount);
            this.footerPanel.Controls.Add(this.flowLayoutPanel1);
            this.footerPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerPanel.Location = new System.Drawing.Point(0, 376);
            this.footerPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(1283, 31);
            this.footerPanel.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.btnAddWord);
            this.flowLayoutPanel1.Controls.Add(this.btnInsertWord);
            this.flowLayoutPanel1.Controls.Add(this.btnDelete);
            this.flowLayoutPanel1.Controls.Add(this.btnImport);
            this.flowLayoutPanel1.Controls.Add(this.btnExport);
            this.flowLayoutPanel1.Controls.Add(this.btnRestoreDefaults);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(-6, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1289, 30);
            this.flowLayoutPanel1.TabIndex = 10;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // btnRestoreDefaults
            // 
            this.btnRestoreDefaults.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRestoreDefaults.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnRestoreDefaults.Location = new System.Drawing.Point(398, 7);
            this.btnRestoreDefaults.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.btnRestoreDefaults.Name = "btnRestoreDefaults";
            this.btnRestoreDefaults.Size = new System.Drawing.Size(73, 20);
            this.btnRestoreDefaults.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRestoreDefaults.SymbolColor = System.Drawing.Color.White;
            this.btnRestoreDefaults.TabIndex = 22;
            this.btnRestoreDefaults.Text = "Reset";
            this.btnRestoreDefaults.Tooltip = "Remove all deleted words and restore full dictionary";
            this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click_1);
            // 
            // pnlAlphabetFilter
            // 
            this.pnlAlphabetFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlAlphabetFilter.AutoSize = true;
            this.pnlAlphabetFilter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlAlphabetFilter.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlAlphabetFilter.Location = new System.Drawing.Point(0, 30);
            this.pnlAlphabetFilter.Margin = new System.Windows.Forms.Padding(0, 3, 0, 7);
            this.pnlAlphabetFilter.Name = "pnlAlphabetFilter";
            this.pnlAlphabetFilter.Padding = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.pnlAlphabetFilter.Size = new System.Drawing.Size(16, 16);
            this.pnlAlphabetFilter.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(48)))));
            this.pnlAlphabetFilter.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.pnlAlphabetFilter.Style.GradientAngle = 90;
            this.pnlAlphabetFilter.TabIndex = 0;
            // 
            // headerPanel
            // 
            this.headerPanel.Controls.Add(this.lblSearch);
            this.headerPanel.Controls.Add(this.txtSearch);
            this.headerPanel.Controls.Add(this.btnClearSearch);
            this.headerPanel.Controls.Add(this.btnRefresh);
            this.headerPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(1283, 30);
            this.headerPanel.TabIndex = 0;
            // 
            // lblSearch
            // 
            this.lblSearch.AutoSize = true;
            this.lblSearch.BackColor = System.Drawing.Color.WhiteSmoke;
            this.lblSearch.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSearch.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSearch.ForeColor = System.Drawing.Color.White;
            this.lblSearch.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.lblSearch.ImageTextSpacing = 1;
            this.lblSearch.Location = new System.Drawing.Point(3, 7);
            this.lblSearch.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new System.Drawing.Size(43, 18);
            this.lblSearch.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.lblSearch.TabIndex = 0;
            this.lblSearch.Text = "Search:";
            // 
            // btnClearSearch
            // 
            this.btnClearSearch.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClearSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(45)))));
            this.btnClearSearch.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnClearSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnClearSearch.Image")));
            this.btnClearSearch.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnClearSearch.Location = new System.Drawing.Point(1234, 8);
            this.btnClearSearch.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnClearSearch.Name = "btnClearSearch";
            this.btnClearSearch.Size = new System.Drawing.Size(20, 20);
            this.btnClearSearch.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnClearSearch.SymbolColor = System.Drawing.Color.IndianRed;
            this.btnClearSearch.TabIndex = 0;
            this.btnClearSearch.TextColor = System.Drawing.Color.IndianRed;
            this.btnClearSearch.Visible = false;
            this.btnClearSearch.Click += new System.EventHandler(this.btnClearSearch_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(40)))));
            this.btnRefresh.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnRefresh.Image")));
            this.btnRefresh.ImageFixedSize = new System.Drawing.Size(20, 20);
            this.btnRefresh.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRefresh.Location = new System.Drawing.Point(1258, 7);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(23, 20);
            this.btnRefresh.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.Tooltip = "Reload dictionary from file";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // DictionaryManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1283, 407);
            this.Controls.Add(this.pnlAlphabetFilter);
            this.Controls.Add(this.lstWords);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.headerPanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.White;
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(539, 346);
            this.Name = "DictionaryManager";
            this.RenderFormIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage User Dictionary";
            this.Load += new System.EventHandler(this.DictionaryManager_Load);
            this.footerPanel.ResumeLayout(false);
            this.footerPanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.ButtonX btnDelete;
        private DevComponents.DotNetBar.ButtonX btnClose;
        private System.Windows.Forms.ListBox lstWords;
        private DevComponents.DotNetBar.ButtonX btnInsertWord;
        private DevComponents.DotNetBar.LabelX lblSearch;
        private DevComponents.DotNetBar.Controls.MaskedTextBoxAdv txtSearch;
        private DevComponents.DotNetBar.ButtonX btnAddWord;
        private DevComponents.DotNetBar.LabelX lblCount;
        private DevComponents.DotNetBar.ButtonX btnImport;
        private DevComponents.DotNetBar.ButtonX btnExport;
        private DevComponents.DotNetBar.PanelEx footerPanel;
        private DevComponents.DotNetBar.PanelEx pnlAlphabetFilter;
        private DevComponents.DotNetBar.PanelEx headerPanel;
        private DevComponents.DotNetBar.ButtonX btnClearSearch;
        private DevComponents.DotNetBar.ButtonX btnRefresh;
        private DevComponents.DotNetBar.ButtonX btnRestoreDefaults;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
