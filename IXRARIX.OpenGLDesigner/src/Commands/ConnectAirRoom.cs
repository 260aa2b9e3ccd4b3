/*
 * Lets the user pick rooms and connects them to an access point identified by drawing, entity and
 * product IDs, using the connection tree's AddRoomsToAccessPoint. Start reads those IDs from a
 * comma-separated optional parameter and cancels if any is not positive. If rooms are already
 * selected, it executes at once. Otherwise it switches to the nLightAir scene and runs a pick step
 * followed by a repeat step. After each step, the rooms already on the access point, their
 * compatible products and the new selection are shown in preview. A right-click, or reaching the
 * room limit, calls Execute, which restores the prior scene, records undo data and reports the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Display.Entities;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using IXRARIX.BaseDesigner.Information;
    using IXRARIX.BaseDesigner.ViewModifier;
    using IXRARIX.Common;
    using IXRARIX.Project;
    using System.Linq;

    [DisplayName("Connect Air Room")]
    public class ConnectAirRoom : baseOpenGLCommand
    {
        /// <summary>
        /// nAir-compatible product inserts in rooms already linked to the access point on this
        /// drawing. It stays null until the first highlight fills it, and is then reused for the
        /// rest of the command.
        /// </summary>
        private List<ProductInsert> roomProducts;
        /// <summary>
        /// Rooms on this drawing already linked to the access point, filled in the same pass as
        /// roomProducts.
        /// </summary>
        private List<Entity> previousRooms;
        protected SelectionStep pick;
        protected RepeatStep repeat;
        private Scenes priorScene;
        /// <summary>
        /// Set only when Start switches scene, so Cancel and Execute restore priorScene only in
        /// that case.
        /// </summary>
        private bool sceneChanged = false;
        public bool LineStyle;

        /// <summary>
        /// Once this many distinct rooms are selected, StepCompleted executes without waiting for a
        /// right-click. A value of zero or less turns the limit off.
        /// </summary>
        private int MaxConnections = 600;
        Dictionary<int, Block> ParentBlocks = new Dictionary<int, Block>();
        /// <summary>
        /// Passed straight to AddRoomsToAccessPoint as its reparent flag.
        /// </summary>
        [Browsable(true), DisplayName("Automatically Reassign")]
        [Description("Automatically reassociate devices already associated with an access point")]
        public bool ForceReparent { get; set; } = true;

        public ConnectAirRoom(OpenGLDesigner designer)
           : base(designer)
        {
            _id = 1;
            _name = "ConnectAirRoom";
            _shortcutKey = "wa";
            StatusBarName = "CONNECT AIR ROOM";
            showEndButton = true;
            DefineSteps();
        }

        /// <summary>
        /// Rebuilt on every read, keyed by entity ID so a room selected twice counts once. For
        /// example, picking room 7 twice and room 9 once gives a count of 2.
        /// </summary>
        protected List<Room> SelectedRooms
        {
            get
            {
                Dictionary<int, Room> rs = new Dictionary<int, Room>();
                foreach (Entity e in selectedEntities)
                {
                    if (e is Room)
                        rs[e.ID] = (Room)e;
                }
                return rs.Values.ToList();
            }
        }

        /// <summary>
        /// These three IDs come from OptionalParameter in Start, and each must be positive or the
        /// command cancels.
        /// </summary>
        [Browsable(false), Category("SavedIxnotia")]
        public int BridgeDrawingID { get; set; }
        [Browsable(false), Category("SavedIxnotia")]
        public int BridgeEntID { get; set; }
        [Browsable(false), Category("SavedIxnotia")]
        public int BridgeProductID { get; set; }
        protected virtual void DefineSteps()
        {
            // The filter restricts clicks to room entities.
            pick = new SelectionStep(this, BaseCommand.StatusTypes.Point,
                String.Format("{0} - Left-click to select room(s) that connects to the radio", StatusBarName),
                "Select");
            (pick as SelectionStep).CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.ROOM };

            repeat = new RepeatStep(
                pick, this,
                BaseCommand.StatusTypes.Point,
                "{0} - Left-click to select additional rooms",
                StatusBarName, 1);
            // Steps run in list order: the first pick, then the repeat step for further rooms.
            steps = new List<OperationStep>() { pick, repeat };
        }
        protected override void StepCompleted()
        {
            // The highlight is refreshed before the limit check, so the preview is current even
            // when Execute follows.
            HighlightAllLinkedInsertsWithLabel();
            // With the limit at 600, selecting the 600th distinct room triggers Execute here.
            if (MaxConnections > 0 && SelectedRooms.Count >= MaxConnections)
            {
                Execute();
            }
            else
            {
                // The format places StatusBarName ({1}) first and the room count ({0}) after it.
                pick.hint = repeat.hint = string.Format("{1} - {0} Room(s) selected, select more or right-click to finish - Press Control + left-click to deselect an object", SelectedRooms.Count(), StatusBarName);
            }
            OGdesigner.Draw();
        }
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click finishes the command whatever step is active.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                return Execute();
            else
                return base.HandleMouseUp(e);
        }

        protected void HighlightAllLinkedInsertsWithLabel()
        {
            // The lookup runs once per command instance, so links made after this point are not
            // reflected in the highlight.
            if (roomProducts == null)
                GetAllRoomProducts();
            OGdesigner.PreviewStartFrame();

            // Clearing first makes the highlight set replace the previous one rather than grow.
            OGdesigner.SelectedClear();

            OGdesigner.SelectedAdd(roomProducts.ToArray());
            OGdesigner.SelectedAdd(SelectedRooms.ToArray());
            OGdesigner.SelectedAdd(previousRooms.ToArray());

            OGdesigner.Draw();
        }

        protected void GetAllRoomProducts()
        {
            roomProducts = new List<ProductInsert>();
            previousRooms = new List<Entity>();
            List<int> nairIds = new List<int>();
            // Products are collected as IDs so that inserts below can be matched by ProductID.
            foreach (Product p in Project.Instance.ProductSchedule.GetNLightAirCompatible(true))
                nairIds.Add(p.ID);
            roomProducts = new List<ProductInsert>();
            foreach (DrawingEntity drawingEntity in Project.Instance.Connections.AirConnectionTree.GetRoomsOnAccesPoint(BridgeEntID, BridgeDrawingID))
            {
                // Linked rooms that belong to other drawings are skipped.
                if (drawingEntity.DrawingID == designer.DesignerID)
                {
                    Room r = designer.EntManager.GetEntity(drawingEntity.EntityID) as Room;
                    if (r != null)
                    {
                        previousRooms.Add(r);
                        List<ProductInsert> brms = designer.EntManager.GetRoomProducts(r);
                        if (brms != null)
                        {
                            foreach (ProductInsert pi in brms)
                            {
                                if (nairIds.Contains(pi.ProductID))
                                    roomProducts.Add(pi);
                            }
                        }
                    }
                }
            }

        }


        #region;Common methods
        public override void Start()
        {
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                char[] delimiterChars = { ',' };
                // Expects the fields in the order drawing ID, entity ID, product ID.
                string[] words = OptionalParameter.Split(delimiterChars);

                BridgeDrawingID = int.Parse(words[0]);
                BridgeEntID = int.Parse(words[1]);
                BridgeProductID = int.Parse(words[2]);

                HighlightAllLinkedInsertsWithLabel();
            }

            if (BridgeDrawingID <= 0 || BridgeEntID <= 0 || BridgeProductID <= 0)
            {
                Cancel();
                return;
            }
            Project.Instance.Connections.AirConnectionTree.RemoveNullsInLookup();
            // Rooms selected before the command started are connected right away, without changing
            // scene.
            if (SelectedRooms.Count > 0)
            {
                Execute();
                return;
            }
            priorScene = designer.ViewManager.ActiveView;
            sceneChanged = true;

            designer.ChangeScene(Scenes.nLightAir);

            // Calling StepCompleted before Begin shows the existing links and sets the hint before
            // the first click.
            currentStep = pick;
            StepCompleted();
            currentStep.Begin();
            RaiseCommandStatusChanged(default(StatusTypes), string.Format("{0} - Left-click to select Room(s) to connect contained nAir products to access point", StatusBarName));
        }

        public override void Cancel()
        {
            if (sceneChanged)
                designer.ChangeScene(priorScene);
            base.Cancel();
        }

        public override bool Execute()
        {
            // The scene is restored before any connection work, so a failure below still leaves
            // the prior view.
            if (sceneChanged)
                designer.ChangeScene(priorScene);
            undoRedo.CreateUndo(null);

            undoRedo.CreateUndo(null);

            //Removes preview connection
            OGdesigner.PreviewEnd();
            // Clears the preview highlight left by HighlightAllLinkedInsertsWithLabel.
            OGdesigner.SelectedClear();

            //Create our new conncetions from access point to products
            if (SelectedRooms.Count > 0)
            {
                try
                {
                    // A false result means only some connections were made, and is reported as a
                    // warning. Exceptions are reported as errors and do not stop the undo and redo
                    // steps that follow.
                    if(!Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(BridgeEntID, BridgeDrawingID, designer.DesignerID, SelectedRooms, ForceReparent, false, false))
                        designer.UI.ShowNotificationBar("Not all Connections could be made: Number of air devices would exceed maximum for radio", AppUIController.NotificationType.Warning, 0, true);
                }
                catch (Exception ex)
                {
                    designer.UI.ShowNotificationBar("Connection could not be made: " + ex.Message, AppUIController.NotificationType.Error, 0, true);
                }

                // Redo is created from the cleared list, so no entities stay selected afterwards.
                selectedEntities.Clear();

                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem(null);

                RaiseCommandStatusChanged(StatusTypes.Execute, String.Format("{0} - Made nlight air connection", StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Execute, String.Format("{0} - You must select 1 or more rooms", StatusBarName));
            }

            OGdesigner.Draw();
            // Flags the riser view for regeneration after any execution, including one with no
            // rooms.
            if (Project.Instance.RiserManager != null)
                Project.Instance.RiserManager.regenerationRequired = true;
            // Returns true on every path, including when no rooms were selected.
            return true;
        }

        #endregion
    }
}
