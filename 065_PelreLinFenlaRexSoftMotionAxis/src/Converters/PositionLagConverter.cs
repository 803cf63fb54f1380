/*
 * Returns true only when the first value is false and the second, a PositionLagType, is anything
 * but Deactivated; an unset first value, or an unset, null or empty second value, gives false, and
 * ConvertBack is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.Converters
{
    public class PositionLagConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue)
                return false;

            // null or empty -> normal
            if (values[1] == DependencyProperty.UnsetValue || string.IsNullOrEmpty(System.Convert.ToString(values[1])))
                return false;

            if (!(bool)values[0] && (PositionLagType)values[1] != PositionLagType.Deactivated)
                return true;
            
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
