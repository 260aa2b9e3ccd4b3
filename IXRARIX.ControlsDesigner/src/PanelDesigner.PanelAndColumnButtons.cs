/*
 * Handles the panel-schedule toolbar of the panel designer: it creates, deletes, imports and
 * exports a schedule, manages the stored default columns, adds and copies columns, clears cells,
 * and draws or removes the dashed copy-selection border. Edits that change the schedule are
 * wrapped in BeforeChange, then either AfterChange to commit an undo point or ForgetChange to drop
 * it, and ApplyMemento later swaps the schedule back in. EnableEvents is switched off around
 * programmatic grid changes, and every button handler here returns early while it is off.
 * SetCopyBorder and ClearCopyBorder share copyBorderCells and copyBorderGrid, so a border can be
 * removed even after the selection that drew it is gone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DevComponents.Editors;
using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PanelDesigner;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.UndoRedo;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner
{
	using Project = IXRARIX.Project.Project;

	public partial class PanelDesigner : BasePanelDesigner
	{
		/// <summary>
		/// Styles only the cells on the outer edge of the copied rectangle, so inner cells keep
		/// their look. Each side is dashed only where the cell lies on that edge. For columns 2–4
		/// and rows 5–6, cell (2,5) gets dashed left and top sides, (3,5) only top, and (4,6) right
		/// and bottom. The grid is remembered only when at least one cell was found, so
		/// ClearCopyBorder has something to undo.
		/// </summary>
		private void SetCopyBorder(GridPanel grid, ICollection<CellInfo> cells, uint minX, uint maxX, uint minY, uint maxY)
		{
			// Runs before the null checks, so a call with no cells or no grid still removes the
			// previous border.
			ClearCopyBorder();
			if (cells == null)
			{
				return;
			}
			if (grid == null)
			{
				return;
			}
			foreach (CellInfo cell in cells)
			{
				if (cell.colIndex == minX || cell.colIndex == maxX || cell.rowIndex == minY || cell.rowIndex == maxY)
				{
					GridCell girdCell = FindGridCell(cell.colIndex, cell.rowIndex, grid);
					if (girdCell != null)
					{
						copyBorderCells.Add(cell);
						girdCell.CellStyles.Default.BorderColor.All = Project.Instance.settings.SOO2GridCopySelectionBorderColor;
						girdCell.CellStyles.Default.BorderThickness.All = 2;
						// Colour and thickness are set on all four sides, but sides not on an edge
						// get NotSet, so only the outer outline is drawn.
						girdCell.CellStyles.Default.BorderPattern.Left = ((cell.colIndex == minX) ? LinePattern.Dash : LinePattern.NotSet);
						girdCell.CellStyles.Default.BorderPattern.Right = ((cell.colIndex == maxX) ? LinePattern.Dash : LinePattern.NotSet);
						girdCell.CellStyles.Default.BorderPattern.Top = ((cell.rowIndex == minY) ? LinePattern.Dash : LinePattern.NotSet);
						girdCell.CellStyles.Default.BorderPattern.Bottom = ((cell.rowIndex == maxY) ? LinePattern.Dash : LinePattern.NotSet);
					}
				}
			}
			if (copyBorderCells.Count > 0)
			{
				copyBorderGrid = grid;
			}
		}

		/// <summary>
		/// Resets every side of each remembered cell to no pattern, zero thickness and a fully
		/// transparent colour. This undoes what SetCopyBorder applied. Cells no longer found in the
		/// grid are skipped, but the list is still emptied.
		/// </summary>
		private void ClearCopyBorder()
		{
			if (copyBorderGrid == null)
			{
				return;
			}
			foreach (CellInfo cell in copyBorderCells)
			{
				GridCell gridCell = FindGridCell(cell.colIndex, cell.rowIndex, copyBorderGrid);
				if (gridCell != null)
				{
					gridCell.CellStyles.Default.BorderPattern.Left = LinePattern.NotSet;
					gridCell.CellStyles.Default.BorderThickness.Left = 0;
					gridCell.CellStyles.Default.BorderColor.Left = Color.FromArgb(0, 0, 0, 0);
					gridCell.CellStyles.Default.BorderPattern.Right = LinePattern.NotSet;
					gridCell.CellStyles.Default.BorderThickness.Right = 0;
					gridCell.CellStyles.Default.BorderColor.Right = Color.FromArgb(0, 0, 0, 0);
					gridCell.CellStyles.Default.BorderPattern.Top = LinePattern.NotSet;
					gridCell.CellStyles.Default.BorderThickness.Top = 0;
					gridCell.CellStyles.Default.BorderColor.Top = Color.FromArgb(0, 0, 0, 0);
					gridCell.CellStyles.Default.BorderPattern.Bottom = LinePattern.NotSet;
					gridCell.CellStyles.Default.BorderThickness.Bottom = 0;
					gridCell.CellStyles.Default.BorderColor.Bottom = Color.FromArgb(0, 0, 0, 0);
				}
			}
			copyBorderCells.Clear();
			copyBorderGrid = null;
		}

		/// <summary>
		/// Clears values in the data grid first, then pushes only the cells that actually changed
		/// into the visible GridPanel.
		/// </summary>
		private void ClearCells(ICollection<CellInfo> cells, GridPanel grid, EGrid eg)
		{
			if (cells == null)
			{
				return;
			}
			// The caller's EnableEvents state is saved and restored rather than forced back to
			// true, so nested calls keep the outer suppression.
			bool currentEnableEvents = EnableEvents;
			EnableEvents = false;
			ClearCopyBorder();
			// OrderBy is stable, so sorting by column and then by row yields row-major order with
			// columns ascending inside each row.
			CellInfo[] ci = (from x in (from x in cells
					orderby x.colIndex
					select x)
				orderby x.rowIndex
				select x).ToArray();
			HashSet<CellInfo> updatedCells = new HashSet<CellInfo>();
			foreach (CellInfo c in ci)
			{
				if (eg.ClearCellValue(c.colIndex, c.rowIndex, replaceDefaultWithNA: false))
				{
					updatedCells.Add(c);
				}
			}
			foreach (CellInfo c2 in updatedCells)
			{
				GridCell gc = FindGridCell(c2.colIndex, c2.rowIndex, grid);
				if (gc != null)
				{
					// At this point the visible cell still shows the value from before the clear,
					// since it is updated only below. That old span, defaulting to 1 when the
					// value is not a uint, is compared with the new one to fix the rows the pole
					// cell covers.
					if (gc.GridColumn.Tag is PolesColInfo && c2.value is uint)
					{
						uint current = 1u;
						if (gc.Value is uint)
						{
							current = (uint)gc.Value;
						}
						PoleCellUpdated(c2, current, (uint)c2.value, grid, eg);
					}
					// Combo cells display their text rather than their stored value.
					if (c2 is ComboCellInfo)
					{
						gc.Value = ((ComboCellInfo)c2).displayText;
					}
					else
					{
						gc.Value = c2.value;
					}
				}
			}
			EnableEvents = currentEnableEvents;
		}

		/// <summary>
		/// Returns an empty set for a null grid, which makes PoleCellUpdated return without
		/// touching anything.
		/// </summary>
		private HashSet<ColInfo> GetPoleDependantColumns(EGrid eg)
		{
			HashSet<ColInfo> result = new HashSet<ColInfo>();
			if (eg == null)
			{
				return result;
			}
			ICollection<ColInfo> columns = eg.GetAllColumns();
			foreach (ColInfo column in columns)
			{
				if (PanelSchedule.ColumnIsSubPole(column))
				{
					result.Add(column);
				}
			}
			return result;
		}

		/// <summary>
		/// A pole value n on row r covers rows r through r+n-1, and every covered row after r is a
		/// sub-pole row. When the value shrinks from 3 to 1 on row 3, rows 5 and 4 become editable
		/// and lose the sub-pole look. When it grows from 1 to 3, rows 4 and 5 become read-only and
		/// styled as sub-poles. Row r itself is never changed, and an unchanged value gives an
		/// empty range.
		/// </summary>
		private void PoleCellUpdated(CellInfo cell, uint oldVal, uint newVal, GridPanel grid, EGrid eg)
		{
			HashSet<ColInfo> poleDependants = GetPoleDependantColumns(eg);
			if (poleDependants.Count <= 0)
			{
				return;
			}
			bool currentEnableEvents = EnableEvents;
			EnableEvents = false;
			if (newVal < oldVal)
			{
				for (uint y = cell.rowIndex + oldVal - 1; y > cell.rowIndex + newVal - 1; y--)
				{
					foreach (ColInfo columnInfo in poleDependants)
					{
						CellInfo ci = eg.GetCell(columnInfo.colIndex, y);
						if (ci != null)
						{
							ci.readOnly = false;
							AppearNonSubPole(ci, grid);
						}
					}
				}
			}
			else
			{
				for (uint y2 = cell.rowIndex + oldVal; y2 < cell.rowIndex + newVal; y2++)
				{
					foreach (ColInfo columnInfo2 in poleDependants)
					{
						CellInfo ci2 = eg.GetCell(columnInfo2.colIndex, y2);
						if (ci2 != null)
						{
							ci2.readOnly = true;
							AppearSubPole(ci2, grid);
						}
					}
				}
			}
			EnableEvents = currentEnableEvents;
		}

		/// <summary>
		/// The memento holds the current schedule and this designer, so undo and redo can restore
		/// the whole panel.
		/// </summary>
		public override Memento CreateMemento(ICollection<Entity> ents)
		{
			return new PanelMemento(schedule, ents, this);
		}

		/// <summary>
		/// Does nothing unless neither memento holds a schedule is false, that is, unless at least
		/// one side has one. The schedule is replaced, re-registered under insertDrawID and
		/// insertReference.ID or removed from the panel manager, and the grids are re-bound.
		/// </summary>
		public override void ApplyMemento(Memento changeTo, Memento changeFrom)
		{
			PanelMemento tmpt = (PanelMemento)changeTo;
			PanelMemento tmpf = (PanelMemento)changeFrom;
			if (tmpt != null && (tmpt.PanelSchedule != null || tmpf.PanelSchedule != null))
			{
				bool currentEnableEvents = EnableEvents;
				EnableEvents = false;
				// Handlers are detached from the outgoing schedule first, so switching back and
				// forth never leaves duplicate subscriptions.
				if (schedule != null)
				{
					schedule.DoublePanelChanged -= DoublePanelChanged;
					schedule.GroupPanelChanged -= GroupPanelChanged;
				}
				schedule = tmpt.PanelSchedule;
				if (schedule != null)
				{
					schedule.DoublePanelChanged += DoublePanelChanged;
					schedule.GroupPanelChanged += GroupPanelChanged;
				}
				if (schedule != null)
				{
					Project.Instance.ProductSchedule.PanelMgr.AddOrSetPanelSchedule(insertDrawID, insertReference.ID, schedule);
					gridL.PrimaryGrid.Tag = schedule.LGrid;
					gridR.PrimaryGrid.Tag = schedule.RGrid;
				}
				else
				{
					if (tmpf.PanelSchedule != null)
					{
						Project.Instance.ProductSchedule.PanelMgr.RemovePanelSchedule(insertDrawID, insertReference.ID);
					}
					gridL.PrimaryGrid.Tag = null;
					gridR.PrimaryGrid.Tag = null;
				}
				RefreshDesigner();
				EnableEvents = currentEnableEvents;
			}
		}

		/// <summary>
		/// CommandID is not examined; only the argument names "undo" and "redo" are handled. Any
		/// other command returns false.
		/// </summary>
		public override bool ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
		{
			if (OptionalCommandArgs != null && OptionalCommandArgs.Name == "undo")
			{
				UndoRedo.ApplyUndo();
				return true;
			}
			if (OptionalCommandArgs != null && OptionalCommandArgs.Name == "redo")
			{
				UndoRedo.ApplyRedo();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Captures the state before an edit. Each caller must follow it with AfterChange to commit
		/// or ForgetChange to discard.
		/// </summary>
		private BaseDesigner.UndoRedo BeforeChange()
		{
			BaseDesigner.UndoRedo undo = new BaseDesigner.UndoRedo(this);
			undo.CreateUndo(null);
			return undo;
		}

		private void ForgetChange(BaseDesigner.UndoRedo undo)
		{
			if (undo != null)
			{
				undo.ForgetBefore();
			}
		}

		private void AfterChange(BaseDesigner.UndoRedo undo)
		{
			undo.CreateRedo(null);
			// Commits the pair under the "panel schedule" label.
			UndoRedo.CommitUndoPoint("panel schedule", undo, -1);
		}

		/// <summary>
		/// Before the dialog opens, the product catalog string is used to preset the panel type and
		/// to work out starting row counts. "arp intenc" catalogs set single or double columns. The
		/// number before "nlt" gives the total rows. The text from "nlt" up to "fcr", or failing
		/// that up to "spr", gives the FCR or SPR count. "lmp" catalogs preset a group panel with 4
		/// rows per group.
		/// </summary>
		private void btnCreatePanel_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			int totalRows = 0;
			int FCR = 0;
			int SPR = 0;
			string catalog = null;
			if (insertReference != null)
			{
				Product product = Project.Instance.ProductSchedule.GetProduct(insertReference.ProductID);
				if (product != null && !string.IsNullOrWhiteSpace(product.Catalog))
				{
					catalog = product.Catalog;
					string catalogLower = product.Catalog.ToLowerInvariant();
					if (catalogLower.StartsWith("arp intenc"))
					{
						if (catalogLower.Contains("intenc32") || catalogLower.Contains("intenc48") || catalogLower.Contains("intenc64"))
						{
							frmCreatePanel.PreviousPanelType = frmCreatePanel.PanelTypes.DoubleCol;
						}
						else
						{
							frmCreatePanel.PreviousPanelType = frmCreatePanel.PanelTypes.SingleCol;
						}
						// i must be greater than 0, so a catalog that starts with "nlt" or lacks
						// it yields no rows.
						int i = catalogLower.IndexOf("nlt");
						if (i > 0)
						{
							totalRows = StringHelper.IntFromDirtyString(catalogLower.Substring(0, i));
						}
						if (totalRows < 1)
						{
							totalRows = 0;
						}
						else if (i > 0)
						{
							int catIdx = i;
							i = catalogLower.IndexOf("fcr");
							if (i > catIdx)
							{
								FCR = StringHelper.IntFromDirtyString(catalogLower.Substring(catIdx, i - catIdx));
								if (FCR < 1)
								{
									FCR = 0;
								}
							}
							else
							{
								i = catalogLower.IndexOf("spr");
								if (i > catIdx)
								{
									SPR = StringHelper.IntFromDirtyString(catalogLower.Substring(catIdx, i - catIdx));
									if (SPR < 1)
									{
										SPR = 0;
									}
								}
							}
						}
					}
					else if (catalogLower.StartsWith("lmp"))
					{
						frmCreatePanel.PreviousPanelType = frmCreatePanel.PanelTypes.Group;
						frmCreatePanel.PreviousMaxRowsPerGroup = 4;
						if (catalogLower.StartsWith("lmps"))
						{
							frmCreatePanel.PreviousMaxGroups = 3;
						}
						else if (catalogLower.StartsWith("lmpm"))
						{
							frmCreatePanel.PreviousMaxGroups = 6;
						}
						else if (catalogLower.StartsWith("lmpl"))
						{
							frmCreatePanel.PreviousMaxGroups = 9;
						}
					}
				}
			}
			using (frmCreatePanel frm = new frmCreatePanel())
			{
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					EnableEvents = false;
					BaseDesigner.UndoRedo undo = BeforeChange();
					schedule = new PanelSchedule();
					schedule.DoublePanel = frm.PanelType == frmCreatePanel.PanelTypes.DoubleCol;
					schedule.GroupPanel = frm.PanelType == frmCreatePanel.PanelTypes.Group;
					// Zero or negative dialog values are clamped to 1.
					schedule.MaxGroups = ((frm.MaxGroups > 0) ? frm.MaxGroups : 1);
					schedule.MaxRowsPerGroup = ((frm.MaxRowsPerGroup > 0) ? frm.MaxRowsPerGroup : 1);
					schedule.LGrid = new EGrid();
					if (!string.IsNullOrWhiteSpace(catalog))
					{
						schedule.Catalog = catalog;
					}
					if (schedule.DoublePanel)
					{
						schedule.RGrid = new EGrid();
					}
					// A saved user default column set takes priority. The built-in file is used
					// when the user file is absent, and generated defaults are used when loading
					// yields no columns.
					string filename = Project.Instance.Properties.CommonProductsPath + "UserDefaultPanelColumns.bin";
					if (!System.IO.File.Exists(filename))
					{
						filename = Project.Instance.Properties.CommonProductsPath + "DefaultPanelColumns.bin";
					}
					LoadColumns(schedule.LGrid, filename);
					if (schedule.LGrid.ColumnsCount() <= 0)
					{
						schedule.CreateDefaultColumns(schedule.LGrid, false);
					}
					if (schedule.RGrid != null)
					{
						// The right grid receives copies of the left columns rather than sharing
						// the same ColInfo objects.
						List<ColInfo> copyColsR = new List<ColInfo>();
						foreach (ColInfo col in schedule.LGrid.GetAllColumns())
						{
							copyColsR.Add(col.DeepCopy());
						}
						schedule.RGrid.SetColumns(copyColsR);
					}
					gridL.PrimaryGrid.Tag = schedule.LGrid;
					gridR.PrimaryGrid.Tag = schedule.RGrid;
					if (!schedule.GroupPanel)
					{
						// Group panels get no starting rows. For a double panel, i2 is advanced
						// inside the loop, so numbers alternate between sides: with 4 total rows,
						// the left gets 1 and 3 and the right gets 2 and 4. The first FCR, or SPR,
						// numbers are labelled in the "catalog" column.
						for (int i2 = 1; i2 <= totalRows; i2++)
						{
							RowInfo newRow = schedule.LGrid.CreateRow();
							schedule.LGrid.GetCell(0u, newRow.rowIndex).value = i2.ToString();
							CellInfo ci = schedule.LGrid.GetCell("catalog", newRow.rowIndex);
							if (ci != null)
							{
								if (i2 <= FCR)
								{
									ci.value = "FCR";
								}
								else if (i2 <= SPR)
								{
									ci.value = "SPR";
								}
							}
							if (schedule.DoublePanel)
							{
								i2++;
								newRow = schedule.RGrid.CreateRow();
								schedule.RGrid.GetCell(0u, newRow.rowIndex).value = i2.ToString();
								ci = schedule.RGrid.GetCell("catalog", newRow.rowIndex);
								if (ci != null)
								{
									if (i2 <= FCR)
									{
										ci.value = "FCR";
									}
									else if (i2 <= SPR)
									{
										ci.value = "SPR";
									}
								}
							}
						}
					}
					// Renumbers after creation so column 0 reflects each grid's final row order.
					ResetRowNumbers(schedule.LGrid);
					if (schedule.RGrid != null)
					{
						ResetRowNumbers(schedule.RGrid);
					}
					Project.Instance.ProductSchedule.PanelMgr.AddOrSetPanelSchedule(insertDrawID, insertReference.ID, schedule);
					RefreshDesigner();
					AfterChange(undo);
					EnableEvents = true;
				}
			}
		}

		/// <summary>
		/// Cancelling the dialog or choosing a blank name ends the import without change.
		/// </summary>
		private void btnImportPanel_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			string filename = null;
			using (OpenFileDialog ofdImport = new OpenFileDialog())
			{
				ofdImport.Filter = "CSV files (*.csv)|*.csv";
				ofdImport.Title = "Import Panel Schedule";
				if (ofdImport.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				if (string.IsNullOrWhiteSpace(ofdImport.FileName))
				{
					return;
				}
				filename = ofdImport.FileName;
			}
			ImportFromCSV(filename);
		}

		/// <summary>
		/// Shows a save dialog with an empty default name; cancel or a blank name exits without
		/// writing.
		/// </summary>
		private void btnExportPanel_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			string filename = null;
			using (SaveFileDialog ofdExport = new SaveFileDialog())
			{
				ofdExport.Filter = "CSV files (*.csv)|*.csv";
				ofdExport.Title = "Export Panel Schedule";
				ofdExport.FileName = "";
				if (ofdExport.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				if (string.IsNullOrWhiteSpace(ofdExport.FileName))
				{
					return;
				}
				filename = ofdExport.FileName;
			}
			ExportToCSV(filename);
		}

		/// <summary>
		/// The undo snapshot is taken before the schedule is dropped, so deletion can be undone.
		/// </summary>
		private void btnDeletePanel_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			EnableEvents = false;
			BaseDesigner.UndoRedo undo = BeforeChange();
			schedule = null;
			gridL.PrimaryGrid.Tag = null;
			gridR.PrimaryGrid.Tag = null;
			Project.Instance.ProductSchedule.PanelMgr.RemovePanelSchedule(insertDrawID, insertReference.ID);
			RefreshDesigner();
			AfterChange(undo);
			EnableEvents = true;
		}

		/// <summary>
		/// Deleting the user file makes new panels fall back to DefaultPanelColumns.bin. Nothing is
		/// asked when the file does not exist. Delete failures are ignored, and no undo point is
		/// made.
		/// </summary>
		private void btnRestoreDefaultColumns_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			string filename = Project.Instance.Properties.CommonProductsPath + "UserDefaultPanelColumns.bin";
			if (!System.IO.File.Exists(filename) || UI.ShowMessageBox("Restore Default Columns", "Are you sure you would like to restore the default columns\r\nfor new panelsto Visual Control's original values?\r\nThis cannot be undone.", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
			{
				return;
			}
			EnableEvents = false;
			try
			{
				FileIO.DeleteFile(filename);
			}
			catch
			{
			}
			EnableEvents = true;
		}

		/// <summary>
		/// Only the left grid's columns are saved as the default, and they are used for both sides
		/// of new double panels.
		/// </summary>
		private void btnSetDefaultColumns_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			if (schedule == null)
			{
				UI.ShowNotificationBar("You must create a panel with columns first before setting default columns for all new panels.", NotificationType.Error, StandardNotificationTime, true);
				return;
			}
			if (schedule.LGrid == null)
			{
				UI.ShowNotificationBar("You must create a panel with columns first before setting default columns for all new panels.", NotificationType.Error, StandardNotificationTime, true);
				return;
			}
			if (schedule.LGrid.ColumnsCount() < 1)
			{
				UI.ShowNotificationBar("You must create a panel with columns first before setting default columns for all new panels.", NotificationType.Error, StandardNotificationTime, true);
				return;
			}
			if (UI.ShowMessageBox("Set Default Columns", "Are you sure you would like to replace the default columns for new panels\r\nwith the current columns in your panel schedule?\r\nThis cannot be undone.", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
			{
				return;
			}
			EnableEvents = false;
			string filename = Project.Instance.Properties.CommonProductsPath + "UserDefaultPanelColumns.bin";
			// The old file is removed before saving so SaveColumns writes a fresh file.
			if (System.IO.File.Exists(filename))
			{
				try
				{
					FileIO.DeleteFile(filename);
				}
				catch
				{
				}
			}
			SaveColumns(schedule.LGrid, filename);
			EnableEvents = true;
		}

		private void btnAddColumn_Click(object sender, EventArgs e)
		{
			if (!EnableEvents || schedule == null)
			{
				return;
			}
			using (frmEditPanelColumn frm = new frmEditPanelColumn(null))
			{
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					EnableEvents = false;
					BaseDesigner.UndoRedo undo = BeforeChange();
					// A result of 0 means the column was refused as a second poles column. The
					// undo snapshot is then discarded instead of committed.
					if (CreateColumn(frm) == 0)
					{
						UI.ShowNotificationBar("You cannot have more than one poles column in your panel schedule", NotificationType.Error, StandardNotificationTime, true);
						ForgetChange(undo);
						EnableEvents = true;
						return;
					}
					RefreshDesigner();
					AfterChange(undo);
					EnableEvents = true;
				}
			}
		}

		private void btnCopyColumn_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			// Column 0 is the row-number column and cannot be copied.
			HashSet<uint> selColIdxs = GetColumnIndexesFromSelectedCells();
			selColIdxs.Remove(0u);
			// Iterates over a snapshot array because removing from the set while enumerating it
			// would throw. Column definitions are looked up in the left grid, and only the first
			// poles column found is removed.
			foreach (uint colIdx in (from x in selColIdxs
				select x).ToArray())
			{
				ColInfo ci = schedule.LGrid.GetColumn(colIdx);
				if (ci is PolesColInfo)
				{
					selColIdxs.Remove(ci.colIndex);
					break;
				}
			}
			if (selColIdxs.Count <= 0)
			{
				UI.ShowNotificationBar("You must select the columns you wish to copy, cannot copy row or pole columns", NotificationType.Error, StandardNotificationTime, true);
				return;
			}
			BaseDesigner.UndoRedo undo = BeforeChange();
			bool currentEnableEvents = EnableEvents;
			EnableEvents = false;
			// Copies run in ascending column index order.
			foreach (uint idx in from x in selColIdxs
				orderby x
				select x)
			{
				CopyColumn(idx, false, false);
			}
			RefreshDesigner();
			AfterChange(undo);
			EnableEvents = currentEnableEvents;
		}

		private void rcBtnCopyColumn_Click(object sender, EventArgs e)
		{
			if (!EnableEvents)
			{
				return;
			}
			// Acts only when a column header was right-clicked and its Tag holds a ColInfo; row
			// and pole columns are refused with a notification.
			if (rightClickedElement is GridColumn)
			{
				ColInfo ci = (rightClickedElement as GridColumn).Tag as ColInfo;
				if (ci != null)
				{
					if (ci.colIndex == 0)
					{
						UI.ShowNotificationBar("Cannot copy row column", NotificationType.Error, StandardNotificationTime, true);
						return;
					}
					if (ci is PolesColInfo)
					{
						UI.ShowNotificationBar("Cannot copy pole column", NotificationType.Error, StandardNotificationTime, true);
						return;
					}
					CopyColumn(ci.colIndex, true, true);
				}
			}
		}
	}
}
