/*
 * Shows the next non-empty background layer inside the PDF group and hides the others. Start runs
 * Execute directly. Execute moves legacy layers into the group when it is missing or has fewer
 * than two children, locks the group, and picks the child after the first visible one, wrapping to
 * the start. That child becomes editable and every other child hidden; entities of the changed
 * layers are added to or removed from the scene between undo and redo snapshots.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// This class handles the cycle backgrounds command.
    /// </summary>
    public class CycleBackgrounds : baseOpenGLCommand
    {

        /// <summary>
        /// Fixed command id, name, shortcut and status text; the command takes no input steps.
        /// </summary>
        public CycleBackgrounds(OpenGLDesigner designer) : base(designer)
        {
            //set the id to a unique number that is not inuse
            this._id = 14;
            this._name = "CycleBackgrounds";
            this._shortcutKey = "ar";
            this.StatusBarName = "CYCLE BACKGROUNDS";
        }

        public override void Start()
        {
            this.Execute();
        }

        /// <summary>
        /// Execute this command.
        /// </summary>
        public override bool Execute()
        {
            // selectedEntities is reused as the entity list for the undo and redo snapshots.
            selectedEntities.Clear();

            //Get layers
            if (this.designer.EntManager != null && this.designer.EntManager.Layers != null)
            {
                //Get Background Group Layer: the PDF/Image group, where BringOldLayersIntoBackgroundGroup,
                // the image and PDF placements and the CAD import put the backgrounds' layers
                var group = this.designer.EntManager.Layers.GetSystemLayerByType(BaseDesigner.EntityManager.LayerManager.SystemLayers.PDFGroup);
                // A missing group or one with fewer than two children triggers the move of old
                // layers into it, after which the group is looked up again.
                bool needsUpgraded = false;
                if(group == null)
                {
                    needsUpgraded = true;
                }
                else if(group.GetChildren.Count < 2)
                {
                    needsUpgraded = true;
                }

                if (needsUpgraded)
                {
                    designer.EntManager.BringOldLayersIntoBackgroundGroup();
                    designer.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                    group = this.designer.EntManager.Layers.GetSystemLayerByType(BaseDesigner.EntityManager.LayerManager.SystemLayers.PDFGroup);
                }

                if (group != null)
                {
                    // The group itself is locked on every run.
                    group.Mode = BaseDesigner.Drawing.Layer.Modes.Locked;
                    var children = group.GetChildren;

                    //Show the next background if there are at least two
                    if (children.Count >= 2)
                    {
                        // Finds the child after the first visible one: with three children and
                        // child 0 visible, next is 1; with only the last visible, next wraps to 0;
                        // with all hidden, next ends at the last index.
                        int pre = -1;
                        int next = -1;
                        for (int c = 0; c < children.Count; c++)
                        {
                            if (pre >= 0)
                            {
                                next = c;
                                break;
                            }
                            if (children[c].Mode != BaseDesigner.Drawing.Layer.Modes.Hidden)
                            {
                                pre = c;
                                next = 0;
                            }
                            else
                            {
                                next = c;
                            }
                        }

                        //Skip backgrounds that do not have entities
                        foreach(var _ in children)
                        {
                            // Skips children with no entities, at most once per child: with next 1
                            // and child 1 empty, next becomes 2. A null lookup counts as
                            // non-empty.
                            var entsNext = this.OGdesigner.EntManager.GetEntitiesByLayer(children[next % children.Count].ID, true);
                            if(entsNext != null && entsNext.Count() == 0)
                            {
                                next++;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Wraps the index: next 3 with three children becomes 0.
                        next = next % children.Count;

                        if (next >= 0)
                        {
                            // Collects the entities of every child for the undo snapshot before
                            // any mode changes.
                            foreach (var layer in children)
                            {
                                var ents = this.OGdesigner.EntManager.GetEntitiesByLayer(layer.ID, true);
                                if (ents != null)
                                {
                                    foreach (var ent in ents)
                                    {
                                        this.selectedEntities.Add(ent);
                                    }
                                }
                            }

                            this.undoRedo.CreateUndo(this.selectedEntities);

                            List<BaseDesigner.Drawing.Entity> removeFromScene = new List<BaseDesigner.Drawing.Entity>();
                            List<BaseDesigner.Drawing.Entity> addToScene = new List<BaseDesigner.Drawing.Entity>();

                            // Only layers whose mode actually changes add to the scene lists, so a
                            // chosen layer that is already editable is not re-added.
                            for (int c = 0; c < children.Count; c++)
                            {
                                if (c == next)
                                {
                                    if (children[c].Mode != BaseDesigner.Drawing.Layer.Modes.Editable)
                                    {
                                        children[c].Mode = BaseDesigner.Drawing.Layer.Modes.Editable;
                                        addToScene.AddRange(this.OGdesigner.EntManager.GetEntitiesByLayer(children[c].ID, true));
                                    }
                                }
                                else
                                {
                                    if (children[c].Mode != BaseDesigner.Drawing.Layer.Modes.Hidden)
                                    {
                                        children[c].Mode = BaseDesigner.Drawing.Layer.Modes.Hidden;
                                        removeFromScene.AddRange(this.OGdesigner.EntManager.GetEntitiesByLayer(children[c].ID, true));
                                    }
                                }
                            }

                            // The layers panel is updated before the scene changes and redraw.
                            this.designer.LayersPanel.UpdateLayers(this.designer.EntManager.Layers);
                            this.OGdesigner.SceneRemove(removeFromScene);
                            this.OGdesigner.SceneAdd(addToScene, true);
                            this.OGdesigner.Draw();

                            this.undoRedo.CreateRedo(this.selectedEntities);
                            this.CreateUndoItem(null);
                        }
                    }
                }
            }

            // The finished status is raised even when nothing was cycled.
            this.RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Finished, $"{this.StatusBarName} - Command Finished");

            return true;
        }
    }
}
