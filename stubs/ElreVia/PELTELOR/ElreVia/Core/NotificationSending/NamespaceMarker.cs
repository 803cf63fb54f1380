// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.NotificationSending): the using lines of the axis group plug-in (035) name it, so it must exist;
// this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.NotificationSending
{
    internal static class NamespaceMarker
    {
    }
}
