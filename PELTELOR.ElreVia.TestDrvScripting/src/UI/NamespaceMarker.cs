// Part 268's own code that was not shipped (its UI namespace): no file of the part uses a type of it, but a using line
// names it, so it must exist; this internal marker is all it holds.
namespace PELTELOR.ElreVia.TestDrvScripting.UI
{
    internal static class NamespaceMarker
    {
    }
}
