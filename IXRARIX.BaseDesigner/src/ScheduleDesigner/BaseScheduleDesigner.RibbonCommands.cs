/*
 * Ribbon and grid command handlers for the product schedule designer, which act on the products
 * behind the selected grid rows. Most handlers filter the selected rows, read each product ID from
 * the colID cell and look the product up in the schedule. They then change the product's fill,
 * text color, 2D model or label, drop cached thumbnails and images, and call FillTable to rebuild
 * the grid before restoring the selection and marking the project dirty. The rest gathers
 * spec-sheet PDFs, disables online buttons, builds the legend-image context menu, and runs the
 * service dialogs that add products to the schedule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.ScheduleDesigner
{
	public partial class BaseScheduleDesigner : BaseDesigner
	{
		/// <summary>
		/// Returns the non-empty .pdf files found in each product's data folder under the project
		/// products path, keeping at most one file per distinct ProductPageURL. Products with an
		/// empty DataPath or page URL, or whose folder does not exist, are skipped. The folder path
		/// is built by plain string concatenation, so DataPath must already carry any separator it
		/// needs.
		/// </summary>
		private string[] GetValidPDFPaths()
		{
			List<string> pdfPaths = new List<string>();
			List<string> pageUrls = new List<string>();
			string projectProductsPath = IXRARIX.Project.Project.Instance.Properties.ProjectProductsPath;
			foreach (Information.Product product in schedule.GetSchedule(default(Information.Product.ObjectType?)))
			{
				if (!string.IsNullOrEmpty(product.DataPath) && Directory.Exists(projectProductsPath + product.DataPath))
				{
					if (!string.IsNullOrEmpty(product.ProductPageURL))
					{
						foreach (string file in Directory.GetFiles(projectProductsPath + product.DataPath))
						{
							// The extension test ignores case, and zero-byte files never count.
							// Because the URL is recorded with the first accepted file, a folder
							// holding a.pdf and b.pdf yields only whichever GetFiles lists first.
							// Any other product sharing that URL adds nothing.
							if (file.ToLowerInvariant().EndsWith(".pdf") && new FileInfo(file).Length > 0L && !pageUrls.Contains(product.ProductPageURL))
							{
								pdfPaths.Add(file);
								pageUrls.Add(product.ProductPageURL);
							}
						}
					}
				}
			}
			return pdfPaths.ToArray();
		}

		public override void ChangedToOfflineMode()
		{
			// Each button is null-checked, so this can run before the ribbon items exist.
			if (btnRefreshFromPDM != null)
			{
				btnRefreshFromPDM.Enabled = false;
			}
			if (btnWebsite != null)
			{
				btnWebsite.Enabled = false;
			}
		}

		private void GroupImport_ItemClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Adds a "Match Background" entry to the fill-color popup only once, tracked by
		/// _CustomButtonAdded. If the saved button is no longer among the popup's sub-items, the
		/// flag is reset so the entry is added again.
		/// </summary>
		private void BtnFillColor_PopupOpen(object sender, PopupOpenEventArgs e)
		{
			if (btnBackgroundColor != null && !btnFillColor.SubItems.Contains(btnBackgroundColor))
			{
				_CustomButtonAdded = false;
			}
			if (!_CustomButtonAdded)
			{
				ButtonItem backgroundMatch = new ButtonItem
				{
					Text = "Match Background",
					BeginGroup = true
				};
				backgroundMatch.Click += Button_Click;
				btnFillColor.SubItems.Add(backgroundMatch);
				_CustomButtonAdded = true;
				btnBackgroundColor = backgroundMatch;
			}
		}

		/// <summary>
		/// The "Match Background" entry passes Color.Empty as the fill color rather than a picked
		/// color.
		/// </summary>
		private void Button_Click(object sender, EventArgs e)
		{
			ChangeSelectProductsFill(Color.Empty);
		}

		private void BtnFillColor_SelectedColorChanged(object sender, EventArgs e)
		{
			ChangeSelectProductsFill(btnFillColor.SelectedColor);
		}

		/// <summary>
		/// The row filter keeps selectable rows and drops product-group rows. The thumbnail is
		/// cleared for every selected ID, even one that no longer resolves to a product. Only
		/// products with a 2D symbol lose their cached layout image, and wires keep their wipeout
		/// style. When nothing resolves, the grid is not rebuilt and the dirty flag is left alone.
		/// </summary>
		private void ChangeSelectProductsFill(Color c)
		{
			List<Information.Product> products = new List<Information.Product>();
			IEnumerable<GridElement> source = from x in superGridControl1.GetSelectedRows()
				where x.AllowSelection && (!(x.Tag is ProductCount) || !((ProductCount)x.Tag).product.IsProductGroup)
				select x;
			foreach (GridElement element in source)
			{
				// The cast assumes the colID cell holds a boxed int; any other value type throws
				// here.
				int productID = (int)((GridRow)element).Cells[colID.ColumnIndex].Value;
				Information.Product product = schedule.GetProduct(productID);
				schedule.ClearThumbnail(productID);
				if (product != null)
				{
					products.Add(product);
				}
			}
			foreach (Information.Product p2 in products)
			{
				if (p2.Model2D != null && p2.Model2D.Symbol != null)
				{
					layoutImgs.Remove(p2.ID);
					if (p2.Type != Information.Product.ObjectType.Wire)
					{
						p2.PlanWipeoutStyle = new Drawing.FillStyle(true, c, true);
					}
				}
			}
			if (products.Count > 0)
			{
				// FillTable rebuilds the rows, so SelectProducts must come after it to reselect
				// the same products in the new grid.
				FillTable();
				SelectProducts(products);
				UI.SetIsDirtyTrue();
			}
		}

		/// <summary>
		/// Replaces the 2D model and label of products with a favorite that has the same Catalog.
		/// With rows selected, the candidates are those rows minus product groups, symbol groups
		/// and hidden products; wires are not excluded on this path. With no rows selected, every
		/// non-wire product in the schedule is a candidate.
		/// </summary>
		private void ReplaceWFav_click(object sender, EventArgs e)
		{
			List<Information.Product> candidates = new List<Information.Product>();
			int multipleMatches = 0;
			int replaced = 0;
			string multipleMatchList = "";
			int maxListed = 5;
			ButtonItem buttonItem = (ButtonItem)sender;
			IEnumerable<GridElement> enumerable = from x in superGridControl1.GetSelectedRows()
				where x.AllowSelection && (!(x.Tag is ProductCount) || (!((ProductCount)x.Tag).product.IsProductGroup && !((ProductCount)x.Tag).product.IsSymbolGroup && !((ProductCount)x.Tag).product.Hidden))
				select x;
			if (enumerable.Count<GridElement>() > 0)
			{
				foreach (GridElement element in enumerable)
				{
					int productID = (int)((GridRow)element).Cells[colID.ColumnIndex].Value;
					Information.Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productID);
					if (product != null)
					{
						candidates.Add(product);
					}
				}
			}
			else
			{
				foreach (Information.Product product2 in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
				{
					if (product2.Type != Information.Product.ObjectType.Wire)
					{
						candidates.Add(product2);
					}
				}
			}
			// The clicked button's Name picks a single favorites set. Otherwise, a button whose
			// Text is "All Favorites" pools every set. Any other button replaces nothing, and the
			// status then reports every candidate as unable to replace.
			if (IXRARIX.Project.Project.Instance.FavManager.UserFavorties.ContainsKey(buttonItem.Name))
			{
				ProductManager productManager = IXRARIX.Project.Project.Instance.FavManager.UserFavorties[buttonItem.Name];
				foreach (Information.Product prod in candidates)
				{
					List<Information.Product> matches = (from x in productManager.Items
						where x.Catalog == prod.Catalog
						select x).ToList<Information.Product>();
					if (matches.Count<Information.Product>() > 0)
					{
						// When several favorites share the catalog, the one with the lowest ID
						// wins.
						Information.Product product3 = (from x in matches
							orderby x.ID
							select x).First<Information.Product>();
						// Model2D and the related model fields are assigned from the favorite, not
						// rebuilt, so the candidate ends up pointing at whatever objects the
						// favorite holds.
						prod.Model2D = product3.Model2D;
						prod.Model2DFile = product3.Model2DFile;
						prod.Model2DLayers = product3.Model2DLayers;
						prod.Model2DText = product3.Model2DText;
						prod.Model2dTextContent = product3.Model2dTextContent;
						IXRARIX.Project.Project.Instance.ProductSchedule.ClearThumbnail(prod.ID);
						Information.Product product4;
						// Swaps labels so two products do not end up with the same one. If the
						// candidate is "A1", the favorite is "B2" and another product already
						// shows "B2", that product becomes "A1" and the candidate becomes "B2". If
						// the lookup finds the candidate itself, it just rewrites its own label.
						if ((product4 = IXRARIX.Project.Project.Instance.ProductSchedule.Items.FirstOrDefault((Information.Product x) => x.Label == product3.Label)) != null)
						{
							product4.Label = prod.Label;
						}
						prod.Label = product3.Label;
						replaced++;
					}
				}
			}
			else if (buttonItem.Text == "All Favorites")
			{
				foreach (Information.Product prod in candidates)
				{
					List<Information.Product> matches = new List<Information.Product>();
					foreach (ProductManager productManager2 in IXRARIX.Project.Project.Instance.FavManager.UserFavorties.Values)
					{
						matches.AddRange(from x in productManager2.Items
							where x.Catalog == prod.Catalog
							select x);
					}
					// Products with more than one match are counted. Only the first maxListed (5) are
					// listed in the message, followed by "..." after the fifth.
					if (matches.Count<Information.Product>() > 1)
					{
						multipleMatches++;
						if (multipleMatches <= maxListed)
						{
							multipleMatchList = multipleMatchList + string.Format("{0} - {1}", prod.Label, prod.Catalog) + Environment.NewLine;
							if (multipleMatches == maxListed)
							{
								multipleMatchList = multipleMatchList + "..." + Environment.NewLine;
							}
						}
					}
					if (matches.Count<Information.Product>() > 0)
					{
						Information.Product product5 = (from x in matches
							orderby x.ID
							select x).First<Information.Product>();
						prod.Model2D = product5.Model2D;
						prod.Model2DFile = product5.Model2DFile;
						prod.Model2DLayers = product5.Model2DLayers;
						prod.Model2DText = product5.Model2DText;
						prod.Model2dTextContent = product5.Model2dTextContent;
						IXRARIX.Project.Project.Instance.ProductSchedule.ClearThumbnail(prod.ID);
						Information.Product product6;
						// As in the single-set branch, the label swap looks across the whole
						// schedule.
						if ((product6 = IXRARIX.Project.Project.Instance.ProductSchedule.Items.FirstOrDefault((Information.Product x) => x.Label == product5.Label)) != null)
						{
							product6.Label = prod.Label;
						}
						prod.Label = product5.Label;
						replaced++;
					}
				}
			}
			// Unable is the candidate count minus replacements: 10 candidates with 7 replaced
			// gives "Replaced: 7, Unable to Replace: 3".
			UI.RaiseUpdateUIStatus1(string.Format("Replaced: {0}, Unable to Replace: {1} product(s)", replaced, candidates.Count - replaced));
			if (multipleMatches > 0)
			{
				UI.ShowMessageBox("Multiple Matches Found For Product(s)", "Updated with lowest hotkey match:" + Environment.NewLine + multipleMatchList + Environment.NewLine, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			UI.AddLogEntry("", "ReplaceW/Fav", buttonItem.Text);
			// Saved images are cleared before FillTable so the rebuilt grid draws the new symbols.
			ClearSavedImages();
			FillTable();
		}

		private void btnTextColor_SelectedColorChanged(object sender, EventArgs e)
		{
			ChangeSelectProductsTextColor(btnTextColor.SelectedColor);
		}

		/// <summary>
		/// Recolors every Text entity in the selected products' symbol and Model2DText. Unlike the
		/// fill change, wires are included here, and each product's cached layout image is dropped
		/// whether or not it has a symbol.
		/// </summary>
		private void ChangeSelectProductsTextColor(Color c)
		{
			List<Information.Product> products = new List<Information.Product>();
			IEnumerable<GridElement> source = from x in superGridControl1.GetSelectedRows()
				where x.AllowSelection && (!(x.Tag is ProductCount) || !((ProductCount)x.Tag).product.IsProductGroup)
				select x;
			foreach (GridElement element in source)
			{
				int productID = (int)((GridRow)element).Cells[colID.ColumnIndex].Value;
				Information.Product product = schedule.GetProduct(productID);
				schedule.ClearThumbnail(productID);
				if (product != null)
				{
					products.Add(product);
				}
			}
			foreach (Information.Product p2 in products)
			{
				layoutImgs.Remove(p2.ID);
				if (p2.Model2D != null && p2.Model2D.Symbol != null)
				{
					foreach (Drawing.Entity entity in p2.Model2D.Symbol)
					{
						Drawing.Text symbolText = entity as Drawing.Text;
						if (symbolText != null)
						{
							symbolText.Color = c;
						}
					}
				}
				if (p2.Model2DText != null)
				{
					foreach (Drawing.Entity entity2 in p2.Model2DText)
					{
						Drawing.Text modelText = entity2 as Drawing.Text;
						if (modelText != null)
						{
							modelText.Color = c;
						}
					}
				}
				// In every layout or symbol-group drawing, each insert of the product is flagged
				// for a symbol refresh and its label is re-centered. For wires, connection end
				// points are also updated. CheckProductsForRefreshFlag then acts on the flags set
				// in that drawing.
				foreach (Project.BaseDesignerData baseDesignerData in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
				{
					foreach (Drawing.ProductInsert productInsert in baseDesignerData.EntMgr.GetProductsByProductID(p2.ID))
					{
						productInsert.refreshSymbol = true;
						productInsert.ResetLableLocation("Label", Drawing.BlockAttribute.Position.Center);
					}
					if (p2.Type == Information.Product.ObjectType.Wire)
					{
						IXRARIX.Project.Project.Instance.Connections.UpdateConnectionEndPoints(baseDesignerData.ID, null);
					}
					baseDesignerData.EntMgr.CheckProductsForRefreshFlag();
				}
			}
			if (products.Count > 0)
			{
				FillTable();
				SelectProducts(products);
				UI.SetIsDirtyTrue();
			}
		}

		/// <summary>
		/// Sets the wiring and non-Cat5 toggles on, hide-zero off and grouping to the first entry
		/// before FillTable, so the grid is rebuilt with those settings when SelectProductRow looks
		/// for the new wire.
		/// </summary>
		private void btnAddWire_Click(object sender, EventArgs e)
		{
			btnWiring.Checked = true;
			btnNonCat5.Checked = true;
			btnHideZero.Checked = false;
			drpGrouping.SelectedIndex = 0;
			Information.Product product = IXRARIX.Project.Project.Instance.ProductSchedule.CreateGenericWireType();
			UI.SetIsDirtyTrue();
			FillTable();
			SelectProductRow(product.ID);
		}

		/// <summary>
		/// Empties all three image caches, each only if it exists, so FillTable regenerates every
		/// image from the current symbols.
		/// </summary>
		public void RefreshAfterSymbolChange()
		{
			if (layoutImgs != null)
			{
				layoutImgs.Clear();
			}
			if (riserImgs != null)
			{
				riserImgs.Clear();
			}
			if (sensorImgs != null)
			{
				sensorImgs.Clear();
			}
			FillTable();
		}

		private void superGridControl1_KeyDown(object sender, KeyEventArgs e)
		{
			HandleKeyUp(e);
		}

		/// <summary>
		/// Escape clears the grid selection. The method returns false on every path, so callers are
		/// never told the key was handled.
		/// </summary>
		public override bool HandleKeyUp(KeyEventArgs e)
		{
			bool result = false;
			if (e.KeyCode == Keys.Escape)
			{
				superGridControl1.PrimaryGrid.ClearSelectedRows();
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Builds the "Delete Image" context menu for custom legend images. It adds the
		/// ContextMenuBar to this designer's Controls so the menu is hosted on it.
		/// </summary>
		private void SetupCustomLegendImageContextMenu()
		{
			btnDeleteCustomLegendImage = new ButtonItem("btnDeleteCustomLegendImage");
			btnDeleteCustomLegendImage.Size = new Size(214, 30);
			btnDeleteCustomLegendImage.Text = "Delete Image";
			btnDeleteCustomLegendImage.Image = RibbonXMLReader.IconHelper("Erase", 16);
			btnDeleteCustomLegendImage.MouseDown += btnDeleteCustomLegendImage_MouseDown;
			customLegendImg_ContextMenu = new ButtonItem("customLegendImg_ContextMenu");
			customLegendImg_ContextMenu.AutoExpandOnClick = true;
			customLegendImg_ContextMenu.SubItems.AddRange(new BaseItem[]
			{
				btnDeleteCustomLegendImage
			});
			customLegendImg_ContextMenuBar = new ContextMenuBar();
			customLegendImg_ContextMenuBar.BeginInit();
			customLegendImg_ContextMenuBar.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			customLegendImg_ContextMenuBar.IsMaximized = false;
			customLegendImg_ContextMenuBar.Items.AddRange(new BaseItem[]
			{
				customLegendImg_ContextMenu
			});
			customLegendImg_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			customLegendImg_ContextMenuBar.Name = "customLegendImg_ContextMenuBar";
			customLegendImg_ContextMenuBar.Size = new Size(441, 28);
			customLegendImg_ContextMenuBar.Stretch = true;
			customLegendImg_ContextMenuBar.Style = eDotNetBarStyle.StyleManagerControlled;
			customLegendImg_ContextMenuBar.TabStop = false;
			Controls.Add(customLegendImg_ContextMenuBar);
		}

		/// <summary>
		/// Acts only on the first selected row that is selectable and not a product group. A
		/// failure deleting the image file is swallowed, and the product's CustomLegendImageFile
		/// and the grid cell are cleared either way. Nothing happens when the product has a null
		/// DataPath.
		/// </summary>
		private void btnDeleteCustomLegendImage_MouseDown(object sender, MouseEventArgs e)
		{
			List<GridElement> list = (from x in superGridControl1.GetSelectedRows()
				where x.AllowSelection && (!(x.Tag is ProductCount) || !((ProductCount)x.Tag).product.IsProductGroup)
				select x).ToList<GridElement>();
			if (list.Count > 0)
			{
				GridRow gridRow = list[0] as GridRow;
				if (gridRow != null)
				{
					ProductCount productCount = (ProductCount)gridRow.Tag;
					if (productCount != null)
					{
						Information.Product product = schedule.GetProduct(productCount.ProductID);
						if (product != null && product.DataPath != null)
						{
							if (File.Exists(product.CustomLegendImageFullFilePath))
							{
								try
								{
									File.Delete(product.CustomLegendImageFullFilePath);
								}
								catch
								{
								}
							}
							product.CustomLegendImageFile = null;
							gridRow.Cells[colCustomLegendImg.ColumnIndex].Value = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Centers the image in the legend cell with left and top padding. If the column is 100
		/// wide and the image 37, the gap is 63, made even to 62 and halved to 31. An image larger
		/// than its cell gets zero padding rather than a negative value.
		/// </summary>
		private void SetCustomLegendImageCellPadding(GridRow row, Image img)
		{
			if (img == null || row == null)
			{
				return;
			}
			int leftPadding = colCustomLegendImg.Width - img.Width;
			if (leftPadding % 2 != 0)
			{
				leftPadding--;
			}
			leftPadding /= 2;
			if (leftPadding < 0)
			{
				leftPadding = 0;
			}
			row.Cells[colCustomLegendImg.ColumnIndex].CellStyles.Default.Padding.Left = leftPadding;
			int rowHeight = row.RowHeight;
			// A row whose height has not been set yet falls back to imageSize + 10.
			if (row.RowHeight <= 0)
			{
				rowHeight = imageSize + 10;
			}
			int topPadding = rowHeight - img.Height;
			if (topPadding % 2 != 0)
			{
				topPadding--;
			}
			topPadding /= 2;
			if (topPadding < 0)
			{
				topPadding = 0;
			}
			row.Cells[colCustomLegendImg.ColumnIndex].CellStyles.Default.Padding.Top = topPadding;
		}

		private void btnAddService_Click(object sender, EventArgs e)
		{
			// Service types are loaded on first use, with one load attempt; if the list is still
			// null or empty, the user is told and nothing opens.
			if (IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes == null || IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes.Count <= 0)
			{
				IXRARIX.Project.Project.Instance.ProductSchedule.LoadServiceTypes();
				if (IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes == null || IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes.Count <= 0)
				{
					UI.ShowMessageBox("Cannot Load Services", "VC failed to load services.", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return;
				}
			}
			// The list is copied so the extra "Custom" entry, with ID -1, is not added to the
			// shared serviceTypes list.
			List<Information.Product> list = new List<Information.Product>(IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes);
			Information.Product product = new Information.Product(-1, Information.Product.ObjectType.Service, "");
			product.Catalog = "Custom";
			product.LongDescription = "Enter a custom catalog and description for a service.";
			list.Add(product);
			UI.AddLogEntry("", "ShowServices", "");
			using (frmAddService frmAddService = new frmAddService(list))
			{
				if (frmAddService.ShowDialog(this) == DialogResult.OK && frmAddService.selectedService != null)
				{
					Information.Product product2 = frmAddService.selectedService;
					// The choice is tested by Catalog, so any service whose catalog is "Custom"
					// opens the custom dialog. Cancelling that dialog returns without adding
					// anything.
					if (frmAddService.selectedService.Catalog == "Custom")
					{
						using (frmCustomService frmCustomService = new frmCustomService())
						{
							if (frmCustomService.ShowDialog(this) != DialogResult.OK)
							{
								return;
							}
							product2 = new Information.Product(-1, Information.Product.ObjectType.Service, "");
							product2.Catalog = frmCustomService.Catalog;
							product2.ShortDescription = frmCustomService.Description;
						}
					}
					// Category and spec sheet are applied to the product returned by
					// AddNewService, not to the chosen template.
					Information.Product product3 = IXRARIX.Project.Project.Instance.ProductSchedule.AddNewService(product2);
					product3.Category = "Service";
					IXRARIX.Project.Project.Instance.ProductSchedule.AddServiceSpecSheet(product3);
					// The services toggle is turned on, hide-zero turned off and grouping reset
					// before FillTable, so the grid is rebuilt with those settings once the
					// service is added.
					btnServices.Checked = true;
					btnHideZero.Checked = false;
					drpGrouping.SelectedIndex = 0;
					UpdatePDFExportBtn();
					FillTable();
				}
			}
		}

		private void btnSymbolGroups_Click(object sender, EventArgs e)
		{
			if (!btnSymbolGroups.Enabled)
			{
				return;
			}
			// Stores the toggle in the user settings before FillTable, which reads the
			// symbol-group choice on rebuild.
			IXRARIX.Project.Project.Instance.settings.User.scheduleShowSymbolGroups = btnSymbolGroups.Checked;
			FillTable();
		}

		/// <summary>
		/// Uses the same load-once check on service types as adding a service, and refreshes the
		/// PDF button and grid only when the calculator returns OK.
		/// </summary>
		private void btnServiceCalculator_Click(object sender, EventArgs e)
		{
			if (IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes == null || IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes.Count <= 0)
			{
				IXRARIX.Project.Project.Instance.ProductSchedule.LoadServiceTypes();
				if (IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes == null || IXRARIX.Project.Project.Instance.ProductSchedule.serviceTypes.Count <= 0)
				{
					UI.ShowMessageBox("Cannot Load Services", "VC failed to load services.", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return;
				}
			}
			using (ServiceCalculator serviceCalculator = new ServiceCalculator())
			{
				if (serviceCalculator.ShowDialog(this) == DialogResult.OK)
				{
					UpdatePDFExportBtn();
					FillTable();
				}
			}
		}
	}
}
