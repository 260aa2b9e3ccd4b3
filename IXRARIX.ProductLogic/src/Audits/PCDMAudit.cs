/*
 * Finds placed PCDM products that lack a 0-10V connection. Logic gathers the IDs of the PCDM
 * product definitions and looks up the 0-10V wire definition. It then checks each placed insert of
 * a PCDM product for an edge of that wire and collects every failure into a single message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
  /// <summary>
  /// Checks for 0-10v connections to pcdm
  /// </summary>
  public class PCDMAudit : Audit
  {
    private IEnumerable<Edge> connections;
    private IEnumerable<ProductInformation> productDefinitions;
    private IEnumerable<ProductLocation> inserts;


    public PCDMAudit(IEnumerable<ProductInformation> productDefinitions,
                     IEnumerable<Edge> connections,
                     IEnumerable<ProductLocation> inserts)
    {
      Info = new AuditMetaData
      {
        Name = "Unconnected PCDM Audit",
        Description = "PCDM devices should be connected with 0-10V devices.",
        Category = AuditMetaData.Kind.Emergency,
        CanIgnore = true
      };

      Requirements.HasConnections = true;

      this.productDefinitions = productDefinitions;
      this.connections = connections;
      this.inserts = inserts;
    }

    public override List<AuditMessage> PerformAudit()
    {
      base.PerformAudit();

      Messages = Logic(productDefinitions, connections, inserts);

      AddMetaDataToMessages();

      return Messages;
    }

    internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions,
                                             IEnumerable<Edge> connections,
                                             IEnumerable<ProductLocation> inserts)
    {
      if (productDefinitions == null || connections == null || inserts == null)
      {
        throw new ArgumentNullException();
      }

      var messages = new List<AuditMessage>();

      var pcdmIDs = productDefinitions.Where(x => x.IsPCDM()).Select(x => x.ID);
      // With no PCDM definitions, no PCDM can be placed, so the audit returns no messages.
      if (pcdmIDs.Count() > 0)
      {

        var forbidden = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.zero10);

        // Without a 0-10V wire definition, no connection could match, and the check is skipped
        // instead of flagging every PCDM.
        if (forbidden != null)
        {
          var invalidPcdms = new List<Entity>();

          foreach (var pcdm in inserts.Where(x => pcdmIDs.Contains(x.ProductID)))
          {
            // A null result means no edge of the 0-10V wire was found for this insert.
            var conn = Edge.GetInsertEdge(pcdm, forbidden.ID, connections);
            if (conn == null) invalidPcdms.Add(pcdm);
          }

          if (invalidPcdms.Count > 0)
          {
            // One message lists every unconnected PCDM; its Type is left at the AuditMessage
            // default.
            var msg = new AuditMessage("PCDM devices should be connected with 0-10V devices.", invalidPcdms);
            msg.Description = "Add 0-10v connections";
            messages.Add(msg);
          }
        }
      }

      return messages;
    }
  }
}
