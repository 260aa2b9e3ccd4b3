/*
 * Formats device addresses for display. Each address stores its text and an integer kind. The
 * instance GetDisplayString adds a prefix chosen by kind, and the static overload joins a list
 * with ", " under one prefix. Air-kind addresses can be cut to their last four characters when
 * completeAddress is false. An Unknown kind, or an integer that matches no member, prints the bare
 * address.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Common;

namespace IXRARIX.BaseDesigner.Products
{
	public class DeviceAddress
	{
		public enum AddressKind
		{
			Unknown = 0,
			LegacyNLightWired = 1,
			LegacyNLightAir = 2,
			SSI = 3,
			// Other names callers use for the members above.
			LegacyWired = LegacyNLightWired, WiredEndpoint = LegacyNLightWired,
			LegacyAir = LegacyNLightAir, WirelessEndpoint = LegacyNLightAir
		}

		private DeviceAddress() { }

		public DeviceAddress(string id, AddressKind kind)
		{
			this.Address = id;
			this.Kind = (int)kind;
		}

		public int Kind { get; set; }

		public string Address { get; set; }

		public string GetDisplayString(bool completeAddress = true)
		{
			AddressKind kind = AddressKind.Unknown;
			// Kind is a plain int and can hold a number that matches no member. In that case, for
			// example 7, the kind stays Unknown and the address prints without a prefix.
			if (typeof(AddressKind).IsEnumDefined(this.Kind))
			{
				kind = (AddressKind)this.Kind;
			}

			if (this.Address == null)
			{
				return string.Empty;
			}

			switch (kind)
			{
				case AddressKind.LegacyNLightWired:
					return $"nLW:{this.Address}";

				case AddressKind.LegacyNLightAir:
					return $"nLA:{ShortenAirString(this.Address, completeAddress)}";

				case AddressKind.SSI:
					return $"SSI:{this.Address}";

				default:
					return $"{this.Address}";
			}
		}

		private static string ShortenAirString(string address, bool useCompleteAddress)
		{
			// For example, "ABCDEF12" with useCompleteAddress false returns "EF12". A null
			// address, or one of four characters or fewer, is returned unchanged.
			if (!useCompleteAddress && address?.Length > 4)
			{
				return address.Substring(address.Length - 4, 4);
			}
			return address;
		}

		public static string GetDisplayString(List<DeviceAddress> ids, bool completeAddress = true)
		{
			if (ids == null || ids.Count == 0)
			{
				return string.Empty;
			}

			if (ids.Count == 1)
			{
				return ids[0].GetDisplayString(completeAddress);
			}

			// The first element's kind alone chooses the prefix and the shortening for every
			// entry. For example, [SSI "A", wired "B"] gives "SSI:A, B".
			AddressKind kind = AddressKind.Unknown;
			if (typeof(AddressKind).IsEnumDefined(ids.First().Kind))
			{
				kind = (AddressKind)ids.First().Kind;
			}

			string result = string.Empty;

			switch (kind)
			{
				case AddressKind.LegacyNLightWired:
					result = "nLW:";
					break;
				case AddressKind.LegacyNLightAir:
					result = "nLA:";
					break;
				case AddressKind.SSI:
					result = "SSI:";
					break;
			}
			for (int i = 0; i < ids.Count; i++)
			{
				if (i > 0)
				{
					result += ", ";
				}

				if (kind == AddressKind.LegacyNLightAir)
				{
					result += ShortenAirString(ids[i].Address, completeAddress);
				}
				else
				{
					result += ids[i].Address;
				}
			}

			return result;
		}
	}
}
