/*
 * Resolves catalog strings into products on the project's product schedule. For each catalog it
 * tries, in order, the schedule itself, optionally the favorites, then the local cache, and
 * finally a PDM server fetch. LoadInCatalogs sorts the catalogs synchronously. Cache hits are
 * re-fetched in the background after a delay. The remaining catalogs go to LoadProductsFromPDM,
 * which adds placeholder schedule items, refreshes them concurrently, regenerates their symbols,
 * removes the ones that failed and caches the rest. The public failedCats and needToolboxRefresh
 * fields are reset by each LoadInCatalogs call, and the virtual AfterLoadingComplete hook marks
 * when loading has finished.
 */
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IXRARIX.ProductSelection
{
    public class ProductLoader
    {
        #region Fields (4)

        /// <summary>
        /// Cache rooted at the project's common products path; read for cache hits and written
        /// after each PDM refresh.
        /// </summary>
        private LocalCacheController cache;
        /// <summary>
        /// Catalogs that could not be loaded: in offline mode, with no async token, or when the PDM
        /// refresh failed. A new set is created per LoadInCatalogs call.
        /// </summary>
        public ConcurrentHashSet<string> failedCats;
        /// <summary>
        /// Set only when a product came from favorites or the cache; products loaded from PDM do
        /// not set it.
        /// </summary>
        public bool needToolboxRefresh;
        private SelectionController sc;



        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Reads the project singleton, so a project with its properties must exist before
        /// construction.
        /// </summary>
        public ProductLoader()
        {
            // The selection controller writes PDM results into the project products directory.
            sc = new SelectionController
            {
                projectProductsDir = Project.Project.Instance.Properties.ProjectProductsPath
            };
            cache = new LocalCacheController(Project.Project.Instance.Properties.CommonProductsPath);
       
        }

        #endregion Constructors

        #region Delegates and Events (1)

        // Events (1) 

        public event ProgressHandler Progress;

        // Delegates (1) 

        public delegate void ProgressHandler(string msg);

        #endregion Delegates and Events

        #region Methods (7)

        // Public Methods (2) 

        public virtual void AfterLoadingComplete()
        {
           
        }

        public void LoadInCatalogs(ICollection<string> catalogsToLoad, bool useFavorites = false)
        {
            // Reset here so the values read after completion describe only this call.
            needToolboxRefresh = false;
            failedCats = new ConcurrentHashSet<string>();
            // Null or empty input still fires the completion hook, so callers waiting on it are
            // released.
            if (catalogsToLoad == null)
            {
                AfterLoadingComplete();
                return;
            }
            if (catalogsToLoad.Count < 1)
            {
                AfterLoadingComplete();
                return;
            }

            ConcurrentHashSet<string> catsToLoad = new ConcurrentHashSet<string>();
            foreach (var cat in catalogsToLoad)
            {
                // Blank or whitespace entries are dropped before any lookup.
                if(!string.IsNullOrWhiteSpace(cat))
                catsToLoad.Add(cat);

            }
            ConcurrentHashSet<string> catsFromPdm = new ConcurrentHashSet<string>();





            ConcurrentHashSet<string> fromCache = new ConcurrentHashSet<string>();

            foreach (var cat in catsToLoad)
            {
                // A catalog already on the schedule needs no work and is neither loaded nor
                // reported as failed.
                Product product = Project.Project.Instance.ProductSchedule.GetProductByCatalog(cat, false);


                if (product == null)
                {
                    if (useFavorites && Project.Project.Instance.FavManager != null)

                    {
                        var products = Project.Project.Instance.FavManager.SearchFavorites(cat);


                        foreach (var productTmp in products)
                        {
                            if (string.IsNullOrWhiteSpace(productTmp.Catalog))
                                continue;
                            // The comparison ignores case, so a favorite "abc-12" matches a
                            // request for "ABC-12"; the first match is added and the search stops.
                            if (productTmp.Catalog.ToUpperInvariant() != cat.ToUpperInvariant())
                                continue;
                            needToolboxRefresh = true;
                            product = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(productTmp);
                            break;


                        }
                    }
                
                    if (product == null)
                    {
                        // The user's cache preference is passed through the null-conditional chain
                        // and may be null if settings or the user are missing.
                        product = cache.GetProduct(cat, Project.Project.Instance.settings?.User?.UseLocalProductCache);
                        if (product != null)
                        {
                            needToolboxRefresh = true;
                            product = Project.Project.Instance.ProductSchedule.AddNewScheduleItem(product);
                            // Remembered so the background refresh can re-fetch this product's
                            // server data.
                            fromCache.Add(product.Catalog);
                        }
                    }
                        if (product == null)
                    {
                        // Offline, nothing can be fetched, so the catalog fails at once; otherwise
                        // it is queued for PDM.
                        if (Project.Project.Instance.settings.OfflineMode)
                        {
                            failedCats.Add(cat);
                        }
                        else
                        {
                            catsFromPdm.Add(cat);
                        }
                    }
                }
            }
           
            // Not awaited, so LoadInCatalogs carries on immediately while the refresh runs on the
            // thread pool.
            Task.Run(() => { 
                return RefreschCachedProduct(fromCache.ToList()); });
            if (catsFromPdm.Count <= 0)
            {
                AfterLoadingComplete();
                return;
            }
            // This method is async void and returns at its first await, so LoadInCatalogs can
            // return before the PDM load ends; completion is signalled only through
            // AfterLoadingComplete.
            LoadProductsFromPDM(catsFromPdm);
        }

        private async Task RefreschCachedProduct(List<string> catalogs)
        {
            // Waits 10000 ms before the first refresh; products removed from the schedule in that
            // time are skipped by the lookup below.
            await Task.Delay(10000);
            foreach (var catalog in catalogs)
            {
                var product = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false);
                if (product != null)
                {
                    await sc.RefreshProductsFromPDMAsync(product);
                    Project.Project.Instance.ProductSchedule.TryToAutoSelectSpecSheet(product);
                    cache.AddToCache(product);
                }
            }

        }

        private async void LoadProductsFromPDM(ICollection<string> catalogs)
        {
            if (catalogs == null)
            {
                AfterLoadingComplete();
                return;
            }
            if (catalogs.Count <= 0)
            {
                AfterLoadingComplete();
                return;
            }
            // A null token means the task could not be registered, and every catalog is then
            // marked failed without any fetch.
            var token = Project.Project.Instance.AsyncManager.RegisterTask("RefreshProducts");
            if (token == null)
            {
                failedCats.AddRange(catalogs);
                AfterLoadingComplete();
                return;
            }
            Progress?.Invoke($"Loading info for {catalogs.Count()} products...");
            try
            {
                var tasks = new List<Task>();
                var toRefreshFromServer = new List<Product>();
              var updateLog = new ConcurrentDictionary<Product, Task<bool>>();
                foreach (var cat in catalogs)
                {
                    // A new blank schedule item is created and given the catalog, and the PDM
                    // refresh then fills in the rest.
                    var product = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);

                    toRefreshFromServer.Add(product);

                    product.Catalog = cat;

                  var t =  sc.RefreshProductsFromPDMAsync(product, null, true, true, true, true, sc.projectProductsDir);
                    // Keeps each product's refresh task so its outcome can be checked after all
                    // work ends.
                    updateLog[product ]= t;

                    // A plain ContinueWith runs whether the refresh succeeded, faulted or was
                    // cancelled, so attributes are set and progress is reported for failures too.
                    var task = t.ContinueWith(
                        x =>
                        {
                            IXRARIX.Project.Project.Instance.ProductSchedule.PdmAttributes?.SetProductAttributes(product);
                            
                            Progress?.Invoke($"Loaded {cat}...");
                        });

                    if (task != null)
                        tasks.Add(task);
                }
                await Task.WhenAll(tasks.ToArray());
               
                // Symbols are regenerated for every new item, including failed ones, because the
                // failure check comes after.
                await RegenerateProductSymbols(IXRARIX.Project.Project.Instance.ProductSchedule, toRefreshFromServer);

              
                foreach(var entry in updateLog)
                {
                    // The refresh tasks have all finished by this point, so Result does not block;
                    // a false result counts as a failure just like a fault or cancellation.
                    if (entry.Value.IsFaulted || entry.Value.IsCanceled || entry.Value.Result == false)
                    {
                        failedCats.Add(entry.Key.Catalog);
                       
                        IXRARIX.Project.Project.Instance.ProductSchedule.RemoveItem(entry.Key.ID, false, true, true);

                        toRefreshFromServer.Remove(entry.Key);
                    }
                }
            

                foreach (var product in toRefreshFromServer)
                {
                    // The label is computed against the schedule after the failed items are
                    // removed.
                    product.Label = ProductManager.ControlLabelFromCatalog(product.Manufacturer, product.Catalog,
                        Project.Project.Instance.ProductSchedule.Items.ToList());

                    IXRARIX.Project.Project.Instance.ProductSchedule.TryToAutoSelectSpecSheet(product);


                    cache.AddToCache(product);
                }
           
            


            }
            finally
            {
                // The token is released even if the loading above throws.
                IXRARIX.Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
            AfterLoadingComplete();
        }


        private async Task RegenerateProductSymbols(ProductManager aSchedule, List<Product> toRefreshFromServer)
        {
          
            var token = Project.Project.Instance.AsyncManager.RegisterTask("RegenerateProductSymbols");
            if (token == null)
            {
                return;
            }
            Progress?.Invoke($"Reading dwg for {toRefreshFromServer.Count()} products...");

            try
            {
                var productsToCopy = new List<Product>();
                // Any product whose Model2DFile equals that of another product in the list is
                // moved to the sequential group. For example, with A and B sharing file f and C
                // using g, A and B are regenerated one after another on this thread, and C runs on
                // the thread pool.
                foreach (var product in toRefreshFromServer)
                {
                    var tmpFile = product.Model2DFile;
                    if (tmpFile != null) { 
                    foreach (var productTmp in toRefreshFromServer)
                    {
                        if (productTmp == product)
                            continue;
                        if (productTmp.Model2DFile != tmpFile)
                            continue;

                        productsToCopy.Add(product);

                        break;
                    }
                    }
                    // Device properties are reset for every product, whether or not it shares a
                    // file.
                    product.ResetDeviceProperties();
                }

                toRefreshFromServer = toRefreshFromServer.Except(productsToCopy).ToList();

                foreach (var product in productsToCopy)
                {
                    aSchedule.RegenerateSymbols(product, false);
                }

                var tasks = new List<Task>();
                foreach (var product in toRefreshFromServer)
                {
                    var task = Task.Run(() =>
                    {
                        return aSchedule.RegenerateSymbols(product, false);
                    });
                    if (task != null)
                        tasks.Add(task);
                }
                 if (tasks.Count > 0)
                {
                    await Task.WhenAll(tasks);
                }

                Progress?.Invoke("Done with dwg...");


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }

        }

        #endregion Methods
    }

    /// <summary>
    /// Carries one status string that is set once in the constructor.
    /// </summary>
    public class ProductProgress
    {
        public ProductProgress(string status)
        {
            Status = status;
        }

        public string Status { get; private set; }
    }
}
