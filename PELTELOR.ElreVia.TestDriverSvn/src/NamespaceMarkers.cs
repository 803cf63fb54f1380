// Written for this build: host and test-manager namespaces named by 198's using lines, of which 198 uses no type. These internal
// markers (compiled into 198 only, so that the namespaces cannot hide a type of the same name in other parts) let those lines stand.
namespace PELTELOR.ElreVia.Core.ExecutionControllerLogic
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

namespace PELTELOR.ElreVia.Core.StandardObjects
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.TestManager.Help
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.TestManager.Steps.StepInfoEntries
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.TestManager.Object_Types
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.TestManager.Execution.Variables
{
    internal static class NamespaceMarker
    {
    }
}

