/*
 * SelectionGroup holds entity IDs sorted and without duplicates, so Equals can compare two groups
 * element by element. For example, {3,1,3} is stored as [1,3]. Assigning Ids directly skips this
 * sorting.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Drawing;

public class SelectionGroup : IEquatable<SelectionGroup>
{
    public SelectionGroup(IEnumerable<int> ids) 
    {
        Ids = ids.OrderBy(x => x).Distinct().ToArray();
    }

    private SelectionGroup() { }

    public int[] Ids { get; set; }

    public bool Contains(int id) => Ids.Contains(id);

    public bool Equals(SelectionGroup other)
    {
        if (other == null) return false;
        return Ids.SequenceEqual(other.Ids);
    }
}
