/*
 * Identifies a drawing by Guid and display name.
 */
using System;

namespace IXRARIX.SharedData.Data
{
    public class Drawing
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
