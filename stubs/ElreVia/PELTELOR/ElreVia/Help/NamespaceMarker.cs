// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Help: not the real host. Using lines of part 034 name it;
// this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Help
{
    internal static class NamespaceMarker
    {
    }
}
