using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Project;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.BaseDesigner.ProjectDeltaCache
{
    /// <summary>
    /// The JSON record cached for one session: the project's identity plus the quantity change for
    /// each catalog.
    /// </summary>
    public class ProjectSessionInfo
    {
        public int ProjectID { get; set; }
        public int AtomicID { get; set; }
        public string Title { get; set; }
        public string Filename { get; set; }
        public int ActiveTime { get; set; }
        public string PreparedFor { get; set; }
        public string Location { get; set; }
        public List<CatalogBrandQty> Changes { get; set; }

        public ProjectSessionInfo()
        {
            //for serializing
        }
    }

    public class CatalogBrandQty
    {
        public string Catalog { get; set; }
        public string Manufacturer { get; set; }
        public int Quantity { get; set; }

        public CatalogBrandQty()
        {
            //for serializing
        }
    }

    /// <summary>
    /// Takes catalog quantities at the start and end of an edit session and writes the difference
    /// to the cache folder.
    /// </summary>
    public class ProductChanges
    {
        private string AppDataPath = null;

        private List<CatalogBrandQty> StartProductCounts = null;
        private List<CatalogBrandQty> EndProductCounts = null;
        private List<CatalogBrandQty> Changes = null;

        public ProductChanges(string appDataPath)
        {
            AppDataPath = appDataPath;
        }

        public bool IsQCSession { get; set; }
        /// <summary>
        /// AppDataPath must not be null, because Path.Combine throws on null.
        /// </summary>
        public string CachePath { get { return Path.Combine(AppDataPath, "Cache"); } }

        /// <summary>
        /// Before an edit session, this function should be used to accumulate the count of catalog items in the project
        /// </summary>
        public void StartChanges()
        {
            // Must be called before EndChanges. Otherwise DetermineDifferences returns an empty
            // list.
            StartProductCounts = GetCounts();
        }

        /// <summary>
        /// After an edit session, this function should be used to accumulate the count of catalog items and return the differences
        /// </summary>
        /// <returns></returns>
        public List<CatalogBrandQty> EndChanges()
        {
            EndProductCounts = GetCounts();
            Changes = DetermineDifferences();
            return Changes;
        }

        /// <summary>
        /// Writes the delta of the start and end counters to the cache
        /// </summary>
        public void CacheChanges()
        {
            // Nothing is written before EndChanges. Each call writes a new randomly named file.
            if (Changes != null)
            {
                FileIO.CreateAndValidateDirectory(CachePath);
                WriteProductCounts(Path.Combine(CachePath, Path.GetRandomFileName()), Changes);
            }
        }

        /// <summary>
        /// Lists old and new data in EndProductCounts that do not match StartProductCounts
        /// </summary>
        /// <returns>Changes in product counts</returns>
        private List<CatalogBrandQty> DetermineDifferences()
        {
            List<CatalogBrandQty> changes = new List<CatalogBrandQty>();

            // If either snapshot is missing, the result is an empty list, not an error.
            if (this.EndProductCounts != null && this.StartProductCounts != null)
            {
                HashSet<string> EndCatalogs = new HashSet<string>();

                foreach (CatalogBrandQty currentRow in this.EndProductCounts)
                {
                    EndCatalogs.Add(currentRow.Catalog);
                    // A catalog absent at the start counts as fully added. No start row and an end
                    // of 4 gives +4; a start of 6 and an end of 4 gives −2.
                    int catalogQtyDifference = currentRow.Quantity;

                    if (this.StartProductCounts.Count > 0)
                    {
                        // Rows match on catalog only, not manufacturer, and only the first start
                        // match is used.
                        IEnumerable<CatalogBrandQty> matches = this.StartProductCounts.Where(x => x.Catalog == currentRow.Catalog);
                        if (matches != null && matches.Count() > 0)
                        {
                            //catalog item was found so difference is the difference between the two quantities
                            catalogQtyDifference = (currentRow.Quantity - matches.First().Quantity);
                        }
                    }
                    if (catalogQtyDifference != 0)
                    {
                        //add catalog, manufacturer, and difference from start qty (if not found, will match end qty)
                        changes.Add(new CatalogBrandQty() { Catalog = currentRow.Catalog, Manufacturer = currentRow.Manufacturer, Quantity = catalogQtyDifference });
                    }
                }

                //loop through the records in the start qty and look for lines that do not exist anymore
                foreach (CatalogBrandQty startRow in this.StartProductCounts)
                {
                    // Catalogs that disappeared are reported with the start quantity negated, so 3
                    // becomes −3.
                    if (!EndCatalogs.Contains(startRow.Catalog))
                    {
                        changes.Add(new CatalogBrandQty() { Catalog = startRow.Catalog, Manufacturer = startRow.Manufacturer, Quantity = (startRow.Quantity) * -1 });
                    }
                }
            }

            return changes;
        }

        /// <summary>
        /// Gets manufacturer and quantity for each catalog number
        /// </summary>
        /// <returns>Product counts</returns>
        private List<CatalogBrandQty> GetCounts()
        {
            //get the catalog item summary
            List<ProductCount> quantities = IXRARIX.Project.Project.Instance.ProductSchedule.GetDesignQuantities(
                IXRARIX.Project.Project.Instance.Designs,
                ProductManager.SortingType.ByProduct,
                true,
                true,
                false,
                true,
                true,
                true,
                false,
                true,
                true,
                false,
                true,
                false,
                false,
                false);

            List<CatalogBrandQty> data = new List<CatalogBrandQty>();

            foreach (ProductCount quantity in quantities)
            {
                // Rows with no catalog number are left out of both snapshots.
                if(!string.IsNullOrEmpty(quantity.Catalog))
                {
                    data.Add(new CatalogBrandQty() { Catalog = quantity.Catalog, Manufacturer = quantity.Manufacturer, Quantity = quantity.Quantity });
                }
            }

            return data;
        }

        /// <summary>
        /// Serializes a file in the cache of session start data
        /// </summary>
        /// <param name="filepath">Filename and path to save</param>
        /// <param name="catalogCounts">Product counts to save</param>
        private void WriteProductCounts(string filepath, List<CatalogBrandQty> catalogCounts)
        {
            //only save if there is actually data
            if (catalogCounts != null && catalogCounts.Count > 0)
            {
                using (StreamWriter file = File.CreateText(filepath))
                {
                    ProjectSessionInfo sessionInfo = new ProjectSessionInfo()
                    {
                        AtomicID = IXRARIX.Project.Project.Instance.Properties.AtomicID,
                        ProjectID = IXRARIX.Project.Project.Instance.Properties.CloudID,
                        Title = IXRARIX.Project.Project.Instance.Properties.Title,
                        Filename = IXRARIX.Project.Project.Instance.Properties.FileName,
                        ActiveTime = IXRARIX.Project.Project.Instance.ActiveTime.ActiveTime,
                        Location = IXRARIX.Project.Project.Instance.Properties.FullAddress,
                        PreparedFor = IXRARIX.Project.Project.Instance.Properties.PreparedFor,
                        Changes = catalogCounts
                    };
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(file, sessionInfo);
                }
            }
        }
    }
}
