// Stand-in of the host (the namespace PELTELOR.ElreVia.DeviceScannerDialog): the using lines of 218 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.DeviceScannerDialog
{
    internal static class NamespaceMarker
    {
    }
}
