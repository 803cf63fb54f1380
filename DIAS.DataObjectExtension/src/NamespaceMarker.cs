// Missing vendor code (compiled into 029): no part of this build uses a type of namespace DIAS.DataObjectExtension, but using lines of
// part 029 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace DIAS.DataObjectExtension
{
    internal static class NamespaceMarker
    {
    }
}
