/*
 * Binds the three column-visibility flags of an SOO2Doc to check boxes. SetDoc loads the flags
 * under the loading flag. Any box change writes all three back and then raises OnDocUpdated.
 */
using System;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator.docEditors
{
    /// <summary>
    /// Editor of the sequence of operations matrix: which assignment columns (sequence type,
    /// rooms, designs) the matrix shows.
    /// </summary>
    public class RoomAssignEditor : BaseDocEditor
    {
        private SOO2Doc matrix;
        private readonly CheckBox chkType = new CheckBox { Text = "Show sequence type", AutoSize = true };
        private readonly CheckBox chkRooms = new CheckBox { Text = "Show rooms", AutoSize = true };
        private readonly CheckBox chkDesigns = new CheckBox { Text = "Show designs", AutoSize = true };
        private bool loading;

        public RoomAssignEditor(Project.ApplicationSettings settings) : base(settings)
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { chkType, chkRooms, chkDesigns });
            Controls.Add(panel);
            settings?.ThemeAllControls(this);
            foreach (var box in new[] { chkType, chkRooms, chkDesigns })
                box.CheckedChanged += Box_CheckedChanged;
        }

        public override void SetDoc(BaseSubmittalSection doc)
        {
            base.SetDoc(doc);
            matrix = doc as SOO2Doc;
            // A section of another type leaves the boxes unchanged, and because matrix is then
            // null, edits to them change nothing.
            if (matrix == null) return;
            loading = true;
            chkType.Checked = matrix.colSooTypeVisible;
            chkRooms.Checked = matrix.colRoomsVisible;
            chkDesigns.Checked = matrix.colDesignVisible;
            loading = false;
        }

        private void Box_CheckedChanged(object sender, EventArgs e)
        {
            // Returning while loading stops each of the three Checked assignments in SetDoc from
            // pushing a mix of old and new values into the matrix.
            if (loading || matrix == null) return;
            matrix.colSooTypeVisible = chkType.Checked;
            matrix.colRoomsVisible = chkRooms.Checked;
            matrix.colDesignVisible = chkDesigns.Checked;
            OnDocUpdated(new SectionUpdatedEventArgs(matrix));
        }
    }
}
