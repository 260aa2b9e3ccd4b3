/*
 * Marble face material whose scale, shininess, base color and vein color are public fields. Each
 * Get_ method returns its field's current value, so direct writes show through.
 */
using Display.Entities.Data;

namespace Display.FaceMaterials
{
    public partial class FM_Marble : FaceMaterial
    {
        public float scale;
        public float shininess;
        public ColorRGBA color;
        public ColorRGBA veinColor;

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

        public ColorRGBA Get_VeinColor()
        {
            return veinColor;
        }
    }
}
