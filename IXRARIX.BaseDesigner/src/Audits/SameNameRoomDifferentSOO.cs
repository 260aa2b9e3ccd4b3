/*
 * Reports rooms that share a label but are assigned different SOO configurations, and runs only
 * when SOO2Manager holds at least one configuration. It first gathers every room from the audit
 * manager's layout and symbol-group drawings by label, noting labels seen more than once. It then
 * compares the assigned configuration IDs for each repeated label. On a conflict it emits one
 * error per drawing that lists the rooms with that label.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class SameNameRoomDifferentSOO : Audit
    {
        public SameNameRoomDifferentSOO() : base()
        {
            DisplayName = "Multi SOO Room";
            Description = "Checks for rooms with the same name that have been assigned different SOO.";
            canIgnore = false;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            if (IXRARIX.Project.Project.Instance.SOO2Manager.configurationCount > 0)
            {
                Dictionary<string, List<DrawingEntity>> roomNames = new Dictionary<string, List<DrawingEntity>>();
                HashSet<string> duplicateNames = new HashSet<string>();
                foreach (var drawData in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
                {
                    foreach (Room room in drawData.EntMgr.GetAllRooms())
                    {
                        // The label is the dictionary key with the default string comparer, so
                        // "Kitchen" and "kitchen" are separate names.
                        if (roomNames.ContainsKey(room.Label))
                        {
                            duplicateNames.Add(room.Label);
                        }
                        else
                        {
                            roomNames[room.Label] = new List<DrawingEntity>();
                        }
                        roomNames[room.Label].Add(new DrawingEntity(drawData.ID, room));
                    }
                }

                foreach (var duplicateName in duplicateNames)
                {
                    // SOOID starts at -1 and takes the first assigned configuration ID. Example:
                    // assigned IDs 3, 3 and 5 give a conflict, while 3, 3 with one unassigned room
                    // do not, because unassigned rooms are ignored.
                    int SOOID = -1;
                    bool hasConflict = false;
                    foreach (var room in roomNames[duplicateName])
                    {
                        var SOOConfig = IXRARIX.Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(room.EntityID, room.DrawingID);
                        if (SOOConfig != null)
                        {
                            if (SOOID < 1)
                            {
                                SOOID = SOOConfig.ID;
                            }
                            else if (SOOID != SOOConfig.ID)
                            {
                                hasConflict = true;
                            }
                        }
                    }

                    if (hasConflict)
                    {
                        // Rooms with the label are grouped by DrawingID, and each group becomes
                        // its own error message.
                        foreach (var dwg in from x in roomNames[duplicateName] group x by x.DrawingID)
                        {
                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Multi SOO Room", dwg.Key, dwg.Select(x=> x.Ent).ToList());
                            msg.Type = AuditMessage.MessageType.Error;
                            msg.Description = duplicateName + " has multiple SOO assigned";

                            Messages.Add(msg);
                        }
                    }
                }
            }
        }
    }
}
