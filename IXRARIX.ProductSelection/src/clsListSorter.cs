using System;
using System.Windows.Forms;

namespace IXRARIX.ProductSelection
{
    /// <summary>
    /// Implements the manual sorting of items by columns.
    /// </summary>
    public class clsListSorter
    {
        /// <summary>
        /// Last column clicked.
        /// </summary>
        private int lstColumnSorted1;
        private int lstColumnSorted2;

        /// <summary>
        /// Last type of sorting performed.
        /// </summary>
        private int lstColumnSortedType1;

        /// <summary>
        /// lst is not used here. Sorting state starts at column 0, type 0.
        /// </summary>
        public clsListSorter(ListView lst)
        {
        }

        /// <summary>
        /// This function will resort whatever is in the list box by one of the columns.
        /// </summary>
        public void UIChangeSortOrder(ListView lst, string sortKey)
        {
            // Columns are matched by the text of their Tag. A column with a null Tag throws
            // NullReferenceException.
            bool wasFound = false;
            int col = 0;
            foreach (ColumnHeader ch in lst.Columns)
            {
                if (ch.Tag.ToString() == sortKey)
                {
                    col = ch.Index;
                    wasFound = true;
                    break;
                }
            }

            // An unknown sortKey leaves the list's sort order unchanged.
            if (wasFound)
            {
                // first see if this previous sort was the same column
                // if so, toggle the sort type
                if (lstColumnSorted1 == col)
                {
                    // toggle sort
                    if (lstColumnSortedType1 == 0)
                    {
                        lstColumnSortedType1 = 1;
                        lst.Sorting = SortOrder.Ascending;
                    }
                    else
                    {
                        lstColumnSortedType1 = 0;
                        lst.Sorting = SortOrder.Descending;
                    }
                }
                else
                {
                    // A newly chosen column always starts Descending, and repeat clicks alternate
                    // Ascending and Descending. Because the state starts at column 0, type 0, the
                    // first click on column 0 gives Ascending.
                    lstColumnSortedType1 = 0;
                    lst.Sorting = SortOrder.Descending;
                }

                // make sure we keep track of the previous sort order
                lstColumnSorted1 = col;
                lstColumnSorted2 = col;
            }
        }
    }
}
