/*
 * Abstract base of the face materials, adding a public application name with its getter.
 */
using SelmeVex.FaceMaterials;
using Display.zRoot;

namespace Display.FaceMaterials
{
    public abstract partial class FaceMaterial : FaceMaterialRoot
    {
        public string  appName;

        public string Get_AppName()
        {
            return appName;
        }
    }
}
