// Stand-in of the host (the namespace PELTELOR.ElreVia.Compiler.Common.Logic.Constants): the using lines of 010 name it; no type of it is used.
namespace PELTELOR.ElreVia.Compiler.Common.Logic.Constants
{
    internal static class NamespaceMarker
    {
    }
}
