namespace IXRARIX.ControlsDesigner.DesignerClasses {
	partial class ModulusWizard {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.drpIndirect = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.drpDirect = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.txtIndirect = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.txtDirectLenth = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.drpLuminaire = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.drpControl = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.comboItem1 = new DevComponents.Editors.ComboItem();
            this.comboItem2 = new DevComponents.Editors.ComboItem();
            this.comboItem3 = new DevComponents.Editors.ComboItem();
            this.labelX8 = new DevComponents.DotNetBar.LabelX();
            this.txtZones = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtSensors = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPlace = new DevComponents.DotNetBar.ButtonX();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.drpIndirect, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.drpDirect, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtIndirect, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelX1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtDirectLenth, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.drpLuminaire, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelX4, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelX7, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelX2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.drpControl, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.labelX8, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtZones, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.txtSensors, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.labelX6, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.labelX5, 0, 6);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(283, 288);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // drpIndirect
            // 
            this.drpIndirect.DisplayMember = "Text";
            this.drpIndirect.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpIndirect.ForeColor = System.Drawing.Color.Black;
            this.drpIndirect.FormattingEnabled = true;
            this.drpIndirect.ItemHeight = 18;
            this.drpIndirect.Location = new System.Drawing.Point(200, 87);
            this.drpIndirect.Name = "drpIndirect";
            this.drpIndirect.Size = new System.Drawing.Size(80, 24);
            this.drpIndirect.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpIndirect.TabIndex = 13;
            // 
            // drpDirect
            // 
            this.drpDirect.DisplayMember = "Text";
            this.drpDirect.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpDirect.ForeColor = System.Drawing.Color.Black;
            this.drpDirect.FormattingEnabled = true;
            this.drpDirect.ItemHeight = 18;
            this.drpDirect.Location = new System.Drawing.Point(200, 57);
            this.drpDirect.Name = "drpDirect";
            this.drpDirect.Size = new System.Drawing.Size(80, 24);
            this.drpDirect.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpDirect.TabIndex = 13;
            // 
            // txtIndirect
            // 
            this.txtIndirect.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtIndirect.Border.Class = "TextBoxBorder";
            this.txtIndirect.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtIndirect.DisabledBackColor = System.Drawing.Color.White;
            this.txtIndirect.ForeColor = System.Drawing.Color.Black;
            this.txtIndirect.Location = new System.Drawing.Point(147, 87);
            this.txtIndirect.Name = "txtIndirect";
            this.txtIndirect.PreventEnterBeep = true;
            this.txtIndirect.Size = new System.Drawing.Size(47, 23);
            this.txtIndirect.TabIndex = 12;
            this.txtIndirect.Text = "8";
            // 
            // labelX1
            // 
            this.labelX1.AutoSize = true;
            // 
            // 
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelX1.Location = new System.Drawing.Point(3, 3);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(54, 18);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Luminaire";
            // 
            // txtDirectLenth
            // 
            this.txtDirectLenth.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtDirectLenth.Border.Class = "TextBoxBorder";
            this.txtDirectLenth.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtDirectLenth.DisabledBackColor = System.Drawing.Color.White;
            this.txtDirectLenth.ForeColor = System.Drawing.Color.Black;
            this.txtDirectLenth.Location = new System.Drawing.Point(147, 57);
            this.txtDirectLenth.Name = "txtDirectLenth";
            this.txtDirectLenth.PreventEnterBeep = true;
            this.txtDirectLenth.Size = new System.Drawing.Size(47, 23);
            this.txtDirectLenth.TabIndex = 12;
            this.txtDirectLenth.Text = "8";
            // 
            // drpLuminaire
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.drpLuminaire, 2);
            this.drpLuminaire.DisplayMember = "Text";
            this.drpLuminaire.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpLuminaire.ForeColor = System.Drawing.Color.Black;
            this.drpLuminaire.FormattingEnabled = true;
            this.drpLuminaire.ItemHeight = 18;
            this.drpLuminaire.Location = new System.Drawing.Point(147, 3);
            this.drpLuminaire.Name = "drpLuminaire";
            this.drpLuminaire.Size = new System.Drawing.Size(133, 24);
            this.drpLuminaire.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpLuminaire.TabIndex = 1;
            this.drpLuminaire.SelectedIndexChanged += new System.EventHandler(this.drpLuminaire_SelectedIndexChanged);
            // 
            // labelX4
            // 
            this.labelX4.AutoSize = true;
            // 
            // 
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX4.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelX4.Location = new System.Drawing.Point(3, 117);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(42, 18);
            this.labelX4.TabIndex = 6;
            this.labelX4.Text = "Control";
            // 
            // labelX7
            // 
            this.labelX7.AutoSize = true;
            // 
            // 
            // 
            this.labelX7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX7.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelX7.Location = new System.Drawing.Point(3, 87);
            this.labelX7.Name = "labelX7";
            this.labelX7.PaddingLeft = 18;
            this.labelX7.Size = new System.Drawing.Size(61, 18);
            this.labelX7.TabIndex = 15;
            this.labelX7.Text = "Indirect";
            // 
            // labelX2
            // 
            this.labelX2.AutoSize = true;
            // 
            // 
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelX2.Location = new System.Drawing.Point(3, 57);
            this.labelX2.Name = "labelX2";
            this.labelX2.PaddingLeft = 18;
            this.labelX2.Size = new System.Drawing.Size(52, 18);
            this.labelX2.TabIndex = 2;
            this.labelX2.Text = "Direct";
            // 
            // drpControl
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.drpControl, 2);
            this.drpControl.DisplayMember = "Text";
            this.drpControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.drpControl.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpControl.ForeColor = System.Drawing.Color.Black;
            this.drpControl.FormattingEnabled = true;
            this.drpControl.ItemHeight = 18;
            this.drpControl.Items.AddRange(new object[] {
            this.comboItem1,
            this.comboItem2,
            this.comboItem3});
            this.drpControl.Location = new System.Drawing.Point(147, 117);
            this.drpControl.Name = "drpControl";
            this.drpControl.Size = new System.Drawing.Size(133, 24);
            this.drpControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpControl.TabIndex = 7;
            // 
            // comboItem1
            // 
            this.comboItem1.Text = "nLight";
            // 
            // comboItem2
            // 
            this.comboItem2.Text = "0-10v";
            // 
            // comboItem3
            // 
            this.comboItem3.Text = "DALI";
            // 
            // labelX8
            // 
            this.labelX8.AutoSize = true;
            // 
            // 
            // 
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.labelX8, 2);
            this.labelX8.Location = new System.Drawing.Point(3, 33);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(123, 18);
            this.labelX8.TabIndex = 17;
            this.labelX8.Text = "Illuminated Linear Feet";
            // 
            // txtZones
            // 
            this.txtZones.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtZones.Border.Class = "TextBoxBorder";
            this.txtZones.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.txtZones, 2);
            this.txtZones.DisabledBackColor = System.Drawing.Color.White;
            this.txtZones.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtZones.ForeColor = System.Drawing.Color.Black;
            this.txtZones.Location = new System.Drawing.Point(147, 147);
            this.txtZones.Name = "txtZones";
            this.txtZones.PreventEnterBeep = true;
            this.txtZones.Size = new System.Drawing.Size(133, 23);
            this.txtZones.TabIndex = 13;
            this.txtZones.Text = "1";
            // 
            // txtSensors
            // 
            this.txtSensors.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtSensors.Border.Class = "TextBoxBorder";
            this.txtSensors.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.tableLayoutPanel1.SetColumnSpan(this.txtSensors, 2);
            this.txtSensors.DisabledBackColor = System.Drawing.Color.White;
            this.txtSensors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSensors.ForeColor = System.Drawing.Color.Black;
            this.txtSensors.Location = new System.Drawing.Point(147, 176);
            this.txtSensors.Name = "txtSensors";
            this.txtSensors.PreventEnterBeep = true;
            this.txtSensors.Size = new System.Drawing.Size(133, 23);
            this.txtSensors.TabIndex = 14;
            this.txtSensors.Text = "0";
            // 
            // labelX6
            // 
            this.labelX6.AutoSize = true;
            // 
            // 
            // 
            this.labelX6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX6.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelX6.Location = new System.Drawing.Point(3, 176);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(102, 18);
            this.labelX6.TabIndex = 10;
            this.labelX6.Text = "Integrated Sensors";
            // 
            // labelX5
            // 
            this.labelX5.AutoSize = true;
            // 
            // 
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelX5.Location = new System.Drawing.Point(3, 147);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(72, 18);
            this.labelX5.TabIndex = 8;
            this.labelX5.Text = "Zones In Run";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnPlace);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 257);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(283, 31);
            this.panel1.TabIndex = 1;
            // 
            // btnPlace
            // 
            this.btnPlace.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPlace.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnPlace.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPlace.Location = new System.Drawing.Point(164, 0);
            this.btnPlace.Name = "btnPlace";
            this.btnPlace.Size = new System.Drawing.Size(119, 31);
            this.btnPlace.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnPlace.TabIndex = 0;
            this.btnPlace.Text = "Place Headunits";
            this.btnPlace.Click += new System.EventHandler(this.btnPlace_Click);
            // 
            // ModulusWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(283, 288);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModulusWizard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Modulus Head Unit Wizard";
            this.Shown += new System.EventHandler(this.ModulusWizard_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private DevComponents.DotNetBar.LabelX labelX6;
		private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpControl;
        private DevComponents.DotNetBar.LabelX labelX4;
		private DevComponents.DotNetBar.LabelX labelX2;
		private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpLuminaire;
		private System.Windows.Forms.Panel panel1;
		private DevComponents.DotNetBar.ButtonX btnPlace;
		private DevComponents.Editors.ComboItem comboItem1;
		private DevComponents.Editors.ComboItem comboItem2;
		private DevComponents.Editors.ComboItem comboItem3;
		private DevComponents.DotNetBar.Controls.TextBoxX txtIndirect;
		private DevComponents.DotNetBar.Controls.TextBoxX txtSensors;
		private DevComponents.DotNetBar.Controls.TextBoxX txtZones;
		private DevComponents.DotNetBar.LabelX labelX7;
		private DevComponents.DotNetBar.LabelX labelX8;
		private DevComponents.DotNetBar.Controls.ComboBoxEx drpIndirect;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpDirect;
        private DevComponents.DotNetBar.Controls.TextBoxX txtDirectLenth;
    }
}
