/*
 * Holds the catalogue attributes of a lighting-control device and derives yes/no traits from them.
 * The attribute constructor reads an array of name/value items, picks a field by exact trimmed
 * name, and fills it directly or through the private parsers, which turn free text into enum
 * lists. Each "Read Only" property works its answer out from those fields on every read and stores
 * nothing. PowerPack depends on DeviceType, MaxCurrent, QuanityLoadsControlled and
 * VoltageRatingMax, and in turn feeds OnOffSwitch and DeviceTypeDisplay. The nested type
 * converters give the list properties a comma-joined text form for property grids, and DeepCopy
 * gives a copy its own lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.VPDService;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Globalization;
using IXRARIX.Common;


namespace IXRARIX.BaseDesigner.Products
{
    /// <summary>
    /// A parameterless instance leaves every list null and every number at zero, so each derived
    /// property checks for null before it reads a list.
    /// </summary>
    public class SOOProperties
    {
        /// <summary>
        /// Only entries equal to "ul924" or "high humidity", ignoring case, affect the derived
        /// properties (UL924 and WetLocation).
        /// </summary>
        [TypeConverter(typeof(StringListTypeConverter))]
        [Category("Primary")]
        public List<string> Listings { get; set; }
        /// <summary>
        /// Only an entry equal to "outdoor", ignoring case, is read; it separates IndoorOnOffOnly
        /// from ExteriorPhotocellOnOff.
        /// </summary>
        [TypeConverter(typeof(StringListTypeConverter))]
        [Category("Primary")]
        public List<string> Environmnet { get; set; }
        /// <summary>
        /// Hidden from the grid. DeviceTypeDisplay shows an adjusted copy under the name "Device
        /// Type", while every derived property tests these raw entries.
        /// </summary>
        [TypeConverter(typeof(StringListTypeConverter))]
        [Category("Primary")]
        [Browsable(false)]
        public List<string> DeviceType { get; set; }

        /// <summary>
        /// Shows DeviceType, except that a device PowerPack classifies as a power pack only because
        /// of a lone dimming switch's ratings is listed as "Power Pack" instead of "Dimming
        /// Switch".
        /// </summary>
        [TypeConverter(typeof(StringListTypeConverter))]
        [Category("Primary")]
        [DisplayName("Device Type")]
        [Browsable(true)]
        public List<string> DeviceTypeDisplay
        {
            get
            {
                if (DeviceType == null) return null;

                // Works on a copy so that the removal below never changes DeviceType itself.
                var devTypes = new List<string>(DeviceType);

                // Any switch entry other than exactly "dimming switch" counts here. The
                // special-switch test that follows also counts a plain "dimming switch" once
                // QuanityLoadsControlled is above 1, because that entry contains "switch".
                bool hasSwitch = devTypes.Any(x => x.ToLower().Contains("switch") && x.ToLower() != "dimming switch");
                // Special devices include "Scene Switch"
                bool hasSpecialSwitch = devTypes.Any(x => x.ToLower().Contains("on/off switch")
                                                       || x.ToLower().Contains("key switch")
                                                       || x.ToLower().Contains("scene switch")
                                                       || x.ToLower().Contains("rpodb")
                                                       || (x.ToLower().Contains("switch") && QuanityLoadsControlled > 1));

                // Example: DeviceType ["Dimming Switch"], MaxCurrent 20, one load. PowerPack is
                // true, no other switch is present and the load count is not above 1, so the
                // result is ["Power Pack"]. With two loads PowerPack is still true, but the
                // special-switch test passes, so ["Dimming Switch"] is returned unchanged.
                if (PowerPack)
                {
                    // True when any entry is exactly "dimming switch", even if other entries
                    // exist; the next condition excludes the cases with other switches.
                    bool onlyHasDimmingSwitch = devTypes.Any(x => x.ToLower() == "dimming switch");
                    if (onlyHasDimmingSwitch && !hasSwitch && !hasSpecialSwitch)
                    {
                        devTypes.RemoveAll(x => x.ToLower() == "dimming switch");

                        // Adds "Power Pack" only if no entry already names a power pack or relay,
                        // so the label is never listed twice.
                        if (!devTypes.Any(x => x.ToLower().Contains("power pack") || x.ToLower().Contains("relay")))
                            devTypes.Add("Power Pack");
                    }
                }

                // An empty list is shown as null, for example when "Dimming Switch" was the only
                // entry and a power-pack or relay entry already existed.
                return devTypes.Count > 0 ? devTypes : null;
            }
        }

        /// <summary>
        /// The attribute constructor never assigns this list, so it is set only through the
        /// property; UL924 treats any value other than NotSet as an emergency listing.
        /// </summary>
        [TypeConverter(typeof(EnumListTypeConverter))]
        public List<EmergencyTechnology> EmergencyType { get; set; }
        /// <summary>
        /// The constructor stores the number read from "Default Timeout Period" multiplied by 60,
        /// so 20 becomes 1200.
        /// </summary>
        [Category("Sensor")]
        public int DefaultTimeOutSeconds { get; set; }
        [TypeConverter(typeof(EnumListTypeConverter))]
        [Category("Sensor")]
        public List<DimmingType> DimmingProtocols { get; set; }
        /// <summary>
        /// Stays NotSet unless "Occupancy Sensor Mode of Operation" yields a mode; any other value
        /// makes Sensor true.
        /// </summary>
        [Category("Sensor")]
        public OccupancySensorMode OccupancyMode { get; set; }
        /// <summary>
        /// Set to PIR or Dual from "Occupancy Detection Method"; it stays NotSet when neither
        /// keyword is found.
        /// </summary>
        [Category("Sensor")]
        public OccupancyTechnology DetectionType { get; set; }

        [TypeConverter(typeof(EnumListTypeConverter))]
        [Category("Sensor")]
        public List<PhotocellTechnology> PhotoSensing { get; set; }

        /// <summary>
        /// Repeated "Receiving Protocol" attributes append to this list rather than replace it, and
        /// duplicates are kept.
        /// </summary>
        [TypeConverter(typeof(EnumListTypeConverter))]
        [Category("Communication")]
        public List<Protocols> ReceivingProtocol { get; set; }
        [TypeConverter(typeof(EnumListTypeConverter))]
        [Category("Communication")]
        public List<Protocols> SendingProtocol { get; set; }
        /// <summary>
        /// Private, so only the attribute constructor fills it; DeepCopy copies it.
        /// </summary>
        [TypeConverter(typeof(StringListTypeConverter))]
        [Category("Communication")]
        private List<string> NetworkCableType { get; set; }

        /// <summary>
        /// The attribute constructor sets none of CurrentMonitoring, OutputCurrent or MaxPower;
        /// they keep their defaults unless assigned through the property.
        /// </summary>
        public bool CurrentMonitoring { get; set; }
        public int CurrentSinkingCapability { get; set; }
        public int OutputCurrent { get; set; }
        public bool TimeScheduleCapable { get; set; }
        /// <summary>
        /// Compared against 15 by DimmerSwitch and PowerPack: 15 or more moves a dimming switch
        /// from DimmerSwitch to PowerPack.
        /// </summary>
        public int MaxCurrent { get; set; }
        /// <summary>
        /// A value above 1 pushes a dimming switch toward PowerPack and away from DimmerSwitch, and
        /// makes any switch entry count as special in DeviceTypeDisplay.
        /// </summary>
        public int QuanityLoadsControlled { get; set; }

        /// <summary>
        /// Both "Load Voltage Rating" and "Voltage Rating" write this list, so the attribute that
        /// comes later in the array wins.
        /// </summary>
        [TypeConverter(typeof(StringListTypeConverter))]
        public List<string> LoadVoltageRating { get; set; }
        [TypeConverter(typeof(StringListTypeConverter))]
        public List<string> MaxPower { get; set; }
        /// <summary>
        /// Set only from "Voltage Rating". Both stay 0 when the whole value yields no positive
        /// number, which keeps the 277 threshold in DimmerSwitch and PowerPack from triggering.
        /// </summary>
        public int VoltageRatingMin { get; set; }
        public int VoltageRatingMax { get; set; }

        /// <summary>
        /// True when RS232 or RS485 appears in either the sending or the receiving protocols.
        /// </summary>
        [Category("Read Only")]
        public bool AVInterface
        {
            get
            {
                if (SendingProtocol != null)
                {
                    if (SendingProtocol.Contains(Protocols.RS232) || SendingProtocol.Contains(Protocols.RS485))
                        return true;
                }
                if (ReceivingProtocol != null)
                {
                    if (ReceivingProtocol.Contains(Protocols.RS232) || ReceivingProtocol.Contains(Protocols.RS485))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Substring test: an entry such as "Scene Switch" or "Graphical Touchscreen" counts as
        /// well, unlike the exact-match properties below.
        /// </summary>
        [Category("Read Only")]
        public bool SwitchDevice
        {
            get
            {
                if (DeviceType != null)
                {
                    var switchDevice = DeviceType.Where(x => x.ToLower().Contains("switch")).FirstOrDefault();
                    var touchscreenDevice = DeviceType.Where(x => x.ToLower().Contains("touchscreen")).FirstOrDefault();
                    return touchscreenDevice != null || switchDevice != null;
                }
                return false;
            }
        }

        /// <summary>
        /// Both vacancy modes count, so a value parsed from "vacancy only" still reads true here.
        /// </summary>
        [Category("Read Only")]
        public bool Vacancy
        {
            get
            {
                if (OccupancyMode == OccupancySensorMode.Vacancy || OccupancyMode == OccupancySensorMode.VacancyManualOn)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True only for the 50 and 70 partial modes; plain AutoOn is false.
        /// </summary>
        [Category("Read Only")]
        public bool PartialOn
        {
            get
            {
                if (OccupancyMode == OccupancySensorMode.AutoPartial50 || OccupancyMode == OccupancySensorMode.AutoPartial70)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Only sending protocols are checked; BACnet in the receiving list alone gives false.
        /// </summary>
        [Category("Read Only")]
        public bool BACnet
        {
            get { return (SendingProtocol != null && (SendingProtocol.Contains(Protocols.BACnetIP) || SendingProtocol.Contains(Protocols.BACnetMSTP))); }
        }

        /// <summary>
        /// Reads only ReceivingProtocol; DryContactOutput below reads only SendingProtocol.
        /// </summary>
        [Category("Read Only")]
        public bool DryContactInput
        {
            get { return (ReceivingProtocol != null && ReceivingProtocol.Contains(Protocols.DryContact)); }
        }

        [Category("Read Only")]
        public bool DryContactOutput
        {
            get { return (SendingProtocol != null && SendingProtocol.Contains(Protocols.DryContact)); }
        }

        /// <summary>
        /// True if Listings holds "ul924", ignoring case, or if EmergencyType holds any value other
        /// than NotSet.
        /// </summary>
        [Category("Read Only")]
        public bool UL924
        {
            get
            {
                if (Listings != null)
                {
                    var ul924 = Listings.Where(x => x.ToLower() == "ul924").FirstOrDefault();
                    if (ul924 != null)
                        return true;
                }
                if (EmergencyType != null)
                {
                    // The four values tested are every member of EmergencyTechnology except
                    // NotSet.
                    foreach (var e in EmergencyType)
                    {
                        if (e == EmergencyTechnology.VoltageSensing ||
                            e == EmergencyTechnology.BusPowerSensing ||
                            e == EmergencyTechnology.NormallyClosed ||
                            e == EmergencyTechnology.Shunt)
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Only an exact "high humidity" listing counts, ignoring case; Environmnet is not
        /// consulted.
        /// </summary>
        [Category("Read Only")]
        public bool WetLocation
        {
            get
            {
                if (Listings != null)
                {
                    var highHum = Listings.Where(x => x.ToLower() == "high humidity").FirstOrDefault();
                    if (highHum != null)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Needs an exact "on/off switch" entry and a false PowerPack. An on/off switch entry
        /// blocks PowerPack's dimming-switch branch, so this is false only when an explicit "power
        /// pack", "powerpack" or "relay" entry exists.
        /// </summary>
        [Category("Read Only")]
        public bool OnOffSwitch
        {
            get
            {
                if (DeviceType != null)
                {
                    var onOffDevice = DeviceType.Where(x => x.ToLower() == "on/off switch").FirstOrDefault();
                    if (onOffDevice != null)
                    {
                        if (PowerPack)
                            return false;

                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True for an exact "dimming switch" entry whose ratings fall below every power-pack
        /// threshold; the three tests are the inverse of those in
        /// IsPowerPackBasedOnCharacteristics.
        /// </summary>
        [Category("Read Only")]
        public bool DimmerSwitch
        {
            get
            {
                if (DeviceType != null)
                {
                    var dimDevice = DeviceType.Where(x => x.ToLower() == "dimming switch").FirstOrDefault();
                    if (dimDevice != null)
                    {
                        // Example: 10 A, one load, VoltageRatingMax 120 passes every test and
                        // returns true. A 277 V maximum fails the third test, as does 15 A the
                        // first.
                        if (MaxCurrent >= 15)
                            return false;
                        if (QuanityLoadsControlled > 1)
                            return false;
                        if (VoltageRatingMax >= 277)
                            return false;

                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Exact match, ignoring case, so an entry such as "Key Switch Kit" does not count here,
        /// although DeviceTypeDisplay's substring test treats it as special.
        /// </summary>
        [Category("Read Only")]
        public bool KeySwitch
        {
            get
            {
                if (DeviceType != null)
                {
                    var keyDevice = DeviceType.Where(x => x.ToLower() == "key switch").FirstOrDefault();
                    if (keyDevice != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Exact match on "scene switch", ignoring case; any scene switch entry also keeps
        /// PowerPack's dimming-switch branch from applying.
        /// </summary>
        [Category("Read Only")]
        public bool SceneSwitch
        {
            get
            {
                if (DeviceType != null)
                {
                    var keyDevice = DeviceType.Where(x => x.ToLower() == "scene switch").FirstOrDefault();
                    if (keyDevice != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Exact match only; SwitchDevice counts any entry containing "touchscreen".
        /// </summary>
        [Category("Read Only")]
        public bool GraphicalTouchscreen
        {
            get
            {
                if (DeviceType != null)
                {
                    var gravTouch = DeviceType.Where(x => x.ToLower() == "graphical touchscreen").FirstOrDefault();
                    if (gravTouch != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True when PhotoSensing includes OnOff and no Environmnet entry equals "outdoor". If
        /// either list is null the answer is false, even with an on/off photocell.
        /// </summary>
        [Category("Read Only")]
        public bool IndoorOnOffOnly
        {
            get
            {
                if (Environmnet != null && PhotoSensing != null)
                {
                    var outdoor = Environmnet.Where(x => x.ToLower() == "outdoor").FirstOrDefault();
                    // FirstOrDefault gives NotSet, the enum's zero value, when no OnOff entry
                    // exists, so the comparison below fails.
                    var photo = PhotoSensing.Where(x => x == PhotocellTechnology.OnOff).FirstOrDefault();

                    if (photo == PhotocellTechnology.OnOff && outdoor == null)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Mirror of IndoorOnOffOnly: an OnOff photocell together with an "outdoor" environment
        /// entry, and both lists must be non-null.
        /// </summary>
        [Category("Read Only")]
        public bool ExteriorPhotocellOnOff
        {
            get
            {
                if (Environmnet != null && PhotoSensing != null)
                {
                    var outdoor = Environmnet.Where(x => x.ToLower() == "outdoor").FirstOrDefault();
                    var photo = PhotoSensing.Where(x => x == PhotocellTechnology.OnOff).FirstOrDefault();

                    if (photo == PhotocellTechnology.OnOff && outdoor != null)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Exact "lighting relay" only; it does not satisfy Relay or PowerPack, which need the bare
        /// word "relay".
        /// </summary>
        [Category("Read Only")]
        public bool LightingRelay
        {
            get
            {
                if (DeviceType != null)
                {
                    var relay = DeviceType.Where(x => x.ToLower() == "lighting relay").FirstOrDefault();
                    if (relay != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Exact "plugload relay" only, ignoring case, and it has no effect on PowerPack.
        /// </summary>
        [Category("Read Only")]
        public bool PlugloadRelay
        {
            get
            {
                if (DeviceType != null)
                {
                    var relay = DeviceType.Where(x => x.ToLower() == "plugload relay").FirstOrDefault();
                    if (relay != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Exact "relay" only. The same entry also makes PowerPack true.
        /// </summary>
        [Category("Read Only")]
        public bool Relay
        {
            get
            {
                if (DeviceType != null)
                {
                    var relay = DeviceType.Where(x => x.ToLower() == "relay").FirstOrDefault();
                    if (relay != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// An occupancy mode is enough on its own; otherwise any device type containing "sensor"
        /// counts.
        /// </summary>
        [Category("Read Only")]
        public bool Sensor
        {
            get
            {
                if (OccupancyMode != OccupancySensorMode.NotSet)
                    return true;
                if(DeviceType != null)
                {
                    foreach(var devicType in DeviceType)
                    {
                        if (devicType.ToLower().Contains("sensor"))
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Computed on each read; OnOffSwitch and DeviceTypeDisplay both depend on it.
        /// </summary>
        [Category("Read Only")]
        public bool PowerPack
        {
            get {return IsPowerPackBasedOnCharacteristics(); }
        }

        /// <summary>
        /// Two routes give true: an explicit power pack or bare relay entry, or an exact "dimming
        /// switch" with no other switch entry whose ratings reach a threshold. Everything else,
        /// including a null DeviceType, gives false.
        /// </summary>
        private bool IsPowerPackBasedOnCharacteristics()
        {
            if (DeviceType != null)
            {
                // First check for explicit power pack or relay
                var powerDevice = DeviceType.Where(x =>
                    x.ToLower().Contains("power pack") ||
                    x.ToLower().Contains("powerpack") ||
                    x.ToLower() == "relay").FirstOrDefault();

                if (powerDevice != null)
                    return true;

                // Then check for implicit power pack characteristics on dimming switch
                var dimmingSwitch = DeviceType.Where(x => x.ToLower() == "dimming switch").FirstOrDefault();
                if (dimmingSwitch != null)
                {
                    // True only when every entry containing "switch" is exactly "dimming switch".
                    bool hasOnlyDimming = !DeviceType.Any(x =>
                        // Any other switch (e.g. Scene Switch) keeps it from being a power pack
                        x.ToLower().Contains("switch") && x.ToLower() != "dimming switch");

                    if (hasOnlyDimming)
                    {
                        // Example: ["Dimming Switch"] with 10 A, one load and VoltageRatingMax 277
                        // returns true on the voltage test alone; at 120 V it falls through to
                        // false, and DimmerSwitch reports it instead.
                        if (MaxCurrent >= 15 ||
                            QuanityLoadsControlled > 1 ||
                            VoltageRatingMax >= 277)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each entry from the comma list to at most one DimmingType; entries that match
        /// nothing are dropped and duplicates are kept.
        /// </summary>
        private List<DimmingType> ParseDimming(string s)
        {
            var dims = new List<DimmingType>();

            var ss = StringHelper.CommaDelimitedToList(s);

            foreach(var i in ss)
            {
                // The first match wins, so "Electronic Low Voltage" becomes Electronic and a
                // "Magnetic" entry is never read as a wire count.
                if(i.ToLower().Contains("magnetic"))
                {
                    dims.Add(DimmingType.Magnetic);
                }
                else if (i.ToLower().Contains("electronic"))
                {
                    dims.Add(DimmingType.Electronic);
                }
                else if (i.ToLower().Contains("3") || i.ToLower().Contains("three"))
                {
                    dims.Add(DimmingType.ThreeWire);
                }
                else if (i.ToLower().Contains("2") || i.ToLower().Contains("two"))
                {
                    // An entry is only tested for "2" or "two" after the "3"/"three" test fails,
                    // so an entry containing both becomes ThreeWire.
                    dims.Add(DimmingType.TwoWire);
                }
                else if (i.ToLower().Contains("0-10"))
                {
                    // Reached only when no earlier test matched; "0-10V" contains neither "2" nor
                    // "3", so it arrives here as ZeroToTen.
                    dims.Add(DimmingType.ZeroToTen);
                }
            }

            return dims;
        }

        /// <summary>
        /// Maps each comma-list entry to at most one Protocols value, testing in a fixed order
        /// where the first match wins; unmatched entries are skipped.
        /// </summary>
        private List<Protocols> ParseProtocol(string s)
        {
            var dims = new List<Protocols>();

            var ss = StringHelper.CommaDelimitedToList(s);

            foreach (var i in ss)
            {
                // An nLight entry must also name "wired" or "air"; a bare "nLight" entry falls
                // through the later tests.
                if(i.ToLower().Contains("nlight") && i.ToLower().Contains("wired"))
                {
                    dims.Add(Protocols.nLightWired);
                }
                else if (i.ToLower().Contains("nlight") && i.ToLower().Contains("air"))
                {
                    dims.Add(Protocols.nLightAir);
                }
                else if (i.ToLower().Contains("dry"))
                {
                    dims.Add(Protocols.DryContact);
                }
                else if (i.ToLower().Contains("rs232"))
                {
                    dims.Add(Protocols.RS232);
                }
                else if (i.ToLower().Contains("rs485"))
                {
                    dims.Add(Protocols.RS485);
                }
                else if (i.ToLower().Contains("10"))
                {
                    // Any entry containing "10" stops here, before the BACnet and Ethernet tests
                    // are reached.
                    dims.Add(Protocols.ZeroToTen);
                }
                else if (i.ToLower().Contains("bacnet"))
                {
                    // Within BACnet, "ip" selects BACnetIP; anything else, for example "BACnet
                    // MS/TP", becomes BACnetMSTP.
                    if(i.ToLower().Contains("ip"))
                        dims.Add(Protocols.BACnetIP);
                    else
                        dims.Add(Protocols.BACnetMSTP);
                }
                else if (i.ToLower().Contains("ethernet"))
                {
                    dims.Add(Protocols.Ethernet);
                }
            }

            return dims;
        }

        /// <summary>
        /// Maps comma-list entries to photocell kinds in order: dimming, inhibit, dual zone, then
        /// on/off. Only the first matching kind is kept for each entry.
        /// </summary>
        private List<PhotocellTechnology> ParsePhotocellTechnology(string s)
        {
            var dims = new List<PhotocellTechnology>();

            var ss = StringHelper.CommaDelimitedToList(s);

            foreach(var i in ss)
            {
                if (i.ToLower().Contains("dimming"))
                {
                    dims.Add(PhotocellTechnology.Dimming);
                }
                else if (i.ToLower().Contains("inhibit"))
                {
                    dims.Add(PhotocellTechnology.Inhibit);
                }
                else if (i.ToLower().Contains("dual"))
                {
                    dims.Add(PhotocellTechnology.DualZone);
                }
                else if ((i.ToLower().Contains("on") && !i.ToLower().Contains("none")) || i.ToLower().Contains("off"))
                {
                    // Reached for an entry containing "on" but not "none", or containing "off";
                    // "None" adds nothing, and an entry already matched as dual zone never gets
                    // here.
                    dims.Add(PhotocellTechnology.OnOff);
                }
            }

            return dims;
        }

        /// <summary>
        /// Leaves every property at its default; callers fill it through the setters.
        /// </summary>
        public SOOProperties()
        {

        }

        /// <summary>
        /// A null or empty array gives the same state as the parameterless constructor. Otherwise
        /// the items are applied in array order, so a later item for a list or number field
        /// overwrites an earlier one, except the protocol lists, which append.
        /// </summary>
        public SOOProperties(attributetItem[] atts)
        {
            if (atts != null && atts.Length > 0)
            {
                foreach (var attribute in atts)
                {
                    // Any exception while applying one item is swallowed and the loop goes on to
                    // the next item. Assignments already made for that item, such as
                    // LoadVoltageRating under "Voltage Rating", are kept.
                    try
                    {
                        // Only the name is trimmed, and the case labels must match it exactly,
                        // including case.
                        var name = attribute.Name.Trim();
                        switch (name)
                        {
                            case "Control Device Type":
                                {
                                    DeviceType = StringHelper.CommaDelimitedToList(attribute.Value);
                                }
                                break;
                            case "Current Sinking Capability":
                                {
                                    CurrentSinkingCapability = StringHelper.IntFromDirtyString(attribute.Value);
                                }
                                break;
                            case "Dimming Protocol Compatibility":
                                {
                                    DimmingProtocols = ParseDimming(attribute.Value);
                                }
                                break;
                            case "Environment":
                                {
                                    Environmnet = StringHelper.CommaDelimitedToList(attribute.Value);
                                }
                                break;
                            case "Listings":
                                {
                                    Listings = StringHelper.CommaDelimitedToList(attribute.Value);
                                }
                                break;
                            case "Load Voltage Rating":
                                {
                                    LoadVoltageRating = StringHelper.CommaDelimitedToList(attribute.Value);
                                }
                                break;
                            case "Maximum Controlled Current":
                                {
                                    MaxCurrent = StringHelper.IntFromDirtyString(attribute.Value);
                                }
                                break;
                            case "Network Cable Type":
                                {
                                    NetworkCableType = StringHelper.CommaDelimitedToList(attribute.Value);
                                }
                                break;
                            case "Occupancy Sensor Mode of Operation":
                                {
                                    OccupancyMode = ParseOccupancyMode(attribute.Value);
                                    
                                }
                                break;
                            case "Occupancy Detection Method":
                                {
                                    //single PIR, dual technology

                                    if(attribute.Value.ToLower().Contains("pir") || attribute.Value.ToLower().Contains("single"))
                                    {
                                        DetectionType = OccupancyTechnology.PIR;
                                    }
                                    // Checked after the PIR test, so a value naming both, such as
                                    // "Single PIR, Dual Technology", ends as Dual.
                                    if(attribute.Value.ToLower().Contains("dual"))
                                    {
                                        DetectionType = OccupancyTechnology.Dual;
                                    }
                                }
                                break;
                            case "Photocell Type":
                                {
                                    PhotoSensing = ParsePhotocellTechnology(attribute.Value);
                                }
                                break;
                            case "Quantity of Loads Controlled":
                                {
                                    QuanityLoadsControlled = StringHelper.IntFromDirtyString(attribute.Value);
                                }
                                break;
                            case "Receiving Protocol":
                                {
                                    // Appending lets a device listed under several "Receiving
                                    // Protocol" items collect all of them.
                                    if (ReceivingProtocol != null && ReceivingProtocol.Count > 0)
                                        ReceivingProtocol.AddRange(ParseProtocol(attribute.Value));
                                    else
                                        ReceivingProtocol = ParseProtocol(attribute.Value);
                                }
                                break;
                            case "Sending Protocol":
                                {
                                    if(SendingProtocol != null && SendingProtocol.Count > 0)
                                        SendingProtocol.AddRange(ParseProtocol(attribute.Value));
                                    else
                                        SendingProtocol = ParseProtocol(attribute.Value);
                                }
                                break;
                            case "Time Schedule Capable":
                                {
                                    // Any value containing "yes", ignoring case, counts as
                                    // capable; anything else gives false.
                                    TimeScheduleCapable = attribute.Value.ToLower().Contains("yes");
                                }
                                break;
                            case "Voltage Rating":
                                {
                                    // Raw entries are kept as text here, while the numbers derived
                                    // below go into VoltageRatingMin and VoltageRatingMax.
                                    LoadVoltageRating = StringHelper.CommaDelimitedToList(attribute.Value);
                                    
                                    List<int> vals = new List<int>();

                                    // The whole value must yield a positive number first;
                                    // otherwise Min and Max keep their earlier values.
                                    if (StringHelper.IntFromDirtyString(attribute.Value) > 0)
                                    {
                                        // Each comma piece is read separately; if the pieces yield
                                        // 120 and 277, Min becomes 120 and Max 277. A piece that
                                        // yields 0 would make Min 0.
                                        var ss = attribute.Value.Split(',');

                                        foreach (var s in ss)
                                        {
                                            vals.Add(StringHelper.IntFromDirtyString(s));
                                        }

                                        VoltageRatingMin = vals.Min();
                                        VoltageRatingMax = vals.Max();
                                    }
                                }
                                break;
                            case "Default Timeout Period":
                                {
                                    // Example: a value that yields 15 is stored as 900.
                                    DefaultTimeOutSeconds = StringHelper.IntFromDirtyString(attribute.Value) * 60;
                                }
                                break;
                            // These three names are recognised but nothing is stored for them,
                            // exactly like any unknown name under default.
                            case "Motion Sensing Distance":
                                break;
                            case "Mounting Height":
                                break;
                            case "Mounting Type":
                                break;

                            default:
                                break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the mode of the first entry that matches any branch, so entry order matters; no
        /// matching entry gives NotSet.
        /// </summary>
        private OccupancySensorMode ParseOccupancyMode(string s)
        {
            var ss = StringHelper.CommaDelimitedToList(s);
            foreach(var t in ss)
            {
                // An entry marked "(default)" is read only if no earlier entry matched. For "Auto
                // On, Vacancy (default)" the first entry already returns AutoOn.
                if(t.ToLower().Contains("(default)"))
                {
                    // A default entry starting with "vacancy" always maps to Vacancy, even
                    // "Vacancy Only (default)"; only unmarked entries can produce VacancyManualOn.
                    if(t.ToLower().StartsWith("vacancy"))
                    {
                        return OccupancySensorMode.Vacancy;
                    }
                    else if(t.ToLower().Contains("50"))
                    {
                        return OccupancySensorMode.AutoPartial50;
                    }
                    else if (t.ToLower().Contains("70"))
                    {
                        return OccupancySensorMode.AutoPartial70;
                    }
                    else
                    {
                        // A default-marked entry that is neither vacancy nor 50/70 partial is
                        // treated as AutoOn.
                        return OccupancySensorMode.AutoOn;
                    }

                }
                else if (t.ToLower().Contains("auto on") || t.ToLower().Contains("autoon") || t.ToLower().Contains("auto partial"))
                {
                    // "auto partial" without 50 or 70 falls to AutoOn, as does any plain auto-on
                    // entry.
                    if(t.ToLower().Contains("50"))
                    {
                        return OccupancySensorMode.AutoPartial50;
                    }
                    else if(t.ToLower().Contains("70"))
                    {
                        return OccupancySensorMode.AutoPartial70;
                    }
                    else
                    {
                        return OccupancySensorMode.AutoOn;
                    }

                }
                else if(t.ToLower().Contains("vacancy"))
                {
                    // An unmarked entry with "vacancy" and "only" gives VacancyManualOn; otherwise
                    // Vacancy.
                    if(t.ToLower().Contains("only"))
                    {
                        return OccupancySensorMode.VacancyManualOn;
                    }
                    else
                    {
                        return OccupancySensorMode.Vacancy;
                    }
                }
            }

            return OccupancySensorMode.NotSet;
        }

        /// <summary>
        /// Returns a copy whose list properties are new lists with the same elements, so adding to
        /// or removing from a list on either object leaves the other unchanged.
        /// </summary>
        public SOOProperties DeepCopy()
        {
            // MemberwiseClone copies the numbers, enums and booleans; on its own the copy would
            // share every list with the original.
            var t = (SOOProperties)MemberwiseClone();

            // Each list is rebuilt, and a null list stays null. The strings inside are shared,
            // which is harmless because strings are immutable.
            t.Listings = Listings == null ? null : new List<string>(Listings.ToArray());
            t.Environmnet = Environmnet == null ? null : new List<string>(Environmnet.ToArray());
            t.DeviceType = DeviceType == null ? null : new List<string>(DeviceType.ToArray());
            t.EmergencyType = EmergencyType == null ? null : new List<EmergencyTechnology>(EmergencyType.ToArray());
            t.DimmingProtocols = DimmingProtocols == null ? null : new List<DimmingType>(DimmingProtocols.ToArray());
            t.PhotoSensing = PhotoSensing == null ? null : new List<PhotocellTechnology>(PhotoSensing.ToArray());
            t.ReceivingProtocol = ReceivingProtocol == null ? null : new List<Protocols>(ReceivingProtocol.ToArray());
            t.SendingProtocol = SendingProtocol == null ? null : new List<Protocols>(SendingProtocol.ToArray());
            t.NetworkCableType = NetworkCableType == null ? null : new List<string>(NetworkCableType.ToArray());
            t.LoadVoltageRating = LoadVoltageRating == null ? null : new List<string>(LoadVoltageRating.ToArray());
            t.MaxPower = MaxPower == null ? null : new List<string>(MaxPower.ToArray());

            return t;
        }

        /// <summary>
        /// Shows a string list as its entries joined by "," with no spaces, for example "UL924,High
        /// Humidity". Only conversion to another type is overridden.
        /// </summary>
        public class StringListTypeConverter : TypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (value is List<string> )
                {
                    return String.Join(",", (value as List<string>).Select(x => x).ToArray());
                }
                // Anything that is not a List<string>, including null, goes to the base
                // TypeConverter.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        /// <summary>
        /// Shows the supported enum lists as their member names joined by ",", for example [RS232,
        /// DryContact] as "RS232,DryContact". Each list type has its own branch, since a
        /// List&lt;Protocols&gt; is not a List of another enum type.
        /// </summary>
        public class EnumListTypeConverter : TypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (value is List<Protocols>)
                {
                    string s = "";
                    foreach (var item in (value as List<Protocols>))
                    {
                        // The comma goes before every item except the first, so an empty list
                        // becomes "".
                        if (s.Length > 0)
                            s += ",";

                        s += item.ToString();
                    }

                    return s;
                }

                if (value is List<OccupancyTechnology>)
                {
                    string s = "";
                    foreach (var item in (value as List<OccupancyTechnology>))
                    {
                        if (s.Length > 0)
                            s += ",";

                        s += item.ToString();
                    }

                    return s;
                }

                if (value is List<DimmingType>)
                {
                    string s = "";
                    foreach (var item in (value as List<DimmingType>))
                    {
                        if (s.Length > 0)
                            s += ",";

                        s += item.ToString();
                    }

                    return s;
                }

                if (value is List<EmergencyTechnology>)
                {
                    string s = "";
                    foreach (var item in (value as List<EmergencyTechnology>))
                    {
                        if (s.Length > 0)
                            s += ",";

                        s += item.ToString();
                    }

                    return s;
                }

                if (value is List<PhotocellTechnology>)
                {
                    string s = "";
                    foreach (var item in (value as List<PhotocellTechnology>))
                    {
                        if (s.Length > 0)
                            s += ",";

                        s += item.ToString();
                    }

                    return s;
                }


                // List types not handled above, and all other values, fall through to the base
                // conversion.
                return base.ConvertTo(context, culture, value, destinationType);
            }

        }

        /// <summary>
        /// NotSet is the zero value, but ParseDimming never adds it; a list holds only the kinds it
        /// recognised.
        /// </summary>
        public enum DimmingType
        {
            NotSet,
            ZeroToTen,
            TwoWire,
            ThreeWire,
            Electronic,
            Magnetic
        }

        /// <summary>
        /// Every member other than NotSet counts toward UL924.
        /// </summary>
        public enum EmergencyTechnology
        {
            NotSet,
            NormallyClosed,
            BusPowerSensing,
            VoltageSensing,
            Shunt
        }

        /// <summary>
        /// NotSet is the default, so Sensor reads false for a new object until a mode is parsed or
        /// assigned.
        /// </summary>
        public enum OccupancySensorMode
        {
            NotSet,
            AutoOn,
            Vacancy,
            AutoPartial50,
            AutoPartial70,
            VacancyManualOn
        }

        /// <summary>
        /// Set by the "Occupancy Detection Method" item; Dual takes priority over PIR when both
        /// keywords appear.
        /// </summary>
        public enum OccupancyTechnology
        {
            NotSet,
            PIR,
            Dual
        }

        /// <summary>
        /// NotSet is the zero value returned by FirstOrDefault when no OnOff entry exists, which
        /// the photocell properties rely on.
        /// </summary>
        public enum PhotocellTechnology
        {
            NotSet,
            OnOff,
            Dimming,
            Inhibit,
            DualZone
        }

        /// <summary>
        /// ZeroToTen here is separate from DimmingType.ZeroToTen; ParseProtocol assigns it to any
        /// protocol entry containing "10".
        /// </summary>
        public enum Protocols
        {
            NotSet,
            nLightWired,
            nLightAir,
            ZeroToTen,
            RS232,
            RS485,
            DryContact,
            BACnetIP,
            BACnetMSTP,
            Ethernet
        }

    }
}
