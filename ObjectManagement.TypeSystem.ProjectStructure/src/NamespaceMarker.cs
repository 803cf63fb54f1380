// Written for this build: marks the namespace ObjectManagement.TypeSystem.ProjectStructure, which part 139's using lines name; no type of it is used.
namespace ObjectManagement.TypeSystem.ProjectStructure
{
    internal static class NamespaceMarker
    {
    }
}
