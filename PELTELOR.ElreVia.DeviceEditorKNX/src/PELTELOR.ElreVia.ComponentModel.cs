// Host namespace named by 151's using lines, of which 151 uses no type: this internal marker (compiled into 151 only,
// so that the namespace cannot hide a type of the same name in other parts) lets those lines stand.
namespace PELTELOR.ElreVia.ComponentModel
{
    internal static class NamespaceMarker
    {
    }
}
