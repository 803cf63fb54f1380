// Stand-in of the host (the namespace PELTELOR.ElreVia.Controls.Text): the using lines of 141 name it; no type of it is used.
namespace PELTELOR.ElreVia.Controls.Text
{
    internal static class NamespaceMarker
    {
    }
}
