// Stand-in of the host (the namespace PELTELOR.ElreVia.ControlConfigurationInterface): no part of this build uses a type of it yet, but the using lines of the
// code generators (012, 174, 186) name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.ControlConfigurationInterface
{
    internal static class NamespaceMarker
    {
    }
}
