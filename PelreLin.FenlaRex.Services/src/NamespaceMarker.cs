// Written for this build: the family namespace PelreLin.FenlaRex.Services, which using lines of part 048 name while 048 uses no
// type of it; this internal marker is all it holds (compiled into 048).
namespace PelreLin.FenlaRex.Services
{
    internal static class NamespaceMarker
    {
    }
}
