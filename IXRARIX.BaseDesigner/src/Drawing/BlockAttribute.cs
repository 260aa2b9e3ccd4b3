/*
 * Holds one labelled text value belonging to a block, with its position, height, alignment and
 * display flags. ChangeAlignment maps a named Position to the horizontal and vertical text
 * anchors. ConvertAttribute or GetAttributeAsText then turns the stored values into a Text entity.
 * Equals and GetHashCode compare attributes by value.
 */
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Drawing
{
    public class BlockAttribute
    {
        /// <summary>
        /// The anchors are set to Left and Top although Alignment is Center. ChangeAlignment is not
        /// called, so they differ from the Center and Center that ChangeAlignment(Position.Center)
        /// would give. DefaultValue, Width and Orientation keep their defaults.
        /// </summary>
        public BlockAttribute(string label, string value,float textHeight, Vector3 basepoint)
        {
            Label = label;
            Value = value;
            Basepoint = basepoint;
            TextHeight = textHeight;
            Visible = true;
            Moveable = true;
            HorizontalAlignment = Text.HAlign.Left;
            VerticalAlignment = Text.VAlign.Top;
            Alignment = Position.Center;
            Wipeout = false;
        }

        /// <summary>
        /// The given anchors are stored as they are and are not derived from alignment.
        /// </summary>
        public BlockAttribute(string label, string value,float textHeight, Vector3 basepoint,
            Text.HAlign halign,Text.VAlign valign, Position alignment)
        {
            Label = label;
            Value = value;
            Basepoint = basepoint;
            TextHeight = textHeight;
            Visible = true;
            Moveable = true;
            HorizontalAlignment = halign;
            VerticalAlignment = valign;
            Alignment = alignment;
            Wipeout = false;
        }

        private BlockAttribute()
        { }

        public Vector3 Basepoint { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Stored and compared in Equals, but neither conversion to Text reads it.
        /// </summary>
        public string DefaultValue { get; set; }
        public bool Visible { get; set; }
        public bool Moveable { get; set; }
        public float TextHeight { get; set; }

        public Text.HAlign HorizontalAlignment { get; set; }
        public Text.VAlign VerticalAlignment { get; set; }
        public double Width { get; set; }
        public Position Alignment { get; set; }
        public double Orientation { get; set; }
        public bool Wipeout { get; set; }
        /// <summary>
        /// Not set by either constructor and left out of Equals.
        /// </summary>
        public bool UserMoved { get; set; }

        public enum Position
        {
            Center,
            Top,
            Bottom,
            Left,
            Right,
            BottomRight,
            BottomLeft,
            TopRight,
            TopLeft,
            /// <summary>
            /// ChangeAlignment treats NotSet, Center and the four corner positions alike, centring
            /// the text both ways.
            /// </summary>
            NotSet
        }

        /// <summary>
        /// MemberwiseClone copies each field one for one, so any reference held in a field is
        /// shared between the original and the copy.
        /// </summary>
        public virtual BlockAttribute DeepCopy()
        {
            return (BlockAttribute)this.MemberwiseClone();
        }
        /// <summary>
        /// Every property except UserMoved must match exactly, including the floating-point
        /// TextHeight, Width and Orientation, which get no tolerance.
        /// </summary>
        public override bool Equals(object obj)
        {
            BlockAttribute attribute = obj as BlockAttribute;
            if (attribute == null)
            {
                return false;
            }

            return attribute.Basepoint == Basepoint &&
                attribute.Label == Label &&
                attribute.Value == Value &&
                attribute.DefaultValue == DefaultValue &&
                attribute.Visible == Visible &&
                attribute.Moveable == Moveable &&
                attribute.TextHeight == TextHeight &&
                attribute.HorizontalAlignment == HorizontalAlignment &&
                attribute.VerticalAlignment == VerticalAlignment &&
                attribute.Width == Width &&
                attribute.Alignment == Alignment &&
                attribute.Orientation == Orientation &&
                attribute.Wipeout == Wipeout;
        }

        public void ChangeAlignment(Position aPosition)
        {
            Alignment = aPosition;
            // The anchor is the side of the text placed at Basepoint, so the text lies on the
            // named side of the point. Top gives a bottom-centre anchor, which puts the text above
            // the point. Left gives a right-centre anchor, which puts it to the left.
            switch (Alignment)
            {
                case Position.Top:
                    HorizontalAlignment = Text.HAlign.Center;
                    VerticalAlignment = Text.VAlign.Bottom;
                    break;
                case Position.Bottom:
                    HorizontalAlignment = Text.HAlign.Center;
                    VerticalAlignment = Text.VAlign.Top;
                    break;
                case Position.Right:
                    HorizontalAlignment = Text.HAlign.Left;
                    VerticalAlignment = Text.VAlign.Center;
                    break;
                case Position.Left:
                    HorizontalAlignment = Text.HAlign.Right;
                    VerticalAlignment = Text.VAlign.Center;
                    break;
                default:
                    HorizontalAlignment = Text.HAlign.Center;
                    VerticalAlignment = Text.VAlign.Center;
                    break;
            }
        }

        public static Text ConvertAttribute(int id, BlockAttribute attribute, Vector3 offset = default, System.Drawing.Color? symbolColor = null)
        {
            // A null, empty or whitespace-only value yields null instead of an entity, so callers
            // must check the result.
            if (string.IsNullOrWhiteSpace(attribute.Value))
            { return null; }
            Text retVal = new Text(id);
            retVal.Content = attribute.Value;
            retVal.IsScreenLocked = false;
            // TextHeight is used as the em size of a generic sans-serif font.
            retVal.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, attribute.TextHeight);
            retVal.HorizontalAlignment = attribute.HorizontalAlignment;
            retVal.VerticalAlignment = attribute.VerticalAlignment;
            retVal.Orientation = attribute.Orientation;
            // A Width of zero or less leaves the Text's own width as it is.
            if (attribute.Width > 0)
            {
                retVal.Width = attribute.Width;
            }

            // The offset is added to Basepoint; for example, Basepoint (1, 2, 0) with offset (5,
            // 0, 0) gives (6, 2, 0).
            retVal.Basepoint = attribute.Basepoint + new Vector3(offset.X, offset.Y, offset.Z);

            // Without a symbol colour, the Text keeps the colour it was constructed with.
            if (symbolColor.HasValue)
            {
                retVal.Color = symbolColor.Value;
            }

            retVal.HasWipeout = attribute.Wipeout;

            return retVal;
        }

        public override int GetHashCode()
        {
            // Each field's hash is folded in by multiplying the running value by a fixed constant
            // and adding the hash. Null strings hash to 0 through
            // EqualityComparer<string>.Default.
            int hashCode = 2069624373;
            hashCode = hashCode * -1521134295 + Basepoint.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Label);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Value);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DefaultValue);
            hashCode = hashCode * -1521134295 + Visible.GetHashCode();
            hashCode = hashCode * -1521134295 + Moveable.GetHashCode();
            hashCode = hashCode * -1521134295 + TextHeight.GetHashCode();
            hashCode = hashCode * -1521134295 + HorizontalAlignment.GetHashCode();
            hashCode = hashCode * -1521134295 + VerticalAlignment.GetHashCode();
            hashCode = hashCode * -1521134295 + Width.GetHashCode();
            hashCode = hashCode * -1521134295 + Alignment.GetHashCode();
            hashCode = hashCode * -1521134295 + Orientation.GetHashCode();
            hashCode = hashCode * -1521134295 + Wipeout.GetHashCode();
            hashCode = hashCode * -1521134295 + UserMoved.GetHashCode();
            return hashCode;
        }

        public Text GetAttributeAsText()
        {
            // Unlike ConvertAttribute, this always returns a Text, even for an empty Value. The
            // Text has ID -1, takes Width unchanged, and gets no offset or colour change.
            Text retVal = new Text(-1)
            {
                Content = Value,
                IsScreenLocked = false,
                Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, TextHeight),
                HasWipeout = Wipeout,
                HorizontalAlignment = HorizontalAlignment,
                VerticalAlignment = VerticalAlignment,
                Basepoint = Basepoint,
                Orientation = Orientation,
                Width = Width
            };

            return retVal;
        }
    }
}
