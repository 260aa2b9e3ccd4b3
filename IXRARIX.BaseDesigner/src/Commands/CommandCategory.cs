/*
 * Groups commands into eleven categories numbered 0 to 10. The later members are aliases that
 * share those numbers, so an alias compares equal to its target.
 */
namespace IXRARIX.BaseDesigner.Commands
{
    public enum CommandCategory
    {
        none = 0,
        Home = 1,
        Insert = 2,
        Modify = 3,
        Project = 4,
        View = 5,
        Contruct = 6,
        Controls = 7,
        Objects = 8,
        Recent = 9,
        Product = 10,
        // Other names callers use for the members above.
        OptionsControl = Controls,
        Action = Modify, Edit = Modify, DesignerEditor = Modify,
        Draw = Contruct,
        Global = Home,
        Measurement = View,
        /// <summary>
        /// Debug and Hidden both equal none, so no switch or comparison can tell them apart.
        /// </summary>
        Debug = none, Hidden = none,
        Registers = Insert
    }
}
