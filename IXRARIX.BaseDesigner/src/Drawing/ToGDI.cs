/*
 * Draws project entities onto a GDI+ Graphics surface. EntityToGraphics is the entry point: it
 * records the surface DPI as the model-to-pixel factor and the page height used to flip y. It then
 * draws a plain entity directly, or expands a block insert into its symbol's children, one nested
 * insert level, and its product inserts last. EntToGraphics hands each entity to a per-type
 * routine, which maps points through ToPoint or a Graphics transform from SetTransformation. The
 * Graphics object, the block clip and the ScaleLineWeight flag are instance state set by the outer
 * calls and read by the inner ones, and any entity that throws is counted by type for
 * FailedEntityMsg.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Drawing
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Drawing state lives on the instance, so one instance draws to one Graphics at a time; each
    /// entry call overwrites g, drawingScale and pageHeight.
    /// </summary>
    public class ToGDI
    {
       
        #region members
        /// <summary>
        /// Degrees-to-radians factor: orientations stored in degrees are multiplied by it before
        /// going to ToPoint, which expects radians, so 90 becomes about 1.5708.
        /// </summary>
        private static double dtr = (Math.PI / 180.0);
        /// <summary>
        /// Surface of the current EntityToGraphics call; every drawing routine reads it, so none of
        /// them can run before an entry call has set it.
        /// </summary>
        protected Graphics g;
        /// <summary>
        /// Pixels per model unit, taken from the surface's horizontal DPI; a point at X = 2 on a 96
        /// DPI surface lands 192 pixels right of the origin.
        /// </summary>
        protected float drawingScale;
        /// <summary>
        /// When true, lineScale multiplies weights by the user print multiplier, and also by the
        /// block scale when that is below 0.99. It is set only while a layout-symbol product is
        /// drawn and while a spline pen is made, and cleared right after.
        /// </summary>
        protected bool ScaleLineWeight = false;
        /// <summary>
        /// Clip of the block insert being drawn, kept so each product insert can intersect its own
        /// clip with it; null when the insert has no clipping path.
        /// </summary>
        private Region blockClip;
        #endregion
        /// <summary>
        /// Used to recognise wipeout fills when ordering symbol entities, and painted for text
        /// erase boxes and transparent fills.
        /// </summary>
        public Color WipeOutColor { get; set; } = Color.White;
        /// <summary>
        /// Surface height in pixels; ToPoint and SetTransformation subtract the scaled model y from
        /// it, so y grows upward on the page.
        /// </summary>
        protected int pageHeight = 0;

        /// <summary>
        /// Becomes true once any entity has failed on this instance; nothing here clears the
        /// counts, so they accumulate across calls.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return FailedEnts.Count > 0;
            }
        }

        /// <summary>
        /// When set, rectangles and arcs whose fill is fully transparent are filled with
        /// WipeOutColor; otherwise they get no fill. Polylines ignore this and always wipe such
        /// fills.
        /// </summary>
        public bool DrawEmptyFillsAsWipeOut { get; set; } 

        /// <summary>
        /// Lists one line per failed entity type, its name followed by the count in parentheses,
        /// e.g. "(3)" for three failures; returns an empty string when nothing failed.
        /// </summary>
        public string FailedEntityMsg()
        {
            if (HasErrors)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Some entities were not drawn!");
                sb.AppendLine();
                foreach (var item in FailedEnts)
                {
                    sb.AppendLine(String.Format("{0} ({1})", item.Key, item.Value));
                }
                return sb.ToString();
            }
            return "";
        }

        /// <summary>
        /// Draws one top-level entity. Block definitions are skipped; for a block insert each
        /// symbol child is drawn offset by the insert base point, nested inserts one level deep,
        /// and product inserts last so their clipping and wipeouts cover the rest. Any exception
        /// here is added to the failure log and the clip and line-weight state are reset.
        /// </summary>
        public void EntityToGraphics(Graphics graphicsContext, Entity ent, float scale, int pageHeight)
        {
            

            // A non-finite or zero scale, or a null entity, draws nothing and logs nothing.
            try
            {
                if (Double.IsInfinity(scale) || Double.IsNaN(scale) || scale == 0 || ent == null)
                    return;
            
                g = graphicsContext;
                // DPI is read from the surface on every call, so one instance can draw to surfaces
                // of different resolution.
                drawingScale = g.DpiX;
                this.pageHeight = pageHeight;
                // Pixel page units keep DPI-based coordinates one-to-one with device pixels;
                // GetTextHeight switches to inches and back, relying on this being the resting
                // state.
                g.PageUnit = GraphicsUnit.Pixel;

                // Block definitions on their own are never drawn; only inserts that reference them
                // are.
                if (!(ent is BlockDefinition))
                {
                    if (ent is BlockInsert)
                    {
                        BlockInsert bInsert = (BlockInsert)ent;
                        if (bInsert.ClippingPath != null)
                        {
                            // Starting from an empty region and unioning the path gives a region
                            // equal to the closed outline alone.
                            Region region = new Region() ;
                            region.MakeEmpty();
                            GraphicsPath rect = new GraphicsPath();
                            // Consecutive vertices are joined and CloseFigure joins the last back
                            // to the first, so the vertex list need not repeat its start point.
                            for (int i = 0; i < bInsert.ClippingPath.Vertices.Length - 1; i++)
                                rect.AddLine(ToPoint(bInsert.ClippingPath.Vertices[i],1,0), ToPoint(bInsert.ClippingPath.Vertices[i + 1],1,0));
                            rect.CloseFigure();
                            region.Union(rect);
                            // The clip outline is built with scale 1 and is not moved: its
                            // vertices are already in the same coordinates as the base point.
                            blockClip = region;
                            // Replace discards any clip the caller left on the surface.
                            g.SetClip(blockClip, CombineMode.Replace);
                        }

                        // An insert without a resolved symbol draws nothing, but the clip set
                        // above is still cleared below.
                        if (bInsert.BlockReference != null && bInsert.BlockReference.Symbol != null)
                        {
                            var prodInserts = new List<ProductInsert>();

                            // OrderSymbolEntities fixes the paint order, so later children cover
                            // earlier ones.
                            foreach (Entity child in OrderSymbolEntities( bInsert.BlockReference.Symbol))
                            {
                                if (child is BlockInsert)
                                {
                                    BlockInsert childInsert = (BlockInsert)child;
                                    if (child is ProductInsert)
                                    {
                                        prodInserts.Add((ProductInsert)child);
                                    }
                                    else if (childInsert.BlockReference != null && childInsert.BlockReference.Symbol != null)
                                    {
                                        foreach (Entity grandchild in OrderSymbolEntities(childInsert.BlockReference.Symbol))
                                        {

                                            // The transform is rebuilt for each grandchild: outer
                                            // base point, then the nested base point scaled by the
                                            // outer ShapeScale. With outer base (1,0) at scale 2,
                                            // nested base (3,0) and 96 DPI, x moves 96 + 576 = 672
                                            // pixels. The y offsets are negated because ToPoint
                                            // flips y.
                                            g.TranslateTransform((float)bInsert.Basepoint.X * drawingScale, -(float)bInsert.Basepoint.Y * drawingScale);
                                            g.TranslateTransform((float)(childInsert.Basepoint.X * drawingScale * bInsert.ShapeScale), -(float)(childInsert.Basepoint.Y * drawingScale * bInsert.ShapeScale));

                                            double temp = 0;
                                            Shape setOriantion = null;
                                            // The grandchild belongs to the shared symbol, so its
                                            // color and orientation are overwritten only for this
                                            // draw and restored right after; EntToGraphics catches
                                            // its own exceptions, so the restore always runs.
                                            Color overRide = grandchild.Color;
                                            // An insert color with zero alpha means no override,
                                            // and the symbol's own color is kept.
                                            if (child.Color.A != 0)
                                                grandchild.Color = child.Color;
                                            // Text keeps its own orientation; other shapes take
                                            // the nested insert's orientation, which
                                            // SetTransformation applies in degrees.
                                            if (grandchild is Shape && !(grandchild is Text))
                                            {
                                                setOriantion = (Shape)grandchild;
                                                temp = setOriantion.Orientation;
                                                setOriantion.Orientation = childInsert.Orientation;
                                            }

                                            // The scales multiply, so outer 2 and nested 0.5 draw
                                            // at 1; the orientation is also passed in radians for
                                            // routines that rotate points through ToPoint.
                                            EntToGraphics(grandchild, (float)bInsert.ShapeScale * (float)childInsert.ShapeScale, childInsert.Orientation != 0 ? childInsert.Orientation * dtr : 0, child.Color);
                                            if (setOriantion != null)
                                                setOriantion.Orientation = temp;
                                            grandchild.Color = overRide;
                                            // TranslateTransform accumulates, so without this
                                            // reset each grandchild would also be shifted by the
                                            // offsets of the ones before it.
                                            g.ResetTransform();
                                        }
                                    }

                                }

                                // Every child, including the inserts handled above, is also passed
                                // to EntToGraphics, offset by the insert base point; EntToGraphics
                                // draws only the entity kinds it dispatches on.
                                g.TranslateTransform((float)bInsert.Basepoint.X * drawingScale, -(float)bInsert.Basepoint.Y * drawingScale);
                                EntToGraphics(child, (float)bInsert.ShapeScale);
                                g.ResetTransform();
                            }

                            // DrawProductInsert ends with ResetClip, so each product builds its
                            // clip afresh from blockClip rather than inheriting the previous
                            // product's clip.
                            foreach (var prod in prodInserts)
                            {
                                DrawProductInsert(prod, bInsert);
                            }

                        }

                        // Clearing blockClip stops a later insert without a clipping path from
                        // having its products intersected with this clip.
                        if (blockClip != null)
                        {
                            g.ResetClip();
                            blockClip = null;
                        }


                    }
                    else EntToGraphics(ent, 1);
                }
            }
            catch (Exception e)
            {
                // The message is not kept; the failure shows only as a count in FailedEntityMsg.
                string s = e.Message;
                AddEntToErrorLog(ent);
                // Resetting the flag, clip and transform keeps a failure partway through an insert
                // from affecting the next entity drawn on this surface.
                ScaleLineWeight = false;
                blockClip = null;
                if (g != null)
                {
                    g.ResetTransform();
                    g.ResetClip();
                }
            }
        }


        public ToGDI()
        {

        }

        /// <summary>
        /// Returns the symbol's entities in paint order: images, then filled closed polylines,
        /// rectangles and arcs sorted by ZDepth, then all remaining entities, splines and product
        /// inserts, with text last so it paints over the rest.
        /// </summary>
        private List<Entity> OrderSymbolEntities(IList<Entity> symbol)
        {
            var images = symbol.OfType<ImageFrame>().ToList();
            var text = symbol.OfType<Text>().ToList();
            var splines = symbol.OfType<Spline>().ToList();
            var prodInserts = symbol.OfType<ProductInsert>().ToList();

            // Except yields distinct elements, so an entity listed twice in the symbol appears
            // only once in rest.
            var rest = symbol.Except(images).Except(text).Except(splines).Except(prodInserts).ToList();


            // WipeOuts of whatever shape 
            var orderedShapes = new List<Entity>();
            // Only filled shapes take part; open or unfilled ones stay in rest and keep their
            // original order.
            foreach (Entity ent in rest)
            {
                var p = ent as Polyline;
                if (p != null && p.Closed && p.Fill.hasFill)
                {
                    // Wipeout-colored and fully empty fills go to the front so they paint before
                    // opaque fills; the ZDepth sort below is stable, so this placement decides
                    // order only among shapes of equal depth.
                    if (p.Fill.Solid == WipeOutColor || IsEmptyColor(p.Fill.Solid)) orderedShapes.Insert(0,ent);
                    else orderedShapes.Add(ent);
                }
                else
                {
                    // This Rectangle is the project entity type, not System.Drawing.Rectangle,
                    // because the enclosing namespace takes precedence over the using directive.
                    var r = ent as Rectangle;
                    if (r != null && r.Fill.hasFill)
                    {
                        if (r.Fill.Solid == WipeOutColor || IsEmptyColor(r.Fill.Solid)) orderedShapes.Insert(0,ent);
                        else orderedShapes.Add(ent);
                    }
                    else
                    {
                        var a = ent as Arc;
                        if (a != null && a.Fill.hasFill)
                        {
                            if (a.Fill.Solid == WipeOutColor || IsEmptyColor(a.Fill.Solid)) orderedShapes.Insert(0,ent);
                            else orderedShapes.Add(ent);
                        }
                    }
                }
            }

            // Removing the sorted shapes keeps them from being drawn a second time as part of
            // rest.
            rest = rest.Except(orderedShapes).ToList();

            var allEntities = new List<Entity>();
            allEntities.AddRange(images);
            allEntities.AddRange(orderedShapes.OrderBy(x=>x.ZDepth()));
            allEntities.AddRange(rest);
            allEntities.AddRange(splines);
            allEntities.AddRange(prodInserts);
            allEntities.AddRange(text);

            return allEntities;
        }

        /// <summary>
        /// True only for transparent black, which is also the ARGB value of a default Color.
        /// </summary>
        bool IsEmptyColor(Color c)
        {
            if (c.A == 0 && c.R == 0 && c.G == 0 && c.B == 0) return true;
            return false;
        }

        /// <summary>
        /// Applies the combined clip and paints the product's wipeout first, then its symbol
        /// entities and visible attributes. Each of these is offset by the block base point plus
        /// the product base point scaled by the block ShapeScale.
        /// </summary>
        private void DrawProductInsert(ProductInsert prod, BlockInsert insert)
        {
            if (prod.ClippingPath != null)
            {
                Region prodClip = new Region();
                prodClip.MakeEmpty();
                GraphicsPath rect = new GraphicsPath();
                // Clip vertices are scaled by block and product scale together but not rotated,
                // and ToPoint flips their y against pageHeight.
                for (int i = 0; i < prod.ClippingPath.Vertices.Length - 1; i++)
                    rect.AddLine(ToPoint(prod.ClippingPath.Vertices[i], (float)insert.ShapeScale * (float)prod.ShapeScale, 0), ToPoint(prod.ClippingPath.Vertices[i + 1], (float)insert.ShapeScale * (float)prod.ShapeScale, 0));
                rect.CloseFigure();
                prodClip.Union(rect);


                // The product clip is moved by the block base point only. The intersect runs after
                // TranslateClip, so blockClip itself is not shifted, and product content stays
                // inside both outlines.
                if (blockClip != null)
                {
                    g.SetClip(prodClip, CombineMode.Replace);
                    g.TranslateClip((float)insert.Basepoint.X * drawingScale, -(float)insert.Basepoint.Y * drawingScale);
                    g.SetClip(blockClip, CombineMode.Intersect);
                }
                else
                {
                    g.SetClip(prodClip, CombineMode.Replace);
                    g.TranslateClip((float)insert.Basepoint.X * drawingScale, -(float)insert.Basepoint.Y * drawingScale);
                }
            }
            else if (blockClip != null) g.SetClip(blockClip, CombineMode.Replace);

            // The wipeout is painted before the symbol, so it hides block content beneath the
            // product but not the product itself.
            DrawBlockWipeOut(prod, insert);

            // Layout symbols get print-scaled line weights for the whole product; the flag is
            // cleared again before returning.
            if (prod.BlockReference != null && prod.BlockReference.IsLayoutSymbol)
            {
                ScaleLineWeight = true;
            }

            if (prod.BlockReference != null && prod.BlockReference.Symbol != null)
            foreach (Entity ent in OrderSymbolEntities(prod.BlockReference.Symbol))
            {
                g.TranslateTransform((float)insert.Basepoint.X * drawingScale, -(float)insert.Basepoint.Y * drawingScale);
                g.TranslateTransform((float)(prod.Basepoint.X * drawingScale * insert.ShapeScale), -(float)(prod.Basepoint.Y * drawingScale * insert.ShapeScale));

                // The deep copy takes the color and orientation changes, so the shared symbol
                // stays untouched.
                var newEnt = ent.DeepCopy();
                if (prod.Color.A != 0)
                    newEnt.Color = prod.Color;
                if (ent is Shape)
                    ((Shape)newEnt).Orientation += prod.Orientation;

                EntToGraphics(newEnt, insert.ShapeScale * prod.ShapeScale, prod.Orientation != 0 ? prod.Orientation * dtr : 0, prod.Color);
                g.ResetTransform();
            }

            // Attributes are placed with the same two translations as the symbol entities and
            // scaled by the block and product scales multiplied together.
            foreach (BlockAttribute attribute in prod.Attributes.Values)
            {
                g.TranslateTransform((float)insert.Basepoint.X * drawingScale, -(float)insert.Basepoint.Y * drawingScale);
                g.TranslateTransform((float)(prod.Basepoint.X * drawingScale * insert.ShapeScale), -(float)(prod.Basepoint.Y * drawingScale * insert.ShapeScale));
                AttributeToGraphics(attribute, (float)insert.ShapeScale * (float)prod.ShapeScale, prod.Color);
                g.ResetTransform();
            }

            ScaleLineWeight = false;

            // Whatever is drawn after the product is unclipped unless it sets its own clip.
            g.ResetClip();
        }

        /// <summary>
        /// Looks up this insert's product in the project schedule by ID. Only when that product has
        /// UseWipeoutPlan set does it paint the first transparent-filled rectangle or arc of the
        /// symbol as a solid WipeOutColor shape.
        /// </summary>
        private void DrawBlockWipeOut(ProductInsert bd, BlockInsert insert)
        {

            Product p = Project.Project.Instance.ProductSchedule.GetProduct(bd.ProductID);
            if (p != null && p.UseWipeoutPlan)
            {
                // Starts from an identity transform, so translations left by the caller cannot
                // shift the wipeout.
                g.ResetTransform();
                //draw block wipe out
                if (bd.BlockReference != null && bd.BlockReference.Symbol != null)
                {
                    Shape wipeOutShape = null;
                    foreach (Entity ent in bd.BlockReference.Symbol)
                    {
                        // Exact type match: subclasses of Rectangle are skipped, while any Arc,
                        // subclass or not, is accepted.
                        if (ent.GetType() == typeof(Rectangle))
                        {
                            Rectangle rect = (Rectangle)ent;
                            // A zero-alpha fill color marks the shape as the wipeout outline; the
                            // first match ends the search.
                            if (rect.Fill.Solid.A == 0)
                            {
                                wipeOutShape = (Rectangle)rect.DeepCopy();
                                break;
                            }
                        }
                        else if (ent is Arc)
                        {
                            Arc arc = (Arc)ent;
                            if (arc.Fill.Solid.A == 0)
                            {
                                wipeOutShape = (Arc)arc.DeepCopy();
                                break;
                            }
                        }
                    }

                    if (wipeOutShape != null)
                    {
                        wipeOutShape.Color = WipeOutColor;
                        wipeOutShape.Fill = new FillStyle(true, WipeOutColor);

                        g.TranslateTransform((float)insert.Basepoint.X * drawingScale, -(float)insert.Basepoint.Y * drawingScale);
                        g.TranslateTransform((float)(bd.Basepoint.X * drawingScale * insert.ShapeScale), -(float)(bd.Basepoint.Y * drawingScale * insert.ShapeScale));

                        // The copy is turned about the origin by the product orientation;
                        // EntToGraphics then receives the copy's own orientation in radians.
                        wipeOutShape.Rotate(new Vector3(), bd.Orientation);

                        EntToGraphics(wipeOutShape, (float)bd.ShapeScale * (float)insert.ShapeScale, wipeOutShape.Orientation != 0 ? wipeOutShape.Orientation * dtr : 0);

                        g.ResetTransform();
                    }
                }
            }
        }

        
        


        protected void BlockDefToGraphics(BlockDefinition ent, double blockScale)
        {
        }

        /// <summary>
        /// Fills first when the polyline has a fill, then strokes the connected outline. Vertices
        /// go through ToPoint with the block scale and rotation, so the rotation here is in radians
        /// about the model origin.
        /// </summary>
        protected void PolyLineToGraphics(Polyline ent, double blockScale, double rotation = 0, Color? overRide = null)
        {
            // A polyline with one vertex or none draws nothing.
            if (ent.Vertices.Length > 1)
            {
                int i = 0;
                PointF[] lines = new PointF[ent.Vertices.Length];
                foreach (Vector3 vert in ent.Vertices)
                {
                    lines[i] = ToPoint(new Vector3(vert.X , vert.Y, vert.Z), blockScale, rotation);
                    i++;
                }

                // A closed polyline gets its first point repeated so that DrawLines strokes the
                // closing edge; a list whose ends already match is left as it is. A closed
                // polyline with two vertices gets no closing point.
                if (ent.Closed && ent.Vertices.Length > 2 && lines[0] != lines[lines.Length-1])
                {
                    var l = new List<PointF>();
                    l.AddRange(lines);
                    l.Add(lines[0]);
                    lines = l.ToArray();
                }

                // CreatePen drops the alpha of the entity color, so strokes are always opaque.
                Pen p = CreatePen(ent.Color, lineScale(blockScale,ent.Style.Thickness));

                // Square caps extend thick lines past their end points instead of stopping flat at
                // them.
                if (ent.Style.Thickness > 1)
                {
                    p.SetLineCap( System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, DashCap.Flat);
                }

                p.DashStyle = ToDashPattern(ent.Style.Style);

                // The arrow is sized from 0.15 model units at this scale: at 96 DPI and scale 1
                // that is 14.4 pixels, giving an arrow cap 28.8 wide and 43.2 high.
                PointF vector = ToPoint(new Vector3(.15, 0, 0), blockScale);
                AdjustableArrowCap arrow = new AdjustableArrowCap(2 * vector.X,3*vector.X, true);

                arrow.BaseCap = System.Drawing.Drawing2D.LineCap.Round;
                arrow.StrokeJoin = LineJoin.Bevel;

                if (ent.StartCap.Style == LineCap.CapStyle.Arrow)
                {
                    p.CustomStartCap = arrow;
                }
                if (ent.EndCap.Style == LineCap.CapStyle.Arrow)
                {
                    p.CustomEndCap = arrow;
                }

                // An override with visible alpha replaces the fill's RGB but keeps the fill's own
                // alpha; a fill with zero alpha and no override is painted in WipeOutColor.
                if (ent.Fill.hasFill)
                {
                    Brush bruh = new SolidBrush(Color.FromArgb(ent.Fill.Solid.A,ent.Fill.Solid.R, ent.Fill.Solid.G, ent.Fill.Solid.B));
                    if (overRide!=null && overRide.Value.A>0) {
                        Color temp = overRide.Value;
                        bruh = new SolidBrush(Color.FromArgb(ent.Fill.Solid.A,temp.R, temp.G, temp.B));
                    }
                    else if(ent.Fill.Solid.A == 0) bruh = new SolidBrush(WipeOutColor);

                    // The fill is painted first so the outline drawn afterwards stays visible on
                    // top.
                    g.FillPolygon(bruh, lines);
                    bruh.Dispose();

                }

                g.DrawLines(p, lines);

                p.Dispose();
            }
        }

        /// <summary>
        /// Turns a thickness in points into a pen width in pixels. A thickness of 1 or less gives a
        /// 1 pixel line. Otherwise, at 96 DPI, thickness 3 gives 96/72 × 3 = 4 pixels, further
        /// multiplied by the print multiplier, and by a block scale below 0.99, when
        /// ScaleLineWeight is set.
        /// </summary>
        private float lineScale(double blockScale, int thickness)
        {
            
            if (thickness > 1)
            {
                float gScale = g.DpiX / 72;
                if (ScaleLineWeight)
                {
                    if (blockScale < .99)
                        return gScale * (float)blockScale * (float)thickness * Project.Project.Instance.settings.User.PrintThicknessMultiplier;
                    else
                        return gScale * (float)thickness * Project.Project.Instance.settings.User.PrintThicknessMultiplier;
                }
                else
                {
                    return gScale * thickness;
                }
            }else return 1;

           

        }

        /// <summary>
        /// Spline points are stored in consecutive groups of four: start, two control points, end.
        /// Without breaks each group is drawn as one cubic Bezier; with breaks the curve is sampled
        /// by ParametricSpline and drawn as polylines with gaps.
        /// </summary>
        protected void SplineToGraphics(Spline ent, double blockScale)
        {
            int i = 0;
            PointF[] lines = new PointF[ent.CombinedKnotsCps.Length];
            foreach (Vector3 vert in ent.CombinedKnotsCps)
            {
                lines[i] = ToPoint(new Vector3(vert.X, vert.Y, vert.Z), blockScale);
                i++;
            }

            // Spline line weights always use print scaling; the flag is restored at once so other
            // entities are unaffected.
            ScaleLineWeight = true;
            // Unlike CreatePen, this pen keeps the alpha of the color.
            Pen p = new Pen(ent.Color, lineScale(blockScale, ent.Style.Thickness));
            ScaleLineWeight = false;


            p.DashStyle = ToDashPattern(ent.Style.Style);


            PointF vector = ToPoint(new Vector3(.15, 0, 0), blockScale);
            AdjustableArrowCap arrow = new AdjustableArrowCap(2 * vector.X, 3 * vector.X, true);

            arrow.BaseCap = System.Drawing.Drawing2D.LineCap.Round;
            arrow.StrokeJoin = LineJoin.Bevel;

            if (ent.StartCap.Style == LineCap.CapStyle.Arrow)
            {
                p.CustomStartCap = arrow;
            }
            if (ent.EndCap.Style == LineCap.CapStyle.Arrow)
            {
                p.CustomEndCap = arrow;
            }

            if (ent.Breaks == null || ent.Breaks.Count == 0)
            {
                // With a point count that is not a multiple of four, the last group reads past the
                // array, and EntToGraphics logs the spline as failed.
                for (i = 0; i < lines.Length; i += 4)
                {
                    g.DrawBezier(p,
                        lines[i],
                        lines[i + 1],
                        lines[i + 2],
                        lines[i + 3]
                        );
                }
            }
            else
            {

                var splines = ParametricSpline(ent.CombinedKnotsCps, ent.Breaks);

                foreach (Vector3[] spline in splines)
                {
                    PointF[] linePoints = new PointF[spline.Length];
                    i = 0;
                    foreach (Vector3 vert in spline)
                    {
                        linePoints[i] = ToPoint(vert, blockScale);
                        i++;
                    }

                    if (linePoints.Length > 1)
                    {
                        g.DrawLines(p, linePoints);
                    }
                }

            }

            g.ResetTransform();

            p.Dispose();

        }

        /// <summary>
        /// Samples each four-point group as a cubic Bezier at 100 steps and splits the samples into
        /// separate runs, switching drawing off and on at break boundaries.
        /// </summary>
        protected List<Vector3[]> ParametricSpline(Vector3[] knotsAndCps, List<LineBreak> breaks)
        {
            List<int> b = new List<int>();

            if (breaks != null)
            {
                foreach (LineBreak lb in breaks)
                {
                    // Each break becomes a start and an end sample index at 100 samples per
                    // segment. Segment 1, Time 0.5 and Width 0.2 give 150 − 10 = 140 and 160, so
                    // samples 40 to 59 of the second segment are left out.
                    b.Add((int)((lb.Segment + lb.Time) * 100 - lb.Width * 100 / 2));
                    b.Add((int)((lb.Segment + lb.Time) * 100 + lb.Width * 100 / 2));
                }
            }

            List<Vector3[]> splines = new List<Vector3[]>();
            List<Vector3> newSpline = new List<Vector3>();

            bool drawing = true;

            int b_i = 0;
            // A point list whose length is not a multiple of four returns no runs at all.
            if (knotsAndCps.Length % 4 == 0)
            {
                int seg = 0;
                for (int i = 0; i < knotsAndCps.Length; i += 4)
                {
                    // The Bezier is sampled at t = 0, 0.01, ... 0.99, so each segment gives at
                    // most 100 points and t = 1 is never reached; the next segment's t = 0
                    // supplies that end point. A break is matched when its integer index equals
                    // seg * 100 plus the sample number exactly.
                    for (int step = 0; step < 100; step++)
                    {
                        double t = step / 100.0;

                        // b_i only advances on an exact match, so breaks must come in ascending
                        // order; an index that is never reached, such as a negative one, stops
                        // every later break from matching.
                        if (b_i < b.Count && b[b_i] == seg * 100 + step)
                        {
                            drawing = !drawing;
                            // Switching drawing off closes the current run; a run with no points
                            // is dropped.
                            if (!drawing)
                            {
                                if (newSpline.Count > 0)
                                {
                                    splines.Add(newSpline.ToArray());
                                }
                                newSpline = new List<Vector3>();
                            }
                            b_i++;
                        }

                        if (drawing)
                        {
                            // Cubic Bernstein form: at t = 0 this is the first point, and the two
                            // middle terms weight the control points; z is dropped.
                            double x = (Math.Pow((1 - t), 3)) * (knotsAndCps[i].X) + (3 * Math.Pow((1 - t), 2) * t * knotsAndCps[i + 1].X) + (3 * (1 - t) * Math.Pow(t, 2) * knotsAndCps[i + 2].X) + (Math.Pow(t, 3) * (knotsAndCps[i + 3].X));
                            double y = (Math.Pow((1 - t), 3)) * (knotsAndCps[i].Y) + (3 * Math.Pow((1 - t), 2) * t * knotsAndCps[i + 1].Y) + (3 * (1 - t) * Math.Pow(t, 2) * knotsAndCps[i + 2].Y) + (Math.Pow(t, 3) * (knotsAndCps[i + 3].Y));

                            newSpline.Add(new Vector3(x, y, 0));

                        }
                    }
                    seg++;
                    if (newSpline.Count > 0)
                    {
                        splines.Add(newSpline.ToArray());
                    }
                }
            }

            return splines;
        }

        /// <summary>
        /// The width is in pixels; alpha is dropped, so the pen is fully opaque.
        /// </summary>
        private Pen CreatePen(Color c, float width)
        {
            return new Pen(Color.FromArgb(c.R, c.G, c.B), width);
        }

        /// <summary>
        /// Strokes/fills an Arc Shape
        /// </summary>
        protected void ArcToGraphics(Arc ent, double blockScale, Color? overRide)
        {
            // The transform puts the arc center at the origin, so the bounding rectangle is
            // centered on (0,0), and ShapeScale and Orientation are applied through the Graphics
            // matrix.
            SetTransformation(ent, blockScale);
            Pen p = CreatePen(ent.Color, lineScale(blockScale, ent.Style.Thickness));

            PointF loc = ToPoint(ent.Basepoint, blockScale);
            SizeF size = ToSize(ent.Radius * 2, ent.Radius * 2, blockScale);
            // Sizes are truncated to whole pixels; a radius under half a pixel gives zero and
            // skips drawing.
            System.Drawing.Rectangle arc = new System.Drawing.Rectangle((int)(-size.Width / 2f) , (int)(-size.Height / 2f), (int)size.Width , (int)size.Height);

            if (size.Width > 0 && size.Height > 0)
            {
                if (ent.Fill.hasFill)
                {
                    // Opaque fills are painted; a zero-alpha fill is painted as a wipeout only
                    // when DrawEmptyFillsAsWipeOut is set.
                    if (ent.Fill.Solid.A > 0)
                    {
                        Brush bruh = new SolidBrush(Color.FromArgb(ent.Fill.Solid.A,ent.Fill.Solid.R, ent.Fill.Solid.G, ent.Fill.Solid.B));
                        if (overRide!=null && overRide.Value.A > 0)
                        {
                            Color temp = overRide.Value;
                            bruh = new SolidBrush(Color.FromArgb(ent.Fill.Solid.A,temp.R, temp.G, temp.B));
                        }
                        g.FillEllipse(bruh, arc);
                        bruh.Dispose();
                    }
                    else if(ent.Fill.Solid.A == 0 && DrawEmptyFillsAsWipeOut)
                    {
                        Brush b = new SolidBrush(WipeOutColor);
                        g.FillEllipse(b, arc);
                        b.Dispose();
                    }
                }
                // GDI+ angles run clockwise on a y-down surface, so they are negated to go
                // counterclockwise. Start 30 and end 90 sweep −60 from −30; start 300 and end 30
                // wrap through zero and sweep −(360 − 300 + 30) = −90.
                if (ent.StartAngle < ent.EndAngle)
                    g.DrawArc(p, arc, (float)-ent.StartAngle, -(float)(ent.EndAngle - ent.StartAngle));
                else g.DrawArc(p, arc, (float)-ent.StartAngle, -(float)(360 - ent.StartAngle + ent.EndAngle));
            }

            p.Dispose();
            g.ResetTransform();
        }

        /// <summary>
        /// Strokes each arc of the cloud with one pen made from the cloud's color and thickness;
        /// the cloud's own vertices are not drawn.
        /// </summary>
        protected void CloudToGraphics(RevisionCloud rev, double blockScale)
        {
            if (rev.Cloud != null)
            {
                Pen p = CreatePen(rev.Color, lineScale(blockScale, rev.Style.Thickness));
                // Saving before the loop and restoring after each arc undoes that arc's
                // SetTransformation but keeps whatever transform was in place when the cloud was
                // entered.
                GraphicsState state = g.Save();
                foreach (Arc ent in rev.Cloud)
                {
                    SetTransformation(ent, blockScale);

                    PointF loc = ToPoint(ent.Basepoint, blockScale);
                    SizeF size = ToSize(ent.Radius * 2, ent.Radius * 2, blockScale);
                    System.Drawing.Rectangle arc = new System.Drawing.Rectangle((int)(-size.Width / 2f), (int)(-size.Height / 2f), (int)size.Width, (int)size.Height);

                    if (size.Width > 0 && size.Height > 0)
                    {
                        if (ent.StartAngle < ent.EndAngle)
                            g.DrawArc(p, arc, (float)-ent.StartAngle, -(float)(ent.EndAngle - ent.StartAngle));
                        else g.DrawArc(p, arc, (float)-ent.StartAngle, -(float)(360 - ent.StartAngle + ent.EndAngle));
                    }
                    g.Restore(state);
                    state = g.Save();
                }

                g.ResetTransform();
                p.Dispose();
            }
        }

        /// <summary>
        /// Draws each pattern member with the hatch pen: polylines map through ToPoint, arcs
        /// through SetTransformation, and any other member type is skipped.
        /// </summary>
        protected void HatchToGraphics(Hatch hatch, double blockScale)
        {
            if (hatch.Pattern != null)
            {
                Pen p = CreatePen(hatch.Color, lineScale(blockScale, hatch.Style.Thickness));
                p.DashStyle = ToDashPattern(hatch.Style.Style);
                GraphicsState state = g.Save();
                foreach(Entity pattern in hatch.Pattern)
                {
                    if(pattern is Polyline)
                    {
                        Polyline poly = pattern as Polyline;
                        int i = 0;
                        PointF[] lines = new PointF[poly.Vertices.Length];
                        foreach (Vector3 vert in poly.Vertices)
                        {
                            lines[i] = ToPoint(new Vector3(vert.X, vert.Y, vert.Z), blockScale);
                            i++;
                        }

                        if (poly.Closed && poly.Vertices.Length > 2 && lines[0] != lines[lines.Length - 1])
                        {
                            var l = new List<PointF>();
                            l.AddRange(lines);
                            l.Add(lines[0]);
                            lines = l.ToArray();
                        }

                        if (poly.Fill.hasFill)
                        {
                            // Filled pattern polylines take the hatch color, not their own fill
                            // color.
                            Brush bruh = new SolidBrush(hatch.Color);

                            g.FillPolygon(bruh, lines);
                            bruh.Dispose();
                        }

                        g.DrawLines(p, lines);
                    }
                    else if(pattern is Arc)
                    {
                        Arc arcPattern = pattern as Arc;
                        SetTransformation(arcPattern, blockScale);

                        PointF loc = ToPoint(arcPattern.Basepoint, blockScale);
                        SizeF size = ToSize(arcPattern.Radius * 2, arcPattern.Radius * 2, blockScale);
                        System.Drawing.Rectangle arc = new System.Drawing.Rectangle((int)(-size.Width / 2f), (int)(-size.Height / 2f), (int)size.Width, (int)size.Height);

                        if (size.Width > 0 && size.Height > 0)
                        {
                            if (arcPattern.StartAngle < arcPattern.EndAngle)
                                g.DrawArc(p, arc, (float)-arcPattern.StartAngle, -(float)(arcPattern.EndAngle - arcPattern.StartAngle));
                            else g.DrawArc(p, arc, (float)-arcPattern.StartAngle, -(float)(360 - arcPattern.StartAngle + arcPattern.EndAngle));
                        }
                        // State is restored only after arcs, because polylines never change the
                        // transform.
                        g.Restore(state);
                        state = g.Save();
                    }
                }

                g.ResetTransform();
                p.Dispose();
            }
        }

        /// <summary>
        /// Draws the image stretched into a Width by Length box centered on the base point, but
        /// only after checking that Filename exists.
        /// </summary>
        protected void ImageFrameToGraphics(ImageFrame ent, double blockScale)
        {
            if (!String.IsNullOrWhiteSpace(ent.Filename) && File.Exists(ent.Filename))
            {
                SetTransformation(ent, blockScale);
                Pen p = new Pen(ent.Color, (float)ent.Style.Thickness);
                PointF loc = ToPoint(ent.Basepoint, blockScale);
                SizeF size = ToSize(ent.Width, ent.Length, blockScale);
                System.Drawing.Rectangle hole = new System.Drawing.Rectangle((int)(-size.Width / 2f), (int)(-size.Height / 2f), (int)size.Width, (int)size.Height);
                // The file checked is Filename, but the image loaded is GetActiveImagePath; if
                // that path cannot be read, the exception is caught in EntToGraphics and logged.
                // It is read as a managed file, which takes the path's separators as they are
                // (under Mono the image library would take a '\' path literally).
                System.Drawing.Image orgimage = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(ent.GetActiveImagePath)));

                // Fade scales the image's alpha by 1 − Fade, so Fade 0.25 draws the image at 75%
                // opacity.
                if (ent.Fade > 0)
                {
                    System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
                    System.Drawing.Imaging.ColorMatrix matrix =
                        new System.Drawing.Imaging.ColorMatrix(new float[][] {
                                    new float[]{1,0,0,0,0},
                            new float[]{0,1,0,0,0},
                            new float[]{0,0,1,0,0},
                            new float[]{0,0,0,(float)(1-ent.Fade),0},
                            new float[]{0,0,0,0,1}});
                    imageAttributes.SetColorMatrix(matrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);

                    g.DrawImage(orgimage, hole,
                      0, 0, orgimage.Width, orgimage.Height,
                      System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                }
                else
                {
                    g.DrawImage(orgimage, hole);
                }

                g.ResetTransform();
                orgimage.Dispose();
                p.Dispose();
            }

        }

        /// <summary>
        /// Converts a model point to surface pixels: scales by DPI and the given scale, turns
        /// counterclockwise by rotation radians about the model origin, then flips y against
        /// pageHeight. With no rotation, (2,1) at 96 DPI, scale 1 and page height 1000 gives (192,
        /// 904).
        /// </summary>
        protected PointF ToPoint(Vector3 basePoint, double scale, double rotation = 0)
        {
            float x;
            float y;
            // Angles under 0.001 radians in either direction count as zero, so the trigonometry is
            // skipped.
            if (rotation < .001 && rotation > -.001)
            {
                x = (float)(basePoint.X * drawingScale * scale);
                y = (float)(basePoint.Y * drawingScale * scale);
                return new PointF(x, pageHeight - y);
            }
            else
            {
                x = (float)((basePoint.X * drawingScale * scale) * Math.Cos(-rotation) + (basePoint.Y * drawingScale * scale) * Math.Sin(-rotation));
                y = (float)(-(basePoint.X * drawingScale * scale) * Math.Sin(-rotation) + (basePoint.Y * drawingScale * scale) * Math.Cos(-rotation));
                return new PointF(x, pageHeight - y);
            }
            
            
   
        }

        /// <summary>
        /// Each dimension is truncated to whole pixels: 1.3 units at 96 DPI gives 124.8, stored as
        /// 124.
        /// </summary>
        protected SizeF ToSize(double w, double h, double scale)
        {
            int width = (int)(w * drawingScale * scale);
            int height = (int)(h * drawingScale * scale);
            return new SizeF(width, height);
        }

        /// <summary>
        /// Only dashed and dash-dot map to GDI+ styles; every other style draws solid.
        /// </summary>
        protected DashStyle ToDashPattern(LineStyle.openGLStyles dash)
        {
            if (dash == LineStyle.openGLStyles.DASHDOT)
            {
                return DashStyle.DashDot;
            }
            else if (dash == LineStyle.openGLStyles.DASHED)
            {
                return DashStyle.Dash;
            }
            else
            {
                return DashStyle.Solid;
            }

        }

        /// <summary>
        /// Each call prepends to the current matrix, so points are first turned by −Orientation
        /// degrees, then scaled by ShapeScale, then moved to the base point with y flipped, and
        /// finally by any transform already set. The base point is scaled by blockScale but the
        /// shape's size is not, so callers scale sizes through ToSize.
        /// </summary>
        protected void SetTransformation(Shape ent, double blockScale = 1)
        {
            g.TranslateTransform((float)ent.Basepoint.X * drawingScale * (float)blockScale, pageHeight - (float)ent.Basepoint.Y * drawingScale * (float)blockScale);
            g.ScaleTransform((float)ent.ShapeScale, (float)ent.ShapeScale);
            // Negating the angle makes positive orientations turn counterclockwise on the y-down
            // surface.
            g.RotateTransform(-(float)ent.Orientation);
        }

        /// <summary>
        /// Builds a temporary Text from a visible attribute's value, font height, alignment,
        /// position and rotation and draws it like any other text; hidden attributes draw nothing.
        /// </summary>
        private void AttributeToGraphics(BlockAttribute attribute, double blockScale, Color blkColor)
        {
            if (attribute.Visible)
            {
                Text insertingAttribute = new Text(-1);
                insertingAttribute.Content = attribute.Value;
                insertingAttribute.IsScreenLocked = false;
                insertingAttribute.Font = new Font(FontFamily.GenericSansSerif, attribute.TextHeight);
                insertingAttribute.HasWipeout = attribute.Wipeout;
                insertingAttribute.HorizontalAlignment = attribute.HorizontalAlignment;
                insertingAttribute.VerticalAlignment = attribute.VerticalAlignment;
                insertingAttribute.Basepoint = attribute.Basepoint;
                insertingAttribute.Orientation = attribute.Orientation;
                TextToGraphics(insertingAttribute, blockScale);
            }
        }

        /// <summary>
        /// Draws the text at its base point through SetTransformation, optionally over a
        /// WipeOutColor erase box. When Width is set the text wraps in a box Width units wide;
        /// otherwise it is drawn from the origin with the chosen alignment.
        /// </summary>
        protected void TextToGraphics(Text ent, double blockScale)
        {
            SetTransformation(ent, blockScale);
            Pen p = new Pen(ent.Color, (float)ent.Style.Thickness);
            Brush t = new SolidBrush(ent.Color);
            Brush eraseBrush = new SolidBrush(WipeOutColor);
            StringFormat drawFormat = new StringFormat();

            if (ent.HorizontalAlignment == Text.HAlign.Right)
                drawFormat.Alignment = StringAlignment.Far;
            else if (ent.HorizontalAlignment == Text.HAlign.Center)
                drawFormat.Alignment = StringAlignment.Center;

            // A font size of 0.001 or less draws nothing and logs the text as failed.
            if (ent.Font.Size > .001)
            {
                float fontMultiplyer = GetTextHeight(ent.Font);

                // The size is multiplied by GetTextHeight's factor, 72 and the block scale: size
                // 0.1, factor 1.14 and scale 1 give about 8.2.
                Font f = new Font(ent.Font.FontFamily, ent.Font.Size * fontMultiplyer * 72 * (float)blockScale, ent.Font.Style);

                Rectangle stringBounds = ent.GetBounds();
                // The model bounds are scaled to pixels about their own base point, so only their
                // width and length are used below.
                stringBounds.Scale(stringBounds.Basepoint, drawingScale * blockScale, drawingScale * blockScale);

                SizeF size = new SizeF((float)stringBounds.Width, (float)stringBounds.Length);

                float halfH = -size.Height / 2;
                float halfW = 0;

                // Offsets are measured from the base point at the transformed origin: center
                // alignment moves up by half the height, bottom by the full height less 1/32 of
                // it, and top not at all.
                if (ent.VerticalAlignment == Text.VAlign.Bottom)
                    halfH = -size.Height + .03125f * size.Height;
                else if (ent.VerticalAlignment == Text.VAlign.Top)
                    halfH = 0;

                if (ent.Width > 0)
                {
                    float eraseOffset=0;
                    // Right alignment moves the wrap box left by its full width and the erase box
                    // by the width of the text bounds; center alignment moves both by half.
                    if (ent.HorizontalAlignment == Text.HAlign.Right)
                    {
                        halfW = - (float)(ent.Width* drawingScale * blockScale);
                        eraseOffset=-(float)stringBounds.Width;
                    }
                    else if (ent.HorizontalAlignment == Text.HAlign.Center)
                    {
                        halfW = -(float)(ent.Width * drawingScale * blockScale / 2.0);
                        eraseOffset = -(float)(stringBounds.Width / 2.0);
                    }

                    RectangleF textRectangle = new RectangleF(halfW, halfH, (float)(ent.Width * drawingScale * blockScale), size.Height);

                    if (ent.HasWipeout)
                    {
                        RectangleF eraseBox = new RectangleF(eraseOffset, halfH, (float)stringBounds.Width, size.Height);

                        g.FillRectangle(eraseBrush, eraseBox);
                    }

                    string lines = Project.Project.Instance.TextBoundsHelper.GetTextLines(ent);
                    g.DrawString(lines, f, t, textRectangle, drawFormat);
                }
                else
                {
                    if (ent.HasWipeout)
                    {
                        if (size.Width > 0 && size.Height > 0)
                        {
                            if (ent.HorizontalAlignment == Text.HAlign.Right)
                                halfW = -size.Width;
                            else if (ent.HorizontalAlignment == Text.HAlign.Center)
                                halfW = -size.Width / 2;

                            // The erase box is never wider than the measured string, so bounds
                            // larger than the drawn text do not erase beyond it.
                            SizeF textSize = g.MeasureString(ent.Content, f);

                            g.FillRectangle(eraseBrush, new System.Drawing.Rectangle((int)halfW, (int)halfH, (int)Math.Min(textSize.Width, size.Width), (int)size.Height));
                        }
                    }

                    string lines = Project.Project.Instance.TextBoundsHelper.GetTextLines(ent);
                    g.DrawString(lines, f, t, 0, halfH, drawFormat);
                }
            }
            else
            {
                AddEntToErrorLog(ent);
            }
            p.Dispose();
            t.Dispose();
            eraseBrush.Dispose();
            g.ResetTransform();
        }
        /// <summary>
        /// Estimates a text's bounds in model units using a Graphics from a 1×1 bitmap instead of a
        /// live surface, and returns a rectangle centered on the text's visual center.
        /// </summary>
        public static Rectangle MeasureString(Text ent, double blockScale = 1)
        {

            if (ent.Font.Size > .001)
            {
                using (Bitmap bmp = new Bitmap(1, 1))
                {
                    using (Graphics gfx = Graphics.FromImage(bmp))
                    {

                        SizeF size = new SizeF();
                        if (ent.Width > 0)
                        {
                            using (Font f = new Font(ent.Font.FontFamily, 48))
                            {
                                StringFormat sf = new StringFormat();
                                GraphicsPath gp = new GraphicsPath();
                                StringFormat strFormat = new StringFormat();
                                // For wrapped text, "M" at 48 points is measured both as a path
                                // and with MeasureString, and their height ratio times the font
                                // size gives multiplyFactor. Then curHeight = f.Height /
                                // multiplyFactor converts the wrap width to pixels and the
                                // measured width back to model units.
                                gp.AddString("M", ent.Font.FontFamily, (int)ent.Font.Style, gfx.DpiY * 48 / 72f, new PointF(), strFormat);
                                RectangleF rect = gp.GetBounds();
                                SizeF msrSize = gfx.MeasureString("M", f);
                                float multiplyFactor = ent.Font.Size * msrSize.Height / rect.Height;

                                double curHeight = f.Height / multiplyFactor;

                                var osize = gfx.MeasureString(ent.Content, f);
                                var sa = new SizeF((float)(ent.Width * curHeight), 100 * f.Height);
                                size = gfx.MeasureString(ent.Content, f, sa);
                                // The line count is the measured height divided by one line
                                // height, truncated, so 150 over 72.5 gives 2 lines.
                                int numLines = (int)(size.Height / f.Height);

                                size = new SizeF((float)(size.Width / curHeight), numLines * multiplyFactor);

                                strFormat.Dispose();
                                sf.Dispose();
                            }
                        }
                        else size = gfx.MeasureString(ent.Content, ent.Font);

                        double x = ent.Basepoint.X;
                        double y = ent.Basepoint.Y;

                        // The base point is moved to the box center: left-aligned text extends
                        // right, so x gains half the width; top-aligned text extends down, so y
                        // loses half the height.
                        if (ent.HorizontalAlignment == Text.HAlign.Left)
                            x += size.Width / 2;
                        else if (ent.HorizontalAlignment == Text.HAlign.Right)
                            x -= size.Width / 2;

                        if (ent.VerticalAlignment == Text.VAlign.Top)
                            y -= size.Height / 2;
                        else if (ent.VerticalAlignment == Text.VAlign.Bottom)
                            y += size.Height / 2;

                        return new Rectangle(-1, new Vector3(x, y, ent.Basepoint.Z), size.Width, size.Height);
                    }
                }
            }
            // A font size of 0.001 or below returns a rectangle made from the -1 argument alone,
            // with no position or size given here.
            return new Rectangle(-1);
        }

        /// <summary>
        /// Returns 0.8 times the ratio of the font's nominal size to the height of an "M" path at
        /// that size; a path 0.07 high at size 0.1 gives about 1.14.
        /// </summary>
        private float GetTextHeight(Font afont)
        {
            GraphicsPath gp = new GraphicsPath();
            System.Drawing.Point aPoint = new System.Drawing.Point(0, 0);
            System.Drawing.StringFormat strFormat = new StringFormat();
            // Switches the shared surface to inches for the measurement and back to the pixel
            // units EntityToGraphics set, before returning.
            g.PageUnit = GraphicsUnit.Inch;

            Font f = new Font(afont.FontFamily, afont.Size, afont.Style, GraphicsUnit.Inch);
            gp.AddString("M", afont.FontFamily, (int)afont.Style, afont.Size, aPoint, strFormat);
            RectangleF rect = gp.GetBounds();

            float multiplyFactor = afont.Size / rect.Height;

            g.PageUnit = GraphicsUnit.Pixel;

          // A zero-height path makes the ratio infinite, and Math.Min caps it at float.MaxValue.
          return Math.Min(float.MaxValue, multiplyFactor * .8f);
        }

        /// <summary>
        /// Picks the drawing routine by runtime type, tested in order: revision clouds and hatches
        /// are checked before plain polylines, and other types draw nothing. Rotation reaches only
        /// polylines, and the color override only polylines, rectangles and arcs. Any exception is
        /// swallowed and counted, so callers go on with the next entity.
        /// </summary>
        protected void EntToGraphics(Entity ent, double blockScale, double rotation = 0, Color? colorOverride = null)
        {
            if (ent != null)
            {
                try
                {
                    if (ent is Polyline)
                    {
                        RevisionCloud cloud = ent as RevisionCloud;
                        if (cloud == null)
                        {
                            Hatch hatch = ent as Hatch;
                            if (hatch == null)
                            {
                                PolyLineToGraphics((Polyline)ent, blockScale,   rotation,colorOverride);
                            }
                            else HatchToGraphics(hatch, blockScale);
                        }
                        else CloudToGraphics(cloud, blockScale);
                    }
                    else if (ent is Text)
                    {
                        TextToGraphics((Text)ent, blockScale);
                    }
                    else if (ent is ImageFrame)
                    {
                        ImageFrameToGraphics((ImageFrame)ent, blockScale);
                    }
                    else if (ent is IXRARIX.BaseDesigner.Drawing.Rectangle)
                    {
                        RectangleToGraphics((Rectangle)ent, blockScale, colorOverride);
                    }
                    else if (ent is Arc)
                    {
                        ArcToGraphics((Arc)ent, blockScale, colorOverride);
                    }
                    else if (ent is Spline)
                    {
                        SplineToGraphics((Spline)ent, blockScale);
                    }
                }
                catch
                {
                    AddEntToErrorLog(ent);
                }
            }
        }

        /// <summary>
        /// Failure counts keyed by the exact runtime type of each failed entity; read by HasErrors
        /// and FailedEntityMsg.
        /// </summary>
        private Dictionary<Type, int> FailedEnts = new Dictionary<Type, int>();
        private void AddEntToErrorLog(Entity ent)
        {
            if (FailedEnts.ContainsKey(ent.GetType()))
            {
                FailedEnts[ent.GetType()] += 1;
            }
            else
            {
                FailedEnts[ent.GetType()] = 1;

            }
        }



        /// <summary>
        /// Draws the rectangle centered on its base point through SetTransformation. Opaque fills
        /// are filled and outlined, zero-alpha fills are filled with WipeOutColor only when
        /// DrawEmptyFillsAsWipeOut is set and get no outline, and unfilled rectangles are only
        /// outlined.
        /// </summary>
        protected void RectangleToGraphics(IXRARIX.BaseDesigner.Drawing.Rectangle ent, double blockScale, Color? overRide = null)
        {
            SetTransformation(ent, blockScale);
            Pen p = CreatePen(ent.Color, lineScale(blockScale, ent.Style.Thickness));

            PointF loc = ToPoint(ent.Basepoint, blockScale);
            SizeF s = ToSize(ent.Width, ent.Length, blockScale);
            System.Drawing.Rectangle r = new System.Drawing.Rectangle((int)(-s.Width / 2f), -(int)(s.Height / 2f), (int)s.Width, (int)s.Height);
            if (ent.Fill.hasFill)
            {
                if (ent.Fill.Solid.A > 0)
                {
                    Brush b = new SolidBrush(ent.Fill.Solid);
                    // An override keeps the fill's alpha and takes its RGB, as it does for arcs
                    // and polylines.
                    if (overRide != null && overRide.Value.A > 0)
                    {
                        Color temp = overRide.Value;
                        b = new SolidBrush(Color.FromArgb(ent.Fill.Solid.A,temp.R, temp.G, temp.B));
                    }
                    g.FillRectangle(b, r);
                    g.DrawRectangle(p, r);
                    b.Dispose();
                }
                else if (ent.Fill.Solid.A == 0 && DrawEmptyFillsAsWipeOut)
                {
                    Brush b = new SolidBrush(WipeOutColor);
                    g.FillRectangle(b, r);
                    b.Dispose();
                }
            }
            else
            {
                g.DrawRectangle(p, r);

            }
            g.ResetTransform();
            p.Dispose();
        }
    }
}
