/*
 * Provides lookups, replacements, label generation and symbol building over the product list held
 * in the shared `schedule` field, plus static helpers that switch a product between normal,
 * critical and emergency power. Query methods scan `schedule` in order and return the first match
 * or null, while `ReGuidProduct` and `UpdateProduct` swap an entry for a rebuilt one under the
 * same ID. `GetProductSymbol` prefers a product's loaded models, then loads them from CAD files
 * under the project products path, and finally falls back to generated placeholder rectangles from
 * `CreateDefaultSymbol`. Power-state changes set the flags first, then recolour the plan symbol
 * through `UpdateColorAndFill`, then adjust the prefix of the short description.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;

namespace IXRARIX.Project
{
    public partial class ProductManager
    {
        /// <summary>
        /// Always returns a new array, so callers can modify the result without touching the
        /// schedule; a null schedule yields an empty array rather than null, and a null kind
        /// returns every product.
        /// </summary>
        public Product[] GetSchedule(Product.ObjectType? kind = null)
        {
            if (schedule == null)
            {
                return new Product[0];
            }
            else if (kind != null)
            {
                return schedule.Where<Product>(x => x.Type == kind).ToArray<Product>();
            }
            else
            {
                return schedule.ToArray<Product>();
            }
        }

        /// <summary>
        /// Returns the first product whose integer ID matches, or null; unlike GetSchedule this
        /// requires schedule to be non-null.
        /// </summary>
        public Product GetProduct(int id)
        {
            return schedule.Where<Product>(x => (x.ID == id)).FirstOrDefault<Product>();
        }
        public Product GetProduct(Guid id)
        {
            return schedule.Where<Product>(x => (x.Guid == id)).FirstOrDefault<Product>();
        }
        /// <summary>
        /// Replaces the product with this ID by a DeepCopy carrying the same ID and the new Guid,
        /// and returns the copy, or null when the ID is unknown; any references held to the old
        /// instance keep pointing at the removed object.
        /// </summary>
        public Product ReGuidProduct(int productID, Guid guid)
        {
            var prod = schedule.FirstOrDefault(x => x.ID == productID);
            if (prod == null)
            {
                return null;
            }

            var fakenews = prod.DeepCopy(productID, guid);
            schedule.Remove(prod);
            schedule.Add(fakenews);
            return fakenews;
        }

        /// <summary>
        /// Delegates to the CAD controller, using the project temp path as the working folder; the
        /// last three arguments are passed as fixed values.
        /// </summary>
        public BaseDesigner.EntityManager.EntityManager ModelFromCAD(string cadFilename, double scaleFactor, BaseDesigner.Project.Units.Length units)
        {
            return Project.Instance.CADController.ImportCADFile(cadFilename,
                    Project.Instance.Properties.ProjectTempPath, scaleFactor, units, false, true, -1);
        }

        /// <summary>
        /// Both keys must be non-null or the schedule is not searched; the comparison is ordinal
        /// and case-sensitive, unlike GetProductByCatalog's default.
        /// </summary>
        public Product GetProductByCatalogAndLabel(string catalog, string label)
        {
            if ((catalog != null) && (label != null))
            {
                return schedule.Where<Product>(x => ((x.Catalog == catalog) && (x.Label == label))).FirstOrDefault<Product>();
            }
            return null;
        }

        public Product GetProductByLabel(string lbl)
        {
            return schedule.Where<Product>(x => (x.Label == lbl)).FirstOrDefault<Product>();
        }

        /// <summary>
        /// Check to see if the catalog number exists more than once in the schedule.
        /// </summary>
        public bool CheckForDuplicate(string catalog)
        {
            // Counts matches over a snapshot array with an ordinal, case-insensitive comparison,
            // so "ABC" and "abc" together make a duplicate; a single occurrence, or none, returns
            // false.
            var sch = schedule.ToArray();
            int count = 0;
            foreach (var entry in sch)
            {
                if (string.Equals(entry.Catalog, catalog, StringComparison.OrdinalIgnoreCase))
                {
                    count++;
                }
            }
            return count > 1;
        }

        /// <summary>
        /// if matchCase selects the first ignoring if it is critical or not
        /// </summary>
        public Product GetProductByCatalog(string cat, bool matchCase = false)
        {
            // With matchCase the comparison is exact and the null or empty check is skipped, so a
            // null cat can match a product whose Catalog is null.
            if (matchCase)
            {
                return schedule.Where<Product>(x => (x.Catalog == cat)).FirstOrDefault<Product>();
            }
            else if (string.IsNullOrEmpty(cat))
            {
                return null;
            }
            else
            {
                // Case-insensitive path compares upper-invariant forms and returns the first match
                // in schedule order, skipping products with no catalog.
                var sch = schedule.ToArray();
                foreach (var prod in sch)
                {
                    if ((prod.Catalog != null) && (prod.Catalog.ToUpperInvariant() == cat.ToUpperInvariant()))
                    {
                        return prod;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as the two-argument overload, but a product also needs IsCritical equal to
        /// the requested value, so a critical and a non-critical entry with the same catalog can be
        /// told apart.
        /// </summary>
        public Product GetProductByCatalog(string cat, bool matchCase, bool isCritical)
        {
            if (matchCase)
            {
                return schedule.Where<Product>(x => (x.Catalog == cat && x.IsCritical == isCritical)).FirstOrDefault<Product>();
            }
            else if (string.IsNullOrEmpty(cat))
            {
                return null;
            }
            else
            {
                var sch = schedule.ToArray();
                foreach (var prod in sch)
                {
                    if ((prod.Catalog != null) && (prod.Catalog.ToUpperInvariant() == cat.ToUpperInvariant()) && prod.IsCritical == isCritical)
                    {
                        return prod;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// find the product in schedule by prod.Catalog and the replace it with the new prod values, not changing Label, Catalog
        /// </summary>
        public bool UpdateProduct(Product prod)
        {
            if (prod == null) return false;
            // Matching uses exact, case-sensitive catalog equality, and only the first match is
            // replaced.
            var prod0 = schedule.Where<Product>(x => (x.Catalog == prod.Catalog)).FirstOrDefault<Product>();

            if (prod0 == null)
            {
                return false;
            }

            // The old entry is removed before AddNewScheduleItem runs and its ID is handed over,
            // so the rebuilt entry keeps the old ID; if that call returns null the old object is
            // added back so the schedule is not left short.
            schedule.Remove(prod0);

            var prodnew = AddNewScheduleItem(prod, prod0.ID);
            if (prodnew == null)
            {
                schedule.Add(prod0);
                return false;
            }

            // Models are assigned from DeepCopy results of the incoming product, and only when
            // they carry a symbol; otherwise the new entry keeps whatever AddNewScheduleItem gave
            // it.
            if (prod.Model2D != null && prod.Model2D.Symbol != null)
            {
                prodnew.Model2D = prod.Model2D.DeepCopy() as BlockDefinition;
            }

            if (prod.RiserModel != null && prod.RiserModel.Symbol != null)
            {
                prodnew.RiserModel = prod.RiserModel.DeepCopy() as BlockDefinition;
            }
            return true;
        }

        /// <summary>
        /// Case-insensitive substring search that skips wires; an empty cat matches every non-wire
        /// product because every string contains the empty string.
        /// </summary>
        public List<Product> SearchProductsByCatalog(string cat)
        {
            List<Product> retprods = new List<Product>();
            cat = cat.ToLowerInvariant();
            foreach (Product prd in schedule)
            {
                if (prd.Type != Product.ObjectType.Wire)
                {
                    if (prd.Catalog.ToLowerInvariant().Contains(cat))
                    {
                        retprods.Add(prd);
                    }
                }
            }
            return retprods;
        }

        /// <summary>
        /// Used to retrieve the symbols for display.
        /// </summary>
        /// <param name="id">Product's id.</param>
        /// <param name="symbol">The symbol variation to retrieve.</param>
        public BlockDefinition GetProductSymbol(int id, SymbolVariation symbol)
        {
            // Returns null for an unknown ID; otherwise a new BlockDefinition with ID -1 is
            // returned, and its Symbol and Attributes reference the product's own model objects
            // except in the control-schematic branch, which works on a copy.
            Product prod = schedule.Where<Product>(x => x.ID == id).FirstOrDefault<Product>();
            if (prod != null)
            {
                //Placeholder shape used if the symbol can't be drawn or isn't set correctly.
                Entity[] s = new Entity[] { new BaseDesigner.Drawing.Rectangle(1, new Vector3(), 2, 2) };

                if (symbol == SymbolVariation.Schematic)
                {
                    // The schematic placeholder is shifted right by 1.0, half its 2-unit width,
                    // which matches the shift later applied to scaled control symbols so both sit
                    // the same way.
                    s = new Entity[] { new BaseDesigner.Drawing.Rectangle(1, new Vector3(1.0, 0, 0), 2, 2) };
                }

                BlockDefinition ret = new BlockDefinition(-1, s);
                switch (symbol)
                {
                    case SymbolVariation.Plan:
                        if (prod.Model2D != null && prod.Model2D.Symbol != null)
                        {
                            // prod is passed by ref, so this call can replace the local reference
                            // and the following reads use whatever it leaves; the flag passed is
                            // the inverse of RemoveTextFromSymbols.
                            TryChangeSymbolStyle(RemoveTextFromSymbols == false, ref prod);
                            ret.Symbol = prod.Model2D.Symbol;
                            if (prod.Model2D.Attributes != null)
                            {
                                ret.Attributes = prod.Model2D.Attributes;
                            }
                        }
                        else if (prod.Model2DFile != null && File.Exists(Project.Instance.Properties.ProjectProductsPath + prod.Model2DFile))
                        {
                            Model2DFromCAD(Project.Instance.Properties.ProjectProductsPath + prod.Model2DFile, prod);
                            if (prod.Model2D != null && prod.Model2D.Symbol != null)
                            {
                                ret.Symbol = prod.Model2D.Symbol;
                                if (prod.Model2D.Attributes != null)
                                {
                                    ret.Attributes = prod.Model2D.Attributes;
                                }
                            }
                        }

                        if (ret.Symbol == null)
                        {
                            // Layout fallback: a box of 4.2894 by 2.5583 feet labelled with the
                            // product label plus " layout missing"; CreateDefaultSymbol converts
                            // these sizes when layout units are not feet.
                            ret.Symbol = CreateDefaultSymbol(prod.Label + " layout missing", new Font("Arial", 0.125f), 4.2894, 2.5583);
                        }

                        break;

                    case SymbolVariation.Schematic:
                        if (prod.RiserModel != null && prod.RiserModel.Symbol != null)
                        {
                            ret.Symbol = prod.RiserModel.Symbol;
                            if (prod.RiserModel.Attributes != null)
                            {
                                ret.Attributes = prod.RiserModel.Attributes;
                            }
                        }
                        else if (prod.RiserModelFile != null && File.Exists(Project.Instance.Properties.ProjectProductsPath + prod.RiserModelFile))
                        {
                            ModelRiserFromCAD(Project.Instance.Properties.ProjectProductsPath + prod.RiserModelFile, prod);
                            if (prod.RiserModel != null && prod.RiserModel.Symbol != null)
                            {
                                ret.Symbol = prod.RiserModel.Symbol;
                                if (prod.RiserModel.Attributes != null)
                                {
                                    ret.Attributes = prod.RiserModel.Attributes;
                                }
                            }
                        }
                        else if (prod.Model2D != null && prod.Model2D.Symbol != null && prod.Type == Product.ObjectType.Control)
                        {
                            TryChangeSymbolStyle(RemoveTextFromSymbols == false, ref prod);
                            ret = prod.Model2D.DeepCopy() as BlockDefinition;
                            if (prod.Model2D.Attributes != null)
                            {
                                ret.Attributes = prod.Model2D.Attributes;
                            }


                            BaseDesigner.Drawing.Rectangle bounds = ret.GetBounds();
                            // Scales the copy so its larger side is at most 2 units, about the
                            // bounds basepoint, then moves it right by half its width. For bounds
                            // of 4 by 1, sf is 0.5, giving 2 by 0.5, and the move is 1.0.
                            if(Math.Max(bounds.Width, bounds.Length) > 2)
                            {
                                double sf = 2.0 / Math.Max(bounds.Width, bounds.Length);
                                foreach(Entity ent in ret.Symbol)
                                {
                                    ent.Scale(bounds.Basepoint, sf, sf);
                                }
                                bounds = ret.GetBounds();
                            }
                            foreach(Entity ent in ret.Symbol)
                            {
                                ent.Move(new Vector3(bounds.Width / 2.0, 0, 0));
                            }    
                        }
                        break;

                    case SymbolVariation.Image:
                        // Image variation returns the product's Image as the symbol, even if it is
                        // null.
                        ret.Symbol = prod.Image;
                        break;
                        
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// Create the default dashed symbol used for a product group.
        /// </summary>
        /// <param name="color">Color of the symbol's outline.</param>
        private Entity[] CreateDefaultProdGroupSymbol(Color color)
        {
            // Builds a 2 by 2 dashed rectangle in the given colour; unlike CreateDefaultSymbol,
            // the size is not converted to layout units.
            BaseDesigner.Drawing.Rectangle r = new BaseDesigner.Drawing.Rectangle(1);
            r.Color = color;
            r.Width = 2;
            r.Length = 2;
            r.Style = new LineStyle(2, LineStyle.openGLStyles.DASHED);
            return new Entity[] { r };
        }
        /// <summary>
        /// Sizes and font size are given in feet and converted when the layout units differ; both
        /// the text and the rectangle are placed at the origin, with the text centred on it.
        /// Defaults give a 2 by 2 box with a solid line and a size-1 Arial font.
        /// </summary>
        public Entity[] CreateDefaultSymbol(string type = null, Font font = null, double width = 2, double height = 2, Color? color = null, LineStyle? lineStyle = null)
        {
            if (font == null)
            {
                font = new Font("Arial", 1);
            }

            if (Project.Instance.Units.LayoutUnits != BaseDesigner.Project.Units.Length.Feet)
            {
                width = Project.Instance.Units.ConvertFeetTo(width, true);
                height = Project.Instance.Units.ConvertFeetTo(height, true);
                font = new Font(font.FontFamily, (float)Project.Instance.Units.ConvertFeetTo(font.Size, true), font.Style);
            }

            Text text = null;
            //if we have a type
            if (!string.IsNullOrEmpty(type))
            {
                text = new Text(1);
                text.Content = type;
                text.Font = font;
                text.HorizontalAlignment = Text.HAlign.Center;
                text.VerticalAlignment = Text.VAlign.Center;
                text.Basepoint = new Vector3(0, 0, 0);
            }

            BaseDesigner.Drawing.Rectangle rectangle = new BaseDesigner.Drawing.Rectangle(2, new Vector3(0, 0, 0), width, height);

            // Colour is only set when one is supplied; otherwise the rectangle keeps its default
            // colour.
            if (color.HasValue)
            {
                if (color.HasValue)
                {
                    rectangle.Color = color.Value;
                }
            }

            if (lineStyle.HasValue)
            {
                if (lineStyle.HasValue)
                {
                    rectangle.Style = lineStyle.Value;
                }
                else
                {
                    rectangle.Style = new LineStyle(2, LineStyle.openGLStyles.SOLID);
                }
            }
            else
            {
                rectangle.Style = new LineStyle(2, LineStyle.openGLStyles.SOLID);
            }

            // With no type text only the rectangle is returned, so callers cannot assume the array
            // has two entries.
            if(text == null)
            {
                return new Entity[] { rectangle };
            }

            return new Entity[] { text, rectangle };
        }

        /// <summary>
        /// Returns 0 for a null or empty schedule, otherwise the largest ID present.
        /// </summary>
        private int GetHighestID()
        {
            if (schedule != null)
            {
                if (schedule.Count > 0)
                {
                    return schedule.Select<Product, int>(x => x.ID).Max();
                }
            }
            return 0;
        }

        /// <summary>
        /// Tries the alpha labels for 1 through n, where n is the number of luminaires, and returns
        /// the first one unused. If the labels for 1 and 3 exist but not 2, it returns the label
        /// for 2. When all n candidates are taken, the label for n+1 must be free.
        /// </summary>
        public string GetNextLuminaireLabel(Product[] lums = null)
        {
            if (lums == null)
            {
                lums = GetSchedule(Product.ObjectType.Luminaire);
            }
            if (lums.Length == 0)
            {
                return "A";
            }

            for (int i = 0; i < lums.Length; i++)
            {
                string aLbl = StringHelper.ConvertInttoAlpha(i + 1);
                var item = lums.Where<Product>(x => (x.Label == aLbl)).FirstOrDefault<Product>();
                if (item == null)
                {
                    return aLbl;
                }
            }

            return StringHelper.ConvertInttoAlpha(lums.Length + 1);
        }

        /// <summary>
        /// Counts up from S1 and returns the first unused label; with S1 and S2 present the result
        /// is S3, and gaps are filled first.
        /// </summary>
        public string GetNextServiceLabel()
        {
            Product[] svcs = GetSchedule(Product.ObjectType.Service);
            if (svcs == null || svcs.Length == 0)
            {
                return "S1";
            }

            int counter = 1;
            string alpha = null;
            do
            {
                alpha = string.Format("S{0}", counter);
                counter++;
            } while (svcs.Where<Product>(x => x.Label == alpha).FirstOrDefault<Product>() != null);

            return alpha;
        }

        /// <summary>
        /// When a number is to be appended and a current label exists, its letters are reused;
        /// otherwise the prefix comes from the static overload, which takes manufacturer before
        /// catalog.
        /// </summary>
        public string ControlLabelFromCatalog(string catalog, string currentLabel, bool appendnumber = true, string manufacturer = "")
        {
            string lbl = "";
            if (currentLabel != null && appendnumber)
            {
                lbl = StringHelper.LettersFromDirtyString(currentLabel);
            }

            if (string.IsNullOrEmpty(lbl))
            {
                lbl = ControlLabelFromCatalog(manufacturer, catalog, schedule);
            }

            if (appendnumber)
            {
                // The number comes from NextLabelNumber over the whole schedule, so "OS" with OS1
                // and OS3 present becomes "OS4".
                lbl = string.Format("{0}{1}", lbl, NextLabelNumber(lbl, schedule));
            }

            return lbl;
        }

        /// <summary>
        /// Without a rule lookup the label is the first three characters of the catalog in upper
        /// case, for example "abcd-12" becomes "ABC". A shorter catalog is returned whole in upper
        /// case, and a null catalog gives "XX".
        /// </summary>
        public static string ControlLabelFromCatalog(string manufacturer, string catalog, ICollection<Product> products)
        {
            if (Project.Instance.JsonRuleLookup == null)
            {
                if (catalog == null)
                {
                    return "XX";
                }
                if (catalog.Length > 3)
                {
                    return catalog.ToUpperInvariant().Substring(0, 3);
                }
                return catalog.ToUpperInvariant();
            }
            else
            {
                string lbl = Project.Instance.JsonRuleLookup.GetProdLabel(catalog, manufacturer);
                // A two-character label from the rule lookup gets the next free number for that
                // prefix appended; any other length is returned unchanged.
                if (lbl.Length == 2)
                {
                    return lbl + NextLabelNumber(lbl, products).ToString();
                }
                else
                {
                    return lbl;
                }
            }
        }

        /// <summary>
        /// Makes this product critically power by changing fills and setting the critical flag.
        /// </summary>
        public static void MakeCritical(Product prod)
        {
            // The flags are set for every product type, but only controls and luminaires have
            // their symbol and description updated.
            prod.IsCritical = true;
            prod.IsEmergency = false;

            if (prod.Type != Product.ObjectType.Control && prod.Type != Product.ObjectType.Luminaire)
            {
                //don't set fills for this thing, it does not use them.
                return;
            }

            UpdateColorAndFill(prod);
            UpdateDescription(prod);
        }

        /// <summary>
        /// Clears both power flags; controls and luminaires then have emergency red and critical
        /// fills removed and their description prefixes stripped.
        /// </summary>
        public static void MakeNormal(Product prod)
        {
            prod.IsCritical = false;
            prod.IsEmergency = false;

            if (prod.Type != Product.ObjectType.Control && prod.Type != Product.ObjectType.Luminaire)
            {
                //don't mess with the fills for this thing, it doesn't have any.
                return;
            }

            UpdateColorAndFill(prod);
            UpdateDescription(prod);
        }

        /// <summary>
        /// Sets emergency and clears critical, so the two flags are never both true after one of
        /// these three helpers runs.
        /// </summary>
        public static void MakeEmergency(Product prod)
        {
            prod.IsCritical = false;
            prod.IsEmergency = true;

            if (prod.Type != Product.ObjectType.Control && prod.Type != Product.ObjectType.Luminaire)
            {
                //don't mess with the fills for this thing, it doesn't have any.
                return;
            }

            UpdateColorAndFill(prod);
            UpdateDescription(prod);
        }

        /// <summary>
        /// Requires prod.Model2D.Symbol to be non-null. It runs in three passes: red outlines are
        /// recoloured for non-emergency products, unpicked fills are cleared for non-critical
        /// products, and the final state is then applied. Only rectangles that are not Text, arcs
        /// and polylines are changed.
        /// </summary>
        public static void UpdateColorAndFill(Product prod)
        {
            //Set emergency if necessary
            if (prod.IsEmergency == false)
            {
                Color c;
                if (prod.Type != Product.ObjectType.Luminaire)
                {
                    //change fixture color to green if it's not an emergency device
                    c = Color.FromArgb(0, 0xFF, 0);
                }
                else
                {
                    //change to black for luminaires
                    c = Color.Black;
                }

                // Turning emergency off reverses the red outlines: a luminaire goes back to black
                // and any other type goes to green, while entities of other colours are kept.
                foreach (Entity entity in prod.Model2D.Symbol)
                {
                    if (entity.Color == Color.Red)
                    {
                        if (entity is IXRARIX.BaseDesigner.Drawing.Rectangle && !(entity is Text))
                        {
                            (entity as IXRARIX.BaseDesigner.Drawing.Rectangle).Color = c;
                        }
                        else if (entity is Arc)
                        {
                            (entity as Arc).Color = c;
                        }
                        else if (entity is Polyline)
                        {
                            (entity as Polyline).Color = c;
                        }
                    }
                }
            }

            //Set critical if necessary
            if (prod.IsCritical == false)
            {
                // Entities with a pickable fill are left as they are and the other candidates lose
                // their fill; a closed polyline is cleared only if it had a fill.
                foreach (Entity entity in prod.Model2D.Symbol)
                {
                    var shape = entity as Shape;
                    //it has a shape fill and it's pickable then it's a critical power fill so turn that off
                    if ((shape == null) || ((shape.Fill.hasFill == false) || (shape.Fill.Pickable == false)))
                    {
                        if (entity is IXRARIX.BaseDesigner.Drawing.Rectangle && !(entity is Text))//if it's a solid black circle don't mess with it
                        {
                            (entity as IXRARIX.BaseDesigner.Drawing.Rectangle).Fill = new FillStyle(false);
                        }
                        else if (entity is Arc)
                        {
                            (entity as Arc).Fill = new FillStyle(false);
                        }
                        else if (entity is Polyline)
                        {
                            Polyline pl = entity as Polyline;
                            if (pl.Closed && pl.Fill.hasFill)
                            {
                                pl.Fill = new FillStyle(false);
                            }
                        }
                    }
                }
            }

            // Emergency overrides the earlier passes: every candidate outline becomes red and the
            // wipeout is turned on.
            if (prod.IsEmergency == true)
            {
                prod.UseWipeoutPlan = true;
                //this will override the critical fills with red
                foreach (Entity entity in prod.Model2D.Symbol)
                {
                    if (entity is IXRARIX.BaseDesigner.Drawing.Rectangle && !(entity is Text))
                    {
                        (entity as IXRARIX.BaseDesigner.Drawing.Rectangle).Color = Color.Red;
                    }
                    else if (entity is Arc)
                    {
                        (entity as Arc).Color = Color.Red;
                    }
                    else if (entity is Polyline)
                    {
                        (entity as Polyline).Color = Color.Red;
                    }
                }
            }
            else
            {
                // Critical turns the wipeout off and gives grey (194, 194, 194) fills to the same
                // candidates as the clearing pass; only closed polylines are filled. A normal
                // product only turns the wipeout on.
                if (prod.IsCritical == true)
                {
                    prod.UseWipeoutPlan = false;
                    foreach (Entity entity in prod.Model2D.Symbol)
                    {
                        //if it has no fill already
                        var shape = entity as Shape;
                        if ((shape == null) || ((shape.Fill.hasFill == false) || (shape.Fill.Pickable == false)))
                        {
                            if (entity is IXRARIX.BaseDesigner.Drawing.Rectangle && !(entity is Text)) //if it's a solid black circle don't mess with it
                            {
                                (entity as IXRARIX.BaseDesigner.Drawing.Rectangle).Fill = new FillStyle(true, Color.FromArgb(255, 194, 194, 194));
                            }
                            else if (entity is Arc)
                            {
                                (entity as Arc).Fill = new FillStyle(true, Color.FromArgb(255, 194, 194, 194));
                            }
                            else if (entity is Polyline)
                            {
                                Polyline pl = entity as Polyline;
                                if (pl.Closed)
                                {
                                    pl.Fill = new FillStyle(true, Color.FromArgb(255, 194, 194, 194));
                                }
                            }
                        }
                    }
                }
                else
                {
                    prod.UseWipeoutPlan = true;
                }
            }
        }

        /// <summary>
        /// A null description is left alone. Prefix checks are case-insensitive, and the lengths
        /// removed, 27 and 18, are the lengths of "critically-powered device. " and "emergency
        /// device. ". For example, "Critically-powered device. Wall pack" becomes "Emergency
        /// device. Wall pack" when the product is made emergency.
        /// </summary>
        public static void UpdateDescription(Product prod)
        {
            if (prod.ShortDescription != null)
            {
                if (prod.IsEmergency)
                {
                    if (prod.ShortDescription.ToLowerInvariant().StartsWith("critically-powered device. "))
                    {
                        prod.ShortDescription = prod.ShortDescription.Remove(0, 27).Trim();
                    }
                    else if (prod.ShortDescription.ToLowerInvariant() == "critically-powered device.")
                    {
                        prod.ShortDescription = "";
                    }
                    
                    if(string.IsNullOrWhiteSpace(prod.ShortDescription))
                    {
                        prod.ShortDescription = "Emergency device.";
                        return;
                    }
                    else if (!prod.ShortDescription.ToLowerInvariant().StartsWith("emergency"))
                    {
                        prod.ShortDescription = string.Format("Emergency device. {0}", prod.ShortDescription);
                        return;
                    }
                }
                else if (prod.IsCritical)
                {
                    if (prod.ShortDescription.ToLowerInvariant().StartsWith("emergency device. "))
                    {
                        prod.ShortDescription = prod.ShortDescription.Remove(0, 18).Trim();
                    }
                    else if (prod.ShortDescription.ToLowerInvariant() == "emergency device.")
                    {
                        prod.ShortDescription = "";
                    }

                    if (string.IsNullOrWhiteSpace(prod.ShortDescription))
                    {
                        prod.ShortDescription = "Critically-powered device.";
                        return;
                    }
                    else if (!prod.ShortDescription.ToLowerInvariant().StartsWith("critical"))
                    {
                        prod.ShortDescription = string.Format("Critically-powered device. {0}", prod.ShortDescription);
                        return;
                    }
                }
                else
                {
                    if (prod.ShortDescription.ToLowerInvariant().StartsWith("critically-powered device. "))
                    {
                        prod.ShortDescription = prod.ShortDescription.Remove(0, 27).Trim();
                    }
                    else if (prod.ShortDescription.ToLowerInvariant() == "critically-powered device.")
                    {
                        prod.ShortDescription = "";
                    }

                    if (prod.ShortDescription.ToLowerInvariant().StartsWith("emergency device. "))
                    {
                        prod.ShortDescription = prod.ShortDescription.Remove(0, 18).Trim();
                        return;
                    }
                    else if (prod.ShortDescription.ToLowerInvariant() == "emergency device.")
                    {
                        prod.ShortDescription = "";
                    }
                }
            }
        }

        /// <summary>
        /// Runs in parallel over the schedule, so the schedule must not change while it runs and
        /// SetProductAttributes may be called from several threads at once. Only controls missing
        /// SOO attributes or electrical properties, from the listed manufacturers, are filled in.
        /// </summary>
        public void GetMissingSOOData()
        {
            Parallel.ForEach(schedule, prod =>
            {
                BaseDesigner.Products.ElectricalProperties ep = prod.GetProperty<BaseDesigner.Products.ElectricalProperties>();
                if (prod.SOOAttributes == null || ep == null)
                {
                    if (prod.Type == Product.ObjectType.Control)
                    {
                        if (prod.Manufacturer != null)
                        {
                            if (prod.Manufacturer.ToLower().Contains("nlight") || prod.Manufacturer.ToLower().Contains("sensor switch") || prod.Manufacturer.ToLower().Contains("sensorswitch"))
                            {
                                // A null PdmAttributes skips the call, so nothing is filled in and
                                // no error is raised.
                                PdmAttributes?.SetProductAttributes(prod);
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Returns the next free number for labels starting with lblstart, or 1 if there are none.
        /// </summary>
        private static int NextLabelNumber(string lblstart, ICollection<Product> products)
        {
            // Groups labels longer than the letter part by their first letterLength characters,
            // and uses lblstart as the key. A lblstart that contains digits therefore never
            // matches, and case must agree exactly. A label equal to the prefix alone is excluded.
            int maxName = -1;

            if (products != null)
            {
                int letterLength = StringHelper.LettersFromDirtyString(lblstart).Length;
                var dic = ((Product[])products.ToArray())
                    .Where(x => x.Label.Length > letterLength)
                    .GroupBy(x => x.Label.Substring(0, letterLength))
                    .ToDictionary(group => group.Key, group => group.ToList());
                if (dic.ContainsKey(lblstart))
                {
                    foreach (var prod in dic[lblstart])
                    {
                        // The highest number found wins. For "OS" with OS1, OS3 and OSX, the
                        // maximum is 3, so the result is 4.
                        int value = StringHelper.IntFromDirtyString(prod.Label);
                        if (value > maxName)
                        {
                            maxName = value;
                        }
                    }

                    if (maxName > 0)
                    {
                        return maxName + 1;
                    }

                    // If no numbers were found default to one more than the count of matching labels
                    return dic[lblstart].Count() + 1;
                }
            }

            // If there are not any previously known labels default to 1
            return 1;
        }

        /// <summary>
        /// An unknown ID returns Control, which cannot be told apart from a real control.
        /// </summary>
        public Product.ObjectType GetObjectType(int id)
        {
            Product ret = schedule.Where(x => x.ID == id).FirstOrDefault();
            if (ret != null)
            {
                return ret.Type;
            }
            else
            {
                return Product.ObjectType.Control;
            }
        }

        /// <summary>
        /// Builds a control with a fresh ID from IdentityManager; it is not added to the schedule
        /// here.
        /// </summary>
        public Product CreateControl(string label)
        {
            return new Product(IdentityManager.GetNewID(), Product.ObjectType.Control, label);
        }
    }
}
