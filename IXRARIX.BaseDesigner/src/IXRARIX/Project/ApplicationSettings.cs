/*
 * Holds the designer's application-wide settings, writes them to an XML settings file and reads
 * them back, applies theme colors to Windows Forms and DevComponents controls, and tracks online
 * or offline mode. The constructor creates every nested settings object, fills defaults through
 * SetUserDefaults and measures the screen DPI. Open then overwrites those defaults from a file
 * written by Save, so a missing file, or one that fails partway, leaves the defaults in place for
 * everything not yet read. Save and Open must agree on every element name under the general, user,
 * productselection, printsettings, keybindings, recentfiles and recentplaces groups. Many
 * UserSettingsSection setters clamp or reject values, so the order in which Open assigns related
 * properties decides which value wins. The theming methods read the color properties near the end
 * of the class, which this class itself never assigns.
 */
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.Print;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Xml;
using EntityManager = IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.Project
{
    [Serializable]
    public class ApplicationSettings
    {
        /// <summary>
        /// Named page sizes, each mapped to a pair of integers. Open accepts a stored
        /// detailsPageSize only when it is one of these keys and otherwise falls back to "ARCH E",
        /// which is also the SetUserDefaults value. The dictionary is static and public, so an
        /// entry added or removed anywhere changes that check for every instance.
        /// </summary>
        public static Dictionary<string, int[]> ImperialSizes = new Dictionary<string, int[]>()
        {
            { "11x17", new int[]{ 1100, 1700 } },
            { "ARCH B", new int[]{ 1200, 1800 } },
            { "ARCH C", new int[]{ 1400, 1800 } },
            { "ARCH D", new int[]{ 2400, 3600 } },
            { "ARCH E", new int[]{ 3600, 4800 } },
            { "ARCH E1", new int[]{ 3000, 4200 } },
        };
        /// <summary>
        /// Only Open uses this controller, to report an exception that escapes its outer try block.
        /// The constructor stores whatever it is given, so Open's error path needs a non-null
        /// controller.
        /// </summary>
        private BaseDesigner.AppUIController UI;

        /// <summary>
        /// parentForm is used only to read the screen DPI and may be null. ui is kept for Open's
        /// error reporting.
        /// </summary>
        public ApplicationSettings(System.Windows.Forms.Form parentForm, BaseDesigner.AppUIController ui)
        {
            UI = ui;
            // Open edits the entries of this controller's shortcut list in place and never adds to
            // it, so only commands that already exist here can receive saved key bindings.
            ShortCuts = new BaseShortcutController();
            ActivationState = new Activation();
            ProdSelection = new ProductSelection();
            User = new UserSettingsSection();
            DefaultPrintSettings = new PrintSettings();

            // This call must come after User is created a few lines up, because SetUserDefaults
            // writes straight into User's properties.
            SetUserDefaults();
            RecentFiles = new List<string>();
            RecentPlaces = new List<string>();
            // Five selection filters start enabled, with UseSelectionFilters on. Open replaces
            // this whole array with the filters listed in the file, so a file with an empty
            // selectionfilters element ends with no filters at all.
            SelectionFilter = new EntityManager.EntityManager.SelectionFilter[] 
            { 
                EntityManager.EntityManager.SelectionFilter.Connections,
                EntityManager.EntityManager.SelectionFilter.Products,
                EntityManager.EntityManager.SelectionFilter.Rooms, 
                EntityManager.EntityManager.SelectionFilter.Background,
                EntityManager.EntityManager.SelectionFilter.Images
            };
            
            // An empty array rather than null, so Save's foreach over ObjectSnapSettings works
            // even if Open never runs or never reaches the object-snap step.
            ObjectSnapSettings = new EntityManager.EntityManager.ObjectSnap[]{};
            UseObjectSnap = false;
            UseSelectionFilters = true;
            GridSnapIncrement = 0.1;
            // DPI keeps 1.0 only when there is no form to measure. Otherwise it becomes the form's
            // horizontal DPI, for example 96 on a display at 100% scaling.
            DPI = 1.0F;
            if (parentForm != null)
            {
                // CreateGraphics returns a Graphics object that the caller owns. The finally block
                // disposes it even if reading DpiX throws, so no GDI handle is left open. Only the
                // horizontal DPI is read.
                Graphics currentGraphics = parentForm.CreateGraphics();
                try
                {
                    DPI = currentGraphics.DpiX;
                }
                finally
                {
                    currentGraphics.Dispose();
                }
            }
            // These window and sidebar values are defaults for a run without a settings file. Open
            // reads all of them back from the general element without fallback values.
            WindowLeft = 50;
            WindowState = 2;
            WindowTop = 50;
            WindowWidth = 1000;
            WindowHeight = 800;
            SideBarWidthLeft = 225;
            SideBarWidthRight = 225;
            SyncTitleBlocks = true;
            // Starts empty. Neither Save nor Open in this class reads or writes it, so whatever
            // commands store here lasts only for the current process.
            SavedCommandProps = new Dictionary<string, Dictionary<string, object>>();
            // Open reads this back with a fallback of true, so it becomes false only when a file
            // explicitly stored false.
            IsFirstRunAfterInstall = true;
        }
        /// <summary>
        /// Sets each listed User property to its default. Properties not named here keep their
        /// initializer values or whatever was assigned earlier, so calling this on a loaded object
        /// resets only part of it. Several colors pass through setters that rebuild them with
        /// Color.FromArgb(R, G, B), so even Color.White is stored as an unnamed opaque color rather
        /// than the known color White.
        /// </summary>
        public void SetUserDefaults()
        {
            User.RiserBackColor = Color.White;
            User.PrintBackColor = Color.FromArgb(128, 128, 128);
            User.DesignerBackColor = Color.White;
            // ColorTranslator.FromHtml turns the hex string into a Color. DesignerGridColor is a
            // plain auto-property, so the parsed value is kept as is. Open later uses it as the
            // fallback for PrintGridColor.
            User.DesignerGridColor = ColorTranslator.FromHtml("#E0E0E0");
            User.OsnapColor = Color.Blue;
            User.DesignerGridStyle = UserSettingsSection.GridStyle.Lines;
            User.PrintGridStyle = UserSettingsSection.GridStyle.None;
            User.AntiAlias = UserSettingsSection.AntiAliases.Medium;
            User.CorrectionRevCloudColor = Color.Magenta;
            // The machine's current culture replaces the property initializer's en-US here. When
            // Open reads a file that lacks the Culture element, it falls back to en-US rather than
            // to this value, so a first run without a file and a file without the element can give
            // different cultures.
            User.Culture = CultureInfo.CurrentCulture;
            User.ShowColoredOrigins = true;
            User.PingForOnlineStatus = true;
            User.FavoriteLabels = true;
            User.HideFavoriteHotkeyNumbers = true;
            User.SelectionColor = Color.Red;
            User.HighlightColor = Color.Orange;
            User.EnableSelectionGlow = true;
            User.CoordSnap = true;
            User.CoordSnapSpacing = 1.0;
            User.ShowWifiArcs = true;
            User.WifiArcScale = 1.0;
            // The Windows login name is the default. Save writes it through BaseEncrytion, and
            // Open decrypts it unless the stored visualuserid text is "0".
            User.UserName = System.Environment.UserName;
            User.AgencyName = "Sample Agency";
            User.AgencyNumber = "100";
            User.HideUniqueIds = true;
            User.ShowNetToNetPortNumsInRisers = true;
            // Both flags start true. Open's check further down forces HideUniqueIds back to true
            // only when the file has HideUniqueIds false and this flag false together.
            User.HideUniqueIdsDefaultChanged = true;
            User.PacketImportConvention = "LC 1.";
            User.BridgeNamingConvention = "B";
            User.DCHUBNamingConvention = "HUB";
            User.NECYNamingConvention = "NECY";
            User.RadioNamingConvention = "R";
            // This value must be a key of ImperialSizes. Open enforces that for loaded values, but
            // this assignment is not checked.
            User.detailsPageSize = "ARCH E";
            User.compareGrouping = "None";
            User.compareSorting = "Label";
            User.SensorColorFromSymbol = true;
            User.UseLocalProductCache = true;
            User.SensorColor = Color.MediumPurple;
            User.AskForFeedback = true;
            // TimeSpan(30, 0, 0, 0) is thirty days, so a fresh profile looks as if feedback was
            // last submitted thirty days ago. Open uses the same expression as its fallback.
            User.LastSubmittedFeedback = DateTime.Now.Subtract(new TimeSpan(30, 0, 0, 0));
            User.LastPromptedFeedback = DateTime.Now;

            // Open replaces this with the file's preferredcat5lengths array.
            User.PreferredCAT5Lengths = Connection.CableLengths;
            // Default placement for named block attributes: the first four sit on top, Label in
            // the center and the last three at the bottom. Save and Open do not persist this
            // table, so every start begins with these positions.
            User.DefaultAttributePositions = new Dictionary<string, BlockAttribute.Position>()
            {
                {"Zone", BlockAttribute.Position.Top},
                {"Tag", BlockAttribute.Position.Top},
                {"Switch", BlockAttribute.Position.Top},
                {"Wattage", BlockAttribute.Position.Top},
                {"Label", BlockAttribute.Position.Center},
                {"Catalog", BlockAttribute.Position.Bottom},
                {"PID", BlockAttribute.Position.Bottom},
                {"Address", BlockAttribute.Position.Bottom}
            };
        }
      
        /// <summary>
        /// Saved in the general element and read back by Open with no fallback, so on a file
        /// missing one of these elements the integer helper's result replaces the constructor
        /// default.
        /// </summary>
        public int WindowState { get; set; }
        public int WindowLeft { get; set; }
        public int WindowTop { get; set; }
        public int WindowWidth { get; set; }
        public int WindowHeight { get; set; }
        public int SideBarWidthLeft { get; set; }
        public int SideBarWidthRight { get; set; }
        /// <summary>
        /// When these elements are missing, Open sets both folders to the user's Documents folder,
        /// through SpecialFolder.Personal.
        /// </summary>
        public string LastFolderBrowsed { get; set; }
        public string LastProjectFolder { get; set; }
        /// <summary>
        /// Open falls back to an empty string when these elements are missing.
        /// </summary>
        public string LastProjectFile { get; set; }
        public bool SyncTitleBlocks { get; set; }
        public string DefaultPrintTemplate { get; set; }
        /// <summary>
        /// Nested settings objects that the constructor creates. Open writes into their members
        /// rather than replacing them, except for DefaultPrintSettings, which is filled through
        /// FromXMLNode.
        /// </summary>
        public BaseShortcutController ShortCuts { get; set; }
        public Activation ActivationState { get; set; }
        public ProductSelection ProdSelection { get; set; }
        public PrintSettings DefaultPrintSettings { get; set; }
        public UserSettingsSection User { get; set; }

        /// <summary>
        /// User-editable options that are shown in a PropertyGrid. DisplayName, Category and
        /// Description control how a property appears, and Browsable(false) hides it from the grid
        /// while it is still persisted. A grid lists only properties, so the public fields here
        /// never appear, whatever attributes they carry. Several setters validate their input:
        /// multipliers, scales and wire height reject out-of-range values, the autosave interval
        /// replaces small values, the ping timeout clamps, and the color setters drop alpha.
        /// </summary>
        public class UserSettingsSection
        {
            /// <summary>
            /// Paired with HideUniqueIds. Open forces HideUniqueIds to true when both are false and
            /// then sets this to true, so a later false chosen for HideUniqueIds survives the next
            /// load.
            /// </summary>
            [Browsable(false)]
            public bool HideUniqueIdsDefaultChanged = false;
            #region Advanced
            /// <summary>
            /// Save encrypts UserName, NetworkUserName, VisualUserID, AgencyName and AgencyNumber
            /// through BaseEncrytion. Open reverses that unless the stored visualuserid text is
            /// exactly "0".
            /// </summary>
            [Browsable(false)]
            [DisplayName("User Name")]
            [Category("User")]
            [Description("The current user's name.")]
            public string UserName { get; set; }
            /// <summary>
            /// Unlike the neighbouring identity fields, this one is written and read as plain text.
            /// </summary>
            [Browsable(false)]
            [DisplayName("User Entered Name")]
            [Category("User")]
            [Description("The current user's entered name.")]
            public string PreferedName { get; set; }
            [Browsable(false)]
            [DisplayName("User Name")]
            [Category("User")]
            [Description("The current user's name.")]
            public string NetworkUserName { get; set; }
            /// <summary>
            /// Open uses the stored text of this value as a switch: when it is exactly "0", all the
            /// identity fields are read as plain text; otherwise they are decrypted and the id is
            /// parsed from the decrypted string.
            /// </summary>
            [Browsable(false)]
            [DisplayName("User ID")]
            [Category("User")]
            [Description("The current user's ID.")]
            public int VisualUserID { get; set; }
            [Browsable(false)]
            [DisplayName("Agency Number")]
            [Category("User")]
            [Description("The current agency's number.")]
            public string AgencyNumber { get; set; }
            [Browsable(false)]
            [DisplayName("Agency Name")]
            [Category("User")]
            [Description("The current agency's name.")]
            public string AgencyName { get; set; }
            [Browsable(false)]
            [DisplayName("Enable Debug Mode")]
            [Category("Advanced")]
            [Description("Set to true to enable debug features.")]
            public bool DebugEnabled { get; set; }
            [Browsable(false)]
            [DisplayName("Enable GLDebug Mode")]
            [Category("Advanced")]
            [Description("Set to true to enable OpenGL debug features.")]
            public bool GLDebugEnabled { get; set; }
            /// <summary>
            /// Persisted under the element name "soaendpoint". Renaming that key in Save or Open
            /// alone would make existing files read as missing.
            /// </summary>
            [Browsable(false)]
            [DisplayName("LANVATIA Endpoint")]
            [Category("Advanced")]
            [Description("0 = dev, 1 = qa")]
            public int LANVATIAEndpoint { get; set; }
            [Browsable(false)]
            [DisplayName("Enable LANVATIA features")]
            [Category("Advanced")]
            [Description("Set to true to enable LANVATIA features.")]
            public bool LANVATIAEnabled { get; set; } = true;
            /// <summary>
            /// Initialized to 3 and not written by Save, so it holds this value on every start
            /// unless code elsewhere changes it.
            /// </summary>
            [Browsable(false)]
            [DisplayName("LANVATIA Endpoint")]
            [Category("Advanced")]
            [Description("0 = dev, 1 = qa")]
            public int LANVATIAUserEndpoint { get; set; } = 3;
            [Browsable(false)]
            [DisplayName("Enable Logging")]
            [Category("Advanced")]
            [Description("When set to true, application information will be logged.")]
            public bool LoggingEnabled { get; set; }
            /// <summary>
            /// Hidden and persisted. Open reads it with a fallback of false.
            /// </summary>
            [Browsable(false)]
            public bool GoogleStyleUIds { get; set; }

            #endregion
            #region Designer
            [DisplayName("Layout Background Color")]
            [Category("Designer")]
            [Description("The background color used by layout (design) pages.")]
            public Color DesignerBackColor { get { return designerBackColor; } set { designerBackColor = Color.FromArgb(value.R, value.G, value.B); } }

            [DisplayName("Layout Grid Color")]
            [Category("Designer")]
            [Description("The grid line color used by layout (design) pages.")]
            public Color DesignerGridColor { get; set; }

            [DisplayName("Print Grid Color")]
            [Category("Designer")]
            [Description("The grid line color used by print pages.")]
            public Color PrintGridColor { get; set; }

            [DisplayName("Correction Rev Cloud Color")]
            [Category("Designer")]
            [Description("The color to use for correction revision clouds.")]
            public Color CorrectionRevCloudColor { get; set; }

            [DisplayName("Layout Grid Style")]
            [Category("Designer")]
            [Description("The grid style to use for layout (design) pages.")]
            public GridStyle DesignerGridStyle { get; set; }

            [DisplayName("AntiAlias Level")]
            [Category("Advanced")]
            [Description("Setting this to a higher level will minimize the number of distortions when rendering a layout (design) or print page, but may create more lag.")]
            [Browsable(false)]
            public AntiAliases AntiAlias { get; set; }

            /// <summary>
            /// Set to mid gray by SetUserDefaults. Like the other rebuilt colors, it loses its
            /// alpha in the setter.
            /// </summary>
            [Browsable(false)]
            [DisplayName("Print Back Color")]
            [Category("Designer")]
            [Description("The background color used by print pages.")]
            public Color PrintBackColor { get { return printBackColor; } set { printBackColor = Color.FromArgb(value.R, value.G, value.B); } }

            [DisplayName("Print Grid Style")]
            [Category("Designer")]
            [Description("The grid style to use for print pages.")]
            public GridStyle PrintGridStyle { get; set; }

            [DisplayName("Riser Back Color")]
            [Category("Designer")]
            [Description("The background color to use for risers.")]
            [Browsable(false)]
            public Color RiserBackColor { get; set; }

            /// <summary>
            /// Read back with no fallback value.
            /// </summary>
            [DisplayName("Colored Axis Origins")]
            [Category("Designer")]
            [Description("Set to true to show colored grid lines for the origin.")]
            public bool ShowColoredOrigins { get; set; }

            [DisplayName("Enable Selection Glow")]
            [Category("Selection")]
            [Description("Set to true for entities to glow in the selected color when selected.")]
            [Browsable(false)]
            public bool EnableSelectionGlow { get; set; }

            [DisplayName("Selection Color")]
            [Category("Designer")]
            [Description("The color to use for selected entities.")]
            public Color SelectionColor { get { return selectionColor; } set { selectionColor = Color.FromArgb(value.R, value.G, value.B); } }
          
            [DisplayName("Highlight Color")]
            [Category("Designer")]
            [Description("The color to use when the mouse is hovered over an entity.")]
            public Color HighlightColor { get { return highlightColor; } set { highlightColor = Color.FromArgb(value.R, value.G, value.B); } }

            [DisplayName("Object Snap Color")]
            [Category("Designer")]
            [Description("The color to use for object snap indicator.")]
            public Color OsnapColor { get { return osnapColor; } set { osnapColor = Color.FromArgb(value.R, value.G, value.B); } }

            [DisplayName("Favorite Labels")]
            [Category("Designer")]
            [Description("Set to true to include a label column for favorties.")]
            [Browsable(true)]
            public bool FavoriteLabels { get; set; }

            [DisplayName("Hide Favorite Hotkey Numbers")]
            [Category("Products")]
            [Description("Set to true to show the hotkey numbers for each favorite.")]
            [Browsable(true)]
            public bool HideFavoriteHotkeyNumbers { get; set; }

            /// <summary>
            /// Persisted under "includekeynotes". The key names used for the export options don't
            /// all match their property names, so keep Save and Open in step when renaming.
            /// </summary>
            [DisplayName("Include Keynotes")]
            [Category("Export To Agile")]
            [Description("Set to true to include keynotes in Agile export xml or csv")]
            [Browsable(true)]
            public bool IncludeKeyNotes { get; set; }

            /// <summary>
            /// Persisted under "writekeynotesasnotes", a key name that differs from the property
            /// name.
            /// </summary>
            [DisplayName("Project Notes/Keynotes at Top")]
            [Category("Export To Agile")]
            [Description("Set to true to have project notes/keynotes (depends which ones you're including) appear at top of exported BOM instead of quote lines with the other schedule notes.")]
            [Browsable(true)]
            public bool ProjectKeynotesAtTop { get; set; }

            [DisplayName("PDF Rasterization Quality")]
            [Category("Application")]
            [Description("Increase the size of images created from PDFs. Higher quality images increase file size and may slow down some operations.")]
            public Quality RasterizationQuality
            {
                get
                {
                    return _rasterQuality;
                }
                set
                {
                    _rasterQuality = value;
                    // The cast takes the enum's ordinal, so reordering the Quality members changes
                    // the widths this produces.
                    DefaultRasterizationWidth = (int)_rasterQuality * 2000 + 4000;
                }
            }

            [Browsable(false)]
            [Description("The default rasterization width to use when importing pdfs or images.")]
            public int DefaultRasterizationWidth { get; set; } = 4000;

            [Browsable(false)]
            [Description("Set to true to show news on the start page.")]
            public bool ShowNews { get; set; } = true;

            [DisplayName("Prompt For Room Name")]
            [Category("Designer")]
            [Description("If set to true, a popup will appear after drawing a room for entering the name of the room.")]
            [Browsable(false)]
            public bool PromptForRoomName { get; set; }

            [DisplayName("Prompt For Save")]
            [Category("Designer")]
            [Description("If set to true, you will be asked if you would like to save before closing when you try closing a VC project that you have made changes to.")]
            [Browsable(false)]
            public bool DoSaveNag { get; set; } = true;
            [DisplayName("Ping for online status")]
            [Category("Application")]
            [Description("If set to true, VC will attempt to ping to detect whether it is in online mode or not.")]
            [Browsable(true)]
            public bool PingForOnlineStatus { get; set; } = true;
            [DisplayName("Dynamic Wire Arc Height")]
            [Category("Wiring")]
            [Description("If set to true, the height of wires will change according to the size of the wires instead of depending on the \"Default Wire Arc Height\" setting.")]
            public bool DynamicWireHeight { get; set; }

            private double _defaultwireheight = 3;
            [DisplayName("Default Wire Arc Height")]
            [Category("Wiring")]
            [Description("The default height to use when drawing wires (\"Dynamic Wire Arc Height\" must be set to false).")]
            public double DefaultWireHeight
            {
                get
                {
                    return _defaultwireheight;
                }
                set
                {
                    if (value > 0)
                    {
                        _defaultwireheight = value;
                    }
                }
            }
            [Browsable(false)]
            public double[] PreferredCAT5Lengths { get; set; }

            [DisplayName("Show Port Numbers In Risers")]
            [Category("Riser")]
            [Description("If set to true, port numbers will be shown in network bridge risers.")]
            public bool ShowNetToNetPortNumsInRisers { get; set; } = true;

            [DisplayName("Hide UIDs In Riser")]
            [Category("Riser")]
            [Description("If set to true, unique product IDs will not appear in risers.")]
            public bool HideUniqueIds { get; set; } = true;

            [DisplayName("Show Device Count on Necy")]
            [Category("Riser")]
            [Description("If set to true, device count will appear above necy in riser.")]
            public bool ShowDeviceCountOnNecy { get; set; }


            [DisplayName("Use CAD Style Blocks")]
            [Category("Symbols")]
            [Description("When cad style blocks are updated in pdm toggle this on so that imported symbols have the older cad style showing option text on symbol.")]
            [Browsable(false)]
            public bool UseCADStyleBlocks { get; set; }



            [DisplayName("Coordinate Snap Spacing")]
            [Category("Snap")]
            [Description("The spacing interval between coordinates in layout (design) and print pages.")]
            [Browsable(false)]
            public double CoordSnapSpacing { get; set; }

            [DisplayName("Coordinate Snap")]
            [Category("Snap")]
            [Description("Set to true to enable coordinate snapping.")]
            [Browsable(false)]
            public bool CoordSnap { get; set; }

            Themes _theme;
            [DisplayName("Theme")]
            [Category("Application")]
            [Description("Sets the general appearance and colors used by VC.")]
            public Themes Theme
            {
                get { return _theme; }
                set
                {
                    _theme = value;
                }
            }

            [Browsable(true)]
            [Category("Application")]
            [DisplayName("nLight Air Signal Strength")]
            [Description("Set to true to enable Radio Frequency Features.")]
            public bool EnableRFFeatures { get; set; }

            [Browsable(false)]
            [Description("Set to true to automatically close the radio frequency calculation window after calculations are complete.")]
            public bool CloseRFCalcsOnComplete { get; set; }

            [Browsable(false)]
            [Description("Set to true to ignore lock files when opening a VC file.")]
            public bool IgnoreLockFiles { get; set; }

            [Browsable(false)]
            [Description("Set to true to change how connections are handled in undo/redo.")]
            public bool UseConnectionMgrUndo { get; set; }

            [Browsable(false)]
            [Description("The default template file to use.")]
            public string DefaultUserTemplate { get; set; }

            int _PrintProductThicknessMultiplier = 2;
            [DisplayName("Product line weight multiplier")]
            [Category("Print")]
            [Description("Set to increase/decrease line weight of products and wires.")]
            public int PrintProductThicknessMultiplier
            {
                get { return _PrintProductThicknessMultiplier; }
                set
                {
                    if(value > 0)
                    {
                        _PrintProductThicknessMultiplier = value;
                    }
                }
            }
            float _PrinthicknessMultiplier = 1;
            [DisplayName("Line weight multiplier")]
            [Category("Print")]
            [Description("Set to increase/decrease line weight of other linework")]
            public float PrintThicknessMultiplier
            {
                get { return _PrinthicknessMultiplier; }
                set { 

                    if(value > 0)
                    {
                        _PrinthicknessMultiplier = value;
                    }
                }
            }

            double _AutosaveInterval = 2.5;
            [DisplayName("Autosave Interval")]
            [Category("Application")]
            [Description("Set the amount of minutes to wait before autosaving.")]
            public double AutosaveInterval
            {
                get { return _AutosaveInterval; }
                set
                {
                    if (value < 0.1)
                    {
                        // The setter reassigns its own value parameter and then falls through to
                        // the store below, so the replacement is saved like any other value.
                        value = 2.5;
                    }
                    _AutosaveInterval = value;
                }
            }

            [DisplayName("Multipage PDF Import")]
            [Category("Naming Conventions")]
            [Description("Set to change how pages will be named when importing a pdf packet.")]
            public string PacketImportConvention { get; set; }

            [DisplayName("Show Recent Products")]
            [Category("Products")]
            [Description("If set to true, shows recent products at bottom of product side bar.")]
            [Browsable(false)]
            public bool ShowRecentProducts { get; set; }

            [DisplayName("Show Product Images")]
            [Category("Products")]
            [Description("If set to true, shows images or symbol in product side bar.")]
            [Browsable(false)]
            public bool ShowProductImages { get; set; }

            [DisplayName("Sensor Color From Symbol")]
            [Category("Products")]
            [Description("If set to true, sensor pattern color is determined by most common symbol color.")]
            [Browsable(true)]
            public bool SensorColorFromSymbol { get; set; } = true;

            [DisplayName("Sensor Color Override")]
            [Category("Products")]
            [Description("Override sensor pattern color if symbol sensor color is false")]
            [Browsable(true)]
            public Color SensorColor { get; set; } = Color.MediumPurple;

            /// <summary>
            /// Both Sorting values are stored as ints. Open's fallbacks are 0 for grouping and 1
            /// for sorting.
            /// </summary>
            [DisplayName("Products Tab Grouping")]
            [Category("Products")]
            [Description("Set a grouping for project products")]
            [Browsable(true)]
            public BaseToolBoxPanel.Sorting ProjectProductGrouping { get; set; }

            [DisplayName("Products Tab Sorting")]
            [Category("Products")]
            [Description("Set how project products are ordered")]
            [Browsable(true)]
            public BaseToolBoxPanel.Sorting ProjectProductSorting { get; set; } = BaseToolBoxPanel.Sorting.Label;


            /// <summary>
            /// Filled by SetUserDefaults and not persisted by Save or Open.
            /// </summary>
            [Browsable(false)]
            public Dictionary<string, BlockAttribute.Position> DefaultAttributePositions { get; set; }

            private double _WifiArcScale = 1;
            [DisplayName("Wireless Indicator Scale")]
            [Category("Products")]
            [Description("The scale to use for drawing nLight Air / SensorSwitch Air linework.")]
            [Browsable(true)]
            public double WifiArcScale 
            { 
                get { return _WifiArcScale; }
                set
                {
                    if(value >= 0.01 && value <= 100)
                    {
                        _WifiArcScale = value;
                    }
                }
            }

            [DisplayName("Wireless Indicators Visible")]
            [Category("Products")]
            [Description("If set to true, shows nLight Air / SensorSwitch Air linework on symbols for wireless devices.")]
            [Browsable(true)]
            public bool ShowWifiArcs { get; set; } = true;

            [DisplayName("Online Ping Timeout")]
            [Category("Advanced")]
            [Description("The number of milliseconds to wait for a ping reply when checking if VC is online.")]
            [Browsable(false)]
            public int IsOnlinePingTimeout
            {
                get
                {
                    return Common.WebConnect.IsOnlinePingTimeout;
                }
                set
                {
                    // The setter clamps to the range 1000 to 30000: 500 becomes 1000, 45000
                    // becomes 30000, and 3000, Open's fallback, passes unchanged.
                    if (value < 1000)
                    {
                        Common.WebConnect.IsOnlinePingTimeout = 1000;
                        return;
                    }

                    if (value > 30000)
                    {
                        Common.WebConnect.IsOnlinePingTimeout = 30000;
                        return;
                    }
                    Common.WebConnect.IsOnlinePingTimeout = value;
                }
            }

            [DisplayName("Dont Track Events")]
            [Category("Designer")]
            [Description("If set to true, events will not be tracked.")]
            [Browsable(false)]
            public bool DontTrackEvents { get; set; }

            [DisplayName("Auto Network NECY Device Limit")]
            [Category("Designer")]
            [Description("Determines how many devices can be assigned to a single NECY during the Auto Newtork command (set to 0 for the max possible).")]
            [Browsable(true)]
            public int AutoNetworkNECYDeviceLimit { get; set; }

            [Browsable(false)]
            public bool AlwaysRunCleanup { get; set; }

            [DisplayName("Left Sidebar Tab Positions")]
            [Category("User")]
            [Description("The saved positions of the tabs in the left side bar.")]
            [Browsable(false)]
            public List<string> LeftSBTabPositions { get; set; }

            [DisplayName("Right Sidebar Tab Positions")]
            [Category("User")]
            [Description("The saved positions of the tabs in the right side bar.")]
            [Browsable(false)]
            public List<string> RightSBTabPositions { get; set; }

            [DisplayName("Bridge Tags")]
            [Category("Naming Conventions")]
            [Description("Determines how bridges will be automatically named (for example, a value of \"B\" will result in \"B1\", \"B2\", etc.).")]
            [Browsable(true)]
            public string BridgeNamingConvention { get; set; }

            [DisplayName("DCHUB Tags")]
            [Category("Naming Conventions")]
            [Description("Determines how DC hubs will be automatically named (for example, a value of \"HUB\" will result in \"HUB1\", \"HUB2\", etc.).")]
            [Browsable(true)]
            public string DCHUBNamingConvention { get; set; }

            [DisplayName("NECY Tags")]
            [Category("Naming Conventions")]
            [Description("Determines how NECYs will be automatically named (for example, a value of \"NECY\" will result in \"NECY1\", \"NECY2\", etc.).")]
            [Browsable(true)]
            public string NECYNamingConvention { get; set; }

            [DisplayName("NECYD Tags")]
            [Category("Naming Conventions")]
            [Description("Determines how radios will be automatically named (for example, a value of \"R\" will result in \"R1\", \"R2\", etc.).")]
            [Browsable(true)]
            public string RadioNamingConvention { get; set; }

            [DisplayName("Riser Standard Page Names")]
            [Category("Naming Conventions")]
            [Description("If set to true, will name risers \"Riser X\" where X is a number.  When false, will name risers \"LC 2.X\" where X is a number.")]
            [Browsable(true)]
            public bool RiserStandardPageNames { get; set; } = true;

            [Browsable(false)]
            public bool AutoRiserConvertToBlack { get; set; }

            [Browsable(false)]
            public bool AutoRiserExpandLuminaires { get; set; }

            double _AutoRiserScale = 1;
            [Browsable(false)]
            public double AutoRiserScale
            {
                get { return _AutoRiserScale; }
                set
                {
                    if(value <= 1 && value >= 0.5)
                    {
                        _AutoRiserScale = value;
                    }
                }
            }
            [Browsable(false)]
            public bool AutoRiserUsePageBreaks { get; set; } = true;
            /// <summary>
            /// Open falls back to 4 when the element is missing.
            /// </summary>
            [Browsable(false)]
            public int AutoRiserColumns { get; set; } = 4;

            [Browsable(false)]
            [DisplayName("Culture")]
            [Category("Application")]
            [Description("Effects display and parsing of numbers and dates.")]
            [TypeConverter(typeof(CultureInfoConverter))]
            public CultureInfo Culture { get; set; } = new CultureInfo("en-US");

            [DisplayName("Culture")]
            [Category("Application")]
            [Description("Effects display and parsing of numbers and dates.")]
            [TypeConverter(typeof(CultureNameConverter))]
            public string CultureName
            {
                get { return Culture.EnglishName; }
                set
                {
                    Culture = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                .Where(x => x.EnglishName == value)
                                .FirstOrDefault();
                }
            }

            [Browsable(false)]
            public bool UseMinimumLengths { get; set; } = true;

            [Browsable(false)]
            public double MinimumBetweenBridges { get; set; } = 100;

            [Browsable(false)]
            public double MinimumBridgeToRun { get; set; } = 50;

            [Browsable(false)]
            public double MinimumCrossDesign { get; set; } = 100;

            [DisplayName("Enabled Audits")]
            [Category("Designer")]
            [Description("Set which audits are enabled/disabled.")]
            [Browsable(false)]
            public List<string> DisabledAudits { get; set; }

            [Browsable(false)]
            public bool AskForFeedback { get; set; }
            [Browsable(false)]
            public DateTime LastSubmittedFeedback { get; set; }
            [Browsable(false)]
            public DateTime LastPromptedFeedback { get; set; } 
            
            [Browsable(false)]
            public string scheduleSortingColumn { get; set; } = "Label";

            [Browsable(false)]
            public bool scheduleSortingDirection { get; set; } = false;

            /// <summary>
            /// Kept as a HashSet so each column name appears at most once. Save converts it to a
            /// list, and Open turns the stored list back into a set.
            /// </summary>
            [Browsable(false)]
            public HashSet<string> scheduleVisibleColumns { get; set; } = new HashSet<string>();

            [Browsable(false)]
            public bool scheduleIncludeControls { get; set; } = true;

            [Browsable(false)]
            public bool scheduleIncludeLuminaires { get; set; } = true;

            [Browsable(false)]
            public bool scheduleIncludeWires { get; set; } = true;

            [Browsable(false)]
            public bool scheduleIncludeServices { get; set; } = true;

            [Category("Export To Agile")]
            [DisplayName("Include Project Notes")]
            [Description("Set to true to include project notes in Agile export xml or csv")]
            [Browsable(true)]
            public bool IncludeProjectNotes { get; set; } = true;

            [Browsable(true)]
            [Category("Export To Agile")]
            [DisplayName("Non-Preterminated CAT5e")]
            [Description("Set to true to include lengths of CAT5e wire that are not preterminated in Agile export.")]
            public bool IncludeNonPretermCAT5InAgile { get; set; } = true;

            [Browsable(false)]
            public bool scheduleIncludeNonCat5 { get; set; } = false;

            [Browsable(false)]
            public bool scheduleIncludeZeros { get; set; } = false;

            [Browsable(false)]
            public bool scheduleShowSymbolGroups { get; set; } = false;

            /// <summary>
            /// Save writes the enum name, and Open parses it back with Enum.TryParse, so renaming a
            /// SortingType member breaks reading files that hold the old name.
            /// </summary>
            [Browsable(false)]
            public ProductManager.SortingType scheduleSortType { get; set; }

            [Browsable(true)]
            [DisplayName("Details Page Size")]
            [Category("Print")]
            [Description("The page size that will be used when automatically generating detail pages.")]
            public string detailsPageSize { get; set; }

            [Browsable(false)]
            public string compareGrouping { get; set; }

            [Browsable(false)]
            public string compareSorting { get; set; }

            [Browsable(true)]
            [Category("Riser")]
            [DisplayName("Stretch Riser Title Line")]
            [Description("If true, the line under the title of each riser will be stretched to match the width of the riser and not the width of the title.")]
            public bool StretchRiserTitleLine { get; set; }

            [Browsable(false)]
            public string LastDisplayFunctionsPath { get; set; } = null;

            [Browsable(true)]
            [Category("Print")]
            [DisplayName("Open PDFs After Printing")]
            [Description("If set to true, PDFs will be opened in your default PDF viewer after they are printed.")]
            public bool OpenPDFsAfterPrint { get; set; } = false;

            [Browsable(true)]
            [Category("Designer")]
            [DisplayName("Show Settings Tab")]
            [Description("Set to true to show the Settings tab on designs")]
            public bool DeviceSettingsVisible { get; set; }

            [Browsable(true)]
            [Category("Designer")]
            [DisplayName("Show Installed Deletion Warning")]
            [Description("Set to true to show a popup warning when you attempt to delete a product instance that is already marked as installed, assigned or programmed.")]
            public bool ShowInstalledDeviceDeletionWarning { get; set; } = true;
            [Browsable(false)]
            public int CloudPageLimit = 300;

            [Browsable(false)]
            public int GetProductLocationsPageLimit = 100;

            [Browsable(true)]
            [DisplayName("Use local cache")]
            [Category("Products")]
            [Description("Use a local copy of a product if available to speed up selection")]
            public bool UseLocalProductCache { get; set; } = true;

            [DisplayName("Keep Source PDFs")]
            [Category("Application")]
            [Description("You can reduce file size if you decide to not persist source PDFs in your files. Source PDFs are only kept incase future application features could use them.")]
            [Browsable(true)]
            public bool KeepSourcePDFs { get; set; } = true;
            #endregion
            #region Colors and Misc
            [Description("Setting for the maximum number of entities that can be selected simultaneously before we stop highlighting them.")]
            [Browsable(false)]
            public int SelectionPreviewLimit { get; set; } = 5000;
            /// <summary>
            /// Save writes these enums as ints and Open casts ints back, so reordering or inserting
            /// members changes what existing files mean. The same holds for AntiAliases, Themes and
            /// Quality, and Quality's ordinal also feeds the rasterization-width formula.
            /// </summary>
            public enum GridStyle
            {
                None,
                Dots,
                Lines
            };
            public enum AntiAliases
            {
                Off,
                Low,
                Medium,
                High
            };
            public enum Themes
            {
                Light,
                Dark
            }

            public enum Quality
            {
                Good,
                Better,
                Best
            }

            /// <summary>
            /// Backing fields for the color setters that drop alpha. They are Color.Empty until
            /// SetUserDefaults or Open assigns them.
            /// </summary>
            private Color designerBackColor;
            private Color printBackColor;
            private Color selectionColor;
            private Color highlightColor;
            private Color osnapColor;
            /// <summary>
            /// Defaults to Quality.Good, the first member. It is changed only through
            /// RasterizationQuality, which also updates DefaultRasterizationWidth.
            /// </summary>
            private Quality _rasterQuality;
            #endregion
        }

        /// <summary>
        /// Save writes each snap by enum name inside general, and Open parses the names back with
        /// Enum.Parse.
        /// </summary>
        public EntityManager.EntityManager.ObjectSnap[] ObjectSnapSettings { get; set; }
        public bool UseObjectSnap { get; set; }
        public bool UseSelectionFilters { get; set; }
        /// <summary>
        /// Saved with plain ToString, so the text follows the current culture's decimal separator.
        /// Open reads it back with no fallback.
        /// </summary>
        public double GridSnapIncrement { get; set; }
        public EntityManager.EntityManager.SelectionFilter[] SelectionFilter { get; set; }

        /// <summary>
        /// Save skips null or empty entries. Open appends the stored entries to these lists without
        /// clearing them first, so it expects the empty lists the constructor creates.
        /// </summary>
        public System.Collections.Generic.List<string> RecentPlaces { get; set; }
        public System.Collections.Generic.List<string> RecentFiles { get; set; }
        public Dictionary<string, Dictionary<string, object>> SavedCommandProps { get; set; }
        /// <summary>
        /// Theme colors read by the ThemeControl and ThemeSuperGrid methods. None is assigned in
        /// this class, so each stays Color.Empty until code outside sets it.
        /// </summary>
        public Color PanelBackground { get; set; }
        public Color TexboxBackground { get; set; }
        public Color BorderColor { get; set; }
        public Color FontColor { get; set; }
        public Color AtlernateFontColor { get; set; }
        public Color AccentColor { get; set; }
        public Color BackGroundColor { get; set; }
        public Color SOO2GridColumnHeaderMouseOverColor { get; set; }
        public Color SOO2GridColumnHeaderSelectedColor { get; set; }
        public Color SOO2GridColumnHeaderSelectedMouseOverColor { get; set; }
        public Color SOO2GridLineColor { get; set; }
        public Color SOO2GridAlternateRowColor { get; set; }
        public Color SOO2GridCopySelectionBorderColor { get; set; }
        public Color TabSideBarMouseOverBackColor { get; set; }
        public Color SplitterBorderColor { get; set; }
        public Color ComboNormalBackColor { get; set; }
        public Color ComboSelectedBackColor { get; set; }
        public Color ComboSelectedBorderColor { get; set; }
        public Color ComboSelectedBtnColor { get; set; }
        public Color ComboDropdownFormBorderColor { get; set; }
        public Color ProductSearchResultsBorderColor { get; set; }
        public Color ProductSearchResultsPanelBackColor { get; set; }
        public Color RibbonDividerColor { get; set; }
        /// <summary>
        /// The setter is private and only the constructor assigns it. Save writes a dpi element,
        /// but Open does not read it back, so DPI always reflects the form measured at
        /// construction.
        /// </summary>
        public float DPI { get; private set; }
        public System.Windows.Forms.Cursor DefaultCursor { get; set; }

        #region Misc

        /// <summary>
        /// Holder for licensing and update data. None of these fields goes through Save or Open.
        /// </summary>
        public class Activation
        {
            public string NetworkUserID;
            public string DeviceName;
            public string DeviceMAC;
            public string LicenseNumber;
            public string SerialNumber;
            public string ProductName;
            public string ProductInternalName;
            public string ProductVersion;
            public string UpdateVersion;
            public string UpdateURL;
            public licenseResults Result;
            public bool UpdatesAvailable;
        }
        /// <summary>
        /// Possible outcomes of a license check, stored in Activation.Result.
        /// </summary>
        public enum licenseResults
        {
            Invalid,
            OK,
            Waiting,
            InUse,
            Expired,
            Denied,
            NoConnection,
            NotFound
        }
        /// <summary>
        /// Save persists LastBrand, LastProductType, LastSeries and SelectedOnly; ListViewmode and
        /// SearchMode are not written to the file.
        /// </summary>
        public class ProductSelection
        {
            public string LastBrand = "NL";
            public string LastProductType;
            public int LastSeries;
            public bool SelectedOnly;
            public int ListViewmode;
            public int SearchMode;
        }

        /// <summary>
        /// Supplies the choices for CultureName in a PropertyGrid: the English names of all
        /// cultures, offered as an exclusive drop-down list.
        /// </summary>
        public class CultureNameConverter : TypeConverter
        {
            /// <summary>
            /// Without a context it defers to the base converter; with one it reports that a list
            /// of standard values exists.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                if (context == null)
                    return base.GetStandardValuesSupported();
                return true;
            }

            /// <summary>
            /// Exclusive means the grid offers only the listed names and no free text, so the
            /// CultureName setter receives names from the same list it searches.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Built from the same GetCultures(AllCultures) call the CultureName setter searches,
            /// which is why every listed name finds a match.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(CultureInfo.GetCultures(CultureTypes.AllCultures).Select(x => x.EnglishName).ToArray());
            }
        }

        #endregion

        #region Save/Open
        /// <summary>
        /// Builds the whole document from scratch each time and writes it indented to fileName,
        /// replacing an existing file. Every element name here must match the one Open reads,
        /// because a renamed key is read as missing and falls back to Open's default. Identity
        /// fields go through BaseEncrytion; all other values are written as text, with enums as
        /// ints or names.
        /// </summary>
        public void Save(string fileName)
        {
            XmlDocument xDoc = new XmlDocument();
            XmlElement settings;
            XmlElement general;
            XmlElement selection;
            XmlElement objectsnaps;

            // Seeding the document with an empty root element lets SelectSingleNode find it as the
            // parent for every section.
            xDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><settings></settings>");
            settings = (XmlElement)xDoc.SelectSingleNode("/settings");
            general = xDoc.CreateElement("general");
            general.ToNode(xDoc, "windowstate", WindowState.ToString());
            general.ToNode(xDoc, "windowtop", WindowTop.ToString());
            general.ToNode(xDoc, "windowleft", WindowLeft.ToString());
            general.ToNode(xDoc, "windowwidth", WindowWidth.ToString());
            general.ToNode(xDoc, "windowheight", WindowHeight.ToString());
            
            // Numbers written with plain ToString follow the current thread culture, so 1.5
            // becomes "1,5" under a culture that uses a decimal comma. Only the two thickness
            // multipliers further down are written with InvariantCulture.
            general.ToNode(xDoc, "dpi", DPI.ToString());
            general.ToNode(xDoc, "sidebarwidthleft", SideBarWidthLeft.ToString());
            general.ToNode(xDoc, "sidebarwidthright", SideBarWidthRight.ToString());
            general.ToNode(xDoc, "lastfolderbrowsed", LastFolderBrowsed);
            general.ToNode(xDoc, "lastprojectfolder", LastProjectFolder);
            general.ToNode(xDoc, "lastprojectfile", LastProjectFile);
            general.ToNode(xDoc, "defaultprinttemplate", DefaultPrintTemplate);
            general.ToNode(xDoc, "synctitleblocks", SyncTitleBlocks);

            general.ToNode(xDoc, "useselectionfilters", UseSelectionFilters);
            general.ToNode(xDoc, "useobjectsnap", UseObjectSnap);
            general.ToNode(xDoc, "gridsnapincrement", GridSnapIncrement.ToString());
            // milastmonth and milastyear go into general as well. Open falls back to -1 for both.
            general.ToNode(xDoc, "firstrunafterinstall", IsFirstRunAfterInstall);
            general.ToNode(xDoc, "milastmonth", MIlastMonth);
            general.ToNode(xDoc, "milastyear", MIlastYear);

            // Selection filters and object snaps are nested inside general, one child per enum
            // value written by name, which Open parses back with Enum.Parse.
            selection = xDoc.CreateElement("selectionfilters");
            foreach (EntityManager.EntityManager.SelectionFilter s in SelectionFilter)
            {
                selection.ToNode(xDoc, "selectionfilter", s.ToString());
            }
            general.AppendChild(selection);

            objectsnaps = xDoc.CreateElement("objectsnaps");
            foreach (EntityManager.EntityManager.ObjectSnap s in ObjectSnapSettings)
            {
                objectsnaps.ToNode(xDoc, "objectsnap", s.ToString());
            }
            general.AppendChild(objectsnaps);

            settings.AppendChild(general);

            XmlElement user = xDoc.CreateElement("user");
            // Open must use the same BaseEncrytion class to read these values back. preferedname,
            // two lines down, is deliberately written without it.
            BaseEncrytion enc = new BaseEncrytion();
            user.ToNode(xDoc, "username", enc.ToEncryptedString(User.UserName));
            
            user.ToNode(xDoc, "preferedname", User.PreferedName);
            user.ToNode(xDoc, "networkusername", enc.ToEncryptedString(User.NetworkUserName));
            // The id is turned into a string first and then encrypted. Open decrypts the string
            // and parses it with int.TryParse.
            user.ToNode(xDoc, "visualuserid", enc.ToEncryptedString(User.VisualUserID.ToString()));
            user.ToNode(xDoc, "agencyname", enc.ToEncryptedString(User.AgencyName));
            user.ToNode(xDoc, "agencynumber", enc.ToEncryptedString(User.AgencyNumber));
            // Enum settings such as theme, grid styles and antialias are written as ints, which is
            // why their member order matters.
            user.ToNode(xDoc, "theme", (int)User.Theme);
            user.ToNode(xDoc, "Culture", User.Culture.Name);
            user.ToNode(xDoc, "designergridstyle", (int)User.DesignerGridStyle);
            user.ToNode(xDoc, "printgridstyle", (int)User.PrintGridStyle);
            user.ToNode(xDoc, "debugenabled", User.DebugEnabled);
            user.ToNode(xDoc, "gldebugenabled", User.GLDebugEnabled);
            user.ToNode(xDoc, "loggingenabled", User.LoggingEnabled);
            // The LANVATIA endpoint is stored under the element name "soaendpoint".
            user.ToNode(xDoc, "soaendpoint", User.LANVATIAEndpoint);
            user.ToNode(xDoc, "googlestyleuids", User.GoogleStyleUIds);
            user.ToNode(xDoc, "printbackcolor", User.PrintBackColor);
            user.ToNode(xDoc, "riserbackcolor", User.RiserBackColor);
            user.ToNode(xDoc, "designerbackcolor", User.DesignerBackColor);
            user.ToNode(xDoc, "designergridcolor", User.DesignerGridColor);
            user.ToNode(xDoc, "printgridcolor", User.PrintGridColor);
            user.ToNode(xDoc, "correctionrevcloudcolor", User.CorrectionRevCloudColor);
            user.ToNode(xDoc, "antialias", (int)User.AntiAlias);
            user.ToNode(xDoc, "showcoloredorigins", User.ShowColoredOrigins);
            user.ToNode(xDoc, "enableselectionglow", User.EnableSelectionGlow);
            user.ToNode(xDoc, "selectioncolor", User.SelectionColor);
            user.ToNode(xDoc, "highlightcolor", User.HighlightColor);
            user.ToNode(xDoc, "osnapcolor", User.OsnapColor);
            user.ToNode(xDoc, "coordsnapspacing", User.CoordSnapSpacing.ToString());
            user.ToNode(xDoc, "coordsnap", User.CoordSnap);
            user.ToNode(xDoc, "favoritelabels", User.FavoriteLabels);
            user.ToNode(xDoc, "hidefavoritehotkeynumbers", User.HideFavoriteHotkeyNumbers);
            user.ToNode(xDoc, "usecadstyleblocks", User.UseCADStyleBlocks);
            user.ToNode(xDoc, "promptforroomname", User.PromptForRoomName);
            user.ToNode(xDoc, "useconnectionmgrundo", User.UseConnectionMgrUndo);
            user.ToNode(xDoc, "enablerffeatures", User.EnableRFFeatures);
            user.ToNode(xDoc, "closerfcalcsoncomplete", User.CloseRFCalcsOnComplete);
            user.ToNode(xDoc, "ignorelockfiles", User.IgnoreLockFiles);
            user.ToNode(xDoc, "rasterizationquality", (int)User.RasterizationQuality);
            user.ToNode(xDoc, "defaultrasterizationwidth", User.DefaultRasterizationWidth);
            // This reads the process-wide WebConnect timeout through the property, not a value
            // held by User.
            user.ToNode(xDoc, "isonlinepingtimeout", User.IsOnlinePingTimeout);
            user.ToNode(xDoc, "dosavenag", User.DoSaveNag);
            user.ToNode(xDoc, "pingforonlinestatus", User.PingForOnlineStatus);
            user.ToNode(xDoc, "hideuniqueids", User.HideUniqueIds);
            user.ToNode(xDoc, "showdevicecountonnecy", User.ShowDeviceCountOnNecy);
            user.ToNode(xDoc, "hideuniqueidsdefaultchanged", User.HideUniqueIdsDefaultChanged);
            user.ToNode(xDoc, "showportnumsinrisers", User.ShowNetToNetPortNumsInRisers);
            user.ToNode(xDoc, "keepsourcepdfs", User.KeepSourcePDFs);
            // IncludeProjectNotes is stored under "includekeynotesinagile", and the next two
            // options use "includekeynotes" and "writekeynotesasnotes". Open uses the same keys.
            user.ToNode(xDoc, "includekeynotesinagile", User.IncludeProjectNotes);
            user.ToNode(xDoc, "includekeynotes", User.IncludeKeyNotes);
            user.ToNode(xDoc, "writekeynotesasnotes", User.ProjectKeynotesAtTop);
            user.ToNode(xDoc, "shownews", User.ShowNews);
            user.ToNode(xDoc, "dynamicwireheight", User.DynamicWireHeight);
            user.ToNode(xDoc, "defaultwireheight", User.DefaultWireHeight.ToString());
            user.ToNode(xDoc, "defaulttemplate", User.DefaultUserTemplate);
            user.ToNode(xDoc, "autosaveinterval", User.AutosaveInterval.ToString());
            // InvariantCulture keeps these two values independent of the machine locale.
            user.ToNode(xDoc, "printproductthicknessmultiplier", User.PrintProductThicknessMultiplier.ToString(CultureInfo.InvariantCulture));
            user.ToNode(xDoc, "printthicknessmultiplier", User.PrintThicknessMultiplier.ToString(CultureInfo.InvariantCulture));
            // The CAT5 lengths are written as a double array, and Open reads them back with
            // GetDoubleArrayFromChildNode.
            user.ToNode(xDoc, "preferredcat5lengths", User.PreferredCAT5Lengths);
            user.ToNode(xDoc, "packetimportconvention", User.PacketImportConvention);
            user.ToNode(xDoc, "bridgenamingconvention", User.BridgeNamingConvention);
            user.ToNode(xDoc, "necynamingconvention", User.NECYNamingConvention);
            user.ToNode(xDoc, "radionamingconvention", User.RadioNamingConvention);
            user.ToNode(xDoc, "showproductimages", User.ShowProductImages);
            user.ToNode(xDoc, "showrecentproducts", User.ShowRecentProducts);
            user.ToNode(xDoc, "showwifiarcs", User.ShowWifiArcs);
            user.ToNode(xDoc, "wifiarcscale", User.WifiArcScale.ToString());
            user.ToNode(xDoc, "donttrackevents", User.DontTrackEvents);
            user.ToNode(xDoc, "autonetworknecydevicelimit", User.AutoNetworkNECYDeviceLimit);
            user.ToNode(xDoc, "alwaysruncleanup", User.AlwaysRunCleanup);
            user.ToNode(xDoc, "riserstandardpagenames", User.RiserStandardPageNames);
            user.ToNode(xDoc, "selectionpreviewlimit", User.SelectionPreviewLimit);
            user.ToNode(xDoc, "openafterprint", User.OpenPDFsAfterPrint);

            // Lists are handed to ToNode as they are; Open reads them back with
            // GetStringListFromChildNode.
            user.ToNode(xDoc, "leftsbtabpositions", User.LeftSBTabPositions);
            user.ToNode(xDoc, "rightsbtabpositions", User.RightSBTabPositions);

            user.ToNode(xDoc, "disabledaudits", User.DisabledAudits);
            user.ToNode(xDoc, "askforfeedback", User.AskForFeedback);
            user.ToNode(xDoc, "lastsubmittedfeedback", User.LastSubmittedFeedback);
            user.ToNode(xDoc, "lastpromptedfeedback", User.LastPromptedFeedback);
            user.ToNode(xDoc, "sensorcolor", User.SensorColor);
            user.ToNode(xDoc, "uselocalproductcache", User.UseLocalProductCache);
            user.ToNode(xDoc, "sensorcolorfromsymbol", User.SensorColorFromSymbol);
            user.ToNode(xDoc, "projectproductgrouping", (int)User.ProjectProductGrouping);
            user.ToNode(xDoc, "projectproductsorting", (int)User.ProjectProductSorting);
            user.ToNode(xDoc, "autorisercolumns", User.AutoRiserColumns);
            user.ToNode(xDoc, "autoriserscale", User.AutoRiserScale);
            user.ToNode(xDoc, "autoriserconverttoblack", User.AutoRiserConvertToBlack);
            user.ToNode(xDoc, "autoriserexpandluminaires", User.AutoRiserExpandLuminaires);
            user.ToNode(xDoc, "autoriserusepagebreaks", User.AutoRiserUsePageBreaks);
            user.ToNode(xDoc, "useminimumlengths", User.UseMinimumLengths);
            user.ToNode(xDoc, "minimumbetweenbridges", User.MinimumBetweenBridges);
            user.ToNode(xDoc, "minimumbridgetorun", User.MinimumBridgeToRun);
            user.ToNode(xDoc, "minimumcrossdesign", User.MinimumCrossDesign);
            user.ToNode(xDoc, "schedulesortingcolumn", User.scheduleSortingColumn);
            // The HashSet is converted to a list for writing, and Open converts the list back into
            // a set.
            user.ToNode(xDoc, "schedulevisiblecolumns", User.scheduleVisibleColumns.ToList());
            user.ToNode(xDoc, "scheduleincludecontrols", User.scheduleIncludeControls);
            user.ToNode(xDoc, "scheduleincludeluminaires", User.scheduleIncludeLuminaires);
            user.ToNode(xDoc, "scheduleincludewires", User.scheduleIncludeWires);
            user.ToNode(xDoc, "scheduleincludeservices", User.scheduleIncludeServices);
            user.ToNode(xDoc, "scheduleincludenoncat5", User.scheduleIncludeNonCat5);
            user.ToNode(xDoc, "scheduleincludezeros", User.scheduleIncludeZeros);
            // The sort type is written by enum name, unlike the other enums here, which are
            // written as ints.
            user.ToNode(xDoc, "schedulesorttype", User.scheduleSortType.ToString());
            user.ToNode(xDoc, "scheduleShowSymbolGroups", User.scheduleShowSymbolGroups);
            user.ToNode(xDoc, "detailspagesize", User.detailsPageSize);
            user.ToNode(xDoc, "comparegrouping", User.compareGrouping);
            user.ToNode(xDoc, "comparesorting", User.compareSorting);
            user.ToNode(xDoc, "includenonpretermcat5inagile", User.IncludeNonPretermCAT5InAgile);
            user.ToNode(xDoc, "stretchrisertitleline", User.StretchRiserTitleLine);
            user.ToNode(xDoc, "lastdisplayfunctionspath", User.LastDisplayFunctionsPath);
            user.ToNode(xDoc, "devicesettingsvisible", User.DeviceSettingsVisible);
            user.ToNode(xDoc, "showinstalleddevicedeletionwarning", User.ShowInstalledDeviceDeletionWarning);
            user.ToNode(xDoc, "cloudpagelimit", User.CloudPageLimit);
            user.ToNode(xDoc, "getproductlocationspagelimit", User.GetProductLocationsPageLimit);

            settings.AppendChild(user);

            // Open reads only lastbrand, lastproducttype, lastseries and selectedonly back from
            // this element.
            XmlElement prodSelection = xDoc.CreateElement("productselection");
            prodSelection.ToNode(xDoc, "lastbrand", ProdSelection.LastBrand);
            prodSelection.ToNode(xDoc, "lastproducttype", ProdSelection.LastProductType);
            prodSelection.ToNode(xDoc, "lastseries", ProdSelection.LastSeries.ToString());
            prodSelection.ToNode(xDoc, "selectedonly", ProdSelection.SelectedOnly);
            prodSelection.ToNode(xDoc, "windowstate", WindowState.ToString());
            prodSelection.ToNode(xDoc, "windowtop", WindowTop.ToString());
            prodSelection.ToNode(xDoc, "windowleft", WindowLeft.ToString());
            prodSelection.ToNode(xDoc, "windowwidth", WindowWidth.ToString());
            prodSelection.ToNode(xDoc, "windowheight", WindowHeight.ToString());

            settings.AppendChild(prodSelection);

            // Open reads the print settings from the child named printsettings, so the node that
            // ToXMLNode returns must carry that name.
            XmlNode printSettingsNode = DefaultPrintSettings.ToXMLNode(xDoc);
            settings.AppendChild(printSettingsNode);

            // One binding element per shortcut, holding the command name, key, modifier name and
            // optional parameter.
            XmlElement keys = xDoc.CreateElement("keybindings");
            foreach (BaseDesigner.Commands.Shortcut s in ShortCuts.Shortcuts)
            {
                XmlElement bind = xDoc.CreateElement("binding");
                bind.ToNode(xDoc, "cmd", s.CommandName);
                bind.ToNode(xDoc, "key", s.Key);
                bind.ToNode(xDoc, "modifier", s.KeyModifier.ToString());
                // A null parameter is written as an empty string. Open turns "" back into null, so
                // the null stays a null and the command still matches its shortcut on load.
                bind.ToNode(xDoc, "optionalParam", s.OptionalParam ?? "");
                keys.AppendChild(bind);
            }
            settings.AppendChild(keys);

            // Only non-empty entries are written, so the file never holds blank recent files or
            // places.
            XmlElement recentFiles = xDoc.CreateElement("recentfiles");
            foreach (string fileitem in this.RecentFiles)
            {
                if (!string.IsNullOrEmpty(fileitem))
                {
                    recentFiles.ToNode(xDoc, "recentfile", fileitem);
                }
            }
            settings.AppendChild(recentFiles);

            XmlElement recentPlaces = xDoc.CreateElement("recentplaces");
            foreach (string placeitem in this.RecentPlaces)
            {
                if (!string.IsNullOrEmpty(placeitem))
                {
                    recentPlaces.ToNode(xDoc, "recentplace", placeitem);
                }
            }
            settings.AppendChild(recentPlaces);


            // XmlTextWriter creates or overwrites fileName. Close flushes the indented output and
            // releases the file handle.
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(fileName, null);
            writer.Formatting = System.Xml.Formatting.Indented;
            xDoc.Save(writer);
            writer.Close();
            xDoc = null;
        }

        /// <summary>
        /// Fills this instance from a file written by Save. It returns with the constructor
        /// defaults untouched when the file doesn't exist. Reading is sequential: an exception
        /// outside the two inner try blocks jumps to the outer catch, is reported through
        /// UI.HandleError, and every setting after the failing line keeps its earlier value. Many
        /// reads pass explicit fallbacks; the rest rely on what the helper returns for a missing
        /// element.
        /// </summary>
        public void Open(string fileName)
        {
            if (!System.IO.File.Exists(fileName))
                return;
            try
            {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                System.Xml.XmlElement settings;
                System.Xml.XmlNode general;
                System.Xml.XmlNode selection;
                System.Xml.XmlNode objSnaps;

                xDoc.Load(fileName);
                // "//settings" finds the settings element at any depth, and Save puts it at the
                // root.
                settings = (System.Xml.XmlElement)xDoc.SelectSingleNode("//settings");

                // Window geometry and sidebar widths are read with no fallback values.
                general = settings.GetChildNode("general");
                WindowState = general.GetIntFromChildNode("windowstate");
                WindowTop = general.GetIntFromChildNode("windowtop");
                WindowLeft = general.GetIntFromChildNode("windowleft");
                WindowWidth = general.GetIntFromChildNode("windowwidth");
                WindowHeight = general.GetIntFromChildNode("windowheight");
                
                SideBarWidthLeft = general.GetIntFromChildNode("sidebarwidthleft");
                SideBarWidthRight = general.GetIntFromChildNode("sidebarwidthright");
                // When the folder elements are missing, both folders fall back to the user's
                // Documents folder.
                LastFolderBrowsed = general.GetStringFromChildNode("lastfolderbrowsed", Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                LastProjectFolder = general.GetStringFromChildNode("lastprojectfolder", Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                LastProjectFile = general.GetStringFromChildNode("lastprojectfile", "");
                DefaultPrintTemplate = general.GetStringFromChildNode("defaultprinttemplate", "");
                SyncTitleBlocks = general.GetBoolFromChildNode("SyncTitleBlocks");
                UseSelectionFilters = general.GetBoolFromChildNode("useselectionfilters");
                UseObjectSnap = general.GetBoolFromChildNode("useobjectsnap");
                GridSnapIncrement = general.GetDoubleFromChildNode("gridsnapincrement");
                // A fallback of true means only an explicitly stored false clears the first-run
                // flag.
                IsFirstRunAfterInstall = general.GetBoolFromChildNode("firstrunafterinstall", true);
                // -1 is the value for a month or year that was never stored.
                MIlastMonth = general.GetIntFromChildNode("milastmonth", -1);
                MIlastYear = general.GetIntFromChildNode("milastyear", -1);

                // This inner try keeps a bad filter or snap name from aborting the rest of the
                // load. Each array is assigned only after its whole loop succeeds, so a name that
                // fails to parse leaves the earlier array in place.
                try
                {
                    selection = general.GetChildNode("selectionfilters");
                    List<EntityManager.EntityManager.SelectionFilter> sfilters = new List<EntityManager.EntityManager.SelectionFilter>();
                    // A missing selectionfilters element yields an empty list, so the filter array
                    // becomes empty rather than keeping the defaults.
                    if (selection != null)
                    {
                        foreach (System.Xml.XmlNode selectionObj in selection.ChildNodes)
                        {
                            object o = Enum.Parse(typeof(EntityManager.EntityManager.SelectionFilter), selectionObj.InnerText);
                            sfilters.Add((EntityManager.EntityManager.SelectionFilter)o);
                        }
                    }
                    SelectionFilter = sfilters.ToArray();

                    // Object snaps are read the same way. If a selection filter has already
                    // failed, this step is skipped and ObjectSnapSettings keeps its earlier value.
                    objSnaps = general.GetChildNode("objectsnaps");
                    List<IXRARIX.BaseDesigner.EntityManager.EntityManager.ObjectSnap> snaps = new List<EntityManager.EntityManager.ObjectSnap>();
                    if (objSnaps != null)
                    {
                        foreach (System.Xml.XmlNode objectSnaps in objSnaps.ChildNodes)
                        {
                            object o = Enum.Parse(typeof(EntityManager.EntityManager.ObjectSnap), objectSnaps.InnerText);
                            snaps.Add((EntityManager.EntityManager.ObjectSnap)o);
                        }
                    }
                    ObjectSnapSettings = snaps.ToArray();
                }
                catch(Exception)
                {
                }
                
                
                System.Xml.XmlNode user = settings.GetChildNode("user");
                BaseEncrytion enc = new BaseEncrytion();

                // A stored visualuserid of exactly "0" switches to reading the identity fields as
                // plain text. Any other text is treated as encrypted, and every identity field is
                // passed through FromEncryptedString.
                if (user.GetStringFromChildNode("visualuserid") == "0")
                {
                    User.UserName = user.GetStringFromChildNode("username");
                    User.VisualUserID = user.GetIntFromChildNode("visualuserid");
                    User.AgencyName = user.GetStringFromChildNode("agencyname");
                    User.AgencyNumber = user.GetStringFromChildNode("agencynumber");

                }
                else
                {
                    User.UserName = enc.FromEncryptedString(user.GetStringFromChildNode("username"));
                    User.NetworkUserName = enc.FromEncryptedString(user.GetStringFromChildNode("networkusername"));
                    
                    User.AgencyName = enc.FromEncryptedString(user.GetStringFromChildNode("agencyname"));
                    User.AgencyNumber = enc.FromEncryptedString(user.GetStringFromChildNode("agencynumber"));

                    // The id is decrypted and then parsed with int.TryParse. If parsing fails,
                    // VisualUserID keeps its earlier value instead of becoming 0.
                    string idString = enc.FromEncryptedString(user.GetStringFromChildNode("visualuserid"));
                    int id = 0;
                    if (int.TryParse(idString, out id))
                    {
                        User.VisualUserID = id;
                    }

                }

                // The theme int is cast straight to Themes without a range check.
                int theme = user.GetIntFromChildNode("theme");
                User.PreferedName = user.GetStringFromChildNode("preferedname");
                User.Theme = (ApplicationSettings.UserSettingsSection.Themes)theme;
                // A missing Culture element gives en-US, not the machine culture that
                // SetUserDefaults chose.
                User.Culture = new CultureInfo(user.GetStringFromChildNode("Culture", "en-US"));
                User.DebugEnabled = user.GetBoolFromChildNode("debugenabled");
                User.GLDebugEnabled = user.GetBoolFromChildNode("gldebugenabled");
                User.LoggingEnabled = user.GetBoolFromChildNode("loggingenabled");
                User.LANVATIAEndpoint = user.GetIntFromChildNode("soaendpoint");
                User.GoogleStyleUIds = user.GetBoolFromChildNode("googlestyleuids", false);


                // Colors without a fallback take whatever the color helper returns for a missing
                // element. The rebuilding setters then force that color opaque.
                User.PrintBackColor = user.GetColorFromChildNode("printbackcolor");
                User.RiserBackColor = user.GetColorFromChildNode("riserbackcolor");
                User.DesignerBackColor = user.GetColorFromChildNode("designerbackcolor");
                User.DesignerGridColor = user.GetColorFromChildNode("designergridcolor");
                // DesignerGridColor must already be read on the line above, because it is the
                // fallback for PrintGridColor.
                User.PrintGridColor = user.GetColorFromChildNode("printgridcolor", User.DesignerGridColor);
                User.CorrectionRevCloudColor = user.GetColorFromChildNode("correctionrevcloudcolor", Color.Magenta);

                int gridstyle = user.GetIntFromChildNode("designergridstyle");
                User.DesignerGridStyle = (ApplicationSettings.UserSettingsSection.GridStyle)gridstyle;
                // -1 marks a missing printgridstyle element. In that case the print grid copies
                // the designer grid style instead of using a fixed default.
                int printgridstyle = user.GetIntFromChildNode("printgridstyle", -1);
                if (printgridstyle > -1) User.PrintGridStyle = (ApplicationSettings.UserSettingsSection.GridStyle)printgridstyle;
                else User.PrintGridStyle = User.DesignerGridStyle;
                // The gridstyle variable is reused for the antialias level. A fallback of 3
                // selects High.
                gridstyle = user.GetIntFromChildNode("antialias", 3);
                User.AntiAlias = (ApplicationSettings.UserSettingsSection.AntiAliases)gridstyle;

                User.ShowColoredOrigins = user.GetBoolFromChildNode("showcoloredorigins");
                User.EnableSelectionGlow = user.GetBoolFromChildNode("enableselectionglow");
                User.SelectionColor = user.GetColorFromChildNode("selectioncolor");
                User.HighlightColor = user.GetColorFromChildNode("highlightcolor");
                User.OsnapColor = user.GetColorFromChildNode("osnapcolor", Color.Blue);
                User.FavoriteLabels = user.GetBoolFromChildNode("favoritelabels");
                User.HideFavoriteHotkeyNumbers = user.GetBoolFromChildNode("hidefavoritehotkeynumbers");
                User.UseCADStyleBlocks = user.GetBoolFromChildNode("usecadstyleblocks", false);
                User.PromptForRoomName = user.GetBoolFromChildNode("promptforroomname", false);

                 User.PromptForRoomName = false;
                User.EnableRFFeatures = user.GetBoolFromChildNode("enablerffeatures", false);
                User.CloseRFCalcsOnComplete = user.GetBoolFromChildNode("closerfcalcsoncomplete", false);
                User.IgnoreLockFiles = user.GetBoolFromChildNode("ignorelockfiles", false);
                // The quality must be set before the width: the quality setter recomputes
                // DefaultRasterizationWidth, and the next line then overwrites it with the stored
                // width. For example, a file with quality 2 and width 5000 ends with width 5000,
                // not 8000.
                User.RasterizationQuality = (ApplicationSettings.UserSettingsSection.Quality)user.GetIntFromChildNode("rasterizationquality", 0);
                User.DefaultRasterizationWidth = user.GetIntFromChildNode("defaultrasterizationwidth", 4000);
                // The timeout passes through the clamping setter, so a stored 500 loads as 1000
                // and a missing element gives 3000.
                User.IsOnlinePingTimeout = user.GetIntFromChildNode("isonlinepingtimeout", 3000);
                User.ShowProductImages = user.GetBoolFromChildNode("showproductimages", false);
                User.ShowRecentProducts = user.GetBoolFromChildNode("showrecentproducts", false);

                // The keys here match Save's renamed element names; IncludeProjectNotes comes from
                // "includekeynotesinagile".
                User.IncludeProjectNotes = user.GetBoolFromChildNode("includekeynotesinagile", true);
                User.IncludeKeyNotes = user.GetBoolFromChildNode("includekeynotes", false);
                User.ProjectKeynotesAtTop = user.GetBoolFromChildNode("writekeynotesasnotes", false);
                User.DoSaveNag = user.GetBoolFromChildNode("dosavenag", true);

                User.PingForOnlineStatus = user.GetBoolFromChildNode("pingforonlinestatus", true);


                User.HideUniqueIds = user.GetBoolFromChildNode("hideuniqueids");
                User.ShowDeviceCountOnNecy = user.GetBoolFromChildNode("showdevicecountonnecy", false);
                User.HideUniqueIdsDefaultChanged = user.GetBoolFromChildNode("hideuniqueidsdefaultchanged");
                User.ShowNetToNetPortNumsInRisers = user.GetBoolFromChildNode("showportnumsinrisers", true);
                User.ShowWifiArcs = user.GetBoolFromChildNode("showwifiarcs", true);
                // The fallback of 0 lies outside the setter's range of 0.01 to 100 and is ignored,
                // so a file without wifiarcscale keeps the current scale.
                User.WifiArcScale = user.GetDoubleFromChildNode("wifiarcscale", 0);
                User.DontTrackEvents = user.GetBoolFromChildNode("donttrackevents", false);
                // Clamped to 0 through 750 after reading, for example 900 becomes 750 and -5
                // becomes 0. These bounds apply only here, not in the property setter.
                User.AutoNetworkNECYDeviceLimit = user.GetIntFromChildNode("autonetworknecydevicelimit", 0);
                if (User.AutoNetworkNECYDeviceLimit < 0)
                {
                    User.AutoNetworkNECYDeviceLimit = 0;
                }
                if(User.AutoNetworkNECYDeviceLimit > 750)
                {
                    User.AutoNetworkNECYDeviceLimit = 750;
                }
                User.AlwaysRunCleanup = user.GetBoolFromChildNode("alwaysruncleanup", false);
                User.RiserStandardPageNames = user.GetBoolFromChildNode("riserstandardpagenames", true);
                User.OpenPDFsAfterPrint = user.GetBoolFromChildNode("openafterprint", false);

                // When the file has HideUniqueIds false and HideUniqueIdsDefaultChanged false,
                // both are forced to true. Once the changed flag is true, a later false for
                // HideUniqueIds is loaded as stored.
                if (!User.HideUniqueIds && !User.HideUniqueIdsDefaultChanged)
                {
                    User.HideUniqueIds = true;
                    User.HideUniqueIdsDefaultChanged = true;
                }

                User.KeepSourcePDFs = user.GetBoolFromChildNode("keepsourcepdfs", true);
                User.DynamicWireHeight = user.GetBoolFromChildNode("dynamicwireheight");
                // Read with no fallback. A stored value of zero or below is ignored by the setter
                // and the previous height stays.
                User.DefaultWireHeight = user.GetDoubleFromChildNode("defaultwireheight");
                // Colors rebuilt by the setter have no known name, so Name is their hex ARGB text,
                // and "ff000000" matches opaque black. A highlight or selection color read as
                // black is replaced with the default orange or red.
                if (User.HighlightColor.Name == "ff000000")
                {
                    User.HighlightColor = Color.Orange;
                }
                if (User.SelectionColor.Name == "ff000000")
                {
                    User.SelectionColor = Color.Red;
                }
                User.CoordSnap = user.GetBoolFromChildNode("coordsnap");
                User.CoordSnapSpacing = user.GetDoubleFromChildNode("coordsnapspacing");
                User.DefaultUserTemplate = user.GetStringFromChildNode("defaulttemplate", "");
                // Both multipliers are read with no fallback. A value of zero or below is ignored
                // by their setters, which keeps the current multiplier.
                User.PrintProductThicknessMultiplier = user.GetIntFromChildNode("printproductthicknessmultiplier");
                User.PrintThicknessMultiplier = user.GetFloatFromChildNode("printthicknessmultiplier");
                User.PreferredCAT5Lengths = user.GetDoubleArrayFromChildNode("preferredcat5lengths");
                User.PacketImportConvention = user.GetStringFromChildNode("packetimportconvention", "LC 1.");
                User.BridgeNamingConvention = user.GetStringFromChildNode("bridgenamingconvention", "B");
                User.NECYNamingConvention = user.GetStringFromChildNode("necynamingconvention", "NECY");
                User.RadioNamingConvention = user.GetStringFromChildNode("radionamingconvention", "R");

                // The autosave interval is read with no fallback. The setter turns anything below
                // 0.1 into 2.5.
                User.AutosaveInterval = user.GetDoubleFromChildNode("autosaveinterval");
                User.SelectionPreviewLimit = user.GetIntFromChildNode("selectionpreviewlimit", 5000);
                User.LeftSBTabPositions = user.GetStringListFromChildNode("leftsbtabpositions");
                User.RightSBTabPositions = user.GetStringListFromChildNode("rightsbtabpositions");
                User.DisabledAudits = user.GetStringListFromChildNode("disabledaudits");
                User.AskForFeedback = user.GetBoolFromChildNode("askforfeedback", true);
                // A missing lastsubmittedfeedback becomes thirty days before now, and a missing
                // lastpromptedfeedback becomes now, matching SetUserDefaults.
                User.LastSubmittedFeedback = user.GetDateFromChildNode("lastsubmittedfeedback", DateTime.Now.Subtract(new TimeSpan(30, 0, 0, 0)));
                User.LastPromptedFeedback = user.GetDateFromChildNode("lastpromptedfeedback", DateTime.Now);
                User.AutoRiserColumns = user.GetIntFromChildNode("autorisercolumns", 4);
                // Read with no fallback. Values outside 0.5 to 1 are ignored by the setter, so the
                // current scale stays.
                User.AutoRiserScale = user.GetDoubleFromChildNode("autoriserscale");
                User.AutoRiserConvertToBlack = user.GetBoolFromChildNode("autoriserconverttoblack", false);
                User.AutoRiserExpandLuminaires = user.GetBoolFromChildNode("autoriserexpandluminaires", false);
                User.AutoRiserUsePageBreaks = user.GetBoolFromChildNode("autoriserusepagebreaks", true);
                User.SensorColorFromSymbol = user.GetBoolFromChildNode("sensorcolorfromsymbol", true);
                User.SensorColor = user.GetColorFromChildNode("sensorcolor", Color.MediumPurple);
                User.UseLocalProductCache = user.GetBoolFromChildNode("uselocalproductcache", true);
                User.ProjectProductGrouping = (IXRARIX.BaseDesigner.SidePanels.BaseToolBoxPanel.Sorting) user.GetIntFromChildNode("projectproductgrouping", 0);
                User.ProjectProductSorting = (IXRARIX.BaseDesigner.SidePanels.BaseToolBoxPanel.Sorting)user.GetIntFromChildNode("projectproductsorting", 1);
                User.UseMinimumLengths = user.GetBoolFromChildNode("useminimumlengths", true);
                User.MinimumBetweenBridges = user.GetDoubleFromChildNode("minimumbetweenbridges", 100.0);
                User.MinimumBridgeToRun = user.GetDoubleFromChildNode("minimumbridgetorun", 50.0);
                User.MinimumCrossDesign = user.GetDoubleFromChildNode("minimumcrossdesign", 100.0);
                User.scheduleSortingColumn = user.GetStringFromChildNode("schedulesortingcolumn", "Label");
                User.scheduleSortingDirection = user.GetBoolFromChildNode("schedulesortingdirection", false);
                // The stored column list becomes a set, which collapses any duplicate names.
                User.scheduleVisibleColumns = user.GetStringListFromChildNode("schedulevisiblecolumns").ToHashSet();
                User.scheduleIncludeControls = user.GetBoolFromChildNode("scheduleincludecontrols", true);
                User.scheduleIncludeLuminaires = user.GetBoolFromChildNode("scheduleincludeluminaires", true);
                User.scheduleIncludeWires = user.GetBoolFromChildNode("scheduleincludewires", true);
                User.scheduleIncludeServices = user.GetBoolFromChildNode("scheduleincludeservices", true);
                User.scheduleIncludeNonCat5 = user.GetBoolFromChildNode("scheduleincludenoncat5", false);
                User.scheduleIncludeZeros = user.GetBoolFromChildNode("scheduleincludezeros", false);
                User.scheduleShowSymbolGroups = user.GetBoolFromChildNode("scheduleShowSymbolGroups", false);
                // The sort type is stored by name, so TryParse needs the member names to stay as
                // they are.
                string sorttype = user.GetStringFromChildNode("schedulesorttype", "ByProduct");
                ProductManager.SortingType sortingType = ProductManager.SortingType.ByProduct;
                Enum.TryParse<ProductManager.SortingType>(sorttype, out sortingType);
                User.scheduleSortType = sortingType;

                if (User.AutosaveInterval < 0.1) User.AutosaveInterval = 2.5;
                User.ShowNews = user.GetBoolFromChildNode("shownews", true);
                // The page size is checked against ImperialSizes, so a name removed from that
                // dictionary, or one never in it, is reset to "ARCH E".
                User.detailsPageSize = user.GetStringFromChildNode("detailspagesize", "ARCH E");
                if(!ApplicationSettings.ImperialSizes.ContainsKey(User.detailsPageSize))
                {
                    User.detailsPageSize = "ARCH E";
                }
                User.compareGrouping = user.GetStringFromChildNode("comparegrouping", "None");
                User.compareSorting = user.GetStringFromChildNode("comparesorting", "Label");
                User.IncludeNonPretermCAT5InAgile = user.GetBoolFromChildNode("includenonpretermcat5inagile", true);
                User.StretchRiserTitleLine = user.GetBoolFromChildNode("stretchrisertitleline", false);
                User.LastDisplayFunctionsPath = user.GetStringFromChildNode("lastdisplayfunctionspath", null);
                User.DeviceSettingsVisible = user.GetBoolFromChildNode("devicesettingsvisible", false);
                User.ShowInstalledDeviceDeletionWarning = user.GetBoolFromChildNode("showinstalleddevicedeletionwarning", true);

                // These two fields are plain public fields, persisted with the same defaults as
                // their initializers.
                User.CloudPageLimit = user.GetIntFromChildNode("cloudpagelimit", 300);
                User.GetProductLocationsPageLimit = user.GetIntFromChildNode("getproductlocationspagelimit", 100);

                System.Xml.XmlNode prodSelection = settings.GetChildNode("productselection");
                // LastBrand falls back to the same value as the ProductSelection field
                // initializer.
                ProdSelection.LastBrand = prodSelection.GetStringFromChildNode("lastbrand", "NL");
                ProdSelection.LastProductType = prodSelection.GetStringFromChildNode("lastproducttype");
                ProdSelection.LastSeries = prodSelection.GetIntFromChildNode("lastseries");
                ProdSelection.SelectedOnly = prodSelection.GetBoolFromChildNode("selectedonly");

                // DefaultPrintSettings reads its own members from the printsettings node that Save
                // wrote through ToXMLNode.
                System.Xml.XmlNode printSettings = settings.GetChildNode("printsettings");
                DefaultPrintSettings.FromXMLNode(printSettings);

                // Without a keybindings element the shortcuts keep their current keys and the
                // obsolete-shortcut check is skipped.
                System.Xml.XmlNode keys = settings.GetChildNode("keybindings");
                if (keys != null)
                {
                    foreach (System.Xml.XmlNode key in keys.ChildNodes)
                    {
                        string cmd = key.GetStringFromChildNode("cmd");
                        string k = key.GetStringFromChildNode("key");
                        string optional = key.GetStringFromChildNode("optionalParam");
                        // An empty string turns back into null, reversing Save's "?? """, so a
                        // shortcut whose OptionalParam is null can still match.
                        if (optional == "") optional = null;
                        // Enum.Parse throws on an unknown modifier name. That exception goes to
                        // the outer catch, so the remaining bindings and the recent lists are not
                        // loaded.
                        Shortcut.KeyboardModifiers mod = (Shortcut.KeyboardModifiers)Enum.Parse(typeof(Shortcut.KeyboardModifiers), key.GetStringFromChildNode("modifier"));
                        // Bindings whose command is "none" are skipped.
                        if (!cmd.Equals("none"))
                        {
                            
                            foreach (Shortcut editable in ShortCuts.Shortcuts)
                            {
                                // A binding applies only to the first existing shortcut with the
                                // same command name and optional parameter. Saved bindings with no
                                // matching shortcut are dropped.
                                if (editable.CommandName == cmd && editable.OptionalParam == optional)
                                {
                                    editable.Key = k;
                                    editable.KeyModifier = mod;
                                    editable.OptionalParam = optional;
                                    // The duplicate check runs right after each key is assigned,
                                    // so it sees every binding applied so far.
                                    BaseShortcutController.CheckDuplicateShortcut(editable, ShortCuts.Shortcuts);
                                    break;
                                }
                            }
                        }
                    }
                    // The obsolete check runs once, after every saved binding has been applied.
                    ShortCuts.CheckForObsoleteShortcuts();
                }

                
                
                    // The node is fetched outside the try, but it is first used inside it. A
                    // missing recentfiles element throws in the foreach, the inner catch swallows
                    // that, and recent places are skipped as well.
                    System.Xml.XmlNode recentFiles = settings.GetChildNode("recentfiles");
                try
                {
                    // Enumerating an XmlNode yields its child nodes, so each item is one
                    // recentfile element.
                    foreach (var item in recentFiles)
                    {
                        string file = ((System.Xml.XmlNode)item).InnerText;
                        if (!string.IsNullOrEmpty(file))
                        {
                            // Entries are appended to whatever the list already holds, so calling
                            // Open twice on one instance repeats them.
                            this.RecentFiles.Add(file);
                        }
                    }

                    
                
                    System.Xml.XmlNode recentPlaces = settings.GetChildNode("recentplaces");
                    if(recentPlaces != null)
                    {
                        foreach (var place in recentPlaces)
                        {
                            string rPlace = ((System.Xml.XmlNode)place).InnerText;
                            if (!string.IsNullOrEmpty(rPlace))
                            {
                                this.RecentPlaces.Add(rPlace);
                            }
                        }
                    }
                }catch(Exception)
                {
                 
                }

            }
            catch (Exception e)
            {
                // Reports any failure outside the inner try blocks. Settings already assigned keep
                // their loaded values, and later ones keep their defaults.
                UI.HandleError("Error opening settings.", e);
            }
        }
        #endregion

        #region PrintPageSizes
        /// <summary>
        /// Overwrites the page settings in DefaultPrintSettings with a landscape "Custom" page of
        /// the given size and equal margins of 25. Existing designers are unchanged until
        /// SetAllPageSizesToDefault pushes the defaults to them.
        /// </summary>
        public void SetDefaultPageSize(string printer, int width, int length, string paperName = "Custom")
        {
            DefaultPrintSettings.LandScape = true;
            DefaultPrintSettings.PaperName = "Custom";
            DefaultPrintSettings.PageWidth = width;
            DefaultPrintSettings.PageHeight = length;

            // The Margins object only carries four equal values of 25, which are copied one by one
            // into the print settings.
            Margins margins = new Margins(25, 25, 25, 25);

            DefaultPrintSettings.MarginLeft = margins.Left;
            DefaultPrintSettings.MarginRight = margins.Right;
            DefaultPrintSettings.MarginTop = margins.Top;
            DefaultPrintSettings.MarginBottom = margins.Bottom;
        }

        /// <summary>
        /// Gives each designer that has a print controller the result of
        /// DefaultPrintSettings.Clone() rather than the shared default instance. Designers without
        /// a print controller are skipped.
        /// </summary>
        public void SetAllPageSizesToDefault()
        {
            foreach(var designer in Project.Instance.ListOfAllDesigners())
            {
                if (designer.PrintController != null)
                {
                    designer.PrintController.UpdateSettings(DefaultPrintSettings.Clone());
                }
            }
        }

        /// <summary>
        /// Changes the page size of one design only. It returns without doing anything when the
        /// design or its print controller is null.
        /// </summary>
        public void SetIndividualPageSize(IXRARIX.BaseDesigner.Project.BaseDesignerData design, string printer, int width, int length, string paperName = "Custom")
        {
            if (design == null) return;
            if (design.PrintController == null) return;

            // It starts from a clone of the design's own settings when there are any, so fields
            // not touched below keep their per-design values; otherwise it starts from a clone of
            // the defaults.
            PrintSettings settings = null;
            if (design.PrintController.Settings != null)
            {
                settings = design.PrintController.Settings.Clone();
            }
            else
            {
                settings = DefaultPrintSettings.Clone();
            }
            settings.LandScape = true;

            settings.PaperName = "Custom";
            settings.PageWidth = width;
            settings.PageHeight = length;

            Margins margins = new Margins(25, 25, 25, 25);

            settings.MarginLeft = margins.Left;
            settings.MarginRight = margins.Right;
            settings.MarginTop = margins.Top;
            settings.MarginBottom = margins.Bottom;
            // The modified copy reaches the design only through UpdateSettings, which is why the
            // clone is edited instead of the controller's own Settings object.
            design.PrintController.UpdateSettings(settings);
        }
        #endregion

        #region Themeing
        /// <summary>
        /// Each call creates a new Font, and Font is disposable, so the caller owns the returned
        /// object.
        /// </summary>
        public Font SetDefaultFont()
        {
            return new Font("Segoe UI", 8.25F);
        }
        /// <summary>
        /// Themes a control and then, recursively, all its children. The type tests are independent
        /// ifs, not else-ifs, so a control that matches several types gets several overloads in
        /// this order. A TableLayoutPanel, for example, is also a Panel, so its BackColor is set to
        /// BackGroundColor and then to PanelBackground. Overloads for AdvPropertyGrid, PanelEx,
        /// ItemPanel, ListView, LinkLabel and the ribbon items are not reached from here and must
        /// be called directly.
        /// </summary>
        public void ThemeAllControls(System.Windows.Forms.Control ctrl)
        {
            if (ctrl is ExpandablePanel)
                ThemeControl((ExpandablePanel)ctrl);
            if (ctrl is System.Windows.Forms.TextBox)
                ThemeControl((System.Windows.Forms.TextBox)ctrl);
            if (ctrl is System.Windows.Forms.CheckBox)
                ThemeControl((System.Windows.Forms.CheckBox)ctrl);
            if (ctrl is System.Windows.Forms.Label)
                ThemeControl((System.Windows.Forms.Label)ctrl);
            if (ctrl is System.Windows.Forms.DataGridView)
                ThemeControl((System.Windows.Forms.DataGridView)ctrl);
            if (ctrl is System.Windows.Forms.PropertyGrid)
                ThemeControl((System.Windows.Forms.PropertyGrid)ctrl);
            if (ctrl is System.Windows.Forms.TableLayoutPanel)
                ThemeControl((System.Windows.Forms.TableLayoutPanel)ctrl);
            if (ctrl is System.Windows.Forms.ComboBox)
                ThemeControl((System.Windows.Forms.ComboBox)ctrl);
            if (ctrl is System.Windows.Forms.Panel)
                ThemeControl((System.Windows.Forms.Panel)ctrl);
            if (ctrl is AdvTree)
                ThemeControl((AdvTree)ctrl);
            if (ctrl is LabelX)
                ThemeControl((LabelX)ctrl);
            if (ctrl is ButtonX)
                ThemeControl((ButtonX)ctrl);
            if (ctrl is System.Windows.Forms.Button)
                ThemeControl((System.Windows.Forms.Button)ctrl);
            if (ctrl is TextBoxX)
                ThemeControl((TextBoxX)ctrl);
            if (ctrl is CheckBoxX)
                ThemeControl((CheckBoxX)ctrl);
            if (ctrl is ComboBoxEx)
                ThemeControl((ComboBoxEx)ctrl);
            if (ctrl is ListViewEx)
                ThemeControl((ListViewEx)ctrl);
            if (ctrl is ListBoxAdv)
                ThemeControl((ListBoxAdv)ctrl);
            if (ctrl is FontPanel)
                ThemeControl((FontPanel)ctrl);
            if(ctrl is TabSideBar)
                ThemeControl((TabSideBar)ctrl);
            if (ctrl is System.Windows.Forms.RadioButton)
                ThemeControl((System.Windows.Forms.RadioButton)ctrl);
            // The recursion is depth-first, so each child subtree is themed completely before its
            // next sibling.
            if (ctrl.HasChildren) // Recursive call for child controls
            {
                foreach (System.Windows.Forms.Control childControl in ctrl.Controls)
                    ThemeAllControls(childControl);
            }
            
            // The two dropdown overloads run after the children have been themed, so their border
            // and background settings are applied last.
            if(ctrl is BaseDesigner.DesignerClasses.Dropdown)
            {
                ThemeControl((BaseDesigner.DesignerClasses.Dropdown)ctrl);
            }

            if(ctrl is BaseDesigner.DesignerClasses.DropdownWithCheckboxes)
            {
                ThemeControl((BaseDesigner.DesignerClasses.DropdownWithCheckboxes)ctrl);
            }
        }
        /// <summary>
        /// Plain ComboBoxes get the panel background, while ComboBoxEx uses BackGroundColor and a
        /// flat style.
        /// </summary>
        public void ThemeControl(System.Windows.Forms.ComboBox ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = PanelBackground;
        }
        public void ThemeControl(BaseDesigner.DesignerClasses.Dropdown ctl)
        {
            ctl.BorderColor = AccentColor;
            ctl.BackgroundColor = PanelBackground;
        }
        public void ThemeControl(BaseDesigner.DesignerClasses.DropdownWithCheckboxes ctl)
        {
            ctl.BorderColor = AccentColor;
            ctl.BackgroundColor = PanelBackground;
        }
        /// <summary>
        /// Flat style is set alongside the colors; CheckBoxX gets only the colors.
        /// </summary>
        public void ThemeControl(System.Windows.Forms.CheckBox ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
            ctl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        }
        public void ThemeControl(DevComponents.DotNetBar.Controls.CheckBoxX ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        public void ThemeControl(System.Windows.Forms.Label ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        /// <summary>
        /// EnableHeadersVisualStyles must be false, otherwise Windows visual styles draw the
        /// headers and the header cell colors below have no effect.
        /// </summary>
        public void ThemeControl(System.Windows.Forms.DataGridView ctl)
        {
            ctl.EnableHeadersVisualStyles = false;
            ctl.BackgroundColor = PanelBackground;
            ctl.ForeColor = FontColor;

            ctl.DefaultCellStyle.BackColor = PanelBackground;
            ctl.DefaultCellStyle.ForeColor = FontColor;

            ctl.RowHeadersDefaultCellStyle.BackColor = PanelBackground;
            ctl.RowHeadersDefaultCellStyle.ForeColor = FontColor;

            ctl.ColumnHeadersDefaultCellStyle.BackColor = PanelBackground;
            ctl.ColumnHeadersDefaultCellStyle.ForeColor = FontColor;

            ctl.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            ctl.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;

            ctl.RowsDefaultCellStyle.ForeColor = FontColor;
            ctl.RowsDefaultCellStyle.BackColor = PanelBackground;

            // A failure to set the grid line color is ignored, so the rest of the theming has
            // already been applied.
            try
            {
                ctl.GridColor = BackGroundColor;
            }
            catch
            {

            }
           
        }
        /// <summary>
        /// The splitter between categories uses BackGroundColor, while the grid lines blend into
        /// PanelBackground.
        /// </summary>
        public void ThemeControl(System.Windows.Forms.PropertyGrid ctl)
        {
            ctl.BackColor = PanelBackground;
            ctl.ForeColor = FontColor;
            ctl.ViewBackColor = PanelBackground;
            ctl.ViewForeColor = FontColor; 
            ctl.CategorySplitterColor = BackGroundColor;
            ctl.CategoryForeColor = FontColor;
            ctl.HelpBackColor = PanelBackground;
            ctl.CommandsBackColor = PanelBackground;
            ctl.HelpForeColor = FontColor;
            ctl.LineColor = PanelBackground;
        }
        /// <summary>
        /// Not dispatched by ThemeAllControls. Category text gets a new ElementStyle built from
        /// FontColor.
        /// </summary>
        public void ThemeControl(DevComponents.DotNetBar.AdvPropertyGrid ctl)
        {
            ctl.BackColor = PanelBackground;
            ctl.ForeColor = FontColor;
            ctl.GridLinesColor = BackGroundColor;
            ctl.Appearance.CategoryStyle = new DevComponents.DotNetBar.ElementStyle(FontColor);

        }

        public void ThemeControl(System.Windows.Forms.Panel ctl)
        {
            
            ctl.ForeColor = FontColor;
            ctl.BackColor = PanelBackground;
        }
        public void ThemeControl(System.Windows.Forms.TableLayoutPanel ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        public void ThemeControl(DevComponents.DotNetBar.ButtonX ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        /// <summary>
        /// The flat style with a one-pixel border in BorderColor replaces the system button look,
        /// so the theme colors take effect.
        /// </summary>
        public void ThemeControl(System.Windows.Forms.Button ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
            ctl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ctl.FlatAppearance.BorderSize = 1;
            ctl.FlatAppearance.BorderColor = BorderColor;
        }
        public void ThemeControl(LabelX ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        /// <summary>
        /// Ribbon ButtonItems only get a font color; their background stays with the ribbon.
        /// </summary>
        public void ThemeControl(ButtonItem ctl)
        {
            ctl.ForeColor = FontColor;
        }
        public void ThemeControl(PanelEx ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
            // PanelEx draws its background from Style.BackColor1 and BackColor2, so both are set
            // as well as BackColor.
            ctl.Style.BackColor1.Color = BackGroundColor;
            ctl.Style.BackColor2.Color = BackGroundColor;
        }
        public void ThemeControl(ItemPanel ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        public void ThemeControl(TextBoxX ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = PanelBackground;
            ctl.DisabledBackColor = PanelBackground;
            // Borderless boxes stay borderless; any other border style becomes FixedSingle.
            if (ctl.BorderStyle != System.Windows.Forms.BorderStyle.None)
            {
                ctl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }
        /// <summary>
        /// Passes the hosted text box to whichever ThemeControl overload matches its type.
        /// </summary>
        public void ThemeControl(TextBoxItem ctl)
        {
            ThemeControl(ctl.TextBox);
        }
        public void ThemeControl(ComboBoxEx ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
            ctl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        }
        public void ThemeControl(AdvTree ctl)
        {
            ctl.BackgroundStyle.BackColor = BackGroundColor;
            ctl.BackgroundStyle.BackColor2 = BackGroundColor;
            ctl.BackgroundStyle.BorderColor = BorderColor;
            ctl.BackgroundStyle.BorderColor2 = BorderColor;
            ctl.ForeColor = FontColor;
            ctl.Styles[0].TextColor = FontColor;
        }
        /// <summary>
        /// Colors the label, themes the hosted ComboBoxEx and then recurses into SubItems, treating
        /// each one as a ComboBoxItem.
        /// </summary>
        public void ThemeControl(ComboBoxItem ctl)
        {
            ctl.LabelForeColor = FontColor;
            ThemeControl(ctl.ComboBoxEx);
            foreach (ComboBoxItem subItem in ctl.SubItems)
            {
                ThemeControl(subItem);
            }
        }
        /// <summary>
        /// Both gradient stops are given the same color throughout, which gives flat fills. Cells
        /// use PanelBackground, and headers, column headers and group headers use BackGroundColor
        /// with FontColor text.
        /// </summary>
        public void ThemeSuperGrid(SuperGridControl ctl)
        {
            ctl.BackColor = PanelBackground;
            ctl.ForeColor = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = LinePattern.NotSet;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.TextColor = FontColor;
            ctl.DefaultVisualStyles.CellStyles.ReadOnly.Background.Color1 = PanelBackground;

            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.TextColor = FontColor;

            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.TextColor = FontColor;

            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.TextColor = FontColor;
        }
        /// <summary>
        /// Applies ThemeSuperGrid first and then overrides it with a solid panel border, no grid
        /// lines and a BackGroundColor mouse-over fill for cells.
        /// </summary>
        public void ThemeSuperGridSmartRoom(SuperGridControl ctl)
        {
            ThemeSuperGrid(ctl);
            ctl.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = LinePattern.Solid;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color2 = PanelBackground;
            
            ctl.PrimaryGrid.GridLines = GridLines.None;

            ctl.DefaultVisualStyles.CellStyles.MouseOver.Background.Color2 = BackGroundColor;
            ctl.DefaultVisualStyles.CellStyles.MouseOver.Background.Color1 = BackGroundColor;
        }
        /// <summary>
        /// Builds on the same base colors as ThemeSuperGrid and adds the SOO2 header hover and
        /// selection colors, the grid line color and the alternate-row fill.
        /// </summary>
        public void ThemeSOO2SuperGrid(SuperGridControl ctl)
        {
            ctl.BackColor = PanelBackground;
            ctl.ForeColor = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = LinePattern.NotSet;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.TextColor = FontColor;

            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color1 = SOO2GridColumnHeaderMouseOverColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color2 = SOO2GridColumnHeaderMouseOverColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color1 = SOO2GridColumnHeaderSelectedColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color2 = SOO2GridColumnHeaderSelectedColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color1 = SOO2GridColumnHeaderSelectedMouseOverColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color2 = SOO2GridColumnHeaderSelectedMouseOverColor;

            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.TextColor = FontColor;

            ctl.DefaultVisualStyles.GridPanelStyle.VerticalLineColor = SOO2GridLineColor;
            ctl.DefaultVisualStyles.GridPanelStyle.HorizontalLineColor = SOO2GridLineColor;

            ctl.DefaultVisualStyles.AlternateRowCellStyles.Default.Background.Color1 = SOO2GridAlternateRowColor;
            ctl.DefaultVisualStyles.AlternateRowCellStyles.Default.Background.Color2 = SOO2GridAlternateRowColor;
        }
        /// <summary>
        /// A list-style grid: no row headers, triangle expand buttons, rows 30 high, a vertical
        /// indent of 10 per level, and both grid lines in SOO2GridLineColor. Group headers use the
        /// alternate-row color with a transparent underline.
        /// </summary>
        public void ThemePanelGrid(SuperGridControl ctl)
        {
            ctl.PrimaryGrid.ShowRowHeaders = false;
            ctl.ExpandButtonType = DevComponents.DotNetBar.SuperGrid.ExpandButtonType.Triangle;
            ctl.BackColor = PanelBackground;
            ctl.ForeColor = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.TextColor = FontColor;
            

            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color1 = SOO2GridColumnHeaderMouseOverColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color2 = SOO2GridColumnHeaderMouseOverColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color1 = SOO2GridColumnHeaderSelectedColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color2 = SOO2GridColumnHeaderSelectedColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color1 = SOO2GridColumnHeaderSelectedMouseOverColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color2 = SOO2GridColumnHeaderSelectedMouseOverColor;


            ctl.PrimaryGrid.DefaultVisualStyles.GroupHeaderStyles.Default.UnderlineColor = Color.Transparent;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color1 = SOO2GridAlternateRowColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color2 = SOO2GridAlternateRowColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultRowHeight = 30;
            ctl.PrimaryGrid.LevelIndentSize = new System.Drawing.Size(0, 10);
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = LinePattern.NotSet;
            ctl.PrimaryGrid.GridLines = GridLines.Both;
            ctl.DefaultVisualStyles.GridPanelStyle.VerticalLineColor = SOO2GridLineColor;
            ctl.DefaultVisualStyles.GridPanelStyle.HorizontalLineColor = SOO2GridLineColor;
        }
        /// <summary>
        /// Like ThemeSOO2SuperGrid, but with a solid panel border, group headers on the
        /// alternate-row color, and an AccentColor underline on group headers.
        /// </summary>
        public void ThemeRoomAssignmentSuperGrid(SuperGridControl ctl)
        {
            ctl.BackColor = PanelBackground;
            ctl.ForeColor = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.BorderPattern.All = LinePattern.Solid;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.GridPanelStyle.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color1 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.Background.Color2 = PanelBackground;
            ctl.DefaultVisualStyles.CellStyles.Default.TextColor = FontColor;

            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.DefaultVisualStyles.HeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color1 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Background.Color2 = BackGroundColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.TextColor = FontColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color1 = SOO2GridColumnHeaderMouseOverColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.MouseOver.Background.Color2 = SOO2GridColumnHeaderMouseOverColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color1 = SOO2GridColumnHeaderSelectedColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Selected.Background.Color2 = SOO2GridColumnHeaderSelectedColor;

            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color1 = SOO2GridColumnHeaderSelectedMouseOverColor;
            ctl.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.SelectedMouseOver.Background.Color2 = SOO2GridColumnHeaderSelectedMouseOverColor;


            ctl.PrimaryGrid.DefaultVisualStyles.GroupHeaderStyles.Default.UnderlineColor = AccentColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color1 = SOO2GridAlternateRowColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.Background.Color2 = SOO2GridAlternateRowColor;
            ctl.DefaultVisualStyles.GroupHeaderStyles.Default.TextColor = FontColor;

            ctl.DefaultVisualStyles.GridPanelStyle.VerticalLineColor = SOO2GridLineColor;
            ctl.DefaultVisualStyles.GridPanelStyle.HorizontalLineColor = SOO2GridLineColor;
        }
        public void ThemeControl(ListBoxAdv ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        public void ThemeControl(ListViewEx ctl)
        {
                ctl.ForeColor = FontColor;
                ctl.BackColor = BackGroundColor;
        }
        public void ThemeControl(System.Windows.Forms.ListView ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = BackGroundColor;
        }
        public void ThemeControl(System.Windows.Forms.TextBox ctl)
        {
            ctl.ForeColor = FontColor;
            ctl.BackColor = PanelBackground;
            // Borderless text boxes keep no border; any other border style becomes FixedSingle.
            if (ctl.BorderStyle != System.Windows.Forms.BorderStyle.None)
            {
                ctl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }
        /// <summary>
        /// In the dark theme links use FontColor; in any other theme they use blue. LinkColor
        /// copies the chosen ForeColor so link text and plain text match.
        /// </summary>
        public void ThemeControl(System.Windows.Forms.LinkLabel ctl)
        {
            if (User.Theme == UserSettingsSection.Themes.Dark) ctl.ForeColor = FontColor;
            else ctl.ForeColor = Color.Blue;

            ctl.LinkColor = ctl.ForeColor;
            ctl.BackColor = BackGroundColor;
        }
        /// <summary>
        /// The FontPanel restyles its own buttons and only needs to know whether the dark theme is
        /// active.
        /// </summary>
        public void ThemeControl(FontPanel ctl)
        {
            ctl.BackColor = BackGroundColor;
            ctl.ThemeButtons(User.Theme == UserSettingsSection.Themes.Dark);
        }
        public void ThemeControl(TabSideBar ctl)
        {
            ctl.tabDefaultFontColor = FontColor;
            ctl.tabMouseOverFontColor = FontColor;
            ctl.tabMouseOverBackColor = TabSideBarMouseOverBackColor;
            // A transparent back color for a selected tab under the mouse leaves the selected
            // tab's own look unchanged on hover.
            ctl.tabSelectedMouseOverBackColor = Color.Transparent;
            ctl.BackColor = BackGroundColor;
        }
        /// <summary>
        /// Border colors come from ProductSearchResultsBorderColor, and the title uses
        /// BackGroundColor with FontColor text.
        /// </summary>
        public void ThemeControl(ExpandablePanel ctl)
        {
            ctl.TitleStyle.BorderColor.Color = ProductSearchResultsBorderColor;
            ctl.TitleStyle.BackColor1.Color = BackGroundColor;
            ctl.TitleStyle.BackColor2.Color = BackGroundColor;
            ctl.TitleStyle.ForeColor.Color = FontColor;
            ctl.Style.BorderColor.Color = ProductSearchResultsBorderColor;
        }
        public void ThemeControl(System.Windows.Forms.RadioButton ctl)
        {
            ctl.ForeColor = FontColor;
        }
        /// <summary>
        /// Only SuperTabItem entries are styled; other objects in Tabs are skipped by the pattern
        /// match. Each tab gets flat normal and mouse-over fills with BorderColor borders.
        /// </summary>
        public void ThemeSettingsTabControl(SuperTabControl ctl)
        {
            ctl.BackColor = BackGroundColor;
            ctl.ForeColor = BackGroundColor;
            ctl.TabStripColor.Background.Colors = new System.Drawing.Color[] { BackGroundColor };
            foreach (object tabObj in ctl.Tabs)
            {
                if (tabObj is SuperTabItem tab)
                {
                    tab.TabColor.Default.Normal.Background.Colors = new System.Drawing.Color[] { BackGroundColor };
                    tab.TabColor.Default.Normal.Text = FontColor;
                    tab.TabColor.Default.Normal.InnerBorder = BorderColor;
                    tab.TabColor.Default.Normal.OuterBorder = BorderColor;
                    tab.TabColor.Default.MouseOver.Background.Colors = new System.Drawing.Color[] { SOO2GridColumnHeaderMouseOverColor };
                    tab.TabColor.Default.MouseOver.Text = FontColor;
                    tab.TabColor.Default.MouseOver.InnerBorder = BorderColor;
                    tab.TabColor.Default.MouseOver.OuterBorder = BorderColor;
                }
            }
        }
        #endregion

        #region ObjectCacheMethods

        /// <summary>
        /// Assigning the same value it already has does nothing. Switching to offline always
        /// succeeds and notifies the active designer. Switching to online happens only when
        /// IsOnline succeeds; otherwise the mode stays offline and the toggle icon is reset.
        /// </summary>
        public bool OfflineMode
        {
            get
            {
                return _OfflineMode;
            }
            set
            {
                if (!value && _OfflineMode) // turning on online mode
                {
                    // The toggle shows "on" before the online check runs, and
                    // UpdateOfflineModeControlsAppearances then sets the final icon from the
                    // result.
                    CheckingOnlineAppearance();

                    // If the check fails, _OfflineMode stays true and no designer is notified.
                    if (IsOnline())
                    {
                        _OfflineMode = false;
                        ChangedToOnlineMode();
                    }

                    UpdateOfflineModeControlsAppearances();
                }
                else if (value && !_OfflineMode) // turning on offline mode
                {
                    _OfflineMode = true;
                    ChangedToOfflineMode();

                    UpdateOfflineModeControlsAppearances();
                }
            }
        }

        /// <summary>
        /// Starts offline, so the first assignment of false runs the online check.
        /// </summary>
        private bool _OfflineMode = true;

        /// <summary>
        /// When pinging is turned off this returns true without contacting anything, thanks to
        /// short-circuit evaluation.
        /// </summary>
        public bool IsOnline()
        {
            return (!User.PingForOnlineStatus) || Common.WebConnect.IsOnline();
        }

        /// <summary>
        /// Ribbon controls that reflect the mode. They are assigned from outside and may stay null,
        /// so every use checks for null.
        /// </summary>
        public LabelItem lblOfflineMode = null;
        public ButtonItem btnOfflineMode = null;

        /// <summary>
        /// Sets the toggle to the "on" icon while the online check is in progress.
        /// </summary>
        private void CheckingOnlineAppearance()
        {
            if (lblOfflineMode != null)
            {
                lblOfflineMode.ForeColor = FontColor;
            }

            if (btnOfflineMode != null)
            {
                btnOfflineMode.Image = BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("ToggleOn textless", 32, 16);
            }
        }

        /// <summary>
        /// The icon follows OfflineMode: "ToggleOff" while offline and "ToggleOn" while online. The
        /// label only gets the current FontColor.
        /// </summary>
        public void UpdateOfflineModeControlsAppearances()
        {
            if (lblOfflineMode != null)
            {
                lblOfflineMode.ForeColor = FontColor;
            }

            if (btnOfflineMode != null)
            {
                btnOfflineMode.Image = OfflineMode ? BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("ToggleOff textless", 32, 16) : BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("ToggleOn textless", 32, 16);
            }
        }

        /// <summary>
        /// Only the active designer is told about the mode change, and nothing happens when there
        /// is no project or no active designer.
        /// </summary>
        private void ChangedToOfflineMode()
        {
            if (Project.Instance != null && Project.Instance.ActiveDesigner != null)
            {
                Project.Instance.ActiveDesigner.ChangedToOfflineMode();
            }
        }

        private void ChangedToOnlineMode()
        {
            if (Project.Instance != null && Project.Instance.ActiveDesigner != null)
            {
                Project.Instance.ActiveDesigner.ChangedToOnlineMode();
            }
        }

        #endregion
        #region Blocks

        /// <summary>
        /// The import scale factor and units start at 96 and imperial. Save and Open do not persist
        /// them.
        /// </summary>
        public int LastImportScaleFactor { get; set; } = 96;
        public bool LastImportImperial { get; set; } = true;
        public bool IsFirstRunAfterInstall { get; set; } = true;
        /// <summary>
        /// Persisted in general as milastmonth and milastyear. Open falls back to -1 for each when
        /// its element is missing.
        /// </summary>
        public int MIlastMonth { get; set; }
        public int MIlastYear { get; set; }
        #endregion
    }
}
