/*
 * Groups child submittal sections in Pages under a PackageKind. PDFFilePaths concatenates the
 * children's paths in Pages order and skips null results. GetPDF renders the included children in
 * parallel, so a child's GetPDF can run at the same time as its siblings'. CleanUpTempFolder runs
 * every child's cleanup concurrently while registered with the project's AsyncManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Project;
using System.Threading.Tasks;

namespace IXRARIX.SubmittalGenerator
{
    public class PackageDoc : BaseSubmittalSection
    {
        public PackageDoc(string name, bool included, PackageKind kind)
            : base(name, included)
        {
            // Pages is created only here; the parameterless constructor leaves it unset, a case
            // TotalPageCount handles.
            Pages = new List<BaseSubmittalSection>();
            this.Kind = kind;
        }

        private PackageDoc() { }

        public PackageKind Kind { get; set; }
        public override string[] PDFFilePaths()
        {
            List<string> paths = new List<string>();
            foreach (BaseSubmittalSection page in Pages)
            {
                string[] pagePaths = page.PDFFilePaths();
                if (pagePaths != null) paths.AddRange(pagePaths);
            }
            return paths.ToArray();
        }

        /// <summary>
        /// Renders the included Pages
        /// </summary>
        public override void GetPDF()
        {
            // Parallel.ForEach returns only after every page has been processed, in no guaranteed
            // order. Pages with Included false are skipped.
            Parallel.ForEach(Pages, page =>
            {
                if (page.Included)
                {
                    page.GetPDF();
                }
            });
        }

        /// <summary>
        /// Cleans up the temp folders of all Pages
        /// </summary>
        public override async Task CleanUpTempFolder()
        {
            // If registration returns null, no cleanup runs. Otherwise the finally block hands the
            // same token back to TaskComplete, including when a child task throws.
            var nSequences = Project.Project.Instance.AsyncManager.RegisterTask("CleanUpTempFolder");
            if (nSequences == null)
            {
                return;
            }
            
            try
            {
                List<Task> tasks = new List<Task>();
                foreach (var page in Pages)
                {
                    tasks.Add(page.CleanUpTempFolder());
                }
                await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(nSequences);
            }
            
        }

        /// <summary>
        /// Count the total number of pages in the current package
        /// </summary>
        public override int TotalPageCount()
        {
            // Counts child sections, not PDF pages: three children give 3 no matter how many pages
            // each holds. Null Pages gives 1.
            int count = 0;
            if (Pages != null)
            {
                foreach (BaseSubmittalSection page in Pages)
                {
                    count++;
                }
            }
            else
            {
                count = 1;
            }

            return count;
        }

        public enum PackageKind
        {
            nLight,
            SensorSwitch,
            Fresco,
            LCD,
            General,
            nLightAir,
            Pathway,
            Report,
        }
    }
}
