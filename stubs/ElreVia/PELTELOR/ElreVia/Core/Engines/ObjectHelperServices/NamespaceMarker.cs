// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.Engines.ObjectHelperServices: not the real host. No part of this build uses a type of it, but
// using lines name it (parts 038/047), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.Engines.ObjectHelperServices
{
    internal static class NamespaceMarker
    {
    }
}
