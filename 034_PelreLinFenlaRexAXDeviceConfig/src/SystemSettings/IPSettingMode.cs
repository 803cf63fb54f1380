/*
 * IP address assignment modes; STATIC is zero and therefore the default.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    internal enum IPSettingMode
    {
        STATIC,
        DHCP,
        BOOTP
    }
}
