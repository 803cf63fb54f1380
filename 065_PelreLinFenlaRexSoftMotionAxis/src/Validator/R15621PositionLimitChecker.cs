/*
 * Position-limit check for the one drive model that PositionLimitChecker skips. It applies the
 * same comparison, but this drive is expected to hold 0 in both limit SDOs when software limits
 * are inactive.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{80DA7296-9DDA-442B-9512-E9C308B7940B}")]
    class R15621PositionLimitChecker : PositionLimitChecker
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_R1EC5621_DRIVE))
            {
                return MatchCode.Unknown;
            }
            return MatchCode.Device;
        }

        protected override uint MinInvalidValue
        {
            get
            {
                return (uint)0;
            }
        }

        protected override uint MaxInvalidValue
        {
            get
            {
                return (uint)0;
            }
        }
    }
}
