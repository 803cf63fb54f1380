/*
 * Holds the identifier string that the converter patch's attribute passes when registering the
 * patch.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.EthercatDeviceDescriptionConverterPatch
{
    internal static class Constants
    {
        public const string ETHERNET_DEVICE_DESCRIPTION_CONVERTER_PATCH_ID = "{E03FD5B0-D498-4DAA-A81F-D735E9EC7733}";
    }
}
