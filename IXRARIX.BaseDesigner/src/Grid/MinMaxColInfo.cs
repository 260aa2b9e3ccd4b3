/*
 * Column that accepts only values between min and max, inclusive, after converting them to
 * dataType. The kind of comparison is chosen from runtime types: float, double or decimal when the
 * value and both bounds share that type, otherwise an unsigned or signed 64-bit comparison of
 * their text.
 */
namespace IXRARIX.BaseDesigner.Grid
{
    public class MinMaxColInfo : ColInfo
    {
        /// <summary>
        /// Bounds are stored as object; their runtime types decide which comparison SetCellValue
        /// uses.
        /// </summary>
        public object min { get; set; }
        public object max { get; set; }
        public string serializableMin;
        public string serializableMax;

        /// <summary>
        /// Initializes the default cell type as CellInfo
        /// </summary>
        public MinMaxColInfo()
        {
            defaultCellType = typeof(CellInfo);
        }
        public override bool IsSameType(ColInfo other)
        {
            if (other == null) return false;
            if (dataType != other.dataType) return false;
            // Does not call the base method; bounds are compared by ToString text, so an int 5 and
            // a long 5 count as equal.
            if (other is MinMaxColInfo comboCol)
            {
                if (min.ToString() != comboCol.min.ToString()) return false;
                if (max.ToString() != comboCol.max.ToString()) return false;
                return true;
            }
            return false;
        }
        public override bool SetCellValue(CellInfo cell, object newValue, EGrid grid)
        {
            if (cell == null || newValue == null)
            {
                return false;
            }
            if (EGrid.ConvertToType(newValue, dataType, out object value))
            {
                // Each floating-point branch needs the value and both bounds to have the same
                // type; a float value with double bounds skips all three and falls through to the
                // integer branches.
                if (value is float valueFloat && min is float minFloat && max is float maxFloat)
                {
                    if (valueFloat >= minFloat && valueFloat <= maxFloat)
                    {
                        cell.value = value;
                        return true;
                    }
                }
                else if (value is double valueDouble && min is double minDouble && max is double maxDouble)
                {
                    if (valueDouble >= minDouble && valueDouble <= maxDouble)
                    {
                        cell.value = value;
                        return true;
                    }
                }
                else if (value is decimal valueDecimal && min is decimal minDecimal && max is decimal maxDecimal)
                {
                    if (valueDecimal >= minDecimal && valueDecimal <= maxDecimal)
                    {
                        cell.value = value;
                        return true;
                    }
                }
                else if (dataType == typeof(uint) || dataType == typeof(ushort) || dataType == typeof(ulong) || dataType == typeof(byte))
                {
                    // A failed parse leaves that number at 0. Example: dataType uint, min 1, max
                    // 8: a value of 5 passes, 9 fails.
                    ulong.TryParse(value.ToString(), out ulong valulong);
                    ulong.TryParse(min.ToString(), out ulong minlong);
                    ulong.TryParse(max.ToString(), out ulong maxlong);
                    if (valulong >= minlong && valulong <= maxlong)
                    {
                        cell.value = value;
                        return true;
                    }
                }
                else
                {
                    // Every other data type, signed integers included, is compared as long; for
                    // example, with min -10 and max 10, the value -3 is accepted.
                    long.TryParse(value.ToString(), out long valulong);
                    long.TryParse(min.ToString(), out long minlong);
                    long.TryParse(max.ToString(), out long maxlong);
                    if (valulong >= minlong && valulong <= maxlong)
                    {
                        cell.value = value;
                        return true;
                    }
                }
            }
            // A failed conversion or an out-of-range value leaves the cell unchanged.
            return false;
        }
    }
}
