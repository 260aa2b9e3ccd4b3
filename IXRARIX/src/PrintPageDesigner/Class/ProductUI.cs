/*
 * Rebuilds a ribbon button's drop-down from the project's product schedule. For each product count
 * returned by the schedule's design-quantity query, it looks up the matching product and checks
 * its folder under the project's products path. If that folder holds an image and/or a spec sheet,
 * it adds a titled cell with one button per file. Both buttons invoke the designer's command with
 * "PlaceImage" and carry the file path in Tag. Cells fill horizontal rows of six, and the number
 * of cells sets the button's badge and whether it is enabled.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using IXRARIX.Project;
using static IXRARIX.Project.ProductManager;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace IXRARIX.PrintPageDesigner.Class
{
    public class ProductUI
    {
        public static void UpdateRibbonBar(ButtonItem productBTN, PrintDesigner designer)
        {
            // Number of product cells added; it drives the badge text and the Enabled state at the
            // end.
            int n1 = 0;

            // Position of the next cell within the current row; it wraps after six.
            int column = 0;

            int thumbnailSize = 48;
            // Current row container; the first row is attached right away, so it exists even when
            // no product qualifies.
            ItemContainer temp = new ItemContainer();
            temp.LayoutOrientation = eOrientation.Horizontal;

            productBTN.AutoExpandOnClick = true;
            productBTN.SplitButton = false;

            productBTN.Tooltip = "Product Images and Specification Sheets";
            // Clearing first makes each call rebuild the menu rather than append to it.
            productBTN.SubItems.Clear();
            productBTN.SubItems.Add(temp);

            IList<ProductCount> productList = Project.Project.Instance.ProductSchedule.GetDesignQuantities(
                designs: null,
                SortingType.ByProduct,   
                includeFixtureTypes: true,      
                includeMounting: true,          
                includeVoltage: false,          
                includeLampQty: false,     
                includeBallastLamp: true,        
                includeLampCRI: false,          
                includeFinish: true,            
                includeLens: true,          
                includeAccessory: true,         
                includeProductCatalog: false,   
                includeAccessoryTypeQty: true,   
                forSingleAccessories: false,    
                forSingleFixturesInBundle: false,
                showDeletedProducts: false);


            foreach (ProductCount pc in productList)
            {
                Product productItem = null;
                // Linear search by ID; if several items share the ID, the last one found is kept.
                foreach (Product pi in Project.Project.Instance.ProductSchedule.Items)
                {
                    if (pi.ID == pc.ProductID)
                    {
                        productItem = pi;
                    }
                }

                // Paths are joined by plain concatenation, so the file names below are appended
                // directly to this string.
                string ProductProjectPath = Project.Project.Instance.Properties.ProjectProductsPath + productItem.DataPath;
                if (Directory.Exists(ProductProjectPath))
                {

                    int rowCount = 0;

                    string thumbnailPath = ProductProjectPath + @"thumbnail.png";
                    string imagePath = ProductProjectPath + @"Image.png";
                    string specsheetPath = ProductProjectPath + productItem.SpecSheetFile;

                    DevComponents.DotNetBar.ItemContainer ib = new DevComponents.DotNetBar.ItemContainer();
                    ib.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Horizontal;

                    // Prefers the full image and falls back to the thumbnail when it is absent.
                    if (File.Exists(imagePath) == false)
                        imagePath = thumbnailPath;

                    if (File.Exists(imagePath))
                    {
                        // A failure while resizing only drops the image button; rowCount is not
                        // increased, so the product may still appear through its spec sheet.
                        try
                        {
                            ButtonItem tb = new ButtonItem();
                            tb.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
                            tb.Tag = imagePath;
                            tb.GlobalName = "PlaceImage";
                            tb.Tooltip = "Image";
                            tb.Image = (Image)IXRARIX.Common.ImageHelper.ResizeImage(imagePath, thumbnailSize, thumbnailSize);
                            tb.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
                            tb.Command = designer.designerCommand1;
                            tb.CommandParameter = "PlaceImage";
                            ib.SubItems.Add(tb);
                            rowCount++;
                        }
                        catch { }
                    }
                    if (File.Exists(specsheetPath))
                    {
                        ButtonItem tb = new ButtonItem();
                        tb.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
                        // Same GlobalName and command parameter as the image button; only Tag,
                        // tooltip and icon differ.
                        tb.Tag = specsheetPath;
                        tb.GlobalName = "PlaceImage";
                        tb.Tooltip = "Specification Sheet";
                        tb.Image = Properties.Resources.pdf_file;
                        tb.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
                        tb.Command = designer.designerCommand1;
                        tb.CommandParameter = "PlaceImage";
                        ib.SubItems.Add(tb);
                        rowCount++;
                    }

                    // A product with neither file gets no cell and is not counted.
                    if (rowCount > 0)
                    {
                        // The seventh cell finds column at 6, so a new row is started and column
                        // restarts at 0 before that cell is added.
                        if (column == 6)
                        {
                            column = 0;
                            temp = new ItemContainer();
                            temp.LayoutOrientation = eOrientation.Horizontal;
                            productBTN.SubItems.Add(temp);

                        }

                        ItemContainer container1 = new ItemContainer { LayoutOrientation = eOrientation.Vertical };
                        // Width fits two 48-pixel buttons plus 10 pixels, giving 106 by 50.
                        container1.MinimumSize = new Size(thumbnailSize * 2 + 10, 50);
                        container1.SubItems.Add(CreateHeaderItem(productItem.Catalog));
                        container1.SubItems.Add(ib);
                        temp.SubItems.Add(container1);
                        n1++;
                        column++;
                    }
                }
            }


            // An empty string clears any badge left from an earlier call.
            if (n1 == 0)
            {
                productBTN.NotificationMarkText = "";
            }
            else
            {
                productBTN.NotificationMarkText = n1.ToString();
            }

            productBTN.Enabled = n1 > 0;
        }

        protected static LabelItem CreateHeaderItem(string txt)
        {
            // Light blue-gray header label with a single-line rounded border, used as the title
            // above each product's buttons.
            LabelItem lbl = new LabelItem { BackColor = Color.FromArgb(217, 228, 236), BorderType = ((DevComponents.DotNetBar.eBorderType)(DevComponents.DotNetBar.eBorderType.SingleLine | DevComponents.DotNetBar.eBorderType.RoundCorner)) };
            lbl.Text = txt;
            return lbl;
        }
    }
}
