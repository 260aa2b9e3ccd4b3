using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.ClosetDesigner
{
    /// <summary>
    /// The switch schedule: the project's switch plates on the left (with a box to add one), and
    /// the button rows of the selected plate in a grid whose columns are the manager's column names.
    /// Save writes the grid back into the plate.
    /// </summary>
    public class SwitchScheduleUI : UserControl
    {
        private readonly ListBox lstPlates = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
        private readonly TextBox txtNewPlate = new TextBox { Dock = DockStyle.Bottom };
        private readonly Button btnAddPlate = new Button { Dock = DockStyle.Bottom, Text = "Add Switch Plate" };
        private readonly DataGridView gridButtons = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };
        private SwitchPlateManager.SwitchPlate shownPlate;

        private static SwitchPlateManager Manager => IXRARIX.Project.Project.Instance.SwitchSchedule;

        public SwitchScheduleUI()
        {
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 200 };
            split.Panel1.Controls.Add(lstPlates);
            split.Panel1.Controls.Add(txtNewPlate);
            split.Panel1.Controls.Add(btnAddPlate);
            split.Panel2.Controls.Add(gridButtons);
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
