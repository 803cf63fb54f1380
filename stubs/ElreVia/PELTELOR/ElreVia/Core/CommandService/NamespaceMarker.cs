// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.CommandService: not the real host. No part of this build uses
// a type of it, but using lines name it (e.g. part 116), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.CommandService
{
    internal static class NamespaceMarker
    {
    }
}
