// Import DWG/DXF via the RealDWG converter.
// Reads layers, arcs, circles, polylines and text into the designer.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;


namespace IXRARIX.CADImportExport
{
    public class RealDWGImport
    {
        //  subscribe to this for progress ...
        public event BaseCADController.ProgressHandler Progress;

        // import a DWG/GEOM using the RealDWG converter; used by designers
        // -- Converts the DWG/DXF with RealDWGConverterSD.exe
        // -- Puts the entity data into the designer

        // The input data is cited in paper feet.  We desire data in editor units.

        // This is defined once RealDWGImportFile is called.
        private string Filename;

        // Incoming Entities.
        private EntityManager entMgr;

        //  final overall scale factor.
        private double ScaleFactor;

        //  assume the object has a custom base point.
        private Vector3 BasePoint;

        //  to import layers to an existing layer.  -1 for a new layer.
        private int ImportLayerOverrideID;

        // List of imported layers
        private List<Layer> importedLayers;

        // List of imported entities.
        private List<Entity> importEnts;

        //  parent designer to keep track of all this
        protected IXRARIX.BaseDesigner.BaseDesigner designer;

        // Should we read Line Weights?
        private bool ReadLineWeights = false;

        // A list of colors by index number.
        private Dictionary<int, Color> AutoCADColor = new Dictionary<int, Color>();

        // A list of Layer Group names. Use a list of dictionary keys to keep
        // track of changes to specific layers.
        private Dictionary<int, string> LayerGroupNames = new Dictionary<int, string>();

        // Generate a list of layer indices based on layer names
        private Dictionary<string, int> LayerNames = new Dictionary<string, int>();

        // Generate a list of layer colors
        private Dictionary<int, Color> LayerColors = new Dictionary<int, Color>();

        // Lists are filled wit the entities taken from the Geometry File
        private List<ArcStruct> ArcList = new List<ArcStruct>();
        private List<CircleStruct> CircleList = new List<CircleStruct>();
        private List<DBTextStruct> DBTextList = new List<DBTextStruct>();
        private List<DBTextStruct> DBMTextList = new List<DBTextStruct>();
        private List<FaceStruct> FaceList = new List<FaceStruct>();
        private List<Polyline3DStruct> Polyline3DList = new List<Polyline3DStruct>();
        private List<LayerStruct> LayerList = new List<LayerStruct>();
        private List<LayerStruct> LayerGroupList = new List<LayerStruct>();

        // 
        public static string FindFileName()
        {
            // All users install.
            string str = ConverterExe.Location;
            if (!String.IsNullOrWhiteSpace(str) && File.Exists(str))
            {
                return str;
            }

            //  Current Visual Controls - 2018 a.k.a. 2019
            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
                @"\Acuity Brands\Visual Controls\" +
                ConverterExe.VersionFolderName +
                @"\RealDWG\RealDWGConverterSD.exe";

            if (File.Exists(str))
            {
                return str;
            }

            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) +
                @"\Acuity Brands\Visual Controls\" +
                ConverterExe.VersionFolderName +
                @"\RealDWG\RealDWGConverterSD.exe";

            if (File.Exists(str))
            {
                return str;
            }

            //  Current Visual Controls - 2018 (r1.13) a.k.a. 2019
            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
                @"\Acuity Brands\Visual Controls\RealDWG\RealDWGConverterSD.exe";

            if (File.Exists(str))
            {
                return str;
            }

            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) +
                @"\Acuity Brands\Visual Controls\RealDWG\RealDWGConverterSD.exe";

            if (File.Exists(str))
            {
                return str;
            }

            // Visual Controls 2017
            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
                @"\Acuity Brands\Visual Controls 2017\" +
                ConverterExe.VersionFolderName +
                @"\RealDWG\RealDWGConverterSD.exe";

            if (File.Exists(str))
            {
                return str;
            }

            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) +
                @"\Acuity Brands\Visual Controls 2017\" +
                ConverterExe.VersionFolderName +
                @"\RealDWG\RealDWGConverterSD.exe";


            if (File.Exists(str))
            {
                return str;
            }

            // Visual Controls 2017
            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
                @"\Acuity Brands\Visual Controls 2017\RealDWG\RealDWGConverterSD.exe";

            if (File.Exists(str))
            {
                return str;
            }

            str =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) +
                @"\Acuity Brands\Visual Controls 2017\RealDWG\RealDWGConverterSD.exe";

            if (File.Exists(str))
            {
                return str;
            }

            // Converter not found.
            return null;
        }


        //  the workhorse.  Called by UI - get all the entities for a file and return the lot.
        // Yeah BaseDesigner!
        //  must be Geometry mode before call
        public List<Entity> RealDWGImportFile
            (string cadFilename,
             EntityManager entityManager,
             IXRARIX.BaseDesigner.BaseDesigner hostDesigner,
             bool flagExplodeMTexts = true,
             bool deleteGEOMAfterImport = true,
             int importLayerOverrideID = -1)
        {
            // this is needed fo0r setting status messages to the interface if desired.
            designer = hostDesigner;

            ImportLayerOverrideID = importLayerOverrideID;

            UpdateStatus
                (String.Format
                    ("Reading {0}...",
                     Path.GetFileNameWithoutExtension(cadFilename)));

            if (null != Progress)
            {
                Progress(0.01);
            }

            // define the TEMP directory name
            var sTempDir = IXRARIX.Project.Project.Instance.Properties.ProjectTempPath;

            // A random name keeps separate imports from writing to the same .GEOM file.
            var fileTemp = Path.GetRandomFileName();

            //  NOTE: Extension is ALWAYS .GEOM
            sTempDir = sTempDir + @"RealDWG_" + fileTemp + ".GEOM";

            // is there an old files running around?
            if (File.Exists(sTempDir))
            {
                // yes - axe it.
                File.Delete(sTempDir);
            }

            var startInfo = new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = FindFileName()
            };

            // the command line gets the name of the input file,
            // the output directory.
            startInfo.Arguments = "-import \"" + cadFilename + "\" \"" + sTempDir + "\"";
            if (flagExplodeMTexts)
            {
                startInfo.Arguments += " -explode";
            }

            // import, flag deletion of GEOM file after readin is done.
            // and the .GEOM extension is assumed.

            //  progress goes to the UI - apparently.
            if (null != Progress)
            {
                Progress(-1.0);
            }

            //  Check to see if the file isn't locked.
            var numTries = 0;
            var maxTries = 10;
            var fInfo = new FileInfo(cadFilename);
            // The drawing is polled up to 10 times at 100 ms each, about one second in total. If
            // it is still locked, null is returned before the converter runs.
            while (FileIO.IsFileLocked(fInfo) && numTries < maxTries)
            {
                // wait 1/10 second
                System.Threading.Thread.Sleep(100);

                // count the tries
                numTries++;
            }

            // if we have exceeded the maximum number of tries, exit.
            if (numTries == maxTries)
            {
                return null;
            }


            // run the converter to create the GEOM file.
            try
            {
                // The converter runs to completion on this thread. Any failure to start it is
                // swallowed, and the missing .GEOM then gives an empty result.
                using (var exeProcess = Process.Start(startInfo))
                {
                    exeProcess.WaitForExit();
                }
            }
            catch
            {
                //
            }

            UpdateStatus
                (String.Format
                    ("Loading {0}...",
                     Path.GetFileNameWithoutExtension(cadFilename)));

            if (null != Progress)
            {
                Progress(0.33);
            }

            //  layout units, or page units for the print page.
            var iUnits = IXRARIX.Project.Project.Instance.Units.LayoutUnits;
            // The print page works in page units, while all other designers use layout units.
            if (null != hostDesigner && hostDesigner.DesignerName == "printpage")
            {
                iUnits = IXRARIX.Project.Project.Instance.Units.PageUnits;
            }

            // The override given to this method is forwarded.
            return RealDWGImportBinFile(sTempDir, entityManager, deleteGEOMAfterImport, importLayerOverrideID, iUnits);
        }


        //  this works with binary files - DWG and DXF.
        public List<Entity> RealDWGImportBinFile
            (string geomFilename,
             EntityManager entityManager,
             bool deleteGEOMAfterImport = true,
             int importLayerOverrideID = -1,
             Units.Length units = Units.Length.Feet)
        {
            Filename = geomFilename;

            entMgr = entityManager;

            // default for the moment.
            ScaleFactor = 1.0;

            // assume 0,0,0, default
            BasePoint = new Vector3(0.0, 0.0, 0.0);

            ImportLayerOverrideID = importLayerOverrideID;

            importedLayers = new List<Layer>();
            importEnts = new List<Entity>();

            // Important to check for saving things.

            try
            {
                // If the .GEOM is missing, or reading it fails, the method returns whatever
                // entities have been collected so far, which may be an empty list.
                if (File.Exists(Filename))
                {
                    using (var binReader = new BinaryReader(File.Open(Filename, FileMode.Open)))
                    {
                        // fill the autocad color array
                        CreateAutoCADColors();

                        // read the binary file.
                        ReadGeometryFile(binReader, Filename, units);

                        // create the entities
                        CreateEntities();
                    }

                    //  we are done in all cases.
                    if (deleteGEOMAfterImport)
                    {
                        // The file is deleted only after the reader is disposed, since the open
                        // stream would block the delete.
                        File.Delete(Filename);
                    }
                }
            }
            catch
            {
                //
            }

            return importEnts;
        }


        //  REAL DWG IMPORT uses this call - has no UI so no progress or messages.
        //     Can be called outside designer as scratchDirectory is defined.
        // returns an EntityManager
        // assume xScaleFactor = InsUnits<->papaerfeet
        public EntityManager RealDWGImportFile
            (string cadFilename,
             string scratchDirectory,
             double xScaleFactor,
             Units.Length desiredUnits,
             bool flagExplodeMTexts = true,
             bool deleteGEOMAfterImport = true,
             int importLayerOverrideID = -1)
        {
            var returnEM = new EntityManager();

            // --> 
            var sTempDir = scratchDirectory + Path.GetRandomFileName() + ".GEOM";

            ImportLayerOverrideID = importLayerOverrideID;

            // is there an old files running around?
            if (File.Exists(sTempDir))
            {
                // yes - axe it.
                File.Delete(sTempDir);
            }

            var startInfo = new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = FindFileName()
            };

            // the command line gets the name of the input file,
            // (hacked) the output directory.
            startInfo.Arguments = "-import \"" + cadFilename + "\" \"" + sTempDir + "\"";

            // exploded blocks
            if (flagExplodeMTexts)
            {
                startInfo.Arguments += " -explode";
            }

            // write the new GEOM files out ... need the file to not be locked


            //  Check to see if the file isn't locked.
            var numTries = 0;
            var maxTries = 5;
            var fInfo = new FileInfo(cadFilename);
            // Here the file is polled only 5 times, and the converter runs even if the file is
            // still locked.
            while (FileIO.IsFileLocked(fInfo) && numTries < maxTries)
            {
                // wait 1/10 second
                System.Threading.Thread.Sleep(100);

                // count the tries
                numTries++;
            }

            // import, flag deletion of GEOM file after readin is done.
            // and the .GEOM extension is assumed.

            // reverse order.
            try
            {
                using (var exeProcess = Process.Start(startInfo))
                {
                    exeProcess.WaitForExit();
                }
            }
            catch
            {
                //
            }

            // this scrambles/unscrambles the geom file mess
            return
                RealDWGImportBinFile
                    (sTempDir, xScaleFactor,
                     desiredUnits, fInfo, deleteGEOMAfterImport, importLayerOverrideID);
        }


        //  this works with binary files - DWG and DXF.
        // REALDWG Import uses this call - NO entity manager!
        public EntityManager RealDWGImportBinFile
            (string geomFilename,
             double xScaleFactor,
             Units.Length desiredUnits,
             FileInfo finfo,
             bool deleteGEOMAfterImport = true,
             int importLayerOverrideID = -1)
        {
            Filename = geomFilename;

            // new EM so as not to disturb the current Parent EM
            entMgr = new EntityManager();

            // the caller's scale factor.
            ScaleFactor = xScaleFactor;

            // assume 0,0,0, default
            BasePoint = new Vector3(0.0, 0.0, 0.0);

            ImportLayerOverrideID = importLayerOverrideID;

            importedLayers = new List<Layer>();
            importEnts = new List<Entity>();

            // Important to check for saving things.

            try
            {
                if (File.Exists(Filename))
                {
                    //  Check to see if the file isn't locked.
                    int numTries = 0;
                    int maxTries = 5;
                    finfo = new FileInfo(Filename);
                    while (FileIO.IsFileLocked(finfo) && numTries < maxTries)
                    {
                        // wait 1/10 second
                        System.Threading.Thread.Sleep(100);

                        // count the retries
                        numTries++;
                    }


                    using (var binReader = new BinaryReader(File.Open(Filename, FileMode.Open)))
                    {
                        // fill the autocad color array
                        CreateAutoCADColors();

                        // read the binary file.
                        ReadGeometryFile(binReader, Filename, desiredUnits);

                        // create the entities
                        CreateEntities();
                    }

                    //  we are done in all cases.
                    if (deleteGEOMAfterImport)
                    {
                        File.Delete(Filename);
                    }
                }
            }
            catch
            {
                //
            }

            return entMgr;
        }


        public void UpdateStatus(string message)
        {
            if (null != designer)
            {
                designer.UI.RaiseUpdateUIStatus1(message);
            }
        }


        //   overload!
        // Read a binary file and reconstitute the entities.
        private void ReadGeometryFile
            (BinaryReader binReader, string GeomFile,
             Units.Length units)
        {
            // One importer reads every drawing of the run (the CAD controller keeps it), so the
            // lists of the last drawing are emptied first.
            LayerGroupNames.Clear();
            LayerNames.Clear();
            LayerColors.Clear();
            LayerList.Clear();
            LayerGroupList.Clear();
            ArcList.Clear();
            CircleList.Clear();
            FaceList.Clear();
            Polyline3DList.Clear();
            DBTextList.Clear();
            DBMTextList.Clear();

            // Get the filename
            var fn = BinaryFileReader.ReadRLEChars(binReader);
            fn = Path.GetFileName(fn);

            // Get the LUnits and InsUnits
            var lunits = (enumLUnits)BinaryFileReader.ReadLong(binReader);
            var insUnits = (enumInsUnits)BinaryFileReader.ReadLong(binReader);

            // do the scaling
            if (insUnits == enumInsUnits.kUnitsUndefined && lunits == enumLUnits.Architectural)
            {
                // Units.ConvertTo(1.0, from, to) gives the size of one source unit expressed in
                // the target units.
                ScaleFactor = Units.ConvertTo(1.0, Units.Length.Inches, units);
            }
            else if (insUnits == enumInsUnits.kUnitsInches)
            {
                ScaleFactor = Units.ConvertTo(1.0, Units.Length.Inches, units);
            }
            else if (insUnits == enumInsUnits.kUnitsFeet)
            {
                ScaleFactor = Units.ConvertTo(1.0, Units.Length.Feet, units);
            }
            else if (insUnits == enumInsUnits.kUnitsMeters)
            {
                ScaleFactor = Units.ConvertTo(1.0, Units.Length.Meters, units);
            }
            else if (insUnits == enumInsUnits.kUnitsCentimeters)
            {
                ScaleFactor = Units.ConvertTo(1.0, Units.Length.Centimeters, units);
            }
            else if (insUnits == enumInsUnits.kUnitsMillimeters)
            {
                ScaleFactor = Units.ConvertTo(1.0, Units.Length.Millimeters, units);
            }

            // The total number of entities.  Currently only used for
            // progress indication.
            var totalEnts = BinaryFileReader.ReadLong(binReader);

            //
            // I expect one layer of objects to be open
            // -- counted in nents
            //

            // Count the number of ents to convert for the UpdateStatus(int, int)
            int nEnts = 0;

            //  READ IN EVERYTHING.
            //
            //  Layers
            //
            var layer = new LayerStruct();
            // this is a litle weird, but temporary storage
            var uiCount = BinaryFileReader.ReadLong(binReader);
            for (var index = 0; index < uiCount; index++)
            {
                // Layers must be read before any entities, and AppendLayers must run before the
                // arc loop. ReadEntProperties resolves each layer name through LayerNames, which
                // AppendLayers fills.
                layer = ReadLayer(binReader);

                // This is a hack.
                if (null == layer.LayerGroupName)
                {
                    layer.LayerGroupName = fn;
                }

                LayerList.Add(layer);

                //  is there a list of like group layers?
                var nameMatched = false;
                // One group entry is kept for each distinct group name. The first layer seen for a
                // name is what stands for the whole group.
                foreach (var LayerGroupName in LayerGroupNames)
                {
                    if (LayerGroupName.Value == layer.LayerGroupName)
                    {
                        nameMatched = true;
                    }
                }
                if (nameMatched == false)
                {
                    LayerGroupList.Add(layer);
                    // The key is the layer's position in the file, not a group count. This works
                    // because each index is added only once.
                    LayerGroupNames.Add(index, layer.LayerGroupName);
                }

                // ++ nEnts count
                nEnts++;
            }
            UpdateStatus(nEnts, totalEnts);


            // Move the list to the EM's Layer structure
            AppendLayers();


            //
            //  ARcs
            //
            var arcItem = new ArcStruct();
            {
                // this is a litle weird, but temporary storage
                uiCount = BinaryFileReader.ReadLong(binReader);
                for (var index = 0; index < uiCount; index++)
                {
                    arcItem = ReadArc(binReader);

                    // add it to the list.
                    ArcList.Add(arcItem);

                    // ++ nEnts count
                    nEnts++;
                }
            }
            UpdateStatus(nEnts, totalEnts);


            //
            // Circles
            //
            var circleItem = new CircleStruct();
            {
                // this is a litle weird, but temporary storage
                uiCount = BinaryFileReader.ReadLong(binReader);
                for (var index = 0; index < uiCount; index++)
                {
                    circleItem = ReadCircle(binReader);

                    CircleList.Add(circleItem);

                    // ++ nEnts count
                    nEnts++;
                }
            }
            UpdateStatus(nEnts, totalEnts);


            //
            // Faces - same struct as polylines
            //
            var polyItem = new Polyline3DStruct();

            //
            // Polylines 3D
            //
            {
                // get the total number of polylines
                uiCount = BinaryFileReader.ReadLong(binReader);

                // go get 'em
                for (var index = 0; index < uiCount; index++)
                {
                    polyItem = ReadFace(binReader);

                    Polyline3DList.Add(polyItem);

                    // ++ Count
                    nEnts++;
                }
            }

            UpdateStatus(nEnts, totalEnts);


            //
            // Polylines 2d and 3d
            //
            {
                // this is a litle weird, but temporary storage
                uiCount = BinaryFileReader.ReadLong(binReader);
                for (var index = 0; index < uiCount; index++)
                {
                    polyItem = ReadPolyline(binReader);

                    Polyline3DList.Add(polyItem);

                    // ++ Count
                    nEnts++;
                }
            }
            UpdateStatus(nEnts, totalEnts);


            //
            // Text - Tricky
            //
            var dbItem = new DBTextStruct();
            {
                // this is a litle weird, but temporary storage
                uiCount = BinaryFileReader.ReadLong(binReader);
                for (var index = 0; index < uiCount; index++)
                {
                    dbItem = ReadDBText(binReader);

                    DBTextList.Add(dbItem);

                    // ++ Count
                    nEnts++;
                }
            }
            UpdateStatus(nEnts, totalEnts);


            // Now read the MTExts

            // this is a litle weird, but temporary storage
            {
                // this is a litle weird, but temporary storage
                uiCount = BinaryFileReader.ReadLong(binReader);
                for (var index = 0; index < uiCount; index++)
                {
                    // MTexts use the same reader as text, but with the extra width field.
                    var item = ReadDBText(binReader, true);

                    DBMTextList.Add(item);

                    // ++ Count
                    nEnts++;
                }
            }
            UpdateStatus(nEnts, totalEnts);

            //
            //  That's all she wrote!
            //
        }


        private void UpdateStatus(int converted, int total)
        {
            if (total > 0)
            {
                // For example, 50 entities read out of 200 gives 0.25.
                var pct = (double)converted / (double)total;
                if (null != Progress)
                {
                    Progress(pct);
                }
            }
        }


        /// <summary>
        /// An RGB colour is stored as four bytes in the order blue, green, red, alpha. Every other
        /// mode stores a single long, an index, instead.
        /// </summary>
        private EntColorProperties ReadEntColorProperties(BinaryReader br)
        {
            var colprop = new EntColorProperties();
            colprop.ColorMode = (enumColorMode)BinaryFileReader.ReadLong(br);

            if (colprop.ColorMode == enumColorMode.byRGB)
            {
                colprop.Blue = BinaryFileReader.ReadByte(br);
                colprop.Green = BinaryFileReader.ReadByte(br);
                colprop.Red = BinaryFileReader.ReadByte(br);
                colprop.Alpha = BinaryFileReader.ReadByte(br);
            }
            else
            {
                colprop.TrueColor = BinaryFileReader.ReadLong(br);
            }

            return colprop;
        }


        private EntProperties ReadEntProperties(BinaryReader br)
        {
            var entProps = new EntProperties();
            entProps.BlockName = BinaryFileReader.ReadRLEChars(br);
            entProps.Layer = BinaryFileReader.ReadRLEChars(br);

            // ObjectID as an int - due to non-sequential ordering!
            BinaryFileReader.ReadLong(br);

            entProps.Linetype = BinaryFileReader.ReadRLEChars(br);

            // round the line weight to the nearest integer
            entProps.LineWeight = ReadThickness(BinaryFileReader.ReadLong(br));
            entProps.Visible = BinaryFileReader.ReadLong(br);

            // if need be, use the incoming layer id
            if (ImportLayerOverrideID >= 0)
            {
                entProps.LayerID = ImportLayerOverrideID;
            }
            else if (LayerNames.ContainsKey(entProps.Layer))
            {
                entProps.LayerID = LayerNames[entProps.Layer];
            }

            return entProps;
        }


        private ArcStruct ReadArc(BinaryReader br)
        {
            //  returned item.
            var item = new ArcStruct
            {
                EntColor = ReadEntColorProperties(br),
                EntProperties = ReadEntProperties(br),
                Center = BinaryFileReader.Read3DFromDouble(br),
                EndAngle = BinaryFileReader.ReadDouble(br),
                Normal = BinaryFileReader.Read3DFromDouble(br),
                Radius = BinaryFileReader.ReadDouble(br),
                StartAngle = BinaryFileReader.ReadDouble(br),
                Thickness = BinaryFileReader.ReadDouble(br)
            };

            //
            return item;
        }


        private CircleStruct ReadCircle(BinaryReader br)
        {
            //  returned item.
            var item = new CircleStruct
            {
                EntColor = ReadEntColorProperties(br),
                EntProperties = ReadEntProperties(br),
                Center = BinaryFileReader.Read3DFromDouble(br),
                Normal = BinaryFileReader.Read3DFromDouble(br),
                Radius = BinaryFileReader.ReadDouble(br),
                Thickness = BinaryFileReader.ReadDouble(br)
            };

            //
            return item;
        }


        /// <summary>
        /// MText records carry one extra double, the width, at the end. Plain text records have no
        /// width and get 0.0.
        /// </summary>
        private DBTextStruct ReadDBText(BinaryReader br, bool isMText = false)
        {
            //  to be returned.
            var item = new DBTextStruct();

            //  this is all rectilinear in nature.
            item.EntColor = ReadEntColorProperties(br);
            item.EntProperties = ReadEntProperties(br);
            item.AlignmentPoint = BinaryFileReader.Read3DFromDouble(br);
            item.Height = BinaryFileReader.ReadDouble(br);
            item.HorizontalMode = BinaryFileReader.ReadLong(br);
            item.IsDefaultAlignment = BinaryFileReader.ReadLong(br);
            item.IsMirrorX = BinaryFileReader.ReadLong(br);
            item.IsMirrorY = BinaryFileReader.ReadLong(br);
            item.Justify = BinaryFileReader.ReadLong(br);
            item.Normal = BinaryFileReader.Read3DFromDouble(br);
            item.Oblique = BinaryFileReader.ReadDouble(br);
            item.Position = BinaryFileReader.Read3DFromDouble(br);
            item.Rotation = BinaryFileReader.ReadDouble(br);

            item.TextString = BinaryFileReader.ReadRLEChars(br);

            item.VerticalMode = BinaryFileReader.ReadLong(br);
            item.WidthFactor = BinaryFileReader.ReadDouble(br);

            //
            if (isMText)
            {
                item.Width = BinaryFileReader.ReadDouble(br);
            }
            else
            {
                item.Width = 0.0;
            }

            //
            return item;
        }


        //
        // Actually Polyline3Ds
        //
        private Polyline3DStruct ReadFace(BinaryReader br)
        {
            // Returned item
            var item = new Polyline3DStruct();

            // it's all 2D practically speaking.
            item.EntColor = ReadEntColorProperties(br);
            item.EntProperties = ReadEntProperties(br);

            // count the vertices
            item.NumberVertices = BinaryFileReader.ReadLong(br);

            // reallocate depending on the size of the array.
            item.Vertex = new Vector3[item.NumberVertices];

            // Assume that extra vertices are PolyFace-ish and just snarf 'em
            // read the 3D points
            for (var index = 0; index < item.NumberVertices; index++)
            {
                item.Vertex[index] = BinaryFileReader.Read3DFromDouble(br);
                // Each face vertex is followed by one long, which is read and discarded to keep
                // the stream aligned.
                BinaryFileReader.ReadLong(br);
            }

            // set the unused items explicitly.
            item.Closed = (-1);
            item.PolyType = 0;
            item.Thickness = 0.0;

            //
            return item;
        }


        private LayerStruct ReadLayer(BinaryReader br)
        {
            //  returned item.
            var item = new LayerStruct
            {
                LayerName = BinaryFileReader.ReadRLEChars(br),
                LayerID = BinaryFileReader.ReadLong(br),
                EntColor = ReadEntColorProperties(br),
                IsEditable = BinaryFileReader.ReadLong(br),
                IsVisible = BinaryFileReader.ReadLong(br)
            };

            //
            return item;
        }


        private Polyline3DStruct ReadPolyline(BinaryReader br)
        {
            // Returned item
            var item = new Polyline3DStruct();


            item.EntColor = ReadEntColorProperties(br);
            item.EntProperties = ReadEntProperties(br);

            // The field order here must match the converter's write order exactly. Reading one
            // field out of order would shift every value that follows it.
            item.Closed = BinaryFileReader.ReadLong(br);
            item.Normal = BinaryFileReader.Read3DFromDouble(br);
            item.PolyType = BinaryFileReader.ReadLong(br);
            item.Thickness = BinaryFileReader.ReadDouble(br);

            // count the vertices first
            item.NumberVertices = BinaryFileReader.ReadLong(br);

            // reallocate the items to conform to the array
            item.Vertex = new Vector3[item.NumberVertices];

            // read the 3D points
            for (var index = 0; index < item.NumberVertices; index++)
            {
                item.Vertex[index] = BinaryFileReader.Read3DFromDouble(br);
            }

            //
            return item;
        }


        /// <summary>
        /// Turns a stored line weight into an integer line-style width. While ReadLineWeights is
        /// false, and for any value at or below zero, every entity gets weight 1.
        /// </summary>
        private int ReadThickness(double val)
        {
            // 0.01 curDWG-Unit is 1/100th of an inch.
            if (ReadLineWeights && (0.0 < val))
            {
                // The stored weight is divided by 211 and multiplied by 10, then rounded half away
                // from zero; for example a stored 100 gives 100 / 211 * 10 = 4.74, which becomes
                // 5. Any result at or below zero is returned as 1, so the weight is never less
                // than one.
                var actVal = Math.Round((val / 211.0) * 10.0, MidpointRounding.AwayFromZero);

                if (actVal <= 0)
                {
                    // Hairline
                    return 1;
                }

                return (int)actVal;
            }

            //
            return 1;
        }


        // create all the entities for the view
        public void CreateEntities()
        {
            // Add in all the entities corresponding to the lists
            // tease apart the entities & stuff the correct ones into their
            // respective lists

            // create all the entity types ...
            CreateArcs();
            CreateCircles();
            CreatePolylines();

            // Text & MText
            CreateText(DBTextList);
            CreateText(DBMTextList, true);
        }


        private void CreateArcs()
        {
            // this is a temp color
            var thisColor = Color.Black;
            var center = new Vector3();

            // iterate through all the center of the line, arc, circle entities
            foreach (var item in ArcList)
            {
                thisColor = GetEntityColor(item.EntColor, item.EntProperties.LayerID, true);

                // we're reversing the structure.
                center.X = item.Center.X;
                center.Y = item.Center.Y;
                center.Z = item.Center.Z;

                // Same math ... just trade degrees for radians.
                var startAngle = VisualMath.RadianToDegree(item.StartAngle);
                var endAngle = VisualMath.RadianToDegree(item.EndAngle);

                // Only arcs whose normal is exactly +Z are kept. Arcs with a tilted or flipped
                // plane are dropped, because their angles would not map onto the XY plane.
                if (item.Normal.Z == 1.0)
                {
                    var entArc =
                        entMgr.CreateArc
                            (center, item.Radius, startAngle, endAngle,
                             thisColor, new LineStyle(item.EntProperties.LineWeight),
                             item.EntProperties.LayerID);

                    // Order of operations - we MUST explicity call the scale operator.
                    entArc.Scale(BasePoint, ScaleFactor, ScaleFactor);
                    entArc.Visible = item.EntProperties.Visible != 0;

                    // add it to the imports.
                    importEnts.Add(entArc);
                }
            }
        }


        private void CreateCircles()
        {
            // this is a temp color
            var thisColor = Color.Black;
            var center = new Vector3();

            // iterate through all the circle objects
            foreach (var item in CircleList)
            {
                thisColor = GetEntityColor(item.EntColor, item.EntProperties.LayerID, true);

                // we're reversing the structure.
                center.X = item.Center.X;
                center.Y = item.Center.Y;
                center.Z = item.Center.Z;

                //
                var entArc =
                    entMgr.CreateArc
                        (center, item.Radius, 0.0, 360.0,
                         thisColor, new LineStyle(item.EntProperties.LineWeight),
                         item.EntProperties.LayerID);

                // Order of operations - we MUST explicity call the scale operator.
                entArc.Scale(BasePoint, ScaleFactor, ScaleFactor);
                entArc.Visible = item.EntProperties.Visible != 0;

                // add it to the imports.
                importEnts.Add(entArc);
            }
        }


        //  Point entities - those with two points - are filtered
        //   out (or could be treated as a line);
        private void CreatePolylines()
        {
            // this is a temp color
            var thisColor = Color.Black;

            //  Treat Faces and 3D Polylines as the same.
            foreach (var item in Polyline3DList)
            {
                thisColor = GetEntityColor(item.EntColor, item.EntProperties.LayerID, true);

                // we're reversing the structure.
                var verts = new Vector3[item.NumberVertices];
                for (var index = 0; index < item.NumberVertices; index++)
                {
                    verts[index] = item.Vertex[index];
                }

                // Filter out PointPolylines
                if (item.NumberVertices == 2 &&
                    item.Vertex[0].Equals(item.Vertex[1]))
                {
                    continue;
                }

                // closed or not?
                if (item.Closed != 0)
                {
                    //
                    var entPolyline =
                        entMgr.CreateLine
                            (verts, thisColor,
                             new LineStyle(item.EntProperties.LineWeight),
                             item.EntProperties.LayerID);

                    // Order of operations - we MUST explicity call the scale operator.
                    entPolyline.Scale(BasePoint, ScaleFactor, ScaleFactor);
                    entPolyline.Visible = item.EntProperties.Visible != 0;

                    // add it to the imports.
                    importEnts.Add(entPolyline);

                    // Closed is set after the entity has been scaled and added to the list.
                    entPolyline.Closed = true;
                }
                else
                {
                    //
                    var entPolyline =
                        entMgr.CreateLine
                            (verts, thisColor,
                             new LineStyle(item.EntProperties.LineWeight),
                             item.EntProperties.LayerID);

                    // Order of operations - we MUST explicity call the scale operator.
                    entPolyline.Scale(BasePoint, ScaleFactor, ScaleFactor);
                    entPolyline.Visible = item.EntProperties.Visible != 0;

                    // add it to the imports.
                    importEnts.Add(entPolyline);
                }
            }
        }


        //
        // In vector font world interpret this list as a set of Entity Vectors
        //
        private void CreateText(List<DBTextStruct> cadEnts, bool isMtext = false)
        {
            // this is a temp color
            var thisColor = Color.Black;

            // iterate through the list of backedup text entities
            foreach (var text in cadEnts)
            {
                thisColor = GetEntityColor(text.EntColor, text.EntProperties.LayerID, true);

                var txt = text.TextString;

                // A leading "%%U" control code is removed from the displayed text. The blank check
                // below still looks at the raw string.
                if (txt.StartsWith("%%U"))
                {
                    txt = txt.Substring(3, txt.Length - 3);
                }

                var fontPoints = (float)text.Height;

                // Text with zero or negative height is skipped completely.
                if (0.0 < fontPoints)
                {
                    // Now we have to align the text.
                    var horAlign = Text.HAlign.Left;
                    var vertAlign = Text.VAlign.Top;

                    Vector3 loc;
                    if (isMtext)
                    {
                        GetMTextAlignment(text, out horAlign, out vertAlign, out loc);
                    }
                    else
                    {
                        GetDTextAlignment(text, out horAlign, out vertAlign, out loc);
                        // Single-line text is nudged after its anchor point is chosen. Multi-line
                        // text keeps its position as read.
                        loc = loc + TextAlignmentTweak(text.Height, text.Justify, text.Rotation);
                    }

                    // the downside for the moment
                    if (!string.IsNullOrWhiteSpace(text.TextString))
                    {
                        var entText
                            = entMgr.CreateText
                                (loc, txt, thisColor, fontPoints,
                                 horAlign, vertAlign, text.EntProperties.LayerID);

                        // Only MText with a positive width gets a wrap width, and that width is
                        // scaled along with the entity.
                        if (isMtext && 0.0 < text.Width)
                        {
                            entText.Width = text.Width;
                        }

                        // rotated text
                        if (text.Rotation != 0.0)
                        {
                            entText.Orientation = VisualMath.RadianToDegree(text.Rotation);
                        }

                        // Order of operations - we MUST explicity call the scale operator.
                        entText.Scale(BasePoint, ScaleFactor, ScaleFactor);
                        entText.Visible = text.EntProperties.Visible != 0;

                        // add it to the imports.
                        importEnts.Add(entText);
                    }
                }
            }
        }


        //  This tweaks text to try to align it where we click it down in the importer...
        private Vector3 TextAlignmentTweak(double height, int justify, double rotation)
        {
            // The default nudge is a third of the text height downward; for example height 3.0
            // gives -1.0. Each later test overwrites the value, so the last test that matches
            // decides it. Justify 13 first matches the 6/13/7 test but ends at 0.0 because the
            // final test also matches it.
            var yOffset = -height / 3.0;

            if (justify == 6 || justify == 13 || justify == 7)
            {
                yOffset = height / 6.0;
            }

            // Covers justify 4 and 9 through 11. It does not cover 8 or 12.
            if (justify == 4 || (8 < justify && justify < 12))
            {
                yOffset = -height / 12.0;
            }

            if (justify == 14)
            {
                yOffset = -height / 24.0;
            }

            if (justify == 8)
            {
                yOffset = height / 4.0;
            }

            if (justify == 13)
            {
                yOffset = 0.0;
            }


            // Moves the offset at right angles to the text direction, so it follows rotated text.
            // At rotation 0 the result is (0, yOffset, 0). At a rotation of pi/2 it is (-yOffset,
            // 0, 0).
            var perp = new Vector3(-yOffset * Math.Sin(rotation), yOffset * Math.Cos(rotation), 0.0);
            return perp;
        }


        private void GetMTextAlignment
            (DBTextStruct dtext, out Text.HAlign h,
             out Text.VAlign v, out Vector3 location)
        {
            location = dtext.Position;
            // This maps multi-line attachment codes 1 to 9, which run row by row from top to
            // bottom and from left to right across each row. Any other code falls back to top
            // left.
            switch (dtext.Justify)
            {
                // left/top
                case 1:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Top;
                    break;

                // Top/Center
                case 2:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Top;
                    break;

                // Top/Right
                case 3:
                    h = Text.HAlign.Right;
                    v = Text.VAlign.Top;
                    break;

                // Middle/Left
                case 4:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Center;
                    break;

                // ctr/ctr
                case 5:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Center;
                    break;

                // CtrRigt
                case 6:
                    h = Text.HAlign.Right;
                    v = Text.VAlign.Center;
                    break;

                // Bottom/Left
                case 7:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Bottom;
                    break;

                case 8:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Bottom;
                    break;

                case 9:
                    h = Text.HAlign.Right;
                    v = Text.VAlign.Bottom;
                    break;

                default:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Top;
                    break;
            }
        }


        private void GetDTextAlignment
            (DBTextStruct dtext, out Text.HAlign h,
             out Text.VAlign v, out Vector3 location)
        {
            location = dtext.Position;
            // This maps single-line justify codes. Codes 0, 5 and 12 anchor at Position, and the
            // other listed codes anchor at AlignmentPoint. Any code not listed falls back to
            // bottom left at Position.
            switch (dtext.Justify)
            {
                // Left
                case 0:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Bottom;
                    break;

                // Center
                case 1:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Bottom;
                    location = dtext.AlignmentPoint;
                    break;

                // Right
                case 2:
                    h = Text.HAlign.Right;
                    v = Text.VAlign.Bottom;
                    location = dtext.AlignmentPoint;
                    break;

                // Middle
                case 4:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Center;
                    location = dtext.AlignmentPoint;
                    break;

                // Fit
                case 5:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Bottom;
                    break;

                // Top/Left
                case 6:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Top;
                    location = dtext.AlignmentPoint;
                    break;

                case 7:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Top;
                    location = dtext.AlignmentPoint;
                    break;

                case 8:
                    h = Text.HAlign.Right;
                    v = Text.VAlign.Top;
                    location = dtext.AlignmentPoint;
                    break;

                case 9:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Center;
                    location = dtext.AlignmentPoint;
                    break;

                case 10:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Center;
                    location = dtext.AlignmentPoint;
                    break;

                case 11:
                    h = Text.HAlign.Right;
                    v = Text.VAlign.Center;
                    location = dtext.AlignmentPoint;
                    break;

                case 12:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Bottom;
                    break;

                case 13:
                    h = Text.HAlign.Center;
                    v = Text.VAlign.Bottom;
                    location = dtext.AlignmentPoint;
                    break;


                case 14:
                    h = Text.HAlign.Right;
                    v = Text.VAlign.Bottom;
                    location = dtext.AlignmentPoint;
                    break;

                default:
                    h = Text.HAlign.Left;
                    v = Text.VAlign.Bottom;
                    break;
            }
        }


        //
        // This is a multi-step process
        //
        private void AppendLayers()
        {
            // can't duplicate the layers
            if (ImportLayerOverrideID >= 0)
            {
                return;
            }

            //             
            var index = 0;

            // for each layer in the layer file, create and stuff in the imported layer group
            for (var count = 0; count < LayerGroupList.Count; count++)
            {
                //  the Id is important because the layers will be examined later.
                index = index++;

                // Make the layer - color Black until thaw.
                var lidColor = Color.Black;
                var lidType = Layer.ColorModes.ByEntity;
                var lidMode = Layer.Modes.Editable;
                var lid = new Layer
                    (index, LayerGroupList[count].LayerGroupName, lidColor, lidType, lidMode);

                importedLayers.Add(lid);

                // discover and save the children layers in the layer file
                for (var layerCount = 0; layerCount < LayerList.Count; layerCount++)
                {
                    // Both layers are Schrödinger's layers!
                    if (LayerGroupList[count].LayerGroupName == LayerList[layerCount].LayerGroupName)
                    {
                        // make the layer - if I'm going to hardwire this let me really do it...
                        var colortype = Layer.ColorModes.ByEntity;
                        var itemColor = GetLayerColor(LayerList[layerCount].EntColor, true);

                        // frozeness
                        var mode = LayerState(LayerList[layerCount]);
                        var fooLayer
                            = new Layer
                                (index, LayerList[layerCount].LayerName, itemColor,
                                 colortype, mode);

                        // Important to first fullname the new layers
                        fooLayer.FullName = LayerList[layerCount].FullLayerName;

                        // add it to the layer group and record the actual color
                        lid.AddChildFromDeserialization(fooLayer);
                    }
                }

                //  the group layer starts frozen and locked.
                lid.Mode = Layer.Modes.Hidden | Layer.Modes.Locked;
            }


            // Now make/update the layer
            foreach (var lay in importedLayers)
            {
                // if the parent exists, the layer will return the pointer anyway.
                // A design's drawing goes in with its other backgrounds, under the PDF/Image group.

                var geomLayer = entMgr.Layers.AddLayer(lay.Name, lay.Color, lay.ColorMode, lay.Mode, entMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.PDFGroup));

                // now make that group's children mine ...
                if (lay.HasChildren)
                {
                    foreach (var child in lay.GetChildren)
                    {
                        var newChild
                            = entMgr.Layers.AddLayer
                                (child.Name, child.Color, child.ColorMode, child.Mode, geomLayer);

                        // so we can translate names to IDs.
                        LayerNames[child.FullName] = newChild.ID;
                        LayerColors[newChild.ID] = child.Color;
                    }
                }
            }
        }


        //  over-ride color with ... layer color or ID color?
        // throw out the AutoCAD white color thing
        private Color GetLayerColor(EntColorProperties entColor, bool ignoreSpecialWhite = false)
        {
            // Temporary color
            var thisColor = Color.Black;

            // convert the autocad color to a color
            if (entColor.ColorMode == enumColorMode.byRGB)
            {
                // by RGB
                thisColor = Color.FromArgb(entColor.Alpha, entColor.Red, entColor.Green, entColor.Blue);
            }
            else
            {
                // by ACI index
                var truecolor = entColor.TrueColor;

                // white is a special color - ignore it if needful, and it isn't a layer color.
                if (!ignoreSpecialWhite && truecolor == 7)
                {
                    thisColor = Color.Black;
                }
                else
                {
                    // The index must lie between 0 and 255, or the dictionary lookup throws. That
                    // exception would end up in the caller's catch.
                    thisColor = AutoCADColor[truecolor];
                }
            }

            return thisColor;
        }


        //  over-ride color with ... layer color or ID color?
        // throw out the AutoCAD white color thing
        private Color GetEntityColor(EntColorProperties entColor, int layerID, bool ignoreSpecialWhite = false)
        {
            // Temporary color
            var thisColor = Color.Black;

            // convert the autocad color to a color
            if (entColor.ColorMode == enumColorMode.byRGB)
            {
                // by RGB
                thisColor = Color.FromArgb(entColor.Alpha, entColor.Red, entColor.Green, entColor.Blue);
            }
            //  by layer
            else if (enumColorMode.byLayer == entColor.ColorMode
                     && LayerColors.ContainsKey(layerID))
            {
                // layer colors override specific object colors?
                thisColor = LayerColors[layerID];
            }
            else
            {
                // by ACI index
                var truecolor = entColor.TrueColor;

                // white is a special color - ignore it if needful, and it isn't a layer color.
                if (!ignoreSpecialWhite && truecolor == 7)
                {
                    thisColor = Color.Black;
                }
                else if (truecolor > 255)
                {
                    thisColor = Color.Black;
                }
                else
                {
                    thisColor = AutoCADColor[truecolor];
                }
            }

            return thisColor;
        }


        private Layer.Modes LayerState(LayerStruct xLayer)
        {

            // Invisibility is checked first, so a layer that is both hidden and not editable
            // becomes Hidden, not Locked.
            if (xLayer.IsVisible == 0)
            {
                return Layer.Modes.Hidden;
            }

            if (xLayer.IsEditable == 0)
            {
                return Layer.Modes.Locked;
            }

            return Layer.Modes.Editable;
        }


        private int LayerColor(LayerStruct xLayer)
        {
            return 1;
        }


        // These are the AutoCAD Colors that are used - this must be filled before
        // attempting to convert the colors
        private void CreateAutoCADColors()
        {
            if (AutoCADColor.Count == 0)
            {
                AutoCADColor.Add(0, Color.FromArgb(0, 0, 0));
                AutoCADColor.Add(1, Color.FromArgb(255, 0, 0));
                AutoCADColor.Add(2, Color.FromArgb(255, 255, 0));
                AutoCADColor.Add(3, Color.FromArgb(0, 255, 0));
                AutoCADColor.Add(4, Color.FromArgb(0, 255, 255));
                AutoCADColor.Add(5, Color.FromArgb(0, 0, 255));
                AutoCADColor.Add(6, Color.FromArgb(255, 0, 255));
                AutoCADColor.Add(7, Color.FromArgb(0, 0, 0));
                AutoCADColor.Add(8, Color.FromArgb(65, 65, 65));
                AutoCADColor.Add(9, Color.FromArgb(128, 128, 128));
                AutoCADColor.Add(10, Color.FromArgb(255, 0, 0));
                AutoCADColor.Add(11, Color.FromArgb(255, 170, 170));
                AutoCADColor.Add(12, Color.FromArgb(189, 0, 0));
                AutoCADColor.Add(13, Color.FromArgb(189, 126, 126));
                AutoCADColor.Add(14, Color.FromArgb(129, 0, 0));
                AutoCADColor.Add(15, Color.FromArgb(129, 86, 86));
                AutoCADColor.Add(16, Color.FromArgb(104, 0, 0));
                AutoCADColor.Add(17, Color.FromArgb(104, 69, 69));
                AutoCADColor.Add(18, Color.FromArgb(79, 0, 0));
                AutoCADColor.Add(19, Color.FromArgb(79, 53, 53));
                AutoCADColor.Add(20, Color.FromArgb(255, 63, 0));
                AutoCADColor.Add(21, Color.FromArgb(255, 191, 170));
                AutoCADColor.Add(22, Color.FromArgb(189, 46, 0));
                AutoCADColor.Add(23, Color.FromArgb(189, 141, 126));
                AutoCADColor.Add(24, Color.FromArgb(129, 31, 0));
                AutoCADColor.Add(25, Color.FromArgb(129, 96, 86));
                AutoCADColor.Add(26, Color.FromArgb(104, 25, 0));
                AutoCADColor.Add(27, Color.FromArgb(104, 78, 69));
                AutoCADColor.Add(28, Color.FromArgb(79, 19, 0));
                AutoCADColor.Add(29, Color.FromArgb(79, 59, 53));
                AutoCADColor.Add(30, Color.FromArgb(255, 127, 0));
                AutoCADColor.Add(31, Color.FromArgb(255, 212, 170));
                AutoCADColor.Add(32, Color.FromArgb(189, 94, 0));
                AutoCADColor.Add(33, Color.FromArgb(189, 157, 126));
                AutoCADColor.Add(34, Color.FromArgb(129, 64, 0));
                AutoCADColor.Add(35, Color.FromArgb(129, 107, 86));
                AutoCADColor.Add(36, Color.FromArgb(104, 52, 0));
                AutoCADColor.Add(37, Color.FromArgb(104, 86, 69));
                AutoCADColor.Add(38, Color.FromArgb(79, 39, 0));
                AutoCADColor.Add(39, Color.FromArgb(79, 66, 53));
                AutoCADColor.Add(40, Color.FromArgb(255, 191, 0));
                AutoCADColor.Add(41, Color.FromArgb(255, 234, 170));
                AutoCADColor.Add(42, Color.FromArgb(189, 141, 0));
                AutoCADColor.Add(43, Color.FromArgb(189, 173, 126));
                AutoCADColor.Add(44, Color.FromArgb(129, 96, 0));
                AutoCADColor.Add(45, Color.FromArgb(129, 118, 86));
                AutoCADColor.Add(46, Color.FromArgb(104, 78, 0));
                AutoCADColor.Add(47, Color.FromArgb(104, 95, 69));
                AutoCADColor.Add(48, Color.FromArgb(79, 59, 0));
                AutoCADColor.Add(49, Color.FromArgb(79, 73, 53));
                AutoCADColor.Add(50, Color.FromArgb(255, 255, 0));
                AutoCADColor.Add(51, Color.FromArgb(255, 255, 170));
                AutoCADColor.Add(52, Color.FromArgb(189, 189, 0));
                AutoCADColor.Add(53, Color.FromArgb(189, 189, 126));
                AutoCADColor.Add(54, Color.FromArgb(129, 129, 0));
                AutoCADColor.Add(55, Color.FromArgb(129, 129, 86));
                AutoCADColor.Add(56, Color.FromArgb(104, 104, 0));
                AutoCADColor.Add(57, Color.FromArgb(104, 104, 69));
                AutoCADColor.Add(58, Color.FromArgb(79, 79, 0));
                AutoCADColor.Add(59, Color.FromArgb(79, 79, 53));
                AutoCADColor.Add(60, Color.FromArgb(191, 255, 0));
                AutoCADColor.Add(61, Color.FromArgb(234, 255, 170));
                AutoCADColor.Add(62, Color.FromArgb(141, 189, 0));
                AutoCADColor.Add(63, Color.FromArgb(173, 189, 126));
                AutoCADColor.Add(64, Color.FromArgb(96, 129, 0));
                AutoCADColor.Add(65, Color.FromArgb(118, 129, 86));
                AutoCADColor.Add(66, Color.FromArgb(78, 104, 0));
                AutoCADColor.Add(67, Color.FromArgb(95, 104, 69));
                AutoCADColor.Add(68, Color.FromArgb(59, 79, 0));
                AutoCADColor.Add(69, Color.FromArgb(73, 79, 53));
                AutoCADColor.Add(70, Color.FromArgb(127, 255, 0));
                AutoCADColor.Add(71, Color.FromArgb(212, 255, 170));
                AutoCADColor.Add(72, Color.FromArgb(94, 189, 0));
                AutoCADColor.Add(73, Color.FromArgb(157, 189, 126));
                AutoCADColor.Add(74, Color.FromArgb(64, 129, 0));
                AutoCADColor.Add(75, Color.FromArgb(107, 129, 86));
                AutoCADColor.Add(76, Color.FromArgb(52, 104, 0));
                AutoCADColor.Add(77, Color.FromArgb(86, 104, 69));
                AutoCADColor.Add(78, Color.FromArgb(39, 79, 0));
                AutoCADColor.Add(79, Color.FromArgb(66, 79, 53));
                AutoCADColor.Add(80, Color.FromArgb(63, 255, 0));
                AutoCADColor.Add(81, Color.FromArgb(191, 255, 170));
                AutoCADColor.Add(82, Color.FromArgb(46, 189, 0));
                AutoCADColor.Add(83, Color.FromArgb(141, 189, 126));
                AutoCADColor.Add(84, Color.FromArgb(31, 129, 0));
                AutoCADColor.Add(85, Color.FromArgb(96, 129, 86));
                AutoCADColor.Add(86, Color.FromArgb(25, 104, 0));
                AutoCADColor.Add(87, Color.FromArgb(78, 104, 69));
                AutoCADColor.Add(88, Color.FromArgb(19, 79, 0));
                AutoCADColor.Add(89, Color.FromArgb(59, 79, 53));
                AutoCADColor.Add(90, Color.FromArgb(0, 255, 0));
                AutoCADColor.Add(91, Color.FromArgb(170, 255, 170));
                AutoCADColor.Add(92, Color.FromArgb(0, 189, 0));
                AutoCADColor.Add(93, Color.FromArgb(126, 189, 126));
                AutoCADColor.Add(94, Color.FromArgb(0, 129, 0));
                AutoCADColor.Add(95, Color.FromArgb(86, 129, 86));
                AutoCADColor.Add(96, Color.FromArgb(0, 104, 0));
                AutoCADColor.Add(97, Color.FromArgb(69, 104, 69));
                AutoCADColor.Add(98, Color.FromArgb(0, 79, 0));
                AutoCADColor.Add(99, Color.FromArgb(53, 79, 53));
                AutoCADColor.Add(100, Color.FromArgb(0, 255, 63));
                AutoCADColor.Add(101, Color.FromArgb(170, 255, 191));
                AutoCADColor.Add(102, Color.FromArgb(0, 189, 46));
                AutoCADColor.Add(103, Color.FromArgb(126, 189, 141));
                AutoCADColor.Add(104, Color.FromArgb(0, 129, 31));
                AutoCADColor.Add(105, Color.FromArgb(86, 129, 96));
                AutoCADColor.Add(106, Color.FromArgb(0, 104, 25));
                AutoCADColor.Add(107, Color.FromArgb(69, 104, 78));
                AutoCADColor.Add(108, Color.FromArgb(0, 79, 19));
                AutoCADColor.Add(109, Color.FromArgb(53, 79, 59));
                AutoCADColor.Add(110, Color.FromArgb(0, 255, 127));
                AutoCADColor.Add(111, Color.FromArgb(170, 255, 212));
                AutoCADColor.Add(112, Color.FromArgb(0, 189, 94));
                AutoCADColor.Add(113, Color.FromArgb(126, 189, 157));
                AutoCADColor.Add(114, Color.FromArgb(0, 129, 64));
                AutoCADColor.Add(115, Color.FromArgb(86, 129, 107));
                AutoCADColor.Add(116, Color.FromArgb(0, 104, 52));
                AutoCADColor.Add(117, Color.FromArgb(69, 104, 86));
                AutoCADColor.Add(118, Color.FromArgb(0, 79, 39));
                AutoCADColor.Add(119, Color.FromArgb(53, 79, 66));
                AutoCADColor.Add(120, Color.FromArgb(0, 255, 191));
                AutoCADColor.Add(121, Color.FromArgb(170, 255, 234));
                AutoCADColor.Add(122, Color.FromArgb(0, 189, 141));
                AutoCADColor.Add(123, Color.FromArgb(126, 189, 173));
                AutoCADColor.Add(124, Color.FromArgb(0, 129, 96));
                AutoCADColor.Add(125, Color.FromArgb(86, 129, 118));
                AutoCADColor.Add(126, Color.FromArgb(0, 104, 78));
                AutoCADColor.Add(127, Color.FromArgb(69, 104, 95));
                AutoCADColor.Add(128, Color.FromArgb(0, 79, 59));
                AutoCADColor.Add(129, Color.FromArgb(53, 79, 73));
                AutoCADColor.Add(130, Color.FromArgb(0, 255, 255));
                AutoCADColor.Add(131, Color.FromArgb(170, 255, 255));
                AutoCADColor.Add(132, Color.FromArgb(0, 189, 189));
                AutoCADColor.Add(133, Color.FromArgb(126, 189, 189));
                AutoCADColor.Add(134, Color.FromArgb(0, 129, 129));
                AutoCADColor.Add(135, Color.FromArgb(86, 129, 129));
                AutoCADColor.Add(136, Color.FromArgb(0, 104, 104));
                AutoCADColor.Add(137, Color.FromArgb(69, 104, 104));
                AutoCADColor.Add(138, Color.FromArgb(0, 79, 79));
                AutoCADColor.Add(139, Color.FromArgb(53, 79, 79));
                AutoCADColor.Add(140, Color.FromArgb(0, 191, 255));
                AutoCADColor.Add(141, Color.FromArgb(170, 234, 255));
                AutoCADColor.Add(142, Color.FromArgb(0, 141, 189));
                AutoCADColor.Add(143, Color.FromArgb(126, 173, 189));
                AutoCADColor.Add(144, Color.FromArgb(0, 96, 129));
                AutoCADColor.Add(145, Color.FromArgb(86, 118, 129));
                AutoCADColor.Add(146, Color.FromArgb(0, 78, 104));
                AutoCADColor.Add(147, Color.FromArgb(69, 95, 104));
                AutoCADColor.Add(148, Color.FromArgb(0, 59, 79));
                AutoCADColor.Add(149, Color.FromArgb(53, 73, 79));
                AutoCADColor.Add(150, Color.FromArgb(0, 127, 255));
                AutoCADColor.Add(151, Color.FromArgb(170, 212, 255));
                AutoCADColor.Add(152, Color.FromArgb(0, 94, 189));
                AutoCADColor.Add(153, Color.FromArgb(126, 157, 189));
                AutoCADColor.Add(154, Color.FromArgb(0, 64, 129));
                AutoCADColor.Add(155, Color.FromArgb(86, 107, 129));
                AutoCADColor.Add(156, Color.FromArgb(0, 52, 104));
                AutoCADColor.Add(157, Color.FromArgb(69, 86, 104));
                AutoCADColor.Add(158, Color.FromArgb(0, 39, 79));
                AutoCADColor.Add(159, Color.FromArgb(53, 66, 79));
                AutoCADColor.Add(160, Color.FromArgb(0, 63, 255));
                AutoCADColor.Add(161, Color.FromArgb(170, 191, 255));
                AutoCADColor.Add(162, Color.FromArgb(0, 46, 189));
                AutoCADColor.Add(163, Color.FromArgb(126, 141, 189));
                AutoCADColor.Add(164, Color.FromArgb(0, 31, 129));
                AutoCADColor.Add(165, Color.FromArgb(86, 96, 129));
                AutoCADColor.Add(166, Color.FromArgb(0, 25, 104));
                AutoCADColor.Add(167, Color.FromArgb(69, 78, 104));
                AutoCADColor.Add(168, Color.FromArgb(0, 19, 79));
                AutoCADColor.Add(169, Color.FromArgb(53, 59, 79));
                AutoCADColor.Add(170, Color.FromArgb(0, 0, 255));
                AutoCADColor.Add(171, Color.FromArgb(170, 170, 255));
                AutoCADColor.Add(172, Color.FromArgb(0, 0, 189));
                AutoCADColor.Add(173, Color.FromArgb(126, 126, 189));
                AutoCADColor.Add(174, Color.FromArgb(0, 0, 129));
                AutoCADColor.Add(175, Color.FromArgb(86, 86, 129));
                AutoCADColor.Add(176, Color.FromArgb(0, 0, 104));
                AutoCADColor.Add(177, Color.FromArgb(69, 69, 104));
                AutoCADColor.Add(178, Color.FromArgb(0, 0, 79));
                AutoCADColor.Add(179, Color.FromArgb(53, 53, 79));
                AutoCADColor.Add(180, Color.FromArgb(63, 0, 255));
                AutoCADColor.Add(181, Color.FromArgb(191, 170, 255));
                AutoCADColor.Add(182, Color.FromArgb(46, 0, 189));
                AutoCADColor.Add(183, Color.FromArgb(141, 126, 189));
                AutoCADColor.Add(184, Color.FromArgb(31, 0, 129));
                AutoCADColor.Add(185, Color.FromArgb(96, 86, 129));
                AutoCADColor.Add(186, Color.FromArgb(25, 0, 104));
                AutoCADColor.Add(187, Color.FromArgb(78, 69, 104));
                AutoCADColor.Add(188, Color.FromArgb(19, 0, 79));
                AutoCADColor.Add(189, Color.FromArgb(59, 53, 79));
                AutoCADColor.Add(190, Color.FromArgb(127, 0, 255));
                AutoCADColor.Add(191, Color.FromArgb(212, 170, 255));
                AutoCADColor.Add(192, Color.FromArgb(94, 0, 189));
                AutoCADColor.Add(193, Color.FromArgb(157, 126, 189));
                AutoCADColor.Add(194, Color.FromArgb(64, 0, 129));
                AutoCADColor.Add(195, Color.FromArgb(107, 86, 129));
                AutoCADColor.Add(196, Color.FromArgb(52, 0, 104));
                AutoCADColor.Add(197, Color.FromArgb(86, 69, 104));
                AutoCADColor.Add(198, Color.FromArgb(39, 0, 79));
                AutoCADColor.Add(199, Color.FromArgb(66, 53, 79));
                AutoCADColor.Add(200, Color.FromArgb(191, 0, 255));
                AutoCADColor.Add(201, Color.FromArgb(234, 170, 255));
                AutoCADColor.Add(202, Color.FromArgb(141, 0, 189));
                AutoCADColor.Add(203, Color.FromArgb(173, 126, 189));
                AutoCADColor.Add(204, Color.FromArgb(96, 0, 129));
                AutoCADColor.Add(205, Color.FromArgb(118, 86, 129));
                AutoCADColor.Add(206, Color.FromArgb(78, 0, 104));
                AutoCADColor.Add(207, Color.FromArgb(95, 69, 104));
                AutoCADColor.Add(208, Color.FromArgb(59, 0, 79));
                AutoCADColor.Add(209, Color.FromArgb(73, 53, 79));
                AutoCADColor.Add(210, Color.FromArgb(255, 0, 255));
                AutoCADColor.Add(211, Color.FromArgb(255, 170, 255));
                AutoCADColor.Add(212, Color.FromArgb(189, 0, 189));
                AutoCADColor.Add(213, Color.FromArgb(189, 126, 189));
                AutoCADColor.Add(214, Color.FromArgb(129, 0, 129));
                AutoCADColor.Add(215, Color.FromArgb(129, 86, 129));
                AutoCADColor.Add(216, Color.FromArgb(104, 0, 104));
                AutoCADColor.Add(217, Color.FromArgb(104, 69, 104));
                AutoCADColor.Add(218, Color.FromArgb(79, 0, 79));
                AutoCADColor.Add(219, Color.FromArgb(79, 53, 79));
                AutoCADColor.Add(220, Color.FromArgb(255, 0, 191));
                AutoCADColor.Add(221, Color.FromArgb(255, 170, 234));
                AutoCADColor.Add(222, Color.FromArgb(189, 0, 141));
                AutoCADColor.Add(223, Color.FromArgb(189, 126, 173));
                AutoCADColor.Add(224, Color.FromArgb(129, 0, 96));
                AutoCADColor.Add(225, Color.FromArgb(129, 86, 118));
                AutoCADColor.Add(226, Color.FromArgb(104, 0, 78));
                AutoCADColor.Add(227, Color.FromArgb(104, 69, 95));
                AutoCADColor.Add(228, Color.FromArgb(79, 0, 59));
                AutoCADColor.Add(229, Color.FromArgb(79, 53, 73));
                AutoCADColor.Add(230, Color.FromArgb(255, 0, 127));
                AutoCADColor.Add(231, Color.FromArgb(255, 170, 212));
                AutoCADColor.Add(232, Color.FromArgb(189, 0, 94));
                AutoCADColor.Add(233, Color.FromArgb(189, 126, 157));
                AutoCADColor.Add(234, Color.FromArgb(129, 0, 64));
                AutoCADColor.Add(235, Color.FromArgb(129, 86, 107));
                AutoCADColor.Add(236, Color.FromArgb(104, 0, 52));
                AutoCADColor.Add(237, Color.FromArgb(104, 69, 86));
                AutoCADColor.Add(238, Color.FromArgb(79, 0, 39));
                AutoCADColor.Add(239, Color.FromArgb(79, 53, 66));
                AutoCADColor.Add(240, Color.FromArgb(255, 0, 63));
                AutoCADColor.Add(241, Color.FromArgb(255, 170, 191));
                AutoCADColor.Add(242, Color.FromArgb(189, 0, 46));
                AutoCADColor.Add(243, Color.FromArgb(189, 126, 141));
                AutoCADColor.Add(244, Color.FromArgb(129, 0, 31));
                AutoCADColor.Add(245, Color.FromArgb(129, 86, 96));
                AutoCADColor.Add(246, Color.FromArgb(104, 0, 25));
                AutoCADColor.Add(247, Color.FromArgb(104, 69, 78));
                AutoCADColor.Add(248, Color.FromArgb(79, 0, 19));
                AutoCADColor.Add(249, Color.FromArgb(79, 53, 59));
                AutoCADColor.Add(250, Color.FromArgb(51, 51, 51));
                AutoCADColor.Add(251, Color.FromArgb(80, 80, 80));
                AutoCADColor.Add(252, Color.FromArgb(105, 105, 105));
                AutoCADColor.Add(253, Color.FromArgb(130, 130, 130));
                AutoCADColor.Add(254, Color.FromArgb(190, 190, 190));
                AutoCADColor.Add(255, Color.FromArgb(255, 255, 255));
            }
        }
    }
}
