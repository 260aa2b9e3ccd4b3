/*
 * Keeps a shared list of recently used colors, newest first, and builds a color picker's palette
 * from it; it also names a color by matching it against the known system colors. AddRecentColor
 * moves or inserts entries in the public static list that SetRecentColors reads, so palettes built
 * later show the newer order. GetColorName does not use the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevComponents.DotNetBar;

namespace IXRARIX.Common
{
    /// <summary>
    /// Evaluates and processes colors and color functions
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// Newest first; AddRecentColor trims it back to ten entries whenever it inserts a new
        /// color.
        /// </summary>
        public static List<ColorItem> recentColors;
        /// <summary>
        /// Set relevant recent colors to the second row of the specified ColorPickerButton
        /// </summary>
        public static void SetRecentColors(ColorPickerButton btn)
        {
            // A null or empty list leaves the picker with only the fixed first row.
            if (ColorHelper.recentColors != null && ColorHelper.recentColors.Count > 0)
            {
                List<ColorItem> recents = new List<ColorItem>();
                foreach (ColorItem ci in ColorHelper.recentColors)
                {
                    // Rebuilds each color from its ARGB parts, so the palette gets plain colors,
                    // and a named color shows without its name.
                    Color clr = Color.FromArgb(ci.Color.A, ci.Color.R, ci.Color.G, ci.Color.B);
                    recents.Add(new ColorItem("", "", clr));
                }
                // Row one is a fixed set of ten colors; row two holds the recent colors in list
                // order.
                btn.CustomStandardColors = new ColorItem[][]
                {
                    new ColorItem[]
                    {
							new ColorItem("", "", Color.FromArgb(192, 0, 0)),
							new ColorItem("", "", Color.FromArgb(255, 0, 0)),
							new ColorItem("", "", Color.FromArgb(255, 192, 0)),
							new ColorItem("", "", Color.FromArgb(255, 255, 0)),
							new ColorItem("", "", Color.FromArgb(146, 208, 80)),
							new ColorItem("", "", Color.FromArgb(0, 176, 80)),
							new ColorItem("", "", Color.FromArgb(0, 176, 240)),
							new ColorItem("", "", Color.FromArgb(0, 112, 192)),
							new ColorItem("", "", Color.FromArgb(0, 32, 96)),
							new ColorItem("", "", Color.FromArgb(112, 48, 160))
                    },
                    recents.ToArray()
                };
            }
            else
            {
                btn.CustomStandardColors = new ColorItem[][]
                {
                    new ColorItem[]
                    {
							new ColorItem("", "", Color.FromArgb(192, 0, 0)),
							new ColorItem("", "", Color.FromArgb(255, 0, 0)),
							new ColorItem("", "", Color.FromArgb(255, 192, 0)),
							new ColorItem("", "", Color.FromArgb(255, 255, 0)),
							new ColorItem("", "", Color.FromArgb(146, 208, 80)),
							new ColorItem("", "", Color.FromArgb(0, 176, 80)),
							new ColorItem("", "", Color.FromArgb(0, 176, 240)),
							new ColorItem("", "", Color.FromArgb(0, 112, 192)),
							new ColorItem("", "", Color.FromArgb(0, 32, 96)),
							new ColorItem("", "", Color.FromArgb(112, 48, 160))
                    }
                };
            }
        }
        /// <summary>
        /// Adds the given color to the collective list of recently used colors
        /// </summary>
        public static void AddRecentColor(Color clr)
        {
            if (ColorHelper.recentColors == null)
            {
                ColorHelper.recentColors = new List<ColorItem>();
            }
            bool found = false;
            // Colors are compared by ToArgb, so a named color and an unnamed color with the same
            // ARGB value count as the same color.
            foreach (ColorItem ci in ColorHelper.recentColors.ToArray())      // To array so we can remove as we go
            {
                if (ci.Color.ToArgb() == clr.ToArgb())
                {
                    found = true;
                    ColorHelper.recentColors.Remove(ci);
                    // Moving an existing match to the front keeps the list free of duplicates and
                    // leaves its length unchanged.
                    ColorHelper.recentColors.Insert(0, ci);
                    break;
                }
            }
            if (!found)
            {
                Color added = Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
                ColorHelper.recentColors.Insert(0, new ColorItem("", "", added));
                // Only a new insert can grow the list, so removing index 10 drops the oldest entry
                // and keeps ten.
                if (ColorHelper.recentColors.Count > 10)
                {
                    ColorHelper.recentColors.RemoveAt(10);
                }
            }
        }

        /// <summary>
        /// Get a string description for the given Color
        /// </summary>
        public static string GetColorName(Color clr)
        {
            string rtn = "";
            foreach (object val in Enum.GetValues(typeof(KnownColor)))
            {
                Color clr2 = Color.FromKnownColor((KnownColor)val);
                if (clr.ToArgb() == clr2.ToArgb())
                {
                    // Several known colors can share one ARGB value; the shortest name wins, and
                    // on a tie the first one found is kept.
                    if (rtn == "" || rtn.Length > clr2.Name.Length)
                    {
                        rtn = clr2.Name;
                    }
                }
            }
            if (rtn == "")
            {
                // With no match the alpha value is left out, so (10, 20, 30) gives "R:10, G:20,
                // B:30".
                return string.Format("R:{0}, G:{1}, B:{2}", clr.R, clr.G, clr.B);
            }
            return rtn;
        }
    }
}
