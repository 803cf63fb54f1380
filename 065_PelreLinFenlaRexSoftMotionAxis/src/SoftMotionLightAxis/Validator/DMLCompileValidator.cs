/*
 * Picks the compile-time validator for drives that DeviceMatcher reports as DML drives. It runs
 * only the shared checks from Validator and adds none of its own.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Validator
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Drive.DMLHelper;

    [TypeGuid("{ED7C2BC0-1920-459E-AF1A-5CF9458D8FB6}")]
    internal class DMLCompileValidator : Validator
    {
        #region *** public methods ******************************************
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            _id = id;

            // Drives that are also ECAT velocity-and-position drives are refused here, so
            // PosVelCompileValidator matches them instead. _id is stored even when the match
            // fails.
            if (!DeviceMatcher.Instance.IsDMLDrive(id) || DeviceMatcher.Instance.IsECATVelocityAndPositionDrive(id))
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
        #endregion

    }
}
