/*
 * Maps a bool to Visibility for bindings, true to Visible and false to Collapsed; converting back
 * always returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)//将值从绑定源传递给绑定目标
        {
            // A null or non-bool value makes the cast throw.
            return (bool)value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
