/*
 * Owns a native face material pointer. On release it first runs Module1.FaceMaterial_Destructor
 * and then Module1.delete, so the object is torn down before its memory goes. Release is skipped
 * when ownedByDisplay is set, and m_Instance is nulled afterwards, which Material.Add reads as a
 * material to skip.
 */
using System;

namespace Display.zRoot
{
    public class FaceMaterialRoot : IDisposable
    {
        internal unsafe SelmeVex.FaceMaterials.FaceMaterial* m_Instance;
        internal bool ownedByDisplay;

        internal unsafe FaceMaterialRoot(SelmeVex.FaceMaterials.FaceMaterial* instance)
        {
            m_Instance = instance;
            ownedByDisplay = false;
        }

        ~FaceMaterialRoot()
        {
            Dispose(false);
        }

        internal unsafe SelmeVex.FaceMaterials.FaceMaterial* GetInstance()
        {
            return m_Instance;
        }

        private unsafe void ReleaseInstance()
        {
            SelmeVex.FaceMaterials.FaceMaterial* instance = m_Instance;
            if (instance != null && !ownedByDisplay)
            {
                Module1.FaceMaterial_Destructor(instance);
                Module1.delete(instance, 296UL);
                m_Instance = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            ReleaseInstance();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
