// Namespace marker (CodeBase.Settings), written for this build: 013's property definitions name it in a using line.
// Compiled into 013_CodeBase.
namespace CodeBase.Settings
{
    internal static class NamespaceMarker
    {
    }
}
