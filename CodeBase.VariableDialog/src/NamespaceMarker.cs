// Missing vendor code (namespace CodeBase.VariableDialog): 166's diagnostic form provider names it in a using line but uses no type of it,
// so it must exist; this internal marker is all it holds. Compiled into 166_Hadron.
namespace CodeBase.VariableDialog
{
    internal static class NamespaceMarker
    {
    }
}
