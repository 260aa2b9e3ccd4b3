/*
 * Builds a PDF section that shows each of the project's panel schedules as a bordered table on its
 * own page, for schedules whose insert and product can both be resolved. CreatePage first gathers
 * one ScheduleInfo per schedule, with visible column widths converted to inches. It then picks the
 * page size from the widest schedule and spreads leftover width over the auto-sized columns. Next
 * it writes the logo and project header, and for each schedule a description paragraph followed by
 * a table. AddTableHeaderRow defines the table's columns and heading row, and the row loop walks
 * the left and right grids in step. Paragraphs refer to the styles that DefineStyles registers
 * under names ending in styleID.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace IXRARIX.SubmittalGenerator
{

	/// <summary>
	/// Generate the panel schedules based off the project panel schedules
	/// </summary>
	public class PanelScheduleDoc : BaseRenderedPDF
	{
		/// <summary>
		/// Passes the name and include flag straight to the base document.
		/// </summary>
		public PanelScheduleDoc( string name, bool include ) : base( name, include )
		{ }

		private PanelScheduleDoc() : base()
		{ }

		public const double maxWidthForStretchableCols = 6.0;


		/// <summary>
		/// Always reports complete, so nothing is checked before rendering.
		/// </summary>
		public override bool isComplete()
		{ return true; }

		/// <summary>
		/// Registers the styles that CreatePage and AddTableHeaderRow look up by name. Every style
		/// except "Date" gets the styleID suffix and derives from the styleID base style, which is
		/// built on "Normal" with FontName.
		/// </summary>
		internal override void DefineStyles( Document document )
		{
			//  default
			document.Styles.AddStyle(styleID, "Normal").Font.Name = FontName;


			//  table columns
			Style tableCol = document.Styles.AddStyle("Table" + styleID, styleID);
			tableCol.Font.Size = 8;
			tableCol.ParagraphFormat.SpaceBefore = ".05in"; ;
			tableCol.ParagraphFormat.SpaceAfter = ".05in"; ;

			//  references
			Style refStyle = document.Styles.AddStyle("Reference" + styleID, styleID);
			refStyle.ParagraphFormat.SpaceBefore = "0.2in";
			refStyle.ParagraphFormat.SpaceAfter = "0.2in";
			// Right-aligned tab stop at 16cm, so text after a tab lines up at that point.
			refStyle.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

			//  page titles
			Style heading1 = document.Styles.AddStyle("Heading1" + styleID, styleID);
			heading1.Font.Size = 8;
			heading1.Font.Bold = true;
			heading1.Font.Color = Colors.Black;
			heading1.ParagraphFormat.SpaceAfter = 6;
			heading1.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;

			//  page titles in red
			Style heading1Red = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
			heading1Red.Font.Size = 8;
			heading1Red.Font.Bold = true;
			heading1Red.Font.Color = Colors.Red;
			heading1Red.ParagraphFormat.SpaceAfter = 6;
			heading1Red.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;

			//  table headers
			Style tableHeading = document.Styles.AddStyle("Heading2" + styleID, styleID);
			tableHeading.Font.Size = 8;
			tableHeading.Font.Bold = true;
			tableHeading.ParagraphFormat.PageBreakBefore = false;
			tableHeading.ParagraphFormat.SpaceBefore = 6;
			tableHeading.ParagraphFormat.SpaceAfter = 6;

			//  last table header
			Style tableHeadLast = document.Styles.AddStyle("Heading2Last" + styleID, styleID);
			tableHeadLast.Font.Size = 8;
			tableHeadLast.Font.Bold = true;
			tableHeadLast.ParagraphFormat.PageBreakBefore = false;
			tableHeadLast.ParagraphFormat.SpaceBefore = 6;
			//0.5in for page number correction
			tableHeadLast.ParagraphFormat.SpaceAfter = ".5in";

			//  date
			Style date = document.Styles.AddStyle("Date", styleID);
			date.Font.Size = 8;
			date.Font.Color = Colors.Black;
			date.ParagraphFormat.SpaceBefore = 4;
			date.ParagraphFormat.SpaceAfter = 4;
			date.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Right;
		}

		/// <summary>
		/// Adds one landscape section that holds every schedule, separated by page breaks. Column
		/// widths in this section are absolute inches, so the page size has to be chosen after all
		/// the widths are known.
		/// </summary>
		internal override void CreatePage(Document document)
		{
			// each panel schedule will get it's own page in the submittal generator
			Section section = document.AddSection();
			section.PageSetup = document.DefaultPageSetup.Clone();
			section.PageSetup.Orientation = MigraDocCore.DocumentObjectModel.Orientation.Landscape;
			section.PageSetup.BottomMargin = ".5in";
			section.PageSetup.LeftMargin = ".5in";
			section.PageSetup.RightMargin = ".5in";
			section.PageSetup.TopMargin = "1in";

			// this documents uses fixed width columns inches not percentages
			// not percentages means we need to determine how wide this document needs to be
			double calculatedPageWidthInches = 0;
			List<ScheduleInfo> infoList = new List<ScheduleInfo>();
			// Skips drawings with no data or no entity manager, since inserts are resolved through
			// EntMgr.
			foreach (BaseDesigner.Project.BaseDesignerData draw in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
			{
				if (draw == null || draw.EntMgr == null) continue;
				// getting panels
				Dictionary<int, BaseDesigner.Information.PanelSchedule> panels = Project.Project.Instance.ProductSchedule.PanelMgr.GetDrawingPanelSchedules(draw.ID);

				foreach (int panelInsertID in panels.Keys)
				{
					// The cast yields null for anything that is not a ProductInsert, and those
					// entries are skipped, as are inserts whose product is missing.
					BaseDesigner.Drawing.ProductInsert thisInsert = draw.EntMgr.GetProductInstance(panelInsertID) as BaseDesigner.Drawing.ProductInsert;
					if (thisInsert == null) continue;
					BaseDesigner.Information.Product thisProduct = Project.Project.Instance.ProductSchedule.GetProduct(thisInsert.ProductID);
					if (thisProduct == null) continue;

					// create info
					ScheduleInfo newInfo = new ScheduleInfo();
					infoList.Add(newInfo);
					newInfo.drawData = draw;
					newInfo.schedule = panels[panelInsertID];
					newInfo.insert = thisInsert;
					newInfo.prod = thisProduct;
					newInfo.totalMinWidth = 0.0;
					newInfo.numNonManualColumns = 0.0;

					// calculate column widths for this schedule
					foreach (BaseDesigner.Grid.ColInfo col in newInfo.schedule.LGrid.GetAllColumns())
					{
						// Hidden columns get no width and no table column. The header and row
						// loops use the same filter, which keeps cell indexes aligned with table
						// columns.
						if (!col.visible) continue;

						// Recorded so that GetCellValue can blank these columns on rows whose pole
						// number is zero or less.
						if (BaseDesigner.Information.PanelSchedule.ColumnIsPoleDependant(newInfo.schedule.LGrid, col.colIndex))
						{
							newInfo.poleDependantColIndexes.Add(col.colIndex);
						}

						// Manual columns keep their fixed width. Other columns start at their
						// minimum width and are the only ones stretched later.
						if (col.sizeMode == BaseDesigner.Grid.EGrid.sizeModes.manual)
						{
							double width = ConvertWidthToInches(col.manualWidth);
							newInfo.totalMinWidth += width;
							newInfo.columnWidths.Add(col.colIndex, width);
						}
						else
						{
							double width = ConvertWidthToInches(col.minWidth);
							newInfo.totalMinWidth += width;
							newInfo.columnWidths.Add(col.colIndex, width);
							newInfo.numNonManualColumns++;
							newInfo.nonManualColIndexes.Add(col.colIndex);
						}
					}

					// double panels have all column widths double
					// and all non manual columns are duplicated on the right
					if (newInfo.schedule.DoublePanel)
					{
						// Width is keyed by the left grid's column index and reused for the right
						// half. The total and the count double, but the index set does not. The
						// later stretch therefore divides by twice the count, and each shared
						// width grows once per side.
						newInfo.totalMinWidth += newInfo.totalMinWidth;
						newInfo.numNonManualColumns += newInfo.numNonManualColumns;
					}

					// record the greatest total width
					if (newInfo.totalMinWidth > calculatedPageWidthInches)
					{
						calculatedPageWidthInches = newInfo.totalMinWidth;
					}
				}
			}

			// establish the page width in a way that makes sense for a 24x36/18x24 paper sheet
			double sheetWidth = 10;
			// 8.5 widest normal paper width
			// skippping 8.5-10 because width must be greater than paper SIZE to print on wider format paper
			if (calculatedPageWidthInches <= 10)
			{
				// Schedules up to 10in wide get a 17in by 11in page and a 10in target width. For
				// example, a total of 7.5in is later stretched to 10in.
				section.PageSetup.PageWidth = "17in"; //17in from 11x17
				section.PageSetup.PageHeight = "11in";
			}
			else if (calculatedPageWidthInches <= 16)
			{
				// Totals above 10in and up to 16in get 11in by 17in values and a 16in target
				// width. For example, a 12.5in total is stretched to 16in.
				section.PageSetup.PageWidth = "11in";
				section.PageSetup.PageHeight = "17in";
				sheetWidth = 16;
			}
			else
			{
				// width does not fit a standard paper size. Total page width is one inch over the calculated width
				section.PageSetup.PageWidth = "11in";
				// Wider schedules set the page height to the width plus one inch and use that
				// width as the target. The widest schedule then equals the target and is not
				// stretched.
				section.PageSetup.PageHeight = Unit.FromInch(calculatedPageWidthInches + 1);
				sheetWidth = calculatedPageWidthInches;
			}

			foreach (ScheduleInfo info in infoList)
			{
				// Stretches only schedules narrower than the target that have auto-sized columns.
				// For example, a target of 10, a total of 7 and 4 such columns gives extraEach =
				// 0.75. totalMinWidth is not updated afterwards.
				if (info.totalMinWidth < sheetWidth
					&& info.numNonManualColumns > 0)
				{
					double extraEach = Math.Round(((sheetWidth - info.totalMinWidth) / info.numNonManualColumns), 2);
					foreach (uint c in info.nonManualColIndexes)
					{
						info.columnWidths[c] = info.columnWidths[c] + extraEach;
					}
				}
			}

			// Header and page number/project info
			if (File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
			{
				// The logo is added only when the file exists, so a missing path just leaves the
				// header without an image.
				MigraDocCore.DocumentObjectModel.Shapes.Image img = section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
				img.Height = ".33in";
				img.LockAspectRatio = true;
				img.RelativeVertical = RelativeVertical.Line;
				img.RelativeHorizontal = RelativeHorizontal.Margin;
				img.Top = ShapePosition.Top;
				img.Left = ShapePosition.Left;
				img.WrapFormat.Style = WrapStyle.TopBottom;
			}

			Paragraph title = section.AddParagraph();
			title.Style = "Heading1" + styleID;
			title.AddText(this.Name);

			Paragraph date = section.AddParagraph();
			date.Style = "Date";
			date.AddText(this.DateString);

			Paragraph projName = section.AddParagraph();
			projName.Style = "Heading2" + styleID;
			projName.AddText(string.Format("Project Name: {0}", Project.Project.Instance.Properties.Title));

			Paragraph projNumber = section.AddParagraph();
			projNumber.Style = "Heading2" + styleID;
			projNumber.AddText(string.Format("Project #: {0}", Project.Project.Instance.Properties.ProjectNumber));

			Paragraph projLoc = section.AddParagraph();
			projLoc.Style = "Heading2Last" + styleID;
			// Heading2Last adds half an inch after this line, separating the project block from
			// the first table.
			projLoc.AddText(string.Format("Location: {0}", Project.Project.Instance.Properties.FullAddress));

			bool firstTable = true;
			// Only the first schedule shares a page with the project header; each later one starts
			// after a page break.
			foreach (ScheduleInfo info in infoList)
			{
				// next tables need to be on new pages
				if (firstTable)
				{
					firstTable = false;
				}
				else
				{
					section.AddPageBreak();
				}
				// beginning the table information above the table
				string titles = "Name: " + info.insert.Name;
				titles += ", Catalog: " + info.prod.Catalog;
				// Location, supply circuit or voltage, enclosure or mounting, and comments each go
				// on a new line only when non-blank. A paired value joins its partner's line with
				// a comma.
				string location = Project.Project.Instance.DeterminePanelLocation(info.drawData.ID, info.insert.ID);
				if (!string.IsNullOrWhiteSpace(location))
				{
					titles += "\r\nLocation: " + location;
				}

				if (!string.IsNullOrWhiteSpace(info.schedule.SupplyCircuit))
				{
					titles += "\r\nSupply Circuit: " + info.schedule.SupplyCircuit;
					if (!string.IsNullOrWhiteSpace(info.schedule.Voltage))
					{
						titles += ", Voltage: " + info.schedule.Voltage;
					}
				}
				else if (!string.IsNullOrWhiteSpace(info.schedule.Voltage))
				{
					titles += "\r\nVoltage: " + info.schedule.Voltage;
				}

				if (!string.IsNullOrWhiteSpace(info.schedule.EnclosureDims))
				{
					titles += "\r\nEnclosure Dims: " + info.schedule.EnclosureDims;
					if (!string.IsNullOrWhiteSpace(info.schedule.Mounting))
					{
						titles += ", Mounting: " + info.schedule.Mounting;
					}
				}
				else if (!string.IsNullOrWhiteSpace(info.schedule.Mounting))
				{
					titles += "\r\nMounting: " + info.schedule.Mounting;
				}

				if (!string.IsNullOrWhiteSpace(info.schedule.Comments))
				{
					titles += "\r\nComments: " + info.schedule.Comments;
				}

				Paragraph tablePara = section.AddParagraph();
				tablePara.Style = "Heading2" + styleID;
				tablePara.AddText(titles);


				Table table = section.AddTable();
				table.Style = "Table" + styleID;
				// this document will show the table borders
				table.Borders.Visible = true;
				table.Borders.Color = Colors.LightGray;

				// Must run before any data row: it creates the columns that AddRow sizes its cells
				// from, plus the heading row.
				AddTableHeaderRow(info, ref table);

				// lrow and rrow are the next left and right grid rows to read. lastGroup starts at
				// 0, so rows in group 0 never get a group header row.
				uint lrow = 0;
				uint rrow = 0;
				uint lastGroup = 0;
				bool endTable = false;
				do
				{
					// find the next row that has data. Sets for double panels will match left with right. Blank sets will be left out
					bool markRowLeft = false;
					// A VB row is not printed. It is skipped, and the next row printed on that
					// side gets a black top border instead.
					if (BaseDesigner.Information.PanelSchedule.RowIsVB(info.schedule.LGrid, lrow))
					{
						lrow++;
						markRowLeft = true;
					}
					bool markRowRight = false;
					if (BaseDesigner.Information.PanelSchedule.RowIsVB(info.schedule.RGrid, rrow))
					{
						rrow++;
						markRowRight = true;
					}

					BaseDesigner.Grid.RowInfo leftRowInfo = info.schedule.LGrid.GetRow(lrow);
					// A missing right grid yields a null right row, so single panels end when the
					// left grid runs out.
					BaseDesigner.Grid.RowInfo rightRowInfo = info.schedule.RGrid?.GetRow(rrow);

					if (leftRowInfo == null && rightRowInfo == null)
					{
						endTable = true;
						// In a do-while, continue jumps to the condition, which is now false, so
						// the table is finished.
						continue; // we've reached the end of the table. no more rows to add
					}

					Row row = null;
					int cellIndex = 0;
					if (leftRowInfo != null)
					{
						// this is real, add the group header first if needed
						if (leftRowInfo.groupID != lastGroup)
						{
							lastGroup = leftRowInfo.groupID;
							BaseDesigner.Grid.GroupInfo group = info.schedule.LGrid.GetGroup(leftRowInfo.groupID);
							if (group != null)
							{
								Row groupRow = table.AddRow();
								// Merging right by Count - 1 makes the group name span the full
								// table width.
								groupRow.Cells[0].MergeRight = table.Columns.Count - 1;
								groupRow.Cells[0].AddParagraph(GetWrappedText(group.name ?? "", sheetWidth * 100, 5, 5, FontName, 12, FontStyle.Regular, true, true)).Format.Alignment = ParagraphAlignment.Left;
								if (markRowLeft)
								{
									// The VB marker moves onto the group row, so the data row
									// beneath it keeps its normal border.
									markRowLeft = false;
									groupRow.Cells[0].Borders.Top.Width = new Unit(1);
									groupRow.Cells[0].Borders.Top.Color = new MigraDocCore.DocumentObjectModel.Color(0, 0, 0);
								}
							}
						}

						row = table.AddRow();

						foreach (BaseDesigner.Grid.ColInfo col in info.schedule.LGrid.GetAllColumns())
						{
							if (!col.visible) continue;

							// proper cell alignment
							row.Cells[cellIndex].AddParagraph(GetWrappedText(GetCellValue(info.schedule.LGrid, info, info.schedule.LGrid.GetCell(col.colIndex, leftRowInfo.rowIndex)), info.columnWidths[col.colIndex] * 100, 5, 5, FontName, 12, FontStyle.Regular, true, true));
							row.Cells[cellIndex].Format.Alignment = GetAlignmentFromSizeMode(col.defaultHAlign);
							if (markRowLeft)
							{
								row.Cells[cellIndex].Borders.Top.Width = new Unit(1);
								row.Cells[cellIndex].Borders.Top.Color = new MigraDocCore.DocumentObjectModel.Color(0, 0, 0);
							}
							cellIndex++;
						}
					}
					else
					{
						row = table.AddRow();
						// With no left row, the left half stays blank and writing starts at the
						// first right-half column. For example, 12 columns gives index 6.
						// Double-panel column counts are always even, so the halving is exact.
						cellIndex += (int)Math.Round(table.Columns.Count * 0.5);
					}

					if (rightRowInfo != null)
					{
						// Right cells look up widths by the right grid's column index in the same
						// dictionary built from the left grid.
						foreach (BaseDesigner.Grid.ColInfo col in info.schedule.RGrid.GetAllColumns())
						{
							if (!col.visible) continue;

							row.Cells[cellIndex].AddParagraph(GetWrappedText(GetCellValue(info.schedule.RGrid, info, info.schedule.RGrid.GetCell(col.colIndex, rightRowInfo.rowIndex)), info.columnWidths[col.colIndex] * 100, 5, 5, FontName, 12, FontStyle.Regular, true, true));
							row.Cells[cellIndex].Format.Alignment = GetAlignmentFromSizeMode(col.defaultHAlign);
							if (markRowRight)
							{
								row.Cells[cellIndex].Borders.Top.Width = new Unit(1);
								row.Cells[cellIndex].Borders.Top.Color = new MigraDocCore.DocumentObjectModel.Color(0, 0, 0);
							}
							cellIndex++;
						}
					}
					// Both indexes advance together, so left row n lines up with right row n,
					// apart from VB rows each side skips.
					lrow++;
					rrow++;
				} while (!endTable);
			}
		}

		/// <summary>
		/// Returns the wrapped display text for one cell, or an empty string for a null cell.
		/// </summary>
		private string GetCellValue(BaseDesigner.Grid.EGrid eg, ScheduleInfo info, BaseDesigner.Grid.CellInfo cell)
		{
			if (cell == null) return "";

			double colWidth = info.columnWidths[cell.colIndex];

			// For pole-dependent columns, rows whose pole number is zero or less show nothing.
			if (info.poleDependantColIndexes.Contains(cell.colIndex)
				&& BaseDesigner.Information.PanelSchedule.DetermineRowPoleNumber(eg, cell.rowIndex) <= 0)
			{
				// first row is always a row, but should not be displayed unless a VRB
				return "";
			}
			return GetWrappedText(cell.DisplayedText(), colWidth * 100, 5, 5, FontName, 12, FontStyle.Regular, true, true);
		}

		/// <summary>
		/// Adds one table column per visible left-grid column, twice for a double panel, rounded to
		/// hundredths of an inch. It then adds a heading row with the header text in the same
		/// order. MigraDoc repeats HeadingFormat rows at the top of each page the table spans.
		/// </summary>
		private void AddTableHeaderRow(ScheduleInfo info, ref Table table)
		{
			for (int loopCount = 0; loopCount < (info.schedule.DoublePanel ? 2 : 1); loopCount++)
			{
				foreach (BaseDesigner.Grid.ColInfo col in info.schedule.LGrid.GetAllColumns())
				{
					if (!col.visible) continue;

					table.AddColumn(Unit.FromInch(Math.Round(info.columnWidths[col.colIndex], 2))).Format.Alignment = GetAlignmentFromSizeMode(col.defaultHAlign);
				}
			}
			Row headerRow = table.AddRow();
			headerRow.HeadingFormat = true;
			headerRow.Style = "Heading2" + styleID;

			int i = 0;
			for (int loopCount = 0; loopCount < (info.schedule.DoublePanel ? 2 : 1); loopCount++)
			{
				foreach (BaseDesigner.Grid.ColInfo col in info.schedule.LGrid.GetAllColumns())
				{
					if (!col.visible) continue;

					headerRow.Cells[i].AddParagraph(GetWrappedText(col.headerText, (info.columnWidths[col.colIndex] * 100), 5, 5, FontName, 12, FontStyle.Regular, true, true));
					headerRow.Cells[i].Format.Alignment = GetAlignmentFromSizeMode(col.defaultHAlign);
					i++;
				}
			}
		}

		/// <summary>
		/// Left and Right map directly. Center and any other value give centred text.
		/// </summary>
		private MigraDocCore.DocumentObjectModel.ParagraphAlignment GetAlignmentFromSizeMode(BaseDesigner.Grid.EGrid.HorizontalAlignments align)
		{
			switch (align)
			{
				case BaseDesigner.Grid.EGrid.HorizontalAlignments.Left:
					return MigraDocCore.DocumentObjectModel.ParagraphAlignment.Left;
				case BaseDesigner.Grid.EGrid.HorizontalAlignments.Right:
					return MigraDocCore.DocumentObjectModel.ParagraphAlignment.Right;
				case BaseDesigner.Grid.EGrid.HorizontalAlignments.Center:
				default:
					return MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;
			}
		}

		/// <summary>
		/// Scales the grid width by a fixed factor, rounds to hundredths and sets a floor of 0.1in.
		/// For example, 100 becomes 1.32, and 5 becomes 0.07 and is raised to 0.1.
		/// </summary>
		private double ConvertWidthToInches(int colWidth)
		{
			// we know we need to remove the overage somewhere. Doing it here as it's assure to be done and not done elsewhere
			return Math.Max(Math.Round((0.013157894736842105 * colWidth), 2), 0.1);
		}

		/// <summary>
		/// Per-schedule layout data gathered in CreatePage's first pass and read while building the
		/// header and rows.
		/// </summary>
		private class ScheduleInfo
		{
			public BaseDesigner.Information.PanelSchedule schedule;
			public BaseDesigner.Project.BaseDesignerData drawData;
			public BaseDesigner.Drawing.ProductInsert insert;
			public BaseDesigner.Information.Product prod;
			/// <summary>
			/// Inch widths keyed by left-grid column index, covering visible columns only.
			/// </summary>
			public Dictionary<uint, double> columnWidths = new Dictionary<uint, double>();
			/// <summary>
			/// Sum of the visible column widths before stretching, doubled for a double panel.
			/// </summary>
			public double totalMinWidth;
			/// <summary>
			/// Count of auto-sized columns, doubled for a double panel. It is the divisor for the
			/// stretch.
			/// </summary>
			public double numNonManualColumns;
			/// <summary>
			/// Left-grid indexes of the auto-sized columns that receive the extra width.
			/// </summary>
			public HashSet<uint> nonManualColIndexes = new HashSet<uint>();
			public HashSet<uint> poleDependantColIndexes = new HashSet<uint>();
		}
	}
}
