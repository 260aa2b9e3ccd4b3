using System;
using System.Drawing;
using System.IO;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace IXRARIX.SubmittalGenerator
{
	/// <summary>
	/// Draws print pages: into a PDF file (one page, the sheet drawn at print resolution) or onto
	/// an image for previews. The page's entities are drawn as they stand; callers bring the page
	/// up to date first (ActivateForPrint, or a partial update for a preview).
	/// </summary>
	public class DrawPDF
	{
		/// <summary>Resolution of the sheet image placed in the PDF.</summary>
		public const float PrintDpi = 200f;

		/// <summary>Pages are drawn one at a time: under Mono, libgdiplus lays out text through pango, which is not safe from parallel threads.</summary>
		private static readonly object drawLock = new object();

		/// <summary>The entities that could not be drawn by the last call; empty when all were.</summary>
		public string ErrorMessage { get; private set; }

		/// <summary>Writes the page as a one-page PDF of the sheet's size.</summary>
		public void CreatePDF(string file, PrintDesignerData page)
		{
			ErrorMessage = null;
			try
			{
				PdfSetup.Ensure();
				SizeF inches = SheetInches(page);
				using (var bmp = new Bitmap(Math.Max(1, (int)(inches.Width * PrintDpi)), Math.Max(1, (int)(inches.Height * PrintDpi))))
				{
					bmp.SetResolution(PrintDpi, PrintDpi);
					lock (drawLock)
					using (Graphics g = Graphics.FromImage(bmp))
					{
						g.Clear(Color.White);
						DrawEntities(g, page, bmp.Height);
					}
					var png = new MemoryStream();
					bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
					using (var doc = new PdfDocument())
					{
						PdfPage pdfPage = doc.AddPage();
						pdfPage.Width = XUnit.FromInch(inches.Width);
						pdfPage.Height = XUnit.FromInch(inches.Height);
						using (XGraphics xg = XGraphics.FromPdfPage(pdfPage))
						using (XImage img = XImage.FromStream(() => new MemoryStream(png.ToArray())))
						{
							xg.DrawImage(img, 0, 0, pdfPage.Width, pdfPage.Height);
						}
						doc.Save(file);
					}
				}
			}
			catch (Exception e)
			{
				ErrorMessage = "Unable to print " + page?.Name + ": " + e.Message;
			}
		}

		/// <summary>
		/// Draws the page fitted into the given size (aspect kept, top left). The area is cleared
		/// to white first unless keepBackground is set.
		/// </summary>
		public void DrawOnImage(Graphics g, Size size, PrintDesignerData page, bool keepBackground)
		{
			ErrorMessage = null;
			SizeF inches = SheetInches(page);
			float dpi = Math.Min(size.Width / inches.Width, size.Height / inches.Height);
			if (!keepBackground)
				g.FillRectangle(Brushes.White, 0, 0, size.Width, size.Height);
			if (float.IsNaN(dpi) || float.IsInfinity(dpi) || dpi <= 0)
				return;
			int w = Math.Max(1, (int)(inches.Width * dpi)), h = Math.Max(1, (int)(inches.Height * dpi));
			using (var bmp = new Bitmap(w, h))
			{
				bmp.SetResolution(dpi, dpi);
				lock (drawLock)
				using (Graphics bg = Graphics.FromImage(bmp))
				{
					DrawEntities(bg, page, h);
				}
				g.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, w, h));
			}
		}

		/// <summary>Draws one block at its own position, in inches of the graphics' resolution.</summary>
		public void DrawOnImage(Graphics g, Size size, BlockInsert block)
		{
			var togdi = new ToGDI();
			togdi.EntityToGraphics(g, block, 1f, size.Height);
			ErrorMessage = togdi.HasErrors ? togdi.FailedEntityMsg() : null;
		}

		private void DrawEntities(Graphics g, PrintDesignerData page, int pageHeightPixels)
		{
			g.PageUnit = GraphicsUnit.Pixel;
			var togdi = new ToGDI();
			foreach (Entity ent in page.EntMgr.GetAllEntities())
			{
				if (ent.Visible)
					togdi.EntityToGraphics(g, ent, 1f, pageHeightPixels);
			}
			if (togdi.HasErrors)
				ErrorMessage = togdi.FailedEntityMsg();
		}

		/// <summary>
		/// Sheet size in inches; the settings hold the portrait size in hundredths of an inch and
		/// landscape swaps the sides.
		/// </summary>
		private static SizeF SheetInches(PrintDesignerData page)
		{
			var s = page.PrintController.Settings;
			float w = s.PageWidth / 100f, h = s.PageHeight / 100f;
			return s.LandScape ? new SizeF(h, w) : new SizeF(w, h);
		}
	}
}
