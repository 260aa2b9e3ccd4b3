/*
 * Holds a reusable block: an array of entities in local coordinates plus named attributes, which
 * BlockInsert places in a drawing. GetBounds walks the entities, applies optional color and layer
 * filters, grows an extent from each supported shape type and recurses into nested inserts, then
 * stores the box in the bounds field before returning Bounds. DetermineLabelLocationOnBounds
 * depends on that stored box. Move, Scale and Rotate are empty, so the definition itself is never
 * transformed. DeepCopy, TotalEntityCount and MostCommonBlockColor give an independent copy, a
 * capped size measure and a dominant color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;


namespace IXRARIX.BaseDesigner.Drawing
{
    public class BlockDefinition : Shape
    {
        /// <summary>
        /// The block's entities, which may be null or empty; GetBounds treats both cases as a
        /// zero-size box at the origin.
        /// </summary>
        public Entity[] Symbol;
        /// <summary>
        /// Attribute entries; DeepCopy stores the copies under each attribute's Label.
        /// </summary>
        public Dictionary<string, BlockAttribute> Attributes;
        public bool IsLayoutSymbol;

        public BlockDefinition(int id, Entity[] symbol) : base(id)
        {
            Symbol = symbol;
            Attributes = new Dictionary<string, BlockAttribute>();
        }

        public BlockDefinition(int id) : base(id)
        {
            Symbol = null;
            Attributes = new Dictionary<string, BlockAttribute>();
        }

        /// <summary>
        /// The given dictionary is used as is. A null argument leaves Attributes null, which
        /// DeepCopy and GetBoundsWithAttributes both check for.
        /// </summary>
        public BlockDefinition(int id, Entity[] symbol, Dictionary<string,BlockAttribute> attributes) : base(id)
        {
            Symbol = symbol;
            Attributes = attributes;
        }

        /// <summary>
        /// Shares bd's Symbol array and Attributes dictionary rather than copying them, so a change
        /// made through either definition shows in both; DeepCopy gives an independent copy.
        /// </summary>
        public BlockDefinition(int id, BlockDefinition bd) : base(id)
        {
            Symbol = bd.Symbol;
            Attributes = bd.Attributes;
        }

        //For XmlSerializer//
        private BlockDefinition() : base() { }

        /// <summary>
        /// Left empty so that moving, scaling or rotating a definition never alters its Symbol;
        /// placement comes from each BlockInsert's Basepoint, ShapeScale and Orientation.
        /// </summary>
        public override void Move(Vector3 distance)
        {
        }

        public override void Scale(Vector3 basepoint, double xScale, double yScale)
        {
        }

        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
        }

        public override Entity DeepCopy()
        {
            // MemberwiseClone copies every field, including IsLayoutSymbol. The steps below then
            // replace both collections, so the copy shares neither one with this definition.
            BlockDefinition retVal = (BlockDefinition)this.MemberwiseClone();
            if (this.Attributes != null)
            {
                retVal.Attributes = new Dictionary<string, BlockAttribute>(this.Attributes);
                // The values are copied into an array before the loop writes to the dictionary, so
                // the writes do not modify a collection that is being enumerated.
                BlockAttribute[] keys = retVal.Attributes.Values.ToArray();
                for (int i = 0; i < keys.Length; i++)
                {
                    // Each copy is stored under its Label, so a shared instance is replaced only
                    // where its key equals that Label.
                    retVal.Attributes[keys[i].Label] = keys[i].DeepCopy();
                }
            }

            if (this.Symbol != null)
            {
                retVal.Symbol = new Entity[this.Symbol.Length];
                for (int i = 0; i < this.Symbol.Length; i++)
                {
                    // Null slots stay null, so the indexes line up with the source array.
                    if (this.Symbol[i] == null)
                    {
                        retVal.Symbol[i] = null;
                    }
                    else
                    {
                        retVal.Symbol[i] = this.Symbol[i].DeepCopy();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Compares the four ARGB channels instead of using Color equality, which also compares
        /// name and known-color state; a named color therefore matches an ARGB color of the same
        /// value. Symbol must not be null here.
        /// </summary>
        public bool HasColor(System.Drawing.Color c)
        {
            foreach(Entity e in Symbol)
            {
                if(e.Color.A == c.A && e.Color.R == c.R && e.Color.G == c.G && e.Color.B == c.B)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Requires a non-null Symbol and checks only the direct entries, not nested blocks.
        /// </summary>
        public bool HasLayer(int layer)
        {
            foreach (Entity e in Symbol)
            {
                if(e.Layer == layer)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds an axis-aligned box over the entries that pass the filters, where a null filter
        /// matches everything. IgnoreText drops Text entries and ProductInsert attribute text.
        /// ignoreClipping makes nested inserts use their definition even when a ClippingPath is
        /// set.
        /// </summary>
        public Rectangle GetBounds(bool IgnoreText = false, Color? filterColor = null, int? filterLayer = null, bool ignoreClipping = false)
        {
            if(this.Symbol == null)
            {
                // A null Symbol and an empty Symbol both give a zero-size box at the origin.
                bounds = new Rectangle(this.ID, new Vector3(), 0, 0);
                
                return this.Bounds;
            }
            else if(this.Symbol.Length == 0)
            {
                bounds = new Rectangle(this.ID, new Vector3(), 0, 0);
                return this.Bounds;
            }

            // max starts at the largest double and keeps the smallest X and Y seen, while min
            // starts at the smallest double and keeps the largest; the names are the reverse of
            // what the variables hold throughout.
            Vector3 max = new Vector3(double.MaxValue,double.MaxValue,0);
            Vector3 min = new Vector3(double.MinValue, double.MinValue, 0);
            // filterCol is read only when filterColor has a value, so its initial Blue never
            // filters anything.
            Color filterCol = Color.Blue;
            if(filterColor.HasValue)
            {
                filterCol = filterColor.Value;
            }

            for(int i = 0; i < this.Symbol.Length;i++)
            {
                // The color filter compares the ARGB channels one at a time and skips the entry on
                // the first mismatch.
                if(filterColor.HasValue)
                {
                    if(this.Symbol[i].Color.A != filterCol.A)
                    {
                        continue;
                    }
                    if(this.Symbol[i].Color.R != filterCol.R)
                    {
                        continue;
                    }
                    if (this.Symbol[i].Color.G != filterCol.G)
                    {
                        continue;
                    }
                    if (this.Symbol[i].Color.B != filterCol.B)
                    {
                        continue;
                    }
                }
                if (!filterLayer.HasValue || this.Symbol[i].Layer == filterLayer.Value)
                {
                    if (this.Symbol[i] is Polyline)
                    {
                        //Polylines//
                        Vector3[] vertices = (this.Symbol[i] as Polyline).Vertices;
                        for (int j = 0; j < vertices.Length; j++)
                        {
                            if (vertices[j].X < max.X)
                                max.X = vertices[j].X;
                            if (vertices[j].Y < max.Y)
                                max.Y = vertices[j].Y;
                            if (vertices[j].X > min.X)
                                min.X = vertices[j].X;
                            if (vertices[j].Y > min.Y)
                                min.Y = vertices[j].Y;
                        }
                    }
                    else if (this.Symbol[i] is Text)
                    {
                        // When IgnoreText is true, Text adds nothing, and a null box from
                        // Text.GetBounds also adds nothing.
                        if ((this.Symbol[i] is Text) && !IgnoreText)
                        {
                            Rectangle shapeRect = (this.Symbol[i] as Text).GetBounds(true);
                            if (shapeRect != null)
                            {
                                Vector3[] vertices = shapeRect.GetVertices();
                                for (int j = 0; j < vertices.Length; j++)
                                {
                                    if (vertices[j].X < max.X)
                                        max.X = vertices[j].X;
                                    if (vertices[j].Y < max.Y)
                                        max.Y = vertices[j].Y;
                                    if (vertices[j].X > min.X)
                                        min.X = vertices[j].X;
                                    if (vertices[j].Y > min.Y)
                                        min.Y = vertices[j].Y;
                                }
                            }
                        }
                    }
                    else if (this.Symbol[i] is Rectangle)
                    {
                        Rectangle subRect = this.Symbol[i] as Rectangle;
                        if (subRect != null)
                        {
                            Vector3[] vertices = subRect.GetVertices();
                            for (int j = 0; j < vertices.Length; j++)
                            {
                                if (vertices[j].X < max.X)
                                    max.X = vertices[j].X;
                                if (vertices[j].Y < max.Y)
                                    max.Y = vertices[j].Y;
                                if (vertices[j].X > min.X)
                                    min.X = vertices[j].X;
                                if (vertices[j].Y > min.Y)
                                    min.Y = vertices[j].Y;
                            }
                        }
                    }
                    else if (this.Symbol[i] is PanelLoc)
                    {
                        Vector3[] vertices = (this.Symbol[i] as PanelLoc).GetVertices();
                        for (int j = 0; j < vertices.Length; j++)
                        {
                            if (vertices[j].X < max.X)
                                max.X = vertices[j].X;
                            if (vertices[j].Y < max.Y)
                                max.Y = vertices[j].Y;
                            if (vertices[j].X > min.X)
                                min.X = vertices[j].X;
                            if (vertices[j].Y > min.Y)
                                min.Y = vertices[j].Y;
                        }
                    }
                    else if (this.Symbol[i] is Arc)
                    {
                        Arc arc = this.Symbol[i] as Arc;
                        // The extent follows the points returned by GetVertices(8), not an exact
                        // curve bound.
                        Vector3[] vertices = arc.GetVertices(8);
                        for (int j = 0; j < vertices.Length; j++)
                        {
                            if (vertices[j].X < max.X)
                                max.X = vertices[j].X;
                            if (vertices[j].Y < max.Y)
                                max.Y = vertices[j].Y;
                            if (vertices[j].X > min.X)
                                min.X = vertices[j].X;
                            if (vertices[j].Y > min.Y)
                                min.Y = vertices[j].Y;
                        }
                    }
                    else if (this.Symbol[i] is Spline)
                    {
                        Spline spl = this.Symbol[i] as Spline;
                        // Falls back to Knots when CombinedKnotsCps is null.
                        Vector3[] vertices = spl.CombinedKnotsCps ?? spl.Knots;
                        for (int j = 0; j < vertices.Length; j++)
                        {
                            if (vertices[j].X < max.X)
                                max.X = vertices[j].X;
                            if (vertices[j].Y < max.Y)
                                max.Y = vertices[j].Y;
                            if (vertices[j].X > min.X)
                                min.X = vertices[j].X;
                            if (vertices[j].Y > min.Y)
                                min.Y = vertices[j].Y;
                        }
                    }
                    else if (this.Symbol[i] is BlockInsert)
                    {
                        BlockInsert bi = this.Symbol[i] as BlockInsert;
                        // A clipping path takes priority over the referenced definition unless
                        // ignoreClipping is set. Its box is turned into corners from its center
                        // Basepoint and half its Width and Length.
                        if (bi.ClippingPath != null && !ignoreClipping)
                        {
                            Rectangle bounds = bi.ClippingPath.GetBounds();
                            if (bounds.Basepoint.X - (bounds.Width / 2) < max.X)
                                max.X = bounds.Basepoint.X - (bounds.Width / 2);
                            if (bounds.Basepoint.Y - (bounds.Length / 2) < max.Y)
                                max.Y = bounds.Basepoint.Y - (bounds.Length / 2);
                            if (bounds.Basepoint.X + (bounds.Width / 2) > min.X)
                                min.X = bounds.Basepoint.X + (bounds.Width / 2);
                            if (bounds.Basepoint.Y + (bounds.Length / 2) > min.Y)
                                min.Y = bounds.Basepoint.Y + (bounds.Length / 2);
                        }
                        else if (bi.BlockReference != null)
                        {
                            // Recurses with no filters, with text included and clipping honored,
                            // whatever this call's own arguments were; the filters therefore apply
                            // only to this block's direct entries.
                            Rectangle ins = bi.BlockReference.GetBounds(false, null, null, false);
                            // The nested box is moved by Basepoint times ShapeScale and then
                            // scaled about its own center; Orientation is not applied on this
                            // path.
                            ins.Move(bi.Basepoint * bi.ShapeScale);
                            ins.Scale(ins.Basepoint, bi.ShapeScale, bi.ShapeScale);

                            if (ins.Basepoint.X - (ins.Width / 2) < max.X)
                                max.X = ins.Basepoint.X - (ins.Width / 2);
                            if (ins.Basepoint.Y - (ins.Length / 2) < max.Y)
                                max.Y = ins.Basepoint.Y - (ins.Length / 2);
                            if (ins.Basepoint.X + (ins.Width / 2) > min.X)
                                min.X = ins.Basepoint.X + (ins.Width / 2);
                            if (ins.Basepoint.Y + (ins.Length / 2) > min.Y)
                                min.Y = ins.Basepoint.Y + (ins.Length / 2);

                            // ProductInsert entries also add their visible attribute text, offset
                            // by the nested box's center, unless IgnoreText is set.
                            ProductInsert pi = this.Symbol[i] as ProductInsert;
                            if (pi != null)
                            {
                                if (pi.Attributes != null)
                                {
                                    if (!IgnoreText)
                                    {
                                        foreach (BlockAttribute attribute in pi.Attributes.Values)
                                        {
                                            if (attribute.Visible)
                                            {
                                                Text attributeText = attribute.GetAttributeAsText();
                                                attributeText.Basepoint = attributeText.Basepoint + ins.Basepoint;
                                                Rectangle shapeRect = attributeText.GetBounds(true);
                                                if (shapeRect != null)
                                                {
                                                    Vector3[] vertices = shapeRect.GetVertices();
                                                    for (int j = 0; j < vertices.Length; j++)
                                                    {
                                                        if (vertices[j].X < max.X)
                                                            max.X = vertices[j].X;
                                                        if (vertices[j].Y < max.Y)
                                                            max.Y = vertices[j].Y;
                                                        if (vertices[j].X > min.X)
                                                            min.X = vertices[j].X;
                                                        if (vertices[j].Y > min.Y)
                                                            min.Y = vertices[j].Y;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A box is built when either extent is positive. For corners (0,0) and (4,2), max is
            // (0,0) and min is (4,2), giving Width 4, Length 2 and Basepoint (2,1). With nothing
            // collected the differences are negative, and a single point gives zero on both axes,
            // so both cases fall to the zero-size box at the origin.
            if ((min.X - max.X > 0) || (min.Y - max.Y > 0))
            {
                Rectangle bounds = new Rectangle(this.ID);
                bounds.Width = min.X - max.X;
                bounds.Length = min.Y - max.Y;
                bounds.Basepoint = new Vector3(max.X + (bounds.Width / 2), max.Y + (bounds.Length / 2), 0);

                // Storing the box in the field is what DetermineLabelLocationOnBounds relies on
                // when it reads Bounds after calling GetBounds.
                this.bounds = bounds;
            }
            else
            {
                bounds = new Rectangle(this.ID, new Vector3(), 0, 0);
            }

            return this.Bounds;
        }

        /// <summary>
        /// Grows the plain GetBounds box by the text of every attribute, visible or not, each
        /// converted with ID -1 at the origin. The result is a new Rectangle with ID -1, and the
        /// stored bounds stay as GetBounds left them. With Attributes null, the plain box is
        /// returned.
        /// </summary>
        public Rectangle GetBoundsWithAttributes()
        {
            Rectangle bounds = this.GetBounds();
            if ((bounds != null) && (this.Attributes != null))
            {
                // Seeds max with the lower-left corner and min with the upper-right corner,
                // following the naming used in GetBounds.
                Vector3 max = new Vector3(bounds.Basepoint.X - (bounds.Width / 2), bounds.Basepoint.Y - (bounds.Length / 2), 0);
                Vector3 min = new Vector3(bounds.Basepoint.X + (bounds.Width / 2), bounds.Basepoint.Y + (bounds.Length / 2), 0);

                foreach (BlockAttribute attribute in this.Attributes.Values)
                {
                    Text attributeText = BlockAttribute.ConvertAttribute(-1, attribute, new Vector3(0, 0, 0));
                    Rectangle shapeRect = attributeText.GetBounds(true);
                    if (shapeRect != null)
                    {
                        Vector3[] vertices = shapeRect.GetVertices();
                        for (int j = 0; j < vertices.Length; j++)
                        {
                            if (vertices[j].X < max.X)
                                max.X = vertices[j].X;
                            if (vertices[j].Y < max.Y)
                                max.Y = vertices[j].Y;
                            if (vertices[j].X > min.X)
                                min.X = vertices[j].X;
                            if (vertices[j].Y > min.Y)
                                min.Y = vertices[j].Y;
                        }
                    }
                }

                double width = min.X - max.X;
                double length = min.Y - max.Y;
                return new Rectangle(-1)
                {
                    Width = width,
                    Length = length,
                    Basepoint = new Vector3(max.X + (width / 2), max.Y + (length / 2), 0),
                };
            }

            return bounds;
        }

        /// <summary>
        /// Refreshes the bounds with GetBounds(true), so text is ignored. Top and Bottom sit 0.52
        /// of the box's length from its center, just past the edge at 0.5: for a box centered at
        /// (3,4) with Length 10, Top gives (3,9.2) and Bottom gives (3,-1.2). Any other position
        /// gives the center, and a null definition or Symbol gives the zero vector.
        /// </summary>
        public static Vector3 DetermineLabelLocationOnBounds(BlockAttribute.Position position, BlockDefinition blkDef)
        {
            Vector3 retVal = new Vector3();

            if (blkDef != null && blkDef.Symbol != null)
            {
                // This will set the blkDef.Bounds correctly;
                blkDef.GetBounds(true);

                if (blkDef.Bounds != null)
                {
                    switch (position)
                    {
                        case BlockAttribute.Position.Top:
                            retVal = new Vector3(blkDef.Bounds.Basepoint.X, blkDef.Bounds.Basepoint.Y + (blkDef.Bounds.Length * .52), 0);
                            break;
                        case BlockAttribute.Position.Bottom:
                            retVal = new Vector3(blkDef.Bounds.Basepoint.X, blkDef.Bounds.Basepoint.Y - (blkDef.Bounds.Length * .52), 0);
                            break;
                        default:
                            retVal = blkDef.Bounds.Basepoint;
                            break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Counts the direct entries, plus one per 1000 bytes of each ImageFrame's FileSize
        /// (integer division, so 2500 bytes adds 2 and 999 adds 0), plus the recursive count of
        /// each nested insert's definition. The method returns as soon as the running total passes
        /// maxCount, so a result above maxCount may be a partial total.
        /// </summary>
        public int TotalEntityCount(int maxCount)
        {
            int retVal = 0;
            if(this.Symbol != null)
            {
                retVal += this.Symbol.Length;
                if(retVal > maxCount)
                {
                    return retVal;
                }

                foreach(Entity ent in this.Symbol)
                {
                    if(ent is ImageFrame)
                    {
                        //For every 1K bytes, add count as a single entity //
                        int fileSize = (ent as ImageFrame).FileSize();
                        retVal += fileSize / 1000;
                    }
                    BlockInsert bi = ent as BlockInsert;
                    if(bi != null && bi.BlockReference != null)
                    {
                        // The full maxCount is passed down rather than the amount remaining; the
                        // check after the addition catches the overflow.
                        retVal += bi.BlockReference.TotalEntityCount(maxCount);
                        if(retVal > maxCount)
                        {
                            return retVal;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Picks the most frequent color among the direct entries. It skips AttributePoint entries
        /// and fully transparent colors, and also skips Text when skipText is set. Black is
        /// returned only for a null or empty Symbol; if every entry is skipped, FirstOrDefault
        /// yields default(Color), which is Color.Empty.
        /// </summary>
        public Color MostCommonBlockColor(bool skipText = false)
        {
            List<Color> colors = new List<Color>();
            Color color = Color.Black;
            if(this.Symbol != null && this.Symbol.Count() > 0)
            {
                foreach (Entity ent in this.Symbol)
                {
                    if (!(skipText && ent is Text))
                    {
                        if (!(ent is AttributePoint))
                        {
                            if (ent.Color.A > 0)
                            {
                                colors.Add(ent.Color);
                            }
                        }
                    }
                }
                // Grouping uses Color equality, so a named color and an equal ARGB value are
                // counted separately. OrderByDescending is stable, so among tied counts the color
                // seen first wins.
                color = colors.GroupBy(x => x).OrderByDescending(x => x.Count()).Select(x => x.Key).FirstOrDefault();
            }

            return color;
        }
    }
}
