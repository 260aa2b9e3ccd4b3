/*
 * Names a bus-power rule: a power value plus flags for blocking power and powering both ways. The
 * private constructor leaves every field at its default.
 */
namespace IXRARIX.BaseDesigner.Products
{
	public class BuspowerRule
	{
		public double Buspower;
		public string Name;
		public bool BlocksPower;
		public bool PowersBothWays;
		private BuspowerRule()
		{
		}
		public BuspowerRule(string name, double buspower, bool blocksPower, bool powersBothWays)
		{
			Name = name;
			Buspower = buspower;
			BlocksPower = blocksPower;
			PowersBothWays = powersBothWays;
		}
	}
}
