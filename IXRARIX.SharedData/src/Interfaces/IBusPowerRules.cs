/*
 * Contract for looking up BuspowerRule values. A rule comes either by catalog and bus kind, or as
 * a default from a product's network flags, type and emergency status.
 */
using IXRARIX.SharedData.Data;

namespace IXRARIX.SharedData.Interfaces
{
	public interface IBusPowerRules
	{
		BuspowerRule GetProductRule(string catalog, BuspowerRule.Kind kind);
        BuspowerRule GetProductNLightBusPowerDefaults(bool IsnLight, bool IsnLightAir, ProductDefinition.ProductType kind, bool IsNetworkLevel, bool emergency);
	}
}
