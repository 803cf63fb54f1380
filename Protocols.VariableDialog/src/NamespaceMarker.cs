// Missing vendor code (namespace Protocols.VariableDialog): 166's diagnostic form provider names it in a using line but uses no type of it,
// so it must exist; this internal marker is all it holds. Compiled into 166_Hadron.
namespace Protocols.VariableDialog
{
    internal static class NamespaceMarker
    {
    }
}
