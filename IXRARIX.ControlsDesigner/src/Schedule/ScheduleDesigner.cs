/*
 * Lets the user manage a product schedule: add controls and luminaires through dialogs, export the
 * grid to an AGILE XML file, open a shared symbol editor, and refresh selected control products
 * from PDM. Each dialog that adds something resets the view filters, marks the project dirty and
 * rebuilds the grid with FillTable. The PDM refresh runs asynchronously under a token from the
 * project's AsyncManager. It regenerates symbols, drops the cached layout, riser and sensor images
 * for each refreshed product, flags inserts in layout and symbol-group designers, and offers a
 * retry dialog for products that failed. The image caches and a single reused SymbolDesigner are
 * the state shared across these paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar;
using IXRARIX.Common;
using System.Xml.XPath;
using System.Threading.Tasks;
using IXRARIX.Project;
using static IXRARIX.Project.ProductManager;
using IXRARIX.CADImportExport;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ProductSelection;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Information;
using System.Collections.Concurrent;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.ControlsDesigner.Schedule
{
	/// <summary>
	/// Schedule designer that adds the controls-specific dialogs, export and PDM refresh on top of
	/// the base schedule grid.
	/// </summary>
	public class ScheduleDesigner : BaseScheduleDesigner
	{
		/// <summary>
		/// Opens the control selection dialog in btnAddControl_Click.
		/// </summary>
		protected SelectionController sc;
		/// <summary>
		/// Created on the first ShowSymbolEditor call and reused afterwards, so every product's
		/// symbol opens in the same designer.
		/// </summary>
		protected SymbolDesigner symbolDesigner = null;
		/// <summary>
		/// Designer container, disposed in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds only the form layout; unlike the public constructor it does not create sc.
		/// </summary>
		protected ScheduleDesigner()
		{
			InitializeComponent();
		}
		public ScheduleDesigner(string title, string summary, int id, IXRARIX.Project.Design design)
			: base(title, summary, id, design)
		{
			// InitializeComponent runs before sc is assigned, so layout setup cannot depend on sc.
			InitializeComponent();
			sc = new SelectionController();
		}
		#region overriden code

		/// <summary>
		/// Copies images from the given items onto matching ButtonItems in every RibbonBar inside
		/// each RibbonBarMergeContainer, and sets both levels to Segoe UI 9.75. Names are compared
		/// lowercased, so an item named "btnAdd" matches one named "BTNADD". Items with no match,
		/// or where either side is not a ButtonItem, keep their image.
		/// </summary>
		private void SetupDesignerBtns(List<BaseItem> btns)
		{
			foreach (Control c in this.Controls)
			{
				//Need to filter with id but its made with name so will do for now.
				var rbmc = c as RibbonBarMergeContainer;
				if (rbmc != null)
				{
					rbmc.Font = new Font("segoe ui", 9.75f);
					//loop the ribbonbars
					foreach (Control rb in rbmc.Controls)
					{
						var rb_ = rb as RibbonBar;
						if (rb_ != null)
						{
							rb_.Font = new Font("segoe ui", 9.75f);
							//loop "formated" ribbon items
							foreach (BaseItem itm in rb_.Items)
							{
								//get matching item (note: dev are buttons in ribbonbar but not the main ribboncontrol)
								BaseItem match = btns.Where(x => x.Name.ToLower() == itm.Name.ToLower()).FirstOrDefault();
								if (match != null)
								{
									//convert my crappy base item class to a button to access its image...
									var formatedBtn = (itm as ButtonItem);
									var matchBtn = (match as ButtonItem);

									// Either cast can yield null because both collections hold
									// BaseItem, so the image is copied only when both sides really
									// are buttons.
									if (formatedBtn != null && matchBtn != null)
									{
										formatedBtn.Image = matchBtn.Image;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A non-null result from the selection dialog means something was added.
		/// </summary>
		protected override void btnAddControl_Click(object sender, EventArgs e)
		{
			if (sc.ShowSelectionDialog(Handle, Project.Project.Instance.settings, Project.Project.Instance.Properties.ProjectProductsPath, Project.Project.Instance.Properties.CommonProductsPath) != null)
			{
				// Clears "hide zero", turns on the Controls filter and resets grouping so the
				// newly added control shows up in the rebuilt grid.
				btnHideZero.Checked = false;
				btnControls.Checked = true;
				drpGrouping.SelectedIndex = 0;
				UI.SetIsDirtyTrue();
				FillTable();
			}
		}

		/// <summary>
		/// Mirrors btnAddControl_Click for luminaires, but the grid is rebuilt only when the dialog
		/// did not hand off to the symbol designer.
		/// </summary>
		protected override void btnAddLuminaire_Click(object sender, EventArgs e)
		{
			using (frmLuminaireDefine ld = new frmLuminaireDefine(this))
			{
				ld.CallingDesigner = this;
				if (ld.ShowDialog(this) == DialogResult.OK)
				{
					btnHideZero.Checked = false;
					btnLuminaires.Checked = true;
					drpGrouping.SelectedIndex = 0;
					//unless we are opening symbol designer not luminaire designer
					if (!ld.symbolDesignerOpened)
					{
						UI.SetIsDirtyTrue();
						FillTable();
						//dirty hack to avoid any refresh shaningans (also does not change selection if null.)
						if (ld.addedProduct != null)
						{
							SelectProductRow(ld.addedProduct.ID);
						}
					}
				}
			}
		}
		/// <summary>
		/// Ends any note edit first so its text is part of the export.
		/// </summary>
		protected override void btnExportToAGILE_Click(object sender, EventArgs e)
		{
			FinishNoteEdit();

			// The blank-catalog warning is shown at most once: Yes breaks out of the loop and
			// continues, No returns without exporting.
			if (btnLuminaires.Checked)
			{
				foreach (var product in Project.Project.Instance.ProductSchedule.Items)
				{
					if (product.Type == Product.ObjectType.Luminaire && string.IsNullOrWhiteSpace(product.Catalog))
					{
						if (UI.ShowMessageBox("Exporting blank luminaires", "You may wish to uncheck \"Luminaires\" before exporting to agile.  Do you want to continue?",
							MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
						{
							break;
						}
						else
						{ return; }
					}
				}
			}

			//file save
			using (SaveFileDialog saveFile = new SaveFileDialog())
			{
				saveFile.Title = "Export to AGILE";
				saveFile.Filter = "AGILE Data Files (.xml)|*.xml;";

				if (saveFile.ShowDialog() == DialogResult.OK)
				{
					// The current sort column, the user's sort type and includedGroups are passed
					// on so the file follows the grid's order and grouping.
					GridColumn sortColumn = returnSortedColum();

					//Create file

					AGILEExport export = new AGILEExport(
						FileIO.ForceExtension(saveFile.FileName, ".xml"),
						btnControls.Checked, btnLuminaires.Checked, btnWiring.Checked, btnServices.Checked,
						Project.Project.Instance.settings.User.scheduleSortType, includedGroups, sortColumn);

					// The four toggle buttons decide which product kinds the export includes.
					if (export.Export())
					{
						UI.ShowToastNote("AGILE export complete.");

						// A successful export can still have missing service prices; that case is
						// shown as a warning bar rather than a failure.
						if (export.priceWarning)
						{
							UI.ShowNotificationBar("Pricing info could not be found for all services in the schedule, please verify all prices (DSPEACH column) are correct for services in the exported file.", BaseDesigner.AppUIController.NotificationType.Warning, BaseDesigner.AppUIController.LongNotificationTime);
						}
					}
					else
						MessageBox.Show("AGILE export failed!");
					// Logged whether or not the export succeeded, as long as a file was chosen.
					UI.AddLogEntry("", "ScheduleAgileExport", Project.Project.Instance.ActiveTime.TotalActiveTime.ToString());
					UI.AppCenterAddLogEntry("Schedule Agile Export", "Export");
				}
			}
		}

		/// <summary>
		/// The tab title comes from the product label, trimmed and with line breaks removed, cut to
		/// 20 characters plus "..." when longer. For example, a 25-character label gives its first
		/// 20 characters followed by "...". A blank label gives "Symbol".
		/// </summary>
		protected override void ShowSymbolEditor(BaseDesigner.Information.Product product, SymbolVariation type, BaseDesigner.BaseDesigner schedule)
		{
			base.ShowSymbolEditor(product, type, schedule);

			string title = null;

			//set up as correct symbol schedule
			if (!String.IsNullOrWhiteSpace(product.Label))
			{
				title = StringHelper.RemoveLineBreaks(product.Label.Trim());
				if (title.Length > 20)
				{
					title = title.Substring(0, 20) + "...";
				}
			}
			else
			{
				title = "Symbol";
			}

			if (symbolDesigner == null)
			{
				// Passing a null design and the fixed id 90000000 creates the one shared symbol
				// designer.
				symbolDesigner = new SymbolDesigner(title, "", 90000000, null);
			}
			symbolDesigner.SetSymbol(product, type, schedule);

			Project.Project.Instance.UI.RaiseActivateDesigner(symbolDesigner, this);		//will spawn a new designer window if required

			//then call this so it creates a new tab if it has changed from last time
			symbolDesigner.Title = title;
			symbolDesigner.UpdateCaption();
			symbolDesigner.ActivateDesigner(); //should already be active but just to ensure all events get triggered

			UI.AddLogEntry("", "ShowSymbolDesigner", "");
			UI.AppCenterAddLogEntry("Show Symbol Designer", "Product Events");
		}

		/// <summary>
		/// Does nothing in offline mode or when no task token is issued.
		/// </summary>
		protected override async void btnRefreshFromPDM_Click(object sender, EventArgs e)
		{
			if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.OfflineMode)
			{
				return;
			}
			AsyncManager.AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("btnRefreshFromPDM_Click");
			if (token == null)
			{
				return;
			}

			//Get selected rows AND sub rows
			try
			{
				if (schedule != null)
				{
					// Product-group rows are left out. Rows whose Tag is not a ProductCount still
					// pass this filter but are skipped below because their product is null.
					List<GridElement> selectedRows = superGridControl1.GetSelectedRows().Where(x => x.AllowSelection && (!(x.Tag is ProductCount) || !(x.Tag as ProductCount).product.IsProductGroup)).ToList();

					if (selectedRows.Count > 0)
					{
						List<Product> toRefreshFromServer = new List<Product>();

						List<string> processed = new List<string>();

						foreach (GridElement element in selectedRows)
						{
							Product toRefresh = (element.Tag as ProductCount)?.product;

							//Self just means the base product, populate means a cp part that needs to be copied into proj dir
							if (toRefresh != null && toRefresh.Type == Product.ObjectType.Control)
							{
								// Deduplicates by DataPath: two selected rows pointing at path "A"
								// refresh once. Products with an empty path are never recorded, so
								// each of them is always added.
								if (!processed.Contains(toRefresh.DataPath) || String.IsNullOrWhiteSpace(toRefresh.DataPath)) //only process duplicates once (unless no data path)
								{
									toRefreshFromServer.Add(toRefresh);

									if (!String.IsNullOrWhiteSpace(toRefresh.DataPath))
									{
										processed.Add(toRefresh.DataPath);
									}
								}
							}
						}

						// Marked dirty only after the whole refresh, retries included, has
						// finished.
						await RefreshProducts(toRefreshFromServer, true);
						UI.SetIsDirtyTrue();
					}
				}
			}
			catch (Exception ex)
			{
				UI.HandleError("Unable to refresh from PDM", ex, "schedule");
			}
			finally
			{
				// The token is released even when the refresh throws, so later refreshes can
				// register again.
				Project.Project.Instance.AsyncManager.TaskComplete(token);
			}
		}

		/// <summary>
		/// Forwards each progress status from the PDM requests to the UI status line.
		/// </summary>
		private void AProgress_ProgressChanged(object sender, ProductProgress e)
		{
			if (UI != null)
			{
				UI.RaiseUpdateUIStatus1(e.Status);
			}
		}

		/// <summary>
		/// Will update the contents of the endpoint.
		/// 
		/// We pass in a list of products, that normally need their contents refreshed, to support layout refresh.
		/// However we decide to this we need to refresh the contents and pdm attributes.
		/// 
		/// </summary>
		/// <param name="toRefreshFromServer">list of contents to refresh</param>
		/// <param name="showConflictDialog">			The show conflict dialog. </param>
		private async Task RefreshProducts(List<Product> toRefreshFromServer, bool showConflictDialog = true)
		{
			// A null list ends the call before a token is taken.
			if (toRefreshFromServer == null)
			{
				return;
			}

			// Each call, including the retry call below, registers its own token and releases it
			// in the finally block.
			AsyncManager.AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("RefreshProducts");
			if (token == null)
			{
				return;
			}

			LocalCacheController localCache = new LocalCacheController(Project.Project.Instance.Properties.CommonProductsPath);
			// Progress<T> posts ProgressChanged to the context it was created on, here the UI
			// thread, so the handler can update the status line.
			Progress<ProductProgress> AProgress = new Progress<ProductProgress>();
			AProgress.ProgressChanged += AProgress_ProgressChanged;
			try
			{
				List<Task> updateTasks = new List<Task>();
				Dictionary<Product, Task<bool>> updateLog = new Dictionary<Product, Task<bool>>();

				SelectionController selController = new SelectionController();
				selController.projectProductsDir = Project.Project.Instance.Properties.ProjectProductsPath;

				UI.RaiseUpdateUIStatus1($"Requesting information for {toRefreshFromServer.Count} products...");
				foreach (Product toRefresh in toRefreshFromServer)
				{
					//Refresh this product
					Task<bool> refreshProduct = selController.RefreshProductsFromPDMAsync(toRefresh, progress: AProgress,
							includeDescription: btnIncludeDescription.Checked, includeSymbols: btnIncludeSymbols.Checked, includePDF: btnIncludePDF.Checked,
							preserveBlockLabel: false);

					updateTasks.Add(refreshProduct);
					// Keyed by product so each product's result can be checked after all requests
					// finish.
					updateLog[toRefresh] = refreshProduct;
				}

				// Waits for every PDM request before symbols or attributes are rebuilt from the
				// refreshed data.
				await Task.WhenAll(updateTasks.ToArray().Where(t => t != null));

				var schedDatas = Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData();
				//Generate Symbols
				if (btnIncludeSymbols.Checked)
				{
					//If there are duplicates then that creates a hang on FixCatalogConfig since multiple can write to same files.
					//So if there are duplicates squentialy generate symbols.
					List<Product> twin = new List<Product>();

					// A product goes into twin when another product in the list shares its
					// Model2DFile. Two products both using file "x" each find the other, so both
					// are added.
					foreach (Product p in toRefreshFromServer)
					{
						p.ResetPlanWipeOut();

						string mdl = p.Model2DFile;
						if (mdl != null)
						{
							foreach (Product p1 in toRefreshFromServer)
							{
								if (p1 != p)
								{
									if (p1.Model2DFile == mdl)
									{
										twin.Add(p);
										break;
									}
								}
							}
						}
					}
					UI.RaiseUpdateUIStatus1($"Generating Synchronous symbols...");
					// Twins are removed here so only products with a unique model file are
					// processed in parallel.
					toRefreshFromServer = toRefreshFromServer.Except(twin).ToList();
					foreach (Product product in twin)
					{
						if (btnProperties.Checked == true)
						{
							product.ResetDeviceProperties();
						}
						schedule.RegenerateSymbols(product, false);
					}
					UI.RaiseUpdateUIStatus1($"Generating parallel symbols...");
					Parallel.ForEach(toRefreshFromServer, (product) =>
					{
						if (btnProperties.Checked == true)
						{
							product.ResetDeviceProperties();
						}
						schedule.RegenerateSymbols(product, false);
					});
					// Twins are added back so the cache clearing, thumbnail and attribute steps
					// below cover every product.
					toRefreshFromServer.AddRange(twin);
					//Refresh any cached images
					foreach (Product product in toRefreshFromServer)
					{
						// Dropping the cached images makes the grid load fresh ones for the
						// refreshed product.
						if (layoutImgs != null)
						{
							layoutImgs.Remove(product.ID);
						}
						if (riserImgs != null)
						{
							riserImgs.Remove(product.ID);
						}
						if (sensorImgs != null)
						{
							sensorImgs.Remove(product.ID);
						}

						foreach (BaseDesignerData bdd in schedDatas)
						{
							var inserts = bdd.EntMgr.GetProductsByProductID(product.ID);
							foreach (ProductInsert inst in inserts)
							{
								// Marks each placed insert of the product for a symbol refresh and
								// puts its label back at the top position.
								inst.refreshSymbol = true;
								inst.ResetLableLocation("Label", BlockAttribute.Position.Top);
							}
						}
					}
				}
				else
				{
					//Reset connection rules
					if (btnProperties.Checked == true)
					{
						UI.RaiseUpdateUIStatus1($"Resetting connection rules...");
						foreach (Product product in toRefreshFromServer)
						{
							Project.Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(product);
						}
					}
				}

				//need to remove this as these are generated by an override so do not be persisted
				foreach (Product product in toRefreshFromServer)
				{
					// Clears the stored thumbnail of each refreshed product.
					Project.Project.Instance.ProductSchedule.ClearThumbnail(product.ID);
				}

				UI.RaiseUpdateUIStatus1($"Refreshing SOO props...");
				Parallel.ForEach(toRefreshFromServer.ToArray(), (product) =>
				{
					if (schedule.PdmAttributes != null)
					{
						// Clearing SOOAttributes first lets SetProductAttributes rebuild them from
						// the current PDM attributes.
						product.SOOAttributes = null;
						schedule.PdmAttributes.SetProductAttributes(product);
					}

					if (btnIncludePDF.Checked)
					{
						schedule.TryToAutoSelectSpecSheet(product);
					}
				});

				UI.RaiseUpdateUIStatus1($"Setting refresh flags on designers...");
				// Lets each layout or symbol-group designer pick up the products that now need
				// refreshing.
				foreach (BaseDesignerData bdd in schedDatas)
				{
					bdd.EntMgr.CheckProductsForRefreshFlag();
				}

				UI.RaiseUpdateUIStatus1($"Refreshing Grid...");
				FillTable();

				//note the update
				int numUpdated = 0;
				int numNotUpdated = 0;
				string notUpdatedString = "";
				// At most five failed products are named in the summary. With seven failures, five
				// "label - catalog" lines appear, then " ... ", and the count shows 7.
				int notUpdatedPrintMaxItems = 5;

				List<Product> toRetry = new List<Product>();

				foreach (Product product in updateLog.Keys)
				{
					// All tasks have already finished by the WhenAll above, so reading Result here
					// does not block.
					if (updateLog[product] != null && updateLog[product].Result == true)
					{
						numUpdated++;

						//cache c part approval drawings for future refreshes
						if (btnIncludeSymbols.Checked)
						{
							// Successful products are cached in the common products store only
							// when symbols were included.
							localCache.AddToCache(product);
						}
					}
					else
					{
						toRetry.Add(product);

						numNotUpdated++;
						if (numNotUpdated <= notUpdatedPrintMaxItems)
						{
							notUpdatedString += $"{product.Label.RemoveLineBreaks()} - {product.Catalog.RemoveLineBreaks()}" + Environment.NewLine;
							if (numNotUpdated == notUpdatedPrintMaxItems)
							{
								notUpdatedString += " ... " + Environment.NewLine;
							}
						}
					}
				}

				if (numNotUpdated > 0)
				{
					UI.RaiseUpdateUIStatus1($"Unable to Update: {numNotUpdated}, Updated: {numUpdated} product(s)");
					// The conflict dialog lists the failed products and returns the ones the user
					// chooses to retry.
					using (frmRefreshConflict conflicts = new frmRefreshConflict())
					{
						conflicts.Unmatched = toRetry;
						if (conflicts.ShowDialog(this) == DialogResult.OK)
						{
							// We then have to wait for completion otherwise old copies will be used again, as we havn't reloaded the projcet file.
							List<Product> retryProducts = conflicts.ToRefresh;
							if (retryProducts.Count > 0)
							{
								// Awaited so the retry uses the freshly refreshed products instead
								// of old copies.
								await RefreshProducts(retryProducts, false);
							}
						}
					}
				}
				else
				{
					UI.RaiseUpdateUIStatus1($"Updated: {numUpdated} product(s)");
				}

				UI.AddLogEntry("", "ScheduleProductPDMRefresh", "");
				UI.AppCenterAddLogEntry("Schedule Product PDM Refresh", "Product Events");

				// Favorites are saved after each completed refresh, retries included.
				Project.Project.Instance.FavManager.SaveFavorites();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Releases this call's token on both success and failure.
				Project.Project.Instance.AsyncManager.TaskComplete(token);
			}
		}

		public override void UnloadDesigner()
		{
			base.UnloadDesigner();
		}

		/// <summary>
		/// Before the editor opens, the product's cached layout, riser and sensor images are
		/// removed, or empty dictionaries are created, so the grid loads new images after an edit.
		/// </summary>
		protected override void ShowLuminaireEditor(Product product)
		{
			using (frmLuminaireDefine ld = new frmLuminaireDefine(this))
			{
				if (layoutImgs == null)
				{
					layoutImgs = new Dictionary<int, Image>();
				}
				else
				{
					layoutImgs.Remove(product.ID);
				}
				if (riserImgs == null)
				{
					riserImgs = new Dictionary<int, Image>();
				}
				else
				{
					riserImgs.Remove(product.ID);
				}
				if (sensorImgs == null)
				{
					sensorImgs = new Dictionary<int, Image>();
				}
				else
				{
					sensorImgs.Remove(product.ID);
				}
				ld.SetLuminaire(product);
				ld.SetOKText("Save");
				// The result is not checked; the editor's Save handles any changes itself.
				ld.ShowDialog(this);
			}
		}

		#endregion

		/// <summary>
		/// Disposes the designer container when disposing, then the base designer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the form's base size of 1001 by 380 with font-based scaling.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1001, 380);
			this.Name = "ScheduleDesigner";
			this.ResumeLayout(false);
		}
	}
}
