/*
 * Flags each room whose nLight AIR devices, excluding access points, add up to more than the limit
 * when each device is weighted by its product's network size. The constructor stores the inputs
 * and marks the audit as needing nLight AIR. PerformAudit runs the base step, then the static
 * Logic, then adds metadata to the messages. Logic builds a product-ID-to-network-size table once,
 * sums it per room, and produces one error message per offending room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;
using Newtonsoft.Json;

namespace IXRARIX.ProductLogic.Audits
{
    public class NLightAirDevicesRoomLimit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<ProductLocation> productLocations;
        private Dictionary<Room, IEnumerable<ProductLocation>> roomProducts;

        /// <summary>
        /// Feeds the metadata text built in the constructor, the message description and the
        /// comparison in Logic.
        /// </summary>
        private static int limit = 128;

        public NLightAirDevicesRoomLimit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            Info = new AuditMetaData()
            {
                Name = "nLight AIR Devices Room Limit",
                Description = $"Check if more than {limit} air devices are in one room.",
                Category = AuditMetaData.Kind.NLightAir
            };

            Requirements.HasNlightAir = true;

            this.productDefinitions = productDefinitions;
            this.productLocations = productLocations;
            this.roomProducts = roomProducts;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();

            Messages = Logic(productDefinitions, productLocations, roomProducts);

            AddMetaDataToMessages();

            return Messages;
        }

        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            // arg null checks
            if (productDefinitions == null || productLocations == null || roomProducts == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> messages = new List<AuditMessage>();

            // Query our air compatible devices from firebase product data
            var airCompatibleProducts = productDefinitions.Where(x => !x.IsNLightAirAccessPoint() && x.IsNLightAir()).Select(x => x.ID);

            // Dictionary.Add throws on a repeated product ID, so the definitions must have unique
            // IDs.
            Dictionary<Guid, int> deviceCountDictionary = new Dictionary<Guid, int>();
            foreach (var product in productDefinitions)
            {
                if (product.Connectivity != null)
                {
                    deviceCountDictionary.Add(product.ID, product.Connectivity.NetworkSize);
                }
                else
                {
                    // 0 will force audit success by default, but shouldn't occur in this pathway
                    deviceCountDictionary.Add(product.ID, 0);
                }
            }

            // Go through dictionary of rooms
            foreach (var roomItem in roomProducts)
            {
                // Every room with products is checked, since a few heavily weighted devices
                // can exceed the limit on their own.
                if (roomItem.Value != null)
                {
                    int netSum = 0;
                    // Only locations whose product is an AIR device from the definitions pass this
                    // filter, so the lookup below always finds its key. Locations of unknown
                    // products are ignored.
                    foreach (ProductLocation productLocation in roomItem.Value.Where(x => airCompatibleProducts.Contains(x.ProductID)))
                    {
                        netSum += deviceCountDictionary[productLocation.ProductID];
                    }
                    // The test is strictly greater, so a room summing to exactly 128 passes.
                    // Devices of size 50, 50 and 40 sum to 140, and that room is flagged.
                    if (netSum > limit)
                    {
                        // The message points at the room itself rather than at its devices.
                        AuditMessage msg = new AuditMessage("nLight Air per room limit", new List<Entity>() { roomItem.Key });
                        msg.Type = AuditMessage.MessageType.Error;
                        msg.Description = $"Cannot program more than {limit} devices in one group.";

                        AddQuickFix(msg);
                        messages.Add(msg);
                    }
                }
            }

            return messages;
        }

        /// <summary>
        /// Offers the same three room-drawing commands as quick fixes.
        /// </summary>
        private static void AddQuickFix(AuditMessage msg)
        {
            msg.AuditQuickFixes.Add(new AuditQuickFix("Draw rectangular room (2 point)", msg, "RoomRectangular2pt"));
            msg.AuditQuickFixes.Add(new AuditQuickFix("Draw rectangular room (3 point)", msg, "RoomRectangular"));
            msg.AuditQuickFixes.Add(new AuditQuickFix("Draw polygonal room", msg, "RoomPolygonal"));
        }
    }
}
