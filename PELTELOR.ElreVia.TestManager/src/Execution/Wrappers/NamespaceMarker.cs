// The test manager's namespace Execution.Wrappers: no part of this build uses a type of it, but 260's using lines
// name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.TestManager.Execution.Wrappers
{
    internal static class NamespaceMarker
    {
    }
}
