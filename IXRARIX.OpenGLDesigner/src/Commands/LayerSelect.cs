using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Tool to select objects based off their Layer, will select all objects on the Layer, does not care if you click an entity of the same type
    /// </summary>
    [DisplayName("Select Layer")]
    public class LayerSelect : baseOpenGLCommand
    {
        SelectionStep select;
        RepeatStep repeat;

        /// <summary>
        /// One entry is added for each click that selects something, so a layer clicked twice is
        /// counted twice in the result.
        /// </summary>
        List<int> layerIDs;

        public LayerSelect(OpenGLDesigner designer) : base(designer)
        {
            this._id = 38;
            this._name = "LayerSelect";
            this._shortcutKey = "zs";
            this.StatusBarName = "LAYER SELECT";
            this.showEndButton = true;
            DefineSteps();
            // Each click resolves to a whole layer, so chained selection is turned off.
            ChainSelection = false;
            layerIDs = new List<int>();
            this.Selected = new List<Entity>();
        }

        /// <summary>
        /// All entities gathered across clicks; used only to report the final count.
        /// </summary>
        List<Entity> Selected { get; set; }

        /// <summary>
        /// Defines all the step in this command
        /// </summary>
        void DefineSteps()
        {
            select = new SelectionStep(this, BaseCommand.StatusTypes.INSTRUCTION,
                    String.Format("{0} - Left-click objects to select other objects on that Layer", StatusBarName), "Select");
            // Only single clicks are allowed, because each pick identifies one layer.
            select.allowWindowSelect = false;
            repeat = new RepeatStep(select, this, BaseCommand.StatusTypes.INPUT,
                String.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint", 1);

            steps = new List<OperationStep>() { select, repeat };

        }

        /// <summary>
        /// Completes the acquire or select step by collecing required information and createing the moved entities
        /// </summary>
        protected override void StepCompleted()
        {
            //There have been some selections
            if (selectedEntities.Count > 0)
            {
                // assuming all the selected entities are on the same Layer
                Entity[] entities = OGdesigner.EntManager.GetEntitiesByLayer(selectedEntities.First().Layer, false);
                // A layer with no entities adds nothing to the selection, but its ID is still
                // recorded below.
                if (entities != null && entities.Count() > 0)
                {
                    OGdesigner.PropertyPanel.SetEntityProperties(entities);
                    OGdesigner.SelectedAdd(entities);
                    OGdesigner.Draw();

                    // show all entities with selected layer
                    Selected.AddRange(entities);
                    // also update the selection on layer manager
                    OGdesigner.LayersPanel.SelectLayer(selectedEntities.First().Layer);
                }
                //Add the Layer that was selected to the list
                layerIDs.Add(selectedEntities.First().Layer);
            
                //Update the repeat hit
                repeat.hint =  String.Format("{0} - Select more or right-click to complete - Press Control + left-click to deselect an object", StatusBarName);

                // Emptied after each pick so the next click is treated on its own.
                selectedEntities.Clear();
            }
        }
        

        /// <summary>
        /// Recieves mouse events required by the command
        /// </summary>
        /// <param name="e"></param>
        /// <returns>Indicates if event was handled</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                //We are done
                Execute();
            }

            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Starts the command
        /// </summary>
        public override void Start()
        {
            // Entities selected before the command starts count as the first pick.
            if (selectedEntities.Count > 0)
            {
                // if entities are selected then handle them
                StepCompleted();
            }
            ///Start the command
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// The execution method when the command is used
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Clears the selection highlight when finishing; the count reported is taken from
            // Selected, which is not cleared here.
            OGdesigner.PropertyPanel.SetEntityProperties(null);
            OGdesigner.SelectedClear();
            OGdesigner.Draw();

            //Report the results of the selection
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, String.Format("{2} - Selected {0} object(s) on {1} Layer(s)", Selected.Count(), layerIDs.Count(), StatusBarName));

            return true;
        }
    }
}
