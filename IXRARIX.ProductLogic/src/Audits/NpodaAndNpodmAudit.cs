/*
 * Warns when the project's product definitions include both an nPODA-family and an nPODM-family
 * catalog. Logic lowercases each non-null catalog and sets a flag for whichever family its prefix
 * matches. When both flags end up set, it emits one warning with no entities and a message-only
 * quick fix.
 */
using System;
using System.Collections.Generic;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
  public class NpodaAndNpodmAudit : Audit
  {
    private IEnumerable<ProductDefinition> productDefinitions;

    public NpodaAndNpodmAudit(IEnumerable<ProductDefinition> productDefinitions)
    {
      Info = new AuditMetaData
      {
        Name = "nPODA And nPODM Audit",
        Description = "Check that the project doesn't contain both nPODA and nPODM switches.",
        Category = AuditMetaData.Kind.nLight,
        CanIgnore = true
      };

      this.productDefinitions = productDefinitions;
    }

    public override List<AuditMessage> PerformAudit()
    {
      base.PerformAudit();

      Messages = Logic(productDefinitions);

      AddMetaDataToMessages();

      return Messages;
    }

    internal static List<AuditMessage> Logic(IEnumerable<ProductDefinition> productDefinitions)
    {
      if (productDefinitions == null)
      {
        throw new ArgumentNullException();
      }

      var messages = new List<AuditMessage>();

      var poda = false;
      var podm = false;

      if (productDefinitions != null)
      {
        foreach (var definition in productDefinitions)
        {
          if (definition != null && definition.Catalog != null)
          {
            var cat = definition.Catalog.ToLower();
            // The npodma test must stay in this first branch: npodma also starts with npodm, so
            // testing the nPODM prefixes first would put npodma catalogs in the wrong family.
            if (cat.StartsWith("npoda") || cat.StartsWith("npodma")) poda = true;
            else if (cat.StartsWith("npodm") || cat.StartsWith("npod key")) podm = true;
          }
        }
      }

      if (poda && podm)
      {
        var entities = new List<Entity>();
        // The entity list is empty, so the warning is not tied to any placed product.
        var message = new AuditMessage("This project contains both nPODA and nPODM type products.", entities);
        message.Type = AuditMessage.MessageType.Warning;
        message.Description = "Both nPODA and nPODM in project.";
        AddQuickFix(message);
        messages.Add(message);
      }

      return messages;
    }

    private static void AddQuickFix(AuditMessage msg)
    {
      var qf = new AuditQuickFix("It is not recommended to mix nPODM and nPODA switches in a project", msg, AuditQuickFix.FixType.MessageOnly);
      msg.AuditQuickFixes.Add(qf);
    }
  }
}
