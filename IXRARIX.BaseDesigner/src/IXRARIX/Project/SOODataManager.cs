/*
 * Holds a set of named space configurations, the ordered column definitions that describe their
 * values, and a map from each configuration ID to the design rooms assigned to it. It turns that
 * state into DataTables, grid columns and menu items for Windows Forms views. State comes in
 * through LoadDefaults, the four-argument constructor, or protobuf deserialization, which ends in
 * OnDeserialized. LoadProjectData then supplies the designs whose layout rooms feed the
 * room-assignment tables. Every edit changes the shared lists and the room map in place, and these
 * must stay keyed in step with each other. SetRestorePoint takes a protobuf deep copy, which
 * IsSaved compares against and Cancel rebuilds from.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using ProtoBuf;
using ProtoBuf.Meta;

namespace IXRARIX.Project
{
	/// <summary>
	/// Serves as the Repository for SOO Space Configuration data.
	///
	/// SOO = Sequence of Operations  
	/// </summary>
	public class SOODataManager : ISOODataManager, ISpaceConfigurationManager, IConfigurationColumnManager

	{
        /// <summary>
        /// Starts at a seed of 0. LoadDefaults and OnDeserialized replace it with a manager seeded
        /// with the largest parsed "Id" among the configurations. AddNewConfiguration and
        /// UpdateSpaceConfiguration draw their new IDs from it.
        /// </summary>
        private IDManager idManager = new IDManager(0);

		/// <summary>
		/// Ordered column definitions. Other methods assume index 0 is "Id" and index 1 is "Name":
		/// GetSpaceConfigurationColumns hides index 0, UpdateSpaceConfiguration copies from index
		/// 1, and AddNewConfiguration fills from index 2. The field stays null until something
		/// loads it, and IsEmpty reports that.
		/// </summary>
		private List<SOOSpaceConfigurationColumn> columns;
		/// <summary>
		/// Configurations whose cell values are read and written by column Name.
		/// SortConfigurationsAlphabetically replaces this list with a reordered one, so positions
		/// are not stable across calls to GetSpaceConfigurationsDataTable.
		/// </summary>
		private List<SOOSpaceConfiguration> configurations;
		/// <summary>
		/// Set only by LoadProjectData. Room-table building, the drawing menu and name-based
		/// assignment all iterate it, so that call must come first.
		/// </summary>
		private List<Design> designers;
		/// <summary>
		/// Keyed by layout designer ID. LoadProjectData rebuilds it and sets every entry to true.
		/// MetaInfoVersion1 does not register it, so it is not serialized.
		/// </summary>
		private Dictionary<int, bool> designerIdEnabledState;
		/// <summary>
		/// Room lists per layout designer ID, captured once in LoadProjectData. Later changes to a
		/// drawing are not reflected here until LoadProjectData runs again.
		/// </summary>
		private Dictionary<int, List<Room>> designerRooms;
		
		/// <summary>
		/// A protobuf deep copy of this object. Only the members registered in MetaInfoVersion1 are
		/// copied, so the snapshot carries columns, configurations and the room map and nothing
		/// else.
		/// </summary>
		private SOODataManager restorePoint;

		/// <summary>
		/// Configuration ID to the rooms assigned to it, each room held as a drawing ID plus an
		/// entity ID. Every configuration created through this class gets an empty list here, and
		/// RemoveSpaceConfigurationById removes both together. Most lookups use the indexer, so a
		/// missing key throws KeyNotFoundException.
		/// </summary>
		private Dictionary<int, List<DrawingEntity>> configurationIdRoomIds;
		
		/// <summary>
		/// Leaves every collection null and leaves restorePoint unset. LoadDefaults, or
		/// deserialization followed by SetRestorePoint, must run before most other methods are
		/// used.
		/// </summary>
		public SOODataManager()
		{
		}

        /// <summary>
        /// Stores the caller's collection references without copying them, so later edits made
        /// through this manager are visible in the caller's objects. It snapshots the restore point
        /// immediately. It does not set designers, designerRooms or loadingComplete, and idManager
        /// keeps its initial seed of 0.
        /// </summary>
        public SOODataManager(List<SOOSpaceConfigurationColumn> newSpaceConfigurationColumns, List<SOOSpaceConfiguration> newSooSpaceConfigurations, Dictionary<int,List<DrawingEntity>> newSooSpaceConfigurationIdRoomIds, Dictionary<int, bool> newDesignerIdEnabledState)
        {
            columns = newSpaceConfigurationColumns;
            configurations = newSooSpaceConfigurations;
            configurationIdRoomIds = newSooSpaceConfigurationIdRoomIds;
            designerIdEnabledState = newDesignerIdEnabledState;
            SetRestorePoint();
        }

		#region DataSource
		/// <summary>
		/// Tests only columns, so a manager with columns but null configurations still reports
		/// itself as not empty.
		/// </summary>
		public bool IsEmpty()
		{
			return columns == null;
		}

        /// <summary>
        /// Set true by LoadDefaults and LoadProjectData, and cleared by Cancel.
        /// </summary>
        private bool loadingComplete = false;

		public bool IsLoaded()
		{
			return loadingComplete;
		}

		/// <summary>
		/// The order matters here. Defaults replace columns and configurations, an empty room list
		/// is created per configuration, idManager is reseeded, and only then is the snapshot
		/// taken. Taking the snapshot last lets Cancel and IsSaved compare against the complete
		/// default state.
		/// </summary>
		public void LoadDefaults()
		{
			columns = GetDefaultSpaceConfigurationColumns();
			configurations = GetDefaultSpaceConfigurations();

			configurationIdRoomIds = new Dictionary<int, List<DrawingEntity>>();

			foreach (var config in configurations)
			{
			    // Uses the configuration's parsed "Id" as the room-map key. Only text that fails
			    // to parse falls back to a fresh ID from idManager.
			    int id;
                if ( !int.TryParse(config.GetColumnValueByName("Id"), out id)) {
                    id = idManager.GetNewID();
                }

				// Dictionary.Add throws ArgumentException on a repeated key, so the default set
				// needs unique IDs. It uses 0 through 23.
				configurationIdRoomIds.Add(id, new List<DrawingEntity>());
			}
            
            // With the defaults, Max gives 23, which becomes the new seed. Max throws
            // InvalidOperationException on an empty sequence, and int.Parse throws FormatException
            // on a non-numeric Id.
            idManager = new IDManager(configurations.Max(c => int.Parse(c.GetColumnValueByName("Id"))));

			// Snapshot taken after the room map exists, so IsSaved compares against defaults that
			// already include the empty assignments.
			SetRestorePoint();
			loadingComplete = true;
		}

		/// <summary>
		/// Builds 24 new configurations with IDs 0 through 23 on every call. Each dictionary
		/// carries the same 16 keys, matching the non-Id, non-Name column names from
		/// GetDefaultSpaceConfigurationColumns. Checkbox values are the strings "true" and "false",
		/// and unused text fields are empty strings.
		/// </summary>
		public List<SOOSpaceConfiguration> GetDefaultSpaceConfigurations()
		{
			// Names repeat: "Open Offices" (1, 2), "Corridors" (4, 5) and "Stairs" (6, 7).
			// GetConfigurationByName returns only the first match, which with this list is the
			// lower ID.
			var defaultSpaceConfigurations = new List<SOOSpaceConfiguration>
				{
				    new SOOSpaceConfiguration(0, "Private Offices",
				        new Dictionary<string, string>
				        {
				            {"VacancyMode", "true"},
				            {"OccupancyMode", "false"},
				            {"SensorTimeoutPeriod", "10"},
				            {"HighLowOperation", "false"},
				            {"ScheduledOnAt", ""},
				            {"ScheduledOffAt", ""},
				            {"OverrideSwitch", "false"},
				            {"OnOffOnly", "false"},
				            {"DimmerSwitch", "true"},
				            {"KeySwitch", "false"},
				            {"SceneSwitch", "false"},
				            {"GraphicalWallStation", "false"},
				            {"IndoorOnOffOnly", "false"},
				            {"IndoorDimming", "false"},
				            {"LightLevelMaintainedAt", ""},
				            {"ExteriorPhotocellOnOff", "false"}
				        }),
				    new SOOSpaceConfiguration(1, "Open Offices",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode","false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", "8:00AM"},
				                                          {"ScheduledOffAt", "6:00PM"},
				                                          {"OverrideSwitch", "true"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", "30"},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(2, "Open Offices",
				        new Dictionary<string, string>
				        {
				            {"VacancyMode", "false"},
				            {"OccupancyMode", "true"},
				            {"SensorTimeoutPeriod", "10"},
				            {"HighLowOperation", "false"},
				            {"ScheduledOnAt", ""},
				            {"ScheduledOffAt", ""},
				            {"OverrideSwitch", "false"},
				            {"OnOffOnly", "false"},
				            {"DimmerSwitch", "true"},
				            {"KeySwitch", "false"},
				            {"SceneSwitch", "false"},
				            {"GraphicalWallStation", "false"},
				            {"IndoorOnOffOnly", "false"},
				            {"IndoorDimming", "false"},
				            {"LightLevelMaintainedAt", "30"},
				            {"ExteriorPhotocellOnOff", "false"}
				        }),
				    new SOOSpaceConfiguration(3, "Conference Rooms",
				        new Dictionary<string, string>
				        {
				            {"VacancyMode", "true"},
				            {"OccupancyMode", "false"},
				            {"SensorTimeoutPeriod", "10"},
				            {"HighLowOperation", "false"},
				            {"ScheduledOnAt", ""},
				            {"ScheduledOffAt", ""},
				            {"OverrideSwitch", "false"},
				            {"OnOffOnly", "false"},
				            {"DimmerSwitch", "false"},
				            {"KeySwitch", "false"},
				            {"SceneSwitch", "true"},
				            {"GraphicalWallStation", "false"},
				            {"IndoorOnOffOnly", "false"},
				            {"IndoorDimming", "false"},
				            {"LightLevelMaintainedAt", "30"},
				            {"ExteriorPhotocellOnOff", "false"}
				        }),
				    new SOOSpaceConfiguration(4, "Corridors",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", "8:00AM"},
				                                          {"ScheduledOffAt", "6:00PM"},
				                                          {"OverrideSwitch", "true"},
				                                          {"OnOffOnly", "true"},
				                                          {"DimmerSwitch", "false"},
				                                          {"KeySwitch", "true"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(5, "Corridors",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "true"},
				                                          {"SensorTimeoutPeriod", "10"},
				                                          {"HighLowOperation", "true"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "true"},
				                                          {"DimmerSwitch", "false"},
				                                          {"KeySwitch", "true"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(6, "Stairs",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", "8:00AM"},
				                                          {"ScheduledOffAt", "6:00PM"},
				                                          {"OverrideSwitch", "true"},
				                                          {"OnOffOnly", "true"},
				                                          {"DimmerSwitch", "false"},
				                                          {"KeySwitch", "true"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(7, "Stairs",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "true"},
				                                          {"SensorTimeoutPeriod", "10"},
				                                          {"HighLowOperation", "true"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "true"},
				                                          {"DimmerSwitch", "false"},
				                                          {"KeySwitch", "true"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(8, "Restrooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "true"},
				                                          {"SensorTimeoutPeriod", "10"},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "true"},
				                                          {"DimmerSwitch", "false"},
				                                          {"KeySwitch", "true"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(9, "Break Rooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "true"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", "10"},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(10, "Kitchens",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "true"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", "10"},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(11, "Storage Rooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "true"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", "10"},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "false"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(12, "Warehouse",
				        new Dictionary<string, string>
				        {
				            {"VacancyMode", "false"},
				            {"OccupancyMode", "true"},
				            {"SensorTimeoutPeriod", "10"},
				            {"HighLowOperation", "false"},
				            {"ScheduledOnAt", ""},
				            {"ScheduledOffAt", ""},
				            {"OverrideSwitch", "false"},
				            {"OnOffOnly", "false"},
				            {"DimmerSwitch", "true"},
				            {"KeySwitch", "false"},
				            {"SceneSwitch", "false"},
				            {"GraphicalWallStation", "false"},
				            {"IndoorOnOffOnly", "false"},
				            {"IndoorDimming", "false"},
				            {"LightLevelMaintainedAt", "10"},
				            {"ExteriorPhotocellOnOff", "false"}
				        }),
				    new SOOSpaceConfiguration(13, "Classrooms",
				        new Dictionary<string, string>
				        {
				            {"VacancyMode", "true"},
				            {"OccupancyMode", "false"},
				            {"SensorTimeoutPeriod", "10"},
				            {"HighLowOperation", "false"},
				            {"ScheduledOnAt", ""},
				            {"ScheduledOffAt", ""},
				            {"OverrideSwitch", "false"},
				            {"OnOffOnly", "true"},
				            {"DimmerSwitch", "false"},
				            {"KeySwitch", "false"},
				            {"SceneSwitch", "true"},
				            {"GraphicalWallStation", "false"},
				            {"IndoorOnOffOnly", "false"},
				            {"IndoorDimming", "false"},
				            {"LightLevelMaintainedAt", "30"},
				            {"ExteriorPhotocellOnOff", "false"}
				        }),
				    new SOOSpaceConfiguration(14, "Gymnasium",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", "8:00AM"},
				                                          {"ScheduledOffAt", "6:00PM"},
				                                          {"OverrideSwitch", "true"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "true"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", "30"},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(15, "Auditorium",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", "8:00AM"},
				                                          {"ScheduledOffAt", "6:00PM"},
				                                          {"OverrideSwitch", "true"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "true"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", "30"},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(16, "Patient Rooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(17, "ICU Rooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(18, "Exam Rooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(19, "Workrooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "true"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", "10"},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(20, "Operating Rooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(21, "Xray Rooms",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      }),
				    new SOOSpaceConfiguration(22, "Labs",
				        new Dictionary<string, string>
				        {
				            {"VacancyMode", "true"},
				            {"OccupancyMode", "false"},
				            {"SensorTimeoutPeriod", "10"},
				            {"HighLowOperation", "false"},
				            {"ScheduledOnAt", ""},
				            {"ScheduledOffAt", ""},
				            {"OverrideSwitch", "false"},
				            {"OnOffOnly", "false"},
				            {"DimmerSwitch", "true"},
				            {"KeySwitch", "false"},
				            {"SceneSwitch", "false"},
				            {"GraphicalWallStation", "false"},
				            {"IndoorOnOffOnly", "false"},
				            {"IndoorDimming", "false"},
				            {"LightLevelMaintainedAt", ""},
				            {"ExteriorPhotocellOnOff", "false"}
				        }),
				    new SOOSpaceConfiguration(23, "Nurse Station",
				                                  new Dictionary<string, string>
				                                      {
				                                          {"VacancyMode", "false"},
				                                          {"OccupancyMode", "false"},
				                                          {"SensorTimeoutPeriod", ""},
				                                          {"HighLowOperation", "false"},
				                                          {"ScheduledOnAt", ""},
				                                          {"ScheduledOffAt", ""},
				                                          {"OverrideSwitch", "false"},
				                                          {"OnOffOnly", "false"},
				                                          {"DimmerSwitch", "true"},
				                                          {"KeySwitch", "false"},
				                                          {"SceneSwitch", "false"},
				                                          {"GraphicalWallStation", "false"},
				                                          {"IndoorOnOffOnly", "false"},
				                                          {"IndoorDimming", "false"},
				                                          {"LightLevelMaintainedAt", ""},
				                                          {"ExteriorPhotocellOnOff", "false"}
				                                      })
				};

			return defaultSpaceConfigurations;
		}

		/// <summary>
		/// Provides the configurations data in a machine-usable format.
		/// </summary>
		/// <returns>The DataTable object containing all the configurations data.</returns>
		public DataTable GetSpaceConfigurationsDataTable()
		{
			// Fill weights are recomputed from the current mix of column types each time, so
			// columns added or removed since the last build are reflected.
			UpdateColumnFillWeights();
			var dt = new DataTable();

			foreach(var column in columns)
			{
				// Table columns follow the order of columns. UpdateSpaceConfiguration later reads
				// a row back by position and relies on that order.
				dt.Columns.Add(column.GetDataColumn());
			}

		    // Sorts the backing list itself, not just the output, so the order of configurations
		    // changes as a side effect. OrderBy is stable, so configurations with equal names,
		    // such as the two "Open Offices", keep their previous relative order.
		    SortConfigurationsAlphabetically();
			foreach (var config in configurations)
			{
				DataRow dr = dt.NewRow();

				foreach (var column in columns)
				{
					// Every cell is filled from the configuration's value under that column Name.
					// Booleans are stored as the text "true" or "false".
					string val = config.GetColumnValueByName(column.Name);
					dr[column.Name] = val;
				}

				dt.Rows.Add(dr);
			}

			return dt;
		}

		/// <summary>
		/// Produces one row per assigned room across all configurations. "Design" and "Room" come
		/// first, followed by the configuration's values. Rows follow dictionary enumeration order
		/// and then list order, with no sorting.
		/// </summary>
		public DataTable GetRoomSOOAssignmentsDataTable()
		{
			UpdateColumnFillWeights();
			var dt = new DataTable();

			dt.Columns.Add(new DataColumn("Design"));
			dt.Columns.Add(new DataColumn("Room"));

			foreach(var column in columns)
			{
				dt.Columns.Add(column.GetDataColumn());
			}

			foreach (var keypair in configurationIdRoomIds)
			{
				foreach (var drawingEntity in keypair.Value)
				{
					DataRow dr = dt.NewRow();
					// Matches on the ID property, while the other lookups in this class parse the
					// "Id" column value.
					var config = configurations.Where(x => x.ID == keypair.Key).FirstOrDefault();
				    // When no configuration has that ID, the row is still added, with every cell
				    // left as DBNull.
				    if (config != null)
				    {
				        // A drawing that cannot be found leaves both "Design" and "Room" blank,
				        // but the configuration's values are still copied into the row.
				        var dataManager = Project.Instance.GetDrawingData(drawingEntity.DrawingID);
				        // The "as Room" cast gives null for an entity that is missing or is not a
				        // Room, which leaves the "Room" cell blank.
				        var room = dataManager?.EntMgr.GetEntity(drawingEntity.EntityID) as Room;

				        if(dataManager != null)
				        {
				            dr["Design"] = dataManager.Name;
				            if(room != null)
				            {
				                dr["Room"] = room.Label;
				            }
				        }

				        foreach(var column in columns)
					    {
						    string val = config.GetColumnValueByName(column.Name);
						    dr[column.Name] = val;
					    }
				    }
				    dt.Rows.Add(dr);
				}
			}
			return dt;
		}

	    /// <summary>
		/// Gets the rooms assigned to the configuration with the given ID.
		/// </summary>
		/// <returns>The assigned rooms, null if the configuration is unknown.</returns>
		public List<DrawingEntity> GetRoomsAssignedToConfiguration(int id)
		{
			// Returns the live list, not a copy. Adding to or removing from it changes the
			// assignments directly and affects IsSaved.
			return configurationIdRoomIds != null && configurationIdRoomIds.ContainsKey(id) ? configurationIdRoomIds[id] : null;
		}

		/// <summary>
		/// Returns a null SpaceConfiguration if none has the given ID.
		/// </summary>
		/// <param name="id">ID of the SOOSpaceConfiguration.</param>
		/// <returns>SOOSpaceConfiguration - null if not found.</returns>
		public SOOSpaceConfiguration GetSpaceConfigurationById(int id)
		{
			// Parses every configuration's "Id" until one matches. A non-numeric Id on a
			// configuration checked earlier throws FormatException. Find returns null when nothing
			// matches.
			return configurations.Find(s => int.Parse(s.GetColumnValueByName("Id")) == id);
		}

		/// <summary>
		/// Removes the SpaceConfiguration and its room assignments by ID.
		/// </summary>
		/// <param name="id">ID of the SOOSpaceConfiguration.</param>
		public void RemoveSpaceConfigurationById(int id)
		{
			// RemoveAll drops every configuration carrying that Id. Dropping the map entry
			// unassigns all of its rooms, and Remove simply returns false if the key is absent.
			configurations.RemoveAll(s => int.Parse(s.GetColumnValueByName("Id")) == id);
			configurationIdRoomIds.Remove(id);
		}

		/// <summary>
		/// Updates the SOOSpaceCofiguration based on the data within the DataRow.
		/// </summary>
		/// <param name="row">DataRow</param>
		/// <param name="columnName"></param>
		public DataRow UpdateSpaceConfiguration(DataRow row, string columnName)
		{
			// Two modes. A row whose "Id" cell is empty is a new row: a fresh ID is issued and
			// every column after Id is copied from the row. Otherwise only columnName is copied
			// into the existing configuration.
			int id;
            var isListAdd = (row["Id"] == DBNull.Value || row["Id"] == null);
			int configIndex = -1;

			// A present but unparseable Id also gets a fresh ID, yet isListAdd stays false, so
			// only the single named column is written. The cast throws InvalidCastException if the
			// cell holds something other than a string.
			if(isListAdd || !int.TryParse((string)row["Id"], out id))
			{
				id = idManager.GetNewID();
			}
			else
			{
				// Gives -1 when the Id parses but no configuration has it, which leads to the
				// append branch below.
				configIndex = configurations.FindIndex(s => int.Parse(s.GetColumnValueByName("Id")) == id);
			}

			// Appends a new configuration with an empty room list. Dictionary.Add throws if the
			// room map already holds that ID.
			if (configIndex < 0)
			{
				configurations.Add(new SOOSpaceConfiguration(id));
				configurationIdRoomIds.Add(id, new List<DrawingEntity>());
				configIndex = configurations.Count - 1;
			}

			var config = configurations[configIndex];

			if(isListAdd)
			{
                // Starts at 1 so the assigned Id is not overwritten, though Name is copied from
                // the row. The row is read by position, so its columns must be in the same order
                // as columns, as GetSpaceConfigurationsDataTable produces them.
                for (int i = 1; i < columns.Count; i++)
                {
                    var column = columns[i].Name;
                    // An empty cell takes the column's DefaultValue. For example, a blank
                    // "SensorTimeoutPeriod" cell stores that column's default rather than "".
                    string value = string.IsNullOrEmpty(row[i].ToString()) ? columns[i].DefaultValue : row[i].ToString();
                    config.SetColumnValueByName(column, value);
                }
			}
			else
			{
				// A DBNull cell becomes "" through ToString.
				string val = row[columnName].ToString();
				config.SetColumnValueByName(columnName, val);
			}

			// Rebuilds the entire table, which also re-sorts configurations, just to return this
			// configuration's refreshed row. It is null if no row's Id equals id.
			return GetSpaceConfigurationsDataTable().Rows.Cast<DataRow>().FirstOrDefault(r => int.Parse((string)r["Id"]) == id);
		}

		/// <summary>
		/// Appends a new SpacesSOOConfiguration to the end of the list with an incremented ID number.
		/// </summary>
		/// <param name="name">Name to give the new Space Configuration.</param>
		public SOOSpaceConfiguration AddNewConfiguration(string name)
		{
			// Name is trimmed before storing, so GetConfigurationByName's trimmed search finds it.
			// A null name throws at Trim.
			var newConfig = new SOOSpaceConfiguration(idManager.GetNewID(), name.Trim(), null);
			configurations.Add(newConfig);
			// Keeps the room map in step with the new configuration so room-assignment lookups by
			// its ID succeed.
			configurationIdRoomIds.Add(newConfig.ID, new List<DrawingEntity>());

			//Skip ID and Name, which we add by default in the constructor
            for (int i = 2; i < columns.Count; i++)
            {
                // Each remaining column takes its DefaultValue. Positions 0 and 1 are assumed to
                // be Id and Name.
                var column = columns[i].Name;
                string value = columns[i].DefaultValue;
                newConfig.SetColumnValueByName(column, value);
            }

			return newConfig;
		}

		/// <summary>
		/// Gets the notes of the SpaceConfiguration by ID.
		/// </summary>
		/// <param name="id">ID of the Space Configuration.</param>
		public string GetSpaceConfigurationNotesById(int id)
		{
			// Find returns null for an unknown ID, and reading Notes then throws
			// NullReferenceException.
			return configurations.Find(s => int.Parse(s.GetColumnValueByName("Id")) == id).Notes;
		}

		/// <summary>
		/// Sets the Notes of a SpaceConfiguration by ID.
		/// </summary>
		/// <param name="id">ID of a SpaceConfiguration whose notes are to be set.</param>
		/// <param name="notes">Notes.</param>
		public void SetSpaceConfigurationNotesById(int id, string notes)
		{
			// An unknown ID throws NullReferenceException here, in the same way as the getter.
			configurations.Find(s => int.Parse(s.GetColumnValueByName("Id")) == id).Notes = notes;
		}

		/// <summary>
		/// Gets all the Space Configurations that have notes attached to it.
		/// </summary>
		/// <returns>Array of SpaceConfigurations</returns>
		public SOOSpaceConfiguration[] GetConfigurationWithDescriptions()
		{
			// Whitespace-only notes count as no notes.
			var result = configurations.Where(x => !string.IsNullOrWhiteSpace(x.Notes));
			// Where never yields null, so the result is always an array, empty when no
			// configuration has notes.
			return result != null ? result.ToArray() : null;
		}

		/// <summary>
		/// Gets a Space Configuration by name.
		/// </summary>
		/// <param name="name">The name of the Space Configuration.</param>
		/// <returns>SpaceConfiguration with the given name.</returns>
		public SOOSpaceConfiguration GetConfigurationByName(string name)
		{
			// Only the search text is trimmed, and the comparison is exact and case-sensitive. The
			// first match in the current list order wins. With the defaults, "Open Offices"
			// returns ID 1 unless a sort has reordered the list.
			return string.IsNullOrEmpty(name) ? null : configurations.Where(x => x.Name == name.Trim())
                    .FirstOrDefault();
		}

		public SOOSpaceConfiguration[] GetConfigurations() {
			// The array is new, but its elements are the live configuration objects, so editing
			// them changes this manager's state.
			return configurations.ToArray ();
		}
		#endregion

		#region ColumnService
		/// <summary>
		/// 18 columns: Id and Name first, then 16 value columns whose Names match the keys used in
		/// GetDefaultSpaceConfigurations. Each column's Text or CheckBox type drives the fill
		/// weights and the starting value CreateSpaceConfigurationColumn assigns.
		/// </summary>
		public List<SOOSpaceConfigurationColumn> GetDefaultSpaceConfigurationColumns()
		{
			return new List<SOOSpaceConfigurationColumn>()
				{
				    new SOOSpaceConfigurationColumn(SOODataColumnType.Text, "Id", "Id"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.Text, "Name", "Name"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "VacancyMode", "Occupancy Sensor: Vacancy Mode"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "OccupancyMode", "Occupancy Sensor: Occupancy Mode"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.Text, "SensorTimeoutPeriod", "Occupancy Sensor: \nSensor Timeout Period (in Minutes)"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "HighLowOperation", "Occupancy Sensor: High/Low Mode"),											
					new SOOSpaceConfigurationColumn(SOODataColumnType.Text, "ScheduledOnAt", "Time Schedule On Time"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.Text, "ScheduledOffAt", "Time Schedule Off Time"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "OverrideSwitch", "Override Switch: 2 Hr Timer"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "OnOffOnly", "Switch: On/Off Only"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "DimmerSwitch", "SwitchL On/Off & Dimming"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "KeySwitch", "Key Switch"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "SceneSwitch", "Scene Switch"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "GraphicalWallStation", "Graphical Wall Station"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "IndoorOnOffOnly", "Photocell: Indoor On/Off Only"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "IndoorDimming", "Photocell: Indoor On/Off & Dimming"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.Text, "LightLevelMaintainedAt", "Photocell: Light Level \n(FC at 2'-6\" A.F.F.)"),
					new SOOSpaceConfigurationColumn(SOODataColumnType.CheckBox, "ExteriorPhotocellOnOff", "Photocell: Exterior On/Off Only")
				};			
		}
        
		/// <summary>
		/// Exact, case-sensitive comparison on Name. CreateSpaceConfigurationColumn does not call
		/// this itself.
		/// </summary>
		public bool IsColumnNameTaken(string name)
		{
			return columns.Any(c => c.Name == name);
		}

		/// <summary>
		/// Grid columns come out in the same order as columns, after the fill weights are
		/// refreshed.
		/// </summary>
		public System.Windows.Forms.DataGridViewColumn[] GetSpaceConfigurationColumns()
		{
			var dataGridViewColumns = new List<DataGridViewColumn>();
			UpdateColumnFillWeights();

			// Index 0 below is taken to be the Id column. An empty column list would throw
			// ArgumentOutOfRangeException there.
			dataGridViewColumns.AddRange(columns.Select(d => d.GetDataGridViewColumn()));

		    //Default ID column should not show in DataGridView
		    dataGridViewColumns[0].ReadOnly = true;
		    dataGridViewColumns[0].Visible = false;

			return dataGridViewColumns.ToArray();
		}

		/// <summary>
		/// Text columns weigh 4.5 units and CheckBox columns 2.7, scaled so all weights sum to 100.
		/// With the defaults there are 6 text and 12 checkbox columns: total 27 + 32.4 = 59.4, one
		/// unit ≈ 1.6835. Each text column gets ≈ 7.58 and each checkbox column ≈ 4.55, and 6 ×
		/// 7.58 + 12 × 4.55 ≈ 100.
		/// </summary>
		private void UpdateColumnFillWeights()
		{
			var numberOfTextFields = 0;
			var numberOfCheckBoxColumns = 0;

			foreach(var spaceConfigColumn in columns)
			{
				 switch(spaceConfigColumn.SOODataColumnType)
                 {
                     case SOODataColumnType.Text:
                         numberOfTextFields++;
                         break;

                     case SOODataColumnType.CheckBox:
                         numberOfCheckBoxColumns++;
                         break;
                 }
			}

			// A column of any other type adds nothing to the total and keeps its old weight. With
			// no Text or CheckBox columns the total is 0 and the float division below yields
			// Infinity, but nothing is assigned from it.
			var totalScale = numberOfTextFields*4.5f + numberOfCheckBoxColumns*2.7f;

			var oneUnitValue = 100f/totalScale;

			foreach(var column in columns)
			{
				 switch(column.SOODataColumnType)
                 {
                     case SOODataColumnType.Text:
                         column.FillWeight = 4.5f*oneUnitValue;
                         break;

                     case SOODataColumnType.CheckBox:
                         column.FillWeight = 2.7f*oneUnitValue;
                         break;
                 }
			}
		}

        /// <summary>
        /// Appends the column at the end and gives every existing configuration an empty string for
        /// a Text column or "false" otherwise. Name uniqueness is not checked here.
        /// </summary>
        public SOOSpaceConfigurationColumn CreateSpaceConfigurationColumn(SOODataColumnType newColumnType, string newColumnName, string newColumnHeaderText)
        {
            var configColumn = new SOOSpaceConfigurationColumn(newColumnType, newColumnName, newColumnHeaderText);
            
            columns.Add(configColumn);
            foreach (var config in configurations) { 
                config.SetColumnValueByName(newColumnName, newColumnType == SOODataColumnType.Text ? string.Empty : "false");
            }
            return configColumn;
		}

		/// <summary>
		/// Removes column from the SpaceConfiguration columns and each of the SpaceConfiguration entries
		/// </summary>
        public void RemoveSpaceConfigurationColumnByName(string name)
        {
            // Id and Name are protected because other methods address them by position 0 and 1.
            // RemoveAll drops every column with that name.
            if (name == "Id" || name == "Name") return;
            columns.RemoveAll(c => c.Name == name);
			foreach (var config in configurations)
			{
				config.RemoveColumnByName(name);
			}
		}

		/// <summary>
		/// Applies the changes made to a grid column to the matching configuration column.
		/// </summary>
		/// <param name="column">The column to update.</param>
		public void UpdateSpaceConfigurationColumn(DataGridViewColumn column)
		{
		    //Default ID and Name Column can't be changed
            if (column.Name == "Id" || column.Name == "Name") return;

            // Matches the grid column to a definition by Name. An unknown name changes nothing.
            var columnToRemove = columns.Find(col => col.Name == column.Name);

		    if (columnToRemove == null) return;
		    var indexOfColumnToRemove = columns.IndexOf(columnToRemove);
		    // The definition is taken out and reinserted so its list position follows the grid's
		    // DisplayIndex.
		    columns.Remove(columnToRemove);

            columnToRemove.FillWeight = column.FillWeight;
            columnToRemove.HeaderText = column.HeaderText;
		    columnToRemove.Name = column.Name;
            columnToRemove.Width = column.Width;

			// For example, a column at index 5 dragged to display index 2 is reinserted at 2, and
			// the columns between shift right. DisplayIndex counts the hidden Id column too. A
			// negative DisplayIndex keeps the original position.
			columns.Insert(column.DisplayIndex < 0 ? indexOfColumnToRemove : column.DisplayIndex, columnToRemove);
        }
		#endregion

		#region IConfigurationRoomDataProvider
		/// <summary>
		/// Loads the rooms of the layout designers of the given designs.
		/// </summary>
		/// <param name="newDesigners">Designers generated from ProjectData.</param>
		public void LoadProjectData(List<Design> newDesigners)
		{
			// Replaces the designer list and rebuilds both per-designer maps from scratch, so
			// previous enabled states are lost. Entries are keyed by the layout designer's ID, not
			// the Design's.
			designers = newDesigners;
			designerIdEnabledState = new Dictionary<int, bool>();
			designerRooms = new Dictionary<int, List<Room>>();

			foreach(var designer in designers)
			{
				var baseDesigner = designer.GetLayoutDesigner();

				// A design without a layout designer, or whose layout designer has no EntMgr, gets
				// no entries. Later lookups then skip it or, for the enabled-state indexer, throw.
				if(baseDesigner?.EntMgr == null)
				{
					continue;
				}

				// Dictionary.Add throws if two designs return layout designers with the same ID.
				designerIdEnabledState.Add(baseDesigner.ID, true);
				var rooms = baseDesigner.EntMgr.GetRooms();
				designerRooms.Add(baseDesigner.ID, rooms);
			}

			// Marks loading complete even if configurations were never loaded.
			loadingComplete = true;
		}

		/// <summary>
		/// Gets all the rooms that are assigned to configurations.
		/// </summary>
		private DrawingEntity[] GetAllAssignedRooms()
		{
			// Flattens every configuration's list. A room present in two lists appears twice.
			var assignedRooms = new List<DrawingEntity>();

			foreach(int key in configurationIdRoomIds.Keys)
			{
				assignedRooms.AddRange(configurationIdRoomIds[key]);
			}

			return assignedRooms.ToArray();
		}

		/// <summary>
		/// Gets the rooms that can be assigned to the configuration with the given ID.
		/// </summary>
		/// <returns>DataTable of rooms with their assignment state</returns>
		public DataTable GetRoomAssignmentDataTableFromConfigurationId(int id, bool includAssigned, int selectedLayout = -1)
		{
			var dt = new DataTable();

			dt.Columns.Add(new DataColumn("AssignedToConfiguration", typeof(bool)));
			dt.Columns.Add(new DataColumn("DrawingName", typeof(string)));
			dt.Columns.Add(new DataColumn("RoomName", typeof(string)));
            // Stores the DrawingEntity object itself in the row, alongside the display columns.
            dt.Columns.Add(new DataColumn("DrawingEntity", typeof(DrawingEntity)));

			var assignedrooms = GetAllAssignedRooms();

			foreach(var designer in designers)
			{
				var baseDesigner = designer.GetLayoutDesigner();

				if(baseDesigner == null)
				{
					continue;
				}

				// Only a positive selectedLayout filters, so 0 and the default -1 both show every
				// layout.
				if(selectedLayout  > 0 && baseDesigner.ID != selectedLayout)
				{
					continue;
				}

                //Check to see if the drawing is "enabled", i.e. any rows in the drawing should be added to the datatable to display
			    if (!designerRooms.ContainsKey(baseDesigner.ID) || !designerIdEnabledState[baseDesigner.ID]) continue;
			    // Rooms come from the snapshot taken by LoadProjectData, not from a fresh read of
			    // the drawing.
			    foreach (var room in designerRooms[baseDesigner.ID])
			    {
			        // A new DrawingEntity is built for each room. The Contains checks below depend
			        // on how DrawingEntity defines equality.
			        var drawingEntity = new DrawingEntity(baseDesigner.ID, room);

			        // For example, a room assigned to configuration 3 is skipped when viewing
			        // configuration 5 with includAssigned false. It is shown and ticked when
			        // viewing 3.
			        if (!includAssigned && assignedrooms.Contains(drawingEntity) &&
			            !configurationIdRoomIds[id].Contains(drawingEntity)) continue;
			        var row = dt.NewRow();

			        row["AssignedToConfiguration"] = configurationIdRoomIds[id].Contains(drawingEntity);
			        row["DrawingName"] = baseDesigner.Name;
			        row["RoomName"] = room.Label;
                    row["DrawingEntity"] = drawingEntity;

			        dt.Rows.Add(row);
			    }
			}

			return dt;
		}

        /// <summary>
		/// Grabs the room's configuration assignment if any
		/// </summary>
		/// <returns>The configuration's ID room is assigned to, -1 if invalid</returns>
		public int GetRoomConfigurationAssignment(int drawingID, int roomID)
		{
			var drawingEntity = new DrawingEntity(drawingID, roomID);

			foreach(int configID in configurationIdRoomIds.Keys) 
			{
				foreach (var drawingEnt in configurationIdRoomIds[configID])
				{
					if (drawingEnt.DrawingID == drawingEntity.DrawingID && drawingEnt.EntityID == drawingEntity.EntityID)
					{
						return configID;
					}
				}
			}
			return -1;
		}
		
		public bool GetDesignerEnabledStateById(int id)
		{
			// Throws KeyNotFoundException for a designer ID that LoadProjectData did not record.
			return designerIdEnabledState[id];
		}
		
		public void SetDesignerEnabledStateById(int designerId, bool newEnabledState)
		{
			// The indexer setter adds a new key if the ID is not already present.
			designerIdEnabledState[designerId] = newEnabledState;
		}

		/// <summary>
		/// One menu item per design whose DesignID has recorded rooms. The item's Name holds the
		/// DesignID as text, and its check mark mirrors the enabled state.
		/// </summary>
		public ToolStripMenuItem[] GetRoomGridDrawingContextMenuItems()
		{
			var list = new List<ToolStripMenuItem>();

			foreach(var designer in designers)
			{
				// Looks up by DesignID, whereas LoadProjectData keys by layout designer ID. Only
				// designs where the two values coincide get an item.
				if(!designerRooms.ContainsKey(designer.DesignID))
				{
					continue;
				}

				var item = new ToolStripMenuItem
				{
				    Name = designer.DesignID.ToString(),
				    Text = designer.Title,
				    Checked = designerIdEnabledState[designer.DesignID]
				};

			    list.Add(item);
			}

			return list.ToArray();
		}

		/// <summary>
		/// Allows room assignment by designer and room name.
		/// </summary>
		/// <param name="designerName"></param>
		/// <param name="roomName"></param>
		/// <param name="configurationId">The configuration that is assigned.</param>
		/// <param name="assigned">True if an assignment is valid.</param>
		public void UpdateRoomAssignment(string designerName, string roomName, int configurationId, bool assigned)
		{
			// Find returns null for an unknown title, which leaves baseDesigner null for the
			// check below.
			var baseDesigner = designers.Find(delegate (Design d)
		    {
			    // Matches on exact Title, and the first design with that title wins.
			    return d.Title == designerName;
		    })?.GetLayoutDesigner();

		    if (baseDesigner == null)
			{
				return;
			}

  			// Uses the rooms recorded at LoadProjectData time to translate the label.
  			if(!designerRooms.ContainsKey(baseDesigner.ID))
			{
				return;
			}

			// Labels are matched exactly, and the first room with that label wins. The ?.ID turns
			// "not found" into a null int?.
			var roomID = designerRooms[baseDesigner.ID].Find(delegate(Room r)
		    {
		        return r.Label == roomName;
		    })?.ID;

		    if (roomID == null)
		    {
		        return;
		    }

		    // The ID overload re-reads rooms from Project.Instance rather than from designerRooms.
		    UpdateRoomAssignment(baseDesigner.ID, roomID.Value, configurationId, assigned);
        }

		/// <summary>
		/// Allows room assignment by designer and room ID.
		/// </summary>
		/// <param name="designerID"></param>
		/// <param name="roomID"></param>
		public void UpdateRoomAssignment(int designerID, int roomID, int configurationId, bool assigned)
		{
			// An unknown drawing, or a room ID that drawing does not contain, leaves every
			// assignment unchanged.
			var baseDesigner = Project.Instance.GetDrawingData(designerID);
			
			if(baseDesigner == null)
			{
				return;
			}

			var room = baseDesigner.EntMgr.GetRooms().Where(x => x.ID == roomID).FirstOrDefault();
			
			if(room != null)
			{
                // First strips the room from every other configuration's list, so the room ends up
                // under configurationId only. For example, a room in configuration 2 assigned to 5
                // is removed from 2 and added to 5. Removal depends on DrawingEntity equality.
                foreach (var keypair in configurationIdRoomIds)
                {
                    if(keypair.Key != configurationId)
                        keypair.Value.Remove(new DrawingEntity(designerID, room));
                }

				if(assigned)
				{
					// Throws KeyNotFoundException if configurationId is not in the map. Assigning
					// a room already in this list adds a second entry.
					configurationIdRoomIds[configurationId].Add(new DrawingEntity(designerID, room));
				}
				else
				{
				    // Unassigning matches on both EntityID and the drawing ID. If nothing
				    // matches, Remove receives null and the list is left as it was.
				    configurationIdRoomIds[configurationId].Remove(
				        configurationIdRoomIds[configurationId].Where(x => x.EntityID == roomID && x.DrawingID == designerID).FirstOrDefault());
				}
			}
		}
		#endregion

		#region Restorable

        /// <summary>
        /// Update our restore point with the latest state of our configurations
        /// </summary>
        public void SetRestorePoint()
        {
            // A fresh model gets this class's metadata so the copy uses only the registered
            // members. DefineMetaInfo fills the model in place, and its return value is not
            // needed.
            var model = TypeModel.Create();
            SOODataManager.DefineMetaInfo(model, CurrentProtoVersion);
            // The copy goes through deserialization, so OnDeserialized runs on it. Room-map keys
            // without a matching configuration are dropped from the snapshot.
            restorePoint = ProtobufHelper<SOODataManager>.ProtoDeepCopy(this, model);
        }
		
		public bool IsSaved()
		{
            // Requires restorePoint to be set first by the four-argument constructor, LoadDefaults
            // or SetRestorePoint. The counts are compared first as a quick check.
            if (restorePoint.columns.Count != columns.Count)
                return false;
            if (restorePoint.configurations.Count != configurations.Count)
                return false;
            if (restorePoint.configurationIdRoomIds.Count != configurationIdRoomIds.Count)
                return false;

            // Membership uses each type's own Equals and ignores order. Sorting configurations
            // alphabetically therefore does not make the state unsaved.
            if (columns.Any(c => !restorePoint.columns.Any(rc => rc.Equals(c))))
                return false;

            if (configurations.Any(c => !restorePoint.configurations.Any(rc => rc.Equals(c))))
                return false;

            foreach (var kvp in configurationIdRoomIds)
            {
                if (!restorePoint.configurationIdRoomIds.ContainsKey(kvp.Key) ||
                    restorePoint.configurationIdRoomIds[kvp.Key] == null ||
                    restorePoint.configurationIdRoomIds[kvp.Key].Count != kvp.Value.Count)
                    
                    return false;

                // Rooms match on DrawingID and EntityID rather than Equals. The test fails if any
                // current room has no counterpart in the snapshot's list for the same
                // configuration.
                if (kvp.Value.Any(rId => restorePoint.configurationIdRoomIds[kvp.Key].All(rcrid => rcrid.DrawingID != rId.DrawingID 
                                                                                            || rcrid.EntityID != rId.EntityID)))
                    
                    return false;
            }

            return true;
		}

		/// <summary>
		/// Rebuilds columns, configurations and the room map from clones of the snapshot, so edits
		/// made after Cancel do not leak into the snapshot and Cancel can be repeated. Designers,
		/// enabled states, rooms and idManager are left as they are.
		/// </summary>
		public void Cancel()
		{
			loadingComplete = false;

			columns = new List<SOOSpaceConfigurationColumn>(restorePoint.columns.Count);
			foreach (var column in restorePoint.columns)
			{
				columns.Add(column.Clone());
			}

			configurations = new List<SOOSpaceConfiguration>(restorePoint.configurations.Count);
			foreach (var config in restorePoint.configurations)
			{
				configurations.Add(config.Clone());
			}

			configurationIdRoomIds = new Dictionary<int, List<DrawingEntity>>();
			foreach (var configID in restorePoint.configurationIdRoomIds.Keys)
			{
				configurationIdRoomIds[configID] = new List<DrawingEntity>(restorePoint.configurationIdRoomIds[configID].Count);
				foreach (var drawingEntity in restorePoint.configurationIdRoomIds[configID])
				{
					configurationIdRoomIds[configID].Add(drawingEntity.Clone());
				}
			}
		}

        /// <summary>
        /// Replaces the list with a new, stable-ordered one, using the default string comparer on
        /// Name. Lists of fewer than two items are left alone.
        /// </summary>
        public void SortConfigurationsAlphabetically()
        {
            if (configurations != null && configurations.Count > 1)
            { 
                configurations = configurations.OrderBy(config => config.Name).ToList();
            }
        }

		#endregion

		#region IProtoBuf
		/// <summary>
		/// Passed to DefineMetaInfo, which applies the version-1 metadata whatever value it
		/// receives.
		/// </summary>
		public static readonly int CurrentProtoVersion = 1;

		/// <summary>
		/// Registered in MetaInfoVersion1 as the after-deserialize callback. If either collection
		/// arrived null, it creates empty ones and returns early, without reseeding idManager or
		/// pruning.
		/// </summary>
		protected void OnDeserialized()
        {
            
			if (configurationIdRoomIds == null || configurations == null)
			{
				if (configurationIdRoomIds == null)
				{
					configurationIdRoomIds = new Dictionary<int, List<DrawingEntity>>();
				}
				if (configurations == null)
				{
					configurations = new List<SOOSpaceConfiguration>();
				}
				return;
			}

            // Reseeds from the largest Id, or 0 when there are no configurations. Every Id must
            // parse as an int.
            idManager = new IDManager(configurations.Count > 0 ? configurations.Max(c => int.Parse(c.GetColumnValueByName("Id"))) : 0);
            
            // Keys are collected first and changed afterwards, because changing a Dictionary while
            // enumerating its Keys throws InvalidOperationException.
            var configsToAdd = new Stack<int>();
            var configsToRemove = new Stack<int>();

		    foreach (var configId in configurationIdRoomIds.Keys)
		    {
		        if (configurationIdRoomIds[configId] == null)
		        {
		            configsToAdd.Push(configId);
		        }

		        // For example, with configuration Ids 0, 1 and 4 and map keys 1, 4 and 7, key 7 is
		        // queued for removal.
		        if (configurations.FirstOrDefault(s => int.Parse(s.GetColumnValueByName("Id")) == configId) == null)
		        {
		            configsToRemove.Push(configId);
		        }
		    }

            // Null lists are replaced with empty ones before removals run. A key that was both
            // null and orphaned is given a list and then removed.
            while (configsToAdd.Count > 0)
            {
                var configId = configsToAdd.Pop();
                configurationIdRoomIds[configId] = new List<DrawingEntity>();
            }
            while (configsToRemove.Count > 0)
			{
				var configId = configsToRemove.Pop();
				configurationIdRoomIds.Remove(configId);
			}

		}

	    /// <summary>
	    /// A null model falls back to RuntimeTypeModel.Default, which is shared process-wide. Later
	    /// metadata versions are meant to chain after version 1 here.
	    /// </summary>
	    public static RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }

            model = MetaInfoVersion1(model);

            //Any new metadata definitions should be placed in a function that takes in a model and returns a model
            //Make sure this function is up to date by calling the new metadata function that you define e.g. model = MetaInfoVersionX(model),

            return model;
        }

        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // Registers DrawingEntity through EntityManager only when the model does not know it
            // yet, because the room map serializes DrawingEntity lists.
            if (!model.IsDefined(typeof(DrawingEntity)))
            {
                EntityManager.DefineEntityMetaInfo(model, EntityManager.CurrentVersion);
            }
            // Guarded so a second call on the same model does not register the types twice.
            // Passing false to Add means only the members listed below are serialized. The field
            // numbers are the wire format, so renumbering them stops previously saved data from
            // mapping back.
            if (!model.IsDefined(typeof(SOODataManager)))
            {
                var columnDescriptor = model.Add(typeof(SOOSpaceConfigurationColumn), false);
                // Column fields 1 to 5. Only these five column properties survive the
                // restore-point copy.
                columnDescriptor.Add(1, "FillWeight");
                columnDescriptor.Add(2, "HeaderText");
                columnDescriptor.Add(3, "Name");
                columnDescriptor.Add(4, "SOODataColumnType");
                columnDescriptor.Add(5, "Width");

                var configurationDescriptor = model.Add(typeof(SOOSpaceConfiguration), false);
                // Only Notes and the value dictionary of each configuration are serialized. Any
                // other configuration state must be derivable from them.
                configurationDescriptor.Add(3, "Notes");
                configurationDescriptor.Add(4, "columnValues");

                var dataManagerDescriptor = model.Add(typeof(SOODataManager), false);
                // Fields 2, 4 and 6. The designer maps, idManager and loadingComplete are not
                // serialized and are rebuilt or reseeded after loading.
                dataManagerDescriptor.Add(2, "columns");
                dataManagerDescriptor.Add(4, "configurations");
                dataManagerDescriptor.Add(6, "configurationIdRoomIds");
                
                // The four arguments are the before-serialize, after-serialize, before-deserialize
                // and after-deserialize callbacks. Only the last is set, so OnDeserialized runs
                // once members are filled.
                dataManagerDescriptor.SetCallbacks(null, null, null, "OnDeserialized");
            }

            return model;
        }

		#endregion

	}
}
