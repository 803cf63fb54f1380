using System;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    /// <summary>
    /// Homing settings with extended modes plus torque detection. Null values mean not set; each
    /// settable value has a fixed minimum and maximum.
    /// </summary>
    public interface IExHomingSettingConfig : IHomingSettingBaseConfig<ExHomingMode>
    {
        /// <summary>
        /// torque detection limit
        /// </summary>
        UInt32? TorqueDetectionLevel { get; set; }

        /// <summary>
        /// min torque detection level
        /// </summary>
        UInt32 MinTorqueDetectionLevel { get; }

        /// <summary>
        /// max torque detection level
        /// </summary>
        UInt32 MaxTorqueDetectionLevel { get; }

        /// <summary>
        /// level reached timer
        /// </summary>
        UInt32? LevelReachedTimer { get; set; }

        /// <summary>
        /// Lower bound for LevelReachedTimer.
        /// </summary>
        UInt32 MinLevelReachedTimer { get; }

        /// <summary>
        /// Upper bound for LevelReachedTimer.
        /// </summary>
        UInt32 MaxLevelReachedTimer { get; }
    }
}
