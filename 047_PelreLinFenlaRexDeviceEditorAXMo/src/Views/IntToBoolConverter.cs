/*
 * Maps an integer binding value to a checked state by comparing it with the converter parameter,
 * and maps a checked state back to that parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views;

public class IntToBoolConverter : IValueConverter
{
    /// <summary>
    /// Both value and parameter are parsed as integers. Value 2 with parameter "2" gives true,
    /// value 3 gives false, and a null in either gives false.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if(value == null || parameter == null)
        {
            return false;
        }
        var v = int.Parse(value.ToString(), CultureInfo.CurrentCulture);
        var p = int.Parse(parameter.ToString(), CultureInfo.CurrentCulture);
        return Equals(v, p);
    }

    /// <summary>
    /// An unchecked state returns Binding.DoNothing so the source keeps its value; with no
    /// parameter the result is null.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool isChecked && !isChecked)
        {
            return Binding.DoNothing;
        }
        if (parameter != null)
        {
            // Returns the parameter when the control was checked.
            return int.Parse(parameter.ToString(), CultureInfo.CurrentCulture);
        }
        return null;
    }
}
