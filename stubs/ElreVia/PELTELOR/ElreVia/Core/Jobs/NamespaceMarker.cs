// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Jobs): the using lines of 177 name it; no type of it is used.
namespace PELTELOR.ElreVia.Core.Jobs
{
    internal static class NamespaceMarker
    {
    }
}
