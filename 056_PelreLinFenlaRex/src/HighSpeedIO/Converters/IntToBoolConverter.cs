namespace PelreLin.FenlaRex.HighSpeedIO.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converter to convert <see cref="int"/> to bool
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Convert integer to boolean
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetType">Property Type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Language</param>
        /// <returns>true if integer from value is equal to parameter interger</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both value and parameter are parsed from their string form, so a null or non-numeric
            // binding value or ConverterParameter throws here.
            int value1 = int.Parse(value.ToString());
            int value2 = int.Parse(parameter.ToString());

            return Equals(value1, value2);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Used for radio-button style bindings: checking the control writes the parameter back
            // as the selected number.
            return int.Parse(parameter.ToString());
        }
    }
}
