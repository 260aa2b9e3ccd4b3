/*
 * Applies edits made in the schedule grid back to Product objects, then refreshes the dropdowns,
 * cell text and drawings that depend on them. UpdateProductValue switches on the grid column name
 * and sets one product property. For some columns it also reclassifies the product through
 * ProductManager or flags layout entities for refresh through SetRefreshFlag. The dropdown helpers
 * rebuild combo box data sources from the schedule or from a product's spec sheet files. Deletion
 * maps the selected rows to products, refuses non-user-created wires, asks for confirmation when a
 * product is placed, then clears undo history and refills the table.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using static IXRARIX.BaseDesigner.Project.ProductGroupManager;
using IXRARIX.Common;
using IXRARIX.Project;
using Newtonsoft.Json.Linq;
using PdfSharpCore.Pdf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
	public partial class BaseScheduleDesigner : BaseDesigner
	{
		/// <summary>
		/// The newVal argument must already have the column's type, because each case casts it
		/// directly to string, bool, double or int. A null or unrecognised column name leaves the
		/// product unchanged.
		/// </summary>
		private void UpdateProductValue(Product product, string colName, object newVal)
		{
			string column = colName;
			string str = column;
			if (column != null)
			{
				switch (str)
				{
					case "Label":
					{
						Product p = product;
						p.Label = (string)newVal;
						this.SetRefreshFlag(p);
						break;
					}
					case "Catalog":
					{
						Product p1 = product;
						p1.Catalog = (string)newVal;
						// The catalog is stored before this check, so wires still receive it and
						// only skip the group handling. For a product group, the matching
						// ProductGroup is found by its GroupProdID.
						if (product.Type != Product.ObjectType.Wire)
						{
							if (product.IsProductGroup)
							{
								ProductGroup productGroup = IXRARIX.Project.Project.Instance.ProdGroupManager.ProductGroups.Values.FirstOrDefault<ProductGroup>((ProductGroup x) => x.GroupProdID == product.ID);
								if (productGroup != null)
								{
									// Each path after a matching GroupID ends in break, so at most
									// the first matching boundary gets the new catalog and text
									// content.
									foreach (GroupBoundary boundary in IXRARIX.Project.Project.Instance.ProdGroupManager.Boundaries)
									{
										if (boundary.GroupID != productGroup.ID)
										{
											continue;
										}
										boundary.Catalog = product.Catalog;
										BaseDesignerData item = IXRARIX.Project.Project.Instance.GetDrawingData(boundary.DrawID);
										if (item == null || item.EntMgr == null)
										{
											break;
										}
										Text text = item.EntMgr.GetEntity(boundary.TextEntID) as Text;
										if (text == null)
										{
											break;
										}
										text.Content = boundary.Catalog;
										break;
									}
								}
							}
						}
						else
						{
							return;
						}
						break;
					}
					case "Description":
					{
						Product p2 = product;
						p2.ShortDescription = (string)newVal;
						break;
					}
					case "EM":
					{
						Product p3 = product;
						// EM and Crit are exclusive: setting one true clears the other, and the
						// product is then made emergency, critical or normal. For example, ticking
						// EM on a critical product sets IsCritical to false and calls
						// MakeEmergency.
						p3.IsEmergency = (bool)newVal;
						if (product.IsEmergency)
						{
							p3.IsCritical = false;
						}
						if (!product.IsEmergency)
						{
							if (!product.IsCritical)
							{
								ProductManager.MakeNormal(product);
							}
							else
							{
								ProductManager.MakeCritical(product);
							}
						}
						else
						{
							ProductManager.MakeEmergency(product);
						}
						break;
					}
					case "Crit":
					{
						Product p4 = product;
						p4.IsCritical = (bool)newVal;
						if (product.IsCritical)
						{
							p4.IsEmergency = false;
						}
						if (!product.IsEmergency)
						{
							if (!product.IsCritical)
							{
								ProductManager.MakeNormal(product);
							}
							else
							{
								ProductManager.MakeCritical(product);
							}
						}
						else
						{
							ProductManager.MakeEmergency(product);
						}
						this.SetRefreshFlag(p4);
						break;
					}
					case "Manufacturer":
					{
						Product p5 = product;
						p5.Manufacturer = (string)newVal;
						break;
					}
					case "Division":
					{
						Product p6 = product;
						p6.AgileDivision = (string)newVal;
						break;
					}
					case "Voltage":
					{
						Product p7 = product;
						p7.Voltage = (double)newVal;
						break;
					}
					case "Wattage":
					{
						Product p8 = product;
						p8.Wattage = (double)newVal;
						this.SetRefreshFlag(p8);
						break;
					}
					case "Category":
					{
						Product p9 = product;
						p9.Category = (string)newVal;
						break;
					}
					case "Qty":
					{
						// Quantity is stored on the product's ServiceProperties, not on the
						// product itself.
						product.GetProperty<ServiceProperties>().Quantity = (int)newVal;
						break;
					}
					case "Spec Sheet":
					{
						// A (file, URL) tuple is stored directly on the product, while a
						// ProductWebDocument is handed to the schedule as a linked sheet. Any
						// other value type is ignored.
						Tuple<string, string> specSheetTuple = newVal as Tuple<string, string>;
						if (specSheetTuple == null)
						{
							ProductWebDocument productWebDoc = newVal as ProductWebDocument;
							if (productWebDoc != null)
							{
								this.schedule.SetLinkedSpecSheet(product, productWebDoc);
							}
						}
						else
						{
							Product p10 = product;
							p10.SpecSheetFile = specSheetTuple.Item1;
							p10.SpecSheetURL = specSheetTuple.Item2;
						}
						break;
					}
				}
			}
		}

		private void UpdateCategoryDropdown()
		{
			GridComboBoxExEditControl cat = this.superGridControl1.PrimaryGrid.Columns["Category"].EditControl as GridComboBoxExEditControl;
			// Collects the non-null categories of every scheduled product. For example, B, A, B
			// becomes the data source A, B after Distinct and Sort. With no categories the old
			// data source is kept.
			IEnumerable<string> list = 
				from x in this.schedule.GetSchedule(null)
				where x.Category != null
				select x.Category;
			// The query is deferred, so Count and Distinct each run GetSchedule again.
			if (list != null && list.Count<string>() > 0)
			{
				List<string> distinct = list.Distinct<string>().ToList<string>();
				distinct.Sort();
				cat.DataSource = distinct;
			}
		}

		private void UpdateSpecSheetDropdown(Product prod)
		{
			GridComboBoxExEditControl link = this.superGridControl1.PrimaryGrid.Columns["Spec Sheet"].EditControl as GridComboBoxExEditControl;
			if (link != null)
			{
				// Builds the entries in a fixed order: Not Selected, the main spec sheet, the
				// linked files other than the main one, then Select File. For example, a main
				// a.pdf with linked a.pdf and b.pdf gives Not Selected, a.pdf, b.pdf, Select File.
				List<string> list = new List<string>()
				{
					"Not Selected"
				};
				// DropDownList permits only the listed entries, with no free typing.
				link.DropDownStyle = ComboBoxStyle.DropDownList;
				if (prod != null && !string.IsNullOrEmpty(prod.SpecSheetFile))
				{
					list.Add(prod.SpecSheetFile);
				}
				if (prod != null && prod.LinkedSpecSheetFiles != null)
				{
					foreach (ProductWebDocument linkedSpecSheetFile in prod.LinkedSpecSheetFiles)
					{
						if (linkedSpecSheetFile.Filename == prod.SpecSheetFile)
						{
							continue;
						}
						list.Add(linkedSpecSheetFile.Filename);
					}
				}
				list.Add("Select File");
				if (list != null && list.Count<string>() > 0)
				{
					link.DataSource = list;
				}
				// The width is measured after DataSource is set, so it fits the new items.
				link.DropDownWidth = this.DropDownWidth(link);
			}
		}

		private int DropDownWidth(ComboBox aCombo)
		{
			// Returns the pixel width of the widest item text in the combo's font, or 0 when the
			// combo has no items.
			int maxWidth = 0;
			int tmp = 0;
			foreach (object obj in aCombo.Items)
			{
				tmp = TextRenderer.MeasureText(aCombo.GetItemText(obj), aCombo.Font).Width;
				if (tmp > maxWidth)
				{
					maxWidth = tmp;
				}
			}
			return maxWidth;
		}

		private void UpdateCell(Product product, GridCell cell)
		{
			// Refreshes the cell text first, then warns if the product has no spec sheet selected.
			// The message box is shown through Invoke on the control's thread.
			this.UpdateSpecSheetCellText(product, cell, null);
			if (!this.schedule.ProductHasSpecSheetSelected(product))
			{
				base.Invoke(new Action(() => {
					UI.ShowMessageBox("Spec Sheet Not Set", "Unable to download spec sheet", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}));
			}
		}

		private void UpdateSpecSheetCellText(Product product, GridCell cell, string msg = null)
		{
			// The handler is detached so this programmatic write is not handled as a user edit,
			// and it is reattached once the styles are set.
			this.superGridControl1.CellValueChanged -= new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
			// A null or empty msg falls back to the product's PDF column text.
			cell.Value = (string.IsNullOrEmpty(msg) ? this.PDFColText(product) : msg);
			this.SetPDFColCellStyles();
			this.superGridControl1.CellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(this.superGridControl1_CellValueChanged);
			this.UpdatePDFExportBtn();
		}

		private void SetRefreshFlag(Product prod)
		{
			// Flags the product in the entity manager of every layout or symbol group designer so
			// its entities are refreshed.
			foreach (BaseDesignerData item in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
			{
				item.EntMgr.SetRefreshFlag(prod);
			}
		}

		private void btnWebsite_Click(object sender, EventArgs e)
		{
			// Does nothing in offline mode. If opening the link throws, a notification is shown
			// instead.
			if (IXRARIX.Project.Project.Instance.settings != null && IXRARIX.Project.Project.Instance.settings.OfflineMode)
			{
				return;
			}
			try
			{
				IXRARIX.Common.WebConnect.OpenLink(this.btnWebsite.Tag.ToString());
			}
			catch (Exception)
			{
				UI.ShowNotificationBar(string.Concat("Cannot open website: ", this.btnWebsite.Tag.ToString()), AppUIController.NotificationType.Information, 0, true);
			}
		}

		private void btnSpecSheet_Click(object sender, EventArgs e)
		{
			// Opens the path in Tag only when that file exists locally; otherwise the click does
			// nothing.
			if (this.btnSpecSheet.Tag != null)
			{
				string filename = this.btnSpecSheet.Tag.ToString();
				if (File.Exists(filename))
				{
					IXRARIX.Common.WebConnect.OpenLink(filename);
				}
			}
		}

		/// <summary>
		/// Empty virtual hook that subclasses can override.
		/// </summary>
		public virtual void superGridControl1_RowClick(object sender, GridRowClickEventArgs e)
		{
		}

		protected virtual void btnDelete_Click(object sender, EventArgs e)
		{
			// The HashSet keeps each product once, even if several selected rows map to it.
			HashSet<Product> toRemove = new HashSet<Product>();
			bool anyInPlan = false;
			bool nonUserCreatedWire = false;
			foreach (GridElement row in 
				from x in this.superGridControl1.GetSelectedRows()
				where x.AllowSelection
				select x)
			{
				GridRow gridRow = row as GridRow;
				if (gridRow == null)
				{
					continue;
				}
				// Both the ID and Qty cells must hold boxed ints. A Qty above zero sets anyInPlan
				// even for rows that are skipped later.
				int selectedID = (int)gridRow.Cells[this.colID.ColumnIndex].Value;
				if ((int)gridRow.Cells[this.colQty.ColumnIndex].Value > 0)
				{
					anyInPlan = true;
				}
				Product prod = this.schedule.GetProduct(selectedID);
				if (prod == null)
				{
					continue;
				}
				// Non-user-created wires are never removed. One message is shown for them, and the
				// other selected products are still deleted.
				if (prod.Type == Product.ObjectType.Wire && !prod.UserCreated)
				{
					nonUserCreatedWire = true;
				}
				else
				{
					toRemove.Add(prod);
				}
			}
			if (nonUserCreatedWire)
			{
				string message = "You cannot delete a non-custom wire type from the schedule";
				UI.ShowMessageBox("Cannot Delete", message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
			}
			if (toRemove.Count > 0)
			{
				// Builds one line per product in the form Label-Catalog, with inner line breaks
				// removed, for example a newline, then A1-XYZ, then a newline.
				string toRemoveDetails = Environment.NewLine;
				foreach (Product item in toRemove)
				{
					toRemoveDetails = string.Concat(toRemoveDetails, StringHelper.RemoveLineBreaks(string.Concat(item.Label, "-", item.Catalog)), Environment.NewLine);
				}
				// Confirmation is asked only when some selected row has a quantity above zero.
				// Answering No returns before FillTable runs.
				if (anyInPlan)
				{
					string message2 = string.Format("Are you sure you want to delete type {0} from the schedule and anywhere its placed?\r\nThis cannot be undone.", toRemoveDetails);
					if (UI.ShowMessageBox("Delete Product", message2, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
					{
						return;
					}
				}
				foreach (Product product in toRemove)
				{
					this.schedule.RemoveItem(product.ID, false, true, true);
				}
				UI.RaiseDesignerPropsChanged(this);
				UI.AddLogEntry("", "ScheduleDeleteProduct", "");
				UI.AppCenterAddLogEntry("Schedule Delete Product", "Product Events");
				UI.SetIsDirtyTrue();
				// After removal, both this designer's undo history and all layout undo histories
				// are cleared.
				this.UndoRedo.ClearAllHistory();
				UI.RaiseClearAllLayoutUndoHistory();
			}
			// The table is refilled whether or not anything was deleted.
			this.FillTable();
		}
	}
}
