// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.DeviceKonfiguration: not the real host. No part of this build uses a type of it, but
// using lines name it (part 063), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.DeviceKonfiguration
{
    internal static class NamespaceMarker
    {
    }
}
