/*
 * Answers room and selection-group questions for the entity manager, and repairs its state after
 * loading. Room-to-product answers come from RoomProductsLookup, a cache keyed by Room. The query
 * methods fill it on demand through the Room overload of GetRoomProducts, and InvalidateLookups or
 * RefreshAllRoomProducts clear it. Selection groups are sets of entity IDs in SelectionGroups:
 * grouping calls expand a selection to every partner, and copy handling rebuilds only groups whose
 * members were all copied. The constructor sets up empty stores and helpers, while OnDeserialized
 * reseeds IDs and runs a fixed series of repairs over loaded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using IXRARIX.SharedData;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;


using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.EntityManager
{
    using Project = IXRARIX.Project;
    public partial class EntityManager
    {
        #region Properties
        /// <summary>
        /// These four flags start true, unlike the Show properties declared further down, which
        /// have no initialiser and so start false until set.
        /// </summary>
        public bool ShowProductTags { get; set; } = true;
        public bool ShowSwitchLabels { get; set; } = true;
        public bool ShowNPS { get; set; } = true;
        public bool ShowPlugLoad { get; set; } = true;

        /// <summary>
        /// Cache of products per room, keyed by the Room instance rather than its ID, so a hit
        /// needs the same Room object. RefreshRoomProductLookup drops single entries, while
        /// InvalidateLookups and RefreshAllRoomProducts clear it all.
        /// </summary>
        private ConcurrentDictionary<Room, List<ProductInsert>> RoomProductsLookup = new ConcurrentDictionary<Room, List<ProductInsert>>();
        private ConcurrentDictionary<int, HashSet<int>> InnerRoomIDLookup = new ConcurrentDictionary<int, HashSet<int>>();

        #endregion

        #region Room Methods

        /// <summary>
        /// Picks the room whose polygon contains the product's test point, preferring the smallest
        /// Area when rooms are nested. For example, a closet inside an office gives two matches and
        /// the closet's lower Area wins. Returns null when no room contains the point.
        /// </summary>
        public Room GetSmallestContainingRoom(ProductInsert insert)
        {
            // Get the bounds of the insert point
            Point point = new Point(insert.Basepoint, -1);

            // Expand the bounds to be as large as the product geometry.
            if (insert.BlockReference != null)
            {
                // Bounds are only read after GetBounds has had a chance to fill them; the
                // following null check covers the case where they stay empty.
                if (insert.BlockReference.Bounds == null)
                {
                    insert.BlockReference.GetBounds(false);
                }

                // verify it's not null again after generating it
                if (insert.BlockReference.Bounds != null)
                {
                    // The test point is shifted by the bounds' basepoint and then turned about the
                    // insert basepoint, so it follows the drawn symbol. For example, an insert at
                    // (10,5) with a bounds basepoint of (2,1) is tested at (12,6) before any
                    // rotation.
                    point.Location += insert.BlockReference.Bounds.Basepoint;
                    // The two comparisons together mean "not exactly zero", so rotation is skipped
                    // only for an orientation of 0.
                    if (insert.Orientation > 0 || insert.Orientation < 0)
                        point.Rotate(insert.Basepoint, insert.Orientation);
                }
            }

            // A concurrent bag is used because the parallel loop below adds matches from several
            // threads at once.
            ConcurrentBag<Room> containingRooms = new ConcurrentBag<Room>();
            Parallel.ForEach(rooms.Values, (r) =>
            {
                if (GeometryUtilities.IsPointInPolygon(r.Vertices, point.Location))
                {
                    containingRooms.Add(r);
                }
            });
            // Ordering by Area and taking the first gives the smallest match, or null for none.
            // Rooms of equal area come back in no fixed order, since the bag's order depends on
            // thread timing.
            return containingRooms.OrderBy(x => x.Area).FirstOrDefault();
        }

        /// <summary>
        /// Drops the cached list for this room, then calls the Room overload of GetRoomProducts, so
        /// the room is looked up afresh instead of being served from the old entry.
        /// </summary>
        public void RefreshRoomProductLookup(Room room)
        {
            if (RoomProductsLookup != null && RoomProductsLookup.ContainsKey(room))
            {
                List<ProductInsert> list = new List<ProductInsert>();
                RoomProductsLookup.TryRemove(room, out list);
            }

            GetRoomProducts(room);

        }

        /// <summary>
        /// Looks the room up by ID and serves its products from the cache when present, otherwise
        /// defers to the Room overload. An unknown ID gives null. A cache hit returns the stored
        /// list itself, not a copy, so a caller that edits it changes the cached entry.
        /// </summary>
        public List<ProductInsert> GetRoomProducts(int roomID)
        {
            if (rooms.ContainsKey(roomID))
            {
                Room ent = rooms[roomID];
                if (RoomProductsLookup != null && RoomProductsLookup.ContainsKey(ent))
                {
                    return RoomProductsLookup[ent];
                }
                else
                {
                    return GetRoomProducts(ent);
                }
            }
            return null;
        }

        /// <summary>
        /// Calls GetRoomProducts for each current room not yet in the cache, then copies the cache
        /// into a new dictionary. The lists in it are the cached ones, and any cache entry for a
        /// room no longer in rooms is copied too, because nothing here prunes the cache.
        /// </summary>
        public Dictionary<Room, List<ProductInsert>> GetProductsGroupedByRoom()
        {
            foreach (Room room in rooms.Values)
            {
                if (RoomProductsLookup == null || !RoomProductsLookup.ContainsKey(room))
                {
                    GetRoomProducts(room);
                }
            }
            return RoomProductsLookup.ToDictionary(x => x.Key, x => x.Value);
        }

        #endregion

        #region Group Methods

        /// <summary>
        /// Expands a selection so that picking any group member brings in the whole group. For
        /// example, searching {A} with groups {A,B} and {A,C} gives A, B and C. A HashSet collapses
        /// repeats when an entity is searched twice or sits in several groups. With no groups the
        /// input array itself comes back, and a null input returns null.
        /// </summary>
        public Entity[] GetGroupedEntities(Entity[] search)
        {
            if (search != null)
            {
                if (SelectionGroups != null && SelectionGroups.Count > 0)
                {
                    HashSet<Entity> returnList = new HashSet<Entity>();
                    foreach (Entity ent in search)
                    {
                        returnList.Add(ent);
                        foreach (SelectionGroup group in SelectionGroups)
                        {
                            if (group.Contains(ent.ID))
                            {
                                foreach (Entity e in GetEntities(group.Ids, GetAllFilters))
                                {
                                    returnList.Add(e);
                                }

                            }
                        }
                    }

                    return returnList.ToArray();
                }
            }

            return search;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it change the manager's
        /// groups.
        /// </summary>
        public List<SelectionGroup> GetAllGroups()
        {
            return SelectionGroups;
        }

        /// <summary>
        /// The given list is taken as is, not copied, and becomes the live group list used by every
        /// grouping call.
        /// </summary>
        public void SetAllGroups(List<SelectionGroup> fromUndo)
        {
            SelectionGroups = fromUndo;
        }

        /// <summary>
        /// Single-entity form of the expansion. Unlike the array form, a null search or an empty
        /// group list still yields a one-element array, so a null search gives an array holding
        /// null. FindCopiedGroups relies on always getting at least the entity itself, and treats a
        /// length above one as grouped.
        /// </summary>
        public Entity[] GetGroupedEntities(Entity search)
        {
            if (search != null)
            {
                if (SelectionGroups != null && SelectionGroups.Count > 0)
                {
                    HashSet<Entity> returnList = new HashSet<Entity>();
                    returnList.Add(search);
                    foreach (SelectionGroup group in SelectionGroups)
                    {
                        if (group.Contains(search.ID))
                        {
                            foreach (Entity e in GetEntities(group.Ids, GetAllFilters))
                            {
                                returnList.Add(e);
                            }

                        }
                    }

                    return returnList.ToArray();
                }
            }
            return new Entity[] { search };
        }

        /// <summary>
        /// Collects the IDs of every group containing the entity, without duplicates; the entity's
        /// own ID is included because each such group contains it. It returns null, not an empty
        /// list, when the entity is null, no groups exist, or no group contains it.
        /// </summary>
        public List<int> GetGroupedIds(Entity search)
        {
            if (search != null)
            {
                if (SelectionGroups != null && SelectionGroups.Count > 0)
                {
                    List<int> returnList = new List<int>();
                    foreach (SelectionGroup group in SelectionGroups)
                    {
                        if (group.Contains(search.ID))
                        {
                            returnList.AddRange(group.Ids);
                        }
                    }
                    if (returnList.Count > 0)
                    {
                        return returnList.Distinct().ToList();
                    }
                }
            }
            return null;
        }

        public bool EntityIsGrouped(int search)
        {
            foreach (SelectionGroup group in SelectionGroups)
            {
                if (group.Contains(search))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Expands the selection through existing groups before grouping. So grouping A with B,
        /// when B already shares a group with C, records one new group of A, B and C. Fewer than
        /// two entities after expansion adds nothing, and the older groups stay, so the new group
        /// overlaps them.
        /// </summary>
        public void MakeGroup(Entity[] search)
        {
            Entity[] toBeGrouped = GetGroupedEntities(search);
            if (toBeGrouped != null && toBeGrouped.Length > 1)
                SelectionGroups.Add(new SelectionGroup(toBeGrouped.Select(x => x.ID)));
        }

        /// <summary>
        /// Builds a group from the selection's IDs and removes the first stored group that
        /// SelectionGroup.Equals deems equal to it, returning true. With no match, or a null
        /// selection, nothing changes and false is returned.
        /// </summary>
        public bool BreakGroup(Entity[] search)
        {
            if (search != null)
            {
                SelectionGroup sg = new SelectionGroup(search.Select(x => x.ID));
                foreach (SelectionGroup group in SelectionGroups)
                {
                    if (sg.Equals(group))
                    {
                        SelectionGroups.Remove(group);
                        // Returning straight after Remove stops the foreach from going on over a
                        // list it has just changed, which would make List enumeration throw.
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The keys of copyMap are the source entities that are searched for groups; the values are
        /// the entities that end up grouped anew.
        /// </summary>
        public void CheckForCopiedGroups(Dictionary<Entity, Entity> copyMap)
        {
            // Searches the entities that got copied and checks if all their group partners were also copied. If so, returns a list of entitity arrays that can be used to create new groups.
            List<Entity[]> foundGroups = FindCopiedGroups(copyMap);

            // re-creates the found groups
            RecreateCopiedGroups(foundGroups);
        }

        /// <summary>
        /// Each array goes through MakeGroup, so it is widened by any groups its members already
        /// belong to, and skipped if it holds fewer than two entities.
        /// </summary>
        public void RecreateCopiedGroups(List<Entity[]> found)
        {
            if (found != null && found.Count > 0)
            {
                foreach (Entity[] group in found)
                {
                    MakeGroup(group);
                }
            }
        }

        /// <summary>
        /// Works in three passes. First it gathers each distinct set of partners of the copied
        /// keys, then keeps only sets whose member IDs were all copied, then maps each kept set to
        /// the copies in the same order. For example, a group {1,2,3} with only 1 and 2 copied is
        /// dropped; with all three copied, the result holds their copies. GetGroupedEntities merges
        /// every group an entity is in, so overlapping groups become one candidate set.
        /// </summary>
        public List<Entity[]> FindCopiedGroups(Dictionary<Entity, Entity> copyMap)
        {
            // Gather all the groups that exist by searching each of the copied entities.
            List<SelectionGroup> actualGroupExists = new List<SelectionGroup>();
            List<Entity[]> allGroups = new List<Entity[]>();
            foreach (Entity e in copyMap.Keys)
            {
                Entity[] ents = GetGroupedEntities(e);
                if (ents.Length > 1)
                {
                    // The flag starts true and turns false on a match with a stored set, so true
                    // here means the set is new and should be kept.
                    bool alreadyFound = true;
                    foreach (SelectionGroup g in actualGroupExists)
                    {
                        SelectionGroup sel = new SelectionGroup(ents.Select(x => x.ID));
                        if (g.Equals(sel))
                        {
                            alreadyFound = false;
                            break;
                        }
                    }
                    if (alreadyFound)
                    {
                        actualGroupExists.Add(new SelectionGroup(ents.Select(x => x.ID)));
                        allGroups.Add(ents);
                    }
                }
            }

            // Check if the full group was copied. If so, store them in the foundGroups list.
            List<Entity[]> foundGroups = new List<Entity[]>();
            // Whether a group was copied whole is decided by ID, not by entity reference.
            List<int> copyKeys = copyMap.Keys.Select(x => x.ID).ToList();
            foreach (Entity[] group in allGroups)
            {
                bool allFound = true;
                foreach (Entity e in group)
                {
                    if (!copyKeys.Contains(e.ID))
                    {
                        allFound = false;
                        break;
                    }
                }

                if (allFound)
                {
                    foundGroups.Add(group);
                }
            }

            // Turn the found groups into an array of entities in the same order so that they can be grouped on the other designer
            List<Entity[]> returnGroups = new List<Entity[]>();
            foreach (Entity[] group in foundGroups)
            {
                List<Entity> copyArray = new List<Entity>();
                bool missingPair = false;
                foreach (Entity ent in group)
                {
                    // Each member's copy is found by scanning the keys for a matching ID. A member
                    // with no matching key drops the whole group rather than leaving a partial
                    // one.
                    Entity e = copyMap.Keys.Where(x => x.ID == ent.ID).FirstOrDefault();
                    if (e != null)
                    {
                        copyArray.Add(copyMap[e]);
                    }
                    else
                    {
                        missingPair = true;
                        break;
                    }
                }
                if (!missingPair)
                {
                    returnGroups.Add(copyArray.ToArray());
                }
            }

            return returnGroups;
        }
        #endregion

        /// <summary>
        /// Sets up an empty store for each entity category, plus helper managers that are handed
        /// this instance. IDManager starts at 999; OnDeserialized and ResetMaxID replace it with
        /// one seeded from the highest existing ID.
        /// </summary>
        public EntityManager()
        {
            background = new ConcurrentDictionary<int, Entity>();
            products = new ConcurrentDictionary<int, ProductInsert>();
            wires = new ConcurrentDictionary<int, Entity>();
            rooms = new ConcurrentDictionary<int, Room>();
            blocks = new ConcurrentDictionary<int, BlockDefinition>();
            productBlocks = new ConcurrentDictionary<int, BlockDefinition>();

            IdentityManager = new IDManager(999);
            Layers = new LayerManager();
            SelectionGroups = new List<SelectionGroup>();
            Added = new List<Entity>();
            Removed = new List<Entity>();

            ProductLabelHeight = .66f;
            ShowProductLabels = true;

            SymbolType = Project.ProductManager.SymbolVariation.Plan;
            SensorPatternMgr = new SensorPatternManager2(this);
            RoomLabels = new RoomManager(this);
            WireLengthLabels = new WireLabelManager(this);
            RFCalculated = false;
        }

        /// <summary>
        /// Runs after loading. The ID counter is reseeded from the highest loaded ID first. Then
        /// cleanup passes run over rooms, geometry, blocks and entities, the wire-label manager is
        /// relinked to this instance, and finally panel circuit lists are normalised.
        /// </summary>
        private void OnDeserialized()
        {
            IdentityManager = new IDManager(GetHighestID());
            CleanUpRoomlines();
            FixLineThicknessAndRepeatVerts();
            RemoveNullEnts();
            RemoveNullBlocks();
            FixSplinesWithBadKnots();
            RemoveUnreferencedBlockDefs();
            RemoveBadClouds();
            MoveConnectionTextFromBackgroundToWires();
            AddMissingGuids();
            FixBlockAttributes();

            // A null set of shown wire products is replaced with an empty one, so the count check
            // below never reads null.
            if (WireLengthLabels != null)
            {
                WireLengthLabels.SetEntityManager(this);
                if (WireLengthLabels.ShownWireLabelProductIDs == null)
                {
                    WireLengthLabels.ShownWireLabelProductIDs = new HashSet<int>();
                }
                // When wire labels are on but no wire product is selected, the schedule's default
                // wire type is selected. Without a schedule, the labels are switched off instead.
                if (WireLengthLabels.ShowWireLabels && WireLengthLabels.ShownWireLabelProductIDs.Count <= 0)
                {
                    // Catalog is not loaded at this point while opening documents, so the wire catalog must be checked just-in-time.
                    if (Project.Project.Instance.ProductSchedule != null)
                    {
                        Product p = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
                        WireLengthLabels.ShownWireLabelProductIDs.Add(p.ID);
                    }
                    else
                    {
                        WireLengthLabels.ShowWireLabels = false;
                    }
                }
            }

            // Each panel location's circuit list is normalised: a null list becomes empty, null
            // entries are dropped, and null Line or Voltage values become empty strings.
            foreach (var e in BackgroundEntities)
            {
                if (e is PanelLoc pLoc)
                {
                    if (pLoc.Circuits == null)
                    {
                        pLoc.Circuits = new System.Collections.Generic.List<IXRARIX.BaseDesigner.Products.PanelCircuitInfo>();
                    }
                    else
                    {
                        // Walking from the end means RemoveAt only shifts entries already visited.
                        // For example, removing index 3 of 5 leaves indices 0 to 2, still to be
                        // checked, where they were.
                        for (var i = pLoc.Circuits.Count - 1; i >= 0; i--)
                        {
                            if (pLoc.Circuits[i] == null)
                            {
                                pLoc.Circuits.RemoveAt(i);
                            }
                            else
                            {
                                if (pLoc.Circuits[i].Line == null)
                                {
                                    pLoc.Circuits[i].Line = "";
                                }
                                if (pLoc.Circuits[i].Voltage == null)
                                {
                                    pLoc.Circuits[i].Voltage = "";
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Gives each entity loaded with an empty Guid a new one and leaves existing Guids alone;
        /// GetProductGuidRoomName keys its result by these Guids.
        /// </summary>
        private void AddMissingGuids()
        {
            foreach (Entity ent in GetAllEntities())
            {
                if (ent.Guid == Guid.Empty)
                {
                    ent.Guid = System.Guid.NewGuid();
                }
            }
        }

        /// <summary>
        /// Moves each product's SwitchLeg attribute under the key SwitchZone, relabelling the same
        /// attribute object. A product that already had a SwitchZone entry has it overwritten by
        /// the moved one.
        /// </summary>
        private void FixBlockAttributes()
        {
            foreach (ProductInsert p in products.Values)
            {
                if (p.Attributes != null && p.Attributes.ContainsKey("SwitchLeg"))
                {
                    BlockAttribute attribute = p.Attributes["SwitchLeg"];
                    attribute.Label = "SwitchZone";
                    p.Attributes.Remove("SwitchLeg");
                    p.Attributes["SwitchZone"] = attribute;
                }
            }
        }

        /// <summary>
        /// Reseeds the ID counter from the highest existing ID, the same step OnDeserialized takes
        /// first.
        /// </summary>
        public void ResetMaxID()
        {
            IdentityManager = new IDManager(GetHighestID());
        }

        #region Autosave
        public int ParentDesignerID
        {
            get;
            set;
        }
        public bool HasAutoSaveChanges
        {
            get;
            set;
        }
        #endregion Autosave

        #region Product Display



        public bool ShowProductLabels
        {
            get;
            set;
        }

        public float ProductLabelHeight { get; set; }

        public bool ShowProductZoneLabels
        {
            get;
            set;
        }

        public bool ShowProductCatalog
        {
            get;
            set;
        }

        public bool ShowPID 
        {
            get;
            set;
        }

        public bool ShowDeviceAddress
        {
            get;
            set;
        }

        public bool ShowLoadLabels
        {
            get;
            set;
        }

        public bool ShowLuminaireWattage
        {
            get;
            set;
        }

        public Project.ProductManager.SymbolVariation SymbolType { get; set; }

        /// <summary>
        /// Relinks the three helper managers to this instance. Any that are null are created new;
        /// an existing one is handed this instance instead, so it keeps its own settings.
        /// </summary>
        public void SetProductManager()
        {
            if (SensorPatternMgr == null)
            {
                SensorPatternMgr = new SensorPatternManager2(this);
            }
            else
            {
                SensorPatternMgr.SetEntMgrAndProdMgr(this);
            }

            if (RoomLabels == null)
            {
                RoomLabels = new RoomManager(this);
            }
            else
            {
                RoomLabels.SetEntityManager(this);
            }
            if (WireLengthLabels == null)
            {
                WireLengthLabels = new WireLabelManager(this);
            }
            else
            {
                WireLengthLabels.SetEntityManager(this);
            }
        }

        #endregion Product Display

        #region Room Linework Checking

        /// <summary>
        /// Runs during OnDeserialized. Rooms with null vertices or fewer than three are collected
        /// and removed together in one call after the loop.
        /// </summary>
        private void CleanUpRoomlines()
        {
            List<Entity> toRemove = new List<Entity>();
            foreach (Room r in rooms.Values)
            {
                // Remove degenerate rooms; a room saved without vertices is read back with null.
                if (r.Vertices == null || r.Vertices.Length < 3)
                {
                    toRemove.Add(r);
                    continue;
                }

                // Assign a default room height if the height is zero as if it's been entered in the ceiling field
                // Only return 0 if both room height and project height are 0.
                if (r.Height == 0 && Project.Project.Instance != null && Project.Project.Instance.Properties != null && Project.Project.Instance.Properties.ProjectCeilingHeight > 0)
                {
                    r.Height = Project.Project.Instance.Properties.ProjectCeilingHeight;
                }

                // A closed room whose last vertex differs from its first gets the first vertex
                // appended. For example, a square stored as four corners becomes five points, with
                // the start repeated.
                if (r.Closed)
                {
                    if (r.Vertices.First() != r.Vertices.Last())
                    {
                        List<Vector3> newVerts = r.Vertices.ToList();
                        newVerts.Add(r.Vertices.First());
                        r.Vertices = newVerts.ToArray();
                    }
                }
            }
            this.RemoveEntities(toRemove);
        }

        #endregion Room Linework Checking

        #region Room Methods

        /// <summary>
        /// Clears only the room-product cache; later queries refill entries through
        /// GetRoomProducts.
        /// </summary>
        public void InvalidateLookups()
        {
            RoomProductsLookup.Clear();
        }

        /// <summary>
        /// Clears the cache, then calls GetRoomProducts for every room in parallel. Several threads
        /// may touch the cache at once, which the concurrent dictionary allows.
        /// </summary>
        public void RefreshAllRoomProducts()
        {
            RoomProductsLookup.Clear();
            Parallel.ForEach(GetAllRooms(), (ent) =>
            {
                GetRoomProducts(ent as Room);
            });
        }

        /// <summary>
        /// Inverts the grouping into product ID to room. A product listed under two rooms keeps
        /// whichever room is visited last, because later writes overwrite earlier ones.
        /// </summary>
        public Dictionary<int, Room> GetProductRoomList()
        {
            Dictionary<Room, List<ProductInsert>> grouped = GetProductsGroupedByRoom();
            return GetProductRoomList(grouped);
        }

        /// <summary>
        /// The same inversion, keyed by product Guid, with the upper-cased room label as the value.
        /// </summary>
        public Dictionary<Guid, string> GetProductGuidRoomName()
        {
            Dictionary<Room, List<ProductInsert>> grouped = GetProductsGroupedByRoom();
            return GetProductGuidRoomNameList(grouped);
        }

        /// <summary>
        /// Searches the cache only, so it returns null for a product whose room is not yet cached
        /// or that lies in no room. Keys are copied to an array first, and each is rechecked before
        /// its list is read.
        /// </summary>
        public Room GetProductRoom(ProductInsert insert)
        {
            foreach (Room room in RoomProductsLookup.Keys.ToArray())
            {
                if (RoomProductsLookup.ContainsKey(room))
                {
                    foreach (ProductInsert p in RoomProductsLookup[room])
                    {
                        if (insert.ID == p.ID)
                        {
                            return room;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The parameter named rooms hides the rooms field inside this method, so only the passed
        /// grouping is read.
        /// </summary>
        private Dictionary<int, Room> GetProductRoomList(Dictionary<Room, List<ProductInsert>> rooms)
        {
            Dictionary<int, Room> result = new Dictionary<int, Room>();
            foreach (Room room in rooms.Keys.ToArray())
            {
                foreach (ProductInsert p in rooms[room])
                {
                    result[p.ID] = room;
                }
            }
            return result;
        }

        private Dictionary<Guid, string> GetProductGuidRoomNameList(Dictionary<Room, List<ProductInsert>> rooms)
        {
            Dictionary<Guid, string> result = new Dictionary<Guid, string>();
            foreach (Room room in rooms.Keys.ToArray())
            {
                foreach (ProductInsert p in rooms[room])
                {
                    result[p.Guid] = room.Label.ToUpper();
                }
            }
            return result;
        }

        /// <summary>
        /// Sorted by label with CompoundStringCompare; the list is new, but it holds the live Room
        /// objects.
        /// </summary>
        public System.Collections.Generic.List<Room> GetRooms()
        {
            return rooms.Values.OrderBy(x => x.Label, new CompoundStringCompare()).ToList();
        }

        /// <summary>
        /// A room counts as nearby if any of its vertices falls inside the rectangle. Failing that,
        /// it counts if VisualMath.LinesIntersect reports that its outline meets the rectangle's
        /// outline.
        /// </summary>
        public System.Collections.Generic.List<Room> GetNearbyRooms(Rectangle bounds)
        {
            List<Room> result = new List<Room>();
            // The rectangle is wrapped in a polyline with ID -1 so it can be passed to the
            // intersection test.
            Polyline rectLineBuffer = new Polyline(-1, bounds.GetVertices());
            foreach (Room r in rooms.Values)
            {
                bool found = false;
                foreach (Vector3 vert in r.Vertices)
                {
                    if (VisualMath.PointInRectangle(bounds, vert))
                    {
                        result.Add(r);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    if (VisualMath.LinesIntersect(rectLineBuffer, r))
                    {
                        result.Add(r);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same two-step test as GetNearbyRooms to the Wall entities among the
        /// background entities; other background types are skipped.
        /// </summary>
        public List<Wall> GetNearbyWalls(Rectangle bounds)
        {
            List<Wall> result = new List<Wall>();
            var rectLineBuffer = new Polyline(-1, bounds.GetVertices());
            foreach (Entity p in background.Values)
            {
                Wall wallSelected = p as Wall;
                if (wallSelected != null)
                {
                    bool found = false;
                    foreach (Vector3 vert in wallSelected.Vertices)
                    {
                        if (VisualMath.PointInRectangle(bounds, vert))
                        {
                            result.Add(wallSelected);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        if (VisualMath.LinesIntersect(rectLineBuffer, wallSelected))
                        {
                            result.Add(wallSelected);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This method creates a new dictionary object and copies the references. Modifying the list may not be thread safe.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, Room> GetRoomDictionary()
        {
            // Rooms added to or removed from the manager later do not show up in the returned
            // dictionary.
            return rooms.ToDictionary(entry => entry.Key, entry => entry.Value);
        }

        #endregion
    }
}
