// Missing code of the test manager family (namespace PELTELOR.ElreVia.TestManager.Util): no part of this build uses a type of it, but
// using lines name it (part 261), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.Util
{
    internal static class NamespaceMarker
    {
    }
}
