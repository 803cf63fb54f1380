// Written for this build: the namespace RALLAVIK.ToolBoxView2.Implementation, which using lines of part 051 name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 051).
namespace RALLAVIK.ToolBoxView2.Implementation
{
    internal static class NamespaceMarker
    {
    }
}
