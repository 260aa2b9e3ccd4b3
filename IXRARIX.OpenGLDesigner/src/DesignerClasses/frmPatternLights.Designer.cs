using System.Drawing;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
  partial class frmPatternLights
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
      this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
      this.tblMain = new System.Windows.Forms.TableLayoutPanel();
      this.lblTitle = new DevComponents.DotNetBar.LabelX();
      this.btnDone = new DevComponents.DotNetBar.ButtonX();
      this.pnlMid = new System.Windows.Forms.Panel();
      this.sldrCutoffAngle = new DevComponents.DotNetBar.Controls.Slider();
      this.btnUpdate = new DevComponents.DotNetBar.ButtonX();
      this.sldrOuterCutoffAngle = new DevComponents.DotNetBar.Controls.Slider();
      this.lblOffsetZ = new DevComponents.DotNetBar.LabelX();
      this.txtOffsetZ = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.lblStepZ = new DevComponents.DotNetBar.LabelX();
      this.txtStepZ = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.lblStepXY = new DevComponents.DotNetBar.LabelX();
      this.txtStepXY = new DevComponents.DotNetBar.Controls.TextBoxX();
      this.panelEx1.SuspendLayout();
      this.tblMain.SuspendLayout();
      this.pnlMid.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelEx1
      // 
      this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
      this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      this.panelEx1.Controls.Add(this.tblMain);
      this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
      this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelEx1.Location = new System.Drawing.Point(0, 0);
      this.panelEx1.Margin = new System.Windows.Forms.Padding(2);
      this.panelEx1.Name = "panelEx1";
      this.panelEx1.Size = new System.Drawing.Size(445, 385);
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
      this.tblMain.Size = new System.Drawing.Size(445, 385);
      this.tblMain.TabIndex = 11;
      // 
      // lblTitle
      // 
      this.lblTitle.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.lblTitle.AutoSize = true;
      // 
      // 
      // 
      this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.lblTitle.ForeColor = System.Drawing.Color.Black;
      this.lblTitle.Location = new System.Drawing.Point(184, 3);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(76, 18);
      this.lblTitle.TabIndex = 4;
      this.lblTitle.Text = "Pattern Lights";
      this.lblTitle.TextAlignment = System.Drawing.StringAlignment.Center;
      // 
      // btnDone
      // 
      this.btnDone.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this.btnDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDone.ColorTable = DevComponents.DotNetBar.eButtonColor.Blue;
      this.btnDone.Location = new System.Drawing.Point(377, 356);
      this.btnDone.Margin = new System.Windows.Forms.Padding(2);
      this.btnDone.Name = "btnDone";
      this.btnDone.Size = new System.Drawing.Size(66, 27);
      this.btnDone.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      this.btnDone.TabIndex = 5;
      this.btnDone.Text = "Done";
      // 
      // pnlMid
      // 
      this.pnlMid.Controls.Add(this.sldrCutoffAngle);
      this.pnlMid.Controls.Add(this.btnUpdate);
      this.pnlMid.Controls.Add(this.sldrOuterCutoffAngle);
      this.pnlMid.Controls.Add(this.lblOffsetZ);
      this.pnlMid.Controls.Add(this.txtOffsetZ);
      this.pnlMid.Controls.Add(this.lblStepZ);
      this.pnlMid.Controls.Add(this.txtStepZ);
      this.pnlMid.Controls.Add(this.lblStepXY);
      this.pnlMid.Controls.Add(this.txtStepXY);
      this.pnlMid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlMid.ForeColor = System.Drawing.Color.Black;
      this.pnlMid.Location = new System.Drawing.Point(0, 27);
      this.pnlMid.Margin = new System.Windows.Forms.Padding(0);
      this.pnlMid.Name = "pnlMid";
      this.pnlMid.Size = new System.Drawing.Size(445, 326);
      this.pnlMid.TabIndex = 6;
      // 
      // sldrCutoffAngle
      // 
      this.sldrCutoffAngle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      // 
      // 
      // 
      this.sldrCutoffAngle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.sldrCutoffAngle.ForeColor = System.Drawing.Color.Black;
      this.sldrCutoffAngle.LabelWidth = 128;
      this.sldrCutoffAngle.Location = new System.Drawing.Point(3, 124);
      this.sldrCutoffAngle.Maximum = 90;
      this.sldrCutoffAngle.Name = "sldrCutoffAngle";
      this.sldrCutoffAngle.Size = new System.Drawing.Size(439, 28);
      this.sldrCutoffAngle.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      this.sldrCutoffAngle.TabIndex = 18;
      this.sldrCutoffAngle.Tag = "cutOffAngle";
      this.sldrCutoffAngle.Text = "Cutoff Angle:";
      this.sldrCutoffAngle.Value = 20;
      // 
      // btnUpdate
      // 
      this.btnUpdate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      this.btnUpdate.ColorTable = DevComponents.DotNetBar.eButtonColor.Blue;
      this.btnUpdate.Location = new System.Drawing.Point(3, 95);
      this.btnUpdate.Name = "btnUpdate";
      this.btnUpdate.Size = new System.Drawing.Size(75, 23);
      this.btnUpdate.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      this.btnUpdate.TabIndex = 17;
      this.btnUpdate.Text = "Update";
      // 
      // sldrOuterCutoffAngle
      // 
      this.sldrOuterCutoffAngle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      // 
      // 
      // 
      this.sldrOuterCutoffAngle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.sldrOuterCutoffAngle.ForeColor = System.Drawing.Color.Black;
      this.sldrOuterCutoffAngle.LabelWidth = 128;
      this.sldrOuterCutoffAngle.Location = new System.Drawing.Point(3, 156);
      this.sldrOuterCutoffAngle.Maximum = 90;
      this.sldrOuterCutoffAngle.Name = "sldrOuterCutoffAngle";
      this.sldrOuterCutoffAngle.Size = new System.Drawing.Size(439, 28);
      this.sldrOuterCutoffAngle.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      this.sldrOuterCutoffAngle.TabIndex = 16;
      this.sldrOuterCutoffAngle.Tag = "outerCutOffAngle";
      this.sldrOuterCutoffAngle.Text = "Outer Cutoff Angle:";
      this.sldrOuterCutoffAngle.Value = 75;
      // 
      // lblOffsetZ
      // 
      this.lblOffsetZ.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.lblOffsetZ.AutoSize = true;
      // 
      // 
      // 
      this.lblOffsetZ.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.lblOffsetZ.ForeColor = System.Drawing.Color.Black;
      this.lblOffsetZ.Location = new System.Drawing.Point(3, 71);
      this.lblOffsetZ.Name = "lblOffsetZ";
      this.lblOffsetZ.Size = new System.Drawing.Size(47, 18);
      this.lblOffsetZ.TabIndex = 12;
      this.lblOffsetZ.Text = "Offset Z:";
      this.lblOffsetZ.TextAlignment = System.Drawing.StringAlignment.Center;
      // 
      // txtOffsetZ
      // 
      this.txtOffsetZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtOffsetZ.BackColor = System.Drawing.Color.White;
      // 
      // 
      // 
      this.txtOffsetZ.Border.Class = "TextBoxBorder";
      this.txtOffsetZ.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.txtOffsetZ.DisabledBackColor = System.Drawing.Color.White;
      this.txtOffsetZ.ForeColor = System.Drawing.Color.Black;
      this.txtOffsetZ.Location = new System.Drawing.Point(140, 69);
      this.txtOffsetZ.Name = "txtOffsetZ";
      this.txtOffsetZ.PreventEnterBeep = true;
      this.txtOffsetZ.Size = new System.Drawing.Size(302, 23);
      this.txtOffsetZ.TabIndex = 11;
      this.txtOffsetZ.Tag = "offsetZ";
      this.txtOffsetZ.Text = "16.5";
      // 
      // lblStepZ
      // 
      this.lblStepZ.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.lblStepZ.AutoSize = true;
      // 
      // 
      // 
      this.lblStepZ.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.lblStepZ.ForeColor = System.Drawing.Color.Black;
      this.lblStepZ.Location = new System.Drawing.Point(3, 45);
      this.lblStepZ.Name = "lblStepZ";
      this.lblStepZ.Size = new System.Drawing.Size(39, 18);
      this.lblStepZ.TabIndex = 10;
      this.lblStepZ.Text = "Step Z:";
      this.lblStepZ.TextAlignment = System.Drawing.StringAlignment.Center;
      // 
      // txtStepZ
      // 
      this.txtStepZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtStepZ.BackColor = System.Drawing.Color.White;
      // 
      // 
      // 
      this.txtStepZ.Border.Class = "TextBoxBorder";
      this.txtStepZ.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.txtStepZ.DisabledBackColor = System.Drawing.Color.White;
      this.txtStepZ.ForeColor = System.Drawing.Color.Black;
      this.txtStepZ.Location = new System.Drawing.Point(140, 43);
      this.txtStepZ.Name = "txtStepZ";
      this.txtStepZ.PreventEnterBeep = true;
      this.txtStepZ.Size = new System.Drawing.Size(302, 23);
      this.txtStepZ.TabIndex = 9;
      this.txtStepZ.Tag = "stepZ";
      this.txtStepZ.Text = "12.5";
      // 
      // lblStepXY
      // 
      this.lblStepXY.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.lblStepXY.AutoSize = true;
      // 
      // 
      // 
      this.lblStepXY.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.lblStepXY.ForeColor = System.Drawing.Color.Black;
      this.lblStepXY.Location = new System.Drawing.Point(3, 19);
      this.lblStepXY.Name = "lblStepXY";
      this.lblStepXY.Size = new System.Drawing.Size(46, 18);
      this.lblStepXY.TabIndex = 7;
      this.lblStepXY.Text = "Step XY:";
      this.lblStepXY.TextAlignment = System.Drawing.StringAlignment.Center;
      // 
      // txtStepXY
      // 
      this.txtStepXY.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtStepXY.BackColor = System.Drawing.Color.White;
      // 
      // 
      // 
      this.txtStepXY.Border.Class = "TextBoxBorder";
      this.txtStepXY.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.txtStepXY.DisabledBackColor = System.Drawing.Color.White;
      this.txtStepXY.ForeColor = System.Drawing.Color.Black;
      this.txtStepXY.Location = new System.Drawing.Point(140, 17);
      this.txtStepXY.Name = "txtStepXY";
      this.txtStepXY.PreventEnterBeep = true;
      this.txtStepXY.Size = new System.Drawing.Size(302, 23);
      this.txtStepXY.TabIndex = 5;
      this.txtStepXY.Tag = "stepXY";
      this.txtStepXY.Text = "10";
      // 
      // frmPatternLights
      // 
      this.AcceptButton = this.btnDone;
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(445, 385);
      this.ControlBox = false;
      this.Controls.Add(this.panelEx1);
      this.DoubleBuffered = true;
      this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ForeColor = System.Drawing.Color.Black;
      this.Margin = new System.Windows.Forms.Padding(2);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(200, 200);
      this.Name = "frmPatternLights";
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

    #endregion

    private DevComponents.DotNetBar.PanelEx panelEx1;
    private DevComponents.DotNetBar.ButtonX btnDone;
    private DevComponents.DotNetBar.LabelX lblTitle;
    private System.Windows.Forms.TableLayoutPanel tblMain;
    private System.Windows.Forms.Panel pnlMid;
    private DevComponents.DotNetBar.Controls.Slider sldrOuterCutoffAngle;
    private DevComponents.DotNetBar.LabelX lblOffsetZ;
    private DevComponents.DotNetBar.Controls.TextBoxX txtOffsetZ;
    private DevComponents.DotNetBar.LabelX lblStepZ;
    private DevComponents.DotNetBar.Controls.TextBoxX txtStepZ;
    private DevComponents.DotNetBar.LabelX lblStepXY;
    private DevComponents.DotNetBar.Controls.TextBoxX txtStepXY;
    private DevComponents.DotNetBar.Controls.Slider sldrCutoffAngle;
    private DevComponents.DotNetBar.ButtonX btnUpdate;
  }
}
