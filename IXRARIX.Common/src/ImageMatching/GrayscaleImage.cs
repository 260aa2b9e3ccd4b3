/*
 * Holds an 8-bit gray image indexed [x, y] with its size, and a Uniform flag that ProcessImage
 * sets when neighbouring pixels barely differ. The first constructor allocates a zero-filled
 * array.
 */
namespace IXRARIX.Common.ImageMatching
{
	public class GrayscaleImage
	{
		public byte[,] Pixels;
		public int Width;
		public int Height;
		public bool Uniform;

		public GrayscaleImage(int width, int height)
		{
			Pixels = new byte[width, height];
			Width = width;
			Height = height;
		}

		public GrayscaleImage(byte[,] px, int width, int height)
		{
			Pixels = px;
			Width = width;
			Height = height;
		}

		public GrayscaleImage(byte[,] px, int width, int height, bool AllPxTheSame)
		{
			Pixels = px;
			Width = width;
			Height = height;
			Uniform = AllPxTheSame;
		}
	}
}
