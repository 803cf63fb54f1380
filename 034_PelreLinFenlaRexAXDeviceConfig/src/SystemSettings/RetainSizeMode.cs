/*
 * Retain memory size modes with resource keys for display; DefaultMode is zero, so an unset value
 * means the default mode.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    public enum RetainSizeMode
    {
        [LocalizedDescription("RETAIN_SIZE_MODE_DEFAULT_MODE", typeof(Resource))]
        DefaultMode,
        [LocalizedDescription("RETAIN_SIZE_MODE_EXTENDED_MODE", typeof(Resource))]
        ExtendedMode
    }
}
