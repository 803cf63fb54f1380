/*
 * Declares homing settings that are generic over the homing mode type: nullable speeds and
 * acceleration, a load call and an update of drive SDOs. A second contract, tied to HomingMode,
 * adds the user-unit versions of these values.
 */
using System;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public interface IHomingSettingBaseConfig<THomingMode>
    {
        UInt32? SwitchHomingSpeed { get; set; }

        UInt32? ZPhasePulseHomingSpeed { get; set; }

        UInt32? HomingAcceleration { get; set; }

        THomingMode HomingMode { get; set; }

        void LoadConfiguration();
        void UpdateDriveSDOs();
    }

    public interface IHomingSettingConfigUserUnit : IHomingSettingConfig, IHomingSettingBaseConfig<HomingMode>
    {
        UInt32? SwitchHomingSpeedUserUnit { get; set; }
        UInt32? ZPhasePulseHomingSpeedUserUnit { get; set; }
        UInt32? HomingAccelerationUserUnit { get; set; }
    }
}
