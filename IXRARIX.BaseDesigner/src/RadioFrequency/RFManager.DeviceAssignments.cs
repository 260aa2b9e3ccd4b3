/*
 * Maintains the RF manager's device-to-radio bookkeeping, with losses in dB where lower means a
 * stronger signal. It extends per-device signal grids by diffraction and files each end device
 * under the radio serving its room, using key 0 for none. It then sorts each radio's devices into
 * potential repeaters and weak lists by comparing losses with StrongSignalCutoff.
 * PopulateAllAssignments rebuilds all of this, while PopulateRecalculatedAssignments rebuilds only
 * the radios in RadiosToRecalculate and reuses existing repeater paths for the rest.
 * UpdateDeviceAssignment moves one device and records the fallout in DevicesToRecalculate and
 * EntsToRefresh. CalculateRepeaters indexes the lists the populate methods fill, so one of them
 * must run first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    using Project = IXRARIX.Project;
    public partial class RFManager
    {
        /// <summary>
        /// This function runs a single diffraction pass for a device, extending the available paths and distances, even agnostic of the radio's max distance.
        /// </summary>
        /// <param name="device">The device we are running diffraction on.</param>
        /// <returns>A bool that is true when any grid result was improved by this pass and false otherwise.</returns>
        private bool CalculateDiffractionPassDevice(ProductInsert device)
        {
            // Set inside the parallel loops, but only while the newResults lock is held.
            bool changed = false;
            // Writes go to a copy, so every relaxation in this pass reads only the previous pass's
            // values; seeding the copy with all existing entries keeps unimproved points after the
            // swap.
            var newResults = new ConcurrentDictionary<Point, (double, double, Point)>();

            Parallel.ForEach(Device2GridResults[device], gridResult =>
            {
                newResults[gridResult.Key] = gridResult.Value;
            });

            Parallel.ForEach(Device2GridResults[device].Keys, centerpoint =>
            {
                // Each entry is (loss, path length so far, previous grid point); a null previous
                // point means the path starts at the device itself.
                var (dbLoss, distance, prevPoint) = Device2GridResults[device][centerpoint];
                // Points already weaker than WeakSignalCutoff are not spread further, which limits
                // how far each pass grows the grid.
                if (dbLoss > WeakSignalCutoff)
                {
                    return;
                }

                // DiffractionGridObstructionLosses maps each center to its neighbouring points and
                // the obstruction loss of that hop.
                Parallel.ForEach(DiffractionGridObstructionLosses[centerpoint].Keys, surroundingPoint =>
                {
                    // A neighbour already holding a loss below this center's own loss is skipped,
                    // since any route through the center starts from a higher loss.
                    if (Device2GridResults[device].ContainsKey(surroundingPoint) && dbLoss > Device2GridResults[device][surroundingPoint].Item1)
                    {
                        return;
                    }

                    // The diffraction bend is measured at the center between the previous point
                    // (or the device basepoint on a first hop) and the neighbour.
                    Vector3 prevLocation = prevPoint != null ? prevPoint.Location : device.Basepoint;
                    // New loss = center loss + hop obstruction + bend diffraction + extra distance
                    // loss; e.g. 60 + 5 + 3 + 2 gives 70, kept only if the neighbour has nothing
                    // lower.
                    double newDbLoss = dbLoss + DiffractionGridObstructionLosses[centerpoint][surroundingPoint];
                    newDbLoss += CalculateDiffractionLoss(prevLocation, centerpoint.Location, surroundingPoint.Location);
                    newDbLoss += CalculateAdditionalDistanceLoss(centerpoint.Location, surroundingPoint.Location, distance);

                    // Check and write must be atomic; the concurrent dictionary alone would let
                    // two threads both pass the check and let the higher loss land last.
                    lock (newResults)
                    {
                        if (!newResults.ContainsKey(surroundingPoint) || newDbLoss < newResults[surroundingPoint].Item1)
                        {
                            // Distance accumulates along the path, and the center becomes the
                            // predecessor used for the next pass's bend.
                            newResults[surroundingPoint] = (newDbLoss, distance + Vector3.Distance(centerpoint.Location, surroundingPoint.Location), centerpoint);
                            changed = true;
                        }
                    }
                });
            });

            // Swapped in only after every thread finishes; changed is true if at least one point
            // gained a new or lower loss.
            Device2GridResults[device] = newResults;
            return changed;
        }

        /// <summary>
        /// Rebuilds all assignments from scratch: buckets devices by room radio, then derives each
        /// radio's repeater candidates and weak-device lists from direct losses.
        /// </summary>
        public void PopulateAllAssignments()
        {
            /////////////////////DECLARE BASIC VARIABLES//////////////////////////
            RepeaterList.Clear();
            PotentialPrimaryRepeaters.Clear();
            PotentialSecondaryRepeaters.Clear();
            RepeaterPaths.Clear();
            BadAssignedDevices.Clear();
            BadUnassignedDevices.Clear();
            FailedDevices.Clear();
            ConnectedProductsLookup.Clear();

            foreach (ProductInsert radio in Radios)
            {
                ConnectedProductsLookup[radio.ID] = new List<ProductInsert>();
            }
            // Key 0 collects end devices whose room has no radio on this designer.
            ConnectedProductsLookup[0] = new List<ProductInsert>();
            foreach (Room room in EntMgr.GetAllRooms())
            {
                IEnumerable<ProductInsert> rightDevices = EntMgr.GetRoomProducts(room).Where(x => EndDevices.Contains(x));
                if (rightDevices.Count() > 0)
                {
                    DrawingEntity drEnt = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, ParentDesignerID).GetValueOrDefault();
                    // GetValueOrDefault yields the default entity when the room has no radio; a
                    // radio on another drawing is treated the same as none.
                    if (drEnt.Equals(default(DrawingEntity)) || drEnt.DrawingID != ParentDesignerID)
                    {
                        ConnectedProductsLookup[0].AddRange(rightDevices.ToList());
                        continue;
                    }
                    int radioID = drEnt.EntityID;
                    ConnectedProductsLookup[radioID].AddRange(rightDevices.ToList());
                }
            }

            /////////////////////DEVICE ASSIGNMENTS AND FIND POTENTIAL REPEATERS//////////////////////////
            foreach (ProductInsert radio in Radios)
            {
                RepeaterPaths[radio] = new ConcurrentDictionary<ProductInsert, List<ProductInsert>>();
                RepeaterList[radio] = new List<ProductInsert>();
                FailedDevices[radio] = new List<ProductInsert>();

                // Primary repeater candidates are the radio's own repeater-capable devices with a
                // direct loss at or below the strong cutoff.
                PotentialPrimaryRepeaters[radio] = ConnectedProductsLookup[radio.ID].Where(x => RepeaterCapableDevices.Contains(x)).Where(x => Radio2DeviceResults[x][radio] <= StrongSignalCutoff).ToList();

                // Sorted by ascending loss, so the least weak device comes first.
                BadAssignedDevices[radio] = ConnectedProductsLookup[radio.ID].Where(x => Radio2DeviceResults[x][radio] > StrongSignalCutoff).OrderBy(x => Radio2DeviceResults[x][radio]).ToList();
                // Unassigned devices that this radio would also serve weakly, in the same order.
                BadUnassignedDevices[radio] = ConnectedProductsLookup[0].Where(x => Radio2DeviceResults[x][radio] > StrongSignalCutoff).OrderBy(x => Radio2DeviceResults[x][radio]).ToList();
            }
        }

        /// <summary>
        /// Incremental variant: failed and weak lists are reset for every radio, but repeater state
        /// is rebuilt only for radios in RadiosToRecalculate.
        /// </summary>
        public void PopulateRecalculatedAssignments()
        {
            foreach (ProductInsert radio in Radios)
            {
                FailedDevices[radio] = new List<ProductInsert>();
                BadAssignedDevices[radio] = new List<ProductInsert>();
                BadUnassignedDevices[radio] = new List<ProductInsert>();
                // Same derivation as the full rebuild, but only for radios marked for
                // recalculation.
                if (RadiosToRecalculate.Contains(radio))
                { 
                    RepeaterPaths[radio] = new ConcurrentDictionary<ProductInsert, List<ProductInsert>>();
                    RepeaterList[radio] = new List<ProductInsert>();

                    PotentialPrimaryRepeaters[radio] = ConnectedProductsLookup[radio.ID].Where(x => RepeaterCapableDevices.Contains(x)).Where(x => Radio2DeviceResults[x][radio] <= StrongSignalCutoff).ToList();

                    BadAssignedDevices[radio] = ConnectedProductsLookup[radio.ID].Where(x => Radio2DeviceResults[x][radio] > StrongSignalCutoff).OrderBy(x => Radio2DeviceResults[x][radio]).ToList();
                    BadUnassignedDevices[radio] = ConnectedProductsLookup[0].Where(x => Radio2DeviceResults[x][radio] > StrongSignalCutoff).OrderBy(x => Radio2DeviceResults[x][radio]).ToList();
                }
                else
                {
                    // Otherwise existing repeater paths are kept, and each connected device is
                    // rechecked against its final repeated signal.
                    foreach (ProductInsert inst in ConnectedProductsLookup[radio.ID])
                    {
                        if (GetFinalRepeatedSignalRadio2Device(inst, radio) > StrongSignalCutoff)
                        {
                            // A still-weak device re-enters the weak list only if it is flagged in
                            // DevicesToRecalculate; other weak devices stay out this round.
                            if (DevicesToRecalculate.Contains(inst))
                            {
                                BadAssignedDevices[radio].Add(inst);
                            }
                        }
                        else if (!RepeaterList[radio].Contains(inst) && RepeaterCapableDevices.Contains(inst))
                        {
                            // A strong device that already has a one-hop path is reached through a
                            // single repeater, so it becomes a secondary candidate; longer paths
                            // add nothing.
                            if (RepeaterPaths[radio].ContainsKey(inst))
                            {
                                if (RepeaterPaths[radio][inst].Count == 1 && !PotentialSecondaryRepeaters[radio].Contains(inst))
                                {
                                    PotentialSecondaryRepeaters[radio].Add(inst);
                                }
                            }
                            else if (!PotentialPrimaryRepeaters[radio].Contains(inst))
                            {
                                // A strong device with no path is served directly and becomes a
                                // primary candidate.
                                PotentialPrimaryRepeaters[radio].Add(inst);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a device to newRadio, or to the unassigned bucket when newRadio is null, and flags
        /// the devices whose repeater routes gain or lose it.
        /// </summary>
        private void UpdateDeviceAssignment(ProductInsert device, ProductInsert newRadio)
        {
            ////Remove device from its current radio
            int oldRadioID = 0;
            // Takes the first bucket holding the device; oldRadioID stays 0 when the device was
            // unassigned or not listed.
            foreach (KeyValuePair<int, List<ProductInsert>> c in ConnectedProductsLookup)
            {
                if (c.Value.Remove(device))
                {
                    oldRadioID = c.Key;
                    break;
                }
            }

            ProductInsert oldRadio = null;
            if (oldRadioID != 0)
            {
                oldRadio = EntMgr.GetProductInstance(oldRadioID) as ProductInsert;
            }
            if (oldRadio != null)
            {
                // If the device was a repeater, every device whose path runs through it is flagged
                // for recalculation and refreshed along with its room.
                if (RepeaterList[oldRadio].Remove(device))
                {
                    foreach (KeyValuePair<ProductInsert, List<ProductInsert>> pair in RepeaterPaths[oldRadio])
                    {
                        if (pair.Value.Contains(device))
                        {
                            DevicesToRecalculate.Add(pair.Key);
                            EntsToRefresh.Add(pair.Key);
                            EntsToRefresh.Add(EntMgr.GetSmallestContainingRoom(pair.Key));
                        }
                    }
                }
                else
                {
                    // Otherwise it only loses its candidate status under the old radio.
                    PotentialPrimaryRepeaters[oldRadio].Remove(device);
                    PotentialSecondaryRepeaters[oldRadio].Remove(device);
                }
            }

            ////Add device to its new radio
            if (newRadio != null)
            {
                ConnectedProductsLookup[newRadio.ID].Add(device);
                List<ProductInsert> fixedDevices = new List<ProductInsert>();

                foreach (KeyValuePair<ProductInsert, List<ProductInsert>> pair in RepeaterPaths[newRadio])
                {
                    if (pair.Value.Contains(device))
                    {
                        bool allConnected = true;
                        // A path through the moved device is complete only when every repeater on
                        // it now belongs to the new radio.
                        foreach (ProductInsert p in pair.Value)
                        {
                            if (!ConnectedProductsLookup[newRadio.ID].Contains(p))
                            {
                                allConnected = false;
                                break;
                            }
                        }
                        if (allConnected)
                        {
                            fixedDevices.Add(pair.Key);
                            GetFinalRepeatedSignalRadio2Device(device, newRadio);
                            DevicesToRecalculate.Remove(pair.Key);
                            EntsToRefresh.Add(pair.Key);
                            EntsToRefresh.Add(EntMgr.GetSmallestContainingRoom(pair.Key));
                        }

                    }
                }

                // A device moved from another radio that is still weak tries to reuse the last
                // repeater of its old path.
                if (oldRadio != null && GetFinalRepeatedSignalRadio2Device(device, newRadio) > StrongSignalCutoff)
                { //check if it fixes the path it came with
                    if (RepeaterPaths[oldRadio].ContainsKey(device))
                    {
                        ProductInsert prev = RepeaterPaths[oldRadio][device].Last();

                        // Strictly below the cutoff here; e.g. with a cutoff of 80, a loss of 75
                        // gives a one-repeater path, and a loss of exactly 80 falls through.
                        if (Radio2DeviceResults[prev][newRadio] < StrongSignalCutoff)
                        {
                            RepeaterPaths[newRadio][device] = new List<ProductInsert>() { prev };

                        }
                        else if (GetFinalRepeatedSignalRadio2Device(prev, newRadio) < StrongSignalCutoff)
                        {
                            // The repeater is itself reached through repeaters, so AddRepeaterPath
                            // builds the longer route.
                            AddRepeaterPath(newRadio, device, prev);
                        }
                    }
                }

                if (GetFinalRepeatedSignalRadio2Device(device, newRadio) < StrongSignalCutoff)
                {
                    // The device's flag follows its final signal after any path reuse above.
                    DevicesToRecalculate.Remove(device);
                }
                else
                {
                    DevicesToRecalculate.Add(device);
                }

                // Recomputes repeated results only for devices whose paths were completed by this
                // move.
                UpdateRepeatedRadio2SelectDevicesResults(fixedDevices, newRadio);
            }
            else ////no radio was found that fits this device
            {
                // No fitting radio, so the device is filed under key 0.
                ConnectedProductsLookup[0].Add(device);
            }
        }

        /// <summary>
        /// Searches repeaters for each radio's weak devices, then looks for backup radios for
        /// failed and unassigned devices.
        /// </summary>
        public void CalculateRepeaters()
        {
            foreach (ProductInsert radio in BadAssignedDevices.Keys)
            {
                ////Find repeaters for badAssignedDevices
                CalculateConnectedRepeaters(radio);
            }
            ////Identify new radios devices could/should be paired with
            Parallel.ForEach(Radios, (radio) =>
            {
                // Running per radio in parallel, each radio is tried as a backup for the failed
                // devices of every other radio.
                foreach (KeyValuePair<ProductInsert, List<ProductInsert>> kvps in FailedDevices)
                {
                    if (kvps.Key != radio)
                    {
                        CalculateBackUpRadios(radio, kvps.Value);
                    }
                }
            });
            foreach (ProductInsert radio in Radios)
            {
                // Runs after the parallel loop, offering each radio its own list of weakly served
                // unassigned devices.
                CalculateBackUpRadios(radio, BadUnassignedDevices[radio]);
            }
        }
    }
}
