// Stand-in of the host (IDE core) type PlotLibTypeConverter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.ComponentModel;
using System.Globalization;

namespace PELTELOR.ElreVia._PlotLib
{
    /// <summary>Converts the plot's values (numbers) to double and to label text.</summary>
    public class PlotLibTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(double) || destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(double))
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (destinationType == typeof(string))
                return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("G4", culture ?? CultureInfo.CurrentCulture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
