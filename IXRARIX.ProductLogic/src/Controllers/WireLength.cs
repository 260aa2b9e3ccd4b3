/*
 * Estimates the cable length for one edge between two placed products. GetWireLength takes the
 * straight distance, adds vertical drops to the ceiling and scales by WireLengthMultiplier. It
 * then raises the result to configured minimums, lets a user-entered distance take over, and
 * rounds to a stock length or to whole units. Definitions, room heights and units are fixed at
 * construction, while the multiplier, ceiling height and minimum settings are read on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;

namespace IXRARIX.ProductLogic.Controllers
{
    public class WireLength : IWireLength
    {
        /// <summary>
        /// Ascending and in feet; NearestLength relies on this order to return the first entry that
        /// is not below its input.
        /// </summary>
        public static double[] CableLengths = { 0.5, 1.0, 2.0, 5.0, 8.0, 10.0, 15.0, 20.0, 25.0, 30.0, 35.0, 40.0, 50.0, 75.0, 100.0, 150.0, 200.0, 250.0, 300.0 };

        public double WireLengthMultiplier { get; set; } = 1.0;
        public double ProjectCeilingHeight { get; set; } = 10.0;

        private IConnectivity connectivity;
        IEnumerable<ProductDefinition> productDefinitions;
        Units units;
        Dictionary<System.Guid, double> productRoomHeights;

        public WireLength(IEnumerable<ProductDefinition> productDefinitions,
                          Dictionary<System.Guid, double> productRoomHeights,
                          Units units,
                          IConnectivity connectivity)
        {
            this.connectivity = connectivity;
            this.productDefinitions = productDefinitions;
            this.units = units;
            this.productRoomHeights = productRoomHeights;
        }


        public double[] UserCableLengths { get; set; }
        public bool ApplyMinimumLengths { get; set; }
        public double MinimumBridgeToRunLength { get; set; }
        public double MinimumBridgeToBridgeLength { get; set; }
        public double MinimumCrossDesignLength { get; set; }

        /// <summary>
        /// Returns -1 for a null edge. A positive UserDistance replaces the computed value.
        /// Converted to feet and rounded up, it is returned at once when no user lengths are set or
        /// it exceeds their largest; otherwise it goes on to the rounding below. With
        /// useCAT5Lengths false, the result is rounded up in drawing units without conversion to
        /// feet.
        /// </summary>
        public double GetWireLength(Edge leaf, bool useCAT5Lengths = true)
        {
            if (leaf != null)
            {
                double distance = leaf.LinearDistance;
                distance = ApplyCeilingHeightDifference(leaf, distance);
                distance *= WireLengthMultiplier;
                distance = ApplyMinimumWireLength(leaf,
                                                  productDefinitions.Where(x => x.ID == leaf.From.ProductID).FirstOrDefault(),
                                                  productDefinitions.Where(x => x.ID == leaf.To.ProductID).FirstOrDefault(),
                                                  distance);
                if (leaf.UserDistance > 0)
                {
                    distance = leaf.UserDistance;
                    double ret = Math.Ceiling(units.ConvertToFeet(distance));
                    if (UserCableLengths == null || UserCableLengths.Length == 0 || ret > UserCableLengths.Max())
                        return ret;
                }
                if (useCAT5Lengths)
                    return NearestLength(units.ConvertToFeet(distance));
                else
                    return Math.Ceiling(distance);
            }
            return -1;
        }
        /// <summary>
        /// Endpoints that are both at or below 5 ft and no more than 5 ft apart are left unchanged.
        /// Otherwise the wire runs up to the higher ceiling and back down, adding twice the gap.
        /// Example: ceilings 10 and 12 with endpoints at Z 8 and 9 add 2 × (12 − 9) = 6.
        /// </summary>
        private double ApplyCeilingHeightDifference(Edge leaf, double distance)
        {
            double ret = distance;
            if (leaf != null)
            {
                // 5 ft is somewhat arbitrary
                if (leaf.From.Position.Z <= units.ConvertFeetTo(5.0) && leaf.To.Position.Z <= units.ConvertFeetTo(5.0) && distance <= units.ConvertFeetTo(5.0))
                {
                    return ret;
                }
                // determine if in different rooms with different ceiling heights
                double fromHeight = ProjectCeilingHeight;
                double toHeight = ProjectCeilingHeight;
                if (productRoomHeights.ContainsKey(leaf.From.ID))
                    fromHeight = productRoomHeights[leaf.From.ID];
                if (productRoomHeights.ContainsKey(leaf.To.ID))
                    toHeight = productRoomHeights[leaf.To.ID];
               
                ret += Math.Abs(2.0 * (Math.Max(toHeight, fromHeight) - Math.Max(leaf.From.Position.Z, leaf.To.Position.Z)));
            }
            return ret;
        }
        /// <summary>
        /// Acts only when ApplyMinimumLengths is set. If either end is network-level, the floor is
        /// MinimumBridgeToRunLength, or MinimumBridgeToBridgeLength when both ends are; a longer
        /// distance is kept. Example: a bridge-to-run minimum of 10 and a distance of 6 give 10.
        /// Missing definitions or properties skip the floor.
        /// </summary>
        private double ApplyMinimumWireLength(Edge leaf, ProductDefinition parent, ProductDefinition child, double distance)
        {
            if (ApplyMinimumLengths)
            {
                double min = 0;
                if (parent != null && child != null)
                {
                    ConnectivityProperties props = connectivity.DetermineConnectivityProperties(parent);
                    ConnectivityProperties kid = connectivity.DetermineConnectivityProperties(child);
                    if (props != null && kid != null)
                    {
                        bool parentBridge = props.IsNetworkLevel;
                        bool childBridge = kid.IsNetworkLevel;
                        if (parentBridge || childBridge)
                        {
                            min = MinimumBridgeToRunLength;
                            if (parentBridge && childBridge)
                                min = MinimumBridgeToBridgeLength;
                        }
                        if (min > distance)
                            return min;
                    }
                }

                if (leaf.From.DrawingID != leaf.To.DrawingID)
                    return MinimumCrossDesignLength;
            }
            return distance;
        }

        /// <summary>
        /// The table is CableLengths unless userValues is true. With no user lengths set, the value
        /// is simply rounded up. Otherwise a negative value gives 0, a value up to the table's
        /// largest entry snaps to the first entry at or above it, and a larger value is rounded up.
        /// Examples: 12.3 gives 15, 0.2 gives 0.5, and 320 gives 320.
        /// </summary>
        private double NearestLength(double val, bool userValues = false)
        {
            double[] vals = CableLengths;
            if ( UserCableLengths != null && UserCableLengths.Length > 0 && userValues)
                vals = UserCableLengths;

            if (UserCableLengths == null || UserCableLengths.Length == 0 )
                return Math.Ceiling(val);

            double prev = 0;
            if (val < 0)
                return prev;
            foreach (var v in vals)
            {
                if (val > v)
                {
                    prev = v;
                }
                else if (val <= v)
                    return v;
            }
            return Math.Ceiling(val);
        }
    }
}
