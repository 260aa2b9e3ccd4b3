/*
 * Holds one wire connection rule as settable properties: a wire count, a termination style,
 * catalog allow and deny lists, a depth limit and a parent preference. Constructors fill the count
 * and optionally the termination, and DeepCopy rebuilds a rule by reflection through the private
 * constructor.
 */
namespace IXRARIX.BaseDesigner.Products
{
	public class WireConnectionRule
	{
		public WireConnectionRule(int count)
		{
			Count = count;
		}

		/// <summary>
		/// Leaves Count at its initializer value of 1 until DeepCopy overwrites it.
		/// </summary>
		private WireConnectionRule()
		{
		}

		public WireConnectionRule(int count, ConnectionTermination termination)
		{
			Count = count;
			Termination = termination;
		}

		public enum ConnectionWire
		{
			CAT5,
			A4,
			DMX,
			LowVoltage,
			LineVoltage,
			USB,
			zero10,
			DALI,
			CAT5Ethernet,
			Modulus,
			Generic,
			POE,
			WS485,
			Fiber,
			DCC2,
			InternalModulus,
            DC2DC

        }

        public enum ConnectionTermination
        {
            Port,
            Splice
        }

        public static string DisplayFriendlyName(ConnectionWire wire)
		{
			switch (wire)
			{
				case ConnectionWire.CAT5:
					return "CAT5 nLight";
				case ConnectionWire.LowVoltage:
					return "Low Voltage";
				case ConnectionWire.LineVoltage:
					return "Line Voltage";
				case ConnectionWire.DALI:
					return "DALI Dimming";
				case ConnectionWire.zero10:
					return "0-10v Dimming";
				case ConnectionWire.CAT5Ethernet:
					return "CAT5 Ethernet";
				case ConnectionWire.Modulus:
					return "Modulus";
				case ConnectionWire.POE:
					return "PoE";
				case ConnectionWire.WS485:
					return "WS485";
				case ConnectionWire.Fiber:
					return "Fiber";
                case ConnectionWire.DCC2:
                    return "DC";
                case ConnectionWire.DC2DC:
                    return "DC2DC";
                case ConnectionWire.A4:
					return "RS485";
				case ConnectionWire.Generic:
					return "User Created";
				case ConnectionWire.InternalModulus:
					return "Internal Modulus";
				// Unlisted kinds such as DMX or USB fall back to their enum name, so DMX displays
				// as "DMX".
				default:
					return wire.ToString();
			}
		}

		public WireConnectionRule DeepCopy()
		{
			var copy = new WireConnectionRule();

			// Copies every public property that has both a getter and a setter; arrays are
			// assigned by reference, so the copy shares AllowedCatalogs and DisallowedCatalogs
			// with the original.
			foreach (var property in this.GetType().GetProperties())
			{
				if (property.CanWrite && property.CanRead)
				{
					property.SetValue(copy, property.GetValue(this));
				}
			}
			return copy;
		}


		public int Count { get; set; } = 1;

		/// <summary>
		/// Defaults to Port, the enum's first value, when the single-argument constructor is used.
		/// </summary>
		public ConnectionTermination Termination { get; set; }

		public string[] AllowedCatalogs { get; set; }

		public string[] DisallowedCatalogs { get; set; }

		public int DeviceDepthLimit { get; set; }
		
		public bool PrefersToBeParent { get; set; }

	}

}
