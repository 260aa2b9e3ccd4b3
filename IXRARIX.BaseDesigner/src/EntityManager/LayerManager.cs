/*
 * Keeps a tree of drawing layers for a design or a viewport, with a flat ID-keyed cache, change
 * events and protobuf serialization. A viewport's manager is linked to a global manager through
 * GlobalLayers. It then mirrors the global manager's add, remove, change and convert events onto
 * local layers matched by GlobalID. Local layer changes are pushed back to the linked global
 * layer. ConvertToGlobal copies a local layer, and any missing ancestors, into the global manager.
 * MergeLayersForViewport builds a combined manager from a serialized copy of the global set,
 * keeping only IDs the viewport has, with the viewport's names.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace IXRARIX.BaseDesigner.EntityManager
{
    /// <summary>
    /// Layer objects hold their own children, so the tree is reached through the top-level list;
    /// every lookup here either walks that tree or reads the lookUp cache built from it.
    /// </summary>
    public class LayerManager
    {
        /// <summary>
        /// Hands out IDs for new layers through GetNewID. It is rebuilt from GetHighestID whenever
        /// a whole tree is adopted, so that later IDs are chosen with the current tree in view.
        /// </summary>
        private IDManager IdentityManager;
        #region Properties

        /// <summary>
        /// Backing field for GlobalLayers; null for a manager that is not linked to a global one,
        /// which turns off every global mirroring path below.
        /// </summary>
        private LayerManager globalLayers;
        /// <summary>
        /// Flat map from layer ID to layer across the whole tree. It can go stale: the mode and
        /// color setters clear it, FindLayer by name or by layer writes into it, and RebuildLookUp
        /// replaces it.
        /// </summary>
        private Dictionary<int, Layer> lookUp;
        /// <summary>
        /// Time of the last BuildLookUp, read by GetRecentLayerLookup to decide whether the cache
        /// is too old.
        /// </summary>
        private DateTime LastLayerLookUp;
        private List<Layer> Layers; // Top Level Layers, not each individual layer.

        /// <summary>
        /// Starts with an empty tree and cache; a layer tree is expected to come from
        /// CreateSampleLayers, CreatePrintLayers, SetLayers or deserialization.
        /// </summary>
        public LayerManager()
        {
            Layers = new List<Layer>();
            lookUp = new Dictionary<int, Layer>();
            IdentityManager = new IDManager(100);
            // A fresh Guid per constructed instance; Id is not among the members
            // DefineLayerManagerMetaInfo registers for LayerManager.
            Id = Guid.NewGuid();
        }
        public Guid Id { get; set; }
        /// <summary>
        /// Raised by internal_LayerChanged whenever a layer wired through BuildLookUp, AddLayer or
        /// AddSystemLayer reports a change.
        /// </summary>
        public event EventHandler<Layer> LayerChanged;
        /// <summary>
        /// Raised by AddLayer and AddSystemLayer; on a global manager, linked viewports answer it
        /// in GlobalLayers_LayerAdded.
        /// </summary>
        public event EventHandler<Layer> LayerAdded;
        /// <summary>
        /// Raised at the end of RemoveLayer, after the layer is detached and uncached.
        /// </summary>
        public event EventHandler<Layer> LayerRemoved;

        /// <summary>
        /// Raised on the global manager by ConvertToGlobal; each linked viewport handles it in
        /// CondenseLayerInToGlobal, carrying the global layer's ID and the local layer that was
        /// converted.
        /// </summary>
        public event EventHandler<CondenseLayerArgs> LayerConverted;
        /// <summary>
        /// The curernt layer selected by user
        /// </summary>
        public Layer ActiveLayer { get; set; }

        /// <summary>
        /// If this is not a viewport's layermanager, this is null. Otherwise, it will
        /// reference the global layer manager of the design
        /// </summary>
        public LayerManager GlobalLayers
        {
            // Setter only: moves this manager's four handlers from the previous global manager to
            // the new one, so at most one global manager drives this one at a time.
            set
            {
                // Assigning the same manager again returns early and leaves the subscriptions as
                // they are.
                if (globalLayers == value)
                    return;

                // Detaching from the old manager stops its events from changing this manager's
                // layers.
                if (globalLayers != null)
                {
                    globalLayers.LayerChanged -= GlobalLayers_LayerChanged;
                    globalLayers.LayerAdded -= GlobalLayers_LayerAdded;
                    globalLayers.LayerRemoved -= GlobalLayers_LayerRemoved;
                    globalLayers.LayerConverted -= GlobalLayers_LayerConverted;
                }

                globalLayers = value;

                if (globalLayers != null)
                {
                    // Each handler is removed before it is added, so a handler already attached
                    // ends up attached once and one global event is not handled twice here.
                    globalLayers.LayerChanged -= GlobalLayers_LayerChanged;
                    globalLayers.LayerChanged += GlobalLayers_LayerChanged;

                    globalLayers.LayerAdded -= GlobalLayers_LayerAdded;
                    globalLayers.LayerAdded += GlobalLayers_LayerAdded;

                    globalLayers.LayerRemoved -= GlobalLayers_LayerRemoved;
                    globalLayers.LayerRemoved += GlobalLayers_LayerRemoved;
                    
                    globalLayers.LayerConverted -= GlobalLayers_LayerConverted;
                    globalLayers.LayerConverted += GlobalLayers_LayerConverted;
                }
            }
        }

        /// <summary>
        /// Fixed IDs for system layers: Background 0 through Phase 10, in declaration order. The
        /// aliases after Phase share a value with one of these, so for example
        /// (int)SystemLayers.Wires == (int)SystemLayers.Connections == 2, and
        /// GetSystemLayerByType(Wires) takes the Connections case. CreateSampleLayers uses these
        /// values as layer IDs, while GetSystemLayerByType finds layers by name.
        /// </summary>
        public enum SystemLayers
        {
            Background = 0,
            Products,
            Connections,
            Rooms,
            Products_Luminaires,
            Products_Controls,
            Zones,
            PrintPaper,
            BridgeRuns,
            PDFimg,
            Phase,
            // Other names callers use for the members above.
            Bridge = BridgeRuns,
            PDFGroup = PDFimg, PDFPack = PDFimg,
            Model = Background, Default = Background, Ungrouped = Background, Paper = Background,
            Standard = Background, GeneralPurpose = Background,
            AP = Products, PRODUCT = Products, FixturePlacement = Products, Symbols = Products,
            Product = Products,
            ProductConnections = Connections, Wires = Connections, CONNECTION = Connections,
            ConnectionLine = Connections,
            Luminaires = Products_Luminaires,
            Service = Products_Controls
        }


        /// <summary>
        /// Returns the live cache dictionary itself, not a copy, rebuilding it only when it is
        /// empty. MergeLayersForViewport relies on this: removing entries from the returned map
        /// changes the manager's own cache.
        /// </summary>
        public Dictionary<int, Layer> GetLookup() { if (lookUp != null && lookUp.Count > 0) return lookUp; RebuildLookUp(); return lookUp; }
        /// <summary>
        /// Top-level layers only, in a new array. OrderByDescending on a bool puts system layers
        /// (true) before user layers, each group sorted by name.
        /// </summary>
        public Layer[] GetLayers
        {
            get
            {
                return Layers
                    .OrderByDescending(x => x.IsSystemLayer)
                    .ThenBy(x => x.Name)
                    .ToArray();                
            }
        }
        /// <summary>
        /// Rebuilds the cache on every call, so each call walks the whole tree; FindLayerFromGlobal
        /// and CondenseLayerInToGlobal call this, which also refreshes the cache as a side effect.
        /// </summary>
        public List<Layer> GetAllLayers()
        {
            if (Layers == null)
                return new List<Layer>();

            RebuildLookUp();

            return lookUp.Values.ToList();
        }
        /// <summary>
        /// Shallow copy of the top-level list: adding to or removing from the result leaves this
        /// manager's list unchanged, but the layers are the same objects.
        /// </summary>
        public List<Layer> GetAllTopLayers()
        {
            if (Layers == null)
                return new List<Layer>();

            return new List<Layer>(Layers);
        }

        #endregion
        #region Root Management

        /// <summary>
        /// protobuf-net after-deserialization callback, also registered by name in
        /// DefineLayerManagerMetaInfo. The order matters: GetHighestID restores missing Parent
        /// links, which the duplicate search needs to detach layers, and the cache is built only
        /// after duplicates are gone.
        /// </summary>
        [ProtoBuf.ProtoAfterDeserialization]
        protected void OnDeserialized()
        {
            IdentityManager = new IDManager(GetHighestID()); // Make sure new ids don't match up with some other layers

            // Make sure no dups
            Dictionary<int, Layer> searchedLayers = new Dictionary<int, Layer>();
            // Tracks GlobalIDs already seen, so a viewport manager never keeps two layers linked
            // to the same global layer.
            Dictionary<int, Layer> searchedGlobalLayers = new Dictionary<int, Layer>();
            // Iterates a snapshot because SearchForDuplicateIDs can remove layers from Layers
            // during the loop.
            foreach (Layer l in Layers.ToArray())
                SearchForDuplicateIDs(l, ref searchedLayers, ref searchedGlobalLayers);

            RebuildLookUp();
        }
        /// <summary>
        /// Walks a subtree depth-first and gives a new Guid to any layer whose Guid is Guid.Empty,
        /// leaving layers with a Guid unchanged.
        /// </summary>
        private void AddMissingGuids(Layer layer)
        {
            if(layer != null)
            {
                if(layer.Guid == Guid.Empty)
                {
                    layer.Guid = Guid.NewGuid();
                }
                if(layer.HasChildren) 
                { 
                    foreach(Layer child in layer.GetChildren)
                    {
                        AddMissingGuids(child);
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first walk in which the first layer seen with a given ID wins; later layers with
        /// that ID are detached. For example, with two top-level layers both carrying ID 5, the
        /// second is removed from Layers. In a non-global manager, a later layer whose GlobalID (0
        /// or above) was already seen is detached the same way.
        /// </summary>
        private void SearchForDuplicateIDs(Layer layer, ref Dictionary<int, Layer> searchedLayers, ref Dictionary<int, Layer> searchedGlobalLayers)
        {
            // Whether this manager is the project's global one decides whether GlobalID duplicates
            // are checked at all; global layers are only deduplicated by ID.
            bool isGlobalLayerManager = this == IXRARIX.Project.Project.Instance.GlobalLayers;
            bool revmoved = false;

            // A duplicate top-level layer leaves the top-level list; a duplicate child is taken
            // off its parent and loses its Parent link.
            if (searchedLayers.ContainsKey(layer.ID))
            {
                revmoved = true;

                if (layer.Parent == null)
                    Layers.Remove(layer);
                else
                {
                    layer.Parent.RemoveChild(layer);
                    layer.Parent = null;
                }
                if (layer.HasChildren)
                {
                    Layer[] children = layer.GetChildren.ToArray();
                    for (int i = 0; i < children.Length; i++)
                    {
                        Layer child = children[i];
                        RemoveAllChildren(child);
                        layer.RemoveChild(child);
                        break;
                    }
                }
            }
            // The removed flag keeps a layer already dropped for a duplicate ID from being handled
            // a second time.
            if (revmoved == false && isGlobalLayerManager == false && layer.GlobalID >= 0 && searchedGlobalLayers.ContainsKey(layer.GlobalID))
            {
                revmoved = true;

                if (layer.Parent == null)
                    Layers.Remove(layer);
                else
                {
                    layer.Parent.RemoveChild(layer);
                    layer.Parent = null;
                }

                if (layer.HasChildren)
                {
                    foreach (Layer child in layer.GetChildren)
                    {
                        RemoveAllChildren(child);
                        layer.RemoveChild(child);
                        break;
                    }
                }
            }
            // Only surviving layers are recorded and descended into, so the subtree of a dropped
            // layer is never searched.
            if (revmoved == false)
            {
                searchedLayers.Add(layer.ID, layer);
                if (isGlobalLayerManager == false && layer.GlobalID >= 0)
                    searchedGlobalLayers.Add(layer.GlobalID, layer);
                if (layer.HasChildren)
                {
                    // A snapshot of the children is walked because the recursive call may detach
                    // some of them.
                    foreach (Layer child in layer.GetChildren.ToArray())
                        SearchForDuplicateIDs(child, ref searchedLayers, ref searchedGlobalLayers);
                }
            }
        }
        /// <summary>
        /// Clears Parent links and detaches every descendant, bottom-up. It does not touch lookUp
        /// or the LayerChanged subscriptions.
        /// </summary>
        private void RemoveAllChildren(Layer layer)
        {
            layer.Parent = null;
            if (layer.HasChildren)
            {
                foreach (Layer child in layer.GetChildren.ToArray())
                {
                    RemoveAllChildren(child);
                    layer.RemoveChild(child);                    
                }
            }
        }
        /// <summary>
        /// Replaces the tree with the default design structure: a root named "System Layers" with
        /// Background, PDF/Image, Products (Luminaires and Controls), Connections, Rooms, Zones and
        /// Phases. Each child takes its SystemLayers value as its ID. Layers attached directly with
        /// AddChild are neither cached nor wired to internal_LayerChanged until the cache is
        /// rebuilt; only the closing Labels layer goes through AddLayer.
        /// </summary>
        public void CreateSampleLayers()
        {
            Layers.Clear();
            IdentityManager = new IDManager(100);

            // GetSystemLayer finds this root by the name "System Layers" and the system flag, so
            // that name must stay as it is.
            Layer rootSysLayer = new Layer(IdentityManager.GetNewID(), "System Layers", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true);

            // The names given here are the ones GetSystemLayerByType searches for; changing one
            // breaks that lookup.
            rootSysLayer.AddChild(new Layer((int)SystemLayers.Background, "Background", Color.DarkGray, Layer.ColorModes.ByEntity, Layer.Modes.Editable, true));
            rootSysLayer.AddChild(new Layer((int)SystemLayers.PDFimg, "PDF/Image", Color.DarkGray, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true));
            Layer productsSysLayer = new Layer((int)SystemLayers.Products, "Products", Color.FromArgb(51, 122, 183), Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true);
            productsSysLayer.AddChild(new Layer((int)SystemLayers.Products_Luminaires, "Luminaires", Color.FromArgb(51, 122, 183), Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true));
            Layer controlSysLayer = new Layer((int)SystemLayers.Products_Controls, "Controls", Color.FromArgb(70, 184, 218), Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true);
            productsSysLayer.AddChild(controlSysLayer);
            rootSysLayer.AddChild(productsSysLayer);
            Layer connectionsLockedSysLayer = new Layer((int)SystemLayers.Connections, "Connections", Color.FromArgb(76, 174, 76), Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true);
            rootSysLayer.AddChild(connectionsLockedSysLayer);

            rootSysLayer.AddChild(new Layer((int)SystemLayers.Rooms, "Rooms", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, true));
            rootSysLayer.AddChild(new Layer((int)SystemLayers.Zones, "Zones", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, true));
            Layer phases = new Layer((int)SystemLayers.Phase, "Phases", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, true);
            rootSysLayer.AddChild(phases);
            Layers.Add(rootSysLayer);            

            //phase labels
            AddLayer("Labels", System.Drawing.Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, phases, true, -1);
        }
        /// <summary>
        /// Replaces the tree with the print layout: the system root with Background and a locked
        /// Paper layer whose color mode is ByLayer and whose color argument is null.
        /// </summary>
        public void CreatePrintLayers()
        {
            Layers.Clear();
            IdentityManager = new IDManager(100);

            Layer rootSysLayer = new Layer(IdentityManager.GetNewID(), "System Layers", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true);

            rootSysLayer.AddChild(new Layer((int)SystemLayers.Background, "Background", Color.DarkGray, Layer.ColorModes.ByEntity, Layer.Modes.Editable, true));
            rootSysLayer.AddChild(new Layer((int)SystemLayers.PrintPaper, "Paper", null, Layer.ColorModes.ByLayer, Layer.Modes.Locked, true));
            Layers.Add(rootSysLayer);
        }
        /// <summary>
        /// Adopts the other manager's top-level list by reference, so both managers then hold the
        /// same list object and see each other's top-level changes. GetHighestID also restores
        /// Parent links in that tree.
        /// </summary>
        public void SetLayers(LayerManager layerMgr)
        {
            this.Layers = layerMgr.Layers;
            IdentityManager = new IDManager(GetHighestID());
        }

        #endregion
        #region Lookup
        /// <summary>
        /// Recursive fill of the cache. The handler is removed before it is added, so repeated
        /// rebuilds leave each layer subscribed once. Every recursive call also updates
        /// LastLayerLookUp.
        /// </summary>
        private void BuildLookUp(List<Layer> layers)
        {
            if (layers != null)
            {
                foreach (Layer layer in layers)
                {
                    lookUp[layer.ID] = layer;
                    layer.LayerChanged -= internal_LayerChanged;
                    layer.LayerChanged += internal_LayerChanged;

                    if (layer.HasChildren)
                        BuildLookUp(layer.GetChildren);
                }
            }

            LastLayerLookUp = DateTime.Now;
        }
        /// <summary>
        /// Runs for any change on a wired local layer. When this manager is linked and the layer
        /// has a GlobalID, it first copies the settings onto the matching global layer, found by
        /// walking the global tree by ID, and then raises this manager's LayerChanged.
        /// </summary>
        private void internal_LayerChanged(object sender, Layer e)
        {
            if (globalLayers != null && e.GlobalID > -1)
            {
                // Can't use a simple lookup because layers may not exist twice in GlobalLayers.
                Layer localcopy = globalLayers.FindLayer(e.GlobalID);
                if (localcopy != null)
                    localcopy.MatchLayerSettings(e, true);                
            }
            LayerChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The global manager announces that one of its layers now stands for a local layer; this
        /// manager links or folds its own matching layer.
        /// </summary>
        private void GlobalLayers_LayerConverted(object sender, CondenseLayerArgs e)
        {
            if (e == null)
                return;

            CondenseLayerInToGlobal(e.GlobalId, e.ToCondense);
        }
        /// <summary>
        /// Removes the local layer linked to a removed global layer. GlobalID is set to -1 first
        /// because RemoveLayer forwards removals to the global manager only when GlobalID &gt; -1.
        /// That way the removal is not sent back to the manager that raised it.
        /// </summary>
        private void GlobalLayers_LayerRemoved(object sender, Layer e)
        {
            if (e == null || e.ID <= -1)
                return;

            Layer local = FindLayerFromGlobal(e.ID);
            if (local != null)
            {
                local.GlobalID = -1;
                RemoveLayer(local);
            }
        }
        /// <summary>
        /// Mirrors a new global layer here unless a local layer already links to it. The parent is
        /// mapped through GlobalID; if the global parent has no linked local layer, the mirror
        /// becomes a top-level layer. The global layer's ID is stored as the mirror's GlobalID, and
        /// the mirror gets a local ID from AddLayer.
        /// </summary>
        private void GlobalLayers_LayerAdded(object sender, Layer e)
        {
            if (e == null || e.ID <= -1 || FindLayerFromGlobal(e.ID) != null)
                return;

            Layer parent = null;
            if (e.Parent != null)
                parent = FindLayerFromGlobal(e.Parent.ID);

            AddLayer(e.Name, e.Color, e.ColorMode, e.Mode, parent, e.IsSystemLayer, e.ID);
        }
        /// <summary>
        /// Picks the first unlinked local layer that SameNameAndParent matches against toCondense.
        /// If a different local layer already links to globalId, the picked layer's children move
        /// to that layer and the picked layer is removed. If none links yet, the picked layer
        /// itself takes the GlobalID. For example, with an unlinked local "Labels" and global ID 42
        /// not yet linked, "Labels" gets GlobalID 42.
        /// </summary>
        private void CondenseLayerInToGlobal(int globalId, Layer toCondense)
        {
            Layer main = null;
            foreach (Layer l in this.GetAllLayers())
            {
                if (l.SameNameAndParent(toCondense) && l.GlobalID < 0)
                {
                    main = l;
                    break;
                }
            }
            Layer existing = FindLayerFromGlobal(globalId);
            if (main != null)
            {
                if (existing != null && existing != main)
                {
                    if (main.HasChildren)
                    {
                        // A snapshot is needed because each child is taken off main while the loop
                        // runs.
                        foreach (Layer child in main.GetChildren.ToArray())
                        {
                            existing.AddChild(child);
                            main.RemoveChild(child);
                        }
                    }

                    // Passing false allows system layers to be folded away as well. Because main's
                    // GlobalID is below zero, RemoveLayer does not forward the removal to the
                    // global manager.
                    RemoveLayer(main, false);
                }
                else if (existing == null)
                    main.GlobalID = globalId;
            }
        }
        /// <summary>
        /// Copies settings from a changed global layer onto its linked local layer. Local layers
        /// without a link are not affected.
        /// </summary>
        private void GlobalLayers_LayerChanged(object sender, Layer e)
        {
            if (e == null || e.ID <= -1)
                return;

            Layer localcopy = FindLayerFromGlobal(e.ID);
            if (localcopy != null)
                localcopy.MatchLayerSettings(e, false);
        }                
        /// <summary>
        /// A new dictionary drops entries for layers no longer in the tree, which clearing alone
        /// would also do, but FindLayer could still repopulate an old reference held elsewhere.
        /// </summary>
        public void RebuildLookUp()
        {
            lookUp = new Dictionary<int, Layer>();
            BuildLookUp(Layers);
        }
        /// <summary>
        /// Rebuilds the cache when it is empty or older than the given age. With QuickFindLayer's
        /// 60000, a rebuild happens at most once a minute, unless a mode or color setter cleared
        /// the cache, in which case the next call rebuilds at once.
        /// </summary>
        public void GetRecentLayerLookup(int milliseconds)
        {
            if (lookUp == null || lookUp.Count == 0)
                RebuildLookUp();

            if ((int)(DateTime.Now - LastLayerLookUp).TotalMilliseconds > milliseconds)
                RebuildLookUp();
        }
        /// <summary>
        /// Returns the largest layer ID in the tree, or 0 for an empty tree. As a side effect, it
        /// gives every child with a null Parent a link to the layer that holds it, via SetParent.
        /// </summary>
        protected int GetHighestID()
        {
            int maxID = 0;
            if (Layers != null)
            {
                foreach (Layer Layer in Layers)
                {
                    if (Layer.ID > maxID)
                        maxID = Layer.ID;
                    GetMaxID(Layer, ref maxID);

                    SetParent(Layer);
                }
            }
            return maxID;
        }
        /// <summary>
        /// Recursive part of GetHighestID; raises maxID for any descendant with a larger ID.
        /// </summary>
        protected void GetMaxID(Layer l, ref int maxID)
        {
            foreach (Layer c in l.GetChildren)
            {
                if (c.ID > maxID)
                    maxID = c.ID;

                if (c.HasChildren)
                    GetMaxID(c, ref maxID);
            }
        }

        /// <summary>
        /// Tries the cache first, then walks the tree. A layer found by the walk is not added to
        /// the cache.
        /// </summary>
        public Layer GetLayer(int layerID)
        {
            if (lookUp != null)
            {
                Layer match = null;
                if (lookUp.TryGetValue(layerID, out match))
                    return match;
            }

            return FindLayer(layerID);
        }
        /// <summary>
        /// Uses Lookup
        /// </summary>
        public Layer QuickFindLayer(int id)
        {
            GetRecentLayerLookup(60000);  // if not already called, this will initiate it

            // Unlike GetLayer, a miss here returns null without walking the tree, so a layer added
            // since the last rebuild and not cached is not found.
            Layer result = null;
            if (lookUp != null && lookUp.TryGetValue(id, out result))
                return result;
            return null;
        }
        /// <summary>
        /// Depth-first, pre-order search by ID starting at the top-level list or at the given
        /// sublist; returns the first match, or null.
        /// </summary>
        public Layer FindLayer(int id, List<Layer> subLayers = null)
        {
            if (subLayers == null)
                subLayers = Layers;

            if (subLayers != null)
            {
                foreach (Layer Layer in subLayers)
                {
                    if (Layer.ID == id)
                        return Layer;

                    Layer check = FindLayer(id, Layer.GetChildren);

                    if (check != null)
                        return check;
                }
            }

            return null;
        }
        /// <summary>
        /// Scans every layer and returns the first whose GlobalID matches. Since unlinked layers
        /// hold -1, callers check for IDs of -1 or below before calling.
        /// </summary>
        public Layer FindLayerFromGlobal(int globalID)
        {
            return GetAllLayers().Where(x => x.GlobalID == globalID).FirstOrDefault();
        }

        /// <summary>
        /// Creates a system layer with the given ID unless the cache already holds that ID; in that
        /// case, the cached layer is returned whether or not it is a system layer. With no parent
        /// given, it goes under the "System Layers" root, which may come from the global manager.
        /// If there is no root at all, it throws.
        /// </summary>
        private Layer AddSystemLayer(int id, string name, Layer parent, bool convertToGlobal = true)
        {
            if (lookUp.ContainsKey(id))
                return lookUp[id];

            Layer result = new Layer(id, name, null, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, true, -1);
            result.LayerChanged += internal_LayerChanged;
                        
            if (parent == null)
            {
                parent = GetSystemLayer();
                if (parent == null)
                    throw new InvalidOperationException("Cannot add system layer '" + name + "' - no parent layer provided and system layer does not exist.");
            }

            parent.AddChild(result);
            LayerAdded?.Invoke(this, result);
                        
            // ConvertToGlobal raises LayerConverted, and this manager's own handler then links or
            // folds the new layer. Re-reading by GlobalID returns whichever local layer ended up
            // linked, which may be a mirror created by GlobalLayers_LayerAdded rather than result.
            if (convertToGlobal)
            {
                Layer global = ConvertToGlobal(result);
                result = FindLayerFromGlobal(global.ID);
            }
            
            return result;
        }

        #endregion
        #region Adding, Retrieving and Removing Layers

        /// <summary>
        /// Finds a layer with the same name whose ancestors have the same names as the search
        /// layer's ancestors. Matches found below the top level are written into the cache.
        /// </summary>
        public Layer FindLayer(Layer searchLayer, List<Layer> subLayers = null)
        {
            if (subLayers == null)
                subLayers = Layers;

            if (subLayers != null)
            {
                foreach (Layer Layer in subLayers)
                {
                    if (Layer.Name == searchLayer.Name && LayerPathMatch(Layer, searchLayer))
                        return Layer;

                    Layer check = FindLayer(searchLayer, Layer.GetChildren);
                    if (check != null)
                    {
                        lookUp[check.ID] = check;
                        return check;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Compares only ancestor names, level by level, and both chains must reach the top at the
        /// same depth. For A&gt;B&gt;C against X&gt;B&gt;C, the B names match, then A and X differ,
        /// so the result is false; the layers' own names are not compared here.
        /// </summary>
        private bool LayerPathMatch(Layer layerA, Layer layerB)
        {
            if (layerA.Parent == null && layerB.Parent == null)
                return true;

            if (layerA.Parent != null && layerB.Parent != null && layerA.Parent.Name == layerB.Parent.Name)
                return LayerPathMatch(layerA.Parent, layerB.Parent);

            return false;
        }
        /// <summary>
        /// Returns the first layer with this exact name in pre-order, so with duplicate names the
        /// earlier branch wins. A match found below the top level is written into the cache.
        /// </summary>
        public Layer FindLayer(string name, List<Layer> subLayers = null)
        {
            if (subLayers == null)
                subLayers = Layers;

            if (subLayers != null)
            {
                foreach (Layer Layer in subLayers)
                {
                    if (Layer.Name == name)
                        return Layer;

                    Layer check = FindLayer(name, Layer.GetChildren);
                    if (check != null)
                    {
                        lookUp[check.ID] = check;
                        return check;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Can be used by connections, but will not work for a Move or Duplicate command.
        /// For custom shapes, it makes a copy of the layer, which makes moving them back
        /// and forth super easy.
        /// </summary>
        public Layer AddLayer(Layer layer)
        {
            // Copies name, color, modes, system flag and GlobalID into a new layer with a new
            // local ID. The source's parent is resolved in this manager by its ID.
            return AddLayer(layer.Name, layer.Color, layer.ColorMode, layer.Mode, layer.Parent, layer.IsSystemLayer, layer.GlobalID);
        }
        /// <summary>
        /// Used by command window, uses default color and mode
        /// </summary>
        public Layer AddLayer(string layerName, Layer parent = null)
        {
            return AddLayer(layerName, Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, parent);
        }
        /// <param name="id">If the ID is > 0, then the Layermanager assumes that Layer must keep this ID, but only if this layermanager doesn't already have a layer with this id</param>
        public Layer AddLayer(string name, Color color, Layer.ColorModes colorMode, Layer.Modes layerMode, Layer parent = null, bool systemLayer = false, int globalID = -1, int id = -1)
        {
            // A requested ID is kept unless a layer already has it. For example, id 7 with layer 7
            // present takes a new generated ID, and id -1 always takes a generated one.
            int layerID = id < 0 ? IdentityManager.GetNewID() : id;
            if (id > -1)
            {
                Layer conflict = FindLayer(id);
                if (conflict != null)
                    layerID = IdentityManager.GetNewID(); // id conflict
            }

            Layer result = new Layer(layerID, name, color, colorMode, layerMode, systemLayer, globalID);

            // The parent is looked up by ID in this manager's tree. If no layer has that ID, the
            // new layer joins neither a parent nor the top-level list, but it is still cached,
            // wired and announced.
            if (parent != null)
            {
                Layer p = FindLayer(parent.ID);
                if (p != null)
                {
                    p.AddChild(result);
                }
            }
            else
                Layers.Add(result);

            lookUp[layerID] = result;
            result.LayerChanged += internal_LayerChanged;
            // On a global manager, this event makes each linked viewport create a mirror layer.
            LayerAdded?.Invoke(this, result);
            return result;
        }
        /// <summary>
        /// Looks only at top-level layers for the "System Layers" root. A viewport manager without
        /// its own root returns the global manager's root, so layers added under it land in the
        /// global tree.
        /// </summary>
        public Layer GetSystemLayer()
        {
            Layer result = Layers.FirstOrDefault(x => x.IsSystemLayer && x.Name == "System Layers");
            if (result != null)
                return result;

            if (globalLayers != null)
            {
                return globalLayers.GetSystemLayer();
            }

            return null;
        }
        /// <summary>
        /// Resolves each system type by name and system flag under the root, not by the
        /// SystemLayers ID. Bridge Runs is looked up under Connections, and Controls and Luminaires
        /// under Products. A missing level returns null.
        /// </summary>
        public Layer GetSystemLayerByType(SystemLayers type)
        {
            var systemlayer = GetSystemLayer();
            if (systemlayer == null)
                return null;

            switch (type)
            {
                case SystemLayers.Background: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "Background" && y.IsSystemLayer);
                case SystemLayers.BridgeRuns: Layer connect = GetSystemLayerByType(SystemLayers.Connections); if (connect == null) return null; return connect.GetChildren.FirstOrDefault(y => y.Name == "Bridge Runs" && y.IsSystemLayer);
                case SystemLayers.Connections: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "Connections" && y.IsSystemLayer);
                case SystemLayers.PDFimg: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "PDF/Image" && y.IsSystemLayer);
                case SystemLayers.Phase: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "Phases" && y.IsSystemLayer);
                case SystemLayers.PrintPaper: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "Paper" && y.IsSystemLayer);
                case SystemLayers.Products: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "Products" && y.IsSystemLayer);
                case SystemLayers.Products_Controls: Layer controlsParent = GetSystemLayerByType(SystemLayers.Products); if (controlsParent == null) return null; return controlsParent.GetChildren.FirstOrDefault(y => y.Name == "Controls" && y.IsSystemLayer);
                case SystemLayers.Products_Luminaires: Layer luminairesParent = GetSystemLayerByType(SystemLayers.Products); if (luminairesParent == null) return null; return luminairesParent.GetChildren.FirstOrDefault(y => y.Name == "Luminaires" && y.IsSystemLayer);
                case SystemLayers.Rooms: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "Rooms" && y.IsSystemLayer);
                case SystemLayers.Zones: return systemlayer.GetChildren.FirstOrDefault(y => y.Name == "Zones" && y.IsSystemLayer);
            }

            // Every declared SystemLayers value has a case above, so this is reached only for
            // integers cast to the enum that match none of them.
            return null;
        }
        public Layer AddBridgeLayer(bool convertToGlobal = true)
        {
            // If Connections cannot be found, the parent passed is null and AddSystemLayer falls
            // back to the "System Layers" root.
            return AddSystemLayer((int)SystemLayers.BridgeRuns, "Bridge Runs", GetSystemLayerByType(SystemLayers.Connections), convertToGlobal);
        }
        /// <summary>
        /// Makes sure the PDF/Image container exists and is not locked, then adds a user layer
        /// under it. Creating the container converts it to global by default, which needs a linked
        /// global manager.
        /// </summary>
        public Layer AddPdfImageLayer(string name)
        {
            Layer sys = GetSystemLayerByType(SystemLayers.PDFimg);
            if (sys == null)
                sys = AddSystemLayer((int)SystemLayers.PDFimg, "PDF/Image", GetSystemLayer());
                        
            if (sys != null)
            {
                // A locked container is switched to ByLayer before the new image layer is added
                // under it.
                if (sys.Mode == Layer.Modes.Locked)
                    sys.Mode = Layer.Modes.ByLayer;
            }

            Layer result = AddLayer(name, Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, sys, false);

            return result;
        }                
        /// <summary>
        /// Connection sublayers get generated IDs rather than fixed ones, so many can exist under
        /// Connections, each created as a system layer.
        /// </summary>
        public Layer AddConnectionChildLayer(string name, bool convertToGlobal = true)
        {
            return AddSystemLayer(IdentityManager.GetNewID(), name, GetSystemLayerByType(SystemLayers.Connections), convertToGlobal);
        }
        /// <summary>
        /// Adds a Phases system layer with a generated ID under the root, plus a Labels child.
        /// Labels is converted separately because ConvertToGlobal converts only the layer it is
        /// given and its missing ancestors, never its children.
        /// </summary>
        public Layer AddPhaseLayer(bool convertToGlobal = true)
        {
            Layer newLayer = AddSystemLayer(IdentityManager.GetNewID(), "Phases", null, convertToGlobal);
            Layer labels = AddLayer("Labels", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, newLayer, true);

            if(convertToGlobal)
            {
                ConvertToGlobal(labels);
            }
            return newLayer;
        }

        /// <summary>
        /// Converts only the layer, not the parent or child layers.
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public Layer ConvertToGlobal(Layer layer)
        {
            // Conversion needs a linked global manager; an unlinked manager throws here.
            if(globalLayers == null)
            { 
                throw new Exception("Missing reference to global layers");
            }
            // The global counterpart of the local parent is found by the parent's GlobalID. If the
            // parent is not linked, it is converted first, which recurses up to the top level.
            Layer globalparent = null;
            if(layer.Parent != null)
            { 
                globalparent = globalLayers.FindLayer(layer.Parent.GlobalID);
                if(globalparent == null)
                {
                    globalparent = ConvertToGlobal(layer.Parent); //recursive to make sure all parents convert first. Base case is convert layer without a parent, aka Top Level layers.
                }
            }

            Layer exists = null;
            if(globalparent != null)
            {
                exists = globalLayers.FindLayer(layer, globalparent.GetChildren); //this checks if the layer already exists in the path it's being added to. If global layer A > C, and Local Layer A > B > C, then we don't need to create the duplicate Layer B
            }
            else //parent of this layer is a top level layer, search the top level layers for an existing layer.
            {
                List<Layer> Toplayers = globalLayers.GetAllTopLayers();
                // A top-level match requires the same name and the same system flag, so a user
                // layer never merges into a system layer of the same name.
                exists = Toplayers.FirstOrDefault(x => x.Name == layer.Name && x.IsSystemLayer == layer.IsSystemLayer); 
            }
            // Creating the global layer raises the global LayerAdded, so a linked viewport gets a
            // mirror layer linked to it. The LayerConverted below can then fold the original local
            // layer into that mirror.
            if (exists == null)
            {
                exists = globalLayers.AddLayer(layer.Name, layer.Color, layer.ColorMode, layer.Mode, globalparent, layer.IsSystemLayer);
                exists.MatchLayerSettings(layer, true);
            }

            if (exists != null)
            {
                CondenseLayerArgs args = new CondenseLayerArgs(exists.ID, layer);
                // The global manager's event is raised from here, with this manager as sender.
                // Every viewport linked to that global manager receives it, not only this one.
                globalLayers.LayerConverted?.Invoke(this, args);
            }
            return exists;
        }

        /// <summary>
        /// Attaches an existing Layer object as it is: no ID check, no cache entry, no event
        /// subscription and no LayerAdded. MergeLayerForViewport uses it so that copied layers keep
        /// their IDs.
        /// </summary>
        public void MergeLayer(Layer add, Layer parent = null)
        {
            if (parent != null)
                parent.AddChild(add);
            else
                Layers.Add(add);
        }
        /// <summary>
        /// Removes a layer and its whole subtree and returns every layer removed. System layers are
        /// refused unless forbidRemovingSystemLayer is false; descendants are always removed with
        /// the flag off. With useGlobalID, the layer's GlobalID is looked up as an ID in this tree.
        /// </summary>
        public HashSet<Layer> RemoveLayer(Layer remove, bool forbidRemovingSystemLayer = true, bool useGlobalID = false)
        {
            HashSet<Layer> toRemove = new HashSet<Layer>();

            Layer findLayer = FindLayer(useGlobalID ? remove.GlobalID : remove.ID);
            if (findLayer != null)
            {
                if (findLayer.IsSystemLayer && forbidRemovingSystemLayer)
                    return toRemove;

                toRemove.Add(findLayer);

                // List.Remove on a child layer just returns false, so this line and the parent
                // detach below together handle both top-level and nested layers.
                Layers.Remove(findLayer);

                if (findLayer.Parent != null)
                    findLayer.Parent.RemoveChild(findLayer);

                if (findLayer.HasChildren)
                {
                    // A snapshot is walked because each recursive call takes the child off this
                    // layer.
                    foreach (Layer l in findLayer.GetChildren.ToList())
                    {
                        HashSet<Layer> children = RemoveLayer(l, false);
                        l.Parent = null;

                        foreach (Layer child in children)
                            toRemove.Add(child);
                    }
                }

                // Forwards the removal to the linked global layer. The global manager's
                // LayerRemoved then reaches viewports, but this layer is already out of the tree,
                // so FindLayerFromGlobal here does not find it again. The global call keeps the
                // system-layer guard on.
                if (globalLayers != null && findLayer.GlobalID > -1)
                {
                    Layer localcopy = globalLayers.FindLayer(findLayer.GlobalID);
                    if (localcopy != null)
                        globalLayers.RemoveLayer(localcopy);
                }

                // Unhooking and uncaching happen last, after the subtree and global removal, just
                // before LayerRemoved is raised.
                findLayer.LayerChanged -= internal_LayerChanged;
                lookUp.Remove(findLayer.ID);

                LayerRemoved?.Invoke(this, findLayer);
            }

            return toRemove;
        }
        /// <summary>
        /// Removes each direct child and its subtree; system children stay because RemoveLayer's
        /// guard is left on.
        /// </summary>
        public void RemoveChildren(Layer layerWithChildrenToRemove)
        {
            if (layerWithChildrenToRemove == null || layerWithChildrenToRemove.HasChildren == false)
                return;

            foreach (Layer layer in layerWithChildrenToRemove.GetChildren.ToList())
                RemoveLayer(layer);
        }
        /// <summary>
        /// beware this will obliterate children as well as top level layers, used before trying to add the file layers
        /// </summary>
        public void ClearAddedLayers()
        {
            // Keeps the first top-level layer, which Create*Layers makes the system root, and
            // removes the others from the end of the list.
            if (Layers.Count > 1)
            {
                while (Layers.Count > 1)
                    RemoveLayer(Layers[Layers.Count - 1]);
                //remove the top LayerLayers, deleting their children - this is just what RemoveLayer does.
            }
        }

        #endregion
        #region Layer Management
        /// <param name="layerID"></param>
        /// <param name="text"></param>
        /// <returns>to add to the layer change command for the future</returns>
        public Layer SetLayerName(int layerID, string text)
        {
            // Renames the layer found by a tree walk and returns it.
            Layer result = FindLayer(layerID);
            result.Name = text;
            return result;
        }
        #region Visibility
        /// <summary>
        /// Only the Hidden mode counts as invisible; an unknown ID is reported as visible.
        /// </summary>
        public bool GetVisibility(int layerID)
        {
            Layer l = FindLayer(layerID);
            if (l != null)
                if (l.Mode == Layer.Modes.Hidden)
                    return false;
            return true;
        }
        /// <summary>
        /// Increment layer LayerMode, fires LayerChanged event
        /// </summary>
        /// <returns>to add to the layer change command for the future</returns>
        public Layer IncrementLayerMode(int layerID)
        {
            // Moves the layer to the next mode, wrapping through GetNextMode. Clearing the cache
            // makes the next QuickFindLayer rebuild it at once instead of waiting up to a minute.
            Layer Layer = FindLayer(layerID);
            Layer.Mode = GetNextMode(Layer.Mode);
            // The layer changed event buffers a redraw. It won't call more than once per 100 ms.				
            lookUp.Clear();			
            return Layer;
        }
        /// <summary>
        /// sets layer LayerMode, fires LayerChanged event
        /// </summary>
        /// <returns>to add to the layer change command for the future</returns>
        public Layer SetLayerMode(int layerID, Layer.Modes mode)
        {
            Layer Layer = FindLayer(layerID);
            Layer.Mode = mode;
            // The layer changed event buffers a redraw. It won't call more than once per 100 ms.				
            lookUp.Clear();
            return Layer;
        }
        /// <summary>
        /// Decides what color an entity on this layer is drawn in. Locked wins and gives gray. An
        /// unlocked ByLayer layer gives the layer color. Null means the entity keeps its own color,
        /// which is also the result for an unknown ID.
        /// </summary>
        public Color? GetColorOverride(int layerID)
        {
            Layer layerRequested = QuickFindLayer(layerID);
            if (layerRequested != null)
            {
                if (layerRequested.Mode == Layer.Modes.Locked)
                    return System.Drawing.Color.Gray;
                else if (layerRequested.ColorMode == Layer.ColorModes.ByLayer)
                    return layerRequested.Color;
            }
            return null;
        }
        #endregion
        #region Color
        public Color GetLayerColor(int layerID)
        {
            // Read through a tree walk rather than the cache, so it reflects changes made since
            // the last rebuild.
            Layer Layer = FindLayer(layerID);
            return Layer.Color;
        }
        /// <summary>
        /// Fires LayerChanged event
        /// </summary>
        /// <returns>to add to the layer change command for the future</returns>
        public Layer SetLayerColor(int layerID, Color clr)
        {
            Layer Layer = FindLayer(layerID);
            Layer.Color = clr;
            // Setting a color also switches the layer to ByLayer, which is what makes
            // GetColorOverride return that color.
            Layer.ColorMode = Layer.ColorModes.ByLayer;
            // The layer changed event buffers a redraw. It won't call more than once per 100 ms.				
            lookUp.Clear();						
            return Layer;
        }
        public Layer SetLayerColorByEntity(int layerID)
        {
            Layer Layer = FindLayer(layerID);
            // Unlike SetLayerColor, an unknown ID is tolerated and null is returned.
            if (Layer != null)
            {
                Layer.ColorMode = Layer.ColorModes.ByEntity;
                // The layer changed event buffers a redraw. It won't call more than once per 100 ms.				
                lookUp.Clear();
            }
            return Layer;
        }
        /// <summary>
        /// Pass null to use the top level layers.
        /// </summary>
        /// <param name="layers"></param>
        public void SetLayerColorsForGrayScalePrint(List<Layer> layers)
        {
            // Null starts at the top-level list; recursive calls pass each layer's children.
            if (layers == null)
                layers = Layers;

            // Assumes the Products, Connections and Rooms system layers all exist, since their IDs
            // are read directly below.
            Layer prodLayer = GetSystemLayerByType(SystemLayers.Products);
            Layer connectionLayer = GetSystemLayerByType(SystemLayers.Connections);
            Layer roomsLayer = GetSystemLayerByType(SystemLayers.Rooms);
            foreach (Layer layer in layers)
            {
                // Only the layer itself or its direct parent is checked. For example, Luminaires
                // (parent Products) and Bridge Runs (parent Connections) turn black, while a layer
                // under Luminaires does not.
                bool isConnection = layer.ID == connectionLayer.ID || (layer.Parent != null && layer.Parent.ID == connectionLayer.ID);
                bool isProduct = layer.ID == prodLayer.ID || (layer.Parent != null && layer.Parent.ID == prodLayer.ID);
                // Parent layers outside Products and Connections are set to ByEntity and keep
                // their color. Leaves are always given a fixed ByLayer color: black, DarkGray for
                // Rooms, or Gray, so Zones or Background turn gray.
                if (layer.HasChildren)
                {
                    if (isConnection || isProduct)
                    {
                        layer.Color = Color.Black;
                        layer.ColorMode = Layer.ColorModes.ByLayer;
                    }
                    else
                        layer.ColorMode = Layer.ColorModes.ByEntity;

                    // Recursively set child values for child layers
                    SetLayerColorsForGrayScalePrint(layer.GetChildren);
                }
                else
                {
                    if (isConnection || isProduct)
                    {
                        layer.Color = Color.Black;
                        layer.ColorMode = Layer.ColorModes.ByLayer;
                    }
                    else if (layer.ID == roomsLayer.ID)
                    {
                        layer.Color = Color.DarkGray;
                        layer.ColorMode = Layer.ColorModes.ByLayer;
                    }
                    else
                    {
                        layer.Color = Color.Gray;
                        layer.ColorMode = Layer.ColorModes.ByLayer;
                    }
                }
            }
        }
        #endregion
        #region Reset
        /// <summary>
        /// Fills in Parent links top-down and leaves existing links alone. Only Children is stored
        /// by the registered protobuf fields, so parents must be rebuilt after loading.
        /// </summary>
        protected void SetParent(Layer l)
        {
            foreach (Layer c in l.GetChildren)
            {
                if (c.Parent == null)
                    c.Parent = l;
                if (c.HasChildren)
                    SetParent(c);
            }
        }
        #endregion
        #endregion
        #region Serialization

        /// <summary>
        /// Serializes with the model returned by EntityManager.DefineEntityMetaInfo.
        /// </summary>
        public byte[] ToByteArray()
        {
            RuntimeTypeModel model = EntityManager.DefineEntityMetaInfo();

            using (MemoryStream memoryStream = new MemoryStream())
            {
                try
                {
                    model.Serialize(memoryStream, this);
                }
                catch (Exception) { }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// protobuf surrogate for System.Drawing.Color, stored as one fixed-size 32-bit ARGB field.
        /// The uint and int casts reinterpret the same bits. A named color such as Color.Black
        /// comes back from FromArgb as an unnamed color, so it has the same ARGB but is not equal
        /// to Color.Black under Color's equality.
        /// </summary>
        [ProtoBuf.ProtoContract]
        private struct ProtoColor
        {
            [ProtoBuf.ProtoMember(1, DataFormat = ProtoBuf.DataFormat.FixedSize)]
            public uint argb;
            public static implicit operator Color(ProtoColor c)
            {
                return Color.FromArgb((int)c.argb);
            }
            public static implicit operator ProtoColor(Color c)
            {
                return new ProtoColor { argb = (uint)c.ToArgb() };
            }
        }

        /// <summary>
        /// Round-trips through bytes, so the copy has its own layer objects. Event subscribers and
        /// the global link are not carried over, and the result is null if deserialization fails.
        /// </summary>
        public LayerManager DeepCopy()
        {
            return byteToObject(ToByteArray());
        }
        /// <summary>
        /// Deserializes with protobuf-net's static Serializer and returns null on any exception.
        /// The after-deserialization callback rebuilds the ID generator, removes duplicates and
        /// builds the cache.
        /// </summary>
        public static LayerManager byteToObject(byte[] arr)
        {
            using (MemoryStream ms = new MemoryStream(arr))
            {
                try
                {
                    return ProtoBuf.Serializer.Deserialize<LayerManager>(ms);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Updates this layermanager to use the settings from layers
        /// </summary>
        /// <param name="layers"></param>
        public void TryToMergeLayerSettings(List<Layer> layers)
        {
            // Each imported layer is matched by name alone, taking the first name match anywhere
            // in the tree and ignoring parents. For example, an imported locked gray "Rooms" makes
            // the local "Rooms" locked and gray. Imported layers without a match are skipped.
            foreach(Layer importLayer in layers)
            {
                Layer local = FindLayer(importLayer.Name);

                if(local != null)
                {
                    local.Color = importLayer.Color;
                    local.Mode = importLayer.Mode;
                    local.ColorMode = importLayer.ColorMode;
                }
            }
        }
        /// <summary>
        /// Registers member names under fixed protobuf field numbers; these numbers are the stored
        /// format, so renumbering or reusing one would misread saved data. The IsDefined guards let
        /// the method be called repeatedly on the same model. The Color surrogate is registered
        /// only together with Layer.
        /// </summary>
        public static ProtoBuf.Meta.RuntimeTypeModel DefineLayerManagerMetaInfo(ProtoBuf.Meta.RuntimeTypeModel model)
        {
            if (model.IsDefined(typeof(Layer)) == false)
            {
                model.Add(typeof(Color), false).SetSurrogate(typeof(ProtoColor));
                var mti = model.Add(typeof(Layer), false);
                mti.Add(1, "ID");
                mti.Add(2, "Name");
                mti.Add(3, "IsSystemLayer");
                mti.Add(4, "colormode");
                mti.Add(5, "mode");
                mti.Add(6, "Color");
                mti.Add(7, "ParentColorLock");
                mti.Add(8, "ParentModeLock");
                mti.Add(9, "Children");
                mti.Add(10, "globalID");
                mti.Add(11, "Guid");
            }

            if (model.IsDefined(typeof(LayerManager)) == false)
            {
                var lmti = model.Add(typeof(LayerManager), false);
                lmti.Add(7, "Layers");
                // protobuf-net's SetCallbacks takes before-serialize, after-serialize,
                // before-deserialize and after-deserialize names in that order, so OnDeserialized
                // runs after loading.
                lmti.SetCallbacks(null, null, null, "OnDeserialized");
            }

            return model;
        }

        #endregion

        
        /// <summary>
        /// Steps to the next Modes value and wraps to 0 by counting enum names, which assumes the
        /// values run 0 to n-1 without gaps. For example, with four modes valued 0 to 3, mode 3
        /// becomes 0.
        /// </summary>
        public Layer.Modes GetNextMode(Layer.Modes mode)
        {
            return (Layer.Modes)(((int)mode + 1) % Enum.GetNames(typeof(Layer.Modes)).Length);
        }
        /// <summary>
        /// Gathers names from this tree and, when linked, the global tree. If "New Layer" is taken,
        /// StringHelper.GetUniqueName derives another name from it using a space separator.
        /// </summary>
        public string GetNewLayerName()
        {
            string defaultLayerName = "New Layer";
            List<string> allLayerNames = GetAllLayers().Select(x => x.Name).ToList();
            if (this.globalLayers != null)
            {
                allLayerNames.AddRange(globalLayers.GetAllLayers().Select(x => x.Name).ToList());
                allLayerNames.Distinct();
            }

            if (allLayerNames.Contains(defaultLayerName))
                return Common.StringHelper.GetUniqueName(defaultLayerName, allLayerNames, " ");
            return defaultLayerName;
        }
        /// <summary>
        /// If no layer exists or will be created, returns Connections layer
        /// </summary>
        /// <param name="wireTypeID">The ID of the wire object being used</param>
        /// <param name="isCrossDesign">Determines if enddesign and startdesign are the same or not</param>
        /// <param name="wasCreated">Whether the function was able to find an existing layer or create one</param>
        /// <param name="productAID"></param>
        /// <param name="productBID"></param>
        /// <returns>Connection Layer</returns>      
        public Layer DetermineConnectionLayer(int wireTypeID, bool isCrossDesign, out bool wasCreated, int productAID = -1, int productBID = -1)
        {
            // Every connection layer lives under the Connections system layer, so its absence is
            // an error rather than a fallback.
            Layer root = this.GetSystemLayerByType(SystemLayers.Connections);
            if(root == null)
            {
                throw new Exception("Failed to determine connection layer, missing connections layer.");
            }
            // Products come from the project's schedule; the default AC, low-voltage and DALI
            // wires decide the bridge and emergency cases below.
            Information.Product wireType = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(wireTypeID); //input value
            Information.Product productA = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productAID);
            Information.Product productB = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(productBID);
            Information.Product defaultAC = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true); //e.g. THHN
            Information.Product defaultLV = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(Products.WireConnectionRule.ConnectionWire.LowVoltage);
            Information.Product defaultDALI = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(Products.WireConnectionRule.ConnectionWire.DALI);

            if (wireType == null)
            {
                throw new Exception("Failed to determine connection layer, missing wire product.");
            }
            // The wire must be a Wire product. Ends, when given, must be controls or luminaires.
            if(wireType.Type != Information.Product.ObjectType.Wire || (productA != null && productA.Type != Information.Product.ObjectType.Control && productA.Type != Information.Product.ObjectType.Luminaire) || (productB != null && productB.Type != Information.Product.ObjectType.Control && productB.Type != Information.Product.ObjectType.Luminaire))
            {
                throw new Exception("Failed to determine connection layer, bad product types.");
            }

            // A default AC wire between two different designs always goes on Bridge Runs, which is
            // created and converted to global on first use.
            if(isCrossDesign && wireTypeID == defaultAC.ID)
            { 
                Layer bridgeLayer = this.GetSystemLayerByType(SystemLayers.BridgeRuns);
                if (bridgeLayer == null)
                {
                    wasCreated = true;
                    return AddBridgeLayer(true);
                }
                wasCreated = false;
                return bridgeLayer;
            }

            // Connection layers are named after the wire label. An LV or DALI wire with an
            // emergency luminaire at either end gets " EM", so a wire labelled "LV" to an
            // emergency fixture uses the layer "LV EM". Both ends must be given for the suffix.
            string label = wireType.Label;
            if(productA != null && productB != null)
            {
                if((defaultLV != null && wireTypeID == defaultLV.ID) || (defaultDALI != null && wireTypeID == defaultDALI.ID))
                {
                    if ((productA.Type == Information.Product.ObjectType.Luminaire && productA.IsEmergency) 
                        || (productB.Type == Information.Product.ObjectType.Luminaire && productB.IsEmergency))
                    {
                        label += " EM";
                    }
                }
            }

            // The name is searched only inside the Connections subtree, so a layer of the same
            // name elsewhere is not reused.
            Layer existing = FindLayer(label, root.GetChildren);

            if(existing != null)
            {
                wasCreated = false;
                return existing;
            }

            wasCreated = true;
            // A new connection layer is created under Connections and converted to global, which
            // needs a linked global manager.
            return AddConnectionChildLayer(label, true);
        }

        /// <summary>
        /// Helper function for compiling the list of layers for the viewport.
        /// </summary>
        /// <param name="A">Global Layers</param>
        /// <param name="B">Viewport Layers</param>
        /// <returns>a layer manager containing the merged changes of A and B</returns>
        public static LayerManager MergeLayersForViewport(LayerManager A, LayerManager B)
        {
            // Works on a serialized copy so that A itself is never changed. merge has no global
            // link, so its removals stay local.
            LayerManager merge = byteToObject(A.ToByteArray());
            // aToBMerge is merge's own live cache, so RemoveLayer calls on merge also drop the
            // removed subtrees' IDs from it.
            Dictionary<int, Layer> aToBMerge = merge.GetLookup();//global A
            Dictionary<int, Layer> remove = B.GetLookup();//viewport B

            //first remove all the conflicts, indicated by {ID found in both maps} AND {parent conflicts}
            int[] id_found_in_both_maps = aToBMerge.Keys.ToArray();
            // An ID present in both with a different place in the tree drops the global-side layer
            // and its subtree. For example, ID 12 top-level in A but under layer 3 in B is removed
            // here, and the next loop adds it back from B with B's parent.
            foreach (int id in id_found_in_both_maps)
            {
                if (remove.ContainsKey(id))
                {
                    if ((aToBMerge[id].Parent == null) != (remove[id].Parent == null))
                    {
                        //one has no parent and is therefore a top layer
                        merge.RemoveLayer(aToBMerge[id], false);
                        aToBMerge.Remove(id);
                    }
                    else if (aToBMerge[id].Parent != null && aToBMerge[id].Parent.ID != remove[id].Parent.ID)
                    {
                        merge.RemoveLayer(aToBMerge[id], false);
                        aToBMerge.Remove(id);
                    }
                }
            }
            //we now know that there are no parent ancestry conflicts, ID and parents, so stuff that remains in the viewport is fair game for deletion
            var viewport = new Dictionary<int, Layer>(aToBMerge); //viewport layers that must be deleted

            // Each viewport ID either copies the missing layer from B with its ancestors, or keeps
            // the existing layer and takes B's name. Colors and modes of kept layers stay as in A.
            // Every ID handled this way is dropped from viewport, so only layers of A that B lacks
            // remain there.
            foreach (int id in remove.Keys)
            {
                if (aToBMerge.ContainsKey(id) == false) //ID was created in the viewport
                {
                    Layer localcopy = merge.FindLayer(id);
                    if (localcopy == null)
                    {
                        // The layer is copied with its ID and any missing ancestors; a system
                        // layer named "Corrections" is forced hidden.
                        MergeLayerForViewport(merge, remove[id]);
                        Layer newLayerMade = merge.FindLayer(id);
                        if(newLayerMade != null && newLayerMade.Name == "Corrections" && newLayerMade.IsSystemLayer)
                        {
                            newLayerMade.Mode = Layer.Modes.Hidden;
                        }
                    }
                    else
                    {
                        //these two are the result of deferred naming replication
                        viewport.Remove(id); //if not global active, but is found in global, leave it alone
                        if (localcopy.Name != remove[id].Name) //name update
                        {
                            localcopy.Name = remove[id].Name;
                            if (remove[id].Name == "Corrections" && remove[id].IsSystemLayer)
                                localcopy.Mode = Layer.Modes.Hidden; //force corrections layers to re-hide
                        }
                    }
                }
                else //it exists in both
                {
                    //these two are also the result of deferred naming replication
                    viewport.Remove(id);//if global active and exists in viewport, leave it alone
                    // GetLayer falls back to a tree walk, so the lookup works even though layers
                    // merged above were never cached.
                    Layer localcopy = merge.GetLayer(id);
                    if (localcopy.Name != remove[id].Name)
                    {
                        localcopy.Name = remove[id].Name;
                        if (remove[id].Name == "Corrections" && remove[id].IsSystemLayer)
                            localcopy.Mode = Layer.Modes.Hidden;
                    }
                }
            }

            // Links to the global manager are cut, since the merged manager stands alone. Only
            // GlobalID values above 0 are cleared, so a layer with GlobalID 0 keeps it.
            foreach (Layer l in merge.GetAllLayers())
            {
                if (l.GlobalID > 0)
                {
                    //copy layer properties
                    string lname = l.Name; //to keep from forgetting now that we removed GlobalID.
                    Layer.ColorModes lcm = l.ColorMode;
                    Layer.Modes lm = l.Mode;
                    Color colo = l.Color;
                    //remove global ID from layer, since layers use localID in their collections
                    l.GlobalID = -1;
                    l.Name = lname;
                    l.ColorMode = lcm;
                    l.Mode = lm;
                    l.Color = colo;
                }
            }

            // Layers whose IDs the viewport lacks are removed, system layers included, so the
            // result holds only IDs found in B.
            foreach (int id in viewport.Keys)
            {
                merge.RemoveLayer(viewport[id], false);
            }

            return merge;
            
        }

        /// <summary>
        /// Helper function for MergeLayersForViewport, recursively adds missing parents and their children into a layermanager.
        /// </summary>
        /// <param name="merge"></param>
        /// <param name="origLayer"></param>
        private static void MergeLayerForViewport(LayerManager merge, Layer origLayer)
        {
            // Copies one viewport layer into merge with its ID and Guid kept and GlobalID -1.
            // Missing ancestors are copied first by recursion, ending at a top-level layer.
            // Children are not copied here; the outer loop reaches each child ID on its own.
            Layer newlayer;
            
            if (origLayer.Parent == null)
            {
                //merge into with preserved ID
                newlayer = new Layer(origLayer.ID, origLayer.Guid, origLayer.Name, origLayer.Color, origLayer.ColorMode, origLayer.Mode, origLayer.IsSystemLayer, -1);
                merge.MergeLayer(newlayer, null);
            }
            else
            {
                Layer prev_sys_layer = merge.FindLayer(origLayer.Parent.ID);
                if (prev_sys_layer != null)
                {
                    //System found immediately
                    newlayer = new Layer(origLayer.ID, origLayer.Guid, origLayer.Name, origLayer.Color, origLayer.ColorMode, origLayer.Mode, origLayer.IsSystemLayer, -1);
                    merge.MergeLayer(newlayer, prev_sys_layer);
                }
                else
                {
                    //parent must be merged in first (recursive case)
                    MergeLayerForViewport(merge, origLayer.Parent);
                    prev_sys_layer = merge.FindLayer(origLayer.Parent.ID);

                    if (prev_sys_layer != null)
                    {
                        newlayer = new Layer(origLayer.ID, origLayer.Guid, origLayer.Name, origLayer.Color, origLayer.ColorMode, origLayer.Mode, origLayer.IsSystemLayer, -1);
                        merge.MergeLayer(newlayer, prev_sys_layer);
                    }
                }
            }
        }

        /// <summary>
        /// Payload of LayerConverted: the global layer's ID and the local layer it now stands for;
        /// viewports use both to link or fold their matching layer.
        /// </summary>
        public class CondenseLayerArgs
        {
            public int GlobalId;
            public Layer ToCondense;
            public CondenseLayerArgs(int global, Layer toCondenseLayer)
            {
                GlobalId = global;
                ToCondense = toCondenseLayer;
            }
        }
    }
}
