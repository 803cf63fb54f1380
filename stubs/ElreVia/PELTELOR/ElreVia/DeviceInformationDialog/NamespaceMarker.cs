// Stand-in of the host (the namespace PELTELOR.ElreVia.DeviceInformationDialog): the using lines of 218 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.DeviceInformationDialog
{
    internal static class NamespaceMarker
    {
    }
}
