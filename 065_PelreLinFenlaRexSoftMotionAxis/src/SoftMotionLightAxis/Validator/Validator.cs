/*
 * Shared compile-time validator for soft-motion axes. After a drive compiles, it walks each child
 * that resolves to a device object. On each one it runs position-limit, scaling, mechanism and
 * drive-specific checks, collecting messages in the given result. Subclasses choose which drives
 * they apply to through GetMatch and add extra checks through ValidateSpecificSettings. The drive
 * and the current axis are kept in fields so those overrides can reach them.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Validator
{
    using System;
    using System.Globalization;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.SoftMotionAxis.Common;

    [TypeGuid("{BCB1F780-3272-42CB-9603-9680BF817504}")]
    public class Validator : CompileValidatorBase
    {
        #region *** protected members*****************************************
        protected IDeviceIdentification _id;
        protected long generalTabPagePos;
        #endregion

        #region *** protected device members**********************************
        protected IDeviceObject _axisObject;
        protected IDeviceObject _driveDevice;
        #endregion

        #region *** public methods ******************************************
        /// <summary>
        /// Never claims a device itself. Only subclasses that override this report a match.
        /// </summary>
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Unknown;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            bool isSuccess = true;
            if (deviceObj == null)
            {
                // A null device counts as passing, and no messages are added.
                return isSuccess;
            }

            _driveDevice = deviceObj;

            foreach (IPSNode n in APEnvironment.PSHelper.GetChildren(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid))
            {
                IDeviceObject axis = Utility.GetDeviceObject(n.ProjectHandle, n.ObjectGuid, false);
                if (axis == null)
                {
                    continue;
                }
                // Overwritten for each axis, so after the loop it holds the last child found.
                _axisObject = axis;
                // The position-limit check is combined with failures from earlier axes.
                isSuccess = ValidatePositionLimit(axis.MetaObject.ObjectGuid, result, generalTabPagePos, 2147483652L, 2147483651L) && isSuccess;
                // Each check is called before being combined with isSuccess, so every check still
                // runs after a failure. Writing isSuccess && first would short-circuit and drop
                // the later messages.
                isSuccess = ValidateScalingIncs(axis, result) && isSuccess;
                // Check axis mechanism settings
                isSuccess = ValidateMechanismSettings(axis, result) && isSuccess;

                isSuccess = ValidateSpecificSettings(deviceObj, axis, result) && isSuccess;
            }
            return isSuccess;
        }

        protected virtual bool ValidateSpecificSettings(IDeviceObject driveDevice, IDeviceObject axisDevice, IValidationResult result)
        {
            return true;
        }

        protected override bool ValidateScalingIncs(IDeviceObject deviceObj, IValidationResult result)
        {
            bool isSuccess;

            IConnector axisConnector = Utility.GetConnector(deviceObj, Constants.AXIS_CONNECTOR_ID);
            if (axisConnector == null)
            {
                // A device without the axis connector is skipped and counted as valid.
                return true;
            }

            int sclInsVal;
            // Text that does not parse as an int, or a value of zero, is an error. For example,
            // "abc" or "0" adds an error message and fails, while "1000" goes on to the base
            // check.
            if (!Int32.TryParse(axisConnector.HostParameterSet.GetParameter(Constants.SCALING_INCS_ID).Value, out sclInsVal) || 0 == sclInsVal)
            {
                string msg = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_ERROR_MSG_SCALING_INCS_MUST_BE_POSITIVE);
                if (deviceObj != null)
                {
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg, deviceObj.MetaObject.ObjectGuid);
                }

                isSuccess = false;
            }
            else
            {
                isSuccess = base.ValidateScalingIncs(deviceObj, result);
            }

            return isSuccess;
        }
        #endregion
    }
}
