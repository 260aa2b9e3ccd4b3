/*
 * Declares an empty class with no members or behaviour.
 */
namespace IXRARIX.Common.WindowsControls
{
    public class PropertyGrid
    {
    }
}
