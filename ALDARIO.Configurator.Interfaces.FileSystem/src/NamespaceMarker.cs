// Written for this build: marks the namespace ALDARIO.Configurator.Interfaces.FileSystem, which part 139's using lines name; no type of it is used.
namespace ALDARIO.Configurator.Interfaces.FileSystem
{
    internal static class NamespaceMarker
    {
    }
}
