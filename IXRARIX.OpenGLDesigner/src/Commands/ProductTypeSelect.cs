/*
 * Selects every product insert that carries a given product ID and frames the view on them. Start
 * parses OptionalParameter into ProductID and runs Execute immediately, with no interactive steps.
 * Execute clears both selections, fetches the matching products, and selects them in the command
 * and in the designer. It zooms to a padded rectangle around their basepoints and fills the
 * property panel. Separate status messages cover a null lookup, an empty result and a success.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ProductTypeSelect : baseOpenGLCommand
    {
        public ProductTypeSelect(OpenGLDesigner designer) : base(designer)
        {
            _id = 15;
            _name = "ProductTypeSelect";
            _shortcutKey = "ps";
            StatusBarName = "PRODUCT TYPE SELECT";
            ChainSelection = true;
            CanBeRepeatedWithRightClick = false;
        }

        /// <summary>
        /// Set by Start from OptionalParameter and read by Execute.
        /// </summary>
        public int ProductID { get; set; }

        protected override void StepCompleted()
        {
            //not used
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        public override void Start()
        {
            int val = 0;
            if (!Int32.TryParse(OptionalParameter, out val))
            {
                // A non-integer parameter, such as "abc" or an empty string, throws rather than
                // reporting a status.
                throw new Exception("Invalid Product ID");
            }
            else
            {
                ProductID = val;
                Execute();
            }
        }

        public override bool Execute()
        {
            selectedEntities.Clear();
            OGdesigner.SelectedClear();

            ProductInsert[] prods = OGdesigner.EntManager.GetProductsByProductID(ProductID);

            if (prods != null)
            {
                if (prods != null && prods.Count() > 0)
                {
                    foreach (ProductInsert prod in prods)
                    {
                        selectedEntities.Add(prod);
                    }
                    OGdesigner.SelectedAdd(prods);

                    //place POV over selected products
                    List<Vector3> verts = new List<Vector3>();
                    // Only basepoints are gathered, so the framed area follows insertion points
                    // rather than product extents.
                    foreach (ProductInsert prod in prods)
                    {
                        verts.Add(prod.Basepoint);
                    }

                    BaseDesigner.Drawing.Rectangle bounds = new BaseDesigner.Drawing.Rectangle(-1);
                    // Two or more products use the bounds of a polyline through their basepoints;
                    // one product gets a 2 by 2 rectangle at its basepoint.
                    if (verts.Count > 1)
                        bounds = new Polyline(-1, verts.ToArray()).GetBounds();
                    else
                        bounds = new BaseDesigner.Drawing.Rectangle(-1, prods[0].Basepoint, 2.0, 2.0);

                    if (bounds != null)
                    {
                        // Adds 4 to both sizes, so a single product's 2 by 2 box becomes 6 by 6
                        // before zooming.
                        bounds.Width += 4.0;
                        bounds.Length += 4.0;
                        OGdesigner.ZoomRectangle(bounds);
                    }
                    OGdesigner.Draw();

                    if (OGdesigner.PropertyPanel != null)
                    {
                        // Instance info is preferred; when GetInfo returns null the panel is given
                        // the raw products instead.
                        BaseInstanceInfo[] infos = BaseInstanceInfo.GetInfo(IXRARIX.Project.Project.Instance, OGdesigner.EntManager, OGdesigner.DesignerID, prods);
                        if (infos != null)
                            OGdesigner.PropertyPanel.SetEntityProperties(infos);
                        else
                            OGdesigner.PropertyPanel.SetEntityProperties(prods);
                    }
                    RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Selected ({prods.Count()}) Products");

                    return true;
                }
                // Reached when the lookup returns an empty array rather than null.
                RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - No Products matched");

                OGdesigner.Draw();

                return true;
            }
            RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Unable to find product");
            OGdesigner.Draw();

            return true;
        }
    }
}
