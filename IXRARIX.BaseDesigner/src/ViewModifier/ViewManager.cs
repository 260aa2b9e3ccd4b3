using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    /// <summary>
    /// Holds one drawing's view modifiers and the active scene. The layer modifier is always on;
    /// a scene adds its own modifier on top, and extra scenes can be laid over it (AddScene).
    /// Entities pass through the active modifiers on copies before they are drawn.
    /// </summary>
    public class ViewManager
    {
        private readonly BaseDesignerData data;
        private readonly LayerModifier layerModifier;
        private bool lastChangeWritesUndo;

        /// <summary>The designer that draws this data; modifiers ask it to redraw.</summary>
        public BaseDesigner Designer { get; set; }

        /// <summary>Every modifier this drawing has, one per scene.</summary>
        public List<BaseViewModifier> Views { get; } = new List<BaseViewModifier>();

        /// <summary>The modifiers now applied, the layer modifier first.</summary>
        public List<BaseViewModifier> ActiveModifiers { get; } = new List<BaseViewModifier>();

        public Scenes ActiveView { get; private set; } = Scenes.Default;

        public ViewManager(BaseDesignerData data)
        {
            this.data = data;
            layerModifier = new LayerModifier(data);
            Views.Add(layerModifier);
            Views.Add(new RoomModifier(data));
            Views.Add(new SOOModifier(data));
            Views.Add(new WiringModifier(data, this));
            Views.Add(new ProductModifier(data));
            Views.Add(new SensorModifier(data));
            Views.Add(new WirelessModifier(data, this));
            Views.Add(new PanelsModifier(data));
            Views.Add(new RFSignalModifier(data, this));
            Views.Add(new RFMaterialModifier(data));
            Views.Add(new AuditModifier(data));
            Views.Add(new PlugLoad(data));
            Views.Add(new ZonesByPanelModifier(data));
            Views.Add(new DCModifier(data, this));
            layerModifier.Active = true;
            ActiveModifiers.Add(layerModifier);
        }

        public T GetModifier<T>() where T : BaseViewModifier
        {
            return Views.OfType<T>().FirstOrDefault();
        }

        private BaseViewModifier ModifierOf(Scenes scene)
        {
            return Views.FirstOrDefault(v => v.View == scene);
        }

        /// <summary>
        /// Makes scene the active view: every other modifier but the layers is switched off and
        /// the scene's own one on. With refresh the designer redraws at once.
        /// </summary>
        public void SetScene(Scenes scene, bool refresh = false)
        {
            lastChangeWritesUndo = false;
            foreach (var mod in ActiveModifiers.Where(m => m != layerModifier).ToList())
            {
                lastChangeWritesUndo |= mod.WritesUndo;
                mod.Off();
                ActiveModifiers.Remove(mod);
            }
            ActiveView = scene;
            var next = ModifierOf(scene);
            if (next != null && next != layerModifier)
            {
                lastChangeWritesUndo |= next.WritesUndo;
                ActiveModifiers.Add(next);
                next.On();
            }
            if (refresh && Designer != null)
            {
                Designer.RefreshDesigner();
            }
        }

        /// <summary>Lays a scene's modifier over the active view.</summary>
        public void AddScene(Scenes scene)
        {
            var mod = ModifierOf(scene);
            if (mod != null && !ActiveModifiers.Contains(mod))
            {
                ActiveModifiers.Add(mod);
                mod.On();
            }
        }

        /// <summary>Takes a laid-over scene off again; the layers stay.</summary>
        public void RemoveScene(Scenes scene)
        {
            var mod = ModifierOf(scene);
            if (mod != null && mod != layerModifier && ActiveModifiers.Remove(mod))
            {
                mod.Off();
                if (ActiveView == scene)
                {
                    ActiveView = Scenes.Default;
                }
            }
        }

        /// <summary>True when the last scene change switched a modifier that changes the data.</summary>
        public bool ShouldWriteUndo()
        {
            return lastChangeWritesUndo;
        }

        public bool SceneVisibleInUI(Scenes scene)
        {
            var mod = ModifierOf(scene);
            return mod != null && mod.ShowInUI;
        }

        public void DesignerDeactivated()
        {
            foreach (var mod in ActiveModifiers.ToList())
            {
                mod.DesignerDeactivated();
            }
        }

        /// <summary>Draws with the given layers (visibility and colours) instead of the data's own.</summary>
        public void OverrideLayerMgr(LayerManager layers)
        {
            layerModifier.SetLayerManager(layers);
        }

        /// <summary>
        /// Copies of the entities as the active view shows them; the stored entities stay as they are.
        /// </summary>
        public Entity[] PrepareForDisplay(List<Entity> entities)
        {
            List<Entity> ret = new List<Entity>();
            if (entities == null)
            {
                return ret.ToArray();
            }
            foreach (Entity ent in entities)
            {
                if (ent == null)
                {
                    continue;
                }
                Entity copy = ent.DeepCopy();
                foreach (var mod in ActiveModifiers)
                {
                    mod.ModifyEntity(ref copy);
                }
                ret.Add(copy);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// The drawing's visible entities as the active view shows them (used for printing).
        /// </summary>
        public Entity[] GetAllViewEntities(bool hideProductsAndConnections = false, bool forceOnRoomsProducts = false, bool includeRooms = true)
        {
            Entity[] ents = data.EntMgr.GetAllVisibileEnts(layerModifier.GetLayerManager(), forceOnRoomsProducts, hideProductsAndConnections, includeRooms);
            List<Entity> ret = new List<Entity>();
            foreach (Entity ent in ents)
            {
                Entity e = ent;
                foreach (var mod in ActiveModifiers.Where(m => m != layerModifier))
                {
                    mod.ModifyEntity(ref e);
                }
                if (e.Visible || forceOnRoomsProducts)
                {
                    ret.Add(e);
                }
            }
            return ret.ToArray();
        }
    }
}
