using System;
using System.Collections.Generic;

namespace IXRARIX.Common
{
    /// <summary>
    /// Natural order for names that mix text and numbers: runs of digits compare by value, the
    /// text between them case-insensitively, so "Floor 2" sorts before "Floor 10" and "1e"
    /// before "21d". Null sorts first.
    /// </summary>
    public class CompoundStringCompare : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                bool dx = char.IsDigit(x[i]), dy = char.IsDigit(y[j]);
                int si = i, sj = j;
                while (i < x.Length && char.IsDigit(x[i]) == dx) i++;
                while (j < y.Length && char.IsDigit(y[j]) == dy) j++;
                string a = x.Substring(si, i - si), b = y.Substring(sj, j - sj);

                int c;
                if (dx && dy)
                {
                    string ta = a.TrimStart('0'), tb = b.TrimStart('0');
                    c = ta.Length != tb.Length ? ta.Length.CompareTo(tb.Length) : string.CompareOrdinal(ta, tb);
                    if (c == 0) c = a.Length.CompareTo(b.Length);
                }
                else
                    c = string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
                if (c != 0) return c;
            }

            int rest = (x.Length - i).CompareTo(y.Length - j);
            return rest != 0 ? rest : string.CompareOrdinal(x, y);
        }
    }
}
