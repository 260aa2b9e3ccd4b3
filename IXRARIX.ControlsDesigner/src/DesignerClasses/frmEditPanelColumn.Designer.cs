namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    partial class frmEditPanelColumn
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
            this.pnlMain = new DevComponents.DotNetBar.PanelEx();
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlName = new System.Windows.Forms.Panel();
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.txtName = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlType = new System.Windows.Forms.Panel();
            this.lblType = new DevComponents.DotNetBar.LabelX();
            this.cmboType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.pnlMinMax = new System.Windows.Forms.Panel();
            this.txtMax = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblMax = new DevComponents.DotNetBar.LabelX();
            this.lblMin = new DevComponents.DotNetBar.LabelX();
            this.txtMin = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlDefault = new System.Windows.Forms.Panel();
            this.lblDefault = new DevComponents.DotNetBar.LabelX();
            this.txtDefault = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.pnlWidth = new System.Windows.Forms.Panel();
            this.rdAutoWidth = new System.Windows.Forms.RadioButton();
            this.rdFillWidth = new System.Windows.Forms.RadioButton();
            this.txtFixedWidth = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.rdFixedWidth = new System.Windows.Forms.RadioButton();
            this.lblWidth = new DevComponents.DotNetBar.LabelX();
            this.pnlHAlign = new System.Windows.Forms.Panel();
            this.rdRightHAlign = new System.Windows.Forms.RadioButton();
            this.rdCenterHAlign = new System.Windows.Forms.RadioButton();
            this.rdLeftHAlign = new System.Windows.Forms.RadioButton();
            this.lblHAlign = new DevComponents.DotNetBar.LabelX();
            this.pnlVAlign = new System.Windows.Forms.Panel();
            this.rdBottomVAlign = new System.Windows.Forms.RadioButton();
            this.rdCenterVAlign = new System.Windows.Forms.RadioButton();
            this.rdTopVAlign = new System.Windows.Forms.RadioButton();
            this.lblVAlign = new DevComponents.DotNetBar.LabelX();
            this.pnlSubPole = new System.Windows.Forms.Panel();
            this.chkSubPole = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnOK = new DevComponents.DotNetBar.ButtonX();
            this.pnlMain.SuspendLayout();
            this.flowMain.SuspendLayout();
            this.pnlName.SuspendLayout();
            this.pnlType.SuspendLayout();
            this.pnlMinMax.SuspendLayout();
            this.pnlDefault.SuspendLayout();
            this.pnlWidth.SuspendLayout();
            this.pnlHAlign.SuspendLayout();
            this.pnlVAlign.SuspendLayout();
            this.pnlSubPole.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlMain.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pnlMain.Controls.Add(this.flowMain);
            this.pnlMain.Controls.Add(this.btnCancel);
            this.pnlMain.Controls.Add(this.btnOK);
            this.pnlMain.DisabledBackColor = System.Drawing.Color.Empty;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(282, 322);
            this.pnlMain.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMain.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlMain.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlMain.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMain.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMain.Style.GradientAngle = 90;
            this.pnlMain.TabIndex = 0;
            // 
            // flowMain
            // 
            this.flowMain.Controls.Add(this.pnlName);
            this.flowMain.Controls.Add(this.pnlType);
            this.flowMain.Controls.Add(this.pnlMinMax);
            this.flowMain.Controls.Add(this.pnlDefault);
            this.flowMain.Controls.Add(this.pnlWidth);
            this.flowMain.Controls.Add(this.pnlHAlign);
            this.flowMain.Controls.Add(this.pnlVAlign);
            this.flowMain.Controls.Add(this.pnlSubPole);
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.ForeColor = System.Drawing.Color.Black;
            this.flowMain.Location = new System.Drawing.Point(0, 3);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(283, 290);
            this.flowMain.TabIndex = 28;
            this.flowMain.WrapContents = false;
            // 
            // pnlName
            // 
            this.pnlName.Controls.Add(this.lblName);
            this.pnlName.Controls.Add(this.txtName);
            this.pnlName.ForeColor = System.Drawing.Color.Black;
            this.pnlName.Location = new System.Drawing.Point(2, 2);
            this.pnlName.Margin = new System.Windows.Forms.Padding(2);
            this.pnlName.Name = "pnlName";
            this.pnlName.Size = new System.Drawing.Size(279, 29);
            this.pnlName.TabIndex = 29;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.ForeColor = System.Drawing.Color.Black;
            this.lblName.Location = new System.Drawing.Point(9, 6);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(37, 18);
            this.lblName.TabIndex = 16;
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.BackColor = System.Drawing.Color.White;
            this.txtName.Border.Class = "TextBoxBorder";
            this.txtName.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtName.DisabledBackColor = System.Drawing.Color.White;
            this.txtName.ForeColor = System.Drawing.Color.Black;
            this.txtName.Location = new System.Drawing.Point(72, 3);
            this.txtName.Name = "txtName";
            this.txtName.PreventEnterBeep = true;
            this.txtName.Size = new System.Drawing.Size(204, 23);
            this.txtName.TabIndex = 23;
            // 
            // pnlType
            // 
            this.pnlType.Controls.Add(this.lblType);
            this.pnlType.Controls.Add(this.cmboType);
            this.pnlType.ForeColor = System.Drawing.Color.Black;
            this.pnlType.Location = new System.Drawing.Point(2, 35);
            this.pnlType.Margin = new System.Windows.Forms.Padding(2);
            this.pnlType.Name = "pnlType";
            this.pnlType.Size = new System.Drawing.Size(279, 29);
            this.pnlType.TabIndex = 30;
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblType.ForeColor = System.Drawing.Color.Black;
            this.lblType.Location = new System.Drawing.Point(9, 6);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(31, 18);
            this.lblType.TabIndex = 16;
            this.lblType.Text = "Type:";
            // 
            // cmboType
            // 
            this.cmboType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmboType.DisplayMember = "Text";
            this.cmboType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboType.ForeColor = System.Drawing.Color.Black;
            this.cmboType.FormattingEnabled = true;
            this.cmboType.ItemHeight = 18;
            this.cmboType.Location = new System.Drawing.Point(72, 3);
            this.cmboType.Name = "cmboType";
            this.cmboType.Size = new System.Drawing.Size(204, 24);
            this.cmboType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboType.TabIndex = 24;
            // 
            // pnlMinMax
            // 
            this.pnlMinMax.Controls.Add(this.txtMax);
            this.pnlMinMax.Controls.Add(this.lblMax);
            this.pnlMinMax.Controls.Add(this.lblMin);
            this.pnlMinMax.Controls.Add(this.txtMin);
            this.pnlMinMax.ForeColor = System.Drawing.Color.Black;
            this.pnlMinMax.Location = new System.Drawing.Point(2, 68);
            this.pnlMinMax.Margin = new System.Windows.Forms.Padding(2);
            this.pnlMinMax.Name = "pnlMinMax";
            this.pnlMinMax.Size = new System.Drawing.Size(279, 29);
            this.pnlMinMax.TabIndex = 31;
            // 
            // txtMax
            // 
            this.txtMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMax.BackColor = System.Drawing.Color.White;
            this.txtMax.Border.Class = "TextBoxBorder";
            this.txtMax.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMax.DisabledBackColor = System.Drawing.Color.White;
            this.txtMax.ForeColor = System.Drawing.Color.Black;
            this.txtMax.Location = new System.Drawing.Point(205, 3);
            this.txtMax.Name = "txtMax";
            this.txtMax.PreventEnterBeep = true;
            this.txtMax.Size = new System.Drawing.Size(71, 23);
            this.txtMax.TabIndex = 25;
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMax.ForeColor = System.Drawing.Color.Black;
            this.lblMax.Location = new System.Drawing.Point(162, 6);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(27, 18);
            this.lblMax.TabIndex = 24;
            this.lblMax.Text = "Max:";
            // 
            // lblMin
            // 
            this.lblMin.AutoSize = true;
            this.lblMin.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMin.ForeColor = System.Drawing.Color.Black;
            this.lblMin.Location = new System.Drawing.Point(9, 6);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(26, 18);
            this.lblMin.TabIndex = 16;
            this.lblMin.Text = "Min:";
            // 
            // txtMin
            // 
            this.txtMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMin.BackColor = System.Drawing.Color.White;
            this.txtMin.Border.Class = "TextBoxBorder";
            this.txtMin.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMin.DisabledBackColor = System.Drawing.Color.White;
            this.txtMin.ForeColor = System.Drawing.Color.Black;
            this.txtMin.Location = new System.Drawing.Point(72, 3);
            this.txtMin.Name = "txtMin";
            this.txtMin.PreventEnterBeep = true;
            this.txtMin.Size = new System.Drawing.Size(71, 23);
            this.txtMin.TabIndex = 23;
            // 
            // pnlDefault
            // 
            this.pnlDefault.Controls.Add(this.lblDefault);
            this.pnlDefault.Controls.Add(this.txtDefault);
            this.pnlDefault.ForeColor = System.Drawing.Color.Black;
            this.pnlDefault.Location = new System.Drawing.Point(2, 101);
            this.pnlDefault.Margin = new System.Windows.Forms.Padding(2);
            this.pnlDefault.Name = "pnlDefault";
            this.pnlDefault.Size = new System.Drawing.Size(279, 29);
            this.pnlDefault.TabIndex = 30;
            // 
            // lblDefault
            // 
            this.lblDefault.AutoSize = true;
            this.lblDefault.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDefault.ForeColor = System.Drawing.Color.Black;
            this.lblDefault.Location = new System.Drawing.Point(9, 6);
            this.lblDefault.Name = "lblDefault";
            this.lblDefault.Size = new System.Drawing.Size(43, 18);
            this.lblDefault.TabIndex = 16;
            this.lblDefault.Text = "Default:";
            // 
            // txtDefault
            // 
            this.txtDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDefault.BackColor = System.Drawing.Color.White;
            this.txtDefault.Border.Class = "TextBoxBorder";
            this.txtDefault.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtDefault.DisabledBackColor = System.Drawing.Color.White;
            this.txtDefault.ForeColor = System.Drawing.Color.Black;
            this.txtDefault.Location = new System.Drawing.Point(72, 3);
            this.txtDefault.Name = "txtDefault";
            this.txtDefault.PreventEnterBeep = true;
            this.txtDefault.Size = new System.Drawing.Size(204, 23);
            this.txtDefault.TabIndex = 23;
            // 
            // pnlWidth
            // 
            this.pnlWidth.Controls.Add(this.rdAutoWidth);
            this.pnlWidth.Controls.Add(this.rdFillWidth);
            this.pnlWidth.Controls.Add(this.txtFixedWidth);
            this.pnlWidth.Controls.Add(this.rdFixedWidth);
            this.pnlWidth.Controls.Add(this.lblWidth);
            this.pnlWidth.ForeColor = System.Drawing.Color.Black;
            this.pnlWidth.Location = new System.Drawing.Point(2, 134);
            this.pnlWidth.Margin = new System.Windows.Forms.Padding(2);
            this.pnlWidth.Name = "pnlWidth";
            this.pnlWidth.Size = new System.Drawing.Size(279, 54);
            this.pnlWidth.TabIndex = 32;
            // 
            // rdAutoWidth
            // 
            this.rdAutoWidth.AutoSize = true;
            this.rdAutoWidth.ForeColor = System.Drawing.Color.Black;
            this.rdAutoWidth.Location = new System.Drawing.Point(134, 28);
            this.rdAutoWidth.Name = "rdAutoWidth";
            this.rdAutoWidth.Size = new System.Drawing.Size(51, 19);
            this.rdAutoWidth.TabIndex = 26;
            this.rdAutoWidth.TabStop = true;
            this.rdAutoWidth.Text = "Auto";
            this.rdAutoWidth.UseVisualStyleBackColor = true;
            // 
            // rdFillWidth
            // 
            this.rdFillWidth.AutoSize = true;
            this.rdFillWidth.ForeColor = System.Drawing.Color.Black;
            this.rdFillWidth.Location = new System.Drawing.Point(72, 28);
            this.rdFillWidth.Name = "rdFillWidth";
            this.rdFillWidth.Size = new System.Drawing.Size(40, 19);
            this.rdFillWidth.TabIndex = 25;
            this.rdFillWidth.TabStop = true;
            this.rdFillWidth.Text = "Fill";
            this.rdFillWidth.UseVisualStyleBackColor = true;
            // 
            // txtFixedWidth
            // 
            this.txtFixedWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFixedWidth.BackColor = System.Drawing.Color.White;
            this.txtFixedWidth.Border.Class = "TextBoxBorder";
            this.txtFixedWidth.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFixedWidth.DisabledBackColor = System.Drawing.Color.White;
            this.txtFixedWidth.ForeColor = System.Drawing.Color.Black;
            this.txtFixedWidth.Location = new System.Drawing.Point(134, 3);
            this.txtFixedWidth.Name = "txtFixedWidth";
            this.txtFixedWidth.PreventEnterBeep = true;
            this.txtFixedWidth.Size = new System.Drawing.Size(142, 23);
            this.txtFixedWidth.TabIndex = 24;
            // 
            // rdFixedWidth
            // 
            this.rdFixedWidth.AutoSize = true;
            this.rdFixedWidth.ForeColor = System.Drawing.Color.Black;
            this.rdFixedWidth.Location = new System.Drawing.Point(72, 3);
            this.rdFixedWidth.Name = "rdFixedWidth";
            this.rdFixedWidth.Size = new System.Drawing.Size(56, 19);
            this.rdFixedWidth.TabIndex = 17;
            this.rdFixedWidth.TabStop = true;
            this.rdFixedWidth.Text = "Fixed:";
            this.rdFixedWidth.UseVisualStyleBackColor = true;
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblWidth.ForeColor = System.Drawing.Color.Black;
            this.lblWidth.Location = new System.Drawing.Point(9, 6);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(37, 18);
            this.lblWidth.TabIndex = 16;
            this.lblWidth.Text = "Width:";
            // 
            // pnlHAlign
            // 
            this.pnlHAlign.Controls.Add(this.rdRightHAlign);
            this.pnlHAlign.Controls.Add(this.rdCenterHAlign);
            this.pnlHAlign.Controls.Add(this.rdLeftHAlign);
            this.pnlHAlign.Controls.Add(this.lblHAlign);
            this.pnlHAlign.ForeColor = System.Drawing.Color.Black;
            this.pnlHAlign.Location = new System.Drawing.Point(2, 192);
            this.pnlHAlign.Margin = new System.Windows.Forms.Padding(2);
            this.pnlHAlign.Name = "pnlHAlign";
            this.pnlHAlign.Size = new System.Drawing.Size(279, 29);
            this.pnlHAlign.TabIndex = 31;
            // 
            // rdRightHAlign
            // 
            this.rdRightHAlign.AutoSize = true;
            this.rdRightHAlign.ForeColor = System.Drawing.Color.Black;
            this.rdRightHAlign.Location = new System.Drawing.Point(205, 5);
            this.rdRightHAlign.Name = "rdRightHAlign";
            this.rdRightHAlign.Size = new System.Drawing.Size(53, 19);
            this.rdRightHAlign.TabIndex = 29;
            this.rdRightHAlign.TabStop = true;
            this.rdRightHAlign.Text = "Right";
            this.rdRightHAlign.UseVisualStyleBackColor = true;
            // 
            // rdCenterHAlign
            // 
            this.rdCenterHAlign.AutoSize = true;
            this.rdCenterHAlign.ForeColor = System.Drawing.Color.Black;
            this.rdCenterHAlign.Location = new System.Drawing.Point(134, 6);
            this.rdCenterHAlign.Name = "rdCenterHAlign";
            this.rdCenterHAlign.Size = new System.Drawing.Size(60, 19);
            this.rdCenterHAlign.TabIndex = 28;
            this.rdCenterHAlign.TabStop = true;
            this.rdCenterHAlign.Text = "Center";
            this.rdCenterHAlign.UseVisualStyleBackColor = true;
            // 
            // rdLeftHAlign
            // 
            this.rdLeftHAlign.AutoSize = true;
            this.rdLeftHAlign.ForeColor = System.Drawing.Color.Black;
            this.rdLeftHAlign.Location = new System.Drawing.Point(72, 5);
            this.rdLeftHAlign.Name = "rdLeftHAlign";
            this.rdLeftHAlign.Size = new System.Drawing.Size(45, 19);
            this.rdLeftHAlign.TabIndex = 27;
            this.rdLeftHAlign.TabStop = true;
            this.rdLeftHAlign.Text = "Left";
            this.rdLeftHAlign.UseVisualStyleBackColor = true;
            // 
            // lblHAlign
            // 
            this.lblHAlign.AutoSize = true;
            this.lblHAlign.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblHAlign.ForeColor = System.Drawing.Color.Black;
            this.lblHAlign.Location = new System.Drawing.Point(9, 6);
            this.lblHAlign.Name = "lblHAlign";
            this.lblHAlign.Size = new System.Drawing.Size(44, 18);
            this.lblHAlign.TabIndex = 16;
            this.lblHAlign.Text = "H Align:";
            // 
            // pnlVAlign
            // 
            this.pnlVAlign.Controls.Add(this.rdBottomVAlign);
            this.pnlVAlign.Controls.Add(this.rdCenterVAlign);
            this.pnlVAlign.Controls.Add(this.rdTopVAlign);
            this.pnlVAlign.Controls.Add(this.lblVAlign);
            this.pnlVAlign.ForeColor = System.Drawing.Color.Black;
            this.pnlVAlign.Location = new System.Drawing.Point(2, 225);
            this.pnlVAlign.Margin = new System.Windows.Forms.Padding(2);
            this.pnlVAlign.Name = "pnlVAlign";
            this.pnlVAlign.Size = new System.Drawing.Size(279, 29);
            this.pnlVAlign.TabIndex = 32;
            // 
            // rdBottomVAlign
            // 
            this.rdBottomVAlign.AutoSize = true;
            this.rdBottomVAlign.ForeColor = System.Drawing.Color.Black;
            this.rdBottomVAlign.Location = new System.Drawing.Point(205, 5);
            this.rdBottomVAlign.Name = "rdBottomVAlign";
            this.rdBottomVAlign.Size = new System.Drawing.Size(65, 19);
            this.rdBottomVAlign.TabIndex = 29;
            this.rdBottomVAlign.TabStop = true;
            this.rdBottomVAlign.Text = "Bottom";
            this.rdBottomVAlign.UseVisualStyleBackColor = true;
            // 
            // rdCenterVAlign
            // 
            this.rdCenterVAlign.AutoSize = true;
            this.rdCenterVAlign.ForeColor = System.Drawing.Color.Black;
            this.rdCenterVAlign.Location = new System.Drawing.Point(134, 6);
            this.rdCenterVAlign.Name = "rdCenterVAlign";
            this.rdCenterVAlign.Size = new System.Drawing.Size(60, 19);
            this.rdCenterVAlign.TabIndex = 28;
            this.rdCenterVAlign.TabStop = true;
            this.rdCenterVAlign.Text = "Center";
            this.rdCenterVAlign.UseVisualStyleBackColor = true;
            // 
            // rdTopVAlign
            // 
            this.rdTopVAlign.AutoSize = true;
            this.rdTopVAlign.ForeColor = System.Drawing.Color.Black;
            this.rdTopVAlign.Location = new System.Drawing.Point(72, 5);
            this.rdTopVAlign.Name = "rdTopVAlign";
            this.rdTopVAlign.Size = new System.Drawing.Size(44, 19);
            this.rdTopVAlign.TabIndex = 27;
            this.rdTopVAlign.TabStop = true;
            this.rdTopVAlign.Text = "Top";
            this.rdTopVAlign.UseVisualStyleBackColor = true;
            // 
            // lblVAlign
            // 
            this.lblVAlign.AutoSize = true;
            this.lblVAlign.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblVAlign.ForeColor = System.Drawing.Color.Black;
            this.lblVAlign.Location = new System.Drawing.Point(9, 6);
            this.lblVAlign.Name = "lblVAlign";
            this.lblVAlign.Size = new System.Drawing.Size(43, 18);
            this.lblVAlign.TabIndex = 16;
            this.lblVAlign.Text = "V Align:";
            // 
            // pnlSubPole
            // 
            this.pnlSubPole.Controls.Add(this.chkSubPole);
            this.pnlSubPole.ForeColor = System.Drawing.Color.Black;
            this.pnlSubPole.Location = new System.Drawing.Point(2, 258);
            this.pnlSubPole.Margin = new System.Windows.Forms.Padding(2);
            this.pnlSubPole.Name = "pnlSubPole";
            this.pnlSubPole.Size = new System.Drawing.Size(279, 29);
            this.pnlSubPole.TabIndex = 31;
            // 
            // chkSubPole
            // 
            this.chkSubPole.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkSubPole.CheckBoxPosition = DevComponents.DotNetBar.eCheckBoxPosition.Right;
            this.chkSubPole.ForeColor = System.Drawing.Color.Black;
            this.chkSubPole.Location = new System.Drawing.Point(3, 3);
            this.chkSubPole.Name = "chkSubPole";
            this.chkSubPole.Size = new System.Drawing.Size(207, 23);
            this.chkSubPole.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkSubPole.TabIndex = 17;
            this.chkSubPole.Text = "Disable Column For Sub Pole Rows:  ";
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(223, 296);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(57, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(162, 296);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(57, 23);
            this.btnOK.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // frmEditPanelColumn
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(282, 322);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "frmEditPanelColumn";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Column";
            this.pnlMain.ResumeLayout(false);
            this.flowMain.ResumeLayout(false);
            this.pnlName.ResumeLayout(false);
            this.pnlName.PerformLayout();
            this.pnlType.ResumeLayout(false);
            this.pnlType.PerformLayout();
            this.pnlMinMax.ResumeLayout(false);
            this.pnlMinMax.PerformLayout();
            this.pnlDefault.ResumeLayout(false);
            this.pnlDefault.PerformLayout();
            this.pnlWidth.ResumeLayout(false);
            this.pnlWidth.PerformLayout();
            this.pnlHAlign.ResumeLayout(false);
            this.pnlHAlign.PerformLayout();
            this.pnlVAlign.ResumeLayout(false);
            this.pnlVAlign.PerformLayout();
            this.pnlSubPole.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlMain;
        private DevComponents.DotNetBar.ButtonX btnOK;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.LabelX lblName;
        private DevComponents.DotNetBar.Controls.TextBoxX txtName;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboType;
        private System.Windows.Forms.FlowLayoutPanel flowMain;
        private System.Windows.Forms.Panel pnlName;
        private System.Windows.Forms.Panel pnlType;
        private DevComponents.DotNetBar.LabelX lblType;
        private System.Windows.Forms.Panel pnlMinMax;
        private DevComponents.DotNetBar.LabelX lblMin;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMin;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMax;
        private DevComponents.DotNetBar.LabelX lblMax;
        private System.Windows.Forms.Panel pnlDefault;
        private DevComponents.DotNetBar.LabelX lblDefault;
        private DevComponents.DotNetBar.Controls.TextBoxX txtDefault;
        private System.Windows.Forms.Panel pnlWidth;
        private System.Windows.Forms.RadioButton rdAutoWidth;
        private System.Windows.Forms.RadioButton rdFillWidth;
        private DevComponents.DotNetBar.Controls.TextBoxX txtFixedWidth;
        private System.Windows.Forms.RadioButton rdFixedWidth;
        private DevComponents.DotNetBar.LabelX lblWidth;
        private System.Windows.Forms.Panel pnlHAlign;
        private System.Windows.Forms.RadioButton rdRightHAlign;
        private System.Windows.Forms.RadioButton rdCenterHAlign;
        private System.Windows.Forms.RadioButton rdLeftHAlign;
        private DevComponents.DotNetBar.LabelX lblHAlign;
        private System.Windows.Forms.Panel pnlVAlign;
        private System.Windows.Forms.RadioButton rdBottomVAlign;
        private System.Windows.Forms.RadioButton rdCenterVAlign;
        private System.Windows.Forms.RadioButton rdTopVAlign;
        private DevComponents.DotNetBar.LabelX lblVAlign;
        private System.Windows.Forms.Panel pnlSubPole;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkSubPole;
    }
}
