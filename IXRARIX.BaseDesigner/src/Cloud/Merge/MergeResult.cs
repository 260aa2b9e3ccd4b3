/*
 * Settles conflicts by folding one side's path-trimmed diff into ApplyFile or ApplyCloud and the
 * other side's into Unpatch. A later MergeJSON.AutoMerge then reverses the losing change and
 * applies the winning one. PreviewMerge does the same folding on a copy and returns the patched
 * entity without changing this result.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace IXRARIX.BaseDesigner.Cloud.Merge
{
    public class MergeResult : BaseMergeResult
    {
        public MergeResult(Guid id) : base(id) { }
        public MergeResult(MergeRecord record) : base(record)
        {
        }

        public override bool HasChanges()
        {
            // Apply tokens count only when they have children, so an empty diff object is no
            // change; Unpatch is not consulted.
            return (Conflicts.Count > 0 || (ApplyCloud != null && ApplyCloud.HasValues) || (ApplyFile != null && ApplyFile.HasValues));
        }

        public override bool HasConflict()
        {
            return Conflicts.Count > 0;
        }

        public override void ResolveConflict(Conflict conflict, bool applyFile)
        {
            // Resolve returns the conflict it was given, and Remove finds it by Path equality.
            this.Conflicts.Remove(Resolve(conflict, applyFile));
        }

        /// <summary>
        /// The first resolution on a side takes the conflict's token itself; later ones use
        /// JObject.Merge, so diffs for several resolved paths accumulate in one token.
        /// </summary>
        Conflict Resolve(Conflict conflict, bool applyFile)
        {
            if (applyFile)
            {
                // what applied to apply lists
                if (ApplyFile == null)
                {
                    ApplyFile = conflict.OldToFile;
                }
                else
                {
                    var copy = ApplyFile.ToObject<JObject>();
                    copy.Merge(conflict.OldToFile);
                    ApplyFile = copy;
                }
                // inverse applied to unpatch lists
                if (Unpatch == null)
                {
                    Unpatch = conflict.OldToCloud;
                }
                else
                {
                    var copy = Unpatch.ToObject<JObject>();
                    copy.Merge(conflict.OldToCloud);
                    Unpatch = copy;
                }
            }
            else
            {
                // what applied to apply lists
                if (ApplyCloud == null)
                {
                    ApplyCloud = conflict.OldToCloud;
                }
                else
                {
                    var copy = ApplyCloud.ToObject<JObject>();
                    copy.Merge(conflict.OldToCloud);
                    ApplyCloud = copy;
                }
                // inverse applied to unpatch lists
                if (Unpatch == null)
                {
                    Unpatch = conflict.OldToFile;
                }
                else
                {
                    var copy = Unpatch.ToObject<JObject>();
                    copy.Merge(conflict.OldToFile);
                    Unpatch = copy;
                }
            }
            return conflict;
        }

        public override object PreviewMerge(Conflict conflict, bool applyFile)
        {
            // Builds a throwaway result that shares the entities and the current apply diffs;
            // merging into deep clones leaves this result's tokens and the conflict's tokens
            // unchanged.
            var mergeCopy = new MergeResult(Id);
            mergeCopy.FileEntity = FileEntity;
            mergeCopy.CloudEntity = CloudEntity;
            mergeCopy.ApplyFile = ApplyFile;
            mergeCopy.ApplyCloud = ApplyCloud;

            // Unpatch is not carried over, so the preview replays no reversal.
            if (applyFile)
            {
                if (mergeCopy.ApplyFile == null)
                    mergeCopy.ApplyFile = conflict.OldToFile.DeepClone();
                else
                {
                    var copy = mergeCopy.ApplyFile.DeepClone().ToObject<JObject>();
                    copy.Merge(conflict.OldToFile);
                    mergeCopy.ApplyFile = copy;
                }
            }
            else
            {
                if (mergeCopy.ApplyCloud == null)
                    mergeCopy.ApplyCloud = conflict.OldToCloud.DeepClone();
                else
                {
                    var copy = mergeCopy.ApplyCloud.DeepClone().ToObject<JObject>();
                    copy.Merge(conflict.OldToCloud);
                    mergeCopy.ApplyCloud = copy;
                }
            }

            // T is inferred as object here, so the concrete type of the returned object comes from
            // the $type names embedded during serialization.
            return MergeJSON.AutoMerge(mergeCopy, applyFile ? FileEntity : CloudEntity);
        }
    }
}
