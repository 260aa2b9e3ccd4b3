/*
 * Gives one read-only view of a product for rule decisions. BuspowerRule holds bus power data for
 * one bus kind. ProductInformation wraps a ProductDefinition with its connectivity, bus power
 * rules and an IProductTypeRules. Most Is* checks pass a string key and the wrapped product to
 * rules.ProdIsType. The others read Connectivity flags directly and return false when Connectivity
 * is null. Connectivity and the bus power properties must be set after construction before those
 * checks mean anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.SharedData.Data
{
	public class BuspowerRule
	{
		public enum Kind
		{
			Unknown,
			nLight,
			nLightAir,
			Fresco
		}
		public BuspowerRule(Kind kind, double buspower, bool blocksPower, bool powersBothWays)
		{
			RuleType = kind;
			Buspower = buspower;
			BlocksPower = blocksPower;
			PowersBothWays = powersBothWays;
		}
		/// <summary>
		/// Outside code can only create a rule through the four-argument constructor.
		/// </summary>
		private BuspowerRule() { }
		public double Buspower;
		public Kind RuleType;
		public bool BlocksPower;
		public bool PowersBothWays;
	}

	//This object should have all of the data that is commonly used for rule/logic decisions about a single product
	public class ProductInformation
	{
		/// <summary>
		/// Every identity property reads through this, so a null product makes them throw.
		/// </summary>
		ProductDefinition product;

		
		/// <summary>
		/// Answers every string-keyed predicate below.
		/// </summary>
		internal SharedData.Interfaces.IProductTypeRules rules;

		/// <summary>
		/// When null, all connectivity-based checks return false and DeviceCount returns 0.
		/// </summary>
		public ConnectivityProperties Connectivity { get; set; }
		public BuspowerRule NLightBusPower { get; set; }
		public BuspowerRule NLightAirBusPower { get; set; }
		public BuspowerRule FrescoBusPower { get; set; }

		public ProductInformation(ProductDefinition prod, SharedData.Interfaces.IProductTypeRules rules)
		{
			this.product = prod;
			this.rules = rules;
		}
		public Guid ID => product.ID;
		public String Catalog => product.Catalog;
		public String Manufacturer => product.Manufacturer;
		public String Category => product.Category;//Primary & Secondary category of the product in the database JSON, seperated by a '|' ie "Control|Harvest
		public ProductDefinition.ProductType Kind => product.Kind;

		public bool IsBridge() => rules.ProdIsType("IsBridge", product);
		/// <summary>
		/// Requires both the rules lookup and network-level connectivity, so a gateway without
		/// Connectivity reports false.
		/// </summary>
		public bool IsGateway() => rules.ProdIsType("IsGateway", product) && IsNetworkLevel();
		public bool IsLANCloud() => rules.ProdIsType("IsLANCloud", product);
		public bool IsRelay() => rules.ProdIsType("DetermineRelayProperties", product);
		public bool IsNecyAir() => rules.ProdIsType("IsNecyAir", product) && IsNetworkLevel();
		public bool IsSwitch() => rules.ProdIsType("IsSwitch", product);
		public bool IsPCDM() => rules.ProdIsType("IsPCDM", product);
		public bool IsNDTC() => rules.ProdIsType("IsNDTC", product);
		public bool IsFresco() => rules.ProdIsType("IsFresco", product);
		public bool IsDALIController() => rules.ProdIsType("IsDaliController", product);
		public bool IsTunableWhiteDALIController() => rules.ProdIsType("IsTunableWhiteDaliController", product);


		public bool IsNetworkLevel() => Connectivity != null && Connectivity.IsNetworkLevel;
		public bool IsSSA() => Connectivity != null && Connectivity.IsJOT;
		/// <summary>
		/// NetworkSize starts at 1 when Connectivity exists, so 0 here means no connectivity data.
		/// </summary>
		public int DeviceCount()
		{
			if (Connectivity != null)
				return Connectivity.NetworkSize;
			return 0;
		}
		/// <summary>
		/// True only for a Control that is network-level and nLight Air, so nLight Air luminaires
		/// are excluded.
		/// </summary>
		public bool IsNLightAirAccessPoint()
		{
			return (Kind == ProductDefinition.ProductType.Control)
				&& Connectivity != null
				&& Connectivity.IsNetworkLevel
				&& Connectivity.IsnLightAir;
		}

		public bool IsNLightAir() => Connectivity != null && Connectivity.IsnLightAir;
		public bool IsNLightEnabled() => Connectivity != null && Connectivity.IsnLight;
		public bool IsNecyRepl() => rules.ProdIsType("IsNecyRepl", product);
		/// <summary>
		/// Any NecyAir that passes the network-level test counts, as does anything the "IsNECYD"
		/// rule accepts.
		/// </summary>
		public bool IsRadio() => IsNecyAir() || rules.ProdIsType("IsNECYD", product);
		public bool IsGatewayTouchscreen() => rules.ProdIsType("IsGatewayTouchscreen", product);
		public bool IsArpDTC() => rules.ProdIsType("IsArpDTC", product);
		public bool IsFrescoTouchscreen() => rules.ProdIsType("IsFrescoTouchscreen", product);
		public bool IsTimeClockControl() => IsGateway() || IsFrescoTouchscreen() || IsNDTC() || IsArpDTC();
		/// <summary>
		/// All conditions must hold. These are: an nLight bus power rule that blocks power and
		/// supplies exactly 0, and a CAT5 wire rule with a count of at least 1. The CAT5 rule must
		/// exist before it is indexed, which prevents a KeyNotFoundException.
		/// </summary>
		public bool IsCat5Isolator()
		{
			return NLightBusPower != null
				&& Connectivity != null && Connectivity.WireConnectionRules != null
				&& Connectivity.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5)
				&& NLightBusPower.BlocksPower
				&& NLightBusPower.Buspower == 0
				&& Connectivity.WireConnectionRules[
					WireConnectionRule.ConnectionWire.CAT5].Count >= 1;
		}

		/// <summary>
		/// The cheap local checks run first, so the rules lookup is reached only for Controls with
		/// a Modulus wire rule.
		/// </summary>
		public bool IsModulusHeadUnit()
		{
			if (Kind != ProductDefinition.ProductType.Control
				|| Connectivity == null
			   )
				return false;
			if (Connectivity.WireConnectionRules == null)
				return false;
			if (!Connectivity.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.Modulus))
				return false;
			return rules.ProdIsType("IsModulusHeadUnit", product);
		}
		/// <summary>
		/// Returns the first Wire product in schedule order whose first enumerated wire rule has
		/// the requested kind. Only that first entry is checked, and null comes back when none
		/// match.
		/// </summary>
		public static ProductInformation GetWire(IEnumerable<ProductInformation> schedule, WireConnectionRule.ConnectionWire kind)
		{
			foreach (var potential in schedule.Where(x => x.Kind == ProductDefinition.ProductType.Wire))
			{
				var conn = potential.Connectivity;
				if (conn != null && conn.WireConnectionRules != null
					&& conn.WireConnectionRules.Count > 0)
				{
					if (conn.WireConnectionRules.First().Key == kind)
					{
						return potential;
					}
				}
			}
			return null;
		}

		public bool IsBatteryPowered() => Connectivity != null && Connectivity.IsBatteryPowered;

		/// <summary>
		/// Critical, non-nLight-Air and battery-powered products are rejected first. Emergency
		/// products are then settled by the branch below without consulting rules. All others defer
		/// to the "CanEnableNPS" rule.
		/// </summary>
		public bool CanEnableNPS()
		{
			if (IsCritical || !IsNLightAir() || IsBatteryPowered())
				return false;
			if (IsEmergency)
			{
				if (Kind == ProductDefinition.ProductType.Luminaire
					&& IsBatteryPowered())
					return true;
				return false;
			}
			return rules.ProdIsType("CanEnableNPS", product);
		}

		/// <summary>
		/// Applies only to nLight Air emergency products. A Control with a non-empty catalog
		/// qualifies when the upper-cased catalog starts with "R" and contains " EM": "rxx em"
		/// becomes "RXX EM" and returns true. A Control with an empty catalog falls to the
		/// Luminaire test and returns false. A Luminaire qualifies only without battery backup.
		/// </summary>
		public bool IsnAirEMDevice()
		{
			if (IsNLightAir() && IsEmergency)
			{
				if (!string.IsNullOrEmpty(Catalog) && Kind == ProductDefinition.ProductType.Control)
				{
					var catToCheck = Catalog.ToUpperInvariant();
					if (catToCheck.StartsWith("R") && catToCheck.Contains(" EM"))
						return true;
				}
				else if (Kind == ProductDefinition.ProductType.Luminaire)
				{
					return !HasBatteryBackup;
				}
			}
			return false;
		}

		public bool IsSensorSwitch() => rules.ProdIsType("IsSensorSwitch", product);

		public bool IsSpodLowVolt() => rules.ProdIsType("IsSpodLowVolt", product);

		public bool IsSpodLineVolt() => rules.ProdIsType("IsSpodLineVolt", product);

		public bool IsWSXLineVolt() => rules.ProdIsType("IsWSXLineVolt", product);

		public bool IsSpodMWO() => rules.ProdIsType("IsSpodMWO", product);

		public bool IsSpodDim() => rules.ProdIsType("IsSpodDim", product);

		public bool IsSensorSwitchPowerPack() => rules.ProdIsType("IsSensorSwitchPowerPack", product);

		public bool IsSensorSwitchPowerPack2P() => rules.ProdIsType("IsSensorSwitchPowerPack2P", product);

		public bool IsSensorSwitchPowerPack480V() => rules.ProdIsType("IsSensorSwitchPowerPack480V", product);

		public bool IsSensorSwitchSecondaryPack() => rules.ProdIsType("IsSensorSwitchSecondaryPack", product);

		public bool IsCMLowVolt() => rules.ProdIsType("IsCMLowVolt", product);

		public bool IsCMLineVolt() => rules.ProdIsType("IsCMLineVolt", product);

		public bool IsCMRelay() => rules.ProdIsType("IsCMRelay", product);

		/// <summary>
		/// These flags come straight from the ProductDefinition with no rule lookup.
		/// </summary>
		public bool IsCritical => product.IsCritical;

		public bool IsEmergency => product.IsEmergency;

		public bool HasBatteryBackup => product.HasBatteryBackup;

		public bool IsTunableWhite => product.IsTunableWhite;
	}
}
