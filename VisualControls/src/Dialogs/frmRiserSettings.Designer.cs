using System.Windows.Forms;

namespace VisualControls.Dialogs
{
    partial class frmRiserSettings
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
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.chkShowPortNums = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkShowIDs = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.btnDone = new DevComponents.DotNetBar.ButtonX();
            this.drpIncludePnl = new DevComponents.DotNetBar.PanelEx();
            this.drpIncludeLbl = new DevComponents.DotNetBar.LabelX();
            this.drpIncludeBtn = new DevComponents.DotNetBar.ButtonX();
            this.chkGroupLums = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkBlackWhite = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkAutoGen = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.drpPageSize = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblMaxCols = new DevComponents.DotNetBar.LabelX();
            this.txtMaxCols = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txtMaxRows = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblMaxRows = new DevComponents.DotNetBar.LabelX();
            this.txtMaxNetRows = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblMaxNetRows = new DevComponents.DotNetBar.LabelX();
            this.chkIncludeRoomlessRisers = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkIncludeSSI = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chkUnconnectedSSI = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.drpIncludePnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.btnCancel.Location = new System.Drawing.Point( 179, 437 );
            this.btnCancel.Margin = new System.Windows.Forms.Padding( 2 );
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size( 85, 27 );
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 84;
            this.btnCancel.Text = "Cancel";
            // 
            // chkShowPortNums
            // 
            this.chkShowPortNums.AutoSize = true;
            this.chkShowPortNums.BackColor = System.Drawing.Color.White;
            this.chkShowPortNums.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkShowPortNums.ForeColor = System.Drawing.Color.Black;
            this.chkShowPortNums.Location = new System.Drawing.Point( 2, 289 );
            this.chkShowPortNums.Name = "chkShowPortNums";
            this.chkShowPortNums.Size = new System.Drawing.Size( 243, 18 );
            this.chkShowPortNums.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkShowPortNums.TabIndex = 83;
            this.chkShowPortNums.Text = "Show Network-to-Network Port Numbers";
            // 
            // chkShowIDs
            // 
            this.chkShowIDs.AutoSize = true;
            this.chkShowIDs.BackColor = System.Drawing.Color.White;
            this.chkShowIDs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkShowIDs.ForeColor = System.Drawing.Color.Black;
            this.chkShowIDs.Location = new System.Drawing.Point( 2, 261 );
            this.chkShowIDs.Name = "chkShowIDs";
            this.chkShowIDs.Size = new System.Drawing.Size( 71, 18 );
            this.chkShowIDs.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkShowIDs.TabIndex = 82;
            this.chkShowIDs.Text = "Show IDs";
            // 
            // btnDone
            // 
            this.btnDone.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDone.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.btnDone.Location = new System.Drawing.Point( 88, 437 );
            this.btnDone.Margin = new System.Windows.Forms.Padding( 2 );
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size( 85, 27 );
            this.btnDone.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnDone.TabIndex = 77;
            this.btnDone.Text = "Done";
            // 
            // drpIncludePnl
            // 
            this.drpIncludePnl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            // 
            // 
            // 
            this.drpIncludePnl.CanvasColor = System.Drawing.SystemColors.Control;
            this.drpIncludePnl.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpIncludePnl.Controls.Add( this.drpIncludeLbl );
            this.drpIncludePnl.Controls.Add( this.drpIncludeBtn );
            this.drpIncludePnl.DisabledBackColor = System.Drawing.Color.Empty;
            this.drpIncludePnl.Location = new System.Drawing.Point( 2, 30 );
            this.drpIncludePnl.Name = "drpIncludePnl";
            this.drpIncludePnl.Size = new System.Drawing.Size( 263, 24 );
            // 
            // 
            // 
            this.drpIncludePnl.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.drpIncludePnl.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.drpIncludePnl.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.drpIncludePnl.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedBorder;
            this.drpIncludePnl.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.drpIncludePnl.Style.GradientAngle = 90;
            this.drpIncludePnl.TabIndex = 81;
            // 
            // drpIncludeLbl
            // 
            this.drpIncludeLbl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.drpIncludeLbl.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.drpIncludeLbl.ForeColor = System.Drawing.Color.Black;
            this.drpIncludeLbl.Location = new System.Drawing.Point( 5, 2 );
            this.drpIncludeLbl.Name = "drpIncludeLbl";
            this.drpIncludeLbl.PaddingLeft = 1;
            this.drpIncludeLbl.Size = new System.Drawing.Size( 239, 19 );
            this.drpIncludeLbl.TabIndex = 3;
            this.drpIncludeLbl.Text = "Included Wire Types";
            // 
            // drpIncludeBtn
            // 
            this.drpIncludeBtn.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.drpIncludeBtn.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.drpIncludeBtn.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueOrb;
            this.drpIncludeBtn.Location = new System.Drawing.Point( 246, 2 );
            this.drpIncludeBtn.Name = "drpIncludeBtn";
            this.drpIncludeBtn.Size = new System.Drawing.Size( 15, 20 );
            this.drpIncludeBtn.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpIncludeBtn.TabIndex = 2;
            // 
            // chkGroupLums
            // 
            this.chkGroupLums.AutoSize = true;
            this.chkGroupLums.BackColor = System.Drawing.Color.White;
            this.chkGroupLums.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkGroupLums.ForeColor = System.Drawing.Color.Black;
            this.chkGroupLums.Location = new System.Drawing.Point( 2, 233 );
            this.chkGroupLums.Name = "chkGroupLums";
            this.chkGroupLums.Size = new System.Drawing.Size( 116, 18 );
            this.chkGroupLums.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkGroupLums.TabIndex = 80;
            this.chkGroupLums.Text = "Group Luminaires";
            // 
            // chkBlackWhite
            // 
            this.chkBlackWhite.AutoSize = true;
            this.chkBlackWhite.BackColor = System.Drawing.Color.White;
            this.chkBlackWhite.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkBlackWhite.ForeColor = System.Drawing.Color.Black;
            this.chkBlackWhite.Location = new System.Drawing.Point( 2, 206 );
            this.chkBlackWhite.Name = "chkBlackWhite";
            this.chkBlackWhite.Size = new System.Drawing.Size( 120, 18 );
            this.chkBlackWhite.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkBlackWhite.TabIndex = 79;
            this.chkBlackWhite.Text = "Black/White Risers";
            // 
            // chkAutoGen
            // 
            this.chkAutoGen.AutoSize = true;
            this.chkAutoGen.BackColor = System.Drawing.Color.White;
            this.chkAutoGen.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkAutoGen.ForeColor = System.Drawing.Color.Black;
            this.chkAutoGen.Location = new System.Drawing.Point( 3, 0 );
            this.chkAutoGen.Name = "chkAutoGen";
            this.chkAutoGen.Size = new System.Drawing.Size( 163, 18 );
            this.chkAutoGen.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkAutoGen.TabIndex = 78;
            this.chkAutoGen.Text = "Auto Generate Riser Pages";
            // 
            // drpPageSize
            // 
            this.drpPageSize.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.drpPageSize.DisplayMember = "Text";
            this.drpPageSize.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpPageSize.ForeColor = System.Drawing.Color.Black;
            this.drpPageSize.FormattingEnabled = true;
            this.drpPageSize.ItemHeight = 18;
            this.drpPageSize.Location = new System.Drawing.Point( 2, 64 );
            this.drpPageSize.Name = "drpPageSize";
            this.drpPageSize.Size = new System.Drawing.Size( 263, 24 );
            this.drpPageSize.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpPageSize.TabIndex = 88;
            // 
            // lblMaxCols
            // 
            this.lblMaxCols.AutoSize = true;
            this.lblMaxCols.BackColor = System.Drawing.Color.White;
            this.lblMaxCols.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxCols.ForeColor = System.Drawing.Color.Black;
            this.lblMaxCols.Location = new System.Drawing.Point( 4, 102 );
            this.lblMaxCols.Name = "lblMaxCols";
            this.lblMaxCols.Size = new System.Drawing.Size( 132, 18 );
            this.lblMaxCols.TabIndex = 92;
            this.lblMaxCols.Text = "Max Columns (Min of 4):";
            // 
            // txtMaxCols
            // 
            this.txtMaxCols.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            // 
            // 
            // 
            this.txtMaxCols.Border.Class = "TextBoxBorder";
            this.txtMaxCols.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxCols.BackColor = System.Drawing.Color.White;
            this.txtMaxCols.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxCols.ForeColor = System.Drawing.Color.Black;
            this.txtMaxCols.Location = new System.Drawing.Point( 172, 100 );
            this.txtMaxCols.MaxLength = 2;
            this.txtMaxCols.Name = "txtMaxCols";
            this.txtMaxCols.PreventEnterBeep = true;
            this.txtMaxCols.Size = new System.Drawing.Size( 93, 23 );
            this.txtMaxCols.TabIndex = 93;
            // 
            // txtMaxRows
            // 
            this.txtMaxRows.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            // 
            // 
            // 
            this.txtMaxRows.Border.Class = "TextBoxBorder";
            this.txtMaxRows.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxRows.BackColor = System.Drawing.Color.White;
            this.txtMaxRows.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxRows.ForeColor = System.Drawing.Color.Black;
            this.txtMaxRows.Location = new System.Drawing.Point( 172, 136 );
            this.txtMaxRows.MaxLength = 2;
            this.txtMaxRows.Name = "txtMaxRows";
            this.txtMaxRows.PreventEnterBeep = true;
            this.txtMaxRows.Size = new System.Drawing.Size( 93, 23 );
            this.txtMaxRows.TabIndex = 98;
            // 
            // lblMaxRows
            // 
            this.lblMaxRows.AutoSize = true;
            this.lblMaxRows.BackColor = System.Drawing.Color.White;
            this.lblMaxRows.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxRows.ForeColor = System.Drawing.Color.Black;
            this.lblMaxRows.Location = new System.Drawing.Point( 4, 136 );
            this.lblMaxRows.Name = "lblMaxRows";
            this.lblMaxRows.Size = new System.Drawing.Size( 114, 18 );
            this.lblMaxRows.TabIndex = 97;
            this.lblMaxRows.Text = "Max Rows (Min of 4):";
            // 
            // txtMaxNetRows
            // 
            this.txtMaxNetRows.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            // 
            // 
            // 
            this.txtMaxNetRows.Border.Class = "TextBoxBorder";
            this.txtMaxNetRows.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtMaxNetRows.BackColor = System.Drawing.Color.White;
            this.txtMaxNetRows.DisabledBackColor = System.Drawing.Color.White;
            this.txtMaxNetRows.ForeColor = System.Drawing.Color.Black;
            this.txtMaxNetRows.Location = new System.Drawing.Point( 172, 172 );
            this.txtMaxNetRows.MaxLength = 2;
            this.txtMaxNetRows.Name = "txtMaxNetRows";
            this.txtMaxNetRows.PreventEnterBeep = true;
            this.txtMaxNetRows.Size = new System.Drawing.Size( 93, 23 );
            this.txtMaxNetRows.TabIndex = 103;
            // 
            // lblMaxNetRows
            // 
            this.lblMaxNetRows.AutoSize = true;
            this.lblMaxNetRows.BackColor = System.Drawing.Color.White;
            this.lblMaxNetRows.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMaxNetRows.ForeColor = System.Drawing.Color.Black;
            this.lblMaxNetRows.Location = new System.Drawing.Point( 4, 172 );
            this.lblMaxNetRows.Name = "lblMaxNetRows";
            this.lblMaxNetRows.Size = new System.Drawing.Size( 162, 18 );
            this.lblMaxNetRows.TabIndex = 102;
            this.lblMaxNetRows.Text = "Max Network Rows (Min of 4):";
            // 
            // chkIncludeRoomlessRisers
            // 
            this.chkIncludeRoomlessRisers.AutoSize = true;
            this.chkIncludeRoomlessRisers.BackColor = System.Drawing.Color.White;
            this.chkIncludeRoomlessRisers.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkIncludeRoomlessRisers.ForeColor = System.Drawing.Color.Black;
            this.chkIncludeRoomlessRisers.Location = new System.Drawing.Point( 2, 317 );
            this.chkIncludeRoomlessRisers.Name = "chkIncludeRoomlessRisers";
            this.chkIncludeRoomlessRisers.Size = new System.Drawing.Size( 149, 18 );
            this.chkIncludeRoomlessRisers.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkIncludeRoomlessRisers.TabIndex = 107;
            this.chkIncludeRoomlessRisers.Text = "Include Roomless Risers";
            // 
            // chkIncludeSSI
            // 
            this.chkIncludeSSI.AutoSize = true;
            this.chkIncludeSSI.BackColor = System.Drawing.Color.White;
            this.chkIncludeSSI.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkIncludeSSI.ForeColor = System.Drawing.Color.Black;
            this.chkIncludeSSI.Location = new System.Drawing.Point( 2, 345 );
            this.chkIncludeSSI.Name = "chkIncludeSSI";
            this.chkIncludeSSI.Size = new System.Drawing.Size( 114, 18 );
            this.chkIncludeSSI.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkIncludeSSI.TabIndex = 111;
            this.chkIncludeSSI.Text = "Include SSI Risers";
            // 
            // chkUnconnectedSSI
            // 
            this.chkUnconnectedSSI.AutoSize = true;
            this.chkUnconnectedSSI.BackColor = System.Drawing.Color.White;
            this.chkUnconnectedSSI.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkUnconnectedSSI.ForeColor = System.Drawing.Color.Black;
            this.chkUnconnectedSSI.Location = new System.Drawing.Point( 2, 373 );
            this.chkUnconnectedSSI.Name = "chkUnconnectedSSI";
            this.chkUnconnectedSSI.Size = new System.Drawing.Size( 201, 18 );
            this.chkUnconnectedSSI.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkUnconnectedSSI.TabIndex = 112;
            this.chkUnconnectedSSI.Text = "Include Unconnected SSI in Risers";
            // 
            // frmRiserSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 15F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 265, 465 );
            this.ControlBox = false;
            this.Controls.Add( this.chkUnconnectedSSI );
            this.Controls.Add( this.chkIncludeSSI );
            this.Controls.Add( this.chkIncludeRoomlessRisers );
            this.Controls.Add( this.txtMaxNetRows );
            this.Controls.Add( this.lblMaxNetRows );
            this.Controls.Add( this.txtMaxRows );
            this.Controls.Add( this.lblMaxRows );
            this.Controls.Add( this.txtMaxCols );
            this.Controls.Add( this.lblMaxCols );
            this.Controls.Add( this.drpPageSize );
            this.Controls.Add( this.btnCancel );
            this.Controls.Add( this.chkShowPortNums );
            this.Controls.Add( this.chkShowIDs );
            this.Controls.Add( this.btnDone );
            this.Controls.Add( this.drpIncludePnl );
            this.Controls.Add( this.chkGroupLums );
            this.Controls.Add( this.chkBlackWhite );
            this.Controls.Add( this.chkAutoGen );
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( ( byte )( 177 ) ) );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding( 2 );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRiserSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmRoomAssign";
            this.TitleText = "Riser Generation Settings";
            this.drpIncludePnl.ResumeLayout( false );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkShowPortNums;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkShowIDs;
        private DevComponents.DotNetBar.ButtonX btnDone;
        protected DevComponents.DotNetBar.PanelEx drpIncludePnl;
        protected DevComponents.DotNetBar.LabelX drpIncludeLbl;
        protected DevComponents.DotNetBar.ButtonX drpIncludeBtn;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkGroupLums;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkBlackWhite;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkAutoGen;
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpPageSize;
        private DevComponents.DotNetBar.LabelX lblMaxCols;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxCols;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxRows;
        private DevComponents.DotNetBar.LabelX lblMaxRows;
        private DevComponents.DotNetBar.Controls.TextBoxX txtMaxNetRows;
        private DevComponents.DotNetBar.LabelX lblMaxNetRows;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkIncludeRoomlessRisers;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkIncludeSSI;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkUnconnectedSSI;
    }
}
