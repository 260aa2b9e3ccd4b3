/*
 * Holds the one open project's shared state (designs, designer data, schedules, layer trees and
 * the various managers) behind a lazily created singleton, and writes and reads that state as
 * separate files in a scratch directory. SaveProject builds one protobuf type model at current
 * versions and writes or deletes each manager's file. OpenProject and the separate Open* loaders
 * rebuild a model per load and fall back to a fresh manager, reported through UI.HandleError, when
 * a file is missing or unreadable. Each Design lists designer-data IDs that key the DesignerData
 * dictionary, and the Get*DesignerData queries walk that pairing to pick layout, symbol-group or
 * print drawings. FixCorruptedLayers checks the global layer tree and every drawing's local tree
 * against a freshly built reference tree, remaps layer IDs and moves orphaned entities. Several
 * members read state through Project.Instance or the static instance rather than this, so they
 * assume this object is the current singleton.
 */
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXRARIX.Common;
using IXRARIX.SharedData.SOO2;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.ProjectDeltaCache;
using IXRARIX.BaseDesigner.Audits;
using IXRARIX.BaseDesigner.KeyNoteManager;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Typicals;
using ProtoBuf.Meta;

namespace IXRARIX.Project
{
    /// <summary>
    /// The parameterless constructor has no access modifier and so is private; the only way to get
    /// an object is the static Instance property, which CreateProject and DestroyProject swap out.
    /// </summary>
    [global::System.Serializable]
    public class Project
    {
        #region Members

        /// <summary>
        /// The designer in use; after a layer repair FixCorruptedLayers refreshes its layers panel
        /// when the designer, panel, entity manager and layers all exist.
        /// </summary>
        public IXRARIX.BaseDesigner.BaseDesigner    ActiveDesigner;
        public IXRARIX.BaseDesigner.BaseDesigner    PreviousDesigner;
        /// <summary>
        /// Receives every load error through HandleError; OpenProject, OpenSOOManager,
        /// OpenCorrectionsManager and OpenGlobalLayers call it without a null check, so it must be
        /// assigned (CreateProject does so) before any of them runs.
        /// </summary>
        public AppUIController		            UI;
        /// <summary>
        /// DestroyProject clears this before dropping the singleton, so the form is no longer
        /// reachable from the discarded project.
        /// </summary>
        public Form					            MDIForm                 { get; set; }
        public int                              CurrentVersion          = 1;
        /// <summary>
        /// Set by RemoveDesign and RegisterNewDesignerData, and cleared together with every
        /// drawing's own flag by ClearIsDirtyFlags.
        /// </summary>
        public bool                             IsDirty                 { get; set; }

        public Dictionary<string, System.IntPtr>
                                    Cursors		                        = new Dictionary<string, System.IntPtr>();

        public BaseDesignerData                 PreviousDesignerData;
        public IXRARIX.BaseDesigner.Commands.BaseCommand PreviousDesignerCommand;
        public TextBoundsLookup                 TextBoundsHelper        = new TextBoundsLookup();
        public bool				                KillOpenGLThread;
        public bool                             isClosing;
        public PartialXMLExportManager          PartialXMLManager       = new PartialXMLExportManager();
        /// <summary>
        /// Must be assigned before ResetProjectIDs, CreateNewCloudID or OpenProject run;
        /// OpenProject reads its Versioning entries for the type model and its
        /// CommonApplicationPath for the spell-check word lists.
        /// </summary>
        public ProjectProperties                Properties;
        public RFPropertiesManager              RFProperties            = new RFPropertiesManager();
        /// <summary>
        /// FixCorruptedLayers builds one revision layer and one correction layer for each item in
        /// History.Revisions, so History must be set before it runs.
        /// </summary>
        public RevisionHistory                  History;
        /// <summary>
        /// Created by the constructor with null arguments, so settings.User may be null; the
        /// culture getters guard for that, but SaveProject, OpenProject and FixCorruptedLayers read
        /// settings.User directly.
        /// </summary>
        public ApplicationSettings              settings;
        public ActivityTimer                    ActiveTime              = new ActivityTimer();
        public R2Manager                        RiserManager            = new R2Manager();
        public Units                            Units;
        public BaseCADController                CADController;
        public BaseDisplayController            DisplayController;
        public SpellCheck                       SpellChecker;
        /// <summary>
        /// Each Design carries its own DesignID plus the IDs of its designer data;
        /// GetNextDesignerID treats design IDs and designer-data IDs as a single ID space, so a new
        /// ID never equals either kind.
        /// </summary>
        public List<Design>                     Designs;
        /// <summary>
        /// Maps a designer-data ID to its drawing data; AddDesignerData creates the dictionary on
        /// first use, but most lookups and the layer code below enumerate it without a null check.
        /// </summary>
        public Dictionary<int, BaseDesignerData>
                                                DesignerData;
        public ProductManager                   ProductSchedule;
        public IXRARIX.BaseDesigner.Information.Connection Connections;
        public SOODataManager                   SOOManager;
        public SOO2DataManager                  SOO2Manager;
        public LayerManager                     GlobalLayers;
        public ZoneController                   ZoneManager;
        public PhaseController                  PhaseManager;
        public AsyncManager                     AsyncManager            = new AsyncManager();
        public FavoritesManager                 FavManager;
        public UniqueDisplayID                  DisplayIDManager;
        public ProductGroupManager              ProdGroupManager        = new ProductGroupManager();
        public SymbolGroupManager               SymGroupManager         = new SymbolGroupManager();
        public SwitchPlateManager               SwitchSchedule;
        public CopyPasteManager                 CopyPasteMgr;
        public TypicalManager                   TypicalsManager;
        public ReadJsonRules                    JsonRuleLookup;
        public CorrectionsManager               CorrectionManager;
        public ProductChanges                   ProductChangeLog;
        public AuditManager                     AuditManager;
        public KeyNoteManager                   KeyNoteManager;
        public SyncInfo                         LastSync;
        /// <summary>
        /// Source of the random cloud IDs drawn by CreateNewCloudID.
        /// </summary>
        protected System.Random                 cRandom                 = new System.Random();
        /// <summary>
        /// Backing store for the write-once currentVersion property.
        /// </summary>
        private static System.Version           _currentVersion;
        /// <summary>
        /// The singleton; Instance creates it lazily and DestroyProject sets it to null so the next
        /// Instance read builds a new Project.
        /// </summary>
        private static Project                  instance;

        public bool                             isUpdating;
        #endregion

        #region Constructors and Singleton Instances

        /// <summary>
        /// Every new Project gets its own ApplicationSettings, so replacing the singleton also
        /// replaces the settings object.
        /// </summary>
        Project()
        {
            settings = new ApplicationSettings(null, null);
        }

        /// <summary>
        /// The first read after start-up or after DestroyProject constructs a fresh Project with
        /// default field values; every later read returns that same object until DestroyProject
        /// runs again.
        /// </summary>
        public static Project Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Project();
                }
                return instance;
            }
        }

        /// <summary>
        /// Write-once: the setter stores only the first non-null value it receives and silently
        /// ignores later ones; e.g. assigning a version 2.0 and then 3.0 leaves 2.0 in place.
        /// </summary>
        public static System.Version currentVersion
        {
            get
            {
                return _currentVersion;
            }
            set
            {
                if (_currentVersion == null) { _currentVersion = value; }

            }
        }

        /// <summary>
        /// Random.Next with bounds 0 and 99999999 returns a value from 0 to 99999998 inclusive
        /// because the upper bound is exclusive; the result is not compared with any existing ID,
        /// and a null Properties throws NullReferenceException.
        /// </summary>
        public void CreateNewCloudID()
        {
            Properties.CloudID = cRandom.Next(0, 99999999);
        }

        /// <summary>
        /// Gives the project a fresh identity: the atomic ID goes back to zero and a new random
        /// cloud ID is drawn, in that order.
        /// </summary>
        public void ResetProjectIDs()
        {
            Properties.AtomicID = 0; // Reset the AtomicID
            CreateNewCloudID();
        }

        /// <summary>
        /// Walks settings, User, Culture and NumberFormat and returns "." at the first null link,
        /// so a project with no user culture still gets a usable decimal separator.
        /// </summary>
        public string CultureNumberDecimalSeprator
        {
            get
            {
                if (settings == null) return ".";
                if (settings.User == null) return ".";
                if (settings.User.Culture == null) return ".";
                if (settings.User.Culture.NumberFormat == null) return ".";
                return settings.User.Culture.NumberFormat.NumberDecimalSeparator;
            }
        }
        /// <summary>
        /// Same null walk as the decimal separator, falling back to "-" when any link is missing.
        /// </summary>
        public string CultureNegativeSign
        {
            get
            {
                if (settings == null) return "-";
                if (settings.User == null) return "-";
                if (settings.User.Culture == null) return "-";
                if (settings.User.Culture.NumberFormat == null) return "-";
                return settings.User.Culture.NumberFormat.NegativeSign;
            }
        }
        /// <summary>
        /// Stays false until SetIsAgentOrEmployeeAsync completes with one of the two accepted
        /// replies; any failure along the way also leaves or puts it at false.
        /// </summary>
        private bool _isUserAgentOrEmployee = false;
        /// <summary>
        /// Gets whether this user is an Employee or have an Agent Account. 
        /// </summary>
        public bool isUserAgentOrEmployee
        {
            get { return _isUserAgentOrEmployee; }
        }

        /// <summary>
        /// Asks a remote status service for the current user's account type with a GET request.
        /// With no settings or no user it sets false and makes no request. Any exception, whether
        /// from building the URI, the network or a non-success HTTP status raised by
        /// GetStringAsync, is swallowed by the catch and sets false, so callers never see a
        /// failure, only a false flag.
        /// </summary>
        public async Task SetIsAgentOrEmployeeAsync()
        {
            if (settings == null || settings.User == null)
            {
                _isUserAgentOrEmployee = false;
                return;
            }
            try
            {
                var requestUri = $"https://www.status-service.example/Account/Services/StatusRequest.aspx?get=usertype&id={Project.Instance.settings.User.VisualUserID}&appkey=APP_KEY_PLACEHOLDER";
                using (var client = new System.Net.Http.HttpClient())
                {
                    var uri = new System.Uri(requestUri);
                    var response = await client.GetStringAsync(uri);
                    // Exact, case-sensitive, whole-string comparison with two values; any other
                    // reply, including an empty one or one with surrounding whitespace, sets the
                    // flag to false.
                    _isUserAgentOrEmployee = (response == "agent" || response == "ablemployee");
                }

            }
            catch
            {
                _isUserAgentOrEmployee = false;
            }

        }

        /// <summary>
        /// Works on the static instance rather than this and throws NullReferenceException when no
        /// instance exists. Only the singleton reference and the form are cleared; other objects
        /// that still hold the old Project keep seeing its full state.
        /// </summary>
        public void DestroyProject()
        {
            instance.MDIForm = null;
            instance = null;
        }

        /// <summary>
        /// Replaces the singleton: after DestroyProject each Instance read below creates and fills
        /// the new Project, not this one, so a caller holding the old reference sees none of these
        /// assignments. Zones, phases, global layers, designs and DesignerData are not set here and
        /// stay null until OpenProject or other code assigns them.
        /// </summary>
        public void CreateProject()
        {
            DestroyProject();
            Instance.UI = new AppUIController(null);
            Instance.History = new RevisionHistory();
            Instance.Properties = new ProjectProperties();
            Instance.CorrectionManager = new CorrectionsManager();
            Instance.CopyPasteMgr = new CopyPasteManager();
            Instance.Units = new Units();
            Instance.FavManager = new FavoritesManager();
            // An empty schedule and connection tree, so what is reset before a file's are read
            // (the Products toolbox, the view manager's air nodes) finds them.
            Instance.ProductSchedule = new ProductManager();
            Instance.Connections = new IXRARIX.BaseDesigner.Information.Connection();
        }

        public delegate void SpacePropsChangedHandler(Design space);
        /// <summary>
        /// Raised by RaiseSpacePropsChanged with the design whose properties changed.
        /// </summary>
        public event SpacePropsChangedHandler OnSpacePropsChanged;
        #endregion

        #region Public Methods
        /// <summary>
        /// Null until InitializeDesignerIDMgr runs; GetNextDesignerID dereferences it and throws
        /// before then.
        /// </summary>
        private IXRARIX.BaseDesigner.EntityManager.IDManager designerIDMgr;
        /// <summary>
        /// Seeds the ID source with one more than the largest design ID or designer-data ID listed
        /// in any design. Example: designs 3 and 7 listing data IDs 4 and 9 give maxID 9 and a seed
        /// of 10; with no designs maxID stays -1 and the seed is 0. Requires Designs to be
        /// non-null.
        /// </summary>
        public void InitializeDesignerIDMgr()
        {
            int maxID = -1;
            foreach (Design d in Designs)
            {
                if (d.DesignID > maxID)
                {
                    maxID = d.DesignID;
                }

                foreach (int dataID in d.DesignerDataIDs)
                {
                    if (dataID > maxID)
                    {
                        maxID = dataID;
                    }
                }

            }
            maxID++;
            designerIDMgr = new IXRARIX.BaseDesigner.EntityManager.IDManager(maxID);
        }

        /// <summary>
        /// Draws a candidate from the ID manager, then builds the set of every design ID, every
        /// listed designer-data ID and every DesignerData key, so data stored without being listed
        /// in a design is also avoided. It keeps drawing until a candidate is absent from that set;
        /// e.g. if the draw yields 10 and 10 is a DesignerData key, the next draw is tried. The set
        /// is rebuilt on each call, so each call walks all designs and data.
        /// </summary>
        public int GetNextDesignerID()
        {
            int newID = designerIDMgr.GetNewID();
            HashSet<int> ids = new HashSet<int>();

            foreach (Design d in this.Designs)
            {
                ids.Add(d.DesignID);
                foreach (int i in d.DesignerDataIDs)
                {
                    ids.Add(i);
                }
            }
            foreach (int i in DesignerData.Keys)
            {
                ids.Add(i);
            }
            while (ids.Contains(newID))
            {
                newID = designerIDMgr.GetNewID();
            }
            return newID;

        }
        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="scratchDirectory">The scratch directory.</param>
        /// <param name="ToTemplate">if set to <c>true</c> [to template].</param>
        /// <param name="TemplatePath">The template path.</param>
        /// <param name="saveAsBlank">if set to <c>true</c> [save as blank].</param>
        public void SaveProject(string scratchDirectory, bool ToTemplate, string TemplatePath, bool saveAsBlank = false, bool autosave = false)
        {
            // Registers every written manager's types at its CurrentVersion, so files produced
            // here use current formats; OpenProject instead registers entity, connection, zone and
            // product types at the versions recorded in Properties.Versioning. The single model is
            // shared by every ProtobufHelper write below.
            RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
            IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model, IXRARIX.BaseDesigner.EntityManager.EntityManager.CurrentVersion);
            IXRARIX.BaseDesigner.Information.Connection.DefineConnectionMetaInfo(model, IXRARIX.BaseDesigner.Information.Connection.CurrentVersion);
            ZoneController.DefineZoneManagerMetaInfo(model, ZoneController.CurrentVersion);
            SOO2DataManager.DefineSOO2MetaInfo(model, SOO2DataManager.CurrentVersion);
            UniqueDisplayID.DefineUniqueDisplayIDMetaInfo(model, UniqueDisplayID.CurrentVersion);
            PhaseController.DefinePhaseMetaInfo(model, PhaseController.CurrentVersion);
            SwitchPlateManager.DefineMetaInfo(model, SwitchPlateManager.CurrentProtoVersion);
            RFPropertiesManager.DefineMetaInfo(model, RFPropertiesManager.CurrentProtoVersion);
            CorrectionsManager.DefineCorrectionMgrMetaInfo(model, CorrectionsManager.CurrentVersion);
            KeyNoteManager.DefineMetaInfo(model, KeyNoteManager.CurrentVersion);
            ProductGroupManager.DefineMetaInfo(model, ProductGroupManager.CurrentVersion);
            SymbolGroupManager.DefineMetaInfo(model, SymbolGroupManager.CurrentVersion);

            // Products live in a products subfolder joined with explicit backslashes, while the
            // other files below are appended straight to scratchDirectory, so the directory string
            // is expected to end with a separator.
            string productPath = scratchDirectory + "\\products\\products.bin";
            // The same pattern repeats for each manager: a blank save deletes its file, otherwise
            // the file is written when the manager exists, and a null manager leaves any earlier
            // file in place rather than deleting it.
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(productPath);
            }
            else
            {
                // ProductSchedule writes its own file under scratchDirectory and receives the
                // autosave flag, which no other step uses; its PDF log is saved right after.
                ProductSchedule.Save(scratchDirectory, autosave);
                ProductSchedule.SavePDFLog();
            }

            string connectionPath = scratchDirectory + "connections.bin";
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(connectionPath);
            }
            else if (Connections != null)
                ProtobufHelper<IXRARIX.BaseDesigner.Information.Connection>.SerializeToFile(connectionPath, Connections, model);

            string zonesPath = scratchDirectory + "zones.bin";
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(zonesPath);
            }
            else if (ZoneManager != null)
            {
                ZoneManager.SerializeToFile(zonesPath);
            }

            string prodGroupsPath = scratchDirectory + ProductGroupManager.SaveFilename;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(prodGroupsPath);
            }
            else if (ProdGroupManager != null)
            {
                ProtobufHelper<ProductGroupManager>.SerializeToFile(prodGroupsPath, ProdGroupManager, model);
            }

            string symGroupsPath = scratchDirectory + SymbolGroupManager.SaveFilename;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(symGroupsPath);
            }
            else if (SymGroupManager != null)
            {
                ProtobufHelper<SymbolGroupManager>.SerializeToFile(symGroupsPath, SymGroupManager, model);
            }

            // Favourites are saved through the manager's own method whatever saveAsBlank is, and
            // no scratch path is passed, so they are not part of the scratch directory's contents.
            if (FavManager != null)
            { FavManager.SaveFavorites(); }

            // The legacy SOO file is deleted on every save, blank or not, leaving only the SOO2
            // file; OpenProject still reads the legacy file if present so that OpenSOOManager can
            // transfer its data into SOO2Manager.
            DeleteFileIfExistsHideErrors(scratchDirectory + "sooData.bin");
            string sooPath = scratchDirectory + SOO2DataManager.SaveFilename;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(sooPath);
            }
            else if (SOO2Manager != null)
            {
                ProtobufHelper<SOO2DataManager>.SerializeToFile(sooPath, SOO2Manager, model);
            }

            string correctionPath = scratchDirectory + CorrectionsManager.SaveFilename;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(correctionPath);
            }
            else if (CorrectionManager != null)
            {
                ProtobufHelper<CorrectionsManager>.SerializeToFile(correctionPath, CorrectionManager, model);
            }

            string keyNotePath = scratchDirectory + KeyNoteManager.SaveFilename;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(keyNotePath);
            }
            else if (KeyNoteManager != null)
            {
                ProtobufHelper<KeyNoteManager>.SerializeToFile(keyNotePath, KeyNoteManager, model);
            }

            string globalLayersPath = scratchDirectory + "globallayers.bin";
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(globalLayersPath);
            }
            else if (GlobalLayers != null)
                ProtobufHelper<LayerManager>.SerializeToFile(globalLayersPath, GlobalLayers, model);

            string phasePath = scratchDirectory + PhaseController.SaveFilename;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(phasePath);
            }
            else if (PhaseManager != null)
            {
                ProtobufHelper<PhaseController>.SerializeToFile(phasePath, PhaseManager, model);
            }

            string displayIDPath = scratchDirectory + "displayID.bin";
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(displayIDPath);
            }
            else if (DisplayIDManager != null)
            {
                ProtobufHelper<UniqueDisplayID>.SerializeToFile(displayIDPath, DisplayIDManager, model);
            }

            string switchPath = scratchDirectory + SwitchPlateManager.SaveFilename;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(switchPath);
            }
            else if (SwitchSchedule != null)
            {
                ProtobufHelper<SwitchPlateManager>.SerializeToFile(switchPath, SwitchSchedule, model);
            }

            string rfPath = scratchDirectory + RFPropertiesManager.SaveFilename;
            // RF data is written or deleted only when the user has RF features enabled; with them
            // disabled an existing RF file stays untouched even on a blank save. settings.User is
            // read without a null check, so a save with no user throws here.
            if (Project.Instance.settings.User.EnableRFFeatures && saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(rfPath);
            }
            else if (Project.Instance.settings.User.EnableRFFeatures && RFProperties != null)
            {
                ProtobufHelper<RFPropertiesManager>.SerializeToFile(rfPath, RFProperties, model);
            }

            string auditPath = scratchDirectory + AuditManager.AuditPath;
            if (saveAsBlank)
            {
                DeleteFileIfExistsHideErrors(auditPath);
            }
            else if (AuditManager != null)
            {
                AuditManager.SerializeToFile(auditPath);
            }

            // The sync record is written as indented JSON with Json.NET, overwriting any earlier
            // file, when LastSync is set and deleted otherwise; saveAsBlank has no effect on it,
            // and after UnLinkProjectToSync the next save removes the file.
            string lastSyncPath = Path.Combine(scratchDirectory, "lastSync.json");
            if (LastSync != null)
            {
                using (StreamWriter writer = File.CreateText(lastSyncPath))
                {
                    Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
                    serializer.Formatting = Newtonsoft.Json.Formatting.Indented;
                    serializer.Serialize(writer, LastSync);
                }
            }
            else
            {
                DeleteFileIfExistsHideErrors(lastSyncPath);
            }
        }

        /// <summary>
        /// Any delete failure, such as a locked file or missing permission, is swallowed so the
        /// save carries on; a file that could not be deleted stays behind and is read again on the
        /// next open.
        /// </summary>
        static void DeleteFileIfExistsHideErrors(string filename)
        {
            if (File.Exists(filename))
            {
                try { File.Delete(filename); } catch { /*I want to fail silently*/ }
            }
        }

        public void OpenProject(string scratchDirectory, bool FromTemplate, string TemplatePath)
        {
            // Names the step under way so that an exception escaping a step's own handling is
            // reported with it by the outer catch; loading stops at that point and managers of
            // later steps keep whatever values they had.
            string thing = "Product Schedule";
            try
            {
                bool forceNew = false;

                // Entity, connection, zone and product types use the versions stored in
                // Properties.Versioning, the others their current versions. SOO2, corrections and
                // global-layer types are not registered here; OpenSOOManager,
                // OpenCorrectionsManager and OpenGlobalLayers load those with their own models.
                RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
                IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model, Project.Instance.Properties.Versioning.EntityManager);
                IXRARIX.BaseDesigner.Information.Connection.DefineConnectionMetaInfo(model, Project.Instance.Properties.Versioning.ConnectionManager);
                ZoneController.DefineZoneManagerMetaInfo(model, Project.Instance.Properties.Versioning.ZoneManager);
                ProductManager.DefineProductMetaInfo(model, Project.Instance.Properties.Versioning.ProductManager);
                PartialXMLExportManager.DefineMetaInfo(model, PartialXMLExportManager.CurrentProtoVersion);
                UniqueDisplayID.DefineUniqueDisplayIDMetaInfo(model, UniqueDisplayID.CurrentVersion);
                SwitchPlateManager.DefineMetaInfo(model, SwitchPlateManager.CurrentProtoVersion);
                RFPropertiesManager.DefineMetaInfo(model, RFPropertiesManager.CurrentProtoVersion);
                SOODataManager.DefineMetaInfo(model, SOODataManager.CurrentProtoVersion);

                PhaseController.DefinePhaseMetaInfo(model, PhaseController.CurrentVersion);

                Project.Instance.settings.SavedCommandProps.Clear();

                KeyNoteManager.DefineMetaInfo(model, KeyNoteManager.CurrentVersion);
                ProductGroupManager.DefineMetaInfo(model, ProductGroupManager.CurrentVersion);
                SymbolGroupManager.DefineMetaInfo(model, SymbolGroupManager.CurrentVersion);

                // A new rule reader is created on each open before the schedule loads, because the
                // schedule fallback below calls DetermineConnectivityProperties on it; a failed
                // read is reported and loading continues with whatever rules the reader holds.
                JsonRuleLookup = new ReadJsonRules();
                try
                {
                    JsonRuleLookup.ReadAllRules();
                }
                catch (System.Exception e)
                {
                    this.UI.HandleError("Couldn't read key json files", e);
                }

                string productPath = scratchDirectory + "\\products\\products.bin";
                if (File.Exists(productPath) && !forceNew)
                {
                    // Assigned first so ProductSchedule already refers to an empty manager
                    // whichever way the read below ends.
                    ProductSchedule = new ProductManager();

                    try
                    {
                        ProductSchedule = ProtobufHelper<ProductManager>.FileToObject(productPath, model);
                    }
                    catch (System.Exception e)
                    {
                        try
                        {
                            // Retry path: a fresh model without the versioned product
                            // registration, with ProductManager.FallbackModel applied instead. On
                            // success the user is warned of possible data loss and every control
                            // product gets its connectivity properties recomputed from the JSON
                            // rules; if the retry also throws, an empty schedule is used and the
                            // first exception is the one reported.
                            model = ProtoBuf.Meta.TypeModel.Create();
                            IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model, Project.Instance.Properties.Versioning.EntityManager);
                            IXRARIX.BaseDesigner.Information.Connection.DefineConnectionMetaInfo(model, Project.Instance.Properties.Versioning.ConnectionManager);
                            ZoneController.DefineZoneManagerMetaInfo(model, Project.Instance.Properties.Versioning.ZoneManager);
                            PartialXMLExportManager.DefineMetaInfo(model, PartialXMLExportManager.CurrentProtoVersion);
                            UniqueDisplayID.DefineUniqueDisplayIDMetaInfo(model, UniqueDisplayID.CurrentVersion);
                            SwitchPlateManager.DefineMetaInfo(model, SwitchPlateManager.CurrentProtoVersion);
                            SOODataManager.DefineMetaInfo(model, SOODataManager.CurrentProtoVersion);
                            PhaseController.DefinePhaseMetaInfo(model, PhaseController.CurrentVersion);
                            KeyNoteManager.DefineMetaInfo(model, KeyNoteManager.CurrentVersion);
                            RFPropertiesManager.DefineMetaInfo(model, RFPropertiesManager.CurrentProtoVersion);
                            ProductGroupManager.DefineMetaInfo(model, ProductGroupManager.CurrentVersion);
                            SymbolGroupManager.DefineMetaInfo(model, SymbolGroupManager.CurrentVersion);
                            ProductManager.FallbackModel(model);

                            ProductSchedule = ProtobufHelper<ProductManager>.FileToObject(productPath, model);
                            this.UI.HandleError("Error opening schedule, some schedule information may be lost. This is likely due to the schedule being a newer format.", e);
                            foreach (IXRARIX.BaseDesigner.Information.Product control in ProductSchedule.GetSchedule(IXRARIX.BaseDesigner.Information.Product.ObjectType.Control))
                            {
                                Project.Instance.JsonRuleLookup.DetermineConnectivityProperties(control, false);
                            }
                        }
                        catch
                        {
                            ProductSchedule = new ProductManager();
                            this.UI.HandleError("Unable to open project schedule", e);
                        }
                    }

                }
                else
                {
                    if (forceNew)
                    {
                        ProductSchedule.CreateSampleProducts();
                        ProductSchedule.ReadModel(ProductSchedule.GetProduct(1));
                    }
                    else
                    {
                        ProductSchedule = new ProductManager();
                    }
                }

                // Runs whichever way the schedule was obtained, so default wire types exist on a
                // loaded, fallback or empty schedule; the PDM attribute mapping is replaced with a
                // new object on every open.
                ProductSchedule.CreateDefaultWireTypes();
                ProductSchedule.PdmAttributes = new IXRARIX.BaseDesigner.Products.PDMAttributesToSSO();

                thing = "Connection Tree";
                string connectionsPath = scratchDirectory + "connections.bin";
                // Connections, zones, product groups and symbol groups follow one rule: a missing
                // file gives a new manager silently, an unreadable file gives a new manager plus a
                // reported error.
                if (File.Exists(connectionsPath) && !forceNew)
                {
                    try
                    {
                        Connections = ProtobufHelper<IXRARIX.BaseDesigner.Information.Connection>.FileToObject(connectionsPath, model);
                    }
                    catch (System.Exception e)
                    {
                        Connections = new IXRARIX.BaseDesigner.Information.Connection();
                        this.UI.HandleError("Unable to open project connections", e);
                    }
                }
                else
                {
                    Connections = new IXRARIX.BaseDesigner.Information.Connection();
                }

                thing = "Zone Manager";
                string zonesPath = scratchDirectory + "zones.bin";
                if (File.Exists(zonesPath) && !forceNew)
                {
                    try
                    {
                        ZoneManager = ProtobufHelper<ZoneController>.FileToObject(zonesPath, model);
                    }
                    catch (System.Exception e)
                    {
                        ZoneManager = new ZoneController();
                        this.UI.HandleError("Unable to open project zone manager", e);
                    }
                }
                else
                {
                    ZoneManager = new ZoneController();
                }

                thing = "Product Group Manager";
                string prodGroupPath = scratchDirectory + ProductGroupManager.SaveFilename;
                if (File.Exists(prodGroupPath) && !forceNew)
                {
                    try
                    {
                        ProdGroupManager = ProtobufHelper<ProductGroupManager>.FileToObject(prodGroupPath, model);
                    }
                    catch (System.Exception e)
                    {
                        ProdGroupManager = new ProductGroupManager();
                        this.UI.HandleError("Unable to open product group manager", e);
                    }
                }
                else
                {
                    ProdGroupManager = new ProductGroupManager();
                }

                thing = "Symbol Group Manager";
                string symbolGroupPath = scratchDirectory + SymbolGroupManager.SaveFilename;
                if (File.Exists(symbolGroupPath) && !forceNew)
                {
                    try
                    {
                        SymGroupManager = ProtobufHelper<SymbolGroupManager>.FileToObject(symbolGroupPath, model);
                    }
                    catch (System.Exception e)
                    {
                        SymGroupManager = new SymbolGroupManager();
                        this.UI.HandleError("Unable to open symbol group manager", e);
                    }
                }
                else
                {
                    SymGroupManager = new SymbolGroupManager();
                }

                thing = "Old SOO Mananger";
                string sooPath = scratchDirectory + "sooData.bin";
                // The legacy manager gets no error report and no fresh instance: a missing or
                // unreadable file leaves SOOManager null, which OpenSOOManager treats as nothing
                // to transfer.
                if (File.Exists(sooPath))
                {
                    try
                    {
                        SOOManager = ProtobufHelper<SOODataManager>.FileToObject(sooPath, model);
                    }
                    catch { this.SOOManager = null; }
                }
                else
                { this.SOOManager = null; }

                thing = "display ids";
                string displayIDPath = scratchDirectory + "displayID.bin";
                // Display IDs are not read when opening from a template, so a project created from
                // a template starts with a new, empty display-ID manager.
                if (File.Exists(displayIDPath) && !forceNew && !FromTemplate)
                {
                    try
                    {
                        DisplayIDManager = ProtobufHelper<UniqueDisplayID>.FileToObject(displayIDPath, model);
                    }
                    catch (System.Exception e)
                    {
                        DisplayIDManager = new UniqueDisplayID();
                        this.UI.HandleError("Unable to open project display IDs", e);
                    }
                }
                else
                {
                    DisplayIDManager = new UniqueDisplayID();
                }

                thing = "switch schedule";
                string switchPath = scratchDirectory + SwitchPlateManager.SaveFilename;
                // The switch schedule, phase controller and keynote manager start from a fresh
                // instance that a successful read replaces, and are read whenever their file
                // exists.
                SwitchSchedule = new SwitchPlateManager();
                if (File.Exists(switchPath))
                {
                    try
                    {
                        SwitchSchedule = ProtobufHelper<SwitchPlateManager>.FileToObject(switchPath, model);
                    }
                    catch (System.Exception e)
                    {
                        SwitchSchedule = new SwitchPlateManager();
                        this.UI.HandleError("Unable to open project switch schedule", e);
                    }
                }

                thing = "phase controller";
                string phasePath = scratchDirectory + PhaseController.SaveFilename;
                PhaseManager = new PhaseController();
                if (File.Exists(phasePath))
                {

                    try
                    {
                        PhaseManager = ProtobufHelper<PhaseController>.FileToObject(phasePath, model);
                    }
                    catch (System.Exception e)
                    {
                        PhaseManager = new PhaseController();
                        this.UI.HandleError("Unable to open project phase controller", e);
                    }
                }

                string keyNotePath = scratchDirectory + KeyNoteManager.SaveFilename;
                KeyNoteManager = new KeyNoteManager();
                if (File.Exists(keyNotePath))
                {
                    try
                    {
                        KeyNoteManager = ProtobufHelper<KeyNoteManager>.FileToObject(keyNotePath, model);
                    }
                    catch (System.Exception e)
                    {
                        KeyNoteManager = new KeyNoteManager();
                        this.UI.HandleError("Unable to open Keynote controller", e);
                    }
                }


                thing = "Spell check";
                SpellChecker = new SpellCheck();
                // Both word lists come from the shared application folder rather than the scratch
                // directory, so they are common to every project.
                SpellChecker.LoadWordsAsync(Path.Combine(this.Properties.CommonApplicationPath, "words.txt"), Path.Combine(this.Properties.CommonApplicationPath, "usr_words.txt"));

                thing = "Typicals";
                // Typicals are opened with the same model but without the scratch directory.
                TypicalsManager = TypicalManager.Open(model);

                thing = "Radio Frequency";
                RFProperties = new RFPropertiesManager();
                string rfPath = scratchDirectory + RFPropertiesManager.SaveFilename;
                // A fresh RF manager is kept unless RF features are enabled and the file exists;
                // Initialize then runs on whichever instance resulted.
                if (Project.Instance.settings.User.EnableRFFeatures && File.Exists(rfPath))
                {
                    try
                    {
                        RFProperties = ProtobufHelper<RFPropertiesManager>.FileToObject(rfPath, model);
                    }
                    catch (System.Exception e)
                    {
                        RFProperties = new RFPropertiesManager();
                        this.UI.HandleError("Unable to open project RF manager", e);
                    }
                }

                RFProperties.Initialize();

                // There is no existence check, so the outcome for a missing file depends on
                // FileToObject: an exception is reported like an unreadable file, and a null
                // result leaves the new AuditManager without hidden entities.
                string auditPath = scratchDirectory + AuditManager.AuditPath;
                AuditManager = new AuditManager();
                try
                {
                    Dictionary<string, HashSet<DrawingEntity>> hiddenEnts = ProtobufHelper<Dictionary<string, HashSet<DrawingEntity>>>.FileToObject(auditPath, model);
                    if (hiddenEnts != null)
                    {
                        AuditManager.SetHiddenEntities(hiddenEnts);
                    }
                }
                catch (System.Exception e)
                {
                    this.UI.HandleError("Unable to open project hidden audits", e);
                }

                // Json.NET with DefaultValueHandling.Populate fills members absent from the file
                // from their default-value attributes. Unlike the protobuf steps there is no inner
                // catch, so a malformed file ends the open through the outer catch.
                string lastSyncPath = Path.Combine(scratchDirectory, "lastSync.json");
                if (File.Exists(lastSyncPath))
                {
                    using (StreamReader streamReader = File.OpenText(lastSyncPath))
                    {
                        var serializer = new Newtonsoft.Json.JsonSerializer();
                        serializer.DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Populate;
                        LastSync = (SyncInfo)serializer.Deserialize(streamReader, typeof(SyncInfo));
                    }
                }
                // A project that carries a non-empty site guid but has no sync file gets a
                // placeholder record built from the current user, the current time, the title, the
                // development environment, both guids and an empty upload list.
                if (LastSync == null && Properties != null && Properties.LANVATIASiteGuid != System.Guid.Empty)
                {
                    LastSync = new SyncInfo(Properties.CurrentUser, System.DateTime.Now, Properties.Title, LANVATIAEnvironment.Development,
                        Properties.LANVATIASiteGuid, Properties.LANVATIAProjectGuid, new UploadRecord[0], null);
                }

            }
            catch (System.Exception e)
            {
                UI.HandleError("Unable to open project", e, thing);
            }
        }

        /// <summary>
        /// Resets the symbols for legacy projects
        /// </summary>
        public void EnforceSymbolStyleSettings()
        {
            this.GetLayoutDesignerData();
            // A first layout drawing without an entity manager is treated as absent, so the flag
            // fallbacks below never dereference a null EntMgr.
            BaseDesignerData dData = this.GetLayoutDesignerData().FirstOrDefault();
            if (dData != null && dData.EntMgr == null)
                dData = null;
            // Each flag is taken from the first luminaire insert carrying the attribute; when no
            // luminaire exists it falls back to the first layout drawing's own flag, and with no
            // usable drawing it stays false. Example: luminaires that exist but none has a Label
            // attribute give false without consulting the drawing flag.
            bool? remText = AttributeIsVisible("Label");
            bool defRemTextValue = false;
            //Check the first symbol's label attributes to see if 
            //Remove Text from Symbol option should be set to false or true
            if (remText != null)
            {
                defRemTextValue = (bool)remText;
            }
            else if (dData != null)
            {
                defRemTextValue = dData.EntMgr.ShowProductLabels;
            }

            bool? remProdCat = AttributeIsVisible("Catalog");
            bool defRemProdCatValue = false;
            //Check the first symbol's catalog attributes to see if 
            //Show Product Catalog option should be set to false or true
            if (remProdCat != null)
            {
                defRemProdCatValue = (bool)remProdCat;
            }
            else if (dData != null)
            {
                defRemProdCatValue = dData.EntMgr.ShowProductCatalog;
            }

            ProductSchedule.RemoveTextFromSymbols = defRemTextValue;
            ProductSchedule.ChangeSymbolStyle(!ProductSchedule.RemoveTextFromSymbols);

            // The flags were read from layout drawings only but are applied to symbol-group
            // drawings as well; EntMgr is dereferenced here without a null check.
            foreach (BaseDesignerData p in GetLayoutOrSymbolGroupDesignerData())
            {
                p.EntMgr.ShowProductCatalog = defRemProdCatValue;
                p.EntMgr.ShowProductLabels = defRemTextValue;
                p.EntMgr.AddLabel(p.EntMgr.Products); //add or remove the label depending on flags
            }
        }

        /// <summary>
        /// Returns the visibility of the given attribute on the first fixture symbol that has it,
        /// false if fixture symbols exist without it, or null if there are none.
        /// </summary>
        private bool? AttributeIsVisible(string attributeName)
        {
            //Check the first symbol
            bool? toReturn = null;
            // Scans layout drawings in order and returns at the first luminaire insert that has
            // the attribute; a luminaire without it sets the fallback to false but the scan
            // continues. Example: luminaires [no Label, Label hidden] give false from the second
            // one, [no Label] alone gives false, and no luminaires at all give null. Non-luminaire
            // inserts and product IDs missing from the schedule are skipped.
            foreach (BaseDesignerData p in GetLayoutDesignerData())
            {
                foreach (ProductInsert prod in p.EntMgr.Products)
                {
                    IXRARIX.BaseDesigner.Information.Product thisProduct = ProductSchedule.GetProduct(prod.ProductID);
                    //make sure this product is a symbol...
                    if (thisProduct != null && thisProduct.Type == IXRARIX.BaseDesigner.Information.Product.ObjectType.Luminaire)
                    {
                        if (prod.Attributes != null && prod.Attributes.ContainsKey(attributeName))
                        {
                            return prod.Attributes[attributeName].Visible;
                        }
                        else
                            toReturn = false;
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Open the SOO2 data file and transfer legacy data to SOO2Manager.
        /// </summary>
        public void OpenSOOManager(string scratchDirectory)
        {
            string thing = "";
            try
            {
                // Uses a model with only SOO2 types. A missing file gives a new manager with its
                // column groups initialized, an unreadable file the same plus a reported error,
                // and a loaded manager is used as stored. Must run after OpenProject, which sets
                // SOOManager from the legacy file; TransferFromOld runs only when that legacy
                // manager exists.
                RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
                SOO2DataManager.DefineSOO2MetaInfo(model, SOO2DataManager.CurrentVersion);

                thing = "SOO Mananger";
                string sooPath = scratchDirectory + SOO2DataManager.SaveFilename;
                if (File.Exists(sooPath))
                {

                    try
                    {
                        SOO2Manager = ProtobufHelper<SOO2DataManager>.FileToObject(sooPath, model);
                    }
                    catch (System.Exception e)
                    {
                        SOO2Manager = new SOO2DataManager();
                        this.UI.HandleError("Unable to open project SOO2 manager", e);
                        SOO2Manager.InitializeColumnGroups();
                    }
                }
                else
                {
                    SOO2Manager = new SOO2DataManager();
                    SOO2Manager.InitializeColumnGroups();
                }

                if (SOOManager != null) SOO2Manager.TransferFromOld();
            }
            catch (System.Exception e)
            {
                UI.HandleError("Unable to open project", e, thing);
            }

        }

        public void OpenCorrectionsManager(string scratchDirectory)
        {
            string thing = "";
            try
            {
                // Same load pattern as the SOO2 loader with the corrections types; the local named
                // sooPath holds the corrections file path.
                RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
                CorrectionsManager.DefineCorrectionMgrMetaInfo(model, CorrectionsManager.CurrentVersion);

                thing = "Corrections Mananger";
                string sooPath = scratchDirectory + CorrectionsManager.SaveFilename;
                if (File.Exists(sooPath))
                {
                    try
                    {
                        CorrectionManager = ProtobufHelper<CorrectionsManager>.FileToObject(sooPath, model);
                    }
                    catch (System.Exception e)
                    {
                        CorrectionManager = new CorrectionsManager();
                        this.UI.HandleError("Unable to open project corrections manager", e);
                    }
                }
                else
                {
                    CorrectionManager = new CorrectionsManager();
                }
            }
            catch (System.Exception e)
            {
                UI.HandleError("Unable to open project", e, thing);
            }
        }

        public void OpenGlobalLayers(string scratchDirectory)
        {
            string thing = "";
            try
            {
                // Unlike the other loaders, a missing or unreadable file leaves GlobalLayers
                // unchanged, possibly null, instead of creating a manager;
                // SetGlobalLayerReferences then hands that value to every drawing.
                // FixCorruptedLayers later builds a complete tree when GlobalLayers is null or has
                // no top layers.
                RuntimeTypeModel model = ProtoBuf.Meta.TypeModel.Create();
                LayerManager.DefineLayerManagerMetaInfo(model);

                thing = "Global Layer Mananger";
                string globalLayersPath = scratchDirectory + "globallayers.bin";
                if (File.Exists(globalLayersPath))
                {
                    try
                    {
                        GlobalLayers = ProtobufHelper<LayerManager>.FileToObject(globalLayersPath, model);
                    }
                    catch (System.Exception e)
                    {
                        this.UI.HandleError("Unable to open project global layer manager", e);
                    }
                }

                SetGlobalLayerReferences();
            }
            catch (System.Exception e)
            {
                UI.HandleError("Unable to open project", e, thing);
            }
        }

        void SetGlobalLayerReferences()
        {
            // Layout and symbol-group drawings get the global manager without null checks on
            // EntMgr or Layers, print drawings only when both exist. After the references are set,
            // each layout drawing moves its background layers into its PDF image.
            List<BaseDesignerData> datas = new List<BaseDesignerData>();
            datas.AddRange(this.GetLayoutOrSymbolGroupDesignerData());
            foreach (BaseDesignerData d in datas)
            {
                d.EntMgr.Layers.GlobalLayers = GlobalLayers;
            }

            datas.Clear();
            datas.AddRange(this.GetPrintDesignerData());
            foreach (BaseDesignerData d in datas)
            {
                if (d.EntMgr != null && d.EntMgr.Layers != null)
                {
                    d.EntMgr.Layers.GlobalLayers = GlobalLayers;
                }
            }
            datas.Clear();
            datas.AddRange(this.GetLayoutDesignerData());
            foreach (BaseDesignerData d in datas)
            {
                d.EntMgr.MoveBackgroundLayersToPdfImg();
            }
        }

        private void Properties_PropertiesChanging(string propName)
        {
        }

        public void FixCorruptedLayers()
        {
            // Builds a reference tree of every layer the project is expected to have: the sample
            // layers, a bridge layer, one connection child per wire type plus two fixed ones,
            // Revisions and Corrections with an Original child and one child per revision, and
            // Keynotes. IDs collected in optLayers mark layers that may be absent without counting
            // as corruption and that are pruned at the end when nothing uses them.
            LayerManager missingLayersMgr = new LayerManager();
            missingLayersMgr.CreateSampleLayers();

            HashSet<int> optLayers = new HashSet<int>();
            Layer bridgeLyr = missingLayersMgr.AddBridgeLayer(false);
            optLayers.Add(bridgeLyr.ID);
            Layer phaseLyr = missingLayersMgr.GetSystemLayerByType(LayerManager.SystemLayers.Phase);
            optLayers.Add(phaseLyr.ID);
            // First throws when the sample Phase layer has no children; its first child is treated
            // as optional along with the Phase layer itself.
            optLayers.Add(phaseLyr.GetChildren.First().ID);
            Dictionary<int, Layer> connectionLayers = new Dictionary<int, Layer>();
            foreach (IXRARIX.BaseDesigner.Information.Product wType in ProductSchedule.GetAllWireTypes())
            {
                Layer conLyr = missingLayersMgr.AddConnectionChildLayer(wType.Label, false);
                optLayers.Add(conLyr.ID);
                // Maps wire-type product ID to its connection layer in the reference tree; this
                // map is replaced per drawing further down with the drawing's own connection
                // children.
                connectionLayers.Add(wType.ID, conLyr);
            }
            optLayers.Add(missingLayersMgr.AddConnectionChildLayer("LV EM", false).ID);
            optLayers.Add(missingLayersMgr.AddConnectionChildLayer("DALI EM", false).ID);

            Layer revParentLyr = missingLayersMgr.GetSystemLayer();
            // Revision layers are red and correction layers use the user's revision-cloud colour;
            // in both dictionaries key -1 stands for the Original child.
            Layer revLyr = missingLayersMgr.AddLayer("Revisions", Color.Red, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, revParentLyr, true, -1);
            Layer corParentLyr = missingLayersMgr.AddLayer("Corrections", Project.Instance.settings.User.CorrectionRevCloudColor, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, revParentLyr, true, -1);
            Dictionary<int, Layer> revisionLayers = new Dictionary<int, Layer>();
            Dictionary<int, Layer> correctionLayers = new Dictionary<int, Layer>();
            optLayers.Add(revLyr.ID);
            optLayers.Add(corParentLyr.ID);

            revisionLayers.Add(-1, missingLayersMgr.AddLayer("Original", Color.Red, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, revLyr, true, -1));
            correctionLayers.Add(-1, missingLayersMgr.AddLayer("Original", Project.Instance.settings.User.CorrectionRevCloudColor, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, corParentLyr, true, -1));
            // Each revision adds a same-named child under both Revisions and Corrections;
            // LayersMatch later pairs such children by the text before the first '-', so renamed
            // revisions with the same prefix still match.
            foreach (RevisionHistory.RevisionItem rev in History.Revisions)
            {
                string revName = RevisionHistory.GetRevisionLayerName(rev);

                Layer revisionLayer = missingLayersMgr.AddLayer(revName, Color.Red, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, revLyr, true, -1);
                revisionLayers.Add(rev.ID, revisionLayer);

                Layer correctionLayer = missingLayersMgr.AddLayer(revName, Project.Instance.settings.User.CorrectionRevCloudColor, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, corParentLyr, true, -1);
                correctionLayers.Add(rev.ID, correctionLayer);
                optLayers.Add(revisionLayer.ID);
                optLayers.Add(correctionLayer.ID);
            }
            Layer keynoteLayer = missingLayersMgr.AddLayer("Keynotes", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.ByLayer, revParentLyr, true, -1);
            optLayers.Add(keynoteLayer.ID);
            missingLayersMgr.RebuildLookUp();
            // With no usable global tree the reference tree becomes the global one and every
            // layout and symbol-group drawing gets a deep copy whose GlobalID equals each layer's
            // own ID, replacing its local layers; entity layer IDs are not remapped, and none of
            // the later checks, pruning or notification run in this branch.
            if (this.GlobalLayers == null || !this.GlobalLayers.GetAllTopLayers().Any())
            {
                this.GlobalLayers = missingLayersMgr;
                foreach (BaseDesignerData p in GetLayoutOrSymbolGroupDesignerData())
                {
                    p.EntMgr.Layers = missingLayersMgr.DeepCopy();
                    foreach (Layer l in p.EntMgr.Layers.GetAllLayers())
                    {
                        l.GlobalID = l.ID;
                    }
                }
            }
            else
            {
                // First removes, depth-first, each global layer that no layout or symbol-group
                // drawing has a matching local layer for; the walk does not descend into a removed
                // layer.
                foreach (Layer l in GlobalLayers.GetAllTopLayers())
                {
                    RemoveNonReferencedGlobalLayersWalk(l);
                }


                // First check: each top layer of the reference tree must match exactly one global
                // top layer, recursively through its system children, unless it is optional; the
                // first failure stops the scan.
                bool corrupted = false;
                foreach (Layer l in missingLayersMgr.GetAllTopLayers())
                {
                    this.CheckForCorruptLayersWalk(l, GlobalLayers.GetAllTopLayers(), ref corrupted, ref optLayers);
                    if (corrupted) break;
                }

                // Second check: each global system layer must pair with a distinct reference
                // layer. Example: two global Background system layers both match the single
                // reference Background, so the second finds its ID already in usedIDs and the tree
                // is marked corrupted; a system layer with no reference counterpart does the same.
                Layer[] sysLayers = GlobalLayers.GetAllLayers().Where(l => l.IsSystemLayer).ToArray();
                HashSet<int> usedIDs = new HashSet<int>();
                if (!corrupted)
                {
                    foreach (Layer l in sysLayers)
                    {
                        if (l.IsSystemLayer)
                        {
                            Layer corresponding = missingLayersMgr.GetAllLayers().FirstOrDefault(x => LayersMatch(l, x));
                            if (corresponding == null)
                            {
                                corrupted = true;
                                break;
                            }
                            else if (usedIDs.Contains(corresponding.ID))
                            {
                                corrupted = true;
                                break;
                            }
                            else
                            {
                                usedIDs.Add(corresponding.ID);
                            }
                        }
                    }
                }
                if (corrupted)
                {
                    // Rebuild: matching system layers copy their settings into the reference layer
                    // and map old ID to new ID, and unmatched system layers map to Background. A
                    // non-system layer with no parent or a system parent is the root of user
                    // content and is copied, with its subtree, under the mapped parent; then the
                    // reference tree replaces the global tree.
                    Dictionary<int, int> matchMap = new Dictionary<int, int>();
                    HashSet<Layer> hitLayers = new HashSet<Layer>();
                    HashSet<Layer> missedLayers = new HashSet<Layer>();
                    foreach (Layer l in GlobalLayers.GetAllLayers())
                    {
                        if (!l.IsSystemLayer)
                        {
                            if (l.Parent == null || l.Parent.IsSystemLayer)
                            {
                                hitLayers.Add(l);
                            }
                        }
                        else
                        {
                            // Renamed in place before matching, so a system layer named Phase can
                            // pair with a reference layer named Phases.
                            if (l.Name == "Phase")
                                l.Name = "Phases";
                            Layer correspondingSys = missingLayersMgr.GetAllLayers().FirstOrDefault(x => LayersMatch(x, l));
                            if (correspondingSys != null)
                            {
                                matchMap.Add(l.ID, correspondingSys.ID);
                                correspondingSys.MatchLayerSettings(l);
                            }
                            else
                            {
                                missedLayers.Add(l);
                            }
                        }
                    }
                    Layer backgroundLayer = missingLayersMgr.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                    foreach (Layer l in missedLayers)
                    {
                        matchMap.Add(l.ID, backgroundLayer.ID);
                    }
                    foreach (Layer l in hitLayers)
                    {
                        Layer newParent = null;
                        if (l.Parent != null)
                        {
                            // matchMap[l.Parent.ID] relies on every system parent having been
                            // mapped in the loop above; a root user layer with a null parent is
                            // copied at top level.
                            newParent = missingLayersMgr.GetAllLayers().FirstOrDefault(x => x.ID == matchMap[l.Parent.ID]);
                        }
                        this.ReparentLayersWalk(l, newParent, missingLayersMgr, ref matchMap);
                    }

                    this.GlobalLayers = missingLayersMgr;
                    // Local layers keep their own IDs and only their GlobalID is redirected to the
                    // new global ID; entity layer references are handled per drawing in the next
                    // loop.
                    foreach (BaseDesignerData p in GetLayoutOrSymbolGroupDesignerData())
                    {
                        if (p.EntMgr != null && p.EntMgr.Layers != null)
                        {
                            foreach (Layer l in p.EntMgr.Layers.GetAllLayers())
                            {
                                if (matchMap.ContainsKey(l.GlobalID))
                                {
                                    l.GlobalID = matchMap[l.GlobalID];
                                }
                            }
                        }
                    }

                }

                // Product IDs of luminaires decide whether an orphaned product insert goes to the
                // luminaire products layer or the controls products layer.
                HashSet<int> lumIDs = new HashSet<int>();
                foreach (IXRARIX.BaseDesigner.Information.Product l in ProductSchedule.GetAllLuminaires())
                {
                    lumIDs.Add(l.ID);
                }

                this.GlobalLayers.RebuildLookUp();
                // Collects the GlobalID of every layer that ends up holding at least one entity,
                // across all drawings; optional layers missing from this set are removed at the
                // end.
                HashSet<int> usedLayerIDs = new HashSet<int>();
                foreach (BaseDesignerData p in GetLayoutOrSymbolGroupDesignerData())
                {
                    if (p.EntMgr != null && p.EntMgr.Layers != null)
                    {
                        Dictionary<int, int> matchMap = new Dictionary<int, int>();
                        HashSet<Layer> missing = new HashSet<Layer>();
                        Dictionary<int, Layer> localsPerGlobal = new Dictionary<int, Layer>();
                        // Reconciles the drawing's local tree with the global tree level by level:
                        // locals that are system layers without a GlobalID, point at no global, or
                        // fail to match their global go into missing; a second local for an
                        // already claimed global is merged into the first; each unclaimed global
                        // gets a new local. matchMap records old local ID to surviving local ID.
                        LocalLayerMismatchWalk(p.EntMgr.Layers.GetAllTopLayers(), GlobalLayers.GetAllTopLayers(), p.EntMgr, ref matchMap, ref missing, ref localsPerGlobal, ref corrupted);
                        foreach (Layer l in missing)
                        {
                            // Each collected local is merged into the local that already stands
                            // for a global it matches by name, or removed when no global matches,
                            // and its children are handled the same way.
                            FixCorruptedLocalLayersWalk(l, p.EntMgr, ref matchMap, ref localsPerGlobal);
                        }
                        p.EntMgr.Layers.RebuildLookUp();

                        // This drawing's system layers, looked up after the reconciliation above,
                        // serve as targets for orphaned entities; bg, pc, pl, r and z are
                        // dereferenced below without null checks.
                        Layer bg = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Background);
                        Layer pc = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Controls);
                        Layer pl = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Products_Luminaires);
                        Layer r = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Rooms);
                        phaseLyr = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Phase);
                        Layer phaseLabLyr = null;
                        if (phaseLyr != null)
                        {
                            phaseLabLyr = phaseLyr.GetChildren.FirstOrDefault(x => x.Name == "Labels" && x.IsSystemLayer);
                        }
                        Layer z = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Zones);

                        // Rebuilt per drawing from the drawing's Connections children whose name
                        // equals a wire type's label, so the reference map built earlier is no
                        // longer used.
                        Layer cons = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections);
                        connectionLayers = new Dictionary<int, Layer>();
                        foreach (IXRARIX.BaseDesigner.Information.Product prod in ProductSchedule.GetAllWireTypes())
                        {
                            Layer childCon = cons.GetChildren.FirstOrDefault(x => x.Name == prod.Label);
                            if (childCon != null)
                            {
                                connectionLayers.Add(prod.ID, childCon);
                            }
                        }
                        Layer bridge = p.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.BridgeRuns);
                        // Entities are handled per old layer ID. Those whose old layer was
                        // replaced get the replacement ID first. Then, if the resulting ID no longer
                        // exists in this drawing, every entity in the group is sorted again by
                        // what it is. The first matching branch wins: product insert, room or room
                        // label, zone label, phase label, product group label, connectable,
                        // revision cloud, and otherwise Background.
                        foreach (var group in p.EntMgr.GetAllEntities().GroupBy(x => x.Layer))
                        {
                            // Entities on a merged layer are moved to the surviving layer; the
                            // GetLayer null check only decides whether its GlobalID is counted as
                            // used.
                            if (matchMap.ContainsKey(group.Key))
                            {
                                foreach (Entity e in group)
                                {
                                    e.Layer = matchMap[group.Key];
                                    Layer l = p.EntMgr.Layers.GetLayer(e.Layer);
                                    if (l != null)
                                    {
                                        usedLayerIDs.Add(l.GlobalID);
                                    }
                                }
                            }

                            // Example: entities on local layer 12 merged into 5 now carry 5; if
                            // layer 5 exists its GlobalID is recorded and no entity in the group
                            // is re-sorted, and only when the resolved layer is missing does the
                            // per-entity sorting run.
                            Layer l2 = p.EntMgr.Layers.GetLayer(matchMap.ContainsKey(group.Key) ? matchMap[group.Key] : group.Key);
                            if (l2 == null)
                            {
                                foreach (Entity e in group)
                                {
                                    var t = e as ProductInsert;
                                    if (t != null)
                                    {
                                        if (lumIDs.Contains(t.ProductID))
                                        {
                                            e.Layer = pl.ID;
                                            usedLayerIDs.Add(pl.GlobalID);
                                        }
                                        else
                                        {
                                            e.Layer = pc.ID;
                                            usedLayerIDs.Add(pc.GlobalID);
                                        }
                                    }
                                    else if (e is Room || p.EntMgr.RoomLabels.AreLabels(new Entity[] { e }, p.ID).Any() || p.EntMgr.RoomLabels.GetLinkedLabels(p.ID, new Entity[] { e }).Count > 0)
                                    {
                                        e.Layer = r.ID;
                                        usedLayerIDs.Add(r.GlobalID);
                                    }
                                    else if (ZoneManager.AreLabels(new Entity[] { e }, p.ID).Any() || ZoneManager.GetLinkedLabels(p.ID, new Entity[] { e }).Count > 0)
                                    {
                                        e.Layer = z.ID;
                                        usedLayerIDs.Add(z.GlobalID);
                                    }
                                    else if (PhaseManager.AreLabels(new Entity[] { e }, p.ID).Any() || PhaseManager.GetLinkedLabels(p.ID, new Entity[] { e }).Count > 0)
                                    {
                                        // Phase text goes to the Labels child of Phases. When this
                                        // drawing lacks it, Phases (only if the global tree has
                                        // none) and Labels are added globally and mirrored into
                                        // every drawing under the same global IDs, and this
                                        // drawing's new layers are picked up so later entities in
                                        // the loop reuse them.
                                        if (e is Text)
                                        {
                                            if (phaseLabLyr == null)
                                            {
                                                Layer localPhase = GlobalLayers.GetSystemLayerByType(LayerManager.SystemLayers.Phase);
                                                if (localPhase == null)
                                                {
                                                    localPhase = GlobalLayers.AddLayer("Phases", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, GlobalLayers.GetSystemLayer(), true);
                                                }
                                                Layer localPhaseLab = GlobalLayers.AddLayer("Labels", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, localPhase, true);

                                                //fix phases in all drawings
                                                foreach (BaseDesignerData p2 in GetLayoutOrSymbolGroupDesignerData())
                                                {
                                                    if (p2.EntMgr != null && p2.EntMgr.Layers != null)
                                                    {
                                                        Layer parent = p2.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Phase);
                                                        if (parent == null)
                                                        {
                                                            Layer parent2 = p2.EntMgr.Layers.GetSystemLayer();
                                                            parent = p2.EntMgr.Layers.AddLayer(localPhase.Name, localPhase.Color, localPhase.ColorMode, localPhase.Mode, parent2, localPhase.IsSystemLayer, localPhase.ID);
                                                        }
                                                        Layer globChild = p2.EntMgr.Layers.AddLayer(localPhaseLab.Name, localPhaseLab.Color, localPhaseLab.ColorMode, localPhaseLab.Mode, parent, localPhaseLab.IsSystemLayer, localPhaseLab.ID);

                                                        if (p2.ID == p.ID)
                                                        {
                                                            phaseLyr = parent;
                                                            phaseLabLyr = globChild;
                                                        }
                                                    }
                                                }
                                            }

                                            e.Layer = phaseLabLyr.ID;
                                            usedLayerIDs.Add(phaseLabLyr.GlobalID);
                                        }
                                        else
                                        {
                                            // Non-text phase entities go to the Phases layer
                                            // itself; with no Phases layer in this drawing, a new
                                            // global Phases and Labels pair is added and mirrored
                                            // into every layout and symbol-group drawing before
                                            // the entity is placed.
                                            if (phaseLyr == null)
                                            {
                                                Layer localPhase = GlobalLayers.AddLayer("Phases", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, GlobalLayers.GetSystemLayer(), true);
                                                Layer localPhaseLab = GlobalLayers.AddLayer("Labels", Color.Black, Layer.ColorModes.ByEntity, Layer.Modes.Editable, localPhase, true);

                                                //fix phases in all drawings
                                                foreach (BaseDesignerData p2 in GetLayoutOrSymbolGroupDesignerData())
                                                {
                                                    if (p2.EntMgr != null && p2.EntMgr.Layers != null)
                                                    {
                                                        Layer parent2 = p2.EntMgr.Layers.GetSystemLayer();
                                                        Layer parent = p2.EntMgr.Layers.AddLayer(localPhase.Name, localPhase.Color, localPhase.ColorMode, localPhase.Mode, parent2, localPhase.IsSystemLayer, localPhase.ID);
                                                        Layer globChild = p2.EntMgr.Layers.AddLayer(localPhaseLab.Name, localPhaseLab.Color, localPhaseLab.ColorMode, localPhaseLab.Mode, parent, localPhaseLab.IsSystemLayer, localPhaseLab.ID);

                                                        if (p2.ID == p.ID)
                                                        {
                                                            phaseLyr = parent;
                                                            phaseLabLyr = globChild;
                                                        }
                                                    }
                                                }
                                            }

                                            e.Layer = phaseLyr.ID;
                                            usedLayerIDs.Add(phaseLyr.GlobalID);
                                        }
                                    }
                                    else if (ProdGroupManager.AreLabels(new Entity[] { e }, p.ID).Any() || ProdGroupManager.GetLinkedLabels(p.ID, new Entity[] { e }).Count > 0)
                                    {
                                        e.Layer = bg.ID;
                                        usedLayerIDs.Add(bg.GlobalID);
                                    }
                                    else if (e is IXRARIX.BaseDesigner.Drawing.IConnectable)
                                    {
                                        IXRARIX.BaseDesigner.Drawing.IConnectable repair = (e as IXRARIX.BaseDesigner.Drawing.IConnectable);
                                        if (repair.ConnectionID >= 0)
                                        {
                                            IXRARIX.BaseDesigner.Information.ConnectionNode node = this.Connections.FindNode(repair.ConnectionID);
                                            if (node != null)
                                            {
                                                if (Connections.isBridgeConnection(node))
                                                {
                                                    if (bridge == null)
                                                    {
                                                        Layer globBridge = this.GlobalLayers.AddBridgeLayer(false);
                                                        foreach (BaseDesignerData p2 in GetLayoutOrSymbolGroupDesignerData())
                                                        {
                                                            if (p2.EntMgr != null && p2.EntMgr.Layers != null)
                                                            {
                                                                Layer parent = p2.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections);
                                                                Layer globChild = p2.EntMgr.Layers.AddLayer(globBridge.Name, globBridge.Color, globBridge.ColorMode, globBridge.Mode, parent, globBridge.IsSystemLayer, globBridge.ID);
                                                                if (p2.ID == p.ID)
                                                                {
                                                                    bridge = globChild;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    e.Layer = bridge.ID;
                                                    usedLayerIDs.Add(bridge.GlobalID);
                                                }
                                                else if (connectionLayers.ContainsKey(node.WireTypeID))
                                                {
                                                    e.Layer = connectionLayers[node.WireTypeID].ID;
                                                    usedLayerIDs.Add(connectionLayers[node.WireTypeID].GlobalID);
                                                }
                                                else
                                                {
                                                    IXRARIX.BaseDesigner.Information.Product prod = ProductSchedule.GetProduct(node.WireTypeID);
                                                    if (prod != null)
                                                    {
                                                        Layer globCon = this.GlobalLayers.AddConnectionChildLayer(prod.Label, false);

                                                        foreach (BaseDesignerData p2 in GetLayoutOrSymbolGroupDesignerData())
                                                        {
                                                            if (p2.EntMgr != null && p2.EntMgr.Layers != null)
                                                            {
                                                                Layer parent = p2.EntMgr.Layers.GetSystemLayerByType(LayerManager.SystemLayers.Connections);
                                                                Layer globChild = p2.EntMgr.Layers.AddLayer(globCon.Name, globCon.Color, globCon.ColorMode, globCon.Mode, parent, globCon.IsSystemLayer, globCon.ID);

                                                                if (p2.ID == p.ID)
                                                                {
                                                                    connectionLayers[node.WireTypeID] = globChild;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    if (connectionLayers.ContainsKey(node.WireTypeID))
                                                    {
                                                        e.Layer = connectionLayers[node.WireTypeID].ID;
                                                        usedLayerIDs.Add(connectionLayers[node.WireTypeID].GlobalID);
                                                    }
                                                    else
                                                    {
                                                        e.Layer = bg.ID;
                                                        usedLayerIDs.Add(bg.GlobalID);
                                                    }
                                                }

                                                // Skips the Background assignment below, which only
                                                // connectables without a resolvable node reach.
                                                continue;
                                            }
                                        }
                                        e.Layer = bg.ID;
                                        usedLayerIDs.Add(bg.GlobalID);
                                    }
                                    else if (e is RevisionCloud)
                                    {
                                        // The current revision layer is resolved while every
                                        // layout and symbol-group drawing temporarily refers to
                                        // the global tree; afterwards all those references are set
                                        // to null, including ones that were set before.
                                        foreach (BaseDesignerData p2 in GetLayoutOrSymbolGroupDesignerData())
                                        {
                                            if (p2.EntMgr != null && p2.EntMgr.Layers != null)
                                            {
                                                p2.EntMgr.Layers.GlobalLayers = GlobalLayers;
                                            }
                                        }

                                        Layer cur = p.EntMgr.GetCurrentRevisionLayer();
                                        e.Layer = cur.ID;
                                        usedLayerIDs.Add(cur.GlobalID);
                                        foreach (BaseDesignerData p2 in GetLayoutOrSymbolGroupDesignerData())
                                        {
                                            if (p2.EntMgr != null && p2.EntMgr.Layers != null)
                                            {
                                                p2.EntMgr.Layers.GlobalLayers = null;
                                            }
                                        }
                                    }
                                    else//if none of the above, move to background layer
                                    {
                                        e.Layer = bg.ID;
                                        usedLayerIDs.Add(bg.GlobalID);
                                    }
                                }
                            }
                            else
                            {
                                // The layer still exists, so its GlobalID is recorded as used and
                                // the group's entities are left untouched.
                                usedLayerIDs.Add(l2.GlobalID);
                            }
                        }
                    }
                }

                // Optional global layers whose ID, and every descendant's ID, is absent from
                // usedLayerIDs are removed from every drawing's local tree and then from the
                // global tree. Example: a wire-type connection layer with no wires anywhere is
                // dropped, while Revisions stays when any revision child holds a cloud.
                foreach (int globalID in optLayers)
                {
                    if (!usedLayerIDs.Contains(globalID))
                    {
                        Layer gl = GlobalLayers.GetLayer(globalID);
                        if (gl != null)
                        {
                            if (!GlobalLayerUsedWalk(gl, ref usedLayerIDs))
                            {
                                foreach (BaseDesignerData p2 in GetLayoutOrSymbolGroupDesignerData())
                                {
                                    if (p2.EntMgr != null && p2.EntMgr.Layers != null)
                                    {
                                        Layer l2 = p2.EntMgr.Layers.FindLayerFromGlobal(globalID);
                                        if (l2 != null)
                                        {
                                            p2.EntMgr.Layers.RemoveLayer(l2, false, false);
                                        }
                                    }
                                }

                                GlobalLayers.RemoveLayer(gl, false, false);
                            }
                        }
                    }
                }
                // The user is notified only when one of the two global checks or a local
                // reconciliation flagged corruption; viewports are resynchronized and the active
                // designer's layers panel is refreshed.
                if (corrupted)
                {
                    UI.ShowNotificationBar("Corrupted layers detected. VC will automatically add/merge/delete layers to resolve issues.", AppUIController.NotificationType.Information);
                    UI.ForceViewportLayersSync();
                    if (ActiveDesigner != null && ActiveDesigner.LayersPanel != null && ActiveDesigner.EntManager != null && ActiveDesigner.EntManager.Layers != null)
                    {
                        this.ActiveDesigner.LayersPanel.UpdateLayers(ActiveDesigner.EntManager.Layers);
                    }
                }
            }
        }

        /// <summary>
        /// True when the layer's ID or any descendant's ID is in the set; the IDs compared are
        /// global IDs, matching the GlobalIDs collected in usedLayerIDs.
        /// </summary>
        private bool GlobalLayerUsedWalk(Layer layer, ref HashSet<int> usedGlobals)
        {
            if (usedGlobals.Contains(layer.ID)) return true;
            foreach (Layer child in layer.GetChildren)
            {
                if (GlobalLayerUsedWalk(child, ref usedGlobals))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A global layer is kept when any layout or symbol-group drawing has a local layer that
        /// LayersMatch pairs with it, by name and system flag rather than by GlobalID; the children
        /// are then visited over a copied array because removals change the child list. An
        /// unmatched layer is removed without its children being visited.
        /// </summary>
        private void RemoveNonReferencedGlobalLayersWalk(Layer layer)
        {
            bool found = false;
            foreach (BaseDesignerData p in GetLayoutOrSymbolGroupDesignerData())
            {
                if (p.EntMgr != null && p.EntMgr.Layers != null)
                {
                    Layer l = p.EntMgr.Layers.GetAllLayers().FirstOrDefault(x => LayersMatch(x, layer));
                    if (l != null)
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (!found)
            {
                this.GlobalLayers.RemoveLayer(layer, false, false);
            }
            else
            {
                foreach (Layer l in layer.GetChildren.ToArray())
                {
                    this.RemoveNonReferencedGlobalLayersWalk(l);
                }
            }

        }

        /// <summary>
        /// Finds a global layer the corrupt local matches by name and merges the local into the
        /// layer already standing for that global: its ID maps to the survivor, its children move
        /// across and are checked recursively, and it is removed. With no matching global the local
        /// is removed outright. The localsPerGlobal indexer throws when no local was recorded for
        /// the matched global.
        /// </summary>
        private void FixCorruptedLocalLayersWalk(Layer layer, IXRARIX.BaseDesigner.EntityManager.EntityManager entMgr, ref Dictionary<int, int> matchMap, ref Dictionary<int, Layer> localsPerGlobal)
        {
            Layer matches = this.GlobalLayers.GetAllLayers().FirstOrDefault(x => LayersMatch(layer, x));
            if (matches != null)
            {
                Layer exists = localsPerGlobal[matches.ID];
                matchMap[layer.ID] = exists.ID;
                Layer[] kids = layer.GetChildren.ToArray();
                layer.RemoveChildren(kids);
                entMgr.Layers.RemoveLayer(layer, false, false);
                exists.AddChildren(kids);
                foreach (Layer k in kids)
                {
                    FixCorruptedLocalLayersWalk(k, entMgr, ref matchMap, ref localsPerGlobal);
                }
            }
            else
            {
                entMgr.Layers.RemoveLayer(layer, false, false);
            }
        }

        /// <summary>
        /// Compares one level of locals with one level of globals. A system local with negative
        /// GlobalID, a local whose global is missing, or one that does not match its global is
        /// collected as corrupt; non-system locals with negative GlobalID are left alone. Each
        /// global left unclaimed gets a new local under the local standing for its parent, and the
        /// walk then recurses into every matched pair's children.
        /// </summary>
        private void LocalLayerMismatchWalk(IEnumerable<Layer> locals, IEnumerable<Layer> globals, IXRARIX.BaseDesigner.EntityManager.EntityManager entMgr, ref Dictionary<int, int> matchMap, ref HashSet<Layer> corrupted, ref Dictionary<int, Layer> localsPerGlobal, ref bool isCorrupt)
        {
            HashSet<Layer> globalSet = new HashSet<Layer>();
            foreach (Layer g in globals)
            {
                globalSet.Add(g);
            }
            Dictionary<int, Layer> matchedIDs = new Dictionary<int, Layer>();
            foreach (Layer local in locals)
            {
                if (local.GlobalID < 0 && local.IsSystemLayer)
                {
                    corrupted.Add(local);
                    isCorrupt = true;
                }
                else
                {
                    if (local.GlobalID >= 0)
                    {
                        Layer corresponding = globals.FirstOrDefault(x => x.ID == local.GlobalID);
                        if (corresponding == null)
                        {
                            corrupted.Add(local);
                            isCorrupt = true;
                        }
                        else if (!LayersMatch(local, corresponding))
                        {
                            corrupted.Add(local);
                            isCorrupt = true;
                        }
                        else if (matchedIDs.ContainsKey(corresponding.ID))
                        {
                            // A second local pointing at an already claimed global is merged into
                            // the first: its ID maps to the survivor, its children move to the
                            // survivor and it is removed.
                            Layer exists = matchedIDs[corresponding.ID];
                            matchMap[local.ID] = exists.ID;
                            Layer[] kids = local.GetChildren.ToArray();
                            local.RemoveChildren(kids);
                            entMgr.Layers.RemoveLayer(local, false, false);
                            exists.AddChildren(kids);
                            isCorrupt = true;
                        }
                        else
                        {
                            matchedIDs.Add(corresponding.ID, local);
                            globalSet.Remove(corresponding);
                            localsPerGlobal.Add(corresponding.ID, local);
                        }
                    }
                }
            }
            foreach (Layer g in globalSet)
            {
                Layer parent = null;
                if (g.Parent != null)
                {
                    // Works because the walk goes top-down: the parent global was claimed or
                    // created at the level above and is already in localsPerGlobal.
                    parent = localsPerGlobal[g.Parent.ID];
                }
                Layer dup = entMgr.Layers.AddLayer(g.Name, g.Color, g.ColorMode, g.Mode, parent, g.IsSystemLayer, g.ID);
                matchedIDs.Add(g.ID, dup);
                localsPerGlobal.Add(g.ID, dup);
                isCorrupt = true;
            }
            foreach (int globalID in matchedIDs.Keys)
            {
                Layer matchingLocal = matchedIDs[globalID];
                Layer matchingGlobal = globals.FirstOrDefault(x => x.ID == globalID);
                // Recursion also happens when only the global side has children, so children
                // missing under a matched local are still created; matchedIDs includes locals
                // created in the loop above, whose globals are present in globals.
                if (matchingLocal.GetChildren.Count > 0 || matchingGlobal.GetChildren.Count > 0)
                {
                    LocalLayerMismatchWalk(matchingLocal.GetChildren.ToArray(), matchingGlobal.GetChildren.ToArray(), entMgr, ref matchMap, ref corrupted, ref localsPerGlobal, ref isCorrupt);
                }
            }
        }
        /// <summary>
        /// Copies a global layer into newMgr under newParent, passing its GlobalID, records old ID
        /// to new ID and recurses into children not yet mapped. Example: user layer 40 with child
        /// 41 under old system layer 3, mapped to 7, is copied under 7 and 41 under that copy.
        /// matchMap.Add throws when the layer itself was already mapped.
        /// </summary>
        private void ReparentLayersWalk(Layer layer, Layer newParent, IXRARIX.BaseDesigner.EntityManager.LayerManager newMgr, ref Dictionary<int, int> matchMap)
        {
            if (layer == null) return;
            Layer newLayer = newMgr.AddLayer(layer.Name, layer.Color, layer.ColorMode, layer.Mode, newParent, layer.IsSystemLayer, layer.GlobalID);
            matchMap.Add(layer.ID, newLayer.ID);
            foreach (Layer child in layer.GetChildren.ToArray())
            {
                if (!matchMap.ContainsKey(child.ID))
                {
                    ReparentLayersWalk(child, newLayer, newMgr, ref matchMap);
                }
            }
        }
        /// <summary>
        /// Looks for the revision's layer by name only under the system Revisions layer; the
        /// same-named child under Corrections is left untouched. Returns early without touching
        /// undo history when the system root or Revisions layer is missing; otherwise undo history
        /// is cleared even when no layer matched.
        /// </summary>
        public void DeleteRevisionLayer(RevisionHistory.RevisionItem rev)
        {
            Layer parent = this.GlobalLayers.GetSystemLayer();
            if (parent == null)
            {
                return;
            }
            Layer revsParent = parent.GetChildren.FirstOrDefault(x => x.Name == "Revisions" && x.IsSystemLayer);
            if (revsParent == null)
            {
                return;
            }
            string revName = RevisionHistory.GetRevisionLayerName(rev);
            Layer revLayer = revsParent.GetChildren.FirstOrDefault(x => x.Name == revName);
            if (revLayer != null)
            {
                HashSet<Layer> removedLayers = this.GlobalLayers.RemoveLayer(revLayer, false, false);
                foreach (BaseDesignerData d in this.DesignerData.Values)
                {
                    if (d.EntMgr != null && d.EntMgr.Layers != null)
                    {
                        foreach (Layer l in removedLayers)
                        {
                            Layer local = d.EntMgr.Layers.FindLayerFromGlobal(l.ID);
                            if (local != null)
                            {
                                // Entities are removed before their local layer so nothing is left
                                // referring to a removed layer ID; every DesignerData entry is
                                // visited, print drawings included.
                                d.EntMgr.RemoveEntities(d.EntMgr.GetEntitiesByLayer(local.ID, true));
                                d.EntMgr.Layers.RemoveLayer(local, false, false);
                            }
                        }
                    }
                }
            }

            UI.RaiseClearAllLayoutUndoHistory();
        }

        private void BuildGlobalLayers()
        {
            this.GlobalLayers = new LayerManager();
            this.GlobalLayers.CreateSampleLayers();
        }

        /// <summary>
        /// Looks for exactly one match among the candidates: a null candidate or a second match
        /// marks corruption, as does no match for a layer whose ID is not optional. With a match
        /// only system children are compared, against the match's children; an optional layer
        /// without a match ends the walk for that branch.
        /// </summary>
        private void CheckForCorruptLayersWalk(Layer layer, IEnumerable<Layer> potentialMatches, ref bool isCorrupt, ref HashSet<int> optionalLayers)
        {
            Layer match = null;
            foreach (Layer p in potentialMatches)
            {
                if (p == null)
                {
                    isCorrupt = true;
                    return;
                }
                if (LayersMatch(layer, p))
                {
                    if (match != null)
                    {
                        isCorrupt = true;
                        return;
                    }//multiple options
                    match = p;
                }
            }
            if (match == null && !optionalLayers.Contains(layer.ID))
            {
                isCorrupt = true;
                return;
            }

            if (match != null)
            {
                foreach (Layer child in layer.GetChildren)
                {
                    if (child.IsSystemLayer)
                    {
                        this.CheckForCorruptLayersWalk(child, match.GetChildren, ref isCorrupt, ref optionalLayers);
                        if (isCorrupt) { return; }
                    }
                }
            }
        }

        /// <summary>
        /// Two system layers whose parents are both system children and a's parent is Revisions or
        /// Corrections match only when both parents share that name and the layer names are equal
        /// or share the text before their first '-', which must not be the first character.
        /// Example: R1-A and R1-B match, R1 and R1-A do not. Any other pair matches on equal name
        /// and equal system flag, regardless of parent.
        /// </summary>
        private bool LayersMatch(Layer a, Layer b)
        {
            if (a.IsSystemLayer && b.IsSystemLayer && a.Parent != null && b.Parent != null)
            {
                if (a.Parent.Name == "Revisions" || a.Parent.Name == "Corrections")
                {
                    if (a.Parent.Name != b.Parent.Name) return false;

                    if (a.Name == b.Name) return true;
                    int aIndex = a.Name.IndexOf("-");
                    int bIndex = b.Name.IndexOf("-");
                    if (aIndex > 0 && bIndex > 0)
                    {
                        if (a.Name.Substring(0, aIndex) == b.Name.Substring(0, bIndex))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            if (a.Name == b.Name && a.IsSystemLayer == b.IsSystemLayer) return true;
            return false;
        }

        /// <summary>
        /// Removes the design and all its associated designer data from the project
        /// </summary>
        public Design RemoveDesign(Design space, BaseDesignerData.Kind? kind, bool checkForSymbolGroupInserts = true)
        {
            // When kind is given, a print packet counts as Print and any other design takes the
            // kind of its first designer data, which throws when the design lists no data; a
            // mismatch throws before anything is changed.
            if (kind != null)
            {
                BaseDesignerData.Kind foundKind = BaseDesignerData.Kind.Layout;
                if (space.isPrintPacket)
                {
                    foundKind = BaseDesignerData.Kind.Print;
                }
                else
                {
                    var data = instance.GetDrawingData(space.DesignerDataIDs.First());

                    foundKind = data.KindOfDesigner;
                }

                if (kind.Value != foundKind) { throw new System.Exception(string.Format("Design to Remove was not expected kind. Expected: {0}, Was: {1}", kind.Value, foundKind)); }
            }
            // Wires of the layout's products are removed from the connection tree and the
            // corrections manager is told the drawing is gone before any data is removed; the
            // drawing name gets a Print suffix only for print data.
            BaseDesignerData layoutDesign = space.GetLayoutDesigner();
            if (layoutDesign != null)
            {
                this.Connections.WireDeleted(layoutDesign.EntMgr.GetAllProducts(), layoutDesign.ID);
            }

            if (this.CorrectionManager != null && layoutDesign != null)
            {
                this.CorrectionManager.DrawingDeleted(layoutDesign.ID, layoutDesign.Name + (layoutDesign.KindOfDesigner == BaseDesignerData.Kind.Print ? " (Print)" : ""));
            }

            foreach (int i in space.DesignerDataIDs.ToArray()) //Add To Array b/c we delete
            {
                // Each removal also removes the ID from its design through GetSpaceFromDesignerID
                // and repeats the kind check, so a design mixing kinds throws part way through.
                this.RemoveDesignerData(i, kind, checkForSymbolGroupInserts);
            }

            this.Designs.Remove(space);
            // Deleting the design's data directory is best effort: both the error text and any
            // exception are discarded, and the project is marked dirty either way.
            try
            {
                string errs = "";
                FileIO.DeleteEntireDirectory(space.DesignDataPath, true, ref errs, false);
            }
            catch
            { }
            this.IsDirty = true;

            return space;
        }

        public Design AddDesign(string title, int id = 0)
        {
            // An id of zero or less asks GetNextDesignerID for a fresh one, so such values cannot
            // be used as explicit IDs; Designs must already exist, unlike the overload below,
            // which creates the list.
            Design s = new Design(title, "", id <= 0 ? this.GetNextDesignerID() : id);
            this.Designs.Add(s);
            return s;
        }

        public Design AddDesign(string title, string summary, int id)
        {
            // Uses the id as given, with no check against IDs already in use.
            Design s = new Design(title, summary, id);
            if (Designs == null) Designs = new List<Design>();
            this.Designs.Add(s);
            return s;
        }

        /// <summary>
        /// Assigns a fresh ID unless newID is false, lists it in the design, stores it in
        /// DesignerData, and for layout and symbol-group data links its layers to the current
        /// global tree; the data path override is cleared and both the project and the UI are
        /// marked dirty.
        /// </summary>
        public void RegisterNewDesignerData(Design d, IXRARIX.BaseDesigner.Project.BaseDesignerData data, bool newID = true)
        {
            if (newID)
            {
                data.ID = this.GetNextDesignerID();
            }
            data.DataPathOverride = null;
            d.DesignerDataIDs.Add(data.ID);
            this.AddDesignerData(data.ID, data);
            if (data.KindOfDesigner == BaseDesignerData.Kind.Layout || data.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup)
            {
                data.EntMgr.Layers.GlobalLayers = GlobalLayers;
            }
            this.IsDirty = true;
            if (this.UI != null) this.UI.SetIsDirty();
        }

        public BaseDesignerData AddDesignerData(int id, BaseDesignerData data)
        {
            if (this.DesignerData == null) this.DesignerData = new Dictionary<int, BaseDesignerData>();
            // Indexer assignment replaces any entry with the same ID instead of throwing.
            this.DesignerData[id] = data;
            return data;
        }

        public void RemoveDesignerData(int id, BaseDesignerData.Kind? kind, bool checkForSymbolGroupInserts = true)
        {
            // For a known ID a kind mismatch throws before any change; for layout data each
            // product insert that belongs to a symbol group is reported to that group as removed;
            // then the ID leaves its design and the dictionary. The clipboard, panel and zone
            // cleanup below runs for any ID, known or not.
            if (this.DesignerData != null && this.DesignerData.ContainsKey(id))
            {
                BaseDesignerData data = this.DesignerData[id];
                if (kind != null && data.KindOfDesigner != kind.Value) { throw new System.Exception(string.Format("Design to Remove was not expected kind. Expected: {0}, Was: {1}", kind.Value, data.KindOfDesigner)); }

                if (checkForSymbolGroupInserts && instance.SymGroupManager != null && data.EntMgr != null && data.KindOfDesigner == BaseDesignerData.Kind.Layout)
                {
                    foreach (ProductInsert insert in data.EntMgr.GetAllProducts())
                    {
                        var group = instance.SymGroupManager.GetGroup(insert.ProductID);
                        if (group != null)
                        {
                            group.RemovedInsert(data.ID, insert.ID);
                        }
                    }
                }
                Design space = GetSpaceFromDesignerID(id);
                if (space != null)
                    space.RemoveDesigner(id);
                this.DesignerData.Remove(id);
            }
            if (CopyPasteMgr?.ClipBoardSourceDesignerID == id)
            {
                CopyPasteMgr.ClearClipboard();
            }
            if (this.ProductSchedule.PanelMgr != null)
            {
                this.ProductSchedule.PanelMgr.DeletedDrawing(id);
            }
            if (this.ZoneManager != null)
            {
                this.ZoneManager.RemoveZones(this.ZoneManager.GetZonesByDrawing(id));
            }
        }

        /// <summary>
        /// Accepts every command and argument set, returning true unconditionally.
        /// </summary>
        public bool CanExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        public bool ExecuteCommandComplete(int CommandID, CommandArgs OptionalCommandArgs)
        {
            return true;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void RaiseSpacePropsChanged(Design space)
        {
            if (this.OnSpacePropsChanged != null)
                this.OnSpacePropsChanged(space);
        }

        public IXRARIX.BaseDesigner.EntityManager.EntityManager GetDrawingEntities(int id)
        {
            // Returns null for a null dictionary, an unknown ID, a null entry or data without an
            // entity manager.
            if (this.DesignerData != null && this.DesignerData.ContainsKey(id))
            {

                BaseDesignerData data = this.DesignerData[id];
                if (data != null && data.EntMgr != null)
                {
                    return data.EntMgr;
                }

            }
            return null;
        }

        public BaseDesignerData GetDrawingData(int id)
        {
            // Unlike GetDrawingEntities this throws when DesignerData is null; an unknown ID or a
            // null entry gives null.
            if (this.DesignerData.ContainsKey(id))
            {

                BaseDesignerData data = this.DesignerData[id];
                if (data != null)
                {
                    return data;
                }

            }
            return null;
        }

        public BaseDesignerData GetDrawingData(System.Guid id)
        {
            // Linear search over the dictionary values; when several entries share a guid the
            // first in enumeration order wins, and no match gives null.
            return this.DesignerData.Values.Where(x => x.Guid == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns a product for a given drawing and product insert ID
        /// </summary>
        /// <param name="drawingID">drawing ID</param>
        /// <param name="insertID">ProductInsert ID</param>
        public ProductInsert GetProductInsert(int drawingID, int insertID)
        {
            // Null when the drawing is unknown or has no entity manager, or when the entity is not
            // a ProductInsert, since the as cast turns any other entity into null.
            if (this.DesignerData.ContainsKey(drawingID)
                && DesignerData[drawingID].EntMgr != null)
            {
                return DesignerData[drawingID].EntMgr.GetEntity(insertID) as ProductInsert;
            }

            return null;
        }

        public void CreateTestingProperties()
        {
            // Resets the singleton through CreateProject and points every project path at fixed
            // subfolders of a folder under the machine-wide application data directory; the
            // product and submittal project paths hang off the Scratch folder.
            System.String intensityPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Visual Controls\1.8\";

            this.CreateProject();

            Instance.Properties.CommonApplicationPath = intensityPath;
            Instance.Properties.CommonProductsPath = intensityPath + @"Products\";
            Instance.Properties.CommonSubmittalPath = intensityPath + @"Submittals\";
            Instance.Properties.ProjectDataPath = intensityPath + @"Scratch\";
            Instance.Properties.ProjectProductsPath = Instance.Properties.ProjectDataPath + @"products\";
            Instance.Properties.ProjectTempPath = intensityPath + @"Scratch\";
            Instance.Properties.ProjectSubmittalPath = Instance.Properties.ProjectDataPath + @"Submittals\";

        }

        /// <summary>
        /// Return the Space associated with a given Designer
        /// </summary>
        /// <param name="id">the id of the desgniner</param>
        /// <returns>The Design associated with the given ID</returns>
        public Design GetSpaceFromDesignerID(int id)
        {

            // Returns the first design listing the ID among its designer data, or null; design IDs
            // themselves are not matched here.
            foreach (Design space in this.Designs)
            {

                foreach (int custID in space.DesignerDataIDs)
                {
                    if (custID == id)
                    {
                        return space;
                    }
                }

            }
            return null;

        }

        /// <summary>
        /// Return the space with a given designer id
        /// </summary>
        /// <param name="spaceID">the id of the desiger to look for</param>
        /// <returns>The desing with the given designer id</returns>
        public Design GetSpace(int spaceID)
        {

            // Matches design IDs only, not designer-data IDs, and returns null when none matches.
            foreach (Design space in this.Designs)
            {
                if (space.DesignID == spaceID)
                {
                    return space;
                }
            }
            return null;

        }

        public List<BaseDesignerData> ListOfAllDesigners()
        {
            // Only data reachable through a design is included; the list is sorted by Name, and
            // OrderBy is stable, so equal names keep design order.
            List<BaseDesignerData> list = new List<BaseDesignerData>();
            foreach (Design space in this.Designs)
            {
                foreach (int designID in space.DesignerDataIDs)
                {
                    BaseDesignerData d = Instance.GetDrawingData(designID);
                    if (d != null)
                        list.Add(d);
                }
            }
            list = list.OrderBy(x => x.Name).ToList();
            return list;
        }

        public void ClearIsDirtyFlags()
        {
            // Clears the project flag and each drawing's flag; null entries are skipped and the UI
            // is not notified.
            this.IsDirty = false;
            if (DesignerData != null && DesignerData.Values != null)
            {
                foreach (BaseDesignerData data in DesignerData.Values)
                {
                    if (data != null)
                    {
                        data.IsDirty = false;
                    }
                }
            }
        }

        public List<BaseDesignerData> GetLayoutDesignerData()
        {
            // Walks non-print designs in order and keeps only data of kind Layout, so other kinds
            // listed in those designs are excluded; returns an empty list when Designs is null.
            // Designs is read from the singleton while data lookups go through this object.
            List<BaseDesignerData> list = new List<BaseDesignerData>();
            if (Project.Instance.Designs != null)
            {
                foreach (Design space in Project.Instance.Designs.Where(x => !x.isPrintPacket))
                {
                    foreach (int designID in space.DesignerDataIDs)
                    {
                        BaseDesignerData d = this.GetDrawingData(designID);
                        if (d != null && d.KindOfDesigner == BaseDesignerData.Kind.Layout)
                            list.Add(d);
                    }
                }
            }
            return list;
        }

        public List<BaseDesignerData> GetLayoutOrSymbolGroupInsertDesignerData()
        {
            // Appends symbol-group data that SymGroupManager marks as group-insert drawings, found
            // through the dictionary rather than through designs; layouts come first, then
            // dictionary order.
            var toReturn = this.GetLayoutDesignerData();
            foreach (BaseDesignerData d in this.DesignerData.Values)
            {
                if (d.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup && SymGroupManager != null && SymGroupManager.isDrawingGroupInsertDrawing(d.ID))
                {
                    toReturn.Add(d);
                }
            }
            return toReturn;
        }

        public List<BaseDesignerData> GetLayoutOrSymbolGroupDesignerData()
        {
            // Appends every symbol-group entry in the dictionary, insert drawing or not, including
            // ones listed in no design; throws when DesignerData is null. The layer repair and
            // re-guid code iterates this list.
            var toReturn = this.GetLayoutDesignerData();
            foreach (BaseDesignerData d in this.DesignerData.Values)
            {
                if (d.KindOfDesigner == BaseDesignerData.Kind.SymbolGroup)
                {
                    toReturn.Add(d);
                }
            }
            return toReturn;
        }

        public List<BaseDesignerData> GetPrintDesignerData()
        {
            // Unlike GetLayoutDesignerData this throws when Designs is null; only data of kind
            // Print inside print packets is returned.
            List<BaseDesignerData> list = new List<BaseDesignerData>();
            foreach (Design space in Project.Instance.Designs)
            {
                if (space.isPrintPacket)
                {
                    foreach (int designID in space.DesignerDataIDs)
                    {
                        BaseDesignerData d = Project.Instance.GetDrawingData(designID);
                        if (d != null && d.KindOfDesigner == BaseDesignerData.Kind.Print)
                            list.Add(d);
                    }
                }
            }
            return list;
        }

        public int GetSpaceCount()
        {
            // Counts non-print designs only.
            int count = 0;
            foreach (Design space in this.Designs)
            {
                if (!space.isPrintPacket) count++;
            }
            return count;
        }

        public Design GetFirstPrintPacket()
        {
            // Returns the first print packet in list order; with none it creates and adds one, so
            // the result is not null.
            foreach (Design space in this.Designs)
            {
                if (space.isPrintPacket)
                {
                    return space;
                }
            }
            return this.AddPrintPacket();
        }

        public Design GetLayoutPrintPackage()
        {
            // Matches the first print packet whose title starts with "design", ignoring case; the
            // riser and supplemental lookups below match by substring instead.
            foreach (Design space in this.Designs)
            {
                if (space.isPrintPacket && space.Title.ToLowerInvariant().StartsWith("design"))
                {
                    return space;
                }
            }

            return null;
        }

        public Design GetRiserPrintPackage()
        {
            foreach (Design space in this.Designs)
            {
                if (space.isPrintPacket && space.Title.ToLower().Contains("riser"))
                {
                    return space;
                }
            }

            return null;
        }

        public Design GetSupplementalPrintPackage()
        {
            foreach (Design space in this.Designs)
            {
                if (space.isPrintPacket && space.Title.ToLower().Contains("supplemental"))
                {
                    return space;
                }
            }

            return null;
        }

        public Design AddPrintPacket()
        {
            // Titles follow the packet count: the first is "Print Pages", later ones get a number.
            // Example: with two packets present count is 3 and the title is "Print Pages 3". The
            // ID comes from GetNextDesignerID.
            int count = GetPrintPacketCount() + 1;
            string title = "Print Pages";
            if (count > 1) title += " " + count;
            Design printPacket = new Design(title, "", this.GetNextDesignerID());
            printPacket.isPrintPacket = true;
            this.Designs.Add(printPacket);
            return printPacket;
        }

        public int GetPrintPacketCount()
        {
            int count = 0;
            foreach (Design space in this.Designs)
            {
                if (space.isPrintPacket)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Cleans the resource folder of all unused resrouces
        /// </summary>
        public int CleanupFile()
        {
            // Sums the counts returned by each drawing's CleanResourceFolder; zero when there is
            // no data.
            int result = 0;
            if (DesignerData != null)
            {
                foreach (BaseDesignerData data in DesignerData.Values)
                {
                    result += data.CleanResourceFolder();
                }
            }
            return result;
        }

        public void CleanupBadImageFrames()
        {
            foreach (BaseDesignerData data in DesignerData.Values)
            {
                if (data.EntMgr != null)
                {
                    foreach (Entity e in data.EntMgr.GetAllEntities())
                    {
                        ImageFrame f = e as ImageFrame;
                        if (f != null)
                        {
                            // Symbol frames are checked by their file name, other frames by their
                            // active image path; a blank path or one that does not exist on disk
                            // causes removal.
                            string imagePath = f.Symbol ? f.Filename : f.GetActiveImagePath;
                            bool remove = false;
                            if (string.IsNullOrWhiteSpace(imagePath))
                            {
                                remove = true;
                            }
                            else if (!File.Exists(imagePath))
                            {
                                remove = true;
                            }

                            if (remove)
                            {
                                data.EntMgr.RemoveEntity(f, true);
                            }
                        }
                    }
                }
            }
        }

        public void CleanupZones()
        {
            // Iterates a copied array because zones are removed inside the loop. A zone with
            // outlines but no label gets a new label text on its outline's layer; a zone with a
            // label but no outlines loses both; a zone with neither is left alone.
            foreach (Zone z in ZoneManager.Zones.Values.ToArray())
            {
                if (z.LabelText == null && z.OutlineIDs != null && z.OutlineIDs.Any())
                {
                    BaseDesignerData d = this.GetDrawingData(z.DrawingID);
                    // When the drawing is gone, or the first outline is missing or not a polyline,
                    // the zone is removed instead of receiving a label.
                    if (d == null)
                    {
                        this.ZoneManager.RemoveZone(z);
                    }
                    else
                    {
                        Entity outline = this.GetEntity(new DrawingEntity(z.DrawingID, z.OutlineIDs.First()));
                        if (outline != null)
                        {
                            Polyline outlinePoly = outline as Polyline;
                            if (outlinePoly != null)
                            {
                                // The label starts half a unit right of and above the chosen
                                // corner; e.g. a corner at (10, 20, 0) puts the text at (10.5,
                                // 20.5, 0), with wipeout on and visibility taken from the
                                // drawing's zone-label flag.
                                Vector3 start = outlinePoly.FindCorner(false, true) + new Vector3(.5, .5, 0);
                                Text text = d.EntMgr.CreateText(start, z.Label, outlinePoly.Color, d.EntMgr.ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Bottom);
                                text.Layer = outlinePoly.Layer;
                                text.HasWipeout = true;
                                text.Visible = this.GetDrawingEntities(d.ID).ShowProductZoneLabels;
                                this.ZoneManager.LinkZoneToLabel(z, text);
                                continue;
                            }
                        }
                        this.ZoneManager.RemoveZone(z);
                    }
                }
                else if (z.LabelText != null)
                {
                    if (z.OutlineIDs == null || !z.OutlineIDs.Any())
                    {
                        BaseDesignerData d = this.GetDrawingData(z.DrawingID);
                        if (d == null)
                        {
                            this.ZoneManager.RemoveZone(z);
                        }
                        else
                        {
                            d.EntMgr.RemoveEntity(z.LabelText, true);
                            this.ZoneManager.RemoveZone(z);
                        }
                    }
                }
            }
        }

        public Entity GetEntity(DrawingEntity drawent)
        {
            // Null when the drawing is unknown or has no entity manager.
            IXRARIX.BaseDesigner.EntityManager.EntityManager drawingEnts = Instance.GetDrawingEntities(drawent.DrawingID);
            if (drawingEnts != null)
            {
                return drawingEnts.GetEntity(drawent.EntityID);
            }
            return null;
        }

        public Entity GetEntity(System.Guid drawingID, System.Guid entID)
        {
            var data = this.GetDrawingData(drawingID);
            if (data != null && data.EntMgr != null)
            {
                return data.EntMgr.GetEntity(entID);
            }
            return null;
        }

        public DrawingEntity GetEntity(System.Guid entID)
        {
            // Searches layout drawings only and returns a DrawingEntity with drawing ID -1 and
            // entity ID -1 instead of null when no drawing holds the guid.
            foreach (BaseDesignerData data in this.GetLayoutDesignerData())
            {
                if (data.EntMgr.GetEntity(entID) != null)
                {
                    return new DrawingEntity(data.ID, data.EntMgr.GetEntity(entID));
                }

            }
            return new DrawingEntity(-1, -1);
        }

        public List<IOutlineLabelController> GetRelevantLabelControllers(int drawingID)
        {
            // Order is zones, phases, product groups, then the drawing's room labels when the
            // drawing has an entity manager with room labels.
            List<IOutlineLabelController> controllers = new List<IOutlineLabelController>();
            if (ZoneManager != null)
            {
                controllers.Add(ZoneManager);
            }
            if (PhaseManager != null)
            {
                controllers.Add(PhaseManager);
            }
            if (ProdGroupManager != null)
            {
                controllers.Add(ProdGroupManager);
            }
            var ents = this.GetDrawingEntities(drawingID);
            if (ents != null && ents.RoomLabels != null)
            {
                controllers.Add(ents.RoomLabels);
            }

            return controllers;
        }

        public string GetNextDefaultRoomName()
        {
            // Collects lowercase labels that start with 'r' and are longer than five characters,
            // then picks the smallest n from 1 up whose "room n" is not taken. Example: labels
            // "Room 1" and "ROOM 3" give "Room 2"; labels of five characters or fewer, such as
            // "Room" or "R1", are ignored.
            HashSet<string> names = new HashSet<string>();
            foreach (BaseDesignerData data in this.GetLayoutDesignerData())
            {
                foreach (Room room in data.EntMgr.GetRooms())
                {
                    if (room.Label != null && room.Label.Length > 0)
                    {
                        string actual = room.Label.ToLowerInvariant();
                        if (actual[0] == 'r' && actual.Length > 5)
                        {
                            names.Add(actual);
                        }
                    }
                }
            }
            int val = 0;
            do
            {
                val++;
            }
            while (names.Contains("room " + val.ToString()));
            return "Room " + val.ToString();
        }

        #endregion


        public void UnLinkProjectToSync()
        {
            // Drops the sync record and both link guids, clears each product insert's address in
            // layout and symbol-group drawings, then gives the project new guids; with LastSync
            // null the next save deletes the sync file.
            LastSync = null;
            Properties.LANVATIAProjectGuid = System.Guid.Empty;
            Properties.LANVATIASiteGuid = System.Guid.Empty;

            foreach (BaseDesignerData d in instance.GetLayoutOrSymbolGroupDesignerData())
            {
                foreach (ProductInsert p in d.EntMgr.GetAllProducts())
                {
                    p.ClearAddress();
                }
            }

            ReGuidProject();

            UI.RaiseClearAllLayoutUndoHistory();  //since guids are different, can't undo past this point
            UI.RefreshLayoutDesigner();
        }
        /// <summary>
        /// Covers every DesignerData entry of any kind with its entities and layers, every schedule
        /// product, zone, phase and connection node; it assumes each entry has an entity manager
        /// with layers and that ZoneManager, PhaseManager and Connections are loaded.
        /// </summary>
        public void ReGuidProject()
        {
            //Create new guids for every guideable in the project
            foreach (var p in DesignerData)
            {
                p.Value.Guid = System.Guid.NewGuid();
                foreach (Entity e in p.Value.EntMgr.GetAllEntities())
                {
                    e.Guid = System.Guid.NewGuid();
                }
                foreach (Layer l in p.Value.EntMgr.Layers.GetAllLayers())
                {
                    l.Guid = System.Guid.NewGuid();
                }
            }
            foreach (IXRARIX.BaseDesigner.Information.Product prod in ProductSchedule.GetSchedule())
            {
                prod.Guid = System.Guid.NewGuid();
            }
            foreach (KeyValuePair<int, Zone> z in ZoneManager.Zones)
            {
                z.Value.Guid = System.Guid.NewGuid();
            }
            foreach (IXRARIX.BaseDesigner.Products.Phase p in PhaseManager.GetAllPhases())
            {
                p.Guid = System.Guid.NewGuid();
            }
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode node in Connections.GetAllNodesFlattened())
            {
                node.Guid = System.Guid.NewGuid();
            }
        }

        public void ReGuidDesigns(IEnumerable<int> ids)
        {
            // For the listed data IDs the data and all its entities get new guids and the owning
            // design's title is set to the data's Name, which throws when the data belongs to no
            // design. Connection nodes whose drawing, or whose parent's drawing, is in the list
            // then get new guids; ids is searched with Contains for every entry.
            if (ids == null) return;

            foreach (var p in DesignerData)
            {
                if (ids.Contains(p.Key))
                {
                    p.Value.Guid = System.Guid.NewGuid();
                    this.GetSpaceFromDesignerID(p.Key).Title = p.Value.Name;
                    foreach (Entity e in p.Value.EntMgr.GetAllEntities())
                    {
                        e.Guid = System.Guid.NewGuid();
                    }
                }
            }

            int total = 0;
            int count = 0;
            foreach (IXRARIX.BaseDesigner.Information.ConnectionNode node in Connections.GetAllNodesFlattened())
            {
                total++;
                if (ids.Contains(node.DrawingID))
                {
                    node.Guid = System.Guid.NewGuid();
                    count++;
                }
                else if (node.Parent != null && ids.Contains(node.Parent.DrawingID))
                {
                    node.Guid = System.Guid.NewGuid();
                    count++;
                }
            }
        }

        public void ReGuidForCloudUpload(Dictionary<System.Guid, System.Guid> drawIDMap, IEnumerable<System.Guid> backIDs, IEnumerable<System.Guid> drawableIDs, IEnumerable<System.Guid> prodDefIDs, IEnumerable<System.Guid> prodLocIDs, IEnumerable<System.Guid> roomIDs)
        {
            //Add Backgrounds and prodlocations (they overlap)
            HashSet<System.Guid> entIDs = new HashSet<System.Guid>();
            // Entity guid lists are merged into one set, so an entity appearing in several lists
            // is re-guided once.
            entIDs.UnionWith(backIDs);
            entIDs.UnionWith(drawableIDs);
            entIDs.UnionWith(prodLocIDs);
            entIDs.UnionWith(roomIDs);

            // Products whose guid is in prodDefIDs get new guids through ReGuidProduct; drawings
            // whose guid is a key of drawIDMap take the mapped guid, and their entities with a
            // guid in the merged set get new guids through ReGuidEntity.
            foreach (IXRARIX.BaseDesigner.Information.Product p in this.ProductSchedule.Items.Where(x => prodDefIDs.Contains(x.Guid)))
            {
                System.Guid newProdID = System.Guid.NewGuid();
                this.ProductSchedule.ReGuidProduct(p.ID, newProdID);
            }

            foreach (BaseDesignerData d in this.DesignerData.Values.Where(x => drawIDMap.ContainsKey(x.Guid)))
            {
                d.Guid = drawIDMap[d.Guid];
                foreach (Entity e in d.EntMgr.GetEntities<Entity>(x => entIDs.Contains(x.Guid)))
                {
                    d.EntMgr.ReGuidEntity(e.ID, System.Guid.NewGuid());
                }
            }
        }
        public string DeterminePanelLocation(int drawingID, int entID)
        {
            // Returns an empty string when the drawing, its entity manager or the product insert
            // is missing, and the bare drawing name when the insert has no room or an unlabeled
            // one. Otherwise it joins drawing name and room label and removes line breaks from the
            // result; e.g. drawing "Level 1" and room "Lobby" give "Level 1 - Lobby".
            BaseDesignerData bDesign = GetDrawingData(drawingID);
            if (bDesign == null || bDesign.EntMgr == null) return "";
            ProductInsert prod = bDesign.EntMgr.GetProductInstance(entID) as ProductInsert;
            if (prod == null) return "";
            Room room = bDesign.EntMgr.GetProductRoom(prod);

            if (room == null || string.IsNullOrWhiteSpace(room.Label))
                return bDesign.Name;
            return StringHelper.RemoveLineBreaks(string.Format("{0} - {1}", bDesign.Name, room.Label));
        }

    }
}
