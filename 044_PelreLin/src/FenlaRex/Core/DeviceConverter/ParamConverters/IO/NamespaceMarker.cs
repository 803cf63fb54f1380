// Written for this build (a namespace no part declares, named only by IOMappingParamsCreator): no part of this build uses a type of namespace IO, but using lines of
// part 044's device converter name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace IO
{
    internal static class NamespaceMarker
    {
    }
}
