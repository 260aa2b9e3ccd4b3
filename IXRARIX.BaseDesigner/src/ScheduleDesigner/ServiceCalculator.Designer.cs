namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
    partial class ServiceCalculator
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceCalculator));
            this.pnlMain = new DevComponents.DotNetBar.PanelEx();
            this.lblCalculated = new DevComponents.DotNetBar.LabelX();
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlGeneral = new DevComponents.DotNetBar.PanelEx();
            this.lblGeneral = new DevComponents.DotNetBar.LabelX();
            this.lblAgencyReqs = new DevComponents.DotNetBar.LabelX();
            this.txtAdditionalDays = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblAdditionalDays = new DevComponents.DotNetBar.LabelX();
            this.cmboAgencyReqs = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.pnlnLight = new DevComponents.DotNetBar.PanelEx();
            this.lblGraphics = new DevComponents.DotNetBar.LabelX();
            this.cmboGraphics = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.ciGraphicsNone = new DevComponents.Editors.ComboItem();
            this.ciGraphicsEnvysion = new DevComponents.Editors.ComboItem();
            this.ciGraphicsNfloor = new DevComponents.Editors.ComboItem();
            this.lblnLight = new DevComponents.DotNetBar.LabelX();
            this.pnlFresco = new DevComponents.DotNetBar.PanelEx();
            this.txtFrescoDMX = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblFrescoDMX = new DevComponents.DotNetBar.LabelX();
            this.pnlBACNet = new DevComponents.DotNetBar.PanelEx();
            this.lblDisableFresco2 = new DevComponents.DotNetBar.LabelX();
            this.lblDisableFresco1 = new DevComponents.DotNetBar.LabelX();
            this.rdBACNetNo = new System.Windows.Forms.RadioButton();
            this.rdBACNetYes = new System.Windows.Forms.RadioButton();
            this.lblBACNet = new DevComponents.DotNetBar.LabelX();
            this.lblFresco = new DevComponents.DotNetBar.LabelX();
            this.btnCalculate = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnReset = new DevComponents.DotNetBar.ButtonX();
            this.ciUSA = new DevComponents.Editors.ComboItem();
            this.ciCanada = new DevComponents.Editors.ComboItem();
            this.ciMexico = new DevComponents.Editors.ComboItem();
            this.pnlMain.SuspendLayout();
            this.flowMain.SuspendLayout();
            this.pnlGeneral.SuspendLayout();
            this.pnlnLight.SuspendLayout();
            this.pnlFresco.SuspendLayout();
            this.pnlBACNet.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlMain.Controls.Add(this.lblCalculated);
            this.pnlMain.Controls.Add(this.flowMain);
            this.pnlMain.Controls.Add(this.btnCalculate);
            this.pnlMain.Controls.Add(this.btnCancel);
            this.pnlMain.Controls.Add(this.btnReset);
            this.pnlMain.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(416, 293);
            this.pnlMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMain.Style.GradientAngle = 90;
            this.pnlMain.TabIndex = 0;
            // 
            // lblCalculated
            // 
            this.lblCalculated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCalculated.AutoSize = true;
            // 
            // 
            // 
            this.lblCalculated.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCalculated.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCalculated.ForeColor = System.Drawing.Color.Black;
            this.lblCalculated.Location = new System.Drawing.Point(6, 263);
            this.lblCalculated.Name = "lblCalculated";
            this.lblCalculated.Size = new System.Drawing.Size(217, 26);
            this.lblCalculated.TabIndex = 29;
            this.lblCalculated.Text = "Calculated Startup: 1 Day";
            // 
            // flowMain
            // 
            this.flowMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowMain.Controls.Add(this.pnlGeneral);
            this.flowMain.Controls.Add(this.pnlnLight);
            this.flowMain.Controls.Add(this.pnlFresco);
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.ForeColor = System.Drawing.Color.Black;
            this.flowMain.Location = new System.Drawing.Point(0, 0);
            this.flowMain.Margin = new System.Windows.Forms.Padding(0);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(416, 257);
            this.flowMain.TabIndex = 28;
            this.flowMain.WrapContents = false;
            // 
            // pnlGeneral
            // 
            this.pnlGeneral.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlGeneral.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlGeneral.Controls.Add(this.lblGeneral);
            this.pnlGeneral.Controls.Add(this.lblAgencyReqs);
            this.pnlGeneral.Controls.Add(this.txtAdditionalDays);
            this.pnlGeneral.Controls.Add(this.lblAdditionalDays);
            this.pnlGeneral.Controls.Add(this.cmboAgencyReqs);
            this.pnlGeneral.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlGeneral.Location = new System.Drawing.Point(3, 3);
            this.pnlGeneral.Name = "pnlGeneral";
            this.pnlGeneral.Size = new System.Drawing.Size(414, 90);
            this.pnlGeneral.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlGeneral.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlGeneral.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlGeneral.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlGeneral.Style.GradientAngle = 90;
            this.pnlGeneral.TabIndex = 12;
            // 
            // lblGeneral
            // 
            this.lblGeneral.AutoSize = true;
            // 
            // 
            // 
            this.lblGeneral.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGeneral.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblGeneral.ForeColor = System.Drawing.Color.Black;
            this.lblGeneral.Location = new System.Drawing.Point(3, 8);
            this.lblGeneral.Name = "lblGeneral";
            this.lblGeneral.Size = new System.Drawing.Size(73, 26);
            this.lblGeneral.TabIndex = 16;
            this.lblGeneral.Text = "General:";
            // 
            // lblAgencyReqs
            // 
            this.lblAgencyReqs.AutoSize = true;
            // 
            // 
            // 
            this.lblAgencyReqs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAgencyReqs.ForeColor = System.Drawing.Color.Black;
            this.lblAgencyReqs.Location = new System.Drawing.Point(3, 32);
            this.lblAgencyReqs.Name = "lblAgencyReqs";
            this.lblAgencyReqs.Size = new System.Drawing.Size(74, 26);
            this.lblAgencyReqs.TabIndex = 7;
            this.lblAgencyReqs.Text = "Location:";
            // 
            // txtAdditionalDays
            // 
            this.txtAdditionalDays.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAdditionalDays.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtAdditionalDays.Border.Class = "TextBoxBorder";
            this.txtAdditionalDays.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtAdditionalDays.DisabledBackColor = System.Drawing.Color.White;
            this.txtAdditionalDays.ForeColor = System.Drawing.Color.Black;
            this.txtAdditionalDays.Location = new System.Drawing.Point(194, 60);
            this.txtAdditionalDays.Name = "txtAdditionalDays";
            this.txtAdditionalDays.PreventEnterBeep = true;
            this.txtAdditionalDays.Size = new System.Drawing.Size(213, 31);
            this.txtAdditionalDays.TabIndex = 8;
            this.txtAdditionalDays.Text = "0";
            this.txtAdditionalDays.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // lblAdditionalDays
            // 
            this.lblAdditionalDays.AutoSize = true;
            // 
            // 
            // 
            this.lblAdditionalDays.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAdditionalDays.ForeColor = System.Drawing.Color.Black;
            this.lblAdditionalDays.Location = new System.Drawing.Point(3, 62);
            this.lblAdditionalDays.Name = "lblAdditionalDays";
            this.lblAdditionalDays.Size = new System.Drawing.Size(264, 26);
            this.lblAdditionalDays.TabIndex = 10;
            this.lblAdditionalDays.Text = "Additional Days per Spec (if any):";
            // 
            // cmboAgencyReqs
            // 
            this.cmboAgencyReqs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboAgencyReqs.DisplayMember = "Text";
            this.cmboAgencyReqs.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboAgencyReqs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboAgencyReqs.ForeColor = System.Drawing.Color.Black;
            this.cmboAgencyReqs.FormattingEnabled = true;
            this.cmboAgencyReqs.ItemHeight = 26;
            this.cmboAgencyReqs.Items.AddRange(new object[] {
            this.ciUSA,
            this.ciCanada,
            this.ciMexico});
            this.cmboAgencyReqs.Location = new System.Drawing.Point(194, 30);
            this.cmboAgencyReqs.Name = "cmboAgencyReqs";
            this.cmboAgencyReqs.Size = new System.Drawing.Size(213, 32);
            this.cmboAgencyReqs.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboAgencyReqs.TabIndex = 9;
            // 
            // pnlnLight
            // 
            this.pnlnLight.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlnLight.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlnLight.Controls.Add(this.lblGraphics);
            this.pnlnLight.Controls.Add(this.cmboGraphics);
            this.pnlnLight.Controls.Add(this.lblnLight);
            this.pnlnLight.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlnLight.Location = new System.Drawing.Point(3, 99);
            this.pnlnLight.Name = "pnlnLight";
            this.pnlnLight.Size = new System.Drawing.Size(414, 65);
            this.pnlnLight.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlnLight.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlnLight.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlnLight.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlnLight.Style.GradientAngle = 90;
            this.pnlnLight.TabIndex = 20;
            // 
            // lblGraphics
            // 
            this.lblGraphics.AutoSize = true;
            // 
            // 
            // 
            this.lblGraphics.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblGraphics.ForeColor = System.Drawing.Color.Black;
            this.lblGraphics.Location = new System.Drawing.Point(3, 32);
            this.lblGraphics.Name = "lblGraphics";
            this.lblGraphics.Size = new System.Drawing.Size(75, 26);
            this.lblGraphics.TabIndex = 17;
            this.lblGraphics.Text = "Graphics:";
            // 
            // cmboGraphics
            // 
            this.cmboGraphics.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboGraphics.DisplayMember = "Text";
            this.cmboGraphics.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboGraphics.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboGraphics.ForeColor = System.Drawing.Color.Black;
            this.cmboGraphics.FormattingEnabled = true;
            this.cmboGraphics.ItemHeight = 26;
            this.cmboGraphics.Items.AddRange(new object[] {
            this.ciGraphicsNone,
            this.ciGraphicsEnvysion,
            this.ciGraphicsNfloor});
            this.cmboGraphics.Location = new System.Drawing.Point(194, 30);
            this.cmboGraphics.Name = "cmboGraphics";
            this.cmboGraphics.Size = new System.Drawing.Size(213, 32);
            this.cmboGraphics.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboGraphics.TabIndex = 18;
            // 
            // ciGraphicsNone
            // 
            this.ciGraphicsNone.Text = "None";
            // 
            // ciGraphicsEnvysion
            // 
            this.ciGraphicsEnvysion.Text = "Envysion";
            // 
            // ciGraphicsNfloor
            // 
            this.ciGraphicsNfloor.Text = "nFloorplan";
            // 
            // lblnLight
            // 
            this.lblnLight.AutoSize = true;
            // 
            // 
            // 
            this.lblnLight.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblnLight.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblnLight.ForeColor = System.Drawing.Color.Black;
            this.lblnLight.Location = new System.Drawing.Point(3, 8);
            this.lblnLight.Name = "lblnLight";
            this.lblnLight.Size = new System.Drawing.Size(118, 26);
            this.lblnLight.TabIndex = 16;
            this.lblnLight.Text = "nLight Wired:";
            // 
            // pnlFresco
            // 
            this.pnlFresco.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlFresco.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlFresco.Controls.Add(this.txtFrescoDMX);
            this.pnlFresco.Controls.Add(this.lblFrescoDMX);
            this.pnlFresco.Controls.Add(this.pnlBACNet);
            this.pnlFresco.Controls.Add(this.lblBACNet);
            this.pnlFresco.Controls.Add(this.lblFresco);
            this.pnlFresco.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlFresco.Location = new System.Drawing.Point(3, 170);
            this.pnlFresco.Name = "pnlFresco";
            this.pnlFresco.Size = new System.Drawing.Size(414, 96);
            this.pnlFresco.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlFresco.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlFresco.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlFresco.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlFresco.Style.GradientAngle = 90;
            this.pnlFresco.TabIndex = 24;
            // 
            // txtFrescoDMX
            // 
            this.txtFrescoDMX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFrescoDMX.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtFrescoDMX.Border.Class = "TextBoxBorder";
            this.txtFrescoDMX.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFrescoDMX.DisabledBackColor = System.Drawing.Color.White;
            this.txtFrescoDMX.ForeColor = System.Drawing.Color.Black;
            this.txtFrescoDMX.Location = new System.Drawing.Point(194, 60);
            this.txtFrescoDMX.Name = "txtFrescoDMX";
            this.txtFrescoDMX.PreventEnterBeep = true;
            this.txtFrescoDMX.Size = new System.Drawing.Size(213, 31);
            this.txtFrescoDMX.TabIndex = 45;
            this.txtFrescoDMX.Text = "0";
            this.txtFrescoDMX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // lblFrescoDMX
            // 
            this.lblFrescoDMX.AutoSize = true;
            // 
            // 
            // 
            this.lblFrescoDMX.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblFrescoDMX.ForeColor = System.Drawing.Color.Black;
            this.lblFrescoDMX.Location = new System.Drawing.Point(3, 62);
            this.lblFrescoDMX.Name = "lblFrescoDMX";
            this.lblFrescoDMX.Size = new System.Drawing.Size(237, 26);
            this.lblFrescoDMX.TabIndex = 44;
            this.lblFrescoDMX.Text = "# of Controlled DMX Fixtures:";
            // 
            // pnlBACNet
            // 
            this.pnlBACNet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBACNet.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlBACNet.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlBACNet.Controls.Add(this.lblDisableFresco2);
            this.pnlBACNet.Controls.Add(this.lblDisableFresco1);
            this.pnlBACNet.Controls.Add(this.rdBACNetNo);
            this.pnlBACNet.Controls.Add(this.rdBACNetYes);
            this.pnlBACNet.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlBACNet.Location = new System.Drawing.Point(202, 24);
            this.pnlBACNet.Name = "pnlBACNet";
            this.pnlBACNet.Size = new System.Drawing.Size(115, 26);
            this.pnlBACNet.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlBACNet.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlBACNet.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlBACNet.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlBACNet.Style.GradientAngle = 90;
            this.pnlBACNet.TabIndex = 40;
            // 
            // lblDisableFresco2
            // 
            this.lblDisableFresco2.AutoSize = true;
            // 
            // 
            // 
            this.lblDisableFresco2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDisableFresco2.ForeColor = System.Drawing.Color.Black;
            this.lblDisableFresco2.Location = new System.Drawing.Point(90, 4);
            this.lblDisableFresco2.Name = "lblDisableFresco2";
            this.lblDisableFresco2.Size = new System.Drawing.Size(27, 26);
            this.lblDisableFresco2.TabIndex = 50;
            this.lblDisableFresco2.Text = "No";
            this.lblDisableFresco2.Visible = false;
            // 
            // lblDisableFresco1
            // 
            this.lblDisableFresco1.AutoSize = true;
            // 
            // 
            // 
            this.lblDisableFresco1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDisableFresco1.ForeColor = System.Drawing.Color.Black;
            this.lblDisableFresco1.Location = new System.Drawing.Point(22, 3);
            this.lblDisableFresco1.Name = "lblDisableFresco1";
            this.lblDisableFresco1.Size = new System.Drawing.Size(29, 26);
            this.lblDisableFresco1.TabIndex = 49;
            this.lblDisableFresco1.Text = "Yes";
            this.lblDisableFresco1.Visible = false;
            // 
            // rdBACNetNo
            // 
            this.rdBACNetNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rdBACNetNo.AutoSize = true;
            this.rdBACNetNo.Checked = true;
            this.rdBACNetNo.ForeColor = System.Drawing.Color.Black;
            this.rdBACNetNo.Location = new System.Drawing.Point(51, 4);
            this.rdBACNetNo.Name = "rdBACNetNo";
            this.rdBACNetNo.Size = new System.Drawing.Size(61, 29);
            this.rdBACNetNo.TabIndex = 1;
            this.rdBACNetNo.TabStop = true;
            this.rdBACNetNo.Text = "No";
            this.rdBACNetNo.UseVisualStyleBackColor = true;
            // 
            // rdBACNetYes
            // 
            this.rdBACNetYes.AutoSize = true;
            this.rdBACNetYes.ForeColor = System.Drawing.Color.Black;
            this.rdBACNetYes.Location = new System.Drawing.Point(3, 4);
            this.rdBACNetYes.Name = "rdBACNetYes";
            this.rdBACNetYes.Size = new System.Drawing.Size(62, 29);
            this.rdBACNetYes.TabIndex = 0;
            this.rdBACNetYes.Text = "Yes";
            this.rdBACNetYes.UseVisualStyleBackColor = true;
            // 
            // lblBACNet
            // 
            this.lblBACNet.AutoSize = true;
            // 
            // 
            // 
            this.lblBACNet.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBACNet.ForeColor = System.Drawing.Color.Black;
            this.lblBACNet.Location = new System.Drawing.Point(3, 32);
            this.lblBACNet.Name = "lblBACNet";
            this.lblBACNet.Size = new System.Drawing.Size(242, 26);
            this.lblBACNet.TabIndex = 39;
            this.lblBACNet.Text = "BACNet Integration Required?";
            // 
            // lblFresco
            // 
            this.lblFresco.AutoSize = true;
            // 
            // 
            // 
            this.lblFresco.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblFresco.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblFresco.ForeColor = System.Drawing.Color.Black;
            this.lblFresco.Location = new System.Drawing.Point(3, 8);
            this.lblFresco.Name = "lblFresco";
            this.lblFresco.Size = new System.Drawing.Size(61, 26);
            this.lblFresco.TabIndex = 16;
            this.lblFresco.Text = "Fresco:";
            // 
            // btnCalculate
            // 
            this.btnCalculate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCalculate.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCalculate.Image = ((System.Drawing.Image)(resources.GetObject("btnCalculate.Image")));
            this.btnCalculate.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.btnCalculate.Location = new System.Drawing.Point(172, 259);
            this.btnCalculate.Margin = new System.Windows.Forms.Padding(2);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(96, 27);
            this.btnCalculate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCalculate.TabIndex = 5;
            this.btnCalculate.Text = "Calculate";
            this.btnCalculate.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(344, 259);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(66, 27);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnReset
            // 
            this.btnReset.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReset.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnReset.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReset.Location = new System.Drawing.Point(273, 259);
            this.btnReset.Margin = new System.Windows.Forms.Padding(2);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(66, 27);
            this.btnReset.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnReset.TabIndex = 30;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // ciUSA
            // 
            this.ciUSA.Text = "United States";
            // 
            // ciCanada
            // 
            this.ciCanada.Text = "Canada";
            // 
            // ciMexico
            // 
            this.ciMexico.Text = "Mexico";
            // 
            // ServiceCalculator
            // 
            this.AcceptButton = this.btnCalculate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(416, 293);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.Name = "ServiceCalculator";
            this.RenderFormIcon = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Service Calculator";
            this.Shown += new System.EventHandler(this.ServiceCalculator_Shown);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.flowMain.ResumeLayout(false);
            this.pnlGeneral.ResumeLayout(false);
            this.pnlGeneral.PerformLayout();
            this.pnlnLight.ResumeLayout(false);
            this.pnlnLight.PerformLayout();
            this.pnlFresco.ResumeLayout(false);
            this.pnlFresco.PerformLayout();
            this.pnlBACNet.ResumeLayout(false);
            this.pnlBACNet.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlMain;
        private DevComponents.DotNetBar.ButtonX btnCalculate;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnReset;
        private DevComponents.DotNetBar.LabelX lblCalculated;
        private System.Windows.Forms.FlowLayoutPanel flowMain;
        private DevComponents.DotNetBar.PanelEx pnlGeneral;
        private DevComponents.DotNetBar.LabelX lblGeneral;
        private DevComponents.DotNetBar.LabelX lblAgencyReqs;
        private DevComponents.DotNetBar.Controls.TextBoxX txtAdditionalDays;
        private DevComponents.DotNetBar.LabelX lblAdditionalDays;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboAgencyReqs;
        private DevComponents.DotNetBar.PanelEx pnlnLight;
        private DevComponents.DotNetBar.LabelX lblGraphics;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboGraphics;
        private DevComponents.DotNetBar.LabelX lblnLight;
        private DevComponents.DotNetBar.PanelEx pnlFresco;
        private DevComponents.DotNetBar.PanelEx pnlBACNet;
        private System.Windows.Forms.RadioButton rdBACNetNo;
        private System.Windows.Forms.RadioButton rdBACNetYes;
        private DevComponents.DotNetBar.LabelX lblBACNet;
        private DevComponents.DotNetBar.LabelX lblFresco;
        private DevComponents.Editors.ComboItem ciGraphicsNone;
        private DevComponents.Editors.ComboItem ciGraphicsEnvysion;
        private DevComponents.Editors.ComboItem ciGraphicsNfloor;
        private DevComponents.DotNetBar.Controls.TextBoxX txtFrescoDMX;
        private DevComponents.DotNetBar.LabelX lblFrescoDMX;
        private DevComponents.DotNetBar.LabelX lblDisableFresco2;
        private DevComponents.DotNetBar.LabelX lblDisableFresco1;
        private DevComponents.Editors.ComboItem ciUSA;
        private DevComponents.Editors.ComboItem ciCanada;
        private DevComponents.Editors.ComboItem ciMexico;
    }
}
