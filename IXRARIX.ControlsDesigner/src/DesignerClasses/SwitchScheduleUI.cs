using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.ClosetDesigner
{
    /// <summary>
    /// The switch schedule: the project's switch plates on the left (with a box to add one), and
    /// the button rows of the selected plate in a grid whose columns are the manager's column names,
    /// and below them the placed switches: those on each plate, then those on none.
    /// Save writes the grid back into the plate.
    /// </summary>
    public class SwitchScheduleUI : UserControl
    {
        private readonly ListBox lstPlates = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
        private readonly TextBox txtNewPlate = new TextBox { Dock = DockStyle.Bottom };
        private readonly Button btnAddPlate = new Button { Dock = DockStyle.Bottom, Text = "Add Switch Plate" };
        private readonly DataGridView gridButtons = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };
        private readonly DataGridView gridSwitches = new DataGridView { Dock = DockStyle.Bottom, Height = 200, ReadOnly = true, AllowUserToAddRows = false };
        private SwitchPlateManager.SwitchPlate shownPlate;

        private static SwitchPlateManager Manager => IXRARIX.Project.Project.Instance.SwitchSchedule;

        public SwitchScheduleUI()
        {
            // The plate list keeps its 200 pixels as the window sizes the control (the distance
            // is set on a container wide enough to take it).
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Width = 1000, SplitterDistance = 200, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(lstPlates);
            split.Panel1.Controls.Add(txtNewPlate);
            split.Panel1.Controls.Add(btnAddPlate);
            split.Panel2.Controls.Add(gridButtons);
            split.Panel2.Controls.Add(gridSwitches);
            gridSwitches.Columns.Add("Plate", "Switch Plate");
            gridSwitches.Columns.Add("Drawing", "Drawing");
            gridSwitches.Columns.Add("Label", "Label");
            gridSwitches.Columns.Add("Catalog", "Catalog");
            Controls.Add(split);
            lstPlates.SelectedIndexChanged += (s, e) => { Save(); ShowPlate(lstPlates.SelectedItem as SwitchPlateManager.SwitchPlate); };
            btnAddPlate.Click += (s, e) =>
            {
                SwitchPlateManager.SwitchPlate plate = Manager?.AddNewSwitchPlate(txtNewPlate.Text);
                if (plate == null)
                    return;
                txtNewPlate.Text = "";
                FillForm();
                lstPlates.SelectedItem = plate;
            };
        }

        public void FillForm()
        {
            shownPlate = null;
            lstPlates.Items.Clear();
            if (Manager == null)
                return;
            lstPlates.Items.AddRange(Manager.GetSwitchPlates().Cast<object>().ToArray());
            gridButtons.Columns.Clear();
            foreach (string name in Manager.ColumnNames)
                gridButtons.Columns.Add(name, name);
            if (lstPlates.Items.Count > 0)
                lstPlates.SelectedIndex = 0;

            gridSwitches.Rows.Clear();
            var drawings = IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData();
            foreach (SwitchPlateManager.SwitchPlate plate in Manager.GetSwitchPlates())
                foreach (DrawingEntity de in Manager.GetEntsOnSwitch(plate.ID))
                    AddSwitchRow(plate.Name, drawings.FirstOrDefault(d => d.ID == de.DrawingID), de.EntityID);
            foreach (BaseDesignerData drawing in drawings)
                foreach (ProductInsert insert in drawing.EntMgr.Products)
                    if (Manager.GetLocationSwitchSchedule(drawing.ID, insert.ID) == null
                        && IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID)?.IsSwitch() == true)
                        AddSwitchRow("", drawing, insert.ID);
        }

        /// <summary>
        /// A row for a placed product; an association whose insert is gone gives none.
        /// </summary>
        private void AddSwitchRow(string plateName, BaseDesignerData drawing, int insertID)
        {
            ProductInsert insert = drawing?.EntMgr.GetEntity(insertID) as ProductInsert;
            if (insert == null)
                return;
            var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            gridSwitches.Rows.Add(plateName, drawing.Name, product?.Label, product?.Catalog);
        }

        private void ShowPlate(SwitchPlateManager.SwitchPlate plate)
        {
            shownPlate = plate;
            gridButtons.Rows.Clear();
            if (plate?.Buttons == null)
                return;
            foreach (string[] row in plate.GetButtonRows())
                gridButtons.Rows.Add(row);
        }

        /// <summary>
        /// Writes the grid's rows (the empty new-row line left out) into the shown plate.
        /// </summary>
        public void Save()
        {
            if (shownPlate == null)
                return;
            gridButtons.EndEdit();
            shownPlate.Buttons = gridButtons.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => new SwitchPlateManager.ButtonRow
            {
                Button = r.Cells[0].Value as string ?? "",
                Function = r.Cells[1].Value as string ?? "",
                Load = r.Cells[2].Value as string ?? "",
                Engraving = r.Cells[3].Value as string ?? "",
                Comments = r.Cells[4].Value as string ?? "",
            }).ToList();
        }

        public void ApplyDesignerSettings(ApplicationSettings settings)
        {
            if (settings != null)
                BackColor = settings.BackGroundColor;
        }
    }
}
