/*
 * Lays out the notes of each configuration that the SOO manager's GetConfigurationWithDescriptions
 * returns, as columns of text on a print page, and wraps them in a block instance. Update rebuilds
 * the block from scratch on every call: it drops the old drawing, keeps the block's current base
 * point, builds the notes with CreateNote and then restores the selection. Explode draws the same
 * notes as loose entities moved to the base point. TextHeight sets the default ColumnWidth, and
 * UserHeight limits how far a column may run down before notes move to a new column.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace IXRARIX.PrintPageDesigner.PageItems
{
	[DisplayName("SOO Descriptions")]
	public class SOODescription : BasePageItem
	{
		/// <summary>
		/// Backing fields for the browsable properties. Each setter ignores values that are out of
		/// range, so a field keeps its last accepted value.
		/// </summary>
		private float textHeight;
		private double colWidth;
		private double colHeight;

		public SOODescription(PageItemController controller) : base(controller)
		{
			// Setting TextHeight already sets ColumnWidth to 6.25 (50 × 0.125).
			TextHeight = 0.125f;
			ColumnWidth = 50f * TextHeight;
			UserHeight = 36.0;
		}

		private SOODescription() : base() { }

		[Browsable(true)]
		[DisplayName("Text Height")]
		public float TextHeight
		{
			get { return textHeight; }
			set 
			{
				// Heights of zero or less are ignored. A new height resets ColumnWidth to 50
				// heights and overwrites any width the user set. At a height of 0.02 or less that
				// gives 1 or less, which ColumnWidth rejects, so the old width stays.
				if (value > 0)
				{
					textHeight = value;
					ColumnWidth = 50f * textHeight;
				}
			}
		}

		[Browsable(true)]
		[DisplayName("Column Width")]
		public double ColumnWidth
		{
			get { return colWidth; }
			set 
			{
				if (value > 1)
				{ 
					colWidth = value;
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
				// Heights of 1 or less are ignored. This is the depth CreateNote compares against
				// before it starts a new column.
				if (value > 1)
				{
					colHeight = value;
				}
			}
		}

		/// <summary>
		/// Update the drawing data
		/// </summary>
		public override void Update()
		{
			base.Update();
			// Remembers the selection so that it can be put back on the new block instance.
			bool wasSelect = RemoveSelectedCommandEnts();
			if (DrawData != null)
			{
				controller.data.EntMgr.RemoveEntities(DrawData);
				if (BlockInstance != null)
				{
					// Keeps the position the block was moved to, so the rebuilt block lands in the
					// same place.
					Basepoint = BlockInstance.Basepoint;
				}
			}

			Entity[] entities = CreateNote();

			// With no configurations nothing new is drawn, and DrawData still refers to the
			// entities that were just removed.
			if (entities != null && entities.Length > 0)
			{
				BlockDefinition bDef = controller.data.EntMgr.CreateBlock(entities);
				BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, bDef);

				// Both the definition and the instance are kept, so the next Update or Explode
				// removes both.
				DrawData = new Entity[] { bDef, BlockInstance };

				if (wasSelect)
				{
					AddToSelectedCommandEnts();
				}
			}
		}

		/// <summary>
		/// Draw the data without adding to the manager - used when exploding into a deriavtive file
		/// </summary>
		public void Explode()
		{
			base.Update();
			if (DrawData != null)
			{
				controller.data.EntMgr.RemoveEntities(DrawData);
				if (BlockInstance != null)
				{
					Basepoint = BlockInstance.Basepoint;
				}
			}

			// Without an SOO manager the old drawing is removed and nothing replaces it.
			if (Project.Project.Instance.SOOManager != null)
			{
				// The entities are built around the origin without going through RemoveEntities.
				// Each one is then moved by Basepoint to where the block stood.
				var entities = CreateNote(false);

				foreach (var e in entities)
				{
					e.Move(Basepoint);
				}
			}
		}

		/// <summary>
		/// Create the drawing entites of the SOO descriptions
		/// </summary>
		/// <returns>SOO entities to draw</returns>
		protected Entity[] CreateNote(bool removeAtEnd = true)
		{
			List<Entity> entities = new List<Entity>();

			// Running insertion point. Y falls from 0 as notes stack, and X steps right when a
			// column fills.
			Vector3 creep = new Vector3();

			var configs = Project.Project.Instance.SOOManager?.GetConfigurationWithDescriptions();

			if (configs != null)
			{
				foreach (SOOSpaceConfiguration config in configs)
				{
					Text nameText = (Text)CreateText(1.2f * TextHeight, config.Name, ColumnWidth, creep);
					entities.Add(nameText);
					// Leaves two text heights under the name. The underline is drawn at that
					// level, and the description starts there.
					creep.Y -= textHeight * 2;

					Polyline line = controller.data.EntMgr.CreateLine(new Vector3[]
					{
						new Vector3(creep.X, creep.Y, 0),
						new Vector3(creep.X + ColumnWidth, creep.Y, 0),
					}, null, null);

					entities.Add(line);

					Text descText = (Text)CreateText(TextHeight, config.Notes, ColumnWidth, creep);
					entities.Add(descText);

					creep.Y -= MeasureTextHeight(descText);
					creep.Y -= TextHeight * 1.2;

					// A note that pushes the column past UserHeight is moved whole (name,
					// underline and description) to the top of the next column, 1.1 column widths
					// to the right. With the defaults that is X = 6.875. Only one move is made, so
					// a note taller than UserHeight still runs past it.
					if (Math.Abs(creep.Y) > UserHeight)
					{
						creep.X += ColumnWidth * 1.1;
						creep.Y = 0;
						nameText.Basepoint = creep;
						creep.Y -= TextHeight * 2;

						line.Vertices = new Vector3[]
						{
							new Vector3(creep.X, creep.Y, 0),
							new Vector3(creep.X + ColumnWidth, creep.Y, 0),
						};

						descText.Basepoint = creep;
						creep.Y -= MeasureTextHeight(descText);
						creep.Y -= TextHeight * 1.2;
					}
				}
			}
			// With true, the new entities are passed through the entity manager's RemoveEntities
			// and its result is returned, which Update turns into a block. Explode passes false to
			// get them without that call.
			if (removeAtEnd)
			{
				return controller.data.EntMgr.RemoveEntities(entities.ToArray());
			}
			else
			{
				return entities.ToArray();
			}
		}

		/// <summary>
		/// Create text entity
		/// </summary>
		/// <param name="height">Height of text</param>
		/// <param name="msg">Text to display</param>
		/// <param name="width">Width of text block</param>
		/// <param name="basepoint">Location in world space of the text</param>
		/// <returns></returns>
		protected Entity CreateText(float height, string msg, double width, Vector3 basepoint)
		{
			Text t = controller.data.EntMgr.CreateText(basepoint, msg, null, null);
			// The height is used as the font size. A width of zero or less leaves Width as
			// CreateText set it.
			t.Font = new Font("Arial", height);
			t.IsScreenLocked = false;
			t.HorizontalAlignment = Text.HAlign.Left;
			t.VerticalAlignment = Text.VAlign.Top;
			if (width > 0)
				t.Width = width;

			return t;
		}
	}
}
