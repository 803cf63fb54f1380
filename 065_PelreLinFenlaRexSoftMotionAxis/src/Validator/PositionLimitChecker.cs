/*
 * Checks that the drive's min and max position-limit SDOs agree with the axis configuration on the
 * host connector. With software limits active, each SDO must hold the configured limit cast to a
 * 32-bit pattern. Otherwise it must hold a fixed value from MinInvalidValue or MaxInvalidValue,
 * which R15621PositionLimitChecker overrides. The checker leaves the one drive model handled by
 * that subclass to it, and each problem found becomes a warning on the device object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.SoftMotionAxis.APEnvironment;
using ElreViaExtension.Utility;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.SoftMotionAxis.ConfigData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{C05EC2CE-D53A-4110-8C0F-0A4BC1C78C71}")]
    class PositionLimitChecker : IDeviceChecker
    {
        /// <summary>
        /// Ids of host parameters on the axis connector: axis type, software-limit switch, and the
        /// min and max positions.
        /// </summary>
        private const long AXIS_TYPE_PARAMETER_ID = 1060;
        private const long ACTIVE_SOFTWARE_LIMITS_PARAMETER_ID = 2147483650;
        private const long MIN_POSITION_PARAMETER_ID = 2147483651;
        private const long MAX_POSITION_PARAMETER_ID = 2147483652;

        protected IList<ISDOData> _sdoList = null;
        protected IDeviceObject _deviceObject = null;

        /// <summary>
        /// Returns Unknown for the one drive model that R15621PositionLimitChecker claims, and
        /// Device for every other drive, so exactly one of the two applies to any device.
        /// </summary>
        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            if (EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_R1EC5621_DRIVE))
            {
                return MatchCode.Unknown;
            }
            return MatchCode.Device;
        }

        public string CheckPoint
        {
            get
            {
                return "PositionLimit";
            }
        }

        /// <summary>
        /// Expected SDO content when software limits are inactive. 0x80000000 is the bit pattern of
        /// int.MinValue and 0x7FFFFFFF that of int.MaxValue, so the inactive limits sit at the ends
        /// of the 32-bit range.
        /// </summary>
        protected virtual uint MinInvalidValue
        {
            get
            {
                return 0x80000000;
            }
        }

        protected virtual uint MaxInvalidValue
        {
            get
            {
                return 0x7FFFFFFF;
            }
        }

        /// <summary>
        /// Missing connector data, or a max or min position that does not parse as a double, makes
        /// the check pass silently.
        /// </summary>
        public bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            this._sdoList = sdoList;
            this._deviceObject = deviceObject;
            IConnector connector = Utility.GetConnector(axisObject, Constants.AXIS_CONNECTOR_ID);
            if (connector == null)
            {
                return true;
            }

            IParameter maxParameter = connector.HostParameterSet.GetParameter(MAX_POSITION_PARAMETER_ID);
            if (maxParameter == null || !double.TryParse(maxParameter.Value, out double maxPosValue))
            {
                return true;
            }

            if (!double.TryParse(connector.HostParameterSet.GetParameter(MIN_POSITION_PARAMETER_ID).Value, out double minPosValue))
            {
                return true;
            }
            bool isSyncSoftwareLimitActivate = IsSyncSoftwareLimitActivate(connector);
            bool bInvertDirection = bool.Parse(connector.HostParameterSet.GetParameter(Constants.SCALING_INVERT_DIRECTION).Value);
            // With inverted direction the limits swap and change sign. For example, min -100 and
            // max 500 become min -500 and max 100.
            double minSetting = bInvertDirection ? -maxPosValue : minPosValue;
            double maxSetting = bInvertDirection ? -minPosValue : maxPosValue;
            bool isPassed = ValidatePositionLimit(isSyncSoftwareLimitActivate, minSetting, "Min position limit", MinInvalidValue, result);
            // The new call comes before "&& isPassed" so the max check still runs and reports
            // after a failed min check.
            isPassed = ValidatePositionLimit(isSyncSoftwareLimitActivate, maxSetting, "Max position limit", MaxInvalidValue, result) && isPassed;

            return isPassed;
        }

        /// <summary>
        /// Software limits count only on a linear axis whose limit switch parameter is true and
        /// whose scaling ratio can be built. Any other axis type is treated as having no limits.
        /// </summary>
        private bool IsSyncSoftwareLimitActivate(IConnector axisConnector)
        {
            AxisType axisType = (AxisType)Enum.ToObject(typeof(AxisType), int.Parse(axisConnector.HostParameterSet.GetParameter(AXIS_TYPE_PARAMETER_ID).Value, CultureInfo.InvariantCulture));
            if (axisType != AxisType.LinearAxis)
            {
                return false;
            }
            bool retVal = bool.Parse(axisConnector.HostParameterSet.GetParameter(ACTIVE_SOFTWARE_LIMITS_PARAMETER_ID).Value);
            return (retVal && IsTransmissionMechanismValid(axisConnector));
        }

        /// <summary>
        /// Reads the scaling increments, motor turns, gear outputs, direction and mechanism type.
        /// The floating scaling units are preferred when present and adjusted for the mechanism
        /// type. The result is whether a numerator/denominator ratio can be created; the ratio
        /// itself is discarded.
        /// </summary>
        private bool IsTransmissionMechanismValid(IConnector axisConnector)
        {
            int nScalingIncs = int.Parse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_INCS_ID).Value, CultureInfo.InvariantCulture);
            uint nScalingMotorTurn1 = uint.Parse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_MOTOR_TURNS1).Value, CultureInfo.InvariantCulture);
            int nScalingMotorTurn2 = int.Parse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_MOTOR_TURNS2).Value, CultureInfo.InvariantCulture);
            int nScalingGearOutput1 = int.Parse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_GEAR_OUTPUT1).Value, CultureInfo.InvariantCulture);
            uint nScalingGearOutput2 = uint.Parse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_GEAR_OUTPUT2).Value, CultureInfo.InvariantCulture);
            bool bInvertDirection = bool.Parse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_INVERT_DIRECTION).Value);
            int mechanismType = int.Parse(axisConnector.HostParameterSet.GetParameter(Constants.TRANS_MECH_PARAMETER_ID).Value, CultureInfo.InvariantCulture);
            double floatingScalingUnits = axisConnector.HostParameterSet.Contains(Constants.FLOATING_SCALING_UNITS_ID) ? double.Parse(axisConnector.HostParameterSet.GetParameter(Constants.FLOATING_SCALING_UNITS_ID).Value, CultureInfo.InvariantCulture) : double.Parse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_UNITS_ID).Value, CultureInfo.InvariantCulture);
            floatingScalingUnits = ControlLib.Utility.Utility.CalculateFloatingScallingUnits((MechanismType)mechanismType, floatingScalingUnits);

            return (ControlLib.Utility.Utility.CreateRatioTechUnitsDriveByFloat((long)nScalingIncs, (long)nScalingMotorTurn1, (long)nScalingMotorTurn2,
                (long)nScalingGearOutput1, (long)nScalingGearOutput2, floatingScalingUnits, bInvertDirection, out long lNumerator, out long lDenominator));
        }

        /// <summary>
        /// A missing SDO, or one that does not hold exactly one value, fails the check without
        /// adding a message.
        /// </summary>
        private bool ValidatePositionLimit(bool isSoftwareLimitActivated, double sourceValue, string sdoName, uint invalidValue, IValidationResult result)
        {
            ISDOData sdoItem = _sdoList.FirstOrDefault(item => item.SDOConfig.KeyName == sdoName);
            if (sdoItem == null || sdoItem.ValueList.Count != 1)
            {
                return false;
            }

            // For software limit check.
            if (isSoftwareLimitActivated)
            {
                // An active limit outside the 32-bit signed range, such as 3e9, cannot be written
                // to the SDO, so a warning is raised instead of comparing.
                if (sourceValue > int.MaxValue || sourceValue < int.MinValue)
                {
                    // Software limit setting.
                    string strMsg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_WARNING_POSITION_VALUE_AUTO_SETTING, sdoItem.Index);
                    ValidationHelper.AddMessage(result, Severity.Warning, strMsg, _deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                    return false;
                }
            }

            // An active limit is truncated to int and its bits are read as uint. For example,
            // -500.7 becomes -500, which becomes 4294966796. An inactive limit uses the fixed
            // expected value.
            uint ppSDO = isSoftwareLimitActivated ? unchecked((uint)(int)sourceValue) : invalidValue;
            // An SDO value that is not an unsigned number is left alone and counts as passed.
            if (!uint.TryParse(sdoItem.ValueList[0], out uint curPPSDO))
            {
                return true;
            }

            // The mismatch warning names the SDO, its index and subindex, and the
            // axis-type-and-limits settings page where the value comes from.
            if (curPPSDO != ppSDO)
            {
                string strMsg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_MSG_SDO_NOT_MATCH,
                    sdoName, sdoItem.Index, sdoItem.SubIndex, Resources.AXIS_GENERAL_SETTING_AXIS_TYPE_AND_LIMITS);
                ValidationHelper.AddMessage(result, Severity.Warning, strMsg,
                    _deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                return false;
            }

            return true;
        }
    }
}
