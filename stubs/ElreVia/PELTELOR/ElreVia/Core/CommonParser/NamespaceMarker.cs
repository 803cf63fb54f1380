// Stand-in of the host (the common parser's namespace): no part of this build uses a type of it yet, but 249's using
// lines name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.CommonParser
{
    internal static class NamespaceMarker
    {
    }
}
