/*
 * Keeps named "typicals", which are sets of product inserts copied from a drawing and sorted by
 * whether their connection uses the default wire type, along with the product types they
 * reference. AddTypical builds an entry in an in-memory dictionary keyed by name. PlaceTypical
 * re-creates an entry's inserts at one point on a drawing, after matching each saved product type
 * to the current project schedule. Open and Save read and write the whole dictionary as a protobuf
 * file under the common application path, using the schema that TypicalProto registers.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Project;
using ProtoBuf.Meta;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXRARIX.BaseDesigner.Typicals
{
    public class TypicalData
    {
        public List<ProductInsert> Wired;
        public List<ProductInsert> NotWired;
        public List<Product> ReferencedProductTypes;

        public TypicalData(List<ProductInsert> wired, List<ProductInsert> notWired, List<Product> defs)
        {
            this.Wired = wired;
            this.NotWired = notWired;
            this.ReferencedProductTypes = defs;
        }

        private TypicalData()
        { }
    }

    public class TypicalManager
    {
        /// <summary>
        /// Keyed by typical name; written as field 1 of TypicalManager, so it is the only state
        /// that persists.
        /// </summary>
        private Dictionary<string, TypicalData> savedTypicals = null;

        public TypicalManager()
        {
            savedTypicals = new Dictionary<string, TypicalData>();
        }

        public string[] GetTypicalNames()
        {
            return this.savedTypicals.Keys.ToArray();
        }

        /// <summary>
        /// Returns null for a null or unknown name instead of throwing, and callers test for null.
        /// </summary>
        public TypicalData GetTypical(string name)
        {
            if (name != null)
            {
                if (this.savedTypicals.ContainsKey(name))
                    return this.savedTypicals[name];
            }

            return null;
        }

        /// <summary>
        /// Puts each non-empty catalog on its own line, e.g. catalogs "X", "" and "Y" give "X" and
        /// "Y" lines; an unknown typical gives an empty string.
        /// </summary>
        public string GetTypicalCatalogs(string name)
        {
            TypicalData td = GetTypical(name);
            if (td != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Product rp in td.ReferencedProductTypes)
                {
                    if (!string.IsNullOrEmpty(rp.Catalog))
                        sb.AppendLine(rp.Catalog);
                }
                return sb.ToString();
            }

            return string.Empty;
        }

        public bool RemoveTypical(string name)
        {
            if (this.savedTypicals.ContainsKey(name))
            {
                this.savedTypicals.Remove(name);
                return true;
            }

            return false;
        }

        public bool NameInUse(string name)
        {
            if (this.savedTypicals.ContainsKey(name))
                return true;

            return false;
        }

        /// <summary>
        /// Stores DeepCopy results rather than the drawing's own inserts; any insert whose
        /// ProductID is not in the schedule is dropped.
        /// </summary>
        public void AddTypical(string name, List<ProductInsert> inserts, int drawing, bool forceStack = true)
        {
            HashSet<Product> refProductTypes = new HashSet<Product>();

            HashSet<ProductInsert> wired = new HashSet<ProductInsert>();
            HashSet<ProductInsert> notWired = new HashSet<ProductInsert>();

            // Looked up once; an insert counts as wired only when its connection's WireTypeID
            // equals this type's ID.
            Product defaultWireType = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

            if (inserts != null)
            {
                foreach (ProductInsert insert in inserts)
                {
                    ProductInsert newInsert = (ProductInsert)insert.DeepCopy();
                    // The connection is found by the original insert's ID on the given drawing,
                    // not by the copy's.
                    ConnectionNode prod = IXRARIX.Project.Project.Instance.Connections.FindProductConnection(insert.ID, drawing);
                    Product productType = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);

                    if (productType != null)
                    {
                        // Zeroes X and Y but keeps Z, so every insert sits on one plan point and
                        // differs only in height, e.g. (12, 5, 1.2) becomes (0, 0, 1.2).
                        if (forceStack)
                            newInsert.Basepoint = new Vector3(0, 0, insert.Basepoint.Z);

                        // The set keeps one entry per product type even when several inserts share
                        // it.
                        refProductTypes.Add(productType);

                        //If wired
                        if (prod != null && prod.WireTypeID == defaultWireType.ID)
                            wired.Add(newInsert);
                        else
                            notWired.Add(newInsert);
                    }
                }
                // Nothing is saved if no insert had a known product; an existing typical with the
                // same name is replaced.
                if (wired.Count > 0 || notWired.Count > 0)
                {
                    if (refProductTypes.Count > 0)
                        this.savedTypicals[name] = new TypicalData(wired.ToList(), notWired.ToList(), refProductTypes.ToList());
                }
            }
        }

        /// <summary>
        /// Returns null when either the typical or the drawing data is missing.
        /// </summary>
        public TypicalData PlaceTypical(int drawing, Vector3 location, string name)
        {
            TypicalData typical = GetTypical(name);
            BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(drawing);

            if (typical != null && bdd != null)
            {
                List<ProductInsert> wired = new List<ProductInsert>();
                List<ProductInsert> notWired = new List<ProductInsert>();

                Dictionary<int, Product> productRef = new Dictionary<int, Product>();

                //Go through each ref product type
                foreach (Product productType in typical.ReferencedProductTypes)
                {
                    // Saved product IDs may not match the current schedule, so types are matched
                    // by catalog, and a saved type with no match is added as a new schedule item;
                    // productRef maps each saved ID to the project's product.
                    Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProductByCatalog(productType.Catalog, false);
                    if (p != null)
                        productRef[productType.ID] = p;
                    else
                    {
                        Product newP = IXRARIX.Project.Project.Instance.ProductSchedule.AddNewScheduleItem(productType);
                        productRef[productType.ID] = newP;
                    }
                }

                // A list read back from file can be null because protobuf does not store empty
                // lists, so an empty list is used instead.
                foreach (ProductInsert pi in typical.Wired ?? new List<ProductInsert>())
                {
                    if (productRef.ContainsKey(pi.ProductID))
                    {
                        // Every insert goes to the given X and Y with its saved Z, so X/Y offsets
                        // kept when forceStack was false are not reproduced.
                        wired.Add(bdd.EntMgr.AddProductLocation(new Vector3(location.X, location.Y, pi.Basepoint.Z), productRef[pi.ProductID], null));
                    }
                }

                foreach (ProductInsert pi in typical.NotWired ?? new List<ProductInsert>())
                {
                    if (productRef.ContainsKey(pi.ProductID))
                    {
                        notWired.Add(bdd.EntMgr.AddProductLocation(new Vector3(location.X, location.Y, pi.Basepoint.Z), productRef[pi.ProductID], null));
                    }
                }

                // The returned types are the project's products, not the saved copies.
                return new TypicalData(wired, notWired, productRef.Values.ToList());
            }

            return null;
        }

        /// <summary>
        /// A missing file gives an empty manager; errors while reading the file are not caught
        /// here.
        /// </summary>
        public static TypicalManager Open(RuntimeTypeModel model)
        {
            TypicalManager typicals = null;
            string file = IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath + @"UserTypicals\typicals.bin";

            if (System.IO.File.Exists(file) == true)
            {
                typicals = ProtobufHelper<TypicalManager>.FileToObject(file, TypicalProto.DefineEntityMetaInfo(model, -1));
            }
            else
            {
                typicals = new TypicalManager();
            }
            return typicals;
        }

        public void Save()
        {
            string file = IXRARIX.Project.Project.Instance.Properties.CommonApplicationPath + @"UserTypicals\";

            try
            {
                FileIO.CreateAndValidateDirectory(file);
                // The product schema is registered on the default model before the typical schema;
                // any failure, including directory creation, is swallowed, so the caller gets no
                // error.
                ProtobufHelper<TypicalManager>.SerializeToFile(file + "typicals.bin", this, TypicalProto.DefineEntityMetaInfo(ProductManager.DefineProductMetaInfo(RuntimeTypeModel.Default, ProductManager.CurrentVersion), -1));
            }
            catch
            {
            }
        }
    }
}
