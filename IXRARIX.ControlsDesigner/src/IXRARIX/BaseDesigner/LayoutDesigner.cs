/*
 * Builds the layout designer: the constructor creates the ribbon, sets the designer's name,
 * caption and side panels, and then registers every command object with CMDController under a
 * category and a string name. HookupCmdButtons works on cmdBtnLookup, which maps a command name to
 * all ribbon buttons for that command. It attaches expand handlers to the connect, switch,
 * air-room, phase and note buttons, sets the device-address button's visibility from a user
 * setting, and wires the shared ToggleBtnClick handler to the buttons that switch a display option
 * on or off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.Security.AccessControl;

using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.BaseDesigner.Commands;

using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.SidePanels;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.ControlsDesigner.Commands;
using WinFormsMouseButtons = System.Windows.Forms.MouseButtons;

namespace IXRARIX.BaseDesigner
{
    public partial class LayoutDesigner : IXRARIX.OpenGLDesigner.OpenGLDesigner
    {
        #region Start

        /// <summary>
        /// Home ribbon customize button and the context menu objects used with it, kept as fields
        /// so the menu can be reached after setup.
        /// </summary>
        private      ButtonItem   btnCustomizeHomeRibbon;
        private      ButtonItem   homeRibbon_ContextMenu;
        private      ContextMenuBar homeRibbon_ContextMenuBar;
        /// <summary>
        /// Attaches handlers to ribbon buttons by command name, so every button that shares a name
        /// gets the same handler whatever ribbon it sits on. It relies on cmdBtnLookup, so
        /// FindCmdButtons must run before any lookup.
        /// </summary>
        private      void         HookupCmdButtons()

        {
            // Called first because every step below reads cmdBtnLookup.
            FindCmdButtons();

            // With no lookup there is nothing to hook, so the method leaves every button
            // untouched.
            if (cmdBtnLookup == null) return;
            // Each key can hold several buttons, so the loop attaches the handler to all of them;
            // a missing key is skipped without error.
            if (cmdBtnLookup.ContainsKey("ConnectBridge"))
                foreach (ButtonItem bi in cmdBtnLookup["ConnectBridge"])
                    bi.ExpandChange += NetworkConnectExpand;

            // The key must match the registered command name character for character, so it is
            // spelled exactly as in the RegisterCMD call for AssoicateSwitchToInsert.
            if (cmdBtnLookup.ContainsKey("AssoicateSwitchToInsert"))
                foreach (ButtonItem bi in cmdBtnLookup["AssoicateSwitchToInsert"])
                    bi.ExpandChange += SwitchScheduleExpand;
            
            if (cmdBtnLookup.ContainsKey("ConnectAirRoom"))
                foreach (ButtonItem bi in cmdBtnLookup["ConnectAirRoom"])
                    bi.ExpandChange += AirRoomExpand;

            if (cmdBtnLookup.ContainsKey("PhasePolyline"))
                foreach (ButtonItem bi in cmdBtnLookup["PhasePolyline"])
                    bi.ExpandChange += PhaseExpand;

            // Removing NoteExpand before adding it keeps at most one NoteExpand subscription per
            // button from this method, even if it runs more than once; removing a handler that was
            // never attached does nothing in C#.
            if (cmdBtnLookup.ContainsKey("PlaceNoteCallout"))
                foreach (ButtonItem bi in cmdBtnLookup["PlaceNoteCallout"])
                    bi.ExpandChange -= NoteExpand;
            if (cmdBtnLookup.ContainsKey("PlaceNoteCallout"))
                foreach (ButtonItem bi in cmdBtnLookup["PlaceNoteCallout"])
                    bi.ExpandChange += NoteExpand;

            // Visibility follows the user setting at the moment this runs. These buttons are also
            // in toggleCmds below, so a visible button still gets the toggle click handler.
            if (cmdBtnLookup.ContainsKey("ToggleDeviceAddressVisibility"))
                foreach (ButtonItem btn in cmdBtnLookup["ToggleDeviceAddressVisibility"])
                    btn.Visible = IXRARIX.Project.Project.Instance.settings.User.LANVATIAEnabled;

            //Connect default event handler to command buttons that toggle something
            string[] toggleCmds = new string[] {"ToggleTag", "ToggleZoneLabel", "ToggleSwitchIxnotiaVisibility", "ToggleLoadIxnotiaVisiblity",
                                                "WireLabelBtn", "TogglePIDDisplay", "ToggleRoomLabels", "ToggleDeviceAddressVisibility"};

            // Only the Click event is used here, and one handler serves every toggle command, so
            // that handler must tell the commands apart from the clicked button.
            foreach(string cmd in toggleCmds)
            {
                // A toggle name with no buttons in the ribbon is skipped, so the array may list
                // commands that a given ribbon does not show.
                if (cmdBtnLookup.ContainsKey(cmd))
                    foreach (ButtonItem bi in cmdBtnLookup[cmd])
                        bi.Click += ToggleBtnClick;
            }
        }
        #endregion

        #region Declarations

        /// <summary>
        /// Key is the command name and the value is every ButtonItem bound to that command. It is
        /// public and has no initializer, so it stays null until assigned, which HookupCmdButtons
        /// checks for.
        /// </summary>
        public Dictionary<string, List<ButtonItem>> cmdBtnLookup;

        /// <summary>
        /// These four item lists have no initializer and are null until something assigns them.
        /// </summary>
        public List<BaseItem> SymbolScaleDropdownFirst;
        public List<BaseItem> SymbolScaleDropdownImperial;
        public List<BaseItem> SymbolScaleDropdownMetric;
        public List<BaseItem> SymbolScaleDropdownLast;

        /// <summary>
        /// Public symbol-group state flags, all false when the designer is created.
        /// </summary>
        public bool ResyncSymbolGroupInsertsRequired;
        public bool IsSymbolGroupInternalDrawing;
        public bool IsSymbolGroupInsertDrawing;
        /// <summary>
        /// Private flag, false at construction.
        /// </summary>
        private bool CustomScaleTextBox_2ndLostFocus;

        private IContainer components;
        private ButtonItem buttonItem21;
        private ButtonItem buttonItem22;
        private LabelItem labelItem1;
        private ButtonItem buttonItem223;
        private ButtonItem buttonItem224;
        private ButtonItem buttonItem225;
        private LabelItem labelItem2;
        private ButtonItem buttonItem226;
        private ButtonItem buttonItem227;
        internal ButtonItem buttonItem23;
        internal ButtonItem buttonItem24;
        private ButtonItem buttonItem34;
        private ButtonItem buttonItem71;
        private ButtonItem btnAngle;
        private ButtonItem btnDistance;
        private ButtonItem buttonItem29;
        private ButtonItem buttonItem8;
        private ButtonItem buttonItem17;
        private ButtonItem btnArray;
        private ButtonItem buttonItem57;
        private ButtonItem buttonItem66;
        private ButtonItem buttonItem2;
        private ButtonItem buttonItem37;
        private ButtonItem buttonItem20;
        private ItemContainer itemContainer3;
        private ButtonItem buttonItem36;
        private ButtonItem buttonItem38;
        private ButtonItem buttonItem40;
        private ItemContainer itemContainer6;
        private ButtonItem buttonItem41;
        private ButtonItem buttonItem42;
        private ButtonItem buttonItem43;
        private ItemContainer itemContainer10;
        private ButtonItem buttonItem44;
        private ButtonItem buttonItem45;
        private ButtonItem buttonItem46;
        private ItemContainer itemContainer11;
        private ButtonItem buttonItem47;
        private ButtonItem buttonItem48;
        private ButtonItem buttonItem51;
        private ButtonItem buttonItem1;
        private ButtonItem btnConnectBridge;
        private ButtonItem buttonItem4;
        private ButtonItem buttonItem5;
        private ButtonItem buttonItem7;
        private ButtonItem buttonItem49;
        private ButtonItem buttonItem50;
        private ButtonItem buttonItem70;
        private ButtonItem btnArc;
        private ButtonItem btnLine;
        private ButtonItem btnCircle;
        private ButtonItem btnText;
        private ButtonItem btnRect;
        private ButtonItem btnPolygon;
        private ButtonItem buttonItem26;
        private ButtonItem buttonItem25;
        internal LabelItem labelItem5;
        private ButtonItem btnLabelVisibility;
        private ButtonItem buttonItem74;
        private ButtonItem btnLabelHeight;
        private ButtonItem buttonItem76;
        internal LabelItem labelItem6;
        private ButtonItem btnPatternVisibility;
        private ButtonItem btnRings;
        private ButtonItem btnFOV;
        private ButtonItem btnRoomRect;
        private ButtonItem btnZoneRect;
        private ButtonItem buttonItem19;
        private ButtonItem buttonItem10;
        private ButtonItem buttonItem6;
        private ButtonItem buttonItem11;
        private ButtonItem btnShowTags;
        private ButtonItem btnShowZoneLabels;
        private ButtonItem buttonItem16;
        private ButtonItem buttonItem39;
        private ButtonItem buttonItem28;
        private ButtonItem buttonItem33;
        private ButtonItem buttonItem35;
        private ButtonItem buttonItem52;
        public ButtonItem btnToggleRoomLbl;
        private ButtonItem btnShowCatalog;
        private ButtonItem buttonItem60;
        private ButtonItem buttonItem62;
        private ButtonItem buttonItem63;
        private ButtonItem buttonItem64;
        private ButtonItem buttonItem65;
        private ButtonItem buttonItem69;
        private ButtonItem buttonItem77;
        private ButtonItem buttonItem78;
        private ButtonItem buttonItem79;
        private ButtonItem buttonItem80;
        private ButtonItem buttonItem81;
        private ButtonItem btnPanelSchedule;
        private ButtonItem buttonItem83;
        private ButtonItem buttonItem59;
        private ButtonItem buttonItem84;
        private ButtonItem buttonItem53;
        private ButtonItem buttonItem54;
        private ButtonItem buttonItem55;
        private ButtonItem buttonItem67;
        private ButtonItem buttonItem68;
        private ButtonItem buttonItem13;
        private ButtonItem buttonItem15;
        private ButtonItem btnPIDToggle;
        private ButtonItem buttonItem85;
        private ButtonItem btnPIDShowHide;
        private ButtonItem buttonItem61;
        private ButtonItem buttonItem86;
        private ButtonItem buttonItem87;
        public ButtonItem btnSymbolScale;

        /// <summary>
        /// Both lists are created with the instance, so they are empty rather than null before
        /// first use.
        /// </summary>
        private List<RibbonBar> MeasureBars     = new List<RibbonBar>();
        private List<int>       lastBridges     = new List<int>();

        #endregion

        
        #region Configuration


        /// <summary>
        /// Builds the designer in a fixed order: UI components first, then the ribbon, identity,
        /// side panels and export controller, and finally command registration. Title, summary, id
        /// and design go unchanged to the OpenGLDesigner base constructor, which runs before any
        /// line here.
        /// </summary>
        public LayoutDesigner(string title, string summary, int id, IXRARIX.Project.Design design)
            : base(title, summary, id, design)
        {
            // Must come first, since the ribbon setup and panels below work with the controls it
            // creates.
            InitializeComponent();

            // The home ribbon context menu is set up before ReloadRibbonBar, so the ribbon is
            // reloaded with the menu already in place.
            SetupHomeRibbonContextMenu();

            ReloadRibbonBar();

            // "layout" is the designer's string identity, while Text is the caption shown to the
            // user.
            DesignerName = "layout";
            this.Text    = "Design";

            // Turns on a display option kept by the base designer, set before any drawing.
            base.showPanelLocs = true;

            //prepare design panels
            this.PropertyPanel = new LayoutPropertiesPanel(this);
            // Starts the property panel with no objects. The cast gives null the type object[], so
            // the array parameter form of SetProperties is chosen, and false is passed as its
            // second argument.
            this.PropertyPanel.SetProperties((object[])null, false);

            // The toolbox is created and loaded at once, so its contents exist when the designer
            // is first shown.
            ToolBoxPanel = new ProductsToolBoxPanel();
            ToolBoxPanel.LoadToolbox();

            AuditCorrectPanel = new AuditCorrectPanel(this);

            LayersPanel = new ViewManagerPanel(this);


            // Export goes through a CADController created per designer instance.
            ExportController = new CADController();

            // Each command is built with this designer as its owner and registered under a
            // category and a name. The name string is how the command is identified, so changing
            // it affects anything that refers to the command by that string.
            this.CMDController.RegisterCMD(new Distance(this), CommandCategory.Measurement, "Distance");
            this.CMDController.RegisterCMD(new Angle(this), CommandCategory.Measurement, "Angle");
            this.CMDController.RegisterCMD(new MeasureArea(this), CommandCategory.Measurement, "MeasureArea");

  

            // Commands that link products, including ones across designers, and open a panel
            // schedule; all are registered as actions.
            this.CMDController.RegisterCMD(new ConnectProductCrossDesigner(this), CommandCategory.Action, "ConnectProductCrossDesigner");
            this.CMDController.RegisterCMD(new ConnectProductJump(this), CommandCategory.Action, "ConnectProductJump");
            this.CMDController.RegisterCMD(new OpenPanelSchedule(this), CommandCategory.Action, "OpenPanelSchedule");

            this.CMDController.RegisterCMD(new DesignAudit(this), CommandCategory.Action, "DesignAudit");

            // Placement and import commands are grouped in the Insert category.
            this.CMDController.RegisterCMD(new PlacePDFPacket(this), CommandCategory.Insert, "PlacePDFPacket");
            this.CMDController.RegisterCMD(new PlaceImageOrPacket(this), CommandCategory.Insert, "PlaceImageOrPacket");
            this.CMDController.RegisterCMD(new ComboImport(this), CommandCategory.Insert, "ComboImport");

            this.CMDController.RegisterCMD(new ImportProject(this), CommandCategory.Insert, "ImportProject");

            
            this.CMDController.RegisterCMD(new AddLuminaire(this), CommandCategory.Action, "AddLuminaire");
            this.CMDController.RegisterCMD(new AddControl(this), CommandCategory.Action, "AddControl");
            this.CMDController.RegisterCMD(new AddPanelLoc(this), CommandCategory.Action, "AddPanelLoc");
            this.CMDController.RegisterCMD(new ReplaceBackgrounds(this), CommandCategory.Action, "ReplaceBackgrounds");

            this.CMDController.RegisterCMD(new SearchImage(this), CommandCategory.Action, "SearchImage");
            this.CMDController.RegisterCMD(new AutoPlace(this), CommandCategory.Action, "AutoPlace");
            this.CMDController.RegisterCMD(new CompareImages(this), CommandCategory.Action, "CompareImages");
            this.CMDController.RegisterCMD(new ModulusWizard(this), CommandCategory.Action, "ModulusWizard");

            // The only registration here with two extra arguments, null and false, passed after
            // the name.
            this.CMDController.RegisterCMD(new PlacePathway(this), CommandCategory.Draw, "PlacePathway", null, false);

            this.CMDController.RegisterCMD(new PatternOnBySelection(this), CommandCategory.Action, "PatternOnBySelection");
            this.CMDController.RegisterCMD(new PatternOffBySelection(this), CommandCategory.Action, "PatternOffBySelection");
            this.CMDController.RegisterCMD(new PatternsToggleSelection(this), CommandCategory.Action, "PatternsToggleSelection");

            // RoomRectangular and RoomRectangular2pt are registered under the same name string,
            // "Rectangular Room".
            this.CMDController.RegisterCMD(new RoomRectangular(this), CommandCategory.Draw, "Rectangular Room");
            this.CMDController.RegisterCMD(new RoomRectangular2pt(this), CommandCategory.Draw, "Rectangular Room");
            this.CMDController.RegisterCMD(new RoomPolygonal(this), CommandCategory.Draw, "PolygonalRoom");
            this.CMDController.RegisterCMD(new SmartRoom(this), CommandCategory.Draw, "SmartRoom");
            this.CMDController.RegisterCMD(new SmartRoom2(this), CommandCategory.Draw, "SmartRoom2");
            this.CMDController.RegisterCMD(new CreateSmartRoom(this), CommandCategory.Draw, "CreateSmartRoom");

            this.CMDController.RegisterCMD(new ZoneRectangle2pt(this), CommandCategory.Action, "ZoneRectangle2pt");
            this.CMDController.RegisterCMD(new ZonePolyline(this), CommandCategory.Action, "ZonePolyline");
            this.CMDController.RegisterCMD(new DeZone(this), CommandCategory.Action, "DeZone");

            this.CMDController.RegisterCMD(new Zone(this), CommandCategory.Action, "Zone");

            this.CMDController.RegisterCMD(new DrawWall(this), CommandCategory.Action, "DrawWall");

            this.CMDController.RegisterCMD(new ConnectProduct2(this), CommandCategory.Action, "Connect Products");

            // ConnectBridge, ConnectAirRoom and AssoicateSwitchToInsert use the same strings as
            // the keys that HookupCmdButtons reads to attach expand handlers.
            this.CMDController.RegisterCMD(new ConnectBridge(this), CommandCategory.Action, "ConnectBridge");
            this.CMDController.RegisterCMD(new ConnectAirRoom(this), CommandCategory.Action, "ConnectAirRoom");
            this.CMDController.RegisterCMD(new DisconnectAirRoom(this), CommandCategory.Action, "DisconnectAirRoom");

            this.CMDController.RegisterCMD(new SmartConnect(this), CommandCategory.Action, "SmartConnect");
            this.CMDController.RegisterCMD(new SmartConnectCrossDesigner(this), CommandCategory.Action, "SmartConnectCrossDesigner");

            this.CMDController.RegisterCMD(new PickSymbolGroupSubInsert(this), CommandCategory.Action, "PickSymbolGroupSubInsert");
            
            this.CMDController.RegisterCMD(new NetworkAll(this), CommandCategory.Action, "NetworkAll");
            this.CMDController.RegisterCMD(new AutoGenPanelSchedules(this), CommandCategory.Action, "AutoGenPanelSchedules");

            // The partial export names contain spaces, so callers must use these exact strings.
            this.CMDController.RegisterCMD(new PartialExportAdd(this), CommandCategory.Action, "Partial Export Add");
            this.CMDController.RegisterCMD(new PartialExportAddByLayer(this), CommandCategory.Action, "Partial Export Add By Layer");
            this.CMDController.RegisterCMD(new PartialExportAddByRoom(this), CommandCategory.Action, "Partial Export Add By Room");

            this.CMDController.RegisterCMD(new PlaceFolderOfSymbols(this), CommandCategory.Action, "PlaceFolderOfSymbols");

            this.CMDController.RegisterCMD(new AssoicateSwitchToInsert(this), CommandCategory.Action, "AssoicateSwitchToInsert");
            this.CMDController.RegisterCMD(new OpenSwitchSchedule(this), CommandCategory.Action, "OpenSwitchSchedule");

            this.CMDController.RegisterCMD(new CycleBackgrounds(this), CommandCategory.Action, "CycleBackgrounds");

            this.CMDController.RegisterCMD(new DoCleanup(this), CommandCategory.Action, "DoCleanup");
            this.CMDController.RegisterCMD(new CalculateRF(this), CommandCategory.Action, "CalculateRF");
            // The registered name "DebugD2DRF" differs from the class name, and callers must use
            // the registered string.
            this.CMDController.RegisterCMD(new DebugDevice2DeviceRFCalc(this), CommandCategory.Action, "DebugD2DRF");

            // Commands that move between wired and air modes, registered last among the actions.
            this.CMDController.RegisterCMD(new nWiredToAir(this), CommandCategory.Action, "nWiredToAir");
            this.CMDController.RegisterCMD(new nAirToWired(this), CommandCategory.Action, "nAirToWired");

            // Loads the 16-pixel icon named "SelectDesign" as this designer's small icon.
            designerIcon16 = RibbonXMLReader.IconHelper("SelectDesign", 16);
        }

        #endregion
    }
}
