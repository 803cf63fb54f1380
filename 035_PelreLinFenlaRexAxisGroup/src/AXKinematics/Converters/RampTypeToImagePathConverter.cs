using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Data;

using PelreLin.FenlaRex.AxisGroup.Resources;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.Converters
{
    /// <summary>
    /// Convert RampType to image path string.
    /// </summary>
    public class RampTypeToImagePathConverter : IValueConverter
    {
        /// <summary>
        /// Convert RampType to image path string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a RampType, or the cast throws. Its enum name becomes the file
            // name, so a member named X maps to ".../RampType/X.png".
            var stRampType = ((RampType)value).ToString();
            return $"/RALLAVIK.AxisGroup.plugin;component/Resources/Image/RampType/{stRampType}.png";
        }

        /// <summary>
        /// ConvertBack.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way binding only.
            throw new NotSupportedException();
        }
    }
}
