// Stand-in of the host (the compiler's core namespace): no part of this build uses a type of it yet, but 265's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Compiler
{
    internal static class NamespaceMarker
    {
    }
}
