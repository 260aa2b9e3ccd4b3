/*
 * Builds a print-page item that lists each Sequence of Operations configuration as a heading, a
 * rule line and its narrative text, stacked downward in one column. Update removes the previously
 * drawn entities, calls CreateNote to lay out the text and lines, then wraps them in a block
 * definition and an instance placed at the saved basepoint. Column width is stored in the base
 * Width. The ColumnWidth setter and CornerDragged keep it at least MinWidth, which is 20 times the
 * text height. CornerDragged resizes the width as a corner is dragged and moves X when a left
 * corner is used.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    [DisplayName("SOO Narrative")]
    public class SOO2Narrative : BasePageItem, GrabEditInterface
    {
        float textHeight;
        double colHeight;

        public SOO2Narrative(PageItemController controller) : base(controller)
        {
            // Setting TextHeight also sets ColumnWidth to 50 × 0.125 = 6.25, which is above the
            // 2.5 MinWidth for that height.
            TextHeight = 0.125f;
            ColumnWidth = 50 * TextHeight;
            UserHeight = 36;
        }
        SOO2Narrative()
        { }

        [Browsable(true), DisplayName("Text Height")]
        public float TextHeight
        {
            get { return textHeight; }
            set
            {
                // Zero or negative heights are ignored. A valid height also resets the column
                // width to 50 times itself, so 0.2 gives 10.
                if (value > 0)
                {
                    textHeight = value;
                    ColumnWidth = 50 * textHeight;
                }
            }
        }

        [Browsable(true), DisplayName("Column Width")]
        public double ColumnWidth
        {
            get { return Width; }
            set
            {
                // Values at or below MinWidth clamp to it, so setting 1 with text height 0.125
                // yields 2.5.
                if (value > MinWidth())
                    Width = value;
                else
                    Width = MinWidth();
            }
        }

        [Browsable(true), DisplayName("Column Height")]
        public double UserHeight
        {
            get { return colHeight; }
            // Heights of 1 or less are ignored and the previous value is kept.
            set { if (value > 1) { colHeight = value; } }
        }
        public override void Update()
        {
            base.Update();
            // Records whether this item's entities were in the command selection, so selection can
            // be restored after the rebuild.
            var cmdEnts = RemoveSelectedCommandEnts();

            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                // Carries the current instance basepoint over, so a move made by the user survives
                // the rebuild.
                if (BlockInstance != null)
                    Basepoint = BlockInstance.Basepoint;
            }

            Entity[] SOO2 = CreateNote(true);
            if (SOO2 != null && SOO2.Length > 0)
            {
                BlockDefinition blockObj = controller.data.EntMgr.CreateBlock(SOO2, true);
                BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, blockObj);
                DrawData = new Entity[] { blockObj, BlockInstance };
                if (cmdEnts)
                    AddToSelectedCommandEnts();
            }
        }

        protected Entity[] CreateNote(bool removeAtEnd = true)
        {
            List<Entity> tmpEntities = new List<Entity>();
            if (Project.Project.Instance.SOO2Manager == null)
                return tmpEntities.ToArray();

            double incrementY = 0.0f;

            List<SOO2Configuration> sortedList = null;
            // With labels visible, configurations are sorted by label with convertStringsToInts
            // set; otherwise they are sorted by display text.
            if (Project.Project.Instance.SOO2Manager.columnLabelVisible)
                sortedList = StringHelper.sortCollectionByProperty(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "label", convertStringsToInts: true);
            else
                sortedList = StringHelper.sortCollectionByProperty(Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "displayText");

            foreach (SOO2Configuration c in sortedList)
            {
                tmpEntities.Add(CreateText(textHeight * 1.2f, (Project.Project.Instance.SOO2Manager.columnLabelVisible ? c.label + ". " : "") + c.displayText, ColumnWidth, new Vector3(0, incrementY, 0)));

                // Each entry lowers y by 2× text height after the heading, then by the measured
                // narrative height plus another 2×. With height 0.125 and a narrative measuring
                // 0.5, y goes 0 → -0.25 → -0.75 → -1.0.
                incrementY -= textHeight * 2 * 1;

                Polyline horizLine = controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(0, incrementY, 0), new Vector3(ColumnWidth, incrementY, 0) });
                tmpEntities.Add(horizLine);

                string str = Project.Project.Instance.SOO2Manager.GetNarrative(c);
                Text narrativeText = (Text)CreateText(textHeight, str, ColumnWidth, new Vector3(0, incrementY, 0));
                tmpEntities.Add(narrativeText);

                incrementY -= MeasureTextHeight(narrativeText);
                incrementY -= textHeight * 2 * 1;
            }

            // y stays at zero only when no configuration was laid out, so the placeholder message
            // is drawn instead.
            if (incrementY == 0.0f)
            {
                tmpEntities.Add(CreateText(textHeight * 1.2f, "There are no configurations in the Sequence of Operations.", ColumnWidth, new Vector3(0, 0, 0)));
            }

            // Entities are created through the entity manager and then removed from it. The array
            // returned here becomes the block content in Update.
            return controller.data.EntMgr.RemoveEntities(tmpEntities.ToArray());
        }

        protected Entity CreateText(float height, string msg, double width, Vector3 basepoint)
        {
            var text = controller.data.EntMgr.CreateText(basepoint, msg);
            text.Font = new System.Drawing.Font("Arial", height);
            text.IsScreenLocked = false;
            text.HorizontalAlignment = Text.HAlign.Left;
            text.VerticalAlignment = Text.VAlign.Top;
            if (width > 0)
                text.Width = width;
            return text;
        }

        public bool CornerDragged(PageItemEdit command, MouseEventArgs e, OpenGLDesigner.OpenGLDesigner OGdesigner)
        {
            Vector3 WorldCoord = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);

            // Corners 0 and 3 are the left side. Dragging them moves the left edge and X, while
            // the right corners keep the left edge fixed.
            bool leftCorners = command.selectedCorner == 0 || command.selectedCorner == 3;
            double deltaWidth = 0;
            double newBasePointX = X;
            // The border is the item width minus the corner span, added back so the new width
            // covers the whole item. With width 6.25 and corners at 0 and 6.0, the border is 0.25;
            // dragging a right corner to x = 8 gives 8.25.
            double borderWidth = Width - (command.Corners[1].X - command.Corners[0].X);
            if (leftCorners)
            {
                deltaWidth = command.Corners[1].X + borderWidth - WorldCoord.X;
                newBasePointX = WorldCoord.X;
            }
            else
            {
                deltaWidth = WorldCoord.X + borderWidth - command.Corners[0].X;
            }

            if (deltaWidth < MinWidth())
            {
                // When a left drag is clamped, the basepoint is placed so that the right edge
                // stays where it was.
                if (leftCorners)
                    newBasePointX = command.Corners[1].X + borderWidth - MinWidth();
                deltaWidth = MinWidth();
            }

            // Returns true only when the width actually changes.
            if (deltaWidth != Width)
            {
                Width = deltaWidth;

                if (leftCorners)
                {
                    double diff = newBasePointX - X;
                    X = newBasePointX;
                    // if we set the section page items basepoint change the block instance basepoint by the same amount
                    // so we keep the same position that we incremented the section page item basepoint too
                    if (BlockInstance != null)
                        BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X + diff, BlockInstance.Basepoint.Y, BlockInstance.Basepoint.Z);
                }

                return true;
            }

            return false;
        }

        public double MinWidth()
        {
            return 20 * Convert.ToDouble(TextHeight);
        }

        public void QuickUpdate()
        {
            Update();
        }
    }
}
