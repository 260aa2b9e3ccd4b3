/*
 * Turns a product catalog string into a DC hub symbol group and defines the protobuf-net schema
 * used to persist products. MakeDC2DCHub reads part counts and options from the lowercased catalog
 * and picks a background drawing to import into a new symbol-group designer data. It then places
 * inserts whose products come from GetDC2DCProduct, and registers a SymbolGroup that ties the
 * product ID to that designer data. GetDC2DCProduct returns a hidden control product with a
 * matching catalog, or builds one and adds it to schedule. DefineProductMetaInfo registers the
 * entity types first and then the field-number layout from MetaInfoVersion1. FallbackModel
 * registers a reduced subset of that layout without checking what the model already holds.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using ProtoBuf;
using ProtoBuf.Meta;

using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;

using Information = IXRARIX.BaseDesigner.Information;
using Products = IXRARIX.BaseDesigner.Products;
using Drawing = IXRARIX.BaseDesigner.Drawing;
using EntityManager = IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.Project
{
    public partial class ProductManager
    {
        #region Version Control
        /// <summary>
        /// Public and static, so a single value is shared by every ProductManager and can be
        /// changed by any caller.
        /// </summary>
        public static int CurrentVersion = 1;
        #endregion

        #region Methods
        #region Generate Products
        /// <summary>
        /// Converts prod into a DC hub symbol group: sets its flags, creates a design and
        /// symbol-group designer data, parses the catalog, sets the voltage, imports the
        /// background, places the inserts and finally registers the SymbolGroup. prod.Catalog must
        /// be non-null because it is lowercased straight away.
        /// </summary>
        public void MakeDC2DCHub(Information.Product prod)
        {
            prod.IsSymbolGroup = true;
            prod.UseWipeoutPlan = true;
            // A fresh Guid per call gives each hub its own custom data folder, even when two hubs
            // share a catalog.
            prod.DataPath = @"custom\" + Guid.NewGuid().ToString() + @"\";

            // Created before anything else because the rest of the method writes entities into
            // data.EntMgr and uses data.ID as the parent of imported entities and as the group's
            // designer ID.
            Design d = Project.Instance.AddDesign(prod.Catalog, 0);
            BaseDesignerData data = new BaseDesignerData(-1, Guid.NewGuid(), prod.Catalog, true, BaseDesignerData.Kind.SymbolGroup);
            Project.Instance.RegisterNewDesignerData(d, data, true);

            //parse product catalog string
            string cat = prod.Catalog.ToLowerInvariant();
            int numDD = 0;
            int numnLight = 0;
            int numnIO = 0;

            // Tokens are matched with a leading space, so they must follow a space in the catalog;
            // a token at the very start of the string does not match.
            bool is8zcct = cat.Contains(" 8zcct");
            bool isCCB = cat.Contains(" ccb");
            string fileName = Project.Instance.Properties.CommonProductsPath + "DCHUBs\\";

            // The DD count also picks the background file. Counts 1 and 2 share "DCHUB 2DD", and 3
            // and 4 share "DCHUB 4DD". Any catalog without a 1dd to 5dd token, including one with
            // no dd token at all, becomes 6. For example, "hub 3dd ccb" gives numDD 3 and the file
            // "DCHUB 4DD CCB.dwg".
            if (cat.Contains(" 1dd"))
            {
                numDD = 1;
                fileName += "DCHUB 2DD";
            }
            else if (cat.Contains(" 2dd"))
            {
                numDD = 2;
                fileName += "DCHUB 2DD";
            }
            else if (cat.Contains(" 3dd"))
            {
                numDD = 3;
                fileName += "DCHUB 4DD";
            }
            else if (cat.Contains(" 4dd"))
            {
                numDD = 4;
                fileName += "DCHUB 4DD";
            }
            else if (cat.Contains(" 5dd"))
            {
                numDD = 5;
                fileName += "DCHUB 5DD";
            }
            else
            {
                numDD = 6;
                fileName += "DCHUB 6DD";
            }

            // A 1niobp token adds exactly one bus-power nIO, so numnLight is only ever 0 or 1.
            if (cat.Contains(" 1niobp"))//bus
            {
                numnLight = 1;
            }

            // The CCB suffix goes after the DD part and before the extension, which is added
            // further down.
            if (isCCB)
                fileName += " CCB";

            // The checks run in order and the first match wins; if none matches, numnIO stays 0.
            if (cat.Contains(" 0nio"))
            {
                numnIO = 0;
            }
            else if (cat.Replace("niobp", "").Contains(" 1nio"))
            {
                numnIO = 1;
            }
            else if (cat.Contains(" 2nio"))
            {
                numnIO = 2;
            }
            else if (cat.Contains(" 3nio"))
            {
                numnIO = 3;
            }
            else if (cat.Contains(" 4nio"))
            {
                numnIO = 4;
            }
            else if (cat.Contains(" 5nio"))
            {
                numnIO = 5;
            }
            else if (cat.Contains(" 6nio"))
            {
                numnIO = 6;
            }

            fileName += ".dwg";

            //figure out voltage
            if (cat.Contains("120vac"))
                prod.Voltage = 120;
            else
                prod.Voltage = 277;

            // The branch above always sets either 120 or 277, so this test passes here, and the
            // electrical properties store the voltage as text.
            if (prod.Voltage > 0.0)
                prod.GetElectricalProperties().InputVoltage = prod.Voltage.ToString();

            //load background drawing and move its entities onto the background layer
            if (File.Exists(fileName))
            {

                // The file is converted into a separate entity manager first, then its entities
                // are moved into data.EntMgr. If the drawing has no entities, an error is logged
                // quietly and hub generation continues without a background.
                IXRARIX.BaseDesigner.EntityManager.EntityManager nEntMgr = ModelFromCAD(fileName, 1, Project.Instance.Units.LayoutUnits);
                if (nEntMgr.GetAllEntities().Count() == 0)
                {
                    Project.Instance.UI.SilentlyLogError(string.Format("DCHUB Background file was empty: {0}", fileName), null, "CreateDC2DCHub", null);
                }
                else
                {
                    // The imported manager takes on the parent designer ID and label height before
                    // its entities are handed over.
                    nEntMgr.ParentDesignerID = data.ID;
                    nEntMgr.ProductLabelHeight = data.EntMgr.ProductLabelHeight;

                    // The target's base block scale is read before the transfer and written onto
                    // the source manager afterwards, once the entities have been moved.
                    double blkDefScale = data.EntMgr.SensorPatternMgr.BaseBlkDefScale;

                    data.EntMgr.TakeUndoRedoEnts(nEntMgr.GetAllEntities());

                    Drawing.Layer BackgroundLayer = data.EntMgr.Layers.GetSystemLayerByType(EntityManager.LayerManager.SystemLayers.Background);
                    // At this point data.EntMgr holds only the imported background, so every
                    // entity in it goes onto the Background layer. The inserts are added after
                    // this loop and so keep their own layers.
                    foreach (Drawing.Entity e in data.EntMgr.GetAllEntities())
                    {
                        e.Layer = BackgroundLayer.ID;
                    }

                    nEntMgr.SensorPatternMgr.BaseBlkDefScale = blkDefScale;

                    // If a layout designer data exists, view settings are copied from the first
                    // one; with no layout, this step is skipped.
                    BaseDesignerData layoutData = Project.Instance.GetLayoutDesignerData().FirstOrDefault();
                    if (layoutData != null)
                    {
                        data.EntMgr.SyncViewProperties(layoutData.EntMgr);
                    }
                }
            }
            else
            {
                // A missing file is only logged, and the hub still gets its inserts with no
                // background.
                Project.Instance.UI.SilentlyLogError(string.Format("Could not find DCHUB Background file: {0}", fileName), null, "CreateDC2DCHub", null);
            }

            //create backing products
            Information.Product nIOProd = null;
            Information.Product nLightProd = null;
            Information.Product ddProd = null;

            // Backing products are fetched only for counts above zero, so unused ones stay null
            // and no hidden products are created for them. The 8zcct option selects the 8-zone
            // nIO; otherwise the 16-zone one is used.
            if (numnIO > 0)
            {
                nIOProd = GetDC2DCProduct(is8zcct ? "nIO 8ZCCT" : "nIO 16ZSW");
            }
            if (numnLight > 0)
            {
                nLightProd = GetDC2DCProduct("nIO EZPH");
            }
            if (numDD > 0)
            {
                ddProd = GetDC2DCProduct("DD");
            }

            double runningY = 0;
            double Xratio_dd = 0;
            double Xratio_nio = 0;

            // Spacing in project units: nIO rows step 3 ft, DD pairs use 1 ft inside a pair and 2
            // ft between pairs, and every insert sits at Z 10 ft.
            double nioAdvY = Project.Instance.Units.ConvertFeetTo(3.0, true);
            double ddAdvY1 = Project.Instance.Units.ConvertFeetTo(1.0, true);
            double ddAdvY2 = Project.Instance.Units.ConvertFeetTo(2.0, true);
            double Z1 = Project.Instance.Units.ConvertFeetTo(10.0, true);

            // nIO inserts stack downward in a column at X 0, starting at Y 0, with one 3 ft step
            // per insert.
            for (int i = 0; i < numnIO; i++)
            {

                //generate insert
                Drawing.ProductInsert insert = data.EntMgr.AddProductLocation(new Drawing.Vector3(Xratio_nio, runningY, Z1), nIOProd);
                insert.Name = string.Format("DCHUB NIO{0}", i + 1);

                // Each nIO covers two DD ports, P(2i+1) to P(2i+2). A single nIO covers every port
                // instead. For example, two nIOs give "(DD P1 - P2)" and "(DD P3 - P4)", while one
                // nIO with numDD 4 gives "(DD P1 - P8)".
                data.EntMgr.AddAttribue(ref insert, "SwitchZone", string.Format("(DD P{0} - P{1})", i + i + 1, numnIO == 1 ? numDD + numDD : i + i + 2));

                runningY -= nioAdvY;
            }

            // The bus-power insert continues the same column just below the last nIO, because
            // runningY carries over from the loop above.
            for (int i = 0; i < numnLight; i++)
            {

                //generate insert
                Drawing.ProductInsert insert = data.EntMgr.AddProductLocation(new Drawing.Vector3(Xratio_nio, runningY, Z1), nLightProd);
                insert.Name = string.Format("DCHUB NIO BUSPOWER");

                runningY -= nioAdvY;
            }

            // The DD column sits at X 11 ft for CCB hubs and at 9 ft otherwise, and starts at Y
            // 0.4 ft.
            Xratio_dd = (isCCB) ? Project.Instance.Units.ConvertFeetTo(11.0, true) : Project.Instance.Units.ConvertFeetTo(9.0, true);
            double Yratio_dd = Project.Instance.Units.ConvertFeetTo(0.4, true);
            // Each DD count adds two port inserts, so a hub has 2 × numDD ports. For numDD 2 the
            // ports land at P1 0.4, P2 -0.6, P3 -2.6 and P4 -3.6 ft.
            for (int i = 0; i < numDD; i++)
            {

                //generate insert
                Drawing.ProductInsert insert = data.EntMgr.AddProductLocation(new Drawing.Vector3(Xratio_dd, Yratio_dd, Z1), ddProd);
                insert.Name = string.Format("DCHUB DD P{0}", i + i + 1);

                Yratio_dd -= ddAdvY1;

                insert = data.EntMgr.AddProductLocation(new Drawing.Vector3(Xratio_dd, Yratio_dd, Z1), ddProd);
                insert.Name = string.Format("DCHUB DD P{0}", i + i + 2);

                Yratio_dd -= ddAdvY2;
            }

            //finalize SymGroup and register
            SymbolGroup grp = new SymbolGroup(prod.ID, data.ID);
            // The group is registered last, after every insert exists. It links the hub product's
            // ID to the designer data that holds the drawing.
            grp.IsDCHUB = true;

            Project.Instance.SymGroupManager.AddGroup(grp);
        }

        /// <summary>
        /// The lookup compares catalogs in lowercase and only among hidden Control products, so a
        /// visible product with the same catalog is never returned. On a miss, a new product is
        /// built and added to schedule.
        /// </summary>
        public Information.Product GetDC2DCProduct(string catalog)
        {
            string cat = catalog.ToLowerInvariant();
            Information.Product product = Items.FirstOrDefault(x => x.Hidden && x.Type == Information.Product.ObjectType.Control && x.Catalog.ToLowerInvariant() == cat);

            if (product != null)
                return product;

            // Any catalog starting with "nio" is an nIO; everything else is treated as a DD port,
            // which gets a symbol half as wide on its second dimension (0.95 instead of 1.9).
            bool isnIO = cat.StartsWith("nio");
            bool is8zcct = cat.Contains(" 8zcct");
            bool isnLightBusPower = cat.Contains(" ezph");

            string label = isnIO ? "nIO" : "DD";
            double width = 1.9;
            double width2 = isnIO ? 1.9 : 0.95;
            string description = "";

            ConnectivityProperties props = new ConnectivityProperties();
            props.WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();
            props.Priority = 20;

            // nIOs get a CAT5 wire rule and the nLight flag. All three branches add the same
            // bus-power rule and differ only in the description.
            if (isnIO)
            {
                props.IsnLight = true;
                props.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.CAT5, new WireConnectionRule(1));
                props.BusPowerRules = new Dictionary<string, BuspowerRule>();

                if (isnLightBusPower)
                {
                    description = "nIO for providing nLight buspower";
                    props.BusPowerRules.Add("nLight Buspower", new BuspowerRule("nLight Buspower", 40, false, true));
                }
                else if (is8zcct)
                {
                    description = "nIO for 8 Zones, nTune Tunable White";
                    props.BusPowerRules.Add("nLight Buspower", new BuspowerRule("nLight Buspower", 40, false, true));
                }
                else
                {
                    description = "nIO for 16 Zones, Static White";
                    props.BusPowerRules.Add("nLight Buspower", new BuspowerRule("nLight Buspower", 40, false, true));
                }
            }
            else
            {
                // DD ports get a DC2DC wire rule marked PrefersToBeParent.
                props.WireConnectionRules.Add(WireConnectionRule.ConnectionWire.DC2DC, new WireConnectionRule(0));
                props.WireConnectionRules[WireConnectionRule.ConnectionWire.DC2DC].PrefersToBeParent = true;
                description = "DC2DC Port";
            }


            // Catalog keeps the caller's casing; the lowercase comparison above still matches it
            // on later lookups.
            product = new Information.Product(IdentityManager.GetNewID(), Information.Product.ObjectType.Control, Information.Product.CATALOG_HEADER + "|DC2DC Hubs")
            {
                Manufacturer = isnIO ? "nLight" : "DC2DC",
                Catalog = catalog,
                ShortDescription = description,
                Label = isnIO ? "nIO" : "DD",
                Category = "DC2DC",
                Hidden = true,
            };

            // The symbol is the label text in a green box, and Model2DText keeps just the Text
            // entities taken from that symbol.
            product.Model2D = new Drawing.BlockDefinition(-1, CreateDefaultSymbol(label, new Font("Arial", 0.75f), width, width2, Color.FromArgb(0, 255, 0)));
            product.Model2DText = product.Model2D.Symbol.Where(x => x is Drawing.Text).ToArray();

            product.UseWipeoutPlan = true;
            product.DataPath = @"custom\" + Guid.NewGuid().ToString() + @"\";
            product.SpecSheetFile = "";
            // Clearing first leaves the connectivity properties as the product's only property
            // entry.
            product.Properties.Clear();
            product.Properties.Add(props);

            schedule.Add(product);

            return product;
        }
        #endregion

        #region Notes
        /// <summary>
        /// Returns the notes marked Print that have non-blank text; a null Notes list gives an
        /// empty array, never null.
        /// </summary>
        public BOMNote[] GetPrintableBOMNotes()
        {
            if (Notes != null)
                return Notes.Where(n => n.Print && !string.IsNullOrWhiteSpace(n.Text)).ToArray();
            else
                return new BOMNote[0];
        }
        #endregion
        #endregion

        #region Implementation
        #region Serialization
        /// <summary>
        /// Aliases share the values of the members above, so comparisons treat them as equal; for
        /// example, Layout == Plan and Riser == Schematic.
        /// </summary>
        public enum SymbolVariation
        {
            Plan = 0,
            Schematic = 1,
            Image = 2,
            // Other names callers use for the members above.
            Riser = Schematic,
            Layout = Plan, Symbol = Plan, WithOutDeviceID = Plan
        }
        public enum SortingType
        {
            ByProduct,
            ByRoom,
            ByPhase,
            ByDesign,
            ByBridge
        }
        /// <summary>
        /// A null model falls back to RuntimeTypeModel.Default. The entity types are defined first,
        /// then the product layout, and the same model is returned.
        /// </summary>
        public static RuntimeTypeModel DefineProductMetaInfo(RuntimeTypeModel model, int ScheduleVersion)
        {
            if (model == null)
                model = RuntimeTypeModel.Default;

            // Products carry their symbols as drawing entities, so the entity types are registered
            // too (a no-op on a model that already has them).
            IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model);
            model = MetaInfoVersion1(model);

            return model;
        }
        /// <summary>
        /// The whole block runs only when Product is not yet defined, so calling it again on the
        /// same model changes nothing. Types are added with applyDefaultBehaviour set to false, so
        /// only the members listed here are serialized, each under its field number.
        /// </summary>
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            if (!model.IsDefined(typeof(Information.Product)))
            {
                MetaType mt = model.Add(typeof(ProductManager), false);

                mt.Add(1, "schedule");
                // The fourth callback slot is the after-deserialize hook, so ProductManager's
                // OnDeserialized runs once loading is complete.
                mt.SetCallbacks(null, null, null, "OnDeserialized");

                mt.Add(2, "PanelMgr");
                mt.Add(3, "Notes");
                mt.Add(4, "RemoveTextFromSymbols");

                mt = model.Add(typeof(Information.Product), false);
                mt.Add(1, "ID");
                mt.Add(2, "SyncControlID");
                mt.Add(3, "Catalog");
                // The field number, not the order of the Add calls, identifies a member in stored
                // data. Label and Type use 26 and 27 even though they are listed early, and
                // existing numbers cannot change without breaking files already saved.
                mt.Add(26, "Label");
                mt.Add(27, "Type");
                mt.Add(4, "Manufacturer");
                mt.Add(5, "Series");
                mt.Add(6, "SeriesID");
                mt.Add(7, "ShortDescription");
                mt.Add(8, "LongDescription");
                mt.Add(9, "DataPath");
                mt.Add(10, "Modified");
                mt.Add(11, "AdditionalAttributes");
                mt.Add(12, "ProductPageURL");
                mt.Add(13, "Model2D");
                mt.Add(14, "Model2DFile");
                mt.Add(15, "Model3D");
                mt.Add(16, "Model3DFile");
                mt.Add(17, "RiserModel");
                mt.Add(18, "RiserModelFile");
                mt.Add(19, "RevitModelFile");
                mt.Add(20, "Image");
                mt.Add(21, "ImageFile");
                mt.Add(22, "Model2DLayers");
                mt.Add(23, "Model3DLayers");
                mt.Add(24, "ModelRiserLayers");
                mt.Add(25, "Properties");
                mt.Add(28, "IsEmergency");
                mt.Add(29, "UseWipeoutPlan");
                mt.Add(30, "Category");
                mt.Add(31, "SpecSheetFile");
                mt.Add(32, "LinkedSpecSheetFiles");
                mt.Add(33, "SpecSheetURL");
                mt.Add(34, "Model2DText");
                mt.Add(35, "Model2dTextContent");
                mt.Add(36, "SOOAttributes");
                mt.Add(37, "PlanWipeoutStyle");
                mt.Add(38, "UserCreated");
                mt.Add(39, "Spares");
                mt.Add(40, "CustomLegendImageFile");
                mt.Add(41, "SparesByLength");
                mt.Add(42, "IsCritical");
                mt.Add(43, "SparesUsePercent");
                mt.Add(44, "SparesAbsolute");
                mt.Add(45, "SparesPercent");
                mt.Add(46, "SparesMinimum");
                mt.Add(47, "Voltage");
                mt.Add(48, "Wattage");
                mt.Add(49, "IsProductGroup");
                mt.Add(50, "IsSymbolGroup");
                mt.Add(51, "AgileDivision");
                mt.Add(52, "Guid");
                mt.Add(53, "Hidden");

                //all additional data types
                mt = model.Add(typeof(Products.DeviceProperties), false);
                mt.Add(1, "Name");
                mt.Add(2, "PropertyType");
                // Kept aside because mt is reused for ProductWebDocument before the subtypes are
                // attached to the base type.
                MetaType deviceMt = mt;
                // -sub models
                mt = model.Add(typeof(Products.ProductWebDocument), false);
                mt.Add(1, "ID");
                mt.Add(2, "Filename");
                mt.Add(3, "URL");
                //-derived models
                //need to add the derived types using unique integers
                deviceMt.AddSubType(100, typeof(Products.LuminaireProperties));
                deviceMt.AddSubType(101, typeof(Products.ConnectivityProperties));
                deviceMt.AddSubType(102, typeof(Products.OccupancySensorProperties));
                deviceMt.AddSubType(103, typeof(Products.RelayProperties));
                deviceMt.AddSubType(104, typeof(Products.PanelProperties));
                deviceMt.AddSubType(105, typeof(Products.RadioProperties));
                deviceMt.AddSubType(107, typeof(Products.ServiceProperties));
                deviceMt.AddSubType(108, typeof(Products.FavoriteProperties));
                deviceMt.AddSubType(109, typeof(Products.ElectricalProperties));
                deviceMt.AddSubType(110, typeof(Products.ModulusLuminaireProperties));

                mt = model.Add(typeof(Products.LuminaireProperties), false);
                mt.Add(1, "LLF");
                mt.Add(2, "VisualID");
                mt.Add(3, "PhotoFileBase64");
                mt.Add(4, "HasPole");
                mt.Add(5, "IsParent");
                mt.Add(6, "ParentProductID");
                mt.Add(7, "VisualProductGUID");
                mt.Add(8, "IsVisualSensor");
                mt.Add(9, "LuminaireEditorValues");

                mt = model.Add(typeof(Products.ConnectivityProperties), false);
                mt.Add(1, "MaxChildren");
                mt.Add(2, "IsNetworkLevel");
                mt.Add(3, "IsnLight");
                mt.Add(4, "IsnLightAir");
                mt.Add(5, "WireConnectionRules");
                mt.Add(6, "NetworkSize");
                mt.Add(7, "BusPowerRules");
                mt.Add(8, "IsJOT");
                mt.Add(9, "IsBatteryPowered");
                mt.Add(10, "Priority");
                mt.Add(11, "DaliAddressCount");

                mt = model.Add(typeof(Products.ModulusLuminaireProperties), false);
                mt.Add(1, "Series");
                mt.Add(2, "DirectLPF");
                mt.Add(3, "IndirectLPF");

                mt = model.Add(typeof(Products.WireConnectionRule), false);
                mt.Add(1, "Count");
                mt.Add(2, "PrefersToBeParent");

                mt = model.Add(typeof(Products.BuspowerRule), false);
                mt.Add(1, "Name");
                mt.Add(2, "Buspower");
                mt.Add(3, "BlocksPower");
                mt.Add(4, "PowersBothWays");

                mt = model.Add(typeof(Products.OccupancySensorProperties), false);
                mt.Add(1, "RingSymbols");
                mt.Add(2, "FieldOfViewSymbols");

                // Relay, panel and radio-less entries such as these are registered with no fields,
                // so only the subtype identity is stored for relay and panel properties.
                mt = model.Add(typeof(Products.RelayProperties), false);

                mt = model.Add(typeof(Products.PanelProperties), false);

                mt = model.Add(typeof(Products.RadioProperties), false);
                mt.Add(1, "Radius");

                mt = model.Add(typeof(Products.ElectricalProperties), false);
                mt.Add(1, "Wattage");
                mt.Add(2, "VoltageMin");
                mt.Add(3, "VoltageMax");
                mt.Add(4, "InputVoltage");
                mt.Add(5, "OutputVoltage");
                mt.Add(6, "MaximumControlledCurrent");
                mt.Add(7, "DimmingProtocolCompatibility");
                mt.Add(8, "DimmableRange");
                mt.Add(9, "DimmingMin");
                mt.Add(10, "DimmingMax");
                mt.Add(11, "EmergencyType");

                mt = model.Add(typeof(Products.SOOProperties), false);
                mt.Add(1, "Listings");
                mt.Add(2, "Environmnet");
                mt.Add(3, "DeviceType");
                mt.Add(4, "EmergencyType");
                mt.Add(5, "DefaultTimeOutSeconds");
                mt.Add(6, "DimmingProtocols");
                mt.Add(7, "OccupancyMode");
                mt.Add(8, "DetectionType");
                mt.Add(9, "PhotoSensing");
                mt.Add(10, "ReceivingProtocol");
                mt.Add(11, "SendingProtocol");
                mt.Add(12, "NetworkCableType");
                mt.Add(13, "CurrentMonitoring");
                mt.Add(14, "CurrentSinkingCapability");
                mt.Add(15, "OutputCurrent");
                mt.Add(16, "MaxCurrent");
                mt.Add(17, "QuanityLoadsControlled");
                mt.Add(18, "LoadVoltageRating");
                mt.Add(19, "MaxPower");
                mt.Add(20, "VoltageRatingMin");
                mt.Add(21, "VoltageRatingMax");
                mt.Add(22, "TimeScheduleCapable");

                mt = model.Add(typeof(Products.ServiceProperties), false);
                mt.Add(1, "Quantity");
                mt.Add(2, "Days");
                mt.Add(3, "Location");

                mt = model.Add(typeof(Products.FavoriteProperties), false);
                mt.Add(1, "Units");

                //all data model classes
                mt = model.Add(typeof(PanelManager), false);
                // PanelManager persists only its two lookup members.
                mt.Add(1, "lookup");
                mt.Add(2, "lookup2");

                mt = model.Add(typeof(Information.PanelScheduleInfo), false);
                mt.Add(1, "Catalog");
                mt.Add(2, "MaxSize");
                mt.Add(3, "Column1");
                mt.Add(4, "Column2");
                mt.Add(5, "_RelayGroups");
                mt.Add(6, "Columns");
                mt.Add(7, "Location");
                mt.Add(8, "SupplyCircuit");
                mt.Add(9, "Comments");
                mt.Add(10, "Enclosure");
                mt.Add(11, "Voltage");
                mt.Add(12, "Mounting");


                mt = model.Add(typeof(Information.PanelScheduleInfo.RelayGroup), false);
                mt.Add(1, "ID");
                mt.Add(2, "Size");
                mt.Add(3, "Channels");
                mt.Add(4, "Catalog");
                mt.Add(5, "Rows");
                mt.Add(6, "MaxVA");

                mt = model.Add(typeof(Information.PanelScheduleInfo.RelayRow), false);
                mt.Add(1, "RowNumber");
                mt.Add(2, "Load");
                mt.Add(3, "Zone");
                mt.Add(4, "Line");
                mt.Add(5, "Feed");
                mt.Add(6, "Emergency");
                mt.Add(7, "Voltage");
                // Field numbers need not be contiguous; RelayRow skips 8.
                mt.Add(9, "Catalog");
                mt.Add(10, "PoleRows");
                mt.Add(11, "poles");
                mt.Add(12, "ChannelAddress");
                mt.Add(13, "VAEstimated");
                mt.Add(14, "VAMax");
                mt.Add(15, "Phase");

                mt = model.Add(typeof(Information.PanelScheduleInfo.RelayColumn), false);
                mt.Add(1, "Size");
                mt.Add(2, "Name");
                mt.Add(3, "Numbering");
                mt.Add(4, "Rows");
                mt.Add(5, "VoltageBarriers");

                // Added only when absent, so a type that other code has already registered keeps
                // its existing layout; the PanelSchedule layout comes from its own method.
                if (!model.IsDefined(typeof(Information.PanelSchedule)))
                    Information.PanelSchedule.DefineProductMetaInfo(model, 1);


                if (!model.IsDefined(typeof(ScheduleSettings)))
                {
                    mt = model.Add(typeof(ScheduleSettings), false);
                    mt.Add(1, "Grouping");
                    mt.Add(3, "IncludeControls");
                    mt.Add(4, "IncludeLuminaires");
                    mt.Add(5, "IncludeWires");
                    mt.Add(6, "IncludeServices");
                    mt.Add(7, "IncludedGroups");
                }

                // Print and Text are the two members GetPrintableBOMNotes filters on.
                mt = model.Add(typeof(BOMNote), false);
                mt.Add(1, "Print");
                mt.Add(2, "Text");
            }

            return model;
        }
        /// <summary>
        /// do not use unless there is a critical issue somewhere
        /// </summary>
        public static RuntimeTypeModel FallbackModel(RuntimeTypeModel model)
        {
            // Registers without any IsDefined check and covers less than MetaInfoVersion1. Product
            // omits Properties (25), LinkedSpecSheetFiles (32) and everything from 36 up.
            // PanelManager keeps only lookup, and the DeviceProperties subtypes, PanelSchedule and
            // ScheduleSettings are not registered. Data in the omitted members is neither written
            // nor read through this model.
            MetaType mt = model.Add(typeof(ProductManager), false);

            mt.Add(1, "schedule");
            mt.SetCallbacks(null, null, null, "OnDeserialized");

            mt.Add(2, "PanelMgr");
            mt.Add(3, "Notes");
            mt.Add(4, "RemoveTextFromSymbols");
            mt = model.Add(typeof(Information.Product), false);
            mt.Add(1, "ID");
            mt.Add(2, "SyncControlID");
            mt.Add(3, "Catalog");
            mt.Add(26, "Label");
            mt.Add(27, "Type");
            mt.Add(4, "Manufacturer");
            mt.Add(5, "Series");
            mt.Add(6, "SeriesID");
            mt.Add(7, "ShortDescription");
            mt.Add(8, "LongDescription");
            mt.Add(9, "DataPath");
            mt.Add(10, "Modified");
            mt.Add(11, "AdditionalAttributes");
            mt.Add(12, "ProductPageURL");
            mt.Add(13, "Model2D");
            mt.Add(14, "Model2DFile");
            mt.Add(15, "Model3D");
            mt.Add(16, "Model3DFile");
            mt.Add(17, "RiserModel");
            mt.Add(18, "RiserModelFile");
            mt.Add(19, "RevitModelFile");
            mt.Add(20, "Image");
            mt.Add(21, "ImageFile");
            mt.Add(22, "Model2DLayers");
            mt.Add(23, "Model3DLayers");
            mt.Add(24, "ModelRiserLayers");

            mt.Add(28, "IsEmergency");
            mt.Add(29, "UseWipeoutPlan");
            mt.Add(30, "Category");
            mt.Add(31, "SpecSheetFile");
            mt.Add(33, "SpecSheetURL");
            mt.Add(34, "Model2DText");
            mt.Add(35, "Model2dTextContent");

            model.Add(typeof(PanelManager), false).Add(1, "lookup");
            mt = model.Add(typeof(Information.PanelScheduleInfo), false);
            mt.Add(1, "Catalog");
            mt.Add(2, "MaxSize");
            mt.Add(3, "Column1");
            mt.Add(4, "Column2");
            mt.Add(5, "_RelayGroups");
            mt.Add(6, "Columns");
            mt.Add(7, "Location");
            mt.Add(8, "SupplyCircuit");
            mt.Add(9, "Comments");
            mt.Add(10, "Enclosure");
            mt.Add(11, "Voltage");
            mt.Add(12, "Mounting");

            mt = model.Add(typeof(Information.PanelScheduleInfo.RelayGroup), false);
            mt.Add(1, "ID");
            mt.Add(2, "Size");
            mt.Add(3, "Channels");
            mt.Add(4, "Catalog");
            mt.Add(5, "Rows");
            mt.Add(6, "MaxVA");
            mt = model.Add(typeof(Information.PanelScheduleInfo.RelayRow), false);
            mt.Add(1, "RowNumber");
            mt.Add(2, "Load");
            mt.Add(3, "Zone");
            mt.Add(4, "Line");
            mt.Add(5, "Feed");
            mt.Add(6, "Emergency");
            mt.Add(7, "Voltage");
            mt.Add(9, "Catalog");
            mt.Add(10, "PoleRows");
            mt.Add(11, "poles");
            mt.Add(12, "ChannelAddress");
            mt.Add(13, "VAEstimated");
            mt.Add(14, "VAMax");
            mt.Add(15, "Phase");
            mt = model.Add(typeof(Information.PanelScheduleInfo.RelayColumn), false);
            mt.Add(1, "Size");
            mt.Add(2, "Name");
            mt.Add(3, "Numbering");
            mt.Add(4, "Rows");
            mt.Add(5, "VoltageBarriers");

            mt = model.Add(typeof(BOMNote), false);
            mt.Add(1, "Print");
            mt.Add(2, "Text");

            return model;
        }
        #endregion

        #endregion
    }
}
