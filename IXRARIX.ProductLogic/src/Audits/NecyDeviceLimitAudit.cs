/*
 * Flags gateway placements whose counted nLight devices exceed a per-placement limit. Logic walks
 * the placements of every gateway definition, asks GetGatewayDeviceCount for the load and
 * GetMaxNecyDevices for the limit, and adds a warning when the load is greater. The load adds
 * device counts along the wired CAT5 run to the network sizes of products in rooms assigned to
 * access points or radios. GetAllLinkedProducts resolves those rooms through radioAssignments and
 * roomProducts. The limit depends on the gateway type and, for the air variant, on which
 * replacement placement it lies nearest to.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
	/// <summary>
	/// Holds the project data given at construction and runs Logic on it each time PerformAudit is
	/// called.
	/// </summary>
	public class NecyDeviceLimitAudit : Audit
	{
		private IEnumerable<ProductInformation> productDefinitions;

		private IEnumerable<Edge> connections;

		private IEnumerable<ProductLocation> productLocations;

		/// <summary>
		/// Maps an access point or radio placement ID to the IDs of rooms assigned to it; only
		/// GetAllLinkedProducts reads it.
		/// </summary>
		private Dictionary<Guid, List<Guid>> radioAssignments;

		/// <summary>
		/// Products placed in each room; assigned rooms are matched to these keys by ID, not by key
		/// identity.
		/// </summary>
		private Dictionary<Room, IEnumerable<ProductLocation>> roomProducts;

		public NecyDeviceLimitAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations, Dictionary<Guid, List<Guid>> radioAssignments, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
		{
			Info = new AuditMetaData
			{
				Name = "nECY Device Limit Audit",
				Description = "Check that the number of nLight devices on each nECY device does not exceed the maximum.",
				Category = AuditMetaData.Kind.nLight
			};
			Requirements.HasConnections = true;
			Requirements.HasNlight = true;
			Requirements.HasNetworkDevices = true;
			this.connections = connections;
			this.productDefinitions = productDefinitions;
			this.productLocations = productLocations;
			this.roomProducts = roomProducts;
			this.radioAssignments = radioAssignments;
		}

		public override List<AuditMessage> PerformAudit()
		{
			base.PerformAudit();
			// Messages is replaced rather than appended to, so each run reports only its own
			// findings, and metadata is added once the list is built.
			Messages = Logic(productDefinitions, connections, productLocations, radioAssignments, roomProducts);
			AddMetaDataToMessages();
			return Messages;
		}

		internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, IEnumerable<ProductLocation> productLocations, Dictionary<Guid, List<Guid>> radioAssignments, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
		{
			List<AuditMessage> messages = new List<AuditMessage>();
			// Any null input throws before work begins; empty collections are accepted and yield
			// no messages.
			if (productDefinitions == null || productLocations == null || roomProducts == null || radioAssignments == null || connections == null)
			{
				throw new ArgumentNullException();
			}
			ProductInformation[] gateways = productDefinitions.Where(x => x.IsGateway()).ToArray();
			foreach (ProductInformation gateway in gateways)
			{
				IEnumerable<ProductLocation> gatewayLocations = productLocations.Where(x => x.ProductID == gateway.ID);
				if (gatewayLocations != null)
				{
					foreach (ProductLocation location in gatewayLocations)
					{
						int deviceCount = GetGatewayDeviceCount(location, productDefinitions, productLocations, connections, radioAssignments, roomProducts);
						int maxDevices = GetMaxNecyDevices(location, productDefinitions, productLocations);
						// Only the nECY Air variant gets the firm wording; other gateways get a
						// recommendation, though both are raised as Warning.
						bool isRecommendation = true;
						if (gateway.IsNecyAir())
						{
							isRecommendation = false;
						}
						// The test is strictly greater: with a limit of 150, a count of 150 passes
						// and 151 is reported.
						if (deviceCount > maxDevices)
						{
							AuditMessage message = new AuditMessage(string.Format("{0} {1} devices {2}", isRecommendation ? "It is recommended to not have over" : "This nECY cannot have over", maxDevices, isRecommendation ? "connected to each nECY" : "connected to it"), new List<Entity> { location });
							message.Type = AuditMessage.MessageType.Warning;
							message.Description = string.Format("nECY has over {0} devices", maxDevices);
							messages.Add(message);
						}
					}
				}
			}
			return messages;
		}

		/// <summary>
		/// Collects the products of every room assigned to the given placement ID. A null argument,
		/// an unknown ID or a room ID with no matching key contributes nothing, so the result is
		/// empty rather than null; a room listed twice adds its products twice.
		/// </summary>
		public static IEnumerable<ProductLocation> GetAllLinkedProducts(Guid radio, IEnumerable<ProductLocation> productLocations, Dictionary<Guid, List<Guid>> radioAssignments, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
		{
			List<ProductLocation> linkedProducts = new List<ProductLocation>();
			if (productLocations != null && radioAssignments != null && roomProducts != null && radioAssignments.ContainsKey(radio))
			{
				foreach (Guid roomId in radioAssignments[radio])
				{
					// Rooms are found by a linear scan of the keys by ID, so each lookup grows
					// with the number of rooms.
					Room room = roomProducts.Keys.Where(x => x.ID == roomId).FirstOrDefault();
					if (room != null && roomProducts.ContainsKey(room))
					{
						linkedProducts.AddRange(roomProducts[room]);
					}
				}
			}
			return linkedProducts;
		}

		/// <summary>
		/// Returns the number of devices connected to an nECY device, 0 if the ProductLocation is null
		/// </summary>
		public static int GetGatewayDeviceCount(ProductLocation insert, IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations, IEnumerable<Edge> connections, Dictionary<Guid, List<Guid>> radioAssignments, Dictionary<Room, IEnumerable<ProductLocation>> roomProduct)
		{
			int count = 0;
			if (insert == null)
			{
				return count;
			}
			// In the wired part, only the first CAT5 edge touching the placement is used to find
			// its run, and every product on that run adds its DeviceCount; with no CAT5 wire
			// definition this part adds nothing.
			ProductInformation cat5Wire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5);
			if (cat5Wire != null)
			{
				Edge edge = connections.Where(x => (x.From.ID == insert.ID || x.To.ID == insert.ID) && x.WireDefinition == cat5Wire.ID).FirstOrDefault();
				if (edge != null)
				{
					ProductLocation[] runProducts = Edge.GetRunProducts(Edge.GetNodeRun(edge, connections, false));
					foreach (ProductLocation vertex in runProducts)
					{
						ProductInformation definition = productDefinitions.Where(x => x.ID == vertex.ProductID).FirstOrDefault();
						if (definition != null)
						{
							count += definition.DeviceCount();
						}
					}
				}
			}
			ProductInformation airWire = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.LowVoltage);
			// In the wireless part, an access point placement counts what is in its own assigned
			// rooms, while any other placement follows its low-voltage run and counts what is in
			// the rooms of each product on it.
			IEnumerable<ProductInformation> accessPoints = productDefinitions.Where(x => x.IsNLightAirAccessPoint());
			if (accessPoints != null)
			{
				HashSet<Guid> accessPointIds = new HashSet<Guid>();
				foreach (ProductInformation accessPoint in accessPoints)
				{
					accessPointIds.Add(accessPoint.ID);
				}
				// Network size per definition ID, 0 when the definition has no Connectivity. Add
				// throws on a repeated ID, so definition IDs must be unique.
				Dictionary<Guid, int> networkSizes = new Dictionary<Guid, int>();
				foreach (ProductInformation definition in productDefinitions)
				{
					if (definition.Connectivity != null)
					{
						networkSizes.Add(definition.ID, definition.Connectivity.NetworkSize);
					}
					else
					{
						networkSizes.Add(definition.ID, 0);
					}
				}
				if (accessPointIds.Count > 0)
				{
					if (accessPointIds.Contains(insert.ProductID))
					{
						// For example, with rooms R1 and R2 assigned to this ID, R1 holding two
						// products of network size 10 and R2 one of size 5, the count rises by 25.
						IEnumerable<ProductLocation> linkedProducts = GetAllLinkedProducts(insert.ID, productLocations, radioAssignments, roomProduct);
						if (linkedProducts != null)
						{
							foreach (ProductLocation linkedProduct in linkedProducts)
							{
								// A linked product whose definition is absent from
								// productDefinitions is skipped.
								int networkSize;
								if (networkSizes.TryGetValue(linkedProduct.ProductID, out networkSize))
								{
									count += networkSize;
								}
							}
						}
					}
					else if (airWire != null)
					{
						// Reached only for placements that are not access points, and only when a
						// low-voltage wire definition exists.
						Edge insertEdge = Edge.GetInsertEdge(insert, airWire.ID, connections);
						if (insertEdge != null)
						{
							// Each product on the low-voltage run is used as a key into
							// radioAssignments; products with no entry add nothing.
							ProductLocation[] radios = Edge.GetRunProducts(Edge.GetNodeRun(insertEdge, connections, false));
							if (radios.Count() > 0)
							{
								foreach (ProductLocation radio in radios)
								{
									IEnumerable<ProductLocation> linkedProducts = GetAllLinkedProducts(radio.ID, productLocations, radioAssignments, roomProduct);
									if (linkedProducts != null)
									{
										foreach (ProductLocation linkedProduct in linkedProducts)
										{
											int networkSize;
											if (networkSizes.TryGetValue(linkedProduct.ProductID, out networkSize))
											{
												count += networkSize;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the maximum number of nLight devices that can be connmected, -1 if Insert isn't a network device
		/// </summary>
		public static int GetMaxNecyDevices(ProductLocation insert, IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations)
		{
			// An unknown product ID gives -1, which Logic then compares against the device count.
			ProductInformation definition = productDefinitions.Where(x => x.ID == insert.ProductID).FirstOrDefault();
			if (definition == null)
			{
				return -1;
			}
			if (!definition.IsGateway())
			{
				if (definition.IsRadio())
				{
					return 750;
				}
				return -1;
			}
			if (!definition.IsNecyAir())
			{
				return 750;
			}
			// For the air variant the limit depends on the layout. Replacement and air IDs are
			// gathered from Control definitions, testing replacement first, so a product matching
			// both counts as a replacement. Without both kinds defined and placed, the limit is
			// 150.
			HashSet<Guid> replacementIds = new HashSet<Guid>();
			HashSet<Guid> airIds = new HashSet<Guid>();
			foreach (ProductInformation product in productDefinitions.Where(x => x.Kind == ProductDefinition.ProductType.Control))
			{
				if (product.IsNecyRepl())
				{
					replacementIds.Add(product.ID);
				}
				else if (product.IsNecyAir())
				{
					airIds.Add(product.ID);
				}
			}
			if (replacementIds.Count <= 0 || airIds.Count <= 0)
			{
				return 150;
			}
			HashSet<ProductLocation> airLocations = new HashSet<ProductLocation>();
			HashSet<ProductLocation> replacementLocations = new HashSet<ProductLocation>();
			foreach (ProductLocation location in productLocations)
			{
				if (airIds.Contains(location.ProductID))
				{
					airLocations.Add(location);
				}
				else if (replacementIds.Contains(location.ProductID))
				{
					replacementLocations.Add(location);
				}
			}
			if (replacementLocations.Count <= 0 || airLocations.Count <= 0)
			{
				return 150;
			}
			// Each replacement placement picks its nearest air placement by straight-line
			// distance, and ties keep the first one found because the test is strict. For example,
			// a replacement at (0,0,0) with air placements at (3,0,0) and (0,4,0) picks the first,
			// which then returns 750 while the other returns 150 unless it is nearest to another
			// replacement.
			foreach (ProductLocation replacement in replacementLocations)
			{
				ProductLocation nearest = null;
				double nearestDistance = 0d;
				foreach (ProductLocation air in airLocations)
				{
					if (nearest == null)
					{
						nearest = air;
						nearestDistance = Vector3.Distance(replacement.Position, air.Position);
					}
					else
					{
						double distance = Vector3.Distance(replacement.Position, air.Position);
						if (distance < nearestDistance)
						{
							nearest = air;
							nearestDistance = distance;
						}
					}
				}
				// This is a reference comparison, so insert must be the same instance held in
				// productLocations, not an equal copy.
				if (ReferenceEquals(nearest, insert))
				{
					return 750;
				}
			}
			return 150;
		}
	}
}
