/*
 * Requires the first value of an SDO to equal the check case's target value, comparing both as
 * 64-bit integers. Check builds the "should be" message up front and hands it to CheckIsEqual,
 * which subclasses can call with a message of their own.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Constant;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{16F464AF-21B4-47B9-884F-C8C9874F6379}")]
    internal class EqualToChecker : SDOCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "EqualTo";
            }
        }

        public override bool Check(IDeviceObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result)
        {
            string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_SHOULD_BE, sdo.SDOName, sdo.Index, sdo.SubIndex, checkCase.TargetValue);
            return CheckIsEqual(deviceObject, sdo, checkCase, result, message);
        }

        /// <summary>
        /// Returns false with no message when the check case is null, the common cases failed, or
        /// any exception occurs while indexing or parsing; a message is added only for a real
        /// mismatch. Example: target "5" and value "05" both parse to 5 and pass, while value "6"
        /// adds the message.
        /// </summary>
        protected bool CheckIsEqual(IObject deviceObject, ISDOData sdo, ICheckPoint checkCase, IValidationResult result, string message)
        {
            if (checkCase == null || !sdo.CommonCasePassed)
            {
                return false;
            }

            try
            {
                long rcCaseConst = Convert.ToInt64(checkCase.TargetValue, CultureInfo.InvariantCulture);
                long valInSdoBox = Convert.ToInt64(sdo.ValueList[0], CultureInfo.InvariantCulture);
                if (valInSdoBox != rcCaseConst)
                {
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
