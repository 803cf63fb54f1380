/*
 * Checks that a device parameter's current text is one of the allowed keys. An unreadable value
 * passes. A value missing from the keys fails with a message that lists the allowed entries.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Resources;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class EnumParameterValidator : ParameterValidator
    {
        private readonly IDictionary<string, string> _validValues;

        public EnumParameterValidator(int? connId, long paramId, string componentPath, IDictionary<string, string> validValues) : base(connId, paramId, componentPath)
        {
            _validValues = validValues;
        }

        public override bool Validate(IDeviceObject devObj, out string errMsg)
        {
            errMsg = null;
            if (!GetValue(devObj, out var strValue))
                return true;

            if (!_validValues.ContainsKey(strValue))
            {
                // The message lists the dictionary's values, the display names, and not the keys
                // being matched. The plural message is used only when there is more than one
                // entry.
                var strVals = string.Join(", ", _validValues.Values);
                errMsg = _validValues.Count > 1 ? string.Format(Resource.PARAM_VALIDATION_ERR_MSG_MULTIPLE, strVals) : string.Format(Resource.PARAM_VALIDATION_ERR_MSG_SINGLE, strVals);
                return false;
            }

            return true;
        }
    }
}
