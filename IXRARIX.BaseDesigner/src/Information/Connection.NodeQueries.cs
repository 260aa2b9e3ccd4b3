using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using static IXRARIX.BaseDesigner.Products.WireConnectionRule;
using IXRARIX.SharedData;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
	public partial class Connection
	{
		private void AddWireTypeIDIfMissing(ConnectionNode node)
		{
			// Only fills in a missing wire type (negative) when there is exactly one child with a
			// positive type; with zero or several children, or an unset child type, the node is
			// left unchanged.
			if(node.WireTypeID < 0 && node.Children.Count == 1 && node.Children[0].WireTypeID > 0)
			{
				node.WireTypeID = node.Children[0].WireTypeID;
			}
		}

		public void SetConnectionTree(Connection connectionMgr, EntityManager.EntityManager designer)
		{
			this.ConnectionTree = connectionMgr.ConnectionTree;
			// The ID manager is seeded from the highest ID in the new tree, so new IDs continue
			// above every existing node.
			this.IDs = new IDManager(GetHighestID());
			// The lookup is rebuilt because it still points at nodes of the previous tree.
			this.ResetLookup();
			UpdateProductInsertReferences(designer);
		}

		public void SetAirConnectionTree(AirConnections tree)
		{
			AirConnectionTree.ReplaceLookup(tree);
		}
        /// <summary>
        /// Besides finding the highest ID, this also links every child to its parent, so the tree
        /// is not fully linked until it has run.
        /// </summary>
        protected int GetHighestID()
		{
			// Starts at 1, so an empty or null tree still seeds the ID manager with 1.
			int ID = 1;

			if (this.ConnectionTree != null)
			{
				foreach (ConnectionNode node in ConnectionTree)
				{
					if (node.ID > ID)
						ID = node.ID;

					GetMaxID(node, ref ID);
					SetParent(node);
				}
			}
			return ID;
		}

		protected void GetMaxID(ConnectionNode n, ref int maxID)
		{
			foreach (ConnectionNode node in n.Children)
			{
				if (node.ID > maxID)
					maxID = node.ID;

				if (node.HasChildren)
					GetMaxID(node, ref maxID);
			}
		}

		/// <summary>
		/// Only nodes with no parent get one; an existing Parent is never overwritten even if it
		/// differs from the node that holds it.
		/// </summary>
		protected void SetParent(ConnectionNode n)
		{
			foreach (ConnectionNode node in n.Children)
			{
				if (node.Parent == null)
				{
					node.Parent = n;
					node.ParentID = n.ID;
				}
				if (node.HasChildren)
					SetParent(node);
			}
		}

		/// <summary>
		/// Returns a copy of connection tree with only the network backbone without wire types
		/// </summary>
		/// <returns></returns>
		public ConnectionNode[] GetNetworkBackBone()
		{
			List<Product> networkProducts = Project.Project.Instance.ProductSchedule.GetProductsNetworkLevel(); //get all the Gateway and Bridges (level of backbone)
			List<ConnectionNode> BackBone = new List<ConnectionNode>();
			foreach (var tree in this.ConnectionTree) //tree just refers to the top level node
			{
				Product p = Project.Project.Instance.ProductSchedule.GetProduct(tree.Product.ProductID);

				if (p != null && networkProducts.Contains(p))
				{
					// DeepCopy can return null when serialization fails, and RemoveNonNetworkNodes
					// does not accept a null start.
					var networkTree = DeepCopy(tree); //these creates another connection node object in memory, but doesn't create the node mesh (parent, children relations do not reference old ConnectionNode objects)
					//just allocate a new object from the existing one (in this case we are copying the top level object)
					RemoveNonNetworkNodes(networkTree, networkProducts);
					BackBone.Add(networkTree);
				}
			}

			return BackBone.ToArray();
		}


		//This method removes child ConnectionNodes. 
		private void RemoveNonNetworkNodes(ConnectionNode start, List<Product> networkProducts)
		{
			List<ConnectionNode> ToBeRemoved = new List<ConnectionNode>();
			foreach (ConnectionNode node in start.Children)
			{
				bool KeepNode = false;
				if (node.Product != null)
				{
					Product p = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
					if (p != null && networkProducts.Contains(p))
						KeepNode = true;
				}

				if (!KeepNode)
					ToBeRemoved.Add(node);
				else
					RemoveNonNetworkNodes(node, networkProducts);
			}

			// Removal is deferred until the loop ends because removing from Children while
			// enumerating it would throw.
			start.Children.RemoveAll(x => ToBeRemoved.Contains(x));
		}


		/// <summary>
		/// Return a list of nodes that match the drawing given
		/// </summary>
		/// <param name="drawingID">Drawing to get nodes for</param>
		/// <returns>An array of nodes that match the drawing given</returns>
		public ConnectionNode[] GetConnectionNodesByDrawingID(int drawingID, bool topLevelOnly = true)
		{
			List<ConnectionNode> found = new List<ConnectionNode>();
			SearchForNodesByDrawing(ConnectionTree, drawingID, ref found, topLevelOnly);
			return found.ToArray();
		}

		/// <summary>
		/// When a node matches and TopLevelOnly is true, its subtree is not searched, so nested
		/// matches under a matching node are left out; non-matching nodes are always searched
		/// further down.
		/// </summary>
		private List<ConnectionNode> SearchForNodesByDrawing(IList<ConnectionNode> nodes, int drawingID, ref List<ConnectionNode> found, bool TopLevelOnly = true)
		{
			foreach (var n in nodes)
			{
				if (n.DrawingID == drawingID)
				{
					found.Add(n);
					if (!TopLevelOnly && n.HasChildren)
					{
						SearchForNodesByDrawing(n.Children, drawingID, ref found, TopLevelOnly);
					}
				}
				else
				{
					if (n.HasChildren)
						SearchForNodesByDrawing(n.Children, drawingID, ref found, TopLevelOnly);
				}
			}

			return found;
		}

		/// <summary>
		/// Return a list of nodes that match the room given.
		/// </summary>
		/// <param name="drawingID">Drawing of the room</param>
		/// <param name="roomID">Room to find nodes for</param>
		/// <returns></returns>
		public ConnectionNode[] GetConnectionNodesByRoom(int drawingID, int roomID, bool useAllWireTypes = false, bool getNodesAboveRoom = false)
		{
			List<ConnectionNode> nodesFound = new List<ConnectionNode>();

			EntityManager.EntityManager roomDrawing = Project.Project.Instance.GetDrawingEntities(drawingID);

			if (roomDrawing != null)
			{
				var roomProducts = roomDrawing.GetRoomProducts(roomID);
				if (roomProducts != null)
				{
					// filter out products in wall
					var nonNetworkInserts = new List<ProductInsert>();
					foreach (ProductInsert insert in roomProducts)
					{
						Product p = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
						// Network-level inserts are dropped so that runs are not traced up through
						// gateways or bridges; inserts whose product is not in the schedule are
						// dropped too.
						if (p != null && p.IsNetworkLevel() == false)
						{
							nonNetworkInserts.Add(insert);
						}
					}
					roomProducts = nonNetworkInserts;

					if (roomProducts != null && roomProducts.Count > 0)
					{
						List<int> addedIds = new List<int>();

						foreach (ProductInsert product in roomProducts)
						{

							//Get the connection node for the insert

							List<ConnectionNode> connectNodeList = new List<ConnectionNode>();
							if (useAllWireTypes)
								connectNodeList.AddRange(FindAllProductConnections(product.ID, drawingID));
							else
								connectNodeList.Add(FindProductConnection(product.ID, drawingID));


							foreach (var connectNode in connectNodeList)
							{
								if (connectNode != null)
								{
									
									//Find a path to the room that starts at a room product
									ConnectionNode node = FindRoomConnectionString(connectNode, roomProducts, getNodesAboveRoom);

									// Several room products can resolve to the same run top, so
									// node IDs are used to add each run only once.
									if (node != null && !addedIds.Contains(node.ID))
									{
										addedIds.Add(node.ID);
										nodesFound.Add(node);
									}
								}
							}
						}

						#region RoomRunFiltering
						// Runs nested inside another found run are dropped, so only the outermost
						// run for each chain is returned. The check is quadratic in the number of
						// runs found.
						if (nodesFound.Count() > 1)
						{
							//Remove double ups
							List<ConnectionNode> filteredNodes = new List<ConnectionNode>();
							foreach (var n in nodesFound)
							{
								bool addNode = true;
								foreach (var oN in nodesFound) //for each node in the list of 'other nodes' (use the acronym)
								{
									//Check if current node is a child of another node in the list, default it to not being added to the filtered list

									if (oN.ID != n.ID && CheckIfRunContainsNode(oN, n.ID)) //if we are not considering the same node (and the node in question is a child of some other node in the list)
									{
										addNode = false;
										break;
									}
								}

								if (addNode && !filteredNodes.Contains(n))
									filteredNodes.Add(n);
							}
							nodesFound = filteredNodes;
						}
						#endregion

						// Sorted by wire type and then by ID, so the order does not depend on the
						// order in which room products were found.
						return nodesFound.OrderBy(x => x.WireTypeID).ThenBy(x => x.ID).ToArray();
					}
				}
			}
			// Returns null, not an empty array, when the drawing or room products are missing or
			// no non-network products are in the room; callers must check for null.
			return null;
		}

		//See if the potential parent of the search node is the start
		private bool CheckIfRunContainsNode(ConnectionNode start, int searchNodeID)
		{
			if (start.ID == searchNodeID)
				return true;

			if (start.HasChildren)
			{
				foreach (ConnectionNode child in start.Children)
				{
					if (CheckIfRunContainsNode(child, searchNodeID))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Return a list of nodes that match the zone given.
		/// </summary>
		/// <param name="drawingID">Drawing of the zone</param>
		/// <param name="zoneID">Zone to find nodes for</param>
		/// <returns></returns>
		public ConnectionNode[] GetConnectionNodesByZone(int drawingID, int zoneID, bool getNodesAboveRoom = false)
		{
			List<ConnectionNode> nodesFound = new List<ConnectionNode>();

			EntityManager.EntityManager zoneDrawing = Project.Project.Instance.GetDrawingEntities(drawingID);
            Zone zone = Project.Project.Instance.ZoneManager.GetZone(zoneID);


            if (zoneDrawing != null && zone != null && zone.ProductsInZone != null)
			{
				var zoneProducts = zone.ProductsInZone.ToList();

				// filter out insert that are network level products (eg nethsw, bridge)
				var nonNetworkInserts = new List<ProductInsert>();
				var networkInserts = new List<int>();
				foreach (ProductInsert insert in zone.ProductsInZone)
				{
					Product p = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
					// Inserts whose product is missing from the schedule are skipped, as in the
					// room version.
					if (p == null)
						continue;
					if (p.IsNetworkLevel() == false)
					{
						nonNetworkInserts.Add(insert);
					}
					else
					{
						networkInserts.Add(insert.ID);
					}
				}
				zoneProducts = nonNetworkInserts;

				if (zoneProducts != null && zoneProducts.Count > 0)
				{
					foreach (ProductInsert product in zoneProducts)
					{
						//Get the connection node for the insert
						var connectNode = FindProductConnection(product.ID, drawingID);

						// networkInserts holds only network-level IDs, and zoneProducts already
						// excludes those, so this check has no effect for inserts that come from
						// zoneProducts.
						if (connectNode != null && !networkInserts.Contains(product.ID)) //dont include network level products in zones, causes clash uh oh
						{
							ConnectionNode node = FindRoomConnectionString(connectNode, zoneProducts, getNodesAboveRoom);

							if (node != null)
								nodesFound.Add(node);
						}
					}

					// Unlike the room search, duplicate or nested runs are not removed here, so
					// the same top node can appear more than once.
					return nodesFound.OrderBy(x => x.ID).ToArray();
				}
			}
			return null;
		}

		/// <summary>
		/// Creates a collection of all nodes.
		/// </summary>
		/// <returns></returns>
		public List<ConnectionNode> GetAllNodesFlattened()
		{
			List<ConnectionNode> nodes = new List<ConnectionNode>();
			foreach (var child in ConnectionTree)
			{
				nodes.AddRange(child.Traverse());

			}
			return nodes;
		}

		public List<string> GetAllRoomsOnRun(int drawingID, int roomID)
		{
			EntityManager.EntityManager roomDrawing = Project.Project.Instance.GetDrawingEntities(drawingID);
			// Asks for all wire types and for nodes above the room, so rooms reached through runs
			// that pass outside this room are also reported.
			ConnectionNode[] nodes = GetConnectionNodesByRoom(drawingID, roomID, true, true); ;

			Dictionary<int, List<ProductInsert>> floorInserts = new Dictionary<int, List<ProductInsert>>();

			if (nodes != null)
			{
				foreach (ConnectionNode node in nodes)
				{
					GetRunInserts(node, ref floorInserts);
				}
			}

			HashSet<string> foundRooms = new HashSet<string>();

			foreach (int i in floorInserts.Keys)
			{
				// Each product is matched to the first room group that holds it; labels are
				// collected in a HashSet, so every room appears only once.
				var floorRoomInserts = Project.Project.Instance.GetDrawingEntities(i).GetProductsGroupedByRoom();

				foreach (var prod in floorInserts[i])
				{
					foreach (var r in floorRoomInserts.Keys)
					{
						if (floorRoomInserts[r].Where(x => x.ID == prod.ID).FirstOrDefault() != null)
						{
							foundRooms.Add(r.Label);
							break;
						}
					}
				}
			}

			return foundRooms.ToList();
		}

		public ConnectionNode[] GetConnectionNodesByWireTypeID(int drawingID, int wireID)
		{
			List<ConnectionNode> nodesFound = new List<ConnectionNode>();

			SearchForNodesByDrawingAndWire(ConnectionTree, drawingID, wireID, ref nodesFound);

			List<ConnectionNode> foundnodes = new List<ConnectionNode>();


			//get bottom wire nodes
			foreach (ConnectionNode node in nodesFound)
			{
                //for each node within this wire type, lets put the parent nodes in the list
				foundnodes.Add(WalkUpNodeOnWireType(node, wireID));
            }


			return foundnodes.ToArray();
		}



		private ConnectionNode WalkUpNodeOnWireType(ConnectionNode start, int wire)
		{
			if (start.Parent != null)
			{
				if (start.Parent.WireTypeID == wire)
                {
                    //if the node has a wire type that matches the wire we are walking up on
					return WalkUpNodeOnWireType(start.Parent, wire);
				}
				
			}
			return start;
		}

		private void WalkUpNodeOnWireType(ConnectionNode start, int wire, ref HashSet<ConnectionNode> nodes)
		{
			nodes.Add(start);
			if (start.Parent != null)
			{
				if (start.Parent.WireTypeID == wire)
				{
					WalkUpNodeOnWireType(start.Parent, wire, ref nodes);
				}

			}
		}

		private void WalkDownNodeOnWireType(ConnectionNode start, int wire, ref HashSet<ConnectionNode> nodes)
		{
			nodes.Add(start);

			foreach (ConnectionNode child in start.Children)
			{
				if (child != null)
				{
					if (child.WireTypeID == wire)
					{
						WalkDownNodeOnWireType(child, wire, ref nodes);
					}

				}
			}
		}


		private List<ConnectionNode> SearchForNodesByDrawingAndWire(IList<ConnectionNode> nodes, int drawingID, int wireID, ref List<ConnectionNode> found)
		{
			foreach (var n in nodes)
			{
				// A match stops the descent, so nodes on the same wire type further down are not
				// collected separately.
				if (n.DrawingID == drawingID && n.WireTypeID == wireID)
				{
					found.Add(n);

				}
				else
				{
					if (n.HasChildren)
						SearchForNodesByDrawingAndWire(n.Children, drawingID, wireID, ref found);
				}
			}

			return found;
		}

		private void GetRunInserts(ConnectionNode node, ref Dictionary<int, List<ProductInsert>> found)
		{
			if (!found.ContainsKey(node.DrawingID))
			{
				found[node.DrawingID] = new List<ProductInsert>();
			}

			// The product is added without a null check; a node without a product adds a null
			// entry.
			found[node.DrawingID].Add(node.Product);

			if (node.HasChildren)
			{
				foreach (var n in node.Children)
				{
					GetRunInserts(n, ref found);
				}
			}
		}


		private ConnectionNode FindRoomConnectionString(ConnectionNode firstNode, List<ProductInsert> roomProducts, bool getNodesAboveRoom = false)
		{
			if (firstNode != null)
			{
				ConnectionNode result;
				result = SearchRoomProductParents(firstNode, roomProducts, getNodesAboveRoom);

				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// Check the parents of the child node for a potential node that contains a product that is within the room.
		/// </summary>
		/// <param name="node">Child node to search upward from.</param>
		/// <param name="roomProducts">Room products to check for.</param>
		/// <returns>Top level parent within the room.</returns>
		private ConnectionNode SearchRoomProductParents(ConnectionNode node, List<ProductInsert> roomProducts, bool getNodesAboveRoom = false)
		{
			if (node.Parent == null)
			{
				return node;
			}

			// Climbs while the parent's product is in the room. With getNodesAboveRoom, it also
			// climbs through any parent whose product is not network level.
			bool parentRoomProductFound = roomProducts.Contains(node.Parent.Product);

			bool aboveRoomProductFound = false;

			if( getNodesAboveRoom && parentRoomProductFound == false)
			{
				//Check if the node is above the room.
				var prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Parent.Product.ProductID);
				if(prod != null)
				{
					aboveRoomProductFound = !prod.IsNetworkLevel();
				}
			}

			if (parentRoomProductFound || (getNodesAboveRoom && aboveRoomProductFound))
			{
				var result = SearchRoomProductParents(node.Parent, roomProducts, getNodesAboveRoom);

				if (result != null)
				{
					// If the climb would end at a network-level node such as a gateway or bridge,
					// the node just below it is returned, so the backbone device is never reported
					// as the run top.
					if (Project.Project.Instance.ProductSchedule.GetProduct(result.Product.ProductID).IsNetworkLevel())
						return node;
					else
						return result;
				}
			}
			else
			{
				return node;
			}

			// Reached only when the recursive call returns null, which never happens because every
			// other path returns a node.
			return null;
		}



		/// <summary>
		/// Function for creating a deep copy of a connection node.
		/// 
		/// https://msdn.microsoft.com/en-us/library/bb985073.aspx
		/// 
		/// </summary>
		/// <param name="copy">Node to copy.</param>
		/// <returns>Deep copy of connection node.</returns>
		public ConnectionNode DeepCopy(ConnectionNode copy)
		{
			// The type model is built fresh on every call; the copy is a protobuf round trip, so
			// only members the model maps survive and the copy shares no node objects with the
			// source.
			RuntimeTypeModel model = DefineConnectionMetaInfo(null, -1);

			using (MemoryStream mem = new MemoryStream())
			{
				try
				{
					// Any exception from serialization is swallowed; the stream then holds
					// whatever was written before the failure, and the deserialize below runs on
					// that.
					model.Serialize(mem, copy);
				}
				catch (Exception)
				{
				}

				using (MemoryStream newMem = new MemoryStream(mem.ToArray()))
				{
					try
					{
						// Deserializes with the default Serializer rather than the model used to
						// write; if that also fails the exception is swallowed and the method
						// returns null, so callers must handle a null copy.
						return Serializer.Deserialize<ConnectionNode>(newMem);
					}
					catch (Exception)
					{
					}
				}
			}

			return null;
		}


		/// <summary>
		/// Calculate the distance from the given node to the bridge along the connection chain.
		/// </summary>
		/// <param name="node">Node to calculate distance for.</param>
		/// <returns></returns>
		public double DistanceToBridge(ConnectionNode node)
		{
			double distance = 0;


			DistanceToParent(node, ref distance);

			return distance;
		}


		/// <summary>
		/// Adds cable lengths while walking up and stops at the first network-control product, at a
		/// node with zero or negative length, or at a node without a product. For example, lengths
		/// 3.5 and 2.0 followed by a bridge give 5.5.
		/// </summary>
		private void DistanceToParent(ConnectionNode node, ref double distance)
		{
			if (node.Product != null)
			{
				if (!Project.Project.Instance.ProductSchedule.IsNetworkControl(node.Product.ProductID))
				{
					double cableLength = node.LinearDistance;

					if (cableLength > 0)
					{
						distance += cableLength;

						if (node.Parent != null)
							DistanceToParent(node.Parent, ref distance);
					}
				}
			}
		}

		/// <summary>
		/// Builds a copy of each ancestor as a child of the previous new node, reverses each wire
		/// spline and points it at the new node, and keeps a copy of each spline before reversal in
		/// reversed so it can be restored. The old top-level node is removed from the tree and the
		/// lookup.
		/// </summary>
		private void ReverseNode(ConnectionNode chain, ConnectionNode toBeReverse, ref List<Entity> reversed)
		{
			if(toBeReverse.Parent != null)
			{
				// The new node reuses the parent's ID while taking the child's drawing and wire
				// type, because the wire between the two nodes belongs to the child side.
				ConnectionNode newNode = new ConnectionNode(toBeReverse.Parent.ID, chain, toBeReverse.Parent.Product, toBeReverse.DrawingID, toBeReverse.WireTypeID);
				newNode.WireID = toBeReverse.WireID;

				// Throws after the node has been created and before any spline is touched; splines
				// already reversed higher up the chain stay reversed.
				if (newNode.WireID == 0)
					throw new Exception("Node does not have a valid wireID");

				var wire = (Spline)Project.Project.Instance.GetDrawingEntities(toBeReverse.DrawingID).GetEntity(newNode.WireID);
				if (wire != null)
				{
                    
					reversed.Add(wire.DeepCopy());

					wire.ConnectionID = newNode.ID;
                    wire.Reverse();

                }

				newNode.Children.Clear();
				lookUp[newNode.ID] = newNode;

				chain.Children.Add(newNode);
				ReverseNode(newNode, toBeReverse.Parent, ref reversed);
			}
			else
			{
				//we have reached the end of the parents i.e a top level node
				ConnectionTree.Remove(toBeReverse);
				lookUp.Remove(toBeReverse.ID);
			}
			
		}

		/// <summary>
		/// Walks a single-child chain from top to bottom and creates new nodes with fresh IDs in
		/// reverse order. The old last node becomes the new top level and is added to the tree.
		/// Returns the new node made from the old top, which is the bottom of the reversed chain.
		/// </summary>
		private ConnectionNode ReverseChainRecursive(ConnectionNode Forwards, ConnectionNode lastBackwards, ref List<Entity> reversed, ConnectionNode endOfBackwards = null)
		{
			// The product lookup is cleared because the chain is rebuilt with new node objects.
			this.productLookUp?.Clear();

			if (Forwards.Children.Count == 1)
			{
				// Each new node takes its wire type and wire ID from its forward child, because
				// that wire now leads up from the node.
				ConnectionNode toNodeBackwardsStartIsParent = new ConnectionNode(IDs.GetNewID(), null, Forwards.Product, Forwards.DrawingID, Forwards.Children[0].WireTypeID);
                toNodeBackwardsStartIsParent.WireID = Forwards.Children[0].WireID;

                if (lastBackwards != null)
				{
					toNodeBackwardsStartIsParent.Children.Add(lastBackwards);
					var wire = (Spline)Project.Project.Instance.GetDrawingEntities(lastBackwards.DrawingID).GetEntity(lastBackwards.WireID);

					if (wire != null)
					{
						reversed.Add(wire.DeepCopy());
						wire.Reverse();
						lastBackwards.ReParentNode(toNodeBackwardsStartIsParent, wire);
					}
					else
					{
						lastBackwards.ReParentNode(toNodeBackwardsStartIsParent);
					}
				}

				lookUp[toNodeBackwardsStartIsParent.ID] = toNodeBackwardsStartIsParent;
				// The first node created, which has no lastBackwards, is passed along as the end
				// of the reversed chain and returned when the recursion ends.
				return ReverseChainRecursive(Forwards.Children[0], toNodeBackwardsStartIsParent, ref reversed, lastBackwards == null ? toNodeBackwardsStartIsParent : endOfBackwards);
			}
            else if (Forwards.Children.Count == 0)
            {
                ConnectionNode endOfForwards = new ConnectionNode(IDs.GetNewID(), null, Forwards.Product, Forwards.DrawingID, Forwards.WireTypeID);
                // The new top node has no wire above it, so its wire ID is -1.
                endOfForwards.WireID = -1;


                if (lastBackwards != null)
				{
					endOfForwards.Children.Add(lastBackwards);
					var wire = (Spline)Project.Project.Instance.GetDrawingEntities(lastBackwards.DrawingID).GetEntity(lastBackwards.WireID);

					if (wire != null)
					{

						reversed.Add(wire.DeepCopy());
						wire.Reverse();
						lastBackwards.ReParentNode(endOfForwards, wire);
					}
					else
					{
						lastBackwards.ReParentNode(endOfForwards);
					}
				}

                lookUp[endOfForwards.ID] = endOfForwards;
                ConnectionTree.Add(endOfForwards);
                return endOfBackwards;

            }
            // A node with more than one child is not reversed, and null is returned. Nodes already
            // created for the chain stay in the lookup but are not added to the tree.
            return null;
		}

		private void AddConnectionToTree(ConnectionNode node)
		{
			ConnectionTree.Add(node);
		}

		public ConnectionNode ImportNode(ConnectionNode node, ConnectionNode parent)
		{
			ConnectionNode newNode = new ConnectionNode(IDs.GetNewID(), parent, node.Product, node.DrawingID, node.WireTypeID);

            newNode.WireID = node.WireID;

			if (parent == null)
			{
				ConnectionTree.Add(newNode);
			}
			else
			{
				parent.Children.Add(newNode);
			}

			return newNode;
		}

		public void AfterImport()
		{
			OnDeserialized();
		}

		/// <summary>
		/// The wire type is ignored and the whole tree is always returned.
		/// </summary>
		private List<ConnectionNode> GetConnectionTree(int wiretypeID)
		{
			return this.ConnectionTree;
		}

		/// <summary>
		/// Insert the product and drawing into the top level of the connection tree.
		/// </summary>
		/// <param name="insert">Drawing Entity.</param>
		/// <param name="wireProduct">ID of the cable type used to connect.</param>
		/// <returns>Node of the inserted insert.</returns>
		public ConnectionNode AddTopLevelNode(DrawingEntity insert, int wireProduct)
		{
			if (insert.Ent == null)
			{
				throw new ArgumentNullException("insert entity null");
			}

			ConnectionNode newNode = new ConnectionNode(IDs.GetNewID(), null, insert.Ent as ProductInsert, insert.DrawingID, wireProduct);
            
			ConnectionTree.Add(newNode);

			return newNode;
		}

		/// <summary>
		/// Insert a new node into the connection tree at the node specified with a new insert.
		/// </summary>
		/// <param name="parent">Node to set as the parent.</param>
		/// <param name="insert">Product Insert to associate with node.</param>
		/// <param name="wireProduct">ID of the cable type used to connect.</param>
		/// <param name="spline">Spline entity that represents the physical connection between parent and child.</param>
		/// <returns>Node of the inserted insert.</returns>
		public ConnectionNode AddChildToNode(ConnectionNode parent, DrawingEntity insert, int wireProduct, Spline spline = null)
		{
			if (insert.Ent == null)
			{
				throw new ArgumentNullException("insert entity null");
			}

			if (parent == null)
			{
				throw new ArgumentNullException("parent null");
			}

			if (spline == null)
			{
				ConnectionNode newNode = new ConnectionNode(IDs.GetNewID(), parent, insert.Ent as ProductInsert, insert.DrawingID, wireProduct);
				parent.Children.Add(newNode);

				return newNode;
			}
			else
			{
				ConnectionNode newNode = new ConnectionNode(IDs.GetNewID(), parent, insert.Ent as ProductInsert, spline, insert.DrawingID, wireProduct);
				parent.Children.Add(newNode);

                return newNode;
			}
		}


		/// <summary>
		/// Connects products in order, with wires[i] linking product i to product i+1. If the first
		/// link fails, the whole request is tried once more with products and wires reversed. The
		/// wires list is reversed in place, so the caller sees that order.
		/// </summary>
		public List<ConnectionNode> AddConnections2(DrawingEntity[] products, List<Spline> wires, int WireProductID, ref List<Entity> reversed, bool CanTryReverse = true)
		{
			List<ConnectionNode> newConnectionNodes = new List<ConnectionNode>();

			if (CanTryReverse)
				lastConnectErrorMessage = "";

			// Fewer than two products cannot form a connection, so null is returned.
			if (products.Length > 1)
			{
				ConnectionNode lastNode = null;

				//Search for connection node with the first product ID and its wiretype is the specificed wire type ID (wire ID here refers to a wire type ID)
				// to see if we need to walk up the tree or not or look for the root of the tree
				ConnectionNode firstProductNode = FindNode(GetConnectionTree(WireProductID), products[0].Ent as ProductInsert, products[0].DrawingID, WireProductID);
				if (firstProductNode != null)
				{
					try
					{
						lastNode = ConnectNext(firstProductNode, products[1].Ent as ProductInsert, wires[0], WireProductID, products[1].DrawingID, ref reversed);
						if (lastNode != null)
							newConnectionNodes.Add(lastNode);
					}
					catch (Exception e)
					{
						if (lastConnectErrorMessage != e.Message)
							lastConnectErrorMessage += e.Message;
					}

					// ********* IMPORTANT *********

					//Polyline termination issue (i.e if there is a cable seperated into segments of different line types, this is how the 
					//connection node handles it)

					if (lastNode == null)
					{
						if (CanTryReverse) //if the last node is null, using the span between the two peripherials, we try to connect the peripherals via reverse
						{
							// Enumerable.Reverse is used for the array, which gives a new
							// sequence, while List.Reverse reverses wires in place.
							var reverseIt = Enumerable.Reverse(products);
							wires.Reverse();

							return AddConnections2(reverseIt.ToArray(), wires, WireProductID, ref reversed, false);
						}
						else
						{
							// All wires are cleared before the exception so the caller does not
							// keep any split-off splines.
							wires.Clear();

							throw new Exception(lastConnectErrorMessage);
						}
					}
				}
				else
				{
					ConnectionNode startNode = new ConnectionNode(IDs.GetNewID(), null, products[0].Ent as ProductInsert, products[0].DrawingID, WireProductID);
					try
					{
						lastNode = ConnectNext(startNode, products[1].Ent as ProductInsert, wires[0], WireProductID, products[1].DrawingID, ref reversed);
						
					}
					catch (Exception e)
					{
						if (lastConnectErrorMessage != e.Message)
                            lastConnectErrorMessage += e.Message;
					}

					if (lastNode != null)
					{
						// The start node is added to the tree and lookup only if ConnectNext hung
						// the new node directly under it. Otherwise ConnectNext connected
						// somewhere else, and the temporary start node is discarded.
						if (lastNode.Parent != null && lastNode.Parent.ID == startNode.ID)
						{
							newConnectionNodes.Add(startNode);
							newConnectionNodes.Add(lastNode);

							lookUp[startNode.ID] = startNode;
							AddConnectionToTree(startNode);
						}
						else
						{
							newConnectionNodes.Add(lastNode);
						}
					}
					else
					{
						if (CanTryReverse)
						{
							var reverseIt = Enumerable.Reverse(products);
							wires.Reverse();

							return AddConnections2(reverseIt.ToArray(), wires, WireProductID, ref reversed, false);
						}
						else
						{
							wires.Clear();
							throw new Exception(lastConnectErrorMessage);
						}
					}
				}

				// Links after the first are never retried in reverse. A failure trims wires from
				// index n-1 onward and throws, but nodes connected earlier are kept.
				for (int n = 2; n < products.Length; n++)
				{
					try
					{
						lastNode = ConnectNext(lastNode, products[n].Ent as ProductInsert, wires[n - 1], WireProductID, products[n].DrawingID, ref reversed);
					}
					catch (Exception e)
					{
						if (lastConnectErrorMessage != e.Message)
						{
							lastConnectErrorMessage += e.Message;
						}

						wires.RemoveRange(n - 1, wires.Count - (n - 1));
						throw new Exception(lastConnectErrorMessage);
					}

					if (lastNode == null)
					{
						//remove any splines we split off during connecting that don't match
						wires.RemoveRange(n - 1, wires.Count - (n - 1));

						throw new Exception(lastConnectErrorMessage);
					}
					else
					{
						newConnectionNodes.Add(lastNode);
					}
				}



				// The error text is cleared only on full success; failures build it up across the
				// forward and reverse attempts.
				lastConnectErrorMessage = "";
				RaiseTreeUpdated();
				
				return newConnectionNodes;
			}

			return null;
		}

        /// <summary>
        /// A LAN cloud can only be a top-level parent. Under any other parent, a switch can only
        /// hang from another switch, and a switch can only feed gateways, switches, touchscreens or
        /// snapshot controllers.
        /// </summary>
        private void ApplyNethswNecyRule(ConnectionNode last, ProductInsert prod, int WireProductID)
        {
            Product nextProduct = Project.Project.Instance.ProductSchedule.GetProduct(prod.ProductID);
            Product lastProduct = Project.Project.Instance.ProductSchedule.GetProduct(last.Product.ProductID);

            if (nextProduct.IsLANCloud())
                throw new Exception(" LAN cloud must be at top level");

            if (!lastProduct.IsLANCloud())
            {
                bool nextIsSwitch = nextProduct.IsEthernetSwitch();
                bool lastIsSwitch = lastProduct.IsEthernetSwitch();

                if (nextIsSwitch && !lastIsSwitch)
                    throw new Exception(" Network switch must be at top level");

                if (lastIsSwitch && !nextProduct.IsGateway() && !nextIsSwitch && !nextProduct.IsFrescoTouchscreen() && !nextProduct.IsSnapshotController())
                    throw new Exception(" Network switch can only connect to system controllers");
            }
        }

        /// <summary>
        /// Returns true only when the parent is a LAN cloud and the child is an allowed device. It
        /// throws for any other child of a LAN cloud, and returns false when the parent is not a
        /// LAN cloud.
        /// </summary>
        private bool ApplyLANCloudRule(Product last, Product next)
        {
            if (last.IsLANCloud())
            {
                string catalog = next.Catalog.ToLower();
                if (catalog.StartsWith("nethsw") || catalog.StartsWith("necy ") || catalog.StartsWith("necya ")
                    || catalog.StartsWith("ngwy2") || catalog.StartsWith("xpa brg") || catalog.StartsWith("nadr")
                    || catalog.StartsWith("fcs 7tsn") || catalog.StartsWith("cipgw") || catalog.StartsWith("pwvia")
                    || next.IsSnapshotController())
                    return true;
                else
                    throw new Exception("LAN cloud cannot to connect to device");
            }
            return false;
        }

        /// <summary>
        /// A bridge can only be fed by a bridge or a gateway. Returns true to mark that the rule
        /// applied and false when the child is not a bridge.
        /// </summary>
        private bool ApplynBRGParentRule(Product last, Product next)
        {
            if (next.IsBridge())
            {
                var IsGatewayCase = last.IsGateway();

                if (last.IsBridge() || last.IsGateway())
                {
                    return true;//connects to nothing, validity will be checked another time as last product!
                }
                else
                {
                    throw new Exception($@"{last.Catalog} cannot be upstream of a bridge");
                }
            }
            return false;
        }

        #region Product Connection Rules

        /// <summary>
        /// Check if the next product prefers to be connected with the last product.
        /// </summary>
        /// <param name="lastNode">Node the next product is being connected to.</param>
        /// <param name="lastProd">Product of the last node.</param>
        /// <param name="nextProd">Product being connected.</param>
        /// <param name="wireID">Wire type used for the connection.</param>
        private void GeneralConnectionOrderRule(ConnectionNode lastNode, Product lastProd, Product nextProd, int wireID)
        {
            if (lastProd is null || nextProd is null)
                return;

            var lastProperties = lastProd.GetProperty<ConnectivityProperties>();
            var nextProperties = nextProd.GetProperty<ConnectivityProperties>();

            if (lastProperties is null || nextProperties is null)
                return;

            var wireType = GetWireType(wireID);

            switch (wireType)
            {
                // The preference and port checks are skipped for these wire types.
                case ConnectionWire.CAT5:
                case ConnectionWire.CAT5Ethernet:
                    break;
                default:

                    // Both products have connectivity properties here, because a missing one
                    // returns above.
                    bool lastNextVal = lastProperties.CheckPrefersToBeParentForWire(wireType);

                    if (nextProperties.CheckPrefersToBeParentForWire(wireType))
                    {
                        bool lastParentVal = false;
                        if (lastNode != null)
                        {
                            //recursively find root node, then check if it prefers connecting after nbrg2
                            ConnectionNode parentNode;
                            // Walks up to the root of the chain, because the root's preference
                            // decides whether this order is allowed.
                            for (parentNode = lastNode; parentNode.Parent != null; parentNode = parentNode.Parent) ;

                            //Check if next producta prefers being parent over with the new regime
                            var lastParentProduct = Project.Project.Instance.ProductSchedule.GetProduct(parentNode.Product.ProductID);
                            if (lastParentProduct != null)
                            {
                                var lastParentProperites = lastParentProduct.GetProperty<ConnectivityProperties>();

                                if (lastParentProperites != null)
                                {
                                    lastParentVal = lastParentProperites.CheckPrefersToBeParentForWire(wireType);
                                }

                            }
                        }
                        else
                        {

                            lastParentVal = lastNextVal;
                        }


                        //Checks if we want to swap the product order and still execute connection request
                        if (!lastParentVal)
                        {
                            // The message text must stay as it is, because the caller may use it
                            // to spot a required order swap and retry in reverse.
                            throw new Exception("Product order should be reversed");
                        }
                    }


                    //compare max children before connecting with product order swapping
                    var maxChildrenForConnectingProduct = lastProperties.GetMaxChildrenForWire(wireType);
                    // If the new product takes more children on this wire than its parent, it
                    // should sit above the parent, unless the parent prefers to be the parent.
                    if (nextProperties.GetMaxChildrenForWire(wireType) > maxChildrenForConnectingProduct)
                    {
                        //Connecting product has more children than the current parent, check if reversing is required (prefered)
                        if (!lastNextVal)
                        {
                            throw new Exception("Product order should be reversed");
                        }
                    }
                    break;
			} 
        }

        private bool ApplySwitchRule(ProductInsert insert, Product product, ConnectionNode node, int wireType)
        {
            if (product.IsEthernetSwitch())
            {
                // A switch node is full when its child count reaches the product's maximum for the
                // wire; returns true when the product is a switch and there is room.
                if (node != null && node.Children.Count >= GetProductMaxChildren(insert, wireType))
                    throw new Exception(product.Catalog + " has no more available ports");
                return true;
            }
            return false;
        }
        #endregion



    }
}
