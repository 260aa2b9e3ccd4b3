/*
 * Draws the sequence-of-operations space configuration table from the project's SOOManager as one
 * block on a print page. Update reads column definitions and a data table, and
 * CreateSOOEntityGridFromDataTable builds a grid of text entities, header row first. It sizes
 * columns and rows from the text bounds, moves each text into its cell, and adds grid lines and a
 * title, after which the grid is flattened into the block. columnWidths and rowHeights are shared
 * state, so SetColumnWidths and SetRowHeights must run before ShiftTextEntitiesByRowAndColumn,
 * DrawColumnLines and DrawRowLines. Header text is rotated 90 degrees, which is why several steps
 * treat row 0 differently.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    [DisplayName("SOO Configurations")]
    public class SOOConfigTableItem : BasePageItem
    {
        /// <summary>
        /// Per-column widths and per-row heights, where rowHeights[0] is the header row. Both are
        /// rebuilt on each grid build.
        /// </summary>
        private double[] columnWidths;
        private double[] rowHeights;
        private float textHeight;
        /// <summary>
        /// Only positive values are taken, and each change also resets Width to 40 text heights.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [DisplayName("Text Height")]
        public float TextHeight
        {
            get { return textHeight; }
            set 
            { 
                if (value > 0) 
                { 
                    textHeight = value; 
                    Width = 40 * textHeight; 
                } 
            }
        }

        /// <summary>
        /// Exposes Width and ignores values of zero or less.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [DisplayName("Width")]
        public double UserWidth
        {
            get { return Width; }
            set { if (value > 0) { Width = value; } }
        }

        /// <summary>
        /// Horizontal padding is one text height and vertical padding half of one, so both scale
        /// with TextHeight.
        /// </summary>
        private double CellXPadding { get { return textHeight; } }

        private double CellYPadding { get { return 0.5 * textHeight; } }

        Color lineColor = Color.DarkGray;
        /// <summary>
        /// Width starts at 8.5 rather than the 40-text-height value the TextHeight setter would
        /// give, because the field is set directly here.
        /// </summary>
        public SOOConfigTableItem(PageItemController controller) : base(controller)
        {
            textHeight = 0.125f;
            Width = 8.5;
        }

        protected SOOConfigTableItem() { }

        public override void Update()
        {
            base.Update();

            // If there are no space configurations then there is nothing to draw
            if(Project.Project.Instance.SOOManager == null)
                return;

            // Unlike Explode, the SOOManager check above runs before the old drawing is removed,
            // so without a manager the previous block stays. The selection is taken off now and
            // restored at the end, and the old block's base point is kept.
            var selected = this.RemoveSelectedCommandEnts();

            if (this.DrawData != null)
            {
                this.controller.data.EntMgr.RemoveEntities(this.DrawData);
                
                if(this.BlockInstance != null)
                {
                    this.Basepoint = this.BlockInstance.Basepoint;
                }
            }

            var headers = Project.Project.Instance.SOOManager.GetSpaceConfigurationColumns();
            var dt = Project.Project.Instance.SOOManager.GetSpaceConfigurationsDataTable();

            var grid = CreateSOOEntityGridFromDataTable(headers, dt);
            var entities = GetEntityArrayFrom2dArray(grid);

            // The grid entities go through RemoveEntities, and the returned array becomes the
            // block contents, placed at the kept base point.
            var itemsToAdd = controller.data.EntMgr.RemoveEntities(entities);

            BlockDefinition block = this.controller.data.EntMgr.CreateBlock(itemsToAdd, true, -1);

            BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, block);

            DrawData = [block, BlockInstance];

            if (selected)
                this.AddToSelectedCommandEnts();
        }

        /// <summary>
        /// Clears the current block as Update does, then rebuilds the grid and shifts each entity
        /// by Basepoint instead of wrapping them in a block. Here the SOOManager check comes after
        /// the old drawing is removed.
        /// </summary>
        public void Explode()
        {
            base.Update();

            if (this.DrawData != null)
            {
                this.controller.data.EntMgr.RemoveEntities(this.DrawData);
                
                if(this.BlockInstance != null)
                {
                    this.Basepoint = this.BlockInstance.Basepoint;
                }
            }

            // If there are no space configurations then there is nothing to draw
            if(Project.Project.Instance.SOOManager == null)
                return;

            var headers = Project.Project.Instance.SOOManager.GetSpaceConfigurationColumns();
            var dt = Project.Project.Instance.SOOManager.GetSpaceConfigurationsDataTable();

            foreach (var item in CreateSOOEntityGridFromDataTable(headers, dt))
            {
                foreach (var entity in item)
                {
                    entity.Move(Basepoint);
                }
            }
        }

        /// <summary>
        /// Rows run top to bottom: body row i fills the band below the sum of the earlier body
        /// heights, down by rowHeights[i], and the header sits above y = 0.
        /// </summary>
        private Entity[][] CreateSOOEntityGridFromDataTable(DataGridViewColumn[] columns, DataTable dataTable)
        {
            List<Entity[]> outputList = [];

            //(Row,Column) First entity created is the top left one in the grid. Ex: Grid[0][0] is the TOP LEFT value
            outputList.Add(CreateHeaderEntities(columns));
            outputList.AddRange(CreateConfigurationRows(dataTable));

            SetColumnWidths(outputList);
            SetRowHeights(outputList);

            ShiftTextEntitiesByRowAndColumn(outputList);

            // curX is the total height of the body rows, skipping rowHeights[0] for the header, so
            // the vertical lines run from y = 0 down to the last row line.
            double curX = 0;
            for (int y = 1; y < rowHeights.Length; y++)
            {
                curX += rowHeights[y];
            }

            outputList.Add(DrawColumnLines(columns.Length+1, curX)); //Starting from the far left x = 0, we start at the top left, rows + 1, to move us across the whole table + One more for to create the border
            // Row lines span the summed column widths. Both line calls come after the widths and
            // heights are set.
            outputList.Add(DrawRowLines(dataTable.Rows.Count, columnWidths.Sum()));

            // The title is centered over the table and raised by the largest header bounds Width
            // plus one text height, at twice the cell font size. It is inserted at index 0 only
            // after sizing, so it does not affect columnWidths or rowHeights.
            Text t = this.controller.data.EntMgr.CreateText(new Vector3(columnWidths.Sum()/2, outputList[0].Max(e => ((Text)e).GetBounds().Width) + textHeight, 0), "Sequence of Operations");
            t.Font = new Font("Arial", textHeight*2);
            t.IsScreenLocked = false;
            t.HorizontalAlignment = Text.HAlign.Center;
            t.VerticalAlignment = Text.VAlign.Bottom;
            outputList.Insert(0, [t]);

            return [.. outputList];
        }

        /// <summary>
        /// Produces one rotated header per column after the first, plus a trailing Notes header.
        /// The header row therefore has as many entries as there are columns, and it sets the
        /// grid's column count.
        /// </summary>
        private Entity[] CreateHeaderEntities(DataGridViewColumn[] columns)
        {
            double maxWidth = 0;
            List<Entity> entities = [];
            for (int i = 1; i < columns.Length; i++)     //We want to skip the first index which will be the ID which isnt made into an entity
            {
                DataGridViewColumn column = columns[i];
                Text t = this.controller.data.EntMgr.CreateText(new Vector3(), column.HeaderText);
                t.Font = new Font("Arial", textHeight);
                var currentWidth = t.GetBounds(true).Width;
                if (maxWidth < currentWidth)
                {
                    maxWidth = currentWidth;
                }
                t.Rotate(new Vector3(), 90);     //Rotate before setting the horizontal aligment to 0
                t.HorizontalAlignment = Text.HAlign.Left;
                t.VerticalAlignment = Text.VAlign.Bottom;
                entities.Add(t);
            }

            // Notes seperate because notes draws differently
            Text notesText = this.controller.data.EntMgr.CreateText(new Vector3(), "Notes");
            notesText.Font = new Font("Arial", textHeight);
            notesText.Rotate(new Vector3(), 90);     //Rotate before setting the horizontal aligment to 0
            notesText.HorizontalAlignment = Text.HAlign.Left;
            notesText.VerticalAlignment = Text.VAlign.Bottom;
            entities.Add(notesText);

            return [.. entities];
        }

        /// <summary>
        /// Each cell is cast to string, so a value of any other type, DBNull included, throws here.
        /// True in any letter case shows as X, false as blank, and anything else as its text.
        /// Column 0 is skipped, like the header's first column.
        /// </summary>
        private Entity[][] CreateConfigurationRows(DataTable dataTable)
        {
            List<Entity[]> outputList = [];
            for (int curRow = 0; curRow < dataTable.Rows.Count; curRow++)
            {
                var row = dataTable.Rows[curRow];

                List<Entity> rowList = [];
                for (int curColumn = 1; curColumn < row.ItemArray.Length; curColumn++)
                {
                    var cellValue = ((string)row[curColumn]).ToLower() == "true" ? "X" : ((string)row[curColumn]).ToLower() == "false" ? "" : row[curColumn].ToString();
                    Text t = controller.data.EntMgr.CreateText(new Vector3(), cellValue);
                    t.Font = new Font("Arial", textHeight);
                    t.IsScreenLocked = false;
                    t.HorizontalAlignment = Text.HAlign.Left;
                    t.VerticalAlignment = Text.VAlign.Bottom;
                    rowList.Add(t);
                }

                // The Id column is read by name and parsed, so a non-numeric Id throws. The last
                // cell shows X when the configuration has non-empty notes, matching the Notes
                // header.
                int id = int.Parse((string)row["Id"]);
                var xText = !string.IsNullOrEmpty(Project.Project.Instance.SOOManager.GetSpaceConfigurationNotesById(id)) ? "X" : "";
                Text notes = this.controller.data.EntMgr.CreateText(new Vector3(), xText);
                notes.Font = new Font("Arial", textHeight);
                notes.IsScreenLocked = false;
                notes.HorizontalAlignment = Text.HAlign.Left;
                notes.VerticalAlignment = Text.VAlign.Bottom;
                rowList.Add(notes);

                outputList.Add([.. rowList]);
            }

            return [.. outputList];
        }

        /// <summary>
        /// Create the lines that serve as the column boundary in the table
        /// </summary>
        /// <param name="count"></param>
        private Entity[] DrawColumnLines(int count, double bottomRightY)
        {
            // Draws count + 2 vertical lines. Each line is placed before curX advances, so the
            // first two both sit at x = 0. Once i - 1 passes the last column, curX stops growing
            // and later lines repeat the right edge. With three columns of 1.0 and count 4, lines
            // fall at x = 0, 0, 1, 2, 3, 3.
            double curX = 0;

            List<Entity> lines = [];
            for (int i = 0; i <= count+1 ; i++)
            {
                Polyline line = this.controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(curX, 0), new Vector3(curX, -bottomRightY) }, lineColor);
                if (i > 0 && columnWidths.Length > i - 1)
                {
                    curX += columnWidths[i - 1];
                }
                lines.Add(line);
            }

            return [.. lines];
        }

        /// <summary>
        /// Create the lines that serve as the row boundary.
        /// boundary is one off from the typical length because of the extra row used to create the entire table border
        /// </summary>
        /// <param name="count"></param>
        private Entity[] DrawRowLines(int count, double bottomRightX)
        {
            // Draws count + 2 horizontal lines across bottomRightX, using rowHeights[1..count] as
            // the body rows. With two rows of 0.25, lines fall at y = 0, 0, -0.25, -0.5.
            double curY = 0;
            List<Entity> lines = [];
            for (int i = 0; i <= count+1; i++)
            {
                Polyline line = this.controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(0, curY), new Vector3(bottomRightX, curY) }, lineColor);
                if (i > 0 && i <= count)
                {
                    curY -= rowHeights[i];
                }
                lines.Add(line);
            }

            return [.. lines];
        }

        /// <summary>
        /// Sets the widths of each column in the table. 
        /// </summary>
        /// <param name="table"></param>
        private void SetColumnWidths(List<Entity[]> entityGrid)
        {
            // The header row fixes the column count. A column grows only when a text is wider than
            // its stored width, and it then becomes that text's width plus CellXPadding. With
            // textHeight 0.125 and a widest text of 0.8, the column is 0.925.
            columnWidths = new double[entityGrid[0].Length];

            //Columns/Rows need their widths matched
            for (int i = 0; i < entityGrid.Count; i++)
            {
                for (int j = 0; j < entityGrid[i].Length; j++)
                {
                    if (entityGrid[i][j] is Text)
                    {
                        //Header's have width/height switched since they are rotated when we go to add them
                        var currentWidth = i == 0 ? ((Text)entityGrid[i][j]).GetBounds().Length : ((Text)entityGrid[i][j]).GetBounds().Width;
                        if (columnWidths[j] < currentWidth)
                        {
                            columnWidths[j] = currentWidth + CellXPadding;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the heights of each row in the table. 
        /// </summary>
        /// <param name="table"></param>
        private void SetRowHeights(List<Entity[]> entityGrid)
        {
            // A row's height is its largest GetBounds(true).Length plus CellYPadding, and a row
            // with no text stays 0. With textHeight 0.125 and a largest extent of 0.15, the row is
            // 0.2125.
            rowHeights = new double[entityGrid.Count];
            for (int i = 0; i < entityGrid.Count; i++)
            {
                double currentHeight = 0;
                for (int j = 0; j < entityGrid[i].Length; j++)
                {
                    if (entityGrid[i][j] is Text)
                    {
                        // Find the max height of the text items in each row. 
                        var currentWidth = ((Text)entityGrid[i][j]).GetBounds(true).Length;
                        if (currentHeight < currentWidth)
                        {
                            currentHeight = currentWidth + CellYPadding;
                        }
                    }
                }
                rowHeights[i] = currentHeight;
            }
        }

        private void ShiftTextEntitiesByRowAndColumn(List<Entity[]> entityGrid)
        {
            // curY grows by each body row's height before that row is placed, and curX by the
            // previous column's width. Each text therefore lands half a vertical padding above its
            // row's lower line.
            var curY = 0d;
            //Rows
            for (int i = 0; i < entityGrid.Count; i++)
            {
                var curX = 0d;
                if (i > 0)
                {
                    curY += rowHeights[i];
                }
                //Columns
                for (int j = 0; j < entityGrid[i].Length; j++)
                {
                    if (j > 0)
                    {
                        curX += columnWidths[j - 1];
                    }
                    if (entityGrid[i][j] is Text)
                    {
                        var text = (Text)entityGrid[i][j];
                        // The first header is turned back to horizontal, inset by half a padding
                        // and raised to 3.5 vertical paddings. The other headers are centered on
                        // their column; body cells in the first column are left-aligned and the
                        // rest are centered.
                        if (i == 0 && j == 0)
                        {
                            text.Orientation = 0;
                            entityGrid[i][j].Move(new Vector3(curX + 0.5 * CellXPadding, CellYPadding * 3.5));
                        }
                        else
                        {
                            entityGrid[i][j].Move(i == 0 ? new Vector3(curX + columnWidths[j] / 2 - text.GetBounds().Length / 2, CellYPadding * 0.5) //Headers
                                              : j == 0 ? new Vector3(curX + 0.5 * CellXPadding, -curY + CellYPadding * 0.5) //First space column
                                                       : new Vector3(curX + columnWidths[j] / 2 - text.GetBounds(true).Width / 2, -curY + CellYPadding * 0.5));  //Rows
                        }

                        // Rotated headers get 1.1 times the header row height as their Width,
                        // because they run vertically; every other text gets 1.1 times its column
                        // width.
                        if (i == 0 && j != 0)
                        {
                            text.Width = rowHeights[i] * 1.1;
                        }
                        else
                        {
                            text.Width = columnWidths[j] * 1.1;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Flattens the grid row by row and keeps the order of the entities.
        /// </summary>
        private Entity[] GetEntityArrayFrom2dArray(IEnumerable<Entity[]> entity2dArray)
        {
            List<Entity> entities = [];
            foreach (var row in entity2dArray)
            {
                entities.AddRange(row);
            }
            return [.. entities];
        }
    }
}
