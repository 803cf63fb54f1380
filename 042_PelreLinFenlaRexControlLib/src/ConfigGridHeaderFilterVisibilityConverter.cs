/*
 * One-way converter from a ColumnHeader to the Visibility of its filter control: Visible when
 * CanFilter is true, Collapsed otherwise, so a hidden filter takes no layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ControlLib
{
    public class ConfigGridHeaderFilterVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var data = value as PelreLin.FenlaRex.ControlLib.ColumnHeader;
            // Null or a non-ColumnHeader value also collapses.
            if (data == null)
            {
                return Visibility.Collapsed;
            } else
            {
                if(data.CanFilter)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Nothing flows back to the source.
            return Binding.DoNothing;
        }
    }
}
