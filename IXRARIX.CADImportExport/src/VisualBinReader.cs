/*
 * Imports a binary geometry file from a scratch folder into the entity manager and returns the
 * entities it created. Read parses the sections in a fixed order: layers, arcs, circles,
 * polylines, polygons, texts, solids, luminaire types, luminaires, then images on newer files.
 * Each read method creates an entity, tags it with the layer ID from the file and adds it to
 * importEnts. Luminaire types register schedule products in vslSourceTypeIDtoNewID so later
 * luminaire records can place them. Once parsing ends, Read rebuilds the file's layer tree under a
 * new root layer and rewrites every entity's layer from the file ID to the new ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Drawing;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.CADImportExport
{
    /// <summary>
    /// Each instance tracks one file import: the parsed layers, the created entities and the
    /// product lookup all build up on its fields across one call to Read.
    /// </summary>
    public class VisualBinReader
    {
        /// <summary>
        /// Prefix for every file the import touches; the constructor and the luminaire photo lookup
        /// join it to file names by plain string concatenation, so it must end with a path
        /// separator.
        /// </summary>
        private string scratchFolderPath;
        private string filePath;
        /// <summary>
        /// Name of the new root layer; it comes from the file header when the version carries it,
        /// else it falls back to a fixed default.
        /// </summary>
        private string visualFileName;
        private EntityManager entMgr;
        private Project.Project mProject;
        /// <summary>
        /// When ignoreLayer is true, geometry, text, solids and images take layerOverride instead
        /// of the layer ID stored in the file; luminaire blocks always use the file's layer.
        /// </summary>
        private bool ignoreLayer;
        private int layerOverride;
        /// <summary>
        /// ID of the first top-level layer in the file; ReadVisualLayer substitutes it for a stored
        /// layer ID of 0, so it has to be set before any entity is read.
        /// </summary>
        private int mVisualRootLayerID;

        /// <summary>
        /// Top-level layers parsed from the file, each holding its own child tree; they serve as
        /// templates for the layers Read creates afterwards.
        /// </summary>
        private List<Layer> importedLayers;
        private List<Entity> importEnts;
        /// <summary>
        /// Maps a "typeIndex-subIndex" key from GetSourceTypeIdentifierString to the schedule
        /// product for that luminaire type or sub-type; readLumType fills it and readLuminaire
        /// reads from it.
        /// </summary>
        private Dictionary<string, Product> vslSourceTypeIDtoNewID = new Dictionary<string, Product>();

        public VisualBinReader(string scratchFolder, string geomFileName, EntityManager entityManager, Project.Project project)
        {
            scratchFolderPath = scratchFolder;
            // The folder and file name are concatenated without a separator being added.
            filePath = scratchFolder + geomFileName;
            entMgr = entityManager;
            mProject = project;

            importedLayers = new List<Layer>();
            importEnts = new List<Entity>();

        }

        /// <summary>
        /// Returns an empty list and creates no layers when the file does not exist. Otherwise the
        /// whole stream is read before any layer is added, because the layer remapping at the end
        /// needs every entity to already be in importEnts.
        /// </summary>
        public List<Entity> Read()
        {
            if (File.Exists(filePath))
            {
                using (var br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    // The two version numbers are compared separately, so the optional header name
                    // needs major at least 2 and minor at least 10, and the image section needs
                    // major at least 2 and minor at least 9.
                    int majorVersion = BinaryFileReader.ReadLong(br);
                    int minorrVersion = BinaryFileReader.ReadLong(br);

                    if (majorVersion >= 2 && minorrVersion >= 10)
                    {
                        visualFileName = BinaryFileReader.ReadRLEChars(br);
                    }

                    // Covers both older versions, where no name is read, and files that store an
                    // empty name.
                    if (string.IsNullOrEmpty(visualFileName))
                    {
                        visualFileName = "Visual File";
                    }

                    //read layers
                    var layerCount = BinaryFileReader.ReadLong(br);
                    // Layers are read first because every entity reader resolves layer 0 through
                    // mVisualRootLayerID, which is taken from the first top-level layer here.
                    for (var i = 0; i < layerCount; i++)
                    {
                        var importedLayer = readLayer(br);
                        importedLayers.Add(importedLayer);
                        if (i == 0) mVisualRootLayerID = importedLayer.ID;
                    }

                    //read arcs
                    var arcCount = BinaryFileReader.ReadLong(br);
                    for (var i = 0; i < arcCount; i++)
                        readArc(br);

                    //read circles
                    var circleCount = BinaryFileReader.ReadLong(br);
                    for (var i = 0; i < circleCount; i++)
                        readCircle(br);

                    //read polylines
                    var polylineCount = BinaryFileReader.ReadLong(br);
                    for (var i = 0; i < polylineCount; i++)
                        readPolyline(br);

                    //read polygons
                    var polygonCount = BinaryFileReader.ReadLong(br);
                    for (var i = 0; i < polygonCount; i++)
                        readPolygon(br);

                    //read texts
                    var textCount = BinaryFileReader.ReadLong(br);
                    for (var i = 0; i < textCount; i++)
                        readText(br);

                    //read solids
                    var solidCount = BinaryFileReader.ReadLong(br);
                    for (var i = 0; i < solidCount; i++)
                        readSolid(br);
      
                    //read luminaire types
                    var ltCount = BinaryFileReader.ReadLong(br);
                    // Type indexes start at 1, matching the source-type index that luminaire
                    // records use to build their lookup keys, and types must be read before
                    // luminaires so every key is registered when readLuminaire looks it up.
                    for (var ltIndex = 1; ltIndex <= ltCount; ltIndex++)
                        readLumType(br, ltIndex);
                 
                    //read luminaires
                    var luminaireCount = BinaryFileReader.ReadLong(br);
                    for (var i = 0; i < luminaireCount; i++)
                        readLuminaire(br);

                    
                    // Images come last in the stream and exist only in versions that pass this
                    // check; on older files the stream ends after the luminaires.
                    if (majorVersion >= 2 && minorrVersion >= 9)
                    {
                        var imageCount = BinaryFileReader.ReadLong(br);
                        for (var i = 0; i < imageCount; i++)
                            readImage(br);
                    }                   
                }

                // Maps each layer ID from the file to the ID of the layer just created for it;
                // despite its name it covers all layers, not only images.
                var imageLayerList = new Dictionary<int, int>();

                //create Visual (root) layer
                var visualRootLayer = entMgr.Layers.AddLayer(visualFileName, Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer); 

                //create sublayers
                foreach (var layer in importedLayers)
                {
                    // Every file top-level layer becomes a child of the new root, so a file with
                    // layers A and B gives root > A and root > B. The root itself is not in the
                    // map, because stored layer 0 already resolves to the first file layer.
                    var newRootlayer = entMgr.Layers.AddLayer(
                                        layer.Name, 
                                        layer.Color, 
                                        layer.ColorMode, 
                                        layer.Mode, 
                                        visualRootLayer);

                    imageLayerList[layer.ID] = newRootlayer.ID;

                    if (layer.HasChildren)
                    {
                        foreach (var child in layer.GetChildren)
                        {
                            var newChildLayer = entMgr.Layers.AddLayer(
                                child.Name, 
                                child.Color, 
                                child.ColorMode, 
                                child.Mode, 
                                newRootlayer);

                            imageLayerList[child.ID] = newChildLayer.ID;

                            // Grandchildren and deeper levels go through addChildLayers, which
                            // repeats this same step recursively.
                            if (child.HasChildren) addChildLayers(child, newChildLayer, imageLayerList);
                        }
                    }
                }

              

                //update entities layers to the correct layer ids
                foreach (var layerGrp in importEnts.GroupBy(x => x.Layer))
                {
                    foreach (var ent in layerGrp)
                    {
                        // The indexer throws KeyNotFoundException if an entity carries a layer ID
                        // that was not declared in the layer section, such as an override value
                        // that is not a file layer ID.
                        ent.Layer = imageLayerList[layerGrp.Key];
                    }
                }


            }

            return importEnts;
        }

        /// <summary>
        /// Depth-first copy of a file layer's subtree under newParent, recording each file ID to
        /// new ID pair in layerMap so the entity remapping in Read can find it.
        /// </summary>
        private void addChildLayers(Layer layer, Layer newParent, Dictionary<int, int> layerMap)
        {
            foreach (var child in layer.GetChildren)
            {
                var newChildLayer = entMgr.Layers.AddLayer(child.Name, child.Color, child.ColorMode, child.Mode, newParent);
                layerMap[child.ID] = newChildLayer.ID;
                if (child.HasChildren) addChildLayers(child, newChildLayer, layerMap);
            }
        }

        //
        // Image File
        //
        void readImage(BinaryReader br)
        {
            // The length prefixes read here and below are consumed only to keep the stream
            // aligned; the file name itself is read as a run-length string.
            int dataLength = BinaryFileReader.ReadLong(br);
            int layerID = ReadVisualLayer(br); 
            int fileNameLength = BinaryFileReader.ReadLong(br);

            // Unlike the other paths built from the scratch folder, the image path uses
            // Path.Combine, so the name is joined with a separator.
            var fullPath = Path.Combine(scratchFolderPath, BinaryFileReader.ReadRLEChars(br));

            Vector3 insPoint = BinaryFileReader.Read3DFromSingle(br);
            Vector3 xDir = BinaryFileReader.Read3DFromSingle(br);
            Vector3 yDir = BinaryFileReader.Read3DFromSingle(br);
            Vector3 zDir = BinaryFileReader.Read3DFromSingle(br);

            // All fields through the dpi value are read even when the image file is missing, so
            // the next image record starts at the right offset.
            float ht = BinaryFileReader.ReadSingle(br);
            float wd = BinaryFileReader.ReadSingle(br);
            float fade = BinaryFileReader.ReadSingle(br);

            int CHt = BinaryFileReader.ReadLong(br);
            int CLeft = BinaryFileReader.ReadLong(br);
            int CWd = BinaryFileReader.ReadLong(br);
            int CTop = BinaryFileReader.ReadLong(br);
            int imageType = BinaryFileReader.ReadLong(br);
            int dpi = BinaryFileReader.ReadLong(br);

            //only import if the source file exists
            if (File.Exists(fullPath))
            {
                var extensionWithDOt = Path.GetExtension(fullPath);
                // Drops the leading dot, so ".png" becomes "png".
                var newExtension = extensionWithDOt.Substring(1, extensionWithDOt.Length - 1);

                //centralize the logic to copy the file to the cache
                var sourcePath = mProject.ActiveDesigner.CreateResourceFileName(fullPath, newExtension);
                // The image is referenced through the copied resource path, not the scratch copy,
                // so the frame outlives the scratch folder.
                FileIO.CopyFile(fullPath, sourcePath);

                //insertion point
                var center = new Vector3(insPoint.X + (wd / 2), insPoint.Y + (ht / 2), -11.0);

                // Determine the rotation point (bottom left)
                var topLeft = new Vector3(center.X - (CWd / 2) + (CLeft / 2), center.Y - (CHt / 2) + (CTop / 2), -11.0);

                //derive width, height of crop box
                var cWidth = wd - CWd - CLeft;

                //visio has the origin in the top left of the image while entManager is relative to the bottom left
                var cHeight = ht - CHt - CTop;

                //calculate rotation angle
                var rotationAngle = 0.0;
                // Angle of the image's X axis in degrees. Adding 180 when X is negative moves the
                // Atan result into the left half plane: (-1,0) gives 0 + 180 = 180. A zero X
                // component goes to Atan2, which gives 90 for (0,1) and avoids dividing by zero.
                if (xDir.X > 0) rotationAngle = Math.Atan(xDir.Y / xDir.X) * (180 / Math.PI) + 0;
                if (xDir.X < 0) rotationAngle = Math.Atan(xDir.Y / xDir.X) * (180 / Math.PI) + 180;
                if (xDir.X == 0) rotationAngle = Math.Atan2(xDir.Y, xDir.X) * (180 / Math.PI);

                ImageFrame newImageFrame = entMgr.CreateImageFrame(center, (double)wd, (double)ht, sourcePath);
                // Transparency is turned on only when the user's designer background is white.
                newImageFrame.UseTransparency = Project.Project.Instance.settings.User.DesignerBackColor == Color.White;
                newImageFrame.DPI = dpi;
                newImageFrame.Layer = ignoreLayer ? layerOverride : layerID;
                newImageFrame.Fade = (double)fade;
                newImageFrame.SourcePDFFile = sourcePath;
                newImageFrame.CropBounds = new Rectangle(-1, topLeft, cWidth, cHeight);
                // The frame is rotated about the original insertion point, not about the center it
                // was created at.
                newImageFrame.Rotate(insPoint, rotationAngle);
                importEnts.Add(newImageFrame);

              
            }
        }

        //
        // Layers
        // 

        private Layer readLayer(BinaryReader br)
        {
            // A layer record holds ID, name, color, mode, then a child count followed by that many
            // nested layer records, read recursively.
            var visualId = BinaryFileReader.ReadLong(br);
            var name = BinaryFileReader.ReadRLEChars(br);
            int color = BinaryFileReader.ReadLong(br);
            var colorMode = Layer.ColorModes.ByLayer;


            Color drawingColor = Color.Black;
            // A stored color of -1 means the layer takes its color from its entities; its drawing
            // color then stays black.
            if (color == -1)
            {
                colorMode = Layer.ColorModes.ByEntity;
            }
            else
            {
                drawingColor = ReadColor(color);
            }

            var mode = readLayerMode(br);

            //create the root layer
            Layer newLayer = new Layer(
                visualId,
                name,
                drawingColor,
                colorMode,
                mode);

            //get the number of children
            int childLayerCount = BinaryFileReader.ReadLong(br);
            for (int i = 0; i < childLayerCount; i++)
            {
                Layer childLayer = readLayer(br);
                newLayer.AddChildFromDeserialization(childLayer);
            }

            // A layer with no children cannot defer its mode to children, so ByLayer becomes
            // Editable; for a parent ByLayer is kept.
            if(newLayer.HasChildren == false && newLayer.Mode == Layer.Modes.ByLayer)
            {
                newLayer.Mode = Layer.Modes.Editable;
            }

            return newLayer;
        }

        /// <summary>
        /// The visibility flag is checked before the lock flag, so hidden wins: (0, 0) gives
        /// Hidden, (1, 0) gives Locked, (-1, 1) gives ByLayer and (1, 1) gives Editable.
        /// </summary>
        private Layer.Modes readLayerMode(BinaryReader br)
        {
            int isVisible = BinaryFileReader.ReadLong(br);
            int isUnlocked = BinaryFileReader.ReadLong(br);

            if (isVisible == 0)
                return Layer.Modes.Hidden;
            else if (isUnlocked == 0)
                return Layer.Modes.Locked;
            else if (isVisible == -1)
                return Layer.Modes.ByLayer;

            return Layer.Modes.Editable;
        }

        //
        // Arcs
        //
        void readArc(BinaryReader br)
        {
            // Arc, circle, polyline and polygon records all begin with layer, color, line weight
            // and line style, in that order.
            int layerID = ReadVisualLayer(br);
            var entColor = ReadColor(BinaryFileReader.ReadLong(br));
            int lineWt = BinaryFileReader.ReadLong(br);
            var lineStyle = readLineStyle(br);
            // The center and the two end points are consumed to keep the stream aligned; the
            // entity is built from the vertex list that follows them.
            Vector3 center = BinaryFileReader.Read3DFromSingle(br);
            Vector3 startPoint = BinaryFileReader.Read3DFromSingle(br);
            Vector3 endPoint = BinaryFileReader.Read3DFromSingle(br);

            Vector3[] verts = BinaryFileReader.readPolylineVerts(br);
            var plConvert = entMgr.CreateLine(verts, entColor, new LineStyle(lineWt, lineStyle));
            plConvert.Layer = ignoreLayer ? layerOverride : layerID;
            importEnts.Add(plConvert);
        }

        //
        // Circles
        //
        void readCircle(BinaryReader br)
        {
            int layerID = ReadVisualLayer(br);
            var entColor = ReadColor(BinaryFileReader.ReadLong(br));
            int lineWt = BinaryFileReader.ReadLong(br);
            var lineStyle = readLineStyle(br);


            Vector3 entCenter = BinaryFileReader.Read3DFromSingle(br);
            Vector3 startPoint = BinaryFileReader.Read3DFromSingle(br);
            Vector3 endPoint = BinaryFileReader.Read3DFromSingle(br);

            // Radius is the distance from center to start point: center (0,0,0) and start (3,4,0)
            // give 5. The end point is read but the entity is always a full 0 to 360 degree arc.
            Vector3 vrad = startPoint - entCenter;
            var entRad = vrad.Magnitude;

            var entArc = entMgr.CreateArc(entCenter, entRad, 0, 360, entColor, new LineStyle(lineWt, lineStyle));
            entArc.Layer = ignoreLayer ? layerOverride : layerID;

            importEnts.Add(entArc);
        }

        //
        // Polylines
        //
        void readPolyline(BinaryReader br)
        {
            int layerID = ReadVisualLayer(br);
            var entColor = ReadColor(BinaryFileReader.ReadLong(br));
            int lineWt = BinaryFileReader.ReadLong(br);

            var lineStyle = readLineStyle(br);
            Vector3[] entVerts = BinaryFileReader.readPolylineVerts(br);

            var plConvert = entMgr.CreateLine(entVerts, entColor, new LineStyle(lineWt, lineStyle));
            plConvert.Layer = ignoreLayer ? layerOverride : layerID;
            importEnts.Add(plConvert);
        }

        //
        // Polygons => non-filled
        //
        void readPolygon(BinaryReader br)
        {
            int layerID = ReadVisualLayer(br);
            var entColor = ReadColor(BinaryFileReader.ReadLong(br));
            int lineWt = BinaryFileReader.ReadLong(br);
            var lineStyle = readLineStyle(br);
            // Polygon vertices use their own reader rather than the polyline one, and the line is
            // marked closed so the last vertex joins the first.
            Vector3[] verts = BinaryFileReader.readPolygonVerts(br);

            var plConvert = entMgr.CreateLine(verts, entColor, new LineStyle(lineWt, lineStyle));
            plConvert.Layer = ignoreLayer ? layerOverride : layerID;
            plConvert.Closed = true;
            importEnts.Add(plConvert);
        }

        //
        // Texts
        //
        void readText(BinaryReader br)
        {
            int layerID = ReadVisualLayer(br);
            var entColor = ReadColor(BinaryFileReader.ReadLong(br));
            // Every field through yDir is read before the height test, so skipped texts still
            // leave the stream at the next record.
            var txt = BinaryFileReader.ReadRLEChars(br);
            var fontName = BinaryFileReader.ReadRLEChars(br);
            float txtHt = BinaryFileReader.ReadSingle(br);
            float txtWd = BinaryFileReader.ReadSingle(br);
            int horzJust = BinaryFileReader.ReadLong(br);
            int vertJust = BinaryFileReader.ReadLong(br);
            Vector3 pos = BinaryFileReader.Read3DFromSingle(br);

            Vector3 xDir = BinaryFileReader.Read3DFromSingle(br);
            Vector3 yDir = BinaryFileReader.Read3DFromSingle(br);

            var entText = entMgr.CreateText(pos, txt, entColor);
            entText.Layer = ignoreLayer ? layerOverride : layerID;
            entText.HorizontalAlignment = ConvertVslHJust(horzJust);
            entText.VerticalAlignment = ConvertVslVJust(vertJust);
            // The text gets its color both at creation and again here.
            entText.Color = entColor;

            // Texts with zero or negative height are never added to the import list, so they are
            // not returned; only texts with a positive height get a font and orientation.
            if (txtHt > 0)
            {
                entText.Font = new Font(fontName, txtHt);
                // The second axis passed in is the cross product of yDir and xDir, built from the
                // two stored axes.
                entText.RotationMaxtrix = new OrientationMatrix(xDir, Vector3.CrossProduct(yDir, xDir), yDir);
                importEnts.Add(entText);
            }

        }

        //
        // Solids
        //
        void readSolid(BinaryReader br)
        {
            // A solid is a group of named polygons sharing one layer; the buffer length and
            // transparency flag are read only to keep the stream aligned.
            int solidBufferLength = BinaryFileReader.ReadLong(br);
            int layerID = ReadVisualLayer(br);
            var useTrans = ReadBool(BinaryFileReader.ReadLong(br));
            // Color name string, passed unchanged to CreateRoom for floor polygons.
            var newColor = BinaryFileReader.ReadRLEChars(br);

            var hatch = ReadBool(BinaryFileReader.ReadBoolean(br));
            int polygonCount = BinaryFileReader.ReadLong(br);
            for (int i = 0; i < polygonCount; i++)
            {
                int polyValueLength = BinaryFileReader.ReadLong(br);
                var polyName = BinaryFileReader.ReadRLEChars(br);

                var entColor = ReadColor(BinaryFileReader.ReadLong(br));
                var verts = BinaryFileReader.readPolygonVerts(br);
                // Polygon names decide the output: "Floor" becomes a room, "Ceiling" is dropped, a
                // name containing "Wall" and ending in a digit such as "Wall3" is dropped, and
                // anything else, including plain "Wall", becomes a closed outline. Each polygon's
                // fields are already read when the name is tested, so skipping one does not shift
                // the stream.
                if (polyName == "Floor")
                {
                    // Floors and outlines are drawn with a fixed solid style of weight 2, whatever
                    // line style the file holds.
                    var roomConvert = entMgr.CreateRoom(verts, newColor, entColor, new LineStyle(2, LineStyle.openGLStyles.SOLID));
                    roomConvert.Layer = ignoreLayer ? layerOverride : layerID;
                    importEnts.Add(roomConvert);
                }
                else if (polyName == "Ceiling")
                {
                    //ignore ceilings
                }
                else if (polyName.Contains("Wall") && Char.IsDigit(polyName.Last()))
                {
                    //ignore numbered walls
                }
                else
                {
                    var line = entMgr.CreateLine(verts, entColor, new LineStyle(2, LineStyle.openGLStyles.SOLID));
                    line.Layer = ignoreLayer ? layerOverride : layerID;
                    line.Closed = true;
                    importEnts.Add(line);

                }
            }
        }

        //
        // Enitites
        //
        void readLuminaire(BinaryReader br)
        {
            // One luminaire record can place several blocks: one per grid entry, each using the
            // same type index.
            int luminaireDataLength = BinaryFileReader.ReadLong(br);
            int layerID = ReadVisualLayer(br); 
            var hasPole = ReadBool(BinaryFileReader.ReadLong(br));
            int sourceTypeIndex = BinaryFileReader.ReadLong(br);
            var sourceTypeGUID = BinaryFileReader.ReadRLEChars(br);
            int stLampCount = BinaryFileReader.ReadLong(br);
            var poleDir = BinaryFileReader.Read3DFromSingle(br);
            float poleLength = BinaryFileReader.ReadSingle(br);
            var insPoint = BinaryFileReader.Read3DFromSingle(br);
            var xDir = BinaryFileReader.Read3DFromSingle(br);
            var yDir = BinaryFileReader.Read3DFromSingle(br);
            var zDir = BinaryFileReader.Read3DFromSingle(br);
            int gridCount = BinaryFileReader.ReadLong(br);
            // Grid entries count from 1, so entry i looks up key "typeIndex-i". A type without
            // sub-types was registered under "-1" and so matches a single grid entry; a parent
            // type has its sub-types under "-1", "-2" and onwards. A missing key makes the
            // dictionary indexer throw.
            for (int i = 1; i <= gridCount; i++)
            {
                var gridVal = BinaryFileReader.Read3DFromSingle(br);
                var gridRow = BinaryFileReader.Read3DFromSingle(br);
                var gridCol = BinaryFileReader.Read3DFromSingle(br);
                var gridPlaneNormal = BinaryFileReader.Read3DFromSingle(br);
                // The skip flag is read to keep the stream aligned; every grid entry is placed
                // whatever its value.
                var skipThisOne = ReadBool(BinaryFileReader.ReadLong(br));

                var sourceTypeIdentifier = GetSourceTypeIdentifierString(sourceTypeIndex, i);

                var product = vslSourceTypeIDtoNewID[sourceTypeIdentifier];
                var block = entMgr.AddProductLocation(gridVal, product);
                // The block's orientation combines the luminaire's own axes with the grid entry's
                // row, column and normal axes.
                block.RotationMaxtrix = Shape.OrientationMatrixMultiply(new OrientationMatrix(xDir, yDir, zDir), new OrientationMatrix(gridRow, gridCol, gridPlaneNormal));
                // Unlike other entities, blocks always take the file's layer ID here and ignore
                // layerOverride; Read then remaps it like any other.
                block.Layer = layerID;
                importEnts.Add(block);
            }
        }

        /// <summary>
        /// Registers one luminaire type and its sub-types in the project's product schedule,
        /// stIndex being the 1-based order of the type in the file. The type record is followed by
        /// numLayers sub-records, each holding product details and a shape. With more than one
        /// sub-record the type becomes a parent and each sub-record its own child product; with
        /// one, that record fills in the type's own product.
        /// </summary>
        private void readLumType(BinaryReader br, int stIndex)
        {
            int visId = BinaryFileReader.ReadLong(br);
            string typeName = BinaryFileReader.ReadRLEChars(br);
            int color = BinaryFileReader.ReadLong(br);  
            var wattage = BinaryFileReader.ReadSingle(br);
            bool hasPole = ReadBool(BinaryFileReader.ReadLong(br));
            string label = BinaryFileReader.ReadRLEChars(br);
            string catalogNumber = BinaryFileReader.ReadRLEChars(br);
            string description = BinaryFileReader.ReadRLEChars(br);
            var msdFileName = BinaryFileReader.ReadRLEChars(br);
            string manufacturer = BinaryFileReader.ReadRLEChars(br);
            int numLayers = BinaryFileReader.ReadLong(br);

            var drawingColor = ReadColor(color);
            // More than one sub-record makes the type a parent, which also decides whether its key
            // ends in 0 or 1 below.
            var hasChildren = numLayers > 1;
            
            var product = new Product(0, Product.ObjectType.Luminaire, label);
            product.Catalog = catalogNumber;
            product.ShortDescription = description;
            product.Manufacturer = manufacturer;

            LuminaireProperties lup =  product.SetLuminaireProperties();
            lup.VisualID = visId;
            lup.HasPole = hasPole;
            lup.IsParent = hasChildren;

            //save over a duplicate
            var existingProduct = mProject.ProductSchedule.GetAllLuminaires().Where(x => x.Label == label && x.Catalog == catalogNumber && x.ShortDescription == description && x.Manufacturer == manufacturer).FirstOrDefault();

            if (existingProduct == null)
            {
                product = mProject.ProductSchedule.AddNewScheduleItem(product);
            }
            else
            {
                product = existingProduct;
            }

            // The connectivity setup is cleared on imported products: the three feature flags are
            // turned off, every bus power value is set to zero and all wire rules are removed.
            var conn = product.GetProperty<ConnectivityProperties>();
            if (conn != null)
            {
                conn.IsnLight = false;
                conn.IsnLightAir = false;
                conn.IsBatteryPowered = false;

                if (conn.BusPowerRules != null)
                {
                    foreach (var busPowerRule in conn.BusPowerRules.Values)
                    {
                        busPowerRule.Buspower = 0.0;
                    }
                }   
                if(conn.WireConnectionRules != null)
                {
                    conn.WireConnectionRules.Clear();
                }
            }

            // A parent is keyed "stIndex-0" so its sub-types can take "-1" upward; a plain type
            // takes "-1" directly, matching grid entry 1 in readLuminaire. Dictionary.Add throws
            // if the key is already present.
            vslSourceTypeIDtoNewID.Add(GetSourceTypeIdentifierString(stIndex, hasChildren ? 0 : 1), product);

            // Each iteration reads a full sub-record even when most of its fields go unused,
            // keeping the stream in step.
            for (int i = 1; i <= numLayers; i++)
            {
                visId = BinaryFileReader.ReadLong(br);
                string catalogNum2 = BinaryFileReader.ReadRLEChars(br);
                string description2 = BinaryFileReader.ReadRLEChars(br);
                var msdFileName2 = BinaryFileReader.ReadRLEChars(br);
                string manufacturer2 = BinaryFileReader.ReadRLEChars(br);
                var max = BinaryFileReader.ReadSingle(br);
                var min = BinaryFileReader.ReadSingle(br);
                var isSensor = ReadBool(BinaryFileReader.ReadBoolean(br));
                var reserved = BinaryFileReader.ReadRLEChars(br);
                var photoFile = BinaryFileReader.ReadRLEChars(br);
                var LuminaireGUID = BinaryFileReader.ReadRLEChars(br);

                VslShape lumShape = ReadLumShape(br);

                //create a unique name for this product
                string newLumLabel = label + " (" + i.ToString() + ")";

                List<Entity> lumShapeLayerPolylines = new List<Entity>();

                // Shape IDs count up across all parts of this sub-record, including parts dropped
                // below, so the kept IDs can have gaps.
                int id = 1;

                // Hidden shape layers are skipped entirely; all visible parts are drawn in the
                // type's color at weight 1, and the shape layer's own color is not used.
                for (int j = 0; j < lumShape.layers.Count; j++)
                {
                    if (lumShape.layers[j].visible)
                    {
                        //all polylines
                        for (int k = 0; k < lumShape.layers[j].polylines.Count; k++)
                        {

                            Polyline lsLayer = new Polyline(id++, lumShape.layers[j].polylines[k]);
                            lsLayer.Color = drawingColor;
                            lsLayer.Style = new LineStyle(1, LineStyle.openGLStyles.SOLID);
                            // Parts with fewer than two vertices cannot form a line and are
                            // dropped.
                            if (lsLayer.Vertices.Length > 1)
                            {
                                lumShapeLayerPolylines.Add(lsLayer);
                            }
                        }

                        //all polygons = non-filled
                        for (int k = 0; k < lumShape.layers[j].polygons.Count; k++)
                        {

                            Polyline lsLayer = new Polyline(id++, lumShape.layers[j].polygons[k]);
                            lsLayer.Color = drawingColor;
                            lsLayer.Style = new LineStyle(1, LineStyle.openGLStyles.SOLID);
                            lsLayer.Closed = true;
                            if (lsLayer.Vertices.Length > 1)
                            {
                                lumShapeLayerPolylines.Add(lsLayer);
                            }
                        }

                        //all filled polygons
                        for (int k = 0; k < lumShape.layers[j].filledPolygons.Count; k++)
                        {

                            Polyline lsLayer = new Polyline(id++, lumShape.layers[j].filledPolygons[k]);
                            lsLayer.Color = drawingColor;
                            lsLayer.Style = new LineStyle(1, LineStyle.openGLStyles.SOLID);
                            lsLayer.Closed = true;
                            if (lsLayer.Vertices.Length > 1)
                            {
                                lumShapeLayerPolylines.Add(lsLayer);
                            }
                        }
                    }
                }

                //updated product and add
                if (hasChildren)
                {
                    // Sub-products are always added as new schedule items; only the parent goes
                    // through the duplicate check.
                    var subProduct = new Product(0, Product.ObjectType.Luminaire, newLumLabel);
                    subProduct.Catalog = catalogNum2;
                    subProduct.ShortDescription = description2;
                    subProduct.Manufacturer = manufacturer2;

                    lup = subProduct.SetLuminaireProperties();
                    lup.VisualID = visId;
                    lup.VisualProductGUID = LuminaireGUID;
                    lup.HasPole = false;
                    lup.IsVisualSensor = isSensor; 
                    lup.IsParent = false;
                    // Links the child to the parent through the ID of the product that was just
                    // added or reused.
                    lup.ParentProductID = product.ID;
                    lup.PhotoFileBase64 = ReadFileIntoBase64(scratchFolderPath + photoFile);

                    subProduct = mProject.ProductSchedule.AddNewScheduleItem(subProduct);

                    var subConn = subProduct.GetProperty<ConnectivityProperties>();
                    if (subConn != null)
                    {
                        subConn.IsnLight = false;
                        subConn.IsnLightAir = false;
                        subConn.IsBatteryPowered = false;

                        if (subConn.BusPowerRules != null)
                        {
                            foreach (var busPowerRule in subConn.BusPowerRules.Values)
                            {
                                busPowerRule.Buspower = 0.0;
                            }
                        }
                        if (subConn.WireConnectionRules != null)
                        {
                            subConn.WireConnectionRules.Clear();
                        }
                    }

                    subProduct.Model2D = new BlockDefinition(-1, lumShapeLayerPolylines.ToArray());
                    vslSourceTypeIDtoNewID.Add(GetSourceTypeIdentifierString(stIndex, i), subProduct);
                }
                else
                {
                    // Only reached when the type has at most one sub-record, so lup still holds
                    // the parent's properties and this single record is written straight onto the
                    // parent product.
                    lup.PhotoFileBase64 = ReadFileIntoBase64(scratchFolderPath + photoFile);
                    lup.VisualProductGUID = LuminaireGUID;
                    lup.IsVisualSensor = isSensor;

                    product.Model2D = new BlockDefinition(-1, lumShapeLayerPolylines.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns null when the photo file is missing, so a missing photo leaves the property null
        /// instead of failing the import.
        /// </summary>
        private string ReadFileIntoBase64(string fileName)
        {
            if (File.Exists(fileName))
            {
                return Convert.ToBase64String(File.ReadAllBytes(fileName));
            }

            return null;
        }

        /// <summary>
        /// Builds keys such as "3-2" for type 3, sub-index 2; readLumType and readLuminaire must
        /// both use this format for their lookups to match.
        /// </summary>
        private string GetSourceTypeIdentifierString(int stIndex, int i)
        {
            return String.Format("{0}-{1}", stIndex, i);
        }

      

        /// <summary>
        /// A shape is its file name followed by a counted list of shape layers.
        /// </summary>
        private VslShape ReadLumShape(BinaryReader br)
        {
            VslShape retVal = new VslShape();

            retVal.shapeFileName = BinaryFileReader.ReadRLEChars(br);
            retVal.layers = new List<VslShapeLayer>();
            int numLayers = BinaryFileReader.ReadLong(br);
            for (int i = 0; i < numLayers; i++)
            {
                retVal.layers.Add(ReadShapeLayer(br));
            }

            return retVal;

        }

        /// <summary>
        /// Each shape layer holds name, visibility and color, then three counted lists: polylines,
        /// polygons and filled polygons, in that order.
        /// </summary>
        private VslShapeLayer ReadShapeLayer(BinaryReader br)
        {
            VslShapeLayer retVal = new VslShapeLayer();

            retVal.layerName = BinaryFileReader.ReadRLEChars(br);
            retVal.visible = ReadBool(BinaryFileReader.ReadBoolean(br));
            retVal.color = ReadColor(BinaryFileReader.ReadLong(br));

            // read polylines (lines)
            retVal.polylines = new List<Vector3[]>();
            retVal.polygons = new List<Vector3[]>();
            retVal.filledPolygons = new List<Vector3[]>();

            int num = BinaryFileReader.ReadLong(br);
            for (int i = 0; i < num; i++)
            {
                retVal.polylines.Add(BinaryFileReader.readPolylineVerts(br));
            }

            num = BinaryFileReader.ReadLong(br);
            for (int i = 0; i < num; i++)
            {
                retVal.polygons.Add(BinaryFileReader.readPolygonVerts(br));
            }

            num = BinaryFileReader.ReadLong(br);
            for (int i = 0; i < num; i++)
            {
                retVal.filledPolygons.Add(BinaryFileReader.readPolygonVerts(br));
            }

            return retVal;
        }

        /// <summary>
        /// VIZ: 1 = Right, 2 = Center
        /// DEN: 1= Center, 2 = Right
        /// </summary>
        /// <param name="horzJust"></param>
        /// <returns></returns>
        private Text.HAlign ConvertVslHJust(int horzJust)
        {
           // Stored 1 gives Center, 2 gives Right, and any other value, including 0, gives Left.
           switch (horzJust)
            {
                case 1:
                    return Text.HAlign.Center;
                case 2:
                    return Text.HAlign.Right;
                default:
                    return Text.HAlign.Left;
            }
        }

        /// <summary>
        /// VIZ: 1 = bottom, 2 = middle
        /// DEN: 0 = base, 1 = center, 2 = top
        /// </summary>
        /// <param name="vertJust"></param>
        /// <returns></returns>
        private Text.VAlign ConvertVslVJust(int vertJust)
        {
            // Stored 1 gives Top, 2 gives Center, and any other value, including 0, gives Bottom.
            switch (vertJust)
            {
                case 1:
                    return Text.VAlign.Top;
                case 2:
                    return Text.VAlign.Center;
                default:
                    return Text.VAlign.Bottom;
            }
        }

        //
        // BINARY READING
        //
        private struct VslShape
        {
            /// <summary>
            /// Parsed luminaire shape, held only while readLumType turns its parts into a block
            /// definition.
            /// </summary>
            public string shapeFileName;
            public List<VslShapeLayer> layers;
        }

        /// <summary>
        /// One layer of a luminaire shape; the three vertex lists keep the file's distinction
        /// between open lines, outlines and filled areas.
        /// </summary>
        private struct VslShapeLayer
        {
            public string layerName;
            public bool visible;
            public Color color;
            public List<Vector3[]> polylines;
            public List<Vector3[]> polygons;
            public List<Vector3[]> filledPolygons;
        }

        private LineStyle.openGLStyles readLineStyle(BinaryReader br)
        {
            // The stored integer is cast directly to the enum, so the file's codes must share the
            // enum's numeric values.
            return (LineStyle.openGLStyles)BinaryFileReader.ReadLong(br);
        }

        private Color ReadColor(int color)
        {
            // Reads the integer as a Win32 color in 0x00BBGGRR order, so 255 is pure red and
            // 0xFF0000 is pure blue.
            return ColorTranslator.FromWin32(color);
        }

        private bool ReadBool(int value)
        {
            // Any nonzero value is true, so both 1 and -1 read as true.
            return Convert.ToBoolean(value);
        }

        private int ReadVisualLayer(BinaryReader br)
        {
            var value = BinaryFileReader.ReadLong(br);
            // Zero marks the file's root; it becomes the first top-level layer's ID, which Read
            // later maps to the new layer created for it.
            if (value == 0) value = this.mVisualRootLayerID;

            return value;
        }


    }
}
