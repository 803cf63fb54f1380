// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Utilities.ResourceAccess: not the real host. Using lines of part 272 name it, so it must
// exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Utilities.ResourceAccess
{
    internal static class NamespaceMarker
    {
    }
}
