// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Controls.ImageProvider: not the real host. No part of this build uses a type of it, but
// using lines name it (e.g. part 104), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Controls.ImageProvider
{
    internal static class NamespaceMarker
    {
    }
}
