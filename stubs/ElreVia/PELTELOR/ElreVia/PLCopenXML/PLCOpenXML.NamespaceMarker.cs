// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.PLCOpenXML: not the real host. No part of this build uses
// a type of it, but using lines name it in this spelling (part 202), so it must exist; this internal marker is all it holds.
namespace PELTELOR.ElreVia.PLCOpenXML
{
    internal static class NamespaceMarker
    {
    }
}
