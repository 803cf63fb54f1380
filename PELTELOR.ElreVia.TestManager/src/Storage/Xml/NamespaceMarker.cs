// The test manager's namespace Storage.Xml: no part of this build uses a type of it, but 252's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.Storage.Xml
{
    internal static class NamespaceMarker
    {
    }
}
