using System.Collections.Generic;
using Display.FaceMaterials;

namespace Display
{
    /// <summary>
    /// Reads display files (the XML that RenderWindow.SaveEntities writes).
    /// </summary>
    public class DisplayFile
    {
        /// <summary>The face materials the file holds; none when it has no Materials element.</summary>
        public static List<FaceMaterial> GetFaceMaterialFromFile(string fileName)
        {
            List<FaceMaterial> list = new List<FaceMaterial>();
            foreach (SelmeVex.FaceMaterials.MaterialData d in Module1.ReadMaterials(fileName))
            {
                FaceMaterial fm = FaceMaterial.FromData(d);
                if (fm != null) list.Add(fm);
            }
            return list;
        }
    }
}
