/*
 * Implements the radio-frequency materials view. Rooms are coloured by their default wall material
 * and free-space loss, RF areas become hatches coloured by their zone loss factor, and every other
 * entity is dimmed. GetColors gives one generated colour to each material, each free-space loss
 * name and each zone factor, and it rebuilds a table only when the table is null or its count no
 * longer matches its check. GetColors is called only from the three legend methods, so the tables
 * that ModifyEntity reads are filled by a legend request. Each legend lists only the colours that
 * rooms or areas in this drawing actually use.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    public class RFMaterialModifier : BaseViewModifier
    {
        /// <summary>
        /// Grey applied to rooms whose wall material has no colour entry. It is also listed as
        /// "Unassigned" in the wall legend.
        /// </summary>
        private Color UnassignedColor { get; set; } = Color.FromArgb(192, 192, 192);
        private Dictionary<int, Color> WallColors;
        private Dictionary<int, Color> ZoneLossColors;
        private Dictionary<string, Color> RoomLossColors;
        /// <summary>
        /// Fill opacity in percent, used by OpacityColor. A value of 25 gives alpha (int)(0.25 *
        /// 255) = 63.
        /// </summary>
        int fill = 25;

        public RFMaterialModifier(BaseDesignerData designer) : base(designer)
        {
            Active = false;
            Name = "Radio Frequency Materials";
            view = Scenes.RFMaterials;
        }

        public override void InitializeView()
        {
            base.InitializeView();
        }

        private void GetColors()
        {
            // Each table that is rebuilt starts from a freshly reset colorGenerator. A table that
            // already exists and passes its count check keeps its colours.
            if (WallColors == null || IXRARIX.Project.Project.Instance.RFProperties.GetAllMaterials().Length != WallColors.Count)
            {
                colorGenerator.Reset();
                WallColors = new Dictionary<int, Color>();
                foreach (RFMaterial wallFactor in IXRARIX.Project.Project.Instance.RFProperties.GetAllMaterials())
                {
                    WallColors[wallFactor.ID] = GetRandomColor();
                }
            }
            if (RoomLossColors == null || IXRARIX.Project.Project.Instance.RFProperties.GetAllFreeSpaceLossFactors().Count != WallColors.Count)
            {
                colorGenerator.Reset();
                RoomLossColors = new Dictionary<string, Color>();
                foreach (string key in IXRARIX.Project.Project.Instance.RFProperties.GetAllFreeSpaceLossFactors().Keys)
                {
                    // The loss name "none", in any letter case, gets no colour, so rooms with that
                    // loss keep their existing fill.
                    if (key.ToLower() != "none")
                    {
                        RoomLossColors[key] = GetRandomColor();
                    }
                }
            }
            if (ZoneLossColors == null || IXRARIX.Project.Project.Instance.RFProperties.GetAllZoneFactors().Length != ZoneLossColors.Count)
            {
                colorGenerator.Reset();
                ZoneLossColors = new Dictionary<int, Color>();
                foreach (ZoneFactor factor in IXRARIX.Project.Project.Instance.RFProperties.GetAllZoneFactors())
                {
                    ZoneLossColors[factor.ID] = GetRandomColor();
                }
            }
        }

        public override void ModifyEntity(ref Entity ent)
        {
            if (ent is Room)
            {
                Room aRoom = ent as Room;
                RoomProperties props = IXRARIX.Project.Project.Instance.RFProperties.GetRoomProperties(designer.ID, aRoom.ID);
                // Rooms with no RF properties for this drawing are left exactly as they are.
                if (props != null)
                {
                    string lossName = IXRARIX.Project.Project.Instance.RFProperties.GetFreeSpaceLossFactorName(props.FreeSpaceLoss);
                    // The room's numeric loss is mapped back to a factor name, and only a name
                    // that has a colour tints the fill.
                    if (lossName != null && RoomLossColors.ContainsKey(lossName))
                    {
                        aRoom.Fill = new FillStyle(true, OpacityColor(RoomLossColors[lossName]));
                    }
          
                    if (WallColors.ContainsKey(props.WallDefault.MaterialID))
                    {
                        // The air gap material draws a dashed outline of width 3. Any other
                        // material draws a solid line twice the wall thickness, rounded. Example:
                        // thickness 1.3 gives 2.6, which rounds to width 3.
                        if (props.WallDefault.MaterialID == IXRARIX.Project.Project.Instance.RFProperties.GetAirGap().MaterialID)
                        {
                            aRoom.Style = new LineStyle(3, LineStyle.openGLStyles.DASHED);
                        }
                        else
                        {
                            aRoom.Style = new LineStyle((int) Math.Round(props.WallDefault.Thickness * 2, 0), LineStyle.openGLStyles.SOLID);
                        }
                        ent.Color = WallColors[props.WallDefault.MaterialID];
                    }
                    else
                    {
                        // A material with no colour entry paints both the outline and a
                        // translucent fill in the unassigned grey.
                        ent.Color = UnassignedColor;
                        aRoom.Fill = new FillStyle(true, OpacityColor(UnassignedColor));
                    }
                }
            }
            else if (ent is Polyline)
            {
                Polyline aZone = ent as Polyline;
                AreaProperties props = IXRARIX.Project.Project.Instance.RFProperties.GetAreaProperties(designer.ID, aZone.ID);
                if (props != null && ZoneLossColors.ContainsKey(props.LossFactor))
                {
                    // The polyline is swapped through the ref parameter for a hatch with the same
                    // ID and vertices, so the caller draws the hatch. The colour is then set on
                    // the new entity.
                    var hatch = new Hatch(aZone.ID, aZone.Vertices, new LineStyle(3, LineStyle.openGLStyles.SOLID), 1.0);
                    ent = hatch;
                    ent.Color = ZoneLossColors[props.LossFactor];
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

        public Dictionary<string, Color> GetWallColorLegend()
        {
            // Lists "Unassigned" first whenever the drawing has any RF rooms. Then it adds each
            // coloured material that at least one room uses as its wall default, keyed by material
            // name.
            GetColors();
            Dictionary<string, Color> legend = new Dictionary<string, Color>();
            
            Dictionary<DrawingEntity, RoomProperties> rooms = IXRARIX.Project.Project.Instance.RFProperties.GetAllDrawingRooms(designer.ID);
            if (rooms.Count > 0)
            {
                legend.Add("Unassigned", UnassignedColor);
                foreach (int materialID in WallColors.Keys)
                {
                    if (rooms.Values.Any(x => x.WallDefault.MaterialID == materialID))
                    {
                        legend.Add(IXRARIX.Project.Project.Instance.RFProperties.GetMaterial(materialID).Name, WallColors[materialID]);         
                    }
                }
            }
            return legend;
        }

        public Dictionary<string, Color> GetZoneLossColorLegend()
        {
            // Adds each zone factor that at least one area in this drawing uses, keyed by the
            // factor's name. With no areas the legend is empty.
            GetColors();
            Dictionary<string, Color> legend = new Dictionary<string, Color>();

            Dictionary<DrawingEntity, AreaProperties> zones = IXRARIX.Project.Project.Instance.RFProperties.GetAllDrawingAreas(designer.ID);
            if (zones.Count > 0)
            {
                foreach (int factorID in ZoneLossColors.Keys)
                {
                    if (zones.Values.Any(x => x.LossFactor == factorID))
                    {
                        legend.Add(IXRARIX.Project.Project.Instance.RFProperties.GetZoneFactor(factorID).Name, ZoneLossColors[factorID]);
                    }
                }
            }
            return legend;
        }

        public Dictionary<string, Color> GetRoomLossColorLegend()
        {
            // Rooms store a numeric loss, so each name is turned back into its value and matched
            // within 0.0001. Example: a room at 3.00005 matches a factor valued 3.0.
            GetColors();
            Dictionary<string, Color> legend = new Dictionary<string, Color>();

            Dictionary<DrawingEntity, RoomProperties> rooms = IXRARIX.Project.Project.Instance.RFProperties.GetAllDrawingRooms(designer.ID);
            if (rooms.Count > 0)
            {
                foreach (string name in RoomLossColors.Keys)
                {
                    if (name.ToLower() == "none")
                        continue;

                    double loss = IXRARIX.Project.Project.Instance.RFProperties.GetFreeSpaceLossFactor(name);
                    if (rooms.Values.Any(x => Math.Abs(x.FreeSpaceLoss-loss) < 0.0001))
                    {
                        legend.Add(name, RoomLossColors[name]);
                    }
                }
            }
            return legend;
        }

        /// <summary>
        /// Keeps the red, green and blue of the colour and replaces its alpha with the fill
        /// percentage scaled to 0–255.
        /// </summary>
        private Color OpacityColor(Color fill)
        {
            return Color.FromArgb((int)((this.fill / 100.0) * 255.0), fill.R, fill.G, fill.B);
        }

        public override bool Useful()
        {
            // True when the drawing has any RF area, or any room with a positive free-space loss,
            // wall thickness or wall material ID.
            Dictionary<DrawingEntity, AreaProperties> zones = IXRARIX.Project.Project.Instance.RFProperties.GetAllDrawingAreas(designer.ID);
            if (zones != null && zones.Count > 0)
            {
                return true;
            }

            Dictionary<DrawingEntity, RoomProperties> rooms = IXRARIX.Project.Project.Instance.RFProperties.GetAllDrawingRooms(designer.ID);
            foreach (var kvp in rooms)
            {
                if (kvp.Value.FreeSpaceLoss > 0 || kvp.Value.WallDefault.Thickness > 0 || kvp.Value.WallDefault.MaterialID > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
