/*
 * Builds a borderless form with a one-column table: the wire tree above a "Remember Choice"
 * checkbox. The table sits one pixel inside the form, so the form's back color shows as a border.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    public partial class PickWireDialog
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

        /// <summary>
        /// UpdateDialog reads the second row's fixed 25-pixel height to size the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.chkRemember = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.WireTypesTree = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.tblMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WireTypesTree)).BeginInit();
            this.SuspendLayout();
            // tblMain
            this.tblMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tblMain.BackColor = System.Drawing.SystemColors.Control;
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.WireTypesTree, 0, 0);
            this.tblMain.Controls.Add(this.chkRemember, 0, 1);
            this.tblMain.Location = new System.Drawing.Point(1, 1);
            this.tblMain.Margin = new System.Windows.Forms.Padding(0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 2;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tblMain.Size = new System.Drawing.Size(198, 198);
            this.tblMain.TabIndex = 0;
            // chkRemember
            this.chkRemember.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkRemember.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.chkRemember.Location = new System.Drawing.Point(5, 174);
            this.chkRemember.Margin = new System.Windows.Forms.Padding(5, 1, 0, 1);
            this.chkRemember.Name = "chkRemember";
            this.chkRemember.Size = new System.Drawing.Size(185, 23);
            this.chkRemember.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkRemember.TabIndex = 0;
            this.chkRemember.Text = "Remember Choice";
            // WireTypesTree
            this.WireTypesTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.WireTypesTree.BackColor = System.Drawing.SystemColors.Window;
            this.WireTypesTree.BackgroundStyle.Class = "TreeBorderKey";
            this.WireTypesTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.WireTypesTree.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.WireTypesTree.Location = new System.Drawing.Point(0, 0);
            this.WireTypesTree.Margin = new System.Windows.Forms.Padding(0);
            this.WireTypesTree.Name = "WireTypesTree";
            this.WireTypesTree.NodesConnector = this.nodeConnector1;
            this.WireTypesTree.NodeStyle = this.elementStyle1;
            this.WireTypesTree.PathSeparator = ";";
            this.WireTypesTree.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.HighlightCells;
            this.WireTypesTree.Size = new System.Drawing.Size(198, 173);
            this.WireTypesTree.Styles.Add(this.elementStyle1);
            this.WireTypesTree.TabIndex = 1;
            this.WireTypesTree.Text = "advTree1";
            // nodeConnector1
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // elementStyle1
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // PickWireDialog
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(204)))));
            this.ClientSize = new System.Drawing.Size(200, 200);
            this.Controls.Add(this.tblMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PickWireDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.tblMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.WireTypesTree)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tblMain;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkRemember;
        private DevComponents.AdvTree.AdvTree WireTypesTree;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
    }
}
