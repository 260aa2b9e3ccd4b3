namespace IXRARIX.ControlsDesigner.SidePanels
{
	partial class LayoutPropertiesPanel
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
		/// Initializes the component designer
        /// </summary>
        private void InitializeComponent()
		{
            this.panelBorder.SuspendLayout();
            this.SuspendLayout();

            // 
            // lblNoProperties
            // 
            this.lblNoProperties.Size = new System.Drawing.Size(237, 107);
            // 
            // propPanel
            // 
            this.propPanel.Location = new System.Drawing.Point(18, 97);
            this.propPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.propPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.propPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.propPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemBorder;
            this.propPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.propPanel.Style.GradientAngle = 90;
            // 
            // panelBorder
            // 
            this.panelBorder.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelBorder.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.panelBorder.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelBorder.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemBorder;
            this.panelBorder.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panelBorder.Style.GradientAngle = 90;

            // 
            // LayoutPropertiesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = nameof(LayoutPropertiesPanel);
            this.Size = new System.Drawing.Size(237, 536);
            this.panelBorder.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		
		#endregion
	}
}
