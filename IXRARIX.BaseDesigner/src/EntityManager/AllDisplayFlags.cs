/*
 * Takes a one-time copy of the entity manager's label, sensor-pattern, room-name and wire-label
 * display settings as plain boolean properties.
 */
using System.Linq.Expressions;

namespace IXRARIX.BaseDesigner.EntityManager
{
    public class AllDisplayFlags
    {
        /// <summary>
        /// Because bools are copied by value, later changes on the manager do not show here, and
        /// setting these properties does not write back to it.
        /// </summary>
        public AllDisplayFlags(EntityManager entmgr)
        {
            ShowProductLabels = entmgr.ShowProductLabels;
            ShowProductZoneLabels = entmgr.ShowProductZoneLabels;
            ShowProductTags = entmgr.ShowProductTags;
            ShowProductCatalog = entmgr.ShowProductCatalog;
            ShowPID = entmgr.ShowPID;
            ShowSwitchLabels = entmgr.ShowSwitchLabels;
            ShowLoadLabels = entmgr.ShowLoadLabels;
            ShowNPS = entmgr.ShowNPS;
            ShowLuminaireWattage = entmgr.ShowLuminaireWattage;
            // The pattern and radio-range visibility and the beam or ring style come from the
            // manager's SensorPatternMgr rather than from the manager itself.
            PatternsVisible = entmgr.SensorPatternMgr.PatternsVisible;
            RadioRangeVisible = entmgr.SensorPatternMgr.RadioRangeVisible;
            SelectedPatternsVisible = entmgr.SensorPatternMgr.SelectedPatternsVisible;
            // Beams and Rings hold the UseBeams and UseRings values under shorter names.
            Beams = entmgr.SensorPatternMgr.UseBeams;
            Rings = entmgr.SensorPatternMgr.UseRings;
            // Room names and wire labels are read from the manager's RoomLabels and
            // WireLengthLabels members.
            ShowRoomNames = entmgr.RoomLabels.ShowRoomNames;
            ShowWireLabels = entmgr.WireLengthLabels.ShowWireLabels;
        }
        public bool ShowProductLabels { get; set; }
        public bool ShowProductZoneLabels { get; set; }
        public bool ShowProductTags { get; set; }
        public bool ShowProductCatalog { get; set; }
        public bool ShowPID { get; set; }
        public bool ShowSwitchLabels { get; set; }
        public bool ShowLoadLabels { get; set; }
        public bool ShowLuminaireWattage { get; set; }
        public bool PatternsVisible { get; set; }
        public bool RadioRangeVisible { get; set; }
        public bool SelectedPatternsVisible { get; set; }
        public bool Beams { get; set; }
        public bool Rings { get; set; }
        public bool ShowRoomNames { get; set; }
        public bool ShowNPS { get; set; }
        public bool ShowWireLabels { get; set; }
    }
}
