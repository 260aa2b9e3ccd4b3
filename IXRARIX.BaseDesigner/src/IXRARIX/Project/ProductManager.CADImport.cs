using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
namespace IXRARIX.Project
{
	public partial class ProductManager
	{
		private bool SensorFromCAD(EntityManager entManager, Product thisProduct, bool PatternsOnly)
		{
			if (thisProduct == null)
			{
				return false;
			}
			string text = null;
			int num = 0;
			// The two option properties are read once here, so the whole import uses the same
			// settings.
			bool removeTextFromSymbols = RemoveTextFromSymbols;
			bool detectLabelsInSymbols = DetectLabelsInSymbols;
			List<Text> list = new List<Text>();
			Dictionary<int, Entity[]> dictionary = new Dictionary<int, Entity[]>();
			Dictionary<int, Entity[]> dictionary2 = new Dictionary<int, Entity[]>();
			List<Layer> list2 = new List<Layer>();
			foreach (Layer getLayer in entManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					list2.Add(getChild);
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			for (int i = 0; i < list2.Count; i++)
			{
				num = 0;
				text = list2[i].Name;
				text = text.ToUpper();
				// "COVERAGE OUTLINE" must be tested before the plain "COVERAGE" branch. Both names
				// contain "COVERAGE", so if the order were swapped, outline layers would be parsed
				// for a bracketed number instead.
				if (text.IndexOf("COVERAGE OUTLINE") >= 0)
				{
					// The entities are taken out of the entity manager, but the layer stays in the
					// layer list. The entities live on only in these dictionaries, so they must be
					// moved on their own when the origin shifts below.
					Entity[] value = entManager.RemoveLayer(list2[i].ID, true);
					// The outline layer goes in under key 0. Dictionary.Add throws
					// ArgumentException on a duplicate key, so a second outline layer, or a
					// "COVERAGE [0]" layer, throws. When called from Model2DFromCAD, that
					// exception is caught there and reported.
					dictionary.Add(0, value);
				}
				else if (text.IndexOf("COVERAGE") >= 0)
				{
					int num2 = text.IndexOf("[");
					int num3 = text.IndexOf("]");
					// The index is read from between the first '[' and the first ']'. num2 > 0
					// means a '[' in the first position is not accepted. For example, "SENSOR
					// COVERAGE [2]" gives "2", stored under key 2. Convert.ToInt32 throws a
					// FormatException if the bracket text is not a number.
					if (num2 > 0 && num3 > num2)
					{
						text = text.Substring(num2 + 1, num3 - num2 - 1);
						num = Convert.ToInt32(text);
						Entity[] value2 = entManager.RemoveLayer(list2[i].ID, true);
						dictionary.Add(num, value2);
					}
					else
					{
						// An empty or null result leaves the second dictionary untouched, so it
						// does not trigger SetOccupancySensorProperties.
						Entity[] array = entManager.RemoveLayer(list2[i].ID, true);
						if (array != null && array.Length != 0)
						{
							// Unnumbered coverage layers go in under key 0 of the second
							// dictionary, and sound waves under key 1. If several layers match,
							// the last non-empty one wins.
							dictionary2[0] = array;
						}
					}
				}
				else if (text.IndexOf("SOUND WAVES") >= 0)
				{
					Entity[] array2 = entManager.RemoveLayer(list2[i].ID, true);
					if (array2 != null && array2.Length != 0)
					{
						dictionary2[1] = array2;
					}
				}
				else if (text.IndexOf("LABEL") >= 0)
				{
					Entity[] entitiesByLayer = entManager.GetEntitiesByLayer(list2[i].ID);
					foreach (Entity entity in entitiesByLayer)
					{
						if (entity is Text)
						{
							Text text2 = (Text)entity;
							if (text2 != null)
							{
								list.Add(text2);
								text2.Font = new Font("Arial Narrow", text2.Font.Size, text2.Font.Style);
							}
						}
					}
				}
				else if (text.IndexOf("SSI SENSOR") >= 0)
				{
					Entity[] entitiesByLayer2 = entManager.GetEntitiesByLayer(list2[i].ID);
					foreach (Entity entity2 in entitiesByLayer2)
					{
						if (entity2 is ILineStylable)
						{
							((ILineStylable)entity2).Style = new LineStyle(Model2DLineWeight, LineStyle.openGLStyles.SOLID);
						}
					}
				}
				else if (text.IndexOf("WIPEOUT") > -1)
				{
					Entity[] entitiesByLayer3 = entManager.GetEntitiesByLayer(list2[i].ID);
					if (entitiesByLayer3 != null)
					{
						entManager.RemoveEntities(entitiesByLayer3);
					}
				}
				else
				{
					Entity[] entitiesByLayer4 = entManager.GetEntitiesByLayer(list2[i].ID);
					foreach (Entity entity3 in entitiesByLayer4)
					{
						if (entity3 is Text)
						{
							Text text3 = (Text)entity3;
							if (string.IsNullOrEmpty(text3.Content))
							{
								entManager.RemoveEntity(text3.ID, true);
							}
						}
					}
				}
			}
			// Long, dense background polylines are removed only when the drawing has arcs. A
			// polyline qualifies if it has more than 100 vertices and an average segment length
			// below 0.015.
			List<Arc> allType = entManager.GetAllType<Arc>();
			if (allType != null && allType.Count > 0)
			{
				foreach (Entity backgroundEntity in entManager.BackgroundEntities)
				{
					Polyline val = backgroundEntity as Polyline;
					if (val != null && val.Vertices.Length > 100 && val.AverageSegmentLength() < 0.015)
					{
						entManager.RemoveEntity(val.ID, true);
					}
				}
			}
			if (detectLabelsInSymbols && list.Count > 0)
			{
				// This is a second bounds calculation, used only to test label positions, after
				// the removals above.
				BlockDefinition blockDefinition2 = new BlockDefinition(-1, entManager.GetAllEntities());
				Rectangle bounds = blockDefinition2.GetBounds();
				Polyline selectPolygon = new Polyline(-1, bounds.GetVertices());
				string text4 = "";
				// Labels are joined from top to bottom, in descending Y, with no separator. Only
				// labels whose base point lies inside the overall drawing bounds are joined; the
				// others get a wipeout.
				foreach (Text item in from x in list
					orderby x.Basepoint.Y descending
					select x)
				{
					Rectangle bounds2 = item.GetBounds();
					if (GeometryUtilities.IsPointInPolygon(selectPolygon.Vertices, bounds2.Basepoint))
					{
						text4 += item.Content;
					}
					else
					{
						item.HasWipeout = true;
					}
				}
				// An existing product label is replaced only when at least one label text was
				// found inside the bounds.
				if (!string.IsNullOrEmpty(text4))
				{
					thisProduct.Label = text4;
				}
			}
			// The bounds are taken after the layer and polyline removals above, so the removed
			// entities do not affect the new origin.
			BlockDefinition blockDefinition3 = new BlockDefinition(-1, entManager.GetAllEntities());
			Rectangle bounds3 = blockDefinition3.GetBounds();
			// Everything is shifted so the lower bounds corner lands at the origin. The coverage
			// and sound-wave entities get the same shift so they stay aligned with the symbol.
			// Nothing moves if the corner is already at zero.
			if (bounds3.Basepoint != default(Vector3))
			{
				foreach (Entity allEntity in entManager.GetAllEntities())
				{
					allEntity.Move(-bounds3.Basepoint);
				}
				foreach (Entity[] value3 in dictionary.Values)
				{
					foreach (Entity entity4 in value3)
					{
						entity4.Move(-bounds3.Basepoint);
					}
				}
				foreach (Entity[] value4 in dictionary2.Values)
				{
					foreach (Entity entity5 in value4)
					{
						entity5.Move(-bounds3.Basepoint);
					}
				}
			}
			// The label texts are removed only after the shift, but the list still holds them.
			// This means Model2DText below still receives the shifted labels.
			if (removeTextFromSymbols)
			{
				foreach (Text item2 in list)
				{
					entManager.RemoveEntity(item2, true);
				}
			}
			// In pattern-only loading, the existing 2D symbol and its layers are kept, and only
			// the text and sensor patterns are updated.
			if (!PatternsOnly)
			{
				thisProduct.Model2D = blockDefinition;
				thisProduct.Model2D.Symbol = entManager.GetAllVisibileEnts(entManager.Layers);
				thisProduct.Model2DLayers = entManager.Layers;
			}
			thisProduct.Model2DText = list.ToArray();
			thisProduct.Model2dTextContent = EntityManager.GetStringFromTextEntities(list);
			// The sensor properties are set only when at least one coverage or sound-wave layer
			// was found.
			if (dictionary.Count > 0 || dictionary2.Count > 0)
			{
				thisProduct.SetOccupancySensorProperties(dictionary, dictionary2);
			}
			return true;
		}

		public bool Model2DFromCAD(string cadFilename, Product thisProduct)
		{
			double conversionFactor = 1.0;
			if (thisProduct == null)
			{
				return false;
			}
			if (!File.Exists(cadFilename))
			{
				return false;
			}
			EntityManager ent = new EntityManager();
			ent = ModelFromCAD(cadFilename, conversionFactor, Project.Instance.Units.LayoutUnits);
			if (ent.GetAllEntities().Count() == 0)
			{
				return false;
			}
			bool flag = false;
			bool flag2 = false;
			// The import path is chosen from the child layer names. "SSI" or "XPA" takes
			// precedence over "LUMINAIRE", and any other drawing is handled as a generic product.
			foreach (Layer getLayer in ent.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					string text = getChild.Name.ToUpper();
					int num = text.IndexOf("SSI");
					int num2 = text.IndexOf("XPA");
					int num3 = text.IndexOf("LUMINAIRE");
					if (num >= 0)
					{
						flag = true;
					}
					if (num2 >= 0)
					{
						flag = true;
					}
					if (num3 >= 0)
					{
						flag2 = true;
					}
				}
			}
			try
			{
				if (flag)
				{
					// The return value is not checked. Failures reach the caller only as
					// exceptions caught below.
					SensorFromCAD(ent, thisProduct, PatternsOnly: false);
				}
				else if (flag2)
				{
					LuminaireFromCAD(ent, thisProduct);
				}
				else
				{
					ProductFromCAD(ent, thisProduct);
				}
			}
			catch (Exception ex)
			{
				Project.Instance.UI.HandleError("Cannot create product.", ex, "Model2DFromCAD");
				return false;
			}
			return true;
		}

		public bool LoadSensorPatternToProduct(string cadFilename, Product thisProduct)
		{
			try
			{
				double conversionFactor = 1.0;
				if (thisProduct == null)
				{
					return false;
				}
				if (!File.Exists(cadFilename))
				{
					return false;
				}
				EntityManager ent = new EntityManager();
				ent = ModelFromCAD(cadFilename, conversionFactor, Project.Instance.Units.LayoutUnits);
				if (ent.GetAllEntities().Count() == 0)
				{
					return false;
				}
				// Only the patterns, labels and text are updated; the product's 2D symbol is left
				// as it is.
				SensorFromCAD(ent, thisProduct, PatternsOnly: true);
				return true;
			}
			catch (Exception ex)
			{
				Project.Instance.UI.HandleError("Cannot create product.", ex, "Model2DFromCAD");
				return false;
			}
		}

		public bool ModelRiserFromCAD(string cadFilename, Product thisProduct)
		{
			double conversionFactor = 1.0;
			if (thisProduct == null)
			{
				return false;
			}
			if (!File.Exists(cadFilename))
			{
				return false;
			}
			EntityManager entityManager = new EntityManager();
			// Riser drawings are always read in feet, whatever the project layout units are.
			entityManager = ModelFromCAD(cadFilename, conversionFactor, Units.Length.Feet);
			if (entityManager.GetAllEntities().Count() == 0)
			{
				return false;
			}
			string text = null;
			List<Layer> list = new List<Layer>();
			foreach (Layer getLayer in entityManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					text = getChild.Name;
					text = text.ToUpper();
					int num = text.IndexOf("{IXNOTIA}");
					int num2 = text.IndexOf("BOUNDINGBOX");
					if (num >= 0 || num2 >= 0)
					{
						list.Add(getChild);
					}
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			Dictionary<string, BlockAttribute> dictionary = new Dictionary<string, BlockAttribute>();
			for (int i = 0; i < list.Count; i++)
			{
				text = list[i].Name;
				text = text.ToUpper();
				if (text.IndexOf("{IXNOTIA}") >= 0)
				{
					// The attribute name is the text after the first '}', trimmed. For example,
					// "{IXNOTIA} FIXTURE ID" gives "FIXTURE ID".
					int num4 = text.IndexOf("}");
					text = text.Substring(num4 + 1, text.Length - (num4 + 1));
					text = text.Trim();
					Entity[] entitiesByLayer = entityManager.GetEntitiesByLayer(list[i].ID);
					bool flag = false;
					foreach (Entity entity in entitiesByLayer)
					{
						if (!(entity is Text))
						{
							continue;
						}
						Text text2 = (Text)entity;
						if (text2 != null)
						{
							// The attribute text height is fixed at 0.125, whatever the height of
							// the source text.
							BlockAttribute value = new BlockAttribute(text, text2.Content, 0.125f, text2.Basepoint)
							{
								HorizontalAlignment = text2.HorizontalAlignment,
								VerticalAlignment = text2.VerticalAlignment,
								TextHeight = 0.125f,
								Orientation = text2.Orientation
							};
							// Only the first text on each attribute layer becomes the attribute,
							// but every text on the layer is removed from the symbol. Two layers
							// with the same attribute name make Add throw, and this method does
							// not catch that.
							if (!flag)
							{
								dictionary.Add(text, value);
							}
							flag = true;
							entityManager.RemoveEntity(text2.ID, true);
						}
					}
				}
				else if (text.IndexOf("BOUNDINGBOX") >= 0)
				{
					// The bounding-box layer is dropped from the entities but kept in the layer
					// list.
					entityManager.RemoveLayer(list[i].ID, true);
				}
			}
			blockDefinition.Attributes = dictionary;
			thisProduct.RiserModel = blockDefinition;
			thisProduct.RiserModel.Symbol = entityManager.GetAllVisibileEnts(entityManager.Layers);
			thisProduct.ModelRiserLayers = entityManager.Layers;
			return true;
		}

		private bool LuminaireFromCAD(EntityManager entManager, Product thisProduct)
		{
			if (thisProduct == null)
			{
				return false;
			}
			List<Layer> list = new List<Layer>();
			foreach (Layer getLayer in entManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					list.Add(getChild);
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			for (int i = 0; i < list.Count; i++)
			{
				// Only layers whose name contains "LUMINAIRE", plus the layer named exactly "0",
				// keep their entities. The "0" check is case-sensitive, and every other child
				// layer's entities are removed.
				if (list[i].Name.ToUpper().IndexOf("LUMINAIRE") >= 0)
				{
					entManager.GetEntitiesByLayer(list[i].ID);
				}
				else if (list[i].Name == "0")
				{
					entManager.GetEntitiesByLayer(list[i].ID);
				}
				else
				{
					entManager.RemoveLayer(list[i].ID, true);
				}
			}
			thisProduct.Model2D = blockDefinition;
			thisProduct.Model2D.Symbol = entManager.GetAllVisibileEnts(entManager.Layers);
			thisProduct.Model2DLayers = entManager.Layers;
			return true;
		}

		public bool ProductFromCAD(EntityManager entManager, Product thisProduct)
		{
			if (thisProduct == null)
			{
				return false;
			}
			bool flag = false;
			List<Layer> list = new List<Layer>();
			foreach (Layer getLayer in entManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					list.Add(getChild);
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			for (int i = 0; i < list.Count; i++)
			{
				// A cutting-polygon layer is removed from the symbol. Its presence is also what
				// triggers the rescale below.
				if (list[i].Name.ToUpper().IndexOf("CUTTINGPOLYGON") >= 0)
				{
					flag = true;
					entManager.RemoveLayer(list[i].ID, true);
				}
				else
				{
					entManager.GetEntitiesByLayer(list[i].ID);
				}
			}
			if (flag)
			{
				// Every entity is scaled about the origin by 0.0833…, so a symbol 12 units wide
				// becomes 1 unit wide. Drawings without a cutting polygon keep their size.
				double num = 0.08333333333333333;
				Vector3 scalePt = new Vector3(0.0, 0.0, 0.0);
				foreach (Entity allEntity in entManager.GetAllEntities())
				{
					allEntity.Scale(scalePt, num, num);
				}
			}
			thisProduct.Model2D = blockDefinition;
			thisProduct.Model2D.Symbol = entManager.GetAllVisibileEnts(entManager.Layers);
			thisProduct.Model2DLayers = entManager.Layers;
			return true;
		}

		private XElement CreateXML()
		{
			return new XElement("Products", from x in schedule
							   select x.CreateXML());
		}

		public bool Save(string location, bool autoSave = true)
		{
			// The catalogue is always written to a "products" subfolder of the given location,
			// which is created if needed.
			location = Path.Combine(location, "products");
			if (!Directory.Exists(location))
			{
				FileIO.CreateAndValidateDirectory(location);
			}
			// Unused wires are pruned only on an explicit save, not on an autosave.
			if (!autoSave)
			{
				RemoveUnusedWires();
			}
			ProtobufHelper<ProductManager>.SerializeToFile(Path.Combine(location, "products.bin"), this, DefineProductMetaInfo(null, CurrentVersion));
			// This runs after serialization, so any wire types it creates are not in the file just
			// written.
			CreateDefaultWireTypes();
			return true;
		}

		public void SavePDFLog()
		{
			if (pdfSelectionLog != null)
			{
				pdfSelectionLog.Save();
			}
		}

		public List<Product> GetProductsSupportMultipleChildren()
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule(Product.ObjectType.Control))
			{
				ConnectivityProperties property = item.GetProperty<ConnectivityProperties>();
				if (property == null)
				{
					continue;
				}
				ConnectivityProperties val = property;
				// Only network-level controls with wire rules are considered.
				if (!val.IsNetworkLevel || val.WireConnectionRules == null)
				{
					continue;
				}
				// The break stops a product from being added more than once when several of its
				// wire rules allow more than one connection.
				foreach (KeyValuePair<WireConnectionRule.ConnectionWire, WireConnectionRule> current2 in val.WireConnectionRules)
				{
					if (current2.Value.Count > 1)
					{
						list.Add(item);
						break;
					}
				}
			}
			return list;
		}

		public List<Product> GetGateways()
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule(Product.ObjectType.Control))
			{
				if (item.IsGateway())
				{
					list.Add(item);
				}
			}
			return list;
		}

		public List<Product> GetProductsNetworkLevel()
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule(Product.ObjectType.Control))
			{
				ConnectivityProperties property = item.GetProperty<ConnectivityProperties>();
				if (property != null && property.IsNetworkLevel)
				{
					list.Add(item);
				}
			}
			return list;
		}

		public List<Product> GetNLightAirAccessPoints()
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule(Product.ObjectType.Control))
			{
				ConnectivityProperties property = item.GetProperty<ConnectivityProperties>();
				if (property == null)
				{
					continue;
				}
				ConnectivityProperties val = property;
				if (val.IsNetworkLevel && val.IsnLightAir)
				{
					list.Add(item);
				}
			}
			return list;
		}

		public List<Product> GetNLightAirCompatible(bool IncludeSymbolGroups = true)
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule())
			{
				// A symbol group counts as compatible if any product inside its drawing is nLight
				// AIR. Groups whose group data or drawing cannot be found are skipped.
				if (item.IsSymbolGroup)
				{
					if (!IncludeSymbolGroups)
					{
						continue;
					}
					SymbolGroup group = Project.Instance.SymGroupManager.GetGroup(item.ID);
					if (group == null)
					{
						continue;
					}
					BaseDesignerData drawingData = Project.Instance.GetDrawingData(group.InternalDrawID);
					if (drawingData == null || drawingData.EntMgr == null)
					{
						continue;
					}
					foreach (ProductInsert allProduct in drawingData.EntMgr.GetAllProducts())
					{
						Product product = GetProduct(allProduct.ProductID);
						if (product == null)
						{
							continue;
						}
						ConnectivityProperties property = product.GetProperty<ConnectivityProperties>();
						if (property != null && property.IsnLightAir)
						{
							list.Add(item);
							break;
						}
					}
				}
				else if (item.Type == Product.ObjectType.Control || item.Type == Product.ObjectType.Luminaire)
				{
					ConnectivityProperties property2 = item.GetProperty<ConnectivityProperties>();
					if (property2 != null && property2.IsnLightAir)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}

		public List<Product> GetNLightAirRepeaterCapable()
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule())
			{
				if (item.Type == Product.ObjectType.Control || item.Type == Product.ObjectType.Luminaire)
				{
					ConnectivityProperties property = item.GetProperty<ConnectivityProperties>();
					// Repeater capability requires nLight AIR and excludes battery-powered
					// devices.
					if (property != null && property.IsnLightAir && !property.IsBatteryPowered)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}

		public bool ProjectHasInsert(Product prod)
		{
			if (prod == null)
			{
				return false;
			}
			// This returns on the first insert found in any drawing; drawings without an entity
			// manager are skipped.
			foreach (int key in Project.Instance.DesignerData.Keys)
			{
				BaseDesignerData baseDesignerData = Project.Instance.DesignerData[key];
				if (baseDesignerData == null || baseDesignerData.EntMgr == null)
				{
					continue;
				}
				foreach (ProductInsert allProduct in baseDesignerData.EntMgr.GetAllProducts())
				{
					if (allProduct.ProductID == prod.ID)
					{
						return true;
					}
				}
			}
			return false;
		}

		public List<ProductCount> GetProjectQuantities(IList<BaseDesignerData> DrawDatas, SortingType SortType, bool IncludeControls, bool IncludeLuminaires, bool IncludeWires, bool IncludeServices, bool IncludeZeros, bool Cat5Only, bool IncludeSpares, bool IncludeExisting)
		{
			bool includeNonPretermCAT = true;
			// Preterm filtering is fixed to include non-preterm CAT, and spares are never grouped
			// separately here.
			Dictionary<string, List<ProductCount>> projectQuantitiesGrouped = GetProjectQuantitiesGrouped(DrawDatas, SortType, IncludeControls, IncludeLuminaires, IncludeWires, IncludeServices, IncludeZeros, Cat5Only, IncludeSpares, includeNonPretermCAT, false, IncludeExisting);
			// No groups produce an empty list rather than null.
			if (projectQuantitiesGrouped.Count <= 0)
			{
				return new List<ProductCount>();
			}
			// The flat list is always sorted by product. SortType only affects the grouping step.
			return ScheduleGenerator.GetProductCountsSorted(projectQuantitiesGrouped, SortingType.ByProduct);
		}

		public List<ProductCount> GetDesignQuantities(IList<Design> Designs, SortingType SortType, bool IncludeControls, bool IncludeLuminaires, bool IncludeWires, bool IncludeServices, bool IncludeZeros, bool Cat5Only, bool IncludeSpares, bool IncludeNonPretermCAT5 = true, bool IncludeExisting = false, bool ZeroQuantExisting = false, bool IgnoreProductGroups = true, bool DontLookInsideSymbolGroups = false, bool AddGroupForSymbolGroups = false, bool IncludeHiddenProducts = false)
		{
			Dictionary<string, List<ProductCount>> designQuantitiesGrouped = GetDesignQuantitiesGrouped(Designs, SortType, IncludeControls, IncludeLuminaires, IncludeWires, IncludeServices, IncludeZeros, Cat5Only, IncludeSpares, IncludeNonPretermCAT5, GroupSparesSep: false, IncludeExisting, ZeroQuantExisting, IgnoreProductGroups, DontLookInsideSymbolGroups, AddGroupForSymbolGroups, IncludeHiddenProducts);
			if (designQuantitiesGrouped.Count <= 0)
			{
				return new List<ProductCount>();
			}
			return ScheduleGenerator.GetProductCountsSorted(designQuantitiesGrouped, SortingType.ByProduct);
		}

		public Dictionary<string, List<ProductCount>> GetDesignQuantitiesGrouped(IList<Design> Designs, SortingType SortType, bool IncludeControls, bool IncludeLuminaires, bool IncludeWires, bool IncludeServices, bool IncludeZeros, bool Cat5Only, bool IncludeSpares, bool IncludeNonPretermCAT5 = true, bool GroupSparesSep = false, bool IncludeExisting = false, bool ZeroQuantExisting = false, bool IgnoreProductGroups = true, bool DontLookInsideSymbolGroups = false, bool AddGroupForSymbolGroups = false, bool IncludeHiddenProducts = false, bool SeperateDc2DcCables = false)
		{
			// A null Designs value passes null on, not an empty list, and how that is handled is
			// left to GetProjectQuantitiesGrouped.
			List<BaseDesignerData> list = null;
			if (Designs != null)
			{
				list = new List<BaseDesignerData>();
				foreach (Design Design in Designs)
				{
					foreach (int designerDataID in Design.DesignerDataIDs)
					{
						BaseDesignerData drawingData = Project.Instance.GetDrawingData(designerDataID);
						// Only BaseDesigner_v1 drawings are counted. Missing drawing IDs are
						// skipped.
						if (drawingData != null && drawingData.KindOfDesigner == BaseDesignerData.Kind.Layout)
						{
							list.Add(drawingData);
						}
					}
				}
			}
			return GetProjectQuantitiesGrouped(list, SortType, IncludeControls, IncludeLuminaires, IncludeWires, IncludeServices, IncludeZeros, Cat5Only, IncludeSpares, IncludeNonPretermCAT5, GroupSparesSep, IncludeExisting, ZeroQuantExisting, IgnoreProductGroups, DontLookInsideSymbolGroups, AddGroupForSymbolGroups, IncludeHiddenProducts, SeperateDc2DcCables);
		}
	}
}
