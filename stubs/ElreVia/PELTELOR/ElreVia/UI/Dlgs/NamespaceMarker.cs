// Stand-in of the host (the namespace PELTELOR.ElreVia.UI.Dlgs): the using lines of 177 name it; no type of it is used.
namespace PELTELOR.ElreVia.UI.Dlgs
{
    internal static class NamespaceMarker
    {
    }
}
