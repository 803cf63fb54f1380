/*
 * Reuses the gear-ratio check for DML drives. It matches only DML drives and reads the maximum
 * resolution from a different host parameter id; every other parameter id stays the same.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{7C73601A-4B3A-4BBC-A0D0-61F0953DCFDF}")]
    class ValidateScalingIncsDML : ValidateScalingIncs
    {
        private const long MAX_RESOLUTION_PARAMETER_ID = 2147483653;

        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!DeviceMatcher.Instance.IsDMLDrive(id))
            {
                return MatchCode.Unknown;
            }
            return MatchCode.Device;
        }

        protected override long MaxResolution
        {
            get
            {
                return MAX_RESOLUTION_PARAMETER_ID;
            }
        }
    }
}
