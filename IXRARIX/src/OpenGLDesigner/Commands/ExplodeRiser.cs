/*
 * Implements an interactive explode command that turns selected riser page items, detail notes and
 * plain block inserts into their component entities. The user picks objects through a pick step
 * and a repeat step. A right-click, or starting with a selection already made, calls Execute.
 * Execute runs three explode helpers in a fixed order. Each helper takes its originals out of the
 * scene and returns the new entities. Those entities are then added in one batch with undo and
 * redo records, and the shared explodeCount field feeds the final status message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner.Properties;
using IXRARIX.PrintPageDesigner.Commands;
using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class ExplodeRiser : basePrintCommand
    {
        /// <summary>
        /// The first selection step, which is also the step the command starts on.
        /// </summary>
        private SelectionStep pick;
        /// <summary>
        /// Wraps the pick step so that selection can go on until a right-click.
        /// </summary>
        private RepeatStep repeat;
        /// <summary>
        /// Running total of exploded objects. Every explode helper adds to it, and Execute reports
        /// it in the final hint.
        /// </summary>
        private int explodeCount = 0;

        public ExplodeRiser(PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = 9;
            _name = "ExplodeRiser";
            _shortcutKey = "";
            _canOverride = true;
            StatusBarName = "EXPLODE";
            DefineSteps();
            ChainSelection = true;
        }

        private void DefineSteps()
        {
            pick = new SelectionStep(this,
                                     BaseCommand.StatusTypes.Prompt,
                                     string.Format("{0} - Left-click to select a Riser or Detail to explode", StatusBarName),
                                     "Select");

            // Selection is not limited by the global or layer filters.
            pick.UseGlobalFilters = false;
            pick.UseLayerFilters = false;

            repeat = new RepeatStep(pick,this,BaseCommand.StatusTypes.Prompt,
                                   string.Format("{0} - Select more Risers to explode or right-click to complete - Press Control + left-click to deselect an object", StatusBarName),
                                   "GetBasepoint", 1);

            steps = new List<OperationStep>()

            {
                pick,
                repeat
            };
            currentStep = pick;
        }

        protected override void StepCompleted()
        {
            // Argument {1} is the status name and {0} is the count. With three entities selected,
            // the hint reads "EXPLODE - 3 selected: select more ...".
            pick.hint = repeat.hint = string.Format("{1} - {0} selected: select more or right-click to complete - Press Control + left-click to deselect an object", selectedEntities.Count(),StatusBarName);

            // Clears and then re-adds the selection, so the highlight in the designer matches
            // selectedEntities.
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(selectedEntities);
        }

        public override void Start()
        {
            // If objects were selected before the command started, the steps are skipped and the
            // explode runs at once.
            if (selectedEntities.Count() > 0)
            {
                Execute();
                return;
            }
            base.Start();
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Execute runs before the base handler, so a right-click first completes the
                // explode.
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        public override bool Execute()
        {
            // Ends any preview before the scene is changed.
            OGdesigner.PreviewEnd();
            if (!(designer is PrintPageDesigner.PrintDesigner)) return false;
            // Records the undo state before any original is removed from the scene.
            undoRedo.CreateUndo(null);
            
            List<Entity> blocksToAdd = new List<Entity>();

            //explode selected Risers
            blocksToAdd.AddRange(ExplodeRisers());
            //explode selected Details
            blocksToAdd.AddRange(ExplodeDetails());
            // explode blockinserts 
             blocksToAdd.AddRange(ExplodeBlocks());
            // If nothing produced entities, nothing is added and the command reports that it was
            // cancelled.
            if (blocksToAdd.Count > 0)
            {
                var systemLayer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Model);
                if (systemLayer != null)
                {
                    // A hidden or locked Model layer is switched to Editable, because the exploded
                    // entities are placed on that layer.
                    if (systemLayer.Mode == Layer.Modes.Hidden || systemLayer.Mode == Layer.Modes.Locked)
                    {
                        systemLayer.Mode = Layer.Modes.Editable;
                    }
                }

                designer.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                //Force a refresh to view less override
                OGdesigner.ViewManager.OverrideLayerMgr(designer.EntManager.Layers);

                // The redo record holds the new entities, and it is created before they are added
                // to the scene.
                undoRedo.CreateRedo(blocksToAdd);
                CreateUndoItem(null);
                OGdesigner.SceneAdd(blocksToAdd, true);
                OGdesigner.Draw();
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Hint, string.Format("{1} - {0}  Exploded", explodeCount, StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Hint, string.Format("{0} - Command Canceled", StatusBarName));
            }

            return true;
        }
        /// <summary>
        /// Explodes the two riser page item types in turn. Each original's DrawData is removed from
        /// the scene before its parts are collected.
        /// </summary>
        private List<Entity> ExplodeRisers()
        {
            List<RiserPageItem> selectedRisers = GetItemFromSelected<RiserPageItem>();

            List<Entity> blocksToAdd = new List<Entity>();

            foreach (RiserPageItem p in selectedRisers)
            {
                //Remove original from scene by referential comparison
                OGdesigner.SceneRemove(p.DrawData);
                blocksToAdd.AddRange(p.Explode());
                explodeCount++;
            }

            List<Riser2PageItem> selectedRisers2 = GetItemFromSelected<Riser2PageItem>();
            foreach (Riser2PageItem p in selectedRisers2)
            {
                //Remove original from scene by referential comparison
                OGdesigner.SceneRemove(p.DrawData);
                blocksToAdd.AddRange(p.Explode());
                explodeCount++;
            }

            return blocksToAdd;
        }
        /// <summary>
        /// Works the same way as ExplodeRisers, but for detail note page items.
        /// </summary>
        private List<Entity> ExplodeDetails()
        {
            List<DWGNotePageItem> selectedDetails = GetItemFromSelected<DWGNotePageItem>();
            List<Entity> blocksToAdd = new List<Entity>();
            foreach (DWGNotePageItem p in selectedDetails)
            {
                OGdesigner.SceneRemove(p.DrawData);
                blocksToAdd.AddRange(p.Explode());
                explodeCount++;
            }
            return blocksToAdd;
        }
        /// <summary>
        /// Runs last, after the page-item helpers have removed their block instances from
        /// selectedEntities.
        /// </summary>
        private List<Entity> ExplodeBlocks()
        {
            List<BlockInsert> selectedInserts = GetInsertSelected();
            List<Entity> blocksToAdd = new List<Entity>();
            // All collected inserts are removed from the scene in one call.
            OGdesigner.SceneRemove(selectedInserts.ToArray());
            foreach (BlockInsert insert in selectedInserts)
            {
             
                // Only inserts that have a BlockReference add entities and are counted.
                if (insert.BlockReference != null)
                {
                    // The parts are placed on the Model system layer's ID and use the insert's
                    // basepoint and ShapeScale.
                    blocksToAdd.AddRange(PrintDesigner.EntManager.ExplodeBlockDefinition(insert.BlockReference, insert, insert.Basepoint,
                                                                                    false,
                                                                                    PrintDesigner.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Model).ID,
                                                                                    insert.ShapeScale));
                    explodeCount++;
                } 
            }
            return blocksToAdd;
        }
        /// <summary>
        /// Gets the RiserPageItem(or the derived) from the selectedEntities.
        /// </summary>
        /// <typeparam name="T">RiserPageItem or the derived</typeparam>
        public List<T> GetItemFromSelected<T>() where T : BaseDrawingItem
        {
            if (selectedEntities == null)
                return new List<T>();
            List<T> items = new List<T>();

            // Scans every page item and keeps those whose BlockInstance is in the selection. Each
            // match is removed from selectedEntities, so later helpers do not see it again.
            foreach (BasePageItem itm in PrintDesigner.PageItems.ItemList)
            {
                if (itm is T && (itm as T).BlockInstance != null)
                    if (selectedEntities.Contains((itm as T).BlockInstance))
                    {
                        items.Add(itm as T);
                        selectedEntities.Remove((itm as T).BlockInstance);
                    }
            }
            return items;
        }
       
        /// <summary>
        /// Collects the selected BlockInsert entities that do not belong to any page item.
        /// </summary>
        public List<BlockInsert> GetInsertSelected()
        {
            if (selectedEntities == null)
                return new List<BlockInsert>();
            List<BlockInsert> items = new List<BlockInsert>();
            foreach (Entity p in selectedEntities)
            {
                if (p is BlockInsert && PrintDesigner.PageItems.GetPageItemFromEntities(p) == null)
                    items.Add(p as BlockInsert);
            }
            return items;
        }
    }
}
