/*
 * Maintains length labels for wire splines in one entity manager, mapping each connection ID to
 * the Text entity that shows its length. SyncLabels gathers the splines touched by a change set,
 * or all splines, and keeps those whose wire type is selected. It then creates, updates, moves,
 * hides or removes labels and returns them as an EntityChanges for the caller. Lengths and
 * settings come from the global project instance, and SetEntityManager re-resolves the lookup
 * against a new manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using System.Drawing;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.EntityManager
{
    using Project = IXRARIX.Project;
	public class WireLabelManager
	{
		private Dictionary<int, Text> Lookup = new Dictionary<int, Text>(); //Key:ConnectionID, Entity:Text

		private EntityManager EntMgr;
		private Vector3 LabelHeight = new Vector3(0, 0, 3);
		private bool UserDistances;
		/// <summary>
		/// Wire product IDs whose splines get labels; the value -1 selects every product for which
		/// IsCustomWire is true. An empty set turns ShowWireLabels off at the next SyncLabels.
		/// </summary>
		public HashSet<int> ShownWireLabelProductIDs;

		private double LengthMultiplier;

		/// <summary>
		/// This is used when loading a project to give us some init variables.
		/// </summary>
		/// <param name="entmgr"></param>
		public WireLabelManager(EntityManager entmgr)
		{
			EntMgr = entmgr;

			if(Project.Project.Instance.Connections != null)
			{
				UserDistances = Project.Project.Instance.Connections.UseUserDistanceOverrides;
				LengthMultiplier = Project.Project.Instance.Connections.WireLengthMultiplier;
			}

			ShownWireLabelProductIDs = new HashSet<int>();
		}

		private WireLabelManager()
		{}

		public bool ShowWireLabels { get; set; }

		public void SetEntityManager(EntityManager entmgr)
		{
			EntMgr = entmgr;
			RebuildLookup();
		}

		/// <summary>
		/// Looks each stored label up again by ID in the current EntMgr and keeps only entries
		/// whose connection still exists and whose label is found. Kept entries therefore refer to
		/// the current manager's objects. A new dictionary is built because Lookup is being
		/// enumerated.
		/// </summary>
		private void RebuildLookup()
		{
			Dictionary<int, Text> newlookup = new Dictionary<int, Text>();
			foreach (int key in Lookup.Keys)
			{
				ConnectionNode connection = Project.Project.Instance.Connections.FindConnectionByID(key);
				Text txt = (Text)EntMgr.GetEntity(Lookup[key].ID);
				if (connection != null && txt != null)
				{
					newlookup.Add(key, txt);
				}
			}

			Lookup.Clear();
			Lookup = newlookup;
		}

		/// <summary>
		/// Add "measurement" labels on all wires if they're on. Otherwise all labels are removed.
		/// </summary>
		public EntityChanges SyncLabels(ICollection<Entity> modified = null)
		{
			UserDistances = Project.Project.Instance.Connections.UseUserDistanceOverrides;
			LengthMultiplier = Project.Project.Instance.Connections.WireLengthMultiplier;

			EntityChanges retchanges = new EntityChanges();
			retchanges.ShiftRepeatsToModified = false;

			if(ShownWireLabelProductIDs == null)
			{
				ShownWireLabelProductIDs = new HashSet<int>();
			}

			// With no wire types selected the flag is cleared, so the hide branch below runs
			// instead.
			if(ShownWireLabelProductIDs.Count <= 0 && ShowWireLabels)
			{
				ShowWireLabels = false;
			}

			if (ShowWireLabels)
			{
				List<Spline> splines = null;
				// Collects the splines linked to the changed entities: splines themselves, a wire
				// instance's spline, the splines of a product insert's connection and its
				// children, and splines sharing a text's connection ID. The set drops duplicates.
				if (modified != null)
				{
					HashSet<Spline> onlySplines = new HashSet<Spline>();
					foreach (Entity e in modified)
					{
						if (e is Spline)
						{
							onlySplines.Add(e as Spline);
						}
						else if (e is WireInstanceInfo)
						{
							WireInstanceInfo w = e as WireInstanceInfo;
							if (w.Ent is Spline)
							{
								onlySplines.Add(w.Ent as Spline);
							}
						}
						else if (e is BaseInstanceInfo)
						{
							BaseInstanceInfo b = e as BaseInstanceInfo;
							if (b.Ent != null)
							{
								if (b.Ent is ProductInsert)
								{
									AddProductSpline(b.Ent.ID, ref onlySplines);
								}
							}
						}
						else if (e is ProductInsert)
						{
							AddProductSpline(e.ID, ref onlySplines);
						}
						else if (e is Text)
						{
							Text txt = e as Text;
							Entity[] ents = EntMgr.GetEntitiesByConnectionID(txt.ConnectionID);

							foreach (Entity ent in ents)
							{
								if (ent is Spline)
								{
									onlySplines.Add(ent as Spline);
								}
							}
						}
					}

					splines = onlySplines.ToList();
				}

				// If nothing was passed, or no changed entity led to a spline, every spline in the
				// manager is processed.
				if (splines == null || splines.Count == 0)
				{
					splines = EntMgr.GetAllType<Spline>();
				}

				Product defaultWire = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);
				int defaultWireID = -1;
				if (defaultWire != null)
				{
					defaultWireID = defaultWire.ID;
				}

				//Figure out which wires we're allowed to show and take them out of the list
				bool found = false;
				List<Spline> forRemoval = new List<Spline>();
				foreach (Spline sp in splines)
				{
					found = false;
					ConnectionNode leaf = Project.Project.Instance.Connections.FindConnectionByID(sp.ConnectionID);
					if (leaf != null)
					{
						// A spline passes when its connection's wire type is selected directly, or
						// when -1 is selected and that type is a custom wire. A spline whose
						// connection node is not found never passes.
						if (ShownWireLabelProductIDs.Contains(leaf.WireTypeID))
						{
							found = true;
						}
						else if (ShownWireLabelProductIDs.Contains(-1))
						{
							Product prodinfo = Project.Project.Instance.ProductSchedule.GetProduct(leaf.WireTypeID);
							if (prodinfo != null && prodinfo.IsCustomWire())
							{
								found = true;
							}
						}
					}

					if (!found)
					{
						forRemoval.Add(sp);
					}
				}

				foreach (Spline remove in forRemoval)
				{
					splines.Remove(remove);

					//do the removal stuff since they're no longer with us...
					if (Lookup.ContainsKey(remove.ConnectionID))
					{
						EntMgr.RemoveEntity(Lookup[remove.ConnectionID], true);
						retchanges.RemovedEnt(Lookup[remove.ConnectionID], false);

						Lookup.Remove(remove.ConnectionID);
					}
				}

				// Every remaining label is made visible again, undoing the hide done when labels
				// were switched off. Whatever SetVisibilityState returns is reported as modified.
				retchanges.ModifiedEnts(EntMgr.SetVisibilityState(Lookup.Values.ToArray(), true));

				List<int> toKeep = new List<int>();
				foreach (Spline sp in splines)
				{
					if (Lookup.ContainsKey(sp.ConnectionID))
					{
						toKeep.Add(sp.ConnectionID);

						ConnectionNode n = Project.Project.Instance.Connections.FindConnectionByID(sp.ConnectionID);
						// When the label entity is gone from EntMgr or the connection no longer
						// exists, the entry is left untouched here; the cleanup loop below may
						// still drop it.
						if (EntMgr.GetEntity(Lookup[sp.ConnectionID].ID) != null && n != null)
						{
							string lenStr = GetLengthString(GetLeaf(sp.ConnectionID), n.WireTypeID == defaultWireID);
							if (!string.IsNullOrEmpty(lenStr) && lenStr != Lookup[sp.ConnectionID].Content)
							{
								Lookup[sp.ConnectionID].Content = lenStr;
								Spline c = EntMgr.GetEntity(sp.ID) as Spline;
								bool move = c != null;
								ConnectionNodeJump jump = n as ConnectionNodeJump;
								// For a jump connection the label follows only the start wire; on
								// any other spline of the jump the text changes but does not move.
								if (jump != null)
								{
									if (jump.StartWireID.EntityID != sp.ID)
									{
										move = false;
									}
								}
								if(move)
									CheckTextLocation(c, Lookup[sp.ConnectionID]);
								retchanges.ModifiedEnt(Lookup[sp.ConnectionID]);
							}
							else
							{
								Spline c = EntMgr.GetEntity(sp.ID) as Spline;
								if (c != null)
								{
									bool move = true;
									ConnectionNodeJump jump = n as ConnectionNodeJump;
									if (jump != null)
									{
										// Here the label stays put only when the start wire is a
										// different spline in this same designer; a start wire in
										// another designer lets this spline move it.
										if (jump.StartWireID.EntityID != sp.ID)
										{
											if (EntMgr.ParentDesignerID == jump.StartWireID.DrawingID)
											{
												move = false;
											}
										}
									}
									if (move)
									{
										CheckTextLocation(c, Lookup[sp.ConnectionID]);
										retchanges.ModifiedEnt(Lookup[sp.ConnectionID]);
									}
									
								}
								else
								{
									EntMgr.RemoveEntity(Lookup[sp.ConnectionID], true);
									retchanges.RemovedEnt(Lookup[sp.ConnectionID], false);

									Lookup.Remove(sp.ConnectionID);
								}
							}
						}
					}
					else //should be created new
					{
						// CreateLbl returns null for a connection ID of zero or less or when no
						// length is available, and then no label is recorded.
						Text lbl = CreateLbl(sp, defaultWireID);
						if (lbl != null)
						{
							Lookup[sp.ConnectionID] = lbl;
							toKeep.Add(sp.ConnectionID);
							retchanges.AddedEnt(lbl);
						}
						//don't change design changes, this isn't really user directed
					}
				}

				//clean out old, unused labels
				foreach (int key in Lookup.Keys.ToArray())
				{
					// Drops labels whose connection node is gone or whose connection has no
					// entities left in this manager. The keys are copied to an array first because
					// entries are removed inside the loop.
					ConnectionNode node = Project.Project.Instance.Connections.FindConnectionByID(key);
					if (node == null)
					{
						retchanges.RemovedEnt(Lookup[key], true);
						EntMgr.RemoveEntity(Lookup[key], true);
						Lookup.Remove(key);
					}
					else
					{
						//We used to sync based on shared wireid, now we're checking based on connection node ID
						Entity[] ents = EntMgr.GetEntitiesByConnectionID(node.ID);
						if (ents.Length == 0)
						{
							retchanges.RemovedEnt(Lookup[key], true);
							EntMgr.RemoveEntity(Lookup[key], true);
							Lookup.Remove(key);

							continue;
						}
					}
				}
			}
			else
			{
				retchanges.RemovedEnts(EntMgr.SetVisibilityState(Lookup.Values.ToArray(), false), false); // we don't forward destroy visible text, it might just be hidden (and should be)
			}

			return retchanges;
		}

		private void AddProductSpline(int insertID, ref HashSet<Spline> onlySplines)
		{
			// Collects the splines of the insert's connection in the current designer and of its
			// direct children only, not deeper descendants.
			var pConn = Project.Project.Instance.Connections.FindProductConnection(insertID, EntMgr.ParentDesignerID);
			if (pConn != null)
			{
				foreach (var external in EntMgr.GetEntitiesByConnectionID(pConn.ID))
				{
					if (external is Spline)
					{
						onlySplines.Add(external as Spline);
					}
				}
					
				if (pConn.HasChildren)
				{
					foreach (var child in pConn.Children)
					{
						foreach (var external in EntMgr.GetEntitiesByConnectionID(child.ID))
						{
							if (external is Spline)
							{
								onlySplines.Add(external as Spline);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Puts the label at the spline point for parameter 0.5 raised by LabelHeight, the same
		/// place CreateLbl uses.
		/// </summary>
		private void CheckTextLocation(Spline sp, Text txt)
		{
			//Update text location
			txt.Basepoint = sp.SplineLineAtTime(0.5) + LabelHeight;
		}

		/// <summary>
		/// Registers the new label in Lookup itself before returning; the text is black, centred,
		/// sized by ProductLabelHeight and placed on the spline's layer with a wipeout.
		/// </summary>
		private Text CreateLbl(Spline sp, int defaultWireID)
		{
			if (sp.ConnectionID > 0)
			{
				ConnectionNode leaf = GetLeaf(sp.ConnectionID);
				// The default wire type uses stock lengths; all other wire types show the raw
				// length in feet.
				string lblstr = GetLengthString(leaf, leaf.WireTypeID == defaultWireID);

				if (lblstr != null)
				{
					Vector3 pt = sp.SplineLineAtTime(0.5) + LabelHeight;

					Text lbl = EntMgr.CreateText(pt, lblstr, Color.Black, EntMgr.ProductLabelHeight, Text.HAlign.Center, Text.VAlign.Center);
					lbl.Layer = sp.Layer;
					lbl.HasWipeout = true;

					Lookup[sp.ConnectionID] = lbl;
					return lbl;
				}
			}

			return null;
		}

		private ConnectionNode GetLeaf(int connectionID)
		{
			return Project.Project.Instance.Connections.FindConnectionByID(connectionID);
		}

		/// <summary>
		/// Without stock lengths the whole length is printed once, for example 12.456 becomes
		/// 12.46FT under the #.## format. With stock lengths each pass prints the length
		/// NearestLength picks and subtracts it, joining pieces with commas. If no preferred
		/// lengths exist or the remainder exceeds the longest one, SPOOL is written and the loop
		/// ends. Returns null for a length of zero or less.
		/// </summary>
		private string GetLengthString(ConnectionNode leaf, bool useCAT5Lengths = true)
		{
			double wireLength = Project.Project.Instance.Connections.GetWireLength(leaf, useCAT5Lengths, false);

			if (wireLength > 0)
			{
				StringBuilder ret = new StringBuilder();
				while (wireLength > 0)
				{
					double nearLength = -1;
					if (useCAT5Lengths)
					{
						nearLength = Project.Project.Instance.Connections.NearestLength(wireLength, true);
					}
					else
					{
						nearLength = wireLength;
					}

					nearLength = nearLength > 0 ? nearLength : 0;
					if (ret.Length > 0)
					{
						ret.Append(",");
					}

					if (useCAT5Lengths)
					{
						if(Project.Project.Instance.settings.User.PreferredCAT5Lengths.Length == 0 || wireLength > Project.Project.Instance.settings.User.PreferredCAT5Lengths.Max())
						{
							ret.Append("SPOOL");
							wireLength = 0;
						}
						else
						{
							ret.Append(string.Format("{0:#.##}FT", nearLength));
						}
					}
					else
					{
						ret.Append(string.Format("{0:#.##}FT", nearLength));
					}

					wireLength -= nearLength;
					
				}
				return ret.ToString();
			}

			return null;
		}

		/// <summary>
		/// Returns a deep copy of this manager.
		/// </summary>
		/// <returns></returns>
		public WireLabelManager DeepCopy()
		{
			// The copy shares the same EntMgr, rereads project settings through the public
			// constructor, and gets its own set of product IDs and label copies from each Text's
			// DeepCopy.
			WireLabelManager ret = new WireLabelManager(this.EntMgr);
			ret.ShowWireLabels = this.ShowWireLabels;
			ret.ShownWireLabelProductIDs = new HashSet<int>(this.ShownWireLabelProductIDs);
			foreach(var key in Lookup.Keys)
			{
				ret.Lookup.Add(key, (Text)Lookup[key].DeepCopy());
			}

			return ret;
		}

		/// <summary>
		/// Returns the entities in copied that are Text and whose ID matches a label's ID. Matching
		/// is by ID, so a different object with a label's ID also counts.
		/// </summary>
		public Entity[] AreWireLengthLabels(ICollection<Entity> copied)
		{
			List<Entity> ret = new List<Entity>();
			foreach(Entity ent in copied)
			{
				Text found = Lookup.Values.Where(x => x.ID == ent.ID).FirstOrDefault();
				if(ent is Text && found != null)
				{
					ret.Add(ent);
				}
			}

			return ret.ToArray();
		}

		public Entity[] GetAllLengthLabels()
		{
			Entity[] ret = Lookup.Values.ToArray();
			return ret;
		}

		/// <summary>
		/// Reports every label as removed and empties the lookup without deleting the entities from
		/// EntMgr; only the returned changes carry the removal.
		/// </summary>
		public EntityChanges RemoveAll()
		{
			EntityChanges changes = new EntityChanges();

			changes.RemovedEnts(GetAllLengthLabels(), false);

			Lookup.Clear();

			return changes;
		}

		public bool IsWireLengthText(Text txt)
		{
			if(Lookup == null)
			{
				return false;
			}

			foreach(Text length in Lookup.Values)
			{
				if(length.ID == txt.ID)
				{
					return true;
				}
			}

			return false;
		}
	}
}
