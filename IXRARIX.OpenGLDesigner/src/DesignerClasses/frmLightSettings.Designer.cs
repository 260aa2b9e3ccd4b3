namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    partial class frmLightSettings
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

        private void InitializeComponent()
        {
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblTitle = new DevComponents.DotNetBar.LabelX();
            this.btnDone = new DevComponents.DotNetBar.ButtonX();
            this.pnlMid = new System.Windows.Forms.Panel();
            this.sldrSunLightY = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrSunLightX = new DevComponents.DotNetBar.Controls.Slider();
            this.sldrSunLightLvl = new DevComponents.DotNetBar.Controls.Slider();
            this.chkSunLight = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblSSAONoiseTextSize = new DevComponents.DotNetBar.LabelX();
            this.txtSSAONoiseTextSize = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblSSAORadius = new DevComponents.DotNetBar.LabelX();
            this.txtSSAORadius = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblSSAOKernSize = new DevComponents.DotNetBar.LabelX();
            this.txtSSAOKernSize = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.chkSSAO = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblSSAOBias = new DevComponents.DotNetBar.LabelX();
            this.txtSSAOBias = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.sldrAmbientLvl = new DevComponents.DotNetBar.Controls.Slider();
            this.chkAmbientLight = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkAdvRendering = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkFaceMat = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.panelEx1.SuspendLayout();
            this.tblMain.SuspendLayout();
            this.pnlMid.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.tblMain);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(2);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(445, 408);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 0;
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.lblTitle, 0, 0);
            this.tblMain.Controls.Add(this.btnDone, 0, 2);
            this.tblMain.Controls.Add(this.pnlMid, 0, 1);
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.ForeColor = System.Drawing.Color.Black;
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 3;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblMain.Size = new System.Drawing.Size(445, 408);
            this.tblMain.TabIndex = 11;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.Location = new System.Drawing.Point(185, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(75, 18);
            this.lblTitle.TabIndex = 4;
            this.lblTitle.Text = "Light Settings";
            this.lblTitle.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // btnDone
            // 
            this.btnDone.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDone.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDone.Location = new System.Drawing.Point(377, 379);
            this.btnDone.Margin = new System.Windows.Forms.Padding(2);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(66, 27);
            this.btnDone.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDone.TabIndex = 5;
            this.btnDone.Text = "Done";
            // 
            // pnlMid
            // 
            this.pnlMid.Controls.Add(this.chkFaceMat);
            this.pnlMid.Controls.Add(this.sldrSunLightY);
            this.pnlMid.Controls.Add(this.sldrSunLightX);
            this.pnlMid.Controls.Add(this.sldrSunLightLvl);
            this.pnlMid.Controls.Add(this.chkSunLight);
            this.pnlMid.Controls.Add(this.lblSSAONoiseTextSize);
            this.pnlMid.Controls.Add(this.txtSSAONoiseTextSize);
            this.pnlMid.Controls.Add(this.lblSSAORadius);
            this.pnlMid.Controls.Add(this.txtSSAORadius);
            this.pnlMid.Controls.Add(this.lblSSAOKernSize);
            this.pnlMid.Controls.Add(this.txtSSAOKernSize);
            this.pnlMid.Controls.Add(this.chkSSAO);
            this.pnlMid.Controls.Add(this.lblSSAOBias);
            this.pnlMid.Controls.Add(this.txtSSAOBias);
            this.pnlMid.Controls.Add(this.sldrAmbientLvl);
            this.pnlMid.Controls.Add(this.chkAmbientLight);
            this.pnlMid.Controls.Add(this.chkAdvRendering);
            this.pnlMid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMid.ForeColor = System.Drawing.Color.Black;
            this.pnlMid.Location = new System.Drawing.Point(0, 27);
            this.pnlMid.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMid.Name = "pnlMid";
            this.pnlMid.Size = new System.Drawing.Size(445, 349);
            this.pnlMid.TabIndex = 6;
            // 
            // sldrSunLightY
            // 
            this.sldrSunLightY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sldrSunLightY.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrSunLightY.ForeColor = System.Drawing.Color.Black;
            this.sldrSunLightY.LabelWidth = 128;
            this.sldrSunLightY.Location = new System.Drawing.Point(4, 315);
            this.sldrSunLightY.Maximum = 180;
            this.sldrSunLightY.Name = "sldrSunLightY";
            this.sldrSunLightY.Size = new System.Drawing.Size(439, 28);
            this.sldrSunLightY.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrSunLightY.TabIndex = 17;
            this.sldrSunLightY.Tag = "sunLightAngleYAxis";
            this.sldrSunLightY.Text = "Sun Light Angle Y Axis:";
            this.sldrSunLightY.Value = 78;
            // 
            // sldrSunLightX
            // 
            this.sldrSunLightX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sldrSunLightX.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrSunLightX.ForeColor = System.Drawing.Color.Black;
            this.sldrSunLightX.LabelWidth = 128;
            this.sldrSunLightX.Location = new System.Drawing.Point(3, 283);
            this.sldrSunLightX.Maximum = 180;
            this.sldrSunLightX.Name = "sldrSunLightX";
            this.sldrSunLightX.Size = new System.Drawing.Size(439, 28);
            this.sldrSunLightX.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrSunLightX.TabIndex = 5;
            this.sldrSunLightX.Tag = "sunLightAngleXAxis";
            this.sldrSunLightX.Text = "Sun Light Angle X Axis:";
            this.sldrSunLightX.Value = 102;
            // 
            // sldrSunLightLvl
            // 
            this.sldrSunLightLvl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sldrSunLightLvl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrSunLightLvl.ForeColor = System.Drawing.Color.Black;
            this.sldrSunLightLvl.LabelWidth = 128;
            this.sldrSunLightLvl.Location = new System.Drawing.Point(3, 251);
            this.sldrSunLightLvl.Name = "sldrSunLightLvl";
            this.sldrSunLightLvl.Size = new System.Drawing.Size(439, 28);
            this.sldrSunLightLvl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrSunLightLvl.TabIndex = 16;
            this.sldrSunLightLvl.Tag = "sunLightLevel";
            this.sldrSunLightLvl.Text = "Sun Light Level:";
            this.sldrSunLightLvl.Value = 80;
            // 
            // chkSunLight
            // 
            this.chkSunLight.AutoSize = true;
            this.chkSunLight.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkSunLight.ForeColor = System.Drawing.Color.Black;
            this.chkSunLight.Location = new System.Drawing.Point(3, 227);
            this.chkSunLight.Name = "chkSunLight";
            this.chkSunLight.Size = new System.Drawing.Size(72, 18);
            this.chkSunLight.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkSunLight.TabIndex = 15;
            this.chkSunLight.Tag = "sunLight";
            this.chkSunLight.Text = "Sun Light";
            // 
            // lblSSAONoiseTextSize
            // 
            this.lblSSAONoiseTextSize.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblSSAONoiseTextSize.AutoSize = true;
            this.lblSSAONoiseTextSize.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSSAONoiseTextSize.ForeColor = System.Drawing.Color.Black;
            this.lblSSAONoiseTextSize.Location = new System.Drawing.Point(3, 203);
            this.lblSSAONoiseTextSize.Name = "lblSSAONoiseTextSize";
            this.lblSSAONoiseTextSize.Size = new System.Drawing.Size(131, 18);
            this.lblSSAONoiseTextSize.TabIndex = 14;
            this.lblSSAONoiseTextSize.Text = "SSAO Noise Texure Size:";
            this.lblSSAONoiseTextSize.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // txtSSAONoiseTextSize
            // 
            this.txtSSAONoiseTextSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSSAONoiseTextSize.BackColor = System.Drawing.Color.White;
            this.txtSSAONoiseTextSize.Border.Class = "TextBoxBorder";
            this.txtSSAONoiseTextSize.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSSAONoiseTextSize.DisabledBackColor = System.Drawing.Color.White;
            this.txtSSAONoiseTextSize.ForeColor = System.Drawing.Color.Black;
            this.txtSSAONoiseTextSize.Location = new System.Drawing.Point(140, 201);
            this.txtSSAONoiseTextSize.Name = "txtSSAONoiseTextSize";
            this.txtSSAONoiseTextSize.PreventEnterBeep = true;
            this.txtSSAONoiseTextSize.Size = new System.Drawing.Size(302, 23);
            this.txtSSAONoiseTextSize.TabIndex = 13;
            this.txtSSAONoiseTextSize.Tag = "SSAONoiseTextureSize";
            this.txtSSAONoiseTextSize.Text = "4";
            // 
            // lblSSAORadius
            // 
            this.lblSSAORadius.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblSSAORadius.AutoSize = true;
            this.lblSSAORadius.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSSAORadius.ForeColor = System.Drawing.Color.Black;
            this.lblSSAORadius.Location = new System.Drawing.Point(3, 177);
            this.lblSSAORadius.Name = "lblSSAORadius";
            this.lblSSAORadius.Size = new System.Drawing.Size(73, 18);
            this.lblSSAORadius.TabIndex = 12;
            this.lblSSAORadius.Text = "SSAO Radius:";
            this.lblSSAORadius.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // txtSSAORadius
            // 
            this.txtSSAORadius.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSSAORadius.BackColor = System.Drawing.Color.White;
            this.txtSSAORadius.Border.Class = "TextBoxBorder";
            this.txtSSAORadius.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSSAORadius.DisabledBackColor = System.Drawing.Color.White;
            this.txtSSAORadius.ForeColor = System.Drawing.Color.Black;
            this.txtSSAORadius.Location = new System.Drawing.Point(140, 175);
            this.txtSSAORadius.Name = "txtSSAORadius";
            this.txtSSAORadius.PreventEnterBeep = true;
            this.txtSSAORadius.Size = new System.Drawing.Size(302, 23);
            this.txtSSAORadius.TabIndex = 11;
            this.txtSSAORadius.Tag = "SSAORadius";
            this.txtSSAORadius.Text = "2.0";
            // 
            // lblSSAOKernSize
            // 
            this.lblSSAOKernSize.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblSSAOKernSize.AutoSize = true;
            this.lblSSAOKernSize.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSSAOKernSize.ForeColor = System.Drawing.Color.Black;
            this.lblSSAOKernSize.Location = new System.Drawing.Point(3, 151);
            this.lblSSAOKernSize.Name = "lblSSAOKernSize";
            this.lblSSAOKernSize.Size = new System.Drawing.Size(95, 18);
            this.lblSSAOKernSize.TabIndex = 10;
            this.lblSSAOKernSize.Text = "SSAO Kernal Size:";
            this.lblSSAOKernSize.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // txtSSAOKernSize
            // 
            this.txtSSAOKernSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSSAOKernSize.BackColor = System.Drawing.Color.White;
            this.txtSSAOKernSize.Border.Class = "TextBoxBorder";
            this.txtSSAOKernSize.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSSAOKernSize.DisabledBackColor = System.Drawing.Color.White;
            this.txtSSAOKernSize.ForeColor = System.Drawing.Color.Black;
            this.txtSSAOKernSize.Location = new System.Drawing.Point(140, 149);
            this.txtSSAOKernSize.Name = "txtSSAOKernSize";
            this.txtSSAOKernSize.PreventEnterBeep = true;
            this.txtSSAOKernSize.Size = new System.Drawing.Size(302, 23);
            this.txtSSAOKernSize.TabIndex = 9;
            this.txtSSAOKernSize.Tag = "SSAOKernalSize";
            this.txtSSAOKernSize.Text = "64";
            // 
            // chkSSAO
            // 
            this.chkSSAO.AutoSize = true;
            this.chkSSAO.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkSSAO.ForeColor = System.Drawing.Color.Black;
            this.chkSSAO.Location = new System.Drawing.Point(3, 101);
            this.chkSSAO.Name = "chkSSAO";
            this.chkSSAO.Size = new System.Drawing.Size(52, 18);
            this.chkSSAO.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkSSAO.TabIndex = 8;
            this.chkSSAO.Tag = "SSAO";
            this.chkSSAO.Text = "SSAO";
            // 
            // lblSSAOBias
            // 
            this.lblSSAOBias.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblSSAOBias.AutoSize = true;
            this.lblSSAOBias.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSSAOBias.ForeColor = System.Drawing.Color.Black;
            this.lblSSAOBias.Location = new System.Drawing.Point(3, 125);
            this.lblSSAOBias.Name = "lblSSAOBias";
            this.lblSSAOBias.Size = new System.Drawing.Size(59, 18);
            this.lblSSAOBias.TabIndex = 7;
            this.lblSSAOBias.Text = "SSAO Bias:";
            this.lblSSAOBias.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // txtSSAOBias
            // 
            this.txtSSAOBias.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSSAOBias.BackColor = System.Drawing.Color.White;
            this.txtSSAOBias.Border.Class = "TextBoxBorder";
            this.txtSSAOBias.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSSAOBias.DisabledBackColor = System.Drawing.Color.White;
            this.txtSSAOBias.ForeColor = System.Drawing.Color.Black;
            this.txtSSAOBias.Location = new System.Drawing.Point(140, 123);
            this.txtSSAOBias.Name = "txtSSAOBias";
            this.txtSSAOBias.PreventEnterBeep = true;
            this.txtSSAOBias.Size = new System.Drawing.Size(302, 23);
            this.txtSSAOBias.TabIndex = 5;
            this.txtSSAOBias.Tag = "SSAOBias";
            this.txtSSAOBias.Text = "0.025";
            // 
            // sldrAmbientLvl
            // 
            this.sldrAmbientLvl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sldrAmbientLvl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sldrAmbientLvl.ForeColor = System.Drawing.Color.Black;
            this.sldrAmbientLvl.LabelWidth = 128;
            this.sldrAmbientLvl.Location = new System.Drawing.Point(3, 70);
            this.sldrAmbientLvl.Name = "sldrAmbientLvl";
            this.sldrAmbientLvl.Size = new System.Drawing.Size(439, 28);
            this.sldrAmbientLvl.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sldrAmbientLvl.TabIndex = 4;
            this.sldrAmbientLvl.Tag = "ambientLevel";
            this.sldrAmbientLvl.Text = "Ambient Level:";
            this.sldrAmbientLvl.Value = 40;
            // 
            // chkAmbientLight
            // 
            this.chkAmbientLight.AutoSize = true;
            this.chkAmbientLight.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAmbientLight.ForeColor = System.Drawing.Color.Black;
            this.chkAmbientLight.Location = new System.Drawing.Point(3, 51);
            this.chkAmbientLight.Name = "chkAmbientLight";
            this.chkAmbientLight.Size = new System.Drawing.Size(97, 18);
            this.chkAmbientLight.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkAmbientLight.TabIndex = 1;
            this.chkAmbientLight.Tag = "ambientLight";
            this.chkAmbientLight.Text = "Ambient Light";
            // 
            // chkAdvRendering
            // 
            this.chkAdvRendering.AutoSize = true;
            this.chkAdvRendering.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAdvRendering.ForeColor = System.Drawing.Color.Black;
            this.chkAdvRendering.Location = new System.Drawing.Point(3, 3);
            this.chkAdvRendering.Name = "chkAdvRendering";
            this.chkAdvRendering.Size = new System.Drawing.Size(133, 18);
            this.chkAdvRendering.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkAdvRendering.TabIndex = 0;
            this.chkAdvRendering.Tag = "advRendering";
            this.chkAdvRendering.Text = "Advanced Rendering";
            // 
            // chkFaceMat
            // 
            this.chkFaceMat.AutoSize = true;
            this.chkFaceMat.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkFaceMat.ForeColor = System.Drawing.Color.Black;
            this.chkFaceMat.Location = new System.Drawing.Point(3, 27);
            this.chkFaceMat.Name = "chkFaceMat";
            this.chkFaceMat.Size = new System.Drawing.Size(93, 18);
            this.chkFaceMat.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkFaceMat.TabIndex = 18;
            this.chkFaceMat.Tag = "faceMaterial";
            this.chkFaceMat.Text = "Face Material";
            // 
            // frmLightSettings
            // 
            this.AcceptButton = this.btnDone;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 408);
            this.ControlBox = false;
            this.Controls.Add(this.panelEx1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "frmLightSettings";
            this.RenderFormText = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.panelEx1.ResumeLayout(false);
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            this.pnlMid.ResumeLayout(false);
            this.pnlMid.PerformLayout();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.ButtonX btnDone;
        private DevComponents.DotNetBar.LabelX lblTitle;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private System.Windows.Forms.Panel pnlMid;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkAdvRendering;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkAmbientLight;
        private DevComponents.DotNetBar.Controls.Slider sldrAmbientLvl;
        private DevComponents.DotNetBar.Controls.Slider sldrSunLightY;
        private DevComponents.DotNetBar.Controls.Slider sldrSunLightX;
        private DevComponents.DotNetBar.Controls.Slider sldrSunLightLvl;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkSunLight;
        private DevComponents.DotNetBar.LabelX lblSSAONoiseTextSize;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSSAONoiseTextSize;
        private DevComponents.DotNetBar.LabelX lblSSAORadius;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSSAORadius;
        private DevComponents.DotNetBar.LabelX lblSSAOKernSize;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSSAOKernSize;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkSSAO;
        private DevComponents.DotNetBar.LabelX lblSSAOBias;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSSAOBias;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkFaceMat;
    }
}
