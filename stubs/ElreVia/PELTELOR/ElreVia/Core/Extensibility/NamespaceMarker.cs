// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Extensibility): the using lines of 010 name it; no type of it is used.
namespace PELTELOR.ElreVia.Core.Extensibility
{
    internal static class NamespaceMarker
    {
    }
}
