// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Documents): the using lines of 010 name it; no type of it is used.
namespace PELTELOR.ElreVia.Core.Documents
{
    internal static class NamespaceMarker
    {
    }
}
