// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.CompilerServices: not the real host. A using line names it
// (part 129), so it must exist. AccessFlag and IAccessInfo, first put here, are in PELTELOR.ElreVia.Core.LanguageModel:
// parts 119, 202 and 280 use them with that namespace and without this one.
namespace PELTELOR.ElreVia.CompilerServices
{
    internal static class NamespaceMarker
    {
    }
}
