/*
 * Builds the list of product spec-sheet PDFs for a submittal section from the project's product
 * schedule. It lists either one sheet per scheduled catalog, or one per distinct sheet with
 * manufacturers grouped together. Both builders reset and refill the inherited _pdfFilePath list
 * and a path-to-catalog map, which GetNameFromPath later uses to label each file. isComplete and
 * PageCount run the builders without printing when the list is empty, so they only collect
 * existing files. GetPDF runs them with printing, which in per-catalog mode can stamp catalog,
 * date, project title and symbol onto a temporary copy of each sheet's first page. Missing sheets
 * for control-type products and failed stamps are collected into Errors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using PdfSharpCore.Drawing;
using PdfSharpCore.Drawing.Layout;
using PdfSharpCore.Pdf.IO;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
using Text = IXRARIX.BaseDesigner.Drawing.Text;

namespace IXRARIX.SubmittalGenerator
{
    public class CutsheetDoc : BaseSubmittalSection
    {
        /// <summary>
        /// Maps each listed PDF path, including temporary stamped copies, to the catalog shown for
        /// it. Both builders rebuild it together with _pdfFilePath, so keys always match the
        /// current list.
        /// </summary>
        private Dictionary<string, string> pathToLbl;
        /// <summary>
        /// Backing field for CutsheetPerCatalog; defaults to the per-catalog mode.
        /// </summary>
        private bool cutPerProduct = true;
        /// <summary>
        /// Only takes effect in per-catalog mode and only when the builder runs with printing set,
        /// that is, from GetPDF or GetPreview.
        /// </summary>
        public bool AddInfoToCutsheet { get; set; } = true;
        /// <summary>
        /// Only consulted when AddInfoToCutsheet is also on; products without a 2D symbol get no
        /// image either way.
        /// </summary>
        public bool AddSymbolToCutsheet { get; set; } = true;

        public CutsheetDoc(string name, bool included) : base(name, included)
        {
        }

        private CutsheetDoc()
        {
        }
        private string[] BrandFilter { get; set; }

        public bool CutsheetPerCatalog
        {
            get { return cutPerProduct; }
            set
            {
                // Switching mode drops the cached list so the next isComplete or PageCount
                // rebuilds it in the new mode instead of reusing paths gathered by the other
                // builder. Setting the same value keeps the cache.
                if (cutPerProduct != value && _pdfFilePath != null)
                {
                    _pdfFilePath.Clear();
                }
                cutPerProduct = value;
            }
        }

        /// <summary>
        /// Returns false without a product schedule. With a cached list it returns true; otherwise
        /// it runs the current builder without printing, which also refills _pdfFilePath and the
        /// label map as a side effect.
        /// </summary>
        public override bool isComplete()
        {
            if (Project.Project.Instance.ProductSchedule == null)
            {
                return false;
            }

            // A non-empty cached list counts as complete without checking the files again.
            if (_pdfFilePath != null && _pdfFilePath.Count > 0)
            {
                return true;
            }

            List<string> cuts = new List<string>();
            if (CutsheetPerCatalog)
            {
                cuts = GetCutsheetsPerProduct(false);
            }
            else
            {
                cuts = GetUniqueCutsheets();
            }

            if (cuts.Count > 0)
            {
                return true;
            }

            return false;
        }

        public override bool HasWarning()
        {
            if (Project.Project.Instance.ProductSchedule != null && Project.Project.Instance.ProductSchedule.ProductsHaveUnselectedCutSheets())
            {
                return true;
            }

            return false;
        }

        public override string WarningMsg()
        {
            return "Not all products have spec sheet selected";
        }

        /// <summary>
        /// Per-catalog mode passes printing=true so sheets may be stamped; the unique mode never
        /// stamps. The result is left in _pdfFilePath for the base class to use.
        /// </summary>
        public override void GetPDF()
        {
            if (CutsheetPerCatalog)
            {
                GetCutsheetsPerProduct(true);
            }
            else
            {
                GetUniqueCutsheets();
            }
        }

        public override int PageCount()
        {
            int total = 0;
            List<string> cuts = new List<string>();
            // The cached list may hold stamped temporary copies; stamping only draws on the
            // existing first page, so the page count matches the source sheets.
            if (_pdfFilePath != null && _pdfFilePath.Count > 0)
            {
                cuts = _pdfFilePath.ToList();
            }
            else
            {
                // Either builder also replaces _pdfFilePath, so later calls reuse this list.
                cuts = CutsheetPerCatalog ? GetCutsheetsPerProduct(false) : GetUniqueCutsheets();
            }

            foreach (string cutFile in cuts)
            {
                total += PDFDoc.NumberOfPagesInPDF(cutFile);
            }

            return total;
        }

        /// <summary>
        /// Listed cutsheets are labelled by catalog; any other path falls back to the base naming.
        /// </summary>
        public override string GetNameFromPath(string path)
        {
            if (pathToLbl != null && pathToLbl.ContainsKey(path))
            {
                return pathToLbl[path];
            }

            return base.GetNameFromPath(path);
        }

        /// <summary>
        /// Per-catalog builder: one entry for each schedule line with a usable sheet, in schedule
        /// order, except that a service sheet file is listed only once.
        /// </summary>
        private List<string> GetCutsheetsPerProduct(bool printing = false)
        {
            _pdfFilePath = new List<string>();
            pathToLbl = new Dictionary<string, string>();
            List<string> usedCuts = new List<string>();
            StringBuilder err = new StringBuilder();
            if (Project.Project.Instance.ProductSchedule != null)
            {
                // Uses the same quantity query flags as GetUniqueCutsheets, so both modes start
                // from the same product lines.
                var prodcounts = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, 0, true, true, true, true, false, false, true, true, true, false, true, false, false, false);
                // Sorted with the user's schedule sort column and direction so the cutsheets
                // follow the order of the printed schedule.
                prodcounts = BaseDesigner.ScheduleDesigner.ScheduleGenerator.SortProductCounts(prodcounts, Project.Project.Instance.settings.User.scheduleSortingColumn, Project.Project.Instance.settings.User.scheduleSortingDirection);
                string prodsPath = Project.Project.Instance.Properties.ProjectProductsPath;

                foreach (var prod in prodcounts)
                {
                    // Lines with zero quantity or no product data folder are skipped without an
                    // error.
                    if (prod.Quantity > 0 && !string.IsNullOrEmpty(prod.product.DataPath))
                    {
                        bool valueFound = false;
                        // Lines without a catalog produce neither a sheet nor an error.
                        if (prod.Catalog != null)
                        {
                            string cutpath = Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, Path.Combine(prod.product.DataPath, prod.product.SpecSheetFile));
                            // A service whose sheet is not in the project products folder falls
                            // back to the Services folder under the common products path.
                            if (prod.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Service && !File.Exists(cutpath))
                            {
                                cutpath = Path.Combine(Project.Project.Instance.Properties.CommonProductsPath, "Services", prod.product.SpecSheetFile);
                            }

                            if (File.Exists(cutpath))
                            {
                                // Service sheets are deduplicated by full path; other product
                                // types may repeat the same file, once per catalog line.
                                if (prod.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Service && usedCuts.Contains(cutpath))
                                {
                                    continue;
                                }

                                FileInfo cutinfo = new FileInfo(cutpath);
                                // A zero-byte file is treated like a missing one, so for a control
                                // product it ends up in the error text.
                                if (cutinfo.Length > 0)
                                {
                                    valueFound = true;
                                    if (prod.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Service)
                                    {
                                        usedCuts.Add(cutpath);
                                    }
                                    // Stamping happens only on the printing pass, so isComplete
                                    // and PageCount never create temporary files.
                                    if (AddInfoToCutsheet && printing)
                                    {
                                        Image syIm = null;
                                        if (AddSymbolToCutsheet)
                                        {
                                            syIm = ProductSymbolImage(prod.product, 128);
                                        }

                                        try
                                        {
                                            // cutpath now points to the stamped temporary copy,
                                            // and that copy is what gets listed and labelled;
                                            // usedCuts already holds the source path.
                                            cutpath = AddInfoToCut(cutpath, prod.Catalog, Project.Project.Instance.Properties.Title, DateString, syIm);
                                            _pdfFilePath.Add(cutpath);
                                            pathToLbl[cutpath] = prod.Catalog;
                                            
                                        }
                                        catch
                                        {
                                            // Any exception while stamping still lists the
                                            // unstamped source sheet under the same catalog and
                                            // records the failure, so one bad PDF doesn't drop the
                                            // sheet.
                                            err.AppendLine($"{prod.Label}-{prod.Catalog} Error adding information to cutsheet");
                                            _pdfFilePath.Add(cutpath);
                                            pathToLbl[cutpath] = prod.Catalog;
                                        }

                                        // Skips the plain add below so a stamped sheet isn't
                                        // listed twice.
                                        continue;
                                    }

                                    _pdfFilePath.Add(cutpath);
                                    pathToLbl[cutpath] = prod.Catalog;
                                }
                            }

                            // Only control-type products report a missing sheet; other types are
                            // silently left out. A skipped duplicate service never reaches this
                            // check.
                            if (!valueFound && prod.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Control)
                            {
                                err.AppendLine($"{prod.Label}-{prod.Catalog} Spec sheet not found");
                            }
                        }
                    }
                }
            }

            // Errors is replaced, not appended, on every build.
            Errors = err.ToString();
            return _pdfFilePath;
        }

        /// <summary>
        /// Renders the product's 2D symbol, plus a centered label when the symbol has no text of
        /// its own, to a GDI image of the given size on a white background. Returns null when the
        /// product has no 2D model or symbol, and the caller then stamps without an image.
        /// </summary>
        private static System.Drawing.Image ProductSymbolImage(IXRARIX.BaseDesigner.Information.Product aProduct, int size)
        {
            if (aProduct.Model2D != null && aProduct.Model2D.Symbol != null)
            {
                List<IXRARIX.BaseDesigner.Drawing.Entity> preview = new List<IXRARIX.BaseDesigner.Drawing.Entity>();
                // The symbol entities are copied into a new list, so adding the label doesn't
                // change the product's own symbol.
                preview.AddRange(aProduct.Model2D.Symbol);

                Text lbl = null;
                // check for symbol text, create a new one if the symbol doesn't have one
                if (preview.Where(x => x.GetType() == typeof(Text)).FirstOrDefault() == null)
                {
                    // The label sits at the basepoint of the model bounds, or at the origin when
                    // there are no bounds, raised to Z 10.
                    Rectangle bounds = aProduct.Model2D.GetBounds();
                    lbl = new Text(10000);
                    lbl.Basepoint = new Vector3(bounds?.Basepoint.X ?? 0, bounds?.Basepoint.Y ?? 0, 10);
                    lbl.Content = aProduct.Label;
                    lbl.HorizontalAlignment = Text.HAlign.Center;
                    lbl.VerticalAlignment = Text.VAlign.Center;
                    lbl.Font = new Font("Arial", 0.66f);
                    preview.Add(lbl);
                }

                return ToGDIimageHelper.CreateEntityImage(preview.ToArray(), size, Color.White, 1);
            }

            return null;
        }

        /// <summary>
        /// Unique builder: each distinct selected sheet appears once, and no stamping is done in
        /// this mode. Products are grouped by manufacturer in order of first appearance, with
        /// schedule order kept inside each group.
        /// </summary>
        private List<string> GetUniqueCutsheets()
        {
            _pdfFilePath = new List<string>();
            pathToLbl = new Dictionary<string, string>();
            List<string> usedCuts = new List<string>();
            StringBuilder err = new StringBuilder();
            if (Project.Project.Instance.ProductSchedule != null)
            {
                List<string> usedPdfWebsites = new List<string>();
                List<string> usedSpecSheetURLs = new List<string>();

                var prodcounts = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, 0, true, true, true,true, false, false, true, true, true, false, true, false, false, false);
                string prodsPath = Project.Project.Instance.Properties.ProjectProductsPath;
                foreach (var manufacturerGR in prodcounts.GroupBy(x => x.Manufacturer))
                {
                    foreach (var prod in manufacturerGR)
                    {
                        if (prod.Quantity > 0 && !string.IsNullOrEmpty(prod.product.DataPath))
                        {
                            bool valueFound = false;
                            // Skips products with no selected spec sheet and those whose
                            // URL-plus-file key was already recorded by an earlier product.
                            if (CutNotAlreadyAdded(prod.product, usedPdfWebsites, usedSpecSheetURLs))
                            {
                                string cutpath = Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, Path.Combine(prod.product.DataPath, prod.product.SpecSheetFile));
                                if (File.Exists(cutpath))
                                {
                                    if (prod.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Service && usedCuts.Contains(cutpath))
                                    {
                                        continue;
                                    }

                                    FileInfo cutinfo = new FileInfo(cutpath);
                                    if (cutinfo.Length > 0)
                                    {
                                        valueFound = true;
                                        _pdfFilePath.Add(cutpath);
                                        // A shared sheet carries the catalog of the first product
                                        // that supplied it.
                                        pathToLbl[cutpath] = prod.Catalog;
                                        if (!string.IsNullOrEmpty(prod.product.SpecSheetURL))
                                        {
                                            // Key is URL + file name, e.g. "u/" + "a.pdf" gives
                                            // "u/a.pdf"; a later product with the same pair is
                                            // rejected by CutNotAlreadyAdded. Products with
                                            // neither URL set record no key and are never
                                            // deduplicated this way.
                                            usedPdfWebsites.Add(prod.product.SpecSheetURL + prod.product.SpecSheetFile);
                                        }
                                        else if (!string.IsNullOrEmpty(prod.product.ProductPageURL))
                                        {
                                            usedSpecSheetURLs.Add(prod.product.ProductPageURL + prod.product.SpecSheetFile);
                                        }
                                    }

                                    // Service paths are recorded even when the file is empty, so
                                    // later services sharing that path are skipped too.
                                    if (prod.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Service)
                                    {
                                        usedCuts.Add(cutpath);
                                    }
                                }

                                if (!valueFound && prod.product.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Control)
                                {
                                    // Unlike the per-catalog message, this one has only the
                                    // catalog, not the label.
                                    err.AppendLine($"{prod.Catalog} Spec sheet not found");
                                }
                            }
                        }
                    }
                }
            }

            Errors = err.ToString();
            return _pdfFilePath;
        }

        /// <summary>
        /// Returns true only when the product has a selected spec sheet and its key is not yet
        /// used. The key is SpecSheetURL+SpecSheetFile when that URL is set; otherwise it is
        /// ProductPageURL+SpecSheetFile. The keys are kept in the same two lists that
        /// GetUniqueCutsheets fills.
        /// </summary>
        private bool CutNotAlreadyAdded(IXRARIX.BaseDesigner.Information.Product prod, List<string> usedWebsites, List<string> usedSpecURL)
        {
            if (Project.Project.Instance.ProductSchedule.ProductHasSpecSheetSelected(prod))
            {
                if (!string.IsNullOrEmpty(prod.SpecSheetURL) && usedWebsites.Contains(prod.SpecSheetURL + prod.SpecSheetFile))
                {
                    return false;
                }
                else if (!string.IsNullOrEmpty(prod.ProductPageURL) && usedSpecURL.Contains(prod.ProductPageURL + prod.SpecSheetFile))
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        // Write header into first page of PDF document
        private string AddInfoToCut(string inputFile, string catalog, string project, string date, System.Drawing.Image symbol_image)
        {
            // Open the document
            PdfSharpCore.Pdf.PdfDocument document = PdfReader.Open(inputFile, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Modify);

            // Create font
            XFont font = new XFont("Tahoma", 8);
            // Opening in Modify mode lets XGraphics draw over the existing page content; the
            // source file itself is never written, because the result is saved to a new path.
            XBrush brush = XBrushes.Black;

            // Get first page
            PdfSharpCore.Pdf.PdfPage page = document.Pages[0];

            // Positions are in inches from the page's top-left corner. All three fields share a
            // 0.25 in band starting 0.55 in down: catalog 1.25–4.25 in, date 4.3–5.3 in, project
            // 5.75–8.0 in.
            XRect catalogRect = new XRect(
                XUnit.FromInch(1.25),
                XUnit.FromInch(.55),
                XUnit.FromInch(3),
                XUnit.FromInch(.25));

            XRect dateRect = new XRect(
                XUnit.FromInch(4.3),
                XUnit.FromInch(.55),
                XUnit.FromInch(1),
                XUnit.FromInch(.25));

            XRect projectRect = new XRect(
                XUnit.FromInch(5.75),
                XUnit.FromInch(.55),
                XUnit.FromInch(2.25),
                XUnit.FromInch(.25));

            XImage symbolImage = null;
            if (symbol_image != null)
            {
                // The GDI image is re-encoded as PNG into a memory stream because XImage is loaded
                // from a stream here.
                symbolImage = XImage.FromStream(() => { var ms = new MemoryStream(); symbol_image.Save(ms, System.Drawing.Imaging.ImageFormat.Png); ms.Position = 0; return ms; });
            }

            using (XGraphics gfx = XGraphics.FromPdfPage(page))
            {
                // An empty value leaves its field blank instead of drawing an empty string.
                if (!string.IsNullOrEmpty(catalog))
                {
                    gfx.DrawString(catalog, font, brush, catalogRect, XStringFormats.CenterLeft);
                }

                if (!string.IsNullOrEmpty(project))
                {
                    gfx.DrawString(project, font, brush, projectRect, XStringFormats.CenterLeft);
                }

                if (!string.IsNullOrEmpty(date))
                {
                    gfx.DrawString(date, font, brush, dateRect, XStringFormats.CenterLeft);
                }

                if (symbolImage != null)
                {
                    // The symbol is a 0.25 in square at 1.0–1.25 in, just left of the catalog
                    // text, in the same band.
                    gfx.DrawImage(symbolImage, XUnit.FromInch(1), XUnit.FromInch(.55), XUnit.FromInch(.25), XUnit.FromInch(.25));
                }
            }

            // Save the document...
            string filename = Guid.NewGuid().ToString();
            // The file gets a new GUID name with no extension in the project temp folder, so every
            // stamping pass creates a separate copy.
            string FinalPath = Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, filename);
            document.Save(FinalPath);

            return FinalPath;
        }

        /// <summary>
        /// Rebuilds the list first, which stamps sheets in per-catalog mode, then renders previews
        /// from the resulting files.
        /// </summary>
        public override System.Drawing.Image[] GetPreview(int width)
        {
            GetPDF();
            return GetPreviewImages(width);
        }
    }
}
