// Written for this build: the namespace ___FW_Comp___, which using lines of part 065 name; this internal marker is all it
// holds until a caller needs a type of it (compiled into 065).
namespace ___FW_Comp___
{
    internal static class NamespaceMarker
    {
    }
}
