/*
 * Warns when a panel schedule group has more wattage than its limit. For each layout, every panel
 * schedule belonging to a panel entity that exists and is a group panel has both its left and
 * right grids checked by FindGroupsOverMax. That method adds up the Wattage column over each
 * limited group's rows and returns one text line per group over its limit. Each line becomes its
 * own warning on the panel entity.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    public class PanelGroupOverMaxWattsAudit : Audit
    {
        public PanelGroupOverMaxWattsAudit()
        {
            DisplayName = "Panel Group Over Max Watts Audit";
            Description = "Checks if you have more watts assigned to a group in a panel schedule than the group can handle.";
            canIgnore = true;
            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            foreach (BaseDesignerData bData in Project.Project.Instance.GetLayoutDesignerData())
            {
                // Schedules are keyed by the panel's entity ID, which is used to find the entity
                // to highlight.
                Dictionary<int, PanelSchedule> dic = Project.Project.Instance.ProductSchedule.PanelMgr.GetDrawingPanelSchedules(bData.ID);
                foreach (KeyValuePair<int, PanelSchedule> schKvp in dic)
                {
                    int panelEntID = schKvp.Key;
                    PanelSchedule panelSch = schKvp.Value;

                    Entity ent = bData.EntMgr.GetEntity(panelEntID);

                    // Schedules whose panel entity is missing, or that are not group panels, are
                    // skipped.
                    if (ent != null && panelSch.GroupPanel)
                    {
                        List<string> validationMessages = new List<string>();
                        validationMessages.AddRange(FindGroupsOverMax(panelSch.LGrid));
                        validationMessages.AddRange(FindGroupsOverMax(panelSch.RGrid));

                        if (validationMessages.Count > 0)
                        {
                            foreach (string message in validationMessages)
                            {
                                AuditMessage auditMessage = new AuditMessage(
                                    this,
                                    AuditMgr.IDs.GetNewID(),
                                    "",
                                    bData.ID,
                                    new List<Entity> { ent });
                                auditMessage.Type = AuditMessage.MessageType.Warning;
                                auditMessage.Title = "Too Many Watts For Panel Group";
                                auditMessage.Description = message;

                                Messages.Add(auditMessage);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list when the grid or its "Wattage" column is missing, so callers can
        /// always append the result.
        /// </summary>
        public List<string> FindGroupsOverMax(EGrid grid)
        {
            List<string> returnList = new List<string>();

            if (grid == null)
            {
                return returnList;
            }

            // Get the wattage column info object
            ColInfo wattageColInfo = grid.FindColumn("Wattage");
            if (wattageColInfo == null)
            {
                return returnList;
            }

            // Loop through each group and collect the total wattage assigned to the group
            // If the total wattage is greater than max wattage add the group and max wattage to the return list
            foreach (GroupInfo groupInfo in grid.GetAllGroups())
            {
                if (groupInfo is PanelGroupInfo panelGroupInfo)
                {
                    // Groups with no positive maxWatts have no limit and are not summed.
                    if (panelGroupInfo.maxWatts > 0)
                    {
                        double totalWattage = 0;

                        // A group covers rows startingRow up to but not including startingRow plus
                        // height; for example start 2 and height 3 sums rows 2, 3 and 4.
                        for (uint rowIndex = panelGroupInfo.startingRow; rowIndex < (panelGroupInfo.startingRow + panelGroupInfo.height); ++rowIndex)
                        {
                            CellInfo cellInfo = grid.GetCell(wattageColInfo.colIndex, rowIndex);
                            if (cellInfo != null)
                            {
                                // A cell value that is not a string is passed as null; parsed
                                // values that are zero or negative are ignored rather than
                                // lowering the total.
                                double value = StringHelper.DoubleFromDirtyString(cellInfo.value as string);
                                if (value > 0)
                                {
                                    totalWattage += value;
                                }
                            }
                        }

                        // For example 400, 500 and 300 total 1200, which is over a max of 1000 and
                        // gives one message; a total equal to the max passes.
                        if (totalWattage > panelGroupInfo.maxWatts)
                        {
                            returnList.Add($"Group {panelGroupInfo.name} has {totalWattage} watts assigned to it (max {panelGroupInfo.maxWatts})");
                        }
                    }
                }
            }

            return returnList;
        }
    }
}
