using System.Drawing;
using System.Windows.Forms;

namespace VisualControls.Class
{
    /// <summary>
    /// A panel that does not scroll to a child control when it gets the focus, so the print
    /// preview it holds stays where the user left it.
    /// </summary>
    public class UnScrollablePanel : Panel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            return DisplayRectangle.Location;
        }
    }
}
