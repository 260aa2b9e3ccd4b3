/*
 * Turns a designer project snapshot into a cloud creation container. It converts project
 * properties, product definitions, designs, backgrounds, rooms, product locations, wire
 * connections, background linework and risers into creation DTOs. CreateContainer drives the pass
 * and calls the private converters in a fixed order, because connections need the wire-type table
 * built from product definitions and lookups into the product locations. All geometry goes through
 * one shared set of graphics converters that map polylines, text, arcs, splines and rectangles to
 * GraphicDto records. After conversion each entity is hashed with SHA-256 over its JSON into a
 * per-id map, and only then is the creation-software label stamped onto the product locations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Drawing;
using static IXRARIX.BaseDesigner.Information.Product;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.SubmittalGenerator;
using Newtonsoft.Json;
using LANVATIA.Cloud.CloudJson.DataContainers;
using LANVATIA.Cloud.CloudJson.Interface;
using LANVATIA.Projects;
using static IXRARIX.BaseDesigner.Drawing.Text;

namespace LANVATIA.Cloud.CloudJson.v1_DesignAPI {
	
	public class CreationFactoryV1 : ICreationDTOFactory {
		/// <summary>
		/// Default creation-software label that ConvertProductLocation writes into every product
		/// location. CreateContainer's parameter of the same name hides this constant inside that
		/// method, so there the name means the supplied Version.
		/// </summary>
		private const string vcVersion = "Visual Controls";
		
		/// <summary>
		/// Builds the container in one pass over the project info. tempPath is needed for risers
		/// and for re-encoding images, and createImageData decides whether background and riser
		/// bytes are produced at all.
		/// </summary>
		public ICreationContainer CreateContainer(IXRARIX.BaseDesigner.Cloud.ProjectInfo info, Guid siteId, string tempPath, bool createImageData, Version vcVersion) {
			CloudCreateV1 dataObject = new CloudCreateV1();

			ProjectCreationDto projInfo = ConvertProjectInfo(info.Properties, siteId,vcVersion);
			dataObject.Project = new BaseCloudEntity(projInfo, info.Properties.Id);
			
			Guid projectID = info.Properties.Id;
			
			foreach (ProductDefinitionInfo def in info.ProductDefinitions) {
				var prodDef = ConvertManyProductDefinition(def, projectID, siteId);
				dataObject.ProductDefinitions.Add(new BaseCloudEntity(prodDef));
			}

			foreach (DesignInfo set in info.Designs) {
				var dwg = CreateManyDrawing(set, projectID, siteId);
				dataObject.Designs.Add(new BaseCloudEntity(dwg));
			}

			foreach (var image in info.DesignBackgrounds) {
				var img = ConvertImage(image,  projectID, createImageData, tempPath);
				dataObject.Backgrounds.Add(new BaseCloudEntity(img));
			}

			dataObject.SkippedSelfCrossingRooms = info.SelfCrossingRoomsSkipped;

			// Room records repeat an Id across designs, one record per design, so they are grouped
			// by Id and each group becomes one room entity carrying its per-design polygons.
			var grpRooms = info.DesignRooms.GroupBy(x =>x.Id);
			foreach (var rm in grpRooms) {
				var room = ConvertManyRoom(rm.ToList(), projectID, siteId);
				dataObject.Rooms.Add(new BaseCloudEntity(room));
			}

			foreach (var insert in info.DesignProductInserts) {
				// A product location whose definition id matches no product definition is dropped
				// here, so it gets neither an entity nor a hash.
				var product = info.ProductDefinitions.Where(x => x.Id == insert.Definition).FirstOrDefault();
				if (product != null) {
					var prod = ConvertManyProductLocation(insert, product, projectID);
					dataObject.ProductLocations.Add(new BaseCloudEntity(prod));
				}
			}

			// Converts wire kind to something that can be compared
			// because it is not available on the connection.
			var wireRules = info.ProductDefinitions.Where(x => x.Type == ObjectType.Wire);
			Dictionary<Guid, IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire> wireTypes = new Dictionary<Guid, IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire>();
			foreach (var wr in wireRules) {
				if (wr.WireConnectionRules != null && wr.WireConnectionRules.Count > 0) {
					// Only the first rule's key is taken as the wire's type. Wires with null or
					// empty rules fall back to the user-created type, as their definitions do.
					wireTypes[wr.Id] = wr.WireConnectionRules.First().Key;
				} else {
					wireTypes[wr.Id] = IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.Generic;
				}
			}
		
			List<ToConnectionInfo> fails = new List<ToConnectionInfo>();
			// Necessary to work since there is no indicator on the connection entity, only the product
			foreach (var node in info.Connections) {
				// Both endpoint locations must be found among the inserts, or the node goes to
				// fails and no connection is emitted. The definition lookups below may still yield
				// null, and NodeConverterWorker treats that as a definition without rules.
				ProductLocationInfo fromPL = info.DesignProductInserts.Where(x => x.Id == node.FromProductLocationId).FirstOrDefault();
				ProductLocationInfo toPL = info.DesignProductInserts.Where(x => x.Id == node.ToProductLocationId).FirstOrDefault();

				if (fromPL != null && toPL != null) {
					ProductDefinitionInfo fromProdDef = info.ProductDefinitions.Where(x => x.Id == fromPL.Definition).FirstOrDefault();
					ProductDefinitionInfo toProdDef = info.ProductDefinitions.Where(x => x.Id == toPL.Definition).FirstOrDefault();

					var connection = NodeConverterWorker(node, fromProdDef, toProdDef, wireTypes);
					if (connection != null) {
						// Connections are grouped under the from product location id, so a
						// location with several outgoing wires holds a list. CreateHashes later
						// appends that list's hash to the location's own hash.
						if (dataObject.Connections.ContainsKey(node.FromProductLocationId)) {
							dataObject.Connections[node.FromProductLocationId].Add(new BaseCloudEntity(connection));
						} else {
							dataObject.Connections[node.FromProductLocationId] = new List<BaseCloudEntity>() { new BaseCloudEntity(connection) };
						}
					}

				} else {
					fails.Add(node);
				}
			}

			// Add all drawables
			foreach (var keyValue in info.Drawables) {
				// Each design's entities become one drawable per entity, with arcs kept as arcs
				// and the hidden flag taken from the entity and the design's hidden layers.
				var drawables = ConvertBackgroundLineWork(keyValue.Value, keyValue.Key, info);
				foreach (var drawable in drawables) {
					dataObject.Drawables.Add(new BaseDesignEntity(drawable));
				}
			}

			// Risers are handled only when a temp path is given. When createImageData is false the
			// dictionary stays empty, so the loop below adds no riser.
			if (info.Risers != null && !string.IsNullOrEmpty(tempPath)) {
				var dic = new System.Collections.Concurrent.ConcurrentDictionary<Guid, byte[]>();
				if (createImageData) {
					// Images render in parallel, hence the concurrent dictionary. A riser whose
					// render throws gets a null filename and no dictionary entry, so the loop
					// below leaves it out of the container.
					Parallel.ForEach<RiserInfo>(info.Risers, (riser) => {
						try {
							var stream = CreateRoomRiserPages.CreateRiserImageDataGDI(riser.Riser);
							dic[riser.Id] = stream;
							// The detail number plus ".png" becomes the riser filename, which
							// Path.GetFileName below turns into the upload name.
							riser.Filename = riser.Riser.detailNum + ".png";
						} catch (Exception) {
							riser.Filename = null;
						}
					});
				}

				foreach (var dwg in info.Risers) {
					byte[] stream;
					if (dic.TryGetValue(dwg.Id, out stream)) {
						var riDto = new RiserCreationDTO() {
							SiteID = siteId,
							Id = dwg.Id,
							ProjectId = projectID,
							Name = dwg.Name,
							AssociatedProductLocations = dwg.AssociatedProductInserts.ToArray(),
							AssociatedRooms = dwg.AssociatedRooms.ToArray(),
							Parameter = new UploadFileParameter(stream, Path.GetFileName(dwg.Filename), "application/pdf"),
						};

						dataObject.Risers.Add(new BaseCloudEntity(riDto));
					}
				}
			}

			// Hashes are taken before the label rewrite below, so each product location's hash
			// covers the constant label set in ConvertProductLocation, not the versioned one.
			dataObject.CreationHashes = CreateHashes(dataObject);
			foreach(var prod in dataObject.GetProductLocations<ManyProductLocationsCreationDto>()) {
				// For a Version of 3.2.1 the label becomes the fixed prefix, a space and "3.2.1".
				prod.ProductLocation.CreationSoftware = $"Visual Controls {vcVersion.ToString()}";
			}

			return dataObject;
		}

		/// <summary>
		/// Convert a Canonical Dto to Interface Dto
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public static ManyConnectionsCreationDto GetCreationFromResponse(ConnectionCanonicalResponseDto node)
		{
			// Copies a canonical connection response back into the creation shape. The two
			// drawable parts are assigned only when non-null, otherwise keeping whatever the new
			// ConnectionCreationDto holds by default.
			ManyConnectionsCreationDto retVal = new ManyConnectionsCreationDto() {
				Id = node.Id,
				Connection = new ConnectionCreationDto() {
					ProductDefinitionId = node.ProductDefinitionId,
					FromPort = node.FromPort,
					ToPort = node.ToPort,
					ToProductLocationId = node.ToProductLocationId,
					WireKind = node.WireKind,
				}
			};
			if (node.SingleOrJumpFrom != null) {
				retVal.Connection.SingleOrJumpFrom = node.SingleOrJumpFrom;
			}
			if (node.JumpTo != null) {
				retVal.Connection.JumpTo = node.JumpTo;
			}
			return retVal;
		}

		
		/// <summary>
		/// This returns a hash for each object in the creation container.
		/// For connections, where there may be multiple at each location, the hashes is concatenated
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private static Dictionary<Guid, string> CreateHashes(CloudCreateV1 data) {
			// All entity kinds share one dictionary keyed by id, filled in this order: project,
			// designs, definitions, locations, backgrounds, rooms, drawables, risers. If an id
			// appeared in two collections, the later hash would replace the earlier one.
			var hashes = new Dictionary<Guid, string>();

			hashes[data.Project.Id] = CreateHash(data.GetProject<ProjectCreationDto>());

			foreach (var des in data.GetDesigns<ManyDesignsCreationDto>()) {
				// The Id on these DTOs is nullable, and .Value requires every design, definition,
				// location, room and drawable to carry an id.
				hashes[des.Id.Value] =  CreateHash(des);
			}

			foreach(var prod in data.GetProductDefintions<ManyProductDefinitionsCreationDto>()) {
				hashes[prod.Id.Value] =  CreateHash(prod);
			}

			foreach (var prod in data.GetProductLocations<ManyProductLocationsCreationDto>()) {
				hashes[prod.Id.Value] =  CreateHash(prod);
			}

			foreach (var bkg in data.GetBackgrounds<DesignBackgroundCreationDTO>()) {
				hashes[bkg.Id] =  CreateHash(bkg);
			}

			foreach(var r in data.GetRooms<ManyRoomsCreationDto>()) {
				hashes[r.Id.Value] = CreateHash(r);
			}

			foreach(var d in data.GetDrawables<ManyDesignDrawablesCreationDto>()) {
				hashes[d.Id.Value] = CreateHash(d);
			}

			foreach (var riser in data.GetRisers<RiserCreationDTO>()) {
				hashes[riser.Id] = CreateHash(riser);
			}
			
			foreach (var connection in data.GetConnections<ManyConnectionsCreationDto>()) {
				// A connection list's hash is appended to the hash already stored under its from
				// location id, so that value grows from 64 to 128 hex characters. A from id with
				// no stored hash gets no connection hash.
				if (hashes.ContainsKey(connection.Key)) {
					hashes[connection.Key] += CreateHash(data.Connections[connection.Key]);
				}
			}

			return hashes;
		}

		/// <summary>
		/// Serializes the value with Json.NET and hashes its UTF-8 bytes with SHA-256. Any
		/// collection other than a string is serialized element by element and the texts are joined
		/// without a separator, so a list of two connections hashes both JSON objects back to back.
		/// </summary>
		private static string CreateHash(object obj) {
			using (SHA256 sha = SHA256.Create()) {
				string ser = string.Empty;
				System.Collections.IEnumerable isSpecial = obj as System.Collections.IEnumerable;
				if (isSpecial != null && !(obj is string)) {
					foreach (object o in (obj as System.Collections.IEnumerable)) {
						ser += Newtonsoft.Json.JsonConvert.SerializeObject(o);
					}
				} else {
					ser = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
				}
				byte[] bytes = (new UTF8Encoding()).GetBytes(ser);
				
				
				// BitConverter gives dash-separated upper-case pairs, so the dashes are removed
				// and the text lowered, leaving 64 lowercase hex digits.
				var hash = BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
				return hash;
			}
		}
		
		
		/// <summary>
		/// Wraps the project info with the site id.
		/// </summary>
		private static ProjectCreationDto ConvertProjectInfo(IXRARIX.BaseDesigner.Cloud.ProjectPropertyInfo info, Guid siteID, Version vcVersion) {
			ProjectCreationDto retVal = new ProjectCreationDto {
					ProjectInfoDto = ConvertProjectInfo(info, vcVersion),
					SiteId = siteID,
				};
			return retVal;
		}

		private static ProjectInfoDto ConvertProjectInfo(IXRARIX.BaseDesigner.Cloud.ProjectPropertyInfo properties, Version vcVersion) {
			// Missing or empty text fields are filled with "unknown" by the helper, an empty title
			// becomes "projectTitle", the imperial flag picks the unit system, and the supplied
			// version is recorded as the initial upload version.
			ProjectInfoDto retVal = new ProjectInfoDto() {
				VcAgency = SiteCreationHelper.PlaceholderText(properties.Agency, "unknown"),
				CeilingHeight = properties.CeilingHeight,
				VcCreatedBy = SiteCreationHelper.PlaceholderText(properties.CreatedBy, "unknown"),
				VcLocation = SiteCreationHelper.PlaceholderText(properties.Location, "unknown"),
				PreparedFor = SiteCreationHelper.PlaceholderText(properties.PreparedFor, "unknown"),
				ProjectNumber = SiteCreationHelper.PlaceholderText(properties.ProjectNumber, "unknown"),
				ProjectUnits = properties.ImperialUnits ? ProjectUnits.Imperial : ProjectUnits.Metric,
				Summary = SiteCreationHelper.PlaceholderText(properties.Summary, "unknown"),
				Title = string.IsNullOrEmpty(properties.Title) ? "projectTitle" :  properties.Title,
				VcInitialUploadVersion = vcVersion.ToString(),
				EstimatedInstallTime = properties.StartUpTime,
			};
			return retVal;
		}

		private static ManyProductDefinitionsCreationDto ConvertManyProductDefinition(ProductDefinitionInfo aProduct, Guid projectID, Guid siteId) {
			return new ManyProductDefinitionsCreationDto() {
				Id = aProduct.Id,
				ProductDefinition = ConvertProductDefinition(aProduct, projectID, siteId)
			};
		}

		private static ProductDefinitionCreationDto ConvertProductDefinition(ProductDefinitionInfo aProduct, Guid projectID, Guid siteID) {

			// The flag is fixed to true, so definitions always take the per-port branch of
			// ConvertConnectionRules and are sent with EnforcePortOrdering set.
			bool useNewPortOrder = true;

			ProductDefinitionCreationDto retVal = new ProductDefinitionCreationDto() {
				ProjectId = projectID,
				SiteId = siteID,
				Info = new ProductDefinitionInfoPatchDto() {
					Description = string.IsNullOrEmpty(aProduct.Description) ? null : aProduct.Description,
					Label = string.IsNullOrEmpty(aProduct.Label) ? "label" : aProduct.Label,
				},
				ProductType = new ProductDefinitionTypeUpdateDto() {},
				Template = new ProductDefinitionTemplateUpdateDto() {
					Graphics = ConvertLineWork(aProduct.Symbol),
				}
			};
			
			// Wire definitions carry only a wire type, taken from the first rule key or the
			// user-created type. CreateContainer's wire-type table uses the same choice, so the
			// definition and its connections agree.
			if (aProduct.Type == ObjectType.Wire) {
				if (aProduct.WireConnectionRules != null && aProduct.WireConnectionRules.Count > 0) {
					retVal.ProductType.WireType = Convert(aProduct.WireConnectionRules.First().Key);
				} else {
					// We do this odd wire rule because right now, we have a separate type for each allowed connection
					// Even though you can theoretically start off any wire in the web app which will be reconciled between
					// them, that flow no longer works and you are stuck with whatever wiresRule you select in the iOS app.
					// At some point this will have to be redone and be more flexible and come up with more generic connection rules.
					retVal.ProductType.WireType = Convert(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.Generic);
				}
			} else if(aProduct.Type == ObjectType.Service) {
				// For services the catalog value is sent as the service name.
				retVal.ProductType.ServiceName = aProduct.Catalog;
				retVal.ProductType.Kind = Convert(aProduct.Type);
			} else {
				// Every other type gets full catalog data and a port list built from its wire
				// rules.
				retVal.ProductType.Category = aProduct.Category;
				retVal.ProductType.Brand = aProduct.Brand;
				retVal.ProductType.Catalog = aProduct.Catalog;
				retVal.ProductType.Kind = Convert(aProduct.Type);
				retVal.ProductType.IsnLightAir = aProduct.IsnLightAir;
				retVal.ProductType.IsnLightWired =  aProduct.IsnLight;

				retVal.ProductType.AllowedConnections = ConvertConnectionRules(aProduct.WireConnectionRules, useNewPortOrder);
				retVal.ProductType.EnforcePortOrdering = useNewPortOrder;
			}

			return retVal;
		}

		/// <summary>
		/// Any object type other than Service, Wire or Luminaire is sent as Control.
		/// </summary>
		private static ProductDefinitionTypeSerialization Convert(ObjectType kind) {
			switch(kind) {
						case ObjectType.Service:
							return ProductDefinitionTypeSerialization.Service;
						case ObjectType.Wire:
							return ProductDefinitionTypeSerialization.Wire;
						case ObjectType.Luminaire:
							return ProductDefinitionTypeSerialization.Luminaire;
						default:
							return ProductDefinitionTypeSerialization.Control;
					}
		}

		/// <summary>
		/// Maps the wire enum to the strings sent for wire types. Several differ from the enum
		/// names: Generic becomes "User Created", zero10 becomes "Zero-10 Dimming" and CAT5 becomes
		/// "CAT5nLight". A value with no case falls back to its enum name.
		/// </summary>
		internal static string Convert(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire wire) {
			switch (wire) {
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5:
					return "CAT5nLight";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.LowVoltage:
					return "LowVoltage";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.LineVoltage:
					return "LineVoltage";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.DALI:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.DALI);
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.zero10:
					return "Zero-10 Dimming";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5Ethernet:
					return "CAT5Ethernet";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.Modulus:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.Modulus);
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.POE:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.POE);
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.WS485:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.WS485);
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.Fiber:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.Fiber);
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.DCC2:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.DCC2);
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.DC2DC:
					return "DC2DC";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.Generic:
					return "User Created";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.InternalModulus:
					return "Internal Modulus";
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.DMX:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.DMX);
				case IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.USB:
					return nameof(IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire.USB);
				default:
					return wire.ToString();
			}
		}

		/// <summary>
		/// Each rule yields Count + 1 port slots. A LowVoltage rule with Count 2 gives three
		/// single-wire ports when order is enforced, or one port with MaxCount 3 otherwise. Ports
		/// follow the dictionary's enumeration order, the same order NodeConverterWorker sums to
		/// find port offsets. Null rules give an empty list.
		/// </summary>
		private static ICollection<ProductDefinitionPortDto> ConvertConnectionRules(Dictionary<IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire, IXRARIX.BaseDesigner.Products.WireConnectionRule> rules, bool enforceOrder) {
			var ports = new List<ProductDefinitionPortDto>();

			if (rules != null) {

				foreach (var rule in rules) {
					
					if (enforceOrder) {
						// The <= bound runs Count + 1 times, matching MaxCount in the other
						// branch.
						for (int i = 0; i <= rule.Value.Count; i++) {
							ProductDefinitionPortDto port = new ProductDefinitionPortDto() {

								WireTypes = new List<string>() { Convert(rule.Key) },
							};
							ports.Add(port);
						}
					} else {

						ProductDefinitionPortDto port = new ProductDefinitionPortDto() {
							WireTypes = new List<string>() { Convert(rule.Key) },
							MaxCount = rule.Value.Count + 1,
						};
						ports.Add(port);
					}
				}
			}

			return ports;
		}

		#region Graphics Converter
		/// <summary>
		/// Returns a collection of Graphics (classes) for each primitive in the interface object
		/// 
		/// A drawable is not in the interface, 1 drawable = 1 graphic, but a product symbol == X graphics
		/// </summary>
		/// <param name="ents"></param>
		/// <returns></returns>
		private static ICollection<GraphicDto> ConvertLineWork(ICollection<Entity> ents) {
			// Product symbols go through here with maintainArcs false, so their arcs are flattened
			// and revision clouds are drawn as plain polylines.
			var retVal = new List<GraphicDto>();

			foreach (var ent in ents) {
				retVal.AddRange(ConvertLineWork(ent));
			}

			return retVal;
		}

		/// <summary>
		/// Tests types in order: polyline (including revision clouds), text, arc, spline,
		/// rectangle. Any other entity yields an empty list. With maintainArcs the arcs and
		/// revision clouds stay arc graphics; without it arcs become closed polylines.
		/// </summary>
		private static ICollection<GraphicDto> ConvertLineWork(Entity ent, bool maintainArcs = false) {
			var retVal = new List<GraphicDto>();
			Polyline tempLine = ent as Polyline;
			
			if (tempLine != null) {

				// A revision cloud is reached only because it is also a Polyline, since this check
				// sits inside the polyline branch.
				if (ent is RevisionCloud && maintainArcs) {
					// Take all the arcs and write them out as boundaries
					var cloud = (ent as RevisionCloud);
					foreach (var v in cloud.Cloud) {
						retVal.Add(ConvertArc(v));
					}
					return retVal;
				}

				retVal.Add(ConvertLine( tempLine as Polyline));
			} else {
				Text txt = ent as Text;
				if (txt != null) {
					retVal.Add(ConvertText(txt));
				} else {
					var arc = ent as Arc;
					if (arc != null) {
						if (maintainArcs) {
							retVal.Add(ConvertArc(arc));
						} else {
							// The arc is replaced by a closed polyline built from GetVertices(24)
							// with the arc's colour, fill and style, so ConvertLine may still turn
							// a filled arc into a wipeout.
							Polyline line = new Polyline(-1, arc.GetVertices(24), true) { Color = arc.Color, Fill = arc.Fill, Style = arc.Style };
							retVal.Add(ConvertLine(line));
						}
					} else {
						var spline = ent as Spline;
						if (spline != null) {
							retVal.Add(ConvertSpline(spline));
						} else {
							var rect = ent as IXRARIX.BaseDesigner.Drawing.Rectangle;
							if (rect != null) {
								// Rectangles become closed polylines whatever maintainArcs is.
								Polyline line = new Polyline(-1, rect.GetVertices(), true) { Color = rect.Color, Fill = rect.Fill, Style = rect.Style };
								retVal.Add(ConvertLine(line));
							}
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Only a closed polyline whose fill has a solid colour with non-zero alpha becomes a
		/// wipeout. Anything else, including an open filled line, becomes a line string without
		/// fill.
		/// </summary>
		private static GraphicDto ConvertLine(Polyline line) {
			FillStyle fill = line.Fill;
			if (fill.hasFill) {
				if (fill.Solid.A > 0 && line.Closed) {
					// If it needs or wants a fill, draw it as a wipeout. Avoid a lot of mapping issues
					var boundary = new List<Vector3>(line.Vertices);
					// The wipeout boundary must end where it starts, so vertices A, B, C become A,
					// B, C, A. At least one vertex is required, or the index access throws.
					if (!boundary[boundary.Count - 1].Equals(boundary[0])) {
						boundary.Add(boundary[0]);
					}
					return new GraphicDto() {
						Case = GraphicSerialization.Wipeout,
						Boundary = ConvertVertices2D(boundary),
						Stroke = Convert(line.Style,line.Color),
						FillColor = ConvertFill(line.Fill),
					};
				}
			
			}
			// Otherwise draw it as a boundary
			return new GraphicDto() {
				Case = GraphicSerialization.LineString,
				Boundary = ConvertVertices2D(line.Vertices),
				Stroke = Convert(line.Style, line.Color),
			};
		}

		private static GraphicDto ConvertText(Text txt) {
			if (txt == null) {
				return null;
			}

			return new GraphicDto() {
				Case = GraphicSerialization.Text,
				StartPoint = ConvertVertices(txt.Basepoint),
				FillColor = ConvertFill(txt.Fill),
				HorizontalAlignment = Convert(txt.HorizontalAlignment),
				VerticalAlignment = Convert(txt.VerticalAlignment),
				//Added for multiline support
				Font = txt.Font.Name,
				FontSize = txt.Font.Size,
				Text = DoMultilineText(txt) ? TextBoundsHelper.GetTextLines(txt) : txt.Content,
				TextColor = Convert(txt.Color),
			};
		}

		/// <summary>
		/// One shared lookup instance serves every text conversion.
		/// </summary>
		static TextBoundsLookup TextBoundsHelper = new TextBoundsLookup();
		/// <summary>
		/// Text counts as multiline when it has a positive width or contains Environment.NewLine or
		/// a bare "\n". ConvertText then sends the lines from TextBoundsHelper instead of the raw
		/// content.
		/// </summary>
		private static bool DoMultilineText(Text txt) {
			if (txt.Width > 0) {
				return true;
			}

			if (txt.Content != null) {
				if (txt.Content.Contains(Environment.NewLine) || txt.Content.Contains("\n")) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Provides the ability to add text directly from hidden text sources
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		private static GraphicDto ConvertText(TextInfo txt) {
			// Returns null for missing text or content, which leaves a wire end without cap text.
			if (txt == null || txt.Content == null) {
				return null;
			}

			var font = txt.Font;

			if (font == null) {
				// Without a font, Arial at size 0.5 is used.
				font = new Font("Arial", 0.5f);
			}
			return new GraphicDto() {
				Case = GraphicSerialization.Text,
				StartPoint = ConvertVertices(txt.Basepoint),
				FillColor = ConvertFill(txt.Fill),
				HorizontalAlignment = Convert(txt.HorizontalAlignment),
				VerticalAlignment = Convert(txt.VerticalAlignment),
				Font = font.Name,
				FontSize = font.Size,
				Text = txt.Content,
				TextColor = Convert(txt.Color),
			};
		}

		/// <summary>
		/// The knots also go through the 2D vertex converter, so only their X and Y survive. A null
		/// spline yields null.
		/// </summary>
		private static GraphicDto ConvertSpline(Spline spline) {
			if (spline == null) {
				return null;
			}
			return new GraphicDto() {
				Case = GraphicSerialization.Spline,
				Stroke = Convert(spline.Style, spline.Color),
				Spline = new BSplineDto() {
					ControlPoints = ConvertVertices2D(spline.ControlPoints),
					Knots = ConvertVertices2D(spline.Knots),
				},
			};
		}

		/// <summary>
		/// Provides the ability to add splines directly from hidden spline sources
		/// </summary>
		/// <param name="spline"></param>
		/// <returns></returns>
		private static GraphicDto ConvertSpline(SplineInfo spline) {
			if (spline == null) {
				return null;
			}
			return new GraphicDto() {
				Case = GraphicSerialization.Spline,
				Stroke = Convert(spline.Style, spline.Color),
				Spline = new BSplineDto() {
					ControlPoints = ConvertVertices2D(spline.ControlPoints),
					Knots = ConvertVertices2D(spline.Knots),
				},
			};
		}

		/// <summary>
		/// Arcs are always sent counter-clockwise around the base point. A fill is added only when
		/// the arc is a full circle whose solid fill colour has non-zero alpha.
		/// </summary>
		private static GraphicDto ConvertArc(Arc ent) {
			var dTO = new GraphicDto() {
				Case = GraphicSerialization.Arc,
				Radius = ent.Radius,
				StartAngle = ent.StartAngle,
				EndAngle = ent.EndAngle,
				Direction = ArcDirection.CounterClockwise,
				Stroke = Convert(ent.Style, ent.Color),
				ArcCenter = ConvertVertices(ent.Basepoint),
			};
			if (ent.Fill.hasFill) {
				FillStyle fill = ent.Fill;
				if (fill.Solid.A > 0 && ent.IsCircle()) {
					dTO.FillColor = ConvertFill(ent.Fill);
				}
			}
			return dTO;
		}

		/// <summary>
		/// Only Center and Right are mapped; every other value is sent as Left.
		/// </summary>
		private static TextHorizontalAlignment Convert(IXRARIX.BaseDesigner.Drawing.Text.HAlign hAlign) {
			switch (hAlign) {
				case HAlign.Center:
					return TextHorizontalAlignment.Center;
				case HAlign.Right:
					return TextHorizontalAlignment.Right;
				default:
					return TextHorizontalAlignment.Left;
			}
		}

		/// <summary>
		/// Only Center and Bottom are mapped; every other value is sent as Top.
		/// </summary>
		private static TextVerticalAlignment Convert(IXRARIX.BaseDesigner.Drawing.Text.VAlign hAlign) {
			switch (hAlign) {
				case VAlign.Center:
					return TextVerticalAlignment.Center;
				case VAlign.Bottom:
					return TextVerticalAlignment.Bottom;
				default:
					return TextVerticalAlignment.Top;
			}
		}

		/// <summary>
		/// Copies the four channels one to one.
		/// </summary>
		private static Color Convert(System.Drawing.Color color) {
			return new Color() {
				Alpha = color.A,
				Red = color.R,
				Blue = color.B,
				Green = color.G,
			};
		}

		/// <summary>
		/// No fill gives null. A fill whose solid colour is all zero, meaning transparent black, is
		/// sent as opaque white (255, 255, 255, 255). Any other solid colour is sent as is.
		/// </summary>
		private static Color ConvertFill(FillStyle fill) {
			if (fill.hasFill) {
				if (fill.Solid.A == 0 && fill.Solid.R == 0 && fill.Solid.G == 0 && fill.Solid.B == 0) {
					return new Color() {
						Alpha = 255,
						Red = 255,
						Blue = 255,
						Green = 255,
					};
				} else {
					return Convert(fill.Solid);
				}
			}
			return null;
		}

		/// <summary>
		/// The stroke width is at least 1: a thickness of 0 or 0.5 becomes 1, while 3 stays 3.
		/// </summary>
		private static StrokeDto Convert(LineStyle style, System.Drawing.Color color) {
			return new StrokeDto() {
				Color = Convert(color),
				Width = System.Math.Max(1, style.Thickness),
				Style = style.Style,
			};
		}


		/// <summary>
		/// Keeps X and Y and drops Z.
		/// </summary>
		private static ICollection<DesignVector2> ConvertVertices2D(IList<Vector3> pts) {
			var retVal = new List<DesignVector2>();
			foreach (var pt in pts) {
				retVal.Add(new DesignVector2() {
					X = pt.X,
					Y = pt.Y,
				});
			}
			return retVal;
		}

		private static DesignVector3 ConvertVertices(Vector3 pt) {
			return new DesignVector3() {
				X = pt.X,
				Y = pt.Y,
				Z = pt.Z,
			};
		}

		private static ICollection<DesignVector3> ConvertVertices(IList<Vector3> pts) {
			var retVal = new List<DesignVector3>();
			foreach (var pt in pts) {
				retVal.Add(ConvertVertices(pt));
			}
			return retVal;
		}
		#endregion

		#region Drawing Converter
		/// <summary>
		/// Pairs the design DTO with the design's id for the many-designs collection.
		/// </summary>
		private static ManyDesignsCreationDto CreateManyDrawing(DesignInfo dwg, Guid projectID, Guid siteID) {
			return new ManyDesignsCreationDto {
				Design = CreateDrawing(dwg, projectID, siteID),
				Id = dwg.Id,
			};
		}

		/// <summary>
		/// A design carries only its name, hidden flag and symbol scale, plus project and site ids.
		/// </summary>
		private static DesignCreationDto CreateDrawing(DesignInfo dwg, Guid projectID, Guid siteID) {
			return new DesignCreationDto() {
				ProjectId = projectID,
				Info = new DesignInfoPatchDto() {
					Name = dwg.Name,
					Hidden = dwg.Hidden,
					SymbolScale = dwg.SymbolScale,
				},
				SiteId = siteID,
			};
		}


		/// <summary>
		/// Worker that generates the DTO from the project class
		/// </summary>
		/// <param name="img"></param>
		/// <returns></returns>
		private static DesignBackgroundCreationDTO ConvertImage(DesignDrawingInfo img, Guid projectID, bool createImageData, string tempPath) {
			// Bytes are built only when createImageData is set and the file exists. Otherwise the
			// upload parameter still gets a file name but null data.
			var imgData = createImageData && !string.IsNullOrEmpty(img.Filename) && System.IO.File.Exists(img.Filename) ? PrepareImageStream(img, tempPath) : null;

			var retVal = new DesignBackgroundCreationDTO() {
				Id = img.Id,
				ProjectId = projectID,
				DesignId = img.DesignId,
				Location = ConvertVertices(new Vector3(img.Position.X - img.Size.X * 0.5, img.Position.Y + img.Size.Y * 0.5, img.Position.Z)),
				Orientation = img.Orientation,
				Hidden = img.Hidden,
				SymbolScale = 1,
				Size = new DesignVector2() {
					X = img.Size.X,
					Y = img.Size.Y,
				},
				Parameter = new UploadFileParameter(imgData, GetImageFileName(img.Filename), "application/pdf"),
			};
			return retVal;
		}

		/// <summary>
		/// "plan.jpg" becomes "plan.png", and an empty name becomes a random name with ".png".
		/// </summary>
		static string GetImageFileName(string fileName) {
			if (string.IsNullOrEmpty(fileName)) {
				return System.IO.Path.GetRandomFileName() + ".png";
			} else {
				return System.IO.Path.GetFileNameWithoutExtension(fileName) + ".png";
			}
		}

		/// <summary>
		/// Resizes large images and converts any non PNG.
		///
		/// This was previously done on the teamdesigner stack as it would lock the UI thread for
		/// small amounts of time, but due to CodeSource, this is now done here so we can parallelize the image processing
		/// and while that costs more compute time, this results in overall faster creation times
		/// </summary>
		/// <param name="img"></param>
		/// <param name="tempDir"></param>
		/// <returns></returns>
		private static byte[] PrepareImageStream(DesignDrawingInfo img, string tempDir) {
			// Three file paths: a file over 4000 on either side is fitted to 4000 and re-encoded
			// as PNG, a smaller non-PNG file is re-encoded as PNG, and a PNG is read as is.
			// Re-encoding goes through a random file in tempDir that is deleted after reading. The
			// extension test ignores case, so "x.Png" is read directly. Without a file or an
			// in-memory image the method throws.
			if (img == null) {
				return null;
			}

			if(!string.IsNullOrEmpty(img.Filename) && File.Exists(img.Filename)) {
				var size = ImageHelper.GetDimensions(img.Filename);
				if(size.Width > 4000 || size.Height > 4000) {
					using (var bitmap = new Bitmap(img.Filename)) {
						using (var fitted = ImageHelper.FitImage(bitmap, 4000)) {
							var tmplocation = Path.Combine(tempDir, Path.GetRandomFileName());
							fitted.Save(tmplocation, System.Drawing.Imaging.ImageFormat.Png);
							var bytes = File.ReadAllBytes(tmplocation);
							FileIO.DeleteFile(tmplocation);
							return bytes;
						}
					}
				} else {
					if (Path.GetExtension(img.Filename).ToUpperInvariant() != ".PNG") {
						using (var bitmap = new Bitmap(img.Filename)) {
							var tmplocation = Path.Combine(tempDir, Path.GetRandomFileName());
							bitmap.Save(tmplocation, System.Drawing.Imaging.ImageFormat.Png);
							var bytes = File.ReadAllBytes(tmplocation);
							FileIO.DeleteFile(tmplocation);
							return bytes;
						}
					} else {
						return File.ReadAllBytes(img.Filename);
					}
				}
			} else if(img.Image != null) {
				// An in-memory image is copied into a new bitmap, fitted when oversized, then
				// saved to a temp file and read back.
				Bitmap bitmap = new Bitmap(img.Image);
				if (bitmap.Width > 4000 || bitmap.Height > 4000) {
					bitmap = ImageHelper.FitImage(bitmap, 4000);
				}
				var tmplocation = Path.Combine(tempDir, Path.GetRandomFileName());
				bitmap.Save(tmplocation);
				var bytes = File.ReadAllBytes(tmplocation);
				bitmap.Dispose();
				FileIO.DeleteFile(tmplocation);
				return bytes;
			} else {
				throw new Exception($"Unable to convert image for upload: {img.Filename} {img.Id}");
			}
		}

		/// <summary>
		/// Converts a product location to a product location DTO
		/// </summary>
		/// <param name="aLocation"></param>
		/// <param name="aProduct"></param>
		/// <returns></returns>
		private static ManyProductLocationsCreationDto ConvertManyProductLocation(ProductLocationInfo aLocation, ProductDefinitionInfo aProduct, Guid projectID) {
			return new ManyProductLocationsCreationDto() {
				Id = aLocation.Id,
				ProductLocation = ConvertProductLocation(aLocation, aProduct, projectID)
			};
		}
		
		/// <summary>
		/// A null or empty label becomes "NA", and a label over 300 characters is cut to 300 by the
		/// helper. CreationSoftware gets the class constant here, and CreateContainer replaces it
		/// after hashing.
		/// </summary>
		private static ProductLocationCreationDto ConvertProductLocation(ProductLocationInfo aLocation, ProductDefinitionInfo aProduct, Guid projectID) {
			// Products may come from the designer without a label, so a default is used here.
			string label = aProduct.Label;
			if (label == null) {
				label = "NA";
			}
			if (label.Length < 1) {
				label = "NA";
			}
			else if(label.Length > 300) {
				label = IXRARIX.Common.StringHelper.TruncateLongString(label, 300);
			}

			ProductLocationCreationDto retVal = new ProductLocationCreationDto {
				Info = new ProductLocationInfoPatchDto() {
					Label = label,
					Description = aProduct.Description,
					Tag = aLocation.Tag,
					SwitchLeg = aLocation.SwitchZone,
					VcUniqueId = aLocation.VCUniqueID,
					Hidden = aLocation.Hidden,
				},
				DesignId = aLocation.DesignId,
				Location = ConvertVertices(aLocation.Position),
				ProductDefinitionId = aLocation.Definition,
				Orientation = new QuaternionDto() {
					X = aLocation.Orientation.X,
					Y = aLocation.Orientation.Y,
					Z = aLocation.Orientation.Z,
					W = aLocation.Orientation.W,
				},
				CreationSoftware = CreationFactoryV1.vcVersion,
			};
			return retVal;
		}

		/// <summary>
		/// Rooms are 1 to many to drawings so here we take the version
		/// agnostic room and convert it
		/// </summary>
		/// <param name="rooms"></param>
		/// <returns></returns>
		private static ManyRoomsCreationDto ConvertManyRoom(List<RoomInfo> rooms, Guid projectID, Guid siteID) {
			// Each group from CreateContainer has at least one record, so First succeeds and
			// supplies the room id.
			return new ManyRoomsCreationDto {
				Id = rooms.First().Id,
				Room = ConvertRoom(rooms, projectID, siteID),
			};
		}

		/// <summary>
		/// Height, name and hidden flag come from the group's first record; the other records add
		/// only polygons. For a room in designs D1 and D2 there are two entries, each with its own
		/// Polygon, and both entries' Polygons hold the two shapes.
		/// </summary>
		private static RoomCreationDto ConvertRoom(List<RoomInfo> rooms, Guid projectID, Guid siteGuid) {
			var first = rooms.First();
			var retVal = new RoomCreationDto() {
				ProjectId = projectID,
				SiteId = siteGuid,
				Info = new RoomInfoPatchDto() {
					CeilingHeight = first.Height,
					Name = first.Name,
					Hidden = first.Hidden,
				},
			};
			retVal.PerDesignProperties = new Dictionary<string, RoomPerDesignPropertiesDto>();

			var polys = new List<ICollection<DesignVector2>>();
			foreach (var room in rooms) {
				var poly = ConvertVertices2D(room.Vertices);
				polys.Add(poly);

				var roomDesign = new RoomPerDesignPropertiesDto() {
					Polygon = poly,
				};

				// Entries are keyed by design id text, so two records for one design keep only the
				// later Polygon, although both shapes stay in the shared list.
				retVal.PerDesignProperties[room.DesignId.ToString()] = roomDesign;
			}

			// Add the polys to each location
			foreach (var x in retVal.PerDesignProperties.Values) {
				// Every entry gets a reference to the same list of all the room's polygons.
				x.Polygons = polys;
			}

			return retVal;

		}

		// The most unclear operation in this entire thing
		// Yes, that makes it the hardest to work with
		private static List<ManyDesignDrawablesCreationDto> ConvertBackgroundLineWork(ICollection<Entity> ents, Guid designId, IXRARIX.BaseDesigner.Cloud.ProjectInfo info) {
			var retVal = new List<ManyDesignDrawablesCreationDto>();

			foreach (var ent in ents) {
				bool hidden = false;
				// An entity is hidden when it is not visible or its layer is listed among this
				// design's hidden layers. A design with no hidden-layer entry hides nothing by
				// layer.
				if (!ent.Visible || (info.HiddenLayers != null && info.HiddenLayers.ContainsKey(designId) && info.HiddenLayers[designId].Contains(ent.Layer))) {
					hidden = true;
				}

				// The drawable takes the entity's Guid as its id. Its graphics keep arcs, and it
				// is placed at the origin with an all-zero quaternion.
				retVal.Add(new ManyDesignDrawablesCreationDto() {
					Id = ent.Guid,
					DesignDrawable = new DesignDrawableCreationDto() {
						DesignId = designId,
						Graphics = ConvertLineWork(ent, true),
						BasePoint = ConvertVertices(new Vector3()),
						Orientation = new QuaternionDto() {
							W = 0,
							X = 0,
							Y = 0,
							Z = 0,
						},
						Hidden = hidden,
					}
				});
			}
			return retVal;
		}
		#endregion

		#region Connections

		/// <summary>
		/// Works out the from and to port indices. node.WireProductId must be a key of wireTypes,
		/// meaning a product definition of type Wire, or the lookups throw.
		/// </summary>
		private static ManyConnectionsCreationDto NodeConverterWorker(ToConnectionInfo node, ProductDefinitionInfo fromProdDef, ProductDefinitionInfo toProdDef, Dictionary<Guid, IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire> wireTypes) {
			int fromPortOffset = 0;

			if (fromProdDef != null && fromProdDef.WireConnectionRules != null) {
				foreach (var rule in fromProdDef.WireConnectionRules) {
					// The from port is the sum of (rule count + 1) for every wire rule listed
					// before this connection's wire type, plus the node's port number. For
					// example, rules {LowVoltage: 2, DALI: 1} with a DALI wire give an offset of
					// 3. A wire product without rules is indexed as the user-created type.
					if (rule.Key == wireTypes[node.WireProductId]) {
						break;
					}

					fromPortOffset += rule.Value.Count + 1;
				}
			}

			// toPort is the target's rule count for this wire (1 when the wire or the rules are
			// missing) plus the slots of rules listed before it. With target rules {LowVoltage: 2,
			// DALI: 1}, a DALI wire gives 1 + 3 = 4 and a LowVoltage wire gives 2 + 0 = 2. A wire
			// absent from the rules sums every rule: {LowVoltage: 2} with DALI gives 1 + 3 = 4.
			int toPortOffset = 0, holder = 1;
			var wire = wireTypes[node.WireProductId];
			if (toProdDef != null && toProdDef.WireConnectionRules != null) {
				if (toProdDef.WireConnectionRules.ContainsKey(wire)) {
					holder = toProdDef.WireConnectionRules[wire].Count;
				}

				foreach (var rule in toProdDef.WireConnectionRules) {
					if (rule.Key == wireTypes[node.WireProductId]) {
						break;
					}

					toPortOffset += rule.Value.Count + 1;
				}
			}

			holder += toPortOffset;

			// One is subtracted and the result clamped at 0. PortNumber 2 with offset 3 gives 4,
			// and PortNumber 0 with offset 0 gives 0 instead of -1.
			int fromPort = System.Math.Max(0, node.PortNumber + fromPortOffset - 1);
			return ConvertConnection(node, fromPort, holder);
		}

		private static ManyConnectionsCreationDto ConvertConnection(ToConnectionInfo node, int fromPort, int toPort) {
			// A wire is one-way only when it has no start cap text, no end cap text and no end
			// spline; any one of them makes it two-way. StartSpline is read for its hidden flag,
			// so it must not be null.
			bool isOneWay = node.StartCapText == null && node.EndCapText == null && node.EndSpline == null;

			var retVal = new ManyConnectionsCreationDto() {
				Id = node.Id,
				Connection = new ConnectionCreationDto() {
					ProductDefinitionId = node.WireProductId,
					FromPort = fromPort,
					ToPort = toPort,
					ToProductLocationId = node.ToProductLocationId,
					WireKind = isOneWay ? WireKindSerialization.OneWay : WireKindSerialization.TwoWay,
					SingleOrJumpFrom = new WireDrawableDto() {
						Spline = ConvertSpline(node.StartSpline),
						EndCapText = ConvertText(node.StartCapText),
						Hidden = node.StartSpline.Hidden,
					},
				},
			};
			// The jump-to drawable is added only for wires with an end spline.
			if (node.EndSpline != null) {
				retVal.Connection.JumpTo = new WireDrawableDto() {
					Spline = ConvertSpline(node.EndSpline),
					EndCapText = ConvertText(node.EndCapText),
					Hidden = node.EndSpline.Hidden,
				};
			}
			return retVal;
		}

		#endregion
	}
}
