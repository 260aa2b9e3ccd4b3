/*
 * Copies properties from one source entity onto target entities. Layer, color and visibility are
 * always copied. Line style is copied when both sides are ILineStylable, and alignment, font,
 * wipeout and width when both are Text. The first completed selection becomes the source, later
 * selections accumulate targets, and a right-click runs Execute once a source exists. Execute
 * widens the targets to both the boundary and text entities of any product-group boundary they
 * touch, then records undo and redo around the change. It re-adds the targets to the scene, and
 * for each touched group it recolors the product symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Project;
using System.Windows.Forms;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// OpenGL version of MatchProperties command.  Handles group boundary objects correctly as well.
    /// </summary>
    [DisplayName("Match Properties")]
    public class MatchProperties : baseOpenGLCommand
    {
        SelectionStep selectSouce;
        RepeatStep repeatSelect;
        /// <summary>
        /// Null until the first selection completes; whether it is set decides how StepCompleted
        /// and a right-click behave.
        /// </summary>
        Entity sourceObj;
        /// <summary>
        /// Rebuilt in each Execute call and read by MatchEntityProperties; while it is null, symbol
        /// recoloring is skipped.
        /// </summary>
        HashSet<BaseDesigner.Project.ProductGroupManager.GroupBoundary> selectedBoundaries;

        public MatchProperties(OpenGLDesigner designer) : base(designer)
        {
            _id = (int)CommandsOpenGL.MatchProperties;
            _name = "MatchProperties";
            _shortcutKey = "kk";
            StatusBarName = "MATCH PROPERTIES";
            showEndButton = true;
            DefineSteps();
        }

        private void DefineSteps()
        {
            selectSouce = new SelectionStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to select source object for property match", StatusBarName), "Select");
            repeatSelect = new RepeatStep(selectSouce, this, StatusTypes.Step, string.Format("{0} - Left-click to select object to apply properties to or right-click to apply", StatusBarName), "GetBasepoint", 1);

            steps = new List<OperationStep>() { selectSouce, repeatSelect };
        }

        /// <summary>
        /// Set the source object after selecting.  
        /// </summary>
        protected override void StepCompleted()
        {
            // On the first selection, First() on the HashSet picks one entity as the source and
            // the rest of that selection is dropped. Later selections are treated as targets.
            if(sourceObj == null && selectedEntities.Count>0)
            {
                sourceObj = selectedEntities.First();
                selectedEntities.Clear();

                OGdesigner.SelectedClear();
                OGdesigner.SelectedAdd(sourceObj);
            }
            else
            {
                // From the second selection on, both steps show the same hint, which mentions
                // deselecting with Control + left-click.
                repeatSelect.hint =selectSouce.hint= string.Format("{0} - Select more objects to apply properties to or right-click to apply - Press Control + left-click to deselect an object", StatusBarName);
                OGdesigner.SelectedClear();
                OGdesigner.SelectedAdd(selectedEntities);
            }

            RaiseCommandStatusChanged(StatusTypes.Step,selectSouce.hint);
            OGdesigner.Draw();
        }

        /// <summary>
        /// Handle right-click event.  If we don't have a source object, return from method.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // With no source yet, a right-click only runs StepCompleted, which takes a source
                // if something is selected, and it skips the base handling.
                if (sourceObj == null)
                {
                    StepCompleted();
                    return true;
                }
                else
                    Execute();
            }

            return base.HandleMouseUp(e);
        }

        /// <summary>
        /// Set entity properties.
        /// </summary>
        /// <param name="source">Entity to use source.</param>
        /// <param name="ents">Target objects.</param>
        private void MatchEntityProperties(Entity source, ref HashSet<Entity> ents)
        {
            // A null source leaves every target unchanged.
            if (source != null)
            {
                foreach (Entity ent in ents)
                {
                    if (ent != null)
                    {
                        //Match defaults for all objects
                        ent.Layer = source.Layer;
                        ent.Color = source.Color;
                        ent.Visible = source.Visible;

                        //Match entity properties for ILineStylable objects
                        if (source is ILineStylable && ent is ILineStylable)
                        {
                            // The names are swapped here: src holds the target and tgt the source,
                            // so this copies the source's style onto ent.
                            ILineStylable src = ent as ILineStylable;
                            ILineStylable tgt = source as ILineStylable;

                            src.Style = tgt.Style;
                        }

                        if (source is Text && ent is Text)
                        {
                            Text srcTxt = source as Text;

                            (ent as Text).HorizontalAlignment = srcTxt.HorizontalAlignment;
                            (ent as Text).VerticalAlignment = srcTxt.VerticalAlignment;
                            (ent as Text).Font = srcTxt.Font;
                            (ent as Text).HasWipeout = srcTxt.HasWipeout;
                            (ent as Text).Width = srcTxt.Width;

                        }
                    }
                }

                // Handle symbol boundaries
                if (selectedBoundaries != null)
                {
                    // Lookups are refreshed when flagged, before GetGroup reads them.
                    if (Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh)
                        Project.Project.Instance.ProdGroupManager.RefreshLookups();

                    foreach (ProductGroupManager.GroupBoundary boundary in selectedBoundaries)
                    {
                        var group = Project.Project.Instance.ProdGroupManager.GetGroup(boundary.GroupID);
                        if (group != null)
                        {
                            var p = Project.Project.Instance.ProductSchedule.GetProduct(group.GroupProdID);
                            if (p != null && p.Model2D != null && p.Model2D.Symbol != null)
                            {
                                //update same color for all objects in this symbol
                                foreach (Entity ent in p.Model2D.Symbol)
                                {
                                    // Only the color reaches the symbol's entities; layer,
                                    // visibility and style are not copied into the symbol.
                                    ent.Color = source.Color;
                                }

                                // After the symbol changes, the product's thumbnail is cleared and
                                // ForceSymbolUpdate is set on the schedule.
                                Project.Project.Instance.ProductSchedule.ClearThumbnail(p.ID);
                                Project.Project.Instance.ProductSchedule.ForceSymbolUpdate = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used if selection was made before commencing the command.
        /// </summary>
        public override void Start()
        {
            // Preselected entities go through StepCompleted, which picks one of them as the
            // source, before the current step begins.
            if (selectedEntities.Count() > 0)
            {
                StepCompleted();
            }
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        /// <summary>
        /// Revert command.
        /// </summary>
        public override void Cancel()
        {
            // Clears the highlight and redraws before the base cancel runs.
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
            base.Cancel();
        }

        /// <summary>
        /// Call MatchEntityProperties on all applicable entities, add to undoRedo, update scene, and redraw.
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            OGdesigner.SelectedClear();
            // Without both a source and at least one target, nothing is changed or recorded, but
            // the command still redraws and reports completion.
            if(sourceObj != null && selectedEntities.Count > 0)
            {
                selectedBoundaries = new HashSet<ProductGroupManager.GroupBoundary>();

                // Iterates a snapshot, because entities are added to selectedEntities inside the
                // loop and a HashSet cannot be changed while it is being enumerated.
                foreach (Entity ent in selectedEntities.ToArray())
                {
                    // Finds the first boundary in this drawing whose text or bounding entity is
                    // the current target; only that one boundary is used for each target.
                    var boundary = Project.Project.Instance.ProdGroupManager.Boundaries.FirstOrDefault(x => x.DrawID == designer.DesignerID && (x.TextEntID == ent.ID || x.BoundEntID == ent.ID));
                    if(boundary!=null)
                    {
                        selectedBoundaries.Add(boundary);

                        // The missing half of the boundary is added. For example, selecting only a
                        // group's text adds its boundary entity, so both receive the properties.
                        if (selectedEntities.FirstOrDefault(x => x.ID == boundary.BoundEntID) == null)
                        {
                            var addObj = designer.EntManager.GetEntity(boundary.BoundEntID);
                            if(addObj!=null)
                                selectedEntities.Add(addObj);
                        }

                        if (selectedEntities.FirstOrDefault(x => x.ID == boundary.TextEntID) == null)
                        {
                            var addObj = designer.EntManager.GetEntity(boundary.TextEntID);
                            if (addObj != null)
                                selectedEntities.Add(addObj);
                        }
                    }
                }
                
                // The undo snapshot is taken after the widening, so the added partner entities are
                // restored on undo as well.
                undoRedo.CreateUndo(selectedEntities);
                MatchEntityProperties(sourceObj, ref selectedEntities);

                // Removing and re-adding the targets makes the scene pick up their changed
                // properties.
                OGdesigner.SceneRemove(selectedEntities);
                OGdesigner.SceneAdd(selectedEntities, true);
                undoRedo.CreateRedo(selectedEntities);
                CreateUndoItem();
            }

            OGdesigner.Draw();
            RaiseCommandStatusChanged(StatusTypes.Completed, string.Format("{0} - Command Finished", StatusBarName));
            return true;
        }
    }
}
