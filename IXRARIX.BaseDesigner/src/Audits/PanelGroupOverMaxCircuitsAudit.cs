/*
 * Warns when a group in a group panel's schedule uses more distinct circuits than the group
 * allows. For each layout drawing, the project's panel manager yields that drawing's panel
 * schedules keyed by panel entity ID. Group panels whose entity is found have their left and right
 * grids checked by FindGroupsOverMax, which returns one text per offending group. Each text
 * becomes its own warning message pointing at the panel entity.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    public class PanelGroupOverMaxCircuitsAudit : Audit
    {
        public PanelGroupOverMaxCircuitsAudit()
        {
            DisplayName = "Panel Group Over Max Circuits Audit";
            Description = $"Checks if you have too many circuits being used in a single group in a panel schedule.";
            canIgnore = true;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (var drawing in Project.Project.Instance.GetLayoutDesignerData())
            {
                foreach (var kvp in Project.Project.Instance.ProductSchedule.PanelMgr.GetDrawingPanelSchedules(drawing.ID))
                {
                    int panelEntID = kvp.Key;
                    PanelSchedule panel = kvp.Value;
                    // The schedule can reference an entity ID that GetEntity does not return; such
                    // panels are skipped rather than reported.
                    Entity panelEnt = drawing.EntMgr.GetEntity(panelEntID);
                    if (panelEnt != null && panel.GroupPanel)
                    {
                        List<string> errors = new List<string>();
                        errors.AddRange(FindGroupsOverMax(panel.LGrid));
                        errors.AddRange(FindGroupsOverMax(panel.RGrid));
                        if (errors.Count > 0)
                        {
                            foreach (var error in errors)
                            {
                                AuditMessage pMessage = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "", drawing.ID, new List<Drawing.Entity>() { panelEnt });
                                pMessage.Type = AuditMessage.MessageType.Warning;
                                pMessage.Title = "Panel Group Has Too Many Circuits";
                                pMessage.Description = error;
                                Messages.Add(pMessage);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns one text per PanelGroupInfo whose distinct circuit count exceeds its
        /// maxCircuits. A null grid, a grid with no "Line" column, and groups with maxCircuits of
        /// zero or less all give no entries.
        /// </summary>
        public List<string> FindGroupsOverMax(Grid.EGrid grid)
        {
            List<string> errors = new List<string>();
            if (grid == null)
            {
                return errors;
            }
            var ckColInfo = grid.FindColumn("Line");
            if (ckColInfo == null)
            {
                return errors;
            }
            foreach (var group in grid.GetAllGroups())
            {
                if (group is PanelGroupInfo pGroup && pGroup.maxCircuits > 0)
                {
                    // Circuits are counted by distinct non-blank text in the Line column, so
                    // repeated rows of one circuit count once. Example: rows holding "1", "1", "3"
                    // and blank give 2 circuits; with maxCircuits 1 that yields "Group A has 2
                    // circuits (max 1)".
                    var circuits = new HashSet<string>();
                    // Covers rows startingRow through startingRow + height - 1, so a height of
                    // zero checks no rows.
                    for (uint r = pGroup.startingRow; r < pGroup.startingRow + pGroup.height; r++)
                    {
                        CellInfo ckCell = grid.GetCell(ckColInfo.colIndex, r);
                        if (ckCell != null)
                        {
                            string val = ckCell.value as string;
                            if (!string.IsNullOrWhiteSpace(val))
                            {
                                circuits.Add(val);
                            }
                        }
                    }
                    if (circuits.Count > pGroup.maxCircuits)
                    {
                        errors.Add($"Group {pGroup.name} has {circuits.Count} circuits (max {pGroup.maxCircuits})");
                    }
                }
            }
            return errors;
        }
    }
}
