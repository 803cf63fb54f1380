/*
 * Raises a warning when the drive's motor SDOs are all still at their default values. The "Motor
 * selection" SDO decides whether the induction-motor (IM) or permanent-magnet (PM) rated-value
 * keys are read. Those keys, plus frequency and voltage, are compared through ValidateDefaultValue
 * from PosVelCheckerBase. That base method reads the SDO list stored by base.Execute, so
 * base.Execute must run before any comparison.
 */
using PELTELOR.ElreVia.Core.Components;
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
    [TypeGuid("{C56E7B0C-DBC9-495A-AD1E-0898738F29D4}")]
    class MotorDefaultValueChecker : PosVelCheckerBase
    {
        private const int MAX_OPERATION_FREQUENCY_DEFAULT_VALUE = 6000;
        private const int RATED_FREQUENCY_DEFAULT_VALUE = 6000;
        private const int RATED_VOLTAGE_DEFAULT_VALUE = 2000;
        private const int RATED_CURRENT_DEFAULT_VALUE = 450;
        private const int RATED_POWER_DEFAULT_VALUE = 75;
        private const int IM_POLE_NUMBER_DEFAULT_VALUE = 4;
        private const int IM_RATED_SPEED_DEFAULT_VALUE = 1705;
        private const int PM_POLE_NUMBER_DEFAULT_VALUE = 10;
        private const int PM_RATED_SPEED_DEFAULT_VALUE = 2000;

        public override string CheckPoint
        {
            get
            {
                return "MotorDefaultValue";
            }
        }

        public override bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            base.Execute(deviceObject, axisObject, sdoList, result);
            bool passed = true;
            // If there is no motor selection, or it failed its common case, the check passes
            // without comparing anything.
            ISDOData sdoItem = this._sdoList.FirstOrDefault(sdoData => sdoData.SDOConfig.KeyName == "Motor selection");
            if (sdoItem == null || !sdoItem.CommonCasePassed)
            {
                return true;
            }
            // For example, a first value of "0" selects the IM keys, and any other number such as
            // "1" selects the PM keys.
            int motorSeletion = Convert.ToInt16(sdoItem.ValueList[0], CultureInfo.InvariantCulture);
            // The warning needs both groups to be at their defaults; a single changed value, or a
            // single unreadable one, skips it.
            if (IsRatedValueDefault(motorSeletion) && ValidateFrequencyAndVoltage())
            {
                string msg = Resources.VALIDATOR_WARNING_MSG_MOTOR_SETTING_DEFAULT_VALUE;
                ValidationHelper.AddMessage(result, Severity.Warning, msg, _deviceObject.MetaObject.ObjectGuid, Constants.COE_EDITOR_INDEX);
                passed = false;
            }
            return passed;
        }

        /// <summary>
        /// Current and power use the same defaults for both motor kinds. Only rated speed (IM 1705,
        /// PM 2000) and pole number (IM 4, PM 10) differ.
        /// </summary>
        private bool IsRatedValueDefault(int moterSelection)
        {
            if (moterSelection == 0)
            {
                return ValidateDefaultValue("Rated current IM", RATED_CURRENT_DEFAULT_VALUE) && ValidateDefaultValue("Rated power IM", RATED_POWER_DEFAULT_VALUE) && ValidateDefaultValue("Rated speed IM", IM_RATED_SPEED_DEFAULT_VALUE) && ValidateDefaultValue("Pole number IM", IM_POLE_NUMBER_DEFAULT_VALUE);
            }
            else
            {
                return ValidateDefaultValue("Rated current PM", RATED_CURRENT_DEFAULT_VALUE) && ValidateDefaultValue("Rated power PM", RATED_POWER_DEFAULT_VALUE) && ValidateDefaultValue("Rated speed PM", PM_RATED_SPEED_DEFAULT_VALUE) && ValidateDefaultValue("Pole number PM", PM_POLE_NUMBER_DEFAULT_VALUE);
            }
        }

        /// <summary>
        /// These three keys are shared by both motor kinds and are read whatever the motor
        /// selection is.
        /// </summary>
        private bool ValidateFrequencyAndVoltage()
        {
            return ValidateDefaultValue("Maximum operation frequency", MAX_OPERATION_FREQUENCY_DEFAULT_VALUE) &&
                ValidateDefaultValue("Motor rated frequency", RATED_FREQUENCY_DEFAULT_VALUE) &&
                ValidateDefaultValue("Rated voltage", RATED_VOLTAGE_DEFAULT_VALUE);
        }
    }
}
