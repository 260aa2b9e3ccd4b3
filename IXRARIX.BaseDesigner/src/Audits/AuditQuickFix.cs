using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Audits
{
    /// <summary>
    /// A fix offered with an audit message. Type selects how it is applied, and Entities are the
    /// targets.
    /// </summary>
    public class AuditQuickFix
    {
        public enum FixType
        {
            ChangeProduct,
            MountingHeight,
            Materials,
            MessageOnly,
            Command,
            SOO,
            Network
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public FixType Type { get; set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; }

        /// <summary>
        /// Gets or sets the entities.
        /// </summary>
        /// <value>The entities.</value>
        public List<Entity> Entities { get; set; } = new List<Entity>();

        /// <summary>
        /// Gets or sets a value indicating whether this instance can apply all.
        /// </summary>
        /// <value><c>true</c> if this instance can apply all; otherwise, <c>false</c>.</value>
        public bool CanApplyAll { get; set; }

        /// <summary>
        /// Gets the parent audit message.
        /// </summary>
        /// <value>The parent audit message.</value>
        public AuditMessage ParentAuditMsg { get; }

        /// <summary>
        /// Gets or sets the optional arguments.
        /// </summary>
        /// <value>The optional arguments.</value>
        public object OptionalArgs { get; set; }

        /// <summary>
        /// Gets or sets the name of the command.
        /// </summary>
        /// <value>The name of the command.</value>
        public string CommandName { get; set; } = "";

        /// <summary>
        /// Gets or sets a value indicating whether [use tooltip ent].
        /// </summary>
        /// <value><c>true</c> if [use tooltip ent]; otherwise, <c>false</c>.</value>
        public bool UseTooltipEnt { get; set; }

        /// <summary>
        /// Creates a copy that shares everything but the entity list, so one fix can be applied to
        /// a different set of entities.
        /// </summary>
        public AuditQuickFix CopyWithNewEnts(List<Entity> ents)
        {
            return new AuditQuickFix(Message, ParentAuditMsg, Type)
            {
                CanApplyAll = CanApplyAll,
                Entities = ents,
                OptionalArgs = OptionalArgs,
                CommandName = CommandName,
                UseTooltipEnt = UseTooltipEnt
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditQuickFix" /> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="auditMessage">The audit message.</param>
        /// <param name="fixType">Type of the fix.</param>
        public AuditQuickFix(string text, AuditMessage auditMessage, FixType fixType)
        {
            Message = text;
            ParentAuditMsg = auditMessage;
            Type = fixType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditQuickFix" /> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="auditMessage">The audit message.</param>
        /// <param name="commandName">Name of the command.</param>
        public AuditQuickFix(string text, AuditMessage auditMessage, string commandName)
        {
            Message = text;
            ParentAuditMsg = auditMessage;
            Type = FixType.Command;
            CommandName = commandName;
        }

        /// <summary>
        /// Adds an "Erase" command fix, holding the connection's entities, to msg and returns it.
        /// It looks first in designerID's drawing, then in the node's own drawing, and returns null
        /// if neither has entities for the node.
        /// </summary>
        public static AuditQuickFix AddEraseConnectionFixForNode(AuditMessage msg, ConnectionNode node, ProductInsert connectionProduct, int designerID)
        {
            Entity[] entitiesForConnectionID = IXRARIX.Project.Project.Instance.GetDrawingEntities(designerID).GetEntitiesByConnectionID(node.ID);
            if (entitiesForConnectionID.Length != 0)//Looks like the Connection belongs to the current drawing
            {
                string productName = connectionProduct.Name;
                // The product name falls back to the catalog name of the product definition when
                // the insert has no name.
                if (string.IsNullOrEmpty(productName))
                {
                    productName = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(connectionProduct.ProductID).Catalog;
                }
                string text = "Erase connection to " + productName;
                // When the connection or its parent lies on another design, that design's name is
                // added to the message so the user knows where the erase happens.
                if (node.DrawingID != designerID)
                {
                    text = text + " on " + IXRARIX.Project.Project.Instance.DesignerData[node.DrawingID].Name;
                }
                else if (node.Parent != null && node.Parent.DrawingID != designerID)
                {
                    text = text + " on " + IXRARIX.Project.Project.Instance.DesignerData[node.Parent.DrawingID].Name;
                }
                AuditQuickFix auditQuickFix = new AuditQuickFix(text, msg, "Erase");
                auditQuickFix.Entities.AddRange(entitiesForConnectionID);
                msg.AuditQuickFixes.Add(auditQuickFix);
                return auditQuickFix;
            }
            //If the Connections don't belong to the current drawing,fetch the connections belonging to the particular drawing of the product insert
            entitiesForConnectionID = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID).GetEntitiesByConnectionID(node.ID);
            if (entitiesForConnectionID.Length != 0)
            {
                string productName = connectionProduct.Name;
                if (string.IsNullOrEmpty(productName))
                {
                    productName = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(connectionProduct.ProductID).Catalog;
                }
                string text = "Erase connection to " + productName;
                if (node.DrawingID != designerID)
                {
                    text = text + " on " + IXRARIX.Project.Project.Instance.DesignerData[node.DrawingID].Name;
                }
                else if (node.Parent != null && node.Parent.DrawingID != designerID)
                {
                    text = text + " on " + IXRARIX.Project.Project.Instance.DesignerData[node.Parent.DrawingID].Name;
                }
                AuditQuickFix auditQuickFix = new AuditQuickFix(text, msg, "Erase");
                auditQuickFix.Entities.AddRange(entitiesForConnectionID);
                // These entities sit on the node's drawing rather than the current one, so its
                // drawing ID is passed for the erase to act on.
                auditQuickFix.OptionalArgs = node.DrawingID;
                msg.AuditQuickFixes.Add(auditQuickFix);
                return auditQuickFix;
            }
            return null;
        }
    }
}
