/*
 * Colors a drawing by product category. Each product insert is made visible and painted with its
 * product category's color from the project's JSON rule lookup. Rooms get a translucent slate-gray
 * fill whose alpha follows Fill, and other entities are dimmed. GetColor and GetLegend both read
 * the category color table lazily when it is still null. Both also append a random color and call
 * SaveProductCategoryColors for any category not yet in the table, so later lookups return that
 * same color. Category names are compared case-insensitively by lowercasing both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Class designed to set catelog patterns for the 
    /// Advanced Main Catalog of products.
    /// </summary>
    public class ProductModifier : BaseViewModifier
    {
        /// <summary>
        /// Only the RGB of this color is used; the alpha is replaced in OpacityColor from the fill
        /// percentage.
        /// </summary>
        private System.Drawing.Color RoomFill = Color.SlateGray;
        public ProductModifier(BaseDesignerData designer) : base(designer)
        {
            this.Active = false;
            this.Name = "Product Categories";
            this.view = Scenes.ProductCategory;
        }

        /// <summary>
        /// Fill percentage from 0 to 100 that becomes the room fill alpha; the default 10 gives
        /// (int)(0.10 * 255) = 25.
        /// </summary>
        private Int32 fill = 10;
        public override int Fill
        {
            get
            {
                return fill;
            }
            set
            {
                // Values outside 0..100, such as 101 or -1, are ignored and the previous
                // percentage stays.
                if(value < 101 && value > -1)
                {
                    fill = value;
                }
            }
        }

        public override void ModifyEntity(ref Entity ent)
        {
            if (ent is ProductInsert)
            {
                ProductInsert insert = ent as ProductInsert;
                ent.Visible = true;
                // GetColor returns Color.Empty when the product is not in the schedule or has a
                // blank category.
                ent.Color = this.GetColor(insert);
            }
            else
            {
                Room room = ent as Room;
                if(room != null)
                {
                    // Rooms are not dimmed; only their fill is replaced with the translucent room
                    // color.
                    room.Fill = new FillStyle(true, OpacityColor(RoomFill));
                }
                else
                {
                    ent.Color = Demphesized;
                }
            }
        }

        //This function uses JsonRuleLookup.productCategoryColors as a lookup. If the category is inside that
        //lookup, then it returns that color otherwise it returns and assigns a random color.
        private Color GetColor(ProductInsert insert)
        {
            // The category color table is read on first use and reused afterwards.
            if(Project.Project.Instance.JsonRuleLookup.productCategoryColors == null)
            {
                Project.Project.Instance.JsonRuleLookup.ReadJsonProductCategoryColors();
            }
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            // A product missing from the schedule or with a blank category returns Color.Empty and
            // nothing is saved.
            if(prod != null && !string.IsNullOrWhiteSpace(prod.Category))
            {
                foreach(ProductCategoryColorRow row in Project.Project.Instance.JsonRuleLookup.productCategoryColors)
                {
                    // Lowercasing makes "Lighting" match a stored "lighting"; the first matching
                    // row wins.
                    if(row.Category.ToLower() == prod.Category.ToLower())
                    {
                        return Color.FromArgb(row.R, row.G, row.B);
                    }
                }
                // An unseen category gets a random color that is stored and saved at once, so each
                // new category triggers its own save.
                Color color = GetRandomColor();
                Project.Project.Instance.JsonRuleLookup.productCategoryColors.Add(new ProductCategoryColorRow(prod.Category, color));
                Project.Project.Instance.JsonRuleLookup.SaveProductCategoryColors();
                return color;
            }
            return Color.Empty;
        }

        private Color OpacityColor(Color fill)
        {
            // this.fill reaches the field because the parameter of the same name hides it; at fill
            // 10, 0.1 * 255 = 25.5 truncates to alpha 25.
            return Color.FromArgb((int)((1.0 * this.fill / 100) * 255), fill.R, fill.G, fill.B);
        }

        //This function use JsonRulesLookup.productCategoryColors to retrieve them
        //If there are new product categories that appear inside designer, then it randomly assigns a color
        //to that category and adds it to JsonRulesLookup.productCategoryColors
        public override Dictionary<string, Color> GetLegend()
        {
            // Without a rule lookup the legend is null rather than empty, so callers must handle
            // null.
            if(Project.Project.Instance.JsonRuleLookup == null)
            {
                return null;
            }
            if (Project.Project.Instance.JsonRuleLookup.productCategoryColors == null)
            {
                Project.Project.Instance.JsonRuleLookup.ReadJsonProductCategoryColors();
            }
            // The HashSet compares case-sensitively, so the FirstOrDefault test below is what
            // keeps "Lighting" and "LIGHTING" from both entering; the first spelling seen is kept.
            HashSet<string> categories = new HashSet<string>();
            // Without a designer or entity manager no categories are collected and an empty
            // dictionary is returned.
            if(this.designer != null && this.designer.EntMgr != null)
            {
                foreach (ProductInsert insert in this.designer.EntMgr.GetAllProducts())
                {
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                    if(prod != null && !string.IsNullOrWhiteSpace(prod.Category) && categories.FirstOrDefault(x => x.ToLower() == prod.Category.ToLower()) == null)
                    {
                        categories.Add(prod.Category);
                    }
                }
                foreach(string str in categories)
                {
                    bool matched = false;
                    foreach(ProductCategoryColorRow row in Project.Project.Instance.JsonRuleLookup.productCategoryColors)
                    {
                        if(row.Category.ToLower() == str.ToLower())
                        {
                            matched = true;
                            break;
                        }
                    }
                    // Each unmatched category is added and saved separately, so the loop below
                    // finds a row for every collected category.
                    if(!matched)
                    {
                        Color color = GetRandomColor();
                        Project.Project.Instance.JsonRuleLookup.productCategoryColors.Add(new ProductCategoryColorRow(str, color));
                        Project.Project.Instance.JsonRuleLookup.SaveProductCategoryColors();
                    }
                }
            }
            Dictionary<string, Color> dict = new Dictionary<string, Color>();
            foreach(string category in categories)
            {
                // The legend key uses the spelling stored in the table row, which may differ in
                // case from the product's category.
                ProductCategoryColorRow row = Project.Project.Instance.JsonRuleLookup.productCategoryColors.FirstOrDefault(x => x.Category.ToLower() == category.ToLower());
                if (row != null)
                {
                    dict.Add(row.Category, Color.FromArgb(row.R, row.G, row.B));
                }
            }
            return dict;
        }

        public override bool Useful()
        {
            // GetLegend runs first so the table is loaded and holds this drawing's categories
            // before it is counted.
            GetLegend();
            // The count covers every row in the project-wide table, not only this drawing's
            // categories; a single row is treated as not worth a category view.
            if(this.designer.EntMgr.Products.Length == 0 || 
                Project.Project.Instance.JsonRuleLookup.productCategoryColors == null || 
                Project.Project.Instance.JsonRuleLookup.productCategoryColors.Count <= 1)
            {
                return false;
            }
            return true;
        }
    }
}
