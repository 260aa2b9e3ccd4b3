/*
 * Checks each DALI wire run for address, switch-leg and controller/fixture pairing problems and
 * turns each problem found into audit messages. Logic first sorts the product definitions into the
 * ID sets of a ProductSearchInfo. For each run it then passes every placed product through
 * CheckProdLoc, which fills a fresh DaliRunWalkResult. The resulting counts and flags are tested
 * in a fixed order, and MakeMessages splits each failing run into one message per drawing.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Audit class
    /// </summary>
    public class DALIAudits : Audit
    {
        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;

        /// <summary>
        /// These are exclusive upper bounds: a run with exactly 64 addresses, or exactly 16 (or 8)
        /// distinct switch legs, passes, and one more is flagged.
        /// </summary>
        public const int maxDaliAddresses = 64;
        public const int maxNonTunableWhiteSwitchLegs = 16;
        public const int maxTunableWhiteSwitchLegs = 8;

        public DALIAudits(IEnumerable<Edge> connections, IEnumerable<ProductInformation> productDefinitions)
        {
            Info = new AuditMetaData()
            {
                Name = $"DALI Audits",
                Description = "Check for issues with DALI connections.",
                Category = AuditMetaData.Kind.Advanced,
                CanIgnore = true
            };
            Requirements.HasConnections = true;
            this.connections = connections;
            this.productDefinitions = productDefinitions;
        }
        /// <summary>
        /// Logic is static and does all the work; its list is stored in Messages before
        /// AddMetaDataToMessages is called, and that same list is returned.
        /// </summary>
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            Messages = Logic(connections, productDefinitions);
            AddMetaDataToMessages();
            return Messages;
        }
        internal static List<AuditMessage> Logic(IEnumerable<Edge> connections, IEnumerable<ProductInformation> productDefinitions)
        {
            // Either collection being null throws an ArgumentNullException that names no
            // parameter.
            if (productDefinitions == null || connections == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> msgs = new List<AuditMessage>();
            // Without a DALI wire definition among the products there are no runs to check, so an
            // empty list comes back.
            var dali = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.DALI);
            if (dali == null)
            {
                return msgs;
            }

            //Setup a data struct to compare connections too for faster comparison
            ProductSearchInfo cachedProductInfo = new ProductSearchInfo();

            // One pass classifies every definition, so the per-run walk only does set lookups.
            // Emergency is recorded for any product, luminaire or controller. A controller lands
            // in tunableWhiteIDs only through IsTunableWhiteDALIController.
            foreach (ProductInformation info in productDefinitions)
            {
                if (info.IsEmergency)
                {
                    cachedProductInfo.emIDs.Add(info.ID);
                }

                if (info.Kind == ProductDefinition.ProductType.Luminaire)
                {
                    cachedProductInfo.fixtureIDs.Add(info.ID);

                    //Dali Addresses
                    if (info.Connectivity != null && info.Connectivity.DaliAddressCount > 0)
                    {
                        // Only luminaires with a positive address count get an entry, so no other
                        // product adds to a run's address total.
                        cachedProductInfo.daliPerProdID[info.ID] = info.Connectivity.DaliAddressCount;
                    }

                    //Tunable white
                    if (info.IsTunableWhite)
                    {
                        cachedProductInfo.tunableWhiteIDs.Add(info.ID);
                    }
                }
                else if (info.IsDALIController())
                {
                    // A product is checked as a DALI controller only if it is not a luminaire, so
                    // fixtureIDs and nps80IDs never share an ID.
                    cachedProductInfo.nps80IDs.Add(info.ID);

                    if (info.IsTunableWhiteDALIController())
                    {
                        cachedProductInfo.tunableWhiteIDs.Add(info.ID);
                    }
                }
            }

            // Each run is judged on its own. One run can get an address message, a zone message
            // and at most one of the pairing messages, because every pairing failure ends with
            // continue.
            List<Edge[]> runs = Edge.GetRuns(connections, dali.ID);
            foreach (Edge[] run in runs)
            {
                DaliRunWalkResult result = new DaliRunWalkResult();
                var inserts = Edge.GetRunProducts(run);
                foreach (ProductLocation node in inserts)
                {
                    // Every placement counts, so three placed fixtures whose product uses 2
                    // addresses add 6 to daliAddresses.
                    CheckProdLoc(result, cachedProductInfo, node);
                }

                //check Addresses
                if (result.daliAddresses > maxDaliAddresses)
                {
                    msgs.AddRange(MakeMessages("DALI Address Limit", $"More than {maxDaliAddresses} DALI Addresses on connection run", run));
                }

                //Check for switch legs count
                bool hasAnyTwFixtures = result.hasNormTW || result.hasEMTW;
                // The 8-leg limit applies when the run holds a tunable-white controller (hasNormTW
                // or hasEMTW), not when it holds only tunable-white fixtures; otherwise the limit
                // is 16. switchLegs holds distinct lower-cased zones, so zones "A", "a", "B" plus
                // two blank ones count as 3.
                if (hasAnyTwFixtures && result.switchLegs.Count > maxTunableWhiteSwitchLegs)
                {
                    msgs.AddRange(MakeMessages("DALI Zone Limit", $"More than {maxTunableWhiteSwitchLegs} switch legs on tunable white connection run", run));
                }
                else if (!hasAnyTwFixtures && result.switchLegs.Count > maxNonTunableWhiteSwitchLegs)
                {
                    msgs.AddRange(MakeMessages("DALI Zone Limit", $"More than {maxNonTunableWhiteSwitchLegs} switch legs on connection run", run));
                }

                //Check that we don't have multiple nps 80 dalis on the same connection
                var npsTypeCount = 0;
                // npsTypeCount is how many of the four controller kinds appear on the run, not how
                // many controllers it has; two normal controllers count as 1.
                if (result.hasNorm)
                {
                    npsTypeCount++;
                }

                if (result.hasEM)
                {
                    npsTypeCount++;
                }

                if (result.hasNormTW)
                {
                    npsTypeCount++;
                }

                if (result.hasEMTW)
                {
                    npsTypeCount++;
                }

                // A run with no controller of any kind is reported here even when it carries no
                // fixtures, and checking of that run stops.
                if (npsTypeCount == 0)
                {
                    msgs.AddRange(MakeMessages("DALI Missing NPS", "Dali fixtures missing nPS 80 DALI to control them", run));
                    continue;
                }
                else if (npsTypeCount > 1)
                {
                    msgs.AddRange(MakeMessages("DALI NPS Types", "Cannot have different types of nPS 80 DALIs on the same connection run", run));
                    continue;
                }

                //Check that at least one fixture type exists on the connection
                var fixtureTypeCount = 0;
                if (result.needsNorm)
                {
                    fixtureTypeCount++;
                }

                if (result.needsEM)
                {
                    fixtureTypeCount++;
                }

                if (result.needsNormTW)
                {
                    fixtureTypeCount++;
                }

                if (result.needsEMTW)
                {
                    fixtureTypeCount++;
                }

                if (fixtureTypeCount == 0)
                {
                    msgs.AddRange(MakeMessages("DALI Missing Fixtures", "nPS 80 DALIs not connected to any fixtures", run));
                    continue;
                }
                else if (fixtureTypeCount > 1)
                {
                    msgs.AddRange(MakeMessages("DALI Fixtures Types", "Cannot have different types of DALI fixtures on the same connection run", run));
                    continue;
                }

                // With exactly one controller kind and one fixture kind left, at most one of these
                // four tests can be true, namely the one for a fixture kind that differs from the
                // controller kind. For example, needsEM with hasNorm fails the second test, while
                // a matching pair passes all four and adds no message.
                if (result.needsNorm && !result.hasNorm)
                {
                    //DALI NPS not found. But we need it.
                    msgs.AddRange(MakeMessages("DALI NPS Mismatch", "Normal powered DALI fixtures require normal powered nPS 80 DALI", run));
                    continue;
                }
                if (result.needsEM && !result.hasEM)
                {
                    //DALI NPS not found. But we need it.
                    msgs.AddRange(MakeMessages("DALI NPS Mismatch", "Emergency powered DALI fixtures require emergency powered nPS 80 DALI", run));
                    continue;
                }

                if (result.needsNormTW && !result.hasNormTW)
                {
                    //DALI NPS not found. But we need it.
                    msgs.AddRange(MakeMessages("DALI NPS Mismatch", "Normal powered tunable-white DALI fixtures require normal powered tunable-white nPS 80 DALI", run));
                    continue;
                }
                if (result.needsEMTW && !result.hasEMTW)
                {
                    //DALI NPS not found. But we need it.
                    msgs.AddRange(MakeMessages("DALI NPS Mismatch", "Emergency powered tunable-white DALI fixtures require emergency powered tunable-white nPS 80 DALI", run));
                    continue;
                }
            }
            return msgs;
        }


        /// <summary>
        /// Groups a run's edges by the drawing ID of their To end. After sorting, a new message
        /// starts whenever that ID changes, and each edge adds its To and From entities once. A run
        /// spanning two drawings therefore yields two messages with the same title and description.
        /// </summary>
        private static List<AuditMessage> MakeMessages(string title, string desc, IEnumerable<Edge> nodes)
        {
            List<AuditMessage> messages = new List<AuditMessage>();

            var ordered = nodes.OrderBy(x => x.To.DrawingID);
            // last starts as Guid.Empty, so cur stays null until a different drawing ID is seen,
            // and the null check below skips edges until then.
            var last = Guid.Empty;
            AuditMessage cur = null;
            foreach (var node in ordered)
            {
                if (last != node.To.DrawingID)
                {
                    last = node.To.DrawingID;
                    cur = new AuditMessage(title, new List<Entity>());
                    cur.Description = desc;
                    messages.Add(cur);
                }

                if (cur != null)
                {
                    if (node.To != null && !cur.Entities.Contains(node.To))
                    {
                        cur.Entities.Add(node.To);
                    }

                    if (node.From != null && !cur.Entities.Contains(node.From))
                    {
                        cur.Entities.Add(node.From);
                    }
                }
            }
            return messages;
        }

        /// <summary>
        /// Adds the placement's address count, then sets one needs flag for a fixture or one has
        /// flag for a controller. The kind is chosen by emergency first and tunable white second,
        /// so an emergency tunable-white product sets only the EMTW flag. A product in neither set
        /// changes nothing.
        /// </summary>
        private static void CheckProdLoc(DaliRunWalkResult searchResult, ProductSearchInfo prodInfo, ProductLocation insert)
        {
            if (prodInfo.daliPerProdID.ContainsKey(insert.ProductID))
            {
                searchResult.daliAddresses += prodInfo.daliPerProdID[insert.ProductID];
            }

            if (prodInfo.fixtureIDs.Contains(insert.ProductID))
            {
                if (prodInfo.emIDs.Contains(insert.ProductID))
                {
                    if (prodInfo.tunableWhiteIDs.Contains(insert.ProductID))
                    {
                        searchResult.needsEMTW = true;
                    }
                    else
                    {
                        searchResult.needsEM = true;
                    }
                }
                else if (prodInfo.tunableWhiteIDs.Contains(insert.ProductID))
                {
                    searchResult.needsNormTW = true;
                }
                else
                {
                    searchResult.needsNorm = true;
                }

                //Add switch leg as lower case so we can easily do case insensitive equality comparisons
                //Do as many switch legs as there are connections in this case
                if (string.IsNullOrWhiteSpace(insert.SwitchZone))
                {
                    //No switch leg means its shared with everything else
                    searchResult.switchLegs.Add("");
                }
                else
                {
                    // Blank or whitespace zones all collapse into a single empty-string entry, so
                    // any number of unzoned fixtures counts as one switch leg.
                    searchResult.switchLegs.Add(insert.SwitchZone.ToLowerInvariant());
                }
            }
            else if (prodInfo.nps80IDs.Contains(insert.ProductID))
            {
                if (prodInfo.emIDs.Contains(insert.ProductID))
                {
                    if (prodInfo.tunableWhiteIDs.Contains(insert.ProductID))
                    {
                        searchResult.hasEMTW = true;
                    }
                    else
                    {
                        searchResult.hasEM = true;
                    }
                }
                else if (prodInfo.tunableWhiteIDs.Contains(insert.ProductID))
                {
                    searchResult.hasNormTW = true;
                }
                else
                {
                    searchResult.hasNorm = true;
                }
            }
        }
        /// <summary>
        /// Lookup sets built once per Logic call. emIDs and tunableWhiteIDs hold both luminaire and
        /// controller IDs, so CheckProdLoc tests fixtureIDs or nps80IDs first to tell the two
        /// apart.
        /// </summary>
        private class ProductSearchInfo
        {
            public HashSet<Guid> nps80IDs = new HashSet<Guid>();
            public HashSet<Guid> emIDs = new HashSet<Guid>();
            public HashSet<Guid> tunableWhiteIDs = new HashSet<Guid>();
            public HashSet<Guid> fixtureIDs = new HashSet<Guid>();
            public Dictionary<Guid, int> daliPerProdID = new Dictionary<Guid, int>();
        }

        /// <summary>
        /// Per-run accumulator. The needs flags come from fixtures and the has flags from
        /// controllers of the matching power and colour kind.
        /// </summary>
        private class DaliRunWalkResult
        {
            public int daliAddresses = 0;
            public bool needsNorm = false;
            public bool hasNorm = false;
            public bool needsEM = false;
            public bool hasEM = false;
            public bool needsNormTW = false;
            public bool hasNormTW = false;
            public bool needsEMTW = false;
            public bool hasEMTW = false;
            public HashSet<string> switchLegs = new HashSet<string>();
        }
    }
}
