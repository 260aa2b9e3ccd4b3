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
        /// Expects "x,y,z". The text is parsed with the current thread culture, not the culture
        /// argument, so a comma decimal separator breaks the split.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                string[] parts = ((string)value).Split(',');
                return new Vector3(double.Parse(parts[0]), double.Parse(parts[1]), double.Parse(parts[2]));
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

            // The ignored culture and destinationType mean output always uses the thread culture.
            return v3.X.ToString() + "," +
                    v3.Y.ToString() + "," +
                    v3.Z.ToString();
        }
    }
}
