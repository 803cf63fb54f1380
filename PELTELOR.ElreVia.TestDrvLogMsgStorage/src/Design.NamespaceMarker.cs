// Missing code of part 264 (namespace PELTELOR.ElreVia.TestDrvLogMsgStorage.Design): no code of the part uses a type of
// it, but its using lines name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestDrvLogMsgStorage.Design
{
    internal static class NamespaceMarker
    {
    }
}
