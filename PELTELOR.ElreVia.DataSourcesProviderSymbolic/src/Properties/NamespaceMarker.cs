// The part's own resource namespace (PELTELOR.ElreVia.DataSourcesProviderSymbolic.Properties) was not shipped with
// part 096. Nothing in the part uses a resource of it, but a using line names it, so it must exist; this internal
// marker is all it holds.
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.Properties
{
    internal static class NamespaceMarker
    {
    }
}
