// Host namespace named by 170's using lines, of which 170 uses no type: this internal marker (compiled into 170 only,
// so that the namespace cannot hide a type of the same name in other parts) lets those lines stand.
namespace PELTELOR.ElreVia.Core.PropertyStore
{
    internal static class NamespaceMarker
    {
    }
}
