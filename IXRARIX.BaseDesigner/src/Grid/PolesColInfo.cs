/*
 * Combo column of unsigned counts, where a cell's value is the number of rows, itself included,
 * that it spans downward. A count may grow only when every row it would cover holds a single-row
 * cell of the same group with value 1, and no cell in the two rows above already reaches this row;
 * the actual write is then left to ComboColInfo.
 */
namespace IXRARIX.BaseDesigner.Grid
{
    public class PolesColInfo : ComboColInfo
    {
        public override bool SetCellValue(CellInfo cell, object newValue, EGrid grid)
        {
            // The input must convert to uint whatever dataType says; this converted value is used
            // only for the span checks.
            if (!EGrid.ConvertToType(newValue, typeof(uint), out object value))
            {
                return false;
            }
            if (cell is ComboCellInfo combo)
            {
                if (cell.value == null)
                {
                    // A cell that is still empty skips the span checks.
                    return base.SetCellValue(cell, newValue, grid);
                }
                if (combo.value is uint valOld && value is uint valNew)
                {
                    // An optimization. Doesn't work because of multiple selection, but just in case it is used in ShowCellEditorWhen.
                    if (valOld == valNew)
                    {
                        return true;
                    }
                    // Can't check if grid.selectedCells contains the actual cells, because ShowCellEditorWhen might pass the only "edited" cell.
                    // So need to check if there are other items in range.
                    if (valNew > valOld)
                    {
                        // Example: a cell at row 4 going from 1 to 3 checks rows 4, 5 and 6; any
                        // missing, merged, other-group or non-1 cell refuses the change.
                        for (uint i = valOld; i <= valNew; i++)
                        {
                            var neighbourCell = grid.GetCell(cell.colIndex, cell.rowIndex + i - 1);
                            if (neighbourCell == null)
                            {
                                return false;
                            }
                            if (neighbourCell.groupID != cell.groupID || neighbourCell.width > 1 || neighbourCell.height > 1)
                            {
                                return false;
                            }
                            if (!(neighbourCell.value is uint val) || val != 1)
                            {
                                return false;
                            }
                        }
                        if (cell.rowIndex > 0)
                        {
                            // Starts two rows above, or at row 0, so only the two nearest rows are
                            // checked. Example: a cell at row 5 checks rows 3 and 4; a cell at row
                            // 3 with value 3 covers rows 3 to 5 and blocks the change.
                            uint i = cell.rowIndex < 2 ? 0 : cell.rowIndex - 2 - 1 + 1;
                            while (i < cell.rowIndex)
                            {
                                CellInfo cellAbove = grid.GetCell(cell.colIndex, i);
                                if (cellAbove != null && cellAbove.value is uint aboveMerge && aboveMerge + cellAbove.rowIndex - 1 >= cell.rowIndex)
                                {
                                    return false;
                                }
                                i++;
                            }
                        }
                    }
                    // Shrinking or keeping the count skips the checks above; the value must still
                    // match a combo entry.
                    return base.SetCellValue(cell, newValue, grid);
                }
                return false;
            }
            return false;
        }
    }
}
