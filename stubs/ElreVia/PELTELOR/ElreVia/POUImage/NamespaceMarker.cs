// Stand-in of the host (the namespace PELTELOR.ElreVia.POUImage): the using lines of 141 name it; no type of it is used.
namespace PELTELOR.ElreVia.POUImage
{
    internal static class NamespaceMarker
    {
    }
}
