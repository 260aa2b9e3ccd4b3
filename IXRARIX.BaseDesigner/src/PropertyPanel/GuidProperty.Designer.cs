namespace IXRARIX.BaseDesigner.PropertyPanel
{
	partial class GuidProperty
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
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tmrResize = new System.Windows.Forms.Timer(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tmrResize
			// 
			this.tmrResize.Interval = 800;
			this.tmrResize.Tick += new System.EventHandler(this.tmrResize_Tick);
			// 
			// panel1
			// 
			this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panel1.Controls.Add(this.txtValue);
			this.panel1.Location = new System.Drawing.Point(192, 4);
			this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(255, 44);
			this.panel1.TabIndex = 10;
			// 
			// txtValue
			// 
			this.txtValue.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.txtValue.ForeColor = System.Drawing.Color.White;
			this.txtValue.Location = new System.Drawing.Point(4, 4);
			this.txtValue.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(64, 31);
			this.txtValue.TabIndex = 8;
			// 
			// GuidProperty
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.panel1);
			this.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
			this.Name = "GuidProperty";
			this.Size = new System.Drawing.Size(452, 44);
			this.Resize += new System.EventHandler(this.StringProperty_Resize);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.lblLabel, 0);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Timer tmrResize;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox txtValue;
	}
}
