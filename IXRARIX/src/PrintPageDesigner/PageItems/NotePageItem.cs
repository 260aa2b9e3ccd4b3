/*
 * Draws an editable text note: a centered title, a horizontal rule 1.5 text heights below it, and
 * a left-aligned body given the note's Width. Update removes the previously drawn entities, builds
 * the pieces with CreateNote, wraps them in a block and inserts it at Basepoint. Width is bounded
 * below by MinWidth, which is 20 text heights; both UserWidth and CornerDragged enforce it.
 * CornerDragged resizes the note during a grab edit and, for a left corner, also shifts X and the
 * block insert so the right edge stays in place.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class NotePageItem : BasePageItem, GrabEditInterface
    {
        /// <summary>
        /// Backing field for TextHeight; the setter stores only positive values.
        /// </summary>
        private float textHeight;

        public NotePageItem(PageItemController controller)
            : base(controller)
        {
            // With 0.125, Width starts at 50 × 0.125 = 6.25, well above MinWidth's 2.5.
            TextHeight = 0.125f;
            Width = 50 * TextHeight;

            Title = "Note Name";
            // Placeholder body that stays visible until a real body is assigned.
            Body = "This is a sample note body text if you are seeing this something went wrong reading your saved note..." + Environment.NewLine + Environment.NewLine + "sorry!";
        }

        private NotePageItem()
        {
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Title")]
        [System.ComponentModel.Category("Note")]
        public string Title
        {
            get;
            set;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Body")]
        [System.ComponentModel.Category("Note")]
        public string Body
        {
            get;
            set;
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Width")]
        [System.ComponentModel.Category("Note")]
        public double UserWidth
        {
            get
            {
                return Width;
            }

            set
            {
                // Values at or below MinWidth are clamped to it. For example, TextHeight 0.125
                // gives a MinWidth of 2.5, so setting 1 yields 2.5.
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

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Text Size")]
        [System.ComponentModel.Category("Note")]
        public float TextHeight
        {
            get
            {
                return textHeight;
            }

            set
            {
                // Zero and negatives are ignored. Changing the height does not re-check Width
                // against the new MinWidth.
                if (value > 0)
                {
                    textHeight = value;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            bool commandEnts = RemoveSelectedCommandEnts();

            // remove any existing drawing entities
            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null)
                {
                    Basepoint = BlockInstance.Basepoint;
                }
            }
            // A block is created and the selection restored only when CreateNote returns entities.
            Entity[] noteEnts = CreateNote();
            if (noteEnts != null)
            {
                BlockDefinition block = controller.data.EntMgr.CreateBlock(noteEnts, true);
                this.BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, block);
                this.DrawData = new Entity[] { block, this.BlockInstance };
                if (commandEnts)
                {
                    AddToSelectedCommandEnts();
                }
            }
        }

        /// <summary>
        /// Builds the title, rule and body relative to the origin. Both the normal path and the
        /// catch path return what RemoveEntities gives back for the collected list, so any entities
        /// created before a failure are still handed over.
        /// </summary>
        protected Entity[] CreateNote()
        {
            List<Entity> localTempData = new List<Entity>();
            try
            {
                Vector3 noteOffset = new Vector3();

                Text title = (Text)CreateText(Title, Width);
                title.HorizontalAlignment = Text.HAlign.Center;
                // The title is centered, so its basepoint sits at half the width, e.g. 3.125 for
                // Width 6.25.
                title.Basepoint = new Vector3(Width / 2, 0, 0);
                localTempData.Add(title);
                // With TextHeight 0.125, the rule and the body basepoint sit at y = -0.1875.
                noteOffset.Y -= textHeight * 1.5;
                Polyline line = controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(0, noteOffset.Y, 0), new Vector3(Width, noteOffset.Y, 0) });
                localTempData.Add(line);
                Text body = (Text)CreateText(Body, Width);
                body.Basepoint = noteOffset;
                localTempData.Add(body);
                noteOffset.Y += MeasureTextHeight(body) / 2 + TextHeight;
                noteOffset.Y *= 2;
                noteOffset.X = Width;
                return controller.data.EntMgr.RemoveEntities(localTempData.ToArray());
            }
            catch
            {
                return controller.data.EntMgr.RemoveEntities(localTempData.ToArray());
            }
        }

        /// <summary>
        /// Creates Arial text sized by TextHeight, not screen locked, and aligned left and bottom.
        /// A width is set only when it is positive.
        /// </summary>
        protected Entity CreateText(string msg, double width)
        {
            Text body = controller.data.EntMgr.CreateText(new Vector3(), msg);
            body.Font = new System.Drawing.Font("Arial", TextHeight);
            body.IsScreenLocked = false;
            body.HorizontalAlignment = Text.HAlign.Left;
            body.VerticalAlignment = Text.VAlign.Bottom;
            if (width > 0)
            {
                body.Width = width;
            }

            return body;
        }

        public bool CornerDragged(PageItemEdit command, MouseEventArgs e, OpenGLDesigner.OpenGLDesigner OGdesigner)
        {
            // Converts the mouse pixel position into drawing coordinates.
            Vector3 newMouse = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);

            // Corners 0 and 3 are the left side. Any other corner moves the right edge.
            bool left = command.selectedCorner == 0 || command.selectedCorner == 3;

            double newWidth = 0;
            double newX = X;

            // dist is the difference between Width and the corner span stored in the command,
            // added back into the new width. For example, Width 6 with corners at x 1 and 6.5
            // gives a span of 5.5 and dist 0.5; dragging right to x 8 gives 8 + 0.5 - 1 = 7.5.
            double dist = (Width - (command.Corners[1].X - command.Corners[0].X));

            if (left)
            {
                newWidth = command.Corners[1].X + dist - newMouse.X;
                newX = newMouse.X;
            }
            else
            {
                newWidth = newMouse.X + dist - command.Corners[0].X;
            }

            // max holds the minimum width. Below it, the width is clamped, and for a left drag
            // newX is recomputed so the right edge stays where it was.
            double max = MinWidth();

            if (newWidth < max)
            {
                if (left)
                {
                    newX = command.Corners[1].X + dist - max;
                }
                newWidth = max;
            }

            // Returns true only when the width actually changes.
            if (newWidth != Width)
            {
                Width = newWidth;
                if (left)
                {
                    // Shifts the existing block insert by the same amount as X, so the drawn note
                    // follows without being regenerated.
                    double diffX = newX - X;
                    X = newX;

                    if (BlockInstance != null)
                    {
                        BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X + diffX, BlockInstance.Basepoint.Y, BlockInstance.Basepoint.Z);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Twenty text heights, e.g. 2.5 when TextHeight is 0.125.
        /// </summary>
        public double MinWidth()
        {
            return 20 * Convert.ToDouble(TextHeight);
        }

        /// <summary>
        /// Performs a full regeneration through Update.
        /// </summary>
        public void QuickUpdate()
        {
            Update();
        }
    }
}
