using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Drawing = IXRARIX.BaseDesigner.Drawing;
using EntityManager = IXRARIX.BaseDesigner.EntityManager;
using Information = IXRARIX.BaseDesigner.Information;

namespace IXRARIX.Project
{
    /// <summary>
    /// Keeps zones, their outline polylines and their linked text labels in step with each
    /// drawing's entities. Zones are keyed by zone ID across all drawings, and each zone's
    /// DrawingID says which drawing it belongs to.
    /// </summary>
    public class ZoneController : IOutlineLabelController
    {
        private EntityManager.IDManager idManager;

        public Dictionary<int, Zone> Zones;

        public Dictionary<int, string> Groups;

        /// <summary>
        /// Maps a zone ID to the entity ID of its label text. It may be null until the first label
        /// is linked, so every reader checks for null first.
        /// </summary>
        private Dictionary<int, int> ZoneLabelPairs;

        public ColorManager<DrawingEntity> ZoneByPanelColors;

        /// <summary>
        /// This is passed as the version to DefineZoneManagerMetaInfo. Only the version 1 layout is
        /// defined, whatever the number.
        /// </summary>
        public static int CurrentVersion = 1;

        public ZoneController()
        {
            // The ID manager is seeded with 1. OnDeserialized and SetZoneList reseed it from the
            // highest loaded zone ID.
            this.idManager = new EntityManager.IDManager(1);
            this.Zones = new Dictionary<int, Zone>();
            this.Groups = new Dictionary<int, string>();
        }

        /// <summary>
        /// Deserialization has finished.
        /// </summary>
        protected void OnDeserialized()
        {
            this.idManager = new EntityManager.IDManager(GetHighestID());
            AddMissingGuids();
        }

        /// <summary>
        /// Adopts another controller's dictionaries by reference, not by copy, so later edits show
        /// up in both controllers. The product references are then rebound to the ProductInsert
        /// instances in this designer's drawing.
        /// </summary>
        public void SetZoneList(ZoneController zoneMgr, BaseDesigner.BaseDesigner designer)
        {
            this.Zones = zoneMgr.Zones;
            this.Groups = zoneMgr.Groups;
            this.ZoneLabelPairs = zoneMgr.ZoneLabelPairs;
            this.idManager = new EntityManager.IDManager(GetHighestID());
            UpdateProductInsertReferences(Project.Instance.GetDrawingData(designer.DesignerID));
        }

        /// <summary>
        /// Gives a fresh Guid to any zone whose Guid is Guid.Empty, such as zones loaded from a
        /// file that had no Guid field.
        /// </summary>
        private void AddMissingGuids()
        {
            foreach (KeyValuePair<int, Zone> kVpair in Zones)
            {
                if (kVpair.Value.Guid == Guid.Empty)
                {
                    kVpair.Value.Guid = Guid.NewGuid();
                }
            }
        }

        /// <summary>
        /// Retrieve the zone corresponding to the given id.
        /// </summary>
        /// <param name="id">ID of the zone</param>
        /// <returns>If found, the Zone with the corresponding ID, else NULL</returns>
        public Zone GetZone(int id)
        {
            if (this.Zones.ContainsKey(id))
                return this.Zones[id];
            else
                return null;
        }

        public void LinkZoneToLabel(Zone z, Text lbl)
        {
            if (z != null && lbl != null)
            {
                z.SyncLabelAttributes(lbl);
                if (this.ZoneLabelPairs == null)
                    this.ZoneLabelPairs = new Dictionary<int, int>();
                // A zone has at most one label. Relinking overwrites the old pairing.
                this.ZoneLabelPairs[z.ID] = lbl.ID;
            }
        }
        public void UnlinkZoneFromLabel(Zone z)
        {
            if (z != null)
            {
                z.ClearLabelAttributes();
                if (this.ZoneLabelPairs != null && this.ZoneLabelPairs.Keys.Contains(z.ID))
                    this.ZoneLabelPairs.Remove(z.ID);
            }
        }
        /// <summary>
        /// Does nothing when no label has ever been linked, or when the drawing has no entity
        /// manager.
        /// </summary>
        public void ResyncZonesToLabels(int DrawingID)
        {
            if (this.ZoneLabelPairs != null)
            {
                EntityManager.EntityManager emgr = Project.Instance.GetDrawingEntities(DrawingID);
                if (emgr != null)
                {
                    List<Zone> z_list = GetZonesByDrawing(DrawingID);
                    foreach (Zone z in z_list)
                    {
                        ResyncZoneToLabel(z, emgr);
                    }
                }
            }
        }
        /// <summary>
        /// If the paired entity is no longer Text, including when it is gone, the pairing is
        /// dropped. A zone with no pairing has its label attributes cleared.
        /// </summary>
        public void ResyncZoneToLabel(Zone zone, EntityManager.EntityManager ent_mgr)
        {
            if (this.ZoneLabelPairs != null && zone != null && ent_mgr != null)
            {
                if (this.ZoneLabelPairs.Keys.Contains(zone.ID))
                {
                    Entity ent = ent_mgr.GetEntity(this.ZoneLabelPairs[zone.ID]);
                    if (ent is Text)
                    {
                        zone.SyncLabelAttributes((Text)ent);
                    }
                    else
                    {
                        this.UnlinkZoneFromLabel(zone);
                    }
                }
                else //label doesn't exist, clear out label info from zone.
                    zone.ClearLabelAttributes();
            }
        }
        /// <summary>
        /// Refreshes only the zones whose pairing points at this text's ID, and only when the zone
        /// still holds that same Text instance.
        /// </summary>
        public void CheckForLabelUpdates(Text T)
        {
            if (this.ZoneLabelPairs != null && T != null)
            {
                foreach (int zone_id in this.ZoneLabelPairs.Keys)
                {
                    if (this.ZoneLabelPairs[zone_id] == T.ID)
                    {
                        // GetZone returns null for an ID that has no zone. A stale pairing left
                        // behind by removing the zone from Zones directly would make z null here.
                        Zone z = this.GetZone(zone_id);
                        if (z != null && z.LabelText == T)
                            z.SyncLabelAttributes(T);//update the zone (and any copies) with new text attribute information
                    }
                }
            }
        }
        /// <summary>
        /// Moves labels out of the outline lists. A Text found among a zone's OutlineIDs is taken
        /// out of the list and linked as the label instead. Only the first such Text is handled per
        /// zone, which is why the loop breaks right after removing from the list it is enumerating.
        /// </summary>
        public void InitializeZoneLabels()
        {
            if (Project.Instance.DesignerData != null)
            {
                foreach (int key in Project.Instance.DesignerData.Keys)
                {
                    EntityManager.EntityManager emgr = Project.Instance.GetDrawingEntities(key);
                    List<Zone> zones = GetZonesByDrawing(key);
                    if (emgr != null && zones != null)
                    {
                        foreach (Zone z in zones)
                        {
                            if (z.OutlineIDs != null && z.OutlineIDs.Count > 0)
                            {
                                bool label_linked = false;
                                foreach (int o in  z.OutlineIDs)
                                {
                                    Entity ent = emgr.GetEntity(o);
                                    if (ent != null)
                                    {
                                        Text t = ent as Text;
                                        if (t != null)
                                        {
                                            // Removing from the list during the foreach is only
                                            // allowed because the break below ends the enumeration
                                            // before the next MoveNext.
                                            z.OutlineIDs.Remove(o);//remove from outline id list
                                            this.LinkZoneToLabel(z, t);
                                            label_linked = true;
                                            break;
                                        }
                                    }
                                }
                                // Zones with no Text among their outlines fall back to the pairing
                                // dictionary.
                                if (!label_linked) //check for links to labels using the ZoneLabelPairs dictionary.
                                {
                                    this.ResyncZoneToLabel(z, emgr);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Remove any zones that don't know about existing outlines
        /// and add any zones that have outlines to the zone.
        /// </summary>
        public void SyncZonesAndEntities(int DrawingID)
        {
            EntityManager.EntityManager emgr = Project.Instance.GetDrawingEntities(DrawingID);
            List<Zone> zones = GetZonesByDrawing(DrawingID);
            List<Zone> ToRemove = new List<Zone>();
            if (emgr != null)
            {
                foreach (Zone z in zones)
                {
                    if (z.OutlineIDs != null && z.OutlineIDs.Count > 0)
                    {
                        // Membership is cleared first so that products moved out of the outline do
                        // not stay in the zone.
                        z.ContainedProducts.Clear();
                        List<int> zone_outlines_no_longer_exist = new List<int>();
                        foreach (int outline_id in z.OutlineIDs)
                        {
                            Entity ent = emgr.GetEntity(outline_id);
                            if (ent != null && ent is Polyline)
                            {
                                Polyline P = (Polyline)ent;
                                z.AddToZone(emgr.GetProductsInRegion(P.Vertices));
                            }
                        }
                        if (z.LabelText != null)
                        {
                            // A label whose entity has been erased is unlinked. Its ID is also
                            // struck from OutlineIDs in case it was stored there as an outline.
                            if (emgr.GetEntity(z.LabelText.ID) == null)
                            {
                                zone_outlines_no_longer_exist.Add(z.LabelText.ID);
                                this.UnlinkZoneFromLabel(z);
                            }
                        }
                        if (zone_outlines_no_longer_exist.Count > 0)
                        {
                            foreach (int zone_exclude_id in zone_outlines_no_longer_exist)
                                z.OutlineIDs.Remove(zone_exclude_id);
                            // Removal is checked only when something was struck above. Zones whose
                            // outline polylines are missing are left as they are.
                            if (z.OutlineIDs.Count == 0 && z.LabelText == null)
                            {
                                ToRemove.Add(z);
                            }
                        }
                    }
                }
            }
            else if (emgr == null && zones.Count > 0)
            {
                ToRemove.AddRange(zones);
            }
            foreach (Zone z in ToRemove)
            {
                this.Zones.Remove(z.ID);
            }
        }

        /// <summary>
        /// Removes any zone whose outline or label is among the erased entities. Each removal also
        /// rewrites the zones file through RemoveZone.
        /// </summary>
        public void EraseSync(int drawingID, ICollection<Entity> ents)
        {
            foreach (Entity ent in ents)
            {
                Zone foundInZone = this.GetZoneFromOutline(ent, drawingID);
                if (foundInZone != null)
                    this.RemoveZone(foundInZone);
            }
        }

        /// <summary>
        /// Detaches the zone from its outlines, label and products, and then saves every zone to
        /// zones.bin in the project data folder. A failed save is swallowed, so the in-memory
        /// removal still stands and the method still returns true.
        /// </summary>
        public bool RemoveZone(Zone zone)
        {
            if (zone != null && this.Zones.ContainsKey(zone.ID))
            {
                this.Zones.Remove(zone.ID);
                zone.OutlineIDs = new List<int>();
                UnlinkZoneFromLabel(zone);
                zone.LabelText = null;
                zone.ContainedProducts = new Dictionary<int, ProductInsert>();

                // Save the updated zones back to the zones file
                try
                {
                    string path = Path.Combine(Project.Instance.Properties.ProjectDataPath, "zones.bin");
                    this.SerializeToFile(path);
                }
                catch (Exception)
                {
                    //Empty- if the file doesn't serialize correctly, the zones will return to their previous state.
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same as RemoveZone for many zones, with a single file save at the end instead of one per
        /// zone.
        /// </summary>
        public void RemoveZones(List<Zone> ToRemove)
        {
            if (ToRemove != null && ToRemove.Count > 0)
            {
                foreach (Zone zone in ToRemove)
                {
                    if (zone != null && this.Zones.ContainsKey(zone.ID))
                    {
                        this.Zones.Remove(zone.ID);
                        zone.OutlineIDs = new List<int>();
                        UnlinkZoneFromLabel(zone);
                        zone.LabelText = null;
                        zone.ContainedProducts = new Dictionary<int, ProductInsert>();
                    }
                }
                // Save the updated zones back to the zones file
                try
                {
                    string path = Path.Combine(Project.Instance.Properties.ProjectDataPath, "zones.bin");
                    this.SerializeToFile(path);
                }
                catch (Exception)
                {
                    //Empty- if the file doesn't serialize correctly, the zones will return to their previous state.
                }
            }
        }
        /// <summary>
        /// The entity collection is not used. All zone outlines and labels of the drawing are
        /// synced.
        /// </summary>
        public EntityChanges SyncLabels(int drawingID, ICollection<Entity> ents)
        {
            EntityChanges changes = SyncZonesOutlineEnts(drawingID);
            return changes;
        }
        
        /// <summary>
        /// Sync every zone outline of a given drawing id to the attributes assigned by the zone properties (hightlight color and linestyle)
        /// </summary>
        /// <param name="DrawingID">drawings to synchronize zone outlines for</param>
        public EntityChanges SyncZonesOutlineEnts(int DrawingID)
        {
            EntityChanges changes = new EntityChanges();
            EntityManager.EntityManager emgr = Project.Instance.GetDrawingEntities(DrawingID);
            List<Zone> zones = GetZonesByDrawing(DrawingID);

            if (emgr != null)
            {
                foreach (Zone z in zones)
                {
                    if (z.OutlineIDs != null && z.OutlineIDs.Count > 0)
                    {
                        foreach (int outline_id in z.OutlineIDs)
                        {
                            Entity ent = emgr.GetEntity(outline_id);
                            if (ent != null && ent is Polyline)
                            {
                                Polyline P = (Polyline)ent;
                                if (P.Color != z.HightlightColor)
                                {
                                    P.Color = z.HightlightColor;
                                    changes.ModifiedEnt(P);
                                }
                                if (P.Style != z.LineStyle)
                                {
                                    // A zone style with zero or negative thickness is taken as
                                    // unset. The zone then takes on the polyline's style instead
                                    // of forcing its own onto it.
                                    if (z.LineStyle.Thickness > 0)
                                    {
                                        P.Style = z.LineStyle;
                                        changes.ModifiedEnt(P);
                                    }
                                    else
                                    {
                                        //if the zone is linked to the polylince representing its outline,
                                        //the polyline points and font have been unlinked. Update
                                        //them so they're linked again.
                                        z.LineStyle = P.Style;
                                    }
                                }
                            }
                        }
                    }
                    // The label is compared against the zone's detached copy in LabelProperties.
                    // When the label has been moved or edited, the copy is refreshed and the
                    // zone's color and label text are pushed back onto both the live label and the
                    // copy.
                    if (z.LabelText != null)
                    {
                        //Check if the text label has been moved or rotated, in which case
                        //it's basepoint/vertices would no longer match the zone's properties.
                        //if so, re-link points (we copy them and unlink them so that 
                        //undo/redo, scaling, and writing data doesn't corrupt the zone's label properties)
                        if (!z.LabelText.Equals(z.LabelProperties) ||
                            z.LabelText.Color != z.HightlightColor ||
                            z.LabelText.Content != z.Label)
                        {
                            if (z.LabelProperties == null)
                                z.LabelProperties = (Text)z.LabelText.DeepCopy();
                            z.UpdateLabelAttributes();
                            z.LabelText.Color = z.HightlightColor;
                            z.LabelProperties.Color = z.HightlightColor;
                            z.LabelText.Content = z.Label;
                            z.LabelProperties.Content = z.Label;
                            changes.ModifiedEnt(z.LabelText);
                        }
                    }
                    // Runs for every zone, so zones whose pairing has gone stale are unlinked here
                    // as well.
                    this.ResyncZoneToLabel(z, emgr);
                }
            }
            return changes;
        }

        /// <summary>
        /// Collects every outline ID and label ID owned by the zones of the drawing. IDs shared by
        /// more than one zone show up more than once.
        /// </summary>
        public int[] GetDrawingZoneEntitiesIDs(int DrawingID)
        {
            List<int> Result = new List<int>();
            List<Zone> z_list = GetZonesByDrawing(DrawingID);
            foreach(Zone z in z_list)
            {
                if (z.OutlineIDs != null && z.OutlineIDs.Count > 0)
                {
                    Result.AddRange(z.OutlineIDs);
                }
                if (z.LabelText != null)
                {
                    Result.Add(z.LabelText.ID);
                }
            }
            return Result.ToArray();
        }

        /// <summary>
        /// The visibility loop runs only when the drawing has an entity manager and zones that
        /// carry labels.
        /// </summary>
        public EntityChanges SyncZonesProductLabels(int DrawingID)
        {
            //update the display state of all product zone labels to match the Emgr.ShowProductZoneLabels Flag
            EntityChanges Zone_changes = new EntityChanges();
            EntityManager.EntityManager emgr = Project.Instance.GetDrawingEntities(DrawingID);
            List<Zone> zones = Project.Instance.ZoneManager.GetZonesByDrawing(DrawingID);
            if (zones != null && emgr != null)
            {
                foreach (Zone z in zones)
                {
                    if (z.LabelText != null)
                    {
                        z.LabelText.Visible = emgr.ShowProductZoneLabels;
                        Zone_changes.ModifiedEnt(z.LabelText);
                    }
                }
            }
            //update product zone labels to reflect the zones theyre included in.
            if (emgr != null)
            {
                ProductInsert[] products = emgr.Products;
                foreach (ProductInsert insert in products)
                {
                    Zone_changes.ModifiedEnt(emgr.AddZoneAttribute(insert));
                }
                foreach(Zone z in GetZonesByDrawing(DrawingID))
                {
                    // Passes the drawing's products to Zone.RemoveZombies after every product's
                    // zone attribute has been refreshed.
                    z.RemoveZombies(products);
                }
            }
            return Zone_changes;
        }
        
        /// <summary>
        /// Only zones without outlines add to a product's label. Names are joined with commas in
        /// sorted zone order. For example, zones "a" and "c" give "a,c". The result is empty when
        /// no such zone holds the product.
        /// </summary>
        public string GetZoneLabel(int drawingID, ProductInsert insert)
        {
            string label = "";
            List<Zone> zones = GetZonesByDrawing(drawingID);
            foreach (Zone zone in zones)
            {
                if (zone.OutlineIDs == null || zone.OutlineIDs.Count == 0)
                {
                    if (zone.ContainedProducts.Keys.Contains(insert.ID))
                    {
                        if (label.Length > 0)
                            label = label + "," + zone.Label;
                        else
                            label = zone.Label;
                    }
                }
            }
            return label;
        }

        /// <summary>
        /// handle zone removals connected to outlines when the outlines are erased
        /// </summary>
        /// <returns>changes that should be undone before erasing</returns>
        public EntityChanges GetZoneEntityChangesBeforeDelete(int DrawingID, IList<Entity> selected, ref List<Zone> zonesToDelete)
        {
            EntityChanges changes = new EntityChanges();
            changes.ShiftRepeatsToModified = false; //When zones get deleted, we don't care about any added/removed entities in the list from their previous state.
            EntityManager.EntityManager emgr = Project.Instance.GetDrawingEntities(DrawingID);
            if (emgr != null)
            {
                foreach (Entity ent in selected)
                {
                    Zone z = this.GetZoneFromOutline(ent, DrawingID);
                    if (z != null && !zonesToDelete.Contains(z))
                    {
                        zonesToDelete.Add(z);
                        foreach (ProductInsert zone_prod in z.ProductsInZone)
                        {
                            // This marks each product in the zone.
                            changes.ModifiedEnt(zone_prod);//zone attribute needs changes restored for any products that were within it.
                        }
                        if (z.LabelText != null)
                            changes.RemovedEnt(z.LabelText, false); //text attached to the removed shape would have been deleted as well.
                        if (z.OutlineIDs.Count > 0)
                        {
                            foreach(int outline_id in z.OutlineIDs)
                            {
                                Entity outline =  emgr.GetEntity(outline_id);
                                if (outline != null)
                                    changes.RemovedEnt(outline, false);
                            }
                        }
                    }
                }
            }
            return changes;
        }
        /// <summary>
        /// Returns a new list on every call, so callers may change it freely. It is never null.
        /// </summary>
        public List<Zone> GetZonesByDrawing(int DrawingID)
        {
            List<Zone> zones_same_drawing = new List<Zone>();
            foreach (Zone z in this.Zones.Values)
            {
                if (z.DrawingID == DrawingID)
                {
                    zones_same_drawing.Add(z);
                }
            }
            zones_same_drawing.Sort();//sort so that the zone with the smallest outline has the most priority if there are overlaps.
            return zones_same_drawing;
        }

        public List<Zone> GetProductZone(ProductInsert prod, int DrawingID)
        {
            List<Zone> res = new List<Zone>();
            List<Zone> z_lst = GetZonesByDrawing(DrawingID);
            foreach(Zone z in z_lst)
            {
                if (z.ContainedProducts.ContainsKey(prod.ID))
                    res.Add(z);
            }
            return res;
        }
        /// <summary>
        /// Every zone of the drawing appears in the result. The value is true when at least one of
        /// the given products is in that zone.
        /// </summary>
        public Dictionary<Zone,bool> GetProductsZones(IList<ProductInsert> products, int DrawingID)
        {
            Dictionary<Zone, bool> res = new Dictionary<Zone, bool>();
            List<Zone> z_lst = GetZonesByDrawing(DrawingID);
            foreach (Zone z in z_lst)
            {
                res[z] = false;
                foreach (ProductInsert prod in products)
                {
                    if (z.ContainedProducts.ContainsKey(prod.ID))
                    {
                        res[z] = true;
                        break;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// searches a drawing's zones to see if this desired outline is associated with a zone.
        /// </summary>
        /// <param name="outline">The test polyline to see if its a zone</param>
        /// <param name="DrawingID">the drawing to match the id of</param>
        /// <returns>The zone if the outline matches a zone outline drawn in this drawing. Otherwise null.</returns>
        public Zone GetZoneFromOutline(Entity outline, int DrawingID)
        {
            List<Zone> zones = this.GetZonesByDrawing(DrawingID);
            foreach (Zone z in zones)
            {
                if (z.OutlineIDs != null && z.OutlineIDs.Contains(outline.ID))
                {
                    return z;
                }
                else if (z.LabelText != null && z.LabelText.ID == outline.ID)
                {
                    return z;
                }
            }
            return null;
        }
        public List<Entity> GetLinkedLabels(int drawingID, ICollection<Entity> ents)
        {
            List<Entity> linked_labels = new List<Entity>();
            if (ents != null)
            {
                foreach (Entity ent in ents)
                {
                    if (ent != null)
                    {
                        Polyline p = ent as Polyline;
                        if (p != null)
                        {
                            Zone z = this.GetZoneFromOutline(p, drawingID);
                            if (z != null && z.LabelText != null)
                            {
                                linked_labels.Add(z.LabelText);
                            }
                        }
                    }
                }
            }
            return linked_labels;
        }
        /// <summary>
        /// Adds the products to each of the given zones without taking them out of any other zone.
        /// </summary>
        public void AddProductsToZones(IList<Zone> zones,IList<ProductInsert> products)
        {
            foreach (Zone z in zones)
            {
                z.AddToZone(products);
            }
        }
        public Zone AddZone(int drawingID, IList<ProductInsert> products)
        {
            // Each new zone takes a fresh ID from the ID manager and the first free default name.
            Zone newZone = new Zone(this.idManager.GetNewID(), drawingID);
            newZone.AddToZone(products);
            newZone.Label = NextDefaultZoneName();
            this.Zones[newZone.ID] = newZone;
            return newZone;
        }

        public Zone AddZone(string lbl, int drawingID, ProductInsert product)
        {
            Zone newZone = new Zone(this.idManager.GetNewID(), drawingID);
            newZone.AddToZone(product);
            newZone.Label = lbl;
            this.Zones[newZone.ID] = newZone;
            return newZone;
        }

        /// <summary>
        /// removes the given products from any zone in the given drawing.
        /// </summary>
        /// <param name="drawingID">the border to remove the product from</param>
        /// <param name="products">the products to remove</param>
        public void RemoveFromZone(int drawingID, ProductInsert[] products)
        {
            foreach (KeyValuePair<int, Zone> Zone in this.Zones)
            {
                if (Zone.Value.DrawingID != drawingID)
                    continue;
                foreach (ProductInsert prod in products)
                    if (Zone.Value.ContainedProducts.ContainsKey(prod.ID))
                        Zone.Value.ContainedProducts.Remove(prod.ID);
            }
        }

        /// <summary>
        /// determines a default new zone name
        /// </summary>
        /// <returns>the default new zone name</returns>
        public string NextDefaultZoneName()
        {
            int suffix_val = 1;
            string newLabel = "";
            bool InvalidName;

            do {
                InvalidName = false;
                newLabel = StringHelper.ConvertInttoAlpha(suffix_val).ToLower();
                foreach (var item in Zones)
                {
                    if (item.Value != null && item.Value.Label == newLabel)
                    {
                        InvalidName = true;
                        break;
                    }
                }
                suffix_val++;
            } while (InvalidName);

            return newLabel;
        }


        /// <summary>
        /// Only ProductInsert entities are removed, and only from zones in the given drawing.
        /// </summary>
        public void ProductRemoved(Entity prod, int drawingID)
        {
            if (prod is ProductInsert)
            {
                foreach (Zone zone in this.Zones.Values)
                {
                    if (zone.DrawingID == drawingID)
                    {
                        if (zone.ContainedProducts.ContainsKey(prod.ID))
                            zone.ContainedProducts.Remove(prod.ID);
                    }
                }
            }
        }

        public void ProductsRemoved(IList<Entity> products, int drawingID)
        {
           foreach(Entity prod in products)
           {
                if (prod is ProductInsert)
                {
                    foreach (Zone zone in this.Zones.Values)
                    {
                        if (zone.DrawingID == drawingID)
                        {
                            if (zone.ContainedProducts.ContainsKey(prod.ID))
                                zone.ContainedProducts.Remove(prod.ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines the highest id amongst the zones.
        /// </summary>
        /// <returns>default of 1 or the highest zone id</returns>
        protected int GetHighestID()
        {
            if (this.Zones.Count > 0)
            {
                int highestID = this.Zones.Keys.Max();
                if (highestID < 1)
                    return 1;

                return highestID;
            }

            return 1;
        }

        /// <summary>
        /// Replaces each zone's stored product objects with the live instances from the drawing's
        /// entity manager, matched by ID. IDs with no matching ProductInsert keep their old object.
        /// </summary>
        public void UpdateProductInsertReferences(BaseDesignerData data)
        {
            foreach (Zone zone in this.Zones.Values)
            {
                if (zone.DrawingID == data.ID 
                    && zone.ContainedProducts != null 
                    && zone.ContainedProducts.Count > 0)
                {
                    // The keys are copied first because the loop assigns into the same dictionary.
                    int[] keys = zone.ContainedProducts.Keys.ToArray();
                    for (int i = 0; i < keys.Length; ++i)
                    {
                        Drawing.Entity ent = data.EntMgr.GetEntity(keys[i]);
                        if (ent != null && ent is Drawing.ProductInsert)
                        {
                            zone.ContainedProducts[keys[i]] = (Drawing.ProductInsert)ent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy zones from one project to another.
        /// Generates new zones based on all the zones in the copyFrom design
        /// and adds them to the copyTo design.
        /// </summary>
        /// <param name="copyFrom">zones will be copied from this design</param>
        /// <param name="copyTo">and onto this design</param>
        public void CopyZonesToNewDesign(BaseDesignerData copyFrom, BaseDesignerData copyTo)
        {
            if (copyFrom == null || copyTo == null)
                return;

            List<Zone> zones = this.GetZonesByDrawing(copyFrom.ID);
            foreach (Zone zone in zones)
            {
                //make a copy of the original zone
                //just describing its properties (label, color, etc).
                Zone newZone = new Zone(idManager.GetNewID(), copyTo.ID);
                this.Zones[newZone.ID] = newZone;
                newZone.Label = zone.Label;  //string copies by value, not reference
                // LineStyle and the other fields below are assigned directly. Only RelayInfo is
                // deep-copied.
                newZone.OutlineIDs = new List<int>(zone.OutlineIDs);

                newZone.HightlightColor = zone.HightlightColor;
                newZone.LineStyle = zone.LineStyle;
                //newZone.ProductsInZone is a collection of linq references to product inserts,
                //so don't try to copy those product inserts here.
                newZone.UserLoadDescription = zone.UserLoadDescription;
                newZone.UserLoadOverride = zone.UserLoadOverride;
                newZone.Description = zone.Description;

                // Copy Relay Info
                if(zone.RelayInfo != null)
                    newZone.RelayInfo = zone.RelayInfo.DeepCopy();

                if (copyTo.EntMgr != null)
                {
                    //Look through the existing polylines with the same ids as this zone in the new
                    //location.
                    List<int> outline_ids = new List<int>();
                    foreach (int outlineID in zone.OutlineIDs)
                    {
                        Entity ent = copyTo.EntMgr.GetEntity(outlineID);
                        if (ent != null && ent is Polyline)
                        {
                            outline_ids.Add(ent.ID);
                        }
                    }
                    if (outline_ids.Count > 0)
                        newZone.OutlineIDs = outline_ids;
                    else
                        newZone.OutlineIDs = new List<int>();

                    if (zone.LabelText != null)
                    {
                        int labelID = zone.LabelText.ID;
                        Entity ent = copyTo.EntMgr.GetEntity(labelID);
                        if (ent != null)
                        {
                            Text t = ent as Text;
                            if (t != null)
                            {
                                //the new label that matches the previously existing zone label
                                //already exists in the copaTo drawing (e.g. the user has been 
                                //copying back and forth between designs and already
                                //finished copying everything.)
                                this.LinkZoneToLabel(newZone, t);
                            }
                        }
                    }
                    if (zone.ContainedProducts != null)
                    {
                        ////go over the products in the current drawing, and check if this
                        ////zone already contains a reference to that product.
                        foreach (int productinsert_id in zone.ContainedProducts.Keys)
                        {
                            Entity ent = copyTo.EntMgr.GetEntity(productinsert_id);
                            if (ent != null)
                            {
                                ProductInsert pi = ent as ProductInsert;
                                if (pi != null)
                                {
                                    newZone.AddToZone(pi);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copy zones from one project to another.
        /// Generates new zones based on all the zones in the copyFrom design
        /// and adds them to the copyTo design.
        /// By default, all the outline ids and text will have their ids changed.
        /// The copyMap is replaced to have the entity that will point to the replaced
        /// zone outline id so it knows where it is))
        /// </summary>
        /// <param name="copyFrom">zones will be copied from this design</param>
        /// <param name="copyTo">and onto this design</param>
        /// <param name="copyMap">the original entity that was to be copied to copyTo's emgr</param>
        public void CopyZonesToNewDesign(BaseDesignerData copyFrom, BaseDesignerData copyTo, Dictionary<Entity, Entity> copyMap)
        {
            if (copyFrom == null || copyTo == null || copyMap == null)
                return;
            //create a dictionary of original ids in copy from and the new entity
            Dictionary<int, Entity> copied_from_id_map_to_ents = new Dictionary<int, Entity>();
            foreach (KeyValuePair<Entity, Entity> item in copyMap)
            {
                copied_from_id_map_to_ents[item.Key.ID] = item.Value;
            }

            //generate a set of ids to see if newly designated ids conflict with ids necessary for zones
            HashSet<int> ids_in_copy_to = new HashSet<int>();
            foreach (Zone z in this.GetZonesByDrawing(copyTo.ID))
            {
                if (z.OutlineIDs != null)
                {
                    foreach (int o_id in z.OutlineIDs)
                    {
                        ids_in_copy_to.Add(o_id);
                    }
                }
                if (z.LabelText != null)
                {
                    ids_in_copy_to.Add(z.LabelText.ID);
                }
            }


            ////create a set of zones that don't have linked labels in the drawing being copied from
            List<Zone> Conflicting_Zones = new List<Zone>();
            //the zones to copy and the outlines/labels in the added drawing
            //do not alias the zone ids to the drawing or entity ids.

            foreach (Zone zone in this.GetZonesByDrawing(copyFrom.ID))
            {
                //don't copy over (e.g. wall) zones
                if (zone.OutlineIDs == null || zone.OutlineIDs.Count == 0)
                    continue;

                //make a copy of the original zone
                //just describing its properties (label, color, etc).
                if (!this.Zones.ContainsKey(zone.ID))
                {
                    //add the conflicting zone to a delete list later
                    Conflicting_Zones.Add(zone);
                    // Zones that are no longer in Zones are recorded but not copied. The Remove at
                    // the end does nothing for them.
                    continue;
                }
                //lets make sure the outline in the original, outlines
                //dont overlap with the ones in the new design. IF they do, we'll create
                //a new id based on whether 
                //a) if the id's will overlap with others in the zone's bucket.
                //or b) if the overlapping ent isnt in the zone's bucket lets remove it and check some other id.
                List<int> updated_outline_ent_ids = new List<int>();
                bool skip_zone = false; //if the ids being copied would conflict with other zones, lets not copy this zone.
                foreach(int o_id in zone.OutlineIDs)
                {
                    if (copied_from_id_map_to_ents.ContainsKey(o_id))
                    {
                        int o_id_is_same_to_og = copied_from_id_map_to_ents[o_id].ID;
                        if (ids_in_copy_to.Contains(o_id_is_same_to_og))
                        {
                            Entity ent_2_add = copyTo.EntMgr.CopyEntWithNewIDs(copied_from_id_map_to_ents[o_id]);
                            int new_id = ent_2_add.ID;
                            // Keeps drawing new IDs until one is not claimed by a zone. Each try
                            // makes a new copy, and only the last copy is added back to the
                            // manager.
                            while (ids_in_copy_to.Contains(new_id))
                            {
                                ent_2_add = copyTo.EntMgr.CopyEntWithNewIDs(copied_from_id_map_to_ents[o_id]);
                                new_id = ent_2_add.ID;
                            }
                            //remove the zone outline entity from the drawing
                            copyTo.EntMgr.RemoveEntity(copied_from_id_map_to_ents[o_id].ID, false);
                            //re add it to the drawing, based on which 'bucket' it resides it (wires, background,products)
                            if (ent_2_add is ProductInsert)
                                copyTo.EntMgr.AddToManager(ent_2_add.Layer, (ent_2_add as ProductInsert), EntityManager.EntityManager.Bucket.Products, false);
                            else if (ent_2_add is Room)
                                copyTo.EntMgr.AddToManager(ent_2_add.Layer, (ent_2_add as Room), EntityManager.EntityManager.Bucket.Rooms, false);
                            else if (ent_2_add is Drawing.IConnectable && (ent_2_add as IConnectable).ConnectionID > 0)
                                copyTo.EntMgr.AddToManager(ent_2_add.Layer, ent_2_add, EntityManager.EntityManager.Bucket.Wires, false);
                            else
                                copyTo.EntMgr.AddToManager(ent_2_add.Layer, ent_2_add, EntityManager.EntityManager.Bucket.Background, false);

                            // The loop iterates over a snapshot of the keys because it assigns
                            // into copyMap. Only the first entry that points at the replaced copy
                            // is updated.
                            foreach(Entity key_ent in copyMap.Keys.ToList())//convert the list, since we're modifying the elements inside the enumeration
                            {
                                if (copyMap[key_ent] == copied_from_id_map_to_ents[o_id])
                                {
                                    copyMap[key_ent] = ent_2_add;
                                    break;
                                }
                            }
                            //readd to our mapping table for if other zones need this id.
                            copied_from_id_map_to_ents[o_id] = ent_2_add;
                            updated_outline_ent_ids.Add(new_id);
                            ids_in_copy_to.Add(new_id);
                        }
                        else
                        {
                            updated_outline_ent_ids.Add(o_id_is_same_to_og);
                            ids_in_copy_to.Add(o_id_is_same_to_og);
                        }
                    }
                    else
                    {
                        skip_zone = true;
                        break; //zone didnt have an outline in the copied over entities list, lets delete it.
                    }
                }
                if (skip_zone || updated_outline_ent_ids.Count == 0)
                {
                    // Note that this removes the source zone from Zones, not a copy, at the end of
                    // the method.
                    Conflicting_Zones.Add(zone);
                    continue;
                }
                Text New_Zone_label_text = null;
                if (zone.LabelText != null && copied_from_id_map_to_ents.ContainsKey(zone.LabelText.ID))
                {
                    New_Zone_label_text = copied_from_id_map_to_ents[zone.LabelText.ID] as Text;
                    if (New_Zone_label_text != null && ids_in_copy_to.Contains(New_Zone_label_text.ID))
                    {
                        Text updated_label = copyTo.EntMgr.CopyEntWithNewIDs(New_Zone_label_text) as Text;
                        int new_id = updated_label.ID;
                        while (ids_in_copy_to.Contains(new_id))
                        {
                            updated_label = copyTo.EntMgr.CopyEntWithNewIDs(New_Zone_label_text) as Text;
                            new_id = updated_label.ID;
                        }
                        copyTo.EntMgr.RemoveEntity(New_Zone_label_text.ID, false);
                        // A relabelled copy always goes into the Background bucket.
                        copyTo.EntMgr.AddToManager(updated_label.Layer, updated_label, EntityManager.EntityManager.Bucket.Background,false);
                        foreach (Entity key_ent in copyMap.Keys.ToList())
                        {
                            if (copyMap[key_ent] == New_Zone_label_text)
                            {
                                copyMap[key_ent] = updated_label;
                                break;
                            }
                        }
                        New_Zone_label_text = updated_label;
                        ids_in_copy_to.Add(new_id);
                    }
                }
                Zone newZone = new Zone(idManager.GetNewID(), copyTo.ID);
                this.Zones[newZone.ID] = newZone;
                newZone.Label = zone.Label;  //string copies by value, not reference
                newZone.OutlineIDs = updated_outline_ent_ids;

                newZone.HightlightColor = zone.HightlightColor;
                newZone.LineStyle = zone.LineStyle;
                //newZone.ProductsInZone is a collection of linq references to product inserts,
                //so don't try to copy those product inserts here.
                newZone.UserLoadDescription = zone.UserLoadDescription;
                newZone.UserLoadOverride = zone.UserLoadOverride;
                newZone.Description = zone.Description;

                // Copy Relay Info
                if (zone.RelayInfo != null)
                    newZone.RelayInfo = zone.RelayInfo.DeepCopy();

                
                if (New_Zone_label_text != null && copyTo.EntMgr != null)
                {
                    this.LinkZoneToLabel(newZone, New_Zone_label_text);
                }
                //go over the products in the current drawing, and check if this
                //zone already contains a reference to that product.
                if (zone.ContainedProducts != null && copyTo.EntMgr != null)
                {
                    foreach (int productinsert_id in zone.ContainedProducts.Keys)
                    {
                        if (copied_from_id_map_to_ents.ContainsKey(productinsert_id))
                        {
                            ProductInsert pi = copied_from_id_map_to_ents[productinsert_id] as ProductInsert;
                            if (pi != null)
                            {
                                newZone.AddToZone(pi);
                            }
                        }
                    }
                }

            }
            //remove zone ids missed by the copyMap
            foreach (Zone z in Conflicting_Zones)
            {
                this.Zones.Remove(z.ID);
            }
        }


        /// <summary>
        /// Synchronize a given collection of scaled entities to ensure
        /// any zones' associated label are also scaled proportionally
        /// </summary>
        public void ScaleSync(ICollection<Entity> scaled, int drawingID, Drawing.Vector3 basepoint, double xScale, double yScale)
        {
            foreach (Entity ent in scaled)
            {
                Zone zone = Project.Instance.ZoneManager.GetZoneFromOutline(ent, drawingID);
                if (zone != null && ZoneLabelPairs != null && ZoneLabelPairs.ContainsKey(zone.ID))
                {
                    BaseDesignerData designer = Project.Instance.GetDrawingData(drawingID);
                    if (designer != null && designer.EntMgr != null)
                    {
                        Text label = designer.EntMgr.GetEntity(ZoneLabelPairs[zone.ID]) as Text;
                        //No need to move the label around if the zone was moved/scaled/rotated
                        //since the entities were all moved already in the same manner.
                        if (label != null && !scaled.Contains(label))
                        {
                            // The temporary point is used only to work out the moved basepoint.
                            // The label is then shifted by the difference.
                            Drawing.Point mover = new Point(label.Basepoint, -1);
                            mover.Scale(basepoint, xScale, yScale);//moves the point
                            label.Move(mover.Location - label.Basepoint);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Synchronize a given collection of rotated entities to ensure
        /// any zones' associated labels are also moved proportionally
        /// </summary>
        public void RotateSync(ICollection<Entity> rotated, int drawingID, Drawing.Vector3 basepoint, double angle)
        {
            foreach (Entity ent in rotated)
            {
                Zone zone = Project.Instance.ZoneManager.GetZoneFromOutline(ent, drawingID);
                if (zone != null && ZoneLabelPairs != null && ZoneLabelPairs.ContainsKey(zone.ID))
                {
                    BaseDesignerData designer = Project.Instance.GetDrawingData(drawingID);
                    if (designer != null && designer.EntMgr != null)
                    {
                        Text label = designer.EntMgr.GetEntity(ZoneLabelPairs[zone.ID]) as Text;
                        //No need to move the label around if the zone was moved/scaled/rotated
                        //since the entities were all moved already in the same manner.
                        if (label != null && !rotated.Contains(label))
                        {
                            Drawing.Point mover = new Point(label.Basepoint, -1);
                            mover.Rotate(basepoint, angle);//moves the point
                            label.Move(mover.Location - label.Basepoint);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the entities in ents that are linked labels of zones in the drawing, without
        /// duplicates. A null collection gives an empty array.
        /// </summary>
        public Entity[] AreLabels(ICollection<Entity> ents, int drawingID)
        {
            HashSet<Entity> Matching_label = new HashSet<Entity>();
            if (ents == null)
                return Matching_label.ToArray();
            foreach (var zone in this.Zones.Values)
            {
                if (zone.DrawingID == drawingID)
                {
                    if (ZoneLabelPairs != null && ZoneLabelPairs.ContainsKey(zone.ID))
                    {
                        Entity found_ent = ents.FirstOrDefault(x => x.ID == ZoneLabelPairs[zone.ID]);
                        if (found_ent != null)
                            Matching_label.Add(found_ent);
                    }
                }
            }
            return Matching_label.ToArray();
        }


        /// <summary>
        /// Adds extra information that is needed to serialize this class.
        /// This function serves as documentation for the protobuf information
        /// for this class so that other parts of the code know how to serilialize
        /// and deserialize this object.
        /// </summary>
        public static ProtoBuf.Meta.RuntimeTypeModel DefineZoneManagerMetaInfo(ProtoBuf.Meta.RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = ProtoBuf.Meta.RuntimeTypeModel.Default;
            }

            model = ZoneController.MetaInfoVersion1(model);
            return model;
        }

        public static ProtoBuf.Meta.RuntimeTypeModel MetaInfoVersion1(ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Registration happens only once per model. Checking for Zone stands in for checking
            // every type, because the types are added together.
            if (!model.IsDefined(typeof(Information.Zone)))
            {
                RelayZoneInfo.DefineMetaInfo(model, RelayZoneInfo.CurrentMetaVersion);

                ProtoBuf.Meta.MetaType meta = model.Add(typeof(ZoneController), false);
                // Field numbers are part of the file format. Renumbering or reusing one breaks the
                // reading of existing zones.bin files.
                meta.Add(1, "Zones");
                meta.Add(2, "Groups");
                meta.Add(3, "ZoneLabelPairs");
                meta.Add(4, "ZoneByPanelColors");
                // The fourth callback slot is the after-deserialize callback, so OnDeserialized
                // runs once loading is done.
                meta.SetCallbacks(null,
                                  null,
                                  null,
                                  "OnDeserialized");

                ProtoBuf.Meta.MetaType zone = model.Add(typeof(Information.Zone), false);
                zone.Add(1, "ID");
                zone.Add(2, "Label");
                zone.Add(3, "GroupID");
                zone.Add(4, "Description");
                zone.Add(5, "ContainedProducts");
                zone.Add(6, "DrawingID");
                zone.Add(7, "HightlightColor");
                zone.Add(8, "UserLoadDescription");
                zone.Add(9, "UserLoadOverride");
                zone.Add(10, "OutlineIDs");
                zone.Add(11, "LabelProperties");
                zone.Add(12, "Guid");
                zone.Add(13, "RelayInfo");
                ColorManager<Drawing.DrawingEntity>.DefineColorManagerMetaInfo(model, ColorManager<Drawing.DrawingEntity>.CurrentVersion);

            }
            return model;
        }

        /// <summary>
        /// Convert the Zone Manager to an array of bytes.
        /// </summary>
        /// <returns>array of bytes that represent this ZoneManager object</returns>
        public byte[] ToByteArray()
        {
            ProtoBuf.Meta.RuntimeTypeModel model = ZoneController.DefineZoneManagerMetaInfo(null, ZoneController.CurrentVersion); ;
            using (MemoryStream ms = new MemoryStream())
            {
                // A serialization error is passed on to the caller.
                try
                {
                    model.Serialize(ms, this);
                }
                catch (Exception)
                {
                    throw;
                }
                return ms.ToArray();
            }
        }
        /// <summary>
        /// A failed serialize throws before the file is written, so the existing file is kept.
        /// Serialization and I/O errors reach callers.
        /// </summary>
        public void SerializeToFile(string path)
        {
            //Overwrite any existing competed file.
            File.WriteAllBytes(path, this.ToByteArray());
        }

        /// <summary>
        /// Builds a ZoneManager from an array of bytes.
        /// </summary>
        /// <param name="arr">array of bytes representing the Zone Manager to deserialize from.</param>
        /// <param name="existing">the RuntimeTypeModel so we dont need to build it from scratch every time.</param>
        /// <returns>a complete zone manager.</returns>
        public static ZoneController byteToObject(byte[] arr, int version, ProtoBuf.Meta.RuntimeTypeModel existing = null)
        {
            ProtoBuf.Meta.RuntimeTypeModel model = ZoneController.DefineZoneManagerMetaInfo(existing, version);

            using (MemoryStream ms = new MemoryStream(arr))
            {
                //Normal serialization doesnt work when adding and removing protobuf files, so we're doing this roundabout thing.
                try
                {
                    // Deserializes into a newly constructed controller, so any field missing from
                    // the data keeps the constructor's default. Any failure yields null instead of
                    // an exception.
                    ZoneController T = (ZoneController)model.Deserialize(ms, new ZoneController(), typeof(ZoneController));
                    return T;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
