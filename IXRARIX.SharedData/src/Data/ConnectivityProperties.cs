/*
 * Holds the connectivity settings for a product: how many children it takes, its network role and
 * size, which wire kinds it accepts with a count for each, and protocol flags.
 */
using System.Collections.Generic;

namespace IXRARIX.SharedData.Data
{
	public class ConnectivityProperties
	{
		public int MaxChildren { get; set; }
		public bool IsNetworkLevel { get; set; }
		public int NetworkSize { get; set; } = 1;
		public Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule> WireConnectionRules { get; set; }
		public bool IsnLight { get; set; }
		public bool IsnLightAir { get; set; }
		public bool IsBatteryPowered { get; set; }
		public bool IsJOT { get; set; }
		public int Priority { get; set; }
		public int DaliAddressCount { get; set; }
	}
}
