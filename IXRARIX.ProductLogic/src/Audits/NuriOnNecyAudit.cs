/*
 * Checks for nURI devices connected to nECYs by handing the whole check to
 * NltairOnNltairAudit.IllegalOnRun, with the URI and ECY labels and the CAT5 wire definition, and
 * returns its messages unchanged.
 */
using System;
using System.Collections.Generic;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
  public class NuriOnNecyAudit : Audit
  {
    private IEnumerable<Edge> connections;
    private IEnumerable<ProductInformation> productDefinitions;

    public NuriOnNecyAudit(IEnumerable<ProductInformation> productDefinitions,
                           IEnumerable<Edge> connections)
    {
      Info = new AuditMetaData
      {
        Name = "nURI On nECY Audit",
        Description = "Check for nURI devices connected to nECYs.",
        Category = AuditMetaData.Kind.nLight
      };

      Requirements.HasConnections = true;
      Requirements.HasNlight = true;
      Requirements.HasNetworkDevices = true;

      this.productDefinitions = productDefinitions;
      this.connections = connections;
    }

    public override List<AuditMessage> PerformAudit()
    {
      base.PerformAudit();

      Messages = Logic(productDefinitions, connections);

      AddMetaDataToMessages();

      return Messages;
    }

    internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections)
    {
      if (productDefinitions == null || connections == null)
      {
        throw new ArgumentNullException();
      }

      // GetWire picks the definition for the CAT5 connection wire, which IllegalOnRun receives as
      // the forbidden wire.
      var forbidden = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5);

      return NltairOnNltairAudit.IllegalOnRun(productDefinitions, connections, "URI", "ECY", forbidden);
    }
  }
}
