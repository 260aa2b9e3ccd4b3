/*
 * Draws the notes from the project's SOO2Manager as a two-column list on a print page: keys on the
 * left, note text on the right, sorted by key and built into one block by Update. If nothing is
 * listed, a placeholder sentence is drawn instead. Width follows TextHeight and can be changed
 * through ColumnWidth or by dragging a corner, and both paths hold it at no less than 20 text
 * heights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using System.Windows.Forms;
using System.ComponentModel;
using IXRARIX.Project;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    [DisplayName("SOO Notes")]
    public class SOO2Description : BasePageItem, GrabEditInterface
    {
        private float textHeight;
        private double colHeight;

        public SOO2Description(PageItemController controller)
            : base(controller)
        {
            // TextHeight is set first because the ColumnWidth clamp depends on it. At 0.125 the
            // column width becomes 6.25 and the minimum 2.5.
            TextHeight = 0.125f;
            ColumnWidth = 50f * TextHeight;
            UserHeight = 36;
        }

        private SOO2Description()
        {
        }

        [Browsable(true)]
        [DisplayName("Text Height")]
        public float TextHeight
        {
            get { return textHeight; }
            set
            {
                // Non-positive heights are ignored. A new height resets the width to 50 text
                // heights through ColumnWidth.
                if (value > 0)
                {
                    textHeight = value;
                    ColumnWidth = 50 * textHeight;
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Column Width")]
        public double ColumnWidth
        {
            get { return Width; }
            set
            {
                // Widths at or below MinWidth are raised to it.
                if (value > MinWidth())
                {
                    Width = value;
                }
                else
                {
                    Width = MinWidth();
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Column Height")]
        public double UserHeight
        {
            get { return colHeight; }
            set
            {
                // Values of 1 or less are ignored.
                if (value > 1)
                {
                    colHeight = value;
                }
            }
        }

        public override void Update()
        {
            base.Update();

            // Same rebuild as the table item: the old block is removed and its basepoint kept,
            // then the new entities are wrapped in a fresh block, which is reselected if the old
            // one was selected.
            bool commandWasSelected = RemoveSelectedCommandEnts();

            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null)
                {
                    Basepoint = BlockInstance.Basepoint;
                }
            }

            Entity[] localentities = CreateNote();

            if (localentities != null && localentities.Length > 0)
            {
                BlockDefinition sym = controller.data.EntMgr.CreateBlock(localentities);

                BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, sym);
                DrawData = new Entity[] { sym, BlockInstance };
                if (commandWasSelected)
                {
                    AddToSelectedCommandEnts();
                }
            }

        }

        protected Entity[] CreateNote(bool removeAtEnd = true)
        {
            List<Entity> localentities = new List<Entity>();
            if (Project.Project.Instance.SOO2Manager == null)
            {
                return localentities.ToArray();
            }

            // cur_y runs downward from 0. It stays 0 only when no note was laid out, which
            // triggers the placeholder text below.
            double cur_y = 0;
            Dictionary<string, string> notes = Project.Project.Instance.SOO2Manager.GetAllNotes();
            if (notes != null)
            {
                List<string> descList = notes.Keys.ToList();
                descList.Sort();
                foreach (var key in descList)
                {
                    // Keys get the first tenth of the width, and note text starts at 15% of the
                    // width and may use 85% of it.
                    var keyText = (Text)CreateText(textHeight, key,
                        0.1 * ColumnWidth,
                        new Vector3(0, cur_y, 0));
                    localentities.Add(keyText);
                    var keyHeight = MeasureTextHeight(keyText);

                    var valueText = (Text)CreateText(textHeight, notes[key],
                        0.85 * ColumnWidth,
                        new Vector3(0.15 * ColumnWidth, cur_y, 0));
                    localentities.Add(valueText);
                    var valueheight = MeasureTextHeight(valueText);

                    // Adjust the cury
                    cur_y -= (keyHeight >= valueheight? keyHeight: valueheight);
                    // Bottom-anchored text grows upward, so the row is placed again with its bottom at cur_y.
                    controller.data.EntMgr.RemoveEntities(new Entity[] { keyText, valueText });
                    // The measuring pair leaves both the entity manager and the list before the
                    // row is recreated at the lowered cur_y.
                    localentities.RemoveRange(localentities.Count - 2, 2);
                    localentities.Add(CreateText(textHeight, key,
                        0.1 * ColumnWidth,
                        new Vector3(0, cur_y, 0)));
                    localentities.Add(CreateText(textHeight, notes[key],
                        0.85 * ColumnWidth,
                        new Vector3(0.15 * ColumnWidth, cur_y, 0)));
                    // A gap of two text heights follows each row. A key 0.15 high beside a value
                    // 0.45 high takes cur_y from 0 to -0.45 for placement, then to -0.7 at text
                    // height 0.125.
                    cur_y -= textHeight * 2;
                }
            }

            if (cur_y == 0)
            {
                // If there were no notes in the SOO Note view, then create a note that tells
                // the End User there were no notes to show
                localentities.Add(CreateText( textHeight * 1.2F, "There are no notes in the Sequence of Operations.",
                    ColumnWidth, new Vector3(0, 0 ,0)));
            }

            // Entities leave the entity manager here, and Update builds a block from the returned
            // array.
            return controller.data.EntMgr.RemoveEntities(localentities.ToArray());
        }

        protected Entity CreateText(float height, string msg, double width, Vector3 basepoint)
        {
            // Left- and bottom-aligned Arial text at the given size, with the width applied only
            // when positive.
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
            // Corners 0 and 3 resize from the left and move X; other corners resize from the
            // right. The new width is clamped to MinWidth, and on a left drag the block instance
            // shifts along with X.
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
                if (isLeft)
                {
                    x = command.Corners[1].X + width - MinWidth();
                }
                newWidth = MinWidth();
            }

            if (newWidth != Width)
            {
                // Width is set directly, bypassing the ColumnWidth clamp, since the MinWidth check
                // above already holds it in range. The return value tells the caller whether the
                // width changed.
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
            // 20 text heights, 2.5 at the default 0.125.
            return 20 * Convert.ToDouble(TextHeight);
        }

        public void QuickUpdate()
        {
            Update();
        }
        #endregion
    }
}
