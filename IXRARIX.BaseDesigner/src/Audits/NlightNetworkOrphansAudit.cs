/*
 * Reports nLight runs and bridges that are not tied to a network controller. A controller counts
 * as present when AuditManager lists system controllers or, failing that, when the design
 * quantities include a network-level gateway. Each default-wire root that is not itself a system
 * controller is then judged by its product. Runs containing the catalog fragment passed to
 * NodeCatalogMatchOnRun are skipped, network-level bridges are reported as isolated, and other
 * nLight devices are checked against room placement, room networking settings and time-of-day
 * control before being reported. Each message gets the same two networking quick fixes.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NlightNetworkOrphansAudit : Audit
    {
        public NlightNetworkOrphansAudit()
        {
            DisplayName = "Network Orphans Audit";
            Description = "Check that all CAT5 nLight runs connect to a system controller if there is one in the project.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
            requiresNetworkDevices = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            // Clears messages from any earlier run so this run's results do not pile onto them.
            Messages.Clear();
            bool hasNetworkController = AuditMgr.SystemControllers.Count > 0;
            //check master for nLight sys controller anyhow
            if (!hasNetworkController)
            {
                // Consulted only when AuditManager has no system controllers. The loop stops at
                // the first product with a positive quantity that is both network level and a
                // gateway.
                IEnumerable<ProductCount> counts = IXRARIX.Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, IXRARIX.Project.ProductManager.SortingType.ByProduct, true, false, false, false, false, false, false, true, true, false, true, false, false, false);
                foreach (ProductCount pc in counts.ToArray())
                {
                    if (pc != null && pc.Quantity > 0 && pc.product.IsNetworkLevel() && pc.product.IsGateway())
                    {
                        hasNetworkController = true;
                        break;
                    }
                }
            }

            // Each root on the default wire type stands for one run. Roots listed in
            // SystemControllers are the controllers themselves and are not audited.
            foreach (ConnectionNode node in AuditMgr.ConnectionMgr.ConnectionTree.ToArray())
            {
                if (node.WireTypeID == IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID)
                {
                    if (!AuditMgr.SystemControllers.Contains(node))
                    {
                        Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                        if (product != null)
                        {
                            bool isModulusUnit = false;
                            // Searches the root and all its descendants for a catalog containing
                            // the given fragment, ignoring case; a match anywhere exempts the
                            // whole run from every check below.
                            NodeCatalogMatchOnRun("7tsn", node, ref isModulusUnit);
                            if (!isModulusUnit)
                            {
                                ConnectivityProperties connectivity = product.GetProperty<ConnectivityProperties>();
                                if (connectivity != null)
                                {
                                    if (connectivity.IsnLight)
                                    {
                                        // A network-level product is reported only when it is a
                                        // bridge; a network-level root that is not a bridge raises
                                        // nothing.
                                        if (product.IsNetworkLevel())
                                        {
                                            // A bridge at the root of a run that is not a system
                                            // controller has nothing above it, so it is reported
                                            // as an error.
                                            if (product.IsBridge())
                                            {
                                                //Find isolated bridges
                                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Isolated Bridge", node.DrawingID, new List<Entity>() { node.Product });
                                                msg.Description = "Bridge not connected to nECY/nGWY";
                                                msg.Type = AuditMessage.MessageType.Error;
                                                AddQuickFix(msg);
                                                Messages.Add(msg);
                                            }
                                        }
                                        else
                                        {
                                            // Set when the room's assigned SOO2Configuration has a
                                            // Networked cell holding false. A missing
                                            // configuration, a missing cell or a non-bool value
                                            // leaves the run audited.
                                            bool skipAudit = false;

                                            EntityManager.EntityManager ent = IXRARIX.Project.Project.Instance.GetDrawingEntities(node.DrawingID);
                                            // The room checks need rooms in the drawing and an
                                            // entry for the drawing in DrawingRoomLookup;
                                            // otherwise the run falls straight through to the
                                            // networking check.
                                            if (ent != null && ent.GetAllRooms().Length > 0)
                                            {
                                                if (AuditMgr.DrawingRoomLookup.ContainsKey(node.DrawingID))
                                                {
                                                    Dictionary<int, Drawing.Room> roomList = ent.GetProductRoomList();
                                                    if (!roomList.ContainsKey(node.Product.ID))
                                                    {
                                                        // Raised only when AuditManager lists no system
                                                        // controllers, whatever hasNetworkController holds.
                                                        // skipAudit stays false here, so such a root can
                                                        // also get the Not networked message below when a
                                                        // gateway was found in the design quantities.
                                                        if (AuditMgr.SystemControllers.Count <= 0)
                                                        {
                                                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Cannot Generate Riser", node.DrawingID, new List<Entity>() { node.Product });
                                                            msg.Description = "Cannot place riser for run unless it's in a room";
                                                            AddQuickFix(msg);
                                                            Messages.Add(msg);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        SOO2Configuration soo = IXRARIX.Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(roomList[node.Product.ID].ID, node.DrawingID);
                                                        if (soo != null)
                                                        {
                                                            object obj = soo.GetCellValue("Networked");
                                                            if (obj is bool)
                                                            {
                                                                bool val = (bool)obj;
                                                                                skipAudit = !val;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if(hasNetworkController && !skipAudit)
                                            {
                                                // With an NDTC in the project, a run that has
                                                // time-of-day control is accepted; every other
                                                // unskipped run is reported when a controller is
                                                // present.
                                                if (!AuditMgr.projectHasNDTC || !AuditMgr.RunHasTimeOfDayControl(node))
                                                {
                                                    //Find islated nlight devices
                                                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Not networked", node.DrawingID, new List<Entity>() { node.Product });
                                                    msg.Description = "Run not connected to bridge";
                                                    AddQuickFix(msg);
                                                    Messages.Add(msg);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that sets hasMatch when this node's product catalog contains match,
        /// ignoring case, and stops descending once it is set. Products missing from the schedule
        /// or with a null catalog do not match, but their children are still searched.
        /// </summary>
        private void NodeCatalogMatchOnRun(string match, ConnectionNode node, ref bool hasMatch)
        {
            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
            if (product != null && product.Catalog != null)
            {
                if (product.Catalog.ToLowerInvariant().Contains(match.ToLowerInvariant()))
                {
                    hasMatch = true;
                }
            }
            if (!hasMatch)
            {
                foreach (ConnectionNode childNode in node.Children)
                {
                    NodeCatalogMatchOnRun(match, childNode, ref hasMatch);
                }
            }
        }

        /// <summary>
        /// Adds a project-wide NetworkAll quick fix and a Network quick fix bound to the message's
        /// entities.
        /// </summary>
        public void AddQuickFix(AuditMessage msg)
        {
            msg.AuditQuickFixes.Add(new AuditQuickFix("Auto-network project", msg, "NetworkAll"));
            msg.AuditQuickFixes.Add(new AuditQuickFix("Network", msg, AuditQuickFix.FixType.Network) { Entities = msg.Entities });
        }
    }
}
