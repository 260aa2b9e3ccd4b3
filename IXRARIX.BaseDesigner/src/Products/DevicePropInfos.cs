/*
 * Holds property types for devices. PanelCircuitInfo supports copying and a null-aware comparison.
 * DeviceProperties subclasses for Modulus luminaires, electrical data, favorites and services each
 * set PropertyType and Name in their constructors. ElectricalProperties can fill its dimming and
 * voltage values from attribute items by label. LengthDetail turns a cable length into a catalog
 * string and a rounded-up quantity for a line item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static IXRARIX.BaseDesigner.Project.Units;
using IXRARIX.BaseDesigner.VPDService;
using IXRARIX.Common;

namespace IXRARIX.BaseDesigner.Products
{
	public class PanelCircuitInfo
	{
		public string Line { get; set; } = "";
		public string Voltage { get; set; } = "";
		public bool Emergency { get; set; } = false;

		public PanelCircuitInfo DeepCopy()
		{
			return new PanelCircuitInfo
			{
				Line = this.Line,
				Voltage = this.Voltage,
				Emergency = this.Emergency,
			};
		}

		/// <summary>
		/// Two nulls match and one null does not. Otherwise every one of the three fields must be
		/// equal, and the strings are compared exactly.
		/// </summary>
		public static bool Matches(PanelCircuitInfo a, PanelCircuitInfo b)
		{
			if (a == null && b == null)
			{
				return true;
			}

			if ((a == null) || (b == null))
			{
				return false;
			}

			return a.Line == b.Line &&
				a.Voltage == b.Voltage &&
				a.Emergency == b.Emergency;
		}
		public override string ToString()
		{
			return String.Format("Line: {0}, Voltage: {1}, Emergency: {2}", Line, Voltage, Emergency);
		}
	}

	public class ModulusLuminaireProperties : DeviceProperties
	{
		public ModulusLuminaireProperties(string series,
										  int directLPF,
										  int indirectLPF)
		{
			this.PropertyType = Kind.ModulusLuminaire;
			this.Name = "ModulusLuminaireProperties";
			this.Series = series;
			this.DirectLPF = directLPF;
			this.IndirectLPF = indirectLPF;
		}

		public ModulusLuminaireProperties() : base()
		{
			this.PropertyType = Kind.ModulusLuminaire;
			this.Name = "ModulusLuminaireProperties";
		}

		[Browsable(true)]
		[DisplayName("Series")]
		[Category("Modulus")]
		public string Series { get; set; }

		[Browsable(true)]
		[DisplayName("Direct LPF")]
		[Category("Modulus")]
		public int DirectLPF { get; set; }

		[Browsable(true)]
		[DisplayName("Indirect LPF")]
		[Category("Modulus")]
		public int IndirectLPF { get; set; }

		/// <summary>
		/// The copy is built through the three-argument constructor. It therefore carries only
		/// Series, DirectLPF and IndirectLPF, plus the PropertyType and Name that the constructor
		/// sets; nothing else held by the base class is copied from this instance.
		/// </summary>
		public ModulusLuminaireProperties DeepCopy()
		{
			return new ModulusLuminaireProperties(this.Series,
														this.DirectLPF,
														this.IndirectLPF);
		}
	}

	public class ElectricalProperties : DeviceProperties
	{
		public ElectricalProperties() : base()
		{
			this.PropertyType = Kind.Electrical;
			this.Name = "Electrical";
		}
		public double Wattage { get; set; }

		public double VoltageMin { get; set; }

		public double VoltageMax { get; set; }

		public string InputVoltage { get; set; }

		public string OutputVoltage { get; set; }

		public string MaximumControlledCurrent { get; set; }

		public string DimmingProtocolCompatibility { get; set; }

		public string DimmableRange { get; set; }
		public double DimmingMin { get; set; }
		public double DimmingMax { get; set; }

		public string EmergencyType { get; set; }

		/// <summary>
		/// Each call builds a new array, so a caller can change its copy without affecting other
		/// callers.
		/// </summary>
		public static string[] UserDimmingOptions()
		{
			return new string[]
			{
				"0-10V",
				"10% Dimming 0-10V",
				"1% Dimming 0-10V",
				"Dims to off 0-10V",
				"1-10V Dimming",
				"DALI",
				"DMX",
				"Digital Serial Interface",
				"Electronic Low Voltage",
				"Magnetic Low Voltage",
				"2 Wire Dimming",
				"3 Wire Dimming",
				"Tunable white",
				"SACN",
				"RDM",
				"RDMnet"
			};
		}

		public static string[] PDMDimmingOptions()
		{
			return new string[]
			{
				"0-10V",
				"DALI",
				"Digital",
				"DMX",
				"Electronic Low Voltage",
				"Forwad Phase",
				"Forward Phase 2W",
				"Forward Phase 3W",
				"Incandescent",
				"Magenetic Low Voltage",
				"Reverse Phase",
				"RDM",
				"RDMnet",
				"SACN",
				"Triac",
				"Not Applicable"
			};
		}

		/// <summary>
		/// Labels are matched after trimming, and labels not listed here are ignored. A null or
		/// empty array does nothing. Any exception inside one attribute is swallowed, so only that
		/// attribute is skipped and the loop continues.
		/// </summary>
		public void ParseAttributes(attributetItem[] atts)
		{
			if (atts != null && atts.Length > 0)
			{
				foreach (attributetItem attribute in atts)
				{
					try
					{
						string label = attribute.Name.Trim();
						switch (label)
						{
							case "Dimmable Range":
								DimmableRange = attribute.Value;
								// If no token converts to a value of 0 or above, voltages is empty
								// and Min throws. The catch below then leaves DimmingMin and
								// DimmingMax unchanged, although DimmableRange has already been
								// set.
								if (attribute.Value.IntFromDirtyString() > 0)
								{
									string[] tokens = attribute.Value.Split(' ');
									List<int> voltages = new List<int>();
									foreach (string t in tokens)
									{
										int vi = t.IntFromDirtyString();
										if (vi > -1)
										{
											voltages.Add(vi);
										}
									}

									DimmingMin = voltages.Min();
									DimmingMax = voltages.Max();
								}
								break;
							case "Dimming Protocol Compatibility":
								DimmingProtocolCompatibility = attribute.Value;
								break;
							case "Maximum Controlled Current":
								MaximumControlledCurrent = attribute.Value;
								break;
							case "Voltage Rating":
								// This case splits on commas, not spaces, and keeps every
								// converted value with no lower bound. The smallest and largest
								// values become VoltageMin and VoltageMax.
								if (attribute.Value.IntFromDirtyString() > 0)
								{
									string[] tokens = attribute.Value.Split(',');
									List<int> voltages = new List<int>();
									foreach (string t in tokens)
									{
										voltages.Add(t.IntFromDirtyString());
									}

									VoltageMin = voltages.Min();
									VoltageMax = voltages.Max();
								}
								break;
							
						}
					}
					catch
					{

					}
				}
			}
		}
	}

	/// <summary>
	/// Describes one cable line item as a catalog string, a description and a quantity, with spares
	/// added on top.
	/// </summary>
	public class LengthDetail
	{
		public LengthDetail(double length, double qty, string catalogRoot = "CAT5")
		{
			Catalog = Cat5Catalogs(length, catalogRoot);
			Description = string.Format("{0}' Pre terminated cable", length);
			Quantity = qty;
		}

		public LengthDetail(double length, double qty, string description, string catalogRoot = "CAT5")
		{
			Catalog = Cat5Catalogs(length, catalogRoot);
			Description = description;
			Quantity = qty;
		}

		public LengthDetail(string catalog, double qty, string description)
		{
			Catalog = catalog;
			Description = description;
			Quantity = qty;
		}

		public string Catalog { get; set; }
		public string Description { get; set; }
		public double Quantity { get; set; }
		public int Spares { get; set; }

		/// <summary>
		/// The quantity is rounded up before spares are added. For example, Quantity 2.3 with
		/// Spares 1 gives 3 + 1 = 4.
		/// </summary>
		public int TotalQuantity { get { return (int)Math.Ceiling(this.Quantity) + this.Spares; } }

		public static string Cat5Catalogs(double length, string catalogRoot = "CAT5")
		{
			// Any root that contains "CAT5" in any case, such as "cat5e", becomes "CAT5". Other
			// roots are used as given.
			if (catalogRoot.ToUpper().Contains("CAT5"))
				catalogRoot = "CAT5";

			Dictionary<double, string> catLengths = new Dictionary<double, string>()
			{
				{ .5, "6IN" },
				{ 1, "1FT" },
				{ 2, "2FT" },
				{ 5, "5FT" },
				{ 8, "8FT" },
				{ 10, "10FT" },
				{ 15, "15FT" },
				{ 20, "20FT" },
				{ 25, "25FT" },
				{ 30, "30FT" },
				{ 35, "35FT" },
				{ 40, "40FT" },
				{ 50, "50FT" },
				{ 75, "75FT" },
				{ 100, "100FT" },
				{ 150, "150FT" },
				{ 200, "200FT" },
				{ 250, "250FT" },
				{ 300, "300FT" }
			};

			// Only exact lengths match. For example, 25 gives "CAT5 25FT", 0.5 gives "CAT5 6IN",
			// 1000 gives "CAT5 1000FT SPOOL", and 12 falls through to the fixed non-pre-terminated
			// text.
			if (catLengths.ContainsKey(length))
			{
				return catalogRoot + " " + (catLengths[length]).ToUpperInvariant();
			}
			else if (length == 1000)
			{
				return string.Format("{0} {1}FT SPOOL", catalogRoot, 1000);
			}
			else
			{
				return "Non pre terminated cable in FT";
			}
		}
	}

	public class FavoriteProperties : DeviceProperties
	{
		public FavoriteProperties()
		{
			this.PropertyType = Kind.Favorite;
			this.Name = "Favorite";
			// A new favorite starts with its units in feet.
			this.Units = Length.Feet;
		}

		[Browsable(false)]
		public Length Units { get; set; }
	}

	public class ServiceProperties : DeviceProperties
	{
		/// <summary>
		/// Days defaults to 1. The parameterless constructor leaves Quantity at 0.
		/// </summary>
		public ServiceProperties()
		{
			this.PropertyType = Kind.Service;
			this.Name = "Service";
			this.Days = 1;
		}

		public ServiceProperties(int quantity)
		{
			this.PropertyType = Kind.Service;
			this.Name = "Service";
			this.Quantity = quantity;
			this.Days = 1;
		}

		public ServiceProperties(int quantity, int days)
		{
			this.PropertyType = Kind.Service;
			this.Name = "Service";
			this.Quantity = quantity;
			this.Days = days;
		}
		[Browsable(true)]
		[DisplayName("Quantity")]
		[Category("Service")]
		public int Quantity { get; set; }

		[Browsable(true)]
		[DisplayName("Days")]
		[Category("Service")]
		public int Days { get; set; }

		[Browsable(true)]
		[DisplayName("Location")]
		[Category("Service")]
		public string Location { get; set; }
	}
}
