// Missing vendor code (ALDARIO.Xml): no part of this build uses a type of it, but part 110's using lines name it,
// so it must exist; this internal marker is all it holds until a part needs more.
namespace ALDARIO.Xml
{
    internal static class NamespaceMarker
    {
    }
}
