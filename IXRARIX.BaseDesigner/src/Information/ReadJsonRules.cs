/*
 * Loads the rule tables that drive product behavior from JSON, text and spreadsheet files in the
 * project's common products folder, keeps them in public fields, and answers lookups against them.
 * ReadAllRules fills every table in a fixed order. Several readers catch errors and leave a null
 * or empty table, while others let a missing file throw out to the caller. Lookup methods for
 * wires, labels, swaps, colors and power packs read these fields, and a few reload their table
 * when it is null. Matching is done on lowercased text, so readers lowercase rule strings at load
 * and lookups lowercase the catalog before comparing. User smart-connect rules, user smart-room
 * types and category colors can be written back to the same folder.
 */
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.ProductLogicFactory;
using IXRARIX.SharedData.Data;
using IXRARIX.SharedData.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.BaseDesigner.Information
{
    using Project = IXRARIX.Project;
    using BuspowerRule = IXRARIX.SharedData.Data.BuspowerRule;
    using ConnectivityProperties = IXRARIX.BaseDesigner.Products.ConnectivityProperties;
    /// <summary>
    /// Every table is a public field that other designer code reads directly. A field stays null
    /// until its reader runs, and some readers set it to null or to an empty list on failure, so
    /// callers check it before use.
    /// </summary>
    public class ReadJsonRules
    {
        #region rules and tables
        /// <summary>
        /// DetermineConnectivityProperties returns null without touching the product while this is
        /// null.
        /// </summary>
        public IConnectivity connectivity;
        /// <summary>
        /// Used by GetRule and the bus-power Determine methods without a null check, so
        /// ReadJsonBusPowerRules must have run first.
        /// </summary>
        public IBusPowerRules powerRules;
        public IProductTypeRules productTypeRules;
        public IMountingHeightRules mountingHeightRules;
        /// <summary>
        /// Shipped smart-connect rows. GetSmartConnectWire searches them ahead of the user rows.
        /// </summary>
        public List<SmartConnectRow> smartConnectDefaultRules;
        /// <summary>
        /// User rows added by AddUserSmartConnectRule with int.MaxValue priority and saved back to
        /// the user file.
        /// </summary>
        public List<SmartConnectRow> smartConnectUserDefaultRules;
        public List<SmartConnectForbiddenRow> smartConnectForbiddenDefaultRules;
        /// <summary>
        /// Default smart rooms merged with user rooms that repeat no default, then pruned to usable
        /// entries by ReadJsonSmartRooms.
        /// </summary>
        public List<SmartRoomData> smartRoomTypes;
        public List<SmartRoom2Data> smartRoom2Types;
        public List<SmartRoom2Products> smartRoom2Products;
        /// <summary>
        /// User smart rooms as read from file. Unlike smartRoomTypes this list is not pruned, and
        /// SaveSmartRoomUserTypes writes it back.
        /// </summary>
        public List<SmartRoomData> smartRoomUserTypes;
        public List<smartRoom2PowerPack> smartRoom2PowerPacks;
        public List<PlaceOrientRow> placeOrientRules;
        public List<ProductCategoryColorRow> productCategoryColors;
        public List<ProdLabelRule> prodLabelRules;
        /// <summary>
        /// Keyed by each entry's Item1. Lookups are case-sensitive and a repeated key keeps the
        /// last value read.
        /// </summary>
        public Dictionary<string, string> recommendedDefaults;
        /// <summary>
        /// One table per file in the Modulus folder, keyed by file name without extension.
        /// </summary>
        public Dictionary<string, DataTable> modulusSeriesTables;
        /// <summary>
        /// Catalog swap tables. Each is null when its file is missing, unreadable or empty.
        /// </summary>
        public List<ProdSwapRule> nWireToAirBatRules;
        public List<ProdSwapRule> nWireToAirLineRules;
        public List<ProdSwapRule> nAirToWiredRules;
        public List<ProdSwapRule> nAirToWiredDayRules;
        public List<ProdSwapRule> nAirToWiredLTRules;
        public List<ProdSwapRule> nAirToWiredDayLTRules;
        public List<ColorOptionRule> colorOptionRules;
        /// <summary>
        /// Union of ColorOptions across colorOptionRules, used by RemoveColorCode and
        /// GetCatalogWithoutColorOption.
        /// </summary>
        public HashSet<string> possibleColorOptions;
        /// <summary>
        /// Lowercased catalogs with any color code removed, the same form IsDesignSelect builds
        /// before it tests membership.
        /// </summary>
        public HashSet<string> designSelectCatalogs;

        /// <summary>
        /// One serializer shared by every ReadNoteJSON call.
        /// </summary>
        static JsonSerializer JsonSerializer { get; } = new JsonSerializer();

        #endregion

        #region filenames
        /// <summary>
        /// File names are joined to jsonLocation when read or saved, except copyPasteDataFilename,
        /// which goes under CommonApplicationPath. smartRoom2TypesDir names a subfolder whose .json
        /// files are all read.
        /// </summary>
        public static string connectivityFilename = "connectivity.json";
        public static string busPowerFilename = "busPower.json";
        public static string frescoBusPowerFilename = "frescoBusPower.json";
        public static string nLightAirBusPowerFilename = "nLightAirBusPower.json";
        public static string mountingHeightFilename = "mountingheight.json";
        public static string placeOrientFilename = "placeorient.json";
        public static string smartConnectDefaultsFilename = "smartConnectDefaults.json";
        public static string smartConnectUserDefaultsFilename = "smartConnectUserDefaults.json";
        public static string smartConnectForbiddenDefaultsFilename = "smartConnectForbiddenDefaults.json";
        public static string smartRoomDefaultsFilename = "smartRoomDefaults.json";
        public static string smartRoomUserFilename = "smartRoomUser.json";
        public static string productCategoryColorsFilename = "productCategoryColors.json";
        public static string smartRoom2TypesDir = "SmartRoom2Codes\\";
        public static string smartRoom2ProductsFilename = "smartRoom2Products.json";
        public static string smartRoom2PowerPacksFilename = "smartRoom2PowerPacks.json";
        public static string prodTypeRulesFilename = "prodTypeRules.json";
        public static string prodLabelRulesFilename = "prodLabelRules.json";
        public static string recommendedDefaultsFilename = "recommendedDefaults.json";
        public static string copyPasteDataFilename = "vcCopyPaste.json";
        public static string nWireToAirBatRulesFilename = "nAirBatProdSwap.json";
        public static string nWireToAirLineRulesFilename = "nAirLineProdSwap.json";
        public static string nAirToWiredRulesFilename = "nWiredProdSwap.json";
        public static string nAirToWiredDayRulesFilename = "nWiredDayProdSwap.json";
        public static string nAirToWiredLTRulesFilename = "nWiredLTProdSwap.json";
        public static string nAirToWiredDayLTRulesFilename = "nWiredDayLTProdSwap.json";
        public static string colorOptionRulesFilename = "colorOptions.json";
        public static string designSelectFilename = "DesignSelect.txt";
        #endregion

        #region rule classes
        /// <summary>
        /// Row used by DeterminePlaceOrientProperties. StartsWith must be non-empty for the row to
        /// be considered. The other two tests are optional and are compared case-sensitively
        /// against the lowercased catalog.
        /// </summary>
        public class PlaceOrientRow
        {
            public string StartsWith { get; set; }
            public string AndContains { get; set; }
            public string AndNotContain { get; set; }
            public bool PlaceOrient { get; set; }
        }

        /// <summary>
        /// Match criteria for a product pair. Blank fields are ignored, so a row with every P1
        /// field blank accepts any first product. Catalog tests and the manufacturer equality test
        /// compare lowercased text.
        /// </summary>
        public class BaseSmartConnectRow
        {
            public string P1_CatEquals { get; set; }
            public string P1_CatStartsWith { get; set; }
            public string P1_CatContains { get; set; }
            public string P1_CatNotContains { get; set; }
            public string P1_Manufacturer { get; set; }
            public string P2_CatEquals { get; set; }
            public string P2_CatStartsWith { get; set; }
            public string P2_CatContains { get; set; }
            public string P2_CatNotContains { get; set; }
            public string P2_Manufacturer { get; set; }
        }
        /// <summary>
        /// GetSmartConnectWire returns DefaultWireType from the highest-priority matching row. On
        /// equal priority the row met first stays.
        /// </summary>
        public class SmartConnectRow : ReadJsonRules.BaseSmartConnectRow
        {
            public string DefaultWireType { get; set; }
            public int Priority { get; set; }
        }

        /// <summary>
        /// With WireTypes null the ban covers every wire type. Otherwise it covers only the listed
        /// types, compared ignoring case.
        /// </summary>
        public class SmartConnectForbiddenRow : BaseSmartConnectRow
        {
            public List<string> WireTypes { get; set; }
        }

        /// <summary>
        /// One room-type entry read from the SmartRoom2Codes folder. Entries missing CodeType,
        /// RoomType or ConfigValues are dropped at load.
        /// </summary>
        public class SmartRoom2Data
        {
            public string CodeType { get; set; }
            public string RoomType { get; set; }
            public Dictionary<string, string> ConfigValues;

            /// <summary>
            /// Creates a configuration in mngr named after RoomType and fills its cells from
            /// ConfigValues. The name is RoomType lowercased, with " 2", " 3" and so on appended
            /// until unused. If "office" and "office 2" exist, RoomType "Office" gives "office 3".
            /// Returns null when the manager creates nothing.
            /// </summary>
            public SOO2Configuration ConvertToConfig(SOO2DataManager mngr)
            {
                string setName = RoomType.ToLowerInvariant();
                int i = 2;
                var configNames = mngr.GetAllConfigurationNames();
                while (configNames.Contains(setName))
                {
                    setName = (RoomType + " " + i.ToString()).ToLowerInvariant();
                    i++;
                }
                var config = mngr.CreateConfiguration(setName);
                if (config == null) return null;
                // The display text keeps RoomType's original casing while the configuration name
                // is lowercased.
                config.displayText = RoomType;
                if (ConfigValues != null)
                {
                    foreach (var keyValPair in ConfigValues)
                    {
                        // Keys that name no column are skipped.
                        SOO2Column col = mngr.GetColumn(keyValPair.Key);
                        if (col != null)
                        {
                            // Each stored string is converted to the column's type. A value that
                            // fails to parse, or a column of any type not listed, leaves val null,
                            // so that cell is not set and keeps whatever the new configuration
                            // holds.
                            Type colType = col.columnType;
                            object val = null;
                            if (colType == typeof(string))
                                val = keyValPair.Value;
                            else if (colType == typeof(int))
                            {
                                int valTmp = 0;
                                if (int.TryParse(keyValPair.Value, out valTmp))
                                    val = valTmp;
                            }
                            else if (colType == typeof(double))
                            {
                                double valTmp = 0.0;
                                if (double.TryParse(keyValPair.Value, out valTmp))
                                    val = valTmp;
                            }
                            else if (colType == typeof(bool))
                            {
                                bool valTmp = false;
                                if (bool.TryParse(keyValPair.Value, out valTmp))
                                    val = valTmp;
                            }
                            else if (colType == typeof(SOO2DataManager.TimeOfDayEntry))
                            {
                                val = SOO2DataManager.TimeOfDayEntry.FromString(keyValPair.Value);
                            }
                            if (val != null)
                                config.SetCellValue(keyValPair.Key, val);
                        }
                    }
                }
                return config;
            }
        }

        /// <summary>
        /// Entries missing Panel, Solution or Catalog are dropped at load. The rest get an empty
        /// Description and empty required lists in place of null.
        /// </summary>
        public class SmartRoom2Products
        {
            public string Panel;
            public string Solution;
            public string Catalog;
            public string Description;
            public List<string> RequiredTrue;
            public List<string> RequiredFalse;
        }

        /// <summary>
        /// MaxRoomSize and MinRoomSize start at -1 and keep that value when the JSON omits them.
        /// </summary>
        public class SmartRoomData
        {
            public string CodeType;
            public string FamilyType;
            public string DimmingType;
            public string RoomType;
            public List<SmartRoomDataNode> Nodes;
            public int MaxRoomSize = -1;
            public int MinRoomSize = -1;
        }
        public class SmartRoomDataNode
        {
            public string Catalog;
            public string WireType;
        }

        /// <summary>
        /// Entry chosen by GetPowerPack. Solution, Dimming and Emergency must equal the request,
        /// and the remaining flags decide between an exact match and a fallback.
        /// </summary>
        public class smartRoom2PowerPack
        {
            public string Solution;
            public string Dimming;
            public bool Emergency;
            public bool VacancyMode;
            public bool PA50;
            public bool PA70;
            public bool LT;
            public string Catalog;
            public string AdditionalCatalog;
        }

        /// <summary>
        /// Case-sensitive test on one string. Null members are skipped and every non-null member
        /// must hold.
        /// </summary>
        public class StringRule
        {
            public string StartsWith;
            public List<string> Contains;
            public List<string> DoesNotContain;

            /// <summary>
            /// Returns false for null input. Otherwise the string must start with StartsWith,
            /// contain every Contains entry and contain no DoesNotContain entry. With StartsWith
            /// "ab", Contains ["12"] and DoesNotContain ["x"], "ab-12" passes and "ab-12x" fails.
            /// Rules loaded through ValidateStringRule are lowercased, so callers pass lowercased
            /// text.
            /// </summary>
            public bool MeetsRule(string str)
            {
                if (str == null)
                    return false;
                if (this.StartsWith != null)
                {
                    if (!str.StartsWith(this.StartsWith))
                        return false;
                }
                if (this.Contains != null)
                {
                    foreach (var allowed in this.Contains)
                    {
                        if (!str.Contains(allowed))
                            return false;
                    }
                }
                if (this.DoesNotContain != null)
                {
                    foreach (var notAllowed in this.DoesNotContain)
                    {
                        if (str.Contains(notAllowed))
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// CatalogRules select the products to swap, and any one matching rule is enough.
        /// NewCatalogs are upper-cased at load with blank entries removed.
        /// </summary>
        public class ProdSwapRule
        {
            public List<StringRule> CatalogRules;
            public List<string> NewCatalogs;
        }

        /// <summary>
        /// GetProdLabel returns Label when one catalog rule and one manufacturer rule match. A null
        /// list adds no condition.
        /// </summary>
        public class ProdLabelRule
        {
            public string Label;
            public List<StringRule> CatalogRules;
            public List<StringRule> ManufaturerRules;
        }
        #endregion

        #region reading & initialization functions
        /// <summary>
        /// Deserializes the JSON array at filepath into a list and throws when the file does not
        /// exist. Parse errors propagate to the caller. A file whose content is null gives a null
        /// list, which callers check.
        /// </summary>
        public static List<T> ReadNoteJSON<T>(string filepath)
        {
            if(File.Exists(filepath) == true)
            {
                using (StreamReader sr = new StreamReader(filepath))
                {
                    using (JsonTextReader reader = new JsonTextReader(sr))
                    {
                        return JsonSerializer.Deserialize<List<T>>(reader);
                    }
                }
            }
            throw new Exception("Rule look up file missing: " + filepath);
        }

        /// <summary>
        /// Reloads every table. ReadDesignSelectCatalogs must follow ReadColorOptionRules because
        /// it strips color codes using possibleColorOptions. A missing recommended-defaults,
        /// color-option or design-select file, or a missing Modulus folder, throws and stops the
        /// sequence, leaving later tables unread.
        /// </summary>
        public void ReadAllRules()
        {
            ReadJsonConnectivityRules();
            ReadJsonBusPowerRules();
            ReadJsonMountingHeightRules();
            ReadJsonPlaceOrientRules();
            ReadSmartConnectDefaultRules();
            ReadSmartConnectUserDefaultRules();
            ReadSmartConnectForbiddenDefaultRules();
            ReadJsonSmartRooms();
            ReadJsonSmartRooms2();
            ReadJsonProductCategoryColors();
            ReadProductTypeRules();
            ReadProductLabelRules();
            ReadRecommendedDefaults();
            ReadProductSwapRules();
            ReadModulusSeriesTables();
            ReadColorOptionRules();
            ReadDesignSelectCatalogs();
        }

        /// <summary>
        /// False when jsonLocation or the name is empty or the joined path does not exist. Optional
        /// files are checked here first so they are skipped instead of making ReadNoteJSON throw.
        /// </summary>
        private bool ReferenceFileExists(string filename)
        {
            if (string.IsNullOrEmpty(this.jsonLocation) == true
                || string.IsNullOrEmpty(filename) == true
                || File.Exists(Path.Combine(this.jsonLocation, filename)) == false)
                return false;
            return true;
        }

        public void ReadJsonConnectivityRules()
        {
            connectivity = Factory.CreateConnectivity(this.jsonLocation);
        }

        public void ReadJsonBusPowerRules()
        {
            powerRules = Factory.CreateBusPowerRules(this.jsonLocation);
        }

        public void ReadJsonMountingHeightRules()
        {
            mountingHeightRules = Factory.CreateMountingHeightRules(this.jsonLocation);
        }

        public void ReadJsonPlaceOrientRules()
        {
            // When the file is absent the field keeps its previous value, which is null on first
            // load.
            if (this.ReferenceFileExists(placeOrientFilename) == true)
                this.placeOrientRules = ReadNoteJSON<PlaceOrientRow>(Path.Combine(this.jsonLocation, placeOrientFilename));
        }

        /// <summary>
        /// Builds smartRoomTypes from the default file, merges in user entries that do not repeat a
        /// default, then removes entries that cannot describe a room.
        /// </summary>
        public void ReadJsonSmartRooms()
        {
            try
            {
                // A missing default file leaves smartRoomTypes as it was, and a read error sets it
                // to null. With no defaults the method returns before the user file is read.
                if (this.ReferenceFileExists(smartRoomDefaultsFilename) == true)
                    this.smartRoomTypes = ReadNoteJSON<SmartRoomData>(Path.Combine(this.jsonLocation, smartRoomDefaultsFilename));
            }
            catch
            {
                this.smartRoomTypes = null;
            }
            if (this.smartRoomTypes == null)
                return;
            try
            {
                if (this.ReferenceFileExists(smartRoomUserFilename) == true)
                    this.smartRoomUserTypes = ReadNoteJSON<SmartRoomData>(Path.Combine(this.jsonLocation, smartRoomUserFilename));
                if (smartRoomUserTypes != null)
                {
                    foreach (var item in smartRoomUserTypes)
                    {
                        if (item != null)
                        {
                            // An entry counts as a duplicate when RoomType, CodeType, FamilyType
                            // and DimmingType all equal a default's, compared case-sensitively.
                            // Duplicates are not added, so the default wins. Added entries are the
                            // same objects held in smartRoomUserTypes.
                            bool exists = false;
                            foreach (var exItem in smartRoomTypes)
                                if (exItem != null && item.RoomType == exItem.RoomType && item.CodeType == exItem.CodeType
                                    && item.FamilyType == exItem.FamilyType && item.DimmingType == exItem.DimmingType)
                                {
                                    exists = true;
                                    break;
                                }
                            if (!exists)
                                smartRoomTypes.Add(item);
                        }
                    }
                }
            }
            catch { }

            // Runs backwards so RemoveAt does not shift entries still to be visited. It removes
            // null entries, entries without Nodes, CodeType or RoomType, entries with no nodes or
            // with CodeType "not specified" in any case, and entries with a null node or a node
            // lacking a catalog. User entries removed here remain in smartRoomUserTypes.
            for (int i = this.smartRoomTypes.Count - 1; i >= 0; i--)
            {
                if (this.smartRoomTypes[i] == null)
                    this.smartRoomTypes.RemoveAt(i);
                else if (this.smartRoomTypes[i].Nodes == null
                    || string.IsNullOrWhiteSpace(this.smartRoomTypes[i].CodeType) == true
                    || string.IsNullOrWhiteSpace(this.smartRoomTypes[i].RoomType) == true)
                {
                    this.smartRoomTypes.RemoveAt(i);
                }
                else if(this.smartRoomTypes[i].Nodes.Count <= 0 || this.smartRoomTypes[i].CodeType.ToLower() == "not specified")
                    this.smartRoomTypes.RemoveAt(i);
                else
                {
                    bool badEntry = false;
                    for (int j = this.smartRoomTypes[i].Nodes.Count - 1; j >= 0; j--)
                    {
                        if (this.smartRoomTypes[i].Nodes[j] == null)
                        {
                            badEntry = true;
                            break;
                        }
                        else if (string.IsNullOrWhiteSpace(this.smartRoomTypes[i].Nodes[j].Catalog) == true)
                        {
                            badEntry = true;
                            break;
                        }
                    }
                    if (badEntry == true)
                        this.smartRoomTypes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Loads the three tables for room-type codes, products and power packs. Each falls back to
        /// null on its own, without affecting the others.
        /// </summary>
        public void ReadJsonSmartRooms2()
        {
            //Read in the individual room type files
            try
            {
                // When the folder does not exist, smartRoom2Types keeps its previous value.
                string smartRoomCodesPath = Path.Combine(this.jsonLocation, smartRoom2TypesDir);
                if (Directory.Exists(smartRoomCodesPath) == true)
                {
                    this.smartRoom2Types = new List<SmartRoom2Data>();
                    DirectoryInfo dirInfo = new DirectoryInfo(smartRoomCodesPath);
                    // Each .json file is appended in turn. One unreadable file throws into the
                    // catch and discards the whole list, and a folder yielding no entries also
                    // leaves null.
                    foreach (FileInfo fi in dirInfo.GetFiles())
                    {
                        if (fi.Extension.ToLowerInvariant() == ".json")
                            this.smartRoom2Types.AddRange(ReadNoteJSON<SmartRoom2Data>(fi.FullName));
                    }
                    if (this.smartRoom2Types.Count <= 0)
                        this.smartRoom2Types = null;
                }
            }
            catch
            {
                this.smartRoom2Types = null;
            }
            if (this.smartRoom2Types != null)
            {
                for (int i = this.smartRoom2Types.Count - 1; i >= 0; i--)
                {
                    if (this.smartRoom2Types[i] == null)
                        this.smartRoom2Types.RemoveAt(i);
                    else if (string.IsNullOrWhiteSpace(this.smartRoom2Types[i].CodeType) || string.IsNullOrWhiteSpace(this.smartRoom2Types[i].RoomType)
                        || this.smartRoom2Types[i].ConfigValues == null)
                    {
                        this.smartRoom2Types.RemoveAt(i);
                    }
                }
            }
            try
            {
                // A missing file throws inside ReadNoteJSON and lands in the catch, so the table
                // becomes null.
                this.smartRoom2Products = ReadNoteJSON<SmartRoom2Products>(Path.Combine(this.jsonLocation, smartRoom2ProductsFilename));
            }
            catch
            {
                this.smartRoom2Products = null;
            }
            if (this.smartRoom2Products != null)
            {
                for (int i = this.smartRoom2Products.Count - 1; i >= 0; i--)
                {
                    if (this.smartRoom2Products[i] == null)
                        this.smartRoom2Products.RemoveAt(i);
                    else if (string.IsNullOrWhiteSpace(this.smartRoom2Products[i].Panel) || string.IsNullOrWhiteSpace(this.smartRoom2Products[i].Solution)
                        || string.IsNullOrWhiteSpace(this.smartRoom2Products[i].Catalog))
                    {
                        this.smartRoom2Products.RemoveAt(i);
                    }
                    else
                    {
                        // Blank optional fields are replaced so consumers can use them without
                        // null checks.
                        if (string.IsNullOrWhiteSpace(this.smartRoom2Products[i].Description))
                            this.smartRoom2Products[i].Description = "";
                        if (this.smartRoom2Products[i].RequiredTrue == null)
                            this.smartRoom2Products[i].RequiredTrue = new List<string>();
                        if (this.smartRoom2Products[i].RequiredFalse == null)
                            this.smartRoom2Products[i].RequiredFalse = new List<string>();
                    }
                }
            }
            try
            {
                // As with products, a missing or unreadable file leaves this table null.
                this.smartRoom2PowerPacks = ReadNoteJSON<smartRoom2PowerPack>(Path.Combine(this.jsonLocation, smartRoom2PowerPacksFilename));
            }
            catch
            {
                this.smartRoom2PowerPacks = null;
            }
            if (this.smartRoom2PowerPacks != null)
            {
                for (int i = this.smartRoom2PowerPacks.Count - 1; i >= 0; i--)
                {
                    // Packs without Catalog, Solution or Dimming are removed, since GetPowerPack
                    // matches on the last two and returns the pack for its catalog.
                    if (this.smartRoom2PowerPacks[i] == null)
                        this.smartRoom2PowerPacks.RemoveAt(i);
                    else if (string.IsNullOrWhiteSpace(this.smartRoom2PowerPacks[i].Catalog) || 
                        string.IsNullOrWhiteSpace(this.smartRoom2PowerPacks[i].Solution) || 
                        string.IsNullOrWhiteSpace(this.smartRoom2PowerPacks[i].Dimming))
                    {
                        this.smartRoom2PowerPacks.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Folder that all rule files are read from and written to: the project's
        /// CommonProductsPath, or "" when there is no project, no properties or no path. With "",
        /// Path.Combine returns the bare file name, which resolves against the process working
        /// directory.
        /// </summary>
        public string jsonLocation
        {
            get
            {
                if (Project.Project.Instance != null && Project.Project.Instance.Properties != null
                    && !string.IsNullOrEmpty(Project.Project.Instance.Properties.CommonProductsPath))
                    return Project.Project.Instance.Properties.CommonProductsPath;
                return "";
            }
        }
        #endregion

        #region design select catalogs
        /// <summary>
        /// Resets the set to empty, then throws when the text file is missing. Each non-blank line
        /// is lowercased and stripped of one color code. For example, with "wh" among the options,
        /// "ABC WH" is stored as "abc".
        /// </summary>
        public void ReadDesignSelectCatalogs()
        {
            designSelectCatalogs = new HashSet<string>();
            var filepath = Path.Combine(this.jsonLocation, designSelectFilename);
            if (File.Exists(filepath) != true)
                throw new Exception("Design Select text file missing");
            // Splits on every line-ending style and drops empty pieces. Lines holding only
            // whitespace are skipped below.
            string[] lines = File.ReadAllText(filepath).Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    string catalog = RemoveColorCode(line.ToLowerInvariant());
                    designSelectCatalogs.Add(catalog);
                }
            }
        }

        /// <summary>
        /// Normalizes the catalog the same way the reader did, so a catalog and its color variants
        /// all map to one stored entry.
        /// </summary>
        public bool IsDesignSelect(string catalog)
        {
            if (catalog == null) return false;
            string catNoCode = RemoveColorCode(catalog.ToLowerInvariant());
            return designSelectCatalogs.Contains(catNoCode);
        }

        /// <summary>
        /// Removes the first color code found in old, trying the codes in enumeration order and
        /// defaulting to possibleColorOptions. A code counts when it appears between spaces or as
        /// the last word. Only one code is removed and the text is not lowercased here, so callers
        /// pass lowercased input to match lowercase codes.
        /// </summary>
        public string RemoveColorCode(string old, System.Collections.Generic.IEnumerable<string> colorCodes = null)
        {
            if (string.IsNullOrWhiteSpace(old)) return old;
            if (colorCodes == null)
                colorCodes = this.possibleColorOptions;
            string newcat = old;
            int ind = 0;
            foreach (var option in colorCodes)
            {
                ind = newcat.IndexOf(" " + option + " ");
                if (ind >= 0)
                {
                    // Cuts out the code together with both surrounding spaces. For "abc wh xyz"
                    // and "wh", ind is 3, so "abc" is joined to the text from index 7, "xyz",
                    // giving "abcxyz".
                    newcat = (ind > 0 ? newcat.Substring(0, ind) : "") + (ind + 2 + option.Length < newcat.Length ? newcat.Substring(ind + 2 + option.Length) : "");
                    break;
                }
                // Otherwise the code counts only as the last word. For "abc wh" and "wh", ind is 3
                // and equals 6-1-2, giving "abc". A match anywhere else is ignored and the next
                // code is tried.
                ind = newcat.IndexOf(" " + option);
                if (ind >= 0)
                {
                    if (ind == newcat.Length - 1 - option.Length)
                    {
                        // ind 0 means the string is only a space followed by the code, so nothing
                        // remains.
                        if (ind == 0)
                            newcat = "";
                        else
                            newcat = newcat.Substring(0, ind);
                        break;
                    }
                }
            }
            return newcat;
        }
        #endregion

        #region Rule Testing
        /// <summary>
        /// Ignores filename and rebuilds connectivity from an empty location.
        /// </summary>
        public void UpdateRulesForTesting(string filename)
        {
            connectivity = Factory.CreateConnectivity("");
        }
        /// <summary>
        /// Loads label rules from the given path instead of from jsonLocation.
        /// </summary>
        public void UpdateProdLabelRulesForTesting(string filename)
        {
            ReadProductLabelRules(filename);
        }
        #endregion

        #region lookup buspower rule
        /// <summary>
        /// Prefers a rule written for the catalog. When none exists it asks powerRules for a
        /// default built from the product's traits passed here. The three Determine methods that
        /// follow share this fallback.
        /// </summary>
        private BuspowerRule GetRule(Product prodDef)
        {
            var rule = powerRules.GetProductRule(prodDef.Catalog, BuspowerRule.Kind.nLight);
            if (rule == null)
                return powerRules.GetProductNLightBusPowerDefaults(prodDef.IsnLightEnabled(), prodDef.IsnLightAir(),
                    Audits.PrepareAuditData.Convert(prodDef.Type), prodDef.IsNetworkLevel(), prodDef.IsEmergency);
            return rule;
        }

        /// <summary>
        /// Gives 0 for a null product or when no rule is found.
        /// </summary>
        public double DetermineBusPowerProperties(Product prodDef)
        {
            if (prodDef != null)
            {
                var rule = GetRule(prodDef);
                if (rule != null)
                    return rule.Buspower;
            }
            return 0;
        }

        public bool DetermineBusPowerBlocksPower(Product prodDef)
        {
            if (prodDef != null)
            {
                var rule = GetRule(prodDef);
                if (rule != null)
                    return rule.BlocksPower;
            }
            return false;
        }

        public bool DetermineBusPowerPowersBothWays(Product prodDef)
        {
            if (prodDef != null)
            {
                var rule = GetRule(prodDef);
                if (rule != null)
                    return rule.PowersBothWays;
            }
            return false;
        }

        /// <summary>
        /// Unlike the methods above, this one and the next use only catalog-specific rules with no
        /// trait-based default, so a catalog without a rule gives 0.
        /// </summary>
        public double DetermineFrescoBusPowerProperties(Product prodDef)
        {
            if (prodDef != null)
            {
                var rule = powerRules.GetProductRule(prodDef.Catalog, BuspowerRule.Kind.Fresco);
                if (rule != null)
                    return rule.Buspower;
            }
            return 0;
        }

        public double DetermineNLightAirBusPowerProperties(Product prodDef)
        {
            if (prodDef != null)
            {
                var rule = powerRules.GetProductRule(prodDef.Catalog, BuspowerRule.Kind.nLightAir);
                if (rule != null)
                    return rule.Buspower;
            }
            return 0;
        }
        #endregion

        #region lookup connectivity rule
        /// <summary>
        /// Computes connectivity for prod, stores it on the product in place of any earlier
        /// ConnectivityProperties, and returns the stored object. WireRulesOnly is passed through
        /// to the lookup. When connectivity is not loaded or the lookup yields nothing, the product
        /// is left as it was and null is returned.
        /// </summary>
        public ConnectivityProperties DetermineConnectivityProperties(Product prod, bool WireRulesOnly = false)
        {
            if (connectivity == null)
                return null;
            var connectionProps = this.connectivity.DetermineConnectivityProperties(Audits.PrepareAuditData.Convert(prod), WireRulesOnly);
            var oldProps = prod.GetProperty<ConnectivityProperties>();
            if (connectionProps != null)
            {
                var newprop = Audits.PrepareAuditData.Convert(connectionProps);
                // Removing before adding keeps a single ConnectivityProperties on the product.
                if (oldProps != null)
                    prod.RemoveProperty<ConnectivityProperties>();
                prod.Properties.Add(newprop);
                return newprop;
            }
            return null;
        }
        #endregion

        #region mounting height properties

        /// <summary>
        /// Falls back to the project ceiling height when the product is null or no rules are
        /// loaded. Otherwise the rules receive that ceiling height together with the catalog, the
        /// switch, network-level and bridge flags, and the project units.
        /// </summary>
        public double DetermineMountingHeightProperties(Product prodDef)
        {
            if (prodDef != null && mountingHeightRules != null)
                return mountingHeightRules.DetermineMountingHeightProperties(prodDef.Catalog, prodDef.IsSwitch(), prodDef.IsNetworkLevel(),
                    prodDef.IsBridge(), Project.Project.Instance.Properties.ProjectCeilingHeight, Audits.PrepareAuditData.Convert(Project.Project.Instance.Units));
            return Project.Project.Instance.Properties.ProjectCeilingHeight;
        }

        /// <summary>
        /// Runs the same lookup with -1 as the ceiling height and treats any other result as the
        /// product having mounting-height properties. Returns false when the rules or the product
        /// are missing.
        /// </summary>
        public bool HasMountingHeightProperties(Product prodDef)
        {
            bool ret = false;
            if (prodDef != null && mountingHeightRules != null)
                ret = mountingHeightRules.DetermineMountingHeightProperties(prodDef.Catalog, prodDef.IsSwitch(), prodDef.IsNetworkLevel(),
                    prodDef.IsBridge(), -1, Audits.PrepareAuditData.Convert(Project.Project.Instance.Units)) != -1;
            return ret;
        }
        #endregion

        #region place orientation properties

        /// <summary>
        /// Returns PlaceOrient from the first row, in file order, whose StartsWith begins the
        /// lowercased catalog and whose optional tests pass. Returns false when no row matches. Row
        /// text is not lowercased, so a row containing uppercase letters never matches.
        /// </summary>
        public bool DeterminePlaceOrientProperties(Product prodDef)
        {
            if (prodDef != null)
            {
                var catalog = prodDef.Catalog.ToLowerInvariant();
                if (placeOrientRules != null)
                {
                    foreach (var place in placeOrientRules)
                    {
                        if (!string.IsNullOrEmpty(place.StartsWith) && catalog.StartsWith(place.StartsWith))
                        {
                            bool valid = true;
                            if (!string.IsNullOrEmpty(place.AndContains) && !catalog.Contains(place.AndContains))
                                valid = false;
                            if (!string.IsNullOrEmpty(place.AndNotContain) && catalog.Contains(place.AndNotContain))
                                valid = false;
                            if (valid)
                                return place.PlaceOrient;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region smart connect rules
        /// <summary>
        /// Any failure, including a missing file, leaves an empty list rather than null.
        /// </summary>
        public void ReadSmartConnectDefaultRules()
        {
            try
            {
                this.smartConnectDefaultRules = ReadNoteJSON<SmartConnectRow>(Path.Combine(this.jsonLocation, ReadJsonRules.smartConnectDefaultsFilename));
            }
            catch
            {
                this.smartConnectDefaultRules = new List<SmartConnectRow>();
            }
        }

        public void ReadSmartConnectForbiddenDefaultRules()
        {
            try
            {
                this.smartConnectForbiddenDefaultRules = ReadNoteJSON<SmartConnectForbiddenRow>(Path.Combine(this.jsonLocation, ReadJsonRules.smartConnectForbiddenDefaultsFilename));
            }
            catch
            {
                this.smartConnectForbiddenDefaultRules = new List<SmartConnectForbiddenRow>();
            }
        }

        public void ReadSmartConnectUserDefaultRules()
        {
            try
            {
                this.smartConnectUserDefaultRules = ReadNoteJSON<SmartConnectRow>(Path.Combine(this.jsonLocation, ReadJsonRules.smartConnectUserDefaultsFilename));
            }
            catch
            {
                this.smartConnectUserDefaultRules = new List<SmartConnectRow>();
            }
        }
        /// <summary>
        /// Reads rows from any path without storing them. A failure or null content gives an empty
        /// list.
        /// </summary>
        public List<SmartConnectRow> ReadSmartConnectJSON(string filename)
        {
            try
            {
                var toReturn = ReadNoteJSON<SmartConnectRow>(filename);
                if (toReturn != null)
                    return toReturn;
            }
            catch { }
            return new List<SmartConnectRow>();
        }

        /// <summary>
        /// Joins the default rows and then the user rows, in that order. On equal priority an
        /// earlier default row keeps the win, while user rows added by AddUserSmartConnectRule
        /// carry int.MaxValue and outrank any lower default.
        /// </summary>
        public string GetSmartConnectWire(string P1_Cat, string P1_Man, string P2_Cat, string P2_Man)
        {
            List<SmartConnectRow> rules = new List<SmartConnectRow>();
            if (smartConnectDefaultRules != null)
                rules.AddRange(smartConnectDefaultRules);
            if (smartConnectUserDefaultRules != null)
                rules.AddRange(smartConnectUserDefaultRules);
            return GetSmartConnectWire(P1_Cat, P1_Man, P2_Cat, P2_Man, rules);
        }

        /// <summary>
        /// Returns DefaultWireType of the highest-priority row matching the pair in either order,
        /// or null when none matches. For matching rows with priorities 5, 3 and 7 in that order, 5
        /// is taken, 3 is skipped and 7 replaces it. A later row with priority 7 would be skipped.
        /// </summary>
        private string GetSmartConnectWire(string P1_Cat, string P1_Man, string P2_Cat, string P2_Man, ICollection<SmartConnectRow> rules)
        {
            if (rules == null)
                return null;
            int lastMatch = int.MinValue;
            string finalWireType = null;
            foreach (SmartConnectRow rule in rules)
            {
                // A row at or below the best priority so far cannot win, which also keeps the
                // first of several equal-priority rows.
                if (rule.Priority <= lastMatch)
                    continue;
                //try to match based on products order
                if (SmartConnectProductMeetsP1Rule(P1_Cat, P1_Man, rule))
                {
                    if (SmartConnectProductMeetsP2Rule(P2_Cat, P2_Man, rule))
                    {
                        lastMatch = rule.Priority;
                        finalWireType = rule.DefaultWireType;
                    }
                }
                //try reverse order
                if (SmartConnectProductMeetsP2Rule(P1_Cat, P1_Man, rule) && SmartConnectProductMeetsP1Rule(P2_Cat, P2_Man, rule))
                {
                    // The swapped test lets one row cover a pair whichever product comes first.
                    lastMatch = rule.Priority;
                    finalWireType = rule.DefaultWireType;
                }
            }
            // For this one wire string, the result is replaced by the schedule's default wire
            // catalog from GetDefaultWireType(true), lowercased, when such a default exists and
            // differs.
            if (finalWireType == "cat5e nlight")
            {
                var sysWire = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
                if (sysWire != null && sysWire.Catalog.ToLower() != finalWireType)
                    finalWireType = sysWire.Catalog.ToLower();
            }
            return finalWireType;
        }

        /// <summary>
        /// True when a forbidden row that applies to wireType matches the pair in either order.
        /// False when there is no table or no wire type.
        /// </summary>
        public bool SmartConnectConnectionsForbidden(string P1_Cat, string P1_Man, string P2_Cat, string P2_Man, string wireType)
        {
            if (this.smartConnectForbiddenDefaultRules == null || wireType == null)
                return false;
            string lowerWireType = wireType.ToLower();
            foreach (SmartConnectForbiddenRow rule in this.smartConnectForbiddenDefaultRules)
            {
                // A row whose WireTypes is not null is skipped unless one listed type equals the
                // given type ignoring case.
                if (rule.WireTypes != null && rule.WireTypes.FirstOrDefault(x => x.ToLower() == lowerWireType) == null)
                    continue;
                //try to match based on products order
                if (SmartConnectProductMeetsP1Rule(P1_Cat, P1_Man, rule) == true)
                {
                    if (SmartConnectProductMeetsP2Rule(P2_Cat, P2_Man, rule) == true)
                        return true;
                }
                //try reverse order
                if (SmartConnectProductMeetsP1Rule(P2_Cat, P2_Man, rule) == true
                    && SmartConnectProductMeetsP2Rule(P1_Cat, P1_Man, rule) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every non-blank P1 criterion must hold, and catalog and manufacturer are compared
        /// lowercased. A null catalog fails every catalog test, including the not-contains test.
        /// With P1_CatStartsWith "ab" and P1_CatNotContains "em", "ABC-1" passes and "ABC-EM"
        /// fails.
        /// </summary>
        private bool SmartConnectProductMeetsP1Rule(string cat, string man, BaseSmartConnectRow rule)
        {
            if (rule == null)
                return false;

            string productCat = cat == null ? null : cat.ToLower();
            string productManufac = man == null ? null : man.ToLower();

            if (!string.IsNullOrWhiteSpace(rule.P1_CatEquals) && productCat != rule.P1_CatEquals.ToLower())
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P1_CatStartsWith) && (productCat == null || !productCat.StartsWith(rule.P1_CatStartsWith.ToLower())))
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P1_CatContains) && (productCat == null || !productCat.Contains(rule.P1_CatContains.ToLower())))
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P1_CatNotContains) && (productCat == null || productCat.Contains(rule.P1_CatNotContains.ToLower())))
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P1_Manufacturer) && productManufac != rule.P1_Manufacturer.ToLower())
                return false;
            return true;
        }

        /// <summary>
        /// Same tests as SmartConnectProductMeetsP1Rule but reading the P2 columns. Callers pair
        /// the two tests to check both product orders.
        /// </summary>
        private bool SmartConnectProductMeetsP2Rule(string cat, string man, BaseSmartConnectRow rule)
        {
            if (rule == null)
                return false;

            string productCat = cat == null ? null : cat.ToLower();
            string productManufac = man == null ? null : man.ToLower();

            if (!string.IsNullOrWhiteSpace(rule.P2_CatEquals) && productCat != rule.P2_CatEquals.ToLower())
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P2_CatStartsWith) && (productCat == null || !productCat.StartsWith(rule.P2_CatStartsWith.ToLower())))
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P2_CatContains) && (productCat == null || !productCat.Contains(rule.P2_CatContains.ToLower())))
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P2_CatNotContains) && (productCat == null || productCat.Contains(rule.P2_CatNotContains.ToLower())))
                return false;
            if (!string.IsNullOrWhiteSpace(rule.P2_Manufacturer) && productManufac != rule.P2_Manufacturer.ToLower())
                return false;
            return true;
        }

        /// <summary>
        /// Records the wire used between two scheduled products as a user row with exact lowercased
        /// catalogs and int.MaxValue priority, then saves the user file. Does nothing when an ID is
        /// not in the schedule or the project has no rule lookup. Shows a warning and saves nothing
        /// when a catalog is blank.
        /// </summary>
        public void AddUserSmartConnectRule(int wireProdID, int p1ProdID, int p2ProdID)
        {
            Product p1 = Project.Project.Instance.ProductSchedule.GetProduct(p1ProdID);
            Product p2 = Project.Project.Instance.ProductSchedule.GetProduct(p2ProdID);
            Product wire = Project.Project.Instance.ProductSchedule.GetProduct(wireProdID);
            if (p1 == null || p2 == null || wire == null || Project.Project.Instance.JsonRuleLookup == null)
                return;
            if (string.IsNullOrWhiteSpace(p1.Catalog) || string.IsNullOrWhiteSpace(p2.Catalog) || string.IsNullOrWhiteSpace(wire.Catalog))
            {
                Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar("Cannot remember smart connect wires for products with empty catalogs.", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);
                return;
            }

            // A null user list triggers a full reload, so the list exists and already holds the
            // saved rows before the new one is added and the file is rewritten.
            if(this.smartConnectUserDefaultRules == null)
                ReadAllRules();

            SmartConnectRow rule = new SmartConnectRow()
            {
                P1_CatEquals = p1.Catalog.ToLower(),
                P2_CatEquals = p2.Catalog.ToLower(),
                DefaultWireType = wire.Catalog.ToLower(),
                Priority = int.MaxValue,
            };

            //remove smarc connect rules that are existing redundent of the new rule before adding
            List<SmartConnectRow> toRemove = new List<SmartConnectRow>();
            // Earlier max-priority rows for the same pair, in either order, are collected and then
            // removed, so the newest choice is the only one left. Removal happens after the loop
            // because a List cannot change during foreach. Lower-priority rows for the pair stay
            // but cannot outrank the new row.
            foreach (var r in smartConnectUserDefaultRules)
            {
                if (r.Priority == int.MaxValue)
                    if (r.P1_CatEquals == rule.P1_CatEquals && r.P2_CatEquals == rule.P2_CatEquals)
                        toRemove.Add(r);
                    else if (r.P1_CatEquals == rule.P2_CatEquals && r.P2_CatEquals == rule.P1_CatEquals)
                        toRemove.Add(r);
            }
            foreach (var r in toRemove)
            {
                smartConnectUserDefaultRules.Remove(r);
            }
            
            smartConnectUserDefaultRules.Add(rule);
            SaveSmartConnectUserRules();
        }
        /// <summary>
        /// Writes the in-memory user rows to the user file under jsonLocation.
        /// </summary>
        public bool SaveSmartConnectUserRules()
        {
            return SaveSmartConnectUserRules(smartConnectUserDefaultRules, Path.Combine(this.jsonLocation, smartConnectUserDefaultsFilename));
        }
        /// <summary>
        /// Returns true when rules is null or the write succeeds. Returns false after a write
        /// failure has been reported through HandleError. The indented JSON is the array form that
        /// ReadNoteJSON reads back.
        /// </summary>
        public bool SaveSmartConnectUserRules(List<SmartConnectRow> rules, string filename)
        {
            if (rules != null)
            {
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(rules, Newtonsoft.Json.Formatting.Indented);
                if (!string.IsNullOrWhiteSpace(json))
                {
                    try
                    {
                        File.WriteAllText(filename, json);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Project.Project.Instance.UI.HandleError("Unable to save smart connect user rules", e);
                    }
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region smart rooms
        /// <summary>
        /// Reads smart rooms from any path. A failure or null content gives an empty list.
        /// </summary>
        public List<SmartRoomData> ReadSmartRoomJSON(string filename)
        {
            try
            {
                var toReturn = ReadNoteJSON<SmartRoomData>(filename);
                if (toReturn != null)
                    return toReturn;
            }
            catch { }
            return new List<SmartRoomData>();
        }
        /// <summary>
        /// Writes smartRoomUserTypes to the user file under jsonLocation.
        /// </summary>
        public bool SaveSmartRoomUserTypes()
        {
            return SaveSmartRoomUserTypes(smartRoomUserTypes, Path.Combine(this.jsonLocation, smartRoomUserFilename));
        }
        /// <summary>
        /// Same result rules as SaveSmartConnectUserRules: true for null data or a successful
        /// write, false after a reported failure.
        /// </summary>
        public bool SaveSmartRoomUserTypes(List<SmartRoomData> data, string filename)
        {
            if (data != null)
            {
                string json = JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.Indented);
                if (!string.IsNullOrWhiteSpace(json))
                {
                    try
                    {
                        File.WriteAllText(filename, json);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Project.Project.Instance.UI.HandleError("Unable to save custom smart rooms", e);
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns every smart room whose CodeType equals code, ignoring case and surrounding
        /// spaces. Returns an empty list when none match or the table is not loaded. Pruning at
        /// load leaves every CodeType non-blank.
        /// </summary>
        public List<SmartRoomData> GetSmartRoomDataForCode(string code)
        {
            List<SmartRoomData> ret = new List<SmartRoomData>();
            if (this.smartRoomTypes == null)
                return ret;
            var codeLow = code.ToLower().Trim();
            foreach (var item in this.smartRoomTypes)
                if (item.CodeType.ToLower().Trim() == codeLow)
                    ret.Add(item);
            return ret;
        }
        /// <summary>
        /// Returns null when serialization throws.
        /// </summary>
        public static string GetJsonString(object toSerialize)
        {
            try
            {
                return JsonConvert.SerializeObject(toSerialize, Newtonsoft.Json.Formatting.Indented);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Chooses a power pack among those whose Solution, Dimming and Emergency equal the
        /// request. An exact match on every flag returns at once. Otherwise a vacancy-only pack
        /// matching LT is used when vacancy mode or either PA flag is requested, then an
        /// option-free pack matching LT, then the remembered default. Returns null when no table is
        /// loaded or nothing qualifies.
        /// </summary>
        public smartRoom2PowerPack GetPowerPack(string solution, string dimming, bool emergency, bool vacancyMode, bool pa50, bool pa70, bool lt)
        {
            if (smartRoom2PowerPacks == null)
                return null;
            smartRoom2PowerPack vacancyModeMatch = null;
            smartRoom2PowerPack emergencyMatch = null;
            smartRoom2PowerPack defaultMatch = null;
            foreach (var pack in smartRoom2PowerPacks)
            {
                if (pack.Solution == solution && pack.Dimming == dimming && pack.Emergency == emergency)
                {
                    // Exact option match. If LT also matches, the search ends; otherwise the pack
                    // becomes the default, and the last such pack wins.
                    if (pack.VacancyMode == vacancyMode && pack.PA50 == pa50 && pack.PA70 == pa70)
                    {
                        if (pack.LT == lt)
                            return pack;
                        defaultMatch = pack;
                    }
                    else if (!pack.VacancyMode && !pack.PA50 && !pack.PA70)
                    {
                        // A pack without vacancy or PA options is the fallback when its LT
                        // matches. A non-LT one becomes the default if nothing has set it yet.
                        if (pack.LT == lt)
                            emergencyMatch = pack;
                        if (defaultMatch == null && !pack.LT)
                            defaultMatch = pack;
                    }
                    else if (pack.VacancyMode && !pack.PA50 && !pack.PA70)
                    {
                        // A vacancy-only pack whose LT matches is kept for requests asking for
                        // vacancy mode or either PA option.
                        if (pack.LT == lt)
                            vacancyModeMatch = pack;
                        if (defaultMatch == null && !pack.LT)
                            defaultMatch = pack;
                    }
                }
            }
            // For a request with only pa50 set and LT false, an option-free pack A and a
            // vacancy-only pack B, both non-LT, make A the fallback and the default and B the
            // vacancy match. B is returned because pa50 was requested.
            if ((vacancyMode || pa50 || pa70) && vacancyModeMatch != null)
                return vacancyModeMatch;
            if (emergencyMatch != null)
                return emergencyMatch;
            return defaultMatch;
        }
        #endregion

        #region recomended defaults
        /// <summary>
        /// Each entry deserializes as a tuple with the key in Item1 and the value in Item2. Blank
        /// keys are skipped and a repeated key keeps its last value.
        /// </summary>
        public void ReadRecommendedDefaults()
        {
            string pathToFile = Path.Combine(this.jsonLocation, recommendedDefaultsFilename);
            // Assigned before reading, so when ReadNoteJSON throws on a missing file the field
            // holds an empty dictionary and GetRecommendedDefault does not retry the read.
            this.recommendedDefaults = new Dictionary<string, String>();
            List<(string, string)> read1 = ReadNoteJSON<(string, string)>(pathToFile);
            if (read1 != null)
                foreach (var read in read1)
                    if (!string.IsNullOrWhiteSpace(read.Item1))
                        this.recommendedDefaults[read.Item1] = read.Item2;
        }
        /// <summary>
        /// Loads the table on first use and returns null for an unknown key. Lookups are
        /// case-sensitive.
        /// </summary>
        public string GetRecommendedDefault(string key)
        {
            if (this.recommendedDefaults == null)
            {
                this.ReadRecommendedDefaults();
                if (this.recommendedDefaults == null)
                    return null;
            }
            if (!this.recommendedDefaults.ContainsKey(key))
                return null;
            return this.recommendedDefaults[key];
        }
        #endregion

        #region product swap

        /// <summary>
        /// Each table is read independently and is null when its own file gives no rules.
        /// </summary>
        public void ReadProductSwapRules()
        {
            this.nWireToAirBatRules = ReadProductSwapRules(ReadJsonRules.nWireToAirBatRulesFilename);
            this.nWireToAirLineRules = ReadProductSwapRules(ReadJsonRules.nWireToAirLineRulesFilename);
            this.nAirToWiredRules = ReadProductSwapRules(ReadJsonRules.nAirToWiredRulesFilename);
            this.nAirToWiredDayRules = ReadProductSwapRules(ReadJsonRules.nAirToWiredDayRulesFilename);
            this.nAirToWiredLTRules = ReadProductSwapRules(ReadJsonRules.nAirToWiredLTRulesFilename);
            this.nAirToWiredDayLTRules = ReadProductSwapRules(ReadJsonRules.nAirToWiredDayLTRulesFilename);
        }

        /// <summary>
        /// Reads one swap file and keeps the rules whose catalog rules survive validation. Returns
        /// null for a missing file, a read error, null content or an empty array. Returns an empty
        /// list when the file has entries but none survive.
        /// </summary>
        public List<ProdSwapRule> ReadProductSwapRules(string jsonFilePath)
        {
            List<ProdSwapRule> ret = null;

            try
            {
                var readValues = ReadNoteJSON<ProdSwapRule>(Path.Combine(this.jsonLocation, jsonFilePath));
                if (readValues.Count > 0)
                {
                    ret = new List<ProdSwapRule>();
                    foreach (var rule in readValues)
                    {
                        if (rule != null)
                        {
                            // Rule text is lowercased so GetProdSwapRuleForCatalog can test the
                            // lowercased catalog. A rule left with no valid catalog test is
                            // dropped.
                            rule.CatalogRules = ValidateStringRules(rule.CatalogRules);
                            if (rule.CatalogRules != null)
                            {
                                ret.Add(rule);
                                if (rule.NewCatalogs != null)
                                {
                                    // Runs backwards so removals do not skip entries. ["ab-1", "
                                    // ", null] becomes ["AB-1"].
                                    for (int k = rule.NewCatalogs.Count - 1; k >= 0; k--)
                                    {
                                        if (string.IsNullOrWhiteSpace(rule.NewCatalogs[k]))
                                            rule.NewCatalogs.RemoveAt(k);
                                        else
                                            rule.NewCatalogs[k] = rule.NewCatalogs[k].ToUpperInvariant();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                    ret = null;
            }
            catch { ret = null; }
            return ret;
        }

        /// <summary>
        /// Returns the first rule, in file order, with any catalog rule matching the lowercased
        /// catalog, or null.
        /// </summary>
        public ProdSwapRule GetProdSwapRuleForCatalog(string catalog, List<ProdSwapRule> rules)
        {
            if (catalog == null || rules == null)
                return null;
            string catLower = catalog.ToLowerInvariant();
            foreach (var rule in rules)
                foreach (var cat in rule.CatalogRules)
                    if (cat.MeetsRule(catLower))
                        return rule;
            return null;
        }
        /// <summary>
        /// Keeps the rules that have a StartsWith or a Contains and normalizes each in place. A
        /// rule with only DoesNotContain is discarded. Returns null instead of an empty list, which
        /// GetProdLabel reads as no condition and the swap reader treats as an unusable rule.
        /// </summary>
        private List<StringRule> ValidateStringRules(List<StringRule> original, bool forceLower=true)
        {
            if (original == null)
                return null;
            List<StringRule> validRules = new List<StringRule>();
            foreach (var rule in original)
            {
                if (rule != null && (rule.StartsWith != null || rule.Contains != null))
                {
                    ValidateStringRule(rule, forceLower);
                    validRules.Add(rule);
                }
            }
            if (validRules.Count > 0)
                return validRules;
            return null;
        }
        /// <summary>
        /// Drops null entries from Contains and DoesNotContain and, when forceLower is set,
        /// lowercases all text. A list left empty becomes null so MeetsRule skips it. A rule kept
        /// for a Contains list holding only nulls therefore ends with StartsWith and Contains both
        /// null and matches any non-null string.
        /// </summary>
        private void ValidateStringRule(StringRule rule, bool forceLower = true)
        {
            if (forceLower)
            {
                if (rule.StartsWith != null)
                    rule.StartsWith = rule.StartsWith.ToLowerInvariant();
            }
            if (rule.Contains != null)
            {
                for (int i = rule.Contains.Count - 1; i >= 0; i--)
                {
                    if (rule.Contains[i] == null)
                        rule.Contains.RemoveAt(i);
                    else if (forceLower)
                        rule.Contains[i] = rule.Contains[i].ToLowerInvariant();
                }
                if (rule.Contains.Count <= 0)
                    rule.Contains = null;
            }
            if (rule.DoesNotContain != null)
            {
                for (int i = rule.DoesNotContain.Count - 1; i >= 0; i--)
                {
                    if (rule.DoesNotContain[i] == null)
                        rule.DoesNotContain.RemoveAt(i);
                    else if (forceLower)
                        rule.DoesNotContain[i] = rule.DoesNotContain[i].ToLowerInvariant();
                }
                if (rule.DoesNotContain.Count <= 0)
                    rule.DoesNotContain = null;
            }
        }

        #endregion

        #region product labels
        /// <summary>
        /// Reads label rules from jsonPath, or from the default file under jsonLocation. Removes
        /// null and unlabeled entries and validates the catalog and manufacturer rules of the rest.
        /// An empty array, a missing file or a read error leaves the table null.
        /// </summary>
        public void ReadProductLabelRules(string jsonPath=null)
        {
            try
            {
                if (jsonPath == null)
                {
                    jsonPath = Path.Combine(this.jsonLocation, prodLabelRulesFilename);
                }
                this.prodLabelRules = ReadNoteJSON<ProdLabelRule>(jsonPath);
                if (this.prodLabelRules == null)
                    return;
                if (this.prodLabelRules.Count > 0)
                {
                    for (int i = this.prodLabelRules.Count - 1; i >= 0; i--)
                    {
                        if (this.prodLabelRules[i] == null)
                            this.prodLabelRules.RemoveAt(i);
                        else
                        {
                            var curRule = this.prodLabelRules[i];
                            if (string.IsNullOrWhiteSpace(curRule.Label))
                                this.prodLabelRules.RemoveAt(i);
                            else
                            {
                                curRule.CatalogRules = ValidateStringRules(curRule.CatalogRules);
                                curRule.ManufaturerRules = ValidateStringRules(curRule.ManufaturerRules);
                            }
                        }
                    }
                }
                else
                    this.prodLabelRules = null;
            }
            catch
            {
                this.prodLabelRules = null;
            }
        }
        #endregion

        #region product types
        public void ReadProductTypeRules()
        {
            productTypeRules = Factory.CreateProductRules(this.jsonLocation);
        }

        /// <summary>
        /// False for null arguments or when no type rules are loaded.
        /// </summary>
        public bool ProdIsType(string prodType, Product prod)
        {
            if (prodType == null || prod == null)
                return false;
            if (productTypeRules != null)
                return productTypeRules.ProdIsType(prodType, Audits.PrepareAuditData.Convert(prod));
            return false;
        }

        /// <summary>
        /// Returns the Label of the first rule whose catalog and manufacturer conditions both hold;
        /// within a list, one matching rule is enough. With no match, or with no rules even after a
        /// reload, the label is the catalog's first three characters upper-cased. "abcd-1" gives
        /// "ABC", "ab" gives "AB" and null gives "".
        /// </summary>
        public string GetProdLabel(string catalog, string manufacturer)
        {
            string manufacLow = "";
            if (manufacturer != null)
                manufacLow = manufacturer.ToLowerInvariant();
            string catLow = "";
            if (catalog != null)
                catLow = catalog.ToLowerInvariant();
            if (this.prodLabelRules == null)
            {
                // Each call retries the read while the table stays null.
                ReadProductLabelRules();
                if (this.prodLabelRules == null)
                {
                    if (catLow.Length > 3)
                        return catLow.ToUpperInvariant().Substring(0, 3);
                    return catLow.ToUpperInvariant();
                }
            }
            foreach (var labelRule in this.prodLabelRules)
            {
                bool valid = true;
                if (labelRule.CatalogRules != null)
                {
                    valid = false;
                    foreach (var catRule in labelRule.CatalogRules)
                    {
                        if (catRule.MeetsRule(catLow))
                        {
                            valid = true;
                            break;
                        }
                    }
                }
                if (valid)
                {
                    valid = true;
                    if (labelRule.ManufaturerRules != null)
                    {
                        valid = false;
                        foreach (var manRule in labelRule.ManufaturerRules)
                        {
                            if (manRule.MeetsRule(manufacLow))
                            {
                                valid = true;
                                break;
                            }
                        }
                    }
                    if (valid)
                    {
                        return labelRule.Label;
                    }
                }
            }
            if (catLow.Length > 3)
                return catLow.ToUpperInvariant().Substring(0, 3);
            return catLow.ToUpperInvariant();
        }
        #endregion

        #region product category color
        /// <summary>
        /// Reads category colors and removes null or blank categories. The backward pass keeps the
        /// last row for each category, compared ignoring case: for rows "Sensor" then "sensor", the
        /// second is kept. Channels outside 0 to 255 are reset to 0. A missing file or read error
        /// gives an empty list.
        /// </summary>
        public void ReadJsonProductCategoryColors()
        {
            try
            {
                this.productCategoryColors = ReadNoteJSON<ProductCategoryColorRow>(Path.Combine(this.jsonLocation, productCategoryColorsFilename));
                if (this.productCategoryColors != null && this.productCategoryColors.Count > 0)
                {
                    HashSet<string> usedCategories = new HashSet<string>();
                    for (int i = this.productCategoryColors.Count - 1; i >= 0; i--)
                    {
                        if (this.productCategoryColors[i] == null)
                            this.productCategoryColors.RemoveAt(i);
                        else if (string.IsNullOrWhiteSpace(this.productCategoryColors[i].Category))
                            this.productCategoryColors.RemoveAt(i);
                        else
                        {
                            string catlc = this.productCategoryColors[i].Category.ToLower();
                            if (usedCategories.Contains(catlc))
                                this.productCategoryColors.RemoveAt(i);
                            else
                            {
                                usedCategories.Add(catlc);
                                if (this.productCategoryColors[i].R < 0 || this.productCategoryColors[i].R > 255)
                                    this.productCategoryColors[i].R = 0;
                                if (this.productCategoryColors[i].G < 0 || this.productCategoryColors[i].G > 255)
                                    this.productCategoryColors[i].G = 0;
                                if (this.productCategoryColors[i].B < 0 || this.productCategoryColors[i].B > 255)
                                    this.productCategoryColors[i].B = 0;
                            }
                        }
                    }
                }
            }
            catch
            {
                this.productCategoryColors = new List<ProductCategoryColorRow>();
            }
        }
        /// <summary>
        /// Overwrites the colors file under jsonLocation. Errors are reported through HandleError
        /// and not returned to the caller.
        /// </summary>
        public void SaveProductCategoryColors()
        {
            if (this.productCategoryColors != null)
            {
                string jsonOut = Newtonsoft.Json.JsonConvert.SerializeObject(this.productCategoryColors, Newtonsoft.Json.Formatting.Indented);
                if (!string.IsNullOrWhiteSpace(jsonOut))
                {
                    string filename = Path.Combine(this.jsonLocation, ReadJsonRules.productCategoryColorsFilename);

                    try
                    {
                        File.WriteAllText(filename, jsonOut);
                    }
                    catch (Exception e)
                    {
                        Project.Project.Instance.UI.HandleError("Unable to save product category colors", e);
                    }
                }
            }
        }

        /// <summary>
        /// The constructor copies a Color's channels into plain ints, the form written to and read
        /// from the file.
        /// </summary>
        public class ProductCategoryColorRow
        {
            public string Category;
            public int R;
            public int G;
            public int B;

            public ProductCategoryColorRow(string category, Color color)
            {
                this.Category = category;
                this.R = color.R;
                this.G = color.G;
                this.B = color.B;
            }
        }
        #endregion

        #region modulus
        /// <summary>
        /// Loads every file in the Modulus subfolder of CommonProductsPath through ExcelHelper,
        /// keyed by file name without extension, so a second file with the same base name replaces
        /// the first. Files giving no table are skipped. A missing folder makes GetFiles throw
        /// DirectoryNotFoundException.
        /// </summary>
        public void ReadModulusSeriesTables()
        {
            this.modulusSeriesTables = new Dictionary<string, DataTable>();
            DirectoryInfo dirInfo = new DirectoryInfo(Path.Combine(IXRARIX.Project.Project.Instance.Properties.CommonProductsPath, "Modulus"));
            foreach (FileInfo fi in dirInfo.GetFiles())
            {
                var table = Common.ExcelHelper.GetDataTableFromExcel(fi.FullName, true);
                if (table != null)
                    this.modulusSeriesTables[Path.GetFileNameWithoutExtension(fi.Name)] = table;
            }
        }
        #endregion

        #region copy paste files
        /// <summary>
        /// Replaces the copy/paste file under CommonApplicationPath. An existing file is deleted
        /// first, and a failed delete is reported and returns false without writing. Returns true
        /// only when the new JSON has been written.
        /// </summary>
        public bool SaveCopyPasteData(CopyPasteExternalData data)
        {
            string pathToFile = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, copyPasteDataFilename);
            if (File.Exists(pathToFile))
            {
                try
                {
                    File.Delete(pathToFile);
                }
                catch (Exception e)
                {
                    Project.Project.Instance.UI.HandleError("Failed to overwrite copy/paste file.", e);
                    return false;
                }
            }
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.Indented);
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    File.WriteAllText(pathToFile, json);
                    return true;
                }
                catch (Exception e)
                {
                    Project.Project.Instance.UI.HandleError("Unable to save copy/paste data", e);
                }

            }
            return false;
        }
        /// <summary>
        /// ID lists of the copied items, plus the source path, the source designer and a time split
        /// into components from year through second.
        /// </summary>
        public class CopyPasteExternalData
        {
            public string sourceDataPath;
            public int sourceDesigner;
            public List<int> entIDs;
            public List<int> connectionIDs;
            public List<int> productIDs;
            public List<int> zoneIDs;
            public List<int> phaseIDs;
            public List<int> configIDs;
            public List<int> symbolGroupDrawingIDs;
            public int year;
            public int month;
            public int day;
            public int hour;
            public int minute;
            public int second;
        }
        /// <summary>
        /// Returns null when the file is missing or cannot be read or parsed. Null lists become
        /// empty so callers can iterate every list.
        /// </summary>
        public CopyPasteExternalData LoadCopyPasteData(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        string inJson = sr.ReadToEnd();
                        var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<CopyPasteExternalData>(inJson);
                        if (ret.entIDs == null) ret.entIDs = new List<int>();
                        if (ret.connectionIDs == null) ret.connectionIDs = new List<int>();
                        if (ret.productIDs == null) ret.productIDs = new List<int>();
                        if (ret.zoneIDs == null) ret.zoneIDs = new List<int>();
                        if (ret.phaseIDs == null) ret.phaseIDs = new List<int>();
                        if (ret.configIDs == null) ret.configIDs = new List<int>();
                        if (ret.symbolGroupDrawingIDs == null) ret.symbolGroupDrawingIDs = new List<int>();
                        return ret;
                    }
                }
                catch { }
            }
            return null;
        }
        #endregion

        #region Color Options
        /// <summary>
        /// Unlike label rules these StringRules are not normalized at load, so their text must
        /// already be lowercase to match the lowercased catalog and manufacturer. A null list adds
        /// no condition.
        /// </summary>
        public class ColorOptionRule
        {
            public List<StringRule> CatalogRules;
            public List<StringRule> ManufaturerRules;
            public List<string> ColorOptions;
        }
        /// <summary>
        /// Resets both collections first, so a missing file throws out of the method with both left
        /// empty. possibleColorOptions gathers every rule's options as written, with duplicates
        /// collapsed.
        /// </summary>
        public void ReadColorOptionRules()
        {
            this.colorOptionRules = new List<ColorOptionRule>();
            this.possibleColorOptions = new HashSet<string>();
            var readValue = ReadNoteJSON<ColorOptionRule>(Path.Combine(this.jsonLocation, colorOptionRulesFilename));
            if (readValue == null || readValue.Count <= 0)
                return;
            this.colorOptionRules = readValue;
            foreach (var options in readValue)
                foreach (var option in options.ColorOptions)
                    this.possibleColorOptions.Add(option);
        }
        /// <summary>
        /// Replaces the first color code found with "XX", keeping the rest of the catalog. Catalogs
        /// already containing " xx" are returned unchanged, and a match at index 0 is ignored. "ABC
        /// WH" with "wh" gives "ABC XX", and "ABC WH 120" gives "ABC XX 120" because the character
        /// after the code is a space.
        /// </summary>
        public string GetCatalogWithoutColorOption(string originalCat)
        {
            if (string.IsNullOrWhiteSpace(originalCat))
                return originalCat;
            string lowerCat = originalCat.ToLowerInvariant();
            if (lowerCat.Contains(" xx"))
                return originalCat;
            foreach (var colorCode in this.possibleColorOptions)
            {
                int index = lowerCat.IndexOf(" " + colorCode.ToLowerInvariant());
                if (index > 0)
                {
                    if (index == originalCat.Length - 1 - colorCode.Length)
                        return originalCat.Substring(0, index) + " XX";
                    else if (index + 1 + colorCode.Length < originalCat.Length
                        && originalCat[index + 1 + colorCode.Length] == ' ')
                        return originalCat.Substring(0, index) + " XX" + originalCat.Substring(index + 1 + colorCode.Length);
                }
            }
            return originalCat;
        }
        /// <summary>
        /// Rewrites a luminaire's catalog to carry desiredOption in place of its current color
        /// code. Only the first rule whose catalog and manufacturer conditions both hold is tried.
        /// If that rule cannot apply the change, false is returned without trying later rules.
        /// </summary>
        public bool UpdateCatalogForColorOption(Product prod, string desiredOption)
        {
            if (prod == null || prod.Type != Product.ObjectType.Luminaire || string.IsNullOrWhiteSpace(prod.Catalog) || string.IsNullOrWhiteSpace(prod.Manufacturer) || string.IsNullOrWhiteSpace(desiredOption))
                return false;
            string prodCatLow = prod.Catalog.ToLowerInvariant();
            string prodManLow = prod.Manufacturer.ToLowerInvariant();
            string desiredOptionLow = desiredOption.ToLowerInvariant();
            foreach (var rule in colorOptionRules)
            {
                bool valid = false;
                if (rule.CatalogRules != null)
                {
                    foreach (var r in rule.CatalogRules)
                        if (r.MeetsRule(prodCatLow))
                        {
                            valid = true;
                            break;
                        }
                }
                else
                    valid = true;
                if (valid)
                {
                    valid = false;
                    if (rule.ManufaturerRules != null)
                    {
                        foreach (var r in rule.ManufaturerRules)
                            if (r.MeetsRule(prodManLow))
                            {
                                valid = true;
                                break;
                            }
                    }
                    else
                        valid = true;
                    if (valid)
                    {
                        // The change is allowed only when the desired option is "xx" or one of
                        // this rule's options, compared ignoring case.
                        bool couldRA = desiredOptionLow == "xx";
                        // The code to replace is " xx" if present. Otherwise it is the first of
                        // the rule's options that either ends the catalog or is followed by a
                        // space. An index of 0 counts as not found.
                        int codeInd = prodCatLow.IndexOf(" xx");
                        if (codeInd == 0) codeInd = -1;
                        int codeLen = 2;
                        foreach (var optionLow2 in rule.ColorOptions)
                        {
                            if (optionLow2.ToLowerInvariant() == desiredOptionLow)
                                couldRA = true;
                            if (codeInd < 0)
                            {
                                int index = prodCatLow.IndexOf(" " + optionLow2.ToLowerInvariant());
                                if (index > 0)
                                {
                                    if (index == prodCatLow.Length - 1 - optionLow2.Length)
                                    {
                                        codeLen = optionLow2.Length;
                                        codeInd = index;
                                    }
                                    else if (index + 1 + optionLow2.Length < prodCatLow.Length
                                        && prodCatLow[index + 1 + optionLow2.Length] == ' ')
                                    {
                                        codeLen = optionLow2.Length;
                                        codeInd = index;
                                    }
                                }
                            }
                        }
                        if (!couldRA || codeInd < 0)
                            return false;
                        // A code at the end is replaced outright; otherwise the text after it is
                        // kept. For "ABC WH 120" with desired "BK", codeInd is 3 and codeLen is 2,
                        // giving "ABC" + " BK" + " 120".
                        if(codeInd == prodCatLow.Length - 1 - codeLen)
                            prod.Catalog = prod.Catalog.Substring(0, codeInd) + " " + desiredOption;
                        else
                            prod.Catalog = prod.Catalog.Substring(0, codeInd) + " " + desiredOption + prod.Catalog.Substring(codeInd + 1 + codeLen);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Maps a code, ignoring case, to its display name. Null and unknown codes give
        /// "Undefined".
        /// </summary>
        public string GetColorOptionDescription(string option)
        {
            if (option == null)
                return "Undefined";
            switch (option.ToLowerInvariant())
            {
                case "xx":
                    return "Undetermined";
                case "wh":
                    return "White";
                case "dwh":
                    return "White (Fresco)";
                case "iv":
                    return "Ivory";
                case "gy":
                    return "Gray";
                case "al":
                    return "Almond";
                case "bk":
                    return "Black";
                case "bl":
                    return "Black (Pathscape)";
                case "dbl":
                    return "Black (Fresco)";
                case "rd":
                    return "Red";
                case "dna":
                    return "Natural Aluminum";
                case "sts":
                    return "Stainless Steel";
                default:
                    return "Undefined";
            }
        }
        #endregion
    }
}
