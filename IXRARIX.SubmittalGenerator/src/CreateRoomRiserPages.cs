/*
 * Renders risers from an R2Manager into PNG images with GDI+, either saved as files in a temp
 * folder or returned as bytes. It also lays risers out on print pages, writes each page to a PDF
 * and merges them into one. Each image is drawn from a Riser2PageItem built at the manager's auto
 * riser scale, at 150 pixels per unit of the block's bounds. Rendering runs in parallel per riser
 * or per page. File saves share one lock, and page files are kept by index so the output order
 * matches the layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using PdfSharpCore.Pdf;

using IXRARIX.Print;
using IXRARIX.Project;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Riser;
using System.Threading.Tasks;
using System.Linq;

namespace IXRARIX.SubmittalGenerator
{
    

    public static class CreateRoomRiserPages
    {
        /// <summary>
        /// Pixels per unit of block bounds; both image width and height are scaled by it.
        /// </summary>
        const int dpi = 150;

        /// <summary>
        /// Shared by every parallel save, so only one bitmap is written to disk at a time.
        /// </summary>
        private static readonly object saveLock = new object();



        /// <summary>
        /// Returns a map from each riser to the PNG path made for it. Risers with no drawable block
        /// still get a path, but no file is written for them.
        /// </summary>
        public static Dictionary<Riser2, string> GetRoomRiserImages(R2Manager mgr, string tempPath)
        {
            ConcurrentDictionary<Riser2, string> createdFiles = new ConcurrentDictionary<Riser2, string>();

            // Fills mgr.allRisers, so it must run before the loop reads that list.
            mgr.GenerateAllRisers();
            Parallel.ForEach(mgr.allRisers, riser =>
            {
                // A concurrent dictionary is used because several threads add entries at once.
                createdFiles[riser] = CreateRiserImageGDI(riser, tempPath);
            });



            // Copied into a plain Dictionary for callers.
            return createdFiles.ToDictionary(x => x.Key, x => x.Value);
        }

        public static string CreateRiserImageGDI(Riser2 riser, string tempPath)
        {
            // Files are named by detail number, so risers sharing a detailNum get the same path
            // and whichever is saved last remains.
            string file = Path.Combine(tempPath, riser.detailNum + ".png");

            using (Bitmap riserImage = CreateRiserImageGDI(riser))
            {
                if (riserImage != null)
                {
                    lock (saveLock)
                    {
                        riserImage.Save(file);
                    }
                }
            }
            // Returned even when no bitmap was made and nothing was saved.
            return file;
        }


        /// <summary>
        /// Gives the same PNG as the file export, but as bytes in memory.
        /// </summary>
        public static byte[] CreateRiserImageDataGDI(Riser2 riser)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Bitmap riserImage = CreateRiserImageGDI(riser))
                {
                    if (riserImage != null)
                    {
                        riserImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        return ms.ToArray();
                    }
                }
            }
            // Reached only when the riser had no block to draw.
            throw new InvalidOperationException("Unable to generate a riser image");
        }

        private static Bitmap CreateRiserImageGDI(Riser2 riser)
        {
            // Scale is set before Update, and BlockInstance is read only after Update has run.
            Riser2PageItem r = new Riser2PageItem(new PageItemController(), riser.identity, riser.partNum);
            r.Scale = R2Manager.autoRiserScale;
            r.Update();

            // A null block means there is nothing to draw; both public callers treat a null bitmap
            // as no image.
            if (r.BlockInstance == null)
            {
                return null;
            }

            IXRARIX.BaseDesigner.Drawing.Rectangle bounds = r.BlockInstance.GetBounds(false);

            // The width is scaled before rounding up to whole pixels: a width of 3.7 gives 555 px.
            int width = (int)Math.Ceiling(bounds.Width * dpi);  // Int arithmetic would most likely be faster   
            // Length is cut to whole units before scaling, then one more dpi is added: a length of
            // 2.6 gives 2*150+150 = 450 px.
            int height = (int)bounds.Length * dpi + dpi;

            // The block's symbol entities are drawn into a new bitmap of that size, which the
            // callers dispose.
            Bitmap image = ToGDIimageHelper.CreateEntityImage(r.BlockInstance.BlockReference.Symbol, width, height);    

            return image;
        }






        /// <summary>
        /// Renders the riser with PDFSharp drawing onto a bitmap
        /// </summary>
        /// <param name="riser"></param>
        /// <returns></returns>
        private static Image CreateRiserImagePDFSharp(Riser2 riser)
        {
            DrawPDF tmp = new DrawPDF();

            // Generate the block
            Riser2PageItem r = new Riser2PageItem(new PageItemController(), riser.identity, riser.partNum);
            r.Scale = R2Manager.autoRiserScale; 
            r.Update();

            IXRARIX.BaseDesigner.Drawing.Rectangle bounds = r.BlockInstance.GetBounds(false);

            // Add the bound to the block so that we can fit the riser to the right size
            List<Entity> riserHandles = r.BlockInstance.BlockReference.Symbol.ToList();
            bounds.Color = Color.Red;
            riserHandles.Add(bounds);
            r.BlockInstance.BlockReference.Symbol = riserHandles.ToArray();

            // Extra space for text and ---------)
            int width = (int)Math.Ceiling(bounds.Width * dpi);  // Int arithmetic would most likely be faster   
            int height = (int)bounds.Length * dpi + dpi;

            r.BlockInstance.Basepoint = new Vector3(-4, 1.75, 0);
            Bitmap myImage = new Bitmap(width, height);

            using (var graphics = System.Drawing.Graphics.FromImage(myImage))
            {
                // DrawPDF draws the block onto a GDI+ surface the size of the bitmap. The Graphics
                // is disposed here, but the bitmap is handed to the caller.
                tmp.DrawOnImage(graphics, new Size(myImage.Width, myImage.Height), r.BlockInstance);
            }

            return myImage;
        }



        /// <summary>
        /// Returns the path of one PDF holding every laid-out page. With a single page, that page's
        /// own file is returned; with no pages, the result is null.
        /// </summary>
        private static string CreateRiserPDF(List<Riser2> risers, PrintSettings settings, bool standardNames, string tempPath)
        {
            DrawPDF pdfCreator = new DrawPDF();

            string outputName = Path.Combine(tempPath, Path.GetRandomFileName());

            List<string> matchNames = new List<string>();
            // Layout the pages
            List<PrintDesignerData> pages = Riser2AutoLayout.PlaceRisersOnPages(risers, settings, matchNames, standardNames);

            string[] fileNames = new string[pages.Count];

            // Each page is written to its own temporary PDF in parallel. Each file is stored at its
            // page's index, so the combined file keeps the layout order.
            Parallel.ForEach(pages, (page, state, index) =>
            {
                page.ActivateForPrint();

                string tmpFile = System.IO.Path.Combine(tempPath, Path.GetRandomFileName());
                // GetRandomFileName gives a name with a random extension, so the extension is
                // swapped for .pdf.
                tmpFile = Path.ChangeExtension(tmpFile, ".pdf");

                pdfCreator.CreatePDF(tmpFile, page);
                fileNames[index] = tmpFile;
            });

            // Combine all the files into one print file
            if (fileNames.Count() > 1)
            {
                // Pages are merged in fileNames order, which is the layout order.
                CombinePdfs(fileNames, outputName);
            }
            else
            {
                outputName = fileNames.FirstOrDefault();
            }

            return outputName;
        }

        /// <summary>
        /// Copies every page of each input PDF, in the given order, into a new document and saves
        /// it to outputName.
        /// </summary>
        private static string CombinePdfs(IEnumerable<string> files, string outputName)
        {
            PdfDocument outputDocument = new PdfDocument();

            //Open the documents as external documents into memory
            foreach (string file in files)
            {
                // A file that cannot be opened or imported is skipped, and the merge goes on with
                // the rest.
                try
                {
                    // PdfSharp only lets pages be added to another document when their source is
                    // opened in Import mode.
                    PdfDocument inputDocument = PdfSharpCore.Pdf.IO.PdfReader.Open(file, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import);
                    int count = inputDocument.PageCount;
                    //Copy the pages from the external documents into the created document
                    for (int i = 0; i < count; i++)
                    {
                        PdfPage tmp = inputDocument.Pages[i];
                        outputDocument.AddPage(tmp);
                    }
                }
                catch
                { }
            }
            outputDocument.Save(outputName);
            return outputName;
        }

    }

}
