using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using ProtoBuf.Meta;

namespace IXRARIX.Project
{
    /// <summary>
    /// Cache Controller for Products in the layout. 
    /// </summary>

    /// <summary>
    /// Serializes products from the ProductManager for faster product loading and serialization. 
    /// </summary>
    public class LocalCacheController
    {
        #region "Properties"

        /// <summary>
        /// The full path of the cache directory. 
        /// </summary>
        private string cachePath;

        /// <summary>
        /// The infomation file. 
        /// </summary>
        private string info = "product.bin";

        /// <summary>
        /// Chosen instead of info when the layout units are meters, so metric and imperial layouts
        /// each keep their own file in the same catalog folder.
        /// </summary>
        private string infoMetric = "product-metric.bin";

        #endregion //Properties

        /// <summary>
        /// The Cache controller by providing the application development path. 
        /// </summary>
        /// <param name="appProducts"></param>
        public LocalCacheController(string appProducts)
        {
            // Every catalog gets a subfolder under this path, named by GetDirectory.
            cachePath = System.IO.Path.Combine(appProducts, "Cache");
        }

        /// <summary>
        /// Returns whether or not the product is a valid catalog and has products in the cache.
        /// </summary>
        /// <param name="catalog"></param>
        /// <returns></returns>
        private bool HasCachedFiles(string catalog)
        {
            // An empty cache path or catalog, or a catalog with no folder, counts as not cached
            // and never reaches File.Exists.
            if (!string.IsNullOrEmpty(cachePath) && !string.IsNullOrEmpty(catalog) && Directory.Exists(GetDirectory(catalog)))
            {
                bool metric = false;
                // With no units set, the imperial file is the one checked, as in AddToCache,
                // GetProduct and SearchCache.
                if (Project.Instance.Units != null)
                {
                    metric = Project.Instance.Units.LayoutUnits == Units.Length.Meters;
                }

                // Only the file for the current units counts, so a catalog cached only in the
                // other units reports false here.
                return File.Exists(Path.Combine(GetDirectory(catalog), (metric ? infoMetric : info)));
            }

            return false;
        }

        /// <summary>
        /// Returns the path that needs to be used. 
        /// </summary>
        /// <param name="catalog"></param>
        /// <returns></returns>
        private string GetDirectory(string catalog)
        {
            // The catalog is upper-cased, so "abc" and "ABC" share one folder on disk.
            return System.IO.Path.Combine(this.cachePath, catalog.ToUpper());
        }

        /// <summary>
        /// Determines whehter or not the product can be cached. 
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private bool CanCache(Product product)
        {
            //Ensure the product is not null. 
            if (product == null)
            {
                return false;
            }

            //Ensure we are using a single-part product. 
            if (product.Type != Product.ObjectType.Control)
            {
                // Products of any other section type are never written.
                return false;
            }

            //Ensure the product was not grabbed from the cache. 
            if (product.FromCache)
            {
                // A product built by GetProduct has FromCache set, so writing it back is refused
                // here.
                return false;
            }

            //Ensure the product was not converted to a symbol group. 
            if (product.IsSymbolGroup)
            {
                return false;
            }

            //Ensure the product is not hidden. 
            if (product.Hidden)
            {
                return false;
            }

            //Ensure the catalog was set. 
            if (string.IsNullOrWhiteSpace(product.Catalog))
            {
                // The catalog names the cache folder, so a blank one would have no folder to go
                // in.
                return false;
            }

            // The null check above makes the ?. redundant here, and the manufacturer may still be
            // null, which matches none of the names below.
            string manufacturer = product?.Manufacturer;
            //Ensure this is a design tools product.
            //Also cache SensorSwitch products and Fresco linear products.
            if (string.Equals(manufacturer, "nlight", StringComparison.OrdinalIgnoreCase)
                || string.Equals(manufacturer, "nlight air", StringComparison.OrdinalIgnoreCase)
                || string.Equals(manufacturer, "nlightair", StringComparison.OrdinalIgnoreCase)
                || string.Equals(manufacturer, "sensor switch", StringComparison.OrdinalIgnoreCase)
                || string.Equals(manufacturer, "sensorswitch", StringComparison.OrdinalIgnoreCase)
                || string.Equals(manufacturer, "fresco", StringComparison.OrdinalIgnoreCase)
                || string.Equals(manufacturer, "pathway", StringComparison.OrdinalIgnoreCase))
            {
                // Names are matched ignoring case, and both the spaced and unspaced spellings are
                // listed because each is compared whole.
                return true;
            }

            return false;
        }

        #region Control Methods

        /// <summary>
        /// The model. 
        /// </summary>
        /// <returns></returns>
        private RuntimeTypeModel DefineModel()
        {
            // A fresh model is built on every call, so the cache reads and writes with the current
            // entity and product layouts.
            ProtoBuf.Meta.RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
            EntityManager.DefineEntityMetaInfo(model, EntityManager.CurrentVersion);
            ProductManager.DefineProductMetaInfo(model, ProductManager.CurrentVersion);
            return model;
        }

        /// <summary>
        /// Adds to the cache. 
        /// </summary>
        /// <param name="product"></param>
        public void AddToCache(Product product)
        {
            // CanCache also checks for null.
            if (product != null && CanCache(product))
            {
                try
                {
                    bool metric = false;
                    if (Project.Instance.Units != null)
                    {
                        metric = Project.Instance.Units.LayoutUnits == Units.Length.Meters;
                    }
                    //Create the directory. 
                    FileIO.CreateAndValidateDirectory(this.GetDirectory(product.Catalog));

                    // Each catalog holds one product per unit system, so a later add overwrites
                    // the earlier file.
                    ProtobufHelper<Product>.SerializeToFile(System.IO.Path.Combine(GetDirectory(product.Catalog), (metric ? infoMetric : info)), product, DefineModel());
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Returns the product that is set in the cache. Returns null otherwise. 
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        public Product GetProduct(string catalog, bool? useCache)
        {
            // A null useCache is treated as false.
            if (useCache != null && useCache.Value && HasCachedFiles(catalog))
            {
                bool metric = false;
                if (Project.Instance.Units != null)
                {
                    metric = Project.Instance.Units.LayoutUnits == Units.Length.Meters;
                }

                // This path uses the catalog as given, while HasCachedFiles and AddToCache use the
                // upper-cased folder name, so the two can differ on a case-sensitive file system.
                Product item = ProtobufHelper<Product>.FileToObject(System.IO.Path.Combine(this.cachePath, catalog, (metric ? infoMetric : info)), DefineModel());

                // A fresh Product is built instead of returning the deserialized one, so only the
                // fields copied below are carried over.
                if (item != null)
                {
                    //New Product Created.
                    Product product = new Product(-1, item.Type, item.Label);

                    //Set all of the items; 
                    product.Catalog = item.Catalog;
                    product.Category = item.Category;
                    product.Manufacturer = item.Manufacturer;

                    //We are from cache return, so set this. 
                    product.FromCache = true;

                    // Only the model content is kept, and the file paths are blanked further down.
                    product.Model2D = item.Model2D;
                    product.RiserModel = item.RiserModel;
                    product.Model2DLayers = item.Model2DLayers;
                    product.ModelRiserLayers = item.ModelRiserLayers;
                    product.Model2DText = item.Model2DText;
                    product.Model2dTextContent = item.Model2dTextContent;
                    product.SeriesID = item.SeriesID;

                    product.Series = item.Series;
                    product.Properties = item.Properties;

                    product.SOOAttributes = item.SOOAttributes;
                    product.AdditionalAttributes = item.AdditionalAttributes;

                    product.DataPath = item.DataPath;
                    product.LinkedSpecSheetFiles = item.LinkedSpecSheetFiles;
                    product.SpecSheetFile = item.SpecSheetFile;

                    product.ProductPageURL = item.ProductPageURL;

                    //Clear the model file paths. 
                    product.Model2DFile = "";
                    // Clearing the paths leaves the product to rely on the cached Model2D and
                    // RiserModel.
                    product.RiserModelFile = "";

                    //Determine if cached product is connectect and make adjustments if needed
                    Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(product, false);

                    return product;
                }
            }

            // The cache is off, the file for these units is missing, or deserializing gave null.
            return null;
        }

        /// <summary>
        /// Removes the catalog from the cache. 
        /// </summary>
        /// <param name="catalog"></param>
        public void RemoveFromCache(string catalog)
        {
            if (HasCachedFiles(catalog))
            {
                // The whole catalog folder goes, including the file for the other units.
                Directory.Delete(GetDirectory(catalog), true);
            }
        }

        /// <summary>
        /// Clear entire cache. 
        /// </summary>
        public void ClearCache()
        {
            if (Directory.Exists(cachePath))
            {
                // Deletes every catalog under the cache path, whichever units are set.
                Directory.Delete(cachePath, true);
            }
        }

        #endregion //Control Methods

        #region Search

        /// <summary>
        /// Returns an array of products that match the search. 
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public string[] SearchCache(string search)
        {
            // Only catalogs with a file for the current units are returned.
            bool metric = false;
            if (Project.Instance.Units != null)
            {
                metric = Project.Instance.Units.LayoutUnits == Units.Length.Meters;
            }
            List<string> others = new List<string>();
            List<string> starts = new List<string>();

            //If the directory exists. 
            if (Directory.Exists(this.cachePath))
            {
                //Get the directories. 
                string[] directories = Directory.GetDirectories(this.cachePath);

                //Create the Search string. 
                search = search.ToUpper().Trim();

                // The first word of the search decides which results go to the starts group, while
                // the whole search must appear in the catalog folder name.
                string searchViable = search.Split(' ')[0];

                //Loop through. 
                foreach (string item in directories)
                {
                    //If item contains. 
                    if(System.IO.Path.GetFileName(item).ToUpper().Contains(search))
                    {
                        //Get the catalog of the product. 
                        string catalog = System.IO.Path.GetFileName(item);
                        // The check uses the upper-cased folder, so a match still needs the file
                        // for the current units.
                        if (File.Exists(Path.Combine(GetDirectory(catalog), (metric ? infoMetric : info))))
                        {
                            //If it starts with the search string. 
                            if(catalog.StartsWith(searchViable)) //Starts first, then contains. 
                            {
                                starts.Add(catalog);
                            }
                            else
                            {
                                others.Add(catalog);
                            }
                        }
                    }

                }

                //Order by length. 
                starts = starts.OrderBy(x => x.Length).ToList();
                // Shorter names come first in each group, so for "AB", "AB1" is listed before
                // "AB12".
                others = others.OrderBy(x => x.Length).ToList();

                //Start list does not need to be added starts first and then the conatins. 
                starts.AddRange(others);
            }


            // When the cache folder is missing, the result is an empty array.
            return starts.ToArray();
        }


        #endregion //Search
    }
}
