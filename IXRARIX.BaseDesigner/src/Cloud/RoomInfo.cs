/*
 * Describes one room of a design for the cloud, taking its label, vertices and height from a
 * drawing Room.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class RoomInfo
    {
        /// <summary>
        /// Set from the group id passed to the constructor, not from the Room.
        /// </summary>
        public Guid Id;
        [Browsable(false)]
        public Guid DesignId;

        public RoomInfo()
        {
        }

        /// <summary>
        /// Create from gui room
        /// </summary>
        public RoomInfo(Room aRoom, Guid groupId, Guid designId, bool hidden)
        {
            // get from GUI Room
            Id = groupId;
            Name = aRoom.Label;
            DesignId = designId;
            Vertices = aRoom.Vertices;
            Height = aRoom.Height;
            // The hidden flag comes from the caller, not from the Room.
            Hidden = hidden;
        }

        public string Name { get; set; }
        [Browsable(false)]
        public Vector3[] Vertices { get; set; }

        public double Height { get; set; }
        public bool Hidden { get; set; }
    }
}
