/*
 * Implements the "Plug Loads Only" view. When it is switched on, it saves the display modes of the
 * user Background layer's children and sets them to ByLayer if one child is named for power or
 * plug loads. It may also prompt the user to mark an image as a Power plan. ModifyEntity then
 * shows only product inserts that control plug loads, hides splines and connected text, and
 * filters background images by plan type or by saved layer mode. It dims every other entity except
 * closed outlines whose zone has "Plug Load" relay dimming. Off writes the saved layer modes back.
 */
using IXRARIX.BaseDesigner.Drawing;
using static IXRARIX.BaseDesigner.Drawing.Layer;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Drawing;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    public class PlugLoad : BaseViewModifier
    {
        /// <summary>
        /// Display mode of each child of the Background layer, keyed by layer ID.
        /// hasMultipleBackgrounds captures it so ResetLayers can restore it, and ModifyEntity also
        /// reads it to decide whether an image is visible.
        /// </summary>
        private Dictionary<int, Modes> backgroundLayerStates = new Dictionary<int, Modes>();
        /// <summary>
        /// ID of the last Background child whose name contains POWER or PLUG, or -1 when none
        /// matched. SetPowerLayer and ResetLayers act only while it is positive.
        /// </summary>
        private int powerLayer = -1;
        /// <summary>
        /// Set by HasPowerImage when it meets an image frame marked as a Power plan. While it is
        /// true, ModifyEntity shows only Power plan images.
        /// </summary>
        private bool foundPowerImage;

        public PlugLoad(BaseDesignerData designer) : base(designer)
        {
            Active = false;
            Name = "Plug Loads Only";
            view = Scenes.Plugload;
            ShowInUI = true;
        }

        public override void On()
        {
            base.On();
            // hasMultipleBackgrounds takes the snapshot of the current child modes, so it has to
            // run before SetPowerLayer overwrites them.
            if (hasMultipleBackgrounds())
            {
                SetPowerLayer();
            }

            //Imported drawings will set this modifier on even after they dispose of their designer,
            //need to make sure a designers project is open and it is the same project as this designer
            if (!HasPowerImage() && IXRARIX.Project.Project.Instance.UI != null && IXRARIX.Project.Project.Instance.ActiveDesigner != null && IXRARIX.Project.Project.Instance.ActiveDesigner.DesignerID == designer.ID)
            {
                // HasPowerImage is the first test in the condition, so it always runs and can set
                // foundPowerImage even when no UI or active designer exists. The prompt appears
                // only when there are at least two images and none of them is a Power plan.
                IXRARIX.Project.Project.Instance.UI.ShowNotificationBar("Mark a background image as a Power plan to show it in this view", AppUIController.NotificationType.Information, 4000, true);
            }
        }

        /// <summary>
        /// Returns true with fewer than two images, so no prompt is shown. Otherwise it returns
        /// true at the first Power plan frame and false if there is none. Example: three frames
        /// with the second marked Power returns true at the second frame.
        /// </summary>
        private bool HasPowerImage()
        {
            List<ImageFrame> images = designer.EntMgr.GetAllType<ImageFrame>();
            if (images.Count < 2)
            {
                //We don't want to give prompt if only one image is applied,
                //our default applied image is still the open office image, showing the notification for it would be misleading
                return true;
            }
            foreach (ImageFrame frame in images)
            {
                if (frame.PlanType == ImageFrame.ReferenceType.Power)
                {
                    foundPowerImage = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets every recorded Background child to ByLayer, not only the power layer. It acts only
        /// when the last scan found a power layer, and the original modes stay in
        /// backgroundLayerStates for ResetLayers.
        /// </summary>
        private void SetPowerLayer()
        {
            if (backgroundLayerStates != null && backgroundLayerStates.Count > 0 && powerLayer > 0)
            {
                foreach (var kvp in backgroundLayerStates)
                {
                    designer.EntMgr.Layers.GetLayer(kvp.Key).Mode = Modes.ByLayer;
                }
            }
        }

        /// <summary>
        /// Takes the first non-system top-level layer named exactly "Background" with GlobalID zero
        /// or less. It rebuilds the snapshot from that layer's children and returns true only with
        /// at least two children, one of whose upper-cased names contains POWER or PLUG. Example:
        /// children "Architectural" and "Power Plan" set powerLayer to the second child's ID and
        /// return true. With one child the snapshot stays empty and the result is false.
        /// </summary>
        private bool hasMultipleBackgrounds()
        {
            if (designer.EntMgr != null && designer.EntMgr.Layers != null)
            {
                var secondLevelLayers = designer.EntMgr.Layers.GetAllTopLayers();
                Layer background = null;
                foreach (var layer in secondLevelLayers)
                {
                    if (layer.Name == "Background" && !layer.IsSystemLayer && layer.GlobalID <= 0)
                    {
                        background = layer;
                        break;
                    }
                }

                if (background != null)
                {
                    // Cleared before each scan. If no Background layer is found, these lines are
                    // skipped and the previous snapshot and power ID are kept.
                    backgroundLayerStates = new Dictionary<int, Modes>();
                    powerLayer = -1;
                    List<Layer> children = background.GetChildren;
                    bool foundPower = false;

                    if (children.Count >= 2)
                    {
                        foreach (Layer child in children)
                        {
                            string name = child.Name.ToUpper();
                            if (name.Contains("POWER") || name.Contains("PLUG"))
                            {
                                foundPower = true;
                                powerLayer = child.ID;
                            }
                            // Every child is recorded, matching or not, so ResetLayers restores
                            // the modes of all of them.
                            backgroundLayerStates[child.ID] = child.Mode;
                        }
                        return foundPower;
                    }
                }
            }
            return false;
        }

        private void ResetLayers()
        {
            // Uses the same guard as SetPowerLayer, so saved modes are written back in the case
            // where that method overwrote them.
            if (backgroundLayerStates != null && backgroundLayerStates.Count > 0 && powerLayer > 0)
            {
                foreach (var kvp in backgroundLayerStates)
                {
                    designer.EntMgr.Layers.GetLayer(kvp.Key).Mode = kvp.Value;
                }
            }
        }

        public override void Off(bool maintainFlags = false)
        {
            // The base call receives false whatever the caller passed for maintainFlags. The
            // layers are restored after it.
            base.Off(false);
            ResetLayers();
        }

        public override void ModifyEntity(ref Entity ent)
        {
            if (ent is ProductInsert)
            {
                ProductInsert insert = ent as ProductInsert;
                // Matching inserts are shown or hidden outright rather than recoloured.
                ent.Visible = GetVisible(insert);
            }
            else if (ent is Spline)
            {
                Spline spline = ent as Spline;
                spline.Visible = false;
            }
            else if (ent is Text && (ent as Text).ConnectionID > 0)
            {
                Text text = ent as Text;
                text.Visible = false;
            }
            else if (ent is ImageFrame)
            {
                ImageFrame image = ent as ImageFrame;
                // Once a Power plan image has been found, all other images are hidden regardless
                // of their layer.
                if (foundPowerImage)
                {
                    image.Visible = image.PlanType == ImageFrame.ReferenceType.Power;
                }
                else if (backgroundLayerStates.ContainsKey(image.Layer))
                {
                    // Otherwise an image on a Background child follows the mode saved when the
                    // view was turned on. Images on any other layer keep their visibility.
                    image.Visible = backgroundLayerStates[image.Layer] != Modes.Hidden;
                }
            }
            else if (ent is Polyline)
            {
                Polyline polyline = ent as Polyline;
                // A closed outline keeps its colour only if it maps to a zone whose relay dimming
                // is exactly "Plug Load". Open polylines are always dimmed.
                if (polyline.Closed)
                {
                    Zone zone = IXRARIX.Project.Project.Instance.ZoneManager.GetZoneFromOutline(polyline, designer.ID);
                    if (zone == null || zone.RelayInfo == null || zone.RelayInfo.Dimming != "Plug Load")
                    {
                        ent.Color = Demphesized;
                    }
                }
                else
                {
                    ent.Color = Demphesized;
                }
            }
            else
            {
                ent.Color = Demphesized;
            }
        }

        private bool GetVisible(ProductInsert insert)
        {
            // An insert is shown only if its product has a catalog and is itself a plug-load
            // controller, or if it can control plug loads and this insert carries a
            // PlugLoadController attribute. Unknown products are hidden.
            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            if (product != null && product.Catalog != null)
            {
                if (product.IsPlugLoadController())
                    return true;

                if (product.CanControlPlugLoad() && insert.Attributes.ContainsKey("PlugLoadController"))
                    return true;
            }
            return false;
        }

        public override bool Useful()
        {
            // Grouping by product ID means each product is looked up once. The method returns true
            // at the first qualifying product or tagged insert, and only then falls back to
            // checking this drawing's zones for "Plug Load" dimming.
            IEnumerable<IGrouping<int, ProductInsert>> productGroups = designer.EntMgr.GetAllProducts().GroupBy(x => x.ProductID);
            foreach (var productGroup in productGroups)
            {
                Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productGroup.Key);
                if (product != null && product.Catalog != null && product.IsPlugLoadController())
                {
                    return true;
                }
                if (product != null && product.CanControlPlugLoad())
                {
                    foreach (ProductInsert insert in productGroup)
                    {
                        if (insert.Attributes.ContainsKey("PlugLoadController"))
                        {
                            return true;
                        }
                    }
                }
            }

            List<Zone> zones = IXRARIX.Project.Project.Instance.ZoneManager.GetZonesByDrawing(designer.ID);
            if (zones != null)
            {
                foreach (Zone zone in zones)
                {
                    if (zone.RelayInfo != null && zone.RelayInfo.Dimming == "Plug Load")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
