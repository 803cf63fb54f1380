// Missing vendor code (compiled into 029): no part of this build uses a type of namespace PelreLin.FenlaRex.Core.Interface.Framework, but using lines of
// part 029 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PelreLin.FenlaRex.Core.Interface.Framework
{
    internal static class NamespaceMarker
    {
    }
}
