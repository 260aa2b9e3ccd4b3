/*
 * Removes the items named by a set of Guids from a local Project, trying each kind in turn:
 * designs, product schedule items, entities in layout designs, then connection nodes. Guids
 * removed as designs or schedule items are recorded in cleanedUp, so the entity and connection
 * steps skip them. The sync record is then updated with the full input list. RemoveRoomBoundary
 * separately deletes the rooms in one design whose label matches a name.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.BaseDesigner.Cloud.DataIntegration
{
    public static class DeleteFromProject
    {
        public static void RemoveFromProject(IEnumerable<Guid> toRemove, IXRARIX.Project.Project aProject)
        {
            List<Guid> cleanedUp = new List<Guid>();
            //Projects/Spaces
            var removeDesign = aProject.DesignerData.Values.Where(x => toRemove.Contains(x.Guid)); ;
            if(removeDesign.Any())
            {
                foreach(var item in removeDesign.ToArray())
                {
                    var design = aProject.GetSpaceFromDesignerID(item.ID);
                    if(design != null)
                    {
                        // A design is removed only while more than one non-print-packet design
                        // exists, so the last one is kept. The count is checked again on each
                        // pass.
                        if (aProject.Designs.Where(x => !x.isPrintPacket).Count() > 1)
                        {
                            aProject.RemoveDesign(design, null, true);
                            cleanedUp.Add(item.Guid);
                        }
                    }
                }
            }

			//referenceBlocks
			var removeRefBlocks = aProject.ProductSchedule
				.GetSchedule()
				.Where(x => toRemove.Contains(x.Guid));

			if (removeRefBlocks.Any())
			{
				foreach (var item in removeRefBlocks.ToArray())
				{
					aProject.ProductSchedule
						.RemoveItem(item.ID, false, true, false);

					cleanedUp.Add(item.Guid);
				}
			}
			//productlocations/wires
			foreach (var item in toRemove.Except(cleanedUp))
			{
				// Each remaining Guid is looked up in every layout design. The entity is removed
				// first, and a ProductInsert or Spline then also goes to WireDeleted for that
				// design.
				foreach (var data in aProject.GetLayoutDesignerData())
				{
					var found = data.EntMgr.GetEntity(item);
					if (found != null)
					{
						cleanedUp.Add(data.Guid);
						data.EntMgr.RemoveEntity(found, true);						
						if (found is ProductInsert insert)
						{
							aProject.Connections.WireDeleted(new Entity[] { insert }, data.ID);
						}
						else if (found is Spline spline)
						{
							aProject.Connections.WireDeleted(new Entity[] { spline }, data.ID);
						}
					}
				}					
			}

			//connection nodes
			foreach (var conn in toRemove.Except(cleanedUp))
			{
				// For a connection node, the entities in its drawing whose connection ID matches
				// the node go to WireDeleted.
				var node = aProject.Connections.FindConnectionByID(conn);
				if (node != null)
				{
					var design = aProject.GetDrawingEntities(node.DrawingID);
					if (design != null)
					{
						var ents = design.GetEntitiesByConnectionID(node.ID);
						if (ents != null)
						{
							aProject.Connections.WireDeleted(ents.ToArray(), node.DrawingID);
						}
					}
				}
			}

            //clean up

            aProject.LastSync.UpdateRecordStoreRemoved(toRemove);
        }

        public static void RemoveRoomBoundary(Guid design, String name, IXRARIX.Project.Project aProject)
        {
            var space = aProject.DesignerData.Values.Where(x => x.Guid == design).FirstOrDefault();
            if(space != null)
            {
                // Labels are compared after ToUpper on both sides, so matching ignores case. Every
                // room in that design with a matching label is removed.
                var room = space.EntMgr.GetRooms().Where(x => x.Label.ToUpper() == name.ToUpper());
                if(room != null)
                {
                    space.EntMgr.RemoveEntities(room.Select(x => x.ID));
                }
            }
        }
    }
}
