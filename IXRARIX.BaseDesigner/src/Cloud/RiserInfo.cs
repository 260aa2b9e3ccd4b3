/*
 * Holds a riser with its name and file name, plus the ids of its associated product inserts and
 * rooms; both id lists start empty.
 */
using IXRARIX.BaseDesigner.Riser;
using System;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Cloud
{
    public class RiserInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Filename { get; set; }
        public Riser2 Riser { get; set; }
        public List<Guid> AssociatedProductInserts { get; set; } = new List<Guid>();
        public List<Guid> AssociatedRooms { get; set; } = new List<Guid>();
    }
}
