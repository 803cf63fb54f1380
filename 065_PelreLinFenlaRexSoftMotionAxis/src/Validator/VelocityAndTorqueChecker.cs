/*
 * Checks that the "Velocity Mode" and "Torque Mode" SDOs fit the motor selection and, for some
 * selections, whether the axis has an encoder connected. Execute runs the base Execute and fails
 * without a message if "Motor selection" cannot be read. It then dispatches: 3 goes to
 * ValidateSynRM unless the device matches the DML_MS300_VEL_DRIVE or DML_MH300_VEL_DRIVE constant,
 * 0 goes to ValidateIM, 1 or 2 go to ValidatePM, and anything else passes. Each helper skips a
 * mode SDO that cannot be read and adds a Warning, without an editor index, for each mismatch.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System.Collections.Generic;
using System.Globalization;
using PelreLin.FenlaRex.Core.Constant;
using PelreLin.FenlaRex.SoftMotionAxis.DeviceConfig;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{4ABF82D3-3E1B-4FD9-A6B4-86BC3294893F}")]
    internal class VelocityAndTorqueChecker : PosVelCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "VelocityAndTorque";
            }
        }

        public override bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            base.Execute(deviceObject, axisObject, sdoList, result);

            int motorSelection;
            if (!GetSDOValue("Motor selection", out motorSelection))
            {
                return false;
            }

            // On a device matching either of those two constants, selection 3 fits none of the
            // branches below and passes.
            if (motorSelection == 3 && !EditorConfigData.ConfigData.CanMatchDevice(_deviceObject.DeviceIdentification, Constants.DML_MS300_VEL_DRIVE) && !EditorConfigData.ConfigData.CanMatchDevice(_deviceObject.DeviceIdentification, Constants.DML_MH300_VEL_DRIVE))
            {
                return ValidateSynRM(deviceObject, motorSelection, result);
            }
            else if (motorSelection == 0)
            {
                return ValidateIM(deviceObject, motorSelection, result);
            }
            else if (motorSelection == 2 || motorSelection == 1)
            {
                return ValidatePM(deviceObject, motorSelection, result);
            }

            return true;
        }

        /// <summary>
        /// Velocity mode must be 8 and torque mode 4, whatever the encoder state. Both modes are
        /// checked and both can warn, so isValid accumulates instead of returning early.
        /// </summary>
        private bool ValidateSynRM(IObject deviceObject, int motorSelection, IValidationResult result)
        {
            bool isValid = true;

            int velocityMode;
            if (GetSDOValue("Velocity Mode", out velocityMode))
            {
                if (velocityMode != 8)
                {
                    // The format arguments are the motor selection, the encoder flag as a bool,
                    // and the required mode, so the message shows the encoder state even where it
                    // does not affect the rule.
                    string msg = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 8);
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, msg, deviceObject.MetaObject.ObjectGuid);
                    isValid = false;
                }
            }

            // A torque SDO that cannot be read is skipped rather than failing, like the velocity
            // SDO above.
            int torqueMode;
            if (GetSDOValue("Torque Mode", out torqueMode))
            {
                if (torqueMode != 4)
                {
                    string msg = string.Format(CultureInfo.CurrentCulture, Resources.TORQUE_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 4);
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, msg, deviceObject.MetaObject.ObjectGuid);
                    isValid = false;
                }
            }

            return isValid;
        }

        private bool ValidateIM(IObject deviceObject, int motorSelection, IValidationResult result)
        {
            bool isValid = true;

            int velocityMode;
            if (GetSDOValue("Velocity Mode", out velocityMode))
            {
                isValid = ValidateIMVelocityMode(deviceObject, motorSelection, velocityMode, result);
            }

            int torqueMode;
            if (GetSDOValue("Torque Mode", out torqueMode))
            {
                // ValidateIMTorqueMode is evaluated before isValid, so the torque check and its
                // warning still happen after a failed velocity check; swapping the operands would
                // let && skip it.
                isValid = ValidateIMTorqueMode(deviceObject, motorSelection, torqueMode, result) && isValid;
            }

            return isValid;
        }

        /// <summary>
        /// With an encoder connected the required velocity mode is 3, and without one it is 0. The
        /// two conditions exclude each other, so at most one warning is added. Example: no encoder
        /// and velocity mode 3 warns with required value 0.
        /// </summary>
        private bool ValidateIMVelocityMode(IObject deviceObject, int motorSelection, int velocityMode, IValidationResult result)
        {
            if (ValidatorUtility.IsEncoderConnectedYes(axisConnector) && velocityMode != 3)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 3);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                return false;
            }

            if (!ValidatorUtility.IsEncoderConnectedYes(axisConnector) && velocityMode != 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 0);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern for torque mode: 0 with an encoder and 2 without. Example: selection 0 with
        /// an encoder connected, velocity mode 0 and torque mode 2 gives two warnings, and
        /// ValidateIM returns false.
        /// </summary>
        private bool ValidateIMTorqueMode(IObject deviceObject, int motorSelection, int torqueMode, IValidationResult result)
        {
            if (ValidatorUtility.IsEncoderConnectedYes(axisConnector) && torqueMode != 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.TORQUE_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 0);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                return false;
            }

            if (!ValidatorUtility.IsEncoderConnectedYes(axisConnector) && torqueMode != 2)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.TORQUE_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 2);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Velocity mode must be 4 with an encoder and 2 without, while torque mode must be 1
        /// either way. Every failure is reported before the method returns.
        /// </summary>
        private bool ValidatePM(IObject deviceObject, int motorSelection, IValidationResult result)
        {
            bool isValid = true;

            int velocityMode;
            if (GetSDOValue("Velocity Mode", out velocityMode))
            {
                if (ValidatorUtility.IsEncoderConnectedYes(axisConnector) && velocityMode != 4)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 4);
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                    isValid = false;
                }

                if (!ValidatorUtility.IsEncoderConnectedYes(axisConnector) && velocityMode != 2)
                {
                    string message = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 2);
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                    isValid = false;
                }
            }

            int torqueMode;
            if (GetSDOValue("Torque Mode", out torqueMode))
            {
                if (torqueMode != 1)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, Resources.TORQUE_MODE_VALUE_LIMIT, motorSelection, ValidatorUtility.IsEncoderConnectedYes(axisConnector), 1);
                    APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                    isValid = false;
                }
            }

            return isValid;
        }
    }
}
