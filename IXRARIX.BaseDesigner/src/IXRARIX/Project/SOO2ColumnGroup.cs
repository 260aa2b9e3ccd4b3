/*
 * Keeps groups of columns for a data manager and the column metadata within them, and turns stored
 * cell strings into typed values. Two static registries, keyed by manager, make each lowercased
 * column name and each group ID unique within its manager; they are shared by all instances. The
 * factory methods, DeepCopy and OnDeserialized add entries, and DeleteColumn and DeleteGroup
 * release them. A group owns an ordered column list, and that order is the display order. Deleting
 * a group clears its ID first, then deletes every column, then detaches the group from its
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Common;

namespace IXRARIX.Project
{
	public class SOO2Column
	{

		/// <summary>
		/// Lowercased column names per manager. An empty set is removed, and an empty dictionary is
		/// set to null, so every reader checks for null first.
		/// </summary>
		private static Dictionary<SOO2DataManager, HashSet<string>> columnNames;


		public int minWidth { get; set; } = 36;


		/// <summary>
		/// The constructor is private, so other code gets columns from NewSOO2Column or DeepCopy,
		/// which register the name.
		/// </summary>
		private SOO2Column() { }

		/// <summary>
		/// Returns null for a null group, a blank name, a group without a manager, a taken name, a
		/// null type or default, or a default whose runtime type is not exactly column_type. An int
		/// default 1 for a double column fails. The column points at grp but is not added to its
		/// list; AddColumn does that.
		/// </summary>
		public static SOO2Column NewSOO2Column(string name, string display_text, System.Type column_type, SOO2ColumnGroup grp, object default_value, bool isCustom, bool visible, int min_width)
		{
			if (grp == null || string.IsNullOrWhiteSpace(name)) return null;
			if (grp.Manager == null) return null;


			if (columnNames == null) {
				columnNames = new Dictionary<SOO2DataManager, HashSet<string>>();
			}

			if (!columnNames.Keys.Contains(grp.Manager)) {
				columnNames[grp.Manager] = new HashSet<string>();
			}

			// Names are lowercased and stripped of line breaks before the uniqueness check, so
			// "Price" and "price" clash.
			string n = StringHelper.RemoveLineBreaks(name.ToLower());


			if (!columnNames[grp.Manager].Contains(n) && column_type != null && default_value != null && default_value.GetType() == column_type) {
				columnNames[grp.Manager].Add(n);
				SOO2Column ret = new SOO2Column();
				ret._Name = n;
				ret.displayText = display_text;
				ret._columnType = column_type;
				ret._Group = grp;
				// The default is kept as text, and GetCellValue parses it back into columnType.
				ret._defaultValue = default_value.ToString();
				ret._isCustomColumn = isCustom;
				ret.Visible = visible;
				ret.minWidth = min_width;
				// The name is registered before configurations are told, so each configuration can
				// already find it.
				foreach (SOO2Configuration cfg in grp.Manager.GetAllConfigurations()) {
					cfg.SetCellValueToColumnDefault(ret);
				}
				return ret;
			}
			return null;
		}


		/// <summary>
		/// Copies into a group of another manager. Within the same manager the name is already
		/// taken, so the method returns null. Configurations are not told, and the copy is not
		/// added to copy_group; SOO2ColumnGroup.DeepCopy does that.
		/// </summary>
		public SOO2Column DeepCopy(SOO2ColumnGroup copy_group) {
			if (copy_group == null || Group == null || Group == copy_group || columnNames == null) return null;
			if (copy_group.Manager == null || Group.Manager == null) return null;

			if (!columnNames.Keys.Contains(Group.Manager)) return null;

			if (columnNames.Keys.Contains(copy_group.Manager)) {
				if (columnNames[copy_group.Manager].Contains(_Name)) return null;
			} else {
				columnNames[copy_group.Manager] = new HashSet<string>();
			}

			SOO2Column ret = new SOO2Column() { _Group = copy_group, _Name = _Name, };
			columnNames[copy_group.Manager].Add(_Name);
			ret.displayText = displayText;
			ret._columnType = _columnType;
			ret._defaultValue = _defaultValue;
			ret.Visible = Visible;
			ret._isCustomColumn = _isCustomColumn;
			ret.minWidth = minWidth;

			return ret;
		}

		/// <summary>
		/// Deletes the column from the group and releases its name.
		/// Call this to properly dispose.
		/// </summary>
		public void DeleteColumn() {
			// A second call returns here because _Name and _Group are cleared at the end.
			if (columnNames == null || _Name == null || _Group == null||_Group.Manager==null) {
				return;
			}
			if (!columnNames.Keys.Contains(_Group.Manager)) {
				return;
			}

			columnNames[_Group.Manager].Remove(_Name);
			if (columnNames[_Group.Manager].Count <= 0) {
				columnNames.Remove(_Group.Manager);
				if (columnNames.Keys.Count <= 0) {
					columnNames = null;
				}
			}

			SOO2DataManager tmpMngr = _Group.Manager;

			// Configurations are notified before the fields are cleared, so they can still read
			// the name and type.
			foreach (SOO2Configuration cfg in tmpMngr.GetAllConfigurations()) {
				cfg.ColumnDeleted(this);
			}

			_Name = null;
			displayText = null;
			_columnType = null;
			_defaultValue = null;

			// From RemoveColumn or ClearColumns the column has already left the list, so this is
			// skipped. On a direct call, RemoveColumn calls DeleteColumn again, which returns
			// early because _Name is now null.
			if (_Group.HasColumn(this)) {
				_Group.RemoveColumn(this);
			}

			_Group = null;
		}

		private string _Name { get; set; }
		public string Name => _Name;

		private SOO2ColumnGroup _Group;
		public SOO2ColumnGroup Group => _Group;

		public string displayText { get; set; }

		private System.Type _columnType { get; set; }
		public System.Type columnType => _columnType;

		private string _defaultValue { get; set; }
		public string defaultValue => _defaultValue;

		public bool Visible { get; set; }

		private bool _isCustomColumn { get; set; }
		public bool isCustomColumn => _isCustomColumn;


		/// <summary>
		/// Returns the names of all non-deleted columns of the given data manager.
		/// </summary>
		public static List<string> GetAllColumnNames(SOO2DataManager mngr) {
			if (columnNames == null || mngr == null) return new List<string>();
			if (!columnNames.Keys.Contains(mngr)) return new List<string>();

			// A copy is returned, so callers cannot change the registry.
			List<string> ret = new List<string>();
			foreach (string id in columnNames[mngr]) {
				ret.Add(id);
			}

			return ret;
		}


		/// <summary>
		/// Only accepted within the same manager, so the registered name stays valid. It also
		/// requires that the old group no longer lists the column, which MoveColumnToOtherGroup
		/// ensures just before the call.
		/// </summary>
		public void UpdateGroupAfterColumnSwap(SOO2ColumnGroup newGroup) {
			if (newGroup == null || Group == null ) return;

			if (Group.Manager != newGroup.Manager) return;
			if (Group.HasColumn(this)) return;

			_Group = newGroup;
		}

		/// <summary>
		/// For a loaded column with no group, this checks name, type and default and registers the
		/// name. On failure the fields are blanked and false is returned, and the group then drops
		/// the column.
		/// </summary>
		public bool OnDeserialized(SOO2ColumnGroup grp) {
			if (Group != null || string.IsNullOrWhiteSpace(Name) || grp == null || columnType == null || defaultValue == null) {
				_Name = null;
				displayText = null;
				_columnType = null;
				_defaultValue = null;
				return false;
			}
			bool UsedDefaultValue = false;
			// An unparseable default returns null here, because GetCellValue stops when Value
			// equals defaultValue, so the column is rejected.
			if (grp.Manager == null || GetCellValue(defaultValue, ref UsedDefaultValue) == null) {
				_Name = null;
				displayText = null;
				_columnType = null;
				_defaultValue = null;
				return false;
			}
			_Name = _Name.ToLower();

			if (columnNames == null) {
				columnNames = new Dictionary<SOO2DataManager, HashSet<string>>();
			}

			if (!columnNames.Keys.Contains(grp.Manager)) {
				columnNames[grp.Manager] = new HashSet<string>();
				columnNames[grp.Manager].Add(Name);
				_Group = grp;
				return true;
			}

			// HashSet.Add returns false for a name already used in this manager, so the later
			// duplicate is rejected.
			if (!columnNames[grp.Manager].Add(Name)) {
				_Name = null;
				displayText = null;
				_columnType = null;
				_defaultValue = null;
				return false;
			}
			_Group = grp;
			return true;
		}



		/// <summary>
		/// Parses Value into columnType and sets UsedDefaultValue when it falls back to the
		/// default. For example, an int column with default "0" and Value "abc": TryParse fails,
		/// Value differs from the default, so it recurses with "0" and returns 0.
		/// </summary>
		public object GetCellValue(string Value, ref bool UsedDefaultValue) {
			if (columnType == null) {
				return null;
			}
			if (columnType == typeof(string)) {
				// A string column returns the default for null without setting UsedDefaultValue.
				if (Value == null) return defaultValue;
				return Value;
			}
			if (Value == null) {
				if (defaultValue == null) return null;
				UsedDefaultValue = true;
				return GetCellValue(defaultValue, ref UsedDefaultValue);
			}
			if (columnType == typeof(string)) {
				return Value;
			}

			if(columnType == typeof(bool)) {
				bool b = false;
				if (bool.TryParse(Value, out b)) {
					return b;
				}
			}
			else if (columnType == typeof(int)) {
				int b = 0;
				if (int.TryParse(Value, out b)) {
					return b;
				}
			}
			else if (columnType == typeof(double)) {
				double b = 0;
				if (double.TryParse(Value, out b)) {
					return b;
				}
			}
			else if (columnType == typeof(SOO2DataManager.TimeOfDayEntry)) {
				var ret = SOO2DataManager.TimeOfDayEntry.FromString(Value);
				if(ret != null) {
					return ret;
				}
			}
			else if(columnType == typeof(SOO2DataManager.SOOColor)) {
				// A failed SOOColor parse returns SOOColor(true) and never falls back to the
				// default.
				try {
					return new SOO2DataManager.SOOColor(Value);
				}catch {
					return new SOO2DataManager.SOOColor(true);
				}
			}
			else {

				object tmpA = null;
				try {
					// Other types go through Convert.ChangeType. Any exception is swallowed, and
					// the code falls through to the default.
					tmpA = System.Convert.ChangeType(Value, columnType);
					if (tmpA != null) {
						return tmpA;
					}
				}
				catch {
				}
			}
			
			// This ends the recursion. If the default itself fails to parse, null is returned
			// instead of looping.
			if (Value == defaultValue) {
				return null;
			}
			UsedDefaultValue = true;
			return GetCellValue(defaultValue, ref UsedDefaultValue);
		}

	}

	


	public class SOO2ColumnGroup
	{

		/// <summary>
		/// Null stands for no columns. Readers treat null as empty.
		/// </summary>
		private List<SOO2Column> Columns;

		
		public int minWidth { get; set; } = 36;


		private SOO2ColumnGroup() {
			
		}


		/// <summary>
		/// Group IDs per manager. An _ID of -1 marks a group that is not registered or has been
		/// deleted.
		/// </summary>
		private static Dictionary<SOO2DataManager, HashSet<int>> IDs;
		private int _ID = -1;
		private SOO2DataManager _Manager;

		public static SOO2ColumnGroup NewSOO2ColumnGroup(SOO2DataManager mngr, string display_text, int min_width) {
			if (mngr == null || display_text == null) {
				return null;
			}

			if (IDs == null) {
				IDs = new Dictionary<SOO2DataManager, HashSet<int>>();
			}

			if (!IDs.Keys.Contains(mngr)) {
				IDs[mngr] = new HashSet<int>();
			}

			// The new ID is one above the largest registered ID, or 0 if there are none. With
			// {0,2} the result is 3, so gaps below the top are not reused.
			int ID_I = 0;

			foreach (int i in IDs[mngr]) {
				if (i >= ID_I) ID_I = i + 1;
			}
			SOO2ColumnGroup ret = new SOO2ColumnGroup();
			ret._ID = ID_I;
			ret._Manager = mngr;
			ret.minWidth = min_width;
			IDs[mngr].Add(ID_I);
			ret.displayText = display_text;
			return ret;
		}


		/// <summary>
		/// Keeps the same ID in copy_manager and fails if that ID is taken there. Columns whose
		/// names are already used in copy_manager are skipped without notice, so the copy may have
		/// fewer columns or an empty list.
		/// </summary>
		public SOO2ColumnGroup DeepCopy(SOO2DataManager copy_manager) {
			if (copy_manager == null || Manager == null || Manager == copy_manager || IDs == null) return null;

			if (!IDs.Keys.Contains(Manager)) return null;
			if (IDs.Keys.Contains(copy_manager)) {
				if (IDs[copy_manager].Contains(_ID)) return null;
			} else {
				IDs[copy_manager] = new HashSet<int>();
			}
			SOO2ColumnGroup ret = new SOO2ColumnGroup();

			ret._Manager = copy_manager;
			ret.minWidth = minWidth;
			ret._ID = _ID;
			IDs[copy_manager].Add(_ID);

			ret.displayText = displayText;

			if (Columns == null) {
				ret.Columns = null;
			} else {
				ret.Columns = new List<SOO2Column>();
				foreach (SOO2Column c in Columns) {
					SOO2Column newC = c.DeepCopy(ret);
					if (newC != null) {
						ret.Columns.Add(newC);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Deletes the group and releases its ID.
		/// Call this to properly dispose.
		/// </summary>
		public void DeleteGroup() {
			// _ID is set to -1 before the manager is called, so any re-entrant call returns here.
			if (_ID == -1) return;
			if (_Manager == null || IDs == null) {
				return;
			}
			if (!IDs.Keys.Contains(_Manager)) {
				return;
			}

			IDs[_Manager].Remove(_ID);
			if (IDs[_Manager].Count <= 0) {
				IDs.Remove(_Manager);
				if (IDs.Keys.Count <= 0) {
					IDs = null;
				}
			}

			_ID = -1;

			// Deleting each column also releases its name in the column registry.
			ClearColumns();

			if (_Manager.HasGroup(this)) {
				_Manager.RemoveGroup(this);
			}

			_Manager = null;

			displayText = null;
		}



		public int ID => _ID;
		public SOO2DataManager Manager => _Manager;

		public string displayText { get; set; }

		public int columnCount => (Columns == null) ? 0 : Columns.Count;

		public int visbleColumnCount {
			get {
				if (Columns == null) return 0;
				int ret = 0;
				foreach (SOO2Column c in Columns) {
					ret += c.Visible ? 1 : 0;
				}
				return ret;
			}
		}

		/// <summary>
		/// Sums minWidth over visible columns only. Visible widths 36 and 50 with a hidden 80 give
		/// 86.
		/// </summary>
		public int visibleColumnMinWidthSum {
			get {
				if (Columns == null) return 0;
				int ret = 0;
				foreach (SOO2Column c in Columns) {
					ret += (c.Visible) ? c.minWidth : 0;
				}
				return ret;
			}
		}

		/// <summary>
		/// Returns the IDs of all non-deleted groups of the given data manager.
		/// </summary>
		public static List<int> GetAllGroupIDs(SOO2DataManager mngr) {
			if (IDs == null || mngr == null) return new List<int>();
			if (!IDs.Keys.Contains(mngr)) return new List<int>();

			List<int> ret = new List<int>();
			foreach (int id in IDs[mngr]) {
				ret.Add(id);
			}

			return ret;
		}


		public static void MoveColumnToOtherGroup(SOO2Column col, SOO2ColumnGroup group) {
			if (col == null || group == null) return;
			
			// The target list is created before the checks, so a rejected move can leave it as an
			// empty list rather than null.
			if (group.Columns == null) group.Columns = new List<SOO2Column>();
			if (col.Group == null || group.Columns.Contains(col) || group.Manager == null) return;
			// Moves happen only within one manager, so no name needs re-registering.
			if (col.Group.Manager != group.Manager || !col.Group.HasColumn(col))return;

			// The column is removed from the old list before UpdateGroupAfterColumnSwap runs,
			// because that method rejects the move while the old group still holds the column.
			col.Group.Columns.RemoveAt(col.Group.Columns.IndexOf(col));
			group.Columns.Add(col);
			col.UpdateGroupAfterColumnSwap(group);
		}

		/// <summary>
		/// A group that already has a manager, has a negative ID or gets no manager is rejected and
		/// its columns are cleared. Its columns have no group yet, so DeleteColumn releases no
		/// names for them.
		/// </summary>
		public bool OnDeserialized(SOO2DataManager mngr) {
			if (Manager != null || ID < 0 || mngr == null) {
				_ID = -1;
				ClearColumns();
				displayText = null;
				return false;
			}

			if(IDs == null) {
				IDs = new Dictionary<SOO2DataManager, HashSet<int>>();
			}

			if (!IDs.Keys.Contains(mngr)) {
				IDs[mngr] = new HashSet<int>();
			}

			// A duplicate ID within the same manager rejects the group.
			if (!IDs[mngr].Add(ID)) {
				_ID = -1;
				ClearColumns();
				displayText = null;
				return false;
			}
			_Manager = mngr;

			if (Columns != null) {
				List<SOO2Column> err_cols = new List<SOO2Column>();
				foreach (SOO2Column c in Columns) {
					if (!c.OnDeserialized(this)) {
						err_cols.Add(c);
					}
				}
				foreach (SOO2Column col in err_cols) {
					// Failed columns have a null Name, so matching on Name removes every failed
					// column at once.
					Columns.RemoveAll((x) => { return x.Name == col.Name; });
				}
				if (Columns.Count <= 0) {
					Columns = null;
				}
			}
			return true;
		}


		/// <summary>
		/// Adds by reference. An already-listed column is returned unchanged, so repeated calls do
		/// not duplicate it.
		/// </summary>
		public SOO2Column AddColumn(SOO2Column col) {
			if (col == null) return col;
			if (Columns != null) {
				if (Columns.Contains(col)) {
					return col;
				}
			}
			else {
				Columns = new List<SOO2Column>();
			}

			Columns.Add(col);
			return col;
		}

		/// <summary>
		/// Remove the column from the group and call DeleteColumn() for it.
		/// </summary>
		public void RemoveColumn(SOO2Column col) {
			if (col == null || Columns == null) return;
			if (Columns.Contains(col)) {
				Columns.Remove(col);
				col.DeleteColumn();
			}
		}

		/// <summary>
		/// Remove all columns in this group and call DeleteColumn() for each one.
		/// </summary>
		public void ClearColumns() {
			if (Columns != null) {
				// The list is copied and Columns is set to null first, so DeleteColumn sees
				// HasColumn as false and does not change a list that is being enumerated.
				List<SOO2Column> listToClear = new List<SOO2Column>(Columns);
				Columns = null;
				foreach (SOO2Column c in listToClear) {
					c.DeleteColumn();
				}
			}
		}



		/// <summary>
		/// Find the column with the given name
		/// </summary>
		public SOO2Column GetColumn(string column_name) {
			if (Columns == null) return null;
			// column_name must not be null, because ToLower is called on it. Lowercasing matches
			// the stored names.
			string name = column_name.ToLower();
			foreach (SOO2Column col in Columns) {
				if (col.Name == name) {
					return col;
				}
			}
			return null;
		}

		public List<SOO2Column> GetAllColumns() {
			if (Columns == null) return new List<SOO2Column>();
			return new List<SOO2Column>(Columns);
		}
		public List<SOO2Column> GetAllVisibleColumns() {
			if (Columns == null) return new List<SOO2Column>();
			List<SOO2Column> ret = new List<SOO2Column>();
			foreach (SOO2Column col in Columns) {
				if (col != null && col.Visible) {
					ret.Add(col);
				}
			}
			return ret;
		}

		public List<SOO2Column> GetAllCustomColumns() {
			if (Columns == null) return new List<SOO2Column>();
			List<SOO2Column> ret = new List<SOO2Column>();
			foreach (SOO2Column col in Columns) {
				if (col.isCustomColumn) {
					ret.Add(col);
				}
			}

			return ret;
		}

		public bool HasColumn(string column_name) {
			if (Columns != null) {
				string name = column_name.ToLower();
				foreach (SOO2Column col in Columns) {
					if (col.Name == name) return true;
				}
			}
			return false;
		}

		public bool HasColumn(SOO2Column col) {
			if (Columns == null || col == null) return false;
			return Columns.Contains(col);
		}


		/// <summary>
		/// new_index must be below Count. After the removal, inserting at new_index puts col there
		/// in the final list: moving A in [A,B,C,D] to 2 gives [B,C,A,D].
		/// </summary>
		public void ChangeColumnDisplayOrder(SOO2Column col, int new_index) {
			if (Columns == null || col == null || new_index < 0) return;
			if(new_index >= Columns.Count || !Columns.Contains(col)) return;
			int old_index = Columns.IndexOf(col);
			if (new_index == old_index) return;
			Columns.RemoveAt(old_index);
			if(new_index > old_index) {
				Columns.Insert(new_index, col);
			}
			else {
				Columns.Insert(new_index, col);
			}
		}

		/// <summary>
		/// The list index is the display position, and -1 means the column is absent.
		/// </summary>
		public int GetColumnDisplayOrder(SOO2Column col) {
			if (col == null || Columns == null) return -1;
			for(int i =0;i< Columns.Count; ++i) {
				if(Columns[i] == col) {
					return i;
				}
			}
			return -1;
		}

		public int GetColumnDisplayOrder(string column_name) {
			if (column_name == null || Columns == null) return -1;
			string name = column_name.ToLower();
			for (int i = 0; i < Columns.Count; ++i) {
				if (Columns[i].Name == name) {
					return i;
				}
			}
			return -1;
		}


	}
}
