// Written for this build: a marker of the host namespace PELTELOR.ElreVia.Common, which 272's using lines name. It is compiled into
// 272 only (lead's note): in the host stand-in it hid the class `Common` that 202/123 name from inside PELTELOR.ElreVia.
namespace PELTELOR.ElreVia.Common
{
    internal static class NamespaceMarker
    {
    }
}
