/*
 * Checks that the homing acceleration and the two search speeds set in user units on the axis
 * connector match the drive's homing SDOs. Each user value is converted to pulse units per second
 * with the axis scaling parameters before being compared. A setting that is not filled in, or one
 * that does not match, adds a warning on the device object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.SoftMotionAxis.APEnvironment;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{B6F78BB2-F198-4091-B849-5C8FE076DAEC}")]
    class UserUnitsHomingChecker : IDeviceChecker
    {
        protected IList<ISDOData> _sdoList = null;
        protected IDeviceObject _deviceObject = null;
        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Device;
        }

        public string CheckPoint
        {
            get
            {
                return "UserUnitsHomingSettings";
            }
        }

        /// <summary>
        /// Each new result is combined as "check &amp;&amp; isPassed" so all three settings are
        /// checked and reported, even after one fails.
        /// </summary>
        public bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            this._sdoList = sdoList;
            this._deviceObject = deviceObject;
            bool isPassed = ValidateHomingSetting(axisObject, "Homing acceleration", Constants.CUSTOM_ACCELERATION_ID, Resources.AXIS_HOMING_SETTING_ACCELERATION, result);
            isPassed = ValidateHomingSetting(axisObject, "Speed during search for switch", Constants.CUSTOM_SWITCH_SPEED_ID, Resources.AXIS_HOMING_SETTING_SPEED_SWITCH, result) && isPassed;
            isPassed = ValidateHomingSetting(axisObject, "Speed during search for zero", Constants.CUSTOM_ZPHASE_SPEED_ID, Resources.AXIS_HOMING_SETTING_SPEED_Z, result) && isPassed;
            return isPassed;
        }

        /// <summary>
        /// The connector is fetched again for each setting. A missing connector or a missing or
        /// multi-valued SDO lets this setting pass with no message.
        /// </summary>
        private bool ValidateHomingSetting(IDeviceObject axisObject, string sdoName, long paramId, string paramName, IValidationResult result)
        {
            IConnector connector = Utility.GetConnector(axisObject, Constants.AXIS_CONNECTOR_ID);
            if (connector == null)
            {
                return true;
            }
            ISDOData sdoItem = _sdoList.FirstOrDefault(item => item.SDOConfig.KeyName == sdoName);
            if (sdoItem == null || sdoItem.ValueList.Count != 1)
            {
                return true;
            }

            string paramValue = ParameterUtility.GetStringValue(connector, paramId);
            // An empty user value means the custom homing setting was never entered, and this is
            // reported as a warning.
            if (string.IsNullOrEmpty(paramValue))
            {
                string strMsg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_CUSTOM_SETTING_NOT_SET, paramName);
                ValidationHelper.AddMessage(result, Severity.Warning, strMsg, _deviceObject.MetaObject.ObjectGuid);
                return false;
            }

            // An SDO value that is not an unsigned number skips the comparison and passes.
            if (uint.TryParse(sdoItem.ValueList[0], out uint curVel))
            {
                if (CalculateHomingSettingParameter(connector, paramValue) != curVel)
                {
                    string strMsg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_USER_UNITS_HOMING_NOT_SAME, sdoName, sdoItem.Index, sdoItem.SubIndex, paramName);
                    ValidationHelper.AddMessage(result, Severity.Warning, strMsg, _deviceObject.MetaObject.ObjectGuid);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Passes the user value to Utility.ConvertToPUUPerSecond with the scaling increments, the
        /// scaling units (floating form preferred when present), gear output 1 and motor turns 2.
        /// </summary>
        private static uint CalculateHomingSettingParameter(IConnector axisConnector, string strParameter)
        {
            string strScalingIncs = ParameterUtility.GetStringValue(axisConnector, Constants.SCALING_INCS_ID);
            string strScalingUint = ParameterUtility.ContainsParameter(axisConnector, Constants.FLOATING_SCALING_UNITS_ID) ? ParameterUtility.GetStringValue(axisConnector, Constants.FLOATING_SCALING_UNITS_ID) : ParameterUtility.GetStringValue(axisConnector, Constants.SCALING_UNITS_ID);
            string strScalingGearOutput1 = ParameterUtility.GetStringValue(axisConnector, Constants.SCALING_GEAR_OUTPUT1);
            string strScalingMotorTurns2 = ParameterUtility.GetStringValue(axisConnector, Constants.SCALING_MOTOR_TURNS2);

            uint nResult = 0;
            try
            {
                nResult = Utility.ConvertToPUUPerSecond(strParameter, strScalingIncs, strScalingUint,
                    strScalingGearOutput1, strScalingMotorTurns2);
            }
            catch (System.OverflowException)
            {
                // On overflow the result is 0, so the check then passes only if the SDO also holds
                // 0.
                return 0;
            }
            return nResult;
        }
    }
}
