/*
 * Models a directed link From→To between two placed products on one wire definition. The static
 * helpers treat the edges of a single wire as chains called runs. They find where runs start and
 * end, walk them up or down through the recursive WalkPath, and collect the products on a run. All
 * matching compares IDs, except GetInsertEdge and GetRunProducts, which compare references.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.SharedData.Data
{
	public class Edge
	{
		public Guid ID { get; set; }
		public ProductLocation From { get; set; }
		public ProductLocation To { get; set; }
		public Guid WireDefinition { get; set; }
		public Entity Wire { get; set; }
		public double LinearDistance => Vector3.Distance(From.Position, To.Position);
		public int ChildNumber { get; set; }
		public double UserDistance { get; set; }

		/// <summary>
		/// A new array on every access, so changing it doesn't touch the edge.
		/// </summary>
		public ProductLocation[] GetProducts => new ProductLocation[] { From, To };
		public Entity[] GetWireEntities => new Entity[] { Wire };

		#region Node helpers
		/// <summary>
		/// Finds run starts: edges on the wire whose From is no edge's To. For A→B and B→C, tos =
		/// {B, C}, so only A→B is returned.
		/// </summary>
		public static Edge[] GetTopLevelNodes(IEnumerable<Edge> nodes, Guid wireID)
		{
			var nodesOnWire = nodes.Where(x => x.WireDefinition == wireID);
			var tos = nodesOnWire.Select(x => x.To.ID).ToHashSet();
			return nodesOnWire.Where(x => !tos.Contains(x.From.ID)).ToArray();
		}

		/// <summary>
		/// Finds run ends: edges whose To is never a From. For A→B and B→C, To IDs {B, C} minus
		/// From IDs {A, B} leaves {C}, so B→C is returned.
		/// </summary>
		public static Edge[] GetEndOfRunNodes(IEnumerable<Edge> nodes, Guid wireID)
		{
			var onWire = nodes.Where(x => x.WireDefinition == wireID);
			var onWireToIDs = onWire.Select(x => x.To.ID).ToHashSet();
			var onWireFromIDs = onWire.Select(x => x.From.ID).ToHashSet();
			var bottom = onWireToIDs.Except(onWireFromIDs);
			return onWire.Where(x => bottom.Contains(x.To.ID)).ToArray();
		}

		/// <summary>
		/// For each edge leaving prod on the wire, adds that edge and then everything reachable
		/// downstream, giving depth-first order.
		/// </summary>
		public static Edge[] DepthFirstFromStart(ProductLocation prod, IEnumerable<Edge> nodes, Guid wireID)
		{

			var result = new List<Edge>();

			foreach (var x in nodes.Where(x => x.WireDefinition == wireID && x.From.ID == prod.ID))
			{
				result.Add(x);
				WalkPath(x, nodes, true, ref result);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Recursively follows edges on the same wire as last, downstream (From == last.To) or
		/// upstream (To == last.From). The Contains check stops edges already collected from being
		/// revisited, so cycles end. Edge doesn't override Equals, so that check is by reference.
		/// The starting edge itself is not added here.
		/// </summary>
		private static void WalkPath(Edge last, IEnumerable<Edge> nodes, bool down, ref List<Edge> result)
		{
			IEnumerable<Edge> connections = null;
			if (down)
			{
				connections = nodes.Where(x => x.WireDefinition == last.WireDefinition
				&& x.From.ID == last.To.ID);
			}
			else
			{
				connections = nodes.Where(x => x.WireDefinition == last.WireDefinition
				&& x.To.ID == last.From.ID);
			}

			foreach (var y in connections)
			{
				if (!result.Contains(y))
				{
					// Walking up prepends, so the list always reads from upstream to downstream.
					if (down) result.Add(y);
					else result.Insert(0, y);
					WalkPath(y, nodes, down, ref result);
				}
			}
		}

		/// <summary>
		/// Produces one run per start edge, each being that edge plus everything downstream. A wire
		/// whose edges form only a loop has no start edge and yields an empty list.
		/// </summary>
		public static List<Edge[]> GetRuns(IEnumerable<Edge> allNodes, Guid wireID)
		{
			var result = new List<Edge[]>();
			var topLevel = GetTopLevelNodes(allNodes, wireID);
			foreach (var prod in topLevel)
			{
				result.Add(GetNodeRun(prod, allNodes, true));
			}

			return result;
		}

		/// <summary>
		/// Returns upstream edges, then onRun, then downstream edges. With afterOnly the upstream
		/// walk is skipped entirely.
		/// </summary>
		public static Edge[] GetNodeRun(Edge onRun, IEnumerable<Edge> nodes, bool afterOnly = false)
		{
			var leftResult = new List<Edge>();
			var rightResult = new List<Edge>();
			WalkPath(onRun, nodes, true, ref rightResult);

			if (!afterOnly)
			{
				WalkPath(onRun, nodes, false, ref leftResult);
			}
			var fullResult = new List<Edge>();
			if (!afterOnly)
			{
				fullResult.AddRange(leftResult);
			}

			fullResult.Add(onRun);
			fullResult.AddRange(rightResult);
			return fullResult.ToArray();
		}

		/// <summary>
		/// Same as GetNodeRun without the downstream part: everything upstream of onRun, then
		/// onRun.
		/// </summary>
		public static Edge[] GetRunBeforeNode(Edge onRun, IEnumerable<Edge> nodes)
		{
			var leftResult = new List<Edge>();
			WalkPath(onRun, nodes, false, ref leftResult);
			var fullResult = new List<Edge>();
			fullResult.AddRange(leftResult);
			fullResult.Add(onRun);
			return fullResult.ToArray();
		}

		/// <summary>
		/// Matches products by reference (==), not by ID. An edge leaving insert is preferred over
		/// one entering it. Returns null when nodes is null or nothing matches.
		/// </summary>
		public static Edge GetInsertEdge(ProductLocation insert, Guid wireID, IEnumerable<Edge> nodes)
		{
			if (nodes != null)
			{
				var ourFromNode = nodes.Where(x => x.From == insert && x.WireDefinition == wireID).FirstOrDefault();
				if (ourFromNode != null)
					return ourFromNode;
				var ourToNode = nodes.Where(x => x.To == insert && x.WireDefinition == wireID).FirstOrDefault();
				if (ourToNode != null)
					return ourToNode;
			}
			return null;
		}

		/// <summary>
		/// Removes duplicate products by reference; HashSet gives no guaranteed order to the
		/// result.
		/// </summary>
		public static ProductLocation[] GetRunProducts(IEnumerable<Edge> run)
		{
			var setOfProds = new HashSet<ProductLocation>();
			foreach(var node in run)
			{
				setOfProds.Add(node.From);
				setOfProds.Add(node.To);
			}
			return setOfProds.ToArray();
		}
		#endregion
	}
}
