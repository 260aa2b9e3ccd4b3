/*
 * Warns about every room whose boundary crosses itself, in each drawing data the AuditManager
 * lists, because such rooms will not clip sensor patterns. Each warning targets one room and
 * offers a Reshape room quick fix.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Audits
{
    public class SelfCrossingRoomAudit : Audit
    {
        public SelfCrossingRoomAudit() : base()
        {
            this.DisplayName = "Self-Crossing Room Audit";
            this.Description = "Check for rooms whose boundaries cross themselves (cannot clip sensor patterns).";
            // canIgnore is false and no requires flag is set, so the base check passes whenever a
            // manager exists and Ignored is false.
            canIgnore = false;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            //check all rooms in all drawings
            foreach (BaseDesignerData data in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                foreach (Room r in data.EntMgr.GetAllType<Room>())
                {
                    if (r.IsSelfCrossing())
                    {
                        AuditMessage message = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Self-Crossing Room", data.ID, new List<Entity>() { r });
                        message.Type = AuditMessage.MessageType.Warning;
                        message.Description = "Will not clip sensor patterns";
                        AddQuickFix(message);
                        Messages.Add(message);
                    }
                }
            }
        }

        private void AddQuickFix(AuditMessage msg)
        {
            // The fix reuses the message's entity list, which holds only the room, and names the
            // LineEdit command.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Reshape room", msg, "LineEdit") { Entities = msg.Entities });
        }
    }
}
