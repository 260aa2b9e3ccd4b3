/*
 * Reassigns each room that holds end devices to a radio access point in the air connection tree,
 * working through a fixed series of passes. Rooms with no radio in this designer form one pool.
 * Rooms whose assigned radio reaches them with less than strong signal form a second pool, keyed
 * by that radio. Passes try the strongest candidate radio first, then primary and secondary
 * repeater fits, then fall back to the best-sorted radio. A room leaves its pool once
 * AddRoomsToAccessPoint succeeds, repeater-capable devices are gathered into per-radio repeater
 * lists, and ConnectedProductsLookup is rebuilt from the final assignments.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    using Project = IXRARIX.Project;
	public partial class RFManager
	{
		public int FixRooms()
		{
			CalcTimer = new Stopwatch();
			CalcTimer.Start();

			calcsRunning = true;
			// Progress runs 0 of 1 until the pool sizes are known further down, where the range is
			// reset.
			SetAllProgress(0, 1, "Checking Rooms...");

			ConcurrentDictionary<ProductInsert, ConcurrentDictionary<Room, List<ProductInsert>>> potentialSecRadio2Room = new ConcurrentDictionary<ProductInsert, ConcurrentDictionary<Room, List<ProductInsert>>>();
			// A radio is flagged true once a room is strongly assigned to it in the first pass;
			// the primary and secondary fit passes only consider flagged radios.
			ConcurrentDictionary<ProductInsert, bool> signalDictionary = new ConcurrentDictionary<ProductInsert, bool>();

			foreach (var io in Radios)
			{
				signalDictionary[io] = false;
			}



			ConcurrentDictionary<Room, List<ProductInsert>> allRooms = new ConcurrentDictionary<Room, List<ProductInsert>>();
			ConcurrentDictionary<Room, List<ProductInsert>> Room2Radio = new ConcurrentDictionary<Room, List<ProductInsert>>();
			foreach (Room room in EntMgr.GetAllRooms())
			{
				var devList = EntMgr.GetRoomProducts(room).Where(x => EndDevices.Contains(x));
				// Rooms without end devices are skipped entirely, so they are never reassigned and
				// never appear in ConnectedProductsLookup.
				if (devList.Count() > 0)
					allRooms[room] = devList.ToList();
			}
			var rooms2Check = allRooms;
			foreach (KeyValuePair<Room, List<ProductInsert>> io in rooms2Check)
			{
				var assignedRadio = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(io.Key.ID, ParentDesignerID).GetValueOrDefault();
				// A room counts as unassigned when GetRoomRadio yields the default entity or a
				// radio belonging to another drawing.
				if (assignedRadio.Equals(default(DrawingEntity)) || assignedRadio.DrawingID != ParentDesignerID)
				{//DrawingID should equal ParentDesignerID as connection structure should exist first in this designer then in another designer or project
					Room2Radio[io.Key] = io.Value.ToList();
				}
				else
				{
					ProductInsert radio = EntMgr.GetProductInstance(assignedRadio.EntityID) as ProductInsert;
					if (GetSignalStrengthToRoom(io.Key.ID, radio) != SignalStrength.Strong)
					{
						if (!potentialSecRadio2Room.ContainsKey(radio))
						{
							potentialSecRadio2Room[radio] = new ConcurrentDictionary<Room, List<ProductInsert>>();
						}

						// Only devices above StrongSignalCutoff to the assigned radio are kept, so
						// each weak room's list holds what that radio reaches directly.
						potentialSecRadio2Room[radio][io.Key] = io.Value.Where(x => RepeatedRadio2DeviceResults[x][radio] > StrongSignalCutoff).ToList();
					}
				}
			}
			ConcurrentBag<Room> tempList = new ConcurrentBag<Room>();
			foreach (var io in Room2Radio)
			{
				var repeaterList = GetSortedPossibleRadiosForRoom(io.Key.ID);
				if (repeaterList != null && repeaterList.Count > 0)
				{
					ProductInsert curRadio = repeaterList.First();
					// Only the first sorted candidate is tried; if its signal is not strong, the
					// room stays in the pool for the later passes.
					if (GetSignalStrengthToRoom(io.Key.ID, curRadio) == SignalStrength.Strong)
					{
						if (Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(curRadio.ID, ParentDesignerID, ParentDesignerID, new List<Room>() { io.Key }, true, false, true))//assume the connection needs Fixing since I'm making it here in Designer	
						{
							tempList.Add(io.Key);
							var hopCount = GetHopCountToRoom(io.Key, curRadio);
							// Hop count 0 makes the room's repeater-capable devices primary
							// repeater candidates, 1 makes them secondary, and any other count
							// adds nothing.
							if (hopCount == 0)
							{
								PotentialPrimaryRepeaters[curRadio].AddRange(io.Value.Where(x => RepeaterCapableDevices.Contains(x)));
							}
							else if (hopCount == 1)
							{
								PotentialSecondaryRepeaters[curRadio].AddRange(io.Value.Where(x => RepeaterCapableDevices.Contains(x)));
							}
							signalDictionary[curRadio] = true;
						}
					}
				}
			}

			// Assigned rooms are removed after the loop rather than while Room2Radio is being
			// enumerated.
			foreach (var io in tempList)//remove rooms from the potential pool if they have been assigned
			{
				List<ProductInsert> tempVal;
				Room2Radio.TryRemove(io, out tempVal);
			}

			tempList = new ConcurrentBag<Room>();
			int potentialCount = Room2Radio.Count;
			foreach (var io in potentialSecRadio2Room)
			{
				potentialCount += io.Value.Count;
			}
			// Each pooled room is given two progress steps. For example, 3 unassigned rooms and 2
			// weak rooms give potentialCount 5, so the bar starts at 4 with a maximum of 14.
			SetAllProgress(4, (potentialCount + 2) * 2, "Assigning Rooms");

			//currently need this list because I set the radio frequency import before the PotentialRepeater list is populated
			ConcurrentDictionary<ProductInsert, List<ProductInsert>> tempRepeaters = new ConcurrentDictionary<ProductInsert, List<ProductInsert>>();
			foreach (var pr in Radios)
			{
				tempRepeaters[pr] = new List<ProductInsert>();
			}
			foreach (var io in Room2Radio)
			{
				// Candidates are taken in ascending order of summed signal value. The first
				// flagged radio that accepts the room's above-cutoff devices and whose connection
				// add succeeds wins, and break stops the search.
				foreach (var possibleRadio in GetSumRadioSignalsToRoom(io.Key.ID).OrderBy(x => x.Value).Select(y => y.Key))
				{
					if (signalDictionary[possibleRadio] && TryRoomToRadioPrimary(io.Value.Where(x => RepeatedRadio2DeviceResults[x][possibleRadio] > StrongSignalCutoff).ToList(), possibleRadio, tempRepeaters[possibleRadio]))
					{
						if (Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(possibleRadio.ID, ParentDesignerID, ParentDesignerID, new List<Room>() { io.Key }, true, false, true))//assume the connection needs Fixing since I'm making it here in Designer
						{
							tempList.Add(io.Key);
							var hopCount = GetHopCountToRoom(io.Key, possibleRadio);
							if (hopCount == 1)
							{
								PotentialSecondaryRepeaters[possibleRadio].AddRange(io.Value.Where(x => RepeaterCapableDevices.Contains(x)));
							}
							IncrementProgress();
							break;
						}
					}
				}
				// Every room advances progress once, plus one more step when it was assigned.
				IncrementProgress();
			}

			foreach (var io in tempList)
			{
				List<ProductInsert> tempVal;
				Room2Radio.TryRemove(io, out tempVal);
			}

			tempList = new ConcurrentBag<Room>();

			foreach (var radio in potentialSecRadio2Room.Keys)
			{
				if(signalDictionary[radio])
				{ 
					foreach (var io in potentialSecRadio2Room[radio])
					{
						TryRoomToRadioPrimary(io.Value, radio, tempRepeaters[radio]);
						// Devices below the cutoff become secondary repeater candidates for this
						// radio and are dropped from the room's list; a room whose list empties
						// leaves the weak pool and uses both of its progress steps.
						var badDevs = io.Value.Where(x => RepeatedRadio2DeviceResults[x][radio] < StrongSignalCutoff).ToList();
						PotentialSecondaryRepeaters[radio].AddRange(badDevs);
						foreach(var io2 in badDevs)
						{
							io.Value.Remove(io2);
						}
						if(io.Value.Count == 0)
						{
							tempList.Add(io.Key);
							IncrementProgress(2);
						}
						else
						{
							IncrementProgress();
						}
					}
					foreach (var io in tempList)
					{
						List<ProductInsert> tempVal;
						potentialSecRadio2Room[radio].TryRemove(io, out tempVal);
					}
					tempList = new ConcurrentBag<Room>();
				}
				else
				{
					// Weak rooms of unflagged radios skip this pass, so their progress steps are
					// used up in one go.
					IncrementProgress(potentialSecRadio2Room[radio].Count);
				}
				RepeaterList[radio].AddRange(tempRepeaters[radio]);
				tempRepeaters[radio].Clear();//remove it once done to ensure that it's not double counted
			}

			// Second attempt for rooms still unassigned, in the same radio order but with the
			// secondary fit; radios flushed above start again with empty tempRepeaters.
			foreach (var io in Room2Radio)
			{
				foreach (var possibleRadio in GetSumRadioSignalsToRoom(io.Key.ID).OrderBy(x => x.Value).Select(y => y.Key))
				{
					if(signalDictionary[possibleRadio] && TryRoomToRadioSecondary(io.Value.Where(x => RepeatedRadio2DeviceResults[x][possibleRadio] > StrongSignalCutoff).ToList(), possibleRadio, tempRepeaters[possibleRadio]))
					{
						if (Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(possibleRadio.ID, ParentDesignerID, ParentDesignerID, new List<Room>() { io.Key }, true, false, true))//assume the connection needs Fixing since I'm making it here in Designer
						{
							tempList.Add(io.Key);
							IncrementProgress();
							break;
						}
					}
				}
			}

			foreach (var io in tempList)//remove rooms from the potential pool if they have been assigned
			{
				List<ProductInsert> tempVal;
				Room2Radio.TryRemove(io, out tempVal);
			}

			tempList = new ConcurrentBag<Room>();

			// Fallback: each remaining room goes to the first of its sorted possible radios
			// whatever its signal strength; a room with no candidate stays in the pool and counts
			// toward the result.
			foreach (var io in Room2Radio)
			{
				var sortedRadios = GetSortedPossibleRadiosForRoom(io.Key.ID);
				if (sortedRadios != null && sortedRadios.Count() > 0)
				{
					bool worked = Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(sortedRadios.First().ID, ParentDesignerID, ParentDesignerID, new List<Room>() { io.Key }, true, false, true);//assume the connection needs Fixing since I'm making it here in Designer	
					if (worked)
					{
						tempList.Add(io.Key);
					}
				}
				IncrementProgress();
			}

			foreach (var io in tempList)
			{
				List<ProductInsert> tempVal;
				Room2Radio.TryRemove(io, out tempVal);
			}

			tempList = new ConcurrentBag<Room>();

			foreach (var radio in potentialSecRadio2Room.Keys)
			{
				if (signalDictionary[radio])
				{
					foreach (var io in potentialSecRadio2Room[radio])
					{
						// The return value is not checked; only the cutoff filter below decides
						// whether the room leaves the weak pool.
						TryRoomToRadioSecondary(io.Value, radio, tempRepeaters[radio]);

						foreach (var io2 in io.Value.Where(x => RepeatedRadio2DeviceResults[x][radio] < StrongSignalCutoff).ToList())//"bad/orphan" device(s) that are not strong enough to go back to the Radio
						{
							io.Value.Remove(io2);
						}
						if (io.Value.Count == 0)
						{
							tempList.Add(io.Key);
							IncrementProgress(1);
						}
					}
					foreach (var io in tempList)
					{
						List<ProductInsert> tempVal;
						potentialSecRadio2Room[radio].TryRemove(io, out tempVal);
					}
					tempList = new ConcurrentBag<Room>();
				}
				RepeaterList[radio].AddRange(tempRepeaters[radio]);//add the extra repeaters at this point once the lower priority repeaters have been enacted upon
			}
			// Radios with no weak rooms were never flushed in the passes above, so their collected
			// repeaters are moved into RepeaterList here, once.
			foreach (var radio in Radios.Where(x => !potentialSecRadio2Room.ContainsKey(x)))
			{
				RepeaterList[radio].AddRange(tempRepeaters[radio]);
			}

			// Last fallback for weak rooms that still hold devices: reassign each room to the
			// first of its sorted possible radios.
			foreach (var radio in potentialSecRadio2Room.Keys)
			{
				foreach (var io in potentialSecRadio2Room[radio])
				{
					var sortedRadios = GetSortedPossibleRadiosForRoom(io.Key.ID);
					if (sortedRadios != null && sortedRadios.Count() > 0)
					{
						bool worked = Project.Project.Instance.Connections.AirConnectionTree.AddRoomsToAccessPoint(sortedRadios.First().ID, ParentDesignerID, ParentDesignerID, new List<Room>() { io.Key }, true, false, true);//assume the connection needs Fixing since I'm making it here in Designer
						if (worked)
						{
							tempList.Add(io.Key);
						}
					}
					IncrementProgress();
				}
				foreach (var io in tempList)
				{
					List<ProductInsert> tempVal;
					potentialSecRadio2Room[radio].TryRemove(io, out tempVal);
				}
			}

			// ConnectedProductsLookup is rebuilt from scratch. No keys are created here, so key 0
			// and each assigned radio's EntityID must already exist.
			foreach(var io in ConnectedProductsLookup.Values)
			{
				io.Clear();
			}

			foreach (var group in allRooms)
			{
				var assignedRadio = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(group.Key.ID, ParentDesignerID).GetValueOrDefault();
				// Rooms left without a radio have their end devices grouped under key 0.
				if (assignedRadio.Equals(default(DrawingEntity)))
				{
					ConnectedProductsLookup[0].AddRange(group.Value);
				}
				else
				{
					ConnectedProductsLookup[assignedRadio.EntityID].AddRange(group.Value);
				}
			}

			// The result is the number of rooms still in either pool, so 0 means every room was
			// handled. For example, one unassigned room with no candidate radio plus two weak
			// rooms whose fallback add failed gives 3.
			int count = 0;
			foreach (var io in potentialSecRadio2Room.Keys)
			{
				count += potentialSecRadio2Room[io].Count;
			}
			count += Room2Radio.Count;
			return count;
		}
	}
}
