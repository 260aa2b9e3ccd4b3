/*
 * Keeps a project's sequence-of-operations table. Column groups and their columns define the
 * fields, configurations are the rows keyed by integer ID, rooms from drawings are assigned to
 * configurations, and a dictionary keyed by reference string holds shared note text. Collections
 * are usually reset to null rather than left empty, so most members test for null before reading.
 * The data is saved with protobuf-net using the layout registered in DefineSOO2MetaInfo1. After
 * loading, OnDeserialized migrates older name-keyed data, drops invalid entries, rebuilds room
 * references against the live drawings and adds columns that older files lack. Rows can be
 * generated per room, merged by matching values or names, renamed from their rooms, labelled and
 * described in narrative text.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace IXRARIX.Project
{
    /// <summary>
    /// Configurations and groups point back to their owner through Manager, and several members
    /// refuse objects whose Manager is another instance. DeepCopy therefore passes the new manager
    /// into each configuration's and group's own DeepCopy instead of sharing the originals.
    /// </summary>
    public class SOO2DataManager
    {
        /// <summary>
        /// Static and writable, so one value is shared by every manager instance in the process.
        /// </summary>
        public static string SaveFilename = "SOO2.bin";
        public static int CurrentVersion = 1;

        public const int maxNumberOfNoteCharacters = 2000;
        /// <summary>
        /// Upper bound on rows. OnDeserialized trims loaded data to this count, and
        /// GenerateAllConfigurations returns false at once when the table already holds this many
        /// rows.
        /// </summary>
        public const int maxNumberOfConfigurations = 500;

        /// <summary>
        /// Name-keyed rows as read from older saves. OnDeserialized converts them into the ID-keyed
        /// dictionary and then sets this field back to null, so it is null during normal use.
        /// </summary>
        private Dictionary<string, SOO2Configuration> oldConfigurations;
        /// <summary>
        /// Rows keyed by configuration ID. The key must equal the row's own ID: OnDeserialized
        /// drops entries where they differ, and AddConfiguration asks for a new ID before storing
        /// under a key that is already taken.
        /// </summary>
        private Dictionary<int, SOO2Configuration> configurations = null;
        /// <summary>
        /// Groups keyed by group ID. Columns exist only inside groups, so every column query in
        /// this class walks these groups.
        /// </summary>
        private Dictionary<int, SOO2ColumnGroup> columnGroups = null;
        /// <summary>
        /// Name-keyed room assignments from older saves. OnDeserialized re-keys them through the
        /// new configuration IDs and then clears this field.
        /// </summary>
        private Dictionary<string, HashSet<DrawingEntity>> oldRoomAssignments;
        /// <summary>
        /// Maps a configuration ID to the drawing/room pairs assigned to it.
        /// AssignRoomToConfiguration removes a room from other sets before adding it, which keeps
        /// each room in one set.
        /// </summary>
        private Dictionary<int, HashSet<DrawingEntity>> roomAssignments = null;
        /// <summary>
        /// Group IDs in on-screen order, kept apart from columnGroups because dictionary
        /// enumeration order is not a display order. AddGroup appends to this list and RemoveGroup
        /// removes from it so that the two stay in step.
        /// </summary>
        private List<int> columnGroupDisplayOrder = null;
        /// <summary>
        /// Display toggles for the table. columnNotesVisible and columnLabelVisible are in the
        /// serialized layout; columnNarrativesVisible is not, so it returns to true after a load.
        /// </summary>
        public bool columnNotesVisible = true;
        public bool columnNarrativesVisible = true;
        public bool columnLabelVisible = true;
        /// <summary>
        /// Issues configuration IDs for new rows and for rows whose ID collides. It is not
        /// serialized; OnDeserialized and DeepCopy rebuild it from the highest configuration key.
        /// </summary>
        internal IDManager IdManager;

        /// <summary>
        /// Note text keyed by a short reference. Rows store references in configurationNote instead
        /// of the text itself, so one note can be shared by many rows and edited in one place.
        /// </summary>
        private Dictionary<string, string> sooNotes = null;

        /// <summary>
        /// Starts with every collection null; each one is created the first time something is added
        /// to it.
        /// </summary>
        public SOO2DataManager()
        {
            IdManager = new IDManager(0);
        }

        /// <summary>
        /// Builds an independent manager with the same rows, groups, notes, display order and
        /// assignments. Each configuration and group is deep-copied against the new manager, and
        /// each assigned DrawingEntity is cloned, so edits to the copy do not reach the source.
        /// Null entries in the source are left out of the copy rather than carried over.
        /// </summary>
        public SOO2DataManager DeepCopy()
        {
            SOO2DataManager copy = new SOO2DataManager();
            // Seeded with the source's highest configuration key, the same seed OnDeserialized
            // uses, because the copied rows keep their original keys.
            copy.IdManager = new IDManager(GetMaxID());

            copy.columnNotesVisible = columnNotesVisible;
            copy.columnNarrativesVisible = columnNarrativesVisible;

            // A new list is built so that reordering groups in the copy leaves the source's order
            // untouched.
            if (columnGroupDisplayOrder == null)
                copy.columnGroupDisplayOrder = null;
            else
                copy.columnGroupDisplayOrder = new List<int>(columnGroupDisplayOrder);

            if (roomAssignments == null)
            {
                copy.roomAssignments = null;
            }
            else
            {
                // Every DrawingEntity is cloned, so the copy's assignment sets share no entries
                // with the source. An ID whose set is null is left out of the copy entirely.
                copy.roomAssignments = new Dictionary<int, HashSet<DrawingEntity>>();

                foreach (int configID in roomAssignments.Keys)
                {
                    if (roomAssignments[configID] != null)
                    {
                        copy.roomAssignments[configID] = new HashSet<DrawingEntity>();
                        foreach (DrawingEntity de in roomAssignments[configID])
                        {
                            copy.roomAssignments[configID].Add(de.Clone());
                        }
                    }
                }
            }

            if (configurations == null)
                copy.configurations = null;
            else
            {
                copy.configurations = new Dictionary<int, SOO2Configuration>();

                foreach (int configID in configurations.Keys)
                {
                    if (configurations[configID] != null)
                    {
                        // The third argument is passed as true here, as in CopyConfiguration. A
                        // null result from DeepCopy drops that ID from the copy instead of storing
                        // null under it.
                        SOO2Configuration tempConfig = configurations[configID].DeepCopy(copy, null, true);

                        if (tempConfig != null)
                            copy.configurations[configID] = tempConfig;
                    }
                }
            }

            if (columnGroups == null)
                copy.columnGroups = null;
            else
            {
                copy.columnGroups = new Dictionary<int, SOO2ColumnGroup>();

                foreach (int groupID in columnGroups.Keys)
                {
                    if (columnGroups[groupID] != null)
                    {
                        // Groups are copied against the new manager in the same way; a null copy
                        // is not stored.
                        SOO2ColumnGroup tempGroup = columnGroups[groupID].DeepCopy(copy);

                        if (tempGroup != null)
                            copy.columnGroups[groupID] = tempGroup;
                    }
                }
            }

            if (sooNotes == null)
                copy.sooNotes = null;
            else
            {
                // Strings cannot be changed in place, so copying the key/value pairs gives a
                // dictionary that is independent of the source.
                copy.sooNotes = new Dictionary<string, string>();

                foreach (string reference in sooNotes.Keys)
                    copy.sooNotes.Add(reference, sooNotes[reference]);
            }

            return copy;
        }

        /// <summary>
        /// Empties the manager. Configurations and groups go through ClearConfigurations and
        /// ClearGroups, which call DeleteConfiguration and DeleteGroup on each object; setting the
        /// fields to null alone would skip those calls.
        /// </summary>
        public void DeleteManager()
        {
            roomAssignments = null;
            columnGroupDisplayOrder = null;
            sooNotes = null;
            ClearConfigurations();
            ClearGroups();
        }

        #region getters

        /// <summary>
        /// Number of groups, 0 when the dictionary is null.
        /// </summary>
        public int columnGroupCount
        {
            get
            {
                if (columnGroups == null)
                    return 0;
                return columnGroups.Keys.Count();
            }
        }

        /// <summary>
        /// Sums each group's columnCount. Null group entries count as zero, and a null dictionary
        /// gives 0.
        /// </summary>
        public int columnCount
        {
            get
            {
                if (columnGroups == null)
                    return 0;

                int tempCount = 0;

                foreach (int ID in columnGroups.Keys)
                {
                    if (columnGroups[ID] != null)
                        tempCount += columnGroups[ID].columnCount;
                }

                return tempCount;
            }
        }

        /// <summary>
        /// The same sum using each group's visible-column count, so hidden columns are left out.
        /// </summary>
        public int VisibileColumnCount
        {
            get
            {
                if (columnGroups == null)
                    return 0;

                int tempCount = 0;

                foreach (int ID in columnGroups.Keys)
                {
                    if (columnGroups[ID] != null)
                        tempCount += columnGroups[ID].visbleColumnCount;
                }

                return tempCount;
            }
        }

        /// <summary>
        /// Counts the list built by GetAllCustomColumns, which collects custom columns group by
        /// group.
        /// </summary>
        public int customColumnCount
        {
            get
            {
                if (columnGroups == null)
                    return 0;
                return GetAllCustomColumns().Count;
            }
        }

        /// <summary>
        /// Number of stored rows, including any null entries, and 0 when the dictionary is null.
        /// </summary>
        public int configurationCount
        {
            get
            {
                if (configurations == null)
                    return 0;
                return configurations.Count();
            }
        }

        /// <summary>
        /// Set to true by TransferFromOld. It is not in the serialized layout, so a loaded project
        /// starts with false.
        /// </summary>
        public bool MigratedFromOldSOO
        {
            get;
            set;
        }

        #endregion

        #region Meta Info

        /// <summary>
        /// Entry point for registering the save format. A null model falls back to protobuf-net's
        /// default model. The version argument is not consulted; the single layout in
        /// DefineSOO2MetaInfo1 is applied every time.
        /// </summary>
        public static ProtoBuf.Meta.RuntimeTypeModel DefineSOO2MetaInfo(ProtoBuf.Meta.RuntimeTypeModel model, int version)
        {
            if (model == null)
                model = ProtoBuf.Meta.RuntimeTypeModel.Default;

            model = DefineSOO2MetaInfo1(model);

            return model;
        }

        public static ProtoBuf.Meta.RuntimeTypeModel DefineSOO2MetaInfo1(ProtoBuf.Meta.RuntimeTypeModel model)
        {
            // Room assignments hold DrawingEntity values, so the entity types have to be
            // registered in the model before the types that contain them.
            if (!model.IsDefined(typeof(DrawingEntity)))
                IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model, IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion);

            // IMPORTANT!!! ADD ADDITIONAL CHECKS FOR SERIALIZATION HERE
            if (!model.IsDefined(typeof(SOO2DataManager)))
            {
                // The IsDefined guard lets this method run more than once on the same model
                // without adding the types twice. Passing false to Add turns off default member
                // discovery, so only the members listed below with numbers are written and read.
                ProtoBuf.Meta.MetaType tempMeta;

                // Field numbers identify each member on the wire, and saved files are read by
                // number. An existing number must therefore keep meaning the same member, and new
                // members need unused numbers.
                tempMeta = model.Add(typeof(TimeOfDayEntry), false);
                tempMeta.Add(1, "_Hours");
                tempMeta.Add(2, "_Minutes");
                tempMeta.Add(3, "_IsBlank");
                tempMeta.Add(4, "_IsText");
                tempMeta.Add(5, "_TextVal");

                tempMeta = model.Add(typeof(SOO2Column), false);
                tempMeta.Add(1, "_Name");
                tempMeta.Add(2, "displayText");
                tempMeta.Add(3, "minWidth");
                tempMeta.Add(4, "_columnType");
                tempMeta.Add(5, "_defaultValue");
                tempMeta.Add(6, "Visible");
                tempMeta.Add(7, "_isCustomColumn");

                tempMeta = model.Add(typeof(SOO2ColumnGroup), false);
                tempMeta.Add(1, "_ID");
                tempMeta.Add(2, "displayText");
                tempMeta.Add(3, "minWidth");
                tempMeta.Add(4, "Columns");

                tempMeta = model.Add(typeof(SOO2Configuration), false);
                tempMeta.Add(1, "_Name");
                tempMeta.Add(2, "displayText");
                tempMeta.Add(3, "_Values");
                tempMeta.Add(4, "configurationNote");
                tempMeta.Add(5, "CustomName");
                tempMeta.Add(6, "configurationNarrative");
                tempMeta.Add(7, "label");
                tempMeta.Add(8, "ID");

                // Fields 3 and 5 carry the older name-keyed data and fields 8 and 9 the ID-keyed
                // data, so files of either kind load. IdManager, columnNarrativesVisible and
                // MigratedFromOldSOO are not listed and are not saved.
                tempMeta = model.Add(typeof(SOO2DataManager), false);
                tempMeta.Add(1, "columnNotesVisible");
                tempMeta.Add(2, "columnGroupDisplayOrder");
                tempMeta.Add(3, "oldRoomAssignments");
                tempMeta.Add(4, "columnGroups");
                tempMeta.Add(5, "oldConfigurations");
                tempMeta.Add(6, "sooNotes");
                tempMeta.Add(7, "columnLabelVisible");
                tempMeta.Add(8, "roomAssignments");
                tempMeta.Add(9, "configurations");
                // The fourth slot of SetCallbacks is the after-deserialize hook, so OnDeserialized
                // runs once all of the fields above have been filled.
                tempMeta.SetCallbacks(null, null, null, "OnDeserialized");
            }

            return model;
        }

        /// <summary>
        /// Copies one row's settings onto another, which may belong to a different manager. It
        /// returns false without changing anything when either row or manager is null, or when the
        /// two tables differ in shape. It returns true after copying.
        /// </summary>
        public static bool CopyConfigurationProperties(SOO2Configuration original, SOO2Configuration copy)
        {
            if (original == null || copy == null)
                return false;
            if (original.Manager == null || copy.Manager == null)
                return false;

            // The same object needs no copying and is reported as success.
            if (original == copy)
                return true;

            //need to make sure all of the original columns/groups are in the copy
            if (original.Manager != copy.Manager)
            {
                // When the rows belong to different managers, both tables must have the same group
                // IDs and the same column count in each group. Every column name of the original
                // must also exist in the copy with the same columnType. Any mismatch fails before
                // anything is written.
                if (original.Manager.columnGroupCount != copy.Manager.columnGroupCount)
                    return false;

                foreach (int grpID in original.Manager.columnGroups.Keys)
                {
                    if (!copy.Manager.columnGroups.Keys.Contains(grpID))
                        return false;

                    SOO2ColumnGroup cpyGroup = copy.Manager.GetColumnGroup(grpID);
                    SOO2ColumnGroup orgGroup = original.Manager.GetColumnGroup(grpID);

                    if (cpyGroup == null || orgGroup == null)
                        return false;
                    if (cpyGroup.columnCount != orgGroup.columnCount)
                        return false;
                }

                List<SOO2Column> cpyCols = copy.Manager.GetAllColumns();

                foreach (SOO2Column col in original.Manager.GetAllColumns())
                {
                    bool foundCol = false;
                    foreach (SOO2Column cpyCol in cpyCols)
                    {
                        if (cpyCol.Name == col.Name)
                        {
                            if (cpyCol.columnType != col.columnType)
                                return false;

                            foundCol = true;
                            break;
                        }
                    }

                    if (!foundCol)
                        return false;
                }


            }

            //copy all properties of the configuration except values, Manager, and Name
            foreach (PropertyInfo property in typeof(SOO2Configuration).GetProperties())
            {
                // Reflection copies every public property that has a setter. A new settable
                // property on SOO2Configuration is therefore copied here automatically unless it
                // is added to this skip list.
                if (property.Name == "Values" || property.Name == "Manager" || property.Name == "Name")//skip these properties
                    continue;

                if (property.GetSetMethod() != null)
                    property.SetValue(copy, property.GetValue(original));
            }

            //copy values
            foreach (string col_name in original.Values.Keys)
            {
                // Values are written key by key over the copy's own values, so keys found only in
                // the copy keep their value. Example: original {a: True} onto copy {a: False, b:
                // 5} gives {a: True, b: 5}.
                copy.Values[col_name] = original.Values[col_name];
            }



            return true;
        }

        /// <summary>
        /// Lists the capabilities a user's row requires that a product row lacks. Only true boolean
        /// cells count as requirements. The result is a header followed by one line per missing
        /// item, or null when nothing is missing.
        /// </summary>
        public static string CompareConfigurations(SOO2Configuration assigned, SOO2Configuration fromProducts)
        {
            List<string> assignedBools = new List<string>();
            string retVal = "";


            //construct list of all capabilties that are required by the user
            foreach (var entry in assigned.Values)
            {
                // Only entries that parse as bool and are true count as required. Numbers, times
                // and false values are ignored.
                bool result = false;
                if (bool.TryParse(entry.Value, out result))
                {
                    if (result)
                        assignedBools.Add(entry.Key);
                }
            }

            //compare required to provided capabilities
            foreach (var entry in fromProducts.Values)
            {
                bool result = false;
                // A product entry is judged only when its key is required and its value parses as
                // bool; otherwise it is passed over.
                if (assignedBools.Contains(entry.Key) && bool.TryParse(entry.Value, out result))
                {
                    // The three sensor modes stand in for each other: a product lacking the
                    // requested mode still passes if it supports either of the other two. These
                    // checks index fromProducts.Values directly, so the product row must contain
                    // all three mode keys.
                    if (entry.Key == "vacancy_mode")
                    {
                        if (fromProducts.Values["occupancy_mode"].ToString() == true.ToString() || fromProducts.Values["restricted_vacancy_mode"].ToString() == true.ToString())
                            result = true;
                    }
                    if (entry.Key == "occupancy_mode")
                    {
                        if (fromProducts.Values["vacancy_mode"].ToString() == true.ToString() || fromProducts.Values["restricted_vacancy_mode"].ToString() == true.ToString())
                            result = true;
                    }
                    if (entry.Key == "restricted_vacancy_mode")
                    {
                        if (fromProducts.Values["occupancy_mode"].ToString() == true.ToString() || fromProducts.Values["vacancy_mode"].ToString() == true.ToString())
                            result = true;
                    }




                    if (!result)
                    {
                        // The header is written before the first missing item, and every item, the
                        // first included, then starts on a new line. Example: the user requires
                        // vacancy_mode and key_switch; the product has vacancy_mode False,
                        // occupancy_mode True and key_switch False. The result is the header plus
                        // one line for key_switch.
                        if (retVal == string.Empty)
                            retVal = "Missing Abilities:";

                        if (retVal.Length > 0)
                            retVal += Environment.NewLine;

                        // Display names come from the project's current manager, not from either
                        // argument's manager. A key with no matching column there is listed by its
                        // raw name.
                        SOO2Column col = Project.Instance.SOO2Manager.GetColumn(entry.Key);
                        if (col != null)
                            retVal += col.Group.displayText + ": " + col.displayText;
                        else
                            retVal += entry.Key;
                    }


                }
            }



            // Null, not an empty string, signals that nothing is missing.
            return string.IsNullOrEmpty(retVal) ? null : retVal;
        }

        /// <summary>
        /// Highest configuration key, or 0 when there are no rows. It seeds IdManager after loading
        /// and in DeepCopy.
        /// </summary>
        private int GetMaxID()
        {
            if (configurations == null || configurations.Count == 0)
                return 0;
            return configurations.Keys.Max();
        }

        /// <summary>
        /// Called by protobuf-net after a load. It runs in a fixed order: migrate old name-keyed
        /// data, validate rows and groups, repair the display order, rebuild room assignments from
        /// the live drawings, and clean note references. Then it adds columns that older files lack
        /// and fills in missing labels. Later steps rely on earlier ones having removed null and
        /// mismatched entries.
        /// </summary>
        private void OnDeserialized()
        {
            // Seeded before migration. For an older file, configurations is still null at this
            // point, so the seed is 0 and the converted rows get their IDs from there.
            IdManager = new IDManager(GetMaxID());

            //this will happen when loading project saved during SOO2 beta testing
            if (oldConfigurations != null)
            {
                configurations = new Dictionary<int, SOO2Configuration>();
                roomAssignments = new Dictionary<int, HashSet<DrawingEntity>>();

                Dictionary<string, int> newIDMap = new Dictionary<string, int>();

                foreach (SOO2Configuration config in oldConfigurations.Values)
                {
                    // Each old row gets a fresh integer ID, and the name-to-ID map lets the old
                    // name-keyed room assignments follow their row. Names must be distinct because
                    // Dictionary.Add rejects a repeated key, and every old assignment key must be
                    // one of these names.
                    int newKey = IdManager.GetNewID();
                    config.SetID(newKey);
                    newIDMap.Add(config.Name, newKey);

                    configurations[newKey] = config;
                }

                if (oldRoomAssignments != null)
                    foreach (KeyValuePair<string, HashSet<DrawingEntity>> pair in oldRoomAssignments)
                        roomAssignments[newIDMap[pair.Key]] = pair.Value;

                // Clearing the old fields means the next save writes only the ID-keyed form.
                oldConfigurations = null;
                oldRoomAssignments = null;
            }

            if (configurations != null)
            {
                // Bad keys are gathered first and removed afterwards, because a dictionary cannot
                // change while it is being enumerated. Once they are gone, an empty table becomes
                // null. A table larger than maxNumberOfConfigurations loses the key that
                // enumerates last, one at a time, until 500 remain; those removals do not go
                // through RemoveConfiguration.
                List<int> badIDs = new List<int>();
                //perform other integrity checks

                //remove any null configurations or configurations with ID lookup failures
                foreach (int ID in configurations.Keys)
                {
                    // A row is rejected when it is null, when its key differs from its own ID, or
                    // when its own OnDeserialized, given this manager, returns false.
                    if (configurations[ID] == null)
                        badIDs.Add(ID);
                    else if (configurations[ID].ID != ID)
                        badIDs.Add(ID);
                    else if (!configurations[ID].OnDeserialized(this))
                        badIDs.Add(ID);
                }

                //remove bad IDs
                foreach (int ID in badIDs)
                {
                    // Null entries are removed directly. Others go through RemoveConfiguration so
                    // that their room assignments are dropped and DeleteConfiguration runs.
                    // RemoveConfiguration can set configurations to null once it empties, which is
                    // why each pass tests for null first.
                    if (configurations != null && configurations.ContainsKey(ID) && configurations[ID] == null)
                        configurations.Remove(ID);
                    else
                        RemoveConfiguration(ID);
                }

                //limit number of configurations to maxNumberOfConfigurations
                if (configurations == null || configurations.Count == 0)
                    configurations = null;
                else
                    while (configurations.Count > maxNumberOfConfigurations)
                        configurations.Remove(configurations.Keys.Last());
            }

            // Groups get the same three checks and the same two removal paths as rows. RemoveGroup
            // also takes the ID out of the display order, and an emptied dictionary becomes null.
            if (columnGroups != null)
            {
                List<int> badIDs = new List<int>();
                //perform other integrity checks

                //remove any bad groups
                foreach (int ID in columnGroups.Keys)
                {
                    if (columnGroups[ID] == null)
                        badIDs.Add(ID);
                    else if (columnGroups[ID].ID != ID)
                        badIDs.Add(ID);
                    else if (!columnGroups[ID].OnDeserialized(this))
                        badIDs.Add(ID);
                }

                //remove bad group IDs
                foreach (int ID in badIDs)
                {
                    if (columnGroups != null && columnGroups.ContainsKey(ID) && columnGroups[ID] == null)
                        columnGroups.Remove(ID);
                    else
                        RemoveGroup(ID);
                }

                //set columnGroups to null if all groups were deller
                if (columnGroups != null && columnGroups.Count == 0)
                    columnGroups = null;
            }

            //try to repair beta sessions that are null for no apparent reason
            if (columnGroups == null && columnGroupDisplayOrder != null)
                columnGroupDisplayOrder.Clear();
            else if (columnGroups != null)
            {
                //columnGroupDisplayOrder may be null because of beta conditions
                if (columnGroupDisplayOrder == null)
                    columnGroupDisplayOrder = new List<int>();

                //build a list of objects to remove from columnGroupDisplayOrder
                List<int> grpIDsToRemove = new List<int>(columnGroupDisplayOrder);

                //check for duplicate groups in display order and when found, remove them from grpIDsToRemove
                foreach (int grpID in columnGroups.Keys)
                {
                    // grpIDsToRemove starts as a copy of the display order. Each ID that still has
                    // a group is struck from it, and any group missing from the order is appended,
                    // so whatever remains are IDs with no group. Example: order [3, 9] with groups
                    // {3, 4} becomes [3, 9, 4], then 9 is removed, leaving [3, 4]. With no groups
                    // at all, the order is simply cleared.
                    if (columnGroupDisplayOrder.Contains(grpID))
                        grpIDsToRemove.RemoveAll(x => x == grpID);
                    else
                        columnGroupDisplayOrder.Add(grpID);
                }

                //remove displayOrder IDs for any group dupliactes or Null pointers
                foreach (int grpID in grpIDsToRemove)
                    columnGroupDisplayOrder.RemoveAll(x => x == grpID);
            }



            // Assignments only mean something when rows exist, so with no rows they are discarded.
            if (configurations == null && roomAssignments != null)
            {
                roomAssignments = null;
            }
            else if (configurations != null && roomAssignments != null)
            {
                // A new dictionary is built, so entries for missing rows, missing drawings or
                // rooms no longer in their drawing fall away. Each surviving entry is recreated
                // from the live Room object that has the stored entity ID.
                Dictionary<int, HashSet<DrawingEntity>> newRoomAssignments = new Dictionary<int, HashSet<DrawingEntity>>();

                //convert soft references to hard references
                foreach (int configID in roomAssignments.Keys)
                {
                    if (!configurations.Keys.Contains(configID))
                        continue;

                    if (configurations[configID] == null)
                    {
                        configurations.Remove(configID);
                        continue;
                    }

                    if (roomAssignments[configID] != null)
                    {
                        foreach (DrawingEntity de in roomAssignments[configID])
                        {
                            // Entries whose drawing, entity manager or room list is missing or
                            // empty are skipped rather than kept.
                            BaseDesignerData dd = Project.Instance.GetDrawingData(de.DrawingID);

                            if (dd == null)
                                continue;
                            if (dd.EntMgr == null)
                                continue;

                            List<Room> rooms = dd.EntMgr.GetRooms();
                            //soft reference to entire drawing
                            if (rooms == null)
                                continue;
                            if (rooms.Count == 0)
                                continue;

                            //soft reference to room
                            foreach (Room room in rooms)
                            {
                                //hard reference to room
                                if (room.ID == de.EntityID)
                                {
                                    if (!newRoomAssignments.Keys.Contains(configID))
                                        newRoomAssignments[configID] = new HashSet<DrawingEntity>();
                                    // The break stops at the first room with the matching ID, so
                                    // one stored entry yields at most one new entry.
                                    newRoomAssignments[configID].Add(new DrawingEntity(de.DrawingID, room));

                                    break;
                                }
                            }
                        }
                    }
                }

                // No surviving entries leaves roomAssignments null, in line with the
                // null-when-empty convention.
                if (newRoomAssignments.Count <= 0)
                    roomAssignments = null;
                else
                    roomAssignments = newRoomAssignments;
            }

            //try to repair null columns
            bool hasBadData = false;
            // noteRefs maps each note reference to the rows that cite it, so references can be
            // checked once it is known whether a note dictionary was loaded. This pass runs only
            // when there are rows and at least one column.
            Dictionary<string, List<SOO2Configuration>> noteRefs = new Dictionary<string, List<SOO2Configuration>>();
            if (configurations != null && columnCount > 0)
            {
                foreach (SOO2Configuration config in configurations.Values)
                {
                    // CheckForBadValues runs on every row before that row's note is read.
                    config.CheckForBadValues();

                    //gather references in configuration notes
                    if (!string.IsNullOrWhiteSpace(config.configurationNote))
                    {
                        List<string> refs = config.GetNoteRefs();

                        // A note that yields no references is cleared. One that yields references
                        // sets hasBadData, which below triggers conversion to the reference format
                        // when no note dictionary was saved.
                        if (refs.Count <= 0)
                        {
                            config.configurationNote = "";
                        }
                        else
                        {
                            hasBadData = true;

                            foreach (string r in refs)
                            {
                                if (!noteRefs.ContainsKey(r))
                                {
                                    noteRefs.Add(r, new List<SOO2Configuration>());
                                }
                                noteRefs[r].Add(config);
                            }
                        }
                    }
                }
            }

            //convert notes to new format if needed
            if (hasBadData && sooNotes == null)
            {
                // Without a saved note dictionary, note strings are converted into references.
                // Otherwise, references with no matching note are stripped from the rows. noteRefs
                // is non-empty only when hasBadData is set, so the second branch reads sooNotes
                // only in the case where the first condition failed because sooNotes is non-null.
                ConvertNotesToNewFormat();
            }
            else
            {
                //remove any extra references in configurations that don't correspond to a real Note
                foreach (string reference in noteRefs.Keys.ToArray())
                {
                    if (!sooNotes.ContainsKey(reference))
                    {
                        foreach (SOO2Configuration config in noteRefs[reference])
                            config.RemoveNoteRef(reference);
                    }
                }
            }

            //remove/fix any notes that have bad data (commas or other delimiting characters, null values, or white-space-only references)
            if (sooNotes != null)
            {
                // Iterates a snapshot of the keys because entries are removed or renamed inside
                // the loop. Example: reference "A,1" becomes "A1" through RenameNote, which also
                // moves the reference in every row. If "A1" already exists, RenameNote returns
                // false and the entry stays as it was. A reference made only of commas and
                // whitespace goes through RemoveNote.
                foreach (string reference in sooNotes.Keys.ToArray())
                {
                    if (string.IsNullOrWhiteSpace(reference))
                    {
                        sooNotes.Remove(reference);
                    }
                    else if (sooNotes[reference] == null)
                    {
                        sooNotes.Remove(reference);
                    }
                    else if (reference.Contains(',') || reference.Contains('\n') || reference.Contains('\t'))
                    {
                        string fixedReference = reference.Replace(",", "");
                        fixedReference = fixedReference.Replace("\n", " ");
                        fixedReference = fixedReference.Replace("\t", " ");
                        if (string.IsNullOrWhiteSpace(fixedReference))
                            RemoveNote(reference);
                        else
                            RenameNote(fixedReference, reference);
                    }
                }

                //remove sooNotes if empty
                if (sooNotes.Count <= 0)
                    sooNotes = null;
            }

            // Files saved before the networked column existed have it appended to the group whose
            // displayText is OTHER. If there is no such group, nothing is added.
            if (GetColumn("Networked") == null && columnGroups != null)
            {
                SOO2ColumnGroup otherGrp = columnGroups.Values.FirstOrDefault(x => x.displayText == "OTHER");
                if (otherGrp != null)
                {
                    otherGrp.AddColumn(SOO2Column.NewSOO2Column("Networked", "NETWORKED", typeof(bool), otherGrp, false, false, true, 36));


                    //only run this code once when the column is created
                    if (configurations != null)
                    {
                        foreach (SOO2Configuration config in configurations.Values)
                        {
                            // The new column is filled from the drawings. A row is set to true
                            // when any assigned room has a connection node for which
                            // RoomSOOGeneration finds a network device product. The inner breaks
                            // stop at the first such room.
                            Dictionary<int, List<Room>> assignedRooms = GetAssignedRoomsByDrawingID(config);

                            bool configIsNetworked = false;
                            foreach (int drawingID in assignedRooms.Keys)
                            {
                                foreach (Room room in assignedRooms[drawingID])
                                {
                                    ConnectionNode[] connectedNodes = Project.Instance.Connections.GetConnectionNodesByRoom(drawingID, room.ID, false, false);

                                    //maybe exit early if there aren't any connection nodes in the room
                                    if (connectedNodes == null || connectedNodes.Length == 0)
                                        continue;

                                    List<int> results = RoomSOOGeneration.FindNetworkDeviceProductIDs(connectedNodes);
                                    if (results.Count == 0)
                                        continue;

                                    configIsNetworked = true;
                                    break;
                                }

                                if (configIsNetworked)
                                    break;
                            }

                            if (configIsNetworked)
                                config.SetCellValue("Networked", true);
                        }
                    }
                }
            }


            // The lighting-level heading follows the project's unit system each time a file loads:
            // FC for imperial units and LUX otherwise.
            if (Project.Instance.SOO2Manager != null && columnGroups != null)
            {
                foreach (SOO2ColumnGroup grp in columnGroups.Values)
                {
                    SOO2Column light_col = grp.GetColumn("target_lighting_levels");
                    if (light_col != null)
                    {
                        light_col.displayText = string.Format("TARGET LIGHTING LEVELS ({0})", Project.Instance.Units.IsImperial ? "FC" : "LUX");
                    }
                }
            }

            if (configurations != null)
            {
                // Rows without a label are numbered after the highest existing label. Example: if
                // the highest label decodes to 3, maxLabel becomes 4, and two unlabelled rows get
                // ConvertInttoAlpha(4) and ConvertInttoAlpha(5). The order among unlabelled rows
                // follows the HashSet's enumeration.
                HashSet<int> needLabels = new HashSet<int>();
                int maxLabel = 1;

                foreach (SOO2Configuration config in configurations.Values)
                {
                    if (string.IsNullOrWhiteSpace(config.label))
                        needLabels.Add(config.ID);
                    else
                    {
                        //decode the max number from the existing labels so we know where to 
                        //start with new labels
                        int dec_lab = StringHelper.ConvertFromAlpha(config.label) + 1;
                        if (dec_lab > maxLabel)
                            maxLabel = dec_lab;
                    }
                }

                foreach (int id in needLabels)
                {
                    configurations[id].label = StringHelper.ConvertInttoAlpha(maxLabel);
                    maxLabel++;
                }
            }


            // Older files get restricted_vacancy_mode in the occupancy sensor group. It is moved
            // to the index that occupancy_mode has at that moment.
            SOO2Column restrictedVacancyMode = GetColumn("restricted_vacancy_mode");
            if(restrictedVacancyMode==null && columnGroups != null)
            {
                SOO2ColumnGroup occSensorGrp = columnGroups.Values.FirstOrDefault(x => x.displayText == "OCCUPANCY SENSOR");
                if (occSensorGrp != null)
                {
                    restrictedVacancyMode = SOO2Column.NewSOO2Column("restricted_vacancy_mode", "RESTRICTED VACANCY MODE", typeof(bool), occSensorGrp, false, false, false, 36);
                    occSensorGrp.AddColumn(restrictedVacancyMode);
                    occSensorGrp.ChangeColumnDisplayOrder(restrictedVacancyMode, occSensorGrp.GetColumnDisplayOrder("occupancy_mode"));
                }
            }

            // partition_sensor and wire_guards are added to OTHER in the same way. Each is moved
            // to the index the color column has at that moment, so both end up in front of it.
            SOO2Column partitionSensor = GetColumn("partition_sensor");
            if (partitionSensor == null && columnGroups != null)
            {
                SOO2ColumnGroup other = columnGroups.Values.FirstOrDefault(x => x.displayText == "OTHER");
                if (other != null)
                {
                    partitionSensor = SOO2Column.NewSOO2Column("partition_sensor", "PARTITION SENSOR", typeof(bool), other, false, false, false, 36);
                    other.AddColumn(partitionSensor);
                    other.ChangeColumnDisplayOrder(partitionSensor, other.GetColumnDisplayOrder("color"));
                }
            }

            SOO2Column wireGuards = GetColumn("wire_guards");
            if (wireGuards == null && columnGroups != null)
            {
                SOO2ColumnGroup other = columnGroups.Values.FirstOrDefault(x => x.displayText == "OTHER");
                if (other != null)
                {
                    wireGuards = SOO2Column.NewSOO2Column("wire_guards", "WIRE GUARDS", typeof(bool), other, false, false, false, 36);
                    other.AddColumn(wireGuards);
                    other.ChangeColumnDisplayOrder(wireGuards, other.GetColumnDisplayOrder("color"));
                }
            }

            // When the color column is added, every existing row gets a colour from one
            // DistintColorGenerator instead of the blank default the column carries.
            SOO2Column colorColumn = GetColumn("Color");
            if (colorColumn == null && columnGroups != null)
            {
                SOO2ColumnGroup other = columnGroups.Values.FirstOrDefault(x => x.displayText == "OTHER");
                if (other != null)
                {
                    colorColumn = SOO2Column.NewSOO2Column("color", "COLOR", typeof(SOO2DataManager.SOOColor), other, new SOO2DataManager.SOOColor(true), false, false, 36);
                    other.AddColumn(colorColumn);

                    //only run this code once when the column is created
                    if (configurations != null)
                    {
                        var dColor = new DistintColorGenerator();
                        foreach (SOO2Configuration config in configurations.Values)
                        {
                            SetCellValue(config, colorColumn, new SOO2DataManager.SOOColor(dColor.GetStandardDistictColor()));
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds SOO2 data from the project's older SOOManager. It creates one row per old
        /// configuration and carries over that configuration's room assignments, notes and mapped
        /// column values. A room is reassigned only if its entity still exists in its drawing and
        /// is a Room.
        /// </summary>
        public void TransferFromOld()
        {
            MigratedFromOldSOO = true;

            Dictionary<SOO2Configuration, int> matching = new Dictionary<SOO2Configuration, int>();

            if (Project.Instance.SOOManager != null)
            {
                foreach (SOOSpaceConfiguration old_config in Project.Instance.SOOManager.GetConfigurations())
                {
                    SOO2Configuration new_config = CreateConfiguration(old_config.Name);

                    if (new_config != null)
                    {
                        matching.Add(new_config, old_config.ID);

                        //handle room assignments
                        List<DrawingEntity> assigned_rooms = Project.Instance.SOOManager.GetRoomsAssignedToConfiguration(old_config.ID);

                        if (assigned_rooms != null)
                        {
                            foreach (DrawingEntity assigned_room in assigned_rooms)
                            {
                                IXRARIX.BaseDesigner.EntityManager.EntityManager mgr = Project.Instance.GetDrawingEntities(assigned_room.DrawingID);

                                if (mgr != null)
                                {
                                    Entity ent = mgr.GetEntity(assigned_room.EntityID);

                                    if (ent != null)
                                    {
                                        if (ent is Room)
                                            AssignRoomToConfiguration(new_config, ent as Room, assigned_room.DrawingID);
                                    }
                                }
                            }
                        }

                        //handle driver column
                        if (!string.IsNullOrEmpty(old_config.Notes))
                            new_config.configurationNote = old_config.Notes;

                        // SooColumnMatching maps each old column name to a new one. Values are
                        // converted by the new column's type; a value that does not parse as bool
                        // or int is skipped.
                        foreach (KeyValuePair<string, string> keyval in SooColumnMatching)
                        {
                            string old_value = old_config.GetColumnValueByName(keyval.Key);

                            if (!string.IsNullOrEmpty(old_value))
                            {
                                SOO2Column new_col = GetColumn(keyval.Value);

                                if (new_col != null)
                                {
                                    if (new_col.columnType == typeof(bool))
                                    {
                                        bool new_val = false;
                                        if (bool.TryParse(old_value, out new_val))
                                        {
                                            new_config.SetCellValue(new_col, new_val);
                                        }
                                    }
                                    else if (new_col.columnType == typeof(int))
                                    {
                                        int new_val = 0;
                                        if (int.TryParse(old_value, out new_val))
                                        {
                                            new_config.SetCellValue(new_col, new_val);
                                        }
                                    }
                                    else // time column
                                    {
                                        // Other column types are treated as times. The value is
                                        // first tried as a TimeOfDayEntry. If it has a colon after
                                        // the first character, it is also read with
                                        // IntFromDirtyString, adding 12 when it contains pm.
                                        // Example: "8:30 pm" gives hours 8 + 12 = 20 and minutes
                                        // 30.
                                        object new_val = TimeOfDayEntry.FromString(old_value);

                                        if (new_val != null)
                                        {
                                            new_config.SetCellValue(new_col, new_val);
                                        }

                                        if (old_value.IndexOf(':') > 0)
                                        {
                                            string[] time_tokens = old_value.Split(':');

                                            //need to handle different string formats here
                                            int hours = 8;
                                            int mins = 0;

                                            if (time_tokens.Length >= 1)
                                            {
                                                hours = StringHelper.IntFromDirtyString(time_tokens[0]);
                                            }

                                            if (time_tokens.Length >= 2)
                                            {
                                                mins = StringHelper.IntFromDirtyString(time_tokens[1]);
                                            }

                                            if (old_value.ToLower().Contains("pm"))
                                                hours += 12;

                                            new_config.SetCellValue(new_col, new TimeOfDayEntry(hours, mins));
                                        }

                                        new_config.SetCellValue(new_col, old_value);
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Creates rows for every room not yet assigned in the layout drawings. It returns false
        /// without changes when the table is already at maxNumberOfConfigurations, and true
        /// otherwise. mergeType decides whether rooms share rows. trimForSingleRooms is passed on
        /// to the final renaming pass.
        /// </summary>
        public bool GenerateAllConfigurations(MergeType mergeType, bool trimForSingleRooms = true)
        {
            if (configurations == null)
                configurations = new Dictionary<int, SOO2Configuration>();

            int unique = 1;

            if (configurationCount >= maxNumberOfConfigurations)
                return false;


            foreach (BaseDesignerData data in Project.Instance.GetLayoutDesignerData())
            {
                data.EntMgr.InvalidateLookups();//just in case user has aggressively gotten rid of bad data

                List<Room> rooms = GetAllUnassignedRoomsInDrawing(data.ID);

                foreach (Room rm in rooms)
                {
                    if (rm == null)
                        continue;


                    Room room = rm;
                    if (!rooms.Contains(room))
                        continue;

                    // A row is generated for each unassigned room. The shared counter unique is
                    // passed by reference, so its value carries across rooms and drawings.
                    SOO2Configuration newConfig = RoomSOOGeneration.GenerateRoomSOOConfig(data.ID, room.ID, this, true, ref unique, false);
                    SOO2Configuration mergeConfig;
                    // room: every generated row is kept and named "label on drawing", e.g. "Office
                    // 101 on Level 1". capabilities: the first existing row with identical values
                    // is reused. name: a matching row must also already cover the same room type;
                    // if none does, the new row is named after the room label with its numbers
                    // trimmed.
                    if (mergeType == MergeType.room)
                    {
                        mergeConfig = newConfig;
                        string newName = string.Format("{0} on {1}", room.Label, data.Name);
                        mergeConfig.RenameConfiguration(newName, false);
                    }
                    else if (mergeType == MergeType.capabilities)
                    {
                        mergeConfig = FindMatchingConfiguration(newConfig);
                    }
                    else
                    {
                        mergeConfig = FindMatchingConfiguration(newConfig, StringHelper.TrimRoomNumbers(room.Label.ToLower(), true));
                        if (mergeConfig == newConfig)
                        {
                            string newName = StringHelper.TrimRoomNumbers(room.Label, false);
                            mergeConfig.RenameConfiguration(newName, false);
                        }
                    }

                    // FindMatchingConfiguration returns its own argument when nothing matches. A
                    // different reference therefore means an existing row was chosen, and the
                    // generated one is discarded.
                    if (mergeConfig != newConfig)
                        newConfig.DeleteConfiguration();

                    // A row equal to every column default carries no requirements, so it is
                    // deleted and the room stays unassigned.
                    if (IsBlankConfiguration(mergeConfig))
                        mergeConfig.DeleteConfiguration();
                    else
                    {
                        if (!HasConfiguration(mergeConfig))
                            AddConfiguration(mergeConfig);

                        AssignRoomToConfiguration(mergeConfig, room, data.ID);
                    }
                }
            }

            // After all drawings, stale assignments are pruned, non-custom names are rebuilt from
            // the assigned rooms, and labels are reassigned in display-name order.
            UpdateRoomAssignments();
            UpdateNamesByRoomAssignment(trimForSingleRooms);
            RegenConfigLabels();

            return true;
        }

        /// <summary>
        /// Builds the standard five groups and their columns, but only when no groups exist yet. A
        /// null group from AddGroup stops the setup early, leaving only the groups added so far.
        /// </summary>
        public void InitializeColumnGroups()
        {
            if (columnGroups == null)
            {
                SOO2ColumnGroup grp = AddGroup(SOO2ColumnGroup.NewSOO2ColumnGroup(this, "OCCUPANCY SENSOR", 118));
                if (grp == null)
                    return;
                // The arguments after the group are the default value, two flags and the minimum
                // width. The first string is the name used by GetColumn, GenerateNarrative,
                // CompareConfigurations and the cell dictionaries.
                grp.AddColumn(SOO2Column.NewSOO2Column("vacancy_mode", "VACANCY MODE (MANUAL ON)", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("restricted_vacancy_mode", "RESTRICTED VACANCY MODE", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("occupancy_mode", "OCCUPANCY MODE (AUTO ON)", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("sensor_time_out", "SENSOR TIME OUT PERIOD (MINUTES)", typeof(int), grp, 0, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("dual_technology", "DUAL TECHNOLOGY", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("occupied_level", "OCCUPIED LEVEL (%)", typeof(int), grp, 100, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("unoccupied_level", "UNOCCUPIED LEVEL (%)", typeof(int), grp, 0, false, false, 36));

                grp = AddGroup(SOO2ColumnGroup.NewSOO2ColumnGroup(this, "TIME CLOCK", 75));
                if (grp == null)
                    return;
                grp.AddColumn(SOO2Column.NewSOO2Column("schedule_on", "SCHEDULE ON TIME", typeof(TimeOfDayEntry), grp, new TimeOfDayEntry(true), false, true, 70));
                grp.AddColumn(SOO2Column.NewSOO2Column("schedule_off", "SCHEDULE OFF TIME", typeof(TimeOfDayEntry), grp, new TimeOfDayEntry(true), false, true, 70));
                grp.AddColumn(SOO2Column.NewSOO2Column("schedule_override", "SCHEDULE OVERRIDE SWITCH", typeof(bool), grp, false, false, true, 36));

                grp = AddGroup(SOO2ColumnGroup.NewSOO2ColumnGroup(this, "WALL SWITCH", 80));
                if (grp == null)
                    return;
                grp.AddColumn(SOO2Column.NewSOO2Column("manual_onoff", "MANUAL (ON/OFF)", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("manual_dimming", "MANUAL DIMMING", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("key_switch", "KEY SWITCH", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("scene_control", "SCENE CONTROL", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("graphic_touchscreen", "GRAPHIC TOUCHSCREEN", typeof(bool), grp, false, false, true, 36));

                grp = AddGroup(SOO2ColumnGroup.NewSOO2ColumnGroup(this, "DAYLIGHT SENSOR", 108));
                if (grp == null)
                    return;
                grp.AddColumn(SOO2Column.NewSOO2Column("dl_switching", "SWITCHING (ON/OFF)", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("dl_dimming", "DIMMING", typeof(bool), grp, false, false, true, 36));
                // For non-imperial projects, the FC in this heading is replaced by LUX when a file
                // is loaded.
                grp.AddColumn(SOO2Column.NewSOO2Column("target_lighting_levels", "TARGET LIGHTING LEVELS (FC)", typeof(int), grp, 0, false, true, 36));

                grp = AddGroup(SOO2ColumnGroup.NewSOO2ColumnGroup(this, "OTHER", 48));
                if (grp == null)
                    return;
                grp.AddColumn(SOO2Column.NewSOO2Column("exterior_location", "EXTERIOR LOCATION", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("plug_load_control", "PLUG LOAD CONTROL", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("wet_location", "HIGH HUMIDITY / LOW TEMPERATURE", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("bas_interface", "BAS INTERFACE", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("av_interface", "AV INTERFACE", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("local_contact_input", "LOCAL CONTACT CLOSURE INPUT", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("local_contact_output", "LOCAL CONTACT CLOSURE OUTPUT", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("battery_backup", "EMERGENCY SHUNTING", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("networked", "NETWORKED", typeof(bool), grp, false, false, true, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("partition_sensor", "PARTITION SENSOR", typeof(bool), grp, false, false, false, 36));
                grp.AddColumn(SOO2Column.NewSOO2Column("wire_guards", "WIRE GUARDS", typeof(bool), grp, false, false, false, 36));
                // The color column defaults to a blank SOOColor, which IsBlankConfiguration
                // compares by its text form like any other default.
                grp.AddColumn(SOO2Column.NewSOO2Column("color", "COLOR", typeof(SOOColor), grp, new SOOColor(true), false, false, 36));

            }
        }

        /// <summary>
        /// Attempts to add a column group to the data manager. Will fail if group or ID of grouping is null.
        /// </summary>
        /// <param name="group">Column group to be added</param>
        /// 
        /// <returns>Returns original group</returns>
        public SOO2ColumnGroup AddGroup(SOO2ColumnGroup group)
        {
            // A group whose ID is already stored is not added, yet it is still returned, so a
            // non-null result does not prove the group was added.
            if (group != null)
            {
                if (columnGroups == null)
                    columnGroups = new Dictionary<int, SOO2ColumnGroup>();

                if (!columnGroups.Keys.Contains(group.ID))
                {
                    columnGroups[group.ID] = group;

                    if (columnGroupDisplayOrder == null)
                        columnGroupDisplayOrder = new List<int>();

                    if (!columnGroupDisplayOrder.Contains(group.ID))
                        columnGroupDisplayOrder.Add(group.ID);
                }
            }

            return group;
        }

        /// <summary>
        /// Attempts to add a configuration to the data manager. Will fail if config is null or 
        /// belongs to another data manager. If a configuration with the same ID exists within 
        /// the data manager, the configuration is given a new ID.
        /// </summary>
        /// <param name="config">SOO2 Configuration</param>
        /// <returns>Returns the ID of the configuration after it has been added</returns>
        public int AddConfiguration(SOO2Configuration config)
        {
            // Rows owned by another manager are refused with -1. A key collision is resolved by
            // asking IdManager for a new ID before storing.
            if (config == null)
                return -1;

            if (config.Manager != this)
                return -1;

            if (configurations == null)
                configurations = new Dictionary<int, SOO2Configuration>();



            if (configurations.ContainsKey(config.ID))
                config.SetID(IdManager.GetNewID());

            configurations[config.ID] = config;
            return config.ID;
        }

        /// <summary>
        /// Removes a column group from the data manager.
        /// </summary>
        /// <param name="group">Column group to be removed</param>
        public void RemoveGroup(SOO2ColumnGroup group)
        {
            // The key is found by reference, while the display order is cleaned by group.ID.
            // DeleteGroup runs after the group has left both collections, and an emptied
            // dictionary becomes null.
            if (columnGroups != null && group != null)
            {
                int grpID = -1;
                foreach (int ID in columnGroups.Keys)
                {
                    if (columnGroups[ID] == group)
                    {
                        grpID = ID;
                        break;
                    }
                }

                if (grpID >= 0)
                    columnGroups.Remove(grpID);

                if (columnGroupDisplayOrder != null && columnGroupDisplayOrder.Contains(group.ID))
                    columnGroupDisplayOrder.Remove(group.ID);

                group.DeleteGroup();

                if (columnGroups.Count <= 0)
                    columnGroups = null;
            }
        }

        /// <summary>
        /// Removes a group from the data manager.
        /// </summary>
        /// <param name="groupID">ID of column group to be removed</param>
        public void RemoveGroup(int groupID)
        {
            // Resolves the ID to the stored group and removes it through the object overload.
            if (columnGroups != null && columnGroups.Keys.Contains(groupID))
                RemoveGroup(columnGroups[groupID]);
        }

        /// <summary>
        /// Removes all column groups from the data manager.
        /// </summary>
        public void ClearGroups()
        {
            if (columnGroups != null)
            {
                // Iterates a copied list because RemoveGroup changes the dictionary and may set it
                // to null.
                foreach (SOO2ColumnGroup group in new List<SOO2ColumnGroup>(columnGroups.Values))
                    RemoveGroup(group);

                columnGroups = null;
            }
        }

        /// <summary>
        /// Searches the data manager to determine whether a column group is present.
        /// </summary>
        /// <param name="groupID">Column group ID to be searched for</param>
        /// 
        /// <returns>Returns true if group is present within the data manager, otherwise, returns false</returns>
        public bool HasGroup(int groupID)
        {
            if (columnGroups == null)
                return false;
            return columnGroups.Keys.Contains(groupID);
        }

        /// <summary>
        /// Searches the data manager to determine whether a column group is present.
        /// </summary>
        /// <param name="group">Column group to be searched for</param>
        /// 
        /// <returns>Returns true if group is present within the data manager, otherwise, returns false</returns>
        public bool HasGroup(SOO2ColumnGroup group)
        {
            if (columnGroups == null)
                return false;
            // Membership is by reference, so an equal group under another reference is not found.
            return columnGroups.Values.Contains(group);
        }

        /// <summary>
        /// Gets a column group within the data manager.
        /// </summary>
        /// <param name="groupID">ID of column group</param>
        /// 
        /// <returns>Returns null if group does not exist, otherwise, returns the group</returns>
        public SOO2ColumnGroup GetColumnGroup(int groupID)
        {
            if (columnGroups == null)
                return null;
            if (columnGroups.Keys.Contains(groupID))
                return columnGroups[groupID];
            return null;
        }

        /// <summary>
        /// Gets a list of all column groups within the data manager.
        /// </summary>
        /// 
        /// <returns>Returns list of column groups within the data manager</returns>
        public List<SOO2ColumnGroup> GetAllColumnGroups()
        {
            if (columnGroups == null)
                return new List<SOO2ColumnGroup>();
            // A new list, so adding to or removing from the result does not change the manager.
            return new List<SOO2ColumnGroup>(columnGroups.Values);
        }

        public List<int> GetColumnGroupIDsInDisplayedOrder()
        {
            if (columnGroupDisplayOrder == null)
                return new List<int>();
            // A copy, so callers cannot reorder the manager's list directly;
            // ChangeColumnGroupDisplayOrder exists for that.
            return new List<int>(columnGroupDisplayOrder);
        }

        /// <summary>
        /// Changes the display order within the manger. Shifts right if new index is greater. Shifts left if new index is lesser.
        /// </summary>
        /// <param name="groupID">ID of column group</param>
        /// <param name="new_index">Desired index</param>
        public void ChangeColumnGroupDisplayOrder(int groupID, int new_index)
        {
            // An unknown group or an out-of-range index leaves the order unchanged. The group is
            // taken out and then inserted at new_index in the shortened list. Example: [5, 7, 9]
            // moving 5 to index 2 gives [7, 9] then [7, 9, 5]; moving 9 to index 0 gives [9, 5,
            // 7].
            if (columnGroups == null || columnGroupDisplayOrder == null || new_index < 0)
                return;
            if (!columnGroupDisplayOrder.Contains(groupID) || new_index >= columnGroupDisplayOrder.Count)
                return;

            int current_index = columnGroupDisplayOrder.IndexOf(groupID);

            if (current_index == new_index)
                return;

            columnGroupDisplayOrder.RemoveAt(current_index);

            if (new_index > current_index)
                columnGroupDisplayOrder.Insert(new_index, groupID);
            else
                columnGroupDisplayOrder.Insert(new_index, groupID);

        }

        /// <summary>
        /// Changes the display order within the manger. Shifts right if new index is greater. Shifts left if new index is lesser.
        /// </summary>
        /// <param name="group">Column group</param>
        /// <param name="new_index">Desired index</param>
        public void ChangeColumnGroupDisplayOrder(SOO2ColumnGroup group, int new_index)
        {
            if (group != null)
                ChangeColumnGroupDisplayOrder(group.ID, new_index);
        }

        /// <summary>
        /// Gets the display order (index) for a given column group.
        /// </summary>
        /// <param name="groupID">ID of column group</param>
        /// 
        /// <returns>Returns current index/display order</returns>
        public int GetGroupDisplayOrder(int groupID)
        {
            // Returns -1 when there is no order list or the group is not in it.
            if (columnGroupDisplayOrder == null)
                return -1;

            if (!columnGroupDisplayOrder.Contains(groupID))
                return -1;

            return columnGroupDisplayOrder.IndexOf(groupID);
        }

        /// <summary>
        /// Gets the display order (index) for a given column group.
        /// </summary>
        /// <param name="group">Column group</param>
        /// 
        /// <returns>Returns current index/display order</returns>
        public int GetGroupDisplayOrder(SOO2ColumnGroup group)
        {
            // Membership is checked by reference first, so a different group object with the same
            // ID gives -1.
            if (group == null || columnGroups == null)
                return -1;
            if (!columnGroups.Values.Contains(group))
                return -1;

            return GetGroupDisplayOrder(group.ID);
        }

        /// <summary>
        /// Gets a list of all columns within the data manager.
        /// </summary>
        /// 
        /// <returns>Returns list of columns within the data manager</returns>
        public List<SOO2Column> GetAllColumns()
        {
            // Columns are collected group by group in dictionary enumeration order, not in the
            // display order of groups.
            if (columnGroups == null)
                return new List<SOO2Column>();

            List<SOO2Column> allColumns = new List<SOO2Column>();

            foreach (int ID in columnGroups.Keys)
            {
                if (columnGroups[ID] != null)
                    allColumns.AddRange(columnGroups[ID].GetAllColumns());
            }

            return allColumns;
        }

        public List<string> GetAllColumnNames()
        {
            // The name list is built by SOO2Column for this manager; IsBlankConfiguration relies
            // on it covering every column.
            return SOO2Column.GetAllColumnNames(this);
        }

        public List<SOO2Column> GetAllCustomColumns()
        {
            if (columnGroups == null)
                return new List<SOO2Column>();

            List<SOO2Column> allColumns = new List<SOO2Column>();

            foreach (int ID in columnGroups.Keys)
            {
                if (columnGroups[ID] != null)
                    allColumns.AddRange(columnGroups[ID].GetAllCustomColumns());
            }

            return allColumns;
        }

        /// <summary>
        /// Removes all custom columns from the data manager.
        /// </summary>
        public void RemoveAllCustomColumns()
        {
            // Iterates the separate list returned by GetAllCustomColumns, not a group's own
            // collection, while each column's DeleteColumn runs.
            List<SOO2Column> columns = GetAllCustomColumns();

            if (columns.Count <= 0)
                return;

            foreach (SOO2Column col in columns)
            {
                col.DeleteColumn();
            }
        }

        /// <summary>
        /// Returns the first match in dictionary order, using SOO2ColumnGroup.GetColumn's matching.
        /// A null name or no groups gives null.
        /// </summary>
        public SOO2Column GetColumn(string column_name)
        {
            if (columnGroups == null || column_name == null)
                return null;

            foreach (int group_id in columnGroups.Keys)
            {
                if (columnGroups[group_id] == null)
                    continue;
                SOO2Column col = columnGroups[group_id].GetColumn(column_name);

                if (col != null)
                    return col;
            }

            return null;
        }

        public bool HasColumn(SOO2Column col)
        {
            // True when any group holds this column object.
            if (col == null)
                return false;
            if (columnGroups == null)
                return false;

            foreach (int group_id in columnGroups.Keys)
            {
                if (columnGroups[group_id] != null && columnGroups[group_id].HasColumn(col))
                    return true;
            }

            return false;
        }

        public bool HasColumn(string column_name)
        {
            // Like the overload above, but the match is left to each group's name lookup.
            if (column_name == null)
                return false;
            if (columnGroups == null)
                return false;

            foreach (int group_id in columnGroups.Keys)
            {
                if (columnGroups[group_id] != null && columnGroups[group_id].HasColumn(column_name))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Changes the display order of a column within its group. Shifts right if new index is greater. Shifts left if new index is lesser.
        /// </summary>
        /// <param name="col">Column to be moved</param>
        /// <param name="new_index">New desired index</param>
        public void ChangeColumnDisplayOrder(SOO2Column col, int new_index)
        {
            // Delegates to the column's own group, so the index counts within that group only.
            if (col != null && col.Group != null)
                col.Group.ChangeColumnDisplayOrder(col, new_index);
        }

        /// <summary>
        /// Changes the display order of a column with its group. Shifts right if new index is greater. Shifts left if new index is lesser.
        /// </summary>
        /// <param name="column_name">Column name of column to be moved</param>
        /// <param name="new_index">New desired index</param>
        public void ChangeColumnDisplayOrder(string column_name, int new_index)
        {
            // The column is found by name first; an unknown name gives null, which the overload
            // above ignores.
            ChangeColumnDisplayOrder(GetColumn(column_name), new_index);
        }

        /// <summary>
        /// Gets the display order (index) of a specified column within its group.
        /// </summary>
        /// <param name="col">Column</param>
        /// 
        /// <returns>Returns current index within the group</returns>
        public int GetColumnDisplayOrder(SOO2Column col)
        {
            // The index counts within the owning group, not across the table. Groups are tried in
            // dictionary order until one reports a non-negative index.
            if (columnGroups == null || col == null)
                return -1;

            int index = -1;

            foreach (SOO2ColumnGroup grp in columnGroups.Values)
            {
                index = grp.GetColumnDisplayOrder(col);

                if (index >= 0)
                    return index;
            }

            return -1;
        }

        /// <summary>
        /// Gets the display order (index) of a specified column within its group.
        /// </summary>
        /// <param name="column_name">Column name</param>
        /// 
        /// <returns>Returns current index within the group</returns>
        public int GetColumnDisplayOrder(string column_name)
        {
            // Same search by name; the first group that knows the name decides the result.
            if (columnGroups == null || column_name == null)
                return -1;

            int index = -1;

            foreach (SOO2ColumnGroup grp in columnGroups.Values)
            {
                index = grp.GetColumnDisplayOrder(column_name);

                if (index >= 0)
                    return index;
            }

            return -1;
        }

        /// <summary>
        /// Gets the SOO2 Column Group that a column belongs to.
        /// </summary>
        /// <param name="col">Column</param>
        /// 
        /// <returns>Returns the assigned Column Group</returns>
        public SOO2ColumnGroup GetGroupOfColumn(SOO2Column col)
        {
            // The first group in dictionary order that holds the column object, or null.
            if (columnGroups == null || col == null)
                return null;

            foreach (SOO2ColumnGroup grp in columnGroups.Values)
            {
                if (grp.HasColumn(col))
                    return grp;
            }

            return null;
        }

        public SOO2ColumnGroup GetGroupOfColumn(string column_name)
        {
            if (columnGroups == null || column_name == null)
                return null;

            foreach (SOO2ColumnGroup grp in columnGroups.Values)
            {
                if (grp.HasColumn(column_name))
                    return grp;
            }

            return null;
        }

        /// <summary>
        /// Sets the group of a column and moves the column into the group.
        /// </summary>
        /// <param name="col">Column to be added to group</param>
        /// <param name="group">Group that the column is to be added to</param>
        public void MoveColumnToOtherGroup(SOO2Column col, SOO2ColumnGroup group)
        {
            // Delegates to the static group method, which does the moving between groups.
            SOO2ColumnGroup.MoveColumnToOtherGroup(col, group);
        }

        /// <summary>
        /// Generates a configuration object and adds it to the data manager.
        /// </summary>
        /// <param name="name">Name of the new configuration</param>
        /// 
        /// <returns>Returns generated configuration</returns>
        public SOO2Configuration CreateConfiguration(string name)
        {
            // The row is stored before its label is chosen, so GetNextAvailableLabel counts it
            // among the rows. Storing by key replaces any row already held under the same ID.
            SOO2Configuration newConfig = SOO2Configuration.NewSOO2Configuration(this, name, "", true);

            if (newConfig == null)
                return null;

            if (configurations == null)
                configurations = new Dictionary<int, SOO2Configuration>();

            configurations[newConfig.ID] = newConfig;
            newConfig.label = GetNextAvailableLabel();
            return newConfig;
        }

        /// <summary>
        /// Removes a configuration from the data manager.
        /// </summary>
        /// <param name="config">SOO2 Configuration to be removed</param>
        public bool RemoveConfiguration(SOO2Configuration config)
        {
            // Finds the key by reference, removes the row and its room assignments, then calls
            // DeleteConfiguration while the row still has a Manager. The result is true whenever
            // both config and the dictionary are non-null, whether or not the row was found.
            if (config == null || configurations == null)
                return false;

            int key = 0;
            bool found = false;
            foreach (KeyValuePair<int, SOO2Configuration> pair in configurations)
            {
                if (pair.Value == config)
                {
                    key = pair.Key;
                    found = true;
                    break;
                }
            }

            if (found)
            {
                configurations.Remove(key);
                if (configurations.Count <= 0)
                    configurations = null;
            }

            if (found && roomAssignments != null && roomAssignments.Keys.Contains(key))
            {
                roomAssignments.Remove(key);
            }

            if (config.Manager != null)
                config.DeleteConfiguration();

            if (configurations != null && configurations.Count <= 0)
                configurations = null;

            return true;
        }

        /// <summary>
        /// Removes a configuration from the data manager using the ID as the search parameter.
        /// </summary>
        /// <param name="configID">SOO2 Configuration ID to remove</param>
        public bool RemoveConfiguration(int configID)
        {
            // An unknown ID gives null, which the overload above answers with false.
            SOO2Configuration config = GetConfiguration(configID);

            return RemoveConfiguration(config);
        }

        /// <summary>
        /// Copies a configuration. If the configuration cannot be found, returns null.
        /// </summary>
        /// <param name="configconfigId">Configuration SOO ID</param>
        /// <param name="newName">New name for new configuration copy</param>
        /// <returns></returns>
        public SOO2Configuration CopyConfiguration(int configconfigId, string newName)
        {
            // The copy is made with DeepCopy against this manager under the new name and is stored
            // under its own ID. Null is returned when the original is unknown or the copy fails.
            SOO2Configuration original = GetConfiguration(configconfigId);
            if (original != null)
            {
                SOO2Configuration copy = original.DeepCopy(this, newName, true);
                if (copy != null)
                {
                    if (configurations == null)
                        configurations = new Dictionary<int, SOO2Configuration>();

                    configurations[copy.ID] = copy;
                }
                return copy;
            }

            return null;
        }

        /// <summary>
        /// Clears all SOO2 Configurations.
        /// </summary>
        public void ClearConfigurations()
        {
            // Works on a snapshot because RemoveConfiguration changes the dictionary and may null
            // it; room assignments are discarded with the rows.
            if (configurations != null)
            {
                foreach (SOO2Configuration config in new List<SOO2Configuration>(configurations.Values))
                    RemoveConfiguration(config);

                configurations = null;
                roomAssignments = null;
            }
        }

        /// <summary>
        /// Renames the indicated configuration.
        /// </summary>
        /// <param name="config">Configuration to be renamed</param>
        /// <param name="new_name">New name for the config</param>
        /// 
        /// <returns>Returns true if config is renamed, otherwise, returns false</returns>
        public bool RenameConfiguration(SOO2Configuration config, string new_name)
        {
            if (config == null)
                return false;

            // Passes true as the second argument, whereas the generated renames in this class pass
            // false.
            return config.RenameConfiguration(new_name, true);
        }

        /// <summary>
        /// Determines whether a configuration is present within the data manager.
        /// </summary>
        /// <param name="config">Configuration</param>
        /// 
        /// <returns>Returns true if configuration exists, otherwise, returns false</returns>
        public bool HasConfiguration(SOO2Configuration config)
        {
            if (configurations == null)
                return false;
            // Membership is by reference.
            return configurations.Values.Contains(config);
        }

        /// <summary>
        /// Determines whether a configuration is present within the data manager.
        /// </summary>
        /// <param name="configuration_id">Configuration SOO ID</param>
        /// 
        /// <returns>Returns true if configuration exists, otherwise, returns false</returns>
        public bool HasConfiguration(int configuration_id)
        {
            if (configurations == null)
                return false;
            return configurations.Keys.Contains(configuration_id);
        }

        /// <summary>
        /// Determines whether a space has been assigned the name provided.
        /// </summary>
        /// <param name="aName">Name to be checked for uniqueness</param>
        /// 
        /// <returns>Returns true if name is used, otherwise returns false.</returns>        
        public bool ConfigurationNameUsed(string aName)
        {
            if (configurations == null)
                return false;
            // Compares displayText, not Name, and ignores case.
            return configurations.Values.Select(x => x.displayText.ToUpper()).ToList().Contains(aName.ToUpper());
        }

        public SOO2Configuration FindMatchingConfiguration(SOO2Configuration config, string name = "")
        {
            // Returns the first stored row with the same number of values and the same value under
            // every key except color. When name is given, the row must also have that trimmed room
            // type among its assigned rooms. If nothing matches, config itself comes back, so
            // callers test the result by reference. Example: {a: True, color: red} matches {a:
            // True, color: blue}.
            if (configurations == null || config == null)
                return config;

            foreach (KeyValuePair<int, SOO2Configuration> pair in configurations)
            {
                bool matching = false;

                if (config.Values.Count != pair.Value.Values.Count)
                    continue;

                if (!(string.IsNullOrEmpty(name) || GetRoomTypesInConfiguration(pair.Value).Contains(StringHelper.TrimRoomNumbers(name, true))))
                    continue;

                matching = true;

                foreach (KeyValuePair<string, string> pair2 in pair.Value.Values)
                {
                    string otherVal;
                    if (!config.Values.TryGetValue(pair2.Key, out otherVal))
                    {
                        matching = false;
                        break;
                    }

                    if (otherVal == pair2.Value || pair2.Key == "color")
                        continue;

                    matching = false;
                    break;
                }

                if (matching)
                    return pair.Value;
            }

            return config;
        }

        public SOO2Configuration FindMatchingConfiguration(List<SOO2Configuration> configsToSearch, SOO2Configuration configToFind, string name = "")
        {
            // Same matching over a list the caller supplies, except that the name test is a
            // substring check on the candidate's Name rather than its assigned room types.
            if (configsToSearch == null || configsToSearch.Count <= 0 || configToFind == null)
                return configToFind;

            foreach (SOO2Configuration config in configsToSearch)
            {
                bool matching = false;

                if (configToFind.Values.Count != config.Values.Count)
                    continue;

                if (!(string.IsNullOrEmpty(name) || config.Name.Contains(StringHelper.TrimRoomNumbers(name, true))))
                    continue;

                matching = true;

                foreach (KeyValuePair<string, string> pair2 in config.Values)
                {
                    string otherVal;
                    if (!configToFind.Values.TryGetValue(pair2.Key, out otherVal))
                    {
                        matching = false;
                        break;
                    }

                    if (otherVal == pair2.Value || pair2.Key == "color")
                        continue;

                    matching = false;
                    break;
                }

                if (matching)
                    return config;
            }

            return configToFind;
        }

        /// <summary>
        /// Gets all of the configurations within the data manager.
        /// </summary>
        /// 
        /// <returns>Returns a list of all of the configurations in the data manager</returns>
        public List<SOO2Configuration> GetAllConfigurations()
        {
            if (configurations == null)
                return new List<SOO2Configuration>();

            // Null entries are left out, so the count can be below configurationCount.
            List<SOO2Configuration> allConfigurations = new List<SOO2Configuration>();
            foreach (int ID in configurations.Keys)
            {
                if (configurations[ID] != null)
                    allConfigurations.Add(configurations[ID]);
            }

            return allConfigurations;
        }

        public string GetLabelFromDisplayName(string name)
        {
            // The first row whose displayText equals name exactly; an empty string when none does.
            if (configurations != null)
            {
                foreach (SOO2Configuration se in configurations.Values)
                {
                    if (se.displayText == name)
                        return se.label;
                }
            }
            return "";
        }

        /// <summary>
        /// Gets all of the configuration names within the data manager in alphabetical order.
        /// </summary>
        /// 
        /// <returns>Returns a list of all of the configuration names in the data manager</returns>
        public List<string> GetAllConfigurationNames()
        {
            if (configurations == null)
                return new List<string>();

            List<string> allNames = new List<string>();
            foreach (int ID in configurations.Keys)
            {
                if (configurations[ID] != null && configurations[ID].Name != null)
                    allNames.Add(configurations[ID].Name);
            }

            // Sorted with CompoundStringCompare; rows with a null Name are left out.
            return allNames.OrderBy(x => x, new CompoundStringCompare()).ToList();
        }

        /// <summary>
        /// Gets all of the configuration display names within the data manager in alphabetical order.
        /// </summary>
        /// 
        /// <returns>Returns a list of all of the configuration display names in the data manager</returns>
        public List<string> GetAllConfigurationDisplayNames()
        {
            if (configurations == null)
                return new List<string>();

            List<string> allNames = new List<string>();
            foreach (int ID in configurations.Keys)
            {
                // Rows with null Values are left out, although only their displayText is listed.
                if (configurations[ID] != null && configurations[ID].Values != null)
                    allNames.Add(configurations[ID].displayText);
            }

            return allNames.OrderBy(x => x, new CompoundStringCompare()).ToList();
        }

        /// <summary>
        /// Gets a configuration within the data manager.
        /// </summary>
        /// <param name="id">ID of configuration</param>
        /// 
        /// <returns>Returns null if configuration does not exist, otherwise, returns the configuration</returns>
        public SOO2Configuration GetConfiguration(int id)
        {
            // Returns null for an unknown ID or an empty table.
            if (configurations == null)
                return null;
            if (configurations.Keys.Contains(id))
                return configurations[id];
            return null;
        }

        /// <summary>
        /// Gets a configuration within the data manager.
        /// </summary>
        /// <param name="name">Name of configuration</param>
        /// 
        /// <returns>Returns null if configuration does not exist, otherwise, returns the configuration</returns>
        public SOO2Configuration GetConfiguration(string name)
        {
            if (configurations == null)
                return null;

            // Exact, case-sensitive match on Name; the first match in enumeration order wins.
            foreach (SOO2Configuration config in configurations.Values)
            {
                if (config.Name == name)
                    return config;
            }

            return null;
        }

        /// <summary>
        /// Assigns a room to a configuration if both are present within the data manager.
        /// </summary>
        /// <param name="config">SOO Configuration</param>
        /// <param name="room">Room to be assigned</param>
        /// 
        /// <returns>Returns true of assignment was successfull, otherwise, returns false</returns>
        public bool AssignRoomToConfiguration(SOO2Configuration config, Room room, int drawing_id)
        {
            // Puts a room into one row's set and takes it out of any other set. Both the row and
            // the drawing must be present. The room must also be the very object the drawing's
            // entity manager holds under that ID, so a stale or copied Room is refused.
            if (config == null || room == null || configurations == null)
                return false;

            BaseDesignerData drawingData = Project.Instance.GetDrawingData(drawing_id);
            if (drawingData == null || !configurations.Keys.Contains(config.ID))
                return false;

            if (drawingData.EntMgr == null)
                return false;

            if (drawingData.EntMgr.GetEntity(room.ID) != room)
                return false;

            DrawingEntity newEntity = new DrawingEntity(drawing_id, room);

            if (roomAssignments == null)
            {
                roomAssignments = new Dictionary<int, HashSet<DrawingEntity>>();
                roomAssignments[config.ID] = new HashSet<DrawingEntity>();
            }
            else
            {
                if (!roomAssignments.Keys.Contains(config.ID))
                    roomAssignments[config.ID] = new HashSet<DrawingEntity>();
                else if (roomAssignments[config.ID] == null)
                    roomAssignments[config.ID] = new HashSet<DrawingEntity>();

                //remove any assignments of this room in other configurations
                foreach (int c_id in roomAssignments.Keys)
                {
                    // result starts as a placeholder with DrawingID -1. A matching entry is
                    // remembered and removed after the inner loop, because a HashSet cannot change
                    // while it is enumerated.
                    DrawingEntity result = new DrawingEntity(-1, room);
                    foreach (DrawingEntity entity in roomAssignments[c_id])
                    {
                        if (entity.Equals(newEntity))
                        {
                            // A room already in the target set returns at once. Matches removed
                            // from sets visited earlier in this loop stay removed, and emptied
                            // sets are not pruned here.
                            if (c_id == config.ID)
                                return true;//room assignment already exists in the correct config
                            else
                                result = entity;
                        }
                    }

                    if (result.DrawingID != -1)
                        roomAssignments[c_id].Remove(result);
                }
            }

            //assign room to new config
            roomAssignments[config.ID].Add(newEntity);
            // True also when the room was moved from another row.
            return true;
        }

        /// <summary>
        /// Unassigns a room to a configuration if both are present within the data manager.
        /// </summary>
        /// <param name="config">SOO Configuration</param>
        /// <param name="room">Room to be unassigned</param>
        /// 
        /// <returns>Returns true of unassignment was successfull, otherwise, returns false</returns>
        public bool UnassignRoomFromConfiguration(SOO2Configuration config, Room room, int drawing_id)
        {
            // The row must be stored and must have an assignment set. An emptied set, and then an
            // emptied dictionary, is removed to keep the null-when-empty convention.
            if (config == null || room == null || roomAssignments == null || configurations == null)
                return false;


            if (Project.Instance.GetDrawingData(drawing_id) == null || !configurations.Keys.Contains(config.ID) || !roomAssignments.Keys.Contains(config.ID))
                return false;

            DrawingEntity result = new DrawingEntity(-1, room);
            foreach (DrawingEntity entity in roomAssignments[config.ID])
            {
                if (entity.EntityID == room.ID && entity.DrawingID == drawing_id)
                {
                    result = entity;
                    break;
                }
            }

            if (result.DrawingID != -1)
            {
                roomAssignments[config.ID].Remove(result);
                if (roomAssignments[config.ID].Count <= 0)
                    roomAssignments.Remove(config.ID);

                if (roomAssignments.Count <= 0)
                    roomAssignments = null;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the assignment of a room to its configuration (but not the room itself).
        /// </summary>
        public bool UnassignRoom(Room room, int drawing_id)
        {
            // Stops at the first row holding the room, relying on AssignRoomToConfiguration
            // keeping each room in a single set.
            if (room == null || roomAssignments == null)
                return false;

            if (Project.Instance.GetDrawingData(drawing_id) == null)
                return false;

            foreach (int config_id in roomAssignments.Keys)
            {
                if (roomAssignments[config_id] != null)
                {
                    DrawingEntity result = new DrawingEntity(-1, room);
                    foreach (DrawingEntity de in roomAssignments[config_id])
                    {
                        if (de.EntityID == room.ID && de.DrawingID == drawing_id)
                        {
                            result = de;
                            break;
                        }
                    }

                    if (result.DrawingID != -1)
                    {
                        roomAssignments[config_id].Remove(result);
                        if (roomAssignments[config_id].Count <= 0)
                            roomAssignments.Remove(config_id);

                        if (roomAssignments.Count <= 0)
                            roomAssignments = null;

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes all room assinments (but not the rooms themselves).
        /// </summary>
        public void ClearRoomAssignments()
        {
            // Drops every assignment at once; rows and rooms are untouched.
            roomAssignments = null;
        }

        /// <summary>
        /// Prunes keys whose row is gone or whose set is null or empty. It also removes entries
        /// whose drawing, entity manager or entity is missing, or whose entity is not a Room.
        /// Removals are collected first and applied after enumeration. A set emptied by the entry
        /// removals stays until the next call.
        /// </summary>
        public void UpdateRoomAssignments()
        {
            if (roomAssignments == null)
                return;

            if (configurations == null)
            {
                roomAssignments = null;
                return;
            }

            List<int> configIDsToRemove = new List<int>();
            Dictionary<int, HashSet<DrawingEntity>> entitiesToRemove = new Dictionary<int, HashSet<DrawingEntity>>();

            foreach (int configID in roomAssignments.Keys)
            {
                if (!HasConfiguration(configID))
                    configIDsToRemove.Add(configID);
                else if (roomAssignments[configID] == null)
                    configIDsToRemove.Add(configID);
                else if (roomAssignments[configID].Count <= 0)
                    configIDsToRemove.Add(configID);
                else
                {
                    foreach (DrawingEntity de in roomAssignments[configID])
                    {
                        bool issue = false;
                        BaseDesignerData drawingData = Project.Instance.GetDrawingData(de.DrawingID);

                        if (drawingData == null)
                            issue = true;
                        else if (drawingData.EntMgr == null)
                            issue = true;
                        else
                        {
                            Entity entity = drawingData.EntMgr.GetEntity(de.EntityID);

                            if (entity == null)
                                issue = true;
                            else if (!(entity is Room))
                                issue = true;
                        }

                        if (issue)
                        {
                            if (!entitiesToRemove.Keys.Contains(configID))
                                entitiesToRemove[configID] = new HashSet<DrawingEntity>();
                            entitiesToRemove[configID].Add(de);
                        }
                    }
                }
            }


            foreach (int configID in configIDsToRemove)
                roomAssignments.Remove(configID);
            foreach (int configID in entitiesToRemove.Keys)
            {
                foreach (DrawingEntity de in entitiesToRemove[configID])
                {
                    roomAssignments[configID].Remove(de);
                }
            }
        }

        /// <summary>
        /// Linear scan of all sets: returns the first owning row, or null.
        /// </summary>
        public SOO2Configuration GetAssignedConfiguration(int roomID, int drawingID)
        {
            if (roomAssignments == null)
                return null;

            foreach (int configID in roomAssignments.Keys)
            {
                if (roomAssignments[configID] != null)
                {
                    foreach (DrawingEntity de in roomAssignments[configID])
                    {
                        if (de.EntityID == roomID && de.DrawingID == drawingID)
                            return GetConfiguration(configID);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// configuration must be non-null. Entries are resolved to the drawing's current Room
        /// objects; entries that no longer resolve are skipped, not removed.
        /// </summary>
        public List<Room> GetAssignedRooms(SOO2Configuration configuration)
        {
            if (roomAssignments == null)
                return new List<Room>();
            if (!roomAssignments.Keys.Contains(configuration.ID))
                return new List<Room>();

            List<Room> assignedRooms = new List<Room>();

            foreach (DrawingEntity de in roomAssignments[configuration.ID])
            {
                BaseDesignerData dd = Project.Instance.GetDrawingData(de.DrawingID);
                if (dd != null)
                {
                    if (dd.EntMgr != null)
                    {
                        Entity ent = dd.EntMgr.GetEntity(de.EntityID);

                        if (ent != null)
                        {
                            if (ent is Room)
                                assignedRooms.Add((Room)ent);
                        }
                    }
                }
            }

            return assignedRooms;
        }

        /// <summary>
        /// Same resolution as GetAssignedRooms, grouped by drawing ID; drawings with no resolved
        /// room have no key.
        /// </summary>
        public Dictionary<int, List<Room>> GetAssignedRoomsByDrawingID(SOO2Configuration configuration)
        {
            if (roomAssignments == null)
                return new Dictionary<int, List<Room>>();
            if (!roomAssignments.Keys.Contains(configuration.ID))
                return new Dictionary<int, List<Room>>();

            Dictionary<int, List<Room>> assignedRooms = new Dictionary<int, List<Room>>();

            foreach (DrawingEntity de in roomAssignments[configuration.ID])
            {
                BaseDesignerData dd = Project.Instance.GetDrawingData(de.DrawingID);
                if (dd != null)
                {
                    if (dd.EntMgr != null)
                    {
                        Entity ent = dd.EntMgr.GetEntity(de.EntityID);

                        if (ent != null)
                        {
                            if (ent is Room)
                            {
                                if (!assignedRooms.ContainsKey(de.DrawingID))
                                    assignedRooms.Add(de.DrawingID, new List<Room>());

                                assignedRooms[de.DrawingID].Add((Room)ent);
                            }
                        }
                    }
                }
            }

            return assignedRooms;
        }

        /// <summary>
        /// Each room is checked through GetAssignedConfiguration, so the cost grows with rooms
        /// times assignments.
        /// </summary>
        public List<Room> GetAllUnassignedRoomsInDrawing(int drawing_id)
        {
            BaseDesignerData dd = Project.Instance.GetDrawingData(drawing_id);
            if (dd == null)
                return new List<Room>();
            if (dd.EntMgr == null)
                return new List<Room>();

            List<Room> rooms = dd.EntMgr.GetRooms();
            if (rooms == null)
                return new List<Room>();
            if (rooms.Count <= 0)
                return new List<Room>();

            List<Room> unassigned = new List<Room>(rooms);

            foreach (Room room in rooms)
            {
                if (GetAssignedConfiguration(room.ID, drawing_id) != null)
                    unassigned.Remove(room);
            }

            return unassigned;
        }

        public List<Room> GetAllUnassignedRooms()
        {
            List<Room> unassigned = new List<Room>();

            // Covers every drawing key in Project.Instance.DesignerData.
            foreach (int drawingID in Project.Instance.DesignerData.Keys)
                unassigned.AddRange(GetAllUnassignedRoomsInDrawing(drawingID));

            return unassigned;
        }

        /// <summary>
        /// Sets a cell value if all data is initialized.
        /// </summary>
        /// <param name="row">Configuration</param>
        /// <param name="col">Column</param>
        /// <param name="new_value">New desired value</param>
        public bool SetCellValue(SOO2Configuration row, SOO2Column col, object new_value)
        {
            // The row's own SetCellValue is called only when both the column and the row belong to
            // this manager.
            if (col == null || row == null || configurations == null || columnGroups == null)
                return false;

            if (!HasColumn(col) || !HasConfiguration(row))
                return false;

            return row.SetCellValue(col, new_value);
        }

        /// <summary>
        /// Gets a cell value if all data is initialized.
        /// </summary>
        /// <param name="row">Configuration</param>
        /// <param name="col">Column</param>
        /// 
        /// <returns>Returns value of that is locked in for the specified cell. Returns null if the object cannot be indentified.</returns>
        public object GetCellValue(SOO2Configuration row, SOO2Column col)
        {
            // The same membership checks as SetCellValue guard the read.
            if (col == null || row == null || configurations == null || columnGroups == null)
                return null;

            if (!HasColumn(col) || !HasConfiguration(row))
                return false;

            return row.GetCellValue(col);
        }

        /// <summary>
        /// Gets a cell value if all data is initialized.
        /// </summary>
        /// <param name="row_id">Configuration ID</param>
        /// <param name="col_name">Column name</param>
        /// 
        /// <returns>Returns value of that is locked in for the specified cell. Returns false if the object cannot be indentified.</returns>
        public object GetCellValue(int row_id, string col_name)
        {
            // Looks up the row by ID and the column by name before reading the cell.
            if (row_id < 0 || col_name == null || configurations == null || columnGroups == null)
                return false;

            SOO2Configuration row = GetConfiguration(row_id);
            SOO2Column col = GetColumn(col_name);

            if (row == null || col == null)
                return false;

            return row.GetCellValue(col);
        }

        public Dictionary<BaseDesignerData, List<Room>> GetAssignedRoomsAndDesigners(SOO2Configuration config)
        {
            // Walks every room of every drawing and keeps those whose drawing and entity IDs
            // appear in the row's set, grouped by drawing data. An empty dictionary means there
            // was nothing to match.
            Dictionary<BaseDesignerData, List<Room>> drawings = new Dictionary<BaseDesignerData, List<Room>>();

            if (configurationCount <= 0 || config == null || Project.Instance == null)
                return drawings;

            if (!HasConfiguration(config) || roomAssignments == null)
                return drawings;

            foreach (int id in Project.Instance.DesignerData.Keys)
            {
                BaseDesignerData designer = Project.Instance.GetDrawingData(id);

                if (designer != null && designer.EntMgr != null)
                {
                    foreach (Entity entity in designer.EntMgr.GetAllRooms())
                    {
                        if (entity is Room && roomAssignments.Keys.Contains(config.ID))
                        {
                            foreach (DrawingEntity de in roomAssignments[config.ID])
                            {
                                if (de.DrawingID == designer.ID && de.EntityID == entity.ID)
                                {
                                    if (!drawings.Keys.Contains(designer))
                                        drawings[designer] = new List<Room>();

                                    drawings[designer].Add((Room)entity);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return drawings;
        }

        /// <summary>
        /// Makes a copy of the the configuration and adds it to the data manager. The copy gets the values and the settable properties of the original, except its Name.
        /// </summary>
        /// <param name="original">Configuration to copy</param>
        /// <param name="new_name">New Name value. If set to null, will use the original's name.</param>
        /// 
        /// <returns>Returns the copy of the configuration if inputs are valid, otherwise, returns null.</returns>
        public SOO2Configuration CreateCopyOfConfiguration(SOO2Configuration original, string new_name = null)
        {
            // A new row is created first so that it gets its own ID and label. If property copying
            // fails, the new row is removed again and null is returned.
            if (original == null)
                return null;

            string name = new_name;
            if (string.IsNullOrWhiteSpace(new_name))
                name = original.Name;

            SOO2Configuration config = CreateConfiguration(name);
            if (config == null)
                return null;
            if (!CopyConfigurationProperties(original, config))
            {
                RemoveConfiguration(config);
                return null;
            }

            return config;
        }

        /// <summary>
        /// Renames every row without a custom name after its assigned rooms. One room gives that
        /// room's label, trimmed of numbers when trimForSingleRooms is set. Several rooms give a
        /// sorted list of room types joined by ", ". A row with no name at all, including a row
        /// with no rooms, is deleted.
        /// </summary>
        public void UpdateNamesByRoomAssignment(bool trimForSingleRooms = true)
        {
            List<SOO2Configuration> delete = new List<SOO2Configuration>();

            List<SOO2Configuration> configs = GetAllConfigurations();

            foreach (SOO2Configuration config in configs)
            {
                string newName = "";

                if (config.CustomName)
                    continue;
                List<Room> rooms = GetAssignedRooms(config);

                if (rooms.Count == 1)
                {
                    if (trimForSingleRooms)
                        newName = StringHelper.TrimRoomNumbers(rooms[0].Label, true);
                    else
                        newName = rooms[0].Label;
                }
                else
                {
                    List<string> labelsAndNumbers = new List<string>();
                    foreach (Room room in rooms)
                    {
                        // Labels are split on commas, dashes, slashes, backslashes and line
                        // breaks, so "Office 1/Lab 2" contributes two parts.
                        string[] parts = room.Label.Split(new char[] { ',', '-', '\\', '/', '\n', '\r' });

                        foreach (string part in parts)
                        {
                            string roomType = StringHelper.TrimRoomNumbers(part, true);

                            if (roomType == "")
                                continue;

                            // A type seen a second time is replaced by its plural, and later
                            // copies are dropped because the plural is then found. Example: if
                            // TrimRoomNumbers turns "Office 101", "Office 102" and "Lab 3" into
                            // Office, Office and Lab, the list ends as Lab and Pluralize("Office")
                            // in sorted order.
                            if (labelsAndNumbers.Any(x => x.ToLower() == roomType.ToLower()))
                            {
                                labelsAndNumbers.RemoveAll(x => x.ToLower() == roomType.ToLower());
                                labelsAndNumbers.Add(StringHelper.Pluralize(roomType));
                            }
                            else if (!labelsAndNumbers.Any(x => x.ToLower() == StringHelper.Pluralize(roomType).ToLower()))
                                labelsAndNumbers.Add(roomType);
                        }
                    }

                    labelsAndNumbers.Sort();

                    newName = string.Join(", ", labelsAndNumbers);
                }

                // A row left with an empty name is given a numbered ToDelete placeholder and
                // removed after the loop.
                if (newName == "")
                {
                    delete.Add(config);
                    config.RenameConfiguration(string.Format("ToDelete{0}", delete.Count), true);
                }

                config.RenameConfiguration(newName, false);

                //Otherwise Load does not work properly.  Datagrids have a limit to the size of rows.
                if (newName.Length > 64)
                    config.displayText = newName.Substring(0, 60) + "...";
            }

            // Removal happens after the loop, and RemoveConfiguration also drops the row's room
            // assignments.
            foreach (SOO2Configuration config in delete)
            {
                RemoveConfiguration(config);
            }
        }

        /// <summary>
        /// Splits rows without a custom name whose displayText lists several room types. Each
        /// comma-separated part becomes a copy of the row, named with that part trimmed of numbers,
        /// and the original row is removed. Rooms are reassigned to the copy whose name equals
        /// their trimmed label, ignoring case. Rooms matching no part end up unassigned.
        /// </summary>
        public void SplitConfigurationsByName(int designerID)
        {
            foreach (SOO2Configuration config in GetAllConfigurations())
            {
                if (config.CustomName)
                    continue;

                List<Room> rooms = GetAssignedRooms(config);

                string[] sortedRooms = config.displayText.Split(new char[] { ',' });

                if (sortedRooms.Length <= 1)
                    continue;

                foreach (string r in sortedRooms)
                {
                    string newName = StringHelper.TrimRoomNumbers(r, true);

                    SOO2Configuration newConfig = CreateCopyOfConfiguration(config, "temp");
                    newConfig.RenameConfiguration(newName, false);

                    if (rooms.Count <= 0)
                        continue;

                    foreach (Room room in rooms)
                    {
                        if (StringHelper.TrimRoomNumbers(room.Label, true).ToLower() == newName.ToLower())
                        {
                            // Rooms are assigned under designerID; AssignRoomToConfiguration
                            // refuses any room not held by that drawing.
                            AssignRoomToConfiguration(newConfig, room, designerID);
                        }
                    }
                }

                RemoveConfiguration(config);
            }
        }

        public Dictionary<int, HashSet<DrawingEntity>> GetAllRoomAssignments()
        {
            if (roomAssignments == null)
                return new Dictionary<int, HashSet<DrawingEntity>>();
            // A shallow copy: the sets inside are the manager's own, so changing a returned set
            // changes the stored assignments.
            return new Dictionary<int, HashSet<DrawingEntity>>(roomAssignments);
        }

        /// <summary>
        /// True only when the row has a value for every column name and each non-custom column's
        /// value, as text, equals that column's defaultValue. Custom columns only need a value to
        /// be present. A null row or null Values gives false.
        /// </summary>
        public bool IsBlankConfiguration(SOO2Configuration config)
        {
            if (config == null)
                return false;
            if (config.Values == null)
                return false;

            List<string> columnNames = GetAllColumnNames();


            foreach (string name in columnNames)
            {
                if (!config.Values.Keys.Contains(name))
                    return false;

                SOO2Column col = GetColumn(name);

                if (col == null)
                    return false;

                if (!col.isCustomColumn)
                {
                    object val = config.GetCellValue(col);

                    if (val == null)
                        return false;

                    if (col.defaultValue != val.ToString())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Selects how rows are combined. The capitalised members are aliases with the same values,
        /// so either spelling compares equal.
        /// </summary>
        public enum MergeType
        {
            capabilities,
            name,
            room,
            // Other names callers use for the members above.
            CapabilitiesAndSequence = capabilities,
            Name = name,
            Room = room
        }

        public void MergeConfigurations(List<SOO2Configuration> configurations, MergeType mergeType = MergeType.capabilities)
        {
            // The parameter named configurations hides the field of the same name, so inside this
            // method it means the caller's list.
            if (configurations != null)
            {
                if (configurations.Count <= 1)
                    return;

                SOO2Configuration[] list = new SOO2Configuration[configurations.Count];
                configurations.CopyTo(list);

                foreach (SOO2Configuration config in list)
                {
                    // Each row is taken out of the list before searching, so it is compared only
                    // with rows not yet visited. Every element is removed by the end, which leaves
                    // the caller's list empty.
                    configurations.Remove(config);


                    SOO2Configuration mergeConfig;
                    if (mergeType == MergeType.capabilities)
                        mergeConfig = FindMatchingConfiguration(configurations, config);
                    else if (mergeType == MergeType.name)
                        mergeConfig = FindMatchingConfiguration(configurations, config, StringHelper.TrimRoomNumbers(config.Name, true));
                    else
                        mergeConfig = config;

                    if (mergeConfig != config)
                    {
                        // If both rows have custom names that differ, the kept row is named
                        // "merged, kept", e.g. "Lab A, Lab B" when Lab A is merged into Lab B. If
                        // only the merged row has one, its name moves over.
                        if (mergeConfig.CustomName && config.CustomName)
                        {
                            if (mergeConfig.displayText != config.displayText)
                                mergeConfig.RenameConfiguration(string.Format("{0}, {1}", config.displayText, mergeConfig.displayText), true);
                        }
                        else if (config.CustomName)
                            mergeConfig.RenameConfiguration(config.displayText, true);

                        // Rooms move to the kept row before the merged row is removed, so its
                        // assignments are not lost with it.
                        foreach (KeyValuePair<BaseDesignerData, List<Room>> pair in GetAssignedRoomsAndDesigners(config))
                        {
                            foreach (Room room in pair.Value)
                                AssignRoomToConfiguration(mergeConfig, room, pair.Key.ID);
                        }

                        RemoveConfiguration(config);
                    }
                }

                // Names are rebuilt with the default trimming, and rows with custom names keep
                // theirs.
                UpdateNamesByRoomAssignment();
            }
        }

        /// <summary>
        /// Lower-cased room labels with numbers trimmed; a set, so repeated types appear once.
        /// </summary>
        public HashSet<string> GetRoomTypesInConfiguration(SOO2Configuration config)
        {
            List<Room> rooms = GetAssignedRooms(config);

            HashSet<string> set = new HashSet<string>();


            foreach (Room room in rooms)
            {
                set.Add(StringHelper.TrimRoomNumbers(room.Label.ToLower(), true));
            }
            return set;
        }

        /// <summary>
        /// A stored narrative takes precedence; otherwise the text is generated. An empty string is
        /// returned when config is null or the table has no columns.
        /// </summary>
        public string GetNarrative(SOO2Configuration config)
        {
            if (config == null || this.columnCount < 1)
                return "";

            if (string.IsNullOrEmpty(config.configurationNarrative))
                return GenerateNarrative(config);
            else
                return config.configurationNarrative;
        }

        /// <summary>
        /// Reads the cells by column name and writes one sentence block per feature. A cell of the
        /// wrong type is ignored and its variable keeps its initial value: false for flags, -1 for
        /// numbers, null for times. Columns such as networked and color are not used. The text is
        /// built in a fixed order.
        /// </summary>
        public string GenerateNarrative(SOO2Configuration config)
        {
            string narrative = "";

            List<SOO2Column> columns = GetAllColumns();

            bool vacancyMode = false;
            bool restVacMode = false;
            bool occMode = false;
            int timeOut = -1;
            bool dualTech = false;
            int occupied = -1;
            int vacant = -1;

            string scheduleOn = null;
            string scheduleOff = null;
            bool scheduleOverride = false;

            bool manualOnOff = false;
            bool manualDim = false;
            bool keyed = false;
            bool scene = false;
            bool touch = false;

            bool dlSwitch = false;
            bool dlDim = false;
            int lightingLevel = -1;

            bool exterior = false;
            bool plugLoad = false;
            bool lowtemphighhum = false;
            bool baseInter = false;
            bool avInter = false;
            bool localInput = false;
            bool localOutput = false;
            bool emergShunt = false;
            bool partition = false;
            bool guards = false;

            foreach (SOO2Column col in columns)
            {
                if (col == null)
                    continue;

                // Cells are read from the row directly, not through the manager's membership
                // checks.
                object value = config.GetCellValue(col);

                switch (col.Name)
                {
                    case "vacancy_mode":
                        if (!(value is bool)) continue;
                        vacancyMode = (bool)value;
                        break;
                    case "restricted_vacancy_mode":
                        if (!(value is bool)) continue;
                        restVacMode = (bool)value;
                        break;
                    case "occupancy_mode":
                        if (!(value is bool)) continue;
                        occMode = (bool)value;
                        break;
                    case "sensor_time_out":
                        if (!(value is int)) continue;
                        timeOut = (int)value;
                        break;
                    case "dual_technology":
                        if (!(value is bool)) continue;
                        dualTech = (bool)value;
                        break;
                    case "occupied_level":
                        if (!(value is int)) continue;
                        occupied = (int)value;
                        break;
                    case "unoccupied_level":
                        if (!(value is int)) continue;
                        vacant = (int)value;
                        break;
                    case "schedule_on":
                        if (!(value is SOO2DataManager.TimeOfDayEntry)) continue;
                        scheduleOn = value.ToString();
                        break;
                    case "schedule_off":
                        if (!(value is SOO2DataManager.TimeOfDayEntry)) continue;
                        scheduleOff = value.ToString();
                        break;
                    case "schedule_override":
                        if (!(value is bool)) continue;
                        scheduleOverride = (bool)value;
                        break;
                    case "manual_onoff":
                        if (!(value is bool)) continue;
                        manualOnOff = (bool)value;
                        break;
                    case "manual_dimming":
                        if (!(value is bool)) continue;
                        manualDim = (bool)value;
                        break;
                    case "key_switch":
                        if (!(value is bool)) continue;
                        keyed = (bool)value;
                        break;
                    case "scene_control":
                        if (!(value is bool)) continue;
                        scene = (bool)value;
                        break;
                    case "graphic_touchscreen":
                        if (!(value is bool)) continue;
                        touch = (bool)value;
                        break;
                    case "dl_switching":
                        if (!(value is bool)) continue;
                        dlSwitch = (bool)value;
                        break;
                    case "dl_dimming":
                        if (!(value is bool)) continue;
                        dlDim = (bool)value;
                        break;
                    case "target_lighting_levels":
                        if (!(value is int)) continue;
                        lightingLevel = (int)value;
                        break;
                    case "exterior_location":
                        if (!(value is bool)) continue;
                        exterior = (bool)value;
                        break;
                    case "plug_load_control":
                        if (!(value is bool)) continue;
                        plugLoad = (bool)value;
                        break;
                    case "wet_location":
                        if (!(value is bool)) continue;
                        lowtemphighhum = (bool)value;
                        break;
                    case "bas_interface":
                        if (!(value is bool)) continue;
                        baseInter = (bool)value;
                        break;
                    case "av_interface":
                        if (!(value is bool)) continue;
                        avInter = (bool)value;
                        break;
                    case "local_contact_input":
                        if (!(value is bool)) continue;
                        localInput = (bool)value;
                        break;
                    case "local_contact_output":
                        if (!(value is bool)) continue;
                        localOutput = (bool)value;
                        break;
                    case "battery_backup":
                        if (!(value is bool)) continue;
                        emergShunt = (bool)value;
                        break;
                    case "partition_sensor":
                        if (!(value is bool)) continue;
                        partition = (bool)value;
                        break;
                    case "wire_guards":
                        if (!(value is bool)) continue;
                        guards = (bool)value;
                        break;
                    default:
                        continue;
                }
            }

            // Example: vacancy_mode true, occupied 50, unoccupied 0 and time out 15 fill the slots
            // with the manual-on wording, " to 50% brightness", "turn them OFF" and "15 minutes".
            // Levels appear only strictly between 0 and 100.
            if (restVacMode || vacancyMode || occMode)
            {
                narrative += string.Format(@"When occupant enters space, {0}{1}. " +
                    @"Occupancy sensor shall maintain lights ON while space is occupied, and automatically {2} after {3} of all occupants vacating space.",
                    restVacMode || vacancyMode ? "lights shall remain off until manually turned ON via wall switch" : "occupancy sensor shall automatically turn ON lights",
                    occupied > 0 && occupied < 100 ? " to " + occupied.ToString() + "% brightness" : "",
                    (vacant > 0 && vacant < 100) ? "dim them down to " + vacant.ToString() + "%" : "turn them OFF",
                    timeOut > 0 ? timeOut.ToString() + " minutes" : "a few minutes");
            }

            // A blank TimeOfDayEntry prints as an empty string, so an unset schedule counts as
            // missing and is described as to be determined by the customer.
            if ((!string.IsNullOrWhiteSpace(scheduleOn) || !string.IsNullOrWhiteSpace(scheduleOff)))
            {
                if (narrative.Length > 0)
                    narrative += " ";
                narrative += string.Format(@"Astronomical time clock shall turn lights on at {0} and turn them off at {1}.{2}",
                    string.IsNullOrWhiteSpace(scheduleOn) ? "a time to be determined by customer" : scheduleOn,
                    string.IsNullOrWhiteSpace(scheduleOff) ? "a time to be determined by customer" : scheduleOff,
                    scheduleOverride ? " During schedule off hours, override switch shall turn lights on for a maximum of 2 hours and provide a blink warning 5 minutes prior to automatic shutoff." : "");
            }

            List<string> manualSwitches = new List<string>();

            if (manualOnOff)
                manualSwitches.Add("on/off");
            if (manualDim)
                manualSwitches.Add("dimming");
            if (keyed)
                manualSwitches.Add("keyed");
            if (scene)
                manualSwitches.Add("scene");
            if (touch)
                manualSwitches.Add("touchscreen");

            if (manualSwitches.Count > 0)
            {
                if (narrative.Length > 0)
                    narrative += " ";

                narrative += "Lights to be manually controlled by ";

                // Items are joined as a spoken list: ["on/off", "dimming", "keyed"] gives "on/off,
                // dimming and keyed".
                for (int i = 0; i < manualSwitches.Count; i++)
                {
                    if (i == 0)
                        narrative += manualSwitches[i];
                    else if (i == manualSwitches.Count - 1)
                        narrative += " and " + manualSwitches[i];
                    else
                        narrative += ", " + manualSwitches[i];
                }

                narrative += " wall switch controls.";
            }

            if (dlSwitch || dlDim)
            {
                if (narrative.Length > 0)
                    narrative += " ";

                // Exterior rooms get the photocell sentence instead of the daylight-zone one. When
                // both switching and dimming are set, the switching wording is used.
                if (exterior)
                {
                    narrative += string.Format("Exterior roof mounted photocell, facing north, shall {0} in response to available daylight.",
                        dlSwitch ? "turn lights ON/OFF" : "dim lights"
                        );
                }
                else
                {
                    narrative += string.Format("Lights within daylighting zones shall automatically {0} in response to available daylight",
                        dlSwitch ? "turn ON/OFF" : "dim"
                        );

                    // The level is stated only when it is positive, with units from the project's
                    // unit system.
                    if (lightingLevel > 0)
                    {
                        narrative += string.Format(", to maintain an average illumination of {0} {1}",
                            lightingLevel.ToString(),
                            Project.Instance.Units.IsImperial ? " Footcandles" : " Lux"
                        );
                    }
                    narrative += ".";
                }
            }

            if (emergShunt)
            {
                if (narrative.Length > 0)
                    narrative += " ";

                narrative += "Upon loss of normal power, emergency lights shall bypass all controls and turn ON to full brightness for a " +
                    "minimum of 90 minutes, or until normal power is restored.";

            }

            if (exterior | lowtemphighhum)
            {
                if (narrative.Length > 0)
                    narrative += " ";
                // Example: exterior with high humidity gives "outdoor, low temperature and high
                // humidity"; humidity alone gives "low temperature and high humidity".
                narrative += string.Format("Devices should be rated for {0} conditions.", exterior ? lowtemphighhum ? "outdoor, low temperature and high humidity" : "outdoor" : "low temperature and high humidity");
            }

            if (partition)
            {
                if (narrative.Length > 0)
                    narrative += " ";

                narrative += "Devices should be controlled separately\u00A0on each side of the partion in room when the partition is closed, and all together when the partition is open.";
            }

            // Extra requirements share one closing sentence, joined like the switch list.
            List<string> additional = new List<string>();

            if (plugLoad)
                additional.Add("that receptacles can be controlled with the lights");
            if (baseInter)
                additional.Add("that lighting system can interface with BAS");
            if (avInter)
                additional.Add("that lighting system can interface with AV system");
            if (localInput)
                additional.Add("input contacts for the lighting system");
            if (localOutput)
                additional.Add("output contacts for the lighting system");
            if (guards)
                additional.Add("wire guards for each occupancy/vacancy/daylight sensor");

            if (additional.Count > 0)
            {
                if (narrative.Length > 0)
                    narrative += " ";
                narrative += "The space shall also require ";
                for (int i = 0; i < additional.Count; i++)
                {
                    if (i == 0)
                        narrative += additional[i];
                    else if (i == additional.Count - 1)
                        narrative += " and " + additional[i];
                    else
                        narrative += ", " + additional[i];
                }
                narrative += ".";
            }

            // A row with no requirements still gets a sentence rather than an empty string.
            if (narrative.Length <= 0)
                narrative = "There are no requirements for this room type.";

            return narrative;
        }

        /// <summary>
        /// An immutable time cell that is blank, free text or a clock time. Hours run from 1 to 24,
        /// with 24 standing for midnight; ToString and FromString convert to and from 12-hour text.
        /// </summary>
        public struct TimeOfDayEntry
        {
            public TimeOfDayEntry(int hours, int minutes)
            {
                this._IsBlank = false;


                // Hours outside 1 to 24 become 24 and minutes outside 0 to 59 become 0, so (0, 75)
                // is stored as 24:00.
                if (hours < 1 || hours > 24)
                    this._Hours = 24;
                else
                    this._Hours = hours;

                if (minutes < 0 || minutes > 59)
                    this._Minutes = 0;
                else
                    this._Minutes = minutes;

                this._IsText = false;
                this._TextVal = null;
            }

            /// <summary>
            /// Blank entries use 24:00, so two blank entries made here agree on every field.
            /// </summary>
            public TimeOfDayEntry(bool is_blank)
            {
                this._IsBlank = is_blank;
                this._Hours = 24;
                this._Minutes = 0;
                this._IsText = false;
                this._TextVal = null;
            }

            /// <summary>
            /// Free text keeps 24:00 as its time; equality and ToString use the text instead.
            /// </summary>
            public TimeOfDayEntry(string text)
            {
                this._IsBlank = false;
                this._Hours = 24;
                this._Minutes = 0;
                this._IsText = true;
                this._TextVal = text;
            }

            readonly bool _IsBlank;
            readonly int _Hours;
            readonly int _Minutes;
            readonly bool _IsText;
            readonly string _TextVal;

            public bool IsBlank { get { return _IsBlank; } }
            public int Hours { get { return _Hours; } }
            public int Minutes { get { return _Minutes; } }
            public bool IsText { get { return _IsText; } }
            public string TextVal { get { return _TextVal; } }

            /// <summary>
            /// Defers to the operator, so boxed comparisons match == semantics.
            /// </summary>
            public override bool Equals(object obj)
            {
                return (obj is TimeOfDayEntry) && (this == (TimeOfDayEntry)obj);
            }

            public override int GetHashCode()
            {
                // Combines the same fields that == compares.
                return Tuple.Create(IsBlank, Hours, Minutes, TextVal).GetHashCode();
            }

            public static bool operator ==(TimeOfDayEntry x, TimeOfDayEntry y)
            {
                // Blank flags and texts must agree first. Two blanks are then equal, two equal
                // texts are equal, and otherwise hours and minutes decide.
                if (x.IsBlank != y.IsBlank)
                    return false;
                if (x.TextVal != y.TextVal)
                    return false;
                if (x.IsBlank && y.IsBlank)
                    return true;
                if (x.IsText && x.TextVal == y.TextVal)
                    return true;

                if (x.Hours != y.Hours)
                    return false;
                if (x.Minutes != y.Minutes)
                    return false;

                return true;
            }

            public static bool operator !=(TimeOfDayEntry x, TimeOfDayEntry y)
            {
                return !(x == y);
            }

            public override string ToString()
            {
                if (IsBlank)
                    return "";
                if (IsText)
                    return TextVal;
                // Hours above 12 drop 12, and AM is used for 24 or for hours below 12. Examples:
                // (20, 5) prints "8:05 PM", (24, 0) prints "12:00 AM" and (12, 15) prints "12:15
                // PM".
                return string.Format("{0}:{1}{2} {3}M", Hours - (Hours > 12 ? 12 : 0), Minutes < 10 ? "0" : "", Minutes, ((Hours == 24 || (Hours < 12)) ? 'A' : 'P'));
            }

            public static object FromString(string str)
            {
                // Null or whitespace yields a blank entry. Text matching the "h:mm AM" shape, 7 or
                // 8 characters with upper-case AM or PM, becomes a time. Anything else becomes a
                // text entry.
                if (string.IsNullOrWhiteSpace(str))
                    return new TimeOfDayEntry(true);
                if (str.Length >= 7 && str.Length <= 8)
                {
                    int colon_ind = str.IndexOf(':');
                    int space_ind = str.IndexOf(' ');
                    int am_ind = str.IndexOf('A');
                    int pm_ind = str.IndexOf('P');
                    int m_ind = str.IndexOf('M');

                    if (colon_ind >= 1 && colon_ind <= 2)
                    {
                        if (space_ind >= 4 && space_ind <= 5)
                        {
                            if (m_ind >= 5 && m_ind <= 7)
                            {
                                if (am_ind == m_ind - 1 || pm_ind == m_ind - 1)
                                {
                                    int hours = 0;
                                    int.TryParse(str.Substring(0, colon_ind), out hours);

                                    if (hours >= 1 && hours <= 12)
                                    {
                                        // Example: "8:30 PM" gives hours 8, PM adds 12, so 20, and
                                        // minutes 30. "12:00 AM" gives hours 12, AM turns it into
                                        // 24, and minutes 0, matching what ToString prints.
                                        if ((am_ind > 0 && hours == 12) || (pm_ind > 0 && hours != 12))
                                            hours += 12;

                                        int mins = 0;
                                        int.TryParse(str.Substring(colon_ind + 1, space_ind - colon_ind - 1), out mins);

                                        if (mins >= 0 || mins <= 59)
                                        {
                                            return new TimeOfDayEntry(hours, mins);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return new TimeOfDayEntry(str);
            }
        }

        /// <summary>
        /// A colour cell that can be blank. A blank colour still holds black, so the IsBlank flag,
        /// not the colour, marks it as unset.
        /// </summary>
        public struct SOOColor
        {
            public bool IsBlank;
            public Color Color;

            /// <summary>
            /// Black is a placeholder colour for blank cells.
            /// </summary>
            public SOOColor(bool blank)
            {
                IsBlank = blank;
                Color = Color.Black;
            }

            /// <summary>
            /// Accepts any string ColorTranslator.FromHtml understands, such as "#FF8000".
            /// </summary>
            public SOOColor(string htmlHexColor)
            {
                Color = ColorTranslator.FromHtml(htmlHexColor);
                IsBlank = false;
            }

            public SOOColor(Color c)
            {
                Color = c;
                IsBlank = false;
            }

            public override bool Equals(object obj)
            {
                return (obj is SOOColor) && (this == (SOOColor)obj);
            }

            public override int GetHashCode()
            {
                // Hashes only the RGB parts and the blank flag.
                return Tuple.Create(Color.R, Color.G, Color.B, IsBlank).GetHashCode();
            }

            public static bool operator ==(SOOColor x, SOOColor y)
            {
                // Uses System.Drawing.Color equality together with the blank flag.
                return x.Color == y.Color && x.IsBlank == y.IsBlank;
            }

            public static bool operator !=(SOOColor x, SOOColor y)
            {
                return !(x == y);
            }

            public override string ToString()
            {
                // Upper-case six-digit hex without alpha: a colour of (255, 128, 0) prints as
                // "#FF8000", and a blank colour prints its black placeholder as "#000000".
                return "#" + Color.R.ToString("X2") + Color.G.ToString("X2") + Color.B.ToString("X2");
            }

        }


        /// <summary>
        /// Old column names on the left, mapped to new column names looked up through GetColumn in
        /// TransferFromOld.
        /// </summary>
        private static Dictionary<string, string> SooColumnMatching = new Dictionary<string, string>()
        {
            {"VacancyMode", "Vacancy_Mode"},
            {"OccupancyMode", "Occupancy_Mode"},
            {"SensorTimeoutPeriod", "Sensor_Time_Out"},
            {"ScheduledOnAt", "Schedule_On"},
            {"ScheduledOffAt", "Schedule_Off"},
            {"OverrideSwitch", "Schedule_Override"},
            {"KeySwitch", "Key_Switch"},
            {"GraphicalWallStation", "Graphic_Touchscreen"},
            {"OnOffOnly", "Manual_OnOff"},
            {"DimmerSwitch", "Manual_Dimming"},
            {"LightLevelMaintainedAt", "Target_Lighting_Levels"},
        };



        /// <summary>
        /// Replaces the note dictionary with one built from the rows' inline notes, discarding any
        /// notes stored before. Identical texts, ignoring case, share one reference, and new
        /// references count up from "1". Example: notes "Use dimmers", "USE DIMMERS" and "Keyed"
        /// become references "1", "1" and "2", each written back into the row's configurationNote.
        /// </summary>
        public void ConvertNotesToNewFormat()
        {
            sooNotes = new Dictionary<string, string>();

            int curRef = 1;
            if (configurations != null)
            {
                foreach (int ID in configurations.Keys)
                {
                    if (configurations[ID] != null && !string.IsNullOrWhiteSpace(configurations[ID].configurationNote))
                    {
                        string refID = GetNoteReference(configurations[ID].configurationNote);

                        if (refID == null)
                        {
                            refID = curRef.ToString();
                            AddNote(refID, configurations[ID].configurationNote);
                            curRef++;
                        }

                        configurations[ID].configurationNote = refID;
                    }
                }
            }

            if (sooNotes.Count <= 0)
                sooNotes = null;
        }

        public Dictionary<string, string> GetAllNotes()
        {
            if (sooNotes == null)
                return new Dictionary<string, string>();

            // A copy, so changes to the result leave the stored notes unchanged.
            return sooNotes.ToDictionary(x => x.Key, x => x.Value);
        }

        public List<string> GetAllNoteReferences()
        {
            if (sooNotes == null)
                return new List<string>();

            // A new list of the current references.
            return sooNotes.Keys.ToList();
        }

        public bool AddNote(string reference, string note)
        {
            // A null reference or one already in use is refused; a null note is stored as an empty
            // string.
            if (reference == null)
                return false;

            if (sooNotes == null)
                sooNotes = new Dictionary<string, string>();
            else
            {
                if (sooNotes.Keys.Contains(reference))
                    return false;
            }

            if (note == null)
                sooNotes[reference] = "";
            else
                sooNotes[reference] = note;

            return true;
        }

        public bool RemoveNote(string reference)
        {
            // Removing a note also strips its reference from every row, so no row keeps pointing
            // at it.
            if (sooNotes == null || reference == null)
                return false;

            if (sooNotes.Keys.Contains(reference))
            {
                sooNotes.Remove(reference);

                if (configurations != null)
                {
                    foreach (SOO2Configuration config in configurations.Values)
                        config.RemoveNoteRef(reference);
                }

                return true;
            }

            return false;
        }

        public void ClearNotes()
        {
            // Drops every note and blanks every row's note field, so no references are left
            // dangling.
            sooNotes = null;

            if (configurations != null)
            {
                foreach (SOO2Configuration config in configurations.Values)
                    config.configurationNote = "";
            }
        }

        /// <summary>
        /// Returns null for an unknown reference, a null reference or when there are no notes.
        /// </summary>
        public string GetNote(string reference)
        {
            if (sooNotes == null || reference == null)
                return null;

            if (sooNotes.Keys.Contains(reference))
            {
                return sooNotes[reference];
            }

            return null;
        }

        /// <summary>
        /// Looks up a reference by text, ignoring case; the first match in enumeration order wins,
        /// and null means no note has that text.
        /// </summary>
        public string GetNoteReference(string note)
        {
            if (sooNotes == null || note == null)
                return null;

            foreach (string reference in sooNotes.Keys)
            {
                if (sooNotes[reference] != null)
                {
                    if (sooNotes[reference].ToLowerInvariant() == note.ToLowerInvariant())
                        return reference;
                }
            }

            return null;
        }

        /// <summary>
        /// True when the reference maps to a non-null text.
        /// </summary>
        public bool HasNote(string reference)
        {
            return GetNote(reference) != null;
        }

        public bool RenameNote(string newReference, string oldReference)
        {
            // Fails when the new reference is taken or the old one is unknown. The text moves to
            // the new key, and every row citing the old reference is switched to the new one.
            if (newReference == null || sooNotes == null)
                return false;
            if (sooNotes.Keys.Contains(newReference) || !sooNotes.Keys.Contains(oldReference))
                return false;

            sooNotes.Add(newReference, sooNotes[oldReference]);
            sooNotes.Remove(oldReference);

            if (configurations != null)
            {
                foreach (SOO2Configuration config in configurations.Values)
                {
                    if (config.HasNoteRef(oldReference))
                    {
                        config.RemoveNoteRef(oldReference);
                        config.AddNoteRef(newReference);
                    }
                }
            }

            return true;
        }

        public bool EditNote(string reference, string newNote)
        {
            // Only an existing reference can be edited; a null text is stored as an empty string.
            if (sooNotes == null || reference == null)
                return false;
            if (!sooNotes.Keys.Contains(reference))
                return false;

            if (newNote == null)
                sooNotes[reference] = "";
            else
                sooNotes[reference] = newNote;

            return true;
        }

        /// <summary>
        /// Finds a label for a new space configuration. Labels are used to label the spaces.
        /// </summary>
        /// <returns>Returns an alphabetical letter or set of letters representing a unique label for a configuration</returns>
        public string GetNextAvailableLabel()
        {
            // Returns the lowest number from 1 up to the row count that no existing label decodes
            // to, or the row count plus one when all are taken. Example: three rows with labels
            // decoding to 1, 2 and 4 get 3. With labels 1, 2 and 3 the result is 4.
            if (configurationCount <= 0)
                return "A";

            HashSet<int> labels = new HashSet<int>();
            int newLabel = 0;
            int maxLabel = 0;

            foreach (SOO2Configuration config in configurations.Values)
            {
                newLabel = StringHelper.ConvertFromAlpha(config.label);
                labels.Add(newLabel);

                if (newLabel > maxLabel)
                    maxLabel = newLabel;
            }

            newLabel = configurationCount + 1;


            for (int i = 1; i <= configurationCount; i++)
            {
                if (!labels.Contains(i))
                {
                    newLabel = i;
                    break;
                }
            }

            return StringHelper.ConvertInttoAlpha(newLabel);
        }

        /// <summary>
        /// Relabels every row 1, 2, 3 and so on, in the order sortCollectionByProperty returns for
        /// displayText, discarding the labels they had.
        /// </summary>
        public void RegenConfigLabels()
        {
            if (configurations == null)
                return;

            int i = 1;
            foreach (SOO2Configuration space in StringHelper.sortCollectionByProperty(configurations.Values, "displayText", false, false))
            {
                space.label = StringHelper.ConvertInttoAlpha(i);
                i++;
            }
        }
    }


}
