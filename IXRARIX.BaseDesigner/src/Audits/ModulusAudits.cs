/*
 * Scans the product schedule to find which products are modulus luminaires, modulus head units
 * (split by nLight capability) and the modulus, internal modulus and CAT5 wire types. It then
 * collects every placed insert of those products across all layouts as "unconnected". Next it
 * walks the connection trees into runs, pulling both the external and the internal modulus
 * networks of a shared product insert into one ModulusRunInfo, and removes each insert it reaches
 * from the unconnected sets. Finally it reports the leftovers as unconnected and checks each run
 * for head-unit count, emergency pairing, nLight links, sensor count, wire length and total
 * fixture length. The working collections live in fields so the recursive traversal can share
 * them, and Cleanup releases them on every exit path.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using static IXRARIX.BaseDesigner.EntityManager.IDManager;

namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    public class ModulusAudits : Audit
    {
        /// <summary>
        /// Keyed by drawing ID and filled before traversal; ExploreNodes removes each insert it
        /// reaches, so whatever remains afterwards is reported as not connected.
        /// </summary>
        private Dictionary<int, HashSet<ProductInsert>> unconnectedHeadUnits;
        private Dictionary<int, HashSet<ProductInsert>> unconnectedLums;

        /// <summary>
        /// Product ID to the maximum total fixture length a run may have when it contains that
        /// luminaire; a run is limited by the smallest value among its luminaires.
        /// </summary>
        private Dictionary<int, int> maxModulusFixtureLengths;


        /// <summary>
        /// Product ID to the longer side of the luminaire's 2D bounds, or 0 when it has no 2D
        /// model.
        /// </summary>
        private Dictionary<int, double> fixtureLengths;
        /// <summary>
        /// Product ID to sensor count: 1 for a product with occupancy sensor properties, otherwise
        /// the number of SensorPoint items in its 2D symbol.
        /// </summary>
        private Dictionary<int, int> sensorsPerFixture;
        /// <summary>
        /// Head unit product IDs are split by nLight capability because only nLight head units get
        /// the CAT5 link check.
        /// </summary>
        private HashSet<int> nLightHeadIDs;
        private HashSet<int> nonLightHeadIDs;
        private HashSet<int> lumIDs;

        /// <summary>
        /// IDs of root nodes (no parent) already covered by some run, so a tree reached from
        /// another run is not started again as a separate run.
        /// </summary>
        private HashSet<int> searchedInternalStartNodes;
        private HashSet<int> searchedExternalStartNodes;

        /// <summary>
        /// Product IDs of the wire types; -1 until a matching wire product is found in the
        /// schedule.
        /// </summary>
        private int modWireID;
        private int modInternalWireID;
        private int cat5WireID;

        /// <summary>
        /// Set at the start of PerformAudit, because the run-level AddMessage needs it to allocate
        /// message IDs.
        /// </summary>
        private IDManager Ids;

        /// <summary>
        /// Totals for one connected modulus run, gathered by ExploreNodes across both wire networks
        /// and then tested in PerformAudit.
        /// </summary>
        class ModulusRunInfo
        {
            /// <summary>
            /// First head unit met in the run; any later head unit only sets hasMultipleHeadUnits.
            /// </summary>
            public DrawingEntity? headUnit = null;
            public bool hasMultipleHeadUnits = false;
            public bool isnLightHeadUnit = false;
            public bool connectedToNlightProducts = false;
            public int numberOfLuminaireSensors = 0;
            public double totalExternalWireLength = 0;
            public double totalFixtureLength = 0;
            public bool hasEMFixture = false;
            public bool hasEMHeadUnit = false;

            /// <summary>
            /// Every insert reached, grouped by drawing ID, so each run-level message is raised
            /// once per drawing and highlights all of the run's inserts there.
            /// </summary>
            public Dictionary<int, HashSet<ProductInsert>> runInserts = new Dictionary<int, HashSet<ProductInsert>>();

            /// <summary>
            /// Starts at int.MaxValue so the first luminaire always lowers it; a run with no
            /// luminaires never reaches the length check, because it stops at the "no luminaires"
            /// check first.
            /// </summary>
            public int lowestMaxFixtureLength = int.MaxValue;
        }

        public ModulusAudits()
        {
            DisplayName = "Modulus Audits";
            Description = "Check issues with modulus products.";
            requiresConnections = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Must be assigned before any run message is built, since AddMessage(string, string,
            // ModulusRunInfo, bool) reads this field rather than AuditMgr.
            Ids = AuditMgr.IDs;

            // The lookups are rebuilt on every call, because Cleanup nulls them at the end of the
            // previous run.
            nLightHeadIDs = new HashSet<int>();
            nonLightHeadIDs = new HashSet<int>();
            maxModulusFixtureLengths = new Dictionary<int, int>();
            fixtureLengths = new Dictionary<int, double>();
            sensorsPerFixture = new Dictionary<int, int>();
            lumIDs = new HashSet<int>();

            // Reset so wire IDs left from an earlier audit run cannot match trees when this
            // schedule has no such wire.
            modWireID = -1;
            modInternalWireID = -1;
            cat5WireID = -1;

            // Classifies each scheduled product once; everything later compares product IDs
            // against these sets instead of re-reading product properties.
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // Find relevant IDs
                if(prod.Type == Product.ObjectType.Luminaire)
                {
                    // Find luminaires with modulus properties
                    ConnectivityProperties conProps = prod.GetProperty<ConnectivityProperties>();
                    // A luminaire counts as modulus only if its connection rules include the
                    // Modulus wire; other luminaires are ignored by this audit.
                    if (conProps != null && conProps.WireConnectionRules != null && conProps.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.Modulus))
                    {
                        lumIDs.Add(prod.ID);
                        maxModulusFixtureLengths.Add(prod.ID, prod.GetMaxModulusFixtureLength());

                        // Find number of sensors
                        int numSensors = 0;
                        // An occupancy sensor property takes precedence and counts as exactly one
                        // sensor, even if the symbol also holds SensorPoint items.
                        if (prod.GetProperty<OccupancySensorProperties>() != null)
                        {
                            numSensors = 1;
                        }
                        else if (prod.Model2D != null)
                        {
                            numSensors = prod.Model2D.Symbol.Where(x => x is SensorPoint).Count();
                        }
                        sensorsPerFixture.Add(prod.ID, numSensors);

                        // Find fixture length
                        if (prod.Model2D == null)
                        {
                            fixtureLengths[prod.ID] = 0;
                        }
                        else
                        {
                            Rectangle rectBounds = prod.Model2D.GetBoundsWithAttributes();
                            // Bounds of 4 by 1 give a fixture length of 4, and bounds of 1 by 4
                            // also give 4, whichever way the fixture is drawn.
                            if (rectBounds.Length >= rectBounds.Width)
                            {
                                fixtureLengths[prod.ID] = rectBounds.Length;
                            }
                            else
                            {
                                fixtureLengths[prod.ID] = rectBounds.Width;
                            }
                        }
                    }
                }
                else if(prod.Type == Product.ObjectType.Wire && !prod.UserCreated)
                {
                    // Find IDs of wire that have modulus connectivity properties
                    ConnectivityProperties conProps = prod.GetProperty<ConnectivityProperties>();
                    // Only the key of the first connection rule decides the wire's kind, so a wire
                    // whose first rule is something else is not recognised; if several products
                    // match the same kind, the last one in the schedule wins.
                    if (conProps != null && conProps.WireConnectionRules != null && conProps.WireConnectionRules.Count > 0)
                    {
                        KeyValuePair<WireConnectionRule.ConnectionWire, WireConnectionRule> pair = conProps.WireConnectionRules.First();
                        if (pair.Key == WireConnectionRule.ConnectionWire.Modulus)
                        {
                            modWireID = prod.ID;
                        }
                        else
                        {
                            pair = conProps.WireConnectionRules.First();
                            if (pair.Key == WireConnectionRule.ConnectionWire.InternalModulus)
                            {
                                modInternalWireID = prod.ID;
                            }
                            else
                            {
                                pair = conProps.WireConnectionRules.First();
                                if (pair.Key == WireConnectionRule.ConnectionWire.CAT5)
                                {
                                    cat5WireID = prod.ID;
                                }
                            }
                        }
                    }
                }
                else if (prod.IsModulusHeadUnit())
                {
                    // Find Nlight head units
                    bool isnLight = prod.IsnLightEnabled();
                    if (isnLight)
                    {
                        nLightHeadIDs.Add(prod.ID);
                    }
                    else
                    {
                        nonLightHeadIDs.Add(prod.ID);
                    }
                }
            }

            // With no modulus products at all there is nothing to check; Cleanup still runs so no
            // partial state is left in the fields.
            if(nLightHeadIDs.Count <= 0 && nonLightHeadIDs.Count <= 0 && lumIDs.Count <= 0)
            {
                Cleanup();
                return;
            }

            // Search all products and find head units and luminaires
            unconnectedHeadUnits = new Dictionary<int, HashSet<ProductInsert>>();
            unconnectedLums = new Dictionary<int, HashSet<ProductInsert>>();
            // An insert whose product is a head unit is filed only under head units, even if the
            // same product ID is also in lumIDs.
            foreach (BaseDesignerData drawDatas in AuditMgr.LayoutOrGroupSymbolInsertDrawDatas)
            {
                foreach(ProductInsert prodInsert in drawDatas.EntMgr.Products)
                {
                    if(nLightHeadIDs.Contains(prodInsert.ProductID) || nonLightHeadIDs.Contains(prodInsert.ProductID))
                    {
                        if(!unconnectedHeadUnits.ContainsKey(drawDatas.ID))
                        {
                            unconnectedHeadUnits.Add(drawDatas.ID, new HashSet<ProductInsert>());
                        } 
                        unconnectedHeadUnits[drawDatas.ID].Add(prodInsert);
                    }
                    else if(lumIDs.Contains(prodInsert.ProductID))
                    {
                        if (!unconnectedLums.ContainsKey(drawDatas.ID))
                        {
                            unconnectedLums.Add(drawDatas.ID, new HashSet<ProductInsert>());
                        }
                        unconnectedLums[drawDatas.ID].Add(prodInsert);
                    }
                }
            }

            // Nothing placed means no messages; the connection trees are not walked.
            if (unconnectedHeadUnits.Count <= 0 && unconnectedLums.Count <= 0)
            {
                Cleanup();
                return;
            }

            HashSet<ModulusRunInfo> allRuns = new HashSet<ModulusRunInfo>();
            searchedInternalStartNodes = new HashSet<int>();
            searchedExternalStartNodes = new HashSet<int>();
            // Internal trees are held back so that runs starting from external modulus wire are
            // built first and can absorb the internal networks they connect to.
            HashSet<ConnectionNode> internalModStarts = new HashSet<ConnectionNode>();



            // Find head unit runs
            foreach (ConnectionNode tree in Project.Project.Instance.Connections.ConnectionTree)
            {
                // External Modulus
                if (tree.WireTypeID == modWireID)
                {
                    // A tree already reached while exploring an earlier run belongs to that run
                    // and is skipped.
                    if(!searchedExternalStartNodes.Contains(tree.ID))
                    {
                        ModulusRunInfo info = new ModulusRunInfo();
                        allRuns.Add(info);
                        ExploreNodes(tree, info);
                    }
                }
                // Internal Modulus
                else if (tree.WireTypeID == modInternalWireID)
                {
                    // Collected here; the loop below explores those not reached from an
                    // external run.
                    internalModStarts.Add(tree);
                }
            }

            // Check internal nodes that weren't connected to an external node
            foreach(ConnectionNode node in internalModStarts)
            {
                // Internal trees that no external run reached each become their own run, for
                // example luminaires joined only by internal wire.
                if(!searchedInternalStartNodes.Contains(node.ID))
                {
                    ModulusRunInfo info = new ModulusRunInfo();
                    allRuns.Add(info);
                    ExploreNodes(node, info);
                }
            }


            // Output unconnected head units
            foreach(int drawingID in unconnectedHeadUnits.Keys)
            {
                foreach(ProductInsert headInsert in unconnectedHeadUnits[drawingID])
                {
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Head unit is not connected to anything.", drawingID, new List<Entity>() { headInsert });
                    msg.Description = "Unconnected Head Unit";
                    msg.Type = AuditMessage.MessageType.Warning;
                    AddMessage(msg, drawingID);
                }
            }

            // Output unconnected luminaires
            foreach (int drawingID in unconnectedLums.Keys)
            {
                foreach (ProductInsert lumInsert in unconnectedLums[drawingID])
                {
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Luminiare is not connected to anything.", drawingID, new List<Entity>() { lumInsert });
                    msg.Description = "Unconnected Modulus Luminaire";
                    msg.Type = AuditMessage.MessageType.Warning;
                    AddMessage(msg, drawingID);
                }
            }

            // Check runs
            foreach (ModulusRunInfo info in allRuns)
            {
                if (info.hasMultipleHeadUnits)
                {
                    AddMessage("Run has multiple head units.", "Multiple Head Units", info);
                    continue;
                }
                // A run with no head unit and no fixture length gives no message here; its inserts
                // were already handled through the unconnected lists.
                if (info.headUnit == null)
                {
                    // Can't have modulus lums if there's no head unit
                    if (info.totalFixtureLength > 0)
                    {
                        AddMessage("Luminiare is not connected to any head unit.", "Need Head Unit", info, true);
                    }
                    continue;
                }
                // Rest of the checks require head unit

                if(info.totalFixtureLength <= 0)
                {
                    AddMessage("Head unit is not connected to any luminaires.", "Need Modulus Luminaire", info, true);
                    continue;
                }

                // Check EM fixture with EM head unit
                if (info.hasEMFixture && !info.hasEMHeadUnit)
                {
                    AddMessage("Emergency fixtures require emergency head unit.", "Need EM Head Unit", info);
                }
                else if(!info.hasEMFixture && info.hasEMHeadUnit)
                {
                    AddMessage("Emergency head unit not connected to any emergency fixtures.", "No EM Luminaire", info, true);
                }

                // Only nlight enabled head units
                if (info.isnLightHeadUnit && !info.connectedToNlightProducts)
                {
                    AddMessage("nLight head unit not connected to any nLight products.", "No nLight Products", info, true);
                }
                // Check number of sensors per head unit
                if (info.numberOfLuminaireSensors > 5)
                {
                    AddMessage("Cannot have more than 5 sensors per head unit.", "Too Many Sensors (5 Max)", info, false);
                }

                // Check wire length
                if (info.totalExternalWireLength > 50)
                {
                    AddMessage("Total modulus wire length cannot exceed 50 feet.", "Modulus Wire Too Long", info);
                }

                // Check lengths
                if (info.totalFixtureLength > info.lowestMaxFixtureLength)
                {
                    AddMessage($"Total fixture length too long for fixures with provided LPF. Current fixtures should not be longer than {info.lowestMaxFixtureLength} FT.", $"Fixture Length Too Long ({info.lowestMaxFixtureLength} FT Max)", info);
                }
            }

            // Reached only after all checks, so the fields are released at the end of every path
            // that got past the early returns.
            Cleanup();
        }

        /// <summary>
        /// Raises one message per drawing the run touches; the desc argument becomes the message
        /// text and title goes into Description, and warning selects Warning or Error.
        /// </summary>
        private void AddMessage(string title, string desc, ModulusRunInfo info, bool warning = false)
        {
            foreach (int drawingID in info.runInserts.Keys)
            {
                List<Entity> entities = new List<Entity>();
                entities.AddRange(info.runInserts[drawingID]);
                AuditMessage msg = new AuditMessage(this, Ids.GetNewID(), desc, drawingID, entities);
                msg.Description = title;
                msg.Type = warning ? AuditMessage.MessageType.Warning : AuditMessage.MessageType.Error;
                AddMessage(msg, drawingID);
            }
        }

        /// <summary>
        /// Every audit message is added to Messages through this overload.
        /// </summary>
        private void AddMessage(AuditMessage msg, int drawID, bool warning = false)
        {
            Messages.Add(msg);
        }

        /// <summary>
        /// Nulls the collections built during the audit so they are not held between runs; the IDs
        /// and wire type IDs are not reset here.
        /// </summary>
        private void Cleanup()
        {
            unconnectedHeadUnits = null;
            unconnectedLums = null;
            maxModulusFixtureLengths = null;
            fixtureLengths = null;
            sensorsPerFixture = null;
            nLightHeadIDs = null;
            nonLightHeadIDs = null;
            lumIDs = null;
            searchedInternalStartNodes = null;
            searchedExternalStartNodes = null;
        }

        /// <summary>
        /// Counts run lengths, totals sensors etc
        /// </summary>
        private void ExploreNodes(ConnectionNode node, ModulusRunInfo info, bool goingDown = true)
        {
            // Upward and sibling traversal can pass a missing parent, which ends that branch here.
            if (node == null)
            {
                return;
            }

            // Remember which root nodes were searched
            if(node.WireTypeID == modInternalWireID && node.Parent == null)
            {
                searchedInternalStartNodes.Add(node.ID);
            }
            else if (node.WireTypeID == modWireID && node.Parent == null)
            {
                searchedExternalStartNodes.Add(node.ID);
            }


            // runInserts is a set, so an insert reached twice is highlighted once, while the
            // sensor and length totals below grow on each visit.
            if(!info.runInserts.ContainsKey(node.DrawingID))
            {
                info.runInserts.Add(node.DrawingID, new HashSet<ProductInsert>());
            }
            
            info.runInserts[node.DrawingID].Add(node.Product);

            // Head unit
            if (nLightHeadIDs.Contains(node.Product.ProductID))
            {
                unconnectedHeadUnits[node.DrawingID].Remove(node.Product);
                if (info.headUnit != null)
                {
                    info.hasMultipleHeadUnits = true;
                }
                else
                {
                    info.headUnit = new DrawingEntity(node.DrawingID, node.Product);
                    info.isnLightHeadUnit = true;
                    // The nLight head unit counts as linked to nLight products when the same
                    // insert also has a node on the CAT5 wire network.
                    info.connectedToNlightProducts = Project.Project.Instance.Connections.FindProductNode(node.Product.ID, node.DrawingID, cat5WireID) != null;

                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                    if(prod != null && prod.IsEmergency)
                    {
                        info.hasEMHeadUnit = true;
                    }

                }
            }
            else if(nonLightHeadIDs.Contains(node.Product.ProductID))
            {
                unconnectedHeadUnits[node.DrawingID].Remove(node.Product);
                if (info.headUnit != null)
                {
                    info.hasMultipleHeadUnits = true;
                }
                else
                {
                    info.headUnit = new DrawingEntity(node.DrawingID, node.Product);
                    info.isnLightHeadUnit = false;

                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                    if (prod != null && prod.IsEmergency)
                    {
                        info.hasEMHeadUnit = true;
                    }
                }
            }
            // Products
            else if(lumIDs.Contains(node.Product.ProductID))
            {
                unconnectedLums[node.DrawingID].Remove(node.Product);
                info.numberOfLuminaireSensors += sensorsPerFixture[node.Product.ProductID];
                info.totalFixtureLength += fixtureLengths[node.Product.ProductID];

                if(maxModulusFixtureLengths[node.Product.ProductID] < info.lowestMaxFixtureLength)
                {
                    info.lowestMaxFixtureLength = maxModulusFixtureLengths[node.Product.ProductID];
                }

                Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if (prod != null && prod.IsEmergency)
                {
                    info.hasEMFixture = true;
                }
            }

            // External modulus wire
            if (node.WireTypeID == modWireID && node.Parent != null)
            {
                info.totalExternalWireLength += Project.Project.Instance.Connections.GetWireLength(node, false, true);
            }

            // Search the node downwards
            if(goingDown)
            {
                foreach (ConnectionNode child in node.Children)
                {
                    ExploreNodes(child, info);
                }
            }
            else
            {
                ExploreNodes(node.Parent, info, false);
            }

            // If external modwire, search down the internal modulus line connected to the product
            if (node.WireTypeID == modWireID)
            {
                ConnectionNode internalModNode = Project.Project.Instance.Connections.FindProductNode(node.Product.ID, node.DrawingID, modInternalWireID);
                if (internalModNode != null)
                {
                    ConnectionNode topNode = GetTopParent(internalModNode);
                    // The check uses the top root of the other tree, so each internal tree joins
                    // at most one run and is not entered again from another of its inserts.
                    if(!searchedInternalStartNodes.Contains(topNode.ID))
                    {
                        searchedInternalStartNodes.Add(topNode.ID);
                        // internalModNode itself is not passed to ExploreNodes, because its insert
                        // is the one already recorded for this node; only its neighbours are
                        // visited.
                        foreach (ConnectionNode child in internalModNode.Children)
                        {
                            ExploreNodes(child, info);
                        }

                        // Climbing up reaches the ancestors, and ExploreSiblingBranches then
                        // covers the other branches under each ancestor, so the whole tree is
                        // searched.
                        if (internalModNode.Parent != null)
                        {
                            ExploreNodes(internalModNode.Parent, info, false);
                            ExploreSiblingBranches(internalModNode, info);
                        }
                    }
                }
            }
            // If internal modwire, search down the external modulus line connected to the product
            else if (node.WireTypeID == modInternalWireID)
            {
                ConnectionNode externalModNode = Project.Project.Instance.Connections.FindProductNode(node.Product.ID, node.DrawingID, modWireID);

                if (externalModNode != null)
                {
                    ConnectionNode topNode = GetTopParent(externalModNode);
                    if (!searchedExternalStartNodes.Contains(topNode.ID))
                    {
                        searchedExternalStartNodes.Add(topNode.ID);
                        // externalModNode is skipped by ExploreNodes, so its own wire length from
                        // its parent is added here or it would be missed.
                        if (externalModNode.Parent != null)
                        {
                            info.totalExternalWireLength += Project.Project.Instance.Connections.GetWireLength(externalModNode, false, true);
                        }
                        foreach (ConnectionNode child in externalModNode.Children)
                        {
                            ExploreNodes(child, info);
                        }
                        if (externalModNode.Parent != null)
                        {
                            ExploreNodes(externalModNode.Parent, info, false);
                            ExploreSiblingBranches(externalModNode, info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Explores the other child branches of every ancestor of the given node.
        /// </summary>
        private void ExploreSiblingBranches(ConnectionNode node, ModulusRunInfo info)
        {
            // For each ancestor level, every child other than the one climbed from is searched
            // downward; the loop stops at the root.
            while (node != null && node.Parent != null)
            {
                foreach (ConnectionNode sibling in node.Parent.Children)
                {
                    if (sibling != node)
                    {
                        ExploreNodes(sibling, info);
                    }
                }
                node = node.Parent;
            }
        }

        /// <summary>
        /// Walks parent links up to the node with no parent; null input returns null.
        /// </summary>
        private ConnectionNode GetTopParent(ConnectionNode node)
        {
            if(node == null)
            {
                return null;
            }
            else if(node.Parent == null)
            {
                return node;
            }
            return GetTopParent(node.Parent);
        }

    }
}
