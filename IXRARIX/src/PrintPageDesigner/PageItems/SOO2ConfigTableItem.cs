/*
 * Draws a table of configurations from the project's SOO2Manager as one block on a print page. A
 * header band holds a "SOO" title, column group labels and rotated column captions, and below it
 * comes one row per configuration, with a cell per visible column plus optional label and notes
 * columns. Update removes the previous drawing, calls CreateTable to lay out new entities, and
 * wraps them in a block placed at the saved basepoint. CreateTable also stores the smallest width
 * the layout needs; MinWidth returns it and CornerDragged uses it to clamp resizing. Most
 * dimensions are multiples of TextHeight, so changing it rescales the table.
 */
using System;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System.Drawing;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using System.Windows.Forms;
using IXRARIX.Common;
using System.ComponentModel;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    [DisplayName("SOO Configurations")]
    public class SOO2ConfigTableItem : BasePageItem, GrabEditInterface
    {
        /// <summary>
        /// Text height in drawing units. The constructor assigns this field directly, so the
        /// starting Width of 8.5 is not replaced by the setter's 40 × height.
        /// </summary>
        private float textHeight;

        /// <summary>
        /// Turns the integer width units of column groups and columns into drawing units, together
        /// with TextHeight. A column of 10 units at text height 0.125 is 10 × 0.1248 × 0.125 =
        /// 0.156 wide.
        /// </summary>
        public const double ScaleFactor = 0.1248;

        /// <summary>
        /// Smallest table width found by the last CreateTable run. It stays 0 until a table has
        /// been built, and CornerDragged clamps to it through MinWidth.
        /// </summary>
        private double _MinWidth;

        [Browsable(true)]
        [DisplayName("Text Height")]
        public float TextHeight
        {
            get { return textHeight; }
            set
            {
                // Zero or negative heights are ignored. An accepted height also resets Width to 40
                // times the height (0.125 gives 5), and CreateTable widens it again if the columns
                // need more.
                if (value > 0)
                {
                    textHeight = value;
                    Width = 40 * textHeight;
                }
            }
        }

        [Browsable(false)]
        [DisplayName("Width")]
        public double UserWidth
        {
            get { return Width; }
            set
            {
                // Only positive widths are applied. The next CreateTable may still raise the width
                // to the layout's minimum.
                if (value > 0)
                {
                    Width = value;
                }
            }
        }

        /// <summary>
        /// Colour of the inner divider lines; the outer frame and the row frames are created
        /// without a colour argument.
        /// </summary>
        Color lineColor = Color.DarkGray;

        public SOO2ConfigTableItem(PageItemController controller)
            : base(controller)
        {
            textHeight = 0.125F;
            Width = 8.5;
        }

        protected SOO2ConfigTableItem()
        {
        }

        public override void Update()
        {
            base.Update();

            // Records whether the item's entities were in the active command's selection before
            // they are replaced, so the new block can be put back into it at the end.
            bool commandWasSelected = RemoveSelectedCommandEnts();

            if (DrawData != null)
            {
                // The old block definition and instance leave the entity manager. The instance's
                // basepoint is copied into Basepoint so that a move of the block on the page
                // survives the rebuild.
                controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null)
                {
                    Basepoint = BlockInstance.Basepoint;
                }
            }

            Entity[] localentities = CreateTable();

            // When CreateTable yields nothing, as happens with no SOO2Manager, no new block is
            // added.
            if (localentities != null && localentities.Length > 0)
            {
                // The table entities become one block definition with one instance placed at
                // Basepoint. DrawData holds both so the next Update can remove them.
                BlockDefinition sym = controller.data.EntMgr.CreateBlock(localentities);

                BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, sym);
                DrawData = new Entity[] { sym, BlockInstance };
                if (commandWasSelected)
                {
                    AddToSelectedCommandEnts();
                }
            }

        }

        public Entity[] CreateTable()
        {
            List<Entity> localentities = new List<Entity>();
            // Without a SOO2Manager an empty array is returned, which Update treats as nothing to
            // draw.
            if (Project.Project.Instance.SOO2Manager == null)
            {
                return localentities.ToArray();
            }

            List<int> columnIDs = Project.Project.Instance.SOO2Manager.GetColumnGroupIDsInDisplayedOrder();

            // Margins and the minimum label-column width scale with TextHeight. At 0.125 the
            // margin is 0.0625 and the label minimum is 15.9744 × 0.125 + 0.125 = 2.1218.
            double margin = TextHeight*0.5;
            double minLabelWidth = 15.9744*TextHeight + margin*2;


            double minNoteWidth = TextHeight*3;
            // Width of the configuration-label column, three text heights. It is set to 0 below
            // when that column is hidden, so it drops out of every later sum.
            double configLabelWidth = textHeight * 3;

            List<SOO2Configuration> configs = Project.Project.Instance.SOO2Manager.GetAllConfigurations();

            if (!Project.Project.Instance.SOO2Manager.columnLabelVisible)
            {
                configLabelWidth = 0;
            }

            // The label column grows to fit the widest label, whether or not notes are shown.
            foreach (SOO2Configuration config in configs)
            {
                if (config != null)
                {
                    // Each label is laid out as a temporary text only to measure its width plus
                    // both margins. The temporary entity is removed from the entity manager right
                    // after.
                    Text tempText = (Text)CreateText(TextHeight, config.displayText, 0, new Vector3(0, 0, 0));
                    double labelWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(tempText).Width + (margin * 2);
                    if (labelWidth > minLabelWidth)
                    {
                        minLabelWidth = labelWidth;
                    }
                    controller.data.EntMgr.RemoveEntity(tempText, true);
                }
            }

            // The notes column starts at three text heights and grows to the widest non-blank note
            // plus margins. It is capped at 63.8976 × TextHeight plus margins, and when notes are
            // hidden its width is 0.
            if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
            {
                double maxNoteWidth = 63.8976 * TextHeight + margin * 2;
                foreach (SOO2Configuration config in configs)
                {
                    if (config != null)
                    {
                        if (!string.IsNullOrWhiteSpace(config.configurationNote))
                        {
                            Text tempText = (Text)CreateText(TextHeight, config.configurationNote, 0, new Vector3(0, 0, 0));
                            double noteWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(tempText).Width + (margin * 2);
                            if (noteWidth > minNoteWidth)
                            {
                                minNoteWidth = noteWidth;
                            }
                            controller.data.EntMgr.RemoveEntity(tempText, true);
                        }
                    }
                }
                if (minNoteWidth > maxNoteWidth)
                {
                    minNoteWidth = maxNoteWidth;
                }
            }
            else
            {
                minNoteWidth = 0;
            }

            // Sums the unit widths of the displayed column groups, each taking the larger of its
            // visible columns' sum and its own minimum; groups with a zero or negative visible sum
            // are skipped. Groups with sums 30 and 40 and minimums 40 and 20 add 40 + 40 = 80.
            double combinedMinWidth = 0;
            foreach (int columnGroupIndex in columnIDs)
            {
                SOO2ColumnGroup columnGroup = Project.Project.Instance.SOO2Manager.GetColumnGroup(columnGroupIndex);
                if (columnGroup != null
                    && columnGroup.visibleColumnMinWidthSum > 0)
                {
                    combinedMinWidth += columnGroup.visibleColumnMinWidthSum > columnGroup.minWidth ?
                        columnGroup.visibleColumnMinWidthSum : columnGroup.minWidth;
                }
            }

            // Converts the unit sum to drawing units and adds the label, notes and
            // configuration-label columns. With 80 units at text height 0.125 that is 80 × 0.1248
            // × 0.125 = 1.248, plus 2.1218, 0 for hidden notes and 0.375, giving 3.7448.
            combinedMinWidth = ((combinedMinWidth * ScaleFactor) * TextHeight) + minLabelWidth + minNoteWidth + configLabelWidth;
            _MinWidth = combinedMinWidth;

            // The label column absorbs any surplus. If Width is below the minimum it is raised to
            // it; otherwise the difference is added here, so Width 8.5 against a minimum of 3.7448
            // widens the label column by 4.7552.
            double wildColumnWidth = minLabelWidth;

            if (combinedMinWidth > Width)
            {
                Width = combinedMinWidth;
            }
            else
            {
                wildColumnWidth += Width - combinedMinWidth;
            }

            // The header stacks upward from y = 0: first the caption area, tall enough for rotated
            // captions, then a 1.5 text-height strip for group labels. At 0.125 the caption area
            // is 0.0625 + 220.8 × 0.1248 × 0.125 = 3.50698 and the strip is 0.1875.
            double tableHeaderHeight = TextHeight * 1.5;

            double textBuffer = TextHeight * 0.5;

            double tableColumnHeaderHeight = textBuffer + 220.8 * ScaleFactor * TextHeight;
            double tableHeight = tableHeaderHeight + tableColumnHeaderHeight;

            // Outer frame of the header band, across the full width from y = 0 up to the header
            // height.
            localentities.Add(controller.data.EntMgr.CreateLine(
                new Vector3[] {
                    new Vector3(0, 0, 0),
                    new Vector3(Width, 0, 0),
                    new Vector3(Width, tableHeight, 0),
                    new Vector3(0, tableHeight, 0),
                    new Vector3(0, 0, 0)
                }));

            double cur_x = 0;

            Text tempVarText = (Text)CreateText(TextHeight, "SOO", wildColumnWidth, new Vector3(0, 0, 0));
            tempVarText.Basepoint = new Vector3(margin + cur_x, MeasureTextHeight(tempVarText), 0);
            // Width is cleared after creation, so the width passed to CreateText does not stay on
            // the entity; later texts repeat this pattern.
            tempVarText.Width = 0;
            localentities.Add(tempVarText);

            // In the header, group columns start after the label column and the
            // configuration-label column.
            cur_x += wildColumnWidth;
            cur_x += configLabelWidth;

            // Holds each drawn column's width in drawing units. The row loop walks these keys to
            // place cells and dividers, so only columns that got a caption get cells.
            Dictionary<SOO2Column, double> columnWidths = new Dictionary<SOO2Column,double>();

            foreach (int columnGroupIndex in columnIDs)
            {
                SOO2ColumnGroup columnGroup = Project.Project.Instance.SOO2Manager.GetColumnGroup(columnGroupIndex);
                if (columnGroup == null)
                {
                    continue;
                }
                List<SOO2Column> columns = columnGroup.GetAllVisibleColumns();
                if (columns.Count <= 0)
                {
                    continue;
                }

                // A group is drawn at the larger of its visible-column sum and its minimum, the
                // same choice used for the minimum width above.
                double columnGroupWidth = (columnGroup.visibleColumnMinWidthSum > columnGroup.minWidth ?
                    columnGroup.visibleColumnMinWidthSum : columnGroup.minWidth) * ScaleFactor * TextHeight;

                Text lowerColumnLabelText = (Text)CreateText(TextHeight, columnGroup.displayText, columnGroupWidth, new Vector3(0, 0, 0));
                lowerColumnLabelText.Width = 0;
                double lowerColumnLabelTextWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(lowerColumnLabelText).Width;
                // The group label is centred across the group's width and within the strip above
                // the caption area, using its measured width and height.
                lowerColumnLabelText.Basepoint = new Vector3(cur_x + (columnGroupWidth - lowerColumnLabelTextWidth) / 2, tableColumnHeaderHeight + tableHeaderHeight / 2 + MeasureTextHeight(lowerColumnLabelText) / 2, 0);
                localentities.Add(lowerColumnLabelText);
                // Full-height divider at the left edge of each group.
                localentities.Add(controller.data.EntMgr.CreateLine(
                    new Vector3[] {
                        new Vector3(cur_x, 0, 0),
                        new Vector3(cur_x, tableHeaderHeight + tableColumnHeaderHeight, 0)
                    }, lineColor));
                // column_cur_x walks the columns inside the group, while cur_x jumps ahead to
                // where the next group starts.
                double column_cur_x = cur_x;
                cur_x += columnGroupWidth;

                for (int i = 0; i < columns.Count; i++)
                {
                    double curColumnWidth = 0;
                    if (columnGroup.visibleColumnMinWidthSum >= columnGroup.minWidth)// columns will fit, no extra space
                    {
                        curColumnWidth = columns[i].minWidth * ScaleFactor * TextHeight;
                    }
                    else
                    {
                        int columnExtraMinSpace = columnGroup.minWidth - columnGroup.visibleColumnMinWidthSum;
                        // The spare units are split evenly and the remainder goes one unit each to
                        // the first columns. With 10 spare units over 3 columns, they get 4, 3 and
                        // 3, so the columns sum to the group width.
                        int extraColumnSpace = (columnExtraMinSpace / columns.Count) + (i < columnExtraMinSpace % columns.Count ? 1 : 0);
                        curColumnWidth = (columns[i].minWidth + extraColumnSpace) * ScaleFactor * TextHeight;
                    }

                    // Captions are rotated 90 degrees and start textBuffer above y = 0. After
                    // rotation the measured text height runs horizontally, so subtracting half of
                    // it centres the caption across the column.
                    var tempText = (Text)CreateText(TextHeight, columns[i].displayText, tableColumnHeaderHeight, new Vector3(0, 0, 0));
                    double tempTextHeight = MeasureTextHeight(tempText);
                    tempText.Rotate(new Vector3(), 90);
                    tempText.Basepoint = new Vector3(column_cur_x + curColumnWidth / 2 - tempTextHeight / 2, textBuffer, 0);
                    tempText.Width = 0;
                    localentities.Add(tempText);

                    // The first column's left edge is the group's full-height line drawn above.
                    // Inner dividers therefore start at the second column and stop at the top of
                    // the caption area.
                    if (i > 0)
                    {
                        localentities.Add(controller.data.EntMgr.CreateLine(
                            new Vector3[] {
                            new Vector3(column_cur_x, 0, 0),
                            new Vector3(column_cur_x, tableColumnHeaderHeight, 0)
                        }, lineColor));
                    }
                    columnWidths[columns[i]] = curColumnWidth;
                    column_cur_x += curColumnWidth;
                }
            }

            // The notes caption sits after the last group at cur_x and is centred across
            // minNoteWidth like the rotated column captions, with a full-height divider on its
            // left.
            if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
            {
                Text noteLabel = (Text)CreateText(TextHeight, "NOTES", tableColumnHeaderHeight, new Vector3(0, 0, 0));
                double noteLabelHeight = MeasureTextHeight(noteLabel);
                noteLabel.Rotate(new Vector3(), 90);
                noteLabel.Basepoint = new Vector3(cur_x + minNoteWidth / 2 - noteLabelHeight / 2, textBuffer, 0);
                noteLabel.Width = 0;
                localentities.Add(noteLabel);

                localentities.Add(controller.data.EntMgr.CreateLine(
                    new Vector3[] {
                        new Vector3(cur_x, 0, 0),
                        new Vector3(cur_x, tableHeaderHeight + tableColumnHeaderHeight, 0)
                    }, lineColor));
            }

            // When at least one group column was placed, a line at the top of the caption area
            // separates captions from group labels. It runs from the end of the label columns to
            // the last group's right edge.
            if (cur_x > wildColumnWidth)
            {
                double lowerHeaderMinLine = wildColumnWidth;
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
                {
                    lowerHeaderMinLine += configLabelWidth;
                }
                localentities.Add(controller.data.EntMgr.CreateLine(
                    new Vector3[] {
                        new Vector3(lowerHeaderMinLine, tableColumnHeaderHeight, 0),
                        new Vector3(cur_x, tableColumnHeaderHeight, 0)
                    }, lineColor));
            }

            // Rows hang below the header. Each row is 2.7456 text heights tall (0.3432 at 0.125),
            // and cur_y is the bottom edge of the current row.
            double rowHeight = TextHeight * 2.7456;

            //lower bounds of the next row
            double cur_y = -rowHeight;

            //sort configurations
            List<SOO2Configuration> configList;
            // Rows are ordered by label when the label column is shown, otherwise by display text.
            if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
            {
                configList = StringHelper.sortCollectionByProperty(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "label", false, true);
            }
            else
            {
                configList = StringHelper.sortCollectionByProperty(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "displayText", false, false);
            }

            foreach (var config in configList)
            {

                // Each row frame draws its left side, bottom and right side. Its top edge is the
                // previous row's bottom, or the header frame's line at y = 0 for the first row.
                localentities.Add(controller.data.EntMgr.CreateLine(
                    new Vector3[] {
                        new Vector3(0, cur_y + (2.7456 * TextHeight), 0),
                        new Vector3(0, cur_y, 0),
                        new Vector3(Width, cur_y, 0),
                        new Vector3(Width, cur_y + (2.7456 * TextHeight), 0)
                    }));
                cur_x = 0;

                // With the label column shown, the row starts with the configuration label at x =
                // 0 followed by the display text; otherwise the display text starts at x = 0.
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
                {
                    var labelText = (Text)CreateText(TextHeight, config.label, configLabelWidth, new Vector3(cur_x, 0, 0));
                    labelText.Width = 0;
                    // The basepoint is raised by the measured text height plus half the spare row
                    // height. A measured 0.1 in a 0.3432 row gives 0.1 + 0.1216 = 0.2216 above the
                    // row bottom, and the cells below use the same formula.
                    labelText.Basepoint = new Vector3(margin + cur_x, cur_y + (MeasureTextHeight(labelText) + ((rowHeight) - MeasureTextHeight(labelText)) / 2), 0);
                    localentities.Add(labelText);
                    cur_x += configLabelWidth;
                }

                var testText = (Text)CreateText(TextHeight, config.displayText, wildColumnWidth, new Vector3(cur_x, 0, 0));
                testText.Width = 0;
                testText.Basepoint = new Vector3(margin + cur_x, cur_y + (MeasureTextHeight(testText) + ((rowHeight) - MeasureTextHeight(testText)) / 2), 0);
                localentities.Add(testText);
                cur_x += wildColumnWidth;

                // Each cell gets a left divider and then content chosen by column type. cur_x
                // advances by the column width even when the value is null or nothing is drawn,
                // which keeps later cells aligned.
                foreach (SOO2Column column in columnWidths.Keys)
                {
                    localentities.Add(controller.data.EntMgr.CreateLine(
                        new Vector3[] {
                            new Vector3(cur_x, cur_y, 0),
                            new Vector3(cur_x, cur_y + (rowHeight), 0)
                        }, lineColor));

                    object cellValue = config.GetCellValue(column);

                    if (cellValue != null)
                    {
                        if (column.columnType == typeof(bool))
                        {
                            // A boolean draws a centred X only when true; false leaves the cell
                            // empty.
                            if (cellValue is bool && (bool)cellValue)
                            {
                                Text xText = (Text)CreateText(TextHeight, "X", columnWidths[column], new Vector3(0, 0, 0));
                                xText.Width = 0;
                                double xTextWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(xText).Width;
                                xText.Basepoint = new Vector3(cur_x + (columnWidths[column] - xTextWidth) / 2, cur_y + MeasureTextHeight(xText) + ((rowHeight) - MeasureTextHeight(xText)) / 2, 0);
                                localentities.Add(xText);
                            }
                        }
                        else if (column.columnType == typeof(int))
                        {
                            if (cellValue is int)
                            {
                                string columnText = cellValue.ToString();
                                // Zero is shown as an empty cell, and the double branch below does
                                // the same.
                                if ((int)cellValue == 0)
                                {
                                    columnText = "";
                                }
                                Text intText = (Text)CreateText(TextHeight, columnText, columnWidths[column], new Vector3(0, 0, 0));
                                intText.Width = 0;
                                double intTextWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(intText).Width;
                                intText.Basepoint = new Vector3(cur_x + (columnWidths[column] - intTextWidth) / 2, cur_y + MeasureTextHeight(intText) + ((rowHeight) - MeasureTextHeight(intText)) / 2, 0);
                                localentities.Add(intText);
                            }
                        }
                        else if (column.columnType == typeof(double))
                        {
                            if (cellValue is double)
                            {
                                string columnText = cellValue.ToString();
                                if ((double)cellValue == 0.0)
                                {
                                    columnText = "";
                                }
                                Text intText = (Text)CreateText(TextHeight, columnText, columnWidths[column], new Vector3(0, 0, 0));
                                intText.Width = 0;
                                double intTextWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(intText).Width;
                                intText.Basepoint = new Vector3(cur_x + (columnWidths[column] - intTextWidth) / 2, cur_y + MeasureTextHeight(intText) + ((rowHeight) - MeasureTextHeight(intText)) / 2, 0);
                                localentities.Add(intText);
                            }
                        }
                        else if (column.columnType == typeof(SOO2DataManager.SOOColor))
                        {
                            if (cellValue is SOO2DataManager.SOOColor)
                            {
                                SOO2DataManager.SOOColor tempColor = (SOO2DataManager.SOOColor)cellValue;
                                if (!tempColor.IsBlank)
                                {
                                    string colorString = cellValue.ToString();
                                    // A non-blank colour becomes a rectangle as wide as the column
                                    // and two text heights tall. It is outlined in the colour,
                                    // filled with the same colour at alpha 64, and its basepoint
                                    // is set to the cell centre.
                                    Rectangle colorRect = controller.data.EntMgr.CreateRectangle(new Vector3(), columnWidths[column], TextHeight*2f, tempColor.Color);
                                    colorRect.Fill = new FillStyle(true, Color.FromArgb(64, tempColor.Color));
                                    colorRect.Basepoint = new Vector3(cur_x + columnWidths[column] / 2, cur_y + (rowHeight) / 2, 0);
                                    localentities.Add(colorRect);
                                }
                            }
                        }
                        else
                        {
                            // Any other column type shows the value's ToString centred in the
                            // cell.
                            Text intText = (Text)CreateText(TextHeight, cellValue.ToString(), columnWidths[column], new Vector3(0, 0, 0));
                            intText.Width = 0;
                            double intTextWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(intText).Width;
                            intText.Basepoint = new Vector3(cur_x + (columnWidths[column] - intTextWidth) / 2, cur_y + MeasureTextHeight(intText) + ((rowHeight) - MeasureTextHeight(intText)) / 2, 0);
                            localentities.Add(intText);
                        }
                    }

                    cur_x += columnWidths[column];
                }

                if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
                {
                    // Divider at x = configLabelWidth, between the configuration label and the
                    // display text.
                    localentities.Add(controller.data.EntMgr.CreateLine(
                        new Vector3[] {
                        new Vector3(configLabelWidth, cur_y, 0),
                        new Vector3(configLabelWidth, cur_y + rowHeight, 0)
                    }, lineColor));
                }

                if (Project.Project.Instance.SOO2Manager.columnNotesVisible)
                {
                    // cur_x is now the right edge of the last column, where the notes column
                    // begins. Non-blank notes are centred across minNoteWidth.
                    localentities.Add(controller.data.EntMgr.CreateLine(
                        new Vector3[] {
                            new Vector3(cur_x, cur_y, 0),
                            new Vector3(cur_x, cur_y + rowHeight, 0)
                        }, lineColor));

                    if (!string.IsNullOrWhiteSpace(config.configurationNote))
                    {
                        Text noteText = (Text)CreateText(TextHeight, config.configurationNote, minNoteWidth, new Vector3(0, 0, 0));
                        noteText.Width = 0;
                        double noteTextWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(noteText).Width;
                        noteText.Basepoint = new Vector3(cur_x + (minNoteWidth - noteTextWidth) / 2, cur_y + MeasureTextHeight(noteText) + ((rowHeight) - MeasureTextHeight(noteText)) / 2, 0);
                        localentities.Add(noteText);
                    }
                }

                // Moves down one row for the next configuration.
                cur_y -= rowHeight;
            }

            // The created entities are taken out of the entity manager, and the returned array
            // goes to Update, which builds a block definition from it.
            return controller.data.EntMgr.RemoveEntities(localentities.ToArray());
        }

        protected Entity CreateText(float height, string msg, double width, Vector3 basepoint)
        {
            // Creates a left- and bottom-aligned Arial text in the general bucket, with the font
            // size equal to the given height. The width is applied only when positive, so 0 leaves
            // the width as created.
            var textEnt = controller.data.EntMgr.CreateText(basepoint, msg,
                default(Color?), default(LineStyle?), -1, EntityManager.Bucket.General);
            textEnt.Font = new Font("Arial", height);
            textEnt.IsScreenLocked = false;
            textEnt.HorizontalAlignment = Text.HAlign.Left;
            textEnt.VerticalAlignment = Text.VAlign.Bottom;
            if (width > 0)
            {
                textEnt.Width = width;
            }
            return textEnt;
        }

        #region GrabEditInterface Members

        public bool CornerDragged(PageItemEdit command, MouseEventArgs e, OpenGLDesigner.OpenGLDesigner OGdesigner)
        {
            Vector3 pointerpt = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
            // Corners 0 and 3 resize from the left; any other corner resizes from the right.
            bool isLeft = command.selectedCorner == 0 || command.selectedCorner == 3;
            double newWidth = 0;
            double x = X;

            //icon width
            double width = Width - (command.Corners[1].X - command.Corners[0].X);

            //icon width + new text width - margin. Margin is the distance between the left edge of the
            //icon and the left edge of the text.  This value is the distance from the pointerpoint
            //to the left edge of the icon.  This assumes we are dealing with the left corner
            if (isLeft)
            {
                // A left drag keeps the right corner fixed and moves X to the pointer; a right
                // drag keeps the left corner fixed. With corners at 2 and 10 and Width 8 the
                // offset is 0, so dragging the right corner to 12 gives a width of 10.
                newWidth = command.Corners[1].X + width - pointerpt.X;
                x = pointerpt.X;
            }
            else //right corner
            {
                newWidth = pointerpt.X + width - command.Corners[0].X;
            }

            //make sure it's not less than one char + margins
            if (newWidth < this.MinWidth())
            {
                // When clamped on a left drag, X is recomputed so the right edge stays where it
                // was.
                if (isLeft)
                {
                    x = command.Corners[1].X + width - MinWidth();
                }
                newWidth = MinWidth();
            }

            // Only a real change touches the item. On a left drag, X and the block instance
            // basepoint shift by the same amount so the drawing does not jump before the next
            // rebuild. The return value reports whether the width changed.
            if (newWidth != Width)
            {
                Width = newWidth;
                if (isLeft)
                {
                    double diff = x - X;
                    X = x;
                    if (this.BlockInstance != null)
                    {
                        this.BlockInstance.Basepoint = new Vector3(this.BlockInstance.Basepoint.X + diff, this.BlockInstance.Basepoint.Y, this.BlockInstance.Basepoint.Z);
                    }
                }
                return true;
            }
            return false;
        }

        public double MinWidth()
        {
            // Returns 0 until the first CreateTable has run.
            return _MinWidth;
        }

        public void QuickUpdate()
        {
            // The grab-edit refresh runs the full rebuild.
            Update();
        }
        #endregion
    }
}
