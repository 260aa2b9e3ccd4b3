/*
 * Holds a project's layout and page length units and converts lengths among inches, feet,
 * millimeters, centimeters and meters. The instance helpers pick the layout or page unit by a flag
 * and call the static ConvertTo, which handles each pair of units with its own formula, using 12
 * inches per foot and 2.54 centimeters per inch. Extra enum names are aliases with the same
 * values, so they convert exactly like the units they equal.
 */
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Project
{
    public class Units
    {

        /// <summary>
        /// 2.54 centimeters per inch is the only non-decimal factor apart from 12 inches per foot;
        /// every metric and imperial pair goes through it.
        /// </summary>
        static double inchToCentimeter = 2.54;
        public enum Length
        {
            Inches,
            Feet,
            Millimeters,
            Centimeters,
            Meters,
            // Other names callers use for the members above.
            FEET = Feet, Imperial_unit = Feet,
            Metric_unit = Meters, meter = Meters,
            In = Inches
        }
        /// <summary>
        /// Layout lengths default to feet; PageUnits defaults to Inches, the enum's zero value.
        /// </summary>
        public Length LayoutUnits = Length.Feet; 
        public Length PageUnits;

        public bool IsImperial
        {
            // Only Feet counts as imperial; a layout in Inches reads as not imperial.
            get { return LayoutUnits == Length.Feet; }
        }

        /// <summary>
        /// Here true selects PageUnits, while in the other helpers true selects LayoutUnits.
        /// </summary>
        public double ConvertInchesTo(double length, bool print=true)
        {
            return ConvertTo(length, Length.Inches, print ? PageUnits : LayoutUnits);
        }

        public double ConvertFeetTo(double length, bool layout = true)
        {
            return ConvertTo(length, Length.Feet, layout ? LayoutUnits : PageUnits);
        }

        public double ConvertToFeet(double length, bool layout = true)
        {
            return ConvertTo(length, layout ? LayoutUnits : PageUnits, Length.Feet);
        }

        public double ConvertToInches(double length, bool layout = true)
        {
            return ConvertTo(length, layout ? LayoutUnits : PageUnits, Length.Inches);
        }

        public string UnitSymbol(bool layout = true)
        {
            // The symbol follows LayoutUnits; Feet, and any value not listed, gives "FT".
            switch (LayoutUnits)
            {
                case Length.Inches: return "\"";
                case Length.Millimeters: return "mm";
                case Length.Centimeters: return "cm";
                case Length.Meters: return "m";
                default: return "FT";
            }
        }

        /// <summary>
        /// A unit converted to itself falls to a default branch and comes back unchanged. E.g. 3
        /// feet to millimeters is 3 * 12 * 2.54 * 10 = 914.4.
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
                        default: return length;
                    }
                case Length.Inches:
                    switch (to)
                    {
                        case Length.Feet: return length / 12; 
                        case Length.Millimeters: return length * inchToCentimeter * 10;
                        case Length.Centimeters: return length * inchToCentimeter;
                        case Length.Meters: return length * inchToCentimeter / 100;
                        default: return length;
                    }
                case Length.Millimeters:
                    switch (to)
                    {
                        case Length.Inches: return length / inchToCentimeter / 10;
                        // E.g. 304.8 mm / 12 = 25.4, / 2.54 = 10, / 10 = 1 foot.
                        case Length.Feet: return length / 12 / inchToCentimeter / 10;
                        case Length.Centimeters: return length / 10;
                        case Length.Meters: return length / 1000;
                        default: return length;
                    }
                case Length.Centimeters:
                    switch (to)
                    {
                        case Length.Inches: return length / inchToCentimeter;
                        case Length.Feet: return length / 12 / inchToCentimeter;
                        case Length.Millimeters: return length *  10;
                        case Length.Meters: return length / 100;
                        default: return length;
                    }
                case Length.Meters:
                    switch (to)
                    {
                        case Length.Inches: return length * 100 / inchToCentimeter;
                        // E.g. 1 meter * 100 / 2.54 / 12 is about 3.2808 feet.
                        case Length.Feet: return length * 100 / inchToCentimeter / 12;
                        case Length.Centimeters: return length * 100;
                        case Length.Millimeters: return length * 1000;
                        default: return length;
                    }
                default: return length;
            }
        }
    }
}
