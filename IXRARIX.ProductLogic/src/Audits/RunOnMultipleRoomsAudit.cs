/*
 * Warns when a CAT5 connection run links devices placed in rooms with different names. The
 * constructor sets requirement flags for connections and nLight data. PerformAudit hands the
 * stored definitions, connections and room-to-product map to the static Logic, then adds metadata.
 * Logic finds the CAT5 wire definition and gets the start nodes of its runs. It then walks each
 * run to its products and compares each product's room against the first room seen on that run,
 * using a reverse lookup from product ID to room.
 */
using IXRARIX.ProductLogic.Common;
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Audits
{
    public class RunOnMultipleRoomsAudit : Audit
    {
        public RunOnMultipleRoomsAudit(IEnumerable<ProductInformation> productDefinitions,
                                       IEnumerable<Edge> connections,
                                       Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            Info = new AuditMetaData()
            {
                Name = "Run On Multiple Rooms Audit",
                Description = "Check if a CAT5 connection run has devices in multiple rooms.",
                Category = AuditMetaData.Kind.nLight,
                CanIgnore = true
            };

            this.Requirements.HasConnections = true;
            this.Requirements.HasNlight = true;

            this.productDefinitions = productDefinitions;
            this.connections = connections;
            this.roomProducts = roomProducts;
        }

        private IEnumerable<Edge> connections;
        private IEnumerable<ProductInformation> productDefinitions;
        private Dictionary<Room, IEnumerable<ProductLocation>> roomProducts;

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = Logic(this.productDefinitions, this.connections, this.roomProducts);
            AddMetaDataToMessages();
            return this.Messages;
        }

        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<Edge> connections, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            List<AuditMessage> messages = new List<AuditMessage>();

            if (productDefinitions == null || connections == null || roomProducts == null)
            {
                throw new ArgumentNullException();
            }

            // Network-level products are left out both when comparing rooms and from the warning's
            // entities, so only other devices decide the result and appear in it.
            var networkIds = productDefinitions.Where(x => x.IsNetworkLevel()).Select(x => x.ID);
            var catProducts = ProductInformation.GetWire(productDefinitions, WireConnectionRule.ConnectionWire.CAT5);

            // If there is no CAT5 wire definition, no run is examined and the audit returns no
            // messages.
            if (catProducts != null)
            {
                var runs = EdgeHelper.GetRunStartNodes(connections, productDefinitions, catProducts.ID);

                var rooms = ProductRoomLookup(roomProducts);

                foreach (var s in runs)
                {
                    var nodes = Edge.GetNodeRun(s, connections, afterOnly:true);
                    string roomName = null;

                    var runInserts = Edge.GetRunProducts(nodes);
                    foreach (var r in runInserts)
                    {
                        // Products not assigned to any room are skipped, so a run whose devices
                        // are all unassigned or network-level raises nothing.
                        if (!networkIds.Contains(r.ProductID) && rooms.ContainsKey(r.ID))
                        {
                            var room = rooms[r.ID];

                            if (roomName == null)
                            {
                                roomName = room.Name;
                            }
                            else
                            {
                                // Rooms are compared by name with case-sensitive string equality,
                                // so two separate rooms with the same name count as one. Devices
                                // in "Lobby", "Lobby", "Hall" give a warning at the third device.
                                if (roomName != room.Name)
                                {
                                    var m = new AuditMessage("Run crosses multiple rooms", runInserts.Where(x => !networkIds.Contains(x.ProductID)).Select(x => (Entity)x).ToList());
                                    m.Type = AuditMessage.MessageType.Warning;
                                    m.Description = "This run crosses more than one room";
                                    messages.Add(m);
                                    // Stopping at the first mismatch gives one warning per run.
                                    // That warning lists every non-network product on the run, not
                                    // only the ones in a different room.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return messages;
        }

        /// <summary>
        /// Turns the room-to-products map into a map from product ID to room. If a product ID
        /// appears under several rooms, the room enumerated last overwrites the earlier ones.
        /// </summary>
        private static Dictionary<Guid, Room> ProductRoomLookup(Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            Dictionary<Guid, Room> lookup = new Dictionary<Guid, Room>();
            foreach (var r in roomProducts.Keys)
            {
                foreach (var p in roomProducts[r])
                {
                    lookup[p.ID] = r;
                }
            }

            return lookup;
        }
    }
}
