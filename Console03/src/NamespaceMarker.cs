// Missing vendor code (Console03): no part of this build uses a type of it, but part 226's using lines name it,
// so it must exist; this internal marker (compiled into 226) is all it holds until a part needs more.
namespace Console03
{
    internal static class NamespaceMarker
    {
    }
}
