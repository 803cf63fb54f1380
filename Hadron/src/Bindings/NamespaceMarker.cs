// Namespace marker (Hadron.Bindings), written for this build when the part's bindings were out of the build (GenerateCode
// names the namespace in a using line). Compiled into 166_Hadron.
namespace Hadron.Bindings
{
    internal static class NamespaceMarker
    {
    }
}
