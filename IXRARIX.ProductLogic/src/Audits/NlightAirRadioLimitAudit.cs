/*
 * Flags nLight AIR radios that carry too many devices. Each placed location of a radio product (an
 * access point that is not a gateway) is passed to NecyDeviceLimitAudit.GetAllLinkedProducts,
 * along with all locations, the radio assignments and the room products. The network sizes of the
 * returned locations are then summed from a lookup keyed by product definition ID. A radio whose
 * sum exceeds 750 gets its own warning with a reassignment quick fix. PerformAudit hands the
 * stored inputs to the static Logic method, then adds metadata to the messages it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;
using Newtonsoft.Json;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Warns for each nLight AIR radio, excluding gateways, whose linked products together have a
    /// network size of more than 750.
    /// </summary>
    public class NlightAirRadioLimitAudit : Audit
    {
        /// <summary>
        /// The constructor's inputs are kept unchanged until PerformAudit passes them to Logic.
        /// </summary>
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<ProductLocation> productLocations;
        private Dictionary<Guid, List<Guid>> radioAssignments;
        private Dictionary<Room, IEnumerable<ProductLocation>> roomProducts;

        public NlightAirRadioLimitAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations, Dictionary<Guid, List<Guid>> radioAssignments, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            Info = new AuditMetaData()
            {
                Name = "nLight AIR Radio Limit Audit",
                Description = "Check that the number of nLight AIR devices assigned to a radio does not exceed the limit.",
                Category = AuditMetaData.Kind.NLightAir
            };

            // Sets the same requirement flag that the other nLight AIR audits set.
            Requirements.HasNlightAir = true;

            this.productDefinitions = productDefinitions;
            this.productLocations = productLocations;
            this.roomProducts = roomProducts;
            this.radioAssignments = radioAssignments;
        }

        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();

            // Logic's result must be stored in Messages before AddMetaDataToMessages runs, so the
            // metadata reaches the new messages.
            Messages = Logic(productDefinitions, productLocations, radioAssignments, roomProducts);

            AddMetaDataToMessages();

            return Messages;
        }

        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations, Dictionary<Guid, List<Guid>> radioAssignments, Dictionary<Room, IEnumerable<ProductLocation>> roomProducts)
        {
            // arg null checks
            if (productDefinitions == null && productLocations == null && roomProducts == null && radioAssignments == null)
            {
                throw new ArgumentNullException();
            }

            List<AuditMessage> messages = new List<AuditMessage>();

            // Query our air radio products from firebase product data
            var airRadioProducts = productDefinitions.Where(x => x.IsNLightAirAccessPoint() && !x.IsGateway()).Select(x => x.ID);

            // ToList runs the location filter once, so the loop below works on a fixed list.
            var airRadioProductLocations = productLocations.Where(x => airRadioProducts.Contains(x.ProductID)).ToList();

            // Add throws ArgumentException if two definitions share an ID.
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

            // The check runs once per placed radio, so two placements of the same radio product
            // are checked and reported separately.
            foreach (var productLocation in airRadioProductLocations)
            {
                //fetch all related products
                var linkedProductLocations = NecyDeviceLimitAudit.GetAllLinkedProducts(productLocation.ID, productLocations, radioAssignments, roomProducts);

                // When the helper returns null, the radio is skipped and no message is raised.
                if (linkedProductLocations != null)
                {
                    // For example, 400 linked locations of network size 2 sum to 800 and raise a
                    // warning, while 375 of them sum to exactly 750 and pass.
                    int netSum = 0;
                    foreach (ProductLocation pLocation in linkedProductLocations)
                    {
                        // Every linked location is counted by network size, whether or not it is
                        // an AIR device, and a missing definition throws.
                        netSum += deviceCountDictionary[pLocation.ProductID];
                    }

                    // Strictly greater: exactly 750 devices passes.
                    if (netSum > 750)
                    {
                        // The message lists only the radio's location, not the devices linked to
                        // it.
                        AuditMessage msg = new AuditMessage($"This radio cannot have over {750} devices connected to it", new List<Entity>() { productLocation });
                        // Overloaded radios are reported as warnings, while the room audits report
                        // errors.
                        msg.Type = AuditMessage.MessageType.Warning;
                        msg.Description = $"radio has over {750} devices";

                        AddQuickFix(msg);
                        messages.Add(msg);
                    }
                }
            }

            return messages;
        }

        private static void AddQuickFix(AuditMessage msg)
        {
            // The argument "3" is passed to the reassign command as it stands.
            msg.AuditQuickFixes.Add(new AuditQuickFix("Auto-reassign nLight Air Assignments", msg, "ReviewRFConnections") { OptionalArgs = "3" });
        }
    }
}
