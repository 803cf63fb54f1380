// Missing code of the test manager family (the test manager's commands namespace): no part of this build uses a type of it
// yet, but 254's using lines name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.Commands
{
    internal static class NamespaceMarker
    {
    }
}
