/*
 * Orders, filters and copies the manager's entities for drawing, renders the visible non-room
 * drawing to a PNG backed by an image frame, and runs cleanup passes that drop broken blocks,
 * clouds, definitions, null entries and out-of-order spline knots. Entities are read from the
 * manager's separate dictionaries (background, rooms, products, wires, blocks, productBlocks).
 * Room nesting is cached in InnerRoomIDLookup: GetInnerRooms fills the cache,
 * ResetInnerRoomLookupForRoom and UpdateRoomsLookup drop entries so the next query recomputes
 * them, and GetRoomFillPolygons reads it to cut holes. It also forces entity heights, syncs NPS
 * attribute visibility and raises RF and product-update events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using IXRARIX.BaseDesigner.Drawing;
using Point = IXRARIX.BaseDesigner.Drawing.Point;
using IXRARIX.BaseDesigner.Information;
using System.Data;
using System.Net.Http;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace IXRARIX.BaseDesigner.EntityManager
{
	public partial class EntityManager
	{
		/// <summary>
		/// Builds the draw order: background images first (largest area at the front), then the
		/// other background entities, then text, wires, rooms, products from lowest to highest Z,
		/// block definitions and product blocks.
		/// </summary>
		public Entity[] GetAllEntitiesOrderImages()
		{
			List<Entity> retEnts = new List<Entity>();
			Dictionary<Entity, double> priorityImages = new Dictionary<Entity, double>();
			List<Text> textEnts = new List<Text>();
			foreach (Entity ent in this.background.Values)
			{
				if (ent is Text text)
					textEnts.Add(text);
				if (ent is ImageFrame image)
				{
					// Area is the sort key, so bigger images sit further back in the drawing.
					double size = image.Width * image.Length;
					priorityImages[image] = size;
					continue;
				}
				if (ent is BlockInsert block)
				{
					if (block.BlockReference == null || block.BlockReference.Symbol == null)
					{
						continue;
					}
					// -1 marks a symbol with no image; if a symbol holds several image frames, the
					// last one's scaled area is kept.
					double imageSize = -1;
					foreach (var def in block.BlockReference.Symbol)
						if (def is ImageFrame imageDef)
							imageSize = imageDef.Width * imageDef.Length * block.ShapeScale;

					// Inserts whose symbol has no image, or a zero-area image, go to the ordinary
					// list; inserts with a null reference or symbol were skipped above and are not
					// returned at all.
					if (imageSize > 0)
						priorityImages[block] = imageSize;
					else
						retEnts.Add(ent);
					continue;
				}
				retEnts.Add(ent);
			}
			// Sorted ascending and each inserted at index 0, so the largest ends up first: areas
			// 10, 50, 30 sort to 10, 30, 50 and come out as 50, 30, 10.
			foreach (var pair in from x in priorityImages orderby x.Value select x)
				retEnts.Insert(0, pair.Key);

			retEnts.AddRange(textEnts);
			retEnts.AddRange(this.wires.Values);
			retEnts.AddRange(this.rooms.Values);
			retEnts.AddRange(this.products.Values.OrderBy(x => x.Basepoint.Z));
			retEnts.AddRange(this.blocks.Values);
			retEnts.AddRange(this.productBlocks.Values);
			return retEnts.ToArray();
		}

		/// <summary>
		/// Refreshes the non-product blocks first so the reference checks see current state, then
		/// collects inserts with a missing or empty symbol and definitions with a null symbol, and
		/// removes them in one call after both loops.
		/// </summary>
		private void RemoveNullBlocks()
		{
			this.RefreshNonProductBlocks();
			List<Entity> toRemove = new List<Entity>();

			foreach (Entity ent in this.background.Values)
				if (ent is BlockInsert)
				{
					BlockInsert block = (BlockInsert)ent;
					if (block.BlockReference == null || block.BlockReference.Symbol == null || block.BlockReference.Symbol.Count() == 0)
					{
						toRemove.Add(ent);
					}
				}
			foreach (BlockDefinition bDef in this.blocks.Values)
				if (bDef != null && bDef.Symbol == null)
					toRemove.Add(bDef);

			this.RemoveEntities(toRemove);

		}

		/// <summary>
		/// A cloud with fewer than three vertices cannot enclose an area, so it is removed by ID.
		/// </summary>
		private void RemoveBadClouds()
		{
			List<RevisionCloud> clouds = this.GetAllType<RevisionCloud>();
			List<int> IDsToRemove = new List<int>();
			foreach (RevisionCloud cloud in clouds)
			{
				if (cloud.Vertices.Length < 3)
					IDsToRemove.Add(cloud.ID);
			}
			this.RemoveEntities(IDsToRemove);
		}

		/// <summary>
		/// Collects the definition IDs referenced by block inserts and products; Except keeps the
		/// definitions nobody references, e.g. defs 1, 2, 3 with references 1, 1, 3 leave only 2.
		/// Duplicates in usedDefs do no harm because Except works as a set.
		/// </summary>
		private void RemoveUnreferencedBlockDefs()
		{
			if (this.blocks.Count > 0)
			{
				var blocks = this.GetAllType<BlockInsert>();
				var prods = this.Products;
				List<int> usedDefs = new List<int>();
				foreach (var block in blocks)
				{
					if (block.BlockReference != null)
						usedDefs.Add(block.BlockReference.ID);
				}
				foreach (var prod in prods)
				{
					if (prod.BlockReference != null)
						usedDefs.Add(prod.BlockReference.ID);
				}

				int[] unsusedDefs = this.Blocks.Select(x => x.ID).ToList().Except(usedDefs).ToArray();
				if (unsusedDefs.Length > 0)
					this.RemoveEntities(unsusedDefs);
			}
		}

		/// <summary>
		/// Null entries are gathered first and removed in a second loop, after the enumeration of
		/// background has finished.
		/// </summary>
		private void RemoveNullEnts()
		{
			if (this.background.Count > 0)
			{
				List<int> toDelete = new List<int>();
				foreach (var pair in this.background)
				{
					if (pair.Value == null)
					{
						toDelete.Add(pair.Key);
					}

				}
				foreach (int ID in toDelete)
				{
					Entity removedEnt = null;
					this.background.TryRemove(ID, out removedEnt);
				}
			}
		}

		private void FixSplinesWithBadKnots()
		{
			foreach (var spline in this.GetAllType<Spline>())
			{
				spline.FixKnotsOutOfOrder();
			}
		}

		/// <summary>
		/// Returns deep copies, so the layer color overrides applied here never change the stored
		/// entities. A null layers argument falls back to the manager's own layers.
		/// </summary>
		public Entity[] GetAllVisibileEnts(LayerManager layers, bool forceOnRoomsProducts = false, bool hideProducts = false, bool includeRooms = true)
		{
			this.SyncProductBlocks();
			if (layers == null)
				layers = this.Layers;
			List<Entity> allEnts = new List<Entity>();
			allEnts.AddRange(this.background.Values);
			if (includeRooms)
			{
				allEnts.AddRange(this.rooms.Values);
			}
			if (!hideProducts)
			{
				allEnts.AddRange(this.products.Values);
				allEnts.AddRange(this.wires.Values);
			}
			List<Entity> ret = new List<Entity>();
			foreach (Entity ent in allEnts)
			{
				if (ent.Visible) // Entity is visible
				{
					if (layers.GetVisibility(ent.Layer)) //Entity's layer is visible
					{
						// Copied before any color change; everything below writes only to the
						// copy.
						Entity rEnt = ent.DeepCopy();
						var col = layers.GetColorOverride(ent.Layer);
						if (col.HasValue)
						{
							rEnt.Color = col.Value;
							// An insert's referenced definition gets the override color too.
							if (ent is BlockInsert)
							{
								BlockInsert newBlockInsert = (BlockInsert)rEnt;
								if (newBlockInsert != null)
								{
									if (newBlockInsert.BlockReference != null)
									{
										newBlockInsert.BlockReference.Color = rEnt.Color;
									}
								}
							}
						}
						if (ent is ProductInsert)
						{
							ProductInsert p = (ProductInsert)ent;

							ProductInsert product = ((ProductInsert)rEnt);
							// With no layer override the product color is set to Color.Empty
							// rather than left as copied.
							product.Color = col.HasValue ? col.Value : Color.Empty;
							// The clipping path is set from the stored product onto the copy.
							product.ClippingPath = p.ClippingPath;
						}
						ret.Add(rEnt);
					}
				}
				else if (forceOnRoomsProducts)
				{
					if (ent is Room || ent is IConnectable || ent is ProductInsert || ent is BlockDefinition)
						ret.Add(ent.DeepCopy());
				}
			}

			return ret.ToArray();
		}

		public ImageFrame GetDesignBackgroundAsImage(int width, string fileName, bool createLayer, bool addEntityToMgr)
		{
			// Products and wires are excluded through hideProducts, and rooms are filtered out
			// below, so only the background drawing is rendered.
			Entity[] ents = this.GetAllVisibileEnts(Layers, false, true);
			List<Entity> nonRooms = new List<Entity>();
			foreach (var ent in ents)
				if (!(ent is Room))
					nonRooms.Add(ent);
			ents = nonRooms.ToArray();
			// Returns null when nothing is visible; callers must handle that.
			if (ents.Length == 0)
				return null;

			// The temporary definition with ID -1 only serves to compute the combined bounds of
			// all entities.
			BlockDefinition entsContainer = new BlockDefinition(-1, ents);
			IXRARIX.BaseDesigner.Drawing.Rectangle bounds = entsContainer.GetBounds();
			// Two pixels more on each side keep the lines on the drawing's extent in the picture
			// (the right and bottom ones fell just past its last pixel); the frame takes the same
			// bounds, so the picture stays over the drawing.
			double margin = 2 * bounds.Width / width;
			bounds.Buffer(margin, margin);

			Bitmap entImage = ToGDIimageHelper.CreateEntityImage(ents, width, Color.White, bounds);
			// The file is written before the frame is created, so the frame always points to an
			// existing image. It is opened as a managed file, which takes the path's separators
			// as they are (under Mono the image library would take a '\' path literally).
			using (var file = System.IO.File.Create(fileName))
				entImage.Save(file, ImageFormat.Png);
			entImage.Dispose();

			// Layer 0 is used when no new layer is created.
			int layer = 0;
			if (createLayer)
				layer = this.Layers.AddPdfImageLayer("CAD as Image").ID;
			// Goes through CreateImageFrame when the entity should be added; otherwise a frame
			// with ID -1 is built here and not handed to the manager.
			if (addEntityToMgr)
				return CreateImageFrame(bounds.Basepoint, bounds.Width, bounds.Length, fileName, layer);
			else
				return new ImageFrame(-1)
				{
					Basepoint = bounds.Basepoint,
					Width = bounds.Width,
					Length = bounds.Length,
					Filename = fileName,
					Layer = layer
				};
		}

		/// <summary>
		/// Returns only the entities whose visibility actually changed; ones already in the
		/// requested state are left alone and not reported.
		/// </summary>
		public Entity[] SetVisibilityState(IList<Entity> ents, bool visible)
		{
			List<Entity> ret = new List<Entity>();
			foreach (Entity ent in ents)
				if (ent.Visible != visible)
				{
					ent.Visible = visible;
					ret.Add(ent);
				}
			return ret.ToArray();
		}

		/// <summary>
		/// Reads text in rows from top to bottom (Y descending) and left to right (X ascending),
		/// concatenating contents with no separator. Matched entities are removed from the passed
		/// list, so it must be mutable and is left without them. Example: A at (0,10), B at (5,10),
		/// C at (0,0) gives Y order 10,10,0 and X order 0,0,5; the first row yields A then B, the
		/// repeated row finds nothing left, and the last row yields C, so the result is "ABC".
		/// </summary>
		public static string GetStringFromTextEntities(IList<Text> Ents)
		{
			StringBuilder str = new StringBuilder();
			if (Ents != null)
			{
				List<double> Southsort = Ents.Select(x => x.Basepoint.X).ToList();
				Southsort.Sort();

				List<double> Westsort = Ents.Select(x => x.Basepoint.Y).ToList();
				Westsort.Sort();
				Westsort.Reverse();

				for (int i = 0; i < Westsort.Count; i++)
					for (int j = 0; j < Southsort.Count; j++)
					{
						Text delete = null;
						foreach (var ent in Ents)
							if (ent.Basepoint.X == Southsort[j])
								if (ent.Basepoint.Y == Westsort[i])
								{
									str.Append(ent.Content);
									delete = ent;
									break;
								}
						if (delete != null)
							Ents.Remove(delete);
					}
			}
			return str.ToString();
		}

		/// <summary>
		/// Copies each display flag onto the manager, the sensor pattern manager and the room and
		/// wire label helpers; nothing is redrawn here.
		/// </summary>
		public void ResetDisplayFlags(AllDisplayFlags flags)
		{
			ShowProductLabels = flags.ShowProductLabels;
			ShowProductZoneLabels = flags.ShowProductZoneLabels;
			ShowProductTags = flags.ShowProductTags;
			ShowProductCatalog = flags.ShowProductCatalog;
			ShowPID = flags.ShowPID;
			ShowSwitchLabels = flags.ShowSwitchLabels;
			ShowNPS = flags.ShowNPS;
			ShowLuminaireWattage = flags.ShowLuminaireWattage;
			SensorPatternMgr.PatternsVisible = flags.PatternsVisible;
			SensorPatternMgr.RadioRangeVisible = flags.RadioRangeVisible;
			SensorPatternMgr.SelectedPatternsVisible = flags.SelectedPatternsVisible;
			SensorPatternMgr.UseBeams = flags.Beams;
			SensorPatternMgr.UseRings = flags.Rings;

			RoomLabels.ShowRoomNames = flags.ShowRoomNames;
			WireLengthLabels.ShowWireLabels = flags.ShowWireLabels;
		}

		/// <summary>
		/// Dropping the cache entry makes the next GetInnerRooms call for this room recompute its
		/// inner rooms.
		/// </summary>
		public void ResetInnerRoomLookupForRoom(int roomID)
		{
			if (InnerRoomIDLookup.ContainsKey(roomID))
			{
				HashSet<int> removedSet;
				InnerRoomIDLookup.TryRemove(roomID, out removedSet);
			}
		}

		/// <summary>
		/// For each modified room: clears its cached inner rooms, returns and clears each room
		/// whose cached set lists it, then checks every other room. Each other room whose vertices
		/// are not all among the modified room's vertices is returned, and its cache is also
		/// cleared when every vertex of the modified room lies inside it or on one of its edges.
		/// Finally the modified room's fill paths are rebuilt. Rooms that appear in modifiedRooms
		/// are never added to the result, and each room appears at most once.
		/// </summary>
		public List<Room> UpdateRoomsLookup(ICollection<Entity> modifiedRooms)
		{
			List<Room> ret = new List<Room>();
			if (modifiedRooms == null)
				return ret;
			if (modifiedRooms.Count <= 0)
				return ret;
			foreach (var ent in modifiedRooms)
			{
				if (ent is Room)
				{
					Room modifiedRoom = (Room)ent;
					ResetInnerRoomLookupForRoom(ent.ID);
					foreach (var id in InnerRoomIDLookup.Keys.Where(x => { return InnerRoomIDLookup[x].Contains(ent.ID); }))
					{
						if (ret.FirstOrDefault(x => x.ID == id) == null && rooms.ContainsKey(id) &&
							modifiedRooms.FirstOrDefault(x => x.ID == id) == null)
						{
							ret.Add(rooms[id]);
							ResetInnerRoomLookupForRoom(id);
						}
					}
					foreach (var other in rooms.Values)
						if (other.ID != modifiedRoom.ID)
						{
							bool containsRoom = false;
							// A room whose vertices are all among the modified room's vertices
							// counts as contained and is neither returned nor cleared.
							if (modifiedRoom.Vertices.Length >= other.Vertices.Length)
							{
								containsRoom = true;
								foreach (var vertex in other.Vertices)
									if (!modifiedRoom.Vertices.Contains(vertex))
									{
										containsRoom = false;
										break;
									}
							}
							if (!containsRoom)
							{
								bool otherIsInRoom = false;
								foreach (var vert in modifiedRoom.Vertices)
								{
									if (!GeometryUtilities.IsPointInPolygon(other.Vertices, vert))
									{
										bool alreadyTested = false;
										for (int i = 0; i < other.Vertices.Length - 1; i++)
										{
											if (GeometryUtilities.IsPointOnLine(vert, other.Vertices[i], other.Vertices[i + 1]))
											{
												alreadyTested = true;
												break;
											}
										}
										if (!alreadyTested)
										{
											otherIsInRoom = true;
											break;
										}
									}
								}
								if (!otherIsInRoom)
									ResetInnerRoomLookupForRoom(other.ID);
								if (ret.FirstOrDefault(x => x.ID == other.ID) == null && modifiedRooms.FirstOrDefault(x => x.ID == other.ID) == null)
									ret.Add(other);
							}
						}
					modifiedRoom.FillPaths = GetRoomFillPolygons(modifiedRoom);
				}
			}
			return ret;
		}

		/// <summary>
		/// Uses the cache when present, skipping IDs whose rooms no longer exist; otherwise
		/// computes through the vertex overload with this room's ID, which stores the result. A
		/// null room gives an empty list.
		/// </summary>
		public List<Room> GetInnerRooms(Room outerRoom)
		{

			if (outerRoom == null)
				return new List<Room>();
			if (InnerRoomIDLookup.ContainsKey(outerRoom.ID))
			{
				List<Room> retRooms = new List<Room>();
				foreach (int id in InnerRoomIDLookup[outerRoom.ID])
				{
					if (rooms.ContainsKey(id))
						retRooms.Add(rooms[id]);
				}
				return retRooms;

			}
			else
				return GetInnerRooms(outerRoom.Vertices, outerRoom.ID);
		}
		/// <summary>
		/// A room counts as inner when every one of its vertices lies inside roomVerts or on one of
		/// its edges. With checkForAllVerts, a room that has every one of roomVerts among its own
		/// vertices is excluded as enclosing or equal. Fewer than three vertices, or at most one
		/// room, returns an empty list without touching the cache.
		/// </summary>
		public List<Room> GetInnerRooms(Vector3[] roomVerts, int roomID = -1, bool checkForAllVerts = true)
		{
			if (roomVerts == null || this.rooms == null)
				return new List<Room>();
			if (roomVerts.Length <= 2 || rooms.Count <= 1)
				return new List<Room>();
			// ConcurrentBag because the parallel loop adds from several threads; the order of the
			// result is therefore not fixed.
			ConcurrentBag<Room> found = new ConcurrentBag<Room>();
			// this loop should be slow only on the first time for a room, after it will more or less be near instant.
			Parallel.ForEach(this.rooms.Values.ToArray(), other =>
			{
				if (other.ID != roomID && other.Vertices != null)
				{
					bool containsRoom = false;
					if (checkForAllVerts && other.Vertices.Length >= roomVerts.Length)
					{
						containsRoom = true;
						foreach (var vertex in roomVerts)
							if (!other.Vertices.Contains(vertex))
							{
								containsRoom = false;
								break;
							}
					}
					if (!containsRoom)
					{
						bool otherIsInRoom = false;
						foreach (var vert in other.Vertices)
						{
							if (!GeometryUtilities.IsPointInPolygon(roomVerts, vert))
							{
								bool alreadyTested = false;
								for (int i = 0; i < roomVerts.Length - 1; i++)
								{
									if (GeometryUtilities.IsPointOnLine(vert, roomVerts[i], roomVerts[i + 1]))
									{
										alreadyTested = true;
										break;
									}
								}
								if (!alreadyTested)
								{
									otherIsInRoom = true;
									break;
								}
							}

						}
						if (!otherIsInRoom)
							found.Add(other);
					}
				}
			});
			// Only a real room ID stores the result, replacing any earlier set, so calls with the
			// default -1 never change the cache.
			if (roomID >= 0)
			{

				InnerRoomIDLookup[roomID] = new HashSet<int>();
				foreach (var rm in found)
				{
					InnerRoomIDLookup[roomID].Add(rm.ID);
				}
			}
			return found.ToList();
		}

		/// <summary>
		/// Rooms nested inside an inner room are dropped, so only the outermost inner rooms become
		/// holes. If tessellation throws, the empty list is returned and the room gets no fill.
		/// </summary>
		public List<List<Vector3>> GetRoomFillPolygons(Room room)
		{
			List<List<Vector3>> polygons = new List<List<Vector3>>();
			List<Room> innerRooms = GetInnerRooms(room);
			// no holes! set to outer room vertices and return
			if (innerRooms.Count <= 0)
			{
				polygons.Add(room.Vertices.ToList());
				return polygons;
			}
			// Iterates over a copy because innerRooms is modified inside the loop.
			foreach (var innerRoom in innerRooms.ToArray()) // remove rooms nested inside other inner rooms
			{
				foreach (var IrIr in GetInnerRooms(innerRoom))
				{
					innerRooms.Remove(IrIr);
				}
			}
			try
			{
				polygons = GeometryUtilities.TesselateWithHoles(room, innerRooms);
			}
			catch
			{
			}
			return polygons;
		}

		/// <summary>
		/// Replaces the Z of every point an entity holds with newHeight, keeping X and Y. The casts
		/// are tried in order and only the first match runs; a spline gets its basepoint and all
		/// three point arrays updated, and other entity types are left unchanged.
		/// </summary>
		public static void ForceSetHeight(Entity ent, double newHeight)
		{
			Polyline poly = ent as Polyline;
			if (poly != null)
			{
				List<Vector3> newVerts = new List<Vector3>();
				foreach (Vector3 vert in poly.Vertices)
					newVerts.Add(new Vector3(vert.X, vert.Y, newHeight));
				poly.Vertices = newVerts.ToArray();
			}
			else
			{
				Point point = ent as Point;
				if (point != null)
				{
					point.Location = new Vector3(point.Location.X, point.Location.Y, newHeight);
				}
				else
				{
					Arrow arrow = ent as Arrow;
					if (arrow != null)
					{
						arrow.Location = new Vector3(arrow.Location.X, arrow.Location.Y, newHeight);
					}
					else
					{
						Shape shape = ent as Shape;
						if (shape != null)
						{
							shape.Basepoint = new Vector3(shape.Basepoint.X, shape.Basepoint.Y, newHeight);
							Spline spline = shape as Spline;
							if (spline != null)
							{
								if (spline.Knots != null)
								{
									List<Vector3> newKnots = new List<Vector3>();
									foreach (var knot in spline.Knots)
										newKnots.Add(new Vector3(knot.X, knot.Y, newHeight));
									spline.Knots = newKnots.ToArray();
								}
								if (spline.ControlPoints != null)
								{
									List<Vector3> newCps = new List<Vector3>();
									foreach (var cps in spline.ControlPoints)
										newCps.Add(new Vector3(cps.X, cps.Y, newHeight));
									spline.ControlPoints = newCps.ToArray();
								}
								if (spline.CombinedKnotsCps != null)
								{
									List<Vector3> newCombined = new List<Vector3>();
									foreach (var Comb in spline.CombinedKnotsCps)
										newCombined.Add(new Vector3(Comb.X, Comb.Y, newHeight));
									spline.CombinedKnotsCps = newCombined.ToArray();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Defaults to all products. Only products whose NPS attribute visibility differs from
		/// ShowNPS are changed: their attribute is shown or hidden, repositioned at the top of the
		/// product's block definition and marked for symbol refresh. The attribute sync runs once
		/// at the end, and only if something changed; pass syncAtts false to leave it to the
		/// caller.
		/// </summary>
		public void SyncNPSAttributes(ICollection<Entity> ents = null, bool syncAtts = true)
		{
			if (ents == null)
				ents = this.GetAllProducts();
			bool anyChanges = false;
			foreach (Entity ent in ents)
			{
				ProductInsert prod = ent as ProductInsert;
				if (prod != null)
				{
					if (prod.Attributes != null && prod.Attributes.ContainsKey("NPS") && prod.Attributes["NPS"].Visible != this.ShowNPS)
					{
						prod.Attributes["NPS"].Visible = this.ShowNPS;
						anyChanges = true;
						prod.ResetAttributeLocation(BlockAttribute.Position.Top, SensorPatternMgr.GetProductBlockDef(prod.ProductID));
						prod.refreshSymbol = true;
					}
				}
			}
			if (anyChanges && syncAtts)
				this.SyncAttributesOnRefreshFlag(false);
		}

		/// <summary>
		/// Returns false when no entity has that ID.
		/// </summary>
		public bool ReGuidEntity(int entityId, Guid guid)
		{
			Entity ent = GetEntity(entityId);
			if (ent != null)
			{
				ent.Guid = guid;
				return true;
			}
			return false;
		}

		public delegate void DirtyRFEvent();

		public event DirtyRFEvent ClearRFCalcs;

		public event EventHandler<List<ProductInsert>> AirDeviceUpdated;

		public void RaiseClearRFCalcs()
		{
			// Raising with no subscribers does nothing.
			ClearRFCalcs?.Invoke();
		}

		/// <summary>
		/// Gathers the entity of each InstanceInfo or RadioInstanceInfo, ignores other objects and
		/// forwards the list, even if empty, to the list overload; a null array raises nothing.
		/// </summary>
		public void RaiseProductsUpdated(object[] propertyObjects)
		{
			if (propertyObjects == null)
				return;
			List<ProductInsert> updated = new List<ProductInsert>();
			foreach (var o in propertyObjects)
			{
				if (o is InstanceInfo inst)
					updated.Add(inst.Ent);
				else if (o is RadioInstanceInfo inst2)
					updated.Add(inst2.Ent);
			}
			RaiseProductsUpdated(updated);
		}
	}
}
