/*
 * Gives a device property set the relay kind and a fixed display name.
 */
namespace IXRARIX.BaseDesigner.Products
{
    public class RelayProperties : DeviceProperties
    {
        public RelayProperties()
        {
            this.PropertyType = Kind.Relay;
            this.Name = "Electrical Relay";
        }
    }
}
