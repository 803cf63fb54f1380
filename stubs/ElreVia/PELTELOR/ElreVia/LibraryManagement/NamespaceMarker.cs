// Stand-in of the host (the namespace PELTELOR.ElreVia.LibraryManagement): the using lines of the input assistant (179) name it, so it must
// exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.LibraryManagement
{
    internal static class NamespaceMarker
    {
    }
}
