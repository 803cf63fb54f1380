// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.PlugIns (so spelled, beside Core.Plugins; this file sits in the
// Plugins folder because file names that differ only in case collide): part 161 names it in a using line only; this marker is all it holds.
namespace PELTELOR.ElreVia.Core.PlugIns
{
    internal static class PlugInsNamespaceMarker
    {
    }
}
