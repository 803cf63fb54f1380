using System;
using System.Windows.Controls;
using System.Windows.Data;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
#if DUPLICATE_TYPE_LEFT_OUT // another version of CompatibilitySetting (CompatibilitySetting.cs, the one the part uses, is built)
	/// <summary>
	/// Bit flags, so both BASE_ON_ values can be set together (value 3); DISABLE is the no-bits
	/// case.
	/// </summary>
	[ Flags ]
	public enum CompatibilitySetting {
		DISABLE = 0,
		BASE_ON_CONFIG = 1,
		BASE_ON_MINIMUM_SUPPORT_VERSION = 2,
	}
#endif

	/// <summary>
	/// Binds one flag of a CompatibilitySetting to a check box: the converter parameter names the
	/// flag.
	/// </summary>
	public class CompatibilitySettingEnum2Bool : IValueConverter
	{
        private CompatibilitySetting _preValue;
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!value.GetType().IsEnum || parameter.GetType().IsEnum == false)
			{
				return false;
			}
            CompatibilitySetting src = (CompatibilitySetting)value;
            // Remembered so ConvertBack can set or clear one flag without losing the others, for
            // example 3 with flag 1 cleared gives 2.
            _preValue = src;
            CompatibilitySetting check = (CompatibilitySetting)parameter;
            return (src & check) != 0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (targetType != typeof(CompatibilitySetting))
			{
				throw new NotSupportedException();
			}

            if (!(value is bool isSelect) || parameter.GetType().IsEnum == false) {
                // Non-bool input or a non-enum parameter leaves the last seen value unchanged.
                return _preValue;
            }
			
            CompatibilitySetting checkValue = (CompatibilitySetting)parameter;
			CompatibilitySetting result = _preValue;
			return isSelect
				? result | checkValue
				: result & ~checkValue;
		}
	}
}
