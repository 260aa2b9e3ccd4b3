using System;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Grid
{
    /// <summary>
    /// RowInfo represents all the information that is required for a row in the grid, baring Symbol and Line
    /// </summary>
    public class RowInfo
    {
        #region Properties
        public bool visible { get; set; } = true;
        public uint rowIndex { get; set; }
        public uint groupID { get; set; }
        public bool readOnly { get; set; }
        public Dictionary<string, object> additionalInfo { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Only additionalInfo of lower oder Dictionary(class)
        /// </summary>
        public Dictionary<string, KeyValuePair<string, string>> serializableAdditionalInfo;
        #endregion

        /// <summary>
        /// A function to create and return a new RowInfo of the same type,
        /// with all the exact same attributes and all deep copied values.
        /// </summary>
        /// <returns></returns>
        public virtual RowInfo DeepCopy()
        {
            RowInfo rInfo = null;

            try
            {
                // The copy keeps the subclass type; a type without a public parameterless
                // constructor makes this return null.
                rInfo = Activator.CreateInstance(this.GetType()) as RowInfo;
                if (rInfo == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

            foreach (System.Reflection.PropertyInfo pInfo in this.GetType().GetProperties())
            {
                // additionalInfo is skipped so the copy keeps its own freshly created dictionary
                // instead of sharing the original's.
                if (pInfo.CanRead && pInfo.CanWrite && pInfo.Name != "additionalInfo")
                {
                    // serializableAdditionalInfo is a field, not a property, so GetProperties
                    // never sees it and the copy leaves it null.
                    pInfo.SetValue(
                        rInfo,
                        pInfo.GetValue(this)
                        );

                }
            }

            // Copies entries into the new dictionary; the values themselves are shared, so mutable
            // objects stored here stay linked to the original.
            if (additionalInfo != null)
            {
                foreach (string key in additionalInfo.Keys)
                {
                    // If a subclass constructor pre-fills additionalInfo with a matching key, Add
                    // throws.
                    rInfo.additionalInfo.Add(key, additionalInfo[key]);
                }
            }

            return rInfo;
        }
    };
}
