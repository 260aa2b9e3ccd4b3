using DevComponents.AdvTree;
using DevComponents.DotNetBar;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    partial class ProdSwapResultsPanel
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
            this.treeMain = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnClose = new DevComponents.DotNetBar.ButtonX();
            this.lblTitle = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).BeginInit();
            this.tblMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeMain
            // 
            this.treeMain.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.treeMain.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.treeMain.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.treeMain.BackgroundStyle.BorderColor = System.Drawing.Color.White;
            this.treeMain.BackgroundStyle.Class = "TreeBorderKey";
            this.treeMain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.treeMain.CausesValidation = false;
            this.treeMain.ColumnsVisible = false;
            this.treeMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeMain.DoubleClickTogglesNode = false;
            this.treeMain.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.treeMain.ExpandWidth = 12;
            this.treeMain.GridColumnLines = false;
            this.treeMain.HScrollBarVisible = false;
            this.treeMain.Indent = 5;
            this.treeMain.KeyboardSearchEnabled = false;
            this.treeMain.Location = new System.Drawing.Point(0, 64);
            this.treeMain.Margin = new System.Windows.Forms.Padding(0);
            this.treeMain.Name = "treeMain";
            this.treeMain.NodeHorizontalSpacing = 0;
            this.treeMain.NodesConnector = this.nodeConnector1;
            this.treeMain.NodeStyle = this.elementStyle1;
            this.treeMain.PathSeparator = ";";
            this.treeMain.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
            this.treeMain.Size = new System.Drawing.Size(290, 278);
            this.treeMain.Styles.Add(this.elementStyle1);
            this.treeMain.TabIndex = 0;
            this.treeMain.Text = "advTree1";
            this.treeMain.TileGroupLineColor = System.Drawing.Color.White;
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.Color.Black;
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.treeMain, 0, 2);
            this.tblMain.Controls.Add(this.btnClose, 0, 0);
            this.tblMain.Controls.Add(this.lblTitle, 0, 1);
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Margin = new System.Windows.Forms.Padding(0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 3;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Size = new System.Drawing.Size(290, 342);
            this.tblMain.TabIndex = 1;
            // 
            // btnClose
            // 
            this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnClose.Location = new System.Drawing.Point(4, 3);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(282, 25);
            this.btnClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close Results";
            // 
            // lblTitle
            // 
            this.lblTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitle.Location = new System.Drawing.Point(3, 35);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(284, 26);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "Product Swap Results:";
            // 
            // ProdSwapResultsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tblMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ProdSwapResultsPanel";
            this.Size = new System.Drawing.Size(290, 342);
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).EndInit();
            this.tblMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevComponents.AdvTree.AdvTree treeMain;
        private DevComponents.DotNetBar.ButtonX btnClose;
        private NodeConnector nodeConnector1;
        private ElementStyle elementStyle1;
        private DevComponents.DotNetBar.LabelX lblTitle;
        private System.Windows.Forms.TableLayoutPanel tblMain;

        #endregion
    }
}
