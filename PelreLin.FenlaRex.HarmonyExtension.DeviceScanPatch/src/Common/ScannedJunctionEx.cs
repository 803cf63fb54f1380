// Missing code of part 029 (written for this build, compiled into 029): an explicit connector (junction) of a device in the
// extended scan dialog, with the devices that hang on it below it.
namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public class ScannedJunctionEx : ScannedDeviceEx
    {
    }
}
