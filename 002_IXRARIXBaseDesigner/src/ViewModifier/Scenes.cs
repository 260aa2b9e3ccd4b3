using System.ComponentModel;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    /// <summary>
    /// Description text is what the user sees, so it can differ from the member name.
    /// </summary>
    public enum Scenes
    {
        /// <summary>
        /// Default is shown to users as "Layers".
        /// </summary>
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
        ProposedResults,

        // Other names callers use for the members above.
        None = Default, DEFAULT = Default, Normal = Default, Undefined = Default, LayoutReduced = Default,
        ArchitecturalProjectLegend = Default, AsBuildView = Default, ModelView2D = Default, AREA2D = Default,
        ThreeD_Iso = Default, WallElevation = Default, Elevation = Default, ElevationView = Default,
        SOO110 = SOO,
        Wiring = Connections, WireView = Connections, Circuit = Connections, AirTree = Connections,
        Products = ProductCategory, Device = ProductCategory,
        DaylightingControl = SensorCoverage, CustomSensor = SensorCoverage,
        WirelessControl = nLightAir, WirelessModifier = nLightAir, Wireless = nLightAir, AIR = nLightAir
    }
}
