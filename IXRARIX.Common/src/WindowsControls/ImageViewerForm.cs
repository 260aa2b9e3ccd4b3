/*
 * Shows an image in a form centered on its parent and filled by a zoom-and-pan view; the
 * constructor and SetImage both set title and image, then reset the view with ZoomAll.
 */
using DevComponents.DotNetBar.Metro;
using System.Windows.Forms;

namespace IXRARIX.Common.WindowsControls
{
	public partial class ImageViewerForm : MetroForm
	{
		private ZoomPanImage zoomPan;

		public ImageViewerForm(System.Drawing.Image img, string title)
		{
			InitializeComponent();
			Text = title;
			zoomPan = new ZoomPanImage();
			zoomPan.Image = img;
			zoomPan.Dock = DockStyle.Fill;
			Controls.Add(zoomPan);
			zoomPan.ZoomAll();
		}

		public void SetImage(System.Drawing.Image img, string title)
		{
			Text = title;
			zoomPan.Image = img;
			zoomPan.ZoomAll();
		}
	}
}
