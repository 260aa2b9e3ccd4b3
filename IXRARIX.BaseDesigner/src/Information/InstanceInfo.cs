/*
 * Presents one placed product symbol, a ProductInsert held in Ent, as a set of property-grid
 * properties, and most getters and setters read or write Ent directly. The switch leg, normal
 * power sensing and plug load flags are stored as named BlockAttributes in Ent.Attributes. When a
 * setter adds or removes one of these, it restacks the top-positioned labels with
 * ResetAttributeLocation and sets refreshSymbol so the symbol is redrawn. designerID selects the
 * drawing whose EntityManager supplies label height, visibility preferences and block definitions.
 * Node links the product to the wire-connection tree, and the distance properties read from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Riser;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
    public class InstanceInfo : BaseInstanceInfo
    {
        /// <summary>
        /// Identifies the drawing this product belongs to. It is passed to
        /// Project.Project.Instance.GetDrawingEntities and to the riser lookup.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public int designerID;

        /// <summary>
        /// ent must be non-null, because its ProductID, Color and Layer are read right away. uid is
        /// kept in _productUID and exposed read-only through ProductUID.
        /// </summary>
        public InstanceInfo(int drawingID, ProductInsert ent, int uid) : base(ent)
        {
            designerID = drawingID;
            Ent = ent;
            // The ProductID setter goes through SetProduct and ControlProductID, so this
            // assignment writes Ent.ProductID back onto Ent itself.
            ProductID = Ent.ProductID;
            Color = ent.Color;
            Layer = ent.Layer;

            isConnected = false;
            // Starts with an empty zone list so Zones can iterate it without a null check.
            InZones = new List<Zone>();
            _productUID = uid;
        }

        /// <summary>
        /// Get the product ID
        /// </summary>
        /// <returns>ID of a selected item in BuildingProductList, -1 if no selection was made</returns>
        public override int GetProduct()
        {
            // Reads ControlProductID, which is Ent.ProductID, so the product id has one storage
            // place: the entity.
            return ControlProductID;
        }

        /// <summary>
        /// set the product ID
        /// </summary>
        /// <param name="id">desired product for this item</param>
        public override int SetProduct(int id)
        {
            // Returns the id just assigned.
            return ControlProductID = id;
        }

        [Browsable(false)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ProductInsert Ent
        {
            get;
            set;
        }

        [Browsable(false), ReadOnly(true)]
        [Category("DEBUG")]
        public int EntityID
        {
            // Needs Ent to be set, as do most properties below that dereference it without
            // checking.
            get { return Ent.ID; }
        }

        [Browsable(true), ReadOnly(true)]
        [Category("DEBUG")]
        public int BlockID
        {
            get { return Ent.BlockID; }
        }


        private int _productUID;
        [Browsable(false), ReadOnly(true)]
        [Category("DEBUG")]
        [DisplayName("ID#")]
        public int ProductUID
        {
            get { return _productUID; }
        }

        [Browsable(false), ReadOnly(true)]
        [Category("DEBUG")]
        [DisplayName("Label Offset")]
        public Vector3 FirstAttributeBasepoint
        {
            get
            {
                //one level up from block
                if (Ent.Attributes != null && Ent.Attributes.ContainsKey("Label"))
                {
                    // The label's basepoint is relative to the block, so adding the insert's
                    // basepoint gives its drawing position. For example, a label at (1,2,0) on a
                    // block at (10,20,0) yields (11,22,0).
                    return Ent.Attributes["Label"].Basepoint + Ent.Basepoint;
                }
                else
                    return new Vector3();
            }
        }

        [Browsable(true)]
        [DisplayName("Type")]
        [Category("Product")]
        [Editor("combo", "products")]
        public override int ProductID
        {
            get
            {
                // Routes through the overridable GetProduct and SetProduct, so the grid-visible
                // Type and the hidden ControlProductID always show the same value.
                return this.GetProduct();
            }
            set
            {
                this.SetProduct(value);
            }
        }

        [Browsable(true)]
        [DisplayName("Tag")]
        [Category("Product")]
        public String Tag
        {
            get { return Ent.Name; }
            // Setting refreshSymbol makes the symbol redraw with the new name.
            set { Ent.refreshSymbol = true;
                  Ent.Name = value; }
        }

        [Browsable(true)]
        [DisplayName("Switch Leg")]
        [Category("Product")]
        public String SwitchLeg
        {
            set
            {
                // An existing SwitchZone attribute is overwritten with any value, even an empty
                // one, and is never removed here.
                if (Ent.Attributes.ContainsKey("SwitchZone"))
                {
                    Ent.Attributes["SwitchZone"].Value = value;
                    Ent.refreshSymbol = true;
                }
                else
                {
                    // A missing attribute is created only for a non-empty value. It takes the
                    // drawing's label height and a top position, and then the top labels are
                    // restacked against the product's block definition.
                    if (!String.IsNullOrEmpty(value))
                    {
                        EntityManager.EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(designerID);
                        Ent.Attributes.Add("SwitchZone", new BlockAttribute("SwitchZone", value, entMgr.ProductLabelHeight, new Vector3(), Text.HAlign.Center, Text.VAlign.Bottom, BlockAttribute.Position.Top));
                        Ent.ResetAttributeLocation(BlockAttribute.Position.Top, entMgr.SensorPatternMgr.GetProductBlockDef(Ent.ProductID));
                        Ent.refreshSymbol = true;
                    }
                }
            }
            get
            {
                // Returns an empty string when the product has no switch leg.
                if (Ent.Attributes.ContainsKey("SwitchZone"))
                    return Ent.Attributes["SwitchZone"].Value;
                else
                    return string.Empty;
            }
        }

        [Browsable(true)]
        [DisplayName("Orientation")]
        [Category("Product")]
        public double SymbolOrientation
        {
            get { return Ent.Orientation; }
            set { Ent.Orientation = value; }
        }

        [Browsable(true)]
        [DisplayName("Location")]
        [Category("Product")]
        [Editor("3d", "")]
        public Vector3 Basepoint
        {
            get { return Ent.Basepoint; }
            set
            {
                // user set Z height.
                if (Ent != null && Ent.Basepoint.Z != value.Z)
                    Ent.UserChangedHeight = true;
                Ent.Basepoint = value;
            }
        }

        [Browsable(false)]
        [DisplayName("Scale")]
        [Category("Product")]
        public double SymbolScale
        {
            get { return Ent.ShapeScale; }
            set { Ent.ShapeScale = value; }
        }


        [Browsable(false)]
        [DisplayName("Label Offset")]
        [Category("Product")]
        [Editor("2d", "")]
        public Vector3 LabelOffset
        {
            get
            {
                // Unlike FirstAttributeBasepoint, this returns the label position relative to the
                // block and does not check Attributes for null.
                if (Ent.Attributes.ContainsKey("Label"))
                    return Ent.Attributes["Label"].Basepoint;
                else
                    return new Vector3();
            }
            set
            {
                // Ignored when the product has no Label attribute.
                if (Ent.Attributes.ContainsKey("Label"))
                    Ent.Attributes["Label"].Basepoint = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Label Wipeout")]
        [Category("Product")]
        [Editor("2d", "")]
        public bool LabelWipeout
        {
            get
            {
                // False whenever there is no Label attribute.
                return Ent.Attributes.ContainsKey("Label") && Ent.Attributes["Label"].Wipeout;
            }
            
            set
            {
                // A wipeout can only be set on an existing label. Otherwise the value is dropped.
                if (Ent.Attributes.ContainsKey("Label"))
                    Ent.Attributes["Label"].Wipeout = value;
            }
        }

        [Browsable(false)]
        [DisplayName("Product")]
        [Category("Product")]
        [Editor("combo", "products")]
        public int ControlProductID
        {
            // The underlying storage behind ProductID, GetProduct and SetProduct.
            get { return Ent.ProductID; }
            set { Ent.ProductID = value; }
        }

        [Browsable(true), ReadOnly(true)]
        [Category("DEBUG")]
        public int ConnectionID { get; set; }

        [Browsable(true)]
        [DisplayName("Connected")]
        [ReadOnly(true)]
        [Category("Connection")]
        public bool isConnected { get; set; }

        [Browsable(true)]
        [DisplayName("Distance")]
        [ReadOnly(true)]
        [Category("Connection")]
        public double StrightLineDistance
        {
            get {
                // -1 signals that no connection node has been assigned yet.
                if (Node != null)
                    return Node.LinearDistance;
                else
                    return -1;
            }
        }

        [Browsable(true)]
        [DisplayName("Override")]
        [Category("Connection")]
        [Description("Sepecify a wire length")]
        public double UserDistance
        {
            set
            {
                // Negative lengths are ignored, as is any value set while Node is null. The getter
                // reports -1 in that case.
                if (Node != null && value >= 0)
                    Node.UserDistanceToParent = value;
            }

            get
            {
                if (Node != null)
                    return Node.UserDistanceToParent;
                else
                    return -1;
            }
        }

        /// <summary>
        /// move the product to a new locaiton
        /// </summary>
        /// <param name="distance"></param>
        public override void Move(Vector3 distance)
        {
        }

        /// <summary>
        /// scale the product
        /// </summary>
        /// <param name="basepoint"></param>
        /// <param name="xScale"></param>
        /// <param name="yScale"></param>
        public override void Scale(Vector3 basepoint, Double xScale, Double yScale)
        {
        }

        /// <summary>
        /// Rotate the product
        /// </summary>
        /// <param name="rotateAbout"></param>
        /// <param name="degreeAngle"></param>
        public override void Rotate(Vector3 rotateAbout, double degreeAngle)
        {
        }

        /// <summary>
        /// The node created in the wire connections algorithm. This object not meant to be anything
        /// other than the Node from the product visitor tree.
        /// </summary>
        public ConnectionNode Node
        {
            get;
            set;
        }

        [Browsable(true)]
        [DisplayName("Zones")]
        [Category("Zones")]
        public List<Zone> InZones
        {
            get;
            set;
        }

        [Browsable(false)]
        public String Zones
        {
            get
            {
                // Joins the zone labels with a comma and a space, so zones labelled A and B give
                // "A, B", and an empty list gives "".
                string result = "";
                foreach (Zone zone in InZones)
                {
                    if (result.Length > 0) result += ", ";
                    result += zone.Label;
                }
                
                return result;
            } 
        }

        /// <summary>
        /// if there is a riser designer open, navigate to the associated device
        /// </summary>
        [Browsable(true)]
        [DisplayName("Riser"),
         Category("Navigation"),
         Description("Navigate to the corresponding riser for this product (if it exists)")]
        public R2Identifier? GoToRiser
        {
            get {
                // Asks the project UI for the riser entry that matches this drawing and entity id,
                // which is why the result is nullable.
                return Project.Project.Instance.UI.FindRiserIDForEnt(designerID, Ent.ID);
            }
        }

        /// <summary>
        /// determine if this entity has a status of normal power sensing
        /// </summary>
        [Browsable(true)]
        [DisplayName("Normal Power Sensing"),
         Category("Product"),
         Description("Determine whether normal power sensing is enabled on this device")]
        public bool NPS
        {
            get
            {
                // The flag has no field of its own. It is true exactly when an "NPS" attribute is
                // present.
                if (Ent == null) return false;
                if (Ent.Attributes == null) return false;
                return Ent.Attributes.ContainsKey("NPS");
            }

            set
            {
                if (Ent == null) return;
                // The dictionary is created so that the Add below cannot fail on a null
                // collection.
                if (Ent.Attributes == null)
                    Ent.Attributes = new Dictionary<string, BlockAttribute>();

                // does this drawing entities product supoprt NPS
                EntityManager.EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(designerID);
                // Without an entity manager or a scheduled product, the setter returns without
                // changing anything.
                if (entMgr == null) return;
                Product prod = Project.Project.Instance.ProductSchedule.GetProduct(Ent.ProductID);
                if (prod == null) return;

                // true when a valid product for NPS is selected
                bool productNPS = prod.CanEnableNPS();
                
                // if we were given a NPS value of true
                // and the product supports NPS features
                if(value && productNPS)
                {
                    // if we don't already have the NPS attribute
                    if (!Ent.Attributes.ContainsKey("NPS"))
                    {
                        // Added only when missing, so setting true twice does not duplicate the
                        // attribute.
                        BlockAttribute attribute = new BlockAttribute(
                            "NPS",
                            "NPS",
                            entMgr.ProductLabelHeight,
                            new Vector3(),
                            Text.HAlign.Center, Text.VAlign.Bottom, BlockAttribute.Position.Top);
                        // define the visibility of the NPS attribute
                        // by default, the current showNPS flag in preferences
                        attribute.Visible = entMgr.ShowNPS;
                        Ent.Attributes.Add("NPS", attribute);
                        // Adding or removing any top-positioned attribute must be followed by
                        // ResetAttributeLocation so the remaining top labels are restacked, then
                        // refreshSymbol so the symbol is redrawn.
                        Ent.ResetAttributeLocation(BlockAttribute.Position.Top, entMgr.SensorPatternMgr.GetProductBlockDef(Ent.ProductID));
                        Ent.refreshSymbol = true;
                    }
                }
                // if we were given a NPS value of false
                // of the product doesn't support NPS features
                else if(!value || !productNPS)
                {
                    // don't allow the NPS flag
                    if (Ent.Attributes.ContainsKey("NPS"))
                    {
                        // Restacking after removal closes the gap the NPS label leaves among the
                        // top attributes.
                        Ent.Attributes.Remove("NPS");
                        Ent.ResetAttributeLocation(BlockAttribute.Position.Top, entMgr.SensorPatternMgr.GetProductBlockDef(Ent.ProductID));
                        Ent.refreshSymbol = true;
                    }
                }
            }
        }

        /// <summary>
        /// Used as the dictionary key, while the label text shown on the symbol is "PL".
        /// </summary>
        const String plugLoadAttribute = "PlugLoadController";
        /// <summary>
        /// determine whether the product controls plug loads
        /// </summary>
        [Browsable(true)]
        [DisplayName("Plug Load Controller"),
         Category("Product"),
         Description("Indicate that the product controls plug loads")]
        public bool ControlsPlugLoad
        {
            get
            {
                // As with NPS, the flag is true exactly when the attribute is present.
                if (Ent == null) return false;
                if (Ent.Attributes == null) return false;
                return Ent.Attributes.ContainsKey(plugLoadAttribute);
            }

            set
            {
                if (Ent == null) return;
                if (Ent.Attributes == null)
                    Ent.Attributes = new Dictionary<string, BlockAttribute>();

                EntityManager.EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(designerID);
                // Without the drawing's entity manager, the flag cannot be changed.
                if (entMgr == null) return;

                // set/unset flag
                if (value && !Ent.Attributes.ContainsKey(plugLoadAttribute))
                {
                    BlockAttribute attribute = new BlockAttribute(
                        plugLoadAttribute,
                        "PL",
                        entMgr.ProductLabelHeight,
                        new Vector3(),
                        Text.HAlign.Center, Text.VAlign.Bottom, BlockAttribute.Position.Top);

                    // define the visibility of the plug load attribute
                    // by default, the current show plug load flag in preferences
                    attribute.Visible = entMgr.ShowPlugLoad;
                    // Visibility follows the ShowPlugLoad preference at creation time, then the
                    // top labels are restacked and redrawn.
                    Ent.Attributes.Add(plugLoadAttribute, attribute);
                    Ent.ResetAttributeLocation(BlockAttribute.Position.Top, entMgr.SensorPatternMgr.GetProductBlockDef(Ent.ProductID));
                    Ent.refreshSymbol = true;
                }
                else if (!value && Ent.Attributes.ContainsKey(plugLoadAttribute))
                {
                    // remove the plug load flag
                    Ent.Attributes.Remove(plugLoadAttribute);
                    // Removal is followed by the same restack and redraw so the remaining top
                    // labels shift into place.
                    Ent.ResetAttributeLocation(BlockAttribute.Position.Top, entMgr.SensorPatternMgr.GetProductBlockDef(Ent.ProductID));
                    Ent.refreshSymbol = true;
                }
            }
        }
    }
}
