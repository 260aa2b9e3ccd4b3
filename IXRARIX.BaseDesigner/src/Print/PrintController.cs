using System.Drawing;
using System.Drawing.Printing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Print;

namespace IXRARIX.BaseDesigner.Print
{
    /// <summary>
    /// Page setup of one designer (its print settings) and the hooks that render it. The print
    /// page designer's controller overrides the rendering; other designers have nothing to draw.
    /// </summary>
    public class PrintController
    {
        protected BaseDesignerData designerData;

        /// <summary>
        /// With newPrintSettings the designer gets its own copy of the project's default page
        /// setup; otherwise it shares the default settings object.
        /// </summary>
        public PrintController(BaseDesignerData designer, bool newPrintSettings = true)
        {
            designerData = designer;
            PrintSettings defaults = global::IXRARIX.Project.Project.Instance?.settings?.DefaultPrintSettings;
            if (defaults == null)
                Settings = new PrintSettings();
            else
                Settings = newPrintSettings ? defaults.Clone() : defaults;
        }

        public PrintSettings Settings { get; set; }

        /// <summary>
        /// Set by the last render when some entities could not be drawn; null when all went well.
        /// </summary>
        public string PrintErrorMessage { get; set; }

        public virtual void UpdateSettings(PrintSettings settings)
        {
            Settings = settings;
        }

        public virtual Image GetPreviewImage(SizeF maxSize)
        {
            return null;
        }

        public virtual void Print(PrintPageEventArgs e)
        {
        }
    }
}
