/*
 * Finds phase outlines that have a vertex inside another outline on the same drawing. Logic groups
 * outlines by DrawingID and compares every ordered pair within a group. It reports the inner
 * outline, each one at most once, with a Reshape Phase quick fix.
 */
using IXRARIX.ProductLogic.Common;
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
  /// <summary>
  /// Checks for phases within other phases.
  /// </summary>
  public class PhaseWithinPhaseAudit : Audit
  {
    IEnumerable<Line> phaseOutlines;

    public PhaseWithinPhaseAudit(IEnumerable<Line> phaseOutlines)
    {
      Info = new AuditMetaData
      {
        Name = "Phase Within Phase Audit",
        Description = "Check for phases that are within or overlapping with other phases.",
        Category = AuditMetaData.Kind.Emergency
      };

      this.phaseOutlines = phaseOutlines;
    }

    public override List<AuditMessage> PerformAudit()
    {
      base.PerformAudit();

      Messages = Logic(phaseOutlines);

      AddMetaDataToMessages();

      return Messages;
    }

    internal static List<AuditMessage> Logic(IEnumerable<Line> Lines)
    {
      if (Lines == null) throw new ArgumentNullException();

      var messages = new List<AuditMessage>();

      // Zero or one outline has nothing to overlap.
      if (Lines.Count() <= 1) return messages;

      var hashPhases = Lines.GroupBy(x => x.DrawingID);

      // Loop through each phase to see if another phase is inside.
      foreach (var hashPhase in hashPhases)
      {
        if (hashPhase.Count() >= 2)
        {
          var linesInSamePhase = hashPhase.ToArray();

          var areaChecked = new List<Guid>();

          // Both orders of each pair are tried: if outline B lies inside A, B's vertices fall in A
          // and B is reported, while A's vertices are not in B, so A is not.
          for (int i = 0; i < linesInSamePhase.Count(); i++)
          {
            for (int j = 0; j < linesInSamePhase.Count(); j++)
            {
              // areaChecked holds outlines already reported, so an outline lying inside several
              // others gets one message.
              if (i != j && !areaChecked.Contains(linesInSamePhase[j].ID))
              {
                // Check each vertex to see if any are inside each other
                foreach (var v in linesInSamePhase[j].Verticies)
                {
                  if (MathHelper.IsPointFullyInPolygon(linesInSamePhase[i].Verticies, v))
                  {
                    areaChecked.Add(linesInSamePhase[j].ID);
                    var msg = new AuditMessage("Phase Within Phase", new List<Entity> { linesInSamePhase[j] });
                    msg.Type = AuditMessage.MessageType.Error;
                    msg.Description = "Avoid nested or overlapping phase outlines";
                    AddQuickFix(msg);
                    messages.Add(msg);
                    // Stops testing this outline's vertices once one is found inside.
                    break;
                  }
                }
              }
            }
          }
        }
      }
      return messages;
    }

    private static void AddQuickFix(AuditMessage msg)
    {
      // The quick fix targets the same entities as the message, which is the reported outline.
      msg.AuditQuickFixes.Add(new AuditQuickFix("Reshape Phase", msg, "LineEdit") { Entities = msg.Entities });
    }
  }
}
