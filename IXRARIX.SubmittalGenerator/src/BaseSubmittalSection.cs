/*
 * Forms the base of a tree of submittal sections, each holding a name, an included flag and an
 * optional Pages list of child sections. Counting walks that tree: PageCount sums included,
 * complete children, SelectedPageCount counts included direct children and TotalPageCount counts
 * every leaf. Sections that render PDFs list their files in _pdfFilePath, which GetPreviewImages
 * turns into images and CleanUpTempFolder deletes from the temp folder and empties.
 * CheckForOldSOOPages rewrites older sequence-of-operations pages, FindSection looks a section up
 * by name and DeepCopy clones the tree.
 */
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace IXRARIX.SubmittalGenerator
{
    public abstract class BaseSubmittalSection
    {
        internal List<string> _pdfFilePath;     // has list of file path for this section only (not for child pages)

        /// <summary>
        /// Runs PdfSetup.Ensure once, before the first instance or static member of this class is
        /// used.
        /// </summary>
        static BaseSubmittalSection() { PdfSetup.Ensure(); }

        public abstract void GetPDF();

        public int MaxPreviewPages { get; set; } = 50;

        public BaseSubmittalSection(string name, bool included)
        {
            Name = name;
            Included = included;
        }
        internal BaseSubmittalSection()
        {

        }

        public int StartPageNumber { get; set; }
        public bool Included { get; set; }
        public string Name { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Uses the current revision's date when a project, its history and a revision item all
        /// exist, otherwise Date; both are formatted as the current culture's short date.
        /// </summary>
        public string DateString
        {
            get
            {
                if (IXRARIX.Project.Project.Instance != null && IXRARIX.Project.Project.Instance.History != null)
                {
                    var revisionitem = IXRARIX.Project.Project.Instance.History.GetCurrentRevisionItem();
                    if (revisionitem != null)
                        return revisionitem.Date.ToShortDateString();
                }
                return Date.ToShortDateString();
            }
        }

        public List<BaseSubmittalSection> Pages { get; set; }

        public string Errors { get; set; }


        public virtual string[] PDFFilePaths()
        {
            if (_pdfFilePath != null)
            {
                return _pdfFilePath.ToArray();
            }

            return null;
        }

        public virtual bool isComplete()
        {
            return true;
        }
        public virtual bool HasWarning()
        {
            return false;
        }

        public virtual string WarningMsg()
        {
            return string.Empty;
        }

        public virtual string GetNameFromPath(string path)
        {
            return Name;
        }

        /// <summary>
        /// A section without a Pages list counts as 1. Otherwise included children that report
        /// isComplete add their own counts, e.g. 2 and 3 give 5; an included parent whose children
        /// add nothing still reports 1, an excluded one 0.
        /// </summary>
        public virtual int PageCount()
        {
            int pageCount = 0;
            if (Pages != null)
            {
                foreach (var p in Pages)
                {
                    if (p.Included && p.isComplete())
                        pageCount += p.PageCount();
                }

                // need at least one page even if nothing is filled in.
                if (Included && pageCount == 0)
                    pageCount = 1;
            }
            else
                pageCount = 1;

            return pageCount;
        }


        /// <summary>
        /// A PrintPageDoc with designer IDs reports the ID count; otherwise only included direct
        /// children are counted, not their pages, and a leaf counts as 1.
        /// </summary>
        public virtual int SelectedPageCount()
        {
            //  experimental for print page selection count
            if (this is PrintPageDoc && ((PrintPageDoc)this).PrintPageDesignerIDs != null)
            {
                return ((PrintPageDoc)this).PrintPageDesignerIDs.Count;
            }
            else
            {
                int pageCount = 0;
                if (Pages != null)
                {
                    foreach (var p in Pages)
                    {
                        if (p.Included)
                            pageCount++;
                    }

                    if (Included && pageCount == 0)
                        pageCount = 0;
                }
                else
                    pageCount = 1;

                return pageCount;
            }
        }

        /// <summary>
        /// Counts every leaf in the subtree, ignoring Included and isComplete.
        /// </summary>
        public virtual int TotalPageCount()
        {
            int pageCount = 0;
            if (Pages != null)
            {
                foreach (var p in Pages)
                {
                    pageCount += p.TotalPageCount();
                }
            }
            else
                pageCount = 1;

            return pageCount;
        }

        /// <summary>
        /// Example: 3 included children under a subtree of 7 leaves give "3 of 7 selected"; a
        /// section without children gets an empty string.
        /// </summary>
        public virtual string IncludedPagesMessage()
        {
            if (Pages != null && Pages.Count > 0)
            {
                return string.Format("{0} of {1} selected", SelectedPageCount(), TotalPageCount());
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Does nothing when AsyncManager gives no token; otherwise deletion runs on a thread pool
        /// task and TaskComplete returns the token in finally, even on failure.
        /// </summary>
        public virtual async Task CleanUpTempFolder()
        {
            var token = Project.Project.Instance.AsyncManager.RegisterTask("CleanUpTempFolder");
            if (token == null)
                return;
            try
            {
                await Task.Run(async () =>
                {
                    var tempDir = new DirectoryInfo(Project.Project.Instance.Properties.ProjectTempPath);
                    if (_pdfFilePath != null)
                    {
                        foreach (var p in _pdfFilePath)
                        {
                            if (!File.Exists(p))
                                continue;

                            var f = new FileInfo(p);
                            // Deletes only files that sit directly in the project temp folder; the
                            // comparison requires the temp path to end with a directory separator.
                            if (f.DirectoryName + Path.DirectorySeparatorChar == tempDir.FullName)
                            {
                                try
                                {
                                    var maxAttempts = 0;
                                    // Waits up to 10 times 300 ms, about 3 seconds, for the lock
                                    // to clear, then tries the delete anyway.
                                    while (FileIO.IsFileLocked(f) && maxAttempts < 10)
                                    {
                                        await Task.Delay(300);
                                        maxAttempts += 1;
                                    }
                                    FileIO.DeleteFile(p);
                                }
                                catch
                                {
                                    // A failed delete appends to Errors and the loop goes on to
                                    // the next file.
                                    Errors += Environment.NewLine + "Could not delete temp file";
                                }
                            }
                        }
                        // Empties the list, including paths that were missing or outside the temp
                        // folder, so none are tried again.
                        _pdfFilePath.Clear();
                    }
                });
            }
            catch (Exception e)
            { 
                throw e;
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        public virtual System.Drawing.Image[] GetPreview(int width)
        {
            return null;
        }

        /// <summary>
        /// Joins the images of every listed file in order, at most MaxPreviewPages from each; an
        /// empty list gives an empty array and no list gives null.
        /// </summary>
        public System.Drawing.Image[] GetPreviewImages(int width)
        {
            if (PDFFilePaths() != null)
            {
                var res = new List<System.Drawing.Image>();
                foreach(var previewPath in PDFFilePaths())
                {
                    var images = IronPdfHelper.PDFPagesToImages(previewPath, MaxPreviewPages, width);
                    if (images != null)
                        res.AddRange(images);
                }

                return res.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Pages appended during the loop are not visited, while every original page, even one just
        /// removed, is still recursed into at the end of its step.
        /// </summary>
        public void CheckForOldSOOPages()
        {
            if (Pages == null)
                return;
            if (Pages.Count <= 0)
                return;

            foreach (var page in new System.Collections.Generic.List<BaseSubmittalSection>(Pages))// modifying collection so iterate over copy 
            {
                if (page is SOODoc)
                {
                    // The regenerated document from CreatePDFDoc is appended after all existing
                    // pages, so it lands at the end rather than where the old page was.
                    if (IXRARIX.Project.Project.Instance.SOOManager != null) // add fresh generated pages
                    {
                        var seqDoc = ((SOODoc)page).CreatePDFDoc();
                        if (seqDoc != null)
                            Pages.Add(seqDoc);
                    }
                    var index = Pages.IndexOf(page);
                    // The old page is swapped for a new SOO2Doc at the same position, keeping
                    // sibling order; if it is not found the SOO2Doc is appended.
                    if(index >= 0 && index < Pages.Count) //  remove old page
                    {
                        Pages.RemoveAt(index);
                        Pages.Insert(index, new SOO2Doc("Sequence of Operations Matrix", true)); // create new SOODoc in the old ones place
                    }
                    else
                        Pages.Add(new SOO2Doc("Sequence of Operations Matrix", true));
                }
                else if (page is SOODiscriptionDoc)
                {
                    if (IXRARIX.Project.Project.Instance.SOOManager != null) // add fresh generated pages
                    {
                        var sooDoc = ((SOODiscriptionDoc)page).CreatePDFDoc();
                        if (sooDoc != null)
                            Pages.Add(sooDoc);
                    }
                    // The old description page is removed with no replacement beyond the
                    // regenerated one.
                    var index = Pages.IndexOf(page);
                    if (index >= 0 && index < Pages.Count) //  remove old page
                    {
                        Pages.RemoveAt(index);
                    }
                }
                else if (page is SOO2DescriptionDoc)
                {
                    // These pages are removed with nothing generated in their place.
                    Pages.RemoveAt(Pages.IndexOf(page));
                }

                page.CheckForOldSOOPages();
            }
        }

        /// <summary>
        /// Pre-order depth-first search with an ordinal case-insensitive compare; this section is
        /// checked before its children, the first match in Pages order wins, and null means no
        /// match.
        /// </summary>
        public BaseSubmittalSection FindSection(string name)
        {
            if (Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                return this;

            if (Pages != null)
            {
                foreach (var page in Pages)
                {
                    var found = page.FindSection(name);
                    if (found != null)
                        return found;
                }
            }

            return null;
        }


        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the copy shares reference fields such as
        /// _pdfFilePath with the original; only Pages gets a new list, filled with recursive
        /// copies.
        /// </summary>
        public virtual BaseSubmittalSection DeepCopy()
        {
            BaseSubmittalSection r = (BaseSubmittalSection)MemberwiseClone();
            if (Pages != null)
            {
                r.Pages = new List<BaseSubmittalSection>();
                foreach (var page in Pages)
                {
                    r.Pages.Add(page.DeepCopy());
                }
            }
            return r;
        }
    }
}
