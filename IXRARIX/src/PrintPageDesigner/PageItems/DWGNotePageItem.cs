/*
 * Builds a scaled page note from the entities in NoteEnts. Each Update removes the previously
 * drawn entities, then GenerateNote wraps NoteEnts into a block definition, places one black block
 * insert at Basepoint scaled by Scale, and adds a left-side drawing label. Regeneration passes the
 * previous Symbol and BlockInstance IDs back to the entity manager, or -1 when there are none.
 * Explode removes the page item and expands the insert back into loose entities on the ungrouped
 * system layer.
 */
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class DWGNotePageItem : BaseDrawingItem
    {
        /// <summary>
        /// Backing field for Scale; the setter stores only positive values.
        /// </summary>
        private double _Scale;

        public DWGNotePageItem(PageItemController controller) : base(controller)
        {
            // Starts at natural size. The setter ignores zero and negatives, so this first
            // assignment must be positive.
            Scale = 1;

            Label = "";
            Subtitle = "";
            DetailNumber = "";
        }

        private DWGNotePageItem()
        {
        }

        /// <summary>
        /// Always sets Label to an empty string.
        /// </summary>
        public void SetLabel()
        {
            string label = "";

            Label = label;
        }

        /// <summary>
        /// Source entities that GenerateNote passes to CreateBlock on every regeneration.
        /// </summary>
        public Entity[] NoteEnts { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Scale Factor")]
        [System.ComponentModel.Category("Scale")]
        public override double Scale {
            get { return _Scale; }
            set {
                // Zero or negative input keeps the previous scale, so Update's removal branch is
                // reached only by tiny positive values.
                if (value > 0) {
                    _Scale = value;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // Remembers whether this item was among the selected command entities, so it can be
            // re-added after regeneration.
            bool commandEnts = RemoveSelectedCommandEnts();

            // remove any existing drawing entities
            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                if (BlockInstance != null)
                {
                    // Copies the insert's position back so that moving the insert survives the
                    // regeneration.
                    Basepoint = BlockInstance.Basepoint;
                }
            }

            // A scale below 0.00001 removes the page item entirely instead of drawing it.
            if (Scale < .00001)
            {
                controller.RemovePageItem(this);
                return;
            }

            DrawData = GenerateNote();
            if (commandEnts)
            {
                AddToSelectedCommandEnts();
            }
        }

        public Entity[] GenerateNote()
        {
            // Deletes the old symbol first. Its ID, or -1 when there is none, is then handed to
            // CreateBlock.
            if (Symbol != null && controller.data.EntMgr.GetEntity(Symbol.ID) != null)
            {
                controller.data.EntMgr.RemoveEntity(Symbol.ID, true);
            }
            BlockDefinition block = this.controller.data.EntMgr.CreateBlock(this.NoteEnts, true, Symbol != null ? Symbol.ID : -1);
            this.Symbol = block;
            List<Entity> drawings = new List<Entity>();
            if (BlockInstance != null && controller.data.EntMgr.GetEntity(BlockInstance.ID) != null)
            {
                // cleanup any old block instances the annotation had
                controller.data.EntMgr.RemoveEntity(BlockInstance.ID, true);
            }
            BlockInsert blocki = this.controller.data.EntMgr.AddBlockLocation(this.Basepoint, block, BlockInstance != null ? BlockInstance.ID : -1);
            blocki.Color = Color.Black;
            drawings.Add(block);
            drawings.Add(blocki);

            // Scaling is applied to the insert, not to the block definition.
            blocki.ShapeScale = Scale;
            BlockInstance = blocki;

            // The label is added only when the definition reports bounds. The bounds are scaled
            // about the origin by Scale in both X and Y.
            Rectangle boundsRect = block.GetBounds(false);
            if (boundsRect != null)
            {
                boundsRect.Scale(new Vector3(), Scale, Scale);
                Entity[] labels = AddDrawingLabel(LabelLocation.Left, false);
                drawings.AddRange(labels);
            }

            // Holds the definition, the insert and the labels, which Update removes next time and
            // Explode searches.
            DrawData = drawings.ToArray();
            return DrawData;
        }

        public Entity[] Explode()
        {
            List<Entity> newEnts = new List<Entity>();
            // Without a controller, nothing is removed and an empty array is returned.
            if (controller == null)
            {
                return newEnts.ToArray();
            }
            else
            {
                newEnts = DrawData.ToList();
                // DrawData is copied into newEnts before the page item is removed.
                controller.RemovePageItem(this);

                BlockDefinition block = null;
                BlockInsert binst = null;
                foreach (Entity e in newEnts)
                {
                    if (e is BlockDefinition)
                    {
                        block = (BlockDefinition)e;
                    }
                    else if (e is BlockInsert)
                    {
                        binst = (BlockInsert)e;
                    }
                }

                // If either the definition or the insert is missing, an empty array is returned
                // even though the page item has already been removed.
                if (binst == null || block == null)
                {
                    return new Entity[0];
                }

                // Explodes at the insert's basepoint with the same Scale, so the loose entities
                // match the drawn size and land on the ungrouped system layer.
                return controller.data.EntMgr.ExplodeBlockDefinition(block, binst, binst.Basepoint, false, controller.data.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Ungrouped).ID, Scale);
            }
        }
    }
}
