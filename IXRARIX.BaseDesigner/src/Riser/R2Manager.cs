/*
 * Builds and lays out riser diagrams: grids of nodes showing how product inserts in the project
 * drawings are wired, split into network, bridge-port and room risers. GenerateAllRisers collects
 * room membership and placed inserts from every drawing, walks the connection tree to pick start
 * nodes for each riser kind, and calls GenerateRisers in parallel. GenerateRisers places nodes on
 * x/y cells through LineGenerationWalk or TreeGenerationWalk, then SplitRiserToFit breaks any
 * riser past the project's row and column limits into numbered parts joined by paired link nodes.
 * The pass then pairs cross-room links, titles, sorts and numbers the risers, and assigns link
 * letters. Working state such as roomInserts, the in-progress riser sets and
 * roomRiserLinksToConnect is held in instance fields shared by these steps and is only filled
 * during a generation. Static helpers derive page scale and row limits from the riser page size.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using static IXRARIX.BaseDesigner.Products.WireConnectionRule;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.Print;
using IXRARIX.Project;
using Product = IXRARIX.BaseDesigner.Information.Product;

namespace IXRARIX.BaseDesigner.Riser
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Holds the current risers and all working state for a generation pass; each GenerateAllRisers
    /// call on the same instance replaces the stored risers.
    /// </summary>
    public class R2Manager
    {
        /// <summary>
        /// Divisor used in GetMaxRows on page size values from ApplicationSettings.ImperialSizes,
        /// so they can be compared with the cell spacings below.
        /// </summary>
        public const double dpi = 100d;
        public const double padding = 2d;
        public const int pageMargins = 25;
        /// <summary>
        /// GetMaxRows counts this twice and scales it by autoRiserScale when it reserves room on
        /// the page; at scale 1 it takes 4 units off the height before the dpi division.
        /// </summary>
        public const double titleBlockWidth = 2d;
        public const double xOffset = -3.5d;
        /// <summary>
        /// Subtracted after scaling in GetMaxRows; at zero it leaves the row count unchanged.
        /// </summary>
        public const double yOffset = 0d;
        /// <summary>
        /// Cell spacing for network risers; GetMaxRows divides the usable page height by the Y
        /// value times autoRiserScale.
        /// </summary>
        public const double networkcellSpacingX = 4.4d;
        public const double networkcellSpacingY = 4.2d;
        /// <summary>
        /// Cell spacing for bridge-port and room risers; GetMaxRows uses the Y value, and
        /// ScaleFromCols uses the X value, which cancels out of its ratio.
        /// </summary>
        public const double nonNetworkcellSpacingX = 4.375d;
        public const double nonNetworkcellSpacingY = 4d;
        /// <summary>
        /// Starts true, so a new manager reports that risers still have to be built.
        /// </summary>
        private bool _regenerationRequired = true;
        public R2Manager()
        {
            printSettings = new PrintSettings();
        }

        /// <summary>
        /// Assigning true while the flag is false may regenerate at once instead of storing the
        /// flag; every other assignment just stores the value.
        /// </summary>
        public bool regenerationRequired
        {
            get
            {
                return _regenerationRequired;
            }
            set
            {
                if (value && !_regenerationRequired)
                {
                    // Immediate regeneration needs loaded properties and designs and
                    // AutogenerateRisers enabled; without them the flag is only stored.
                    if (Project.Project.Instance.Properties != null && Project.Project.Instance.Designs != null && Project.Project.Instance.Properties.AutogenerateRisers)
                    {
                        bool hasUnlockedPage = false;
                        // Stops at the first entry whose UnlockedPage is false; hasUnlockedPage
                        // then blocks the immediate regeneration, so GenerateAllRisers runs only
                        // when every print entry reports UnlockedPage as true. That call sets the
                        // flag back to false itself.
                        foreach (var drawData in Project.Project.Instance.GetPrintDesignerData())
                        {
                            if (!drawData.UnlockedPage)
                            {
                                hasUnlockedPage = true;
                                break; //don't need to search further
                            }
                        }
                        if (!hasUnlockedPage)
                        {
                            GenerateAllRisers();
                        }
                        else
                        {
                            _regenerationRequired = value;
                        }
                    }
                    else
                    {
                        _regenerationRequired = value;
                    }
                }
                else
                {
                    _regenerationRequired = value;
                }
            }
        }

        /// <summary>
        /// These options are overwritten from user settings and project properties at the start of
        /// every GenerateAllRisers call, so values set from outside only last until the next
        /// generation.
        /// </summary>
        public bool groupSimilarUnconnectedProducts = true;
        public bool groupSimilarConnectedProducts = true;
        public bool includeRoomlessRisers = true;
        public bool includeSSIRisers = true;
        public bool ShowDeviceAddress = true;
        public bool includeUnconnectedSSI = true;

        /// <summary>
        /// Wire types whose connections may produce risers; rebuilt from IncludedRiserWireTypes
        /// each generation. The checks in GenerateAllRisers treat null as allowing every type.
        /// </summary>
        public ConcurrentHashSet<WireConnectionRule.ConnectionWire> allowedWireTypes;
        /// <summary>
        /// When true, grouping of identical inserts, connected or standalone, only applies to
        /// luminaires.
        /// </summary>
        public bool groupOnlyLums = false;
        public PrintSettings printSettings;
        #region INTERNAL VARIABLES

        /// <summary>
        /// Guards GenerateAllRisers against running again while it runs, and makes ClearAllRisers
        /// defer its work to the end of the pass.
        /// </summary>
        private bool _generationInProgress = false;
        public bool generationInProgress
        {
            get
            {
                return _generationInProgress;
            }
        }

        /// <summary>
        /// Null until the first generation or clear; the getter then returns a new empty list on
        /// every call, so adding to that result stores nothing here. The bridge-port and room lists
        /// below behave the same way.
        /// </summary>
        private List<Riser2> _networkRisers = null;
        public List<Riser2> networkRisers
        {
            get
            {
                if (_networkRisers == null)
                {
                    return new List<Riser2>();
                }
                return _networkRisers;
            }
        }
        private List<Riser2> _bridgePortRisers = null;
        public List<Riser2> bridgePortRisers
        {
            get
            {
                if (_bridgePortRisers == null)
                {
                    return new List<Riser2>();
                }
                return _bridgePortRisers;
            }
        }
        private List<Riser2> _standaloneRoomRisers = null;
        public List<Riser2> standaloneRoomRisers
        {
            get
            {
                if (_standaloneRoomRisers == null)
                {
                    return new List<Riser2>();
                }
                return _standaloneRoomRisers;
            }
        }
        /// <summary>
        /// Concatenates network, bridge-port and room risers in that order into a new array;
        /// GenerateAllRisers numbers details in this order, so network risers get the lowest detail
        /// numbers.
        /// </summary>
        public Riser2[] allRisers
        {
            get
            {
                List<Riser2> retList = new List<Riser2>();
                if (_networkRisers != null)
                {
                    retList.AddRange(_networkRisers);
                }
                if (_bridgePortRisers != null)
                {
                    retList.AddRange(_bridgePortRisers);
                }
                if (_standaloneRoomRisers != null)
                {
                    retList.AddRange(_standaloneRoomRisers);
                }
                return retList.ToArray();
            }
        }

        /// <summary>
        /// Single merged start node standing in for every LAN cloud network start node; reset at
        /// each generation and on clear.
        /// </summary>
        private IXRARIX.BaseDesigner.Information.ConnectionNode lanNode = null;

        /// <summary>
        /// Collect risers, split parts included, while GenerateRisers runs in parallel; at the end
        /// of GenerateAllRisers they become the sorted public lists and are set back to null, so
        /// they are null outside a generation.
        /// </summary>
        private ConcurrentHashSet<Riser2> networkRisersInProgress = null;
        private ConcurrentHashSet<Riser2> bridgePortRisersInProgress = null;
        private ConcurrentHashSet<Riser2> standaloneRoomRisersInProgress = null;

        /// <summary>
        /// Schedule product IDs of network-level products, filled during preprocessing; the walks
        /// use them to decide where network risers stop.
        /// </summary>
        private ConcurrentHashSet<int> networkIDs;
        /// <summary>
        /// Schedule product IDs of Fresco touchscreens; TreeGenerationWalk lets these into network
        /// risers even though they are not network-level.
        /// </summary>
        private HashSet<int> frescoIDs;

        /// <summary>
        /// Set when ClearAllRisers is called mid-generation; GenerateAllRisers runs the clear after
        /// it finishes and resets the flag.
        /// </summary>
        private bool clearAfterGeneration = false;

        #endregion

        #region Riser Generation Functions
        /// <summary>
        /// Scale for the project's riser page size, narrowed further by ScaleFromCols when more
        /// than 10 columns are configured; the project properties are read on every access.
        /// </summary>
        public static double autoRiserScale
        {
            get
            {
                return ScaleFromCols(GetAutoRiserScaleFromPageSize(Project.Project.Instance.Properties.RiserPageSize));
            }
        }
        /// <summary>
        /// Maps the second entry of the page size, treated as a height, to a fixed scale by
        /// thresholds; an unknown page size keeps the 4800 default and so gets scale 1. Example:
        /// 3700 is below 4200 but at least 3600, giving 0.74; 1000 falls through to 0.10.
        /// </summary>
        public static double GetAutoRiserScaleFromPageSize(string pageSize)
        {
            double height = 4800;
            if (IXRARIX.Project.ApplicationSettings.ImperialSizes.ContainsKey(pageSize))
            {
                height = IXRARIX.Project.ApplicationSettings.ImperialSizes[pageSize][1];
            }
            if (height >= 4800)
            {
                return 1d;
            }
            else if (height >= 4200)
            {
                return 0.86d;
            }
            else if (height >= 3600)
            {
                return 0.74d;
            }
            else if (height >= 1800)
            {
                return 0.34d;
            }
            else if (height >= 1700)
            {
                return 0.31;
            }
            else
            {
                return 0.10;
            }
        }

        /// <summary>
        /// Shrinks the scale so more than 10 columns fit in the width 10 columns take at that
        /// scale; the X spacing cancels, leaving scale × 10 / columns. Example: scale 0.74 with 20
        /// columns gives 0.37. At 10 columns or fewer the scale comes back unchanged.
        /// </summary>
        static double ScaleFromCols(double scale)
        {
            if (Project.Project.Instance.Properties.RiserMaxCols > 10)
            {
                return (scale * nonNetworkcellSpacingX * 10) / (nonNetworkcellSpacingX * Project.Project.Instance.Properties.RiserMaxCols);
            }
            return scale;
        }

        /// <summary>
        /// Returns how many rows of riser cells fit on a page. With no settings or user loaded it
        /// returns 10 without reading the page size. pageSize defaults to the project's riser page
        /// size, whose first entry is taken as the height, falling back to 3600 when the size is
        /// unknown.
        /// </summary>
        public static int GetMaxRows(R2Identifier.RiserTypes riserType, string pageSize = null)
        {
            if (IXRARIX.Project.Project.Instance.settings == null || IXRARIX.Project.Project.Instance.settings.User == null)
            {
                return 10;
            }

            double height = 3600;
            string ps = pageSize;
            if (ps == null) ps = IXRARIX.Project.Project.Instance.Properties.RiserPageSize;
            if (IXRARIX.Project.ApplicationSettings.ImperialSizes.ContainsKey(ps))
            {
                height = IXRARIX.Project.ApplicationSettings.ImperialSizes[ps][0];
            }

            //50 is the boarder margins fpr the printed page.
            height = (height - 50 - (titleBlockWidth * 2 * autoRiserScale)) / R2Manager.dpi - yOffset * autoRiserScale;

            // Example at autoRiserScale 1 and height 3600: (3600 − 50 − 4) / 100 − 0 = 35.46, so
            // network risers get floor(35.46 / 4.2) = 8 rows and other risers floor(35.46 / 4) = 8
            // rows.
            int retVal;
            if (riserType == R2Identifier.RiserTypes.network)
            {
                retVal = (int)Math.Floor(height / (R2Manager.networkcellSpacingY * autoRiserScale));
            }
            else
            {
                retVal = (int)Math.Floor(height / (R2Manager.nonNetworkcellSpacingY * autoRiserScale));
            }
            // Small pages or large scales can give fewer rows, so 4 acts as the floor.
            if (retVal < 4) return 4;
            return retVal;
        }
        /// <summary>
        /// Linear search of the list for the identity's riser kind, matching the identity with ==
        /// and the part number; returns null when that list was never built, when nothing matches,
        /// or for any other riser kind.
        /// </summary>
        public Riser2 GetRiser(R2Identifier identity, int partNumber)
        {
            if (identity.riserType == R2Identifier.RiserTypes.network)
            {
                if (_networkRisers == null)
                {
                    return null;
                }
                foreach (Riser2 r2 in _networkRisers)
                {
                    if (r2.identity == identity && r2.partNum == partNumber)
                    {
                        return r2;
                    }
                }
            }
            else if (identity.riserType == R2Identifier.RiserTypes.bridge_port)
            {
                if (_bridgePortRisers == null)
                {
                    return null;
                }
                foreach (Riser2 r2 in _bridgePortRisers)
                {
                    if (r2.identity == identity && r2.partNum == partNumber)
                    {
                        return r2;
                    }
                }
            }
            else if (identity.riserType == R2Identifier.RiserTypes.room)
            {
                if (_standaloneRoomRisers == null)
                {
                    return null;
                }
                foreach (Riser2 r2 in _standaloneRoomRisers)
                {
                    if (r2.identity == identity && r2.partNum == partNumber)
                    {
                        return r2;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a room label to every drawing entity placed in that room, including inserts inside
        /// symbol group drawings; rooms with a null label share the empty key. Rebuilt on each
        /// GenerateAllRisers call and kept afterwards for GetInsertRoomName.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentBag<DrawingEntity>> roomInserts = null;
        /// <summary>
        /// Scans every room bag for an entity with the given drawing and insert IDs and returns the
        /// first room label found. An empty string means no room, no room table yet, or a room with
        /// a blank label, and callers treat all three alike; the cost grows with the total number
        /// of room inserts.
        /// </summary>
        private string GetInsertRoomName(int drawID, int insertID)
        {
            if (roomInserts == null)
            {
                return "";
            }
            foreach (string room in roomInserts.Keys)
            {
                foreach (DrawingEntity de in roomInserts[room])
                {
                    if (de.DrawingID == drawID && de.EntityID == insertID)
                    {
                        return room;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Builds the text label shown with a riser node from zone labels, the insert name and the
        /// SwitchZone attribute, combined according to which of the three are present. Example:
        /// zones "Z1, Z2", name "Office" and switch "A" give "Z1, Z2-(Office, A)"; name and switch
        /// alone give "Office, A"; zones alone give just the zones. A DC hub group's product name
        /// goes on a line above it, and a gateway's catalog on a line below it. A missing insert
        /// gives "".
        /// </summary>
        private string GetInsertGroup(int drawID, int insertID)
        {
            ProductInsert ins = Project.Project.Instance.GetProductInsert(drawID, insertID);
            if (ins == null)
            {
                return "";
            }
            string ret = ins.Name ?? "";
            string autoSwitch = "";
            // The attribute is optional; a missing or null value counts as no switch text.
            if (ins.Attributes.ContainsKey("SwitchZone"))
            {
                autoSwitch = ins.Attributes["SwitchZone"].Value ?? "";
            }
            string zoneList = "";
            string prevProd = null;
            int drawingID = drawID;
            ProductInsert prod = ins;
            // When the insert lives inside a symbol group drawing, zones are looked up for the
            // group's own insert in its parent drawing rather than for the inner insert.
            DrawingEntity? groupEnt = Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(drawID);
            if (groupEnt != null)
            {
                drawingID = groupEnt.Value.DrawingID;
                prod = groupEnt.Value.Ent as ProductInsert;

                SymbolGroup grp = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(drawID);
                // For a DC hub group the group product's name is kept so it can head the label.
                if (grp.IsDCHUB)
                {
                    prevProd = prod.Name;
                }
            }
            // Joins non-blank zone labels with ", " in the order the zone manager returns them.
            foreach (Zone zone in Project.Project.Instance.ZoneManager.GetProductZone(prod, drawingID))
            {
                if (!string.IsNullOrWhiteSpace(zone.Label))
                {
                    if (zoneList.Length > 0)
                    {
                        zoneList += ", " + zone.Label;
                    }
                    else
                    {
                        zoneList = zone.Label;
                    }
                }
            }
            // Line breaks are stripped from each part, so the finished label only contains the
            // separators added here.
            zoneList = StringHelper.RemoveLineBreaks(zoneList);
            ret = StringHelper.RemoveLineBreaks(ret);
            autoSwitch = StringHelper.RemoveLineBreaks(autoSwitch);
            Product p = Project.Project.Instance.ProductSchedule.GetProduct(ins.ProductID);
            // The device count goes onto the name before hasGroup is computed, so a gateway with a
            // blank name still counts as having group text. Example: 3 of 10 devices gives "Name
            // (3/10 Devices)".
            if (Project.Project.Instance.settings.User.ShowDeviceCountOnNecy && p != null && (p.IsGateway()))
            {
                int count = Connection.GetGatewayDeviceCount(insertID, drawID);
                int max = Connection.GetMaxNecyDevices(drawID, insertID);
                ret = ret + string.Format(" ({0}/{1} Devices)", count, max);
            }

            bool hasZone = !string.IsNullOrWhiteSpace(zoneList);
            bool hasGroup = !string.IsNullOrWhiteSpace(ret);
            bool hasAuto = !string.IsNullOrWhiteSpace(autoSwitch);

            string retVal = "";
            if (hasZone)
            {
                if (hasGroup)
                {
                    if (hasAuto)
                    {
                        retVal = string.Format("{0}-({1}, {2})", zoneList, ret, autoSwitch);
                    }
                    else
                    {
                        retVal = string.Format("{0}-({1})", zoneList, ret);
                    }
                }
                else
                {
                    if (hasAuto)
                    {
                        retVal = string.Format("{0}-({1})", zoneList, autoSwitch);
                    }
                    else
                    {
                        retVal = zoneList;
                    }
                }
            }
            else
            {
                if (hasGroup)
                {
                    if (hasAuto)
                    {
                        retVal = string.Format("{0}, {1}", ret, autoSwitch);
                    }
                    else
                    {
                        retVal = string.Format("{0}", ret);
                    }
                }
                else
                {
                    if (hasAuto)
                    {
                        retVal = string.Format("{0}", autoSwitch);
                    }
                }
            }
            // The DC hub name sits on its own line above everything else.
            if (!string.IsNullOrWhiteSpace(prevProd))
            {
                retVal = StringHelper.RemoveLineBreaks(prevProd) + "\r\n" + retVal;
            }
            // Gateways always get their catalog on a final line, even when nothing else was built.
            if (p != null && p.IsGateway())
            {
                retVal = retVal + string.Format("\r\n{0}", p.Catalog);
            }
            return retVal;
        }

        /// <summary>
        /// Decides which products, when placed but never reached by a connection walk, still show
        /// on room risers as standalone inserts. Luminaires among nLight enabled, nLight Air, LAN
        /// cloud or Fresco products qualify; other products of those families qualify unless
        /// IsNECYD, IsNECYDEXT150 or IsNComKit holds or the catalog is null. Sensor switches
        /// qualify only while both includeUnconnectedSSI and includeSSIRisers are true, and
        /// GenerateAllRisers sets those before it calls this.
        /// </summary>
        public bool IncludeUnconnectedInsertsInRoomRisers(Product prod)
        {
            if (prod.IsnLightEnabled() || prod.IsnLightAir() || prod.IsLANCloud() || prod.IsFresco())
            {
                //controls and stuff start the network risers.  Luminaire start network risers and a bunch of special case network risers
                if (prod.Type == Product.ObjectType.Luminaire)
                {
                    return true;
                }
                else if (!prod.IsNECYD() && !prod.IsNECYDEXT150() && prod.Catalog != null && !prod.IsNComKit()) //these are handled as special cases below
                {
                    return true;
                }
            }
            else if (prod.IsSensorSwitch() && includeUnconnectedSSI && includeSSIRisers)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the wire type an unconnected product's standalone riser is filed under: nLight
        /// Air gives LowVoltage, Fresco gives A4, sensor switches give LowVoltage when their
        /// connectivity rules list it and LineVoltage otherwise, and every other product gives
        /// CAT5. GenerateAllRisers drops products whose result is not in allowedWireTypes.
        /// </summary>
        public IXRARIX.BaseDesigner.Products.WireConnectionRule.ConnectionWire GetWireGroupForUnconnectedProducts(Product prod)
        {
            if (prod.IsnLightAir())
            {
                return WireConnectionRule.ConnectionWire.LowVoltage;
            }
            else if (prod.IsFresco())
            {
                return WireConnectionRule.ConnectionWire.A4;
            }
            else if (prod.IsSensorSwitch())
            {
                ConnectivityProperties cp = prod.GetProperty<ConnectivityProperties>();
                if (cp != null && cp.WireConnectionRules != null && cp.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.LowVoltage))
                {
                    return WireConnectionRule.ConnectionWire.LowVoltage;
                }
                else
                {
                    return WireConnectionRule.ConnectionWire.LineVoltage;
                }
            }
            else
            {
                return WireConnectionRule.ConnectionWire.CAT5;
            }
        }

        /// <summary>
        /// Room-boundary link nodes waiting to be paired: the link, the connection's wire type ID,
        /// the entity on this link's side and the entity on the far side. A start link records
        /// (start insert, its parent) and a walk link records (parent, child), so the two links of
        /// one connection meet when one's third item equals the other's fourth.
        /// </summary>
        private ConcurrentBag<Tuple<R2RiserLinkNode, int, DrawingEntity, DrawingEntity>> roomRiserLinksToConnect;

        /// <summary>
        /// Finds the extra device drawn beside a riser node. Gateways always get an empty
        /// R2ParasiteNode with no connection node. For a connection on the default wire type whose
        /// product is a relay-capable nLight enabled product or a luminaire, the same insert is
        /// looked up on the line voltage wire, and a shunt found as its parent or, failing that,
        /// the first shunt child is returned. Otherwise null, including whenever node is omitted
        /// and the product is not a gateway.
        /// </summary>
        private R2ParasiteNode GetParasiteNode(int drawingID, int insertID, IXRARIX.BaseDesigner.Information.ConnectionNode node = null)
        {
            ProductInsert ins = Project.Project.Instance.GetProductInsert(drawingID, insertID);
            int nLineID = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
            if (ins != null)
            {
                Product prod = Project.Project.Instance.ProductSchedule.GetProduct(ins.ProductID);
                if (prod != null)
                {
                    if (prod.IsGateway())
                    {
                        return new R2ParasiteNode();
                    }
                    else if (node != null && node.WireTypeID == nLineID && (prod.IsnLightEnabled() && prod.HasRelayProperty() || prod.Type == Product.ObjectType.Luminaire))
                    {
                        Product lvWireType = Project.Project.Instance.ProductSchedule.GetLineVoltageWireType();
                        if (lvWireType != null)
                        {
                            IXRARIX.BaseDesigner.Information.ConnectionNode parentNode = Project.Project.Instance.Connections.FindProductNode(insertID, drawingID, lvWireType.ID);
                            if (parentNode != null)
                            {
                                // A shunt parent takes precedence over any shunt child.
                                if (parentNode.Parent != null)
                                {
                                    Product pPaProd = Project.Project.Instance.ProductSchedule.GetProduct(parentNode.Parent.Product.ProductID);
                                    if (pPaProd != null && pPaProd.IsShunt())
                                    {
                                        return new R2ParasiteNode() { node = parentNode.Parent, productID = parentNode.Parent.Product.ProductID };
                                    }
                                }
                                foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in parentNode.Children)
                                {
                                    Product pChProd = Project.Project.Instance.ProductSchedule.GetProduct(child.Product.ProductID);
                                    if (pChProd != null && pChProd.IsShunt())
                                    {
                                        return new R2ParasiteNode() { node = child, productID = child.Product.ProductID };
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Special-case riser symbols loaded once by GenerateSpecialCaseBlockDefs; a field stays
        /// null when its file is missing or imports empty. ecyReplBlockDef is instead filled from a
        /// product's own riser model file by GenerateEcyBlockFromRiserFile.
        /// </summary>
        private BlockDefinition bridgeBlockDef;
        private BlockDefinition bridgeKitBlockDef;
        private BlockDefinition bridge347KitBlockDef;
        private BlockDefinition necydBlockDef;
        private BlockDefinition ecyReplBlockDef;
        private BlockDefinition necydExt150BlockDef;
        private BlockDefinition necygfxBlockDef;
        private BlockDefinition necygfx347BlockDef;
        private BlockDefinition necyAirBlockDef;
        private BlockDefinition necyAir347BlockDef;

        /// <summary>
        /// Lists extra blocks to draw with a gateway node, chosen from its neighbours in the
        /// connection tree. A touchscreen child or parent on the default wire adds the graphic
        /// block, the 347 variant when the catalog contains 347. On the USB wire an EXT150
        /// neighbour adds the EXT150 block; otherwise an NECYD neighbour adds the NECYD block, or
        /// the ECY block when that product's catalog starts with E. Non-gateways and null arguments
        /// give an empty list, and blocks that did not load are left out.
        /// </summary>
        public List<BlockDefinition> GetSpecialCaseOptions(R2Node node, Product prod)
        {
            List<BlockDefinition> retVal = new List<BlockDefinition>();

            if (node == null || prod == null)
            {
                return retVal;
            }

            if (prod.IsGateway())
            {
                bool is347 = false;
                bool hasFres = false;
                bool hasEXT150 = false;
                bool hasNECYD = false;
                bool hasNECYDisECY = false; //NECYDECY replacement
                DrawingEntity? nodeDE = null;
                if (prod.Catalog != null && prod.Catalog.Contains("347"))
                {
                    is347 = true;
                }
                // The connection lookups need a drawing entity: a product node uses its first
                // insert, a parasite node builds one from its connection node.
                R2ProductNode pNode = node as R2ProductNode;
                if (pNode != null)
                {
                    if (pNode.drawEnts != null && pNode.drawEnts.Count > 0)
                    {
                        nodeDE = pNode.drawEnts.FirstOrDefault();
                    }
                }
                else
                {
                    R2ParasiteNode parNode = node as R2ParasiteNode;
                    if (parNode != null && parNode.node != null && parNode.node.Product != null)
                    {
                        nodeDE = new DrawingEntity(parNode.node.DrawingID, parNode.node.Product);
                    }
                }

                if (nodeDE.HasValue)
                {
                    IXRARIX.BaseDesigner.Information.ConnectionNode nLineNode = Project.Project.Instance.Connections.FindProductNode(nodeDE.Value.EntityID, nodeDE.Value.DrawingID, Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID);
                    if (nLineNode != null)
                    {
                        if (nLineNode.Children != null)
                        {
                            // One touchscreen child is enough, so the loop breaks; the parent
                            // check below can still set the flag.
                            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in nLineNode.Children)
                            {
                                if (child.Product != null)
                                {
                                    var childProd = Project.Project.Instance.ProductSchedule.GetProduct(child.Product.ProductID);
                                    if (childProd != null && childProd.IsGatewayTouchscreen())
                                    {
                                        hasFres = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (nLineNode.Parent != null)
                        {
                            IXRARIX.BaseDesigner.Information.ConnectionNode parent = nLineNode.Parent;
                            if (parent.Product != null)
                            {
                                var parentProd = Project.Project.Instance.ProductSchedule.GetProduct(parent.Product.ProductID);
                                if (parentProd != null && parentProd.IsGatewayTouchscreen())
                                {
                                    hasFres = true;
                                }
                            }
                        }
                    }
                    // The NECYD and EXT150 neighbours are searched on the USB wire node of the
                    // same insert.
                    IXRARIX.BaseDesigner.Information.ConnectionNode lvNode = Project.Project.Instance.Connections.FindProductNode(nodeDE.Value.EntityID, nodeDE.Value.DrawingID, Project.Project.Instance.ProductSchedule.GetUSBWireType().ID);
                    if (lvNode != null)
                    {
                        if (lvNode.Children != null)
                        {
                            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in lvNode.Children)
                            {
                                if (child.Product != null)
                                {
                                    var prodChild = Project.Project.Instance.ProductSchedule.GetProduct(child.Product.ProductID);
                                    if (prodChild != null)
                                    {
                                        if (prodChild.IsNECYDEXT150())
                                        {
                                            hasEXT150 = true;
                                            break;
                                        }
                                        else if (prodChild.IsNECYD())
                                        {
                                            hasNECYD = true;
                                            // An NECYD whose catalog starts with E selects the
                                            // replacement block, loaded from that product's riser
                                            // model file; GenerateEcyBlockFromRiserFile keeps the
                                            // first block it loads for all later calls.
                                            if (prodChild.Catalog.ToUpper().StartsWith("E"))
                                            {
                                                hasNECYDisECY = true;
                                                ecyReplBlockDef = GenerateEcyBlockFromRiserFile(prodChild.RiserModelFile);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (lvNode.Parent != null)
                        {
                            IXRARIX.BaseDesigner.Information.ConnectionNode parent = lvNode.Parent;
                            if (parent.Product != null)
                            {
                                var parentProd = Project.Project.Instance.ProductSchedule.GetProduct(parent.Product.ProductID);
                                if (parentProd != null)
                                {
                                    if (parentProd.IsNECYDEXT150())
                                    {
                                        hasEXT150 = true;
                                    }
                                    else if (parentProd.IsNECYD())
                                    {
                                        hasNECYD = true;
                                        if (parentProd.Catalog.ToUpper().StartsWith("E")) //we found the replacement
                                        {
                                            hasNECYDisECY = true;
                                            ecyReplBlockDef = GenerateEcyBlockFromRiserFile(parentProd.RiserModelFile);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Graphic blocks are added independently of the USB neighbours, so a gateway can
                // get both a graphic block and an NECYD or EXT150 block.
                if (hasFres)
                {
                    if (is347)
                    {
                        if (necygfx347BlockDef != null && necygfx347BlockDef.Symbol != null && necygfx347BlockDef.Symbol.Length > 0)
                        {
                            retVal.Add(necygfx347BlockDef);
                        }
                    }
                    else
                    {
                        if (necygfxBlockDef != null && necygfxBlockDef.Symbol != null && necygfxBlockDef.Symbol.Length > 0)
                        {
                            retVal.Add(necygfxBlockDef);
                        }
                    }
                }
                // EXT150 is checked first, so a gateway with both neighbour kinds gets only the
                // EXT150 block.
                if (hasEXT150)
                {
                    if (necydExt150BlockDef != null && necydExt150BlockDef.Symbol != null && necydExt150BlockDef.Symbol.Length > 0)
                    {
                        retVal.Add(necydExt150BlockDef);
                    }
                }
                else if (hasNECYD)
                {
                    // The ECY replacement is only offered when the standard NECYD block loaded.
                    if (necydBlockDef != null && necydBlockDef.Symbol != null && necydBlockDef.Symbol.Length > 0)
                    {
                        if (hasNECYDisECY)
                        {
                            retVal.Add(ecyReplBlockDef);
                        }
                        else
                        {
                            retVal.Add(necydBlockDef);
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns a block that replaces the normal riser symbol, or null to keep it. Bridges pick
        /// by catalog, ignoring case: kit and 347 give the 347 kit block, kit alone the kit block,
        /// anything else the plain bridge block. Hidden products inside a DC hub symbol group use
        /// the group product's riser model. nLight Air gateways with an NECYD or EXT150 child on
        /// the USB wire use the air block, its 347 variant when the catalog contains 347. The
        /// branches are exclusive in that order, so a hidden gateway never reaches the air check.
        /// </summary>
        public BlockDefinition GetSpecialCaseBlock(R2Node node, Product prod)
        {
            if (node == null || prod == null)
            {
                return null;
            }
            if (prod.IsBridge())
            {
                string catLow = prod.Catalog.ToLowerInvariant();
                if (catLow.Contains("kit"))
                {
                    if (catLow.Contains("347"))
                    {
                        return bridge347KitBlockDef;
                    }
                    else
                    {
                        return bridgeKitBlockDef;
                    }
                }
                else
                {
                    return bridgeBlockDef;
                }
            }
            else if (prod.Hidden)
            {
                R2ProductNode pNode = node as R2ProductNode;
                if (pNode != null && pNode.drawEnts != null && Project.Project.Instance.SymGroupManager != null && pNode.drawEnts.Count > 0)
                {
                    // The group is looked up from the drawing of the node's first insert, which is
                    // the group's inner drawing.
                    SymbolGroup grp = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(pNode.drawEnts.First().DrawingID);
                    if (grp != null && grp.IsDCHUB)
                    {
                        Product groupProd = Project.Project.Instance.ProductSchedule.GetProduct(grp.ProductID);
                        if (groupProd != null)
                        {
                            return groupProd.RiserModel;
                        }
                    }
                }
            }
            else if (prod.IsGateway() && prod.IsnLightAir())
            {
                bool is347 = false;
                if (prod.Catalog != null)
                {
                    is347 = prod.Catalog.ToLowerInvariant().Contains("347");
                }

                R2ProductNode pNode = node as R2ProductNode;
                if (pNode != null && pNode.drawEnts != null)
                {
                    if (pNode.drawEnts.Count > 0)
                    {
                        DrawingEntity de = pNode.drawEnts.First();
                        IXRARIX.BaseDesigner.Information.ConnectionNode touch = Project.Project.Instance.Connections.FindProductNode(de.EntityID, de.DrawingID, Project.Project.Instance.ProductSchedule.GetUSBWireType().ID);
                        if (touch != null && touch.Children != null)
                        {
                            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in touch.Children)
                            {
                                if (child.Product != null)
                                {
                                    Product prodChild = Project.Project.Instance.ProductSchedule.GetProduct(child.Product.ProductID);
                                    if (prodChild != null)
                                    {
                                        if (prodChild.IsNECYDEXT150() || prodChild.IsNECYD())
                                        {
                                            return is347 ? necyAir347BlockDef : necyAirBlockDef;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        private bool generatedSpecialCaseBlocks = false;
        /// <summary>
        /// Loads the special-case blocks from the RiserSpecialCase folder under the common products
        /// path, once per manager; later calls return at once. Files load in parallel and each
        /// worker writes only the field matching its own file name. Block IDs are minus the file's
        /// index plus 2, so -2 for the first file through -10 for the last, apart from the -1 used
        /// for the ECY block.
        /// </summary>
        public void GenerateSpecialCaseBlockDefs()
        {
            if (generatedSpecialCaseBlocks)
            {
                return;
            }

            string[] filenames = new string[]
            {
                 "nbrg8 riser.dwg",
                 "nbrg8kit riser.dwg",
                 "nbrg8347kit riser.dwg",
                 "necydext150 riser.dwg",
                 "necydnltairg2 riser.dwg",
                 "mvoltgfx riser.dwg",
                 "347gfx riser.dwg",
                 "necyair.dwg",
                 "necyair347.dwg"
            };

            //no need to cache, we don't allow editing any of these anywhere

            Parallel.ForEach(filenames, (filenName) =>
            {
                // Array.FindIndex finds the file's position by name, which works because the names
                // are distinct.
                BlockDefinition def = GenerateBlock(Path.Combine(Project.Project.Instance.Properties.CommonProductsPath, "RiserSpecialCase", filenName), -1 * (Array.FindIndex(filenames, s => s == filenName) + 2));
                switch (filenName)
                {
                    case "nbrg8 riser.dwg":
                        bridgeBlockDef = def;
                        break;
                    case "nbrg8kit riser.dwg":
                        bridgeKitBlockDef = def;
                        break;
                    case "nbrg8347kit riser.dwg":
                        bridge347KitBlockDef = def;
                        break;
                    case "necydext150 riser.dwg":
                        necydExt150BlockDef = def;
                        break;
                    case "necydnltairg2 riser.dwg":
                        necydBlockDef = def;
                        break;
                    case "mvoltgfx riser.dwg":
                        necygfxBlockDef = def;
                        break;
                    case "347gfx riser.dwg":
                        necygfx347BlockDef = def;
                        break;
                    case "necyair.dwg":
                        necyAirBlockDef = def;
                        break;
                    case "necyair347.dwg":
                        necyAir347BlockDef = def;
                        break;

                }
            });

            // The flag is set even when some files were missing, so those fields stay null for the
            // life of this manager.
            generatedSpecialCaseBlocks = true;
        }

        /// <summary>
        /// Returns the cached ECY block whenever one exists, so filename only matters on the first
        /// call; the file is read from the project products path and the block gets ID -1.
        /// </summary>
        private BlockDefinition GenerateEcyBlockFromRiserFile(string filename)
        {
            if (ecyReplBlockDef == null)
            {
                string path = Path.Combine(Project.Project.Instance.Properties.ProjectProductsPath, filename);
                ecyReplBlockDef = GenerateBlock(path, -1);
            }
            return ecyReplBlockDef;
        }
        /// <summary>
        /// Imports a CAD file and turns it into a BlockDefinition with the given ID. Returns null
        /// when the file does not exist or imports with no entities. Child layers whose names
        /// contain BOUNDINGBOX, in any case, are removed first; then a throwaway Control product
        /// with ID -1 is filled by ProductFromCAD so its Model2D can serve as the symbol.
        /// </summary>
        private BlockDefinition GenerateBlock(string filename, int id)
        {
            if (File.Exists(filename))
            {
                EntityManager.EntityManager prodEM = new EntityManager.EntityManager();
                prodEM = Project.Project.Instance.CADController.ImportCADFile(filename, Project.Project.Instance.Properties.ProjectTempPath, 1, Project.Project.Instance.Units.LayoutUnits, false, true);
                if (prodEM.GetAllEntities().Count() <= 0)
                {
                    return null;
                }
                // ToArray takes snapshots so RemoveLayer can change the layer collections while
                // the loops run.
                foreach (Layer layer in prodEM.Layers.GetLayers.ToArray())
                {
                    if (layer.HasChildren)
                    {
                        foreach (Layer childLayer in layer.GetChildren.ToArray())
                        {
                            if (childLayer.Name.ToUpper().IndexOf("BOUNDINGBOX") >= 0)
                            {
                                prodEM.RemoveLayer(childLayer.ID, true);
                            }
                        }
                    }
                }

                Product prod = new Product(-1, Product.ObjectType.Control, "");
                Project.Project.Instance.ProductSchedule.ProductFromCAD(prodEM, prod);

                return new BlockDefinition(id, prod.Model2D);
            }
            return null;
        }

        /// <summary>
        /// Returns true when a connection chain should not get a room riser, following only the
        /// first child at each step. On USB, a gateway plus an NECYD or EXT150 on the chain skips.
        /// On line voltage, a shunt plus a relay-capable nLight enabled product or luminaire skips,
        /// as does any sensor switch while SSI risers are excluded. On low voltage, a sensor switch
        /// skips only while SSI risers are excluded. A null node also returns true; other wire
        /// types return false.
        /// </summary>
        private bool SkipRiserCheck(IXRARIX.BaseDesigner.Information.ConnectionNode node, WireConnectionRule.ConnectionWire wireType)
        {
            if (node == null)
            {
                return true;
            }
            if (wireType == WireConnectionRule.ConnectionWire.USB)
            {
                bool foundGateway = false;
                bool foundEcyd = false;
                IXRARIX.BaseDesigner.Information.ConnectionNode cur = node;
                while (cur != null)
                {
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(cur.Product.ProductID);
                    if (prod != null)
                    {
                        if (prod.IsGateway())
                        {
                            foundGateway = true;
                        }
                        else if (prod.IsNECYD() || prod.IsNECYDEXT150())
                        {
                            foundEcyd = true;
                        }
                        if (foundGateway && foundEcyd)
                        {
                            //we don't need to make a room riser for a NECYD/NL TRansceiver w/ only 1 child, they are already in the same row
                            return true;
                        }
                    }
                    if (cur.HasChildren)
                    {
                        // Only the first child is followed, so later branches are never inspected.
                        cur = cur.Children[0];
                    }
                    else
                    {
                        cur = null;
                    }
                }
            }
            else if (wireType == WireConnectionRule.ConnectionWire.LineVoltage)
            {
                bool foundLum = false;
                bool foundSwitch = false;
                bool foundSensor = false;
                IXRARIX.BaseDesigner.Information.ConnectionNode cur = node;
                while (cur != null)
                {
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(cur.Product.ProductID);
                    if (prod != null)
                    {
                        // The sensor check is separate from the shunt and luminaire checks, so one
                        // product can set two flags in the same step.
                        if (prod.IsSensorSwitch())
                        {
                            foundSensor = true;
                        }
                        if (prod.IsShunt())
                        {
                            foundSwitch = true;
                        }
                        else if ((prod.IsnLightEnabled() && prod.HasRelayProperty()) || prod.Type == Product.ObjectType.Luminaire)
                        {
                            foundLum = true;
                        }
                    }
                    if (cur.HasChildren)
                    {
                        cur = cur.Children[0];
                    }
                    else
                    {
                        cur = null;
                    }
                }
                if ((foundSwitch && foundLum) || (foundSensor && !includeSSIRisers))
                {
                    return true;
                }
            }
            else if (wireType == WireConnectionRule.ConnectionWire.LowVoltage)
            {
                if (!includeSSIRisers)
                {
                    IXRARIX.BaseDesigner.Information.ConnectionNode cur = node;
                    while (cur != null)
                    {
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(cur.Product.ProductID);
                        if (prod != null && prod.IsSensorSwitch())
                        {
                            return true;
                        }
                        if (cur.HasChildren)
                        {
                            cur = cur.Children[0];
                        }
                        else
                        {
                            cur = null;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Drops all risers. During a generation it only sets clearAfterGeneration and returns.
        /// Otherwise it calls Deref on every riser, resets the LAN node and replaces the lists with
        /// empty ones. Because a finished generation leaves regenerationRequired false, setting it
        /// to true here can start a new generation at once under the setter's conditions.
        /// </summary>
        public void ClearAllRisers()
        {
            if (_generationInProgress)
            {
                clearAfterGeneration = true;
                return;
            }

            if (_networkRisers != null)
            {
                foreach (Riser2 riser in _networkRisers)
                {
                    riser.Deref();
                }
            }
            if (_bridgePortRisers != null)
            {
                foreach (Riser2 riser in _bridgePortRisers)
                {
                    riser.Deref();
                }
            }
            if (_standaloneRoomRisers != null)
            {
                foreach (Riser2 riser in _standaloneRoomRisers)
                {
                    riser.Deref();
                }
            }

            lanNode = null;

            _networkRisers = new List<Riser2>();
            _bridgePortRisers = new List<Riser2>();
            _standaloneRoomRisers = new List<Riser2>();

            regenerationRequired = true;
        }

        /// <summary>
        /// Rebuilds every riser from the current project. Steps run in this order: read options and
        /// wire types, load special-case blocks, release the old risers, index products, scan
        /// drawings for rooms and placed inserts, walk the connection tree for start nodes, file
        /// leftover inserts as standalone entries, generate all risers in parallel, pair room
        /// links, title and sort, then number details, assign link letters and right-align the last
        /// row of single-line risers. A call made while a pass is running returns at once.
        /// </summary>
        public void GenerateAllRisers()
        {
            if (_generationInProgress)
            {
                return;
            }

            _generationInProgress = true;
            // Cleared up front; with false the setter only stores the value, so no nested
            // generation starts.
            regenerationRequired = false;

            // AutoRiserExpandLuminaires turns all three grouping options off together.
            groupOnlyLums = !IXRARIX.Project.Project.Instance.settings.User.AutoRiserExpandLuminaires;
            groupSimilarConnectedProducts = !IXRARIX.Project.Project.Instance.settings.User.AutoRiserExpandLuminaires;
            groupSimilarUnconnectedProducts = !IXRARIX.Project.Project.Instance.settings.User.AutoRiserExpandLuminaires;

            includeRoomlessRisers = IXRARIX.Project.Project.Instance.Properties.IncludeRoomlessRisers;
            includeSSIRisers = IXRARIX.Project.Project.Instance.Properties.IncludeSSIRisers;
            includeUnconnectedSSI = IXRARIX.Project.Project.Instance.Properties.IncludeUnconnectedSSIRisers;
            allowedWireTypes = new ConcurrentHashSet<WireConnectionRule.ConnectionWire>();
            // A missing or empty list is written back into the project properties with CAT5,
            // CAT5Ethernet, A4 and LowVoltage, so these defaults stay in the project after this
            // call.
            if (Project.Project.Instance.Properties.IncludedRiserWireTypes == null)
            {
                Project.Project.Instance.Properties.IncludedRiserWireTypes = new List<WireConnectionRule.ConnectionWire>();
            }
            if (Project.Project.Instance.Properties.IncludedRiserWireTypes.Count <= 0)
            {
                Project.Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.CAT5);
                Project.Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.CAT5Ethernet);
                Project.Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.A4);
                Project.Project.Instance.Properties.IncludedRiserWireTypes.Add(WireConnectionRule.ConnectionWire.LowVoltage);
            }


            foreach (WireConnectionRule.ConnectionWire wire in Project.Project.Instance.Properties.IncludedRiserWireTypes)
            {
                allowedWireTypes.Add(wire);
            }


            // Loads the special-case block fields on the first call only.
            GenerateSpecialCaseBlockDefs();

            // Deref is called on the previous risers before the lists are replaced.
            if (_networkRisers != null)
            {
                foreach (Riser2 riser in _networkRisers)
                {
                    riser.Deref();
                }
            }
            if (_bridgePortRisers != null)
            {
                foreach (Riser2 riser in _bridgePortRisers)
                {
                    riser.Deref();
                }
            }
            if (_standaloneRoomRisers != null)
            {
                foreach (Riser2 riser in _standaloneRoomRisers)
                {
                    riser.Deref();
                }
            }

            lanNode = null;

            _networkRisers = new List<Riser2>();
            _bridgePortRisers = new List<Riser2>();
            _standaloneRoomRisers = new List<Riser2>();


            // Fresh working sets for this pass; GenerateRisers and SplitRiserToFit add to them
            // from parallel workers.
            networkRisersInProgress = new ConcurrentHashSet<Riser2>();
            bridgePortRisersInProgress = new ConcurrentHashSet<Riser2>();
            standaloneRoomRisersInProgress = new ConcurrentHashSet<Riser2>();

            networkIDs = new ConcurrentHashSet<int>();
            frescoIDs = new HashSet<int>();
            ConcurrentHashSet<int> gatewayIDs = new ConcurrentHashSet<int>();
            ConcurrentHashSet<int> unconnectedProdsToIncludeIDs = new ConcurrentHashSet<int>();

            // Maps each schedule product allowed as a standalone insert to the wire type of its
            // standalone riser; room riser assembly below matches inserts to wire types through
            // it.
            Dictionary<int, WireConnectionRule.ConnectionWire> prodIDsToWiretypes = new Dictionary<int, WireConnectionRule.ConnectionWire>();

            //preprocess info into helpful tables
            foreach (Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // Wires and services are skipped, so they never become start nodes or standalone
                // inserts.
                if (prod.Type != Product.ObjectType.Wire && prod.Type != Product.ObjectType.Service)
                {
                    if (prod.IsNetworkLevel())
                    {
                        networkIDs.Add(prod.ID);
                    }
                    if (prod.IsGateway())
                    {
                        gatewayIDs.Add(prod.ID);
                    }
                    if (prod.IsFrescoTouchscreen())
                    {
                        frescoIDs.Add(prod.ID);
                    }
                    if (IncludeUnconnectedInsertsInRoomRisers(prod))
                    {
                        WireConnectionRule.ConnectionWire wC = GetWireGroupForUnconnectedProducts(prod);
                        if (allowedWireTypes == null || allowedWireTypes.Contains(wC))
                        {
                            unconnectedProdsToIncludeIDs.Add(prod.ID);
                            // GetWireGroupForUnconnectedProducts is evaluated again here and gives
                            // the same value as wC.
                            prodIDsToWiretypes.Add(prod.ID, GetWireGroupForUnconnectedProducts(prod));
                        }
                    }
                }
            }
            // IDs of the default and Ethernet wire products; only connections on these two wires
            // can start network risers.
            int defaultWireTypeID = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID;
            int ethernetWireTypeID = Project.Project.Instance.ProductSchedule.GetEthernetWireType(true).ID;

            // Filled by the tree walk: network start nodes, gateway inserts shown as single-insert
            // network risers, bridge ports, room start nodes keyed by wire type and then room
            // table name, and leftover standalone inserts keyed by room table name.
            ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode> networkStartNodes = new ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode>();
            ConcurrentDictionary<int, ConcurrentHashSet<int>> networkIDParasites = new ConcurrentDictionary<int, ConcurrentHashSet<int>>();
            ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode> bridgePortNodes = new ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode>();
            ConcurrentDictionary<WireConnectionRule.ConnectionWire, ConcurrentDictionary<string, ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode>>> roomStartNodes = new ConcurrentDictionary<WireConnectionRule.ConnectionWire, ConcurrentDictionary<string, ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode>>>();
            ConcurrentDictionary<string, List<DrawingEntity>> roomlessStandaloneInserts = new ConcurrentDictionary<string, List<DrawingEntity>>(); //room products with no connections to nentworkable products

            // Per drawing, the insert IDs of placed products that qualify as standalone inserts;
            // the connection walks remove every insert they reach, so whatever remains has no
            // qualifying connection.
            ConcurrentDictionary<int, ConcurrentHashSet<int>> unconnectedInserts = new ConcurrentDictionary<int, ConcurrentHashSet<int>>();
            roomInserts = new ConcurrentDictionary<string, ConcurrentBag<DrawingEntity>>();

            // Runs per drawing in parallel. Layout drawings feed roomInserts; a symbol group
            // insert also adds the inserts of the group's own drawing under the same room, so
            // grouped products resolve to the group's room.
            Parallel.ForEach(Project.Project.Instance.DesignerData.Values.ToArray(), (drawData) =>
            {
                if (drawData.EntMgr != null)
                {
                    //build room house info and ensure sync between zone manager and entity manager
                    if (drawData.KindOfDesigner == BaseDesignerData.Kind.Layout)
                    {
                        // Zones and room products are refreshed before grouping by room, so room
                        // membership is recomputed on every generation.
                        Project.Project.Instance.ZoneManager.SyncZonesAndEntities(drawData.ID);

                        drawData.EntMgr.RefreshAllRoomProducts();


                        var roomsToInserts = drawData.EntMgr.GetProductsGroupedByRoom();
                        foreach (Room room in roomsToInserts.Keys)
                        {
                            string roomLabel = room.Label ?? "";
                            // Two workers may both see the key missing; TryAdd lets only one bag
                            // in, and the indexer then returns that same bag to both.
                            if (!roomInserts.ContainsKey(roomLabel))
                            {
                                roomInserts.TryAdd(roomLabel, new ConcurrentBag<DrawingEntity>());
                            }
                            foreach (ProductInsert insert in roomsToInserts[room])
                            {
                                roomInserts[roomLabel].Add(new DrawingEntity(drawData.ID, insert));

                                //also add group children
                                Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                                if (prod != null && prod.IsSymbolGroup)
                                {
                                    SymbolGroup grp = Project.Project.Instance.SymGroupManager.GetGroup(prod.ID);
                                    if (grp != null)
                                    {
                                        BaseDesignerData grpData = grp.GetDrawDataForInsert(drawData.ID, insert.ID);
                                        if (grpData != null && grpData.EntMgr != null)
                                        {
                                            foreach (ProductInsert grpInsert in grpData.EntMgr.GetAllProducts())
                                            {
                                                roomInserts[roomLabel].Add(new DrawingEntity(grpData.ID, grpInsert));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (drawData.KindOfDesigner == BaseDesignerData.Kind.Layout || Project.Project.Instance.SymGroupManager.isDrawingGroupInsertDrawing(drawData.ID)) //group insert drawings don't shpw up as layouts, but we want to see their inserts so hijack the check here
                    {
                        // Candidates are the drawing's inserts whose product passed the
                        // preprocessing checks.
                        ProductInsert[] inserts = drawData.EntMgr.GetAllProducts();
                        if (inserts.Length > 0)
                        {
                            // Every drawing with product inserts gets a set, even when none
                            // qualify, so the walks find a set for it.
                            unconnectedInserts.TryAdd(drawData.ID, new ConcurrentHashSet<int>());
                            foreach (ProductInsert insert in inserts)
                            {
                                if (unconnectedProdsToIncludeIDs.Contains(insert.ProductID) && !unconnectedInserts[drawData.ID].Contains(insert.ID))
                                {
                                    unconnectedInserts[drawData.ID].Add(insert.ID);
                                }
                            }
                        }
                    }
                }
            });

            // Visits each node of ConnectionTree in parallel, skipping symbol group internal
            // drawings and disallowed wire types. A network-level product on the default or
            // Ethernet wire becomes a network start node; on the default wire its subtree is also
            // searched for bridge ports. Any other node is walked for room start nodes unless
            // SkipRiserCheck rejects its chain. Each walk removes the inserts it reaches from
            // unconnectedInserts.
            Parallel.ForEach(Project.Project.Instance.Connections.ConnectionTree, (node) =>
            {
                if (!Project.Project.Instance.SymGroupManager.isDrawingGroupInternalDrawing(node.DrawingID))
                {
                    WireConnectionRule.ConnectionWire wireType = Project.Project.Instance.Connections.GetWireType(node.WireTypeID);
                    if (allowedWireTypes == null || allowedWireTypes.Contains(wireType))
                    {
                        bool walkChildren = true;
                        if (node.WireTypeID == defaultWireTypeID || node.WireTypeID == ethernetWireTypeID)
                        {
                            if (networkIDs.Contains(node.Product.ProductID))
                            {
                                networkStartNodes.Add(node);
                                if (node.WireTypeID == defaultWireTypeID)
                                {
                                    FindBridePortsWalk(node, true, ref networkIDs, ref bridgePortNodes, ref unconnectedInserts);
                                }
                                else
                                {
                                    RemoveFromUnconnectedInsertsWalk(node, ref unconnectedInserts);
                                }

                                //any insert that makes its way to a network node will also make its way to another node so no need to walk the children manually (this considerably speeds up the process) returning true or false isnt important
                                //child risers will walk thier inserts
                                walkChildren = false;
                            }
                        }
                        if (walkChildren && !SkipRiserCheck(node, wireType))
                        {
                            // Computed once per tree, so one qualifying product anywhere below
                            // keeps the whole tree in a single room riser instead of splitting it
                            // per room.
                            bool walkRoomsWithSingleRiser = RunShouldBeSingleRiser(node, wireType);
                            FindRoomStartNodesWalk(node, null, wireType, ref roomStartNodes, ref unconnectedInserts, walkRoomsWithSingleRiser);
                        }
                    }
                }
            });
            // Sequential pass over the inserts no walk reached. Non-network inserts are filed
            // under their room, or under "<drawing name> - Roomless Standalone" when roomless
            // risers are included; network-level gateways become single-insert network risers when
            // CAT5 is allowed. Other network-level inserts are dropped.
            foreach (int drawingID in unconnectedInserts.Keys)
            {
                SymbolGroup grp = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(drawingID);
                if (grp != null && grp.IsDCHUB)
                {
                    continue; //dcub children are handled when their parents are walked
                }
                foreach (int insertID in unconnectedInserts[drawingID])
                {
                    ProductInsert insert = Project.Project.Instance.GetProductInsert(drawingID, insertID);
                    if (insert != null)
                    {
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                        if (prod != null)
                        {
                            //we don't add network inserts to the end of the risers
                            //we arent' walking all ad hoc placements you could make the line wind all over the place, we are wraggling some "false positives" here
                            //but luminaires and wallpods are the only major ones that tend to fall through the cracks as orans
                            if (!prod.IsNetworkLevel())
                            {

                                string roomName = GetInsertRoomName(drawingID, insertID);
                                if (string.IsNullOrEmpty(roomName))
                                {
                                    if (!includeRoomlessRisers)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        BaseDesignerData bdd = Project.Project.Instance.GetDrawingData(drawingID);
                                        if (bdd != null)
                                        {
                                            // Symbol group drawings take the name of the drawing
                                            // holding the group insert; when that cannot be found
                                            // the name stays empty.
                                            if (bdd.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup)
                                            {
                                                DrawingEntity? grpParentDE = Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(bdd.ID);
                                                if (grpParentDE != null)
                                                {
                                                    BaseDesignerData parent = Project.Project.Instance.GetDrawingData(grpParentDE.Value.DrawingID);
                                                    if (parent != null)
                                                    {
                                                        roomName = string.Format("{0} - Roomless Standalone", parent.Name);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                roomName = string.Format("{0} - Roomless Standalone", bdd.Name);
                                            }
                                        }

                                    }
                                }

                                // This loop is sequential, so the plain List values need no
                                // locking.
                                if (!roomlessStandaloneInserts.ContainsKey(roomName))
                                {
                                    roomlessStandaloneInserts.TryAdd(roomName, new List<DrawingEntity>());
                                }
                                roomlessStandaloneInserts[roomName].Add(new DrawingEntity(drawingID, insertID));
                            }
                            else if (gatewayIDs.Contains(prod.ID))
                            {
                                //we aren't adding unconnected insert gateways to pices of cat5 Tech 

                                //wallpoda are allowed on cat5, so add it if its more than 0 or none are selected
                                if (allowedWireTypes == null || allowedWireTypes.Contains(WireConnectionRule.ConnectionWire.CAT5))
                                {
                                    if (!networkIDParasites.ContainsKey(drawingID))
                                    {
                                        networkIDParasites.TryAdd(drawingID, new ConcurrentHashSet<int>());
                                    }
                                    networkIDParasites[drawingID].Add(insert.ID);
                                }
                            }
                        }
                    }
                }
            }

            //order startnodes
            roomRiserLinksToConnect = new ConcurrentBag<Tuple<R2RiserLinkNode, int, DrawingEntity, DrawingEntity>>();
            // One entry per riser to build: identity, connection start nodes and standalone
            // inserts, where either list may be null.
            ConcurrentBag<Tuple<R2Identifier, List<IXRARIX.BaseDesigner.Information.ConnectionNode>, List<DrawingEntity>>> riserStuffs = new ConcurrentBag<Tuple<R2Identifier, List<IXRARIX.BaseDesigner.Information.ConnectionNode>, List<DrawingEntity>>>();

            // OrderBy is stable, so the second call sorts by drawing ID and keeps insert ID order
            // within a drawing.
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode startNode in networkStartNodes.OrderBy(x => x.Product.ID).OrderBy(y => y.DrawingID))
            {
                IXRARIX.BaseDesigner.Information.ConnectionNode startnode = startNode;
                Product prod = Project.Project.Instance.ProductSchedule.GetProduct(startnode.Product.ProductID);
                // All LAN cloud start nodes merge into one riser: the first becomes lanNode
                // through DeepCopy(true) and is used in its place, and later ones only append
                // their children to lanNode's Children and are skipped.
                if (prod != null && prod.IsLANCloud())
                {
                    if (lanNode == null)
                    {
                        startnode = lanNode = startnode.DeepCopy(true);
                    }
                    else
                    {
                        lanNode.Children.AddRange(startnode.Children);
                        continue;
                    }
                }
                // The riser's wire type is the first rule key of the connection's wire product, or
                // CAT5 when that product or its rules are missing.
                WireConnectionRule.ConnectionWire riserWireType = WireConnectionRule.ConnectionWire.CAT5;
                Product riserWireProd = Project.Project.Instance.ProductSchedule.GetProduct(startnode.WireTypeID);
                if (riserWireProd != null)
                {
                    ConnectivityProperties cp = riserWireProd.GetProperty<ConnectivityProperties>();
                    if (cp != null && cp.WireConnectionRules != null && cp.WireConnectionRules.Count > 0)
                    {
                        riserWireType = cp.WireConnectionRules.First().Key;
                    }
                }
                R2Identifier identity = new R2Identifier(R2Identifier.RiserTypes.network, riserWireType, startnode.DrawingID, startnode.Product.ID);
                riserStuffs.Add(new Tuple<R2Identifier, List<IXRARIX.BaseDesigner.Information.ConnectionNode>, List<DrawingEntity>>(identity,
                    new List<IXRARIX.BaseDesigner.Information.ConnectionNode>() { startnode }, null));
            }
            // Each unconnected gateway becomes its own network riser, identified by its drawing
            // and insert and carrying no connection nodes.
            foreach (int drawingID in networkIDParasites.Keys)
            {
                foreach (int insertID in networkIDParasites[drawingID])
                {
                    WireConnectionRule.ConnectionWire riserWireType = WireConnectionRule.ConnectionWire.CAT5;
                    R2Identifier identity = new R2Identifier(R2Identifier.RiserTypes.network, riserWireType, drawingID, insertID);
                    riserStuffs.Add(new Tuple<R2Identifier, List<IXRARIX.BaseDesigner.Information.ConnectionNode>, List<DrawingEntity>>(identity,
                        null, new List<DrawingEntity>() { new DrawingEntity(drawingID, insertID) }));
                }
            }
            // Bridge-port risers are always identified with CAT5, by the drawing and insert of the
            // port's first node.
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode cn in bridgePortNodes)
            {
                R2Identifier identity = new R2Identifier(R2Identifier.RiserTypes.bridge_port, WireConnectionRule.ConnectionWire.CAT5, cn.DrawingID, cn.Product.ID);
                riserStuffs.Add(new Tuple<R2Identifier, List<IXRARIX.BaseDesigner.Information.ConnectionNode>, List<DrawingEntity>>(identity,
                 new List<IXRARIX.BaseDesigner.Information.ConnectionNode>() { cn }, null));
            }
            // Room risers with connected start nodes also take the same room table's standalone
            // inserts whose wire type matches; these are removed from roomlessStandaloneInserts,
            // and the key is dropped once empty, so the next pass only sees what is left.
            foreach (WireConnectionRule.ConnectionWire wire in roomStartNodes.Keys)
            {
                foreach (string room in roomStartNodes[wire].Keys)
                {
                    R2Identifier identity = new R2Identifier(R2Identifier.RiserTypes.room, wire, room);
                    List<DrawingEntity> roomlessRiserInserts = new List<DrawingEntity>();
                    if (roomlessStandaloneInserts.ContainsKey(room))
                    {
                        // Iterates a ToArray snapshot because matched entries are removed from the
                        // same list inside the loop; the two OrderBy calls give drawing ID, then
                        // insert ID.
                        foreach (DrawingEntity de in roomlessStandaloneInserts[room].OrderBy(x => x.EntityID).OrderBy(y => y.DrawingID).ToArray())
                        {
                            ProductInsert productInsert = Project.Project.Instance.GetProductInsert(de.DrawingID, de.EntityID);
                            if (productInsert != null && prodIDsToWiretypes.ContainsKey(productInsert.ProductID) && prodIDsToWiretypes[productInsert.ProductID] == wire)
                            {
                                roomlessRiserInserts.Add(de);
                                roomlessStandaloneInserts[room].Remove(de);
                                if (roomlessStandaloneInserts[room].Count <= 0)
                                {
                                    List<DrawingEntity> ignoredList;
                                    roomlessStandaloneInserts.TryRemove(room, out ignoredList);
                                }
                            }
                        }
                    }
                    // Start nodes are ordered by drawing, then insert ID, and the matched
                    // standalone inserts are ordered by catalog.
                    riserStuffs.Add(new Tuple<R2Identifier, List<IXRARIX.BaseDesigner.Information.ConnectionNode>, List<DrawingEntity>>(identity,
                     roomStartNodes[wire][room].OrderBy(x => x.Product.ID).OrderBy(y => y.DrawingID).ToList(), orderByDrawEntsByCatalogs(roomlessRiserInserts)));
                }
            }
            // Room tables whose leftover standalone inserts found no connected riser get risers
            // made only of those inserts, one per wire type; inserts whose product has no wire
            // type entry are dropped.
            foreach (string room in roomlessStandaloneInserts.Keys)
            {
                Dictionary<WireConnectionRule.ConnectionWire, List<DrawingEntity>> wiresToInserts = new Dictionary<WireConnectionRule.ConnectionWire, List<DrawingEntity>>();
                foreach (DrawingEntity de in roomlessStandaloneInserts[room])
                {
                    ProductInsert productInsert = Project.Project.Instance.GetProductInsert(de.DrawingID, de.EntityID);
                    if (productInsert != null && prodIDsToWiretypes.ContainsKey(productInsert.ProductID))
                    {
                        if (!wiresToInserts.ContainsKey(prodIDsToWiretypes[productInsert.ProductID]))
                        {
                            wiresToInserts.Add(prodIDsToWiretypes[productInsert.ProductID], new List<DrawingEntity>());
                        }
                        wiresToInserts[prodIDsToWiretypes[productInsert.ProductID]].Add(de);
                    }
                }


                foreach (WireConnectionRule.ConnectionWire wire in wiresToInserts.Keys)
                {
                    R2Identifier identity = new R2Identifier(R2Identifier.RiserTypes.room, wire, room);
                    riserStuffs.Add(new Tuple<R2Identifier, List<IXRARIX.BaseDesigner.Information.ConnectionNode>, List<DrawingEntity>>(identity,
                        null, orderByDrawEntsByCatalogs(wiresToInserts[wire])));
                }
            }

            // GenerateRisers adds only to concurrent collections, and the order lost in parallel
            // is restored later by SortRiserGroup.
            Parallel.ForEach(riserStuffs, (tup) =>
            {
                GenerateRisers(tup.Item1, tup.Item2, tup.Item3);
            });

            // Pairs room links greedily: the first remaining link takes the first later link with
            // the same wire ID whose third item equals its fourth and where exactly one of the two
            // has a parent node. Matched links point at each other through destinationNode and
            // both leave the list; an unmatched first link is dropped with a null destination. The
            // search grows with the square of the link count.
            List<Tuple<R2RiserLinkNode, int, DrawingEntity, DrawingEntity>> remainingRoomLinks = roomRiserLinksToConnect.ToList();
            while (remainingRoomLinks.Count > 1)
            {
                int otherMatch = -1;
                for (int i = 1; i < remainingRoomLinks.Count; i++)
                {
                    if (remainingRoomLinks[i].Item2 == remainingRoomLinks[0].Item2 && remainingRoomLinks[i].Item3.Equals(remainingRoomLinks[0].Item4))
                    {
                        //both riser links have the same wire type, and they are both childcased, 1 is a child, 1 is the parent
                        if (
                            (remainingRoomLinks[0].Item1.parent == null && remainingRoomLinks[i].Item1.parent != null) ||
                            (remainingRoomLinks[i].Item1.parent == null && remainingRoomLinks[0].Item1.parent != null))
                        {
                            //otherMatch should now be set to the index we want to use, we stop processing in one or both conditions succeed
                            otherMatch = i;
                            break;
                        }
                    }
                }

                // The search starts at index 1, so otherMatch is never 0 and <= 0 means no match.
                if (otherMatch <= 0)
                {
                    //no match found so remove it.
                    remainingRoomLinks.RemoveAt(0);
                }
                else
                {
                    remainingRoomLinks[0].Item1.destinationNode = remainingRoomLinks[otherMatch].Item1;
                    remainingRoomLinks[otherMatch].Item1.destinationNode = remainingRoomLinks[0].Item1;

                    remainingRoomLinks.RemoveAt(otherMatch);
                    remainingRoomLinks.RemoveAt(0);
                }

            }
            roomRiserLinksToConnect = null;

            // Risers with no start nodes are discarded. The rest get titles and subtitles, and
            // each link node is told which riser holds it so link letters can be matched across
            // risers later. The bridge-port and room loops below repeat these steps.
            foreach (Riser2 riser in networkRisersInProgress.ToArray())
            {
                if (riser.startNodes.Count <= 0)
                {
                    networkRisersInProgress.Remove(riser);
                }
                else
                {
                    // GenerateTitle gets true for part 2 or later, or for part 1 of an identity
                    // that has other parts. Example: an identity split into parts 1 and 2 passes
                    // true for both; an unsplit part 1 passes false.
                    bool add = riser.partNum > 1;
                    if (riser.partNum == 1 && networkRisersInProgress.FirstOrDefault(x => x.identity == riser.identity && x.partNum != riser.partNum) != null)
                    {
                        add = true;
                    }
                    riser.GenerateTitle(add);
                    riser.GenerateSubTitle();
                    foreach (R2Node node in riser.allNodes)
                    {
                        R2RiserLinkNode rlNode = node as R2RiserLinkNode;
                        if (rlNode != null)
                        {
                            rlNode.riser = riser;
                        }
                    }
                }
            }

            foreach (Riser2 riser in bridgePortRisersInProgress.ToArray())
            {
                if (riser.startNodes.Count <= 0)
                {
                    bridgePortRisersInProgress.Remove(riser);
                }
                else
                {
                    bool add = riser.partNum > 1;
                    if (riser.partNum == 1 && bridgePortRisersInProgress.FirstOrDefault(x => x.identity == riser.identity && x.partNum != riser.partNum) != null)
                    {
                        add = true;
                    }
                    riser.GenerateTitle(add);
                    riser.GenerateSubTitle();
                    foreach (R2Node node in riser.allNodes)
                    {
                        R2RiserLinkNode rlNode = node as R2RiserLinkNode;
                        if (rlNode != null)
                        {
                            rlNode.riser = riser;
                        }
                    }
                }
            }

            foreach (Riser2 riser in standaloneRoomRisersInProgress.ToArray())
            {
                if (riser.startNodes.Count <= 0)
                {
                    standaloneRoomRisersInProgress.Remove(riser);
                }
                else
                {
                    bool add = riser.partNum > 1;
                    if (riser.partNum == 1 && standaloneRoomRisersInProgress.FirstOrDefault(x => x.identity == riser.identity && x.partNum != riser.partNum) != null)
                    {
                        add = true;
                    }
                    riser.GenerateTitle(add);
                    riser.GenerateSubTitle();
                    foreach (R2Node node in riser.allNodes)
                    {
                        R2RiserLinkNode rlNode = node as R2RiserLinkNode;
                        if (rlNode != null)
                        {
                            rlNode.riser = riser;
                        }
                    }
                }
            }

            // SortRiserGroup orders each kind by wire type, then title; the in-progress sets are
            // then released.
            _networkRisers = SortRiserGroup(networkRisersInProgress);
            _bridgePortRisers = SortRiserGroup(bridgePortRisersInProgress);
            _standaloneRoomRisers = SortRiserGroup(standaloneRoomRisersInProgress);

            networkRisersInProgress = null;
            bridgePortRisersInProgress = null;
            standaloneRoomRisersInProgress = null;

            // Highest link number used so far by each riser. Each new pair takes one more than the
            // higher of its two risers, then both risers record it. Example: the first link
            // between risers A and B gets 1; a later link between A and C gets 2 because A already
            // used 1.
            Dictionary<Riser2, int> linkedAssociations = new Dictionary<Riser2, int>();
            // Detail numbers run from 1 in allRisers order: network, then bridge-port, then room
            // risers.
            int detailNum = 1;
            foreach (Riser2 riser in allRisers)
            {
                riser.detailNum = detailNum.ToString();
                detailNum++;
                // Height and width are read before any node moves.
                int height = riser.height;
                int width = riser.width;
                // Only single-start line risers taller than one row get their last row pushed
                // right; trees and multi-start risers keep their layout.
                bool shouldShiftEndNodesRight = height > 1 && !riser.isTree() && riser.startNodes.Count == 1;
                R2Node rightmostBottomEndNode = null;
                HashSet<R2Node> bottomEndNodes = new HashSet<R2Node>();
                foreach (R2Node node in riser.allNodes)
                {
                    R2RiserLinkNode rlNode = node as R2RiserLinkNode;
                    // Links already labelled from their other end are skipped, and links that
                    // never found a partner stay unlabelled.
                    if (rlNode != null && rlNode.linkRef == null && rlNode.destinationNode != null)
                    {
                        if (rlNode.destinationNode == null)
                        {
                            rlNode.linkRef = "???";
                        }
                        else
                        {
                            int upOne = 0;
                            if (linkedAssociations.ContainsKey(riser) && linkedAssociations[riser] > upOne)
                            {
                                upOne = linkedAssociations[riser];
                            }
                            if (linkedAssociations.ContainsKey(rlNode.destinationNode.riser) && linkedAssociations[rlNode.destinationNode.riser] > upOne)
                            {
                                upOne = linkedAssociations[rlNode.destinationNode.riser];
                            }
                            upOne++;
                            // StringHelper.ConvertInttoAlpha turns the number into the label shown
                            // at both ends of the link.
                            rlNode.linkRef = StringHelper.ConvertInttoAlpha(upOne);
                            rlNode.destinationNode.linkRef = rlNode.linkRef;
                            linkedAssociations[riser] = upOne;
                            linkedAssociations[rlNode.destinationNode.riser] = upOne;
                        }
                    }

                    // Nodes on the last row are collected, and rightmostBottomEndNode tracks the
                    // one with the highest column.
                    if (shouldShiftEndNodesRight && node.y == riser.height)
                    {
                        bottomEndNodes.Add(node);
                        if (rightmostBottomEndNode == null)
                        {
                            rightmostBottomEndNode = node;
                        }
                        else if (rightmostBottomEndNode.x < node.x)
                        {
                            rightmostBottomEndNode = node;
                        }
                    }
                }
                //shift the bottom most nodes to shuffle
                if (rightmostBottomEndNode != null && rightmostBottomEndNode.x != width)
                {
                    // Example: with width 10 and the rightmost bottom node at column 6, every
                    // bottom-row node moves 4 columns right.
                    int curOffset = width - rightmostBottomEndNode.x;
                    foreach (R2Node node in bottomEndNodes)
                    {
                        node.x += curOffset;
                    }
                }
            }

            // Cleared before RaiseAfterRisersRegenerated, so a GenerateAllRisers call made from
            // that event is not ignored.
            _generationInProgress = false;

            IXRARIX.Project.Project.Instance.UI.RaiseAfterRisersRegenerated();

            // A clear requested during this pass runs now and discards the risers just built.
            if (clearAfterGeneration)
            {
                clearAfterGeneration = false;
                ClearAllRisers();
            }
        }

        /// <summary>
        /// Removes every insert in the subtree from unconnectedInserts; used for Ethernet network
        /// roots, which are not searched for bridge ports. node.Product.ID is the insert ID, while
        /// node.Product.ProductID is the schedule product.
        /// </summary>
        private void RemoveFromUnconnectedInsertsWalk(IXRARIX.BaseDesigner.Information.ConnectionNode node, ref ConcurrentDictionary<int, ConcurrentHashSet<int>> unconnectedInserts)
        {
            if (node == null)
            {
                return;
            }
            if (unconnectedInserts.ContainsKey(node.DrawingID))
            {
                unconnectedInserts[node.DrawingID].Remove(node.Product.ID);
            }
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in node.Children)
            {
                RemoveFromUnconnectedInsertsWalk(child, ref unconnectedInserts);
            }
        }

        /// <summary>
        /// Walks a default-wire network subtree. The first node on each path whose product is not
        /// network-level becomes a bridge-port start node, and checkForNetwork turns off below it
        /// so nothing deeper on that path is added. A touchscreen on the default wire directly
        /// under a gateway is the exception: it leaves unconnectedInserts and the walk stops there
        /// without visiting its children. Every other visited insert is also removed from
        /// unconnectedInserts.
        /// </summary>
        private void FindBridePortsWalk(IXRARIX.BaseDesigner.Information.ConnectionNode node, bool checkForNetwork, ref ConcurrentHashSet<int> networkIDs, ref ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode> bridgePortNodes, ref ConcurrentDictionary<int, ConcurrentHashSet<int>> unconnectedInserts)
        {
            if (node == null)
            {
                return;
            }
            if (checkForNetwork && !networkIDs.Contains(node.Product.ProductID))
            {
                if (node.Parent != null)
                {
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                    Product parentProd = Project.Project.Instance.ProductSchedule.GetProduct(node.Parent.Product.ProductID);
                    if (prod != null && parentProd != null && node.WireTypeID == Project.Project.Instance.ProductSchedule.GetDefaultWireType(true).ID && prod.IsGatewayTouchscreen() && parentProd.IsGateway())
                    {
                        if (unconnectedInserts.ContainsKey(node.DrawingID))
                        {
                            unconnectedInserts[node.DrawingID].Remove(node.Product.ID);
                        }
                        return;
                    }
                }

                bridgePortNodes.Add(node);
                checkForNetwork = false; //we should make it to a new network starting device eventually
            }

            if (unconnectedInserts.ContainsKey(node.DrawingID))
            {
                unconnectedInserts[node.DrawingID].Remove(node.Product.ID);
            }
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in node.Children)
            {
                FindBridePortsWalk(child, checkForNetwork, ref networkIDs, ref bridgePortNodes, ref unconnectedInserts);
            }
        }

        /// <summary>
        /// True when, on a CAT5 connection, the subtree holds a Fresco touchscreen, a product with
        /// PanelProperties or a product for which IsNDTC holds; the whole tree then stays in one
        /// room riser. For other wire types it walks the subtree and always returns false. A
        /// missing node, insert or product ends the check for that branch with false.
        /// </summary>
        private bool RunShouldBeSingleRiser(IXRARIX.BaseDesigner.Information.ConnectionNode node, WireConnectionRule.ConnectionWire wireType)
        {
            if (node == null)
            {
                return false;
            }
            if (node.Product == null)
            {
                return false;
            }
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
            if (prod == null)
            {
                return false;
            }
            if (wireType == WireConnectionRule.ConnectionWire.CAT5)
            {
                if (prod.IsFrescoTouchscreen())
                {
                    return true;
                }
                if (prod.GetProperty<PanelProperties>() != null)
                {
                    return true;
                }
                if (prod.IsNDTC())
                {
                    return true;
                }
            }
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in node.Children)
            {
                if (RunShouldBeSingleRiser(child, wireType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks a subtree and records where room risers start. A node without a room inherits its
        /// parent's room. A start is recorded at the root, and at each room change unless
        /// singleRiser keeps the tree together. A root without a room is filed under the first room
        /// found down its first-child chain, or under "&lt;drawing name&gt; - Roomless Standalone"
        /// when none is found, or skipped when roomless risers are excluded. Every visited insert
        /// is removed from unconnectedInserts, and all children are walked.
        /// </summary>
        private void FindRoomStartNodesWalk(IXRARIX.BaseDesigner.Information.ConnectionNode node, string prevRoomName, WireConnectionRule.ConnectionWire wireType, ref ConcurrentDictionary<WireConnectionRule.ConnectionWire, ConcurrentDictionary<string, ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode>>> roomStartNodes, ref ConcurrentDictionary<int, ConcurrentHashSet<int>> unconnectedInserts, bool singleRiser)
        {
            if (node == null)
            {
                return;
            }

            BaseDesignerData bdd = Project.Project.Instance.GetDrawingData(node.DrawingID);
            if (bdd == null)
            {
                return;
            }
            string curRoomName = GetInsertRoomName(node.DrawingID, node.Product.ID);
            // An empty room below a known parent room means the insert belongs to that room's
            // riser, so no start is recorded.
            if (curRoomName == "" && prevRoomName != null)
            {
                curRoomName = prevRoomName;
            }
            else if ((!singleRiser && curRoomName != prevRoomName) || prevRoomName == null)
            {
                string tableName = curRoomName;
                bool skipName = false;
                if (string.IsNullOrEmpty(curRoomName))
                {
                    if (!includeRoomlessRisers)
                    {
                        skipName = true;
                    }
                    else
                    {
                        //we aren't adding risers for roomless insert because we don't know where they belong.
                        //only add a riser for this node if doesn't have a child with a room value.  Which means we are on the edge where a room using wire should start
                        tableName = FindFirstChildRoomName(node);
                        if (string.IsNullOrEmpty(tableName))
                        {
                            string name = bdd.Name;
                            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);

                            if (prod != null && prod.IsSymbolGroup)
                            {
                                DrawingEntity? groupInsert = Project.Project.Instance.SymGroupManager.GetGroupDrawingEntityForDrawingData(bdd.ID);
                                if (groupInsert != null)
                                {
                                    BaseDesignerData groupInsertDD = Project.Project.Instance.GetDrawingData(groupInsert.Value.DrawingID);
                                    if (groupInsertDD != null)
                                    {
                                        name = groupInsertDD.Name;
                                    }
                                }
                            }
                            tableName = string.Format("{0} - Roomless Standalone", name);
                        }
                        else
                        {
                            // Adopting the child's room keeps that child from starting a second
                            // riser for the same room, since its room now equals prevRoomName.
                            curRoomName = tableName;
                        }
                    }
                }
                if (!skipName)
                {
                    if (!roomStartNodes.ContainsKey(wireType))
                    {
                        roomStartNodes.TryAdd(wireType, new ConcurrentDictionary<string, ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode>>());
                    }
                    if (!roomStartNodes[wireType].ContainsKey(tableName))
                    {
                        roomStartNodes[wireType].TryAdd(tableName, new ConcurrentBag<IXRARIX.BaseDesigner.Information.ConnectionNode>());
                    }
                    // With roomless risers excluded, the parents are climbed; if no ancestor is
                    // already a start node in any room table for this wire, the topmost ancestor
                    // is recorded under this room instead, so the riser starts from the root.
                    // Otherwise the node itself is recorded.
                    if (!includeRoomlessRisers && !string.IsNullOrEmpty(curRoomName) && node.Parent != null)
                    {
                        IXRARIX.BaseDesigner.Information.ConnectionNode parentNoRoom = node.Parent;
                        bool found = false;
                        while (!found)
                        {
                            foreach (string compRoom in roomStartNodes[wireType].Keys)
                            {
                                if (roomStartNodes[wireType][compRoom].Contains(parentNoRoom))
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (parentNoRoom.Parent == null)
                            {
                                break;
                            }
                            parentNoRoom = parentNoRoom.Parent;
                        }
                        if (!found && parentNoRoom != null)
                        {
                            roomStartNodes[wireType][tableName].Add(parentNoRoom);
                        }
                        else
                        {
                            roomStartNodes[wireType][tableName].Add(node);
                        }
                    }
                    else
                    {
                        roomStartNodes[wireType][tableName].Add(node);
                    }
                }
            }

            if (unconnectedInserts.ContainsKey(node.DrawingID))
            {
                unconnectedInserts[node.DrawingID].Remove(node.Product.ID);
            }
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode child in node.Children)
            {
                FindRoomStartNodesWalk(child, curRoomName, wireType, ref roomStartNodes, ref unconnectedInserts, singleRiser);
            }
        }

        /// <summary>
        /// Follows first children only and returns the first non-empty room label, or "" when the
        /// chain has none or node is null.
        /// </summary>
        private string FindFirstChildRoomName(IXRARIX.BaseDesigner.Information.ConnectionNode node)
        {
            if (node == null)
            {
                return "";
            }

            string curRoomName = GetInsertRoomName(node.DrawingID, node.Product.ID);
            if (!string.IsNullOrEmpty(curRoomName))
            {
                return curRoomName;
            }
            else
            {
                if (node.Children.Count > 0)
                {
                    return FindFirstChildRoomName(node.Children[0]);
                }
                return "";
            }
        }

        /// <summary>
        /// Builds one riser, with any split parts, from connection start nodes, standalone inserts
        /// or both; it returns early only when there are no start nodes and unconnectedProds is
        /// null. Part 1 is registered in the in-progress set for its kind before layout, so it is
        /// listed even if it ends empty, and empty parts are dropped later. Each start node begins
        /// on a new row; standalone inserts follow, filling columns up to RiserMaxCols.
        /// SplitRiserToFit then breaks the result into parts.
        /// </summary>
        private void GenerateRisers(R2Identifier identity, List<IXRARIX.BaseDesigner.Information.ConnectionNode> startNodes, List<DrawingEntity> unconnectedProds)
        {
            List<Riser2> riserParts = new List<Riser2>();
            if (startNodes == null)
            {
                if (unconnectedProds == null)
                {
                    return;
                }
                else if (unconnectedProds.Count < 0)
                {
                    return;
                }
            }
            else if (startNodes.Count <= 0)
            {
                if (unconnectedProds == null)
                {
                    return;
                }
                else if (unconnectedProds.Count < 0)
                {
                    return;
                }
            }

            Riser2 currentRiser = new Riser2();
            currentRiser.partNum = 1;
            currentRiser.identity = identity;
            int curX = 1;
            int curY = 1;

            if (identity.riserType == R2Identifier.RiserTypes.network)
            {
                networkRisersInProgress.Add(currentRiser);
            }
            else if (identity.riserType == R2Identifier.RiserTypes.bridge_port)
            {
                bridgePortRisersInProgress.Add(currentRiser);
            }
            else if (identity.riserType == R2Identifier.RiserTypes.room)
            {
                standaloneRoomRisersInProgress.Add(currentRiser);
            }

            if (startNodes != null && startNodes.Count > 0)
            {
                foreach (IXRARIX.BaseDesigner.Information.ConnectionNode startNode in startNodes)
                {
                    // Decided per start node, so one riser can mix tree and line layouts.
                    bool startIsTree = isTree(startNode, identity);



                    R2Node prevRiserNode = null; //what specilized node type that has a .children list that new nodes gets added to gets pased to the generation walking.  Used for bridge ports and room links that aren't proudcts themselves.
                    // A bridge-port riser begins with a reference node at column 1 naming the
                    // parent bridge and port number; the products follow from column 2.
                    if (identity.riserType == R2Identifier.RiserTypes.bridge_port && startNode.Parent != null)
                    {
                        R2BridgePortRefNode bridgePortRef = new R2BridgePortRefNode();
                        prevRiserNode = bridgePortRef;
                        bridgePortRef.drawingID = startNode.Parent.DrawingID;
                        bridgePortRef.bridgeID = startNode.Parent.Product.ID;
                        bridgePortRef.portNum = startNode.ChildNumber;
                        bridgePortRef.x = curX;
                        bridgePortRef.y = curY;

                        currentRiser.startNodes.Add(bridgePortRef);
                        curX += 1;
                    }
                    else if (identity.riserType == R2Identifier.RiserTypes.room && startNode.Parent != null)
                    {
                        // A room riser whose start node has a parent begins with a link node,
                        // queued for pairing with the link left where the parent's riser crossed
                        // into this room.
                        R2RiserLinkNode link = new R2RiserLinkNode();
                        prevRiserNode = link;
                        link.x = curX;
                        link.y = curY;

                        currentRiser.startNodes.Add(link);
                        curX += 1;

                        roomRiserLinksToConnect.Add(new Tuple<R2RiserLinkNode, int, DrawingEntity, DrawingEntity>(link, startNode.WireTypeID, new DrawingEntity(startNode.DrawingID, startNode.Product.ID), new DrawingEntity(startNode.Parent.DrawingID, startNode.Parent.Product.ID)));
                    }

                    bool singleRiser = RunShouldBeSingleRiser(startNode, Project.Project.Instance.Connections.GetWireType(startNode.WireTypeID));
                    // Network risers always use the tree layout.
                    if (startIsTree || identity.riserType == R2Identifier.RiserTypes.network)
                    {
                        TreeGenerationWalk(currentRiser, startNode, prevRiserNode, curX, ref curY, true, singleRiser);
                    }
                    else
                    {
                        LineGenerationWalk(currentRiser, startNode, prevRiserNode, ref curX, ref curY, singleRiser);
                    }

                    // Moves to a new row for the next start node. A line walk that ended right
                    // after a wrap leaves curX at 1 on a fresh row, so no extra row is added; a
                    // tree always advances because curY points at its last used row.
                    if (curX != 1 || startIsTree)
                    {
                        curX = 1;
                        curY += 1;
                    }
                }
            }

            //used for standalone inserts
            if (unconnectedProds != null)
            {
                // Standalone inserts with the same product and group label share one node when
                // grouping is on, neither has a parasite and the luminaire-only rule allows it;
                // the pool holds every node made so far, so matches need not be adjacent.
                List<R2ProductNode> groupingPool = new List<R2ProductNode>();
                foreach (DrawingEntity de in unconnectedProds)
                {
                    ProductInsert insert = Project.Project.Instance.GetProductInsert(de.DrawingID, de.EntityID);
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                    string curRoomName = GetInsertRoomName(de.DrawingID, de.EntityID);

                    string grp = GetInsertGroup(de.DrawingID, de.EntityID);
                    // No connection node is passed, so only gateways get a parasite here.
                    R2ParasiteNode para = GetParasiteNode(de.DrawingID, de.EntityID);
                    bool inserted = false;
                    if (para == null && groupSimilarUnconnectedProducts)
                    {
                        if (!groupOnlyLums || prod.Type == Product.ObjectType.Luminaire)
                        {
                            foreach (R2ProductNode p in groupingPool)
                            {
                                if (p.parasite == null) //only have a parasite object if we intend to draw bonus object (sensor switches) with the riser.  Don't presume that you can group inserts into a single parasite line
                                {
                                    if (p.productID == insert.ProductID && p.group == grp)
                                    {
                                        inserted = true;
                                        p.AddInsert(de);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (!inserted)
                    {
                        R2ProductNode node = new R2ProductNode();
                        node.x = curX;
                        node.y = curY;
                        node.roomName = curRoomName;
                        node.productID = insert.ProductID;
                        node.AddInsert(de);
                        node.group = grp;
                        node.parasite = para;
                        currentRiser.startNodes.Add(node);
                        groupingPool.Add(node);
                        if (para != null) //if this is a special case that has a bonus top or bottom object (sensor switches) we have to update to pos here.
                        {
                            para.parent = node;
                            // Example with 10 columns: a node at column 10 cannot fit its
                            // parasite, so it moves to column 1 of the next row, the parasite to
                            // column 2, and the next insert starts at column 3.
                            if (curX == Project.Project.Instance.Properties.RiserMaxCols)
                            {
                                curX = 3;
                                curY += 1;
                                node.x = 1;
                                node.y = curY;
                                para.x = 2;
                                para.y = curY;
                            }
                            else
                            {
                                // Otherwise the parasite takes the next column; a node at 4 puts
                                // its parasite at 5 and the next insert at 6.
                                para.x = curX + 1;
                                para.y = curY;
                                curX += 2;
                            }
                        }
                        else
                        {
                            curX += 1;
                        }
                        if (curX > Project.Project.Instance.Properties.RiserMaxCols)
                        {
                            curX = 1;
                            curY += 1;
                        }
                    }
                }
            }

            // Runs after every start node and insert is placed, since splitting depends on the
            // final width and height.
            SplitRiserToFit(currentRiser);
        }

        /// <summary>
        /// Lays out a chain left to right, following only each node's first child and wrapping to
        /// column 1 of the next row after RiserMaxCols. X and Y are shared with the caller, so the
        /// next start node continues from where this one ended. Network risers stop at the first
        /// non-network product; room risers stop at an insert in another room unless singleRiser is
        /// set, leaving a link node there that is queued for pairing.
        /// </summary>
        private void LineGenerationWalk(Riser2 riser, IXRARIX.BaseDesigner.Information.ConnectionNode node, R2Node prevRiserNode, ref int X, ref int Y, bool singleRiser)
        {
            if (node == null)
            {
                return;
            }
            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
            if (prod == null)
            {
                return;
            }
            // The room is looked up once and used both for the stop check and for the node's
            // roomName.
            string roomName = GetInsertRoomName(node.DrawingID, node.Product.ID);

            if (riser.identity.riserType == R2Identifier.RiserTypes.network)
            {
                if (!networkIDs.Contains(node.Product.ProductID)) //we are walking all the children that we reach, because we need to group/consolidate similar children so we catch the network items down here when the parent up the chain has already had its inserts added to the risers (see startnode assembly for riserStuffs)
                {
                    return;
                }
            }
            else if (riser.identity.riserType == R2Identifier.RiserTypes.room)
            {
                if (!string.IsNullOrWhiteSpace(roomName) && roomName != riser.identity.roomName && !singleRiser)
                {
                    if (prevRiserNode != null)
                    {
                        R2RiserLinkNode link = new R2RiserLinkNode();
                        link.x = X;
                        link.y = Y;
                        prevRiserNode.children.Add(link);
                        link.parent = prevRiserNode;
                        // The tuple records (parent, child), so it pairs with the start link the
                        // child's room riser records as (child, parent).
                        roomRiserLinksToConnect.Add(new Tuple<R2RiserLinkNode, int, DrawingEntity, DrawingEntity>(link, node.WireTypeID, new DrawingEntity(node.Parent.DrawingID, node.Parent.Product.ID), new DrawingEntity(node.DrawingID, node.Product.ID)));
                    }

                    //don't continue checking any children of this riser, if we've ended up somewhere that wants to be its own riser, it will be taken care of in another startnode process.
                    return;
                }
            }

            R2ProductNode newNode = null;

            // Group label and parasite are computed first because both decide whether this node
            // may be grouped.
            string grp = GetInsertGroup(node.DrawingID, node.Product.ID);
            R2ParasiteNode para = GetParasiteNode(node.DrawingID, node.Product.ID, node);
            //if this is a special case object we don't want to group it with other prodcuts in the list, and we don't want to group it
            bool grouped = false;
            // A node joins the previous node instead of taking a cell when both hold the same
            // product and group label, neither has a parasite and grouping is on; link and bridge
            // reference nodes are not product nodes, so the first product after them always takes
            // its own cell.
            if (prevRiserNode is R2ProductNode && para == null && node.Product.ProductID == ((R2ProductNode)prevRiserNode).productID && grp == ((R2ProductNode)prevRiserNode).group && ((R2ProductNode)prevRiserNode).parasite == null && groupSimilarConnectedProducts) //only have a parasite object if we intend to draw bonus object (sensor switches) with the riser.  Don't presume that you can group inserts into a single parasite line
            {
                if (!groupOnlyLums || prod.Type == Product.ObjectType.Luminaire)
                {
                    grouped = true;
                    ((R2ProductNode)prevRiserNode).AddNode(node);
                    newNode = ((R2ProductNode)prevRiserNode);
                }
            }
            if (!grouped)
            {
                if (para != null) //if this is a special case that has a bonus top or bottom object (sensor switches) we have to update to pos before generating.
                {
                    // Example with 10 columns: a node with a parasite at X = 10 wraps first to
                    // column 1 of the next row; at X = 9 it takes 9, the parasite 10, and X
                    // reaches 11 and wraps.
                    if (X == Project.Project.Instance.Properties.RiserMaxCols)
                    {
                        X = 1;
                        Y += 1;
                    }
                }
                newNode = new R2ProductNode();
                newNode.x = X;
                newNode.y = Y;
                newNode.roomName = roomName;
                newNode.productID = node.Product.ProductID;
                newNode.AddNode(node);
                newNode.group = grp;
                newNode.parasite = para;
                // Without a previous node the product becomes a start node of the riser; otherwise
                // it is chained as the previous node's child.
                if (prevRiserNode == null)
                {
                    riser.startNodes.Add(newNode);
                }
                else
                {
                    prevRiserNode.children.Add(newNode);
                    newNode.parent = prevRiserNode;
                }
                if (para != null) //if this is a special case that has a bonus top or bottom object (sensor switches) we have to update to pos here.
                {
                    X += 1;
                    newNode.parasite.x = X;
                    newNode.parasite.y = Y;
                    newNode.parasite.parent = newNode;
                }
                X += 1;
                if (X > Project.Project.Instance.Properties.RiserMaxCols)
                {
                    X = 1;
                    Y += 1;
                }
            }

            // Only the first child is followed; other children are not placed by this walk.
            if (node.HasChildren)
            {
                LineGenerationWalk(riser, node.Children[0], newNode, ref X, ref Y, singleRiser);
            }
        }

        /// <summary>
        /// Lays out a subtree as a tree: each child sits one column right of its parent, two when
        /// the parent has a parasite, and every placed child after the first starts a new row. X is
        /// passed by value so siblings share the parent's column, while Y is shared by reference so
        /// rows keep growing down the whole tree. Returns false when the node is skipped, so a
        /// skipped sibling does not use up a row, and true when a node or link was placed.
        /// </summary>
        private bool TreeGenerationWalk(Riser2 riser, IXRARIX.BaseDesigner.Information.ConnectionNode node, R2Node prevRiserNode, int X, ref int Y, bool firstChild, bool singleRiser)
        {
            if (node == null)
            {
                return false;
            }

            string roomName = GetInsertRoomName(node.DrawingID, node.Product.ID);
            // Every child after the first placed one steps down a row before anything else is
            // checked.
            if (!firstChild)
            {
                Y += 1;
            }

            if (riser.identity.riserType == R2Identifier.RiserTypes.network)
            {
                // Network trees keep network-level products and Fresco touchscreens; anything else
                // is skipped and the row step above is undone.
                if (!networkIDs.Contains(node.Product.ProductID) && !frescoIDs.Contains(node.Product.ProductID))
                {
                    if (!firstChild)
                    {
                        Y -= 1;
                    }
                    return false;
                }
            }
            else if (riser.identity.riserType == R2Identifier.RiserTypes.room)
            {
                // A child in another room becomes a link node at this cell and ends the branch;
                // the link counts as placed, so later siblings still get new rows.
                if (!singleRiser && !string.IsNullOrWhiteSpace(roomName) && roomName != riser.identity.roomName)
                {
                    if (prevRiserNode != null)
                    {
                        R2RiserLinkNode link = new R2RiserLinkNode();
                        link.x = X;
                        link.y = Y;
                        prevRiserNode.children.Add(link);
                        link.parent = prevRiserNode;
                        roomRiserLinksToConnect.Add(new Tuple<R2RiserLinkNode, int, DrawingEntity, DrawingEntity>(link, node.WireTypeID, new DrawingEntity(node.Parent.DrawingID, node.Parent.Product.ID), new DrawingEntity(node.DrawingID, node.Product.ID)));
                    }

                    //don't continue checking any children of this riser, if we've ended up somewhere that wants to be its own riser, it will be taken care of in another startnode process.
                    return true;
                }
            }

            R2ProductNode newNode = new R2ProductNode();

            newNode.x = X;
            newNode.y = Y;
            newNode.roomName = roomName;
            newNode.productID = node.Product.ProductID;
            newNode.AddNode(node);
            newNode.group = GetInsertGroup(node.DrawingID, node.Product.ID);
            newNode.parasite = GetParasiteNode(node.DrawingID, node.Product.ID, node);

            if (prevRiserNode == null)
            {
                riser.startNodes.Add(newNode);
            }
            else
            {
                prevRiserNode.children.Add(newNode);
                newNode.parent = prevRiserNode;
            }

            X += 1;
            // The parasite takes the column right of the node, and children then start one column
            // further right.
            if (newNode.parasite != null)
            {
                newNode.parasite.x = X;
                newNode.parasite.y = Y;
                newNode.parasite.parent = newNode;
                X += 1;
            }

            // Children are placed in ChildNumber order.
            List<IXRARIX.BaseDesigner.Information.ConnectionNode> childrenInOrder = node.Children.OrderBy(x => x.ChildNumber).ToList();
            // Example: a parent at (1,1) with children A and B puts A at (2,1) and B at (2,2); if
            // A has two children they take (3,1) and (3,2), pushing B to (2,3).
            bool localFirstChild = true;
            for (int i = 0; i < childrenInOrder.Count; i++)
            {
                if (TreeGenerationWalk(riser, childrenInOrder[i], newNode, X, ref Y, localFirstChild, singleRiser))
                {
                    localFirstChild = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Follows first children from the start node and returns true as soon as a node has more
        /// than one child. For network risers the search ends with false at a single-child node
        /// whose product is missing or not network-level; for room risers, at a single-child insert
        /// in another room. A chain with no branching also returns false.
        /// </summary>
        private bool isTree(IXRARIX.BaseDesigner.Information.ConnectionNode start, R2Identifier identity)
        {
            IXRARIX.BaseDesigner.Information.ConnectionNode curNode = start;
            while (curNode != null)
            {
                if (curNode.Children.Count > 1)
                {
                    return true;
                }

                if (curNode.Children.Count == 1)
                {
                    if (identity.riserType == R2Identifier.RiserTypes.network)
                    {
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(curNode.Product.ProductID);
                        if (prod == null)
                        {
                            return false;
                        }
                        else if (!prod.IsNetworkLevel())
                        {
                            return false;
                        }
                    }
                    else if (identity.riserType == R2Identifier.RiserTypes.room)
                    {
                        string roomName = GetInsertRoomName(curNode.DrawingID, curNode.Product.ID);
                        if (roomName != identity.roomName && !string.IsNullOrWhiteSpace(roomName))
                        {
                            return false;
                        }
                    }
                    curNode = curNode.Children[0];
                }
                else
                {
                    curNode = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Groups entities by their product's catalog, orders the groups with CompoundStringCompare
        /// and flattens them, so equal catalogs sit together in their input order. Entities whose
        /// insert or product cannot be found are dropped, and a null input returns null.
        /// </summary>
        private List<DrawingEntity> orderByDrawEntsByCatalogs(ICollection<DrawingEntity> orig)
        {
            if (orig == null)
            {
                return null;
            }

            //parse into product levels by catalog
            Dictionary<string, List<DrawingEntity>> productsByCatalog = new Dictionary<string, List<DrawingEntity>>();
            Dictionary<int, string> productIDsToCatalogs = new Dictionary<int, string>();
            foreach (DrawingEntity de in orig)
            {
                ProductInsert insert = Project.Project.Instance.GetProductInsert(de.DrawingID, de.EntityID);
                if (insert != null)
                {
                    if (!productIDsToCatalogs.ContainsKey(insert.ProductID))
                    {
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                        if (prod == null)
                        {
                            continue;
                        }
                        productIDsToCatalogs.Add(insert.ProductID, prod.Catalog);
                    }
                    if (!productsByCatalog.ContainsKey(productIDsToCatalogs[insert.ProductID]))
                    {
                        productsByCatalog.Add(productIDsToCatalogs[insert.ProductID], new List<DrawingEntity>());
                    }
                    productsByCatalog[productIDsToCatalogs[insert.ProductID]].Add(de);
                }
            }

            return productsByCatalog.OrderBy(x => x.Key, new CompoundStringCompare()).SelectMany(x => x.Value).ToList();
        }
        #endregion

        #region Shape Fitting
        /// <summary>
        /// Checks a riser part against RiserMaxNetRows for network risers or RiserMaxRows
        /// otherwise, and against RiserMaxCols. A part that fits only has its line rows
        /// right-aligned. Otherwise a next part with the same identity and partNum + 1 is
        /// registered, overflowing nodes move into it, and the method recurses on that part, so one
        /// riser can become a chain of parts until each fits.
        /// </summary>
        private void SplitRiserToFit(Riser2 riser)
        {
            if (riser == null)
            {
                return;
            }

            int yMax;
            if (riser.identity.riserType == R2Identifier.RiserTypes.network)
            {
                yMax = Project.Project.Instance.Properties.RiserMaxNetRows;
            }
            else
            {
                yMax = Project.Project.Instance.Properties.RiserMaxRows;
            }
            bool isTree = riser.isTree();
            int xMax = Project.Project.Instance.Properties.RiserMaxCols;
            int height = riser.height;
            int width = riser.width;

            if (height <= yMax && width <= xMax)
            {
                if (!isTree)
                {
                    ShiftLineRiserRowsToAlignRight(riser, xMax);
                }
                return;
            }

            Riser2 newRiser = new Riser2();
            newRiser.partNum = riser.partNum + 1;
            newRiser.identity = riser.identity;
            if (riser.identity.riserType == R2Identifier.RiserTypes.network)
            {
                networkRisersInProgress.Add(newRiser);
            }
            if (riser.identity.riserType == R2Identifier.RiserTypes.bridge_port)
            {
                bridgePortRisersInProgress.Add(newRiser);
            }
            if (riser.identity.riserType == R2Identifier.RiserTypes.room)
            {
                standaloneRoomRisersInProgress.Add(newRiser);
            }

            if (!isTree)
            {
                SplitRiserToFitLineRiser(riser, newRiser, yMax, xMax);
            }
            else
            {
                // A too-wide tree is split by columns first; gap removal then closes rows the
                // moved subtrees left empty, and the height is read again before deciding on a
                // vertical split.
                if (width > xMax)
                {
                    SplitRiserToFitTreeHorizontally(riser, newRiser, xMax);
                    RemoveLineGapsFromTrees(riser);
                }

                if (riser.height > yMax)
                {
                    SplitRiserToFitTreeVertically(riser, newRiser, yMax);
                }
            }

            SplitRiserToFit(newRiser);
        }

        /// <summary>
        /// Fits a line riser in two phases. Column phase: on each start node's first-child chain,
        /// the first node past maxCols, or whose parasite is, moves to column 1 of the next row,
        /// the rest of the chain is re-laid after it, and nodes on lower rows not on that chain
        /// move down by the rows the chain now uses. Row phase: whole start chains below maxRows
        /// move to the new part, and a chain crossing maxRows is cut with a link pair. Both parts
        /// are right-aligned at the end.
        /// </summary>
        private void SplitRiserToFitLineRiser(Riser2 oldRiser, Riser2 newRiser, int maxRows, int maxCols)
        {
            if (oldRiser.width > maxCols)
            {
                foreach (R2Node startNode in oldRiser.startNodes)
                {
                    R2Node curNode = startNode;
                    // Walks right along the first-child chain until a node lies past maxCols or
                    // its parasite does.
                    while (curNode.children.Count > 0 && (curNode.x <= maxCols && !ParasiteOverMaxCols(curNode, maxCols)))
                    {
                        curNode = curNode.children[0];
                    }
                    if (curNode.x > maxCols || ParasiteOverMaxCols(curNode, maxCols))
                    {
                        List<R2Node> nodesOnNextRows = oldRiser.allNodes.Where(x => x.y > curNode.y).ToList(); //store these off and reappend them - if we don't it messes up the walking because they need a parent.
                        int curRow = curNode.y;
                        // The overflowing node starts the next row at column 1, and its parasite,
                        // if any, goes to column 2.
                        curNode.y++;
                        curNode.x = 1;
                        R2ProductNode prodNode = curNode as R2ProductNode;
                        if (prodNode != null)
                        {
                            if (prodNode.parasite != null)
                            {
                                prodNode.parasite.y = prodNode.y;
                                prodNode.parasite.x = 2;
                            }
                        }
                        if (curNode.children.Count > 0)
                        {
                            RepositionLineNodesWalk2(curNode.children[0], maxCols, ref nodesOnNextRows);
                        }

                        R2Node bottommostChild = curNode;
                        while (bottommostChild.children.Count > 0)
                        {
                            bottommostChild = bottommostChild.children[0];
                        }

                        int newRow = bottommostChild.y;

                        // Example: a chain that first overflowed on row 2 and now ends on row 4
                        // pushes every other lower-row node down by 2.
                        int rowShift = newRow - curRow;

                        foreach (R2Node r2n in nodesOnNextRows)
                        {
                            r2n.y = r2n.y + rowShift;
                        }
                    }
                }
            }
            ShiftLineRiserRowsToAlignRight(oldRiser, maxCols);

            #region Vertical Split

            List<R2Node> startNodesToRemove = new List<R2Node>();
            R2Node linkEndNode = null;
            foreach (R2Node startNode in oldRiser.startNodes)
            {
                if (startNode.y > maxRows)
                {
                    startNodesToRemove.Add(startNode);
                }

                else
                {
                    // parentNode trails curNode by one step, so when curNode is the first node
                    // past maxRows, parentNode is the last one still inside; that node and the
                    // rest of its chain go to the new part. It stays null when the start node
                    // itself is the crossing node.
                    R2Node curNode = startNode;
                    R2Node parentNode = null;
                    while (curNode.children.Count > 0 && (curNode.y <= maxRows && !ParasiteOverMaxRows(curNode, maxRows)))
                    {
                        parentNode = curNode;
                        curNode = curNode.children[0];
                    }
                    // Each crossing start chain overwrites linkEndNode, so the one found last is
                    // the one cut below.
                    if (curNode.y > maxRows || ParasiteOverMaxRows(curNode, maxRows))
                    {
                        linkEndNode = parentNode;
                    }
                }
            }

            //can't do this in the foreach becuase we need to add nodes to a collection while we are walking it
            if (linkEndNode != null)
            {
                //finish this row with a riser link
                R2RiserLinkNode link = new R2RiserLinkNode();
                // The link takes the cut node's cell and parent in the old part; its partner
                // newLink starts a new row at column 1 of the new part, and the cut node is hung
                // under it and re-laid from there.
                link.x = linkEndNode.x;
                link.y = linkEndNode.y;
                link.parent = linkEndNode.parent;
                linkEndNode.parent.children.Remove(linkEndNode);
                link.parent.children.Add(link);

                R2RiserLinkNode newLink = new R2RiserLinkNode();
                newLink.x = 1;
                newLink.y = newRiser.height + 1;
                link.destinationNode = newLink;
                newLink.destinationNode = link;

                newRiser.startNodes.Add(newLink);
                linkEndNode.parent = newLink;
                newLink.children.Add(linkEndNode);

                RepositionLineNodesWalk(linkEndNode, maxCols);
            }

            // Moved start chains go to the new part. A leaf start node without a parasite may join
            // the new part's last row when that row only holds start nodes and has a free column;
            // otherwise the start node takes column 1 of a new row and its chain is re-laid after
            // it.
            foreach (R2Node startNode in startNodesToRemove)
            {
                oldRiser.startNodes.Remove(startNode);
                bool reparentednStartNodeToNewRiserCol1 = false;
                if (startNode.children.Count <= 0)
                {
                    bool dealWithParasite = true;
                    R2ProductNode prod = startNode as R2ProductNode;
                    if (prod != null)
                    {
                        dealWithParasite = prod.parasite == null;
                    }
                    if (dealWithParasite)
                    {
                        int maxXOnLastRow = 0;
                        // With an empty new part the node goes to (1,1); the flag stays false, so
                        // the block below adds it there.
                        if (newRiser.height == 0)
                        {
                            startNode.x = 1;
                            startNode.y = 1;
                        }
                        else if (LastRowOnlyHasStartNodes(newRiser, ref maxXOnLastRow) && maxXOnLastRow < maxCols)
                        {
                            reparentednStartNodeToNewRiserCol1 = true;
                            startNode.x = maxXOnLastRow + 1;
                            startNode.y = newRiser.height;
                            newRiser.startNodes.Add(startNode);
                        }
                    }
                }
                if (!reparentednStartNodeToNewRiserCol1)
                {
                    startNode.x = 1;
                    startNode.y = newRiser.height + 1;
                    newRiser.startNodes.Add(startNode);
                    if (startNode.children.Count > 0)
                    {
                        RepositionLineNodesWalk(startNode.children[0], maxCols);
                    }
                }
            }
            #endregion
            ShiftLineRiserRowsToAlignRight(newRiser, maxCols);
        }

        /// <summary>
        /// Right-aligns every row without a start node: each node moves right by maxCols minus the
        /// row's rightmost column. Example: with 10 columns, a row ending at column 7 shifts all
        /// its nodes 3 columns right. Rows holding a start node are left as they are.
        /// </summary>
        private void ShiftLineRiserRowsToAlignRight(Riser2 riser, int maxCols)
        {
            Dictionary<int, HashSet<R2Node>> rows = new Dictionary<int, HashSet<R2Node>>();
            Dictionary<int, int> rowLengths = new Dictionary<int, int>();

            foreach (R2Node node in riser.allNodes)
            {
                if (!rows.ContainsKey(node.y))
                {
                    rows.Add(node.y, new HashSet<R2Node>());
                    rowLengths.Add(node.y, 0);
                }
                rows[node.y].Add(node);
                if (node.x > rowLengths[node.y])
                {
                    rowLengths[node.y] = node.x;
                }
            }

            foreach (int y in rows.Keys.ToArray())
            {
                if (riser.startNodes.FirstOrDefault(x => x.y == y) != null)
                {
                    rows.Remove(y);
                    rowLengths.Remove(y);
                }
            }

            foreach (int y in rowLengths.Keys)
            {
                if (rowLengths[y] < maxCols)
                {
                    foreach (R2Node node in rows[y]) //can't use the Counts compare because it means multiple left riser links and right riser links get crossed and you have to walk them to figure out where they go. Keep it the same in both prints to avoid confusion
                    {
                        node.x = node.x + (maxCols - rowLengths[y]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when any node on the riser's bottom row has a parent; otherwise reports
        /// the rightmost column used there through maxXOnLastRow, which stays 0 when the row is
        /// empty.
        /// </summary>
        private bool LastRowOnlyHasStartNodes(Riser2 riser, ref int maxXOnLastRow)
        {
            int lastRow = riser.height;
            maxXOnLastRow = 0;
            foreach (R2Node node in riser.allNodes)
            {
                if (node.y == lastRow)
                {
                    if (node.parent != null)
                    {
                        return false;
                    }
                    else
                    {
                        if (node.x > maxXOnLastRow)
                        {
                            maxXOnLastRow = node.x;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only for a product node whose parasite sits below maxRows.
        /// </summary>
        private bool ParasiteOverMaxRows(R2Node node, int maxRows)
        {
            R2ProductNode prodNode = node as R2ProductNode;
            if (prodNode != null)
            {
                if (prodNode.parasite != null)
                {
                    if (prodNode.parasite.y > maxRows)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only for a product node whose parasite sits right of maxCols.
        /// </summary>
        private bool ParasiteOverMaxCols(R2Node node, int maxCols)
        {
            R2ProductNode prodNode = node as R2ProductNode;
            if (prodNode != null)
            {
                if (prodNode.parasite != null)
                {
                    if (prodNode.parasite.x > maxCols)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Re-lays a chain after its parent moved: each node goes one column right of its parent,
        /// or two when the parent has a parasite, on the parent's row. A node that would pass
        /// maxCols wraps to column 1 of the next row with its parasite in column 2. Only first
        /// children are followed.
        /// </summary>
        private void RepositionLineNodesWalk(R2Node node, int maxCols)
        {
            node.x = node.parent.x + 1;
            if (node.parent is R2ProductNode && ((R2ProductNode)node.parent).parasite != null)
            {
                node.x += 1;
            }
            
            node.y = node.parent.y;
            if (node.x > maxCols)
            {
                node.y++;
                node.x = 1;
                if (node is R2ProductNode && ((R2ProductNode)node).parasite != null)
                {
                    ((R2ProductNode)node).parasite.x = node.x + 1;
                    ((R2ProductNode)node).parasite.y = node.y;
                }
            }
            else
            {
                if (node is R2ProductNode && ((R2ProductNode)node).parasite != null)
                {
                    // The parasite's stored column is compared before it is moved; when it is past
                    // maxCols the node wraps to column 1.
                    if (((R2ProductNode)node).parasite.x > maxCols)
                    {
                        node.y++;
                        node.x = 1;
                    }
                    ((R2ProductNode)node).parasite.x = node.x + 1;
                    ((R2ProductNode)node).parasite.y = node.y;
                }
            }

            if (node.children.Count > 0)
            {
                RepositionLineNodesWalk(node.children[0], maxCols);
            }
        }
        /// <summary>
        /// Same placement as RepositionLineNodesWalk, but each node it places is removed from
        /// shiftDownNodes, so the caller only pushes down nodes that were not on this chain.
        /// </summary>
        private void RepositionLineNodesWalk2(R2Node node, int maxCols, ref List<R2Node> shiftDownNodes)
        {
            node.x = node.parent.x + 1;
            if (node.parent is R2ProductNode && ((R2ProductNode)node.parent).parasite != null)
            {
                node.x += 1;
            }
            
            node.y = node.parent.y;
            if (node.x > maxCols)
            {
                node.y++;
                node.x = 1;
                if (node is R2ProductNode && ((R2ProductNode)node).parasite != null)
                {
                    ((R2ProductNode)node).parasite.x = node.x + 1;
                    ((R2ProductNode)node).parasite.y = node.y;
                }
            }
            else
            {
                if (node is R2ProductNode && ((R2ProductNode)node).parasite != null)
                {
                    if (((R2ProductNode)node).parasite.x > maxCols)
                    {
                        node.y++;
                        node.x = 1;
                    }
                    ((R2ProductNode)node).parasite.x = node.x + 1;
                    ((R2ProductNode)node).parasite.y = node.y;
                }
            }
            shiftDownNodes.Remove(node);
            if (node.children.Count > 0)
            {
                RepositionLineNodesWalk2(node.children[0], maxCols, ref shiftDownNodes);
            }
        }

        /// <summary>
        /// Finds nodes in column maxCols + 1, climbs from each to its nearest ancestor at or left
        /// of maxCols, and moves that ancestor's subtree to the new part behind a link pair: the
        /// link takes the ancestor's cell, its partner starts a new row at column 1 of the new
        /// part, and the subtree shifts so the ancestor lands in column 2. The HashSet keeps each
        /// ancestor once. Example with 10 columns: a node at 11 under a parent at 10 moves the
        /// parent to column 2 and the node to 3.
        /// </summary>
        private void SplitRiserToFitTreeHorizontally(Riser2 oldRiser, Riser2 newRiser, int maxCols)
        {
            HashSet<R2Node> affectedNodes = new HashSet<R2Node>();

            //find nodes on the xMax axis
            foreach (R2Node node in oldRiser.allNodes)
            {
                if (node.x == maxCols + 1) //if the node is to the right, grab the first node that is less than or equal to xMax
                {
                    R2Node parentNode = node;
                    while (parentNode.x > maxCols && parentNode.parent != null)
                    {
                        parentNode = parentNode.parent;
                    }
                    affectedNodes.Add(parentNode);
                }
            }
            //insert links to new pages

            foreach (R2Node affNode in affectedNodes)
            {
                R2RiserLinkNode link = new R2RiserLinkNode();
                link.x = affNode.x;
                link.y = affNode.y;
                link.parent = affNode.parent;
                // A start node has no parent, so its link is created but attached nowhere in the
                // old part.
                if (affNode.parent != null)
                {
                    affNode.parent.children.Remove(affNode);
                    link.parent.children.Add(link);
                }

                R2RiserLinkNode newLink = new R2RiserLinkNode();
                newLink.x = 1;
                newLink.y = newRiser.height + 1;
                link.destinationNode = newLink;
                newLink.destinationNode = link;

                newRiser.startNodes.Add(newLink);
                affNode.parent = newLink;
                newLink.children.Add(affNode);

                OffsetNodesWalk(affNode, 2 - affNode.x, newLink.y - affNode.y);
            }
        }

        /// <summary>
        /// Splits a tree at MaxRows. For each node inside the limit with a child below it: if a
        /// child sits on row MaxRows, that child is replaced by a link and moves to the new part
        /// with the deeper children under one new link; otherwise a link is added as a new child on
        /// row MaxRows. Moved children shift to column 2, each starting below the new part's
        /// current height. Start nodes below MaxRows then move to column 1.
        /// </summary>
        private void SplitRiserToFitTreeVertically(Riser2 oldRiser, Riser2 newRiser, int MaxRows)
        {
            List<R2Node> affectedNodes = new List<R2Node>();
            List<R2Node> startNodes = new List<R2Node>();
            //figure out which nodes are at the point of overflow
            foreach (R2Node node in oldRiser.allNodes)
            {
                if (node.y <= MaxRows)
                {
                    bool found = false;
                    foreach (R2Node child in node.children)
                    {
                        if (child.y > MaxRows)
                        {
                            found = true;
                            break;//don't need to process more children to figure out that we need to walk bottom on that node later
                        }
                    }
                    if (found)
                    {
                        affectedNodes.Add(node);
                    }
                }
                else if (node.parent == null)
                {
                    startNodes.Add(node);
                }
            }

            foreach (R2Node node in affectedNodes)
            {
                R2Node childNotMoving = null;
                List<R2Node> childrenToMove = new List<R2Node>();

                foreach (R2Node child in node.children)
                {
                    if (child.y == MaxRows)
                    {
                        childNotMoving = child;
                    }
                    else if (child.y > MaxRows)
                    {
                        childrenToMove.Add(child);
                    }
                }

                if (childNotMoving != null)
                {
                    R2RiserLinkNode link = new R2RiserLinkNode();
                    link.x = childNotMoving.x;
                    link.y = childNotMoving.y;
                    link.parent = node;
                    node.children.Remove(childNotMoving);
                    node.children.Add(link);

                    R2RiserLinkNode newLink = new R2RiserLinkNode();
                    newLink.x = 1;
                    newLink.y = newRiser.height + 1;
                    link.destinationNode = newLink;
                    newLink.destinationNode = link;

                    newRiser.startNodes.Add(newLink);
                    childNotMoving.parent = newLink;
                    newLink.children.Add(childNotMoving);

                    int yOff = newLink.y;
                    OffsetNodesWalk(childNotMoving, 2 - childNotMoving.x, yOff - childNotMoving.y);
                    yOff = newRiser.height + 1;
                    foreach (R2Node childToMove in childrenToMove)
                    {
                        node.children.Remove(childToMove);
                        childToMove.parent = newLink;
                        newLink.children.Add(childToMove);
                        OffsetNodesWalk(childToMove, 2 - childToMove.x, yOff - childToMove.y);
                        yOff = newRiser.height + 1;
                    }
                }
                else
                {
                    R2RiserLinkNode link = new R2RiserLinkNode();
                    link.x = node.x;
                    link.y = MaxRows;
                    link.parent = node;
                    node.children.Add(link);

                    R2RiserLinkNode newLink = new R2RiserLinkNode();
                    newLink.x = 1;
                    newLink.y = newRiser.height + 1;
                    link.destinationNode = newLink;
                    newLink.destinationNode = link;

                    newRiser.startNodes.Add(newLink);
                    int yOff = newLink.y;

                    foreach (R2Node child in childrenToMove)
                    {
                        node.children.Remove(child);
                        child.parent = newLink;
                        newLink.children.Add(child);
                        OffsetNodesWalk(child, 2 - child.x, yOff - child.y);
                        yOff = newRiser.height + 1;
                    }
                }
            }

            //After all split ups are done shift the start nodes down so this gets the right bridge refeference
            int realNewY = newRiser.height + 1;
            foreach (R2Node startNode in startNodes)
            {
                oldRiser.startNodes.Remove(startNode);
                newRiser.startNodes.Add(startNode);
                OffsetNodesWalk(startNode, 1 - startNode.x, realNewY - startNode.y);
                realNewY = newRiser.height + 1;
            }
        }

        /// <summary>
        /// Shifts a node, its parasite and its whole subtree by the same offsets; the parasite goes
        /// through the same recursion.
        /// </summary>
        private void OffsetNodesWalk(R2Node node, int xOff, int yOff)
        {
            node.x += xOff;
            node.y += yOff;
            if (node is R2ProductNode && ((R2ProductNode)node).parasite != null)
            {
                OffsetNodesWalk(((R2ProductNode)node).parasite, xOff, yOff);
            }
            foreach (R2Node child in node.children)
            {
                OffsetNodesWalk(child, xOff, yOff);
            }
        }

        /// <summary>
        /// Closes empty rows inside a tree: each row moves up by the number of empty rows above it.
        /// Example: rows 1, 2 and 5 in use leave rows 3 and 4 empty, so row 5 moves to row 3.
        /// </summary>
        private void RemoveLineGapsFromTrees(Riser2 riser)
        {
            //de-tranglify the tree splits
            Dictionary<int, HashSet<R2Node>> rows = new Dictionary<int, HashSet<R2Node>>();
            int height = 1;
            foreach (R2Node node in riser.allNodes)
            {
                if (!rows.ContainsKey(node.y))
                {
                    rows.Add(node.y, new HashSet<R2Node>());
                }
                rows[node.y].Add(node);
                if (node.y > height)
                {
                    height = node.y;
                }
            }
            HashSet<int> emptyRows = new HashSet<int>();
            for (int y = 1; y < height; y++)
            {
                if (!rows.ContainsKey(y))
                {
                    emptyRows.Add(y);
                }
            }
            if (emptyRows.Count > 0)
            {
                foreach (int n in rows.Keys)
                {
                    int count = emptyRows.Where(val => val < n).Count();
                    if (count > 0)
                    {
                        foreach (R2Node node in rows[n])
                        {
                            node.y = node.y - count;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders risers by primary wire type, then by title, both with CompoundStringCompare;
        /// risers with the same title keep the order they were enumerated in. Wire type names are
        /// then rearranged with CAT5Ethernet first, CAT5 second and Generic last. A null input
        /// gives an empty list.
        /// </summary>
        private List<Riser2> SortRiserGroup(IEnumerable<Riser2> unsorted)
        {
            List<Riser2> retRisers = new List<Riser2>();
            if (unsorted == null)
            {
                return retRisers;
            }

            Dictionary<string, Dictionary<string, List<Riser2>>> wireTypeToNameToRiser = new Dictionary<string, Dictionary<string, List<Riser2>>>();
            foreach (Riser2 riser in unsorted)
            {
                R2Identifier otherIdentity = riser.identity;
                string primaryWireType = riser.identity.primaryWireType.ToString();
                if (!wireTypeToNameToRiser.ContainsKey(primaryWireType))
                {
                    wireTypeToNameToRiser.Add(primaryWireType, new Dictionary<string, List<Riser2>>());
                }
                if (!wireTypeToNameToRiser[primaryWireType].ContainsKey(riser.title))
                {
                    wireTypeToNameToRiser[primaryWireType].Add(riser.title, new List<Riser2>());
                }

                wireTypeToNameToRiser[primaryWireType][riser.title].Add(riser);
            }

            List<string> wireTypeNames = wireTypeToNameToRiser.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList();
            // CAT5 goes to the front first and CAT5Ethernet is then inserted ahead of it, giving
            // that final order.
            if (wireTypeNames.Contains("CAT5"))
            {
                wireTypeNames.Remove("CAT5");
                wireTypeNames.Insert(0, "CAT5");
            }
            if (wireTypeNames.Contains("CAT5Ethernet"))
            {
                wireTypeNames.Remove("CAT5Ethernet");
                wireTypeNames.Insert(0, "CAT5Ethernet");
            }
            if (wireTypeNames.Contains("Generic"))
            {
                wireTypeNames.Remove("Generic");
                wireTypeNames.Add("Generic");
            }

            foreach (string wire in wireTypeNames)
            {
                foreach (string group in wireTypeToNameToRiser[wire].Keys.OrderBy(x => x, new CompoundStringCompare()).ToList())
                {
                    retRisers.AddRange(wireTypeToNameToRiser[wire][group]);
                }
            }

            return retRisers;
        }
        #endregion

        /// <summary>
        /// Collects risers tied to a room label: bridge-port risers whose identity matches one
        /// rebuilt from any insert placed in a room with that label on a layout drawing, plus every
        /// riser of any kind whose identity carries that room name. The rebuilt identities use
        /// CAT5, matching how GenerateAllRisers creates bridge-port identities.
        /// </summary>
        public IEnumerable<Riser2> FindRoomRisers(string roomName)
        {
            List<Riser2> allBridgePorts = bridgePortRisers;
            List<Riser2> ret = new List<Riser2>();
            foreach (BaseDesignerData designData in Project.Project.Instance.GetLayoutDesignerData())
            {
                if (designData.EntMgr != null)
                {
                    var roomsToInserts = designData.EntMgr.GetProductsGroupedByRoom();
                    foreach (Room room in roomsToInserts.Keys.Where(x => x.Label == roomName))
                    {
                        foreach (ProductInsert insert in roomsToInserts[room])
                        {
                            R2Identifier identity = new R2Identifier(R2Identifier.RiserTypes.bridge_port, WireConnectionRule.ConnectionWire.CAT5, designData.ID, insert.ID);
                            foreach (Riser2 riser in allBridgePorts)
                            {
                                if (riser.identity == identity)
                                {
                                    ret.Add(riser);
                                }
                            }
                        }
                    }
                }
            }

            IEnumerable<Riser2> standalonesInThisRoom = allRisers.Where(x => x.identity.roomName == roomName);
            if (standalonesInThisRoom.Count() > 0)
            {
                ret.AddRange(standalonesInThisRoom);
            }
            return ret;
        }
    }
}
