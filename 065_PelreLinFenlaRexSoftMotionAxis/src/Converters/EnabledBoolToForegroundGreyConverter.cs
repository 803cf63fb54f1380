using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PelreLin.FenlaRex.SoftMotionAxis.Converters
{
    /// <summary>
    /// EnabledBoolToForegroundGreyConverter
    /// </summary>
    public class EnabledBoolToForegroundGreyConverter : IValueConverter
    {
        /// <summary>
        /// When the value is false, set the foreground to Grey
        /// When the value is true, set the foreground to black
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // While the binding is unresolved the text stays black, as if enabled.
            if (value == DependencyProperty.UnsetValue)
                return Brushes.Black;

            // A non-bool value throws here, so the binding must supply a bool.
            return (bool)value ? Brushes.Black : Brushes.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
