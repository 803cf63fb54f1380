/*
 * Two one-way WPF converters that turn a collection's emptiness into Visibility, in opposite
 * directions; ConvertBack always throws NotSupportedException.
 */
using PelreLin.FenlaRex.StartupCommand.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.FenlaRex.StartupCommand.Converters
{
    class ItemstoVisbilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {        
            // Visible only when the disk collection is empty; the value must be a
            // Collection<DiskViewModel> or the cast throws.
            return !((Collection<DiskViewModel>)value).Any() ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    class ItemstoVisbilityConverterRev : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {           
            // Visible only when the command collection holds at least one item.
            return ((Collection<CommandViewModelBase>)value).Any() ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }   
}
