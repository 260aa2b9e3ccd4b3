/*
 * Models an electrical panel schedule in one of two shapes: a relay panel with one or two
 * RelayColumn lists of RelayRow, or a module panel with a list of RelayGroup channels. Which shape
 * applies depends only on whether the group list exists. Row numbers follow each column's pattern
 * (1,2,3 or odd 1,3,5 or even 2,4,6), and a multi-pole relay also covers the rows that follow it.
 * Voltage barriers are stored as zero-based relay positions, and the UI draws them as extra lines.
 * The panel-level edit methods take screen indexes that count those lines, map them to relay
 * positions and apply changes to both columns so they stay level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.BaseDesigner.Information
{
    /// <summary>
    /// A panel is module-based as soon as _RelayGroups is non-null, which CreateGroupPanel and
    /// AddModule set. Column1 and Column2 may still hold values then, and VATotalPhase and
    /// HasVAValues add up both kinds.
    /// </summary>
    public class PanelScheduleInfo {
        
        /// <summary>
        /// Names a cell of a row for GetCellValue, GetCellValueString, SetCellValue and ClearCell;
        /// the Columns list picks which cells a schedule shows and in what order. Row has no
        /// ClearCell case, so a row number is never cleared that way.
        /// </summary>
        public enum ColumnTypes
        {
            Load, Zone, Line, Feed, Poles, Catalog, Voltage,Emergency, Row, Address, VAEstimate, VAMax, Phase
        }
        
        /// <summary>
        /// One circuit position in a column, or one channel in a module. A new row reads as a
        /// space, because IsSpace only checks Catalog and its default is "SPACE". It becomes a
        /// spare once Catalog changes while Load stays "SPARE".
        /// </summary>
        public class RelayRow {
            /// <summary>
            /// Extra poles kept as nested rows. BackwardsCompatibilityAndCleanup turns each entry
            /// into a real row below its owner and then sets this back to null.
            /// </summary>
            public List<RelayRow> PoleRows;

            /// <summary>
            /// These defaults match what Reset and ClearCell restore, so a new row and a cleared
            /// row look the same.
            /// </summary>
            public string Load { get; set; } = "SPARE";
            public string Zone { get; set; } = "";
            public string Line { get; set; } = "";
            public string Feed { get; set; } = "";
            public string Voltage { get; set; } = "";
            public int Phase { get; set; } = 1;
            public string Catalog { get; set; } = "SPACE";
            public string ChannelAddress { get; set; } = "";
            /// <summary>
            /// Backing value for Poles, kept within 1 to 3 by its setter.
            /// </summary>
            private int poles = 1;

            private RelayRow()
            {

            }

            public RelayRow(int rowNum)
            {
                // RowNumber is the numbering value in the column (1,3,5 in an odd column), not a
                // list index.
                RowNumber = rowNum;
            }

            /// <summary>
            /// Leaves RowNumber at 0, so the row needs a number before column lookups by row number
            /// can find it.
            /// </summary>
            public RelayRow(string line, string feed)
            {
                Line = line;
                Feed = feed;
            }
            
            public int RowNumber { get; set; }
            public bool Emergency { get; set; }
            /// <summary>
            /// A multi-pole row spans Poles rows in its column, counting itself. The rows it covers
            /// stay in the list as its sub rows.
            /// </summary>
            public int Poles {
                get {
                    return poles;
                }
                set {
                    // Values outside 1 to 3 are dropped without error, so setting 0 or 4 keeps the
                    // old count. For example, Poles = 4 on a 2-pole row leaves 2, and callers such
                    // as SetCellValue cannot tell from the setter whether it changed.
                    if (value != poles && value > 0 && value <= 3)
                    {
                        poles = value;
                    }
                }
            }
            public int VAEstimated { get; set; }
            public int VAMax { get; set; }

            /// <summary>
            /// MemberwiseClone copies every field. Strings are immutable, so that is enough for
            /// them, but a non-null PoleRows list is the same list object in both rows.
            /// </summary>
            public RelayRow DeepCopy()
            {
                return (RelayRow)MemberwiseClone();
            }

            /// <summary>
            /// RowNumber and PoleRows are kept, so the row stays in place while every shown value
            /// returns to its default. Dropping Poles to 1 frees any sub rows it covered, which is
            /// why ClearRelays asks for a full refresh.
            /// </summary>
            public void Reset()
            {
                Load = "SPARE";
                Phase = 1;
                Zone = "";
                Line = "";
                Feed = "";
                Voltage = "";
                Catalog = "SPACE";
                Emergency = false;
                VAEstimated = 0;
                VAMax = 0;
                ChannelAddress = "";
                Poles = 1;
            }

            public void ClearCell(ColumnTypes colType)
            {
                // Only the named cell returns to its default. Row, and any value without a case,
                // leave the row untouched.
                switch(colType)
                {
                    case ColumnTypes.Load:
                        Load = "SPARE";
                        break;
                    case ColumnTypes.Phase:
                        Phase = 1;
                        break;
                    case ColumnTypes.Zone:
                        Zone = "";
                        break;
                    case ColumnTypes.Line:
                        Line = "";
                        break;
                    case ColumnTypes.Feed:
                        Feed = "";
                        break;
                    case ColumnTypes.Voltage:
                        Voltage = "";
                        break;
                    case ColumnTypes.Catalog:
                        Catalog = "SPACE";
                        break;
                    case ColumnTypes.Emergency:
                        Emergency = false;
                        break;
                    case ColumnTypes.VAEstimate:
                        VAEstimated = 0;
                        break;
                    case ColumnTypes.VAMax:
                        VAMax = 0;
                        break;
                    case ColumnTypes.Address:
                        ChannelAddress = "";
                        break;
                    case ColumnTypes.Poles:
                        Poles = 1;
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Returns the cell as a boxed int, bool or string so callers keep its type. Row is
            /// readable here even though ClearCell cannot reset it, and an unknown column gives
            /// null.
            /// </summary>
            public object GetCellValue(ColumnTypes colType)
            {
                switch (colType)
                {
                    case ColumnTypes.Row:
                        return RowNumber;
                    case ColumnTypes.Load:
                        return Load;
                    case ColumnTypes.Phase:
                        return Phase;
                    case ColumnTypes.Zone:
                        return Zone;
                    case ColumnTypes.Line:
                        return Line;
                    case ColumnTypes.Feed:
                        return Feed;
                    case ColumnTypes.Voltage:
                        return Voltage;
                    case ColumnTypes.Catalog:
                        return Catalog;
                    case ColumnTypes.Emergency:
                        return Emergency;
                    case ColumnTypes.VAEstimate:
                        return VAEstimated;
                    case ColumnTypes.VAMax:
                        return VAMax;
                    case ColumnTypes.Address:
                        return ChannelAddress;
                    case ColumnTypes.Poles:
                        return Poles;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Text form of GetCellValue. bool.ToString gives "True" or "False", which
            /// bool.TryParse in SetCellValue reads back, so a cell survives a round trip through
            /// text.
            /// </summary>
            public string GetCellValueString(ColumnTypes colType)
            {
                switch (colType)
                {
                    case ColumnTypes.Row:
                        return RowNumber.ToString();
                    case ColumnTypes.Load:
                        return Load;
                    case ColumnTypes.Phase:
                        return Phase.ToString();
                    case ColumnTypes.Zone:
                        return Zone;
                    case ColumnTypes.Line:
                        return Line;
                    case ColumnTypes.Feed:
                        return Feed;
                    case ColumnTypes.Voltage:
                        return Voltage;
                    case ColumnTypes.Catalog:
                        return Catalog;
                    case ColumnTypes.Emergency:
                        return Emergency.ToString();
                    case ColumnTypes.VAEstimate:
                        return VAEstimated.ToString();
                    case ColumnTypes.VAMax:
                        return VAMax.ToString();
                    case ColumnTypes.Address:
                        return ChannelAddress;
                    case ColumnTypes.Poles:
                        return Poles.ToString();
                    default:
                        return null;
                }
            }

            
            /// <summary>
            /// Parses the text for the named cell. It returns false and leaves the value as it was
            /// when an int or bool column gets text that does not parse; text columns take the
            /// string as given. A true result only means the text parsed: "5" for Poles returns
            /// true, yet the setter keeps the old count, and Phase takes any integer.
            /// </summary>
            public bool SetCellValue(string newValue, ColumnTypes colType)
            {
                int val = 0;
                bool boolVal = false;
                switch (colType)
                {
                    case ColumnTypes.Row:
                        if(int.TryParse(newValue, out val))
                        {
                            RowNumber = val;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case ColumnTypes.Load:
                        Load = newValue;
                        return true;
                    case ColumnTypes.Phase:
                        if (int.TryParse(newValue, out val))
                        {
                            Phase = val;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case ColumnTypes.Zone:
                        Zone = newValue;
                        return true;
                    case ColumnTypes.Line:
                        Line = newValue;
                        return true;
                    case ColumnTypes.Feed:
                        Feed = newValue;
                        return true;
                    case ColumnTypes.Voltage:
                        Voltage = newValue;
                        return true;
                    case ColumnTypes.Catalog:
                        Catalog = newValue;
                        return true;
                    case ColumnTypes.Emergency:
                        if (bool.TryParse(newValue, out boolVal))
                        {
                            Emergency = boolVal;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case ColumnTypes.VAEstimate:
                        if (int.TryParse(newValue, out val))
                        {
                            VAEstimated = val;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case ColumnTypes.VAMax:
                        if (int.TryParse(newValue, out val))
                        {
                            VAMax = val;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case ColumnTypes.Address:
                        ChannelAddress = newValue;
                        return true;
                    case ColumnTypes.Poles:
                        if (int.TryParse(newValue, out val))
                        {
                            Poles = val;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Copies every value except RowNumber and PoleRows, so the target keeps its place.
            /// BackwardsCompatibilityAndCleanup uses it to give inserted rows the data of old pole
            /// rows. A null source changes nothing.
            /// </summary>
            public void CopyAttributesFrom(RelayRow original)
            {
                if (original != null)
                {
                    Load = original.Load;
                    Phase = original.Phase;
                    Zone = original.Zone;
                    Line = original.Line;
                    Feed = original.Feed;
                    Voltage = original.Voltage;
                    Catalog = original.Catalog;
                    Emergency = original.Emergency;
                    VAEstimated = original.VAEstimated;
                    VAMax = original.VAMax;
                    ChannelAddress = original.ChannelAddress;
                    Poles = original.Poles;
                }
            }

            /// <summary>
            /// Compared case-insensitively. A space is never a spare, so a default row with Load
            /// "SPARE" and Catalog "SPACE" counts only as a space; with Catalog "ABC" it becomes a
            /// spare.
            /// </summary>
            public bool IsSpare {
                get {
                    if (IsSpace)
                    {
                        return false;
                    }
                    return Load.ToLowerInvariant() == "spare";
                }
            }

            public bool IsSpace {
                get {
                    return Catalog.ToLowerInvariant() == "space";
                }
            }
        }

        /// <summary>
        /// The unit of a module panel: a numbered set of one to four channels, each a RelayRow
        /// numbered from 1 up.
        /// </summary>
        public class RelayGroup
        {
            [Browsable(false)]
            [Category("Module")]
            public int Size { get; set; } = 1;
            /// <summary>
            /// AddModule sets this to one more than the largest ID present. GetModule, DeleteModule
            /// and the per-group edit methods look groups up by it.
            /// </summary>
            public int ID;
            int _Channels;
            /// <summary>
            /// Leaves Rows null; the Channels setter and InsertChannel both check for that.
            /// </summary>
            private RelayGroup()
            {

            }
            /// <summary>
            /// Rows is created before Channels is set, because the setter only fills rows when the
            /// list exists. A channels value outside 1 to 4 leaves Channels at 0 and Rows empty.
            /// </summary>
            public RelayGroup(int id, int channels, string catalog)
            {
                Rows = new List<RelayRow>();
                Channels = channels;
                Catalog = catalog;
                ID = id;
            }
            [Category("Module")]
            [Browsable(true)]
            public int Channels {
                get {
                    return _Channels;
                }
                set {
                    // Only 1 to 4 channels are accepted; other values change nothing. Shrinking
                    // drops rows from the end of the list, and growing appends rows numbered from
                    // Count+1, so two rows set to 4 gain rows 3 and 4.
                    if (value > 0 && value <= 4)
                    {
                        _Channels = value;
                        if (Rows != null)
                        {
                            if (Rows.Count > Channels)
                            {
                                Rows.RemoveRange(Channels, Rows.Count - Channels);
                            }
                            else if (Rows.Count < Channels)
                            {
                                for (int i = Rows.Count + 1; i <= Channels; i++)
                                {
                                    Rows.Add(new RelayRow(i));
                                }
                            }
                        }
                    }
                }
            }

            [Category("Module")]
            [Browsable(true)]
            public string Catalog { get; set; }
            
            [Category("Module")]
            [Browsable(true)]
            public int MaxVA { get; set; }
            /// <summary>
            /// InsertChannel and DeleteChannel keep this sorted by RowNumber by replacing it with a
            /// sorted copy.
            /// </summary>
            [Browsable(false)]
            [Category("Module")]
            public List<RelayRow> Rows { get; set; }
            /// <summary>
            /// Clones the value fields and gives the copy its own list of row copies, so editing
            /// either group's rows leaves the other alone.
            /// </summary>
            public RelayGroup DeepCopy()
            {
                RelayGroup newGroup = (RelayGroup)MemberwiseClone();
                newGroup.Rows = new List<RelayRow>();
                foreach(RelayRow row in Rows)
                {
                    newGroup.Rows.Add(row.DeepCopy());
                }
                return newGroup;
            }

            /// <summary>
            /// Adds only positive VA estimates on the given phase, so zero and negative entries
            /// count as no load.
            /// </summary>
            public int VATotalPhase(int phase)
            {
                int retVal = 0;
                foreach(RelayRow r in Rows)
                {
                    if(r.VAEstimated > 0 && r.Phase == phase)
                    {
                        retVal += r.VAEstimated;
                    }
                }
                return retVal;
            }

            public int VATotal()
            {
                int retVal = 0;
                foreach (RelayRow r in Rows)
                {
                    if (r.VAEstimated > 0)
                    {
                        retVal += r.VAEstimated;
                    }
                }
                return retVal;
            }

            [Browsable(false)]
            [Category("Module")]
            public bool HasVAValues {
                get {

                    foreach (RelayRow r in Rows)
                    {
                        if (r.VAEstimated > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            /// <summary>
            /// Opens a new channel at the 1-based index. Rows at or above it move up one number,
            /// the new row takes the freed number, and the list is sorted again, so rows 1,2,3 with
            /// index 2 become 1, new 2, 3 and 4. _Channels is set directly so the Channels setter
            /// does not trim the list; the panel's InsertChannel checks the four-row limit.
            /// </summary>
            public bool InsertChannel(int index)
            {
                if(index <= 0 || index > 4 || Rows == null)
                {
                    return false;
                }
                foreach(RelayRow row in Rows)
                {
                    if(row.RowNumber >= index)
                    {
                        row.RowNumber++;
                    }
                }
                Rows.Add(new RelayRow(index));
                Rows = Rows.OrderBy(x => x.RowNumber).ToList();
                _Channels = Rows.Count;
                return true;
            }

            /// <summary>
            /// Removes the channel with the given number and closes the gap by moving higher
            /// numbers down one.
            /// </summary>
            public bool DeleteChannel(int index)
            {
                if (index <= 0 || index > Channels || Rows == null)
                {
                    return false;
                }
                RelayRow deleteRow = null;
                foreach (RelayRow row in Rows)
                {
                    if (row.RowNumber > index)
                    {
                        row.RowNumber--;
                    }
                    else if(row.RowNumber == index)
                    {
                        deleteRow = row;
                    }
                }
                // No row had that number, so the decrement pass is undone. For rows 1,2,4 and
                // index 3, row 4 became 3 above and goes back to 4 here before false is returned.
                if(deleteRow == null)
                {
                    foreach (RelayRow row in Rows)
                    {
                        if (row.RowNumber >= index)
                        {
                            row.RowNumber++;
                        }
                    }
                    return false;
                }
                Rows.Remove(deleteRow);
                Rows = Rows.OrderBy(x => x.RowNumber).ToList();
                _Channels = Rows.Count;
                return true;
            }

            /// <summary>
            /// Numbers rows 1,2,3,... in their current RowNumber order, closing gaps and splitting
            /// duplicates. OrderBy is stable, so rows with equal numbers keep their list order.
            /// </summary>
            public void ReNumberRows()
            {
                if(Rows != null)
                {
                    int currentNumber = 1;
                    var tempRow = Rows.OrderBy(x => x.RowNumber); 
                    foreach(RelayRow r in tempRow)
                    {
                        r.RowNumber = currentNumber;
                        currentNumber++;
                    }
                }
            }
        }

        /// <summary>
        /// One vertical strip of the panel. Size is the number of positions, and Rows holds one row
        /// per position, including the sub rows of multi-pole relays. Row numbers advance by 1 or 2
        /// depending on Numbering, and most methods expect Rows sorted by RowNumber with no gaps.
        /// </summary>
        public class RelayColumn {
            /// <summary>
            /// Continuous gives 1,2,3, Odd gives 1,3,5 and Even gives 2,4,6. CreateRelayPanel uses
            /// Odd on the left and Even on the right, and the row lookups convert positions with
            /// these steps.
            /// </summary>
            public enum NumberType : int
            {
                Continuous, Even, Odd
            }
            /// <summary>
            /// Private, so inserts and deletes go through methods that also renumber rows and move
            /// barriers; ResetRelays swaps the whole list.
            /// </summary>
            private List<RelayRow> Rows;
            public int Size { get; set; }
            public string Name { get; set; }
            public NumberType Numbering { get; set; }
            /// <summary>
            /// Each value k puts a barrier line just above the relay at zero-based position k, so 0
            /// is above the first relay. Cleanup drops duplicates and values outside 0 to Size-1.
            /// The panel's screen index counts these lines as extra rows.
            /// </summary>
            public List<int> VoltageBarriers { get; set; }
            /// <summary>
            /// Returns a new array on each call, so changing the array does not touch Rows, but the
            /// RelayRow objects are shared. Loops over it keep working while rows are inserted.
            /// </summary>
            public RelayRow[] Relays { get { return Rows.ToArray(); } }

            /// <summary>
            /// Leaves Rows null, unlike the public constructor.
            /// </summary>
            private RelayColumn()
            {
                VoltageBarriers = new List<int>();
            }

            /// <summary>
            /// Builds size rows numbered by the chosen pattern: size 3 gives 1,2,3 continuous,
            /// 1,3,5 odd and 2,4,6 even.
            /// </summary>
            public RelayColumn(int size, string name, NumberType numbering)
            {
                Size = size;
                Name = name;
                Rows = new List<RelayRow>();
                Numbering = numbering;
                int rowNum = 1;
                if (numbering == NumberType.Even)
                {
                    rowNum++;
                }
                for (int index = 0; index < size; index++)
                {
                    Rows.Add(new RelayRow(rowNum));
                    rowNum += (Numbering == NumberType.Continuous) ? 1 : 2;
                }
                VoltageBarriers = new List<int>();
            }
            #region functions

            /// <summary>
            /// Adds the row only if AvailableSpace is strictly greater than its poles, and does not
            /// renumber. A column with one free pole therefore cannot take a 1-pole row.
            /// </summary>
            public bool Add(RelayRow r)
            {
                if(AvailableSpace > r.Poles)
                {
                    Rows.Add(r);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns the multi-pole row that covers the given row number. It returns null when no
            /// row has that number or no earlier relay reaches it.
            /// </summary>
            public RelayRow IsSubRow(int rowNum)
            {
                if(Relays == null)
                {
                    return null;
                }
                foreach(RelayRow r in Relays)
                {
                    if(r.RowNumber == rowNum)
                    {
                        return IsSubRow(r);
                    }
                }
                return null;
            }

            /// <summary>
            /// Looks back at most two steps, since Poles never exceeds 3. The row one step earlier
            /// covers this one if it has 2 or more poles, and the row two steps earlier if it has
            /// 3. In an odd column, row 7 is checked against row 5 for Poles &gt;= 2, then row 3
            /// for Poles &gt;= 3.
            /// </summary>
            public RelayRow IsSubRow(RelayRow row)
            {
                if(Relays == null)
                {
                    return null;
                }
                // RelayRow does not override equality, so only the same row object passes this
                // check.
                if (!Relays.Contains(row))
                {
                    return null;
                }
                int numberingOffset = (Numbering == NumberType.Continuous) ? 1 : 2;

                int curRowNum = row.RowNumber - numberingOffset;

                // The loop stops once the row number would fall below 1, so the first rows of a
                // column have fewer rows above them to check.
                for(int numOffset = 2; numOffset <= 3 && curRowNum >= 1; numOffset++)
                {
                    RelayRow r = null;
                    // First throws when no row has the number. The empty catch turns that into
                    // null, so a gap in numbering just skips that step.
                    try
                    {
                        r = Relays.First(x => x.RowNumber == curRowNum);
                    }
                    catch
                    {

                    }
                    if(r != null && r.Poles >= numOffset)
                    {
                        return r;
                    }
                    curRowNum -= numberingOffset;
                }

                return null;
            }

            /// <summary>
            /// Row number of the last row a relay covers. An odd-column relay at row 3 with 3 poles
            /// ends at 3 + 2 * 2 = 7; a continuous one ends at 3 + 2 = 5.
            /// </summary>
            public int GetLastSubRowNumber(RelayRow multiPoleRow)
            {
                if(multiPoleRow.Poles <= 1)
                {
                    return multiPoleRow.RowNumber;
                }
                return multiPoleRow.RowNumber + (multiPoleRow.Poles - 1) * ((Numbering == NumberType.Continuous) ? 1 : 2);
            }

            /// <summary>
            /// Inserts an empty row at the 1-based position originalIndex and returns it. realIndex
            /// turns the position into a row number (odd 2p-1, even 2p) to ask whether that row
            /// belongs to a multi-pole relay. If it does, the insert moves below the relay's last
            /// pole so the relay is not split. Barriers at or below the new spot move down, later
            /// rows get the next numbers, the list is re-sorted and Size grows by one.
            /// </summary>
            public RelayRow InsertRow(int originalIndex)
            {
                int index = originalIndex;

                int realIndex = originalIndex;
                if (Numbering != NumberType.Continuous)
                {
                    realIndex = realIndex * 2;
                    if(Numbering == NumberType.Odd)
                    {
                        realIndex--;
                    }
                }

                // Example with continuous rows 1 to 5 and row 2 at 3 poles: position 3 is covered
                // by row 2, whose last pole is row 4, so index becomes 5 and the new row lands
                // after row 4.
                RelayRow subRow = IsSubRow(realIndex);
                if(subRow != null)
                {
                    index = GetLastSubRowNumber(subRow);
                    if (Numbering != NumberType.Continuous)
                    {
                        if (Numbering == NumberType.Odd)
                        {
                            // Converts the last pole's row number back to a position, for example
                            // odd row 9 gives (9+1)/2 = 5. The new row then lands at position 6,
                            // just after the last pole.
                            index++;
                        }
                        // In the even column the row number halves straight to its position, for
                        // example row 8 is position 4. The increment after this moves one past the
                        // relay's last pole.
                        index = index / 2;
                    }
                    index++;
                }
                if(VoltageBarriers != null && VoltageBarriers.Count > 0)
                {
                    for (int vb = 0; vb < VoltageBarriers.Count; vb++)
                    {
                        // index-1 is the new row's zero-based position. A barrier there moves down
                        // with the row it stood above, so the new row lands above the barrier:
                        // barrier 2 with position 3 becomes barrier 3.
                        if (VoltageBarriers[vb] >= index - 1)
                        {
                            VoltageBarriers[vb]++;
                        }
                    }
                }
                int rowNumber = 0;
                // Position 1 takes the first row's number, and later positions follow the row now
                // at index-1. Rows must therefore be sorted with one row per position, and index
                // must be at most Rows.Count + 1.
                if (index <= 1)
                {
                    rowNumber = Rows[0].RowNumber;
                }
                else
                {
                    rowNumber = Rows[index - 2].RowNumber + ((Numbering == NumberType.Continuous) ? 1 : 2);
                }
                RelayRow newRow = new RelayRow(rowNumber);
                // Rows from the new number on move by one step, which frees the number for the new
                // row. The sort after adding puts it in list order for later Rows[index - 2]
                // lookups and the pole-stepping counts.
                foreach (RelayRow r in Rows)
                {
                    if (r.RowNumber >= rowNumber)
                    {
                        r.RowNumber += (Numbering == NumberType.Continuous) ? 1 : 2;
                    }
                }
                Rows.Add(newRow);
                Rows = Rows.OrderBy(x => x.RowNumber).ToList();
                Size++;
                return newRow;
            }

            /// <summary>
            /// Deletes the row at the 1-based position index and returns false if no row has the
            /// matching number. A multi-pole relay that covers that row is collapsed to one pole
            /// first. Barriers and row numbers change before the row is looked up, so a false
            /// result can leave them altered; the panel's DeleteRow keeps copies and restores them.
            /// </summary>
            public bool DeleteRow(int index)
            {
                int realIndex = index;
                if (Numbering != NumberType.Continuous)
                {
                    realIndex = realIndex * 2;
                    if (Numbering == NumberType.Odd)
                    {
                        realIndex--;
                    }
                }
                RelayRow subRow = IsSubRow(realIndex);
                if (subRow != null)
                {
                    subRow.Poles = 1;
                }
                int newVoltageBarrierNum = -1;
                // index-1 is the deleted row's zero-based position, and index is the position of
                // the row below it. Barriers further down move up one. A barrier just below the
                // deleted row moves up into its place, or is dropped when a barrier already stands
                // there, so two barriers never meet. A barrier just above is remembered so it can
                // be dropped if the deleted row was the last one.
                if (VoltageBarriers != null && VoltageBarriers.Count > 0)
                {
                    for (int vb = 0; vb < VoltageBarriers.Count; vb++)
                    {
                        if (VoltageBarriers[vb] > index)
                        {
                            VoltageBarriers[vb]--;
                        }
                        else if (VoltageBarriers[vb] == index)
                        {
                            if (VoltageBarriers.Contains(index - 1))
                            {
                                VoltageBarriers.RemoveAt(vb);
                                vb--;
                            }
                            else
                            {
                                VoltageBarriers[vb]--;
                            }
                        }
                        else if (VoltageBarriers[vb] == index - 1)
                        {
                            newVoltageBarrierNum = vb;
                        }
                    }
                }

                RelayRow deleteRow = null;
                int maxRowNumber = -1;

                int rowIndex = index;
                if (Numbering != NumberType.Continuous)
                {
                    rowIndex = rowIndex * 2;
                    if (Numbering == NumberType.Odd)
                    {
                        rowIndex--;
                    }
                }

                // Each row's number is compared before it is lowered, so maxRowNumber holds the
                // original last row number. Rows after the deleted one move down one step.
                foreach(RelayRow r in Rows)
                {
                    if(r.RowNumber > maxRowNumber)
                    {
                        maxRowNumber = r.RowNumber;
                    }
                    if (r.RowNumber == rowIndex)
                    {
                        deleteRow = r;
                    }
                    else if(r.RowNumber > rowIndex)
                    {
                        r.RowNumber -= (Numbering == NumberType.Continuous) ? 1 : 2;
                    }
                }
                if(deleteRow == null)
                {
                    return false;
                }
                // Deleting the last row would leave the barrier above it below every relay, so
                // that barrier is removed.
                if(deleteRow.RowNumber == maxRowNumber && newVoltageBarrierNum >= 0)
                {
                    VoltageBarriers.RemoveAt(newVoltageBarrierNum);
                }
                Rows.Remove(deleteRow);
                Size--;
                return true;
            }

            /// <summary>
            /// Swaps in the given list as is, with no copy or renumbering, and leaves Size alone.
            /// The panel's DeleteRow uses it to put back a snapshot.
            /// </summary>
            public void ResetRelays(List<RelayRow> relays)
            {
                Rows = relays;
            }

            /// <summary>
            /// Appends a row at the new last position and numbers it from Size rather than from
            /// existing rows, so the column must already be numbered without gaps. An even column
            /// growing from 3 to 4 gets row 8.
            /// </summary>
            public void ForceAddRelay()
            {
                Size++;
                int rowNumber = Size;
                if(Numbering != NumberType.Continuous)
                {
                    rowNumber *= 2;
                    if(Numbering == NumberType.Odd)
                    {
                        rowNumber--;
                    }
                }
                Rows.Add(new RelayRow(rowNumber));
            }

            /// <summary>
            /// Removes the last row in list order, collapses any relay that covered it, and drops a
            /// barrier left above it. Size is lowered first, so the new Size equals the zero-based
            /// position that such a barrier holds.
            /// </summary>
            public void ForceRemoveRelay()
            {
                if (Rows.Last() != null)
                {
                    Size--;
                    RelayRow lastRow = Rows.Last();
                    RelayRow subRow = IsSubRow(lastRow);
                    if (subRow != null)
                    {
                        subRow.Poles = 1;
                    }
                    if(VoltageBarriers != null && VoltageBarriers.Contains(Size))
                    {
                        VoltageBarriers.Remove(Size);
                    }
                    Remove(lastRow);
                }
            }

            /// <summary>
            /// Removes by object; Size is not changed.
            /// </summary>
            public bool Remove(RelayRow r)
            {
                return Rows.Remove(r);
            }

            /// <summary>
            /// r is a list index, not a row number, and Size is not changed.
            /// </summary>
            public bool Remove(int r)
            {
                if(r < Rows.Count())
                {
                    Rows.RemoveAt(r);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Size minus the poles of every row. Sub rows are rows too, so a full column of four
            /// single-pole rows has 0 space, and a 2-pole relay plus its sub row counts 2 + 1 = 3
            /// against Size.
            /// </summary>
            public int AvailableSpace {
                get {
                    int retVal = Size;
                    if(Rows != null)
                    {
                        foreach(RelayRow row in Rows)
                        {
                            retVal -= row.Poles;
                        }
                    }
                    return retVal;
                }
            }

            /// <summary>
            /// Gives the copy its own row copies and its own barrier list, or null when the source
            /// has none. Name and the other plain values come from MemberwiseClone.
            /// </summary>
            public RelayColumn DeepCopy()
            {
                RelayColumn newCol = (RelayColumn)MemberwiseClone();
                newCol.Rows = new List<RelayRow>();
                newCol.VoltageBarriers = null;
                if(VoltageBarriers != null)
                {
                    newCol.VoltageBarriers = new List<int>(VoltageBarriers);
                }
                foreach (RelayRow row in Rows)
                {
                    newCol.Rows.Add(row.DeepCopy());
                }
                return newCol;
            }

            /// <summary>
            /// Rebuilds barriers from scratch so that one stands at every change between emergency
            /// and normal relays. The flag holds true after a normal relay, and false after an
            /// emergency one or at the start. Emergency, normal, normal, emergency gives barriers
            /// at 1 and 3; the first row never gets one.
            /// </summary>
            public void AddVoltageBarrierWhereNeeded()
            {
                bool lastRelayIsEmergency = false;
                VoltageBarriers.Clear();
                int index = 0;
                foreach(RelayRow r in Rows)
                {
                    if(r.Emergency)
                    {
                        if(lastRelayIsEmergency)
                        {
                            VoltageBarriers.Add(index);
                            lastRelayIsEmergency = false;
                        }
                    }
                    else
                    {
                        if(!lastRelayIsEmergency && index > 0)
                        {
                            VoltageBarriers.Add(index);
                        }
                        lastRelayIsEmergency = true;
                    }
                    index++;
                }

            }

            /// <summary>
            /// Steps by each row's Poles, so a multi-pole relay counts once and its sub rows are
            /// skipped. This needs Rows sorted so sub rows follow their relay: poles 2,1,1 visits
            /// list entries 0 and 2.
            /// </summary>
            public int SpareCount {
                get {
                    int retVal = 0;
                    for (int i = 0; i < Rows.Count; i += Rows[i].Poles)
                    {
                        if (Rows[i].IsSpare)
                        {
                            retVal++;
                        }
                    }
                    return retVal;
                }
            }

            /// <summary>
            /// A relay is active when it is neither a space nor a spare. It uses the same pole
            /// stepping as SpareCount.
            /// </summary>
            public int ActiveCount {
                get {
                    int retVal = 0;
                    for (int i = 0; i < Rows.Count; i += Rows[i].Poles)
                    {
                        if (!Rows[i].IsSpare && !Rows[i].IsSpace)
                        {
                            retVal++;
                        }
                    }
                    return retVal;
                }
            }

            public int SpaceCount {
                get {
                    int retVal = 0;
                    for (int i = 0; i < Rows.Count; i += Rows[i].Poles)
                    {
                        if (Rows[i].IsSpace)
                        {
                            retVal++;
                        }
                    }
                    return retVal;
                }
            }

            /// <summary>
            /// Counts every relay that is not a space, spares included.
            /// </summary>
            public int RelayCount {
                get {
                    int retVal = 0;
                    for (int i = 0; i < Rows.Count; i += Rows[i].Poles)
                    {
                        if (!Rows[i].IsSpace)
                        {
                            retVal++;
                        }
                    }
                    return retVal;
                }
            }

            /// <summary>
            /// Same rule as RelayGroup.VATotalPhase; sub rows count with their own estimates.
            /// </summary>
            public int VATotalPhase(int phase)
            {
                int retVal = 0;
                foreach(RelayRow r in Rows)
                {
                    if(r.VAEstimated > 0 && r.Phase == phase)
                    {
                        retVal += r.VAEstimated;
                    }
                }
                return retVal;
            }

            public bool HasVAValues {
                get {
                    foreach (RelayRow r in Rows)
                    {
                        if (r.VAEstimated > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            /// <summary>
            /// Renumbers in current order with the column's pattern, so three rows in an odd column
            /// become 1,3,5 and in an even one 2,4,6. Lookups that compute row numbers from
            /// positions rely on this.
            /// </summary>
            public void ReNumberRows()
            {
                if(Rows != null)
                {
                    var tempRow = Rows.OrderBy(x => x.RowNumber);
                    int currentNumber = 1;
                    int numberingOffset = 1;
                    if(Numbering == NumberType.Even)
                    {
                        currentNumber = 2;
                        numberingOffset = 2;
                    }
                    else if(Numbering == NumberType.Odd)
                    {
                        numberingOffset = 2;
                    }
                    foreach(RelayRow r in tempRow)
                    {
                        r.RowNumber = currentNumber;
                        currentNumber += numberingOffset;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Null for relay panels. IsRelayBased reads only this, and Groups hands out a copy of it.
        /// </summary>
        private List<RelayGroup> _RelayGroups;
        [Browsable(true),Category("Panel")]
        public string Mounting { get; set; } = "Surface";
        [Browsable(true),DisplayName("Enclosure Dims"), Category("Panel")]
        public string Enclosure { get; set; } = "";
        [Browsable(true),Category("Panel")]
        public string Comments { get; set; } = "";
        [Browsable(false)]
        public string Catalog { get; set; } = "";
        [Browsable(true), Category("Panel")]
        public string Voltage { get; set; } = "120V Normal";
        [Browsable(true), DisplayName("Supply Circuit"), Category("Panel")]
        public string SupplyCircuit { get; set; } = "";
        [Browsable(true), Category("Panel")]
        public string Location { get; set; } = "";
        /// <summary>
        /// For relay panels, the total positions over both columns. For module panels, a limit that
        /// Resize compares with the group count.
        /// </summary>
        [Browsable(false)]
        public int MaxSize { get; set; }
        /// <summary>
        /// Column2 stays null for single-column panels, which HasTwoColumns and the panel edit
        /// methods check.
        /// </summary>
        public RelayColumn Column1 { get; set; }
        public RelayColumn Column2 { get; set; }
        /// <summary>
        /// Returns a new array on each call, so changes made through it have no effect on the
        /// panel. BackwardsCompatibilityAndCleanup removes groups through _RelayGroups for that
        /// reason.
        /// </summary>
        public RelayGroup[] Groups {
            get {
                if(_RelayGroups != null)
                {
                    return _RelayGroups.ToArray();
                }
                return null;
            }
        }
        [Browsable(false)]
        public bool IsRelayBased {
            get {
                return _RelayGroups == null;
            }
        }

        /// <summary>
        /// Which cells the schedule shows, in order. The bool constructor sets it; it stays null
        /// after the parameterless one.
        /// </summary>
        public List<ColumnTypes> Columns { get; set; }

        [Browsable(false)]
        public bool HasTwoColumns {
            get {
                if (Column1 != null && Column2 != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sums over the columns only; group channels are not counted here, unlike in VATotalPhase
        /// and HasVAValues.
        /// </summary>
        [Browsable(false)]
        [Category("Relays")]
        public int ActiveRelays {
            get {
                int retVal = 0;
                if (Column1 != null)
                {
                    retVal += Column1.ActiveCount;
                }
                if (Column2 != null)
                {
                    retVal += Column2.ActiveCount;
                }
                return retVal;
            }
        }

        [Browsable(false)]
        [Category("Relays")]
        public int SpareRelays {
            get {
                int retVal = 0;
                if (Column1 != null)
                {
                    retVal += Column1.SpareCount;
                }
                if (Column2 != null)
                {
                    retVal += Column2.SpareCount;
                }
                return retVal;
            }
        }

        [Browsable(false)]
        [Category("Relays")]
        public int SpaceAvailable {
            get {
                int retVal = 0;
                if (Column1 != null)
                {
                    retVal += Column1.SpaceCount;
                }
                if (Column2 != null)
                {
                    retVal += Column2.SpaceCount;
                }
                return retVal;
            }
        }

        [Browsable(false)]
        [Category("Relays")]
        public int RelayCount {
            get {
                int retVal = 0;
                if (Column1 != null)
                {
                    retVal += Column1.RelayCount;
                }
                if (Column2 != null)
                {
                    retVal += Column2.RelayCount;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Adds both columns and every group, so a panel holding both kinds reports all of them.
        /// </summary>
        public int VATotalPhase(int phase)
        {
            int retVal = 0;
            if(Column1 != null)
            {
                retVal += Column1.VATotalPhase(phase);
            }
            if(Column2 != null)
            {
                retVal += Column2.VATotalPhase(phase);
            }
            if(Groups != null)
            {
                foreach(RelayGroup rg in Groups)
                {
                    retVal += rg.VATotalPhase(phase);
                }
            }
            return retVal;
        }

        [Browsable(false)]
        public bool HasVAValues {
            get {
                if ((Column1 != null && Column1.HasVAValues) || (Column2 != null && Column2.HasVAValues))
                {
                    return true;
                }
                if(Groups != null)
                {
                    foreach(RelayGroup rg in Groups)
                    {
                        if (rg.HasVAValues)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        
        #region functions

        /// <summary>
        /// Sets the panel size. In a two-column relay panel, each step adds or removes one position
        /// in both columns until their sum reaches newSize, so 20 positions (10 + 10) resized to 24
        /// take two steps to 12 + 12. The direction is chosen by comparing with MaxSize. A module
        /// panel refuses to shrink below its number of groups and returns before MaxSize changes;
        /// growth is accepted.
        /// </summary>
        public void Resize(int newSize)
        {
            if (newSize <= 0)
            {
                return;
            }
            if (IsRelayBased)
            {
                if (HasTwoColumns)
                {
                    // The two columns change together, so only even sizes reach the loops.
                    if(newSize % 2 == 0)
                    {
                        if(newSize > MaxSize)
                        {
                            while (Column1.Size + Column2.Size < newSize)
                            {
                                Column1.ForceAddRelay();
                                Column2.ForceAddRelay();
                            }
                        }
                        else if(newSize < MaxSize)
                        {
                            while (Column1.Size + Column2.Size > newSize)
                            {
                                Column1.ForceRemoveRelay();
                                Column2.ForceRemoveRelay();
                            }
                        }
                    }
                }
                else
                {
                    if (newSize > MaxSize)
                    {
                        while (Column1.Size < newSize)
                        {
                            Column1.ForceAddRelay();
                        }
                    }
                    else if(newSize < MaxSize)
                    {
                        while (Column1.Size > newSize)
                        {
                            Column1.ForceRemoveRelay();
                        }
                    }
                }
            }
            else
            {
                if (newSize <= MaxSize)
                {
                    // Counts groups, not channels, so a panel of three 4-channel modules can
                    // shrink to 3.
                    int curCount = 0;
                    foreach(RelayGroup rg in Groups)
                    {
                        curCount++;
                    }
                    if (curCount > newSize)
                    {
                        return;
                    }
                }
            }
            MaxSize = newSize;
        }

        /// <summary>
        /// Fills the relay columns. A two-column panel splits size in half, with odd numbers on the
        /// left and even on the right, so 24 gives two 12-row columns numbered 1 to 23 and 2 to 24.
        /// An odd size such as 25 gives 12 + 12, and cleanup later rounds that to 13 + 13 with
        /// MaxSize 26. _RelayGroups is not touched.
        /// </summary>
        public void CreateRelayPanel(int size, bool twoColumn, string catalog)
        {
            Catalog = catalog;
            MaxSize = size;
            if (twoColumn)
            {
                Column1 = new RelayColumn(MaxSize / 2, "Left", RelayColumn.NumberType.Odd);
                Column2 = new RelayColumn(MaxSize / 2, "Right", RelayColumn.NumberType.Even);
            }
            else
            {
                Column1 = new RelayColumn(MaxSize, "n/a", RelayColumn.NumberType.Continuous);
            }
        }

        /// <summary>
        /// Only picks the shown cells; the panel's shape comes later from CreateRelayPanel or
        /// CreateGroupPanel. Module schedules show address, VA and phase cells, and relay schedules
        /// show poles, catalog, voltage, emergency and zone.
        /// </summary>
        public PanelScheduleInfo(bool moduleBased)
        {
            if(moduleBased)
            {
                Columns = new List<ColumnTypes>() { ColumnTypes.Address, ColumnTypes.Row, ColumnTypes.Line, ColumnTypes.Feed, ColumnTypes.Load, ColumnTypes.VAEstimate, ColumnTypes.VAMax, ColumnTypes.Phase };
            }
            else
            {
                Columns = new List<ColumnTypes>() { ColumnTypes.Row, ColumnTypes.Line, ColumnTypes.Feed, ColumnTypes.Poles, ColumnTypes.Catalog, ColumnTypes.Voltage, ColumnTypes.Emergency, ColumnTypes.Load, ColumnTypes.Zone };
            }
        }

        public PanelScheduleInfo()
        {
            
        }

        /// <summary>
        /// Repairs a loaded schedule and reports whether anything changed. Per column, it drops
        /// duplicate and out-of-range barriers, raises poles below 1 and turns PoleRows entries
        /// into real rows, then makes both columns half of an even MaxSize. Groups that are null or
        /// have no rows are removed, and group rows are set to one pole. If anything changed, every
        /// column and group is renumbered, so callers holding row numbers must read them again.
        /// </summary>
        public bool BackwardsCompatibilityAndCleanup()
        {
            bool somethingChanged = false;
            List<int> barrierValues = new List<int>();
            #region barriers
            if (Column1 != null)
            {
                if (Column1.VoltageBarriers != null)
                {
                    for (int i = 0; i < Column1.VoltageBarriers.Count; i++)
                    {
                        // barrierValues collects the values kept so far, so a second copy of a
                        // value is dropped.
                        if (barrierValues.Contains(Column1.VoltageBarriers[i]))
                        {
                            Column1.VoltageBarriers.RemoveAt(i);
                            i--;
                            somethingChanged = true;
                        }
                        else if (Column1.VoltageBarriers[i] >= Column1.Size || Column1.VoltageBarriers[i] < 0)
                        {
                            Column1.VoltageBarriers.RemoveAt(i);
                            i--;
                            somethingChanged = true;
                        }
                        else
                        {
                            barrierValues.Add(Column1.VoltageBarriers[i]);
                        }
                    }
                }

                // Relays is a snapshot, so rows inserted while expanding PoleRows are not visited
                // by this loop.
                if (Column1.Relays != null)
                {
                    foreach (RelayRow r in Column1.Relays)
                    {
                        if (r.Poles < 1)
                        {
                            r.Poles = 1;
                            somethingChanged = true;
                        }
                        if (r.PoleRows != null)
                        {
                            // Poles is set to 1 before inserting, so InsertRow does not treat the
                            // spots below as this relay's sub rows and places the new rows right
                            // under it. The pole count is set again after the inserts.
                            r.Poles = 1;
                            somethingChanged = true;
                            // Turns the row number into its 1-based position and adds one for the
                            // spot below: odd row 5 gives 6 / 2 + 1 = 4, and even row 6 gives 6 /
                            // 2 + 1 = 4.
                            int rowPos = r.RowNumber;
                            if (Column1.Numbering != RelayColumn.NumberType.Continuous)
                            {
                                if (rowPos % 2 == 1)
                                {
                                    rowPos++;
                                }
                                rowPos /= 2;
                            }
                            rowPos++;
                            foreach (RelayRow pole in r.PoleRows)
                            {
                                // Each old pole becomes a real row below the previous one, filled
                                // with that pole's values. The other column gets a blank row at
                                // the same position so both columns stay level, and MaxSize counts
                                // both.
                                RelayRow insertedRow = Column1.InsertRow(rowPos);
                                rowPos++;
                                MaxSize++;
                                insertedRow.CopyAttributesFrom(pole);
                                if (Column2 != null)
                                {
                                    Column2.InsertRow(rowPos - 1);
                                    MaxSize++;
                                }
                            }
                            // The relay now spans itself plus one row per old pole, through the
                            // range-checked setter.
                            r.Poles = r.PoleRows.Count + 1;
                            r.PoleRows = null;
                        }
                    }
                    // Size follows the actual row count after the inserts.
                    if (Column1.Size != Column1.Relays.Length)
                    {
                        Column1.Size = Column1.Relays.Length;
                        somethingChanged = true;
                    }
                }
            }
            if (Column2 != null)
            {
                if (Column2.VoltageBarriers != null)
                {
                    // Starts a fresh list so Column1's values do not count as duplicates here.
                    barrierValues = new List<int>();
                    for (int i = 0; i < Column2.VoltageBarriers.Count; i++)
                    {
                        if (barrierValues.Contains(Column2.VoltageBarriers[i]))
                        {
                            Column2.VoltageBarriers.RemoveAt(i);
                            i--;
                            somethingChanged = true;
                        }
                        else if (Column2.VoltageBarriers[i] >= Column2.Size || Column2.VoltageBarriers[i] < 0)
                        {
                            Column2.VoltageBarriers.RemoveAt(i);
                            i--;
                            somethingChanged = true;
                        }
                        else
                        {
                            barrierValues.Add(Column2.VoltageBarriers[i]);
                        }
                    }
                }

                if (Column2.Relays != null)
                {
                    foreach (RelayRow r in Column2.Relays)
                    {
                        if (r.Poles < 1)
                        {
                            r.Poles = 1;
                            somethingChanged = true;
                        }
                        if (r.PoleRows != null)
                        {
                            r.Poles = 1;
                            somethingChanged = true;
                            int rowPos = r.RowNumber;
                            if (Column2.Numbering != RelayColumn.NumberType.Continuous)
                            {
                                if (rowPos % 2 == 1)
                                {
                                    rowPos++;
                                }
                                rowPos /= 2;
                            }
                            rowPos++;
                            foreach (RelayRow pole in r.PoleRows)
                            {
                                RelayRow insertedRow = Column2.InsertRow(rowPos);
                                rowPos++;
                                MaxSize++;
                                insertedRow.CopyAttributesFrom(pole);
                                if (Column1 != null)
                                {
                                    Column1.InsertRow(rowPos - 1);
                                    MaxSize++;
                                }
                            }
                            r.Poles = r.PoleRows.Count + 1;
                            r.PoleRows = null;
                        }
                    }
                    if (Column2.Size != Column2.Relays.Length)
                    {
                        Column2.Size = Column2.Relays.Length;
                        somethingChanged = true;
                    }
                    if (Column1 != null)
                    {
                        // An odd total cannot be split between two columns, so it rounds up. For
                        // example, 25 becomes 26, and each column is forced to 13 rows by adding
                        // or removing rows at the end.
                        if (MaxSize % 2 == 1)
                        {
                            MaxSize++;
                            somethingChanged = true;
                        }
                        if (Column1.Size != Column2.Size || Column1.Size * 2 != MaxSize)
                        {
                            somethingChanged = true;
                            Column1.Size = MaxSize/2;
                            Column2.Size = MaxSize/2;
                            while(Column1.Relays.Length > Column1.Size)
                            {
                                Column1.ForceRemoveRelay();
                            }
                            while(Column1.Relays.Length < Column1.Size)
                            {
                                Column1.ForceAddRelay();
                            }
                            while(Column2.Relays.Length > Column2.Size)
                            {
                                Column2.ForceRemoveRelay();
                            }
                            while(Column2.Relays.Length < Column2.Size)
                            {
                                Column2.ForceAddRelay();
                            }
                        }
                    }
                }
            }
            #endregion
            #region groups
            if(Groups != null)
            {
                 // Removal waits until after the loop over the Groups copy, and goes through
                 // _RelayGroups so it takes effect.
                 List<RelayGroup> badGroupList = new List<RelayGroup>();
                foreach (RelayGroup rg in Groups)
                {
                    if (rg == null)
                    {
                        badGroupList.Add(rg);
                        somethingChanged = true;
                        continue;
                    }
                    if (rg.Rows == null)
                    {
                        badGroupList.Add(rg);
                        somethingChanged = true;
                        continue;
                    }
                    // An empty group is marked for removal but still falls through to the pole
                    // loop, which has nothing to do for it.
                    if(rg.Rows.Count <= 0)
                    {
                        badGroupList.Add(rg);
                        somethingChanged = true;
                    }
                    foreach (RelayRow row in rg.Rows)
                    {
                        // Module channels are single-pole, so any other count is reset and the old
                        // pole data is dropped.
                        if(row.Poles != 1)
                        {
                            row.Poles = 1;
                            row.PoleRows = null;
                            somethingChanged = true;
                        }
                    }
                }
                foreach(RelayGroup rg in badGroupList)
                {
                    _RelayGroups.Remove(rg);
                }
            }
            #endregion
            // Renumbering closes the gaps left by the steps above, so lookups by computed row
            // numbers work.
            if(somethingChanged)
            {
                if(Column1 != null)
                {
                    Column1.ReNumberRows();
                }
                if(Column2 != null)
                {
                    Column2.ReNumberRows();
                }
                if(Groups != null)
                {
                    foreach(RelayGroup g in Groups)
                    {
                        g.ReNumberRows();
                    }
                }
            }
            return somethingChanged;
        }

        /// <summary>
        /// Inserts a blank row below the clicked line. originalIndex is a zero-based screen index
        /// that counts barrier lines, and the loop turns it into the clicked relay's 1-based
        /// position; clicks on a barrier are refused. The row is added at the next position in
        /// every column present, so two-column panels stay level and MaxSize grows by two.
        /// </summary>
        public bool InsertRow(int originalIndex, bool wasColumn1)
        {
            RelayColumn curColumn = null;
            if (wasColumn1)
            {
                curColumn = Column1;
            }
            else
            {
                curColumn = Column2;
            }
            int vbCount = 0;
            if(curColumn != null && curColumn.VoltageBarriers != null)
            {
                vbCount = curColumn.VoltageBarriers.Count;
            }
            // Screen lines run from 0 to Size plus the barrier count, minus one.
            if (curColumn == null || originalIndex < 0 || originalIndex >= curColumn.Size + vbCount || curColumn.Relays == null)
            {
                return false;
            }
            // The column's InsertRow reads the first row's number, so an empty column is refused.
            if(curColumn.Relays.Length == 0)
            {
                return false;
            }
            bool hasScreenIndexVoltageBarrierOnIt = false;
            int actualIndex = 0;
            if (curColumn.VoltageBarriers != null && curColumn.VoltageBarriers.Count > 0)
            {
                int vbUsed = 0;
                bool lastPosHadVoltageBarrier = false;
                for (int i = 0; i <= originalIndex; i++)
                {
                    if (curColumn.VoltageBarriers.Contains(i - vbUsed) && !lastPosHadVoltageBarrier)
                    {
                        hasScreenIndexVoltageBarrierOnIt = true;
                        vbUsed++;
                        lastPosHadVoltageBarrier = true;
                    }
                    else
                    {
                        actualIndex++;
                        hasScreenIndexVoltageBarrierOnIt = false;
                        lastPosHadVoltageBarrier = false;
                    }
                }
            }
            if(actualIndex == 0)
            {
                actualIndex = originalIndex + 1;
            }

            if (hasScreenIndexVoltageBarrierOnIt)
            {
                return false;
            }
            if(Column1 != null)
            {
                // actualIndex + 1 puts the new row below the clicked relay. The column's InsertRow
                // moves it further down if that spot is inside a multi-pole relay.
                Column1.InsertRow(actualIndex + 1);
                MaxSize++;
            }
            if(Column2 != null)
            {
                Column2.InsertRow(actualIndex + 1);
                MaxSize++;
            }
            return true;
        }

        /// <summary>
        /// Deletes the clicked relay from every column present, keeping the columns level. It uses
        /// the same screen-to-relay mapping as InsertRow, and refuses barrier lines and columns
        /// with one row or fewer.
        /// </summary>
        public bool DeleteRow(int originalIndex, bool wasColumn1)
        {
            RelayColumn curColumn = null;
            if (wasColumn1)
            {
                curColumn = Column1;
            }
            else
            {
                curColumn = Column2;
            }
            int vbCount = 0;
            if (curColumn != null && curColumn.VoltageBarriers != null)
            {
                vbCount = curColumn.VoltageBarriers.Count;
            }
            if (curColumn == null || originalIndex < 0 || originalIndex >= curColumn.Size + vbCount || curColumn.Relays == null)
            {
                return false;
            }
            if (curColumn.Relays.Length <= 1)
            {
                return false;
            }
            bool hasScreenIndexVoltageBarrierOnIt = false;
            int actualIndex = 0;
            if (curColumn.VoltageBarriers != null && curColumn.VoltageBarriers.Count > 0)
            {
                int vbUsed = 0;
                bool lastPosHadVoltageBarrier = false;
                for (int i = 0; i <= originalIndex; i++)
                {
                    if (curColumn.VoltageBarriers.Contains(i - vbUsed) && !lastPosHadVoltageBarrier)
                    {
                        hasScreenIndexVoltageBarrierOnIt = true;
                        vbUsed++;
                        lastPosHadVoltageBarrier = true;
                    }
                    else
                    {
                        actualIndex++;
                        hasScreenIndexVoltageBarrierOnIt = false;
                        lastPosHadVoltageBarrier = false;
                    }
                }
            }
            if (actualIndex == 0)
            {
                actualIndex = originalIndex + 1;
            }
            if(hasScreenIndexVoltageBarrierOnIt)
            {
                return false;
            }
            // The column DeleteRow changes numbers, poles and barriers before it can fail. Each
            // column's rows are therefore deep-copied and its barriers copied first, then put back
            // if the delete reports false.
            bool succeeded = true;
            List<int> oldC1Voltage = null;
            List<int> oldC2Voltage = null;
            List<RelayRow> oldC1 = new List<RelayRow>();
            List<RelayRow> oldC2 = new List<RelayRow>();
            if (Column1 != null)
            {
                if (Column1.VoltageBarriers != null)
                {
                    oldC1Voltage = new List<int>(Column1.VoltageBarriers);
                }
                foreach (RelayRow r in Column1.Relays)
                {
                    oldC1.Add(r.DeepCopy());
                }
                succeeded = succeeded && Column1.DeleteRow(actualIndex);
                if (succeeded)
                {
                    MaxSize--;
                }
                else
                {
                    Column1.ResetRelays(oldC1);
                    Column1.VoltageBarriers = oldC1Voltage;
                    return false;
                }
            }
            if (Column2 != null)
            {
                if (Column2.VoltageBarriers != null)
                {
                    oldC2Voltage = new List<int>(Column2.VoltageBarriers);
                }
                foreach (RelayRow r in Column2.Relays)
                {
                    oldC2.Add(r.DeepCopy());
                }
                succeeded = succeeded && Column2.DeleteRow(actualIndex);
                if (succeeded)
                {
                    MaxSize--;
                }
                else
                {
                    // Column1 was already shrunk, so its rows, Size and MaxSize return to their
                    // earlier values.
                    Column2.VoltageBarriers = oldC2Voltage;
                    Column2.ResetRelays(oldC2);
                    if (Column1 != null)
                    {
                        Column1.Size++;
                        MaxSize++;
                        Column1.ResetRelays(oldC1);
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds or removes a barrier line at a click. Clicking a barrier removes it. Clicking a
        /// relay toggles the barrier just above it (value relayIndex - 1), so clicking relay 3
        /// under barrier 2 also removes that barrier. A relay that is a sub row of a multi-pole
        /// relay is refused, since a barrier there would split its poles.
        /// </summary>
        public bool ToggleVoltageBarrier(int originalIndex, bool wasColumn1)
        {
            RelayColumn curColumn = null;
            if(wasColumn1)
            {
                curColumn = Column1;
            }
            else
            {
                curColumn = Column2;
            }
            int vbCount = 0;
            if(curColumn != null && curColumn.VoltageBarriers != null)
            {
                vbCount = curColumn.VoltageBarriers.Count;
            }
            if (curColumn == null || originalIndex < 0 || originalIndex >= (curColumn.Size + vbCount) || curColumn.Relays == null)
            {
                return false;
            }
            int relayIndex = 0;
            int vbIndex = -1;

            if (curColumn.VoltageBarriers != null && curColumn.VoltageBarriers.Count > 0)
            {
                int barrierCount = 0;
                bool posWasVoltageBarrier = false;
                // Same walk as InsertRow, but it keeps the matched barrier's list index. That
                // index stays set only if the last line walked, the clicked one, is a barrier.
                for (int i = 0; i <= originalIndex; i++)
                {
                    vbIndex = curColumn.VoltageBarriers.FindIndex(x => x == (i - barrierCount));
                    if (vbIndex >= 0 && !posWasVoltageBarrier)
                    {
                        barrierCount++;
                        posWasVoltageBarrier = true;
                    }
                    else
                    {
                        relayIndex++;
                        vbIndex = -1;
                        posWasVoltageBarrier = false;
                    }
                }
            }

            if(relayIndex == 0)
            {
                relayIndex = originalIndex + 1;
            }

            if(vbIndex >= 0)
            {
                curColumn.VoltageBarriers.RemoveAt(vbIndex);
                return true;
            }

            // Converts the relay position into a row number for IsSubRow. The first of two columns
            // is odd (2p-1) and the second even (2p); a continuous single column uses the position
            // as is.
            int screenIndex = relayIndex;

            if(curColumn.Numbering != RelayColumn.NumberType.Continuous)
            {
                screenIndex *= 2;
                if(curColumn == Column1)
                {
                    screenIndex--;
                }
            }

            if (curColumn.IsSubRow(screenIndex) != null)
            {
                return false;
            }

            vbIndex = curColumn.VoltageBarriers.FindIndex(x => x == (relayIndex - 1));

            if (vbIndex >= 0)
            {
                curColumn.VoltageBarriers.RemoveAt(vbIndex);
            }
            else
            {
                curColumn.VoltageBarriers.Add(relayIndex - 1);
                curColumn.VoltageBarriers.OrderBy(x => x).ToList();
            }

            return true;
        }

        /// <summary>
        /// A group holds at most four channels; index is the 1-based number the new channel takes.
        /// </summary>
        public bool InsertChannel(int index, int groupID)
        {
            RelayGroup g = GetModule(groupID);
            if(g == null || index <= 0 || index > 4 || g.Rows == null)
            {
                return false;
            }
            if(g.Rows.Count >= 4)
            {
                return false;
            }
            return g.InsertChannel(index);
        }

        public bool DeleteChannel(int index, int groupID)
        {
            RelayGroup g = GetModule(groupID);
            if(g == null || index <= 0 || index > g.Channels || g.Rows == null)
            {
                return false;
            }
            return g.DeleteChannel(index);
        }

        /// <summary>
        /// Resets every channel whose RowNumber is listed and records the live row, not a copy,
        /// under that number. The result is true when the dictionary holds any entry, including
        /// entries it had before the call.
        /// </summary>
        public bool ClearRelaysPerGroup(int groupID, List<int> relayIndexes, ref Dictionary<int, RelayRow> clearedRelays)
        {
            if(relayIndexes == null || Groups == null)
            {
                return false;
            }
            RelayGroup g = GetModule(groupID);
            if(g == null)
            {
                return false;
            }
            if(g.Rows == null)
            {
                return false;
            }
            foreach(RelayRow gRow in g.Rows)
            {
                if(relayIndexes.Contains(gRow.RowNumber))
                {
                    gRow.Reset();
                    clearedRelays[gRow.RowNumber] = gRow;
                }
            }
            return clearedRelays.Values.Count >= 1;
        }

        /// <summary>
        /// Works like ClearRelaysPerGroup, but only the given cells return to their defaults.
        /// </summary>
        public bool ClearCellsPerGroup(int groupID, List<int> relayIndexes, HashSet<ColumnTypes> colTypes, ref Dictionary<int, RelayRow> clearedRelays)
        {
            if (relayIndexes == null || Groups == null || colTypes == null)
            {
                return false;
            }
            RelayGroup g = GetModule(groupID);
            if (g == null)
            {
                return false;
            }
            if (g.Rows == null)
            {
                return false;
            }
            foreach (RelayRow gRow in g.Rows)
            {
                if (relayIndexes.Contains(gRow.RowNumber))
                {
                    foreach (ColumnTypes colType in colTypes)
                    {
                        gRow.ClearCell(colType);
                    }
                    clearedRelays[gRow.RowNumber] = gRow;
                }
            }
            return clearedRelays.Values.Count >= 1;
        }

        /// <summary>
        /// Resets the relays at the listed screen indexes of one column, keyed in clearedRelays by
        /// screen index. Barrier lines are skipped as in InsertRow, and each relay is found by the
        /// row number expected next: it starts at 1 in Column1 and 2 in Column2 and advances by the
        /// column's step. fullRefresh turns true when a multi-pole relay is reset, because its sub
        /// rows become separate relays again.
        /// </summary>
        public bool ClearRelays(List<int> relayIndexes, bool wasColumn1, ref Dictionary<int, RelayRow> clearedRelays, ref bool fullRefresh)
        {
            fullRefresh = false;
            if(relayIndexes == null || (Column1 == null && wasColumn1) || (Column2 == null && !wasColumn1))
            {
                return false;
            }
            RelayColumn curColumn = null;
            if (wasColumn1)
            {
                curColumn = Column1;
            }
            else
            {
                curColumn = Column2;
            }
            int vbCount = 0;
            if (curColumn.VoltageBarriers != null)
            {
                vbCount = curColumn.VoltageBarriers.Count;
            }
            int totalCount = curColumn.Size + vbCount;
            int currentRelay = (curColumn == Column1) ? 1 : 2;
            bool isBarrier = false;
            bool lastPosWasBarrier = false;
            int barrierCount = 0;
            for (int i = 0; i < totalCount; i++)
            {
                isBarrier = false;
                if (curColumn.VoltageBarriers != null && !lastPosWasBarrier)
                {
                    isBarrier = curColumn.VoltageBarriers.Contains(i - barrierCount);
                }
                if (!isBarrier)
                {
                    lastPosWasBarrier = false;
                    RelayRow r = null;
                    try
                    {
                        r = curColumn.Relays.First(x => x.RowNumber == currentRelay);
                    }
                    catch
                    {

                    }
                    // A number with no row leaves r null, and currentRelay then stays the same for
                    // the next line.
                    if(r != null)
                    {
                        currentRelay += (curColumn.Numbering == RelayColumn.NumberType.Continuous) ? 1 : 2;
                        if (relayIndexes.Contains(i))
                        {
                            if(r.Poles > 1)
                            {
                                fullRefresh = true;
                            }
                            r.Reset();
                            clearedRelays[i] = r;
                        }
                    }
                }
                else
                {
                    barrierCount++;
                    lastPosWasBarrier = true;
                }
            }
            return clearedRelays.Values.Count >= 1;
        }

        /// <summary>
        /// Same walk as ClearRelays, but it clears only the given cells. A full refresh is needed
        /// only when Poles is among them on a multi-pole relay.
        /// </summary>
        public bool ClearCells(List<int> relayIndexes, HashSet<ColumnTypes> colTypes, bool wasColumn1, ref Dictionary<int, RelayRow> clearedRelays, ref bool fullRefresh)
        {
            fullRefresh = false;
            if (relayIndexes == null || colTypes == null || (Column1 == null && wasColumn1) || (Column2 == null && !wasColumn1))
            {
                return false;
            }
            RelayColumn curColumn = null;
            if (wasColumn1)
            {
                curColumn = Column1;
            }
            else
            {
                curColumn = Column2;
            }
            int vbCount = 0;
            if (curColumn.VoltageBarriers != null)
            {
                vbCount = curColumn.VoltageBarriers.Count;
            }
            int totalCount = curColumn.Size + vbCount;
            int currentRelay = (curColumn == Column1) ? 1 : 2;
            bool isBarrier = false;
            bool lastPosWasBarrier = false;
            int barrierCount = 0;
            for (int i = 0; i < totalCount; i++)
            {
                isBarrier = false;
                if (curColumn.VoltageBarriers != null && !lastPosWasBarrier)
                {
                    isBarrier = curColumn.VoltageBarriers.Contains(i - barrierCount);
                }
                if (!isBarrier)
                {
                    lastPosWasBarrier = false;
                    RelayRow r = null;
                    try
                    {
                        r = curColumn.Relays.First(x => x.RowNumber == currentRelay);
                    }
                    catch
                    {

                    }
                    if (r != null)
                    {
                        currentRelay += ((curColumn.Numbering == RelayColumn.NumberType.Continuous) ? 1 : 2);
                        if (relayIndexes.Contains(i))
                        {
                            if (r.Poles > 1 && colTypes.Contains(ColumnTypes.Poles))
                            {
                                fullRefresh = true;
                            }
                            foreach (ColumnTypes colType in colTypes)
                            {
                                r.ClearCell(colType);
                            }
                            clearedRelays[i] = r;
                        }
                    }
                }
                else
                {
                    barrierCount++;
                    lastPosWasBarrier = true;
                }
            }
            return clearedRelays.Values.Count >= 1;
        }

        /// <summary>
        /// Makes the panel module-based by creating an empty group list; the columns are left as
        /// they are.
        /// </summary>
        public void CreateGroupPanel(int size, string catalog)
        {
            Catalog = catalog;
            MaxSize = size;
            _RelayGroups = new List<RelayGroup>();
        }

        /// <summary>
        /// Adds a module with the next ID and returns it, or null when the total channels over all
        /// modules would pass 999. The first module gets ID 1, and later ones get one more than the
        /// highest ID, so IDs 1 and 3 lead to 4. The list is created before the first check, so
        /// even a refused first module makes the panel module-based. A channels value outside 1 to
        /// 4 gives an empty group that cleanup removes.
        /// </summary>
        public RelayGroup AddModule(int channels, string catalog)
        {
            if(Groups == null)
            {
                _RelayGroups = new List<RelayGroup>();
                if(channels > 999)
                {
                    return null;
                }
                RelayGroup ng = new RelayGroup(1, channels, catalog);
                _RelayGroups.Add(ng);
                return ng;
            }
            int maxID = 0;
            int channelCount = channels;
            foreach(RelayGroup g in Groups)
            {
                channelCount += g.Channels;
                if(g.ID > maxID)
                {
                    maxID = g.ID;
                }
            }
            if (channelCount <= 999)
            {
                RelayGroup ng = new RelayGroup(maxID + 1, channels, catalog);
                _RelayGroups.Add(ng);
                return ng;
            }
            return null;
        }

        /// <summary>
        /// Returns the first group with the ID, or null when there are no groups or no match.
        /// </summary>
        public RelayGroup GetModule(int id)
        {
            if(_RelayGroups != null)
            {
                return _RelayGroups.Where(x => x.ID == id).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Removes the group and returns it, or returns null when no group has the ID.
        /// </summary>
        public RelayGroup DeleteModule(int id)
        {
            RelayGroup dg = GetModule(id);
            if (dg != null)
            {
                _RelayGroups.Remove(dg);
                return dg;
            }
            return null;
        }

        /// <summary>
        /// Columns and groups are deep-copied. Plain values and the Columns list come from
        /// MemberwiseClone, so that list object is shared with the copy.
        /// </summary>
        public PanelScheduleInfo DeepCopy()
        {
            PanelScheduleInfo retVal = (PanelScheduleInfo)MemberwiseClone();
            if (Column1 != null)
            {
                retVal.Column1 = Column1.DeepCopy();
            }
            if (Column2 != null)
            {
                retVal.Column2 = Column2.DeepCopy();
            }
            if (_RelayGroups != null)
            {
                retVal._RelayGroups = new List<RelayGroup>();
                foreach (RelayGroup g in _RelayGroups)
                {
                    retVal._RelayGroups.Add(g.DeepCopy());
                }
            }
            return retVal;
        }

        /// <summary>
        /// Checks a relay's new pole count, where oldVal is the count before the change, and falls
        /// back to one pole when the relay cannot fit. The relay must be a row of Column1 or
        /// Column2; any other row is set to 1. Each row it would cover must exist and must not be
        /// multi-pole itself, so a 3-pole relay at odd row 3 needs rows 5 and 7. When the count
        /// grew, barriers that would fall between the poles are removed.
        /// </summary>
        public void ValidatePoleChange(RelayRow relay, int oldVal)
        {
            RelayColumn col = Column1;
            if(col != null)
            {
                if (col.Relays != null)
                {
                    if (!col.Relays.Contains(relay))
                    {
                        col = null;
                    }
                }
            }
            if(col == null)
            {
                col = Column2;
                if (col != null)
                {
                    if (col.Relays != null)
                    {
                        if (!col.Relays.Contains(relay))
                        {
                            col = null;
                        }
                    }
                }
            }
            if(col == null)
            {
                relay.Poles = 1;
                return;
            }
            if(relay.Poles > 1)
            {
                // Set when a covered row is missing or multi-pole; it marks a failed fit.
                bool lastPosWasBarrier = false;
                int numOffset = (col.Numbering == RelayColumn.NumberType.Continuous) ? 1 : 2;
                for (int i = numOffset; i < relay.Poles * numOffset; i += numOffset)
                {
                    RelayRow rloop = null;
                    try
                    {
                        rloop = col.Relays.First(x => x.RowNumber == (relay.RowNumber + i));
                    }
                    catch
                    {

                    }
                    if(rloop == null)
                    {
                        lastPosWasBarrier = true;
                        break;
                    }
                    if (rloop.Poles > 1)
                    {
                        lastPosWasBarrier = true;
                        break;
                    }
                }
                if(lastPosWasBarrier)
                {
                    relay.Poles = 1;
                    return;
                }
                if(relay.Poles > oldVal)
                {
                    if(col.VoltageBarriers != null)
                    {
                        for (int i = numOffset; i < relay.Poles * numOffset; i += numOffset)
                        {
                            // Turns each covered row number into the zero-based position a barrier
                            // above it would hold: odd row 5 gives 6 / 2 - 1 = 2, even row 6 gives
                            // 2, and continuous row 4 gives 3.
                            int rowNum = relay.RowNumber + i;
                            if (col.Numbering != RelayColumn.NumberType.Continuous)
                            {
                                if (rowNum % 2 == 1)
                                {
                                    rowNum++;
                                }
                                rowNum = rowNum / 2 - 1;
                            }
                            else
                            {
                                rowNum--;
                            }
                            if (col.VoltageBarriers.Contains(rowNum))
                            {
                                col.VoltageBarriers.Remove(rowNum);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
