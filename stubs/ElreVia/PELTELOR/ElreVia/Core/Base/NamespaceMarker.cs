// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.Base: not the real host. Using lines name it (part 266),
// so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Base
{
    internal static class NamespaceMarker
    {
    }
}
