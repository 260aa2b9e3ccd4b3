/*
 * Basic face material holding a shininess value, read back by Get_Shininess.
 */
namespace Display.FaceMaterials
{
    public partial class FM_Basic : FaceMaterial
    {
        public float shininess;

        public float Get_Shininess()
        {
            return shininess;
        }
    }
}
