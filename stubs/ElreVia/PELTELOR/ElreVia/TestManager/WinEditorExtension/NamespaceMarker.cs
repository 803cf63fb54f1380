// Stand-in of the host (the test manager's namespace WinEditorExtension): no part of this build uses a type of it, but
// 264's using lines name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.WinEditorExtension
{
    internal static class NamespaceMarker
    {
    }
}
