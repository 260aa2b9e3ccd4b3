namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    partial class frmDisplayFunctions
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.flowMain = new System.Windows.Forms.FlowLayoutPanel();
            this.lblNumberOf = new DevComponents.DotNetBar.LabelX();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.lblMotherSurfCount = new DevComponents.DotNetBar.LabelX();
            this.lblMotherSurf = new DevComponents.DotNetBar.LabelX();
            this.lblUserSurf = new DevComponents.DotNetBar.LabelX();
            this.lblUserSurfCount = new DevComponents.DotNetBar.LabelX();
            this.lblDiscSurf = new DevComponents.DotNetBar.LabelX();
            this.lblDiscSurfCount = new DevComponents.DotNetBar.LabelX();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.lblBlockersCount = new DevComponents.DotNetBar.LabelX();
            this.lblBlockers = new DevComponents.DotNetBar.LabelX();
            this.lblLuminaires = new DevComponents.DotNetBar.LabelX();
            this.lblLumCount = new DevComponents.DotNetBar.LabelX();
            this.line5 = new DevComponents.DotNetBar.Controls.Line();
            this.lblSurfaceIdentifier = new DevComponents.DotNetBar.LabelX();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblSurfIDType = new DevComponents.DotNetBar.LabelX();
            this.cmboSurfIDType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.chkSurfIDEnabled = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblSurfIdentifierID = new DevComponents.DotNetBar.LabelX();
            this.txtSurfID = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.btnSurfIDUp = new DevComponents.DotNetBar.ButtonX();
            this.btnSurfIDDown = new DevComponents.DotNetBar.ButtonX();
            this.line4 = new DevComponents.DotNetBar.Controls.Line();
            this.lblCalcPlanes = new DevComponents.DotNetBar.LabelX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblCalcPlanesID = new DevComponents.DotNetBar.LabelX();
            this.txtCalcPlanesID = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCalcIDUp = new DevComponents.DotNetBar.ButtonX();
            this.btnCalcIDDown = new DevComponents.DotNetBar.ButtonX();
            this.line2 = new DevComponents.DotNetBar.Controls.Line();
            this.lblDisplaying = new DevComponents.DotNetBar.LabelX();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.chkDiscSurf = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkMotherSurf = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkUserSurf = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.chkBlockers = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkLums = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.chkIDsOfSurfs = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkDaylighting = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.lblDisplayingType = new DevComponents.DotNetBar.LabelX();
            this.cmboDisplayingType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.chkDollHouse = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.line3 = new DevComponents.DotNetBar.Controls.Line();
            this.lblAuxData = new DevComponents.DotNetBar.LabelX();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.btnLoadAux = new DevComponents.DotNetBar.ButtonX();
            this.chkDisplayEnts = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkDisplayText = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.line1 = new DevComponents.DotNetBar.Controls.Line();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnBrowse = new DevComponents.DotNetBar.ButtonX();
            this.lblDirectory = new DevComponents.DotNetBar.LabelX();
            this.lblDir = new DevComponents.DotNetBar.LabelX();
            this.grpCalcPlanes = new System.Windows.Forms.GroupBox();
            this.tblCalcPlanes = new System.Windows.Forms.TableLayoutPanel();
            this.rdCalcPlanesInter = new System.Windows.Forms.RadioButton();
            this.rdCalcPlanesDirect = new System.Windows.Forms.RadioButton();
            this.rdCalcPlanesTotal = new System.Windows.Forms.RadioButton();
            this.rdCalcPlanesOff = new System.Windows.Forms.RadioButton();
            this.grpCalcPlanesST = new System.Windows.Forms.GroupBox();
            this.tblCalcPlanesST = new System.Windows.Forms.TableLayoutPanel();
            this.lblCalcPlanesST = new DevComponents.DotNetBar.LabelX();
            this.rdCalcPlanesSTNone = new System.Windows.Forms.RadioButton();
            this.rdCalcPlanesSTHeat = new System.Windows.Forms.RadioButton();
            this.rdCalcPlanesSTHeight = new System.Windows.Forms.RadioButton();
            this.flowMain.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.grpCalcPlanes.SuspendLayout();
            this.tblCalcPlanes.SuspendLayout();
            this.grpCalcPlanesST.SuspendLayout();
            this.tblCalcPlanesST.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowMain
            // 
            this.flowMain.BackColor = System.Drawing.Color.LightGray;
            this.flowMain.Controls.Add(this.lblNumberOf);
            this.flowMain.Controls.Add(this.tableLayoutPanel6);
            this.flowMain.Controls.Add(this.tableLayoutPanel11);
            this.flowMain.Controls.Add(this.line5);
            this.flowMain.Controls.Add(this.lblSurfaceIdentifier);
            this.flowMain.Controls.Add(this.panel3);
            this.flowMain.Controls.Add(this.panel4);
            this.flowMain.Controls.Add(this.line4);
            this.flowMain.Controls.Add(this.lblCalcPlanes);
            this.flowMain.Controls.Add(this.panel1);
            this.flowMain.Controls.Add(this.grpCalcPlanes);
            this.flowMain.Controls.Add(this.grpCalcPlanesST);
            this.flowMain.Controls.Add(this.line2);
            this.flowMain.Controls.Add(this.lblDisplaying);
            this.flowMain.Controls.Add(this.tableLayoutPanel1);
            this.flowMain.Controls.Add(this.tableLayoutPanel3);
            this.flowMain.Controls.Add(this.tableLayoutPanel2);
            this.flowMain.Controls.Add(this.tableLayoutPanel4);
            this.flowMain.Controls.Add(this.chkDollHouse);
            this.flowMain.Controls.Add(this.line3);
            this.flowMain.Controls.Add(this.lblAuxData);
            this.flowMain.Controls.Add(this.tableLayoutPanel5);
            this.flowMain.Controls.Add(this.line1);
            this.flowMain.Controls.Add(this.panel2);
            this.flowMain.Controls.Add(this.lblDir);
            this.flowMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowMain.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMain.ForeColor = System.Drawing.Color.Black;
            this.flowMain.Location = new System.Drawing.Point(0, 0);
            this.flowMain.Name = "flowMain";
            this.flowMain.Size = new System.Drawing.Size(276, 585);
            this.flowMain.TabIndex = 4;
            this.flowMain.WrapContents = false;
            // 
            // lblNumberOf
            // 
            this.lblNumberOf.AutoSize = true;
            this.lblNumberOf.BackColor = System.Drawing.Color.White;
            this.lblNumberOf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNumberOf.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNumberOf.ForeColor = System.Drawing.Color.Black;
            this.lblNumberOf.Location = new System.Drawing.Point(6, 3);
            this.lblNumberOf.Margin = new System.Windows.Forms.Padding(6, 3, 3, 0);
            this.lblNumberOf.Name = "lblNumberOf";
            this.lblNumberOf.Size = new System.Drawing.Size(67, 18);
            this.lblNumberOf.TabIndex = 28;
            this.lblNumberOf.Text = "Number of:";
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 3;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.Controls.Add(this.lblMotherSurfCount, 1, 1);
            this.tableLayoutPanel6.Controls.Add(this.lblMotherSurf, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.lblUserSurf, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.lblUserSurfCount, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.lblDiscSurf, 2, 0);
            this.tableLayoutPanel6.Controls.Add(this.lblDiscSurfCount, 2, 1);
            this.tableLayoutPanel6.Location = new System.Drawing.Point(3, 21);
            this.tableLayoutPanel6.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 2;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(269, 36);
            this.tableLayoutPanel6.TabIndex = 45;
            // 
            // lblMotherSurfCount
            // 
            this.lblMotherSurfCount.BackColor = System.Drawing.Color.White;
            this.lblMotherSurfCount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMotherSurfCount.ForeColor = System.Drawing.Color.Black;
            this.lblMotherSurfCount.Location = new System.Drawing.Point(92, 18);
            this.lblMotherSurfCount.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblMotherSurfCount.Name = "lblMotherSurfCount";
            this.lblMotherSurfCount.Size = new System.Drawing.Size(83, 18);
            this.lblMotherSurfCount.TabIndex = 50;
            this.lblMotherSurfCount.Text = "0";
            this.lblMotherSurfCount.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblMotherSurf
            // 
            this.lblMotherSurf.BackColor = System.Drawing.Color.White;
            this.lblMotherSurf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMotherSurf.ForeColor = System.Drawing.Color.Black;
            this.lblMotherSurf.Location = new System.Drawing.Point(92, 0);
            this.lblMotherSurf.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblMotherSurf.Name = "lblMotherSurf";
            this.lblMotherSurf.Size = new System.Drawing.Size(83, 18);
            this.lblMotherSurf.TabIndex = 32;
            this.lblMotherSurf.Text = "Mother Surf:";
            this.lblMotherSurf.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblUserSurf
            // 
            this.lblUserSurf.BackColor = System.Drawing.Color.White;
            this.lblUserSurf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblUserSurf.ForeColor = System.Drawing.Color.Black;
            this.lblUserSurf.Location = new System.Drawing.Point(3, 0);
            this.lblUserSurf.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblUserSurf.Name = "lblUserSurf";
            this.lblUserSurf.Size = new System.Drawing.Size(83, 18);
            this.lblUserSurf.TabIndex = 46;
            this.lblUserSurf.Text = "User Surf:";
            this.lblUserSurf.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblUserSurfCount
            // 
            this.lblUserSurfCount.BackColor = System.Drawing.Color.White;
            this.lblUserSurfCount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblUserSurfCount.ForeColor = System.Drawing.Color.Black;
            this.lblUserSurfCount.Location = new System.Drawing.Point(3, 18);
            this.lblUserSurfCount.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblUserSurfCount.Name = "lblUserSurfCount";
            this.lblUserSurfCount.Size = new System.Drawing.Size(83, 18);
            this.lblUserSurfCount.TabIndex = 52;
            this.lblUserSurfCount.Text = "0";
            this.lblUserSurfCount.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblDiscSurf
            // 
            this.lblDiscSurf.BackColor = System.Drawing.Color.White;
            this.lblDiscSurf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDiscSurf.ForeColor = System.Drawing.Color.Black;
            this.lblDiscSurf.Location = new System.Drawing.Point(181, 0);
            this.lblDiscSurf.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblDiscSurf.Name = "lblDiscSurf";
            this.lblDiscSurf.Size = new System.Drawing.Size(83, 18);
            this.lblDiscSurf.TabIndex = 31;
            this.lblDiscSurf.Text = "Disc Surf:";
            this.lblDiscSurf.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblDiscSurfCount
            // 
            this.lblDiscSurfCount.BackColor = System.Drawing.Color.White;
            this.lblDiscSurfCount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDiscSurfCount.ForeColor = System.Drawing.Color.Black;
            this.lblDiscSurfCount.Location = new System.Drawing.Point(181, 18);
            this.lblDiscSurfCount.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblDiscSurfCount.Name = "lblDiscSurfCount";
            this.lblDiscSurfCount.Size = new System.Drawing.Size(83, 18);
            this.lblDiscSurfCount.TabIndex = 51;
            this.lblDiscSurfCount.Text = "0";
            this.lblDiscSurfCount.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.ColumnCount = 3;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel11.Controls.Add(this.lblBlockersCount, 1, 1);
            this.tableLayoutPanel11.Controls.Add(this.lblBlockers, 1, 0);
            this.tableLayoutPanel11.Controls.Add(this.lblLuminaires, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.lblLumCount, 0, 1);
            this.tableLayoutPanel11.Location = new System.Drawing.Point(3, 57);
            this.tableLayoutPanel11.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.RowCount = 2;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel11.Size = new System.Drawing.Size(269, 36);
            this.tableLayoutPanel11.TabIndex = 54;
            // 
            // lblBlockersCount
            // 
            this.lblBlockersCount.BackColor = System.Drawing.Color.White;
            this.lblBlockersCount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBlockersCount.ForeColor = System.Drawing.Color.Black;
            this.lblBlockersCount.Location = new System.Drawing.Point(92, 18);
            this.lblBlockersCount.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblBlockersCount.Name = "lblBlockersCount";
            this.lblBlockersCount.Size = new System.Drawing.Size(83, 18);
            this.lblBlockersCount.TabIndex = 49;
            this.lblBlockersCount.Text = "0";
            this.lblBlockersCount.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblBlockers
            // 
            this.lblBlockers.BackColor = System.Drawing.Color.White;
            this.lblBlockers.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblBlockers.ForeColor = System.Drawing.Color.Black;
            this.lblBlockers.Location = new System.Drawing.Point(92, 0);
            this.lblBlockers.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblBlockers.Name = "lblBlockers";
            this.lblBlockers.Size = new System.Drawing.Size(83, 18);
            this.lblBlockers.TabIndex = 31;
            this.lblBlockers.Text = "Blockers:";
            this.lblBlockers.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblLuminaires
            // 
            this.lblLuminaires.BackColor = System.Drawing.Color.White;
            this.lblLuminaires.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLuminaires.ForeColor = System.Drawing.Color.Black;
            this.lblLuminaires.Location = new System.Drawing.Point(3, 0);
            this.lblLuminaires.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblLuminaires.Name = "lblLuminaires";
            this.lblLuminaires.Size = new System.Drawing.Size(83, 18);
            this.lblLuminaires.TabIndex = 32;
            this.lblLuminaires.Text = "Luminaires:";
            this.lblLuminaires.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblLumCount
            // 
            this.lblLumCount.BackColor = System.Drawing.Color.White;
            this.lblLumCount.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLumCount.ForeColor = System.Drawing.Color.Black;
            this.lblLumCount.Location = new System.Drawing.Point(3, 18);
            this.lblLumCount.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblLumCount.Name = "lblLumCount";
            this.lblLumCount.Size = new System.Drawing.Size(83, 18);
            this.lblLumCount.TabIndex = 48;
            this.lblLumCount.Text = "0";
            this.lblLumCount.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // line5
            // 
            this.line5.BackColor = System.Drawing.Color.Transparent;
            this.line5.Location = new System.Drawing.Point(3, 96);
            this.line5.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.line5.Name = "line5";
            this.line5.Size = new System.Drawing.Size(269, 1);
            this.line5.TabIndex = 37;
            this.line5.Text = "line5";
            // 
            // lblSurfaceIdentifier
            // 
            this.lblSurfaceIdentifier.AutoSize = true;
            this.lblSurfaceIdentifier.BackColor = System.Drawing.Color.White;
            this.lblSurfaceIdentifier.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSurfaceIdentifier.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSurfaceIdentifier.ForeColor = System.Drawing.Color.Black;
            this.lblSurfaceIdentifier.Location = new System.Drawing.Point(6, 100);
            this.lblSurfaceIdentifier.Margin = new System.Windows.Forms.Padding(6, 3, 3, 0);
            this.lblSurfaceIdentifier.Name = "lblSurfaceIdentifier";
            this.lblSurfaceIdentifier.Size = new System.Drawing.Size(103, 18);
            this.lblSurfaceIdentifier.TabIndex = 50;
            this.lblSurfaceIdentifier.Text = "Surface Identifier:";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.panel3.Controls.Add(this.lblSurfIDType);
            this.panel3.Controls.Add(this.cmboSurfIDType);
            this.panel3.Controls.Add(this.chkSurfIDEnabled);
            this.panel3.ForeColor = System.Drawing.Color.Black;
            this.panel3.Location = new System.Drawing.Point(3, 118);
            this.panel3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(269, 30);
            this.panel3.TabIndex = 22;
            // 
            // lblSurfIDType
            // 
            this.lblSurfIDType.AutoSize = true;
            this.lblSurfIDType.BackColor = System.Drawing.Color.White;
            this.lblSurfIDType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSurfIDType.ForeColor = System.Drawing.Color.Black;
            this.lblSurfIDType.Location = new System.Drawing.Point(114, 6);
            this.lblSurfIDType.Name = "lblSurfIDType";
            this.lblSurfIDType.Size = new System.Drawing.Size(30, 20);
            this.lblSurfIDType.TabIndex = 20;
            this.lblSurfIDType.Text = "Type:";
            this.lblSurfIDType.TextAlignment = System.Drawing.StringAlignment.Far;
            this.lblSurfIDType.WordWrap = true;
            // 
            // cmboSurfIDType
            // 
            this.cmboSurfIDType.DisplayMember = "Text";
            this.cmboSurfIDType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboSurfIDType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboSurfIDType.ForeColor = System.Drawing.Color.Black;
            this.cmboSurfIDType.FormattingEnabled = true;
            this.cmboSurfIDType.ItemHeight = 18;
            this.cmboSurfIDType.Location = new System.Drawing.Point(151, 3);
            this.cmboSurfIDType.Name = "cmboSurfIDType";
            this.cmboSurfIDType.Size = new System.Drawing.Size(115, 24);
            this.cmboSurfIDType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboSurfIDType.TabIndex = 19;
            this.cmboSurfIDType.SelectedValueChanged += new System.EventHandler(this.cmboSurfIDType_SelectedValueChanged);
            // 
            // chkSurfIDEnabled
            // 
            this.chkSurfIDEnabled.AutoSize = true;
            this.chkSurfIDEnabled.BackColor = System.Drawing.Color.White;
            this.chkSurfIDEnabled.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkSurfIDEnabled.Checked = true;
            this.chkSurfIDEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSurfIDEnabled.CheckValue = "Y";
            this.chkSurfIDEnabled.ForeColor = System.Drawing.Color.Black;
            this.chkSurfIDEnabled.Location = new System.Drawing.Point(3, 6);
            this.chkSurfIDEnabled.Name = "chkSurfIDEnabled";
            this.chkSurfIDEnabled.Size = new System.Drawing.Size(65, 18);
            this.chkSurfIDEnabled.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkSurfIDEnabled.TabIndex = 18;
            this.chkSurfIDEnabled.Text = "Enabled";
            this.chkSurfIDEnabled.CheckedChanged += new System.EventHandler(this.chkSurfIDEnabled_CheckedChanged);
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.panel4.Controls.Add(this.lblSurfIdentifierID);
            this.panel4.Controls.Add(this.txtSurfID);
            this.panel4.Controls.Add(this.tableLayoutPanel7);
            this.panel4.ForeColor = System.Drawing.Color.Black;
            this.panel4.Location = new System.Drawing.Point(3, 148);
            this.panel4.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(269, 25);
            this.panel4.TabIndex = 53;
            // 
            // lblSurfIdentifierID
            // 
            this.lblSurfIdentifierID.AutoSize = true;
            this.lblSurfIdentifierID.BackColor = System.Drawing.Color.White;
            this.lblSurfIdentifierID.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSurfIdentifierID.ForeColor = System.Drawing.Color.Black;
            this.lblSurfIdentifierID.Location = new System.Drawing.Point(4, 3);
            this.lblSurfIdentifierID.Name = "lblSurfIdentifierID";
            this.lblSurfIdentifierID.Size = new System.Drawing.Size(17, 18);
            this.lblSurfIdentifierID.TabIndex = 20;
            this.lblSurfIdentifierID.Text = "ID:";
            this.lblSurfIdentifierID.WordWrap = true;
            // 
            // txtSurfID
            // 
            this.txtSurfID.BackColor = System.Drawing.Color.White;
            this.txtSurfID.Border.Class = "TextBoxBorder";
            this.txtSurfID.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSurfID.DisabledBackColor = System.Drawing.Color.White;
            this.txtSurfID.ForeColor = System.Drawing.Color.Black;
            this.txtSurfID.Location = new System.Drawing.Point(27, 1);
            this.txtSurfID.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtSurfID.Name = "txtSurfID";
            this.txtSurfID.PreventEnterBeep = true;
            this.txtSurfID.Size = new System.Drawing.Size(104, 23);
            this.txtSurfID.TabIndex = 52;
            this.txtSurfID.TextChanged += new System.EventHandler(this.txtSurfID_TextChanged);
            this.txtSurfID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPositiveIntsOnly_KeyPress);
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 1;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel7.Controls.Add(this.btnSurfIDUp, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.btnSurfIDDown, 0, 1);
            this.tableLayoutPanel7.Location = new System.Drawing.Point(137, 0);
            this.tableLayoutPanel7.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 2;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(24, 25);
            this.tableLayoutPanel7.TabIndex = 54;
            // 
            // btnSurfIDUp
            // 
            this.btnSurfIDUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSurfIDUp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnSurfIDUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSurfIDUp.Location = new System.Drawing.Point(0, 0);
            this.btnSurfIDUp.Margin = new System.Windows.Forms.Padding(0);
            this.btnSurfIDUp.Name = "btnSurfIDUp";
            this.btnSurfIDUp.Size = new System.Drawing.Size(24, 12);
            this.btnSurfIDUp.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSurfIDUp.TabIndex = 54;
            this.btnSurfIDUp.Click += new System.EventHandler(this.btnSurfIDUp_Click);
            // 
            // btnSurfIDDown
            // 
            this.btnSurfIDDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSurfIDDown.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnSurfIDDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSurfIDDown.Location = new System.Drawing.Point(0, 12);
            this.btnSurfIDDown.Margin = new System.Windows.Forms.Padding(0);
            this.btnSurfIDDown.Name = "btnSurfIDDown";
            this.btnSurfIDDown.Size = new System.Drawing.Size(24, 13);
            this.btnSurfIDDown.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSurfIDDown.TabIndex = 56;
            this.btnSurfIDDown.Click += new System.EventHandler(this.btnSurfIDDown_Click);
            // 
            // line4
            // 
            this.line4.BackColor = System.Drawing.Color.Transparent;
            this.line4.Location = new System.Drawing.Point(3, 176);
            this.line4.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.line4.Name = "line4";
            this.line4.Size = new System.Drawing.Size(269, 1);
            this.line4.TabIndex = 51;
            this.line4.Text = "line4";
            // 
            // lblCalcPlanes
            // 
            this.lblCalcPlanes.AutoSize = true;
            this.lblCalcPlanes.BackColor = System.Drawing.Color.White;
            this.lblCalcPlanes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCalcPlanes.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCalcPlanes.ForeColor = System.Drawing.Color.Black;
            this.lblCalcPlanes.Location = new System.Drawing.Point(6, 180);
            this.lblCalcPlanes.Margin = new System.Windows.Forms.Padding(6, 3, 3, 0);
            this.lblCalcPlanes.Name = "lblCalcPlanes";
            this.lblCalcPlanes.Size = new System.Drawing.Size(68, 18);
            this.lblCalcPlanes.TabIndex = 25;
            this.lblCalcPlanes.Text = "Calc Planes:";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.panel1.Controls.Add(this.lblCalcPlanesID);
            this.panel1.Controls.Add(this.txtCalcPlanesID);
            this.panel1.Controls.Add(this.tableLayoutPanel10);
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(3, 198);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(269, 25);
            this.panel1.TabIndex = 21;
            // 
            // lblCalcPlanesID
            // 
            this.lblCalcPlanesID.AutoSize = true;
            this.lblCalcPlanesID.BackColor = System.Drawing.Color.White;
            this.lblCalcPlanesID.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCalcPlanesID.ForeColor = System.Drawing.Color.Black;
            this.lblCalcPlanesID.Location = new System.Drawing.Point(4, 3);
            this.lblCalcPlanesID.Name = "lblCalcPlanesID";
            this.lblCalcPlanesID.Size = new System.Drawing.Size(17, 18);
            this.lblCalcPlanesID.TabIndex = 20;
            this.lblCalcPlanesID.Text = "ID:";
            this.lblCalcPlanesID.TextAlignment = System.Drawing.StringAlignment.Far;
            this.lblCalcPlanesID.WordWrap = true;
            // 
            // txtCalcPlanesID
            // 
            this.txtCalcPlanesID.BackColor = System.Drawing.Color.White;
            this.txtCalcPlanesID.Border.Class = "TextBoxBorder";
            this.txtCalcPlanesID.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtCalcPlanesID.DisabledBackColor = System.Drawing.Color.White;
            this.txtCalcPlanesID.ForeColor = System.Drawing.Color.Black;
            this.txtCalcPlanesID.Location = new System.Drawing.Point(27, 1);
            this.txtCalcPlanesID.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.txtCalcPlanesID.Name = "txtCalcPlanesID";
            this.txtCalcPlanesID.PreventEnterBeep = true;
            this.txtCalcPlanesID.Size = new System.Drawing.Size(104, 23);
            this.txtCalcPlanesID.TabIndex = 54;
            this.txtCalcPlanesID.TextChanged += new System.EventHandler(this.txtCalcPlanesID_TextChanged);
            this.txtCalcPlanesID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPositiveIntsOnly_KeyPress);
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.ColumnCount = 1;
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel10.Controls.Add(this.btnCalcIDUp, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.btnCalcIDDown, 0, 1);
            this.tableLayoutPanel10.Location = new System.Drawing.Point(137, 0);
            this.tableLayoutPanel10.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.tableLayoutPanel10.RowCount = 2;
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel10.Size = new System.Drawing.Size(24, 25);
            this.tableLayoutPanel10.TabIndex = 56;
            // 
            // btnCalcIDUp
            // 
            this.btnCalcIDUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCalcIDUp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCalcIDUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCalcIDUp.Location = new System.Drawing.Point(0, 0);
            this.btnCalcIDUp.Margin = new System.Windows.Forms.Padding(0);
            this.btnCalcIDUp.Name = "btnCalcIDUp";
            this.btnCalcIDUp.Size = new System.Drawing.Size(24, 12);
            this.btnCalcIDUp.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCalcIDUp.TabIndex = 54;
            this.btnCalcIDUp.Click += new System.EventHandler(this.btnCalcIDUp_Click);
            // 
            // btnCalcIDDown
            // 
            this.btnCalcIDDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCalcIDDown.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCalcIDDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCalcIDDown.Location = new System.Drawing.Point(0, 12);
            this.btnCalcIDDown.Margin = new System.Windows.Forms.Padding(0);
            this.btnCalcIDDown.Name = "btnCalcIDDown";
            this.btnCalcIDDown.Size = new System.Drawing.Size(24, 13);
            this.btnCalcIDDown.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCalcIDDown.TabIndex = 55;
            this.btnCalcIDDown.Click += new System.EventHandler(this.btnCalcIDDown_Click);
            // 
            // line2
            // 
            this.line2.BackColor = System.Drawing.Color.Transparent;
            this.line2.Location = new System.Drawing.Point(3, 276);
            this.line2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.line2.Name = "line2";
            this.line2.Size = new System.Drawing.Size(269, 1);
            this.line2.TabIndex = 23;
            this.line2.Text = "line2";
            // 
            // lblDisplaying
            // 
            this.lblDisplaying.AutoSize = true;
            this.lblDisplaying.BackColor = System.Drawing.Color.White;
            this.lblDisplaying.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDisplaying.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplaying.ForeColor = System.Drawing.Color.Black;
            this.lblDisplaying.Location = new System.Drawing.Point(6, 280);
            this.lblDisplaying.Margin = new System.Windows.Forms.Padding(6, 3, 3, 0);
            this.lblDisplaying.Name = "lblDisplaying";
            this.lblDisplaying.Size = new System.Drawing.Size(65, 18);
            this.lblDisplaying.TabIndex = 8;
            this.lblDisplaying.Text = "Displaying:";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.Controls.Add(this.chkDiscSurf, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkMotherSurf, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkUserSurf, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 298);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(269, 24);
            this.tableLayoutPanel1.TabIndex = 55;
            // 
            // chkDiscSurf
            // 
            this.chkDiscSurf.AutoSize = true;
            this.chkDiscSurf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDiscSurf.Checked = true;
            this.chkDiscSurf.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDiscSurf.CheckValue = "Y";
            this.chkDiscSurf.Location = new System.Drawing.Point(181, 3);
            this.chkDiscSurf.Name = "chkDiscSurf";
            this.chkDiscSurf.Size = new System.Drawing.Size(69, 18);
            this.chkDiscSurf.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDiscSurf.TabIndex = 1;
            this.chkDiscSurf.Text = "Disc Surf";
            this.chkDiscSurf.CheckedChanged += new System.EventHandler(this.chkDiscSurf_CheckedChanged);
            // 
            // chkMotherSurf
            // 
            this.chkMotherSurf.AutoSize = true;
            this.chkMotherSurf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkMotherSurf.Checked = true;
            this.chkMotherSurf.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMotherSurf.CheckValue = "Y";
            this.chkMotherSurf.Location = new System.Drawing.Point(92, 3);
            this.chkMotherSurf.Name = "chkMotherSurf";
            this.chkMotherSurf.Size = new System.Drawing.Size(86, 18);
            this.chkMotherSurf.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkMotherSurf.TabIndex = 0;
            this.chkMotherSurf.Text = "Mother Surf";
            this.chkMotherSurf.CheckedChanged += new System.EventHandler(this.chkMotherSurf_CheckedChanged);
            // 
            // chkUserSurf
            // 
            this.chkUserSurf.AutoSize = true;
            this.chkUserSurf.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkUserSurf.Checked = true;
            this.chkUserSurf.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUserSurf.CheckValue = "Y";
            this.chkUserSurf.Location = new System.Drawing.Point(3, 3);
            this.chkUserSurf.Name = "chkUserSurf";
            this.chkUserSurf.Size = new System.Drawing.Size(71, 18);
            this.chkUserSurf.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkUserSurf.TabIndex = 2;
            this.chkUserSurf.Text = "User Surf";
            this.chkUserSurf.CheckedChanged += new System.EventHandler(this.chkUserSurf_CheckedChanged);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel3.Controls.Add(this.chkBlockers, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.chkLums, 0, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 322);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(269, 24);
            this.tableLayoutPanel3.TabIndex = 40;
            // 
            // chkBlockers
            // 
            this.chkBlockers.AutoSize = true;
            this.chkBlockers.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkBlockers.Checked = true;
            this.chkBlockers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBlockers.CheckValue = "Y";
            this.chkBlockers.Location = new System.Drawing.Point(92, 3);
            this.chkBlockers.Name = "chkBlockers";
            this.chkBlockers.Size = new System.Drawing.Size(66, 18);
            this.chkBlockers.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkBlockers.TabIndex = 1;
            this.chkBlockers.Text = "Blockers";
            this.chkBlockers.CheckedChanged += new System.EventHandler(this.chkBlockers_CheckedChanged);
            // 
            // chkLums
            // 
            this.chkLums.AutoSize = true;
            this.chkLums.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkLums.Checked = true;
            this.chkLums.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLums.CheckValue = "Y";
            this.chkLums.Location = new System.Drawing.Point(3, 3);
            this.chkLums.Name = "chkLums";
            this.chkLums.Size = new System.Drawing.Size(80, 18);
            this.chkLums.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkLums.TabIndex = 0;
            this.chkLums.Text = "Luminaires";
            this.chkLums.CheckedChanged += new System.EventHandler(this.chkLums_CheckedChanged);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel2.Controls.Add(this.chkIDsOfSurfs, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.chkDaylighting, 1, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 346);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(269, 24);
            this.tableLayoutPanel2.TabIndex = 56;
            // 
            // chkIDsOfSurfs
            // 
            this.chkIDsOfSurfs.AutoSize = true;
            this.chkIDsOfSurfs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkIDsOfSurfs.Location = new System.Drawing.Point(3, 3);
            this.chkIDsOfSurfs.Name = "chkIDsOfSurfs";
            this.chkIDsOfSurfs.Size = new System.Drawing.Size(83, 18);
            this.chkIDsOfSurfs.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkIDsOfSurfs.TabIndex = 43;
            this.chkIDsOfSurfs.Text = "IDs of Surfs";
            this.chkIDsOfSurfs.CheckedChanged += new System.EventHandler(this.chkIDsOfSurfs_CheckedChanged);
            // 
            // chkDaylighting
            // 
            this.chkDaylighting.AutoSize = true;
            this.chkDaylighting.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDaylighting.Location = new System.Drawing.Point(92, 3);
            this.chkDaylighting.Name = "chkDaylighting";
            this.chkDaylighting.Size = new System.Drawing.Size(83, 18);
            this.chkDaylighting.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDaylighting.TabIndex = 1;
            this.chkDaylighting.Text = "Daylighting";
            this.chkDaylighting.CheckedChanged += new System.EventHandler(this.chkDaylighting_CheckedChanged);
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.lblDisplayingType, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.cmboDisplayingType, 1, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 370);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(269, 30);
            this.tableLayoutPanel4.TabIndex = 42;
            // 
            // lblDisplayingType
            // 
            this.lblDisplayingType.BackColor = System.Drawing.Color.White;
            this.lblDisplayingType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDisplayingType.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisplayingType.ForeColor = System.Drawing.Color.Black;
            this.lblDisplayingType.Location = new System.Drawing.Point(6, 3);
            this.lblDisplayingType.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.lblDisplayingType.Name = "lblDisplayingType";
            this.lblDisplayingType.Size = new System.Drawing.Size(31, 24);
            this.lblDisplayingType.TabIndex = 40;
            this.lblDisplayingType.Text = "Type:";
            // 
            // cmboDisplayingType
            // 
            this.cmboDisplayingType.DisplayMember = "Text";
            this.cmboDisplayingType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmboDisplayingType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmboDisplayingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmboDisplayingType.ForeColor = System.Drawing.Color.Black;
            this.cmboDisplayingType.FormattingEnabled = true;
            this.cmboDisplayingType.ItemHeight = 18;
            this.cmboDisplayingType.Location = new System.Drawing.Point(43, 3);
            this.cmboDisplayingType.Name = "cmboDisplayingType";
            this.cmboDisplayingType.Size = new System.Drawing.Size(223, 24);
            this.cmboDisplayingType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmboDisplayingType.TabIndex = 39;
            this.cmboDisplayingType.SelectedValueChanged += new System.EventHandler(this.cmboDisplayingType_SelectedValueChanged);
            // 
            // chkDollHouse
            // 
            this.chkDollHouse.AutoSize = true;
            this.chkDollHouse.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDollHouse.Location = new System.Drawing.Point(6, 400);
            this.chkDollHouse.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.chkDollHouse.Name = "chkDollHouse";
            this.chkDollHouse.Size = new System.Drawing.Size(81, 18);
            this.chkDollHouse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDollHouse.TabIndex = 48;
            this.chkDollHouse.Text = "Doll House";
            this.chkDollHouse.CheckedChanged += new System.EventHandler(this.chkDollHouse_CheckedChanged);
            // 
            // line3
            // 
            this.line3.BackColor = System.Drawing.Color.Transparent;
            this.line3.Location = new System.Drawing.Point(3, 421);
            this.line3.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.line3.Name = "line3";
            this.line3.Size = new System.Drawing.Size(269, 1);
            this.line3.TabIndex = 24;
            this.line3.Text = "line3";
            // 
            // lblAuxData
            // 
            this.lblAuxData.AutoSize = true;
            this.lblAuxData.BackColor = System.Drawing.Color.White;
            this.lblAuxData.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAuxData.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAuxData.ForeColor = System.Drawing.Color.Black;
            this.lblAuxData.Location = new System.Drawing.Point(6, 425);
            this.lblAuxData.Margin = new System.Windows.Forms.Padding(6, 3, 3, 0);
            this.lblAuxData.Name = "lblAuxData";
            this.lblAuxData.Size = new System.Drawing.Size(86, 18);
            this.lblAuxData.TabIndex = 20;
            this.lblAuxData.Text = "Auxiliary Data:";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 3;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel5.Controls.Add(this.btnLoadAux, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.chkDisplayEnts, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.chkDisplayText, 2, 0);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 443);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(269, 30);
            this.tableLayoutPanel5.TabIndex = 43;
            // 
            // btnLoadAux
            // 
            this.btnLoadAux.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnLoadAux.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnLoadAux.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnLoadAux.Location = new System.Drawing.Point(3, 3);
            this.btnLoadAux.Name = "btnLoadAux";
            this.btnLoadAux.Size = new System.Drawing.Size(83, 24);
            this.btnLoadAux.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnLoadAux.TabIndex = 2;
            this.btnLoadAux.Text = "Load Aux.";
            this.btnLoadAux.Click += new System.EventHandler(this.btnLoadAux_Click);
            // 
            // chkDisplayEnts
            // 
            this.chkDisplayEnts.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDisplayEnts.Location = new System.Drawing.Point(92, 3);
            this.chkDisplayEnts.Name = "chkDisplayEnts";
            this.chkDisplayEnts.Size = new System.Drawing.Size(83, 23);
            this.chkDisplayEnts.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDisplayEnts.TabIndex = 57;
            this.chkDisplayEnts.Text = "Display Ents";
            this.chkDisplayEnts.CheckValueChanged += new System.EventHandler(this.chkDisplayEnts_CheckValueChanged);
            // 
            // chkDisplayText
            // 
            this.chkDisplayText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkDisplayText.Location = new System.Drawing.Point(181, 3);
            this.chkDisplayText.Name = "chkDisplayText";
            this.chkDisplayText.Size = new System.Drawing.Size(83, 23);
            this.chkDisplayText.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkDisplayText.TabIndex = 58;
            this.chkDisplayText.Text = "Display Text";
            this.chkDisplayText.CheckedChanged += new System.EventHandler(this.chkDisplayText_CheckedChanged);
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.Color.Transparent;
            this.line1.Location = new System.Drawing.Point(3, 479);
            this.line1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(269, 1);
            this.line1.TabIndex = 22;
            this.line1.Text = "line1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnBrowse);
            this.panel2.Controls.Add(this.lblDirectory);
            this.panel2.Location = new System.Drawing.Point(3, 483);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(269, 24);
            this.panel2.TabIndex = 47;
            // 
            // btnBrowse
            // 
            this.btnBrowse.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBrowse.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBrowse.Location = new System.Drawing.Point(212, 0);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(0);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(57, 23);
            this.btnBrowse.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBrowse.TabIndex = 31;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblDirectory
            // 
            this.lblDirectory.AutoSize = true;
            this.lblDirectory.BackColor = System.Drawing.Color.White;
            this.lblDirectory.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDirectory.Font = new System.Drawing.Font("Segoe UI", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDirectory.ForeColor = System.Drawing.Color.Black;
            this.lblDirectory.Location = new System.Drawing.Point(4, 3);
            this.lblDirectory.Margin = new System.Windows.Forms.Padding(0);
            this.lblDirectory.Name = "lblDirectory";
            this.lblDirectory.Size = new System.Drawing.Size(58, 18);
            this.lblDirectory.TabIndex = 30;
            this.lblDirectory.Text = "Directory:";
            // 
            // lblDir
            // 
            this.lblDir.BackColor = System.Drawing.Color.White;
            this.lblDir.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDir.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDir.ForeColor = System.Drawing.Color.Black;
            this.lblDir.Location = new System.Drawing.Point(6, 510);
            this.lblDir.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this.lblDir.Name = "lblDir";
            this.lblDir.Size = new System.Drawing.Size(263, 69);
            this.lblDir.TabIndex = 46;
            this.lblDir.Text = "C:\\Users\\jdoe\\Documents\\Other\\projects\\TEST PROJECTS";
            this.lblDir.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.lblDir.WordWrap = true;
            // 
            // grpCalcPlanes
            // 
            this.grpCalcPlanes.Controls.Add(this.tblCalcPlanes);
            this.grpCalcPlanes.Location = new System.Drawing.Point(3, 223);
            this.grpCalcPlanes.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.grpCalcPlanes.Name = "grpCalcPlanes";
            this.grpCalcPlanes.Padding = new System.Windows.Forms.Padding(0);
            this.grpCalcPlanes.Size = new System.Drawing.Size(273, 25);
            this.grpCalcPlanes.TabIndex = 57;
            this.grpCalcPlanes.TabStop = false;
            // 
            // tblCalcPlanes
            // 
            this.tblCalcPlanes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.tblCalcPlanes.ColumnCount = 4;
            this.tblCalcPlanes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanes.Controls.Add(this.rdCalcPlanesInter, 0, 0);
            this.tblCalcPlanes.Controls.Add(this.rdCalcPlanesDirect, 0, 0);
            this.tblCalcPlanes.Controls.Add(this.rdCalcPlanesTotal, 1, 0);
            this.tblCalcPlanes.Controls.Add(this.rdCalcPlanesOff, 0, 0);
            this.tblCalcPlanes.ForeColor = System.Drawing.Color.Black;
            this.tblCalcPlanes.Location = new System.Drawing.Point(-1, 4);
            this.tblCalcPlanes.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tblCalcPlanes.Name = "tblCalcPlanes";
            this.tblCalcPlanes.RowCount = 1;
            this.tblCalcPlanes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblCalcPlanes.Size = new System.Drawing.Size(269, 25);
            this.tblCalcPlanes.TabIndex = 18;
            // 
            // rdCalcPlanesInter
            // 
            this.rdCalcPlanesInter.AutoSize = true;
            this.rdCalcPlanesInter.BackColor = System.Drawing.Color.White;
            this.rdCalcPlanesInter.ForeColor = System.Drawing.Color.Black;
            this.rdCalcPlanesInter.Location = new System.Drawing.Point(137, 3);
            this.rdCalcPlanesInter.Name = "rdCalcPlanesInter";
            this.rdCalcPlanesInter.Size = new System.Drawing.Size(49, 19);
            this.rdCalcPlanesInter.TabIndex = 5;
            this.rdCalcPlanesInter.Text = "Inter";
            this.rdCalcPlanesInter.UseVisualStyleBackColor = false;
            this.rdCalcPlanesInter.CheckedChanged += new System.EventHandler(this.rdCalcPlanes_CheckedChanged);
            // 
            // rdCalcPlanesDirect
            // 
            this.rdCalcPlanesDirect.AutoSize = true;
            this.rdCalcPlanesDirect.BackColor = System.Drawing.Color.White;
            this.rdCalcPlanesDirect.ForeColor = System.Drawing.Color.Black;
            this.rdCalcPlanesDirect.Location = new System.Drawing.Point(70, 3);
            this.rdCalcPlanesDirect.Name = "rdCalcPlanesDirect";
            this.rdCalcPlanesDirect.Size = new System.Drawing.Size(56, 19);
            this.rdCalcPlanesDirect.TabIndex = 4;
            this.rdCalcPlanesDirect.Text = "Direct";
            this.rdCalcPlanesDirect.UseVisualStyleBackColor = false;
            this.rdCalcPlanesDirect.CheckedChanged += new System.EventHandler(this.rdCalcPlanes_CheckedChanged);
            // 
            // rdCalcPlanesTotal
            // 
            this.rdCalcPlanesTotal.AutoSize = true;
            this.rdCalcPlanesTotal.BackColor = System.Drawing.Color.White;
            this.rdCalcPlanesTotal.ForeColor = System.Drawing.Color.Black;
            this.rdCalcPlanesTotal.Location = new System.Drawing.Point(204, 3);
            this.rdCalcPlanesTotal.Name = "rdCalcPlanesTotal";
            this.rdCalcPlanesTotal.Size = new System.Drawing.Size(50, 19);
            this.rdCalcPlanesTotal.TabIndex = 3;
            this.rdCalcPlanesTotal.Text = "Total";
            this.rdCalcPlanesTotal.UseVisualStyleBackColor = false;
            this.rdCalcPlanesTotal.CheckedChanged += new System.EventHandler(this.rdCalcPlanes_CheckedChanged);
            // 
            // rdCalcPlanesOff
            // 
            this.rdCalcPlanesOff.AutoSize = true;
            this.rdCalcPlanesOff.BackColor = System.Drawing.Color.White;
            this.rdCalcPlanesOff.Checked = true;
            this.rdCalcPlanesOff.ForeColor = System.Drawing.Color.Black;
            this.rdCalcPlanesOff.Location = new System.Drawing.Point(3, 3);
            this.rdCalcPlanesOff.Name = "rdCalcPlanesOff";
            this.rdCalcPlanesOff.Size = new System.Drawing.Size(42, 19);
            this.rdCalcPlanesOff.TabIndex = 2;
            this.rdCalcPlanesOff.TabStop = true;
            this.rdCalcPlanesOff.Text = "Off";
            this.rdCalcPlanesOff.UseVisualStyleBackColor = false;
            this.rdCalcPlanesOff.CheckedChanged += new System.EventHandler(this.rdCalcPlanes_CheckedChanged);
            // 
            // grpCalcPlanesST
            // 
            this.grpCalcPlanesST.Controls.Add(this.tblCalcPlanesST);
            this.grpCalcPlanesST.Location = new System.Drawing.Point(3, 248);
            this.grpCalcPlanesST.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.grpCalcPlanesST.Name = "grpCalcPlanesST";
            this.grpCalcPlanesST.Padding = new System.Windows.Forms.Padding(0);
            this.grpCalcPlanesST.Size = new System.Drawing.Size(273, 25);
            this.grpCalcPlanesST.TabIndex = 58;
            this.grpCalcPlanesST.TabStop = false;
            // 
            // tblCalcPlanesST
            // 
            this.tblCalcPlanesST.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.tblCalcPlanesST.ColumnCount = 4;
            this.tblCalcPlanesST.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanesST.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanesST.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanesST.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tblCalcPlanesST.Controls.Add(this.lblCalcPlanesST, 0, 0);
            this.tblCalcPlanesST.Controls.Add(this.rdCalcPlanesSTNone, 1, 0);
            this.tblCalcPlanesST.Controls.Add(this.rdCalcPlanesSTHeat, 2, 0);
            this.tblCalcPlanesST.Controls.Add(this.rdCalcPlanesSTHeight, 3, 0);
            this.tblCalcPlanesST.ForeColor = System.Drawing.Color.Black;
            this.tblCalcPlanesST.Location = new System.Drawing.Point(-1, 4);
            this.tblCalcPlanesST.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tblCalcPlanesST.Name = "tblCalcPlanesST";
            this.tblCalcPlanesST.RowCount = 1;
            this.tblCalcPlanesST.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblCalcPlanesST.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblCalcPlanesST.Size = new System.Drawing.Size(269, 25);
            this.tblCalcPlanesST.TabIndex = 18;
            // 
            // lblCalcPlanesST
            // 
            this.lblCalcPlanesST.AutoSize = true;
            this.lblCalcPlanesST.BackColor = System.Drawing.Color.White;
            this.lblCalcPlanesST.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCalcPlanesST.ForeColor = System.Drawing.Color.Black;
            this.lblCalcPlanesST.Location = new System.Drawing.Point(3, 3);
            this.lblCalcPlanesST.Name = "lblCalcPlanesST";
            this.lblCalcPlanesST.Size = new System.Drawing.Size(55, 18);
            this.lblCalcPlanesST.TabIndex = 57;
            this.lblCalcPlanesST.Text = "Surf Type:";
            this.lblCalcPlanesST.WordWrap = true;
            // 
            // rdCalcPlanesSTNone
            // 
            this.rdCalcPlanesSTNone.AutoSize = true;
            this.rdCalcPlanesSTNone.BackColor = System.Drawing.Color.White;
            this.rdCalcPlanesSTNone.Checked = true;
            this.rdCalcPlanesSTNone.ForeColor = System.Drawing.Color.Black;
            this.rdCalcPlanesSTNone.Location = new System.Drawing.Point(70, 3);
            this.rdCalcPlanesSTNone.Name = "rdCalcPlanesSTNone";
            this.rdCalcPlanesSTNone.Size = new System.Drawing.Size(54, 19);
            this.rdCalcPlanesSTNone.TabIndex = 57;
            this.rdCalcPlanesSTNone.TabStop = true;
            this.rdCalcPlanesSTNone.Text = "None";
            this.rdCalcPlanesSTNone.UseVisualStyleBackColor = false;
            this.rdCalcPlanesSTNone.CheckedChanged += new System.EventHandler(this.rdCalcPlanesSurfType_CheckedChanged);
            // 
            // rdCalcPlanesSTHeat
            // 
            this.rdCalcPlanesSTHeat.AutoSize = true;
            this.rdCalcPlanesSTHeat.BackColor = System.Drawing.Color.White;
            this.rdCalcPlanesSTHeat.ForeColor = System.Drawing.Color.Black;
            this.rdCalcPlanesSTHeat.Location = new System.Drawing.Point(137, 3);
            this.rdCalcPlanesSTHeat.Name = "rdCalcPlanesSTHeat";
            this.rdCalcPlanesSTHeat.Size = new System.Drawing.Size(50, 19);
            this.rdCalcPlanesSTHeat.TabIndex = 57;
            this.rdCalcPlanesSTHeat.Text = "Heat";
            this.rdCalcPlanesSTHeat.UseVisualStyleBackColor = false;
            this.rdCalcPlanesSTHeat.CheckedChanged += new System.EventHandler(this.rdCalcPlanesSurfType_CheckedChanged);
            // 
            // rdCalcPlanesSTHeight
            // 
            this.rdCalcPlanesSTHeight.AutoSize = true;
            this.rdCalcPlanesSTHeight.BackColor = System.Drawing.Color.White;
            this.rdCalcPlanesSTHeight.ForeColor = System.Drawing.Color.Black;
            this.rdCalcPlanesSTHeight.Location = new System.Drawing.Point(204, 3);
            this.rdCalcPlanesSTHeight.Name = "rdCalcPlanesSTHeight";
            this.rdCalcPlanesSTHeight.Size = new System.Drawing.Size(61, 19);
            this.rdCalcPlanesSTHeight.TabIndex = 57;
            this.rdCalcPlanesSTHeight.Text = "Height";
            this.rdCalcPlanesSTHeight.UseVisualStyleBackColor = false;
            this.rdCalcPlanesSTHeight.CheckedChanged += new System.EventHandler(this.rdCalcPlanesSurfType_CheckedChanged);
            // 
            // frmDisplayFunctions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(276, 585);
            this.Controls.Add(this.flowMain);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.Name = "frmDisplayFunctions";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Viewer";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmDisplayFunctions_FormClosed);
            this.Shown += new System.EventHandler(this.frmDisplayFunctions_Shown);
            this.flowMain.ResumeLayout(false);
            this.flowMain.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel11.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.grpCalcPlanes.ResumeLayout(false);
            this.tblCalcPlanes.ResumeLayout(false);
            this.tblCalcPlanes.PerformLayout();
            this.grpCalcPlanesST.ResumeLayout(false);
            this.tblCalcPlanesST.ResumeLayout(false);
            this.tblCalcPlanesST.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowMain;
        private DevComponents.DotNetBar.LabelX lblDisplaying;
        private DevComponents.DotNetBar.LabelX lblAuxData;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.Controls.Line line1;
        private DevComponents.DotNetBar.Controls.Line line2;
        private DevComponents.DotNetBar.Controls.Line line3;
        private DevComponents.DotNetBar.LabelX lblCalcPlanes;
        private DevComponents.DotNetBar.LabelX lblCalcPlanesID;
        private DevComponents.DotNetBar.LabelX lblNumberOf;
        private DevComponents.DotNetBar.Controls.Line line5;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkLums;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkBlockers;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkMotherSurf;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDiscSurf;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkUserSurf;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevComponents.DotNetBar.LabelX lblDisplayingType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboDisplayingType;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private DevComponents.DotNetBar.LabelX lblBlockers;
        private DevComponents.DotNetBar.LabelX lblLuminaires;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private DevComponents.DotNetBar.LabelX lblMotherSurf;
        private DevComponents.DotNetBar.LabelX lblDiscSurf;
        private DevComponents.DotNetBar.LabelX lblUserSurf;
        private DevComponents.DotNetBar.LabelX lblLumCount;
        private DevComponents.DotNetBar.LabelX lblBlockersCount;
        private DevComponents.DotNetBar.LabelX lblMotherSurfCount;
        private DevComponents.DotNetBar.LabelX lblDiscSurfCount;
        private DevComponents.DotNetBar.LabelX lblUserSurfCount;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkIDsOfSurfs;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDollHouse;
        private System.Windows.Forms.Panel panel2;
        private DevComponents.DotNetBar.ButtonX btnBrowse;
        private DevComponents.DotNetBar.LabelX lblDirectory;
        private DevComponents.DotNetBar.LabelX lblDir;
        private DevComponents.DotNetBar.LabelX lblSurfaceIdentifier;
        private System.Windows.Forms.Panel panel3;
        private DevComponents.DotNetBar.LabelX lblSurfIDType;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmboSurfIDType;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkSurfIDEnabled;
        private System.Windows.Forms.Panel panel4;
        private DevComponents.DotNetBar.LabelX lblSurfIdentifierID;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSurfID;
        private DevComponents.DotNetBar.Controls.Line line4;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDaylighting;
        private DevComponents.DotNetBar.Controls.TextBoxX txtCalcPlanesID;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private DevComponents.DotNetBar.ButtonX btnSurfIDUp;
        private DevComponents.DotNetBar.ButtonX btnSurfIDDown;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private DevComponents.DotNetBar.ButtonX btnCalcIDUp;
        private DevComponents.DotNetBar.ButtonX btnCalcIDDown;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDisplayEnts;
        private DevComponents.DotNetBar.ButtonX btnLoadAux;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkDisplayText;
        private System.Windows.Forms.GroupBox grpCalcPlanes;
        private System.Windows.Forms.TableLayoutPanel tblCalcPlanes;
        private System.Windows.Forms.RadioButton rdCalcPlanesInter;
        private System.Windows.Forms.RadioButton rdCalcPlanesDirect;
        private System.Windows.Forms.RadioButton rdCalcPlanesTotal;
        private System.Windows.Forms.RadioButton rdCalcPlanesOff;
        private System.Windows.Forms.GroupBox grpCalcPlanesST;
        private System.Windows.Forms.TableLayoutPanel tblCalcPlanesST;
        private DevComponents.DotNetBar.LabelX lblCalcPlanesST;
        private System.Windows.Forms.RadioButton rdCalcPlanesSTNone;
        private System.Windows.Forms.RadioButton rdCalcPlanesSTHeat;
        private System.Windows.Forms.RadioButton rdCalcPlanesSTHeight;
    }
}
