/*
 * Holds one grid cell's value, span, position, grouping, alignment, font and extra keyed data.
 * DisplayedText gives the text shown for the cell, and DeepCopy builds a new cell of the same
 * runtime type. ComboCellInfo shows its own displayText instead.
 */
using System.Collections.Generic;


namespace IXRARIX.BaseDesigner.Grid
{

    public class CellInfo
    {
        public string serializableValue;
        public Dictionary<string, KeyValuePair<string, string>> serializableAdditionalInfo;

        public object value { get; set; }

        public uint width { get; set; } = 1;
        public uint height { get; set; } = 1;
        public uint colIndex { get; set; }
        public uint rowIndex { get; set; }
        public uint groupID { get; set; } //0: means no group

        public bool readOnly { get; set; }
        public EGrid.VerticalAlignments vAlign { get; set; }
        public EGrid.HorizontalAlignments hAlign { get; set; }
        public System.Drawing.Font font { get; set; }

        public Dictionary<string, object> additionalInfo { get; set; } = new Dictionary<string, object>();

        public virtual string DisplayedText()
        {

            // A null value shows as an empty string; otherwise the value's own ToString decides
            // the text.
            if (value == null) { return ""; }
            return value.ToString();
        }


        public virtual CellInfo DeepCopy()
        {
            //try to make a new instance of the same object as this one
            CellInfo result = null;
            try
            {
                // The runtime type needs a public parameterless constructor; without one
                // CreateInstance throws and DeepCopy returns null.
                result = System.Activator.CreateInstance(GetType()) as CellInfo;
                if (result == null) { return null; }
            }
            catch { return null; }

            //copy the properties over (there are some unique properties below like "additional info" we have to manually handle)
            foreach (var prop in GetType().GetProperties())
            {
                // Only public get/set properties are copied, and reference values such as value
                // and font are shared, not cloned; serializableValue and
                // serializableAdditionalInfo are fields, so this loop does not copy them.
                if (prop.CanRead && prop.CanWrite && prop.Name != "additionalInfo")
                {
                    prop.SetValue(result, prop.GetValue(this));
                }
            }

            //make sure to populate additional info as well
            if (this.additionalInfo != null)
            {
                foreach (var key in this.additionalInfo.Keys)
                {
                    // The new instance already has its own empty dictionary from the property
                    // initializer, so entries are added to it and the dictionary is not shared,
                    // though the entry values are.
                    result.additionalInfo.Add(key, this.additionalInfo[key]);
                }
            }

            return result;
        }

    }
    public class ComboCellInfo : CellInfo
    {
        public string displayText { get; set; }

        public override string DisplayedText()
        {
            // Ignores value entirely; a null displayText shows as an empty string.
            return displayText ?? "";
        }
    }

}
