// Written for this build: the namespace PelreLin.FenlaRex.Commission.Properties that 039's using lines name (a marker; no type of it is used).
namespace PelreLin.FenlaRex.Commission.Properties
{
    internal static class NamespaceMarker
    {
    }
}
