/*
 * Constructs the designer: the base class receives title, summary, id and design, the form's
 * controls are built, and then a long run of command objects is registered with CMDController
 * under a category and a string key. Each command is constructed with this designer. Once every
 * command is registered, the constructor creates the undo/redo controller, moves bar1 to the top,
 * loads normal and disabled images for the toolbar buttons through RibbonXMLReader, and ends with
 * SetGridSnap. The steps share this instance's fields, so the controls must exist before their
 * images are assigned, and SetGridSnap runs only after everything else is in place.
 */
using System;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using IXRARIX.BaseDesigner.Commands;

using IXRARIX.OpenGLDesigner.Commands;

using IXRARIX.SharedData;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;

using DevComponents.DotNetBar.SuperGrid;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : IXRARIX.BaseDesigner.BaseDesigner
    {

        #region Constructor
        /// <summary>
        /// The four arguments go to BaseDesigner before any line of this body runs, so whatever the
        /// base constructor sets from them is already in place when the commands below are
        /// constructed with this instance.
        /// </summary>
        public OpenGLDesigner(string title, string summary, int id, IXRARIX.Project.Design design) : base(title, summary, id, design)
        {
            // Runs before any control field is used below; in the Windows Forms designer pattern
            // this call creates bar1 and the buttons whose images are set further down, so moving
            // it later would leave those fields unset when they are read.
            this.InitializeComponent();
            // GLParent is assigned only while it is still null, so if it already holds a designer
            // that value is kept and this instance does not replace it.
            if (GLParent == null) GLParent = this;
            // Assigned after InitializeComponent, so this is the name left on the control even if
            // the generated setup gave it a different one.
            this.Name = "OpenGLDesigner";

            //Regist CMDs            
            CMDController.RegisterCMD(new ZoomWindow(this), CommandCategory.View, "ZoomWindow");
            // Each registration pairs a new command object, built with this designer, with a
            // CommandCategory and a string key. The key is the third argument as written, not the
            // class name, and the category is the second argument, whatever the surrounding
            // heading says.
            CMDController.RegisterCMD(new ZoomRectangle(this), CommandCategory.View, "ZoomRectangle");
            CMDController.RegisterCMD(new ZoomAll(this), CommandCategory.View, "ZoomAll");
            CMDController.RegisterCMD(new ZoomIn(this), CommandCategory.View, "ZoomIn");
            CMDController.RegisterCMD(new ZoomOut(this), CommandCategory.View, "ZoomOut");
            // ToggleSnaps is registered in View with the zoom commands; the snap buttons it
            // relates to by name get their images near the end of this constructor.
            CMDController.RegisterCMD(new ToggleSnaps(this), CommandCategory.View, "ToggleSnaps");
            CMDController.RegisterCMD(new ZoomLast(this), CommandCategory.View, "ZoomLast");
            CMDController.RegisterCMD(new Pan(this), CommandCategory.View, "Pan");
            // The key here differs from the class name: RFConnections is registered as
            // "reviewRFConnections".
            CMDController.RegisterCMD(new RFConnections(this), CommandCategory.View, "reviewRFConnections");
            CMDController.RegisterCMD(new ZoomToCenter(this), CommandCategory.View, "ZoomToCenter");

            //Drafting
            CMDController.RegisterCMD(new Line(this), CommandCategory.Draw, "Line");
            CMDController.RegisterCMD(new Arrow(this), CommandCategory.Draw, "Arrow");
            CMDController.RegisterCMD(new Curve2Pnt(this), CommandCategory.Draw, "Curve2Pnt");
            CMDController.RegisterCMD(new ClosedPolyline(this), CommandCategory.Draw, "ClosedPolyline");

            CMDController.RegisterCMD(new Circle(this), CommandCategory.Draw, "Circle");
            // PlaceProduct and PlaceOrientProduct are the only registrations in this constructor
            // that pass two further arguments, null and false, after the key; every other call
            // ends at the key.
            CMDController.RegisterCMD(new PlaceProduct(this), CommandCategory.Draw, "Place", null, false);
            CMDController.RegisterCMD(new PlaceOrientProduct(this), CommandCategory.Draw, "PlaceOrient", null, false);
            CMDController.RegisterCMD(new nGon(this), CommandCategory.Draw, "nGon");
            // DrawArc is registered under "Arc" rather than its class name, and DrawText further
            // down is registered under "Text".
            CMDController.RegisterCMD(new DrawArc(this), CommandCategory.Draw, "Arc");

            CMDController.RegisterCMD(new Rectangle(this), CommandCategory.Draw, "Rectangle");
            CMDController.RegisterCMD(new Rectangle2pt(this), CommandCategory.Draw, "Rectangle2pt");
            CMDController.RegisterCMD(new DrawText(this), CommandCategory.Draw, "Text");
            CMDController.RegisterCMD(new PlaceImage(this), CommandCategory.Draw, "PlaceImage");

            // The import and export commands also take CommandCategory.Draw, because the category
            // comes only from the second argument and not from what the command does.
            CMDController.RegisterCMD(new ImportVisual(this), CommandCategory.Draw, "ImportVisual");
            CMDController.RegisterCMD(new ImportCAD(this), CommandCategory.Draw, "ImportCAD");
            CMDController.RegisterCMD(new ExportCAD(this), CommandCategory.Draw, "ExportCAD");
            CMDController.RegisterCMD(new ExportCADSelection(this), CommandCategory.Draw, "ExportCADSelection");
            CMDController.RegisterCMD(new RevCloud(this), CommandCategory.Draw, "RevCloud");

            CMDController.RegisterCMD(new RevCloudRectangular(this), CommandCategory.Draw, "RevCloudRectangular");
            CMDController.RegisterCMD(new Hatch(this), CommandCategory.Draw, "Hatch");
            CMDController.RegisterCMD(new HatchRectangular(this), CommandCategory.Draw, "HatchRectangular");

            //Preview
            CMDController.RegisterCMD(new CreateCorrection(this), CommandCategory.OptionsControl, "CreateCorrection");
            // The categories under this heading are mixed. The correction, note callout and note
            // style commands take OptionsControl, while the two attenuation commands take Draw.
            // PlaceKeyNoteCallout is keyed "PlaceNoteCallout".
            CMDController.RegisterCMD(new PlaceKeyNoteCallout(this), CommandCategory.OptionsControl, "PlaceNoteCallout");
            CMDController.RegisterCMD(new ToggleNoteDisplayStyle(this), CommandCategory.OptionsControl, "ToggleNoteDisplayStyle");
            CMDController.RegisterCMD(new AttenuationPolygon(this), CommandCategory.Draw, "AttenuationPolygon");
            // AttenuationRectangle, like AttenuationPolygon above it, is registered as Draw, not
            // OptionsControl.
            CMDController.RegisterCMD(new AttenuationRectangle(this), CommandCategory.Draw, "AttenuationRectangle");

            //Draw Management
            CMDController.RegisterCMD(new Group(this), CommandCategory.Draw, "Group");
            CMDController.RegisterCMD(new UnGroup(this), CommandCategory.Draw, "UnGroup");
            // Product grouping by rectangle and by polygon, and symbol grouping after them, share
            // the Draw category with Group and UnGroup.
            CMDController.RegisterCMD(new ProdGroupRectangle(this), CommandCategory.Draw, "ProdGroupRectangle");
            CMDController.RegisterCMD(new ProdGroupPoly(this), CommandCategory.Draw, "ProdGroupPoly");
            CMDController.RegisterCMD(new SymbolGroup(this), CommandCategory.Draw, "SymbolGroup");

            //Edit
            CMDController.RegisterCMD(new Undo(this), CommandCategory.Edit, "Undo");
            // Undo and Redo are registered as ordinary commands before UndoRedo is assigned near
            // the end of the constructor, so the controller built there does not yet exist when
            // these two are constructed.
            CMDController.RegisterCMD(new Redo(this), CommandCategory.Edit, "Redo");
            CMDController.RegisterCMD(new Move(this), CommandCategory.Edit, "Move");
            CMDController.RegisterCMD(new SplineEdit(this), CommandCategory.Edit, "SplineEdit");
            CMDController.RegisterCMD(new TextEdit(this), CommandCategory.Edit, "TextEdit");
            CMDController.RegisterCMD(new Copy(this), CommandCategory.Edit, "Copy");
            // Erase is registered under the key "Delete", not "Erase".
            CMDController.RegisterCMD(new Erase(this), CommandCategory.Edit, "Delete");
            CMDController.RegisterCMD(new Scale(this), CommandCategory.Edit, "Scale");
            CMDController.RegisterCMD(new ScaleByReference(this), CommandCategory.Edit, "ScaleByReference");
            CMDController.RegisterCMD(new Rotate(this), CommandCategory.Edit, "Rotate");
            // The namespace qualifier is needed because both System and
            // IXRARIX.OpenGLDesigner.Commands are imported and each supplies a type named Array,
            // which makes a bare Array ambiguous; Commands.Array resolves against the enclosing
            // IXRARIX.OpenGLDesigner namespace.
            CMDController.RegisterCMD(new Commands.Array(this), CommandCategory.Edit, "Array");
            CMDController.RegisterCMD(new ArrayByQuantity(this), CommandCategory.Edit, "ArrayByQuantity");
            CMDController.RegisterCMD(new Offset(this), CommandCategory.Edit, "Offset");
            CMDController.RegisterCMD(new Trim(this), CommandCategory.Edit, "Trim");
            CMDController.RegisterCMD(new LineEdit(this), CommandCategory.Edit, "LineEdit");
            CMDController.RegisterCMD(new MatchProperties(this), CommandCategory.Edit, "MatchProperties");
            CMDController.RegisterCMD(new CropImage(this), CommandCategory.Edit, "CropImage");
            CMDController.RegisterCMD(new CropImagePoly(this), CommandCategory.Edit, "CropImagePoly");
            CMDController.RegisterCMD(new CropImageReset(this), CommandCategory.Edit, "CropImageReset");
            CMDController.RegisterCMD(new Mirror(this), CommandCategory.Edit, "Mirror");
            // Select is keyed "Select Objects", the only key in this constructor that contains a
            // space.
            CMDController.RegisterCMD(new Select(this), CommandCategory.Edit, "Select Objects");

            //Product Commands
            CMDController.RegisterCMD(new ZoneSelect(this), CommandCategory.OptionsControl, "ZoneSelect");
            // The zone, product-type, label and schedule commands in this group all use
            // CommandCategory.OptionsControl.
            CMDController.RegisterCMD(new ZoneDelete(this), CommandCategory.OptionsControl, "ZoneDelete");
            CMDController.RegisterCMD(new ProductTypeSelect(this), CommandCategory.OptionsControl, "ProductTypeSelect");
            CMDController.RegisterCMD(new MoveBlockLabel(this), CommandCategory.OptionsControl, "MoveBlockLabel");
            // ResetLabelLocation is keyed "ResetLabel", and ToggleProductVisibility two lines down
            // is keyed "ToggleProduct"; in both cases the key is shorter than the class name.
            CMDController.RegisterCMD(new ResetLabelLocation(this), CommandCategory.OptionsControl, "ResetLabel");
            CMDController.RegisterCMD(new DrawSchedule(this), CommandCategory.OptionsControl, "DrawSchedule");
            CMDController.RegisterCMD(new ToggleProductVisibility(this), CommandCategory.OptionsControl, "ToggleProduct");
            CMDController.RegisterCMD(new SplineBreak(this), CommandCategory.OptionsControl, "SplineBreak");
            CMDController.RegisterCMD(new SplineBreakReset(this), CommandCategory.OptionsControl, "SplineBreakReset");
            CMDController.RegisterCMD(new FindAndReplaceEnt(this), CommandCategory.OptionsControl, "FindAndReplaceEnt");
            CMDController.RegisterCMD(new PhasePolyline(this), CommandCategory.OptionsControl, "PhasePolyline");
            CMDController.RegisterCMD(new PhaseRectangle(this), CommandCategory.OptionsControl, "PhaseRectangle");
            // RelabelNetworkDevices is the last of this group and, like the rest, goes into
            // OptionsControl.
            CMDController.RegisterCMD(new RelabelNetworkDevices(this), CommandCategory.OptionsControl, "RelabelNetworkDevices");
            //Sync Changes Commands
            CMDController.RegisterCMD(new SyncChanges(this), CommandCategory.OptionsControl, "ShowSyncChanges");
            // SyncChanges is registered above as "ShowSyncChanges", while this toggle keeps its
            // class name as its key.
            CMDController.RegisterCMD(new ToggleSyncChanges(this), CommandCategory.OptionsControl, "ToggleSyncChanges");

            CMDController.RegisterCMD(new ToggleLabelVisibility(this), CommandCategory.OptionsControl, "ToggleLabel");
            CMDController.RegisterCMD(new ToggleCadStyle(this), CommandCategory.OptionsControl, "ToggleCadStyle");

            //Sensor Patterns
            CMDController.RegisterCMD(new SensorPatternFOV(this), CommandCategory.OptionsControl, "SensorPatternFOV");
            // All five sensor pattern commands, including the ones that toggle and turn patterns
            // off, take OptionsControl.
            CMDController.RegisterCMD(new SensorPatternRing(this), CommandCategory.OptionsControl, "SensorPatternRing");
            CMDController.RegisterCMD(new SensorPatternRingFill(this), CommandCategory.OptionsControl, "SensorPatternRingFill");
            CMDController.RegisterCMD(new ToggleSensorPatterns(this), CommandCategory.OptionsControl, "ToggleSensorPatterns");
            CMDController.RegisterCMD(new TurnSensorPatternsOff(this), CommandCategory.OptionsControl, "TurnSensorPatternsOff");

            //Labels
            CMDController.RegisterCMD(new ToggleZoneLabelVisibility(this), CommandCategory.OptionsControl, "ToggleZoneLabel");
            CMDController.RegisterCMD(new ToggleTagVisibility(this), CommandCategory.OptionsControl, "ToggleTag");
            CMDController.RegisterCMD(new ToggleSwitchIxnotiaVisibility(this), CommandCategory.OptionsControl, "ToggleSwitchIxnotiaVisibility");
            CMDController.RegisterCMD(new ToggleWattageVisiblity(this), CommandCategory.OptionsControl, "ToggleWattageVisiblity");
            // ChangeLabelSize sits with the label visibility toggles and shares their
            // OptionsControl category.
            CMDController.RegisterCMD(new ChangeLabelSize(this), CommandCategory.OptionsControl, "ChangeLabelSize");

            // The two layer commands take OptionsControl.
            CMDController.RegisterCMD(new LayerHide(this), CommandCategory.OptionsControl, "LayerHide");
            CMDController.RegisterCMD(new LayerSelect(this), CommandCategory.OptionsControl, "LayerSelect");

            CMDController.RegisterCMD(new ToggleRoomLabels(this), CommandCategory.OptionsControl, "ToggleRoomLabels");
            CMDController.RegisterCMD(new ToggleCatalogDisplay(this), CommandCategory.OptionsControl, "ToggleCatalogDisplay");
            CMDController.RegisterCMD(new TogglePIDDisplay(this), CommandCategory.OptionsControl, "TogglePIDDisplay");
            // ResetPIDDisplay is registered next to TogglePIDDisplay as a separate command with
            // its own key.
            CMDController.RegisterCMD(new ResetPIDDisplay(this), CommandCategory.OptionsControl, "ResetPIDDisplay");
            CMDController.RegisterCMD(new ChangeControlBlockSize(this), CommandCategory.OptionsControl, "ChangeControlBlockSize");


            CMDController.RegisterCMD(new ToggleWireLengthLabels(this), CommandCategory.OptionsControl, "ToggleWireLengthLabels");
            // The key repeats the class name exactly, letter for letter, as do most keys in this
            // group.
            CMDController.RegisterCMD(new UpdateWireLabelVisibilites(this), CommandCategory.OptionsControl, "UpdateWireLabelVisibilites");
            CMDController.RegisterCMD(new ToggleRadioRange(this), CommandCategory.OptionsControl, "ToggleRadioRange");
            CMDController.RegisterCMD(new ToggleWirelessRoomAssignments(this), CommandCategory.OptionsControl, "ToggleWirelessRoomAssignments");
            CMDController.RegisterCMD(new ToggleLoadIxnotiaVisiblity(this), CommandCategory.OptionsControl, "ToggleLoadIxnotiaVisiblity");
            CMDController.RegisterCMD(new ToggleNPS(this), CommandCategory.OptionsControl, "ToggleNPS");
            CMDController.RegisterCMD(new TogglePlugLoad(this), CommandCategory.OptionsControl, "TogglePlugLoad");
            CMDController.RegisterCMD(new ToggleDeviceAddressVisibility(this), CommandCategory.OptionsControl, "ToggleDeviceAddressVisibility");

            // AddSensorPoint and AddConnectionPoint are registered in OptionsControl, not Draw.
            CMDController.RegisterCMD(new AddSensorPoint(this), CommandCategory.OptionsControl, "AddSensorPoint");
            CMDController.RegisterCMD(new AddConnectionPoint(this), CommandCategory.OptionsControl, "AddConnectionPoint");

            //Debug
            CMDController.RegisterCMD(new DispDebugDepthBufferSave(this), CommandCategory.View, "DepthBufferSave");
            // Under this heading most commands take CommandCategory.View, but several further down
            // take OptionsControl and two take CommandCategory.Debug, so the heading does not tell
            // which category a command lands in. DispDebugDepthBufferSave above is keyed
            // "DepthBufferSave".
            CMDController.RegisterCMD(new DispDebugFontMapSave(this), CommandCategory.View, "DispDebugFontMapSave");
            CMDController.RegisterCMD(new DispDebugDispModeToggle(this), CommandCategory.View, "DispModeToggle");
            CMDController.RegisterCMD(new DispDebugEdgeDispToggle(this), CommandCategory.View, "EdgeDispToggle");
            CMDController.RegisterCMD(new DispDebugDrawSpeedTest(this), CommandCategory.View, "DrawSpeedTest");
            CMDController.RegisterCMD(new DebugLoadProducts(this), CommandCategory.View, "DebugLoadProducts");
            CMDController.RegisterCMD(new DispDebugPickBufferSave(this), CommandCategory.View, "PickBufferSave");
            // Each compass view and the plan view is a separate command object with its own key
            // rather than one command with a direction setting.
            CMDController.RegisterCMD(new DispDebugViewNorth(this), CommandCategory.View, "ViewNorth");
            CMDController.RegisterCMD(new DispDebugViewNE(this), CommandCategory.View, "ViewNE");
            CMDController.RegisterCMD(new DispDebugViewNW(this), CommandCategory.View, "ViewNW");
            CMDController.RegisterCMD(new DispDebugViewEast(this), CommandCategory.View, "ViewEast");
            CMDController.RegisterCMD(new DispDebugViewWest(this), CommandCategory.View, "ViewWest");
            CMDController.RegisterCMD(new DispDebugViewSouth(this), CommandCategory.View, "ViewSouth");
            CMDController.RegisterCMD(new DispDebugViewSE(this), CommandCategory.View, "ViewSE");
            CMDController.RegisterCMD(new DispDebugViewSW(this), CommandCategory.View, "ViewSW");
            CMDController.RegisterCMD(new DispDebugViewPlan(this), CommandCategory.View, "ViewPlan");
            CMDController.RegisterCMD(new DispDebugCrossHairs(this), CommandCategory.View, "CrossHairs");
            CMDController.RegisterCMD(new DispDebugTogglePerspective(this), CommandCategory.View, "TogglePerspective");
            CMDController.RegisterCMD(new DispDebugImportDisplayData(this), CommandCategory.View, "ImportDispData");
            CMDController.RegisterCMD(new DispDebugExportDispFile(this), CommandCategory.View, "ExportDispData");
            CMDController.RegisterCMD(new DispDebugMouseRotateToggle(this), CommandCategory.View, "MouseRotate");

            // ImportCADSymbolFolder is registered under View, although ImportCAD above is
            // registered under Draw.
            CMDController.RegisterCMD(new ImportCADSymbolFolder(this), CommandCategory.View, "ImportCADSymbolFolder");

            CMDController.RegisterCMD(new DebugFMAdd(this), CommandCategory.View, "DebugFMAdd");
            CMDController.RegisterCMD(new DebugFMEdit(this), CommandCategory.View, "DebugFMEdit");
            CMDController.RegisterCMD(new DebugFMDelete(this), CommandCategory.View, "DebugFMDelete");
            // DebugDownSave is the only one of these four commands that takes OptionsControl
            // rather than View.
            CMDController.RegisterCMD(new DebugDownSave(this), CommandCategory.OptionsControl, "DebugDownSave");

            CMDController.RegisterCMD(new DebugLightSettings(this), CommandCategory.View, "DebugLightSettings");
            CMDController.RegisterCMD(new DebugPatternLights(this), CommandCategory.View, "DebugPatternLights");
            CMDController.RegisterCMD(new DebugViewClipping(this), CommandCategory.View, "DebugViewClipping");

            // From here to the end of the list every command takes OptionsControl, except
            // DebugPrintSmartRoomData and ShowDisplayFunctions, which take CommandCategory.Debug.
            CMDController.RegisterCMD(new DebugCreateError(this), CommandCategory.OptionsControl, "DebugCreateError");
            CMDController.RegisterCMD(new DebugRectilinearLines(this), CommandCategory.OptionsControl, "DebugRectilinearLines");
            CMDController.RegisterCMD(new AutoRoomGenerator(this), CommandCategory.OptionsControl, "AutoRoomGenerator");

            CMDController.RegisterCMD(new ConvertCadToImage(this), CommandCategory.OptionsControl, "ConvertCadToImage");

            CMDController.RegisterCMD(new DebugAddDCHub(this), CommandCategory.OptionsControl, "DebugAddDCHub");

            CMDController.RegisterCMD(new DebugEncryptFile(this), CommandCategory.OptionsControl, "DebugEncryptFile");
            CMDController.RegisterCMD(new DebugDecryptFile(this), CommandCategory.OptionsControl, "DebugDecryptFile");
            CMDController.RegisterCMD(new DebugRFCalculations(this), CommandCategory.OptionsControl, "DebugRFCalculations");
            // The four Nuke commands and the two Regenerate commands after them are registered
            // like any other command, under OptionsControl and with no extra arguments.
            CMDController.RegisterCMD(new NukeRFGrid(this), CommandCategory.OptionsControl, "NukeRFGrid");
            CMDController.RegisterCMD(new NukeConnections(this), CommandCategory.OptionsControl, "NukeConnections");
            CMDController.RegisterCMD(new NukeLayerManager(this), CommandCategory.OptionsControl, "NukeLayerManager");
            CMDController.RegisterCMD(new NukeEntities(this), CommandCategory.OptionsControl, "NukeEntities");
            CMDController.RegisterCMD(new RegenerateSymbols(this), CommandCategory.OptionsControl, "RegenerateSymbols");
            CMDController.RegisterCMD(new RegenerateProductProperties(this), CommandCategory.OptionsControl, "RegenerateProductProperties");
            CMDController.RegisterCMD(new FlattenBackgroundLines(this), CommandCategory.OptionsControl, "FlattenBackgroundLines");

            CMDController.RegisterCMD(new DebugSaveEntsToBin(this), CommandCategory.OptionsControl, "DebugSaveEntsToBin");
            CMDController.RegisterCMD(new DebugSaveBlank(this), CommandCategory.OptionsControl, "DebugSaveBlank");

            CMDController.RegisterCMD(new RebuildFromConnections(this), CommandCategory.OptionsControl, "RebuildFromConnections");


            // The three SOO generation commands share OptionsControl and differ only in class and
            // key.
            CMDController.RegisterCMD(new GenerateSOOByCapability(this), CommandCategory.OptionsControl, "GenerateSOOByCapability");
            CMDController.RegisterCMD(new GenerateSOOByName(this), CommandCategory.OptionsControl, "GenerateSOOByName");
            CMDController.RegisterCMD(new GenerateSOOByRoom(this), CommandCategory.OptionsControl, "GenerateSOOByRoom");


            CMDController.RegisterCMD(new nppManyToOne(this), CommandCategory.OptionsControl, "nppManyToOne");

            // CreateTypical and InsertTypical are registered together as separate commands in
            // OptionsControl.
            CMDController.RegisterCMD(new CreateTypical(this), CommandCategory.OptionsControl, "CreateTypical");
            CMDController.RegisterCMD(new InsertTypical(this), CommandCategory.OptionsControl, "InsertTypical");
            CMDController.RegisterCMD(new SelectCustomLegendImage(this), CommandCategory.OptionsControl, "SelectCustomLegendImage");

            // This is one of only two registrations using CommandCategory.Debug; the other is
            // ShowDisplayFunctions two lines below.
            CMDController.RegisterCMD(new DebugPrintSmartRoomData(this), CommandCategory.Debug, "DebugPrintSmartRoomData");

            CMDController.RegisterCMD(new ShowDisplayFunctions(this), CommandCategory.Debug, "ShowDisplayFunctions");

            CMDController.RegisterCMD(new ChangeProductDesign(this), CommandCategory.OptionsControl, "ChangeProductDesign");

            CMDController.RegisterCMD(new DebugNetMap(this), CommandCategory.OptionsControl, "DebugNetMap");

            // This is the last registration, so every command is in CMDController before the undo
            // controller and the button images below are set up.
            CMDController.RegisterCMD(new ImportSensorView(this), CommandCategory.OptionsControl, "ImportSensorView");



            // UndoRedo is assigned only here, after all the command objects above have been
            // constructed, so none of their constructors could reach this controller; it receives
            // this designer and the value 20.
            this.UndoRedo = new UndoCommandController(this, 20);

            //Move the bar to the topmost position
            this.bar1.Top = 0;

            // One size, 20, is used for every button image and disabled image below; only the two
            // toggle images are requested with their own pair of size values.
            int iconSize = 20;
            this.btnZoomAll.Image = RibbonXMLReader.IconHelper("zoomAll", iconSize);
            // btnZoomExtents is given the icon named "zoomWindow", not a name taken from the
            // button's own name.
            this.btnZoomExtents.Image = RibbonXMLReader.IconHelper("zoomWindow", iconSize);
            this.btnZoomIn.Image = RibbonXMLReader.IconHelper("zoomIn", iconSize);
            this.btnZoomOut.Image = RibbonXMLReader.IconHelper("zoomOut", iconSize);
            this.btnZoomLast.Image = RibbonXMLReader.IconHelper("zoomPrevious", iconSize);

            this.btnPan.Image = RibbonXMLReader.IconHelper("Pan", iconSize);

            // Each of the five filter buttons gets a normal image here and a disabled image
            // further down under the same name string. Changing a name in one place without the
            // other would give the two states different icons.
            this.btnFilterProduct.Image = RibbonXMLReader.IconHelper("symbol", iconSize);
            this.btnFilterConnection.Image = RibbonXMLReader.IconHelper("Wiring", iconSize);
            this.btnFilterRooms.Image = RibbonXMLReader.IconHelper("Room", iconSize);
            this.btnFilterBackground.Image = RibbonXMLReader.IconHelper("Polygon", iconSize);
            this.btnFilterImage.Image = RibbonXMLReader.IconHelper("backgroundFilter", iconSize);

            // The snap icon names are passed with the case and spacing shown, for example "OnSnap
            // Center" beside "onsnap endpoint", and the DisabledIconHelper calls below repeat each
            // of them exactly.
            this.btnSnapCenter.Image = RibbonXMLReader.IconHelper("OnSnap Center", iconSize);
            this.btnSnapEndpoint.Image = RibbonXMLReader.IconHelper("onsnap endpoint", iconSize);
            this.btnSnapIntersection.Image = RibbonXMLReader.IconHelper("onsnap intersect", iconSize);
            this.btnSnapMidpoint.Image = RibbonXMLReader.IconHelper("onsnap midpoint", iconSize);
            this.btnSnapPerp.Image = RibbonXMLReader.IconHelper("onsnap perpendicular", iconSize);
            this.btnSnapGrid.Image = RibbonXMLReader.IconHelper("OnSnap Grid", iconSize);
            // btnOrthoOnOff gets only a normal image; like the zoom and pan buttons, it is given
            // no DisabledImage in this constructor.
            this.btnOrthoOnOff.Image = RibbonXMLReader.IconHelper("Ortho", iconSize);

            // The toggle images are stored in fields rather than assigned to a button here, and
            // are requested with two size values, 32 and 16, instead of iconSize.
            this.toggleOff = RibbonXMLReader.IconHelper("ToggleOff textless", 32, 16);
            this.toggleOn = RibbonXMLReader.IconHelper("ToggleOn textless", 32, 16);

            // Disabled images are set only for the five filter buttons and the six snap buttons,
            // each reusing the name string that its Image call used above.
            this.btnFilterProduct.DisabledImage = RibbonXMLReader.DisabledIconHelper("symbol", iconSize);
            this.btnFilterConnection.DisabledImage = RibbonXMLReader.DisabledIconHelper("Wiring", iconSize);
            this.btnFilterRooms.DisabledImage = RibbonXMLReader.DisabledIconHelper("Room", iconSize);
            this.btnFilterBackground.DisabledImage = RibbonXMLReader.DisabledIconHelper("Polygon", iconSize);
            this.btnFilterImage.DisabledImage = RibbonXMLReader.DisabledIconHelper("backgroundFilter", iconSize);

            this.btnSnapCenter.DisabledImage = RibbonXMLReader.DisabledIconHelper("OnSnap Center", iconSize);
            this.btnSnapEndpoint.DisabledImage = RibbonXMLReader.DisabledIconHelper("onsnap endpoint", iconSize);
            this.btnSnapIntersection.DisabledImage = RibbonXMLReader.DisabledIconHelper("onsnap intersect", iconSize);
            this.btnSnapMidpoint.DisabledImage = RibbonXMLReader.DisabledIconHelper("onsnap midpoint", iconSize);
            this.btnSnapPerp.DisabledImage = RibbonXMLReader.DisabledIconHelper("onsnap perpendicular", iconSize);
            this.btnSnapGrid.DisabledImage = RibbonXMLReader.DisabledIconHelper("OnSnap Grid", iconSize);

            // Called last, once the controls, commands, undo controller and every image are in
            // place, so anything it reads from this designer has already been set.
            SetGridSnap();

        }

        #endregion



    }
}
