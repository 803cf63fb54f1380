// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Controls.EventExtensions: not the real host. Using lines name it
// (part 252), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Controls.EventExtensions
{
    internal static class NamespaceMarker
    {
    }
}
