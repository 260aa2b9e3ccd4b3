/*
 * Merges a file copy and a cloud copy of an object against the last uploaded copy, using
 * JsonDiffPatchDotNet diffs. AutoMergeToFileNested builds a MergeRecord of upload-to-file and
 * upload-to-cloud diffs and gathers leaf paths from all three objects. MergeLogicNested then sorts
 * each path into a file-only change, a cloud-only change or a conflict. Without an upload copy,
 * Merge2Way diffs file against cloud directly. AutoMerge replays the collected diffs on a
 * serialized copy of the target, and every serialization embeds $type names so concrete types
 * survive the round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXRARIX.BaseDesigner.Cloud.Merge
{
    public static class MergeJSON
    {
        /// <summary>
        /// Exclusive bound on the absolute difference at which two numbers in a diff still count as
        /// equal.
        /// </summary>
        private static double numberTolerance = 0.001;

        public static MergeResult AutoMergeToFileNested<T>(Guid id, T upload, T file, T cloud, List<string> ignoredPaths = null, IEnumerable<string> logicalStops = null)
        {
            var record = CreateMergeRecord(id, upload, file, cloud, ignoredPaths);
            // this function is typically called with file and cloud having a different structure
            // (one being legacy) so the properties are queried from upload, file and cloud and combined
            var fileProps = GetProperties(file, string.Empty, logicalStops);
            var paths = fileProps.ToList();
            var uploadProps = GetProperties(upload, string.Empty, logicalStops);
            paths.AddRange(uploadProps);
            var cloudProps = GetProperties(cloud, string.Empty, logicalStops);
            paths.AddRange(cloudProps);

            var uniquePaths = paths.Distinct();
            // Distinct drops a leaf found in several copies; RemoveParentPaths then drops any path
            // that another path extends, such as "a" when "a.b" is present, so each change is
            // judged at its deepest path.
            var actualProps = RemoveParentPaths(uniquePaths);

            // MergeLogicNested itself never reads ignoredPaths; they only reach the fresh diffs
            // taken by Merge2Way.
            var merge = MergeLogicNested(record, actualProps, ignoredPaths);
            // auto apply results to current and file properties
            merge.Result = AutoMerge(merge, file);
            return merge;
        }

        private static HashSet<string> allPaths = new HashSet<string>();
        /// <summary>
        /// Keeps only the paths that no other path extends after a dot: from ["a", "a.b", "ab"] it
        /// returns ["a.b", "ab"], because "ab" does not start with "a.". Every pair is compared, so
        /// the cost grows with the square of the path count. Kept paths are also added to the
        /// static allPaths set, which accumulates across calls.
        /// </summary>
        private static List<string> RemoveParentPaths(IEnumerable<string> paths)
        {
            var ret = new List<string>();
            foreach (var pathA in paths)
            {
                var isParent = false;
                foreach (var pathB in paths)
                {
                    if (pathA != pathB && pathB.StartsWith(pathA + ".", StringComparison.Ordinal))
                    {
                        isParent = true;
                        break;
                    }
                }

                if (!isParent)
                {
                    ret.Add(pathA);
                    allPaths.Add(pathA);
                }
            }

            return ret;
        }

        /// <summary>
        /// Recursively query the type and any child types for any and all serializable properties.
        /// Doesnt bother with defaults serializable without applying defaults or JSON attributes.
        /// </summary>
        /// <param name="obj">Object to get all properties and paths for</param>
        /// <param name="parent">Supply string.empty to start recursive</param>
        /// <returns></returns>
        public static string[] GetProperties(object obj, string parent, IEnumerable<string> logicalStops = null)
        {
            List<string> paths = new List<string>();
            if (obj == null)
                return paths.ToArray();

            // JObject.FromObject expects obj to serialize to a JSON object; recursive calls pass
            // the child JToken itself.
            var cur = JObject.FromObject(obj);
            foreach (var prop in cur.Properties())
            { 
                var name = prop.Name;
                if (!String.IsNullOrEmpty(parent))
                    name = parent + "." + prop.Name;

                // Objects with children are recursed into unless their path is a logical stop,
                // which is kept whole; scalars and empty objects are leaves. Arrays are never
                // entered: a nested array reports its parent's path and a top-level array its own
                // name. For example, {a:{c:[1]}, d:[2], e:5} yields "a", "d" and "e".
                if (prop.Value.HasValues && prop.Value.Type != JTokenType.Array)
                {
                    if (logicalStops != null && logicalStops.Contains(name))
                    {
                        paths.Add(name);
                    }
                    else
                    {
                        // nested
                        var props = GetProperties(prop.Value, name, logicalStops);
                        paths.AddRange(props);
                    }
                }
                else if (prop.Value.Type != JTokenType.Array)
                {
                    paths.Add(name);
                }
                else if (!String.IsNullOrEmpty(parent))
                    paths.Add(parent);
                else
                {
                    paths.Add(name);
                }
            }

            return paths.Distinct().ToArray();
        }

        /// <summary>
        /// Adds every leaf path under obj to the caller's set, treating arrays, scalars and empty
        /// objects as leaves under their own names and ignoring logical stops.
        /// </summary>
        public static void GetAllProperties(object obj, HashSet<string> paths, string parent)
        {
            if (obj == null)
                return;
            var cur = JObject.FromObject(obj);
            foreach (var prop in cur.Properties())
            {
                var name = prop.Name;
                if (!String.IsNullOrEmpty(parent))
                    name = parent + "." + prop.Name;

                if (prop.Value.HasValues && prop.Value.Type != JTokenType.Array)
                    GetAllProperties(prop.Value, paths, name);
                else
                    paths.Add(name);
            }
        }

        /// <summary>
        /// Create the difference between two objects
        /// </summary>
        /// <typeparam name="T">Type to compare</typeparam>
        /// <param name="left">Object to compare from</param>
        /// <param name="right">Object to compare to</param>
        /// <param name="ignoredPaths">Property paths to exclude from merge processes</param>
        internal static JToken PatchJToken<T>(T left, T right, List<string> ignoredPaths = null)
        {
            // A missing side yields a null patch, and the merge code reads a null patch as no
            // change on that side.
            if (left == null)
                return null;
            if (right == null)
                return null;

            if (ignoredPaths == null)
                ignoredPaths = new List<string>();

            // Simple text and array modes make a changed string or array a whole [old, new]
            // replacement, so each path compares as a single value.
            var differ = new JsonDiffPatchDotNet.JsonDiffPatch(new JsonDiffPatchDotNet.Options()
            {
                TextDiff = JsonDiffPatchDotNet.TextDiffMode.Simple,
                ArrayDiff = JsonDiffPatchDotNet.ArrayDiffMode.Simple,
                ExcludePaths = ignoredPaths
            });
            // $type names are written for every object, so a change of concrete type appears in
            // the diff and patched JSON can be rebuilt as the right type.
            var leftJToken = JToken.Parse(JsonConvert.SerializeObject(left,
                new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects }));
            var rightJToken = JToken.Parse(JsonConvert.SerializeObject(right,
                new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects }));
            var patch = differ.Diff(leftJToken, rightJToken);
            return patch;
        }

        /// <summary>
        /// Patches a serialized copy of left and builds a new T from it, leaving left unchanged;
        /// private parameterless constructors are allowed during deserialization.
        /// </summary>
        internal static T ApplyPatch<T>(
            T left,
            JToken patch)
        {
            var differ = new JsonDiffPatchDotNet.JsonDiffPatch();
            // serialise the left side

            var leftJToken = JToken.Parse(JsonConvert.SerializeObject(left,
                new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects }));
            var patched = differ.Patch(leftJToken, patch);
            return JsonConvert.DeserializeObject<T>(patched.ToString(),
                new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects, ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor });
        }

        /// <summary>
        /// Both diffs start from upload, the last shared copy, which lets MergeLogicNested tell
        /// which side moved a value. When upload is null, both diffs are null and UploadNull routes
        /// the merge to Merge2Way.
        /// </summary>
        internal static MergeRecord CreateMergeRecord<T>(Guid id, T upload, T file, T cloud, List<string> ignoredPaths = null)
        {
            return new MergeRecord()
            {
                Id = id,
                UploadToFile = PatchJToken(upload, file, ignoredPaths),
                UploadToCloud = PatchJToken(upload, cloud, ignoredPaths),
                UploadNull = upload == null,
                FileEntity = file,
                CloudEntity = cloud
            };
        }

        public static MergeResult MergeLogicNested(MergeRecord record, IEnumerable<string> paths, IEnumerable<string> ignoredPaths)
        {
            if (record.UploadNull)
            {
                return Merge2Way(record, paths, ignoredPaths);
            }

            var mr = new MergeResult(record);
            var fromFile = new List<string>();
            var fromCloud = new List<string>();
            var conflict = new List<string>();

            foreach (var path in paths)
            {
                JToken tokenFile = null, tokenCloud = null;
                if (record.UploadToCloud != null)
                    tokenCloud = record.UploadToCloud.SelectToken(path);
                if (record.UploadToFile != null)
                    tokenFile = record.UploadToFile.SelectToken(path);

                // Example for path "x" with upload 1: file 2 and cloud 1 is file only; file 1 and
                // cloud 3 is cloud only; file 2 and cloud 3 is a conflict; file 2 and cloud 2 is
                // the same change and enters no list.
                if (tokenFile != null && tokenCloud == null)
                    fromFile.Add(path);
                else if (tokenCloud != null && tokenFile == null)
                    fromCloud.Add(path);
                else if (tokenFile != null && tokenCloud != null && tokenCloud.ToString() != tokenFile.ToString())
                {
                    conflict.Add(path);
                }
            }

            // Each apply token is a full copy of its diff with every path outside its list
            // removed, so a path changed on both sides never reaches ApplyFile or ApplyCloud.
            if (fromFile.Count > 0)
                mr.ApplyFile = TrimToken(record.UploadToFile, paths.Except(fromFile));
            if (fromCloud.Count > 0)
                mr.ApplyCloud = TrimToken(record.UploadToCloud, paths.Except(fromCloud));
            if (conflict.Count > 0)
            {
                foreach (var con in conflict)
                {
                    // Each conflict keeps both sides' diffs trimmed to its own path, ready for
                    // Resolve to fold into the chosen side.
                    mr.Conflicts.Add(new Conflict(con, TrimToken(record.UploadToFile, paths.Except(new[] { con })), TrimToken(record.UploadToCloud, paths.Except(new[] { con }))));
                }
            }
            return mr;
        }

        /// <summary>
        /// An array entry holds [old, new]; both are split on commas and compared part by part, so
        /// ["1.0004,2", "1,2"] passes, while a different part count or a non-number fails. For an
        /// object entry, only the first and last elements under its first property's value are
        /// compared, as single numbers. Any other token counts as a real difference.
        /// </summary>
        private static bool DifferenceWithinTolerance(JToken token)
        {
            if (token is JArray arr)
            {
                var left = arr.First().ToString();
                var right = arr.Last().ToString();

                var leftArr = left.Split(',');
                var rightArr = right.Split(',');

                if (leftArr.Length != rightArr.Length)
                    return false;

                for (int i = 0; i < leftArr.Length; i++)
                {
                    if (!Tolerance(leftArr[i], rightArr[i]))
                        return false;
                }
                return true;
            }
            else if (token is JObject obj)
            {
                var left = obj?.First?.First?.First;
                var right = obj?.First?.First?.Last;
                if (left != null && right != null)
                {
                    if (Tolerance(left.ToString(), right.ToString()))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both strings must parse as doubles in the current culture. For example, 2.0005 against 2
        /// differs by 0.0005 and passes, while 2.002 against 2 fails.
        /// </summary>
        private static bool Tolerance(string a, string b)
        {
            var x = 0.0;
            var y = 0.0;
            if (double.TryParse(a, out x) &&
                double.TryParse(b, out y) &&
                Math.Abs(x - y) < numberTolerance)
                return true;
            return false;
        }

        /// <summary>
        /// With no common base, this method cannot tell which side changed. Every path where cloud
        /// differs from file beyond numberTolerance becomes a conflict, and nothing is
        /// auto-applied. The two diffs run in opposite directions, so each conflict carries a
        /// cloud-to-file patch and a file-to-cloud patch.
        /// </summary>
        public static MergeResult Merge2Way(MergeRecord record, IEnumerable<string> paths, IEnumerable<string> ignoredPaths)
        {
            var merge = new MergeResult(record);
            var conflict = new List<string>();
            var cloud = PatchJToken(record.FileEntity, record.CloudEntity, ignoredPaths?.ToList());
            var file = PatchJToken(record.CloudEntity, record.FileEntity, ignoredPaths?.ToList());

            if (cloud != null)
            {
                // conflict has a path that is not formatted correctly with arrays
                foreach (var path in paths)
                {
                    var thisCloud = cloud.SelectToken(path);
                    if (thisCloud != null && !DifferenceWithinTolerance(thisCloud))
                        conflict.Add(path);
                }
            }

            if (conflict.Count > 0)
            {
                foreach (var con in conflict)
                {
                    merge.Conflicts.Add(
                        new Conflict(con, 
                        TrimToken(file, paths.Except(new[] { con })), 
                        TrimToken(cloud, paths.Except(new[] { con }))));
                }
            }
            return merge;
        }

        /// <summary>
        /// Works on a reparsed deep copy, so the shared diff is left unchanged. For each path it
        /// removes the JProperty holding the selected token and skips paths that match nothing. A
        /// parent object whose children are all removed stays behind empty.
        /// </summary>
        private static JToken TrimToken(JToken token, IEnumerable<string> unusedPaths)
        {
            if (token == null)
                return null;
            var parsed = JToken.Parse(token.ToString());
            foreach (var path in unusedPaths)
            {
                var tok = parsed.SelectToken(path);
                tok?.Parent.Remove();
            }
            return parsed;
        }

        private static JToken TrimEmpty(JToken token)
        {
            var parsed = JObject.FromObject(token);
            foreach (var prop in parsed.Properties().ToArray())
            {
                if (prop.Value.HasValues && prop.Value.Type != JTokenType.Array)
                    prop.Value = TrimEmpty(prop.Value);
                else if (!prop.Value.HasValues)
                {
                    prop.Remove();
                }
            }
            return JToken.Parse(parsed.ToString());
        }

        /// <summary>
        /// Takes the preference of both <see cref="MergeResult"/> in terms of which is the current to save even if both
        /// are not null.
        /// </summary>
        /// <typeparam name="T">Type of <paramref name="current"/></typeparam>
        /// <param name="merge"></param>
        /// <param name="current">The object we are saving</param>
        /// <returns>The resolved result of both merges</returns>
        public static T AutoMerge<T>(BaseMergeResult merge, T current)
        {
            // apply the differences stored in merge
            if (merge.ApplyFile == null && merge.ApplyCloud == null)
                return current;

            // Unpatch is never replayed on its own, because the method has already returned
            // current when both apply diffs are null.
            var differ = new JsonDiffPatchDotNet.JsonDiffPatch();
            JToken copy = JToken.Parse(JsonConvert.SerializeObject(current,
                new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects }));
            // Unpatch first reverses a change the target already holds; then the file diff and
            // finally the cloud diff are applied, so on a shared path the cloud diff is applied
            // last.
            if (merge.Unpatch != null)
                copy = differ.Unpatch(copy, merge.Unpatch);

            if (merge.ApplyFile != null)
                copy = differ.Patch(copy, merge.ApplyFile);
            if (merge.ApplyCloud != null)
                copy = differ.Patch(copy, merge.ApplyCloud);
            // Builds a new T from the patched JSON; current itself is not modified.
            return JsonConvert.DeserializeObject<T>(copy.ToString(),
                new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects, ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor });
        }
    }
}
