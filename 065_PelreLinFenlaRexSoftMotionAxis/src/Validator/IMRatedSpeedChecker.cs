/*
 * Limits the "Rated speed IM" SDO by a maximum derived from "Motor rated frequency" and "Pole
 * number IM". Execute runs the base Execute first and ignores its result. It acts only when "Motor
 * selection" is present, passed its common cases and is 0, and both source SDOs can be read;
 * otherwise it reports success. CheckTatedSpeed then compares the rated speed with that maximum.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.SoftMotionAxis.DeviceConfig;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{63518A01-6925-4181-B79E-2C783837544E}")]
    internal class IMRatedSpeedChecker : PosVelCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "IMRatedSpeed";
            }
        }

        public override bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            base.Execute(deviceObject, axisObject, sdoList, result);

            ISDOData motorSelection = _sdoList.FirstOrDefault(sdoItem => sdoItem.SDOConfig.KeyName == "Motor selection");

            // A missing motor selection, or one that failed its common cases, passes without a
            // message.
            if (motorSelection == null || !motorSelection.CommonCasePassed)
            {
                return true;
            }

            int motorSelectionSetting = Convert.ToInt16(motorSelection.ValueList[0], CultureInfo.InvariantCulture);
            int motorRateFrq, motorPolarNum;
            if (motorSelectionSetting == 0 && GetSDOValue("Motor rated frequency", out motorRateFrq) && GetSDOValue("Pole number IM", out motorPolarNum))
            {
                // Integer arithmetic truncates: frequency 5000 with pole number 4 gives 600000 /
                // 400 - 1 = 1499. A frequency of 0 gives -1, which the next branch reports as an
                // error against the axis object.
                int maxVal = 120 * motorRateFrq / (100 * motorPolarNum) - 1;
                if (maxVal <= 0)
                {
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, Resources.VELOCITY_AXIS_RATED_SPEED_MAX_VALUE_NOT_VALID, axisObject.MetaObject.ObjectGuid, 1);
                    return false;
                }

                return CheckTatedSpeed(maxVal, result);
            }

            return true;
        }

        /// <summary>
        /// Passes when the rated speed cannot be read or is at most maxVal. A larger value adds an
        /// error naming the rated speed SDO; if that lookup finds nothing, the name, index and
        /// subindex in the message are null.
        /// </summary>
        private bool CheckTatedSpeed(int maxVal, IValidationResult result)
        {
            int ratedSpeed;
            if (GetSDOValue("Rated speed IM", out ratedSpeed) && ratedSpeed > maxVal)
            {
                ISDOData ratedSpeedSdo = _sdoList.FirstOrDefault(sdoItem => sdoItem.SDOConfig.KeyName == "Rated speed IM");
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_EXCEED_MAX_VALUE, ratedSpeedSdo?.SDOName, ratedSpeedSdo?.Index, ratedSpeedSdo?.SubIndex, maxVal);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, message, _deviceObject.MetaObject.ObjectGuid, 1);
                return false;
            }

            return true;
        }
    }
}
