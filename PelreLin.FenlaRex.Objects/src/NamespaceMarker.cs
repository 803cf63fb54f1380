// Written for this build: the family namespace PelreLin.FenlaRex.Objects, which using lines of 053 name but whose code was not shipped and no
// caller uses a type of; this internal marker is all it holds.
namespace PelreLin.FenlaRex.Objects
{
    internal static class NamespaceMarker
    {
    }
}
