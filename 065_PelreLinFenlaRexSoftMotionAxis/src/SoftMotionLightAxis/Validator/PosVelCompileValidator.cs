/*
 * Compile-time validator for ECAT drives reported as supporting both velocity and position. It
 * adds no drive-specific checks. It supplies the scaling increment count, read from the drive
 * connector's service data object and possibly multiplied by four.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Validator
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Interface;

    [TypeGuid("{8FDC693E-C162-45BA-AFA2-F826960346D9}")]
    internal class PosVelCompileValidator : Validator
    {
        #region *** public methods ******************************************
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            _id = id;

            if(!DeviceMatcher.Instance.IsECATVelocityAndPositionDrive(id))
            {
                return MatchCode.Unknown;
            }

            return MatchCode.Device;
        }
        #endregion


        #region *** protected methods ***************************************
        protected override bool ValidateSpecificSettings(IDeviceObject driveDevice, IDeviceObject axisDevice, IValidationResult result)
        {
            return true;
        }

        protected override Nullable<long> GetScalingIncs()
        {
            // Relies on _driveDevice, which Validator.ValidateAfterCompile sets before running the
            // checks. The value arrives as text.
            string ECATIncs = SDOUtility.GetSDOValue(Utility.GetConnector(_driveDevice, Constants.DRIVE_CONNECTOR_ID), 0x3002, 0x02);

            long incs;
            if (ECATIncs != String.Empty && long.TryParse(ECATIncs, out incs))
            {
                // When the host parameter reads exactly TRUE (case-sensitive and
                // culture-invariant), the count is quadrupled, so 1000 becomes 4000. Any other
                // value keeps 1000.
                return _connector.HostParameterSet.GetParameter(2147483659L).Value.Equals("TRUE", StringComparison.InvariantCulture) ? incs * 4 : incs;
            }

            // An empty or non-numeric reply yields null rather than a count.
            return null;
        }
        #endregion
    }
}
