/*
 * Creates user-defined products in the project's shared schedule, reloads their plan and riser
 * graphics from CAD files, builds wireless decorator entities, toggles label text in control
 * symbols and removes products. Each Add method gets a new ID from IdentityManager, fills in
 * fields, gives the item a "custom\" data path built from a fresh GUID, appends it to schedule and
 * returns it. The regeneration methods join ProjectProductsPath or CommonProductsPath with the
 * product's own file names and pass the result to Model2DFromCAD or ModelRiserFromCAD. RemoveItem
 * clears UI tabs and group data first, then the product's entities in every layout or symbol-group
 * drawing, and only then takes it out of schedule and refreshes lookups and the designer, unless
 * neverRefresh is set. The bulk symbol updates run over all controls in parallel.
 */
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static IXRARIX.BaseDesigner.Information.Product;
using static IXRARIX.BaseDesigner.Products.WireConnectionRule;
using Information = IXRARIX.BaseDesigner.Information;
using Drawing = IXRARIX.BaseDesigner.Drawing;
using Products = IXRARIX.BaseDesigner.Products;
using EntityManager = IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.Project
{
    public partial class ProductManager
    {
        #region Custom Product
        /// <summary>
        /// Add New Control product with passed in device properties
        /// </summary>
        /// <param name="aProp"></param>
        /// <returns></returns>
        public Information.Product AddNewCustomControl(DeviceProperties aProp, bool include_riser=true)
        {
            // The label is the alphabetic form of the current control count followed by "1". The
            // count is read before this item is added, so each new control gets a different prefix
            // as long as none are removed in between.
            Information.Product item = new Information.Product(IdentityManager.GetNewID(), Information.Product.ObjectType.Control, StringHelper.ConvertInttoAlpha(this.GetSchedule(Information.Product.ObjectType.Control).Length) + 1.ToString())
            {
                // "BX" is the fallback label for a plain button station. The relay and
                // occupancy-sensor branches below replace it.
                Manufacturer = "Not Specified",
                Catalog = "",
                ShortDescription = "",
                Model2D = new Drawing.BlockDefinition(-1, this.CreateDefaultSymbol()),
                Label = this.ControlLabelFromCatalog("", "BX")
            };

            // A null aProp produces a generic button station. Non-null properties of any other
            // type than the two checked below leave the item with no extra properties and no
            // riser.
            if (aProp != null)
            {
                // The relay branch loads its riser whatever include_riser says, and changes the
                // label prefix to "PX".
                if (aProp is Products.RelayProperties)
                {
                    item.SetRelayProperties();
                    ModelRiserFromCAD(Project.Instance.Properties.CommonProductsPath + "Generic Risers\\Relay.dwg", item);
                    item.Label = this.ControlLabelFromCatalog("", "PX");
                }
                else if(aProp is Products.OccupancySensorProperties)
                {
                    OccupancySensorProperties temp = (OccupancySensorProperties)aProp;
                    // The sensor properties are attached only when both symbol sets exist.
                    // Otherwise the item is created as a sensor-labelled control with no occupancy
                    // properties.
                    if(temp.FieldOfViewSymbols != null && temp.RingSymbols != null)
                    {
                        item.Properties.Add(temp);
                    }
                    if(include_riser)
                    {
                        ModelRiserFromCAD(Project.Instance.Properties.CommonProductsPath + "Generic Risers\\Sensor.dwg", item);
                    }
                    item.Label = this.ControlLabelFromCatalog("", "OX");
                }
            }
            else
            {
                if(include_riser)
                {
                    ModelRiserFromCAD(Project.Instance.Properties.CommonProductsPath + "Generic Risers\\Button_Station.dwg", item);
                }
            }
            item.UserCreated = true;
            item.UseWipeoutPlan = true;
            // Unlike the luminaire and service variants, this data path ends with a trailing
            // backslash.
            item.DataPath = "custom\\" + Guid.NewGuid().ToString() + "\\";
            item.SpecSheetFile = "";
            // Appending to schedule here is what makes later GetSchedule counts, and so the next
            // generated label, include this item.
            schedule.Add(item);
            return item;
        }
        /// <summary>
        /// Add New Junction Box Control product.
        /// </summary>
        /// <returns></returns>
        public Information.Product AddNewJBoxControl()
        {
            // Uses the same label scheme as AddNewCustomControl, but the visible Label is fixed to
            // "J" just below.
            Information.Product item = new Information.Product(IdentityManager.GetNewID(), Information.Product.ObjectType.Control,
                StringHelper.ConvertInttoAlpha(this.GetSchedule(Information.Product.ObjectType.Control).Length) + 1.ToString())
            {
                Manufacturer = "Not Specified",
                Catalog = "Junction Box",
                ShortDescription = "Generic junction box",
                Label = "J",
                Model2D = new Drawing.BlockDefinition(-1, this.CreateDefaultSymbol("J", new Font("Arial", 0.6f), 1.0, 1.0,
                    null, new Drawing.LineStyle(2, Drawing.LineStyle.openGLStyles.SOLID)))
            };
            // A newly built product may or may not already carry connectivity properties, so the
            // code reuses an existing instance and only creates and attaches one when none is
            // found.
            var cnxn = item.GetProperty<ConnectivityProperties>();
            if (cnxn == null)
            {
                cnxn = new ConnectivityProperties();
                item.Properties.Add(cnxn);
            }

            // Every wire type except "DCC2" and "CAT5" gets 99 endpoints.
            if (cnxn.WireConnectionRules == null)
                cnxn.WireConnectionRules = new Dictionary<ConnectionWire, WireConnectionRule>();
            else
                cnxn.WireConnectionRules.Remove(ConnectionWire.CAT5);   // we don't want CAT5 riser connections from normal controls.

            // Walks every ConnectionWire value. Missing entries are added with a count of 99, and
            // existing ones have their count overwritten to 99. For example, an existing rule of 4
            // becomes 99. An existing DCC2 rule is left as it was, because only CAT5 is removed
            // above.
            foreach (ConnectionWire x in Enum.GetValues(typeof(ConnectionWire)))
            {
                switch (x)
                {
                    case ConnectionWire.CAT5:
                    case ConnectionWire.DCC2:
                        break;
                    default:
                        if (!cnxn.WireConnectionRules.ContainsKey(x))
                            cnxn.WireConnectionRules.Add(x, new WireConnectionRule(99));
                        else
                            cnxn.WireConnectionRules[x].Count = 99;
                        break;
                }
            }

            // These flags and the fresh custom data path are set the same way in
            // AddNewCustomControl.
            item.UserCreated = true;
            item.UseWipeoutPlan = true;
            item.DataPath = "custom\\" + Guid.NewGuid().ToString() + "\\";
            item.SpecSheetFile = "";
            schedule.Add(item);
            return item;
        }
        #endregion
        #region Luminaire
        /// <summary>
        /// Add New Luminare with no information, attempts to use user settings for labeling.
        /// </summary>
        /// <returns></returns>
        public Information.Product AddNewCustomLuminaire()
        {
            // Fields are assigned one by one after construction instead of in an object
            // initializer, so the label comes from GetNextLuminaireLabel rather than from the
            // control counting scheme.
            Information.Product item = new Information.Product(IdentityManager.GetNewID(), Information.Product.ObjectType.Luminaire, GetNextLuminaireLabel());
            item.Manufacturer = "Not Specified";
            item.Catalog = "";
            item.ShortDescription = "";
            item.Model2D = new Drawing.BlockDefinition(-1, this.CreateDefaultSymbol());
            // The riser is loaded only when a CAD controller exists. Without one, RiserModel stays
            // unset.
            if(Project.Instance.CADController != null)
            {
                ModelRiserFromCAD(Project.Instance.Properties.CommonProductsPath + "Generic Risers\\Fixture.dwg", item);
            }
            item.DataPath = "custom\\" + Guid.NewGuid().ToString();
            item.SpecSheetFile = "";
            item.UseWipeoutPlan = true;
            // Luminaire and connectivity properties are set after the models and paths, on a
            // product that has no other properties yet.
            item.SetLuminaireProperties();
            item.SetConnectivityProperties(1);
            schedule.Add(item);
            return item;
        }
        /// <summary>
        /// Add New Luminare that has new mount and page number
        /// </summary>
        /// <returns></returns>
        public Information.Product AddNewCustomLuminaire(Information.Product luminaire)
        {
            // The generated label is replaced on the next line by the source luminaire's label, so
            // the copy shares the source's label but has its own ID and data path.
            Information.Product item = new Information.Product(IdentityManager.GetNewID(), Information.Product.ObjectType.Luminaire, GetNextLuminaireLabel());
            item.Label = luminaire.Label;
            item.Manufacturer = luminaire.Manufacturer;
            item.Catalog = luminaire.Catalog;
            item.ShortDescription = luminaire.ShortDescription;
            item.Model2D = luminaire.Model2D;
            item.RiserModel = luminaire.RiserModel;
            // The riser is reloaded only when the source has no riser model of its own. The path
            // is always resolved against CommonProductsPath using the source's RiserModelFile.
            if (Project.Instance.CADController != null && luminaire.RiserModel == null)
            {
                ModelRiserFromCAD(Project.Instance.Properties.CommonProductsPath + luminaire.RiserModelFile, item);
            }
            item.DataPath = "custom\\" + Guid.NewGuid().ToString();
            item.SpecSheetFile = "";
            item.SetLuminaireProperties();
            item.SetConnectivityProperties(1);
            item.UseWipeoutPlan = luminaire.UseWipeoutPlan;
            item.Voltage = luminaire.Voltage;
            item.Wattage = luminaire.Wattage;
            schedule.Add(item);
            return item;
        }
        #endregion
        #region Service
        /// <summary>
        /// Add New Services item that is not from manu, with the passed in quantity, catalog, comment, description and URL.
        /// </summary>
        /// <returns></returns>
        public Information.Product AddNewService(int quantity, string catalog, string comment, string description, string URL = null)
        {
            // Services take their label from GetNextServiceLabel and always get Category
            // "Service".
            Information.Product item = new Information.Product(IdentityManager.GetNewID(), Information.Product.ObjectType.Service, GetNextServiceLabel());
            item.Catalog = catalog;
            item.ShortDescription = comment;
            item.LongDescription = description;
            item.Category = "Service";
            // The manufacturer is a fixed literal, not a parameter.
            item.Manufacturer = "Jalrotra Brands";
            item.SpecSheetFile = "";
            // The same URL fills both the spec sheet and the product page. Both stay null when the
            // argument is omitted.
            item.SpecSheetURL = URL;
            item.ProductPageURL = URL;
            item.DataPath = "custom\\" + Guid.NewGuid().ToString();
            // The quantity is carried only inside the ServiceProperties attached here, not on the
            // product itself.
            DeviceProperties prod = new ServiceProperties(quantity);
            item.Properties.Add(prod);
            schedule.Add(item);
            return item;
        }

        /// <summary>
        /// Add New Services item copied from the passed in service item.
        /// </summary>
        /// <returns></returns>
        public Information.Product AddNewService(Information.Product original)
        {
            // The copy gets a new ID, label and data path. The text and URL fields come from the
            // original, and SpecSheetFile is cleared.
            Information.Product item = new Information.Product(IdentityManager.GetNewID(), Information.Product.ObjectType.Service, GetNextServiceLabel());
            item.Catalog = original.Catalog;
            item.ShortDescription = original.ShortDescription;
            item.LongDescription = original.LongDescription;
            item.Category = original.Category;
            item.Manufacturer = original.Manufacturer;
            item.SpecSheetFile = "";
            item.SpecSheetURL = original.SpecSheetURL;
            item.ProductPageURL = original.ProductPageURL;
            item.DataPath = "custom\\" + Guid.NewGuid().ToString();
            // Quantity and days are copied into a new ServiceProperties. When the original has
            // none, the copy defaults to a quantity of 1.
            var temp = original.GetProperty<Products.ServiceProperties>();
            if(temp != null)
            {
                Products.ServiceProperties prod = new ServiceProperties(temp.Quantity, temp.Days);
                item.Properties.Add(prod);
            }
            else
            {
                Products.ServiceProperties prod = new ServiceProperties(1);
                item.Properties.Add(prod);
            }
            schedule.Add(item);
            return item;
        }
        #endregion
        #region Update Vector Graphics
        /// <summary>
        /// This method will attemp to load the files for a luminaire, based on the path in the product file is returned.
        /// </summary>
        /// <param name="luminaire"></param>
        public bool LoadLuminaireRisers(IXRARIX.BaseDesigner.Information.Product luminaire)
        {
            // Returns true as soon as the riser load has been requested, and false only when there
            // is no CAD controller. The path is always resolved against CommonProductsPath.
            if (Project.Instance.CADController != null)
            {
                ModelRiserFromCAD(Project.Instance.Properties.CommonProductsPath + luminaire.RiserModelFile, luminaire);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// This method will reAttemp to create Symbols the files for a product, based on the path.
        /// </summary>
        /// <param name="product"></param>
        public Information.Product RegenerateSymbols(Information.Product product, bool useCommonProductsPath = false)
        {
            //Add the potential for Common Products to be supplied.
            var file = Project.Instance.Properties.ProjectProductsPath;
            // The base path and file name are joined by plain concatenation, so the base path must
            // already end with a separator.
            if(useCommonProductsPath)
            {
                file = Project.Instance.Properties.CommonProductsPath;
            }

            if (!String.IsNullOrEmpty(product.Model2DFile))
            {
                // The wipeout is added only after a successful reload that produced a Model2D, and
                // only for products that use a plan wipeout.
                Model2DFromCAD(file + product.Model2DFile, product);
                if (product.Model2D != null)
                {
                    if (product.UseWipeoutPlan)
                    {
                        EntityManager.EntityManager.AddWipeOut(product.Model2D, product.PlanWipeoutStyle);
                    }
                }
            }
            if (!String.IsNullOrEmpty(product.RiserModelFile))
                ModelRiserFromCAD(file + product.RiserModelFile, product);

            // Wire products also rebuild the default wire types after their graphics are reloaded.
            if (product.Type == Information.Product.ObjectType.Wire)
                CreateDefaultWireTypes();
            // The same instance is returned after being updated in place.
            return product;
        }

        /// <summary>
        /// Same path selection as RegenerateSymbols, but only the riser model is reloaded. The plan
        /// symbol and the wire types are left unchanged.
        /// </summary>
        public Information.Product RegenerateRisers(Information.Product product, bool useCommonProductsPath = false)
        {
            //Add the potential for Common Products to be supplied.
            var file = Project.Instance.Properties.ProjectProductsPath;
            if (useCommonProductsPath)
            {
                file = Project.Instance.Properties.CommonProductsPath;
            }
           
            if (!String.IsNullOrEmpty(product.RiserModelFile))
                ModelRiserFromCAD(file + product.RiserModelFile, product);
            return product;
        }

        /// <summary>
        /// Returns null when the product, its Model2D, its connectivity properties or its bounds
        /// are missing, or when neither wireless flag is set. Otherwise it returns new entities
        /// numbered upward from seedID.
        /// </summary>
        public Drawing.Entity[] GetWirelessArcs(int productID, int seedID = 1, double scale = 1.0)
        {
            var product = GetProduct(productID);
            if (product != null)
            {
                // Luminaires ignore the caller's scale and always use 1.0.
                if (product.Type == Information.Product.ObjectType.Luminaire)
                    scale = 1.0;
                var model = product.Model2D;
                if (model != null)
                {
                    var connct = product.GetProperty<ConnectivityProperties>();
                    if (connct != null)
                    {
                        if (connct.IsnLightAir)
                        {
                            var bnds = model.GetBounds(false);
                            if(bnds != null)
                            {
                                // The radius is scale × WifiArcScale × 1.6, converted from feet.
                                // With a scale of 1 and a WifiArcScale of 1, 1.6 feet is converted
                                // into drawing units.
                                var rad = Project.Instance.Units.ConvertFeetTo(scale * Project.Instance.settings.User.WifiArcScale * 1.6, true);
                                var tver = bnds.GetVertices();
                                // The arc center takes its X from bounds vertex index 3, scaled,
                                // and sits on Y = 0.
                                var center = new Drawing.Vector3(tver[3].X * scale, 0, 0);
                                
                                List<Drawing.Entity> ents = new List<Drawing.Entity>();
                                // Three concentric arcs use 0.25, 0.4 and 0.55 of the radius.
                                // Their angle spans are 80, 90 and 100, each centred on 180. With
                                // rad = 1.6 the radii are 0.4, 0.64 and 0.88. Each arc takes the
                                // next consecutive ID from seedID.
                                ents.Add(new Drawing.Arc(seedID++, center, rad * .25, 140, 220));
                                ents.Add(new Drawing.Arc(seedID++, center, rad * .4, 135, 225));
                                ents.Add(new Drawing.Arc(seedID++, center, rad * .55, 130, 230));
                                // All decorator entities take the color found most often in the
                                // block, so they match the symbol.
                                var clr = model.MostCommonBlockColor();
                                foreach (var entt in ents)
                                {
                                    entt.Color = clr;
                                }

                                return ents.ToArray();
                            }
                        }
                        else if(connct.IsJOT)
                        {
                            var bnds = model.GetBounds(false);
                            if (bnds != null)
                            {
                                // In this branch the radius is not unit-converted and has no 1.6
                                // factor, unlike the arc branch.
                                var radius = scale * Project.Instance.settings.User.WifiArcScale;
                                var verts = bnds.GetVertices();
                                // The shape is offset to the left of vertex 3's scaled X by 0.45 ×
                                // radius. For example, with a radius of 1 and a vertex X of 2,
                                // xoff is 1.55.
                                var xoff = verts[3].X * scale - 0.45 * radius;
                                List<Drawing.Entity> ents = new List<Drawing.Entity>();
                                // A single open polyline runs through six points around xoff. It
                                // crosses from (-0.35, -0.35) to (0.35, 0.35), goes to (0, 0.7),
                                // drops to (0, -0.7), then ends through (0.35, -0.35) at (-0.35,
                                // 0.35), all scaled by the radius.
                                var vts = new Drawing.Vector3[]
                                {
                                    new Drawing.Vector3(-0.35 * radius + xoff,-0.35 * radius,0),
                                    new Drawing.Vector3( 0.35 * radius + xoff,0.35 * radius,0),
                                    new Drawing.Vector3( 0 + xoff, 0.7 * radius,0),
                                    new Drawing.Vector3( 0 + xoff,-0.7 * radius,0),
                                    new Drawing.Vector3( 0.35 * radius + xoff,-0.35 * radius,0),
                                    new Drawing.Vector3(-0.35 * radius + xoff,0.35 * radius,0)
                                };
                                var arrow = new Drawing.Polyline(seedID++, vts);

                                var clr = model.MostCommonBlockColor();
                                arrow.Color = clr;
                                ents.Add(arrow);

                                return ents.ToArray();
                            }

                        }
                    }
                }
            }
            return null;
        }

        public Drawing.Entity[] GetModel2dWithDecorators(int id)
        {
            // The product's plan symbol is returned unchanged unless wireless arcs are switched on
            // and the product produces decorators.
            var model = GetProduct(id).Model2D;
            if (model != null && model.Symbol != null && model.Symbol.Length > 0)
            {
                // Decorator IDs start one above the highest symbol ID so they don't collide. For
                // example, symbol IDs 1, 4 and 7 give decorators 8, 9 and 10.
                var maxid = model.Symbol.Select(x => x.ID).ToArray().Max();
                if (Project.Instance.settings.User.ShowWifiArcs)
                {
                    var ents = GetWirelessArcs(id, maxid + 1);
                    if (ents != null)
                    {
                        // Decorators are appended after the symbol entities in a new array,
                        // leaving Model2D.Symbol itself untouched.
                        var outlist = new List<Drawing.Entity>();
                        outlist.AddRange(model.Symbol);
                        outlist.AddRange(ents);
                        return outlist.ToArray();
                    }
                }
                return model.Symbol;
            }
            // A missing or empty symbol yields an empty array rather than null.
            return new Drawing.Entity[] { };
        }

        /// <summary>
        /// This method will reAttemp to create Symbols the files for the complete schedule, based on the path.
        /// </summary>
        public void RegenerateAllSymbols()
        {
            // Only controls are reloaded, always from ProjectProductsPath. Each control is
            // processed on a separate parallel iteration.
            var controls = GetSchedule(Information.Product.ObjectType.Control);
            System.Threading.Tasks.Parallel.ForEach(controls, currentItm =>
            {
                if (!String.IsNullOrEmpty(currentItm.Model2DFile))
                {
                    Model2DFromCAD(Project.Instance.Properties.ProjectProductsPath + currentItm.Model2DFile, currentItm);
                    if (currentItm.Model2D != null)
                    {
                        if (currentItm.UseWipeoutPlan)
                        {
                            EntityManager.EntityManager.AddWipeOut(currentItm.Model2D, currentItm.PlanWipeoutStyle);
                        }
                    }
                }
                // The thumbnail is cleared for every control, including those without a
                // Model2DFile.
                ClearThumbnail(currentItm.ID);
            });
        }
        /// <summary>
        /// First strips pickable filled rectangles, arcs and closed polylines from the symbol. It
        /// then adds or removes label text using Model2DText or, when that is null, the product
        /// label. A false result tells the caller to reload the symbol from CAD. This happens when
        /// AddText is set and Model2DText is null, or when Model2DText is empty or the symbol is
        /// missing. The fill stripping has already been applied in the AddText-with-null case.
        /// </summary>
        private bool TryChangeSymbolStyle(bool AddText, ref Information.Product currentItm)
        {
            var entlist = new List<Drawing.Entity>();

            //Remove existing pickable filled entities
            if (currentItm.Model2D != null && currentItm.Model2D.Symbol != null)
            {
                foreach (var ent in currentItm.Model2D.Symbol)
                {
                    bool valid = false;
                    var rect = ent as Drawing.Rectangle;
                    // The Text check keeps a text entity even when it also matches as a rectangle
                    // with a pickable fill.
                    if (rect != null && rect.Fill.hasFill && rect.Fill.Pickable && !(ent is Drawing.Text))
                    {
                        valid = true;
                    }
                    else
                    {
                        var arc = ent as Drawing.Arc;
                        if (arc != null && arc.Fill.hasFill && arc.Fill.Pickable)
                        {
                            valid = true;
                        }
                        else
                        {
                            var poly = ent as Drawing.Polyline;
                            if (poly != null && poly.Closed == true && poly.Fill.hasFill && poly.Fill.Pickable)
                            {
                                valid = true;
                            }
                        }
                    }
                    if (!valid)
                        entlist.Add(ent);
                }
                // The symbol is replaced by the filtered array even when nothing was removed.
                currentItm.Model2D.Symbol = entlist.ToArray();
            }

            if (currentItm.Model2DText != null && currentItm.Model2DText.Length > 0 && currentItm.Model2D != null && currentItm.Model2D.Symbol != null)
            {
                if (AddText)
                {
                    bool hasText = true;
                    foreach (var ent in currentItm.Model2DText)
                    {
                        // Text counts as present only when every Model2DText entity's ID is found
                        // in the symbol. For example, if text IDs 20 and 21 exist and only 20 is
                        // in the symbol, the text set is merged again.
                        if (currentItm.Model2D.Symbol.Where(x => x.ID == ent.ID).FirstOrDefault() == null)
                        {
                            hasText = false;
                            break;
                        }
                    }
                    if (!hasText)
                        currentItm.Model2D.Symbol = SensorPatternManager2.CombineSymbols(currentItm.Model2D.Symbol, currentItm.Model2DText);
                }
                else
                {
                    // Only Text entities from Model2DText are used for matching. Other entity
                    // kinds in it are ignored.
                    var tlist = new List<Drawing.Text>();
                    foreach (var ent in currentItm.Model2DText)
                    {
                        var ttx = ent as Drawing.Text;
                        if (ttx != null)
                            tlist.Add(ttx);
                    }


                    var elist = new List<Drawing.Entity>();
                    foreach (var ent in currentItm.Model2D.Symbol)
                    {
                        var text = ent as Drawing.Text;
                        if (text != null)
                        {
                            bool add = true;
                            foreach (var tx in tlist)
                            {
                                // Symbol text is dropped when its Content exactly equals any
                                // stored text's Content, whatever their IDs. Non-text entities are
                                // always kept.
                                if (tx.Content == text.Content)
                                {
                                    add = false;
                                    break;
                                }
                            }
                            if (add)
                                elist.Add(text);
                        }
                        else
                        {
                            elist.Add(ent);
                        }
                    }

                    currentItm.Model2D.Symbol = elist.ToArray();

                }
                // True means the symbol was updated in place and no CAD reload is needed.
                return true;
            }
            else if (currentItm.Model2DText == null && currentItm.Model2D != null && currentItm.Model2D.Symbol != null)
            {
                //Do nothing, since the current state is correct.
                if (AddText)
                {
                    // Returning false here makes ChangeSymbolStyle reload the symbol from its CAD
                    // file.
                    return false;
                }
                //Remove text, only since the current state is correct
                var sym = new List<Drawing.Entity>();
                foreach (var ent in currentItm.Model2D.Symbol)
                {
                    Drawing.Text text = ent as Drawing.Text;
                    // Without stored text, only text whose content matches the product label,
                    // ignoring case, is removed. For example, a label of "A1" removes the text
                    // "a1" but keeps "A2".
                    if (text == null || String.Equals(text.Content, currentItm.Label, StringComparison.OrdinalIgnoreCase) == false)
                    {
                        sym.Add(ent);
                    }
                }
                currentItm.Model2D.Symbol = sym.ToArray();
                return true;
            }
            // Reached when Model2DText is an empty array or Model2D or its symbol is missing,
            // which also triggers a reload by the caller.
            return false;
        }

        private void ChangeSymbolStyle(bool AddText, ref Information.Product currentItm)
        {

            //Determine hatch path
            if (!TryChangeSymbolStyle(AddText, ref currentItm))
            {
                if (!String.IsNullOrEmpty(currentItm.Model2DFile))
                {

                    // update status bar...
                    Project.Instance.ActiveDesigner?.UI.RaiseUpdateUIStatus1("Updating " + currentItm.Label);
                    // This reload builds its path with Path.Combine, unlike the concatenation used
                    // elsewhere in this class.
                    Model2DFromCAD(Path.Combine(Project.Instance.Properties.ProjectProductsPath, currentItm.Model2DFile), currentItm);

                    if (currentItm.Model2DText != null && currentItm.Model2DText.Length > 0)
                    {
                        if (AddText)
                        {
                            // After a reload, the stored text is merged back only when text is
                            // wanted. A reload without AddText leaves whatever text the CAD file
                            // contains.
                            currentItm.Model2D.Symbol = SensorPatternManager2.CombineSymbols(currentItm.Model2D.Symbol, currentItm.Model2DText);
                        }
                    }
                }
            }
        }

        public void ChangeSymbolStyle(bool AddText)
        {
            // Each control's in-place update runs on a separate parallel iteration.
            var controls = GetSchedule(Information.Product.ObjectType.Control);
            System.Threading.Tasks.Parallel.ForEach(controls, currentItm =>
            {
                ChangeSymbolStyle(AddText, ref currentItm);
            });
        }

        /// <summary>
        /// This method will reAttempt to create all the device properties for all the products in the schedule based on the potentially new rules.
        /// </summary>
        public void RegenerateAllDeviceProperties()
        {
            foreach (var product in schedule)
            {
                // All existing properties are discarded before rebuilding. Properties added
                // directly by the Add methods are kept only if the Determine calls below recreate
                // them.
                product.Properties.Clear();
                if (product.Type == Information.Product.ObjectType.Luminaire)
                {
                    // Luminaires get luminaire properties, controls get relay and panel
                    // properties, and every type then gets connectivity and emergency
                    // determination.
                    product.DetermineLuminaireProperties();
                }
                else if (product.Type == Information.Product.ObjectType.Control)
                {
                    product.DetermineRelayProperties();
                    product.DeterminePanelProperties();
                }
                Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(product);
                product.DetermineIsEmergency();
            }
        }


        #endregion
        #region Management

        /// <summary>
        /// Add linked product to the product list.
        /// </summary>
        /// <param name="product"></param>
        private Information.Product AddItem(Information.Product product)
        {
            // The product is appended as given. It keeps its existing ID, and no label is
            // generated.
            schedule.Add(product);
            return product;
        }

        public void ReadModel(Information.Product product)
        {
            // Both files are read from ProjectProductsPath without checking whether either file
            // name is empty.
            Model2DFromCAD(Project.Instance.Properties.ProjectProductsPath + product.Model2DFile, product);
            ModelRiserFromCAD(Project.Instance.Properties.ProjectProductsPath + product.RiserModelFile, product);
        }
        /// <summary>
        /// Remove a product from the schedule and from the lookups
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public void RemoveItem(int productID, bool neverRefresh = false, bool checkForSymbolGroups = true, bool removeOrphanedInserts = true)
        {
            // Set when any drawing that is changed below is the active designer, so it can be
            // refreshed once at the end.
            bool wasActiveDesigner = false;
            var product = GetProduct(productID);
            if (product != null)
            {
                //if a tab has been created for this product then it must be removed first.
                if (Project.Instance.UI != null)
                {
                    // Tabs are removed before any data, while the product is still in the
                    // schedule.
                    Project.Instance.UI.RemoveTabsForDeletedProduct(product);
                }

                //if the item is associated with a symbol group then remove the symbol group first
                if (product.IsSymbolGroup && checkForSymbolGroups)
                {
                    // Symbol-group products return here, before the schedule removal below, so
                    // this method leaves such a product in schedule. With neverRefresh set, the
                    // group removal is asked not to refresh.
                    if (Project.Instance.SymGroupManager.GetGroup(productID) != null)
                    {
                        Project.Instance.SymGroupManager.RemoveGroup(productID, !neverRefresh);
                    }
                    return;
                }
                else if (product.IsProductGroup)
                {
                    // The group is located by GroupProdID. Removing it marks the lookups for
                    // refresh and deletes each boundary of that group together with its boundary
                    // and text entities in the boundary's drawing.
                    var group = Project.Instance.ProdGroupManager.ProductGroups.Values.FirstOrDefault(x => x.GroupProdID == product.ID);
                    if (group != null)
                    {
                        Project.Instance.ProdGroupManager.ProductGroups.Remove(group.ID);
                        Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                        // ToArray copies the boundaries first, so Boundaries can be removed from
                        // inside the loop.
                        foreach (var bound in Project.Instance.ProdGroupManager.Boundaries.ToArray())
                        {
                            if (bound.GroupID == group.ID)
                            {
                                Project.Instance.ProdGroupManager.Boundaries.Remove(bound);
                                var data = Project.Instance.GetDrawingData(bound.DrawID);
                                if (data != null)
                                {
                                    if (data.EntMgr != null)
                                    {
                                        if (Project.Instance.ActiveDesigner != null && Project.Instance.ActiveDesigner.DesignerID == bound.DrawID)
                                            wasActiveDesigner = true;
                                        var prodBound = data.EntMgr.GetEntity(bound.BoundEntID);
                                        if (prodBound != null)
                                        {
                                            data.EntMgr.RemoveEntity(prodBound);
                                        }
                                        var boundText = data.EntMgr.GetEntity(bound.TextEntID);
                                        if (boundText != null)
                                        {
                                            data.EntMgr.RemoveEntity(boundText);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                else
                {//If the product is a wire then remove the connection nodes for that type.
                    // All other products are cleaned out of each layout or symbol-group drawing in
                    // turn.
                    foreach (var dBase in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                    {
                        var removedEnts = new List<Drawing.Entity>();
                        if (product.Type == Information.Product.ObjectType.Wire)
                        {
                            // For a wire product, the entities removed are those attached to
                            // connection nodes whose WireTypeID equals the product's ID.
                            var prodCnxns = Project.Instance.Connections.GetConnectionNodesByDrawingID(dBase.ID, true);
                            foreach (var cnxn in prodCnxns)
                            {
                                if (cnxn.WireTypeID == product.ID)
                                {
                                    removedEnts.AddRange(dBase.EntMgr.GetEntitiesByConnectionID(cnxn.ID));
                                }
                            }
                        }
                        else
                        {
                            // For any other product, its inserts are removed only when
                            // removeOrphanedInserts is set.
                            if (removeOrphanedInserts)
                                removedEnts.AddRange(dBase.EntMgr.GetProductsByProductID(product.ID));
                        }

                        if (removedEnts != null && removedEnts.Count > 0)
                        {
                            // Collects the removed, modified and added entities that result from
                            // the connection updates in this drawing.
                            var changes = new EntityManager.EntityChanges();
                            //Removed all associated ents from the dBase
                            dBase.EntMgr.RemoveEntities(removedEnts);

                            //Handle all ajustments to connection with removed ents required
                            var removals = Project.Instance.Connections.WireDeleted(removedEnts.ToArray(), dBase.ID);
                            // The connection adjustments caused by deleting these entities are
                            // recorded before the endpoints are recomputed.
                            changes.RemovedEnts(removals.Removed(dBase.ID), false);
                            changes.ModifiedEnts(removals.Modified(dBase.ID));
                            changes.AddedEnts(removals.Added(dBase.ID));

                            //Update ent points as required.
                            var modifed = Project.Instance.Connections.UpdateConnectionEndPoints(dBase.ID);
                            if (modifed != null)
                                changes.ModifiedEnts(modifed.ToArray());

                            // The zone manager is told about the removed products before the final
                            // entity removal.
                            Project.Instance.ZoneManager.ProductsRemoved(removedEnts, dBase.ID);

                            //Remove as required.
                            changes.RemovedEnts(removedEnts, false);

                            // Removes every entity gathered in changes, including those from the
                            // connection adjustments as well as the originally removed entities.
                            dBase.EntMgr.RemoveEntities(changes.Removed);

                            if (Project.Instance.ActiveDesigner != null && Project.Instance.ActiveDesigner.DesignerID == dBase.ID)
                                wasActiveDesigner = true;
                        }
                    }
                }

            }
            // Runs for every product except symbol groups. When productID is unknown, product is
            // null and List.Remove finds nothing to remove.
            schedule.Remove(product);
            //Removing items from the schedule changes the indicies of some products, so this must be regenerated.
            if (Project.Instance.ProdGroupManager.lookupNeedsRefresh && neverRefresh == false)
            {
                // The flag may also have been set by the product-group branch above. Refreshing is
                // skipped when neverRefresh is set.
                Project.Instance.ProdGroupManager.RefreshLookups();
            }
            if (wasActiveDesigner && neverRefresh == false)
            {
                // The designer is redrawn and told its properties changed only when a touched
                // drawing was active.
                Project.Instance.ActiveDesigner?.RefreshDesigner();
                Project.Instance.ActiveDesigner?.UI.RaiseDesignerPropsChanged(null);
            }
        }

        /// <summary>
        /// This method will remove the specified product without doing anything to the drawing
        /// </summary>
        /// <param name="prod"></param>
        public void RemoveProductFromSchedule(Information.Product prod)
        {
            // Only the schedule entry is removed. Entities, connections, groups and tabs are left
            // as they are.
            schedule.Remove(prod);
        }

        public void RemoveProductTypeFromSchedule(Information.Product.ObjectType kind)
        {
            // Every product of the given kind is removed, one List.Remove call at a time.
            foreach (var prod in GetSchedule(kind))
            {
                schedule.Remove(prod);
            }
        }
        public void SortScheduleCatalogAtoZ()
        {
            // Replaces schedule with a new sorted list, so product indices change. OrderBy keeps
            // the original order among products with the same Catalog.
            schedule = schedule.OrderBy(x => x.Catalog).ToList();
        }
        public int GetIndexOfProduct(Information.Product prod)
        {
            // Returns -1 when the product is not in the schedule. The result reflects the current
            // order, which changes after sorting or removal.
            return schedule.IndexOf(prod);
        }
        #endregion
    }
}
