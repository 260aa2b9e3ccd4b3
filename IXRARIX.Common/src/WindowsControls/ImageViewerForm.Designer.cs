using System.ComponentModel;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;

namespace IXRARIX.Common.WindowsControls
{
	partial class ImageViewerForm
	{
		private IContainer components = null;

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
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(578, 544);
			this.DoubleBuffered = true;
			this.Name = "ImageViewerForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Image Viewer";
			this.ResumeLayout(false);

		}
	}
}
