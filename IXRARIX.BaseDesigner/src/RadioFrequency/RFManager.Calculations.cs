/*
 * Computes radio signal losses for a designer: straight-line losses from radios (and from devices
 * used as repeaters) to a grid of points, diffraction passes that carry cheaper bent paths across
 * that grid, and the signal, room and repeater lookups built on those results. RunAllCalcs fixes
 * the order: load geometry and devices, build the grid, rebuild the neighbour loss table when a
 * full run is needed, do direct losses and passes for queued radios, compute device results, then
 * assignments and repeaters, and optionally device-to-device signals. DeviceUpdated and
 * RaiseCalculationsDirty fill the recalculation queues and the Dirty flag between runs.
 * CalculateInBackground runs the whole chain on a worker task and reports the outcome through
 * events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using Point = IXRARIX.BaseDesigner.Drawing.Point;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    using Project = IXRARIX.Project;
    public partial class RFManager
    {
        /// <summary>
        /// Ordered weakest to strongest, so a stronger signal compares greater.
        /// </summary>
        public enum SignalStrength { None, Weak, Strong }

        /// <summary>
        /// The parts of a path's loss: free space over the whole distance, spreading through the
        /// rooms and zones crossed, and each wall crossed (at its crossing point).
        /// </summary>
        public enum LossType { FreeSpace, Spreading, Obstruction }

        public delegate void RunCalcs();
        public event RunCalcs StartCalcs;
        /// <summary>
        /// CalculationsDirty also fires when a background run faults or is cancelled;
        /// CalculationsFinished fires only after a background run completes normally.
        /// </summary>
        public event Action CalculationsDirty;
        public event Action CalculationsFinished;
        /// <summary>
        /// Receives the non-null inserts gathered in EntsToRefresh, as one array per raise.
        /// </summary>
        public event EventHandler<Entity[]> RefreshEntities;

        /// <summary>
        /// Set when something marks the results dirty while a run is going. RunAllCalcs copies it
        /// into Dirty at the end, so a change made mid-run still forces a full recalculation next
        /// time.
        /// </summary>
        bool dirtyDuringCalcs;

        #region Events and progress

        public void RaiseRunCalcs() => StartCalcs?.Invoke();

        /// <summary>
        /// The results no longer match the drawing; the next run recalculates everything.
        /// </summary>
        public void RaiseCalculationsDirty()
        {
            // Dirty is set in every case. During a run the extra flag is needed too, because
            // RunAllCalcs overwrites Dirty with dirtyDuringCalcs when it finishes.
            Dirty = true;
            if (calcsRunning)
                dirtyDuringCalcs = true;
            CalculationsDirty?.Invoke();
        }

        public void RaiseCalculationsFinished() => CalculationsFinished?.Invoke();

        private void RaiseRefreshEntities()
        {
            // The set is copied, nulls are dropped and it is emptied before the event fires, so
            // each queued entity is reported once. Nothing is raised when no non-null entity is
            // left.
            Entity[] ents = EntsToRefresh.Where(e => e != null).ToArray();
            EntsToRefresh.Clear();
            if (ents.Length > 0)
                RefreshEntities?.Invoke(this, ents);
        }

        /// <summary>
        /// Stores the step name and maximum so IncrementProgress can report against them. The
        /// reported value is capped at max, so 12 of 10 shows as 10 of 10.
        /// </summary>
        private void SetAllProgress(int current, int max, string step)
        {
            currentStep = step;
            maxProgress = max;
            currentProgress = current;
            SetProgress?.Invoke(Math.Min(current, max), max, step);
        }

        private void IncrementProgress(int amount = 1)
        {
            // Interlocked because this is called from Parallel.For and Parallel.ForEach bodies.
            // The add returns the new total, which is then capped at maxProgress in the same way
            // as in SetAllProgress.
            int current = Interlocked.Add(ref currentProgress, amount);
            SetProgress?.Invoke(Math.Min(current, maxProgress), maxProgress, currentStep);
        }

        /// <summary>
        /// Moved or changed air devices: their results are dropped and they are queued for the
        /// next run. While a run is going, the whole result is marked dirty instead.
        /// </summary>
        public void DeviceUpdated(object sender, List<ProductInsert> inserts)
        {
            // A null or empty list changes nothing and raises no refresh.
            if (inserts == null || inserts.Count == 0)
                return;
            // While a run is reading the queues, nothing is queued. The whole result is marked
            // dirty instead, so the next run takes the full-recalculation branch.
            if (calcsRunning)
            {
                RaiseCalculationsDirty();
                return;
            }
            foreach (ProductInsert insert in inserts)
            {
                // A radio's grid table is dropped and the radio is requeued. Any other insert is
                // treated as an end device: its results are cleared and it is queued.
                if (Radios.Contains(insert))
                {
                    RadiosToRecalculate.Add(insert);
                    Radio2GridResults.TryRemove(insert, out _);
                }
                else
                {
                    ClearEndDeviceResults(insert);
                    DevicesToRecalculate.Add(insert);
                }
                EntsToRefresh.Add(insert);
            }
            // Every insert in the list is refreshed, both radios and devices.
            RaiseRefreshEntities();
        }

        #endregion

        #region Runs

        private void CalculateInBackground()
        {
            if (calcsRunning)
                return;
            // Each run gets a fresh token source. The cancellationToken field is what RunAllCalcs
            // and CalculateSignalFromDeviceToGrid check between steps.
            tokenSource = new CancellationTokenSource();
            cancellationToken = tokenSource.Token;
            // When a synchronization context is current at the call (for example, the UI thread),
            // the continuation and its event handlers run on it; otherwise they run on the thread
            // pool.
            TaskScheduler scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
            Task.Run(() => CalculateAllRFLosses(), cancellationToken).ContinueWith(t =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    // Reading Exception observes the fault, so it is not reported as an unobserved
                    // task exception. A failed or cancelled run leaves the results marked dirty.
                    _ = t.Exception;
                    RaiseCalculationsDirty();
                }
                else
                {
                    RaiseCalculationsFinished();
                }
            }, scheduler);
        }

        /// <summary>
        /// Radio signals to every device, room assignments and repeaters. Only what is queued is
        /// recalculated unless the geometry changed.
        /// </summary>
        public void CalculateAllRFLosses() => RunAllCalcs(false);

        /// <summary>
        /// As CalculateAllRFLosses, then the signal between every pair of devices.
        /// </summary>
        public void CalculateAllRFLossesDeviceToDevice() => RunAllCalcs(true);

        /// <summary>
        /// Shared by both public entry points. deviceToDevice adds the final pairwise device loop.
        /// The finally block resets calcsRunning even when cancellation throws
        /// OperationCanceledException out of this method.
        /// </summary>
        private void RunAllCalcs(bool deviceToDevice)
        {
            CalcTimer = Stopwatch.StartNew();
            calcsRunning = true;
            dirtyDuringCalcs = false;
            try
            {
                // Progress starts at 0 of 1 because the loading steps report no increments of
                // their own.
                SetAllProgress(0, 1, "Loading Geometry");
                LoadGeometry();
                LoadDevices();
                GenerateGridPoints();
                cancellationToken.ThrowIfCancellationRequested();

                // A full run happens when the results are dirty or the neighbour table is empty,
                // as on the first run. Everything is cleared, the queues are trimmed to the
                // current radios and devices, and the neighbour losses are rebuilt. That progress
                // maximum is the grid's first dimension, matching one increment per column.
                if (Dirty || DiffractionGridObstructionLosses.Count == 0)
                {
                    ClearRFCalcs();
                    RadiosToRecalculate.IntersectWith(Radios);
                    DevicesToRecalculate.IntersectWith(EndDevices);
                    SetAllProgress(0, gridPoints.GetLength(0), "Calculating Obstructions");
                    CalculateGridObstructionLosses();
                }
                else
                {
                    // Incremental run: radios without a grid table and devices without direct
                    // results are added to the queues, and each radio gets an empty repeater-path
                    // table if it has none.
                    foreach (ProductInsert radio in Radios.Where(r => !Radio2GridResults.ContainsKey(r)))
                        RadiosToRecalculate.Add(radio);
                    foreach (ProductInsert device in EndDevices.Where(d => !Radio2DeviceResults.ContainsKey(d)))
                        DevicesToRecalculate.Add(device);
                    DevicesToRecalculate.IntersectWith(EndDevices);
                    foreach (ProductInsert radio in Radios)
                        RepeaterPaths.TryAdd(radio, new ConcurrentDictionary<ProductInsert, List<ProductInsert>>());
                }
                cancellationToken.ThrowIfCancellationRequested();

                // Progress estimate: each queued radio counts for its direct step, every possible
                // pass and two more, and each queued device counts once. For example, 3 radios,
                // MaxDiffractionPasses 5 and 4 devices give 3*7+4 = 25.
                SetAllProgress(0, RadiosToRecalculate.Count * (MaxDiffractionPasses + 2) + DevicesToRecalculate.Count, "Calculating Radio Signals");
                CalculateDirectLossesRadiosToGridPoints();
                // The loop ends early as soon as a pass improves no grid result, so
                // MaxDiffractionPasses is only an upper bound.
                for (int pass = 0; pass < MaxDiffractionPasses && CalculateDiffractionPassRadios(); pass++)
                {
                    IncrementProgress(RadiosToRecalculate.Count);
                    cancellationToken.ThrowIfCancellationRequested();
                }
                CalculateResultsAllRadios2AllDevices();
                // Per-device recalculation against all radios happens only when fewer radios were
                // recalculated than exist.
                if (RadiosToRecalculate.Count < Radios.Count)
                {
                    foreach (ProductInsert device in DevicesToRecalculate.ToList())
                    {
                        RecalculateResultsAllRadios2Device(device);
                        IncrementProgress();
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }

                PopulateAllAssignments();
                // Repeater progress counts, per radio, each badly assigned device once for every
                // radio plus each badly unassigned device once. For example, 2 radios with 3 and 1
                // bad assigned and 0 and 2 unassigned give 3*2+0 + 1*2+2 = 10.
                int steps = Radios.Sum(r => BadAssignedDevices[r].Count * Radios.Count + BadUnassignedDevices[r].Count);
                SetAllProgress(0, steps, "Calculating Repeaters");
                CalculateRepeaters();
                CompileAllRepeatedRadio2DeviceResults();

                if (deviceToDevice)
                {
                    SetAllProgress(0, EndDevices.Count, "Calculating Device Signals");
                    foreach (ProductInsert sender in EndDevices)
                    {
                        // Each end device gets its own grid table limited to GetRadioRange applied
                        // to that device. The table is kept if one already exists, for example
                        // from the repeater search.
                        CalculateSignalFromDeviceToGrid(sender, GetRadioRange(sender));
                        foreach (ProductInsert receiver in EndDevices.Where(d => d != sender))
                            CalculateResultsDevice2Device(sender, receiver);
                        IncrementProgress();
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                }

                // The queues are emptied only after a run gets this far, so a cancelled run leaves
                // them for the next one.
                RadiosToRecalculate.Clear();
                DevicesToRecalculate.Clear();
                // Clears Dirty unless something marked the results dirty during this run.
                Dirty = dirtyDuringCalcs;
            }
            finally
            {
                calcsRunning = false;
                CalcTimer.Stop();
            }
        }

        #endregion

        #region Grid calculations

        /// <summary>
        /// Loss between each grid point and its eight neighbours.
        /// </summary>
        public void CalculateGridObstructionLosses()
        {
            // The table is cleared first and then rebuilt column by column in parallel. An inner
            // point gets eight neighbours, an edge point five and a corner point three. Each pair
            // is computed twice, once from each side.
            DiffractionGridObstructionLosses.Clear();
            int nx = gridPoints.GetLength(0), ny = gridPoints.GetLength(1);
            Parallel.For(0, nx, i =>
            {
                for (int j = 0; j < ny; j++)
                {
                    Point center = gridPoints[i, j];
                    var losses = new ConcurrentDictionary<Point, double>();
                    for (int di = -1; di <= 1; di++)
                        for (int dj = -1; dj <= 1; dj++)
                        {
                            int x = i + di, y = j + dj;
                            // Skips the point itself and neighbours that fall outside the grid.
                            if ((di == 0 && dj == 0) || x < 0 || y < 0 || x >= nx || y >= ny)
                                continue;
                            losses[gridPoints[x, y]] = CalculateObstructionLosses(center.Location, gridPoints[x, y].Location);
                        }
                    DiffractionGridObstructionLosses[center] = losses;
                }
                // One increment per column, matching the maximum set in RunAllCalcs.
                IncrementProgress();
            });
        }

        /// <summary>
        /// Straight-line loss from each queued radio to the grid points within 1.5 times its range.
        /// </summary>
        public void CalculateDirectLossesRadiosToGridPoints()
        {
            // Works on a snapshot of the queue. Each radio writes only its own key, and points
            // beyond 1.5 times its range are left out of its table.
            Parallel.ForEach(RadiosToRecalculate.ToList(), radio =>
            {
                Radio2GridResults[radio] = DirectLossesToGrid(radio.Basepoint, GetRadioRange(radio) * 1.5);
                IncrementProgress();
            });
        }

        /// <summary>
        /// Every grid point within maxDistance (3D distance) of from gets its straight-line loss.
        /// The FSPL slot holds the distance travelled, and the previous point is null, meaning the
        /// path came straight from the source.
        /// </summary>
        private ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)> DirectLossesToGrid(Vector3 from, double maxDistance)
        {
            var results = new ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)>();
            foreach (Point point in gridPoints)
            {
                double distance = Vector3.Distance(from, point.Location);
                if (distance <= maxDistance)
                    results[point] = (CalculateDirectLossBetweenTwoPoints(from, point.Location), distance, null);
            }
            return results;
        }

        /// <summary>
        /// One diffraction pass for every queued radio; true when any grid result improved.
        /// </summary>
        public bool CalculateDiffractionPassRadios()
        {
            // Radios without a grid table are skipped. Every radio still gets its pass even after
            // an earlier one reported a change.
            bool changed = false;
            foreach (ProductInsert radio in RadiosToRecalculate.ToList())
            {
                if (Radio2GridResults.ContainsKey(radio) && DiffractionPass(Radio2GridResults, radio))
                    changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Spreads the source's grid results one step to neighbouring points where going round
        /// (obstruction, bend and extra distance) beats what they have.
        /// </summary>
        private bool DiffractionPass(ConcurrentDictionary<ProductInsert, ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)>> table, ProductInsert source)
        {
            // Reads from the current table and writes into a copy, so one pass spreads results
            // exactly one grid step. The copy replaces the table at the end.
            bool changed = false;
            var current = table[source];
            var newResults = new ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)>(current);
            Parallel.ForEach(current.Keys, centerpoint =>
            {
                var (dbLoss, distance, prevPoint) = current[centerpoint];
                // Only points whose loss is at or below WeakSignalCutoff, and that have neighbour
                // entries, spread any further.
                if (dbLoss > WeakSignalCutoff || !DiffractionGridObstructionLosses.TryGetValue(centerpoint, out var neighbours))
                    return;
                // The bend is measured from the point this result came from, or from the source
                // itself for a straight-line result.
                Vector3 prevLocation = prevPoint != null ? prevPoint.Location : source.Basepoint;
                foreach (var neighbour in neighbours)
                {
                    Point surroundingPoint = neighbour.Key;
                    // A neighbour whose current loss is already below the centre's loss is left
                    // alone.
                    if (current.TryGetValue(surroundingPoint, out var existing) && dbLoss > existing.totalLoss)
                        continue;
                    // New loss: the centre's loss, plus the obstruction between centre and
                    // neighbour, plus the bend at the centre, plus the cost of the extra distance
                    // given the distance already travelled.
                    double newDbLoss = dbLoss + neighbour.Value
                        + CalculateDiffractionLoss(prevLocation, centerpoint.Location, surroundingPoint.Location)
                        + CalculateAdditionalDistanceLoss(centerpoint.Location, surroundingPoint.Location, distance);
                    // The candidate records the longer travelled distance and the centre as its
                    // previous point, which the next pass uses for its bend angle.
                    var candidate = (newDbLoss, distance + Vector3.Distance(centerpoint.Location, surroundingPoint.Location), centerpoint);
                    bool improved = false;
                    // Adds the candidate where the neighbour had no result (it was out of direct
                    // range), or replaces the old result only when the new loss is lower. changed
                    // is only ever set to true here.
                    newResults.AddOrUpdate(surroundingPoint, p => { improved = true; return candidate; },
                        (p, old) => { if (newDbLoss < old.totalLoss) { improved = true; return candidate; } return old; });
                    if (improved)
                        changed = true;
                }
            });
            table[source] = newResults;
            return changed;
        }

        /// <summary>
        /// Grid results for a device used as a repeater: straight-line losses within maxDistance,
        /// then diffraction passes. Kept until the device's results are cleared.
        /// </summary>
        private void CalculateSignalFromDeviceToGrid(ProductInsert device, double maxDistance)
        {
            // Does nothing for a null device, a missing grid, or a device whose table already
            // exists. The table is kept until the device's results are cleared, so the first
            // caller's maxDistance sticks.
            if (device == null || gridPoints == null || Device2GridResults.ContainsKey(device))
                return;
            Device2GridResults[device] = DirectLossesToGrid(device.Basepoint, maxDistance);
            // Without a neighbour table only straight-line results are kept.
            if (DiffractionGridObstructionLosses.Count == 0)
                return;
            for (int pass = 0; pass < MaxDiffractionPasses && CalculateDiffractionPassDevice(device); pass++)
            {
                if (cancellationToken.IsCancellationRequested)
                    cancellationToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// The twelve grid points ringing the 2x2 cell block around a location (as the result
        /// calculations use), or none when the location is too near the grid's edge.
        /// </summary>
        private Point[] GetRingPoints(Vector3 location)
        {
            if (gridPoints == null)
                return new Point[0];
            // back indexes the grid's second dimension along Y, and down indexes the first
            // dimension along X. Together they give the grid cell holding the location.
            int back = (int)Math.Floor((location.Y - gridPoints[0, 0].Location.Y) / GridResolution);
            int down = (int)Math.Floor((location.X - gridPoints[0, 0].Location.X) / GridResolution);
            // The ring needs one point before the cell and two after it in each direction. For
            // example, with origin (0,0), resolution 10 and location (25,37), down is 2 and back
            // is 3, so the ring uses X indices 1 to 4 and Y indices 2 to 5.
            if (back < 1 || down < 1 || back >= gridPoints.GetLength(1) - 2 || down >= gridPoints.GetLength(0) - 2)
                return new Point[0];
            return new[]
            {
                gridPoints[down - 1, back - 1], gridPoints[down - 1, back], gridPoints[down - 1, back + 1], gridPoints[down - 1, back + 2],
                gridPoints[down, back + 2], gridPoints[down + 1, back + 2], gridPoints[down + 2, back + 2], gridPoints[down + 2, back + 1],
                gridPoints[down + 2, back], gridPoints[down + 2, back - 1], gridPoints[down + 1, back - 1], gridPoints[down, back - 1]
            };
        }

        /// <summary>
        /// The grid point whose path gives the radio's best signal at the device, or the radio
        /// itself when the straight path is best.
        /// </summary>
        public Entity FindDiffractionPointForRadioToDevice(ProductInsert radio, ProductInsert device)
        {
            // Falls back to the radio when either argument is null or the radio has no grid table.
            if (radio == null || device == null || !Radio2GridResults.TryGetValue(radio, out var grid))
                return radio;
            // The straight path is the starting best, so a ring point wins only by giving a
            // strictly lower loss.
            double best = CalculateDirectLossBetweenTwoPoints(radio.Basepoint, device.Basepoint);
            Entity bestPoint = radio;
            foreach (Point point in GetRingPoints(device.Basepoint))
            {
                if (!grid.TryGetValue(point, out var result))
                    continue;
                Vector3 prevLocation = result.p?.Location ?? radio.Basepoint;
                // A path through a ring point costs that point's grid loss, plus the obstruction
                // from the point to the device, plus the bend there, plus the extra-distance cost
                // using the distance stored in the FSPL slot.
                double calc = result.totalLoss + CalculateObstructionLosses(point.Location, device.Basepoint)
                    + CalculateDiffractionLoss(prevLocation, point.Location, device.Basepoint)
                    + CalculateAdditionalDistanceLoss(point.Location, device.Basepoint, result.FSPL);
                if (calc < best)
                {
                    best = calc;
                    bestPoint = point;
                }
            }
            return bestPoint;
        }

        /// <summary>
        /// Straight-line losses from every radio to every device (no grid).
        /// </summary>
        public void CalculateDirectLossesRadiosToDevicesDebug()
        {
            // Devices beyond 1.5 times a radio's range get 1000, the same value GetLoss returns
            // when no result is known.
            foreach (ProductInsert device in EndDevices)
            {
                var results = Radio2DeviceResults.GetOrAdd(device, d => new ConcurrentDictionary<ProductInsert, double>());
                foreach (ProductInsert radio in Radios)
                {
                    results[radio] = Vector3.Distance(radio.Basepoint, device.Basepoint) > GetRadioRange(radio) * 1.5
                        ? 1000.0
                        : CalculateDirectLossBetweenTwoPoints(radio.Basepoint, device.Basepoint);
                }
            }
        }

        #endregion

        #region Path losses

        /// <summary>
        /// Free-space loss over the distance plus what the walls, rooms and zones crossed take.
        /// </summary>
        public double CalculateDirectLossBetweenTwoPoints(Vector3 start, Vector3 end)
        {
            double distance = Vector3.Distance(start, end);
            // Coincident points lose nothing, which also keeps the free-space loss from being
            // computed for a zero distance.
            if (distance < 1e-9)
                return 0;
            return CalculateFreeSpaceLoss(distance) + CalculateObstructionLosses(start, end);
        }

        /// <summary>
        /// Loss where a path bends at center: DiffLossCoeff per half turn of the bend plus
        /// DiffLossConst; a straight path loses nothing.
        /// </summary>
        private double CalculateDiffractionLoss(Vector3 previous, Vector3 center, Vector3 next)
        {
            // Only X and Y are used. The angle is between the incoming and outgoing directions: 0
            // for straight on, PI for a full reversal. A right-angle turn costs DiffLossCoeff/2 +
            // DiffLossConst.
            double ax = center.X - previous.X, ay = center.Y - previous.Y;
            double bx = next.X - center.X, by = next.Y - center.Y;
            double la = Math.Sqrt(ax * ax + ay * ay), lb = Math.Sqrt(bx * bx + by * by);
            if (la < 1e-9 || lb < 1e-9)
                return 0;
            // The cosine is clamped to [-1, 1] so rounding cannot push Acos out of its domain.
            double angle = Math.Acos(Math.Max(-1, Math.Min(1, (ax * bx + ay * by) / (la * lb))));
            if (angle < 1e-6)
                return 0;
            return DiffLossCoeff * angle / Math.PI + DiffLossConst;
        }

        /// <summary>
        /// Everything a straight path from start to end crosses, ordered along it. Magnitude is
        /// the fraction of the path. It starts with an entering hit at 0 for each room and zone
        /// holding the start and ends with a closing hit at 1; wall angles are measured from the
        /// wall's inward normal (walls run clockwise), so above PI/2 means leaving.
        /// </summary>
        private RFHit[] FindHits(Vector3 start, Vector3 end)
        {
            // Rooms and zones that contain the start get entering hits at 0, so the spreading loss
            // counts from the start point.
            var hits = new List<RFHit>();
            foreach (RFRoom room in rfRooms.Values)
                if (GeometryUtilities.IsPointInPolygon(room.Vertices, start))
                    hits.Add(new RFHit(null, room, 0, 0));
            foreach (RFZone zone in rfZones.Values)
                if (GeometryUtilities.IsPointInPolygon(zone.Vertices, start))
                    hits.Add(new RFHit(null, zone, 0, 0));

            double dx = end.X - start.X, dy = end.Y - start.Y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (length > 1e-9)
            {
                foreach (RFWall wall in rfWalls.Values)
                {
                    double ex = wall.End.X - wall.Start.X, ey = wall.End.Y - wall.Start.Y;
                    // denom is the 2D cross product of the path and the wall. A wall that is too
                    // short, or that is parallel to the path within a tolerance scaled by both
                    // lengths, is skipped.
                    double denom = dx * ey - dy * ex;
                    double wallLength = Math.Sqrt(ex * ex + ey * ey);
                    if (wallLength < 1e-9 || Math.Abs(denom) < 1e-12 * length * wallLength)
                        continue;
                    double sx = wall.Start.X - start.X, sy = wall.Start.Y - start.Y;
                    // t is the fraction along the path and u the fraction along the wall. Both
                    // must lie in [0, 1], endpoints included, for the segments to meet.
                    double t = (sx * ey - sy * ex) / denom;
                    double u = (sx * dy - sy * dx) / denom;
                    if (t < 0 || t > 1 || u < 0 || u > 1)
                        continue;
                    // denom divided by both lengths is the cosine between the path and (ey, -ex),
                    // the wall direction turned a quarter turn, so a head-on crossing gives 0.
                    double angle = Math.Acos(Math.Max(-1, Math.Min(1, denom / (length * wallLength))));
                    // A hit carries the wall's parent room or zone, or null when ParentID matches
                    // neither.
                    RFEntity area = rfRooms.TryGetValue(wall.ParentID, out RFRoom room) ? room
                        : rfZones.TryGetValue(wall.ParentID, out RFZone zone) ? (RFEntity)zone : null;
                    hits.Add(new RFHit(wall, area, t, angle));
                }
            }

            // Hits are sorted by fraction along the path, then the closing hit at 1 is appended
            // with no wall, no area and angle -1.
            var ordered = hits.OrderBy(h => h.Magnitude).ToList();
            ordered.Add(new RFHit(null, null, 1.0, -1));
            return ordered.ToArray();
        }

        /// <summary>
        /// Each part of the straight path's loss, for showing it.
        /// </summary>
        public List<(LossType type, Vector3 loc, double loss)> GetEachLossAlongPath(Vector3 start, Vector3 end)
        {
            // Free-space loss is reported at the start, each wall's obstruction at its crossing
            // point, and the spreading loss at the end.
            var losses = new List<(LossType type, Vector3 loc, double loss)>();
            double distance = Vector3.Distance(start, end);
            losses.Add((LossType.FreeSpace, start, distance < 1e-9 ? 0 : CalculateFreeSpaceLoss(distance)));
            RFHit[] hits = FindHits(start, end);
            // Stops before the closing hit and skips hits without a wall or with a parallel
            // Direction.
            for (int i = 0; i < hits.Length - 1; i++)
            {
                if (hits[i].Wall == null || hits[i].Direction == RFHit.HitDirection.parallel)
                    continue;
                // The crossing location is start + (end - start) * t. For example, t = 0.25 on a
                // path 40 long puts it 10 from the start.
                losses.Add((LossType.Obstruction, start + (end - start) * hits[i].Magnitude, hits[i].Wall.CalculateLoss(hits[i].Angle)));
            }
            losses.Add((LossType.Spreading, end, CalculateSpaceLosses(hits, distance)));
            return losses;
        }

        #endregion

        #region Radios, devices and rooms

        public ProductInsert GetRadio(int index) => index >= 0 && index < Radios.Count ? Radios[index] : null;

        public int GetRadioCount() => Radios.Count;

        /// <summary>
        /// The radio's range in drawing units: its "RadioRange" attribute in feet, else its
        /// product's radio radius, else 100 ft.
        /// </summary>
        private double GetRadioRange(ProductInsert radio)
        {
            // Attribute "RadioRange" in feet first; a value that fails to parse leaves 0. Then the
            // product's radio radius, then 100 ft. The chosen value is converted from feet to
            // drawing units.
            double range = 0;
            if (radio.Attributes != null && radio.Attributes.TryGetValue("RadioRange", out BlockAttribute attribute) && attribute != null)
                double.TryParse(attribute.Value, out range);
            if (range <= 0)
                range = Project.Project.Instance.ProductSchedule?.GetProduct(radio.ProductID)?.GetProperty<RadioProperties>()?.Radius ?? 0;
            if (range <= 0)
                range = 100;
            return Project.Project.Instance.Units.ConvertFeetTo(range, true);
        }

        /// <summary>
        /// The device's loss from the radio, through repeaters where it has a path; 1000 when
        /// none is known.
        /// </summary>
        private double GetLoss(ProductInsert device, ProductInsert radio)
        {
            // A result through repeaters takes precedence over the direct result. 1000 stands in
            // when neither is known.
            if (RepeatedRadio2DeviceResults.TryGetValue(device, out var repeated) && repeated.TryGetValue(radio, out double loss))
                return loss;
            if (Radio2DeviceResults.TryGetValue(device, out var direct) && direct.TryGetValue(radio, out loss))
                return loss;
            return 1000.0;
        }

        /// <summary>
        /// Lower loss means a stronger signal, and a loss exactly at a cutoff still counts as that
        /// level.
        /// </summary>
        private SignalStrength ToStrength(double loss) =>
            loss <= StrongSignalCutoff ? SignalStrength.Strong : loss <= WeakSignalCutoff ? SignalStrength.Weak : SignalStrength.None;

        public SignalStrength GetSignalStrengthToDevice(ProductInsert device, ProductInsert radio)
        {
            if (device == null || radio == null)
                return SignalStrength.None;
            return ToStrength(GetLoss(device, radio));
        }

        public ProductInsert GetBestRadioForDevice(ProductInsert device)
        {
            if (device == null)
                return null;
            // The lowest loss wins, with ties keeping the Radios order. Returns null when there
            // are no radios.
            return Radios.OrderBy(r => GetLoss(device, r)).FirstOrDefault();
        }

        private List<ProductInsert> GetRoomDevices(int roomID)
        {
            // Falls back to the entity manager of this designer's data in the current project when
            // EntMgr is null.
            var entMgr = EntMgr ?? Project.Project.Instance.DesignerData[ParentDesignerID].EntMgr;
            // Only end devices count toward a room.
            return entMgr.GetRoomProducts(roomID).Where(x => EndDevices.Contains(x)).ToList();
        }

        /// <summary>
        /// A room's signal is that of its weakest device; a room without devices gets none.
        /// </summary>
        public SignalStrength GetSignalStrengthToRoom(int roomID, ProductInsert radio)
        {
            if (radio == null)
                return SignalStrength.None;
            List<ProductInsert> devices = GetRoomDevices(roomID);
            if (devices.Count == 0)
                return SignalStrength.None;
            // SignalStrength orders None < Weak < Strong, so Min picks the weakest device.
            return devices.Min(d => GetSignalStrengthToDevice(d, radio));
        }

        /// <summary>
        /// Per radio, the summed loss to the room's devices.
        /// </summary>
        private Dictionary<ProductInsert, double> GetSumRadioSignalsToRoom(int roomID)
        {
            List<ProductInsert> devices = GetRoomDevices(roomID);
            // Devices with no known loss add 1000 each to a radio's sum.
            return Radios.ToDictionary(r => r, r => devices.Sum(d => GetLoss(d, r)));
        }

        /// <summary>
        /// The radios that reach the room, strongest first (then by summed loss); null for a
        /// room without devices.
        /// </summary>
        public List<ProductInsert> GetSortedPossibleRadiosForRoom(int roomID)
        {
            if (GetRoomDevices(roomID).Count == 0)
                return null;
            Dictionary<ProductInsert, double> sums = GetSumRadioSignalsToRoom(roomID);
            // Radios that reach no device of the room are dropped. The rest are ordered by
            // strength, strongest first, then by lowest summed loss.
            return Radios.Select(r => (radio: r, strength: GetSignalStrengthToRoom(roomID, r)))
                .Where(x => x.strength != SignalStrength.None)
                .OrderByDescending(x => x.strength).ThenBy(x => sums[x.radio])
                .Select(x => x.radio).ToList();
        }

        /// <summary>
        /// The most repeater hops any device of the room needs from the radio.
        /// </summary>
        private int GetHopCountToRoom(Room room, ProductInsert radio)
        {
            if (!RepeaterPaths.TryGetValue(radio, out var paths))
                return 0;
            // Hops are the length of a device's repeater path. Devices without a path, and rooms
            // without devices, count as 0.
            return GetRoomDevices(room.ID).Select(d => paths.TryGetValue(d, out var path) ? path.Count : 0).DefaultIfEmpty(0).Max();
        }

        private bool TryRoomToRadioPrimary(List<ProductInsert> devices, ProductInsert radio, List<ProductInsert> tempRepeaters)
        {
            // A radio with no candidate list passes null, which TryRoomToRadio treats as an empty
            // list.
            PotentialPrimaryRepeaters.TryGetValue(radio, out var candidates);
            return TryRoomToRadio(devices, radio, candidates, tempRepeaters);
        }

        private bool TryRoomToRadioSecondary(List<ProductInsert> devices, ProductInsert radio, List<ProductInsert> tempRepeaters)
        {
            PotentialSecondaryRepeaters.TryGetValue(radio, out var candidates);
            return TryRoomToRadio(devices, radio, candidates, tempRepeaters);
        }

        /// <summary>
        /// Finds each device a repeater (a candidate, a placed repeater or one taken earlier)
        /// within three quarters of the radio's range that gives it a strong signal. Repeaters
        /// newly taken go to tempRepeaters. True when every device got one.
        /// </summary>
        private bool TryRoomToRadio(List<ProductInsert> devices, ProductInsert radio, List<ProductInsert> candidates, List<ProductInsert> tempRepeaters)
        {
            // Repeaters must lie within three quarters of the radio's range of the device.
            double maxRepeaterDistance = GetRadioRange(radio) * 0.75;
            RepeaterList.TryGetValue(radio, out var placed);
            // Candidates, repeaters already placed and repeaters taken earlier are merged without
            // duplicates. The list is built once, so repeaters taken during this loop are seen
            // only by later calls.
            var repeaters = (candidates ?? new List<ProductInsert>()).Concat(placed ?? new List<ProductInsert>()).Concat(tempRepeaters).Distinct().ToList();
            RepeaterPaths.TryAdd(radio, new ConcurrentDictionary<ProductInsert, List<ProductInsert>>());
            bool allFixed = true;
            foreach (ProductInsert device in devices)
            {
                ProductInsert best = null;
                double bestLoss = double.MaxValue;
                foreach (ProductInsert repeater in repeaters)
                {
                    // A device cannot repeat for itself, and repeaters too far from the device are
                    // skipped.
                    if (repeater == device || Vector3.Distance(repeater.Basepoint, device.Basepoint) > maxRepeaterDistance)
                        continue;
                    // The repeater's grid table is built with half the radio's range only if it
                    // has none yet; an existing table is reused as is.
                    CalculateSignalFromDeviceToGrid(repeater, GetRadioRange(radio) * 0.5);
                    double loss = CalculateResultsDevice2Device(repeater, device);
                    if (loss < bestLoss)
                    {
                        bestLoss = loss;
                        best = repeater;
                    }
                }
                // The loss must be strictly below StrongSignalCutoff, a stricter test than
                // ToStrength, which counts a loss equal to the cutoff as strong.
                if (best != null && bestLoss < StrongSignalCutoff)
                {
                    AddRepeaterPath(radio, device, best);
                    // Only repeaters that are neither placed nor already taken are added, so
                    // tempRepeaters holds no duplicates.
                    if ((placed == null || !placed.Contains(best)) && !tempRepeaters.Contains(best))
                        tempRepeaters.Add(best);
                    // Recording the repeated loss makes GetLoss prefer it over the device's direct
                    // loss from this radio.
                    RepeatedRadio2DeviceResults.GetOrAdd(device, d => new ConcurrentDictionary<ProductInsert, double>())[radio] = bestLoss;
                }
                else
                {
                    // One unserved device makes the whole call return false, but the devices that
                    // did find a repeater keep their paths.
                    allFixed = false;
                }
            }
            return allFixed;
        }

        #endregion
    }
}
