/*
 * Removes every line break from the selected splines. Entities chosen through the select and
 * repeat steps are re-highlighted after each step. A right-click, or starting the command with
 * entities already selected, runs Execute. Execute keeps only the Spline entities, sets their
 * Breaks to null between an undo and a redo snapshot, and re-adds them to the scene so the change
 * is drawn.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Line Break Reset")]
    public class SplineBreakReset : baseOpenGLCommand
    {
        SelectionStep select;
        RepeatStep repeat;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplineBreakReset" /> class.
        /// </summary>
        /// <param name="designer">The designer.</param>
        public SplineBreakReset(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 5;
            _name = "SplineBreakReset";
            _shortcutKey = "se";
            StatusBarName = "SPLINE BREAK RESET";
            showEndButton = true;
            DefineSteps();
        }

        /// <summary>
        /// Defines the operations/Steps to complete the command.
        /// </summary>
        private void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.Command, string.Format("{0} - Left-click to select Spline or right-click to complete", StatusBarName), "Select");
            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.Tip, string.Format("{0} - Left-click to select more or right-click to complete", StatusBarName), "GetBasepoint", 1);
            steps = new List<IXRARIX.BaseDesigner.Commands.OperationStep>() { select, repeat };
        }

        /// <summary>
        /// Steps the completed.
        /// </summary>
        protected override void StepCompleted()
        {
            // Re-highlights the whole selection after each pick and updates both hints with the
            // current count.
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
            OGdesigner.Draw();
            select.hint = repeat.hint = string.Format("{1} - {0} Selected, select more or right-click to complete", selectedEntities.Count(), StatusBarName);
        }

        /// <summary>
        /// Handles the mouse up.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <returns>bool.</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click applies the reset immediately rather than advancing a step; the method
            // then returns false.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
                stepID = 2;
            }
            else
            {
                return base.HandleMouseUp(e);
            }
            return false;
        }

        /// <summary>
        /// Starts the command.
        /// </summary>
        public override void Start()
        {
            // A preselection is processed at once, before the first step begins.
            if (selectedEntities.Count() > 0)
            {
                Execute();
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// Reset the command.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
        }

        /// <summary>
        /// Applies the command logic for the specified entities
        /// </summary>
        public override bool Execute()
        {
            OGdesigner.SelectedClear();
            if (selectedEntities.Count > 0)
            {
                // Non-spline entities are filtered out here. The selection is then cleared and, if
                // any splines remain, replaced by only those splines, so the undo snapshot and
                // scene updates cover them alone.
                List<Spline> spls = new List<Spline>();
                foreach (var item in selectedEntities)
                {
                    if (item is Spline)
                    {
                        spls.Add(item as Spline);
                    }
                }
                selectedEntities.Clear();
                if (spls.Count > 0)
                {
                    selectedEntities = spls.ToHashSet<Entity>();
                    undoRedo.CreateUndo(selectedEntities);
                    OGdesigner.SceneRemove(selectedEntities);

                    foreach (var spl in spls)
                    {
                        // Setting Breaks to null, rather than emptying the list, restores the
                        // state that SplineBreak treats as having no breaks and recreates on first
                        // use.
                        spl.Breaks = null;
                    }

                    undoRedo.CreateRedo(selectedEntities);
                    CreateUndoItem(null);
                    OGdesigner.SceneAdd(spls.ToArray(), true);

                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Command, string.Format("{0} - Spline Breaks removed", StatusBarName));
                }
                else
                {
                    // Reached when the selection held no splines; nothing is changed.
                    RaiseCommandStatusChanged(BaseCommand.StatusTypes.Command, string.Format("{0} - Command Canceled", StatusBarName));
                }
            }
            else
            {
                // Reached when the selection is empty; the same message is shown and nothing is
                // changed.
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Command, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();
            return true;
        }
    }
}
