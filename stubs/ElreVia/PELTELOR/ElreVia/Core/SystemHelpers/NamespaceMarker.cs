// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.SystemHelpers: not the real host. Using lines of part 034 name it;
// this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.SystemHelpers
{
    internal static class NamespaceMarker
    {
    }
}
