/*
 * Turns an entity manager and its drawing entities into protobuf-net bytes and back, and uses that
 * round trip to copy a whole manager for another designer. DefineEntityMetaInfo registers the
 * entity types, their numbered members and their subtype tags on a RuntimeTypeModel. It must run
 * before any read or write, and ToByteArray, byteToObject, SerializeEntityToFile and byteToEntity
 * each call it first. Colors, fonts and images are stored through private surrogate structs.
 * CopyEntityManager writes the source at CurrentVersion, reads it back, gives the copy fresh
 * identities and duplicates its image resource files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using IXRARIX.BaseDesigner.Drawing;
using ProtoBuf;
using ProtoBuf.Meta;
using System.Xml.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;

namespace IXRARIX.BaseDesigner.EntityManager {
    public partial class EntityManager {
        /// <summary>
        /// Format number that CopyEntityManager passes to both ToByteArray and byteToObject, so the
        /// copy is written and read with the same value; it is a mutable static field shared by
        /// every instance.
        /// </summary>
        public static int CurrentVersion = 1;
        /// <summary>
        /// Fires AirDeviceUpdated with the whole insert list only when at least one insert's
        /// ProductID matches the ID of a product in the schedule's compatible list. A null list
        /// returns at once, and an empty list never matches. For example, inserts with product IDs
        /// 7 and 9 raise the event if the compatible list holds a product with ID 7 or 9.
        /// </summary>
        public void RaiseProductsUpdated(List<ProductInsert> inserts) {
            if (inserts == null) return;
            var compatProducts = IXRARIX.Project.Project.Instance.ProductSchedule.GetNLightAirCompatible(true);
            if (compatProducts.Exists(x => inserts.Any(y => x.ID == y.ProductID)))
                AirDeviceUpdated?.Invoke(this, inserts);
        }
        /// <summary>
        /// Makes an independent copy of source for copyDesigner by deep-copying through a serialize
        /// and deserialize round trip. It then renews identities so the copy shares no Guids or
        /// device addresses with the source and, where the image files exist, no image files.
        /// </summary>
        public static EntityManager CopyEntityManager(EntityManager source, IXRARIX.BaseDesigner.Project.BaseDesignerData copyDesigner) {
            // The round trip builds new objects for every registered member, which is what makes
            // this a deep copy; members not registered in MetaInfoVersion1 are not carried across.
            EntityManager thisManager = source.byteToObject(source.ToByteArray(EntityManager.CurrentVersion), EntityManager.CurrentVersion);
            thisManager.SetProductManager();
            // ParentDesignerID must be set before the RF copy below, which reads the new ID from
            // thisManager.
            thisManager.ParentDesignerID = copyDesigner.ID;
            
            // Every entity gets a fresh Guid and each ProductInsert has its address cleared, so no
            // entity identity or device address from the source survives in the copy.
            foreach(Entity ent in thisManager.GetAllEntities()) {
                ent.Guid = Guid.NewGuid();
                ProductInsert p = ent as ProductInsert;
                if (p != null) {
                    p.ClearAddress();
                }
            }
            // RF settings are copied from the source's designer ID to the copy's ID; this step is
            // skipped when the project has none.
            if(IXRARIX.Project.Project.Instance.RFProperties != null) {
                IXRARIX.Project.Project.Instance.RFProperties.CopyDesigner(source.ParentDesignerID, thisManager.ParentDesignerID);
            }
            //Copy the image resource files
            IEnumerable<ImageFrame> imgs = thisManager.GetAllType<ImageFrame>();
            foreach (ImageFrame img in imgs) {
                // The new name comes from copyDesigner, so copied images land among the target
                // designer's resources; File.Copy overwrites any file already at that name.
                string newfilename = copyDesigner.CreateResourceFileName(img.Filename);
                // When the image file is missing nothing is copied, and Filename, SourcePDFFile
                // and CroppedFilename keep pointing at the source's paths.
                if(File.Exists(img.Filename)) {
                    File.Copy(img.Filename, newfilename, true);
                    img.Filename = newfilename;
                    // The folder is taken from the new image name, so the PDF and the cropped file
                    // follow the image into the target designer's folder.
                    string dir = Path.GetDirectoryName(img.Filename);
                    if(!string.IsNullOrEmpty(img.SourcePDFFile) && File.Exists(img.SourcePDFFile)) {
                        // The PDF takes the new image's base name with a .pdf extension. For
                        // example, a new image res/img2.png gives res/img2.pdf, whatever the
                        // original PDF was called.
                        newfilename = Path.Combine(dir, Path.GetFileNameWithoutExtension(img.Filename) + ".pdf");
                        File.Copy(img.SourcePDFFile, newfilename, true);
                        img.SourcePDFFile = newfilename;
                    }
                    if (!string.IsNullOrEmpty(img.CroppedFilename) && File.Exists(img.CroppedFilename)) {
                        // The cropped file keeps its own name and extension and only moves into
                        // the new image's folder, so crop.png lands as crop.png beside the new
                        // image and replaces any file of that name there.
                        newfilename = Path.Combine(dir, Path.GetFileNameWithoutExtension(img.CroppedFilename) + Path.GetExtension(img.CroppedFilename));
                        File.Copy(img.CroppedFilename, newfilename, true);
                        img.CroppedFilename = newfilename;
                    }
                }                
            }

            

            return thisManager;
        }
        /// <summary>
        /// Prepares the model used for reads and writes and applies the version 1 layout to it.
        /// With no model given, it configures RuntimeTypeModel.Default, the model that Serializer's
        /// static methods also use. Repeated calls are cheap because the layout step returns early
        /// once the types are registered.
        /// </summary>
        public static RuntimeTypeModel DefineEntityMetaInfo(RuntimeTypeModel model = null, int version = -1) {
            if (model == null) model = RuntimeTypeModel.Default;

            model = MetaInfoVersion1(model);

            return model;
        }

        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model) {
            // Entity being defined is taken as proof that the whole layout is in place, so the
            // body runs once per model; a model that already holds Entity skips every registration
            // below.
            if (!model.IsDefined(typeof(IXRARIX.BaseDesigner.Drawing.Entity))) {
                //Entity
                MetaType entity = model.Add(typeof(Entity), false);
                // Passing false to Add stops protobuf-net from inferring members, so only members
                // listed with Add(number, name) are saved. The numbers are the tags written into
                // the bytes: renumbering or reusing one changes how existing saved data is read,
                // while adding new numbers keeps older data readable.
                entity.Add(1, "ID");
                entity.Add(2, "Visible");
                entity.Add(3, "Color");
                entity.Add(4, "Layer");
                entity.Add(5, "Guid");
                MetaType drawingEnt = model.Add(typeof(DrawingEntity), false);
                drawingEnt.Add(1, "DrawingID");
                drawingEnt.Add(2, "EntityID");
                MetaType labeledLine = model.Add(typeof(LabeledLine), false);
                labeledLine.Add(1, "Line");
                labeledLine.Add(2, "Label");
                // Point
                model.Add(typeof(IXRARIX.BaseDesigner.Drawing.Point), false);
                //Polyline
                model.Add(typeof(Polyline), false);
                model.Add(typeof(Shape), false);

                model.Add(typeof(ComboLeader), false);
                model.Add(typeof(AttributePoint), false);
                model.Add(typeof(PanelLoc), false);


                // Subtype tags are per base type and share that type's number space with its
                // member tags, which keeps them at 100 and above. The same tag can mean different
                // types under different bases: 101 is Polyline under Entity but RevisionCloud
                // under Polyline.
                entity.AddSubType(100, typeof(IXRARIX.BaseDesigner.Drawing.Point));
                entity.AddSubType(101, typeof(Polyline));
                entity.AddSubType(102, typeof(Shape));
                entity.AddSubType(103, typeof(ComboLeader));
                entity.AddSubType(104, typeof(AttributePoint));

                // Adding a type already in the model returns its existing MetaType, so the bare
                // registrations above and the member lists here describe the same type.
                MetaType point = model.Add(typeof(IXRARIX.BaseDesigner.Drawing.Point), false);
                point.Add(1, "Location");
                point.Add(2, "Style");
                point.Add(3, "Size");

                MetaType polyline = model.Add(typeof(Polyline), false);
                polyline.Add(1, "Vertices");
                polyline.Add(2, "Closed");
                polyline.Add(3, "Style");
                polyline.Add(4, "ConnectionID");
                polyline.Add(5, "StartCap");
                polyline.Add(6, "EndCap");
                polyline.Add(7, "fill");
                polyline.AddSubType(101, typeof(RevisionCloud));
                model.Add(typeof(RevisionCloud), false);
                MetaType revCloud = model.Add(typeof(RevisionCloud), false);
                revCloud.Add(1, "ArcLength");

                polyline.AddSubType(102, typeof(Hatch));
                model.Add(typeof(Hatch), false);
                MetaType hatch = model.Add(typeof(Hatch), false);
                hatch.Add(1, "stamp");
                hatch.Add(2, "PatternScale");
                hatch.Add(3, "PatternRotation");
                hatch.Add(4, "PAT");

                MetaType patternline = model.Add(typeof(Hatch.PatternLine), false);
                patternline.Add(1, "Angle");
                patternline.Add(2, "X");
                patternline.Add(3, "Y");
                patternline.Add(4, "DeltaX");
                patternline.Add(5, "DeltaY");
                patternline.Add(6, "Dash");
                patternline.Add(7, "Space");

                // PATFormat is added with default behaviour on, so protobuf-net also applies any
                // contract attributes the type carries alongside the members listed here;
                // DeviceAddress below is registered the same way.
                MetaType patformat = model.Add(typeof(Hatch.PATFormat), true);
                patformat.Add(1, "Name");
                patformat.Add(2, "Lines");
                polyline.AddSubType(103, typeof(Wall));
                model.Add(typeof(Wall), false);

                MetaType combo = model.Add(typeof(ComboLeader), false);
                combo.Add(1, "_vertices");
                combo.Add(2, "Content");
                combo.Add(3, "TextBasepoint");
                combo.Add(4, "TextHeight");
                combo.Add(5, "ShowMarker");
                combo.Add(6, "NoteID");

                MetaType shape = model.Add(typeof(Shape), false);
                shape.Add(1, "Basepoint");
                shape.Add(2, "Tilt");
                shape.Add(3, "Orientation");
                shape.Add(4, "ShapeScale");
                shape.Add(5, "Style");
                shape.Add(6, "Fill");
                shape.Add(7, "RotationMaxtrix");

                shape.AddSubType(100, typeof(IXRARIX.BaseDesigner.Drawing.Rectangle));
                shape.AddSubType(101, typeof(Arc));
                shape.AddSubType(102, typeof(Spline));
                shape.AddSubType(103, typeof(BlockInsert));
                shape.AddSubType(104, typeof(BlockDefinition));
                shape.AddSubType(105, typeof(PanelLoc));
                
                model.Add(typeof(IXRARIX.BaseDesigner.Drawing.Rectangle), false);
                model.Add(typeof(Arc), false);
                model.Add(typeof(Spline), false);
                model.Add(typeof(BlockInsert), false);
                model.Add(typeof(ProductInsert), false);
                model.Add(typeof(ImageFrame), false);
                model.Add(typeof(PDF), false);

                MetaType rect = model.Add(typeof(IXRARIX.BaseDesigner.Drawing.Rectangle), false);
                rect.Add(1, "Width");
                rect.Add(2, "Length");

                rect.AddSubType(100, typeof(Text));
                rect.AddSubType(101, typeof(ImageFrame));
                rect.AddSubType(102, typeof(PDF));

                model.Add(typeof(Text), false);
                MetaType arc = model.Add(typeof(Arc), false);
                arc.Add(1, "Radius");
                arc.Add(2, "StartAngle");
                arc.Add(3, "EndAngle");
                arc.Add(4, "ConnectionID");

                MetaType spline = model.Add(typeof(Spline), false);
                spline.Add(1, "Knots");
                spline.Add(2, "Tension");
                spline.Add(3, "ControlPoints");
                spline.Add(4, "Closed");
                spline.Add(5, "CombinedKnotsCps");
                spline.Add(6, "ConnectionID");
                spline.Add(7, "StartCap");
                spline.Add(8, "EndCap");
                spline.Add(9, "Breaks");

                MetaType text = model.Add(typeof(Text), false);
                text.Add(1, "Font");
                text.Add(2, "IsScreenLocked");
                text.Add(3, "HorizontalAlignment");
                text.Add(4, "VerticalAlignment");
                text.Add(5, "Rotation");
                text.Add(6, "Content");
                text.Add(7, "ConnectionID");
                text.Add(8, "HasWipeout");

                MetaType image = model.Add(typeof(ImageFrame), false);
                image.Add(1, "Filename");
                image.Add(2, "Symbol");
                image.Add(3, "UseTransparency");
                image.Add(4, "Fade");
                image.Add(5, "DPI");
                image.Add(6, "SourcePDFFile");
                image.Add(7, "CroppedFilename");
                image.Add(8, "CropBounds");
                image.Add(9, "PlanSerialize");

                MetaType pdf = model.Add(typeof(PDF), false);
                pdf.Add(1, "File");
                pdf.Add(2, "Filename");
                pdf.Add(3, "PageNumber");

                MetaType blockinsert = model.Add(typeof(BlockInsert), false);
                blockinsert.Add(1, "BlockID");
                blockinsert.Add(2, "Name");
                // Tag 3 is not listed here, nor are 2 to 5 on ProductInsert, 3 on Room or 2 on
                // FillStyle. Bytes under an unlisted tag are skipped on read, so those numbers
                // should stay unassigned rather than go to new members.
                blockinsert.Add(4, "ClippingPath");
                blockinsert.AddSubType(101, typeof(ProductInsert));

                MetaType blockdef = model.Add(typeof(BlockDefinition), false);
                blockdef.Add(1, "Symbol");
                blockdef.Add(2, "Attributes");

                //Products
                MetaType address = model.Add(typeof(DeviceAddress), true);
                address.Add(1, "Address");
                address.Add(2, "Kind");

                MetaType product = model.Add(typeof(ProductInsert), false);
                product.Add(1, "ProductID");
                product.Add(6, "Attributes");
                product.Add(7, "UserChangedHeight");
                product.Add(8, "Address");


                // Room is Polyline subtype 100, while RevisionCloud, Hatch and Wall hold 101 to
                // 103.
                polyline.AddSubType(100, typeof(Room));
                model.Add(typeof(Room), false);
                MetaType room = model.Add(typeof(Room), false);
                room.Add(1, "Label");
                room.Add(2, "Description");
                room.Add(4, "Height");

                MetaType attr = model.Add(typeof(BlockAttribute), false);
                attr.Add(1, "Basepoint");
                attr.Add(2, "Label");
                attr.Add(3, "Value");
                attr.Add(4, "DefaultValue");
                attr.Add(5, "Visible");
                attr.Add(6, "Moveable");
                attr.Add(7, "TextHeight");
                attr.Add(8, "HorizontalAlignment");
                attr.Add(9, "VerticalAlignment");
                attr.Add(10, "Width");
                attr.Add(11, "Alignment");
                attr.Add(12, "Orientation");
                attr.Add(13, "Wipeout");
                attr.Add(14, "UserMoved");

                MetaType panelloc = model.Add(typeof(PanelLoc), false);
                panelloc.Add(1, "Name");
                panelloc.Add(2, "Circuits");

                MetaType pci = model.Add(typeof(PanelCircuitInfo), false);
                pci.Add(1, "Line");
                pci.Add(2, "Voltage");
                pci.Add(3, "Emergency");
                
                MetaType ap = model.Add(typeof(AttributePoint), false);
                ap.Add(1, "Basepoint");

                ap.AddSubType(100, typeof(SensorPoint));
                ap.AddSubType(101, typeof(ConnectionPoint));

                MetaType sp = model.Add(typeof(SensorPoint), false);
                sp.Add(1, "LensType");
                sp.Add(2, "Orientation");
                sp.Add(3, "CustomCoverageRing");
                sp.Add(4, "CustomCoverageFOV");

                model.Add(typeof(ConnectionPoint), false);
                MetaType selgroup = model.Add(typeof(SelectionGroup), false);
                selgroup.Add(1, "Ids");

                // Tags 1 to 5 hold the members named after the Bucket kinds, and 6 to 23 hold
                // layers, display switches, the sensor pattern manager and selection groups; a new
                // member needs a number above 23.
                MetaType entman = model.Add(typeof(EntityManager), false);
                entman.Add(1, "background");
                entman.Add(2, "products");
                entman.Add(3, "wires");
                entman.Add(4, "rooms");
                entman.Add(5, "blocks");
                entman.Add(6, "Layers");
                entman.Add(7, "ProductLabelHeight");
                entman.Add(8, "ShowProductLabels");
                entman.Add(9, "SensorPatternMgr");
                entman.Add(10, "ShowProductZoneLabels");
                entman.Add(11, "ShowProductTags");
                entman.Add(12, "RoomLabels");
                entman.Add(13, "ShowProductCatalog");
                entman.Add(14, "ShowSwitchLabels");
                entman.Add(15, "ShowPID");
                entman.Add(16, "WireLengthLabels");
                entman.Add(17, "RFCalculated");
                entman.Add(18, "ShowLoadLabels");
                entman.Add(19, "ShowNPS");
                entman.Add(20, "SelectionGroups");
                entman.Add(21, "ShowDeviceAddress");
                entman.Add(22, "ShowPlugLoad");
                entman.Add(23, "ShowLuminaireWattage");

                // The fourth callback slot is after-deserialization, so the manager's
                // OnDeserialized runs once the whole manager has been read, both on load and
                // inside CopyEntityManager's round trip.
                entman.SetCallbacks(null, null, null, "OnDeserialized");
                MetaType pattermgr = model.Add(typeof(SensorPatternManager2), false);
                pattermgr.Add(1, "PatternsVisible");
                pattermgr.Add(2, "UseRings");
                pattermgr.Add(3, "baseBlkDefScale");
                pattermgr.Add(4, "OnBySelection");
                pattermgr.Add(5, "SelectedPatternsVisible");
                pattermgr.Add(6, "RadioRangeVisible");
                pattermgr.Add(7, "UseBeams");
                pattermgr.Add(8, "FillRings");

                // Color, Font and Image are saved through the surrogate structs below rather than
                // member by member.
                model.Add(typeof(Color), false).SetSurrogate(typeof(ProtoColor));
                model.Add(typeof(Font), false).SetSurrogate(typeof(ProtoFont));
                model.Add(typeof(Image), false).SetSurrogate(typeof(ProtoImage));
                MetaType vec3 = model.Add(typeof(Vector3), false);
                vec3.Add(1, "X");
                vec3.Add(2, "Y");
                vec3.Add(3, "Z");
                MetaType style = model.Add(typeof(LineStyle), false);
                style.Add(1, "Thickness");
                style.Add(2, "Style");
                MetaType fill = model.Add(typeof(FillStyle), false);
                fill.Add(1, "hasFill");
                fill.Add(3, "Solid");
                fill.Add(4, "Pickable");
                MetaType linecap = model.Add(typeof(LineCap), false);
                linecap.Add(1, "Style");
                MetaType linebreak = model.Add(typeof(LineBreak), false);
                linebreak.Add(1, "Time");
                linebreak.Add(2, "Width");
                linebreak.Add(3, "Segment");
                // Layer types are registered on the same model by LayerManager's own method,
                // inside this once-only block.
                LayerManager.DefineLayerManagerMetaInfo(model);

                MetaType roonMgr = model.Add(typeof(RoomManager), false);
                roonMgr.Add(1, "ShowRoomNames");
                roonMgr.Add(2, "Lookup");
                // RoomManager likewise has its OnDeserialized run after it is read.
                roonMgr.SetCallbacks(null,null,null, "OnDeserialized");

                MetaType wireLabelMgr = model.Add(typeof(WireLabelManager), false);
                wireLabelMgr.Add(1, "ShowWireLabels");
                wireLabelMgr.Add(2, "Lookup");
                wireLabelMgr.Add(3, "ShownWireLabelProductIDs");

                MetaType orientation = model.Add(typeof(OrientationMatrix), false);
                orientation.Add(1, "I");
                orientation.Add(2, "J");
                orientation.Add(3, "K");
            }
            return model;
        }

        public void SerializeToFile(string path, int version) {
            // Writes the full byte image in one call and replaces any existing file at path. An
            // error in ToByteArray surfaces before the file is touched.
            File.WriteAllBytes(path, this.ToByteArray(version));
        }
        /// <summary>
        /// Returns the serialized array. If serialization throws, the exception is passed on to
        /// the caller and no array is returned.
        /// </summary>
        public byte[] ToByteArray(int version) {
            // Configures the default model before writing; only the objects reachable through
            // registered members are written.
            RuntimeTypeModel myModel = DefineEntityMetaInfo(null, version);

            using (MemoryStream myStream = new MemoryStream()) {
                try {
                    myModel.Serialize(myStream, this);
                } catch (Exception) {
                    throw;
                }
                // ToArray copies the buffer out before the stream is disposed at the end of the
                // using block.
                return myStream.ToArray();
            }
        }

        /// <summary>
        /// Reads a manager from bytes made by ToByteArray and returns a new object rather than
        /// filling this instance. Any failure, including malformed bytes, yields null instead of an
        /// exception, so callers must test the result.
        /// </summary>
        public EntityManager byteToObject(byte[] arr, int version, RuntimeTypeModel existingModel = null) {
            RuntimeTypeModel myModel = DefineEntityMetaInfo(null, version);

            using (MemoryStream myStream = new MemoryStream(arr)) {
                try {
                    // Serializer.Deserialize reads through RuntimeTypeModel.Default, which
                    // DefineEntityMetaInfo has just configured because it was given no model.
                    return Serializer.Deserialize<EntityManager>(myStream);
                } catch (Exception) {
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes a single block definition as a file of its own, with the same registered layout
        /// as the manager. Any exception from serializing or writing is caught and dropped, so the
        /// method returns normally either way.
        /// </summary>
        public void SerializeEntityToFile(string path, BlockDefinition ent) {
            RuntimeTypeModel myModel = DefineEntityMetaInfo(null, -1);

            using (MemoryStream myStream = new MemoryStream()) {
                try {
                    myModel.Serialize(myStream, ent);
                    File.WriteAllBytes(path, myStream.ToArray());
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Reads one block definition from bytes like those written by SerializeEntityToFile; on
        /// any failure it returns null.
        /// </summary>
        public BlockDefinition byteToEntity(byte[] arr) {
            RuntimeTypeModel myModel = DefineEntityMetaInfo(null, -1);

            using (MemoryStream myStream = new MemoryStream(arr)) {
                try {
                    BlockDefinition block = new BlockDefinition(-1);
                    // The stream is read into the block just constructed, so members absent from
                    // the bytes keep the values that constructor gave them.
                    return (BlockDefinition)myModel.Deserialize(myStream, block, typeof(BlockDefinition));
                } catch (Exception) {
                    return null;
                }
            }
        }

        /// <summary>
        /// Replaces Color in the stored data with one packed ARGB value.
        /// </summary>
        [ProtoContract]
		private struct ProtoColor
		{
            /// <summary>
            /// FixedSize always stores the value in four bytes; as a varint, a value with high
            /// alpha bits would take five.
            /// </summary>
            [ProtoMember(1, DataFormat = DataFormat.FixedSize)]
			public uint argb;
			public static implicit operator Color(ProtoColor c)
			{
				// Only the ARGB value survives, so a named color comes back unnamed and
				// Color.Empty comes back as transparent black. For example, Color.Red gives
				// 0xFFFF0000, which is stored as 4294901760 and read back as FromArgb(-65536) with
				// the same channels.
				return Color.FromArgb((int)c.argb);
			}
			public static implicit operator ProtoColor(Color c)
			{
				return new ProtoColor { argb = (uint)c.ToArgb() };
			}
		}

        /// <summary>
        /// Replaces Font in the stored data with name, style and size only, so the font is rebuilt
        /// in the default point unit.
        /// </summary>
        [ProtoContract]
        private struct ProtoFont
        {
            [ProtoMember(1)]
            public string name;
            [ProtoMember(2)]
            public FontStyle style;
            [ProtoMember(3)]
            public float size;
            public static implicit operator Font(ProtoFont f)
            {
                if (!string.IsNullOrEmpty(f.name)) {
                    return new Font(f.name, f.size, f.style);
                }
                // A missing name, which is how a null Font is written, reads back as a 12-point
                // regular generic sans serif font rather than null.
                return new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);
            }
            public static implicit operator ProtoFont(Font f)
            {
                if (f != null)
                    return new ProtoFont { name = f.Name, style = f.Style, size = f.Size };
                return new ProtoFont();
            }
		}

        /// <summary>
        /// An image (a PDF page's picture) is stored as PNG bytes; no image is stored as none.
        /// </summary>
        [ProtoContract]
        private struct ProtoImage
        {
            [ProtoMember(1)]
            public byte[] png;
            /// <summary>
            /// Returns null for missing or empty bytes. The picture is copied into a new Bitmap
            /// because an Image loaded from a stream needs that stream kept open, and this stream
            /// is disposed on return.
            /// </summary>
            public static implicit operator Image(ProtoImage i)
            {
                if (i.png == null || i.png.Length == 0) return null;
                using (var ms = new MemoryStream(i.png))
                    return new Bitmap(Image.FromStream(ms));
            }
            public static implicit operator ProtoImage(Image img)
            {
                if (img == null) return new ProtoImage();
                using (var ms = new MemoryStream())
                {
                    // PNG keeps the pixels without loss, whatever format the image had in memory.
                    img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    return new ProtoImage { png = ms.ToArray() };
                }
            }
        }

        /// <summary>
        /// Each alias has the same value as its base member, so Room == Rooms, and a switch can
        /// have only one case per value. ToString on such a value may return any of its names.
        /// </summary>
        public enum SelectionFilter {
            Products,
            Background,
            Connections,
            Rooms,
            Images,
            // Other names callers use for the members above.
            Room = Rooms, ROOM = Rooms, ROOMS = Rooms,
            PRODUCT = Products, Device = Products, LayoutObject = Products, LayoutAndDevice = Products,
            SelectFilter = Products,
            CONNECTOR = Connections,
            BACKGROUND = Background, BORDER = Background, Other = Background
        }
        /// <summary>
        /// Numbered separately from SelectionFilter: Products is 1 here but 0 there, so converting
        /// between the two enums by number mixes them up.
        /// </summary>
        public enum Bucket {
            Background,
            Products,
            Wires,
            Rooms,
            Blocks,
            // Other names callers use for the members above.
            Connection = Wires, WireText = Wires, Wire = Wires, Tag = Wires,
            Other = Background, General = Background, Uncategorized = Background, Entities = Background,
            CADBlocks = Blocks
        }

        /// <summary>
        /// Snap kinds run from EndPoint 0 to Adjacent 6, and each SNAP_ alias has the same number
        /// as its base member; for example, SNAP_MID is 1.
        /// </summary>
        public enum ObjectSnap {
            EndPoint,
            Midpoint,
            Center,
            Intersection,
            Perpendicular,
            Grid,
            Adjacent,
            // Other names callers use for the members above.
            SNAP_GRID = Grid,
            SNAP_END = EndPoint,
            SNAP_MID = Midpoint,
            SNAP_INT = Intersection,
            SNAP_CEN = Center,
            SNAP_PERP = Perpendicular,
            SNAP_ADJ = Adjacent
        }

        /// <summary>
        /// Holds each distinct SelectionFilter value once, in declaration order, so a loop over it
        /// handles five filters rather than every alias. It is a public static array, so an element
        /// changed by one caller is seen by all.
        /// </summary>
        public static EntityManager.SelectionFilter[] GetAllFilters = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.Products, EntityManager.SelectionFilter.Background, EntityManager.SelectionFilter.Connections, EntityManager.SelectionFilter.Rooms, EntityManager.SelectionFilter.Images };
    }
}
