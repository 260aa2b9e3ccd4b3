/*
 * Sets one label height for every product in the current designer and rebuilds what it draws.
 * Start seeds TextHeight from the entity manager's ProductLabelHeight, and the single input step
 * lets the user edit it. Execute then runs on a right mouse release. It writes the height back to
 * the manager and to each product attribute, and re-places labels for attributes other than
 * "Label". It flags each product for a symbol refresh, merges the refresh, connection-sync and
 * sensor-pattern changes, and swaps those entities in the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.CADImportExport;
using IXRARIX.Common;
using System.ComponentModel;
using IXRARIX.Project;


namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Change Label Size")]
    public class ChangeLabelSize : baseOpenGLCommand
    {
        protected InputStep input;
        /// <summary>
        /// Backing store for TextHeight, kept as float because attribute heights are assigned from
        /// it.
        /// </summary>
        private float textHeight;

        public ChangeLabelSize(OpenGLDesigner designer) : base(designer)
        {
            _id = 34;
            this._name = "ChangeLabelSize";
            this._shortcutKey = "tl";
            this.CanBeRepeatedWithRightClick = false;
            this.StatusBarName = "CHANGE LABEL SIZE";
            DefineSteps();
        }

        /// <summary>
        /// Only positive input is kept: setting 2.5 stores 2.5f, while 0 or -1 leaves the previous
        /// height unchanged.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Label Height")]
        [Description("In world units")]
        public double TextHeight
        {
            get { return textHeight; }
            set { if (value > 0) textHeight = (float)value; }
        }



        /// <summary>
        /// Defines all the step in this command
        /// </summary>
        protected virtual void DefineSteps()
        {
            // One input step is the whole command, so there is no further step to advance to.
            input = new InputStep(this, BaseCommand.StatusTypes.INPUT, String.Format("{0} - Enter Label Height", this.StatusBarName), "Input");
            steps = new List<OperationStep>() { input };
        }

        /// <summary>
        /// Recieves mouse events required by the command
        /// </summary>
        /// <param name="e"></param>
        /// <returns>Indicates if event was handled</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right release applies the height at once, whatever the input step has reached.
            if (e.Button == MouseButtons.Right)
            {
                this.Execute();
            }
            return base.HandleMouseClick(e);
        }

        /// <summary>
        /// Starts the command
        /// </summary>
        public override void Start()
        {
            // Seeds the editable height from the current value so the input starts from the
            // existing setting.
            TextHeight = designer.EntManager.ProductLabelHeight;

            ///Start the command
            this.currentStep = this.steps[this.stepID];
            this.currentStep.Begin();

            //Set Status bar message
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.INSTRUCTION, String.Format("{0} - Command Started", this.StatusBarName));
        }



        /// <summary>
        /// The execution method when the command is used
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // The manager value is written first and each attribute below reads it back, so all
            // products end up with the same height.
            designer.EntManager.ProductLabelHeight = textHeight;

            foreach (ProductInsert p in designer.EntManager.Products) {

                foreach (KeyValuePair<string, BlockAttribute> a in p.Attributes) {
                    a.Value.TextHeight =
                        designer.EntManager.ProductLabelHeight;

                    // Attributes labelled "Label" only get the new height; every other attribute
                    // also has its location recomputed from the product's block definition.
                    if (!a.Value.Label.Equals("Label")) {
                        p.ResetLableLocation(a.Key, a.Value.Alignment,
                            a.Value.Label == "Label" ?
                                designer.EntManager.SensorPatternMgr.GetProductBlockForCenteringLabel(p.ProductID) :
                                    designer.EntManager.SensorPatternMgr.GetProductBlockDef(p.ProductID));
                    }
                }
                // CheckProductsForRefreshFlag picks up this flag below and reports these products
                // as modified.
                p.refreshSymbol = true;
            }

            // The modified products from the refresh drive the pattern update, and the connection
            // sync and pattern changes are folded into one change set.
            EntityChanges insertChanges = designer.EntManager.CheckProductsForRefreshFlag();
            EntityChanges addChanges = Project.Project.Instance.Connections.SyncBridgeTags(designer.DesignerID);
            EntityChanges patternChanges = designer.EntManager.SensorPatternMgr.UpdatePatterns(insertChanges.Modified, false);
            insertChanges.Combine(addChanges);
            insertChanges.Combine(patternChanges);

            OGdesigner.SceneRemove(insertChanges.CombinedRemovedModified);     // need to remove the changes from scene so they dont get duplicated
            OGdesigner.SceneAdd(insertChanges.CombinedModifiedAdded, true);

            OGdesigner.Draw();
            // The selection is dropped after the change so a later command does not start from a
            // stale selection.
            selectedEntities.Clear();
            this.RaiseCommandStatusChanged(BaseCommand.StatusTypes.SUCCESS, String.Format("{1} - Set Label Height to {0}", textHeight, this.StatusBarName));
            return true;
        }
    }
}
