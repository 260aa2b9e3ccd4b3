/*
 * Lists the scenes a view can show. Each member's Description attribute holds display text that
 * can differ from the member name; for example, Default shows as Layers. RCP and ProposedResults
 * carry no Description, so code that reads the attribute must cope with its absence.
 */
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    public enum Scenes
    {
        [Description("Layers")]
        Default,

        [Description("Rooms")]
        Rooms,

        [Description("Sequence of Operations")]
        SOO,

        [Description("nLight Network")]
        Connections,

        [Description("Product Category")]
        ProductCategory,

        [Description("Sensor Coverage")]
        SensorCoverage,

        [Description("nLight Air Network")]
        nLightAir,

        [Description("Panel Products")]
        Panels,

        [Description("nLight Signal")]
        RFSignal,

        [Description("Room Materials")]
        RFMaterials,

        [Description("Audits")]
        Audit,

        [Description("Plug Load")]
        Plugload,

        [Description("Zones By Panel")]
        ZonesByPanel,

        [Description("DC2DC Network")]
        DC2DC,

        // Views callers test for that no view modifier shows.
        RCP,
        /// <summary>
        /// Members count up from Default at 0, so ProposedResults is 15. Inserting a member earlier
        /// renumbers every member after it.
        /// </summary>
        ProposedResults
    }
}
