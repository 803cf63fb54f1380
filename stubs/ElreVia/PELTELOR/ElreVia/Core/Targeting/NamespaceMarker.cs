// Stand-in of the host (the namespace Core.Targeting): no part of this build uses a type of it yet, but 253's using
// lines name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Targeting
{
    internal static class NamespaceMarker
    {
    }
}
