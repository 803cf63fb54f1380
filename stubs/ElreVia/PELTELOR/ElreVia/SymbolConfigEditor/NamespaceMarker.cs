// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.SymbolConfigEditor: not the real host. Using lines of part 034 name it;
// this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    internal static class NamespaceMarker
    {
    }
}
