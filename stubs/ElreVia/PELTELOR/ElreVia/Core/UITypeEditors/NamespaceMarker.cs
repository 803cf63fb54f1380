// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.UITypeEditors): no part of this build uses a type of it yet, but the using lines of the
// code generators (012, 174, 186) name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.UITypeEditors
{
    internal static class NamespaceMarker
    {
    }
}
