// Stand-in of the host (the test manager's namespace UICommands): no part of this build uses a type of it, but
// 248's using lines name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.UICommands
{
    internal static class NamespaceMarker
    {
    }
}
