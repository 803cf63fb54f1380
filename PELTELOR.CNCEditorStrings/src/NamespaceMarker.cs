// Written for this build: the namespace PELTELOR.CNCEditorStrings, which using lines of the CNC editor (119) name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 119).
namespace PELTELOR.CNCEditorStrings
{
    internal static class NamespaceMarker
    {
    }
}
