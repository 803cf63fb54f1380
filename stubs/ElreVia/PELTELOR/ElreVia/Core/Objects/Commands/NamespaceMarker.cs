// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.Objects.Commands): the using lines of 177 name it; no type of it is used.
namespace PELTELOR.ElreVia.Core.Objects.Commands
{
    internal static class NamespaceMarker
    {
    }
}
