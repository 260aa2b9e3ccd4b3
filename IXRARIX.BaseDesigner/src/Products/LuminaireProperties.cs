using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Products
{
    /// <summary>
    /// Luminaire data: light loss factor, the photometry it was chosen with, and how it sits in
    /// a parent/child (pole, head) family.
    /// </summary>
    public class LuminaireProperties : DeviceProperties
    {
        public LuminaireProperties()
        {
            PropertyType = Kind.Luminaire;
            Name = "Luminaire";
            LLF = 1;
            ParentProductID = -1;
            VisualProductGUID = "";
        }

        public double LLF { get; set; }

        public int VisualID { get; set; }

        public string PhotoFileBase64 { get; set; }

        public bool HasPole { get; set; }

        public bool IsParent { get; set; }

        /// <summary>
        /// The product this one belongs under, -1 for none.
        /// </summary>
        public int ParentProductID { get; set; }

        public string VisualProductGUID { get; set; }

        public bool IsVisualSensor { get; set; }

        public Dictionary<string, string> LuminaireEditorValues { get; set; }
    }
}
