/*
 * Turns a tree level into a Thickness with only a left margin, so the indent grows with depth;
 * converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Converter class for levels and indent
    /// </summary>
    class LevelToIndentConverter : IValueConverter
    {
        private const double IndentSize = 19.0;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Level 2 gives a left margin of 2 × 19 = 38; the value must be a boxed int for the
            // cast to succeed.
            return new Thickness((int)value * IndentSize, 0, 0, 0);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
