using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.ProductSelection
{
    /// <summary>
    /// The brand page of the selection dialog: one banner per brand of the catalog service. A
    /// click raises BrandSelected with the brand's filter.
    /// </summary>
    public class ProductBrands : UserControl
    {
        public class BrandInfo
        {
            public string Brand { get; set; }
            public string BrandFilter { get; set; }
            public string TechFilter { get; set; }
        }

        public delegate void BrandSelectedHandler(BrandInfo e);
        public event BrandSelectedHandler BrandSelected;

        private readonly FlowLayoutPanel pnlBrands = new FlowLayoutPanel() { Dock = DockStyle.Fill, AutoScroll = true };

        public ProductBrands()
        {
            Controls.Add(pnlBrands);
        }

        /// <summary>
        /// Lists the catalog's brands. A brand logo is read from
        /// &lt;commonProductsPath&gt;/Brands/&lt;acronym&gt;.png when there is one. An unreachable
        /// service leaves a message instead of the banners.
        /// </summary>
        public void LoadBrands(string commonProductsPath)
        {
            pnlBrands.Controls.Clear();
            PPServicePre.brandItem[] brands;
            try
            {
                using (var ws = ServiceHelper.CreateClient())
                {
                    brands = ws.GetBrands(ServiceHelper.GetAppKey()) ?? new PPServicePre.brandItem[0];
                }
            }
            catch (Exception ex)
            {
                pnlBrands.Controls.Add(new Label() { AutoSize = true, Text = "Error retrieving product data. " + ex.Message });
                return;
            }
            foreach (var brand in brands.Where(x => !string.IsNullOrEmpty(x.BrandName)).OrderBy(x => x.BrandName))
            {
                string description = string.Join("|", (brand.ProductTypesList ?? new PPServicePre.ProductType[0]).Select(x => x.Name));
                string logo = string.IsNullOrEmpty(commonProductsPath) ? "" : Path.Combine(commonProductsPath, "Brands", brand.Acronym + ".png");
                var banner = new BrandBanner(brand.BrandName, description, "240,240,240", logo);
                var info = new BrandInfo() { Brand = brand.BrandName, BrandFilter = brand.BrandName };
                banner.Selected += (s, e) => BrandSelected?.Invoke(info);
                pnlBrands.Controls.Add(banner);
            }
        }
    }
}
