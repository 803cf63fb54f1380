// Written for this build: marks the namespace ALDARIO.Configurator.Interfaces.Constants, which part 139's using lines name; no type of it is used.
namespace ALDARIO.Configurator.Interfaces.Constants
{
    internal static class NamespaceMarker
    {
    }
}
