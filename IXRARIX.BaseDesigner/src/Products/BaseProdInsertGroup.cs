/*
 * Defines an abstract property contract for a group of product inserts. It covers inserts and
 * rooms keyed by integer, a symbol group, a starting node and insert, an optional former top
 * network device, unswappable product IDs, and swapped and network flags. Implementers supply all
 * of the storage.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
namespace IXRARIX.BaseDesigner.Products
{
	public abstract class BaseProdInsertGroup
	{
		public abstract bool SwappedGroup { get; set; }
		public abstract Dictionary<int,List<ProductInsert>> Inserts { get; set; }
		public abstract Dictionary<int,HashSet<Room>> Rooms { get; set; }
		public abstract SymbolGroup SymGrp { get; set; }
		public abstract DrawingEntity? FormerTopNetDevice { get; set; }
		public abstract ConnectionNode StartingNode { get; set; }
		public abstract DrawingEntity StartingInsert { get; set; }
		public abstract HashSet<int> UnswappableProdIDs { get; set; }
		public abstract bool Network { get; set; }
	}
}
