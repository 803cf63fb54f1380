// Written for this build: the family namespace ZALVIRIA.AXHub.Core, which using lines of 047 name but whose code was not
// shipped and no caller uses a type of; this internal marker is all it holds.
namespace ZALVIRIA.AXHub.Core
{
    internal static class NamespaceMarker
    {
    }
}
