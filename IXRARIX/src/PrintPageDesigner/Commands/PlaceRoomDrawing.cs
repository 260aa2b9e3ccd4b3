/*
 * Lets the user pick two corners on the print page and, on a right click, adds a room layout item
 * that fills the picked rectangle. Start chooses the first layout and its first room, cancels with
 * an error notification when that layout has no rooms, and then begins the first pick step.
 * Execute ends the preview and, only when both corners are complete, builds the item from the
 * layout entity manager's display settings. It adds the item to the designer's page item list and
 * its draw data to the scene, and records undo and redo around that change. Cancel and Execute
 * both end the command with a status message and a redraw.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.PrintPageDesigner.Commands
{
    /// <summary>
    /// Two-point rectangle command that places a room layout drawing into the picked rectangle.
    /// </summary>
    [DisplayName("Place Drawing")]
    public class PlaceRoomDrawing : IXRARIX.OpenGLDesigner.Commands.Rectangle2pt
    {
        #region Data Members

        PrintDesigner printDesigner = null;

        int layoutID = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// The base class receives the designer as an OpenGL designer, while the PrintDesigner
        /// reference is kept separately because the page item list lives on it. DefineSteps runs
        /// last, after the id and name are set, and Start relies on the steps it creates.
        /// </summary>
        public PlaceRoomDrawing(PrintDesigner designer) : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 4;
            _name = "PlaceRoomDrawing";
            _shortcutKey = "";
            base.StatusBarName = "PLACE ROOM DRAWING";
            printDesigner = designer;
            base.DefineSteps();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Browsable(false) hides this from property grids, so the layout is set only by Start or
        /// by code.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Layout")]
        [Description("Select Drawing")]
        public int LayoutID { get { return layoutID; } set { this.layoutID = value; } }
        /// <summary>
        /// Start sets this to the ID of the first room in the first layout.
        /// </summary>
        public int RoomID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Intentionally empty. Placement happens only in Execute, on a right click.
        /// </summary>
        protected override void StepCompleted()
        {
        }

        public override bool HandleMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // A right click finishes the command with whatever points have been picked.
            if (e.Button == MouseButtons.Right)
                Execute();
            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Returns null when the layout has no entity manager, in which case nothing is added to
        /// the page.
        /// </summary>
        private IXRARIX.BaseDesigner.Drawing.Entity[] CreateLayoutPageItem()
        {
            EntityManager entMgr = Project.Project.Instance.GetDrawingEntities(layoutID);
            if (entMgr != null)
            {
                // The item shares the entity manager's layer manager and draws the room chosen in
                // Start.
                RoomLayoutItem pgLayout = new RoomLayoutItem(printDesigner.PageItems) { DrawingID = layoutID, LayerMgr = entMgr.Layers, RoomID = this.RoomID };
                pgLayout.SetLabel();
                pgLayout.ProductIDs = entMgr.ShowPID;
                if(entMgr.SensorPatternMgr.PatternsVisible)
                {
                    pgLayout.CoverageBeams = entMgr.SensorPatternMgr.UseBeams;
                    pgLayout.CoverageRings = entMgr.SensorPatternMgr.UseRings;
                    // When patterns are visible but neither beams nor rings are chosen, both are
                    // shown so the coverage still appears.
                    if(!pgLayout.CoverageBeams && !pgLayout.CoverageRings)
                    {
                        pgLayout.CoverageBeams = pgLayout.CoverageRings = true;
                    }
                }
                pgLayout.WireLabels = entMgr.WireLengthLabels.ShowWireLabels;
                pgLayout.RoomLabels = entMgr.RoomLabels.ShowRoomNames;
                pgLayout.ShowNPS = entMgr.ShowNPS;
                pgLayout.ShowLuminaireWattage = entMgr.ShowLuminaireWattage;
                // The picked corners become the item's bounds, and the base point is their
                // midpoint; for example, corners (0,0) and (10,4) give a base point of (5,2).
                pgLayout.BoundsPt1 = pt1.Location;
                pgLayout.BoundsPt2 = pt2.Location;
                pgLayout.Basepoint = VisualMath.MidPointOfLine(pt1.Location, pt2.Location);
                // The item joins the page list before Update, and the draw data returned here is
                // what Execute adds to the scene.
                printDesigner.PageItems.ItemList.Add(pgLayout);

                pgLayout.Update();
                return pgLayout.DrawData;
            }
            return null;
        }

        public override void Start()
        {
            var layouts = Project.Project.Instance.GetLayoutDesignerData();
            if (layouts != null && layouts.Count > 0)
            {
                // When the project has no layouts, LayoutID and RoomID keep their current values
                // and the pick step still begins.
                LayoutID = Project.Project.Instance.GetLayoutDesignerData().First().ID;
                // The first layout's first room is drawn; without a room there is nothing to place.
                var room = Project.Project.Instance.GetLayoutDesignerData().First().EntMgr.GetRooms().FirstOrDefault();
                if (room == null)
                {
                    designer.UI.ShowNotificationBar("Cannot place room drawing, the layout has no rooms.", IXRARIX.BaseDesigner.AppUIController.NotificationType.Error, IXRARIX.BaseDesigner.AppUIController.StandardNotificationTime);
                    Cancel();
                    return;
                }
                RoomID = room.ID;
            }                


            base.RaiseCommandStatusChanged(IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.BEGINCOMMAND, string.Format("{0} - Command Started", StatusBarName));
            // Starts the first corner pick.
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            // If either corner is still missing, nothing is added and the command reports itself
            // as canceled.
            if (pt1.Complete && pt2.Complete)
            {
                // The undo snapshot must be taken before the item is added, and the redo snapshot
                // after it.
                undoRedo.CreateUndo(null);
                Entity[] newEnts = CreateLayoutPageItem();
                // A null result means the layout had no entity manager; the undo snapshot is
                // already taken, but no redo or undo item is recorded.
                if (newEnts != null)
                {
                    this.selectedEntities.Clear();
                    OGdesigner.SceneAdd(newEnts);
                    undoRedo.CreateRedo(null);
                    CreateUndoItem();
                }
                base.RaiseCommandStatusChanged(IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.ENDCOMMAND, StatusBarName + " - Command Finished");
            }
            else
            {
                base.RaiseCommandStatusChanged(IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.ENDCOMMAND, StatusBarName + " - Command Canceled");
            }
            OGdesigner.Draw();
            // Always returns true, whether or not anything was placed.
            return true;
        }

        public override void Cancel()
        {
            // Only ends the preview and redraws; any picked points and the chosen layout and room
            // are left unchanged.
            base.RaiseCommandStatusChanged(IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.ENDCOMMAND, StatusBarName + " - Command Canceled");
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
        }

        #endregion
    }
}
