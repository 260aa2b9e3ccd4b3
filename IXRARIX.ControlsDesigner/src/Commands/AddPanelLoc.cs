/*
 * Places panel location markers by left-click, one after another, until a right-click ends the
 * command. A basepoint step comes first and is followed by a repeat step. Each completed step adds
 * a PanelLoc at the clicked X and Y with Z set to zero, records it in created, and adds its
 * location as a snap reference. Mouse movement redraws one reusable preview marker at the picked
 * point. Right-click calls Execute, which records everything placed as one undo item. Cancel
 * instead removes every created entity from both the entity manager and the scene.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using ICollection = System.Collections.ICollection;

namespace IXRARIX.ControlsDesigner.Commands
{
    internal class AddPanelLoc : baseOpenGLCommand
    {
        /// <summary>
        /// Shared by the first step and its repeater. Its ReferencePoints list grows with every
        /// placed location and feeds the snapping in HandleMouseMove.
        /// </summary>
        BasepointStep basepoint;
        RepeatStep repeat;
        PanelLoc previewPoint;
        /// <summary>
        /// Entities placed since the last Execute or Cancel. Both of those empty it, so the next
        /// batch starts fresh.
        /// </summary>
        List<Entity> created = new List<Entity>();

        public AddPanelLoc(BaseDesigner.LayoutDesigner designer)
            : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 26;
            _name = "AddPanelLoc";
            _shortcutKey = "";
            StatusBarName = "Add Panel Location";
            CanBeRepeatedWithRightClick = true;
            DefineSteps();
        }
        private void DefineSteps()
        {
            basepoint = new BasepointStep(this, BaseCommand.StatusTypes.Info, String.Format("{0} - Left-click to place Panel Location", StatusBarName), "GetBasepoint");
            repeat = new RepeatStep(basepoint, this, BaseCommand.StatusTypes.Info, String.Format("{0} - Left-click to place additional Panel Locations or right-click to complete", StatusBarName), "GetBasepoint", 1);
            steps = new List<BaseDesigner.Commands.OperationStep>() { basepoint, repeat };
        }

        public AddPanelLoc()
            : base()
        {
        }

        public override void Start()
        {
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Start, String.Format("{0} - Command Started", StatusBarName));
            OGdesigner.Focus();
            designer.PropertyPanel.SetCommandProperties(this);
            currentStep = basepoint;
            currentStep.Begin();
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            { return true; }//disable backspace behavior;
            return base.HandleKeyDown(e);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) //end this command
            {
                // Right-click is not passed to the base handling; it commits the placed locations
                // instead.
                return Execute();
            }
            else
            {
                return base.HandleMouseUp(e);
            }
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            // The old preview is deleted by its ID before a new preview frame starts, so only one
            // marker follows the cursor.
            if (previewPoint != null) { OGdesigner.PreviewDelete(previewPoint.ID); }

            OGdesigner.PreviewStartFrame();
            // The extra-point list is empty. Snap candidates come only from the locations already
            // placed in ReferencePoints.
            OpenGLDesigner.OpenGLDesigner.PickPointData pickData = OGdesigner.PickGetPointData(e.X, e.Y, basepoint.ReferencePoints, null, new List<Vector3>());
            PickPointDisplay(pickData);
            // This must run before Basepoint is set, because previewPoint is null on the first
            // move and again after Execute or Cancel reset it.
            CreatePreviewEntities();
            previewPoint.Basepoint = pickData.Point;
            OGdesigner.PreviewAdd(previewPoint);
            OGdesigner.Draw();
            return true;
        }

        public override void CreatePreviewEntities()
        {
            if (previewPoint == null)
            {
                previewPoint = new PanelLoc(OGdesigner.PreviewId(), new Vector3());
                previewPoint.Color = previewColor;
                previewEntities = new Entity[] { previewPoint };
            }
        }

        protected override void StepCompleted()
        {
            // Z is dropped. For example, a pick at (5, 3, 2) gives a panel location at (5, 3, 0).
            PanelLoc panelLocation = designer.EntManager.AddPanelLocation(new Vector3(basepoint.Location.X, basepoint.Location.Y, 0));
            created.Add(panelLocation);
            OGdesigner.SceneAdd(new Entity[] { panelLocation }, true);
            OGdesigner.Draw();
            // Registering the location as a reference lets later picks snap to panel locations
            // already placed.
            basepoint.ReferencePoints.Add(basepoint.Location);
        }

        public override void Cancel()
        {
            designer.EntManager.RemoveEntities(created);
            OGdesigner.SceneRemove(created);
            created = new List<Entity>();
            previewPoint = null;
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            base.Cancel();
        }

        public override bool Execute()
        {
            // An undo item is recorded only when something was placed, so a right-click with no
            // placements leaves the history as it is. The undo state is null and the redo state is
            // the created list.
            if (created.Count > 0)
            {
                undoRedo.CreateUndo(null);
                undoRedo.CreateRedo(created);
                CreateUndoItem();
            }
            int cnt = created.Count;
            // Resetting created and previewPoint lets the same command instance place a new batch.
            created = new List<Entity>();
            previewPoint = null;
            basepoint.SetCursorFromFile("gray.cur");
            OGdesigner.PreviewEnd();
            OGdesigner.Draw();
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Message, String.Format("Added {0} panel locations", cnt));
            return true;
        }
    }
}
