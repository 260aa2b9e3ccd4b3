using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Cloud
{
    /// <summary>
    /// Project header properties; non-browsable members are stored but hidden from the property
    /// grid.
    /// </summary>
    public class ProjectPropertyInfo
    {
        public Guid Id;

        public ProjectPropertyInfo()
        {
        }

        public string Title { get; set; }
        public string ProjectNumber { get; set; }
        public string Location { get; set; }
        public string PreparedFor { get; set;}
        [Browsable(false)]
        public string Agency { get; set; }
        public string CreatedBy { get; set; } // Not used in header or title block. Stored anyway.
        [Browsable(false)]
        public double CeilingHeight { get; set; }
        [Browsable(false)]
        public bool ImperialUnits { get; set; }
        public string Summary { get; set; }
        [Browsable(false)]
        public long StartUpTime { get; set; } // Define precision or record length on cloud side.
    }
}
