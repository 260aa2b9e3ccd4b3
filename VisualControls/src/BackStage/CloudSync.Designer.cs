namespace VisualControls.BackStage
{
    partial class CloudSync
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloudSync));
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.lblStatus = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.pnlRequirements = new DevComponents.DotNetBar.PanelEx();
            this.checkBoxX2 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkProductsInRooms = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkProjectInfo = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblProgressStatus = new DevComponents.DotNetBar.LabelX();
            this.btnUpload = new DevComponents.DotNetBar.ButtonX();
            this.progessUpload = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.pnlQrCode = new DevComponents.DotNetBar.PanelEx();
            this.datePickQR = new DevComponents.Editors.DateTimeAdv.DateTimeInput();
            this.lblQrExpire = new DevComponents.DotNetBar.LabelX();
            this.btnAddQR = new DevComponents.DotNetBar.ButtonX();
            this.btnPreviousQR = new DevComponents.DotNetBar.ButtonX();
            this.btnNextQR = new DevComponents.DotNetBar.ButtonX();
            this.imgQR = new System.Windows.Forms.PictureBox();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.btnDebug = new DevComponents.DotNetBar.ButtonX();
            this.txtErrorMessages = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblErrors = new DevComponents.DotNetBar.LabelX();
            this.lblCompletionTime = new DevComponents.DotNetBar.LabelX();
            this.btnSelectDesigns = new DevComponents.DotNetBar.ButtonX();
            this.lblSignedIn = new DevComponents.DotNetBar.LabelX();
            this.btnChangeEnv = new DevComponents.DotNetBar.ButtonX();
            this.btnCopyQRToClipboard = new DevComponents.DotNetBar.ButtonX();
            this.drpQrKind = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboItem3 = new DevComponents.Editors.ComboItem();
            this.comboItem4 = new DevComponents.Editors.ComboItem();
            this.lblQrKind = new DevComponents.DotNetBar.LabelX();
            this.drpQrExpireKind = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboItem1 = new DevComponents.Editors.ComboItem();
            this.comboItem2 = new DevComponents.Editors.ComboItem();
            this.lblQrDate = new DevComponents.DotNetBar.LabelX();
            this.pnlRequirements.SuspendLayout();
            this.pnlQrCode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.datePickQR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgQR)).BeginInit();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(3, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(884, 67);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = resources.GetString("labelX1.Text");
            this.labelX1.WordWrap = true;
            // 
            // lblStatus
            // 
            // 
            // 
            // 
            this.lblStatus.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStatus.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(4, 64);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(811, 29);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Status - Not Uploaded";
            // 
            // labelX2
            // 
            // 
            // 
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(43, -14);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(205, 29);
            this.labelX2.TabIndex = 2;
            this.labelX2.Text = "Requirements";
            // 
            // pnlRequirements
            // 
            this.pnlRequirements.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlRequirements.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlRequirements.Controls.Add(this.checkBoxX2);
            this.pnlRequirements.Controls.Add(this.chkProductsInRooms);
            this.pnlRequirements.Controls.Add(this.chkProjectInfo);
            this.pnlRequirements.Controls.Add(this.labelX2);
            this.pnlRequirements.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlRequirements.Location = new System.Drawing.Point(293, 483);
            this.pnlRequirements.Name = "pnlRequirements";
            this.pnlRequirements.Size = new System.Drawing.Size(108, 51);
            this.pnlRequirements.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlRequirements.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlRequirements.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlRequirements.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlRequirements.Style.GradientAngle = 90;
            this.pnlRequirements.TabIndex = 3;
            this.pnlRequirements.Visible = false;
            // 
            // checkBoxX2
            // 
            // 
            // 
            // 
            this.checkBoxX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxX2.Location = new System.Drawing.Point(3, 64);
            this.checkBoxX2.Name = "checkBoxX2";
            this.checkBoxX2.Size = new System.Drawing.Size(302, 39);
            this.checkBoxX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.checkBoxX2.TabIndex = 2;
            this.checkBoxX2.Text = "Other TBD Requirements";
            // 
            // chkProductsInRooms
            // 
            // 
            // 
            // 
            this.chkProductsInRooms.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkProductsInRooms.Location = new System.Drawing.Point(3, 35);
            this.chkProductsInRooms.Name = "chkProductsInRooms";
            this.chkProductsInRooms.Size = new System.Drawing.Size(302, 39);
            this.chkProductsInRooms.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkProductsInRooms.TabIndex = 1;
            this.chkProductsInRooms.Text = "Products In Rooms";
            // 
            // chkProjectInfo
            // 
            // 
            // 
            // 
            this.chkProjectInfo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkProjectInfo.Location = new System.Drawing.Point(3, 9);
            this.chkProjectInfo.Name = "chkProjectInfo";
            this.chkProjectInfo.Size = new System.Drawing.Size(302, 39);
            this.chkProjectInfo.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkProjectInfo.TabIndex = 0;
            this.chkProjectInfo.Text = "Project Information";
            // 
            // lblProgressStatus
            // 
            // 
            // 
            // 
            this.lblProgressStatus.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblProgressStatus.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.lblProgressStatus.Location = new System.Drawing.Point(476, 95);
            this.lblProgressStatus.Name = "lblProgressStatus";
            this.lblProgressStatus.Size = new System.Drawing.Size(195, 18);
            this.lblProgressStatus.TabIndex = 7;
            this.lblProgressStatus.Text = "Status";
            this.lblProgressStatus.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // btnUpload
            // 
            this.btnUpload.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnUpload.Location = new System.Drawing.Point(41, 113);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(199, 36);
            this.btnUpload.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnUpload.TabIndex = 8;
            this.btnUpload.Text = "Upload Project";
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // progessUpload
            // 
            // 
            // 
            // 
            this.progessUpload.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progessUpload.Location = new System.Drawing.Point(293, 113);
            this.progessUpload.Name = "progessUpload";
            this.progessUpload.Size = new System.Drawing.Size(380, 24);
            this.progessUpload.TabIndex = 9;
            this.progessUpload.Text = "progressBarX1";
            // 
            // pnlQrCode
            // 
            this.pnlQrCode.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlQrCode.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlQrCode.Controls.Add(this.lblQrDate);
            this.pnlQrCode.Controls.Add(this.drpQrKind);
            this.pnlQrCode.Controls.Add(this.lblQrKind);
            this.pnlQrCode.Controls.Add(this.drpQrExpireKind);
            this.pnlQrCode.Controls.Add(this.btnCopyQRToClipboard);
            this.pnlQrCode.Controls.Add(this.datePickQR);
            this.pnlQrCode.Controls.Add(this.lblQrExpire);
            this.pnlQrCode.Controls.Add(this.btnAddQR);
            this.pnlQrCode.Controls.Add(this.btnPreviousQR);
            this.pnlQrCode.Controls.Add(this.btnNextQR);
            this.pnlQrCode.Controls.Add(this.imgQR);
            this.pnlQrCode.Controls.Add(this.labelX3);
            this.pnlQrCode.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlQrCode.Location = new System.Drawing.Point(4, 155);
            this.pnlQrCode.Name = "pnlQrCode";
            this.pnlQrCode.Size = new System.Drawing.Size(279, 464);
            this.pnlQrCode.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlQrCode.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlQrCode.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlQrCode.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlQrCode.Style.GradientAngle = 90;
            this.pnlQrCode.TabIndex = 10;
            // 
            // datePickQR
            // 
            // 
            // 
            // 
            this.datePickQR.BackgroundStyle.Class = "DateTimeInputBackground";
            this.datePickQR.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.datePickQR.ButtonDropDown.Shortcut = DevComponents.DotNetBar.eShortcut.AltDown;
            this.datePickQR.ButtonDropDown.Visible = true;
            // 
            // 
            // 
            this.datePickQR.IsPopupCalendarOpen = false;
            this.datePickQR.Location = new System.Drawing.Point(12, 423);
            // 
            // 
            // 
            // 
            // 
            // 
            this.datePickQR.MonthCalendar.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.datePickQR.MonthCalendar.CalendarDimensions = new System.Drawing.Size(1, 1);
            this.datePickQR.MonthCalendar.ClearButtonVisible = true;
            // 
            // 
            // 
            this.datePickQR.MonthCalendar.CommandsBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.datePickQR.MonthCalendar.CommandsBackgroundStyle.BackColorGradientAngle = 90;
            this.datePickQR.MonthCalendar.CommandsBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.datePickQR.MonthCalendar.CommandsBackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.datePickQR.MonthCalendar.CommandsBackgroundStyle.BorderTopColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.datePickQR.MonthCalendar.CommandsBackgroundStyle.BorderTopWidth = 1;
            this.datePickQR.MonthCalendar.CommandsBackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.datePickQR.MonthCalendar.DisplayMonth = new System.DateTime(2023, 5, 1, 0, 0, 0, 0);
            // 
            // 
            // 
            this.datePickQR.MonthCalendar.NavigationBackgroundStyle.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.datePickQR.MonthCalendar.NavigationBackgroundStyle.BackColorGradientAngle = 90;
            this.datePickQR.MonthCalendar.NavigationBackgroundStyle.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.datePickQR.MonthCalendar.NavigationBackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.datePickQR.MonthCalendar.TodayButtonVisible = true;
            this.datePickQR.Name = "datePickQR";
            this.datePickQR.Size = new System.Drawing.Size(255, 25);
            this.datePickQR.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.datePickQR.TabIndex = 9;
            this.datePickQR.TextChanged += new System.EventHandler(this.datePickQR_TextChanged);
            // 
            // lblQrExpire
            // 
            // 
            // 
            // 
            this.lblQrExpire.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblQrExpire.Location = new System.Drawing.Point(12, 339);
            this.lblQrExpire.Name = "lblQrExpire";
            this.lblQrExpire.Size = new System.Drawing.Size(200, 29);
            this.lblQrExpire.TabIndex = 8;
            this.lblQrExpire.Text = "Disable Grant Temporary Access";
            // 
            // btnAddQR
            // 
            this.btnAddQR.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddQR.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnAddQR.Location = new System.Drawing.Point(211, 14);
            this.btnAddQR.Name = "btnAddQR";
            this.btnAddQR.Size = new System.Drawing.Size(26, 26);
            this.btnAddQR.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnAddQR.Symbol = "\uF055";
            this.btnAddQR.TabIndex = 7;
            this.btnAddQR.Tooltip = "Create a new access code";
            this.btnAddQR.Click += new System.EventHandler(this.btnAddQR_Click);
            // 
            // btnPreviousQR
            // 
            this.btnPreviousQR.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPreviousQR.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnPreviousQR.Location = new System.Drawing.Point(5, 121);
            this.btnPreviousQR.Name = "btnPreviousQR";
            this.btnPreviousQR.Size = new System.Drawing.Size(26, 23);
            this.btnPreviousQR.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPreviousQR.Symbol = "\uF053";
            this.btnPreviousQR.TabIndex = 6;
            this.btnPreviousQR.Click += new System.EventHandler(this.btnPreviousQR_Click);
            // 
            // btnNextQR
            // 
            this.btnNextQR.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNextQR.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnNextQR.Location = new System.Drawing.Point(243, 121);
            this.btnNextQR.Name = "btnNextQR";
            this.btnNextQR.Size = new System.Drawing.Size(26, 23);
            this.btnNextQR.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNextQR.Symbol = "\uF054";
            this.btnNextQR.TabIndex = 5;
            this.btnNextQR.Click += new System.EventHandler(this.btnNextQR_Click);
            // 
            // imgQR
            // 
            this.imgQR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.imgQR.Location = new System.Drawing.Point(37, 46);
            this.imgQR.Name = "imgQR";
            this.imgQR.Size = new System.Drawing.Size(200, 200);
            this.imgQR.TabIndex = 4;
            this.imgQR.TabStop = false;
            this.imgQR.Click += new System.EventHandler(this.imgQR_Click);
            this.imgQR.MouseEnter += new System.EventHandler(this.imgQR_MouseEnter);
            this.imgQR.MouseLeave += new System.EventHandler(this.imgQR_MouseLeave);
            // 
            // labelX3
            // 
            // 
            // 
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX3.Location = new System.Drawing.Point(37, 11);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(151, 29);
            this.labelX3.TabIndex = 3;
            this.labelX3.Text = "Site Access QR Code";
            // 
            // btnDebug
            // 
            this.btnDebug.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDebug.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDebug.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnDebug.Location = new System.Drawing.Point(921, 671);
            this.btnDebug.Name = "btnDebug";
            this.btnDebug.Size = new System.Drawing.Size(48, 23);
            this.btnDebug.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDebug.TabIndex = 24;
            this.btnDebug.Text = "Debug";
            this.btnDebug.Visible = false;
            this.btnDebug.VisibleChanged += new System.EventHandler(this.btnDebug_VisibleChanged);
            this.btnDebug.Click += new System.EventHandler(this.btnDebug_Click);
            // 
            // txtErrorMessages
            // 
            this.txtErrorMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.txtErrorMessages.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtErrorMessages.Border.Class = "TextBoxBorder";
            this.txtErrorMessages.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtErrorMessages.DisabledBackColor = System.Drawing.Color.White;
            this.txtErrorMessages.ForeColor = System.Drawing.Color.Black;
            this.txtErrorMessages.Location = new System.Drawing.Point(316, 193);
            this.txtErrorMessages.Multiline = true;
            this.txtErrorMessages.Name = "txtErrorMessages";
            this.txtErrorMessages.PreventEnterBeep = true;
            this.txtErrorMessages.ReadOnly = true;
            this.txtErrorMessages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtErrorMessages.Size = new System.Drawing.Size(634, 426);
            this.txtErrorMessages.TabIndex = 31;
            this.txtErrorMessages.Visible = false;
            // 
            // lblErrors
            // 
            // 
            // 
            // 
            this.lblErrors.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblErrors.Location = new System.Drawing.Point(317, 169);
            this.lblErrors.Name = "lblErrors";
            this.lblErrors.Size = new System.Drawing.Size(201, 23);
            this.lblErrors.TabIndex = 32;
            this.lblErrors.Text = "Error Messages";
            this.lblErrors.Visible = false;
            // 
            // lblCompletionTime
            // 
            // 
            // 
            // 
            this.lblCompletionTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCompletionTime.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.lblCompletionTime.Location = new System.Drawing.Point(330, 140);
            this.lblCompletionTime.Name = "lblCompletionTime";
            this.lblCompletionTime.Size = new System.Drawing.Size(341, 18);
            this.lblCompletionTime.TabIndex = 39;
            this.lblCompletionTime.Text = "...";
            this.lblCompletionTime.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // btnSelectDesigns
            // 
            this.btnSelectDesigns.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSelectDesigns.ColorTable = DevComponents.DotNetBar.eButtonColor.Orange;
            this.btnSelectDesigns.Location = new System.Drawing.Point(247, 113);
            this.btnSelectDesigns.Name = "btnSelectDesigns";
            this.btnSelectDesigns.Size = new System.Drawing.Size(36, 36);
            this.btnSelectDesigns.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSelectDesigns.TabIndex = 46;
            this.btnSelectDesigns.Text = "...";
            this.btnSelectDesigns.Tooltip = "Select which designs will sync to cloud";
            this.btnSelectDesigns.Click += new System.EventHandler(this.btnSelectDesigns_Click);
            // 
            // lblSignedIn
            // 
            this.lblSignedIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            // 
            // 
            // 
            this.lblSignedIn.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSignedIn.Location = new System.Drawing.Point(4, 671);
            this.lblSignedIn.Name = "lblSignedIn";
            this.lblSignedIn.Size = new System.Drawing.Size(514, 23);
            this.lblSignedIn.TabIndex = 53;
            this.lblSignedIn.Text = "Signed In As";
            this.lblSignedIn.Visible = false;
            this.lblSignedIn.Click += new System.EventHandler(this.lblSignedIn_Click);
            // 
            // btnChangeEnv
            // 
            this.btnChangeEnv.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnChangeEnv.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeEnv.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnChangeEnv.Location = new System.Drawing.Point(837, 671);
            this.btnChangeEnv.Name = "btnChangeEnv";
            this.btnChangeEnv.Size = new System.Drawing.Size(78, 24);
            this.btnChangeEnv.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnChangeEnv.TabIndex = 54;
            this.btnChangeEnv.Text = "Change Env";
            this.btnChangeEnv.Visible = false;
            this.btnChangeEnv.Click += new System.EventHandler(this.btnChangeEnv_Click);
            // 
            // btnCopyQRToClipboard
            // 
            this.btnCopyQRToClipboard.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCopyQRToClipboard.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnCopyQRToClipboard.Location = new System.Drawing.Point(37, 253);
            this.btnCopyQRToClipboard.Name = "btnCopyQRToClipboard";
            this.btnCopyQRToClipboard.Size = new System.Drawing.Size(200, 36);
            this.btnCopyQRToClipboard.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCopyQRToClipboard.TabIndex = 11;
            this.btnCopyQRToClipboard.Text = "Copy To Clipboard";
            this.btnCopyQRToClipboard.Tooltip = "Copy QR Code to Windows Clipboard";
            this.btnCopyQRToClipboard.Click += new System.EventHandler(this.imgQR_Click);
            // 
            // drpQrKind
            // 
            this.drpQrKind.DisplayMember = "Text";
            this.drpQrKind.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpQrKind.FormattingEnabled = true;
            this.drpQrKind.ItemHeight = 20;
            this.drpQrKind.Items.AddRange(new object[] {
            this.comboItem3,
            this.comboItem4});
            this.drpQrKind.Location = new System.Drawing.Point(12, 313);
            this.drpQrKind.Name = "drpQrKind";
            this.drpQrKind.Size = new System.Drawing.Size(255, 26);
            this.drpQrKind.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpQrKind.TabIndex = 14;
            // 
            // comboItem3
            // 
            this.comboItem3.Text = "Send Access Request";
            this.comboItem3.Value = "0";
            // 
            // comboItem4
            // 
            this.comboItem4.Text = "Grant Temporary Access (48 Hours)";
            this.comboItem4.Value = "1";
            // 
            // lblQrKind
            // 
            // 
            // 
            // 
            this.lblQrKind.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblQrKind.Location = new System.Drawing.Point(12, 284);
            this.lblQrKind.Name = "lblQrKind";
            this.lblQrKind.Size = new System.Drawing.Size(200, 29);
            this.lblQrKind.TabIndex = 13;
            this.lblQrKind.Text = "Behavior";
            // 
            // drpQrExpireKind
            // 
            this.drpQrExpireKind.DisplayMember = "Text";
            this.drpQrExpireKind.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpQrExpireKind.FormattingEnabled = true;
            this.drpQrExpireKind.ItemHeight = 20;
            this.drpQrExpireKind.Items.AddRange(new object[] {
            this.comboItem1,
            this.comboItem2});
            this.drpQrExpireKind.Location = new System.Drawing.Point(12, 368);
            this.drpQrExpireKind.Name = "drpQrExpireKind";
            this.drpQrExpireKind.Size = new System.Drawing.Size(255, 26);
            this.drpQrExpireKind.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpQrExpireKind.TabIndex = 12;
            // 
            // comboItem1
            // 
            this.comboItem1.Text = "Never";
            this.comboItem1.Value = "0";
            // 
            // comboItem2
            // 
            this.comboItem2.Text = "On Date";
            this.comboItem2.Value = "1";
            // 
            // lblQrDate
            // 
            // 
            // 
            // 
            this.lblQrDate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblQrDate.Location = new System.Drawing.Point(12, 394);
            this.lblQrDate.Name = "lblQrDate";
            this.lblQrDate.Size = new System.Drawing.Size(42, 29);
            this.lblQrDate.TabIndex = 15;
            this.lblQrDate.Text = "Date";
            // 
            // CloudSync
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnChangeEnv);
            this.Controls.Add(this.lblSignedIn);
            this.Controls.Add(this.btnSelectDesigns);
            this.Controls.Add(this.lblCompletionTime);
            this.Controls.Add(this.lblErrors);
            this.Controls.Add(this.txtErrorMessages);
            this.Controls.Add(this.btnDebug);
            this.Controls.Add(this.pnlQrCode);
            this.Controls.Add(this.progessUpload);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.lblProgressStatus);
            this.Controls.Add(this.pnlRequirements);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.labelX1);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "CloudSync";
            this.Size = new System.Drawing.Size(973, 698);
            this.pnlRequirements.ResumeLayout(false);
            this.pnlQrCode.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.datePickQR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgQR)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX lblStatus;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.PanelEx pnlRequirements;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX2;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkProductsInRooms;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkProjectInfo;
        private DevComponents.DotNetBar.LabelX lblProgressStatus;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.ButtonX btnUpload;
        private DevComponents.DotNetBar.Controls.ProgressBarX progessUpload;
        private DevComponents.DotNetBar.PanelEx pnlQrCode;
        private System.Windows.Forms.PictureBox imgQR;
        private DevComponents.DotNetBar.ButtonX btnDebug;
        private DevComponents.DotNetBar.Controls.TextBoxX txtErrorMessages;
        private DevComponents.DotNetBar.LabelX lblErrors;
        private DevComponents.DotNetBar.LabelX lblCompletionTime;
        private DevComponents.Editors.DateTimeAdv.DateTimeInput datePickQR;
        private DevComponents.DotNetBar.LabelX lblQrExpire;
        private DevComponents.DotNetBar.ButtonX btnAddQR;
        private DevComponents.DotNetBar.ButtonX btnPreviousQR;
        private DevComponents.DotNetBar.ButtonX btnNextQR;
        private DevComponents.DotNetBar.ButtonX btnSelectDesigns;
        private DevComponents.DotNetBar.LabelX lblSignedIn;
        private DevComponents.DotNetBar.ButtonX btnChangeEnv;
        private DevComponents.DotNetBar.ButtonX btnCopyQRToClipboard;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpQrKind;
        private DevComponents.Editors.ComboItem comboItem3;
        private DevComponents.Editors.ComboItem comboItem4;
        private DevComponents.DotNetBar.LabelX lblQrKind;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpQrExpireKind;
        private DevComponents.Editors.ComboItem comboItem1;
        private DevComponents.Editors.ComboItem comboItem2;
        private DevComponents.DotNetBar.LabelX lblQrDate;
    }
}
