/*
 * Each class is a one-shot display command: Start calls Execute directly, which typically sets or
 * flips a display flag on the current designer's entity manager, has the matching manager rebuild
 * the affected entities, takes the removed or modified entities out of the scene, adds the
 * modified or added ones back and redraws. Most commands then push the same setting to the layout
 * or symbol group designers the project returns. The three wire and room label commands wrap their
 * change in undo and redo data; the others change state without recording an undo item.
 */
using System;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.PropertyPanel;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Project;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// UpdateWireLabelVisibilites command class
    /// </summary>
    public class UpdateWireLabelVisibilites : baseOpenGLCommand
    {
        /// <summary>
        /// Wire product IDs whose length labels should be shown, set by the caller before Start.
        /// Null is treated as an empty set, which turns wire labels off. Execute stores this same
        /// set instance in the entity manager and in the other designers, so they all share it
        /// afterwards.
        /// </summary>
        public HashSet<int> newSelectedWireIDs;

        #region Constructor
        public UpdateWireLabelVisibilites(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_WIRE_PHASE;
            _name = "UpdateWireLabelVisibilites";
            _shortcutKey = "";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "UPDATE WIRE LABEL VISIBILITIES";
        }
        #endregion

        #region OpenGLCommand Methods
        /// <summary>
        /// Starts the Update
        /// </summary>
        public override void Start()
        {
            Execute();
        }
        /// <summary>
        /// Executes the Update
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            // Both sets are created empty when missing, so the comparison and assignment below
            // never see null.
            if (designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs == null)
            {
                designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs = new HashSet<int>();
            }
            if (newSelectedWireIDs == null)
            {
                newSelectedWireIDs = new HashSet<int>();
            }

            // selections are the same but we still want to give the user a status message for validation
            if (newSelectedWireIDs.Count == designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs.Count)
            {
                // Equal counts plus every new ID present means the same set, e.g. {3, 5} against
                // {5, 3}; then only the status message is raised, with no undo entry and no scene
                // change. {3, 5} against {3, 7} falls through to the update.
                bool sameIDs = true;

                foreach (int wireID in newSelectedWireIDs)
                {
                    if (!designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs.Contains(wireID))
                    {
                        sameIDs = false;
                        break;
                    }
                }
                if (sameIDs)
                {
                    RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Updated Wire Label Visibilities"));
                    return true;
                }
            }

            // Deep copies of every length label taken before anything changes, used below to build
            // the undo before state.
            List<Entity> before = new List<Entity>();
            foreach (Entity ent in designer.EntManager.WireLengthLabels.GetAllLengthLabels())
            {
                before.Add(ent.DeepCopy());
            }

            // Undo is opened only after the copies exist and before the manager's set is replaced.
            undoRedo.CreateUndo();

            // The visibility flag follows the set: an empty selection hides labels, any ID shows
            // them.
            designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs = newSelectedWireIDs;
            designer.EntManager.WireLengthLabels.ShowWireLabels = newSelectedWireIDs.Count > 0;

            EntityChanges changes = designer.EntManager.WireLengthLabels.SyncLabels();

            List<Entity> after = new List<Entity>();

            // Keeps the pre-change copy of each label the sync removed or modified; added labels
            // have no copy. E.g. before holds labels 10 and 11, the sync removes 10, modifies 11
            // and adds 12: after holds the old 10 and 11.
            foreach (Entity entity in changes.CombinedRemovedModified)
            {
                Entity matchingEnt = before.FirstOrDefault(x => x.ID == entity.ID);
                if (matchingEnt != null)
                {
                    after.Add(matchingEnt);
                }
            }

            // Replaces the undo's before entities with those copies; the same array is then passed
            // to SceneRemove before the synced labels are added.
            undoRedo.GetBefore.Ents = after.ToArray();

            OGdesigner.SceneRemove(undoRedo.GetBefore.Ents);
            OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
            OGdesigner.Draw();
            selectedEntities.Clear();
            designer.SetSensorPatternUI();


            //update all the other loaded designers (everything except System Designer)
            foreach (BaseDesignerData data in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // Other designers get the flag and the very same ID set instance; their label
                // entities are not resynced here.
                if (data.ID != designer.DesignerID)
                {
                    data.EntMgr.WireLengthLabels.ShowWireLabels = designer.EntManager.WireLengthLabels.ShowWireLabels;
                    data.EntMgr.WireLengthLabels.ShownWireLabelProductIDs = designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs;
                }
            }

            // Redo holds the labels the sync added or modified; CreateUndoItem follows once both
            // sides are set.
            undoRedo.CreateRedo(changes.CombinedModifiedAdded);

            CreateUndoItem();
            
            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Updated Wire Label Visibilities"));
            return true;
        }
        #endregion
    }

    /// <summary>
    /// ToggleWireLengthLabels command class
    /// </summary>
    public class ToggleWireLengthLabels : baseOpenGLCommand
    {
        #region Constructor
        public ToggleWireLengthLabels(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_WIRE_PHASE;
            _name = "ToggleWireLengthLabels";
            _shortcutKey = "";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE WIRE LENGTH LABELS";
        }
        #endregion

        #region OpenGLCommand Methods
        /// <summary>
        /// Starts the Toggle Wire Dimensions
        /// </summary>
        public override void Start()
        {
            Execute();
        }
        /// <summary>
        /// Executes the Toggle Wire Dimensions
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            // Undo is opened before the flag flips; unlike the room label toggle, no entities are
            // passed to it.
            undoRedo.CreateUndo();


            designer.EntManager.WireLengthLabels.ShowWireLabels = !designer.EntManager.WireLengthLabels.ShowWireLabels;

            if (designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs == null)
            {
                designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs = new HashSet<int>();
            }
            // Turning labels on with no wire types chosen seeds the set with the default wire
            // type's ID; if there is no default product the set stays empty.
            if (designer.EntManager.WireLengthLabels.ShowWireLabels && designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs.Count == 0)
            {
                Product product = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
                if (product != null)
                {
                    designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs.Add(product.ID);
                }
            }

            EntityChanges changes = designer.EntManager.WireLengthLabels.SyncLabels();

            // Entities the sync removed or modified leave the scene before the modified and added
            // ones are put back, so a modified label is taken out before its new state is added.
            OGdesigner.SceneRemove(changes.CombinedRemovedModified);
            OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
            OGdesigner.Draw();
            selectedEntities.Clear();

            undoRedo.CreateRedo(changes.CombinedModifiedAdded);

            CreateUndoItem();



            //update all the other loaded designers (everything except System Designer)
            foreach (BaseDesignerData data in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // Other designers get the new flag and the same ID set instance after the undo
                // item is created; their labels are not resynced here.
                if (data.ID != designer.DesignerID)
                {
                    data.EntMgr.WireLengthLabels.ShowWireLabels = designer.EntManager.WireLengthLabels.ShowWireLabels;
                    data.EntMgr.WireLengthLabels.ShownWireLabelProductIDs = designer.EntManager.WireLengthLabels.ShownWireLabelProductIDs;
                }
            }

            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Toggled Room Label visibility"));

            return true;
        }
        #endregion
    }

    /// <summary>
    /// ToggleRoomLabels command class
    /// </summary>
    public class ToggleRoomLabels : baseOpenGLCommand
    {
        #region Constructor
        public ToggleRoomLabels(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_WIRE_PHASE;
            _name = "ToggleRoomLabels";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE ROOM LABELS";
        }
        #endregion

        #region OpenGLCommand Methods
        /// <summary>
        /// Starts the Toggle Room Labels
        /// </summary>
        public override void Start()
        {
            Execute();
        }
        /// <summary>
        /// Executes the Toggle Room Labels
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            // Undo captures every room and label before the toggle, and redo captures the same
            // query after the sync, so both sides hold the full room and label set rather than
            // only the changed entities.
            undoRedo.CreateUndo(designer.EntManager.RoomLabels.GetAllRoomsAndLabels());


            designer.EntManager.RoomLabels.ShowRoomNames = !designer.EntManager.RoomLabels.ShowRoomNames;

            // The UI event is raised after the flag flips and before the labels are synced.
            Project.Project.Instance.UI.RaiseUpdateRoomLabelsVisibility();

            EntityChanges changes = designer.EntManager.RoomLabels.SyncLabels();

            OGdesigner.SceneRemove(changes.CombinedRemovedModified);
            OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
            OGdesigner.Draw();
            selectedEntities.Clear();

            undoRedo.CreateRedo(designer.EntManager.RoomLabels.GetAllRoomsAndLabels());

            CreateUndoItem();



            //update all the other loaded designers (everything except System Designer)
            foreach (BaseDesignerData data in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                // Other designers only receive the flag; their room labels are not synced or
                // redrawn here.
                if (data.ID != designer.DesignerID)
                {
                    data.EntMgr.RoomLabels.ShowRoomNames = designer.EntManager.RoomLabels.ShowRoomNames;
                }
            }

            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Toggled Room Label visibility"));

            return true;
        }
        #endregion
    }

    /// <summary>
    /// ToggleProduct command class
    /// </summary>
    public class ToggleProductVisibility : baseOpenGLCommand
    {
        #region Constructor
        public ToggleProductVisibility(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_WIRE_PHASE;
            _name = "ToggleProduct";
            _shortcutKey = "tl";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE PRODUCT";
        }
        #endregion

        #region OpenGLCommand Methods
        /// <summary>
        /// Start the Toggle Product
        /// </summary>
        public override void Start()
        {
            Execute();
        }


        /// <summary>
        /// Executes the Toggle Product
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            // Without a product system layer nothing changes, but success is still reported.
            Layer layer = designer.EntManager.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Product);

            if (layer != null)
            {
                bool visible = true;

                // The product layer flips between Editable and Hidden. Any other mode counts as
                // not visible, so it becomes Editable.
                if (layer.Mode == Layer.Modes.Editable)
                {
                    visible = false;
                }
                // Applied through the layers panel rather than by setting Mode directly; the check
                // below reads layer.Mode afterwards to decide the scene update.
                designer.LayersPanel.ChangeLayerState(layer.ID, visible ? Layer.Modes.Editable : Layer.Modes.Hidden);

                Entity[] entities = designer.EntManager.GetEntitiesByLayer(layer.ID, true);
                // Hidden: the layer's entities leave the scene. Editable: they are removed and
                // added again, so the scene holds them in their current state.
                if (layer.Mode != Layer.Modes.Editable)
                {

                    OGdesigner.SceneRemove(entities);
                }
                else
                {
                    OGdesigner.SceneRemove(entities);
                    OGdesigner.SceneAdd(entities, true);
                }

                OGdesigner.Draw();
                selectedEntities.Clear();

                entities = null;
                layer = null;
            }

            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Toggled Product Label visibility"));

            return true;
        }
        #endregion
    }

    /// <summary>
    /// ToggleTag command class
    /// </summary>
    public class ToggleTagVisibility : baseOpenGLCommand
    {
        #region Constructor
        public ToggleTagVisibility(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_WIRE_PHASE;
            _name = "ToggleTag";
            _shortcutKey = "tl";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE TAG";
        }
        #endregion
        /// <summary>
        /// Hands all product inserts of the given manager to that manager's AddTag and returns the
        /// entities that call produces; Execute uses it for the current designer and, concurrently,
        /// for the others.
        /// </summary>
        public List<Entity> AddTag(EntityManager mgr)
        {
            ProductInsert[] products = mgr.Products;
            return mgr.AddTag(products);
        }


        #region OpenGLCommand Methods
        /// <summary>
        /// Start the Toggle Tag
        /// </summary>
        public override void Start()
        {
            Execute();
        }


        /// <summary>
        /// Executes the Toggle Tag
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            // The flag flips before AddTag runs; the returned entities are then removed from and
            // re-added to the scene.
            designer.EntManager.ShowProductTags = !designer.EntManager.ShowProductTags;
            var entities = AddTag(designer.EntManager);
            OGdesigner.SceneRemove(entities);
            OGdesigner.SceneAdd(entities, true);
            OGdesigner.Draw();
            selectedEntities.Clear();

            //update all the other loaded designers (everything except System Designer)
            System.Threading.Tasks.Parallel.ForEach(Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), data =>
            {
                // This body runs through Parallel.ForEach, so iterations can run at the same time
                // on thread-pool threads, each on its own entity manager; the tag entities
                // returned for other designers are discarded and no scene is updated for them.
                if (data.ID != designer.DesignerID)
                {
                    data.EntMgr.ShowProductTags = designer.EntManager.ShowProductTags;
                    AddTag(data.EntMgr);
                }
            }
            );





            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Toggled Product Label visibility"));

            return true;
        }
        #endregion
    }

    /// <summary>
    /// ToggleCatalogDisplay command class
    /// </summary>
    public class ToggleCatalogDisplay : baseOpenGLCommand
    {
        /// <summary>
        /// Passes the current designer's product inserts to AddCatalogLabel and returns the
        /// resulting entities.
        /// </summary>
        public List<Entity> AddCatalogLable(bool visible, float height)
        {
            ProductInsert[] products = designer.EntManager.Products;

            return designer.EntManager.AddCatalogLabel(products);

        }
        #region Constructor
        public ToggleCatalogDisplay(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_WIRE_PHASE;
            _name = "ToggleCatalogDisplay";
            _shortcutKey = "ko";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE CATALOG DISPLAY";
        }
        #endregion

        #region OpenGLCommand Methods
        /// <summary>
        /// Starts the Toggle Catalog Display
        /// </summary>
        public override void Start()
        {
            Execute();
        }
        /// <summary>
        /// Executes the Toggle Catalog Display
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            // RemoveTextFromSymbols is set to true just before, so ChangeSymbolStyle receives
            // false on every run.
            Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols = true;

            Project.Project.Instance.ProductSchedule.ChangeSymbolStyle(!Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols);

            // This loop has no ID check, so the current designer is processed too; labels and
            // catalog are switched on rather than flipped.
            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                data.EntMgr.SensorPatternMgr.ClearBaseSymbols();
                data.EntMgr.ShowProductLabels = true;
                data.EntMgr.ShowProductCatalog = true;
                // Each layout's own products get their catalog labels from that layout's manager.
                data.EntMgr.AddCatalogLabel(data.EntMgr.Products);

                // Every product is flagged before CheckProductsForRefreshFlag runs, so the check
                // sees all of them; connection end points are then updated for that designer.
                foreach (var prod in data.EntMgr.Products)
                {
                    prod.refreshSymbol = true;
                }
                data.EntMgr.CheckProductsForRefreshFlag();
                Project.Project.Instance.Connections.UpdateConnectionEndPoints(data.ID, null);
            }





            // The current designer is refreshed once with its own products after all designers
            // were processed.
            OGdesigner.RefreshDesigner(null, designer.EntManager.Products, null);
            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Toggled Product Zone Label visibility"));

            return true;
        }
        #endregion
    }

    /// <summary>
    /// TurnSensorPatternsOff command class
    /// </summary>
    public class TurnSensorPatternsOff : baseOpenGLCommand
    {
        #region Constructor
        public TurnSensorPatternsOff(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_DAYLIGHT_SENSORPATTERN;
            _name = "TurnSensorPatternsOff";
            _shortcutKey = "off";
            StatusBarName = "TURN SENSOR PATTERNS OFF";
        }
        #endregion

        #region OpenGLCommand Methods
        /// <summary>
        /// Starts the Turn Sensor Patterns
        /// </summary>
        public override void Start()
        {
            Execute();
        }
        /// <summary>
        /// Executes the Turn Sensor Patterns
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            // Sets patterns invisible rather than toggling, so running it again leaves the flag
            // false.
            designer.EntManager.SensorPatternMgr.PatternsVisible = false;

            // Collects the block ID of each product insert; the set drops duplicates when products
            // share a block. Each product must be a BlockInsert, otherwise the cast throws
            // InvalidCastException.
            HashSet<int> blockIds = new HashSet<int>();
            for (int i = 0; i < OGdesigner.EntManager.Products.Length; i++)
            {
                blockIds.Add(((BlockInsert)(OGdesigner.EntManager.Products[i])).BlockID);
            }

            // Those block IDs are taken out of the scene before room outlines and patterns are
            // resynced.
            OGdesigner.SceneRemove(blockIds.ToList());
            designer.EntManager.SyncProductRoomOutlines();

            // The pattern manager's changes are applied in the same remove-then-add order as the
            // other commands.
            EntityChanges changes = OGdesigner.EntManager.SensorPatternMgr.UpdatePatterns(OGdesigner.EntManager.Products, false);
            OGdesigner.SceneRemove(changes.CombinedRemovedModified);
            OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
            OGdesigner.Draw();
            selectedEntities.Clear();

            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Toggled sensor pattern visibility"));

            return true;
        }
        #endregion
    }

    /// <summary>
    /// ToggleZoneLabelVisibility comand class
    /// </summary>
    public class ToggleZoneLabelVisibility : baseOpenGLCommand
    {
        #region Constructor
        public ToggleZoneLabelVisibility(OpenGLDesigner designer)
            : base(designer)
        {
            _id = (int)EditorCommands.EDITORCOMMAND_WIRE_PHASE;
            _name = "ToggleZoneLabel";
            _shortcutKey = "tz";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "TOGGLE ZONE LABEL";
        }
        #endregion

        #region OpenGLCommand Mehods
        /// <summary>
        /// Starts the Toggle Zone Label
        /// </summary>
        public override void Start()
        {
            Execute();
        }
        /// <summary>
        /// Executes the Toggle Zone Label
        /// </summary>
        /// <returns>Success</returns>
        public override bool Execute()
        {
            designer.EntManager.ShowProductZoneLabels = !designer.EntManager.ShowProductZoneLabels;

            // The zone manager syncs this designer's zone labels after the flag flips and returns
            // the changes applied to the scene below.
            EntityChanges changes = Project.Project.Instance.ZoneManager.SyncZonesProductLabels(designer.DesignerID);
            OGdesigner.SceneRemove(changes.CombinedRemovedModified);
            OGdesigner.SceneAdd(changes.CombinedModifiedAdded, true);
            OGdesigner.Draw();
            selectedEntities.Clear();


            //update all the other loaded designers (everything except System Designer)
            System.Threading.Tasks.Parallel.ForEach(IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(), data =>
            {
                // Other designers are updated concurrently through Parallel.ForEach, each with its
                // own designer ID; their sync results are discarded and no scene is updated for
                // them.
                if (data.ID != designer.DesignerID)
                {
                    data.EntMgr.ShowProductZoneLabels = designer.EntManager.ShowProductZoneLabels;
                    Project.Project.Instance.ZoneManager.SyncZonesProductLabels(data.ID);
                }
            }
             );



            RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("Toggled Product Zone Label visibility"));

            return true;
        }
        #endregion
    }
}
