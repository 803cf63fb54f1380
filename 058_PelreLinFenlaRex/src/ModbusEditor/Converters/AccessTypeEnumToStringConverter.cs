/*
 * Turns an FCAccessType value from a WPF binding into display text through the shared FCAccess
 * instance; conversion only works in one direction.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ModbusEditor.Converters
{
    public class AccessTypeEnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FCAccess.Instance.GetAccessTypeText((FCAccessType)value, false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any two-way binding that pushes text back through this converter hits this throw.
            throw new NotImplementedException();
        }
    }
}
