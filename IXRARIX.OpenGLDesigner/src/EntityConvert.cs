/*
 * Converts drawing-model entities (polylines, rooms, rectangles, image frames, text, block
 * definitions and splines) into lists of display entities for the OpenGL view. Each toDispEntity
 * overload first resolves a color: a non-null argument overrides, otherwise the entity's own color
 * is used. It then builds a wire, text or image attribute, emits the main geometry, and adds
 * extras such as arrow caps, tessellated fills, wipeout masks or jump caps. Block definitions
 * recurse through the three-argument overload for each symbol entity. Project.Instance supplies
 * unit conversion, text line breaking and the active designer, and the static Invert flag is read
 * by every image conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : BaseDesigner.BaseDesigner
    {
        public partial class EntityConvert
        {
            /// <summary>
            /// Shared static switch: while true, each non-symbol image converted afterwards gets an
            /// invert macro appended to its pixel macro.
            /// </summary>
            public static bool Invert { get; set; }

            /// <summary>
            /// Emits the polyline, then optional start and end arrows, then an optional fill, all
            /// carrying the polyline's ID; fewer than two vertices yields an empty list.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(BaseDesigner.Drawing.Polyline dbLine, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> result = new List<Display.Entities.Entity>();

                // This guard keeps the cap code below safe, because it reads Vertices[1] and
                // Vertices[Length - 2].
                if (dbLine.Vertices.Length < 2) return result;

                // A null color falls back to the polyline's own color, so callers pass a color
                // only to override it (for example, for highlighting).
                if (color == null)
                    color = dbLine.Color;

                Display.Entities.Data.ColorRGBA clr = toColor(color);

                Display.AttributeSystem.WireAt dispAt = new Display.AttributeSystem.WireAt(clr, dbLine.Style.Style, (float)dbLine.Style.Thickness);

                List<Display.Math.Vector3> verts = new List<Display.Math.Vector3>();

                // A single segment uses the PolyLine constructor without the closed flag, so
                // Closed is ignored for two-vertex lines.
                if (dbLine.Vertices.Length == 2)
                {
                    Display.Math.Vector3 v1 = toVector(dbLine.Vertices[0]);
                    Display.Math.Vector3 v2 = toVector(dbLine.Vertices[1]);
                    result.Add(new Display.Entities.PolyLine(dbLine.ID, new List<Display.Math.Vector3>() { v1, v2 }, dispAt));
                }
                else
                {
                    for (int i = 0; i < dbLine.Vertices.Length; i++)
                    {
                        verts.Add(toVector(dbLine.Vertices[i]));
                    }
                    result.Add(new Display.Entities.PolyLine(dbLine.ID, verts, dbLine.Closed, dispAt));
                }

                // Arrow length is one foot expressed in the project's current units; it is
                // computed even when neither cap is an arrow.
                double aL = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo((float)1.0);

                Display.AttributeSystem.ArrowAt arrowAt = new Display.AttributeSystem.ArrowAt(dispAt.Color, Display.AttributeSystem.ArrowStyle.FilledArrow, aL, OpenGLDesigner.FlatShadedArrows);

                if (dbLine.StartCap.Style == BaseDesigner.Drawing.LineCap.CapStyle.Arrow)
                {
                    // Direction runs from the second vertex back to the first, so the arrow points
                    // away from the line. Example: vertices (0,0,0) and (3,0,0) give (-3,0,0),
                    // normalized to (-1,0,0), with the arrow drawn at (0,0,0).
                    IXRARIX.BaseDesigner.Drawing.Vector3 arrowDir = dbLine.Vertices[0] - dbLine.Vertices[1];
                    // Coincident first and second vertices give a zero vector that cannot be
                    // normalized, so no start arrow is added.
                    if (arrowDir != default(IXRARIX.BaseDesigner.Drawing.Vector3) && arrowDir.Magnitude > 0.0)
                    {
                        arrowDir.Normalize();
                        Display.Math.Vector3 arrowDirToVector = toVector(arrowDir);
                        Display.Entities.Arrow arrow = new Display.Entities.Arrow(dbLine.ID, toVector(dbLine.Vertices[0]), arrowDirToVector, arrowAt);
                        result.Add(arrow);
                    }
                }
                if (dbLine.EndCap.Style == BaseDesigner.Drawing.LineCap.CapStyle.Arrow)
                {
                    // Mirrors the start cap: last vertex minus second-to-last, so the arrow points
                    // outward past the final vertex.
                    IXRARIX.BaseDesigner.Drawing.Vector3 arrowDir = dbLine.Vertices[dbLine.Vertices.Length - 1] - dbLine.Vertices[dbLine.Vertices.Length - 2];
                    if (arrowDir != default(IXRARIX.BaseDesigner.Drawing.Vector3) && arrowDir.Magnitude > 0.0)
                    {
                        arrowDir.Normalize();
                        Display.Math.Vector3 arrowDirToVector = toVector(arrowDir);
                        Display.Entities.Arrow arrow = new Display.Entities.Arrow(dbLine.ID, toVector(dbLine.Vertices[dbLine.Vertices.Length - 1]), arrowDirToVector, arrowAt);
                        result.Add(arrow);
                    }
                }
                // Self-crossing outlines are not filled even when a fill is set; otherwise the
                // tessellated vertices become one Fill entity.
                if (dbLine.Fill.hasFill && !dbLine.IsSelfCrossing())
                {
                    List<Display.Math.Vector3> fillverts = new List<Display.Math.Vector3>();
                    fillverts = toVector(BaseDesigner.Drawing.GeometryUtilities.Tesselate(dbLine));
                    result.Add(new Display.Entities.Fill(dbLine.ID, fillverts, toFillAt(dbLine.Fill)));
                }
                return result;
            }

            /// <summary>
            /// Rooms are always drawn as closed outlines regardless of any closed flag, and may
            /// produce several fill entities when fill paths exist.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(Room dbLine, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> result = new List<Display.Entities.Entity>();

                if (dbLine.Vertices.Length < 2) return result;

                if (color == null)
                    color = dbLine.Color;

                Display.Entities.Data.ColorRGBA clr = toColor(color);

                Display.AttributeSystem.WireAt dispAt = new Display.AttributeSystem.WireAt(clr, dbLine.Style.Style, (float)dbLine.Style.Thickness, 1);

                List<Display.Math.Vector3> verts = new List<Display.Math.Vector3>();
                for (int i = 0; i < dbLine.Vertices.Length; i++)
                {
                    verts.Add(toVector(dbLine.Vertices[i]));
                }

                result.Add(new Display.Entities.PolyLine(dbLine.ID, verts, true, dispAt));

                if (dbLine.Fill.hasFill && !dbLine.IsSelfCrossing())
                {
                    // Only in the "layout" designer are the fill paths recomputed, and they are
                    // written back onto the room's FillPaths. In other designers, whatever
                    // FillPaths the room already holds is reused.
                    if (IXRARIX.Project.Project.Instance.ActiveDesigner != null && IXRARIX.Project.Project.Instance.ActiveDesigner.DesignerName == "layout")
                    {
                        dbLine.FillPaths = IXRARIX.Project.Project.Instance.ActiveDesigner.EntManager.GetRoomFillPolygons(dbLine);
                    }

                    // With no fill paths, the whole room outline is tessellated as one fill, as
                    // for a plain polyline.
                    if (dbLine.FillPaths != null)
                    {
                        // Each path is tessellated on its own, so every path adds its own fill
                        // shape.
                        foreach (var path in dbLine.FillPaths)
                        {
                            // Each path is wrapped in a temporary closed Polyline carrying the
                            // room's ID so Tesselate can process it; every resulting fill shares
                            // that ID.
                            List<IXRARIX.BaseDesigner.Drawing.Vector3> fillverts = GeometryUtilities.Tesselate(new Polyline(dbLine.ID, path.ToArray(), true));
                            result.Add(new Display.Entities.Fill(dbLine.ID, toVector(fillverts), toFillAt(dbLine.Fill)));
                        }
                    }
                    else
                    {
                        List<Display.Math.Vector3> fillverts = new List<Display.Math.Vector3>();
                        fillverts = toVector(BaseDesigner.Drawing.GeometryUtilities.Tesselate(dbLine));
                        result.Add(new Display.Entities.Fill(dbLine.ID, fillverts, toFillAt(dbLine.Fill)));
                    }

                }
                return result;
            }

            /// <summary>
            /// Rectangle corners are built around the basepoint on a plane taken from the rotation
            /// matrix, so the basepoint is the rectangle's centre.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(Rectangle dbRectangle, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> result = new List<Display.Entities.Entity>();

                if (color == null)
                    color = dbRectangle.Color;

                Display.Entities.Data.ColorRGBA clr = toColor(color);

                Display.AttributeSystem.WireAt dispAt = new Display.AttributeSystem.WireAt(clr, dbRectangle.Style.Style, (float)dbRectangle.Style.Thickness);

                var basePoint = toVector(dbRectangle.Basepoint);
                Display.Entities.Data.Plane wallPlane = toPlane(dbRectangle.Basepoint, dbRectangle.RotationMaxtrix);

                // Both sides are scaled by ShapeScale. Example: Width 4, Length 2, ShapeScale 1.5
                // give 6 by 3, so o = origin - 3·DirX - 1.5·DirY, and the corners follow o, +X,
                // +X+Y, +Y.
                double width = dbRectangle.Width * dbRectangle.ShapeScale;
                double height = dbRectangle.Length * dbRectangle.ShapeScale;
                Display.Math.Vector3 o = wallPlane.Origin - 0.5 * width * wallPlane.DirX - 0.5 * height * wallPlane.DirY;
                List<Display.Math.Vector3> verts = new List<Display.Math.Vector3>();
                verts.Add(o);
                verts.Add(o + width * wallPlane.DirX);
                verts.Add(o + width * wallPlane.DirX + height * wallPlane.DirY);
                verts.Add(o + height * wallPlane.DirY);

                // Without a fill, only the closed outline is emitted.
                if (dbRectangle.Fill.hasFill)
                {
                    // The quad is split into the two triangles (0,1,2) and (2,3,0), sharing the
                    // diagonal from corner 0 to corner 2.
                    List<Display.Math.Vector3> fillverts = new List<Display.Math.Vector3>();
                    fillverts.Add(verts[0]);
                    fillverts.Add(verts[1]);
                    fillverts.Add(verts[2]);
                    fillverts.Add(verts[2]);
                    fillverts.Add(verts[3]);
                    fillverts.Add(verts[0]);

                    byte fillAlpha = dbRectangle.Fill.Solid.A;
                    result.Add(new Display.Entities.Fill(dbRectangle.ID, fillverts, toFillAt(dbRectangle.Fill)));
                    // With a fill, the outline is added only when the solid fill colour's alpha is
                    // non-zero.
                    if (dbRectangle.Fill.Solid.A != 0)
                    {
                        result.Add(new Display.Entities.PolyLine(dbRectangle.ID, verts, true, dispAt));
                    }
                }
                else result.Add(new Display.Entities.PolyLine(dbRectangle.ID, verts, true, dispAt));
                return result;
            }

            /// <summary>
            /// Symbol images read Filename, other images read the active image path. A blank path
            /// or a file not found on disk replaces the image with a marker.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(ImageFrame dbImage, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> result = new List<Display.Entities.Entity>();
                string filepath = dbImage.Symbol ? dbImage.Filename : dbImage.GetActiveImagePath;
                bool showMissingImage = false;
                if (string.IsNullOrWhiteSpace(filepath))
                {
                    showMissingImage = true;
                }

                else if (!System.IO.File.Exists(filepath))
                {
                    showMissingImage = true;
                }
                // The marker is a red X-cross point of size 5 at the basepoint; any color argument
                // is ignored in this case.
                if (showMissingImage)
                {
                    Point p = new Point(dbImage.Basepoint, dbImage.ID);
                    p.Style = Point.PointStyle.XCROSS;
                    p.Size = 5;
                    return toDispEntity(p, System.Drawing.Color.Red);
                }
                if (color == null)
                    color = dbImage.Color;

                Display.Entities.Data.ColorRGBA clr = toColor(color);

                Display.AttributeSystem.WireAt dispAt = new Display.AttributeSystem.WireAt(clr, dbImage.Style.Style, (float)dbImage.Style.Thickness);

                var basePoint = toVector(dbImage.Basepoint);

                // The pixel macro is built by chaining fade, ghost and invert in that order; fade
                // is added only for Fade greater than zero.
                string macro = "";
                if (dbImage.Fade > 0) macro = Display.Entities.Data.Pixels.MacroAdd_Fade(macro, dbImage.Fade);
                if (dbImage.UseTransparency) macro = Display.Entities.Data.Pixels.MacroAdd_Ghost(macro);
                if (Invert) macro = Display.Entities.Data.Pixels.MacroAdd_Invert(macro);
                // Symbol images become a PointImage at the basepoint with scale 1, so the macro
                // built above applies only to the plane-mapped Image below.
                if (dbImage.Symbol)
                {
                    result.Add(new Display.Entities.PointImage(dbImage.ID, filepath, basePoint, 1));
                }
                else
                {
                    Display.AttributeSystem.ImageAt imageAt = new Display.AttributeSystem.ImageAt();
                    if (macro.Length > 0) imageAt.Macro = macro;
                    // The image is mapped onto the plane from the basepoint and rotation matrix,
                    // sized by Width and Length times ShapeScale.
                    result.Add(new Display.Entities.Image(dbImage.ID, filepath, toPlane(dbImage.Basepoint, dbImage.RotationMaxtrix), dbImage.Width * dbImage.ShapeScale, dbImage.Length * dbImage.ShapeScale, imageAt));
                }
                return result;
            }

            /// <summary>
            /// Replaces typographic quotes with ASCII ones for display: U+201C/U+201D become a
            /// double quote and U+2018/U+2019 become an apostrophe. Example: “it’s” becomes "it's".
            /// Null input gives an empty string.
            /// </summary>
            private static string prepareStringForDisplay(string orig)
            {
                if (orig == null) return "";

                string result = "";
                for (int i = 0; i < orig.Length; i++)
                {
                    char c = orig[i];
                    if ((int)c == 8220 || (int)c == 8221)
                        result += "\"";
                    else if ((int)c == 8216 || (int)c == 8217)
                        result += "'";
                    else
                        result += orig[i].ToString();
                }

                return result;
            }
            public static List<Display.Entities.Entity> toDispEntity(Text dbText, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> result = new List<Display.Entities.Entity>();

                // Empty or whitespace-only text produces no entities, including no wipeout mask.
                if (String.IsNullOrWhiteSpace(dbText.Content)) return result;

                if (color == null)
                    color = dbText.Color;

                var basePoint = toVector(dbText.Basepoint);

                Display.AttributeSystem.TextAt dispAt = new Display.AttributeSystem.TextAt(toColor(color));

                dispAt.FontName = dbText.Font.Name;
                dispAt.Bold = dbText.Font.Bold;
                dispAt.Italic = dbText.Font.Italic;
                dispAt.HorizontalJustify = toHJustify(dbText.HorizontalAlignment);
                dispAt.VerticalJustify = toVJustify(dbText.VerticalAlignment);
                // Text starts at depth level 2. When a wipeout is added, the level is raised so
                // the text draws one level above its mask.
                dispAt.DepthLevel = 2;

                if (dbText.HasWipeout)
                {
                    // The mask copies the current style, font and justification, but is coloured
                    // with backgroundColor. Its depth is taken now, before the increment below, so
                    // the mask gets 2 and the text gets 3.
                    Display.AttributeSystem.TextAt mask = new Display.AttributeSystem.TextAt(dispAt.Style,
                        backgroundColor, dispAt.FontName, toVJustify(dbText.VerticalAlignment), toHJustify(dbText.HorizontalAlignment), dispAt.DepthLevel);

                    // The mask uses the raw Content and the text's Width, while the visible text
                    // below uses the lines returned by TextBoundsHelper and a width of 0.
                    result.Add(new Display.Entities.TextFill(dbText.ID, prepareStringForDisplay(dbText.Content), toPlane(dbText.Basepoint, dbText.RotationMaxtrix), dbText.Width, dbText.Font.Size, mask));
                    dispAt.DepthLevel++;

                }
                // Text that is not screen-locked is placed in the world on the plane taken from
                // its basepoint and rotation matrix.
                if (!dbText.IsScreenLocked)
                {
                    string lines = IXRARIX.Project.Project.Instance.TextBoundsHelper.GetTextLines(dbText);
                    result.Add(new Display.Entities.Text(dbText.ID, prepareStringForDisplay(lines), toPlane(dbText.Basepoint, dbText.RotationMaxtrix), 0, dbText.Font.Size, dispAt));
                }
                else
                {
                    // Screen-locked text switches to HUD style and passes the font size truncated
                    // to an integer.
                    dispAt.Style = Display.AttributeSystem.TextStyle.HUD;
                    string lines = IXRARIX.Project.Project.Instance.TextBoundsHelper.GetTextLines(dbText);
                    result.Add(new Display.Entities.Text(dbText.ID, prepareStringForDisplay(lines), toPlane(dbText.Basepoint, dbText.RotationMaxtrix), 0, (int)dbText.Font.Size, dispAt));
                }
                return result;
            }

            /// <summary>
            /// Wraps all converted symbol entities into one Block entity with the definition's ID.
            /// A null definition, a null Symbol or an empty Symbol gives an empty list.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(BlockDefinition dbBlockDef, System.Drawing.Color? color, bool includeAttributePoints = false)
            {
                List<Display.Entities.Entity> owner = new List<Display.Entities.Entity>();

                if (dbBlockDef == null || dbBlockDef.Symbol == null || dbBlockDef.Symbol.Count() == 0)
                    return owner;

                List<Display.Entities.Entity> blockEnts = new List<Display.Entities.Entity>();

                var accessedIds = new HashSet<int>();

                foreach (var ent in dbBlockDef.Symbol)
                {
                    // A block insert is converted itself and then its referenced definition is
                    // expanded. The expansion happens only the first time its BlockID appears in
                    // this symbol list.
                    if (ent is BlockInsert)
                    {
                        //if color is set it overwrites all other color settings
                        if (ent.Color.A == 0)
                        {
                            blockEnts.AddRange(toDispEntity(ent, color, includeAttributePoints));
                        }
                        else
                        {
                            blockEnts.AddRange(toDispEntity(ent, ent.Color, includeAttributePoints));
                        }

                        var blockInsert = (BlockInsert)ent;

                        // accessedIds is created fresh for each call, so it suppresses repeats
                        // only among siblings of one symbol list, not across nesting levels.
                        if (accessedIds.Add(blockInsert.BlockID))
                        {
                            // The referenced definition receives the caller's color, not the
                            // insert's own color, so an insert's colour override does not reach
                            // its contents here.
                            blockEnts.AddRange(toDispEntity(blockInsert.BlockReference, color, includeAttributePoints));
                        }
                    }
                    else if (ent is BlockDefinition)
                    {
                        // Nested definitions are deduplicated by their own ID, sharing the same
                        // set as insert BlockIDs.
                        if (accessedIds.Add(ent.ID))
                        {
                            blockEnts.AddRange(toDispEntity(ent, color, includeAttributePoints));
                        }
                    }
                    else
                    {
                        blockEnts.AddRange(toDispEntity(ent, color, includeAttributePoints));
                    }
                }

                owner.Add(new Display.Entities.Block(dbBlockDef.ID, blockEnts));

                return owner;
            }

            /// <summary>
            /// Variant in which each symbol entity keeps its own colour. It performs no null or
            /// empty check and no deduplication, and still returns a single Block.
            /// </summary>
            private static List<Display.Entities.Entity> toDispEntity(BlockDefinition dbBlockDef, bool includeAttributePoints)
            {
                List<Display.Entities.Entity> owner = new List<Display.Entities.Entity>();

                List<Display.Entities.Entity> blockEnts = new List<Display.Entities.Entity>();

                foreach (var ent in dbBlockDef.Symbol)
                {
                    blockEnts.AddRange(toDispEntity(ent, ent.Color, includeAttributePoints));
                }

                owner.Add(new Display.Entities.Block(dbBlockDef.ID, blockEnts));

                return owner;
            }

            /// <summary>
            /// Draws the spline from CombinedKnotsCps, with optional gaps cut out by Breaks. Arrow
            /// or jump caps are emitted first and the spline entity is added last.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(Spline dbSpline, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> result = new List<Display.Entities.Entity>();
                if (color == null)
                    color = dbSpline.Color;
                Display.Entities.Data.ColorRGBA clr = toColor(color);
                Display.AttributeSystem.WireAt dispAt = new Display.AttributeSystem.WireAt(clr, dbSpline.Style.Style, (float)dbSpline.Style.Thickness);
                List<Display.Math.Vector3> verts = new List<Display.Math.Vector3>();

                for (int i = 0; i < dbSpline.CombinedKnotsCps.Length; i++)
                {
                    verts.Add(toVector(dbSpline.CombinedKnotsCps[i]));
                }

                // An empty segment list (no breaks) is passed as is to the Spline entity.
                List<Display.Entities.Data.Segment> segments = new List<Display.Entities.Data.Segment>();

                if (dbSpline.Breaks != null && dbSpline.Breaks.Count > 0)
                {
                    // Every four combined points form one spline piece, and integer division drops
                    // any remainder. Example: 12 points give pieces 0, 1 and 2.
                    int numSplines = dbSpline.CombinedKnotsCps.Length /4;
                    for (int i = 0; i < numSplines; i++)
                    {
                        // Pieces that have no break are drawn whole, from T 0 to T 1 of that
                        // piece.
                        bool newSegment = true;
                        foreach (var lbreak in dbSpline.Breaks)
                        {
                            if (lbreak.Segment == i)
                            {
                                newSegment = false;
                                break;
                            }
                        }
                        if (newSegment)
                        {
                            segments.Add(new Display.Entities.Data.Segment(0, i, 1, i));
                        }
                    }

                    // leftOver is declared outside the group loop, so a gap that runs past T 1 of
                    // one piece shifts the start of the first span of the next group processed.
                    float leftOver = 0;

                    // Groups come in first-occurrence order and breaks keep list order within a
                    // group. For the spans not to overlap, breaks within a piece should be listed
                    // by increasing Time.
                    var ordered = dbSpline.Breaks.GroupBy(x => x.Segment);
                    foreach (var group in ordered)
                    {
                        float prevSegEnd = 0;
                        var array = group.ToArray();
                        for (int i = 0; i < array.Length; i++)
                        {
                            var space = array[i];
                            // Each break is a gap of Width centred on Time, and the span before it
                            // ends at the gap start. Example: one break with Time 0.5 and Width
                            // 0.2 on piece 2 gives spans (0,2,0.4,2) and (0.6,2,1,2).
                            float start = (float)(space.Time - (space.Width / 2));
                            segments.Add(new Display.Entities.Data.Segment(leftOver + prevSegEnd, space.Segment, start, space.Segment));

                            float end = (float)(space.Time + (space.Width / 2));
                            // When the gap runs past T 1, the overflow is kept in leftOver, and
                            // neither a following span nor the trailing span is added for this
                            // piece.
                            if (end > 1)
                            {
                                leftOver =(float)(end - 1);
                            }
                            else
                            {
                                leftOver = 0;
                                prevSegEnd = end;

                                // Between breaks, a span runs from this gap's end to the next
                                // gap's start. After the last break, it runs to T 1.
                                if (i < array.Length - 1)
                                {
                                    float nextStart = (float)(array[i+1].Time - (array[i+1].Width / 2));
                                    segments.Add(new Display.Entities.Data.Segment(end, space.Segment, nextStart, space.Segment));
                                }
                                else
                                {
                                    segments.Add(new Display.Entities.Data.Segment(end, space.Segment, 1, space.Segment));
                                }
                            }
                        }
                    }

                    // Spans are sorted by TRange.X across all pieces before being handed to the
                    // display spline.
                    segments = segments.OrderBy(x => x.TRange.X).ToList();

                }


                Display.Entities.Spline spline = new Display.Entities.Spline(dbSpline.ID, verts, false, segments, dispAt);

                if (dbSpline.StartCap.Style == LineCap.CapStyle.Arrow)
                {
                    // The start arrow points from the curve point at T 0.1 toward the first point,
                    // so it faces outward. Its length is one foot in project units, as for
                    // polylines.
                    Display.Math.Vector3 ptMinus = toVector(dbSpline.SplineLineAtTime(0.1));
                    Display.Math.Vector3 arrowDir = verts[0] - ptMinus;
                    arrowDir.Normalize();
                    double aL = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1);
                    Display.AttributeSystem.ArrowAt arrowAt = new Display.AttributeSystem.ArrowAt(dispAt.Color, Display.AttributeSystem.ArrowStyle.FilledArrow, aL, OpenGLDesigner.FlatShadedArrows);
                    Display.Entities.Arrow arrow = new Display.Entities.Arrow(dbSpline.ID, verts[0], arrowDir, arrowAt);
                    result.Add(arrow);
                }
                else if (dbSpline.StartCap.Style == LineCap.CapStyle.Jump)
                {
                    // A jump cap is a set of drawing entities from GetJumpEndCap, sized 0.2 feet
                    // in project units at the first combined point. Each one is converted with the
                    // same color and no attribute points.
                    var elements = dbSpline.GetJumpEndCap(IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(0.2f), dbSpline.CombinedKnotsCps.First());
                    foreach (var item in elements)
                    {
                        result.AddRange(toDispEntity(item, color, false));
                    }
                }

                if (dbSpline.EndCap.Style == LineCap.CapStyle.Arrow)
                {
                    // The end arrow mirrors the start, pointing from the curve point at T 0.9
                    // toward the last point.
                    Display.Math.Vector3 ptPlus = toVector(dbSpline.SplineLineAtTime(0.9));
                    Display.Math.Vector3 arrowDir = verts[verts.Count - 1] - ptPlus;
                    arrowDir.Normalize();
                    double aL = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1);
                    Display.AttributeSystem.ArrowAt arrowAt = new Display.AttributeSystem.ArrowAt(dispAt.Color, Display.AttributeSystem.ArrowStyle.FilledArrow, aL, OpenGLDesigner.FlatShadedArrows);
                    Display.Entities.Arrow arrow = new Display.Entities.Arrow(dbSpline.ID, verts[verts.Count - 1], arrowDir, arrowAt);
                    result.Add(arrow);
                }
                else if (dbSpline.EndCap.Style == LineCap.CapStyle.Jump)
                {
                    // The end jump cap is anchored at the last combined point, using the same size
                    // as the start cap.
                    var elements = dbSpline.GetJumpEndCap(IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(0.2f), dbSpline.CombinedKnotsCps.Last());
                    foreach (var item in elements)
                    {
                        result.AddRange(toDispEntity(item, color, false));
                    }
                }

                // The spline is appended after all cap entities, so it is the last item in the
                // returned list.
                result.Add(spline);
                return result;
            }
        }
    }

}
