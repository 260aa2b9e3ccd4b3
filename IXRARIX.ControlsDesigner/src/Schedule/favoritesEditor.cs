/*
 * Edits one named user favorites list by reusing the schedule designer, with the ribbon cut down
 * to the tools that apply. SetSchedule looks the list up by name in FavManager, makes it both the
 * working schedule and the override schedule, copies symbol settings from the project's product
 * schedule and fills the grid. ActivateDesigner reloads that list by name on every activation
 * after the first. DeActivateDesigner, which Close also runs, saves the favorites, so deletions
 * and edits made here persist through that call.
 */
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.ControlsDesigner.DesignerClasses;
using ButtonX = DevComponents.DotNetBar.ButtonX;

namespace IXRARIX.ControlsDesigner.Schedule
{
    public class FavoritesEditor : ScheduleDesigner
    {

        #region variables

        /// <summary>
        /// Key into UserFavorties of the last list passed to SetSchedule; it stays null until then,
        /// so ActivateDesigner skips the reload.
        /// </summary>
        private string FavoriteName;

        #endregion

        /// <summary>
        /// Builds the form controls only; none of the ribbon hiding, designer name or icon setup of
        /// the public constructor runs.
        /// </summary>
        protected FavoritesEditor()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The base designer gets the title, summary, id and design; the title also becomes the
        /// ribbon tab text.
        /// </summary>
        public FavoritesEditor(string title, string summary, int id, IXRARIX.Project.Design design)
            : base(title, summary, id, design)
        {
            InitializeComponent();
            DesignerName = "favorites";
            ribbonBarMerge2.RibbonTabText = title;
            //hide items not to be used
            btnExportToAGILE.Visible = false;
            itemContainer1.Visible = false;
            btnHideZero.Visible = false;
            btnAddFavorite.Visible = false;
            btnReplaceWFav.Visible = false;
            btnUpdateFavorite.Visible = false;
            btnNotes.Visible = false;
            btnAddWire.Visible = false;
            // Unchecked as well as hidden, so the wiring toggle cannot stay on while its button is
            // invisible.
            btnWiring.Checked = false;
            btnWiring.Visible = false;    
            lblGrouping.Visible = false;
            lblInclude.Visible = false;


            groupImport.Visible = false;
            ribbonFavorites.Visible = false;
            ribbonServices.Visible = false;
            // The 16-pixel favorites icon from the ribbon icon helper also becomes the form icon.
            designerIcon16 = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("favorite", 16);
            SetFormIcon(designerIcon16);
        }

        /// <summary>
        /// set the schedule
        /// </summary>
        /// <param name="name">TYhe name of the favorites list to work on</param>
        public void SetSchedule(string name)
        {
            // The name is stored before the lookup, so a missing name is tried again, and reported
            // again, on each later activation.
            FavoriteName = name;
            // Drops the cached layout, riser and sensor images of the list shown before.
            layoutImgs = null;
            riserImgs = null;
            sensorImgs = null;
            if(Project.Project.Instance.FavManager.UserFavorties.ContainsKey(name))
            {
                // The object read from UserFavorties becomes both schedule and
                // sc.OverrideSchedule, so edits land in the list FavManager holds and later saves.
                schedule = Project.Project.Instance.FavManager.UserFavorties[name]; 
                btnHideZero.Checked = false;
                sc.OverrideSchedule = Project.Project.Instance.FavManager.UserFavorties[name];
                // PdmAttributes and the text-in-symbols setting always follow the project's
                // product schedule; ChangeSymbolStyle runs on every load, whether or not the
                // setting changed.
                schedule.PdmAttributes = Project.Project.Instance.ProductSchedule.PdmAttributes;
                if(schedule.RemoveTextFromSymbols != Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols)
                {
                    schedule.RemoveTextFromSymbols = Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols;
                }
                schedule.ChangeSymbolStyle(!schedule.RemoveTextFromSymbols);
                FillTable();
            }
            else
            {
                // Reported through UI.HandleError with a new KeyNotFoundException; the schedule
                // and grid keep what they showed before.
                UI.HandleError("Favorites List Missing", new KeyNotFoundException(), "");
            }
        }

        /// <summary>
        /// Get the Schedule
        /// </summary>
        /// <returns></returns>
        public ProductManager GetSchedule()
        {
            // Returns the list last loaded by SetSchedule, or the base designer's schedule if none
            // was found.
            return schedule;
        }

        /// <summary>
        /// Activate the schedule designer and set the required tools
        /// </summary>
        public override void ActivateDesigner()
        {
            HasActivated = true;
            isClosing = false;

            if (ToolBoxPanel != null)
            {
                ToolBoxPanel.UpdateProjectTools();
            }

            UI.RaiseUpdateUIStatus1("");
            UI.ClearCoordinateStatus("");

            UI.SetCopyPasteUI(false, false, false);
            UI.SetPropertiesUI(false);

            UndoRedo.RaiseUndoStateChanged();
            if (isFirstTimeRefreshed)                       //from Menu, to prevent a migrate flash
            {
                isFirstTimeRefreshed = false;               //Done by OnLoad on subsequent refreshes
            }
            else
            {
                // Reloads the stored list so the grid matches it after activation.
                if (!string.IsNullOrEmpty(FavoriteName))
                {
                    SetSchedule(FavoriteName);
                }
            }

            var debugMode = Project.Project.Instance.settings.User.DebugEnabled;
            SetColumnDropDown();
            SetImageSizeDropDown();
            SetupNotes();
        }
        protected override void ShowSymbolEditor(Product product, ProductManager.SymbolVariation type, BaseDesigner.BaseDesigner schedule)
        {
            // The base opens the symbol editor first; only then is UpdateDesigners cleared on the
            // symbolDesigner it leaves behind.
            base.ShowSymbolEditor(product, type, schedule);
            symbolDesigner.UpdateDesigners = false;
        }
        protected override void btnClose_Click(object sender, EventArgs e)
        {
            // Deactivation runs first so the favorites are saved before the active designer is
            // closed.
            DeActivateDesigner();
            UI.RaiseCloseActiveDesigner();
        }

        public override void DeActivateDesigner()
        {
            base.DeActivateDesigner();
            // Saves after the base deactivation, with no check whether anything changed.
            Project.Project.Instance.FavManager.SaveFavorites();
        }


        protected override void ShowLuminaireEditor(Product product)
        {
            using (frmLuminaireDefine lumDef = new frmLuminaireDefine(this))
            {
                // The product's cached images are removed so they are built again after the modal
                // dialog, whose OK button reads Save.
                layoutImgs.Remove(product.ID);
                riserImgs.Remove(product.ID);
                sensorImgs.Remove(product.ID);
                lumDef.SetLuminaire(product);
                lumDef.SetOKText("Save");
                lumDef.ShowDialog(this);
            }
        }

        /// <summary>
        /// Select the row with the provided product
        /// </summary>
        /// <param name="prd"></param>
        public void SelectProduct(Product prd)
        {
            // Only rows tagged with a ProductCount are compared; the first matching row is
            // selected and the search stops, and no match leaves the selection as it was.
            foreach (GridRow row in superGridControl1.PrimaryGrid.Rows)
            {
                if (row.Tag != null)
                {
                    ProductCount prdCount = row.Tag as ProductCount;
                    if (prdCount != null && prdCount.ProductID == prd.ID)
                    {
                        superGridControl1.PrimaryGrid.Select(row);
                        return;
                    }
                }
            }
        }

        protected override void btnDelete_Click(object sender, EventArgs e)
        {
            // A HashSet keeps each product once, even when several selected rows share an ID.
            HashSet<Product> productsToDelete = new HashSet<Product>();
            foreach (GridRow row in superGridControl1.GetSelectedRows())
            {
                int ID = (int)row.Cells[colID.ColumnIndex].Value;
                Product prd = schedule.GetProduct(ID);
                if (prd != null)
                {
                    string question = "Are you sure you want to remove this product from this favorites list?";
                    // One built-in wire cancels the whole deletion: for example, two lights and
                    // one non-custom wire selected gives this message and removes nothing.
                    if (prd.Type == Product.ObjectType.Wire && prd.UserCreated == false)
                    {
                        question = "You cannot delete a non-custom wire type from the schedule";
                        UI.ShowMessageBox("Cannot Delete", question, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        productsToDelete.Clear();
                        break;  //stop trying to delete any other product.
                    }
                    else { productsToDelete.Add(prd); }
                }
            }
            if (productsToDelete.Count > 0)
            {
                string prompt = Environment.NewLine;
                foreach (Product prd in productsToDelete)
                {
                    // Each product is listed as label-catalog on its own line in the confirmation
                    // text.
                    prompt += prd.Label.RemoveLineBreaks() + "-" + prd.Catalog.RemoveLineBreaks() + Environment.NewLine;
                }
                string question = string.Format("Are you sure you want to remove {0} from the favorites list?\r\nThis cannot be undone.", prompt);
                var messageResult = UI.ShowMessageBox("Delete Product", question, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                if (messageResult == DialogResult.Yes)
                {
                    foreach (Product prd in productsToDelete)
                    {
                        // Removal goes straight into the favorites list; it is saved to storage
                        // later, on deactivation.
                        schedule.RemoveItem(prd.ID, false, true, true);
                    }
                    UI.AddLogEntry("", "ScheduleDeleteProduct");
                    UI.AppCenterAddLogEntry("Schedule Delete Product", "Product Events");

                    Project.Project.Instance.IsDirty = true;
                    Project.Project.Instance.UI.SetIsDirty();
                }
            }
            // The grid is refilled in every case, including a blocked or declined deletion.
            FillTable();
        }

    #region Windows Form Designer generated code

    override protected void Dispose(bool disposing)
        {
            // Only the component container is disposed here; the base designer disposes the rest.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ScheduleDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1001, 380);
            this.Name = "ScheduleDesigner";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
