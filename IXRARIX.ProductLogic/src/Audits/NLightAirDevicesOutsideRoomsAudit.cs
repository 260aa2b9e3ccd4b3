/*
 * Reports nLight AIR devices, other than access points, whose placed locations are not listed
 * under any room. The constructor stores the product definitions, placed locations and
 * room-to-locations map, and marks the audit as needing nLight AIR. PerformAudit runs the base
 * step, then the static Logic on the stored inputs, then stamps metadata onto the resulting
 * messages. Logic is static and depends only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;
using Newtonsoft.Json;

namespace IXRARIX.ProductLogic.Audits
{
    public class NLightAirDevicesOutsideRoomsAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<ProductLocation> productLocations;
        private Dictionary<Room, IEnumerable<ProductLocation>> roomProducts;

        public NLightAirDevicesOutsideRoomsAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            Info = new AuditMetaData()
            {
                Name = "nLight AIR Devices Outside Rooms Audit",
                Description = "Check that all nLight AIR devices are located inside rooms (nLight AIR projects only).",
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

        /// <summary>
        /// Returns either an empty list or a single error message that groups every stray device
        /// together. A null argument throws before any work is done.
        /// </summary>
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

            // Query our air compatible devices on the board
            var airCompatibleProductLocations = productLocations.Where(x => airCompatibleProducts.Contains(x.ProductID)).ToList();

            // Flattens every room's location list into one sequence, so a location counts as
            // inside if any room lists it.
            var productLocationsInsideRooms = roomProducts.SelectMany(x => x.Value);

            // Except keeps the air locations not found among the room locations, using the type's
            // default equality, and drops repeated entries. For example, with air devices A, B and
            // C and only B listed in a room, A and C are left.
            var diff = airCompatibleProductLocations.Except(productLocationsInsideRooms);

            // If differences found, product outside a room
            if (diff.Count() > 0)
            {
                AuditMessage msg = new AuditMessage("nLight Air device not in a room", diff.Select(x => x as Entity).ToList());
                msg.Type = AuditMessage.MessageType.Error;
                msg.Description = "Devices not in a room cannot be assigned";

                AddQuickFix(msg);
                messages.Add(msg);
            }

            return messages;
        }

        /// <summary>
        /// Attaches three quick fixes, each pairing a label with the name of a room-drawing
        /// command.
        /// </summary>
        private static void AddQuickFix(AuditMessage msg)
        {
            msg.AuditQuickFixes.Add(new AuditQuickFix("Draw rectangular room (2 point)", msg, "RoomRectangular2pt"));
            msg.AuditQuickFixes.Add(new AuditQuickFix("Draw rectangular room (3 point)", msg, "RoomRectangular"));
            msg.AuditQuickFixes.Add(new AuditQuickFix("Draw polygonal room", msg, "RoomPolygonal"));
        }
    }
}
