/*
 * Holds one product for the designer: its identity, catalog text, file references, 2D, 3D and
 * riser models, spare-count settings and a list of DeviceProperties objects, and answers
 * classification questions about it. Most Is... checks pass a rule key and this product to
 * ProdIsType on the project-wide JsonRuleLookup and return false while that lookup is null; others
 * read the ConnectivityProperties entry, the SOO attributes or plain string fields. Most property
 * objects are added through get-or-add Set... methods, and ResetDeviceProperties clears the list
 * and rebuilds it through the Determine... methods. Copies are made by round-tripping the product
 * through protobuf bytes built from a runtime type model, then assigning the ID and Guid.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.Project;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;

    /// <summary>
    /// Sorts by label through CompareTo, and reads shared project settings and rules from
    /// Project.Project.Instance in several members, so those members depend on that singleton being
    /// set up.
    /// </summary>
    public class Product : IComparable<Product>
    {
        /// <summary>The first part of the label of a product made for a group of catalogs ("header|group").</summary>
        public const string CATALOG_HEADER = "Catalog";
        /// <summary>
        /// Backing field for Label; the setter keeps it trimmed, and it stays null on a product
        /// made with the parameterless constructor until a non-null label is assigned.
        /// </summary>
        private string _label;

        /// <summary>
        /// The first four members take the values 0 to 3 by position, and the later ones continue
        /// in declaration order, so reordering or inserting members changes the number behind each
        /// name.
        /// </summary>
        public enum ObjectType
        {
            Control,
            Luminaire,
            Wire,
            Service,
            // Kinds that callers pick out apart from the four above (appended, so the values
            // saved for the four stay as they were).
            ControlPart,
            Package,
            SymbolGroup,
            Accessories,
            group,
            SYMBOL,
            NPanel
        }

        /// <summary>
        /// Browsable(false) hides a member from a PropertyGrid; members marked Browsable(true) show
        /// there, under their DisplayName when one is given.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string SpecSheetFile { get; set; } = string.Empty;

        /// <summary>
        /// A public field rather than a property; CreateXML writes it as the ProductPageURL
        /// attribute, with null written as an empty string.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string ProductPageURL;
        [System.ComponentModel.Browsable(false)]
        public bool UseWipeoutPlan { get; set; } = true;

        /// <summary>
        /// ResetPlanWipeOut rebuilds this same style, a fill built from a color with alpha 0, so
        /// the initializer and that method must be changed together.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public FillStyle PlanWipeoutStyle { get; set; } = new FillStyle(true, System.Drawing.Color.FromArgb(0, 0, 0, 0), true);


        /// <summary>
        /// Builds a product with a fresh Guid and a placeholder 2D symbol from DefaultSymbols. A
        /// Control also gets a ConnectivityProperties at once: maxChildren 1, not network level,
        /// IsnLight false, after any values the rule lookup supplies.
        /// </summary>
        public Product(int id, ObjectType type, string label = "")
        {
            ID = id;
            Type = type;
            Guid = Guid.NewGuid();
            Label = label;
            Properties = new List<DeviceProperties>();
            DefaultSymbols();
            if (type == ObjectType.Control)
            {
                //Set a control's default connectivity properties initially
                SetConnectivityProperties(1, false, false);
            }
        }

        /// <summary>
        /// Creates only the Properties list, so GetProperty and the Is... checks work on an empty
        /// product; Guid, Label, Model2D and Type keep their defaults.
        /// </summary>
        public Product()
        {
            Properties = new List<DeviceProperties>();
        }

        //Added for perf changes by keeping it for session (setting in PLP) and it can be used to clear on reset buttons
        //Note: on backend project data it will be ProductGroup.Product
        public bool justLoadedFromFavorites;

        #region Properties

        /// <summary>
        /// Only the constructor and the copy methods in this class assign ID, because the setter is
        /// private.
        /// </summary>
        [System.ComponentModel.Browsable(false)] 
        public int ID { get; private set; }


        public Guid Guid { get; set; }
        /// <summary>
        /// CreateXML writes this value under the attribute name "ProductID", not "SyncControlID".
        /// </summary>
        public int SyncControlID { get; set; } //this is only used to sync group to SymbolGroup
        [System.ComponentModel.Browsable(false)]
        public ObjectType Type { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Product Label")]
        [System.ComponentModel.ReadOnly(false)]
        public string Label
        {
            get { return _label; }
            // A null assignment is ignored, so the previous label stays. Other values are trimmed,
            // e.g. "  A1 " is stored as "A1".
            set { if (value != null) _label = value.Trim(); }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DisplayName("Catalog")]
        [System.ComponentModel.Description("Add a longer description here")]
        public string Catalog { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.ReadOnly(true)]
        public string Manufacturer { get; set; }

        [System.ComponentModel.Browsable(false)]
        public string Series { get; set; }

        [System.ComponentModel.Browsable(false)]
        public int SeriesID { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Description 1")]
        public string ShortDescription { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Description 2")]
        [System.ComponentModel.Description("Add a longer description here")]
        public string LongDescription { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public string DataPath { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public DateTime Modified { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public Dictionary<string, string> AdditionalAttributes { get; set; }

        [System.ComponentModel.Browsable(true)]
        public string Category { get; set; }
        public string AgileDivision { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public BlockDefinition Model2D { get; set; }

        [System.ComponentModel.Browsable(false)]
        public Entity[] Model2DText { get; set; }

        [System.ComponentModel.Browsable(false)]
        public string Model2dTextContent { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public BlockDefinition Model3D { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public string Model2DFile { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public string Model3DFile { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public string SpecSheetURL { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public ProductWebDocument[] LinkedSpecSheetFiles { get; set; }

        public BlockDefinition RiserModel { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public string RiserModelFile { get; set; }

        [System.ComponentModel.Browsable(false)]
        public string RevitModelFile { get; set; }

        public Entity[] Image { get; set; }

        [System.ComponentModel.Browsable(false)]
        public string ImageFile { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public string CustomLegendImageFile { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public int Spares { get; set; }

        public Dictionary<double, int> SparesByLength { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public bool SparesUsePercent { get; set; }
        [System.ComponentModel.Browsable(false)] 
        public int SparesAbsolute { get; set; }
        [System.ComponentModel.Browsable(false)] 
        public int SparesPercent { get; set; }
        [System.ComponentModel.Browsable(false)] 
        public int SparesMinimum { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public bool FromCache { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public double Wattage { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public double Voltage { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public bool IsProductGroup { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public bool IsSymbolGroup { get; set; }

        [System.ComponentModel.Browsable(false)] 
        public bool Hidden { get; set; }

        /// <summary>
        /// Full path to the image, or null when DataPath or ImageFile is empty. Example: DataPath
        /// "Lum\A1" and ImageFile "a.png" give ProjectProductsPath\Lum\A1\a.png.
        /// </summary>
        public string ImageFullFilePath
        {
            get
            {
                if (!string.IsNullOrEmpty(DataPath) && !string.IsNullOrEmpty(ImageFile))
                {
                    // Path.Combine drops the earlier parts when a later one is rooted, so an
                    // absolute ImageFile or DataPath replaces the project products path.
                    return Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, Path.Combine(DataPath, ImageFile));
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Built the same way as ImageFullFilePath, from CustomLegendImageFile instead of
        /// ImageFile, with the same null result when either part is empty.
        /// </summary>
        public string CustomLegendImageFullFilePath
        {
            get
            {
                if (!string.IsNullOrEmpty(DataPath) && !string.IsNullOrEmpty(CustomLegendImageFile))
                {
                    return Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, Path.Combine(DataPath, CustomLegendImageFile));
                }
                else
                    return null;
            }
        }
        #endregion

        #region Layer Properties

        //  made these public -- too difficult to do import otherwise
        public EntityManager.LayerManager Model2DLayers { get; set; }
        /// <summary>
        /// Layer managers for the 3D and riser models, kept alongside Model2DLayers for the 2D
        /// model.
        /// </summary>
        public EntityManager.LayerManager Model3DLayers { get; set; }
        public EntityManager.LayerManager ModelRiserLayers { get; set; }

        #endregion

        /// <summary>
        /// IsEmergency is set to true by DetermineIsEmergency and is never set back to false by
        /// this class, not even by ResetDeviceProperties.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Emergency")]
        public bool IsEmergency { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Critical")]
        public bool IsCritical { get; set; }

        [System.ComponentModel.Browsable(false)]
        public bool UserCreated { get; set; }

        /// <summary>
        /// Holds at most one object of each type when it is filled only through the Set... and
        /// Get... helpers. GetProperty returns the first match, so list order decides which object
        /// wins if a type appears twice.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public List<DeviceProperties> Properties { get; set; }

        //Added for the COSS DE integration
        [System.ComponentModel.Browsable(false)]
        public SOOProperties SOOAttributes { get; set; }

        #region DeepCopy solutions.
        /// <summary>
        /// Copies a product using protobuf serialization, giving it the new id and a new guid
        /// </summary>
        public static Product CopyProduct(int id, Product prod)
        {
            // The copy is a full serialize and deserialize round trip, so it shares no objects
            // with prod as far as the type model covers them.
            Product newProd = byteToObject(prod.ToByteArray());
            newProd.ID = id;
            // FromCache is copied from the source after deserialization, so the copy reports the
            // source's value whatever the bytes carried.
            newProd.FromCache = prod.FromCache;
            newProd.Guid = System.Guid.NewGuid(); //Need New guid for copies and syncgroups
            return newProd;
        }


        /// <summary>
        /// Simplest copy solution, copies products using protobuf serialization to protect from errors
        /// Used for Create Sync Group in the product editor
        /// </summary>
        /// <returns></returns>
        public Product DeepCopy(int id, Guid guid)
        {
            // Same round trip as CopyProduct, but the caller picks the Guid, so a copy can keep
            // the source's Guid when both must be matched together.
            Product product = byteToObject(this.ToByteArray());
            product.ID = id;
            product.FromCache = this.FromCache;
            product.Guid = guid;
            return product;
        }

        public Product DeepCopy()
        {
            // Keeps both ID and Guid, so the result stands for the same product as this instance
            // but shares no object graph with it.
            return DeepCopy(this.ID, this.Guid);
        }
        /// <summary>
        /// Restores the wipeout settings that the property initializers give a new product.
        /// </summary>
        public void ResetPlanWipeOut()
        {
            UseWipeoutPlan = true;
            PlanWipeoutStyle = new FillStyle(true, System.Drawing.Color.FromArgb(0, 0, 0, 0), true);
        }
        #endregion

        /// <summary>
        /// Builds the product type model for ProductManager.CurrentVersion, then adds the entity
        /// types for EntityManager.CurrentVersion so that model geometry inside the product can be
        /// written.
        /// </summary>
        public byte[] ToByteArray()
        {
            // Passing null asks ProductManager to provide the model; the entity definitions are
            // then added to that same model.
            RuntimeTypeModel rtm = ProductManager.DefineProductMetaInfo(null, ProductManager.CurrentVersion);
            EntityManager.EntityManager.DefineEntityMetaInfo(rtm, EntityManager.EntityManager.CurrentVersion);
            using (MemoryStream ms = new MemoryStream())
            {
                // Any exception during serialization is swallowed, and the bytes written so far
                // are returned, possibly none. byteToObject then gets a short or empty array.
                try
                {
                    rtm.Serialize(ms, this);
                }
                catch (Exception)
                {
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Used to copy products, also several times a second on a drag event
        /// </summary>
        /// <param name="arr"></param>
        /// <returns></returns>
        public static Product byteToObject(byte[] arr)
        {
            // Prepares the same product and entity metadata as ToByteArray before reading, so the
            // bytes are read against matching type definitions.
            RuntimeTypeModel rtm = ProductManager.DefineProductMetaInfo(null, ProductManager.CurrentVersion);
            EntityManager.EntityManager.DefineEntityMetaInfo(rtm, EntityManager.EntityManager.CurrentVersion);
            // A null array makes the MemoryStream constructor throw ArgumentNullException here,
            // outside the try, so the caller sees that exception instead of a null result.
            using (MemoryStream ms = new MemoryStream(arr))
            {
                try
                {
                    // Any exception while reading the bytes makes the method return null, so
                    // callers must check for null.
                    return Serializer.Deserialize<Product>(ms);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Text placed in the product's symbol. When the product schedule asks to remove text from
        /// symbols, the label without line breaks is always used. Otherwise a non-empty
        /// Model2dTextContent wins over the label.
        /// </summary>
        public string ReferenceLabel
        {
            //Labels: Note ID is the same as for the module handling the information
            get
            {
                //Remove the line break when the label is inserted in a symbol for the product.
                if((Project.Project.Instance.ProductSchedule != null) && Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols)
                {
                    return IXRARIX.Common.StringHelper.RemoveLineBreaks(Label);
                }

                // Model2dTextContent is returned as stored, without removing line breaks; only the
                // label fallback is flattened.
                if (!string.IsNullOrEmpty(Model2dTextContent))
                    return Model2dTextContent;
                else
                    return IXRARIX.Common.StringHelper.RemoveLineBreaks(Label);
            }
        }

        /// <summary>
        /// Set default symbols for failed model, for occupancy sensors or anything else
        /// </summary>
        protected void DefaultSymbols()
        {
            // Builds a one-entity block: a 2 by 2 rectangle at the origin with a solid style,
            // stored as Model2D under block id -1. The constructor calls this, so any later model
            // load replaces it.
            List<Entity> UnknownSymbol = new List<Entity>();
            Rectangle rectangle = new Rectangle(1, new Vector3(), 2, 2);
            rectangle.Style = new LineStyle(2, LineStyle.openGLStyles.SOLID);
            UnknownSymbol.Add(rectangle);
            Model2D = new BlockDefinition(-1, UnknownSymbol.ToArray());
        }

        /// <summary>
        /// Returns the first symbol entity as the wire's line style. It gives null unless the
        /// product is a Wire and Model2D.Symbol starts with a Polyline.
        /// </summary>
        public Polyline GetWireLineStyle()
        {
            if ((Type == ObjectType.Wire) && (Model2D != null) && (Model2D.Symbol != null) && (Model2D.Symbol.Length > 0) && (Model2D.Symbol[0] is Polyline) )
            {
                return (Polyline)Model2D.Symbol[0];
            }
            else
                return null;
        }

        /// <summary>
        /// Comparison operator for sorting products lists
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Product other)
        {
            // Labels with the same letter part are ordered by their numeric part, so numbers
            // compare as integers rather than text. If the helpers give "A" with 10 and "A" with 2
            // for "A10" and "A2", then A2 sorts first. Otherwise the letter parts are compared as
            // strings.
            if (StringHelper.LettersFromDirtyString(this.Label) == StringHelper.LettersFromDirtyString(other.Label))
                return StringHelper.IntFromDirtyString(this.Label).CompareTo(StringHelper.IntFromDirtyString(other.Label));
            else
                return StringHelper.LettersFromDirtyString(this.Label).CompareTo(StringHelper.LettersFromDirtyString(other.Label));
        }

        /// <summary>
        /// Writes a flat summary element with attributes only. Null strings become empty strings,
        /// Type is written as its enum name, and Modified uses DateTime.ToString, so its text
        /// follows the current culture.
        /// </summary>
        public XElement CreateXML()
        {
            return new XElement("Product",
                new XAttribute("ID", ID),
                new XAttribute("Type", Type),
                new XAttribute("Label", Label ?? string.Empty),
                new XAttribute("Catalog", Catalog ?? string.Empty),
                new XAttribute("Manufacturer", Manufacturer ?? string.Empty),
                new XAttribute("Series", Series ?? string.Empty),
                new XAttribute("SeriesID", SeriesID),
                new XAttribute("ShortDescription", ShortDescription ?? string.Empty),
                new XAttribute("LongDescription", LongDescription ?? string.Empty),
                new XAttribute("ProductID", SyncControlID),
                new XAttribute("ProductPageURL",ProductPageURL ?? string.Empty),
                new XAttribute("DataPath", DataPath ?? string.Empty),
                new XAttribute("Model2DFile", Model2DFile ?? string.Empty),
                new XAttribute("RiserModelFile", RiserModelFile ?? string.Empty),
                new XAttribute("ImageFile", ImageFile ?? string.Empty),
                new XAttribute("Modified", Modified.ToString()),
                new XAttribute("CustomLegendImageFile", CustomLegendImageFile ?? string.Empty)
                );
        }

        /// <summary>
        /// Uses an is test, so a subclass of T also matches. The first match in list order is
        /// returned, and null when none is present.
        /// </summary>
        public T GetProperty<T>() where T : DeviceProperties
        {
            foreach (DeviceProperties prop in Properties)
            {
                if (prop is T)
                {
                    return prop as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes only the first object that is a T.
        /// </summary>
        public void RemoveProperty<T>() where T : DeviceProperties
        {
            foreach (DeviceProperties prop in Properties)
            {
                if (prop is T)
                {
                    Properties.Remove(prop);
                    // The break ends the foreach right after Remove; going on to iterate a List
                    // changed during enumeration would throw InvalidOperationException.
                    break;
                }
            }
        }

        /// <summary>
        /// Adds a LuminaireProperties only for Luminaire products; other types are left unchanged.
        /// </summary>
        public void DetermineLuminaireProperties()
        {
            if (Type == ObjectType.Luminaire)
            {
                SetLuminaireProperties();
            }
        }

        /// <summary>
        /// Get-or-add: an existing LuminaireProperties is returned unchanged, so repeated calls
        /// never add a second one.
        /// </summary>
        public LuminaireProperties SetLuminaireProperties()
        {
            LuminaireProperties luminaireProperties = GetProperty<LuminaireProperties>();
            if (luminaireProperties != null)
            {
                return luminaireProperties;
            }

            LuminaireProperties props = new LuminaireProperties();
            Properties.Add(props);

            return props;
        }

        /// <summary>
        /// Needs the rule lookup and a match on the "DetermineIsEmergency" rule. It marks the
        /// product emergency and recolors its symbol; a non-match leaves IsEmergency as it was.
        /// </summary>
        public void DetermineIsEmergency()
        {
            //BV-1829 Added new Emergency Driver--> will make fixture emergency when Emenergency Driver is on
            if (Project.Project.Instance.JsonRuleLookup != null && Project.Project.Instance.JsonRuleLookup.ProdIsType("DetermineIsEmergency", this))
            {
                IsEmergency = true;
                // Every entity in Model2D.Symbol is recolored red in place, so any other holder of
                // these same entity objects sees the red color too.
                if (Model2D != null && Model2D.Symbol != null) //BV-1126 EM lighting is displayed in red color in symbol
                {
                    foreach (Entity entity in Model2D.Symbol)
                    {
                        entity.Color = System.Drawing.Color.Red;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a RadioProperties when the "DetermineRadioRange" rule matches. IsRadio reports true
        /// only after this has added one.
        /// </summary>
        public void DetermineRadioRange()
        {
            if ( Project.Project.Instance.JsonRuleLookup != null &&  Project.Project.Instance.JsonRuleLookup.ProdIsType("DetermineRadioRange",this))
            {
                // No existing-entry check is made, so each call with a matching rule appends
                // another RadioProperties. ResetDeviceProperties clears the list before calling
                // this, which keeps it to one there.
                Properties.Add(new RadioProperties());
            }
        }

        /// <summary>
        /// Only Control products are tested against the "DetermineRelayProperties" rule, and a
        /// match adds a RelayProperties through the get-or-add SetRelayProperties.
        /// </summary>
        public void DetermineRelayProperties()
        {
            //whether is a relay or not doesn't depend on the 'sequenceid', 'sensor switch' or 'dali equiped'.
            if (Type == Product.ObjectType.Control)
            {
                if (Project.Project.Instance.JsonRuleLookup != null && Project.Project.Instance.JsonRuleLookup.ProdIsType("DetermineRelayProperties", this))
                {
                    SetRelayProperties();
                }
            }
        }

        /// <summary>
        /// Adds a PanelProperties only for a Control that matches the "DeterminePanelProperties"
        /// rule; a null lookup skips it.
        /// </summary>
        public void DeterminePanelProperties()
        {
            if (Type == ObjectType.Control && Project.Project.Instance.JsonRuleLookup != null && Project.Project.Instance.JsonRuleLookup.ProdIsType("DeterminePanelProperties", this))
            {
                SetPanelProperties();
            }
        }

        /// <summary>
        /// Ensures a ConnectivityProperties exists and carries the given maxChildren, isNetwork and
        /// isnLight values. It tries an existing entry first, then one the rule lookup adds, then a
        /// new entry with an empty wire-rule dictionary. The arguments always overwrite what the
        /// lookup set for these three fields.
        /// </summary>
        public ConnectivityProperties SetConnectivityProperties(int maxChildren, bool isNetwork = false, bool isnLight = true)
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            if (connProp != null)
            {
                connProp.IsNetworkLevel = isNetwork;
                connProp.IsnLight = isnLight;
                connProp.MaxChildren = maxChildren;

                //Handles changes from a JobForm Update, which clears and resets these
                if (connProp.WireConnectionRules == null && Project.Project.Instance.JsonRuleLookup != null)
                {
                    // An entry whose wire rules were cleared gets them filled in again by the rule
                    // lookup, but only when a lookup exists.
                    Project.Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(this, true);
                }
                return connProp;
            }
            // With no entry yet, the rule lookup is asked to build connectivity data for this
            // product first; it may add the ConnectivityProperties that the next lookup finds.
            if (Project.Project.Instance.JsonRuleLookup != null)
            {
                Project.Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(this, true);
            }

            // Looks again, because the DetermineConnectivityProperties call above may have added
            // the entry.
            connProp = GetProperty<ConnectivityProperties>();
            if (connProp != null)
            {
                connProp.IsNetworkLevel = isNetwork;
                connProp.IsnLight = isnLight;
                connProp.MaxChildren = maxChildren;
                return connProp;
            }


            // Used when there is no lookup or the lookup added nothing. An empty dictionary rather
            // than null makes IsDCDevice, IsCustomWire and similar checks find no wires instead of
            // skipping on null.
            ConnectivityProperties props = new ConnectivityProperties(isNetwork, maxChildren, isnLight);
            props.WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();
            Properties.Add(props);

            return props;
        }

        /// <summary>
        /// Turns IsnLight on for any product whose connectivity marks it as IsnLightAir, so
        /// IsnLightEnabled also holds for those products.
        /// </summary>
        public void CleanupConnectivityProperties()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            if (connProp != null && connProp.IsnLightAir)
            {
                connProp.IsnLight = true;
            }
        }

        /// <summary>
        /// Rebuilds every device property from the rules: the list is emptied, connectivity is
        /// rebuilt first, then relay, luminaire, panel, emergency and radio entries. The rule
        /// lookup must be set before this is called, since the next line calls it without a null
        /// check.
        /// </summary>
        public void ResetDeviceProperties()
        {
            Properties.Clear();
            Project.Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(this, false);
            DetermineRelayProperties();
            DetermineLuminaireProperties();
            DeterminePanelProperties();
            // Because Clear does not touch IsEmergency or the symbol colors, a product that was
            // emergency stays so even if the rule no longer matches.
            DetermineIsEmergency();
            DetermineRadioRange();
        }

        /// <summary>
        /// This and the checks below read one flag from ConnectivityProperties and return false
        /// when the product has no such entry.
        /// </summary>
        public bool IsNetworkLevel()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            return connProp != null && connProp.IsNetworkLevel;
        }

        public bool IsnLightEnabled()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            return connProp != null && connProp.IsnLight;
        }

        public bool IsnLightAir()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            return connProp != null && connProp.IsnLightAir;
        }

        public bool IsBatteryPowered()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            return connProp != null && connProp.IsBatteryPowered;
        }

        public bool IsSensorSwitchAir()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            return connProp != null && connProp.IsJOT;
        }

        /// <summary>
        /// True only for a symbol group whose group, found by this product's ID in the project's
        /// symbol group manager, is flagged as a DC hub. Any missing piece gives false.
        /// </summary>
        public bool IsDCHub()
        {
            if (!IsSymbolGroup)
                return false;

            //if the SymbolGroupManager is not ready, just return false.
            if (Project.Project.Instance.SymGroupManager == null)
                return false;

            IXRARIX.BaseDesigner.Project.SymbolGroup grp = Project.Project.Instance.SymGroupManager.GetGroup(ID);
            if (grp == null)
                return false;

            return grp.IsDCHUB;
        }

        public bool IsDCHubPort()
        {
            string prodCat = Catalog == null ? "" : Catalog.ToLowerInvariant();
            string prodDesc = ShortDescription == null ? "" : ShortDescription.ToLowerInvariant();
            // Compares whole strings without regard to case, and only for hidden products.
            // Example: a hidden product with Catalog "DD" or ShortDescription "DC2DC Port" returns
            // true.
            return Hidden && (prodDesc == "dc2dc port" || prodCat == "dd");
        }

        /// <summary>
        /// IsDCHubNio and IsDCHubNioBP split hidden products whose catalog starts with "nio" by
        /// whether it contains " ezph" with the leading space. Example: "NIO EZPH" is only BP, and
        /// "NIO-X" is only Nio.
        /// </summary>
        public bool IsDCHubNio()
        {
            if (Catalog == null)
                return false;

            string prodCat = Catalog.ToLowerInvariant();
            return Hidden && prodCat.StartsWith("nio") && !prodCat.Contains(" ezph");
        }

        public bool IsDCHubNioBP()
        {
            if (Catalog == null)
                return false;

            string prodCat = Catalog.ToLowerInvariant();
            return Hidden && prodCat.StartsWith("nio") && prodCat.Contains(" ezph");
        }

        /// <summary>
        /// Tests the "IsDaliController" rule key, not a key named after this method.
        /// </summary>
        public bool IsNPS80DALI()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }
            //Added back for G22 to display extra connectivity options
            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsDaliController", this);
        }

        public bool IsAirAndWired()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }
            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsAirAndWired", this);
        }

        /// <summary>
        /// True when the product's wire rules include the DC2DC connection wire. It is false with
        /// no ConnectivityProperties or no wire rules.
        /// </summary>
        public bool IsDCDevice()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            if (connProp != null)
            {
                ConnectivityProperties connectivityProps = (ConnectivityProperties)connProp;
                if (connectivityProps.WireConnectionRules != null)
                {
                    if (connectivityProps.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.DC2DC))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //Gets mounting height from json. If no value in json, it goes to default rules.
        public double CalcMountingHeight()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                Project.Project.Instance.JsonRuleLookup = new ReadJsonRules();
            }

            // Mounting-height rules are loaded on first use and reused by later calls through the
            // shared lookup.
            if (Project.Project.Instance.JsonRuleLookup != null && Project.Project.Instance.JsonRuleLookup.mountingHeightRules == null)
            {
                Project.Project.Instance.JsonRuleLookup.ReadJsonMountingHeightRules();
            }
            return Project.Project.Instance.JsonRuleLookup.DetermineMountingHeightProperties(this);
        }

        //Check mounting height existence in default or rules json. Will drastically change values if missing and 'm' is used in conversions.
        public bool HasDefaultMountingHeight()
        {
            // Same lazy setup as CalcMountingHeight, so either method may be called first.
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                Project.Project.Instance.JsonRuleLookup = new ReadJsonRules();
            }

            if (Project.Project.Instance.JsonRuleLookup != null && Project.Project.Instance.JsonRuleLookup.mountingHeightRules == null)
            {
                Project.Project.Instance.JsonRuleLookup.ReadJsonMountingHeightRules();
            }

            return Project.Project.Instance.JsonRuleLookup.HasMountingHeightProperties(this);
        }

        //Checks if should orient json based on the type of product.
        public bool ShouldOrient()
        {
            // Same lazy setup, but it loads the place-orient rules rather than the mounting-height
            // rules before asking the lookup.
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                Project.Project.Instance.JsonRuleLookup = new ReadJsonRules();
            }
            //Read from json if null.
            if(Project.Project.Instance.JsonRuleLookup != null && Project.Project.Instance.JsonRuleLookup.placeOrientRules == null)
            {
                Project.Project.Instance.JsonRuleLookup.ReadJsonPlaceOrientRules();
            }

            return Project.Project.Instance.JsonRuleLookup.DeterminePlaceOrientProperties(this);
        }

        /// <summary>
        /// Requires both the "IsGateway" rule and network-level connectivity, so a matching product
        /// without IsNetworkLevel is not a gateway. IsNecyREM and IsNecyAir follow the same
        /// pattern.
        /// </summary>
        public bool IsGateway()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            //bv-1845 NGC
            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsGateway", this) && IsNetworkLevel();
        }

        public bool IsNecyREM()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsNecyREM", this) && IsNetworkLevel();
        }

        public bool IsNecyAir()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsNecyAir", this) && IsNetworkLevel();
        }

        /// <summary>
        /// From here, most checks are bare rule lookups by a key equal to the method name. They
        /// return false when the rule lookup is absent; IsEthernetSwitch and IsSnapshotController
        /// also require IsnLightEnabled.
        /// </summary>
        public bool IsNecyRepl()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsNecyRepl", this);
        }

        public bool IsGatewayTouchscreen()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsGatewayTouchscreen", this);
        }

        public bool IsNECYD()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsNECYD", this);
        }

        public bool IsNECYDEXT150()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsNECYDEXT150", this);
        }

        public bool IsPS150()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsPS150", this);
        }

        public bool IsPlugLoadController()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsPlugLoadController", this);
        }

        public bool CanControlPlugLoad()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("CanControlPlugLoad", this);
        }

        //Identifies tuneable white fixtures by search terms in the description
        public bool IsTuneableWhiteFixture()
        {
            // Only luminaires are tested. The lowercased short description is searched for six
            // spellings of tuneable or tunable white, with a space, a hyphen or nothing between
            // the words.
            if (Type == ObjectType.Luminaire && ShortDescription != null)
            {
                string ToSearch = this.ShortDescription.ToLowerInvariant();
                return ToSearch.Contains("tuneable white") || ToSearch.Contains("tuneablewhite") || ToSearch.Contains("tuneable-white") || ToSearch.Contains("tunable white") || ToSearch.Contains("tunablewhite") || ToSearch.Contains("tunable-white");
            }
            return false;
        }

        /// <summary>
        /// bv-673: helper function to inspect the product to see if it is a nLight Buspower CAT5 isolator 
        /// </summary>
        /// <returns>true if the product is an nLight CAT5 bus power isolator</returns>
        public bool IsCat5Isolator()
        {
            // True only for a product with a "nLight Buspower" bus-power rule that blocks power
            // and supplies zero bus power, and with a CAT5 wire rule whose Count is at least one.
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            if (connProp != null)
            {
                if (connProp.BusPowerRules == null)
                {
                    // Bus-power rules are loaded on first use and stored on the connectivity
                    // entry, so later calls skip the JSON read.
                    connProp.GetBusPowerRulesFromJSON(this);
                }
                if (connProp.BusPowerRules != null && connProp.WireConnectionRules != null && connProp.BusPowerRules.ContainsKey("nLight Buspower") && connProp.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
                {
                    var rule = connProp.BusPowerRules["nLight Buspower"];
                    if (rule.BlocksPower && rule.Buspower == 0 && connProp.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count >= 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// bv-789: helper function to quickly determine if a touchscreen or keypad has Fresco OS
        /// </summary>
        /// <returns>true if the product is a Fresco controller</returns>
        public bool IsFrescoTouchscreen()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsFrescoTouchscreen", this);
        }

        /// <summary>
        /// The cheap local checks run first: a Control with connectivity and a Modulus wire rule.
        /// Only then is the "IsModulusHeadUnit" rule consulted.
        /// </summary>
        public bool IsModulusHeadUnit()
        {
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            if (Project.Project.Instance.JsonRuleLookup == null || Type != ObjectType.Control || connProp == null)
                return false;

            if (connProp.WireConnectionRules == null)
                return false;

            if (!connProp.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.Modulus))
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsModulusHeadUnit", this);
        }

        /// <summary>
        /// bv-785: helper function to determine the maximum length a Modulus product may be, given the current properties assigned to it.
        /// This function only works for Modulus products, it does not work for the proper Modulus Head Unit, `isModulusHeadUnit()`
        /// This function will return zero if there is an error or the current settings are not valid. 
        /// It is somewhat expensive to call because it scans the csv tables parsed by the JsonRules for the proper table.
        /// </summary>
        /// <returns>The maximum length of the product</returns>
        public int GetMaxModulusFixtureLength()
        {
            // Every failure path returns 0, and no exception is raised for a missing series table,
            // missing column or missing row, so callers cannot tell these cases apart from a
            // length of 0.
            if (Project.Project.Instance.JsonRuleLookup == null)
                return 0;

            if (Project.Project.Instance.JsonRuleLookup.modulusSeriesTables == null)
            {
                // Series tables are read once and kept on the shared rule lookup.
                Project.Project.Instance.JsonRuleLookup.ReadModulusSeriesTables();
            }

            ModulusLuminaireProperties modulusProp = GetProperty<ModulusLuminaireProperties>();
            if (modulusProp == null)
                return 0;

            // do we have the series jump table?
            if (!Project.Project.Instance.JsonRuleLookup.modulusSeriesTables.ContainsKey(modulusProp.Series))
                return 0;
            // The product's ModulusLuminaireProperties.Series picks which table is read.
            DataTable table = Project.Project.Instance.JsonRuleLookup.modulusSeriesTables[modulusProp.Series];
            if (table == null)
                return 0;

            // table is columns of headers, rows with indirect LPF values in col 1, and the length-of-transition in the rest...

            // get the column for the selected indirect value by scanning the headers. init to err value
            int valueCol = -1;
            // Column 0 is skipped because it holds the row keys. The first header that parses to
            // IndirectLPF picks the column. Example: headers "", "0", "100" with IndirectLPF 100
            // give valueCol 2.
            for (int col = 1; col < table.Columns.Count; col++)
            {
                if (string.IsNullOrEmpty(table.Columns[col].ColumnName))
                    continue;

                int val = 0;
                if (int.TryParse(table.Columns[col].ColumnName, out val))
                    if (val == modulusProp.IndirectLPF)
                    {
                        valueCol = col;
                        break;
                    } // end if
            } // for all table columns.

            // Did we find the direct lpf value column?
            if (valueCol == -1)
                return 0;

            // get the transition length by scanning the rows of the table.
            for (int row = 0; row < table.Rows.Count; row++)
            {
                // note the rows are objects...
                object[] rowObject = table.Rows[row].ItemArray;

                // Rows are scanned in order, and the first row whose first cell parses to
                // DirectLPF and whose cell in valueCol parses as an integer gives the result.
                // Example: row "200","12","8" with DirectLPF 200 and valueCol 2 returns 8.
                if (rowObject == null || rowObject.Length == 0)
                    continue;

                int val = 0;
                // Cells are read with as string, so a cell that is not a string gives null, fails
                // TryParse, and its row is skipped.
                if (int.TryParse(rowObject[0] as string, out val))
                    if (val == modulusProp.DirectLPF)
                    {
                        // If this cell does not parse, the loop goes on to later rows rather than
                        // returning at once.
                        if (int.TryParse(rowObject[valueCol] as string, out val))
                            return val;
                    } // end if direct LPF matches

            } // end while we have rows

            // no matching row found
            return 0;

        } // end func GetMaxModulusFixtureLength()

        /// <summary>
        /// Identifies Occupancy Control devices to display their rings
        /// </summary>
        /// <returns></returns>
        public bool IsPCDM()
        {
            // A bare lookup of the "IsPCDM" rule.
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsPCDM", this);
        }
        
        /// <summary>
        /// Needs the "IsEthernetSwitch" rule and nLight connectivity both.
        /// </summary>
        public bool IsEthernetSwitch()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
                return false;

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsEthernetSwitch", this) && IsnLightEnabled();
        }

        //Added for snapshot controller
        public bool IsSnapshotController()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }
            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSnapshotController", this) && IsnLightEnabled();
        }

        /// <summary>
        /// NSW: whether the product matches the "IsShunt" rule.
        /// </summary>
        /// <returns></returns>
        public bool IsShunt()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsShunt", this);
        }

        public bool IsFresco()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsFresco", this);
        }

        public bool IsNDTC()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsNDTC", this);
        }

        public bool IsArpDTC()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsArpDTC", this);
        }

        /// <summary>
        /// True if any of the four time-clock checks holds; they are evaluated left to right and
        /// stop at the first true one.
        /// </summary>
        public bool IsTimeClockControl()
        {
            return IsGateway() || IsFrescoTouchscreen() || IsNDTC() || IsArpDTC();
        }

        public bool IsBridge()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsBridge", this);
        }

        /// <summary>
        /// Depends only on a RadioProperties being present, so the result follows
        /// DetermineRadioRange rather than a rule lookup.
        /// </summary>
        public bool IsRadio()
        {
            return GetProperty<RadioProperties>() != null;
        }

        public bool IsLANCloud()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsLANCloud", this);
        }

        public bool IsNComKit()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsNComKit", this);
        }

        /// <summary>
        /// Matches on the manufacturer name prefix without regard to case, with or without a space.
        /// Example: "Sensor Switch Inc" and "SensorSwitch" both give true.
        /// </summary>
        public bool IsSensorSwitch()
        {
            if (Manufacturer != null)
            {
                //search based on manufacturer
                string sensorSwitch = Manufacturer.ToLowerInvariant();
                if (sensorSwitch.StartsWith("sensor switch") || sensorSwitch.StartsWith("sensorswitch"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The Spod, power pack and CM checks below are bare rule lookups with keys equal to their
        /// method names.
        /// </summary>
        public bool IsSpodLowVolt()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSpodLowVolt", this);
        }

        public bool IsSpodLineVolt()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSpodLineVolt", this);
        }

        public bool IsSpodMWO()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSpodMWO", this);
        }

        public bool IsSpodDim()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSpodDim", this);
        }

        public bool IsSensorSwitchPowerPack()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSensorSwitchPowerPack", this);
                        
        }

        public bool IsSensorSwitchPowerPack2P()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSensorSwitchPowerPack2P", this);
        }

        public bool IsSensorSwitchPowerPack480V()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSensorSwitchPowerPack480V", this);
        }

        public bool IsSensorSwitchSecondaryPack()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSensorSwitchSecondaryPack", this);
        }

        public bool IsCMLowVolt()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsCMLowVolt", this);

        }

        public bool IsCMLineVolt()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsCMLineVolt", this);
            
        }

        public bool IsCMRelay()
        {
            if (Project.Project.Instance.JsonRuleLookup == null)
            {
                return false;
            }

            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsCMRelay", this);
        }

        /// <summary>
        /// A custom wire is a Wire product whose connectivity holds a Generic connection-wire rule.
        /// </summary>
        public bool IsCustomWire()
        {
            if (Type != ObjectType.Wire)
                return false;
            ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
            return connProp != null && connProp.WireConnectionRules != null && connProp.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.Generic);
        }

        /// <summary>
        /// Returns the first key the wire-rule dictionary enumerates, or null for non-wire products
        /// and for wires with no rules.
        /// </summary>
        public IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire? GetConnectionWire()
        {
            if (Type == ObjectType.Wire)
            {
                ConnectivityProperties connProp = GetProperty<ConnectivityProperties>();
                if (connProp != null && connProp.WireConnectionRules != null && connProp.WireConnectionRules.Count > 0)
                {
                    return connProp.WireConnectionRules.First().Key;
                }
            }
            return null;
        }

        public bool IsXpoint()
        {
            if (Project.Project.Instance.JsonRuleLookup == null) { return false; }
            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsXpoint", this);
        }

        public bool IsSwitch()
        {
            if (Project.Project.Instance.JsonRuleLookup == null) { return false; }
            return Project.Project.Instance.JsonRuleLookup.ProdIsType("IsSwitch", this);
        }

        /// <summary>
        /// Get-or-add. An existing entry has both symbol maps replaced by the given dictionaries,
        /// and a new entry is added with them; the dictionaries are stored, not copied.
        /// </summary>
        public OccupancySensorProperties SetOccupancySensorProperties(Dictionary<int, Entity[]> ring, Dictionary<int, Entity[]> fieldOfView)
        {
            OccupancySensorProperties ospProp = GetProperty<OccupancySensorProperties>();
            if (ospProp != null)
            {
                ospProp.RingSymbols = ring;
                ospProp.FieldOfViewSymbols = fieldOfView;
                return ospProp;
            }

            OccupancySensorProperties osProps = new OccupancySensorProperties();
            osProps.RingSymbols = ring;
            osProps.FieldOfViewSymbols = fieldOfView;
            Properties.Add(osProps);

            return osProps;
        }

        /// <summary>
        /// True with an OccupancySensorProperties entry, or, failing that, when the 2D symbol
        /// contains any SensorPoint entity.
        /// </summary>
        public bool HasCoveragePattern()
        {
            if (GetProperty<OccupancySensorProperties>() != null)
            {
                return true;
            }
            if ((Model2D != null) && (Model2D.Symbol != null))
            {
                return Model2D.Symbol.FirstOrDefault(x => x is SensorPoint) != null;
            }
            return false;
        }

        /// <summary>
        /// Get-or-add. A new RelayProperties takes its name from the SOO attributes: "Switch" when
        /// a device type mentions switch, else "Power Pack" when PowerPack is set. Otherwise the
        /// name stays at the RelayProperties default.
        /// </summary>
        public RelayProperties SetRelayProperties()
        {
            RelayProperties relayProps = GetProperty<RelayProperties>();
            if (relayProps != null)
                return relayProps;

            RelayProperties props = new RelayProperties();
            var sooAttributes = SOOAttributes;
            if (sooAttributes != null) {
                var isSwitch = false;
                if (sooAttributes.DeviceType != null)
                {
                    // The check ignores case, and exact "dimming switch" entries do not count.
                    // Example: ["Dimming Switch"] gives false, while ["Dimming Switch", "Wall
                    // Switch"] gives true. ShouldDisplayAsSwitch repeats this test, so the two
                    // must stay in step.
                    isSwitch = sooAttributes.DeviceType.Any(x => x.ToLower().Contains("switch") && x.ToLower() != "dimming switch");
                }
                
                if (isSwitch)
                {
                    props.Name = "Switch";
                } else if (sooAttributes.PowerPack)
                {
                    props.Name = "Power Pack";
                }

            }
            Properties.Add(props);

            return props;
        }

        /// <summary>
        /// Reports whether a RelayProperties is present, without adding one.
        /// </summary>
        public bool HasRelayProperty()
        {
            if (GetProperty<RelayProperties>() != null)
                return true;
                return false;
        }

        public bool HasElectricalProperty()
        {
            if (GetProperty<ElectricalProperties>() != null)
                return true;
            return false;
        }

        /// <summary>
        /// Despite its name this is get-or-add, so calling it adds an ElectricalProperties when
        /// none is present; HasElectricalProperty only checks.
        /// </summary>
        public ElectricalProperties GetElectricalProperties()
        {
            ElectricalProperties elecProp = GetProperty<ElectricalProperties>();
            if (elecProp != null)
            {
                return elecProp;
            }

            ElectricalProperties props = new ElectricalProperties();
            Properties.Add(props);
            return props;
        }

        public bool HasPanelProperty()
        {
            if (GetProperty<PanelProperties>() != null)
                return true;
            return false;
        }

        /// <summary>
        /// Looks only at the 2D symbol, unlike HasCoveragePattern, which also accepts an
        /// OccupancySensorProperties entry.
        /// </summary>
        public bool HasSensorPoint()
        {
            if (Model2D != null && Model2D.Symbol != null)
            {
                foreach (Entity sym in Model2D.Symbol)
                    if (sym is SensorPoint)
                        return true;
            }
                return false;
        }

        /// <summary>
        /// Get-or-add used by DeterminePanelProperties; an existing PanelProperties is returned
        /// unchanged.
        /// </summary>
        protected PanelProperties SetPanelProperties()
        {
            PanelProperties panelProps = GetProperty<PanelProperties>();
            if (panelProps != null)
                return panelProps;

            PanelProperties props = new PanelProperties();
            Properties.Add(props);
            return props;
        }

        /// <summary>
        /// Returns the spare count to add for a given quantity, using one of three modes.
        /// </summary>
        public int GetSpares(int Quantity)
        {
            // When only the plain Spares value is set, it is moved into SparesAbsolute and percent
            // mode is switched off. This writes to the product, and later calls fall through to
            // the absolute branch with the same result.
            if (Spares > 0 && SparesAbsolute <= 0 && SparesPercent <= 0)
            {
                SparesAbsolute = Spares;
                SparesUsePercent = false;
                return Spares;
            }
            else if (SparesUsePercent)
            {
                // Rounds up, then raises the result to SparesMinimum. Example: 15 percent of 10 is
                // 1.5, so 2; with SparesMinimum 3 the result is 3. A quantity of 0 gives
                // SparesMinimum.
                int spares = (int)Math.Ceiling(((double)SparesPercent * 0.01) * Quantity);
                if (spares < SparesMinimum)
                    spares = SparesMinimum;
                return spares;
            }
            else
                return SparesAbsolute;
        }

        
        /// <summary>
        /// bv-1704: Enable a service pack in PLP and Control properties. Disable it when added on canvas for changes to list display
        /// </summary>
        /// <returns></returns>
        public bool CanEnableNPS()
        {
            // The checks run in order, and the first one that decides returns. Critical, non-AIR
            // and battery-powered products are refused before the emergency and type tests.
            if (IsCritical)                                     //Disable critical lighting from receiving Service Pack
                return false;

            // Emergency products pass only as luminaires whose short description contains
            // "INTERNAL BATTERY", compared in upper case; other AIR luminaires pass outright.
            if (!IsnLightAir() || IsBatteryPowered())          //Disable if not AIR capable or battery powered
                return false;

            else if (IsEmergency)
                return (Type == ObjectType.Luminaire) && ShortDescription != null && ShortDescription.ToUpperInvariant().Contains("INTERNAL BATTERY");           //Only ezConfig EM Internal Battery lines add a service pack
            else if (Type == ObjectType.Luminaire)
                return true;                                    //Air capable luminaires absorb battery packs

            else
                return Project.Project.Instance.JsonRuleLookup.ProdIsType("CanEnableNPS", this);               //All relay control devices (even switches and NTOUCH models)
        }

        /// <summary>
        /// Whether the product is an nLight Air emergency device, so it appears in the list of devices (BOM).
        /// </summary>
        /// <returns></returns>
        public bool IsnAirEMDevice()
        {
            #region Disqualify product types
            // Requires AIR connectivity and the emergency flag. Controls then need a catalog
            // starting with "R" and containing " EM"; luminaires must not be battery powered.
            if (IsnLightAir() && IsEmergency)
            {
                if (!string.IsNullOrEmpty(Catalog) && Type == Product.ObjectType.Control)
                {
                    string catalog = Catalog.ToUpperInvariant();
                    // Compared in upper case. Example: "R123 EM" passes, while "R123EM" does not
                    // because the space is required.
                    if (catalog.StartsWith("R") && catalog.Contains(" EM"))
                    {
                        return true;
                    }
                }
                else if (Type == ObjectType.Luminaire)
                {
                    // Luminaires with internal battery devices dont contain battery packs so they wont be sent batteries
                    return !(IsBatteryPowered());
                }
            }
            return false;
            #endregion
        }

        /// <summary>
        /// A relay product counts as a power pack when it has no SOO attributes at all, or when
        /// those attributes set PowerPack.
        /// </summary>
        public bool IsPowerPack()
        {
            if(GetProperty<RelayProperties>() != null)
            {
                var sooAttributes = SOOAttributes;
                return sooAttributes == null || sooAttributes.PowerPack;
            } 
            return false;
        }
        /// <summary>
        /// True when the relay entry is named "Switch", or else when the SOO device types pass the
        /// same switch test that SetRelayProperties uses. This lets a product without a relay entry
        /// still show as a switch.
        /// </summary>
        public bool ShouldDisplayAsSwitch()
        {
            var relayProperties = GetProperty<RelayProperties>();
            if (relayProperties != null && relayProperties.Name == "Switch")
            {
                return true;
            }

            var sooAttributes = SOOAttributes;

            if (sooAttributes != null && sooAttributes.DeviceType != null)
            {
                return sooAttributes.DeviceType.Any(x => x.ToLower().Contains("switch") && x.ToLower() != "dimming switch");
            }

            return false;
        }
    }
}
