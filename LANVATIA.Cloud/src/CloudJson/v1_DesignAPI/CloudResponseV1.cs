/*
 * Turns design-API response objects into the designer's own project model, and answers status
 * queries about product locations. Data arrives either already deserialized, through the Set and
 * Add methods, or as stored upload records that CreateResponseFromRecords deserializes one
 * endpoint at a time. Each response object is wrapped in a BaseCloudEntity, or a BaseDesignEntity
 * for drawables, and held in the lists inherited from BaseCloudResponse. CreateInfo then runs the
 * private static converters over those lists to build a ProjectInfo, and the status queries read
 * the same lists. Connections are stored on the product-location objects themselves, where
 * AddProductLocations attaches them, and both CreateInfo and FilterResponse read them from there.
 */
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Products;
using Newtonsoft.Json;
using LANVATIA.Cloud.CloudJson.Interface;
using LANVATIA.Projects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace LANVATIA.Cloud.CloudJson.v1_DesignAPI
{
    /// <summary>
    /// Version-1 response holder. All of its state lives in the inherited collections (Project,
    /// Designs, ProductDefinitions, ProductLocations, Rooms, Backgrounds, DrawingData, Drawables,
    /// Risers, Errors), so every method here reads or fills those same collections.
    /// </summary>
    public class CloudResponseV1 : BaseCloudResponse
    {
        /// <summary>
        /// Replaces the current project wrapper. A null argument leaves any existing Project in
        /// place rather than clearing it.
        /// </summary>
        public void SetProject(ProjectCanonicalResponseDto entity)
        {
            if (entity == null) return;
            Project = new BaseCloudEntity(entity);
        }

        /// <summary>
        /// Appends to the existing Designs list, so calling it twice keeps both batches. A null
        /// sequence is ignored. The Add methods for definitions, rooms, drawables, risers and
        /// backgrounds below follow the same append-and-ignore-null pattern.
        /// </summary>
        public void AddDesigns(IEnumerable<DesignCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (DesignCanonicalResponseDto item in entity)
            {
                Designs.Add(new BaseCloudEntity(item));
            }
        }

        public void AddProductDefinitions(IEnumerable<ProductDefinitionCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (ProductDefinitionCanonicalResponseDto item in entity)
            {
                ProductDefinitions.Add(new BaseCloudEntity(item));
            }
        }

        /// <summary>
        /// Without connections the incoming locations replace the list. With connections they are
        /// appended instead, and each location object is changed in place: its Connections property
        /// is set before it is wrapped.
        /// </summary>
        public void AddProductLocations(IEnumerable<ProductLocationCanonicalResponseDto> entity, IEnumerable<ConnectionCanonicalResponseDto> connections = null)
        {
            if (entity == null) return;
            // With no connection data there is nothing to attach, so the wrapped locations simply
            // replace whatever list was there.
            if (connections == null)
            {
                ProductLocations = entity.Select(s => new BaseCloudEntity(s)).ToList();
                return;
            }

            // Indexes every connection under both of its endpoints. For example, a connection C
            // from location A to location B gives nodes[A] = [C] and nodes[B] = [C], so each side
            // sees the link. A connection whose two ends are the same location appears twice in
            // that location's list.
            Dictionary<Guid, List<ConnectionCanonicalResponseDto>> nodes = connections.Select(c => (c.FromProductLocationId, c)).Concat(connections.Select(c => (c.ToProductLocationId, c))).GroupBy(s => s.Item1).ToDictionary(x => x.Key, x => x.Select(s => s.c).ToList());

            foreach (var item in entity)
            {
                // Locations with no connection get an empty list rather than null. This lets
                // FilterResponse and ConvertConnections loop over Connections directly.
                item.Connections = nodes.ContainsKey(item.Id) ? nodes[item.Id] : new List<ConnectionCanonicalResponseDto>();
                ProductLocations.Add(new BaseCloudEntity(item));
            }
        }

        public void AddRooms(IEnumerable<RoomCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (RoomCanonicalResponseDto item in entity)
            {
                Rooms.Add(new BaseCloudEntity(item));
            }
        }

        public void AddDrawables(IEnumerable<DesignDrawableCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (DesignDrawableCanonicalResponseDto item in entity)
            {
                Drawables.Add(new BaseDesignEntity(item));
            }
        }

        /// <summary>
        /// Each item is wrapped and handed to the base class one at a time. What the base method
        /// stores is decided there.
        /// </summary>
        public void AddProductDefinitionResponse(IEnumerable<ProductDefinitionCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (ProductDefinitionCanonicalResponseDto item in entity)
            {
                base.AddProductDefinitionResponse(new BaseCloudEntity(item));
            }
        }

        /// <summary>
        /// Overload for a single definition. A null argument is ignored, as in the collection
        /// overload.
        /// </summary>
        public void AddProductDefinitionResponse(ProductDefinitionCanonicalResponseDto entity)
        {
            if (entity == null) return;
            base.AddProductDefinitionResponse(new BaseCloudEntity(entity));
        }

        public void AddProductLocationResponse(IEnumerable<ProductLocationCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (ProductLocationCanonicalResponseDto item in entity)
            {
                base.AddProductLocationResponse(new BaseCloudEntity(item));
            }
        }

        public void AddProductLocationResponse(ProductLocationCanonicalResponseDto entity)
        {
            if (entity == null) return;
            base.AddProductLocationResponse(new BaseCloudEntity(entity));
        }

        public void AddRoomResponse(IEnumerable<RoomCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (RoomCanonicalResponseDto item in entity)
            {
                base.AddRoomResponse(new BaseCloudEntity(item));
            }
        }

        public void AddRoomResponse(RoomCanonicalResponseDto entity)
        {
            if (entity == null) return;
            base.AddRoomResponse(new BaseCloudEntity(entity));
        }

        public void AddRisers(IEnumerable<RiserCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (RiserCanonicalResponseDto item in entity)
            {
                Risers.Add(new BaseCloudEntity(item));
            }
        }

        public void AddBackgrounds(IEnumerable<DesignDrawingCanonicalResponseDto> entity)
        {
            if (entity == null) return;
            foreach (DesignDrawingCanonicalResponseDto item in entity)
            {
                Backgrounds.Add(new BaseCloudEntity(item));
            }
        }

        /// <summary>
        /// Unwraps the project by a direct cast. It relies on Project having been set from a
        /// ProjectCanonicalResponseDto.
        /// </summary>
        public ProjectCanonicalResponseDto GetProject()
        {
            return (ProjectCanonicalResponseDto) Project.Entity;
        }

        /// <summary>
        /// These getters cast every wrapped Entity to the expected response type and return a new
        /// list on each call. Editing the returned list does not change the stored wrappers, but
        /// the response objects inside are the same instances.
        /// </summary>
        public List<RoomCanonicalResponseDto> GetRooms()
        {
            return Rooms.Select(x => (RoomCanonicalResponseDto)x.Entity).ToList();
        }

        public List<ProductDefinitionCanonicalResponseDto> GetProductDefinitions()
        {
            return ProductDefinitions.Select(x => (ProductDefinitionCanonicalResponseDto)x.Entity).ToList();
        }

        public List<ProductLocationCanonicalResponseDto> GetProductLocations()
        {
            return ProductLocations.Select(x => (ProductLocationCanonicalResponseDto) x.Entity).ToList();
        }

        /// <summary>
        /// Builds a reduced copy that keeps only entities whose Id appears in ids. Apart from
        /// product locations, the kept elements are the same wrapper instances, not copies. Project
        /// is not carried into the new response.
        /// </summary>
        public override ICloudResponse FilterResponse(IEnumerable<Guid> ids)
        {
            CloudResponseV1 cr = new CloudResponseV1();
            cr.Designs = Designs.Where(x => ids.Contains(x.Id)).ToList();
            cr.ProductDefinitions = ProductDefinitions.Where(x => ids.Contains(x.Id)).ToList();
            cr.Rooms = Rooms.Where(x => ids.Contains(x.Id)).ToList();
            cr.Backgrounds = Backgrounds.Where(x => ids.Contains(x.Id)).ToList();
            cr.DrawingData = DrawingData.Where(x => ids.Contains(x.Id)).ToList();
            cr.Drawables = Drawables.Where(x => ids.Contains(x.Id)).ToList();
            cr.Risers = Risers.Where(x => ids.Contains(x.Id)).ToList();
            // A product location is kept if its own Id matches, or if any of its connections' Ids
            // matches. That way, asking for a connection brings along the locations at both of its
            // ends.
            foreach (ProductLocationCanonicalResponseDto entity in ProductLocations.Select(x => (ProductLocationCanonicalResponseDto) x.Entity))
            {
                if (ids.Contains(entity.Id))
                {
                    cr.ProductLocations.Add(new BaseCloudEntity(entity));
                }
                else
                {
                    // The break stops after the first matching connection, so a location with
                    // several matching connections is added only once.
                    foreach (ConnectionCanonicalResponseDto connection in entity.Connections)
                    {
                        if (ids.Contains(connection.Id))
                        {
                            cr.ProductLocations.Add(new BaseCloudEntity(entity));
                            break;
                        }
                    }
                }
            }
            return cr;
        }

        /// <summary>
        /// Maps each location whose installation case is None, Grouped or Programmed to its scanned
        /// addresses. A matching location with no usable scans still gets a key, with a null value.
        /// </summary>
        public override Dictionary<Guid, List<DeviceAddress>> GetAddresses()
        {
            Dictionary<Guid, List<DeviceAddress>> addresses = new Dictionary<Guid, List<DeviceAddress>>();
            foreach (ProductLocationCanonicalResponseDto item in GetProductLocations().Where(x => x.Installation.Case == ProductLocationInstallationStatusSerialization.None || x.Installation.Case == ProductLocationInstallationStatusSerialization.Grouped || x.Installation.Case == ProductLocationInstallationStatusSerialization.Programmed))
            {
                addresses[item.Id] = GetAddresses(item);
            }
            return addresses;
        }

        /// <summary>
        /// The status getters below each return the Ids of product locations that match one status.
        /// Lifecycle, status-flag and installation-case checks use the three different private
        /// overloads.
        /// </summary>
        public override List<Guid> GetFlaggedForRemoval()
        {
            return GetProductLocationsByLifecycleFlag(ProductLocationLifeCycleSerialization.MarkedForRemoval);
        }

        public override List<Guid> GetCloudAdded()
        {
            return GetProductLocationsByFlag(ProductLocationStatusFlagSerialization.Added);
        }

        public override List<Guid> GetCloudGrouped()
        {
            return GetProductLocationsByFlag(ProductLocationInstallationStatusSerialization.Grouped);
        }

        public override List<Guid> GetCloudProgrammed()
        {
            return GetProductLocationsByFlag(ProductLocationInstallationStatusSerialization.Programmed);
        }

        public override List<Guid> GetCloudMarkedForReview()
        {
            return GetProductLocationsByFlag(ProductLocationStatusFlagSerialization.NeedsReview);
        }

        public override List<Guid> GetSkipped()
        {
            return GetProductLocationsByFlag(ProductLocationInstallationStatusSerialization.Skipped);
        }

        public override List<Guid> GetAssigned()
        {
            return GetProductLocationsByFlag(ProductLocationInstallationStatusSerialization.Assigned);
        }

        public override List<Guid> GetUnassigned()
        {
            return GetProductLocationsByFlag(ProductLocationInstallationStatusSerialization.Unassigned);
        }

        /// <summary>
        /// Returns the numeric value of the first status flag only, even when a location carries
        /// several. It returns -1 when the location is not found or has no flags.
        /// </summary>
        public override int GetCurrentStatus(Guid id)
        {
            ProductLocationCanonicalResponseDto location = GetProductLocations().Where(x => x.Id == id).FirstOrDefault();
            if (location != null && location.StatusFlags != null && location.StatusFlags.Any())
            {
                if (location.StatusFlags != null && location.StatusFlags.Any())
                {
                    return (int)location.StatusFlags.First().Flag;
                }
                else
                {
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the installation case as its numeric enum value, or -1 when no location has this
        /// Id.
        /// </summary>
        public override int GetInstalledStatus(Guid id)
        {
            ProductLocationCanonicalResponseDto location = GetProductLocations().Where(x => x.Id == id).FirstOrDefault();
            if (location != null)
            {
                return (int)location.Installation.Case;
            }
            return -1;
        }

        /// <summary>
        /// Matches a location if any entry in its status flag list equals the flag, not only the
        /// first one. Locations with a null flag list are skipped, not treated as errors.
        /// </summary>
        private List<Guid> GetProductLocationsByFlag(ProductLocationStatusFlagSerialization flag)
        {
            return GetProductLocations().Where(x => x.StatusFlags != null).Where(x => x.StatusFlags.FirstOrDefault(f => f.Flag == flag) != null).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Matches on the single installation case of each location, so every location falls into
        /// exactly one of these installation groups.
        /// </summary>
        private List<Guid> GetProductLocationsByFlag(ProductLocationInstallationStatusSerialization flag)
        {
            return GetProductLocations().Where(x => x.Installation.Case == flag).Select(x => x.Id).ToList();
        }

        private List<Guid> GetProductLocationsByLifecycleFlag(ProductLocationLifeCycleSerialization flag)
        {
            return GetProductLocations().Where(x => x.LifeCycle == flag).Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Produces one entry per room per design key, in the form name.key. For example, a room
        /// named Lobby with keys k1 and k2 gives "Lobby.k1" and "Lobby.k2". Wrappers holding any
        /// other type are skipped.
        /// </summary>
        public override List<string> GetRoomNameGuidConcatenated()
        {
            List<string> rooms = new List<string>();
            foreach (var item in Rooms)
            {
                if (item.Entity is RoomCanonicalResponseDto room)
                {
                    foreach (string id in room.PerDesignProperties.Keys)
                    {
                        rooms.Add(room.Info.Name + "." + id);
                    }
                }
            }
            return rooms;
        }

        /// <summary>
        /// Rebuilds every collection from stored upload records, choosing records by their
        /// EndPoint. Each endpoint is deserialized inside its own try block. A failure is recorded
        /// in Errors and clears only that collection, so one bad record never prevents the other
        /// collections from loading.
        /// </summary>
        public override void CreateResponseFromRecords(UploadRecord[] records)
        {
            // Unknown JSON members are ignored, so fields added on the server side do not make
            // deserialization throw. The custom contract resolver decides how required members are
            // handled.
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.MissingMemberHandling = MissingMemberHandling.Ignore;
            settings.ContractResolver = new RequiredDefaultContractResolver();

            // Only the first project record is used. When there is none, Project keeps its
            // previous value.
            UploadRecord projectRecord = records.Where(x => x.EndPoint == UploadRecord.Endpoints.Project).FirstOrDefault();
            if (projectRecord != null)
            {
                try
                {
                    var entity = JsonConvert.DeserializeObject<ProjectCanonicalResponseDto>(projectRecord.ResponseDTO, settings);
                    Project = new BaseCloudEntity(entity);
                }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Project = null;
                }
            }

            try
            {
                // The Select here is lazy, so the actual deserialization happens in the ToList
                // call on the next line. That call is still inside the try block, so its errors
                // are caught.
                var designRecords = records.Where(x => x.EndPoint == UploadRecord.Endpoints.Design).Select(x => JsonConvert.DeserializeObject<DesignCanonicalResponseDto>(x.ResponseDTO, settings));
                Designs = designRecords.Select(x => new BaseCloudEntity(x)).ToList();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                // When deserialization fails, the assignment never runs, so Clear empties the list
                // that was already held. Designs ends up empty rather than left stale. The other
                // catch blocks behave the same way for their collections.
                Designs.Clear();
            }

            try
            {
                var pdefRecords = records.Where(x => x.EndPoint == UploadRecord.Endpoints.ProductDefinition).Select(x => JsonConvert.DeserializeObject<ProductDefinitionCanonicalResponseDto>(x.ResponseDTO, settings)).ToList();
                ProductDefinitions = pdefRecords.Select(x => new BaseCloudEntity(x)).ToList();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                ProductDefinitions.Clear();
            }

            try
            {
                var roomRecords = records.Where(x => x.EndPoint == UploadRecord.Endpoints.Room).Select(x => JsonConvert.DeserializeObject<RoomCanonicalResponseDto>(x.ResponseDTO, settings)).ToList();
                Rooms = roomRecords.Select(x => new BaseCloudEntity(x)).ToList();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Rooms.Clear();
            }

            try
            {
                var backgroundRecords = records.Where(x => x.EndPoint == UploadRecord.Endpoints.DesignDrawing).Select(x => JsonConvert.DeserializeObject<DesignDrawingCanonicalResponseDto>(x.ResponseDTO, settings)).ToList();
                Backgrounds = backgroundRecords.Select(x => new BaseCloudEntity(x)).ToList();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Backgrounds.Clear();
            }
            try
            {
                var pdRecords = records.Where(x => x.EndPoint == UploadRecord.Endpoints.ProductLocation).Select(x => JsonConvert.DeserializeObject<ProductLocationCanonicalResponseDto>(x.ResponseDTO, settings)).ToList();
                foreach (var item in pdRecords)
                {
                    // Each location object is adjusted by Prepare before it is wrapped. Anything
                    // later that reads these objects therefore sees the adjusted values.
                    Prepare.FixProductLocationDto(item);
                }

                ProductLocations = pdRecords.Select(x => new BaseCloudEntity(x)).ToList();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                ProductLocations.Clear();
            }

            try
            {
                var drawableRecords = records.Where(x => x.EndPoint == UploadRecord.Endpoints.DesignDrawable).Select(x => JsonConvert.DeserializeObject<DesignDrawableCanonicalResponseDto>(x.ResponseDTO, settings)).ToList();
                // Drawables use BaseDesignEntity rather than BaseCloudEntity because CreateInfo
                // groups them by DesignId.
                Drawables = drawableRecords.Select(x => new BaseDesignEntity(x)).ToList();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Drawables.Clear();
            }
        }

        /// <summary>
        /// Converts every held collection into a ProjectInfo. Properties come from the project, and
        /// each room expands into one RoomInfo per design it appears in. Locations become both
        /// inserts and connections, and drawables are bucketed per design.
        /// </summary>
        public override ProjectInfo CreateInfo()
        {
            ProjectInfo info = new ProjectInfo();
            info.Properties = ConvertProject(Project);
            info.Designs = Designs.Select(x => ConvertDesignResponse(x)).ToList();
            foreach (BaseCloudEntity room in Rooms)
            {
                info.DesignRooms.AddRange(ConvertRoomResponse(room));
            }
            info.ProductDefinitions = ProductDefinitions.Select(x => ConvertDefinitionResponseToInfo(x)).ToList();
            info.DesignProductInserts = ProductLocations.Select(x => ConvertLocationResponse(x)).ToList();
            foreach (BaseCloudEntity entity in ProductLocations)
            {
                // Connections are gathered from every product location. AddProductLocations
                // attaches each connection to both of its ends, so the same connection usually
                // arrives twice here.
                info.Connections.AddRange(ConvertConnections(entity));
            }

            // Removes duplicate connections by Id, keeping the first copy found. For a link
            // between A and B, that is the copy taken from whichever location comes first in
            // ProductLocations.
            info.Connections = info.Connections.GroupBy(x => x.Id).Select(x => x.First()).ToList();

            if (Backgrounds.Count > 0)
            {
                // Backgrounds are converted with no file, so these entries have position and size
                // but no image.
                info.DesignBackgrounds = Backgrounds.Select(y => ConvertDesignDrawingResponse(y, null)).ToList();
            }
            // When DrawingData holds anything, it replaces the backgrounds built above instead of
            // being added to them.
            if (DrawingData.Count >0)
            {
                info.DesignBackgrounds = DrawingData.Select(x => x).ToList();
            }

            // One counter shared across all drawables, starting at 1. ConvertDrawable advances it
            // by reference, so entity ids run on across designs. For example, a drawable with 2
            // graphics and then one with 3 get ids 1 and 2, then 3, 4 and 5.
            int risero = 1;
            foreach (BaseDesignEntity item in Drawables)
            {
                // The design's list is created before conversion, so a design gets an entry even
                // when none of its drawables produce any entities.
                if (!info.Drawables.ContainsKey(item.DesignId))
                {
                    info.Drawables[item.DesignId] = new List<IXRARIX.BaseDesigner.Drawing.Entity>();
                }
                var i = ConvertDrawable(item, ref risero);
                if (i != null && i.Count > 0)
                {
                    info.Drawables[item.DesignId].AddRange(i);
                }
            }

            return info;
        }

        /// <summary>
        /// The stored position is the centre of the drawing, not its start point. For example,
        /// start (0, 10) with size (4, 6) gives a position of (0 + 2, 10 - 3, 0) = (2, 7, 0). The Y
        /// half-size is subtracted because the drawing extends downward from its start point.
        /// </summary>
        public static DesignDrawingInfo ConvertDesignDrawingResponse(DesignDrawingCanonicalResponseDto dto, FileResponse file)
        {
            var size = Convert(dto.Dimensions);
            DesignDrawingInfo item = new DesignDrawingInfo
            {
                Id = dto.Id,
                Position = Convert(dto.StartPoint) + new IXRARIX.BaseDesigner.Drawing.Vector3(size.X / 2d, -size.Y / 2d, 0),
                Size = size,
                DesignId = dto.DesignId,
            };

            if (file != null)
            {
                try
                {
                    // The bitmap is copied out of a temporary one built on the stream. GDI+
                    // bitmaps depend on their source stream, and the copy removes that dependency,
                    // which is why the file can be disposed right after.
                    using (var loaded = new Bitmap(file.Stream)) item.Image = new Bitmap(loaded);
                    // The file is disposed on both the success path and the failure path. An image
                    // that cannot be read leaves Image null, and no exception reaches the caller.
                    file.Dispose();
                }
                catch
                {
                    item.Image = null;
                    file.Dispose();
                }
            }
            return item;
        }

        #region Project Response

        /// <summary>
        /// Returns null when the wrapper is missing or holds another type. The location string is
        /// trimmed, and ImperialUnits is derived from the project units.
        /// </summary>
        private static ProjectPropertyInfo ConvertProject(ICloudEntity entity)
        {
            if (entity == null) return null;
            if (entity.Entity is ProjectCanonicalResponseDto dto)
            {
                return new ProjectPropertyInfo
                {
                    Agency = dto.ProjectInfo.VcAgency,
                    CeilingHeight = dto.ProjectInfo.CeilingHeight,
                    CreatedBy = dto.ProjectInfo.VcCreatedBy,
                    Location = dto.ProjectInfo.VcLocation.Trim(),
                    ProjectNumber = dto.ProjectInfo.ProjectNumber,
                    PreparedFor = dto.ProjectInfo.PreparedFor,
                    Title = dto.ProjectInfo.Title,
                    ImperialUnits = Convert(dto.ProjectInfo.ProjectUnits),
                    Summary = dto.ProjectInfo.Summary,
                    Id = dto.Id,
                };
            }
            return null;
        }

        /// <summary>
        /// Only Imperial maps to true. Every other unit value counts as metric.
        /// </summary>
        private static bool Convert(ProjectUnits v)
        {
            return v == ProjectUnits.Imperial;
        }

        #endregion

        #region Design Response

        /// <summary>
        /// SymbolScale defaults to 1 when the response leaves it unset. A wrapper that is null or
        /// holds another type gives null.
        /// </summary>
        private static DesignInfo ConvertDesignResponse(ICloudEntity entity)
        {
            if (entity != null)
            {
                if (entity.Entity is DesignCanonicalResponseDto dto)
                {
                    double symbolScale = 1;
                    if (dto.Info.SymbolScale.HasValue) symbolScale = dto.Info.SymbolScale.Value;
                    return new DesignInfo
                    {
                        Id = dto.Id,
                        Name = dto.Info.Name,
                        Hidden = dto.Info.Hidden,
                        SymbolScale = symbolScale,
                    };
                }
            }
            return null;
        }

        #endregion

        #region Product Definition Response

        /// <summary>
        /// Builds a definition from its info and product type. The catalog is replaced by
        /// ServiceName when one is present. The symbol comes from the template, and wire rules come
        /// from the allowed connections unless a single WireType is set.
        /// </summary>
        private static ProductDefinitionInfo ConvertDefinitionResponseToInfo(ICloudEntity entity)
        {
            if (entity != null)
            {
                if (entity.Entity is ProductDefinitionCanonicalResponseDto dto)
                {
                    ProductDefinitionInfo info = new ProductDefinitionInfo
                    {
                        Description = dto.Info.Description,
                        Label = dto.Info.Label,
                        Brand = dto.ProductType.Brand,
                        Catalog = dto.ProductType.Catalog,
                        Category = dto.ProductType.Category,
                        Id = dto.Id,
                        Type = Convert(dto.ProductType.Kind),
                        IsnLight = dto.ProductType.IsnLightWired.GetValueOrDefault(false),
                        IsnLightAir = dto.ProductType.IsnLightAir.GetValueOrDefault(false)
                    };
                    if(dto.ProductType.ServiceName != null)
                    {
                        info.Catalog = dto.ProductType.ServiceName;
                    }

                    // The product's own label is passed in so that the template text equal to it
                    // is left out of the symbol. ConvertTemplate always returns a block, so the
                    // null check never skips the assignment; an empty template simply gives an
                    // empty symbol.
                    IXRARIX.BaseDesigner.Drawing.BlockDefinition block = ConvertTemplate(dto.Template, dto.Info.Label);
                    if (block != null)
                    {
                        info.Symbol = block.Symbol;
                    }

                    if (dto.ProductType.AllowedConnections != null)
                    {
                        info.WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();
                        // One rule per wire kind, taken from the first wire type in each group
                        // key. The first group for a kind creates a rule with 0, and each further
                        // group that maps to the same kind increments Count. For example, three
                        // groups that all map to CAT5 end with Count 2.
                        foreach (var item in dto.ProductType.AllowedConnections.GroupBy(x => x.WireTypes))
                        {
                            if (!info.WireConnectionRules.ContainsKey(ConvertWire(item.Key.First())))
                            {
                                info.WireConnectionRules[ConvertWire(item.Key.First())] = new WireConnectionRule(0);
                            }
                            else
                            {
                                info.WireConnectionRules[ConvertWire(item.Key.First())].Count++;
                            }
                        }
                    }

                    if(dto.ProductType != null)
                    {
                        // A single WireType replaces the whole dictionary built above with one
                        // rule for that wire, created with 1. Any allowed-connection rules are
                        // dropped.
                        if(dto.ProductType.WireType != null)
                        {
                            info.WireConnectionRules = new Dictionary<WireConnectionRule.ConnectionWire, WireConnectionRule>();
                            info.WireConnectionRules[ConvertWire(dto.ProductType.WireType)] = new WireConnectionRule(1);
                        }
                    }

                    // Text entities in the symbol are also exposed separately as Model2DText. The
                    // property is left unset when there are none.
                    if (info.Symbol != null)
                    {
                        var texts = info.Symbol.Where(x => x is IXRARIX.BaseDesigner.Drawing.Text);
                        if (texts != null && texts.Count() > 0) info.Model2DText = texts.ToArray();
                    }

                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Luminaire, Wire and Service map one to one. Every other kind, including any added later,
        /// becomes Control.
        /// </summary>
        private static IXRARIX.BaseDesigner.Information.Product.ObjectType Convert(ProductDefinitionTypeSerialization type)
        {
            switch (type)
            {
                case ProductDefinitionTypeSerialization.Luminaire:
                    return IXRARIX.BaseDesigner.Information.Product.ObjectType.Luminaire;

                case ProductDefinitionTypeSerialization.Wire:
                    return IXRARIX.BaseDesigner.Information.Product.ObjectType.Wire;

                case ProductDefinitionTypeSerialization.Service:
                    return IXRARIX.BaseDesigner.Information.Product.ObjectType.Service;

                default:
                    return IXRARIX.BaseDesigner.Information.Product.ObjectType.Control;
            }
        }

        /// <summary>
        /// Converts template graphics into one block with the id -1. The per-graphic id advances
        /// for every graphic, including skipped ones and the omitted label text. For example,
        /// [Shape, label Text, Shape] gives ids 1 and 3.
        /// </summary>
        private static IXRARIX.BaseDesigner.Drawing.BlockDefinition ConvertTemplate(ProductDefinitionTemplateUpdateDto dto, string lbl)
        {
            List<IXRARIX.BaseDesigner.Drawing.Entity> list = new List<IXRARIX.BaseDesigner.Drawing.Entity>();
            if (dto != null)
            {
                int id = 1;
                foreach (GraphicDto g in dto.Graphics)
                {
                    if (g.Case == GraphicSerialization.Shape)
                    {
                        list.Add(ConvertLine(g, id));
                    }
                    if (g.Case == GraphicSerialization.Text && g.Text != lbl)
                    {
                        list.Add(ConvertText(g, id));
                    }
                    if (g.Case == GraphicSerialization.Wipeout)
                    {
                        list.Add(ConvertLine(g, id));
                    }
                    id++;
                }
            }
            return new IXRARIX.BaseDesigner.Drawing.BlockDefinition(-1, list.ToArray());
        }

        /// <summary>
        /// Without a stroke, the result is a bare polyline with default color and style. This
        /// applies to wipeouts too, which then get neither fill nor closing. With a stroke,
        /// wipeouts become closed, filled polylines and shapes become open, stroked ones.
        /// </summary>
        private static IXRARIX.BaseDesigner.Drawing.Polyline ConvertLine(GraphicDto dto, int id)
        {
            if (dto.Stroke == null)
            {
                return new IXRARIX.BaseDesigner.Drawing.Polyline(id, Convert(dto.Boundary));
            }
            else
            {
                if (dto.Case == GraphicSerialization.Wipeout)
                {
                    var poly = new IXRARIX.BaseDesigner.Drawing.Polyline(id, Convert(dto.Boundary))
                    {
                        Color = Convert(dto.Stroke.Color),
                        Fill = new IXRARIX.BaseDesigner.Drawing.FillStyle(true, Convert(dto.FillColor), true),
                        Style = Convert(dto.Stroke),
                        Closed = true,
                    };
                    return poly;
                }
                var line = new IXRARIX.BaseDesigner.Drawing.Polyline(id, Convert(dto.Boundary))
                {
                    Color = Convert(dto.Stroke.Color),
                    Style = Convert(dto.Stroke),
                };
                return line;
            }
        }

        /// <summary>
        /// Missing angles default to a full circle, 0 to 360, and a missing radius defaults to 1.
        /// </summary>
        private static IXRARIX.BaseDesigner.Drawing.Arc ConvertArc(GraphicDto dto, int id)
        {
            IXRARIX.BaseDesigner.Drawing.Arc arc = new IXRARIX.BaseDesigner.Drawing.Arc(id)
            { 
                Color =Convert(dto.Stroke.Color),
                Style = Convert(dto.Stroke),
                Basepoint = Convert(dto.ArcCenter),
                StartAngle = dto.StartAngle.GetValueOrDefault(),
                EndAngle = dto.EndAngle.GetValueOrDefault(360),
                Radius = dto.Radius.GetValueOrDefault(1),
            };
            
            return arc;
        }

        /// <summary>
        /// A missing segment gives null, so a connection end without a spline has a null spline.
        /// CreateCombinedKnotsCps is called only after both knots and control points are assigned,
        /// because it combines the two.
        /// </summary>
        private static SplineInfo ConvertSpline(GraphicDto dto, int id, bool hidden)
        {
            if (dto == null) return null;
            IXRARIX.BaseDesigner.Drawing.Spline spline = new IXRARIX.BaseDesigner.Drawing.Spline(id);
            spline.Knots = Convert(dto.Spline.Knots);
            spline.ControlPoints = Convert(dto.Spline.ControlPoints);
            spline.CreateCombinedKnotsCps();

            if (dto.Stroke != null)
            {
                spline.Color = Convert(dto.Stroke.Color);
                spline.Style = Convert(dto.Stroke);
            }

            return new SplineInfo(spline, hidden);
        }

        /// <summary>
        /// The font is set only when both a font name and a size are present. Otherwise the Text
        /// keeps its default font.
        /// </summary>
        private static IXRARIX.BaseDesigner.Drawing.Text ConvertText(GraphicDto dto, int id)
        {
            if (dto == null) return null;
            IXRARIX.BaseDesigner.Drawing.Text text = new IXRARIX.BaseDesigner.Drawing.Text(id, dto.Text);
            text.Color = Convert(dto.TextColor);
            if (!string.IsNullOrEmpty(dto.Font))
            {
                if (dto.FontSize.HasValue)
                    text.Font = new System.Drawing.Font(dto.Font, (float)dto.FontSize.Value);
            }
            text.Basepoint = Convert(dto.StartPoint);
            text.HorizontalAlignment = Convert(dto.HorizontalAlignment);
            text.VerticalAlignment = Convert(dto.VerticalAlignment);
            return text;
        }

        /// <summary>
        /// Wraps whatever ConvertText returns. For a missing end-cap text that is null, so the
        /// TextInfo then wraps null.
        /// </summary>
        private static TextInfo ConvertTextToInfo(GraphicDto dto, int id)
        {
            return new TextInfo(ConvertText(dto, id));
        }

        /// <summary>
        /// Unset alignments default to Left and Bottom. Set values are cast by number, which
        /// assumes the two enum types use the same numbering.
        /// </summary>
        private static IXRARIX.BaseDesigner.Drawing.Text.HAlign Convert(TextHorizontalAlignment? h)
        {
            if (!h.HasValue) return IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left;
            return (IXRARIX.BaseDesigner.Drawing.Text.HAlign)h.Value;
        }

        private static IXRARIX.BaseDesigner.Drawing.Text.VAlign Convert(TextVerticalAlignment? v)
        {
            if (!v.HasValue) return IXRARIX.BaseDesigner.Drawing.Text.VAlign.Bottom;
            return (IXRARIX.BaseDesigner.Drawing.Text.VAlign)v.Value;
        }

        /// <summary>
        /// Builds the color from red, green and blue only. FromArgb with three components gives
        /// alpha 255, so the result is always opaque.
        /// </summary>
        private static System.Drawing.Color Convert(Color c)
        {
            return System.Drawing.Color.FromArgb(c.Red, c.Green, c.Blue);
        }

        /// <summary>
        /// A missing stroke becomes a solid line of width 1. The width is truncated to an integer,
        /// so 1.9 becomes 1 and 0.5 becomes 0.
        /// </summary>
        private static IXRARIX.BaseDesigner.Drawing.LineStyle Convert(StrokeDto s)
        {
            if (s == null) return new IXRARIX.BaseDesigner.Drawing.LineStyle(1, IXRARIX.BaseDesigner.Drawing.LineStyle.openGLStyles.SOLID);
            return new IXRARIX.BaseDesigner.Drawing.LineStyle((int)s.Width, s.Style);
        }

        private static IXRARIX.BaseDesigner.Drawing.Vector3[] Convert(IEnumerable<DesignVector2> v)
        {
            return v.Select(x => Convert(x)).ToArray();
        }

        /// <summary>
        /// Two-dimensional points are lifted onto the plane with Z = 0.
        /// </summary>
        private static IXRARIX.BaseDesigner.Drawing.Vector3 Convert(DesignVector2 v)
        {
            return new IXRARIX.BaseDesigner.Drawing.Vector3(v.X, v.Y, 0);
        }

        private static IXRARIX.BaseDesigner.Drawing.Vector3 Convert(DesignVector3 v)
        {
            return new IXRARIX.BaseDesigner.Drawing.Vector3(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Maps wire names from the response to wire kinds by exact, case-sensitive string match.
        /// Both "RS485" and "WS485" map to WS485. Any unrecognised name, including null, falls back
        /// to CAT5.
        /// </summary>
        internal static WireConnectionRule.ConnectionWire ConvertWire(string wire)
        {
            switch (wire)
            {
                case "CAT5nLight":
                    return WireConnectionRule.ConnectionWire.CAT5;

                case "LowVoltage":
                    return WireConnectionRule.ConnectionWire.LowVoltage;

                case "LineVoltage":
                    return WireConnectionRule.ConnectionWire.LineVoltage;

                case "DALI":
                    return WireConnectionRule.ConnectionWire.DALI;

                case "Zero-10 Dimming":
                    return WireConnectionRule.ConnectionWire.zero10;

                case "CAT5Ethernet":
                    return WireConnectionRule.ConnectionWire.CAT5Ethernet;

                case "Modulus":
                    return WireConnectionRule.ConnectionWire.Modulus;

                case "POE":
                    return WireConnectionRule.ConnectionWire.POE;

                case "WS485":
                    return WireConnectionRule.ConnectionWire.WS485;

                case "Fiber":
                    return WireConnectionRule.ConnectionWire.Fiber;

                case "DCC2":
                    return WireConnectionRule.ConnectionWire.DCC2;

                case "DC2DC":
                    return WireConnectionRule.ConnectionWire.DC2DC;

                case "RS485":
                    return WireConnectionRule.ConnectionWire.WS485;

                case "User Created":
                    return WireConnectionRule.ConnectionWire.Generic;

                case "Internal Modulus":
                    return WireConnectionRule.ConnectionWire.InternalModulus;

                case "DMX":
                    return WireConnectionRule.ConnectionWire.DMX;

                case "USB":
                    return WireConnectionRule.ConnectionWire.USB;

                default:
                    return WireConnectionRule.ConnectionWire.CAT5;
            }
        }

        #endregion

        #region Location Response

        /// <summary>
        /// Copies identity, design, definition, position and orientation. The quaternion is built
        /// in X, Y, Z, W order from the response. Scans are attached only when installation data
        /// and a scan list are present.
        /// </summary>
        private static ProductLocationInfo ConvertLocationResponse(ICloudEntity entity)
        {
            if (entity != null)
            {
                if (entity.Entity is ProductLocationCanonicalResponseDto dto)
                {
                    ProductLocationInfo info = new ProductLocationInfo()
                    {
                        Id = dto.Id,
                        DesignId = dto.Relationships.DesignId,
                        Position = Convert(dto.Location),
                        Definition = dto.Relationships.ProductDefinitionId,
                        Tag = dto.Tag,
                        SwitchZone = dto.SwitchLeg,
                        Orientation = new Quaternion(dto.Orientation.X, dto.Orientation.Y, dto.Orientation.Z, dto.Orientation.W),
                        Hidden = dto.Hidden
                    };
                    if (dto.VcUniqueId.HasValue)
                    {
                        if(dto.VcUniqueId.HasValue) info.VCUniqueID = dto.VcUniqueId.Value;
                    }
                    if (dto.Installation != null && dto.Installation.Scans != null)
                    {
                        info.Scans = GetAddresses(dto);
                    }
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns every connection attached to a location into a ToConnectionInfo. It returns null
        /// when the wrapper is the wrong type or the location has no connection list.
        /// </summary>
        private static List<ToConnectionInfo> ConvertConnections(ICloudEntity entity)
        {
            if (entity != null)
            {
                if (entity.Entity is ProductLocationCanonicalResponseDto dto)
                {
                    if (dto.Connections != null)
                    {
                        List<ToConnectionInfo> connections = new List<ToConnectionInfo>();
                        foreach (ConnectionCanonicalResponseDto item in dto.Connections)
                        {
                            connections.Add(ConvertNode(item));
                        }
                        return connections;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Turns each scan into a device address, classified by barcode type. It returns null
        /// instead of an empty list when no scans exist, so callers must accept null.
        /// </summary>
        private static List<DeviceAddress> GetAddresses(ProductLocationCanonicalResponseDto dto)
        {
            List<DeviceAddress> addresses = new List<DeviceAddress>();
            if (dto.Installation.Scans != null)
            {
                foreach (var scan in dto.Installation.Scans)
                {
                    switch (scan.ScannedBarCodeType)
                    {
                        case ScannedBarCodeType.LegacynLightWired:
                            addresses.Add(new DeviceAddress(scan.WiredAddress, DeviceAddress.AddressKind.LegacyWired));
                            break;

                        case ScannedBarCodeType.LegacynLightAir:
                            addresses.Add(new DeviceAddress(scan.BleAddress, DeviceAddress.AddressKind.LegacyAir));
                            break;

                        // A QR scan prefers the wired address, then the BLE address, and only when
                        // both are empty does it keep the raw scanned value as Unknown.
                        case ScannedBarCodeType.QrCode:
                            if(!string.IsNullOrEmpty(scan.WiredAddress))
                            {
                                addresses.Add(new DeviceAddress(scan.WiredAddress, DeviceAddress.AddressKind.LegacyWired));
                            }
                            else if (!string.IsNullOrEmpty(scan.BleAddress))
                            {
                                addresses.Add(new DeviceAddress(scan.BleAddress, DeviceAddress.AddressKind.LegacyAir));
                            }
                            else
                            {
                                addresses.Add(new DeviceAddress(scan.RawScannedValue, DeviceAddress.AddressKind.Unknown));
                            }
                            break;

                        case ScannedBarCodeType.SSIScan:
                            addresses.Add(new DeviceAddress(scan.RawScannedValue, DeviceAddress.AddressKind.SSI));
                            break;

                        case ScannedBarCodeType.LegacyIq:
                        case ScannedBarCodeType.UpdatedIq:
                        case ScannedBarCodeType.Unknown:
                        default:
                            addresses.Add(new DeviceAddress(scan.RawScannedValue, DeviceAddress.AddressKind.Unknown));
                            break;
                    }
                }
            }
            if (addresses.Count == 0) return null;
            return addresses;
        }

        /// <summary>
        /// Each connection may have a start segment and a jump-to segment. A missing segment or an
        /// unset Hidden value counts as visible, and a missing segment yields null spline and text.
        /// </summary>
        private static ToConnectionInfo ConvertNode(ConnectionCanonicalResponseDto node)
        {
            bool jumpHidden = false;
            if (node.SingleOrJumpFrom != null)
            {
                if (node.SingleOrJumpFrom.Hidden.HasValue)
                    jumpHidden = node.SingleOrJumpFrom.Hidden.Value;
            }

            bool nextHidden = false;
            if (node.JumpTo != null)
            {
                if (node.JumpTo.Hidden.HasValue)
                    nextHidden = node.JumpTo.Hidden.Value;
            }

            ToConnectionInfo info = new ToConnectionInfo()
            {
                Id = node.Id,
                FromProductLocationId = node.FromProductLocationId,
                ToProductLocationId = node.ToProductLocationId,
                WireProductId = node.ProductDefinitionId,
                PortNumber = node.FromPort + 1,
                StartSpline = ConvertSpline(node.SingleOrJumpFrom?.Spline, -1, jumpHidden),
                StartCapText = ConvertTextToInfo(node.SingleOrJumpFrom?.EndCapText, -1),
                EndSpline = ConvertSpline(node.JumpTo?.Spline, -1, nextHidden),
                EndCapText = ConvertTextToInfo(node.JumpTo?.EndCapText, -1),
            };

            return info;
        }

        #endregion

        #region Room Response

        /// <summary>
        /// Produces one RoomInfo per design entry of the room, all sharing the room's Id, name,
        /// visibility and height. Keys that do not parse as a Guid are skipped silently, so the
        /// list can be empty.
        /// </summary>
        private static List<RoomInfo> ConvertRoomResponse(ICloudEntity entity)
        {
            if (entity != null)
            {
                if (entity.Entity is RoomCanonicalResponseDto dto)
                {
                    var infos = new List<RoomInfo>();
                    foreach(var r in dto.PerDesignProperties)
                    {
                        Guid did = Guid.Empty;
                        if(Guid.TryParse(r.Key, out did))
                        {
                            infos.Add(new RoomInfo()
                            {
                                Id = dto.Id,
                                DesignId = did,
                                Name = dto.Info.Name,
                                Vertices = Convert(r.Value.Polygon),
                                Hidden = dto.Info.Hidden,
                                Height = dto.Info.CeilingHeight
                            });
                        }
                    }
                    return infos;
                }
            }
            return null;
        }

        #endregion

        #region Background Response

        /// <summary>
        /// Same placement rule as the other overload: the position is the drawing's centre, start
        /// point plus half the width, minus half the height. This overload also copies Hidden. It
        /// builds the bitmap directly on the stream without copying, and it does not dispose the
        /// file, so the file's lifetime stays with the caller.
        /// </summary>
        public static DesignDrawingInfo ConvertDesignDrawingResponse(ICloudEntity entity, FileResponse file)
        {
            if (entity != null)
            {
                if (entity.Entity is DesignDrawingCanonicalResponseDto dto)
                {
                    var size = Convert(dto.Dimensions);
                    DesignDrawingInfo info = new DesignDrawingInfo
                    {
                        Id = dto.Id,
                        Position = Convert(dto.StartPoint) + new IXRARIX.BaseDesigner.Drawing.Vector3(size.X / 2d, -size.Y / 2d, 0),
                        Size = size,
                        DesignId = dto.DesignId,
                        Hidden = dto.Hidden,
                    };
                    if (file != null)
                    {
                        try
                        {
                            info.Image = new Bitmap(file.Stream);
                        }
                        catch
                        {
                            info.Image = null;
                        }
                    }
                    return info;
                }
            }
            return null;
        }
        #endregion

        #region Drawables Response

        /// <summary>
        /// Converts the graphics of one drawable. Shapes and wipeouts become polylines, and texts
        /// and arcs are converted directly. Only converted graphics advance the shared id counter,
        /// so other graphic kinds use no id. It returns null for a wrapper that is null or of
        /// another type.
        /// </summary>
        private static List<IXRARIX.BaseDesigner.Drawing.Entity> ConvertDrawable(IDesignEntity entity, ref int id)
        {
            if (entity != null)
            {
                if (entity.Entity is DesignDrawableCanonicalResponseDto dto)
                {
                    var list = new List<IXRARIX.BaseDesigner.Drawing.Entity>();
                    foreach (GraphicDto g in dto.Drawable.Graphics)
                    {
                        if (g.Case == GraphicSerialization.Shape)
                        {
                            list.Add(ConvertLine(g, id++));
                        }
                        if (g.Case == GraphicSerialization.Text)
                        {
                            list.Add(ConvertText(g, id++));
                        }
                        if (g.Case == GraphicSerialization.Wipeout)
                        {
                            list.Add(ConvertLine(g, id++));
                        }
                        if (g.Case == GraphicSerialization.Arc)
                        {
                            list.Add(ConvertArc(g, id++));
                        }
                    }
                    return list;
                }
            }
            return null;
        }

        #endregion
    }
}
