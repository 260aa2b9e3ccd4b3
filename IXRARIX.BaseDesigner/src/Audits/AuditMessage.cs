using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Audits
{
    /// <summary>
    /// Defines audit messages, which are collected by audits and displayed to the user after the audit is finished.
    /// </summary>
    public class AuditMessage
    {
        /// <summary>
        /// Warning and Error are the two severities audits assign.
        /// </summary>
        public enum MessageType { Warning, Error}

        //special identifier, something to do with the entity this points to, but not the entity
        public int ID;

        public MessageType Type { get; set; }

        /// <summary>
        /// Name of the issue detected (if applicable)
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Message detailing the issue
        /// </summary>
        public string Description { get; set; } = "";

        /// <summary>
        /// The EntityManager's ID of the drawing the message pertains to
        /// </summary>
        public int DrawingID { get; set; }

        public List<Entity> Entities { get; set; }

        public string AuditName { get; set; }

        public List<AuditQuickFix> AuditQuickFixes { get; set; } = new List<AuditQuickFix>();

        /// <summary>
        /// A null audit leaves AuditName null; the entity list is kept as passed, not copied.
        /// </summary>
        public AuditMessage(Audit audit, int id, string title, int drawing, List<Entity> ents)
        {
            ID = id;
            Title = title;
            DrawingID = drawing;
            Entities = ents;
            if (audit!= null)
            AuditName = audit.DisplayName;
        }
    }
}
