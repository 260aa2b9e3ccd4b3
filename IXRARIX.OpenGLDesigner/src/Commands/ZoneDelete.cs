/*
 * Deletes the zone whose ID is passed in OptionalParameter. Start parses the ID, looks up the zone
 * and runs Execute; if parsing fails it only shows an error notification. Execute removes the
 * zone's outline entities and label from the entity manager and scene, and unlinks the label. It
 * then asks ZoneManager to remove the zone and re-syncs product zone labels. Finally it flags
 * riser regeneration and records undo and redo.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("ZoneDelete")]
    public class ZoneDelete : baseOpenGLCommand
    {
        public ZoneDelete(OpenGLDesigner designer) : base(designer)
        {
            _id = 15;
            _name = "ZoneDelete";
            _shortcutKey = "zd";
            ChainSelection = false;
            StatusBarName = "ZONE DELETE";
        }

        /// <summary>
        /// Null when GetZone finds no zone for the ID; Execute still runs in that case.
        /// </summary>
        private Zone aZone { get; set; }

        [Browsable(false)]
        public int ZoneID { get; set; }

        protected override void StepCompleted()
        {
            //not used
        }

        public override void Start()
        {
            int val = 0;
            if (int.TryParse(OptionalParameter, out val))
            {
                ZoneID = val;
                aZone = IXRARIX.Project.Project.Instance.ZoneManager.GetZone(ZoneID);
                Execute();
            }
            else
            {
                designer.UI.ShowNotificationBar("Invalid ZoneID, could not remove Zone", IXRARIX.BaseDesigner.AppUIController.NotificationType.Error);
            }
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            List<Entity> changes = new List<Entity>();
            EntityChanges changesEnt;
            if (aZone != null)
            {
                foreach (int outlineID in aZone.OutlineIDs)
                {
                    // Outline IDs that the entity manager cannot remove return null and are
                    // skipped.
                    Entity temp = OGdesigner.EntManager.RemoveEntity(outlineID);
                    if (temp != null)
                    {
                        changes.Add(temp);
                    }
                }
                if (aZone.LabelText != null)
                {
                    // The label joins the outlines, so scene removal and the undo snapshot include
                    // it.
                    changes.Add(aZone.LabelText);
                    IXRARIX.Project.Project.Instance.ZoneManager.UnlinkZoneFromLabel(aZone);
                }
            }

            if (changes.Count > 0)
            {
                OGdesigner.SceneRemove(changes);
                OGdesigner.SelectedClear();
            }

            undoRedo.CreateUndo(changes);

            // A failed removal only shows a notification; label sync, riser flagging and undo
            // recording still happen.
            if (!IXRARIX.Project.Project.Instance.ZoneManager.RemoveZone(aZone))
            {
                designer.UI.ShowNotificationBar("Could not remove Zone", IXRARIX.BaseDesigner.AppUIController.NotificationType.Error);
            }

            changesEnt = IXRARIX.Project.Project.Instance.ZoneManager.SyncZonesProductLabels(designer.DesignerID);
            OGdesigner.SelectedClear();
            // Removed or modified product labels leave the scene and modified or added ones
            // return.
            OGdesigner.SceneRemove(changesEnt.CombinedRemovedModified);
            OGdesigner.SceneAdd(changesEnt.CombinedModifiedAdded);
            OGdesigner.Draw();
            IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;
            undoRedo.CreateRedo(null);
            CreateUndoItem();

            return true;
        }
    }
}
