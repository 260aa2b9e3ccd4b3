/*
 * Implements the nLight Air signal-strength view. It colours compatible product inserts and fills
 * rooms by comparing the signal from the room's assigned radio with the signal from the radio the
 * RF manager ranks best. Radios are drawn purple unless a WirelessModifier is active. Devices
 * waiting for recalculation, devices outside any room and rooms served from another drawing get
 * their own legend colours, and while calculations are dirty, compatible devices turn black and
 * other entities are dimmed. InitializeView subscribes to the air tree and RF manager events so
 * products and rooms are redrawn when results change, and Off unsubscribes. usedColors collects
 * the colours applied so GetLegend can list only those.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.Project;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    public class RFSignalModifier : BaseViewModifier
    {
        /// <summary>
        /// Used to check whether a WirelessModifier is active and to redraw through its designer.
        /// </summary>
        private ViewManager viewManager;
        /// <summary>
        /// Fill opacity in percent for room fills. A value of 25 gives alpha 63.
        /// </summary>
        int fill = 25;

        /// <summary>
        /// Legend names and colours. ModifyEntity and GetColorFromSignal read colours from it by
        /// key, and GetLegend filters it by usedColors.
        /// </summary>
        private Dictionary<string, Color> legend = new Dictionary<string, Color>()
        {
            { "Radio", Color.Purple },
            { "Strong Signal", Color.Green },
            { "Weak Signal", Color.Orange },
            { "No Signal", Color.Red },
            { "Sub-optimal Assignment", Color.Blue },
            { "Standalone", Color.Aquamarine },
            { "Cross Design", Color.Gray },
            { "Not Calculated", Color.Black }
        };
        /// <summary>
        /// Colours applied since the last calculation update. Calculations_Updated reseeds it with
        /// the three signal colours.
        /// </summary>
        HashSet<Color> usedColors = new HashSet<Color>();

        public RFSignalModifier(BaseDesignerData designer, ViewManager viewMgr) : base(designer)
        {
            Active = false;
            Name = "nLight Air Signal Strength";
            view = Scenes.RFSignal;
            viewManager = viewMgr;
        }

        public override void InitializeView()
        {
            base.InitializeView();
            // Removing the handlers before adding them means a repeated InitializeView does not
            // subscribe each handler twice.
            RemoveEvents();
            AddEvents();
        }

        private void RemoveEvents()
        {
            IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.AirTreeUpdated -= Calculations_Updated;
            designer.RFMgr.CalculationsDirty -= Calculations_Updated;
            designer.RFMgr.CalculationsFinished -= Calculations_Updated;
            designer.RFMgr.RefreshEntities -= RefreshEntities;
            designer.EntMgr.AirDeviceUpdated -= Device_Updated;
        }

        private void AddEvents()
        {
            IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.AirTreeUpdated += Calculations_Updated;
            designer.RFMgr.CalculationsDirty += Calculations_Updated;
            designer.RFMgr.CalculationsFinished += Calculations_Updated;
            designer.RFMgr.RefreshEntities += RefreshEntities;
            designer.EntMgr.AirDeviceUpdated += Device_Updated;
        }

        public override void ModifyEntity(ref Entity ent)
        {
            // Both product lists are fetched again for every entity this method styles.
            List<Product> radios = IXRARIX.Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
            List<Product> devices = IXRARIX.Project.Project.Instance.ProductSchedule.GetNLightAirCompatible(true);

            if (ent is ProductInsert)
            {
                // The insert is looked up again by ID in the entity manager. Only inserts whose
                // product is in the compatible list are coloured, and every other insert is
                // dimmed.
                ProductInsert aInsert = designer.EntMgr.GetProductInstance(ent.ID) as ProductInsert;
                if (aInsert != null && devices.Exists(x => x.ID == aInsert.ProductID))
                {
                    if (radios.Exists(x => x.ID == aInsert.ProductID))
                    {
                        // When a WirelessModifier is active, radios keep whatever colour they
                        // already have, and that colour is still added to usedColors below.
                        if (!viewManager.ActiveModifiers.Any(x => x is WirelessModifier))
                        {
                            ent.Color = legend["Radio"];
                        }
                    }
                    else if (!designer.RFMgr.Dirty)
                    {
                        // A device queued for recalculation is marked Not Calculated before any
                        // room lookup takes place.
                        if (designer.RFMgr.DevicesToRecalculate.Contains(aInsert))
                        {
                            ent.Color = legend["Not Calculated"];
                            usedColors.Add(ent.Color);
                            return;
                        }

                        // A device that lies in no room is Standalone.
                        Room room = designer.EntMgr.GetSmallestContainingRoom(aInsert);
                        if(room == null)
                        {
                            ent.Color = legend["Standalone"];
                            usedColors.Add(ent.Color);
                            return;
                        }

                        // A room with no radio yields the default DrawingEntity, which fails the
                        // cross-design test and goes on to the insert lookup. A radio in another
                        // drawing marks the device as Cross Design.
                        DrawingEntity ent2 = IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, designer.ID) ?? default(DrawingEntity);
                        if (!ent2.Equals(default(DrawingEntity)) && ent2.DrawingID != designer.ID)
                        {
                            ent.Color = legend["Cross Design"];
                            usedColors.Add(ent.Color);
                            return;
                        }
                        ProductInsert radioInsert = designer.EntMgr.GetProductInstance(ent2.EntityID) as ProductInsert;
                        if (radioInsert == null)
                        {
                            ent.Color = legend["Standalone"];
                            usedColors.Add(ent.Color);
                            return;
                        }
                        // The signal from the room's radio and the signal from the device's best
                        // radio are both passed to GetColorFromSignal, which picks the legend
                        // colour.
                        ProductInsert bestRadio = designer.RFMgr.GetBestRadioForDevice(aInsert);
                        RFManager.SignalStrength bestSignal = designer.RFMgr.GetSignalStrengthToDevice(aInsert, radioInsert);
                        RFManager.SignalStrength assignedSignal = designer.RFMgr.GetSignalStrengthToDevice(aInsert, bestRadio);

                        Color color = GetColorFromSignal(assignedSignal, bestSignal);
                        ent.Color = color;
                    }
                    else
                    {
                        // While calculations are dirty, compatible devices are drawn black, the
                        // same colour as Not Calculated.
                        ent.Color = Color.Black;
                    }
                    usedColors.Add(ent.Color);
                    return;
                }
                ent.Color = Demphesized;
                return;
            }
            else
            {
                // Rooms are coloured only when calculations are clean and no WirelessModifier is
                // active. Every other case falls through to the dimmed colour at the end.
                if (!designer.RFMgr.Dirty)
                {
                    if (!viewManager.ActiveModifiers.Any(x => x is WirelessModifier))
                    {
                        if (ent is Room aRoom)
                        {
                            List<ProductInsert> bestRadios = designer.RFMgr.GetSortedPossibleRadiosForRoom(aRoom.ID);
                            // A room with no candidate list gets a dimmed outline and no fill.
                            if (bestRadios == null)
                            {
                                ent.Color = Demphesized;
                                return;
                            }

                            DrawingEntity ent2 = IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(aRoom.ID, designer.ID) ?? default(DrawingEntity);
                            if (!ent2.Equals(default(DrawingEntity)) && ent2.DrawingID != designer.ID)
                            {
                                // Room results are shown as a translucent fill; the outline colour
                                // is left unchanged.
                                aRoom.Fill = new FillStyle(true, OpacityColor(legend["Cross Design"]));
                                usedColors.Add(legend["Cross Design"]);
                                return;
                            }
                            ProductInsert radioInsert = designer.EntMgr.GetProductInstance(ent2.EntityID) as ProductInsert;
                            if (radioInsert == null)
                            {
                                aRoom.Fill = new FillStyle(true, OpacityColor(legend["Standalone"]));
                                usedColors.Add(legend["Standalone"]);
                                return;
                            }
                            ProductInsert bestRadio = bestRadios.FirstOrDefault();
                            RFManager.SignalStrength bestSignal = designer.RFMgr.GetSignalStrengthToRoom(aRoom.ID, radioInsert);
                            RFManager.SignalStrength assignedSignal = designer.RFMgr.GetSignalStrengthToRoom(aRoom.ID, bestRadio);

                            Color color = GetColorFromSignal(assignedSignal, bestSignal);
                            // A dimmed result goes to the outline instead of the fill and is not
                            // recorded in usedColors.
                            if (color == Demphesized)
                            {
                                ent.Color = color;
                                return;
                            }
                            aRoom.Fill = new FillStyle(true, OpacityColor(color));
                            usedColors.Add(color);
                            return;
                        }
                    }
                }
            }
            ent.Color = Demphesized;
            return;

        }

        /// <summary>
        /// Chooses by the second argument. Strong always gives Strong Signal. Weak or None gives
        /// Sub-optimal Assignment when the first argument has a greater enum value, and otherwise
        /// Weak Signal or No Signal. Any other value gives Not Calculated. Example: Weak with Weak
        /// gives Weak Signal.
        /// </summary>
        private Color GetColorFromSignal(RFManager.SignalStrength bestSignal, RFManager.SignalStrength assignedSignal)
        {
            switch (assignedSignal)
            {
                case RFManager.SignalStrength.Strong:
                {
                    return legend["Strong Signal"];
                }
                case RFManager.SignalStrength.Weak:
                {
                    if (bestSignal > assignedSignal)
                    {
                        return legend["Sub-optimal Assignment"];
                    }
                    return legend["Weak Signal"];
                }
                case RFManager.SignalStrength.None:
                {
                    if (bestSignal > assignedSignal)
                    {
                        return legend["Sub-optimal Assignment"];
                    }
                    return legend["No Signal"];
                }
                default:
                    return legend["Not Calculated"];
            }
        }

        public override Dictionary<string, Color> GetLegend()
        {
            // With clean calculations, returns only the legend entries whose colour was recorded
            // in usedColors. While calculations are dirty, returns the single Not Calculated
            // entry.
            if (!designer.RFMgr.Dirty)
            {
                Dictionary<string, Color> dict = new Dictionary<string, Color>();
                foreach (var kvp in legend)
                {
                    if (usedColors.Contains(kvp.Value))
                    {
                        dict.Add(kvp.Key, kvp.Value);
                    }
                }
                return dict;
            }
            else
            {
                return new Dictionary<string, Color>() { { "Not Calculated", Color.Black } };
            }
        }

        private void Calculations_Updated()
        {
            // Reseeded first, so the three signal colours always appear in the legend after an
            // update, even when no entity uses them.
            usedColors = new HashSet<Color>()
            {
                legend["Strong Signal"],
                legend["Weak Signal"],
                legend["No Signal"]
            };
            // If this designer is no longer the active one, the handlers are removed and nothing
            // is redrawn. Otherwise all products and rooms are refreshed so ModifyEntity runs
            // again.
            if (IXRARIX.Project.Project.Instance.ActiveDesigner != null && designer != null && designer.ID != IXRARIX.Project.Project.Instance.ActiveDesigner.DesignerID)
            {
                RemoveEvents();
                return;
            }
            List<Entity> entities = new List<Entity>();
            entities.AddRange(designer.EntMgr.Products);
            entities.AddRange(designer.EntMgr.GetAllRooms());
            if (viewManager != null && viewManager.Designer != null)
            {
                viewManager.Designer.RefreshDesigner(null, entities.ToArray(), null);
            }
        }

        private void Device_Updated(object sender, List<ProductInsert> inserts)
        {
        }

        private void RefreshEntities(object sender, Entity[] ents)
        {
            // Redraws only the entities the RF manager passes in.
            if (viewManager != null && viewManager.Designer != null)
            {
                viewManager.Designer.RefreshDesigner(null, ents, null);
            }
        }

        private Color OpacityColor(Color fill)
        {
            return Color.FromArgb((int)((this.fill / 100.0) * 255.0), fill.R, fill.G, fill.B);
        }
        public override void Off(bool maintainFlags = false)
        {
            // The handlers are removed before the base Off, which always receives false.
            RemoveEvents();
            base.Off(false);
        }

        public override bool Useful()
        {
            // Each insert counts, not each distinct product. The method returns true as soon as
            // more than one nLight Air insert has been seen and at least one of them is network
            // level. Example: an access point followed by one device returns true at the second
            // insert.
            int air = 0;
            int network = 0;
            var allProducts = designer.EntMgr.GetAllProducts();
            foreach (ProductInsert insert in allProducts)
            {
                Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                if (product != null && product.IsnLightAir())
                {
                    air++;
                    if (product.IsNetworkLevel())
                    {
                        network++;
                    }
                }
                if (air > 1 && network > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
