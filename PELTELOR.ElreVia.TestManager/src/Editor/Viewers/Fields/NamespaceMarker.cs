// Missing code of the test manager family (the test case editor's field viewers namespace): no part of this build uses a type of it
// yet, but 268's using lines name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.Editor.Viewers.Fields
{
    internal static class NamespaceMarker
    {
    }
}
