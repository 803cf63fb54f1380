// Written for this build: the family's namespace PelreLin.FenlaRex.Controls.InputAssistant, which a using line of part 277
// names; none of its types is used there, so this internal marker is all it holds.
namespace PelreLin.FenlaRex.Controls.InputAssistant
{
    internal static class NamespaceMarker
    {
    }
}
