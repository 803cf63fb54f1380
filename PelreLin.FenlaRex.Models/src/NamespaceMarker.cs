// Written for this build: the family namespace PelreLin.FenlaRex.Models that 035's using lines name (a marker; no type of it is used).
namespace PelreLin.FenlaRex.Models
{
    internal static class NamespaceMarker
    {
    }
}
