/*
 * Imports the pages of a PDF as raster images and places each page in its own layout design. When
 * the current design has no entities, the first page goes into it instead. Execute asks for a file
 * and passes it to ImportPacket, which runs in the background under an async-manager token.
 * Depending on KeepSourcePDFs, it either splits the file into per-page PDFs and rasterizes them in
 * parallel, or rasterizes the whole packet; if the split path throws, it falls back to the packet
 * path. Both paths name designs from a prefix and page order, then call PlaceImageInDesigner,
 * which sizes the image frame, copies files into the design's resources and deletes the
 * temporaries.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.Commands
{
    public class PlacePDFPacket : baseOpenGLCommand
    {
        /// <summary>
        /// Set by ImportPacket to the current design's data when that design has no entities; the
        /// first page of the import is placed into it instead of a new design.
        /// </summary>
        private BaseDesignerData emptyDesign;
        /// <summary>
        /// Default scale for pages absent from pageScales, used both to size the frame and for
        /// SetProductScale.
        /// </summary>
        private float scaleFactor = 96f;
        /// <summary>
        /// Set when the split path fails and the packet fallback runs; it stops
        /// PlaceImageInDesigner from copying source PDFs.
        /// </summary>
        private bool pdfPageExtractFailed = false;
        private bool hasImageSelected = true;
        /// <summary>
        /// Optional per-page scale overrides keyed by page number; null means every page uses
        /// scaleFactor.
        /// </summary>
        public Dictionary<int, int> pageScales = null;
        public PlacePDFPacket(LayoutDesigner designer) : base(designer)
        {
            _id = 126;
            _name = "PlacePDFPacket";
            _shortcutKey = "";
            StatusBarName = "PLACE PDF";
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (this.hasImageSelected == false)
            {
                return false;
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return Execute();
            }

            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Public entry point that imports a chosen page list with a rotation; passing null for
        /// pages imports every page.
        /// </summary>
        public void QuickPacketImport(string filename, List<int> pages, int rotation, ImageFrame.ReferenceType refType)
        {
            ImportPacket(filename, pages, rotation, refType);
        }

        /// <summary>
        /// Being async void, this is not awaited: Execute and QuickPacketImport return before the
        /// import finishes, so failures are caught and reported in here.
        /// </summary>
        private async void ImportPacket(string filename, List<int> pages, int rotation, ImageFrame.ReferenceType refType)
        {
            // When RegisterTask returns null the method returns at once; otherwise the finally
            // block hands the token back.
            var token = Project.Project.Instance.AsyncManager.RegisterTask("QuickPacketImport");
            if (token == null)
            { return; }

            try
            {
                designer.UI.ShowUIBusy(true);
                // No page list (the ribbon's Place PDF Packet) imports all pages of the file.
                pages = pages ?? Enumerable.Range(0, IronPdfHelper.GetPageCount(filename)).ToList();
                // Each import writes to its own randomly named folder under the project temp path,
                // so temporary pages from separate imports do not share a folder.
                string outputDir = System.IO.Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, System.IO.Path.GetRandomFileName());
                System.IO.Directory.CreateDirectory(outputDir);
                RaiseCommandStatusChanged(StatusTypes.Busy, string.Format("{0} - Splitting pdf...", StatusBarName));
                #region Check Design has entities

                emptyDesign = null;

                // No entities in the current designer marks its design as empty and able to
                // receive the first page.
                if (designer.EntManager.GetAllEntities().Count() == 0)
                {
                    var d = Project.Project.Instance.GetDrawingData(this.designer.DesignerID);

                    emptyDesign = d;
                }

                #endregion Check Design has entities

                try
                {
                    // With KeepSourcePDFs on, the file is first split into per-page PDFs that are
                    // rasterized one by one; otherwise the whole file is rasterized in one call.
                    if (Project.Project.Instance.settings.User.KeepSourcePDFs)
                    {
                        var pageLookup = IronPdfHelper.SplitPDF(filename, outputDir, pages);

                        await Task.Run(() =>
                        {
                            CreateImagesFromFolderOfPDF(pageLookup, rotation, refType);
                        });

                        UpdateProjectExporer();
                    }
                    else
                    {
                        await Task.Run(() =>
                        {
                            CreateImagesFromPDFPacket(filename, outputDir, pages, rotation, refType);
                        });

                        UpdateProjectExporer();
                    }
                }
                catch (Exception ex)
                {
                    // The fallback uses whole-packet rasterization and sets pdfPageExtractFailed
                    // first, so no source PDFs get attached; the original exception is logged
                    // silently only if the fallback succeeds.
                    try
                    {
                        this.pdfPageExtractFailed = true;
                        await Task.Run(() =>
                        {
                            CreateImagesFromPDFPacket(filename, outputDir, pages, rotation, refType);
                        });
                        UpdateProjectExporer();

                        designer.UI.SilentlyLogError("Silent: Used packet import fallback", ex, "ImportPacket", filename);
                    }
                    catch (Exception er)
                    {
                        designer.UI.HandleError("Unable to import all pages", er);
                        RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Placed pdfs in new designs", StatusBarName));
                    }
                }
                // When the current design was empty at the start, its designer is refreshed and
                // zoomed to fit so the placed page shows.
                if (emptyDesign != null)
                {
                    this.designer.RefreshDesigner();
                    this.OGdesigner.ZoomAll();
                }

                designer.UI.ShowUIBusy(false, false);
            }
            catch (Exception ex)
            {
                designer.UI.HandleError("Unable to import packet", ex);
            }
            finally
            {
                // Runs whether the import succeeded or failed, so the token registered above is
                // released.
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        private void CreateImagesFromFolderOfPDF(Dictionary<int, string> pageOutput, int rotation90, ImageFrame.ReferenceType refType)
        {
            #region Create images from pdf pages and set name

            // Default prefix 'LC 1.' unless the user's PacketImportConvention setting is non-null.
            string prepend = "LC 1.";
            if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User.PacketImportConvention != null)
            {
                prepend = Project.Project.Instance.settings.User.PacketImportConvention;
            };

            List<(string NewDesignName, string PngFile, string FileNameWithoutExt, int Page, float PageWidth)> tups = new List<(string, string, string, int, float)>();
            RaiseCommandStatusChanged(StatusTypes.Busy, string.Format("{0} - Converting pdf to png...", StatusBarName));
            // Sorted page keys fix the naming sequence regardless of the order in which the
            // parallel loop finishes.
            List<int> pages = pageOutput.Keys.OrderBy<int, int>(k => k).ToList();

            Parallel.ForEach(pages, (page) =>
            {
                // The requested PNG path sits beside the page's PDF with a page-numbered pattern;
                // the helper's return value replaces it as the actual file path.
                string png = Path.Combine(Path.GetDirectoryName(pageOutput[page]), string.Format("img{0}_*.png", page));

                png = IronPdfHelper.PDFPageToFixedWidthPNG(pageOutput[page], png, 0, Project.Project.Instance.settings.User.DefaultRasterizationWidth, rotation90);
                // The page size, read at page 0 of each split file with the same rotation,
                // supplies the width later used to scale the frame.
                var pageSize = IronPdfHelper.PDFPageSize(pageOutput[page], 0, rotation90);
                int seq = pages.IndexOf(page);
                // A prefix ending in '.' numbers from 0, any other from 1: pages [2, 5, 7] with
                // 'LC 1.' become 'LC 1.0', 'LC 1.1', 'LC 1.2', and with 'Sheet ' become 'Sheet 1'
                // to 'Sheet 3'.
                string newDesignName = $"{prepend}{(prepend.EndsWith(".") ? seq : seq + 1)}";
                // List<T> is not thread-safe, so additions from parallel iterations are
                // serialized.
                lock (tups)
                {
                    tups.Add((newDesignName, png, System.IO.Path.GetFileNameWithoutExtension(pageOutput[page]), page, pageSize.Width));
                }
            });

            RaiseCommandStatusChanged(StatusTypes.Busy, string.Format("{0} - Creating Designs...", StatusBarName));

            // tups is in completion order, not page order, so index 0 is whichever page finished
            // first; each design name still carries its own page's sequence number.
            for (int indx = 0; indx < tups.Count; indx++)
            {
                var NewDesignName = tups[indx].NewDesignName;
                var PngFile = tups[indx].PngFile;

                var FileNameWithoutExt = tups[indx].FileNameWithoutExt;
                var Page = tups[indx].Page;
                var PageWidth = tups[indx].PageWidth;
                // Only the first entry may reuse the empty current design: it is renamed, its
                // label and catalog flags are set as for a new design, and the image is placed
                // into it.
                if (indx == 0 && emptyDesign != null)
                {
                    RenameDesignerData(emptyDesign, NewDesignName);

                    var pm = Project.Project.Instance.ProductSchedule;
                    this.emptyDesign.EntMgr.ShowProductLabels = pm.RemoveTextFromSymbols;

                    this.emptyDesign.EntMgr.ShowProductCatalog = false;

                    this.PlaceImageInDesigner(emptyDesign, PngFile, FileNameWithoutExt, Page, refType, PageWidth);
                }
                else
                {
                    // Every other entry gets a fresh design, with the split PDF's file name as the
                    // image layer name.
                    this.CreateLayoutDesignerForImage(PngFile, FileNameWithoutExt, Page, refType, PageWidth, NewDesignName);
                }
            }

            #endregion Create images from pdf pages and set name
        }

        private void CreateImagesFromPDFPacket(string filename, string outputDir, List<int> pages, int rotation90, ImageFrame.ReferenceType refType)
        {
            RaiseCommandStatusChanged(StatusTypes.Busy, string.Format("{0} - Converting pdf to png...", StatusBarName));

            // Rasters go into a 'raster' subfolder of this import's temp folder.
            string pngDirectory = System.IO.Path.Combine(outputDir, "raster");

            //Dictionary<int, string> png output
            Dictionary<int, string> outImage = IronPdfHelper.PDFPacketToFixedWidthImages(filename, pngDirectory, Project.Project.Instance.settings.User.DefaultRasterizationWidth, pages, rotation90);
            // Sizes come back keyed by page, while placement looks images up by PNG path, so the
            // loop below rekeys each size by that page's output path.
            var pageSizes = IronPdfHelper.PDFPageSize(filename, pages, rotation90);

            Dictionary<string, System.Drawing.SizeF> sizeFs = new Dictionary<string, System.Drawing.SizeF>();
            foreach (var outputPair in outImage)
            {
                // Pages without a size are left out; their placement passes width 0, which makes
                // PlaceImageInDesigner size from the image's own resolution.
                if (pageSizes.ContainsKey(outputPair.Key))
                {
                    sizeFs[outputPair.Value] = pageSizes[outputPair.Key];
                }
            }

            #region Create Prefix

            string prepend = "LC 1.";
            if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User.PacketImportConvention != null)
            {
                prepend = Project.Project.Instance.settings.User.PacketImportConvention;
            };

            #endregion Create Prefix

            #region Create images from pdf pages and set name

            RaiseCommandStatusChanged(StatusTypes.Busy, string.Format("{0} - Creating Designs...", StatusBarName));

            // Designs are created in ascending page order here, so the lowest page is the one that
            // can go into the empty design.
            var outPutKeysOrderd = outImage.Keys.OrderBy<int, int>(x => x).ToList();
            foreach (var Page in outPutKeysOrderd)
            {
                int seq = outPutKeysOrderd.IndexOf(Page);
                string newDesignName = $"{prepend}{(prepend.EndsWith(".") ? seq : seq + 1)}";
                if (Page == outPutKeysOrderd[0] && emptyDesign != null)
                {
                    RenameDesignerData(emptyDesign, newDesignName);

                    var pm = Project.Project.Instance.ProductSchedule;
                    this.emptyDesign.EntMgr.ShowProductLabels = pm.RemoveTextFromSymbols;

                    this.emptyDesign.EntMgr.ShowProductCatalog = false;

                    // The source file's name without extension becomes the image layer name for
                    // every page.
                    this.PlaceImageInDesigner(emptyDesign, outImage[Page], Path.GetFileNameWithoutExtension(filename), Page, refType, sizeFs.ContainsKey(outImage[Page]) ? sizeFs[outImage[Page]].Width : 0f);
                }
                else
                {
                    this.CreateLayoutDesignerForImage(outImage[Page], Path.GetFileNameWithoutExtension(filename), Page, refType, sizeFs.ContainsKey(outImage[Page]) ? sizeFs[outImage[Page]].Width : 0f, newDesignName);
                }
            }

            #endregion Create images from pdf pages and set name
        }

        private void UpdateProjectExporer()
        {
            designer.UI.ShowUIBusy(false, false);
            RaiseCommandStatusChanged(StatusTypes.Busy, string.Format("{0} - Wrapping up...", StatusBarName));
            System.Threading.Thread.Sleep(300);

            // Designs are reordered by the integer StringHelper extracts from each title; OrderBy
            // is stable, so titles yielding the same integer keep their previous order.
            Project.Project.Instance.Designs = Project.Project.Instance.Designs.OrderBy(x => StringHelper.IntFromDirtyString(x.Title)).ToList();

            Project.Project.Instance.UI.RaiseCreateLinkedPrintPages();
            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Placed pdfs in new designs", StatusBarName));
        }

        private void CreateLayoutDesignerForImage(string pngFile, string layerName, int pageNumber, ImageFrame.ReferenceType refType, float pageSzWidth = 0f, string designerName = null)
        {
            // With no name given, one is derived from the PNG file name: text after the last
            // underscore is appended to the import prefix, so 'plan_3' with 'LC 1.' gives 'LC
            // 1.3'.
            if (string.IsNullOrWhiteSpace(designerName))
            {
                designerName = Path.GetFileNameWithoutExtension(pngFile);
                //typically files are filename_page, we want to use page (after underscore)
                var lastunderscore = designerName.LastIndexOf('_');
                // The underscore must be neither the first nor the last character, so '_3' and
                // 'plan_' take the letters-and-number path below.
                if (lastunderscore > 0 && lastunderscore + 1 < designerName.Length)
                {
                    string prepend = "LC 1.";
                    if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User.PacketImportConvention != null)
                    {
                        prepend = Project.Project.Instance.settings.User.PacketImportConvention;
                    };
                    designerName = prepend + designerName.Substring(lastunderscore + 1, designerName.Length - lastunderscore - 1);
                }
                else
                {
                    designerName = StringHelper.LettersFromDirtyString(designerName) + " " + StringHelper.IntFromDirtyString(designerName).ToString();
                }
            }
            // Applies to given and derived names alike, so an existing 'LC 1.2' turns the new one
            // into 'LC 1.2_1'.
            designerName = AvoidNameConflict(designerName);
            RaiseCommandStatusChanged(StatusTypes.Busy, string.Format("{0} - Creating {1}...", StatusBarName, designerName));

            var design = Project.Project.Instance.AddDesign(designerName);

            var data = new BaseDesignerData(-1, Guid.NewGuid(), designerName, true, null);
            Project.Project.Instance.RegisterNewDesignerData(design, data, true);

            var pm = Project.Project.Instance.ProductSchedule;
            // New designs take their product label flag from RemoveTextFromSymbols and hide the
            // product catalog, the same settings applied to a reused empty design.
            data.EntMgr.ShowProductLabels = pm.RemoveTextFromSymbols;
            data.EntMgr.ShowProductCatalog = false;

            // build designer layers
            if (designer != null && designer.EntManager != null && designer.EntManager.Layers != null)
            {
                // Layers are copied from the current designer, not shared; top-level layers that
                // are neither system layers nor have a positive GlobalID are dropped from the
                // copy.
                var layers = designer.EntManager.Layers.DeepCopy();

                foreach (var l in layers.GetAllTopLayers())
                {
                    if (l.IsSystemLayer == false && l.GlobalID <= 0)
                    {
                        layers.RemoveLayer(l, true);
                    }
                }

                // clear the system pdf layer on the new layout
                var pdfLayer = layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFPack);
                if (pdfLayer != null)
                {
                    // Removing the children of the PDFPack system layer keeps the current design's
                    // PDF image layers out of the copy.
                    layers.RemoveChildren(pdfLayer);
                }

                data.EntMgr.Layers.SetLayers(layers);
            }

            PlaceImageInDesigner(data, pngFile, layerName, pageNumber, refType, pageSzWidth);
        }

        /// <summary>
        /// Placing an updating the name of a design without opening the designer
        /// </summary>
        private bool RenameDesignerData(BaseDesignerData data, string newName)
        {
            // Null data, as when no empty design was found, returns false without raising the
            // rename.
            if (data == null)
            { return false; }

            return this.designer.UI.RaiseRenameDesignerData(data.ID, newName);
        }

        /// <summary>
        /// Appends _1, _2 and so on to the original name until no layout design uses it: with
        /// 'Plan' and 'Plan_1' taken, the result is 'Plan_2'.
        /// </summary>
        private string AvoidNameConflict(string source)
        {
            string renamedString = source;
            var count = 1;
            var conflicts = ConflictExists(renamedString);
            while (conflicts)
            {
                renamedString = $"{source}_{count++}";
                conflicts = ConflictExists(renamedString);
            };

            return renamedString;
        }

        private bool ConflictExists(string name)
        {
            var designerDatas = Project.Project.Instance.GetLayoutDesignerData();
            foreach (var designerData in designerDatas)
            {
                if (designerData.Name == name) { return true; }
            }
            return false;
        }

        private void PlaceImageInDesigner(BaseDesignerData designer, string imageFilename, string layerName, int pageNumber, ImageFrame.ReferenceType refType, float pageSzWidth = 0f)
        {
            // don't want to get deadlock situations
            int tries = 0;
            FileInfo fi = new System.IO.FileInfo(imageFilename);

            // Waits up to 50 × 100 ms, about 5 seconds, for the image to exist and hold more than
            // one byte, then continues either way; Exists is tested first so Length is read only
            // on an existing file.
            while ((!System.IO.File.Exists(imageFilename) || fi.Length <= 1) && tries < 50)
            {
                tries++;
                Thread.Sleep(100);
                fi.Refresh();
            }

            #region Take png from resources and copy into to new design

            // The image is copied to a resource file name generated by the target design; the
            // temporary original is deleted at the end.
            string newImageName = designer.CreateResourceFileName(imageFilename);

            FileIO.CopyFile(imageFilename, newImageName);

            // A PDF at the same path with a .pdf extension is attached only when it exists,
            // KeepSourcePDFs is on and the fallback was not used; otherwise SourcePDFFile is set
            // to an empty string.
            string pdf = imageFilename.Replace(".png", ".pdf");
            string newPdf = newImageName.Replace(".png", ".pdf");
            if (System.IO.File.Exists(pdf) && Project.Project.Instance.settings.User.KeepSourcePDFs && !this.pdfPageExtractFailed)
            {
                FileIO.CopyFile(pdf, newPdf);
            }
            else
            {
                newPdf = "";
            }

            #endregion Take png from resources and copy into to new design

            #region Resize bounds

            // create frame
            ImageFrame imageFrame = new ImageFrame(-1);
            imageFrame.Filename = newImageName;
            imageFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == System.Drawing.Color.White;

            // Scale comes from pageScales for this page if present, else scaleFactor (96); a value
            // of 0 or less is replaced with 12.
            float refScaleFactor = this.scaleFactor;
            if (pageScales != null && pageScales.ContainsKey(pageNumber))
            {
                refScaleFactor = pageScales[pageNumber];
            }
            using (FileStream stream = new FileStream(imageFilename, FileMode.Open, FileAccess.Read))
            using (System.Drawing.Image img = System.Drawing.Image.FromStream(stream, false, false))
            {
                // For a bitmap, PhysicalDimension is its size in pixels.
                var newWidth = img.PhysicalDimension.Width;
                var newLength = img.PhysicalDimension.Height;

                if (refScaleFactor <= 0)
                {
                    refScaleFactor = 12;
                }

                {
                    if (pageSzWidth > 0)
                    {
                        // multiplier is pixels per inch of page, with page width in points at 72
                        // per inch: a 2400-pixel image of a 2592-point (36-inch) page gives 66.67,
                        // so width is 36 × 96 / 12 = 288 before ConvertFeetTo.
                        double multiplier = newWidth / (pageSzWidth / 72);

                        imageFrame.Width = Project.Project.Instance.Units.ConvertFeetTo(newWidth / multiplier * (refScaleFactor / 12.0), true);
                        // Height reuses the width's multiplier, so pixels are taken as square.
                        imageFrame.Length = Project.Project.Instance.Units.ConvertFeetTo(newLength / multiplier * (refScaleFactor / 12.0), true);
                    }
                    else
                    {
                        // Without a page width, the image's own DPI turns pixels into inches: 1800
                        // pixels at 150 DPI is 12 inches, times 96 / 12 gives 96.
                        float hres = img.HorizontalResolution;
                        float vres = img.VerticalResolution;

                        imageFrame.Width = Project.Project.Instance.Units.ConvertFeetTo(newWidth / hres * refScaleFactor / 12.0f, true);
                        imageFrame.Length = Project.Project.Instance.Units.ConvertFeetTo(newLength / vres * refScaleFactor / 12.0f, true);
                    }
                }
            }

            #endregion Resize bounds

            // create entity and scene object
            ImageFrame newImageFrame = designer.EntMgr.CreateImageFrame(new Vector3(0, 0, -11), imageFrame.Width, imageFrame.Length, imageFrame.Filename);

            newImageFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == System.Drawing.Color.White;

            newImageFrame.DPI = imageFrame.DPI;
            newImageFrame.SourcePDFFile = newPdf;
            newImageFrame.PlanType = refType;

            // The design's product scale is set to the same factor used to size the image.
            designer.EntMgr.SetProductScale((double)refScaleFactor);

            // add layer
            Layer l = designer.EntMgr.Layers.AddPdfImageLayer(layerName);
            newImageFrame.Layer = l.ID;

            // get rid of bogus png file
            if (System.IO.File.Exists(imageFilename))
            {
                System.IO.File.Delete(imageFilename);
            }

            if (System.IO.File.Exists(pdf))
            {
                System.IO.File.Delete(pdf);
            }
        }

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            base.Cancel();
        }

        public override bool Execute()
        {
            selectedEntities.Clear();

            OpenFileDialog open = new OpenFileDialog();
            open.Title = "Select PDF File To Import All Its Pages";
            open.Multiselect = false;
            open.Filter = "PDF Files (.PDF)|*.PDF;";

            // The import starts only when the dialog returns OK and the file passes the filter
            // check; because the import is asynchronous, Execute returns true before it completes.
            if (open.ShowDialog() == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(open))
            {
                // Null pages, rotation 0 and ReferenceType.Unknown import every page unrotated.
                this.ImportPacket(open.FileName, null, 0, ImageFrame.ReferenceType.Unknown);
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Canceled", StatusBarName));
            }

            return true;
        }
    }
}
