using System.Drawing;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
namespace IXRARIX.ProductSelection
{
    partial class frmProdSelection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProdSelection));
            this.searchPanel = new System.Windows.Forms.Panel();
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.node1 = new DevComponents.AdvTree.Node();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.ButtonX8 = new DevComponents.DotNetBar.ButtonX();
            this.ButtonX7 = new DevComponents.DotNetBar.ButtonX();
            this.lnkProdLinks = new System.Windows.Forms.LinkLabel();
            this.WebBrowser1 = new System.Windows.Forms.WebBrowser();
            this.btnHome = new DevComponents.DotNetBar.ButtonX();
            this.lblSolution = new DevComponents.DotNetBar.LabelX();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.LoadingCircle1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.lblStatus = new DevComponents.DotNetBar.LabelX();
            this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.itPnlThumbnails = new DevComponents.DotNetBar.ItemPanel();
            this.fileList1 = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.seriesImageList = new System.Windows.Forms.ImageList(this.components);
            this.txtFiles = new System.Windows.Forms.TextBox();
            this.lblFiles = new System.Windows.Forms.Label();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.styleManagerAmbient2 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.ItemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.galleryItem = new DevComponents.DotNetBar.LabelItem();
            this.itemContainer2 = new DevComponents.DotNetBar.ItemContainer();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.labelItem2 = new DevComponents.DotNetBar.LabelItem();
            this.mainContainer = new System.Windows.Forms.Panel();
            this.pnlTopBar = new System.Windows.Forms.Panel();
            this.btnImportPathway = new DevComponents.DotNetBar.ButtonX();
            this.warningBox1 = new DevComponents.DotNetBar.Controls.WarningBox();
            this.productBrands1 = new IXRARIX.ProductSelection.ProductBrands();
            this.seriesOptionSelect1 = new IXRARIX.ProductSelection.SeriesOptionSelect();
            this.searchPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            this.panel1.SuspendLayout();
            this.mainContainer.SuspendLayout();
            this.pnlTopBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // searchPanel
            // 
            this.searchPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.searchPanel.Controls.Add(this.advTree1);
            this.searchPanel.Controls.Add(this.ButtonX8);
            this.searchPanel.Controls.Add(this.ButtonX7);
            this.searchPanel.Controls.Add(this.lnkProdLinks);
            this.searchPanel.Controls.Add(this.WebBrowser1);
            this.searchPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.searchPanel.ForeColor = System.Drawing.Color.Black;
            this.searchPanel.Location = new System.Drawing.Point(0, 0);
            this.searchPanel.Margin = new System.Windows.Forms.Padding(0);
            this.searchPanel.Name = "searchPanel";
            this.searchPanel.Size = new System.Drawing.Size(243, 607);
            this.searchPanel.TabIndex = 36;
            this.searchPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.searchPanel_Paint);
            // 
            // advTree1
            // 
            this.advTree1.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.advTree1.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.advTree1.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.advTree1.BackgroundStyle.BackColor2 = System.Drawing.Color.White;
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTree1.ExpandBackColor = System.Drawing.Color.DimGray;
            this.advTree1.ExpandBackColor2 = System.Drawing.Color.DimGray;
            this.advTree1.ExpandBorderColor = System.Drawing.Color.Silver;
            this.advTree1.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Plus;
            this.advTree1.ExpandWidth = 0;
            this.advTree1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.advTree1.ForeColor = System.Drawing.Color.Black;
            this.advTree1.GridColumnLines = false;
            this.advTree1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.advTree1.Location = new System.Drawing.Point(0, 0);
            this.advTree1.Margin = new System.Windows.Forms.Padding(0);
            this.advTree1.Name = "advTree1";
            this.advTree1.NodeHorizontalSpacing = 0;
            this.advTree1.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node1});
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.Size = new System.Drawing.Size(243, 607);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.TabIndex = 70;
            this.advTree1.Text = "advTree1";
            this.advTree1.AfterCheck += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.advTree1_AfterCheck);
            this.advTree1.BeforeCheck += new DevComponents.AdvTree.AdvTreeCellBeforeCheckEventHandler(this.advTree1_BeforeCheck);
            this.advTree1.AfterExpand += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.advTree1_AfterExpand);
            this.advTree1.SelectionChanged += new System.EventHandler(this.advTree1_SelectionChanged);
            this.advTree1.NodeClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.advTree1_NodeClick);
            // 
            // node1
            // 
            this.node1.Expanded = true;
            this.node1.Name = "node1";
            this.node1.Text = "node1";
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.Color.Black;
            // 
            // ButtonX8
            // 
            this.ButtonX8.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.ButtonX8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonX8.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.ButtonX8.Location = new System.Drawing.Point(509, 735);
            this.ButtonX8.Name = "ButtonX8";
            this.ButtonX8.Size = new System.Drawing.Size(117, 27);
            this.ButtonX8.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ButtonX8.TabIndex = 62;
            this.ButtonX8.Text = "&Cancel";
            // 
            // ButtonX7
            // 
            this.ButtonX7.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.ButtonX7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonX7.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.ButtonX7.Location = new System.Drawing.Point(373, 735);
            this.ButtonX7.Name = "ButtonX7";
            this.ButtonX7.Size = new System.Drawing.Size(117, 27);
            this.ButtonX7.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.ButtonX7.TabIndex = 61;
            this.ButtonX7.Text = "&OK";
            // 
            // lnkProdLinks
            // 
            this.lnkProdLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkProdLinks.BackColor = System.Drawing.Color.Transparent;
            this.lnkProdLinks.ForeColor = System.Drawing.Color.Black;
            this.lnkProdLinks.Location = new System.Drawing.Point(129, -141);
            this.lnkProdLinks.Name = "lnkProdLinks";
            this.lnkProdLinks.Size = new System.Drawing.Size(117, 18);
            this.lnkProdLinks.TabIndex = 63;
            this.lnkProdLinks.TabStop = true;
            this.lnkProdLinks.Text = "Website";
            this.lnkProdLinks.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkProdLinks.Visible = false;
            // 
            // WebBrowser1
            // 
            this.WebBrowser1.AllowWebBrowserDrop = false;
            this.WebBrowser1.Location = new System.Drawing.Point(-400, -156);
            this.WebBrowser1.MinimumSize = new System.Drawing.Size(23, 23);
            this.WebBrowser1.Name = "WebBrowser1";
            this.WebBrowser1.Size = new System.Drawing.Size(49, 141);
            this.WebBrowser1.TabIndex = 60;
            // 
            // btnHome
            // 
            this.btnHome.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnHome.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.btnHome.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnHome.Location = new System.Drawing.Point(0, 0);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(69, 32);
            this.btnHome.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnHome.TabIndex = 71;
            this.btnHome.Text = "Back";
            this.btnHome.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            this.btnHome.Tooltip = "Return to product selection";
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // lblSolution
            // 
            this.lblSolution.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSolution.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.lblSolution.EnableMarkup = false;
            this.lblSolution.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblSolution.Location = new System.Drawing.Point(412, 3);
            this.lblSolution.Name = "lblSolution";
            this.lblSolution.PaddingLeft = 3;
            this.lblSolution.Size = new System.Drawing.Size(369, 29);
            this.lblSolution.TabIndex = 72;
            this.lblSolution.Text = "Loading...";
            this.lblSolution.TextAlignment = System.Drawing.StringAlignment.Center;
            this.lblSolution.UseMnemonic = false;
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // LoadingCircle1
            // 
            this.LoadingCircle1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LoadingCircle1.BackColor = System.Drawing.Color.Transparent;
            // 
            // 
            // 
            this.LoadingCircle1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.LoadingCircle1.Location = new System.Drawing.Point(3, 638);
            this.LoadingCircle1.Name = "LoadingCircle1";
            this.LoadingCircle1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.LoadingCircle1.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(58)))), ((int)(((byte)(86)))));
            this.LoadingCircle1.Size = new System.Drawing.Size(43, 33);
            this.LoadingCircle1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.LoadingCircle1.TabIndex = 68;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStatus.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.lblStatus.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStatus.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.lblStatus.ForeColor = System.Drawing.Color.Black;
            this.lblStatus.Location = new System.Drawing.Point(3, 639);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(240, 27);
            this.lblStatus.TabIndex = 67;
            this.lblStatus.Text = "lblStatus";
            this.lblStatus.Visible = false;
            this.lblStatus.WordWrap = true;
            // 
            // ImageList1
            // 
            this.ImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
            this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList1.Images.SetKeyName(0, "folder_closed_16.gif");
            this.ImageList1.Images.SetKeyName(1, "folder_open_16.gif");
            this.ImageList1.Images.SetKeyName(2, "FolderSecurity.png");
            this.ImageList1.Images.SetKeyName(3, "new_document_16.gif");
            this.ImageList1.Images.SetKeyName(4, "Notepage.png");
            this.ImageList1.Images.SetKeyName(5, "new_document_16_d.gif");
            this.ImageList1.Images.SetKeyName(6, "delete_x_16.gif");
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(842, 644);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 27);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 60;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.buttonX1_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(745, 644);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(92, 27);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 59;
            this.btnOK.Text = "Add";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.panel1.Controls.Add(this.warningBox1);
            this.panel1.Controls.Add(this.itPnlThumbnails);
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(250, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(682, 607);
            this.panel1.TabIndex = 57;
            // 
            // itPnlThumbnails
            // 
            this.itPnlThumbnails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.itPnlThumbnails.AutoScroll = true;
            this.itPnlThumbnails.BackColor = System.Drawing.Color.White;
            this.itPnlThumbnails.ContainerControlProcessDialogKey = true;
            // 
            // 
            // 
            this.itPnlThumbnails.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.itPnlThumbnails.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.itPnlThumbnails.BackgroundStyle.BorderBottomWidth = 1;
            this.itPnlThumbnails.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
            this.itPnlThumbnails.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.itPnlThumbnails.BackgroundStyle.BorderLeftWidth = 1;
            this.itPnlThumbnails.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.itPnlThumbnails.BackgroundStyle.BorderRightWidth = 1;
            this.itPnlThumbnails.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.itPnlThumbnails.BackgroundStyle.BorderTopWidth = 1;
            this.itPnlThumbnails.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itPnlThumbnails.BackgroundStyle.PaddingBottom = 1;
            this.itPnlThumbnails.BackgroundStyle.PaddingLeft = 1;
            this.itPnlThumbnails.BackgroundStyle.PaddingRight = 1;
            this.itPnlThumbnails.BackgroundStyle.PaddingTop = 1;
            this.itPnlThumbnails.DragDropSupport = true;
            this.itPnlThumbnails.ForeColor = System.Drawing.Color.Black;
            this.itPnlThumbnails.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itPnlThumbnails.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.itPnlThumbnails.Location = new System.Drawing.Point(221, 15);
            this.itPnlThumbnails.Margin = new System.Windows.Forms.Padding(2);
            this.itPnlThumbnails.Name = "itPnlThumbnails";
            this.itPnlThumbnails.ReserveLeftSpace = false;
            this.itPnlThumbnails.Size = new System.Drawing.Size(157, 212);
            this.itPnlThumbnails.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2005;
            this.itPnlThumbnails.TabIndex = 60;
            this.itPnlThumbnails.Text = "ItemPanel1";
            // 
            // fileList1
            // 
            this.fileList1.BackColor = System.Drawing.Color.White;
            this.fileList1.Border.Class = "ListViewBorder";
            this.fileList1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.fileList1.CheckBoxes = true;
            this.fileList1.DisabledBackColor = System.Drawing.Color.Empty;
            this.fileList1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.fileList1.ForeColor = System.Drawing.Color.Black;
            this.fileList1.FullRowSelect = true;
            this.fileList1.GridLines = true;
            this.fileList1.HideSelection = false;
            this.fileList1.Location = new System.Drawing.Point(0, 0);
            this.fileList1.Name = "fileList1";
            this.fileList1.Size = new System.Drawing.Size(185, 246);
            this.fileList1.TabIndex = 55;
            this.fileList1.UseCompatibleStateImageBehavior = false;
            this.fileList1.View = System.Windows.Forms.View.Details;
            this.fileList1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.fileList1_ColumnClick);
            this.fileList1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.fileList1_ItemChecked);
            this.fileList1.SelectedIndexChanged += new System.EventHandler(this.fileList1_SelectedIndexChanged);
            this.fileList1.VirtualItemsSelectionRangeChanged += new System.Windows.Forms.ListViewVirtualItemsSelectionRangeChangedEventHandler(this.fileList1_VirtualItemsSelectionRangeChanged);
            // 
            // seriesImageList
            // 
            this.seriesImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.seriesImageList.ImageSize = new System.Drawing.Size(72, 72);
            this.seriesImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // txtFiles
            // 
            this.txtFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFiles.BackColor = System.Drawing.Color.White;
            this.txtFiles.ForeColor = System.Drawing.Color.Black;
            this.txtFiles.Location = new System.Drawing.Point(398, 645);
            this.txtFiles.Name = "txtFiles";
            this.txtFiles.Size = new System.Drawing.Size(230, 23);
            this.txtFiles.TabIndex = 65;
            this.txtFiles.Visible = false;
            this.txtFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFiles_KeyDown);
            this.txtFiles.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFiles_KeyPress);
            this.txtFiles.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFiles_KeyUp);
            // 
            // lblFiles
            // 
            this.lblFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblFiles.AutoSize = true;
            this.lblFiles.BackColor = System.Drawing.Color.White;
            this.lblFiles.ForeColor = System.Drawing.Color.Black;
            this.lblFiles.Location = new System.Drawing.Point(303, 648);
            this.lblFiles.Name = "lblFiles";
            this.lblFiles.Size = new System.Drawing.Size(63, 15);
            this.lblFiles.TabIndex = 64;
            this.lblFiles.Text = "Selections:";
            this.lblFiles.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFiles.Visible = false;
            // 
            // ItemContainer1
            // 
            // 
            // 
            // 
            this.ItemContainer1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.ItemContainer1.Name = "ItemContainer1";
            this.ItemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.galleryItem});
            // 
            // 
            // 
            this.ItemContainer1.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.ItemContainer1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // galleryItem
            // 
            // 
            // 
            // 
            this.galleryItem.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.galleryItem.ForeColor = System.Drawing.Color.Blue;
            this.galleryItem.Name = "galleryItem";
            this.galleryItem.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(146)))), ((int)(((byte)(118)))));
            this.galleryItem.Text = "EVO SQLW TUWH 4 Downlight";
            this.galleryItem.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.galleryItem.Width = 160;
            this.galleryItem.WordWrap = true;
            // 
            // itemContainer2
            // 
            // 
            // 
            // 
            this.itemContainer2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer2.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer2.Name = "itemContainer2";
            this.itemContainer2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1});
            // 
            // 
            // 
            this.itemContainer2.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer2.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // labelItem1
            // 
            // 
            // 
            // 
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem1.ForeColor = System.Drawing.Color.Blue;
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(146)))), ((int)(((byte)(118)))));
            this.labelItem1.Text = "EVO SQLW TUWH 4 Downlight";
            this.labelItem1.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelItem1.Width = 160;
            this.labelItem1.WordWrap = true;
            // 
            // itemContainer3
            // 
            // 
            // 
            // 
            this.itemContainer3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer3.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem2});
            // 
            // 
            // 
            this.itemContainer3.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.itemContainer3.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // labelItem2
            // 
            // 
            // 
            // 
            this.labelItem2.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem2.ForeColor = System.Drawing.Color.Blue;
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(146)))), ((int)(((byte)(118)))));
            this.labelItem2.Text = "EVO SQLW TUWH 4 Downlight";
            this.labelItem2.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labelItem2.Width = 160;
            this.labelItem2.WordWrap = true;
            // 
            // mainContainer
            // 
            this.mainContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mainContainer.Controls.Add(this.productBrands1);
            this.mainContainer.Controls.Add(this.seriesOptionSelect1);
            this.mainContainer.Controls.Add(this.fileList1);
            this.mainContainer.Controls.Add(this.searchPanel);
            this.mainContainer.Controls.Add(this.panel1);
            this.mainContainer.Location = new System.Drawing.Point(0, 32);
            this.mainContainer.Margin = new System.Windows.Forms.Padding(0);
            this.mainContainer.Name = "mainContainer";
            this.mainContainer.Size = new System.Drawing.Size(934, 607);
            this.mainContainer.TabIndex = 73;
            // 
            // pnlTopBar
            // 
            this.pnlTopBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTopBar.Controls.Add(this.lblSolution);
            this.pnlTopBar.Controls.Add(this.btnHome);
            this.pnlTopBar.Location = new System.Drawing.Point(0, 0);
            this.pnlTopBar.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTopBar.Name = "pnlTopBar";
            this.pnlTopBar.Size = new System.Drawing.Size(934, 32);
            this.pnlTopBar.TabIndex = 69;
            // 
            // btnImportPathway
            // 
            this.btnImportPathway.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImportPathway.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImportPathway.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnImportPathway.Location = new System.Drawing.Point(647, 644);
            this.btnImportPathway.Name = "btnImportPathway";
            this.btnImportPathway.Size = new System.Drawing.Size(92, 27);
            this.btnImportPathway.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnImportPathway.TabIndex = 74;
            this.btnImportPathway.Text = "Import Pathway";
            this.btnImportPathway.Visible = false;
            this.btnImportPathway.Click += new System.EventHandler(this.btnImportPathway_Click);
            // 
            // warningBox1
            // 
            this.warningBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(230)))), ((int)(((byte)(159)))));
            this.warningBox1.ColorScheme = DevComponents.DotNetBar.Controls.eWarningBoxColorScheme.Terracotta;
            this.warningBox1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.warningBox1.ForeColor = System.Drawing.Color.Black;
            this.warningBox1.Image = ((System.Drawing.Image)(resources.GetObject("warningBox1.Image")));
            this.warningBox1.Location = new System.Drawing.Point(0, 0);
            this.warningBox1.Margin = new System.Windows.Forms.Padding(4);
            this.warningBox1.Name = "warningBox1";
            this.warningBox1.OptionsButtonVisible = false;
            this.warningBox1.Size = new System.Drawing.Size(628, 38);
            this.warningBox1.TabIndex = 68;
            this.warningBox1.Text = "<b>Warning Box</b> control with <i>text-markup</i> support.";
            // 
            // productBrands1
            // 
            this.productBrands1.Location = new System.Drawing.Point(412, 156);
            this.productBrands1.Name = "productBrands1";
            this.productBrands1.Size = new System.Drawing.Size(146, 69);
            this.productBrands1.TabIndex = 62;
            // 
            // seriesOptionSelect1
            // 
            this.seriesOptionSelect1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.seriesOptionSelect1.BackColor = System.Drawing.Color.White;
            this.seriesOptionSelect1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.seriesOptionSelect1.ForeColor = System.Drawing.Color.Black;
            this.seriesOptionSelect1.Location = new System.Drawing.Point(0, 0);
            this.seriesOptionSelect1.Name = "seriesOptionSelect1";
            this.seriesOptionSelect1.Size = new System.Drawing.Size(146, 132);
            this.seriesOptionSelect1.TabIndex = 61;
            // 
            // frmProdSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(934, 671);
            this.Controls.Add(this.btnImportPathway);
            this.Controls.Add(this.pnlTopBar);
            this.Controls.Add(this.mainContainer);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.txtFiles);
            this.Controls.Add(this.lblFiles);
            this.Controls.Add(this.LoadingCircle1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.ForeColor = System.Drawing.Color.Black;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "frmProdSelection";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Product Selection";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmProdSelection_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.frmProdSelection_Shown);
            this.ResizeEnd += new System.EventHandler(this.frmProdSelection_ResizeEnd);
            this.Resize += new System.EventHandler(this.FrmProdSelection_Resize);
            this.searchPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.mainContainer.ResumeLayout(false);
            this.pnlTopBar.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Panel searchPanel;
        internal System.Windows.Forms.LinkLabel lnkProdLinks;
        internal System.Windows.Forms.WebBrowser WebBrowser1;
        internal System.Windows.Forms.TextBox txtFiles;
        internal System.Windows.Forms.Label lblFiles;
        internal System.Windows.Forms.ImageList ImageList1;
        public System.Windows.Forms.ImageList seriesImageList;
        private DevComponents.DotNetBar.Controls.ListViewEx fileList1;
        internal DevComponents.DotNetBar.Controls.CircularProgress LoadingCircle1;
        private DevComponents.DotNetBar.LabelX lblStatus;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private AdvTree advTree1;
        private Node node1;
        private NodeConnector nodeConnector1;
        private ElementStyle elementStyle1;
        private StyleManagerAmbient styleManagerAmbient2;
        private WarningBox warningBox1;
        private ButtonX ButtonX8;
        private ButtonX ButtonX7;
        private ButtonX btnCancel;
        private ButtonX btnOK;
        private ItemContainer ItemContainer1;
        private LabelItem galleryItem;
        private ItemContainer itemContainer2;
        private LabelItem labelItem1;
        private ItemContainer itemContainer3;
        private LabelItem labelItem2;
        private ItemPanel itPnlThumbnails;
        private SeriesOptionSelect seriesOptionSelect1;
        private ProductBrands productBrands1;
        private LabelX lblSolution;
        private ButtonX btnHome;
        private Panel mainContainer;
        private Panel pnlTopBar;
        private ButtonX btnImportPathway;
    }
}
