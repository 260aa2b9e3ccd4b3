/*
 * Reports every connection whose two ends are both EXT150 products. The constructor keeps the
 * product definitions and edges and sets the requirement flags. PerformAudit runs the base step,
 * replaces Messages with the result of the static Logic, then adds metadata. Logic marks a
 * definition as EXT150 when its lowercased catalog contains "ext150". It gives each matching edge
 * one message with two quick fixes.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Check for EXT150 devices connected directly together.
    /// </summary>
    public class EXT150LinkedAudit : Audit
    {
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;

        public EXT150LinkedAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections) : base()
        {
            Info = new AuditMetaData
            {
                Name = "EXT150 Linked Audit",
                Description = "Check for EXT150s that are connected directly together.",
                Category = AuditMetaData.Kind.Fresco
            };
            this.Requirements.HasConnections = true;
            this.Requirements.HasNlight = true;
            this.Requirements.HasEXT150 = true;
            this.productDefinitions = productDefinitions;
            this.connections = connections;
        }
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = Logic(productDefimnitions: this.productDefinitions, connections: this.connections);
            AddMetaDataToMessages();
            return this.Messages;
        }

        /// <summary>
        /// Throws ArgumentNullException when either input is null; empty inputs give an empty list.
        /// </summary>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefimnitions, IEnumerable<Edge> connections)
        {
            if (productDefimnitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }
            var rtn = new List<AuditMessage>();
            
            // This is a deferred query, so it is evaluated again for each Contains check in the
            // filter below. Definitions with a null catalog are skipped.
            var guids = productDefimnitions.Where(x => x.Catalog != null && x.Catalog.ToLower().Contains("ext150")).Select(x => x.ID);

            // Both ends must be EXT150, so an EXT150 joined to another kind of device is not
            // reported. A chain of three EXT150s has two such edges and so gives two messages.
            foreach (var node in connections.Where(x => guids.Contains(x.From.ProductID) && guids.Contains(x.To.ProductID)))
            {
                var msg = new AuditMessage("cannot link EXT150s", new List<Entity> { node.From, node.To });
                AddQuickFix(msg, node);
                rtn.Add(msg);
            }

            return rtn;
        }

        /// <summary>
        /// The erase-connection fix is added only when the helper returns one. The fix that erases
        /// the To end is always added, and both fixes can be applied to all messages.
        /// </summary>
        private static void AddQuickFix(AuditMessage msg, Edge node)
        {
            var fix = AuditQuickFix.AddEraseConnectionFixForNode(msg, node);
            if(fix != null)
            {
                fix.CanApplyAll = true;
                msg.AuditQuickFixes.Add(fix); //only if not null       
            }
            var fix2 = new AuditQuickFix("Erase extra EXT150", msg, "Erase");
            fix2.CanApplyAll = true;
            fix2.Entities.Add(node.To); //extra ext150
            msg.AuditQuickFixes.Add(fix2);
        }
    }
}
