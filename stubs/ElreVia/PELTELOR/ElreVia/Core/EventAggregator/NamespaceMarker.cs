// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.EventAggregator: not the real host. Using lines of part 277 name it;
// this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.EventAggregator
{
    internal static class NamespaceMarker
    {
    }
}
