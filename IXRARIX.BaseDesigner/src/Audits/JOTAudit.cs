/*
 * Flags rooms whose JOT products are incomplete or spread out. For each layout or group-symbol
 * drawing, it builds a lookup of every schedule product for which IsSensorSwitchAir returns true.
 * It then walks the per-room insert lists that AuditManager.DrawingRoomLookup already holds. A
 * room with both JOT controls and JOT luminaires gets a breadth-first reachability check that
 * starts from its leftmost JOT control. A room with only one kind gets an error whose quick fixes
 * offer to place the missing kind, and messages build up across drawings and are re-sorted by
 * Description after each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.Audits
{
    public class JOTAudit : Audit
    {
        public JOTAudit()
        {
            DisplayName = "JOT Audits";
            Description = "Check that rooms with JOT products have both JOT luminaires and JOT controls and that JOT devices aren't too far apart.";
            canIgnore = false;
            requiresConnections = false;
            requiresSensorSwitchAir = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            foreach (Project.BaseDesignerData bdd in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                // Rebuilt for every drawing from the whole product schedule and keyed by product
                // ID, so two schedule products sharing an ID would make Add throw.
                Dictionary<int, Product> jotProductLU = new Dictionary<int, Product>();

                foreach (Product jotProduct in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
                {
                    if (jotProduct.IsSensorSwitchAir())
                    {
                        jotProductLU.Add(jotProduct.ID, jotProduct);
                    }
                }

                List<Room> roomsInDrawing = bdd.EntMgr.GetAllType<Room>();
                // Drawings absent from the lookup add no messages, and rooms missing from roomLU
                // are skipped, so a room with no recorded inserts is never reported.
                if (AuditMgr.DrawingRoomLookup.ContainsKey(bdd.ID))
                {
                    Dictionary<Room, List<ProductInsert>> roomLU = AuditMgr.DrawingRoomLookup[bdd.ID];
                    foreach (Room room in roomsInDrawing)
                    {
                        if (roomLU.ContainsKey(room))
                        {
                            bool hasJotControls = false;
                            bool hasJotLums = false;
                            // Every JOT insert in the room lands here, whatever its product type,
                            // so JOT products that are neither luminaires nor controls must also
                            // be reachable for the room to pass the distance check.
                            List<ProductInsert> jotInserts = new List<ProductInsert>();

                            // Holds the JOT control with the smallest basepoint X, which is the
                            // leftmost one; on equal X the first one found is kept. It is the
                            // single starting point of the reachability search.
                            ProductInsert controlForceMover = null;
                            foreach (ProductInsert product in roomLU[room])
                            {
                                if (jotProductLU.ContainsKey(product.ProductID))
                                {
                                    jotInserts.Add(product);
                                    if (jotProductLU[product.ProductID].Type == Product.ObjectType.Luminaire)
                                    {
                                        hasJotLums = true;
                                    }
                                    else if (jotProductLU[product.ProductID].Type == Product.ObjectType.Control)
                                    {
                                        hasJotControls = true;
                                        if (controlForceMover == null)
                                        {
                                            controlForceMover = product;
                                        }
                                        else if (product.Basepoint.X < controlForceMover.Basepoint.X)
                                        {
                                            controlForceMover = product;
                                        }
                                    }
                                }
                            }

                            if (hasJotControls && hasJotLums)
                            {
                                //For the audit, we're going to assume that JOT devices should be ~3ft (34-36") apart consecutively and try to branch
                                //out from the control vs. from the first found lum. This is to avoid walking through different rooms.
                                int maxTraverseDistance = 30;
                                int maxNumberTraverses = 3; //don't branch further than 90", totalling ~ 8'-9" distance for 4 sensors
                                List<ProductInsert> nodesToCheck = new List<ProductInsert>();
                                nodesToCheck.Add(controlForceMover);
                                jotInserts.Remove(controlForceMover);
                                // Breadth-first search in at most maxNumberTraverses rounds. Each
                                // round moves every remaining insert within maxTraverseDistance of
                                // any frontier node into the next frontier, so chains are followed
                                // hop by hop, and the loop stops early once every insert is
                                // reached or a round finds nothing. Example in drawing units: a
                                // control at X 0 and luminaires at 25, 50, 75 and 110 on one line.
                                // The rounds reach 25, then 50, then 75, and 110 is left over,
                                // which raises the warning.
                                for (int i = 0; (jotInserts.Count > 0 && nodesToCheck.Count > 0) && i < maxNumberTraverses; i++)
                                {
                                    List<ProductInsert> newNodes = new List<ProductInsert>();
                                    foreach (ProductInsert checkNode in nodesToCheck)
                                    {
                                        // ToArray takes a snapshot so inserts can be removed from
                                        // jotInserts while iterating; the removal also stops an
                                        // insert from being matched twice in one round.
                                        foreach (ProductInsert nextNode in jotInserts.ToArray())
                                        {
                                            if (checkNode.Basepoint.Distance(nextNode.Basepoint) <= maxTraverseDistance)
                                            {
                                                newNodes.Add(nextNode);
                                                jotInserts.Remove(nextNode);
                                            }
                                        }
                                    }
                                    nodesToCheck = newNodes;
                                }

                                // A leftover insert is one that no chain of up to
                                // maxNumberTraverses hops, each no longer than
                                // maxTraverseDistance, connects to the starting control.
                                if (jotInserts.Count > 0)
                                {
                                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), String.Format("JOT devices possibly too far apart to communicate",
                                        maxTraverseDistance, maxNumberTraverses
                                        ), bdd.ID, new List<Drawing.Entity>() { room });
                                    msg.Type = AuditMessage.MessageType.Warning;
                                    msg.Description = "JOT devices too far apart";
                                    // The quick fix is of type MessageOnly and carries only this
                                    // text.
                                    AuditQuickFix quickFix = new AuditQuickFix("Jot devices need to be closer together",msg, AuditQuickFix.FixType.MessageOnly);
                                    msg.AuditQuickFixes.Add(quickFix);
                                    Messages.Add(msg);
                                }
                            }
                            else if (hasJotControls)
                            {
                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Room contains JOT controls, but lacks any JOT luminaires", bdd.ID, new List<Drawing.Entity>() { room });
                                msg.Type = AuditMessage.MessageType.Error;
                                msg.Description = "Room missing JOT Luminaires";
                                // Offers one Place quick fix for each JOT luminaire in the
                                // schedule.
                                AddMissingLumQuickFix(msg);
                                Messages.Add(msg);
                            }
                            else if (hasJotLums)
                            {
                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Room contains JOT luminaires, but lacks any JOT controls", bdd.ID, new List<Drawing.Entity>() { room });
                                msg.Type = AuditMessage.MessageType.Error;
                                msg.Description = "Room missing JOT Controls";
                                AddMissingCtrlQuickFix(msg);
                                Messages.Add(msg);
                            }
                        }
                    }
                }

                // The sort runs after every drawing and covers messages from all drawings seen so
                // far, so the final list is grouped by Description text rather than by drawing.
                Messages = Messages.OrderBy(x => x.Description).ToList();
            }
        }

        /// <summary>
        /// Adds one PlaceOrient quick fix for each schedule luminaire for which IsSensorSwitchAir
        /// returns true. The fix is labelled with the product's catalog, or with its label when the
        /// catalog is null or empty, and the product itself travels in OptionalArgs. With no such
        /// luminaire, the message gets no quick fixes from here.
        /// </summary>
        private void AddMissingLumQuickFix(AuditMessage msg)
        {
            foreach(Product ss in IXRARIX.Project.Project.Instance.ProductSchedule.GetAllLuminaires().Where(x => x.IsSensorSwitchAir()))
            {
                AuditQuickFix auditQuickFix = new AuditQuickFix(String.Format("Place {0}", !String.IsNullOrEmpty(ss.Catalog) ? ss.Catalog : ss.Label), msg, "PlaceOrient");
                auditQuickFix.OptionalArgs = ss;
                msg.AuditQuickFixes.Add(auditQuickFix);
            }
        }

        /// <summary>
        /// Works like AddMissingLumQuickFix, but over the control schedule, so the Place fixes
        /// offer each JOT control.
        /// </summary>
        private void AddMissingCtrlQuickFix(AuditMessage msg)
        {
            foreach(Product ss in IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Control).Where(x => x.IsSensorSwitchAir()))
            {
                AuditQuickFix auditQuickFix = new AuditQuickFix(String.Format("Place {0}", (!String.IsNullOrEmpty(ss.Catalog) ? ss.Catalog : ss.Label)), msg, "PlaceOrient");
                auditQuickFix.OptionalArgs = ss;
                msg.AuditQuickFixes.Add(auditQuickFix);
            }
        }
    }
}
