using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class SOO2SpaceConfigurationUI : UserControl
    {
        /// <summary>
        /// Called when the designer reuses this control: takes the UI controller of the active designer.
        /// </summary>
        public void Reinitialize(AppUIController ui)
        {
            appUi = ui;
        }

        public void ApplyDesignerSettings(ApplicationSettings settings)
        {
            if (settings == null)
                return;
            this.BackColor = settings.BackGroundColor;
            if (sooContainer != null)
                sooContainer.BackColor = settings.BackGroundColor;
        }

        /// <summary>
        /// Fits the notes column of the main grid to its widest note, between the min and max widths.
        /// </summary>
        private void RecalcNotesColSize()
        {
            if (mainGrid == null || notesColDisplayIndex < 0)
                return;
            GridColumn col = mainGrid.PrimaryGrid.Columns.Cast<GridColumn>().FirstOrDefault(c => c.DisplayIndex == notesColDisplayIndex);
            if (col == null)
                return;
            int width = minNotesColumnWidth;
            using (Graphics g = CreateGraphics())
            {
                foreach (GridRow row in mainGrid.PrimaryGrid.Rows.OfType<GridRow>())
                {
                    string text = row.Cells[col.ColumnIndex].Value as string;
                    if (!string.IsNullOrEmpty(text))
                        width = Math.Max(width, (int)Math.Ceiling(g.MeasureString(text, Font).Width) + 24);
                }
            }
            col.Width = Math.Min(width, maxNotesColumnWidth);
        }

        /// <summary>
        /// Writes an edited main-grid cell into its configuration. The name column renames the
        /// configuration, the label and notes columns set those fields, the narrative column is
        /// generated and refuses edits, and every other column goes through the SOO2 manager.
        /// On refusal the cell gets its old value back and err tells why.
        /// </summary>
        private bool ChangeCellValue(GridCell cell, object oldValue, object newValue, ref string err)
        {
            SOO2DataManager mgr = IXRARIX.Project.Project.Instance.SOO2Manager;
            if (cell == null || cell.GridRow == null || cell.GridColumn == null || mgr == null || !(cell.GridRow.Tag is int rowID))
                return false;
            SOO2Configuration config = mgr.GetConfiguration(rowID);
            if (config == null)
                return false;

            bool ok;
            int displayIndex = cell.GridColumn.DisplayIndex;
            if (displayIndex == nameColDisplayIndex)
            {
                string name = (newValue as string)?.Trim();
                ok = !string.IsNullOrEmpty(name) && (name == config.Name || !mgr.ConfigurationNameUsed(name)) && mgr.RenameConfiguration(config, name);
                if (!ok)
                    err = "The name is blank or already used by another row.";
            }
            else if (displayIndex == lblColDisplayIndex)
            {
                config.label = newValue as string ?? "";
                ok = true;
            }
            else if (displayIndex == notesColDisplayIndex)
            {
                string note = newValue as string ?? "";
                ok = note.Length == 0 || note.Split(',').All(mgr.HasNote);
                if (ok)
                    config.configurationNote = note;
                else
                    err = "The note does not exist.";
            }
            else if (displayIndex == narrativeColDisplayIndex)
            {
                err = "The narrative is generated from the row and cannot be edited.";
                ok = false;
            }
            else
            {
                SOO2Column column = mgr.GetColumn(cell.GridColumn.Tag as string);
                ok = column != null && newValue != null && mgr.SetCellValue(config, column, newValue);
                if (ok)
                    cell.Value = mgr.GetCellValue(config, column);
            }

            if (!ok)
            {
                bool events = EnableEvents;
                EnableEvents = false;
                cell.Value = oldValue;
                EnableEvents = events;
            }
            return ok;
        }

        /// <summary>
        /// The right-click menu of the notes grid: one item that deletes the clicked note.
        /// </summary>
        private void SetupNotesCellContextMenu()
        {
            btnDeleteNoteMenuItem = new ButtonItem("btnDeleteNoteMenuItem");
            btnDeleteNoteMenuItem.Text = "Delete Note";
            btnDeleteNoteMenuItem.Image = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Erase", 16);

            cellNote_ContextMenu = new ButtonItem("cellNote_ContextMenu");
            cellNote_ContextMenu.AutoExpandOnClick = true;
            cellNote_ContextMenu.SubItems.Add(btnDeleteNoteMenuItem);

            cellNote_ContextMenuBar = new ContextMenuBar();
            cellNote_ContextMenuBar.Items.Add(cellNote_ContextMenu);
            cellNote_ContextMenuBar.Name = "cellNote_ContextMenuBar";
            this.Controls.Add(cellNote_ContextMenuBar);
        }
    }
}
