/*
 * Trims objects against closed boundary shapes in two phases. The first two steps collect
 * boundaries. Right-click in the select step stores them in BoundaryEnts and jumps to the modify
 * step. Right-click there stores the picked objects, minus any boundaries, in EntsToTrim and runs
 * Execute. Execute turns the boundaries into closed polylines through ToPolyLine and
 * CreateBoundary, and calls DoTrimClipper on each object. It then removes the originals from the
 * entity manager and scene, puts EditedEnts into the scene, and brackets the change with undo and
 * redo snapshots.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.SidePanels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    partial class Trim : baseOpenGLCommand
    {
        SelectionStep select;
        RepeatStep repeatSelect;

        SelectionStep modify;
        RepeatStep repeatTrim;

        /// <summary>
        /// Copied from the selection when the boundary phase ends and read again in the modify
        /// phase and in CreateBoundary.
        /// </summary>
        List<Entity> BoundaryEnts;
        /// <summary>
        /// Rebuilt on every Execute and holds only closed shapes.
        /// </summary>
        List<Polyline> BoundaryLines;
        /// <summary>
        /// Created once in the constructor; Execute adds it to the scene and hands it to redo.
        /// </summary>
        List<Entity> EditedEnts;

        /// <summary>
        /// Objects picked in the modify phase, excluding any that are also boundaries.
        /// </summary>
        List<Entity> EntsToTrim;

        public Trim(OpenGLDesigner designer) : base(designer)
        {
            _id = 19;
            _name = "Trim";
            _shortcutKey = "kk";
            StatusBarName = "TRIM";
            showEndButton = true;
            DefineSteps();
            EditedEnts = new List<Entity>();
        }

        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Input, $"{StatusBarName} - Left-click to select boundary", "Select");
            repeatSelect = new RepeatStep(select, this, StatusTypes.InputKeyboard, $"{StatusBarName} - {selectionCount} object(s) selected, select more or right-click to continue - Press Control + left-click to deselect an object", "GetBasepoint", 1);

            modify = new SelectionStep(this, StatusTypes.Input, $"{StatusBarName} - Left-click to select object to trim", "Select");
            repeatTrim = new RepeatStep(modify, this, StatusTypes.InputKeyboard, $"{StatusBarName} - {selectionCount} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", "GetBasepoint", 1);

            // Indices matter: HandleMouseUp jumps straight to index 2, which is modify.
            steps = new List<OperationStep>() { select, repeatSelect, modify, repeatTrim };
        }

        protected override void StepCompleted()
        {
            OGdesigner.SelectedClear();
            // Clears and re-adds so the highlight mirrors the current selection exactly.
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();
            repeatSelect.hint = $"{StatusBarName} - {selectedEntities.Count()} object(s) selected, select more or right-click to continue - Press Control + left-click to deselect an object";
            repeatTrim.hint = $"{StatusBarName} - {selectedEntities.Count()} object(s) selected, select more or right-click to complete - Press Control left-click to deselect an object";
        }

        #region trim
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // The boundary transition fires only while currentStep is the select step itself.
            if (currentStep == select && e.Button == MouseButtons.Right)//move to modify step
            {
                if (selectedEntities.Count > 0)
                {
                    BoundaryEnts = new List<Entity>();
                    BoundaryEnts.AddRange(selectedEntities);
                }
                else
                {
                    // With no boundary picked the command is cancelled and the step does not
                    // advance.
                    Cancel();
                    return false;
                }
                stepID = 2;
                currentStep = steps[stepID];
                // Cleared so the boundary picks do not carry over as trim targets.
                selectedEntities.Clear();
                currentStep.Begin();
                return true;
            }
            else if (currentStep == modify && e.Button == MouseButtons.Right)
            {
                if (selectedEntities.Count > 0)
                {
                    EntsToTrim = new List<Entity>();
                    EntsToTrim.AddRange(selectedEntities);
                    // A boundary picked again as a target is dropped. With boundary A and targets
                    // A and B, only B is trimmed.
                    foreach (Entity ent in BoundaryEnts)
                    {
                        EntsToTrim.Remove(ent);
                    }
                    Execute();
                }
                else
                {
                    // An empty target selection cancels without trimming.
                    Cancel();
                }
            }
            else
            {
                return base.HandleMouseUp(e);
            }

            return false;//End Operation Normally
        }

        /// <summary>
        /// this converts entities to polyline selectables; none of the other types are currently
        /// orderable so I have to do this
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        Polyline ToPolyLine(Entity ent)
        {
            // Converted polylines keep the entity's ID.
            if (ent != null)
            {
                if (ent is Arc)//reverse creation 
                {
                    Arc arc = (Arc)ent;
                    Polyline fromArc = new Polyline(ent.ID, arc.GetVertices());
                    // The arc becomes closed only when its first and last vertices compare equal,
                    // so a partial arc stays open.
                    if (fromArc.Vertices.First() == fromArc.Vertices.Last())
                    {
                        fromArc.Closed = true;
                    }
                    return fromArc;
                }
                else if (ent is IXRARIX.BaseDesigner.Drawing.Rectangle)
                {
                    IXRARIX.BaseDesigner.Drawing.Rectangle rect = (IXRARIX.BaseDesigner.Drawing.Rectangle)ent;
                    Polyline line = new Polyline(ent.ID, rect.GetVertices());
                    // Rectangles are always treated as closed.
                    line.Closed = true;
                    return line;
                }
                // Any other type is returned as a polyline; a non-polyline entity yields null
                // here.
                return ent as Polyline;
            }
            return null;
        }

        /// <summary>
        /// this is so I do not have to pass around the UI for boundary selection
        /// </summary>
        void CreateBoundary()
        {
            BoundaryLines = new List<Polyline>();
            for (int i = 0; i < BoundaryEnts.Count(); i++)
            {
                Polyline line = ToPolyLine(BoundaryEnts[i]);
                // Open shapes are dropped: with an open arc and a rectangle as boundaries, only
                // the rectangle is used.
                if (line != null && line.Closed)
                {
                    BoundaryLines.Add(line);
                }
            }
        }

        public override void Start()
        {
            // Resumes at whatever stepID currently holds.
            currentStep = steps[stepID];
            currentStep.Begin();
            selectedEntities.Clear();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();
            selectedEntities.Clear();

            // The undo snapshot holds the original targets before any edit.
            undoRedo.CreateUndo(EntsToTrim);

            // Built here rather than when boundaries are picked, so ToPolyLine runs only when
            // trimming happens.
            CreateBoundary();

            if (BoundaryLines.Count > 0)
            {
                foreach (Entity ent in EntsToTrim)
                {
                    DoTrimClipper(ent, false);
                }
                // RemoveEntities takes the originals out of the entity manager, and whatever it
                // returns leaves the scene.
                OGdesigner.SceneRemove(designer.EntManager.RemoveEntities(EntsToTrim));//remove old ents
                OGdesigner.SceneRemove(EditedEnts);
                OGdesigner.SceneAdd(EditedEnts);

                undoRedo.CreateRedo(EditedEnts);

                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format($"{StatusBarName} - Command Finished"));
            }
            else
            {
                // With no closed boundary, nothing is trimmed and no undo item is created.
                RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Command Canceled");
            }
            OGdesigner.Draw();

            return true;
        }
        #endregion
    }
}
