/*
 * Holds the outcome of merging one entity's file copy and cloud copy. It stores both entities, the
 * JSON diffs to apply from each side (ApplyFile, ApplyCloud), a diff to reverse before applying
 * (Unpatch), the merged Result and the open Conflicts. Subclasses decide how one conflict is
 * folded into those diffs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace IXRARIX.BaseDesigner.Cloud.Merge
{
    public abstract class BaseMergeResult
    {
        public Guid Id;
        public object FileEntity;
        public object CloudEntity;
        public object Result;
        public JToken ApplyFile;
        public JToken ApplyCloud;
        public JToken Unpatch;

        public List<Conflict> Conflicts = new List<Conflict>();

        protected BaseMergeResult(Guid id)
        {
            this.Id = id;
        }

        protected BaseMergeResult(MergeRecord record)
        {
            this.Id = record.Id;
            this.FileEntity = record.FileEntity;
            this.CloudEntity = record.CloudEntity;
        }

        public void ResolveAllConflicts(bool applyFile)
        {
            if (Conflicts == null)
                return;
            // Iterates over a snapshot because ResolveConflict implementations remove the conflict
            // from Conflicts, which would break a live enumeration.
            foreach (var con in Conflicts.ToArray())
            {
                ResolveConflict(con, applyFile);
            }
            Conflicts.Clear();
        }

        public abstract bool HasChanges();
        public abstract bool HasConflict();
        public abstract void ResolveConflict(Conflict conflict, bool applyFile);
        public abstract object PreviewMerge(Conflict conflict, bool applyFile);
    }
}
