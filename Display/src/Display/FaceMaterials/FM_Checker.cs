/*
 * Holds checker material parameters as public fields; each Get_ method returns its field
 * unchanged, with no validation or default added.
 */
using Display.Entities.Data;

namespace Display.FaceMaterials
{
    /// <summary>
    /// Checker material mixing two colours at the given scale.
    /// </summary>
    public partial class FM_Checker : FaceMaterial
    {
        /// <summary>
        /// Nothing limits scale or shininess here; any float, including zero or a negative value,
        /// is stored and returned as set.
        /// </summary>
        public float scale;
        public float shininess;
        public ColorRGBA color1;
        public ColorRGBA color2;

        public float Get_Scale()
        {
            return scale;
        }

        public float Get_Shininess()
        {
            return shininess;
        }

        public ColorRGBA Get_Color1()
        {
            return color1;
        }

        public ColorRGBA Get_Color2()
        {
            return color2;
        }
    }
}
