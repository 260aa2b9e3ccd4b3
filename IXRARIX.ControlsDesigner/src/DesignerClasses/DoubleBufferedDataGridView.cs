/*
 * A DataGridView that paints double buffered from construction on.
 */
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public class DoubleBufferedDataGridView : DataGridView
    {
        public DoubleBufferedDataGridView()
        {
            // Only a subclass can set this protected property; it reduces redraw flicker.
            DoubleBuffered = true;
        }
    }
}
