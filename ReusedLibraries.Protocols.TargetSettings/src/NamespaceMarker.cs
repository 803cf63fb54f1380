// Missing vendor code (namespace ReusedLibraries.Protocols.TargetSettings): 213's DependencyBag names it in a using line but
// uses no type of it, so it must exist; this internal marker is all it holds. Compiled into 213_Protocols.
namespace ReusedLibraries.Protocols.TargetSettings
{
    internal static class NamespaceMarker
    {
    }
}
