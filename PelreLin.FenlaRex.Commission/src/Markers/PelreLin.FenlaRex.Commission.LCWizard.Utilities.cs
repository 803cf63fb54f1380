// Written for this build: the namespace PelreLin.FenlaRex.Commission.LCWizard.Utilities that 039's using lines name (a marker; no type of it is used).
namespace PelreLin.FenlaRex.Commission.LCWizard.Utilities
{
    internal static class NamespaceMarker
    {
    }
}
