using System;
using LANVATIA.Projects;
using System.Collections.Generic;

namespace LANVATIA.Cloud.CloudJson.v1_DesignAPI
{
    /// <summary>
    /// Each static method builds a canonical response DTO from a creation DTO, an identifier and
    /// metadata taken from an existing record, so the result describes the created entity without
    /// another read.
    /// </summary>
    internal class ResponseToCreation
    {
        /// <summary>
        /// The id and metadata come from the caller, and the project info object is assigned from
        /// the creation DTO as is.
        /// </summary>
        public static LANVATIA.Projects.ProjectCanonicalResponseDto Project(LANVATIA.Projects.ProjectCreationDto ent, Guid id, LANVATIA.Projects.MetadataResponseDto oldMeta)
        {
            return new LANVATIA.Projects.ProjectCanonicalResponseDto()
            {
                Id = id,
                MetaData = oldMeta,
                ProjectInfo = ent.ProjectInfoDto
            };
        }

        public static RoomCanonicalResponseDto Room(RoomCreationDto ent, Guid id, MetadataResponseDto oldMeta)
        {
            // A missing Hidden value in the creation info counts as visible, so a null becomes
            // false in the response.
            bool hidden = false;
            if(ent.Info.Hidden.HasValue)
            {
                hidden = ent.Info.Hidden.Value;
            }

            return new RoomCanonicalResponseDto()
            {
                Id = id,
                MetaData = oldMeta,
                Info = new RoomInfoResponseDto()
                {
                    CeilingHeight = ent.Info.CeilingHeight,
                    Name = ent.Info.Name,
                    Hidden = hidden
                },
                PerDesignProperties = ent.PerDesignProperties
            };
        }
        /// <summary>
        /// Hidden and SymbolScale are optional in the creation info; each is replaced by a default
        /// when absent so the response always carries concrete values.
        /// </summary>
        public static DesignCanonicalResponseDto Design(DesignCreationDto ent, Guid id, MetadataResponseDto oldMeta)
        {
            bool hidden = false;
            if(ent.Info.Hidden.HasValue)
            {
                hidden = ent.Info.Hidden.Value;
            }

            // An absent scale falls back to 1; for example a null SymbolScale gives 1, while 2.5
            // is passed through as 2.5.
            double symbolScale = 1;
            if(ent.Info.SymbolScale.HasValue)
            {
                symbolScale = ent.Info.SymbolScale.Value;
            }

            return new DesignCanonicalResponseDto()
            {
                Id = id,
                MetaData = oldMeta,
                Info = new DesignInfoResponseDto()
                {
                    Name = ent.Info.Name,
                    Hidden = hidden,
                    SymbolScale = symbolScale,
                }
            };
        }

        public static DesignDrawableCanonicalResponseDto Drawable(DesignDrawableCreationDto ent, Guid id, MetadataResponseDto oldMeta)
        {
            // Unlike Room and Design, Hidden is read from the drawable DTO itself rather than from
            // an Info object, with null again meaning false.
            bool hidden = false;
            if(ent.Hidden.HasValue)
            {
                hidden = ent.Hidden.Value;
            }


            // The graphics are wrapped in a graphics update DTO, and placement fields go into an
            // info patch DTO alongside the defaulted Hidden flag.
            return new DesignDrawableCanonicalResponseDto()
            {
                Id = id,
                MetaData = oldMeta,
                Drawable = new DesignDrawableGraphicsUpdateDto() { Graphics = ent.Graphics },
                Info = new DesignDrawableInfoPatchDto()
                {
                    DesignId = ent.DesignId,
                    BasePoint = ent.BasePoint,
                    Orientation = ent.Orientation,
                    Hidden = hidden
                }
            };
        }

        /// <summary>
        /// The response merges two sources: previous supplies MetaData, Installation and
        /// Connections, while every other field comes from ent. Previous must be non-null because
        /// its members are read directly.
        /// </summary>
        public static ProductLocationCanonicalResponseDto ProductLocation(ProductLocationCreationDto ent, Guid id, ProductLocationCanonicalResponseDto previous)
        {
            // Design and product definition ids are grouped into a relationships object rather
            // than set as top-level fields.
            ProductLocationRelationshipsResponseDto rel = new ProductLocationRelationshipsResponseDto()
            {
                DesignId = ent.DesignId,
                ProductDefinitionId = ent.ProductDefinitionId
            };

            bool hidden = false;
            if (ent.Info.Hidden.HasValue)
            { 
                hidden = ent.Info.Hidden.Value; 
            }
            
            return new ProductLocationCanonicalResponseDto()
            {
                Id = id,
                MetaData = previous.MetaData,
                Installation = previous.Installation,
                Orientation = ent.Orientation,
                SwitchLeg = ent.Info.SwitchLeg,
                Tag = ent.Info.Tag,
                Relationships = rel,
                Location = ent.Location,
                Connections = previous.Connections,
                Label = ent.Info.Label,
                Description = ent.Info.Description,
                VcUniqueId = ent.Info.VcUniqueId,
                Hidden = hidden
            };
        }

        /// <summary>
        /// MetaData is read from previous, so it must be non-null; the template graphics are
        /// rebuilt through the template helper.
        /// </summary>
        public static ProductDefinitionCanonicalResponseDto ProductDefinition(ProductDefinitionCreationDto ent, Guid id, ProductDefinitionCanonicalResponseDto previous)
        {
            return new ProductDefinitionCanonicalResponseDto()
            {
                Id = id,
                MetaData = previous.MetaData,
                Info = new ProductDefinitionInfoPatchDto() { Description = ent.Info.Description, Label = ent.Info.Label },
                ProductType = ent.ProductType,

                Template = template(ent.Template)
            };
        }

        /// <summary>
        /// Builds a new template whose graphics list holds one rebuilt entry per source entry.
        /// Template and its Graphics must be non-null, or the loop throws.
        /// </summary>
        private static ProductDefinitionTemplateUpdateDto template(ProductDefinitionTemplateUpdateDto template)
        {
            List<GraphicDto> list = new List<GraphicDto>();

            // Order and count are kept, and null entries stay null; for example [g1, null, g2]
            // becomes [copy of g1, null, copy of g2].
            foreach (var item in template.Graphics)
            {
                list.Add(CreateResponseDTOGraphics(item));
            }

            return new ProductDefinitionTemplateUpdateDto()
            {
                Graphics = list
            };
        }

        /// <summary>
        /// Returns a new GraphicDto holding the listed properties of dto, or null for a null input,
        /// so the response does not reuse the incoming instance.
        /// </summary>
        private static GraphicDto CreateResponseDTOGraphics(GraphicDto dto)
        {
            if (dto == null) return null;

            return new GraphicDto()
            {
                // hold on to the alignment values the designers recommends
                HorizontalAlignment = dto.HorizontalAlignment,
                VerticalAlignment = dto.VerticalAlignment,
                Boundary = dto.Boundary,
                Case = dto.Case,
                FillColor = dto.FillColor,
                Font = dto.Font,
                FontSize = dto.FontSize,
                Spline = dto.Spline,
                StartPoint = dto.StartPoint,
                Stroke = dto.Stroke,
                Text = dto.Text,
                TextColor = dto.TextColor
            };



        }

        /// <summary>
        /// DesignId comes from the designId parameter, while the drawing's own Id is taken from
        /// ent.
        /// </summary>
        public static DesignDrawingCanonicalResponseDto CreateResponseDTODrawing(DesignBackgroundCreationDTO ent, Guid designId, DesignDrawingCanonicalResponseDto previous)
        {
            // Extension and hash are carried over from previous, while size and name come from the
            // new upload; for example a 2048-byte Data array gives SizeBytes 2048.
            BlobDataResponseDto blob = new BlobDataResponseDto()
            {

                Extension = previous.BlobData.Extension,
                ShA256Hash = previous.BlobData.ShA256Hash,
                SizeBytes = ent.Parameter.Data.Length,
                UserProvidedName = ent.Parameter.FileName
            };

            // Only X and Y are copied into the vectors, so Z keeps whatever DesignVector3 sets by
            // default.
            return new DesignDrawingCanonicalResponseDto()
            {
                 DesignId = designId,
                 Dimensions  = new DesignVector3 {  X = ent.Size.X, Y = ent.Size.Y} ,
                 StartPoint  = new DesignVector3 { X = ent.Location.X, Y = ent.Location.Y },
                 DrawingScale = ent.SymbolScale,
                 MetaData = previous.MetaData,
                 Id = ent.Id,
                 BlobData = blob,
                 Hidden = ent.Hidden
            };
        }
    }
}
