/*
 * Converts a nullable bool to an icon path for WPF binding: null gives null, and true and false
 * give the pack URIs of two different icon resources. A non-bool value makes the cast throw, and
 * converting back is not supported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace PelreLin.FwPkg.Update.Converter
{
    class BoolToImageSourceConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var localValue = (bool?)value;

            if (!localValue.HasValue)
                return null;

            if (localValue.Value)
                return @"pack://application:,,,/rallavik.fwpkg.updater.plugin;component/Resources/Passed.ico";
            else
                return @"pack://application:,,,/rallavik.fwpkg.updater.plugin;component/Resources/Failed.ico";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
