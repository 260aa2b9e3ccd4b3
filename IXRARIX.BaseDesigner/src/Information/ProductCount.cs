/*
 * Aggregates one product's usage across a project. It holds a Product and a count, and records the
 * phases, rooms and designs the product appears in, keyed by their IDs so repeated adds do not
 * duplicate. Most properties pass straight through to the wrapped Product. The name properties
 * join the recorded phases, rooms or designs into comma-separated display text. Merge folds
 * another count into this one, and CompareTo orders counts by label. The designs map is created
 * lazily, by the first AddDesign call or by a Merge that needs it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;



namespace IXRARIX.BaseDesigner.Information
{
    public class ProductCount : IComparable<ProductCount>
    {
        public Product product;
        int count;
        /// <summary>
        /// Keyed by phase ID; a later add with the same ID replaces the earlier entry, and rooms
        /// and designs behave the same way.
        /// </summary>
        Dictionary<int, Phase> phases;
        Dictionary<int, Room> rooms;
        /// <summary>
        /// Null until AddDesign or Merge creates it; DesignNames and Merge both treat null as
        /// holding no designs.
        /// </summary>
        Dictionary<int, BaseDesignerData> designs;
        public List<ProductCount> subProducts; 
        public ProductCount(Product prod, int count)
        {
            this.product = prod;
            this.count = count;
            this.phases = new Dictionary<int, Phase>();
            this.rooms = new Dictionary<int, Room>();
            // DrawEnts starts empty, while QuantityDetail stays null until Merge or a caller sets
            // it.
            DrawEnts = new HashSet<DrawingEntity>();
        }

        public int CompareTo(ProductCount other)
        {
            // When the letter parts from StringHelper match, the integer parts decide the order.
            // Otherwise the letter parts are compared with string CompareTo, which is
            // culture-sensitive.
            if (StringHelper.LettersFromDirtyString(this.Label) == StringHelper.LettersFromDirtyString(other.Label))
            {
                return StringHelper.IntFromDirtyString(this.Label).CompareTo(StringHelper.IntFromDirtyString(other.Label));
            }
            else
            {
                return StringHelper.LettersFromDirtyString(this.Label).CompareTo(StringHelper.LettersFromDirtyString(other.Label));
            }
        }

        public int Quantity
        {
            get { return this.count; }
            set { this.count = value; }
        }
        public int Spares { get; set; }
        public int TotalQuantity
        {
            get
            {
                // Spares are counted on top of the quantity; e.g. Quantity 10 and Spares 2 give
                // 12.
                return this.Quantity + this.Spares;
            }
        }
        public int ProductID
        {
            get { return product.ID; }
        }

        public string Label
        {
            get { return product.Label; }
            set { product.Label = value; }
        }

        public string Manufacturer
        {
            get { return product.Manufacturer; }
            set { product.Manufacturer = value; }
        }

        public string Catalog
        {
            get { return product.Catalog; }
            set { product.Catalog = value; }
        }


        public bool isEmergency
        {
            get { return product.IsEmergency; }
            // Emergency and critical are kept mutually exclusive: setting either one true clears
            // the other, while setting it false only clears its own flag.
            set
            {
                if (value)
                {
                    product.IsCritical = false;
                    product.IsEmergency = true;
                }
                else
                {
                    product.IsEmergency = false;
                }
            }
        }

        public bool isCritical
        {
            get { return product.IsCritical; }
            set
            {

                if (value)
                {
                    product.IsCritical = true;
                    product.IsEmergency = false;
                }
                else
                {
                    product.IsCritical = false;
                }
            }
        }

        public string Category
        {
            get
            {
                // A null category is reported as an empty string, so readers of this property
                // never receive null.
                if (product.Category != null)
                {
                    return product.Category;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                product.Category = value;
            }
        }


        public string Description
        {
            get { return product.ShortDescription; }
            set { product.ShortDescription = value; }
        }

        public string WebsiteURL
        {
            get { return product.ProductPageURL; }
            set { product.ProductPageURL = value; }
        }

        public int ParentProductID
        {
            get
            {
                LuminaireProperties lum = product.GetProperty<LuminaireProperties>();
                // Returns -1 when the product has no luminaire properties or the stored parent ID
                // is negative, so every negative value collapses to -1.
                if (lum != null && lum.ParentProductID >= 0)
                {
                    return lum.ParentProductID;
                }
                else
                {
                    return -1;
                }
            }
        }

        public bool IsParentProduct
        {
            get
            {
                LuminaireProperties lum = product.GetProperty<LuminaireProperties>();
                return (lum != null && lum.IsParent);
            }
        }



        public System.Drawing.Image Image
        {
            get
            {
                // Returns null when the path is null, the file does not exist, or loading throws;
                // the exception is swallowed. The image is loaded again on every get, since
                // nothing is cached here.
                if (product.ImageFullFilePath != null && File.Exists(product.ImageFullFilePath))
                {
                    try
                    {
                        return IXRARIX.Common.ImageHelper.LoadImageSafe(product.ImageFullFilePath);
                    }
                    catch
                    {
                    }
                }

                return null;
            }
        }

        public System.Drawing.Image CustomLegendImage
        {
            get
            {
                if (product.CustomLegendImageFullFilePath != null && File.Exists(product.CustomLegendImageFullFilePath))
                {
                    try
                    {
                        return IXRARIX.Common.ImageHelper.LoadImageSafe(product.CustomLegendImageFullFilePath);
                    }
                    catch
                    { }
                }

                return null;
            }
        }


        public Entity[] ImageSymbol
        {
            get { return product.Image; }
        }

        public Entity[] Model2D
        {
            get { return product.Model2D.Symbol; }
        }


        public IXRARIX.BaseDesigner.Drawing.Rectangle Model2DBounds
        {
            get { return product.Model2D.GetBounds(); }
        }

        public void AddPhase(List<Phase> z)
        {
            // Null lists and null entries are skipped, and each phase is stored by ID, so adding
            // the same phase twice leaves one entry.
            if (z != null)
            {
                foreach (Phase y in z)
                {
                    if (y != null)
                        this.phases[y.ID] = y;
                }
            }
        }

        public void AddPhase(Phase z)
        {
            if (z != null)
                this.phases[z.ID] = z;
        }

        public void AddRoom(Room r)
        {
            if (r != null)
                this.rooms[r.ID] = r;
        }

        public void AddDesign(BaseDesignerData d)
        {
            // The map is created even when d is null, so designs is non-null after any AddDesign
            // call.
            if (this.designs == null)
            {
                this.designs = new Dictionary<int, BaseDesignerData>();
            }
            if (d != null)
            {
                designs[d.ID] = d;
            }
        }
        public string RoomNames
        {
            get
            {
                string names = "";
                // With no rooms recorded, a placeholder is returned instead of an empty string.
                // Otherwise the names follow the dictionary's enumeration order.
                if (rooms.Count == 0)
                {
                    return "Not in Room";
                }
                foreach (KeyValuePair<int, Room> rm in rooms)
                {
                    if (names.Length > 0)
                        names += ", ";
                    names += rm.Value.Label;
                }
                return names;
            }
        }
        public string PhaseNames
        {
            get
            {
                string names = "";
                // Same pattern as RoomNames: a placeholder when no phase is recorded, otherwise
                // the phase names joined with commas.
                if (phases.Count == 0)
                {
                    return "Not Phased";
                }
                foreach (KeyValuePair<int, Phase> rm in phases)
                {
                    if (names.Length > 0)
                        names += ", ";
                    names += rm.Value.Name;
                }

                return names;
            }
        }

        public string DesignNames
        {
            get
            {
                string names = "";
                // Unlike the room and phase lists, this one returns an empty string rather than a
                // placeholder when no design has been recorded.
                if (this.designs != null)
                {
                    foreach (KeyValuePair<int, BaseDesignerData> xyz in designs)
                    {
                        if (names.Length > 0)
                            names += ", ";
                        if (!string.IsNullOrEmpty(xyz.Value.Name))
                        {
                            names += xyz.Value.Name;
                        }
                    }

                }
                return names;
            }
        }

        /// <summary>
        /// Keyed by a double size; when both sides of a Merge hold the same key, the entry already
        /// here is kept.
        /// </summary>
        public Dictionary<double, LengthDetail> QuantityDetail { get; set; }

        public HashSet<DrawingEntity> DrawEnts { get; set; }

        /// <summary>
        /// Adds only the other count's Quantity, not its Spares, and unions draw entities, designs
        /// and quantity details. Phases and rooms of other are not carried over.
        /// </summary>
        public void Merge(ProductCount other)
        {
            if (other == null)
                return;
            // e.g. counts of 4 and 3 merge to 7.
            this.count += other.count;

            if(other.DrawEnts != null)
            {
                if(this.DrawEnts == null)
                {
                    this.DrawEnts = new HashSet<DrawingEntity>();
                }
                foreach(DrawingEntity de in other.DrawEnts)
                {
                    this.DrawEnts.Add(de);
                }
            }

            if (other.designs != null)
            {
                if (this.designs == null)
                {
                    this.designs = new Dictionary<int, BaseDesignerData>();
                }

                foreach (int id in other.designs.Keys)
                {
                    // On a duplicate design ID, the entry already held here wins.
                    if (!this.designs.ContainsKey(id))
                    {
                        this.designs.Add(id, other.designs[id]);
                    }
                }
            }

            if (other.QuantityDetail != null)
            {
                if (this.QuantityDetail == null)
                {
                    this.QuantityDetail = new Dictionary<double, LengthDetail>();
                }
                foreach (double size in other.QuantityDetail.Keys)
                {
                    if (!this.QuantityDetail.ContainsKey(size))
                    {
                        this.QuantityDetail.Add(size, other.QuantityDetail[size]);
                    }
                }
            }
        }

    }
}
