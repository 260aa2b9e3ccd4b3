namespace VisualControls
{
    /// <summary>
    /// Positions of the main window's ribbon tabs, as AppUIController.RaiseUISelectRibbonTab
    /// counts them (ribbon tab items only).
    /// </summary>
    public static class MainUIController
    {
        public static class RibbonTabName
        {
            public const int Layout = 1;
        }
    }
}
