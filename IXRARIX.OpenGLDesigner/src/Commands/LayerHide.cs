/*
 * Hides whole layers by letting the user click one object on each. Each completed pick takes the
 * layer of the first selected entity and highlights every entity on that layer. It stores the
 * layer ID and those entities in LayerIDs and Hidden, then clears the selection for the next pick.
 * Right-click runs Execute, which removes the collected entities from the scene and sets each
 * collected layer to Hidden in the layers panel. Undo and redo snapshots of Hidden are taken
 * around that work.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Hide Layer")]
    public class LayerHide : baseOpenGLCommand
    {
        SelectionStep select;
        RepeatStep repeat;
        /// <summary>
        /// Not deduplicated: picking two objects on the same layer stores its ID twice, and Hidden
        /// receives that layer's entities twice.
        /// </summary>
        private List<int> LayerIDs { get; set; }
        private List<Entity> Hidden { get; set; }

        public LayerHide(OpenGLDesigner designer) : base(designer)
        {
            _id = 37;
            _name = "LayerHide";
            _shortcutKey = "zs";
            StatusBarName = "LAYER HIDE";
            showEndButton = true;
            DefineSteps();

            LayerIDs = new List<int>();
            Hidden = new List<Entity>();
        }

        private void DefineSteps()
        {
            select = new SelectionStep(this, StatusTypes.Input, $"{StatusBarName} - Left-click objects to hide their Layer", "Select");
            // Window selection is turned off for this step.
            select.allowWindowSelect = false;
            // selectionCount is read once here; StepCompleted later replaces this hint.
            repeat = new RepeatStep(select, this, StatusTypes.InputKeyboard, $"{StatusBarName} - {selectionCount} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", "GetBasepoint", 1);

            steps = new List<OperationStep>() { select, repeat };
        }

        protected override void StepCompleted()
        {
            if (selectedEntities.Count > 0)
            {
                // Only the first selected entity decides the layer; other entities selected in the
                // same step add nothing.
                Entity[] ents = OGdesigner.EntManager.GetEntitiesByLayer(selectedEntities.First().Layer);
                // The layer ID is recorded even when the layer lookup returns null or nothing.
                LayerIDs.Add(selectedEntities.First().Layer);

                if (ents != null && ents.Count() > 0)
                {
                    OGdesigner.SelectedAdd(ents);
                    OGdesigner.Draw();
                    Hidden.AddRange(ents);
                }

                repeat.hint = $"{StatusBarName} - Select more objects or right-click to complete - Press Control + left-click to deselect an object";
                // Clearing means the next completion sees only the newest pick.
                selectedEntities.Clear();
            }
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        public override void Start()
        {
            // Entities selected before the command started are handled as a first pick.
            if (selectedEntities.Count > 0)
            {
                StepCompleted();
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override bool Execute()
        {
            if (selectedEntities != null)
            {
                undoRedo.CreateUndo(Hidden);

                OGdesigner.PreviewEnd();
                OGdesigner.SelectedClear();

                OGdesigner.SceneRemove(Hidden);
                foreach (int i in LayerIDs)
                {
                    OGdesigner.LayersPanel.ChangeLayerState(i, Layer.Modes.Hidden);
                }

                undoRedo.CreateRedo(Hidden);

                CreateUndoItem();
                OGdesigner.Draw();
            }
            // The count is LayerIDs.Count, so repeated picks on one layer count each time.
            RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Hid {LayerIDs.Count()} Layer(s)");
            return true;
        }
    }
}
