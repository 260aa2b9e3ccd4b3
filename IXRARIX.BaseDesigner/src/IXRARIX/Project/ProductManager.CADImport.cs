/*
 * Turns an imported CAD drawing into the 2D symbol, riser model or occupancy patterns of a
 * Product, and answers queries over the product schedule. Model2DFromCAD and
 * LoadSensorPatternToProduct load the file through ModelFromCAD and pass the resulting
 * EntityManager to one of three builders, chosen by child layer names. Each builder walks the
 * child layers (top-level layers only contribute their children), removes, restyles or collects
 * entities by name, and then stores the remaining visible entities and the layer set on the
 * product. The rest of the file saves the manager, filters the schedule by connectivity flags, and
 * wraps the quantity grouping methods.
 */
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
		/// <summary>
		/// Reads a sensor drawing. Coverage and sound-wave layers are removed from the manager and
		/// kept apart as rings and fields of view, label text is gathered, and the rest is shifted
		/// to the origin. With PatternsOnly true the product's Model2D and layers are left as they
		/// were, and only the text and occupancy data are replaced.
		/// </summary>
		private bool SensorFromCAD(EntityManager entManager, Product thisProduct, bool PatternsOnly)
		{
			if (thisProduct == null)
			{
				return false;
			}
			string name = null;
			// Reset for each layer; only a bracketed coverage layer changes it.
			int ringIndex = 0;
			bool removeTextFromSymbols = RemoveTextFromSymbols;
			bool detectLabelsInSymbols = DetectLabelsInSymbols;
			List<Text> labels = new List<Text>();
			Dictionary<int, Entity[]> rings = new Dictionary<int, Entity[]>();
			Dictionary<int, Entity[]> fieldsOfView = new Dictionary<int, Entity[]>();
			List<Layer> childLayers = new List<Layer>();
			// Only children of top-level layers are examined, so entities on a top-level layer
			// with no children are never classified here.
			foreach (Layer getLayer in entManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					childLayers.Add(getChild);
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			for (int i = 0; i < childLayers.Count; i++)
			{
				ringIndex = 0;
				name = childLayers[i].Name;
				name = name.ToUpper();
				// "COVERAGE OUTLINE" must be tested before plain "COVERAGE", since every outline
				// name also contains "COVERAGE". The outline is stored as ring 0, so a layer named
				// with "[0]" as well would make Dictionary.Add throw an ArgumentException, as
				// would any two layers with the same bracket index.
				if (name.IndexOf("COVERAGE OUTLINE") >= 0)
				{
					Entity[] outline = entManager.RemoveLayer(childLayers[i].ID, true);
					rings.Add(0, outline);
				}
				else if (name.IndexOf("COVERAGE") >= 0)
				{
					int openBracket = name.IndexOf("[");
					int closeBracket = name.IndexOf("]");
					// The index is read from between the first '[' and the first ']'. openBracket > 0
					// means a '[' in the first position is not accepted. For example, "SENSOR
					// COVERAGE [2]" gives "2", stored under key 2. Convert.ToInt32 throws a
					// FormatException if the bracket text is not a number.
					if (openBracket > 0 && closeBracket > openBracket)
					{
						name = name.Substring(openBracket + 1, closeBracket - openBracket - 1);
						ringIndex = Convert.ToInt32(name);
						Entity[] ring = entManager.RemoveLayer(childLayers[i].ID, true);
						rings.Add(ringIndex, ring);
					}
					else
					{
						Entity[] coverage = entManager.RemoveLayer(childLayers[i].ID, true);
						if (coverage != null && coverage.Length != 0)
						{
							// Indexer assignment rather than Add, so a later coverage layer
							// without brackets replaces an earlier one instead of throwing. Empty
							// or null results leave the key unset.
							fieldsOfView[0] = coverage;
						}
					}
				}
				else if (name.IndexOf("SOUND WAVES") >= 0)
				{
					Entity[] soundWaves = entManager.RemoveLayer(childLayers[i].ID, true);
					if (soundWaves != null && soundWaves.Length != 0)
					{
						fieldsOfView[1] = soundWaves;
					}
				}
				else if (name.IndexOf("LABEL") >= 0)
				{
					Entity[] entitiesByLayer = entManager.GetEntitiesByLayer(childLayers[i].ID);
					foreach (Entity entity in entitiesByLayer)
					{
						if (entity is Text)
						{
							Text label = (Text)entity;
							if (label != null)
							{
								labels.Add(label);
								// The font is replaced on the entity itself, so the change also
								// shows in the drawing and in Model2DText.
								label.Font = new Font("Arial Narrow", label.Font.Size, label.Font.Style);
							}
						}
					}
				}
				else if (name.IndexOf("SSI SENSOR") >= 0)
				{
					Entity[] entitiesByLayer2 = entManager.GetEntitiesByLayer(childLayers[i].ID);
					foreach (Entity entity2 in entitiesByLayer2)
					{
						if (entity2 is ILineStylable)
						{
							((ILineStylable)entity2).Style = new LineStyle(Model2DLineWeight, LineStyle.openGLStyles.SOLID);
						}
					}
				}
				else if (name.IndexOf("WIPEOUT") > -1)
				{
					Entity[] entitiesByLayer3 = entManager.GetEntitiesByLayer(childLayers[i].ID);
					if (entitiesByLayer3 != null)
					{
						entManager.RemoveEntities(entitiesByLayer3);
					}
				}
				else
				{
					Entity[] entitiesByLayer4 = entManager.GetEntitiesByLayer(childLayers[i].ID);
					foreach (Entity entity3 in entitiesByLayer4)
					{
						if (entity3 is Text)
						{
							Text textEntity = (Text)entity3;
							// Only Text entities with no content are deleted from unclassified
							// layers; everything else on them is kept.
							if (string.IsNullOrEmpty(textEntity.Content))
							{
								entManager.RemoveEntity(textEntity.ID, true);
							}
						}
					}
				}
			}
			List<Arc> allType = entManager.GetAllType<Arc>();
			// Dense polylines are dropped only when the drawing holds at least one Arc. A
			// background polyline is removed when it has more than 100 vertices and an average
			// segment length under 0.015, for example 200 vertices spaced 0.01 apart.
			if (allType != null && allType.Count > 0)
			{
				foreach (Entity backgroundEntity in entManager.BackgroundEntities)
				{
					Polyline polyline = backgroundEntity as Polyline;
					if (polyline != null && polyline.Vertices.Length > 100 && polyline.AverageSegmentLength() < 0.015)
					{
						entManager.RemoveEntity(polyline.ID, true);
					}
				}
			}
			if (detectLabelsInSymbols && labels.Count > 0)
			{
				BlockDefinition blockDefinition2 = new BlockDefinition(-1, entManager.GetAllEntities());
				Rectangle bounds = blockDefinition2.GetBounds();
				// The selection polygon is the bounding rectangle of every entity still in the
				// manager, built before anything is moved.
				Polyline selectPolygon = new Polyline(-1, bounds.GetVertices());
				string labelText = "";
				// Sorting by Y descending joins labels from top to bottom with no separator: "OCC"
				// at Y=2 and "SENSOR" at Y=1 give "OCCSENSOR". A label whose bounds basepoint
				// falls outside the polygon is not added and gets HasWipeout set.
				foreach (Text item in from x in labels
					orderby x.Basepoint.Y descending
					select x)
				{
					Rectangle bounds2 = item.GetBounds();
					if (GeometryUtilities.IsPointInPolygon(selectPolygon.Vertices, bounds2.Basepoint))
					{
						labelText += item.Content;
					}
					else
					{
						item.HasWipeout = true;
					}
				}
				// An empty result keeps the product's existing Label.
				if (!string.IsNullOrEmpty(labelText))
				{
					thisProduct.Label = labelText;
				}
			}
			BlockDefinition blockDefinition3 = new BlockDefinition(-1, entManager.GetAllEntities());
			Rectangle bounds3 = blockDefinition3.GetBounds();
			// When the bounds' basepoint is not the origin, everything is moved by its negative so
			// that basepoint lands at the origin. Rings and fields of view were taken out of the
			// manager by RemoveLayer, so they must be moved separately to stay aligned with the
			// symbol.
			if (bounds3.Basepoint != default(Vector3))
			{
				foreach (Entity allEntity in entManager.GetAllEntities())
				{
					allEntity.Move(-bounds3.Basepoint);
				}
				foreach (Entity[] ringEntities in rings.Values)
				{
					foreach (Entity entity4 in ringEntities)
					{
						entity4.Move(-bounds3.Basepoint);
					}
				}
				foreach (Entity[] fieldOfViewEntities in fieldsOfView.Values)
				{
					foreach (Entity entity5 in fieldOfViewEntities)
					{
						entity5.Move(-bounds3.Basepoint);
					}
				}
			}
			// Labels are removed only after the shift, so the Text objects kept in Model2DText
			// below carry the moved positions.
			if (removeTextFromSymbols)
			{
				foreach (Text label in labels)
				{
					entManager.RemoveEntity(label, true);
				}
			}
			if (!PatternsOnly)
			{
				thisProduct.Model2D = blockDefinition;
				// The symbol is taken from what is left in the manager after all removals above,
				// so this must follow them.
				thisProduct.Model2D.Symbol = entManager.GetAllVisibileEnts(entManager.Layers);
				thisProduct.Model2DLayers = entManager.Layers;
			}
			thisProduct.Model2DText = labels.ToArray();
			thisProduct.Model2dTextContent = EntityManager.GetStringFromTextEntities(labels);
			// Occupancy properties are set only when at least one ring or field of view was found;
			// otherwise the product's existing ones are left in place.
			if (rings.Count > 0 || fieldsOfView.Count > 0)
			{
				thisProduct.SetOccupancySensorProperties(rings, fieldsOfView);
			}
			return true;
		}

		/// <summary>
		/// Loads a CAD file and builds the product's 2D model. It returns false for a null product,
		/// a missing file or a drawing with no entities, and also when the builder throws. The
		/// builder's own return value is not checked.
		/// </summary>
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
			// The new EntityManager is replaced at once by the one ModelFromCAD returns, in
			// project layout units and with a factor of 1.0. This call is outside the try block,
			// so an exception thrown while loading reaches the caller.
			ent = ModelFromCAD(cadFilename, conversionFactor, Project.Instance.Units.LayoutUnits);
			if (ent.GetAllEntities().Count() == 0)
			{
				return false;
			}
			bool isSensor = false;
			bool isLuminaire = false;
			foreach (Layer getLayer in ent.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					string name = getChild.Name.ToUpper();
					int ssiIndex = name.IndexOf("SSI");
					int xpaIndex = name.IndexOf("XPA");
					int luminaireIndex = name.IndexOf("LUMINAIRE");
					// A child layer name containing "SSI" or "XPA" marks the drawing as a sensor.
					// The sensor test comes first in the dispatch below, so a drawing that also
					// has a "LUMINAIRE" layer is still read as a sensor.
					if (ssiIndex >= 0)
					{
						isSensor = true;
					}
					if (xpaIndex >= 0)
					{
						isSensor = true;
					}
					if (luminaireIndex >= 0)
					{
						isLuminaire = true;
					}
				}
			}
			try
			{
				if (isSensor)
				{
					SensorFromCAD(ent, thisProduct, PatternsOnly: false);
				}
				else if (isLuminaire)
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

		/// <summary>
		/// Reads only the sensor patterns, label text and label string from a CAD file into an
		/// existing product, leaving its Model2D and layers alone. Unlike Model2DFromCAD, the load
		/// itself is inside the try block, so load errors are reported through HandleError and give
		/// false. The error context string is the same one Model2DFromCAD uses.
		/// </summary>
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
				SensorFromCAD(ent, thisProduct, PatternsOnly: true);
				return true;
			}
			catch (Exception ex)
			{
				Project.Instance.UI.HandleError("Cannot create product.", ex, "Model2DFromCAD");
				return false;
			}
		}

		/// <summary>
		/// Builds the product's riser model. Unlike the 2D path, the file is always read in feet,
		/// whatever the project's layout units.
		/// </summary>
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
			entityManager = ModelFromCAD(cadFilename, conversionFactor, Units.Length.Feet);
			if (entityManager.GetAllEntities().Count() == 0)
			{
				return false;
			}
			string name = null;
			List<Layer> layers = new List<Layer>();
			foreach (Layer getLayer in entityManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					name = getChild.Name;
					name = name.ToUpper();
					// Only child layers whose upper-cased name contains "{IXNOTIA}" or
					// "BOUNDINGBOX" are collected. Layers of any other name stay untouched and end
					// up in the riser symbol.
					int attributeIndex = name.IndexOf("{IXNOTIA}");
					int boundingBoxIndex = name.IndexOf("BOUNDINGBOX");
					if (attributeIndex >= 0 || boundingBoxIndex >= 0)
					{
						layers.Add(getChild);
					}
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			Dictionary<string, BlockAttribute> attributes = new Dictionary<string, BlockAttribute>();
			for (int i = 0; i < layers.Count; i++)
			{
				name = layers[i].Name;
				name = name.ToUpper();
				if (name.IndexOf("{IXNOTIA}") >= 0)
				{
					// The attribute name is the text after the first '}', trimmed. For example,
					// "{IXNOTIA} FIXTURE ID" gives "FIXTURE ID".
					int closeBrace = name.IndexOf("}");
					// Because the name was upper-cased, attribute keys are always upper case. Two
					// layers that yield the same trimmed name make attributes.Add throw.
					name = name.Substring(closeBrace + 1, name.Length - (closeBrace + 1));
					name = name.Trim();
					Entity[] entitiesByLayer = entityManager.GetEntitiesByLayer(layers[i].ID);
					bool added = false;
					foreach (Entity entity in entitiesByLayer)
					{
						if (!(entity is Text))
						{
							continue;
						}
						Text textEntity = (Text)entity;
						if (textEntity != null)
						{
							// Position, alignment and orientation come from the text entity, but
							// the height is always fixed at 0.125.
							BlockAttribute attribute = new BlockAttribute(name, textEntity.Content, 0.125f, textEntity.Basepoint)
							{
								HorizontalAlignment = textEntity.HorizontalAlignment,
								VerticalAlignment = textEntity.VerticalAlignment,
								TextHeight = 0.125f,
								Orientation = textEntity.Orientation
							};
							// Only the first text entity on a layer becomes the attribute, yet
							// every text entity on the layer is removed, so any further text on
							// that layer is dropped.
							if (!added)
							{
								attributes.Add(name, attribute);
							}
							added = true;
							entityManager.RemoveEntity(textEntity.ID, true);
						}
					}
				}
				else if (name.IndexOf("BOUNDINGBOX") >= 0)
				{
					// Bounding box layers are removed from the manager together with their
					// entities, so they are left out of the riser symbol.
					entityManager.RemoveLayer(layers[i].ID, true);
				}
			}
			blockDefinition.Attributes = attributes;
			thisProduct.RiserModel = blockDefinition;
			thisProduct.RiserModel.Symbol = entityManager.GetAllVisibileEnts(entityManager.Layers);
			thisProduct.ModelRiserLayers = entityManager.Layers;
			return true;
		}

		/// <summary>
		/// Keeps only child layers whose name contains "LUMINAIRE" (any case) or is exactly "0"
		/// (case-sensitive), and removes every other child layer with its entities before storing
		/// the symbol.
		/// </summary>
		private bool LuminaireFromCAD(EntityManager entManager, Product thisProduct)
		{
			if (thisProduct == null)
			{
				return false;
			}
			List<Layer> childLayers = new List<Layer>();
			foreach (Layer getLayer in entManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					childLayers.Add(getChild);
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			for (int i = 0; i < childLayers.Count; i++)
			{
				if (childLayers[i].Name.ToUpper().IndexOf("LUMINAIRE") >= 0)
				{
					entManager.GetEntitiesByLayer(childLayers[i].ID);
				}
				else if (childLayers[i].Name == "0")
				{
					entManager.GetEntitiesByLayer(childLayers[i].ID);
				}
				else
				{
					entManager.RemoveLayer(childLayers[i].ID, true);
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
			bool hasCuttingPolygon = false;
			List<Layer> childLayers = new List<Layer>();
			foreach (Layer getLayer in entManager.Layers.GetLayers)
			{
				if (!getLayer.HasChildren)
				{
					continue;
				}
				foreach (Layer getChild in getLayer.GetChildren)
				{
					childLayers.Add(getChild);
				}
			}
			BlockDefinition blockDefinition = new BlockDefinition(-1);
			for (int i = 0; i < childLayers.Count; i++)
			{
				if (childLayers[i].Name.ToUpper().IndexOf("CUTTINGPOLYGON") >= 0)
				{
					hasCuttingPolygon = true;
					entManager.RemoveLayer(childLayers[i].ID, true);
				}
				else
				{
					entManager.GetEntitiesByLayer(childLayers[i].ID);
				}
			}
			if (hasCuttingPolygon)
			{
				double scale = 0.08333333333333333;
				Vector3 scalePt = new Vector3(0.0, 0.0, 0.0);
				foreach (Entity allEntity in entManager.GetAllEntities())
				{
					allEntity.Scale(scalePt, scale, scale);
				}
			}
			thisProduct.Model2D = blockDefinition;
			thisProduct.Model2D.Symbol = entManager.GetAllVisibileEnts(entManager.Layers);
			thisProduct.Model2DLayers = entManager.Layers;
			return true;
		}

		private XElement CreateXML()
		{
			// Produces a "Products" element holding one child element per schedule entry, in
			// schedule order.
			return new XElement("Products", from x in schedule
							   select x.CreateXML());
		}

		/// <summary>
		/// Writes the manager to products.bin under a "products" subfolder of the given location,
		/// creating the folder when needed. Unused wires are removed only on a manual save
		/// (autoSave false). CreateDefaultWireTypes runs after the file is written, so whatever it
		/// adds is not part of this write. The method always returns true; serializer failures are
		/// not caught here.
		/// </summary>
		public bool Save(string location, bool autoSave = true)
		{
			location = Path.Combine(location, "products");
			if (!Directory.Exists(location))
			{
				FileIO.CreateAndValidateDirectory(location);
			}
			if (!autoSave)
			{
				RemoveUnusedWires();
			}
			ProtobufHelper<ProductManager>.SerializeToFile(Path.Combine(location, "products.bin"), this, DefineProductMetaInfo(null, CurrentVersion));
			CreateDefaultWireTypes();
			return true;
		}

		public void SavePDFLog()
		{
			// Does nothing when no PDF selection log exists.
			if (pdfSelectionLog != null)
			{
				pdfSelectionLog.Save();
			}
		}

		/// <summary>
		/// Returns control products that are network level, have wire connection rules, and have at
		/// least one rule whose Count exceeds 1. The break adds each product only once, however
		/// many rules match.
		/// </summary>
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
				ConnectivityProperties connectivity = property;
				if (!connectivity.IsNetworkLevel || connectivity.WireConnectionRules == null)
				{
					continue;
				}
				foreach (KeyValuePair<WireConnectionRule.ConnectionWire, WireConnectionRule> rule in connectivity.WireConnectionRules)
				{
					if (rule.Value.Count > 1)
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

		/// <summary>
		/// Controls without ConnectivityProperties are skipped rather than treated as not network
		/// level.
		/// </summary>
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

		/// <summary>
		/// A control is returned only when its ConnectivityProperties has both IsNetworkLevel and
		/// IsnLightAir set.
		/// </summary>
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
				ConnectivityProperties connectivity = property;
				if (connectivity.IsNetworkLevel && connectivity.IsnLightAir)
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Symbol groups are judged by their contents: a group is returned when any product
		/// inserted in the group's drawing has the IsnLightAir flag. The break stops after that
		/// first match, so each group is listed once. Groups whose record, drawing data or entity
		/// manager cannot be found are skipped. Other items count only if they are controls or
		/// luminaires.
		/// </summary>
		public List<Product> GetNLightAirCompatible(bool IncludeSymbolGroups = true)
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule())
			{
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

		/// <summary>
		/// Returns controls and luminaires with the IsnLightAir flag that are not battery powered.
		/// Symbol groups are not examined here.
		/// </summary>
		public List<Product> GetNLightAirRepeaterCapable()
		{
			List<Product> list = new List<Product>();
			foreach (Product item in GetSchedule())
			{
				if (item.Type == Product.ObjectType.Control || item.Type == Product.ObjectType.Luminaire)
				{
					ConnectivityProperties property = item.GetProperty<ConnectivityProperties>();
					if (property != null && property.IsnLightAir && !property.IsBatteryPowered)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Scans every designer data entry in the project and returns true on the first insert
		/// whose ProductID matches. It returns false for a null product or when no drawing holds an
		/// insert.
		/// </summary>
		public bool ProjectHasInsert(Product prod)
		{
			if (prod == null)
			{
				return false;
			}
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

		/// <summary>
		/// The grouping call always uses includeNonPretermCAT = true, separate spare grouping off,
		/// and no zero-quantity existing items. SortType affects only the grouping; the flat list
		/// is always sorted by product. An empty grouping gives a new empty list.
		/// </summary>
		public List<ProductCount> GetProjectQuantities(IList<BaseDesignerData> DrawDatas, SortingType SortType, bool IncludeControls, bool IncludeLuminaires, bool IncludeWires, bool IncludeServices, bool IncludeZeros, bool Cat5Only, bool IncludeSpares, bool IncludeExisting)
		{
			bool includeNonPretermCAT = true;
			Dictionary<string, List<ProductCount>> projectQuantitiesGrouped = GetProjectQuantitiesGrouped(DrawDatas, SortType, IncludeControls, IncludeLuminaires, IncludeWires, IncludeServices, IncludeZeros, Cat5Only, IncludeSpares, includeNonPretermCAT, false, IncludeExisting);
			if (projectQuantitiesGrouped.Count <= 0)
			{
				return new List<ProductCount>();
			}
			return ScheduleGenerator.GetProductCountsSorted(projectQuantitiesGrouped, SortingType.ByProduct);
		}

		/// <summary>
		/// Same flattening as GetProjectQuantities, but works from designs and passes the extra
		/// options through. The final sort is always by product, whatever SortType is.
		/// </summary>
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
			List<BaseDesignerData> list = null;
			// Only Layout-kind drawing data is gathered from each design; other kinds and IDs that
			// resolve to null are skipped. A drawing ID listed under two designs is added twice.
			// When Designs is null, null is passed on as the drawing list.
			if (Designs != null)
			{
				list = new List<BaseDesignerData>();
				foreach (Design Design in Designs)
				{
					foreach (int designerDataID in Design.DesignerDataIDs)
					{
						BaseDesignerData drawingData = Project.Instance.GetDrawingData(designerDataID);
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
