// Written for this build (the family's missing code, namespace _3S.PelreLin.DIAUtilities.Extensions): a using line of 063 names it;
// the member it calls there (LoggerExtensions.ToTypeFullName) is 040's. This internal marker is all it holds.
namespace _3S.PelreLin.DIAUtilities.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
