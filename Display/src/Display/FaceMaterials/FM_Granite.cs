/*
 * Holds granite material parameters as public fields, read back through Get_ methods that return
 * each field unchanged.
 */
using Display.Entities.Data;

namespace Display.FaceMaterials
{
    /// <summary>
    /// Granite material; noiseScale and scale are kept as separate values.
    /// </summary>
    public partial class FM_Granite : FaceMaterial
    {
        public float noiseScale;
        public float scale;
        public float shininess;
        public ColorRGBA color;

        /// <summary>
        /// Each getter only reads its field, and no setter exists, so callers write the public
        /// fields directly and nothing checks their values.
        /// </summary>
        public float Get_NoiseScale()
        {
            return noiseScale;
        }

        public float Get_Scale()
        {
            return scale;
        }

        public float Get_Shininess()
        {
            return shininess;
        }

        public ColorRGBA Get_Color()
        {
            return color;
        }
    }
}
