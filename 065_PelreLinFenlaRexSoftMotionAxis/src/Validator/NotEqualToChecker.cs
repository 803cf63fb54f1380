/*
 * Rejects an SDO whose first value equals the check case's target, comparing both as 64-bit
 * integers. It is the inverse of EqualToChecker, but it gates on the value list being non-empty
 * rather than on the common cases having passed.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Constant;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{754AF453-D349-4050-8136-CD83C73DF165}")]
    internal class NotEqualToChecker : SDOCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "NotEqualTo";
            }
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result)
        {
            if(checkCase == null || !sdo.ValueList.Any())
            {
                return false;
            }

            // Any exception while parsing, such as a non-numeric or out-of-range value, returns
            // false without a message. Example: target "0" with value "0" adds the "cannot be"
            // message, while value "3" passes.
            try
            {
                long rcCaseConst = Convert.ToInt64(checkCase.TargetValue, CultureInfo.InvariantCulture);
                long valInSdoBox = Convert.ToInt64(sdo.ValueList[0], CultureInfo.InvariantCulture);
                if (valInSdoBox == rcCaseConst)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_CANNOT_BE, sdo.SDOName, sdo.Index, sdo.SubIndex, checkCase.TargetValue);
                    APEnvironment.ValidationHelper.AddMessage(result, checkCase.CaseSeverity, message, deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
