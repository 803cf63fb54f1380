/*
 * Provides WPF binding converters that choose what to show from a remote device type.
 * IsShowRegister counts every type except StandardModbusAddress as one that shows register types,
 * and the two visibility converters use it in opposite senses, so two elements bound to the same
 * DeviceType show exactly one of them; both collapse when the value is not a DeviceType.
 * OffsetConverter formats an offset, adding the register type description only for non-standard
 * devices. All three work one way, as each ConvertBack throws.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    #region Converter
    static class DeviceTypeConverter
    {
        public static bool IsShowRegister(RemoteDeviceType deviceType)
        {
            return deviceType != RemoteDeviceType.StandardModbusAddress;
        }
    }

    /// <summary>
    /// Visible only for a StandardModbusAddress device; any other device type gives Collapsed.
    /// </summary>
    public class StandardDeviceTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType,
           object parameter, System.Globalization.CultureInfo culture)
        {
            DeviceType devicetype = value as DeviceType;
            if (devicetype == null) return Visibility.Collapsed;
            if (DeviceTypeConverter.IsShowRegister(devicetype.GetDeviceTypeEnum()))
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        object IValueConverter.ConvertBack(object value, System.Type targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Inverse of the standard converter: visible for every device type except
    /// StandardModbusAddress.
    /// </summary>
    public class OtherDeviceTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            DeviceType devicetype = value as DeviceType;
            if(devicetype == null) return Visibility.Collapsed;
            if (DeviceTypeConverter.IsShowRegister(devicetype.GetDeviceTypeEnum()))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        object IValueConverter.ConvertBack(object value, System.Type targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }


    public class OffsetConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects four bound values in order: a bool gate, the uint offset, the RegisterType and a
        /// DeviceType; the first three are unboxed directly, so a differently typed box throws
        /// InvalidCastException.
        /// </summary>
        public object Convert(object[] value, System.Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            string maskOffset = string.Empty;
            // When the gate is false the result is an empty string.
            if ((bool)value[0])
            {
                uint offset = (uint)value[1];
                RegisterType registerType = (RegisterType)value[2];
                if ((value[3] as DeviceType).GetDeviceTypeEnum() == RemoteDeviceType.StandardModbusAddress || registerType == RegisterType.None)
                {
                    // Offset 31 gives 0x1F; a standard device or RegisterType.None leaves out the
                    // register prefix.
                    maskOffset = $"0x{ offset  :X}";
                }
                else
                {
                    // Otherwise the register type's description comes first, then a space and the
                    // hex offset.
                    maskOffset = $"{Common.Utility.GetEnumDescription(registerType)} 0x{ offset :X}";
                }
            }
            return maskOffset;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
    #endregion
}
