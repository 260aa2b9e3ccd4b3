namespace VisualControls
{
    partial class frmMain
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(frmMain));

            // numPrintCopies
            this.numPrintCopies.TabIndex = 8;
            this.numPrintCopies.Value = 1;
            this.numPrintCopies.Visible = false;

            // labelX4 (Print header)
            this.labelX4.AutoSize = true;
            this.labelX4.BackColor = System.Drawing.Color.Transparent;
            this.labelX4.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            this.labelX4.BackgroundStyle.BorderBottomWidth = 1;
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX4.ForeColor = System.Drawing.Color.Black;
            this.labelX4.Location = new System.Drawing.Point(22, 9);
            this.labelX4.Margin = new System.Windows.Forms.Padding(4);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(150, 100);
            this.labelX4.TabIndex = 7;
            this.labelX4.Text = "Print";

            // btnPrintNow
            this.btnPrintNow.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPrintNow.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnPrintNow.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrintNow.Image = ((System.Drawing.Image)(resources.GetObject("btnPrintNow.Image")));
            this.btnPrintNow.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnPrintNow.Location = new System.Drawing.Point(22, 138);
            this.btnPrintNow.Margin = new System.Windows.Forms.Padding(4);
            this.btnPrintNow.Name = "btnPrintNow";
            this.btnPrintNow.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlP);
            this.btnPrintNow.Size = new System.Drawing.Size(164, 152);
            this.btnPrintNow.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnPrintNow.TabIndex = 6;
            this.btnPrintNow.Text = "To PDF";

            // tabPrint
            this.tabPrint.AttachedControl = this.tabPnlPrint;
            this.tabPrint.Command = this.AppCommand;
            this.tabPrint.CommandParameter = "printstage";
            this.tabPrint.GlobalItem = false;
            this.tabPrint.KeyTips = "P";
            this.tabPrint.Name = "tabPrint";
            this.tabPrint.Tag = "print";
            this.tabPrint.Text = "Print";

            // tabPnlCompare
            this.tabPnlCompare.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.Tile;
            this.tabPnlCompare.Controls.Add(this.lblProjCompare);
            this.tabPnlCompare.Controls.Add(this.fileCompareDashboard1);
            this.tabPnlCompare.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPnlCompare.Location = new System.Drawing.Point(177, 39);
            this.tabPnlCompare.Margin = new System.Windows.Forms.Padding(4);
            this.tabPnlCompare.Name = "tabPnlCompare";
            this.tabPnlCompare.Size = new System.Drawing.Size(1574, 981);
            this.tabPnlCompare.TabIndex = 16;
            this.tabPnlCompare.TabItem = this.tabCompare;

            // lblProjCompare
            this.lblProjCompare.AutoSize = true;
            this.lblProjCompare.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            this.lblProjCompare.BackgroundStyle.BorderBottomWidth = 1;
            this.lblProjCompare.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblProjCompare.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProjCompare.ForeColor = System.Drawing.Color.Black;
            this.lblProjCompare.Location = new System.Drawing.Point(22, 9);
            this.lblProjCompare.Margin = new System.Windows.Forms.Padding(4);
            this.lblProjCompare.Name = "lblProjCompare";
            this.lblProjCompare.Size = new System.Drawing.Size(626, 100);
            this.lblProjCompare.TabIndex = 0;
            this.lblProjCompare.Text = "Project Comparison";

            // tabCompare
            this.tabCompare.AttachedControl = this.tabPnlCompare;
            this.tabCompare.CommandParameter = " ";
            this.tabCompare.GlobalItem = false;
            this.tabCompare.KeyTips = "C";
            this.tabCompare.Name = "tabCompare";
            this.tabCompare.Tag = "compare";
            this.tabCompare.Text = "Compare";

            // tabPnlExport
            this.tabPnlExport.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.Tile;
            this.tabPnlExport.Controls.Add(this.PanelEx2);
            this.tabPnlExport.Controls.Add(this.panelEx1);
            this.tabPnlExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPnlExport.Location = new System.Drawing.Point(177, 39);
            this.tabPnlExport.Margin = new System.Windows.Forms.Padding(4);
            this.tabPnlExport.Name = "tabPnlExport";
            this.tabPnlExport.Size = new System.Drawing.Size(1574, 981);
            this.tabPnlExport.TabIndex = 7;
            this.tabPnlExport.TabItem = this.tabExport;

            // PanelEx2
            this.PanelEx2.CanvasColor = System.Drawing.SystemColors.Control;
            this.PanelEx2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.PanelEx2.DisabledBackColor = System.Drawing.Color.Empty;
            this.PanelEx2.Dock = System.Windows.Forms.DockStyle.Left;
            this.PanelEx2.Location = new System.Drawing.Point(891, 0);
            this.PanelEx2.Margin = new System.Windows.Forms.Padding(4);
            this.PanelEx2.Name = "PanelEx2";
            this.PanelEx2.Padding = new System.Windows.Forms.Padding(18);
            this.PanelEx2.Size = new System.Drawing.Size(538, 981);
            this.PanelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.PanelEx2.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.PanelEx2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.PanelEx2.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Right;
            this.PanelEx2.Style.GradientAngle = 90;
            this.PanelEx2.TabIndex = 2;
            this.PanelEx2.Text = "PanelEx2";

            // panelEx1 (export)
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.panelEx1.Controls.Add(this.treeExport);
            this.panelEx1.Controls.Add(this.labelX15);
            this.panelEx1.Controls.Add(this.lblBackStageExport);
            this.panelEx1.Controls.Add(this.btnExportNow);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(4);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Padding = new System.Windows.Forms.Padding(18);
            this.panelEx1.Size = new System.Drawing.Size(891, 981);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Right;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            this.panelEx1.Text = "panelEx1";

            // treeExport
            this.treeExport.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.treeExport.AllowDrop = false;
            this.treeExport.AllowExternalDrop = false;
            this.treeExport.AllowUserToResizeColumns = false;
            this.treeExport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeExport.BackColor = System.Drawing.SystemColors.Window;
            this.treeExport.BackgroundStyle.Class = "TreeBorderKey";
            this.treeExport.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.treeExport.Columns.Add(this.columnHeader1);
            this.treeExport.Columns.Add(this.columnHeader2);
            this.treeExport.ColumnsVisible = false;
            this.treeExport.DoubleClickTogglesNode = false;
            this.treeExport.DragDropEnabled = false;
            this.treeExport.DragDropNodeCopyEnabled = false;
            this.treeExport.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.SquaredPlusMinus;
            this.treeExport.ExpandWidth = 16;
            this.treeExport.GridColumnLines = false;
            this.treeExport.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.treeExport.Location = new System.Drawing.Point(21, 356);
            this.treeExport.Margin = new System.Windows.Forms.Padding(4);
            this.treeExport.MultiNodeDragCountVisible = false;
            this.treeExport.MultiNodeDragDropAllowed = false;
            this.treeExport.Name = "treeExport";
            this.treeExport.NodesConnector = this.nodeConnector1;
            this.treeExport.NodeStyle = this.elementStyle1;
            this.treeExport.PathSeparator = ";";
            this.treeExport.Size = new System.Drawing.Size(398, 606);
            this.treeExport.Styles.Add(this.elementStyle1);
            this.treeExport.TabIndex = 219;
            this.treeExport.Text = "advTree1";

            // columnHeader1
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.Text = "Column";
            this.columnHeader1.Width.Absolute = 40;

            // columnHeader2
            this.columnHeader2.Editable = false;
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.StretchToFill = true;
            this.columnHeader2.Text = "Column";
            this.columnHeader2.Width.Absolute = 150;

            // nodeConnector1
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;

            // elementStyle1
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;

            // labelX15 (Pages)
            this.labelX15.BackColor = System.Drawing.Color.Transparent;
            this.labelX15.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            this.labelX15.BackgroundStyle.BorderBottomWidth = 1;
            this.labelX15.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX15.Font = new System.Drawing.Font("Tahoma", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX15.ForeColor = System.Drawing.Color.Black;
            this.labelX15.Location = new System.Drawing.Point(22, 308);
            this.labelX15.Margin = new System.Windows.Forms.Padding(4);
            this.labelX15.Name = "labelX15";
            this.labelX15.Size = new System.Drawing.Size(394, 34);
            this.labelX15.TabIndex = 218;
            this.labelX15.Text = "Pages";

            // lblBackStageExport
            this.lblBackStageExport.AutoSize = true;
            this.lblBackStageExport.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            this.lblBackStageExport.BackgroundStyle.BorderBottomWidth = 1;
            this.lblBackStageExport.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBackStageExport.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBackStageExport.ForeColor = System.Drawing.Color.Black;
            this.lblBackStageExport.Location = new System.Drawing.Point(22, 9);
            this.lblBackStageExport.Margin = new System.Windows.Forms.Padding(4);
            this.lblBackStageExport.Name = "lblBackStageExport";
            this.lblBackStageExport.Size = new System.Drawing.Size(367, 100);
            this.lblBackStageExport.TabIndex = 0;
            this.lblBackStageExport.Text = "CAD Export";

            // btnExportNow
            this.btnExportNow.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnExportNow.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnExportNow.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExportNow.Image = ((System.Drawing.Image)(resources.GetObject("btnExportNow.Image")));
            this.btnExportNow.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnExportNow.ImageTextSpacing = 8;
            this.btnExportNow.Location = new System.Drawing.Point(22, 138);
            this.btnExportNow.Margin = new System.Windows.Forms.Padding(4);
            this.btnExportNow.Name = "btnExportNow";
            this.btnExportNow.ShowSubItems = false;
            this.btnExportNow.Size = new System.Drawing.Size(164, 152);
            this.btnExportNow.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnExportNow.TabIndex = 199;
            this.btnExportNow.Text = "Export ";
            this.btnExportNow.Tooltip = "Create dwg for active layout/page";

            // tabExport
            this.tabExport.AttachedControl = this.tabPnlExport;
            this.tabExport.CommandParameter = " ";
            this.tabExport.GlobalItem = false;
            this.tabExport.KeyTips = "E";
            this.tabExport.Name = "tabExport";
            this.tabExport.Tag = "export";
            this.tabExport.Text = "Export";

            // tabPnlImport
            this.tabPnlImport.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.Tile;
            this.tabPnlImport.Controls.Add(this.panelEx3);
            this.tabPnlImport.Controls.Add(this.panelEx4);
            this.tabPnlImport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPnlImport.Location = new System.Drawing.Point(177, 39);
            this.tabPnlImport.Margin = new System.Windows.Forms.Padding(4);
            this.tabPnlImport.Name = "tabPnlImport";
            this.tabPnlImport.Size = new System.Drawing.Size(1574, 981);
            this.tabPnlImport.TabIndex = 12;
            this.tabPnlImport.TabItem = this.tabImport;

            // panelEx3
            this.panelEx3.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.panelEx3.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelEx3.Location = new System.Drawing.Point(984, 0);
            this.panelEx3.Margin = new System.Windows.Forms.Padding(4);
            this.panelEx3.Name = "panelEx3";
            this.panelEx3.Padding = new System.Windows.Forms.Padding(18);
            this.panelEx3.Size = new System.Drawing.Size(538, 981);
            this.panelEx3.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx3.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.panelEx3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx3.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Right;
            this.panelEx3.Style.GradientAngle = 90;
            this.panelEx3.TabIndex = 2;
            this.panelEx3.Text = "panelEx3";

            // panelEx4
            this.panelEx4.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx4.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.panelEx4.Controls.Add(this.btnImport5);
            this.panelEx4.Controls.Add(this.btnImport4);
            this.panelEx4.Controls.Add(this.btnImport2);
            this.panelEx4.Controls.Add(this.btnImport3);
            this.panelEx4.Controls.Add(this.btnImport1);
            this.panelEx4.Controls.Add(this.lblBackStageImport);
            this.panelEx4.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx4.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelEx4.Location = new System.Drawing.Point(0, 0);
            this.panelEx4.Margin = new System.Windows.Forms.Padding(4);
            this.panelEx4.Name = "panelEx4";
            this.panelEx4.Padding = new System.Windows.Forms.Padding(18);
            this.panelEx4.Size = new System.Drawing.Size(984, 981);
            this.panelEx4.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx4.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.panelEx4.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx4.Style.BorderSide = DevComponents.DotNetBar.eBorderSide.Right;
            this.panelEx4.Style.GradientAngle = 90;
            this.panelEx4.TabIndex = 1;
            this.panelEx4.Text = "panelEx4";

            // btnImport5 (lighting)
            this.btnImport5.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImport5.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnImport5.CommandParameter = "importVisual";
            this.btnImport5.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImport5.Image = ((System.Drawing.Image)(resources.GetObject("btnImport5.Image")));
            this.btnImport5.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnImport5.Location = new System.Drawing.Point(712, 138);
            this.btnImport5.Margin = new System.Windows.Forms.Padding(4);
            this.btnImport5.Name = "btnImport5";
            this.btnImport5.Size = new System.Drawing.Size(164, 152);
            this.btnImport5.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnImport5.TabIndex = 203;
            this.btnImport5.Text = "Lighting";

            // btnImport4 (controls)
            this.btnImport4.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImport4.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnImport4.CommandParameter = "importProject";
            this.btnImport4.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImport4.Image = ((System.Drawing.Image)(resources.GetObject("btnImport4.Image")));
            this.btnImport4.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnImport4.Location = new System.Drawing.Point(540, 138);
            this.btnImport4.Margin = new System.Windows.Forms.Padding(4);
            this.btnImport4.Name = "btnImport4";
            this.btnImport4.Size = new System.Drawing.Size(164, 152);
            this.btnImport4.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnImport4.TabIndex = 202;
            this.btnImport4.Text = "Controls";

            // btnImport2 (image)
            this.btnImport2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImport2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnImport2.CommandParameter = "PlaceImage";
            this.btnImport2.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImport2.Image = ((System.Drawing.Image)(resources.GetObject("btnImport2.Image")));
            this.btnImport2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnImport2.Location = new System.Drawing.Point(195, 138);
            this.btnImport2.Margin = new System.Windows.Forms.Padding(4);
            this.btnImport2.Name = "btnImport2";
            this.btnImport2.Size = new System.Drawing.Size(164, 152);
            this.btnImport2.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnImport2.TabIndex = 200;
            this.btnImport2.Tag = "image";
            this.btnImport2.Text = "Image";

            // btnImport3 (pdf)
            this.btnImport3.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImport3.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnImport3.CommandParameter = "PlaceImageOrPacket";
            this.btnImport3.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImport3.Image = ((System.Drawing.Image)(resources.GetObject("btnImport3.Image")));
            this.btnImport3.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnImport3.Location = new System.Drawing.Point(368, 138);
            this.btnImport3.Margin = new System.Windows.Forms.Padding(4);
            this.btnImport3.Name = "btnImport3";
            this.btnImport3.Size = new System.Drawing.Size(164, 152);
            this.btnImport3.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnImport3.TabIndex = 201;
            this.btnImport3.Tag = "";
            this.btnImport3.Text = "PDF";

            // btnImport1 (drawing)
            this.btnImport1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImport1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnImport1.CommandParameter = "ImportCAD";
            this.btnImport1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImport1.Image = ((System.Drawing.Image)(resources.GetObject("btnImport1.Image")));
            this.btnImport1.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnImport1.Location = new System.Drawing.Point(22, 138);
            this.btnImport1.Margin = new System.Windows.Forms.Padding(4);
            this.btnImport1.Name = "btnImport1";
            this.btnImport1.Size = new System.Drawing.Size(164, 152);
            this.btnImport1.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnImport1.TabIndex = 199;
            this.btnImport1.Text = "Drawing";

            // lblBackStageImport
            this.lblBackStageImport.AutoSize = true;
            this.lblBackStageImport.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            this.lblBackStageImport.BackgroundStyle.BorderBottomWidth = 1;
            this.lblBackStageImport.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBackStageImport.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBackStageImport.ForeColor = System.Drawing.Color.Black;
            this.lblBackStageImport.Location = new System.Drawing.Point(22, 9);
            this.lblBackStageImport.Margin = new System.Windows.Forms.Padding(4);
            this.lblBackStageImport.Name = "lblBackStageImport";
            this.lblBackStageImport.Size = new System.Drawing.Size(218, 100);
            this.lblBackStageImport.TabIndex = 0;
            this.lblBackStageImport.Text = "Import";

            // tabImport
            this.tabImport.AttachedControl = this.tabPnlImport;
            this.tabImport.CommandParameter = " ";
            this.tabImport.GlobalItem = false;
            this.tabImport.KeyTips = "I";
            this.tabImport.Name = "tabImport";
            this.tabImport.Tag = "import";
            this.tabImport.Text = "Import";

            // tabPnlProject
            this.tabPnlProject.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.Tile;
            this.tabPnlProject.Controls.Add(this.lblProject);
            this.tabPnlProject.Controls.Add(this.projectDashboard1);
            this.tabPnlProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPnlProject.Location = new System.Drawing.Point(177, 39);
            this.tabPnlProject.Margin = new System.Windows.Forms.Padding(4);
            this.tabPnlProject.Name = "tabPnlProject";
            this.tabPnlProject.Size = new System.Drawing.Size(1574, 981);
            this.tabPnlProject.TabIndex = 8;
            this.tabPnlProject.TabItem = this.tabProject;

            // lblProject
            this.lblProject.AutoSize = true;
            this.lblProject.BackColor = System.Drawing.Color.Transparent;
            this.lblProject.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            this.lblProject.BackgroundStyle.BorderBottomWidth = 1;
            this.lblProject.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblProject.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProject.ForeColor = System.Drawing.Color.Black;
            this.lblProject.Location = new System.Drawing.Point(22, 9);
            this.lblProject.Margin = new System.Windows.Forms.Padding(4);
            this.lblProject.Name = "lblProject";
            this.lblProject.Size = new System.Drawing.Size(223, 100);
            this.lblProject.TabIndex = 222;
            this.lblProject.Text = "Project";

            // projectDashboard1
            this.projectDashboard1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.projectDashboard1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.projectDashboard1.BackColor = System.Drawing.Color.FromArgb(45, 45, 48);
            this.projectDashboard1.EnableEvents = true;
            this.projectDashboard1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.projectDashboard1.ForeColor = System.Drawing.Color.White;
            this.projectDashboard1.Location = new System.Drawing.Point(22, 120);
            this.projectDashboard1.Margin = new System.Windows.Forms.Padding(0);
            this.projectDashboard1.Name = "projectDashboard1";
            this.projectDashboard1.Size = new System.Drawing.Size(1548, 852);
            this.projectDashboard1.TabIndex = 3;

            // tabProject
            this.tabProject.AttachedControl = this.tabPnlProject;
            this.tabProject.Command = this.AppCommand;
            this.tabProject.CommandParameter = "project";
            this.tabProject.GlobalItem = false;
            this.tabProject.KeyTips = "R";
            this.tabProject.Name = "tabProject";
            this.tabProject.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F12);
            this.tabProject.Tag = "info";
            this.tabProject.Text = "Project";

            // tabPnlPurge
            this.tabPnlPurge.Controls.Add(this.labelX14);
            this.tabPnlPurge.Controls.Add(this.labelX13);
            this.tabPnlPurge.Controls.Add(this.labelX12);
            this.tabPnlPurge.Controls.Add(this.labelX11);
            this.tabPnlPurge.Controls.Add(this.labelX10);
            this.tabPnlPurge.Controls.Add(this.labelX8);
            this.tabPnlPurge.Controls.Add(this.btnDoPurge);
            this.tabPnlPurge.Controls.Add(this.chkAllCuts);
            this.tabPnlPurge.Controls.Add(this.chkAllImages);
            this.tabPnlPurge.Controls.Add(this.chkUnreferencedCuts);
            this.tabPnlPurge.Controls.Add(this.chkPDFOriginals);
            this.tabPnlPurge.Controls.Add(this.chkProductImages);
            this.tabPnlPurge.Controls.Add(this.chkUnusedProducts);
            this.tabPnlPurge.Controls.Add(this.labelX5);
            this.tabPnlPurge.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPnlPurge.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPnlPurge.Location = new System.Drawing.Point(177, 39);
            this.tabPnlPurge.Margin = new System.Windows.Forms.Padding(4);
            this.tabPnlPurge.Name = "tabPnlPurge";
            this.tabPnlPurge.Size = new System.Drawing.Size(1574, 981);
            this.tabPnlPurge.TabIndex = 0;
            this.tabPnlPurge.TabItem = this.tabPurge;

            // labelX14
            this.labelX14.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX14.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX14.Location = new System.Drawing.Point(56, 380);
            this.labelX14.Margin = new System.Windows.Forms.Padding(4);
            this.labelX14.Name = "labelX14";
            this.labelX14.Size = new System.Drawing.Size(816, 34);
            this.labelX14.TabIndex = 236;
            this.labelX14.Text = "WARNING! removes all product specsheets in project ";

            // labelX13
            this.labelX13.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX13.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX13.Location = new System.Drawing.Point(54, 532);
            this.labelX13.Margin = new System.Windows.Forms.Padding(4);
            this.labelX13.Name = "labelX13";
            this.labelX13.Size = new System.Drawing.Size(816, 34);
            this.labelX13.TabIndex = 235;
            this.labelX13.Text = "WARNING! removes all inserted background images leaving only an outline of their" +
    " placement";

            // labelX12
            this.labelX12.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX12.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX12.Location = new System.Drawing.Point(54, 456);
            this.labelX12.Margin = new System.Windows.Forms.Padding(4);
            this.labelX12.Name = "labelX12";
            this.labelX12.Size = new System.Drawing.Size(795, 34);
            this.labelX12.TabIndex = 234;
            this.labelX12.Text = "Removes source pdf files but leaves the raster copy this is displayed";

            // labelX11
            this.labelX11.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX11.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX11.Location = new System.Drawing.Point(54, 303);
            this.labelX11.Margin = new System.Windows.Forms.Padding(4);
            this.labelX11.Name = "labelX11";
            this.labelX11.Size = new System.Drawing.Size(795, 34);
            this.labelX11.TabIndex = 233;
            this.labelX11.Text = "Removes specsheets that may have been downloaded but are not currently referenced" +
    "";

            // labelX10
            this.labelX10.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX10.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX10.Location = new System.Drawing.Point(54, 226);
            this.labelX10.Margin = new System.Windows.Forms.Padding(4);
            this.labelX10.Name = "labelX10";
            this.labelX10.Size = new System.Drawing.Size(654, 34);
            this.labelX10.TabIndex = 232;
            this.labelX10.Text = "Removes all product images, images can be recovered using product update";

            // labelX8
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX8.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX8.Location = new System.Drawing.Point(54, 150);
            this.labelX8.Margin = new System.Windows.Forms.Padding(4);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(654, 34);
            this.labelX8.TabIndex = 231;
            this.labelX8.Text = "Removes all product files for products with 0 quantity";

            // btnDoPurge
            this.btnDoPurge.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDoPurge.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDoPurge.CommandParameter = "";
            this.btnDoPurge.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDoPurge.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnDoPurge.Location = new System.Drawing.Point(24, 590);
            this.btnDoPurge.Margin = new System.Windows.Forms.Padding(4);
            this.btnDoPurge.Name = "btnDoPurge";
            this.btnDoPurge.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlO);
            this.btnDoPurge.Size = new System.Drawing.Size(164, 152);
            this.btnDoPurge.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.btnDoPurge.TabIndex = 230;
            this.btnDoPurge.Text = "Purge";

            // chkAllCuts
            this.chkAllCuts.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAllCuts.Location = new System.Drawing.Point(24, 345);
            this.chkAllCuts.Margin = new System.Windows.Forms.Padding(4);
            this.chkAllCuts.Name = "chkAllCuts";
            this.chkAllCuts.Size = new System.Drawing.Size(684, 34);
            this.chkAllCuts.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.chkAllCuts.TabIndex = 229;
            this.chkAllCuts.Text = "All Specsheets (Destructive)";

            // chkAllImages
            this.chkAllImages.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAllImages.Location = new System.Drawing.Point(22, 498);
            this.chkAllImages.Margin = new System.Windows.Forms.Padding(4);
            this.chkAllImages.Name = "chkAllImages";
            this.chkAllImages.Size = new System.Drawing.Size(686, 34);
            this.chkAllImages.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.chkAllImages.TabIndex = 228;
            this.chkAllImages.Text = "All Images (Destructive)";

            // chkUnreferencedCuts
            this.chkUnreferencedCuts.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkUnreferencedCuts.Location = new System.Drawing.Point(24, 268);
            this.chkUnreferencedCuts.Margin = new System.Windows.Forms.Padding(4);
            this.chkUnreferencedCuts.Name = "chkUnreferencedCuts";
            this.chkUnreferencedCuts.Size = new System.Drawing.Size(684, 34);
            this.chkUnreferencedCuts.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.chkUnreferencedCuts.TabIndex = 227;
            this.chkUnreferencedCuts.Text = "Unreferenced Specsheets";

            // chkPDFOriginals
            this.chkPDFOriginals.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkPDFOriginals.Location = new System.Drawing.Point(22, 422);
            this.chkPDFOriginals.Margin = new System.Windows.Forms.Padding(4);
            this.chkPDFOriginals.Name = "chkPDFOriginals";
            this.chkPDFOriginals.Size = new System.Drawing.Size(686, 34);
            this.chkPDFOriginals.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.chkPDFOriginals.TabIndex = 226;
            this.chkPDFOriginals.Text = "PDF Background Originals";

            // chkProductImages
            this.chkProductImages.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkProductImages.Location = new System.Drawing.Point(22, 192);
            this.chkProductImages.Margin = new System.Windows.Forms.Padding(4);
            this.chkProductImages.Name = "chkProductImages";
            this.chkProductImages.Size = new System.Drawing.Size(686, 34);
            this.chkProductImages.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.chkProductImages.TabIndex = 225;
            this.chkProductImages.Text = "Product Images";

            // chkUnusedProducts
            this.chkUnusedProducts.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkUnusedProducts.Location = new System.Drawing.Point(22, 116);
            this.chkUnusedProducts.Margin = new System.Windows.Forms.Padding(4);
            this.chkUnusedProducts.Name = "chkUnusedProducts";
            this.chkUnusedProducts.Size = new System.Drawing.Size(686, 34);
            this.chkUnusedProducts.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.chkUnusedProducts.TabIndex = 224;
            this.chkUnusedProducts.Text = "Unused Products";

            // labelX5 (Purge)
            this.labelX5.AutoSize = true;
            this.labelX5.BackColor = System.Drawing.Color.Transparent;
            this.labelX5.BackgroundStyle.BorderBottomColor = System.Drawing.Color.Gray;
            this.labelX5.BackgroundStyle.BorderBottomWidth = 1;
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new System.Drawing.Font("Segoe UI", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelX5.ForeColor = System.Drawing.Color.Black;
            this.labelX5.Location = new System.Drawing.Point(24, 9);
            this.labelX5.Margin = new System.Windows.Forms.Padding(4);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(189, 100);
            this.labelX5.TabIndex = 223;
            this.labelX5.Text = "Purge";

            // tabPurge
            this.tabPurge.AttachedControl = this.tabPnlPurge;
            this.tabPurge.GlobalItem = false;
            this.tabPurge.KeyTips = "U";
            this.tabPurge.Name = "tabPurge";
            this.tabPurge.Tag = "purge";
            this.tabPurge.Text = "Purge";

            // tabPnlSave
            this.tabPnlSave.BackgroundImagePosition = DevComponents.DotNetBar.eStyleBackgroundImage.Tile;
            this.tabPnlSave.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPnlSave.Location = new System.Drawing.Point(151, 52);
            this.tabPnlSave.Margin = new System.Windows.Forms.Padding(4);
            this.tabPnlSave.Name = "tabPnlSave";
            this.tabPnlSave.Size = new System.Drawing.Size(1421, 791);
            this.tabPnlSave.TabIndex = 10;
            this.tabPnlSave.TabItem = this.tabSave;

            // tabSave
            this.tabSave.AttachedControl = this.tabPnlSave;
            this.tabSave.Command = this.AppCommand;
            this.tabSave.CommandParameter = "savefile";
            this.tabSave.GlobalItem = false;
            this.tabSave.KeyTips = "S";
            this.tabSave.Name = "tabSave";
            this.tabSave.Tag = "save";
            this.tabSave.Text = "Save";

            // superTabControlPanel1
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(201, 39);
            this.superTabControlPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(1568, 1022);
            this.superTabControlPanel1.TabIndex = 0;
            this.superTabControlPanel1.TabItem = this.tabExit;

            // tabExit
            this.tabExit.AttachedControl = this.superTabControlPanel1;
            this.tabExit.GlobalItem = false;
            this.tabExit.Name = "tabExit";
            this.tabExit.Tag = "exit";
            this.tabExit.Text = "Exit";

            // menuFileContainer
            this.menuFileContainer.BackgroundStyle.Class = "RibbonFileMenuContainer";
            this.menuFileContainer.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileContainer.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.menuFileContainer.Name = "menuFileContainer";
            this.menuFileContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] { this.menuFileTwoColumnContainer, this.menuFileBottomContainer });
            this.menuFileContainer.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileContainer.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;

            // menuFileTwoColumnContainer
            this.menuFileTwoColumnContainer.BackgroundStyle.Class = "RibbonFileMenuTwoColumnContainer";
            this.menuFileTwoColumnContainer.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileTwoColumnContainer.BackgroundStyle.PaddingBottom = 2;
            this.menuFileTwoColumnContainer.BackgroundStyle.PaddingLeft = 2;
            this.menuFileTwoColumnContainer.BackgroundStyle.PaddingRight = 2;
            this.menuFileTwoColumnContainer.BackgroundStyle.PaddingTop = 2;
            this.menuFileTwoColumnContainer.ItemSpacing = 0;
            this.menuFileTwoColumnContainer.Name = "menuFileTwoColumnContainer";
            this.menuFileTwoColumnContainer.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] { this.menuFileItems, this.menuFileMRU });
            this.menuFileTwoColumnContainer.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileTwoColumnContainer.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;

            // menuFileItems
            this.menuFileItems.BackgroundStyle.Class = "RibbonFileMenuColumnOneContainer";
            this.menuFileItems.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileItems.ItemSpacing = 5;
            this.menuFileItems.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.menuFileItems.MinimumSize = new System.Drawing.Size(120, 0);
            this.menuFileItems.Name = "menuFileItems";
            this.menuFileItems.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem20,
            this.buttonItem21,
            this.buttonFileSaveAs,
            this.buttonItem23,
            this.buttonItem24,
            this.buttonItem25});
            this.menuFileItems.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.menuFileItems.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;

            // buttonItem20
            this.buttonItem20.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem20.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem20.Image")));
            this.buttonItem20.ImageSmall = ((System.Drawing.Image)(resources.GetObject("buttonItem20.ImageSmall")));
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.SubItemsExpandWidth = 24;
            this.buttonItem20.Text = "&New";

            // buttonItem21
            this.buttonItem21.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem21.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem21.Image")));
            this.buttonItem21.Name = "buttonItem21";
            this.buttonItem21.SubItemsExpandWidth = 24;
            this.buttonItem21.Text = "&Open...";

            // buttonFileSaveAs
            this.buttonFileSaveAs.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonFileSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("buttonFileSaveAs.Image")));
            this.buttonFileSaveAs.ImageSmall = ((System.Drawing.Image)(resources.GetObject("buttonFileSaveAs.ImageSmall")));
            this.buttonFileSaveAs.Name = "buttonFileSaveAs";
            this.buttonFileSaveAs.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] { this.itemContainer12 });
            this.buttonFileSaveAs.SubItemsExpandWidth = 24;
            this.buttonFileSaveAs.Text = "&Save As...";

            // itemContainer12
            this.itemContainer12.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer12.ItemSpacing = 4;
            this.itemContainer12.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer12.MinimumSize = new System.Drawing.Size(SCDropdownTreeMinWidth, 256);
            this.itemContainer12.Name = "itemContainer12";
            this.itemContainer12.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1,
            this.buttonItem56,
            this.buttonItem57,
            this.buttonItem58,
            this.buttonItem59});
            this.itemContainer12.TitleMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer12.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;

            // labelItem1
            this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.Etched;
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingBottom = 5;
            this.labelItem1.PaddingLeft = 5;
            this.labelItem1.PaddingRight = 5;
            this.labelItem1.PaddingTop = 5;
            this.labelItem1.Text = "<b>Save a copy of the document</b>";

            // buttonItem56
            this.buttonItem56.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem56.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem56.Image")));
            this.buttonItem56.Name = "buttonItem56";
            this.buttonItem56.Text = "<b>&Rich Text Document</b>\r\n<div padding=\"0,0,4,0\" width=\"170\">Save the document" +
                " in the default file format.</div>";

            // buttonItem57
            this.buttonItem57.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem57.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem57.Image")));
            this.buttonItem57.Name = "buttonItem57";
            this.buttonItem57.Text = "<b>Document &Template</b>\r\n<div padding=\"0,0,4,0\" width=\"170\">Save as a template" +
                " that can be used to format future documents.</div>";

            // buttonItem58
            this.buttonItem58.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem58.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem58.Image")));
            this.buttonItem58.Name = "buttonItem58";
            this.buttonItem58.Text = "<b>&Find add-ins for other formats</b>\r\n<div padding=\"0,0,4,0\" width=\"180\">Lear" +
                "n about add-ins to save to other formats such as PDF or XPS.</div>";

            // buttonItem59
            this.buttonItem59.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem59.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem59.Image")));
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.Text = "<b>&Other Formats</b>\r\n<div padding=\"0,0,4,0\" width=\"170\">Open the Save As dialo" +
                "g box to select from all possible file types.</div>";

            // buttonItem23
            this.buttonItem23.BeginGroup = true;
            this.buttonItem23.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
        }
    }
}
