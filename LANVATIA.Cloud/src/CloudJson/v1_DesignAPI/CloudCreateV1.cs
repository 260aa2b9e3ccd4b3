/*
 * Builds the room-name/design-key strings for a creation container from its Rooms, using only
 * entries whose Entity is a ManyRoomsCreationDto.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.Project;
using LANVATIA.Cloud.CloudJson.Interface;
using LANVATIA.Projects;

namespace LANVATIA.Cloud.CloudJson.v1_DesignAPI
{
    public class CloudCreateV1 : BaseCloudCreation
    {
        /// <summary>
        /// Produces "roomName.designKey" strings, one per per-design entry, in the format
        /// RemoveRoomBoundaries splits on the last dot.
        /// </summary>
        public override List<string> GetRoomNameGuidConcatenated()
        {
            List<string> roomGuidCheck = new List<string>();
            foreach (var item in this.Rooms)
            {
                if (item != null)
                {
                    // The as-cast yields null for any other entity type, so such rooms add nothing
                    // and raise no error.
                    var room = item.Entity as ManyRoomsCreationDto;
                    if (room != null)
                    {
                        foreach (var perDesignRoomBoundaries in room.Room.PerDesignProperties.Keys)
                        {
                            roomGuidCheck.Add(room.Room.Info.Name + "." + perDesignRoomBoundaries);
                        }
                    }
                }
            }
            // With no qualifying rooms this is an empty list, not null.
            return roomGuidCheck;
        }



    }
}
