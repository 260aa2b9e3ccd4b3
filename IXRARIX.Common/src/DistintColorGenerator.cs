using System;
using System.Drawing;

namespace IXRARIX.Common
{
    /// <summary>
    /// Hands out colours that are easy to tell apart, always in the same order: first a fixed set
    /// of standard colours, then hues stepped by the golden angle. The start index lets a reloaded
    /// owner continue after the colours it has already given out.
    /// </summary>
    public class DistintColorGenerator
    {
        private static readonly Color[] standardColors =
        {
            Color.FromArgb(230, 25, 75), Color.FromArgb(60, 180, 75), Color.FromArgb(0, 130, 200),
            Color.FromArgb(245, 130, 48), Color.FromArgb(145, 30, 180), Color.FromArgb(70, 240, 240),
            Color.FromArgb(240, 50, 230), Color.FromArgb(210, 245, 60), Color.FromArgb(250, 190, 212),
            Color.FromArgb(0, 128, 128), Color.FromArgb(220, 190, 255), Color.FromArgb(170, 110, 40),
            Color.FromArgb(255, 225, 25), Color.FromArgb(128, 0, 0), Color.FromArgb(170, 255, 195),
            Color.FromArgb(128, 128, 0), Color.FromArgb(255, 215, 180), Color.FromArgb(0, 0, 128),
        };

        private int next;

        public DistintColorGenerator(int start = 0)
        {
            next = Math.Max(0, start);
        }

        /// <summary>
        /// The next colour of the sequence.
        /// </summary>
        public Color GetStandardDistictColor()
        {
            int i = next++;
            if (i < standardColors.Length)
                return standardColors[i];

            int k = i - standardColors.Length;
            double hue = (k * 137.508) % 360;
            double saturation = 0.65 + 0.3 * ((k / 3) % 2);
            double value = 0.95 - 0.25 * ((k / 2) % 2);
            return FromHsv(hue, saturation, value);
        }

        /// <summary>
        /// Starts the sequence again from its first colour.
        /// </summary>
        public void Reset()
        {
            next = 0;
        }

        private static Color FromHsv(double hue, double saturation, double value)
        {
            double c = value * saturation;
            double x = c * (1 - Math.Abs((hue / 60) % 2 - 1));
            double m = value - c;
            double r = 0, g = 0, b = 0;
            switch ((int)(hue / 60) % 6)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }
    }
}
