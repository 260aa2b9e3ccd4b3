using IXRARIX.SharedData.Data;

namespace IXRARIX.SharedData.Interfaces
{
    public interface IWireLength
    {
        /// <summary>
        /// When true, the minimum lengths below apply to computed cable lengths.
        /// </summary>
        bool ApplyMinimumLengths { get; set; }
        double MinimumBridgeToBridgeLength { get; set; }
        double MinimumBridgeToRunLength { get; set; }
        double MinimumCrossDesignLength { get; set; }
        double ProjectCeilingHeight { get; set; }
        /// <summary>
        /// Standard cable sizes that a computed length can be matched against.
        /// </summary>
        double[] UserCableLengths { get; set; }
        double WireLengthMultiplier { get; set; }

        /// <summary>
        /// Calculate the length of cable between two nodes with certain rules applied.
        /// </summary>
        double GetWireLength(Edge leaf, bool useCAT5Lengths = true);
    }
}
