/*
 * Builds tooltip text from two bound values by filling the resource format
 * MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP; converting back is unsupported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ModbusEditor.Converters
{
    public class MaximumValueToTooltipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply at least two values, the first for {0} and the second for
            // {1}; fewer makes the indexing throw.
            return string.Format(Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, values[0], values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
