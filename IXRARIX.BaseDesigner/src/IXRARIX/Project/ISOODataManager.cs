/*
 * Declares the contract for an SOO data manager that joins space-configuration handling with
 * configuration-column handling. It adds checks for empty, loaded and saved state, plus
 * SetRestorePoint and Cancel. Space configurations travel to callers as DataTables and DataRows,
 * and their columns as WinForms DataGridViewColumns. Room assignments link designs, rooms and
 * configurations. SOOConstants holds the two shared field names, Id and Name.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.Project
{
    public interface ISOODataManager : ISpaceConfigurationManager, IConfigurationColumnManager
    {
        bool IsEmpty();
        bool IsLoaded();
        void LoadDefaults();
        void SetRestorePoint();
        bool IsSaved();
        void Cancel();
    }

    public interface ISpaceConfigurationManager
    {
        List<SOOSpaceConfiguration> GetDefaultSpaceConfigurations();
        DataTable GetSpaceConfigurationsDataTable();
        SOOSpaceConfiguration GetSpaceConfigurationById(int id);
        void RemoveSpaceConfigurationById(int id);
        /// <summary>
        /// Takes the edited row and the name of the changed column, and hands back a DataRow.
        /// </summary>
        DataRow UpdateSpaceConfiguration(DataRow row, string columnName);

        string GetSpaceConfigurationNotesById(int id);
        void SetSpaceConfigurationNotesById(int id, string notes);


        void LoadProjectData(List<Design> newDesigners);
        /// <summary>
        /// Leaving out selectedLayout passes -1.
        /// </summary>
        DataTable GetRoomAssignmentDataTableFromConfigurationId(int id, bool includeAssigned, int selectedLayout = -1);
        bool GetDesignerEnabledStateById(int id);
        void SetDesignerEnabledStateById(int designerId, bool newEnabledState);
        ToolStripMenuItem[] GetRoomGridDrawingContextMenuItems();
        /// <summary>
        /// This overload names the designer and room by string; the next one identifies them by
        /// drawing and room ids.
        /// </summary>
        void UpdateRoomAssignment(string designerName, string roomName, int configurationId, bool assigned);
        void UpdateRoomAssignment(int drawingID, int roomID, int configurationId, bool assigned);
    }

    public interface IConfigurationColumnManager
    {
        List<SOOSpaceConfigurationColumn> GetDefaultSpaceConfigurationColumns();
        bool IsColumnNameTaken(string name);
        DataGridViewColumn[] GetSpaceConfigurationColumns();
        /// <summary>
        /// The column type picks a Text or a CheckBox column; IsColumnNameTaken lets callers check
        /// the name first.
        /// </summary>
        SOOSpaceConfigurationColumn CreateSpaceConfigurationColumn(SOODataColumnType newColumnType, string newColumnName, string newColumnHeaderText);
        void RemoveSpaceConfigurationColumnByName(string name);
        void UpdateSpaceConfigurationColumn(DataGridViewColumn column);
    }

    /// <summary>
    /// One space configuration: free-text notes plus column values read and written as strings by
    /// column name.
    /// </summary>
    public interface ISOOSpaceConfiguration
    {
        string Notes { get; set; }
        string GetColumnValueByName(string columnName);
        void SetColumnValueByName(string columnName, string value);
        bool RemoveColumnByName(string columnName);
        SOOSpaceConfiguration Clone();
        bool Equals(object obj);
    }

    public enum SOODataColumnType
    {
        Text,
        CheckBox
    }

    public static class SOOConstants
    {
        public const string UNIQUE_ID_FIELD = "Id";
        public const string UNIQUE_NAME_FIELD = "Name";
    }
}
