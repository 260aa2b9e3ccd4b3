using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.Information
{
    /// <summary>
    /// Which wireless access point (radio) serves each room: room (drawing, entity) to radio
    /// (drawing, entity), plus the colour each radio is shown in.
    /// </summary>
    public class AirConnections
    {
        private Dictionary<DrawingEntity, DrawingEntity> lookup = new Dictionary<DrawingEntity, DrawingEntity>();

        public ColorManager<DrawingEntity> RadioColors = new ColorManager<DrawingEntity>();

        public event Action AirTreeUpdated;

        public void RaiseAirTreeUpdated() => AirTreeUpdated?.Invoke();

        /// <summary>
        /// The radio serving the room, or null when it has none.
        /// </summary>
        public DrawingEntity? GetRoomRadio(int roomID, int drawingID)
        {
            if (lookup != null && lookup.TryGetValue(new DrawingEntity(drawingID, roomID), out var radio))
                return radio;
            return null;
        }

        /// <summary>
        /// The radio serving the first assigned room with that name, or null.
        /// </summary>
        public DrawingEntity? GetRoomRadio(string roomName)
        {
            var project = IXRARIX.Project.Project.Instance;
            if (lookup == null || project == null) return null;
            foreach (var pair in lookup)
                if (project.GetEntity(pair.Key) is Room room && room.Label == roomName)
                    return pair.Value;
            return null;
        }

        public List<DrawingEntity> GetRoomsOnAccesPoint(int radioID, int radioDrawingID)
        {
            var radio = new DrawingEntity(radioDrawingID, radioID);
            return (lookup ?? new Dictionary<DrawingEntity, DrawingEntity>()).Where(p => p.Value.Equals(radio)).Select(p => p.Key).ToList();
        }

        /// <summary>
        /// The rooms of the drawing that a radio serves.
        /// </summary>
        public List<DrawingEntity> GetRoomsWithAirEndPoints(int drawingID) =>
            (lookup ?? new Dictionary<DrawingEntity, DrawingEntity>()).Keys.Where(k => k.DrawingID == drawingID).ToList();

        /// <summary>
        /// Gives every radio in use a colour.
        /// </summary>
        public void PopulateRadioColors()
        {
            RadioColors ??= new ColorManager<DrawingEntity>();
            RadioColors.PopulateColors(GetAllAccessPoints());
        }

        public IEnumerable<DrawingEntity> GetAllAccessPoints() => (lookup ?? new Dictionary<DrawingEntity, DrawingEntity>()).Values.Distinct().ToList();

        /// <summary>
        /// Puts the rooms (of drawing roomDrawingID) under the radio. A room that already has a
        /// radio moves only when forceReparent is set. needsFixing is accepted for callers that
        /// pass it. True when any room was assigned.
        /// </summary>
        public bool AddRoomsToAccessPoint(int radioID, int radioDrawingID, int roomDrawingID, List<Room> rooms, bool forceReparent, bool raiseUpdated = true, bool needsFixing = false)
        {
            if (rooms == null) return false;
            lookup ??= new Dictionary<DrawingEntity, DrawingEntity>();
            var radio = new DrawingEntity(radioDrawingID, radioID);
            bool any = false;
            foreach (var room in rooms)
            {
                if (room == null) continue;
                var key = new DrawingEntity(roomDrawingID, room.ID);
                if (lookup.ContainsKey(key) && !forceReparent && !lookup[key].Equals(radio)) continue;
                lookup[key] = radio;
                any = true;
            }
            if (any)
            {
                RadioColors ??= new ColorManager<DrawingEntity>();
                RadioColors.GetOrAddColor(radio);
                if (raiseUpdated) RaiseAirTreeUpdated();
            }
            return any;
        }

        public void RemoveRoomsFromAccessPoint(int roomDrawingID, List<Room> rooms)
        {
            if (rooms == null || lookup == null) return;
            bool any = false;
            foreach (var room in rooms)
                if (room != null)
                    any |= lookup.Remove(new DrawingEntity(roomDrawingID, room.ID));
            if (any) RaiseAirTreeUpdated();
        }

        /// <summary>
        /// After entities of the drawing changed (erased, undone), drops the assignments of rooms
        /// or radios of that drawing that no longer exist.
        /// </summary>
        public void ProductsChanged(IEnumerable<Entity> ents, int drawingID)
        {
            if (lookup == null) return;
            var project = IXRARIX.Project.Project.Instance;
            var gone = lookup.Where(p => (p.Key.DrawingID == drawingID && project.GetEntity(p.Key) == null)
                || (p.Value.DrawingID == drawingID && project.GetEntity(p.Value) == null)).Select(p => p.Key).ToList();
            foreach (var key in gone) lookup.Remove(key);
            if (gone.Count > 0) RaiseAirTreeUpdated();
        }

        /// <summary>
        /// Drops assignments whose room or radio is no longer in the project.
        /// </summary>
        public void RemoveNullsInLookup()
        {
            if (lookup == null) { lookup = new Dictionary<DrawingEntity, DrawingEntity>(); return; }
            var project = IXRARIX.Project.Project.Instance;
            if (project == null) return;
            foreach (var key in lookup.Where(p => project.GetEntity(p.Key) == null || project.GetEntity(p.Value) == null).Select(p => p.Key).ToList())
                lookup.Remove(key);
        }

        /// <summary>
        /// Takes over the assignments (and colours, when it has them) of another tree.
        /// </summary>
        public void ReplaceLookup(AirConnections tree)
        {
            if (tree == null) return;
            lookup = new Dictionary<DrawingEntity, DrawingEntity>(tree.lookup ?? new Dictionary<DrawingEntity, DrawingEntity>());
            if (tree.RadioColors != null) RadioColors = tree.RadioColors;
            RaiseAirTreeUpdated();
        }
    }
}
