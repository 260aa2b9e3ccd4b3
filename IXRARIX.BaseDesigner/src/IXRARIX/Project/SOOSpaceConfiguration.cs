using IXRARIX.BaseDesigner.PathFinding;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IXRARIX.Project
{
	public class SOOSpaceConfiguration : ISOOSpaceConfiguration
	{
        public string Notes { get; set; }

        private Dictionary<string, string> columnValues { get; set; }


        public SOOSpaceConfiguration() 
        {
            columnValues = new Dictionary<string, string>();
        }

        public SOOSpaceConfiguration(int id) : this()
        {
            columnValues["Id"] = id.ToString();
        }

		public SOOSpaceConfiguration(int id, string name, Dictionary<string, string> newColumnValues)
		{
            // A passed-in dictionary is used directly, not copied, so later changes through this
            // object show up in the caller's dictionary.
            columnValues = newColumnValues ?? new Dictionary<string, string>();          
            columnValues["Id"] = id.ToString(); 
            columnValues["Name"] = name;
        }


        public string GetColumnValueByName(string columnName)
        {
            if (!columnValues.ContainsKey(columnName))
            {
                return string.Empty;
            }

            return columnValues[columnName];
        }

        public string Name
        {
            get
            {
                return GetColumnValueByName("Name");
            }
        }

        public void SetColumnValueByName(string columnName, string strValue)
        {
            string value = strValue ?? string.Empty;

            if (!columnValues.ContainsKey(columnName))
            {
                columnValues.Add(columnName, value);
                return;
            }

            columnValues[columnName] = value;
        }

        public bool RemoveColumnByName(string columnName)
        {
            return columnValues.Remove(columnName);
        }

        public int ID
        {
            // Throws if Id is missing, because the empty string returned for it does not parse.
            get { return int.Parse(GetColumnValueByName("Id")); }
        }

        public SOOSpaceConfiguration Clone()
        {
            try
            {
                // Clone requires both Id and Name keys; a missing key or a non-numeric Id gives
                // null instead of throwing.
                if (!int.TryParse(columnValues["Id"], out int id))
                {
                    return null;
                }

                return new SOOSpaceConfiguration(id, columnValues["Name"], new Dictionary<string, string>(columnValues))
                {
                    Notes = this.Notes
                };                     
            }
            catch (Exception)
            {
                return null;
            }
        }        

        public override bool Equals(object obj)
        {
            SOOSpaceConfiguration configuration = obj as SOOSpaceConfiguration;

            if (configuration == null) return false;

            // Equality compares only Id, Name and Notes; other column values are ignored. It
            // throws if this instance has no Id or Name key.
            return configuration.GetColumnValueByName("Id") == this.columnValues["Id"]
                && configuration.GetColumnValueByName("Name") == this.columnValues["Name"]
                && configuration.Notes == this.Notes
            ;
        }

        public override int GetHashCode()
        {
            var hashCode = 214272829;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Notes);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(GetColumnValueByName("Id"));
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + ID.GetHashCode();
            return hashCode;
        }
    }
    #region Unique Display ID
    public class UniqueDisplayID
    {
        public static int CurrentVersion = 1;
        private int LastID { get; set; } = -1;

        private ConcurrentDictionary<int, ConcurrentDictionary<int, int>> DisplayIDLookup;
        // Key: DrawingID, Value : <Key: InsertID Value: DisplayID
        #region Constructors        
        public UniqueDisplayID()
        {            
            DisplayIDLookup = new ConcurrentDictionary<int, ConcurrentDictionary<int, int>>();
        }
        #endregion
        #region Stock Interface
        public int GetID(int drawingID, int insertID)
        {
            if (Project.Instance.SymGroupManager != null)
            { 
                var symGroup = Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(drawingID);
                if (symGroup != null)
                {
                    if (symGroup.IsDCHUB)
                    {
                        var entID = symGroup.GetInsertForDrawingID(drawingID);
                        if (entID != null)
                        {
                            // An insert inside a DC hub symbol group is redirected to the group's
                            // own insert, so every member of the hub shares one display number.
                            return GetID(entID.Value.DrawingID, entID.Value.EntityID);
                        }
                    }
                }
            }
            

            // LastID starts at -1 as a sentinel, so the project's starting ID is only read on the
            // first request after construction; afterwards the counter keeps its own value.
            if (LastID < 0)
            {
                LastID = Project.Instance.Properties.StartingID;
            }

            // Zero or negative drawing or insert IDs never get a number and yield -1, so callers
            // must treat -1 as "no display ID".
            if (drawingID > 0
                && insertID > 0)
            {
                if (DisplayIDLookup == null)
                {
                    DisplayIDLookup = new ConcurrentDictionary<int, ConcurrentDictionary<int, int>>();
                }

                if (DisplayIDLookup.TryGetValue(drawingID, out ConcurrentDictionary<int, int> innerLookup))
                {
                    if (innerLookup == null)
                    {
                        // A null inner lookup is dropped here and rebuilt by CreateDisplayID
                        // below, so the insert still gets a fresh number.
                        DisplayIDLookup.TryRemove(drawingID, out ConcurrentDictionary<int, int> tmpLookup);
                    }
                    else
                    {
                        int displayID = 0;
                        if (innerLookup.TryGetValue(insertID, out displayID))
                        {
                            return displayID;
                        }
                    }
                }

                // Unknown inserts are numbered on first request, so the order in which GetID is
                // called decides the numbering; the Generate methods rely on this by calling GetID
                // in their chosen order.
                return this.CreateDisplayID(drawingID, insertID);                
            }

            return -1;
        }

        public string GetIDGoogle(BaseDesigner.Drawing.ProductInsert insert)
        {
            var product = Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            if (!CanHaveGoogleID(product)) return string.Empty;

            // A missing GUID triggers a full rebuild across all drawings, so newly placed products
            // get a code on first request.
            if (!googleIds.ContainsKey(insert.Guid))
            {
                this.ResetGoogleIds();
            }

            if (googleIds.ContainsKey(insert.Guid))
            {
                return googleIds[insert.Guid];
            }

            return string.Empty;
        }

        /// <summary>
        /// Only visible, non-group luminaires and "Other" products take a label code.
        /// </summary>
        public bool CanHaveGoogleID(BaseDesigner.Information.Product prod)
        {
            return prod != null
                && !prod.IsSymbolGroup
                && !prod.Hidden
                && (prod.Type == BaseDesigner.Information.Product.ObjectType.Control || prod.Type == BaseDesigner.Information.Product.ObjectType.Luminaire);
        }

        Dictionary<Guid, string> googleIds = new Dictionary<Guid, string>();
        /// <summary>
        /// Codes are label plus a running count per label across all drawings, in row order; three
        /// fixtures labelled A become. Rebuilding can change existing codes.
        /// </summary>
        public void ResetGoogleIds()
        {
            googleIds = new Dictionary<Guid, string>();

            var counts = new Dictionary<string, int>();
            foreach (var drawing in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                var sortedInserts = BaseDesigner.PathFinding.RowColumnSort.SortProductsRows(drawing.EntMgr.Products.ToList(), false);
                foreach (var ent in sortedInserts)
                {
                    var product = Project.Instance.ProductSchedule.GetProduct(ent.ProductID);
                    if (!CanHaveGoogleID(product)) continue;

                    if (!counts.ContainsKey(product.Label))
                    {
                        counts[product.Label] = 1;
                    }

                    googleIds[ent.Guid] = $"{product.Label}-{counts[product.Label]++}";
                }
            }
        }

        public enum Odering
        {
            Coordinate,
            Room,
            Topology
        }

        public void ResetNumbering(Odering sort)
        {
            // Clearing first and resetting LastID means every insert is renumbered from the
            // starting ID; old numbers are not kept.
            this.DisplayIDLookup.Clear();
            this.LastID = Project.Instance.Properties.StartingID;
            switch(sort)
            {
                case Odering.Coordinate:
                // Any unknown ordering value falls through to coordinate ordering.
                default:
                    this.GenerateIDsXY();
                    break;
                case Odering.Topology:
                    this.GenerateByTopology();
                    break;
                case Odering.Room:
                    this.GenerateByRoom();
                    break;
            }
        }

        public string GetIDString(int drawingID, int insertID)
        {
            return $"#{GetID(drawingID, insertID)}";
        }

        public void PrepareLookup()
        {
            foreach (var drawing in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                ConcurrentDictionary<int, int> innerLookup = null;
                if (!DisplayIDLookup.TryGetValue(drawing.ID, out innerLookup))
                {
                    DisplayIDLookup.TryAdd(drawing.ID, new ConcurrentDictionary<int, int>());
                    continue;
                }

                if (innerLookup == null)
                {
                    DisplayIDLookup[drawing.ID] = new ConcurrentDictionary<int, int>();
                }
            }
        }

        private int CreateDisplayID(int drawingID, int insertID)
        {
            int displayID = this.GetNextID();

            ConcurrentDictionary<int, int> innerLookup = null;
            DisplayIDLookup.TryGetValue(drawingID, out innerLookup);

            if (innerLookup == null)
            {
                innerLookup = new ConcurrentDictionary<int, int>();
                DisplayIDLookup.TryAdd(drawingID, innerLookup);
            }

            innerLookup[insertID] = displayID;

            return displayID;
        }

        public int SetIDFromCloud(int drawingID, int insertID, int forcedID)
        {
            int currentID = -1;

            ConcurrentDictionary<int, int> innerLookup = null;
            DisplayIDLookup.TryGetValue(drawingID, out innerLookup);
            if (innerLookup != null)
            {
                int givenID = 0;
                if (innerLookup.TryGetValue(insertID, out givenID))
                {
                    currentID = givenID;
                }
            }

            // A forced ID that already matches the stored one is kept as is, so reloading the same
            // numbering is a no-op.
            if (currentID == forcedID
                && currentID >= 0)
            {
                return currentID;
            }

            // A negative or already used forced ID is not applied; the insert gets the next free
            // number instead, which keeps display numbers unique.
            if (forcedID < 0
                || this.UsedID(forcedID))
            {
                return this.CreateDisplayID(drawingID, insertID);
            }

            if (innerLookup == null)
            {
                innerLookup = new ConcurrentDictionary<int, int>();
                DisplayIDLookup.TryAdd(drawingID, innerLookup);
            }
            innerLookup[insertID] = forcedID;

            // LastID is pushed past the forced ID so later generated numbers cannot collide with
            // it; for example, forcing 40 while LastID is 12 makes the next new number 41.
            if (LastID <= forcedID)
            {
                LastID = forcedID + 1;
            }

            return forcedID;
        }

        public bool UsedID(int id)
        {
            foreach (var innerLookup in DisplayIDLookup.Values)
            {
                if (innerLookup == null) continue;
                foreach (var displayID in innerLookup.Values)
                {
                    if (displayID == id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        #region Helpers
        private int GetNextID()
        {
            // Post-increment: the current value is handed out and the counter moves on, so with
            // StartingID 1 the first three inserts get 1, 2, 3.
            return LastID++;
        }

        private int MaxIDInUse()
        {
            int maxID = -1;
            if (DisplayIDLookup != null)
            {
                foreach (int drawingID in DisplayIDLookup.Keys)
                {
                    ConcurrentDictionary<int, int> innerLookup = null;
                    if (DisplayIDLookup.TryGetValue(drawingID, out innerLookup))
                    {
                        foreach (int insertID in innerLookup.Keys)
                        {
                            int displayID = 0;
                            if (innerLookup.TryGetValue(insertID, out displayID))
                            {
                                if (displayID > maxID)
                                {
                                    maxID = displayID;
                                }
                            }
                        }
                    }
                }
            }
            // This sets LastID to the largest number in use rather than one past it, so a
            // following GetNextID would reuse that number.
            LastID = maxID;
            return maxID;
        }

        public void GenerateIDsIfNeeded()
        {
            if (DisplayIDLookup == null || DisplayIDLookup.Count == 0)
            {
                this.GenerateIDs();
            }
        }

        private void GenerateIDs()
        {            
            foreach (var drawing in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                foreach (var insert in drawing.EntMgr.Products)
                {
                    this.GetID(drawing.ID, insert.ID);
                }
            }            
        }

        private void GenerateIDsXY()
        {
            foreach (var drawing in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                var sortedInserts = RowColumnSort.SortProductsRows(drawing.EntMgr.Products.ToList(), false);
                foreach (var insert in sortedInserts)
                {
                    this.GetID(drawing.ID, insert.ID);
                }
            }
        }

        private void GenerateByTopology()
        {
            Dictionary<BaseDesigner.Information.ConnectionNode, int> nodes = new Dictionary<BaseDesigner.Information.ConnectionNode, int>();
            foreach (var node in Project.Instance.Connections.ConnectionTree)
            {
                int leafs = 0;
                node.TotalLeafs(ref leafs);
                nodes[node] = leafs;
            }

            // Trees with more leaves are numbered first; ties keep dictionary order.
            foreach(var node in nodes.OrderByDescending(x => x.Value).Select(x => x.Key).ToList())
            {
                this.TopologyWorker(node);
            }
            // Inserts not reached through the connection tree are numbered afterwards by room and
            // then by position, continuing the same counter; the ones already numbered keep their
            // topology numbers.
            GenerateByRoom();
        }

        private void TopologyWorker(BaseDesigner.Information.ConnectionNode node)
        {
            if(node != null && node.Product != null)
            {
                this.GetID(node.DrawingID, node.Product.ID);
                if (node.HasChildren)
                {
                    // Children are visited depth first in ChildNumber order, so a circuit's
                    // fixtures get consecutive numbers along the run.
                    foreach(var child in node.Children.OrderBy(x => x.ChildNumber))
                    {
                        this.TopologyWorker(child);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the product with the greatest Y, then among those within 1.0 of that Y the one
        /// with the smallest X.
        /// </summary>
        private BaseDesigner.Drawing.ProductInsert TopLeft(System.Collections.Generic.IList<BaseDesigner.Drawing.ProductInsert> products)
        {
            BaseDesigner.Drawing.ProductInsert lowLeft = null;
            foreach (var product in products)
            {
                if (lowLeft == null)
                {
                    lowLeft = product;
                }
                if (product.Basepoint.Y > lowLeft.Basepoint.Y)
                {
                    lowLeft = product;
                    if (product.Basepoint.X < lowLeft.Basepoint.X)
                    {
                        lowLeft = product;
                    }
                }
            }

            foreach (var product in products)
            {
                if (Math.Abs(product.Basepoint.Y - lowLeft.Basepoint.Y) < 1.0)
                {
                    if (product.Basepoint.X < lowLeft.Basepoint.X)
                    {
                        lowLeft = product;
                    }
                }
            }
            return lowLeft;
        }

        private BaseDesigner.Drawing.Vector3 TopLeft(IList<BaseDesigner.Drawing.Vector3> pts)
        {
            // The seed point has X at its maximum and Y at its minimum so that any real vertex
            // replaces it; for an empty list the seed itself is returned.
            var lowLeft = new BaseDesigner.Drawing.Vector3(double.MaxValue, double.MinValue, 0);
            foreach (var pt in pts)
            {
                if (pt.Y > lowLeft.Y)
                {
                    lowLeft.X = pt.X;
                    lowLeft.Y = pt.Y;
                }
            }
            foreach (var pt in pts)
            {
                // Points whose Y is within 1.0 of the top are treated as one row, so small
                // drafting offsets do not decide the order and the leftmost point wins.
                if (Math.Abs(pt.Y - lowLeft.Y) < 1.0 && pt.X < lowLeft.X)
                {
                    lowLeft.X = pt.X;
                    lowLeft.Y = pt.Y;
                }
            }
            return lowLeft;
        }

        private BaseDesigner.Drawing.Room TopLeft(IList<BaseDesigner.Drawing.Room> rooms)
        {
            // First throws on an empty list; GenerateByRoom only calls this while rooms remain.
            var lowLeft = rooms.First();

            var lowLeftPt = this.TopLeft(lowLeft.Vertices);
            foreach (var room in rooms)
            {
                var roomPt = this.TopLeft(room.Vertices);
                if (roomPt.Y > lowLeftPt.Y)
                {
                    lowLeft = room;
                    lowLeftPt = this.TopLeft(lowLeft.Vertices);
                }
            }

            foreach (var room in rooms)
            {
                var roomPt = this.TopLeft(room.Vertices);
                if (Math.Abs(roomPt.Y - lowLeftPt.Y) < 1.0 && roomPt.X < lowLeftPt.X)
                {
                    lowLeft = room;
                    lowLeftPt = this.TopLeft(lowLeft.Vertices);
                }
            }

            return lowLeft;
        }

        private void GenerateByRoom()
        {
            foreach (var drawing in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                var grouped = drawing.EntMgr.GetProductsGroupedByRoom();
                // Rooms and inserts are deep copied so that the sorting and removal below do not
                // touch the drawing's live entities; numbering only needs their IDs.
                grouped = grouped.ToDictionary(x => (BaseDesigner.Drawing.Room)x.Key.DeepCopy(), x => x.Value.Select(y => (BaseDesigner.Drawing.ProductInsert)y.DeepCopy()).ToList());
                var sorted = grouped.Keys.ToList();
                // Rooms are taken top-left first, repeatedly, so rooms are numbered in reading
                // order and each room's products run consecutively.
                while(sorted.Count > 0)
                {
                    var next = this.TopLeft(sorted);
                    sorted.Remove(next);

                    var inserts = RowColumnSort.SortProductsRows(grouped[next], false);
                    foreach(var insert in inserts)
                    {   
                        this.GetID(drawing.ID, insert.ID);
                    }
                }
            }
            // Products not in any room are numbered last, by position; already numbered ones are
            // unaffected because GetID returns their existing numbers.
            this.GenerateIDsXY();
        }
        #endregion
        #region Serialization
        public static ProtoBuf.Meta.RuntimeTypeModel DefineUniqueDisplayIDMetaInfo(ProtoBuf.Meta.RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = ProtoBuf.Meta.RuntimeTypeModel.Default;
            }

            // The version argument is not consulted; every model gets the version 1 layout.
            model = MetaInfoVersion1(model);

            return model;
        }

        public static ProtoBuf.Meta.RuntimeTypeModel MetaInfoVersion1(ProtoBuf.Meta.RuntimeTypeModel model)
        {
            if (!model.IsDefined(typeof(UniqueDisplayID)))
            {
                // Registration is skipped when the type is already defined, so calling this more
                // than once on the same model is harmless and keeps the first definition.
                ProtoBuf.Meta.MetaType metaType = model.Add(typeof(UniqueDisplayID), false);
                // Field numbers 1 and 2 are the saved layout of the numbering; changing or reusing
                // them makes previously saved data read into the wrong member or be dropped.
                metaType.Add(1, nameof(DisplayIDLookup));
                metaType.Add(2, nameof(LastID));
            }

            return model;
        }
        #endregion
    }
    #endregion
}
