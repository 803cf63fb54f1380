/*
 * Maps a MechanismType enum value to a pack URI for a PNG named after the enum member in the
 * plugin's MechanismTypeImage resource folder. The conversion is one-way.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Converters
{
    using ControlLib;
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converter to convert <see cref="MechanismType"/> to image path
    /// </summary>
    public class MechanismTypeToImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed MechanismType. Any other type makes the cast throw
            // InvalidCastException, and null throws NullReferenceException.
            string mechanismType = ((MechanismType)value).ToString();
            return string.Format("/RALLAVIK.HighSpeedIO.plugin;component/Resources/Images/MechanismTypeImage/{0}.png", mechanismType);
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings that try to write an image path back fail with NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
