// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Modules): the using lines of 141 name it; no type of it is used.
namespace PELTELOR.ElreVia.Core.Modules
{
    internal static class NamespaceMarker
    {
    }
}
