/*
 * Column whose cells pick from a fixed list of (display text, value) pairs held in comboValues and
 * are created as ComboCellInfo. Writing a value converts it to dataType and, once the cell already
 * holds something, accepts only values that match a list entry, storing that entry's value and
 * display text. DeepCopy and IsSameType extend the base versions so that the list is copied and
 * compared entry by entry.
 */
using System.Collections.Generic;
using System;

namespace IXRARIX.BaseDesigner.Grid
{
    public class ComboColInfo : ColInfo
    {
        /// <summary>
        /// Ordered pairs: Item1 is the text shown in the cell, Item2 the stored value.
        /// </summary>
        public List<(string, object)> comboValues = new List<(string, object)>();
        /// <summary>
        /// Initializes the default cell type as ComboCellInfo
        /// </summary>
        public ComboColInfo()
        {
            defaultCellType = typeof(ComboCellInfo);
        }
        public override ColInfo DeepCopy()
        {
            ComboColInfo result = null;
            try
            {
                result = Activator.CreateInstance(GetType()) as ComboColInfo;
                if (result == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
            // Same reflection copy as the base method; the list is copied separately below so the
            // copy gets its own list.
            foreach (var prop in GetType().GetProperties())
            {
                if (prop.CanRead && prop.CanWrite && prop.Name != "additionalInfo" && prop.Name != "comboValues")
                {
                    prop.SetValue(result, prop.GetValue(this));
                }
            }
            foreach (var value in comboValues)
            {
                // Tuples are copied into the new list, but each Item2 object is shared with the
                // source.
                result.comboValues.Add((value.Item1, value.Item2));
            }
            if (additionalInfo != null)
            {
                foreach (var key in additionalInfo.Keys)
                {
                    result.additionalInfo.Add(key, additionalInfo[key]);
                }
            }
            return result;
        }
        public List<KeyValuePair<string, KeyValuePair<string, string>>> serializableComboValues;
        public override bool SetCellValue(CellInfo cell, object newValue, EGrid grid)
        {
            if (cell == null || newValue == null)
            {
                return false;
            }
            if (cell is ComboCellInfo comboCell && EGrid.ConvertToType(newValue, dataType, out object value))
            {
                // A cell without a value yet, as when CreateDefaultCell applies the default, takes
                // the converted value directly and shows its ToString text, without checking the
                // list.
                if (comboCell.value == null)
                {
                    comboCell.value = value;
                    comboCell.displayText = value.ToString();
                    return true;
                }
                else
                {
                    foreach (var item in comboValues)
                    {
                        // Matching is by ToString text, and the entry's own value and text are
                        // stored. Example: entries ("One", 1), input "1" converts to 1, its text
                        // "1" matches, so the cell gets value 1 and text "One". No match returns
                        // false and leaves the cell unchanged.
                        if (item.Item2.ToString() == value.ToString())
                        {
                            comboCell.value = item.Item2;
                            comboCell.displayText = item.Item1;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public override bool IsSameType(ColInfo other)
        {
            if (!base.IsSameType(other)) return false;
            if (other is ComboColInfo comboCol)
            {
                // A null list on the other column matches only a null list on this one.
                if (comboCol.comboValues == null)
                {
                    return this.comboValues == null;
                }
                if (this.comboValues.Count != comboCol.comboValues.Count)
                {
                    return false;
                }
                // Order matters: the same entries in a different order count as a different type.
                for (int i = 0; i < this.comboValues.Count; i++)
                {
                    var thisItem = this.comboValues[i];
                    var otherItem = comboCol.comboValues[i];
                    // Item2 is object, so values are compared with Equals; boxed equal numbers in
                    // separate boxes count as the same.
                    if (thisItem.Item1 != otherItem.Item1 || !Equals(thisItem.Item2, otherItem.Item2))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
