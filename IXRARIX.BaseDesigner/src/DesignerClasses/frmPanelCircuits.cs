/*
 * A modal editing dialog: rows are loaded from the given circuit list and edited in the grid. They
 * are copied into new PanelCircuitInfo objects only when the form closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    /// <summary>
    /// Edits a device's panel circuits (line, voltage, emergency), one grid row per circuit.
    /// OK hands the edited list back in CircuitInfo; the list passed in is not changed.
    /// </summary>
    public class frmPanelCircuits : Form
    {
        private readonly DataGridView grid = new DataGridView();

        /// <summary>
        /// Stays null when the dialog is cancelled or closed in any way other than OK.
        /// </summary>
        public List<PanelCircuitInfo> CircuitInfo { get; private set; }

        public frmPanelCircuits(List<PanelCircuitInfo> circuits)
        {
            Text = "Panel Circuits";
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(420, 320);
            grid.Dock = DockStyle.Fill;
            // Leaves a blank entry row at the end of the grid, which ReadRows skips.
            grid.AllowUserToAddRows = true;
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Line", HeaderText = "Line" });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Voltage", HeaderText = "Voltage" });
            grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Emergency", HeaderText = "Emergency" });
            // A null list opens an empty grid.
            foreach (var c in circuits ?? new List<PanelCircuitInfo>())
            {
                grid.Rows.Add(c.Line, c.Voltage, c.Emergency);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            // The grid is added before the button panel so it is docked last and fills the space
            // the bottom panel leaves.
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            // Rows are read while the form is closing, when the grid still exists.
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK) CircuitInfo = ReadRows(); };
        }

        private List<PanelCircuitInfo> ReadRows()
        {
            // Commits a cell that is still being edited, so its value is included.
            grid.EndEdit();
            // Blank cells come back as empty strings, and an untouched check box gives null, which
            // is read as not emergency.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => new PanelCircuitInfo
            {
                Line = Convert.ToString(r.Cells[0].Value) ?? "",
                Voltage = Convert.ToString(r.Cells[1].Value) ?? "",
                Emergency = r.Cells[2].Value is bool b && b
            }).ToList();
        }
    }
}
