/*
 * Wraps the IronPdf library for the rest of the program: it renders pages to bitmaps or PNG files,
 * reads page sizes and counts, and splits pages into one-page PDFs. Each public method opens the
 * source file itself and disposes the document before returning, so calls share no state. Page
 * numbers are zero-based throughout. Rendering methods first correct for the page's own rotation
 * flag through GetPageRotation and then apply the caller's extra quarter turns through
 * ImageHelper. The size methods use FlipHeightWidth to swap width and height for the same
 * rotations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IXRARIX.Common
{
    public class IronPdfHelper
    {
        /// <summary>
        /// Stores the key in the library's global license setting and then queries its validity;
        /// the answers stay in locals and are not reported to the caller.
        /// </summary>
        public static void SetLicense()
        {
            string license = @"YOUR-IRONPDF-LICENSE-KEY";
            IronPdf.License.LicenseKey = license;
            IronPdf.License.IsValidLicense(license);
            bool bLicensed = IronPdf.License.IsLicensed;
        }

        /// <summary>
        /// Converts a pdf page to image 
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="pageNumber"></param>
        /// <param name="dpi"></param>
        /// <param name="rotation90"></param>
        /// <returns></returns>
        public static System.Drawing.Image PDFPageToImage(string sourceFile, int pageNumber, int dpi, int rotation90)
        {
            // Negative page numbers are clamped to the first page; there is no upper clamp, so the
            // page must exist in the document.
            if (pageNumber < 0)
                pageNumber = 0;

            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                System.Drawing.Image resultImage = pdfDoc.ToBitmap(new List<int> { pageNumber }, dpi).FirstOrDefault();

                // The page's stored rotation is applied first and the caller's rotation90 second,
                // each as its own step; a page flagged Clockwise90 with rotation90 = 90 is turned
                // by 270 and then by 90.
                int rotation = GetPageRotation(pdfDoc.Pages[pageNumber]);
                if (rotation != 0)
                    resultImage = ImageHelper.RotateImage90Increment(resultImage, rotation);
                if (rotation90 != 0)
                    resultImage = ImageHelper.RotateImage90Increment(resultImage, rotation90);
                return resultImage;
            }
        }

        /// <summary>
        /// Converts the page's rotation flag into the degrees passed to ImageHelper. The quarter
        /// turns are mirrored: Clockwise90 gives 270 and Clockwise270 gives 90, Clockwise180 stays
        /// 180, and any other value gives 0, which means no rotation.
        /// </summary>
        private static int GetPageRotation(IronPdf.Pages.PdfPage page)
        {
            int rotation = 0;
            if (page.PageRotation == IronPdf.Rendering.PdfPageRotation.Clockwise180)
                rotation = 180;
            else if (page.PageRotation == IronPdf.Rendering.PdfPageRotation.Clockwise90)
                rotation = 270;
            else if (page.PageRotation == IronPdf.Rendering.PdfPageRotation.Clockwise270)
                rotation = 90;

            return rotation;
        }

        public static string PDFPageToFixedWidthPNG(string sourceFile, string outputFile, int pageNumber, int horizontalResolution,
           int rotation90)
        {
            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                // A name without a wildcard gets one inserted before the first ".png", so
                // "page.png" becomes "page*.png"; a name with neither "*" nor ".png" is passed on
                // unchanged.
                if (!outputFile.Contains("*"))
                {
                    int pos = outputFile.IndexOf(@".png");
                    if (pos > -1)
                        outputFile = outputFile.Insert(pos, "*");
                }

                if (horizontalResolution <= 0)
                    throw new ArgumentException("Must provide a resolution greater than 0");

                // Renders the single page to PNG files named from the pattern, passing
                // horizontalResolution as the width argument, null for the height and 300 as the
                // last argument.
                var images = pdfDoc.ToPngImages(outputFile, new List<int> { pageNumber }, horizontalResolution, null, 300);
                // Only the first written file is rotated in place and returned; if no file was
                // written, the method falls through to return null.
                if (images.Length > 0)
                {
                    var rotation = GetPageRotation(pdfDoc.Pages[pageNumber]);
                    if (rotation != 0)
                        ImageHelper.RotateAndOverwrite(images[0], rotation);
                    if (rotation90 != 0)
                        ImageHelper.RotateAndOverwrite(images[0], rotation90);
                    return images[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the page's print width and height as the library reports them, swapped when
        /// FlipHeightWidth says the page ends up sideways; rotation90 defaults to 0, so by default
        /// only the page's own flag decides.
        /// </summary>
        public static SizeF PDFPageSize(string sourceFile, int pageNumber, int rotation90 = 0)
        {
            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                if (FlipHeightWidth(pdfDoc.Pages[pageNumber], rotation90))
                    return new System.Drawing.SizeF((float)pdfDoc.Pages[pageNumber].PrintHeight, (float)pdfDoc.Pages[pageNumber].PrintWidth);
                else
                    return new System.Drawing.SizeF((float)pdfDoc.Pages[pageNumber].PrintWidth, (float)pdfDoc.Pages[pageNumber].PrintHeight);
            }
        }

        /// <summary>
        /// Returns true when an odd number of sideways turns apply. A page flagged Clockwise90 or
        /// Clockwise270 starts as true, and any rotation90 other than 0 or 180 toggles it,
        /// including values such as 45 or -90. Example: a Clockwise90 page with rotation90 = 270
        /// goes true then false, so width and height are not swapped.
        /// </summary>
        private static bool FlipHeightWidth(IronPdf.Pages.PdfPage page, int rotation90)
        {
            bool flip = false;
            if (page.PageRotation == IronPdf.Rendering.PdfPageRotation.Clockwise90 ||
                page.PageRotation == IronPdf.Rendering.PdfPageRotation.Clockwise270)
                flip = true;

            switch (rotation90)
            {
                case 0:
                case 180:
                    break;
                default:
                    flip = !flip;
                    break;
            }

            return flip;
        }

        /// <summary>
        /// Uses the same sizing rule as the single-page overload but opens the file only once; a
        /// page listed twice overwrites its own entry.
        /// </summary>
        public static Dictionary<int, SizeF> PDFPageSize(string sourceFile, List<int> pageNumbers, int rotation90 = 0)
        {
            Dictionary<int, SizeF> pageSizes = new Dictionary<int, SizeF>();
            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                foreach (int pageNumber in pageNumbers)
                {
                    if (!FlipHeightWidth(pdfDoc.Pages[pageNumber], rotation90))
                        pageSizes[pageNumber] = new System.Drawing.SizeF((float)pdfDoc.Pages[pageNumber].PrintWidth, (float)pdfDoc.Pages[pageNumber].PrintHeight);
                    else
                        pageSizes[pageNumber] = new System.Drawing.SizeF((float)pdfDoc.Pages[pageNumber].PrintHeight, (float)pdfDoc.Pages[pageNumber].PrintWidth);
                }
            }
            return pageSizes;
        }

        public static System.Drawing.Image PDFPageToFixedWidthImage(string sourceFile, int pageNumber, int horizontalResolution, int rotation90)
        {
            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                // Uses horizontalResolution as the width argument, null for the height and 96 as
                // the last argument, then rotates the result the same way as PDFPageToImage.
                System.Drawing.Image resultImage = (pdfDoc.ToBitmap(horizontalResolution, null, new List<int> { pageNumber }, 96)).FirstOrDefault();

                int rotation = GetPageRotation(pdfDoc.Pages[pageNumber]);

                if (rotation != 0)
                    resultImage = ImageHelper.RotateImage90Increment(resultImage, rotation);

                if (rotation90 != 0)
                    resultImage = ImageHelper.RotateImage90Increment(resultImage, rotation90);

                return resultImage;
            }
        }

        /// <summary>
        /// Splits the requested pages into one-page PDFs in a scratch folder, then renders those
        /// files to PNG in parallel. The result maps each zero-based page that was split to its PNG
        /// path, or to null when no image came out.
        /// </summary>
        public static Dictionary<int, string> PDFPacketToFixedWidthImages
            (string sourceFile, string outputDir, int horizontalResolution, IList<int> pages, int rotation90)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Visual Controls\", "Scratch\\");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            string tempFolder = path;
            // Random names are drawn until one is not an existing directory, so this call never
            // writes into a folder that is already there.
            do { tempFolder = Path.Combine(path, Path.GetRandomFileName()); }
            while (Directory.Exists(tempFolder));

            Directory.CreateDirectory(tempFolder);

            // Duplicates are dropped so each page is split once. For pages {4, 1, 4}, SplitPDF
            // writes base_2.pdf and base_5.pdf, and entry 0 pairs base_2.pdf with page 1.
            var pagesHash = new HashSet<int>();
            foreach (int p in pages) { pagesHash.Add(p); }
            var splitFiles = SplitPDF(sourceFile, tempFolder, pagesHash.ToList());

            DirectoryInfo di = new DirectoryInfo(tempFolder);
            FileInfo[] Files = di.GetFiles();

            // Entry i is paired with the i-th smallest page number. The ordering must therefore
            // put the split files (base_1.pdf, base_2.pdf, base_10.pdf…) in ascending page order,
            // and only the pages that were actually split are paired.
            string[] bypagenumber = Files.Select(x => x.FullName).OrderBy(x => x, new CompoundStringCompare()).ToArray();
            int[] orderedPageNums = splitFiles.Keys.OrderBy(x => x).ToArray();

            var result = new Dictionary<int, string>();
            Parallel.For(0, bypagenumber.Length, (i) =>
            {
                // Each one-page file is rendered as its page 0 to the pattern "img{i}_*.png", so
                // parallel workers write distinct names in outputDir.
                string temp1 = Path.Combine(outputDir, $"img{i}_*.png");
                temp1 = PDFPageToFixedWidthPNG(bypagenumber[i],
                        temp1, 0, horizontalResolution, rotation90);
                // Dictionary is not thread-safe, so adds from the Parallel.For workers are
                // serialized on the result object.
                lock (result)
                {
                    result.Add(orderedPageNums[i], temp1);
                }
            });

            // Removes the scratch folder and its one-page PDFs; the PNGs in outputDir stay.
            Directory.Delete(tempFolder, true);
            return result;
        }

        public static List<System.Drawing.Bitmap> PDFPagesToImages(string sourceFile, int maxPages, int horizontalResolution)
        {
            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                // Renders the first min(PageCount, maxPages) pages in one call, with
                // horizontalResolution passed both as the width and as the last argument; maxPages
                // 0 gives an empty list, and a negative value makes Enumerable.Range throw.
                int toProcess = Math.Min(pdfDoc.PageCount, maxPages);
                var pages = Enumerable.Range(0, toProcess).ToList();
                System.Drawing.Bitmap[] results = pdfDoc.ToBitmap(horizontalResolution, null, pages, horizontalResolution);
                List<System.Drawing.Bitmap> resultsL = new List<Bitmap>();
                foreach (Bitmap b in results)
                    resultsL.Add(b);
                return resultsL;
            }
        }

        public static List<System.Drawing.Bitmap> PDFPagesToImages(string sourceFile, int start, int batchSize, int horizontalResolution)
        {
            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                // Clamps the batch to the document. With 10 pages, start 8 and batchSize 5,
                // toStart is 8 and batchSize becomes min(10, 13) - 8 = 2, so pages 8 and 9 are
                // rendered; a start past the end gives an empty list.
                int toStart = Math.Min(pdfDoc.PageCount, start);
                batchSize = Math.Min(pdfDoc.PageCount, toStart + batchSize) - toStart;
                var pages = Enumerable.Range(toStart, batchSize).ToList();
                System.Drawing.Bitmap[] results = pdfDoc.ToBitmap(horizontalResolution, null, pages, horizontalResolution);
                List<System.Drawing.Bitmap> resultsL = new List<Bitmap>();
                foreach (Bitmap b in results)
                    resultsL.Add(b);
                return resultsL;
            }
        }

        public static int GetPageCount(string sourceFile)
        {
            using (var pdfDoc = IronPdf.PdfDocument.FromFile(sourceFile))
            {
                return pdfDoc.PageCount;
            }
        }

        /// <summary>
        /// Matches by ImageFormat.Equals; MemoryBmp shares ".bmp" with Bmp, and any other format
        /// yields ".unknown".
        /// </summary>
        public static string GetExtensionFromImageFormat(ImageFormat img)
        {
            if (img.Equals(ImageFormat.Jpeg)) return ".jpg";
            else if (img.Equals(ImageFormat.Png)) return ".png";
            else if (img.Equals(ImageFormat.Gif)) return ".gif";
            else if (img.Equals(ImageFormat.Bmp)) return ".bmp";
            else if (img.Equals(ImageFormat.Tiff)) return ".tif";
            else if (img.Equals(ImageFormat.Icon)) return ".ico";
            else if (img.Equals(ImageFormat.Emf)) return ".emf";
            else if (img.Equals(ImageFormat.Wmf)) return ".wmf";
            else if (img.Equals(ImageFormat.Exif)) return ".exif";
            else if (img.Equals(ImageFormat.MemoryBmp)) return ".bmp";
            else return ".unknown";
        }

        /// <summary>
        /// Writes each requested page to "{outputDir}\{baseName}_{page+1}.pdf", so file names are
        /// one-based while the dictionary keys stay zero-based. A missing file or a null or empty
        /// list gives an empty dictionary, out-of-range pages are skipped, and a repeated page
        /// rewrites the same file and key.
        /// </summary>
        public static Dictionary<int, string> SplitPDF(string filename, string outputDir, IList<int> pages)
        {
            Dictionary<int, string> result = new Dictionary<int, string>();
            if (pages == null || pages.Count() == 0)
                return result;

            if (File.Exists(filename))
            {
                var fl = new FileInfo(filename);
                string baseName = Path.GetFileNameWithoutExtension(fl.Name);

                using (var pdfDoc = IronPdf.PdfDocument.FromFile(filename))
                {
                    foreach (int page in pages)
                    {
                        if (page >= 0 && page < pdfDoc.PageCount)
                        {
                            IronPdf.PdfDocument SourcePdfPageOne = pdfDoc.CopyPage(page);
                            string onepageFilename = string.Format("{0}_{1}.pdf", Path.Combine(outputDir, baseName), page + 1);
                            SourcePdfPageOne.SaveAs(onepageFilename);
                            result[page] = onepageFilename;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A missing source file or an out-of-range page writes nothing and raises nothing from
        /// these checks.
        /// </summary>
        public static void ExtractPage(string filename, string outputName, int page)
        {
            if (File.Exists(filename))
            {
                using (var pdfDoc = IronPdf.PdfDocument.FromFile(filename))
                {
                    if (page >= 0 && page < pdfDoc.PageCount)
                        pdfDoc.CopyPage(page).SaveAs(outputName);
                        
                }
            }
         }
    }
}
