/*
 * Runs the luminaire step of a multi-step room panel: a grid whose first row adds a luminaire and
 * whose other rows list the schedule's luminaires that match the parent's solution type, grouped
 * by label. Start must run first: it stores the parent panel, cancels the designer's current
 * command, checks whether the room holds a luminaire, fills the grid and only then hooks the click
 * handler. Each product row starts a thumbnail loader, kept in a list so a reload or Finish can
 * set abort on the earlier ones. NextClicked and BackClicked move the parent to another step, and
 * Finish drops the parent reference.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.SidePanels
{

    public partial class SmartRoomSubLums : UserControl, ISmartRoomSub
    {
        /// <summary>
        /// Set only by CheckForLuminairesInRoom; when that method's guard returns early, the
        /// previous value (false by default) stays.
        /// </summary>
        public bool hasLuminairesInRoom;

        /// <summary>
        /// Null until ClearThumbHandlers first runs, so AddProductRow depends on LoadGrid having
        /// called ClearThumbHandlers before any row is added.
        /// </summary>
        private List<BaseSmartRoomPanel.ThumbPicLoadHanlder> thumbLoadHanlders;
        public SmartRoomSubLums()
        {
            InitializeComponent();
        }


        #region Start/Finish
        /// <summary>
        /// Null before Start and after Finish; the click handler returns early in that case.
        /// </summary>
        public BaseSmartRoomPanel parent { get; set; }

        bool _EnableEvents;
        public bool EnableEvents
        {
            get { return _EnableEvents; }
            set
            {
                // Handlers change only on a real transition, so setting true twice never
                // subscribes gridLums_CellClick twice, and setting false twice never unsubscribes
                // twice.
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;
                    gridLums.CellClick += gridLums_CellClick;
                }
                else if (!value && _EnableEvents)
                {
                    _EnableEvents = false;
                    gridLums.CellClick -= gridLums_CellClick;
                }
            }
        }

        /// <summary>
        /// Without a luminaire in the room, a No answer stays on this step; otherwise the first
        /// enabled step of switches, sensors and other is chosen, and with none enabled the parent
        /// finishes.
        /// </summary>
        public void NextClicked()
        {
            if (!hasLuminairesInRoom)
            {
                if (parent.designer.UI.ShowMessageBox("Continue?", "You have not placed any luminaires in the room,\r\nare you sure you would like to continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return;
                }
            }
            if (parent.doSwitches)
            {
                parent.ChangeStep(BaseSmartRoomPanel.subStep.Switches);
            }
            else if (parent.doSensors)
            {
                parent.ChangeStep(BaseSmartRoomPanel.subStep.Sensors);
            }
            else if (parent.doOther)
            {
                parent.ChangeStep(BaseSmartRoomPanel.subStep.Other);
            }
            else
            {
                parent.Finish();
            }
        }

        public void BackClicked()
        {
            parent.ChangeStep(BaseSmartRoomPanel.subStep.Main);
        }

        public void Start(BaseSmartRoomPanel Parent)
        {
            parent = Parent;
            parent.designer.CancelCurrentCommand();

            CheckForLuminairesInRoom();
            LoadGrid();

            EnableEvents = true;
        }

        public void Finish()
        {
            // Reads the parent before the reference is cleared below, so this must stay ahead of
            // the parent = null line.
            if (parent.hasCritical)
            {
                parent.doOther = true;
            }
            ClearThumbHandlers();
            parent = null;
        }

        public void ApplySettings(ApplicationSettings settings)
        {
            settings.ThemeAllControls(this);
            settings.ThemeSuperGridSmartRoom(gridLums);

            lblTitle.BackColor = this.BackColor = settings.PanelBackground;
        }
        #endregion

        private void LoadGrid()
        {
            // The rebuild runs with clicks unhooked and then restores the caller's state, so a
            // call during Start, where events are still off, leaves them off.
            bool oldEvents = EnableEvents;
            EnableEvents = false;
            gridLums.BegingUpdates();
            gridLums.PrimaryGrid.Rows.Clear();

            // A null Tag marks this as the add row; the click handler treats any row without a
            // Product tag as a request to define a new luminaire.
            GridRow row = new GridRow();
            row.Tag = null;
            GridCell cell = new GridCell();
            cell.CellStyles.Default.Image = RibbonXMLReader.IconHelper("Add", 32);
            row.Cells.Add(cell);
            GridCell cell1 = new GridCell();
            cell1.Value = "Add Luminaire";
            row.Cells.Add(cell1);
            GridCell cell2 = new GridCell();
            row.Cells.Add(cell2);
            GridCell cell3 = new GridCell();
            row.Cells.Add(cell3);
            gridLums.PrimaryGrid.Rows.Add(row);

            // Aborts loaders from the previous fill and creates the fresh list that AddProductRow
            // appends to.
            ClearThumbHandlers();

            // Only the exact string "nLight Air" selects IsnLightAir; any other solution type,
            // null included, uses IsnLightEnabled.
            IEnumerable<Product> alllums = Project.Project.Instance.ProductSchedule.GetAllLuminaires().Where(x => parent.selectedSolutionType == "nLight Air" ? x.IsnLightAir() : x.IsnLightEnabled());
            Dictionary<string, List<Product>> dic = new Dictionary<string, List<Product>>();
            foreach (Product prod in alllums)
            {
                // Null labels share the empty-string group; within a group, products keep the
                // order GetAllLuminaires returned.
                string lbl = prod.Label ?? "";
                if (!dic.ContainsKey(lbl))
                {
                    dic.Add(lbl, new List<Product>());
                }
                dic[lbl].Add(prod);
            }

            var ordered = dic.Keys.OrderBy(x => x, new CompoundStringCompare());
            foreach (string lbl in ordered)
            {
                foreach (Product prod in dic[lbl])
                {
                    AddProductRow(prod);
                }
            }

            gridLums.EndUpdates();
            EnableEvents = oldEvents;
        }

        private GridRow AddProductRow(Product prod)
        {
            GridRow row = new GridRow();
            // Product rows use 72, taller than the grid's 65-pixel default, which the add row
            // keeps.
            row.RowHeight = 72;
            row.Tag = prod;
            row.Cells.Add(new GridCell());
            row.Cells.Add(new GridCell());
            row.Cells.Add(new GridCell());
            row.Cells.Add(new GridCell());
            // Cell indexes follow the designer columns: 0 thumbnail, 1 catalog, 2 edit, 3 delete;
            // the click switch relies on 2 and 3.
            row.Cells[1].Value = prod.Catalog ?? "";

            row.Cells[2].CellStyles.Default.Image = RibbonXMLReader.IconHelper("LayerEdit", 32);
            row.Cells[3].CellStyles.Default.Image = RibbonXMLReader.IconHelper("DeleteProduct", 32);

            this.gridLums.PrimaryGrid.Rows.Add(row);

            // picture loading
            BaseSmartRoomPanel.ThumbPicLoadHanlder pl = new BaseSmartRoomPanel.ThumbPicLoadHanlder();
            pl.grid = gridLums;
            pl.rowTag = prod;
            pl.productLabel = prod.Label;
            // A non-empty in-memory symbol is used for the thumbnail; otherwise the loader gets
            // the 2D model file path.
            if (prod.Model2D != null && prod.Model2D.Symbol != null && prod.Model2D.Symbol.Length > 0)
            {
                pl.ents = prod.Model2D.Symbol.ToList();
            }
            else
            {
                pl.dwgFilePath = prod.Model2DFile;
            }
            pl.LoadThumbnail();
            thumbLoadHanlders.Add(pl);

            return row;
        }

        /// <summary>
        /// Only flags old loaders to abort and does not wait for them, then replaces the list.
        /// </summary>
        private void ClearThumbHandlers()
        {
            if (thumbLoadHanlders != null)
            {
                foreach (BaseSmartRoomPanel.ThumbPicLoadHanlder pl in thumbLoadHanlders)
                { pl.abort = true; }
            }
            thumbLoadHanlders = new List<BaseSmartRoomPanel.ThumbPicLoadHanlder>();
        }

        public void CheckForLuminairesInRoom()
        {
            // With no room, designer or entity manager, neither hasLuminairesInRoom nor the
            // parent's next status is touched.
            if (this.parent.room == null || this.parent.designer == null || this.parent.designer.EntManager == null)
            {
                return;
            }
            hasLuminairesInRoom = false;
            var list = this.parent.designer.EntManager.GetRoomProducts(this.parent.room);
            foreach (ProductInsert current in list)
            {
                // Inserts whose product ID is not found in the schedule are skipped, and the loop
                // stops at the first luminaire found.
                Product product = Project.Project.Instance.ProductSchedule.GetProduct(current.ProductID);
                if (product != null && product.Type == Product.ObjectType.Luminaire)
                {
                    hasLuminairesInRoom = true;
                    break;
                }
            }
            // The argument is the inverse of the result: true when the room has no luminaire.
            this.parent.NextStatus(!hasLuminairesInRoom);
        }
        /// <summary>
        /// The first row adds a luminaire (and starts placing it); on a luminaire row the edit
        /// column opens its definition, the delete column removes it from the schedule after asking,
        /// and any other column starts placing it in the drawing.
        /// </summary>
        private void gridLums_CellClick(object sender, GridCellClickEventArgs e)
        {
            GridRow row = e.GridCell?.GridRow;
            if (row == null || parent == null)
                return;
            Product prod = row.Tag as Product;
            if (prod == null)
            {
                // PlaceAfterAdd is set only for the add row; the grid reloads only when the dialog
                // returns OK.
                using (DesignerClasses.frmLuminaireDefine dlg = new DesignerClasses.frmLuminaireDefine(parent.designer) { PlaceAfterAdd = true })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        LoadGrid();
                }
                return;
            }
            switch (e.GridCell.ColumnIndex)
            {
                case 2:
                    using (DesignerClasses.frmLuminaireDefine dlg = new DesignerClasses.frmLuminaireDefine(parent.designer))
                    {
                        dlg.SetLuminaire(prod);
                        dlg.SetOKText("Save");
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                            LoadGrid();
                    }
                    break;
                case 3:
                    // Button2 makes No the default answer.
                    if (parent.designer.UI.ShowMessageBox("Delete Luminaire", string.Format("Remove {0} from the schedule?", prod.Label), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        Project.Project.Instance.ProductSchedule.RemoveItem(prod.ID);
                        LoadGrid();
                        // Runs after the removal, so inserts of the removed product no longer
                        // resolve in the schedule, and the room check and next status follow from
                        // that.
                        CheckForLuminairesInRoom();
                    }
                    break;
                default:
                    // Columns 0 and 1 both start placing the product; the designer is cast to
                    // OpenGLDesigner, which this command requires.
                    OpenGLDesigner.Commands.PlaceOrientProduct command = new OpenGLDesigner.Commands.PlaceOrientProduct((OpenGLDesigner.OpenGLDesigner)parent.designer);
                    command.product = prod;
                    parent.designer.StartCommand(command);
                    break;
            }
        }
    }
}
