/*
 * Plain settable X/Y and X/Y/Z double pairs and triples with no behavior of their own.
 */
namespace LANVATIA.Cloud.CloudJson
{
    public class DesignVector2
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class DesignVector3
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
