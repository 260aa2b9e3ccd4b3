/*
 * Keeps labels linked to drawing entities in step with them. It syncs after entities are modified,
 * scaled or rotated, finds the labels linked to given entities, and picks out which selected
 * entities are labels.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.BaseDesigner.Project
{
    public interface IOutlineLabelController
    {
        EntityChanges SyncLabels(int drawingID, ICollection<Entity> modified);

        List<Entity> GetLinkedLabels(int drawingID, ICollection<Entity> ents);

        /// <summary>
        /// The x and y scale factors are passed separately and apply about the given basepoint.
        /// </summary>
        void ScaleSync(ICollection<Entity> scaled, int drawingID, Vector3 basepoint, double xScale, double yScale);

        void RotateSync(ICollection<Entity> rotated, int drawingID, Vector3 basepoint, double angle);

        Entity[] AreLabels(ICollection<Entity> selected, int drawingID);
    }
}
