using System;
using System.IO;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using PdfSharpCore.Fonts;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;
using Image = MigraDocCore.DocumentObjectModel.Shapes.Image;

namespace IXRARIX.SubmittalGenerator
{
	/// <summary>
	/// Sets up, once, what the PDF libraries need before the package is built: the image source
	/// that loads the pictures the sections add, and the fonts the renderer draws with.
	/// </summary>
	public static class PdfSetup
	{
		static PdfSetup()
		{
			ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
			try
			{
				GlobalFontSettings.FontResolver = new DejaVuFontResolver();
			}
			catch (InvalidOperationException)
			{
				// another font resolver is already in use; keep it
			}
		}

		/// <summary>Runs the static set-up above (once per process).</summary>
		public static void Ensure() { }

		/// <summary>JPEG quality the image source encodes photos with.</summary>
		private const int Quality = 75;

		/// <summary>
		/// An image given as a file path, or as inline data after a "base64:" prefix.
		/// </summary>
		public static ImageSource.IImageSource Source(string name)
		{
			Ensure();
			if (name != null && name.StartsWith("base64:"))
			{
				byte[] data = Convert.FromBase64String(name.Substring(7));
				return ImageSource.FromBinary("base64-" + data.Length + "-" + name.GetHashCode(), () => data, Quality);
			}
			if (!File.Exists(name))
				return NotFound(name);
			return new FileImage(name);
		}

		/// <summary>
		/// What stands for a picture whose file is missing: a grey frame saying so, as the
		/// renderer shows for an image it cannot find.
		/// </summary>
		private static ImageSource.IImageSource NotFound(string name)
		{
			using (var bmp = new System.Drawing.Bitmap(160, 60))
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9f))
			using (var ms = new MemoryStream())
			{
				g.Clear(System.Drawing.Color.LightGray);
				g.DrawString("Image not found", font, System.Drawing.Brushes.Red, 8, 22);
				bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				byte[] data = ms.ToArray();
				return ImageSource.FromBinary("notfound-" + name, () => data, Quality);
			}
		}

		/// <summary>
		/// A picture file, read when the renderer first asks for it; a missing file then fails
		/// inside the renderer, which draws its "image not found" frame instead.
		/// </summary>
		private class FileImage : ImageSource.IImageSource
		{
			private readonly Lazy<ImageSource.IImageSource> file;
			public FileImage(string path)
			{
				Name = path;
				file = new Lazy<ImageSource.IImageSource>(() => ImageSource.FromFile(path, Quality));
			}
			public string Name { get; }
			public int Width => file.Value.Width;
			public int Height => file.Value.Height;
			public bool Transparent => file.Value.Transparent;
			public void SaveAsJpeg(MemoryStream ms) => file.Value.SaveAsJpeg(ms);
			public void SaveAsPdfBitmap(MemoryStream ms) => file.Value.SaveAsPdfBitmap(ms);
		}

		public static Image AddImage(this HeaderFooter owner, string name) => owner.AddImage(Source(name));
		public static Image AddImage(this Section owner, string name) => owner.AddImage(Source(name));
		public static Image AddImage(this Cell owner, string name) => owner.AddImage(Source(name));

		/// <summary>
		/// Every family the documents name (Tahoma, Arial, Segoe UI ...) is drawn with DejaVu Sans
		/// from the fonts-dejavu-core package; italic is simulated.
		/// </summary>
		private class DejaVuFontResolver : IFontResolver
		{
			private const string Folder = "/usr/share/fonts/truetype/dejavu";

			public string DefaultFontName => "DejaVu Sans";

			public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
			{
				return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans", false, isItalic);
			}

			public byte[] GetFont(string faceName)
			{
				return File.ReadAllBytes(Path.Combine(Folder, faceName + ".ttf"));
			}
		}
	}
}
