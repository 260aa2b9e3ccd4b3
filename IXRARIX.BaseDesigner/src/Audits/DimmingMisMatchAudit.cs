/*
 * Warns, room by room, when a luminaire's dimming protocol has no matching control protocol among
 * the room's products. A lookup table, read once from a spreadsheet in the common products folder,
 * maps each luminaire protocol to the control protocol that serves it. PerformAudit gathers the
 * upper-cased protocols of luminaires and of controls in each room of each drawing, then checks
 * every required one against the table. If the spreadsheet is missing or fails to load, the audit
 * adds no messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.Audits
{
    public class DimmingMisMatchAudit : Audit
    {
        /// <summary>
        /// Keys are the protocols listed in a table row's later columns and values the protocol in
        /// that row's first column, both upper-cased; the field stays null until a load succeeds.
        /// </summary>
        private Dictionary<string, string> matchDictionary;

        public DimmingMisMatchAudit()
        {
            DisplayName = "Dimming mismatch audit";
            Description = "Check to make sure there are controls products that match luminaire dimming property";

            canIgnore = false;

            requiresConnections = false;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Loading is lazy, and since a failed or missing load leaves the field null, every
            // later run tries again.
            if (matchDictionary == null)
            {
                initialize();
            }
            
            if(matchDictionary != null)
            {
                // Messages is replaced with a fresh list on each run that has a table.
                Messages = new List<AuditMessage>();
                HashSet<string> requiredProtocols = new HashSet<string>();
                HashSet<string> providedProtocols = new HashSet<string>();

                //iterate through each drawing
                foreach (BaseDesignerData designer in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
                {
                    Dictionary<Room, List<ProductInsert>> ListRoomDic = designer.EntMgr.GetProductsGroupedByRoom();

                    //iterate through each room
                    foreach (Room room in ListRoomDic.Keys)
                    {
                        // The two sets are reused across rooms and cleared here, so protocols
                        // never carry over from one room to the next.
                        requiredProtocols.Clear();
                        providedProtocols.Clear();

                        //iterate through each product instance
                        foreach (ProductInsert entityInsert in ListRoomDic[room])
                        {
                            IXRARIX.BaseDesigner.Information.Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(entityInsert.ProductID);
                            if (p != null)
                            {
                                ElectricalProperties ele = p.GetProperty<ElectricalProperties>();
                                // Products with no electrical properties or an empty protocol, and
                                // products that are neither luminaires nor controls, take no part
                                // in the check.
                                if (ele != null && !string.IsNullOrEmpty(ele.DimmingProtocolCompatibility))
                                {
                                    if (p.Type == Product.ObjectType.Luminaire)
                                    {
                                        requiredProtocols.Add(ele.DimmingProtocolCompatibility.ToUpper());
                                    }
                                    else if (p.Type == Product.ObjectType.Control)
                                    {
                                        providedProtocols.Add(ele.DimmingProtocolCompatibility.ToUpper());
                                    }
                                }
                            }
                        }

                        //iterate through luminaire required protocols
                        if (requiredProtocols.Count > 0)
                        {
                            foreach (string protocol in requiredProtocols)
                            {
                                // A required protocol absent from the table is never reported.
                                if (matchDictionary.ContainsKey(protocol))
                                {
                                    // Example: a row "A", "B", "C" maps B and C to A, so a room
                                    // with a B luminaire passes only if some control in it lists
                                    // A; a control listing B does not satisfy it unless the table
                                    // also maps B to B.
                                    if (!providedProtocols.Contains(matchDictionary[protocol]))
                                    {
                                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Unsupported Dimming", designer.ID, new List<Entity>() { room });
                                        msg.Type = AuditMessage.MessageType.Warning;
                                        msg.Description = protocol + " protocol not supported by room products";
                                        this.Messages.Add(msg);
                                        // The break caps the audit at one warning per room, naming
                                        // only the first unmatched protocol found in set order.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void initialize()
        {
            string csvPath = Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonProductsPath, "dimming matches.xlsx");
            if (File.Exists(csvPath))
            {
                try
                {
                    // Any exception while reading is swallowed by the catch and leaves the table
                    // null.
                    DataTable dt = Common.ExcelHelper.GetDataTableFromExcel(csvPath, true);
                    PrepareDictionary(dt);
                }
                catch
                {
                    matchDictionary = null;
                }
            }
        }

        private void PrepareDictionary(DataTable dt)
        {
            matchDictionary = new Dictionary<string, string>();
            foreach (DataRow row in dt.Rows)
            {
                // Column 0 is skipped as a source because it is the value every other cell in the
                // row maps to; empty cells are ignored, and a protocol listed in several rows
                // keeps the last row's value.
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    object databaseColumn = row[i];
                    if (databaseColumn != null && !string.IsNullOrEmpty(databaseColumn.ToString()))
                    {
                        matchDictionary[databaseColumn.ToString().ToUpper()] = row[0].ToString().ToUpper();
                    }
                }
            }
        }

    }
}
