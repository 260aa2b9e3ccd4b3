namespace IXRARIX.BaseDesigner.Products
{
    /// <summary>
    /// Base of the extra data a product can carry (connectivity, luminaire, occupancy ...); a
    /// product keeps a list of them and finds one by its type.
    /// </summary>
    public class DeviceProperties
    {
        public enum Kind
        {
            Unknown,
            Luminaire,
            Connectivity,
            Occupancy,
            Relay,
            Panel,
            Radio,
            Service,
            Favorite,
            Electrical,
            ModulusLuminaire,
            RiserAttributes,
            SOO,
        }

        public string Name { get; set; }

        public Kind PropertyType { get; set; }

        public override string ToString() => Name;
    }
}
