// Namespace marker (CodeBase.Settings.Options), written for this build: 166's program update names it in a using line.
// Compiled into 013_CodeBase.
namespace CodeBase.Settings.Options
{
    internal static class NamespaceMarker
    {
    }
}
