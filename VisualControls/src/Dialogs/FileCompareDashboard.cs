using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using IXRARIX.Project;
using VisualControls.Class;

namespace VisualControls.Dialogs
{
    using Project = IXRARIX.Project.Project;

    /// <summary>
    /// The backstage Compare page: compares the products placed in the open project with those of
    /// another project file. The other file is opened as a comparison file; once it is open
    /// (ContinueCreatingComparisonFile) its products are read, the results are shown and the
    /// user's project is opened again.
    /// </summary>
    public class FileCompareDashboard : UserControl
    {
        public frmMain mainForm;
        private readonly Button btnCompare = new Button();
        private readonly Label lblInfo = new Label();
        private ConcurrentHashSet<ProdInsertInfo> originalProducts;
        private string originalFile;

        /// <summary>While false, the page does not react to the user.</summary>
        public bool EnableEvents { get; set; } = true;

        public FileCompareDashboard()
        {
            lblInfo.Text = "Compare the products of this project with another project file.";
            lblInfo.SetBounds(0, 0, 600, 30);
            btnCompare.Text = "Choose file to compare...";
            btnCompare.SetBounds(0, 40, 220, 40);
            btnCompare.Click += BtnCompare_Click;
            Controls.Add(lblInfo);
            Controls.Add(btnCompare);
        }

        private void BtnCompare_Click(object sender, EventArgs e)
        {
            if (!EnableEvents || mainForm == null || mainForm.OpenSave == null || !mainForm.OpenSave.hasOpenFile)
            {
                return;
            }
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Project files (*" + mainForm.projectExtension + ")|*" + mainForm.projectExtension })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                originalFile = mainForm.OpenSave.LastOpenFile;
                originalProducts = CollectProducts();
                EnableEvents = false;
                mainForm.OpenProjectFile(dlg.FileName, true);
            }
        }

        /// <summary>
        /// Called once the comparison file is open: shows its differences from the user's project
        /// and opens the user's project again.
        /// </summary>
        public void ContinueCreatingComparisonFile()
        {
            if (originalProducts == null)
            {
                return;
            }
            ConcurrentHashSet<ProdInsertInfo> revisedProducts = CollectProducts();
            using (frmCompareResults results = new frmCompareResults(originalProducts, revisedProducts))
            {
                results.ShowDialog(mainForm);
            }
            originalProducts = null;
            if (!string.IsNullOrEmpty(originalFile) && File.Exists(originalFile))
            {
                mainForm.OpenProjectFile(originalFile);
            }
            else
            {
                mainForm.NewProjectFile();
            }
        }

        /// <summary>Every product placed in the open project's layout drawings.</summary>
        private static ConcurrentHashSet<ProdInsertInfo> CollectProducts()
        {
            var products = new ConcurrentHashSet<ProdInsertInfo>();
            if (Project.Instance?.Designs == null)
            {
                return products;
            }
            foreach (Design design in Project.Instance.Designs)
            {
                var data = design.GetLayoutDesigner();
                if (data?.EntMgr == null)
                {
                    continue;
                }
                foreach (Entity ent in data.EntMgr.GetAllEntities())
                {
                    if (ent is ProductInsert insert)
                    {
                        products.Add(new ProdInsertInfo
                        {
                            Basepoint = insert.Basepoint,
                            Catalog = Project.Instance.ProductSchedule.GetProduct(insert.ProductID)?.Catalog,
                            ProductID = insert.ProductID,
                            Drawing = design.Title
                        });
                    }
                }
            }
            return products;
        }

        public void ApplyUserSettings(ApplicationSettings settings)
        {
            settings?.ThemeAllControls(this);
        }
    }
}
