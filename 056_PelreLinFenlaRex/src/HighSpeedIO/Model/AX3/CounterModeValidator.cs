/*
 * Checks counter mode settings for counter devices and the built-in IO device through the shared
 * configurable-parameter flow. Only the counter at index 0 is validated; other counters pass
 * without checks. Messages name either the built-in IO hardware configuration or the numbered
 * counter, with display level 0 or 1 to match.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.HighSpeedIO.View.AX3;
using System.Globalization;
using System.Resources;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    [TypeGuid("{05D8145F-1D3F-4BA0-8529-FAEC637DF57B}")]
    class CounterModeValidator : ConfigurableParameterValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!Utilities.IsCounter(id) && !Utilities.IsBuiltInIo(id))
            {
                return MatchCode.Unknown;
            }

            return MatchCode.Common;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            if (Utilities.IsCounter(deviceObj.DeviceIdentification))
            {
                // Counters with any index other than 0 return true without reading their targets.
                return deviceObj.MetaObject.Index != 0 ? true : base.ValidateAfterCompile(deviceObj, result);
            }
            else if (Utilities.IsBuiltInIo(deviceObj.DeviceIdentification))
            {
                return base.ValidateAfterCompile(deviceObj, result);
            }

            return true;
        }

        protected override string GetObjectName(IDeviceObject devObj, string defaultName)
        {
            // Counter names fill the counter text with the device index, formatted in the current
            // culture.
            return Utilities.IsBuiltInIo(devObj.DeviceIdentification)
                ? Resources.BUILTIN_IO_HARDWARE_CONFIG
                : string.Format(CultureInfo.CurrentCulture, Resources.LOGIC_FUNCTION_COUNTER, devObj.MetaObject.Index);
        }

        protected override string GetFeatureName(IDeviceObject deviceObj, IValidationTarget target)
        {
            return Resources.COUNTER_MODE_HEADER;
        }

        /// <summary>
        /// Built-in IO messages go to level 0, counter messages to level 1.
        /// </summary>
        protected override long? GetDisplayLevel(IDeviceObject deviceObj, IValidationTarget target)
        {
            return Utilities.IsBuiltInIo(deviceObj.DeviceIdentification) ? (long?)0 : (long?)1;
        }
    }
}
