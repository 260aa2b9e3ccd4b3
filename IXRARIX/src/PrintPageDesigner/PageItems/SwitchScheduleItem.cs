/*
 * Draws the schedule of one switch plate, picked by switchID, as a table block on a print page.
 * The table has a title, a header row of the schedule's column names, one row per button row of
 * the plate, grid lines and the plate description below. Update fetches the plate and builds the
 * cells as a jagged array of text entities. It then sizes columns and rows from the text bounds,
 * moves each cell into place, adds the lines, title and description, and flattens everything into
 * one block. columnWidths and rowHeights are rebuilt on each Update and must be filled before the
 * shifting and line steps read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System.Drawing;
using static IXRARIX.BaseDesigner.Project.SwitchPlateManager;

namespace IXRARIX.PrintPageDesigner.PageItems
{
	public class SwitchScheduleItem : BasePageItem
	{
		/// <summary>
		/// Padded per-column widths and per-row heights, where row index 0 is the header. They are
		/// filled by SetColumnWidths and SetRowHeights.
		/// </summary>
		private double[] columnWidths;
		private double[] rowHeights;
		private float textHeight;
		/// <summary>
		/// Passed to the switch schedule to look up the plate this item draws.
		/// </summary>
		public int switchID;
		private Color lineColor = Color.DarkGray;

		[Browsable(true)]
		[DisplayName("Text Height")]
		[System.ComponentModel.Category("Switch Schedule")]
		public float TextHeight
		{
			get { return textHeight; }
			set
			{
				if (value > 0)
				{
					textHeight = value;
					// Each new text height resets Width to 40 heights, for example 5.0 for 0.125.
					this.Width = 40 * textHeight;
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
				if (value > 0)
				{
					Width = value;
				}
			}
		}

		/// <summary>
		/// Horizontal padding is one text height per side and vertical padding is half a text
		/// height, so the padding scales with the text.
		/// </summary>
		private double CellXPadding
		{
			get { return (double)textHeight; }
		}

		private double CellYPadding
		{
			get { return (double)textHeight * 0.5; }
		}

		public SwitchScheduleItem(PageItemController controller) : base(controller) 
		{ 
			textHeight = 0.125f;
			Width = 8.5;
		}
		protected SwitchScheduleItem() : base() { }

		public override void Update()
		{
			base.Update();

			bool wasSelect = RemoveSelectedCommandEnts();

			if (DrawData != null)
			{
				controller.data.EntMgr.RemoveEntities(DrawData);
				if (BlockInstance != null)
				{
					Basepoint = BlockInstance.Basepoint;
				}

			}

			// When the plate cannot be found, the item removes itself from the page instead of
			// drawing an empty block.
			SwitchPlate plate = Project.Project.Instance.SwitchSchedule.GetSwitchPlate(switchID);

			if (plate != null)
			{
				string[] columns = Project.Project.Instance.SwitchSchedule.ColumnNames;
				var rows = plate.GetButtonRows();

				Entity[][] entity2dArray = CreateSOOEntityGridFromDataTable(plate.Name, plate.Description, columns, rows);
				Entity[] entityArray = GetEntityArrayFrom2dArray(entity2dArray);

				// The flattened entities are passed through RemoveEntities, and its result becomes
				// the contents of the block definition.
				Entity[] removedEnties = controller.data.EntMgr.RemoveEntities(entityArray);

				var bDef = controller.data.EntMgr.CreateBlock(removedEnties);
				BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, bDef);

				DrawData = new Entity[] { bDef, BlockInstance };

				if (wasSelect)
				{
					AddToSelectedCommandEnts();
				}
			}
			else
			{
				controller.RemovePageItem(this);
			}
		}

		#region Generate the Entities
		/// <summary>
		/// Create the switch schedule grid: title, header row, button rows, grid lines and description
		/// </summary>
		/// <param name="name">Title of the schedule</param>
		/// <param name="description">Description shown below the grid</param>
		/// <param name="columns">Header texts</param>
		/// <param name="rows">List of rows</param>
		private Entity[][] CreateSOOEntityGridFromDataTable(string name, string description, string[] columns, List<string[]> rows)
		{
			List<Entity[]> entityGrid = new List<Entity[]>();

			// Row 0 is the header, and rows 1 to n follow in the order GetButtonRows returns them.
			// Sizes are computed before shifting because the positions depend on the finished
			// widths and heights.
			entityGrid.Add(CreateHeaderEntities(columns));
			entityGrid.AddRange(CreateConfigurationRows(rows));

			SetColumnWidths(entityGrid);
			SetRowHeights(entityGrid);

			ShiftTextEntitiesByRowAndColumn(entityGrid);

			// Sum of the row heights without the header's height at index 0. With three rows of
			// 0.2 the column lines run down to -0.6.
			double lineHeight = 0;
			for (int i = 1; i < rowHeights.Length; i++)
			{
				lineHeight += rowHeights[i];
			}

			entityGrid.Add(DrawColumnLines(columns.Length + 1, lineHeight));
			entityGrid.Add(DrawRowLines(rows.Count, columnWidths.Sum()));

			// The title is centred over the summed width, 1.75 text heights above the top line, at
			// twice the text height.
			Text t = controller.data.EntMgr.CreateText(new Vector3(columnWidths.Sum() / 2, textHeight * 1.75, 0), name, null, null);
			t.Font = new Font("Arial", textHeight * 2);
			t.IsScreenLocked = false;
			t.HorizontalAlignment = Text.HAlign.Center;
			t.VerticalAlignment = Text.VAlign.Center;

			// The description sits one text height below the bottom line and is wrapped to the
			// table width.
			Text d = controller.data.EntMgr.CreateText(new Vector3(0, -lineHeight - textHeight, 0), description, Color.Black, textHeight, Text.HAlign.Left, Text.VAlign.Top);
			d.Width = columnWidths.Sum();

			// The title and description are added only after sizing, so they never affect column
			// widths or row heights.
			entityGrid.Insert(0, new[] { t, d });

			return entityGrid.ToArray();
		}

		private Entity[] CreateHeaderEntities(string[] columns)
		{
			List<Entity> entities = new List<Entity>();

			for (int i = 0; i < columns.Length; i++)
			{
				string column = columns[i];
				Text t = controller.data.EntMgr.CreateText(new Vector3(), column, null, null);
				t.Font = new Font("Arial", textHeight);
				t.HorizontalAlignment = Text.HAlign.Left;
				t.VerticalAlignment = Text.VAlign.Center;

				entities.Add(t);
			}
			return entities.ToArray();
		}
		private Entity[][] CreateConfigurationRows(List<string[]> rows)
		{
			List<Entity[]> entities = new List<Entity[]>();

			for (int i = 0; i < rows.Count; i++)
			{
				string[] row = rows[i];
				List<Entity> rowEntities = new List<Entity>();

				for (int j = 0; j < row.Length; j++)
				{
					Text t = controller.data.EntMgr.CreateText(new Vector3(), row[j], null, null);
					t.Font = new Font("Arial", textHeight);
					t.IsScreenLocked = false;
					t.HorizontalAlignment = Text.HAlign.Left;
					t.VerticalAlignment = Text.VAlign.Center;

					rowEntities.Add(t);
				}
				entities.Add(rowEntities.ToArray());
			}
			return entities.ToArray();
		}

		/// <summary>
		/// Draws count + 2 vertical lines. xPos trails the loop by one step, and the guard stops
		/// adding once columnWidths runs out. For widths 2 and 3 with count 3, the lines sit at x =
		/// 0, 0, 2, 5, 5.
		/// </summary>
		private Entity[] DrawColumnLines(int count, double bottomRightY)
		{
			double xPos = 0.0;

			List<Entity> entities = new List<Entity>();

			for (int i = 0; i <= count + 1; i++)
			{
				Polyline cLine = controller.data.EntMgr.CreateLine(new Vector3[] {
					new Vector3(xPos,0,0),
					new Vector3(xPos,-bottomRightY,0),
				}, lineColor);

				if (i > 0 && columnWidths.Length > i - 1)
				{
					xPos += columnWidths[i - 1];
				}
				entities.Add(cLine);
			}

			return entities.ToArray();
		}

		/// <summary>
		/// Horizontal lines step down by rowHeights[1..count] and skip the header height at index
		/// 0. For count 2 with heights r1 and r2, the lines sit at y = 0, 0, -r1, -r1-r2.
		/// </summary>
		private Entity[] DrawRowLines(int count, double bottomRightX)
		{
			double yPos = 0;

			List<Entity> entities = new List<Entity>();

			for (int i = 0; i <= count + 1; i++)
			{
				Polyline rLine = controller.data.EntMgr.CreateLine(new Vector3[] {
					new Vector3(0,yPos,0),
					new Vector3(bottomRightX, yPos, 0),
				}, lineColor);

				if (i > 0 && i <= count)
				{
					yPos -= rowHeights[i];
				}
				entities.Add(rLine);
			}
			return entities.ToArray();
		}
		#endregion

		#region Geometry Calcs
		private void SetColumnWidths(List<Entity[]> entityGrid)
		{
			// Both arrays are sized by the header count, so a row with more cells than there are
			// columns makes the indexing throw.
			columnWidths = new double[entityGrid[0].Length];
			double[] headerWidths = new double[entityGrid[0].Length];

			for (int i = 0; i < entityGrid.Count; i++)
			{
				for (int j = 0; j < entityGrid[i].Length; j++)
				{
					Text text = entityGrid[i][j] as Text;
					if (text != null)
					{
						double width = text.GetBounds().Width;
						// Header widths are set first in row 0, so every later cell can be capped
						// against them.
						if (i == 0)
						{
							//width padding for the headers

							headerWidths[j] = width + CellXPadding * 2;
						}
						// A cell widens its column only when its raw width is greater than the
						// column's padded width. Anything wider than three padded header widths is
						// wrapped to that limit. For a header 1.0 wide at height 0.125 the padded
						// width is 1.25, so a 5.0-wide cell wraps to 3.75 and the column becomes
						// 4.0.
						if (columnWidths[j] < width)
						{
							//Width constraint for the summary/description for long sentences. Max width = 300% of the header.
							if (width > headerWidths[j] * 3)
							{
								text.Width = headerWidths[j] * 3;
								width = text.Width;
							}
							columnWidths[j] = width + CellXPadding * 2;
						}
					}
				}
			}
		}

		/// <summary>
		/// A text sets a row's height to its bounds Length plus CellYPadding whenever that Length
		/// is greater than the height kept so far. A row with no text gets 0.
		/// </summary>
		private void SetRowHeights(List<Entity[]> entityGrid)
		{
			rowHeights = new double[entityGrid.Count];
			for (int i = 0; i < entityGrid.Count; i++)
			{
				double height = 0;
				for (int j = 0; j < entityGrid[i].Length; j++)
				{
					Text text = entityGrid[i][j] as Text;
					if (text != null)
					{
						double length = text.GetBounds().Length;
						if (height < length)
						{
							height = length + CellYPadding;
						}
					}
				}
				rowHeights[i] = height;
			}
		}
		/// <summary>
		/// Moves each text by an offset from the origin. The x offset is the sum of the preceding
		/// column widths plus half of CellXPadding. The y offset is minus the sum of
		/// rowHeights[1..i], plus a quarter text height. With heights 0.3 and 0.4 for rows 1 and 2
		/// at height 0.125, row 2 moves to y = -0.7 + 0.03125.
		/// </summary>
		private void ShiftTextEntitiesByRowAndColumn(List<Entity[]> entityGrid)
		{
			double yHeight = 0;
			for (int i = 0; i < entityGrid.Count; i++)
			{
				double xSum = 0;
				if (i > 0)
				{
					yHeight += rowHeights[i];
				}

				for (int j = 0; j < entityGrid[i].Length; j++)
				{
					if (j > 0)
					{
						xSum += columnWidths[j - 1];
					}
					if (entityGrid[i][j] is Text)
					{
						entityGrid[i][j].Move(new Vector3(xSum + 0.5 * CellXPadding, -yHeight + CellYPadding * 0.5, 0));
					}
				}
			}
		}
		#endregion

		#region Helper
		/// <summary>
		/// Convert a 2D array to 1D.
		/// </summary>
		/// <param name="entity2dArray"></param>
		/// <returns></returns>
		private Entity[] GetEntityArrayFrom2dArray(IEnumerable<Entity[]> entity2dArray)
		{
			// Keeps the order: title and description, header, button rows, column lines, then row
			// lines.
			List<Entity> entityList = new List<Entity>();
			foreach (var e in entity2dArray)
				entityList.AddRange(e);

			return entityList.ToArray();
		}
		#endregion
	}
}
