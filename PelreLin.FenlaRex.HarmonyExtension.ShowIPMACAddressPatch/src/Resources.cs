// Written for this build: 241's resource class (not shipped), with the strings the part looks up (Resources.resx).
using System.Globalization;
using System.Resources;

namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    internal static class Resources
    {
        static readonly ResourceManager s_resources = new ResourceManager("PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string ONLINE_DEVICE_IP_ADDRESS => s_resources.GetString("ONLINE_DEVICE_IP_ADDRESS", Culture);

        internal static string ONLINE_DEVICE_MAC_ADDRESS => s_resources.GetString("ONLINE_DEVICE_MAC_ADDRESS", Culture);

        internal static string ONLINE_DEVICE_FW_VERSION => s_resources.GetString("ONLINE_DEVICE_FW_VERSION", Culture);

        /// <summary>Shown in place of the addresses of a device that asks for a login.</summary>
        internal static string ONLINE_DEVICE_PROTECTED_NA => s_resources.GetString("ONLINE_DEVICE_PROTECTED_NA", Culture);
    }
}
