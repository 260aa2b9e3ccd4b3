/*
 * Input to MergeLogicNested: diffs from the uploaded copy to each side, plus both current
 * entities.
 */
using System;
using Newtonsoft.Json.Linq;

namespace IXRARIX.BaseDesigner.Cloud.Merge
{
    public class MergeRecord
    {
        public Guid Id;
        public JToken UploadToFile;
        public JToken UploadToCloud;
        public bool UploadNull;

        public object FileEntity;
        public object CloudEntity;
    }
}
