/*
 * Builds the protobuf-net type model that maps the submittal settings and their section classes to
 * numbered protobuf fields. DefineEntityMetaInfo picks a model and hands it to MetaInfoVersion1.
 * MetaInfoVersion1 registers SubmittalSettings, the BaseSubmittalSection hierarchy,
 * BaseRenderedPDF and its subtypes, ScheduleSettings and the nested note type. All registration is
 * skipped when SubmittalSettings is already defined, so repeated calls on one model do not add
 * members twice. The field and subtype numbers make up the stored format, so existing numbers must
 * keep their values.
 */
using ProtoBuf;
using ProtoBuf.Meta;

namespace IXRARIX.SubmittalGenerator
{
    /// <summary>
    /// This file contains the description of the object needed for serialization.
    /// If there's any change to the objects then the metamodel needs to change.
    /// there are two things needed to be changed:
    /// the model getting an extra feild in the proper order (for back compatibility)
    /// and the version number need to be incramented.
    /// </summary>
    public static class ProtobufDefinition
    {
        /// <summary>
        /// Static and writable, so one value is shared across the whole process.
        /// </summary>
        public static int CurrentVersion = 1;

        /// <summary>
        /// Uses protobuf-net's process-wide default model when no model is passed, applies the
        /// version 1 mapping to it and returns that same model instance.
        /// </summary>
        public static RuntimeTypeModel DefineEntityMetaInfo(RuntimeTypeModel model = null, int version = 1)
        {
            if (model == null)
                model = RuntimeTypeModel.Default;
            model = MetaInfoVersion1(model);
            return model;
        }
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // The guard checks SubmittalSettings only: if that type is already in the model, none
            // of the registrations below run, so a second call on the same model (for example the
            // shared default) leaves it unchanged.
            if (!model.IsDefined(typeof(SubmittalSettings)))
            {
                // Passing false turns off protobuf-net's attribute-based and inferred member
                // discovery, so each type carries only the numbered members added here. Only the
                // number goes into the stored data, so a property can be renamed without breaking
                // old data, but renumbering it would break reading.
                MetaType t = model.Add(typeof(SubmittalSettings), false);
                t.Add(1, nameof(SubmittalSettings.Name));
                t.Add(2, nameof(SubmittalSettings.Date));
                t.Add(3, nameof(SubmittalSettings.Sections));
                t.Add(4, nameof(SubmittalSettings.Paginate));
                t.Add(5, nameof(SubmittalSettings.AutoSelectProductNotes));

                // BaseSubmittalSection holds the fields common to every section type, and its tags
                // 1 to 3 belong to the base message.
                MetaType b = model.Add(typeof(BaseSubmittalSection), false);
                b.Add(1, nameof(BaseSubmittalSection.Name));
                b.Add(2, nameof(BaseSubmittalSection.Included));
                b.Add(3, nameof(BaseSubmittalSection.Pages));

                // AddSubType records in the stored data which concrete class a section is. A
                // PDFDoc inside Sections is written under tag 100, wrapping its own fields, so
                // reading a list of BaseSubmittalSection restores the derived types. Subtype tags
                // must not clash with the base type's own field tags 1 to 3.
                b.AddSubType(100, typeof(PDFDoc));
                b.AddSubType(101, typeof(PrintPageDoc));
                b.AddSubType(102, typeof(nGraveCutsDoc));
                b.AddSubType(103, typeof(TableOfContentsDoc));
                b.AddSubType(104, typeof(PackageDoc));
                b.AddSubType(105, typeof(CutsheetDoc));
                b.AddSubType(106, typeof(BaseRenderedPDF));

                // Registers the derived classes in the model; several of them get their own fields
                // further down.
                model.Add(typeof(PDFDoc), false);
                model.Add(typeof(PrintPageDoc), false);
                model.Add(typeof(nGraveCutsDoc), false);
                model.Add(typeof(TableOfContentsDoc), false);
                model.Add(typeof(PackageDoc), false);
                model.Add(typeof(CutsheetDoc), false);
                model.Add(typeof(BaseRenderedPDF), false);

                // PDFDoc was added above, and this call gets its MetaType so its own fields can be
                // numbered. Tags restart at 1 because a subtype's fields form a separate message
                // from its base's.
                MetaType t2 = model.Add(typeof(PDFDoc), false);
                t2.Add(1, nameof(PDFDoc.Filepath));
                t2.Add(2, nameof(PDFDoc.StandardPDF));


                MetaType t5 = model.Add(typeof(CutsheetDoc), false);
                t5.Add(1, nameof(CutsheetDoc.CutsheetPerCatalog));
                t5.Add(2, nameof(CutsheetDoc.AddInfoToCutsheet));
                t5.Add(3, nameof(CutsheetDoc.AddSymbolToCutsheet));
                
                MetaType t7 = model.Add(typeof(PrintPageDoc), false);
                t7.Add(1, nameof(PrintPageDoc.PrintPageDesignerIDs));
                t7.Add(2, nameof(PrintPageDoc.Filter));
                t7.Add(3, nameof(PrintPageDoc.BrandFilter));
                
                MetaType t9 = model.Add(typeof(PackageDoc), false);
                t9.Add(1, nameof(PackageDoc.Kind));

                // BaseRenderedPDF is a subtype of BaseSubmittalSection (tag 106) and also a base
                // for the rendered documents below; styleID is field 1 at its own level.
                MetaType tB = model.Add(typeof(BaseRenderedPDF), false);
                tB.Add(1, nameof(BaseRenderedPDF.styleID));

                // Subtype tags are scoped to each base type, so 101 here does not conflict with
                // 101 (PrintPageDoc) on BaseSubmittalSection. A MainCover is therefore nested two
                // levels deep: tag 106 under the section, then tag 101 under BaseRenderedPDF.
                tB.AddSubType(101, typeof(MainCover));
                tB.AddSubType(102, typeof(SectionCoverDoc));
                tB.AddSubType(103, typeof(NoteDoc));
                tB.AddSubType(104, typeof(ApprovalWSDoc));
                tB.AddSubType(105, typeof(SOODiscriptionDoc));
                tB.AddSubType(106, typeof(BOMDoc));
                tB.AddSubType(107, typeof(SOODoc));
                tB.AddSubType(108, typeof(BarcodeDoc));
                tB.AddSubType(109, typeof(SOO2DescriptionDoc));
                tB.AddSubType(110, typeof(SOO2Doc));
                tB.AddSubType(111, typeof(SOO2NarrativeDoc));
                tB.AddSubType(112, typeof(RoomSummaryDoc));
                tB.AddSubType(113, typeof(PortSchedule));
                tB.AddSubType(114, typeof(PanelScheduleDoc));
                tB.AddSubType(115, typeof(SOOSummaryDoc));

                // Registers the remaining rendered types. Several get fields further down, while
                // SOODoc, SOO2Doc, BOMDoc and BarcodeDoc are first added at the point where their
                // fields are set.
                model.Add(typeof(MainCover), false);
                model.Add(typeof(SectionCoverDoc), false);
                model.Add(typeof(NoteDoc), false);
                model.Add(typeof(ApprovalWSDoc), false);
                model.Add(typeof(SOODiscriptionDoc), false);
                model.Add(typeof(SOO2DescriptionDoc), false);
                model.Add(typeof(SOO2NarrativeDoc), false);
                model.Add(typeof(RoomSummaryDoc), false);
                model.Add(typeof(PortSchedule), false);
                model.Add(typeof(PanelScheduleDoc), false);
                model.Add(typeof(SOOSummaryDoc), false);

                MetaType tt = model.Add(typeof(SOODoc), false);
                tt.Add(1, nameof(SOODoc.colSooTypeVisible));
                tt.Add(2, nameof(SOODoc.colRoomsVisible));

                MetaType t10 = model.Add(typeof(SOO2Doc), false);
                t10.Add(1, nameof(SOODoc.colSooTypeVisible));
                t10.Add(2, nameof(SOODoc.colRoomsVisible));

                // ScheduleSettings belongs to the project namespace and has its own check, so if
                // the model already knows it, its existing mapping is kept and only the submittal
                // types are added.
                if (!model.IsDefined(typeof(IXRARIX.Project.ScheduleSettings)))
                {
                    MetaType t14 = model.Add(typeof(IXRARIX.Project.ScheduleSettings), false);
                    {
                        t14.Add(1, nameof(IXRARIX.Project.ScheduleSettings.Grouping));
                        t14.Add(3, nameof(IXRARIX.Project.ScheduleSettings.IncludeControls));
                        t14.Add(4, nameof(IXRARIX.Project.ScheduleSettings.IncludeLuminaires));
                        t14.Add(5, nameof(IXRARIX.Project.ScheduleSettings.IncludeWires));
                        t14.Add(6, nameof(IXRARIX.Project.ScheduleSettings.IncludeServices));
                        t14.Add(7, nameof(IXRARIX.Project.ScheduleSettings.IncludedGroups));
                    }
                }

                MetaType t11 = model.Add(typeof(BOMDoc), false);
                t11.Add(1, nameof(BOMDoc.Settings));

                MetaType t13 = model.Add(typeof(MainCover), false);
                t13.Add(1, nameof(MainCover.PO));

                MetaType t15 = model.Add(typeof(SectionCoverDoc), false);
                // A string literal is used instead of nameof because CoverBody is private to
                // SectionCoverDoc and nameof cannot reach it from here. The member is matched by
                // this name, so renaming the property means changing this string as well.
                t15.Add(1, "CoverBody");

                MetaType t16 = model.Add(typeof(NoteDoc), false);
                t16.Add(1, nameof(NoteDoc.Notes));
                t16.Add(2, nameof(NoteDoc.ProjectNotes));
                t16.Add(3, nameof(NoteDoc.UseParagraphFormat));

                // The nested SubmittalNote class gets its own message mapping, with tags starting
                // again at 1.
                MetaType t16b = model.Add(typeof(NoteDoc.SubmittalNote), false);
                t16b.Add(1, nameof(NoteDoc.SubmittalNote.Visible));
                t16b.Add(2, nameof(NoteDoc.SubmittalNote.Label));
                t16b.Add(3, nameof(NoteDoc.SubmittalNote.Content));
                t16b.Add(4, nameof(NoteDoc.SubmittalNote.CatalogContainsAny));
                t16b.Add(5, nameof(NoteDoc.SubmittalNote.CatalogDoesNotContainAny));

                // Tags 1 to 14 identify these flags in stored data, so they stay fixed when
                // members are added.
                MetaType t17 = model.Add(typeof(BarcodeDoc), false);
                t17.Add(1, nameof(BarcodeDoc.useLandscape));
                t17.Add(2, nameof(BarcodeDoc.includeDesignColumn));
                t17.Add(3, nameof(BarcodeDoc.includeTagColumn));
                t17.Add(4, nameof(BarcodeDoc.includeLabelColumn));
                t17.Add(5, nameof(BarcodeDoc.includeIconColumn));
                t17.Add(6, nameof(BarcodeDoc.includeImageColumn));
                t17.Add(7, nameof(BarcodeDoc.includeIDColumn));
                t17.Add(8, nameof(BarcodeDoc.includeCatalogColumn));
                t17.Add(9, nameof(BarcodeDoc.includeRoomColumn));
                t17.Add(10, nameof(BarcodeDoc.includeBridgeColumn));
                t17.Add(11, nameof(BarcodeDoc.includeZoneColumn));
                t17.Add(12, nameof(BarcodeDoc.sortMode));
                t17.Add(13, nameof(BarcodeDoc.includeSwitchLegColumn));
                t17.Add(14, nameof(BarcodeDoc.includedGroups));

                MetaType t18 = model.Add(typeof(RoomSummaryDoc), false);
                t18.Add(1, nameof(RoomSummaryDoc.ShowImage));
                t18.Add(2, nameof(RoomSummaryDoc.ShowSOO));
                t18.Add(3, nameof(RoomSummaryDoc.includeIconColumn));
                t18.Add(4, nameof(RoomSummaryDoc.includeImageColumn));
                t18.Add(5, nameof(RoomSummaryDoc.includeIDColumn));
                t18.Add(6, nameof(RoomSummaryDoc.includeTagColumn));
                t18.Add(7, nameof(RoomSummaryDoc.includeSwitchLegColumn));
                t18.Add(8, nameof(RoomSummaryDoc.includeLabelColumn));
                t18.Add(9, nameof(RoomSummaryDoc.includeCatalogColumn));
                t18.Add(10, nameof(RoomSummaryDoc.includeZoneColumn));
                t18.Add(11, nameof(RoomSummaryDoc.includeBarcode));
                t18.Add(12, nameof(RoomSummaryDoc.ShowNotInRoom));
            }
            // Returns the model that was passed in, whether or not anything was added to it.
            return model;
        }


    }
}
