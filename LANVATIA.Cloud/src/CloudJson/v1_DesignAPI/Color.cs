namespace LANVATIA.Cloud.CloudJson.v1_DesignAPI
{
    /// <summary>A colour as the design API sends it, one 0-255 value per channel.</summary>
    public class Color
    {
        public int Alpha { get; set; }
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }
}
