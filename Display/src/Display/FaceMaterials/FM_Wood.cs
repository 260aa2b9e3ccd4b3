/*
 * Wood face material whose grain, ring, noise, scale, shininess and color settings are public
 * fields, each paired with a Get_ method that returns it. Nothing here checks or derives any
 * value: whatever a caller writes into a field is exactly what its getter returns.
 */
using Display.Entities.Data;
using Display.Math;

namespace Display.FaceMaterials
{
    public partial class FM_Wood : FaceMaterial
    {
        /// <summary>
        /// The eight float settings come first. The noise scale is a Vector3 and the two colors are
        /// ColorRGBA, so those three getters return vector and color values instead of floats.
        /// </summary>
        public float darkGrains;
        public float grainScale;
        public float grainThreshold;
        public float lightGrains;
        public float noisiness;
        public float ringFreq;
        public float scale;
        public float shininess;
        public Vector3 noiseScale;
        public ColorRGBA darkColor;
        public ColorRGBA lightColor;

        public float Get_DarkGrains()
        {
            return darkGrains;
        }

        public float Get_GrainScale()
        {
            return grainScale;
        }

        public float Get_GrainThreshold()
        {
            return grainThreshold;
        }

        public float Get_LightGrains()
        {
            return lightGrains;
        }

        public float Get_Noisiness()
        {
            return noisiness;
        }

        public float Get_RingFreq()
        {
            return ringFreq;
        }

        public float Get_Scale()
        {
            return scale;
        }

        public float Get_Shininess()
        {
            return shininess;
        }

        public Vector3 Get_NoiseScale()
        {
            return noiseScale;
        }

        public ColorRGBA Get_DarkColor()
        {
            return darkColor;
        }

        public ColorRGBA Get_LightColor()
        {
            return lightColor;
        }
    }
}
