/*
 * Sizes list view columns automatically and estimates how many text rows fit.
 */
using System.Windows.Forms;

namespace IXRARIX.Common.WindowsControls
{
    public class ListViewHelper
    {
        public static void ResizeListViewColumns(ListView lv)
        {
            foreach (ColumnHeader ch in lv.Columns)
            {
                // -2 is the auto-size value for a ListView column width.
                ch.Width = -2;
            }
        }

        public static int GetVisibleRowCount(ListView lv)
        {
            return lv.ClientSize.Height / (int)lv.Font.GetHeight();
        }
    }
}
