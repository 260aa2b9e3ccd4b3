using System;
using IXRARIX.BaseDesigner.Grid;

namespace IXRARIX.BaseDesigner.Grid
{
    /// <summary>
    /// PanelGroups represent groups of rows in a panel grid. 
    /// These rows are organized by panel, and some panels have default and minimum number of rows for that panel type.
    /// You can add rows to a panel group, but you can not remove the original or reduce the number of rows below the specified amount.
    /// </summary>
    public class PanelGroupInfo : GroupInfo
    {
        public double maxWatts { get; set; }
        public int maxCircuits { get; set; }
        /// <summary>
        /// Defaults to "Custom" when created through the parameterless constructor, which DeepCopy
        /// relies on before overwriting every writable property.
        /// </summary>
        public string groupType { get; set; } = "Custom";

        /// <summary>
        /// DeepCopy creates copies through Activator.CreateInstance, so this public parameterless
        /// constructor must stay.
        /// </summary>
        public PanelGroupInfo() : base(){}
    }

    /// <summary>
    /// GroupInfo represents a collection of rows with identical data. 
    /// All the rows in a Group should share the same groupID value and should be in consecutive rows.
    /// </summary>
    public class GroupInfo
    {
        #region Properties
        public uint id { get; set; }
        public uint startingRow { get; set; }
        public uint height { get; set; }
        public string name { get; set; } = "";
        public bool readOnly { get; set; }
        #endregion

        /// <summary>
        /// A function to create and return a new GroupInfo of the same type,
        /// with all the exact same attributes and all deep copied values.
        /// </summary>
        /// <returns></returns>
        public virtual GroupInfo DeepCopy()
        {
            // Returns null instead of throwing when the runtime type cannot be created without
            // arguments or is not a GroupInfo.
            GroupInfo gInfo = null;

            try
            {
                gInfo = Activator.CreateInstance(this.GetType()) as GroupInfo;
                if (gInfo == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

            // GetType() reaches subclass properties too, so PanelGroupInfo limits and groupType
            // copy without an override.
            foreach (System.Reflection.PropertyInfo pInfo in this.GetType().GetProperties())
            {
                if (pInfo.CanRead && pInfo.CanWrite)
                {
                    // Values are assigned as-is: strings and numbers copy by value, but a
                    // reference-type property added later would be shared with the original.
                    pInfo.SetValue(
                        gInfo,
                        pInfo.GetValue(this)
                        );
                }
            }

            return gInfo;
        }
    };
}
