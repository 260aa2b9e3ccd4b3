/*
 * Builds the RF model for one designer and tracks which radios and end devices need their signal
 * results recalculated. LoadGeometry must run first: it sets EntMgr and rebuilds rooms, walls and
 * zones. LoadDevices then gathers radios and receivers, and GenerateGridPoints lays a sample grid
 * over them. Each loader compares its new data with the previous load and sets Dirty on any
 * change; while Dirty stays false, cached grids and results are kept and only deleted devices are
 * pruned. Result maps are shared state keyed by radio or device, and the removal helpers keep them
 * in step with the device lists.
 */
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Point = IXRARIX.BaseDesigner.Drawing.Point;
using System.Diagnostics;
using IXRARIX.BaseDesigner.Information;
using System.Diagnostics.Eventing;
using System.Threading;

namespace IXRARIX.BaseDesigner.RadioFrequency
{
    using Project = IXRARIX.Project;
    public partial class RFManager
    {
        /// <summary>
        /// Carrier frequency used with C to derive NLIGHTWAVELENGTH.
        /// </summary>
        private const double NLIGHTFREQUENCY = 915000000; // Hz
        private const double C = 983600000; // Speed of light in a vacuum in ft/s
        /// <summary>
        /// Equals C / NLIGHTFREQUENCY, so 983600000 / 915000000 ≈ 1.07497 ft.
        /// </summary>
        public const double NLIGHTWAVELENGTH = 1.0749726775956283;

        private EntityManager.EntityManager EntMgr;
        /// <summary>
        /// Hands out the IDs for rooms, walls, zones and grid points; LoadGeometry recreates it on
        /// every load.
        /// </summary>
        private IDManager iDManager;
        /// <summary>
        /// Holds the most recently issued ID; it is overwritten before each use.
        /// </summary>
        private int id = 0;

        // Core Results
        #region Core Results
        public List<ProductInsert> Radios { get; private set; } = new List<ProductInsert>();
        /// <summary>
        /// Receivers that are NLight Air compatible and are not radios, rebuilt by LoadDevices.
        /// </summary>
        public List<ProductInsert> EndDevices = new List<ProductInsert>();

        /// <summary>
        /// Work queues: ClearRFCalcs fills both with every radio and device, and AllDevicesCalced
        /// reports true once both are empty.
        /// </summary>
        public HashSet<ProductInsert> RadiosToRecalculate = new HashSet<ProductInsert>();
        public HashSet<ProductInsert> DevicesToRecalculate = new HashSet<ProductInsert>();
        #endregion

        /// <summary>
        /// Keyed by the IDs issued during LoadGeometry; change detection pairs old and new entries
        /// by these keys.
        /// </summary>
        private ConcurrentDictionary<int, RFRoom> rfRooms = new ConcurrentDictionary<int, RFRoom>();
        /// <summary>
        /// Holds room walls from LoadRooms plus the zone boundary walls that LoadZones adds
        /// afterwards.
        /// </summary>
        private ConcurrentDictionary<int, RFWall> rfWalls = new ConcurrentDictionary<int, RFWall>();
        private ConcurrentDictionary<int, RFZone> rfZones = new ConcurrentDictionary<int, RFZone>();

        /// <summary>
        /// Indexed [x, y], with x varying along the first dimension; see GenerateGridPoints.
        /// </summary>
        private Point[,] gridPoints;

        public int ParentDesignerID { get; set; }

        public double StrongSignalCutoff { get; set; } = 90;
        public double WeakSignalCutoff { get; set; } = 108;
        public double RepeaterSignalOffset { get; set; } = 10;
        public double GFCoeffA { get; set; } = 3.4;
        /// <summary>
        /// GFCoeffA and GFCoeffB are passed into every RFZone that LoadZones builds.
        /// </summary>
        public double GFCoeffB { get; set; } = 0.52;
        public double DiffLossCoeff { get; set; } = 24;
        public double DiffLossConst { get; set; } = 1.0;
        public double GridResolution { get; set; }
        public double CloseWallThreshold { get; set; }
        public int MaxDiffractionPasses { get; set; } = 20;

        // Debug results
        #region Debug Results
        public ConcurrentDictionary<Point, ConcurrentDictionary<Point, double>> DiffractionGridObstructionLosses = new ConcurrentDictionary<Point, ConcurrentDictionary<Point, double>>();
        /// <summary>
        /// Radio2GridResults is keyed by radio and Device2GridResults by end device, each mapping
        /// grid points to loss values.
        /// </summary>
        public ConcurrentDictionary<ProductInsert, ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)>> Radio2GridResults = new ConcurrentDictionary<ProductInsert, ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)>>();
        public ConcurrentDictionary<ProductInsert, ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)>> Device2GridResults = new ConcurrentDictionary<ProductInsert, ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)>>();

        /// <summary>
        /// Outer key is the end device and inner key is the radio, as RemoveEndDevice and
        /// RemoveRadio show. Device2DeviceResults is keyed by device at both levels.
        /// </summary>
        public ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, double>> Radio2DeviceResults = new ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, double>>();
        public ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, double>> Device2DeviceResults = new ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, double>>();
        public ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, double>> RepeatedRadio2DeviceResults = new ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, double>>();

        private ConcurrentDictionary<ProductInsert, List<ProductInsert>> RepeaterList = new ConcurrentDictionary<ProductInsert, List<ProductInsert>>();
        public ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, List<ProductInsert>>> RepeaterPaths = new ConcurrentDictionary<ProductInsert, ConcurrentDictionary<ProductInsert, List<ProductInsert>>>();
        private Dictionary<ProductInsert, List<ProductInsert>> PotentialPrimaryRepeaters = new Dictionary<ProductInsert, List<ProductInsert>>();
        private Dictionary<ProductInsert, List<ProductInsert>> PotentialSecondaryRepeaters = new Dictionary<ProductInsert, List<ProductInsert>>();

        // Major Issues to be Resolved
        public Dictionary<ProductInsert, List<ProductInsert>> FailedDevices = new Dictionary<ProductInsert, List<ProductInsert>>();
        /// <summary>
        /// Keyed by the radio's ID rather than the radio itself; RemoveEndDevice uses it to find
        /// which radio lists hold a device.
        /// </summary>
        private ConcurrentDictionary<int, List<ProductInsert>> ConnectedProductsLookup = new ConcurrentDictionary<int, List<ProductInsert>>();
        private List<ProductInsert> RepeaterCapableDevices = new List<ProductInsert>();

        // Simulated Head End Messages
        private ConcurrentDictionary<ProductInsert, List<ProductInsert>> BadAssignedDevices = new ConcurrentDictionary<ProductInsert, List<ProductInsert>>();
        private ConcurrentDictionary<ProductInsert, List<ProductInsert>> BadUnassignedDevices = new ConcurrentDictionary<ProductInsert, List<ProductInsert>>();
        #endregion

        /// <summary>
        /// Starts true so that the first load always rebuilds everything. The loaders set it to
        /// true but never back to false.
        /// </summary>
        public bool Dirty { get; set; } = true;

        /// <summary>
        /// Read from the project when the manager is constructed, then used as the material for
        /// every zone boundary wall.
        /// </summary>
        MaterialThickness airGap = Project.Project.Instance.RFProperties.GetAirGap();

        public string currentStep = "";
        public bool calcsRunning = false;
        public int currentProgress = 0;
        public int maxProgress = 0;

        public delegate void ProgressUpdater(int progress, int max, string status);
        public event ProgressUpdater SetProgress;

        public CancellationTokenSource tokenSource = null; 
        /// <summary>
        /// A default CancellationToken can never be cancelled.
        /// </summary>
        public CancellationToken cancellationToken = new CancellationToken();

        HashSet<Entity> EntsToRefresh = new HashSet<Entity>();

        /// <summary>
        /// EntMgr stays null here; LoadGeometry fetches it from the project on first use.
        /// </summary>
        public RFManager(int designer)
        {
            iDManager = new IDManager(10001);
            ParentDesignerID = designer;

            // Wires the background calculation routine to the StartCalcs event.
            StartCalcs += new RunCalcs(CalculateInBackground);
        }

        public Stopwatch CalcTimer { get; private set; }

        public bool AllDevicesCalced
        {
            get
            {
                return RadiosToRecalculate.Count == 0 && DevicesToRecalculate.Count == 0;
            }
        }

        /// <summary>
        /// Empties every result map, then puts every radio and device back in the queues. Each
        /// radio gets fresh empty per-radio lists, because later code such as RemoveEndDevice
        /// indexes these lists by radio without checking that the entry exists.
        /// ConnectedProductsLookup is cleared but not re-seeded.
        /// </summary>
        public void ClearRFCalcs()
        {
            DiffractionGridObstructionLosses.Clear();
            Radio2GridResults.Clear();
            Device2GridResults.Clear();

            Radio2DeviceResults.Clear();
            Device2DeviceResults.Clear();
            RepeatedRadio2DeviceResults.Clear();

            RepeaterList.Clear();
            RepeaterPaths.Clear();
            PotentialPrimaryRepeaters.Clear();
            PotentialSecondaryRepeaters.Clear();
            FailedDevices.Clear();

            ConnectedProductsLookup.Clear();

            BadAssignedDevices.Clear();
            BadUnassignedDevices.Clear();

            foreach (ProductInsert device in EndDevices)
            {
                DevicesToRecalculate.Add(device);
            }

            foreach (ProductInsert radio in Radios)
            {
                RadiosToRecalculate.Add(radio);
                RepeaterList[radio] = new List<ProductInsert>();
                RepeaterPaths[radio] = new ConcurrentDictionary<ProductInsert, List<ProductInsert>>();

                PotentialPrimaryRepeaters[radio] = new List<ProductInsert>();
                PotentialSecondaryRepeaters[radio] = new List<ProductInsert>();
                FailedDevices[radio] = new List<ProductInsert>();

                BadAssignedDevices[radio] = new List<ProductInsert>();
                BadUnassignedDevices[radio] = new List<ProductInsert>();
            }
        }

        #region Pre-Calc Setup
        #region Extraneous Setup
        public void LoadGeometry()
        {
            // The ID sequence restarts on each load.
            iDManager = new IDManager(10001);

            if (EntMgr == null)
            {
                EntMgr = Project.Project.Instance.DesignerData[ParentDesignerID].EntMgr;
            }

            // Rooms must load before zones, because GetZoneRoomHeight reads rfRooms and LoadZones
            // adds its walls to the rfWalls set that LoadRooms just replaced.
            LoadRooms();
            LoadZones();
        }

        /// <summary>
        /// Needs EntMgr, so LoadGeometry must run first. It throws when no radios remain or no
        /// receivers are found.
        /// </summary>
        public void LoadDevices() 
        {
            // Replaces the radio list with a new one from the entity manager.
            Radios = EntMgr.GetInsertsThatAreNLightAirBridge();

            var compatibleProducts = Project.Project.Instance.ProductSchedule.GetNLightAirCompatible(true);
            var repeaterCapableProducts = Project.Project.Instance.ProductSchedule.GetNLightAirRepeaterCapable();

            ProductInsert[] inserts = EntMgr.Products;

            EndDevices.Clear();
            RepeaterCapableDevices.Clear();

            List<ProductInsert> removalRadios = new List<ProductInsert>();
            foreach(var r in Radios)
            {
                // Drops any radio below the floor or above the ceiling, allowing a 0.001
                // tolerance. With a 9 ft ceiling, Z = 9.0005 is kept and Z = 9.01 is removed.
                if ((r.Basepoint.Z < -0.001) || (r.Basepoint.Z > Project.Project.Instance.Properties.ProjectCeilingHeight + 0.001))
                    removalRadios.Add(r);
            }
            // Radios are removed in a second pass, because removing them during the first foreach
            // would invalidate its enumerator.
            foreach(var r in removalRadios)
            {
                Radios.Remove(r);
            }

            if (Radios.Count == 0)
            {
                // The message tells apart an empty drawing and a drawing whose radios were all
                // filtered out by height.
                if (removalRadios.Count > 0)
                    throw new Exception("All Radios are above ceilings or below floors");
                else
                    throw new Exception("No Radios Found");
            }
            else
            {
                foreach (ProductInsert device in inserts)
                {
                    // do product insert checks
                    if (!Radios.Contains(device) && compatibleProducts.Exists(x => x.ID == device.ProductID))
                    {
                        EndDevices.Add(device);
                        if (repeaterCapableProducts.Exists(x => x.ID == device.ProductID))
                        {
                            RepeaterCapableDevices.Add(device);
                        }
                    }
                }

                if (EndDevices.Count == 0)
                {
                    throw new Exception("No Receivers Found");
                }

                // Only an unchanged (non-dirty) model keeps cached results, so stale entries are
                // pruned only in that case; a dirty run recalculates everything.
                if (!Dirty)
                {
                    RemoveDeletedDevices();
                }
            }
        }

        /// <summary>
        /// Converts each room with wall properties into an RFRoom and its RFWalls, then compares
        /// with the previous load to decide Dirty.
        /// </summary>
        private void LoadRooms()
        {
            #region Error Checking
            var rooms = Project.Project.Instance.RFProperties.GetAllDrawingRooms(ParentDesignerID);
            // More rooms in the entity manager than in the RF property set means some room has no
            // wall settings.
            if (EntMgr.GetAllRooms().Count() > rooms.Count)
                throw new Exception("Wall Materials not set for all Rooms.");
            #endregion

            ConcurrentDictionary<int, RFRoom> newRFRooms = new ConcurrentDictionary<int, RFRoom>();
            ConcurrentDictionary<int, RFWall> newRFWalls = new ConcurrentDictionary<int, RFWall>();

            foreach (KeyValuePair<DrawingEntity, RoomProperties> rm in rooms)
            {
                #region Error Checking
                var r = (IXRARIX.BaseDesigner.Drawing.Room)Project.Project.Instance.GetEntity(rm.Key);
                // Rooms whose entity can no longer be resolved are skipped without error.
                if (r == null)
                {
                    continue;
                }
                if (rm.Value.WallDefault.MaterialID == -1)
                {
                    throw new Exception("Wall Materials not set for all Rooms.");
                }
                #endregion
                // Vertices are reversed in place so that every RFRoom is built from a clockwise
                // polygon.
                if (!VisualMath.Polygon2DWindingIsCW(r))
                {
                    Array.Reverse(r.Vertices);
                }
                id = iDManager.GetNewID();
                RFRoom newRoom = new RFRoom(id, r.Vertices, r.Height, rm.Value.FreeSpaceLoss);
                newRFRooms.TryAdd(newRoom.ID, newRoom);

                // Makes one wall per consecutive vertex pair. With n vertices this gives n-1
                // walls, so the last vertex joins the first only if the list repeats its starting
                // point; five vertices with a closing duplicate give four walls.
                for (int i = 0; i < newRoom.Vertices.Length - 1; i++)
                {
                    id = iDManager.GetNewID();
                    newRFWalls.TryAdd(id, new RFWall(id, newRoom.Vertices[i], newRoom.Vertices[i + 1], r.Height, newRoom.ID, rm.Value.WallDefault));
                }
            }
            
            // A changed room count marks the model dirty at once. Otherwise rooms are paired by ID
            // and compared with RFRoomComparer.
            if (!Dirty && rfRooms.Count == newRFRooms.Count)
            {
                // Check if the old and new are the same
                foreach (int oldRoomID in rfRooms.Keys)
                {
                    if (!newRFRooms.ContainsKey(oldRoomID) || !RFRoomComparer.Instance.Equals(rfRooms[oldRoomID], newRFRooms[oldRoomID]))
                    {
                        Dirty = true;
                        break;
                    }
                }
            }
            else
            {
                Dirty = true;
            }
            rfRooms = newRFRooms;

            // The old set still holds the previous zone walls, so it is normally larger. Only the
            // new room walls are checked, by ID and material, so a removed wall alone does not set
            // Dirty.
            if (!Dirty && rfWalls.Count >= newRFWalls.Count) // Should be able to deal with added walls without doing calcs since the walls are drawn below the rooms.
            {
                // Check if the old and new are the same
                foreach (int oldWallID in newRFWalls.Keys)
                {
                    if (!rfWalls.ContainsKey(oldWallID) || !RFWallMaterialComparer.Instance.Equals(rfWalls[oldWallID].Material, newRFWalls[oldWallID].Material))
                    {
                        Dirty = true;
                        break;
                    }
                }
            }
            else
            {
                Dirty = true;
            }
            rfWalls = newRFWalls;
        }
        /// <summary>
        /// Builds RFZones from the drawing areas. Each zone's boundary walls go straight into
        /// rfWalls as air-gap walls of zone height; the change check at the end covers only the
        /// zones themselves.
        /// </summary>
        private void LoadZones()
        {
            var zones = Project.Project.Instance.RFProperties.GetAllDrawingAreas(ParentDesignerID);

            ConcurrentDictionary<int, RFZone> newRFZones = new ConcurrentDictionary<int, RFZone>();

            foreach (KeyValuePair<DrawingEntity, AreaProperties> area in zones)
            {
                #region Error Checking
                var p = Project.Project.Instance.GetEntity(area.Key) as IXRARIX.BaseDesigner.Drawing.Polyline;
                if (p == null)
                {
                    continue;
                }
                // A loss factor of exactly 0 counts as unset and stops the whole load.
                if (area.Value.LossFactor == 0)
                {
                    throw new Exception("Loss Factor not set for all Zones");
                }
                #endregion

                if (!VisualMath.Polygon2DWindingIsCW(p))
                {
                    Array.Reverse(p.Vertices);
                }
                // Uses the lowest ceiling among rooms that contain any of the zone's vertices.
                double roomHeight = GetZoneRoomHeight(p);

                id = iDManager.GetNewID();
                RFZone newZone = new RFZone(id, p.Vertices, area.Value.Height, area.Value.BottomHeight, area.Value.LossFactor, roomHeight, GFCoeffA, GFCoeffB);
                newRFZones.TryAdd(newZone.ID, newZone);
                
                for (int i = 0; i < newZone.Vertices.Length - 1; i++)
                {
                    id = iDManager.GetNewID();
                    rfWalls.TryAdd(id, new RFWall(id, newZone.Vertices[i], newZone.Vertices[i + 1], newZone.ZoneHeight, newZone.ID, airGap));
                }
            }

            if (!Dirty && rfZones.Count == newRFZones.Count)
            {
                // Check if the old and new are the same
                foreach (int oldAreaID in rfZones.Keys)
                {
                    if (!newRFZones.ContainsKey(oldAreaID) || !RFZoneComparer.Instance.Equals(rfZones[oldAreaID], newRFZones[oldAreaID]))
                    {
                        Dirty = true;
                        break;
                    }
                }
            }
            else
            {
                Dirty = true;
            }
            rfZones = newRFZones;
        }
        #endregion

        /// <summary>
        /// Returns the minimum height of every room that contains at least one zone vertex. For
        /// example, if the vertices fall in rooms 10 ft and 8 ft high, the result is 8. If no
        /// vertex lies in any room, the result is the fallback 1000.
        /// </summary>
        private double GetZoneRoomHeight(Polyline zone)
        {
            HashSet<RFRoom> zoneRooms = new HashSet<RFRoom>();

            foreach (var vertex in zone.Vertices)
            {
                foreach (var zr in rfRooms.Values)
                {
                    if (GeometryUtilities.IsPointInPolygon(zr.Vertices, vertex))
                    {
                        zoneRooms.Add(zr);
                    }
                }
            }

            if (zoneRooms.Count == 0)
            {
                return 1000;
            }

            return zoneRooms.Min(x => x.Height);
        }

        /// <summary>
        /// gridRes is in feet and is converted when the project is not imperial. The grid spans
        /// every radio and device with a two-cell margin, at half a foot below the ceiling. It
        /// relies on LoadDevices having filled both lists, since Min and Max throw on an empty
        /// sequence.
        /// </summary>
        public void GenerateGridPoints(double gridRes = 5)
        {
            GridResolution = Project.Project.Instance.Units.IsImperial ? gridRes : Project.Project.Instance.Units.ConvertFeetTo(gridRes, true);
            CloseWallThreshold = Project.Project.Instance.Units.IsImperial ? 2 : Project.Project.Instance.Units.ConvertFeetTo(2, true);

            double minX = Math.Min(EndDevices.Min(x => x.Basepoint.X), Radios.Min(x => x.Basepoint.X)) - GridResolution * 2;
            double maxX = Math.Max(EndDevices.Max(x => x.Basepoint.X), Radios.Max(x => x.Basepoint.X)) + GridResolution * 2;
            double minY = Math.Min(EndDevices.Min(y => y.Basepoint.Y), Radios.Min(y => y.Basepoint.Y)) - GridResolution * 2;
            double maxY = Math.Max(EndDevices.Max(y => y.Basepoint.Y), Radios.Max(y => y.Basepoint.Y)) + GridResolution * 2;
            double z = Project.Project.Instance.Properties.ProjectCeilingHeight - Project.Project.Instance.Units.ConvertFeetTo(.5, true);

            #region Grid Generation Checks
            if (!Dirty && gridPoints != null)
            {
                // The existing grid is reused only when it covers the new bounds within one cell
                // on each side and its Z is within 0.1. Any miss falls through and sets Dirty.
                if (minX >= gridPoints[0, 0].Location.X - GridResolution) // Updated 01-17 to always expand grid in case of updated data resolution.
                {
                    if (maxY <= gridPoints[0, gridPoints.GetLength(1) - 1].Location.Y + GridResolution)
                    {
                        if (maxX <= gridPoints[gridPoints.GetLength(0) - 1, 0].Location.X + GridResolution)
                        {
                            if (minY >= gridPoints[0, 0].Location.Y - GridResolution)
                            {
                                if (Math.Abs(gridPoints[0, 0].Location.Z - z) <= 0.1)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                Dirty = true;
            }
            #endregion

            // The point count covers the span with an extra point. For example, devices spanning X
            // 0 to 42 at 5 ft give minX -10 and maxX 52, so xPts = ceil(62 / 5) + 1 = 14, with
            // points from -10 to 55.
            int xPts = (int)Math.Ceiling((maxX - minX) / GridResolution) + 1;
            int yPts = (int)Math.Ceiling((maxY - minY) / GridResolution) + 1;

            gridPoints = new Point[xPts, yPts];

            for (int j = 0; j < yPts; j++)
            {
                for (int i = 0; i < xPts; i++)
                {
                    // Every grid point takes a new ID from the same sequence as the geometry.
                    gridPoints[i, j] = new Point(new Vector3(minX + GridResolution * i, minY + GridResolution * j, z), iDManager.GetNewID())
                    {
                        Style = IXRARIX.BaseDesigner.Drawing.Point.PointStyle.CROSS
                    };
                }
            }
        }



        /// <summary>
        /// Devices queued in the recalculation sets or holding results from an earlier run are
        /// checked for deletion.
        /// </summary>
        private void RemoveDeletedDevices()
        {
            List<ProductInsert> deletedDevices = new List<ProductInsert>();

            // Candidates are collected first and removed afterwards, because RemoveEndDevice
            // changes DevicesToRecalculate, and changing a HashSet during enumeration of the Union
            // would throw.
            foreach (ProductInsert device in DevicesToRecalculate.Union(Radio2DeviceResults.Keys))
            {
                if (!EndDevices.Contains(device))
                {
                    deletedDevices.Add(device);
                }
            }

            foreach (ProductInsert device in deletedDevices)
            {
                RemoveEndDevice(device);
            }

            // The list is reused to collect radios.
            deletedDevices.Clear();

            foreach (ProductInsert radio in RadiosToRecalculate.Union(Radio2GridResults.Keys))
            {
                if (!Radios.Contains(radio))
                {
                    deletedDevices.Add(radio);
                }
            }

            foreach (ProductInsert radio in deletedDevices)
            {
                RemoveRadio(radio);
            }
        }

        /// <summary>
        /// Removes the radio from the recalculation queue and from every map keyed by radio,
        /// including the inner per-radio entries of the device-keyed result maps.
        /// </summary>
        private void RemoveRadio(ProductInsert radio)
        {
            RadiosToRecalculate.Remove(radio);

            ConcurrentDictionary<ProductInsert, List<ProductInsert>> devicePath;
            RepeaterPaths.TryRemove(radio, out devicePath);

            ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)> lossRes;
            Radio2GridResults.TryRemove(radio, out lossRes);

            foreach (var res in Radio2DeviceResults.Values)
            {
                double val;
                res.TryRemove(radio, out val);
            }

            foreach (var res in RepeatedRadio2DeviceResults.Values)
            {
                double val;
                res.TryRemove(radio, out val);
            }

            PotentialPrimaryRepeaters.Remove(radio);
            PotentialSecondaryRepeaters.Remove(radio);
            FailedDevices.Remove(radio);

            List<ProductInsert> outList;
            // This map is keyed by the radio's ID, not by the radio itself.
            ConnectedProductsLookup.TryRemove(radio.ID, out outList);

            RepeaterList.TryRemove(radio, out outList);
            BadAssignedDevices.TryRemove(radio, out outList);
            BadUnassignedDevices.TryRemove(radio, out outList);
        }

        /// <summary>
        /// Removes the device from the queue and from all device-keyed results, including its
        /// entries inside other devices' Device2DeviceResults.
        /// </summary>
        private void RemoveEndDevice(ProductInsert endDevice)
        {
            DevicesToRecalculate.Remove(endDevice);

            ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)> lossRes;
            Device2GridResults.TryRemove(endDevice, out lossRes);
            lossRes = null;

            ConcurrentDictionary<ProductInsert, double> distLossRes;
            Radio2DeviceResults.TryRemove(endDevice, out distLossRes);
            Device2DeviceResults.TryRemove(endDevice, out distLossRes);

            foreach (ConcurrentDictionary<ProductInsert, double> res in Device2DeviceResults.Values)
            {
                double outVal;
                res.TryRemove(endDevice, out outVal);
            }

            RepeatedRadio2DeviceResults.TryRemove(endDevice, out distLossRes);
            distLossRes = null;

            foreach (ProductInsert radio in Radios)
            {
                // The per-radio lists are updated only for radios whose connected list actually
                // contained the device.
                if (ConnectedProductsLookup.ContainsKey(radio.ID))
                {
                    if (ConnectedProductsLookup[radio.ID].Remove(endDevice))
                    {
                        PotentialPrimaryRepeaters[radio].Remove(endDevice);
                        PotentialSecondaryRepeaters[radio].Remove(endDevice);
                        FailedDevices[radio].Remove(endDevice);
                        BadAssignedDevices[radio].Remove(endDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the device's cached results like RemoveEndDevice does, but leaves it in
        /// DevicesToRecalculate and in the per-radio lists.
        /// </summary>
        private void ClearEndDeviceResults(ProductInsert endDevice)
        {
            ConcurrentDictionary<Point, (double totalLoss, double FSPL, Point p)> lossRes;
            Device2GridResults.TryRemove(endDevice, out lossRes);
            lossRes = null;

            ConcurrentDictionary<ProductInsert, double> distLossRes;
            Radio2DeviceResults.TryRemove(endDevice, out distLossRes);
            Device2DeviceResults.TryRemove(endDevice, out distLossRes);

            foreach (ConcurrentDictionary<ProductInsert, double> res in Device2DeviceResults.Values)
            {
                double outVal;
                res.TryRemove(endDevice, out outVal);
            }

            RepeatedRadio2DeviceResults.TryRemove(endDevice, out distLossRes);
            distLossRes = null;
        }
        #endregion
    }
}
