// Missing vendor code (compiled into 044): no part of this build uses a type of namespace PelreLin.FenlaRex.DIASys.Node.Interface, but using lines of
// part 044's device converter name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PelreLin.FenlaRex.DIASys.Node.Interface
{
    internal static class NamespaceMarker
    {
    }
}
