/*
 * Builds and lays out the Start, Cloud Sync, Open and Settings tab panels.
 */
using DevComponents.DotNetBar;
using System;
using System.Windows.Forms;

namespace VisualControls
{
    public partial class frmMain
    {
        /// <summary>
        /// Button images are loaded from the form's resources.
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            tabSaveAs.Tag = "saveas";
            tabSaveAs.Text = "Save As";
            tabPnlStart.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.BottomRight;
            tabPnlStart.Controls.Add(lblStart);
            tabPnlStart.Controls.Add(tblLayoutStart);
            tabPnlStart.Controls.Add(contextMenuBar2);
            tabPnlStart.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPnlStart.Location = new System.Drawing.Point(151, 78);
            tabPnlStart.Margin = new System.Windows.Forms.Padding(4);
            tabPnlStart.Name = "tabPnlStart";
            tabPnlStart.Size = new System.Drawing.Size(1421, 765);
            tabPnlStart.TabIndex = 2;
            tabPnlStart.TabItem = tabStart;
            // 
            // lblStart
            // 
            lblStart.AutoSize = true;
            lblStart.BackColor = System.Drawing.Color.Transparent;
            lblStart.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            lblStart.BackgroundStyle.BorderBottomWidth = 1;
            lblStart.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblStart.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblStart.ForeColor = System.Drawing.Color.Black;
            lblStart.Location = new System.Drawing.Point(22, 9);
            lblStart.Margin = new System.Windows.Forms.Padding(4);
            lblStart.Name = "lblStart";
            lblStart.Size = new System.Drawing.Size(151, 100);
            lblStart.TabIndex = 223;
            lblStart.Text = "Start";
            // 
            // tblLayoutStart
            // 
            tblLayoutStart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tblLayoutStart.ColumnCount = 2;
            tblLayoutStart.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            tblLayoutStart.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            tblLayoutStart.Controls.Add(panel3, 0, 0);
            tblLayoutStart.Controls.Add(lblStartRecents, 0, 2);
            tblLayoutStart.Controls.Add(tableLayoutPanel3, 1, 0);
            tblLayoutStart.Controls.Add(listProjTemplates, 0, 1);
            tblLayoutStart.Controls.Add(itmPnlStartRecentPlaces, 0, 3);
            tblLayoutStart.Location = new System.Drawing.Point(22, 116);
            tblLayoutStart.Margin = new System.Windows.Forms.Padding(0);
            tblLayoutStart.Name = "tblLayoutStart";
            tblLayoutStart.Padding = new System.Windows.Forms.Padding(12);
            tblLayoutStart.RowCount = 4;
            tblLayoutStart.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tblLayoutStart.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            tblLayoutStart.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tblLayoutStart.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            tblLayoutStart.Size = new System.Drawing.Size(1401, 649);
            tblLayoutStart.TabIndex = 16;
            // 
            // panel3
            // 
            panel3.Controls.Add(ImperialTemplateToggle);
            panel3.Controls.Add(labelX3);
            panel3.Location = new System.Drawing.Point(16, 16);
            panel3.Margin = new System.Windows.Forms.Padding(4);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(460, 48);
            panel3.TabIndex = 0;
            // 
            // labelX3
            // 
            labelX3.BackColor = System.Drawing.Color.Transparent;
            labelX3.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            labelX3.BackgroundStyle.BorderBottomWidth = 1;
            labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX3.Dock = System.Windows.Forms.DockStyle.Left;
            labelX3.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelX3.ForeColor = System.Drawing.Color.Black;
            labelX3.Location = new System.Drawing.Point(0, 0);
            labelX3.Margin = new System.Windows.Forms.Padding(4);
            labelX3.Name = "labelX3";
            labelX3.Size = new System.Drawing.Size(393, 48);
            labelX3.TabIndex = 2;
            labelX3.Text = "Project Templates";
            // 
            // lblStartRecents
            // 
            lblStartRecents.BackColor = System.Drawing.Color.Transparent;
            lblStartRecents.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            lblStartRecents.BackgroundStyle.BorderBottomWidth = 1;
            lblStartRecents.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblStartRecents.Dock = System.Windows.Forms.DockStyle.Fill;
            lblStartRecents.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblStartRecents.ForeColor = System.Drawing.Color.Black;
            lblStartRecents.Location = new System.Drawing.Point(12, 227);
            lblStartRecents.Margin = new System.Windows.Forms.Padding(0);
            lblStartRecents.Name = "lblStartRecents";
            lblStartRecents.Size = new System.Drawing.Size(826, 36);
            lblStartRecents.TabIndex = 14;
            lblStartRecents.Text = "Recent Files";
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(itmPnlProductNews, 0, 3);
            tableLayoutPanel3.Controls.Add(lblRssNews, 0, 0);
            tableLayoutPanel3.Controls.Add(itemPanelRssNews, 0, 1);
            tableLayoutPanel3.Controls.Add(lblStartProductNews, 0, 2);
            tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel3.Location = new System.Drawing.Point(838, 12);
            tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 4;
            tblLayoutStart.SetRowSpan(tableLayoutPanel3, 4);
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 375F));
            tableLayoutPanel3.Size = new System.Drawing.Size(551, 625);
            tableLayoutPanel3.TabIndex = 17;
            // 
            // itmPnlProductNews
            // 
            itmPnlProductNews.BackColor = System.Drawing.Color.Transparent;
            itmPnlProductNews.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            itmPnlProductNews.ContainerControlProcessDialogKey = true;
            itmPnlProductNews.Dock = System.Windows.Forms.DockStyle.Fill;
            itmPnlProductNews.DragDropSupport = true;
            itmPnlProductNews.FitButtonsToContainerWidth = true;
            itmPnlProductNews.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            itmPnlProductNews.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            itmPnlProductNews.Location = new System.Drawing.Point(4, 268);
            itmPnlProductNews.Margin = new System.Windows.Forms.Padding(4, 18, 4, 4);
            itmPnlProductNews.MultiLine = true;
            itmPnlProductNews.Name = "itmPnlProductNews";
            itmPnlProductNews.ReserveLeftSpace = false;
            itmPnlProductNews.Size = new System.Drawing.Size(543, 353);
            itmPnlProductNews.TabIndex = 8;
            // 
            // lblRssNews
            // 
            lblRssNews.BackColor = System.Drawing.Color.Transparent;
            lblRssNews.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            lblRssNews.BackgroundStyle.BorderBottomWidth = 1;
            lblRssNews.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblRssNews.Dock = System.Windows.Forms.DockStyle.Fill;
            lblRssNews.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblRssNews.ForeColor = System.Drawing.Color.Black;
            lblRssNews.Location = new System.Drawing.Point(0, 0);
            lblRssNews.Margin = new System.Windows.Forms.Padding(0);
            lblRssNews.Name = "lblRssNews";
            lblRssNews.Size = new System.Drawing.Size(551, 51);
            lblRssNews.TabIndex = 6;
            lblRssNews.Text = "News";
            // 
            // itemPanelRssNews
            // 
            itemPanelRssNews.AutoScroll = true;
            itemPanelRssNews.BackColor = System.Drawing.Color.Transparent;
            itemPanelRssNews.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            itemPanelRssNews.ContainerControlProcessDialogKey = true;
            itemPanelRssNews.Dock = System.Windows.Forms.DockStyle.Fill;
            itemPanelRssNews.DragDropSupport = true;
            itemPanelRssNews.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            itemPanelRssNews.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            itemPanelRssNews.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            itemPanelRssNews.Location = new System.Drawing.Point(4, 69);
            itemPanelRssNews.Margin = new System.Windows.Forms.Padding(4, 18, 4, 4);
            itemPanelRssNews.MultiLine = true;
            itemPanelRssNews.Name = "itemPanelRssNews";
            itemPanelRssNews.ReserveLeftSpace = false;
            itemPanelRssNews.Size = new System.Drawing.Size(543, 133);
            itemPanelRssNews.TabIndex = 7;
            // 
            // lblStartProductNews
            // 
            lblStartProductNews.BackColor = System.Drawing.Color.Transparent;
            lblStartProductNews.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            lblStartProductNews.BackgroundStyle.BorderBottomWidth = 1;
            lblStartProductNews.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblStartProductNews.Dock = System.Windows.Forms.DockStyle.Fill;
            lblStartProductNews.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblStartProductNews.ForeColor = System.Drawing.Color.Black;
            lblStartProductNews.Location = new System.Drawing.Point(4, SCDropdownTreeMinWidth);
            lblStartProductNews.Margin = new System.Windows.Forms.Padding(4);
            lblStartProductNews.Name = "lblStartProductNews";
            lblStartProductNews.Size = new System.Drawing.Size(543, 36);
            lblStartProductNews.TabIndex = 9;
            lblStartProductNews.Text = "Product Announcements";
            // 
            // listProjTemplates
            // 
            listProjTemplates.AutoScroll = true;
            listProjTemplates.BackColor = System.Drawing.Color.Transparent;
            listProjTemplates.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            listProjTemplates.ContainerControlProcessDialogKey = true;
            listProjTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
            listProjTemplates.DragDropSupport = true;
            listProjTemplates.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            listProjTemplates.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            listProjTemplates.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            listProjTemplates.Location = new System.Drawing.Point(16, 86);
            listProjTemplates.Margin = new System.Windows.Forms.Padding(4, 18, 4, 4);
            listProjTemplates.Name = "listProjTemplates";
            listProjTemplates.ReserveLeftSpace = false;
            listProjTemplates.Size = new System.Drawing.Size(818, 137);
            listProjTemplates.TabIndex = 4;
            // 
            // itmPnlStartRecentPlaces
            // 
            itmPnlStartRecentPlaces.BackColor = System.Drawing.Color.Transparent;
            itmPnlStartRecentPlaces.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            itmPnlStartRecentPlaces.ContainerControlProcessDialogKey = true;
            itmPnlStartRecentPlaces.Dock = System.Windows.Forms.DockStyle.Fill;
            itmPnlStartRecentPlaces.DragDropSupport = true;
            itmPnlStartRecentPlaces.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            itmPnlStartRecentPlaces.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            itmPnlStartRecentPlaces.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            itmPnlStartRecentPlaces.Location = new System.Drawing.Point(16, 281);
            itmPnlStartRecentPlaces.Margin = new System.Windows.Forms.Padding(4, 18, 4, 4);
            itmPnlStartRecentPlaces.MultiLine = true;
            itmPnlStartRecentPlaces.Name = "itmPnlStartRecentPlaces";
            itmPnlStartRecentPlaces.ReserveLeftSpace = false;
            itmPnlStartRecentPlaces.Size = new System.Drawing.Size(818, 352);
            itmPnlStartRecentPlaces.TabIndex = 13;
            // 
            // contextMenuBar2
            // 
            contextMenuBar2.AntiAlias = true;
            contextMenuBar2.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            contextMenuBar2.Font = new System.Drawing.Font("Segoe UI", 9F);
            contextMenuBar2.IsMaximized = false;
            contextMenuBar2.Location = new System.Drawing.Point(1070, 339);
            contextMenuBar2.Name = "contextMenuBar2";
            contextMenuBar2.Size = new System.Drawing.Size(75, 2);
            contextMenuBar2.Stretch = true;
            contextMenuBar2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            contextMenuBar2.TabIndex = 5;
            contextMenuBar2.TabStop = false;
            contextMenuBar2.Text = "contextMenuBar2";
            // 
            // tabStart
            // 
            tabStart.AttachedControl = tabPnlStart;
            tabStart.GlobalItem = false;
            tabStart.KeyTips = "N";
            tabStart.Name = "tabStart";
            tabStart.Tag = "new";
            tabStart.Text = "Start";
            // 
            // tabPnlSync
            // 
            tabPnlSync.Controls.Add(panelEx5);
            tabPnlSync.Controls.Add(lblSyncTitle);
            tabPnlSync.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPnlSync.Location = new System.Drawing.Point(178, 39);
            tabPnlSync.Name = "tabPnlSync";
            tabPnlSync.Size = new System.Drawing.Size(1448, 831);
            tabPnlSync.TabIndex = 0;
            tabPnlSync.TabItem = tabSync;
            // 
            // panelEx5
            // 
            panelEx5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            panelEx5.CanvasColor = System.Drawing.SystemColors.Control;
            panelEx5.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            panelEx5.Controls.Add(cloudSync1);
            panelEx5.DisabledBackColor = System.Drawing.Color.Empty;
            panelEx5.Location = new System.Drawing.Point(22, 116);
            panelEx5.Name = "panelEx5";
            panelEx5.Size = new System.Drawing.Size(1416, 706);
            panelEx5.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx5.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            panelEx5.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx5.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx5.Style.GradientAngle = 90;
            panelEx5.TabIndex = 223;
            panelEx5.Text = "panelEx5";
            // 
            // lblSyncTitle
            // 
            lblSyncTitle.AutoSize = true;
            lblSyncTitle.BackColor = System.Drawing.Color.Transparent;
            lblSyncTitle.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            lblSyncTitle.BackgroundStyle.BorderBottomWidth = 1;
            lblSyncTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblSyncTitle.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblSyncTitle.ForeColor = System.Drawing.Color.Black;
            lblSyncTitle.Location = new System.Drawing.Point(22, 9);
            lblSyncTitle.Margin = new System.Windows.Forms.Padding(4);
            lblSyncTitle.Name = "lblSyncTitle";
            lblSyncTitle.Size = new System.Drawing.Size(357, 100);
            lblSyncTitle.TabIndex = 222;
            lblSyncTitle.Text = "Cloud Sync";
            // 
            // tabSync
            // 
            tabSync.AttachedControl = tabPnlSync;
            tabSync.GlobalItem = false;
            tabSync.KeyTips = "T";
            tabSync.Name = "tabSync";
            tabSync.Tag = "install";
            tabSync.Text = "Cloud Sync";
            tabSync.Visible = false;
            // 
            // tabPnlOpen
            //
            tabPnlOpen.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.BottomRight;
            tabPnlOpen.Controls.Add(btnOpenCloud);
            tabPnlOpen.Controls.Add(labelX6);
            tabPnlOpen.Controls.Add(tableLayoutPanel1);
            tabPnlOpen.Controls.Add(btnOpenBrowse);
            tabPnlOpen.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPnlOpen.Location = new System.Drawing.Point(177, 39);
            tabPnlOpen.Margin = new System.Windows.Forms.Padding(4);
            tabPnlOpen.Name = "tabPnlOpen";
            tabPnlOpen.Size = new System.Drawing.Size(1574, 981);
            tabPnlOpen.TabIndex = 1;
            tabPnlOpen.TabItem = tabOpen;
            // 
            // btnOpenCloud
            // 
            btnOpenCloud.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnOpenCloud.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnOpenCloud.CommandParameter = "";
            btnOpenCloud.Enabled = false;
            btnOpenCloud.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnOpenCloud.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenCloud.Image")));
            btnOpenCloud.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            btnOpenCloud.Location = new System.Drawing.Point(198, 138);
            btnOpenCloud.Margin = new System.Windows.Forms.Padding(4);
            btnOpenCloud.Name = "btnOpenCloud";
            btnOpenCloud.Size = new System.Drawing.Size(164, 152);
            btnOpenCloud.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnOpenCloud.TabIndex = 223;
            btnOpenCloud.Text = "Cloud";
            btnOpenCloud.Tooltip = "Search for projects you have access to in the Visual Cloud";
            btnOpenCloud.Visible = false;
            btnOpenCloud.Click += new System.EventHandler(btnOpenCloud_Click);
            // 
            // labelX6
            // 
            labelX6.AutoSize = true;
            labelX6.BackColor = System.Drawing.Color.Transparent;
            labelX6.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            labelX6.BackgroundStyle.BorderBottomWidth = 1;
            labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX6.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelX6.ForeColor = System.Drawing.Color.Black;
            labelX6.Location = new System.Drawing.Point(22, 9);
            labelX6.Margin = new System.Windows.Forms.Padding(4);
            labelX6.Name = "labelX6";
            labelX6.Size = new System.Drawing.Size(178, 100);
            labelX6.TabIndex = 222;
            labelX6.Text = "Open";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(labelX2, 0, 0);
            tableLayoutPanel1.Controls.Add(listOpenRecentProject, 1, 1);
            tableLayoutPanel1.Controls.Add(listOpenRecentPlace, 0, 1);
            tableLayoutPanel1.Controls.Add(labelX1, 1, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(22, 309);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 51F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(1538, 658);
            tableLayoutPanel1.TabIndex = 10;
            // 
            // labelX2
            // 
            labelX2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            labelX2.BackColor = System.Drawing.Color.Transparent;
            labelX2.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            labelX2.BackgroundStyle.BorderBottomWidth = 1;
            labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX2.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelX2.ForeColor = System.Drawing.Color.White;
            labelX2.Location = new System.Drawing.Point(0, 5);
            labelX2.Margin = new System.Windows.Forms.Padding(0, 4, 4, 4);
            labelX2.Name = "labelX2";
            labelX2.Size = new System.Drawing.Size(760, 42);
            labelX2.TabIndex = 4;
            labelX2.Text = "Recent Places";
            // 
            // listOpenRecentProject
            // 
            listOpenRecentProject.AutoScroll = true;
            listOpenRecentProject.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            listOpenRecentProject.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            listOpenRecentProject.ContainerControlProcessDialogKey = true;
            listOpenRecentProject.Dock = System.Windows.Forms.DockStyle.Fill;
            listOpenRecentProject.DragDropSupport = true;
            listOpenRecentProject.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            listOpenRecentProject.ForeColor = System.Drawing.Color.White;
            listOpenRecentProject.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            listOpenRecentProject.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            listOpenRecentProject.Location = new System.Drawing.Point(773, 55);
            listOpenRecentProject.Margin = new System.Windows.Forms.Padding(4);
            listOpenRecentProject.Name = "listOpenRecentProject";
            listOpenRecentProject.Padding = new System.Windows.Forms.Padding(0, 18, 0, 0);
            listOpenRecentProject.ReserveLeftSpace = false;
            listOpenRecentProject.Size = new System.Drawing.Size(761, 813);
            listOpenRecentProject.TabIndex = 5;
            // 
            // listOpenRecentPlace
            // 
            listOpenRecentPlace.AutoScroll = true;
            listOpenRecentPlace.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            listOpenRecentPlace.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            listOpenRecentPlace.ContainerControlProcessDialogKey = true;
            listOpenRecentPlace.Dock = System.Windows.Forms.DockStyle.Fill;
            listOpenRecentPlace.DragDropSupport = true;
            listOpenRecentPlace.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            listOpenRecentPlace.ForeColor = System.Drawing.Color.White;
            listOpenRecentPlace.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            listOpenRecentPlace.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            listOpenRecentPlace.Location = new System.Drawing.Point(0, 55);
            listOpenRecentPlace.Margin = new System.Windows.Forms.Padding(0, 4, 4, 4);
            listOpenRecentPlace.Name = "listOpenRecentPlace";
            listOpenRecentPlace.Padding = new System.Windows.Forms.Padding(0, 18, 0, 0);
            listOpenRecentPlace.ReserveLeftSpace = false;
            listOpenRecentPlace.Size = new System.Drawing.Size(765, 813);
            listOpenRecentPlace.TabIndex = 6;
            // 
            // labelX1
            // 
            labelX1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            labelX1.BackColor = System.Drawing.Color.Transparent;
            labelX1.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            labelX1.BackgroundStyle.BorderBottomWidth = 1;
            labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX1.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelX1.ForeColor = System.Drawing.Color.White;
            labelX1.Location = new System.Drawing.Point(773, 5);
            labelX1.Margin = new System.Windows.Forms.Padding(4);
            labelX1.Name = "labelX1";
            labelX1.Size = new System.Drawing.Size(758, 42);
            labelX1.TabIndex = 3;
            labelX1.Text = "Recent Projects";
            // 
            // btnOpenBrowse
            // 
            btnOpenBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnOpenBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnOpenBrowse.Command = AppCommand;
            btnOpenBrowse.CommandParameter = "openfile";
            btnOpenBrowse.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnOpenBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenBrowse.Image")));
            btnOpenBrowse.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            btnOpenBrowse.Location = new System.Drawing.Point(22, 138);
            btnOpenBrowse.Margin = new System.Windows.Forms.Padding(4);
            btnOpenBrowse.Name = "btnOpenBrowse";
            btnOpenBrowse.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlO);
            btnOpenBrowse.Size = new System.Drawing.Size(164, 152);
            btnOpenBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnOpenBrowse.TabIndex = 9;
            btnOpenBrowse.Text = "Browse";
            btnOpenBrowse.Tooltip = "Browse your computers file system";
            // 
            // tabOpen
            // 
            tabOpen.AttachedControl = tabPnlOpen;
            tabOpen.GlobalItem = false;
            tabOpen.KeyTips = "O";
            tabOpen.Name = "tabOpen";
            tabOpen.Tag = "open";
            tabOpen.Text = "Open";
            // 
            // tabPnlSettings
            // 
            tabPnlSettings.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.BottomRight;
            tabPnlSettings.Controls.Add(btnSettingsRestoreDefaults);
            tabPnlSettings.Controls.Add(tabCtrlSettings);
            tabPnlSettings.Controls.Add(lblSettings);
            tabPnlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPnlSettings.Location = new System.Drawing.Point(177, 39);
            tabPnlSettings.Margin = new System.Windows.Forms.Padding(4);
            tabPnlSettings.Name = "tabPnlSettings";
            tabPnlSettings.Size = new System.Drawing.Size(1574, 981);
            tabPnlSettings.TabIndex = 14;
            tabPnlSettings.TabItem = tabSettings;
            // 
            // btnSettingsRestoreDefaults
            // 
            btnSettingsRestoreDefaults.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnSettingsRestoreDefaults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSettingsRestoreDefaults.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnSettingsRestoreDefaults.Location = new System.Drawing.Point(1396, 117);
            btnSettingsRestoreDefaults.Margin = new System.Windows.Forms.Padding(4);
            btnSettingsRestoreDefaults.Name = "btnSettingsRestoreDefaults";
            btnSettingsRestoreDefaults.Size = new System.Drawing.Size(153, 34);
            btnSettingsRestoreDefaults.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnSettingsRestoreDefaults.TabIndex = 3;
            btnSettingsRestoreDefaults.Text = "Restore Defaults";
            btnSettingsRestoreDefaults.Tooltip = "Restore settings to default values.";
            // 
            // tabCtrlSettings
            // 
            tabCtrlSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tabCtrlSettings.BackColor = System.Drawing.Color.White;
            tabCtrlSettings.ControlBox.CloseBox.Name = "";
            tabCtrlSettings.ControlBox.MenuBox.Name = "";
            tabCtrlSettings.ControlBox.MenuBox.Visible = false;
            tabCtrlSettings.ControlBox.Name = "";
            tabCtrlSettings.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabCtrlSettings.ControlBox.MenuBox,
            this.tabCtrlSettings.ControlBox.CloseBox});
            tabCtrlSettings.Controls.Add(tabPnlSettingsApplication);
            tabCtrlSettings.Controls.Add(tabSmartConnectPnl);
            tabCtrlSettings.Controls.Add(superTabControlPanel2);
            tabCtrlSettings.Controls.Add(tabSmartRoomPnl);
            tabCtrlSettings.Controls.Add(tabHotKeyPnl);
            tabCtrlSettings.ForeColor = System.Drawing.Color.Black;
            tabCtrlSettings.Location = new System.Drawing.Point(22, 120);
            tabCtrlSettings.Margin = new System.Windows.Forms.Padding(4);
            tabCtrlSettings.Name = "tabCtrlSettings";
            tabCtrlSettings.ReorderTabsEnabled = false;
            tabCtrlSettings.SelectedTabFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            tabCtrlSettings.SelectedTabIndex = 0;
            tabCtrlSettings.Size = new System.Drawing.Size(1527, 842);
            tabCtrlSettings.TabFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            tabCtrlSettings.TabIndex = 223;
            tabCtrlSettings.Tabs.Add(tabSettingsApplication);
            tabCtrlSettings.Tabs.Add(tabSettingsKeyboard);
            tabCtrlSettings.Tabs.Add(tabSettingsSmartConnect);
            tabCtrlSettings.Tabs.Add(tabSettingsSmartRooms);
            tabCtrlSettings.Tabs.Add(tabSettingsAudits);
            tabCtrlSettings.TabStyle = DevComponents.DotNetBar.eSuperTabStyle.Office2010BackstageBlue;

            // Application
            tabPnlSettingsApplication.Controls.Add(pnlApplication);
            tabPnlSettingsApplication.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPnlSettingsApplication.Location = new System.Drawing.Point(0, 25);
            tabPnlSettingsApplication.Margin = new System.Windows.Forms.Padding(4);
            tabPnlSettingsApplication.Name = "tabPnlSettingsApplication";
            tabPnlSettingsApplication.Size = new System.Drawing.Size(1527, 817);
            tabPnlSettingsApplication.TabIndex = 1;
            tabPnlSettingsApplication.TabItem = tabSettingsApplication;

            pnlApplication.Controls.Add(lblSelectedSettingDesc);
            pnlApplication.Controls.Add(lblSelectedSettingTitle);
            pnlApplication.Controls.Add(flowSettingsApplication);
            pnlApplication.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlApplication.Location = new System.Drawing.Point(0, 0);
            pnlApplication.Margin = new System.Windows.Forms.Padding(4);
            pnlApplication.Name = "pnlApplication";
            pnlApplication.Size = new System.Drawing.Size(1527, 817);
            pnlApplication.TabIndex = 3;
            // 
            // lblSelectedSettingDesc
            // 
            lblSelectedSettingDesc.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblSelectedSettingDesc.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblSelectedSettingDesc.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblSelectedSettingDesc.Location = new System.Drawing.Point(312, 615);
            lblSelectedSettingDesc.Margin = new System.Windows.Forms.Padding(4);
            lblSelectedSettingDesc.Name = "lblSelectedSettingDesc";
            lblSelectedSettingDesc.Size = new System.Drawing.Size(896, 177);
            lblSelectedSettingDesc.TabIndex = 2;
            lblSelectedSettingDesc.Text = "Click on a setting to view its description.";
            lblSelectedSettingDesc.TextAlignment = System.Drawing.StringAlignment.Center;
            lblSelectedSettingDesc.TextLineAlignment = System.Drawing.StringAlignment.Near;
            lblSelectedSettingDesc.UseMnemonic = false;
            lblSelectedSettingDesc.WordWrap = true;
            // 
            // lblSelectedSettingTitle
            // 
            lblSelectedSettingTitle.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblSelectedSettingTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            lblSelectedSettingTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblSelectedSettingTitle.Location = new System.Drawing.Point(312, 571);
            lblSelectedSettingTitle.Margin = new System.Windows.Forms.Padding(4);
            lblSelectedSettingTitle.Name = "lblSelectedSettingTitle";
            lblSelectedSettingTitle.Size = new System.Drawing.Size(896, 34);
            lblSelectedSettingTitle.TabIndex = 1;
            lblSelectedSettingTitle.Text = "Nothing Selected";
            lblSelectedSettingTitle.TextAlignment = System.Drawing.StringAlignment.Center;
            lblSelectedSettingTitle.UseMnemonic = false;

            flowSettingsApplication.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            flowSettingsApplication.AutoScroll = true;
            flowSettingsApplication.Location = new System.Drawing.Point(12, 16);
            flowSettingsApplication.Margin = new System.Windows.Forms.Padding(4);
            flowSettingsApplication.Name = "flowSettingsApplication";
            flowSettingsApplication.Size = new System.Drawing.Size(1496, 544);
            flowSettingsApplication.TabIndex = 0;

            tabSettingsApplication.AttachedControl = tabPnlSettingsApplication;
            tabSettingsApplication.AutoCollapseOnClick = false;
            tabSettingsApplication.CanCustomize = false;
            tabSettingsApplication.CloseButtonVisible = false;
            tabSettingsApplication.GlobalItem = false;
            tabSettingsApplication.Name = "tabSettingsApplication";
            tabSettingsApplication.Text = "Application";

            // Smart Connect
            tabSmartConnectPnl.Controls.Add(pnlSmartConnect);
            tabSmartConnectPnl.Controls.Add(labelX17);
            tabSmartConnectPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            tabSmartConnectPnl.Location = new System.Drawing.Point(0, 38);
            tabSmartConnectPnl.Margin = new System.Windows.Forms.Padding(4);
            tabSmartConnectPnl.Name = "tabSmartConnectPnl";
            tabSmartConnectPnl.Size = new System.Drawing.Size(1557, 1017);
            tabSmartConnectPnl.TabIndex = 2;
            tabSmartConnectPnl.TabItem = tabSettingsSmartConnect;

            pnlSmartConnect.Controls.Add(btnSCClear);
            pnlSmartConnect.Controls.Add(btnSCExport);
            pnlSmartConnect.Controls.Add(btnSCImport);
            pnlSmartConnect.Controls.Add(gridSmartConnect);
            pnlSmartConnect.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlSmartConnect.Location = new System.Drawing.Point(0, 0);
            pnlSmartConnect.Margin = new System.Windows.Forms.Padding(4);
            pnlSmartConnect.Name = "pnlSmartConnect";
            pnlSmartConnect.Size = new System.Drawing.Size(1557, 1017);
            pnlSmartConnect.TabIndex = 2;
            // 
            // btnSCClear
            // 
            btnSCClear.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnSCClear.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnSCClear.Location = new System.Drawing.Point(270, 24);
            btnSCClear.Margin = new System.Windows.Forms.Padding(4);
            btnSCClear.Name = "btnSCClear";
            btnSCClear.Size = new System.Drawing.Size(112, 34);
            btnSCClear.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnSCClear.TabIndex = 6;
            btnSCClear.Text = "Clear";
            // 
            // btnSCExport
            // 
            btnSCExport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnSCExport.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnSCExport.Location = new System.Drawing.Point(148, 24);
            btnSCExport.Margin = new System.Windows.Forms.Padding(4);
            btnSCExport.Name = "btnSCExport";
            btnSCExport.Size = new System.Drawing.Size(112, 34);
            btnSCExport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnSCExport.TabIndex = 5;
            btnSCExport.Text = "Export";
            // 
            // btnSCImport
            // 
            btnSCImport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            btnSCImport.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnSCImport.Location = new System.Drawing.Point(27, 24);
            btnSCImport.Margin = new System.Windows.Forms.Padding(4);
            btnSCImport.Name = "btnSCImport";
            btnSCImport.Size = new System.Drawing.Size(112, 34);
            btnSCImport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnSCImport.TabIndex = 4;
            btnSCImport.Text = "Import";
            // 
            // gridSmartConnect
            // 
            gridSmartConnect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gridSmartConnect.BackColor = System.Drawing.Color.White;
            gridSmartConnect.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            gridSmartConnect.ForeColor = System.Drawing.Color.Black;
            gridSmartConnect.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            gridSmartConnect.Location = new System.Drawing.Point(27, 82);
            gridSmartConnect.Margin = new System.Windows.Forms.Padding(4);
            gridSmartConnect.Name = "gridSmartConnect";
            gridSmartConnect.PrimaryGrid.ColumnDragBehavior = DevComponents.DotNetBar.SuperGrid.ColumnDragBehavior.None;
            gridSmartConnect.PrimaryGrid.ColumnGroupHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            gridSmartConnect.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            gridSmartConnect.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.None;
            gridSmartConnect.PrimaryGrid.ShowRowDirtyMarker = false;
            gridSmartConnect.PrimaryGrid.ShowRowHeaders = false;
            gridSmartConnect.Size = new System.Drawing.Size(1503, 912);
            gridSmartConnect.TabIndex = 0;
            gridSmartConnect.Text = "superGridControl1";
            // 
            // labelX17
            // 
            labelX17.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            labelX17.AutoSize = true;
            labelX17.BackColor = System.Drawing.Color.Transparent;
            labelX17.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX17.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelX17.ForeColor = System.Drawing.Color.Black;
            labelX17.Location = new System.Drawing.Point(27, 922);
            labelX17.Margin = new System.Windows.Forms.Padding(4);
            labelX17.Name = "labelX17";
            labelX17.Size = new System.Drawing.Size(0, 0);
            labelX17.TabIndex = 0;
            // 
            // tabSettingsSmartConnect
            // 
            tabSettingsSmartConnect.AttachedControl = tabSmartConnectPnl;
            tabSettingsSmartConnect.AutoCollapseOnClick = false;
            tabSettingsSmartConnect.CanCustomize = false;
            tabSettingsSmartConnect.CloseButtonVisible = false;
            tabSettingsSmartConnect.GlobalItem = false;
            tabSettingsSmartConnect.Name = "tabSettingsSmartConnect";
            tabSettingsSmartConnect.Text = "Smart Connect Rules";

            // Audits
            superTabControlPanel2.Controls.Add(panel2);
            superTabControlPanel2.Controls.Add(labelX18);
            superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            superTabControlPanel2.Location = new System.Drawing.Point(0, 38);
            superTabControlPanel2.Margin = new System.Windows.Forms.Padding(4);
            superTabControlPanel2.Name = "superTabControlPanel2";
            superTabControlPanel2.Size = new System.Drawing.Size(1557, 1017);
            superTabControlPanel2.TabIndex = 4;
            superTabControlPanel2.TabItem = tabSettingsAudits;

            panel2.Controls.Add(gridAudits);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Margin = new System.Windows.Forms.Padding(4);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(1557, 1017);
            panel2.TabIndex = 2;
            // 
            // gridAudits
            // 
            gridAudits.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gridAudits.BackColor = System.Drawing.Color.White;
            gridAudits.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            gridAudits.ForeColor = System.Drawing.Color.Black;
            gridAudits.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            gridAudits.Location = new System.Drawing.Point(27, 24);
            gridAudits.Margin = new System.Windows.Forms.Padding(4);
            gridAudits.Name = "gridAudits";
            gridAudits.PrimaryGrid.CellDragBehavior = DevComponents.DotNetBar.SuperGrid.CellDragBehavior.None;
            gridAudits.PrimaryGrid.ColumnDragBehavior = DevComponents.DotNetBar.SuperGrid.ColumnDragBehavior.None;
            gridAudits.PrimaryGrid.ColumnGroupHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            gridAudits.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            gridAudits.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.None;
            gridAudits.PrimaryGrid.MultiSelect = false;
            gridAudits.PrimaryGrid.SelectionGranularity = DevComponents.DotNetBar.SuperGrid.SelectionGranularity.Row;
            gridAudits.PrimaryGrid.ShowRowDirtyMarker = false;
            gridAudits.PrimaryGrid.ShowRowHeaders = false;
            gridAudits.Size = new System.Drawing.Size(1503, 974);
            gridAudits.TabIndex = 0;
            gridAudits.Text = "superGridControl1";
            // 
            // labelX18
            // 
            labelX18.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            labelX18.AutoSize = true;
        }
    }
}
