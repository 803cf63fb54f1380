// Written for this build (044's own namespace): no part of this build uses a type of namespace PelreLin.FenlaRex.Core.Objects, but using lines of
// part 044's device converter name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PelreLin.FenlaRex.Core.Objects
{
    internal static class NamespaceMarker
    {
    }
}
