using System.Windows.Forms;
using System.Drawing;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    /// <summary>
    /// This class is desgined to show the converage
    /// of all the sensor patterns inside a designer.
    /// </summary>
    public class SensorModifier : BaseViewModifier
    {
        private SensorPatternManager2 patterns;
        /// <summary>
        /// The fill is fixed at 10%, so rooms get alpha (int)25.5 = 25.
        /// </summary>
        private int fill = 10;
        private System.Drawing.Color RoomFill = Color.White;

        /// <summary>
        /// The constructor for the SensorModifier class
        /// </summary>
        /// <param name="designer"> The designer that this
        /// filter is being added to.</param>
        public SensorModifier(BaseDesignerData designer) : base(designer)
        {
            this.Active = false;
            this.view = Scenes.SensorCoverage;
            this.Name = "Sensor Coverage";
            patterns = designer.EntMgr.SensorPatternMgr;
            ShowInUI = false;
        }

        /// <summary>
        /// Modifies DrawingProperties according to requirements set in this modifier.
        /// Implements SensorModifier logic.
        /// </summary>
        /// <param name="ent"> the entity being modified.</param>
        public override void ModifyEntity(ref Entity ent)
        {
            // Product inserts are left untouched, so sensors keep their own colours above the
            // dimmed drawing.
            if (!(ent is ProductInsert))
            {
                Room room = ent as Room;
                if (room != null)
                {
                    if (this.fill > 0)
                    {
                        room.Fill = new FillStyle(true, OpacityColor( RoomFill ));
                    }
                }
                else
                {
                    ent.Color = Demphesized;
                }
            }
        }

        ///<summary> Begins evaluation of this modifier. 
        ///</summary>
        ///<remarks>
        ///Override InitializeView to execute any initialization code
        ///such as caching values or sorting data to build up modifier state
        ///</remarks>
        public override void InitializeView()
        {
            base.InitializeView();
            patterns.PatternsVisible = true;
            // Turning patterns on with both rings and beams off would draw nothing, so both are
            // switched on.
            if (designer.EntMgr.SensorPatternMgr.PatternsVisible && !designer.EntMgr.SensorPatternMgr.UseRings && !designer.EntMgr.SensorPatternMgr.UseBeams)
            {
                designer.EntMgr.SensorPatternMgr.UseRings = true;
                designer.EntMgr.SensorPatternMgr.UseBeams = true;
            }
            // Room outlines are synced before UpdatePatterns, so patterns are rebuilt against
            // current rooms.
            designer.EntMgr.SyncProductRoomOutlines(); 
            designer.EntMgr.SensorPatternMgr.UpdatePatterns(designer.EntMgr.Products, false);

        }

        public override void Off(bool maintainFlags = false)
        {
            // The base class is turned off before the patterns are hidden and rebuilt.
            base.Off(false);
            if (!maintainFlags)
            {
                patterns.PatternsVisible = false;
                // PatternsVisible was just set false, so this only runs if the setter keeps it
                // true.
                if (designer.EntMgr.SensorPatternMgr.PatternsVisible && !designer.EntMgr.SensorPatternMgr.UseRings && !designer.EntMgr.SensorPatternMgr.UseBeams)
                {
                    designer.EntMgr.SensorPatternMgr.UseRings = true;
                    designer.EntMgr.SensorPatternMgr.UseBeams = true;
                }
                designer.EntMgr.SyncProductRoomOutlines();
                designer.EntMgr.SensorPatternMgr.UpdatePatterns(designer.EntMgr.Products, false);
            }
        }

        private Color OpacityColor(Color fill)
        {
            return Color.FromArgb((int)((1.0 * this.fill / 100) * 255), fill.R, fill.G, fill.B);
        }
    }
}
