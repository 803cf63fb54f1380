// Stand-in of the host (the namespace PELTELOR.ElreVia.DeviceObjectAbstraction): no part of this build uses a type of it yet, but the using lines of 060 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.DeviceObjectAbstraction
{
    internal static class NamespaceMarker
    {
    }
}
