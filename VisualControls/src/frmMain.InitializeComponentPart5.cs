/*
 * Configures ribbon menu items, dock sites, side bars, the status bar, context menus and timers of
 * the main form, loading images from its resources.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Compression;
using System.IO.Pipes;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace VisualControls
{
    public partial class frmMain : RibbonForm
    {
        /// <summary>
        /// Images are looked up by literal key in the form's resources, and GetObject returns null
        /// when a key is missing.
        /// </summary>
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.buttonItem23.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem23.Image")));
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.SubItemsExpandWidth = 24;
            this.buttonItem23.Text = "S&hare...";
            this.buttonItem24.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem24.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem24.Image")));
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.SubItemsExpandWidth = 24;
            this.buttonItem24.Text = "&Print...";
            this.buttonItem25.BeginGroup = true;
            this.buttonItem25.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem25.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem25.Image")));
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.SubItemsExpandWidth = 24;
            this.buttonItem25.Text = "&Close";
            // 
            // menuFileMRU
            // 
            this.menuFileMRU.BackgroundStyle.Class = "RibbonFileMenuColumnTwoContainer";
            this.menuFileMRU.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileMRU.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.menuFileMRU.MinimumSize = new System.Drawing.Size(225, 0);
            this.menuFileMRU.Name = "menuFileMRU";
            this.menuFileMRU.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem8,
            this.buttonItem26,
            this.buttonItem27,
            this.buttonItem2,
            this.buttonItem29});
            this.menuFileMRU.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileMRU.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // labelItem8
            // 
            this.labelItem8.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem8.BorderType = DevComponents.DotNetBar.eBorderType.Etched;
            this.labelItem8.Name = "labelItem8";
            this.labelItem8.PaddingBottom = 2;
            this.labelItem8.PaddingTop = 2;
            this.labelItem8.Stretch = true;
            this.labelItem8.Text = "Recent Documents";
            // 
            // buttonItem26
            // 
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "&1. Short News 5-7.rtf";
            // 
            // buttonItem27
            // 
            this.buttonItem27.Name = "buttonItem27";
            this.buttonItem27.Text = "&2. Prospect Email.rtf";
            // 
            // buttonItem2
            // 
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.Text = "&3. Customer Email.rtf";
            // 
            // buttonItem29
            // 
            this.buttonItem29.Name = "buttonItem29";
            this.buttonItem29.Text = "&4. example.rtf";
            // 
            // menuFileBottomContainer
            // 
            this.menuFileBottomContainer.BackgroundStyle.Class = "RibbonFileMenuBottomContainer";
            this.menuFileBottomContainer.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileBottomContainer.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Right;
            this.menuFileBottomContainer.Name = "menuFileBottomContainer";
            this.menuFileBottomContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonOptions,
            this.buttonExit});
            this.menuFileBottomContainer.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileBottomContainer.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonOptions
            // 
            this.buttonOptions.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonOptions.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonOptions.Image = ((System.Drawing.Image)(resources.GetObject("buttonOptions.Image")));
            this.buttonOptions.Name = "buttonOptions";
            this.buttonOptions.SubItemsExpandWidth = 24;
            this.buttonOptions.Text = "RibbonPad Opt&ions";
            // 
            // buttonExit
            // 
            this.buttonExit.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonExit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonExit.Image = ((System.Drawing.Image)(resources.GetObject("buttonExit.Image")));
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.SubItemsExpandWidth = 24;
            this.buttonExit.Text = "E&xit RibbonPad";
            // 
            // txtCommand
            // 
            this.txtCommand.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.txtCommand.Name = "txtCommand";
            this.txtCommand.TextBoxWidth = 160;
            this.txtCommand.WatermarkColor = System.Drawing.SystemColors.GrayText;
            this.txtCommand.WatermarkText = "Quick Command ( Ctrl+Q )";
            // 
            // lblOfflineMode
            // 
            this.lblOfflineMode.Font = new System.Drawing.Font("Segoe UI", 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOfflineMode.FontBold = true;
            this.lblOfflineMode.Height = 18;
            this.lblOfflineMode.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.lblOfflineMode.Name = "lblOfflineMode";
            this.lblOfflineMode.PaddingBottom = 5;
            this.lblOfflineMode.PaddingRight = 2;
            this.lblOfflineMode.Text = "Online";
            this.lblOfflineMode.TextAlignment = System.Drawing.StringAlignment.Far;
            this.lblOfflineMode.Width = 100;
            // 
            // btnOfflineMode
            // 
            this.btnOfflineMode.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnOfflineMode.FixedSize = new System.Drawing.Size(44, 22);
            this.btnOfflineMode.ForeColor = System.Drawing.Color.White;
            this.btnOfflineMode.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.btnOfflineMode.Image = ((System.Drawing.Image)(resources.GetObject("btnOfflineMode.Image")));
            this.btnOfflineMode.ImagePaddingHorizontal = 0;
            this.btnOfflineMode.ImagePaddingVertical = 0;
            this.btnOfflineMode.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnOfflineMode.Name = "btnOfflineMode";
            this.btnOfflineMode.Tooltip = "Toggle between working in online / offline modes";
            // 
            // btnSave_scb
            // 
            this.btnSave_scb.Command = this.AppCommand;
            this.btnSave_scb.CommandParameter = "savefile";
            this.btnSave_scb.Image = ((System.Drawing.Image)(resources.GetObject("btnSave_scb.Image")));
            this.btnSave_scb.Name = "btnSave_scb";
            this.btnSave_scb.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlS);
            this.btnSave_scb.Tooltip = "Save Project (CTL+S)";
            // 
            // btnCopy_scb
            // 
            this.btnCopy_scb.Enabled = false;
            this.btnCopy_scb.Image = ((System.Drawing.Image)(resources.GetObject("btnCopy_scb.Image")));
            this.btnCopy_scb.Name = "btnCopy_scb";
            this.btnCopy_scb.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.btnCopy_scb.Text = "buttonItem1";
            // 
            // btnCut_scb
            // 
            this.btnCut_scb.Enabled = false;
            this.btnCut_scb.Image = ((System.Drawing.Image)(resources.GetObject("btnCut_scb.Image")));
            this.btnCut_scb.Name = "btnCut_scb";
            this.btnCut_scb.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.btnCut_scb.Text = "buttonItem1";
            // 
            // btnPaste_scb
            // 
            this.btnPaste_scb.Enabled = false;
            this.btnPaste_scb.Image = ((System.Drawing.Image)(resources.GetObject("btnPaste_scb.Image")));
            this.btnPaste_scb.Name = "btnPaste_scb";
            this.btnPaste_scb.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.btnPaste_scb.Text = "buttonItem1";
            // 
            // btnUndo_scb
            // 
            this.btnUndo_scb.Command = this.AppCommand;
            this.btnUndo_scb.CommandParameter = "undo";
            this.btnUndo_scb.Image = ((System.Drawing.Image)(resources.GetObject("btnUndo_scb.Image")));
            this.btnUndo_scb.Name = "btnUndo_scb";
            this.btnUndo_scb.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this.btnUndo_scb.Text = "buttonItem85";
            this.btnUndo_scb.Tooltip = "Undo (CTL+Z)";
            // 
            // btnRedo_scb
            // 
            this.btnRedo_scb.Command = this.AppCommand;
            this.btnRedo_scb.CommandParameter = "redo";
            this.btnRedo_scb.Image = ((System.Drawing.Image)(resources.GetObject("btnRedo_scb.Image")));
            this.btnRedo_scb.Name = "btnRedo_scb";
            this.btnRedo_scb.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlR);
            this.btnRedo_scb.Text = "buttonItem86";
            this.btnRedo_scb.Tooltip = "Redo (CTL+R)";
            // 
            // btnPop
            // 
            this.btnPop.Command = this.AppCommand;
            this.btnPop.CommandParameter = "pop";
            this.btnPop.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.btnPop.Name = "btnPop";
            this.btnPop.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftP);
            this.btnPop.Text = "Pop";
            this.btnPop.Tooltip = "Pop out form";
            // 
            // styleManager1
            //             
            this.styleManager1.ManagerColorTint = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(96)))), ((int)(((byte)(130)))));
            this.styleManager1.ManagerStyle = DevComponents.DotNetBar.eStyle.Metro;
            this.styleManager1.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(96)))), ((int)(((byte)(130))))));
            // 
            // dockContainerItem1
            // 
            this.dockContainerItem1.Control = this.panelDockContainer1;
            this.dockContainerItem1.Name = "dockContainerItem1";
            this.dockContainerItem1.Text = "dockContainerItem1";
            // 
            // panelDockContainer1
            // 
            this.panelDockContainer1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelDockContainer1.Location = new System.Drawing.Point(3, 23);
            this.panelDockContainer1.Name = "panelDockContainer1";
            this.panelDockContainer1.Size = new System.Drawing.Size(64, 556);
            this.panelDockContainer1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelDockContainer1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelDockContainer1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.panelDockContainer1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelDockContainer1.Style.GradientAngle = 90;
            this.panelDockContainer1.TabIndex = 0;
            // 
            // dotNetBarManager1
            // 
            this.dotNetBarManager1.ApplyDocumentBarStyle = false;
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlY);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
            this.dotNetBarManager1.BottomDockSite = this.dockSite4;
            this.dotNetBarManager1.EnableFullSizeDock = false;
            this.dotNetBarManager1.LeftDockSite = this.dockSite1;
            this.dotNetBarManager1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.dotNetBarManager1.ParentForm = this;
            this.dotNetBarManager1.RightDockSite = this.dockSite2;
            this.dotNetBarManager1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.dotNetBarManager1.ToolbarBottomDockSite = this.dockSite8;
            this.dotNetBarManager1.ToolbarLeftDockSite = this.dockSite5;
            this.dotNetBarManager1.ToolbarRightDockSite = this.dockSite6;
            this.dotNetBarManager1.ToolbarTopDockSite = this.dockSite7;
            this.dotNetBarManager1.TopDockSite = this.dockSite3;
            this.dotNetBarManager1.UseGlobalColorScheme = true;
            // 
            // dockSite4
            // 
            this.dockSite4.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite4.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite4.Location = new System.Drawing.Point(5, 804);
            this.dockSite4.Margin = new System.Windows.Forms.Padding(4);
            this.dockSite4.MaximumSize = new System.Drawing.Size(0, 39);
            this.dockSite4.MinimumSize = new System.Drawing.Size(0, 39);
            this.dockSite4.Name = "dockSite4";
            this.dockSite4.Size = new System.Drawing.Size(1564, 39);
            this.dockSite4.TabIndex = 18;
            this.dockSite4.TabStop = false;
            // 
            // dockSite1
            // 
            this.dockSite1.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite1.Controls.Add(this.leftSideBar);
            this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite1.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
            new DevComponents.DotNetBar.DocumentBarContainer(this.leftSideBar, 327, 563)}, DevComponents.DotNetBar.eOrientation.Horizontal);
            this.dockSite1.Location = new System.Drawing.Point(5, 241);
            this.dockSite1.Margin = new System.Windows.Forms.Padding(0);
            this.dockSite1.MinimumSize = new System.Drawing.Size(225, 0);
            this.dockSite1.Name = "dockSite1";
            this.dockSite1.Size = new System.Drawing.Size(330, 563);
            this.dockSite1.TabIndex = 15;
            this.dockSite1.TabStop = false;
            // 
            // leftSideBar
            // 
            this.leftSideBar.AccessibleDescription = "DotNetBar Bar (leftSideBar)";
            this.leftSideBar.AccessibleName = "DotNetBar Bar";
            this.leftSideBar.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.leftSideBar.AutoSyncBarCaption = true;
            this.leftSideBar.CloseSingleTab = true;
            this.leftSideBar.Controls.Add(this.leftTabSideBar);
            this.leftSideBar.DockOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.leftSideBar.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Left;
            this.leftSideBar.DoubleClickBehavior = DevComponents.DotNetBar.eDoubleClickBarBehavior.Nothing;
            this.leftSideBar.EqualButtonSize = true;
            this.leftSideBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.leftSideBar.IsMaximized = false;
            this.leftSideBar.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
            this.leftSideBar.Location = new System.Drawing.Point(0, 0);
            this.leftSideBar.Margin = new System.Windows.Forms.Padding(0);
            this.leftSideBar.Name = "leftSideBar";
            this.leftSideBar.PaddingBottom = 0;
            this.leftSideBar.PaddingLeft = 0;
            this.leftSideBar.PaddingRight = 0;
            this.leftSideBar.PaddingTop = 0;
            this.leftSideBar.SingleLineColor = System.Drawing.Color.DarkRed;
            this.leftSideBar.Size = new System.Drawing.Size(327, 563);
            this.leftSideBar.Stretch = true;
            this.leftSideBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.leftSideBar.TabIndex = 0;
            this.leftSideBar.TabStop = false;
            this.leftSideBar.Text = "Products";
            // 
            // leftTabSideBar
            // 
            this.leftTabSideBar.allowUserTabReordering = true;
            this.leftTabSideBar.alwaySelectTab = true;
            this.leftTabSideBar.desiredTabWidth = 52;
            this.leftTabSideBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftTabSideBar.enableEvents = false;
            this.leftTabSideBar.enableLabelUpdates = true;
            this.leftTabSideBar.hideTabLabelsWhenOneTab = false;
            this.leftTabSideBar.labelTabHeight = 23;
            this.leftTabSideBar.Location = new System.Drawing.Point(0, 0);
            this.leftTabSideBar.Margin = new System.Windows.Forms.Padding(0);
            this.leftTabSideBar.maxTabLabelWidth = 128;
            this.leftTabSideBar.MinimumSize = new System.Drawing.Size(48, 48);
            this.leftTabSideBar.minTabLabelWidth = 4;
            this.leftTabSideBar.Name = "leftTabSideBar";
            this.leftTabSideBar.Size = new System.Drawing.Size(327, 563);
            this.leftTabSideBar.tabDefaultBackColor = System.Drawing.Color.Transparent;
            this.leftTabSideBar.tabDefaultFontColor = System.Drawing.Color.Black;
            this.leftTabSideBar.tabDefaultFontFamilyName = "Segoe UI semibold";
            this.leftTabSideBar.tabDefaultFontSize = 9.75F;
            this.leftTabSideBar.tabDefaultFontStyle = System.Drawing.FontStyle.Regular;
            this.leftTabSideBar.tabDefaultUnderlineColor = System.Drawing.Color.Transparent;
            this.leftTabSideBar.TabIndex = 0;
            this.leftTabSideBar.tabLabelMargin = 2;
            this.leftTabSideBar.tabMouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(189)))), ((int)(((byte)(227)))));
            this.leftTabSideBar.tabMouseOverFontColor = System.Drawing.Color.Black;
            this.leftTabSideBar.tabMouseOverFontFamilyName = "Segoe UI semibold";
            this.leftTabSideBar.tabMouseOverFontSize = 9.75F;
            this.leftTabSideBar.tabMouseOverFontStyle = System.Drawing.FontStyle.Regular;
            this.leftTabSideBar.tabMouseOverUnderlineColor = System.Drawing.Color.Transparent;
            this.leftTabSideBar.tabSelectedBackColor = System.Drawing.Color.Transparent;
            this.leftTabSideBar.tabSelectedFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.leftTabSideBar.tabSelectedFontFamilyName = "Segoe UI semibold";
            this.leftTabSideBar.tabSelectedFontSize = 9.75F;
            this.leftTabSideBar.tabSelectedFontStyle = System.Drawing.FontStyle.Regular;
            this.leftTabSideBar.tabSelectedMouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(189)))), ((int)(((byte)(227)))));
            this.leftTabSideBar.tabSelectedMouseOverFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(153)))), ((int)(((byte)(213)))));
            this.leftTabSideBar.tabSelectedMouseOverFontFamilyName = "Segoe UI semibold";
            this.leftTabSideBar.tabSelectedMouseOverFontSize = 9.75F;
            this.leftTabSideBar.tabSelectedMouseOverFontStyle = System.Drawing.FontStyle.Regular;
            this.leftTabSideBar.tabSelectedMouseOverUnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(153)))), ((int)(((byte)(213)))));
            this.leftTabSideBar.tabSelectedUnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.leftTabSideBar.tabTextAlignment = System.Drawing.StringAlignment.Center;
            this.leftTabSideBar.underlineSize = 2;
            this.leftTabSideBar.useDesiredTabWidth = false;
            // 
            // dockSite2
            // 
            this.dockSite2.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite2.Controls.Add(this.rightSideBar);
            this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite2.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
            new DevComponents.DotNetBar.DocumentBarContainer(this.rightSideBar, 335, 563)}, DevComponents.DotNetBar.eOrientation.Horizontal);
            this.dockSite2.Location = new System.Drawing.Point(1231, 241);
            this.dockSite2.Margin = new System.Windows.Forms.Padding(0);
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new System.Drawing.Size(338, 563);
            this.dockSite2.TabIndex = 16;
            this.dockSite2.TabStop = false;
            // 
            // rightSideBar
            // 
            this.rightSideBar.AccessibleDescription = "DotNetBar Bar (rightSideBar)";
            this.rightSideBar.AccessibleName = "DotNetBar Bar";
            this.rightSideBar.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.rightSideBar.AutoSyncBarCaption = true;
            this.rightSideBar.CloseSingleTab = true;
            this.rightSideBar.Controls.Add(this.rightTabSideBar);
            this.rightSideBar.DockOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.rightSideBar.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Left;
            this.rightSideBar.DoubleClickBehavior = DevComponents.DotNetBar.eDoubleClickBarBehavior.Nothing;
            this.rightSideBar.EqualButtonSize = true;
            this.rightSideBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightSideBar.IsMaximized = false;
            this.rightSideBar.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
            this.rightSideBar.Location = new System.Drawing.Point(3, 0);
            this.rightSideBar.Margin = new System.Windows.Forms.Padding(0);
            this.rightSideBar.Name = "rightSideBar";
            this.rightSideBar.PaddingBottom = 0;
            this.rightSideBar.PaddingLeft = 0;
            this.rightSideBar.PaddingRight = 0;
            this.rightSideBar.PaddingTop = 0;
            this.rightSideBar.Size = new System.Drawing.Size(335, 563);
            this.rightSideBar.Stretch = true;
            this.rightSideBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.rightSideBar.TabIndex = 0;
            this.rightSideBar.TabStop = false;
            this.rightSideBar.Text = "Audit";
            // 
            // rightTabSideBar
            // 
            this.rightTabSideBar.allowUserTabReordering = true;
            this.rightTabSideBar.alwaySelectTab = true;
            this.rightTabSideBar.desiredTabWidth = 52;
            this.rightTabSideBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightTabSideBar.enableEvents = false;
            this.rightTabSideBar.enableLabelUpdates = true;
            this.rightTabSideBar.hideTabLabelsWhenOneTab = false;
            this.rightTabSideBar.labelTabHeight = 23;
            this.rightTabSideBar.Location = new System.Drawing.Point(0, 0);
            this.rightTabSideBar.Margin = new System.Windows.Forms.Padding(0);
            this.rightTabSideBar.maxTabLabelWidth = 128;
            this.rightTabSideBar.MinimumSize = new System.Drawing.Size(48, 48);
            this.rightTabSideBar.minTabLabelWidth = 4;
            this.rightTabSideBar.Name = "rightTabSideBar";
            this.rightTabSideBar.Size = new System.Drawing.Size(335, 563);
            this.rightTabSideBar.tabDefaultBackColor = System.Drawing.Color.Transparent;
            this.rightTabSideBar.tabDefaultFontColor = System.Drawing.Color.Black;
            this.rightTabSideBar.tabDefaultFontFamilyName = "Segoe UI semibold";
            this.rightTabSideBar.tabDefaultFontSize = 9.75F;
            this.rightTabSideBar.tabDefaultFontStyle = System.Drawing.FontStyle.Regular;
            this.rightTabSideBar.tabDefaultUnderlineColor = System.Drawing.Color.Transparent;
            this.rightTabSideBar.TabIndex = 0;
            this.rightTabSideBar.tabLabelMargin = 2;
            this.rightTabSideBar.tabMouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(189)))), ((int)(((byte)(227)))));
            this.rightTabSideBar.tabMouseOverFontColor = System.Drawing.Color.Black;
            this.rightTabSideBar.tabMouseOverFontFamilyName = "Segoe UI semibold";
            this.rightTabSideBar.tabMouseOverFontSize = 9.75F;
            this.rightTabSideBar.tabMouseOverFontStyle = System.Drawing.FontStyle.Regular;
            this.rightTabSideBar.tabMouseOverUnderlineColor = System.Drawing.Color.Transparent;
            this.rightTabSideBar.tabSelectedBackColor = System.Drawing.Color.Transparent;
            this.rightTabSideBar.tabSelectedFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.rightTabSideBar.tabSelectedFontFamilyName = "Segoe UI semibold";
            this.rightTabSideBar.tabSelectedFontSize = 9.75F;
            this.rightTabSideBar.tabSelectedFontStyle = System.Drawing.FontStyle.Regular;
            this.rightTabSideBar.tabSelectedMouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(189)))), ((int)(((byte)(227)))));
            this.rightTabSideBar.tabSelectedMouseOverFontColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(153)))), ((int)(((byte)(213)))));
            this.rightTabSideBar.tabSelectedMouseOverFontFamilyName = "Segoe UI semibold";
            this.rightTabSideBar.tabSelectedMouseOverFontSize = 9.75F;
            this.rightTabSideBar.tabSelectedMouseOverFontStyle = System.Drawing.FontStyle.Regular;
            this.rightTabSideBar.tabSelectedMouseOverUnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(153)))), ((int)(((byte)(213)))));
            this.rightTabSideBar.tabSelectedUnderlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.rightTabSideBar.tabTextAlignment = System.Drawing.StringAlignment.Center;
            this.rightTabSideBar.underlineSize = 2;
            this.rightTabSideBar.useDesiredTabWidth = false;
            // 
            // dockSite8
            // 
            this.dockSite8.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite8.Location = new System.Drawing.Point(5, 843);
            this.dockSite8.Margin = new System.Windows.Forms.Padding(4);
            this.dockSite8.Name = "dockSite8";
            this.dockSite8.Size = new System.Drawing.Size(1564, 0);
            this.dockSite8.TabIndex = 22;
            this.dockSite8.TabStop = false;
            this.dockSite8.Visible = false;
            // 
            // dockSite5
            // 
            this.dockSite5.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite5.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite5.Location = new System.Drawing.Point(5, 1);
            this.dockSite5.Margin = new System.Windows.Forms.Padding(0);
            this.dockSite5.Name = "dockSite5";
            this.dockSite5.Size = new System.Drawing.Size(0, 842);
            this.dockSite5.TabIndex = 19;
            this.dockSite5.TabStop = false;
            this.dockSite5.Visible = false;
            // 
            // dockSite6
            // 
            this.dockSite6.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite6.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite6.Location = new System.Drawing.Point(1569, 1);
            this.dockSite6.Margin = new System.Windows.Forms.Padding(0);
            this.dockSite6.Name = "dockSite6";
            this.dockSite6.Size = new System.Drawing.Size(0, 842);
            this.dockSite6.TabIndex = SCDropdownNodeHeight;
            this.dockSite6.TabStop = false;
            this.dockSite6.Visible = false;
            // 
            // dockSite7
            // 
            this.dockSite7.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite7.Location = new System.Drawing.Point(5, 1);
            this.dockSite7.Margin = new System.Windows.Forms.Padding(4);
            this.dockSite7.Name = "dockSite7";
            this.dockSite7.Size = new System.Drawing.Size(1564, 0);
            this.dockSite7.TabIndex = 21;
            this.dockSite7.TabStop = false;
            // 
            // dockSite3
            // 
            this.dockSite3.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite3.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
            this.dockSite3.Location = new System.Drawing.Point(5, 1);
            this.dockSite3.Margin = new System.Windows.Forms.Padding(4);
            this.dockSite3.Name = "dockSite3";
            this.dockSite3.Size = new System.Drawing.Size(1564, 0);
            this.dockSite3.TabIndex = 17;
            this.dockSite3.TabStop = false;
            // 
            // contextMenuBar1
            // 
            this.contextMenuBar1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenuBar1.IsMaximized = false;
            this.contextMenuBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tPrint,
            this.btnProjectRefresh,
            this.btnShowProps});
            this.contextMenuBar1.Location = new System.Drawing.Point(376, 350);
            this.contextMenuBar1.Margin = new System.Windows.Forms.Padding(4);
            this.contextMenuBar1.Name = "contextMenuBar1";
            this.contextMenuBar1.Size = new System.Drawing.Size(566, 25);
            this.contextMenuBar1.Stretch = true;
            this.contextMenuBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.contextMenuBar1.TabIndex = 28;
            this.contextMenuBar1.TabStop = false;
            // 
            // tPrint
            // 
            this.tPrint.Command = this.AppCommand;
            this.tPrint.CommandParameter = "print";
            this.tPrint.GlobalName = "print";
            this.tPrint.Image = ((System.Drawing.Image)(resources.GetObject("tPrint.Image")));
            this.tPrint.KeyTips = "P";
            this.tPrint.Name = "tPrint";
            this.tPrint.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlP);
            this.tPrint.Text = "&Print";
            this.tPrint.Tooltip = "Open the print dialog";
            // 
            // btnProjectRefresh
            // 
            this.btnProjectRefresh.Command = AppCommand;
            this.btnProjectRefresh.CommandParameter = "openfile";
            this.btnProjectRefresh.Image = ((System.Drawing.Image)(resources.GetObject("btnProjectRefresh.Image")));
            this.btnProjectRefresh.Name = "btnProjectRefresh";
            this.btnProjectRefresh.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlO);
            this.btnProjectRefresh.Text = "Refresh Project";
            // 
            // btnShowProps
            // 
            this.btnShowProps.CommandParameter = "";
            this.btnShowProps.Image = ((System.Drawing.Image)(resources.GetObject("btnShowProps.Image")));
            this.btnShowProps.Name = "btnShowProps";
            this.btnShowProps.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F4);
            this.btnShowProps.Text = "Refresh Project";
            // 
            // tabStrip1
            // 
            this.tabStrip1.AllowDrop = true;
            this.tabStrip1.Animate = false;
            this.tabStrip1.AutoHideSystemBox = true;
            this.tabStrip1.AutoSelectAttachedControl = true;
            this.tabStrip1.CanReorderTabs = true;
            this.tabStrip1.CloseButtonOnTabsAlwaysDisplayed = false;
            this.tabStrip1.CloseButtonOnTabsVisible = true;
            this.tabStrip1.CloseButtonPosition = DevComponents.DotNetBar.eTabCloseButtonPosition.Right;
            this.tabStrip1.CloseButtonVisible = false;
            this.tabStrip1.ColorScheme.TabItemBackgroundColorBlend.AddRange(new DevComponents.DotNetBar.BackgroundColorBlend[] {
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 1F)});
            this.tabStrip1.ColorScheme.TabItemHotBackgroundColorBlend.AddRange(new DevComponents.DotNetBar.BackgroundColorBlend[] {
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 1F)});
            this.tabStrip1.ColorScheme.TabItemSelectedBackgroundColorBlend.AddRange(new DevComponents.DotNetBar.BackgroundColorBlend[] {
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 0.45F),
            new DevComponents.DotNetBar.BackgroundColorBlend(System.Drawing.Color.Empty, 1F)});
            this.tabStrip1.ColorScheme.TabItemSelectedText = System.Drawing.Color.White;
            this.contextMenuTabs.SetContextMenuEx(this.tabStrip1, this.buttonItem1);
            this.tabStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabStrip1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabStrip1.ForeColor = System.Drawing.Color.Black;
            this.tabStrip1.Location = new System.Drawing.Point(335, 241);
            this.tabStrip1.Margin = new System.Windows.Forms.Padding(4);
            this.tabStrip1.MdiForm = this;
            this.tabStrip1.MdiTabbedDocuments = true;
            this.tabStrip1.Name = "tabStrip1";
            this.tabStrip1.SelectedTab = this.tabItem2;
            this.tabStrip1.SelectedTabFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabStrip1.Size = new System.Drawing.Size(896, 38);
            this.tabStrip1.Style = DevComponents.DotNetBar.eTabStripStyle.SimulatedTheme;
            this.tabStrip1.TabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Left;
            this.tabStrip1.TabIndex = 203;
            this.tabStrip1.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabStrip1.Tabs.Add(this.tabItem2);
            this.tabStrip1.Text = "tabStrip1";
            // tabItem2
            this.tabItem2.Name = "tabItem2";
            this.tabItem2.Text = "tabItem2";
            // 
            // bar2
            // 
            this.bar2.AccessibleDescription = "DotNetBar Bar (Bar1)";
            this.bar2.AccessibleName = "DotNetBar Bar";
            this.bar2.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.bar2.AntiAlias = true;
            this.bar2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.bar2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.bar2.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Right;
            this.bar2.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
            this.bar2.CanAutoHide = false;
            this.bar2.CanCustomize = false;
            this.bar2.CanUndock = false;
            this.bar2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bar2.DockTabStripHeight = 0;
            this.bar2.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar2.IsMaximized = false;
            this.bar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.progressBarItem1,
            this.circularProgressItem1,
            this.lblStatus1,
            this.contViewSystem,
            this.lblStatus2,
            this.lblStatus3});
            this.bar2.Location = new System.Drawing.Point(335, 772);
            this.bar2.Margin = new System.Windows.Forms.Padding(0);
            this.bar2.Name = "bar2";
            this.bar2.PaddingBottom = 2;
            this.bar2.SingleLineColor = System.Drawing.Color.Red;
            this.bar2.Size = new System.Drawing.Size(896, 32);
            this.bar2.Stretch = true;
            this.bar2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.bar2.TabIndex = 205;
            this.bar2.TabStop = false;
            // 
            // progressBarItem1
            // 
            this.progressBarItem1.BackStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBarItem1.ChunkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.progressBarItem1.ChunkGradientAngle = 0F;
            this.progressBarItem1.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.progressBarItem1.Name = "progressBarItem1";
            this.progressBarItem1.RecentlyUsed = false;
            this.progressBarItem1.Text = "123";
            this.progressBarItem1.Value = 50;
            this.progressBarItem1.Visible = false;
            this.progressBarItem1.Width = SCDropdownTreeMinWidth;
            // 
            // circularProgressItem1
            // 
            this.circularProgressItem1.Name = "circularProgressItem1";
            this.circularProgressItem1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.circularProgressItem1.ProgressColor = System.Drawing.Color.White;
            this.circularProgressItem1.Visible = false;
            // 
            // lblStatus1
            // 
            this.lblStatus1.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus1.ForeColor = System.Drawing.Color.White;
            this.lblStatus1.Name = "lblStatus1";
            this.lblStatus1.PaddingLeft = 6;
            this.lblStatus1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(97)))), ((int)(((byte)(156)))));
            this.lblStatus1.Stretch = true;
            this.lblStatus1.Text = "Status1...";
            // 
            // contViewSystem
            // 
            this.contViewSystem.BackgroundStyle.BorderBottomWidth = 1;
            this.contViewSystem.BackgroundStyle.BorderLeftWidth = 1;
            this.contViewSystem.BackgroundStyle.BorderRightWidth = 1;
            this.contViewSystem.BackgroundStyle.BorderTopWidth = 1;
            this.contViewSystem.BackgroundStyle.CornerDiameter = 2;
            this.contViewSystem.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.contViewSystem.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Right;
            this.contViewSystem.ItemSpacing = 0;
            this.contViewSystem.MinimumSize = new System.Drawing.Size(120, 0);
            this.contViewSystem.Name = "contViewSystem";
            this.contViewSystem.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.circularProgressItem2});
            this.contViewSystem.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.contViewSystem.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.contViewSystem.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // circularProgressItem2
            // 
            this.circularProgressItem2.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.circularProgressItem2.Name = "circularProgressItem2";
            this.circularProgressItem2.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.circularProgressItem2.ProgressColor = System.Drawing.Color.White;
            this.circularProgressItem2.SpokeBorderLight = System.Drawing.Color.Red;
            this.circularProgressItem2.Value = 80;
            this.circularProgressItem2.Visible = false;
            // 
            // lblStatus2
            // 
            this.lblStatus2.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus2.ForeColor = System.Drawing.Color.White;
            this.lblStatus2.Name = "lblStatus2";
            this.lblStatus2.PaddingLeft = 10;
            this.lblStatus2.Text = "Status2...";
            this.lblStatus2.Width = 75;
            // 
            // lblStatus3
            // 
            this.lblStatus3.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus3.ForeColor = System.Drawing.Color.White;
            this.lblStatus3.Name = "lblStatus3";
            this.lblStatus3.PaddingLeft = 10;
            this.lblStatus3.Text = "Status3...";
            this.lblStatus3.Width = 75;
            // 
            // labelItem2
            // 
            this.labelItem2.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelItem2.ForeColor = System.Drawing.Color.White;
            this.labelItem2.Name = "labelItem2";
            this.labelItem2.PaddingLeft = 6;
            this.labelItem2.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(97)))), ((int)(((byte)(156)))));
            this.labelItem2.Stretch = true;
            // 
            // commandBox
            // 
            this.commandBox.BackColor = System.Drawing.Color.White;
            this.commandBox.Border.Class = "TextBoxBorder";
            this.commandBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.commandBox.DisabledBackColor = System.Drawing.Color.White;
            this.commandBox.FocusHighlightEnabled = true;
            this.commandBox.ForeColor = System.Drawing.Color.Black;
            this.commandBox.Location = new System.Drawing.Point(872, 350);
            this.commandBox.Margin = new System.Windows.Forms.Padding(4);
            this.commandBox.Name = "commandBox";
            this.commandBox.PreventEnterBeep = true;
            this.commandBox.Size = new System.Drawing.Size(250, 29);
            this.commandBox.TabIndex = 208;
            this.commandBox.WatermarkText = "Quick Command ( Ctrl+Q )";
            // 
            // commandsItemPanel
            // 
            this.commandsItemPanel.AutoScroll = true;
            this.commandsItemPanel.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.commandsItemPanel.BackgroundStyle.Class = "ItemPanel";
            this.commandsItemPanel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.commandsItemPanel.ContainerControlProcessDialogKey = true;
            this.commandsItemPanel.DragDropSupport = true;
            this.commandsItemPanel.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem19});
            this.commandsItemPanel.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.commandsItemPanel.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.commandsItemPanel.Location = new System.Drawing.Point(872, 392);
            this.commandsItemPanel.Margin = new System.Windows.Forms.Padding(4);
            this.commandsItemPanel.Name = "commandsItemPanel";
            this.commandsItemPanel.ReserveLeftSpace = false;
            this.commandsItemPanel.ScrollBarAppearance = DevComponents.DotNetBar.eScrollBarAppearance.ApplicationScroll;
            this.commandsItemPanel.Size = new System.Drawing.Size(250, 104);
            this.commandsItemPanel.TabIndex = 207;
            this.commandsItemPanel.Text = "itemPanel3";
            // 
            // buttonItem19
            // 
            this.buttonItem19.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem19.Name = "buttonItem19";
            this.buttonItem19.Text = "buttonItem19";
            // 
            // buttonItem22
            // 
            this.buttonItem22.Command = this.AppCommand;
            this.buttonItem22.CommandParameter = "299";
            this.buttonItem22.Name = "buttonItem22";
            this.buttonItem22.Text = ".......";
            // 
            // commandContainer
            //            
            this.commandContainer.AllowItemResize = false;
            this.commandContainer.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.commandContainer.Name = "commandContainer";
            this.commandContainer.Visible = false;
            // 
            // licenseTimer
            // 
            this.licenseTimer.Interval = 3000;
            // 
            // autoSaveTimer
            // 
            this.autoSaveTimer.Interval = 150000;
            this.autoSaveTimer.Tag = "2.5 min";
            // 
            // activateTimer
            // 
            this.activateTimer.Interval = 1000;
            // 
            // tmrNagToSave
            // 
            this.tmrNagToSave.Interval = 120000;
            this.tmrNagToSave.Tag = "2 min";
            // 
            // tmrUpdateUI
            // 
            this.tmrUpdateUI.Interval = 800;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(335, 244);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(436, 511);
            this.panel1.TabIndex = 19;
            // 
            // controlContainerItem1
            // 
            this.controlContainerItem1.AllowItemResize = false;
            this.controlContainerItem1.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.controlContainerItem1.Name = "controlContainerItem1";
            // 
            // contextMenuTabs
            // 
            this.contextMenuTabs.AntiAlias = true;
            this.contextMenuTabs.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.contextMenuTabs.IsMaximized = false;
            this.contextMenuTabs.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem1});
            this.contextMenuTabs.Location = new System.Drawing.Point(560, 398);
            this.contextMenuTabs.Margin = new System.Windows.Forms.Padding(4);
            this.contextMenuTabs.Name = "contextMenuTabs";
            this.contextMenuTabs.Size = new System.Drawing.Size(112, 33);
            this.contextMenuTabs.Stretch = true;
            this.contextMenuTabs.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.contextMenuTabs.TabIndex = SCDropdownTreeMinWidth;
            this.contextMenuTabs.TabStop = false;
            this.contextMenuTabs.Text = "contextMenuBar3";
            // 
            // buttonItem1
            // 
            this.buttonItem1.AutoExpandOnClick = true;
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnCloseAllTabs, btnCloseAllPrintTabs});
            this.buttonItem1.Text = "tab context";
            // 
            // btnCloseAllTabs
            // 
            this.btnCloseAllTabs.Name = "btnCloseAllTabs";
            this.btnCloseAllTabs.Text = "Close Inactive";
            // 
            // btnCloseAllPrintTabs
            // 
            this.btnCloseAllPrintTabs.Name = "btnCloseAllPrintTabs";
            this.btnCloseAllPrintTabs.Text = "Close Print Pages";
            // 
            // buttonItem106
            // 
            this.buttonItem106.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem106.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem106.Image")));
            this.buttonItem106.ImagePaddingHorizontal = 16;
            this.buttonItem106.Name = "buttonItem106";
            this.buttonItem106.Text = "Text";
            // 
            // buttonItem101
            // 
            this.buttonItem101.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem101.Image")));
            this.buttonItem101.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem101.Name = "buttonItem101";
            this.buttonItem101.SubItemsExpandWidth = 14;
            this.buttonItem101.Text = "Solid Rectangle";
            // 
            // buttonItem157
            // 
            this.buttonItem157.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem157.Image")));
            this.buttonItem157.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem157.Name = "buttonItem157";
            this.buttonItem157.Text = "Re-Aim";
            // 
            // buttonItem202
            // 
            this.buttonItem202.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem202.Image")));
            this.buttonItem202.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem202.Name = "buttonItem202";
            this.buttonItem202.SubItemsExpandWidth = 14;
            this.buttonItem202.Text = "Move";
            // 
            // buttonItem203
            // 
            this.buttonItem203.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem203.Image")));
            this.buttonItem203.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem203.Name = "buttonItem203";
            this.buttonItem203.SubItemsExpandWidth = 14;
            this.buttonItem203.Text = "Move";
            // 
            // buttonItem204
            // 
            this.buttonItem204.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem204.Image")));
            this.buttonItem204.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem204.Name = "buttonItem204";
            this.buttonItem204.SubItemsExpandWidth = 14;
            this.buttonItem204.Text = "Move";
            // 
            // buttonItem205
            // 
            this.buttonItem205.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem205.Image")));
            this.buttonItem205.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem205.Name = "buttonItem205";
            this.buttonItem205.SubItemsExpandWidth = 14;
            this.buttonItem205.Text = "Move";
            // 
            // buttonItem206
            // 
            this.buttonItem206.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem206.Image")));
            this.buttonItem206.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem206.Name = "buttonItem206";
            this.buttonItem206.SubItemsExpandWidth = 14;
            this.buttonItem206.Text = "Move";
            // 
            // buttonItem207
            // 
            this.buttonItem207.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem207.Image")));
            this.buttonItem207.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem207.Name = "buttonItem207";
            this.buttonItem207.SubItemsExpandWidth = 14;
            this.buttonItem207.Text = "Move";
            // 
            // buttonItem208
            // 
            this.buttonItem208.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem208.Image")));
            this.buttonItem208.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem208.Name = "buttonItem208";
            this.buttonItem208.SubItemsExpandWidth = 14;
            this.buttonItem208.Text = "Move";
            // 
            // buttonItem31
            // 
            this.buttonItem31.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem31.CommandParameter = "100";
            this.buttonItem31.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem31.Image")));
            this.buttonItem31.ImagePaddingVertical = 3;
            this.buttonItem31.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.buttonItem31.Name = "buttonItem31";
            this.buttonItem31.SplitButton = true;
            this.buttonItem31.Stretch = true;
            this.buttonItem31.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem32,
            this.buttonItem33,
            this.buttonItem53,
            this.buttonItem54});
            this.buttonItem31.SubItemsExpandWidth = 14;
            this.buttonItem31.Text = "Place Luminaire";
            // 
            // buttonItem32
            // 
            this.buttonItem32.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem32.Image")));
            this.buttonItem32.Name = "buttonItem32";
            this.buttonItem32.Text = "Place";
            // 
            // buttonItem33
            // 
            this.buttonItem33.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem33.Image")));
            this.buttonItem33.Name = "buttonItem33";
            this.buttonItem33.Text = "Place and Orient";
            // 
            // buttonItem53
            // 
            this.buttonItem53.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem53.Image")));
            this.buttonItem53.Name = "buttonItem53";
            this.buttonItem53.Text = "Place and Aim";
            // 
            // buttonItem54
            // 
            this.buttonItem54.BeginGroup = true;
            this.buttonItem54.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem54.Image")));
            this.buttonItem54.Name = "buttonItem54";
            this.buttonItem54.Text = "Re-Aim";
            // 
            // buttonItem76
            // 
            this.buttonItem76.BeginGroup = true;
            this.buttonItem76.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem76.CommandParameter = "http://www.devcomponents.com/dotnetbar/applicationgallery/";
            this.buttonItem76.ForeColor = System.Drawing.Color.Black;
            this.buttonItem76.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem76.Image")));
            this.buttonItem76.Name = "buttonItem76";
            this.buttonItem76.Text = "Application Gallery<br/>\r\n<font color=\"Gray\">See how other developers are using Do" +
    "tNetBar in our application gallery</font>";
            // 
            // buttonItem75
            // 
            this.buttonItem75.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem75.CommandParameter = "http://www.devcomponents.com/support.aspx";
            this.buttonItem75.ForeColor = System.Drawing.Color.Black;
            this.buttonItem75.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem75.Image")));
            this.buttonItem75.Name = "buttonItem75";
            this.buttonItem75.Text = "Contact Us<br/>\r\n<font color=\"Gray\">Let us know if you need help or how we can make" +
    " DotNetBar even better.</font>";
            // 
            // buttonItem74
            // 
            this.buttonItem74.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem74.CommandParameter = "http://www.devcomponents.com/dotnetbar/movies.aspx";
            this.buttonItem74.ForeColor = System.Drawing.Color.Black;
            this.buttonItem74.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem74.Image")));
            this.buttonItem74.Name = "buttonItem74";
            this.buttonItem74.Text = "Movie Tutorials<br/>\r\n<font color=\"Gray\">Watch getting started online movie tutoria" +
    "ls</font>";
            // 
            // buttonItem73
            // 
            this.buttonItem73.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
        }
    }
}
