/*
 * Checks that a device parameter holds one fixed boolean value. The constructor parses the
 * expected value once and throws InvalidCastException if it cannot be read. Validate reads the
 * live value through the base GetValue, parses it with the same rules and compares the two.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Resources;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class BoolParameterValidator : ParameterValidator
    {
        private readonly bool _validValue;
        public BoolParameterValidator(int? connId, long paramId, string componentPath, string validValue) : base(connId, paramId, componentPath)
        {
            if (!TryParse(validValue, out _validValue))
                throw new InvalidCastException($"Failed to convert {validValue} to Bool.");
        }

        public override bool Validate(IDeviceObject devObj, out string errMsg)
        {
            errMsg = null;
            // A parameter that cannot be read counts as valid, and no message is set.
            if (!GetValue(devObj, out var strValue))
                return true;

            if (!TryParse(strValue, out var boolVal))
            {
                errMsg = string.Format(Resource.PARAM_VALIDATION_ERR_FAIL_TO_CONVERT, strValue, typeof(bool));
                return false;
            }

            if (boolVal != _validValue)
            {
                errMsg = string.Format(Resource.PARAM_VALIDATION_ERR_MSG_SINGLE,_validValue ? "True" : "False");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns "0" into false and "1" into true before Boolean.TryParse, which accepts only true
        /// or false in any case. So "1" and "TRUE" parse, while "2" or "yes" fail.
        /// </summary>
        private bool TryParse(string strValue, out bool bValue)
        {
            if (strValue.Equals("0"))
                strValue = "false";
            if (strValue.Equals("1"))
                strValue = "true";

            return Boolean.TryParse(strValue, out bValue);
        }
    }
}
