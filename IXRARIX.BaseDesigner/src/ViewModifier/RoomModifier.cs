/*
 * Recolors a drawing so rooms stand out. Each room is forced visible, and when the fill percent is
 * above zero it gets a translucent fill in either its own color or a shared override color. Every
 * other entity is dimmed, except room label text while labels are shown. While active, the view
 * takes over the room manager's label visibility: InitializeView saves the prior setting, and Off
 * or DesignerDeactivated writes it back.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System.Drawing;
using System.Linq;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    using Project = IXRARIX.Project;
    public class RoomModifier : BaseViewModifier
    {
        /// <summary>
        /// Room-label visibility captured in InitializeView; Off and DesignerDeactivated restore
        /// it.
        /// </summary>
        public bool originalLblSetting;
        private bool showLabels = true;
        protected RoomManager rooms { get { return this.designer.EntMgr.RoomLabels; } }

        public Color LabelColor { get; set; } = Color.Black;

        private int fill = 25;
        public Color FillColor { get; set; } = Color.Black;

        public RoomModifier(BaseDesignerData designer) :
            base(designer)
        {
            Active = false;
            Name = "Rooms";
            view = Scenes.Rooms;
            WritesUndo = true;
        }

        /// <summary>
        /// Pushes the value straight into the designer's room manager and raises the UI update, so
        /// it takes effect at once while the view is open.
        /// </summary>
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

        /// <summary>
        /// % fill opacity
        /// </summary>
        public override int Fill
        {
            get { return fill; }
            set
            {
                // Values outside 0 to 100 are ignored, and the previous fill is kept.
                if (value < 101 && value > -1)
                    fill = value;
            }
        }

        public bool OverrideFill { get; set; }

        public override void InitializeView()
        {
            base.InitializeView();
            // storing original room label visibility, making local change
            this.originalLblSetting = this.rooms.ShowRoomNames;
            this.rooms.ShowRoomNames = this.showLabels;
            Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();
        }
        
        public override void ModifyEntity(ref Entity ent)
        {
            Room rm = ent as Room;
            if (rm != null)
            {
                rm.Visible = true; // when a room is "deleted" in the project, it's really just made invisible; this allows rooms to export to SOO even if they're not drawn on a drawing
                // At zero fill a room keeps whatever fill it already had. With OverrideFill set,
                // the outline color is replaced as well as the fill.
                if (fill > 0)
                {
                    if (OverrideFill)
                    {
                        rm.Color = FillColor;
                        rm.Fill = new FillStyle(true, OpacityColor(FillColor), false);
                    }
                    else
                    {
                        rm.Fill = new FillStyle(true, OpacityColor(rm.Color), false);
                    }
                }
            }
            else
            {
                // When labels are hidden, every text is dimmed too, room labels included.
                if (ShowLabels)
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
                            t.Color = LabelColor;
                        }
                    }
                    else
                        ent.Color = Demphesized;
                }
                else
                    ent.Color = Demphesized;
            }
        }

        public override void Off(bool maintainFlags = false)
        {
            // Labels are restored only when the view was on and flags are not kept; the base call
            // runs either way.
            if (this.Active && !maintainFlags)
            {
                this.rooms.ShowRoomNames = originalLblSetting;
                Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();
            }
            base.Off(maintainFlags);
        }

        /// <summary>
        /// Unlike Off, this also resets the local ShowLabels field, and it raises no UI update.
        /// </summary>
        public override void DesignerDeactivated()
        {
            this.showLabels = originalLblSetting;
            if (this.rooms != null)
                this.rooms.ShowRoomNames = originalLblSetting;
        }

        /// <summary>
        /// Alpha is the fill percent scaled to 0–255 and truncated: a fill of 25 gives 0.25 × 255 =
        /// 63.75, so alpha 63. The RGB channels come from the given color.
        /// </summary>
        private Color OpacityColor(Color fill)
        {
            return Color.FromArgb(
                (int)((((double)this.fill)/100d) * 255d), 
                (int)(fill.R),
                (int)(fill.G), 
                (int)(fill.B));
        }

        /// <summary>
        /// The view is offered only when the designer has at least one room.
        /// </summary>
        public override bool Useful()
        {
            if (designer.EntMgr.GetAllRooms().Count() > 0)
                return true;
            else
                return false;
        }
    }
}
