namespace IXRARIX.BaseDesigner.Commands
{
    /// <summary>
    /// Command ids of commands that are built at run time rather than registered by a designer
    /// (auto place, image compare, Modulus wizard).
    /// </summary>
    public enum StandardCommands
    {
        CreateCustomCommand
    }
}
