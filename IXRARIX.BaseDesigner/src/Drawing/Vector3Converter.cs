using System;
using System.ComponentModel;
using System.Globalization;

namespace IXRARIX.BaseDesigner.Drawing
{
    public class Vector3Converter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Expects "x,y,z". The text is parsed with the invariant culture, not the culture
        /// argument, so the comma only separates components.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                string[] parts = ((string)value).Split(',');
                return new Vector3(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture));
            }
            catch
            {
                // On any parse failure the property's current value is returned unchanged.
                return context.PropertyDescriptor.GetValue(context.Instance);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Vector3 v3 = (Vector3)value;

            // The culture and destinationType are ignored; output always uses the invariant culture.
            return v3.X.ToString(CultureInfo.InvariantCulture) + "," +
                    v3.Y.ToString(CultureInfo.InvariantCulture) + "," +
                    v3.Z.ToString(CultureInfo.InvariantCulture);
        }
    }
}
