/*
 * Holds an entity's Guid identifier and its version as bytes.
 */
using System;

namespace LANVATIA.Cloud.CloudJson
{
    public class BaseInfo
    {
        public Guid Id { get; set; }

        public byte[] Version { get; set; }
    }
}
