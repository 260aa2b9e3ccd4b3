/*
 * Builds the drawable parts of a note leader from a vertex path and a text basepoint: a polyline
 * with an arrow cap, a short extension stub, a filled circular marker, and text that is either
 * centred or edge-aligned. Each public part getter returns its cached field or calls its Make
 * method, which stores the new part in that field. Placement reads only the last two vertices: the
 * sign of their X difference picks left or right, and TextHeight times MarkerScaleFactor sets the
 * marker radius and every offset. The geometry setters and the Move, Scale, Rotate and Mirror
 * overrides change the stored state and call ClearEnts, so the next read rebuilds the parts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// Note leader built from a vertex path. Text, arrow, extension and marker are built lazily and
    /// cached; any change to geometry or settings clears the cache so they rebuild.
    /// </summary>
    public class ComboLeader : Entity
    {
        private Vector3[] _vertices;
        private double _textHeight;
        private bool _showMarker;
        private string _content;
        /// <summary>
        /// Lifts generated parts 10 units in Z, and text a further 0.25, so they draw above the
        /// drawing.
        /// </summary>
        private static Vector3 zBoost = new Vector3(0, 0, 10);
        private Text textEntity;
        private Polyline arrowEntity;
        private Polyline extentionEntity;
        private Polyline markerEntity;
        /// <summary>
        /// Sets the marker radius as a multiple of TextHeight. The extension is one radius long,
        /// and the text and marker centres sit two radii from the end vertex.
        /// </summary>
        private double MarkerScaleFactor = 1.25;

        /// <summary>
        /// A null line leaves Vertices null, so the arrow and extension are skipped and the text
        /// and marker fall back to TextBasepoint.
        /// </summary>
        public ComboLeader(int id, int noteID,IList<Vector3> line, string content) : base(id)
        {
            this.Color = Color.Black;
            if(line != null)
            {
                // ToArray takes a copy, so later edits to the caller's list don't reach this
                // leader.
                this._vertices = line.ToArray();
            }
            this.Content = content;
            this.NoteID = noteID;
            // This is set last, and its setter runs ClearEnts, so the leader starts with no cached
            // parts. TextHeight 1 gives a marker radius of 1.25.
            this.TextHeight = 1;
        }

        //For Serialization//
        private ComboLeader() : base()
        { }
        public Vector3[] Vertices
        {
            get
            {
                return this._vertices;
            }
            set
            {
                // Stores the given array itself rather than a copy, so Move, Scale, Rotate and
                // Mirror later rewrite the caller's array in place. Writing single elements
                // through the getter skips ClearEnts, so assign a whole array to refresh the
                // parts.
                this._vertices = value;
                ClearEnts();
            }
        }

        internal string Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
                // Clears only the text, since the other parts don't depend on content.
                this.textEntity = null;
            }
        }

        public int NoteID { get; set; }

        private Vector3 _textBasepoint;
        internal Vector3 TextBasepoint
        {
            get
            {
                return this._textBasepoint;
            }
            set
            {
                this._textBasepoint = value;
                ClearEnts();
            }
        }

        internal double TextHeight
        {
            get
            {
                return this._textHeight;
            }
            set
            {
                this._textHeight = value;
                ClearEnts();
            }
        }

        internal bool ShowMarker
        {
            get
            {
                return this._showMarker;
            }
            set
            {
                this._showMarker = value;
                ClearEnts();
            }
        }

        /// <summary>
        /// Nulls all four cached parts so that each getter rebuilds from the current state on its
        /// next read.
        /// </summary>
        private void ClearEnts()
        {
            this.textEntity = null;
            this.arrowEntity = null;
            this.extentionEntity = null;
            this.markerEntity = null;
        }

        /// <summary>
        /// Getters rebuild after ClearEnts, so don't hold on to a returned entity across edits.
        /// </summary>
        public Text TextEntity
        {
            get
            {
                if(this.textEntity != null)
                {
                    return this.textEntity;
                }
                else
                {
                    return MakeText();
                }
            }
        }

        public Polyline ArrowEntity
        {
            get
            {
                // MakeArrow, MakeExtension and MakeMarker return null without caching anything
                // when they can't build. These getters therefore retry on every read and can
                // return null, while TextEntity always returns a Text.
                if (this.arrowEntity != null)
                {
                    return this.arrowEntity;
                }
                else
                {
                    return MakeArrow();
                }
            }
        }

        public Polyline ExtensionEntity
        {
            get
            {
                if (this.extentionEntity != null)
                {
                    return this.extentionEntity;
                }
                else
                {
                    return MakeExtension();
                }
            }
        }

        public Polyline MarkerEntity
        {
            get
            {
                if (this.markerEntity != null)
                {
                    return this.markerEntity;
                }
                else
                {
                    return MakeMarker();
                }
            }
        }

        private Text MakeText()
        {
           // The text shares this leader's ID and copies its Color and Layer at build time, so the
           // cached text keeps the values it was built with.
           textEntity = new Text(this.ID)
           {
               Font = new Font("Arial",(float)this.TextHeight),
               VerticalAlignment = Text.VAlign.Center,
               HorizontalAlignment = Text.HAlign.Center,
               Content = this.Content,
               Color = this.Color,
               Basepoint = this.TextBasepoint + ComboLeader.zBoost + new Vector3(0,0, .25),
               Layer = this.Layer,
           };

            // With two or more vertices, the end vertex places the text and TextBasepoint is not
            // used.
            if(this.Vertices != null && this.Vertices.Length > 1)
            {
                // The direction of the last segment picks the side: text sits two marker radii
                // beyond the end point. With TextHeight 1 and a leftward last segment, xShift is
                // -1.25 and text sits 2.5 left.
                double x = this.Vertices[this.Vertices.Length - 1].X - this.Vertices[this.Vertices.Length - 2].X;
                double xShift = Math.Sign(x) * (this.TextHeight * MarkerScaleFactor);
                // The Z value is the end vertex's Z plus 10.25. A vertical last segment gives Sign
                // 0, so the text sits on the end point itself.
                textEntity.Basepoint = this.Vertices.Last() + new Vector3(xShift*2,0,0) + ComboLeader.zBoost + new Vector3(0, 0, .25);
                if(!this.ShowMarker)
                {
                    // A rightward last segment gives Left alignment, so the text grows away from
                    // the leader; a leftward or vertical one gives Right.
                    textEntity.HorizontalAlignment = (Math.Sign(x) > 0) ? Text.HAlign.Left : Text.HAlign.Right;
                    textEntity.HasWipeout = true;
                    // Without a marker the text is edge-aligned away from the leader, with a
                    // wipeout 30 text heights wide.
                    textEntity.Width = (30 * this.TextHeight);
                }
            }
            else if(!this.ShowMarker)
            {
                // With no direction to follow, the text stays centred on TextBasepoint but still
                // gets the wipeout.
                textEntity.HasWipeout = true;
                textEntity.Width = (30 * this.TextHeight);
            }

            return textEntity;
        }

        private Polyline MakeArrow()
        {
            if(Vertices != null && Vertices.Length > 1)
            {
                // Unlike the text and marker, no zBoost is added here, so the line keeps the
                // vertices' own Z. The arrow cap goes on the start of the path.
                return this.arrowEntity = new Polyline(this.ID, this.Vertices)
                {
                    Color = this.Color,
                    Layer = this.Layer,
                    StartCap = new LineCap(LineCap.CapStyle.Arrow)
                };
            }
            return null;
        }

        private Polyline MakeExtension()
        {
            // Short stub of one marker radius along the last segment's direction, reaching the
            // marker's near edge.
            if (Vertices != null && Vertices.Length > 1)
            {
                Vector3[] verts = new Vector3[2];
                double x = (this.Vertices[this.Vertices.Length - 1].X - this.Vertices[this.Vertices.Length - 2].X);
                verts[0] = this.Vertices.Last();
                double xShift = Math.Sign(x) * (this.TextHeight * MarkerScaleFactor);
                // For TextHeight 2 and a rightward segment, the stub runs from the end vertex to
                // 2.5 further right and meets the marker, whose centre is 5 away and whose radius
                // is 2.5. A vertical last segment gives a stub of zero length.
                verts[1] = this.Vertices.Last() + new Vector3(xShift, 0, 0);
                return this.extentionEntity = new Polyline(this.ID, verts)
                {
                    Color = this.Color,
                    Layer = this.Layer
                };
            }
            return null;
        }

        private Polyline MakeMarker()
        {
            // With ShowMarker false this returns null, and MakeText gives edge-aligned text with a
            // wipeout instead.
            if (this.ShowMarker)
            {
                if(Vertices != null && Vertices.Length > 1)
                {
                    double x = (this.Vertices[this.Vertices.Length - 1].X - this.Vertices[this.Vertices.Length - 2].X);
                    Arc arc = new Arc(1);
                    arc.Radius = this.TextHeight * MarkerScaleFactor;
                    double xShift = Math.Sign(x) * (this.TextHeight * MarkerScaleFactor);
                    // The marker centre matches the text basepoint, so centred text sits inside
                    // the marker. The marker is lifted by 10 and the text by 10.25, which keeps
                    // the text on top.
                    Vector3 basepoint = this.Vertices.Last() + new Vector3(2 * xShift, 0, 0);
                    arc.StartAngle = 0;
                    arc.EndAngle = 360;
                    arc.Basepoint = basepoint + zBoost;

                    // The arc is sampled through GetVertices(6) into a closed, filled polyline
                    // rather than kept as an Arc.
                    return this.markerEntity = new Polyline(this.ID,arc.GetVertices(6))
                    {
                        Color = this.Color,
                        Closed = true,
                        Layer = this.Layer,
                        Fill = new FillStyle(true)
                    };
                }
                else
                {
                    // With fewer than two vertices there is no direction, so the marker goes at
                    // the text basepoint.
                    Arc arc = new Arc(1);
                    arc.Radius = this.TextHeight * MarkerScaleFactor;
                    arc.StartAngle = 0;
                    arc.EndAngle = 360;
                    arc.Basepoint = this.TextBasepoint + zBoost;//Can't determine where it should go at this time. Just basepoint it.
                    return this.markerEntity = new Polyline(this.ID, arc.GetVertices(6))
                    {
                        Color = this.Color,
                        Closed = true,
                        Layer = this.Layer,
                        Fill = new FillStyle(true)
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Needs at least two vertices; one vertex throws. The head points from Vertices[1] toward
        /// Vertices[0]; the +180 flips the triangle, which is drawn opening toward +X, to face back
        /// along the line.
        /// </summary>
        public Polyline MakeArrowHead(double size)
        {
            if (Vertices != null)
            {
                // For example, Vertices[0] at (0,0) and Vertices[1] at (10,0) give direction
                // (-10,0) and Atan2 180. Adding 180 gives 360, so the triangle keeps its tip at
                // Vertices[0] and its body runs toward Vertices[1].
                Vector3 direction = Vertices[0] - Vertices[1];
                double rotationAngle = Math.Atan2(direction.Y, direction.X);
                rotationAngle = rotationAngle * (180 / (Math.PI));
                rotationAngle += 180;

                Vector3[] points = new Vector3[4];
                points[0] = new Vector3(0, 0, 0);
                points[1] = new Vector3(size, -size/4, 0);
                points[2] = new Vector3(size, size/4, 0);
                // Repeating the origin returns the outline to the tip.
                points[3] = new Vector3(0, 0, 0);

                // The head is built fresh on every call. It isn't cached and isn't given this
                // leader's colour or layer.
                Polyline line = new Polyline(1, points);
                // Moving first puts the tip on Vertices[0], so rotating about that same point
                // keeps the tip fixed.
                line.Move(Vertices[0]);
                line.Rotate(Vertices[0], rotationAngle);

                return line;
            }
            return null;
        }

        /// <summary>
        /// Generated parts stay shared with the original until either changes and clears them.
        /// </summary>
        public override Entity DeepCopy()
        {
            ComboLeader retVal = (ComboLeader)this.MemberwiseClone();
            if (this._vertices != null)
            {
                // The array is cloned because the transform methods rewrite its elements in place;
                // without this, moving the copy would also move the original.
                retVal._vertices = (Vector3[])this._vertices.Clone();
            }
            // Clears the cached parts on the copy through the TextBasepoint and Content setters.
            retVal.TextBasepoint = new Vector3(TextBasepoint.X, TextBasepoint.Y, TextBasepoint.Z);
            if (this.Content != null)
            {
                retVal.Content = string.Copy(this.Content);
            }
            return retVal;
        }

        public override void Move(Vector3 distance)
        {
            if(this._vertices != null)
            {
                for (int i = 0; i < this._vertices.Length; i++)
                {
                    // The elements are rewritten inside the stored array, which the Vertices
                    // setter may share with a caller.
                    this._vertices[i] += distance;
                }
            }
            TextBasepoint += distance;
            ClearEnts();
        }

        public override void Scale(Vector3 basepoint, double xScale, double yScale)
        {
            if(this._vertices != null)
            {
                for (int i = 0; i < this._vertices.Length; i++)
                {
                    this._vertices[i] = ScalePoint2D(basepoint, Vertices[i], xScale, yScale);
                }
            }
            // The text basepoint is scaled about the same point, so text placed from it follows
            // the leader. TextHeight is not scaled, so the text, marker and offsets keep their
            // size.
            TextBasepoint = ScalePoint2D(basepoint, TextBasepoint, xScale, yScale);
            ClearEnts();
        }

        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
            if(this._vertices != null)
            {
                for (int i = 0; i < this._vertices.Length; i++)
                {
                    this._vertices[i] = RotatePoint2D(rotateAbout, Vertices[i], degreeAngle);
                }
            }
            // Parts use only the sign of the last segment's X change. A rotated leader therefore
            // still puts its text and marker straight left or right of its end, never along the
            // rotated direction.
            TextBasepoint = RotatePoint2D(rotateAbout, TextBasepoint, degreeAngle);
            ClearEnts();
        }

        public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
        {
            if(this._vertices != null)
            {
                for (int i = 0; i < this.Vertices.Length; i++)
                {
                    this._vertices[i] = MirrorPoint(mirrorStart, mirrorEnd, Vertices[i]);
                }
            }
            // Mirroring across a vertical line flips the sign of the last segment's X change, so
            // on rebuild the text and marker switch to the other side of the end point.
            TextBasepoint = MirrorPoint(mirrorStart, mirrorEnd, TextBasepoint);
            ClearEnts();
        }
    }
}
