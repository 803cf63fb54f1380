namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using PelreLin.FenlaRex.ControlLib.Utility;
    using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

    /// <summary>
    /// Modbus exchange item offset converter.
    /// </summary>
    public class OffsetConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts source values to a value for the binding target.
        /// </summary>
        /// <param name="values">The array of values that the source bindings in the System.Windows.Data.MultiBinding produce.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string offset = string.Empty;
            if (values == null)
            {
                return offset;
            }

            // Expected binding order is address mode, raw offset as a uint, then register type;
            // any other order or type throws an invalid cast.
            string addressMode = values[0].ToString();
            uint rawOffset = (uint)values[1];
            RegisterType registerType = (RegisterType)values[2];
            // Standard addressing or a Default register type shows only the hex offset, for
            // example 255 becomes "0x FF" without the space, that is "0xFF".
            if (addressMode.Equals("Standard Modbus Address", StringComparison.InvariantCultureIgnoreCase) || registerType == RegisterType.None)
            {
                offset = string.Format(CultureInfo.CurrentUICulture, "0x{0:X}", rawOffset);
            }
            else
            {
                // Otherwise the register type description goes before the offset, for example a
                // description "HR" with offset 16 gives "HR 0x10".
                offset = string.Format(CultureInfo.CurrentUICulture, "{0} 0x{1:X}", EnumHelper.GetEnumDescription(registerType), rawOffset);
            }

            return offset;
        }

        /// <summary>
        /// Converts a value that is produced by the binding target back to the binding source.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetTypes">The types to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Not implemented object.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Display-only converter; offsets are never parsed back from text.
            throw new NotImplementedException();
        }
    }
}
