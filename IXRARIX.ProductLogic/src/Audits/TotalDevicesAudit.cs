using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;

namespace IXRARIX.ProductLogic.Audits
{
    /// <summary>
    /// Check that the total number of the devices in the project does not exceed a certain ammount.
    /// </summary>
    public class TotalDevicesAudit : Audit
    {
        private IEnumerable<ProductInformation> productDefinitions;
        private IEnumerable<ProductLocation> productLocations;

        /// <summary>
        /// Create the audit for checking amount of nlight controlled devices.
        /// </summary>
        /// <param name="productDefinitions">The device strings in the project.</param>
        /// <param name="productLocations">The devices in the project.</param>
        public TotalDevicesAudit(IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations)
        {
            this.Info = new AuditMetaData() { Name = "Total Devices Audit", Description = "Check that the total number of the devices in the project does not exceed 20,000.", Category = AuditMetaData.Kind.General };
            this.Requirements.HasConnections = true;
            this.Requirements.HasNlight = true;
            this.Requirements.HasNetworkDevices = true;
            this.productDefinitions = productDefinitions;
            this.productLocations = productLocations;
        }

        /// <summary>
        /// Perform the audit to get results.
        /// </summary>
        /// <returns>The results from the audit.</returns>
        public override List<AuditMessage> PerformAudit()
        {
            base.PerformAudit();
            this.Messages = TotalDevicesAudit.Logic(this.productDefinitions, this.productLocations);
            this.AddMetaDataToMessages();
            return this.Messages;
        }

        /// <summary>
        /// Actual Logic for performing audit.
        /// </summary>
        /// <param name="productDefinitions">The device strings in the project.</param>
        /// <param name="productLocations">The devices in the project.</param>
        /// <returns>The results from the audit.</returns>
        internal static List<AuditMessage> Logic(IEnumerable<ProductInformation> productDefinitions, IEnumerable<ProductLocation> productLocations)
        {
            // Both inputs are required; a null throws before any counting.
            if(productLocations == null || productDefinitions == null)
            {
                throw new ArgumentNullException();
            }

            int maxTotal = 20000;

            List<AuditMessage> toReturn = new List<AuditMessage>();

            // Cheap first check: unless the whole project has more than the limit, nLight devices
            // cannot exceed it, so the definition scan is skipped.
            if(productLocations.Count() > maxTotal)
            {
                // Deferred LINQ query, so it is evaluated again for each product location checked
                // by Contains below.
                IEnumerable<Guid> nlightIDs = productDefinitions.Where(
                    (x) =>
                    {
                        return x.IsNLightAir() || x.IsNLightEnabled();
                    }
                ).Select(
                    (x) =>
                    {
                        return x.ID;
                    }
                );

                // Counts locations whose definition is nLight Air or nLight enabled. The test is
                // strict, so exactly 20,000 gives no warning.
                if (productLocations.Where(
                    (x) =>
                    {
                        return nlightIDs.Contains(x.ProductID);
                    }
                ).Count() > maxTotal)
                {
                    // The warning refers to the whole project, so it names no entities.
                    List<Entity> entities = new List<Entity>();
                    AuditMessage warning = new AuditMessage("It is recommended to not have over 20,000 devices in a project", entities);
                    warning.Type = AuditMessage.MessageType.Warning;
                    warning.Description = "Over 20,000 devices in project.";
                    toReturn.Add(warning);
                }
            }

            return toReturn;
        }
    }
}
