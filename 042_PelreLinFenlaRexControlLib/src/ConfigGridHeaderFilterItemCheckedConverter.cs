/*
 * Binding converter that turns a FilterSourceItem into its IsChecked flag.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ControlLib
{
    public class ConfigGridHeaderFilterItemCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var data = value as PelreLin.FenlaRex.ControlLib.FilterSourceItem;
            // Null or any other type shows as unchecked.
            if (data == null)
            {
                return false;
            } else
            {
                return data.IsChecked;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var data = value as PelreLin.FenlaRex.ControlLib.FilterSourceItem;
            // Binding.DoNothing leaves the bound source unchanged for anything that isn't a
            // FilterSourceItem; an item yields its IsChecked flag, as in Convert.
            if (data == null)
            {
                return Binding.DoNothing;
            }
            return data.IsChecked;
        }
    }
}
