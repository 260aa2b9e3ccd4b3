/*
 * Holds a named list of audit messages that can be tied to one drawing; DrawingID stays -1 unless
 * the three-argument constructor supplies it.
 */
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Audits
{
    public class AuditGroup
    {
        public string Name { get; set; }
        public List<AuditMessage> Messages { get; set; }
        public int DrawingID { get; set; } = -1;

        public AuditGroup(string name, List<AuditMessage> messages)
        {
            Name = name;
            Messages = messages;
        }

        public AuditGroup(string name, int drawingID, List<AuditMessage> messages)
        {
            Name = name;
            Messages = messages;
            DrawingID = drawingID;
        }
    }
}
