/*
 * Clips drawing entities against one or more boundary polylines with the Clipper library and
 * returns the surviving pieces as new polylines. The public overloads number new entities above
 * the highest ID in the input and turn boundaries and entities into polylines through ToPolyLine.
 * DoTrimClipper then keeps either the part inside the boundaries or the part outside them. Filled
 * rectangles are copied whole instead of clipped. One id counter is passed by reference through
 * every creation helper, so each new entity takes the next number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using ClipperLibraryDrawing;
using ClipperLibrary;
using Color = System.Drawing.Color;

namespace IXRARIX.BaseDesigner.EntityManager
{
    public static class EntityTrimmer
    {
        /// <summary>
        /// Z offset that CreateLine and CreatePolygon apply through Move; DoTrimBlockEnts later
        /// overwrites the Z of the pieces it returns, so the offset does not reach them.
        /// </summary>
        static int sensorLineHeight = -11;

        /// <summary>
        /// Marks the caller's boundary object closed, then keeps only what lies inside it, with
        /// closed edges.
        /// </summary>
        public static Entity[] DoTrimBlockEnts(Polyline Boundary, IList<Entity> EntsToTrim)
        {
            Boundary.Closed = true;
            return DoTrimBlockEnts(new Polyline[] { Boundary }, EntsToTrim, inside:true, closeEdges:true);
        }

        /// <summary>
        /// Returns null when nothing survives; otherwise trimmed pieces come first and
        /// filled-rectangle copies last. Boundary needs at least one entry, since the single case
        /// reads Boundary[0].
        /// </summary>
        public static Entity[] DoTrimBlockEnts(Polyline[] Boundary, IList<Entity> EntsToTrim, bool inside, bool closeEdges = true)
        {
            // New IDs start one above the largest input ID: for IDs 3 and 7 the first new piece
            // gets 8, and an empty list starts at 1.
            int id = 1;

            foreach (Entity e in EntsToTrim)
            {
                if (e.ID >= id)
                {
                    id = e.ID + 1;
                }
            }
            
            //Gets a polyline version of the boundary
            Polyline[] boundaryLines = null;
           
            // Several boundaries go through CreateBoundary, which drops rectangles of zero width
            // or length; a single boundary is used as given, only forced closed.
            if (Boundary.Length > 1)
            {
                boundaryLines = CreateBoundary(Boundary);
            }
            else
            {
                Boundary[0].Closed = true;
                boundaryLines = new Polyline[] { Boundary[0] };
            }


            List<Entity> trimmedEnts = new List<Entity>();
            List<Entity> fillEnts = new List<Entity>();

            //Trim each object if possible
            if (boundaryLines.Length > 0)
            {
                foreach (Entity ent in EntsToTrim)
                {
                    // Filled rectangles skip clipping; a copy with a new ID is collected and
                    // appended after all trimmed pieces.
                    if (ent is Rectangle && (ent as Rectangle).Fill.hasFill)
                    {
                        fillEnts.Add(CreateRecWipeout(ref id, ent as Rectangle));
                        continue;
                    }

                    // The height is captured before clipping and written back onto every piece
                    // below; entities other than arcs, rectangles and non-empty polylines keep 0.
                    double sensorHeight = 0;
                    if (ent is Arc)
                    {
                        sensorHeight = ((Arc)ent).Basepoint.Z;
                    }

                    if (ent is Rectangle)
                    {
                        sensorHeight = ((Rectangle)ent).Basepoint.Z;
                    }

                    if (ent is Polyline)
                    {
                        Polyline p = ent as Polyline;
                        if (p.Vertices.Length > 0)
                        {
                            sensorHeight = p.Vertices[0].Z;
                        }
                    }

                    //special case treatment for DIN room text:
                    if (ent is Text && GeometryUtilities.IsPointInPolygon(boundaryLines[0].Vertices, ((Rectangle)ent).Basepoint))
                    {
                        //keep text that lies inside the boundary
                        trimmedEnts.Add(ent);
                    }

                    // DoTrimClipper never returns null here: an unsupported or degenerate entity
                    // yields an empty array and adds nothing.
                    Polyline[] trimmedLines = DoTrimClipper(boundaryLines, ent, ref id, inside:inside, closeEdges:closeEdges);

                    if (trimmedLines != null)
                    {
                        var ils = ent as ILineStylable;

                        foreach (Polyline line in trimmedLines)
                        {
                            // Replaces the default style CreateLine gave the piece with the
                            // original entity's style.
                            line.Style = ils.Style;

                            for (int i = 0; i < line.Vertices.Length; i++)
                            {
                                line.Vertices[i].Z = sensorHeight; //restore Z height on trimmed ents
                            }
                        }

                        trimmedEnts.AddRange(trimmedLines);
                    }
                }
            }

            // Returns null rather than an empty array when nothing was kept, neither trimmed
            // pieces nor fill copies.
            if (trimmedEnts.Count == 0 && fillEnts.Count == 0)
            {
                return null;
            }

            trimmedEnts.AddRange(fillEnts);
            return trimmedEnts.ToArray();
        }

        /// <summary>
        /// Boundaries are the clip paths and the entity is the subject, so intersection keeps the
        /// entity's parts inside the boundaries and difference keeps the parts outside.
        /// </summary>
        private static Polyline[] DoTrimClipper(Polyline[] boundaryLines, Entity toBeTrimmed, ref int id, bool inside, bool closeEdges = true)
        {
            //Trims us the entity
            //if inside: clip away all non-overlap with boundries -> return resulting lines
            //if outside: clip away all overlap with boundries -> return resulting lines
            var Clip = new ClipperLibraryDrawing.Clipper();

            List<Polyline> subjectPath = boundaryLines.ToList();
            Clip.AddPaths(subjectPath, PolyType.ptClip);

            Polyline clipPath = ToPolyLine(toBeTrimmed, closeEdges);

            if (null == clipPath)
            {
                return new Polyline[0]; //empty array signals an unsupported or degenerated entity
            }

            Clip.AddPath(clipPath, PolyType.ptSubject);

            List<Polyline> solution = new List<Polyline>();
            ClipType clipType = inside == true ? ClipType.ctIntersection : ClipType.ctDifference;
            // With even-odd filling, a boundary nested inside another acts as a hole: a point
            // covered by two boundaries counts as outside.
            PolyFillType subjectFillType = PolyFillType.pftEvenOdd;
            PolyFillType clipFillType = PolyFillType.pftEvenOdd;

            Clip.Execute(clipType, ref solution, subjectFillType, clipFillType);

            List<Polyline> output = new List<Polyline>();

            // A result whose vertices equal a boundary's (same count, order and start point) is
            // taken as the boundary itself and not emitted; the flag is reset for each boundary of
            // equal vertex count, so the last such boundary decides.
            foreach (Polyline line in solution)
            {
                //Line vs polygon check
                bool matched = false;
                foreach (Polyline boundary in boundaryLines)
                {
                    if(line.Vertices.Length == boundary.Vertices.Length)
                    {
                        matched = true;

                        for (int i = 0; i < line.Vertices.Length; i++)
                        {
                            if(line.Vertices[i] != boundary.Vertices[i])
                            {
                                matched = false;
                                break;
                            }
                        }
                    }
                }

                if (!matched)
                {
                    // Each kept piece becomes a new polyline with a fresh ID on the entity's layer
                    // and color.
                    var temp = CreateLine(ref id, line.Vertices, toBeTrimmed.Layer, toBeTrimmed.Color, line.Style);

                    // Fill carries over only from a filled source, and the piece is marked closed
                    // only if its first and last vertices coincide.
                    if (clipPath.Fill.hasFill)
                    {
                        temp.Fill = clipPath.Fill;

                        if(temp.Vertices.First() == temp.Vertices.Last())
                        {
                            temp.Closed = true;
                        }
                    }

                    output.Add(temp);
                }
            }

            return output.ToArray();
        }


        /// <summary>
        /// Builds a closed polyline that consumes one ID and is shifted by sensorLineHeight in Z.
        /// </summary>
        private static Polyline CreatePolygon(ref int id, Vector3[] vertices, int layerID, Color? c = null, LineStyle? ls = null)
        {
            // Array.Resize copies into a new array, so the caller's array is untouched; four
            // corners become five points, the fifth repeating the first.
            var count = vertices.Length + 1; //plus one for the ending since polygons need this.

            Array.Resize(ref vertices, count);
            vertices[count - 1] = vertices[0];

            var poly = new Polyline(id++, vertices)
            {
                Layer = layerID,
                Color = c != null ? c.GetValueOrDefault() : Color.Black,
                Style = ls != null ? ls.GetValueOrDefault() : new LineStyle(1, LineStyle.openGLStyles.SOLID),
            };

            poly.Move(new Vector3(0, 0, sensorLineHeight));
            return poly;
        }

        /// <summary>
        /// id++ hands out the current value and advances the shared counter; a missing color falls
        /// back to black and a missing style to a solid width-1 line.
        /// </summary>
        private static Polyline CreateLine(ref int id, Vector3[] vertices, int layerID, Color? c = null, LineStyle? ls = null)
        {
            var line = new Polyline(id++, vertices)
            {
                Layer = layerID,
                Color = c != null ? c.GetValueOrDefault() : Color.Black,
                Style = ls != null ? ls.GetValueOrDefault() : new LineStyle(1, LineStyle.openGLStyles.SOLID),
            };

            line.Move(new Vector3(0, 0, sensorLineHeight));

            return line;
        }

        /// <summary>
        /// Copies the arc, fill included, under the next ID.
        /// </summary>
        private static Arc CreateArcWipeout(ref int id, Arc arc)
        {
            return new Arc(id++, arc.Basepoint, arc.Radius, arc.StartAngle, arc.EndAngle)
            {
                Layer = arc.Layer,
                Color = arc.Color,
                Style = arc.Style,
                Fill = arc.Fill,
            };
        }

        private static Rectangle CreateRecWipeout(ref int id, Rectangle rec)
        {
            return new Rectangle(id++, rec.Basepoint, rec.Width, rec.Length)
            {
                Layer = rec.Layer,
                Color = rec.Color,
                Style = rec.Style,
                Fill = rec.Fill,
            };
        }

        /// <summary>
        /// Returns null for a null entity and for a rectangle with zero width or length; any other
        /// type is cast to Polyline and returned as the same object, so a non-polyline entity
        /// throws InvalidCastException.
        /// </summary>
        private static Polyline ToPolyLine(Entity ent, bool closeEdges)
        {
            if (ent != null)
            {
                if (ent is Arc)
                {
                    Arc arc = (Arc)ent;
                    Polyline ret = new Polyline(ent.ID, arc.GetVertices());

                    // An arc is closed only when closeEdges is set and its points end where they
                    // start.
                    if (closeEdges == true)
                    {
                        if (ret.Vertices.First() == ret.Vertices.Last())
                        {
                            ret.Closed = true;
                        }
                    }
                    
                    if (arc.Fill.hasFill)
                    {
                        ret.Fill = arc.Fill;
                    }

                    return ret;
                }

                if (ent is Rectangle)
                {
                    Rectangle rec = (Rectangle)ent;
                    if (rec.Width != 0 && rec.Length != 0)
                    {
                        Polyline ret = new Polyline(ent.ID, rec.GetVertices());

                        if (closeEdges == true)
                        {
                            ret.Closed = true;
                        }

                        return ret;
                    }
                }
                else
                {
                    return (Polyline)ent; //everythong else is a polyline
                }
            }
            return null; //unsupported type or rect degenerated to line
        }

        private static Polyline[] CreateBoundary(IList<Entity> Boundary)
        {
            List<Polyline> boundaryLines = new List<Polyline>();
            for (int i = 0; i < Boundary.Count(); i++)
            {
                // Each boundary is closed even if ToPolyLine left it open; for polyline entries
                // this changes the caller's own object.
                Polyline bound = ToPolyLine(Boundary[i], true);
                if (bound != null)
                {
                    bound.Closed = true; //mark as closed
                    boundaryLines.Add(bound);
                }
            }

            return boundaryLines.ToArray();
        }
    }
}
