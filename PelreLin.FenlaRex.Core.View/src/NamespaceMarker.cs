// Written for this build: the family namespace PelreLin.FenlaRex.Core.View, which using lines of part 048 name while 048 uses no
// type of it; this internal marker is all it holds (compiled into 048).
namespace PelreLin.FenlaRex.Core.View
{
    internal static class NamespaceMarker
    {
    }
}
