// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.TargetFileHandling): the using lines of the input assistant (179) name it, so it must
// exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.TargetFileHandling
{
    internal static class NamespaceMarker
    {
    }
}
