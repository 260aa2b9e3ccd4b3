/*
 * Keeps a drawing's entities in separate ID-keyed buckets (background geometry, product inserts,
 * wires, rooms and block definitions) and provides the copy and creation paths that fill them.
 * Every copy deep-copies an entity, takes a fresh ID from the ID manager and a new Guid, then
 * files the copy into the bucket that held the original, falling back on the entity's type.
 * CopyEnts serves same-drawing copies and, through the project singleton, also re-creates room
 * labels, outline boundaries, zones and symbol-group drawings for the copies. CopyEntsToDictionary
 * and its helper DuplicateEnt instead return an original-to-copy map, carrying zone outlines and
 * labels, image resource files and RF properties along. The create methods build lines and
 * revision clouds, defaulting to the system background layer, and register them at once, while
 * FlattenEnts zeroes Z coordinates and recurses into block symbols.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.EntityManager
{
    public partial class EntityManager
    {
        #region PROPERTIES

        /// <summary>
        /// Optional; when it is set, each PanelLoc copied by CopyEntsToDictionary takes its base
        /// block scale.
        /// </summary>
        public SensorPatternManager2 SensorPatternMgr;
        /// <summary>
        /// Source of every new entity ID handed out in this code; each copy or creation draws one,
        /// including copies that CopyEnts later leaves out.
        /// </summary>
        private IDManager IdentityManager;
        /// <summary>
        /// Used to find the system background layer when a create method is called without a layer.
        /// </summary>
        public LayerManager Layers;
        /// <summary>
        /// CopyEnts strips room label texts from the copy set through this, then pairs each copied
        /// room with a fresh label through it.
        /// </summary>
        public RoomManager RoomLabels;
        public WireLabelManager WireLengthLabels;
        public bool RFCalculated; //True if the rf calcs have been peformed

        /// <summary>
        /// The buckets are keyed by entity ID; the copy code picks a duplicate's bucket by checking
        /// which of them holds the original's ID.
        /// </summary>
        private ConcurrentDictionary<int, Entity> background; //LINES, POINTS, POLYLINES, SPLINES, IMAGEFRAMES, LABELS
        private ConcurrentDictionary<int, ProductInsert> products; //PRODUCTINSERTS
        private ConcurrentDictionary<int, Entity> wires; //WIRES
        private ConcurrentDictionary<int, Room> rooms; //ROOMS
        private ConcurrentDictionary<int, BlockDefinition> blocks; //BLOCKDEFS
        internal ConcurrentDictionary<int, BlockDefinition> productBlocks; //BLOCKDEFS

        private List<SelectionGroup> SelectionGroups;

        public bool updateAvailable; //indicates if an update is availible
        //** TRACKING VARS ***
        bool updateTracking;
        List<Entity> Added;
        List<Entity> Removed;

        #endregion

        #region COPY METHODS
        public Entity[] CopyEntsForModel(Entity[] source)
        {
            // Despite its name this list collects the entities to keep: the first entity seen for
            // each ID, so a source with IDs 5, 7, 5 yields 5 and 7 in that order.
            List<Entity> remove = new List<Entity>();
            foreach(Entity e in source)
            {
                bool add = true;
                for(int i = 0; i < remove.Count; i++)
                {
                    if(e.ID == remove[i].ID)
                    {
                        add = false;
                        break;
                    }                        
                }
                if(add)
                {
                    remove.Add(e);
                }
            }

            // A default-constructed offset, no outline-controller handling and no zones, so only
            // the plain duplicate-and-file path of CopyEnts runs.
            return CopyEnts(ref remove, new Vector3(), false, null);
        }
        /// <summary>
        /// Creates a duplicate of the source entities for copying.
        /// Moves the new entities using the offset vector given.
        /// Assigns the new entities' IDs based on the current ID manager.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="offset"></param>
        /// <returns>An array containing the duplicated entities.</returns>
        public Entity[] CopyEnts(ref List<Entity> source, Vector3 offset, bool copyOutlineControllers = false, Dictionary<Information.Zone, List<Entity>> zonesToCopy = null)
        {
            // The source list is passed by ref and edited here: linked labels may be appended and
            // room label texts are removed, so the caller sees the changed list afterward.
            // copyProducts ends up true when zones are copied or any product insert is duplicated,
            // and then triggers the refill of outlined zones below.
            bool copyProducts = false;




            //UPDATE THE OUTLINE LABEL HASH then compare against the list to copy
            if(copyOutlineControllers) {  //update the label hash and the links 
                // Every label controller relevant to this drawing adds the labels linked to the
                // selected entities, so a boundary and its label are copied together.
                foreach(IOutlineLabelController lc in IXRARIX.Project.Project.Instance.GetRelevantLabelControllers(ParentDesignerID))
                {
                    foreach(Entity e in lc.GetLinkedLabels(ParentDesignerID, source))  //add the found texts to the source list
                    {
                        source.Add(e);
                    }
                }
            }


            //REMOVE ANY ROOM LABELS (the text not the box)
            foreach(Entity e in RoomLabels.AreLabels(source.ToArray(), ParentDesignerID))
            {
                // Room label texts are not copied on their own; the Room branch below makes one
                // new label per copied room instead.
                source.Remove(e);
            }
            // Copying zones means products must be re-zoned afterward, even if no product insert
            // is among the copies.
            if(copyOutlineControllers && zonesToCopy != null && zonesToCopy.Keys.Count > 0) { copyProducts = true; }

            // Maps each original to its copy; the phase sync, zone copying and group check below
            // use it to translate old references into new ones.
            Dictionary<Entity, Entity> duplicates = new Dictionary<Entity, Entity>();
            // Boundary halves keyed by the boundary entity ID; a boundary is re-created only after
            // both its line and its text have been copied, in whichever order they arrive.
            Dictionary<int, Text> boundTexts = new Dictionary<int, Text>();
            Dictionary<int, Entity> boundLines = new Dictionary<int, Entity>();

            foreach (Entity orig in source.ToHashSet()) //changed to hashset to eliminate the possibility dups
            {
                // Each remaining entity gets a deep copy with a new ID and Guid before any
                // type-specific handling.
                Entity dup = orig.DeepCopy();
                dup.ID = IdentityManager.GetNewID();
                dup.Guid = Guid.NewGuid();

                // A product insert tied to a symbol group gets its own internal drawing: a new
                // design with the group's data name is added, registered under new designer data,
                // filled by the UI resync, and recorded on the group against the copy's new ID.
                if(dup is ProductInsert p)
                {
                    var group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(p.ProductID);
                    if(group != null)
                    {
                        var data = IXRARIX.Project.Project.Instance.GetDrawingData(group.InternalDrawID);
                        if(data != null)
                        {
                            var internalDesign = IXRARIX.Project.Project.Instance.AddDesign(data.Name, 0);//this inserts a new internal drawing, same data, new designer
                            var newData = new BaseDesignerData(-1, Guid.NewGuid(), data.Name, true, BaseDesignerData.Kind.SymbolGroup);
                            IXRARIX.Project.Project.Instance.RegisterNewDesignerData(internalDesign, newData, true);
                            IXRARIX.Project.Project.Instance.UI.ResyncSymbolGroupInstance(group.InternalDrawID, newData.ID);//this actually copies the entities to the drawing
                            //record the change
                            group.AddedInsert(this.ParentDesignerID, p.ID, newData.ID);
                        }
                    }
                }

                bool mergeID = false; //used to revert all ID links back to 0

                // Connected splines, polylines and texts (ConnectionID above 0) set mergeID, which
                // keeps their copy out of the duplicates map, the buckets, the move and the
                // returned array.
                if(dup is Spline)
                {
                    if (((Entity)dup as Spline).ConnectionID > 0)
                    {
                        mergeID = true;
                    }
                }
                else if (dup is Room)
                {                
                    // A copied room gets a derived name and, when the original has a label, a
                    // label copy with new ID and Guid that is filed in the background bucket,
                    // moved by the same offset, given the new room name and paired with the room.
                    Room room = (Entity)dup as Room;
                    room.Label = GetCopiedRoomName(room.Label);
                    Text roomLabel = RoomLabels.GetRoomLabel((Room)orig);
                    if (roomLabel != null && roomLabel != null)
                    {
                        Text copyLabel = (Entity)roomLabel.DeepCopy() as Text;
                        copyLabel.ID = IdentityManager.GetNewID();
                        copyLabel.Guid = Guid.NewGuid();
                        AddToManager(copyLabel.Layer, copyLabel, Bucket.Background, false);
                        // Keyed by the original label so the phase sync and the returned array
                        // include the label copy even though the label itself was removed from
                        // source.
                        duplicates[roomLabel] = copyLabel;
                        copyLabel.Move(offset);
                        copyLabel.Content = room.Label;
                        RoomLabels.CopySync(room, copyLabel);
                    }
                }
                
                else if (dup is Polyline)
                {
                    if (((Entity)dup as Polyline).ConnectionID > 0)
                    {
                        mergeID = true;
                    }
                }
                else if (dup is Text)
                {
                    Text dupText = (Text)dup;
                    if (dupText.ConnectionID > 0)
                    {
                        dupText.ConnectionID = -1;
                        mergeID = true;
                    }
                }

                if (copyOutlineControllers)
                {
                    // Looks up a product-group boundary in this drawing where the original is
                    // either the bounded entity or its text.
                    var item = IXRARIX.Project.Project.Instance.ProdGroupManager.Boundaries.Where(x => 
                        x.DrawID == this.ParentDesignerID && (x.BoundEntID == orig.ID || x.TextEntID == orig.ID)).FirstOrDefault();
                    if(item != null)
                    {
                        if(orig is Text t)
                        {
                            // The text half of the pair; any other entity linked to the boundary
                            // is treated as the line half.
                            boundTexts[item.BoundEntID] = (Entity)dup as Text;
                        }
                        else
                        {
                            boundLines[item.BoundEntID] = dup;
                        }
                        if(boundLines.ContainsKey(item.BoundEntID) && boundTexts.ContainsKey(item.BoundEntID))
                        {
                            // Both halves are present, so a new boundary is made from the two
                            // copies with the old boundary's catalog.
                            IXRARIX.Project.Project.Instance.ProdGroupManager.AddNewBoundary(
                                boundLines[item.BoundEntID], 
                                boundTexts[item.BoundEntID], 
                                item.Catalog, 
                                ParentDesignerID);
                        }
                    }
                }

                // Unconnected copies are recorded and filed by the bucket the original came from,
                // checked in room, wire, product, block order with a type check on the copy;
                // anything else goes to background.
                if (!mergeID)
                {
                    duplicates[orig] = dup;

                    if ((rooms.ContainsKey(orig.ID)) && (dup is Room))
                    {
                        AddToManager(dup.Layer, dup, Bucket.Rooms, false);// the lines reference the new 
                    }
                    else if ((wires.ContainsKey(orig.ID)) && (dup is IConnectable))
                    {
                        AddToManager(dup.Layer, dup, Bucket.Wires, false);// the lines reference the new 
                    }
                    else if ((products.ContainsKey(orig.ID)) && (dup is ProductInsert))
                    {
                        AddToManager(dup.Layer, dup, Bucket.Products, false);// the lines reference the new 
                        copyProducts = true;

                        //add to all zones of this drawing that have no outlines
                        foreach (var zone in IXRARIX.Project.Project.Instance.ZoneManager.GetZonesByDrawing(ParentDesignerID))
                        {
                            if(zone.OutlineIDs.Count == 0)
                            {
                                zone.AddToZone((ProductInsert)dup);
                            }
                        }
                    }
                    else if((blocks.ContainsKey(orig.ID)) && (dup is BlockDefinition))
                    {
                        AddToManager(dup.Layer, dup, Bucket.Blocks, false);
                    }
                    else
                    {
                        AddToManager(dup.Layer, dup, Bucket.Background, false);// the lines reference the new 
                    }
                    
                    // The move is applied to the copy after it is filed; the original keeps its
                    // position.
                    dup.Move(offset);
                }
            }
            // Only copies held in duplicates are returned, plus whatever the phase sync adds.
            List<Entity> entsToAdd = duplicates.Values.ToList();
            //now sync them
            if(copyOutlineControllers)
            {
                // by doing the labels it will properly add the label and all attached to the outline ()
                List<Entity> syncs = IXRARIX.Project.Project.Instance.PhaseManager.CopySync(duplicates, ParentDesignerID, ParentDesignerID);
                entsToAdd.AddRange(syncs);

                if (zonesToCopy != null && zonesToCopy.Keys.Count > 0)
                {
                    foreach (var oldZone in zonesToCopy.Keys)
                    {
                        // One new zone per copied zone, on this drawing, with the old zone's
                        // color, line style, label and a deep copy of any relay info; its outlines
                        // and label are the copies of the old zone's entities.
                        var newZone = IXRARIX.Project.Project.Instance.ZoneManager.AddZone(ParentDesignerID, new List<ProductInsert>());
                        newZone.HightlightColor = oldZone.HightlightColor;
                        newZone.LineStyle = oldZone.LineStyle;
                        newZone.Label = oldZone.Label;

                        if (oldZone.RelayInfo != null)
                        {
                            newZone.RelayInfo = oldZone.RelayInfo.DeepCopy();
                        }

                        foreach (var ent in zonesToCopy[oldZone])
                        {
                            // A zone entity that was not duplicated, for example when it was
                            // filtered out as a room label or skipped because it was connected,
                            // is passed over. The callers must pass only entities that are in source.
                            if (!duplicates.ContainsKey(ent)) { continue; }
                            if (duplicates[ent] is Text t) //is a zone label, link it
                            {
                                newZone.LabelText = t;
                                IXRARIX.Project.Project.Instance.ZoneManager.LinkZoneToLabel(newZone, t);
                            }
                            else if (duplicates[ent] != null)
                            {
                                // Non-text copies become outlines of the new zone by their new
                                // IDs.
                                newZone.OutlineIDs.Add(duplicates[ent].ID);
                            }
                        }
                    }
                }

                // Every zone in the project that has outlines is refilled by testing products
                // against each outline this manager can resolve.
                if (copyProducts)
                {
                    //get all fixtures that intersect the outline and copy
                    foreach (var zone in IXRARIX.Project.Project.Instance.ZoneManager.Zones.Values)
                    {
                        if(zone.OutlineIDs.Count > 0)
                        {
                            // need to sample all linked areas if more than one....
                            List<ProductInsert> intersected = new List<ProductInsert>();
                            foreach (var area in zone.OutlineIDs)
                            {
                                // get the entity associated with the id
                                var ent = GetEntity(area);
                                if(ent != null)
                                {
                                    // if polyline --> then do a inside poly ray test on all products in the dictionary by id, add any hits to a list
                                    // fast but inself intersecting will fail --> improve method
                                    if ( ent is Polyline pl)
                                    {
                                        // Only Polyline outlines are tested, using their vertex
                                        // list as the region; outlines of other kinds add no
                                        // products.
                                        intersected.AddRange(GetProductsInRegion(pl.Vertices));
                                    }
                                }
                            }
                            // then add those in the intersected collection
                            foreach (var product in intersected)
                            {
                                zone.AddToZone(product);
                            }   
                        }                     
                    }
                }
            }


            // Runs last, once every kept original has its copy in the map.
            CheckForCopiedGroups(duplicates);
            return entsToAdd.ToArray();
        }
        public Dictionary<Entity, Entity> CopyEntsToDictionary(ICollection<Entity> source, bool copyTags = true, int sourceDesignerID = -1)
        {
            Dictionary<Entity, Entity> duplicates = new Dictionary<Entity, Entity>();
            // Holds IDs already duplicated, including outlines and labels pulled in through a
            // zone, so each original ID is copied once even if it appears again later in source.
            List<int> usedIDs = new List<int>();

            // The source drawing defaults to this one when sourceDesignerID is 0 or less; external
            // is true when copying from another drawing, and then zone links are not carried over.
            int id = (sourceDesignerID > 0 ? sourceDesignerID : ParentDesignerID);
            bool external = (id != ParentDesignerID);

            foreach (Entity orig in source)
            {
                if (!usedIDs.Contains(orig.ID))
                {
                    DuplicateEnt(orig, source, copyTags, ref duplicates, sourceDesignerID);
                    usedIDs.Add(orig.ID);


                    // PanelLoc copies take the sensor pattern's base block scale when a pattern
                    // manager exists.
                    if (duplicates[orig] is PanelLoc pl && SensorPatternMgr != null)
                    {
                        pl.ShapeScale = SensorPatternMgr.BaseBlkDefScale;
                    }

                    if (!external)
                    {
                        // handle outline components if exists
                        var zone = IXRARIX.Project.Project.Instance.ZoneManager.GetZoneFromOutline(orig, id);
                        // An original that belongs to a zone produces a new zone on this drawing
                        // copying style, label and relay info. Because each member copied here is
                        // added to usedIDs, later members of the same zone are skipped by the
                        // outer loop, so the zone is copied once.
                        if (zone != null)
                        {
                            var newZone = IXRARIX.Project.Project.Instance.ZoneManager.AddZone(ParentDesignerID, new List<ProductInsert>());
                            newZone.HightlightColor = zone.HightlightColor;
                            newZone.LineStyle = zone.LineStyle;
                            newZone.Label = zone.Label;
                            if (zone.RelayInfo != null)
                            {
                                newZone.RelayInfo = zone.RelayInfo.DeepCopy();
                            }

                            var refDesigner = IXRARIX.Project.Project.Instance.GetDrawingData(id);
                            // Each outline of the old zone is resolved in the source drawing: the
                            // original maps to its own copy, an outline not yet copied is
                            // duplicated now even if it was not in source, and one copied earlier
                            // is linked through its existing copy.
                            if (zone.OutlineIDs != null && refDesigner != null && refDesigner.EntMgr != null)
                            {
                                // get all outlines and labels
                                foreach (var outlID in zone.OutlineIDs)
                                {
                                    if (outlID != orig.ID)
                                    {
                                        if (!usedIDs.Contains(outlID)) //not associated
                                        {
                                            Entity outline = refDesigner.EntMgr.GetEntity(outlID);
                                            if (outline != null)
                                            {
                                                if (!duplicates.ContainsKey(outline))
                                                {
                                                    DuplicateEnt(outline, source, copyTags, ref duplicates, sourceDesignerID);
                                                    usedIDs.Add(outlID);

                                                    //add link here
                                                    newZone.OutlineIDs.Add(duplicates[outline].ID);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            Entity outline = refDesigner.EntMgr.GetEntity(outlID);
                                            if (outline != null)
                                            {
                                                if (duplicates.ContainsKey(outline))
                                                {
                                                    newZone.OutlineIDs.Add(duplicates[outline].ID);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //UPDATE THE LINKS
                                        newZone.OutlineIDs.Add(duplicates[orig].ID);
                                    }
                                }
                            }

                            // The zone label follows the same rule: copied if not yet used,
                            // otherwise linked to its existing copy; when the original itself is
                            // the label, its copy becomes the new zone's label.
                            if (zone.LabelText != null)
                            {
                                if (zone.LabelText.ID != orig.ID)
                                {
                                    if (!usedIDs.Contains(zone.LabelText.ID))
                                    {
                                        if (!duplicates.ContainsKey(zone.LabelText))
                                        {
                                            DuplicateEnt(zone.LabelText, source, copyTags, ref duplicates, sourceDesignerID);
                                            usedIDs.Add(zone.LabelText.ID);
                                            IXRARIX.Project.Project.Instance.ZoneManager.LinkZoneToLabel(newZone, (Text)(duplicates[zone.LabelText]));
                                        }
                                    }
                                    else //add the linkage
                                    {
                                        if (duplicates.ContainsKey(zone.LabelText))
                                        {
                                            IXRARIX.Project.Project.Instance.ZoneManager.LinkZoneToLabel(newZone, (Text)(duplicates[zone.LabelText]));
                                        }
                                    }
                                }
                                else
                                {
                                    IXRARIX.Project.Project.Instance.ZoneManager.LinkZoneToLabel(newZone, (Text)(duplicates[orig]));
                                }
                            }
                            else
                            {
                                // With no label on the old zone, the original's copy is added as
                                // an outline of the new zone.
                                newZone.OutlineIDs.Add(duplicates[orig].ID);
                            }
                        }
                    }
                }
            }
            // Keys are originals, including block definitions copied for inserts by DuplicateEnt;
            // values are their copies, already filed in buckets.
            return duplicates;
        }


        private void DuplicateEnt(Entity original, ICollection<Entity> source, bool copyTags, ref Dictionary<Entity, Entity> duplicates, int sourceDesignerID = -1)
        {
            // The map entry is written first so the bucket code at the end can always read
            // duplicates[original], even for types with no special handling.
            Entity dup = original.DeepCopy();
            dup.ID = IdentityManager.GetNewID();
            dup.Guid = Guid.NewGuid();
            duplicates[original] = dup;

            // Only the first matching type in this chain applies. Connected splines, polylines and
            // texts are kept but lose their connection (ConnectionID -1), unlike CopyEnts, which
            // leaves them out.
            if (dup is Spline)
            {
                Spline sp = (Spline)dup;
                if (sp.ConnectionID > 0)
                {//this is for merging when the marge paste keep-3d option is selected.
                    sp.ConnectionID = -1;
                }
                duplicates[original] = sp;
            }
            else if(dup is ImageFrame img)
            {
                // Image files are copied only when this manager belongs to drawing data known to
                // the project; the image gets a new resource file name from that data, and
                // File.Copy overwrites any file already at that name.
                var id = IXRARIX.Project.Project.Instance.GetDrawingData(this.ParentDesignerID);
                if (id != null && id.EntMgr == this)
                {
                    string filename = id.CreateResourceFileName(img.Filename);
                    if (System.IO.File.Exists(img.Filename))
                    {
                        System.IO.File.Copy(img.Filename, filename, true);
                        img.Filename = filename;

                        string folder = System.IO.Path.GetDirectoryName(img.Filename);

                        if (!string.IsNullOrEmpty(img.SourcePDFFile) && System.IO.File.Exists(img.SourcePDFFile))
                        {
                            // The PDF source is named after the new image file with a .pdf
                            // extension, in the same folder.
                            filename = System.IO.Path.Combine(folder, System.IO.Path.GetFileNameWithoutExtension(img.Filename) + ".pdf");
                            System.IO.File.Copy(img.SourcePDFFile, filename, true);
                            img.SourcePDFFile = filename;
                        }

                        if(!string.IsNullOrEmpty(img.CroppedFilename) && System.IO.File.Exists(img.CroppedFilename))
                        {
                            // The cropped image keeps its own file name and extension but is
                            // placed in the new image's folder.
                            filename = System.IO.Path.Combine(folder, System.IO.Path.GetFileNameWithoutExtension(img.CroppedFilename) + System.IO.Path.GetExtension(img.CroppedFilename));
                            System.IO.File.Copy(img.CroppedFilename, filename, true);
                            img.CroppedFilename = filename;
                        }


                    }
                }
            }
            //NO ROOM LABELS FOR MODULES
            else if (dup is Room)
            {
                Room room = dup as Room;
                // The copied room gets a derived name, and its RF properties are copied from the
                // original room so both are filed under this drawing.
                room.Label = GetCopiedRoomName(room.Label);
                duplicates[original] = room;

                //This ensures the RFProperties dictionary is still properly setup after the copy.
                //Without this the copied rooms will not display the correct RF Results!
                if (IXRARIX.Project.Project.Instance.RFProperties != null)
                    IXRARIX.Project.Project.Instance.RFProperties.CopyRoomProperties(ParentDesignerID, original as Room,
                        ParentDesignerID, room);
            }
            else if (dup is Polyline) //includes areas - not currently linked
            {
                Polyline pl = (Polyline)dup;
                if (pl.ConnectionID > 0)
                {//this is for merging when the marge paste keep-3d option is selected.
                    pl.ConnectionID = -1;
                }
                duplicates[original] = pl;

                //This ensures the RFProperties dictionary is still properly setup after the copy.
                //Without this the copied rooms will not display the correct RF Results!
                if (IXRARIX.Project.Project.Instance.RFProperties != null)
                    IXRARIX.Project.Project.Instance.RFProperties.CopyAreaProperties(ParentDesignerID, original as Polyline, ParentDesignerID, pl);
            }
            else if (dup is Text)
            {
                Text dupText = (Text)dup;
                if (dupText.ConnectionID > 0)
                {//this is for merging when the marge paste keep-3d option is selected.
                    dupText.ConnectionID = -1;
                }
                duplicates[original] = dupText;
            }
            else if (dup is BlockInsert)
            {
                BlockInsert insert = dup as BlockInsert;


                // A referenced block definition not itself in source is deep-copied with new ID
                // and Guid, filed in the blocks bucket on the insert's layer and mapped, and the
                // insert is pointed at it; when the definition is in source, the insert keeps its
                // original reference.
                if (insert.BlockReference != null
                    && source.Where(x => x.ID == insert.BlockReference.ID).FirstOrDefault() == null)
                {
                    //Dont add if it's initially selected.
                    BlockDefinition copy = (BlockDefinition)insert.BlockReference.DeepCopy();
                    copy.ID = IdentityManager.GetNewID();
                    copy.Guid = Guid.NewGuid();
                    duplicates[insert.BlockReference] = copy;
                    AddToManager(dup.Layer, duplicates[insert.BlockReference], Bucket.Blocks, false);
                    insert.BlockReference = copy;
                    insert.BlockID = copy.ID;
                    duplicates[original] = insert;
                }
                if(dup is ProductInsert precopy)
                {
                    // Without copyTags a product copy loses its name and Tag attribute; its
                    // address is cleared either way.
                    if (!copyTags) { precopy.Name = ""; precopy.Attributes.Remove("Tag"); }
                    precopy.ClearAddress();
                }
            }

            //ADD TO APPROPARITE BUCKET
            if (rooms.ContainsKey(original.ID) && (original is Room))
            {
                AddToManager(dup.Layer, duplicates[original], Bucket.Rooms, false);// the lines reference the new 
            }
            else if (wires.ContainsKey(original.ID) && (original is IConnectable))
            {
                AddToManager(dup.Layer, duplicates[original], Bucket.Wires, false);// the lines reference the new 
            }
            else if ((products.ContainsKey(original.ID)) && (original is ProductInsert))
            {
                AddToManager(dup.Layer, duplicates[original], Bucket.Products, false);// the lines reference the new 

            }
            else if(blocks.ContainsKey(original.ID) && (original is BlockDefinition))
            {
                AddToManager(dup.Layer, duplicates[original], Bucket.Blocks, false);
            }
            else if (original is ProductInsert)
            {
                // its a product but we dont know where it came from
                AddToManager(dup.Layer, duplicates[original], Bucket.Products, false);// the lines reference the new 
            }
            else if (original is IConnectable && ((IConnectable)original).ConnectionID > 0)
            {
                AddToManager(dup.Layer, duplicates[original], Bucket.Wires, false);// the lines reference the new 
            }
            else if (original is Room)
            {
                AddToManager(dup.Layer, duplicates[original], Bucket.Rooms, false);// the lines reference the new 
            }
            else
            {
                AddToManager(dup.Layer, duplicates[original], Bucket.Background, false);// the lines reference the new 
            }
        }


        public int ChangeEntityID(Entity source)
        {
            // Reassigns the same entity a new Guid and ID in place and returns the ID; the entity
            // is not re-filed here, so a bucket that already holds it keeps the old key.
            source.Guid = Guid.NewGuid();
            return source.ID = IdentityManager.GetNewID();
        }

        public Entity CopyEntWithNewIDs(Entity source)
        {
            // The copy has a fresh ID and Guid but is not added to any bucket; the caller must
            // file it.
            Entity dup = source.DeepCopy();
            dup.ID = IdentityManager.GetNewID();
            dup.Guid = Guid.NewGuid();
            return dup;
        }
        #endregion

        #region MODIFY METHODS (ADD/Remove Data)
        /// <summary>
        /// Forces z-coordinates to 0 for all created entities 
        /// </summary>
        /// <param name="ents">Collection containing entities to flatten</param>
        public void FlattenEnts(ICollection<Entity> ents)
        {
            // Polyline is tested before Shape, so polylines take the vertex path; entity types
            // other than Polyline, Shape and Point are left unchanged.
            foreach (Entity ent in ents)
            {
                if (ent is Polyline)
                {
                    Polyline pl = (Polyline)ent;
                    for (int i = 0; i < pl.Vertices.Length; i++)
                    {
                        // Vertices are edited in place in the entity's own array.
                        pl.Vertices[i].Z = 0;
                    }
                }
                else if (ent is Shape)
                {
                    if (ent is BlockDefinition)
                    {
                        BlockDefinition blk = (BlockDefinition)ent;
                        // Block definitions recurse into their symbol entities, so nested blocks
                        // flatten too.
                        FlattenEnts(blk.Symbol);
                    }
                    else if (ent is Spline)
                    {
                        Spline sp = (Spline)ent;
                        for (int i = 0; i < sp.CombinedKnotsCps.Length; i++)
                        {
                            // Splines flatten every entry of their combined knot and control point
                            // array.
                            sp.CombinedKnotsCps[i].Z = 0;
                        }
                    }
                    else
                    {
                        Shape sh = (Shape)ent;
                        // Other shapes only have their base point flattened.
                        sh.Basepoint = new Vector3(sh.Basepoint.X, sh.Basepoint.Y, 0);
                    }
                }
                else if (ent is Point)
                {
                    Point pt = (Point)ent;
                    pt.Location = new Vector3(pt.Location.X, pt.Location.Y, 0);
                }
            }
        }

        /// <summary>
        /// Create a line composed of two points. Places it in specified layer or default background if unspecified.
        /// </summary>
        /// <param name="vertices">Points defining the line</param>
        /// <param name="layerID">Layer that the new component resides on</param>
        /// <returns>A reference to the newly created line</returns>
        public Polyline CreateLine(Vector3[] vertices, System.Drawing.Color? c = null, LineStyle? ls = null, int layerID = -1)
        {
            //default to background layer if not specified
            if (layerID < 0)
            {
                // With no layer given, the system background layer is used, or layer 0 if there is
                // none.
                Layer background = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (background == null)
                {
                    layerID = 0;
                }
                else
                {
                    layerID = background.ID;
                }
            }

            //create a new polyline and assign its layer
            Polyline pl = new Polyline(IdentityManager.GetNewID(), vertices);
            pl.Layer = layerID;
            // Black and a solid style built with 1 are the defaults when color or style are null.
            pl.Color = c ?? System.Drawing.Color.Black;
            pl.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);

            //memorialize our work
            AddToManager(layerID, pl, Bucket.Background, true);
            return pl;
        }
        public Polyline CreateLine(Type lineType, Vector3[] vertices, System.Drawing.Color? c = null, LineStyle? ls = null, int layerID = -1)
        {
            //default to background layer if not specified
            if (layerID < 0)
            {
                // Same layer default as the other CreateLine overload.
                Layer background = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (background == null)
                {
                    layerID = 0;
                }
                else
                {
                    layerID = background.ID;
                }
            }

            //create a new polyline and assign its layer
            Polyline pl = (Polyline)Activator.CreateInstance(lineType, new object[] { IdentityManager.GetNewID(), vertices });
            pl.Layer = layerID;
            pl.Color = c ?? System.Drawing.Color.Black;
            pl.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);

            //memorialize our work
            AddToManager(layerID, pl, Bucket.Background, true);
            return pl;
        }

        /// <summary>
        /// Uses the same layer default as CreateLine, but color and style are required, and the arc
        /// length and style go to the RevisionCloud constructor.
        /// </summary>
        public RevisionCloud CreateRevisionCloud(double arcLength, IList<Vector3> vertices, System.Drawing.Color c, LineStyle ls, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer background = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (background == null)
                {
                    layerID = 0;
                }
                else
                {
                    layerID = background.ID;
                }
            }

            //create the rev cloud and assign its layer
            RevisionCloud revCloud = new RevisionCloud(IdentityManager.GetNewID(), vertices.ToArray(), arcLength, ls);
            // The vertex list is turned into an array for the constructor, so later changes to the
            // caller's list do not affect the cloud.
            revCloud.Layer = layerID;
            revCloud.Color = c;

            //memorialize our work
            AddToManager(layerID, revCloud, Bucket.Background, true);
            // Already filed in the background bucket before it is returned.
            return revCloud;
        }


        #endregion

    }
}
