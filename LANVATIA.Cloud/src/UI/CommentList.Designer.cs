namespace LANVATIA.Cloud.UI
{
    partial class CommentList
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
            this.itemPanel1 = new DevComponents.DotNetBar.ItemPanel();
            this.contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
            this.btnContext = new DevComponents.DotNetBar.ButtonItem();
            this.btnEditNote = new DevComponents.DotNetBar.ButtonItem();
            this.btnDeleteNote = new DevComponents.DotNetBar.ButtonItem();
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.btnAddComment = new DevComponents.DotNetBar.ButtonItem();
            this.btnFilter = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.btnIncludeRooms = new DevComponents.DotNetBar.ButtonItem();
            this.btnIncludeProducts = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem2 = new DevComponents.DotNetBar.LabelItem();
            this.btnUnassigned = new DevComponents.DotNetBar.ButtonItem();
            this.btnSkipped = new DevComponents.DotNetBar.ButtonItem();
            this.btnAssigned = new DevComponents.DotNetBar.ButtonItem();
            this.btnAdded = new DevComponents.DotNetBar.ButtonItem();
            this.btnNeedsReview = new DevComponents.DotNetBar.ButtonItem();
            this.bar2 = new DevComponents.DotNetBar.Bar();
            this.btnViewChanges = new DevComponents.DotNetBar.ButtonItem();
            this.btnStatus = new DevComponents.DotNetBar.ButtonItem();
            this.btnClearStatus = new DevComponents.DotNetBar.ButtonItem();
            this.itemPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).BeginInit();
            this.SuspendLayout();
            // 
            // itemPanel1
            // 
            this.itemPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.itemPanel1.BackgroundStyle.Class = "ItemPanel";
            this.itemPanel1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemPanel1.ContainerControlProcessDialogKey = true;
            this.itemPanel1.Controls.Add(this.contextMenuBar1);
            this.itemPanel1.DragDropSupport = true;
            this.itemPanel1.FitButtonsToContainerWidth = true;
            this.itemPanel1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemPanel1.Location = new System.Drawing.Point(0, 25);
            this.itemPanel1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 4);
            this.itemPanel1.Name = "itemPanel1";
            this.itemPanel1.ReserveLeftSpace = false;
            this.itemPanel1.Size = new System.Drawing.Size(384, 667);
            this.itemPanel1.TabIndex = 0;
            this.itemPanel1.Text = "itemPanel1";
            // 
            // contextMenuBar1
            // 
            this.contextMenuBar1.AntiAlias = true;
            this.contextMenuBar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.contextMenuBar1.IsMaximized = false;
            this.contextMenuBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnContext});
            this.contextMenuBar1.Location = new System.Drawing.Point(167, 599);
            this.contextMenuBar1.Name = "contextMenuBar1";
            this.contextMenuBar1.Size = new System.Drawing.Size(75, 25);
            this.contextMenuBar1.Stretch = true;
            this.contextMenuBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.contextMenuBar1.TabIndex = 0;
            this.contextMenuBar1.TabStop = false;
            this.contextMenuBar1.Text = "contextMenuBar1";
            // 
            // btnContext
            // 
            this.btnContext.AutoExpandOnClick = true;
            this.btnContext.Name = "btnContext";
            this.btnContext.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnEditNote,
            this.btnDeleteNote});
            this.btnContext.Text = "context";
            // 
            // btnEditNote
            // 
            this.btnEditNote.Name = "btnEditNote";
            this.btnEditNote.Text = "Edit Note";
            this.btnEditNote.Click += new System.EventHandler(this.btnEditNote_Click);
            // 
            // btnDeleteNote
            // 
            this.btnDeleteNote.Name = "btnDeleteNote";
            this.btnDeleteNote.Text = "Delete Note";
            this.btnDeleteNote.Click += new System.EventHandler(this.btnDeleteNote_Click);
            // 
            // bar1
            // 
            this.bar1.AntiAlias = true;
            this.bar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar1.IsMaximized = false;
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddComment,
            this.btnFilter});
            this.bar1.Location = new System.Drawing.Point(0, 692);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(384, 25);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 1;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // btnAddComment
            // 
            this.btnAddComment.Name = "btnAddComment";
            this.btnAddComment.Text = "Comment";
            this.btnAddComment.Tooltip = "Add a comment to the selected entity";
            this.btnAddComment.Click += new System.EventHandler(this.btnAddComment_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.AutoCollapseOnClick = false;
            this.btnFilter.AutoExpandOnClick = true;
            this.btnFilter.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1,
            this.btnIncludeRooms,
            this.btnIncludeProducts,
            this.labelItem2,
            this.btnUnassigned,
            this.btnSkipped,
            this.btnAssigned,
            this.btnAdded,
            this.btnNeedsReview});
            this.btnFilter.Text = "Filter";
            this.btnFilter.Tooltip = "Filter what comments are shown";
            this.btnFilter.PopupClose += new System.EventHandler(this.btnFilter_PopupClose);
            // 
            // labelItem1
            // 
            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 1;
            this.labelItem1.PaddingLeft = 10;
            this.labelItem1.PaddingTop = 1;
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem1.Text = "Show Notes by Location";
            // 
            // btnIncludeRooms
            // 
            this.btnIncludeRooms.AutoCheckOnClick = true;
            this.btnIncludeRooms.AutoCollapseOnClick = false;
            this.btnIncludeRooms.Checked = true;
            this.btnIncludeRooms.Name = "btnIncludeRooms";
            this.btnIncludeRooms.Text = "Rooms";
            this.btnIncludeRooms.Click += new System.EventHandler(this.btnIncludeRooms_Click);
            // 
            // btnIncludeProducts
            // 
            this.btnIncludeProducts.AutoCheckOnClick = true;
            this.btnIncludeProducts.AutoCollapseOnClick = false;
            this.btnIncludeProducts.Checked = true;
            this.btnIncludeProducts.Name = "btnIncludeProducts";
            this.btnIncludeProducts.Text = "Product Locations";
            this.btnIncludeProducts.Click += new System.EventHandler(this.btnIncludeProducts_Click);
            // 
            // labelItem2
            // 
            this.labelItem2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem2.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem2.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.PaddingBottom = 1;
            this.labelItem2.PaddingLeft = 10;
            this.labelItem2.PaddingTop = 1;
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem2.Text = "Show Notes by type";
            // 
            // btnUnassigned
            // 
            this.btnUnassigned.AutoCheckOnClick = true;
            this.btnUnassigned.AutoCollapseOnClick = false;
            this.btnUnassigned.Checked = true;
            this.btnUnassigned.Name = "btnUnassigned";
            this.btnUnassigned.Text = "Unassigned";
            this.btnUnassigned.Click += new System.EventHandler(this.btnUnassigned_Click);
            // 
            // btnSkipped
            // 
            this.btnSkipped.AutoCheckOnClick = true;
            this.btnSkipped.AutoCollapseOnClick = false;
            this.btnSkipped.Checked = true;
            this.btnSkipped.Name = "btnSkipped";
            this.btnSkipped.Text = "Skipped";
            this.btnSkipped.Click += new System.EventHandler(this.btnSkipped_Click);
            // 
            // btnAssigned
            // 
            this.btnAssigned.AutoCheckOnClick = true;
            this.btnAssigned.AutoCollapseOnClick = false;
            this.btnAssigned.Checked = true;
            this.btnAssigned.Name = "btnAssigned";
            this.btnAssigned.Text = "Assigned";
            this.btnAssigned.Click += new System.EventHandler(this.btnAssigned_Click);
            // 
            // btnAdded
            // 
            this.btnAdded.AutoCheckOnClick = true;
            this.btnAdded.AutoCollapseOnClick = false;
            this.btnAdded.Checked = true;
            this.btnAdded.Name = "btnAdded";
            this.btnAdded.Text = "Added";
            this.btnAdded.Click += new System.EventHandler(this.btnAdded_Click);
            // 
            // btnNeedsReview
            // 
            this.btnNeedsReview.AutoCheckOnClick = true;
            this.btnNeedsReview.AutoCollapseOnClick = false;
            this.btnNeedsReview.Checked = true;
            this.btnNeedsReview.Name = "btnNeedsReview";
            this.btnNeedsReview.Text = "Needs Review";
            this.btnNeedsReview.Click += new System.EventHandler(this.btnNeedsReview_Click);
            // 
            // bar2
            // 
            this.bar2.AntiAlias = true;
            this.bar2.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar2.IsMaximized = false;
            this.bar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnViewChanges,
            this.btnStatus});
            this.bar2.Location = new System.Drawing.Point(0, 0);
            this.bar2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.bar2.Name = "bar2";
            this.bar2.Size = new System.Drawing.Size(384, 25);
            this.bar2.Stretch = true;
            this.bar2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar2.TabIndex = 2;
            this.bar2.TabStop = false;
            this.bar2.Text = "bar2";
            // 
            // btnViewChanges
            // 
            this.btnViewChanges.AutoCheckOnClick = true;
            this.btnViewChanges.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnViewChanges.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnViewChanges.Name = "btnViewChanges";
            this.btnViewChanges.Text = "Status";
            this.btnViewChanges.Tooltip = "Toggle display of sync changes in design";
            this.btnViewChanges.CheckedChanged += new System.EventHandler(this.btnViewChanges_CheckedChanged);
            // 
            // btnStatus
            // 
            this.btnStatus.AutoExpandOnClick = true;
            this.btnStatus.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnStatus.Name = "btnStatus";
            this.btnStatus.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnClearStatus});
            this.btnStatus.Text = "Reset Status";
            this.btnStatus.Tooltip = "reset the flag status to the default";
            // 
            // btnClearStatus
            // 
            this.btnClearStatus.Name = "btnClearStatus";
            this.btnClearStatus.Text = "Reset Status";
            this.btnClearStatus.Click += new System.EventHandler(this.btnClearStatus_Click);
            // 
            // CommentList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bar2);
            this.Controls.Add(this.bar1);
            this.Controls.Add(this.itemPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CommentList";
            this.Size = new System.Drawing.Size(384, 717);
            this.itemPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevComponents.DotNetBar.ItemPanel itemPanel1;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.ButtonItem btnAddComment;
        private DevComponents.DotNetBar.ButtonItem btnFilter;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.ButtonItem btnIncludeRooms;
        private DevComponents.DotNetBar.ButtonItem btnIncludeProducts;
        private DevComponents.DotNetBar.LabelItem labelItem2;
        private DevComponents.DotNetBar.ButtonItem btnUnassigned;
        private DevComponents.DotNetBar.ButtonItem btnAssigned;
        private DevComponents.DotNetBar.ButtonItem btnSkipped;
        private DevComponents.DotNetBar.ButtonItem btnAdded;
        private DevComponents.DotNetBar.Bar bar2;
        private DevComponents.DotNetBar.ButtonItem btnStatus;
        private DevComponents.DotNetBar.ButtonItem btnNeedsReview;
        private DevComponents.DotNetBar.ContextMenuBar contextMenuBar1;
        private DevComponents.DotNetBar.ButtonItem btnContext;
        private DevComponents.DotNetBar.ButtonItem btnEditNote;
        private DevComponents.DotNetBar.ButtonItem btnDeleteNote;
        private DevComponents.DotNetBar.ButtonItem btnViewChanges;
        private DevComponents.DotNetBar.ButtonItem btnClearStatus;
    }
}
