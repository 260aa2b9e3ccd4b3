/*
 * Texture face material holding a scale, a shininess and two file names, one for color and one for
 * normals. The getters return the fields as currently set, with no checks.
 */
using System;

namespace Display.FaceMaterials
{
    public partial class FM_Texture : FaceMaterial
    {
        public float scale;
        public float shininess;
        public String fileName_Color;
        public String fileName_Normal;

        public float Get_Scale()
        {
            return scale;
        }

        public float Get_Shininess()
        {
            return shininess;
        }

        public string Get_FileName_Color()
        {
            return fileName_Color;
        }

        public string Get_FileName_Normal()
        {
            return fileName_Normal;
        }
    }
}
