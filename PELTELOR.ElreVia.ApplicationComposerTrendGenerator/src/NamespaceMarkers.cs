// Written for this build: 005's own markers of host namespaces that its using lines name and of which it uses no type (internal, compiled into 005 only, so that they hide no type of another part) (not shipped), with the members its code calls.
namespace PELTELOR.ElreVia.Core.Structure
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.TargetSystem
{
    internal static class NamespaceMarker
    {
    }
}
