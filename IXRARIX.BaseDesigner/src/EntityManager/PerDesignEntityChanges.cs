/*
 * Keeps a separate EntityChanges record for each design, keyed by integer design ID. Each
 * recording method creates that design's record on first use and forwards the entity or list to
 * it. The query methods read back that record's Added, Removed and Modified arrays and return null
 * for a design with no record. ShiftEntitiesToModified is handed to a record only when the record
 * is created.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.EntityManager
{
	public class PerDesignEntityChanges
	{
		/// <summary>
		/// Key is the design ID. An entry exists only after a recording call with a non-null
		/// argument for that design, and this is what HasChanges and ChangedDesigns report.
		/// </summary>
		Dictionary<int, EntityChanges> designerChanges;

		public PerDesignEntityChanges()
		{
			designerChanges = new Dictionary<int, EntityChanges>();
		}

		public int[] ChangedDesigns { get { return designerChanges.Keys.ToArray(); } }
		public bool HasMultipleDesigns { get { return designerChanges.Keys.Count > 1; } }
		/// <summary>
		/// Read only when a design's record is created, so changing it later does not affect
		/// records that already exist.
		/// </summary>
		public bool ShiftEntitiesToModified { get; set; }

		public void RemovedEnt(int designerID, Entity ent)
		{
			if (ent != null)
			{
				if (!designerChanges.ContainsKey(designerID))
					designerChanges.Add(designerID, new EntityChanges(ShiftEntitiesToModified));

				//pass nonrecursively
				designerChanges[designerID].RemovedEnt(ent, false);
			}
		}

		public void AddedEnt(int designerID, Entity ent)
		{
			if (ent != null)
			{
				if (!designerChanges.ContainsKey(designerID))
					designerChanges.Add(designerID, new EntityChanges(ShiftEntitiesToModified));

				designerChanges[designerID].AddedEnt(ent);
			}
		}

		public void ModifiedEnt(int designerID, Entity ent)
		{
			if (ent != null)
			{
				if (!designerChanges.ContainsKey(designerID))
					designerChanges.Add(designerID, new EntityChanges(ShiftEntitiesToModified));

				designerChanges[designerID].ModifiedEnt(ent);
			}
		}

		/// <summary>
		/// A non-null but empty list still creates the design's record, so HasChanges becomes true
		/// for it with nothing recorded.
		/// </summary>
		public void RemovedEnts(int designerID, IList<Entity> ents)
		{
			if (ents != null)
			{
				if (!designerChanges.ContainsKey(designerID))
					designerChanges.Add(designerID, new EntityChanges(ShiftEntitiesToModified));

				foreach (Entity ent in ents)
				{
					designerChanges[designerID].RemovedEnt(ent, false);
				}
			}
		}

		public void AddedEnts(int designerID, IList<Entity> ents)
		{
			if (ents != null)
			{
				if (!designerChanges.ContainsKey(designerID))
					designerChanges.Add(designerID, new EntityChanges(ShiftEntitiesToModified));

				foreach (Entity ent in ents)
				{
					designerChanges[designerID].AddedEnt(ent);
				}
			}
		}

		public void ModifiedEnts(int designerID, IList<Entity> ents)
		{
			if (ents != null)
			{
				if (!designerChanges.ContainsKey(designerID))
					designerChanges.Add(designerID, new EntityChanges(ShiftEntitiesToModified));

				foreach (Entity ent in ents)
				{
					designerChanges[designerID].ModifiedEnt(ent);
				}
			}
		}

		public Entity[] Removed(int designerID)
		{
			if (designerChanges.ContainsKey(designerID))
			{
				return designerChanges[designerID].Removed;
			}

			return null;
			}

		public Entity[] Added(int designerID)
		{
			if (designerChanges.ContainsKey(designerID))
			{
				return designerChanges[designerID].Added;
			}

			return null;
	}

		public Entity[] Modified(int designerID)
		{
			if (designerChanges.ContainsKey(designerID))
			{
				return designerChanges[designerID].Modified;
			}

			return null;
		}

		/// <summary>
		/// Concatenates modified, then added, then removed entities into one array; for example two
		/// modified and one added give three entries, modified first. Returns null rather than an
		/// empty array when the design has no record.
		/// </summary>
		public Entity[] AllChanges(int designerID)
		{
			if (designerChanges.ContainsKey(designerID))
			{
				List<Entity> ret = new List<Entity>();
				ret.AddRange(Modified(designerID));
				ret.AddRange(Added(designerID));
				ret.AddRange(Removed(designerID));

				return ret.ToArray();
			}

			return null;
		}

		public bool HasChanges(int designerID)
		{
			return designerChanges.ContainsKey(designerID);
		}

	}
}
