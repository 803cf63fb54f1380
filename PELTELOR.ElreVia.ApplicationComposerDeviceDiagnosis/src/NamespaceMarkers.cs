// Written for this build: host namespaces named by 003's using lines, of which 003 uses no type. These internal markers
// (compiled into 003 only, so that the namespaces cannot hide a type of the same name in other parts) let those lines stand.
namespace PELTELOR.ElreVia.Core.Objects.Rollback
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.PrivateDataStore
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.DeviceIdentification
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceVersion
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.Forms
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.CustomPropertyPage
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.Help
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.Core.Configuration
{
    internal static class NamespaceMarker
    {
    }
}
