// -----------------------------------------------
// Ignore Spelling: ofd
// -----------------------------------------------

using System.IO;
using System.Windows.Forms;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    using Project = IXRARIX.Project;
    public static class OpenFileDialogResultVerification
    {
        /// <summary>
        /// Returns false, after an error box over the project's MDI form, only when a file name and
        /// a filter are both set and the lowercased extension appears nowhere in the lowercased
        /// filter text; otherwise returns true.
        /// </summary>
        public static bool VerifyFileFilter(OpenFileDialog ofd)
        {
            if (!string.IsNullOrEmpty(ofd.FileName))
            {
                string selectedExt = Path.GetExtension(ofd.FileName).ToLower();
                // For example, "Plan.XML" gives ".xml", which is found in "XML files|*.xml", so
                // the file passes. A name with no extension gives "", which Contains always finds.
                if (!string.IsNullOrEmpty(ofd.Filter) &&
                    !ofd.Filter.ToLowerInvariant().Contains(selectedExt))
                {
                    DevComponents.DotNetBar.MessageBoxEx.Show(Project.Project.Instance.MDIForm, $"Files of type {selectedExt} not supported", "Invalid File", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }
            return true;
        }
    }
}
