using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis
{
    /// <summary>
    /// Combines the axis limit settings with the motion parameter settings for a virtual axis.
    /// </summary>
    public interface IVirtualAxisGeneralConfig : IAxisTypeLimitsConfig, IMotionParaConfig
    {
        /// <summary>
        /// Call this method to initialize its basic input items from target device.
        /// </summary>
        void LoadConfiguration();
    }
}
