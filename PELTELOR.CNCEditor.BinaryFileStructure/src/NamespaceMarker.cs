// Written for this build: the namespace PELTELOR.CNCEditor.BinaryFileStructure, which using lines of the CNC editor (119) name; this internal marker is
// all it holds until a caller needs a type of it (compiled into 119).
namespace PELTELOR.CNCEditor.BinaryFileStructure
{
    internal static class NamespaceMarker
    {
    }
}
