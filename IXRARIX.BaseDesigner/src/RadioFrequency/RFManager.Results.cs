using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Drawing;
using Vector3 = IXRARIX.BaseDesigner.Drawing.Vector3;
using Point = IXRARIX.BaseDesigner.Drawing.Point;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    using Project = IXRARIX.Project;
    public partial class RFManager
    {
        public void CalculateBackUpRadios(ProductInsert radio, List<ProductInsert> devicesToCheck)
        {
            //creating a list, this is what is going to act as the "to do list"
            //once properly distributed/controlled by many repeaters, devices
            //just need one strong signal to be good
            //empty devices will still remain "empty"
            List<ProductInsert> secondaryRepeatDevices = new List<ProductInsert>();

            //this is the max range of the repeater that we will send out for a hop
            double maxRepeaterLength = ((GetRadioRange(radio) * 0.75));

            //this is the max third hop length, the distance to a device once it reaches a repeater
            //until the device's signal levels have reach a strong signal
            double maxDeviceRemainingLength = ((GetRadioRange(radio) * 0.5));

            //we will check the "end points" or devices that are merely connected as a device
            //this makes sure that we only send a repeater to devices that aren't getting signals
            //too weak or as a failsafe to make sure no devices are left bad
            foreach (var badDevice in devicesToCheck)
            {
                //check the end device only once, any device or gateway or repeater this end device is connected to,
                //those devices will get signals that are unattainable as well
                if (Radio2DeviceResults[badDevice][radio] < StrongSignalCutoff)
                {
                    // Here the loss is already below the strong cutoff, so no repeater is needed.
                    // Progress is still counted so that every device in devicesToCheck adds
                    // exactly one step.
                    IncrementProgress(1);
                    continue;
                }

                // This skips devices beyond five times the half range (2.5 radio ranges). For
                // example, a 100-unit radio range skips anything farther than 250 units, since no
                // single repeater hop could close that gap.
                if (Vector3.Distance(radio.Basepoint, badDevice.Basepoint) > maxDeviceRemainingLength * 5)
                {
                    IncrementProgress(1);
                    continue;
                }

                if (!Device2DeviceResults.ContainsKey(badDevice))
                {
                    // This entry must exist before the parallel loops below write to
                    // Device2DeviceResults[badDevice]. Creating it inside those loops could race
                    // between threads.
                    Device2DeviceResults[badDevice] = new ConcurrentDictionary<ProductInsert, double>();
                }

                IOrderedEnumerable<KeyValuePair<ProductInsert, double>> bestPri2DevResult;

                //if we already have backup repeaters placed on this particular radio object, we
                //calculate to see if we can use one for this end device
                if (RepeaterList[radio].Count != 0)
                {
                    //making sure every device has a result per backup repeater
                    Parallel.ForEach(RepeaterList[radio], repeater =>
                    {
                        //skip out of range repeaters to save time
                        if (Vector3.Distance(badDevice.Basepoint, repeater.Basepoint) > maxRepeaterLength)
                        {
                            return;
                        }

                        // CalculateResultsDevice2Device fills
                        // Device2DeviceResults[repeater][badDevice]. The copy on the next line
                        // depends on that call having run first.
                        CalculateResultsDevice2Device(repeater, badDevice);
                        //save off the results, adding a backuprepeat though does not make a primary repeat,
                        //so we do not need to save rad2dev results to the primary repeat
                        Device2DeviceResults[badDevice][repeater] = Device2DeviceResults[repeater][badDevice];
                    });
                    // Only repeaters already placed for this radio are ranked here. Stale entries
                    // from other radios or from potential repeaters are filtered out.
                    bestPri2DevResult = Device2DeviceResults[badDevice]
                        .Where(x => RepeaterList[radio].Contains(x.Key))
                        .OrderBy(x => x.Value);

                    //we've already confirmed we need a repeater
                    if (bestPri2DevResult.Count() > 0)
                    {
                        // Values are losses in dB, so a lower number is a stronger signal. The
                        // ascending sort puts the strongest repeater first, and a loss below
                        // StrongSignalCutoff counts as strong.
                        if (bestPri2DevResult.First().Value < StrongSignalCutoff)
                        {
                            //save our path
                            AddRepeaterPath(radio, badDevice, bestPri2DevResult.First().Key);
                            IncrementProgress(1);
                            continue; //we can move on            
                        }
                    }
                }

                //ignore this if we've already found a backup repeater
                if (!Device2GridResults.ContainsKey(badDevice) && PotentialPrimaryRepeaters[radio].Count > 0)
                {
                    //only calculate the device to its grid, if instead, we had any new primary repeaters
                    //now placed, we can reduce the grids that need recalculating
                    CalculateSignalFromDeviceToGrid(badDevice, maxDeviceRemainingLength);
                }

                //find the best possible repeater if the best backup repeater up above
                //wasn't useful
                //we are only calculating the 'spread' or the signal level in dB, not using the 
                //actual signal after the main radio's broken up signal
                //this secondary repeating process is used to find the first repeaters which are essential (primary repeaters)
                //it's possible that there are better repeaters for devices, but those will be found by the backup repeater process
                Parallel.ForEach(PotentialPrimaryRepeaters[radio], potentialRepeater =>
                {
                    // This lazy creation runs on parallel threads. ContainsKey followed by an
                    // indexer set is not atomic, so two threads may both create the inner
                    // dictionary, and the later assignment replaces the earlier one.
                    if (!Device2DeviceResults.ContainsKey(potentialRepeater))
                    {
                        Device2DeviceResults[potentialRepeater] = new ConcurrentDictionary<ProductInsert, double>();
                    }

                    //the distance between the potential primary repeater and the device we currently are evaluating
                    //if we are past the primary repeater hop distance, we save time by not calculating
                    if (Vector3.Distance(potentialRepeater.Basepoint, badDevice.Basepoint) > maxRepeaterLength)
                    {
                        return;
                    }

                    //ONLY calculate from the endpoint not already placed
                    CalculateResultsDevice2Device(badDevice, potentialRepeater);
                });

                //finds best potential repeater
                bestPri2DevResult = Device2DeviceResults[badDevice]
                    .Where(x => PotentialPrimaryRepeaters[radio].Contains(x.Key))
                    .OrderBy(x => x.Value);

                // If no potential repeater was within maxRepeaterLength, the set is empty and the
                // device falls through to the secondary pass.
                if (bestPri2DevResult.Count() > 0)
                {
                    //there was potential
                    if (bestPri2DevResult.First().Value < StrongSignalCutoff)
                    {
                        //We don't care about the value device2gridResult or the value of device 2 device result
                        //why? Because RF Hit is not necessarily what the repeater can send out.

                        //save path
                        AddRepeaterPath(radio, badDevice, bestPri2DevResult.First().Key);
                        // The new repeater needs its own grid results before later devices in this
                        // loop can use it through the placed-repeater branch above.
                        CalculateSignalFromDeviceToGrid(bestPri2DevResult.First().Key, maxDeviceRemainingLength);


                        //save the repeater (we can use it)
                        RepeaterList[radio].Add(bestPri2DevResult.First().Key);
                        //also reorganize results
                        Device2DeviceResults[bestPri2DevResult.First().Key][badDevice] = bestPri2DevResult.First().Value;

                        //we are no longer needing to check the primary repeaters
                        //save time looping through our new Primary Radios
                        PotentialPrimaryRepeaters[radio].Remove(bestPri2DevResult.First().Key);

                        // The repeater is removed from the potential set after it is added to
                        // RepeaterList. This way later devices reach it only through the
                        // placed-repeater check.
                        IncrementProgress(1);
                        continue;
                    }
                }

                //we still haven't found any repeater whose signal was strong enough
                //add our device to the list of devices needing calculations
                //remaining repeaters who are secondary repeaters need to check to see if they 
                //are required
                secondaryRepeatDevices.Add(badDevice);
            }

            // Cancellation is checked only between the two passes and at the end, never in the
            // middle of a device.
            if (cancellationToken.IsCancellationRequested)
            {
                cancellationToken.ThrowIfCancellationRequested();
            }


            //after that we will have all the potential repeaters left
            //these repeaters need to have results on all possible devices
            //that are willing to accept them as a repeater option
            //it is possible that many remaining repeaters could be used
            foreach (var badDevice in secondaryRepeatDevices)
            {
                //make sure all potential remaining repeaters have results on the 
                //devices that are left over as well
                //if you have a backup repeater then it already has results

                Parallel.ForEach(PotentialSecondaryRepeaters[radio], potentialRepeater =>
                {
                    //skip out of range repeaters
                    if (Vector3.Distance(potentialRepeater.Basepoint, badDevice.Basepoint) > maxRepeaterLength)
                    {
                        return;
                    }
                    // The sender here is the device, so results land in
                    // Device2DeviceResults[badDevice]. That is the dictionary the ranking below
                    // reads.
                    CalculateResultsDevice2Device(badDevice, potentialRepeater);
                });

                var bestSecRepeatResult = Device2DeviceResults[badDevice]
                    .Where(x => PotentialSecondaryRepeaters[radio].Contains(x.Key))
                    .OrderBy(x => x.Value);

                if (bestSecRepeatResult.Count() > 0)
                {
                    if (bestSecRepeatResult.First().Value < StrongSignalCutoff)
                    {
                        //This signal is good enough to be used for initial measurement
                        //save path
                        AddRepeaterPath(radio, badDevice, bestSecRepeatResult.First().Key);
                        CalculateSignalFromDeviceToGrid(bestSecRepeatResult.First().Key, maxDeviceRemainingLength);


                        //save the repeater (we can use it)
                        RepeaterList[radio].Add(bestSecRepeatResult.First().Key);
                        // The result is mirrored into the repeater's own row, so the path lookup
                        // in GetFinalRepeatedSignalRadio2Device finds
                        // Device2DeviceResults[repeater][device].
                        Device2DeviceResults[bestSecRepeatResult.First().Key][badDevice] = bestSecRepeatResult.First().Value;

                        // Each secondary repeater is promoted at most once. Later devices can only
                        // use it if a later call checks RepeaterList.
                        PotentialSecondaryRepeaters[radio].Remove(bestSecRepeatResult.First().Key);
                        IncrementProgress(1);
                        continue;
                    }
                }
                //otherwise continue on to the next bad device
                IncrementProgress(1);
            }

            //by now all radio2device, dev2dev, and dev2grid calcs are complete
            //all 'pri' or primary repeaters are listed and the devices they are assigned to
            //repeater paths saved 

            if (cancellationToken.IsCancellationRequested)
            {
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Records the chain of repeaters from the radio to endDevice. If the repeater already has
        /// a path of its own, that path is copied and the repeater is appended. Otherwise the path
        /// is just [repeater].
        /// </summary>
        private void AddRepeaterPath(ProductInsert radio, ProductInsert endDevice, ProductInsert repeater)
        {
            // This only applies when the repeater itself was reached through other repeaters.
            if (RepeaterPaths[radio].ContainsKey(repeater))
            {
                //we already found a path, otherwise we continue to find one
                //if our repeater already has our path saved, don't replace or save again
                if (RepeaterPaths[radio][repeater].Count == 2)
                {
                    // A repeater whose path already holds two hops is not extended. The end device
                    // then gets no path entry from this call.
                    return;
                }

                //save the path we got + the repeater
                RepeaterPaths[radio][endDevice] = RepeaterPaths[radio][repeater].ToList();
            }
            else
            {
                //first save the endDevice path
                RepeaterPaths[radio][endDevice] = new List<ProductInsert>();
            }
            // The repeater is always the last element. Later code reads Last() as the repeater
            // that serves the device directly.
            RepeaterPaths[radio][endDevice].Add(repeater);
        }

        public void HealSignalAfterReassignment(List<Room> rooms, ProductInsert newRadio)
        {
            // Reassignment is skipped while results are stale or a calculation is running, because
            // the assignments would be recalculated anyway.
            if (Dirty || calcsRunning)
                return;

            foreach (var room in rooms)
            {
                // Only products in the room that are end devices are reassigned. Rooms without any
                // are not refreshed.
                List<ProductInsert> badDevices = EntMgr.GetRoomProducts(room).Where(x => EndDevices.Contains(x)).ToList();
                if (badDevices.Count == 0)
                {
                    continue;
                }

                EntsToRefresh.Add(room);
                foreach (var badDevice in badDevices)
                {
                    UpdateDeviceAssignment(badDevice, newRadio);
                    EntsToRefresh.Add(badDevice);
                }
            }
            // The refresh is raised once after every room has been processed, not once per device.
            RaiseRefreshEntities();
        }
        #region RF Calculations

        //doesn't consider distance loss
        /// <summary>
        /// Calculates obstruction losses of RF Signal
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>        
        private double CalculateObstructionLosses(Vector3 startPoint, Vector3 endPoint)
        {
            // The total is in dB. Wall losses are added up first, and space loss is added only if
            // the wall loss stays within WeakSignalCutoff.
            double loss = 0.0;

            //handles doubling caused by surfaces that the line hits perpendicularly
            double line_length = Vector3.Distance(startPoint, endPoint);

            //the hits in between this signal
            RFHit[] hits = FindHits(startPoint, endPoint);

            //skip our last hit
            for (var i = 0; i < hits.Length - 1; i++)
            {
                // A hit at magnitude 0 lies on the start point. Parallel hits run along a wall
                // instead of through it, so they add no loss.
                if (hits[i].Magnitude == 0.0 || hits[i].Direction == RFHit.HitDirection.parallel)
                {
                    continue;
                }

                //two perpendicular walls can cause a massive spike, like doubling the existing loss
                //it is also bad for the line_length used as a distance of loss, it imparts too much distance on 
                //the original hit which will cause overcalculation to said wall (instead of using the direct line length)
                if (i != hits.Length - 2 && (hits[i + 1].Magnitude - hits[i].Magnitude) * line_length < CloseWallThreshold
                    && Math.Abs(hits[i + 1].Angle - hits[i].Angle) < 0.01)
                {
                    //if, the wall we are going to take loss from is a BIG number, let's use that number instead, the 
                    //moment two walls meet perpendicularly where they are close together, that would add more than doubling the
                    //loss at least
                    //"closewall threshold" is the minimum distance between two walls that are considered close together
                    List<RFWall> walls = new List<RFWall>() { hits[i].Wall };
                    // This groups consecutive hits that are closer than CloseWallThreshold along
                    // the line and share nearly the same angle. Only the worst wall of the group
                    // is charged.
                    for (int j = i; j < hits.Length - 1; j++)
                    {
                        //continue to check if there are more walls close together
                        if ((hits[j + 1].Magnitude - hits[j].Magnitude) * line_length < CloseWallThreshold
                            && Math.Abs(hits[j + 1].Angle - hits[j].Angle) < 0.01)
                        {
                            //get the highest loss number
                            walls.Add(hits[j + 1].Wall);
                            i = j + 1;
                        }
                        else
                        {
                            //we've checked these walls already, skip to the next unhittable wall
                            i = j;
                            // With i = j and the outer i++, the outer loop resumes after hit j,
                            // which is the last wall of the group. If the inner loop finishes
                            // without breaking, i already points at the last grouped hit.
                            break;
                        }
                    }

                    //CalculateLoss should calculate loss by wall class, which may or may not consider the angles that the 
                    //signal hits the wall
                    //so after it calculates the angle, it compares to the base angle and the reflection angle
                    //using larger/smaller angles to calculate what the true obstruction loss would be for the 'thickness' of the wall
                    //we don't want that, instead simply find the highest loss
                    loss += walls.OrderByDescending(x => x.StandardLoss).First().CalculateLoss(hits[i].Angle);
                }
                else
                {
                    loss += hits[i].Wall.CalculateLoss(hits[i].Angle);
                }

                // This exits early once the signal is already beyond the weak cutoff. The returned
                // value then leaves out space loss, so it is only a lower bound.
                if (loss > WeakSignalCutoff)
                {
                    return loss;
                }
            }

            // Magnitudes are fractions of the line, so space loss scales them by line_length.
            loss += CalculateSpaceLosses(hits, line_length);

            return loss;
        }

        /// <summary>
        /// Calculates the losses through empty space. 
        /// This is specialized for zones that have loss multipliers.
        /// </summary>
        /// <param name="hits"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        private double CalculateSpaceLosses(RFHit[] hits, double distance)
        {
            double loss = 0.0;
            var area = new List<RFEntity>();
            for (var i = 0; i < hits.Length - 1; i++)
            {
                // Area membership is tracked as a stack of entered entities. A leave hit removes
                // the area and still charges the span after it to whatever area remains.
                if (hits[i].Direction == RFHit.HitDirection.leave)
                {
                    area.Remove(hits[i].Area);
                }
                else if (hits[i].Direction != RFHit.HitDirection.enter)
                {
                    continue;
                }
                else
                {
                    area.Add(hits[i].Area);
                }

                if (area.Count <= 0)
                {
                    continue;
                }

                //find the last zone
                RFEntity findZone = area.FindLast(x => x is RFZone);
                // Zones take priority over other areas. Among several overlapping zones, the last
                // one entered wins.
                RFEntity ent = findZone ?? area.Last();

                if (ent == null)
                {
                    continue;
                }

                // Magnitude is a fraction from 0 to 1 along the line. For example, a distance of
                // 40 with hit magnitudes 0.25 and 0.5 gives a sub-distance of 10.
                double subDist = distance * (hits[i + 1].Magnitude - hits[i].Magnitude);
                loss += ent.CalculateLoss(subDist);
            }
            return loss;
        }


        /// <summary>
        /// Calculate the free space losses based off the given distance
        /// </summary>
        /// <param name="dist"></param>
        /// <returns></returns>
        private double CalculateFreeSpaceLoss(double dist)
        { 
            // The formula works in feet. Metric distances are converted first, so both branches
            // give the same dB for the same physical distance.
            if (!Project.Project.Instance.Units.IsImperial)
            {
                return  20 * (Math.Log10(Project.Project.Instance.Units.ConvertToFeet(dist,true)) +
                              Math.Log10(NLIGHTFREQUENCY) + Math.Log10(1.2775895297233807e-8));
            }
            // This is a Friis-style free-space loss: 20·log10(d·f·k). A zero distance gives
            // log10(0), which is negative infinity.
            return 20 * (Math.Log10(dist) + Math.Log10(NLIGHTFREQUENCY) + Math.Log10(1.2775895297233807e-8));
        }

        private double CalculateAdditionalDistanceLoss(Vector3 startPoint, Vector3 endPoint, double previousDistance)
        {
            double addedDistanceLoss = Vector3.Distance(startPoint, endPoint);

            double usedDistance = previousDistance + addedDistanceLoss;
            // The free-space loss of the extra leg is the difference between the total and the
            // prior distance. Because the loss is logarithmic, 10 extra units cost less after 100
            // units than after 10.
            return CalculateFreeSpaceLoss(usedDistance) - CalculateFreeSpaceLoss(previousDistance);
        }
        #endregion

        #region Results

        /// <summary>
        /// Go through and compile all results, with all the necessary detail for the given receiver to follow its path 
        /// back to the original radio its strongest signal was attached to
        /// </summary>
        public void CalculateResultsAllRadios2AllDevices()
        {
            foreach (var radio in RadiosToRecalculate)
            {
                foreach (var device in EndDevices)
                {
                    CalculateResultsRadio2Device(radio, device);
                }
            }
        }

        /// <summary>
        /// Calculates the results of a radio to a device. The result will be the strength of the radio signal at the end point. You can call this function on any number of radios and devices to compile a total output of possibilities. Only to be called after grid calculations.
        /// </summary>
        /// <param name="radio"></param>
        /// <param name="device"></param>
        private void CalculateResultsRadio2Device(ProductInsert radio, ProductInsert device)
        {
            //make sure the dictionary is initialized
            if (!Radio2DeviceResults.ContainsKey(device))
            {
                // This entry is created before any write. The grid loop below writes in parallel
                // and needs the inner dictionary to exist already.
                Radio2DeviceResults[device] = new ConcurrentDictionary<ProductInsert, double>();
            }

            //Here we are literally saving off the full sum of the RF Power Loss
            if (Vector3.Distance(radio.Basepoint, device.Basepoint) > GetRadioRange(radio) * 1.5)
            {
                // Beyond 1.5 times the radio range the pair is marked with 1000 dB, which means
                // unreachable.
                Radio2DeviceResults[device][radio] = 1000.0;
                return;
            }

            //determine line of sight
            Radio2DeviceResults[device][radio] = CalculateDirectLossBetweenTwoPoints(radio.Basepoint, device.Basepoint);

            //now using the grid calculations, we determine if our device placement has gone passed the boundaries
            //if so, we need to recalculate the grid
            //calculate where the device will lie on the grid
            int device_back = (int)Math.Floor((device.Basepoint.Y - gridPoints[0, 0].Location.Y) / GridResolution);
            // This converts the position into grid cell indices. The bounds check below keeps a
            // one-cell margin behind and two cells ahead, because the ring below reads offsets
            // from -1 to +2.
            int device_down = (int)Math.Floor((device.Basepoint.X - gridPoints[0, 0].Location.X) / GridResolution);

            //we only want to recalc our current grid, calculating a new grid is expensive and should 
            //only be done internally when other parts of the model are changed 

            //the device needs the grid points around it for calculating results,
            //so bounding the device's position to go out of the grid up to one space is technically okay.
            if (device_back < 1 || device_down < 1 || device_back >= gridPoints.GetLength(1) - 2 || device_down >= gridPoints.GetLength(0) - 2)
            {
                //the project has changed, let the outer classes handle recalcs
                RaiseCalculationsDirty();
                return;
            }

            // These are the twelve grid points ringing the device's 2x2 cell block. Each point
            // gives a candidate path: radio to grid point, then grid point to device.
            Parallel.ForEach(new[]
            {
                //the points around the device, ordered counter clockwise
                gridPoints[device_down - 1, device_back - 1],  //Top Left
                gridPoints[device_down - 1, device_back],
                gridPoints[device_down - 1, device_back + 1],
                gridPoints[device_down - 1, device_back + 2],
                gridPoints[device_down, device_back + 2],
                gridPoints[device_down + 1, device_back + 2],
                gridPoints[device_down + 1 + 1, device_back + 2],
                gridPoints[device_down + 1 + 1, device_back + 1],
                gridPoints[device_down + 1 + 1, device_back],
                gridPoints[device_down + 1 + 1, device_back - 1],
                gridPoints[device_down + 1, device_back - 1],
                gridPoints[device_down, device_back - 1]
            }, point =>
            {
                //grid to device, only includes losses from end device to first grid point hit on which related to the BASIC LOS from the radio to the device
                //radio to grid calcs are already calculated
                //so instead of recalculating the same obstruction/ diffraction losses from radio to grid
                //we just add on whichever ones are remaining.
                //OBS
                if (!Radio2GridResults[radio].ContainsKey(point))
                {
                    return;
                }

                var (obs, dist, prevPoint) = Radio2GridResults[radio][point];
                // A grid point whose loss already exceeds the current best cannot improve it,
                // since the added losses are never negative.
                if (obs > Radio2DeviceResults[device][radio])
                {
                    return;
                }

                Vector3 prevLocation = prevPoint?.Location ?? radio.Basepoint;

                double calc = obs + CalculateObstructionLosses(point.Location, device.Basepoint);
                //DIFFRACTION
                calc += CalculateDiffractionLoss(prevLocation, point.Location, device.Basepoint);
                //FS
                calc += CalculateAdditionalDistanceLoss(point.Location, device.Basepoint, dist);
                // The minimum is updated atomically across the parallel points.
                if (calc < Radio2DeviceResults[device][radio])
                {
                    Radio2DeviceResults[device].AddOrUpdate(radio, calc, (k, old) => Math.Min(old, calc));
                }
            });
        }

        /// <summary>
        /// We will go through each radio and manually search out all possible results for a given device, with regard 
        /// to the current repeater situation
        /// </summary>
        /// <param name="device"></param>
        public void RecalculateResultsAllRadios2Device(ProductInsert device)
        {
            // Old results for this device are cleared before any radio is recalculated, so none of
            // the old values survive.
            ClearEndDeviceResults(device);
            foreach (var radio in Radios)
            {
                //recalculate line distance loss with respect to a single device to the grid
                //only deals with one radio and one endpoint
                CalculateResultsRadio2Device(radio, device);

                //now we need to take into account the repeated results, we spread out two paths
                //for the original radio to the repeater results and for the repeater to the device
                //we need to make sure the first segment of the repeater path is both still viable 
                //and equally or more importantly, stronger that just having a single device
                if (RepeaterPaths[radio].ContainsKey(device))
                {
                    // If the direct signal is already strong, the repeater path is dropped.
                    if(Radio2DeviceResults[device][radio] < StrongSignalCutoff)
                    {
                        //if the radio is a strong signal anyways, it's safe to remove this
                        RepeaterPaths[radio].TryRemove(device, out _);
                    }
                    else
                    {
                        //recalculate the last repeater in the path to the device
                        //if it's still strong enough, we keep the current path

                        if(CalculateResultsDevice2Device(RepeaterPaths[radio][device].Last(), device) > StrongSignalCutoff)
                        {
                            //the repeater no longer gives a strong signal, so we delete the path
                            RepeaterPaths[radio].TryRemove(device, out _);
                        }

                    }

                }

                // This runs for every radio whether or not a path remains, so the repeated result
                // always reflects the current paths.
                GetFinalRepeatedSignalRadio2Device(device, radio);
            }
        }

        /// <summary>
        /// Calculates the result between any two ProductInserts.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="receiver"></param>
        /// <returns></returns>
        private double CalculateResultsDevice2Device(ProductInsert sender, ProductInsert receiver)
        {
            //make sure the dictionary is initialized
            if (!Device2DeviceResults.ContainsKey(sender))
            {
                Device2DeviceResults[sender] = new ConcurrentDictionary<ProductInsert, double>();
            }
            Device2DeviceResults[sender][receiver] = CalculateDirectLossBetweenTwoPoints(sender.Basepoint, receiver.Basepoint);

            if (Device2GridResults.ContainsKey(sender))
            {
                //now using the grid calculations, we determine if our device placement has gone passed the boundaries
                //if so, we need to recalculate the grid
                //calculate where the device will lie on the grid
                int device_back = (int)Math.Floor((receiver.Basepoint.Y - gridPoints[0, 0].Location.Y) / GridResolution);
                int device_down = (int)Math.Floor((receiver.Basepoint.X - gridPoints[0, 0].Location.X) / GridResolution);

                //we only want to recalc our current grid, calculating a new grid is expensive and should 
                //only be done internally when other parts of the model are changed 
                if (device_back < 1 || device_down < 1 || device_back >= gridPoints.GetLength(1) - 2 || device_down >= gridPoints.GetLength(0) - 2)
                {
                    //the project has changed, let the outer classes handle recalcs
                    RaiseCalculationsDirty();
                    // A return of 0 dB here means the receiver lies outside the grid, not that
                    // there is no loss. Callers comparing against cutoffs would treat it as
                    // strong.
                    return 0;
                }

                Parallel.ForEach(new[]
                {
                    //the points around the device, ordered counter clockwise
                    gridPoints[device_down - 1, device_back - 1],  //Top Left
                    gridPoints[device_down - 1, device_back],
                    gridPoints[device_down - 1, device_back + 1],
                    gridPoints[device_down - 1, device_back + 2],
                    gridPoints[device_down, device_back + 2],
                    gridPoints[device_down + 1, device_back + 2],
                    gridPoints[device_down + 1 + 1, device_back + 2],
                    gridPoints[device_down + 1 + 1, device_back + 1],
                    gridPoints[device_down + 1 + 1, device_back],
                    gridPoints[device_down + 1 + 1, device_back - 1],
                    gridPoints[device_down + 1, device_back - 1],
                    gridPoints[device_down, device_back - 1]
                }, point =>
                {
                    //grid to device, only includes losses from end device to first grid point hit on which related to the BASIC LOS from the radio to the device
                    //radio to grid calcs are already calculated
                    //so instead of recalculating the same obstruction/ diffraction losses from radio to grid
                    //we just add on whichever ones are remaining.
                    //OBS


                    if (!Device2GridResults[sender].ContainsKey(point))
                    {
                        return;
                    }


                    var (obs, dist, prevPoint) = Device2GridResults[sender][point];
                    if (obs > Device2DeviceResults[sender][receiver])
                    {
                        return;
                    }

                    Vector3 prevLocation = prevPoint?.Location ?? sender.Basepoint;

                    double calc = obs + CalculateObstructionLosses(point.Location, receiver.Basepoint);
                    //DIFFRACTION
                    calc += CalculateDiffractionLoss(prevLocation, point.Location, receiver.Basepoint);
                    //FS
                    calc += CalculateAdditionalDistanceLoss(point.Location, receiver.Basepoint, dist);
                    if (calc < Device2DeviceResults[sender][receiver])
                    {
                        Device2DeviceResults[sender].AddOrUpdate(receiver, calc, (k, old) => Math.Min(old, calc));
                    }
                });
            }

            // Without Device2GridResults for the sender, this is only the direct line-of-sight
            // loss.
            return Device2DeviceResults[sender][receiver];
        }


        //not to be called except the first time results need to be organized,
        //should be all done via class logic or explicit setup calls
        public void CompileAllRepeatedRadio2DeviceResults()
        {
            Parallel.ForEach(EndDevices, endDevice =>
            {
                // Each device's repeated results are rebuilt from scratch, so results for radios
                // that no longer exist are not kept.
                RepeatedRadio2DeviceResults[endDevice] = new ConcurrentDictionary<ProductInsert, double>();

                //radio to dev
                Parallel.ForEach(Radios, radio =>
                {
                    GetFinalRepeatedSignalRadio2Device(endDevice, radio);
                });
            });
        }

        private void UpdateRepeatedRadio2SelectDevicesResults(List<ProductInsert> devices, ProductInsert radio)
        {
            Parallel.ForEach(devices, endDevice =>
            {
                //radio to dev
                GetFinalRepeatedSignalRadio2Device(endDevice, radio);
            });
        }

        /// <summary>
        /// If the device2device results already exist, the quickest thing is just to check if the 'list' was 
        /// taken apart in terms of the repeaters involved, that way we can retalculate without producing a >1000 value
        /// Rad2Dev should already be calculated, so we just compare its value with the first repeater element
        /// for those that do not exist, we just find the dev2dev result
        ///
        ///results are used with the radio and a given device to determine the strength of a repeated signal to that device,
        ///should never be called without being for the sole purpose of edit or re-calc override. IE, just calls RepeatedRadio2DeviceResults[device]][radio] 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="radio"></param>
        private double GetFinalRepeatedSignalRadio2Device(ProductInsert device, ProductInsert radio)
        {
            if (!RepeatedRadio2DeviceResults.ContainsKey(device))
            {
                RepeatedRadio2DeviceResults[device] = new ConcurrentDictionary<ProductInsert, double>();
            }

            //don't calculate results unless there exists both a repeater path and a dev2dev result for the last repeater
            if (RepeaterPaths.ContainsKey(radio) &&
                RepeaterPaths[radio].ContainsKey(device) &&    //this radio has a repeater path for this device
                Device2DeviceResults.ContainsKey(RepeaterPaths[radio][device].Last()))    //....and we calculated dev to dev results for the path
                {

                //if any repeater in the path is no longer connected to the radio,
                //we fall back to the radio only signal
                foreach (var repeater in RepeaterPaths[radio][device])
                {
                    // A single disconnected repeater invalidates the whole path, and the direct
                    // radio result is used instead.
                    if (!ConnectedProductsLookup[radio.ID].Contains(repeater))
                    {
                        //replace the signal with the radio only signal
                        RepeatedRadio2DeviceResults[device][radio] = Radio2DeviceResults[device][radio];
                        return RepeatedRadio2DeviceResults[device][radio];
                    }
                }

                //unwind the paths, take the last known values calculated
                RepeatedRadio2DeviceResults[device][radio] = Device2DeviceResults[RepeaterPaths[radio][device].Last()][device];
            }
            else if (Radio2DeviceResults.ContainsKey(device) &&
                     Radio2DeviceResults[device].ContainsKey(radio)) //just take the rad2dev results
            {
                RepeatedRadio2DeviceResults[device][radio] = Radio2DeviceResults[device][radio];
            }
            else //else set to 1000, don't considerr it
            {
                // 1000 dB marks the pair as unreachable, matching the value used for out-of-range
                // radios.
                RepeatedRadio2DeviceResults[device][radio] = 1000.0;
            }

            return RepeatedRadio2DeviceResults[device][radio];
        }

        #endregion
    }
}
