using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Motor kind: 0 is unknown, 1 is IM, 2 is PM.
    /// </summary>
    public enum IMPMEnum
    {
        UNKNOWN = 0,
        IM = 1,
        PM = 2,
        // Added for this build: the motor selection code of a permanent-magnet motor under its own commutation, which the
        // velocity axis reads as PM.
        PM_COMMD = 3
    }

    /// <summary>
    /// General settings for a SoftMotion Light axis. Includes writing drive parameters and giving
    /// up device object access.
    /// </summary>
    public interface ISMLAxisGeneralConfig : IAxisTypeLimitsConfig, IMotionParaConfig
    {
        void LoadConfiguration();

        void ReleaseDeviceObjectAccess();

        void UpdateSDOs();

        /// <summary>
        /// Reports whether the position limit is active.
        /// </summary>
        bool IsSyncPositionLimitActivated();
    }
}
