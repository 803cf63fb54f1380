// Host namespace named by 024's using lines, of which 024 uses no type: this internal marker (compiled into 024 only,
// so that the namespace cannot hide a type of the same name in other parts) lets those lines stand.
namespace PELTELOR.ElreVia.DeviceObjectAccess
{
    internal static class NamespaceMarker
    {
    }
}
