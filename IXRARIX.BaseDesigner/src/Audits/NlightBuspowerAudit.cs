/*
 * Checks that each nLight CAT5 power segment does not draw more buspower than it supplies.
 * PerformAudit first splits every nLight-wired tree into segments with GetSegmentsWalk, then
 * gathers the scheduled products that can supply buspower, then sums the buspower of each
 * segment's products. A segment with a negative total gets one error message per drawing, listing
 * its consuming devices. The segments and powerProviders fields are rebuilt at the start of each
 * run and must be filled before AddQuickFix reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.Audits
{
    public class NlightBuspowerAudit : Audit
    {
        /// <summary>
        /// Filled by GetSegmentsWalk. The same list object can be added several times: once where
        /// it is closed and once for each leaf it reaches.
        /// </summary>
        List<List<ConnectionNode>> segments;
        /// <summary>
        /// Scheduled products with positive nLight buspower, excluding Fresco products. AddQuickFix
        /// reads this to choose which place options to offer.
        /// </summary>
        List<Product> powerProviders;
        /// <summary>
        /// Low-power messages keyed by drawing ID. One drawing can hold several messages when
        /// several segments on it fall short.
        /// </summary>
        Dictionary<int, List<AuditMessage>> busWarnings = new Dictionary<int, List<AuditMessage>>();

        public NlightBuspowerAudit()
        {
            DisplayName = "nLight Buspower Audit";
            Description = "Check that each nLight CAT5 run has enough buspower.";
            canIgnore = false;
            requiresConnections = true;
            requiresNlight = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            // Clear any buspower errors that had been previously found for this project
            // to handle the case where a quick fix had been applied for a missing buspower...
            busWarnings = new Dictionary<int, List<AuditMessage>>();
          
            //handle the nlight wiretype
            Product wiretype = IXRARIX.Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
            // Segments must be reset before walking, because GetSegmentsWalk only appends to this
            // field.
            segments = new List<List<ConnectionNode>>();
            foreach (ConnectionNode node in AuditMgr.ConnectionMgr.ConnectionTree)
            {
                if (node.WireTypeID == wiretype.ID)
                {
                    // Each walk starts with no open segment, and the first node that carries a
                    // buspower rule opens one.
                    GetSegmentsWalk(node, null);
                }
            }

            //get all the products in the schedule that have buspower
            powerProviders = new List<Product>();
            foreach (Product p in IXRARIX.Project.Project.Instance.ProductSchedule.GetSchedule(null))
            {
                Products.ConnectivityProperties connectivity = p.GetProperty<Products.ConnectivityProperties>();
                if (connectivity != null && connectivity.BusPowerRules != null && connectivity.BusPowerRules.ContainsKey("nLight Buspower") &&
                    connectivity.BusPowerRules["nLight Buspower"].Buspower > 0 && !p.IsFresco())
                {

                    powerProviders.Add(p);
                }
            }


            //go through each segment
            foreach (List<ConnectionNode> segment in segments.Distinct())
            {
                // Consumers are grouped by drawing so that each drawing gets its own message
                // listing only its own devices.
                Dictionary<int, List<Entity>> productsWithNegativePower = new Dictionary<int, List<Entity>>();
                double totalBuspower = 0.0;
                foreach (ConnectionNode node in segment)
                {
                    Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                    if (p != null)
                    {
                        Products.ConnectivityProperties connectivity = p.GetProperty<Products.ConnectivityProperties>();
                        if (connectivity != null && connectivity.BusPowerRules != null && connectivity.BusPowerRules.ContainsKey("nLight Buspower"))
                        {
                            double buspower = connectivity.BusPowerRules["nLight Buspower"].Buspower;
                            totalBuspower += buspower;
                            if (buspower < 0)
                            {
                                if (!productsWithNegativePower.ContainsKey(node.DrawingID))
                                {
                                    productsWithNegativePower.Add(node.DrawingID, new List<Entity>());
                                }
                                productsWithNegativePower[node.DrawingID].Add(node.Product);
                            }
                        }
                    }
                }
                // The small negative threshold absorbs floating-point rounding. Example: a supply
                // of +3.0 with two loads of -1.5 totals 0 and passes, while +1.0 with two loads of
                // -1.5 totals -2.0 and produces a message for each drawing holding those loads.
                if (totalBuspower < -.000000001)//this segment doesn't have enough buspower, generate audit messages for this
                {
                    foreach (int drawingID in productsWithNegativePower.Keys)
                    {
                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Low Power", drawingID, productsWithNegativePower[drawingID]);
                        msg.Type = AuditMessage.MessageType.Error;
                        msg.Description = string.Format("Not enough buspower");
                        if (!busWarnings.ContainsKey(drawingID))
                        {
                            busWarnings.Add(drawingID, new List<AuditMessage>() { });
                        }
                        busWarnings[drawingID].Add(msg);
                        AddQuickFix(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive walk that splits a tree into segments. currentSegment is the list handed down
        /// from the ancestors, and the same reference goes to every child, so sibling branches
        /// append to one list and a branching run becomes one segment. Nodes without an nLight
        /// buspower rule are not added, but they pass the current segment on to their children.
        /// </summary>
        public void GetSegmentsWalk(ConnectionNode node, List<ConnectionNode> currentSegment)
        {
            if (node != null && node.Product != null)
            {
                Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                if (prod != null)
                {
                    Products.ConnectivityProperties connectivity = prod.GetProperty<Products.ConnectivityProperties>();
                    //determine if this node is a terminator or stopper node (or none of the above)
                    if (connectivity != null && connectivity.BusPowerRules != null && connectivity.BusPowerRules.ContainsKey("nLight Buspower"))
                    {
                        // A node that is network-level, has no CAT5 wire rule, has more than one
                        // entry in its CAT5 rule, or blocks power closes the segment. Its children
                        // start with none, so the node itself belongs to no segment.
                        if (prod.IsNetworkLevel() || (connectivity.WireConnectionRules == null || !connectivity.WireConnectionRules.ContainsKey(BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5) || connectivity.WireConnectionRules[BaseDesigner.Products.WireConnectionRule.ConnectionWire.CAT5].Count > 1) || (connectivity.BusPowerRules["nLight Buspower"].BlocksPower))
                        {
                            //close off the current segment
                            if (currentSegment != null && currentSegment.Count > 0)
                            {
                                segments.Add(currentSegment);
                            }
                            currentSegment = null;
                        }
                        else
                        {

                            double busPower = connectivity.BusPowerRules["nLight Buspower"].Buspower;
                            bool busPowerBothWays = connectivity.BusPowerRules["nLight Buspower"].PowersBothWays;
                            //luminaires can power both ways
                            if (prod.Type == Product.ObjectType.Luminaire)
                            {
                                busPowerBothWays = true;
                            }

                            //it's a repeater or terminator close off the current segment
                            if (busPower > 0 && !busPowerBothWays)
                            {
                                if (currentSegment != null)
                                {
                                    currentSegment.Add(node);
                                    segments.Add(currentSegment);
                                }
                                currentSegment = new List<ConnectionNode>();
                                currentSegment.Add(node);
                            }
                            else
                            {
                                // Loads and both-way suppliers join the open segment, opening a
                                // new one if the parent passed none.
                                if (currentSegment == null)
                                {
                                    currentSegment = new List<ConnectionNode>();
                                }
                                currentSegment.Add(node);
                            }
                        }
                    }


                    //go to the children
                    if (node.HasChildren)
                    {
                        foreach (ConnectionNode child in node.Children)
                        {
                            GetSegmentsWalk(child, currentSegment);
                        }
                    }
                    else
                    {
                        //it's the end of the segment and we're out of children, close it off
                        if (currentSegment != null && currentSegment.Count > 0)
                        {
                            // A leaf adds its open segment. Because lists are shared, each leaf
                            // under the same segment adds it again, and the Distinct in
                            // PerformAudit absorbs the repeats.
                            segments.Add(currentSegment);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds its options from powerProviders, so it must run after that list is filled. With
        /// providers scheduled, it offers smart connect plus one place option per provider, labeled
        /// by catalog, or by label when the catalog is empty. With no providers, it offers the
        /// default power pack instead.
        /// </summary>
        private void AddQuickFix(AuditMessage msg)
        {

            //Add a smart connect message
            if (powerProviders.Count() > 0)
            {
                msg.AuditQuickFixes.Add(new AuditQuickFix("Connect to existing Power Pack/Supply", msg, "SmartConnect"));
                foreach (Product p in powerProviders)
                {
                    //for projects where the user has selected special enclosures (like PPs with additional relays), 
                    //allow them to place these units instead of the nPP16 D EFP
                    AuditQuickFix fix = new AuditQuickFix(string.Format("Place {0}", string.IsNullOrEmpty(p.Catalog) ? p.Label : p.Catalog), msg, "PlaceOrient");
                    fix.OptionalArgs = p;
                    msg.AuditQuickFixes.Add(fix);
                }
            }
            else
            {
                AuditQuickFix fix = new AuditQuickFix("Place nPP16 D EFP (Power Pack)", msg, "PlaceOrient");
                // Here OptionalArgs carries the catalog text to place, whereas the provider
                // options carry the Product itself.
                fix.OptionalArgs = "NPP16 D EFP";
                msg.AuditQuickFixes.Add(fix);
            }
            // The NPS 80 option is added unless a scheduled provider's catalog already contains
            // that name. Providers without a catalog are skipped in this check.
            if (!powerProviders.Any(x => x.Catalog != null && x.Catalog.ToLowerInvariant().Contains("nps 80")))
            {
                AuditQuickFix fix2 = new AuditQuickFix("Place nPS 80 (Power Supply)", msg, "PlaceOrient");
                fix2.OptionalArgs = "NPS 80";
                msg.AuditQuickFixes.Add(fix2);
            }
        }
    }
}
