/*
 * Device property set for panels; the constructor only sets the panel kind and a default name.
 */
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using Hatch = IXRARIX.BaseDesigner.Drawing.Hatch;

namespace IXRARIX.BaseDesigner.Products
{
    public class PanelProperties : DeviceProperties
    {
        public PanelProperties() 
        {
            PropertyType = Kind.Panel;
            Name = "Panel";
        }


    }
}
