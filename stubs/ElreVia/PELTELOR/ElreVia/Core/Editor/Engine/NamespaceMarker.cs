// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Editor.Engine): no part of this build uses a type of it yet, but the using lines of
// part 051 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Editor.Engine
{
    internal static class NamespaceMarker
    {
    }
}
