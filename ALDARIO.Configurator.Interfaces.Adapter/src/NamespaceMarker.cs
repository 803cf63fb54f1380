// Written for this build: marks the namespace ALDARIO.Configurator.Interfaces.Adapter, which part 139's using lines name; no type of it is used.
namespace ALDARIO.Configurator.Interfaces.Adapter
{
    internal static class NamespaceMarker
    {
    }
}
