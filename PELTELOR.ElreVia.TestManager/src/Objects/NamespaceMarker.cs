// Missing code of the test manager family (namespace PELTELOR.ElreVia.TestManager.Objects): no part of this build uses a type of it, but
// using lines name it (the device test drivers' shared folder, 247 and 261), so it must exist; this internal marker is all it holds
// until a part needs more.
namespace PELTELOR.ElreVia.TestManager.Objects
{
    internal static class NamespaceMarker
    {
    }
}
