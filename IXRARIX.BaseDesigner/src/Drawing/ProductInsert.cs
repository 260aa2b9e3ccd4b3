using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// A placed product: a block insert of the product's symbol that also carries the product
    /// ID, its labels (attributes, in the symbol's own coordinates) and the device's network
    /// address. The Z of Basepoint is the mounting height.
    /// </summary>
    [DisplayName("Product")]
    public class ProductInsert : BlockInsert
    {
        /// <summary>
        /// Corners of the placed symbol's bounds, numbered as GetBoundsCorner counts them.
        /// </summary>
        public enum BoundsCornerPosition
        {
            BottomLeft = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomRight = 3,
        }

        /// <summary>
        /// Set when the symbol or labels must be rebuilt; the entity manager clears it when it
        /// does so.
        /// </summary>
        [Browsable(false)]
        public bool refreshSymbol;

        public ProductInsert(int id, int productID, Vector3 location, BlockDefinition blockDef) : base(id, location, blockDef)
        {
            ProductID = productID;
            Attributes = new Dictionary<string, BlockAttribute>();
        }

        protected ProductInsert() : base()
        {
            Attributes = new Dictionary<string, BlockAttribute>();
        }

        [Browsable(false)]
        public int ProductID { get; set; }

        [Browsable(false)]
        public Dictionary<string, BlockAttribute> Attributes { get; set; }

        /// <summary>
        /// True once the user set the height by hand; room heights no longer move it then.
        /// </summary>
        [Browsable(false)]
        public bool UserChangedHeight { get; set; }

        [Browsable(false)]
        public List<DeviceAddress> Address { get; set; }

        [Browsable(false)]
        public bool HasAddress => Address != null && Address.Count > 0;

        [Browsable(false)]
        public List<DeviceAddress> GetAddress => Address ?? new List<DeviceAddress>();

        public void SetAddress(DeviceAddress address)
        {
            Address = address == null ? null : new List<DeviceAddress> { address };
        }

        public void SetAddress(IEnumerable<DeviceAddress> addresses)
        {
            Address = addresses == null ? null : new List<DeviceAddress>(addresses);
        }

        public void ClearAddress() => Address = null;

        public string GetAddressDisplayString(bool completeAddress) => DeviceAddress.GetDisplayString(Address, completeAddress);

        /// <summary>
        /// Where wires attach: the insert point at its mounting height.
        /// </summary>
        public Vector3 GetConnectionLoc() => Basepoint;

        public Vector3 GetBoundsCorner(BoundsCornerPosition corner, bool ignoreText = true) => GetBoundsCorner((int)corner, ignoreText);

        /// <summary>
        /// Turns a point of the symbol's own coordinates into drawing coordinates: scaled,
        /// turned by Orientation and moved to Basepoint (keeping the insert's height).
        /// </summary>
        public Vector3 ToDrawing(Vector3 local)
        {
            var scaled = new Vector3(local.X * ShapeScale, local.Y * ShapeScale, 0);
            var turned = RotatePoint2D(new Vector3(), scaled, Orientation);
            return new Vector3(turned.X + Basepoint.X, turned.Y + Basepoint.Y, Basepoint.Z);
        }

        /// <summary>
        /// Centre of the given symbol's bounds in drawing coordinates.
        /// </summary>
        public Vector3 SymbolCenter(BlockDefinition symbol)
        {
            var bounds = (symbol ?? BlockReference)?.GetBounds(true);
            return bounds == null ? Basepoint : ToDrawing(bounds.Basepoint);
        }

        /// <summary>
        /// A label position on the symbol's bounds, in drawing coordinates for this insert.
        /// </summary>
        public static Vector3 DetermineLabelLocationOnBounds(BlockAttribute.Position position, BlockDefinition blkDef, ProductInsert insert)
        {
            var local = BlockDefinition.DetermineLabelLocationOnBounds(position, blkDef);
            return insert == null ? local : insert.ToDrawing(local);
        }

        /// <summary>
        /// Adds (or replaces) a label placed at the given position on the symbol's bounds.
        /// </summary>
        public BlockAttribute AddAttribute(string label, string value, double textHeight = 1, BlockAttribute.Position position = BlockAttribute.Position.Center,
            Vector3? basepoint = null, Text.HAlign? hAlign = null, Text.VAlign? vAlign = null)
        {
            // A given basepoint places the label there instead of on the symbol's bounds, and given
            // alignments replace the ones the position implies.
            var attribute = new BlockAttribute(label, value, (float)textHeight, basepoint ?? BlockDefinition.DetermineLabelLocationOnBounds(position, BlockReference));
            attribute.ChangeAlignment(position);
            if (hAlign.HasValue) attribute.HorizontalAlignment = hAlign.Value;
            if (vAlign.HasValue) attribute.VerticalAlignment = vAlign.Value;
            Attributes[label] = attribute;
            return attribute;
        }

        /// <summary>
        /// Sets a label's text, adding the label when the insert has none by that name.
        /// </summary>
        public void UpdateAttribute(string label, string value)
        {
            if (Attributes.TryGetValue(label, out var attribute) && attribute != null)
                attribute.Value = value;
            else
                AddAttribute(label, value);
        }

        /// <summary>
        /// Sets a label's text; a label the insert lacks is added at basepoint (on the symbol's
        /// bounds when null) with the given text height.
        /// </summary>
        public void UpdateAttribute(string label, string value, Vector3? basepoint, double textHeight)
        {
            if (Attributes.TryGetValue(label, out var attribute) && attribute != null)
                attribute.Value = value;
            else
                AddAttribute(label, value, textHeight, basepoint: basepoint);
        }

        /// <summary>
        /// Moves a label to the given position on the bounds of symbol (the insert's own symbol
        /// when null).
        /// </summary>
        public void ResetLableLocation(string label, BlockAttribute.Position position, BlockDefinition symbol = null)
        {
            if (!Attributes.TryGetValue(label, out var attribute) || attribute == null) return;
            attribute.Basepoint = BlockDefinition.DetermineLabelLocationOnBounds(position, symbol ?? BlockReference);
            attribute.UserMoved = false;
        }

        /// <summary>
        /// Puts every label except the product label that the user has not dragged at the given
        /// position on the symbol's bounds.
        /// </summary>
        public void ResetAttributeLocation(BlockAttribute.Position position, BlockDefinition symbol)
        {
            foreach (var attribute in Attributes.Values)
            {
                if (attribute == null || attribute.UserMoved || attribute.Label == "Label") continue;
                attribute.Basepoint = BlockDefinition.DetermineLabelLocationOnBounds(position, symbol ?? BlockReference);
            }
        }

        /// <summary>
        /// Sets the mounting height from the product's rules, kept within the room's height
        /// (a ceiling-mounted product goes to the room's ceiling). Heights the user set stay.
        /// </summary>
        public void UpdateHeight(Room room)
        {
            if (UserChangedHeight) return;
            var project = IXRARIX.Project.Project.Instance;
            var product = project?.ProductSchedule?.GetProduct(ProductID);
            if (product == null) return;
            double height = product.CalcMountingHeight();
            if (room != null && room.Height > 0)
            {
                if (height >= project.Properties.ProjectCeilingHeight || height > room.Height)
                    height = room.Height;
            }
            Basepoint = new Vector3(Basepoint.X, Basepoint.Y, height);
        }

        public override Entity DeepCopy()
        {
            var copy = (ProductInsert)MemberwiseClone();
            if (Attributes != null)
            {
                copy.Attributes = new Dictionary<string, BlockAttribute>();
                foreach (var pair in Attributes)
                    copy.Attributes[pair.Key] = pair.Value?.DeepCopy();
            }
            if (Address != null)
                copy.Address = new List<DeviceAddress>(Address);
            return copy;
        }
    }
}
