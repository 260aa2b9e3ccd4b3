/*
 * Converts lengths among inches, feet, millimetres, centimetres and metres, using the exact 2.54
 * cm per inch factor. It keeps two unit settings, layout and page. The instance helpers pick one
 * of them as the source or target and then call the static ConvertTo.
 */
using System.Linq;

namespace IXRARIX.SharedData.Data
{
	public class Units
	{
		public enum Length
		{
			Inches,
			Feet,
			Millimeters,
			Centimeters,
            Meters
        }

        /// <summary>
        /// Layout defaults to Feet; PageUnits is left at the enum default, Inches.
        /// </summary>
        public Length LayoutUnits = Length.Feet;
		public Length PageUnits;
        /// <summary>
        /// Only Feet counts as imperial, so an Inches layout reports false.
        /// </summary>
        public bool IsImperial => LayoutUnits == Length.Feet;
		/// <summary>
		/// Static and not readonly, so a change here affects every Units instance.
		/// </summary>
		static double inchToCentimeter = 2.54;
        /// <summary>
        /// Note that the flag defaults differ: here true selects PageUnits, while in ConvertFeetTo
        /// true selects LayoutUnits.
        /// </summary>
        public double ConvertInchesTo(double length, bool print = true) => ConvertTo(length, Length.Inches, print ? PageUnits : LayoutUnits);
        public double ConvertFeetTo(double length, bool layout = true) => ConvertTo(length, Length.Feet, layout ? LayoutUnits : PageUnits);
        public double ConvertToFeet(double length, bool layout = true) => ConvertTo(length, layout ? LayoutUnits : PageUnits, Length.Feet);
        public double ConvertToInches(double length, bool layout = true) => ConvertTo(length, layout ? LayoutUnits : PageUnits, Length.Inches);
        /// <summary>
        /// Feet and any unlisted value both fall through to "FT".
        /// </summary>
        public string UnitSymbol(bool layout = true)
        {
            switch (layout ? LayoutUnits : PageUnits)
            {
                case Length.Inches: return "\"";
                case Length.Millimeters: return "mm";
                case Length.Centimeters: return "cm";
                case Length.Meters: return "m";
            }
            return "FT";
        }

        /// <summary>
        /// Every supported pair is handled as one direct formula. Same-unit pairs and unmatched
        /// values return length unchanged. For example, 2 ft to mm is 2 × 12 × 2.54 × 10 = 609.6.
        /// </summary>
        public static double ConvertTo(double length, Length from, Length to)
        {
            switch (from)
            {
                case Length.Feet:
                    switch (to)
                    {
                        case Length.Inches: return length * 12;
                        case Length.Millimeters: return length * 12 * inchToCentimeter * 10;
                        case Length.Centimeters: return length * 12 * inchToCentimeter;
                        case Length.Meters: return length * 12 * inchToCentimeter / 100;
                    }
                    return length;
                case Length.Inches:
                    switch (to)
                    {
                        case Length.Feet: return length / 12;
                        case Length.Millimeters: return length * inchToCentimeter*10;
                        case Length.Centimeters: return length * inchToCentimeter;
                        case Length.Meters: return length * inchToCentimeter / 100;
                    }
                    return length;
                case Length.Millimeters:
                    switch (to)
                    {
                        // For example, 254 mm gives 254 / 2.54 / 10 = 10 inches.
                        case Length.Inches: return length / inchToCentimeter / 10;
                        case Length.Feet: return length / 12 / inchToCentimeter / 10;
                        case Length.Centimeters: return length / 10;
                        case Length.Meters: return length / 1000;
                    }
                    return length;
                case Length.Centimeters:
                    switch (to)
                    {
                        case Length.Inches: return length/ inchToCentimeter;
                        case Length.Feet: return length / 12 / inchToCentimeter;
                        case Length.Millimeters: return length * 10;
                        case Length.Meters: return length / 100;
                    }
                    return length;
                case Length.Meters:
                    switch (to)
                    {
                        case Length.Inches: return length * 100 / inchToCentimeter;
                        // For example, 1 m gives 100 / 2.54 / 12 ≈ 3.28 ft.
                        case Length.Feet: return length * 100 / inchToCentimeter / 12;
                        case Length.Centimeters: return length * 100;
                        case Length.Millimeters: return length * 1000;
                    }
                    return length;
            }
            return length;
        }
    }
}
