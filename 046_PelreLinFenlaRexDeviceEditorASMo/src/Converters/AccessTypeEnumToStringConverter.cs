namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

    /// <summary>
    /// This is the Access type enum to Stirng type convertor
    /// </summary>
    public class AccessTypeEnumToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert method which convert the access type [IP/MS]
        /// </summary>
        /// <param name="value">FCAccessType enum.</param>
        /// <param name="targetType">Target Type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">CultureInfo.</param>
        /// <returns>Access type</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects value to be an FCAccessType; any other type throws an invalid cast. The
            // false argument is passed unchanged to GetAccessTypeText.
            return APEnvironment.TryCreateModbusExchangeService(TypeGuidConstants.GUID_MODBUS_EXCHANGE_SERVICE_GUID).FCAccessInstance.GetAccessTypeText(
                    (FCAccessType)value, false);
        }

        /// <summary>
        /// Convert back method is not implemented for this class.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Expected return type.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display-only converter; bindings that use it must be one-way.
            throw new NotImplementedException();
        }
    }
}
