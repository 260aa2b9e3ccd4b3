namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    partial class FM3SliderInput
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
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.txtB = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblB = new DevComponents.DotNetBar.LabelX();
            this.txtG = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblG = new DevComponents.DotNetBar.LabelX();
            this.txtR = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblR = new DevComponents.DotNetBar.LabelX();
            this.sldrR = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrG = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrB = new DevComponents.DotNetBar.Controls.Slider();
            this.tblMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.Location = new System.Drawing.Point(3, 3);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(96, 18);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            this.lblName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // tblMain
            // 
            this.tblMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tblMain.BackColor = System.Drawing.Color.Transparent;
            this.tblMain.ColumnCount = 7;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tblMain.Controls.Add(this.txtB, 6, 0);
            this.tblMain.Controls.Add(this.lblB, 5, 0);
            this.tblMain.Controls.Add(this.txtG, 4, 0);
            this.tblMain.Controls.Add(this.lblG, 3, 0);
            this.tblMain.Controls.Add(this.txtR, 2, 0);
            this.tblMain.Controls.Add(this.lblR, 1, 0);
            this.tblMain.Controls.Add(this.lblName, 0, 0);
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 1;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Size = new System.Drawing.Size(342, 29);
            this.tblMain.TabIndex = 1;
            // 
            // txtB
            // 
            this.txtB.BackColor = System.Drawing.Color.White;
            this.txtB.Border.Class = "TextBoxBorder";
            this.txtB.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtB.DisabledBackColor = System.Drawing.Color.White;
            this.txtB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtB.ForeColor = System.Drawing.Color.Black;
            this.txtB.Location = new System.Drawing.Point(285, 3);
            this.txtB.Name = "txtB";
            this.txtB.PreventEnterBeep = true;
            this.txtB.Size = new System.Drawing.Size(54, 23);
            this.txtB.TabIndex = 8;
            // 
            // lblB
            // 
            this.lblB.AutoSize = true;
            this.lblB.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblB.Location = new System.Drawing.Point(265, 3);
            this.lblB.Name = "lblB";
            this.lblB.Size = new System.Drawing.Size(12, 18);
            this.lblB.TabIndex = 7;
            this.lblB.Text = "B:";
            this.lblB.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // txtG
            // 
            this.txtG.BackColor = System.Drawing.Color.White;
            this.txtG.Border.Class = "TextBoxBorder";
            this.txtG.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtG.DisabledBackColor = System.Drawing.Color.White;
            this.txtG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtG.ForeColor = System.Drawing.Color.Black;
            this.txtG.Location = new System.Drawing.Point(205, 3);
            this.txtG.Name = "txtG";
            this.txtG.PreventEnterBeep = true;
            this.txtG.Size = new System.Drawing.Size(54, 23);
            this.txtG.TabIndex = 7;
            // 
            // lblG
            // 
            this.lblG.AutoSize = true;
            this.lblG.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblG.Location = new System.Drawing.Point(185, 3);
            this.lblG.Name = "lblG";
            this.lblG.Size = new System.Drawing.Size(13, 18);
            this.lblG.TabIndex = 6;
            this.lblG.Text = "G:";
            this.lblG.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // txtR
            // 
            this.txtR.BackColor = System.Drawing.Color.White;
            this.txtR.Border.Class = "TextBoxBorder";
            this.txtR.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtR.DisabledBackColor = System.Drawing.Color.White;
            this.txtR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtR.ForeColor = System.Drawing.Color.Black;
            this.txtR.Location = new System.Drawing.Point(125, 3);
            this.txtR.Name = "txtR";
            this.txtR.PreventEnterBeep = true;
            this.txtR.Size = new System.Drawing.Size(54, 23);
            this.txtR.TabIndex = 1;
            // 
            // lblR
            // 
            this.lblR.AutoSize = true;
            this.lblR.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblR.Location = new System.Drawing.Point(105, 3);
            this.lblR.Name = "lblR";
            this.lblR.Size = new System.Drawing.Size(12, 18);
            this.lblR.TabIndex = 2;
            this.lblR.Text = "R:";
            this.lblR.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // sldrR
            // 
            this.sldrR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sldrR.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrR.LabelWidth = 8;
            this.sldrR.Location = new System.Drawing.Point(3, 32);
            this.sldrR.Maximum = 255;
            this.sldrR.Name = "sldrR";
            this.sldrR.Size = new System.Drawing.Size(336, 28);
            this.sldrR.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrR.TabIndex = 3;
            this.sldrR.Text = "R";
            this.sldrR.Value = 0;
            // 
            // sldrG
            // 
            this.sldrG.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sldrG.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrG.LabelWidth = 8;
            this.sldrG.Location = new System.Drawing.Point(3, 68);
            this.sldrG.Maximum = 255;
            this.sldrG.Name = "sldrG";
            this.sldrG.Size = new System.Drawing.Size(336, 28);
            this.sldrG.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrG.TabIndex = 4;
            this.sldrG.Text = "G";
            this.sldrG.Value = 0;
            // 
            // sldrB
            // 
            this.sldrB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sldrB.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrB.LabelWidth = 8;
            this.sldrB.Location = new System.Drawing.Point(3, 104);
            this.sldrB.Maximum = 255;
            this.sldrB.Name = "sldrB";
            this.sldrB.Size = new System.Drawing.Size(336, 28);
            this.sldrB.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrB.TabIndex = 5;
            this.sldrB.Text = "B";
            this.sldrB.Value = 0;
            // 
            // FM3SliderInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sldrB);
            this.Controls.Add(this.sldrG);
            this.Controls.Add(this.sldrR);
            this.Controls.Add(this.tblMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Name = "FM3SliderInput";
            this.Size = new System.Drawing.Size(342, 145);
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblName;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private DevComponents.DotNetBar.Controls.TextBoxX txtR;
        private DevComponents.DotNetBar.Controls.Slider sldrR;
        private DevComponents.DotNetBar.Controls.Slider sldrG;
        private DevComponents.DotNetBar.Controls.Slider sldrB;
        private DevComponents.DotNetBar.Controls.TextBoxX txtB;
        private DevComponents.DotNetBar.LabelX lblB;
        private DevComponents.DotNetBar.Controls.TextBoxX txtG;
        private DevComponents.DotNetBar.LabelX lblG;
        private DevComponents.DotNetBar.LabelX lblR;
    }
}
