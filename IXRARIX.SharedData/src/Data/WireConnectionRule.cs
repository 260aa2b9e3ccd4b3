/*
 * Describes how many connections of one wire kind a product accepts. It also maps wire kinds to
 * display names.
 */
namespace IXRARIX.SharedData.Data
{
	public class WireConnectionRule
	{
		/// <summary>
		/// This is the only constructor and it overwrites the initializer, so Count always equals
		/// the argument given.
		/// </summary>
		public WireConnectionRule(int count) { Count = count; }
		public int Count { get; set; } = 1;
		
		/// <summary>
		/// Wire kinds without a case here, such as DMX, USB and DC2DC, fall back to their enum
		/// member name.
		/// </summary>
		public static string DisplayFriendlyName(ConnectionWire wire)
		{
			switch(wire)
			{
				case ConnectionWire.CAT5: return "CAT5 nLight";
				case ConnectionWire.LowVoltage:return "Low Voltage";
				case ConnectionWire.LineVoltage:return "Line Voltage";
				case ConnectionWire.DALI:return "DALI Dimming";
				case ConnectionWire.zero10:return "0-10v Dimming";
				case ConnectionWire.CAT5Ethernet:return "CAT5 Ethernet";
				case ConnectionWire.Modulus:return "Modulus";
				case ConnectionWire.POE:return "PoE";
				case ConnectionWire.WS485:return "WS485";
				case ConnectionWire.Fiber:return "Fiber";
				case ConnectionWire.DCC2:return "DC";
				case ConnectionWire.A4:return "RS485";
				case ConnectionWire.Generic:return "User Created";
				case ConnectionWire.InternalModulus:return "Internal Modulus";
				default:
					return wire.ToString();
			}
		}

		public enum ConnectionWire
		{
			CAT5,
			A4,
			DMX, //corresponds to a DMX, 5 wire cable typically made up of 2 CAT5s
			LowVoltage,
			LineVoltage,
			USB,
			zero10,
			DALI,
			CAT5Ethernet,
			Modulus,
			Generic,
			/// <summary>
			/// Generic is implicitly 10, so the explicit numbering continues without a gap. A
			/// member inserted before Generic would push Generic to 11, the same value as POE.
			/// </summary>
			POE = 11,
			WS485 = 12,
			Fiber = 13,
			DCC2 = 14,
			InternalModulus = 15,
			DC2DC = 16
		};
	}
}
