/*
 * Turns designer-side block inserts, vectors, colors, fill styles, text alignment and pick-point
 * kinds into the display library's entities and attribute objects, and defines the small data
 * classes used for pick-point snapping. The two insert overloads of toDispEntity share one
 * pattern: with no block reference they draw a red placeholder point at the basepoint; otherwise
 * they place a block or assembly instance with a Plane built by toPlane from basepoint, rotation
 * matrix and scale. Every color goes through toColor, which reads the static Invert flag, and
 * toFillAt and toPointAt build on its result. PickPointData sends every constructor through one
 * full constructor that normalizes its inputs.
 */
using Display.AttributeSystem;
using Display.Entities;
using Display.Entities.Data;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using System;
using System.Collections.Generic;
using System.Drawing;
using Vector3 = Display.Math.Vector3;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : BaseDesigner.BaseDesigner
    {
        public enum MouseMode { OFF, PAN, ROTATE, ROTATE_CAMERA }
        public partial class EntityConvert
        {

            #region Static Methods
            /// <summary>
            /// Returns the instance first and then one text entity per shown attribute. If
            /// BlockReference is missing, the insert is drawn as a red XCROSS of size 5 at its
            /// basepoint under the insert's own ID, so it stays visible and pickable.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(ProductInsert dbBlockInsert, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> returnList = new List<Display.Entities.Entity>();

                if (dbBlockInsert.BlockReference == null)
                {
                    IXRARIX.BaseDesigner.Drawing.Point placeHolderPoint = new IXRARIX.BaseDesigner.Drawing.Point(dbBlockInsert.Basepoint, dbBlockInsert.ID);
                    placeHolderPoint.Style = IXRARIX.BaseDesigner.Drawing.Point.PointStyle.XCROSS;
                    placeHolderPoint.Size = 5;
                    return toDispEntity(placeHolderPoint, Color.Red);
                }
                // This plane only supplies the attribute origin to ConvertAttribute; the instance
                // itself gets a fresh plane from the same inputs.
                Plane volDispMat = toPlane(dbBlockInsert.Basepoint, dbBlockInsert.RotationMaxtrix, dbBlockInsert.ShapeScale);
                List<Display.Entities.Entity> atts = new List<Display.Entities.Entity>();
                foreach (BlockAttribute attribute in dbBlockInsert.Attributes.Values)
                {
                    // Concatenation treats null as empty, so an attribute is skipped only when
                    // both Value and DefaultValue are null or empty. For example, Value null and
                    // DefaultValue "A" gives "A", and the attribute is converted.
                    if (attribute.Visible && !string.IsNullOrEmpty(attribute.Value + attribute.DefaultValue))
                    {
                        // A fully transparent insert color (alpha 0) would give invisible text, so
                        // black is used for the attributes instead.
                        IXRARIX.BaseDesigner.Drawing.Text attributeText = ConvertAttribute(dbBlockInsert.ID, attribute, volDispMat, dbBlockInsert.Color.A > 0 ? dbBlockInsert.Color : Color.Black);
                        if (attributeText != null)
                        {
                            List<Display.Entities.Entity> conv = toDispEntity(attributeText, null);
                            if (conv != null)
                                atts.AddRange(conv);
                        }
                    }
                }
                Display.AttributeSystem.WireAt wat = null;
                // A WireAt is built only when the insert color has some alpha; otherwise the
                // instance is created by the constructor that takes no WireAt.
                if (dbBlockInsert.Color.A != 0)
                    wat = new Display.AttributeSystem.WireAt(toColor(dbBlockInsert.Color), dbBlockInsert.Style.Style, (float)dbBlockInsert.Style.Thickness);
                // The static UseAssemblies flag picks AssemblyInstance over BlockInstance. Both
                // refer to the block definition only by BlockReference.ID.
                if (OpenGLDesigner.UseAssemblies)
                {
                    if (wat != null)
                        returnList.Add(new AssemblyInstance(dbBlockInsert.ID, toPlane(dbBlockInsert.Basepoint, dbBlockInsert.RotationMaxtrix, dbBlockInsert.ShapeScale), dbBlockInsert.BlockReference.ID, wat));
                    else
                        returnList.Add(new AssemblyInstance(dbBlockInsert.ID, toPlane(dbBlockInsert.Basepoint, dbBlockInsert.RotationMaxtrix, dbBlockInsert.ShapeScale), dbBlockInsert.BlockReference.ID));
                }
                else if (wat != null)
                    returnList.Add(new Display.Entities.BlockInstance(dbBlockInsert.ID, toPlane(dbBlockInsert.Basepoint, dbBlockInsert.RotationMaxtrix, dbBlockInsert.ShapeScale), dbBlockInsert.BlockReference.ID, wat));
                else
                    returnList.Add(new Display.Entities.BlockInstance(dbBlockInsert.ID, toPlane(dbBlockInsert.Basepoint, dbBlockInsert.RotationMaxtrix, dbBlockInsert.ShapeScale), dbBlockInsert.BlockReference.ID));
                // Attributes are added after the instance, so index 0 of the result is always the
                // instance when a block reference exists.
                for (int a = 0; a < atts.Count; a++)
                    returnList.Add(atts[a]);
                return returnList;
            }
            /// <summary>
            /// Only the plane's origin is passed on; the plane's axes and scale do not reach
            /// BlockAttribute.ConvertAttribute through this call.
            /// </summary>
            public static IXRARIX.BaseDesigner.Drawing.Text ConvertAttribute(int id, BlockAttribute attribute, Plane blockPlane, System.Drawing.Color? symbolColor)
            {
                return BlockAttribute.ConvertAttribute(id, attribute, new IXRARIX.BaseDesigner.Drawing.Vector3(blockPlane.Origin.X, blockPlane.Origin.Y, blockPlane.Origin.Z), symbolColor);
            }
            /// <summary>
            /// Unlike the ProductInsert overload, the color argument (not the insert's own color)
            /// decides the wire attributes, and a clipping path becomes a sub-entity of the
            /// instance. A missing block reference gives a red CROSS of size 10 as a placeholder.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(BlockInsert dbBlockInsert, System.Drawing.Color? color)
            {
                List<Display.Entities.Entity> list = new List<Display.Entities.Entity>();
                if (dbBlockInsert.BlockReference == null)
                {
                    IXRARIX.BaseDesigner.Drawing.Point placeHolderPoint = new IXRARIX.BaseDesigner.Drawing.Point(dbBlockInsert.Basepoint, dbBlockInsert.ID);
                    placeHolderPoint.Style = IXRARIX.BaseDesigner.Drawing.Point.PointStyle.CROSS;
                    placeHolderPoint.Size = 10;
                    return toDispEntity(placeHolderPoint, Color.Red);
                }
                List<Display.Entities.Entity> subEnts = new List<Display.Entities.Entity>();
                // A clipping path counts only if it has at least one vertex. It is tessellated
                // into a Fill that carries the path's own ID and a default FillAt.
                if (dbBlockInsert.ClippingPath != null && dbBlockInsert.ClippingPath.Vertices.Length > 0)
                {
                    List<Vector3> verts = new List<Vector3>();
                    verts = toVector(GeometryUtilities.Tesselate(dbBlockInsert.ClippingPath));
                    Display.Entities.Fill fillEnt = new Display.Entities.Fill(dbBlockInsert.ClippingPath.ID, verts, new Display.AttributeSystem.FillAt());
                    subEnts.Add(fillEnt);
                }
                Display.Entities.BlockInstance n;
                // System.Drawing equality also compares how a color was made, so a transparent
                // color built from ARGB values is not equal to Color.Empty and still produces a
                // WireAt here.
                if (color != null && color != System.Drawing.Color.Empty)
                {
                    Display.AttributeSystem.WireAt wat = new Display.AttributeSystem.WireAt(toColor(color.Value), dbBlockInsert.Style.Style, (float)dbBlockInsert.Style.Thickness);
                    n = new Display.Entities.BlockInstance(dbBlockInsert.ID, toPlane(dbBlockInsert.Basepoint, dbBlockInsert.RotationMaxtrix, dbBlockInsert.ShapeScale), dbBlockInsert.BlockReference.ID, subEnts, wat);
                }
                else
                {
                    n = new Display.Entities.BlockInstance(dbBlockInsert.ID, toPlane(dbBlockInsert.Basepoint, dbBlockInsert.RotationMaxtrix, dbBlockInsert.ShapeScale), dbBlockInsert.BlockReference.ID, subEnts);
                }
                list.Add(n);
                return list;
            }
            /// <summary>
            /// Forwards to the overload chosen for the runtime-declared type of Ent. The
            /// includeAttributePoints flag is passed through unchanged.
            /// </summary>
            public static List<Display.Entities.Entity> toDispEntity(BaseInstanceInfo dbInstanceInfo, System.Drawing.Color? color, bool includeAttributePoints)
            {
                return toDispEntity(dbInstanceInfo.Ent, color, includeAttributePoints);
            }
            // Vectors
            /// <summary>
            /// Converts a Baseline Vector to a Shared OpenGL Vector.
            /// </summary>
            /// <param name="v">Baseline Vector</param>
            /// <returns>OpenGL Vector</returns>
            public static Vector3 toVector(IXRARIX.BaseDesigner.Drawing.Vector3 v)
            {
                return new Vector3(v.X, v.Y, v.Z);
            }
            /// <summary>
            /// Builds a new list with the same count and order. A null list throws on v.Count.
            /// </summary>
            public static List<Vector3> toVector(List<IXRARIX.BaseDesigner.Drawing.Vector3> v)
            {
                List<Vector3> l = new List<Vector3>();
                for (int i = 0; i < v.Count; i++)
                    l.Add(toVector(v[i]));
                return l;
            }
            // Vectors
            /// <summary>
            /// Converts a Shared OpenGL Vector to a Baseline Vector.
            /// </summary>
            /// <param name="v">OpenGL Vector</param>
            /// <returns>Baseline Vector</returns>
            public static IXRARIX.BaseDesigner.Drawing.Vector3 toVector(Vector3 v)
            {
                return new IXRARIX.BaseDesigner.Drawing.Vector3(v.X, v.Y, v.Z);
            }
            /// <summary>
            /// Reverse of the list conversion above, with the same order and count and the same
            /// failure on a null list.
            /// </summary>
            public static List<IXRARIX.BaseDesigner.Drawing.Vector3> toVector(List<Vector3> v)
            {
                List<IXRARIX.BaseDesigner.Drawing.Vector3> l = new List<IXRARIX.BaseDesigner.Drawing.Vector3>();
                for (int i = 0; i < v.Count; i++)
                    l.Add(toVector(v[i]));
                return l;
            }
            // Color
            /// <summary>
            /// Converts a Baseline Color to a Shared OpenGL Color.  Invert is used when rendering on a white background instead of black
            /// </summary>
            /// <param name="c">Baseline Color</param>
            /// <returns>OpenGL Color</returns>
            public static ColorRGBA toColor(System.Drawing.Color? c)
            {
                // With no color, the default is white when Invert is set and black otherwise.
                if (c == null)
                {
                    if (Invert) return new ColorRGBA(255, 255, 255);
                    else return new ColorRGBA(0, 0, 0);
                }
                System.Drawing.Color col = c.Value;
                // Gray colors are inverted per channel and keep their alpha. For example, with
                // Invert set, (30,30,35) becomes (225,225,220) and opaque black becomes white; a
                // red such as (200,0,0) fails the gray test and passes unchanged.
                if (ColorIsGray(col) && Invert) // Only invert if col is grayish. Don't want to change other colors otherwise
                    return new ColorRGBA(255 - col.R, 255 - col.G, 255 - col.B, col.A);
                else
                    return new ColorRGBA(col.R, col.G, col.B, col.A);
            }
            /// <summary>
            /// A color counts as gray when every pair of R, G and B differs by less than 10. For
            /// example, (100,105,109) has differences 5, 4 and 9, so it is gray; (100,110,100) has
            /// a difference of 10, so it is not.
            /// </summary>
            private static bool ColorIsGray(Color c)
            {
                float tolerance = 10; // Tolerance to consider them similar
                if (System.Math.Abs(c.R - c.G) < tolerance && System.Math.Abs(c.G - c.B) < tolerance && System.Math.Abs(c.R - c.B) < tolerance)
                {
                    // Fully transparent black is excluded so that toColor never inverts it to
                    // transparent white; toFillAt relies on that all-zero value to mean "no solid
                    // fill".
                    if (c.A == 0 && c.R == 0 && c.G == 0 && c.B == 0)
                        return false;
                    return true; // Close
                }
                return false; // Further away
            }
            // Color
            /// <summary>
            /// Converts a Baseline Color to a Shared OpenGL Color At.  Invert is used when rendering on a white background instead of black
            /// </summary>
            /// <param name="c">Baseline Color</param>
            /// <returns>OpenGL Color At</returns>
            public static ColorAt toColorAt(System.Drawing.Color? c)
            {
                return new ColorAt(toColor(c));
            }
            // Fill
            /// <summary>
            /// Converts a Baseline Fill Style to a Shared OpenGL Fill At
            /// </summary>
            /// <param name="fill">Baseline FillStyle</param>
            /// <returns>OpenGL Fill At</returns>
            public static FillAt toFillAt(IXRARIX.BaseDesigner.Drawing.FillStyle fill)
            {
                ColorRGBA o = toColor(fill.Solid);
                // An all-zero result (transparent black, which toColor never inverts) means there
                // is no solid color, so the FillAt is built without one. In both branches the
                // second flag is the negation of fill.Pickable.
                if (o.A == 0 && o.R == 0 && o.G == 0 && o.B == 0)
                    return new FillAt(!fill.Pickable, -1);

                return new FillAt(o, true, !fill.Pickable, -1);
            }
            // HJustify
            /// <summary>
            /// Converts a Baseline Horizontal Align to a Shared OpenGL HJustify
            /// </summary>
            /// <param name="align">Baseline Horizontal Align</param>
            /// <returns>OpenGL Horizontal Justify</returns>
            public static HorizontalJustify toHJustify(IXRARIX.BaseDesigner.Drawing.Text.HAlign align)
            {
                // Any HAlign other than Left or Right, including undefined enum values, maps to
                // Center.
                switch (align)
                {
                    case IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left: return HorizontalJustify.Left;
                    case IXRARIX.BaseDesigner.Drawing.Text.HAlign.Right: return HorizontalJustify.Right;
                    default: return HorizontalJustify.Center;
                }
            }
            // VJustify
            /// <summary>
            /// Converts a Baseline Vertical Align to a Shared OpenGL VJustify
            /// </summary>
            /// <param name="align">Baseline Vertical Align</param>
            /// <returns>OpenGL Vertical Justify</returns>
            public static VerticalJustify toVJustify(IXRARIX.BaseDesigner.Drawing.Text.VAlign align)
            {
                // Any VAlign other than Bottom or Top, including undefined enum values, maps to
                // Middle.
                switch (align)
                {
                    case IXRARIX.BaseDesigner.Drawing.Text.VAlign.Bottom: return VerticalJustify.Bottom;
                    case IXRARIX.BaseDesigner.Drawing.Text.VAlign.Top: return VerticalJustify.Top;
                    default:return VerticalJustify.Middle;
                }
            }
            /// <summary>
            /// Convert a Pick Point Enum to a Shared OpenGL Point At
            /// </summary>
            /// <param name="c">The Color of the Point</param>
            /// <param name="pointType">The enum pick point type</param>
            /// <returns>A PointAt</returns>
            public static PointAt toPointAt(ColorRGBA c, PickPointType pointType)
            {
                // Every pick marker has size 1 and thickness 2; only the style depends on the
                // type. ON and ON_LINE share Cross, QUADRANT and PERPENDICULAR share HVCross, and
                // ORTHO, NONE and unknown values fall to HorizontalCross, the same as ABS.
                float size = 1;
                int thick = 2;
                PointStyle style;
                switch (pointType)
                {
                    case PickPointType.ABS: style = PointStyle.HorizontalCross; break;
                    case PickPointType.CENTER: style = PointStyle.Circle; break;
                    case PickPointType.END: style = PointStyle.TriUp; break;
                    case PickPointType.MIDDLE: style = PointStyle.TriDown; break;
                    case PickPointType.ON: style = PointStyle.Cross; break;
                    case PickPointType.ON_LINE: style = PointStyle.Cross; break;
                    case PickPointType.QUADRANT: style = PointStyle.HVCross; break;
                    case PickPointType.INTERSECTION: style = PointStyle.X; break;
                    case PickPointType.PERPENDICULAR: style = PointStyle.HVCross; break;
                    default: style = PointStyle.HorizontalCross; break;
                }
                return new PointAt(c, style, size, thick);
            }
            public static Plane toPlane(IXRARIX.BaseDesigner.Drawing.Vector3 v)
            {
                return new Plane(toVector(v));
            }
            public static Plane toPlane(IXRARIX.BaseDesigner.Drawing.Vector3 v, IXRARIX.BaseDesigner.Drawing.OrientationMatrix m)
            {
                return new Plane(toVector(v), toVector(m.I), toVector(m.J));
            }
            public static Plane toPlane(IXRARIX.BaseDesigner.Drawing.Vector3 v, IXRARIX.BaseDesigner.Drawing.OrientationMatrix m, double scale)
            {
                // Same as the overload above, with the scale passed through unchanged; the insert
                // conversions use this form.
                return new Plane(toVector(v), toVector(m.I), toVector(m.J), scale);
            }
            #endregion
        }
        /// <summary>
        /// Holds one snapped pick location with its snap kind, the IDs of the picked entities,
        /// direction vectors and aligned points.
        /// </summary>
        public class PickPointData
        {
            List<Vector3> alignedPoints;
            IXRARIX.BaseDesigner.Drawing.Vector3 point;
            List<IXRARIX.BaseDesigner.Drawing.Vector3> directions;
            PickPointType pointType;
            List<uint> pickEntityIDs;

            /// <summary>
            /// The shorter constructors chain to the full one. Those without a type default to ABS
            /// when given no aligned point and to ON_LINE when given aligned points.
            /// </summary>
            public PickPointData(IXRARIX.BaseDesigner.Drawing.Vector3 point) : this(point, PickPointType.ABS, new List<uint>(), new List<IXRARIX.BaseDesigner.Drawing.Vector3>(), new List<Vector3>()) { }
            public PickPointData(IXRARIX.BaseDesigner.Drawing.Vector3 point, PickPointType pointType, List<uint> pickEntityDatas) : this(point, pointType, pickEntityDatas, new List<IXRARIX.BaseDesigner.Drawing.Vector3>(), new List<Vector3>()) { }
            /// <summary>
            /// A single aligned point is wrapped in a one-item list.
            /// </summary>
            public PickPointData(IXRARIX.BaseDesigner.Drawing.Vector3 point, Vector3 alignedPoint) : this(point, PickPointType.ON_LINE, new List<uint>(), new List<IXRARIX.BaseDesigner.Drawing.Vector3>(), new List<Vector3>() { alignedPoint }) { }
            public PickPointData(IXRARIX.BaseDesigner.Drawing.Vector3 point, Vector3 alignedPoint, PickPointType pointType) : this(point, pointType, new List<uint>(), new List<IXRARIX.BaseDesigner.Drawing.Vector3>(), new List<Vector3>() { alignedPoint }) { }
            public PickPointData(IXRARIX.BaseDesigner.Drawing.Vector3 point, List<Vector3> alignedPoints) : this(point, PickPointType.ON_LINE, new List<uint>(), new List<IXRARIX.BaseDesigner.Drawing.Vector3>(), alignedPoints) { }
            public PickPointData(IXRARIX.BaseDesigner.Drawing.Vector3 point, List<Vector3> alignedPoints, PickPointType pointType) : this(point, pointType, new List<uint>(), new List<IXRARIX.BaseDesigner.Drawing.Vector3>(), alignedPoints) { }

            /// <summary>
            /// ON_LINE and PERPENDICULAR need at least one aligned point; without one the type
            /// falls back to ABS. AlignedPoints is stored only for these two types and stays null
            /// otherwise. For example, (p, empty list) gives ABS with null AlignedPoints.
            /// </summary>
            public PickPointData(IXRARIX.BaseDesigner.Drawing.Vector3 point, PickPointType pointType, List<uint> pickEntityIDs, List<IXRARIX.BaseDesigner.Drawing.Vector3>
                directions, List<Vector3> alignedPoints)
            {
                SetUp(point, pointType, pickEntityIDs, directions);
                if (pointType == PickPointType.ON_LINE || pointType == PickPointType.PERPENDICULAR)
                {
                    if (alignedPoints != null && alignedPoints.Count > 0)
                    {
                        this.alignedPoints = alignedPoints;
                        return;
                    }
                    this.pointType = PickPointType.ABS;
                }
            }
            /// <summary>
            /// The ID list is kept by reference, so the caller's list and PickEntityIDs are the
            /// same list. Directions are copied into a new list. Null for either gives an empty
            /// list.
            /// </summary>
            void SetUp(IXRARIX.BaseDesigner.Drawing.Vector3 point, PickPointType pointType, List<uint> newPickEntityIDs, List<IXRARIX.BaseDesigner.Drawing.Vector3> directions)
            {
                this.point = point;
                this.pointType = pointType;
                pickEntityIDs = new List<uint>();
                if (newPickEntityIDs != null)
                    pickEntityIDs = newPickEntityIDs;
                else
                    pickEntityIDs = new List<uint>();
                this.directions = new List<IXRARIX.BaseDesigner.Drawing.Vector3>();
                if (directions != null)
                    for (int i = 0; i < directions.Count; i++)
                    {
                        this.directions.Add(directions[i]);
                    }
            }
            public Vector3 PointDisp
            {
                get
                {
                    return EntityConvert.toVector(point);
                }
                // The setter writes the components into the stored point instead of replacing it.
                set
                {
                    Vector3 v = value;
                    point.X = v.X;
                    point.Y = v.Y;
                    point.Z = v.Z;
                }
            }
            /// <summary>
            /// Returns the live list, so changes by callers change this object.
            /// </summary>
            public List<uint> PickEntityIDs { get { return pickEntityIDs; } }
            public List<Vector3> AlignedPoints
            {
                get { return alignedPoints; }
                set { alignedPoints = value; }
            }
            public IXRARIX.BaseDesigner.Drawing.Vector3 Point
            {
                get { return point; }
                set { point = value; }
            }
            public List<IXRARIX.BaseDesigner.Drawing.Vector3> Directions
            {
                get { return directions; }
                set { directions = value; }
            }
            public PickPointType PointType
            {
                get { return pointType; }
                set { pointType = value; }
            }
        }
        /// <summary>
        /// The defaults are point 0, direction +Z and an infinite distance, so any finite distance
        /// is smaller than the starting value.
        /// </summary>
        public class DirectionMatch
        {
            int pointId;
            Vector3 direction;
            double distance;
            bool isPerpendicular;
            public DirectionMatch()
            {
                pointId = 0;
                direction = new Vector3(0, 0, 1);
                distance = double.PositiveInfinity;
                isPerpendicular = false;
            }
            public int PointId
            {
                get { return pointId; }
                set { pointId = value; }
            }
            public Vector3 Direction
            {
                get { return direction; }
                set { direction = value; }
            }
            public double Distance
            {
                get { return distance; }
                set { distance = value; }
            }
            public bool IsPerpendicular
            {
                get { return isPerpendicular; }
                set { isPerpendicular = value; }
            }
        }
        /// <summary>
        /// ABS is 0 and the others count up in declared order, so NONE is 10.
        /// </summary>
        public enum PickPointType
        {
            ABS = 0,
            END,
            MIDDLE,
            CENTER,
            ON,
            QUADRANT,
            INTERSECTION,
            PERPENDICULAR,
            ON_LINE,
            ORTHO,
            NONE
        }
    }
}
