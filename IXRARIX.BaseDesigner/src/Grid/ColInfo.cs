/*
 * Describes one grid column: its data type, default value, layout and alignment settings, and the
 * rules for writing a value into a cell of that column. CreateDefaultCell builds a cell of
 * defaultCellType and fills it through the virtual SetCellValue, so subclasses that tighten
 * SetCellValue also govern default cells. DeepCopy clones a column through reflection, and
 * IsSameType compares columns by data type; the subclasses override both.
 */
using System.Collections.Generic;
using System;

namespace IXRARIX.BaseDesigner.Grid
{
    public class ColInfo
    {
        /// <summary>
        /// Extra per-column data; DeepCopy copies its entries into the new object's own dictionary
        /// rather than sharing this dictionary.
        /// </summary>
        public Dictionary<string, object> additionalInfo { get; set; } = new Dictionary<string, object>();
        public string serializableDefaultValue;
        public Dictionary<string, KeyValuePair<string, string>> serializableAdditionalInfo;
        public uint colIndex { get; set; }
        public System.Type dataType { get; set; }
        public object defaultValue { get; set; }
        public bool readOnly { get; set; }
        public bool visible { get; set; } = true;
        public string headerText { get; set; }
        public EGrid.sizeModes sizeMode { get; set; }
        public int manualWidth { get; set; } = 38;
        public int minWidth { get; set; } = 38;
        public bool userCanResize { get; set; }
        public bool userCanMove { get; set; } = true;
        public bool multilineCells { get; set; }
        public bool multilineHeader { get; set; }
        public string serializableDataType;
        public string CustomType { get; set; } = "Text";
        public EGrid.VerticalAlignments defaultVAlign { get; set; }
        public EGrid.HorizontalAlignments defaultHAlign { get; set; }
        public System.Drawing.Font defaultFont { get; set; }
        public EGrid.VerticalAlignments headerVAlign { get; set; }
        public EGrid.HorizontalAlignments headerHAlign { get; set; }
        public System.Drawing.Font headerFont { get; set; }
        public System.Type defaultCellType { get; set; }
        public string serializableDefaultCellType;
        /// <summary>
        /// Initializes the default cell type as CellInfo
        /// </summary>
        public ColInfo()
        {
            // Subclasses replace this value in their own constructors, which run after this one.
            defaultCellType = typeof(CellInfo);
        }
        /// <summary>
        /// returns a deep copy of the object.
        /// </summary>
        /// <returns></returns>
        public virtual ColInfo DeepCopy()
        {
            ColInfo result = null;
            try
            {
                // Creates the runtime type, so a subclass copied through this method stays that
                // subclass; this needs a public parameterless constructor, and any failure yields
                // null.
                result = Activator.CreateInstance(GetType()) as ColInfo;
                if (result == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
            // Only public properties with both a getter and a setter are copied, so the public
            // serializable fields keep their defaults in the copy, and reference values such as
            // fonts and types are shared, not cloned.
            foreach (var prop in GetType().GetProperties())
            {
                if (prop.CanRead && prop.CanWrite && prop.Name != "additionalInfo")
                {
                    prop.SetValue(result, prop.GetValue(this));
                }
            }
            if (additionalInfo != null)
            {
                // Keys go into the copy's fresh dictionary; the stored values themselves are
                // shared.
                foreach (var key in additionalInfo.Keys)
                {
                    result.additionalInfo.Add(key, additionalInfo[key]);
                }
            }
            return result;
        }
        public virtual bool SetCellValue(CellInfo cell, object newValue, EGrid grid)
        {
            if (cell == null || newValue == null)
            {
                return false;
            }
            // Null input was rejected above; here the cell changes only when conversion to
            // dataType succeeds, otherwise the old value stays and false is returned.
            if (EGrid.ConvertToType(newValue, dataType, out object value))
            {
                cell.value = value;
                return true;
            }
            return false;
        }
        public virtual CellInfo CreateDefaultCell(uint rowIndex, EGrid grid)
        {
            CellInfo result = Activator.CreateInstance(defaultCellType) as CellInfo;
            result.colIndex = colIndex;
            result.rowIndex = rowIndex;
            // Goes through the virtual SetCellValue, so a null defaultValue, or one the column
            // rejects, leaves the new cell without a value; the result is ignored.
            SetCellValue(result, defaultValue, grid);
            return result;
        }
        public virtual bool IsSameType(ColInfo other)
        {
            if (other == null) return false;
            // The base rule looks only at dataType; subclasses add their own checks.
            if (this.dataType != other.dataType) return false;
            return true;
        }
    }
}
