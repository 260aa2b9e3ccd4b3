/*
 * Lets callers pass drawing-side vectors and polylines to the base clipper and get the same types
 * back. Each input path is copied point by point into display-math vectors before the inherited
 * AddPath sees it, and Execute converts the base solution back the same way. The Polyline
 * overloads build on the vector-list ones, so a Polyline result goes through both conversions.
 */
using System.Collections.Generic;
using System.Linq;

using IXRARIX.BaseDesigner.Drawing;

using vec3t = IXRARIX.BaseDesigner.Drawing.Vector3;
using vec3m = DisplayMath.Vector3;

namespace ClipperLibraryDrawing
{
    public class Clipper : ClipperLibrary.Clipper
    {
        public Clipper() : base(0)
        {
        }

        public void AddPath(List<vec3t> polyline, ClipperLibrary.PolyType polyType, bool Closed)
        {
            // X, Y and Z of each point go into a new display-math vector, and the list then goes
            // to the inherited AddPath overload.
            List<vec3m> verts = polyline.Select(pt => new vec3m(pt.X, pt.Y, pt.Z)).ToList();
            AddPath(verts, polyType, Closed);
        }

        public void AddPaths(List<List<vec3t>> polyline, ClipperLibrary.PolyType polyType, bool Closed)
        {
            foreach (var line in polyline)
            {
                AddPath(line, polyType, Closed);
            }
        }

        /// <summary>
        /// Whether the path is closed comes from the polyline itself, not from a caller flag.
        /// </summary>
        public void AddPath(Polyline polyline, ClipperLibrary.PolyType polyType)
        {
            List<vec3m> verts = polyline.Vertices.Select(pt => new vec3m(pt.X, pt.Y, pt.Z)).ToList();
            AddPath(verts, polyType, polyline.Closed);
        }

        public void AddPaths(List<Polyline> polylines, ClipperLibrary.PolyType polyType)
        {
            foreach (var line in polylines)
            {
                AddPath(line, polyType);
            }
        }

        public bool Execute(ClipperLibrary.ClipType clipType, ref List<List<vec3t>> solution, ClipperLibrary.PolyFillType subjFillType, ClipperLibrary.PolyFillType clipFillType)
        {
            List<List<vec3m>> soln = new List<List<vec3m>>();
            // The caller's solution is replaced, not appended to, and the base result flag is
            // returned unchanged.
            var result = base.Execute(clipType, ref soln, subjFillType, clipFillType);
            solution = soln.Select(s => s.Select(pt => new vec3t(pt.X, pt.Y, pt.Z)).ToList()).ToList();
            return result;
        }

        public bool Execute(ClipperLibrary.ClipType clipType, ref List<Polyline> solution, ClipperLibrary.PolyFillType subjFillType, ClipperLibrary.PolyFillType clipFillType)
        {
            List<List<vec3t>> soln = new List<List<vec3t>>();
            var result = Execute(clipType, ref soln, subjFillType, clipFillType);
            // Each solution path becomes a new Polyline over its vertex array, in solution order.
            solution = soln.Select(vertices => new Polyline(-1, vertices.ToArray())).ToList();
            return result;
        }
    }
}
