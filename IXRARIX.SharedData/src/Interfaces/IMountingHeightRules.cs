/*
 * Maps a catalog string, role flags, project ceiling and units to one double.
 */
using IXRARIX.SharedData.Data;

namespace IXRARIX.SharedData.Interfaces
{
    public interface IMountingHeightRules
    {
        double DetermineMountingHeightProperties(string catalog, bool isSwitch, bool isNetworkLevel, bool isBridge, double projectCeiling, Units units);
    }
}
