// Written for this build: the missing piece of 034's partial ConditionalValueValidator: the check of one conditional
// parameter. When the conditions of the rule hold for the device, the parameter's value must lie in the rule's range
// (numbers between Min and Max) or among its enumeration values; otherwise an error (or the rule's severity) is added.
using System;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    partial class ConditionalValueValidator
    {
        private bool Validate(IDeviceObject16 device, IConditionalParameter parameter, IValidationResult result)
        {
            string[] componentPath = string.IsNullOrEmpty(parameter.ComponentPath) ? new string[0] : parameter.ComponentPath.Split('/');
            IElementValue elementValue = ConditionalValueHandler.GetConditionalValue(device, parameter.ConnectorId, parameter.ParameterId, componentPath);
            if (elementValue == null)
            {
                return true;
            }

            if (!DataElementHelper.GetValue(device, parameter.ConnectorId, parameter.ParameterId, parameter.ComponentPath, out string value)
                || IsAllowed(elementValue, value))
            {
                return true;
            }

            string name = parameter.ConfigParamSet?.GetValue(DeviceConfigDataBase.PARAM_NAME);
            if (string.IsNullOrEmpty(name))
            {
                name = parameter.ParameterId.ToString(CultureInfo.InvariantCulture);
            }
            string allowed = elementValue.IsEnumeration && elementValue.EnumerationValue != null
                ? "{" + string.Join(",", elementValue.EnumerationValue.Items.Values) + "}"
                : "[" + elementValue.Min + ", " + elementValue.Max + "]";
            uint severity = parameter.ConfigOperation?.ValidationSeverity ?? 0;
            ValidationHelper.AddMessage(result, severity == 0 ? Severity.Error : (Severity)severity,
                string.Format(CultureInfo.CurrentCulture, Resource.ERROR_MSG_INVALID_PARAM_VALUE_RANGE, name, allowed), device.MetaObject.ObjectGuid);
            return false;
        }

        /// <summary>An enumeration allows its items (by number or name); a range allows numbers from Min to Max (a missing bound is open).</summary>
        private static bool IsAllowed(IElementValue elementValue, string value)
        {
            if (elementValue.IsEnumeration && elementValue.EnumerationValue != null)
            {
                var items = elementValue.EnumerationValue.Items;
                return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number)
                    ? items.ContainsKey(number)
                    : items.Values.Any(v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
            }

            if (elementValue.IsRangeType)
            {
                if (!decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal number))
                {
                    return false;
                }
                if (decimal.TryParse(elementValue.Min, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal min) && number < min)
                {
                    return false;
                }
                if (decimal.TryParse(elementValue.Max, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal max) && number > max)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
