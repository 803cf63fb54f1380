// Stand-in of the host (IDE core) namespace _3S.Core: not the real host. Part 161 names it in using lines but uses none
// of its types, so it must exist; this internal marker is all it holds until a part needs more.
namespace _3S.Core
{
    internal static class NamespaceMarker
    {
    }
}
