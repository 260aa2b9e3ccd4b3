/*
 * Holds one design (a layout, print page or symbol group) with its EntityManager and RFManager;
 * the ID setter keeps their ParentDesignerID equal to the design's ID. A new layout or symbol
 * group copies the label height, layers, sensor block scale and room-name flag from the project's
 * first layout. The design lives in a folder named from its kind and ID, under the project data
 * path or an override. That folder holds entities.bin (protobuf entities), design.xml (title,
 * serializer version and print settings) and a resource subfolder for image files. Open reads the
 * binary file and then the XML, and Save writes both. The resource helpers name new files, check
 * path length and delete files that no background image refers to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Print;
using IXRARIX.Common;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.EntityManager;
using System.Data.SqlClient;
using ProtoBuf.Meta;
using IXRARIX.BaseDesigner.RadioFrequency;

namespace IXRARIX.BaseDesigner.Project
{
    public class BaseDesignerData
    {
        /// <summary>
        /// Only Layout, Print and SymbolGroup are distinct values; every other name equals one of
        /// them. A test such as kind == Kind.Layout is therefore also true for Drawing, Elevation
        /// and the rest, and ToString on a value may return any of the names that share it.
        /// </summary>
        public enum Kind { Layout, Print, SymbolGroup,
            // Other names callers use for the members above.
            Normal = Layout, AcuityFixtures = Layout, SpaceDesign = Layout, DRAWING = Layout, Drawing = Layout,
            Space = Layout, Design = Layout, Drawing2D_Wireframe = Layout, LM_DESIGNER = Layout,
            RiserDiagram = Layout, Elevation = Layout,
            PrintPage = Print, OpenGLPrintPage = Print,
            Symbol = SymbolGroup, SYMBOL = SymbolGroup, SymbolGroup_Drawing = SymbolGroup,
            InsideSymbolGroup = SymbolGroup, SymbolGroupInsert = SymbolGroup };
        private int id;

        /// <summary>
        /// With kind null, KindOfDesigner keeps its default value, which equals Layout, but nothing
        /// is copied from the first layout. The kind is set before DataPath is read, because the
        /// folder name depends on it.
        /// </summary>
        public BaseDesignerData(int id, Guid guid, string name, bool createFolder = true, Kind? kind = null)
        {
            
            // The managers do not exist yet, so the ID setter passes nothing on here; EntMgr gets
            // the ID explicitly just below, and RFMgr gets it through its constructor at the end.
            ID = id;
            Guid = guid;
            Name = name;
            
            EntMgr = new IXRARIX.BaseDesigner.EntityManager.EntityManager();
            EntMgr.ParentDesignerID = id;
            
            if (kind != null)
            {
                KindOfDesigner = (Kind)kind;
                if (kind == Kind.Layout || kind == Kind.SymbolGroup)
                {
                    // If the project has no layout designs, or the first one is not a
                    // BaseDesignerData, the new design keeps the EntityManager defaults.
                    BaseDesignerData firstLayout = IXRARIX.Project.Project.Instance.GetLayoutDesignerData().FirstOrDefault() as BaseDesignerData;
                    if (firstLayout != null)
                    {
                        if (firstLayout.EntMgr != null)
                        {
                            EntMgr.ProductLabelHeight = firstLayout.EntMgr.ProductLabelHeight;
                            this.InitializeLayers(firstLayout.EntMgr.Layers);
                            // The copied layers are paired with the project's shared GlobalLayers
                            // rather than with the source design's reference.
                            EntMgr.Layers.GlobalLayers = IXRARIX.Project.Project.Instance.GlobalLayers;

                            if (firstLayout.EntMgr.SensorPatternMgr != null)
                            {
                                EntMgr.SensorPatternMgr.BaseBlkDefScale = firstLayout.EntMgr.SensorPatternMgr.BaseBlkDefScale;
                            }

                            if (firstLayout.EntMgr.RoomLabels != null)
                            {
                                this.EntMgr.RoomLabels.ShowRoomNames = firstLayout.EntMgr.RoomLabels.ShowRoomNames;
                            }

                        }
                    }
                }
            }


            // A failure to create the folder is ignored; any later read or write in that folder
            // fails on its own.
            if(createFolder)
            {
                try
                {
                    FileIO.CreateAndValidateDirectory(DataPath);
                }
                catch 
                { 
                    
                }
            }
          
            RFMgr = new IXRARIX.BaseDesigner.RadioFrequency.RFManager(id);
        }

        /// <summary>
        /// Changing the ID also changes FolderName and DataPath, but it does not move an existing
        /// folder on disk.
        /// </summary>
        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                if (EntMgr != null)
                {
                    EntMgr.ParentDesignerID = id;
                }
                if(RFMgr != null)
                {
                    RFMgr.ParentDesignerID = id;
                }
            }
        }
        public Guid Guid { get; internal set; }
        /// <summary>
        /// Plain concatenation, so the base path must end in a separator. For example, a Layout
        /// with ID 3 resolves to &lt;ProjectDataPath&gt;layout_3\.
        /// </summary>
        public string DataPath
        {
            get
            {
                if (string.IsNullOrEmpty(DataPathOverride))
                {
                    return IXRARIX.Project.Project.Instance.Properties.ProjectDataPath + FolderName;
                }
                else
                {
                    return DataPathOverride + FolderName;
                }
            }
        }
        /// <summary>
        /// When this is non-empty it replaces the project data path as the base of DataPath, and it
        /// needs the same trailing separator.
        /// </summary>
        public string DataPathOverride { get; set; }
        public string Name { get; set; }
        public IXRARIX.BaseDesigner.EntityManager.EntityManager EntMgr { get; set; }
        public IXRARIX.BaseDesigner.RadioFrequency.RFManager RFMgr { get; set; }
        /// <summary>
        /// When this is null, print settings are neither read from nor written to design.xml.
        /// </summary>
        public PrintController PrintController;
        public bool UnlockedPage { get; set; }
        public Kind KindOfDesigner { get; set; }
        public bool IsDirty { get; set; }
        /// <summary>
        /// Print and all of its aliases fall through to the printpage_ prefix. The trailing
        /// backslash lets callers append file names directly.
        /// </summary>
        public string FolderName
        {
            get
            {
                if (KindOfDesigner == Kind.Layout)
                {
                    return "layout_" + this.ID + "\\";
                }
                else if(KindOfDesigner == Kind.SymbolGroup)
                {
                    return "symbolgroup_" + this.ID + "\\";
                }
                return "printpage_" + this.ID + "\\";
            }
        }
        public string KindDescription
        {
            get
            {
                if(KindOfDesigner == Kind.Layout)
                {
                    return "layout";
                }
                else if (KindOfDesigner == Kind.SymbolGroup)
                {
                    return "symbolgroup";
                }
                return "printpage";
            }
        }

        /// <summary>
        /// Deep-copies the source layers so the two designs share no layer objects. It then removes
        /// each top-level layer that is neither a system layer nor has a positive GlobalID, so only
        /// system and global layers carry over.
        /// </summary>
        void InitializeLayers(LayerManager source)
        {
            if(source == null)
            {
                throw new ArgumentNullException("Layer manager should not be null");
            }
            LayerManager layerManager = source.DeepCopy();
            foreach (var l in layerManager.GetAllTopLayers())
            {
                if(!l.IsSystemLayer && l.GlobalID <= 0)
                {
                    layerManager.RemoveLayer(l, true, false);
                }
            }
            EntMgr.Layers.SetLayers(layerManager);
        }

        /// <summary>
        /// Registers the entity metadata on the shared default RuntimeTypeModel with -1, whereas
        /// Save builds a fresh model stamped with CurrentVersion.
        /// </summary>
        public virtual void Open()
        {
            RuntimeTypeModel runtimeTypeModel = RuntimeTypeModel.Default;
            IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(runtimeTypeModel, -1);
            string path = DataPath + "entities.bin";
            // With no entities.bin, the EntityManager made by the constructor stays in place.
            if(System.IO.File.Exists(path))
            {
                try
                {
                    // The loaded manager replaces the whole EntMgr, including settings copied in
                    // the constructor, and its ParentDesignerID is set again to this design. RFMgr
                    // is not reloaded here.
                    EntMgr = ProtobufHelper<IXRARIX.BaseDesigner.EntityManager.EntityManager>.FileToObject(path, runtimeTypeModel); 
                    EntMgr.ParentDesignerID = this.ID;
                    // Each image path is rebased to this design's resource folder, keeping only
                    // the file name. For example, a stored …\old\resource\a.png becomes DataPath +
                    // resource\a.png, so a project copied elsewhere still finds its images.
                    foreach (var image in EntMgr.GetAllType<ImageFrame>())
                    {
                        if(!string.IsNullOrEmpty(image.Filename))
                        {
                          image.Filename = DataPath + "resource\\" + System.IO.Path.GetFileName(image.Filename);
                        }
                        if (!string.IsNullOrEmpty(image.CroppedFilename))
                        {
                            image.CroppedFilename = DataPath + "resource\\" + System.IO.Path.GetFileName(image.CroppedFilename);
                        }
                        if (!string.IsNullOrEmpty(image.SourcePDFFile))
                        {
                            image.SourcePDFFile = DataPath + "resource\\" + System.IO.Path.GetFileName(image.SourcePDFFile);
                        }


                        //verify that the filename length is reasonable and that the image file exists
                        if (System.IO.Path.GetFileName(image.Filename).Length > 20 && File.Exists(image.Filename))
                        {
                            // An existing image file whose name exceeds 20 characters is moved to
                            // a random name such as q3k5b2jd.w1x with the original extension (for
                            // example .png) appended. Only Filename follows the move;
                            // CroppedFilename and SourcePDFFile keep their names.
                            string newFilename = DataPath + "resource\\" + Path.GetRandomFileName() + Path.GetExtension(image.Filename);
                            File.Move(image.Filename, newFilename);
                            image.Filename = newFilename;
                        }


                    }
                }
                catch (Exception ex)
                {
                    // After the message and log, Open still goes on to OpenXML, using whatever
                    // EntMgr holds at the point of failure.
                    IXRARIX.Project.Project.Instance.UI.ShowMessageBox("Error opening file", "Unable to open entities .bin for " + KindOfDesigner.ToString() + " " + this.Name + " id: " + this.ID + Environment.NewLine + "Some information will be missing from this design!", MessageBoxButtons.OK, MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    IXRARIX.Project.Project.Instance.UI.SilentlyLogError("Unable to open design entities .bin " + KindOfDesigner.ToString(), ex, "Open()", "");
                }
            }
            // Runs whether or not entities.bin existed or loaded.
            OpenXML(); 
        }
        /// <summary>
        /// Reads only the print settings from design.xml. It returns true whenever it completes,
        /// whether or not the file exists; errors from XmlDocument.Load are not caught here, unlike
        /// the binary load.
        /// </summary>
        public virtual bool OpenXML()
        {
            string path = DataPath + "design.xml";
            if(System.IO.File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlElement root = doc.SelectSingleNode("/design") as XmlElement;

                if (this.PrintController != null)
                {
                    XmlNode printSettingsNode = XMLHelper.GetChildNode(root, "printsettings");
                    this.PrintController.Settings.FromXMLNode(printSettingsNode);
                    printSettingsNode = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when there is no manager.
        /// </summary>
        public virtual bool HasAutoSaveChanges()
        {
            return EntMgr != null && EntMgr.HasAutoSaveChanges;
        }

        /// <param name="directory">Ensure this is a valid directory!:
        /// ProjectManager.CreateAndValidateDirectory()
        /// Or use existing directory :System.IO.Path.GetDirectoryName(filename)</param>
        public virtual void Save(string directory)
        {
            #region Serialize BIN (protobuf)
            // A new model is built for each save and stamped with CurrentVersion, rather than
            // reusing RuntimeTypeModel.Default as Open does.
            RuntimeTypeModel runtimeTypeModel = RuntimeTypeModel.Create();
            IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(runtimeTypeModel, IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion);
            // The directory is concatenated directly, so it must end with a separator, as DataPath
            // does.
            string path = directory + "entities.bin";
            try
            {
                // A failure here is ignored; SerializeToFile then throws, which leaves
                // HasAutoSaveChanges set.
                System.IO.Directory.CreateDirectory(directory);
            }
            catch { }
            ProtobufHelper<IXRARIX.BaseDesigner.EntityManager.EntityManager>.SerializeToFile(path, EntMgr, runtimeTypeModel);
            #endregion

            #region Serialize design.XML 
            SaveXML(directory);
            #endregion
            // Reached only if the binary write did not throw. SaveXML catches its own errors, so
            // the flag is cleared even when design.xml was not written.
            EntMgr.HasAutoSaveChanges = false;
        }

  
        public virtual void SaveXML(string directory)
        {
            // Every exception while building or writing the XML is caught and discarded, so
            // callers get no signal of a failed write.
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "\t";
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><design></design>");
                XmlElement root = doc.SelectSingleNode("/design") as XmlElement;
                XMLHelper.ToAttribute(root, "title", this.Name, doc);
                XMLHelper.ToAttribute(root, "serializerversion", IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion.ToString(), doc);


                if (this.PrintController != null)
                {
                    root.AppendChild(this.PrintController.Settings.ToXMLNode(doc));
                }

                // Overwrites directory + design.xml; with a null encoding, XmlTextWriter writes
                // UTF-8.
                using (XmlTextWriter writer = new XmlTextWriter(directory + "design.xml", null))
                {
                    writer.Formatting = Formatting.Indented;
                    doc.Save(writer);
                    writer.Close();
                    doc = null;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a file path for new resource files added to project. Consolidates duplicate files
        /// </summary>
        /// <param name="originalFileName">File to add to project</param>
        /// <returns>Path to created resource file even if it is a duplicate file</returns>
        public string CreateResourceFileName(string originalFileName)
        {
            // The resource folder is created on demand. Only the file name of the input is used: a
            // source of D:\scans\plan.png is checked as <DataPath>resource\plan.png. Nothing is
            // copied here; the caller copies the file to the returned path.
            string path = DataPath + @"resource\";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            FileInfo originalFileInfo = new FileInfo(path + System.IO.Path.GetFileName(originalFileName));
            return Path.Combine(path, FileIO.FindAvailableDuplicateFileName(originalFileInfo));
        }


        /// <summary>
        /// Check that filename is really long, which could break the autosave process
        /// </summary>
        /// <param name="originalFileName"></param>
        /// <returns></returns>
        public bool ResourceFileNameTooLong(string originalFileName)
        {
            // Works out the same path as CreateResourceFileName without creating the folder, and
            // flags it when the full path exceeds 255 characters. For example, 256 gives true and
            // 255 gives false.
            string path = DataPath + @"resource\";
            FileInfo originalFileInfo = new FileInfo(path + System.IO.Path.GetFileName(originalFileName));
            string fullPath = Path.Combine(path, FileIO.FindAvailableDuplicateFileName(originalFileInfo));
            return fullPath.Length > 255;
        }

        /// <summary>
        /// Delete unused images in the resource folder
        /// </summary>
        /// <returns>The number of deleted files</returns>
        public int CleanResourceFolder()
        {
            #region Create a collection of file names that should be preserved in resource folder
            // Source PDFs are kept by default when no settings object is loaded.
            bool keepSourcePDFs = true;
            if (IXRARIX.Project.Project.Instance.settings != null)
            {
                keepSourcePDFs = IXRARIX.Project.Project.Instance.settings.User.KeepSourcePDFs;
            }

            string path = DataPath + @"resource\";
            
            // A design without a resource folder deletes nothing and returns 0.
            if(Directory.Exists(path))
            {
                List<string> filenames = new List<string>();
                // Only ImageFrames among the background entities protect a file, so a file
                // referenced only from elsewhere is treated as unused.
                foreach (Entity ent in this.EntMgr.BackgroundEntities)
                {
                    if (ent is ImageFrame)
                    {
                        ImageFrame image = (ImageFrame) ent;
                        FileInfo fileInfo = new FileInfo(image.Filename);

                        // Files are matched by name only, since every kept file is expected
                        // directly in this resource folder.
                        filenames.Add(fileInfo.Name);

                        // With KeepSourcePDFs off, an image's source PDF is not added, so it is
                        // deleted below.
                        if (!string.IsNullOrEmpty(image.SourcePDFFile) && keepSourcePDFs)
                        {
                            FileInfo fileInfo2 = new FileInfo(image.SourcePDFFile);
                            filenames.Add(fileInfo2.Name);
                        }

                        if (!string.IsNullOrEmpty(image.CroppedFilename))
                        {
                            FileInfo fileInfo3 = new FileInfo(image.CroppedFilename);
                            filenames.Add(fileInfo3.Name);
                        }
                    }
                }
                #endregion
                #region Discover files that are not in filenames
                List<string> deleteFilenames = new List<string>();
                DirectoryInfo d = new DirectoryInfo(path);
                // Only files directly in the resource folder are checked; subfolders are left
                // alone.
                foreach (var file in d.GetFiles())
                {
                    if (!filenames.Contains(file.Name))
                    {
                        deleteFilenames.Add(file.FullName);
                    }
                }
                #endregion
                #region Delete files from drive
                // Starts from the candidate count and subtracts one for each delete that throws.
                // For example, 5 candidates with 1 locked file return 4.
                int numFilesDeleted = deleteFilenames.Count;

                foreach (string filename in deleteFilenames)
                {
                    try
                    {
                        FileIO.DeleteFile(filename);
                    }
                    catch
                    {
                        numFilesDeleted--;
                    }

                }
                #endregion 

                return numFilesDeleted;
            }
            return 0;


        }

        /// <summary>
        /// Does nothing at this level; derived designers may override it.
        /// </summary>
        public virtual void ApplyProjectSettings(bool overrideExisting, bool overrideSheetName)
        { 
        
        }

        public virtual void ActivateForExport()
        {
            // Blocks and attributes are refreshed first, so the sensor patterns are rebuilt from
            // the up-to-date EntMgr.Products.
            EntMgr.RefreshProductBlocks();
            EntMgr.RefreshNonProductBlocks();
            this.EntMgr.SyncAttributesOnRefreshFlag(true);
            this.EntMgr.SensorPatternMgr.UpdatePatterns(EntMgr.Products, false);
        }
    }

 
}
