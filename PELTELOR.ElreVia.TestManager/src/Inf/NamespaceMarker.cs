// Missing code of the test manager family (namespace PELTELOR.ElreVia.TestManager.Inf): no part of this build uses a type of it, but
// using lines name it (part 259), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.Inf
{
    internal static class NamespaceMarker
    {
    }
}
