/*
 * Audits nURI products of two catalog families, each found by a case-insensitive substring match
 * on the catalog. For each family, CheckNuriProduct collects the connections that touch a matching
 * product. It passes them, with the bridge product IDs, to
 * FrescoOnBridgeAudit.ForbiddenDeviceOnBridge and keeps any message that call returns. Only when a
 * message comes back does it also walk the nURI runs and report each run of more than 50 products
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
  /// <summary>
  /// Checks for illegal nURIs on bridges.
  /// Checs for too many nURIs on a single nlight line.
  /// </summary>
  public class NuriAudit : Audit
  {
    private IEnumerable<Edge> connections;
    private IEnumerable<ProductInformation> productDefinitions;

    public NuriAudit(IEnumerable<ProductInformation> productDefinitions,
                     IEnumerable<Edge> connections)
    {
      Info = new AuditMetaData
      {
        Name = "nURI Audits",
        Description = "Check for nURIs on bridges.",
        Category = AuditMetaData.Kind.nLight,
      };

      Requirements.HasConnections = true;
      Requirements.HasNlight = true;
      Requirements.HasNURI = true;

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

      var messages = new List<AuditMessage>();

      // Each family is checked on its own, so a project can get messages for both.
      messages.AddRange(CheckNuriProduct(productDefinitions, connections, "nuri dm50"));
      messages.AddRange(CheckNuriProduct(productDefinitions, connections, "nuri vm50"));

      return messages;
    }

    private static List<AuditMessage> CheckNuriProduct(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, string catalog)
    {
      const int NURI_RUN_CAP = 50;

      var messages = new List<AuditMessage>();

      // Get ID of product
      var guids = productDefinitions.Where(x => x.Catalog != null && x.Catalog.ToLower().Contains(catalog)).Select(x => x.ID);

      // Find edges that contain nuri device
      var edgesContainingProduct = connections.Where(x => guids.Contains(x.From.ProductID) || guids.Contains(x.To.ProductID));

      // Find all bridges
      var brgIds = productDefinitions.Where(x => x.IsBridge()).Select(x => x.ID);

      // Products already covered by a run-limit message; an edge with an endpoint in this list is
      // skipped, so the same run is not reported again from its other edges.
      var productsCounted = new List<ProductLocation>();

      // Check nUris on nLights or Bridges
      if (edgesContainingProduct.Count() > 0)
      {
        // Get message from fresco on bridges check for nuris
        var msg = FrescoOnBridgeAudit.ForbiddenDeviceOnBridge(edgesContainingProduct, connections, guids, brgIds, catalog);

        // Audit nuri on non bridge product.
        if (msg != null)
        {
          messages.Add(msg);

          foreach (var edge in edgesContainingProduct)
          {
            // Collects the products on the run reached from this edge through the project's
            // connections.
            var edgeProducts = Edge.GetRunProducts(Edge.GetNodeRun(edge, connections, false));
            // A run of 51 or more products exceeds the cap; exactly 50 passes.
            if (edgeProducts.Count() > NURI_RUN_CAP && !productsCounted.Contains(edge.From) && !productsCounted.Contains(edge.To))
            {
              productsCounted.AddRange(edge.GetProducts);
              productsCounted.AddRange(edgeProducts);
              // The message's entities are drawn from the run products after the first 50.
              var m = new AuditMessage(catalog + " Run Limit Exceeded",
                                         edgeProducts
                                           .Skip(NURI_RUN_CAP)
                                           .Take(edgeProducts.Count() - NURI_RUN_CAP - 1)
                                           .Select(x => (Entity)x)
                                           .ToList()
                                       );

              m.Description = "More than " + NURI_RUN_CAP.ToString() + " Devices";
              m.Type = AuditMessage.MessageType.Error;
              messages.Add(m);
            }
          }
        }
      }

      return messages;
    }
  }
}
