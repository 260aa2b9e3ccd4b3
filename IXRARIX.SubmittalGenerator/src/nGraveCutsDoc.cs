/*
 * Selects up to two fixed submittal PDFs from the common submittal folder according to the catalog
 * prefixes found in the project's design quantities. ProductPDFS rebuilds the inherited
 * _pdfFilePath on every call, and GetPDF, PageCount and GetPreview all go through it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using IXRARIX.Project;

namespace IXRARIX.SubmittalGenerator
{
    public class nGraveCutsDoc : BaseSubmittalSection
    {
        private ProductManager schedule;

        public nGraveCutsDoc(string name, bool included) : base(name, included) 
        {
        }

        private nGraveCutsDoc()
        {
        }

        public override void GetPDF()
        {
            ProductPDFS();
        }

        public override int PageCount()
        {
            int total = 0;
            foreach (string cutFile in ProductPDFS())
            {
                total += PDFDoc.NumberOfPagesInPDF(cutFile);
            }

            return total;
        }

        private List<string> ProductPDFS()
        {
            // Without a product schedule the result stays an empty list.
            _pdfFilePath = new List<string>();

            schedule = Project.Project.Instance.ProductSchedule;
            if (schedule != null)
            {
                // A set, so each fixed file is listed at most once.
                HashSet<string> usedPaths = new HashSet<string>();
                List<BaseDesigner.Information.ProductCount> counts = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, 0, true, false, false, false, false, false, true, true, true, false, true, false, false, false);

                string svcPath = Project.Project.Instance.Properties.CommonSubmittalPath;

                bool nPODMAused = false;
                bool nPODMused = false;
                foreach (var prod in counts)
                {
                    // Matching is case-insensitive through lowercasing, and every returned line is
                    // checked whatever its quantity. For example "NPODMA-4" becomes "npodma-4" and
                    // hits the first branch; it also starts with "npodm", so the else-if order is
                    // what keeps it from setting the second flag.
                    string cat_lower = prod.Catalog.ToLowerInvariant();
                    if (cat_lower.StartsWith("npodma") || cat_lower.StartsWith("rpodba") || cat_lower.StartsWith("rpodla") || cat_lower.StartsWith("rpodu"))
                    {
                        nPODMAused = true;
                    }
                    else if (cat_lower.StartsWith("npodm") || cat_lower.StartsWith("rpodb"))
                    {
                        nPODMused = true;
                    }
                }

                if (nPODMAused)
                {
                    usedPaths.Add(Path.Combine(svcPath, "nGrave nPODMA.pdf"));
                }

                if (nPODMused)
                {
                    usedPaths.Add(Path.Combine(svcPath, "nGrave nPODM.pdf"));
                }

                // Both files can be listed when catalogs from both prefix groups are present.
                _pdfFilePath = usedPaths.ToList();
            }

            return _pdfFilePath;
        }

        public override System.Drawing.Image[] GetPreview(int width)
        {
            GetPDF();
            return GetPreviewImages(width);
        }
    }
}
