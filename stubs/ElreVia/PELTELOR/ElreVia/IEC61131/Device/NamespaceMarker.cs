// Stand-in of the host (the namespace PELTELOR.ElreVia.IEC61131.Device): the using lines of the axis group plug-in (035) name it, so it must exist;
// this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.IEC61131.Device
{
    internal static class NamespaceMarker
    {
    }
}
