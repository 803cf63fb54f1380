// Written for this build: the namespace PelreLin.FenlaRex.MessageService that 039's using lines name (a marker; no type of it is used).
namespace PelreLin.FenlaRex.MessageService
{
    internal static class NamespaceMarker
    {
    }
}
