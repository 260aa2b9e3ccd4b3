using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.BaseDesigner.Project
{
    public partial class ProductGroupManager : IOutlineLabelController
    {
        public bool lookupNeedsRefresh = false;
        
        public static string lastCreatedGroupCatalog = null;

        public ProductGroup GetGroup(int ID)
        {
            if (ProductGroups == null)
            {
                return null;
            }

            if (!ProductGroups.ContainsKey(ID))
            {
                return null;
            }

            return ProductGroups[ID];
        }

        /// <summary>
        /// Buckets groups by AreIdentical, comparing each group only with the first member of each
        /// bucket. When groupNames is given, it must hold every group ID, and groups go together
        /// only if their names are equal too.
        /// </summary>
        public List<List<ProductGroup>> GetIdenticalGroups(Dictionary<int, string> groupNames = null)
        {
            List<List<ProductGroup>> groupLists = new List<List<ProductGroup>>();

            foreach (ProductGroup group in ProductGroups.Values)
            {
                //first pass run
                if (!groupLists.Any())
                {
                    groupLists.Add(new List<ProductGroup>());
                    groupLists[0].Add(group);
                    continue;
                }

                bool identical = false;
                for (int i = 0; i < groupLists.Count; i++)
                {
                    ProductGroup comparitor = groupLists[i].First();
                    if(AreIdentical(group, comparitor))
                    {
                        if (groupNames == null || groupNames[group.ID] == groupNames[comparitor.ID])
                        {
                            groupLists[i].Add(group);
                            identical = true;
                            break;
                        }
                    }
                }

                if(!identical)
                {
                    groupLists.Add(new List<ProductGroup>());
                    groupLists[groupLists.Count - 1].Add(group);
                }
            }

            return groupLists;
        }

        /// <summary>
        /// Two Groups are identical if they have the same catalog, and the 
        /// same number of Products with the same ProductID.
        /// The quantity of the products is NOT considered here.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public bool AreIdentical(ProductGroup a, ProductGroup b)
        {
            // Each group is matched to the first boundary carrying its ID. A group with no
            // boundary is never identical to anything.
            GroupBoundary aBoundCheck = Boundaries.FirstOrDefault(gb => gb.GroupID == a.ID);

            GroupBoundary bBoundCheck = Boundaries.FirstOrDefault(gb => gb.GroupID == b.ID);
            if (aBoundCheck == null || bBoundCheck == null || aBoundCheck.Catalog != bBoundCheck.Catalog)
            {
                return false;
            }

            if (a.InternalProdIDs.Count != b.InternalProdIDs.Count)
            {
                return false;
            }
            // The counts are equal, so checking every key of a against b is enough to prove the
            // two key sets are the same.
            foreach (var pair in a.InternalProdIDs)
            {
                if (!b.InternalProdIDs.ContainsKey(pair.Key))
                {
                    return false;
                }
                if (a.InternalProdIDs[pair.Key] != b.InternalProdIDs[pair.Key])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Counts the boundaries pointing at this group, which means several boundaries can share
        /// one group.
        /// </summary>
        public int GetGroupQuantity(int ID)
        {
            if (Boundaries == null)
            {
                return 0;
            }

            return (from x in Boundaries where x.GroupID == ID select x).Count();
        }

        public bool IsProductInsertInGroup(int drawID, int insertID)
        {
            foreach (int key in ProdInsertLookup.Keys)
            {
                foreach (DrawingEntity entity in ProdInsertLookup[key])
                {
                    if (entity.DrawingID == drawID && entity.EntityID == insertID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Changes only the catalog of the schedule product. The boundaries' Catalog fields and
        /// their labels are left as they are.
        /// </summary>
        public void UpdatedCatalog(int grpID, string newCat)
        {
            ProductGroup grp = GetGroup(grpID);
            if (grp != null)
            {
                IXRARIX.BaseDesigner.Information.Product groupProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(grp.GroupProdID);
                if (groupProd != null)
                {
                    groupProd.Catalog = newCat;
                }
            }
        }

        /// <summary>
        /// GroupID stays 0 until RefreshLookups gives the boundary a group.
        /// </summary>
        public GroupBoundary AddNewBoundary(Entity bound, Text text, string cat, int drawID)
        {
            GroupBoundary newGB = new GroupBoundary();

            newGB.Catalog = cat;
            newGB.DrawID = drawID;
            newGB.BoundEntID = bound.ID;
            newGB.TextEntID = text.ID;

            Boundaries.Add(newGB);

            return newGB;
        }

        public void RefreshLookups()
        {
            // The flag and the lookup are reset before the early return, so a manager with no
            // groups or boundaries still ends up with an empty lookup and no pending refresh.
            lookupNeedsRefresh = false;
            ProdInsertLookup = new Dictionary<int, HashSet<DrawingEntity>>();

            InvalidBoundaries = new HashSet<GroupBoundary>();
            if (ProductGroups == null || Boundaries == null)
            {
                return;
            }

            HashSet<int> oldProductGroupIDs = new HashSet<int>();
            HashSet<int> oldGroupProdIDs = new HashSet<int>();
            foreach (int oldProductGroupID in ProductGroups.Keys)
            {
                oldProductGroupIDs.Add(oldProductGroupID);
            }
            // Every group product on the schedule that no existing group owns starts out as a
            // candidate for removal or reuse. Products of existing groups go with their group.
            foreach (IXRARIX.BaseDesigner.Information.Product groupProd in IXRARIX.Project.Project.Instance.ProductSchedule.Items.Where(x => x.IsProductGroup))
            {
                oldGroupProdIDs.Add(groupProd.ID);
            }
            foreach (ProductGroup existingGroup in ProductGroups.Values)
            {
                oldGroupProdIDs.Remove(existingGroup.GroupProdID);
            }

            //go through each boundary
            foreach (GroupBoundary groupBound in Boundaries.ToArray())
            {
                //if the drawing data to which the boundary is no longer associated, delete the boundary
                BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(groupBound.DrawID);
                if (data == null)
                {
                    Boundaries.Remove(groupBound);
                    continue;
                }
                if(data.EntMgr == null)
                {
                    Boundaries.Remove(groupBound);
                    continue;
                }

                //if the boundary entity no longer exists, delete the boundary
                Entity bound = data.EntMgr.GetEntity(groupBound.BoundEntID);
                if (bound == null)
                {
                    Boundaries.Remove(groupBound);
                    continue;
                }

                //tracking color so that our group prod uses the boundary's color
                System.Drawing.Color? boundColor = null;

                //if its a closed polyline
                List<Vector3> boundVerts = new List<Vector3>();
                if (bound is Rectangle)
                {
                    Rectangle rect = (Rectangle)bound;
                    boundVerts.AddRange(rect.GetVertices());
                    boundColor = rect.Color;
                }
                else if (bound is Polyline)
                {
                    Polyline poly = (Polyline)bound;
                    if (poly.Closed)
                    {
                        boundVerts.AddRange(poly.Vertices);
                        boundColor = poly.Color;
                    }
                }

                //if bound has less than 4 vertices it can't be a closed boundary
                if (boundVerts.Count < 4)
                {
                    Boundaries.Remove(groupBound);
                    continue;
                }

                // An overlapping boundary is kept in Boundaries but gets no group this pass. Its
                // old group is therefore never taken out of oldProductGroupIDs and is deleted
                // together with its schedule product.
                CheckForInvalidBoundary(groupBound);
                if (InvalidBoundaries.Contains(groupBound))
                {
                    continue;
                }

                //get products in the boundary
                List<ProductInsert> prodsInBoundary = data.EntMgr.GetProductsInRegion(boundVerts.ToArray());

                // Counts inserts per ProductID. For example, three inserts of product 7 and one of
                // product 9 give {7:3, 9:1}.
                Dictionary<int, int> internalPIDs = new Dictionary<int, int>();
                foreach (ProductInsert prod in prodsInBoundary)
                {
                    if (!internalPIDs.ContainsKey(prod.ProductID))
                    {
                        internalPIDs.Add(prod.ProductID, 0);
                    }
                    internalPIDs[prod.ProductID] += 1;
                }

                //group with bound ID already exists?
                ProductGroup prodGroup = ProductGroups.Values.FirstOrDefault(x => groupBound.GroupID == x.ID);
                if (prodGroup != null)
                {
                    prodGroup.InternalProdIDs = internalPIDs;
                    // Whatever is still in these two sets after the loop counts as orphaned and is
                    // removed, so every group or group product that is still in use must be taken
                    // out here.
                    oldProductGroupIDs.Remove(prodGroup.ID);
                    oldGroupProdIDs.Remove(prodGroup.GroupProdID);
                }
                else //otherwise, create new group
                {
                    //if there are any existing but unreferenced group products with same catalog, use those first
                    bool foundExisting = false;
                    // Reuses a schedule group product left over from a group that no longer
                    // exists, as long as its catalog matches, so the existing schedule entry is
                    // kept and no duplicate is created. It is taken out of oldGroupProdIDs so that
                    // it escapes the removal at the end and cannot be claimed twice.
                    foreach(int oldGroupProdID in oldGroupProdIDs.ToArray())
                    {
                        IXRARIX.BaseDesigner.Information.Product oldGroupProd = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(oldGroupProdID);
                        if(oldGroupProd != null && oldGroupProd.Catalog == groupBound.Catalog)
                        {
                            //remove this group product from the old valid ID list, and use it to form an actual group
                            oldGroupProdIDs.Remove(oldGroupProd.ID);
                            foundExisting = true;

                            //create grouping for prod, internal, bound
                            prodGroup = new ProductGroup(IdentityManager.GetNewID());
                            ProductGroups[prodGroup.ID] = prodGroup;
                            prodGroup.GroupProdID = oldGroupProdID;
                            prodGroup.InternalProdIDs = internalPIDs;
                            groupBound.GroupID = prodGroup.ID;

                            break;
                        }
                    }

                    //if there isn't an existing product that matches group catalog, generate a new one
                    if (!foundExisting)
                    {
                        //also creates group refference
                        prodGroup = AddGroup(groupBound.Catalog, boundColor.Value, internalPIDs);
                        groupBound.GroupID = prodGroup.ID;
                    }
                }

                //update lookups
                if (!ProdInsertLookup.ContainsKey(prodGroup.ID))
                {
                    ProdInsertLookup.Add(prodGroup.ID, new HashSet<DrawingEntity>());
                }
                foreach (ProductInsert prodInsert in prodsInBoundary)
                {
                    ProdInsertLookup[prodGroup.ID].Add(new DrawingEntity(groupBound.DrawID, (Entity)prodInsert));
                }
            }

            //for whatever group IDs were left, those groups aren't valid anymore and can be removed
            //also removing group prod if it exists
            foreach (int oldProductGroupID in oldProductGroupIDs)
            {
                ProductGroup oldGroup = ProductGroups[oldProductGroupID];
                if (oldGroup != null)
                    IXRARIX.Project.Project.Instance.ProductSchedule.RemoveItem(oldGroup.GroupProdID, true, true, true);
                ProductGroups.Remove(oldProductGroupID);
            }

            //for whatever group prod IDs were left, they aren't valid anynmore and can be removed
            foreach (int oldGroupProdID in oldGroupProdIDs)
            {
                IXRARIX.Project.Project.Instance.ProductSchedule.RemoveItem(oldGroupProdID, true, true, true);
            }
        }

        /// <summary>
        /// Marks both boundaries invalid when any vertex of one lies fully inside the other,
        /// checked in both directions. Outlines that cross without either holding a vertex of the
        /// other are not flagged. The result adds to InvalidBoundaries, so that set must be cleared
        /// before a full pass.
        /// </summary>
        private void CheckForInvalidBoundary(GroupBoundary bound)
        {
            List<Vector3> boundVerts = GetBoundVerts(bound);
            foreach (GroupBoundary otherBound in Boundaries.Where(x => x.DrawID == bound.DrawID && x != bound).ToArray())
            {
                bool doInvalidate = false;

                List<Vector3> otherBoundVerts = GetBoundVerts(otherBound);
                // An outline with fewer than three vertices encloses no area, so it cannot make
                // this boundary invalid.
                if (otherBoundVerts == null || otherBoundVerts.Count < 3)
                {
                    continue;
                }

                foreach (Vector3 boundVert in boundVerts)
                {
                    if (otherBoundVerts.ToArray().IsPointFullyInPolygon(boundVert))
                    {
                        doInvalidate = true;
                        break;
                    }
                }

                if (!doInvalidate)
                {
                    foreach (Vector3 otherBoundVert in otherBoundVerts)
                    {
                        if (boundVerts.ToArray().IsPointFullyInPolygon(otherBoundVert))
                        {
                            doInvalidate = true;
                            break;
                        }
                    }
                }

                if (doInvalidate)
                {
                    InvalidBoundaries.Add(bound);
                    InvalidBoundaries.Add(otherBound);
                }
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when the drawing, its entity manager or the entity is
        /// gone, or when the entity is not a closed outline.
        /// </summary>
        private List<Vector3> GetBoundVerts(GroupBoundary bound)
        {
            BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(bound.DrawID);
            if (data == null)
            {
                return new List<Vector3>();
            }
            if (data.EntMgr == null)
            {
                return new List<Vector3>();
            }

            Entity ent = data.EntMgr.GetEntity(bound.BoundEntID);
            if (ent == null)
            {
                return new List<Vector3>();
            }

            List<Vector3> verts = new List<Vector3>();
            if (ent is Rectangle)
            {
                Rectangle rect = (Rectangle)ent;
                verts.AddRange(rect.GetVertices());
            }
            else if (ent is Polyline)
            {
                Polyline poly = (Polyline)ent;
                if (poly.Closed)
                {
                    verts.AddRange(poly.Vertices);
                }
            }

            return verts;
        }

        /// <summary>
        /// Create the product group referencing the given layout catalog.
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="color"></param>
        /// <param name="internalProds"></param>
        /// <returns></returns>
        public ProductGroup AddGroup(string catalog, System.Drawing.Color color, Dictionary<int, int> internalProds = null)
        {
            // IDs come from IdentityManager, which is separate from entity IDs. The schedule
            // product is created here, so every group made this way has a schedule product.
            ProductGroup newGroup = new ProductGroup(IdentityManager.GetNewID());
            ProductGroups[newGroup.ID] = newGroup;
            newGroup.GroupProdID = IXRARIX.Project.Project.Instance.ProductSchedule.AddNewProductGroupProduct(catalog, color).ID;
            if (internalProds != null)
            {
                newGroup.InternalProdIDs = internalProds;
            }
            return newGroup;
        }

        /// <summary>
        /// Define functionality executed after deserialization of ProductGroups
        /// object from protobuf.
        /// </summary>
        protected void OnDeserialized()
        {
            // The ID counter is reseeded from the loaded keys so that new groups do not reuse
            // stored IDs. The lookup is not saved, so it is marked stale and must be rebuilt
            // before use.
            IdentityManager = new IDManager(GetHighestID());
            lookupNeedsRefresh = true;
            foreach (ProductGroup group in ProductGroups.Values)
            {
                //this is here to combat a bug that wrote empty strings as nulls :(
                if (group.OverrideText == null)
                {
                    group.OverrideText = "";
                }
            }
        }

        /// <summary>
        /// Get the highest current GroupID from within the ProductGroup dictionary.
        /// </summary>
        /// <returns></returns>
        protected int GetHighestID()
        {
            int highest = 1;
            foreach (int id in ProductGroups.Keys)
            {
                if (id > highest)
                {
                    highest = id + 1;
                }
            }
            return highest;
        }

        #region serialization
        /// <summary>
        /// Defines version information of the ProductGroups class for serialization purposes.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }
            MetaInfoVersion1(model);
            return model;
        }

        /// <summary>
        /// Version 1. initial serialized version.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            #region ProductGroups
            // Field numbers form the stored binary layout. Changing or reusing one makes existing
            // files unreadable. InternalProdIDs has no number and is not saved, so RefreshLookups
            // rebuilds it.
            if (!model.IsDefined(typeof(ProductGroupManager)))
            {
                MetaType metaDesigners = model.Add(typeof(ProductGroupManager), false);
                metaDesigners.Add(1, "ProductGroups");
                metaDesigners.Add(2, "Boundaries");
                // OnDeserialized is registered by name as the after-deserialize callback, so
                // renaming that method breaks loading.
                metaDesigners.SetCallbacks(null, null, null, "OnDeserialized");
            }
            #endregion

            #region ProductGroup
            if (!model.IsDefined(typeof(ProductGroup)))
            {
                MetaType metaDesigner = model.Add(typeof(ProductGroup), false);
                metaDesigner.Add(1, "ID");
                metaDesigner.Add(2, "GroupProdID");
                metaDesigner.Add(3, "OverrideText");
            }
            #endregion

            #region GroupBoundary
            if (!model.IsDefined(typeof(GroupBoundary)))
            {
                MetaType metaDesigner = model.Add(typeof(GroupBoundary), false);
                metaDesigner.Add(1, "DrawID");
                metaDesigner.Add(2, "BoundEntID");
                metaDesigner.Add(3, "TextEntID");
                metaDesigner.Add(4, "Catalog");
                metaDesigner.Add(5, "GroupID");
            }
            #endregion

            return model;
        }

        public static string SaveFilename = "prodGroups.bin";
        public static int CurrentVersion = 1;

        /// <summary>
        /// Convert ProductGroups object to a byte array using current MetaInfo version.
        /// </summary>
        /// <returns></returns>
        public Byte[] ToByteArray()
        {
            var model = DefineMetaInfo(null, ProductGroupManager.CurrentVersion);
            using (MemoryStream stream = new MemoryStream())
            {
                // If serialization throws, the exception is passed on to the caller.
                try
                {
                    model.Serialize(stream, this);
                }
                catch(Exception)
                {
                    throw;
                }
                Byte[] bytes = stream.ToArray();
                return bytes;
            }
        }

        /// <summary>
        /// Serialize and save ProductGroups byte array to the given file path.
        /// </summary>
        /// <param name="path"></param>
        public void SerializeToFile(string path)
        {
            File.WriteAllBytes(path, ToByteArray());
        }

        /// <summary>
        /// Convert a byte array to a ProductGroups object using the given MetaInfo version.
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public static ProductGroupManager byteToObject(Byte[] arr, int version, RuntimeTypeModel existing = null)
        {
            var model = DefineMetaInfo(existing, version);
            using(MemoryStream stream = new MemoryStream(arr))
            {
                // Returns null instead of throwing when the data cannot be read, so callers must
                // check for null.
                try
                {
                    return (ProductGroupManager)(model.Deserialize(stream, new ProductGroupManager(), typeof(ProductGroupManager)));
                }
                catch(Exception)
                {
                }
                return null;
            }
        }
        #endregion

        #region IOutlineLabelController

        /// <summary>
        /// ProductGroups and their bounds have a 1:1 relationship,
        /// So we can just check if a modified entity is the boundary of 
        /// a group, and then force the updated label to match what it should be.
        /// </summary>
        /// <param name="drawingID"></param>
        /// <param name="modified"></param>
        /// <returns></returns>
        public EntityChanges SyncLabels(int drawingID, ICollection<Entity> modified)
        {
            EntityChanges changes = new EntityChanges();

            //find corresponding boundaries, set their labels, and add them to changed boundaries
            BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID);
            if (data == null)
            {
                return changes;
            }
            if (data.EntMgr == null)
            {
                return changes;
            }

            //update corresponding boundary labels with the new catalog
            foreach (Entity ent in modified)
            {
                GroupBoundary bound = Boundaries.FirstOrDefault(x => x.DrawID == drawingID && x.BoundEntID == ent.ID);
                if (bound != null)
                {
                    Text text = data.EntMgr.GetEntity(bound.TextEntID) as Text;
                    if (text != null && text.Content != bound.Catalog)
                    {
                        text.Content = bound.Catalog;
                        changes.ModifiedEnt(text);
                    }
                }
            }

            return changes;
        }

        /// <summary>
        /// Try to find the corresponding labels for the given outline entities.
        /// </summary>
        /// <param name="drawingID"></param>
        /// <param name="ents"></param>
        /// <returns></returns>
        public List<Entity> GetLinkedLabels(int drawingID, ICollection<Entity> ents)
        {
            List<Entity> labels = new List<Entity>();

            //find corresponding boundaries
            BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID);
            if (data == null)
            {
                return labels;
            }
            if (data.EntMgr == null)
            {
                return labels;
            }

            if (ents != null)
            {
                foreach (Entity ent in ents)
                {
                    GroupBoundary bound = Boundaries.FirstOrDefault(x => x.DrawID == drawingID && x.BoundEntID == ent.ID);
                    if (bound != null)
                    {
                        Text text = data.EntMgr.GetEntity(bound.TextEntID) as Text;
                        if (text != null)
                        {
                            labels.Add(text);
                        }
                    }
                }
            }

            return labels;
        }

        /// <summary>
        /// Only sets the flag. The rebuild itself happens wherever lookupNeedsRefresh is checked.
        /// Any ProductInsert in the selection triggers it, whether or not it belongs to a group.
        /// </summary>
        public void SetRefreshIfRequired(int drawingID, ICollection<Entity> selected)
        {
            if(selected == null)
            {
                return;
            }

            BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID);
            if(data == null)
            {
                return;
            }
            if(data.EntMgr == null)
            {
                return;
            }

            foreach (Entity ent in selected)
            {
                if(ent is ProductInsert)
                {
                    lookupNeedsRefresh = true;
                    return;
                }

                GroupBoundary bound = Boundaries.FirstOrDefault(x => x.DrawID == drawingID && x.BoundEntID == ent.ID);
                if (bound != null)
                {
                    lookupNeedsRefresh = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Moves a group's label with its scaled outline by scaling the label's basepoint alone, so
        /// the text size does not change. A label that is in the scaled set itself is skipped so
        /// that it is not transformed twice.
        /// </summary>
        public void ScaleSync(ICollection<Entity> scaled, int drawingID, Vector3 basepoint, double xScale, double yScale)
        {
            foreach (Entity ent in scaled)
            {
                GroupBoundary bound = Boundaries.FirstOrDefault(x => x.DrawID == drawingID && x.BoundEntID == ent.ID);
                if (bound != null)
                {
                    BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID);
                    if (data != null && data.EntMgr != null)
                    {
                        Text text = data.EntMgr.GetEntity(bound.TextEntID) as Text;
                        if (text != null && !scaled.Contains(text))
                        {
                            // A throwaway Point with ID -1 is used only to apply the same scale
                            // math to the basepoint. The label is then moved by the difference.
                            Point tempPoint = new Point(text.Basepoint, -1);
                            tempPoint.Scale(basepoint, xScale, yScale);
                            text.Move(tempPoint.Location - text.Basepoint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like ScaleSync, this moves only the label's position around basepoint and does not
        /// rotate the text itself.
        /// </summary>
        public void RotateSync(ICollection<Entity> rotated, int drawingID, Vector3 basepoint, double angle)
        {
            foreach (Entity ent in rotated)
            {
                GroupBoundary bound = Boundaries.FirstOrDefault(x => x.DrawID == drawingID && x.BoundEntID == ent.ID);
                if (bound != null)
                {
                    BaseDesignerData data = IXRARIX.Project.Project.Instance.GetDrawingData(drawingID);
                    if (data != null && data.EntMgr != null)
                    {
                        Text text = data.EntMgr.GetEntity(bound.TextEntID) as Text;
                        if (text != null && !rotated.Contains(text))
                        {
                            Point tempPoint = new Point(text.Basepoint, -1);
                            tempPoint.Rotate(basepoint, angle);
                            text.Move(tempPoint.Location - text.Basepoint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a given set of ents, check if any is the label of a group's bound
        /// and return only those in a new array.
        /// </summary>
        /// <param name="ents"></param>
        /// <param name="drawingID"></param>
        /// <returns></returns>
        public Entity[] AreLabels(ICollection<Entity> ents, int drawingID)
        {
            HashSet<Entity> groupLabels = new HashSet<Entity>();

            if (ents == null)
            {
                return groupLabels.ToArray();
            }
            foreach (Entity ent in ents)
            {
                GroupBoundary bound = Boundaries.FirstOrDefault(x => x.DrawID == drawingID && x.TextEntID == ent.ID);
                if (bound != null)
                {
                    groupLabels.Add(ent);
                }
            }
            return groupLabels.ToArray();
        }
        #endregion
    }

    public partial class ProductGroupManager
    {
        /// <summary>
        /// Manages IDs for the optional implementation of grouping Entities together.
        /// To avoid issues with changing IDs after group implementation,
        /// we simply keep track of a separate set of unique IDs for ProductGroups.
        /// </summary>
        private IDManager IdentityManager = new IDManager(1);
        /// <summary>
        /// Groups of Products that can be quickly and accurately associated together via a Boundary.
        /// Groups maintain a list of quantity and Product insert association, so that even if the boundary
        /// is lost, the product group is retained as a Product itself, creating an extremely fast workflow
        /// for creating fully-functional product layouts after the first closed boundary has been made.
        /// </summary>
        public Dictionary<int, ProductGroup> ProductGroups = new Dictionary<int, ProductGroup> { };
        /// <summary>
        /// Boundaries that which we used to determine all of the Product Groups.
        /// Boundaries can overlay eachother in weird ways and result in other Boundaries and Groups
        /// being invalid, so we store them all here even if they aren't ultimately used, and they etiher
        /// become relevant again once they are no longer overlayed or are deleted.
        /// </summary>
        public HashSet<GroupBoundary> Boundaries = new HashSet<GroupBoundary> { };

        /// <summary>
        /// A HashSet of boundaries that are invalid due to overlaps with other boundaries.
        /// </summary>
        public HashSet<GroupBoundary> InvalidBoundaries = new HashSet<GroupBoundary>();

        /// <summary>
        /// A cache used to determine which ProductGroup owns a specific ProductInsert.
        /// Rebuilt in various scenarios via RefreshLookups(), such as loading or
        /// any time Products are/become associated with or are moved out of a ProductGroup Boundary.
        /// </summary>
        public Dictionary<int, HashSet<DrawingEntity>> ProdInsertLookup = new Dictionary<int, HashSet<DrawingEntity>> { };

        /// <summary>
        /// A closed boundary on a drawing, with its label, catalog and owning group.
        /// </summary>
        public class GroupBoundary
        {
            public int DrawID;
            public int BoundEntID;
            public int TextEntID;
            public string Catalog;
            public int GroupID;
        }

        /// <summary>
        /// A group of Products, linked to the schedule Product that represents the group.
        /// </summary>
        public class ProductGroup
        {
            /// <summary>
            /// Maps ProductID to the number of inserts inside the boundary. It is not saved and is
            /// filled again by RefreshLookups.
            /// </summary>
            public Dictionary<int, int> InternalProdIDs = new Dictionary<int, int>();

            public ProductGroup(int id)
            {
                ID = id;
            }

            /// <summary>
            /// The parameterless constructor is for the serializer. ID has a private setter so that
            /// it can still be filled from stored data.
            /// </summary>
            private ProductGroup()
            {
            }

            public int ID { get; private set; }

            public int GroupProdID { get; set; }

            public string OverrideText { get; set; }
        }
    }
}
