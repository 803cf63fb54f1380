/*
 * Compile-time validator for MX300 modules. It matches them through DeviceMatcher, adds no
 * drive-specific checks, and supplies a fixed scaling increment count of 1.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Validator
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Interface;

    [TypeGuid("{62BFF171-7605-4F7D-B153-AF3905B9D7F9}")]
    internal class MX300VelCompileValidator : Validator
    {
        #region *** public methods ******************************************
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            _id = id;

            if (!DeviceMatcher.Instance.IsMX300Module(_id))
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

        /// <summary>
        /// Returns a constant 1 instead of reading a count from the drive, unlike
        /// PosVelCompileValidator, which queries an object on the drive connector.
        /// </summary>
        protected override Nullable<long> GetScalingIncs()
        {
            return 1;
        }
        #endregion
    }
}
