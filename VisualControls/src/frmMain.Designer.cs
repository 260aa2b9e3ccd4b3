using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.Editors;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
namespace VisualControls
{
    partial class frmMain : RibbonForm
    {

        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            // 
            // labelX18
            // 
            this.labelX18.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.labelX18.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.labelX18.BackgroundStyle.BorderBottomWidth = 1;
            this.labelX18.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX18.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelX18.ForeColor = Color.Black;
            this.labelX18.Location = new Point(27, 922);
            this.labelX18.Margin = new Padding(4, 4, 4, 4);
            this.labelX18.Name = "labelX18";
            this.labelX18.Size = new Size(0, 0);
            this.labelX18.TabIndex = 0;
            // 
            // tabSettingsAudits
            // 
            this.tabSettingsAudits.AttachedControl = this.superTabControlPanel2;
            this.tabSettingsAudits.AutoCollapseOnClick = false;
            this.tabSettingsAudits.CanCustomize = false;
            this.tabSettingsAudits.CloseButtonVisible = false;
            this.tabSettingsAudits.GlobalItem = false;
            this.tabSettingsAudits.Name = "tabSettingsAudits";
            this.tabSettingsAudits.Text = "Audits";
            // 
            // tabSmartRoomPnl
            // 
            this.tabSmartRoomPnl.Controls.Add(this.pnlSmartRooms);
            this.tabSmartRoomPnl.Controls.Add(this.labelX16);
            this.tabSmartRoomPnl.Dock = DockStyle.Fill;
            this.tabSmartRoomPnl.Location = new Point(0, 38);
            this.tabSmartRoomPnl.Margin = new Padding(4, 4, 4, 4);
            this.tabSmartRoomPnl.Name = "tabSmartRoomPnl";
            this.tabSmartRoomPnl.Size = new Size(1557, 1017);
            this.tabSmartRoomPnl.TabIndex = 3;
            this.tabSmartRoomPnl.TabItem = this.tabSettingsSmartRooms;
            // 
            // pnlSmartRooms
            // 
            this.pnlSmartRooms.Controls.Add(this.btnSRClear);
            this.pnlSmartRooms.Controls.Add(this.btnSRExport);
            this.pnlSmartRooms.Controls.Add(this.btnSRImport);
            this.pnlSmartRooms.Controls.Add(this.gridSmartRoom);
            this.pnlSmartRooms.Dock = DockStyle.Fill;
            this.pnlSmartRooms.Location = new Point(0, 0);
            this.pnlSmartRooms.Margin = new Padding(4, 4, 4, 4);
            this.pnlSmartRooms.Name = "pnlSmartRooms";
            this.pnlSmartRooms.Size = new Size(1557, 1017);
            this.pnlSmartRooms.TabIndex = 2;
            // 
            // btnSRClear
            // 
            this.btnSRClear.AccessibleRole = AccessibleRole.PushButton;
            this.btnSRClear.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnSRClear.Location = new Point(270, 24);
            this.btnSRClear.Margin = new Padding(4, 4, 4, 4);
            this.btnSRClear.Name = "btnSRClear";
            this.btnSRClear.Size = new Size(112, 34);
            this.btnSRClear.Style = eDotNetBarStyle.Metro;
            this.btnSRClear.TabIndex = 3;
            this.btnSRClear.Text = "Clear";
            // 
            // btnSRExport
            // 
            this.btnSRExport.AccessibleRole = AccessibleRole.PushButton;
            this.btnSRExport.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnSRExport.Location = new Point(148, 24);
            this.btnSRExport.Margin = new Padding(4, 4, 4, 4);
            this.btnSRExport.Name = "btnSRExport";
            this.btnSRExport.Size = new Size(112, 34);
            this.btnSRExport.Style = eDotNetBarStyle.Metro;
            this.btnSRExport.TabIndex = 2;
            this.btnSRExport.Text = "Export";
            // 
            // btnSRImport
            // 
            this.btnSRImport.AccessibleRole = AccessibleRole.PushButton;
            this.btnSRImport.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnSRImport.Location = new Point(27, 24);
            this.btnSRImport.Margin = new Padding(4, 4, 4, 4);
            this.btnSRImport.Name = "btnSRImport";
            this.btnSRImport.Size = new Size(112, 34);
            this.btnSRImport.Style = eDotNetBarStyle.Metro;
            this.btnSRImport.TabIndex = 1;
            this.btnSRImport.Text = "Import";
            // 
            // gridSmartRoom
            // 
            this.gridSmartRoom.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.gridSmartRoom.BackColor = Color.White;
            // 
            // 
            // 
            this.gridSmartRoom.FilterExprColors.SysFunction = Color.DarkRed;
            this.gridSmartRoom.ForeColor = Color.Black;
            this.gridSmartRoom.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.gridSmartRoom.Location = new Point(27, 82);
            this.gridSmartRoom.Margin = new Padding(4, 4, 4, 4);
            this.gridSmartRoom.Name = "gridSmartRoom";
            // 
            // 
            // 
            this.gridSmartRoom.PrimaryGrid.ColumnDragBehavior = DevComponents.DotNetBar.SuperGrid.ColumnDragBehavior.None;
            this.gridSmartRoom.PrimaryGrid.ColumnGroupHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            this.gridSmartRoom.PrimaryGrid.ColumnHeaderClickBehavior = DevComponents.DotNetBar.SuperGrid.ColumnHeaderClickBehavior.None;
            this.gridSmartRoom.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.None;
            this.gridSmartRoom.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridSmartRoom.PrimaryGrid.ShowRowHeaders = false;
            this.gridSmartRoom.Size = new Size(1503, 912);
            this.gridSmartRoom.TabIndex = 0;
            this.gridSmartRoom.Text = "superGridControl1";
            // 
            // labelX16
            // 
            this.labelX16.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelX16.AutoSize = true;
            this.labelX16.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.labelX16.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.labelX16.BackgroundStyle.BorderBottomWidth = 1;
            this.labelX16.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX16.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelX16.ForeColor = Color.Black;
            this.labelX16.Location = new Point(27, 922);
            this.labelX16.Margin = new Padding(4, 4, 4, 4);
            this.labelX16.Name = "labelX16";
            this.labelX16.Size = new Size(0, 0);
            this.labelX16.TabIndex = 0;
            // 
            // tabSettingsSmartRooms
            // 
            this.tabSettingsSmartRooms.AttachedControl = this.tabSmartRoomPnl;
            this.tabSettingsSmartRooms.AutoCollapseOnClick = false;
            this.tabSettingsSmartRooms.CanCustomize = false;
            this.tabSettingsSmartRooms.CloseButtonVisible = false;
            this.tabSettingsSmartRooms.GlobalItem = false;
            this.tabSettingsSmartRooms.Name = "tabSettingsSmartRooms";
            this.tabSettingsSmartRooms.Text = "Custom Smart Rooms";
            // 
            // tabHotKeyPnl
            // 
            this.tabHotKeyPnl.Controls.Add(this.pnlKeyboard);
            this.tabHotKeyPnl.Controls.Add(this.labelX21);
            this.tabHotKeyPnl.Dock = DockStyle.Fill;
            this.tabHotKeyPnl.Location = new Point(0, 38);
            this.tabHotKeyPnl.Margin = new Padding(4, 4, 4, 4);
            this.tabHotKeyPnl.Name = "tabHotKeyPnl";
            this.tabHotKeyPnl.Size = new Size(1557, 1017);
            this.tabHotKeyPnl.TabIndex = 0;
            this.tabHotKeyPnl.TabItem = this.tabSettingsKeyboard;
            // 
            // pnlKeyboard
            // 
            this.pnlKeyboard.Controls.Add(this.lblSelectKey);
            this.pnlKeyboard.Controls.Add(this.cmbShortcutModifier);
            this.pnlKeyboard.Controls.Add(this.lblModifier);
            this.pnlKeyboard.Controls.Add(this.cmbShortcutKey);
            this.pnlKeyboard.Controls.Add(this.listShortcuts);
            this.pnlKeyboard.Controls.Add(this.lblKey);
            this.pnlKeyboard.Dock = DockStyle.Fill;
            this.pnlKeyboard.Location = new Point(0, 0);
            this.pnlKeyboard.Margin = new Padding(4, 4, 4, 4);
            this.pnlKeyboard.Name = "pnlKeyboard";
            this.pnlKeyboard.Size = new Size(1557, 1017);
            this.pnlKeyboard.TabIndex = 1;
            // 
            // lblSelectKey
            // 
            this.lblSelectKey.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblSelectKey.AutoSize = true;
            this.lblSelectKey.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblSelectKey.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSelectKey.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblSelectKey.ForeColor = Color.Black;
            this.lblSelectKey.Location = new Point(27, 886);
            this.lblSelectKey.Margin = new Padding(4, 4, 4, 4);
            this.lblSelectKey.Name = "lblSelectKey";
            this.lblSelectKey.Size = new Size(172, 24);
            this.lblSelectKey.TabIndex = 7;
            this.lblSelectKey.Text = "Select a key binding...";
            // 
            // cmbShortcutModifier
            // 
            this.cmbShortcutModifier.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cmbShortcutModifier.DisplayMember = "Text";
            this.cmbShortcutModifier.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbShortcutModifier.Enabled = false;
            this.cmbShortcutModifier.ForeColor = Color.Black;
            this.cmbShortcutModifier.FormattingEnabled = true;
            this.cmbShortcutModifier.ItemHeight = 24;
            this.cmbShortcutModifier.Location = new Point(440, 951);
            this.cmbShortcutModifier.Margin = new Padding(4, 4, 4, 4);
            this.cmbShortcutModifier.Name = "cmbShortcutModifier";
            this.cmbShortcutModifier.Size = new Size(142, 30);
            this.cmbShortcutModifier.Style = eDotNetBarStyle.Metro;
            this.cmbShortcutModifier.TabIndex = 12;
            // 
            // lblModifier
            // 
            this.lblModifier.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblModifier.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblModifier.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblModifier.Enabled = false;
            this.lblModifier.ForeColor = Color.Black;
            this.lblModifier.Location = new Point(342, 948);
            this.lblModifier.Margin = new Padding(4, 4, 4, 4);
            this.lblModifier.Name = "lblModifier";
            this.lblModifier.Size = new Size(124, 38);
            this.lblModifier.TabIndex = 11;
            this.lblModifier.Text = "Modifier:";
            // 
            // cmbShortcutKey
            // 
            this.cmbShortcutKey.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cmbShortcutKey.DisplayMember = "Text";
            this.cmbShortcutKey.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbShortcutKey.Enabled = false;
            this.cmbShortcutKey.ForeColor = Color.Black;
            this.cmbShortcutKey.FormattingEnabled = true;
            this.cmbShortcutKey.ItemHeight = 24;
            this.cmbShortcutKey.Location = new Point(90, 951);
            this.cmbShortcutKey.Margin = new Padding(4, 4, 4, 4);
            this.cmbShortcutKey.Name = "cmbShortcutKey";
            this.cmbShortcutKey.Size = new Size(205, 30);
            this.cmbShortcutKey.Style = eDotNetBarStyle.Metro;
            this.cmbShortcutKey.TabIndex = 8;
            // 
            // listShortcuts
            // 
            this.listShortcuts.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.listShortcuts.BackColor = Color.White;
            // 
            // 
            // 
            this.listShortcuts.Border.Class = "ListViewBorder";
            this.listShortcuts.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.listShortcuts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.listShortcuts.DisabledBackColor = Color.Empty;
            this.listShortcuts.ForeColor = Color.Black;
            this.listShortcuts.FullRowSelect = true;
            this.listShortcuts.HideSelection = false;
            this.listShortcuts.Location = new Point(27, 18);
            this.listShortcuts.Margin = new Padding(4, 4, 4, 4);
            this.listShortcuts.Name = "listShortcuts";
            this.listShortcuts.Size = new Size(1503, 860);
            this.listShortcuts.TabIndex = 9;
            this.listShortcuts.UseCompatibleStateImageBehavior = false;
            this.listShortcuts.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Command";
            this.columnHeader3.Width = 160;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Key Assignment";
            this.columnHeader4.Width = 160;
            // 
            // lblKey
            // 
            this.lblKey.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblKey.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblKey.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblKey.Enabled = false;
            this.lblKey.ForeColor = Color.Black;
            this.lblKey.Location = new Point(27, 948);
            this.lblKey.Margin = new Padding(4, 4, 4, 4);
            this.lblKey.Name = "lblKey";
            this.lblKey.Size = new Size(124, 38);
            this.lblKey.TabIndex = 10;
            this.lblKey.Text = "Key:";
            // 
            // labelX21
            // 
            this.labelX21.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.labelX21.AutoSize = true;
            this.labelX21.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.labelX21.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX21.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelX21.ForeColor = Color.Black;
            this.labelX21.Location = new Point(27, 922);
            this.labelX21.Margin = new Padding(4, 4, 4, 4);
            this.labelX21.Name = "labelX21";
            this.labelX21.Size = new Size(0, 0);
            this.labelX21.TabIndex = 0;
            // 
            // tabSettingsKeyboard
            // 
            this.tabSettingsKeyboard.AttachedControl = this.tabHotKeyPnl;
            this.tabSettingsKeyboard.AutoCollapseOnClick = false;
            this.tabSettingsKeyboard.CanCustomize = false;
            this.tabSettingsKeyboard.CloseButtonVisible = false;
            this.tabSettingsKeyboard.GlobalItem = false;
            this.tabSettingsKeyboard.Name = "tabSettingsKeyboard";
            this.tabSettingsKeyboard.Text = "Keyboard";
            // 
            // lblSettings
            // 
            this.lblSettings.AutoSize = true;
            this.lblSettings.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblSettings.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSettings.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblSettings.ForeColor = Color.Black;
            this.lblSettings.Location = new Point(22, 9);
            this.lblSettings.Margin = new Padding(4, 4, 4, 4);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Size = new Size(258, 100);
            this.lblSettings.TabIndex = 222;
            this.lblSettings.Text = "Settings";
            // 
            // tabSettings
            // 
            this.tabSettings.AttachedControl = this.tabPnlSettings;
            this.tabSettings.GlobalItem = false;
            this.tabSettings.KeyTips = "E";
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.Tag = "settings";
            this.tabSettings.Text = "Settings";
            // 
            // tabPnlHelp
            // 
            this.tabPnlHelp.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.StretchX;
            this.tabPnlHelp.Controls.Add(this.lblHelp);
            this.tabPnlHelp.Controls.Add(this.pictureBox1);
            this.tabPnlHelp.Controls.Add(this.helpItemPanel);
            this.tabPnlHelp.Dock = DockStyle.Fill;
            this.tabPnlHelp.Location = new Point(177, 39);
            this.tabPnlHelp.Margin = new Padding(4, 4, 4, 4);
            this.tabPnlHelp.Name = "tabPnlHelp";
            this.tabPnlHelp.Size = new Size(1574, 981);
            this.tabPnlHelp.TabIndex = 4;
            this.tabPnlHelp.TabItem = this.tabHelp;
            // 
            // lblHelp
            // 
            this.lblHelp.AutoSize = true;
            this.lblHelp.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblHelp.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.lblHelp.BackgroundStyle.BorderBottomWidth = 1;
            this.lblHelp.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHelp.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblHelp.ForeColor = Color.Black;
            this.lblHelp.Location = new Point(22, 9);
            this.lblHelp.Margin = new Padding(4, 4, 4, 4);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new Size(151, 100);
            this.lblHelp.TabIndex = 222;
            this.lblHelp.Text = "Help";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(22, 920);
            this.pictureBox1.Margin = new Padding(0, 0, 0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(SCDropdownTreeMinHeight, 33);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // helpItemPanel
            // 
            this.helpItemPanel.AutoScroll = true;
            this.helpItemPanel.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.helpItemPanel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.helpItemPanel.ContainerControlProcessDialogKey = true;
            this.helpItemPanel.DragDropSupport = true;
            this.helpItemPanel.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnHelpDocumentation,
            this.btnHelpEmail,
            this.btnNlightResources,
            this.btnNewsletter,
            this.btnTrainingVideos,
            this.btnHelpWebsite});
            this.helpItemPanel.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.helpItemPanel.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.helpItemPanel.Location = new Point(22, 138);
            this.helpItemPanel.Margin = new Padding(4, 4, 4, 4);
            this.helpItemPanel.Name = "helpItemPanel";
            this.helpItemPanel.ReserveLeftSpace = false;
            this.helpItemPanel.ResizeItemsToFit = false;
            this.helpItemPanel.Size = new Size(1264, 760);
            this.helpItemPanel.TabIndex = 4;
            this.helpItemPanel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            // 
            // btnHelpDocumentation
            // 
            this.btnHelpDocumentation.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnHelpDocumentation.CommandParameter = "";
            this.btnHelpDocumentation.ForeColor = Color.Black;
            this.btnHelpDocumentation.Image = ((Image)(resources.GetObject("btnHelpDocumentation.Image")));
            this.btnHelpDocumentation.ImagePaddingHorizontal = 32;
            this.btnHelpDocumentation.Name = "btnHelpDocumentation";
            this.btnHelpDocumentation.Tag = "documentation";
            this.btnHelpDocumentation.Text = "Documentation<br/>\r\n<font color=\"Gray\">View the current documentation</font>";
            // 
            // btnHelpEmail
            // 
            this.btnHelpEmail.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnHelpEmail.CommandParameter = "http://www.devcomponents.com/support.aspx";
            this.btnHelpEmail.ForeColor = Color.Black;
            this.btnHelpEmail.Image = ((Image)(resources.GetObject("btnHelpEmail.Image")));
            this.btnHelpEmail.ImagePaddingHorizontal = 32;
            this.btnHelpEmail.Name = "btnHelpEmail";
            this.btnHelpEmail.Tag = "support";
            this.btnHelpEmail.Text = "Feedback<br/>\r\n<font color=\"Gray\">Send an email to our support team. Please attach" +
    " any error messages or screenshots when possible</font>";
            // 
            // btnNlightResources
            // 
            this.btnNlightResources.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnNlightResources.CommandParameter = "https://www.vendor.example/brands/lighting-controls/nlight/resources";
            this.btnNlightResources.ForeColor = Color.Black;
            this.btnNlightResources.Image = ((Image)(resources.GetObject("btnNlightResources.Image")));
            this.btnNlightResources.ImagePaddingHorizontal = 32;
            this.btnNlightResources.Name = "btnNlightResources";
            this.btnNlightResources.Tag = "nlight resources";
            this.btnNlightResources.Text = "nLight Resources<br/>\r\n<font color=\"Gray\">View the current tools, documents, " +
    "guides and other resources for nLight</font>";
            // 
            // btnNewsletter
            // 
            this.btnNewsletter.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnNewsletter.CommandParameter = "";
            this.btnNewsletter.ForeColor = Color.Black;
            this.btnNewsletter.Image = ((Image)(resources.GetObject("btnNewsletter.Image")));
            this.btnNewsletter.ImagePaddingHorizontal = 32;
            this.btnNewsletter.Name = "btnNewsletter";
            this.btnNewsletter.Tag = "newsletter";
            this.btnNewsletter.Text = "Newsletter<br/>\r\n<font color=\"Gray\">Subscribe to Visual Controls Newsletter</fo" +
    "nt>";
            // 
            // btnTrainingVideos
            // 
            this.btnTrainingVideos.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnTrainingVideos.CommandParameter = "http://www.devcomponents.com/kb/questions.php?questionid=127";
            this.btnTrainingVideos.ForeColor = Color.Black;
            this.btnTrainingVideos.Image = ((Image)(resources.GetObject("btnTrainingVideos.Image")));
            this.btnTrainingVideos.ImagePaddingHorizontal = 32;
            this.btnTrainingVideos.Name = "btnTrainingVideos";
            this.btnTrainingVideos.Tag = "videos";
            this.btnTrainingVideos.Text = "Training Videos<br/>\r\n<font color=\"Gray\">Visual Controls training video pl" +
    "aylist on Youtube</font>";
            // 
            // btnHelpWebsite
            // 
            this.btnHelpWebsite.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnHelpWebsite.CommandParameter = "http://www.devcomponents.com/kb/questions.php?questionid=127";
            this.btnHelpWebsite.ForeColor = Color.Black;
            this.btnHelpWebsite.Image = ((Image)(resources.GetObject("btnHelpWebsite.Image")));
            this.btnHelpWebsite.ImagePaddingHorizontal = 32;
            this.btnHelpWebsite.Name = "btnHelpWebsite";
            this.btnHelpWebsite.Tag = "download";
            this.btnHelpWebsite.Text = "Updates<br/>\r\n<font color=\"Gray\">Download latest version and see what\'s new</f" +
    "ont>";
            // 
            // tabHelp
            // 
            this.tabHelp.AttachedControl = this.tabPnlHelp;
            this.tabHelp.GlobalItem = false;
            this.tabHelp.KeyTips = "H";
            this.tabHelp.Name = "tabHelp";
            this.tabHelp.Tag = "help";
            this.tabHelp.Text = "Help";
            // 
            // tabPnlSubmittal
            // 
            this.tabPnlSubmittal.Controls.Add(this.txtSubmittalDate);
            this.tabPnlSubmittal.Controls.Add(this.lblSubmittal);
            this.tabPnlSubmittal.Controls.Add(this.lblPreview);
            this.tabPnlSubmittal.Controls.Add(this.chkSubmittalPaginate);
            this.tabPnlSubmittal.Controls.Add(this.btnReset);
            this.tabPnlSubmittal.Controls.Add(this.btnCreateReport);
            this.tabPnlSubmittal.Controls.Add(this.lblSubmittalCol3);
            this.tabPnlSubmittal.Controls.Add(this.lblSubmittalCol2);
            this.tabPnlSubmittal.Controls.Add(this.pnlSubmittalCol3);
            this.tabPnlSubmittal.Controls.Add(this.pnlSubmittalCol1);
            this.tabPnlSubmittal.Controls.Add(this.pnlSubmittalCol2);
            this.tabPnlSubmittal.Controls.Add(this.lblSubmittalCol1);
            this.tabPnlSubmittal.Controls.Add(this.docPreview1);
            this.tabPnlSubmittal.Dock = DockStyle.Fill;
            this.tabPnlSubmittal.Location = new Point(177, 39);
            this.tabPnlSubmittal.Margin = new Padding(2, 2, 2, 2);
            this.tabPnlSubmittal.Name = "tabPnlSubmittal";
            this.tabPnlSubmittal.Size = new Size(1574, 981);
            this.tabPnlSubmittal.TabIndex = 0;
            this.tabPnlSubmittal.TabItem = this.tabSubmittal;
            // 
            // txtSubmittalDate
            // 
            // 
            // 
            // 
            this.txtSubmittalDate.BackColor = Color.White;
            this.txtSubmittalDate.Border.Class = "TextBoxBorder";
            this.txtSubmittalDate.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSubmittalDate.DisabledBackColor = Color.White;
            this.txtSubmittalDate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txtSubmittalDate.ForeColor = Color.Black;
            this.txtSubmittalDate.Location = new Point(206, 183);
            this.txtSubmittalDate.Margin = new Padding(4, 4, 4, 4);
            this.txtSubmittalDate.Name = "txtSubmittalDate";
            this.txtSubmittalDate.PreventEnterBeep = true;
            this.txtSubmittalDate.Size = new Size(178, 31);
            this.txtSubmittalDate.TabIndex = 223;
            // 
            // lblSubmittal
            // 
            this.lblSubmittal.AutoSize = true;
            this.lblSubmittal.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblSubmittal.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.lblSubmittal.BackgroundStyle.BorderBottomWidth = 1;
            this.lblSubmittal.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSubmittal.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblSubmittal.ForeColor = Color.Black;
            this.lblSubmittal.Location = new Point(22, 9);
            this.lblSubmittal.Margin = new Padding(4, 4, 4, 4);
            this.lblSubmittal.Name = "lblSubmittal";
            this.lblSubmittal.Size = new Size(306, 100);
            this.lblSubmittal.TabIndex = 221;
            this.lblSubmittal.Text = "Submittal";
            // 
            // lblPreview
            // 
            this.lblPreview.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lblPreview.AutoSize = true;
            this.lblPreview.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblPreview.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.lblPreview.BackgroundStyle.BorderBottomWidth = 1;
            this.lblPreview.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPreview.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblPreview.ForeColor = Color.Black;
            this.lblPreview.Location = new Point(1377, 84);
            this.lblPreview.Margin = new Padding(4, 4, 4, 4);
            this.lblPreview.Name = "lblPreview";
            this.lblPreview.Size = new Size(110, 46);
            this.lblPreview.TabIndex = 220;
            this.lblPreview.Text = "Preview";
            // 
            // chkSubmittalPaginate
            // 
            this.chkSubmittalPaginate.AutoSize = true;
            this.chkSubmittalPaginate.BackColor = Color.Transparent;
            this.chkSubmittalPaginate.Checked = true;
            this.chkSubmittalPaginate.CheckState = CheckState.Checked;
            this.chkSubmittalPaginate.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.chkSubmittalPaginate.ForeColor = Color.Black;
            this.chkSubmittalPaginate.Location = new Point(206, 138);
            this.chkSubmittalPaginate.Margin = new Padding(2, 2, 2, 2);
            this.chkSubmittalPaginate.Name = "chkSubmittalPaginate";
            this.chkSubmittalPaginate.Size = new Size(196, 36);
            this.chkSubmittalPaginate.TabIndex = 219;
            this.chkSubmittalPaginate.Text = "Page Numbers";
            this.chkSubmittalPaginate.UseVisualStyleBackColor = false;
            // 
            // btnReset
            // 
            this.btnReset.AccessibleRole = AccessibleRole.PushButton;
            this.btnReset.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnReset.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnReset.Location = new Point(206, 225);
            this.btnReset.Margin = new Padding(2, 2, 2, 2);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new Size(178, 64);
            this.btnReset.Style = eDotNetBarStyle.Metro;
            this.btnReset.TabIndex = 222;
            this.btnReset.Text = "Reset";
            this.btnReset.Tooltip = "Reset submital format and pages";
            // 
            // btnCreateReport
            // 
            this.btnCreateReport.AccessibleRole = AccessibleRole.PushButton;
            this.btnCreateReport.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCreateReport.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnCreateReport.ImagePosition = eImagePosition.Top;
            this.btnCreateReport.Location = new Point(22, 138);
            this.btnCreateReport.Margin = new Padding(2, 2, 2, 2);
            this.btnCreateReport.Name = "btnCreateReport";
            this.btnCreateReport.Size = new Size(164, 152);
            this.btnCreateReport.Style = eDotNetBarStyle.Metro;
            this.btnCreateReport.TabIndex = 218;
            this.btnCreateReport.Text = "Create";
            // 
            // lblSubmittalCol3
            // 
            this.lblSubmittalCol3.AutoSize = true;
            this.lblSubmittalCol3.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblSubmittalCol3.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.lblSubmittalCol3.BackgroundStyle.BorderBottomWidth = 1;
            this.lblSubmittalCol3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSubmittalCol3.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblSubmittalCol3.ForeColor = Color.Black;
            this.lblSubmittalCol3.Location = new Point(796, 84);
            this.lblSubmittalCol3.Margin = new Padding(4, 4, 4, 4);
            this.lblSubmittalCol3.Name = "lblSubmittalCol3";
            this.lblSubmittalCol3.Size = new Size(85, 46);
            this.lblSubmittalCol3.TabIndex = 215;
            this.lblSubmittalCol3.Text = "Pages";
            // 
            // lblSubmittalCol2
            // 
            this.lblSubmittalCol2.AutoSize = true;
            this.lblSubmittalCol2.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblSubmittalCol2.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.lblSubmittalCol2.BackgroundStyle.BorderBottomWidth = 1;
            this.lblSubmittalCol2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSubmittalCol2.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblSubmittalCol2.ForeColor = Color.Black;
            this.lblSubmittalCol2.Location = new Point(405, 84);
            this.lblSubmittalCol2.Margin = new Padding(4, 4, 4, 4);
            this.lblSubmittalCol2.Name = "lblSubmittalCol2";
            this.lblSubmittalCol2.Size = new Size(85, 46);
            this.lblSubmittalCol2.TabIndex = 214;
            this.lblSubmittalCol2.Text = "Pages";
            // 
            // pnlSubmittalCol3
            // 
            this.pnlSubmittalCol3.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)));
            this.pnlSubmittalCol3.BackColor = System.Drawing.SystemColors.Control;
            this.pnlSubmittalCol3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.pnlSubmittalCol3.Location = new Point(796, 138);
            this.pnlSubmittalCol3.Margin = new Padding(2, 2, 2, 2);
            this.pnlSubmittalCol3.Name = "pnlSubmittalCol3";
            this.pnlSubmittalCol3.Size = new Size(578, 836);
            this.pnlSubmittalCol3.TabIndex = 213;
            // 
            // pnlSubmittalCol1
            // 
            this.pnlSubmittalCol1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)));
            this.pnlSubmittalCol1.BackColor = System.Drawing.SystemColors.Control;
            this.pnlSubmittalCol1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.pnlSubmittalCol1.Location = new Point(14, 350);
            this.pnlSubmittalCol1.Margin = new Padding(2, 2, 2, 2);
            this.pnlSubmittalCol1.Name = "pnlSubmittalCol1";
            this.pnlSubmittalCol1.Size = new Size(388, 624);
            this.pnlSubmittalCol1.TabIndex = 211;
            // 
            // pnlSubmittalCol2
            // 
            this.pnlSubmittalCol2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)));
            this.pnlSubmittalCol2.BackColor = System.Drawing.SystemColors.Control;
            this.pnlSubmittalCol2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.pnlSubmittalCol2.Location = new Point(405, 138);
            this.pnlSubmittalCol2.Margin = new Padding(2, 2, 2, 2);
            this.pnlSubmittalCol2.Name = "pnlSubmittalCol2";
            this.pnlSubmittalCol2.Size = new Size(388, 836);
            this.pnlSubmittalCol2.TabIndex = 212;
            // 
            // lblSubmittalCol1
            // 
            this.lblSubmittalCol1.AutoSize = true;
            this.lblSubmittalCol1.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblSubmittalCol1.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.lblSubmittalCol1.BackgroundStyle.BorderBottomWidth = 1;
            this.lblSubmittalCol1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSubmittalCol1.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblSubmittalCol1.ForeColor = Color.Black;
            this.lblSubmittalCol1.Location = new Point(14, 296);
            this.lblSubmittalCol1.Margin = new Padding(4, 4, 4, 4);
            this.lblSubmittalCol1.Name = "lblSubmittalCol1";
            this.lblSubmittalCol1.Size = new Size(85, 46);
            this.lblSubmittalCol1.TabIndex = SCDropdownTreeMinWidth;
            this.lblSubmittalCol1.Text = "Pages";
            // 
            // docPreview1
            // 
            this.docPreview1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.docPreview1.Location = new Point(1377, 138);
            this.docPreview1.Margin = new Padding(2, 2, 2, 2);
            this.docPreview1.Name = "docPreview1";
            this.docPreview1.Size = new Size(184, 836);
            this.docPreview1.TabIndex = SCDropdownTreeMinWidth;
            // 
            // tabSubmittal
            // 
            this.tabSubmittal.AttachedControl = this.tabPnlSubmittal;
            this.tabSubmittal.GlobalItem = false;
            this.tabSubmittal.KeyTips = "B";
            this.tabSubmittal.Name = "tabSubmittal";
            this.tabSubmittal.Tag = "submittal";
            this.tabSubmittal.Text = "Submittal";
            // 
            // tabPnlPrint
            // 
            this.tabPnlPrint.AutoSize = true;
            this.tabPnlPrint.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tabPnlPrint.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.StretchX;
            this.tabPnlPrint.Controls.Add(this.chkOpenAfterPrint);
            this.tabPnlPrint.Controls.Add(this.drpPageSize);
            this.tabPnlPrint.Controls.Add(this.cmbPrinterSelect);
            this.tabPnlPrint.Controls.Add(this.btnPrintSetup);
            this.tabPnlPrint.Controls.Add(this.pnlPreviewContainer);
            this.tabPnlPrint.Controls.Add(this.listPrintPages);
            this.tabPnlPrint.Controls.Add(this.labelX7);
            this.tabPnlPrint.Controls.Add(this.lblPrintCopies);
            this.tabPnlPrint.Controls.Add(this.numPrintCopies);
            this.tabPnlPrint.Controls.Add(this.labelX4);
            this.tabPnlPrint.Controls.Add(this.btnPrintNow);
            this.tabPnlPrint.Dock = DockStyle.Fill;
            this.tabPnlPrint.Location = new Point(177, 39);
            this.tabPnlPrint.Margin = new Padding(4, 4, 4, 4);
            this.tabPnlPrint.Name = "tabPnlPrint";
            this.tabPnlPrint.Size = new Size(1574, 981);
            this.tabPnlPrint.TabIndex = 3;
            this.tabPnlPrint.TabItem = this.tabPrint;
            // 
            // chkOpenAfterPrint
            // 
            this.chkOpenAfterPrint.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.chkOpenAfterPrint.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkOpenAfterPrint.Location = new Point(198, 190);
            this.chkOpenAfterPrint.Margin = new Padding(4, 4, 4, 4);
            this.chkOpenAfterPrint.Name = "chkOpenAfterPrint";
            this.chkOpenAfterPrint.Size = new Size(228, 34);
            this.chkOpenAfterPrint.Style = eDotNetBarStyle.Metro;
            this.chkOpenAfterPrint.TabIndex = 222;
            this.chkOpenAfterPrint.Text = "Open PDF After Print";
            // 
            // drpPageSize
            // 
            this.drpPageSize.DisplayMember = "Text";
            this.drpPageSize.DrawMode = DrawMode.OwnerDrawFixed;
            this.drpPageSize.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.drpPageSize.ForeColor = Color.Black;
            this.drpPageSize.FormattingEnabled = true;
            this.drpPageSize.ItemHeight = 24;
            this.drpPageSize.Location = new Point(198, 138);
            this.drpPageSize.Name = "drpPageSize";
            this.drpPageSize.Size = new Size(226, 30);
            this.drpPageSize.Style = eDotNetBarStyle.Metro;
            this.drpPageSize.TabIndex = 221;
            // 
            // cmbPrinterSelect
            // 
            this.cmbPrinterSelect.DisplayMember = "Text";
            this.cmbPrinterSelect.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbPrinterSelect.ForeColor = Color.Black;
            this.cmbPrinterSelect.FormattingEnabled = true;
            this.cmbPrinterSelect.ItemHeight = 24;
            this.cmbPrinterSelect.Location = new Point(477, 690);
            this.cmbPrinterSelect.Margin = new Padding(4, 4, 4, 4);
            this.cmbPrinterSelect.Name = "cmbPrinterSelect";
            this.cmbPrinterSelect.Size = new Size(394, 30);
            this.cmbPrinterSelect.Style = eDotNetBarStyle.Metro;
            this.cmbPrinterSelect.TabIndex = 212;
            this.cmbPrinterSelect.Visible = false;
            // 
            // btnPrintSetup
            // 
            this.btnPrintSetup.AccessibleRole = AccessibleRole.PushButton;
            this.btnPrintSetup.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnPrintSetup.Location = new Point(486, 728);
            this.btnPrintSetup.Margin = new Padding(4, 4, 4, 4);
            this.btnPrintSetup.Name = "btnPrintSetup";
            this.btnPrintSetup.Size = new Size(394, 42);
            this.btnPrintSetup.Style = eDotNetBarStyle.Metro;
            this.btnPrintSetup.TabIndex = 211;
            this.btnPrintSetup.Text = "&Page Setup";
            this.btnPrintSetup.Visible = false;
            // 
            // listPrintPages
            // 
            this.listPrintPages.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.listPrintPages.BackColor = System.Drawing.SystemColors.Control;
            this.listPrintPages.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.listPrintPages.ForeColor = Color.White;
            this.listPrintPages.HideSelection = false;
            this.listPrintPages.Location = new Point(21, 356);
            this.listPrintPages.Margin = new Padding(4, 4, 4, 4);
            this.listPrintPages.Name = "listPrintPages";
            this.listPrintPages.Size = new Size(396, 604);
            this.listPrintPages.TabIndex = 116;
            this.listPrintPages.UseCompatibleStateImageBehavior = false;
            // 
            // labelX7
            // 
            this.labelX7.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.labelX7.BackgroundStyle.BorderBottomColor = Color.Gray;
            this.labelX7.BackgroundStyle.BorderBottomWidth = 1;
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelX7.ForeColor = Color.Black;
            this.labelX7.Location = new Point(22, 308);
            this.labelX7.Margin = new Padding(4, 4, 4, 4);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new Size(394, 34);
            this.labelX7.TabIndex = 114;
            this.labelX7.Text = "Pages";
            // 
            // lblPrintCopies
            // 
            this.lblPrintCopies.AutoSize = true;
            this.lblPrintCopies.BackColor = Color.Transparent;
            // 
            // 
            // 
            this.lblPrintCopies.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPrintCopies.ForeColor = Color.Black;
            this.lblPrintCopies.Location = new Point(622, 796);
            this.lblPrintCopies.Margin = new Padding(4, 4, 4, 4);
            this.lblPrintCopies.Name = "lblPrintCopies";
            this.lblPrintCopies.Size = new Size(55, 24);
            this.lblPrintCopies.TabIndex = 9;
            this.lblPrintCopies.Text = "Copies:";
            this.lblPrintCopies.Visible = false;
            // 
            // numPrintCopies
            // 
            // 
            // 
            // 
            this.numPrintCopies.BackgroundStyle.Class = "DateTimeInputBackground";
            this.numPrintCopies.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.numPrintCopies.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.numPrintCopies.ForeColor = Color.White;
            this.numPrintCopies.InputHorizontalAlignment = DevComponents.Editors.eHorizontalAlignment.Center;
            this.numPrintCopies.Location = new Point(486, 792);
            this.numPrintCopies.Margin = new Padding(4, 4, 4, 4);
            this.numPrintCopies.Name = "numPrintCopies";
            this.numPrintCopies.ShowUpDown = true;
            this.numPrintCopies.Size = new Size(98, 29);
        }
    }
}
