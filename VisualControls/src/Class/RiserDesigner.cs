namespace IXRARIX.BaseDesigner.Riser
{
    /// <summary>
    /// The riser pages' file format version, written to and read from a project's versioning
    /// block beside the layout and print versions.
    /// </summary>
    public static class RiserDesigner
    {
        public static int CurrentVersion = 1;
    }
}
