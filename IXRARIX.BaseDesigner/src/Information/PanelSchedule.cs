/*
 * Models a panel schedule as one or two EGrid tables (LGrid, and RGrid for a second column) plus
 * descriptive text properties, and answers questions about it by finding columns through their
 * header text and reading per-row and per-column flags kept in additionalInfo ("Voltage Barrier",
 * "Pole Dependant"). A row can span several relays through its Poles value; later rows inside that
 * span have read-only pole cells, which DetermineRowPoleNumber turns into 0 so the counting
 * properties skip them. ReadOldSchedule builds the grids from a PanelScheduleInfo, and
 * ConvertToDouble, AddSpareRows and ResetRowNumbers reshape and renumber existing grids.
 * MetaInfoVersion1 registers the protobuf layout, after which OnDeserialized checks the loaded
 * grids and repairs groups and pole-cell read-only flags.
 */
using IXRARIX.BaseDesigner.Grid;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;



namespace IXRARIX.BaseDesigner.Information
{
    /// <summary>
    /// Shared state is LGrid, RGrid and the two panel-mode flags; the static helpers take a grid
    /// explicitly so they also work on grids that belong to no schedule.
    /// </summary>
    public class PanelSchedule
    {
        #region Should Serialize properties

        /// <summary>
        /// Serialized directly as protobuf member 8, so loading a file writes this field without
        /// running the setter or raising GroupPanelChanged.
        /// </summary>
        private bool _GroupPanel;
        [Browsable(true)]
        [DisplayName("Group Panel")]
        public bool GroupPanel
        {
            get
            {
                return _GroupPanel;
            }
            set
            {
                // Assigning the current value again is a no-op and raises no callback.
                if (_GroupPanel != value)
                {
                    _GroupPanel = value;
                    // Raised after the field is updated, so a handler that reads GroupPanel sees
                    // the new value; with no handler attached nothing happens.
                    GroupPanelChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Serialized directly as protobuf member 9, and ConvertToDouble also writes it directly,
        /// so neither path raises DoublePanelChanged.
        /// </summary>
        private bool _DoublePanel;
        [Browsable(true)]
        [DisplayName("Two Column Panel")]
        public bool DoublePanel
        {
            get
            {
                return _DoublePanel;
            }
            set
            {
                if (_DoublePanel != value)
                {
                    _DoublePanel = value;
                    // Same change-only rule as GroupPanel: the callback fires once per real
                    // change, after the field is set.
                    DoublePanelChanged?.Invoke();
                }
            }
        }

        #endregion

        /// <summary>
        /// Left-hand (or only) column of relays; RGrid stays null for a single-column panel, and
        /// every reader checks each grid for null before use.
        /// </summary>
        public EGrid LGrid;
        public EGrid RGrid;

        // column width constants
        public const int rowColWidth = 38;
        /// <summary>
        /// Pixel widths used as both minWidth and manualWidth when columns are built; a Fill column
        /// takes only a minWidth from here.
        /// </summary>
        public const int lineColWidth = 64;
        public const int feedColWidth = 64;
        public const int polesColWidth = 42;
        public const int voltColWidth = 64;
        public const int wattColWidth = 64;
        public const int emColWidth = 38;
        public const int voltageBarrierHeight = 4;
        public const int channelColWidth = 75;
        public const int catalogColWidth = 64;
        public const int phaseColWidth = 50;
        public const int vaEstColWidth = 50;
        public const int vaMaxColWidth = 60;
        public const int minFillColWidth = 64;
        /// <summary>
        /// Upper bound for the Poles combo entries (1 to 3), the clamp in GetRelaysFromEGrid, and
        /// the look-back window in RowIsSubPole.
        /// </summary>
        public const int MaxPoles = 3;
        /// <summary>
        /// Upper bound for the Phase combo entries, giving choices 1, 2 and 3.
        /// </summary>
        public const int MaxPhase = 3;

        /// <summary>
        /// Plain delegate fields rather than events; the property setters invoke them, and they are
        /// not serialized or copied by DeepCopy.
        /// </summary>
        public delegate void DoublePanelChangedHandler();
        public delegate void GroupPanelChangedHandler();
        public DoublePanelChangedHandler DoublePanelChanged;
        public GroupPanelChangedHandler GroupPanelChanged;

        public const int CurrentVersion = 1;

        public PanelSchedule() { }

        [Browsable(true)]
        [DisplayName("Catalog")]
        public string Catalog { get; set; } = "";

        [Browsable(true)]
        [DisplayName("Mounting")]
        public string Mounting { get; set; } = "";

        [Browsable(true)]
        [DisplayName("Enclosure Dims")]
        public string EnclosureDims { get; set; } = "";

        [Browsable(true)]
        [DisplayName("Comments")]
        public string Comments { get; set; } = "";

        [Browsable(true)]
        [DisplayName("Voltage")]
        public string Voltage { get; set; } = "";

        [Browsable(true)]
        [DisplayName("Supply Circuit")]
        public string SupplyCircuit { get; set; } = "";

        /// <summary>
        /// Private auto-property holding the group limit; serialized as member 13 under this name,
        /// so a loaded value does not pass through the clamp in MaxGroups.
        /// </summary>
        private int _MaxGroups { get; set; } = 9;

        [Browsable(true)]
        [DisplayName("Max Groups")]
        public int MaxGroups
        {
            get
            {
                return _MaxGroups;
            }
            set
            {
                // Any value below 1 is stored as 1, so 0 or -5 both give MaxGroups 1; larger
                // values are kept unchanged.
                if (value < 1)
                {
                    _MaxGroups = 1;
                    return;
                }
                _MaxGroups = value;
            }
        }

        // max number of rows per group
        private int _MaxRowsPerGroup { get; set; } = 4;

        /// <summary>
        /// Same clamp as MaxGroups: values below 1 become 1; the backing property is serialized as
        /// member 14.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Max Rows Per Group")]
        public int MaxRowsPerGroup
        {
            get
            {
                return _MaxRowsPerGroup;
            }
            set
            {
                if (value < 1)
                {
                    _MaxRowsPerGroup = 1;
                    return;
                }
                _MaxRowsPerGroup = value;
            }
        }

        
        /// <summary>
        /// Counts rows across both grids, excluding voltage-barrier rows; rows covered by a
        /// multi-pole row above still count once each.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Size")]
        public int PanelSize {
            get
            {
                int result = 0;
                if (LGrid != null)
                {
                    // Example: an LGrid of 10 rows with one barrier and an RGrid of 9 plain rows
                    // gives a size of 9 + 9 = 18.
                    result += LGrid.GetAllRows().Where(x => !RowIsVB(LGrid, x.rowIndex)).Count();
                }
                if (RGrid != null)
                {
                    result += RGrid.GetAllRows().Where(x => !RowIsVB(RGrid, x.rowIndex)).Count();
                }
                return result;
            }
        }

        //
        // this function allows us to duplicate an object without any heap issues.
        //
        public PanelSchedule DeepCopy()
        {
            // Copies every public property that has both getter and setter by reflection;
            // read-only computed properties such as PanelSize are skipped, and the delegate fields
            // are not properties, so the copy starts with no handlers attached.
            PanelSchedule result = new PanelSchedule();
            foreach (var prop in this.GetType().GetProperties())
            {
                // The name check keeps the grids out of the reflection copy; they are copied below
                // with EGrid.DeepCopy so the copy gets its own grids instead of references to
                // these.
                if (prop.CanRead && prop.CanWrite && prop.Name != "LGrid" && prop.Name != "RGrid")
                {
                    // GroupPanel and DoublePanel are copied through their setters here, but the
                    // new object has no handlers yet, so no callback runs.
                    prop.SetValue(result, prop.GetValue(this));
                }
            }
            // A null grid stays null in the copy.
            if (LGrid != null)
            {
                result.LGrid = LGrid.DeepCopy();
            }
            if (RGrid != null)
            {
                result.RGrid = RGrid.DeepCopy();
            }
            return result;
        }

        //
        // converts the data from a PanelScheduleInfo to a PanelSchedule. 
        // This method should only be necessary while the old PanelScheduleInfo is still being used, and should be
        // useless after that point.
        //
        public void ReadOldSchedule(PanelScheduleInfo oldSchedule)
        {
            // Replaces whatever grids existed with one empty left grid before reading; setting
            // DoublePanel false here raises DoublePanelChanged if it was previously true.
            LGrid = new EGrid();
            RGrid = null;
            DoublePanel = false;

            // With no old data the schedule gets the default column set (without Description),
            // empty text properties and no rows.
            if (oldSchedule == null)
            {
                // create all the columns
                CreateDefaultColumns(LGrid, false);
                
                // properties
                Catalog = "";
                Mounting = "";
                EnclosureDims = "";
                Comments = "";
                Voltage = "";
                SupplyCircuit = "";
                GroupPanel = false;
                return;
            }

            // A second grid is made only when the old schedule had two columns; setting
            // DoublePanel true raises its callback.
            if (oldSchedule.HasTwoColumns)
            {
                // create the right-side grid
                RGrid = new EGrid();
                DoublePanel = true;
            }

            // copy the properties
            Catalog = oldSchedule.Catalog ?? "";
            Mounting = oldSchedule.Mounting ?? "";
            // The old schedule calls this field Enclosure; null text fields become empty strings
            // so later code can treat them as non-null.
            EnclosureDims = oldSchedule.Enclosure ?? "";        // NOTE: properties have different names here.
            Comments = oldSchedule.Comments ?? "";
            Voltage = oldSchedule.Voltage ?? "";
            SupplyCircuit = oldSchedule.SupplyCircuit ?? "";
            // Grouping is decided by the presence of the Groups collection, not its contents: an
            // empty collection still makes a grouped panel.
            GroupPanel = oldSchedule.Groups != null;

            // Both grids receive the same column layout from oldSchedule.Columns; the set avoids
            // handling the same grid twice.
            HashSet<EGrid> grids = new HashSet<EGrid>()
            {
                LGrid
            };
            if (RGrid != null)
            {
                grids.Add(RGrid);
            }
            foreach (var grid in grids)
            {
                // create the columns and rows in each grid, and apply data
                // create the "Row" column for each grid
                ColInfo row = grid.CreateColumn(typeof(ColInfo), typeof(string), "");
                row.headerText = "Row";
                row.minWidth = rowColWidth;
                row.manualWidth = rowColWidth;
                row.headerHAlign = EGrid.HorizontalAlignments.Center;
                row.headerVAlign = EGrid.VerticalAlignments.Middle;
                row.defaultHAlign = EGrid.HorizontalAlignments.Center;
                row.defaultVAlign = EGrid.VerticalAlignments.Middle;
                row.sizeMode = EGrid.sizeModes.Manual;
                row.userCanResize = false;
                row.userCanMove = false;
                row.readOnly = true;

                // Each old column type produces one new column in the same order as the old list.
                foreach (var c in oldSchedule.Columns)
                {
                    // skip the row
                    if (c == PanelScheduleInfo.ColumnTypes.Row)
                    {
                        continue;
                    }

                    // Column class per old type: Poles uses PolesColInfo, Phase uses ComboColInfo,
                    // both VA columns use MinMaxColInfo, everything else a plain ColInfo.
                    Type colType;
                    if (c == PanelScheduleInfo.ColumnTypes.Poles)
                    {
                        colType = typeof(PolesColInfo);
                    }
                    else if (c == PanelScheduleInfo.ColumnTypes.Phase)
                    {
                        colType = typeof(ComboColInfo);
                    }
                    else if (c == PanelScheduleInfo.ColumnTypes.VAEstimate || c == PanelScheduleInfo.ColumnTypes.VAMax)
                    {
                        colType = typeof(MinMaxColInfo);
                    }
                    else
                    {
                        colType = typeof(ColInfo);
                    }

                    Type valueType;
                    object valueDefault;
                    // Value types: Poles, Phase and both VA columns hold uint with default 1,
                    // Emergency holds bool false, the rest hold strings defaulting to "".
                    if (c == PanelScheduleInfo.ColumnTypes.Poles || c == PanelScheduleInfo.ColumnTypes.Phase)
                    {
                        valueType = typeof(uint);
                        valueDefault = (uint)1;
                    }
                    else if (c == PanelScheduleInfo.ColumnTypes.VAEstimate || c == PanelScheduleInfo.ColumnTypes.VAMax)
                    {
                        valueType = typeof(uint);
                        valueDefault = (uint)1;
                    }
                    else if (c == PanelScheduleInfo.ColumnTypes.Emergency)
                    {
                        valueType = typeof(bool);
                        valueDefault = false;
                    }
                    else
                    {
                        valueType = typeof(string);
                        valueDefault = "";
                    }

                    // Every imported column except Row is movable; the default passed here can be
                    // overridden in the switch below, as Catalog ("SPACE") and Load ("SPARE") do.
                    ColInfo col = grid.CreateColumn(colType, valueType, valueDefault);
                    col.userCanMove = true;

                    // Fills the combo choices 1..3 for a Phase column, and for a Poles column too
                    // if PolesColInfo is a ComboColInfo; each entry pairs the number's text with
                    // the uint itself.
                    ComboColInfo combo = col as ComboColInfo;
                    if (combo != null)
                    {
                        int maxValue = c == PanelScheduleInfo.ColumnTypes.Poles ? MaxPoles : MaxPhase;
                        
                        // populate the combo boxes
                        combo.comboValues = new List<(string, object)>();
                        for (uint i = 1; i <= maxValue; i++)
                        {
                            combo.comboValues.Add((i.ToString(), i));
                        }
                    }

                    // The VA columns get a uint range of 0 to 9999 on the column object.
                    MinMaxColInfo rng = col as MinMaxColInfo;
                    if (rng != null)
                    {
                        rng.min = (uint)0;
                        rng.max = (uint)9999;
                    }

                    // The header text set in each case is the key that AddRowsFromOldPanel and the
                    // static helpers use to find columns, so renaming a header changes which data
                    // lands in it and which checks see it.
                    switch (c)
                    {
                        case PanelScheduleInfo.ColumnTypes.Address:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = PanelSchedule.channelColWidth;
                            col.manualWidth = PanelSchedule.channelColWidth;
                            col.headerText = "Ch Address";
                            // "Pole Dependant" marks columns read by ColumnIsSubPole and
                            // ColumnIsPoleDependant; here Feed and Line are the imported columns
                            // without it.
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                        case PanelScheduleInfo.ColumnTypes.Catalog:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = PanelSchedule.catalogColWidth;
                            col.manualWidth = PanelSchedule.catalogColWidth;
                            col.headerText = "Catalog";
                            // New rows in a Catalog column start as "SPACE", which is exactly what
                            // RowIsSpace looks for.
                            col.defaultValue = "SPACE";
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                        case PanelScheduleInfo.ColumnTypes.Emergency:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Center;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = false;
                            col.minWidth = PanelSchedule.emColWidth;
                            col.manualWidth = PanelSchedule.emColWidth;
                            col.headerText = "EM";
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                        case PanelScheduleInfo.ColumnTypes.Feed:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = feedColWidth;
                            col.manualWidth = feedColWidth;
                            col.headerText = "Feed";
                            break;
                        case PanelScheduleInfo.ColumnTypes.Line:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = lineColWidth;
                            col.manualWidth = lineColWidth;
                            col.headerText = "Line";
                            break;
                        case PanelScheduleInfo.ColumnTypes.Load:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            // Load fills the remaining width, so it has a minimum width but no
                            // manual width.
                            col.sizeMode = EGrid.sizeModes.Fill;
                            col.minWidth = wattColWidth;
                            col.headerText = "Load";
                            // New rows in a Load column start as "SPARE", which is exactly what
                            // RowIsSpare looks for.
                            col.defaultValue = "SPARE";
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                        case PanelScheduleInfo.ColumnTypes.Phase:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = PanelSchedule.phaseColWidth;
                            col.manualWidth = PanelSchedule.phaseColWidth;
                            col.headerText = "Phase";
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                        case PanelScheduleInfo.ColumnTypes.Poles:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = polesColWidth;
                            col.manualWidth = polesColWidth;
                            col.headerText = "Poles";
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                        case PanelScheduleInfo.ColumnTypes.VAEstimate:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = vaEstColWidth;
                            col.manualWidth = vaEstColWidth;
                            col.headerText = "VA Est";
                            col.additionalInfo.Add("Pole Dependant", true);
                            // Extra validation hints for the VA Est column: integers from 0 up to
                            // int.MaxValue.
                            col.additionalInfo.Add("Number Type", "Integers");
                            col.additionalInfo.Add("Min Value", 0);
                            col.additionalInfo.Add("Max Value", int.MaxValue);
                            break;
                        case PanelScheduleInfo.ColumnTypes.VAMax:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = vaMaxColWidth;
                            col.manualWidth = vaMaxColWidth;
                            col.headerText = "VA Max";
                            col.additionalInfo.Add("Pole Dependant", true);
                            col.additionalInfo.Add("Number Type", "Integers");
                            col.additionalInfo.Add("Min Value", 0);
                            col.additionalInfo.Add("Max Value", int.MaxValue);
                            break;
                        case PanelScheduleInfo.ColumnTypes.Voltage:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            col.sizeMode = EGrid.sizeModes.Manual;
                            col.userCanResize = true;
                            col.minWidth = voltColWidth;
                            col.manualWidth = voltColWidth;
                            col.headerText = "Voltage";
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                        case PanelScheduleInfo.ColumnTypes.Zone:
                            col.headerHAlign = EGrid.HorizontalAlignments.Center;
                            col.headerVAlign = EGrid.VerticalAlignments.Middle;
                            col.defaultHAlign = EGrid.HorizontalAlignments.Left;
                            col.defaultVAlign = EGrid.VerticalAlignments.Middle;
                            // Zone also fills leftover width; with Load this gives two Fill
                            // columns that share the spare space.
                            col.sizeMode = EGrid.sizeModes.Fill;
                            col.minWidth = minFillColWidth;
                            col.headerText = "Zone";
                            col.additionalInfo.Add("Pole Dependant", true);
                            break;
                    }
                }

                // create the rows for this grid
                if (GroupPanel)
                {
                    // add the rows in as groups
                    if (oldSchedule.Groups != null)
                    {
                        // Each grid processed by the outer loop receives the rows of every group,
                        // numbered on from whatever rows that grid already holds.
                        foreach (var group in oldSchedule.Groups)
                        {
                            List<RowInfo> addedRows = AddRowsFromOldPanel(oldSchedule, group.Rows, grid);
                            // Only groups that produced at least one row become a grid group; it
                            // starts at the first new row, spans all rows just added, is created
                            // as a PanelGroupInfo and takes its name from the old group's Catalog.
                            if (addedRows.Count > 0)
                            {
                                (grid.GroupRows(addedRows[0].rowIndex, (uint)addedRows.Count, out _, typeof(PanelGroupInfo)) as PanelGroupInfo).name = group.Catalog;
                            }
                        }
                    }
                }
                else
                {
                    // Ungrouped panels map the left grid to Column1 and the right grid to Column2;
                    // a missing old column leaves that grid without rows.
                    if (grid == LGrid)
                    {
                        if (oldSchedule.Column1 != null)
                        {
                            AddRowsFromOldPanel(oldSchedule, oldSchedule.Column1.Relays, grid);
                        }
                    }
                    else
                    {
                        if (oldSchedule.Column2 != null)
                        {
                            AddRowsFromOldPanel(oldSchedule, oldSchedule.Column2.Relays, grid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one row per non-null relay, fills each cell by matching the column header,
        /// numbers the Row cell, and for ungrouped panels inserts voltage-barrier rows; returns
        /// only the relay rows it created, never barrier rows.
        /// </summary>
        private List<RowInfo> AddRowsFromOldPanel(PanelScheduleInfo oldSchedule, ICollection<PanelScheduleInfo.RelayRow> relays, EGrid eg)
        {
            List<RowInfo> result = new List<RowInfo>();

            // Null relays or a null grid add nothing and return an empty list.
            if (relays == null || eg == null)
            {
                return result;
            }

            // count the number of non-Voltage Barrier rows that exist
            int numRows = 0;
            // Counts rows already in the grid that are not barriers, so numbering continues across
            // repeated calls, e.g. one call per group; a row whose barrier flag is not a bool
            // counts as a normal row, matching RowIsVB.
            foreach (var r in eg.GetAllRows())
            {
                if (r.additionalInfo.ContainsKey("Voltage Barrier"))
                {
                    if (r.additionalInfo["Voltage Barrier"] is bool barrier)
                    {
                        if (!barrier)
                        {
                            numRows++;
                        }
                    }
                    else
                    {
                        numRows++;
                    }
                }
                else
                {
                    numRows++;
                }
            }

            // Null relay entries are skipped and do not use up a row number.
            foreach (var row in relays)
            {
                if (row != null)
                {
                    var newRow = eg.CreateRow();
                    result.Add(newRow);

                    foreach (var col in eg.GetAllColumns())
                    {
                        // populate the data.
                        object dataVal = null;
                        // Headers not listed here, such as "Wattage", receive null.
                        switch (col.headerText)
                        {
                            case "Catalog":
                                dataVal = row.Catalog;
                                break;
                            case "Line":
                                dataVal = row.Line;
                                break;
                            case "Feed":
                                dataVal = row.Feed;
                                break;
                            case "Poles":
                                // Poles, VA and Phase values are converted to uint to match the
                                // uint value type given to those columns in ReadOldSchedule.
                                dataVal = (uint)row.Poles;
                                break;
                            case "Voltage":
                                dataVal = row.Voltage;
                                break;
                            case "VA Est":
                                dataVal = (uint)row.VAEstimated;
                                break;
                            case "VA Max":
                                dataVal = (uint)row.VAMax;
                                break;
                            case "Row":
                                // numRows is the number of relay rows already in this grid, so
                                // numbering depends only on which grid and whether the panel is
                                // double.
                                if (eg == LGrid)
                                {
                                    // use odds if there is only one column
                                    if (this.DoublePanel)
                                    {
                                        // Two-column left grid takes odd numbers: with numRows 3
                                        // this row is "7"; a single-column panel instead counts 1,
                                        // 2, 3, so the same numRows gives "4".
                                        dataVal = ((numRows * 2) + 1).ToString();
                                    }
                                    else
                                    {
                                        dataVal = (numRows + 1).ToString();
                                    }
                                }
                                else
                                {
                                    // The right grid always takes even numbers: numRows 3 gives
                                    // "8", pairing with "7" on the left.
                                    dataVal = ((numRows * 2) + 2).ToString();
                                }
                                break;
                            case "Ch Address":
                                dataVal = row.ChannelAddress;
                                break;
                            case "EM":
                                dataVal = row.Emergency;
                                break;
                            case "Phase":
                                dataVal = (uint)row.Phase;
                                break;
                            case "Load":
                                dataVal = row.Load;
                                break;
                            case "Zone":
                                dataVal = row.Zone;
                                break;
                        }
                        eg.SetCellValue(col.colIndex, newRow.rowIndex, dataVal, true);
                    }

                    // update counter
                    numRows++;

                    // add voltage barriers where needed.
                    if (oldSchedule.Groups == null)
                    {
                        // Barrier rows are added only for ungrouped panels; after the increment
                        // numRows equals the relays placed so far, so a VoltageBarriers entry of 4
                        // puts a barrier directly after the 4th relay of that column.
                        PanelScheduleInfo.RelayColumn thisCol = (eg == this.LGrid) ? oldSchedule.Column1 : oldSchedule.Column2;
                        if (thisCol.VoltageBarriers != null && thisCol.VoltageBarriers.Contains(numRows))
                        {
                            var vbRow = eg.CreateRow();
                            // A barrier is one row whose first cell is emptied and merged across
                            // every column; if the cell is missing or the merge fails the row is
                            // deleted again so no half-built barrier remains.
                            var vbCell = eg.GetCell(0, vbRow.rowIndex);
                            if (vbCell == null)
                            {
                                eg.DeleteRow(vbRow, true);
                            }
                            else
                            {
                                vbCell.value = "";
                                if (!eg.MergeCell(vbCell, (uint)eg.ColumnsCount(), 1, out _, true, true))
                                {
                                    eg.DeleteRow(vbRow, true);
                                }
                                else
                                {
                                    // The flag written here is what RowIsVB, PanelSize and the
                                    // row-numbering code use to skip barrier rows.
                                    vbRow.additionalInfo.Add("Voltage Barrier", true);
                                    vbRow.readOnly = true;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        //
        // function to create the default set of columns on a panel schedule. This should only change when the panel information changes
        // to a panel with a different number of default columns. Currently, all PanelSchedules have the same default columns,
        // and all columns default values are assigned in CreateDefaultColumn.
        //
        public void CreateDefaultColumns(EGrid eg, bool includeDescription)
        {
            // Builds the standard layout in a fixed order, Row first; each name goes through
            // CreateDefaultColumn, and calling this on a grid that already has these columns adds
            // a second set.
            CreateDefaultColumn("Row", eg);
            CreateDefaultColumn("Line", eg);
            CreateDefaultColumn("Feed", eg);
            CreateDefaultColumn("Poles", eg);
            CreateDefaultColumn("Voltage", eg);
            CreateDefaultColumn("Wattage", eg);
            CreateDefaultColumn("EM", eg);
            CreateDefaultColumn("Zone", eg);
            CreateDefaultColumn("Load", eg);
            if (includeDescription)
            {
                // Description is the only optional column and is always placed last.
                CreateDefaultColumn("Description", eg);
            }
        }

        //
        // this function creates a columns of the specified type. This is a major work in progress, and will likely only support a few
        // basic columns, or a limited set of paramters for complex columns.
        //
        // NOTE: Not all columns are implemented! If a column type is not supported, false is returned.
        //
        // Supported columns:
        //      Row
        //      Line
        //      Feed
        //      Poles
        //      Voltage
        //      Wattage
        //      EM
        //      Zone
        //      Load
        //      Phase
        //      VA Est
        //      VA Max
        //      Description
        //      Catalog
        //
        public bool CreateDefaultColumn(string colType, EGrid eg)
        {
            // Creates one column chosen by its header name and returns true, or returns false and
            // creates nothing for a name with no case; names are matched exactly, including case.
            switch (colType)
            {
                case "Row":
                    {
                        // create the row column
                        var row = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        // Same settings as the Row column made in ReadOldSchedule: read-only,
                        // fixed width, cannot be moved or resized.
                        row.headerText = "Row";
                        row.minWidth = rowColWidth;
                        row.manualWidth = rowColWidth;
                        row.headerHAlign = EGrid.HorizontalAlignments.Center;
                        row.headerVAlign = EGrid.VerticalAlignments.Middle;
                        row.defaultHAlign = EGrid.HorizontalAlignments.Center;
                        row.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        row.sizeMode = EGrid.sizeModes.Manual;
                        row.userCanResize = false;
                        row.userCanMove = false;
                        row.readOnly = true;
                        return true;
                    }
                case "Line":
                    {
                        var line = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        line.headerText = "Line";
                        line.minWidth = lineColWidth;
                        line.manualWidth = lineColWidth;
                        line.headerHAlign = EGrid.HorizontalAlignments.Center;
                        line.headerVAlign = EGrid.VerticalAlignments.Middle;
                        line.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        line.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        line.sizeMode = EGrid.sizeModes.Manual;
                        line.userCanResize = true;
                        return true;
                    }
                case "Feed":
                    {
                        var feed = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        feed.headerText = "Feed";
                        feed.minWidth = feedColWidth;
                        feed.manualWidth = feedColWidth;
                        feed.headerHAlign = EGrid.HorizontalAlignments.Center;
                        feed.headerVAlign = EGrid.VerticalAlignments.Middle;
                        feed.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        feed.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        feed.sizeMode = EGrid.sizeModes.Manual;
                        feed.userCanResize = true;
                        feed.userCanMove = true;
                        return true;
                    }
                case "Poles":
                    {
                        // Unlike ReadOldSchedule, Poles is built here explicitly as PolesColInfo
                        // with uint choices 1..3 and default 1; DetermineRowPoleNumber finds this
                        // column by its type, not its header.
                        var poles = eg.CreateColumn(typeof(PolesColInfo), typeof(uint), (uint)1) as PolesColInfo;
                        poles.comboValues = new List<(string, object)>();
                        for (uint i = 1; i <= MaxPoles; i++)
                        {
                            poles.comboValues.Add((i.ToString(), i));
                        }
                        poles.headerText = "Poles";
                        poles.additionalInfo.Add("Pole Dependant", true);
                        poles.minWidth = polesColWidth;
                        poles.manualWidth = polesColWidth;
                        poles.headerHAlign = EGrid.HorizontalAlignments.Center;
                        poles.headerVAlign = EGrid.VerticalAlignments.Middle;
                        poles.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        poles.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        poles.sizeMode = EGrid.sizeModes.Manual;
                        poles.userCanResize = true;
                        poles.userCanMove = true;
                        return true;
                    }
                case "Voltage":
                    {
                        var volt = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        volt.headerText = "Voltage";
                        volt.additionalInfo.Add("Pole Dependant", true);
                        volt.minWidth = voltColWidth;
                        volt.manualWidth = voltColWidth;
                        volt.headerHAlign = EGrid.HorizontalAlignments.Center;
                        volt.headerVAlign = EGrid.VerticalAlignments.Middle;
                        volt.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        volt.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        volt.sizeMode = EGrid.sizeModes.Manual;
                        volt.userCanResize = true;
                        volt.userCanMove = true;
                        return true;
                    }
                case "Wattage":
                    {
                        var watt = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        watt.headerText = "Wattage";
                        watt.additionalInfo.Add("Pole Dependant", true);
                        watt.minWidth = wattColWidth;
                        watt.manualWidth = wattColWidth;
                        watt.headerHAlign = EGrid.HorizontalAlignments.Center;
                        watt.headerVAlign = EGrid.VerticalAlignments.Middle;
                        watt.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        watt.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        watt.sizeMode = EGrid.sizeModes.Manual;
                        watt.userCanResize = true;
                        watt.userCanMove = true;
                        return true;
                    }
                case "EM":
                    {
                        // EM holds a bool defaulting to false; no sizeMode is assigned, so it
                        // keeps whatever mode CreateColumn gives it.
                        var em = eg.CreateColumn(typeof(ColInfo), typeof(bool), false);
                        em.headerText = "EM";
                        em.additionalInfo.Add("Pole Dependant", true);
                        em.minWidth = emColWidth;
                        em.manualWidth = emColWidth;
                        em.headerHAlign = EGrid.HorizontalAlignments.Center;
                        em.headerVAlign = EGrid.VerticalAlignments.Middle;
                        em.defaultHAlign = EGrid.HorizontalAlignments.Center;
                        em.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        em.userCanResize = false;
                        em.userCanMove = true;
                        return true;
                    }
                case "Load":
                    {
                        var load = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        load.headerText = "Load";
                        // "SPARE" as default means a newly created row is treated as spare by
                        // RowIsSpare as long as it has at least one pole.
                        load.defaultValue = "SPARE";
                        load.additionalInfo.Add("Pole Dependant", true);
                        load.headerHAlign = EGrid.HorizontalAlignments.Center;
                        load.headerVAlign = EGrid.VerticalAlignments.Middle;
                        load.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        load.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        load.sizeMode = EGrid.sizeModes.Fill;
                        load.minWidth = wattColWidth;
                        load.userCanMove = true;
                        return true;
                    }
                case "Description":
                    {
                        var desc = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        desc.headerText = "Description";
                        desc.defaultValue = "";
                        desc.additionalInfo.Add("Pole Dependant", true);
                        desc.headerHAlign = EGrid.HorizontalAlignments.Center;
                        desc.headerVAlign = EGrid.VerticalAlignments.Middle;
                        desc.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        desc.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        desc.sizeMode = EGrid.sizeModes.Fill;
                        desc.minWidth = wattColWidth;
                        desc.userCanMove = true;
                        return true;
                    }
                case "Catalog":
                    {
                        var catalog = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        catalog.headerText = "Catalog";
                        // "SPACE" as default means a newly created row is treated as space by
                        // RowIsSpace; when this column is absent, RowIsSpace falls back to the
                        // Load column.
                        catalog.defaultValue = "SPACE";
                        catalog.additionalInfo.Add("Pole Dependant", true);
                        catalog.headerHAlign = EGrid.HorizontalAlignments.Center;
                        catalog.headerVAlign = EGrid.VerticalAlignments.Middle;
                        catalog.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        catalog.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        catalog.sizeMode = EGrid.sizeModes.Manual;
                        // Minimum width comes from wattColWidth and manual width from
                        // catalogColWidth; both are 64.
                        catalog.minWidth = wattColWidth;
                        catalog.manualWidth = catalogColWidth;
                        catalog.userCanResize = true;
                        catalog.userCanMove = true;
                        return true;
                    }
                case "Zone":
                    {
                        var zone = eg.CreateColumn(typeof(ColInfo), typeof(string), "");
                        zone.headerText = "Zone";
                        zone.defaultValue = "";
                        zone.additionalInfo.Add("Pole Dependant", true);
                        zone.headerHAlign = EGrid.HorizontalAlignments.Center;
                        zone.headerVAlign = EGrid.VerticalAlignments.Middle;
                        zone.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        zone.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        zone.sizeMode = EGrid.sizeModes.Fill;
                        zone.minWidth = wattColWidth;
                        zone.userCanMove = true;
                        return true;
                    }
                case "Phase":
                    {
                        // Phase is a combo of uint 1..3 defaulting to 1, the same choices
                        // ReadOldSchedule gives imported Phase columns.
                        var phase = eg.CreateColumn(typeof(ComboColInfo), typeof(uint), (uint)1) as ComboColInfo;
                        phase.comboValues = new List<ValueTuple<string, object>>();
                        for (uint i = 1; i <= MaxPhase; i++)
                        {
                            phase.comboValues.Add((i.ToString(), i));
                        }
                        phase.headerText = "Phase";
                        phase.defaultValue = (uint)1;
                        phase.additionalInfo.Add("Pole Dependant", true);
                        phase.headerHAlign = EGrid.HorizontalAlignments.Center;
                        phase.headerVAlign = EGrid.VerticalAlignments.Middle;
                        phase.defaultHAlign = EGrid.HorizontalAlignments.Left;
                        phase.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        phase.sizeMode = EGrid.sizeModes.Manual;
                        phase.minWidth = phaseColWidth;
                        phase.manualWidth = phaseColWidth;
                        phase.userCanResize = true;
                        phase.userCanMove = true;
                        return true;
                    }
                case "VA Est":
                    {
                        // Here VA Est is a plain int column defaulting to 0, while ReadOldSchedule
                        // makes a uint MinMaxColInfo; the VA readers parse the cell's text, so
                        // both value types are read.
                        var minMax = eg.CreateColumn(typeof(ColInfo), typeof(int), 0);
                        minMax.headerText = "VA Est";
                        minMax.minWidth = vaEstColWidth;
                        minMax.manualWidth = vaEstColWidth;
                        minMax.headerHAlign = EGrid.HorizontalAlignments.Center;
                        minMax.headerVAlign = EGrid.VerticalAlignments.Middle;
                        minMax.defaultHAlign = EGrid.HorizontalAlignments.Center;
                        minMax.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        minMax.userCanResize = false;
                        minMax.userCanMove = true;
                        return true;
                    }
                case "VA Max":
                    {
                        var minMax = eg.CreateColumn(typeof(ColInfo), typeof(int), 0);
                        minMax.headerText = "VA Max";
                        minMax.minWidth = vaMaxColWidth;
                        minMax.manualWidth = vaMaxColWidth;
                        minMax.headerHAlign = EGrid.HorizontalAlignments.Center;
                        minMax.headerVAlign = EGrid.VerticalAlignments.Middle;
                        minMax.defaultHAlign = EGrid.HorizontalAlignments.Center;
                        minMax.defaultVAlign = EGrid.VerticalAlignments.Middle;
                        minMax.userCanResize = false;
                        minMax.userCanMove = true;
                        return true;
                    }
                default:
                    break;
            }

            // Reached only for names without a case above.
            return false;
        }

        //
        // these functions are out of date, but are used in some unit tests and possibly code that has not been updated.
        // A rewrite of these with more robustness (such as using Pole or 480V for spare) would be useful before removing the old FormatPanel.
        //
        public static bool RowIsSpare(EGrid eg, uint rowIndex)
        {
            // A null grid, a missing Load column or a missing cell all give false rather than
            // throwing.
            if (eg == null)
            {
                return false;
            }
            // there is no "Load" column, or if there isn't a load column, the check no longer makes sense
            var col = eg.GetAllColumns().FirstOrDefault(x => x.headerText?.ToLowerInvariant() == "load");
            if (col == null)
            {
                return false;
            }

            // the cell does not exist, or the cell value is not text
            var cell = eg.GetCell(col.colIndex, rowIndex);
            if (cell == null)
            {
                return false;
            }

            // The whole text must equal "spare" ignoring case, so "Spare" matches but "SPARE 20A"
            // does not; rows whose poles cell is read-only give 0 poles and so never count as
            // spare.
            if (cell.value is string str)
            {
                // two things need to happen for a row to count as spare:
                // 1.a the load column must have "spare" in it. We don't case about case since it may have been entered by humans.
                // 2. there must be more than zero poles. This isn't standard code, but is an optimization to prevent poop poles input. It might cause problem if something is drawn in a schedule with zero poles, 
                //           but that seems unlikely unless someone is gaming to break the system. We allow that to keep the code simple.
                return str?.ToLowerInvariant() == "spare" && DetermineRowPoleNumber(eg, rowIndex) > 0;
            }
            return false;
        }

        /// <param name="rowIndex">index of row to look at</param>
        /// <returns>true if the row with the given index is a space row</returns>
        public static bool RowIsSpace(EGrid eg, uint rowIndex)
        {
            // Same checks as RowIsSpare but looking for "space"; a null grid or no usable column
            // gives false.
            if (eg == null)
            {
                return false;
            }
            // use the "Catalog" column, or the "Load" column if there is no catalog column
            var col = eg.GetAllColumns().FirstOrDefault(x => x.headerText?.ToLowerInvariant() == "catalog");
            // Catalog is preferred; only when no Catalog header exists is Load checked for the
            // word "space".
            if (col == null)
            {
                col = eg.GetAllColumns().FirstOrDefault(x => x.headerText?.ToLowerInvariant() == "load");
                if (col == null)
                {
                    return false;
                }
            }

            // the cell does not exist, or the cell value is not text
            var cell = eg.GetCell(col.colIndex, rowIndex);
            if (cell == null)
            {
                return false;
            }

            // Non-string cell values, such as a null value, are never treated as space.
            if (cell.value is string str)
            {
                // two things need to happen for a row to count as space:
                // 1.a the column must have "space" in it. We don't case about case since it may have been entered by humans.
                // 2. there must be more than zero poles. This isn't standard code, but is an optimization to prevent poop poles input. It might cause problem if something is drawn in a schedule with zero poles, 
                //           but that seems unlikely unless someone is gaming to break the system. We allow that to keep the code simple.
                return str?.ToLowerInvariant() == "space" && DetermineRowPoleNumber(eg, rowIndex) > 0;
            }
            return false;
        }

        /// <summary>
        /// Looks the row up by index and applies the flag check below; an index with no row gives
        /// false.
        /// </summary>
        public static bool RowIsVB(EGrid eg, uint rowIndex)
        {
            if (eg == null)
            {
                return false;
            }
            return RowIsVB(eg.GetRow(rowIndex));
        }

        /// <summary>
        /// A row is a barrier only when its additionalInfo holds "Voltage Barrier" with the bool
        /// value true; a missing key, a null dictionary or a non-bool value all give false.
        /// </summary>
        public static bool RowIsVB(RowInfo row)
        {
            if (row == null)
            {
                return false;
            }
            if (row.additionalInfo == null)
            {
                return false;
            }
            if (row.additionalInfo.ContainsKey("Voltage Barrier"))
            {
                if (row.additionalInfo["Voltage Barrier"] is bool value)
                {
                    return value;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks the column up by index and applies the flag check below.
        /// </summary>
        public static bool ColumnIsSubPole(EGrid eg, uint colIndex)
        {
            if (eg == null)
            {
                return false;
            }
            return ColumnIsSubPole(eg.GetColumn(colIndex));
        }

        /// <summary>
        /// True only when "Pole Dependant" is stored as bool true; all columns built in this class
        /// set it except Row, Line and Feed.
        /// </summary>
        public static bool ColumnIsSubPole(ColInfo col)
        {
            if (col == null)
            {
                return false;
            }
            if (col.additionalInfo == null)
            {
                return false;
            }
            if (col.additionalInfo.ContainsKey("Pole Dependant"))
            {
                if (col.additionalInfo["Pole Dependant"] is bool value)
                {
                    return value;
                }
            }
            return false;
        }

        /// <summary>
        /// A row is a sub-pole when some row above it has enough poles to reach it; a row's span
        /// runs from its own index through index + poles - 1.
        /// </summary>
        public static bool RowIsSubPole(EGrid eg, uint rowIndex)
        {
            if (eg == null)
            {
                return false;
            }
            // Only the MaxPoles - 1 rows directly above can reach this row. Example: rowIndex 7
            // checks rows 5 and 6; if row 5 has 3 poles, 3 + 5 - 1 = 7 reaches row 7, so it is a
            // sub-pole.
            for (int i = Math.Max(0, ((int)rowIndex - MaxPoles) + 1); i < rowIndex; i++)
            {
                // Near the top of the grid the window starts at row 0. For rowIndex 0 the loop
                // does not run.
                var row = eg.GetRow((uint)i);
                if (row != null)
                {
                    // Covered rows report 0 poles, so they never extend a span themselves; with no
                    // Poles column every row reports 1 pole and no row is a sub-pole.
                    if (PanelSchedule.DetermineRowPoleNumber(eg, row.rowIndex) + row.rowIndex - 1 >= rowIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A row counts as active when it is not spare, not space, not a barrier and has at least
        /// one pole; rows with a read-only poles cell fail the last test.
        /// </summary>
        public static bool RowIsActive(EGrid eg, uint rowIndex)
        {
            return !RowIsSpare(eg, rowIndex) && !RowIsSpace(eg, rowIndex) && !RowIsVB(eg, rowIndex) && PanelSchedule.DetermineRowPoleNumber(eg, rowIndex) > 0;
        }

        /// <summary>
        /// Same rule as ColumnIsSubPole, reached through the column index; a missing column gives
        /// false.
        /// </summary>
        public static bool ColumnIsPoleDependant(EGrid eg, uint colIndex)
        {
            if (eg == null)
            {
                return false;
            }
            var col = eg.GetColumn(colIndex);
            if (col == null)
            {
                return false;
            }
            if (col.additionalInfo == null)
            {
                return false;
            }
            if (col.additionalInfo.ContainsKey("Pole Dependant"))
            {
                if (col.additionalInfo["Pole Dependant"] is bool value)
                {
                    return value;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns how many relays a row occupies: 0 for a null grid, a missing cell, a read-only
        /// cell or a non-uint value, otherwise the uint in the row's poles cell.
        /// </summary>
        public static int DetermineRowPoleNumber(EGrid eg, uint rowIndex)
        {
            if (eg == null)
            {
                return 0;
            }

            // get the pole column.
            var col = eg.GetAllColumns().FirstOrDefault(x => x is PolesColInfo) as PolesColInfo;
            // Grids without a PolesColInfo column treat every row as exactly one relay.
            if (col == null)
            {
                // this isn't really a valid column...
                // however, for palcakation panels (and maybe some others), there isn't a pole column. Since we always will have 1 relay there, return that.
                return 1;
            }

            // The cell is read from the first column whose type is PolesColInfo, whatever its
            // header says.
            var cell = eg.GetCell(col.colIndex, rowIndex);
            if (cell == null)
            {
                return 0;
            }

            // Read-only pole cells belong to rows covered by a multi-pole row above (see
            // FixReadonlyForPoleCells), so they count as 0 and no relay is counted twice.
            if (cell.readOnly)
            {
                return 0;
            }

            // Only uint values are accepted; an int stored in the cell gives 0 here, although
            // GetRelaysFromEGrid accepts both.
            if (cell.value is uint val)
            {
                return (int)val;
            }

            return 0;
        }

        //
        // returns the number of active relays in the panel schedule
        //
        public int ActiveRelays 
        {
            // Sums the poles of every active row in both grids. Example: rows with poles 2 and 1
            // plus a spare row of 1 pole give 3 active relays.
            get
            {
                int result = 0;
                if (LGrid != null)
                {
                    foreach (var r in LGrid.GetAllRows())
                    {
                        if (RowIsActive(LGrid, r.rowIndex))
                        {
                            result += PanelSchedule.DetermineRowPoleNumber(LGrid, r.rowIndex);
                        }
                    }
                }
                if (RGrid != null)
                {
                    foreach (var r in RGrid.GetAllRows())
                    {
                        if (RowIsActive(RGrid, r.rowIndex))
                        {
                            result += PanelSchedule.DetermineRowPoleNumber(RGrid, r.rowIndex);
                        }
                    }
                }
                return result;
            }
        }

        //
        // returns the number of spare relays there are in the panel schedule
        //
        public int SpareRelays
        {
            // Sums the poles of spare rows in both grids; a 2-pole spare row adds 2.
            get
            {
                int result = 0;
                if (LGrid != null)
                {
                    foreach (var r in LGrid.GetAllRows())
                    {
                        if (RowIsSpare(LGrid, r.rowIndex))
                        {
                            result += PanelSchedule.DetermineRowPoleNumber(LGrid, r.rowIndex);
                        }
                    }
                }
                if (RGrid != null)
                {
                    foreach (var r in RGrid.GetAllRows())
                    {
                        if (RowIsSpare(RGrid, r.rowIndex))
                        {
                            result += PanelSchedule.DetermineRowPoleNumber(RGrid, r.rowIndex);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Sums the poles of space rows in both grids, the same way as SpareRelays but with
        /// RowIsSpace.
        /// </summary>
        public int SpaceAvailable
        {
            get
            {
                int result = 0;
                if (LGrid != null)
                {
                    foreach (var r in LGrid.GetAllRows())
                    {
                        if (RowIsSpace(LGrid, r.rowIndex))
                        {
                            result += PanelSchedule.DetermineRowPoleNumber(LGrid, r.rowIndex);
                        }
                    }
                }
                if (RGrid != null)
                {
                    foreach (var r in RGrid.GetAllRows())
                    {
                        if (RowIsSpace(RGrid, r.rowIndex))
                        {
                            result += PanelSchedule.DetermineRowPoleNumber(RGrid, r.rowIndex);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Checks the left grid first and stops at the first grid that reports a value.
        /// </summary>
        public bool HasVAValues()
        {
            // True when any counted row in a grid has a positive numeric VA Est value.
            if (LGrid != null && GridHasVAValues(LGrid))
            {
                return true;
            }
            if (RGrid != null && GridHasVAValues(RGrid))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the grid or its "va est" column (header compared case-insensitively)
        /// is missing.
        /// </summary>
        private bool GridHasVAValues(EGrid eg)
        {
            if (eg == null)
            {
                return false;
            }
            var col = eg.GetAllColumns().FirstOrDefault(x => x.headerText?.ToLowerInvariant() == "va est");
            if (col == null)
            {
                return false;
            }
            // Rows with 0 poles, such as covered or barrier rows, are ignored even if their VA
            // cell holds a number.
            foreach (var cell in eg.GetColumnCells(col))
            {
                if (DetermineRowPoleNumber(eg, cell.rowIndex) > 0)
                {
                    // Returns on the first counted row that has a positive numeric VA Est.
                    if (cell.value != null && int.TryParse(cell.value.ToString(), out int value) && value > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the per-grid totals for the requested phase; a missing grid adds 0.
        /// </summary>
        public int VATotalPhase(int phase)
        {
            int result = 0;
            if (LGrid != null)
            {
                result += this.GridVATotalPhase(LGrid, phase);
            }
            if (RGrid != null)
            {
                result += this.GridVATotalPhase(RGrid, phase);
            }
            return result;
        }

        /// <summary>
        /// Sums VA Est over rows that have at least one pole and whose Phase equals the given
        /// phase; a grid lacking either column gives 0.
        /// </summary>
        public int GridVATotalPhase(EGrid eg, int phase)
        {
            if (eg == null)
            {
                return 0;
            }
            // get the VA column
            var vaCol = eg.GetAllColumns().FirstOrDefault(x => x.headerText?.ToLowerInvariant() == "va est");
            if (vaCol == null)
            {
                return 0;
            }
            // get the Phase column
            var phaseCol = eg.GetAllColumns().FirstOrDefault(x => x.headerText?.ToLowerInvariant() == "phase");
            if (phaseCol == null)
            {
                return 0;
            }

            int result = 0;
            foreach (var row in eg.GetAllRows())
            {
                if (DetermineRowPoleNumber(eg, row.rowIndex) > 0)
                {
                    var cell = eg.GetCell(phaseCol.colIndex, row.rowIndex);
                    // A row whose phase is empty or not a number is added to every phase. Example:
                    // row A phase 1 with VA 100 and row B with blank phase and VA 50 give 150 for
                    // phase 1 and 50 for phase 2.
                    if (cell.value == null || !int.TryParse(cell.value.ToString(), out int rowPhase) || rowPhase == phase)
                    {
                        // The VA value is parsed from its text, so int and uint cells both work; a
                        // non-numeric VA adds nothing.
                        cell = eg.GetCell(vaCol.colIndex, row.rowIndex);
                        if (cell.value != null && int.TryParse(cell.value.ToString(), out int val))
                        {
                            result += val;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts rows that are not voltage barriers; a null grid gives 0.
        /// </summary>
        public static int NumberNonVBRows(EGrid grid)
        {
            if (grid == null)
            {
                return 0;
            }
            int result = 0;
            foreach (var row in grid.GetAllRows())
            {
                if (!RowIsVB(row))
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the left grid into two: the left keeps rows up to the maxRelays-th non-barrier
        /// row, and the right gets a copy holding the remaining rows; LGrid must be non-null, and
        /// DoublePanelChanged is not raised.
        /// </summary>
        public void ConvertToDouble(int maxRelays)
        {
            this._DoublePanel = true;
            this.RGrid = this.LGrid.DeepCopy();

            // Example: with 10 plain rows and maxRelays 5 this is index 4; if the grid has fewer
            // than maxRelays non-barrier rows FindRowIndexForRelay gives 0, so only row 0 stays on
            // the left.
            uint rowIndex = FindRowIndexForRelay(maxRelays, this.LGrid);

            // Index rowIndex + 1 is read again after each deletion, so rows below are removed one
            // at a time until none remain past the split.
            RowInfo r = this.LGrid.GetRow(rowIndex + 1);
            while (r != null)
            {
                this.LGrid.DeleteRow(r, true);
                r = this.LGrid.GetRow(rowIndex + 1);
            }

            // Deletes indexes from the split down to 0 in the copy, going downward so each
            // deletion does not shift rows still to be deleted; the loop ends when the uint wraps
            // from 0 to uint.MaxValue.
            for (; rowIndex != uint.MaxValue; rowIndex--)
            {
                this.RGrid.DeleteRow(rowIndex, true);
            }

            // Left renumbers as 1, 3, 5 and right as 2, 4, 6, so facing rows pair up.
            PanelSchedule.ResetRowNumbers(this.LGrid, true);
            PanelSchedule.ResetRowNumbers(this.RGrid, false);
        }

        /// <summary>
        /// Odd numbering starts at 1 and even at 2, both stepping by 2.
        /// </summary>
        public static void ResetRowNumbers(EGrid grid, bool odds)
        {
            ResetRowNumbers(grid, odds ? 1 : 2, 2);
        }

        /// <summary>
        /// Walks rows from index 0 until GetRow returns null, so numbering stops at the first
        /// missing index; barrier rows are skipped without using a number.
        /// </summary>
        public static void ResetRowNumbers(EGrid grid, int firstRow, int step)
        {
            int count = firstRow;
            uint rowIndex = 0;
            RowInfo row = null;
            // Example: firstRow 2, step 2 and a barrier at index 2 give "2", "4" at indexes 0 and
            // 1 and "6" at index 3.
            do
            {
                row = grid.GetRow(rowIndex);
                if (row != null)
                {
                    if (!RowIsVB(row))
                    {
                        grid.SetCellValue("Row", rowIndex, count.ToString(), true);
                        count += step;
                    }
                    rowIndex++;
                }
            }
            while (row != null);
        }

        /// finds the row in a panel schedule that the specified overall number relay is connected to.
        /// <param name="relayRowNum">overall relay number of the target relay</param>
        /// <returns>rowIndex of row that connection to relayRowNum</returns>
        public static uint FindRowIndexForRelay(int relayRowNum, EGrid grid)
        {
            // Returns the index of the relayRowNum-th non-barrier row, counting from 1, or 0 when
            // that row is not reached.
            RowInfo row = null;
            uint rowIndex = 0;
            // An empty grid makes this (uint)(-1), so the loop still runs once, finds no row 0 and
            // returns 0.
            uint numRows = (uint)(grid.RowsCount() - 1);
            int relaysEncountered = 0;
            for (; rowIndex <= numRows; rowIndex++)
            {
                row = grid.GetRow(rowIndex);
                if (row == null)
                {
                    return 0; // should never get here!
                }
                if (!RowIsVB(row))
                {
                    relaysEncountered++;
                    // relayRowNum of 0 or less matches the first non-barrier row.
                    if (relaysEncountered >= relayRowNum)
                    {
                        return rowIndex;
                    }
                }
            }

            return 0;
        }

        //
        // Fills schedule with spare relays
        //
        public static void AddSpareRows(EGrid grid, int maxRelays, bool odds, bool doublePanel)
        {
            // Adds rows until the grid holds maxRelays non-barrier rows and numbers each new row
            // continuing from the existing count; nothing is added when maxRelays is not above the
            // existing count.
            int existingRelays = NumberNonVBRows(grid);

            int numRelaysToAdd = maxRelays - existingRelays;
            // Start number examples with 6 existing rows: single panel gives 7; double odd gives
            // 13; double even gives 14; later rows step by 2 on a double panel and by 1 otherwise.
            int i = doublePanel ? existingRelays * 2 : existingRelays;
            if (odds || !doublePanel)
            {
                i++;
            }
            else
            {
                i += 2;
            }
            // Only the Row cell is written here.
            while (numRelaysToAdd > 0)
            {
                var spare = grid.CreateRow();
                grid.SetCellValue("Row", spare.rowIndex, i.ToString(), true);
                if (doublePanel)
                {
                    i += 2;
                }
                else
                {
                    i++;
                }
                numRelaysToAdd--;
            }
        }

        //
        // Moves all spare rows above the first voltage barrier in the grid. Doesn't fix additional voltage barriers.
        //
        public static void MoveSparesAboveVoltageBarrier(EGrid grid, int start, int step)
        {
            // Finds the first barrier row; without one the grid is left unchanged and not
            // renumbered.
            uint rowIndex = 0;

            bool foundVB = false;
            foreach (var row in grid.GetAllRows())
            {
                if (RowIsVB(row))
                {
                    foundVB = true;
                    rowIndex = row.rowIndex;
                    break;
                }
            }
            if (foundVB)
            {
                List<RowInfo> spares = new List<RowInfo>();
                // Collects spare rows that are not covered by a multi-pole row above, before any
                // are moved, so moving does not disturb this scan.
                foreach (var row in grid.GetAllRows())
                {
                    if (RowIsSpare(grid, row.rowIndex) && !RowIsSubPole(grid, row.rowIndex))
                    {
                        spares.Add(row);
                    }
                }

                // Each spare is moved to the index the barrier had when found; that index is not
                // updated between moves.
                foreach (var row in spares)
                {
                    grid.MoveRow(row, rowIndex);
                }

                // Renumbers the whole grid afterwards with the caller's start and step, e.g. 1 and
                // 2 for a left grid of a double panel.
                ResetRowNumbers(grid, start, step);
            }

        }

        /// <summary>
        /// Gathers entries from both grids into one set; a null grid adds nothing.
        /// </summary>
        public HashSet<RelayZoneInfo> GetRelayInfoFromSchedule()
        {
            HashSet<RelayZoneInfo> result = new HashSet<RelayZoneInfo>();

            GetRelaysFromEGrid(this.LGrid, ref result);
            GetRelaysFromEGrid(this.RGrid, ref result);

            return result;
        }

        /// <summary>
        /// Reads line, feed, poles, emergency and load data per row, falling back to the alternate
        /// headers Circuit, Leg and Emergency.
        /// </summary>
        private void GetRelaysFromEGrid(EGrid grid, ref HashSet<RelayZoneInfo> relays)
        {
            if (grid == null)
            {
                return;
            }

            var line = grid.FindColumn("Line");
            if (line == null)
            {
                line = grid.FindColumn("Circuit");
            }
            var feed = grid.FindColumn("Feed");
            if (feed == null)
            {
                feed = grid.FindColumn("Leg");
            }
            // A grid with neither a line nor a feed column contributes no entries.
            if (line == null && feed == null)
            {
                return;
            }
            var poles = grid.FindColumn("Poles");
            var em = grid.FindColumn("EM");
            if (em == null)
            {
                em = grid.FindColumn("Emergency");
            }
            var load = grid.FindColumn("Load");

            // Every row that is not a barrier yields an entry, including rows covered by a
            // multi-pole row above.
            foreach (var row in grid.GetAllRows())
            {
                // Only a bool true flag skips the row; this reads additionalInfo without a null
                // check.
                if (row.additionalInfo.ContainsKey("Voltage Barrier"))
                {
                    if (row.additionalInfo["Voltage Barrier"] is bool b)
                    {
                        if (b)
                        {
                            continue;
                        }
                    }
                }

                RelayZoneInfo info = new RelayZoneInfo();
                if (line != null)
                {
                    // Non-string line or feed values become empty strings.
                    info.Line = grid.GetCell(line.colIndex, row.rowIndex).value as string ?? "";
                }
                if (feed != null)
                {
                    info.Feed = grid.GetCell(feed.colIndex, row.rowIndex).value as string ?? "";
                }
                if (poles != null)
                {
                    // Poles is accepted as uint or int; any other value leaves Poles as
                    // constructed before the clamp below.
                    object dataRowsPoles = grid.GetCell(poles.colIndex, row.rowIndex).value;
                    if (dataRowsPoles is uint uintPoles)
                    {
                        info.Poles = (int)uintPoles;
                    }
                    else if (dataRowsPoles is int intPoles)
                    {
                        info.Poles = intPoles;
                    }
                    // Clamps poles into 1..MaxPoles: 0 becomes 1 and 5 becomes 3.
                    if (info.Poles < 1)
                    {
                        info.Poles = 1;
                    }
                    else if (info.Poles > PanelSchedule.MaxPoles)
                    {
                        info.Poles = PanelSchedule.MaxPoles;
                    }
                }

                if (em != null)
                {
                    // Emergency is set only when the cell holds a bool; otherwise it keeps its
                    // constructed value.
                    if (grid.GetCell(em.colIndex, row.rowIndex).value is bool data)
                    {
                        info.Emergency = data;
                    }
                }

                if (load != null)
                {
                    string data = grid.GetCell(load.colIndex, row.rowIndex).value as string;
                    if (data != null)
                    {
                        // check to see if the load column ends with something that looks like a dimming type.
                        foreach (var s in RelayZoneInfo.DimmingTypes)
                        {
                            // A load ending in a comma, a space and a dimming type sets Dimming to
                            // that type; the first match in DimmingTypes order wins, and loads
                            // without that suffix leave Dimming unset.
                            if (data.EndsWith("," + " " + s))
                            {
                                info.Dimming = s;
                                break;
                            }
                        }
                    }
                }

                relays.Add(info);
            }
        }
        #region Serialization

        /// <summary>
        /// Uses the default protobuf model when none is given, then applies the version 1 layout
        /// and returns the model it changed.
        /// </summary>
        public static RuntimeTypeModel DefineProductMetaInfo(RuntimeTypeModel model, int Version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }

            model = MetaInfoVersion1(model);
            return model;
        }
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // Registers the layout only once per model; the tag numbers must not change, since
            // protobuf matches saved data to members by these numbers.
            if (!model.IsDefined(typeof(PanelSchedule)))
            {
                // Default behaviour is off, so only the members listed below are serialized.
                var metaType = model.Add(typeof(PanelSchedule), false);

                metaType.Add(1, "Catalog");
                metaType.Add(2, "Mounting");
                metaType.Add(3, "EnclosureDims");
                metaType.Add(4, "Comments");
                metaType.Add(5, "Voltage");
                metaType.Add(6, "SupplyCircuit");
                // The private backing fields are serialized instead of the properties, so loading
                // neither clamps MaxGroups nor raises the panel-mode callbacks.
                metaType.Add(8, "_GroupPanel");
                metaType.Add(9, "_DoublePanel");
                metaType.Add(10, "LGrid");
                metaType.Add(11, "RGrid");
                metaType.Add(13, "_MaxGroups");
                metaType.Add(14, "_MaxRowsPerGroup");
                // Registers OnDeserialized as the after-deserialize callback, so it runs once the
                // grids have been read.
                metaType.SetCallbacks(null, null, null, "OnDeserialized");
            }

            // The grid type must be known to the model before LGrid and RGrid can be read or
            // written.
            if (!model.IsDefined(typeof(EGrid)))
            {
                EGrid.DefineProductMetaInfo(model, 1);
            }
            // Tag 100 lets PanelGroupInfo be stored wherever a GroupInfo is expected and read back
            // as the subtype.
            var rootGroup = model.Add(typeof(GroupInfo), false);
            rootGroup.AddSubType(100, typeof(PanelGroupInfo));

            // PanelGroupInfo's own fields take tags 1 to 3 within its subtype.
            var panelGroup = model.Add(typeof(PanelGroupInfo), false);
            panelGroup.Add(1, "groupType");
            panelGroup.Add(2, "maxWatts");
            panelGroup.Add(3, "maxCircuits");
            return model;
        }

        /// <summary>
        /// Rejects loaded grids that do not fit together, then repairs groups and pole-cell
        /// read-only flags so the counting properties work on loaded data.
        /// </summary>
        private void OnDeserialized()
        {
            bool fail = false;
            // Fails when the left grid has no columns, or when a right grid's column count differs
            // from the left's.
            if (LGrid != null && LGrid.ColumnsCount() <= 0 || RGrid != null && RGrid.ColumnsCount() != LGrid.ColumnsCount())
            {
                fail = true;
            }
            // Ungrouped two-column panels must also have the same number of non-barrier rows on
            // each side.
            if (!fail && !GroupPanel && RGrid != null && NumberNonVBRows(RGrid) != NumberNonVBRows(LGrid))
            {
                fail = true;
            }
            // On failure both grids are dropped while the text properties stay loaded.
            if (fail)
            {
                LGrid = null;
                RGrid = null;
                return;
            }

            // Conversion runs before the pole fix; either grid may be null, and both helpers
            // return early in that case.
            ConvertGroups(this.LGrid);
            ConvertGroups(this.RGrid);
            FixReadonlyForPoleCells(this.LGrid);
            FixReadonlyForPoleCells(this.RGrid);
        }

        /// <summary>
        /// Replaces plain groups with PanelGroupInfo so code that casts groups to PanelGroupInfo
        /// works on loaded grids.
        /// </summary>
        private void ConvertGroups(EGrid grid)
        {
            if (grid == null)
            {
                return;
            }
            foreach (var group in grid.GetAllGroups())
            {
                // Copies id, readOnly, startingRow, height and name; groupType, maxWatts and
                // maxCircuits keep the new object's defaults.
                if (!(group is PanelGroupInfo))
                {
                    var newGroup = new PanelGroupInfo();
                    newGroup.id = group.id;
                    newGroup.readOnly = group.readOnly;
                    newGroup.startingRow = group.startingRow;
                    newGroup.height = group.height;
                    newGroup.name = group.name;
                    grid.UpdateGroup(group, newGroup);
                }
            }
        }

        /// <summary>
        /// Rebuilds read-only flags in the poles column from the stored pole counts; grids without
        /// a PolesColInfo column are left as they are.
        /// </summary>
        private void FixReadonlyForPoleCells(EGrid grid)
        {
            if (grid == null) { return; }
            var polesCol = grid.GetAllColumns().FirstOrDefault(x => x is PolesColInfo);

            if (polesCol != null)
            {
                // Counts how many rows below the current multi-pole row are still covered by it.
                int rowsNeedMerge = 0;
                for (uint r = 0; r < grid.RowsCount(); r++)
                {
                    var cell = grid.GetCell(polesCol.colIndex, r);
                    if (cell != null)
                    {
                        // Example: poles 2, x, 3, x, x, 1 make indexes 1, 3 and 4 read-only and
                        // indexes 0, 2 and 5 writable; a missing cell does not reduce the count.
                        if (rowsNeedMerge > 0)
                        {
                            cell.readOnly = true;
                            rowsNeedMerge--;
                        }
                        else
                        {
                            cell.readOnly = false;

                            // Only uint values above 1 cover later rows; a value of 1, a non-uint
                            // or an empty cell covers none.
                            if (cell.value is uint val)
                            {
                                if (val > 1)
                                {
                                    rowsNeedMerge = ((int)val) - 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
