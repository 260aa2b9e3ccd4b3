/*
 * Lets the user pick whole entities in the OpenGL designer and merges them into one group through
 * the entity manager, with undo and redo recorded around the change. Picking runs as a selection
 * step followed by a repeat step that returns to it. After each step the selection is
 * de-duplicated and highlighted, and the hint's count is refreshed. A right mouse-up ends picking
 * and runs Execute, and Start skips picking when entities are already selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using static IXRARIX.BaseDesigner.Commands.Shortcut;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using IXRARIX.ProductSelection;


namespace IXRARIX.OpenGLDesigner.Commands
{
    public class Group : baseOpenGLCommand
    {
        private SelectionStep pick;
        private RepeatStep repeat;
        public bool SetProperties = true;        

        public Group(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 3;
            _name = "Group";
            _shortcutKey = "g";
            StatusBarName = "GROUP";
            showEndButton = true;

            DefineSteps();
        }

        private void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.RegularInput, string.Format("{0} - Left-click to select objects", StatusBarName), "Select");
            // The repeat step loops back to pick. Its hint is formatted here once, with the count
            // at construction time, and StepCompleted replaces it after each step.
            repeat = new RepeatStep(pick, this, StatusTypes.RegularInput, string.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep>() { pick, repeat };
        }


        protected override void StepCompleted()
        {
            //Different than many commands because this uses whole entities, not entity vertices
            IEnumerable<Entity> filteredList = selectedEntities.Distinct();
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(filteredList.ToArray());

            OGdesigner.Draw();

            pick.windowSelection = false;
            pick.hint = repeat.hint = string.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectedEntities.Count(), StatusBarName);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Right-click runs Execute and returns false without calling the base handler; every
            // other button goes to the base command.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            else
                return base.HandleMouseUp(e);

            return false;
        }

        public override void Start()
        {
            // When a selection already exists, the group is made at once and no steps begin.
            if (selectionCount > 0)
            {
                Execute();
                return;
            }
            RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{1} - {0} object(s) selected, Right-click to Erase", selectionCount, StatusBarName));
            OGdesigner.SelectedClear();
            currentStep = pick;
            // With an empty selection, this clears the highlight and resets the hint before the
            // first step begins.
            StepCompleted();
            currentStep.Begin();
            pick.hint = repeat.hint = string.Format("{1} - {0} object(s) selected, Right-click to Erase", selectedEntities.Count(), StatusBarName);
        }

        public override void Cancel()
        {
            selectedEntities.Clear();
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
        
            base.Cancel();
        }

        public override bool Execute()
        {
            if (selectedEntities != null)
            {
                // Undo is captured before MakeGroup and redo after it, so the pair brackets
                // exactly the grouping. Only a null list is skipped, and true is returned either
                // way.
                undoRedo.CreateUndo(null);
                designer.EntManager.MakeGroup(selectedEntities.ToArray());
                undoRedo.CreateRedo(null);
                
                CreateUndoItem(null);
                RaiseCommandStatusChanged(StatusTypes.ClickInput, string.Format("{1} - {0}", selectionCount, StatusBarName));
            }
            return true;
        }        
    }
}
