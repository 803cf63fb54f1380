// Missing code of part 029 (written for this build, compiled into 029): no type of namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DTPSanner.Scanner is used, but using
// lines of 029 name it, so it must exist; this internal marker is all it holds.
namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DTPSanner.Scanner
{
    internal static class NamespaceMarker
    {
    }
}
