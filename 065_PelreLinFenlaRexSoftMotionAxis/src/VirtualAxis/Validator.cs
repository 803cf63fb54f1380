/*
 * Plugs virtual-axis checks into the compile validator. GetMatch claims devices whose
 * identification matches a virtual axis, and ValidateAfterCompile runs the scaling, mechanism and
 * position-limit checks from CompileValidatorBase. The overrides feed that base class the
 * virtual-axis parameter ids and the ScalingIncs value.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;
using System.Linq.Expressions;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.SoftMotionAxis.Common;

namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis
{
    [TypeGuid("{AA43611A-03AD-499F-96AC-26E8F442C9FE}")]
    public class Validator : CompileValidatorBase
    {
        #region IValidator Members

        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!AX3VirtualAxisType.Match(id))
                return MatchCode.Unknown;

            return MatchCode.Device;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Because && binds tighter than ||, a null or non-virtual device passes at once.
            // Otherwise the three checks run in order, and the first failure stops the rest.
            return deviceObj == null || !AX3VirtualAxisType.Match(deviceObj)
                || ValidateScalingIncs(deviceObj, result)
                && ValidateMechanismSettings(deviceObj, result)
                && ValidatePositionLimit(deviceObj.MetaObject.ObjectGuid, result, -1L, AX3VirtualAxisType.LIMIT_POSITIVE_ID, AX3VirtualAxisType.LIMIT_NEGATIVE_ID);
        }
        #endregion

        protected override long ParamId_ScalingUnits
        {
            get { return AX3VirtualAxisType.SCALING_UNITS_ID; }
        }

        protected override long ParamId_ScalingGearOutput1
        {
            get { return AX3VirtualAxisType.SCALING_GEAR_OUTPUT1; }
        }

        protected override long ParamId_ScalingMotorTurns2
        {
            get { return AX3VirtualAxisType.SCALING_MOTOR_TURNS2; }
        }

        protected override long ParamId_InvertDirection
        {
            get { return AX3VirtualAxisType.SCALING_INVERT_DIRECTION; }
        }

        protected override long? GetScalingIncs()
        {
            // Returns null when the parameter is missing or when its converted value does not
            // parse as an Int32, for example when it is out of Int32 range.
            IParameter parameter = _connector.HostParameterSet.GetParameter(AX3VirtualAxisType.SCALING_INCS_ID);
            if (parameter == null)
                return null;

            int scalingIncs;
            if (!int.TryParse(Utility.ConvertFromIECValue(parameter.Value), out scalingIncs))
                return null;

            return scalingIncs;
        }
    }

}
