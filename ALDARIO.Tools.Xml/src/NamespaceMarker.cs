// Written for this build: marks the namespace ALDARIO.Tools.Xml, which part 139's using lines name; no type of it is used.
namespace ALDARIO.Tools.Xml
{
    internal static class NamespaceMarker
    {
    }
}
