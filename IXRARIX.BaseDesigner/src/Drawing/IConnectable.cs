/*
 * Lets an object expose a read-write integer connection identifier.
 */
namespace IXRARIX.BaseDesigner.Drawing
{
    public interface IConnectable
    {
        int ConnectionID { get; set; }
    }
}
