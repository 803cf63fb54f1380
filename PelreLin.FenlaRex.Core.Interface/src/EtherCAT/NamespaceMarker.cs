// Missing vendor code (PelreLin.FenlaRex.Core.Interface.EtherCAT), written for this build: no part uses a type of it, but
// part 044's using lines name it, so it must exist; this internal marker (compiled into 043) is all it holds until a part needs more.
namespace PelreLin.FenlaRex.Core.Interface.EtherCAT
{
    internal static class NamespaceMarker
    {
    }
}
