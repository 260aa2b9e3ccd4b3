/*
 * Holds one layer's colour, editability, visibility and ID. It splits names of the form
 * "group|layer" into a group and a short name, while keeping the full name as given.
 */
using System;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.CADImportExport
{
    public struct LayerStruct
    {
        public EntColorProperties EntColor;
        public Int32 IsEditable;
        public Int32 IsVisible;
        public Int32 LayerID;
        public string LayerGroupName;

        private string _LayerName;
        private string _FullLayerName;

        public string LayerName
        {
            get { return _LayerName; }
            set
            {
                // Only a "|" after the first character splits the name. "Walls|Doors" gives group
                // "Walls" and name "Doors". "|Doors" and "Doors" keep the whole string as the
                // name, with a null group. Only the first "|" counts, so "A|B|C" gives group "A"
                // and name "B|C".
                int iIndex = value.IndexOf("|");
                _FullLayerName = value;
                if (iIndex > 0)
                {
                    LayerGroupName = value.Substring(0, iIndex);
                    _LayerName = value.Substring(iIndex + 1, value.Length - (iIndex+1));
                }
                else
                {
                    LayerGroupName = null;
                    _LayerName = value;
                }
            }
        }

        public string FullLayerName { get { return _FullLayerName; } }
    }
}
