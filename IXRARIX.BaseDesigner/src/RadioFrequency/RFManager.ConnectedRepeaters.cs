/*
 * For one radio, tries to reach each device listed in BadAssignedDevices through a repeater,
 * testing a device against up to four kinds of candidate in order: existing repeaters, potential
 * primary repeaters under a direct-loss estimate, the same candidates under the full
 * device-to-device calculation, and finally secondary repeaters. A device joins the path of the
 * lowest-loss candidate in range when that loss is below StrongSignalCutoff. A newly chosen
 * candidate moves from its candidate pool into RepeaterList, so later devices in the same call
 * find it in the first stage. All losses are kept in the shared Device2DeviceResults map, keyed
 * device first, then peer, and written from Parallel.ForEach bodies. Devices that no stage
 * connects end up in FailedDevices.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    public partial class RFManager
    {
        #region Device2Device

        public void CalculateConnectedRepeaters(ProductInsert radio)
        {
            var newBadAssignedDevices = new List<ProductInsert>();
            var repeatersConnected = new List<ProductInsert>();

            var maxRepeaterDistance = GetRadioRange(radio) * 0.75;
            var minRepeaterDistance = GetRadioRange(radio) * 0.5;

            foreach (var badDevice in BadAssignedDevices[radio])
            {
                // Devices farther than 2.5 times the radio range are failed outright and advance
                // progress by 1 rather than by the radio count.
                if (Vector3.Distance(radio.Basepoint, badDevice.Basepoint) > minRepeaterDistance * 5)
                {
                    FailedDevices[radio].Add(badDevice);
                    IncrementProgress(1);
                    continue;
                }

                // The inner map must exist before the parallel bodies below write into it.
                if (!Device2DeviceResults.ContainsKey(badDevice))
                {
                    Device2DeviceResults[badDevice] = new ConcurrentDictionary<ProductInsert, double>();
                }

                if (RepeaterList[radio].Count != 0)
                {
                    Parallel.ForEach(RepeaterList[radio], repeater =>
                    {
                        if (Vector3.Distance(badDevice.Basepoint, repeater.Basepoint) <= maxRepeaterDistance)
                        {
                            CalculateResultsDevice2Device(repeater, badDevice);
                            Device2DeviceResults[badDevice][repeater] = Device2DeviceResults[repeater][badDevice];
                        }
                    });

                    // Sorting ascending puts the lowest loss first, and only that one is tested
                    // against the cut-off.
                    var test = Device2DeviceResults[badDevice].Where(x => RepeaterList[radio].Contains(x.Key)).OrderBy(x => x.Value);
                    if (test.Count() > 0)
                    {
                        if (test.First().Value < StrongSignalCutoff)
                        {
                            AddRepeaterPath(radio, badDevice, test.First().Key);
                            repeatersConnected.Add(badDevice);
                            IncrementProgress(Radios.Count());
                            continue;
                        }
                    }
                }

                Parallel.ForEach(PotentialPrimaryRepeaters[radio], potentialRepeater =>
                    {
                        if (!Device2DeviceResults.ContainsKey(potentialRepeater))
                        {
                            Device2DeviceResults[potentialRepeater] = new ConcurrentDictionary<ProductInsert, double>();
                        }

                        if (Vector3.Distance(potentialRepeater.Basepoint, badDevice.Basepoint) <= maxRepeaterDistance)
                        {
                            Device2DeviceResults[badDevice][potentialRepeater] = CalculateDirectLossBetweenTwoPoints(badDevice.Basepoint, potentialRepeater.Basepoint);
                        }
                    }
                );

                var devices = Device2DeviceResults[badDevice].Where(x => PotentialPrimaryRepeaters[radio].Contains(x.Key)).OrderBy(x => x.Value);

                if (devices.Count() > 0)
                {
                    if (devices.First().Value < StrongSignalCutoff)
                    {
                        AddRepeaterPath(radio, badDevice, devices.First().Key);
                        repeatersConnected.Add(badDevice);
                        // Promotion order: compute the new repeater's grid signal, list it as a
                        // repeater, mirror the loss, then remove it from the pool so it is not
                        // offered again as a new candidate.
                        CalculateSignalFromDeviceToGrid(devices.First().Key, minRepeaterDistance);
                        RepeaterList[radio].Add(devices.First().Key);
                        Device2DeviceResults[devices.First().Key][badDevice] = devices.First().Value;
                        PotentialPrimaryRepeaters[radio].Remove(devices.First().Key);
                        IncrementProgress(Radios.Count());
                        continue;
                    }
                }

                // Reached only when both earlier stages failed for this device.
                CalculateSignalFromDeviceToGrid(badDevice, minRepeaterDistance);

                Parallel.ForEach(PotentialPrimaryRepeaters[radio], potentialRepeater =>
                    {
                        if (!Device2DeviceResults.ContainsKey(potentialRepeater))
                        {
                            Device2DeviceResults[potentialRepeater] = new ConcurrentDictionary<ProductInsert, double>();
                        }

                        if (Vector3.Distance(potentialRepeater.Basepoint, badDevice.Basepoint) <= maxRepeaterDistance)
                        {
                            CalculateResultsDevice2Device(badDevice, potentialRepeater);
                        }
                    }
                );
                devices = Device2DeviceResults[badDevice].Where(x => PotentialPrimaryRepeaters[radio].Contains(x.Key)).OrderBy(x => x.Value);
                if (devices.Count() > 0)
                {
                    if (devices.First().Value < StrongSignalCutoff)
                    {
                        AddRepeaterPath(radio, badDevice, devices.First().Key);
                        repeatersConnected.Add(badDevice);
                        CalculateSignalFromDeviceToGrid(devices.First().Key, minRepeaterDistance);
                        RepeaterList[radio].Add(devices.First().Key);
                        Device2DeviceResults[devices.First().Key][badDevice] = devices.First().Value;
                        PotentialPrimaryRepeaters[radio].Remove(devices.First().Key);
                        IncrementProgress(Radios.Count());
                        continue;
                    }
                }
                // Deferred to the secondary stage, which runs only after every device has had its
                // primary chance.
                newBadAssignedDevices.Add(badDevice);
            }
            if (cancellationToken.IsCancellationRequested)
                cancellationToken.ThrowIfCancellationRequested();

            // The secondary pool is rebuilt only when absent or empty. It holds devices connected
            // during this call that are also repeater-capable.
            if (!PotentialSecondaryRepeaters.ContainsKey(radio) || PotentialSecondaryRepeaters[radio].Count == 0)
            {
                PotentialSecondaryRepeaters[radio] = repeatersConnected.Where(x => RepeaterCapableDevices.Contains(x)).ToList();
            }
            foreach (var badDevice in newBadAssignedDevices)
            {
                Parallel.ForEach(PotentialSecondaryRepeaters[radio], potentialRepeater =>
                        {
                            if (Vector3.Distance(potentialRepeater.Basepoint, badDevice.Basepoint) <= maxRepeaterDistance)
                            {
                                CalculateResultsDevice2Device(badDevice, potentialRepeater);
                            }
                        }
                        );

                // Only candidates within range received a result in the loop above, so
                // out-of-range candidates never appear here.
                var devices = Device2DeviceResults[badDevice].Where(x => PotentialSecondaryRepeaters[radio].Contains(x.Key)).OrderBy(x => x.Value);

                if (devices.Count() > 0 )
                {
                    if (devices.First().Value < StrongSignalCutoff)
                    {
                        AddRepeaterPath(radio, badDevice, devices.First().Key);
                        CalculateSignalFromDeviceToGrid(devices.First().Key, minRepeaterDistance);
                        RepeaterList[radio].Add(devices.First().Key);
                        Device2DeviceResults[devices.First().Key][badDevice] = devices.First().Value;
                        // Unlike the primary stage, a device connected here is not added to
                        // repeatersConnected, so it cannot seed a secondary pool.
                        PotentialSecondaryRepeaters[radio].Remove(devices.First().Key);
                        IncrementProgress(Radios.Count());
                        continue;
                    }
                }
                FailedDevices[radio].Add(badDevice);
                IncrementProgress(1);
            }
            // Cancellation is checked only between phases. Paths, repeaters and failures recorded
            // before the throw stay in place.
            if (cancellationToken.IsCancellationRequested)
                cancellationToken.ThrowIfCancellationRequested();
        }

        #endregion
    }
}
