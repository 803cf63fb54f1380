// Namespace marker (CodeBase.Debugging), written for this build: 071's bindings name it in a using line and use none of
// its types. Compiled into 013_CodeBase.
namespace CodeBase.Debugging
{
    internal static class NamespaceMarker
    {
    }
}
