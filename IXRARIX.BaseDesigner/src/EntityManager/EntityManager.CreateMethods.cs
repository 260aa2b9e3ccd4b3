/*
 * Builds drawing entities for the EntityManager: geometry, rooms, splines and wires, text,
 * leaders, sensor and panel markers, and product inserts. Most creators take a fresh ID from
 * IdentityManager, resolve a layer, fill in default color and line style, then register the entity
 * through AddToManager into a bucket and return it so the caller can adjust it further. The layer
 * is either the caller's or a system layer looked up by type, with 0 when that system layer is
 * absent. The wire helpers instead reshape an existing spline in place. Product inserts also get
 * labels, an optional symbol pattern and, for symbol-group products, a linked sub-design.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar.Controls;

using Point = IXRARIX.BaseDesigner.Drawing.Point;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.BaseDesigner.EntityManager
{
    public partial class EntityManager
    {
        #region Create Methods

        #region Hatches

        /// <summary>
        /// Builds a filled region from the given vertices, which are copied into a new array. The
        /// constructor also receives one foot converted through the project's units.
        /// </summary>
        public Hatch CreateHatch(IList<Vector3> vertices, Color c, LineStyle ls, int layerID = -1)
        {

            // A negative layer ID means "use the default": the Background system layer, or layer 0
            // when no such layer exists. The other creators repeat this rule, differing only in
            // which system layer they use.
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Hatch h = new Hatch(IdentityManager.GetNewID(), vertices.ToArray(), ls, IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1,true));
            h.Layer = layerID;
            h.Color = c;

            // Registration happens before returning, so the hatch is already tracked under the
            // resolved layer when the caller receives it.
            AddToManager(layerID, h, Bucket.Background, true);


            return h;
        }

        #endregion

        #region Points

        /// <summary>
        /// A null color becomes black. The style is stored exactly as given.
        /// </summary>
        public Point CreatePoint(Vector3 location, Point.PointStyle style, Color? c = null, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Point p = new Point(location, IdentityManager.GetNewID());
            p.Layer = layerID;
            p.Color = c ?? Color.Black;
            p.Style = style;

            AddToManager(layerID, p, Bucket.Background, true);


            return p;
        }

        #endregion

        #region Arrows

        /// <summary>
        /// The arrow's size is fixed at 1 here, whatever the direction vector's length.
        /// </summary>
        public Arrow CreateArrow(Vector3 location, Vector3 direction, Color? c = null, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Arrow a = new Arrow(IdentityManager.GetNewID(), location, direction);
            a.Layer = layerID;
            a.Size = 1;
            a.Color = c ?? Color.Black;

            AddToManager(layerID, a, Bucket.Background, true);


            return a;
        }

        #endregion

        #region Polypolygons


        /// <summary>
        /// The center becomes the Basepoint. The angles and radius are stored without normalization
        /// or range checks. A missing style defaults to width 1, solid.
        /// </summary>
        public Arc CreateArc(Vector3 center, double radius, double startAngle, double endAngle, Color? c = null, LineStyle? ls = null, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Arc a = new Arc(IdentityManager.GetNewID());
            a.Basepoint = center;
            a.StartAngle = startAngle;
            a.EndAngle = endAngle;
            a.Radius = radius;
            a.Layer = layerID;
            a.Color = c ?? Color.Black;
            a.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);

            AddToManager(layerID, a, Bucket.Background, true);

            return a;
        }

        /// <summary>
        /// The center is stored as the Basepoint. The width and length are not checked for sign or
        /// zero.
        /// </summary>
        public Rectangle CreateRectangle(Vector3 center, double width, double length, Color? c = null, LineStyle? ls = null, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }
            
            Rectangle r = new Rectangle(IdentityManager.GetNewID());
            r.Basepoint = center;
            r.Width = width;
            r.Length = length;
            r.Layer = layerID;            
            r.Color = c ?? Color.Black;
            r.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);

            AddToManager(layerID, r, Bucket.Background, true);

            return r;
        }

        /// <summary>
        /// Image frames default to the PDFimg system layer rather than Background. The filename is
        /// stored as given, and no color or style is set.
        /// </summary>
        public ImageFrame CreateImageFrame(Vector3 center, double width, double length, string filename,int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer tempblank = Layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFimg);
                if (tempblank != null)
                    layerID = tempblank.ID;
                else
                    layerID = 0;
            }

            ImageFrame r = new ImageFrame(IdentityManager.GetNewID());
            r.Basepoint = center;
            r.Filename = filename;
            r.Width = width;
            r.Length = length;
            r.Layer = layerID;

            AddToManager(layerID, r, Bucket.Background, true);

            return r;
        }
        #endregion

        #region Rooms

        /// <summary>
        /// Names beginning with "Room " (with the trailing space) are treated as default names and
        /// replaced by the project's next default room name. Any other name is kept. For example,
        /// "Room 3" is replaced while "Roomy" and a bare "Room" are kept. roomName must not be
        /// null.
        /// </summary>
        private string GetCopiedRoomName(string roomName)
        {
            if (roomName.StartsWith("Room "))
                return IXRARIX.Project.Project.Instance.GetNextDefaultRoomName();
            else
                return roomName;

        }

        /// <summary>
        /// Rooms always go on the Rooms system layer (or 0) and into the Rooms bucket, and are
        /// marked closed. A null or empty name first becomes "Room".
        /// </summary>
        public Room CreateRoom(Vector3[] vertices, string name, Color? c = null, LineStyle? ls = null)
        {
            if (String.IsNullOrEmpty(name))
                name = "Room";

            // The name actually used is whatever DetectRoomName returns for that starting name and
            // the vertices.
            name = DetectRoomName(name, vertices);

            Room r = new Room(IdentityManager.GetNewID(), name, vertices);
            Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Rooms);
            if (l != null)
                r.Layer = l.ID;
            else
                r.Layer = 0;
            r.Color = c ?? Color.Black;
            r.Closed = true;

            AddToManager(r.Layer, r, Bucket.Rooms, true);
            return r;
        }

        #endregion

        #region Splines

        /// <summary>
        /// Builds a spline from knots alone. It defaults to the Background layer but is registered
        /// in the Wires bucket.
        /// </summary>
        public Spline CreateSpline(Vector3[] v, Color? c = null, LineStyle? ls = null, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Spline s = new Spline(IdentityManager.GetNewID());
            s.Knots = v;
            s.Layer = layerID;
            s.Color = c ?? Color.Black;
            s.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);
            // The combined array is rebuilt only after Knots (and, in the overload below,
            // ControlPoints) are set, so it reflects the values assigned above.
            s.CreateCombinedKnotsCps();

            AddToManager(layerID, s, Bucket.Wires, true);

            return s;
        }

        /// <summary>
        /// Same as the knots-only overload, but with explicit control points assigned before the
        /// combined array is rebuilt.
        /// </summary>
        public Spline CreateSpline(Vector3[] v, Vector3[] cps, Color? c = null, LineStyle? ls = null, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Spline s = new Spline(IdentityManager.GetNewID());
            s.Knots = v;
            s.ControlPoints = cps;
            s.Layer = layerID;
            s.Color = c ?? Color.Black;
            s.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);
            s.CreateCombinedKnotsCps();

            AddToManager(layerID, s, Bucket.Wires, true);

            return s;
        }
        /// <summary>
        /// Takes an already combined knot and control-point array through the constructor, so no
        /// CreateCombinedKnotsCps call follows.
        /// </summary>
        public Spline CreateSplinePtsAndCps(Vector3[] combined, Color? c = null, LineStyle? ls = null, int layerID = -1)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Spline s = new Spline(IdentityManager.GetNewID(), combined);
            s.Layer = layerID;
            s.Color = c ?? Color.Black;
            s.Style = ls ?? new LineStyle(1, LineStyle.openGLStyles.SOLID);

            AddToManager(layerID, s, Bucket.Wires, true);

            return s;
        }

        /// <summary>
        /// Wires default to the Connections system layer. Because the resolved layer is
        /// non-negative, the CreateSpline overload called below keeps it rather than switching to
        /// Background.
        /// </summary>
        public Spline CreateSplineWire(Vector3 start, Vector3 end,bool dynamicHeight,double curveHeight, Color? lineColor = null, LineStyle? lineStyle = null, int wireLayer = -1)
        {
            if (wireLayer < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections);
                if (l != null)
                    wireLayer = l.ID;
                else
                    wireLayer = 0;
            }

            // Z is zeroed on both ends so the wire and the arc computed from them lie flat.
            start.Z = 0;
            end.Z = 0;

            // Produces a two-knot spline whose control points come from CPsForWireArc with no
            // product. The curve height is converted from feet to project units.
            return CreateSpline(new Vector3[] { start, end }, Spline.CPsForWireArc(start, end, null, dynamicHeight, IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(curveHeight, true)), lineColor, lineStyle, wireLayer);
        }

        /// <summary>
        /// Moves an existing wire to new endpoints without creating a new entity. The two-knot path
        /// reads CombinedKnotsCps[0], [1] and [3], so the combined array must hold at least four
        /// entries.
        /// </summary>
        public void WireReset(ref Spline wire, Vector3 start, Vector3 end, Product wireProduct, bool dynamicHeight, double curveHeight)
        {
            if (wire.Knots.Count() == 2)
            {
                Vector3 CPoffset1 = new Vector3(wire.CombinedKnotsCps[1] - wire.CombinedKnotsCps[0]);
                Vector3 CPoffset2 = new Vector3(wire.CombinedKnotsCps[3] - wire.CombinedKnotsCps[0]);

                // These tests record whether both old control points sat at non-negative X (and
                // separately Y) relative to the first combined entry.
                bool oldTestX = ((CPoffset1.X >= 0) && (CPoffset2.X >= 0));
                bool oldTestY = ((CPoffset1.Y >= 0) && (CPoffset2.Y >= 0));

                wire.Knots = new Vector3[] { start, end };
                wire.ControlPoints = Spline.CPsForWireArc(start, end, wireProduct, dynamicHeight, IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(curveHeight, true));


                Vector3 EndVector = new Vector3(end - start);
                Vector3 CPoffset = new Vector3(wire.ControlPoints[0] - start);

                // The same kind of test is applied to the new first control point and the end
                // direction. A mismatch on either axis triggers the rebuild below.
                bool CPtestX = ((CPoffset.X >= 0) && (EndVector.X >= 0));
                bool CPtestY = ((CPoffset.Y >= 0) && (EndVector.Y >= 0));

                // Example: the old offsets both have X ≥ 0, so oldTestX is true. If the new
                // control point is at X −1 from start while end is at X +5, CPtestX is false. The
                // arc is then computed from end to start and reversed so the control points run
                // start to end again.
                if ((oldTestX != CPtestX) || (oldTestY != CPtestY))
                {
                    wire.ControlPoints = Enumerable.Reverse(Spline.CPsForWireArc(end, start, wireProduct, dynamicHeight, IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(curveHeight, true))).ToArray<Vector3>();
                }
                wire.CreateCombinedKnotsCps();
            }
            else
            {
                // With more or fewer than two knots, control points are dropped and only the first
                // and last knots move. Interior knots keep their positions. At least one knot must
                // exist.
                wire.ControlPoints = new Vector3[0];
                wire.Knots[0] = start;
                wire.Knots[wire.Knots.Count() - 1] = end;
                wire.CreateCombinedKnotsCps();
            }
            // Z is flattened on the rebuilt combined array itself, after CreateCombinedKnotsCps,
            // so the values set here are the ones kept.
            for (int i = 0; i < wire.CombinedKnotsCps.Length; i++)
            {
                wire.CombinedKnotsCps[i].Z = 0;
            }
        }

        /// <summary>
        /// Gives the wire a fixed bridge shape with handles three feet long in project units. The X
        /// sign flips when start is right of end, and the Y sign flips when start is below end.
        /// </summary>
        public void WireBridgeReset(ref Spline wire, Vector3 start, Vector3 end)
        {
            Vector3 addBy = new Vector3(0, 1, 0);
            Vector3 addBy2 = new Vector3(1, 0, 0);
            double tmp_rad = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(3, true);
            start.Z = 0;
            end.Z = 0;

            int xval = 1;
            int yval = 1;

            if (start.X > end.X)
            {
                xval = -1;
            }

            if (start.Y < end.Y)
            {
                yval = -1;
            }

            // Example: start (0,0), end (10,5), three feet = 3 units, label height h. Then xval is
            // 1 and yval is −1, the knots become (h,0) and (10,5), and the control points become
            // (3,0) and (10,2). The first control point is measured from the unshifted start, not
            // the shifted knot.
            Vector3 foffset = new Vector3(ProductLabelHeight * xval, 0, 0);
            wire.Knots = new Vector3[] { start + foffset, end }; // switching to manipulation of entity for movement optimization
            wire.ControlPoints = new Vector3[] { start + (addBy2 * xval * tmp_rad), end + (addBy * yval * tmp_rad) };
            wire.CreateCombinedKnotsCps();

            for (int i = 0; i < wire.CombinedKnotsCps.Length; i++)
            {
                wire.CombinedKnotsCps[i].Z = 0;
            }
        }

        #endregion

        #region Texts

        /// <summary>
        /// The color is applied only when one is given; otherwise the Text keeps its own default.
        /// The caller may choose the bucket.
        /// </summary>
        public Text CreateText(Vector3 basepoint, string content, Color? c = null, LineStyle? ls = null, int layerID = -1, Bucket bucket=Bucket.Background)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            Text t = new Text(IdentityManager.GetNewID());
            t.Basepoint = basepoint;
            t.Content = content;
            if (c != null)
                t.Color = c.Value;
            t.Layer = layerID;

            AddToManager(layerID, t, bucket, true);

            return t;
        }

        /// <summary>
        /// A non-positive height is clamped to 1 before the font is built. For example, −2 becomes
        /// an Arial font of size 1.
        /// </summary>
        public Text CreateText(Vector3 basepoint, string content, Color c, float textHeight, Text.HAlign hAlign,
                                Text.VAlign vAlign, int layerID = -1, EntityManager.Bucket bucket = EntityManager.Bucket.Background)
        {
            if (layerID < 0)
            {
                Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                if (l != null)
                    layerID = l.ID;
                else
                    layerID = 0;
            }

            if (textHeight <= 0f)
                textHeight = 1f;

            Text t = new Text(IdentityManager.GetNewID());
            t.Basepoint = basepoint;
            t.Content = content;
            t.HorizontalAlignment = hAlign;
            t.VerticalAlignment = vAlign;
            t.Color = c;
            // The text height becomes the em-size of an Arial System.Drawing.Font.
            t.Font = new System.Drawing.Font("Arial", textHeight);
            t.Layer = layerID;

            AddToManager(layerID, t, bucket, true);
            return t;
        }
        /// <summary>
        /// A six-argument call binds here rather than to the overload above, because C# prefers the
        /// candidate that needs no default arguments. Here the layer is always Background (or 0)
        /// and the height is not clamped. System.Drawing.Font rejects a size ≤ 0 with
        /// ArgumentException.
        /// </summary>
        public Text CreateText(Vector3 basepoint, string content, Color c, float textHeight,
                                Text.HAlign hAlign, Text.VAlign vAlign)
        {
            Text t = new Text(IdentityManager.GetNewID());
            t.Basepoint = basepoint;
            t.Content = content;
            t.HorizontalAlignment = hAlign;
            t.VerticalAlignment = vAlign;
            t.Color = c;
            t.Font = new System.Drawing.Font("Arial", textHeight);
            Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
            if (l != null)
                t.Layer = l.ID;
            else
                t.Layer = 0;
            
            AddToManager(t.Layer, t, Bucket.Background, true);
            return t;
        }

        #endregion

        #region ComboLeader

        /// <summary>
        /// The note ID, leader points and content go straight to the constructor. Marker
        /// visibility, text height and text basepoint are set afterwards.
        /// </summary>
        public ComboLeader CreateComboLeader(int noteID, IList<Vector3> pts, string content, Vector3 basepoint, double textHeight, bool showMarker)
        {
            ComboLeader cl = new ComboLeader(IdentityManager.GetNewID(), noteID, pts, content);
            cl.ShowMarker = showMarker;
            cl.TextHeight = textHeight;
            cl.TextBasepoint = basepoint;

            Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
            if (l != null)
                cl.Layer = l.ID;
            else
                cl.Layer = 0;

            AddToManager(cl.Layer, cl, Bucket.Background, true);

            return cl;
        }

        #endregion

        #region SensorPointExposure

        /// <summary>
        /// The lens type and orientation are applied only when supplied; otherwise the SensorPoint
        /// keeps its own defaults.
        /// </summary>
        public SensorPoint AddSensorPoint(Vector3 location, string lens = null, double? orientation = null)
        {
            SensorPoint s = new SensorPoint(IdentityManager.GetNewID(), location);

            if (lens != null)
                s.LensType = lens;


            if (orientation != null && orientation.HasValue)
                s.Orientation = orientation.Value;

            Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
            if (l != null)
                s.Layer = l.ID;
            else
                s.Layer = 0;
            
            AddToManager(s.Layer, s, Bucket.Background, true);
            return s;
        }

        #endregion

        #region SensorPointExposure

        /// <summary>
        /// Draws a sensor marker as plain polylines and returns them, outline first. The
        /// quarter-foot Arc is only sampled for vertices and is never registered.
        /// </summary>
        public Entity[] AddSensorEnts(Vector3 location)
        {
            List<Entity> ents = new List<Entity>();

            double radius = IXRARIX.Project.Project.Instance.Units.ConvertFeetTo( 0.25,true);

            Arc tmp_an_arc = new Arc(IdentityManager.GetNewID(),location,radius, 0, 360);
            // create ents of the arc
            Vector3[] verts = tmp_an_arc.GetVertices(8);
            Polyline arcVec = new Polyline(IdentityManager.GetNewID(), verts, true);
            arcVec.Color = Color.Black;
            ents.Add(arcVec);
            Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
            if (l != null)
                arcVec.Layer = l.ID;
            else
                arcVec.Layer = 0;

            AddToManager(arcVec.Layer, arcVec, Bucket.Background, true);
            for (int i = 0; i < verts.Length / 2; i++)
            {
                arcVec = new Polyline(IdentityManager.GetNewID(), new Vector3[] { verts[i], verts[i + (verts.Length / 2)] });
                arcVec.Color = Color.Black;
                ents.Add(arcVec);
                AddToManager(arcVec.Layer, arcVec, Bucket.Background, true);
            }

            return ents.ToArray();
        }

        #endregion

        #region ConnectionPoints

        /// <summary>
        /// A connection point goes on the Background layer (or 0) and into the Background bucket.
        /// </summary>
        public ConnectionPoint AddConnectionPoint(Vector3 location)
        {
            ConnectionPoint c = new ConnectionPoint(IdentityManager.GetNewID(), location);

            Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
            if (l != null)
                c.Layer = l.ID;
            else
                c.Layer = 0;
            
            AddToManager(c.Layer, c, Bucket.Background, true);
            return c;
        }

        #endregion

        #region PanelLocations

        /// <summary>
        /// The shape scale follows the sensor pattern manager's base block scale when that manager
        /// exists; otherwise the PanelLoc default stays.
        /// </summary>
        public PanelLoc AddPanelLocation(Vector3 location)
        {
            PanelLoc p = new PanelLoc(IdentityManager.GetNewID(), location);

            Layer l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
            if (l != null)
                p.Layer = l.ID;
            else
                p.Layer = 0;

            if (SensorPatternMgr != null)
            {
                p.ShapeScale = SensorPatternMgr.BaseBlkDefScale;
            }

            AddToManager(p.Layer, p, Bucket.Background, true);
            return p;
        }

        #endregion

        #region ProductLocations



        /// <summary>
        /// Forwards with a null label to the full overload.
        /// </summary>
        public ProductInsert AddProductLocation(Vector3 location, Product product, double orientation, BlockDefinition overrideBlock = null, bool checkForSymbolGroup = true)
        {
            return AddProductLocation(location, product, orientation, null, overrideBlock, checkForSymbolGroup);
        }

        /// <summary>
        /// Forwards with orientation 0. Because a BlockDefinition can't convert to string, this
        /// binds to the orientation overload above rather than the full one.
        /// </summary>
        public ProductInsert AddProductLocation(Vector3 location, Product product, BlockDefinition overrideBlock = null, bool checkForSymbolGroup = true)
        {
            return AddProductLocation(location, product, 0, overrideBlock, checkForSymbolGroup);
        }

        /// <summary>
        /// The block is chosen in this order: the override, then the stored block for the product
        /// ID, then a newly created and stored block. tempblk is therefore non-null from here on.
        /// </summary>
        public ProductInsert AddProductLocation(Vector3 location, Product product, double orientation, string newLabel, BlockDefinition overrideBlock = null, bool checkForSymbolGroup = true)
        {
            BlockDefinition tempblk = overrideBlock;
            if (tempblk == null)
                tempblk = GetProductBlock(product.ID);
            if (tempblk == null)
                tempblk = CreateAndStoreProductBlock(product, true);

            ProductInsert p = new ProductInsert(IdentityManager.GetNewID(), product.ID, location, tempblk);
            p.Orientation = orientation;

            if (tempblk.Attributes != null && tempblk.Attributes.Any())
            {//so latest orientation edit does not apply to all block instances
                BlockDefinition bd = (BlockDefinition)tempblk.DeepCopy();

                // The insert keeps referencing the shared tempblk, but takes the attribute set
                // from the deep copy.
                p.Attributes = bd.Attributes;
            }

            Layer l;
            // Luminaires go on the luminaire products layer; every other type goes on the controls
            // layer.
            if (product.Type == Product.ObjectType.Luminaire)
            {
                l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Luminaires);
            }
            else//include controls and devices here
            {
                l = Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Controls);
            }

            // When that system layer is missing, p.Layer is left at the ProductInsert default,
            // with no explicit fallback to 0.
            if (l != null)
                p.Layer = l.ID;

            AddToManager(p.Layer, p, Bucket.Products, true);

            // A label is added when labels are switched on, for every luminaire, and for
            // symbol-group products that are not DC hubs.
            if (ShowProductLabels || (product.Type == Product.ObjectType.Luminaire) || ((product.IsSymbolGroup) && !product.IsDCHub()))
            {
                AddLabelAttribute(p, product);

                //add unique ID actual String
                string luminID = product.Label;

                if (IXRARIX.Project.Project.Instance.settings.User.GoogleStyleUIds)
                    luminID = IXRARIX.Project.Project.Instance.DisplayIDManager.GetIDGoogle(p);

                // The "Label" attribute is written here, so it must already exist, having been
                // added by AddLabelAttribute above. The value is the product label, or the display
                // ID when the user's GoogleStyleUIds setting is on.
                p.Attributes["Label"].Value = luminID;

                // This uses SensorPatternMgr without a null check, so it must be set whenever a
                // label is added.
                p.ResetLableLocation("Label", BlockAttribute.Position.Center, SensorPatternMgr.GetProductBlockForCenteringLabel(product.ID));

            }

            if (ShowLuminaireWattage && product.Type == Product.ObjectType.Luminaire)
            {
                AddWattage(p, product.Wattage);
            }

            // The PID label is skipped when the product's schedule entry is hidden. The catalog
            // label below is always added.
            if (!IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(p.ProductID).Hidden)
            {
                AddPIDLabel(p);
            }

            AddCatalogLabel(p);

            // The symbol pattern replaces the block reference only when one is returned, after all
            // labels have been attached.
            BlockDefinition bm = SensorPatternMgr.GetSymbolPattern(tempblk, p, product);
            if (bm != null)
            {
                p.BlockReference = bm;
            }


            if (checkForSymbolGroup)
            {
                // this method call checks the productID against the productIDs in the symbolGroups and add instances of these symbolgroups to the project if it finds one
                SymbolGroup sg = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(p.ProductID);
                if (sg != null)
                {
                    BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(sg.InternalDrawID);
                    if (bdd != null)
                    {
                        // A new design is added under the drawing data's name. A fresh
                        // designer-data record, created with −1 as its first argument and a new
                        // Guid, is registered against it.
                        Design d = IXRARIX.Project.Project.Instance.AddDesign(bdd.Name, 0);

                        //keep track of subsystem designer's data
                        BaseDesignerData tmpD = new BaseDesignerData(-1, Guid.NewGuid(), bdd.Name, true, BaseDesignerData.Kind.SymbolGroup);
                        IXRARIX.Project.Project.Instance.RegisterNewDesignerData(d, tmpD, true);

                        // tmpD.ID is passed on only after registration. The symbol group then
                        // records this designer, the new insert and that data.
                        IXRARIX.Project.Project.Instance.UI.ResyncSymbolGroupInstance(sg.InternalDrawID, tmpD.ID);

                        sg.AddedInsert(this.ParentDesignerID, p.ID, tmpD.ID);
                    }
                }
            }
            return p;
        }
        #endregion

        #endregion
    }
}
