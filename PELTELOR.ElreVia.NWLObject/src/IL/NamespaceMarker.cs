// Written for this build: the network object plug-in's namespace PELTELOR.ElreVia.NWLObject.IL (not shipped). A using line
// names it, but no type of it is used; this internal marker is all it holds.
namespace PELTELOR.ElreVia.NWLObject.IL
{
    internal static class NamespaceMarker
    {
    }
}
