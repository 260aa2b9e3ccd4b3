/*
 * Device property set for radios with the radio kind and a default name, plus a Radius that starts
 * at 100 and can be changed.
 */
using IXRARIX.BaseDesigner.Drawing;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;


namespace IXRARIX.BaseDesigner.Products
{
    public class RadioProperties : DeviceProperties
    {
        public RadioProperties() 
        {
            PropertyType = Kind.Radio;
            Name = "Radio";
            Radius = 100;
        }

        public double Radius { get; set; }
    }
}
