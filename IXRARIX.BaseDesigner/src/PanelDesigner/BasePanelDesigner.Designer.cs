using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PanelDesigner
{
    partial class BasePanelDesigner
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
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.gridL = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.gridR = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Location = new System.Drawing.Point(0, 0);
            this.splitMain.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.splitMain.Name = "splitMain";
            // 
            // splitMain.Panel1
            // 
            this.splitMain.Panel1.Controls.Add(this.gridL);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.gridR);
            this.splitMain.Size = new System.Drawing.Size(601, 585);
            this.splitMain.SplitterDistance = 298;
            this.splitMain.SplitterWidth = 5;
            this.splitMain.TabIndex = 0;
            // 
            // gridL
            // 
            this.gridL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridL.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridL.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.gridL.Location = new System.Drawing.Point(0, 0);
            this.gridL.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.gridL.Name = "gridL";
            this.gridL.PrimaryGrid.CellMergeMode = DevComponents.DotNetBar.SuperGrid.CellMergeMode.Cells;
            this.gridL.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridL.Size = new System.Drawing.Size(298, 585);
            this.gridL.TabIndex = 0;
            this.gridL.Text = "superGridControl1";
            // 
            // gridR
            // 
            this.gridR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridR.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridR.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.gridR.Location = new System.Drawing.Point(0, 0);
            this.gridR.Margin = new System.Windows.Forms.Padding(0);
            this.gridR.Name = "gridR";
            this.gridR.PrimaryGrid.CellMergeMode = DevComponents.DotNetBar.SuperGrid.CellMergeMode.Cells;
            this.gridR.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridR.Size = new System.Drawing.Size(298, 585);
            this.gridR.TabIndex = 1;
            this.gridR.Text = "superGridControl2";
            // 
            // BasePanelDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(601, 585);
            this.Controls.Add(this.splitMain);
            this.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "BasePanelDesigner";
            this.Text = "BasePanelDesigner";
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected SplitContainer splitMain;
        protected DevComponents.DotNetBar.SuperGrid.SuperGridControl gridL;
        protected DevComponents.DotNetBar.SuperGrid.SuperGridControl gridR;
    }
}
