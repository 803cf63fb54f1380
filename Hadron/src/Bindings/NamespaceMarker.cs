// The part's own namespace Hadron.Bindings: its files (src/Bindings) need 013's device-binding core and stay out of the
// build, but GenerateCode names the namespace in a using line, so it must exist; this internal marker is all it holds.
// Compiled into 166_Hadron.
namespace Hadron.Bindings
{
    internal static class NamespaceMarker
    {
    }
}
