/*
 * Hosts a print-page editor on top of the OpenGL designer, where the page's content lives in
 * PrintDesignerData as a PageItemController of page items whose DrawData entities are pushed into
 * the scene. SetDesignerData swaps a data block into the form, and ActivateDesigner then
 * regenerates risers when required, updates page items, locks or unlocks the ribbon and layers,
 * sets the page size and rebuilds the scene. ExecuteCommand maps ribbon command names to
 * registered commands and carries the current selection into the new command, and CommandEnded
 * falls back to PrintSelect whenever no command is running. Refresh paths and the viewport-layer
 * handler rebuild only the affected page items plus the legends, then reselect their fresh
 * DrawData. ApplyMemento restores entities, page items, corrections and layers from protobuf
 * snapshots held in PrintMemento objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.OpenGLDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner.Commands;
using IXRARIX.BaseDesigner;
using IXRARIX.Print;
using IXRARIX.Project;
using IXRARIX.PrintPageDesigner.Class;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner.SidePanels;
using ApplicationSettings = IXRARIX.Project.ApplicationSettings;
using static IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader;
using DevComponents.DotNetBar;
using ProtoBuf.Meta;
using IXRARIX.PrintPageDesigner.PageItems;
using Display.Math;

namespace IXRARIX.PrintPageDesigner
{
    public partial class PrintDesigner : OpenGLDesigner.OpenGLDesigner
    {
        #region properties
        /// <summary>
        /// Handles note templates of the xml file type; ExecuteCommand sends the "managenotes"
        /// command name here and returns before any command lookup.
        /// </summary>
        public NoteController noteController = null; //Xml notes
        /// <summary>
        /// Handles note templates of the dwg file type; ExecuteCommand sends the "managecadnotes"
        /// command name here, in the same way as the xml controller above.
        /// </summary>
        public NoteController cadNoteController = null; //Cad notes

        public static int CurrentVersion = 1;

        /// <summary>
        /// After SetDesignerData this is the same controller object as printData.PageItems.
        /// ApplyMemento replaces it with a deserialized controller and writes that controller back
        /// into the data, so the two references stay identical.
        /// </summary>
        public PageItemController PageItems { get; set; }

        /// <summary>
        /// Holds the same object as PropertyPanel, cast once in the constructor so that page-item
        /// calls such as SetPageItemProperties need no cast at each use.
        /// </summary>
        public SidePanels.PrintPropertiesPanel PrintProperties;

        /// <summary>
        /// Receives references to ribbon buttons matched by name in SetupDesignerBtns. It must be
        /// created before that method runs, because the method writes into it.
        /// </summary>
        public ToolBarUI UIUpdater;

        /// <summary>
        /// Multiple illustrations may be linked to the same layout. This list keeps track of all linked layouts.
        /// </summary>
        public List<int> LinkedLayoutIDs;

        /// <summary>
        /// Also assigned to LayersPanel. Its ViewportLayersChanged event is the only path into
        /// PrintViewportLayers_ViewportLayersChanged.
        /// </summary>
        public SidePanels.LayerManagerPanel ViewportLayers;

        /// <summary>
        /// Location to save print data
        /// </summary>
        internal PrintDesignerData printData;

        /// <summary>
        /// Flag to lock the page from new changes. This is normally used when auto generating risers.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Read-only access to the data block last passed to SetDesignerData; it is null until that
        /// method receives a PrintDesignerData.
        /// </summary>
        public PrintDesignerData PrintData => printData;

        /// <summary>
        /// Filled by SetupDesignerBtns with the top-level ButtonItems of each ribbon bar.
        /// EnableRibbons walks this list, so it is null for a form built with the parameterless
        /// constructor.
        /// </summary>
        private List<ButtonItem> ribbonButtons;

        /// <summary>
        /// Timer to limit throttle expensive events when the design toolbar opens new layouts
        /// </summary>
        private System.Windows.Forms.Timer designSelectTimer;
        #endregion

        #region methods

        /// <summary>
        /// Sets the designer data for this framework. Designers are not reconstructed if opening multiple is 
        /// allowed. Instead the data is swapped out so this function serves to populate the framework whenever
        /// a designer data block is to be displayed.
        /// </summary>
        /// <param name="data"></param>
        public override void SetDesignerData(BaseDesignerData data, bool fakeDesigner = false)
        {
            // Data of any other type is ignored, leaving the framework bound to whatever it held
            // before.
            if(data is PrintDesignerData)
            {
                // The camera is saved only when this designer is the active one, and before
                // printData is replaced, so the view being left is stored for the outgoing page
                // rather than the incoming one.
                if(Project.Project.Instance.ActiveDesigner?.DesignerID == this.DesignerID)
                {
                    SaveCamera();
                }

                printData = (PrintDesignerData)data;
                DesignerData = data;

                PageItems = printData.PageItems;
                // Gives the controller a back-reference to the data that owns it, which code
                // outside this method can then reach from any page item's controller.
                PageItems.data = (PrintDesignerData)data;

                //Copy the data to the framework
                DesignerID = data.ID;
                design = Project.Project.Instance.GetSpaceFromDesignerID(data.ID);
                Title = data.Name;

                PrintController = data.PrintController;

                LinkedLayoutIDs = printData.LinkedLayoutIDs;

                // A new ViewManager is built on every swap, so view state from the previous data
                // block is not carried over.
                ViewManager = new IXRARIX.BaseDesigner.ViewModifier.ViewManager(data);
            }
        }

        /// <summary>
        /// This constructor designed for levels to use
        /// </summary>
        /// <param name="title"></param>
        /// <param name="summary"></param>
        /// <param name="id"></param>
        /// <param name="design"></param>
        public PrintDesigner(string title, string summary, int id, Design design = null)
            : base(title, summary, id, design)
        {
            // Both ribbon XML files are read before SetupDesignerBtns, which scans this.Controls
            // for merged ribbon bars. Buttons added to the form after that scan would be missing
            // from ribbonButtons and UIUpdater.
            InitializeComponent();

            DesignerName = "printpage";

            IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.Read(this, "DebugRibbon.xml");
            IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.Read(this, "PrintRibbon.xml");

            // Must exist before SetupDesignerBtns, which assigns the named buttons into this
            // object.
            UIUpdater = new ToolBarUI();

            SetupDesignerBtns();

            noteController = new NoteController(this, NoteController.fileType.xml);
            cadNoteController = new NoteController(this, NoteController.fileType.dwg);

            // PropertyPanel is assigned first and then cast into PrintProperties, so both fields
            // point at the same panel instance.
            PropertyPanel = new SidePanels.PrintPropertiesPanel(this);
            this.PrintProperties = (SidePanels.PrintPropertiesPanel)this.PropertyPanel;

            AuditCorrectPanel = new IXRARIX.OpenGLDesigner.SidePanels.AuditCorrectPanel(this);

            ExportController = new CADController();

            ViewportLayers = new LayerManagerPanel(this);
            // Layer changes made in the viewport layer panel call back into this designer so that
            // the affected page items and legends are regenerated.
            ViewportLayers.ViewportLayersChanged += PrintViewportLayers_ViewportLayersChanged;
            LayersPanel = ViewportLayers;


            UI.RaiseUISetSidePanelVisibility(AppUIController.SidePanelTypes.UserTemplate, false);

            #region register CMD
            // Each command is registered under the name that ribbon items pass as CommandParameter
            // (for example "DrawTextPrint", "CropDrawing" or "PlaceDWGNote" in the designer file).
            // ExecuteCommand looks commands up by that name through GetCMDByName.
            CMDController.RegisterCMD(new PlaceDrawing(this), CommandCategory.Global, "PlaceDrawing", null, true);
            CMDController.RegisterCMD(new PlaceRoomDrawing(this), CommandCategory.Global, "PlaceRoomDrawing", null, true);
            CMDController.RegisterCMD(new PrintSelect(this), CommandCategory.Global, "PrintSelect", null, true);
            CMDController.RegisterCMD(new DrawTextPrint(this), CommandCategory.Global, "DrawTextPrint", null, true);
            CMDController.RegisterCMD(new PlaceLegend(this), CommandCategory.Global, "PlaceLegend", null, true);
            CMDController.RegisterCMD(new PlaceDrawingLegend(this), CommandCategory.Global, "PlaceDrawingLegend", null, true);
            CMDController.RegisterCMD(new PlaceWireLegend(this), CommandCategory.Global, "PlaceWireLegend", null, true);
            CMDController.RegisterCMD(new PlaceNote(this), CommandCategory.Global, "PlaceNote", null, true);
            CMDController.RegisterCMD(new PlaceRiser(this), CommandCategory.Global, "PlaceRiser", null, true);
            CMDController.RegisterCMD(new PlaceAirRiser(this), CommandCategory.Global, "PlaceAirRiser", null, true);
            CMDController.RegisterCMD(new ExplodeRiser(this), CommandCategory.Global, "ExplodeRiser", null, true);
            CMDController.RegisterCMD(new CropDrawing(this), CommandCategory.Global, "CropDrawing", null, true);
            CMDController.RegisterCMD(new CropDrawingPolygon(this), CommandCategory.Global, "CropDrawingPolygon", null, true);
            CMDController.RegisterCMD(new PlaceDWGNote(this), CommandCategory.Global, "PlaceDWGNote", null, true);
            CMDController.RegisterCMD(new PlacePanelSchedule(this), CommandCategory.Global, "PlacePanelSchedule", null, true);
            CMDController.RegisterCMD(new PlaceSOOTable(this), CommandCategory.Global, "PlaceSOOTable", null, true);
            CMDController.RegisterCMD(new PlaceSOODescription(this), CommandCategory.Global, "PlaceSOODescription", null, true);
            CMDController.RegisterCMD(new PlaceSOONarrative(this), CommandCategory.Global, "PlaceSOONarrative", null, true);
            CMDController.RegisterCMD(new PlaceProductLookup(this), CommandCategory.Global, "PlaceProductLookup", null, true);
            CMDController.RegisterCMD(new PlaceSwitchSchedule(this), CommandCategory.Global, "PlaceSwitchSchedule", null, true);
            CMDController.RegisterCMD(new PlaceRiserLegend(this), CommandCategory.Global, "PlaceRiserLegend", null, true);
            CMDController.RegisterCMD(new PlaceNoteLegend(this), CommandCategory.Global, "PlaceNoteLegend", null, true);
            CMDController.RegisterCMD(new PlaceProjectNoteLegend(this), CommandCategory.Global, "PlaceProjectNoteLegend", null, true);
            // This registration uses CommandCategory.Registers, while the other placement commands
            // here use CommandCategory.Global.
            CMDController.RegisterCMD(new PlaceDCHubSchedule(this), CommandCategory.Registers, "PlaceDCHubSchedule", null, true);
            CMDController.RegisterCMD(new ChangePageSize(this), CommandCategory.Global, "ChangePageSize", null, true);

            // Drops the PlaceNoteCallout command from this designer's command controller.
            CMDController.RemoveCMD("PlaceNoteCallout");

            // PrintCopy, PrintErase and MovePrint are registered and then set as overrides for the
            // generic "Copy", "Erase" and "Move" names, so a request for a generic name is routed
            // to the print-page version.
            CMDController.RegisterCMD(new PrintCopy(this), CommandCategory.DesignerEditor, "PrintCopy", null, true);
            CMDController.RegisterCmdOverride("Copy", "PrintCopy");

            CMDController.RegisterCMD(new PrintErase(this), CommandCategory.DesignerEditor, "PrintErase", null, true);
            CMDController.RegisterCmdOverride("Erase", "PrintErase");

            CMDController.RegisterCMD(new MovePrint(this), CommandCategory.Global, "MovePrint", null, true);
            CMDController.RegisterCmdOverride("Move", "MovePrint");
            #endregion register CMD

            
            // Sets the 16-pixel icon from the "PrintPages" image through the base IconHelper.
            this.designerIcon16 = IconHelper("PrintPages", 16);
        }

        /// <summary>
        /// This function handles updates to the viewport layers UI.
        /// </summary>
        /// <param name="sender"></param>
        private void PrintViewportLayers_ViewportLayersChanged(IXRARIX.PrintPageDesigner.PageItems.LayoutDrawingPageItem sender)
        {
            // Only two command states get a targeted rebuild: PrintSelect with a selection, and
            // PageItemEdit with a selected item. With any other command, or with a null selection,
            // the event causes no work.
            if (currentCommand is PrintSelect)
            {
                if (currentCommand.selectedEntities != null)
                {
                    //In select mode, all layout page items should be selected together. This is because you need to select 
                    //all associated page item related objects like scale numbers, viewport circles, etc.

                    //Get current page item, we only need to save this one because the property panel already has its own
                    //undo stack. the only reason we still need undo memos with page items is for undo system to know
                    //to record changes after a certain command is executed.

                    //If this is a print select command, all the entities in the selection collection should be updated.
                    //We need to get all the old page items so we can keep the selection selected after refresh.
                    var tempList = new List<Entity>();
                    // The selection is cleared before any items are rebuilt, because the entities
                    // it holds are swapped out of the scene below and re-collected from the items
                    // afterwards.
                    SelectedClear();

                    // Maps the selected entities back to the page items that own them; selected
                    // entities that belong to no page item are not reselected after the rebuild.
                    var selectedPageItem = PageItems.GetPageItemFromEntities(currentCommand.selectedEntities);

                    //Prevent exceptions
                    if (selectedPageItem != null && selectedPageItem.Count > 0)
                    {
                        //We should use the selected page item so we can select them later
                        List<BasePageItem> oldItems = new List<BasePageItem>();
                        // The item whose layers changed is rebuilt together with every
                        // LegendPageItem and KeyNoteLegend on the page; no other page item is
                        // regenerated.
                        oldItems.Add(sender);

                        // IDs of the selected page items; after their rebuild, the new DrawData of
                        // these items becomes the selection.
                        var savedItems = new HashSet<int>();

                        foreach (var pi in PageItems.ItemList)
                        {
                            if (pi != null && pi is LegendPageItem)
                            {
                                oldItems.Add(pi);
                            }
                            //key notes legend
                            else if (pi is KeyNoteLegend)
                            {
                                oldItems.Add(pi);
                            }
                        }

                        foreach (var si in selectedPageItem)
                        {
                            if (si != null)
                            {
                                savedItems.Add(si.ID);

                                // Selected items that are not rebuilt keep their current DrawData
                                // in the selection. Rebuilt items are added after their Update,
                                // which avoids listing them twice. Example: the selection holds
                                // layout A (the sender) and text item T, and the page has legend
                                // L; T's entities are added here, A's are added after its rebuild,
                                // and L is rebuilt but stays unselected.
                                if (!oldItems.Contains(si) && si.DrawData != null)
                                {
                                    tempList.AddRange(si.DrawData);
                                }
                            }
                        }

                        // Each item's old entities leave the scene before Update runs, and the
                        // entities it holds after Update are added back, so the scene never
                        // carries both sets.
                        foreach (var pi in oldItems)
                        {
                            SceneRemove(pi.DrawData);
                            pi.Update();
                            SceneAdd(pi.DrawData);

                            if (savedItems.Contains(pi.ID))
                            {
                                tempList.AddRange(pi.DrawData);
                            }
                        }

                        // The property panel is reloaded from the page items rather than from the
                        // loose entities, so it shows page-item properties.
                        PrintProperties.SetPageItemProperties(selectedPageItem.ToArray());

                        // The command's selection is replaced with a new set built from the
                        // rebuilt entities, so it refers to the same entities that SelectedAdd
                        // highlights.
                        currentCommand.selectedEntities = tempList.ToHashSet();
                        SelectedAdd(tempList);

                        Draw();
                        return;
                    }
                    //This is for a hang-up case where the printselect command is executed upon start up rather than
                    //reopening the design menu after the project is loaded.
                    //Rarely when updating the layout or changing layers it can crash because 
                    //it isn't properly added to the list of page items
                    else if (PageItems.ItemList.Contains(sender))
                    {
                        List<BasePageItem> oldItems = new List<BasePageItem>();
                        var savedItems = new HashSet<int>();

                        oldItems = new List<BasePageItem>();
                        oldItems.Add(sender);

                        foreach (var pi in PageItems.ItemList)
                        {
                            if (pi != null)
                            {
                                if (pi is LegendPageItem)
                                {
                                    oldItems.Add(pi);
                                }
                                //key notes legend
                                else if (pi is KeyNoteLegend)
                                {
                                    oldItems.Add(pi);
                                }
                            }
                            
                        }

                        foreach (var pi in oldItems)
                        {
                            SceneRemove(pi.DrawData);
                            pi.Update();
                            SceneAdd(pi.DrawData);
                        }

                        Draw();
                        return;
                    }
                }
            }
            else if (currentCommand is IXRARIX.OpenGLDesigner.Commands.PageItemEdit)
            {
                // Handles the case where a single page item is being edited, as opposed to a
                // PrintSelect selection.
                var selectCmd = (currentCommand as IXRARIX.OpenGLDesigner.Commands.PageItemEdit);
                if (selectCmd != null && selectCmd.selectedItem != null)
                {
                    // The edit preview is finished before the item is updated, so the preview
                    // state is closed out before the item changes.
                    selectCmd.FinishPreview();

                    var oldItems = new List<BasePageItem>();

                    //We need to not save legend page items so they can be properly updated on undo/redo.
                    if (selectCmd.selectedItem is LayoutDrawingPageItem)
                    {
                        // Legends are gathered only when the edited item is a layout drawing;
                        // editing any other page item type rebuilds only that item.
                        oldItems = new List<BasePageItem>();

                        foreach (var pi in PageItems.ItemList)
                        {
                            if (pi != null)
                            {
                                if (pi is LegendPageItem)
                                {
                                    oldItems.Add(pi);
                                }
                                //Update key note legend LED
                                else if (pi is KeyNoteLegend)
                                {
                                    oldItems.Add(pi);
                                }
                            }
                            
                        }
                    }

                    // The edited item is updated but is not removed from or re-added to the scene
                    // here; its display is left to the UpdateUndo and UpdatePreview calls below.
                    selectCmd.selectedItem.Update();

                    foreach (var pi in oldItems)
                    {
                        SceneRemove(pi.DrawData);
                        pi.Update();
                        SceneAdd(pi.DrawData);
                    }

                    
                    PrintProperties.SetPageItemProperties(new BasePageItem[] { selectCmd.selectedItem });


                    // The undo memo is updated after the item and the legends have changed, so the
                    // recorded state includes the layer change.
                    selectCmd.UpdateUndo();
                    selectCmd.UpdatePreview(true, true);
                }
            }
        }

        /// <summary>
        /// Builds only the designer components; no commands, panels, note controllers, UIUpdater or
        /// ribbonButtons are created on this path.
        /// </summary>
        public PrintDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enable/disable a print design for editing. Risers usually are disabled if auto generated.
        /// </summary>
        /// <param name="enabled"></param>
        private void EnableRibbons(bool enabled)
        {
            //Disable ribbon buttons so you can't modify them
            foreach (var btn in ribbonButtons)
            {
                // Each collected button and its direct ButtonItem sub-items are switched. Items
                // nested deeper than one level, and sub-items of other types such as color
                // pickers, are left as they are.
                btn.Enabled = enabled;

                if (btn.SubItems != null)
                {
                    foreach (var subBtn in btn.SubItems)
                    {
                        if (subBtn is ButtonItem)
                        {
                            ((ButtonItem)subBtn).Enabled = enabled;
                        }
                    }
                }
            }

            if (!enabled)
            {
                // A notification duration of 0 is passed here; the notification is cleared through
                // UI.CancelNotifications when the ribbon is enabled again.
                UI.ShowNotificationBar("Buttons are disabled on Auto Generated Riser Pages. Right click a riser page in project explorer and select Unlock Risers to make edits.",
                    AppUIController.NotificationType.Message, 0);
                
                if (EntManager != null && EntManager.Layers != null)
                {
                    // When disabling, every layer is set to Locked; when enabling, every layer is
                    // set to Editable. Any per-layer mode set before is overwritten either way.
                    foreach (var l in EntManager.Layers.GetLayers)
                    {
                        l.Mode = Layer.Modes.Locked;
                    }
                }


            }
            else
            {
                UI.CancelNotifications();

                if (EntManager != null && EntManager.Layers != null)
                {
                    foreach (var l in EntManager.Layers.GetLayers)
                    {
                        l.Mode = Layer.Modes.Editable;
                    }
                }
            }

            // Locked is always the inverse of the enabled flag, and hotkeys follow the ribbon
            // state, so keyboard shortcuts are blocked on a locked page as well.
            Locked = !enabled;
            CMDController.HotKeysEnabled = enabled;

        }

        /// <summary>
        /// Works in tandem with the event listeners to enable/disable buttons depending on their saved state.
        /// </summary>
        private void SetupDesignerBtns()
        {
            // The list is rebuilt from scratch on each call. Only ButtonItems directly in each
            // RibbonBar inside a RibbonBarMergeContainer are collected; controls at any other
            // depth are skipped.
            ribbonButtons = new List<ButtonItem>();

            foreach (Control c in this.Controls)
            {
                var x = c as RibbonBarMergeContainer;

                if (x != null)
                {
                    foreach (Control xC in x.Controls)
                    {
                        var x2 = xC as RibbonBar;

                        if (x2 != null)
                        {
                            // The text match is case-insensitive because of ToLower. If several
                            // bars contain "selected layout", the last one scanned becomes
                            // ribbonDesign.
                            if (x2.Text != null && x2.Text.ToLower().Contains("selected layout"))
                            {
                                UIUpdater.ribbonDesign = x2;
                            }

                            foreach (var i in x2.Items)
                            {
                                var xBtn = i as ButtonItem;

                                if (xBtn != null)
                                {
                                    ribbonButtons.Add(xBtn);

                                    // Names come from the ribbon XML read in the constructor. A
                                    // button whose name matches no case is still added to
                                    // ribbonButtons and is still enabled or disabled by
                                    // EnableRibbons.
                                    switch (xBtn.Name)
                                    {
                                        case "btnDesigns":
                                            UIUpdater.btnDesigns = xBtn;
                                            break;
                                        case "btnDrawing":
                                            UIUpdater.btnDrawing = xBtn;
                                            break;
                                        case "btnLegend2":
                                            UIUpdater.btnLegend2 = xBtn;
                                            break;
                                        case "btnLookup":
                                            UIUpdater.btnLookup = xBtn;
                                            break;
                                        case "btnPanelSchedules":
                                            UIUpdater.btnPanelSchedules = xBtn;
                                            break;
                                        case "btnPlaceDCHubSchedule":
                                            UIUpdater.btnDCHubSchedules = xBtn;
                                            break;
                                        case "btnPortRiser":
                                            UIUpdater.btnPortRiser = xBtn;
                                            break;
                                        case "btnProducts":
                                            UIUpdater.btnProducts = xBtn;
                                            break;
                                        case "btnRoomRiser":
                                            UIUpdater.btnRoomRiser = xBtn;
                                            break;
                                        case "btnAirRiser":
                                            UIUpdater.btnAirRiser = xBtn;
                                            break;
                                        case "btnWires2":
                                            UIUpdater.btnWires2 = xBtn;
                                            break;
                                        case "btnA4DMX":
                                            UIUpdater.btnA4DMX = xBtn;
                                            break;
                                        case "btnNotes":
                                            UIUpdater.btnNotes = xBtn;
                                            break;
                                        case "btnCadNotes":
                                            UIUpdater.btnCadNotes = xBtn;
                                            break;
                                        case "btnSwitchSchedules":
                                            UIUpdater.btnSwitchSchedule = xBtn;
                                            break;
                                        case "btnPageSize":
                                            UIUpdater.btnPageSize = xBtn;
                                            break;
                                        case "btnCombinedRisers":
                                            UIUpdater.btnCombinedRisers = xBtn;
                                            // Setting AutoExpandOnClick makes a click on the
                                            // combined risers button open its sub-menu.
                                            xBtn.AutoExpandOnClick = true;
                                            break;
                                        case "btnAutoRisers":
                                            UIUpdater.btnAutoRisers = xBtn;
                                            break;
                                        case "btnExplodeRisers":
                                            UIUpdater.btnExplodeRisers = xBtn;
                                            break;
                                        case "btnCropViewport":
                                            UIUpdater.btnCropViewport = xBtn;
                                            break;
                                        case "btnRiserLegend":
                                            UIUpdater.btnRiserLegend = xBtn;
                                            break;
                                        case "btnNotesLegend":
                                            UIUpdater.btnNotesLegend = xBtn;
                                            break;
                                        case "btnSymbolGroupDrawing":
                                            UIUpdater.btnSymbolGroupDrawing = xBtn;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void BtnNew_Click(object sender, EventArgs e)
        {
            // Asks the UI layer to add a new print page; this designer does not create the page
            // itself.
            UI.RaiseAddPrintPage();
        }

        private void PrintController_PrintSettingsChanged(PrintSettings settings)
        {
            // Page items are regenerated whenever the print settings change.
            PageItems.Update();

            if (!PrintController.Settings.LandScape)
            {
                double w = PrintController.Settings.PageWidth / 100.0;
            }
            else
            {
                double w = PrintController.Settings.PageHeight / 100.0;
            }

            if (!PrintController.Settings.LandScape)
            {
                double h = PrintController.Settings.PageHeight / 100.0;
            }
            else
            {
                double h = PrintController.Settings.PageWidth / 100.0;
            }
        }

        public override void ApplyDesignerSettings(ApplicationSettings settings)
        {
            // The base settings are applied first, and the background colour is then forced to
            // light gray, so any background set by the base call is replaced.
            base.ApplyDesignerSettings(settings);
            BackgroundColor = Color.LightGray;

            //Do some stuff for print grid (CADSettings defaults for Drawing)
            GridColor(settings.User.PrintGridColor);
            GridType(settings.User.PrintGridStyle);

            PropertyPanel.ApplyUserSettings(settings);
            // Passing false for both flags refreshes page items from the project without
            // overriding existing values or the sheet name, matching the flags that
            // ApplyProjectSettings forwards.
            PageItems.UpdatePageItemsFromProject(false, false);

            // Any running command is cancelled after the new settings have been applied.
            if (currentCommand != null)
            {
                currentCommand.Cancel();
            }
        }

        public override void ActivateDesigner()
        {
            // Drawing is suspended for the whole activation and resumed near the end, so
            // intermediate states are not rendered.
            DrawOff();
            base.ActivateDesigner();
            // When the riser manager flags regeneration, all risers are regenerated. For a page
            // that is not unlocked, activation then stops early with drawing back on and
            // HasActivated reset to false. Example: regenerationRequired true and UnlockedPage
            // false returns here; with UnlockedPage true, or with printData null, activation
            // continues.
            if(Project.Project.Instance.RiserManager != null 
                && Project.Project.Instance.RiserManager.regenerationRequired)
            {
                Project.Project.Instance.RiserManager.GenerateAllRisers();

                //Prevent editing of risers
                if(printData != null && !printData.UnlockedPage)
                {
                    DrawOn();
                    HasActivated = false;
                    return;
                }
            }

            // Selection filters are turned off and their UI is not hidden for print pages.
            SetSelectionFilter(false);
            HideSelectionFilters(false);

            // The two status messages are raised back to back, and the status text is cleared with
            // "" near the end of activation.
            UI.RaiseUpdateUIStatus1("Activating OpenGL");

            UI.RaiseUpdateUIStatus1("Updating PageItems");

            // The last selected ribbon tab is restored, and the background is set to light gray
            // again after the base activation.
            UI.RaiseUISelectRibbonTab(lastSelectRibbonTab);
            BackgroundColor = Color.LightGray;

            // Product lookups are refreshed before the page items update, so page items that show
            // product data can read the refreshed values.
            Project.Project.Instance.Connections.RefreshProductLookup();
            PageItems.Update();
            
            //Added for snap
            this.IsPage = true;

            // Landscape swaps the stored dimensions, and both are divided by 100. Example:
            // PageWidth 1100 and PageHeight 850 with LandScape true give pageWidth 8.5 and
            // pageHeight 11.0; without landscape they give 11.0 and 8.5.
            double pageWidth = PrintController.Settings.LandScape ? ((double)PrintController.Settings.PageHeight / 100.0) : ((double)PrintController.Settings.PageWidth / 100.0);
            double pageHeight = PrintController.Settings.LandScape ? ((double)PrintController.Settings.PageWidth / 100.0) : ((double)PrintController.Settings.PageHeight / 100.0);

            if (printData != null)
            {
                // The product ribbon is updated only if SetupDesignerBtns found a button named
                // "btnProducts".
                if(UIUpdater.btnProducts != null)
                {
                    Class.ProductUI.UpdateRibbonBar(UIUpdater.btnProducts, this);
                }

                // Pages whose data is not unlocked get a disabled ribbon, locked layers and no
                // hotkeys. Nothing is called when printData is null.
                EnableRibbons(printData.UnlockedPage);
            }

            ((BaseAuditPanel)AuditCorrectPanel).ConfigureForPrintPage(this.Locked);

            // PageSize is set from the dimensions computed above, after the ribbon state and the
            // audit panel have been configured.
            PageSize = new Display.Math.Vector2(pageWidth, pageHeight);

            AuditCorrectPanel.RefreshCorrections();

            // The last audit result is not reshown while a DesignAudit command is running.
            if (!(currentCommand is DesignAudit))
            {
                ((BaseAuditPanel)AuditCorrectPanel).ShowLastAudit();
            }

            UI.RaiseUISetSidePanelVisibility(AppUIController.SidePanelTypes.AuditCorrect, true);
            UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.Properties);
            UI.RaiseUISaveSidePanelSelected(true);

            PropertyPanel.SetEntityProperties(null);

            // On the first activation only, default page items are created for an empty page,
            // non-product blocks are refreshed and snapping is turned off. Later activations only
            // rebuild the scene.
            if (!isFirstTimeRefreshed)
            {
                //Create default page items
                if (PageItems.ItemList.Count() == 0)
                {
                    PageItems.CreateDefaultPageItems();
                }

                EntManager.RefreshNonProductBlocks();
                isFirstTimeRefreshed = true;
                RefreshAllEnts(true);
                LocalUseSnap = false;
            }
            else
            {
                RefreshAllEnts(true);
            }

            // Point-pick snap mirrors the designer's local snap flag, which is false after the
            // first activation.
            PointPickSnapCritical = LocalUseSnap;

            SetSnapBtns(LocalSnapSetting, LocalUseSnap);

            // The saved camera for this page is used when LoadCamera returns true; otherwise the
            // view zooms to show everything without an immediate draw.
            if (!LoadCamera())
            {
                ZoomAll_NoDraw();
            }

            DrawOn();
            Draw();

            // The debug ribbon tab is shown only when debug is enabled in user settings, and the
            // panel schedules button is then forced visible.
            if (!IXRARIX.Project.Project.Instance.settings.User.DebugEnabled)
            {
                UI.RaiseRibbonTabVisible("debug", false);
            }
            else
            {
                ((BaseItem)UIUpdater.btnPanelSchedules).Visible = true;
                UI.RaiseRibbonTabVisible("debug", true);
            }


            // Undo state listeners are notified, the status text is cleared and the ribbon is
            // updated for this designer before the timer starts.
            UndoRedo.RaiseUndoStateChanged();
            UI.RaiseUpdateUIStatus1("");
            UIUpdater.UpdateRibbonBar(this);

            // The timer is created once per designer with a 500 ms interval, and its Tick handler
            // is attached only on that first creation.
            if (designSelectTimer == null)
            {
                designSelectTimer = new System.Windows.Forms.Timer();
                designSelectTimer.Interval = 500;

                designSelectTimer.Tick += DesignSelectTimer_Tick;
            }

            // Turning a running WinForms timer off and then on restarts its interval from zero, so
            // each activation starts a full 500 ms window.
            if (designSelectTimer.Enabled)
            {
                designSelectTimer.Enabled = false;
            }

            designSelectTimer.Enabled = true;
        }

        private void DesignSelectTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops on its first tick, so it runs for one interval after each activation
            // and then stays off.
            designSelectTimer.Enabled = false;
        }

        /// <summary>
        /// This function should be called before a print page begins rendering
        /// so any callout values don't have stuff like "non filled" when rendering
        /// </summary>
        public void ActivateForPrint()
        {
            // Only the page items are updated; the scene is not rebuilt and nothing is drawn.
            PageItems.Update();
        }

        public override void ApplyProjectSettings(bool overrideExisting, bool overrideSheetName)
        {
            // The caller's override flags are passed through, and the full refresh then rebuilds
            // the scene from the updated items.
            PageItems.UpdatePageItemsFromProject(overrideExisting, overrideSheetName);
            this.RefreshDesigner();
        }

        public void RefreshAllEnts(bool useLayerSettings = true)
        {
            // Nothing happens without a valid render window, so the selection and the scene stay
            // untouched in that state.
            if (!IsRenderWindowValid())
            {
                return;
            }

            UI.RaiseUpdateUIStatus1("Refreshing Entities");

            SelectedClear();

            // The command preview is reset before the scene is cleared, so preview entities are
            // not left over the rebuilt scene.
            if (currentCommand != null)
                currentCommand.ResetPreview();

            //Remove all entities
            SceneClear();

            //Add entities back to scene
            SceneAdd(EntManager.GetAllEntities(), useLayerSettings);
        }

        public override void RefreshDesigner()
        {
            if (!IsRenderWindowValid())
            {
                return;
            }

            // Page items are updated before RefreshAllEnts rebuilds the scene from the entity
            // manager, so the rebuild picks up whatever the update changed.
            PageItems.Update();

            RefreshAllEnts();

            base.RefreshDesigner();

            // The toolbox and audit panels are refreshed only if they exist.
            if(ToolBoxPanel != null)
            {
                ToolBoxPanel.UpdateProjectTools();
            }

            if (AuditCorrectPanel != null)
            {
                AuditCorrectPanel.RefreshCorrections();
            }
        }

        /// <summary>
        /// Under PrintSelect with a selection, only the selected page items (and the legends) are
        /// rebuilt and reselected; otherwise the whole scene is rebuilt. A running PageItemEdit is
        /// then handled on its own. The added, updated and removed arrays are not read by this
        /// method.
        /// </summary>
        public override void RefreshDesigner(Entity[] added, Entity[] updated, Entity[] removed)
        {
            //Track if a refresh has been events ahead of time like on page item commands
            var refreshTriggered = false;

            //We should use the selected page item so we can select them later
            if (currentCommand is PrintSelect && currentCommand.selectedEntities != null)
            {
                var tempList = new List<Entity>();
                SelectedClear();

                // Selected entities are mapped to the page items that own them, in the same way as
                // in the viewport-layer handler.
                var selectedPageItem = PageItems.GetPageItemFromEntities(currentCommand.selectedEntities);

                //Prevent exceptions
                if (selectedPageItem != null && selectedPageItem.Count > 0)
                {
                    //We are using the selected page items, but we must use the current list of page items in case the legends
                    //need to be updated
                    var oldItems = new List<BasePageItem>();
                    // Legends are kept in a separate list so they are appended after the other
                    // items and rebuilt last.
                    var legendItems = new List<BasePageItem>();
                    bool containsViewport = false;

                    var savedItems = new HashSet<int>();

                    foreach (var si in selectedPageItem)
                    {
                        if(si != null)
                        {
                            savedItems.Add(si.ID);

                            //legends
                            if (si is LegendPageItem)
                            {
                                legendItems.Add(si);
                            }
                            else
                            {
                                oldItems.Add(si);
                                if (si is LayoutDrawingPageItem) containsViewport = true;
                            }
                        }
                        
                    }

                    // If any selected item is a layout drawing, the selected legends are replaced
                    // by every legend on the page. Example: the selection holds layout A and
                    // legend L1, and the page has L1 and L2; the rebuild list becomes A, L1, L2,
                    // and only A and L1 are reselected.
                    if (containsViewport)
                    {
                        legendItems = new List<BasePageItem>();

                        foreach (var pi in PageItems.ItemList)
                        {
                            if (pi != null && pi is LegendPageItem)
                            {
                                legendItems.Add(pi);
                            }
                        }
                    }

                    oldItems.AddRange(legendItems);

                    foreach (var pi in oldItems)
                    {
                        refreshTriggered = true;

                        // The old entities leave the scene before Update, and the entities the
                        // item holds afterwards are added back.
                        SceneRemove(pi.DrawData);
                        pi.Update();
                        SceneAdd(pi.DrawData);

                        if (savedItems.Contains(pi.ID))
                        {
                            tempList.AddRange(pi.DrawData);
                        }
                    }

                    PrintProperties.SetPageItemProperties(selectedPageItem.ToArray());

                    // The selection is rebuilt from the regenerated DrawData of the items whose
                    // IDs were selected.
                    currentCommand.selectedEntities = tempList.ToHashSet();
                    SelectedAdd(tempList);

                    Draw();
                }
                else
                {
                    // The selection holds no page-item entities, so the selected entities are only
                    // re-added to the scene, reselected and shown as entity properties; nothing is
                    // regenerated.
                    refreshTriggered = true;

                    SceneRemove(currentCommand.selectedEntities);
                    SceneAdd(currentCommand.selectedEntities);

                    SelectedAdd(currentCommand.selectedEntities);

                    PrintProperties.SetEntityProperties(currentCommand.selectedEntities.ToArray());

                    Draw();
                }
            }

            // Full rebuild when the targeted path did not run, that is, when the command is not
            // PrintSelect or its selection is null.
            if (!refreshTriggered)
            {
                SelectedClear();
                PageItems.Update();

                RefreshAllEnts();
                Draw();
            }

            // Checked independently of the branches above, whenever the current command is a
            // PageItemEdit with a selected item.
            var pageItemCommand = (currentCommand as IXRARIX.OpenGLDesigner.Commands.PageItemEdit);
            if (pageItemCommand != null && pageItemCommand.selectedItem != null)
            {
                refreshTriggered = true;

                // The preview is finished before the edited item and the legends are updated.
                pageItemCommand.FinishPreview();

                //Fix legend update bug on property update
                var oldItems = new List<BasePageItem>();

                // Legends are rebuilt only when a layout drawing is being edited; for other item
                // types only the item itself is updated.
                if (pageItemCommand.selectedItem is LayoutDrawingPageItem)
                {
                    oldItems = new List<BasePageItem>();

                    foreach (var pi in PageItems.ItemList)
                    {
                        if (pi != null && pi is LegendPageItem)
                        {
                            oldItems.Add(pi);
                        }
                    }

                }

                pageItemCommand.selectedItem.Update();


                foreach (var pi in oldItems)
                {
                    SceneRemove(pi.DrawData);
                    pi.Update();
                    SceneAdd(pi.DrawData);
                }


                PrintProperties.SetPageItemProperties(new BasePageItem[] { pageItemCommand.selectedItem });
                // The undo memo is updated first, and the preview is then rebuilt from the
                // property values now on the item.
                pageItemCommand.UpdateUndo();
                pageItemCommand.UpdatePreviewFromProperties();
            }
        }

        public override void SaveDesigner(string ScratchDirectory, bool SaveAsTemplate)
        {
            // Only the page items are written to the scratch directory; saving as a template takes
            // the same path.
            PageItems.Save(ScratchDirectory);
        }

        public override void OpenDesigner(string ScratchDirectory, bool FromTemplate)
        {
            // Opening only makes sure the project has a title block symbol.
            LoadTitleBlock();
        }

        private void LoadTitleBlock()
        {
            // The title block is imported only when the project has none, and the status text is
            // cleared after the import.
            if (Project.Project.Instance.Properties.TitleblockSymbol == null)
            {
                CADController.ImportProjectTitleBlockSymbol();
                UI.RaiseUpdateUIStatus1("");
            }
        }

        public void EnableNoteSaveUI(bool enable)
        {
            // btnSaveNote starts disabled in the designer file, so it stays unusable until this is
            // called with true.
            btnSaveNote.Enabled = enable;
        }

        public override bool ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            // The two note-manager names are handled before any command lookup, and the running
            // command is left as it is.
            if (OptionalCommandArgs.Name == "managenotes")
            {
                noteController.ShowNoteManager();
                return true;
            }
            else if (OptionalCommandArgs.Name == "managecadnotes")
            {
                cadNoteController.ShowNoteManager();
                return true;
            }

            var handled = false;

            // A null result means no command is registered under that name.
            var commandObject = CMDController.GetCMDByName(OptionalCommandArgs.Name);

            // View-only commands run at once and return their own result; the current command is
            // neither cancelled nor replaced.
            if (commandObject != null && commandObject.ViewOnly)
            {
                return commandObject.Execute();
            }

            // With a command already running, an unknown name returns false without calling the
            // base ExecuteCommand. With no command running, an unknown name falls through to the
            // base.
            if (currentCommand !=null)
            {
                if (commandObject != null)
                {
                    // Undo during any command other than PrintSelect only cancels that command and
                    // returns true. Under PrintSelect, Undo is started like any other command.
                    if (commandObject.Name == "Undo" && currentCommand.Name != "PrintSelect")
                    {
                        currentCommand.Cancel();
                        return true;
                    }
                    else
                    {
                        var selectedEnts = new List<Entity>();

                        // The new command inherits the current selection when the running command
                        // chains selection. Otherwise it inherits the selected page item's
                        // DrawData when a PageItemEdit is running, and otherwise it starts with an
                        // empty selection.
                        if (currentCommand.ChainSelection)
                        {
                            selectedEnts.AddRange(currentCommand.selectedEntities);
                        }
                        else
                        {
                            //Addint page item for better property parity
                            var pageItemCommand = (currentCommand as IXRARIX.OpenGLDesigner.Commands.PageItemEdit);
                            if (pageItemCommand != null
                                && pageItemCommand.selectedItem != null && pageItemCommand.selectedItem.DrawData != null)
                                selectedEnts.AddRange(pageItemCommand.selectedItem.DrawData);
                        }

                        // The selection is copied into selectedEnts before Cancel runs, so
                        // whatever Cancel does to the old command's state does not change what the
                        // new command receives.
                        currentCommand.Cancel();

                        //Save the settings of the previous command
                        SetSavedCmdProps(commandObject);
                        // The new command replaces the old one before it is started.
                        currentCommand = commandObject;
                        if (currentCommand != null)
                        {
                            try
                            {
                                IXRARIX.OpenGLDesigner.OpenGLDesigner.OpenGLCtl.Focus();
                                currentCommand.designer = this;
                                currentCommand.OptionalParameter = OptionalCommandArgs.OptionalParameter;
                                // The status-changed handler is attached every time a command is
                                // started here.
                                currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;

                                // The carried selection is assigned before Start, so the new
                                // command can act on it from its first step.
                                currentCommand.selectedEntities = selectedEnts.ToHashSet();
                                currentCommand.Start();
                            }
                            catch (Exception ex)
                            {
                                // A failure while starting is reported to the user and not
                                // rethrown; currentCommand stays set to the command that failed to
                                // start.
                                UI.HandleError("Unable to start print page command", ex);
                            }
                        }
                    }
                }
                else
                {
                    return handled;
                }
            }
            else
            {
                // With no command running, a found command is started without carrying any
                // selection.
                if (commandObject != null)
                {
                    try
                    {
                        IXRARIX.OpenGLDesigner.OpenGLDesigner.OpenGLCtl.Focus();
                        currentCommand = commandObject;
                        currentCommand.designer = this;
                        currentCommand.OptionalParameter = OptionalCommandArgs.OptionalParameter;
                        currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;
                        currentCommand.Start();
                    }
                    catch (Exception ex)
                    {
                        UI.HandleError("Unable to start command", ex);
                    }
                }
            }


            // handled is never set to true above, so the base ExecuteCommand is still called after
            // a command has been started here.
            if (!handled)
            {
                handled = base.ExecuteCommand(CommandID, OptionalCommandArgs);
            }

            return handled;
        }

        public override bool ExecuteCommandComplete(int CommandID, CommandArgs OptionalCommandArgs)
        {
            // Reports completion for every command ID and argument set.
            return true;
        }

        public override bool CanExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            // Every command is allowed on a print page; no ID or argument is refused here.
            return true;
        }

        public override void CommandEnded(BaseCommand.StatusTypes status, BaseCommand lastCommand)
        {
            // Only acts when no command is running: PrintSelect becomes the current command and is
            // started, so the page always returns to selection mode.
            if (currentCommand == null)
            {
                currentCommand = CMDController.GetCMDByName("PrintSelect");
                currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;

                if (lastCommand != null && !string.IsNullOrEmpty(lastCommand.Name))
                {
                    // Only a successful command other than PrintSelect marks the entity manager as
                    // having auto-save changes.
                    if (lastCommand.Name != "PrintSelect" && status == BaseCommand.StatusTypes.Success)
                    {
                        EntManager.HasAutoSaveChanges = true;
                    }

                    //Set last command
                    if (lastCommand != null && lastCommand.Name != "PrintSelect")
                    {
                        // The last command and its saved properties are recorded whatever its
                        // status; UI history is logged only on success.
                        LastCommand = lastCommand;

                        //Save the settings of the previous command if the command was successful
                        IXRARIX.Project.Project.Instance.settings.SavedCommandProps[lastCommand.Name] = this.ReadCmdProps(lastCommand);

                        //Log UI history
                        if (!string.IsNullOrEmpty(lastCommand.Name) && status == BaseCommand.StatusTypes.Success)
                        {
                            UI.AddLogEntry("", lastCommand.Name, "");
                        }

                        //Log appcenter history
                        var appCenterName = lastCommand.StatusBarName;
                        // The status bar name is preferred for the log entry, with the upper-cased
                        // command name as fallback. Example: Name "PlaceNote" with an empty
                        // StatusBarName logs "PLACENOTE".
                        if (string.IsNullOrWhiteSpace(lastCommand.StatusBarName) && !string.IsNullOrWhiteSpace(lastCommand.Name))
                        {
                            appCenterName = lastCommand.Name.ToUpper();
                        }

                        if (appCenterName != null)
                            UI.AppCenterAddLogEntry(appCenterName, "Command Finished");
                    }
                }

                currentCommand.Start();
            }
        }

        public override Memento CreateMemento(ICollection<Entity> ents)
        {
            // Undo snapshots on print pages use PrintMemento, which also carries serialized page
            // items, corrections and layers, as ApplyMemento reads them.
            return new PrintMemento(ents, this);
        }

        public override void ApplyMemento(Memento changeTo, Memento changeFrom)
        {
            var changes = new IXRARIX.BaseDesigner.EntityManager.EntityChanges();
            var m_changeTo = (PrintMemento)changeTo;
            var m_changeFrom = (PrintMemento)changeFrom;

            // A fresh protobuf type model is built with entity, page-item and correction metadata,
            // so the byte snapshots held in the mementos can be deserialized below.
            RuntimeTypeModel m = TypeModel.Create();
            m = IXRARIX.BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(m);
            m = PageItemController.DefinePrintItemMetaInfo(m);
            CorrectionsManager.DefineCorrectionMgrMetaInfo(m, CorrectionsManager.CurrentVersion);

            // Nothing is restored unless both mementos are present.
            if (changeTo != null && changeFrom != null)
            {
                //Replace all created, modified, and removed entities
                if (EntManager != null)
                {
                    // Entities from the state being left are removed, and the target state's
                    // entities are handed to the entity manager.
                    EntManager.RemoveEntities(changeFrom.Ents);
                    EntManager.TakeUndoRedoEnts((IList<Entity>)m_changeTo.Ents);

                    if (changeTo.Ents != null)
                    {
                        // Added entities are the target entities minus those in the DrawData of
                        // the current page items. Example: 5 target entities, 2 of them in
                        // page-item DrawData, leave 3 as added. The check uses the page items
                        // present before they are replaced below.
                        var addedEnts = changeTo.Ents.ToList();

                        //Added - The entities that are recently added
                        if (this.PageItems != null)
                        {
                            foreach (var item in this.PageItems.ItemList)
                            {
                                if (item.DrawData != null)
                                {
                                    foreach (var ent in item.DrawData)
                                    {
                                        addedEnts.Remove(ent);
                                    }
                                }
                            }
                        }

                        changes.AddedEnts(addedEnts);
                    }

                    // Page items are deserialized from the state being left, and their DrawData is
                    // removed from the entity manager, so their entities do not remain next to the
                    // restored ones.
                    if (m_changeFrom.Controller != null)
                    {
                        var oldPageItems =
                         IXRARIX.Project.ProtobufHelper<PageItemController>.ByteToObject(m_changeFrom.Controller, m);

                        if (oldPageItems.ItemList != null)
                        {
                            foreach (var item in oldPageItems.ItemList)
                            {
                                if (item.DrawData != null)
                                {
                                    EntManager.RemoveEntities(item.DrawData);
                                }
                            }
                        }
                    }
                }

                //Replace Page Items
                if (this.PageItems != null && m_changeTo.Controller != null)
                {
                    // The current page items are cleared, and the controller is rebuilt from the
                    // target snapshot and reattached to this page's data from the project.
                    this.PageItems.RemoveAllPageItems();

                    var newPageItems = IXRARIX.Project.ProtobufHelper<PageItemController>.ByteToObject(m_changeTo.Controller, m);
                    newPageItems.data = (PrintDesignerData)Project.Project.Instance.GetDrawingData(DesignerID);

                    if (newPageItems.ItemList != null)
                    {
                        foreach (var item in newPageItems.ItemList)
                        {
                            // Every restored item gets its Controller set to the new controller,
                            // and the data block is pointed at it, so the designer, the data and
                            // the items share one controller.
                            item.Controller = newPageItems;
                        }

                        this.PageItems = newPageItems;
                        newPageItems.data.PageItems = this.PageItems;
                    }
                }

                //Replace Corrections
                if (m_changeTo.CorrectionsMgr != null && m_changeFrom.CorrectionsMgr != null && Project.Project.Instance.CorrectionManager != null)
                {
                    // Corrections are compared by ID between the two snapshots. currentCorrections
                    // starts as the dictionary of the state being left and ends holding only the
                    // IDs missing from the target.
                    var newMgr =
                        IXRARIX.Project.ProtobufHelper<CorrectionsManager>.ByteToObject(m_changeTo.CorrectionsMgr, m);
                    var oldMgr =
                        IXRARIX.Project.ProtobufHelper<CorrectionsManager>.ByteToObject(m_changeFrom.CorrectionsMgr, m);

                    var currentCorrections = oldMgr.Corrections;

                    //Corrections that are removed. This happens when a new object is created after a change.
                    var removeCorrections = new List<Correction>();
                    var replaceCorrections = new List<Correction>();

                    if (oldMgr != null && newMgr != null)
                    {
                        // Example: leaving {1,2,3} for target {2,3',4}, where 3' differs from 3,
                        // gives replace {3'} and removeCorrections {4}, and leaves {1} in
                        // currentCorrections. IDs present in both are dropped from
                        // currentCorrections.
                        foreach (var id in newMgr.Corrections.Keys)
                        {
                            if (currentCorrections.ContainsKey(id))
                            {
                                //This key exists in the duplicate corrections, but this value is different, so we need to replace it
                                if (currentCorrections[id] != newMgr.Corrections[id])
                                {
                                    replaceCorrections.Add(newMgr.Corrections[id]);
                                }

                                currentCorrections.Remove(id);
                            }
                            else
                            {
                                removeCorrections.Add(newMgr.Corrections[id]);
                            }
                        }
                    }
                    else if (newMgr != null)
                    {
                        removeCorrections.AddRange(newMgr.GetAllCorrections(true));
                    }
                    else if (oldMgr != null)
                    {
                        currentCorrections = oldMgr.Corrections;
                    }

                    if (removeCorrections.Count > 0 || replaceCorrections.Count > 0 || currentCorrections.Count > 0)
                    {
                        // Each correction in removeCorrections is removed by ID and then assigned
                        // to the project's correction manager, so the project ends up holding the
                        // deserialized target object.
                        foreach (var cor in removeCorrections)
                        {
                            Project.Project.Instance.CorrectionManager.RemoveCorrection(cor.ID);
                            cor.DeepCopy();
                            cor.AssignToManager(Project.Project.Instance.CorrectionManager);
                        }

                        foreach (var cor in replaceCorrections)
                        {
                            // A replacement happens only when the project manager already holds
                            // that ID; otherwise it is skipped.
                            if (Project.Project.Instance.CorrectionManager.HasCorrection(cor.ID))
                            {
                                Project.Project.Instance.CorrectionManager.RemoveCorrection(cor.ID);
                                cor.DeepCopy();
                                cor.AssignToManager(Project.Project.Instance.CorrectionManager);
                            }
                        }

                        // Corrections that exist only in the state being left are removed from the
                        // project manager.
                        foreach (var cor in currentCorrections.Values)
                        {
                            Project.Project.Instance.CorrectionManager.RemoveCorrection(cor.ID);
                        }



                        // The audit panel is refreshed only if any correction was removed,
                        // replaced or left over.
                        if (this.AuditCorrectPanel != null)
                        {
                            this.AuditCorrectPanel.RefreshCorrections();
                        }
                    }
                }

                //Handle layer removals and additions
                if (m_changeTo.LayerMgr != null || m_changeFrom.LayerMgr != null)
                {
                    // Layer snapshots are deserialized only when present. Two layers count as the
                    // same layer when ID, GlobalID, IsSystemLayer, parent presence and parent ID
                    // all match.
                    var changeToLayerMgr = m_changeTo.LayerMgr != null ? IXRARIX.Project.ProtobufHelper<LayerManager>.ByteToObject(m_changeTo.LayerMgr, m) : null;
                    var changeFromLayerMgr = m_changeFrom.LayerMgr != null ? IXRARIX.Project.ProtobufHelper<LayerManager>.ByteToObject(m_changeFrom.LayerMgr, m) : null;

                    var addedLayers = new List<Layer>();
                    var editedLayers = new List<Layer>();
                    var compareChangeFromLayers = new List<Layer>();

                    if (changeToLayerMgr != null && changeFromLayerMgr != null)
                    {
                        //Layers that are to be added back
                        compareChangeFromLayers.AddRange(changeFromLayerMgr.GetAllLayers());

                        foreach (var layer in changeToLayerMgr.GetAllLayers())
                        {
                            // A target layer whose ID exists on both sides with a different
                            // identity is queued as added. With the same identity, it is dropped
                            // from the removal list, and it is queued as edited if its name, full
                            // name, mode, colour mode or colour differ.
                            var matchingLayer = compareChangeFromLayers.FirstOrDefault(x => x.ID == layer.ID);

                            //This Key exists in both projects
                            if (matchingLayer != null)
                            {
                                //Replace because the ids don't match
                                if (matchingLayer.GlobalID != layer.GlobalID
                                || matchingLayer.IsSystemLayer != layer.IsSystemLayer
                                || (matchingLayer.Parent == null) != (layer.Parent == null)
                                || (matchingLayer.Parent != null && matchingLayer.Parent.ID != layer.Parent.ID))
                                {
                                    addedLayers.Add(layer);
                                }
                                else
                                {
                                    compareChangeFromLayers.Remove(matchingLayer);

                                    if (matchingLayer.Name != layer.Name
                                        || matchingLayer.FullName != layer.FullName
                                        || matchingLayer.Mode != layer.Mode
                                        || matchingLayer.ColorMode != layer.ColorMode
                                        || matchingLayer.Color != layer.Color
                                        )
                                    {
                                        editedLayers.Add(layer);
                                    }
                                }
                            }
                            else
                            {
                                //Add the layer
                                addedLayers.Add(layer);
                            }
                        }
                    }
                    else if (changeToLayerMgr != null)
                    {
                        // Without a layer snapshot for the state being left, every target layer is
                        // queued as added; without a target snapshot, every layer of the state
                        // being left becomes a removal candidate.
                        addedLayers.AddRange(changeToLayerMgr.GetAllLayers());
                    }
                    else
                    {
                        compareChangeFromLayers.AddRange(changeFromLayerMgr.GetAllLayers());
                    }

                    //Account for deleted entities
                    if (changeTo.Ents != null && changeToLayerMgr != null)
                    {
                        // Each target entity's layer from the target snapshot is also queued as
                        // added when the live layer manager lacks it or holds a different identity
                        // under that ID, so restored entities get their layers back. Contains
                        // prevents duplicates.
                        foreach (var ent in changeTo.Ents)
                        {
                            var currentLayer = this.EntManager.Layers.GetLayer(ent.Layer);
                            var originalLayer = changeToLayerMgr.GetLayer(ent.Layer);

                            if (originalLayer != null)
                            {
                                if (currentLayer == null
                                    || (currentLayer != null && (currentLayer.GlobalID != originalLayer.GlobalID
                                        || currentLayer.IsSystemLayer != originalLayer.IsSystemLayer
                                        || (currentLayer.Parent == null) != (originalLayer.Parent == null)
                                        || (currentLayer.Parent != null && currentLayer.Parent.ID != originalLayer.Parent.ID)
                                        )))
                                {
                                    if (!addedLayers.Contains(originalLayer))
                                    {
                                        addedLayers.Add(originalLayer);
                                    }
                                }

                            }
                        }
                    }

                    //Remove Layers
                    foreach (var layer in compareChangeFromLayers)
                    {
                        // A removal candidate is removed only when the live layer has the same
                        // identity and a GlobalID of zero or less. Example: ID 7 with GlobalID 0
                        // is removed, while a layer with GlobalID 12 is kept.
                        var matchingLayer = this.EntManager.Layers.GetLayer(layer.ID);

                        //Only the same layer is removed, global layers stay
                        if (matchingLayer != null
                            && matchingLayer.GlobalID == layer.GlobalID
                            && matchingLayer.IsSystemLayer == layer.IsSystemLayer
                            && (matchingLayer.Parent == null) == (layer.Parent == null)
                            && (matchingLayer.Parent == null || matchingLayer.Parent.ID == layer.Parent.ID))
                        {
                            if (matchingLayer.GlobalID <= 0)
                            {
                                this.EntManager.Layers.RemoveLayer(matchingLayer, false, false);
                            }
                        }
                    }

                    //Add layers
                    foreach (var layer in addedLayers)
                    {
                        // A queued layer is added only when the live manager has no layer with
                        // that ID or holds a different identity under it.
                        var matchingLayer = this.EntManager.Layers.GetLayer(layer.ID);

                        //Layer updated or something
                        if (matchingLayer == null
                            || matchingLayer.GlobalID != layer.GlobalID
                            || matchingLayer.IsSystemLayer != layer.IsSystemLayer
                            || (matchingLayer.Parent == null) != (layer.Parent == null)
                            || (matchingLayer.Parent != null && matchingLayer.Parent.ID != layer.Parent.ID))
                        {
                            this.EntManager.Layers.AddLayer(layer);
                        }
                    }

                    //Apply edited layer properties
                    foreach (var layer in editedLayers)
                    {
                        // Edited properties are copied onto the live layer object in place, and
                        // only when its identity matches, so references to that layer stay valid.
                        var matchingLayer = this.EntManager.Layers.GetLayer(layer.ID);

                        if (matchingLayer != null
                            && matchingLayer.GlobalID == layer.GlobalID
                            && matchingLayer.IsSystemLayer == layer.IsSystemLayer
                            && (matchingLayer.Parent == null) == (layer.Parent == null)
                            && (matchingLayer.Parent == null || matchingLayer.Parent.ID == layer.Parent.ID))
                        {
                            matchingLayer.Name = layer.Name;
                            matchingLayer.FullName = layer.FullName;
                            matchingLayer.Mode = layer.Mode;
                            matchingLayer.ColorMode = layer.ColorMode;
                            matchingLayer.Color = layer.Color;
                        }
                    }
                }

                // After everything is restored, page items are updated and the scene is rebuilt
                // and redrawn once.
                this.PageItems.Update();
                RefreshAllEnts();
                Draw();
            }
        }

        private void PrintDesigner_Resize(object sender, EventArgs e)
        {
        }

        public void UpdatePageSize(int new_width, int new_height)
        {
            // Drawing stays off while the size is stored as "Custom" for this page's data, the
            // designer is refreshed and the page size is recomputed, and it is turned back on at
            // the end.
            DrawOff();
            Project.Project.Instance.settings.SetIndividualPageSize(printData, "", new_width, new_height, "Custom");
            this.RefreshDesigner();

            // The same landscape swap and division by 100 as in ActivateDesigner: in landscape,
            // PageHeight 850 and PageWidth 1100 give 8.5 by 11.0.
            double pageWidth = PrintController.Settings.LandScape ? ((double)PrintController.Settings.PageHeight / 100.0) : ((double)PrintController.Settings.PageWidth / 100.0);
            double pageHeight = PrintController.Settings.LandScape ? ((double)PrintController.Settings.PageWidth / 100.0) : ((double)PrintController.Settings.PageHeight / 100.0);

            PageSize = new Display.Math.Vector2(pageWidth, pageHeight);

            //for a select command just deselect all selected entities if there are any (fix exception)

            if (currentCommand == null || !(currentCommand is IXRARIX.OpenGLDesigner.Commands.PrintSelect)) //need to use the cmd that will add the event listeners back to the workspace object if it is still there
            {
                // When the current command is not PrintSelect, PrintSelect is fetched and started
                // in its place.
                currentCommand = CMDController.GetCMDByName("PrintSelect");
                if (currentCommand != null)
                {
                    currentCommand.OnCommandStatusChanged += CurrentCommand_OnCommandStatusChanged;
                    currentCommand.Start();
                }
            }
            else
            {
                // An already running PrintSelect has its selection and both property views cleared
                // and is started again.
                var cmd = currentCommand as IXRARIX.OpenGLDesigner.Commands.PrintSelect;
                if (cmd != null)
                {
                    cmd.selectedEntities.Clear();
                    SelectedClear();
                    PrintProperties.SetPageItemProperties(null);
                    PrintProperties.SetEntityProperties(null);

                    cmd.Start(); //add the listeners back
                }
            }

            // The saved camera is restored if LoadCamera returns true; otherwise the view zooms to
            // show everything.
            if (!LoadCamera())
            {
                ZoomAll_NoDraw();
            }

            DrawOn();
            Draw();
        }

        public static PrintDesignerData ReadDesignerData(int id, Guid guid, string name)
        {
            // The data is constructed with the flag set to true and opened immediately, so the
            // caller receives an opened data block.
            var data = new PrintDesignerData(id, guid, name, true);
            data.Open();
            return data;
        }

        public static PrintDesignerData ReadDesignerData(int id, Guid guid, string name, string projectDatapath)
        {
            var data = new PrintDesignerData(id, guid, name, true);
            // The path override is set before Open, so it is already in place when Open runs.
            data.DataPathOverride = projectDatapath;
            data.Open();
            return data;
        }

        public static void FindRiser(DrawingEntity room, ref Tuple<int, int> pageItemIDs)
        {
            // Every print page is scanned, and no loop stops early, so the last riser whose RoomID
            // and LayoutID match the room's EntityID and DrawingID wins. Example: matches on pages
            // 3 then 8 leave page 8's IDs. pageItemIDs is left unchanged when nothing matches.
            foreach (var d in Project.Project.Instance.GetPrintDesignerData())
            {
                var data = d as PrintDesignerData;

                if (data != null && data.PageItems != null && data.PageItems.ItemList != null)
                {
                    foreach (var item in data.PageItems.ItemList)
                    {
                        var riser = item as RiserPageItem;
                        if (riser != null)
                        {
                            if (riser.RoomID == room.EntityID && riser.LayoutID == room.DrawingID)
                            {
                                pageItemIDs = new Tuple<int, int>(data.ID, riser.ID);
                            }
                        }
                    }
                }
            }
        }

        public static void FindPageItemBlockInstance(int drawingID, int pageItemID, ref BlockInsert instance)
        {
            // The first page item with a matching ID supplies the block instance; instance is left
            // unchanged when the drawing is missing, is not a print page, or has no such item.
            var temp = Project.Project.Instance.GetDrawingData(drawingID);
            if (temp != null)
            {
                var data = temp as PrintDesignerData;

                if (data != null && data.PageItems != null && data.PageItems.ItemList != null)
                {
                    foreach (var item in data.PageItems.ItemList)
                    {
                        if (item.ID == pageItemID)
                        {
                            instance = item.BlockInstance;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes all page items from the selection collection.
        /// </summary>
        /// <param name="command"></param>
        public static void RemoveSelectedPageItems(BaseCommand command)
        {
            // Nothing happens unless the command has a designer and a non-empty selection.
            if (command != null && command.designer != null &&
                   command.selectedEntities != null && command.selectedEntities.Count > 0)
            {
                PageItemController pageItems = null;

                var copyCommand = (command as IXRARIX.OpenGLDesigner.Commands.Copy);

                // A Copy command takes page items from the print data of its source designer,
                // found through sourceDesignerID; any other command uses the page items of its own
                // designer when that designer is a PrintDesigner.
                if (copyCommand != null)
                {
                    var data = Project.Project.Instance.GetDrawingData(
                        copyCommand.sourceDesignerID) as PrintDesignerData;

                    if (data != null)
                    {
                        pageItems = data.PageItems;
                    }
                }
                else
                {
                    var print = command.designer as PrintDesigner;
                    if (print != null)
                    {
                        pageItems = print.PageItems;
                    }
                }

                if (pageItems != null)
                {
                    var pageItemIDs = pageItems.GetAllPageItemEntIDs();

                    if (pageItemIDs.Count > 0)
                    {
                        // Every selected entity whose ID belongs to a page item is removed from
                        // the selection, and a warning is shown if at least one was removed.
                        // Example: 4 selected entities with 1 owned by a page item leave 3
                        // selected and show the warning.
                        if (command.selectedEntities.RemoveWhere(x => pageItemIDs.Contains(x.ID)) > 0)
                        {
                            Project.Project.Instance.ActiveDesigner.UI.ShowNotificationBar(
                                "Not all entities selected can be modified with this command.", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
