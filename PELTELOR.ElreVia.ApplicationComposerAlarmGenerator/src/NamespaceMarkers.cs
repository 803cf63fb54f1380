// Written for this build: host namespaces named by 001's using lines, of which 001 uses no type. These internal markers
// (compiled into 001 only, so that the namespaces cannot hide a type of the same name in other parts) let those lines stand.
namespace PELTELOR.ElreVia.Core.Documents
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Utilities.Enums
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.External
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.LibManObject
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.Meta
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.Scheduling
{
    internal static class NamespaceMarker
    {
    }
}
