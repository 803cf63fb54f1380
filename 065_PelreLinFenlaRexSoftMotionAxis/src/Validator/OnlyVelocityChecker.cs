/*
 * Restricts the "Velocity Mode" SDO according to "Motor selection": selection 0 requires velocity
 * mode 0, selection 1 or 2 requires velocity mode 2, and any other selection passes. Execute runs
 * the base Execute first and fails without a message if either SDO cannot be read. Each violation
 * adds a Warning through the AddMessage overload that takes no editor index. The format arguments
 * are the motor selection and the required mode.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System.Collections.Generic;
using System.Globalization;
using PelreLin.FenlaRex.Core.Constant;
using PelreLin.FenlaRex.SoftMotionAxis.DeviceConfig;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{8160AFC8-E7EF-4833-91BB-5AC514B31637}")]
    internal class OnlyVelocityChecker : PosVelCheckerBase
    {
        public override string CheckPoint
        {
            get
            {
                return "OnlyVelocity";
            }
        }

        public override bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            base.Execute(deviceObject, axisObject, sdoList, result);

            int motorSelection;
            int velocityMode;
            if (!GetSDOValue("Motor selection", out motorSelection) || !GetSDOValue("Velocity Mode", out velocityMode))
            {
                return false;
            }

            if (motorSelection == 0)
            {
                return ValidateIMVelocityMode(deviceObject, motorSelection, velocityMode, result);
            }
            else if (motorSelection == 2 || motorSelection == 1)
            {
                return ValidatePMVelocityMode(deviceObject, motorSelection, velocityMode, result);
            }

            // Selections such as 3 fall through and pass.
            return true;
        }

        /// <summary>
        /// Unlike VelocityAndTorqueChecker, neither helper here looks at whether an encoder is
        /// connected.
        /// </summary>
        private bool ValidateIMVelocityMode(IObject deviceObject, int motorSelection, int velocityMode, IValidationResult result)
        {
            if (velocityMode != 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.MX300_VELOCITY_MODE_VALUE_LIMIT, motorSelection, 0);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                return false;
            }

            return true;
        }

        private bool ValidatePMVelocityMode(IObject deviceObject, int motorSelection, int velocityMode, IValidationResult result)
        {
            if (velocityMode != 2)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.MX300_VELOCITY_MODE_VALUE_LIMIT, motorSelection, 2);
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, deviceObject.MetaObject.ObjectGuid);
                return false;
            }

            return true;
        }
    }
}
