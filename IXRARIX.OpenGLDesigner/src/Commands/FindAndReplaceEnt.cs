/*
 * Swaps every plain block insert that shares a picked insert's block for a product insert, as one
 * undoable step. Picking an entity completes the selection step. QuickFind then fills both the
 * found list and the selection with all matching inserts and highlights them. A right-click runs
 * Execute, which works only from found, not from the live selection, and empties it on success. So
 * found is the state that links picking to replacing.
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
    /// <summary>
    /// Finds every block insert that uses the same block as the picked one and replaces each with
    /// a product insert of ProductType (the first such product of the project's schedule), at the
    /// block's place and turn.
    /// </summary>
    [DisplayName("Find And Replace")]
    public class FindAndReplaceEnt : baseOpenGLCommand
    {
        SelectionStep select;
        /// <summary>
        /// Inserts queued for replacement; QuickFind fills it, and the next QuickFind or a
        /// successful Execute empties it.
        /// </summary>
        readonly List<BlockInsert> found = new List<BlockInsert>();

        /// <summary>
        /// Chooses the schedule Execute takes its product from; the default is luminaires.
        /// </summary>
        public Product.ObjectType ProductType { get; set; } = Product.ObjectType.Luminaire;

        public FindAndReplaceEnt(OpenGLDesigner designer) : base(designer)
        {
            _id = 156;
            _name = "FindAndReplaceEnt";
            StatusBarName = "FIND AND REPLACE";
            showEndButton = true;
            select = new SelectionStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click a block to find", StatusBarName), "Select");
            steps = new List<OperationStep> { select };
        }

        /// <summary>
        /// Selects every insert of the entity's block (the entity itself when it is no block
        /// insert); returns how many were found.
        /// </summary>
        public int QuickFind(Entity entity)
        {
            // Both lists are cleared first, so picking a non-insert, or getting null from an empty
            // selection, leaves nothing found and returns 0.
            found.Clear();
            selectedEntities.Clear();
            if (entity is BlockInsert insert && insert.BlockReference != null)
            {
                // The block lookup maps a block reference to all of its inserts; product inserts
                // are filtered out, so products already placed are never queued again.
                if (designer.EntManager.GetBlockLookup().TryGetValue(insert.BlockReference, out List<BlockInsert> inserts))
                    found.AddRange(inserts.Where(i => !(i is ProductInsert)));
                // The picked insert is added when the lookup lacks it, so a plain picked insert is
                // always counted at least once; a picked ProductInsert is not.
                if (!found.Contains(insert) && !(insert is ProductInsert))
                    found.Add(insert);
            }
            foreach (BlockInsert b in found)
                selectedEntities.Add(b);
            // Old highlights are cleared before the new set is applied, so only the current
            // matches stay lit.
            OGdesigner.HiLiteClear();
            foreach (BlockInsert b in found)
                OGdesigner.HiLite(b.ID);
            RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{0} - Found {1}, right-click to replace", StatusBarName, found.Count));
            OGdesigner.Draw();
            return found.Count;
        }

        public override void Start()
        {
            currentStep = steps[0];
            currentStep.Begin();
        }

        protected override void StepCompleted()
        {
            QuickFind(selectedEntities.FirstOrDefault());
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return Execute();
            return base.HandleMouseUp(e);
        }

        public override bool Execute()
        {
            // The first product of the chosen type in the project schedule is used for every
            // replacement; an empty schedule gives null and nothing is replaced.
            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(ProductType).FirstOrDefault();
            if (found.Count == 0 || product == null)
            {
                OGdesigner.HiLiteClear();
                RaiseCommandStatusChanged(StatusTypes.Cancel, string.Format("{0} - Nothing replaced", StatusBarName));
                OGdesigner.Draw();
                return true;
            }
            // The undo snapshot holds the old inserts and the redo snapshot below holds the new
            // products, so undo and redo swap the two sets.
            undoRedo.CreateUndo(found.Cast<Entity>().ToList());
            List<Entity> added = new List<Entity>();
            foreach (BlockInsert block in found)
            {
                // Each product takes the block's basepoint and orientation; the old insert is then
                // dropped from both the entity manager and the scene.
                added.Add(designer.EntManager.AddProductLocation(block.Basepoint, product, block.Orientation));
                designer.EntManager.RemoveEntity(block);
                OGdesigner.SceneRemove(block.ID);
            }
            // The new products reach the scene in one batch after the loop.
            OGdesigner.SceneAdd(added.ToArray(), true);
            selectedEntities.Clear();
            foreach (Entity ent in added)
                selectedEntities.Add(ent);
            undoRedo.CreateRedo(selectedEntities);
            CreateUndoItem(null);
            OGdesigner.HiLiteClear();
            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Replaced {1}", StatusBarName, added.Count));
            // Clearing found means a second right-click reports "Nothing replaced" instead of
            // replacing again.
            found.Clear();
            OGdesigner.Draw();
            return true;
        }
    }
}
