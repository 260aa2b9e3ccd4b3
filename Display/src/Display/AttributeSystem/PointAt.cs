/*
 * Copies the native point attributes behind m_Instance into the caller's struct and returns that
 * same pointer.
 */
namespace Display.AttributeSystem
{
    public partial class PointAt : Attributes
    {
        unsafe internal SelmeVex.AB_Attributes.PointAt* ToDisplay(SelmeVex.AB_Attributes.PointAt* a)
        {
            *a = *(SelmeVex.AB_Attributes.PointAt*)m_Instance;
            return a;
        }
    }
}
