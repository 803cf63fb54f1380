// Written for this build: the namespace APEnvironment that 039's using lines name (a marker; no type of it is used).
namespace APEnvironment
{
    internal static class NamespaceMarker
    {
    }
}
