/*
 * Turns an ErrorHandling value from a WPF binding into display text by calling the static text
 * lookup on ModbusChannelErrorHandlingItem; only one direction is supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Converters
{
    public class ErrorHandlingEnumToStringConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A bound value of any other type makes this cast throw before the lookup runs.
            return ModbusChannelErrorHandlingItem.GetErrorHandlingText((ErrorHandling)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
