/*
 * Colors rooms by the configuration assigned to them in the project's SOO2Manager, and rewrites
 * room label text to that configuration's name. GetColors builds a map from a "label. displayText"
 * key to a color, taken from the manager's Color column when it exists and from GetRandomColor
 * otherwise. ModifyEntity, GetLegend and Useful all read that map. Like the room view, it saves
 * the room manager's label visibility when initialized and restores it in Off or
 * DesignerDeactivated.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System.Collections.Generic;
using System.Drawing;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    using Project = IXRARIX.Project;
    public class SOOModifier : BaseViewModifier
    {
        /// <summary>
        /// Keyed by the "label. displayText" string that GetColors, GetLegend, ModifyEntity and
        /// GetSOOColor each build. The formats must match, or a lookup falls back to black.
        /// </summary>
        private Dictionary<string, Color> SOOColors;
        public bool originalLblSetting;
        protected RoomManager rooms { get { return this.designer.EntMgr.RoomLabels; } }

        /// <summary>
        /// Fill percent turned into alpha by OpacityColor; 25 gives alpha 63.
        /// </summary>
        private int fill = 25;
        private bool showLabels = true;

        public SOOModifier(BaseDesignerData designer) :
            base(designer)
        {
            Active = false;
            Name = "SOO Assignments";
            view = Scenes.SOO;
        }

        public bool ShowLabels
        {
            get { return showLabels; }
            set
            {
                showLabels = value;
                rooms.ShowRoomNames = showLabels;
                Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();
            }
        }

        public override void InitializeView()
        {
            base.InitializeView();

            // storing original room label visibility, making local change
            this.originalLblSetting = this.rooms.ShowRoomNames;
            this.rooms.ShowRoomNames = this.showLabels;
            Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();

            GetColors();
        }

        private void GetColors()
        {
            // The map is rebuilt only when it is missing or its key count differs from
            // configurationCount. A configuration renamed or recolored with no change in count
            // keeps its cached entry.
            if (SOOColors == null || Project.Project.Instance.SOO2Manager.configurationCount != SOOColors.Keys.Count)
            {
                colorGenerator.Reset();
                SOOColors = new Dictionary<string, Color>();
                SOO2Column C = Project.Project.Instance.SOO2Manager.GetColumn("Color");
                if (C != null)
                {
                    foreach (SOO2Configuration config in Project.Project.Instance.SOO2Manager.GetAllConfigurations())
                    {
                        object cellValue = Project.Project.Instance.SOO2Manager.GetCellValue(config, C);
                        // Configurations whose cell is not a SOOColor get no entry, so their rooms
                        // draw black.
                        if (cellValue is SOO2DataManager.SOOColor)
                        {
                            SOO2DataManager.SOOColor color = (SOO2DataManager.SOOColor)cellValue;
                            // A blank color is replaced by a random one and written back to the
                            // manager, so later rebuilds read the same color.
                            if (color.IsBlank)
                            {
                                color.Color = GetRandomColor();
                                Project.Project.Instance.SOO2Manager.SetCellValue(config, C, new SOO2DataManager.SOOColor(color.Color));
                            }
                            SOOColors[$"{config.label ?? ""}. {config.displayText ?? ""}"] = color.Color;
                        }
                    }
                }
                else
                {
                    // Without a Color column nothing is written back, so every rebuild draws fresh
                    // colors from GetRandomColor.
                    foreach (SOO2Configuration config in Project.Project.Instance.SOO2Manager.GetAllConfigurations())
                    {
                        SOOColors[$"{config.label ?? ""}. {config.displayText ?? ""}"] = GetRandomColor();
                    }
                }
            }
        }

        public override Dictionary<string, Color> GetLegend()
        {
            GetColors();
            Dictionary<string, Color> retVal = new Dictionary<string, Color>();
            // "Unassigned" is always the first entry, in light gray (192, 192, 192).
            retVal.Add("Unassigned", Color.FromArgb(192, 192, 192));

            foreach (Room room in designer.EntMgr.GetRooms())
            {
                Color color = Color.Black;
                SOO2Configuration config = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(room.ID, designer.ID);
                // Unassigned rooms add nothing here. Each configuration appears once, in black if
                // the map has no color for it.
                if (config != null)
                {
                    string label = $"{config.label ?? ""}. {config.displayText ?? ""}";
                    if (SOOColors.ContainsKey(label))
                    {
                        color = SOOColors[label];

                    }
                    if (!retVal.ContainsKey(label))
                        retVal.Add(label, color);
                }
            }

            return retVal;
        }

        public override void ModifyEntity(ref Entity ent)
        {
            Room rm = ent as Room;
            if (rm != null)
            {
                rm.Visible = true;
                // The outline takes the configuration color even at zero fill; a fill is added
                // only above zero.
                ent.Color = GetSOOColor(rm);
                if (fill > 0)
                    rm.Fill = new FillStyle(true, OpacityColor(GetSOOColor(rm)), false);
            }
            else
            {
                Text t = ent as Text;
                if (t != null)
                {
                    if (!rooms.IsRoomLabel(t))
                    {
                        t.Color = Demphesized;
                    }
                    else
                    {
                        // A room label turns red, and its text becomes the configuration name or
                        // "Unassigned". A label whose room is not found stays red with its text
                        // unchanged.
                        t.Color = Color.Red;
                        Room r = rooms.GetLabelRoom(t);
                        if (r != null)
                        {
                            SOO2Configuration config = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(r.ID, designer.ID);
                            if (config != null)
                                t.Content = $"{config.label ?? ""}. {config.displayText ?? ""}";
                            else
                                t.Content = "Unassigned";
                        }
                    }
                }
                else
                    ent.Color = Demphesized;
            }
        }

        /// <summary>
        /// Returns black when the room is unassigned or its key is missing. SOOColors must already
        /// be built, as InitializeView does before any ModifyEntity call.
        /// </summary>
        private Color GetSOOColor(Room aRoom)
        {
            SOO2Configuration config = Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(aRoom.ID, designer.ID);
            if (config != null)
            {
                string label = $"{config.label}. {config.displayText}";
                if (SOOColors.ContainsKey(label))
                {
                    return SOOColors[label];
                }
                else
                    return Color.Black;
            }
            else
                return Color.Black;
        }

        /// <summary>
        /// Same alpha formula as the room view: fill 25 gives alpha 63.
        /// </summary>
        private Color OpacityColor(Color fill)
        {
            return Color.FromArgb(
                (int)((((double)this.fill) / 100d) * 255d),
                (int)(fill.R),
                (int)(fill.G),
                (int)(fill.B));
        }

        /// <summary>
        /// Useful only when at least one configuration has a color entry and the designer has
        /// rooms.
        /// </summary>
        public override bool Useful()
        {
            if (SOOColors == null)
                GetColors();
            if (SOOColors != null && SOOColors.Count > 0 && designer.EntMgr.GetRooms().Count > 0)
                return true;
            return false;
        }

        public override void Off(bool maintainFlags = false)
        {
            // The saved label setting is restored only when the view was on and flags are not
            // kept.
            if (this.Active && !maintainFlags)
            {
                this.rooms.ShowRoomNames = originalLblSetting;
                Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();
            }
            base.Off(maintainFlags);
        }

        /// <summary>
        /// Resets both the local flag and the room manager to the saved value, without raising the
        /// UI update.
        /// </summary>
        public override void DesignerDeactivated()
        {
            this.showLabels = originalLblSetting;
            if (this.rooms != null)
                this.rooms.ShowRoomNames = originalLblSetting;
        }
    }
}
