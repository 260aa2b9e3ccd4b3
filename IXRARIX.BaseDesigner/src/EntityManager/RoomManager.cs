using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.EntityManager
{
    public class RoomManager : IOutlineLabelController
    {
        public const double roomLabelHeight = 50; //mm
        private bool roomLbls; //If true the user has chosen to see room labels in the entity manager, if false they have chosen to not see room labels.

        /// <summary>
        /// Keyed by Room reference, so after entities are regenerated the keys must be remapped by
        /// ID (see RebuildLookup) or lookups by reference will miss.
        /// </summary>
        private Dictionary<Room, Text> Lookup = new Dictionary<Room, Text>();
        private EntityManager EntMgr;

        /// <summary>
        /// Room manager constructor that takes an entity manager
        /// </summary>
        /// <param name="entmgr">Which entitymanager to use</param>
        public RoomManager(EntityManager entmgr)
        {
            EntMgr = entmgr;
        }
        /// <summary>
        /// Leaves EntMgr null, so RebuildLookup does nothing until SetEntityManager supplies a
        /// manager.
        /// </summary>
        private RoomManager() { }

        public bool ShowRoomNames
        {
	        get 
	        { 
		        return roomLbls;
	        }
	        set 
	        { 
		        roomLbls = value;
	        }
        }

        /// <summary>
        /// Copy the internal lookup into an externally available lookup
        /// </summary>
        /// <returns>An extact Lookup clone</returns>
        public Dictionary<Room, Text> GetLookup()
        {
            // The returned dictionary is a new container holding the same Room and Text instances,
            // so edits to those entities show through in both.
            if (Lookup == null)
            {
                return null;
            }
            else
            {
                Dictionary<Room, Text> lookup = new Dictionary<Room, Text>();
                foreach (Room rm in Lookup.Keys)
                {
                    lookup.Add(rm, Lookup[rm]);
                }
                return lookup;
            }
        }

        /// <summary>
        /// Sets the current EntityManager. Called externally to prevent circular dependancy on constructor so it is not marked as Deep Copied.
        /// </summary>
        /// <param name="entmgr">Which entity manager to use.</param>
        public void SetEntityManager(EntityManager entmgr)
        {
            EntMgr = entmgr;
            // Remaps existing pairs onto the entities this manager holds, so the new manager must
            // already contain them.
            RebuildLookup();
        }

        [ProtoAfterDeserialization]
        protected void OnDeserialized()
        {
            // After deserialization the keys and values are freshly built objects, so they are
            // swapped for the instances the entity manager holds.
            RebuildLookup();
        }

        /// <summary>
        /// Rebuild the lookups dictionary, in the case that entities are regenerated.
        /// </summary>
        private void RebuildLookup()
        {
            if (EntMgr != null)
            {
                Dictionary<Room, Text> new_lookup = new Dictionary<Room, Text>();
                // Each pair is looked up again by ID; a pair is dropped if either its room or its
                // label no longer exists in the entity manager.
                foreach (Room key in Lookup.Keys)
                {
                    Room room = (Room)EntMgr.GetEntity(key.ID);
                    Text lbl = (Text)EntMgr.GetEntity(Lookup[key].ID);
                    if (room != null && lbl != null)
                    {
                        new_lookup[room] = lbl;

                        //Update the label base height.
                        if(lbl.Basepoint.Z != roomLabelHeight)
                        {
                            // Labels always sit at roomLabelHeight on Z; older labels at any other
                            // height are lifted to it, e.g. (10, 20, 0) becomes (10, 20, 50).
                            lbl.Basepoint = new Vector3(lbl.Basepoint.X, lbl.Basepoint.Y, roomLabelHeight);
                        }
                    }
                }
                Lookup.Clear();
                Lookup = new_lookup;
            }
        }

        /// <summary>
        /// Get linked labels (Room Label) to the entities in the list, these entities are Rooms.
        /// </summary>
        /// <param name="drawingID">Current drawing ID. //NOT USED in this implementation.</param>
        /// <param name="ents">Entities to get linked labels of. (Rooms)</param>
        /// <returns>Linked labels.</returns>
        public List<Entity> GetLinkedLabels(int drawingID, ICollection<Entity> ents)
        {
            HashSet<Entity> labelSet = new HashSet<Entity>();
            if (ents != null)
            {
                foreach (Entity ent in ents)
                {
                    if (ent != null)
                    {
                        Room room = ent as Room;
                        if (room != null)
                        {
                            // GetRoomLabel matches by room ID, so a room that is a different
                            // instance with the same ID still finds its label.
                            Text label = GetRoomLabel(room);
                            if (label != null)
                            {
                                // A HashSet so a room listed twice yields its label once.
                                labelSet.Add(label);
                            }
                        }
                    }
                }
            }
            return labelSet.ToList<Entity>();
        }

        /// <summary>
        /// Sync labels for the inclusion of the EntityManager lookup. Compliant with the general EntityManager IEntityController inteface.
        /// </summary>
        /// <param name="drawingID">This is currently NOT used in this implementation.</param>
        /// <param name="modified">Modified rooms and their labels.</param>
        /// <returns>Changes to the room manager.</returns>
        public EntityChanges SyncLabels(int drawingID, ICollection<Entity> modified)
        {
            return SyncLabels(modified);
        }

        /// <summary>
        /// Syncs the renderfields for every room directly to their corresponding Text object.
        /// Removes lookups for nonexistent rooms.
        /// Modified: If modified labels are specified in this parameter they will sync back to 
        /// their corresponding room's field, rather than the other way around so that the
        /// room component matches the label (since the label was directly edited).
        /// </summary>
        /// <param name="modified">Modified rooms and labels.</param>
        /// <returns>Affected rooms and labels.</returns>
        public EntityChanges SyncLabels(ICollection<Entity> modified = null)
        {
            EntityChanges affected = new EntityChanges();
            // Set before anything is recorded, so every change this sync reports is built with it
            // off.
            affected.ShiftRepeatsToModified = false;
            Dictionary<int, Room> entrooms = EntMgr.GetRoomDictionary();
            List<Text> unknowns = new List<Text>();
            if (modified != null)
            {
                foreach (Entity ent in modified)
                {
                    if (ent is Text)
                    {
                        // Only labels that are linked to a room are collected; other text in the
                        // modified set is ignored here.
                        if (Lookup.Values.Contains(ent))
                        {
                            unknowns.Add(ent as Text);
                        }
                    }
                    else if (ent is RoomInstanceInfo)
                    {
                        #region Room info modification detected
                        RoomInstanceInfo roomInfo = ent as RoomInstanceInfo;
                        if (ShowRoomNames)
                        {
                            if (entrooms.ContainsKey(roomInfo.ID) && Lookup.ContainsKey(roomInfo.aRoom))
                            {
                                // Only reported when labels are shown, so hidden labels are not
                                // redrawn for an info change.
                                affected.ModifiedEnt(Lookup[roomInfo.aRoom]);
                            }
                        }
                        #endregion
                    }
                    else if (ent is Room)
                    {
                        Room room = ent as Room;
                        if (room != null)
                        {
                            if (ShowRoomNames)
                            {
                                if (entrooms.ContainsKey(room.ID) && Lookup.ContainsKey(room))
                                {
                                    affected.ModifiedEnt(Lookup[room]);
                                }
                            }
                        }
                    }
                }
            }

            List<Room> toRemoveLook = new List<Room>();
            // Lookup cannot be changed while it is enumerated, so rooms to drop are gathered in
            // toRemoveLook and removed after the loop.
            foreach (Room rm in Lookup.Keys) // For every room stored in the lookup:
            {
                if (entrooms.ContainsKey(rm.ID))
                {
                    // A room whose label has been deleted is skipped; its pair stays in the
                    // lookup.
                    if (EntMgr.GetEntity(Lookup[rm].ID) != null)
                    {
                        // Colour always flows from room to label, never the other way.
                        if (entrooms[rm.ID].Color != Lookup[rm].Color)
                        {
                            Lookup[rm].Color = entrooms[rm.ID].Color;
                            affected.ModifiedEnt(Lookup[rm]);
                        }
                        if (entrooms[rm.ID].Label != Lookup[rm].Content)
                        {
                            // Text flows from label to room only when the label itself was edited
                            // in this change set; otherwise the room's name overwrites the label.
                            if (modified != null && modified.Contains(Lookup[rm]))
                            {
                                entrooms[rm.ID].Label = Lookup[rm].Content; //sync back
                                affected.ModifiedEnt(rm);
                            }
                            else
                            {
                                Lookup[rm].Content = rm.Label;
                                affected.ModifiedEnt(Lookup[rm]);
                            }

                            //If the riser diagram was accessed whilst rooms were not being updated in the background, this will not reflect the correct state of rooms.
                            //Therefore, when the lable has been modified, and labels are synced, this should mark the riser diagram as dirty so that it can be regenerated upon the next viewing interval.
                            if (IXRARIX.Project.Project.Instance.RiserManager != null)
                            {
                                IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
                            }
                        }
                        //Hot fix - Character labels extend into neighbouring open spaces if moved into them
                        if (!GeometryUtilities.IsPointInPolygon(rm.Vertices, Lookup[rm].Basepoint))
                        {
                            // A label moved outside its room's outline is pulled back to the
                            // room's bounds basepoint, keeping its position inside the room.
                            Lookup[rm].Basepoint = rm.GetBounds().Basepoint;
                        }
                    }
                }
                else
                {
                    // The room no longer exists, so its label is deleted from the entity manager
                    // as well as reported as removed.
                    affected.RemovedEnt(Lookup[rm], false);
                    EntMgr.RemoveEntity(Lookup[rm].ID, true); //Remove label.
                    toRemoveLook.Add(rm);
                }
            }
            //Cleanup lookup
            foreach (Room rm in toRemoveLook)
            {
                Lookup.Remove(rm);
            }
            // Runs after the cleanup so every room without a label, including ones never seen
            // before, gets a new one centred on its bounds.
            foreach (Room rm in entrooms.Values) // For every room stored in the entitymanager
            {
                if (!Lookup.ContainsKey(rm)) //If the room is not stored in the lookup
                {
                    Vector3 origin = rm.GetBounds().Basepoint;
                    // Uses the room's name and colour and the manager's product label height, at Z
                    // = roomLabelHeight.
                    Text label = EntMgr.CreateText(new Vector3(origin.X, origin.Y, roomLabelHeight), rm.Label, rm.Color, EntMgr.ProductLabelHeight, Text.HAlign.Center, Text.VAlign.Center);
                    label.Layer = rm.Layer;
                    // Wipeout masks the room geometry behind the label text.
                    label.HasWipeout = true;
                    Lookup.Add(rm, label);
                    affected.AddedEnt(label);
                }
            }
            // Applied to every linked label on each sync, so visibility always follows
            // ShowRoomNames afterwards.
            affected.ModifiedEnts(EntMgr.SetVisibilityState(Lookup.Values.ToArray(), ShowRoomNames));
            return affected;
        }

        /// <summary>
        /// Terminates the link to all labels. Resets state internal to this class.
        /// </summary>
        public void ResetLabelsState(bool hideLabels = true)
        {
            //Reset the room labels.
            if (Lookup != null)
            {
                Lookup.Clear();
            }

            // With hideLabels false the links are dropped but the current ShowRoomNames choice is
            // kept.
            if (hideLabels)
            {
                ShowRoomNames = false;
            }
        }

        /// <summary>
        /// Syncs linked labels the provided ents list.
        /// </summary>
        /// <param name="rotated">Rotated Rooms.</param>
        /// <param name="drawingID">ID of current drawing - missing functionality for multiple floorplans.</param>
        /// <param name="basepoint">Basepoint of the rotation.</param>
        /// <param name="angle">Angle of rotation.</param>
        public void RotateSync(ICollection<Entity> rotated, int drawingID, Vector3 basepoint, double angle)
        {
            foreach (Entity ent in rotated)
            {
                if (ent is Room && Lookup.ContainsKey((ent as Room)))
                {
                    Text lbl = Lookup[(ent as Room)];
                    // A label that is itself in the rotated set is already rotated by the caller;
                    // moving it here too would rotate it twice and push it out of its room.
                    if (!rotated.Contains(lbl))
                    {
                        //Only rotate labels not inside the modified space, if we move them twice they will be moved out of the space.
                        Point vp = new Point(lbl.Basepoint, -1);
                        vp.Rotate(basepoint, angle);
                        // Moves by the difference between the rotated and the current position
                        // rather than setting the basepoint, so Text.Move handles the shift.
                        lbl.Move(vp.Location - lbl.Basepoint); //Move the text component.
                    }
                }
            }
        }

        /// <summary>
        /// Syncs linked labels the provided ents list.
        /// </summary>
        /// <param name="scaled">Scaled Rooms.</param>
        /// <param name="drawingID">ID of current drawing - missing functionality for multiple floorplans. (This parameter is not required)</param>
        /// <param name="basepoint">Scale base point.</param>
        /// <param name="xScale">Scale in the x axis.</param>
        /// <param name="yScale">Scale in the y axis.</param>
        public void ScaleSync(ICollection<Entity> scaled, int drawingID, Vector3 basepoint, double xScale, double yScale)
        {
            foreach (Entity ent in scaled)
            {
                if (ent is Room && Lookup.ContainsKey((ent as Room)))
                {
                    Text lbl = Lookup[(ent as Room)];
                    // Same rule as RotateSync: labels already in the scaled set are not moved
                    // again.
                    if (!scaled.Contains(lbl))
                    {
                        Point vp = new Point(lbl.Basepoint, -1);
                        vp.Scale(basepoint, xScale, yScale);
                        // The basepoint is scaled about the given point, e.g. basepoint (0,0),
                        // label at (100,40), xScale 2, yScale 0.5 gives (200,20).
                        lbl.Move(vp.Location - lbl.Basepoint); //Move the text component.
                    }
                }
            }
        }

        /// <summary>
        /// Copies room and text onto the lookup, text of a room must always be named room.Label.
        /// </summary>
        /// <param name="room">Room to link to the label.</param>
        /// <param name="label">Companion text object.</param>
        public void CopySync(Room room, Text label)
        {
            if (room != null && label != null)
            {
                // Dictionary.Add throws if this room is already linked.
                Lookup.Add(room, label);
                // The label's text is overwritten with the room's name, so a copied label always
                // starts out matching its room.
                label.Content = room.Label;
            }
        }

        /// <summary>
        /// Link previously copied labels to their arrays. For every label that has been cloned, clone a text entity.
        /// </summary>
        /// <param name="source">Source entities.</param>
        /// <param name="created">Created Entities.</param>
        /// <returns></returns>
        public EntityChanges ArraySync(ICollection<Entity> source, IList<Entity> created)
        {
            EntityChanges changes = new EntityChanges();

            var roomSources = source.Where((x) => x is Room);
            var roomCreated = created.Where((x) => x is Room);
            if (roomSources != null && roomCreated != null)
            {
                foreach (Entity ent in roomSources) // Find linked services to the sources
                {
                    if (ent is Room && Lookup.ContainsKey((Room)ent))
                    {
                        var room = (Room)ent;
                        // Offset of the label from the room's first vertex, reused for each
                        // arrayed copy. Example: label at (120,80), first vertex (100,50) gives
                        // (20,30); a copy whose first vertex is (600,50) gets its label at
                        // (620,80,50).
                        Vector3 vp = Lookup[room].Basepoint - room.Vertices[0];
                        foreach (Room processed in roomCreated)
                        {
                            // Copies are matched to their source only by equal Label text, so a
                            // created room whose name matches two linked sources, or one already
                            // linked, makes Lookup.Add throw.
                            if (processed.Label == room.Label)
                            {
                                var label = EntMgr.CreateText(new Vector3(processed.Vertices[0].X + vp.X, processed.Vertices[0].Y + vp.Y, roomLabelHeight), processed.Label, processed.Color, EntMgr.ProductLabelHeight, Text.HAlign.Center, Text.VAlign.Center);
                                label.Layer = processed.Layer;
                                label.HasWipeout = true;
                                // Set here because this path does not go through SyncLabels, which
                                // would otherwise set visibility.
                                label.Visible = ShowRoomNames;
                                Lookup.Add(processed, label);
                                changes.AddedEnt(label);
                            }
                        }
                    }
                }
            }
            return changes;
        }

        /// <summary>
        /// Creates a deep copy of the room manager
        /// </summary>
        /// <returns>A deep copy of the room manager</returns>
        public RoomManager DeepCopy()
        {
            // Create a new room manager object
            RoomManager deepCopy = new RoomManager(EntMgr);

            // The copy shares the same EntityManager; only the rooms and labels are duplicated.
            deepCopy.ShowRoomNames = ShowRoomNames;

            // For every room in the lookup, create a deep copy of the key room and label object
            // Match these deep copied objects and store them in the new lookup of the deep copied object
            foreach (Room room in Lookup.Keys)
            {
                // Rooms and labels are copied separately, so the new lookup pairs copies with
                // copies and holds none of the original instances.
                deepCopy.Lookup.Add((Room)room.DeepCopy(), (Text)Lookup[room].DeepCopy());
            }

            return deepCopy;
        }


        /// <summary>
        /// Filter copied entities to determine which ones are linked to a label.
        /// </summary>
        /// <param name="copied">Entities that have been copied.</param>
        /// <param name="drawingID">ID of the current drawing. This parameter is not required in this implementation</param>
        /// <returns>Linked labels to copied entities.</returns>
        public Entity[] AreLabels(ICollection<Entity> copied, int drawingID)
        {
            List<Entity> labels = new List<Entity>();
            // Null input yields an empty array, not null.
            if (copied == null) return labels.ToArray();
            foreach (Entity ent in copied)
            {
                if (ent is Text)
                {
                    Text txt = ent as Text;
                    // Matched by reference, unlike IsRoomLabel and GetRoomLabel, which match by
                    // ID.
                    if (Lookup.ContainsValue(txt))
                    {
                        labels.Add(txt);
                    }
                }
            }
            return labels.ToArray();
        }

        /// <summary>
        /// Parses passed text component, checks if it is a linked label.
        /// </summary>
        /// <param name="lbl">Label to check</param>
        /// <returns>True if the label is linked</returns>
        public bool IsRoomLabel(Text lbl)
        {
            // Matches by label ID, so a different Text instance with the same ID counts as linked.
            if(Lookup != null && Lookup.Values.Where(x => x.ID == lbl.ID).FirstOrDefault() != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Get room linked label.
        /// </summary>
        /// <param name="room">Queried room.</param>
        /// <returns>Linked label (Text).</returns>
        public Text GetRoomLabel(Room room)
        {
            if (room != null && Lookup != null)
            {
                // Linear search by ID instead of a dictionary key lookup, so a room instance other
                // than the stored key still matches.
                foreach (Room rm in Lookup.Keys)
                {
                    if (rm.ID == room.ID)
                    {
                        return Lookup[rm];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get linked room linked to passed label.
        /// </summary>
        /// <param name="lbl">Queried label.</param>
        /// <returns>Linked parent to the label (Room).</returns>
        public Room GetLabelRoom(Text lbl)
        {
            if (Lookup != null)
            {
                // Matches by label ID; the first matching pair wins.
                IEnumerable<KeyValuePair<Room, Text>> search = Lookup.Where((x) => x.Value.ID == lbl.ID);
                if(search != null)
                {
                    if(search.Any())
                    {
                        return search.First().Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Check if the passed text object is in the lookup, if so, and text content has changed.
        /// Sync text content and room labels.
        /// </summary>
        /// <param name="txt">Label to check for updates to (content).</param>
        public void CheckForLabelUpdates(Text txt)
        {
            if (Lookup != null && txt != null)
            {
                foreach (Room room in Lookup.Keys)
                {
                    // Only the first room whose label has this ID is updated; the method returns
                    // straight after.
                    if (Lookup[room] != null && Lookup[room].ID == txt.ID)
                    {
                        // Content flows from label to room only; the label is not changed here.
                        room.Label = txt.Content;
                        //If the riser diagram was accessed whilst labels were not being updated in the background, this will not reflect the correct state of labels.
                        //Therefore, when the label has been modified, and labels are synced, this should mark the riser diagram as dirty so that it can be regenerated upon the next viewing interval.
                        if (IXRARIX.Project.Project.Instance.RiserManager != null)
                        {
                            IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reports every linked label as removed and drops all links; the entities themselves are
        /// not removed from the entity manager here.
        /// </summary>
        public EntityChanges RemoveAll()
        {
            EntityChanges res = new EntityChanges();
            res.RemovedEnts(Lookup.Values.ToArray(), false);
            Lookup.Clear();
            return res;
        }

        /// <summary>
        /// Reports every linked label as modified without changing any of them, so callers can
        /// redraw them all.
        /// </summary>
        public EntityChanges AllRoomLabels()
        {
            EntityChanges res = new EntityChanges();
            res.ModifiedEnts(Lookup.Values.ToArray());
            return res;
        }

        /// <summary>
        /// Each pair is added label first, then room.
        /// </summary>
        public List<Entity> GetAllRoomsAndLabels()
        {
            List<Entity> entities = new List<Entity>();
            if (Lookup != null)
            {
                foreach (Room key in Lookup.Keys)
                {
                    entities.Add(Lookup[key]);
                    entities.Add(key);
                }
            }
            return entities;
        }
    }
}
