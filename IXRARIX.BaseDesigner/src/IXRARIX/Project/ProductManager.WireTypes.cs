/*
 * Finds, creates and tags wire product types kept in the schedule list, and also attaches spec
 * sheets to products and reads wire display styles. Wire lookups first go through GetWire, which
 * matches the first connection rule key in each wire's ConnectivityProperties. When that fails,
 * they fall back to label matches in the schedule, and some create a new product through AddItem.
 * CreateDefaultWireTypes runs this for a fixed set of kinds and adds ConnectivityProperties to
 * products found by label, so later GetWire calls match them directly. The spec sheet methods copy
 * files into the project and common products folders under Project.Instance.Properties and set
 * SpecSheetFile and SpecSheetURL on the product.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;

namespace IXRARIX.Project
{
	public partial class ProductManager
	{
		/// <summary>
		/// Creates a luminaire
		/// </summary>
		/// <param name="label">Label for list</param>
		/// <returns>New luminaire</returns>
		public Product CreateLuminaire(string label)
		{
			// The new product gets its ID from IdentityManager.GetNewID and is only returned; the
			// creators below pass it through AddItem before setting its fields.
			return new Product(IdentityManager.GetNewID(), Product.ObjectType.Luminaire, label);
		}

		/// <summary>
		/// Creates a wire
		/// </summary>
		/// <param name="label">Label for list</param>
		/// <returns>New wire</returns>
		public Product CreateWire(string label)
		{
			return new Product(IdentityManager.GetNewID(), Product.ObjectType.Wire, label);
		}

		/// <summary>
		/// Looks first for a wire tagged CAT5, then for a product labelled exactly "CAT5e", then
		/// for one whose label holds both "cat5" and "nlight". For CAT5, GetWire runs its own label
		/// fallback and creation, so the searches below run only when that call returns null.
		/// </summary>
		public Product GetDefaultWireType(bool createIfMissing = true)
		{
			//first see if we already have an entity created
			Product wire = GetWire(WireConnectionRule.ConnectionWire.CAT5);
			if (wire != null)
			{
				return wire;
			}

			//look for cat5e device in projects list
			Product dev = schedule.Where(x => x.Label == "CAT5e").FirstOrDefault();

			//look for cat5 nlight in project list
			if (dev == null)
			{
				// ToLower makes both checks case-insensitive, so a label such as "CAT5 nLight"
				// matches. A match with no ConnectivityProperties has all its properties cleared
				// and replaced by a CAT5 rule, so GetWire finds it directly next time.
				dev = schedule.Where(x => x.Label.ToLower().Contains("cat5") && x.Label.ToLower().Contains("nlight")).FirstOrDefault();
				if (dev != null && dev.GetProperty<ConnectivityProperties>() == null)
				{
					dev.Properties.Clear();
					dev.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.CAT5));
				}
			}

			//if no entity found and namager set to to create new entity
			if (dev == null & createIfMissing)
			{
				return CreateDefaultWireType();
			}

			return dev;
		}

		/// <summary>
		/// With createIfMissing false and no match, this returns null. The label match is not
		/// filtered by product type, and a found product with no ConnectivityProperties is retagged
		/// as CAT5Ethernet after its properties are cleared.
		/// </summary>
		public Product GetEthernetWireType(bool createIfMissing = true)
		{
			Product wire = GetWire(WireConnectionRule.ConnectionWire.CAT5Ethernet);
			if (wire != null)
			{
				return wire;
			}

			Product dev = schedule.Where(x => x.Label == "CAT5 Ethernet").FirstOrDefault();

			//if no entity found and namager set to to create new entity
			if (dev == null & createIfMissing)
			{
				return CreateEthernetWireType();
			}
			else if (dev != null && dev.GetProperty<ConnectivityProperties>() == null)
			{
				dev.Properties.Clear();
				dev.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.CAT5Ethernet));
			}
			return dev;
		}

		/// <summary>
		/// Only the key of the first connection rule is compared. For example, a wire whose rules
		/// start with DMX is not returned for CAT5, even if CAT5 appears later in its rules. Every
		/// kind except CAT5 returns null when no tagged wire matches.
		/// </summary>
		public Product GetWire(WireConnectionRule.ConnectionWire kind)
		{
			var wires = schedule.Where(x => x.Type == Product.ObjectType.Wire);
			foreach (var wire in wires)
			{
				ConnectivityProperties conn = wire.GetProperty<ConnectivityProperties>();
				if (conn != null && conn.WireConnectionRules != null && conn.WireConnectionRules.Count > 0)
				{
					if (conn.WireConnectionRules.First().Key == kind)
					{
						return wire;
					}
				}
			}


			// The CAT5 fallback repeats the label searches of GetDefaultWireType. When both fail,
			// it creates the default type instead of returning null.
			if (kind == WireConnectionRule.ConnectionWire.CAT5)
			{
				Product dev = schedule.Where(x => x.Label == "CAT5e").FirstOrDefault();

				//look for cat5 nlight in project list
				if (dev == null)
				{
					dev = schedule.Where(x => x.Label.ToLower().Contains("cat5") && x.Label.ToLower().Contains("nlight")).FirstOrDefault();
				}

				if (dev == null)
				{
					return CreateDefaultWireType();
				}
				if (dev != null && dev.GetProperty<ConnectivityProperties>() == null)
				{
					dev.Properties.Clear();
					dev.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.CAT5));
				}

				return dev;
			}
			return null;
		}

		/// <summary>
		/// Falls back to an exact "LV" label on any product type, without tagging the match, so the
		/// result may be null.
		/// </summary>
		public Product GetLVWireType()
		{
			Product wire = GetWire(WireConnectionRule.ConnectionWire.LowVoltage);
			if (wire != null)
			{
				return wire;
			}

			Product dev = schedule.Where(x => x.Label == "LV").FirstOrDefault();
			return dev;
		}

		/// <summary>
		/// Line voltage has no label fallback, so only a tagged wire is returned.
		/// </summary>
		public Product GetLineVoltageWireType()
		{
			Product wire = GetWire(WireConnectionRule.ConnectionWire.LineVoltage);
			if (wire != null)
			{
				return wire;
			}
			return null;
		}

		public Product GetA4WireType()
		{
			Product wire = GetWire(WireConnectionRule.ConnectionWire.A4);
			if (wire != null)
			{
				return wire;
			}

			// Accepts a product labelled exactly "A4", or one whose label is "rs485" in any case.
			Product dev = schedule.Where(x => x.Label == "A4" || x.Label.ToLower() == "rs485").FirstOrDefault();
			return dev;
		}

		public Product GetUSBWireType()
		{
			Product wire = GetWire(WireConnectionRule.ConnectionWire.USB);
			if (wire != null)
			{
				return wire;
			}

			Product dev = schedule.Where(x => x.Label == "USB").FirstOrDefault();
			return dev;
		}

		public Product GetZeroTenWireType()
		{
			Product wire = GetWire(WireConnectionRule.ConnectionWire.zero10);
			if (wire != null)
			{
				return wire;
			}

			// The "0-10" test is case-sensitive and only matches wires, unlike the other label
			// fallbacks.
			Product dev = schedule.Where(x => x.Label.Contains("0-10") && x.Type == Product.ObjectType.Wire).FirstOrDefault();
			return dev;
		}

		/// <summary>
		/// CAT6 wires are tagged Generic, not with a kind of their own (see CreateCat6Wire), so
		/// they are found by Catalog "CAT6" plus UserCreated instead of through GetWire.
		/// </summary>
		public Product GetOrCreateCAT6WireType()
		{
			foreach (Product dev in schedule.Where(x => x.Type == Product.ObjectType.Wire).ToArray())
			{
				if (dev.Catalog == "CAT6" && dev.UserCreated)
				{
					return dev;
				}
			}
			return CreateCat6Wire();
		}

		/// <summary>
		/// Find a CAT6 wire from the schedule
		/// </summary>
		/// <returns>CAT6 cable if exists; null otherwise</returns>
		public Product GetCAT6WireType()
		{
			foreach (Product dev in schedule.Where(x => x.Type == Product.ObjectType.Wire).ToArray())
			{
				if (dev.Catalog == "CAT6" && dev.UserCreated)
				{
					return dev;
				}
			}
			return null;
		}

		/// <summary>
		/// Makes a CAT6 wire type
		/// </summary>
		/// <returns>A CAT6 wire entity</returns>
		public Product CreateCat6Wire()
		{
			// GetCAT6WireType and GetOrCreateCAT6WireType key on Catalog "CAT6" and UserCreated
			// true. If either value changes, those lookups miss this wire and
			// GetOrCreateCAT6WireType adds another one on each call.
			Product wire = AddItem(CreateWire("CAT6"));
			wire.Catalog = "CAT6";
			wire.ShortDescription = "CAT6 cable";
			wire.Manufacturer = "";
			wire.UserCreated = true;
			wire.Model2D = CreateWireSymbol(new LineStyle(2, LineStyle.openGLStyles.SOLID), Color.GreenYellow);
			wire.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.Generic));
			return wire;
		}

		/// <summary>
		/// Makes the default wire type
		/// </summary>
		/// <returns>Default wire connection type</returns>
		Product CreateDefaultWireType()
		{
			// The label "CAT5 nLight" also passes the cat5/nlight label search, and the CAT5 rule
			// added below lets GetWire match it first.
			Product wire = AddItem(CreateWire("CAT5 nLight"));
			wire.Catalog = "CAT5e nLight";
			wire.ShortDescription = "Pre-terminated CAT5e cable for nLight communication network";
			wire.Model2D = CreateWireSymbol(new LineStyle(2, LineStyle.openGLStyles.SOLID), Color.FromArgb(70, 184, 218));
			wire.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.CAT5));
			return wire;
		}

		/// <summary>
		/// Makes the ethernet wire type
		/// </summary>
		/// <returns>Ethernet wire type</returns>
		Product CreateEthernetWireType()
		{
			// The label matches the exact "CAT5 Ethernet" search in GetEthernetWireType.
			Product wire = AddItem(CreateWire("CAT5 Ethernet"));
			wire.Catalog = "CAT5e Ethernet";
			wire.ShortDescription = "CAT5e network cable (non nLight)";
			wire.Model2D = CreateWireSymbol(new LineStyle(2, LineStyle.openGLStyles.SOLID), Color.LightGreen);
			wire.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.CAT5Ethernet));
			return wire;
		}

		/// <summary>
		/// Makes sure the CAT5 and Ethernet types exist first, since both getters create when
		/// missing. Then it finds or builds the serial wire tagged A4, and finally calls
		/// CreateIfNeeded for each remaining kind.
		/// </summary>
		public void CreateDefaultWireTypes()
		{
			GetDefaultWireType();
			GetEthernetWireType();

			Product serial = GetWire(WireConnectionRule.ConnectionWire.A4);
			if (serial == null)
			{
				// Only library products are considered here, meaning those that are not
				// UserCreated. "A4" is tried before "RS485".
				serial = schedule.Where(x => x.Label == "A4" && !x.UserCreated && x.Type == Product.ObjectType.Wire).FirstOrDefault();

				if (serial == null)
					serial = schedule.Where(x => x.Label == "RS485" && !x.UserCreated && x.Type == Product.ObjectType.Wire).FirstOrDefault();

				if (serial == null || serial.Type != Product.ObjectType.Wire)
				{
					// A newly built serial wire is labelled RS485 but tagged with the A4 rule, so
					// GetA4WireType and GetWire(A4) return it.
					serial = AddItem(CreateWire("RS485"));
					serial.Catalog = "RS485";
					serial.ShortDescription = "RS485";
					serial.Model2D = CreateWireSymbol(new LineStyle(2, LineStyle.openGLStyles.DASHED), Color.FromArgb(251, 131, 250));
					serial.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.A4));
				}
				else if (serial != null && serial.GetProperty<ConnectivityProperties>() == null)
				{
					// Unlike the CAT5 paths, the A4 rule is added to the existing properties
					// without clearing them.
					serial.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.A4));
				}
			}
			//rename an A4 wire to RS485
			if (string.Equals(serial.Catalog, "a4", StringComparison.OrdinalIgnoreCase) ||
				string.Equals(serial.Label, "a4", StringComparison.OrdinalIgnoreCase))
			{
				serial.Label = "RS485";
				serial.Catalog = "RS485";
				serial.ShortDescription = "RS485";
			}

			// The arguments are the kind, list label, catalog, description, line width, line style
			// and color. Only Fiber uses width 4.
			CreateIfNeeded(WireConnectionRule.ConnectionWire.DMX, "DMX", "DMX", "DMX cable (BELDEN 9829)", 2, LineStyle.openGLStyles.DASHDOT, Color.FromArgb(254, 191, 1));

			CreateIfNeeded(WireConnectionRule.ConnectionWire.LowVoltage, "LV", "Low Voltage", "Low voltage cable", 2, LineStyle.openGLStyles.DASHED, Color.FromArgb(255, 0, 0));
			CreateIfNeeded(WireConnectionRule.ConnectionWire.LineVoltage, "LINE", "Line Voltage", "Line voltage cable", 2, LineStyle.openGLStyles.SOLID, Color.FromArgb(255, 0, 0));
			CreateIfNeeded(WireConnectionRule.ConnectionWire.USB, "USB", "USB", "USB cable", 2, LineStyle.openGLStyles.SOLID, Color.FromArgb(139, 0, 139));
			CreateIfNeeded(WireConnectionRule.ConnectionWire.zero10, "0-10", "0-10", "0-10v dimming wire", 2, LineStyle.openGLStyles.SOLID, Color.Purple);

			//Communication Wires
			CreateIfNeeded(WireConnectionRule.ConnectionWire.DALI, "DALI", "DALI", "DALI dimming cable", 2, LineStyle.openGLStyles.SOLID, Color.Orange);
			CreateIfNeeded(WireConnectionRule.ConnectionWire.Modulus, "MODULUS", "MODULUS", "MODULUS low voltage power and communication cable", 2, LineStyle.openGLStyles.SOLID, Color.Orange);
			CreateIfNeeded(WireConnectionRule.ConnectionWire.POE, "POE", "PoE Ethernet", "Ethernet power and communications cable", 2, LineStyle.openGLStyles.DASHED, Color.Green);
			CreateIfNeeded(WireConnectionRule.ConnectionWire.WS485, "WS485", "WS485", "WS485 communication cable", 2, LineStyle.openGLStyles.SOLID, Color.SaddleBrown);
			CreateIfNeeded(WireConnectionRule.ConnectionWire.Fiber, "FIBER", "Fiber", "Fiber optic communication cable", 4, LineStyle.openGLStyles.SOLID, Color.DarkGreen);
			CreateIfNeeded(WireConnectionRule.ConnectionWire.InternalModulus, "INT MOD", "Internal Modulus", "MODULUS cable that is internal to fixtures", 2, LineStyle.openGLStyles.DASHED, Color.Orange);
			CreateIfNeeded(WireConnectionRule.ConnectionWire.DC2DC, "DC", "DC2DC Cable", "2/4-conductor 16 AWG cable", 2, LineStyle.openGLStyles.DASHED, Color.LimeGreen);
		}

		/// <summary>
		/// A wire already tagged with the kind wins. Otherwise a library wire (not UserCreated)
		/// with the same label is tagged, keeping its other properties. Failing both, a new wire is
		/// built. A user-created wire with that label is never reused, so a new one is added next
		/// to it.
		/// </summary>
		void CreateIfNeeded(WireConnectionRule.ConnectionWire wire, string lbl, string catalog, string description, int width, LineStyle.openGLStyles style, Color color)
		{
			Product dev = GetWire(wire);
			if (dev == null)
			{

				// Loading from library and save user created product first
				// and then create if missing. Added 2020.10.21
				dev = schedule.Where(x => x.Label == lbl && !x.UserCreated && x.Type == Product.ObjectType.Wire).FirstOrDefault();

				if (dev == null)
				{
					dev = AddItem(CreateWire(lbl));
					dev.Catalog = catalog;
					dev.ShortDescription = description;
					dev.Model2D = CreateWireSymbol(new LineStyle(width, style), color);
					dev.Properties.Add(new ConnectivityProperties(wire));
				}
				else if (dev != null && dev.GetProperty<ConnectivityProperties>() == null)
				{
					dev.Properties.Add(new ConnectivityProperties(wire));
				}
			}
		}


		/// <summary>
		/// Remove connectivity properties from products without quantity
		/// </summary>
		void RemoveUnusedWires()
		{
			// Products are first collected and then changed in a second loop, so the quantity
			// results are not altered while they are being read. Products with a TotalQuantity of
			// 0 lose their ConnectivityProperties, which removes them from GetWire matches.
			List<ProductCount> items = GetProjectQuantities(Project.Instance.GetLayoutOrSymbolGroupDesignerData(), SortingType.ByProduct, false, false, true, false, true, false, true, true);
			List<Product> del = new List<Product>();
			foreach (ProductCount item in items)
			{
				if (item.TotalQuantity == 0)
				{
					del.Add(item.product);
				}
			}
			foreach (Product d in del)
			{
				var conn = d.GetProperty<ConnectivityProperties>();
				d.Properties.Remove(conn);
			}
		}

		/// <summary>
		/// A user-created wire with placeholder catalog and description text, tagged Generic like
		/// the CAT6 wire but with no catalog that the CAT6 lookups search for.
		/// </summary>
		public Product CreateGenericWireType()
		{
			Product wire = AddItem(CreateWire("Generic"));

			wire.Catalog = "Enter Catalog";
			wire.ShortDescription = "Enter Description";
			wire.Manufacturer = "";
			wire.UserCreated = true;
			wire.Model2D = CreateWireSymbol(new LineStyle(2, LineStyle.openGLStyles.SOLID), Color.GreenYellow);
			wire.Properties.Add(new ConnectivityProperties(WireConnectionRule.ConnectionWire.Generic));
			return wire;
		}

		public bool IsCat5(int wireTypeID)
		{
			// Both getters run with createIfMissing true, so this check can add the CAT5 or
			// Ethernet type to the schedule as a side effect.
			return wireTypeID == GetDefaultWireType().ID || wireTypeID == GetEthernetWireType().ID; ;
		}

		BlockDefinition CreateWireSymbol(LineStyle style, Color color)
		{
			// Each wire symbol is a unit-length horizontal polyline from (0,0,0) to (1,0,0). Its
			// style and color carry the wire's look, and GetWireStyle and GetWireColor read them
			// back from Symbol[0].
			Polyline line = new Polyline(1, new Vector3(0.0, 0.0, 0.0), new Vector3(1.0, 0.0, 0.0))
			{
				Style = style,
				Color = color
			};
			return new BlockDefinition(-1, new Entity[] { line });
		}

		/// <summary>
		/// Copies specs to path and sets file, returns false if fails
		/// </summary>
		public bool SetManualSpecSheet(Product product, string filename, bool maintainFilename = false)
		{
			string newFile;
			FileInfo file;
			bool success = false;
			// Needs an existing source file, a non-null product and a non-empty DataPath;
			// otherwise it returns false with the product unchanged. A name clash is checked only
			// in the common products path, and the chosen name is then used for both copies.
			if (File.Exists(filename) && product != null && !string.IsNullOrEmpty(product.DataPath))
			{
				file = new FileInfo(filename);
				newFile = file.Name;
				//check and see if file already exists
				if (File.Exists(Path.Combine(Project.Instance.Properties.CommonProductsPath, Path.Combine(product.DataPath, newFile))))
				{
					newFile = FileIO.FindAvailableDuplicateFileName(file);
				}

				// Any exception from either copy gives false and leaves SpecSheetFile and
				// SpecSheetURL unchanged, even if the project copy was already written. On success
				// the URL is cleared, because the manual file takes the place of a link.
				try
				{
					//put in project directory to transfer with project file in zip
					FileIO.CopyFile(filename, Path.Combine(Project.Instance.Properties.ProjectProductsPath, Path.Combine(product.DataPath, newFile)));

					//keep a copy in library, custom products to eventually push to library file later
					FileIO.CopyFile(filename, Path.Combine(Project.Instance.Properties.CommonProductsPath, Path.Combine(product.DataPath, newFile)));
					product.SpecSheetFile = newFile;
					product.SpecSheetURL = null;
					success = true;
				}
				catch
				{
					success = false;
				}

			}
			else
			{
				return false;
			}
			return success;
		}

		/// <summary>
		/// An empty URL returns false without touching the product. Offline mode stays true when
		/// there is no instance or no settings, so no download is tried in that case.
		/// </summary>
		public bool SetLinkedSpecSheet(Product product, ProductWebDocument file)
		{
			try
			{
				if (!String.IsNullOrEmpty(file.URL))
				{
					string tempFile;
					bool offlineMode = true;
					//lets make sure we are online
					if (Project.Instance != null && Project.Instance.settings != null)
					{
						offlineMode = Project.Instance.settings.OfflineMode;
					}

					tempFile = Path.Combine(Project.Instance.Properties.ProjectProductsPath, Path.Combine(product.DataPath, file.Filename));
					// A failed download followed by a failed IsOnline check switches OfflineMode
					// on, so later calls skip the download.
					if (!offlineMode && !WebConnect.DownloadFileFromUrl(file.URL, tempFile))
					{
						if (!Project.Instance.settings.IsOnline())
						{
							// We are most likely not connected to the internet
							// Therefore offline mode must be set to offline.
							Project.Instance.settings.OfflineMode = true;
						}
					}

					// Success only requires the file to exist at the project path, so a file left
					// by an earlier download also counts when offline or when the download fails.
					// It is then copied to the common products path and the selection is logged if
					// pdfSelectionLog is set.
					if (File.Exists(tempFile))
					{
						// If the file was downloaded, copy it to products folder.

						FileIO.CopyFile(tempFile, Path.Combine(Project.Instance.Properties.CommonProductsPath, product.DataPath, file.Filename));

						product.SpecSheetFile = file.Filename;
						product.SpecSheetURL = file.URL;

						if (pdfSelectionLog != null)
						{
							pdfSelectionLog.SaveSelection(product.Catalog, file);
						}

						return true;
					}
					else
					{
						// When the file is absent, the product's spec sheet fields are cleared and
						// the method falls through to return false. Any exception clears them too,
						// as long as the product is not null.
						product.SpecSheetFile = String.Empty;
						product.SpecSheetURL = null;
					}
				}
				return false;
			}
			catch
			{
				if (product != null)
				{
					product.SpecSheetFile = string.Empty;
					product.SpecSheetURL = null;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns true at the first luminaire without a spec sheet, skipping catalogs "lan" and
		/// "junction box" in any case.
		/// </summary>
		public bool ProductsHaveUnselectedCutSheets()
		{
			foreach (Product p in schedule)
			{
				if (p.Type.Equals(Product.ObjectType.Luminaire)
					&& !String.Equals(p.Catalog, "lan", StringComparison.InvariantCultureIgnoreCase)
					&& !String.Equals(p.Catalog, "junction box", StringComparison.InvariantCultureIgnoreCase)
					&& !ProductHasSpecSheetSelected(p)
					)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// This function takes a product and check to see if a spec sheet file is already associated with the item, or attempts to find it under the product's library path and then again in the projects products folder location
		/// </summary>
		public bool ProductHasSpecSheetSelected(Product product)
		{
			if (product == null)
			{
				return false;
			}

			// A non-empty SpecSheetFile counts as selected without checking that the file exists.
			if (!string.IsNullOrEmpty(product.SpecSheetFile))
			{
				return true;
			}

			if (!string.IsNullOrEmpty(product.DataPath))
			{

				if (File.Exists(Path.Combine(Project.Instance.Properties.ProjectProductsPath, product.DataPath, product.SpecSheetFile ?? "")))
				{
					return true;
				}
			}

			return false;
		}

		#region Color/Style retrievers

		public LineStyle GetWireStyle(int wireTypeID)
		{
			Product p = GetProduct(wireTypeID);
			if (p != null && p.Model2D != null)
			{
				// The cast assumes Symbol[0] is a Polyline, as CreateWireSymbol builds it. A
				// missing product or model gives the default LineStyle.
				return ((Polyline)p.Model2D.Symbol[0]).Style;
			}
			return default(LineStyle);
		}

		public Color GetWireColor(int wireTypeID)
		{
			Product p = GetProduct(wireTypeID);
			// Unlike GetWireStyle, this also checks the symbol list and its first entity, and
			// falls back to black.
			if (p != null && p.Model2D != null && p.Model2D.Symbol != null && p.Model2D.Symbol[0] != null)
			{
				return p.Model2D.Symbol[0].Color;
			}
			return Color.Black;
		}
		#endregion Color/Style retrievers

		/// <summary>
		/// Sample products included in the application
		/// </summary>
		public void CreateSampleProducts()
		{
			Product control1 = AddItem(CreateControl("LC1"));
			control1.Catalog = "nCM PDT 9";
			control1.ShortDescription = "Occupancy Sensor";

			Product rt5 = AddItem(CreateLuminaire("RT5"));
			rt5.Catalog = "RT5 2T5HO";
			rt5.ShortDescription = "RT5 nLight Enabled";

			Product npod = AddItem(CreateControl("nPOD"));
			npod.Catalog = "nPOD GFX";
			npod.ShortDescription = "Programmable control panel with 4.7 inch touch screen interface";

			Product nPP16 = AddItem(CreateControl("nPP16"));
			nPP16.Catalog = "nPP16";
			nPP16.ShortDescription = "nLight Power Pack";

			// The "CAT5e" and "LV" labels are the ones the CAT5 and LV label fallbacks search for,
			// so those lookups return these samples instead of creating new types.
			Product cat5e = AddItem(CreateWire("CAT5e"));
			cat5e.Catalog = "CAT5e";
			cat5e.ShortDescription = "pre terminated CAT5e cable";

			Product lv = AddItem(CreateWire("LV"));
			lv.Catalog = "24V Two Wire";
			lv.ShortDescription = "AWG18 24v wire";
		}

		public bool IsNetworkControl(int id)
		{
			// An unknown id, or a product without network-level ConnectivityProperties, gives
			// false.
			Product item = schedule.Where(x => x.ID == id).FirstOrDefault();
			if (item != null)
			{
				var deviceProperties = item.GetProperty<ConnectivityProperties>();
				if (deviceProperties != null && deviceProperties.IsNetworkLevel)
				{
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// A call with one argument also sets DetectLabelsInSymbols to false, because detectLbl
        /// defaults to false.
        /// </summary>
        public void SetSymbolText(bool removeText, bool detectLbl = false)
        {
            RemoveTextFromSymbols = removeText;
            DetectLabelsInSymbols = detectLbl;
        }
    }
}
