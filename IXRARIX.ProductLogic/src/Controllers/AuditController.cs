/*
 * Runs a fixed set of project design checks over one AuditData snapshot and gathers their
 * messages. PerformAudit first decides through ProjectHasProduct which checks apply.
 * GenerateAuditInstances then derives shared inputs once (product information, per-product room
 * heights, a room-to-products lookup and a WireLength calculator), hands them to every Audit, and
 * flags the ones named in the disabled list. The checks run in parallel, and their messages are
 * collected afterwards in list order. GetAuditMetaDatas builds the same set against empty data
 * only to read each check's Info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using IXRARIX.ProductLogic.Audits;
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;

namespace IXRARIX.ProductLogic.Controllers
{
    public class AuditController : IAuditProvider
    {
        /// <summary>
        /// Replaced on every PerformAudit call by the result for the audited data; the instance
        /// created here exists only before the first call.
        /// </summary>
        private ProjectHasProduct hasProduct = new ProjectHasProduct();
        private AuditData data;
        private IConnectivity connectivity;
        private IProductTypeRules rules;
        private IBusPowerRules powerRules;
        private IMountingHeightRules mountingRules;
        /// <summary>
        /// Null until PerformAudit first runs, so GetMessages returns null before then; each
        /// PerformAudit call starts a new list.
        /// </summary>
        private List<AuditMessage> messages;
        public AuditController(IConnectivity connectivity,IProductTypeRules rules, IBusPowerRules powerRules, IMountingHeightRules mountingHeightRules)
        {
            this.data = new AuditData();
            this.connectivity = connectivity;
            this.rules = rules;
            this.powerRules = powerRules;
            this.mountingRules = mountingHeightRules;
        }
        public List<AuditMessage> PerformAudit(AuditData data)
        {
            messages = new List<AuditMessage>();
            this.data = data;
            
            // The same result goes to every ShouldPerformAudit call in the parallel loop, so it
            // has to be computed before that loop starts.
            hasProduct = ProjectHasProduct.DetermineRequiredAudits(data.ProductCounts, data.ProductDefinitions, data.DeviceProperties, rules,data.Connections);

            List<Audit> auditItems = GenerateAuditInstances(data.IgnoredAudits,data, hasProduct);

            if (auditItems != null)
            {
                // Each audit may run on a separate thread-pool thread. Audits flagged Ignored, and
                // those whose ShouldPerformAudit rejects the project, are not run; the
                // ParallelLoopState is never used to stop early.
                Parallel.ForEach(auditItems, (Audit audit,  ParallelLoopState state) =>
                {
                    if (!audit.Ignored && audit.ShouldPerformAudit(hasProduct))
                    {
                        audit.PerformAudit();
                    }
                 });

                // Messages are gathered after every audit has finished, one at a time and in the
                // order GenerateAuditInstances built them. Output order therefore does not depend
                // on thread timing, and the shared list is never written concurrently; audits that
                // were not run are still asked for their messages.
                foreach (var audit in auditItems)
                {
                    this.messages.AddRange(audit.GetMessages());
                }
            }

            return messages;
        }
        
        public List<AuditMessage> GetMessages()
        {
            return messages;
        }

        public List<AuditMetaData> GetAuditMetaDatas()
        {
            // No disabled list is passed, so no instance is flagged Ignored; the empty AuditData
            // and fresh ProjectHasProduct only feed the constructors, and only each audit's Info
            // is kept.
            var auditDatas = GenerateAuditInstances(null, new AuditData(), new ProjectHasProduct());
            if (auditDatas != null)
            {
                return auditDatas.Select(x => x.Info).ToList();
            }
            return new List<AuditMetaData>();
        }

        /// <summary>
        /// Scans every room's ID list for insert.ID and returns the Room whose ID equals the first
        /// matching key. It returns null when the ID is listed nowhere or that key has no Room in
        /// the array; an ID listed under several rooms resolves by dictionary enumeration order.
        /// </summary>
        private static Room GetProductRoom(Room[] rooms, Dictionary<Guid, List<Guid>> roomProducts, ProductLocation insert)
        {
            var keys = roomProducts.Keys;
            foreach (var key in keys)
            {
                foreach(var value in roomProducts[key])
                {
                    if (insert.ID == value)
                    {
                        return rooms.Where(x=>x.ID==key).FirstOrDefault();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Flattens room membership into product ID to ceiling height: a room with height 9 holding
        /// p1 and p2 gives {p1: 9, p2: 9}. Keys with no matching Room are skipped, and an ID listed
        /// under two rooms keeps the height of the one enumerated last.
        /// </summary>
        private Dictionary<Guid, double> ProductRoomHeights(Dictionary<Guid, List<Guid>> roomProducts, IEnumerable<Room> rooms)
        {
            Dictionary<Guid, double> heights = new Dictionary<Guid, double>();
            foreach(var pair in roomProducts)
            {
                var room = rooms.Where(x => x.ID == pair.Key).FirstOrDefault();
                if (room != null)
                {
                    foreach(var value in pair.Value)
                    {
                        heights[value] = room.CeilingHeight;
                    }
                }
            }

            return heights;
        }

        /// <summary>
        /// One ProductAggregate is reused for every definition. Definitions for which
        /// CreateInformation returns null are dropped, so the result can be shorter than the input
        /// and positions need not line up.
        /// </summary>
        public static List<ProductInformation> BuildProductInformation(IEnumerable<ProductDefinition> fileProducts, Dictionary<Guid, ConnectivityProperties> fileConnectivity, Dictionary<Guid, BuspowerRule> fileBusPower, IProductTypeRules rules, IConnectivity connectivity, IBusPowerRules power)
        {
            ProductAggregate productAggregate = new ProductAggregate(rules, power, connectivity);
            var results = new List<ProductInformation>();
            foreach (ProductDefinition fileProduct in fileProducts)
            {
                var productInformation = productAggregate.CreateInformation(fileProduct, fileConnectivity, fileBusPower);
                if (productInformation != null)
                {
                    results.Add(productInformation);
                }
            }
            return results;
        }

        /// <summary>
        /// Returns an empty lookup if any input is null. Each key with a matching Room gets a
        /// materialized list of the products whose ID is in its GUID list, so audits enumerating it
        /// do not rerun the filter. A product can appear under several rooms, and rooms absent from
        /// roomProductGuids get no entry.
        /// </summary>
        private static Dictionary<Room, IEnumerable<ProductLocation>> BuildRoomProductLookup(IEnumerable<Room> rooms, IEnumerable<ProductLocation> products, Dictionary<Guid, List<Guid>> roomProductGuids)
        {
            Dictionary<Room, IEnumerable<ProductLocation>> roomProductLookup = new Dictionary<Room, IEnumerable<ProductLocation>>();
            if (rooms != null && products != null && roomProductGuids != null)
            {
                foreach (var pair in roomProductGuids)
                {
                    var room = rooms.Where(x=>x.ID==pair.Key).FirstOrDefault();
                    if (room != null)
                    {
                        roomProductLookup[room] = (products.Where(x => pair.Value.Contains(x.ID)).ToList()); ;
                    }
                }
            }

            return roomProductLookup;
        }

        /// <summary>
        /// Builds a new audit set on each call, and the list order fixes message order in
        /// PerformAudit. Audits whose Info.Name matches an entry of DisabledAudits exactly
        /// (case-sensitive) are still built and returned, but flagged Ignored, so their metadata
        /// stays available and they are only skipped when running.
        /// </summary>
        List<Audit> GenerateAuditInstances(List<string> DisabledAudits, AuditData data, ProjectHasProduct hasProduct)
        {
            //good ol wire length
            var roomHeights = ProductRoomHeights(data.RoomProducts, data.Rooms);
            WireLength wiLength = new WireLength(data.ProductDefinitions, roomHeights, data.Units,connectivity);
            // Set after construction on the single WireLength instance, which only
            // Cat5Over1500FtAudit receives.
            wiLength.ProjectCeilingHeight = data.ProjectCeilingHeight;

            var infos = BuildProductInformation(data.ProductDefinitions, data.DeviceProperties, data.nLightBusPower, this.rules, this.connectivity,this.powerRules);
            var roomProductLookup = BuildRoomProductLookup(data.Rooms, data.ProductLocations, data.RoomProducts);
            // add new audits here
            var audits = new List<Audit>()
            {
                new Cat5Over1500FtAudit(infos, data.Connections, data.Units, wiLength),
                new ConnectionsNotSupportedByRulesAudit(infos, data.Connections, data.ProductLocations),
                new CriticalDeviceAudit(data.Connections, infos),
                new DMX32DeviceLimitAudit(data.Connections, infos),
                new DALIAudits(data.Connections, infos),
                new EthernetLoopAudit(infos, data.Connections),
                new EXT150LinkedAudit(infos, data.Connections),
                new FrescoOnBridgeAudit(infos, data.Connections),
                new FrescoAndNlightAirBuspowerAudit(infos, data.Connections),
                new FrescoOnFrescoAudit(infos, data.Connections),
                new SSAAudit(infos, roomProductLookup), 
                new MountingHeightAudit(infos, roomProductLookup,data.Units,this.mountingRules,data.ProjectCeilingHeight),
                new NdtcAudit(infos, data.Connections),
                new NecyDaisyChainLimitAudit(infos, data.Connections),
                new NecyDeviceLimitAudit(infos, data.Connections,data.ProductLocations, data.RadioInsertRoomAssignments,roomProductLookup),
                new NecyNgwyGFXAudit(infos, data.Connections),
                new Nlight128DeviceLimitAudit(infos, data.Connections),
                new NLightAirDevicesOutsideRoomsAudit(infos, data.ProductLocations, roomProductLookup),
                new NLightAirDevicesRoomLimit(infos, data.ProductLocations, roomProductLookup),
                new NlightAirRadioLimitAudit(infos, data.ProductLocations, data.RadioInsertRoomAssignments, roomProductLookup), 
                new NlightBridgeDepthAudit(infos, data.Connections),
                new NlightBuspowerAudit(infos, data.Connections),
                new NltairOnNltairAudit(infos, data.Connections),
                new NpodaAndNpodmAudit(data.ProductDefinitions),
                new NPSAudits(infos, roomProductLookup, data.RadioInsertRoomAssignments,data.NPSDevices, data.ProductLocations),
                new NTSAudit(infos, data.Connections, data.ProductLocations),
                new NuriAudit(infos, data.Connections),
                new NuriOnNecyAudit(infos, data.Connections),
                new PCDMAudit(infos, data.Connections, data.ProductLocations),
                new PhaseWithinPhaseAudit(data.PhaseOutlines),
                new ProductOverlapAudit(data.ProductLocations, data.ProductDefinitions),
                new RoomWithinRoomAudit(data.Rooms),
                new BadRoomHeightAudit(data.Rooms, data.Units),
                new BadRoomNameAudit(data.Rooms),
                new RoomNameRepeated(data.Rooms),
                new RunOnMultipleRoomsAudit(infos, data.Connections, roomProductLookup),
                new SelfCrossingRoomAudit(data.Rooms),
                new SensorSwitchAudits(infos, data.Connections, data.ProductLocations, roomProductLookup),
                new TotalDevicesAudit(infos, data.ProductLocations),
                new UnconnectedNlightAirAudit(infos, data.Connections, data.ProductLocations),
                new UnconnectedNlightAudit(infos, data.Connections, data.ProductLocations)
            };
            foreach (Audit audit in audits)
            {
                if (DisabledAudits != null && DisabledAudits.Contains(audit.Info.Name))
                {
                    audit.Ignored = true;
                }
            }
            return audits;
        }
    }
}
