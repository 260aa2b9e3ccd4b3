/*
 * Lets the user pick a single PDF file for a PDFDoc section and shows which file it holds. SetDoc
 * attaches the section and fills the file name box; the select button opens a file dialog and
 * passes the chosen path to the section's SetFile. On success the box is refreshed and
 * OnDocUpdated raises the update event so listeners can react to the new file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using PdfSharpCore.Pdf.IO;

namespace IXRARIX.SubmittalGenerator
{
    public partial class FileSelector : BaseDocEditor
    {
        private IProjectFolders folders;
        public PDFDoc pdf;

        /// <summary>
        /// The settings go to the base editor and also theme every control once InitializeComponent
        /// has created them.
        /// </summary>
        public FileSelector(IProjectFolders folders, ApplicationSettings settings) : base(settings)
        {
            InitializeComponent();

            this.folders = folders;

            settings.ThemeAllControls(this);
        }

        public override void SetDoc(BaseSubmittalSection doc)
        {
            // Expects a PDFDoc. SetTextBox dereferences pdf without a null check.
            pdf = doc as PDFDoc;

            SetTextBox();
        }

        /// <summary>
        /// Shows only the file's name, not its folder, when PDFDoc reports the file exists, and a
        /// fixed placeholder otherwise.
        /// </summary>
        private void SetTextBox()
        {
            if (pdf.FileExists())
            {
                FileInfo finfo = new FileInfo(pdf.Filepath);
                txtFilename.Text = finfo.Name;
            }
            else
            {
                txtFilename.Text = "No File Found";
            }
        }

        /// <summary>
        /// Cancelling the dialog, or having no PDFDoc attached, leaves the section and text box
        /// unchanged.
        /// </summary>
        private void btnSelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Select PDF File";
            dlg.Multiselect = false;
            dlg.Filter = "PDF Files (.PDF)|*.PDF;";

            if (pdf != null && File.Exists(pdf.Filepath) && BaseDesigner.DesignerClasses.OpenFileDialogResultVerification.VerifyFileFilter(dlg))
            {
                FileInfo finfo = new FileInfo(pdf.Filepath);
                dlg.InitialDirectory = Environment.SpecialFolder.Personal.ToString();
            }

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (pdf != null)
                {
                    // The text box and the update event change only when SetFile accepts the file.
                    // Otherwise the user sees an error box.
                    if (pdf.SetFile(dlg.FileName))
                    {
                        SetTextBox();
                        OnDocUpdated(new SectionUpdatedEventArgs(pdf));
                    }
                    else
                    {
                        Project.Project.Instance.UI.ShowMessageBox("Failed To Add PDF", "The provided PDF is not compatible and could not be added.", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }
    }
}
