using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IXRARIX.Common.WindowsControls
{
	public partial class ZoomPanImage : UserControl
	{
		/// <summary>
		/// The control owns this image: ClearImage and a null Image dispose it.
		/// </summary>
		private Image image;
		private float _zoomFactor;
		private float pxScale = 1; // scaling factor between PictureBox and Image pixels
		private PointF center;
		private float imageWidth;
		private bool _isPanning;
		private Point lastMouse;
		private Bitmap viewImage;


		public ZoomPanImage()
		{
			InitializeComponent();
			pictureBox1.MouseWheel += PictureBox1_MouseWheel;
			pictureBox1.DoubleClick += PictureBox1_DoubleClick;
			this.Resize += ZoomPanImage_Resize;
		}

		public void SetImage(Image image)
		{
			if (this.image != null && this.image != image)
				this.image.Dispose();
			this.image = image;
			pictureBox1.SizeMode = PictureBoxSizeMode.Normal;
			//initialize the timer
			drawLoop.Interval = 50;
			drawLoop.Tick += DrawLoop_Tick;

			if (image != null)//image exists
				imageWidth = image.Width;

			ZoomAll();
		}

		/// <summary>
		/// Update and repaint the image. Useful if image properties change, or image needs redrawing (timestep in process)
		/// </summary>
		public void RefreshImage()
		{
			DrawFrame();
		}

		/// <summary>
		/// Clear the currently displayed image if any.
		/// </summary>
		public void ClearImage()
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
			pictureBox1.Image = null;
		}

		/// <summary>
		/// Get the currently displayed image from the control.
		/// </summary>
		/// <returns>Image displayed in the control. Null if no Image was assigned or if the Image was cleared.</returns>
		public Image GetImage()
		{
			return image;
		}

		/// <summary>
		/// Initialize the control with an Image. If there is a previous image, it will be disposed.
		/// </summary>
		public Image Image
		{
			get { return image; }

			set
			{
				if (value != null)
					SetImage(value);
				else
					ClearImage();
			}
		}

		public bool AllowZoom
		{
			get { return _allowZoom; }
			set
			{
				if (value != _allowZoom) ZoomAll();
				_allowZoom = value;
			}
		}

		private bool isPanning

		{
			get { return _isPanning; }
			set
			{
				// The timer runs only while panning and redraws every 50 ms. Mouse moves only
				// update center.
				drawLoop.Enabled = value;
				_isPanning = value;
			}
		}

		private float zoomFactor

		{
			get { return _zoomFactor; }
			set
			{
				// zoomFactor scales the source rectangle, so smaller means closer. It is clamped
				// to at most 4 and at least 0.1 × control width / image width, e.g. 0.02 for a 400
				// px control and a 2000 px image. Without an image, setting it has no effect.
				if (image != null)
					_zoomFactor =
							(float)Math.Max(pictureBox1.Width / imageWidth * 0.1,//make sure control doesn't shrink beyond a strip 0.1 pixels on the image
							Math.Min(4, value));//maximum zoom-in while clicking
			}
		}

		public void ZoomAll()
		{
			center = ImageCenter();
			zoomFactor = 1;
			if (image != null)
				zoomFactor *= Math.Max(1, (float)pictureBox1.Width / (float)pictureBox1.Height * image.Height / image.Width);
			DrawFrame();

		}

		private PointF ImageCenter()
		{
			if (image == null)
				return new PointF(0, 0);
			else
				return new PointF(image.Width / 2f, image.Height / 2f);
		}

		private void DrawFrame()
		{
			// Make sure the previous image is disposed
			if (pictureBox1.Image != null)
				pictureBox1.Image.Dispose();
			// The picture box holds the only reference to the previous frame, so it is disposed
			// before being replaced.
			pictureBox1.Image = ProcessFrame();
		}

		private Image ProcessFrame()
		{
			if (image != null && pictureBox1.Width > 0 && pictureBox1.Height > 0)
			{
				float aspect = (float)image.Height / (float)image.Width;

				PointF newCenter = ImageCenter();
				// Source rectangle size in image pixels, e.g. factor 2 on a 1000x800 image gives
				// 2000x1600.
				Size td = new Size((int)(image.Width * zoomFactor), (int)(image.Height * zoomFactor));
				// Top-left of the source rectangle. When center is the image center and the factor
				// is 1, both strafe values are 0.
				float strafeX = newCenter.X - center.X - (td.Width - image.Width) / 2f;
				float strafeY = newCenter.Y - center.Y - (td.Height - image.Height) / 2f;

				// Image pixels per control pixel, used to turn mouse movement into image units.
				pxScale = (float)td.Width / (float)pictureBox1.Width;
				//compute new bounding box for image view
				RectangleF fov = new RectangleF(new PointF(strafeX, strafeY), td);
				// The viewport is as wide as the control, keeps the image's aspect ratio and is
				// centred vertically. vOffset is negative when the image is relatively taller than
				// the control.
				float vOffset = ((pictureBox1.Size.Height - (int)(pictureBox1.Size.Width * aspect)) / 2f);
				RectangleF viewport = new RectangleF(new PointF(0, vOffset),
					new Size(pictureBox1.Size.Width, (int)(pictureBox1.Size.Width * aspect)));

				viewImage = new Bitmap(pictureBox1.Width, pictureBox1.Height); //compute on our own render target

				using (var graphics = Graphics.FromImage(viewImage))
				{
					graphics.Clear(Color.White);
					graphics.InterpolationMode = InterpolationMode.Bicubic;
					graphics.DrawImage(image, viewport, fov, GraphicsUnit.Pixel);
				}
				return viewImage;
			}
			return null;
		}

		private void pictureBox1_MouseLeave(object sender, EventArgs e)
		{
			isPanning = false;
			Cursor = Cursors.Arrow;
		}

		private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
		{
			//Should panning or zooming be allowed
			if (!AllowZoom)
				return;
			//update mouse coords relative to image - mousecoords
			//convert the pan motion to image strafe coords
			if (isPanning)
			{
				int xMovement = e.Location.X - lastMouse.X;
				int yMovement = e.Location.Y - lastMouse.Y;
				lastMouse = e.Location;
				// Moving center with the drag makes the content follow the cursor.
				center = new PointF(center.X + xMovement * pxScale, center.Y + yMovement * pxScale);
				Cursor = Cursors.Cross;
			}
		}

		private void pictureBox1_MouseEnter(object sender, EventArgs e)
		{
			//Should panning or zooming be allowed
			if (!AllowZoom)
				return;
			//focus just so mouse wheel works for zoom
			pictureBox1.Focus();
			Cursor = Cursors.Cross;
		}

		private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
		{
			//Should panning or zooming be allowed
			if (!AllowZoom)
				return;
			// entering pan mode
			if (e.Button == MouseButtons.Middle)
			{
				isPanning = true;
				lastMouse = e.Location;
			}
		}

		private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
		{
			//Should panning or zooming be allowed
			if (!AllowZoom)
				return;
			//disable pan
			isPanning = false;
		}

		void PictureBox1_MouseWheel(object sender, MouseEventArgs e)
		{
			//Should panning or zooming be allowed
			if (!AllowZoom)
				return;

			// A tenth of the cursor's distance from the control centre, so each wheel step drifts
			// the view a little toward the cursor.
			double offsetX = (e.Location.X - pictureBox1.Width / 2f) / 10f;
			double offsetY = (e.Location.Y - pictureBox1.Height / 2f) / 10f;

			float oldZoom = zoomFactor;
			if (e.Delta > 0)//zoom in
			{
				zoomFactor /= 1.1f;
				// When the clamp leaves the factor unchanged, center is kept as it was.
				if (zoomFactor != oldZoom)//redefine center only if the zoom has been applied
					center = new PointF(center.X - (float)offsetX * pxScale, center.Y - (float)offsetY * pxScale);
				DrawFrame();
			}
			else if (e.Delta < 0)//zoom out
			{
				zoomFactor *= 1.1f;
				if (zoomFactor != oldZoom)//redefine center only if the zoom has been applied
					center = new PointF(center.X + (float)offsetX * pxScale, center.Y + (float)offsetY * pxScale);
				DrawFrame();
			}
		}

		void PictureBox1_DoubleClick(object sender, EventArgs e)
		{
			//Should panning or zooming be allowed
			if (!AllowZoom)
				return;
			ZoomAll();
		}

		void DrawLoop_Tick(object sender, EventArgs e)
		{
			DrawFrame();
		}

		void ZoomPanImage_Resize(object sender, EventArgs e)
		{
			DrawFrame();
		}
	}
}
