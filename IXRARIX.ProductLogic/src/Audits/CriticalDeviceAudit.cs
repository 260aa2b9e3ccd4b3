/*
 * Checks CAT5 runs for critical and non-critical devices that are not kept apart by network-level
 * devices or CAT5 isolators. CriticalWalk recurses depth-first from each top-level CAT5 edge,
 * splitting the run into WalkSegment objects wherever it passes such a boundary. It links
 * neighbouring segments and sorts each device into critical, non-critical or other lists. Logic
 * then judges each segment together with its next segment and gathers findings into three
 * per-drawing message maps. These are emitted as mixed-run, then direct-to-network, then grouping
 * messages, and PerformAudit stamps them with Info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
	public class CriticalDeviceAudit : Audit
	{
		IEnumerable<ProductInformation> products;
		IEnumerable<Edge> connections;

		public CriticalDeviceAudit(IEnumerable<Edge> connections, IEnumerable<ProductInformation> products)
		{
			Info = new AuditMetaData
			{
				Name = "Critical Device Audit",
				Description = "Check that critical devices are properly isolated from non-critical devices.",
				Category = AuditMetaData.Kind.Emergency
			};

			Requirements.HasConnections = true;
			Requirements.HasNlight = true;

			this.connections = connections;
			this.products = products;
		}

		public override List<AuditMessage> PerformAudit()
		{
			base.PerformAudit();

			Messages = Logic(products, connections);
			AddMetaDataToMessages();
			return Messages;
		}

		/// <summary>
		/// One stretch of a run between boundaries. startingParent is the device just before
		/// startingNode, and is null for a segment that begins at the run's own starting device.
		/// </summary>
		private class WalkSegment
		{
			public WalkSegment previousSegment;
			public WalkSegment nextSegment;
			public ProductLocation startingNode;
			public ProductLocation startingParent;

			/// <summary>
			/// critNodes and nonCritNodes hold only luminaires and relay controls, split by
			/// IsCritical. insertsByDrawing holds those same devices together, and
			/// otherInsertsByDrawing holds every other device kind.
			/// </summary>
			public List<ProductLocation> critNodes = new List<ProductLocation>();
			public List<ProductLocation> nonCritNodes = new List<ProductLocation>();
			public List<ProductLocation> insertsByDrawing = new List<ProductLocation>();
			public List<ProductLocation> otherInsertsByDrawing = new List<ProductLocation>();

			public WalkSegment(ProductLocation StartingNode, ProductLocation startParent)
			{
				startingNode = StartingNode;
				startingParent = startParent;
			}

			public void Deref()
			{
				previousSegment = null;
				nextSegment = null;
				startingNode = null;

				critNodes = null;
				nonCritNodes = null;
				insertsByDrawing = null;
				otherInsertsByDrawing = null;
			}
		}

		internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> products, IEnumerable<Edge> connections)
		{
			if (products == null || connections == null)
			{
				throw new ArgumentNullException();
			}

			List<AuditMessage> messages = new List<AuditMessage>();
			Dictionary<Guid, AuditMessage> relayMessages = new Dictionary<Guid, AuditMessage>();
			Dictionary<Guid, AuditMessage> cat5Messages = new Dictionary<Guid, AuditMessage>();
			Dictionary<Guid, AuditMessage> consoleMessages = new Dictionary<Guid, AuditMessage>();

			ProductInformation wire = ProductInformation.GetWire(products, WireConnectionRule.ConnectionWire.CAT5);
			// Without a CAT5 wire definition no run can be found, so the audit reports nothing.
			if (wire == null)
			{
				return messages;
			}

			List<WalkSegment> segments = new List<WalkSegment>();
			List<Guid> visitedEdges = new List<Guid>();

			foreach (Edge node in Edge.GetTopLevelNodes(connections, wire.ID))
			{
				CriticalWalk(products, connections, node, ref segments, ref visitedEdges);
			}

			foreach (WalkSegment seg in segments)
			{
				// Critical device connected to non-Critical device along the same run
				if (seg.critNodes.Count > 0 && seg.nonCritNodes.Count > 0)
				{
					// Findings are split by DrawingID so each drawing gets its own message, and
					// later segments on the same drawing append to it.
					foreach (var drawing in seg.insertsByDrawing.GroupBy(x => x.DrawingID))
					{
						if (!relayMessages.ContainsKey(drawing.Key))
						{
							relayMessages.Add(drawing.Key, new AuditMessage("Critical Device Power", new List<Entity>()));
							relayMessages[drawing.Key].Description = "Cannot have critical and non-critical devices in the same run without using an ISO cable between them.";
						}
						relayMessages[drawing.Key].Entities.AddRange(drawing);
					}
				}

				// Has critical device and a starting point that is a network device (panel or relay)
				else if (seg.critNodes.Count > 0)
				{
					if (seg.startingNode != null && seg.startingParent != null)
					{
						ProductInformation parentDev = products.Where(x => x.ID == seg.startingParent.ProductID).FirstOrDefault();
						// Only a segment whose preceding device is network-level is flagged. A
						// segment after a CAT5 isolator, or one beginning at the run's start, is
						// not.
						if (parentDev?.IsNetworkLevel() == true)
						{
							foreach (var drawing in seg.insertsByDrawing.GroupBy(x => x.DrawingID))
							{
								if (!consoleMessages.ContainsKey(drawing.Key))
								{
									consoleMessages.Add(drawing.Key, new AuditMessage("Critical Device Power", new List<Entity>()));
									consoleMessages[drawing.Key].Description = "Cannot connect runs with critical devices directly to the network without using an ISO cable.";
								}
								consoleMessages[drawing.Key].Entities.AddRange(drawing);
							}
						}
					}
				}

				// Critical device away from non-critical device, but not swapped.
				if (seg.nextSegment != null && (seg.critNodes.Count == 0 || seg.nonCritNodes.Count == 0))
				{
					// Non-crit Node before Crit node
					if (seg.nonCritNodes.Count > 0 && seg.otherInsertsByDrawing.Count > 0 && seg.nextSegment.critNodes.Count > 0)
					{
						// Here this segment holds only non-critical devices and the next one holds
						// critical ones, so this segment's other devices are reported.
						foreach (var drawing in seg.otherInsertsByDrawing.GroupBy(x => x.DrawingID))
						{
							if (!cat5Messages.ContainsKey(drawing.Key))
							{
								cat5Messages.Add(drawing.Key, new AuditMessage("Critical Device Power", new List<Entity>()));
								cat5Messages[drawing.Key].Description = "These devices should be grouped with the critical luminaires or relays, not the non-critical ones.";
							}
							cat5Messages[drawing.Key].Entities.AddRange(drawing);
						}
					}

					// Crit Node after the non-crit node
					else if (seg.nextSegment.nonCritNodes.Count > 0 && seg.nextSegment.otherInsertsByDrawing.Count > 0 && seg.critNodes.Count > 0)
					{
						// Mirror case: this segment is critical and the next is non-critical, so
						// the next segment's other devices are reported.
						foreach (var drawing in seg.nextSegment.otherInsertsByDrawing.GroupBy(x => x.DrawingID))
						{
							if (!cat5Messages.ContainsKey(drawing.Key))
							{
								cat5Messages.Add(drawing.Key, new AuditMessage("These devices should be grouped with the critical luminaires or relays, not the non-critical ones.", new List<Entity>()));
								cat5Messages[drawing.Key].Description = "Critical Device Power";
							}
							cat5Messages[drawing.Key].Entities.AddRange(drawing);
						}
					}
				}
			}

			segments.Clear(); 

			messages.AddRange(relayMessages.Values);
			messages.AddRange(consoleMessages.Values);
			messages.AddRange(cat5Messages.Values);

			return messages;
		}

		/// <summary>
		/// Handles one edge: it classifies the From end while prevSegment is null, then the To end.
		/// It then recurses into every same-wire edge leaving the To end, passing the current and
		/// previous segments down so each branch continues the same segment.
		/// </summary>
		static void CriticalWalk(IEnumerable<ProductInformation> products, IEnumerable<Edge> connections, Edge node, ref List<WalkSegment> segments, ref List<Guid> visited, WalkSegment curSegment = null, WalkSegment prevSegment = null)
		{
			if (node == null)
			{
				return;
			}

			if (node.From == null || node.To == null)
			{
				return;
			}

			ProductInformation startingProduct = products.Where(x => x.ID == node.From.ProductID).FirstOrDefault();
			if (startingProduct == null)
			{
				return;
			}

			// Marking before recursing means a path back to this edge throws instead of looping.
			visited.Add(node.ID);

			// this is a from and we don't have a previous (top level)
			if (prevSegment == null)
			{
				// A boundary at the From end leaves no open segment, so the first non-boundary
				// device after it opens a new one.
				if (startingProduct.IsNetworkLevel() || startingProduct.IsCat5Isolator())
				{
					prevSegment = curSegment;
					curSegment = null;
				}
				else
				{
					if (curSegment == null)
					{
						curSegment = new WalkSegment(node.From, null);
						curSegment.previousSegment = prevSegment;
						if (prevSegment != null)
						{
							prevSegment.nextSegment = curSegment;
						}
						segments.Add(curSegment);
					}

					if (startingProduct.Kind == ProductDefinition.ProductType.Luminaire || (startingProduct.Kind == ProductDefinition.ProductType.Control && startingProduct.IsRelay()))
					{
						if (startingProduct.IsCritical == true)
						{
							curSegment.critNodes.Add(node.From);
						}
						else
						{
							curSegment.nonCritNodes.Add(node.From);
						}
						curSegment.insertsByDrawing.Add(node.From);
					}
					else
					{
						curSegment.otherInsertsByDrawing.Add(node.From);
					}
				}
			}

			ProductInformation endingProduct = products.Where(x => x.ID == node.To.ProductID).FirstOrDefault();
			if (endingProduct == null)
			{
				return;
			}

			// A boundary at the To end closes the open segment by making it prevSegment. The next
			// device opens a new segment, linked to it in both directions, with that edge's From
			// as its startingParent.
			if (endingProduct.IsNetworkLevel() || endingProduct.IsCat5Isolator())
			{
				prevSegment = curSegment;
				curSegment = null;
			}
			else
			{
				if (curSegment == null)
				{
					curSegment = new WalkSegment(node.To, node.From);
					curSegment.previousSegment = prevSegment;
					if (prevSegment != null)
					{
						prevSegment.nextSegment = curSegment;
					}
					segments.Add(curSegment);
				}
				if (endingProduct.Kind == ProductDefinition.ProductType.Luminaire || (endingProduct.Kind == ProductDefinition.ProductType.Control && endingProduct.IsRelay()))
				{
					if (endingProduct.IsCritical == true)
					{
						curSegment.critNodes.Add(node.To);
					}
					else
					{
						curSegment.nonCritNodes.Add(node.To);
					}
					curSegment.insertsByDrawing.Add(node.To);
				}
				else
				{
					curSegment.otherInsertsByDrawing.Add(node.To);
				}
			}

			// Only edges of the same wire definition continue the run, so a change of wire ends
			// this walk.
			foreach (Edge edge in connections.Where(x => x.WireDefinition == node.WireDefinition && x.From == node.To))
			{
				if (!visited.Contains(edge.ID))
				{
					CriticalWalk(products, connections, edge, ref segments, ref visited, curSegment, prevSegment);
				}
				else
				{
					// visited is shared by every top-level walk, so an edge reached a second time,
					// from this or an earlier starting edge, throws and stops the whole audit.
					throw new Exception("Node structure error");
				}
			}
		}
	}
}
