// Stand-in for the DotNetBar UI library: the enums the program names, with the members it uses.
namespace DevComponents.DotNetBar
{
    public enum eBackgroundImagePosition { Stretch, Center, Tile, TopLeft, TopRight, BottomLeft, BottomRight, Left, Right }
    public enum eBarType { Toolbar, Menu, StatusBar, DockWindow, MenuBar }
    public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }
    public enum eBorderType { None, Sunken, Raised, Etched, Bump, SingleLine, Single, DoubleLine, RoundCorner }
    public enum eButtonColor { Orange, Blue, Magenta, BlueWithBackground, OrangeWithBackground, MagentaWithBackground, Office2007WithBackground, BlueOrb, Flat }
    public enum eButtonStyle { Default, TextOnlyAlways, ImageAndText }
    public enum eButtonTextAlignment { Center, Left, Right }
    public enum eCheckBoxPosition { Left, Right, Top, Bottom }
    public enum eCircularProgressType { Line, Dot, Pie, Spoke, Donut }
    public enum eCollapseDirection { BottomToTop, TopToBottom, LeftToRight, RightToLeft }
    public enum eColorSchemePart
    {
        None, PanelBackground, PanelBackground2, PanelText, PanelBorder, ItemText, BarDockedBorder, BarBackground, BarBackground2,
        ItemPressedBorder, ItemBorder, Border, ItemSeparator, HeaderDesktopDockFloating
    }
    public enum eCornerType { Inherit, Square, Rounded, Diagonal, Rectangular }
    public enum eDesignMarkerOrientation { Horizontal, Vertical }
    public enum eDockSide { None, Left, Right, Top, Bottom, Document }
    public enum eDotNetBarStyle
    {
        OfficeXP, Office2000, VS2005, Office2003, Office2007, Office2010, Windows7, VS2010, Metro, VisualStudio2012Light,
        OfficeMobile2014, Docking, StyleManagerControlled
    }
    public enum eDoubleClickBarBehavior { None, Nothing, Float, Maximize }
    public enum eHorizontalItemsAlignment { Left, Center, Right }
    public enum eVerticalItemsAlignment { Top, Middle, Bottom }
    public enum eHotTrackingStyle { None, Default, Image, Shadow, Glow }
    public enum eImagePosition { Left, Right, Top, Bottom }
    public enum eItemAlignment { Near, Center, Far }
    public enum eLayoutType { Toolbar, DockContainer }
    public enum eMenuVisibility { VisibleAlways, VisibleIfRecentlyUsed }
    public enum eOrientation { Horizontal, Vertical }
    public enum ePopupSide { Default, Left, Right, Top, Bottom }
    public enum ePopupType { Menu, ToolBar, Container }
    public enum eProgressItemType { Standard, Marquee }
    public enum ePropertySort { None, Alphabetical, Categorized, CategorizedAlphabetical }
    public enum eScrollBarAppearance { Default, ApplicationScroll }
    public enum eSelectionMode { None, One, MultiSimple, MultiExtended }
    public enum eSliderLabelPosition { Left, Right, Top, Bottom }
    public enum eStyle { Office2010Black, Metro, VisualStudio2012Light, VisualStudio2012Dark }
    public enum eStyleBackgroundImage { Stretch, Center, Tile, TopLeft, TopRight, BottomLeft, BottomRight, StretchX }
    public enum eStyleBorderType { None, Solid, Dash, Dot, DashDot, Double, Etched }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eSuperTabStyle { Office2007, Office2010BackstageBlue }
    public enum eTabCloseButtonPosition { Left, Right }
    public enum eTabLayoutType { FitContainer, FixedWithNavigationBox, MultiLine }
    public enum eTabStripAlignment { Top, Bottom, Left, Right }
    public enum eTabStripStyle { Flat, SimulatedTheme }
    public enum eTaskDialogButton { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8 }
    public enum eTaskDialogResult { None, Ok, Yes, No, Cancel }
    public enum eTaskDialogIcon { None, Information, Exclamation, Stop, Help }
    public enum eToastPosition { TopLeft, TopCenter, TopRight, MiddleCenter, BottomLeft, BottomCenter, BottomRight }
    public enum eCheckBoxStyle { CheckBox, RadioButton }

    /// <summary>Keyboard shortcuts an item answers to.</summary>
    public enum eShortcut
    {
        None = 0,
        F1 = System.Windows.Forms.Keys.F1, F2 = System.Windows.Forms.Keys.F2, F4 = System.Windows.Forms.Keys.F4,
        F12 = System.Windows.Forms.Keys.F12,
        Del = System.Windows.Forms.Keys.Delete, Ins = System.Windows.Forms.Keys.Insert,
        AltDown = System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Down,
        CtrlA = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A,
        CtrlC = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C,
        CtrlO = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O,
        CtrlP = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P,
        CtrlR = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R,
        CtrlShiftP = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.P,
        CtrlS = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S,
        CtrlV = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V,
        CtrlX = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X,
        CtrlY = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y,
        CtrlZ = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z,
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public enum eWarningBoxColorScheme { Default, Terracotta }
}

namespace DevComponents.Editors
{
    public enum eHorizontalAlignment { Left, Center, Right }
}
