/*
 * Collects the guids the cloud flagged during a sync, each flag in its own list, plus product
 * locations moved in the cloud with their new positions and local add and remove totals.
 * HasChanges asks whether any cloud flag list or moved entry is non-empty. RemoveFlag and
 * RemoveCloudMovedLocation take entries out as they are handled. Each member is checked for null
 * before use, because the full constructor can store null lists.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class SyncChangeSummary
    {
        public List<Guid> FlaggedAsAdded { get; set; } = new List<Guid>();
        public List<Guid> FlaggedToRemove { get; set; } = new List<Guid>();
        public List<Guid> FlaggedReview { get; set; } = new List<Guid>();
        public List<Guid> FlaggedGrouped { get; set; } = new List<Guid>();
        public List<Guid> FlaggedProgrammed { get; set; } = new List<Guid>();
        public List<Guid> FlaggedSkipped { get; set; } = new List<Guid>();
        public List<Guid> FlaggedAssigned { get; set; } = new List<Guid>();
        public List<Guid> TotalAdded { get; set; } = new List<Guid>();
        /// <summary>
        /// Maps a removed guid to a list of positions.
        /// </summary>
        public Dictionary<Guid, List<Vector3>> TotalRemoved { get; set; } = new Dictionary<Guid, List<Vector3>>();
        /// <summary>
        /// Maps a product location guid to its position as moved in the cloud.
        /// </summary>
        public Dictionary<Guid, Vector3> CloudMovedProductLocations { get; set; } = new Dictionary<Guid, Vector3>();

        public SyncChangeSummary()
        {

        }

        /// <summary>
        /// Stores the caller's lists themselves, so later removals change those same lists.
        /// TotalAdded and TotalRemoved keep their empty defaults.
        /// </summary>
        public SyncChangeSummary(List<Guid> cloudAdded, List<Guid> cloudRemoved, List<Guid> cloudNeedReview, List<Guid> cloudAssigned, List<Guid> cloudGrouped, List<Guid> cloudProgrammed, List<Guid> cloudSkipped, Dictionary<Guid, Vector3> moved)
        {
            FlaggedAsAdded = cloudAdded;
            FlaggedToRemove = cloudRemoved;
            FlaggedReview = cloudNeedReview;
            FlaggedSkipped = cloudSkipped;
            FlaggedAssigned = cloudAssigned;
            FlaggedGrouped = cloudGrouped;
            FlaggedProgrammed = cloudProgrammed;
            CloudMovedProductLocations = moved;
        }

        public bool HasChanges()
        {
            // A null list makes ?.Count yield null, and null > 0 is false, so a null list counts
            // as no change. TotalAdded and TotalRemoved are not consulted.
            if (FlaggedAsAdded?.Count > 0 ||
                FlaggedToRemove?.Count > 0 ||
                FlaggedReview?.Count > 0 ||
                CloudMovedProductLocations?.Count() > 0 ||
                FlaggedGrouped?.Count() > 0 ||
                FlaggedSkipped?.Count() > 0 ||
                FlaggedAssigned?.Count() > 0 ||
                FlaggedProgrammed?.Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removing a guid that is absent from a list leaves that list unchanged.
        /// </summary>
        public void RemoveFlag(Guid flagged)
        {
            if (FlaggedAsAdded != null) FlaggedAsAdded.Remove(flagged);
            if (FlaggedReview != null) FlaggedReview.Remove(flagged);
            if (FlaggedToRemove != null) FlaggedToRemove.Remove(flagged);
            if (FlaggedSkipped != null) FlaggedSkipped.Remove(flagged);
            if (FlaggedAssigned != null) FlaggedAssigned.Remove(flagged);

            // local add/remove handling
            if (TotalAdded != null) TotalAdded.Remove(flagged);
            if (TotalRemoved != null) TotalRemoved.Remove(flagged);
        }

        public void RemoveCloudMovedLocation(Guid moved)
        {
            if (CloudMovedProductLocations != null) CloudMovedProductLocations.Remove(moved);
        }

        /// <summary>
        /// Removes each guid in turn through the single-guid overload; an empty sequence changes
        /// nothing.
        /// </summary>
        public void RemoveCloudMovedLocation(IEnumerable<Guid> moves)
        {
            foreach (var moved in moves)
            {
                RemoveCloudMovedLocation(moved);
            }
        }
    }
}
