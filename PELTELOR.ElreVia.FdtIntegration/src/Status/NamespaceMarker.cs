// Written for this build: part 161's own namespace PELTELOR.ElreVia.FdtIntegration.Status, named by a using line of the part
// that uses none of its types; only this marker.
namespace PELTELOR.ElreVia.FdtIntegration.Status
{
    internal static class NamespaceMarker
    {
    }
}
