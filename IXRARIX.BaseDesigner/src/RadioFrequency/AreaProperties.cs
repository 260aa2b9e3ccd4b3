namespace IXRARIX.BaseDesigner.RadioFrequency
{
    /// <summary>
    /// Radio settings of an attenuation area: the loss factor (a zone factor ID) and the heights
    /// between which it applies.
    /// </summary>
    public class AreaProperties
    {
        public AreaProperties(int lossFactor, double height, double bottomHeight)
        {
            LossFactor = lossFactor;
            Height = height;
            BottomHeight = bottomHeight;
        }

        private AreaProperties() { }

        public double Height { get; set; }

        public int LossFactor { get; set; }

        public double BottomHeight { get; set; }

        public AreaProperties DeepCopy() => (AreaProperties)MemberwiseClone();
    }
}
