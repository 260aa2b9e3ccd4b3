using System;

namespace IXRARIX.BaseDesigner.Cloud
{
    /// <summary>
    /// Cloud record for a whole design, built from the current layout.
    /// </summary>
    public class DesignInfo
    {
        public Guid Id;

        public DesignInfo()
        {

        }

        /// <summary>
        /// Create a design info from a base designer data.
        /// </summary>
        /// <param name="data">BaseDesignerData from current layout.</param>
        public DesignInfo(Project.BaseDesignerData data)
        {
            Id = data.Guid;
            Name = data.Name;
            // A design built from the layout always starts visible.
            Hidden = false;

            SymbolScale = data.EntMgr.SensorPatternMgr.BaseBlkDefScale;
        }

        public string Name { get; set; }
        public bool Hidden { get; set; }
        public double SymbolScale { get; set; }
    }
}
