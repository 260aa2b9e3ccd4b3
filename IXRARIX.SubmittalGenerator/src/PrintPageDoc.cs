/*
 * Builds the PDF pages of one submittal section from print-designer pages chosen by ID.
 * PrintPageDesignerIDs holds the selection. RemoveMissingPages trims it to IDs that still have
 * drawing entities and, when a filter is set, to the pages GetFilteredPages yields from a print
 * package or from page-item types. GetPDF and GetPreview reset the lookup tables and run
 * CreatePages, which renders each page to a GUID-named PDF in the project temp folder. CreatePages
 * records the file path for each ID and the page name for each path, then lists the paths in
 * selection order in _pdfFilePath, and GetNameFromPath answers from the name table.
 */
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IXRARIX.SubmittalGenerator
{
    public class PrintPageDoc : BaseSubmittalSection
    {
        /// <summary>
        /// CreatePDFDirect overwrites this with each page it renders, and CreatePages puts the
        /// caller's value back afterwards. When it is set, GetPreview renders only this page.
        /// </summary>
        public BaseDesignerData selectedPage = null;
        /// <summary>
        /// Re-entry guard for CreatePages. It is cleared on both the normal and the exception path,
        /// so a failed run does not block later runs.
        /// </summary>
        private bool InCreate = false;

        /// <summary>
        /// None and All are the same value, as are Risers and Riser. None means the selection is
        /// not filtered, and GetFilteredPages then returns an empty list.
        /// </summary>
        public enum PageFilter
        {
            None,
            Layouts,
            Risers,
            Panels,
            SOO,
            Misc,
            All = None,
            Riser = Risers
        }

        /// <summary>
        /// Designer page ID to generated PDF path, refilled on each GetPDF or GetPreview run. It is
        /// concurrent because the parallel render loop writes to it.
        /// </summary>
        private ConcurrentDictionary<int, string> pdfLookUp;
        /// <summary>
        /// Generated PDF path to page name, read by GetNameFromPath.
        /// </summary>
        private ConcurrentDictionary<string, string> pathToName;

        public List<int> PrintPageDesignerIDs { get; set; } = new List<int>();

        public PrintPageDoc(string name, bool included, PageFilter filter) : base(name, included)
        {
            Filter = filter;
        }

        /// <summary>
        /// Leaves Filter at its default value of None.
        /// </summary>
        private PrintPageDoc() : base()
        {

        }

        public PageFilter Filter { get; set; }
        internal string BrandFilter { get; set; }

        /// <summary>
        /// The tables must be recreated before CreatePages, which writes into them without null
        /// checks.
        /// </summary>
        public override void GetPDF()
        {
            pdfLookUp = new ConcurrentDictionary<int, string>();
            pathToName = new ConcurrentDictionary<string, string>();
            _pdfFilePath = new List<string>();
            CreatePages();
        }

        private void GetPDFForSelectedPage()
        {
            pdfLookUp = new ConcurrentDictionary<int, string>();
            pathToName = new ConcurrentDictionary<string, string>();
            _pdfFilePath = new List<string>();
            CreatePages(true);
        }

        /// <summary>
        /// Despite its name, toRemove collects the IDs to keep: those whose drawing entities still
        /// exist, each added once, so duplicates in the selection are dropped.
        /// </summary>
        public void RemoveMissingPages()
        {
            List<int> toRemove = new List<int>();
            foreach (int id in PrintPageDesignerIDs)
            {
                if (IXRARIX.Project.Project.Instance.GetDrawingEntities(id) != null && !toRemove.Contains(id))
                {
                    toRemove.Add(id);
                }
            }

            // For a set filter, the IDs are intersected with GetFilteredPages. For example, kept
            // {1,2,3} with filtered {2,3,4} leaves {2,3}.
            if (Filter != PageFilter.None)
            {
                List<int> toFilter = GetFilteredPages();
                List<int> removeFiltered = new List<int>();

                foreach (int id in toRemove)
                {
                    if (!toFilter.Contains(id))
                    {
                        removeFiltered.Add(id);
                    }
                }

                toRemove = toRemove.Except(removeFiltered).ToList();
            }

            PrintPageDesignerIDs = new List<int>(toRemove);
        }

        /// <summary>
        /// With selectedPageOnly and a non-null selectedPage, only the page with that ID is
        /// rendered. Otherwise every selected page is rendered.
        /// </summary>
        private void CreatePages(bool selectedPageOnly = false)
        {
            if (InCreate)
            {
                // A second call while a run is active only records this error and returns without
                // producing files.
                Errors = Name + " failed: already in progress";
                return;
            }

            InCreate = true;
            // Saved because CreatePDFDirect sets selectedPage to each page it renders.
            BaseDesignerData previousSelected = selectedPage;
            try
            {
                // Prunes the selection first, so deleted or filtered-out pages are never rendered.
                RemoveMissingPages();

                Errors = null;
                List<PrintDesignerData> threadablePages = new List<PrintDesignerData>();

                List<int> ids = new List<int>(PrintPageDesignerIDs);

                foreach (int id in ids)
                {
                    if (!selectedPageOnly || selectedPage == null || selectedPage.ID == id)
                    {
                        PrintDesignerData printPage = Project.Project.Instance.GetDrawingData(id) as PrintDesignerData;
                        
                        if (printPage != null)
                        {
                            printPage.ActivateForPrint();

                            // Pages that contain a viewport are rendered one at a time on this
                            // thread. All other pages are deferred to the parallel loop below.
                            if (!printPage.PageItems.HasViewport())
                            {
                                threadablePages.Add(printPage);
                            }
                            else
                            {
                                string guidBased = Guid.NewGuid().ToString();
                                string path = Path.Combine(IXRARIX.Project.Project.Instance.Properties.ProjectTempPath, guidBased);

                                // Each page gets a fresh GUID file name, so parallel renders never
                                // share a path.
                                pathToName.GetOrAdd(path + ".pdf", printPage.Name);

                                CreatePDFDirect(printPage, path);

                                pdfLookUp.GetOrAdd(id, path + ".pdf");
                            }
                        }
                    }
                }

                Parallel.ForEach(threadablePages, printPage =>
                {
                    string guidBased = Guid.NewGuid().ToString();
                    string path = Path.Combine(IXRARIX.Project.Project.Instance.Properties.ProjectTempPath, guidBased);

                    pathToName.GetOrAdd(path + ".pdf", printPage.Name);

                    CreatePDFDirect(printPage, path);

                    pdfLookUp.GetOrAdd(printPage.ID, path + ".pdf");
                });

                // Restored before the collection loop, which filters on the caller's selection and
                // not on the last page rendered.
                selectedPage = previousSelected;

                // Paths are added in PrintPageDesignerIDs order, not in the order the renders
                // finished. IDs with no PDF, such as pages that did not cast to PrintDesignerData,
                // are skipped.
                foreach (int id in PrintPageDesignerIDs)
                {                    
                    if (!selectedPageOnly || selectedPage == null || id == selectedPage.ID)
                    {
                        if (pdfLookUp.ContainsKey(id))
                        {
                            _pdfFilePath.Add(pdfLookUp[id]);
                        }
                    }
                }

                InCreate = false;
            }
            catch (Exception e)
            {
                selectedPage = previousSelected;
                InCreate = false;
                throw e;
            }
        }

        /// <summary>
        /// Falls back to the base lookup for paths not produced by this section's last run, and
        /// before any run, when pathToName is still null.
        /// </summary>
        public override string GetNameFromPath(string path)
        {
            if (pathToName != null && pathToName.ContainsKey(path))
            {
                return pathToName[path];
            }
            else
            {
                return base.GetNameFromPath(path);
            }
        }

        private void CreatePDFDirect(PrintDesignerData page, string rootName)
        {
            page.ActivateForPrint();
            selectedPage = page;
            DrawPDF drawPDF = new DrawPDF();
            string file = rootName + ".pdf";
            drawPDF.CreatePDF(file, page);

            if (!string.IsNullOrEmpty(drawPDF.ErrorMessage))
            {
                // Errors starts out null after the reset in CreatePages, and string concatenation
                // treats null as empty. Each message is followed by a newline.
                Errors += drawPDF.ErrorMessage + Environment.NewLine;
            }
        }

        public override bool isComplete()
        {
            if (PrintPageDesignerIDs != null && PrintPageDesignerIDs.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Has a side effect: it prunes PrintPageDesignerIDs through RemoveMissingPages before
        /// counting.
        /// </summary>
        public override int PageCount()
        {
            if (PrintPageDesignerIDs != null)
            {
                RemoveMissingPages();
                return PrintPageDesignerIDs.Count;
            }
            return 0;
        }

        public override int SelectedPageCount()
        {
            return PageCount();
        }

        /// <summary>
        /// Counts the pages the filter offers. It is 0 under None, because GetFilteredPages returns
        /// an empty list for it.
        /// </summary>
        public override int TotalPageCount()
        {
            List<int> pages = GetFilteredPages();
            if (pages != null && pages.Count > 0)
            {
                return pages.Count;
            }
            return 0;
        }

        public override string IncludedPagesMessage()
        {
            int totalcount = TotalPageCount();
            if (totalcount > 0)
            {
                // For example, 3 pages kept out of 5 offered gives "3 of 5 selected".
                return String.Format("{0} of {1} selected", PageCount(), totalcount);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Replaces the selection with every page the filter offers. Under None this empties the
        /// selection.
        /// </summary>
        public void AutoSelectDesigners()
        {
            List<int> selected = GetFilteredPages();
            PrintPageDesignerIDs.Clear();
            
            PrintPageDesignerIDs.AddRange(selected);
        }

        public List<int> GetFilteredPages()
        {
            List<int> pages = new List<int>();

            // For Layouts, Risers and Misc, an existing print package takes precedence, and its
            // designer IDs are returned as they are. The type scan below runs only when that
            // package is null, or for Panels and SOO.
            Design layoutPackage = Project.Project.Instance.GetLayoutPrintPackage();
            Design riserPackage = Project.Project.Instance.GetRiserPrintPackage();
            Design suppPackage = Project.Project.Instance.GetSupplementalPrintPackage();

            if (this.Filter == PageFilter.Layouts && layoutPackage != null)
            {
                pages.AddRange(layoutPackage.DesignerDataIDs);
                return pages;
            }

            if (this.Filter == PageFilter.Risers && riserPackage != null)
            {
                pages.AddRange(riserPackage.DesignerDataIDs);
                return pages;
            }

            if (this.Filter == PageFilter.Misc && suppPackage != null)
            {
                pages.AddRange(suppPackage.DesignerDataIDs);
                return pages;
            }

            switch (this.Filter)
            {
                case PageFilter.Layouts:
                    {
                        pages = AddDesignerByItemType<LayoutDrawingPageItem>();
                    }
                    break;
                case PageFilter.Risers:
                    {
                        // When BrandFilter is set and no riser package exists, no risers are
                        // offered and the list stays empty.
                        if (string.IsNullOrEmpty(BrandFilter))
                        {
                            pages = AddDesignerByItemType<Riser2PageItem>();
                        }
                    }
                    break;
                case PageFilter.Panels:
                    {
                        pages = AddDesignerByItemType<PanelScheduleItem>();
                    }
                    break;
                case PageFilter.SOO:
                    {
                        pages = AddDesignerByItemType<SOOConfigTableItem>();
                    }
                    break;
                case PageFilter.Misc:
                    {
                        // Misc without a supplemental package means every print page that holds
                        // neither a layout drawing nor a riser item.
                        pages = PagesThatDontHave(new List<Type> { typeof(LayoutDrawingPageItem), typeof(Riser2PageItem) });
                    }
                    break;
            }

            return pages;
        }

        /// <summary>
        /// Adds each print page once, as soon as one of its items is a T. Because the test uses is,
        /// items of subclasses of T also match.
        /// </summary>
        private List<int> AddDesignerByItemType<T>() where T : BasePageItem
        {
            List<int> pages = new List<int>();

            List<BaseDesignerData> printDesignerPages = Project.Project.Instance.GetPrintDesignerData();
            foreach (BaseDesignerData designerData in printDesignerPages)
            {
                PrintDesignerData printPage = designerData as PrintDesignerData;

                if (printPage != null)
                {
                    foreach (BasePageItem pgItem in printPage.PageItems.ItemList)
                    {
                        if (pgItem is T)
                        {
                            pages.Add(designerData.ID);
                            break;
                        }
                    }
                }
            }

            return pages;
        }

        /// <summary>
        /// Unlike AddDesignerByItemType, this compares exact runtime types, so an item of a
        /// subclass of an avoided type does not exclude its page.
        /// </summary>
        private List<int> PagesThatDontHave(List<Type> avoid)
        {
            List<int> pages = new List<int>();

            List<BaseDesignerData> printDesignerPages = Project.Project.Instance.GetPrintDesignerData();
            foreach (BaseDesignerData designerData in printDesignerPages)
            {
                PrintDesignerData printPage = designerData as PrintDesignerData;

                if (printPage != null)
                {
                    bool add = true;
                    foreach (BasePageItem pgItem in printPage.PageItems.ItemList)
                    {
                        foreach(Type T in avoid)
                        {
                            if(pgItem.GetType() == T)
                            {
                                add = false;
                                break;
                            }
                        }

                        // Leaves the item loop at the first avoided item, since one is enough to
                        // exclude the page.
                        if (!add)
                        {
                            break;
                        }
                    }

                    if (add)
                    {
                        pages.Add(designerData.ID);
                    }
                }
            }

            return pages;
        }

        /// <summary>
        /// Every call regenerates the PDFs before rasterizing them: all selected pages when
        /// selectedPage is null, otherwise only that page.
        /// </summary>
        public override Image[] GetPreview(int width)
        {
            if (selectedPage == null)
            {
                GetPDF();
            }
            else
            {
                GetPDFForSelectedPage();
            }

            if (PDFFilePaths() != null)
            {
                List<Image> files = new List<Image>();

                foreach (var f in PDFFilePaths())
                {
                    // Rasterizes at most MaxPreviewPages pages of each PDF at the given width. A
                    // file that yields null adds no images, and the others are still returned.
                    var results = IronPdfHelper.PDFPagesToImages(f, MaxPreviewPages, width);
                    if (results != null)
                    {
                        files.AddRange(results);
                    }
                }

                return files.ToArray();
            }

            return null;
        }
    }
}
