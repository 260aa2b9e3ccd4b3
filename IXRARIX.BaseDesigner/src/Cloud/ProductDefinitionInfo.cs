using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace IXRARIX.BaseDesigner.Cloud
{
    /// <summary>
    /// Cloud definition of a product type, carrying the 2D symbol that placed devices reference.
    /// </summary>
    public class ProductDefinitionInfo
    {
        public Guid Id;

        public ProductDefinitionInfo()
        {
        }

        public ProductDefinitionInfo(Product product, bool addControlLabels, float productLabelHeight)
        {
            Id = product.Guid;
            Type = product.Type;
            Label = product.Label;
            Catalog = product.Catalog;
            Brand = product.Manufacturer;
            Description = product.ShortDescription;
            Category = product.Category;
            // Air products report IsnLight false here, so the two flags stay exclusive unless the
            // air-and-wired case below overrides them.
            if (product.IsnLightAir())
            {
                IsnLightAir = true;
                IsnLight = false;
            }
            else
            {
                IsnLightAir = false;
                IsnLight = product.IsnLightEnabled();
            }

            // Air-and-wired products set both flags; this runs after the branch above so it wins.
            if (product.IsAirAndWired())
            {
                IsnLight = true; // import doesn't care, sets via _isAir/nLightAir flag.
                IsnLightAir = true;
            }

            var connectivity = product.GetProperty<ConnectivityProperties>();
            // Without connectivity properties the wire rules stay null.
            if (connectivity != null) WireConnectionRules = connectivity.WireConnectionRules;

            Symbol = product.Model2D.Symbol;

            // Only sensors and luminaires get a wipeout entity and a possible label; other types
            // keep the raw symbol.
            if (product.Type == Information.Product.ObjectType.Control ||
                product.Type == Information.Product.ObjectType.Luminaire)
            {
                // Default wipeout is a solid white fill, used when the product's own style is
                // absent or fully transparent.
                FillStyle wipeoutFill = new FillStyle(true, Color.White, true);
                // if wipeout is enabled, use designer's wipeout symbol and model 2D, else build a small box as wipeout symbol.
                if (product.PlanWipeoutStyle.hasFill && product.PlanWipeoutStyle.Pickable)
                {
                    FillStyle f = product.PlanWipeoutStyle;
                    // A pickable fill with alpha 0 would erase nothing, so the default white is
                    // kept.
                    if (f.Solid.A > 0) wipeoutFill = product.PlanWipeoutStyle;
                }

                Entity wipeoutEntity = EntityManager.EntityManager.GetWipeOutEntity(product.Model2D.Symbol, wipeoutFill);

                List <Entity> entList = Symbol.ToList();
                // The wipeout goes first so it draws beneath the symbol entities and masks what
                // lies behind them.
                entList.Insert(0, wipeoutEntity);

                // If the product has a user-specified label, render it in the plan view
                // Return values from GetBounds() are in inches.
                if ((addControlLabels || product.Type == Information.Product.ObjectType.Luminaire) && !String.IsNullOrEmpty(product.Label))
                {
                    Drawing.Rectangle bounds = product.Model2D.GetBounds(); // Prod label default pos is bounding box center.
                    // A zero-width or zero-length symbol has no centre to place the label on, so
                    // no label is added.
                    if (bounds != null && bounds.Width > 0 && bounds.Length > 0)
                    {
                        Text label = new Text(-1, product.Label);
                        label.Basepoint = bounds.Basepoint;
                        label.Font = new Font("Arial", productLabelHeight);
                        label.HorizontalAlignment = Text.HAlign.Center;
                        label.VerticalAlignment = Text.VAlign.Center;

                        entList.Add(label);
                    }
                }

                // Replaces the symbol assigned above with the wipeout-plus-label list.
                Symbol = entList.ToArray();
            }
        }

        [Browsable(false)]
        public Information.Product.ObjectType Type { get; set; }

        public string Label { get; set; }
        public string Catalog { get; set; }
        /// <summary>
        /// Part of description for import selection
        /// Make into brand field in cloud
        /// </summary>
        public string Brand { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Part of description as Category in cloud
        /// </summary>
        public string Category { get; set; }

        [Browsable(false)]
        public Entity[] Symbol { get; set; }
        [Browsable(false)]
        public Entity[] Model2DText { get; set; }

        /// <summary>
        /// Determines if product is nLight/wireless or not. Includes nLight Air products.
        /// </summary>
        [Browsable(false)]
        public bool IsnLight { get; set; }

        /// <summary>
        /// Indicates if product is air version of nLight or not.
        /// </summary>
        [Browsable(false)]
        public bool IsnLightAir { get; set; }

        [Browsable(false)]
        public Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule> WireConnectionRules { get; set; }
    }
}
