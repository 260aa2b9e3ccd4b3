using System;
using System.Collections.Generic;

namespace IXRARIX.Common
{
    /// <summary>
    /// Orders labels the way spreadsheet columns run: shorter labels first, then alphabetically
    /// without regard to case, so "Z" comes before "AA" (and "9" before "10"). Null sorts first.
    /// </summary>
    public class ExcelColumnStyleCompare : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            int c = x.Length.CompareTo(y.Length);
            if (c != 0) return c;
            c = string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
            return c != 0 ? c : string.CompareOrdinal(x, y);
        }
    }
}
