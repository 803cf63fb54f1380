// Written for this build: Host namespace named by 026's using lines, of which the files compiled so far use no type: this
// internal marker (compiled into 026 only, so that the namespace cannot hide a type of the same name in other parts) lets those lines stand.
namespace PELTELOR.ElreVia.EthercatModularDevice.Util
{
    internal static class NamespaceMarker
    {
    }
}
