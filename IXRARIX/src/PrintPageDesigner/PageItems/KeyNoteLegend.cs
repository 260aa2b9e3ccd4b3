/*
 * Builds a page legend of key notes as one block of drawing entities: a titled header band, a row
 * for each visible note (a leader marker plus wrapped text), optional category headings, and an
 * outer rectangle. Update removes the previous entities, calls CreateLegend to build new ones, and
 * places the new block at the saved base point. Rows are created first and laid out afterwards,
 * because each row's height comes from measuring its text. Dragging a corner changes only the
 * width, which cannot go below twenty text heights, and QuickUpdate rebuilds the legend
 * afterwards.
 */
namespace IXRARIX.PrintPageDesigner.PageItems
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using IXRARIX.BaseDesigner;
    using IXRARIX.BaseDesigner.Drawing;
    using IXRARIX.BaseDesigner.EntityManager;
    using IXRARIX.BaseDesigner.KeyNoteManager;
    using IXRARIX.OpenGLDesigner;
    using IXRARIX.OpenGLDesigner.Commands;
    using IXRARIX.Project;
    using static IXRARIX.BaseDesigner.Drawing.Text;

    public class KeyNoteLegend : BasePageItem, GrabEditInterface
	{
		/// <summary>
		/// Font height in drawing units; the other sizes are multiples of it, such as the marker
		/// column (6×) and the minimum width (20×).
		/// </summary>
		private double _textHeight;
		/// <summary>
		/// When true, the legend lists project-wide notes and DrawingIDs is not used.
		/// </summary>
		private bool projectNotes;
        private bool _groupByCategory;

        [Browsable(false)]
        [DisplayName("Source Drawings")]
        public List<int> DrawingIDs { get; set; } = new List<int>();

        public KeyNoteLegend(PageItemController controller, bool projectLegend = false) : base(controller)
		{
			_textHeight = 0.125;
            // With the default height of 0.125, the starting width is 5 units.
            Width = 40 * _textHeight;
			projectNotes = projectLegend;
		}

		protected KeyNoteLegend() : base()
		{
		}

		[Browsable(true)]
		[DisplayName("Text Size")]
        [Category("Note Legend")]
		public double TextHeight
		{
			get
			{
				return _textHeight;
			}
			set
			{
				// Zero or negative values are ignored, so the previous height is kept.
				if (value > 0)
				{
					_textHeight = value;
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Group By Category")]
		[Category("Note Legend")]
		public bool ByCategory
		{
			get
			{
				return _groupByCategory;
			}
			set
			{
				_groupByCategory = value;
			}
		}

		/// <summary>
		/// Width of the marker column; note text gets Width minus this. At a height of 0.125 it is
		/// 0.75.
		/// </summary>
		private double markerSpace
		{
			get
			{
				return _textHeight * 6;
			}
		}


		public override void Update()
		{
			base.Update();
			if (DrawData != null)
			{
				controller.data.EntMgr.RemoveEntities(DrawData);
				// The base point is read back from the existing block instance so that a legend
				// the user moved keeps its position after the rebuild.
				if (BlockInstance != null)
				{
					Basepoint = BlockInstance.Basepoint;
				}
			}
			var newBlock = controller.data.EntMgr.CreateBlock(CreateLegend());
			// If no block or no symbols come back, no instance is added and BlockInstance and
			// DrawData stay as they were.
			if (newBlock != null && newBlock.Symbol != null && newBlock.Symbol.Count() > 0)
			{
				BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, newBlock);

				DrawData = new Entity[] { newBlock, BlockInstance };
			}
		}

		/// <summary>
		/// Top-left alignment lets later Move calls position the text by its upper-left corner; a
		/// width of zero or less leaves the default width.
		/// </summary>
		protected Entity CreateText(string msg, double width)
		{
			var text = controller.data.EntMgr.CreateText(new Vector3(), msg);
			text.Font = new Font("Arial", (float)TextHeight);
			text.IsScreenLocked = false;
			text.HorizontalAlignment = HAlign.Left;
			text.VerticalAlignment = VAlign.Top;
			if (width > 0)
			{
				text.Width = width;
			}
			return text;
		}

		/// <summary>
		/// Create the key note legend based on the key notes added to the drawing
		/// </summary>
		private Entity[] CreateLegend()
		{
            var entities = new List<Entity>();

			// The band is centred at half the width and two heights down, so it spans from y = 0
			// to four text heights below.
			var wipe = controller.data.EntMgr.CreateRectangle(new Vector3(Width / 2, -TextHeight * 2, 0), Width, TextHeight * 4);
			entities.Add(wipe);

			var header = (Text)CreateText(projectNotes ? "PROJECT NOTES" : "KEYNOTES", wipe.Width);
			header.Basepoint = wipe.Basepoint;
			header.HorizontalAlignment = HAlign.Center;
			entities.Add(header);

			// The first row starts seven heights down, three below the bottom of the header band.
			var markerLoc = -TextHeight * 7;

			var notes = projectNotes ? Project.Instance.KeyNoteManager.GetProjectNotes() : Project.Instance.KeyNoteManager.GetDrawingNoteContent(DrawingIDs);
            var rows = new List<Entity[]>();
            if (_groupByCategory)
            {
                // Notes with a null or empty category get no heading but are still listed; hidden
                // notes and notes with empty content are skipped in both branches.
                var groups = notes.GroupBy(x => x.Category);
                foreach (var group in groups)
                {
                    if (!string.IsNullOrEmpty(group.Key))
                    {
                        rows.Add(CreateGroupHeader(group.Key));
                    }
                    foreach (var note in group)
                    {
                        if (!string.IsNullOrEmpty(note.Content) && note.Visible)
                        {
                            rows.Add(CreateRow(note));
                        }
                    }
                }
            }
            else
            {
                foreach (KeyNote note in notes)
                {
                    if (!string.IsNullOrEmpty(note.Content) && note.Visible)
                    {
                        rows.Add(CreateRow(note));
                    }
                }
            }

            var rowHeight = SetRowHeight(rows);
            // Column x offsets, each shifted left by one text height when applied. At a height of
            // 0.125, the leader or group heading lands at 0.25 and the note text at 0.625.
            var hPos = new double[] { markerSpace / 2, markerSpace };

            for (int i = 0; i < rows.Count; ++i)
            {
                var col = 0;
                for (int j = 0; j < rows[i].Length; ++j)
                {
                    rows[i][j].Move(new Vector3(hPos[col++] - _textHeight, markerLoc, 0));
                    entities.Add(rows[i][j]);
                }
                // Each row moves the cursor down by its own height, so after the loop markerLoc is
                // the legend's bottom edge.
                markerLoc -= (double)rowHeight[i];
            }

            // The outer rectangle spans from y = 0 down to markerLoc.
            var bottom = controller.data.EntMgr.CreateRectangle(new Vector3(Width / 2, markerLoc / 2, 0), Width, Math.Abs(markerLoc));
            entities.Add(bottom);

            return controller.data.EntMgr.RemoveEntities(entities);
		}

		private Entity[] CreateRow(KeyNote note)
		{
			// The last argument is the negation of the note's ProjectWide flag.
			var leader = controller.data.EntMgr.CreateComboLeader(note.ID, null, note.Label, new Vector3(TextHeight * 0.5, 0, 0), _textHeight, !note.ProjectWide);
			var color = GetOverrideColor(note.ID);
			if (color.HasValue)
			{
				leader.Color = color.Value;
			}
			var text = controller.data.EntMgr.CreateText(new Vector3(0, _textHeight * 0.8, 0), note.Content);
			// The text is narrower than the legend by the marker column, so it wraps beside the
			// leader.
			text.Width = Width - markerSpace;
            text.Font = new Font(text.Font.FontFamily, (float)_textHeight);
            return new Entity[] { leader, text };
		}

		private Color? GetOverrideColor(int id)
		{
			// Only the first viewport on the page is checked. The first leader whose layer is
			// ByLayer gives the colour, taken from design layers when SyncLayersToDesign is set
			// and otherwise from the viewport's own layers. Failing that, the colour is used only
			// if all leaders share it; otherwise null is returned.
			List<LayoutDrawingPageItem> viewports = GetPageViewports();
			if (viewports != null && viewports.Count > 0)
			{
				var viewport = viewports.First();
				var data = Project.Instance.GetDrawingData(viewport.DrawingID);
				if (data != null)
				{
					var leaders = Project.Instance.KeyNoteManager.GetLeaders(data.ID, id);
					var colors = new List<Color>();
					if (leaders != null)
					{
						foreach (var leader in leaders)
						{
							if (leader == null)
							{
								continue;
							}
							colors.Add(leader.Color);
							if (viewport.SyncLayersToDesign)
							{
								var layer = data.EntMgr.Layers.GetLayer(leader.Layer);
								if (layer != null && layer.ColorMode == Layer.ColorModes.ByLayer)
								{
									return layer.Color;
								}
							}
							else if (viewport.LayerMgr != null)
							{
								var layer = viewport.LayerMgr.GetLayer(leader.Layer);
								if (layer != null && layer.ColorMode == Layer.ColorModes.ByLayer)
								{
									return layer.Color;
								}
							}
						}
						colors = colors.Distinct().ToList();
						if (colors.Count == 1)
						{
							return colors[0];
						}
					}
				}
			}
			return null;
		}

		private Entity[] CreateGroupHeader(string heading)
		{
			// The heading is 1.5 times the text size and, being a single cell, sits in the marker
			// column.
			var text = controller.data.EntMgr.CreateText(new Vector3(0, _textHeight, 0), heading);
			text.Width = Width - markerSpace;
            text.Font = new Font(text.Font.FontFamily, (float)_textHeight * 1.5f);
            return new Entity[] { text };
		}

		private Dictionary<int, double> SetRowHeight(List<Entity[]> cells)
		{
			var rowHeight = new Dictionary<int, double>();
			// Row height is the tallest measured Text cell plus three text heights of padding;
			// cells that are not Text are not measured. For example, text measuring 0.15 at a
			// height of 0.125 gives 0.15 + 0.375 = 0.525.
			for (int i = 0; i < cells.Count; ++i)
			{
				double maxTextHeight = 0;
				foreach (Entity cell in cells[i])
				{
					if(cell is Text)
					{
						double textHeight = MeasureTextHeight((Text)cell);
						if (textHeight > maxTextHeight)
						{
							maxTextHeight = textHeight;
						}
					}
				}
				rowHeight[i] = maxTextHeight + TextHeight * 3;
			}

			return rowHeight;
		}

		#region GripEditInterface
		public bool CornerDragged(PageItemEdit command, MouseEventArgs e, OpenGLDesigner OGdesigner)
        {
            var loc = OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
			var left = (command.selectedCorner == 0 || command.selectedCorner == 3);
            var newWidth = 0.0;
            var newX = X;
			// fixedWidth is the part of Width not covered by the dragged corners' horizontal span.
			// Corners 0 and 3 are the left edge.
			var fixedWidth = Width - (command.Corners[1].X - command.Corners[0].X);
			if (left)
			{
				// With corners at x = 0 and 5 and a fixedWidth of 0, dragging the left edge to x =
				// 1 gives a width of 4 and X = 1.
				newWidth = (command.Corners[1].X + fixedWidth - loc.X);
				newX = loc.X;
			}
			else
			{
				newWidth = (loc.X + fixedWidth - command.Corners[0].X);
			}

            if (newWidth < MinWidth())
            {
                // On a left drag the X clamp keeps the right edge fixed while the width is held at
                // the minimum.
                if (left)
                {
                    newX = command.Corners[1].X + fixedWidth - MinWidth();
                }
                newWidth = MinWidth();
            }

			if (newWidth != Width)
			{
                Width = newWidth;
                // X and the block instance shift by the same delta so that the existing block
                // stays aligned until the next rebuild.
                if (left)
                {
                    var delta = newX - X;
                    X = newX;
                    if (BlockInstance != null)
                    {
                        BlockInstance.Basepoint = new Vector3(BlockInstance.Basepoint.X+delta, BlockInstance.Basepoint.Y, BlockInstance.Basepoint.Z);
                    }
                }
				// Returns true only when the width changed.
				return true;
			}
            return false;
        }

        public double MinWidth()
        {
            return 20 * _textHeight;
        }

        public void QuickUpdate()
        {
            Update();
        }

        #endregion GripEditInterface
    }
}
