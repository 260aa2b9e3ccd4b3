/*
 * Records one path on which file and cloud changed differently, with each side's diff trimmed to
 * that path. Equality and the hash use only Path, compared ordinally, so list removal matches by
 * path alone.
 */
using System;
using Newtonsoft.Json.Linq;

namespace IXRARIX.BaseDesigner.Cloud.Merge
{
    public class Conflict
    {
        public string Path;
        public JToken OldToFile;
        public JToken OldToCloud;

        public Conflict(string path, JToken file, JToken cloud)
        {
            this.Path = path;
            this.OldToFile = file;
            this.OldToCloud = cloud;
        }

        public override bool Equals(object obj)
        {
            Conflict other = obj as Conflict;
            return other != null && String.Equals(this.Path, other.Path, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Path?.GetHashCode() ?? 0;
        }
    }
}
