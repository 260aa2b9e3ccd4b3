/*
 * Holds one named configuration of a SOO2DataManager: a row of cell values stored as strings and
 * keyed by column name, plus a note, a narrative, a label and a display text. A static registry
 * maps each manager to the set of lowercase names in use. Creating, copying, renaming,
 * deserializing and deleting all check and update that registry, so a name is reserved once per
 * manager. Typed setters turn values into strings, and GetCellValue parses them back through the
 * column, resetting unparsable cells to the column default. The note also serves as a
 * comma-separated list of references kept by the NoteRef methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Common;

namespace IXRARIX.Project
{
    public class SOO2Configuration
    {
        /// <summary>
        /// Shared by every instance and created lazily; DeleteConfiguration sets it back to null
        /// once no manager has names left, so every reader checks for null first.
        /// </summary>
        private static Dictionary<SOO2DataManager, HashSet<string>> configurationNames;

        public string configurationNote { get; set; } = "";
        public string configurationNarrative { get; set; } = "";

        /// <summary>
        /// Registry key for this configuration, kept lowercase so that lookups ignore case;
        /// displayText keeps the caller's casing.
        /// </summary>
        private string _Name;
        private int id;

        private SOO2Configuration() { }

        /// <summary>
        /// Returns null for a null manager, a blank name, or a name whose key is already registered
        /// for that manager. For example, after "Morning" is created, a later "MORNING" yields the
        /// same key "morning" and gets null.
        /// </summary>
        public static SOO2Configuration NewSOO2Configuration(SOO2DataManager mngr, string name, string note = "", bool custom = true)
        {
            if (mngr == null || string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            if (configurationNames == null)
            {
                configurationNames = new Dictionary<SOO2DataManager, HashSet<string>>();
            }

            if (!configurationNames.Keys.Contains(mngr))
            {
                configurationNames[mngr] = new HashSet<string>();
            }

            // The key is lowercased and has line breaks removed, but DeepCopy, RenameConfiguration
            // and OnDeserialized only lowercase their keys.
            string ID = name.ToLower().RemoveLineBreaks();

            if (configurationNames[mngr].Contains(ID))
            {
                return null;
            }

            // The name stays reserved until DeleteConfiguration or RenameConfiguration releases
            // it.
            configurationNames[mngr].Add(ID);

            SOO2Configuration config = new SOO2Configuration();

            config.id = mngr.IdManager.GetNewID();
            config._Name = ID;
            config.displayText = name;
            config.configurationNote = note;
            config._Manager = mngr;
            config.CustomName = custom;

            config._Values = new Dictionary<string, string>();

            // Seeds one cell per column; null columns and columns with a null name get no cell.
            foreach (SOO2Column col in mngr.GetAllColumns())
            {
                if(col != null)
                {
                    // When two columns share a name, only the first one seeds the cell.
                    if (col.Name != null && !config.Values.Keys.Contains(col.Name))
                    {
                        // Colour columns get a generated distinct colour instead of the column
                        // default. The generator is sized by how many configuration names the
                        // manager reports at this moment.
                        if(col.columnType == typeof(SOO2DataManager.SOOColor))
                        {
                            IXRARIX.Common.DistintColorGenerator generator = new DistintColorGenerator(mngr.GetAllConfigurationNames().Count());
                            SOO2DataManager.SOOColor new_color = new SOO2DataManager.SOOColor(generator.GetStandardDistictColor());
                            config._Values[col.Name] = new_color.ToString();
                        }
                        else
                        {
                            config._Values[col.Name] = col.defaultValue;
                        }
                    }
                }
            }

            return config;
        }

        /// <summary>
        /// Needs this configuration to be attached to a manager that has a registry entry, and
        /// returns null otherwise. The new key is new_name, or else the current name, lowercased.
        /// Because the current name is already registered, copying into the same manager without a
        /// new name always returns null.
        /// </summary>
        public SOO2Configuration DeepCopy(SOO2DataManager copy_manager, string new_name = null, bool new_name_for_display_text = true)
        {
            if(copy_manager == null || Manager == null)
            {
                return null;
            }
            if(configurationNames == null)
            {
                return null;
            }
            if (!configurationNames.Keys.Contains(Manager))
            {
                return null;
            }
            string ID_copy = null;

            if (new_name == null)
            {
                ID_copy = _Name.ToLower();
            }
            else
            {
                ID_copy = new_name.ToLower();
            }

            // A name clash in the target manager returns null before anything is registered.
            if (configurationNames.Keys.Contains(copy_manager))
            {
                if (configurationNames[copy_manager].Contains(ID_copy))
                {
                    return null;
                }
            }
            else
            {
                configurationNames[copy_manager] = new HashSet<string>();
            }

            SOO2Configuration new_config = new SOO2Configuration();

            // The copy takes a fresh ID from the target manager and never reuses this one.
            new_config.id = copy_manager.IdManager.GetNewID();
            new_config._Manager = copy_manager;
            new_config._Name = ID_copy;

            // The new name becomes the display text only when one is given and the flag is set;
            // otherwise the old display text is carried over.
            if (new_name_for_display_text && new_name != null)
            {
                new_config.displayText = new_name;
            }
            else
            {
                new_config.displayText = displayText;
            }
            new_config.configurationNote = configurationNote;
            new_config.configurationNarrative = configurationNarrative;

            configurationNames[copy_manager].Add(ID_copy);

            new_config.CustomName = CustomName;

            new_config.label = label;

            if (Values == null)
            {
                new_config._Values = null;
            }
            else
            {
                new_config._Values = new Dictionary<string, string>();

                foreach (string name in Values.Keys)
                {
                    // Only the cell keyed exactly "color" is re-rolled. The seed is the hash of
                    // the display text plus the sum of the current time fields, so copies made at
                    // different moments usually get different colours.
                    if(name == "color")
                    {
                        Random random = new Random(new_config.displayText.GetHashCode() + (DateTimeOffset.Now.Year + DateTimeOffset.Now.Month + DateTimeOffset.Now.Day + DateTimeOffset.Now.Hour + DateTimeOffset.Now.Minute + DateTimeOffset.Now.Second + DateTimeOffset.Now.Millisecond));

                        SOO2DataManager.SOOColor new_color = new SOO2DataManager.SOOColor(System.Drawing.Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));

                        new_config._Values[name] = new_color.ToString();
                    }
                    else
                    {
                        // Every other cell copies its string as it stands.
                        new_config._Values[name] = _Values[name];
                    }
                    
                }
            }

            return new_config;
        }

        /// <summary>
        /// Detaches the manager first, then releases the name. The manager's registry entry is
        /// dropped when it empties, and the whole registry when no managers remain. The manager is
        /// then asked to drop this instance, and the fields are cleared. If the manager, name or
        /// registry entry is missing, only _Manager is cleared.
        /// </summary>
        public void DeleteConfiguration()
        {
            SOO2DataManager holder = _Manager;
            _Manager = null;

            if (holder != null && _Name != null && configurationNames != null && configurationNames.Keys.Contains(holder))
            {
                configurationNames[holder].Remove(_Name);

                if (configurationNames[holder].Count <= 0)
                {
                    configurationNames.Remove(holder);
                    if (configurationNames.Keys.Count <= 0)
                    {
                        configurationNames = null;
                    }
                }

                if (holder.HasConfiguration(this))
                {
                    holder.RemoveConfiguration(this);
                }

                _Name = null;
                displayText = null;

                configurationNote = null;
                configurationNarrative = null;

                _Values = null;
            }
        }

        /// <summary>
        /// Lowercase registry key; null after deletion or a failed OnDeserialized.
        /// </summary>
        public string Name { get { return _Name; } }

        public int ID { get { return id; } private set { id = value; } }

        /// <summary>
        /// Text shown to users and returned by ToString; keeps the casing passed in.
        /// </summary>
        public string displayText { get; set; }
        public string label { get; set; }

        private SOO2DataManager _Manager;
        public SOO2DataManager Manager { get { return _Manager; } }

        public bool CustomName { get; set; }

        /// <summary>
        /// Backing store; Values hands out this same dictionary, so writes through Values change
        /// it.
        /// </summary>
        private Dictionary<string, string> _Values { get; set; }
        public Dictionary<string, string> Values { get { return _Values; } }

        /// <summary>
        /// Returns a fresh list, so callers cannot change the registry through it. An unknown or
        /// null manager gives an empty list. The order follows HashSet enumeration, which is not
        /// defined.
        /// </summary>
        public static List<string> GetAllConfigurationNames(SOO2DataManager mngr)
        {
            if (configurationNames == null || mngr == null)
            {
                return new List<string>();
            }
            if (!configurationNames.Keys.Contains(mngr))
            {
                return new List<string>();
            }
            List<string> toReturn = new List<string>();
            foreach (string name in configurationNames[mngr])
            {
                toReturn.Add(name);
            }
            return toReturn;
        }

        /// <summary>
        /// Attaches a deserialized instance to mngr. The instance must have a name and no manager
        /// yet, and the name must not already be registered for mngr. On any failure the fields are
        /// cleared, CustomName is reset and false is returned, and Manager stays null.
        /// </summary>
        public bool OnDeserialized(SOO2DataManager mngr)
        {
            if (Manager != null || string.IsNullOrWhiteSpace(Name) || mngr == null)
            {
                _Name = null;
                displayText = null;

                configurationNote = null;
                configurationNarrative = null;

                _Values = null;
                CustomName = false;

                return false;
            }

            // Note and narrative are capped at 2000 characters; for example, a 2500-character note
            // keeps its first 2000.
            if(configurationNote != null)
            {
                if(configurationNote.Length > 2000)
                {
                    configurationNote = configurationNote.Substring(0, 2000);
                }
            }
            if (configurationNarrative != null)
            {
                if (configurationNarrative.Length > 2000)
                {
                    configurationNarrative = configurationNarrative.Substring(0, 2000);
                }
            }

            // Lowercased so that it matches the keys made by the other entry points.
            _Name = _Name.ToLower(); 

            if (configurationNames == null)
            {
                configurationNames = new Dictionary<SOO2DataManager, HashSet<string>>();
            }

            //for some reason, invalid configuration can be deserialized. Need to run check again
            if (!configurationNames.Keys.Contains(mngr))
            {
                configurationNames[mngr] = new HashSet<string>();

                configurationNames[mngr].Add(Name);

                _Manager = mngr;

                return true;
            }
            else
            {
                // HashSet.Add returns false when the name is already present, which marks this
                // instance as a duplicate.
                if(!configurationNames[mngr].Add(Name))
                {
                    _Name = null;
                    displayText = null;

                    configurationNote = null;
                    configurationNarrative = null;

                    _Values = null;
                    CustomName = false;

                    return false;
                }

                _Manager = mngr;

                return true;
            }
        }

        /// <summary>
        /// Overwrites the ID directly, without asking the manager's IdManager for one.
        /// </summary>
        internal void SetID(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// Unlike SetCellValue, this does not check that the column belongs to this configuration's
        /// manager.
        /// </summary>
        public bool SetCellValueToColumnDefault(SOO2Column col)
        {
            if (col == null)
            {
                return false;
            }

            if (Values == null)
            {
                _Values = new Dictionary<string, string>();
            }

            Values[col.Name] = col.defaultValue;

            return true;
        }

        /// <summary>
        /// A value whose type matches the column is stored by its ToString. Otherwise only two
        /// conversions are accepted: a string parsed into a TimeOfDayEntry, and a
        /// System.Drawing.Color wrapped in a SOOColor. Any other type returns false.
        /// </summary>
        public bool SetCellValue(SOO2Column col, object new_value)
        {
            if(col == null)
            {
                return false;
            }

            if (col.columnType != new_value.GetType())
            {
                if (col.columnType == typeof(SOO2DataManager.TimeOfDayEntry))
                {
                    new_value = SOO2DataManager.TimeOfDayEntry.FromString(new_value as string);
                    if (new_value == null)
                    {
                        return false;
                    }
                }
                else if(col.columnType == typeof(SOO2DataManager.SOOColor) && new_value is System.Drawing.Color)
                {
                    System.Drawing.Color new_color = (System.Drawing.Color)new_value;
                    new_value = new SOO2DataManager.SOOColor(new_color);
                    if(new_value == null)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return SetCellValue(col, new_value.ToString());
        }

        /// <summary>
        /// Accepts only a column whose group belongs to the same manager as this configuration. The
        /// value replaces any existing cell for that column name.
        /// </summary>
        public bool SetCellValue(SOO2Column col, string new_value)
        {
            if(col == null || new_value == null)
            {
                return false;
            }

            if(col.Group == null)
            {
                return false;
            }

            if(col.Group.Manager != this.Manager)
            {
                return false;
            }

            if(Values == null)
            {
                _Values = new Dictionary<string, string>();
            }

            Values[col.Name] = new_value;

            return true;
        }

        /// <summary>
        /// Manager must be set, because the column is looked up through it.
        /// </summary>
        public bool SetCellValue(string columnName, object new_value)
        {
            SOO2Column col = Manager.GetColumn(columnName);
            if (col == null)
            {
                return false;
            }

            return SetCellValue(col, new_value);
        }

        public bool SetCellValue(string columnName, string new_value)
        {
            SOO2Column col = Manager.GetColumn(columnName);
            if(col == null)
            {
                return false;
            }

            return SetCellValue(col, new_value);
        }

        /// <summary>
        /// Returns null for a null column, missing values, or a column that belongs to another
        /// manager or has no type. The column parses the stored string. If it flags the string as
        /// bad, the stored cell is reset to the column default, but the value returned is still the
        /// one parsed from the old string.
        /// </summary>
        public object GetCellValue(SOO2Column col)
        {
            if (col == null || Values == null)
            {
                return null;
            }

            if (col.Group == null)
            {
                return null;
            }

            if (col.Group.Manager != this.Manager)
            {
                return null;
            }

            if(col.columnType == null)
            {
                return null;
            }

            //DO NOT CHANGE THIS TO CHECK IF col.Values ACTUALLY CONTAINS A CONFIGURATION'S NAME. this works in showing the proper state of the configurations
            if (Values.Keys.Contains(col.Name))
            {
                bool valueisBad = false;
                object returnValue = col.GetCellValue(Values[col.Name], ref valueisBad);
                if(valueisBad)
                {
                    Values[col.Name] = col.defaultValue;
                }
                return returnValue;
            }

            return null;
        }

        public object GetCellValue(string columnName)
        {
            SOO2Column col = Manager.GetColumn(columnName);
            if(col == null)
            {
                return null;
            }

            return GetCellValue(col);
        }

        /// <summary>
        /// Drops the cell for a removed column so that Values does not keep orphan keys.
        /// </summary>
        public void ColumnDeleted(SOO2Column col)
        {
            if(col == null || Values == null)
            {
                return;
            }

            if (Values.Keys.Contains(col.Name))
            {
                _Values.Remove(col.Name);
            }
        }

        /// <summary>
        /// Renames within the current manager's registry. If the lowercase key is unchanged, only
        /// the display text is updated, which allows a case-only rename.
        /// </summary>
        public bool RenameConfiguration(string new_name, bool custom = true)
        {
            if(string.IsNullOrWhiteSpace(new_name) || configurationNames == null)
            {
                return false;
            }
            if(Manager == null)
            {
                return false;
            }
            if(!configurationNames.Keys.Contains(Manager))
            {
                return false;
            }

            //the new name should really be unique. If it's not, add disambiguation character
            string newID = new_name.ToLower();

            if(newID == Name)
            {
                displayText = new_name;
                return true;
            }

            // A clash gets the smallest free suffix. For example, if "alpha" and "alpha (1)" are
            // both taken, the key becomes "alpha (2)". The display text still gets new_name
            // without the suffix.
            if(configurationNames[Manager].Contains(newID))
            {
                int count = 1;
                while (configurationNames[Manager].Contains(newID + " (" + count + ")")) //try "(1)"
                {
                    count++;
                }
                newID = newID + " (" + count + ")";
            }

            if (new_name == _Name)
            {
                return true;
            }

            // The old key is released and the new one reserved, so the registry keeps exactly one
            // key for this instance.
            configurationNames[Manager].Remove(_Name);
            configurationNames[Manager].Add(newID);

            _Name = newID;
            displayText = new_name;
            CustomName = custom;

            return true;
        }

        /// <summary>
        /// Brings Values in line with the manager's columns. With no columns, Values becomes null.
        /// Names that GetColumn cannot resolve are dropped. Absent cells, and cells for which
        /// GetCellValue yields null, get the column default. Keys that match no listed column are
        /// removed at the end.
        /// </summary>
        public void CheckForBadValues()
        {
            if(Manager == null)
            {
                return;
            }

            List<string> colNames = Manager.GetAllColumnNames();
            if(colNames.Count <= 0)
            {
                _Values = null;
                return;
            }

            if(Values == null)
            {
                _Values = new Dictionary<string, string>();
            }

            // Starts as every current key; each key that matches a listed column is struck off, so
            // what remains are the orphans.
            List<string> missingValues = new List<string>(Values.Keys);
            foreach (string colName in colNames)
            {
                SOO2Column col = Manager.GetColumn(colName);

                if (col == null)
                {
                    if (Values.Keys.Contains(colName))
                    {
                        _Values.Remove(colName);
                    }
                    continue;
                }

                if (!Values.Keys.Contains(colName))
                {
                    if (GetCellValue(col) == null)
                    {
                        _Values[colName] = col.defaultValue;
                    }
                    continue;
                }
                else
                {
                    missingValues.Remove(colName);
                }

                // GetCellValue may already have reset a bad cell to the default as a side effect;
                // this covers the cases where it returns null.
                if (GetCellValue(col) == null)
                {
                    _Values[colName] = col.defaultValue;
                }
            }

            foreach (string missing in missingValues)
            {
                _Values.Remove(missing);
            }
        }

        /// <summary>
        /// Compares the public properties by reflection using object.Equals, with Manager and Name
        /// optionally skipped. ID is always compared, so instances with different IDs never match.
        /// </summary>
        public bool Matches(SOO2Configuration config, bool compareManagers = false, bool compareNames = true, bool compareColors = false)
        {
            if (config == null)
            {
                return false;
            }

            foreach (var prop in this.GetType().GetProperties())
            {
                if (prop.Name == "Values")
                {
                    continue; //check this last
                }
                if (prop.Name == "Manager" && !compareManagers)
                {
                    continue; //don't care about manager equality
                }
                if (prop.Name == "Name" && !compareNames)
                {
                    continue; //don't care about name equality
                }

                object value1 = prop.GetValue(this);
                object value2 = prop.GetValue(config);

                if (!object.Equals(value1, value2) && !(prop.Name.ToLowerInvariant() == "color" && !compareColors))
                {
                    return false;
                }
            }

            // The cell check runs one way: each key of this instance must exist in config with an
            // equal string, while extra keys in config are ignored. If this Values is null, no
            // cells are checked.
            foreach (string key in Values?.Keys ?? Enumerable.Empty<string>())
            {
                if (config.Values == null || !config.Values.Keys.Contains(key))
                {
                    return false;
                }
                if (config.Values[key] != Values[key])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits the note on commas and drops blank pieces without trimming, so "a, b" gives "a"
        /// and " b".
        /// </summary>
        public List<string> GetNoteRefs()
        {
            List<string> toReturn = new List<string>();

            if(string.IsNullOrWhiteSpace(configurationNote))
            {
                return toReturn;
            }

            string[] refs = configurationNote.Split(',');
            if(refs != null)
            {
                foreach (string r in refs)
                {
                    if(!string.IsNullOrWhiteSpace(r))
                    {
                        toReturn.Add(r);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Needs an exact match against each comma-separated piece; pieces are not trimmed.
        /// </summary>
        public bool HasNoteRef(string noteRef)
        {
            if (noteRef == null || configurationNote == null)
            {
                return false;
            }

            string[] refs = configurationNote.Split(',');
            if (refs != null)
            {
                foreach (string r in refs)
                {
                    if (r == noteRef)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A note without commas must equal noteRef as a whole. Otherwise the note is rebuilt in
        /// its original order from the non-blank pieces other than noteRef. For example, removing
        /// "a" from "a,,b,a" leaves "b" and returns true. Blank pieces are dropped even when
        /// noteRef is not found.
        /// </summary>
        public bool RemoveNoteRef(string noteRef)
        {
            if(configurationNote == null || noteRef == null)
            {
                return false;
            }

            if(!configurationNote.Contains(','))
            {
                if(configurationNote == noteRef)
                {
                    configurationNote = "";
                    return true;
                }

                return false;
            }

            string[] refs = configurationNote.Split(',');
            if(refs != null)
            {
                configurationNote = "";
                bool hadNoteRef = false;

                foreach(string r in refs)
                {
                    if(r == noteRef)
                    {
                        hadNoteRef = true;
                    }
                    else if(!string.IsNullOrWhiteSpace(r))
                    {
                        configurationNote += (configurationNote.Length == 0 ? "" : ",") + r;
                    }
                }

                return hadNoteRef;
            }

            return false;
        }

        /// <summary>
        /// Returns true with no change when noteRef is already present. Otherwise the list is
        /// sorted with the default string comparer and rebuilt, so adding "b" to "c,a" gives
        /// "a,b,c".
        /// </summary>
        public bool AddNoteRef(string noteRef)
        {
            if(string.IsNullOrWhiteSpace(noteRef))
            {
                return false;
            }

            if(configurationNote == null)
            {
                configurationNote = "";
            }

            List<string> refs = GetNoteRefs();
            if(refs.Contains(noteRef))
            {
                return true; //already have
            }

            refs.Add(noteRef);
            refs.Sort();

            configurationNote = "";
            foreach(string r in refs)
            {
                configurationNote += (configurationNote.Length == 0 ? "" : ",") + r;
            }

            return true;
        }

        /// <summary>
        /// Returns the display text, which is null after deletion or after a failed OnDeserialized.
        /// </summary>
        public override string ToString()
        {
            return displayText;
        }
    }
}
