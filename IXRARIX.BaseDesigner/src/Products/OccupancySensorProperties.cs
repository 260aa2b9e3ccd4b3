/*
 * Keeps two maps of drawing entities for an occupancy sensor, ring symbols and field-of-view
 * symbols, each keyed by an int, and merges two such sets into a new one. Merge builds its result
 * only through CopySymbols and CopyEnts, which deep-copy each entity, rotate it about the origin
 * by that side's angle and then move it by that side's offset, so the result shares no entity
 * object with either input. Where both sides hold a map, B's entities are appended after A's under
 * the same key.
 */
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Products
{
    public class OccupancySensorProperties : DeviceProperties
    {
        public Dictionary<int, Entity[]> RingSymbols;
        public Dictionary<int, Entity[]> FieldOfViewSymbols;

        public OccupancySensorProperties()
        {
            PropertyType = Kind.Occupancy;
            Name = "Occupancy Sensor";
        }

        /// <summary>
        /// Returns null only when both inputs are null; if just one is null, the result is a
        /// transformed copy of the other. The result takes the default name and kind from the
        /// constructor, not those of A or B.
        /// </summary>
        public static OccupancySensorProperties Merge(OccupancySensorProperties A, OccupancySensorProperties B
            , Vector3? Aoffset = null, Vector3? Boffset = null, double Aorient = 0, double Borient = 0)
        {
            OccupancySensorProperties r = new OccupancySensorProperties();
            if (A == null)
            {
                if (B == null) return null;
                else
                {
                    r.RingSymbols = CopySymbols(B.RingSymbols, Boffset, Borient);
                    r.FieldOfViewSymbols = CopySymbols(B.FieldOfViewSymbols, Boffset, Borient);
                    return r;
                }
            }
            else if (B == null)
            {
                r.RingSymbols = CopySymbols(A.RingSymbols, Aoffset, Aorient);
                r.FieldOfViewSymbols = CopySymbols(A.FieldOfViewSymbols, Aoffset, Aorient);
                return r;
            }

            if (A.RingSymbols == null) { 
                r.RingSymbols = CopySymbols(B.RingSymbols, Boffset, Borient); 
            }
            else if (B.RingSymbols == null) 
            {
                r.RingSymbols = CopySymbols(A.RingSymbols, Aoffset, Aorient); 
            }
            else
            {
                r.RingSymbols = CopySymbols(A.RingSymbols, Aoffset, Aorient);
                // B keys with a null array are skipped, leaving A's copied entry as it was.
                // Example: A holds 2 entities under key 3 and B holds 1, so key 3 ends with 3
                // entities, A's two first; a key found only in B, or null in A, gets B's copy
                // alone.
                foreach (var i in B.RingSymbols.Keys.Where(k=>B.RingSymbols[k]!=null))
                    if (r.RingSymbols.ContainsKey(i) && r.RingSymbols[i]!=null)
                    {
                        List<Entity> X = new List<Entity>();
                        X.AddRange(r.RingSymbols[i]);
                        X.AddRange(CopyEnts(B.RingSymbols[i], Boffset, Borient));
                        r.RingSymbols[i] = X.ToArray();
                    }
                    else r.RingSymbols[i] = CopyEnts(B.RingSymbols[i], Boffset, Borient);
            }

            if (A.FieldOfViewSymbols == null) 
            { r.FieldOfViewSymbols = CopySymbols(B.FieldOfViewSymbols, Boffset, Borient); }
            else if (B.FieldOfViewSymbols == null) 
            { r.FieldOfViewSymbols = CopySymbols(A.FieldOfViewSymbols, Aoffset, Aorient); }
            else
            {
                r.FieldOfViewSymbols = CopySymbols(A.FieldOfViewSymbols, Aoffset, Aorient);
                foreach (var i in B.FieldOfViewSymbols.Keys.Where(k=>B.FieldOfViewSymbols[k]!=null))
                    if (r.FieldOfViewSymbols.ContainsKey(i) && r.FieldOfViewSymbols[i]!=null)
                    {
                        List<Entity> X = new List<Entity>();
                        X.AddRange(r.FieldOfViewSymbols[i]);
                        X.AddRange(CopyEnts(B.FieldOfViewSymbols[i], Boffset, Borient));
                        r.FieldOfViewSymbols[i] = X.ToArray();
                    }
                    else r.FieldOfViewSymbols[i] = CopyEnts(B.FieldOfViewSymbols[i], Boffset, Borient);
            }
            return r;
        }

        /// <summary>
        /// Keeps every key, including those whose array is null, which stays null in the copy.
        /// </summary>
        private static Dictionary<int, Entity[]> CopySymbols(Dictionary<int, Entity[]> orig, Vector3? offset = null, double orient = 0)
        {
            if (orig == null) return null;
            Dictionary<int, Entity[]> r = new Dictionary<int, Entity[]>();
            foreach (var i in orig.Keys)
                r.Add(i, CopyEnts(orig[i], offset, orient));
            return r;
        }

        private static Entity[] CopyEnts(Entity[] orig, Vector3? offset = null, double orient = 0)
        {
            if (orig == null) return null;
            List<Entity> X = new List<Entity>();
            foreach (var e in orig)
            {
                Entity E = e.DeepCopy();
                // Rotating before moving turns the entity about the origin in its own frame; doing
                // the move first would also swing the offset around the origin. An angle of 0
                // skips the rotation.
                if (orient != 0) E.Rotate(new Vector3(0,0,0), orient);
                if (offset != null && offset.HasValue) E.Move(offset.Value);
                X.Add(E);
            }
            return X.ToArray();
        }
    }
}
