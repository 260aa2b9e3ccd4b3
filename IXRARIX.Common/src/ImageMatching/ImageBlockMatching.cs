/*
 * Finds where a small search bitmap appears in a larger background by summing absolute gray-level
 * differences. ProcessImage redraws both bitmaps as 24-bit RGB and reduces them to gray arrays.
 * Every top-left offset is then scored, with columns spread over parallel tasks. Scores at or
 * above a tolerance fraction of the maximum are kept and clustered, so each area yields one
 * rectangle. SearchImage keeps the raw scores and sizes in fields so ReSearchImage can re-filter
 * them without rescanning, which means SearchImage must run first. Other helpers compare two
 * same-sized images pixel by pixel or tile by tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace IXRARIX.Common.ImageMatching
{
  public class ImageBlockMatching
  {
    /// <summary>
    /// FindMatches throws when its match count reaches this value, and FindMatchLevels stops once
    /// its count passes 100 times this value.
    /// </summary>
    int MaximumMatches = 1000;
    public delegate void ProgressHandler(double percent);
    /// <summary>
    /// Raised with the fraction of offsets scanned so far. It is called from inside Parallel.For,
    /// so handlers may run on worker threads.
    /// </summary>
    public event ProgressHandler Progress;

    /// <summary>
    /// tolerance is a fraction from 0 to 1 of a perfect score. The method throws when either gray
    /// image is flagged uniform, and returns null when the search image is not narrower than the
    /// background.
    /// </summary>
    public BlockMatch[] FindAllMatches(Bitmap background, Bitmap search, float tolerance)
    {
      var imgBackground = ProcessImage(background);
      var imgSearch = ProcessImage(search);

      if (imgSearch.Uniform)
      {
        throw new Exception("Search image is too uniform.");
      }
      if (imgBackground.Uniform)
      {
        throw new Exception("Background image is too uniform.");
      }
      return FindMatches(imgBackground, imgSearch, tolerance);
    }

    /// <summary>
    /// Scores the background at minTolerance and keeps every passing score in lastSearch for
    /// ReSearchImage; nothing is returned.
    /// </summary>
    public void SearchImage(Bitmap background, Bitmap search, float minTolerance)
    {
      var imgBackground = ProcessImage(background);
      var imgSearch = ProcessImage(search);

      if (imgSearch.Uniform)
      {
        throw new Exception("Search image is too uniform.");
      }
      if (imgBackground.Uniform)
      {
        throw new Exception("Background image is too uniform.");
      }
      FindMatchLevels(imgBackground, imgSearch, minTolerance);
    }

    /// <summary>
    /// Only scores kept at the earlier minTolerance can come back, so a tolerance below it gives no
    /// extra matches. The method returns null if no search has run or nothing was kept.
    /// </summary>
    public BlockMatch[] ReSearchImage(float tolerance)
    {
      return ProcessMatchLevels(tolerance);
    }


    /// <summary>
    /// These fields hold the scores of the last SearchImage, keyed by top-left offset, and the
    /// sizes needed to rebuild rectangles and the maximum score.
    /// </summary>
    ConcurrentDictionary<Point, int> lastSearch = null;
    Rectangle lastBackgroundSize;
    Rectangle lastSearchSize;

    /// <summary>
    /// The image is redrawn onto a new 24-bit RGB bitmap so the pixel loops can read three bytes
    /// per pixel, in blue, green, red order, whatever the source format. The caller owns the clone.
    /// </summary>
    private static Bitmap FixFormat(string path)
    {
      using (var orig = ImageHelper.LoadImageSafe(path))
      {
        var clone = new System.Drawing.Bitmap(orig.Width, orig.Height, PixelFormat.Format24bppRgb);
        using (var gr = Graphics.FromImage(clone))
          gr.DrawImage(orig, new Rectangle(0, 0, clone.Width, clone.Height));
        return clone;
      }
    }

    private static Bitmap FixFormat(Bitmap orig)
    {
      var clone = new System.Drawing.Bitmap(orig.Width, orig.Height, PixelFormat.Format24bppRgb);
      using (var gr = Graphics.FromImage(clone))
        gr.DrawImage(orig, new Rectangle(0, 0, clone.Width, clone.Height));
      return clone;
    }

	  /// <summary>
	  /// Unlike the Bitmap overload, this one does not compute Uniform, so Uniform stays false.
	  /// </summary>
	  static GrayscaleImage ProcessImage(string imgPath)
	  {
		  using (var img = FixFormat(imgPath))
		  {
			  Rectangle rect = new Rectangle(0, 0, img.Width, img.Height);
			  BitmapData data = img.LockBits(rect, ImageLockMode.ReadWrite, img.PixelFormat);
			  IntPtr ptr = data.Scan0;

			  // Rows are padded to a multiple of four bytes, so the buffer is sized by stride and
			  // rows are addressed by y * stride. For example, a width of 5 needs 15 bytes but has
			  // a stride of 16.
			  int bytes = Math.Abs(data.Stride) * img.Height;
			  byte[] rgbValues = new byte[bytes];
			  byte[,] imgDat = new byte[img.Width, img.Height];

			  Marshal.Copy(ptr, rgbValues, 0, bytes);
			  int stride = data.Stride;

			  for (int y = 0; y < data.Height; y++)
			  {
				  for (int x = 0; x < data.Width; x++)
				  {
					  byte b = rgbValues[y * stride + x * 3];
					  byte g = rgbValues[y * stride + x * 3 + 1];
					  byte r = rgbValues[y * stride + x * 3 + 2];
					  // The gray level is 0.3R + 0.59G + 0.11B. Pure red 255 gives 76.5, which
					  // truncates to 76.
					  imgDat[x, y] = (byte)((float)(r * .3f) + (float)(g * .59f) + (float)(b * .11f));
				  }
			  }

			  img.UnlockBits(data);
			  return new GrayscaleImage(imgDat, img.Width, img.Height);
		  }
	  }

		static GrayscaleImage ProcessImage(Bitmap img)
			{
				using (var orgImg = FixFormat(img))
				{
					Rectangle rect = new Rectangle(0, 0, orgImg.Width, orgImg.Height);
					BitmapData data = orgImg.LockBits(rect, ImageLockMode.ReadWrite, orgImg.PixelFormat);
					IntPtr ptr = data.Scan0;

					int bytes = Math.Abs(data.Stride) * orgImg.Height;
					byte[] rgbValues = new byte[bytes];
					byte[,] imgDat = new byte[orgImg.Width, orgImg.Height];

					Marshal.Copy(ptr, rgbValues, 0, bytes);
					int stride = data.Stride;
					byte init = 0;
					bool AllTheSame = true;

					for (int y = 0; y < data.Height; y++)
					{
						for (int x = 0; x < data.Width; x++)
						{
							byte b = rgbValues[y * stride + x * 3];
							byte g = rgbValues[y * stride + x * 3 + 1];
							byte r = rgbValues[y * stride + x * 3 + 2];
							imgDat[x, y] = (byte)((float)(r * .3f) + (float)(g * .59f) + (float)(b * .11f));
							if (y == 0 && x == 0)
							{
								init = imgDat[x, y];
							}
							else if (AllTheSame)
							{
								// Only consecutive pixels in scan order are compared, and any step
								// above 10 clears the flag. A slow ramp such as 0, 8, 16, and so
								// on still counts as uniform, and checking stops once the flag is
								// cleared.
								if (Math.Abs(init - imgDat[x, y]) > 10)
								{
									AllTheSame = false;
								}
								init = imgDat[x, y];
							}
						}
					}

					orgImg.UnlockBits(data);
					return new GrayscaleImage(imgDat, orgImg.Width, orgImg.Height, AllTheSame);
				}
			}

    BlockMatch[] FindMatches(GrayscaleImage background, GrayscaleImage search, float tolerance)
    {
      var ret = new List<BlockMatch>();

      // The worst case is every search pixel off by 255. For a 10x10 search image that is 25500,
      // and tolerance 0.5 gives a threshold of 12750, so a window may differ by at most 12750 in
      // total.
      float maxDifference = search.Width * search.Height * 255;
      int threshold = (int)(maxDifference * tolerance);
      ConcurrentDictionary<Point, int> results = new ConcurrentDictionary<Point, int>();
      // Gray levels of 245 and above count as white, and a window made only of such pixels is
      // treated as blank.
      int whiteDelta = 245;
      int totalProgress = 0;
      int matchCounter = 0;
      int progressMax = background.Width * background.Height;
      // A search image that is not narrower than the background makes the method return null. A
      // taller search image just yields no row offsets.
      if (search.Width < background.Width)
      {
        // Columns run in parallel; the bounds include the last column and row offset.
        Parallel.For(0, background.Width - search.Width + 1, (x, loopState) =>
          {
            for (int y = 0; y <= background.Height - search.Height; y++)
            {
              bool AllWhiteSpace = true;
              int difference = 0;
              for (int dx = 0; dx < search.Width; dx++)
              {
                for (int dy = 0; dy < search.Height; dy++)
                {
                  if (AllWhiteSpace)
                  {
                    if ((background.Pixels[x + dx, y + dy] < whiteDelta))
                    {
                      AllWhiteSpace = false;
                    }
                  }
                  int diff = (int)background.Pixels[x + dx, y + dy] - (int)search.Pixels[dx, dy];
                  if (diff > 0)
                  {
                    difference += diff;
                  }
                  else
                  {
                    difference -= diff;
                  }
                }
              }
              // Similarity is maxDifference minus the summed absolute difference, so an exact
              // match scores maxDifference.
              float similarity = maxDifference - difference;
              if (similarity >= threshold)
              {
                results[new Point(x, y)] = (int)similarity;
                // The scan stops once more than 5000 offsets have passed the threshold; iterations
                // already running still finish.
                if (++matchCounter > 5000)
                {
                  loopState.Stop();
                }
              }
              // After a blank window, the next search.Height row offsets in this column are
              // skipped and not scored.
              if (AllWhiteSpace)
              {
                y += search.Height;
              }
              totalProgress += 1;
            }
            // Progress is raised only for columns that are multiples of the search width.
            if (x % search.Width == 0)
            {
              if (Progress != null)
              {

                Progress((totalProgress / (double)progressMax));
              }
            }
          });
        if (matchCounter >= MaximumMatches)
        {
          throw new Exception("Too many matches. Try a more unique search image.");
        }
        // Clustering works in two steps for each live key. First it takes the highest score among
        // offsets from -3 to +2 on each axis, clamped to the image. Then it zeroes every key
        // within a search-sized span, so later keys in that area are skipped.
        int proximity = 3;
				int overlapDetect = 0;
        foreach (var key in results.Keys)
        {
					overlapDetect++;
          int tempKeyX = key.X;
          int tempKeyY = key.Y;
          int tempkeyValue = results[key];
          // Keys zeroed by an earlier match are skipped, and so is a raw score of 0.
          if (tempkeyValue > 0)
          {
            for (int dy = -proximity; dy < proximity; dy++)
            {
              for (int dx = -proximity; dx < proximity; dx++)
              {
                int nx = Math.Min(Math.Max(key.X + dx, 0), background.Width - 1);
                int ny = Math.Min(Math.Max(key.Y + dy, 0), background.Height - 1);
                Point newKey = new Point(nx, ny);
                if (results.ContainsKey(newKey))
                {
                  if (results[newKey] > tempkeyValue)
                  {
                    tempKeyX = nx;
                    tempKeyY = ny;
                    tempkeyValue = results[newKey];
                  }
                }
              }
            }
						// Similarity is reported as a fraction of maxDifference, so 1.0 means an
						// exact match.
						ret.Add(new BlockMatch(new Rectangle(tempKeyX, tempKeyY, search.Width, search.Height), (float)tempkeyValue / maxDifference));

            // The span runs from minus to plus the search size around the original key, not the
            // chosen neighbour, and includes the key itself.
            for (int dy = -search.Height; dy < search.Height; dy++)
            {
              for (int dx = -search.Width; dx < search.Width; dx++)
              {
                int nx = Math.Min(Math.Max(key.X + dx, 0), background.Width - 1);
                int ny = Math.Min(Math.Max(key.Y + dy, 0), background.Height - 1);
                Point newKey = new Point(nx, ny);
                if (results.ContainsKey(newKey))
                {
                  results[newKey] = 0;
                }
              }
            }
          }
        }
        return ret.ToArray();
      }
      return null;
    }

    void FindMatchLevels(GrayscaleImage background, GrayscaleImage search, float minTolerance)
    {


      var ret = new List<BlockMatch>();

      float maxDifference = search.Width * search.Height * 255;
      int threshold = (int)(maxDifference * minTolerance);
      // Earlier results are replaced here, so ReSearchImage works on the latest search.
      lastSearch = new ConcurrentDictionary<Point, int>();
      int whiteDelta = 245;
      int totalProgress = 0;
      int matchCounter = 0;
      lastBackgroundSize = new Rectangle(0, 0, background.Width, background.Height);
      lastSearchSize = new Rectangle(0, 0, search.Width, search.Height);
      int progressMax = background.Width * background.Height;
      if (search.Width < background.Width)
      {
        Parallel.For(0, background.Width - search.Width + 1, (x, loopState) =>
        {
          for (int y = 0; y <= background.Height - search.Height; y++)
          {
            bool AllWhiteSpace = true;
            int difference = 0;
            for (int dx = 0; dx < search.Width; dx++)
            {
              for (int dy = 0; dy < search.Height; dy++)
              {
                if (AllWhiteSpace)
                {
                  if ((background.Pixels[x + dx, y + dy] < whiteDelta))
                  {
                    AllWhiteSpace = false;
                  }
                }
                int diff = (int)background.Pixels[x + dx, y + dy] - (int)search.Pixels[dx, dy];
                if (diff > 0)
                {
                  difference += diff;
                }
                else
                {
                  difference -= diff;
                }
              }
            }
            float similarity = maxDifference - difference;
            if (similarity >= threshold)
            {
              lastSearch[new Point(x, y)] = (int)similarity;
              // This limit is 100 times looser than the one in FindMatches, and reaching it only
              // stops the scan; it does not throw.
              if (++matchCounter > 100 * MaximumMatches)
              {
                loopState.Stop();
              }
            }
            if (AllWhiteSpace)
            {
              y += search.Height;
            }
            totalProgress += 1;
          }
          if (x % search.Width == 0)
          {
            if (Progress != null)
            {

              Progress((totalProgress / (double)progressMax));
            }
          }
        });
      }
    }

    /// <summary>
    /// Reruns the clustering of FindMatches on the stored scores. Only scores strictly above the
    /// new threshold are kept, while FindMatches also keeps scores equal to it.
    /// </summary>
    BlockMatch[] ProcessMatchLevels(float tolerance)
    {
      if (lastSearch != null)
      {
        if (lastSearch.Count > 0)
        {


          var ret = new List<BlockMatch>();
          int proximity = 3;
          int overlapDetect = 0;
          float maxDifference = lastSearchSize.Width * lastSearchSize.Height * 255;
          int threshold = (int)(maxDifference * tolerance);
          ConcurrentDictionary<Point, int> searchSet = new ConcurrentDictionary<Point, int>();
          // Passing scores are copied into a separate dictionary, so the zeroing during clustering
          // leaves lastSearch intact for later calls.
          Parallel.ForEach(lastSearch.Keys, (key) =>
          {
            if (lastSearch[key] > threshold)
            {
              searchSet.TryAdd(key, lastSearch[key]);
            }
          });
          foreach (var key in searchSet.Keys)
          {
            overlapDetect++;

            int tempKeyX = key.X;
            int tempKeyY = key.Y;
            int tempkeyValue = searchSet[key];
            if (tempkeyValue > 0)
            {
              for (int dy = -proximity; dy < proximity; dy++)
              {
                for (int dx = -proximity; dx < proximity; dx++)
                {
                  int nx = Math.Min(Math.Max(key.X + dx, 0), lastBackgroundSize.Width - 1);
                  int ny = Math.Min(Math.Max(key.Y + dy, 0), lastBackgroundSize.Height - 1);
                  Point newKey = new Point(nx, ny);
                  if (searchSet.ContainsKey(newKey))
                  {
                    if (searchSet[newKey] > tempkeyValue)
                    {
                      tempKeyX = nx;
                      tempKeyY = ny;
                      tempkeyValue = searchSet[newKey];
                    }
                  }
                }
              }
              ret.Add(new BlockMatch(new Rectangle(tempKeyX, tempKeyY, lastSearchSize.Width, lastSearchSize.Height), 
                (float)tempkeyValue/maxDifference));

              for (int dy = -lastSearchSize.Height; dy < lastSearchSize.Height; dy++)
              {
                for (int dx = -lastSearchSize.Width; dx < lastSearchSize.Width; dx++)
                {
                  int nx = Math.Min(Math.Max(key.X + dx, 0), lastBackgroundSize.Width - 1);
                  int ny = Math.Min(Math.Max(key.Y + dy, 0), lastBackgroundSize.Height - 1);
                  Point newKey = new Point(nx, ny);
                  if (searchSet.ContainsKey(newKey))
                  {
                    searchSet[newKey] = 0;
                  }
                }
              }
            }
          }
          return ret.ToArray();
        }
      }
      return null;
    }

    /// <summary>
    /// Marks with 1 each pixel whose gray levels differ by more than tolerance. search must be at
    /// least as large as background, or indexing throws.
    /// </summary>
    GrayscaleImage DifferanceImages(GrayscaleImage background, GrayscaleImage search, int tolerance)
    {
      ConcurrentBag<Point> points = new ConcurrentBag<Point>();

      int totalProgress = 0;
      int progressMax = background.Width * background.Height;

      GrayscaleImage ret = new GrayscaleImage(background.Width, background.Height);

      Parallel.For(0, background.Width, (x) =>
      {
        for (int y = 0; y < background.Height; y++)
        {
          if (Math.Abs((int)background.Pixels[x, y] - (int)search.Pixels[x, y]) > tolerance)
          {
            ret.Pixels[x, y] = 1;
          }
          totalProgress++;
        }
        if (x % 100 == 0)
        {
          if (Progress != null)
          {

            Progress((totalProgress / (double)progressMax));
          }
        }
      });
      return ret;
    }

    /// <summary>
    /// Draws the mask as 32-bit ARGB in blue, green, red, alpha byte order: marked pixels become
    /// opaque red and all others transparent black.
    /// </summary>
    private Bitmap ConvertPtsToImage(GrayscaleImage pts)
    {
      Bitmap img = new Bitmap(pts.Width, pts.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

      Rectangle rect = new Rectangle(0, 0, img.Width, img.Height);
      BitmapData data = img.LockBits(rect, ImageLockMode.ReadWrite, img.PixelFormat);
      IntPtr ptr = data.Scan0;

      int bytes = Math.Abs(data.Stride) * img.Height;
      byte[] rgbValues = new byte[bytes];

      Marshal.Copy(ptr, rgbValues, 0, bytes);
      int stride = data.Stride;

      for (int y = 0; y < data.Height; y++)
      {
        for (int x = 0; x < data.Width; x++)
        {
          rgbValues[y * stride + x * 4] = 0;
          rgbValues[y * stride + x * 4 + 1] = 0;
          rgbValues[y * stride + x * 4 + 2] = pts.Pixels[x, y] > 0 ? (byte)255 : (byte)0;
          rgbValues[y * stride + x * 4 + 3] = pts.Pixels[x, y] > 0 ? (byte)255 : (byte)0;
        }
      }

      Marshal.Copy(rgbValues, 0, ptr, bytes);

      img.UnlockBits(data);
      return img;
    }

    /// <summary>
    /// Grows a rectangle from each marked pixel, rightward along its row and then down its column.
    /// Each walk tolerates up to stepSize unmarked pixels in a row; with stepSize 1, the row
    /// 1,1,0,0,1 stops at the second gap with width 3. The covered area is then cleared in pts, so
    /// it is changed in place. Similarity is left at 0.
    /// </summary>
    private BlockMatch[] ConvertPtsToBlocks(GrayscaleImage pts, int stepSize)
    {
      BlockMatch[] ret = null;
      if (pts != null)
      {
        var matches = new List<BlockMatch>();

        for (int x = 0; x < pts.Width; x++)
        {
          for (int y = 0; y < pts.Height; y++)
          {
            if (pts.Pixels[x, y] > 0)
            {
              int dx = 0;
              int dy = 1;
              int xWhiteSpaceCount = 0;
              while ((x + dx < pts.Width))
              {
                if (pts.Pixels[x + dx, y] > 0)
                {
                  xWhiteSpaceCount = 0;
                  dx++;
                }
                else
                {
                  xWhiteSpaceCount++;
                  if (xWhiteSpaceCount > stepSize)
                  {
                    break;
                  }
                  dx++;
                }
              }
              while (y + dy < pts.Height)
              {
                if (pts.Pixels[x, y + dy] > 0)
                {
                  xWhiteSpaceCount = 0;
                  dy++;
                }
                else
                {
                  xWhiteSpaceCount++;
                  if (xWhiteSpaceCount > stepSize)
                  {
                    break;
                  }
                  dy++;
                }
              }
              for (int xx = x; xx <= x + dx && xx < pts.Width; xx++)
              {
                for (int yy = y; yy <= y + dy && yy < pts.Height; yy++)
                {
                  pts.Pixels[xx, yy] = 0;
                }

              }
              matches.Add(new BlockMatch(new Rectangle(x, y, dx, dy), 0f));
            }
          }
        }
        return matches.ToArray();
      }
      return ret;
    }

    /// <summary>
    /// Reduces each patchSize square tile to one byte, scaled so a tile where every pixel differs
    /// by 255 gives 255. For patch 2, a summed difference of 510 gives 510/1020*255, which is 127.
    /// Because the output size uses integer division, leftover edge pixels get no tile.
    /// </summary>
    GrayscaleImage DownSampleDifference(GrayscaleImage background, GrayscaleImage search, int patchSize)
    {
      int pos = 0;
      int len = background.Width * background.Height;

      GrayscaleImage ret = new GrayscaleImage(background.Width / patchSize, background.Height / patchSize);
      double div = patchSize * patchSize * 255;
      for (int outx = 0; outx < ret.Width; outx++)
      {
        for (int outy = 0; outy < ret.Height; outy++)
        {
          int firstStartX = outx * patchSize;
          int secondSTartX = (outx * patchSize) + patchSize;

          if (secondSTartX > background.Width)
          {
            secondSTartX = background.Width;
          }

          int firstStartY = outy * patchSize;
          int secondStartY = (outy * patchSize) + patchSize;
          if (secondStartY > background.Height)
          {
            secondStartY = background.Height;
          }

          int accum = 0;
          for (int x = firstStartX; x < secondSTartX; x++)
          {
            for (int y = firstStartY; y < secondStartY; y++)
            {
              accum += Math.Abs(background.Pixels[x, y] - search.Pixels[x, y]);
            }
          }
          byte result = (byte)((accum / div) * 255);
          ret.Pixels[outx, outy] = result;
          pos += patchSize * patchSize;
          if (Progress != null)
          {

            Progress((pos / (double)len));
          }
        }

      }
      return ret;
    }

    /// <summary>
    /// The images are compared only when their sizes match, and null is returned otherwise. The
    /// tolerance argument is passed on as the tile size.
    /// </summary>
    public GrayscaleImage DownSampleDifferences(string img1Path, string img2Path, int tolerance)
    {
      var img1 = ProcessImage(img1Path);
      var img2 = ProcessImage(img2Path);
      if ((img1.Width == img2.Width) && (img1.Height == img2.Height))
      {
        return DownSampleDifference(img1, img2, tolerance);
      }
      return null;
    }
  }
}
