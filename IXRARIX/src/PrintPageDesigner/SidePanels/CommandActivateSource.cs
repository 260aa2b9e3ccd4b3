namespace IXRARIX.PrintPageDesigner.SidePanels
{
    /// <summary>
    /// Command ids for commands a panel button starts by name (the print designer finds them by
    /// name, so the id carries no command).
    /// </summary>
    internal static class CommandActivateSource
    {
        public const int Buttonpress = 0;
    }
}
