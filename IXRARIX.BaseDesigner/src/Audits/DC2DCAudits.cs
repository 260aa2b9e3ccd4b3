/*
 * Audits DC2DC wiring and adds a warning for each rule that a run or hub breaks. PerformAudit
 * first sorts the product schedule into hub ports, nPS 80 DALI units, normal and emergency
 * fixtures, and hubs, and records load and DALI-address figures per product ID. It then walks each
 * DC2DC run once through ExploreDCRun and each hub insert through ExploreHub, and links runs to
 * hub ports by the port entities they share. With those links it checks lengths, controllers,
 * fixture mixes, loads, port use, DALI totals and unconnected parts. CreateAudit turns each
 * finding into messages grouped by drawing, showing symbol-group inserts in place of their inner
 * entities.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Product = IXRARIX.BaseDesigner.Information.Product;

namespace IXRARIX.BaseDesigner.Audits
{
    public class DC2DCAudits : Audit
    {
        public DC2DCAudits()
        {
            DisplayName = string.Format("DC2DC Audits");
            Description = string.Format("Check for any issues with DC2DC connections.");
            canIgnore = false;
            requiresDC2DC = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            // These ID sets and per-product tables are filled once from the schedule, then handed
            // to ExploreDCRun and ExploreHub. The else-if chain below puts each product ID into at
            // most one category, and IsEmergency splits normal from emergency fixtures.
            HashSet<int> dcHubProdIDs = new HashSet<int>();
            HashSet<int> npsDALIProdIDs = new HashSet<int>();
            HashSet<int> normalFixtProdIDs = new HashSet<int>();
            HashSet<int> emFixtProdIDs = new HashSet<int>();
            Dictionary<int, double> loadByProdID = new Dictionary<int, double>();
            Dictionary<int, int> daliByProdID = new Dictionary<int, int>();
            Product dc2dcWireType = IXRARIX.Project.Project.Instance.ProductSchedule.GetWire(WireConnectionRule.ConnectionWire.DC2DC);
            Dictionary<int, double> dcHubLoads = new Dictionary<int, double>();
            // Every table here is filled with Dictionary.Add, so each product ID must occur once
            // among the schedule items or Add throws.
            foreach (Product prod in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
            {
                if (prod.IsDCHubPort())
                {
                    dcHubProdIDs.Add(prod.ID);
                }
                else if (prod.IsNPS80DALI())
                {
                    npsDALIProdIDs.Add(prod.ID);
                    loadByProdID.Add(prod.ID, 8);  // 8 amps in a nPS
                }
                else if (prod.Type == Product.ObjectType.Luminaire)
                {
                    // Only luminaires whose connectivity rules include a DC2DC wire count as DC2DC
                    // fixtures; any other luminaire is ignored by every later check, including the
                    // unconnected-fixture check.
                    ConnectivityProperties props = prod.GetProperty<ConnectivityProperties>();
                    if (props != null && props.WireConnectionRules != null && props.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.DC2DC))
                    {
                        daliByProdID.Add(prod.ID, props.DaliAddressCount);
                        // The luminaire's Wattage is the load figure that is summed per run and
                        // compared against the hub limit.
                        loadByProdID.Add(prod.ID, prod.Wattage);
                        if (prod.IsEmergency)
                        {
                            emFixtProdIDs.Add(prod.ID);
                        }
                        else
                        {
                            normalFixtProdIDs.Add(prod.ID);
                        }
                    }
                }
                else if (prod.IsDCHub())
                {
                    // Hub products get a per-port load limit keyed by product ID: 80 for a 120 V
                    // hub and 90 for any other voltage. The limit is later multiplied by the
                    // number of hub ports a run touches.
                    if (prod.Voltage == 120)
                    {
                        dcHubLoads.Add(prod.ID, 80);  // 20% derated
                    }
                    else
                    {
                        dcHubLoads.Add(prod.ID, 90);  // 10% derated
                    }
                }
            }

            // Maps hub port entities to the nIO entity that controls them; it is used below to
            // find the controller of each run.
            Dictionary<DrawingEntity, DrawingEntity> niosPerDDPort = IXRARIX.Project.Project.Instance.SymGroupManager.DetermineNiosPerDDPort();
            HashSet<DCRunSearchResults> allDCRunResults = new HashSet<DCRunSearchResults>();
            HashSet<ConnectionNode> exploredNodes = new HashSet<ConnectionNode>();
            // GetEntireRun is called only for DC2DC nodes not already part of an explored run, so
            // each run is explored and reported once.
            foreach (ConnectionNode node in AuditMgr.ConnectionMgr.ConnectionTree.Where(n => n.WireTypeID == dc2dcWireType.ID))
            {
                if (exploredNodes.Contains(node))
                {
                    continue;
                }
                exploredNodes.Add(node);
                // GetEntireRun may return null. The node is still marked explored, and
                // ExploreDCRun then returns an empty result; that result gets the no-hub audit,
                // but with no entities, so CreateAudit adds no message for it.
                HashSet<ConnectionNode> nodes = Connection.GetEntireRun(node);
                if (nodes != null)
                {
                    exploredNodes.UnionWith(nodes);
                }
                allDCRunResults.Add(ExploreDCRun(nodes, AuditMgr.ConnectionMgr, ref dcHubProdIDs, ref npsDALIProdIDs, ref normalFixtProdIDs, ref emFixtProdIDs, ref loadByProdID, ref daliByProdID));
            }

            HashSet<HubInfo> foundHubs = new HashSet<HubInfo>();
            // A DCHUB group can be inserted under several drawing IDs, and each insert gets its
            // own HubInfo. Its ports are read from the drawing with that ID, and each port is
            // linked to the first run whose connected ports contain that port entity.
            foreach (SymbolGroup grp in IXRARIX.Project.Project.Instance.SymGroupManager.GetAllGroups().Where(g => g.IsDCHUB))
            {
                foreach (int drawID in grp.GetInsertDrawDataIDs())
                {
                    DrawingEntity? insert = grp.GetInsertForDrawingID(drawID);
                    // A group with no insert for this drawing ID is skipped here.
                    if (!insert.HasValue)
                    {
                        continue;
                    }
                    HubInfo ddInfo = ExploreHub(grp.ProductID, drawID, insert.Value, ref dcHubLoads, ref dcHubProdIDs);
                    foreach (int portNum in ddInfo.ports.Keys)
                    {
                        // A port with no matching run is left out of runsPerPort; a hub where no
                        // port matched is reported as unconnected at the end.
                        DCRunSearchResults res = allDCRunResults.FirstOrDefault(r => r.connectedDDs.Contains(ddInfo.ports[portNum]));
                        if (res != null)
                        {
                            ddInfo.runsPerPort[portNum] = res;
                        }
                    }
                    foundHubs.Add(ddInfo);
                }
            }

            // Only the message text follows the project units; the numbers tested below are 75 and
            // 110 either way, and a null Units keeps the imperial text.
            string runLength75FT = "75 FT";
            string totalRunLength110FT = "110 FT";
            if (IXRARIX.Project.Project.Instance.Units != null && !IXRARIX.Project.Project.Instance.Units.IsImperial)
            {
                runLength75FT = "23 M";
                totalRunLength110FT = "33.5 M";
            }
            // Sums DALI addresses per controlling nIO across all runs, so several runs under one
            // nIO add up before the limit of 64 is checked.
            Dictionary<DrawingEntity, int> totalDALIsByDevice = new Dictionary<DrawingEntity, int>();
            foreach (DCRunSearchResults res in allDCRunResults)
            {
                if (res.firstRunLength > 75)  // 75 FT
                {
                    CreateAudit(AuditMgr, "First DC2DC run length cannot exceed " + runLength75FT, "DC2DC first run too long", res.runInserts);
                }
                if (res.totalRunLength > 110)  // 110 FT
                {
                    CreateAudit(AuditMgr, "Total DC2DC run length cannot exceed " + totalRunLength110FT, "DC2DC total run too long", res.runInserts);
                }
                if (res.connectedDDs.Count <= 0)
                {
                    CreateAudit(AuditMgr, "DC2DC run not connected to DCHUB", "DC2DC no hub connection", res.runInserts);
                }
                else
                {
                    // The first nIO found through the run's hub ports becomes the controller. A
                    // port mapped to a different nIO (compared by drawing and entity ID) raises
                    // one audit and stops the scan, and the first nIO keeps this run's DALI total.
                    DrawingEntity? controller = null;
                    foreach (DrawingEntity ent in res.connectedDDs)
                    {
                        if (niosPerDDPort.ContainsKey(ent))
                        {
                            if (!controller.HasValue)
                            {
                                controller = niosPerDDPort[ent];
                            }
                            else if (!(controller.Value.DrawingID == niosPerDDPort[ent].DrawingID && controller.Value.EntityID == niosPerDDPort[ent].EntityID))
                            {
                                CreateAudit(AuditMgr, "DC2DC run cannot be controlled by multiple nIOs", "DC2DC run has multiple nIOs", res.runInserts);
                                break;
                            }
                        }
                    }
                    if (controller.HasValue)
                    {
                        if (totalDALIsByDevice.ContainsKey(controller.Value))
                        {
                            totalDALIsByDevice[controller.Value] += res.totalDaliAddresses;
                        }
                        else
                        {
                            totalDALIsByDevice[controller.Value] = res.totalDaliAddresses;
                        }
                    }
                    // A run is flagged when it has both an nIO controller from the map and any nPS
                    // 80 DALI on it.
                    if (res.connectedNPS80Dalis.Count >= 1 && controller.HasValue)
                    {
                        CreateAudit(AuditMgr, "DC2DC run cannot be controlled by both a nIO and a nPS 80 DALI", "DC2DC run has multiple controllers", res.runInserts);
                    }
                    if (res.hasNormalFixtures && res.hasEMFixtures)
                    {
                        CreateAudit(AuditMgr, "DC2DC run cannot contain both normal and emergency fixtures", "DC2DC normal and EM fixtures", res.runInserts);
                    }

                    // The hub is found through the first port in the set's enumeration order only.
                    // If no hub owns that port, or the hub product has no load entry, maxLoad
                    // stays 0 and any run with a positive load is flagged. Example: a run on a 120
                    // V hub touching two ports allows 80 × 2 = 160, so a total load of 170 fails.
                    DrawingEntity firstDD = res.connectedDDs.First();
                    HubInfo targetHub = foundHubs.FirstOrDefault(h => h.ports.Values.Contains(firstDD));
                    double maxLoad = 0.0;
                    if (targetHub != null && dcHubLoads.ContainsKey(targetHub.productID))
                    {
                        maxLoad = dcHubLoads[targetHub.productID];
                    }
                    maxLoad *= res.connectedDDs.Count;

                    if (res.totalLoad > maxLoad)
                    {
                        CreateAudit(AuditMgr, "DC2DC run exceeds load limit", "DC2DC run exceeds load limit", res.runInserts);
                    }
                }
            }

            // then test to see if same DCHub has both normal and emergency ports
            foreach (HubInfo foundHub in foundHubs)
            {
                // A port's run counts as normal if it has any normal fixture, and as emergency
                // only if it has emergency fixtures and no normal ones; a run holding both kinds
                // is already flagged above.
                HashSet<int> normalPorts = new HashSet<int>();
                HashSet<int> emPorts = new HashSet<int>();
                foreach (int portNum in foundHub.runsPerPort.Keys)
                {
                    DCRunSearchResults res = foundHub.runsPerPort[portNum];
                    if (res.hasNormalFixtures)
                    {
                        normalPorts.Add(portNum);
                    }
                    else if (res.hasEMFixtures)
                    {
                        emPorts.Add(portNum);
                    }
                }
                // Port placement is checked only when one hub carries both kinds. Example: a
                // 6-port hub with a normal run on port 1 and an emergency run on port 3; port 3 is
                // not in {5, 6}, so the message lists "3".
                if (normalPorts.Count > 0 && emPorts.Count > 0)
                {
                    HashSet<int> normPorts;
                    HashSet<int> emergencyPorts;
                    // The allowed layout depends only on how many port inserts the hub drawing
                    // holds, with normal ports numbered first and emergency ports after them.
                    if (foundHub.ports.Count == 4)
                    {
                        normPorts =  new HashSet<int> { 1, 2 };
                        emergencyPorts = new HashSet<int> { 3, 4 };
                    }
                    else if (foundHub.ports.Count == 6)
                    {
                        normPorts = new HashSet<int> { 1, 2, 3, 4 };
                        emergencyPorts = new HashSet<int> { 5, 6 };
                    }
                    else if (foundHub.ports.Count == 8)
                    {
                        normPorts = new HashSet<int> { 1, 2, 3, 4 };
                        emergencyPorts = new HashSet<int> { 5, 6, 7, 8 };
                    }
                    else if (foundHub.ports.Count == 10)
                    {
                        normPorts = new HashSet<int> { 1, 2, 3, 4, 5, 6, 7, 8 };
                        emergencyPorts = new HashSet<int> { 9, 10 };
                    }
                    else
                    {
                        // Any port count other than 4, 6, 8 or 10 falls here, whatever that count
                        // is.
                        normPorts = new HashSet<int> { 1, 2, 3, 4, 5, 6, 7, 8 };
                        emergencyPorts = new HashSet<int> { 9, 10, 11, 12 };
                    }

                    HashSet<int> missusePorts = new HashSet<int>();
                    foreach (int p in normalPorts)
                    {
                        if (!normPorts.Contains(p))
                        {
                            missusePorts.Add(p);
                        }
                    }
                    foreach (int p in emPorts)
                    {
                        if (!emergencyPorts.Contains(p))
                        {
                            missusePorts.Add(p);
                        }
                    }
                    if (missusePorts.Count > 0)
                    {
                        // Builds a comma-separated list in the set's enumeration order; for
                        // example, ports 3 and 6 give "3, 6".
                        string portString = "";
                        foreach (int port in missusePorts)
                        {
                            if (portString == "")
                            {
                                portString += port.ToString();
                            }
                            else
                            {
                                portString = portString + ", " + port.ToString();
                            }
                        }
                        // The audit highlights every run on the hub, not only the runs on misused
                        // ports.
                        HashSet<DrawingEntity> allDC2DCInserts = new HashSet<DrawingEntity>();
                        foreach (DCRunSearchResults res in foundHub.runsPerPort.Values)
                        {
                            foreach (DrawingEntity ent in res.runInserts)
                            {
                                allDC2DCInserts.Add(ent);
                            }
                        }
                        CreateAudit(AuditMgr, "DC2DC hub with mixed normal and em fixtures has wrong fixture types on wrong port #s: " + portString, "DC2DC bad port usage", allDC2DCInserts);
                    }
                }
            }
            // now we are going to look through the total DALI per device to determine this is not above 64
            foreach (DrawingEntity device in totalDALIsByDevice.Keys)
            {
                // Keys are nIO entities, so the limit applies to the sum over all runs an nIO
                // controls; runs of 40 and 30 addresses under one nIO give 70 and are flagged.
                if (totalDALIsByDevice[device] > 64)
                {
                    CreateAudit(AuditMgr, "DCHUB cannot have more than 64 DALI addresses connected to a single nIO", "DC2DC DALI Address Limit", new DrawingEntity[] { device });
                }
            }

            HashSet<DrawingEntity> unconnectedFixts = new HashSet<DrawingEntity>();
            // Collects each insert of a DC2DC fixture product in layout or group drawings that has
            // no DC2DC connection node. All of them go into one audit, which CreateAudit splits
            // per drawing.
            foreach (BaseDesignerData drawing in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                foreach (ProductInsert prod in drawing.EntMgr.GetAllProducts())
                {
                    if (normalFixtProdIDs.Contains(prod.ProductID) || emFixtProdIDs.Contains(prod.ProductID))
                    {
                        ConnectionNode node = AuditMgr.ConnectionMgr.FindProductNode(prod.ID, drawing.ID, dc2dcWireType.ID);
                        if (node == null)
                        {
                            unconnectedFixts.Add(new DrawingEntity(drawing.ID, prod));
                        }
                    }
                }
            }
            if (unconnectedFixts.Count > 0)
            {
                CreateAudit(AuditMgr, "DC2DC fixtures are not connected to DCHUB", "DC2DC Unconnected Fixtures", unconnectedFixts);
            }

            // A hub insert with no run on any port is reported on its own insert.
            foreach (HubInfo hub in foundHubs.Where(h => h.runsPerPort.Count <= 0))
            {
                CreateAudit(AuditMgr, "DC2DC hub not connected", "DC2DC hub not connected", new DrawingEntity[] { hub.hubInsert });
            }
        }

        /// <summary>
        /// Holds data for one hub insert. ports maps the number parsed from each port insert's name
        /// to that insert, and runsPerPort holds the run found for each port that has one.
        /// </summary>
        private class HubInfo
        {
            public int productID;
            public DrawingEntity hubInsert;
            public double loadPerPort;
            public Dictionary<int, DrawingEntity> ports = new Dictionary<int, DrawingEntity>();
            public Dictionary<int, DCRunSearchResults> runsPerPort = new Dictionary<int, DCRunSearchResults>();
        }

        /// <summary>
        /// Reads every product insert in the drawing given by internalDrawID and keeps those whose
        /// product is a hub port, keyed by the number taken from the insert name; two port inserts
        /// giving the same number make Dictionary.Add throw. loadPerPort is copied from the hub
        /// load table when the product has an entry, and otherwise stays 0.
        /// </summary>
        private HubInfo ExploreHub(int prodID, int internalDrawID, DrawingEntity insert, ref Dictionary<int, double> hubPortLoad, ref HashSet<int> ddProdIDs)
        {
            HubInfo foundPorts = new HubInfo();
            foundPorts.hubInsert = insert;
            foundPorts.productID = prodID;
            if (hubPortLoad.ContainsKey(prodID))
            {
                foundPorts.loadPerPort = hubPortLoad[prodID];
            }

            BaseDesignerData group = IXRARIX.Project.Project.Instance.GetDrawingData(internalDrawID);
            foreach (ProductInsert pi in group.EntMgr.GetAllProducts())
            {
                if (ddProdIDs.Contains(pi.ProductID))
                {
                    int portNum = StringHelper.IntFromDirtyString(pi.Name);
                    foundPorts.ports.Add(portNum, new DrawingEntity(internalDrawID, pi));
                }
            }
            return foundPorts;
        }

        /// <summary>
        /// Totals and entity sets gathered for one DC2DC run. No equality override is declared, so
        /// each instance is a distinct entry in the run set.
        /// </summary>
        private class DCRunSearchResults
        {
            public double totalLoad;
            public int totalDaliAddresses;
            public double firstRunLength;
            public double totalRunLength;
            public bool hasNormalFixtures;
            public bool hasEMFixtures;
            public HashSet<DrawingEntity> runInserts = new HashSet<DrawingEntity>();
            public HashSet<DrawingEntity> connectedDDs = new HashSet<DrawingEntity>();
            public HashSet<DrawingEntity> connectedNPS80Dalis = new HashSet<DrawingEntity>();
        }
        /// <summary>
        /// Sums wire length, load and DALI addresses over the run's nodes, and sorts each node's
        /// product into hub ports, nPS 80 DALIs or a fixture kind. A null node list gives zero
        /// totals and empty sets.
        /// </summary>
        private DCRunSearchResults ExploreDCRun(IEnumerable<ConnectionNode> nodes, Connection connMgr, ref HashSet<int> ddProdIDs, ref HashSet<int> nps80daliProdIDs, ref HashSet<int> normFixtProdIDs, ref HashSet<int> emFixtProdIDs, ref Dictionary<int, double> loadByProdID, ref Dictionary<int, int> daliByProdID)
        {
            DCRunSearchResults runInfo = new DCRunSearchResults();
            if (nodes == null)
            {
                return runInfo;
            }

            foreach (ConnectionNode node in nodes)
            {
                if (node != null)
                {
                    runInfo.runInserts.Add(new DrawingEntity(node.DrawingID, node.Product));  // add the inserts to the run
                    // Only positive lengths add to the total, so a zero or negative length leaves
                    // it unchanged.
                    double wireLen = connMgr.GetWireLength(node, false, true);
                    if (wireLen > 0)
                    {
                        runInfo.totalRunLength += wireLen;
                    }
                    // A node whose parent is the root lies on the first leg of the run; when
                    // several nodes do, the length of the last one visited is kept.
                    if (node.Parent != null && node.Parent.Parent == null)
                    {
                        runInfo.firstRunLength = wireLen;
                    }
                    if (loadByProdID.ContainsKey(node.Product.ProductID))
                    {
                        runInfo.totalLoad += loadByProdID[node.Product.ProductID];
                    }
                    if (daliByProdID.ContainsKey(node.Product.ProductID))
                    {
                        runInfo.totalDaliAddresses += daliByProdID[node.Product.ProductID];
                    }
                    // The ID sets are disjoint by construction, so this chain puts each node in at
                    // most one group, while the load and DALI sums above apply whatever its group.
                    if (ddProdIDs.Contains(node.Product.ProductID))
                    {
                        runInfo.connectedDDs.Add(new DrawingEntity(node.DrawingID, node.Product));
                    }
                    else if (nps80daliProdIDs.Contains(node.Product.ProductID))
                    {
                        runInfo.connectedNPS80Dalis.Add(new DrawingEntity(node.DrawingID, node.Product));
                    }
                    else if (normFixtProdIDs.Contains(node.Product.ProductID))
                    {
                        runInfo.hasNormalFixtures = true;
                    }
                    else if (emFixtProdIDs.Contains(node.Product.ProductID))
                    {
                        runInfo.hasEMFixtures = true;
                    }
                }
            }
            return runInfo;
        }

        // normally, we take the drawEnts at point in and display them
        // however, if one of the drawEnts is in a symbol group
        // the symbol group insert should be displayed, not
        // any individual entity of the group...
        //  therefore we will look at the symbol manager and see
        //  if any draw ent is in a group and replace accordingly
        // also when we create the audit message
        //  we must break these down by internalDrawID
        private void CreateAudit(AuditManager AuditMgr, string msg, string desc, IEnumerable<DrawingEntity> drawEnts)
        {
            // Rebuilt on every call: maps each group's inner drawing ID to the group's insert. The
            // first group wins when two groups list the same ID, and a group missing an insert
            // logs a warning on each call.
            Dictionary<int, DrawingEntity> internalToDisplayDraw = new Dictionary<int, DrawingEntity>();
            foreach (SymbolGroup symbol in IXRARIX.Project.Project.Instance.SymGroupManager.GetAllGroups())
            {
                foreach (int id in symbol.GetInsertDrawDataIDs())
                {
                    DrawingEntity? insertent = symbol.GetInsertForDrawingID(id);
                    if (!insertent.HasValue)
                    {
                        AuditMgr.LogWarningAsAudit(this, string.Format("Symbol group {0} has no insert for drawing {1}", symbol.ProductID, id), id);
                    }
                    else
                    {
                        if (!internalToDisplayDraw.ContainsKey(id))
                        {
                            internalToDisplayDraw.Add(id, insertent.Value);
                        }
                    }
                }
            }
            // An entity in a group drawing is replaced by that group's insert, and the set merges
            // several entities of one group into one shown insert.
            HashSet<DrawingEntity> renamedEnts = new HashSet<DrawingEntity>();
            foreach (DrawingEntity ent in drawEnts)
            {
                if (internalToDisplayDraw.ContainsKey(ent.DrawingID))
                {
                    renamedEnts.Add(internalToDisplayDraw[ent.DrawingID]);
                }
                else
                {
                    renamedEnts.Add(ent);
                }
            }
            // Groups the shown entities by drawing so that one message is added per drawing; an
            // entity the project cannot find is logged as a warning and left out.
            Dictionary<int, List<Entity>> sortedEnts = new Dictionary<int, List<Entity>>();
            foreach (DrawingEntity ent in renamedEnts)
            {
                if (!sortedEnts.ContainsKey(ent.DrawingID))
                {
                    sortedEnts.Add(ent.DrawingID, new List<Entity>());
                }
                Entity entity = IXRARIX.Project.Project.Instance.GetEntity(ent);
                if (entity != null)
                {
                    sortedEnts[ent.DrawingID].Add(entity);
                }
                else
                {
                    AuditMgr.LogWarningAsAudit(this, string.Format("Entity not found for DrawingID {0}, EntityID {1}", ent.DrawingID, ent.EntityID), ent.DrawingID);
                }
            }

            foreach (int drawID in sortedEnts.Keys)
            {
                AuditMessage am = new AuditMessage(this, AuditMgr.IDs.GetNewID(), msg, drawID, sortedEnts[drawID]);
                am.Type = AuditMessage.MessageType.Warning;
                am.Description = desc;
                Messages.Add(am);
            }
        }

    }
}
