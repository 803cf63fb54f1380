/*
 * Raises a warning when an axis whose encoder is set as connected still has its encoder SDOs at
 * their default values. PosVelCheckerBase.Execute runs first to store the SDO list and fetch the
 * axis connector, and then three SDO values are compared by key name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.SoftMotionAxis.APEnvironment;
using PelreLin.FenlaRex.Core.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{82777D57-B3E7-4D9C-B77B-6E6199DB96EE}")]
    class EncoderDefaultValueChecker : PosVelCheckerBase
    {
        private const int ENCODER_TYPE_SELECTION_DEFAULT_VALUE = 0;
        private const int ENCODER_INPUT_TYPE_SETTING_DEFAULT_VALUE = 0;
        private const int ENCODER_PPR_DEFAULT_VALUE = 1;

        public override string CheckPoint
        {
            get
            {
                return "EncoderDefaultValue";
            }
        }

        public override bool Execute(IDeviceObject deviceObject, IDeviceObject axisObject, IList<ISDOData> sdoList, IValidationResult result)
        {
            base.Execute(deviceObject, axisObject, sdoList, result);
            bool passed = true;
            // The checks short-circuit, connector first. Each default comparison is false if its
            // SDO is missing, failed its common case or is not an integer, so the warning appears
            // only when every value can be read and equals its default.
            if (ValidatorUtility.IsEncoderConnectedYes(axisConnector) && ValidateDefaultValue("Encoder type selection", ENCODER_TYPE_SELECTION_DEFAULT_VALUE) &&
                ValidateDefaultValue("Encoder pulses per revolution", ENCODER_PPR_DEFAULT_VALUE) &&
                ValidateDefaultValue("Encoder input type setting", ENCODER_INPUT_TYPE_SETTING_DEFAULT_VALUE))
            {
                ValidationHelper.AddMessage(result, Severity.Warning, Resources.VALIDATOR_WARNING_MSG_ENCODER_SETTING_DEFAULT_VALUE, axisObject.MetaObject.ObjectGuid, 1);
                // Raising the warning also makes Execute return false, which marks this check as
                // not passed.
                passed = false;
            }
            return passed;
        }
    }
}
