/*
 * Places a BlockDefinition in a drawing at a base point, with its own scale and orientation, and
 * works out where the placed copy lies. Both bound methods take the definition's local bounds,
 * move them by Basepoint, scale them about Basepoint by ShapeScale on both axes, and then rotate
 * them about Basepoint by Orientation. The BlockReference setter keeps BlockID in step with the
 * attached definition.
 */
using System.Drawing;
using System.Xml.Serialization;


namespace IXRARIX.BaseDesigner.Drawing
{
    public class BlockInsert : Shape
    {
        /// <summary>
        /// When this is set and clipping is not ignored, BlockDefinition.GetBounds uses this path's
        /// bounds for a nested insert instead of its referenced definition's bounds.
        /// </summary>
        public Polyline ClippingPath;
        private BlockDefinition blockReference;

        /// <summary>
        /// blockDef must not be null, since its ID is read; the BlockReference setter also sets
        /// BlockID.
        /// </summary>
        public BlockInsert(int id, Vector3 location, BlockDefinition blockDef) : base(id)
        {
            ID = id;
            Basepoint = location;
            this.BlockID = blockDef.ID;
            this.BlockReference = blockDef;
        }

        //This is for the XMLSerializer//
        protected BlockInsert() { }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Tag")]
        public string Name { get; set; }

        [System.ComponentModel.Browsable(false)]
        public LineStyle Style { get; set; }

        [System.ComponentModel.Browsable(false)]
        public override Color Color { get; set; }

        [System.ComponentModel.Browsable(false)]

        public FillStyle Fill { get; set; }

        [System.ComponentModel.Browsable(false)]
        public int BlockID { get; set; }

        [System.ComponentModel.Browsable(false)]
        public BlockDefinition BlockReference
        {
            get
            {
                return this.blockReference;
            }
            set
            {
                // Assigning null throws when value.ID is read, so BlockID always matches a real
                // definition.
                this.blockReference = value;
                this.BlockID = this.blockReference.ID;
            }
        }

        /// <summary>
        /// Returns null without a definition. Moving first lets scaling and rotating about
        /// Basepoint keep the insert point fixed, and the transformed rectangle's own GetBounds
        /// gives the result.
        /// </summary>
        public Rectangle GetBounds(bool ignoreText = false)
        {
            if (this.BlockReference != null)
            {
                Rectangle subRect = this.blockReference.GetBounds(ignoreText);
                subRect.Move(Basepoint);
                subRect.Scale(Basepoint, ShapeScale, ShapeScale);
                subRect.Rotate(Basepoint, Orientation);
                Rectangle returnVal = subRect.GetBounds();
                return returnVal;
            }
            return null;
        }

        /// <summary>
        /// Unlike GetBounds, ignoreText defaults to true here.
        /// </summary>
        public Vector3 GetBoundsCorner(int corner, bool ignoreText = true)
        {
            if (this.BlockReference != null)
            {
                Rectangle subRect = this.blockReference.GetBounds(ignoreText);
                subRect.Move(Basepoint);
                subRect.Scale(Basepoint, ShapeScale, ShapeScale);
                subRect.Rotate(Basepoint, Orientation);
                Vector3[] points = subRect.GetVertices();
                // Corner 0 maps to left and bottom, 1 to left and top, 2 to right and top, and 3
                // to right and bottom; values below 0 act like 0 and values above 3 act like 3.
                bool isRight = corner > 1;
                bool isTop = corner > 0 && corner < 3;
                return VisualMath.FindCornerPoint2d(points, isRight, isTop);

            }
            // Without a definition this returns the zero vector, not null.
            return new Vector3();
        }
    }
}
