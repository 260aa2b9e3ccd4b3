/*
 * Holds a colour as four integer channels and converts it to the renderer's float colour record
 * through ToNative.
 */
namespace Display.Entities.Data
{
    /// <summary>A colour as 0-255 channels; R, G, B and A give the same channels as fractions 0-1.</summary>
    public struct ColorRGBA
    {
        /// <summary>
        /// Channels are not clamped: values outside 0-255 are stored as given and produce fractions
        /// outside 0-1.
        /// </summary>
        public int iR, iG, iB, iA;

        public ColorRGBA(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public ColorRGBA(int r, int g, int b, int a)
        {
            iR = r;
            iG = g;
            iB = b;
            iA = a;
        }

        /// <summary>Channels given as fractions 0-1, opaque.</summary>
        public ColorRGBA(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        /// <summary>
        /// Each fraction is multiplied by 255 and rounded with Math.Round's default, which rounds
        /// halves to even: 0.5f gives 127.5, stored as 128. 1.2f gives 306, with no clamp.
        /// </summary>
        public ColorRGBA(float r, float g, float b, float a)
            : this((int)System.Math.Round(r * 255), (int)System.Math.Round(g * 255), (int)System.Math.Round(b * 255), (int)System.Math.Round(a * 255))
        {
        }

        public float R { get { return iR / 255f; } }
        public float G { get { return iG / 255f; } }
        public float B { get { return iB / 255f; } }
        public float A { get { return iA / 255f; } }

        internal SelmeVex.AB_Attributes.Color ToNative()
        {
            // Sends fractions, so an iR of 128 arrives as about 0.502.
            return new SelmeVex.AB_Attributes.Color { r = R, g = G, b = B, a = A };
        }
    }
}
