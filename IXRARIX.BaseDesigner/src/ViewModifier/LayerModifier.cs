/*
 * Applies per-layer visibility and color overrides to each entity handed to it, reading from a
 * private LayerManager that is taken at construction or swapped in through SetLayerManager.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    public class LayerModifier : BaseViewModifier
    {
        private LayerManager layers;

        public LayerModifier(BaseDesignerData designer) : 
            base(designer)
        {
            layers = designer.EntMgr.Layers.DeepCopy();
            Active = true;
            Name = "Layers";
            view = Scenes.Default;
        }
        
        /// <summary>
        /// Block definitions pass through untouched. On a hidden layer the entity is hidden. On a
        /// visible layer it is recolored only when that layer has a color override; otherwise it
        /// keeps its own color.
        /// </summary>
        public override void ModifyEntity(ref Entity ent)
        {
            if (ent is BlockDefinition) return;
            if (layers.GetVisibility(ent.Layer))
            {
                var c = layers.GetColorOverride(ent.Layer);
                if (c != null)
                    ent.Color = c.Value;
            }
            else
                ent.Visible = false;
        }

        public void SetLayerManager(LayerManager layers)
        {
            this.layers = layers;
        }

        public LayerManager GetLayerManager()
        {
            return layers;
        }
    }
}
