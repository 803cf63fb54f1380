/*
 * Checks that a device parameter's text equals one of a list of expected strings. The list's
 * Contains compares strings exactly and case-sensitively. An unreadable value passes. A miss fails
 * with a message listing every expected string, using the plural message only when there is more
 * than one.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Resources;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class StringParameterValidator : ParameterValidator
    {
        private readonly IList<string> _expectValues;

        public StringParameterValidator(int? connId, long paramId, string componentPath, IList<string> expectValues) : base(connId, paramId, componentPath)
        {
            _expectValues = expectValues;
        }

        public override bool Validate(IDeviceObject devObj, out string errMsg)
        {
            errMsg = null;
            if (!GetValue(devObj, out var strValue))
                return true;

            if (!_expectValues.Contains(strValue))
            {
                // Null entries left by unresolved bindings show up as empty text in the joined
                // list.
                var strVals = string.Join(", ", _expectValues);
                errMsg = _expectValues.Count > 1 ? string.Format(Resource.PARAM_VALIDATION_ERR_MSG_MULTIPLE, strVals) : string.Format(Resource.PARAM_VALIDATION_ERR_MSG_SINGLE, strVals);
                return false;
            }

            return true;
        }
    }
}
