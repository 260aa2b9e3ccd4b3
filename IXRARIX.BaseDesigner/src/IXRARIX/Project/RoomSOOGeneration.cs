/*
 * Builds one sequence-of-operations configuration row for a single room, using the products placed
 * in the room and the devices reachable through its connection tree. Both GenerateRoomSOOConfig
 * overloads gather product IDs from the room's inserts. They add network-level devices found by
 * climbing each connection node's parent chain, and devices reached by walking the tree up and
 * down while it stays in the same room. Each product's SOO attributes, optionally copied and
 * edited by catalog prefix, are merged by CombineProperties. GenerateSooLine turns the merged
 * attributes into a new SOO2Configuration named from the caller's shared counter.
 * CheckRoomOnlyProperties then rewrites the wet, exterior and AV cells from the room's own
 * products alone.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Products;

namespace IXRARIX.Project
{
    /// <summary>
    /// Holds no state of its own; drawings, connections and the product schedule all come from the
    /// static Project.Instance.
    /// </summary>
    public class RoomSOOGeneration
    {
        /// <summary>
        /// Looks up the drawing and room by ID and returns null when the drawing is missing, the
        /// entity is not a Room, or the room has no grouped products. Unlike the overload taking a
        /// BaseDesignerData, it does not check the room's air-connection radio and does not build
        /// attributes for luminaires that have none. The counter is advanced by GenerateSooLine.
        /// </summary>
        public static SOO2Configuration GenerateRoomSOOConfig(int drawingID, int roomID, SOO2DataManager SOOmgr, bool UseSpecialCaseProductLogic, ref int counter, bool RPPGivesPlugLoad)
        {
            // Maps drawing ID to that drawing's products grouped by room, and is handed to the
            // cross-connection walk. It is rebuilt for every call, so batch callers should use the
            // other overload with a map they prepare once.
            var productsPerRoomPerDrawing = new Dictionary<int, Dictionary<Room, List<ProductInsert>>>();

            foreach (BaseDesignerData dwg in Project.Instance.GetLayoutDesignerData())
            {
                // A later drawing with the same ID would replace the earlier entry.
                productsPerRoomPerDrawing[dwg.ID] = dwg.EntMgr.GetProductsGroupedByRoom();
            }

            BaseDesignerData data = Project.Instance.GetDrawingData(drawingID);
            if (data != null)
            {
                // The requested drawing is grouped again here instead of being read from the map
                // built above.
                var RoomProducts = data.EntMgr.GetProductsGroupedByRoom();
                Entity room = data.EntMgr.GetEntity(roomID);
                // The type test guards the cast on the next line; any other entity kind falls
                // through to the null return.
                if (room != null && room is Room)
                {
                    var rm = (Room)room;
                    // A set, so a product placed several times, or reached both in the room and
                    // through the connection tree, contributes its attributes only once.
                    HashSet<int> productIDs = new HashSet<int>();
                    if (RoomProducts.ContainsKey(rm))
                    {
                        List<ProductInsert> inserts = RoomProducts[rm];

                        foreach (ProductInsert insert in inserts)
                        {
                            productIDs.Add(insert.ProductID);
                        }

                        // Keeps the IDs of products physically in this room, duplicates included.
                        // Only Contains is used on it later, to separate room-only attributes from
                        // those of connected devices.
                        List<int> productIDsOnlyInRoom = inserts.Select(x => x.ProductID).ToList();

                        var nodes = Project.Instance.Connections.GetConnectionNodesByRoom(drawingID, rm.ID, false, false);
                        // Becomes true only when some node, or one of its ancestors, is a
                        // network-level product.
                        bool networked = false;
                        if (nodes != null && nodes.Length > 0)
                        {
                            // Duplicates in the returned list are harmless because they are added
                            // into the set.
                            var networkNodes = FindNetworkDeviceProductIDs(nodes);
                            
                            if (networkNodes.Count > 0)
                            {
                                networked = true;
                                foreach(int PID in networkNodes)
                                {
                                    productIDs.Add(PID);
                                }
                            }
                            // Adds devices wired to this room's nodes that stay in the same room
                            // or cross into another drawing; see TravelUpNodesUntilOutOfRoom.
                            var connectedNodes = FindCrossConnectedProductIDs(nodes, productsPerRoomPerDrawing);
                            if (connectedNodes.Count > 0)
                            {
                                foreach (int PID in connectedNodes)
                                {
                                    productIDs.Add(PID);
                                }
                            }

                        }

                        // Make list of SOOProperties from productIDs
                        List<SOOProperties> soos = new List<SOOProperties>();
                        // Holds attributes only for products placed in the room; these decide wet
                        // location, exterior and AV interface on the final row.
                        List<SOOProperties> roomOnlySoos = new List<SOOProperties>();
                        foreach (int ID in productIDs)
                        {
                            // IDs with no product in the schedule are skipped silently.
                            Product prod = Project.Instance.ProductSchedule.GetProduct(ID);
                            if (prod != null)
                            {
                                SOOProperties prodSoo = prod.SOOAttributes;
                                if (UseSpecialCaseProductLogic)
                                {
                                    // Receives an edited deep copy, so the schedule's shared
                                    // SOOAttributes object is never changed by the special cases.
                                    prodSoo = ApplySpecialCaseToSOOProperties(prod, prodSoo, RPPGivesPlugLoad);
                                }
                                // Products without SOO attributes add nothing to either list.
                                if (prodSoo != null) 
                                {                                                     
                                    soos.Add(prodSoo);
                                    if (productIDsOnlyInRoom.Contains(ID))
                                    {
                                        roomOnlySoos.Add(prodSoo);
                                    }
                                }
                            }
                        }
                        SOOProperties commonProps = CombineProperties(soos);
                        var roomCommonProps = CombineProperties(roomOnlySoos);
                        // Uses the attributes merged across room products and connected devices
                        // alike.
                        SOO2Configuration config = GenerateSooLine(SOOmgr, commonProps, ref counter);
                        if (networked)
                        {
                            config.SetCellValue("Networked", true);
                        }
                        // Must run after GenerateSooLine, because it overwrites the wet_location,
                        // exterior_location and av_interface cells that GenerateSooLine set from
                        // the combined attributes of all devices.
                        CheckRoomOnlyProperties(roomOnlySoos, ref config);
                        return config;
                    }
                }
            }
            // Null reaches callers for a missing drawing, a non-room entity, or a room with no
            // products.
            return null;
        }

        /// <summary>
        /// Batch form that takes a drawing-to-room product map prepared by the caller. It never
        /// returns null: a room absent from the map still gets a row built from its connection
        /// tree, or from empty attributes. It also marks a room networked when it has a radio, and
        /// fills in occupancy or daylight attributes for luminaires that have none.
        /// </summary>
        public static SOO2Configuration GenerateRoomSOOConfig(BaseDesignerData dwg, Room room, Dictionary<int, Dictionary<Room, List<ProductInsert>>> dwgRoomProducts, SOO2DataManager SOOmgr, bool UseSpecialCaseProductLogic, ref int counter, bool RPPGivesPlugLoad)
        {
            HashSet<int> productIDs = new HashSet<int>();
            List<int> productIDsOnlyInRoom = new List<int>();
            // When the drawing or room is missing from the map, both ID collections stay empty, so
            // only connection-tree devices can contribute.
            if (dwgRoomProducts.ContainsKey(dwg.ID) && dwgRoomProducts[dwg.ID].ContainsKey(room))
            {
                List<ProductInsert> inserts = dwgRoomProducts[dwg.ID][room];

                foreach (ProductInsert insert in inserts)
                {
                    productIDs.Add(insert.ProductID);
                }

                productIDsOnlyInRoom = inserts.Select(x => x.ProductID).ToList();

            }

            // A radio assigned to the room through the air connection tree marks it networked even
            // when no network-level node is found below.
            var radio = Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, dwg.ID);
            bool networked = false;
            if (radio.HasValue)
            {
                networked = true;
            }
            var nodes = Project.Instance.Connections.GetConnectionNodesByRoom(dwg.ID, room.ID, false, false);
            if (nodes != null && nodes.Length > 0)
            {
                var networkNodes = FindNetworkDeviceProductIDs(nodes);

                if (networkNodes.Count > 0)
                {
                    networked = true;
                    foreach (int PID in networkNodes)
                    {
                        productIDs.Add(PID);
                    }
                }
                var connectedNodes = FindCrossConnectedProductIDs(nodes, dwgRoomProducts);
                if (connectedNodes.Count > 0)
                {
                    foreach (int PID in connectedNodes)
                    {
                        productIDs.Add(PID);
                    }
                }

            }

            // Make list of SOOProperties from productIDs
            List<SOOProperties> soos = new List<SOOProperties>();
            List<SOOProperties> roomOnlySoos = new List<SOOProperties>();
            foreach (int ID in productIDs)
            {
                Product prod = Project.Instance.ProductSchedule.GetProduct(ID);
                if (prod != null)
                {
                    SOOProperties prodSoo = prod.SOOAttributes;
                    if (UseSpecialCaseProductLogic)
                    {
                        prodSoo = ApplySpecialCaseToSOOProperties(prod, prodSoo, RPPGivesPlugLoad);
                    }
                    // Runs only for luminaires left without attributes. The special-case step
                    // returns null only when its input is null, so this covers products with no
                    // SOOAttributes at all.
                    if (prod.Type == Product.ObjectType.Luminaire && prodSoo == null)
                    {
                        // Check if this is an occupancy sensor
                        var occSensor = prod.Properties.FirstOrDefault(x => x is OccupancySensorProperties);
                        if (occSensor != null)
                        {
                            // Occupancy Sensor
                            prodSoo = new SOOProperties();
                            prodSoo.OccupancyMode = SOOProperties.OccupancySensorMode.AutoOn;
                            prodSoo.DetectionType = SOOProperties.OccupancyTechnology.PIR;
                        }

                        // The match is case-insensitive, so a description such as "Daylight
                        // Sensor" qualifies. It may build on the occupancy attributes created just
                        // above.
                        if (prod.ShortDescription != null && prod.ShortDescription.ToLowerInvariant().Contains("daylight"))
                        {
                            // Daylight Harvest                           
                            if (prodSoo == null)
                            {
                                prodSoo = new SOOProperties();
                            }
                            // Replaces any photocell list with a single Dimming entry, which later
                            // makes GenerateSooLine set dl_dimming and a target level of 30.
                            prodSoo.PhotoSensing = new List<SOOProperties.PhotocellTechnology>();
                            prodSoo.PhotoSensing.Add(SOOProperties.PhotocellTechnology.Dimming);
                        }
                    }

                    if (prodSoo != null)
                    {
                        soos.Add(prodSoo);
                        if (productIDsOnlyInRoom.Contains(ID))
                        {
                            roomOnlySoos.Add(prodSoo);
                        }
                    }
                }
            }
            SOOProperties commonProps = CombineProperties(soos);
            var roomCommonProps = CombineProperties(roomOnlySoos);
            SOO2Configuration config = GenerateSooLine(SOOmgr, commonProps, ref counter);
            if (networked)
            {
                config.SetCellValue("Networked", true);
            }
            CheckRoomOnlyProperties(roomOnlySoos, ref config);
            return config;
        }

        /// <summary>
        /// Returns null when given null. Otherwise it edits a deep copy, keyed on the lower-cased
        /// catalog prefix. For "ncm" or "nwsx" catalogs that contain neither "pc" nor "adc", it
        /// drops the Inhibit and OnOff photocell entries, leaving Dimming and DualZone. For
        /// example, "NCM-X" loses them but "NCMPC-X" keeps them. For "rpp" catalogs it adds or
        /// strips the "plugload relay" device type string.
        /// </summary>
        private static SOOProperties ApplySpecialCaseToSOOProperties(Product prod, SOOProperties props, bool RPPGivesPlugLoad)
        {
            if (props != null)
            {
                props = props.DeepCopy();
                if (prod.Catalog != null)
                {
                    if (prod.Catalog.ToLower().StartsWith("ncm") || prod.Catalog.ToLower().StartsWith("nwsx"))
                    {
                        // Any imbeded ncm multi or nwsxlsx multi need the photocell ignored                                                
                        if (props.PhotoSensing != null && (!prod.Catalog.ToLower().Contains("pc") && !prod.Catalog.ToLower().Contains("adc")))
                        {
                            // List.Remove drops only the first matching entry.
                            props.PhotoSensing.Remove(SOOProperties.PhotocellTechnology.Inhibit);
                            props.PhotoSensing.Remove(SOOProperties.PhotocellTechnology.OnOff);
                        }
                    }
                    else if (prod.Catalog.ToLower().StartsWith("rpp"))
                    {
                        // Check advanced setting to see if RPPs should automatically get Plugload Relay, lite pro includes it in the device type, pro it does not                         
                        if (props.DeviceType != null)
                        {
                            // Only the DeviceType strings change here; the PlugloadRelay flag,
                            // which GenerateSooLine reads for plug_load_control, is left as it
                            // was.
                            if (RPPGivesPlugLoad)
                            {
                                // When the PlugloadRelay flag is already set, no string is added.
                                if (!props.PlugloadRelay)
                                {
                                    props.DeviceType.Add("plugload relay");
                                }
                            }
                            else
                            {
                                // Iterating backwards keeps RemoveAt from shifting entries that
                                // have not been checked yet. Every entry equal to "plugload
                                // relay", ignoring case, is removed.
                                for (int i = props.DeviceType.Count - 1; i >= 0; i--)
                                {
                                    if (props.DeviceType[i].ToLower() == "plugload relay")
                                    {
                                        props.DeviceType.RemoveAt(i);
                                    }
                                }
                            }
                        }

                    }                    
                }
            }
            return props;
        }

        /// <summary>
        /// Merges many attribute sets into one new object. List fields are concatenated with
        /// duplicates kept, except MaxPower, which is de-duplicated. TimeScheduleCapable is ORed.
        /// Numeric fields take the maximum, except VoltageRatingMin, which takes the smallest
        /// positive value. An empty input returns a fresh SOOProperties with nothing filled in.
        /// </summary>
        private static SOOProperties CombineProperties(List<SOOProperties> sooProperties)
        {
            SOOProperties combined = new SOOProperties();
            // For an empty list the occupancy mode and numeric fields keep whatever a new
            // SOOProperties holds.
            if (sooProperties.Count == 0)
            {
                return combined;
            }

            // Lists
            combined.SendingProtocol = new List<SOOProperties.Protocols>();
            combined.ReceivingProtocol = new List<SOOProperties.Protocols>();
            combined.DeviceType = new List<string>();
            combined.Environmnet = new List<string>();
            combined.Listings = new List<string>();
            combined.EmergencyType = new List<SOOProperties.EmergencyTechnology>();
            combined.PhotoSensing = new List<SOOProperties.PhotocellTechnology>();
            combined.MaxPower = new List<string>();
            foreach (SOOProperties sooProps in sooProperties)
            {                
                if (sooProps != null)
                {
                    if (sooProps.SendingProtocol != null)
                    {
                        combined.SendingProtocol.AddRange(sooProps.SendingProtocol);
                    }
                    if (sooProps.ReceivingProtocol != null)
                    {
                        combined.ReceivingProtocol.AddRange(sooProps.ReceivingProtocol);
                    }
                    if (sooProps.DeviceType != null)
                    {
                        combined.DeviceType.AddRange(sooProps.DeviceType);
                    }
                    if (sooProps.Environmnet != null)
                    {
                        combined.Environmnet.AddRange(sooProps.Environmnet);
                    }
                    if (sooProps.Listings != null)
                    {
                        combined.Listings.AddRange(sooProps.Listings);
                    }
                    if (sooProps.EmergencyType != null)
                    {
                        combined.EmergencyType.AddRange(sooProps.EmergencyType);
                    }
                    if (sooProps.PhotoSensing != null)
                    {
                        combined.PhotoSensing.AddRange(sooProps.PhotoSensing);
                    }
                    if (sooProps.MaxPower != null)
                    {
                        foreach (string power in sooProps.MaxPower)
                        {
                            // Linear Contains keeps MaxPower unique; for example {"1A","2A"} and
                            // {"2A"} merge to {"1A","2A"}.
                            if (!combined.MaxPower.Contains(power))
                            {
                                combined.MaxPower.Add(power);
                            }
                        }
                    }
                }
            }

            // bools
            combined.TimeScheduleCapable = false;

            // numbers
            combined.DefaultTimeOutSeconds = int.MinValue;
            // Enum comparison picks the technology with the greatest underlying value among the
            // inputs.
            combined.DetectionType = SOOProperties.OccupancyTechnology.NotSet;
            combined.MaxCurrent = 0;
            combined.QuanityLoadsControlled = 0;
            combined.VoltageRatingMax = 0;
            combined.VoltageRatingMin = int.MaxValue;
            foreach (SOOProperties sooProps in sooProperties) 
            {
                if (sooProps != null)
                {
                    if (sooProps.TimeScheduleCapable)
                    {
                        combined.TimeScheduleCapable = true;
                    }
                    if (sooProps.DefaultTimeOutSeconds > combined.DefaultTimeOutSeconds)
                    {
                        combined.DefaultTimeOutSeconds = sooProps.DefaultTimeOutSeconds;
                    }
                    if (sooProps.DetectionType > combined.DetectionType)
                    {
                        combined.DetectionType = sooProps.DetectionType;
                    }
                    if (sooProps.MaxCurrent > combined.MaxCurrent)
                    {
                        combined.MaxCurrent = sooProps.MaxCurrent;
                    }
                    if (sooProps.QuanityLoadsControlled > combined.QuanityLoadsControlled)
                    {
                        combined.QuanityLoadsControlled = sooProps.QuanityLoadsControlled;
                    }
                    if (sooProps.VoltageRatingMax > combined.VoltageRatingMax)
                    {
                        combined.VoltageRatingMax = sooProps.VoltageRatingMax;
                    }
                    // Zero or negative minimums are ignored; for example, 120, 0 and 277 merge to
                    // 120.
                    if (sooProps.VoltageRatingMin < combined.VoltageRatingMin && sooProps.VoltageRatingMin > 0)
                    {
                        combined.VoltageRatingMin = sooProps.VoltageRatingMin;
                    }
                }
            }

            // When no input had a positive minimum, the sentinel is turned back into 0.
            if (combined.VoltageRatingMin == int.MaxValue)
            {
                combined.VoltageRatingMin = 0;
            }

            
            // Mode is derived from the whole input list and not from the merged fields.
            combined.OccupancyMode = CombineOccupancyMode(sooProperties, combined);            

            return combined;
        }

        /// <summary>
        /// Returns NotSet when no device other than the lighting controllers has a nonzero
        /// detection type. With controllers present it picks, in priority order, the first mode any
        /// controller has: partial 50, partial 70, vacancy manual-on, vacancy, then auto-on. For
        /// example, controllers set to AutoOn and Vacancy give Vacancy. Without controllers, any
        /// switch device gives Vacancy; otherwise the result is AutoOn.
        /// </summary>
        private static SOOProperties.OccupancySensorMode CombineOccupancyMode(List<SOOProperties> sooProperties, SOOProperties combined)
        {
            var lightingControllers = sooProperties.Where((x) => x.LightingRelay);
            bool hasControllers = lightingControllers.ToList().Count > 0;

            // Compares against the enum's zero value, so devices with no detection technology are
            // not counted as sensors.
            var noneControllers = sooProperties.Where(x => x.LightingRelay == false && x.DetectionType != 0);
            if (noneControllers.ToList().Count <= 0)
            {
                // No occupancy sensing devices apart from the controllers
                return SOOProperties.OccupancySensorMode.NotSet;
            }

            if (hasControllers)
            {
                // Lighting Controllers, determine combined modes               
                bool hasP50 = false, hasP70 = false, hasV = false, hasVMO = false, hasAuto = false;

                foreach (var props in lightingControllers)
                {
                    switch (props.OccupancyMode)
                    {
                        case SOOProperties.OccupancySensorMode.AutoPartial50:
                            hasP50 = true;
                            break;
                        case SOOProperties.OccupancySensorMode.AutoPartial70:
                            hasP70 = true;
                            break;
                        case SOOProperties.OccupancySensorMode.VacancyManualOn:
                            hasVMO = true;
                            break;
                        case SOOProperties.OccupancySensorMode.Vacancy:
                            hasV = true;
                            break;
                        case SOOProperties.OccupancySensorMode.AutoOn:
                            hasAuto = true;
                            break;
                        default:
                            break;
                    }
                }

                if (hasP50)
                {
                    return SOOProperties.OccupancySensorMode.AutoPartial50;
                }
                else if (hasP70)
                {
                    return SOOProperties.OccupancySensorMode.AutoPartial70;
                }
                else if (hasVMO)
                {
                    return SOOProperties.OccupancySensorMode.VacancyManualOn;
                }
                else if (hasV)
                {
                    return SOOProperties.OccupancySensorMode.Vacancy;
                }
                else if (hasAuto)
                {
                    return SOOProperties.OccupancySensorMode.AutoOn;
                }
            }
            else
            {
                // Check to see if there are any devices with switching functionality
                var switchControllers = sooProperties.Where(x=> x.SwitchDevice);
                if (switchControllers.ToList().Count > 0)
                {                    
                    return SOOProperties.OccupancySensorMode.Vacancy;
                }

                // No controllers found, default to auto on
                return SOOProperties.OccupancySensorMode.AutoOn;
            }
           

            // Reached only when controllers exist but none carries one of the five listed modes.
            return SOOProperties.OccupancySensorMode.NotSet;
        }

        /// <summary>
        /// Each attempt names the row "Config N" with the counter post-incremented. The first
        /// attempt passes false and retries pass true, until the factory returns a row. For
        /// example, with counter 3, if "Config 3" yields null and "Config 4" succeeds, the counter
        /// ends at 5.
        /// </summary>
        private static SOO2Configuration GenerateSooLine(SOO2DataManager SOOMgr, SOOProperties sooProperties, ref int counter)
        {
            SOO2Configuration soo = SOO2Configuration.NewSOO2Configuration(SOOMgr, $"Config {counter++}", "", false);
            while (soo == null)
            {
                soo = SOO2Configuration.NewSOO2Configuration(SOOMgr, $"Config {counter++}", "", true);
            }

            // Returns the blank row; the callers in this class always pass the non-null result of
            // CombineProperties.
            if (sooProperties == null)
            {
                return soo;
            }


            // The mode section runs when a mode is set or any detection technology is present. A
            // NotSet mode with detection still selects occupancy or vacancy mode, based on
            // SwitchDevice.
            if (sooProperties.OccupancyMode != SOOProperties.OccupancySensorMode.NotSet || sooProperties.DetectionType != 0)
            {
                // Basic occupancy information
                SOO2Column col = null;
                switch (sooProperties.OccupancyMode)
                {
                    case SOOProperties.OccupancySensorMode.AutoOn:                        
                        if (sooProperties.SwitchDevice == false)
                        {
                            soo.SetCellValue("occupancy_mode", true);
                        }
                        else
                        {
                            // An auto-on device that is also a switch is written as vacancy mode.
                            soo.SetCellValue("vacancy_mode", true); // Switches are only vacancy, light will manual on
                        }
                        break;
                    case SOOProperties.OccupancySensorMode.AutoPartial50:
                        soo.SetCellValue("occupancy_mode", true);
                        soo.SetCellValue("occupied_level", 50);
                        // Column visibility lives on the shared data manager, so showing the level
                        // columns affects every row, not just this configuration.
                        col = SOOMgr.GetColumn("occupied_level");
                        if (col != null)
                        {
                            col.Visible = true;
                        }
                        col = SOOMgr.GetColumn("unoccupied_level");
                        if (col != null)
                        {
                            col.Visible = true;
                        }

                        break;
                    case SOOProperties.OccupancySensorMode.AutoPartial70:
                        soo.SetCellValue("occupancy_mode", true);
                        soo.SetCellValue("occupied_level", 70);

                        col = SOOMgr.GetColumn("occupied_level");
                        if (col != null)
                        {
                            col.Visible = true;
                        }
                        col = SOOMgr.GetColumn("unoccupied_level");
                        if (col != null)
                        {
                            col.Visible = true;
                        }
                        break;
                    case SOOProperties.OccupancySensorMode.VacancyManualOn:
                        soo.SetCellValue("vacancy_mode", true);
                        break;
                    case SOOProperties.OccupancySensorMode.Vacancy:
                        soo.SetCellValue("vacancy_mode", true);
                        break;
                    case SOOProperties.OccupancySensorMode.NotSet:
                        if (sooProperties.SwitchDevice == false)
                        {
                            soo.SetCellValue("occupancy_mode", true);
                        }
                        else
                        {
                            soo.SetCellValue("vacancy_mode", true);
                        }
                        break;
                    default:
                        break;
                }
            }

            // The casts assume these cells hold bools. A timeout is written only when some mode is
            // active. Seconds become minutes by integer division, so 150 seconds gives 2 and 1200
            // gives 20. A zero timeout gives the default of 10 minutes.
            if ((bool)soo.GetCellValue("vacancy_mode") || (bool)soo.GetCellValue("occupancy_mode") || (bool)soo.GetCellValue("restricted_vacancy_mode"))
            {
                if (sooProperties.DefaultTimeOutSeconds != 0)
                {
                    soo.SetCellValue("sensor_time_out", (int)(sooProperties.DefaultTimeOutSeconds / 60));// timeout value in minutes
                }
                else 
                {
                    soo.SetCellValue("sensor_time_out", 10);
                }
            }

            // The partial modes have already written 50 or 70; any other row with an empty level
            // gets full output, 100.
            if ((int)soo.GetCellValue("occupied_level") == 0)
            {
                soo.SetCellValue("occupied_level", 100);
            }

            // Technologies
            if (sooProperties.DetectionType == SOOProperties.OccupancyTechnology.Dual)
            {
                soo.SetCellValue("dual_technology", true);
            }

            // Schedule Information
            if (sooProperties.TimeScheduleCapable)
            {
                // Schedule-capable rows get an 08:00 to 18:00 schedule, and override follows
                // whether a switch device is present.
                soo.SetCellValue("schedule_on", new SOO2DataManager.TimeOfDayEntry(8, 0));
                soo.SetCellValue("schedule_off", new SOO2DataManager.TimeOfDayEntry(18, 0));
                soo.SetCellValue("schedule_override", sooProperties.SwitchDevice);
            }

            // Control Options
            soo.SetCellValue("manual_onoff", sooProperties.OnOffSwitch);
            soo.SetCellValue("manual_dimming", sooProperties.DimmerSwitch);
            soo.SetCellValue("key_switch", sooProperties.KeySwitch);
            soo.SetCellValue("scene_control", sooProperties.SceneSwitch);
            soo.SetCellValue("graphic_touchscreen", sooProperties.GraphicalTouchscreen);

            // Daylight Harvesting
            if (sooProperties.PhotoSensing != null)
            {
                // Dimming takes precedence; switching is chosen only when dimming is absent and a
                // dual-zone, inhibit or on/off photocell is present. Both paths set a target level
                // of 30.
                if (sooProperties.PhotoSensing.Contains(SOOProperties.PhotocellTechnology.Dimming))
                {
                    soo.SetCellValue("dl_dimming", true);
                    soo.SetCellValue("target_lighting levels", 30);
                }
                else if (sooProperties.PhotoSensing.Contains(SOOProperties.PhotocellTechnology.DualZone)
                    || sooProperties.PhotoSensing.Contains(SOOProperties.PhotocellTechnology.Inhibit)
                    || sooProperties.PhotoSensing.Contains(SOOProperties.PhotocellTechnology.OnOff))
                {
                    soo.SetCellValue("dl_switching", true);
                    soo.SetCellValue("target_lighting levels", 30);
                }
            }

            if (sooProperties.Environmnet != null)
            {               
                // Set only when the environment list exists; CheckRoomOnlyProperties overwrites
                // this cell afterwards.
                soo.SetCellValue("exterior_location", sooProperties.Environmnet.Contains("Outdoor"));
            }
            // The wet_location and av_interface cells written here are likewise overwritten by
            // CheckRoomOnlyProperties.
            soo.SetCellValue("plug_load_control", sooProperties.PlugloadRelay);
            soo.SetCellValue("wet_location", sooProperties.WetLocation);
            soo.SetCellValue("bas_interface", sooProperties.BACnet);
            soo.SetCellValue("av_interface", sooProperties.AVInterface);
            soo.SetCellValue("local_contact_input", sooProperties.DryContactInput);
            soo.SetCellValue("local_contact_output", sooProperties.DryContactOutput);
            soo.SetCellValue("battery_backup", sooProperties.UL924);

            return soo;
        }

        /// <summary>
        /// Wet location and exterior are set only if every room-only product has them; AV interface
        /// is set if any one does. An empty list clears all three. The results overwrite the cells
        /// on config. For example, two products with WetLocation true and false give false.
        /// </summary>
        private static void CheckRoomOnlyProperties(List<SOOProperties> properties, ref SOO2Configuration config)
        {
            bool wetLocation = true;
            bool outdoor = true;
            bool avInterface = false;
            if (properties.Count == 0)
            {
                wetLocation = false;
                outdoor = false;
            }
            else
            {
                foreach(SOOProperties sooProp in properties)
                {
                    // Because wetLocation starts true and can only become false, this clears it as
                    // soon as any product is not rated wet.
                    if (sooProp.WetLocation != wetLocation)
                    {
                        wetLocation = false;
                    }
                    if (sooProp.Environmnet != null)
                    {
                        if (!sooProp.Environmnet.Contains("Outdoor"))
                        {
                            outdoor = false;
                        }
                    }
                    else
                    {
                        // A product with no environment list counts as not outdoor.
                        outdoor = false;
                    }
                    if (sooProp.AVInterface)
                    {
                        avInterface = true;
                    }
                    // Once all three results can no longer change, the remaining products are
                    // skipped.
                    if (!wetLocation && !outdoor && avInterface)
                    {
                        break;
                    }
                }
            }

            config.SetCellValue("wet_location", wetLocation);
            config.SetCellValue("exterior_location", outdoor);
            config.SetCellValue("av_interface", avInterface);
        }

        /// <summary>
        /// For each starting node, checks the node itself and every ancestor up to the root,
        /// collecting the product ID of each network-level product. An ancestor shared by several
        /// starting nodes is added once per node, so the list can hold duplicates.
        /// </summary>
        public static List<int> FindNetworkDeviceProductIDs(ConnectionNode[] nodes)
        {
            List<int> productIDs = new List<int>();
            foreach (ConnectionNode startNode in nodes)
            {
                ConnectionNode node = startNode;
                do
                {
                    if (Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID).IsNetworkLevel())
                    {
                        productIDs.Add(node.Product.ProductID);
                    }
                    node = node.Parent;
                } while (node != null);
            }

            return productIDs;
        }


        /// <summary>
        /// Depth-first walk over descendants. A child in the same drawing is added and descended
        /// into only when the product-room map places it in the same room as its parent; otherwise
        /// that branch stops. A child in a different drawing is always added and descended into, so
        /// crossing drawings does not end the walk. Room lookup uses the insert's Product.ID, while
        /// the schedule's ProductID is what gets collected.
        /// </summary>
        private static void TravelDownNodesUntilOutOfRoom(ConnectionNode node, ref List<int> prodIDs, Dictionary<int, Dictionary<Room, List<ProductInsert>>> dwgRoomProducts)
        {
            if (node.HasChildren)
            {
                foreach (var child in node.Children)
                {
                    if (node.DrawingID == child.DrawingID)
                    {
                        // The product-to-room map is fetched again for every child examined.
                        var rooms = Project.Instance.GetDrawingData(node.DrawingID).EntMgr.GetProductRoomList();

                        if (rooms.ContainsKey(child.Product.ID) && rooms.ContainsKey(node.Product.ID) && rooms[node.Product.ID] == rooms[child.Product.ID])
                        {
                            prodIDs.Add(child.Product.ProductID);
                            TravelDownNodesUntilOutOfRoom(child, ref prodIDs, dwgRoomProducts);
                        }
                    }
                    else
                    {
                        prodIDs.Add(child.Product.ProductID);
                        TravelDownNodesUntilOutOfRoom(child, ref prodIDs, dwgRoomProducts);
                    }
                }
            }
        }

        /// <summary>
        /// Climbs to the parent while it is in the same room, or in a different drawing, adding
        /// each one. Then, at every level, it adds same-room siblings in the same drawing and walks
        /// their descendants. For example, with sensor S and device D under controller C in one
        /// room, starting at S collects C, then D and D's subtree.
        /// </summary>
        private static void TravelUpNodesUntilOutOfRoom(ConnectionNode node, ref List<int> prodIDs, Dictionary<int, Dictionary<Room, List<ProductInsert>>> dwgRoomProducts)
        {
            if (node.Parent != null)
            {                
                if (node.DrawingID == node.Parent.DrawingID)
                {
                    var rooms = Project.Instance.GetDrawingData(node.DrawingID).EntMgr.GetProductRoomList();

                    if (rooms.ContainsKey(node.Parent.Product.ID) && rooms.ContainsKey(node.Product.ID) && rooms[node.Product.ID] == rooms[node.Parent.Product.ID])
                    {
                        prodIDs.Add(node.Parent.Product.ProductID);
                        TravelUpNodesUntilOutOfRoom(node.Parent, ref prodIDs, dwgRoomProducts);
                    }
                }
                else
                {
                    prodIDs.Add(node.Parent.Product.ProductID);
                    TravelUpNodesUntilOutOfRoom(node.Parent, ref prodIDs, dwgRoomProducts);
                }

                // The sibling check runs even when the parent itself was in another room and was
                // not added.
                if (node.Parent.Children.Count > 1)
                {
                    foreach (var child in node.Parent.Children)
                    {
                        if (node.Product.ID != child.Product.ID && node.DrawingID == child.DrawingID)
                        {
                            var rooms = Project.Instance.GetDrawingData(node.DrawingID).EntMgr.GetProductRoomList();

                            if (rooms.ContainsKey(child.Product.ID) && rooms.ContainsKey(node.Product.ID) && rooms[node.Product.ID] == rooms[child.Product.ID])
                            {
                                prodIDs.Add(child.Product.ProductID);
                                TravelDownNodesUntilOutOfRoom(child, ref prodIDs, dwgRoomProducts);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the downward and upward walks from each of the room's nodes. Only relatives are
        /// collected, not the starting nodes themselves, unless one is reached as another's
        /// relative. The list may contain duplicates, which the callers absorb in a set.
        /// </summary>
        private static List<int> FindCrossConnectedProductIDs(ConnectionNode[] nodes, Dictionary<int, Dictionary<Room, List<ProductInsert>>> dwgRoomProducts)
        {
            List<int> productIDs = new List<int>();
            foreach(ConnectionNode startNode in nodes)
            {
                TravelDownNodesUntilOutOfRoom(startNode, ref productIDs, dwgRoomProducts);
                TravelUpNodesUntilOutOfRoom(startNode, ref productIDs, dwgRoomProducts);
            }

            return productIDs;
        }
    }
}
