namespace IXRARIX.OpenGLDesigner.Commands
{
    // Command ids the print commands give themselves (_id). Erase and Copy keep the ids of the
    // drawing commands they stand in for on print pages.
    public enum DesignerCommandIDEnum
    {
        Erase = 3,
        Copy = 19,
        PlacePanelSchedule = 451
    }
}
